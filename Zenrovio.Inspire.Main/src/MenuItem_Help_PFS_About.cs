/*
 * About menu command that is always enabled, never checked, and shows the about box through the
 * InspireController singleton.
 */
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;

namespace Zenrovio.Inspire.Main
{
	public class MenuItem_Help_PFS_About : ICommand
	{
		public MenuItem_Help_PFS_About()
		{
		}

		public void Action()
		{
		    InspireController.Instance.ShowAboutBox();
		}

		public string DisplayString()
		{
		    return UITranslator.GetString(InspireStringEnums.InspireStringKeys.MENUTitle_About);
		}

		public int EnabledState()
		{
			return (int) EEnabledState.enabled;
		}

		public int CheckedState()
		{
			return (int) ECheckedState.checkedOff;
		}

		public int RadioState()
		{
			return (int) ERadioState.visibleNotSelected;
		}
	}
}
