using System.Windows.Input;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Common;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.UI
{
    /// <summary>
    /// The initial user dialog: the administrator's names, username and password, with which the
    /// inner log-in view model creates the database and signs in (its LoginData is the result).
    /// </summary>
    public class AdminLoginViewModel : UserManagementViewModelBase
    {
        public AdminLoginViewModel(ILogin patientBaseLogin, StartupOperation startupOperation)
            : base(UserManagementMode.Initial)
        {
            LoginViewModel = new LoginViewModel(patientBaseLogin, startupOperation);
            User = new PatientBaseUser(string.Empty) { Role = PatientBaseRole.Admin, Active = true };
            IsAdministrator = true;
            OkCommand = new DelegateCommand(ExecuteOk);
            CancelCommand = new DelegateCommand(ExecuteCancel);
        }

        public LoginViewModel LoginViewModel { get; private set; }

        public ICommand OkCommand { get; private set; }

        public ICommand CancelCommand { get; private set; }

        /// <summary>
        /// The inner view model closes this dialog once its log-in succeeds.
        /// </summary>
        private void ExecuteOk(object parameter)
        {
            if (ValidateFields())
            {
                LoginViewModel.Dialog = Dialog;
                LoginViewModel.Username = User.Username;
                LoginViewModel.Password = Password;
                LoginViewModel.ExecuteAdminLogin(User.Username, Password, User.FirstName, User.LastName);
            }
        }

        private void ExecuteCancel(object parameter)
        {
            LoginViewModel.CloseDialog();
            Dialog?.Close();
        }
    }
}
