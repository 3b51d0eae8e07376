using System.Windows.Controls;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.UI
{
    /// <summary>
    /// Shows the progress of an import of earlier patient data (ProHearImportProgressViewModel).
    /// </summary>
    public partial class ProHearImportProgressView : UserControl
    {
        public ProHearImportProgressView()
        {
            InitializeComponent();
        }
    }
}
