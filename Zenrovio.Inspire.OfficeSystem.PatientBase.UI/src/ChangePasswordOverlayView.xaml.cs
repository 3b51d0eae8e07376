using System.Windows;
using System.Windows.Controls;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.UI
{
    /// <summary>
    /// The change-password dialog (ChangePasswordOverlayViewModel); password boxes do not bind, so
    /// their text is handed to the view model as it changes.
    /// </summary>
    public partial class ChangePasswordOverlayView : UserControl
    {
        public ChangePasswordOverlayView()
        {
            InitializeComponent();
        }

        private void PasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            var viewModel = DataContext as ChangePasswordOverlayViewModel;
            if (viewModel != null)
            {
                viewModel.OldPassword = OldPasswordBox.Password;
                viewModel.NewPassword = NewPasswordBox.Password;
                viewModel.ConfirmNewPassword = ConfirmNewPasswordBox.Password;
            }
        }
    }
}
