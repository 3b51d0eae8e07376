using System.Windows.Input;
using InspireStringEnums;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Common;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.UI
{
    /// <summary>
    /// The change-password dialog of the log-in screen and the patient database menu: a user
    /// changes their own password by username with the current one; the dialog stays open until
    /// the change succeeds or is cancelled.
    /// </summary>
    public class ChangePasswordOverlayViewModel : PatientBaseViewModelBase
    {
        public ChangePasswordOverlayViewModel()
        {
            OkCommand = new DelegateCommand(ExecuteOk);
            CancelCommand = new DelegateCommand(ExecuteCancel);
        }

        public string Username { get; set; }

        /// <summary>
        /// Set when the username is that of the signed-in user and may not be changed.
        /// </summary>
        public bool IsUsernameReadOnly { get; set; }

        public string OldPassword { get; set; }

        public string NewPassword { get; set; }

        public string ConfirmNewPassword { get; set; }

        public ICommand OkCommand { get; private set; }

        public ICommand CancelCommand { get; private set; }

        private void ExecuteOk(object parameter)
        {
            InspirePatientBaseStringKeys? prompt = null;
            if (string.IsNullOrEmpty(Username))
            {
                prompt = InspirePatientBaseStringKeys.UserManagement_Prompt_UsernameInvalid;
            }
            else if (NewPassword != ConfirmNewPassword)
            {
                prompt = InspirePatientBaseStringKeys.UserManagement_Prompt_PasswordDoesNotMatch;
            }
            else
            {
                var result = new PatientBaseUserManager().UpdateUserPasswordByUsername(Username, OldPassword ?? string.Empty, NewPassword ?? string.Empty);
                if (result == UserManagerResult.Succeeded)
                {
                    Dialog?.Close();
                    return;
                }
                prompt = result == UserManagerResult.PasswordAlreadyUsed
                    ? InspirePatientBaseStringKeys.TechSupport_PasswordChangeView_CurPasswordCannotBeUsed
                    : InspirePatientBaseStringKeys.UserManagement_Prompt_PasswordInvalid;
            }

            SimpleCustomWpfMessageBox.Show(
                PatientBaseTranslator.GetString(prompt.Value),
                UITranslator.GetString(InspireStringKeys.WARNING_WDG_CAPTION),
                System.Windows.Forms.MessageBoxButtons.OK,
                CustomMessageBoxIcon.Warning,
                string.Empty,
                Dialog);
        }

        private void ExecuteCancel(object parameter)
        {
            Dialog?.Close();
        }
    }
}
