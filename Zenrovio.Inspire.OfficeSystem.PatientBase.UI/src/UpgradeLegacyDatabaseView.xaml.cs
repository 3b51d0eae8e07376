using System.Windows.Controls;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.UI
{
    /// <summary>
    /// Shows the upgrade of a database of an earlier version (UpgradeLegacyDatabaseViewModel).
    /// </summary>
    public partial class UpgradeLegacyDatabaseView : UserControl
    {
        public UpgradeLegacyDatabaseView()
        {
            InitializeComponent();
        }
    }
}
