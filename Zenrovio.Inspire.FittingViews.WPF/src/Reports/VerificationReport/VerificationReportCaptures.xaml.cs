using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports.VerificationReport {
    /// <summary>
    /// Interaction logic for VerificationReportCaptures.xaml
    /// </summary>
    public partial class VerificationReportCaptures : UserControl {
        /// <summary>
        /// Initializes a new instance of the <see cref="VerificationReportCaptures"/> class.
        /// </summary>
        public VerificationReportCaptures()
        {
            // Loads the XAML; the control declares no content of its own.
            this.InitializeComponent();
        }
    }
}
