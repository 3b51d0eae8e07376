/*
 * Legend control that mirrors the legend items of the nearest enclosing graph control through a
 * binding built in its constructor, and keeps its legend toggle buttons from staying checked.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using Zenrovio.Inspire.FittingViews.WPF.Graphing;

namespace Zenrovio.Inspire.FittingViews.WPF.FittingGraphs
{
    /// <summary>
    /// Interaction logic for MaxStableGainLegend.xaml
    /// </summary>
    public partial class MaxStableGainLegend : UserControl
    {
        public static readonly DependencyProperty LegendItemsProperty =
            DependencyProperty.Register("LegendItems", typeof(ObservableCollection<LegendItemWrapper>), typeof(MaxStableGainLegend), new UIPropertyMetadata(null));

        public MaxStableGainLegend()
        {
            InitializeComponent();
            Binding binding = new Binding();
            binding.Path = new PropertyPath(LegendHelper.LegendItemsProperty);
            // Walks up the tree to the first GraphControl ancestor and reads its attached
            // LegendItems value; with no such ancestor the property keeps its null default.
            binding.RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(GraphControl), 1);
            SetBinding(LegendItemsProperty, binding);
        }

        public ObservableCollection<LegendItemWrapper> LegendItems
        {
            get { return (ObservableCollection<LegendItemWrapper>)GetValue(LegendItemsProperty); }
            set { SetValue(LegendItemsProperty, value); }
        }

        private void legendButton_Checked(object sender, RoutedEventArgs e)
        {
            ToggleButton button = sender as ToggleButton;
            // Unchecks any button as soon as it becomes checked, so legend buttons act as presses
            // rather than staying on.
            if (button.IsChecked == true)
                button.IsChecked = false;
        }
    }
}
