using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports.FittingSummary
{
    /// <summary>
    /// The fitting summary report comments.
    /// </summary>
    public partial class FittingSummaryReportComments : UserControl
    {
        /// <summary>
        /// View for the clinician's comments; its data comes from the matching view model.
        /// </summary>
        public FittingSummaryReportComments()
        {
            InitializeComponent();
        }
    }
}
