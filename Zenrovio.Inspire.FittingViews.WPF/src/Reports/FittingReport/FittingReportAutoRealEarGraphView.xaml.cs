using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports.FittingReport
{
    /// <summary>
    /// The auto real ear graph for the fitting report.
    /// </summary>
    public partial class FittingReportAutoRealEarGraphView : UserControl
    {
        /// <summary>
        /// View showing the real-ear measurement graph and legend for one ear.
        /// </summary>
        public FittingReportAutoRealEarGraphView()
        {
            InitializeComponent();
        }
    }
}
