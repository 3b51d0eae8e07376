using System.Windows.Controls;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.UI
{
    /// <summary>
    /// Interaction logic for CloudSetupCompleteView.xaml
    /// </summary>
    public partial class CloudSetupCompleteView : UserControl
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="CloudSetupCompleteView"/> class.
        /// </summary>
        public CloudSetupCompleteView()
        {
            // InitializeComponent loads the XAML, so named elements stay null until it has run.
            InitializeComponent();
        }
        #endregion
    }
}
