/*
 * Lists active tech-support users and opens a password-change dialog for one of them. Users
 * queries the user manager on each read and keeps only active accounts. The edit command takes a
 * user Guid, finds that user's name in a fresh read of the list, and passes both to
 * TechSupportChangePasswordViewModel, which is shown as a modal dialog.
 */
using Zenrovio.Inspire.OfficeSystem.PatientBase.Common;
using Zenrovio.Shared.Controls.WPF;
using InspireStringEnums;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Input;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.UI
{
    public class SupportUsersViewModel : PatientBaseViewModelBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public SupportUsersViewModel()
        {
            EditUserCommand = new DelegateCommand(ExecuteEditUser);
            CloseCommand = new DelegateCommand(ExecuteClose);
        }

        /// commnands
        public ICommand EditUserCommand { get; private set; }
        public ICommand CloseCommand { get; private set; }

        /// <summary>
        /// user list property
        /// </summary>
        public List<IPatientBaseUser> Users 
        {
            get
            {
                // Each read builds a new manager and a new list, so the binding and
                // ExecuteEditUser each get their own query result.
                return new PatientBaseUserManager().TechSupportGetUserList().Where(u => u.Active).ToList();
            }
        }

        private void ExecuteEditUser(object parameter)
        {
            // The command parameter must be a boxed Guid; null or any other type makes this cast
            // throw.
            Guid userId = (Guid)parameter;
            // Stays empty when no active user matches, so the change-password dialog starts with
            // IsUsernameValid false.
            string userName = string.Empty;

            foreach (var user in Users)
            {
                if (user.Id == userId)
                {
                    userName = user.Username;
                    break;
                }
            }
            var vm = new TechSupportChangePasswordViewModel(userName, userId);
            ShowModalDialog(new TechSupportChangePasswordView(), vm, PatientBaseTranslator.GetString(InspirePatientBaseStringKeys.TechSupport_ChangeUserPasswordCommand));
        }

        private void ExecuteClose(object parameter)
        {
            ((System.Windows.Window)Dialog).Close();
        }
    }
}
