/*
 * Shows the legend entries of the nearest enclosing GraphControl and reports mouse hover to the
 * view model. The constructor binds LegendItems to the LegendHelper.LegendItems attached property
 * on that ancestor, so the list follows whatever the graph publishes. The hover handlers set
 * CurrentSettings.IsHovering on the DataContext.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;

namespace Zenrovio.Inspire.FittingViews.WPF.FittingGraphs
{
    /// <summary>
    /// Interaction logic for Legend.xaml
    /// </summary>
    public partial class Legend : UserControl
    {
        /// <summary>
        /// Defaults to true when nothing sets or binds it.
        /// </summary>
        public static readonly DependencyProperty SettingsAreViewableProperty =
           DependencyProperty.Register("SettingsAreViewable", typeof(bool), typeof(Legend), new UIPropertyMetadata(true));

        public bool SettingsAreViewable
        {
            get { return (bool)GetValue(SettingsAreViewableProperty); }
            set { SetValue(SettingsAreViewableProperty, value); }
        }

        /// <summary>
        /// Stays null until the constructor's binding finds a GraphControl ancestor.
        /// </summary>
        public static readonly DependencyProperty LegendItemsProperty =
          DependencyProperty.Register("LegendItems", typeof(ObservableCollection<Graphing.LegendItemWrapper>), typeof(Legend), new UIPropertyMetadata(null));

        public ObservableCollection<Graphing.LegendItemWrapper> LegendItems
        {
            get { return (ObservableCollection<Graphing.LegendItemWrapper>)GetValue(LegendItemsProperty); }
            set { SetValue(LegendItemsProperty, value); }
        }

        public Legend()
        {
            InitializeComponent();

            // The path names an attached property, so it reads LegendHelper.LegendItems as stored
            // on the ancestor GraphControl.
            Binding legendItemsBinding = new Binding();
            legendItemsBinding.Path = new PropertyPath(Zenrovio.Inspire.FittingViews.WPF.Graphing.LegendHelper.LegendItemsProperty);
            // Ancestor level 1 selects the closest GraphControl; if there is none, the binding
            // resolves to nothing and LegendItems keeps its null default.
            legendItemsBinding.RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(Graphing.GraphControl), 1);

            this.SetBinding(LegendItemsProperty, legendItemsBinding);
        }

        /// <summary>
        /// DataContext must be a FittingGraphViewModel when the mouse enters or leaves, because the
        /// direct cast throws on any other type.
        /// </summary>
        private void legendButton_MouseEnter(object sender, MouseEventArgs e)
        {
            ((FittingGraphViewModel)this.DataContext).CurrentSettings.IsHovering = true;
        }

        private void legendButton_MouseLeave(object sender, MouseEventArgs e)
        {
            ((FittingGraphViewModel)this.DataContext).CurrentSettings.IsHovering = false;
        }
    }
}
