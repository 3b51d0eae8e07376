/*
 * Supplies the Wireless entry of the user-preferences menu, handing the Wireless tab to the base
 * class through ActiveTab, and is visible only in full mode.
 */
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Main.Dialogs.UserPreferences.Wpf;
using System.Text;
using System.Windows.Forms;

namespace Zenrovio.Inspire.Main
{
	/// <summary>
	/// Preferences for Wireless Settings
	/// </summary>
	public class MenuItem_Preferences_Wireless : MenuItem_Preferences
	{
		public override string DisplayString()
		{
			// The ellipsis is appended here, not taken from the translated string.
			return UITranslator.GetString(InspireStringEnums.InspireStringKeys.Specialty_WirelessPreferences) + "...";
		}
		
		protected override UserPreferenceTab ActiveTab
		{
			get
			{
				return UserPreferenceTab.Wireless;
			}
		}

		public override int RemovedState()
		{
			// Only in full mode.
			if (AppController.Instance.InspireIsInFullMode == false)
			{
				return (int)MenuItemState.Removed;
			}

			return (int)MenuItemState.Visible;
		}

	}
}
