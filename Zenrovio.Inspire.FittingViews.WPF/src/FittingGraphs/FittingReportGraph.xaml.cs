/*
 * A user control for the fitting report graph that exposes the legend items gathered on its inner
 * graph control.
 */
using System.Collections.ObjectModel;
using System.Windows.Controls;
using Zenrovio.Inspire.FittingViews.WPF.Graphing;

namespace Zenrovio.Inspire.FittingViews.WPF.FittingGraphs
{
    /// <summary>
    /// Interaction logic for FittingReportGraph.xaml
    /// </summary>
    public partial class FittingReportGraph : UserControl
    {
        public FittingReportGraph()
        {
            InitializeComponent();
        }

        public ObservableCollection<LegendItemWrapper> LegendItems
        {
            // Reads the attached legend property from the inner graph control; the as-cast gives
            // null when it is unset.
            get { return this._graphControl.GetValue(LegendHelper.LegendItemsProperty) as ObservableCollection<LegendItemWrapper>; }
        }
    }
}
