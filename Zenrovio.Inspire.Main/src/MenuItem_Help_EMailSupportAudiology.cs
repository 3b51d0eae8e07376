using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.Main
{
	/// <summary>
	/// Help menu command that opens a mail form addressed to the configured audiology support
	/// address. The address is read once at construction, so an existing instance does not see
	/// later configuration changes. The item is enabled only with an internet connection and a
	/// non-empty address. It is shown only when the UI configuration supports the audiology email
	/// feature.
	/// </summary>
	public class MenuItem_Help_EMailSupportAudiology : IRemovableCommand
	{
		#region Data Members

		readonly string _eMailAddress;

		#endregion

		#region Constructor
		/// <summary>
		/// Initializes a new instance of the <see cref="T:MenuItem_Help_EMailSupportAudiology"/> class.
		/// </summary>
		public MenuItem_Help_EMailSupportAudiology()
		{
			// Kept for the life of the instance and used by both EnabledState and Action.
			_eMailAddress = (UIConfigurationManager.SupportAudiologyEmail);
		}
		#endregion

		#region ICommand Members

		public void Action()
		{
			// Only the recipient is passed; the other three form arguments are null.
			var sendMail = new SimpleMAPIdotNET.SendForm(_eMailAddress, null, null, null);
			sendMail.Show();
		}

		public string DisplayString()
		{
			return UITranslator.GetString(InspireStringEnums.InspireStringKeys.MENUTitle_Support_Audiology);
		}

		public int EnabledState()
		{
			// The null and length checks together match string.IsNullOrEmpty, so an unset or empty
			// address disables the item.
			return WebHelper.IsConnectedToInternet && _eMailAddress != null && _eMailAddress.Length > 0 ?
				(int)EEnabledState.enabled : (int)EEnabledState.disabled;
		}

		public int CheckedState()
		{
			return (int)ECheckedState.checkedOff;
		}

		public int RadioState()
		{
			return (int)ERadioState.visibleNotSelected;
		}

		#endregion

		#region IRemovableCommand Members

		public int RemovedState()
		{
			return UIConfigurationManager.SupportsUIConfigurationFeature(UIConfigurationFeature.AudiologyEmailSupport) ?
				(int)ERemovedState.visible : (int)ERemovedState.removed;
		}

		#endregion
	}
}
