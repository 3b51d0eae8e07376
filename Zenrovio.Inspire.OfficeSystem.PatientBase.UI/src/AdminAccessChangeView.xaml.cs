using System.Windows.Controls;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.UI
{
    /// <summary>
    /// Lists the practitioners whose administrator access the cloud takes away (AdminAccessChangeViewModel).
    /// </summary>
    public partial class AdminAccessChangeView : UserControl
    {
        public AdminAccessChangeView()
        {
            InitializeComponent();
        }
    }
}
