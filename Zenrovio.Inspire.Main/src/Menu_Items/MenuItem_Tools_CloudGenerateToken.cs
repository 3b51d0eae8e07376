using System;
using Zenrovio.Inspire.Controls.General;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using InspireStringEnums;
using Zenrovio.Inspire.GlobalViews.WPF.Cloud;
using Zenrovio.Inspire.Framework.FittingLogicCore;

namespace Zenrovio.Inspire.Main.Menu_Items
{
	/// <summary>
	/// Menu item for generating token
	/// </summary>
	public class MenuItem_Tools_CloudGenerateToken : IRemovableCommand
	{
		#region ICommand Members

		/// <summary>
		/// Override method to perform command action.
		/// </summary>
		public void Action()
		{
			CloudGenerateTokenViewModel cloudGenerateTokenViewModel = new CloudGenerateTokenViewModel();

			// The Uid gives the dialog a fixed identifier that does not depend on the translated
			// title.
			WPFDialog cloudInSessionFunctionsDialog = new WPFDialog { Title = UITranslator.GetString(InspireStringKeys.GenerateRemoteProgammingCode), Content = new CloudGenerateTokenView(), DataContext = cloudGenerateTokenViewModel, Uid = "InspireGenerateRemoteProgrammingCodeDialog" };

			// The view model signals cancel through an event, and the dialog is closed here; this
			// must be subscribed before the blocking ShowDialog call.
			cloudGenerateTokenViewModel.CancelCommandExecuted += (sender, events) => cloudInSessionFunctionsDialog.Close();

			cloudInSessionFunctionsDialog.ShowDialog();
		}

		/// <summary>
		/// Retrieves a string value that is referenced when this menu item is rendered.
		/// </summary>
		/// <returns>Return string value to display for the menu item.</returns>
		public string DisplayString()
		{
			return UITranslator.GetString(InspireStringKeys.GenerateRemoteProgammingCode);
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
			// The item is kept only when remote cloud programming is supported and enabled;
			// when it is not, the item is hidden.
			if (CloudFittingFunctions.IsRemoteCloudProgrammingSupportedAndEnabled)
			{
				return (int)CommandState.Enabled;
			}
			else
			{
				return (int)CommandState.Hidden;
			}
		}

		/// <summary>
		/// Returns whether the state of this command is enabled.
		/// 
		/// NOTE: A disabled state will gray out the menu item.
		/// </summary>
		/// <returns>Return 0: Disabled, 1: Enabled , 2: Detached</returns>
		public int EnabledState()
		{
			// The command is greyed out while a fitting view is active and is available from any
			// other view.
			IFittingView fittingView = AppController.Instance.ActiveView as IFittingView;
			if (fittingView != null)
			{
				return (int)CommandState.Disabled;
			}
			else
			{
				return (int)CommandState.Enabled;
			}
		}

		#endregion
	}
}
