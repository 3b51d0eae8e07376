using System.Windows;
using System.Windows.Controls;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.UI
{
	/// <summary>
	/// Public class that represents the TechSupportChangePassword view.
	/// </summary>
	public partial class TechSupportChangePasswordView : UserControl
	{
		#region Public Member

		/// <summary>
		/// Member constructor
		/// </summary>
		public TechSupportChangePasswordView()
		{
			InitializeComponent();
		}

		#endregion

		#region Private Member

		/// <summary>
		/// Event Handler for the PasswordChanged event of the NewPasswordBox element.
		/// </summary>
		/// <param name="sender">The NewPasswordBox element.</param>
		/// <param name="e">An object containing the event data.</param>
		private void NewPasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
		{
			// PasswordBox.Password cannot be data-bound, so each change is copied into the view
			// model by hand. DataContext is expected to be a TechSupportChangePasswordViewModel.
			TechSupportChangePasswordViewModel viewModel = DataContext as TechSupportChangePasswordViewModel;
			var newPasswordBox = sender as PasswordBox;
			viewModel.NewPassword = newPasswordBox.Password;
		}

		/// <summary>
		/// Event Handler for the PasswordChanged event of the ConfirmNewPasswordBox element.
		/// </summary>
		/// <param name="sender">The ConfirmNewPasswordBox element.</param>
		/// <param name="e">An object containing the event data.</param>
		private void ConfirmNewPasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
		{
			// Same hand copy for the confirmation box.
			TechSupportChangePasswordViewModel viewModel = DataContext as TechSupportChangePasswordViewModel;
			var newPasswordBox = sender as PasswordBox;
            viewModel.ConfirmNewPassword = newPasswordBox.Password;
		}

		#endregion
	}
}
