using System.Windows;
using System.Windows.Controls;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.UI
{
    /// <summary>
    /// The add, edit and initial user form (a UserManagementViewModelBase); password boxes do not
    /// bind, so their text is handed to the view model as it changes.
    /// </summary>
    public partial class UserManagementView : UserControl
    {
        public UserManagementView()
        {
            InitializeComponent();
        }

        private void PasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            var viewModel = DataContext as UserManagementViewModelBase;
            if (viewModel != null)
            {
                viewModel.Password = PasswordBox_Password.Password;
                viewModel.ConfirmPassword = PasswordBox_Confirm.Password;
            }
        }
    }
}
