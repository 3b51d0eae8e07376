using System;
using System.Security.Cryptography;
using System.Windows.Input;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Common;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.UI
{
	/// <summary>
	/// Public class that acts as a view model interacting with the TechSupportKeyValidation view.
	/// </summary>
	public class TechSupportKeyValidationViewModel : PatientBaseViewModelBase
	{
		#region Public Member

		/// <summary>
		/// Member constructor
		/// </summary>
		public TechSupportKeyValidationViewModel()
		{
			OkCommand = new DelegateCommand(ExecuteOk, CanExecuteOK);
			CancelCommand = new DelegateCommand(ExecuteCancel);

			// Key1 is the six-character challenge shown to the user. The expected answer is
			// derived from it in ValidateKey.
			Key1 = GenerateKey(KeyLength);
			// Starts as valid so no error is shown before the first attempt.
			IsKeyValid = true;
		}

		/// <summary>
		/// Public Ok DelegateCommand instance - Keeps track of what happens when the user selects Ok.
		/// </summary>
		public DelegateCommand OkCommand { get; set; }

		/// <summary>
		/// Public Cancel command instance - Keeps track of what happens when the user selects Cancel
		/// </summary>
		public ICommand CancelCommand { get; set; }

		/// <summary>
		/// Public member keeping track of the state of the text box where the user enters a password.
		/// </summary>
		public bool IsKeyValid { get; set; }

		/// <summary>
		/// Public getter for Key 1 - Set with generated key 1.
		/// </summary>
		public string Key1 { get; private set; }

		/// <summary>
		/// Public getter and setter for Key 2. Value entered by user
		/// </summary>
		public string Key2
		{
			get
			{
				return _key2;
			}
			set
			{
				_key2 = value; OnPropertyChanged("Key2");
				// Editing the key clears an earlier failure, which re-enables OK.
				ValidationFailed = false;
				OkCommand.FireCanExecuteChanged();
			}
		}

		#endregion

		#region Private Member

		/// <summary>
		/// Method to determine if we can execute the OK command.
		/// </summary>
		/// <param name="arg">Notused.</param>
		/// <returns>A boolean indicating whether the OK command can execute.</returns>
		private bool CanExecuteOK(object arg)
		{
			// OK stays disabled for blank input, and after a failed attempt until Key2 changes.
			return (!String.IsNullOrWhiteSpace(Key2) && !ValidationFailed);
		}

		/// <summary>
		/// Method to handle the execution of the OK command.
		/// </summary>
		/// <param name="parameter">Not used.</param>
		private void ExecuteOk(object parameter)
		{
			ValidateKey();

			if (IsKeyValid)
			{
                // The flag is set and this dialog closed before the support users dialog opens.
                PatientBaseRoot.Instance.DataTrackingManager.ForgotPasswordValidationKeyAccepted = true;
				((System.Windows.Window)Dialog).Close();
				ShowModalDialog(new SupportUsersView(), new SupportUsersViewModel(), PatientBaseTranslator.GetString(InspireStringEnums.InspirePatientBaseStringKeys.sForgotPasswordSupportUsersTitle), false, false);
			}
			else
			{
				ValidationFailed = true;
			}
		}

		/// <summary>
		/// Method to handle the execution of the Cancel command.
		/// </summary>
		/// <param name="parameter">Not used.</param>
		private void ExecuteCancel(object parameter)
		{
			((System.Windows.Window)this.Dialog).Close();
		}

		/// <summary>
		/// Method to validate the key entered by the user
		/// </summary>
		private void ValidateKey()
		{
			IsKeyValid = true;
			if (String.IsNullOrEmpty(Key2))
			{
				IsKeyValid = false;
				return;
			}

			// The expected answer is recomputed from Key1 as the first KeyLength (6) characters of
			// its hash. This requires the hash to be at least 6 characters long.
			string freshKey = DataEncryptionService.HashPassword(Key1).Substring(0, KeyLength);

			// Ordinal comparison, so case must match exactly and culture plays no part.
			IsKeyValid = (String.CompareOrdinal(Key2, freshKey) == 0) ? true : false;
		}

		/// <summary>
		/// Public member post validation - When there is a validation failure - we stop the user from going forward until they fix it.
		/// </summary>
		public bool ValidationFailed
		{
			get { return _validationFailed; }
			set { _validationFailed = value; OnPropertyChanged("ValidationFailed"); OkCommand.FireCanExecuteChanged(); }
		}

		/// <summary>
		/// Method to generate a length-based string - used for generating keys.
		/// </summary>
		/// <param name="length">The length of the desired key.</param>
		/// <returns>The generated key.</returns>
		private string GenerateKey(int length)
		{
			return SimpleRandomPassphraseGenerator(length);
		}

		/// <summary>
		/// Method to generate keys.
		/// </summary>
		/// <param name="length">The length of the key to generate.</param>
		/// <returns>A generated key.</returns>
		private static string SimpleRandomPassphraseGenerator(int length)
		{
			string generatedKey = string.Empty;
			// 33 characters: A–Z without O, plus the digits 2–9. The characters O, 0 and 1 never
			// appear in a key.
			char[] availableCharacters = new char[] {'A','B', 'C', 'D', 'E', 'F','G','H','I','J','K', 'L', 'M', 'N', 'P', 'Q', 'R', 'S', 'T', 'U', 'V', 'W', 'X', 'Y', 'Z', '2', '3', '4', '5', '6', '7', '8', '9' };
			// Rejection sampling: 256 % 33 = 25, so acceptLimit = 231 = 7 × 33. Bytes 231–255 are
			// redrawn, leaving each character exactly 7 accepted byte values and equal odds.
			int acceptLimit = 256 - (256 % availableCharacters.Length);
			byte[] buffer = new byte[1];
			// A cryptographic source, so one challenge cannot be predicted from earlier ones.
			using (RandomNumberGenerator randomSource = RandomNumberGenerator.Create())
			{
				for (int index = 0; index < length; index++)
				{
					int value;
					do
					{
						randomSource.GetBytes(buffer);
						value = buffer[0];
					}
					while (value >= acceptLimit);
					generatedKey += availableCharacters[value % availableCharacters.Length];
				}
			}
			return generatedKey;
		}

		#endregion

		#region Member Attribute

		/// <summary>
		/// A constant declaring the key length to use
		/// </summary>
		private const int KeyLength = 6;

		/// <summary>
		/// A direct member holding the value entered by the User into the text box.
		/// Key 1 is the generated key.
		/// </summary>
		string _key2;

		/// <summary>
		/// A boolean instance indicating if there was a validation failure.
		/// </summary>
		bool _validationFailed;

		#endregion
	}
}
