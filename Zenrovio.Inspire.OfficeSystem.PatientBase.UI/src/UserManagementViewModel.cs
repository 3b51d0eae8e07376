/*
 * The constructor reads the session token once and loads the user to edit, or starts a new active
 * practitioner. The form edits User, and OK validates the fields, then adds or updates through
 * PatientBaseUserManager with that token and the role worked out from the administrator checkbox.
 * On success Result is set and the dialog closes; on failure a warning is shown over the dialog,
 * which stays open for another try.
 */
using System;
using System.Windows.Input;
using InspireStringEnums;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Common;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.UI
{
    /// <summary>
    /// The add and edit user dialog of the users options page: adds a user with a password, or
    /// changes a user's names, role and active state;
    /// Result tells the page whether a change was saved.
    /// </summary>
    public class UserManagementViewModel : UserManagementViewModelBase
    {
        /// <summary>
        /// Read once at construction; every manager call this dialog makes uses this token, even if
        /// the session changes later.
        /// </summary>
        private readonly Guid _sessionToken;
        private readonly PatientBaseUserManager _userManager = new PatientBaseUserManager();

        public UserManagementViewModel(UserManagementMode mode, Guid userId)
            : base(mode)
        {
            _sessionToken = PatientBaseRoot.Instance.SessionToken;
            if (mode == UserManagementMode.Edit)
            {
                // GetUserData may return null; the IsAdministrator line below allows for that.
                User = _userManager.GetUserData(_sessionToken, userId);
            }
            else
            {
                User = new PatientBaseUser(string.Empty) { Role = PatientBaseRole.Practitioner, Active = true };
            }
            // The administrator checkbox starts from the loaded role, and a new user starts
            // unchecked.
            IsAdministrator = User != null && User.Role == PatientBaseRole.Admin;
            OkCommand = new DelegateCommand(ExecuteOk);
            CancelCommand = new DelegateCommand(ExecuteCancel);
        }

        /// <summary>
        /// True once a change was saved.
        /// </summary>
        public bool Result { get; private set; }

        public ICommand OkCommand { get; private set; }

        public ICommand CancelCommand { get; private set; }

        private PatientBaseRole SelectedRole
        {
            // The checkbox decides the role: checked gives Admin, while unchecked turns an Admin
            // into a Practitioner and keeps any other role. Example: an Admin whose box is cleared
            // is saved as Practitioner.
            get { return IsAdministrator ? PatientBaseRole.Admin : (User.Role == PatientBaseRole.Admin ? PatientBaseRole.Practitioner : User.Role); }
        }

        private void ExecuteOk(object parameter)
        {
            // Invalid fields stop here without calling the manager.
            if (!ValidateFields())
            {
                return;
            }

            IPatientBaseUser savedUser;
            // Only adding sends the form's Password; an edit sends the user's Id and active state
            // instead, and the password is not changed.
            UserManagerResult result = Mode == UserManagementMode.Edit
                ? _userManager.UpdateUser(_sessionToken, User.Id, User.Username, User.FirstName, User.LastName, SelectedRole, User.Active, out savedUser)
                : _userManager.AddUser(_sessionToken, User.Username, Password, User.FirstName, User.LastName, SelectedRole, out savedUser);
            if (result == UserManagerResult.Succeeded)
            {
                Result = true;
                Dialog?.Close();
            }
            else
            {
                // UserAccountAlreadyExists shows the username prompt; every other failure shows
                // the password prompt.
                ShowWarning(result == UserManagerResult.UserAccountAlreadyExists
                    ? InspirePatientBaseStringKeys.UserManagement_Prompt_UsernameInvalid
                    : InspirePatientBaseStringKeys.UserManagement_Prompt_PasswordInvalid);
            }
        }

        private void ExecuteCancel(object parameter)
        {
            Dialog?.Close();
        }

        /// <summary>
        /// The dialog is passed as owner so the warning appears over it.
        /// </summary>
        private void ShowWarning(InspirePatientBaseStringKeys key)
        {
            SimpleCustomWpfMessageBox.Show(
                PatientBaseTranslator.GetString(key),
                UITranslator.GetString(InspireStringKeys.WARNING_WDG_CAPTION),
                System.Windows.Forms.MessageBoxButtons.OK,
                CustomMessageBoxIcon.Warning,
                string.Empty,
                Dialog);
        }
    }
}
