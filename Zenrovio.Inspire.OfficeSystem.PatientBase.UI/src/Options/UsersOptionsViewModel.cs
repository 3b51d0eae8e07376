/*
 * Backs the users page of the options screen, listing users from PatientBaseUserManager under the
 * session token taken at construction; inactive users are shown only on request. Adding or editing
 * a user opens a modal UserManagementView. After a successful dialog the list is read again and,
 * when the shared sync status reports a cloud connection, a sync starts at once. The page reports
 * itself supported only for the Admin role.
 */
using Zenrovio.Inspire.OfficeSystem.PatientBase.Common;
using Zenrovio.Shared.Controls.WPF;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Input;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.UI.Options
{
    public class UsersOptionsViewModel : OptionsViewModelBase
    {
        private Guid _sessionToken;

        private PatientBaseUserManager _pbUserManager;

        /// <summary>
        /// ctor
        /// </summary>
        public UsersOptionsViewModel()
        {
            // Read once, so this instance does not see a later change of the root session token.
            _sessionToken = PatientBaseRoot.Instance.SessionToken;
            _pbUserManager = new PatientBaseUserManager();

            AddUserCommand = new DelegateCommand(ExecuteAddUser);
            EditUserCommand = new DelegateCommand(ExecuteEditUser);
        }

        #region Users

        public ICommand AddUserCommand { get; private set; }
        public ICommand EditUserCommand { get; private set; }

        public List<IPatientBaseUser> Users
        {
            get
            {
                // Each read queries the manager again, so every Users notification fetches the
                // list anew; a null or empty result yields a new empty list.
                List<IPatientBaseUser> allUsers = _pbUserManager.GetUserList(_sessionToken);

                if (allUsers != null && allUsers.Count > 0)
                {
                    // With ShowInactiveUsers false, three users of whom one is inactive give a
                    // list of two; with it true, all three are returned.
                    return allUsers.Where(u => u.Active || ShowInactiveUsers).ToList();
                }
                return new List<IPatientBaseUser>();
            }
        }

        private bool _showInactiveUsers;
        public bool ShowInactiveUsers
        {
            get { return _showInactiveUsers; }
            set
            {
                SetProperty<bool>(ref _showInactiveUsers, value, () => ShowInactiveUsers);
                // Raised after the flag changes so the bound list is read again with the new
                // filter.
                RaisePropertyChanged(() => Users);
            }
        }

        void UpdateUsers()
        {
            RaisePropertyChanged(() => Users);
            if (SyncStatusViewModel.Instance.IsConnectedToCloud)
                SyncStatusViewModel.Instance.SyncNowCommand.Execute(null);
        }

        private void ExecuteAddUser(object parameter)
        {
            var userMgtViewModel = new UserManagementViewModel(UserManagementMode.Add, Guid.Empty);
            userMgtViewModel.ShowModalDialog(new UserManagementView(), userMgtViewModel, PatientBaseTranslator.GetString(InspireStringEnums.InspirePatientBaseStringKeys.AddUserTitle));

            // The dialog is closed here after its Result is read, whether or not it succeeded.
            if (userMgtViewModel.Result)
            {
                UpdateUsers();
            }
            userMgtViewModel.Dialog.Close();
        }

        private void ExecuteEditUser(object parameter)
        {
            // The command parameter must be a boxed Guid; anything else throws on this cast.
            var userId = (Guid)parameter;
            var userMgtViewModel = new UserManagementViewModel(UserManagementMode.Edit, userId);
            userMgtViewModel.ShowModalDialog(new UserManagementView(), userMgtViewModel, PatientBaseTranslator.GetString(InspireStringEnums.InspirePatientBaseStringKeys.EditUserTitle));

            if (userMgtViewModel.Result)
            {
                UpdateUsers();
            }
            userMgtViewModel.Dialog.Close();
        }

        #endregion

        public override string DisplayName
        {
            get
            {
                return PatientBaseTranslator.GetString(InspireStringEnums.InspirePatientBaseStringKeys.UsersTitle);
            }
        }

        public override MaintenanceMode Mode
        {
            get
            {
                return MaintenanceMode.Users;
            }
        }

        public override bool IsSupported
        {
            get
            {
                return PatientBaseRoot.Instance.CurrentUserRole == PatientBaseRole.Admin;
            }
        }
    }
}
