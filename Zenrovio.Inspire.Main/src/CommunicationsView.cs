/*
 * Acts as the UI end of instrument communications. It implements the view interfaces that the
 * communications layer calls to show status, prompts, wait dialogs and recovery popups, and to
 * steer fitting sessions. Most calls are forwarded to a toast CommunicationsViewModel owned by
 * this view, to the InspireController and AppController singletons, or to the fitting model
 * reached through the active session controller. Calls tied to one communications line first look
 * up that line's detected-devices view model from its ICommunicationsMgr and do nothing when none
 * is found. The view also follows the current communications service so that pending writes show a
 * background-work cursor, and it converts between fitting view types and workflow navigation types
 * in both directions.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using System.Windows.Threading;
using Zenrovio.DataTracking;
using Zenrovio.DataTracking.DataTrackingObjects;
using Zenrovio.Framework.Logging;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.Communications;
using Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Framework.UserPreferences;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using Zenrovio.Inspire.GlobalViews.WPF.Toast;
using Zenrovio.Inspire.Framework.MVC.ModelHelpers;
using Zenrovio.Inspire.Main.AcousticPlumbing;
using Zenrovio.Inspire.OfficeSystem;
using Zenrovio.Shared.Controls.WPF;
using NavigateViewType = Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.NavigateViewType;
using DialogResult = Zenrovio.Inspire.Framework.Communications.DialogResult;
using Zenrovio.Inspire.Main.Dialogs.SaveSession;
using Zenrovio.Inspire.Main.Dialogs.VoiceIndicatorsDownload;

namespace Zenrovio.Inspire.Main
{

    /// <summary>
    /// Serves as both the MVC communications view and the communications UI callback target. The
    /// base view is built with CommunicationsViewType.Standard, while IsViewType accepts any
    /// CommunicationsViewType value.
    /// </summary>
    public class CommunicationsView : AbstractView<CommunicationsModel, CommunicationsController, CommunicationsViewType>, Zenrovio.Inspire.Framework.MVC.ICommunicationsView, Zenrovio.Inspire.Framework.Communications.ICommunicationsUI
    {
        /// <summary>
        /// Created once in the constructor and never replaced. Nearly every member dereferences it
        /// without a null check, so the constructor must finish before any interface call arrives.
        /// </summary>
        public GlobalViews.WPF.Toast.CommunicationsViewModel CommunicationsViewModel { get; private set; }
        public IMessageUIProvider MessageProvider { get; private set; }
        /// <summary>
        /// The service whose WritePendingChanged event currently carries this view's handler. It is
        /// kept so that the same instance can be unsubscribed when the detected-devices view model
        /// changes and on Dispose.
        /// </summary>
        private ICommunicationsServiceProvider _curCommService;
        /// <summary>
        /// Stays null until SkipFFConflictDueToConfigEntry first reads the configuration entry.
        /// After that it holds the cached true or false result for the life of the view.
        /// </summary>
        private bool? _skipFFConflict;

        public CommunicationsView(CommunicationsController communicationsController) : base(communicationsController, CommunicationsViewType.Standard)
        {
            // The view model gets the controller and a new fitting proxy. The detected-devices
            // view model and its service are read from it right after this, so the order matters.
            CommunicationsViewModel = new GlobalViews.WPF.Toast.CommunicationsViewModel(communicationsController, new CommunicationsFittingProxy());

            // The view model may have no detected-devices view model yet. In that case no service
            // is captured, and the write-pending handler is only attached once the changed event
            // fires.
            if (CommunicationsViewModel.DetectedDevicesViewModel != null)
            {
                this._curCommService = CommunicationsViewModel.DetectedDevicesViewModel.CommService;
            }

            // Subscribing here lets the write-pending handler move to each new communications
            // service as the detected-devices view model is replaced.
            CommunicationsViewModel.DetectedDevicesViewModelChanged += (CommunicationsViewModel_DetectedDevicesViewModelChanged);
            MessageProvider = new SimpleCustomMessageProvider();

            if (_curCommService != null)
            {
                // Ties the background-work cursor to pending instrument writes on the service
                // captured above. Dispose and the changed handler remove exactly this
                // subscription.
                _curCommService.GetInterface<IInstrumentConnectionServices>().WritePendingChanged += WritePendingChanged;
            }

            // Popup usability is switched off when any modal dialog opens and is reconsidered when
            // one closes. These two subscriptions are removed in Dispose.
            InspireController.Instance.View.BeginModal += View_BeginModal;
            InspireController.Instance.View.EndModal += View_EndModal;
        }

        /// <summary>
        /// Detaches from the old service before picking up the new one, so the old service stops
        /// moving the cursor. If the view model now has no detected-devices view model, the field
        /// keeps the previous service and the handler is attached to it again. Either way, exactly
        /// one subscription is left on _curCommService.
        /// </summary>
        private void CommunicationsViewModel_DetectedDevicesViewModelChanged(object sender, EventArgs e)
        {
            if (_curCommService != null)
            {
                _curCommService.GetInterface<IInstrumentConnectionServices>().WritePendingChanged -= WritePendingChanged;
            }

            if (CommunicationsViewModel.DetectedDevicesViewModel != null)
            {
                this._curCommService = CommunicationsViewModel.DetectedDevicesViewModel.CommService;
            }

            if (_curCommService != null)
            {
                _curCommService.GetInterface<IInstrumentConnectionServices>().WritePendingChanged += WritePendingChanged;
            }
        }

        /// <summary>
        /// Adapts the communications manager to a service provider through CommunicationsAdapter,
        /// then wraps that provider as the workflow fitting services the caller needs.
        /// </summary>
        public IWorkflowFittingServices CreateWorkflowFittingServices(ICommunicationsMgr commMgr)
        {
            ICommunicationsServiceProvider commService = CommunicationsAdapter.FromCommMgr(commMgr);
            return new WorkflowFittingServiceProvider(commService);
        }

        #region Event Handlers

        /// <summary>
        /// Popups are enabled again only when the main view reports no modal dialog still open.
        /// With nested modals, closing the inner one therefore keeps popups disabled while the
        /// outer one remains.
        /// </summary>
        private static void View_EndModal(object sender, EventArgs e)
        {
            PopupWindow.IsUtilizableAsPopup = !InspireController.Instance.View.IsModalDialogOpen;
        }

        /// <summary>
        /// Any modal start disables popups at once, with no check, because a popup must not be used
        /// while a modal dialog owns input.
        /// </summary>
        private static void View_BeginModal(object sender, EventArgs e)
        {
            PopupWindow.IsUtilizableAsPopup = false;
        }

        #endregion Event Handlers

        #region IView methods

        /// <summary>
        /// Undoes the constructor's modal and write-pending subscriptions, clears the tracked
        /// service, and then shuts the view model down. The view should not be used after this
        /// call.
        /// </summary>
        public override void Dispose()
        {
            InspireController.Instance.View.BeginModal -= View_BeginModal;
            InspireController.Instance.View.EndModal -= View_EndModal;

            // Remove the handler for the currently specific ddvm
            if (_curCommService != null)
            {
                _curCommService.GetInterface<IInstrumentConnectionServices>().WritePendingChanged -= WritePendingChanged;
                _curCommService = null;
            }

            // The null-conditional call keeps Dispose from throwing if construction failed before
            // the view model was assigned.
            CommunicationsViewModel?.OnShutdown();
        }

        public override bool IsViewType(object type)
        {
            return type is CommunicationsViewType;
        }

        #endregion IView methods

        #region ICommunicationsView Members

        /// <summary>
        /// The list is stored on the MachineConfigurationData singleton rather than in this view,
        /// so every reader of that singleton sees the same value.
        /// </summary>
        public List<IDetectedProgrammer> DetectedProgrammers
        {
            get
            {
                return MachineConfigurationData.Instance.DetectedProgrammers;
            }
            set
            {
                MachineConfigurationData.Instance.DetectedProgrammers = value;
            }
        }

        public void SaveSelectedProgrammerHandle(string programmerHandle)
        {
            InspireController.Instance.CommunicationsController.SaveSelectedProgrammerHandle(programmerHandle);
        }

        /// <summary>
        /// There are two types of userPreferences: per URDevice and per AssemblyMachineDevice. 
        /// When a URDevice gets selected, in this case it is StartUsingSelectedProgrammer method gets called, 
        /// it loads user preferences based on the programmerHandle
        /// </summary>
        public void StartUsingSelectedProgrammer()
        {
            InspireController.Instance.CommunicationsController.StartUsingSelectedProgrammer();
        }

        public void UpdateManagerCollection()
        {
            InspireController.Instance.CommunicationsController.UpdateManagerCollection();
        }

        /// <summary>
        /// Displays a user error that RF Profile update was unsuccessful.
        /// </summary>
        public void ShowUnableToSetRFProfile()
        {
            // Shows a translated failure text with the application title, one OK button and an
            // information icon. It returns nothing, so the caller cannot tell when the user
            // dismissed it.
            string msg = UITranslator.GetString(InspireStringEnums.InspireStringKeys.FITMESSAGES_HMS459_FAILEDTOSETRFPROFILE);
            SimpleCustomWpfMessageBox.Show(msg,
                                            UITranslator.GetString(InspireStringEnums.InspireStringKeys.COMMON_INSPIRE_INSPIRETITLE),
                                            MessageBoxButtons.OK,
                                            CustomMessageBoxIcon.Information);
        }

        /// <summary>
        /// Pass-through to the view model, which owns the flag's value.
        /// </summary>
        public bool IsInitialNavigationComplete
        {
            get
            {
                return CommunicationsViewModel.IsInitialNavigationComplete;
            }
            set
            {
                CommunicationsViewModel.IsInitialNavigationComplete = value;
            }
        }

        /// <summary>
        /// Raised by the communications service. True sets the background-work cursor and false
        /// restores it, so each pending period must end with a false to give the cursor back.
        /// </summary>
        private void WritePendingChanged(bool isWritePending)
        {
            if (isWritePending)
            {
                this.InspireView.SetCursor(CursorType.AppWorkingInBackground, true);
            }
            else
            {
                this.InspireView.RestoreCursor(CursorType.AppWorkingInBackground);
            }
        }

        /// <summary>
        /// A receiver change counts as in progress exactly while a ReceiverUpdateDialog active
        /// instance exists.
        /// </summary>
        public bool IsReceiverChangeInProgress
        {
            get
            {
                return ReceiverUpdateDialog.ActiveInstance != null;
            }
        }

        /// <summary>
        /// Asks whether the instruments should be programmed. True means yes and false means no. A
        /// cancel does not come back as a value; it is thrown as CancelException.
        /// </summary>
        public bool PromptToProgramAids(bool closing)
        {
            // Cancel is offered only when the prompt comes from a closing path. Otherwise the user
            // can only answer yes or no.
            MessageBoxButtons buttons = closing ?
                MessageBoxButtons.YesNoCancel :
                MessageBoxButtons.YesNo;

            string response = SimpleCustomWpfMessageBox.Show(
                UITranslator.GetString(InspireStringEnums.InspireStringKeys.FITMESSAGES_HMS921_ASKUPDATING),
                UITranslator.GetString(InspireStringEnums.InspireStringKeys.FITMESSAGES_HMS922_ASKUPDATING),
                buttons,
                CustomMessageBoxIcon.Question);

            // Cancel ends the caller's flow by unwinding with CancelException, so callers that can
            // be cancelled must catch it.
            if (response == CustomMessageBoxResult.Cancel)
            {
                throw new CancelException();
            }
            else if (response == CustomMessageBoxResult.Yes)
            {
                // Process any commands that have already occurred.
                this.InspireView.PumpMessages();
                // The loading cursor set here stays in place until NotifyProgramAidsCompleted
                // restores it. Every true answer therefore needs that later call. Queued messages
                // are pumped first so that earlier commands are handled before the cursor changes.
                this.InspireView.SetCursor(CursorType.AppLoading, true);
                return true;
            }
            else if (response == CustomMessageBoxResult.No)
            {
                return false;
            }

            // Reached only if the message box returns something other than Cancel, Yes or No.
            throw new Exception("Unknown Response");
        }


        public void NotifyProgramAidsCompleted()
        {
            // Ends the loading cursor that a yes answer in PromptToProgramAids started.
            this.InspireView.RestoreCursor(CursorType.AppLoading);
        }

        public void RemoveAidConnectedToSide(Side side, ICommunicationsMgr commMgr)
        {
            // Finds the detected-devices view model for this communications line. When the line
            // has none, the call does nothing.
            GlobalViews.WPF.Toast.DetectedDevicesViewModelBase ddvm = CommunicationsViewModel.DDVMFromCommMgr(commMgr);
            if (ddvm != null)
                ddvm.RemoveConnectedInstrument(side);
        }

        /// <summary>
        /// Refreshes the DDVM instance Status Icon and Description.
        /// </summary>
        /// <param name="side"></param>
        /// <param name="commMgr"></param>
        public void RefreshConnectedInstrumentData(Side side, ICommunicationsMgr commMgr)
        {
            // Same lookup-then-forward pattern: an unknown communications manager leaves the UI
            // unchanged.
            GlobalViews.WPF.Toast.DetectedDevicesViewModelBase ddvm = CommunicationsViewModel.DDVMFromCommMgr(commMgr);
            if (ddvm != null)
            {
                ddvm.RefreshConnectedInstrumentData(side);
            }
        }

        public void UpdateProgrammerConnectionStatus(InspireProgrammerStatus status, ICommunicationsMgr commMgr)
        {
            // Takes the programmer handle from the manager itself, then uses the overload that
            // accepts an explicit handle.
            UpdateProgrammerConnectionStatus(status, commMgr.ProgrammerHandle, commMgr);
        }

        public void UpdateProgrammerConnectionStatus(InspireProgrammerStatus status, string programmerHandle, ICommunicationsMgr commMgr)
        {
            CommunicationsViewModel.OnProgrammerStatusChanged(status, programmerHandle, commMgr);
        }

        public InspireProgrammerStatus GetCurrentProgrammerStatus(ICommunicationsMgr commMgr)
        {
            // The lookup result goes straight into GetProgrammerStatus, so the status comes from
            // whichever detected-devices view model the manager maps to.
            return CommunicationsViewModel.GetProgrammerStatus(CommunicationsViewModel.DDVMFromCommMgr(commMgr));
        }

        public void UpdateInstrumentConnectionStatus(Side side, InstrumentConnectionStatus instrumentConnectionStatus, string serialNumber, ICommunicationsMgr commMgr)
        {
            // Status updates go to the view model, which picks the line from commMgr itself.
            CommunicationsViewModel.UpdateInstrumentConnectionStatus(side, instrumentConnectionStatus, serialNumber, commMgr);
        }

        /// <summary>
        /// Updates Instrument Connection Status Icon in the UI
        /// </summary>
        /// <param name="side">Side to be updated</param>
        /// <param name="instrumentIconState">How the Icon State should be updated</param>
        /// <param name="commMgr">Current Communications Line</param>  
        public void UpdateInstrumentStatusIcon(Side side, InstrumentIconState instrumentIconState, ICommunicationsMgr commMgr)
        {
            CommunicationsViewModel.UpdateInstrumentStatusIcon(side, instrumentIconState, commMgr);
        }

        public void UpdateDetectedDevices(List<WirelessAidDiscoveryInfo> discoveryResults, ICommunicationsMgr commMgr)
        {
            // Discovery results go only to the detected-devices view model of the reporting line.
            // Results from a line without one are dropped.
            GlobalViews.WPF.Toast.DetectedDevicesViewModelBase ddvm = CommunicationsViewModel.DDVMFromCommMgr(commMgr);
            if (ddvm != null)
            {
                ddvm.UpdateDetectedDevices(discoveryResults);
            }
        }

        public void UpdateManualDiscoveryComplete(bool discoveryWasInterrupted, ICommunicationsMgr commMgr)
        {
            // Forwards the interrupted flag, so the view model can tell a completed manual
            // discovery from a stopped one.
            GlobalViews.WPF.Toast.DetectedDevicesViewModelBase ddvm = CommunicationsViewModel.DDVMFromCommMgr(commMgr);
            if (ddvm != null)
            {
                ddvm.UpdateManualDiscoveryComplete(discoveryWasInterrupted);
            }
        }

        public void UpdateCallForAllAidsDiscoveryComplete(bool discoveryWasInterrupted, ICommunicationsMgr commMgr)
        {
            // Same routing as the other discovery callbacks, for discovery of all aids at once.
            GlobalViews.WPF.Toast.DetectedDevicesViewModelBase ddvm = CommunicationsViewModel.DDVMFromCommMgr(commMgr);
            if (ddvm != null)
            {
                ddvm.UpdateCallForAllAidsDiscoveryComplete(discoveryWasInterrupted);
            }
        }

        /// <summary>
        /// Any address other than the string "0" counts as valid. A null or empty string also
        /// passes this test.
        /// </summary>
        static private bool ValidAddress(string address)
        {
            return address != "0";
        }

        /// <summary>
        /// Builds the side set from the two targeted addresses and restarts the fitting on those
        /// sides. For example, right "1A2B" with left "0" gives Side.Right only, and both "0" leave
        /// Side.None.
        /// </summary>
        public void UpdateTargetedDiscoveryComplete(string rightTargetedAddress, string leftTargetedAddress, ICommunicationsMgr commMgr)
        {
            Side sides = Side.None;
            if (ValidAddress(rightTargetedAddress))
            {
                sides = sides.AddSide(Side.Right);
            }
            if (ValidAddress(leftTargetedAddress))
            {
                sides = sides.AddSide(Side.Left);
            }
            // Relaunches as ReadAndFit with both raw addresses, even the "0" ones, and with no
            // instruments passed in. The sides argument decides which addresses count.
            CommunicationsViewModel.ConnectionTaskViewModel.RelaunchFitting(sides, FittingType.ReadAndFit, rightTargetedAddress, leftTargetedAddress, (IAudiologyInstrument)null, (IAudiologyInstrument)null);
        }

        public void UpdateDiscoveryOff(bool discoveryWasInterrupted, ICommunicationsMgr commMgr)
        {
            // Forwards the interrupted flag to the line's detected-devices view model when
            // discovery is switched off.
            GlobalViews.WPF.Toast.DetectedDevicesViewModelBase ddvm = CommunicationsViewModel.DDVMFromCommMgr(commMgr);
            if (ddvm != null)
            {
                ddvm.UpdateDiscoveryOff(discoveryWasInterrupted);
            }
        }

        /// <summary>
        /// Updates the signal strength, which is the strength of the signal
        /// between the programmer and the device (instrument or recharger).
        /// </summary>
        /// <param name="wirelessAidLevels"></param>
        public void UpdateWirelessAidLevels(Side side, WirelessAidLevels wirelessAidLevels)
        {
            // Signal and noise levels are combined by the view model's static
            // DetermineSignalStrength into one strength value, which is then shown for the given
            // side.
            CommunicationsViewModel.CommunicationsStatusViewModel.UpdateSignalStrength(
                side, GlobalViews.WPF.Toast.CommunicationsViewModel.DetermineSignalStrength(wirelessAidLevels.SignalLevel, wirelessAidLevels.NoiseLevel));
        }

        public void ShowRFProfileWaitDialog()
        {
            // Each Show method in this group opens a wait dialog through InspireController. Its
            // Hide partner closes that dialog by a fixed name string through HideWaitDialog.
            InspireController.Instance.ShowRFProfileWaitDialog();
        }

        public void HideRFProfileWaitDialog()
        {
            // Closes the RF profile wait dialog by name. This string and the dialog opened by
            // ShowRFProfileWaitDialog must refer to the same dialog.
            InspireController.Instance.HideWaitDialog("RFProfileWaitDialogName");
        }

        public void ShowCommBusyWaitDialog()
        {
            InspireController.Instance.ShowCommBusyWaitDialog();
        }

        public void HideCommBusyWaitDialog()
        {
            // Closes the communications-busy wait dialog by its fixed name.
            InspireController.Instance.HideWaitDialog("CommBusyWaitDialogName");
        }

        public void ShowFittingWaitDialog()
        {
            InspireController.Instance.ShowFittingWaitDialog();
        }

        public void HideFittingWaitDialog()
        {
            // Closes the fitting wait dialog by its fixed name.
            InspireController.Instance.HideWaitDialog("FittingWaitDialogName");
        }

        public void ShowCreateFittingConditionWaitDialog()
        {
            InspireController.Instance.ShowCreateFittingConditionWaitDialog();
        }

        public void HideCreateFittingConditionWaitDialog()
        {
            // Closes the create-fitting-condition wait dialog by its fixed name.
            InspireController.Instance.HideWaitDialog("CreateFittingConditionWaitDialogName");
        }

        public void ShowExitTestModeWaitDialog()
        {
            InspireController.Instance.ShowExitTestModeWaitDialog();
        }

        public void HideExitTestModeWaitDialog()
        {
            // Closes the exit-test-mode wait dialog by its fixed name.
            InspireController.Instance.HideWaitDialog("ExitTestModeWaitDialogName");
        }

        public void ShowCheckE2EConflictsWaitDialog()
        {
            // The show call has a different name from the dialog name used in its Hide partner, so
            // both need changing together if the dialog is renamed.
            InspireController.Instance.ShowWaitingToCheckE2EConflicts();
        }

        public void HideCheckE2EConflictsWaitDialog()
        {
            // Closes the E2E conflict-check wait dialog by its fixed name.
            InspireController.Instance.HideWaitDialog("CheckE2EConflictsWaitDialogName");
        }

        public void ShowInHATWaitDialog()
        {
            InspireController.Instance.ShowInHATWaitDialog();
        }

        public void HideInHATWaitDialog()
        {
            // Closes the InHAT wait dialog by its fixed name.
            InspireController.Instance.HideWaitDialog("InHATWaitDialogName");
        }

        public void ShowCrosSyncWaitDialog()
        {
            InspireController.Instance.ShowCrosSyncWaitDialog();
        }

        public void HideCrosSyncWaitDialog()
        {
            // Closes the CROS sync wait dialog by its fixed name.
            InspireController.Instance.HideWaitDialog("CrosSyncWaitDialogName");
        }

        public void ShowRemoteProgrammingSessionWaitDialog()
        {
            // Opens the loading dialog for a remote programming session. Its partner closes it
            // under the loading-dialog name.
            InspireController.Instance.ShowRemoteProgrammingSessionLoadingDialog();
        }

        public void HideRemoteProgrammingSessionWaitDialog()
        {
            // Closes the remote programming session loading dialog by its fixed name.
            InspireController.Instance.HideWaitDialog("RemoteProgrammingSessionLoadingDialogName");
        }

        public void ShowCrosUnpairWaitDialog()
        {
            InspireController.Instance.ShowCrosUnpairWaitDialog();
        }

        public void HideCrosUnpairWaitDialog()
        {
            // Closes the CROS unpair wait dialog by its fixed name.
            InspireController.Instance.HideWaitDialog("CrosUnpairWaitDialogName");
        }

        public DialogResult DisplaySetRFProfileException(string bookmarkName)
        {
            // The controller's result is turned into the communications DialogResult by an enum
            // cast. Such a cast maps by underlying numeric value, not by member name.
            return (DialogResult)InspireController.Instance.DisplaySetRFProfileException(bookmarkName);
        }

        public DialogResult DisplayProgrammerFailure(string bookmarkName, string programmerHandle, ProgrammerFailureType failureType, RemoteProgrammerError remoteError)
        {
            // Refreshes the enabled states of the connection task view model before the blocking
            // failure dialog appears, so the controls already match the failed programmer while
            // the dialog is up.
            this.CommunicationsViewModel.ConnectionTaskViewModel.FireUIEvents_EnabledStates();
            return (DialogResult)InspireController.Instance.DisplayProgrammerFailure(bookmarkName, programmerHandle, failureType, remoteError);
        }

        public DialogResult DisplayProgrammerRecoveryFailed(string bookmarkName)
        {
            // Uses the same numeric enum cast as the other Display methods.
            return (DialogResult)InspireController.Instance.DisplayProgrammerRecoveryFailed(bookmarkName);
        }

        public DialogResult DisplayInitiateWirelessConnectionAddressException(string bookmarkName, Side side)
        {
            // Shows the wireless-address exception for the given side and returns the user's
            // choice through the same numeric enum cast.
            return (DialogResult)InspireController.Instance.DisplayInitiateWirelessConnectionAddressException(bookmarkName, side);
        }

        public void DisplayWirelessRecoverySucceeded(string bookmarkName, Side side)
        {
            // Success is shown through the view model's recovery component for the given side.
            this.CommunicationsViewModel.Recovery.DisplayRecoverySucceeded(side);
        }

        public void DisplayWirelessRecoveryPopup(string bookmarkName, Side side, bool isInitialRecovery, Action<Side, DialogResult> resume)
        {
            // When the application suppresses recovery dialogs, the workflow continues at once as
            // if the user chose OK, and no UI is shown.
            if (AppController.Instance.SuppressRecoveryDialog)
            {
                resume.Invoke(side, DialogResult.OK);
                return;
            }
            // The resume callback is wrapped to convert the view model's result type into the
            // communications DialogResult. SetCrosDisconnectedMode goes along so the popup can
            // switch a side to CROS-disconnected mode. The last flag is true only for a CROS
            // fitting in which no host instrument reaches V4Standard firmware.
            this.CommunicationsViewModel.Recovery.DisplayRecovery(side, isInitialRecovery,
                (s, dr) => resume.Invoke(s, (DialogResult)dr), SetCrosDisconnectedMode, IsCrosFitting() && !IsNFMICROSFitting()); ;
        }

        public int GetMaxRecoveryAttempts()
        {
            // A fixed count of 15 recovery attempts, returned the same way on every call.
            return 15;
        }

        /// <summary>
        /// True as soon as either single side has a host instrument that is part of a CROS system.
        /// Missing instruments are skipped, so an empty session gives false.
        /// </summary>
        private bool IsCrosFitting()
        {
            foreach (Side s in Side.Both.GetSingleSideIterator())
            {
                IAudiologyInstrument aud = GetHostInstrument(s);
                if (aud != null && aud.CrosBiCrosDeviceType.IsPartOfCrosSystem())
                {
                    return true;
                }
            }

            return false;
        }

        private bool IsNFMICROSFitting()
        {
            // Only CROS fittings can qualify, so a non-CROS fitting returns false before any
            // firmware is checked.
            if (!IsCrosFitting())
                return false;
            foreach (Side s in Side.Both.GetSingleSideIterator())
            {
                IAudiologyInstrument aud = GetHostInstrument(s);
                if (aud != null)
                {
                    // One side at or above V4Standard firmware is enough. For example, left below
                    // V4Standard and right at V4Standard returns true.
                    if (aud.Definition.AudiologyInstrumentConfig.Firmware.IsGreaterThanOrEqualTo(Firmware.V4Standard))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        public void AttemptWirelessRecovery()
        {
            // Recovery is carried out by the view model's recovery component, which
            // DisplayWirelessRecoveryPopup also uses.
            CommunicationsViewModel.Recovery.PerformRecovery();
        }

        public void CancelWirelessRecovery()
        {
            CommunicationsViewModel.Recovery.CancelRecovery();
        }

        public bool PromptForCurrentPatientIfNecessary()
        {
            bool promptHadToOccur = false;
            // Without an office system root no prompt can happen, so the method reports false.
            if (OfficeSystemRoot.Instance != null)
            {
                promptHadToOccur = OfficeSystemRoot.Instance.PromptForCurrentPatientIfNecessary();
            }
            return promptHadToOccur;
        }

        /// <summary>
        /// Shows the cannot-upgrade message for the given side; UpdateCannotPerformUpgrade below
        /// changes an existing display through the controller.
        /// </summary>
        public void ShowCannotPerformUpgrade(string bookmarkName, Side cannotPerformUpgradeSide)
        {
            InspireController.Instance.DisplayCannotPerformUpgrade(bookmarkName, cannotPerformUpgradeSide);
        }

        public void UpdateCannotPerformUpgrade(string bookmarkName, Side cannotPerformUpgradeSide)
        {
            InspireController.Instance.UpdateCannotPerformUpgrade(bookmarkName, cannotPerformUpgradeSide);
        }

        public DialogResult ShowFirmwareUpgradeRequired(string bookmarkName, Side firmwareUpgradeRequiredSide)
        {
            // Firmware-upgrade prompts return the user's choice through the same numeric enum cast
            // as the other dialogs.
            return (DialogResult)InspireController.Instance.DisplayFirmwareUpgradeRequired(bookmarkName, firmwareUpgradeRequiredSide);
        }

        public DialogResult ShowCriticalFirmwareUpdateAvailable(string bookmarkName, Side firmwareUpgradeRequiredSide, string message)
        {
            return (DialogResult)InspireController.Instance.DisplayCriticalFirmwareUpdateAvailable(bookmarkName, firmwareUpgradeRequiredSide, message);
        }

        /// <summary>
        /// Packs the three values into a new FirmwareCompatibilityInfo. No check is made, so a null
        /// version passes through unchanged.
        /// </summary>
        public IFirmwareCompatibilityInfo GetFirmwareCompatibilityInfo(Version currentFirmwareVersion, bool isUpgradeAvailable, Version postUpgradeFirmwareVersion)
        {
            return new FirmwareCompatibilityInfo()
            {
                CurrentFirmwareVersion = currentFirmwareVersion,
                IsUpgradeAvailable = isUpgradeAvailable,
                PostUpgradeFirmwareVersion = postUpgradeFirmwareVersion
            };
        }

        public HAFirmwareFieldUpgradeInfo GetUpgradeInfo(Side side)
        {
            // Reads upgrade info from the firmware upgrade manager of the current fitting data, so
            // an active session with a fitting model is assumed.
            return AppController.Instance.SessionController.FittingController.Model.FittingDataManager.FirmwareUpgradeManager.GetUpgradeInfo(side);
        }

        /// <summary>
        /// The left and right firmware configurations go into one FirmwareConfigCompatibility
        /// object. The per-side info and instrument configs are passed to the binaural check as
        /// they are.
        /// </summary>
        public IUpgradeRequiredInfo CheckForFirmwareCompatiblity(IFirmwareConfiguration leftFWConfig, IFirmwareConfiguration rightFWConfig,
            IFirmwareCompatibilityInfo leftFWInfo, IFirmwareCompatibilityInfo rightFWInfo, AudiologyInstrumentConfig leftAIC, AudiologyInstrumentConfig rightAIC)
        {
            return BinauralFittingFirmwareCompatibility.CheckForFirmwareCompatiblity(new FirmwareConfigCompatibility()
            {
                LeftConfig = leftFWConfig,
                RightConfig = rightFWConfig
            }, leftFWInfo, rightFWInfo, leftAIC, rightAIC);
        }

        public DialogResult ShowFirmwareUpgradeRequiredIncompatible(string bookmarkName, Side upgradeSide)
        {
            // Shows the incompatible-but-upgradable prompt for the given side and returns the
            // choice through the numeric enum cast.
            return (DialogResult)InspireController.Instance.DisplayFirmwareUpgradeRequiredIncompatible(bookmarkName, upgradeSide);
        }

        public void ShowFirmwareUpgradeRequiredIncompatibleButNotAvailable(string bookmarkName, Side upgradeSide)
        {
            // This variant returns nothing, because no upgrade is available to choose.
            InspireController.Instance.DisplayFirmwareUpgradeRequiredIncompatibleButNotAvailable(bookmarkName, upgradeSide);
        }

        /// <summary>
        /// Get whether or not someone is currently in a Fitting Session
        /// </summary>
        public bool IsInFittingSession
        {
            // Counts as a fitting session when a session is active under a live fitting
            // controller, or under a select-products controller whose simulation has started. A
            // select-products session before simulation starts gives false, as does no active
            // session.
            get
            {
                //live fitting Session
                bool inLiveSession = AppController.Instance.IsSessionActive && AppController.Instance.SessionController is LiveFittingSessionController;

                //or Simulation Mode Session
                if (!inLiveSession && AppController.Instance.IsSessionActive && AppController.Instance.SessionController is SelectProductsSessionController)
                {
                    // The cast is safe because the type test in the condition above already
                    // passed.
                    inLiveSession = ((SelectProductsSessionController)AppController.Instance.SessionController).SimulationStarted;
                }

                return inLiveSession;
            }
        }

        /// <summary>
        /// Get whether or not someone is in a Session
        /// </summary>
        public bool IsSessionActive
        {
            get { return AppController.Instance.IsSessionActive; }
        }

        /// <summary>
        /// Used when setting an override for the exiting session prompt.
        /// </summary>
        public string ExitingSessionPromptOverride
        {
            // Set only. The value is stored on SaveSessionViewModel itself rather than on an
            // instance, so it affects whichever save prompt reads it later.
            set
            {
                SaveSessionViewModel.ExitingSessionPromptOverride = value;
            }
        }

        /// <summary>
        /// This asks the controller to Exit Session based on the parameters passed.
        /// </summary>
        /// <param name="shuttingDown"></param>
        /// <param name="terminateCommunications"></param>
        /// <param name="allowSaveSessionPrompt"></param>
        public bool ExitSession(bool shuttingDown, bool terminateCommunications, bool allowSaveSessionPrompt)
        {
            // Returns true when the exit completes and false when the controller cancels it with
            // CancelException. Any other exception reaches the caller.
            try
            {
                AppController.Instance.ExitSession(shuttingDown, terminateCommunications, allowSaveSessionPrompt);
                return true;
            }
            catch (CancelException)
            {
                return false;
            }
        }

        public void TerminateFittingDueToIncompleteRead(string messageText, bool shouldDisplayTerminateFittingDialog, bool wasFittingAlreadyTerminated)
        {
            // If the fitting was already terminated, the view is already heading to the welcome
            // screen, so only the optional message is shown.
            if (wasFittingAlreadyTerminated)
            {
                // Already in navigatetowelcome so just show dialog.
                if (shouldDisplayTerminateFittingDialog)
                {
                    SimpleCustomWpfMessageBox.Show(messageText,
                                                    UITranslator.GetString(InspireStringEnums.InspireStringKeys.COMMON_INSPIRE_INSPIRETITLE),
                                                    MessageBoxButtons.OK,
                                                    CustomMessageBoxIcon.Information);
                }
            }
            else
            {
                // Otherwise the fitting is force-terminated without saving first. Navigation and
                // the message run in the completion callback, so they happen after the
                // termination.
                inner();
            }

            // Local method to call AppController method. 
            void inner()
            {
                AppController.Instance.ForceTerminateFittingWithoutSave(
                    () =>
                    {
                        // NavigateToView should force a terminate fitting session and enter the trace data into a log.
                        AppController.Instance.NavigateToWelcome();
                        // The message comes after NavigateToWelcome, so it appears over the
                        // welcome view and not over the ended fitting.
                        if (shouldDisplayTerminateFittingDialog)
                        {
                            SimpleCustomWpfMessageBox.Show(messageText,
                                                            UITranslator.GetString(InspireStringEnums.InspireStringKeys.COMMON_INSPIRE_INSPIRETITLE),
                                                            MessageBoxButtons.OK,
                                                            CustomMessageBoxIcon.Information);
                        }
                    });
            }
        }

        public bool IsShowingToastPopup
        {
            set
            {
                // Set only. The value goes to the status view model, which owns the toast popup
                // state.
                CommunicationsViewModel.CommunicationsStatusViewModel.IsShowingToastPopup = value;
            }
        }

        public void UpdateCanStartFittingStatus(Side side, ICommunicationsMgr commMgr)
        {
            // Refreshes the overall can-start state first, then the per-side state of the
            // reporting line's detected-devices view model, if that line has one.
            CommunicationsViewModel.UpdateCanStartFitting();
            GlobalViews.WPF.Toast.DetectedDevicesViewModelBase ddvm = CommunicationsViewModel.DDVMFromCommMgr(commMgr);
            if (ddvm != null)
            {
                ddvm.UpdateCanStartFittingStatus(side);
            }
        }

        public void OnFittingTerminated(Side side)
        {
            // Fitting lifecycle events (terminated, started, permanently disconnected) are handed
            // to the view model, which updates the UI for the given side.
            CommunicationsViewModel.OnFittingTerminated(side);
        }

        public void OnFittingStarted(GenericPair<IStartFittingAid> startFittingAids, Side fittingSide)
        {
            CommunicationsViewModel.OnFittingStarted(startFittingAids, fittingSide);
        }

        public void OnFittingPermanentlyDisconnected(Side side)
        {
            CommunicationsViewModel.OnFittingPermanentlyDisconnected(side);
        }

        public Side SupportedSide
        {
            get
            {
                // Read from the current fitting model, so a session controller with a fitting
                // model must exist.
                return AppController.Instance.SessionController.FittingController.Model.SupportedSide;
            }
        }

        public bool PromptToResolveWirelessPairingConflicts(string bookmarkName, E2EPairingResult pairingResult, bool addingNewInstrument, Side side,
            Side unpairedCrosReceiverSide = Side.None)
        {
            // The CROS receiver side defaults to Side.None when the caller has no unpaired
            // receiver to report.
            return AppController.Instance.PromptToResolveWirelessPairingConflicts(bookmarkName, pairingResult, addingNewInstrument, side, unpairedCrosReceiverSide);
        }

        /// <summary>
        /// Close WirelessPairingConflictDialog if it is open.
        /// </summary>
        public void ForceClosePairingConflictDialog()
        {
            AppController.Instance.ForceClosePairingConflictDialog();
        }

        /// <summary>
        /// Force Update of the Wireless Pairing Conflict Dialog.
        /// </summary>
        /// <param name="pairingResult"></param>
        public void UpdateWirelessPairingConflictDialog(E2EPairingResult pairingResult, bool addToFitting)
        {
            // Updates the open pairing conflict dialog with a new pairing result and the
            // add-to-fitting flag.
            AppController.Instance.UpdateWirelessPairingConflictDialog(pairingResult, addToFitting);
        }

        public bool IsUsingDefaultBirthdate
        {
            get
            {
                // Both birthdate values are read from BirthDateManager and are not cached here.
                return BirthDateManager.IsUsingDefaultBirthdate;
            }
        }

        public PediatricGroup OfficeSystemPediatricGroup
        {
            get
            {
                return BirthDateManager.OfficeSystemPediatricGroup;
            }
        }

        public bool PromptToClearPediatricGroup(Side side)
        {
            // Both pediatric prompts return the controller's answer to the user's choice.
            return AppController.Instance.PromptToClearPediatricGroup(side);
        }

        public bool PromptToLaunchAutoPathForNewPediatricGroup(PediatricGroup officeSystemGroup)
        {
            return AppController.Instance.PromptToLaunchAutoPathForNewPediatricGroup(officeSystemGroup);
        }

        public string PatientName
        {
            get
            {
                // With no current client the name is empty rather than null.
                if (OfficeSystemRoot.Instance.CurrentClient == null)
                {
                    return string.Empty;
                }

                // Joins first and last name with one space in the current culture. A missing part
                // leaves a leading or trailing space.
                return string.Format(CultureInfo.CurrentCulture,
                    "{0} {1}",
                    OfficeSystemRoot.Instance.CurrentClient.FirstName,
                    OfficeSystemRoot.Instance.CurrentClient.LastName);
            }
        }

        public bool IsFittingInstrumentSourceLive(Side side)
        {
            // Compares the source of the side's fitting instrument with Live. It assumes an
            // instrument exists for that side.
            return AppController.Instance.SessionController.FittingController.Model.FittingDataManager.GetInstrument(side).Source == FittingInstrumentSource.Live;
        }

        public NavigateViewType GetReturnNavigateViewType()
        {
            // Converts the fitting model's stored return view to the workflow's navigation type.
            // Views with no match become None.
            return ConvertNavigateViewType(AppController.Instance.SessionController.FittingController.Model.ReturnFittingViewType);
        }

        /// <summary>
        /// This maps fitting views to workflow navigation types. Views with no counterpart map to
        /// None.
        /// </summary>
        private static NavigateViewType ConvertNavigateViewType(FittingViewType fittingViewType)
        {
            // Each of the 21 listed values maps one to one, and ConvertFittingViewType lists the
            // same 21 pairs in reverse, so these values survive a round trip. Some names differ on
            // purpose, for example MPO becomes AdvancedMPO and VoiceIndicatorsPar1 becomes
            // VoiceIndicatorsPart1.
            switch (fittingViewType)
            {
                case FittingViewType.None:
                    return NavigateViewType.None;
                case FittingViewType.PreAudioGram:
                    return NavigateViewType.PreAudioGram;
                case FittingViewType.VoiceIndicators:
                    return NavigateViewType.VoiceIndicators;
                case FittingViewType.VoiceIndicatorsPar1:
                    return NavigateViewType.VoiceIndicatorsPart1;
                case FittingViewType.QuickCheck:
                    return NavigateViewType.QuickCheck;
                case FittingViewType.BoneConduction:
                    return NavigateViewType.BoneConduction;
                case FittingViewType.Customize:
                    return NavigateViewType.Customize;
                case FittingViewType.Advanced:
                    return NavigateViewType.Advanced;
                case FittingViewType.MPO:
                    return NavigateViewType.AdvancedMPO;
                case FittingViewType.OutputLimit:
                    return NavigateViewType.AdvancedOutputLimit;
                case FittingViewType.FrequencyLowering:
                    return NavigateViewType.AdvancedFrequencyLowering;
                case FittingViewType.Velocity:
                    return NavigateViewType.AdvancedVelocity;
                case FittingViewType.GainKneepoints:
                    return NavigateViewType.AdvancedGainKneepoints;
                case FittingViewType.Mixoid:
                    return NavigateViewType.Mixoid;
                case FittingViewType.Verify:
                    return NavigateViewType.Verify;
                case FittingViewType.VerifyMeasureAid:
                    return NavigateViewType.VerifyMeasureAid;
                case FittingViewType.VerifyRealEar:
                    return NavigateViewType.VerifyRealEar;
                case FittingViewType.WidexHandsFreeAdivisoryIntegration:
                    return NavigateViewType.WidexHandsFreeAdivisoryIntegration;
                case FittingViewType.RemoteProfiling:
                    return NavigateViewType.RemoteProfiling;
                case FittingViewType.RemoteProfilingTab:
                    return NavigateViewType.RemoteProfilingTab;
                case FittingViewType.RemoteProfilingTabPatient:
                    return NavigateViewType.RemoteProfilingTabPatient;
                // Any fitting view outside the table, including values added to the enum later,
                // silently becomes None.
                default:
                    return NavigateViewType.None;
            }
        }

        private static FittingViewType ConvertFittingViewType(NavigateViewType navigateViewType)
        {
            // The inverse of ConvertNavigateViewType. Navigation values outside the table, such as
            // ExitFitting, become FittingViewType.None.
            switch (navigateViewType)
            {
                case NavigateViewType.None:
                    return FittingViewType.None;
                case NavigateViewType.PreAudioGram:
                    return FittingViewType.PreAudioGram;
                case NavigateViewType.VoiceIndicators:
                    return FittingViewType.VoiceIndicators;
                case NavigateViewType.VoiceIndicatorsPart1:
                    return FittingViewType.VoiceIndicatorsPar1;
                case NavigateViewType.QuickCheck:
                    return FittingViewType.QuickCheck;
                case NavigateViewType.BoneConduction:
                    return FittingViewType.BoneConduction;
                case NavigateViewType.Customize:
                    return FittingViewType.Customize;
                case NavigateViewType.Advanced:
                    return FittingViewType.Advanced;
                case NavigateViewType.AdvancedMPO:
                    return FittingViewType.MPO;
                case NavigateViewType.AdvancedOutputLimit:
                    return FittingViewType.OutputLimit;
                case NavigateViewType.AdvancedFrequencyLowering:
                    return FittingViewType.FrequencyLowering;
                case NavigateViewType.AdvancedVelocity:
                    return FittingViewType.Velocity;
                case NavigateViewType.AdvancedGainKneepoints:
                    return FittingViewType.GainKneepoints;
                case NavigateViewType.Mixoid:
                    return FittingViewType.Mixoid;
                case NavigateViewType.Verify:
                    return FittingViewType.Verify;
                case NavigateViewType.VerifyMeasureAid:
                    return FittingViewType.VerifyMeasureAid;
                case NavigateViewType.VerifyRealEar:
                    return FittingViewType.VerifyRealEar;
                case NavigateViewType.WidexHandsFreeAdivisoryIntegration:
                    return FittingViewType.WidexHandsFreeAdivisoryIntegration;
                case NavigateViewType.RemoteProfiling:
                    return FittingViewType.RemoteProfiling;
                case NavigateViewType.RemoteProfilingTab:
                    return FittingViewType.RemoteProfilingTab;
                case NavigateViewType.RemoteProfilingTabPatient:
                    return FittingViewType.RemoteProfilingTabPatient;
                default:
                    return FittingViewType.None;
            }
        }

        public IAudiologyInstrument GetHostInstrument(Side side)
        {
            // Host instruments come from the current fitting model. Other members here depend on
            // this for CROS and fitting formula checks.
            return AppController.Instance.SessionController.FittingController.Model.GetHostInstrument(side);
        }

        public Side GetCurrentSide()
        {
            return AppController.Instance.SessionController.FittingController.Model.CurrentSide;
        }

        public void ShowAutoResolved(string sideString)
        {
            // The translated template gets the side text through invariant-culture formatting and
            // is shown with an empty title and one OK button.
            SimpleCustomWpfMessageBox.Show(
                       string.Format(CultureInfo.InvariantCulture, UITranslator.GetString(InspireStringEnums.InspireStringKeys.FITMESSAGES_PAIR_FORM_AUTO_RESOLVED_BODY_WARNING), sideString),
                       "",
                       MessageBoxButtons.OK,
                       CustomMessageBoxIcon.Information);
        }

        public void KeepE2EInSync()
        {
            // Asks the fitting model to bring its E2E state back into sync.
            AppController.Instance.SessionController.FittingController.Model.KeepE2EInSync();
        }

        public bool NavigateToFitting(NavigateViewType navigateViewType)
        {
            try
            {
                FittingViewType fittingViewType = FittingViewType.None;
                FittingModel fittingModel = AppController.Instance.SessionController.FittingController.Model;
                // A None request returns to the stored return view, but only when that view is
                // Verify, QuickCheck, Advanced or RemoteProfiling. For example, None with a stored
                // Verify navigates to Verify.
                if (fittingModel != null && navigateViewType == NavigateViewType.None &&
                    (fittingModel.ReturnFittingViewType == FittingViewType.Verify ||
                     fittingModel.ReturnFittingViewType == FittingViewType.QuickCheck ||
                     fittingModel.ReturnFittingViewType == FittingViewType.Advanced ||
                     fittingModel.ReturnFittingViewType == FittingViewType.RemoteProfiling))
                {
                    fittingViewType = fittingModel.ReturnFittingViewType;
                    // The stored return view is cleared right after use, so it applies to one
                    // navigation only.
                    fittingModel.ReturnFittingViewType = FittingViewType.None;
                }
                else
                {
                    // Any other request converts directly. A None request with a stored view
                    // outside the four listed goes to FittingViewType.None.
                    fittingViewType = ConvertFittingViewType(navigateViewType);
                }

                AppController.Instance.NavigateToFitting(fittingViewType);
                return true;
            }
            catch (CancelException)
            {
                // A cancelled navigation reports false. Other exceptions reach the caller.
                return false;
            }
        }

        public bool AutomaticFirstFit
        {
            get
            {
                // A new preferences facade is created on every read, so the current preference
                // value is returned each time.
                return new GeneralAccessUserPreferencesFacade().AutomaticFirstFit;
            }
        }

        public bool HasE2EConflicts
        {
            get
            {
                // Conflict flags live on AppController, so this view and the controller always see
                // the same value.
                return AppController.Instance.HasE2EConflicts;
            }
            set
            {
                AppController.Instance.HasE2EConflicts = value;
            }
        }

        public bool HasBinauralConflicts
        {
            get
            {
                return AppController.Instance.HasBinauralConflicts;
            }
            set
            {
                AppController.Instance.HasBinauralConflicts = value;
            }
        }

        public void CheckForE2EConflicts(IAudiologyInstrument leftAudiologyInstrument, IAudiologyInstrument rightAudiologyInstrument)
        {
            // The E2E and binaural conflict methods hand both instruments to AppController, which
            // owns conflict detection and resolution.
            AppController.Instance.CheckForE2EConflicts(leftAudiologyInstrument, rightAudiologyInstrument);
        }

        public void ResolveE2EConflictsAutomaticallyWhenNoDiscreteConflictsExist(IAudiologyInstrument leftAudiologyInstrument, IAudiologyInstrument rightAudiologyInstrument)
        {
            AppController.Instance.ResolveE2EConflictsAutomaticallyWhenNoDiscreteConflictsExist(leftAudiologyInstrument, rightAudiologyInstrument);
        }

        public void CheckForBinauralConflicts(IAudiologyInstrument leftAudiologyInstrument, IAudiologyInstrument rightAudiologyInstrument)
        {
            AppController.Instance.CheckForBinauralConflicts(leftAudiologyInstrument, rightAudiologyInstrument);
        }

        public void ResolveBinauralConflictsAutomatically(IAudiologyInstrument leftAudiologyInstrument, IAudiologyInstrument rightAudiologyInstrument)
        {
            AppController.Instance.ResolveBinauralConflictsAutomatically(leftAudiologyInstrument, rightAudiologyInstrument);
        }

        public NavigateViewType TurnOffMediumPushAndHoldWithNotification(NavigateViewType desiredNavigation)
        {
            // The desired view goes through ConvertFittingViewType, may be changed by reference in
            // the fitting controller, and comes back through ConvertNavigateViewType. Values
            // outside the mapping table come back as None.
            FittingViewType fittingViewType = ConvertFittingViewType(desiredNavigation);
            AppController.Instance.SessionController.FittingController.TurnOffMediumPushAndHoldWithNotification(ref fittingViewType);
            return ConvertNavigateViewType(fittingViewType);
        }

        public void NavigateToNullView()
        {
            // Logs the call before exiting, so the attempt is recorded even when the exit is
            // cancelled.
            BasicLogManager.GetLogger(typeof(CommunicationsView)).Info("Navigate to NullView Called");

            try
            {
                // Exits without shutting down and without ending communications, with the save
                // prompt allowed. If the user cancels, CancelException skips the next line, and
                // the retrieved sessions stay visible.
                AppController.Instance.ExitSession(false, false, true);
                this.CommunicationsViewModel.IsShowingRetrievedSessions = false;
            }
            catch (CancelException)
            {
            }
        }

        public void NavigateToView(NavigateViewType viewType)
        {
            // ExitFitting has no fitting view counterpart, so it only terminates the fitting and
            // navigates nowhere.
            if (viewType == NavigateViewType.ExitFitting)
            {
                // ExitFitting command.
                AppController.Instance.ForceTerminateFittingWithoutSave();
            }
            else
            {
                // Any other view terminates the fitting without saving and then navigates in the
                // completion callback. A view missing from the mapping table lands on
                // FittingViewType.None.
                AppController.Instance.ForceTerminateFittingWithoutSave(() =>
                {
                    // NavigateToView should force a terminate fitting session and enter the trace data into a log.
                    AppController.Instance.NavigateToFitting(ConvertFittingViewType(viewType));
                });
            }
        }

        public void UpdateCursor(bool setCursor, CursorType cursorType)
        {
            // True sets the given cursor through ApplicationCursorManager and false restores from
            // it, so callers should pair the two calls for the same cursor type.
            if (setCursor)
            {
                ApplicationCursorManager.SetCursor(cursorType);
            }
            else
            {
                ApplicationCursorManager.RestoreFromCursor(cursorType);
            }
        }

        public Side GetReceiverUpdateSide()
        {
            // The side comes from ReceiverUpdateDialog's pending receiver change.
            return ReceiverUpdateDialog.PendingReceiverChangeSide;
        }

        public void ReceiverUpdateExitSession()
        {
            // Ends the fitting without saving, then exits the session without shutting down,
            // ending communications or showing a save prompt.
            AppController.Instance.ForceTerminateFittingWithoutSave(() => AppController.Instance.ExitSession(false, false, false));
        }

        public void ShowCompatibleAndSwapFittableSessions(Side fittingSide, bool showSwapFitSessions, Action<object> resumeAction)
        {
            // The connection task view model shows the sessions and calls resumeAction with the
            // user's pick.
            CommunicationsViewModel.ConnectionTaskViewModel.DisplayCompatibleAndSwapFittableSessions(fittingSide, showSwapFitSessions, resumeAction);
        }

        public bool IsCounselingToolsController
        {
            get
            {
                return AppController.Instance.ActiveController is CounselingToolsController;
            }
        }

        public bool IsActiveViewFittingView
        {
            get
            {
                // True when the active view implements IFittingView, whatever its concrete type.
                return AppController.Instance.ActiveView is IFittingView;
            }
        }

        public bool FittingModelSideValid(Side side)
        {
            // A missing fitting model gives false instead of throwing. Otherwise the model decides
            // whether the side is valid.
            return AppController.Instance.SessionController.FittingController.Model != null && AppController.Instance.SessionController.FittingController.Model.IsSideValid(side);
        }

        public void ShowAidInTestModeWarning(string bookmarkName)
        {
            AppController.Instance.DisplayAidInTestModeWarning(bookmarkName);
        }

        public bool CheckBinauralFittingCompatibility(AudiologyInstrumentConfig compatibleConfig, AudiologyInstrumentConfig detectedConfig)
        {
            CompatibilityFailureReason incompatibilityReason;

            // Both configs are checked as plain hearing aids with all three trailing options off.
            // The failure reason is discarded, so callers only get a yes or no.
            return CommonFittingDataFunctions.CheckBinauralFittingCompatibility(compatibleConfig, detectedConfig, out incompatibilityReason,
              CrosBiCrosDeviceType.HearingAidOnly, CrosBiCrosDeviceType.HearingAidOnly, false, false, false);
        }

        public bool CanSwapFitSide(Side side)
        {
            return this.CommunicationsViewModel.ConnectionTaskViewModel.CanSwapFitSide(side);
        }

        public bool ShouldSwapFit(object selectedSession)
        {
            // The selection must be an ActionViewModel, or the cast throws InvalidCastException.
            // True requires both the swap-fit flag and an office system object that is a fitting.
            ActionViewModel selectedActionViewModel = (ActionViewModel)selectedSession;
            if (selectedActionViewModel.ShouldSwapFit && selectedActionViewModel.OfficeSystemObject is IOfficeSystemFitting)
            {
                return true;
            }
            return false;
        }

        public bool IsSelectProductsSession
        {
            get
            {
                return AppController.Instance.SessionController.IsSelectProductsSession;
            }
        }

        public Side GetSwapFitSide(Side side, IActionViewModel selectedSession)
        {
            // The interface type is cast to the toast ActionViewModel, so only instances made by
            // CreateNewActionViewModel or the toast view model are accepted.
            return this.CommunicationsViewModel.ConnectionTaskViewModel.GetSwapFitSide(side, (GlobalViews.WPF.Toast.ActionViewModel)selectedSession);
        }

        public IActionViewModel CreateNewActionViewModel()
        {
            return new ActionViewModel();
        }

        public void CloseAllOpenFittingDialogs()
        {
            // Cancels all open fitting dialogs through InspireController.
            InspireController.Instance.CancelAllFittingDialogs();
        }

        public NavigateViewType ShowHearingAidLockCodeEntry(Dictionary<Side, string> lockedSide)
        {
            // The dictionary maps each locked side to a string for the lock code dialog. The
            // result tells the workflow where to navigate next.
            return InspireController.Instance.ShowHearingAidLockCodeEntry(lockedSide);
        }

        public bool SetCrosDisconnectedMode(Side side)
        {
            return InspireController.Instance.SetCrosDisconnectedMode(side);
        }

        public void AbortDemoMode(bool isProgrammerFailure)
        {
            InspireController.Instance.AbortDemoMode(isProgrammerFailure);
        }

        public void AlertToInvalidAudiogram()
        {
            InspireController.Instance.AlertToInvalidAudiogram();
        }

        public void DisplaySessionConnectCompletionMsg(DateTime sessionConnectDlgSessionDate)
        {
            InspireController.Instance.DisplaySessionConnectCompletionMsg(sessionConnectDlgSessionDate);
        }

        public void AlertToVoiceIndicatorUpdateNeeded(Side affectedSide)
        {
            InspireController.Instance.AlertToVoiceIndicatorUpdateNeeded(affectedSide);
        }

        public bool DisplayRechargeableBatteryDetectedPrompt(Side side, double voltageRight, double voltageLeft)
        {
            // Both voltages are passed along with the side, and the prompt's answer is returned to
            // the caller.
            return InspireController.Instance.RechargeableBatteryDetectedPrompt(side, voltageRight, voltageLeft);
        }

        public void HandleInvalidSessionInstrument()
        {
            // The warning comes first. Then the session-connect cancel runs, the fitting-starting
            // flag is cleared and retrieved sessions are hidden, so the UI is reset before it
            // returns to welcome.
            InspireController.Instance.DisplayInvalidSessionWarning();
            this.CommunicationsViewModel.SessionConnectViewModel.FireCancelCommandExecuted();
            this.CommunicationsViewModel.ConnectionTaskViewModel.FittingStarting = false;
            this.CommunicationsViewModel.IsShowingRetrievedSessions = false;
            InspireController.Instance.NavigateToWelcome(false);
        }

        public bool VoiceIndicatorDownloadIsInProgress()
        {
            // Reads a global in-progress flag, not the state of any one download dialog.
            return VoiceIndicatorsDownloadViewModel.IsInProgressGlobal;
        }

        public void ShowLoadSettingsPromptMsgBox(DateTime dateTime)
        {
            // The prompt is queued on the current thread's dispatcher at Loaded priority and does
            // not run inside this call. The session state is checked only when the queued action
            // runs.
            Dispatcher.CurrentDispatcher.BeginInvoke(new Action(() =>
            {
                if (AppController.Instance.AreWeInARetrievedAndOriginallyLiveFitting())
                {
                    // A Yes answer shows the toast popup. Any other answer leaves it unchanged.
                    if (InspireController.Instance.PromptToLoadRetrievedSettings(dateTime) == System.Windows.Forms.DialogResult.Yes)
                    {
                        CommunicationsViewModel.CommunicationsStatusViewModel.IsShowingToastPopup = true;
                    }
                }
            }), DispatcherPriority.Loaded);
        }

        public bool FittingStarting
        {
            // The flag lives on the connection task view model, which
            // HandleInvalidSessionInstrument also clears.
            get { return this.CommunicationsViewModel.ConnectionTaskViewModel.FittingStarting; }
            set { this.CommunicationsViewModel.ConnectionTaskViewModel.FittingStarting = value; }
        }

        /// <summary>
        /// Determines whether the fitting formula conflict prompt is suppressed by the configuration file entry.
        /// The value is read once and cached.
        /// </summary>
        /// <returns></returns>
        private bool SkipFFConflictDueToConfigEntry()
        {
            // The configuration is read only once. Later calls return the cached value even if the
            // setting changes.
            if (!_skipFFConflict.HasValue)
            {
                try
                {
                    bool? skipFFConflict = SDKAppSettings.GetAppSettingBool("DoNotChangeUserControlPromptFlag");
                    // A missing setting counts as false, so only an explicit true suppresses the
                    // prompt.
                    this._skipFFConflict = skipFFConflict.HasValue && skipFFConflict.Value;
                }
                catch (Exception)
                {
                    // A failed read also counts as false and is cached, so the read is not tried
                    // again.
                    _skipFFConflict = false;
                }
            }

            return this._skipFFConflict.Value;
        }

        public bool FittingFormulaConflictExists(IFittingMdaV1 fittingMda)
        {
            // When the configuration entry suppresses the prompt, no conflict is ever reported.
            if (this.SkipFFConflictDueToConfigEntry())
                return false;

            FittingFormula ffUserPreference = (FittingFormula)UserPreferencesManagerProxy.Manager.GetIntPreference(UserPreference.AppTargetsDefaultFormula);
            // A conflict exists only while the MDA still asks for a check and its formula differs
            // from the default formula preference. Matching formulas give false even if the flag
            // is set.
            return fittingMda.CheckForFittingFormulaConflict && !(fittingMda.FittingFormula == ffUserPreference);
        }

        /// <summary>
        /// Returns the sides whose formula conflict still needs a user prompt. Sides switched
        /// silently get a best fit and yield Side.None. For example, with preference A, left on A,
        /// right on B and silent switching off, the left flag is cleared and Side.Right is
        /// returned.
        /// </summary>
        public Side PreprocessFittingFormulaConflict(Side fittingSide)
        {
            // A configuration entry that suppresses the prompt means no side needs one, and no MDA
            // flag is touched.
            if (this.SkipFFConflictDueToConfigEntry())
                return Side.None;

            TargetAccessUserPreferencesFacade targetPreferences = new TargetAccessUserPreferencesFacade();

            // Both flags come from the target preferences facade. Silent switching decides between
            // prompting and switching, and the use-default flag decides whether the formula is
            // actually replaced.
            bool silentlySwitchFF = targetPreferences.IgnoreFittingFormulaConflictFlag;
            bool userHasNotBeenPrompted = targetPreferences.IgnoreFittingFormulaConflictFlagUseDefault;

            FittingModel model = AppController.Instance.SessionController.FittingController.Model;
            bool auto = false;
            SideHelper toBestFit = new SideHelper();
            SideHelper notBestFitDueToNoPrompt = new SideHelper();
            // The default formula preference is read once and used for every side in the loop.
            FittingFormula theFF = (FittingFormula)UserPreferencesManagerProxy.Manager.GetIntPreference(UserPreference.AppTargetsDefaultFormula);
            FittingFormulaConflictData data = new FittingFormulaConflictData()
            {
                ResolutionWasManual = false
            };
            bool trackData = false;

            foreach (Side side in fittingSide.GetSingleSideIterator())
            {
                IAudiologyInstrument inst = GetHostInstrument(side);
                IFittingMdaV1 fittingMda = null;
                
                // Instruments whose MDA is not IFittingMdaV1 are skipped, together with any
                // conflict they might have.
                if(inst.FittingMDA is IFittingMdaV1)
                {
                    fittingMda=(IFittingMdaV1)inst.FittingMDA;
                } 
                if (fittingMda != null && fittingMda.CheckForFittingFormulaConflict)
                {
                    if (silentlySwitchFF)
                    {
                        // With silent switching the check flag is cleared whether or not the
                        // formula differs, so the side is not checked again.
                        fittingMda.CheckForFittingFormulaConflict = false;
                    }

                    // the user preference differs from the fitting formula selected
                    if (fittingMda.FittingFormula != theFF)
                    {
                        if (silentlySwitchFF)
                        {
                            // Tracking happens for every differing side under silent switching,
                            // even when the formula is left unchanged.
                            trackData = true;
                            if (side == Side.Left)
                            {
                                data.LeftBefore = CommonFittingDataFunctions.GetFriendlyFittingFormulaName(fittingMda.FittingFormula);
                            }
                            else
                            {
                                data.RightBefore = CommonFittingDataFunctions.GetFriendlyFittingFormulaName(fittingMda.FittingFormula);
                            }
                            // The formula is replaced on both the fitting data instrument and the
                            // MDA, so the two agree before the best fit runs. For example, right
                            // on B with preference A records RightBefore as B's friendly name and
                            // RightAfter as A's.
                            if (userHasNotBeenPrompted)
                            {
                                auto = true;
                                toBestFit.Add(side);
                                model.FittingDataManager.GetInstrument(side).ModelAndTargetParameters.FittingFormula = theFF;
                                fittingMda.FittingFormula = theFF;
                            }
                            // The after value is read back from the MDA. When the formula was not
                            // replaced it equals the before value.
                            if (side == Side.Left)
                            {
                                data.LeftAfter = CommonFittingDataFunctions.GetFriendlyFittingFormulaName(fittingMda.FittingFormula);
                            }
                            else
                            {
                                data.RightAfter = CommonFittingDataFunctions.GetFriendlyFittingFormulaName(fittingMda.FittingFormula);
                            }
                        }
                        else
                        {
                            // Without silent switching the side keeps its formula and its check
                            // flag, so it is returned for a prompt.
                            notBestFitDueToNoPrompt.Add(side);
                        }
                    }
                    // otherwise, the user preference matches the ff & there is no conflict
                    else
                    {
                        // No conflict, so the flag is cleared to keep the side from being checked
                        // again.
                        fittingMda.CheckForFittingFormulaConflict = false;
                    }
                }
            }

            // One tracking record covers both sides of this call.
            if (trackData)
            {
                TrackData.TrackFittingFormulaConflict(data);
            }
            // Silent switching is fixed for the whole loop, so auto and prompted sides never occur
            // together. Best fit runs once over all switched sides in OneClick mode.
            if (auto)
            {
                model.DoBestFit(toBestFit.Side, BestFitMode.OneClick);
                return Side.None;
            }
            // Without silent switching this holds every side that differs. With silent switching
            // but no replacement, no side was added to it.
            return notBestFitDueToNoPrompt.Side;
        }

        public bool CrosUpgradeDowngrade(IAudiologyInstrument leftAudiologyInstrument, IAudiologyInstrument rightAudiologyInstrument, CommunicationAgent agent)
        {
            // CROS upgrade or downgrade, sync and the new-fitting call all hand both instruments
            // and the communication agent to InspireController and return its result.
            return InspireController.Instance.CrosUpgradeDowngrade(leftAudiologyInstrument, rightAudiologyInstrument, agent);
        }

        public bool SynchronizeCrosDevices(IAudiologyInstrument leftAudiologyInstrument, IAudiologyInstrument rightAudiologyInstrument, CommunicationAgent agent, out bool xmitterNeedsRcvrChange, out bool voiceLanguageChanged)
        {
            return InspireController.Instance.SynchronizeCrosDevices(leftAudiologyInstrument, rightAudiologyInstrument, agent, out xmitterNeedsRcvrChange, out voiceLanguageChanged);
        }

        public void StartNewFittingToRealizeCrosSettings(IAudiologyInstrument leftAudiologyInstrument, IAudiologyInstrument rightAudiologyInstrument, CommunicationAgent agent)
        {
            InspireController.Instance.StartNewFittingToRealizeCrosSettings(leftAudiologyInstrument, rightAudiologyInstrument, agent);
        }

        public bool DoCrosDeviceConversion(Side side, CommunicationAgent agent)
        {
            // Conversion of one side is done by CommonFittingDataFunctions.DoWiCrosConversion.
            return CommonFittingDataFunctions.DoWiCrosConversion(side, agent);
        }

        public void UpdateCrosFittingAudiogram(IAudiologyInstrument leftAudiologyInstrument, IAudiologyInstrument rightAudiologyInstrument)
        {
            // The left side is checked first. If both were CROS receivers, only the left audiogram
            // would be used. If neither is, nothing changes.
            if (leftAudiologyInstrument.CrosBiCrosDeviceType == CrosBiCrosDeviceType.CrosReceiver)
            {
                // Works on a copy of the receiver's speech audiogram, so the MDA's own audiogram
                // is not changed by ReplaceSide.
                Audiogram currentSpeechAudiogram = ((IFittingMdaV1)leftAudiologyInstrument.FittingMDA).GetAudiogramCopy(true);
                // The receiver's copy is passed to ReplaceSide naming both sides, and the same
                // object is then set as the main speech audiogram for the left and then the right
                // side.
                currentSpeechAudiogram.ReplaceSide(Side.Right, currentSpeechAudiogram, Side.Left);
                // because each device has its own effective audiogram
                InspireController.Instance.SessionController.FittingController.Model.FittingDataManager.SetMainAudiogram(currentSpeechAudiogram, Side.Left, AudiogramMode.Speech, true);
                InspireController.Instance.SessionController.FittingController.Model.FittingDataManager.SetMainAudiogram(currentSpeechAudiogram, Side.Right, AudiogramMode.Speech, true);
            }
            else if (rightAudiologyInstrument.CrosBiCrosDeviceType == CrosBiCrosDeviceType.CrosReceiver)
            {
                Audiogram currentSpeechAudiogram = ((IFittingMdaV1)rightAudiologyInstrument.FittingMDA).GetAudiogramCopy(true);
                // The mirror of the left-receiver branch, with the right instrument as receiver.
                currentSpeechAudiogram.ReplaceSide(Side.Left, currentSpeechAudiogram, Side.Right);
                // because each device has its own effective audiogram
                InspireController.Instance.SessionController.FittingController.Model.FittingDataManager.SetMainAudiogram(currentSpeechAudiogram, Side.Left, AudiogramMode.Speech, true);
                InspireController.Instance.SessionController.FittingController.Model.FittingDataManager.SetMainAudiogram(currentSpeechAudiogram, Side.Right, AudiogramMode.Speech, true);
            }
        }

        public bool StartFittingIsInProgressDueToCrosChanges
        {
            get
            {
                // The flag lives on AppController, so it is shared with the rest of the
                // application.
                return AppController.Instance.StartFittingIsInProgressDueToCrosChanges;
            }
            set
            {
                AppController.Instance.StartFittingIsInProgressDueToCrosChanges = value;
            }
        }

        /// <summary>
        /// Set by callers to skip the audiogram conflict on the next fitting.
        /// ProcessSkipAudiogramConflictFlags uses it once and clears it.
        /// </summary>
        public bool SkipAudiogramConflictNextFitting { get; set; }

        public void ProcessSkipAudiogramConflictFlags(bool forceReset)
        {
            // move normal flag and clear it before processing change, since
            // will eventually call into controller again due to the CROS change
            AppController.Instance.SkipAudiogramConflict = this.SkipAudiogramConflictNextFitting;
            // Cleared after moving it to AppController, so the flag applies to one fitting only.
            // For example, true with forceReset false leaves AppController true and this property
            // false.
            this.SkipAudiogramConflictNextFitting = false;
            if (forceReset)
            {
                // forceReset overrides the moved value, so AppController ends up false whatever
                // the property held.
                AppController.Instance.SkipAudiogramConflict = false;
            }
        }

        /// <summary>
        /// Checks the current receiver, for communications errors when the FIRMWARE_REV command fails for
        /// a particular side due to a bad or mismatch receiver.
        /// </summary>
        /// <param name="side"></param>
        public void CheckReceiverID(Side side, ReceiverIDResults results)
        {
            // The per-side receiver ID results go to InspireController for checking.
            InspireController.Instance.CheckReceiverID(side, results);
        }

        /// <summary>
        /// This display the not able to start fitting dialog.
        /// </summary>
        /// <param name="side"></param>
        public void ShowUnableToStartFittingDueToBadDevice(Side side)
        {
            InspireController.Instance.ShowUnableToStartFittingDueToBadDevice(side);
        }

        public bool HasSeenExperienceManagerDialog
        {
            get
            {
                // The experience manager flag and the invalid-address side are stored on
                // AppController; this view only exposes them through the interface.
                return AppController.Instance.HasSeenExperienceManagerDialog;
            }
            set
            {
                AppController.Instance.HasSeenExperienceManagerDialog = value;
            }
        }

        public Side SideWithInvalidWirelessAddress
        {
            get
            {
                // The side with an invalid wireless address is also stored on AppController, so
                // every reader sees the same value.
                return AppController.Instance.SideWithInvalidWirelessAddress;
            }
            set
            {
                AppController.Instance.SideWithInvalidWirelessAddress = value;
            }
        }

        #endregion ICommunicationsView Members
    }
}
