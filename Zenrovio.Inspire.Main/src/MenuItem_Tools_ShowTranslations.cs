/*
 * Opens the translations dialog non-modally over the main view; the item appears only when the
 * ShowTranslationStrings app setting allows it.
 */
using System;
using System.Configuration;
using Zenrovio.Inspire.Main.Dialogs.ShowTranslations;

namespace Zenrovio.Inspire.Main
{
    /// <summary>
    /// Defines MenuItem_Tools_ShowTranslations class.
    /// </summary>
    public class MenuItem_Tools_ShowTranslations : IRemovableCommand
    {
		#region ICommand Members

		public void Action()
		{
			ShowTranslationsDialog dialog = new ShowTranslationsDialog();
			dialog.ShowNonModal(InspireController.Instance.View);
		}

		public string DisplayString()
		{
			// The label is a fixed English string, not looked up through the translator.
			return "Show Translations";
		}

		public int EnabledState()
		{
			return (int)MenuItemState.Enabled;
		}

		public int CheckedState()
		{
			return (int)MenuItemState.Unchecked;
		}

		public int RadioState()
		{
			return (int)MenuItemState.Radio_Off;
		}

		public int RemovedState()
		{
			string debug = ConfigurationManager.AppSettings["ShowTranslationStrings"];

			if (debug != null)
			{
				// The match is exact and case-sensitive: a missing key, "true" or "TRUE" all leave
				// the item removed.
				if (debug == "True")
				{
					return (int)MenuItemState.Visible;
				}
			}

			return (int)MenuItemState.Removed;
		}
		#endregion
	}
}
