using System.Windows.Controls;

namespace Zenrovio.Inspire.GlobalViews.WPF.Dialogs
{
    /// <summary>
    /// Interaction logic for CloudProgrammingPatientConsentview.xaml
    /// </summary>
    public partial class CloudProgrammingPatientConsentView : UserControl
    {
        /// <summary>
        /// Default constructor.
        /// </summary>
        public CloudProgrammingPatientConsentView()
        {
            // All behaviour sits in the XAML and in the bound consent view model.
            InitializeComponent();
        }
    }
}
