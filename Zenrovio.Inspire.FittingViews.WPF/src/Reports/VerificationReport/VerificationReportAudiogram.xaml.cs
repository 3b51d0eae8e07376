using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports.VerificationReport {
    /// <summary>
    /// Interaction logic for VerificationReportAudiogram.xaml
    /// </summary>
    public partial class VerificationReportAudiogram : UserControl {
        /// <summary>
        /// Initializes a new instance of the <see cref="VerificationReportAudiogram"/> class.
        /// </summary>
        public VerificationReportAudiogram()
        {
            // Loads the XAML tree; the two graph controls exist only after this call.
            this.InitializeComponent();
        }
    }
}
