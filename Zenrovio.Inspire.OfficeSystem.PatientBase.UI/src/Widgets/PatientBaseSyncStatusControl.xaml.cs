/*
 * Code-behind for a sync status widget that builds its XAML content and binds it to
 * SyncStatusViewModel.Instance.
 */
#region

using System.Windows.Controls;

#endregion

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.UI.Widgets
{
    public partial class PatientBaseSyncStatusControl : UserControl
    {
        #region Construction

        /// <summary>
        /// Default constructor
        /// </summary>
        public PatientBaseSyncStatusControl()
        {
            this.InitializeComponent();

            // Assigned after InitializeComponent, so the XAML bindings resolve against the
            // Instance object.
            this.DataContext = SyncStatusViewModel.Instance;
        }

        #endregion
    }
}
