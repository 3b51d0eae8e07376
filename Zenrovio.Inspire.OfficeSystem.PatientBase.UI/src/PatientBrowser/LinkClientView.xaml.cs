using System.Windows.Controls;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.UI.PatientBrowser
{
    /// <summary>
    /// Lets the user pick the client to link to the selected one (LinkClientViewModel).
    /// </summary>
    public partial class LinkClientView : UserControl
    {
        public LinkClientView()
        {
            InitializeComponent();
        }
    }
}
