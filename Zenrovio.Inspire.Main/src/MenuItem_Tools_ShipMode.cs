/*
 * Puts selected wireless hearing aids into ship mode from a menu command. Action asks for Yes/No
 * confirmation. It then acts only when the communications view holds a wireless detected-devices
 * model: it powers off the selected aids under a wait cursor, logs and shows any failure, and
 * queues a clear of the detected list. EnabledState allows the command only from the welcome view,
 * when the connection task reports ship mode enabled.
 */
using Microsoft.Win32;
using Zenrovio.Framework.Logging;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Framework.MVC.Extensions;
using Zenrovio.Inspire.GlobalViews.WPF.Toast;
using Zenrovio.Shared.Controls.WPF;
using System;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Threading;
using DialogResult = System.Windows.Forms.DialogResult;
using MessageBoxIcon = Zenrovio.Inspire.Framework.CustomMessageCore.CustomMessageBoxIcon;

namespace Zenrovio.Inspire.Main
{
	public class MenuItem_Tools_ShipMode : ICommand
	{
		/// <summary>
		/// This logger is shared by all instances and used only to record power-down failures.
		/// </summary>
		private static readonly IBasicLog _log = BasicLogManager.GetLogger(typeof(MenuItem_Tools_ShipMode));

		public void Action()
		{
			var message = SimpleCustomWpfMessageBox.Show(UITranslator.GetString(InspireStringEnums.InspireStringKeys.ShipModeMessage),
														  UITranslator.GetString(InspireStringEnums.InspireStringKeys.ShipMode),
														  System.Windows.Forms.MessageBoxButtons.YesNo,
														  MessageBoxIcon.Information);
			// Only an explicit No cancels; any other result from the box goes on to the
			// power-down.
			if (message == Framework.CustomMessageCore.CustomMessageBoxResult.No)
			{
				return;
			}
			var communicationsView = AppController.Instance.CommunicationsController.CurrentView as CommunicationsView;
			if (communicationsView != null)
			{
				var commViewModel = communicationsView.CommunicationsViewModel;
				// A non-wireless detected-devices model is skipped silently: there is no
				// power-down and no message.
				if (commViewModel.DetectedDevicesViewModel is WirelessDetectedDevicesViewModel)
				{
					ApplicationCursorManager.SetCursor(CursorType.Progress_Wait);
					try
					{
						commViewModel.ConnectionTaskViewModel.PowerOffSelectedHearingAids();
					}
					catch (Exception exc)
					{
						_log.Error("An exception happened while trying to power down the hearing aids (Ship Mode).", exc);
						SimpleCustomWpfMessageBox.Show(exc.Message, UITranslator.GetString(InspireStringEnums.InspireStringKeys.ErrorPowerDown),
															   System.Windows.Forms.MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
					finally
					{
						// The restore sits in finally, so the wait cursor is undone whether the
						// power-down returned or threw.
						ApplicationCursorManager.RestoreFromCursor(CursorType.Progress_Wait);
					}
					// This runs after both success and failure. It is queued at Background
					// priority on the WPF dispatcher, so the detected list is cleared after
					// pending higher-priority UI work, not within this call.
					System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
					{
						var detectDevices = (commViewModel.DetectedDevicesViewModel as WirelessDetectedDevicesViewModel);
						detectDevices.ClearDevicesDetected();
					}), DispatcherPriority.Background);
				}
			}
		}

		public string DisplayString()
		{
			return UITranslator.GetString(InspireStringEnums.InspireStringKeys.ShipMode);
		}

		public int EnabledState()
		{
			// The first reason for checking for the welcome view is  Notify ship mode POR will not allow client to go to ship mode if client is in session
			// The second reason is that the topbar is not visible to the client in session, we want to disable the outlook bar button if client is in session.
			if (AppController.Instance.ActiveView is WelcomeView)
			{
				var communicationsView = AppController.Instance.CommunicationsController.CurrentView as CommunicationsView;
	 
				if (communicationsView != null)
				{
					var commViewModel = communicationsView.CommunicationsViewModel;
					if (commViewModel.ConnectionTaskViewModel.IsShipModeEnabled())
					{
						return (int)MenuItemState.Enabled;
					}
				}
			}

			return (int)MenuItemState.Disabled;
		}

		public int CheckedState()
		{
			return (int)MenuItemState.Unchecked;
		}

		public int RadioState()
		{
			return (int)MenuItemState.Radio_Off;
		}
	}
}
