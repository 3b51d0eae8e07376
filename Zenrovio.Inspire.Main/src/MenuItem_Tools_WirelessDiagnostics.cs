/*
 * Opens the wireless communication diagnostics dialog from a menu command. Action first refuses
 * one RF profile with an error box. If a session with a current fitting view is open, it asks
 * whether to leave it, then exits through AttemptExitSession, exits directly, or stops. It then
 * builds the diagnostics view model from the communications controller and view, and shows it in a
 * modal WPF dialog under a wait cursor that lasts until first render.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using Zenrovio.Inspire.GlobalViews.WPF.WirelessCommunicationDiagnostics;
using Zenrovio.Shared.Controls.WPF;
using System;
using System.Windows;
using System.Windows.Forms;

namespace Zenrovio.Inspire.Main
{
	/// <summary>
	/// Defines the MenuItem_Tools_WirelessDiagnostics class.
	/// </summary>
	public class MenuItem_Tools_WirelessDiagnostics : IRemovableCommand
	{
		/// <summary>
		/// Brings up the wireless diagnostics dialog.
		/// </summary>
		public void Action()
		{
			// For this profile setting the dialog never opens; the three message parts are joined
			// with a blank line between each.
			if (RFProfileConfig.Default.RFProfile == "18")
			{
				string titleString = UITranslator.GetString(InspireStringEnums.InspireStringKeys.WirelessDiagnostic_ProfileErrorTitle);

				string messageString = UITranslator.GetString(InspireStringEnums.InspireStringKeys.WirelessDiagnostic_ProfileErrorMessage) + Environment.NewLine + Environment.NewLine;
				
				messageString += UITranslator.GetString(InspireStringEnums.InspireStringKeys.WirelessDiagnostic_ProfileErrorCulture) + Environment.NewLine + Environment.NewLine;

				messageString += UITranslator.GetString(InspireStringEnums.InspireStringKeys.WirelessDiagnostic_ProfileErrorResolve);
				
				SimpleCustomWpfMessageBox.Show(messageString,
										  titleString,
										  System.Windows.Forms.MessageBoxButtons.OK,
										  Framework.CustomMessageCore.CustomMessageBoxIcon.Error,
										  "WirelessProfileErrorDialog");
				return;
			}

			if (AppController.Instance.IsSessionActive && InspireController.Instance.SessionController.FittingController.HasCurrentView)
			{
				var result = AppController.Instance.PromptToExitSessionForWirelessDiagnostics();
				
				// Yes goes through AttemptExitSession, which can refuse; a false result keeps the
				// session open and the dialog unopened.
				if (result == DialogResult.Yes)
				{
					if (AppController.Instance.AttemptExitSession() == false)
					{
						return;
					}
				}
				else if (result == DialogResult.No)
				{
					// No exits the session directly and the dialog still opens; any other answer
					// cancels the whole command.
					AppController.Instance.ExitSession(false, true, false);
				}
				else
				{
					return;
				}
			}

			try
			{
				// The wait cursor set here is restored by the ContentRendered handler on success
				// or by the catch block on failure, so each path undoes it once.
				ApplicationCursorManager.SetCursor(CursorType.Progress_Wait);

				var wirelessCommViewModel = new WirelessCommViewModel(new WirelessCommDiagnosticsService(InspireController.Instance.CommunicationsController),
																	  AppController.Instance.BeginInvoke,
																	  new CommunicationsFittingProxy(),
																	  ((CommunicationsView)InspireController.Instance.CommunicationsController.CurrentView).CommunicationsViewModel);


				WPFDialog wirelessDiagnosticsDialog = new WPFDialog
				{
					Title = UITranslator.GetString(InspireStringEnums.InspireStringKeys.MenuSpecialtyWirelessDiagnostics),
					Content = new WirelessDiagnosticsTestControl(),
					SizeToContent = SizeToContent.WidthAndHeight,
					DataContext = wirelessCommViewModel,
					ResizeMode = ResizeMode.NoResize,
					DataTrackingKey = "WirelessDiagnostics",
				};

				// The view model raises events instead of holding the window; closing and owning
				// child dialogs both go through the dialog built above.
				wirelessCommViewModel.CloseCommandExecuted += (s, e) => { wirelessDiagnosticsDialog.Close(); };
				
				wirelessCommViewModel.SetOwnerCommandExecuted += (s, e) =>
				{
					// The sender is cast to Window and centred over the diagnostics dialog, so
					// child windows open on top of it.
					Window dialog = (Window)s;
					dialog.Owner = wirelessDiagnosticsDialog;
					dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
				};

				// This is subscribed before ShowDialog, which blocks until the dialog closes, so
				// the handler is in place for the first render.
				wirelessDiagnosticsDialog.ContentRendered += wirelessDiagnosticsDialog_ContentRendered;
				wirelessDiagnosticsDialog.ShowDialog();
			}
			catch
			{
				ApplicationCursorManager.RestoreFromCursor(CursorType.Progress_Wait);
			}
		}

		private void wirelessDiagnosticsDialog_ContentRendered(object sender, EventArgs e)
		{
			ApplicationCursorManager.RestoreFromCursor(CursorType.Progress_Wait);
		}

		public string DisplayString()
		{
			return UITranslator.GetString(InspireStringEnums.InspireStringKeys.WirelessDiagnosticsMenuItem);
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

		/// <summary>
		/// Specify when this menu item should be removed
		/// </summary>
		/// <returns>Integer representation of this item's visible state</returns>
		public int RemovedState()
		{
			// A new proxy is built on each call, only to read whether the current locale supports
			// SHARC.
			CommunicationsFittingProxy fittingProxy = new CommunicationsFittingProxy();

			// Only available in full mode and if the current locale supports SHARC
			if (fittingProxy.CurrentLocaleSupportsSharc == false || AppController.Instance.InspireIsInFullMode == false || UITranslator.Context.targetAudience == "Pelvitix" ) 
			{
				return (int)MenuItemState.Removed;
			}

			return (int)MenuItemState.Visible;
		}
	}
}
