using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Main.Dialogs.AboutDialogs;
using System;
using System.Text;

namespace Zenrovio.Inspire.Main
{
	/// <summary>
	/// Defines the MenuItem_Help_DSLv5_About class.
	/// </summary>
	public class MenuItem_Help_DSLv5_About : IRemovableCommand
	{
		#region ICommand Members

		/// <summary>
		/// Our actions for this menu item.
		/// </summary>
		public void Action()
		{
            // A new dialog and view are built on every invocation; nothing is cached between
            // openings.
            WPFDialog dlg = new WPFDialog();
            AboutDSLv5View view = new AboutDSLv5View();
            // The view model gets a close callback so its own close command can dismiss the
            // hosting dialog.
            view.DataContext = new AboutDSLv5ViewModel(o => dlg.PerformClose());
            dlg.Content = view;
            dlg.Title = UITranslator.GetString(InspireStringEnums.InspireStringKeys.Help_AboutDSLv5Title);
            // Shown modally, so the menu action does not return until the about dialog is closed.
            dlg.ShowDialog();
		}

		/// <summary>
		/// Specify our display name.
		/// </summary>
		/// <returns>String representation</returns>
		public string DisplayString()
		{
			return UITranslator.GetString(InspireStringEnums.InspireStringKeys.Help_AboutDSLv5);
		}

		/// <summary>
		/// Specify when this menu item is available.
		/// </summary>
		/// <returns>Integer representation of this item's state</returns>
		public int EnabledState()
		{
            // Always enabled; visibility is controlled only by RemovedState.
            return (int)MenuItemState.Enabled;
		}

		/// <summary>
		/// Specify when this menu item is checked.
		/// </summary>
		/// <returns>Integer representation of this item's check state</returns>
		public int CheckedState()
		{
			return (int)MenuItemState.Unchecked;
		}

		/// <summary>
		/// Specify when this menu item is a radio item.
		/// </summary>
		/// <returns>Integer representation of this item's radio state</returns>
		public int RadioState()
		{
			return (int)MenuItemState.Radio_Off;
		}
		
		/// <summary>
		/// Specify when this menu item should be removed
		/// The usage of this value can be determined by the
		/// business rules this menu item is used by.
		/// </summary>
		/// <returns>Integer representation of this item's check state</returns>
		public int RemovedState()
		{
			// Only available for SimpleUI.
			if (!UIConfigurationManager.SupportsUIConfigurationFeature(UIConfigurationFeature.SimpleUI))
			{
				return (int)MenuItemState.Removed;
			}
			
			return (int)MenuItemState.Visible;
		}
		#endregion
	}
}
