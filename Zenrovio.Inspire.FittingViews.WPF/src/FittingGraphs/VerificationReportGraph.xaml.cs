/*
 * User control that exposes the legend items attached to its inner graph control through
 * LegendHelper.
 */
using System.Collections.ObjectModel;
using System.Windows.Controls;
using Zenrovio.Inspire.FittingViews.WPF.Graphing;

namespace Zenrovio.Inspire.FittingViews.WPF.FittingGraphs
{
    /// <summary>
    /// Interaction logic for VerificationReportGraph.xaml
    /// </summary>
    public partial class VerificationReportGraph : UserControl
    {
        public VerificationReportGraph()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Read again on every access. The as cast yields null when the attached value is unset or
        /// of another type.
        /// </summary>
        public ObservableCollection<LegendItemWrapper> LegendItems
        {
            get { return _graphControl.GetValue(LegendHelper.LegendItemsProperty) as ObservableCollection<LegendItemWrapper>; }
        }
    }
}
