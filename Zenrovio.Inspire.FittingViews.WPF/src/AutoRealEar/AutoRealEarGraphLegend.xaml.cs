/*
 * A WPF legend control that shows the legend entries of the nearest enclosing GraphControl. The
 * constructor binds its LegendItems dependency property to the LegendHelper.LegendItems attached
 * property on that ancestor, so the legend follows whatever collection is set on the graph. Toggle
 * buttons in the legend are reset to unchecked as soon as they are checked.
 */
using Zenrovio.Inspire.FittingViews.WPF.Graphing;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace Zenrovio.Inspire.FittingViews.WPF.AutoRealEar
{
    /// <summary>
    /// Interaction logic for AutoRealEarGraphLegend.xaml
    /// </summary>
    public partial class AutoRealEarGraphLegend : UserControl
    {
        #region Fields

        /// <summary>DependencyProperty Identifier for LegendItems.</summary>
        public static readonly DependencyProperty LegendItemsProperty =
            DependencyProperty.Register("LegendItems", typeof(ObservableCollection<LegendItemWrapper>), typeof(AutoRealEarGraphLegend), new UIPropertyMetadata(null));

        #endregion

        #region Constructors

        public AutoRealEarGraphLegend()
        {
            InitializeComponent();
            Binding binding = new Binding();
            binding.Path = new PropertyPath(LegendHelper.LegendItemsProperty);
            // FindAncestor with level 1 takes the first GraphControl found going up the tree. If
            // there is none, the binding has no source and LegendItems keeps its default of null.
            binding.RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(GraphControl), 1);
            SetBinding(LegendItemsProperty, binding);
        }

        #endregion

        #region Public Properties

        public ObservableCollection<LegendItemWrapper> LegendItems
        {
            get { return (ObservableCollection<LegendItemWrapper>)GetValue(LegendItemsProperty); }
            set { SetValue(LegendItemsProperty, value); }
        }

        #endregion

        #region Event Handlers

        [SuppressMessage("StyleCopPlus.StyleCopPlusRules", "SP2119:InvalidEventHandlerName", Justification = "Cannot modify public code")]
        private void legendButton_OnChecked(object sender, RoutedEventArgs e)
        {
            ToggleButton button = sender as ToggleButton;
            // Unchecking right after the button is checked means the toggle never stays in the
            // checked state.
            if (button.IsChecked == true)
            {
                button.IsChecked = false;
            }
        }

        #endregion
    }
}
