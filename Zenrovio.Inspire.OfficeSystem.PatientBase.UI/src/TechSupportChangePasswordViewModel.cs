/*
 * Collects and checks a new password for one user chosen by tech support, then asks
 * PatientBaseUserManager to store it. OK runs ChangePassword, which validates locally and shows
 * one warning for the first failing field. When validation passes, it calls the manager. The
 * dialog closes on OK only when the manager reports Succeeded; Cancel always closes it.
 */
using Zenrovio.PatientBase.Config;
using Zenrovio.PatientBase.Security;
using InspireStringEnums;
using Zenrovio.Shared.Controls.WPF;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Common;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Common;
using Zenrovio.Framework.Logging;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Data;
using System;
using System.Data.SqlClient;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using System.Windows;
using System.Windows.Input;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.UI
{
	public class TechSupportChangePasswordViewModel : PatientBaseViewModelBase
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public TechSupportChangePasswordViewModel(string username, Guid userId)
		{
			Username = username;
			UserId = userId;
			// Starts true, so the new-password field reads as valid until ValidateFields first
			// runs. The username flag instead reflects the given name at once and is false when
			// the caller found no matching user.
			IsNewPasswordValid = true;
			IsUsernameValid = !string.IsNullOrEmpty(username);
			OkCommand = new DelegateCommand(ExecuteOk);
			CancelCommand = new DelegateCommand(ExecuteCancel);
		}

		/// <summary>
		/// commands
		/// </summary>
		public ICommand OkCommand { get; private set; }
		public ICommand CancelCommand { get; private set; }

		/// Properties
		/// <summary>
		/// username
		/// </summary>
		public string Username { get; set; }
		/// <summary>
		/// new password
		/// </summary>
		public string NewPassword { get; set; }
		/// <summary>
		/// confirm new password
		/// </summary>
		public string ConfirmNewPassword { get; set; }
		/// <summary>
		/// is the new password valid
		/// </summary>
		public bool IsNewPasswordValid { get; private set; }
		/// <summary>
		/// is the username valid
		/// </summary>
		public bool IsUsernameValid { get; private set; }
		/// <summary>
		/// Is the confirmed new password valid
		/// </summary>
		public bool IsConfirmNewPasswordValid
		{
			get
			{
				// Plain ordinal equality, so two unset (null) fields count as matching; an empty
				// new password is caught by the length check instead.
				return NewPassword == ConfirmNewPassword;
			}
		}

		/// <summary>
		/// id of user whose password will be changed
		/// </summary>
		public Guid UserId { get; private set; }

		protected void ExecuteOk(object parameter)
		{
			// A false result leaves the dialog open so the entries can be corrected.
			if (ChangePassword())
			{
				((Window)Dialog).Close();
			}
		}

		protected void ExecuteCancel(object parameter)
		{
			((Window)Dialog).Close();
		}

		private bool ChangePassword()
		{
			// At most one warning is shown per attempt, checked in the order username, new
			// password, confirmation. Example: a five-character password with a matching
			// confirmation fails the length check and shows the enter-new-password prompt.
			if (!ValidateFields())
			{
				if (!IsUsernameValid)
				{
					SimpleCustomWpfMessageBox.Show(
						PatientBaseTranslator.GetString(InspirePatientBaseStringKeys.TechSupport_PasswordChangeView_EnterUsernamePrompt),
						UITranslator.GetString(InspireStringKeys.WARNING_WDG_CAPTION),
						System.Windows.Forms.MessageBoxButtons.OK,
						CustomMessageBoxIcon.Warning,
						string.Empty,
						(ITopMostDialogOwner)Dialog);	
				}
				else if (!IsNewPasswordValid)
				{
					SimpleCustomWpfMessageBox.Show(
						PatientBaseTranslator.GetString(InspirePatientBaseStringKeys.TechSupport_PasswordChangeView_EnterNewPasswordPrompt),
						UITranslator.GetString(InspireStringKeys.WARNING_WDG_CAPTION),
						System.Windows.Forms.MessageBoxButtons.OK,
						CustomMessageBoxIcon.Warning,
						string.Empty,
						(ITopMostDialogOwner)Dialog);
				}
				else if (!IsConfirmNewPasswordValid)
				{
					SimpleCustomWpfMessageBox.Show(
						PatientBaseTranslator.GetString(InspirePatientBaseStringKeys.TechSupport_PasswordChangeView_ReenterPasswordPrompt),
						UITranslator.GetString(InspireStringKeys.WARNING_WDG_CAPTION),
						System.Windows.Forms.MessageBoxButtons.OK,
						CustomMessageBoxIcon.Warning,
						string.Empty,
						(ITopMostDialogOwner)Dialog);
				}
				return false;
			}

			try
			{
				var result = new PatientBaseUserManager()
					.TechSupportUpdateUserPassword(UserId, this.Username, this.NewPassword);

				if (result == UserManagerResult.Succeeded)
				{
					// close dialog, password changed successfully
					return true;
				}

				// Any result other than Succeeded or PasswordAlreadyUsed returns false without a
				// message and leaves the dialog open.
				if (result == UserManagerResult.PasswordAlreadyUsed)
				{
					SimpleCustomWpfMessageBox.Show(
						PatientBaseTranslator.GetString(InspirePatientBaseStringKeys.TechSupport_PasswordChangeView_CurPasswordCannotBeUsed),
						UITranslator.GetString(InspireStringKeys.WARNING_WDG_CAPTION),
						System.Windows.Forms.MessageBoxButtons.OK,
						CustomMessageBoxIcon.Warning,
						string.Empty,
						(ITopMostDialogOwner)Dialog);
				}
			}
			catch (SqlException e)
			{
				// Only SqlException is caught and logged, at Info level; other exceptions
				// propagate out of the command.
				BasicLogManager.GetLogger(GetType()).Info(string.Format(CultureInfo.InvariantCulture, "PatientBase -  error changing password, exception={0}", e));
				//raise the property changed on the textbox to clear the incorrect password
				//use null to refresh all the properties
				OnPropertyChanged((string)null);
			}
			
			return false;
		}

		/// <summary>
		/// Recomputes both stored flags on each call, while the confirmation check is computed
		/// live. The 6 here is its own literal, separate from MinPasswordLength in
		/// UserManagementViewModelBase, so changing one does not change the other.
		/// </summary>
		private bool ValidateFields()
		{
			//username valid
			IsUsernameValid = !string.IsNullOrEmpty(Username);

			// validate password is set and has at least 6 chars
			IsNewPasswordValid = !string.IsNullOrEmpty(NewPassword) && NewPassword.Length >= 6;

			return IsNewPasswordValid && IsConfirmNewPasswordValid && IsUsernameValid;
		}
	}
}
