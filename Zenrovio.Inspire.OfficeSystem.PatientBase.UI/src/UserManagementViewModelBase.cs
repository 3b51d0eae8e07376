/*
 * Shared base for the add, edit and initial user-management dialogs. Derived view models set User
 * and ResetPasswordCommand through protected setters, and the view binds Password and
 * ConfirmPassword. ValidateFields checks first name, last name, username, password length and
 * confirmation in that order. It shows a warning for the first failure and returns false. In Edit
 * mode both password checks pass regardless of input, so an existing user can be saved without
 * entering a new password.
 */
using Zenrovio.PatientBase.Config;
using InspireStringEnums;
using Zenrovio.Shared.Controls.WPF;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Common;
using System.Text;
using System.Windows;
using System.Windows.Input;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.UI
{
    public class UserManagementViewModelBase : PatientBaseViewModelBase
    {
        /// <summary>
        /// Used both for the length check and for the number shown in PasswordPolicyText, so the
        /// rule and its text stay in step.
        /// </summary>
        private const int MinPasswordLength = 6;

        private bool _isAdministrator;
        private bool _isPasswordLocked;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="mode">user management mode</param>
        public UserManagementViewModelBase(UserManagementMode mode)
        {
            this.Mode = mode;
            // Both start empty rather than null, so they compare equal before anything is typed;
            // in Add mode the empty password still fails the length check.
            this.Password = string.Empty;
            this.ConfirmPassword = string.Empty;
        }

        /// <summary>
        /// User management mode
        /// </summary>
        public UserManagementMode Mode { get; private set; }

        /// <summary>
        /// reset password command
        /// </summary>
        public ICommand ResetPasswordCommand { get; protected set; }

        /// <summary>
        /// patients users object
        /// </summary>
        public IPatientBaseUser User { get; protected set; }

        /// <summary>
        /// the password
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// password confirmation
        /// </summary>
        public string ConfirmPassword { get; set; }

        /// <summary>
        /// Is Administrator
        /// </summary>
        public bool IsAdministrator
        {
            get
            {
                return _isAdministrator;
            }
            set
            {
                this.SetProperty(ref this._isAdministrator, value, () => IsAdministrator);
            }
        }

        /// <summary>
        /// Virtual so derived dialogs can extend or replace the checks. It stops at the first
        /// failure, so at most one message box appears per call. Example: with User null, all three
        /// name checks fail, but only the first-name message is shown.
        /// </summary>
        protected virtual bool ValidateFields()
        {
            // first name valid
            if (!this.IsFirstNameValid)
            {
				SimpleCustomWpfMessageBox.Show(
						PatientBaseTranslator.GetString(InspirePatientBaseStringKeys.UserManagement_Prompt_FirstNameInvalid),
                        UITranslator.GetString(InspireStringKeys.WARNING_WDG_CAPTION),
						System.Windows.Forms.MessageBoxButtons.OK,
						CustomMessageBoxIcon.Warning,
						string.Empty,
						(ITopMostDialogOwner)Dialog);
                return false;
            }
            // last name valid
            if (!this.IsLastNameValid)
            {
				SimpleCustomWpfMessageBox.Show(
						PatientBaseTranslator.GetString(InspirePatientBaseStringKeys.UserManagement_Prompt_LastNameInvalid),
                        UITranslator.GetString(InspireStringKeys.WARNING_WDG_CAPTION),
						System.Windows.Forms.MessageBoxButtons.OK,
						CustomMessageBoxIcon.Warning,
						string.Empty,
						(ITopMostDialogOwner)Dialog);
                return false;
            }
            // username valid
            if (!this.IsUsernameValid)
            {
				SimpleCustomWpfMessageBox.Show(
						PatientBaseTranslator.GetString(InspirePatientBaseStringKeys.UserManagement_Prompt_UsernameInvalid),
                        UITranslator.GetString(InspireStringKeys.WARNING_WDG_CAPTION),
						System.Windows.Forms.MessageBoxButtons.OK,
						CustomMessageBoxIcon.Warning,
						string.Empty,
						(ITopMostDialogOwner)Dialog);
                return false;
            }
            // validate password is set
            if (!this.IsPasswordValid)
            {
				SimpleCustomWpfMessageBox.Show(
						PatientBaseTranslator.GetString(InspirePatientBaseStringKeys.UserManagement_Prompt_PasswordInvalid),
                        UITranslator.GetString(InspireStringKeys.WARNING_WDG_CAPTION),
						System.Windows.Forms.MessageBoxButtons.OK,
						CustomMessageBoxIcon.Warning,
						string.Empty,
						(ITopMostDialogOwner)Dialog);
                return false;
            }
            // validate password is the same as confirmation fields
            if (!this.IsConfirmPasswordValid)
            {
				SimpleCustomWpfMessageBox.Show(
						PatientBaseTranslator.GetString(InspirePatientBaseStringKeys.UserManagement_Prompt_PasswordDoesNotMatch),
                        UITranslator.GetString(InspireStringKeys.WARNING_WDG_CAPTION),
						System.Windows.Forms.MessageBoxButtons.OK,
						CustomMessageBoxIcon.Warning,
						string.Empty,
						(ITopMostDialogOwner)Dialog);
                return false;
            }

            return true;
        }

        /// <summary>
        /// first name valid
        /// </summary>
        public bool IsFirstNameValid
        {
            get
            {
                // Computed on each read with no change notification; a null User makes this and
                // the other name checks false.
                return this.User != null && !string.IsNullOrEmpty(this.User.FirstName);
            }
        }

        /// <summary>
        /// is the last name valid
        /// </summary>
        public bool IsLastNameValid
        {
            get
            {
                return this.User != null && !string.IsNullOrEmpty(this.User.LastName);
            }
        }

        /// <summary>
        /// is the password valid
        /// </summary>
        public bool IsPasswordValid
        {
            get
            {
                // Example: in Add mode "abc12" (5 characters) fails and "abc123" passes; in Edit
                // mode any value passes, including an empty one.
                return (!string.IsNullOrEmpty(Password) && Password.Length >= MinPasswordLength) || Mode == UserManagementMode.Edit;
            }
        }

        /// <summary>
        /// is the username valid
        /// </summary>
        public bool IsUsernameValid
        {
            get
            {
                return this.User != null && !string.IsNullOrEmpty(this.User.Username);
            }
        }

        /// <summary>
        /// is password confirmation valid
        /// </summary>
        public bool IsConfirmPasswordValid
        {
            get
            {
                // Ordinal string equality; in Edit mode a mismatch is still accepted.
                return Password == ConfirmPassword || Mode == UserManagementMode.Edit;
            }
        }

        /// <summary>
        /// Password policy text
        /// </summary>
        public string PasswordPolicyText
        {
            get
            {
                // Formats without an explicit culture, so the current culture applies; the
                // placeholder receives MinPasswordLength.
                return string.Format(PatientBaseTranslator.GetString(InspirePatientBaseStringKeys.PasswordPolicyText), MinPasswordLength);
            }
        }

		/// <summary>
		/// Title text based on the mode
		/// </summary>
		public string Title
		{
			get
			{
				switch (this.Mode)
				{
					case UserManagementMode.Add:
						return PatientBaseTranslator.GetString(InspirePatientBaseStringKeys.UserManagement_AddUserTitle);
						
					case UserManagementMode.Edit:
						return PatientBaseTranslator.GetString(InspirePatientBaseStringKeys.UserManagement_EditUserTitle);
						
					case UserManagementMode.Initial:
						return PatientBaseTranslator.GetString(InspirePatientBaseStringKeys.UserManagement_DialogTitle);

					// Any mode other than Add, Edit or Initial yields an empty title.
					default:
						return string.Empty;
				}
			}
		}

        /// <summary>
        /// Is Password locked by the user
        /// </summary>
        public bool IsPasswordLocked
        {
            get
            {
                return this._isPasswordLocked;
            }
            set
            {
                this.SetProperty(ref this._isPasswordLocked, value, () => IsPasswordLocked);
            }
        }
    }
}
