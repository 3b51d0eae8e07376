/*
 * Supplies the Reports entry of the user-preferences menu: the base class gets the Reports tab
 * through ActiveTab, and this class only sets the label and visibility.
 */
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Main.Dialogs.UserPreferences.Wpf;
using Zenrovio.Inspire.TechnicalToolbox;
using System.Text;
using System.Windows.Forms;

namespace Zenrovio.Inspire.Main
{
	/// <summary>
	/// Preferences for Reports
	/// </summary>
	public class MenuItem_Preferences_Reports : MenuItem_Preferences
	{
		public override string DisplayString()
		{
			return UITranslator.GetString(InspireStringEnums.InspireStringKeys.Tools_Report_Preferences);
		}

		protected override UserPreferenceTab ActiveTab
		{
			get
			{
				return UserPreferenceTab.Reports;
			}
		}

		public override int RemovedState()
		{
			// Only available in full mode with report support.
			if (AppController.Instance.InspireIsInFullMode == false || !UIConfigurationManager.SupportsUIConfigurationFeature(UIConfigurationFeature.Printing))
			{
				// The item is removed if either test fails: not in full mode, or printing
				// unsupported by the UI configuration.
				return (int)MenuItemState.Removed;
			}
			
			return (int)MenuItemState.Visible;
		}

	}
}
