using System.Windows;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Framework.Communications;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using Zenrovio.Inspire.GlobalViews.WPF.Toast;
using Zenrovio.Inspire.Main.AcousticPlumbing;
using Zenrovio.Inspire.Main.Dialogs;
using Zenrovio.Inspire.OfficeSystem;
using Zenrovio.Shared.Controls.WPF;
using System.Linq;
using System.Windows.Automation;
using System.Windows.Controls;
using System;
using System.Windows.Forms;
using InspireStringEnums;
using Zenrovio.Hia.Cloud.Data;
using System.Globalization;
using Zenrovio.Framework.Logging;
using DialogResult = System.Windows.Forms.DialogResult;

namespace Zenrovio.Inspire.Main
{
	/// <summary>
	/// This class was introduced as part of 82786 so that the inspire communications framework
	/// (widget and inspire support managers) can communicate the events that they were wrapping
	/// without introducing a circular dependency between the two managers.
	/// </summary>
	public class CommunicationsFittingProxy : ICommuncationsFittingProxy
	{
		public void ShowCommunicationsSelectionDialog()
		{
			ShowCommunicationsSelectionDialog(true);
		}

		/// <summary>
		/// When localOnly is false and the programmer service reports a remote programmer, the
		/// remote selection dialog is used. In every other case, including a missing service, the
		/// local selection dialog is shown.
		/// </summary>
		public void ShowCommunicationsSelectionDialog(bool localOnly)
		{
			object cursor = null;
			WPFDialog dlg = null;

			try
			{
				if (!localOnly)
				{
					var service = InspireController.Instance.CommunicationsController.CommServices.GetInterface<IProgrammerServices>();
					if (service != null && service.IsProgrammerRemote())
					{
						dlg = new RemoteProgrammerSelectionDialog();
					}
				}

				if (dlg == null)
				{
					dlg = new ProgrammerSelectionDialog();
				}

				//capture the current window cursor to restore when done showing the dialog (we will be a temporarily modal dialog)
				cursor = ApplicationCursorManager.SaveCursorState();
				// Fade animation is switched off for this dialog before it is shown modally.
				dlg.SupportsFadeAnimation = false;
				dlg.ShowDialog();
			}
			finally
			{
				// The cursor is restored only if it was saved. An exception while creating the
				// dialog leaves it untouched.
				if (cursor != null)
				{
					ApplicationCursorManager.RestoreSavedCursorState(cursor);
				}
			}
		}

		public void UpgradeFirmwareAction()
		{
			MenuItem_Tools_UpgradeFirmware upgradeAction = new MenuItem_Tools_UpgradeFirmware();
			upgradeAction.Action();
		}

		public bool AttemptExitSession(bool terminateCommunications)
		{
			// Passes false as the first argument and forwards only the communications-termination
			// flag.
			return (AppController.Instance.AttemptExitSession(false, terminateCommunications));
		}

		public bool AttemptExitSession()
		{
			return (AppController.Instance.AttemptExitSession());
		}

		public void NavigateToWelcome()
		{
			AppController.Instance.NavigateToWelcome();
		}

		public bool InFitting
		{
			get
			{
				return CurrentViewManager.Instance.IsInFitting;
			}
		}

		public void NavigateToAutoPath()
		{
			// Only the Adult group gets the standard AutoPath stage; every other pediatric group
			// gets the pediatric stage.
			AppController.Instance.NavigateToFitting(AppController.Instance.SessionController.FittingController.Model.PediatricGroup == PediatricGroup.Adult ? FittingViewType.AutoPathStageView : FittingViewType.AutoPathPediatricStageView);
		}

		/// <summary>
		/// Returns true if any supported side was not originally live. No active controller, the
		/// welcome screen, or no fitting data all count as not simulated.
		/// </summary>
		public bool AreWeInSimulatedFitting()
		{
			if (AppController.Instance.ActiveController == null) return false;
			if (AppController.Instance.ActiveController is WelcomeController) return false;

			FittingDataManager dataManager = AppController.Instance.SessionController.FittingController.Model.FittingDataManager;
			if (dataManager != null)
			{
				FittingModel model = AppController.Instance.SessionController.FittingController.Model;

				// The first side that was not live decides the result. A binaural fitting with one
				// simulated side counts as simulated.
				foreach (Side side in dataManager.SupportedSide.GetSingleSideIterator())
				{
					if (!model.GetSideContext(side).WasSideOriginallyLive)
					{
						return true;
					}
				}
			}

			return false;
		}

        public bool AreWeInARetrievedAndOriginallyLiveFitting()
        {
	        return AppController.Instance.AreWeInARetrievedAndOriginallyLiveFitting();
        }

		public bool AreWeInARemoteAsynchronousCloudFitting()
        {
	        return AppController.Instance.AreWeInARemoteAsynchronousCloudFitting();
        }

		public bool AreWeInARemoteSynchronousCloudFitting()
        {
	        return AppController.Instance.AreWeInARemoteSynchronousCloudFitting();
        }

		public bool AreLiveAndSerializedFittingsCompatible(ICheckSessionCompatibility sessionCompatibility, IOfficeSystemFitting fitting)
        {
	        return OfficeSystemUtil.AreLiveAndSerializedFittingsCompatible(sessionCompatibility, fitting);
        }

		public bool IsReceiverUpdateInProgress
		{
			get
			{
				return ReceiverUpdateDialog.ActiveInstance != null;
			}
		}

		public bool DoesReceiverUpdateNeedSideAddedToFitting(Side side)
		{
			// A side needs adding only while an update dialog is open, the side is targeted, and
			// it is not yet ready and live.
			return (IsReceiverUpdateInProgress
				&& ReceiverUpdateDialog.ActiveInstance.IsSideTargetedForUpdate(side)
				&& !ReceiverUpdateDialog.ActiveInstance.IsSideTargetedForUpdateReadyAndLive(side));
		}

		public bool DisplayMessageBox(string message, string title, System.Windows.Forms.MessageBoxButtons buttons, CustomMessageBoxIcon icon)
		{
			string result = SimpleCustomWpfMessageBox.Show(message, title, buttons, icon);
			// Any result other than OK, such as Cancel, No or closing the box, returns false.
			return (result == CustomMessageBoxResult.OK); //else one of the no answers was received.
		}

		/// <summary>
		/// Create an IWPFDialog to be hosted by other assemblies.
		/// </summary>
		/// <param name="title">Title of the window</param>
		/// <param name="showControlBox">Whether or not to display control box (i.e. close button)</param>
		/// <param name="content">Content of the new WPFDialog</param>
		public IWPFDialog CreateWPFDialog(string title, bool showControlBox, object content)
		{
			return CreateWPFDialog(title, showControlBox, content, string.Empty);
		}

		/// <summary>
		/// Create an IWPFDialog to be hosted by other assemblies.
		/// </summary>
		/// <param name="title">Title of the window</param>
		/// <param name="showControlBox">Whether or not to display control box (i.e. close button)</param>
		/// <param name="content">Content of the new WPFDialog</param>
		/// <param name="automationID">The Automation ID for UI Testing</param>
		public IWPFDialog CreateWPFDialog(string title, bool showControlBox, object content, string automationID)
		{
			var dialog = new WPFDialog();

			dialog.Title = title;
			dialog.ShowSystemMenu = showControlBox;
			dialog.Content = content;
			// With the shorter overload the automation id is set to the empty string.
			dialog.SetValue(AutomationProperties.AutomationIdProperty, automationID);

			return dialog as IWPFDialog;
		}

		/// <summary>
		/// Create an IWPFDialog to be hosted by other assemblies.
		/// </summary>
		/// <param name="title">Title of the window</param>
		/// <param name="showControlBox">Whether or not to display control box (i.e. close button)</param>
		/// <param name="content">Content of the new WPFDialog</param>
		/// <param name="resizeMode">Window Resize Mode that determines whether or not user can resize the window</param>
		/// <param name="minWidth">Minimum width user can resize the window to</param>
		/// <param name="minHeight">Minimum height user can resize the window to</param>
		public IWPFDialog CreateWPFDialog(string title, bool showControlBox, object content, System.Windows.ResizeMode resizeMode, int minWidth, int minHeight)
		{
			// Unlike the other overloads, this one sets no automation id.
			WPFDialog dialog = new WPFDialog();

			dialog.Title = title;
			dialog.ShowSystemMenu = showControlBox;
			dialog.Content = content;
			dialog.ResizeMode = resizeMode;
			dialog.MinWidth = minWidth;
			dialog.MinHeight = minHeight;

			return dialog as IWPFDialog;
		}

		#region comm diagnostics launch Toast functionality 

		/// <summary>
		/// Will show a toast with the diagnostics wireless detected devices view model bound to the communcations view model passed
		/// to this method. 
		/// </summary>
		/// <param name="commVM">CommunicationsViewModel</param>
		/// <param name="aidsDiscovered">Out Bool</param>
		/// <returns>The wireless device lists detected WirelessAidDisdcoveryInfo object</returns>
		public WirelessAidDiscoveryInfo LaunchCommunicationsDiagnosticsToast(CommunicationsViewModel commVM, out bool aidsDiscovered)
		{
			WirelessDetectedDevicesViewModel detectedDevicesVM = null;

			try
			{
				_commVM = commVM;
				// With no detected-devices view model nothing is shown: aidsDiscovered is false
				// and null is returned. The finally block then has nothing to reset.
				if (_commVM.DetectedDevicesViewModel == null)
				{
					aidsDiscovered = false;
					return null;
				}

				// The cast assumes the view model is the wireless one; any other implementation
				// throws InvalidCastException before the dialog is shown.
				detectedDevicesVM = (WirelessDetectedDevicesViewModel)_commVM.DetectedDevicesViewModel;
				// Diagnostics mode stays on only while the toast is shown. The finally block turns
				// it off again even if discovery or the dialog throws.
				detectedDevicesVM.IsDiagnostics = true;

				WirelessAidDiscoveryInfo discoveryInfo;
				ToastSimpleSelectView view = new ToastSimpleSelectView();

				_wirelessDiagnosticsDialog = new WPFDialog()
				{
					Title = UITranslator.GetString(InspireStringKeys.ToastWirelessScanTitle),
					Content = view,
					SizeToContent = SizeToContent.WidthAndHeight,
					DataContext = _commVM.DetectedDevicesViewModel,
					ResizeMode = ResizeMode.NoResize
				};

				view.OKCommandExecuted += (s, e) => { _wirelessDiagnosticsDialog.Close(); };
				view.CancelCommandExecuted += (s, e) => { _wirelessDiagnosticsDialog.Close(); };

				// Earlier results are cleared before the scan starts, so the detected flag read
				// after the dialog closes reflects only this scan.
				detectedDevicesVM.ClearDevicesDetected();
				detectedDevicesVM.StartWirelessDiscovery(false);

				// Modal call. The flag and the discovery info below are read only after OK or
				// Cancel closes the dialog, and either button returns the view's DiscoveryInfo.
				_wirelessDiagnosticsDialog.ShowDialog();

				aidsDiscovered = _commVM.DetectedDevicesViewModel.AreAnyInstrumentsDetected;
				discoveryInfo = view.DiscoveryInfo;
				return discoveryInfo;
			}
			finally
			{
				if (detectedDevicesVM != null)
				{
					detectedDevicesVM.IsDiagnostics = false;
				}
			}
		}
		#endregion

		/// <summary>
		/// Will likely be used iff the comm view model gets passed in. 
		/// </summary>
		/// <param name="commVM">CommuncationsViewModel</param>
		public void ShowLoadSettingsDialog(CommunicationsViewModel commVM)
		{
			_commVM = commVM;

			// Session Connect is not a supported Learning Path, as such we show ALL ports here.
			_commVM.CreateProgrammerAccordionViewModelForSessionConnect();

			WPFToast view = new WPFToast();
			view.SetValue(AutomationProperties.AutomationIdProperty, "LoadSettingsToast");
			WPFDialog dlg = new WPFDialog()
			{
				Title = UITranslator.GetString(InspireStringKeys.ToastWirelessLoadSettingsTitle),
				Content = view,
				Width = 800,
				Height = 550,
				SizeToContent = SizeToContent.Manual,
				DataContext = _commVM,
				ResizeMode = ResizeMode.NoResize
			};
			dlg.SetValue(AutomationProperties.AutomationIdProperty, "LoadSettingsDialog");
			// FirstOrDefault yields null when no button has this Uid, and attaching the handler
			// then throws NullReferenceException. The connect button is the only code path here
			// that closes the dialog.
			view.FindChildren<System.Windows.Controls.Button>().FirstOrDefault(b => b.Uid == "SessionConnectButton").Click += (o, e) => { dlg.Close(); };
			dlg.ShowDialog();

			// Free-up resources for use by other ViewModels.
			_commVM.DisposeProgrammerAccordionViewModelForSessionConnect();
		}


		/// <summary>
		/// True only for a nonzero profile. A missing or unparseable profile reads as 0, so it
		/// reports false.
		/// </summary>
		public bool CurrentLocaleSupportsSharc
		{
			get
			{
				return CurrentWirelessRFProfile > 0;
			}
		}

		/// <summary>
		/// Parsed once and cached in a static field, so every instance shares the first value read;
		/// changes to the override or preference after that are not seen until the process
		/// restarts.
		/// </summary>
		public byte CurrentWirelessRFProfile
		{
			get
			{
				if (_WirelessRFProfile == null)
				{
					// An empty override means "not set", so the value falls back to the default RF
					// profile. Any other text, including whitespace, is parsed as given.
					string rfProfileSetting = MachineConfigurationData.Instance.WirelessRFProfileOverride;
					if (rfProfileSetting == string.Empty) //if no override, use the setting from user preferences / resources
					{
						rfProfileSetting = RFProfileConfig.Default.RFProfile;
					}
					try
					{
						// Invariant culture keeps the parse independent of the user's locale. Text
						// outside 0..255, non-numeric text or null throws here, and the catch
						// turns that into 0.
						_WirelessRFProfile = Byte.Parse(rfProfileSetting, CultureInfo.InvariantCulture);
					}
					catch
					{
						_WirelessRFProfile = 0; //turns off SHARC
					}
					// Logs the raw setting text rather than the parsed byte, so a value that
					// failed to parse still shows up in the log as written.
					BasicLogManager.GetLogger(this.GetType()).Info(String.Format(CultureInfo.CurrentCulture,"WirelessRFProfile is {0}.",rfProfileSetting));
				}
				return _WirelessRFProfile.Value;
			}
		}

		public bool CanToastAlert
		{ get { return CurrentViewManager.Instance.CanToastAlert; } }

		public bool SuppressRecoveryDialog
		{ get { return CurrentViewManager.Instance.SuppressRecoveryDialog; } }


		public void ForceLiveDisconnectMode(Side side)
		{
			CommunicationsMgr.CurrentManagerInstance.ForceLiveDisconnectedMode(side);
		}

		public void SetCursor(CursorType cursorType)
		{
			ApplicationCursorManager.SetCursor(cursorType);
		}

		public void RestoreFromCursor(CursorType cursorType)
		{
			ApplicationCursorManager.RestoreFromCursor(cursorType);
		}

		public void ForceClosePairingConflictDialog()
		{
			AppController.Instance.ForceClosePairingConflictDialog();
		}

        public bool IsSessionActive
        {
            get
            {
                return AppController.Instance.IsSessionActive;
            }
        }

        public bool IsInFittingSession
        {
            get
            { 
                return AppController.Instance.IsInFittingSession;
            }
        }

		public IAudiologyInstrument GetFittingInstrumentForSide(Side side)
		{
			IAudiologyInstrument fittingInstrument = null;

			// Returns null on the welcome screen, with no active controller, or with no fitting
			// data. Callers must handle null for each side.
			if (AppController.Instance.ActiveController != null && !(AppController.Instance.ActiveController is WelcomeController))
			{
				if (AppController.Instance.SessionController.FittingController.Model.FittingDataManager != null)
				{
					// Assumes GetInstrument never returns null for the given side, because
					// .Instrument is read without a check.
					fittingInstrument = AppController.Instance.SessionController.FittingController.Model.FittingDataManager.GetInstrument(side).Instrument;
				}
			}
			return fittingInstrument;
		}

		public bool IsNullView
		{
			get
			{
				return AppController.Instance.IsNullView;
			}
		}

		public DialogResult IncompatibleSessionPrompt(bool isBinaural)
		{
			return InspireController.Instance.IncompatibleSessionPrompt(isBinaural);
		}

		public void OpenRetrievedSessionsDlg()
		{
			MenuItem_Zenrovio_Open menuItem = new MenuItem_Zenrovio_Open();
			menuItem.Action();
		}

		public ICloudRemoteProgrammingRequest GetCloudRemoteProgrammingRequest()
		{
			return AppController.Instance.GetCloudRemoteProgrammingRequest();
		}

		public ICloudPatient GetCloudPatient()
		{
			return AppController.Instance.GetCloudPatient();
		}

		WPFDialog _wirelessDiagnosticsDialog;
		CommunicationsViewModel _commVM;
		static byte? _WirelessRFProfile;

	}
}
