using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports.FittingReport
{
    /// <summary>
    /// The main view of the fitting report.
    /// </summary>
    public partial class FittingReport : UserControl
    {
        /// <summary>
        /// Top-level view that composes the fitting report sections.
        /// </summary>
        public FittingReport()
        {
            InitializeComponent();
        }
    }
}
