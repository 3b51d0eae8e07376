/*
 * Help menu command that opens a mail form addressed to the configured support address. The
 * address is read once at construction, so an existing instance does not see later configuration
 * changes. The item is enabled only with an internet connection and a non-empty address. It is
 * shown only when the UI configuration supports the email support feature.
 */
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.Main
{
	public class MenuItem_Help_EMailSupport : IRemovableCommand
	{
		#region Data Members

		readonly string _email;

		#endregion

		#region Constructor
		/// <summary>
		/// Initializes a new instance of the <see cref="T:MenuItem_Help_EMailSupport"/> class.
		/// </summary>
		public MenuItem_Help_EMailSupport()
		{
			// Kept for the life of the instance and used by both EnabledState and Action.
			_email = (UIConfigurationManager.SupportEmail);

		}
		#endregion

		#region ICommand Members

		public void Action()
		{
			// Only the recipient is passed; the other three form arguments are null.
			var sendMail = new SimpleMAPIdotNET.SendForm(_email, null, null, null);
			sendMail.Show();
		}

		public string DisplayString()
		{
			return UITranslator.GetString(InspireStringEnums.InspireStringKeys.MENUTitle_Support);
		}

		public int EnabledState()
		{
			return WebHelper.IsConnectedToInternet && !string.IsNullOrEmpty(_email) ? (int)EEnabledState.enabled : (int)EEnabledState.disabled;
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
			return UIConfigurationManager.SupportsUIConfigurationFeature(UIConfigurationFeature.InspireEmailSupport) ?
				(int)ERemovedState.visible : (int)ERemovedState.removed;
		}

		#endregion
	}
}
