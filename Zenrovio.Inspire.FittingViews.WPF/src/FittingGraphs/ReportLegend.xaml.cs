/*
 * Legend control for reports that builds no binding of its own; its legend items come from outside
 * through a dependency property that XAML can bind or set.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using Zenrovio.Inspire.FittingViews.WPF.Graphing;

namespace Zenrovio.Inspire.FittingViews.WPF.FittingGraphs
{
    /// <summary>
    /// Interaction logic for ReportLegend.xaml
    /// </summary>
    public partial class ReportLegend : UserControl
    {
        /// <summary>
        /// Registered with a null default, so the legend has no items until a collection is
        /// assigned.
        /// </summary>
        public static readonly DependencyProperty LegendItemsProperty =
           DependencyProperty.Register("LegendItems", typeof(ObservableCollection<LegendItemWrapper>), typeof(ReportLegend), new UIPropertyMetadata(null));
        public ReportLegend()
        {
            InitializeComponent();
        }

        public ObservableCollection<LegendItemWrapper> LegendItems
        {
            get { return (ObservableCollection<LegendItemWrapper>)GetValue(LegendItemsProperty); }
            set { SetValue(LegendItemsProperty, value); }
        }
    }
}
