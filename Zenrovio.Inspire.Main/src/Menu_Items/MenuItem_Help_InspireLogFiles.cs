using System;
using Zenrovio.Inspire.Controls.General;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using InspireStringEnums;
using Zenrovio.Inspire.Framework.UnhandledExceptions;

namespace Zenrovio.Inspire.Main.Menu_Items
{
	/// <summary>
	/// Menu item for opening Inspire log files in a window
	/// </summary>
	public class MenuItem_Help_InspireLogFiles : IRemovableCommand
	{
		#region ICommand Members

		/// <summary>
		/// Override method to perform command action.
		/// </summary>
		public void Action()
		{
			// The body text is four translated paragraphs, each followed by a blank line, so the
			// dialog shows the warning first and then the three further messages.
			string extraMessage = UITranslator.GetString(InspireStringKeys.InspireLogFilesView_Warning) + Environment.NewLine +
								  Environment.NewLine +
								  UITranslator.GetString(InspireStringKeys.InspireLogFilesView_Message2) + Environment.NewLine +
								  Environment.NewLine + UITranslator.GetString(InspireStringKeys.InspireLogFilesView_Message3) + Environment.NewLine +
								  Environment.NewLine + UITranslator.GetString(InspireStringKeys.InspireLogFilesView_Message4) + Environment.NewLine;
			
			// The view model is given the log file name, the name of the zip archive to write, a
			// headline message and the body text built above.
			InspireLogFilesViewModel inspireLogFilesViewModel = new InspireLogFilesViewModel(
												"pfsnet.log",
												"InspireLogs.z_p",
												UITranslator.GetString(InspireStringKeys.InspireLogFilesView_Message1),
												extraMessage);

			// The minimum height and width keep the dialog from being resized so small that the
			// messages and controls no longer fit.
			WPFDialog inspireLogFilesDialog = new WPFDialog { Title = UITranslator.GetString(InspireStringKeys.InspireLogFilesView_Title), Content = new InspireLogFilesView(), DataContext = inspireLogFilesViewModel, ResizeMode = System.Windows.ResizeMode.CanResize, ShowSystemMenu = false, MinHeight = 310, MinWidth = 550 };

		    // The view model cannot close its own window, so its Closed event is wired to the
		    // dialog here; this must happen before ShowDialog, which blocks until the dialog
		    // closes.
		    inspireLogFilesViewModel.Closed += (s, e) => inspireLogFilesDialog.Close();

			// This is modal, so Action does not return until the dialog is closed.
			inspireLogFilesDialog.ShowDialog();
		}

		/// <summary>
		/// Retrieves a string value that is referenced when this menu item is rendered.
		/// </summary>
		/// <returns>Return string value to display for the menu item.</returns>
		public string DisplayString()
		{
			return UITranslator.GetString(InspireStringKeys.fileMenu_GenerateInspireLogFilesZip);
		}

		/// <summary>
		/// Returns whether the state of this command is enabled.
		/// 
		/// NOTE: A disabled state will gray out the menu item.
		/// </summary>
		/// <returns>Return 0: Disabled, 1: Enabled , 2: Detached</returns>
		public int EnabledState()
		{
			return (int)CommandState.Enabled;
		}

		/// <summary>
		/// Returns whether the state of this command is checked.
		/// </summary>
		/// <returns>Return 0: Not Checked, 1: Checked , 2: Check View Not Supported</returns>
		public int CheckedState()
		{
			return (int)CommandState.NotChecked;
		}

		/// <summary>
		/// Returns the radio state of this command.
		/// 
		/// NOTE 1: Return a non-zero state will have all command items, derrived from this particular Command Category type,
		///         formatted as a radio button.
		///         
		/// NOTE 2: If the CommandCategoryType from this command is COMMAND_CATEGORY_AUTO then the radio styling does not exibit its usual
		///         behavior for the checked item.  It is up to the implementation of the action method of this particular command
		///         to manage the checked state of each command item.
		/// </summary>
		/// <returns></returns>
		public int RadioState()
		{
			return (int)CommandState.NotRadio;
		}

		/// <summary>
		/// Override method to return whether this command should be removed from the menu.
		/// NOTE: WPF menus need this to mimic Invisible behavoir.
		/// </summary>
		/// <returns></returns>
		public int RemovedState()
		{
            // The item is shown unless the UI configuration turns on the feature that disables the
            // log zip generator.
            if(!UIConfigurationManager.SupportsUIConfigurationFeature(UIConfigurationFeature.DisableInspireLogFilesZipGenerator))
            {
                // Enabled here means "not removed"; this method returns only Enabled or Hidden.
                return (int)CommandState.Enabled;
            }
            else
            {
                return (int)CommandState.Hidden;
            }            
		}
		#endregion        
	}
}
