using System.Windows.Controls;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.UI
{
    /// <summary>
    /// Lets the user settle each username that the cloud already holds (UserConflictViewModel).
    /// </summary>
    public partial class UserConflictView : UserControl
    {
        public UserConflictView()
        {
            InitializeComponent();
        }
    }
}
