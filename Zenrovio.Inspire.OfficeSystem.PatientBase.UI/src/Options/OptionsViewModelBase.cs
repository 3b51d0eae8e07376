/*
 * Base view model for maintenance option pages. It gives each page a display name, a support flag,
 * a maintenance mode and a selected state. Derived pages override the virtual members to describe
 * themselves. ShowShutdownMessage shows the user a shutdown notice and then closes the dialog and
 * shuts the program down.
 */
using System.Windows;
using System.Windows.Controls;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using Zenrovio.Inspire.Main;
using Zenrovio.Inspire.OfficeSystem;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Common;
using Zenrovio.PatientBase.Config;
using Zenrovio.Shared.Controls.WPF;
using System.Security;
using System.Xml.Serialization;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.UI.Options
{
    /// <summary>
    /// base class for view models of maintenance options
    /// </summary>
    public class OptionsViewModelBase : PatientBaseViewModelBase
    {
        #region Observable Properties

        private bool _isSelected;
        /// <summary>
        /// These are the base defaults that a page gets when it overrides nothing: supported, in
        /// Users mode.
        /// </summary>
        public virtual string DisplayName => "zzz";
        public virtual bool IsSupported => true;
        public bool IsSelected
        {
            get { return _isSelected; }
            set { SetProperty(ref _isSelected, value, () => IsSelected); }
        }

        public virtual MaintenanceMode Mode => MaintenanceMode.Users;

        #endregion

        public void ShowShutdownMessage()
        {
            // Dialog is cast to ITopMostDialogOwner to own the box, so a Dialog of any other type
            // throws before anything is shut down.
            SimpleCustomWpfMessageBox.Show(PatientBaseTranslator.GetString(InspireStringEnums.InspirePatientBaseStringKeys.Maintenance_ChangeSessionRoot_Shutdown_Msg),
                    PatientBaseTranslator.GetString(InspireStringEnums.InspirePatientBaseStringKeys.Maintenance_ChangeSessionRoot_Shutdown_Title),
                    PatientBaseTranslator.GetString(InspireStringEnums.InspirePatientBaseStringKeys.Generic_OK),
                    System.Windows.Forms.MessageBoxButtons.OK,
                CustomMessageBoxIcon.Question,
                    "PatientBaseShutdownDialog", (ITopMostDialogOwner)Dialog);

            ((Window)Dialog)?.Close();
            ((OfficeSystemRoot)PatientBaseRoot.Instance).Shutdown();
            // This runs last, after the dialog is closed and the root is shut down. The earlier
            // cast to OfficeSystemRoot throws if the root instance is of another type.
            PatientBaseRoot.Instance.UIObserver.InvokeShutdown();
        }
    }
}
