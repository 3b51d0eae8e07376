using System.Windows.Controls;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.UI
{
    /// <summary>
    /// Asks for the machine key with which the patient database joins the cloud (ConnectToCloudViewModel).
    /// </summary>
    public partial class ConnectToCloudView : UserControl
    {
        public ConnectToCloudView()
        {
            InitializeComponent();
        }
    }
}
