using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports.FittingReport
{
    /// <summary>
    /// The graphs for the fitting report.
    /// </summary>
    public partial class FittingReportGraphsView : UserControl
    {
        /// <summary>
        /// View laying out the per-memory graphs for one ear.
        /// </summary>
        public FittingReportGraphsView()
        {
            InitializeComponent();
        }
    }
}
