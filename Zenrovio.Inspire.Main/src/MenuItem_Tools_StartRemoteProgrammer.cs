/*
 * Starts the remote programmer selection dialog. The item is shown only when the
 * EnableRemoteProgrammer app setting reads true and the application is in full mode, and it is
 * disabled while any live fitting is active.
 */
using System;
using Zenrovio.Inspire.Framework.Communications;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Main.Dialogs;

namespace Zenrovio.Inspire.Main
{
	/// <summary>
	/// Brings up the remote programmer support dialog.
	/// </summary>
	public class MenuItem_Tools_StartRemoteProgrammer : IRemovableCommand
	{
		#region ICommand Members

		/// <summary>
		/// Specifies Visible State.
		/// </summary>
		/// <returns>Integer representation of this item's visible state</returns>
		public int RemovedState()
		{
			// The setting is compared case-insensitively, so "True" or "TRUE" qualify; a missing
			// setting (null) compares unequal and removes the item.
			if (string.Compare(System.Configuration.ConfigurationManager.AppSettings["EnableRemoteProgrammer"], "true", StringComparison.InvariantCultureIgnoreCase) != 0 || !AppController.Instance.InspireIsInFullMode)
			{
				return (int)MenuItemState.Removed;
			}

			return (int)MenuItemState.Visible;
		}

		public void Action()
		{
			// The class keeps no state; the static Start call owns the dialog from here.
			RemoteProgrammerSelectionDialog.Start();
		}

		public string DisplayString()
		{
			return UITranslator.GetString(InspireStringEnums.InspireStringKeys.RemoteProgrammingSupport);
		}

		public int EnabledState()
		{
			if (CommunicationsMgr.IsLiveFittingActiveForEitherSideOnAnyManager())
			{
				return (int)MenuItemState.Disabled;
			}
			else
			{
				return (int)MenuItemState.Enabled;
			}
		}

		public int CheckedState()
		{
			return (int)MenuItemState.Unchecked;
		}

		public int RadioState()
		{
			return (int)MenuItemState.Radio_Off;
		}
		#endregion
	}
}
