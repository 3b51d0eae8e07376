using System.Windows.Controls;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.UI
{
    /// <summary>
    /// Shows the progress of the cloud data download (DownloadDataViewModel).
    /// </summary>
    public partial class DownloadDataView : UserControl
    {
        public DownloadDataView()
        {
            InitializeComponent();
        }
    }
}
