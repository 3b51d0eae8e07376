using System.Windows.Controls;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.UI
{
    /// <summary>
    /// Tells that the earlier patient data could not be opened (ProHearImportOpenErrorViewModel).
    /// </summary>
    public partial class ProHearImportOpenErrorView : UserControl
    {
        public ProHearImportOpenErrorView()
        {
            InitializeComponent();
        }
    }
}
