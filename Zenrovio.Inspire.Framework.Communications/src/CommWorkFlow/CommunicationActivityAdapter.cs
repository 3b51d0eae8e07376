/*
 * Connects the fitting workflows to the communications UI, the workflow fitting services and the
 * communications manager, and many of its members simply forward to them. The rest make decisions
 * along the start-fitting path: which sides may start or must be dropped for firmware, CROS,
 * pediatric or battery reasons, which dialogs and views to open, and how long to wait for
 * instrument reads. Side sets are built by folding single sides into a Side value, with
 * Side.Undefined as the empty set. Several wait helpers follow the same steps: store a
 * read-complete handler in one shared field, attach it, check readiness once, and show a wait
 * dialog. The handler is detached when a readiness property is set to true, so these waits must
 * not overlap. CanStartFitting shows a wait dialog while a one-shot timer and the
 * CanStartFittingUpdated event, raised from UpdateCanStartFittingStatus, shrink the set of sides
 * still awaited.
 */
using Zenrovio.Framework;
using Zenrovio.Framework.Logging;
using Zenrovio.Hia;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Instrument.InstrumentServices;
using Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using Zenrovio.Inspire.OfficeSystem;
using Zenrovio.Shared.Controls.WPF;
using Zenrovio.Translation;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow
{
    /// <summary>
    /// One instance serves all five adapter interfaces. Every workflow activity therefore shares
    /// the same connected-side state, cached firmware side results and wait handlers held in the
    /// fields below.
    /// </summary>
    public class CommunicationActivityAdapter : ICommunicationActivityAdapter, IDiscoveryActivityAdapter, IInstrumentActivityAdapter, IProgrammerActivityAdapter, IStartFittingActivityAdapter
    {
        #region Variables

        /// <summary>
        /// UI facade that shows dialogs, navigates views and exposes host instruments. The
        /// constructor also uses it to build the fitting services.
        /// </summary>
        private readonly ICommunicationsUI _CommUI;
        /// <summary>
        /// Queues work onto the UI thread. The CanStartFitting timeout uses it because timer
        /// callbacks run on thread-pool threads, and HandleInvalidSessionInstrument uses it to
        /// defer its call.
        /// </summary>
        private readonly IBeginInvoke _BeginInvoke;
        /// <summary>
        /// Workflow-facing services built from _CommUI with the same manager stored in _commMgr.
        /// Most instrument, connection-data and fitting-condition queries go through it.
        /// </summary>
        private readonly IWorkflowFittingServices _WorkflowFittingServices;
        private readonly ICommunicationsMgr _commMgr;
        
        /// <summary>
        /// Records, per side, whether the terminate-fitting dialog has already been shown. It is
        /// non-null only while CanStartFitting is waiting, so duplicate dialogs are suppressed only
        /// during that wait; at any other time every termination may show its dialog.
        /// </summary>
        private Dictionary<Side, bool> _communicationErrorShownForSide;
        /// <summary>
        /// Base timeout for the CanStartFitting wait, in seconds; BLE dual programmers add 30
        /// seconds for each fitted side.
        /// </summary>
        private const int SECONDS_FOR_READY_TO_READ = 40;

        private delegate void CanStartFittingStatusUpdatedHandler(Side side);
        /// <summary>
        /// Raised by UpdateCanStartFittingStatus. CanStartFitting subscribes only for the length of
        /// its wait and unsubscribes in a finally block.
        /// </summary>
        private event CanStartFittingStatusUpdatedHandler CanStartFittingUpdated;

        /// <summary>
        /// Results of GetCannotPerformUpgradeSide, GetFirmwareRequiredSide and
        /// GetCriticalFirmwareUpdateSide. Each helper overwrites its field and the caller reads it
        /// right after, so each field reflects only the latest call.
        /// </summary>
        private Side _CannotPerformUpgradeSide;
        private Side _FirmwareRequiredSide;
        private Side _CriticalFirmwareUpdateSide;
        /// <summary>
        /// Re-entrancy guard for CheckForAudiogramConflict. A nested call returns a placeholder
        /// object instead of building conditions a second time.
        /// </summary>
        private bool _IsCheckingAudiogramConflict;

        /// <summary>
        /// HAT readiness handler attached to both sides. It is kept in a field so the
        /// IsReadyToCheckHAT setter can detach the same delegate instance.
        /// </summary>
        private EventHandler _ReadCompleteChanged;
        private bool _IsReadyToCheckHAT;

        /// <summary>
        /// One handler field shared by CheckIfInstrumentIsReady,
        /// WaitUntilNecessaryMemoryContentsHaveBeenRead and the two CROS waits. Each wait
        /// overwrites it before attaching, and each readiness setter detaches whatever it holds at
        /// that moment. A wait must therefore finish before another starts, or the earlier handler
        /// is never removed.
        /// </summary>
        private EventHandler _ReadCompleteStateChanged;
        private bool _IsReadyToCheck;

        /// <summary>
        /// Readiness flag for the CROS sync wait; setting it to true detaches the shared handler
        /// and hides the CROS sync dialog.
        /// </summary>
        private bool _IsReadyToCheckCrosSync;

        /// <summary>
        /// Readiness flag for the CROS unpair wait; setting it to true detaches the shared handler
        /// and hides the CROS unpair dialog.
        /// </summary>
        private bool _IsReadyToCheckCrosUnpair;

        /// <summary>
        /// Lazily cached value of the SkipIsBrandedBySuiteCheck setting; it stays null until the
        /// first check reads it.
        /// </summary>
        private bool? _skipIsBrandedBySuiteCheck;

        #endregion

        #region Constructor

        public CommunicationActivityAdapter(ICommunicationsUI commUI, IBeginInvoke beginInvoke, ICommunicationsMgr commMgr)
        {
            _CommUI = commUI;
            _BeginInvoke = beginInvoke;
            // The UI builds the fitting services from the same manager stored below, so both paths
            // act on one communications manager.
            _WorkflowFittingServices = commUI.CreateWorkflowFittingServices(commMgr);
            _commMgr = commMgr;
        }

        #endregion

        #region IDiscoveryActivityAdapter Members

        public void UpdateDetectedDevices(List<WirelessAidDiscoveryInfo> discoveryResults)
        {
            _CommUI.UpdateDetectedDevices(discoveryResults, _commMgr);
        }

        public void UpdateDiscoveryComplete(WirelessDiscoveryMethod discoveryMethod, bool discoveryWasInterrupted, bool isTargetedDiscovery, string rightTargetedAddress, string leftTargetedAddress)
        {
            // Each discovery method maps to its own UI update. CallForAllAids splits on whether
            // the discovery targeted specific addresses, and any other method is not reported at
            // all.
            switch (discoveryMethod)
            {
                case WirelessDiscoveryMethod.ManualDiscovery:
                    _CommUI.UpdateManualDiscoveryComplete(discoveryWasInterrupted, _commMgr);
                    break;
                case WirelessDiscoveryMethod.CallForAllAids:
                    if (isTargetedDiscovery)
                    {
                        _CommUI.UpdateTargetedDiscoveryComplete(rightTargetedAddress, leftTargetedAddress, _commMgr);
                    }
                    else
                    {
                        _CommUI.UpdateCallForAllAidsDiscoveryComplete(discoveryWasInterrupted, _commMgr);
                    }
                    break;
                case WirelessDiscoveryMethod.Off:  
                    _CommUI.UpdateDiscoveryOff(discoveryWasInterrupted, _commMgr);
                    break;
            }
        }

        #endregion

        #region ICommunicationActivityAdapter Members

        public void DisplayWirelessRecoverySucceeded(string bookmarkName, Side side)
        {
            _CommUI.DisplayWirelessRecoverySucceeded(bookmarkName, side);
        }

        public void DisplayWirelessRecoveryPopup(string bookmarkName, Side side, bool isInitialRecovery, Action<Side, DialogResult> resume)
        {
            _CommUI.DisplayWirelessRecoveryPopup(bookmarkName, side, isInitialRecovery, resume);
        }

        public void UpdateWirelessAidLevels(Side side, WirelessAidLevels wirelessAidLevels)
        {
            _CommUI.UpdateWirelessAidLevels(side, wirelessAidLevels);
        }

        public DialogResult DisplayInitiateWirelessConnectionAddressException(string bookmarkName, Side side)
        {
            return _CommUI.DisplayInitiateWirelessConnectionAddressException(bookmarkName, side);
        }

        public void ForceLiveDisconnectedMode(Side side, bool notifyUser)
        {
            _WorkflowFittingServices.ForceLiveDisconnectedMode(side, notifyUser);
        }

        public void HandleExceptionIfNeeded(Side errorSide, Exception exception)
        {
            // Looks up the generic translated error message for the side, then defers to the
            // overload that takes a message.
            var message = _WorkflowFittingServices.GetTranslatedGenericCommunicationsErrorMessage(errorSide);
            HandleExceptionIfNeeded(errorSide, exception, message);
        }

        public void HandleExceptionIfNeeded(Side errorSide, Exception exception, string erorMsg)
        {
            // The services expect the message before the exception, which is the reverse of this
            // method's parameter order.
            _WorkflowFittingServices.HandleExceptionIfNeeded(errorSide, erorMsg, exception);
        }

        private Side ConnectedSide { get; set; }

        public void UpdateInstrumentConnectionStatus(Side side, InstrumentConnectionStatus instrumentConnectionStatus, string serialNumber)
        {
            // Only Connected adds the side; Connecting, NotConnected and any other status remove
            // it. Example: Right and then Left reporting Connected gives Binaural, and a later
            // Connecting on Left leaves Right. The UI is told of every status afterwards.
            switch (instrumentConnectionStatus)
            {
                case InstrumentConnectionStatus.Connecting:
                    ConnectedSide = ConnectedSide.RemoveSide(side);
                    break;
                case InstrumentConnectionStatus.Connected:
                    ConnectedSide = ConnectedSide.AddSide(side);
                    break;
                case InstrumentConnectionStatus.NotConnected:
                    ConnectedSide = ConnectedSide.RemoveSide(side);
                    break;
                default:
                    ConnectedSide = ConnectedSide.RemoveSide(side);
                    break;

            }

            _CommUI.UpdateInstrumentConnectionStatus(side, instrumentConnectionStatus, serialNumber, _commMgr);
        }

        public Side GetConnectedSide()
        {
            // This is the set built by UpdateInstrumentConnectionStatus; it is Side.Undefined
            // until some instrument reports Connected.
            return ConnectedSide;
        }

        public int GetMaxRecoveryAttempts()
        {
            return _CommUI.GetMaxRecoveryAttempts();
        }

        #endregion

        #region IProgrammerActivityAdapter Members

        public DialogResult DisplayProgrammerFailure(string bookmarkName, string programmerHandle, ProgrammerFailureType failureType, RemoteProgrammerError remoteError)
        {
            return _CommUI.DisplayProgrammerFailure(bookmarkName, programmerHandle, failureType, remoteError);
        }

        public DialogResult DisplayProgrammerRecoveryFailed(string bookmarkName)
        {
            return _CommUI.DisplayProgrammerRecoveryFailed(bookmarkName);
        }

        public void UpdateProgrammerConnectionStatus(InspireProgrammerStatus status)
        {
            _CommUI.UpdateProgrammerConnectionStatus(status, _commMgr);            
        }

        public void UpdateProgrammerConnectionStatus(InspireProgrammerStatus status, string programmerHandle)
        {
            _CommUI.UpdateProgrammerConnectionStatus(status, programmerHandle, _commMgr);            
        }

        public void HandleUnsupportedRFProfile()
        {
            // Deselects the wireless programmer in use when its RF profile cannot be set. Only
            // entries that are selected, wireless and carry the manager's current handle are
            // changed, and each changed entry is written back into its slot.
            List<IDetectedProgrammer> detectedProgrammers = _CommUI.DetectedProgrammers;

            for (int index = 0; index < detectedProgrammers.Count; index++)
            {
                IDetectedProgrammer detectedProgrammer = detectedProgrammers[index];
                if (detectedProgrammer.IsSelected && detectedProgrammer.IsWireless && detectedProgrammer.Handle == _commMgr.ProgrammerHandle)
                {
                    detectedProgrammer.IsSelected = false;
                    detectedProgrammers[index] = detectedProgrammer;
                }
            }

            // Assigning the list back and refreshing the manager collection makes the UI show the
            // deselection.
            _CommUI.DetectedProgrammers = detectedProgrammers;
            _CommUI.UpdateManagerCollection();

            // An empty saved handle followed by StartUsingSelectedProgrammer clears the stored
            // programmer choice before the user is told the RF profile could not be set.
            _CommUI.SaveSelectedProgrammerHandle(String.Empty);
            _CommUI.StartUsingSelectedProgrammer();

            _CommUI.ShowUnableToSetRFProfile();
        }

        public void ShowRFProfileWaitDialog()
        {
            _CommUI.ShowRFProfileWaitDialog();
        }

        public void HideRFProfileWaitDialog()
        {
            _CommUI.HideRFProfileWaitDialog();
        }

        public DialogResult DisplaySetRFProfileException(string bookmarkName)
        {
            return _CommUI.DisplaySetRFProfileException(bookmarkName);
        }
        #endregion

        #region IStartFittingActivityAdapter Members

        public void CloseAllOpenFittingDialogs()
        {
            _CommUI.CloseAllOpenFittingDialogs();
        }

        public void StartNewFitting(Side side, FittingType type, GenericPair<IStartFittingAid> startFittingAids, object rightSessionInstrument, object leftSessionInstrument)
        {
            _WorkflowFittingServices.StartNewFitting(side, type, startFittingAids, rightSessionInstrument, leftSessionInstrument);
        }

        public void SyncE2EDuringPairing(Side fittingSide)
        {
            // Runs only when both sides have a session instrument and both host instruments pass
            // IsValidWireless; otherwise it returns without showing anything.
            if (GetFittingSideFromInstrumentInSession() == Side.Binaural)
            {
                var rightInstrument = _CommUI.GetHostInstrument(Side.Right);
                var leftInstrument = _CommUI.GetHostInstrument(Side.Left);

                if (IsValidWireless(rightInstrument) && IsValidWireless(leftInstrument))
                {
                    // Reset first so the wait below checks readiness afresh; the setter only acts
                    // when the value is true.
                    IsReadyToCheck = false;
                    this.WaitUntilNecessaryMemoryContentsHaveBeenRead("CommBusyWaitDialogName");

                    // The services report which side was read for the sync. Right gets the
                    // right-aid message, and any other value except Undefined falls through to the
                    // left-aid message.
                    var sideThatRead = _WorkflowFittingServices.SyncE2EDuringPairing(rightInstrument, leftInstrument);

                    string message;
                    switch (sideThatRead)
                    {
                        // Side.Undefined means no side was read for the sync, so there is nothing to
                        // report.
                        case Side.Undefined:
                            return;
                        case Side.Right:
                            message = UITranslator.GetString(InspireStringEnums.InspireStringKeys.Dlg_AutoResolveConflict_RightAidRead);
                            break;
                        default:
                            message = UITranslator.GetString(InspireStringEnums.InspireStringKeys.Dlg_AutoResolveConflict_LeftAidRead);
                            break;
                    }
                    _CommUI.ShowAutoResolved(message);
                }
            }
        }

        /// <summary>
        /// Collects the sides that currently have an instrument in the session. Example: only a
        /// right instrument gives Right, and none gives Side.Undefined.
        /// </summary>
        private Side GetFittingSideFromInstrumentInSession()
        {
            // Take all sides 
            var fittingSide = SideHelper.BinauralSingleSideIterator.Cast<Side>()
                                        // Select a value tuple of the side and audiology instrument
                                        .Select(side => new { side, sessionInstrument = _WorkflowFittingServices.GetAudiologyInstrumentInSession(side) })
                                        // Select only those sides for which an instrument was obtained
                                        .Where(c => c.sessionInstrument != null)
                                        // Aggregate them into fittingSide
                                        .Select(c => c.side).Aggregate(Side.Undefined, (current, side) => current.AddSide(side));

            return fittingSide;
        }

        private static bool IsValidWireless(IAudiologyInstrument ai)
        {
            // True when the instrument exists, does not pass IsLivioLiteProductFamily, and
            // supports ResistiveID or Ear2EarCommunication. A null instrument gives false, and
            // callers depend on that for absent sides.
            return ai != null && !ai.Definition.AudiologyInstrumentConfig.ProductFamily.IsLivioLiteProductFamily() &&
                   (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.ResistiveID) || ai.Definition.SupportsAudiologyFeature(AudiologyFeature.Ear2EarCommunication));
        }


        public bool PromptForCurrentPatientIfNecessary()
        {
            return _CommUI.PromptForCurrentPatientIfNecessary();
        }

        public Side DisplayCannotPerformUpgrade(string bookmarkName, Side fittingSide, GenericPair<IStartFittingAid> startFittingAids, out bool sideRemoved)
        {
            // The upgrade helpers read every side's start-fitting aid. A side of fittingSide with
            // no aid, or any exception while computing, ends the fitting without a dialog and
            // reports the whole fittingSide as removed.
            try
            {
                if (fittingSide.GetSingleSideIterator().Any(side => startFittingAids.GetValue(side) == null))
                {
                    BasicLogManager.GetLogger(this.GetType()).Info("FittingSide: " + fittingSide + "StartFittingAidRight Not null: " + (startFittingAids.GetValue(Side.Right) == null).ToString()
                        + "StartFittingAidLeft Not null: " + (startFittingAids.GetValue(Side.Left) == null).ToString());
                    // The first false keeps the terminate dialog hidden. The second lets
                    // TerminateFittingDueToIncompleteRead abort the workflow itself.
                    TerminateFittingDueToIncompleteRead(fittingSide, false, false);
                    sideRemoved = true;
                    return fittingSide;
                }
                GetCannotPerformUpgradeSide(fittingSide, startFittingAids);
            }
            catch (Exception)
            {
                TerminateFittingDueToIncompleteRead(fittingSide, false, false);
                sideRemoved = true;
                return fittingSide;
            }

            // Example: fittingSide Binaural with a left aid that requires an update that is not
            // available gives Left here. The user is told, and Right is returned with sideRemoved
            // true.
            if (_CannotPerformUpgradeSide != Side.Undefined)
            {
                _CommUI.ShowCannotPerformUpgrade(bookmarkName, _CannotPerformUpgradeSide);
                sideRemoved = true;
                return fittingSide.RemoveSide(_CannotPerformUpgradeSide);                
            }

            sideRemoved = false;
            return fittingSide;
        }

        private void GetCannotPerformUpgradeSide(Side fittingSide, GenericPair<IStartFittingAid> startFittingAids)
        {
           // Collects the sides whose aid requires an update while none is available. Every aid is
           // dereferenced, so each side of fittingSide must have one.
           _CannotPerformUpgradeSide =
                                fittingSide.GetSingleSideIterator().
                                            Where(side => startFittingAids.GetValue(side).IsFirmwareUpdateRequired &&
                                            !startFittingAids.GetValue(side).IsFirmwareUpdateAvailable).
                                            Aggregate(Side.Undefined, (current, side) => current.AddSide(side));
        }

        public void UpdateCannotPerformUpgrade(string bookmarkName, Side fittingSide, GenericPair<IStartFittingAid> startFittingAids)
        {
            // Recomputes the cached side and refreshes the open dialog with the full fittingSide,
            // not just the failing side.
            GetCannotPerformUpgradeSide(fittingSide, startFittingAids);

            if (_CannotPerformUpgradeSide != Side.Undefined)
            {
                _CommUI.UpdateCannotPerformUpgrade(bookmarkName, fittingSide);               
            }                           
        }

        public DialogResult DisplayFirmwareUpgradeRequired(string bookmarkName, Side fittingSide, GenericPair<IStartFittingAid> startFittingAids, bool addingNewInstrument, out Side returnSide, out bool sideRemoved)
        {
            // The checks run in a fixed order and the first that applies returns: available
            // required updates, then critical updates, then a firmware compatibility check between
            // both sides. The compatibility check runs only when fitting binaurally or adding an
            // instrument. When none applies, the method returns No with fittingSide unchanged.
            GetFirmwareRequiredSide(fittingSide, startFittingAids);

            if (_FirmwareRequiredSide != Side.Undefined)
            {
                var dialogResult = _CommUI.ShowFirmwareUpgradeRequired(bookmarkName, _FirmwareRequiredSide);
                // No drops the sides that need the update. Any other answer returns exactly those
                // sides, not the full fittingSide, with sideRemoved false.
                if (dialogResult == DialogResult.No)
                {
                    returnSide = fittingSide.RemoveSide(_FirmwareRequiredSide);
                    sideRemoved = true;
                }
                else
                {
                    returnSide = _FirmwareRequiredSide;
                    sideRemoved = false;
                }

                return dialogResult;

            }
            
            GetCriticalFirmwareUpdateSide(fittingSide, startFittingAids);


            if (_CriticalFirmwareUpdateSide != Side.Undefined)
            {
                // The message is taken from the first single side of the critical set, so a
                // Binaural critical set uses whichever side GetSingleSideIterator yields first.
                var configMessages = startFittingAids.GetValue(
                    _CriticalFirmwareUpdateSide.GetSingleSideIterator().First()).CriticalFirmwareUpdateMessage;

                var dialogResult = _CommUI.ShowCriticalFirmwareUpdateAvailable(bookmarkName,
                    _CriticalFirmwareUpdateSide, configMessages);

                // Ignore continues with the full fittingSide; any other answer narrows the result
                // to the critical sides.
                returnSide = dialogResult == DialogResult.Ignore ? fittingSide : _CriticalFirmwareUpdateSide;
                sideRemoved = false;
                return dialogResult;
            }
            
            
            if (fittingSide == Side.Binaural || addingNewInstrument)
            {
                IFirmwareCompatibilityInfo leftMdaCompatibilityInfo, rightMdaCompatibilityInfo;
                IFirmwareConfiguration leftFWConfig, rightFWConfig;

                // Each side's information comes from its start-fitting aid when present, and
                // otherwise from the host instrument and its field upgrade info.
                GetFirmwareInfo(startFittingAids, Side.Left, out leftFWConfig, out leftMdaCompatibilityInfo);
                GetFirmwareInfo(startFittingAids, Side.Right, out rightFWConfig, out rightMdaCompatibilityInfo);

                // Any absent piece ends the fitting with a dialog. Left is named when either of
                // its values is null, otherwise Right; for example, only rightMdaCompatibilityInfo
                // null gives Right.
                if (leftFWConfig == null || rightFWConfig == null || leftMdaCompatibilityInfo == null || rightMdaCompatibilityInfo == null)
                {
                    var upgradeSide = leftFWConfig == null || leftMdaCompatibilityInfo == null ? Side.Left : Side.Right;
                    TerminateFittingDueToIncompleteRead(upgradeSide, true);
                    returnSide = Side.Undefined;
                    sideRemoved = false;
                    return DialogResult.No;
                }

                // A side without an aid uses AudiologyInstrumentConfig.Empty as its product
                // configuration for the compatibility check.
                var leftProductConfig = startFittingAids.GetValue(Side.Left) == null
                    ? AudiologyInstrumentConfig.Empty
                    : startFittingAids.GetValue(Side.Left).InstrumentConfig;

                var rightProductConfig = startFittingAids.GetValue(Side.Right) == null
                    ? AudiologyInstrumentConfig.Empty
                    : startFittingAids.GetValue(Side.Right).InstrumentConfig;

                IUpgradeRequiredInfo upgradeRequiredInfo = _CommUI.CheckForFirmwareCompatiblity(leftFWConfig,
                    rightFWConfig,
                    leftMdaCompatibilityInfo,
                    rightMdaCompatibilityInfo,
                    leftProductConfig,
                    rightProductConfig);

                var upgradeRequiredSide = upgradeRequiredInfo.UpgradeRequiredSide;

                if (upgradeRequiredSide != Side.Undefined)
                {
                    // Whether an update can be offered decides between a yes/no prompt and a plain
                    // notice.
                    if (upgradeRequiredInfo.IsUpgradeAvailable)
                    {
                        var dialogResult = _CommUI.ShowFirmwareUpgradeRequiredIncompatible(bookmarkName,
                            upgradeRequiredSide);

                        // Only Yes returns the side to upgrade; any other answer returns
                        // Side.Undefined.
                        returnSide = dialogResult == DialogResult.Yes ? upgradeRequiredSide : Side.Undefined;
                        sideRemoved = false;
                        return dialogResult;

                    }

                    // There is no update to offer, so after the notice the method returns No with
                    // Side.Undefined and no side removed.
                    _CommUI.ShowFirmwareUpgradeRequiredIncompatibleButNotAvailable(bookmarkName, upgradeRequiredSide);
                    returnSide = Side.Undefined;
                    sideRemoved = false;
                    return DialogResult.No;
                }
            }

            //none needs upgrade... nothing to ask user
            var result = DialogResult.No;
            returnSide = fittingSide;
            sideRemoved = false;
            return result;
        }

        private void GetFirmwareInfo(GenericPair<IStartFittingAid> startFittingAids, Side side, out IFirmwareConfiguration firmwareConfig, out IFirmwareCompatibilityInfo fwInfo)
        {
            // With no aid, the host instrument for that side is read instead. A null upgrade info
            // yields a null compatibility info, which DisplayFirmwareUpgradeRequired treats as an
            // incomplete read.
            IStartFittingAid fittingAid = startFittingAids.GetValue(side);
            if (fittingAid != null)
            {
                firmwareConfig = fittingAid.FWConfig;
                fwInfo = _CommUI.GetFirmwareCompatibilityInfo(fittingAid.FWVersion, fittingAid.IsFirmwareUpdateAvailable, fittingAid.FirmwareUpgradeTargetVersion);
            }
            else
            {
                var instrument = _CommUI.GetHostInstrument(side);
                firmwareConfig = instrument.FirmwareConfig;
                HAFirmwareFieldUpgradeInfo upgradeInfo = _CommUI.GetUpgradeInfo(side);
                fwInfo = upgradeInfo == null ? null : _CommUI.GetFirmwareCompatibilityInfo(instrument.GetFirmwareVersion(), upgradeInfo.UpdateAvailable, upgradeInfo.TargetVersionInfo);
            }
        }

        private void GetFirmwareRequiredSide(Side fittingSide, GenericPair<IStartFittingAid> startFittingAids)
        {
            // Counterpart of GetCannotPerformUpgradeSide: it collects sides whose aid requires an
            // update and has one available. It also dereferences every aid of fittingSide.
            _FirmwareRequiredSide =
                                fittingSide.GetSingleSideIterator().
                                            Where(side => startFittingAids.GetValue(side).IsFirmwareUpdateRequired &&
                                            startFittingAids.GetValue(side).IsFirmwareUpdateAvailable).
                                            Aggregate(Side.Undefined, (current, side) => current.AddSide(side));
        }

        private void GetCriticalFirmwareUpdateSide(Side fittingSide, GenericPair<IStartFittingAid> startFittingAids)
        {
            // Collects the sides whose aid reports an available critical update; every side of
            // fittingSide must have an aid.
            _CriticalFirmwareUpdateSide =
                            fittingSide.GetSingleSideIterator().
                                        Where(side => startFittingAids.GetValue(side).IsCriticalFirmwareUpdateAvailable).
                                        Aggregate(Side.Undefined, (current, side) => current.AddSide(side));
        }

        public void TerminateFittingDueToIncompleteRead(Side side, bool shouldDisplayTerminateFittingDialog, bool wasFittingAlreadyTerminated = false)
        {
            // The workflow is aborted unless the caller says it has already ended, and then the UI
            // is asked to terminate. The message is built only when a dialog is wanted, so an
            // empty text is passed when shouldDisplayTerminateFittingDialog is false.
            if (!wasFittingAlreadyTerminated)
            {
                _WorkflowFittingServices.AbortFittingWorkflow();
            }

            var terminateFittingText = String.Empty;
            // Binaural is reduced to Right, so a two-sided failure shows the right-side wording
            // and is recorded under Right.
            side = side == Side.Binaural ? Side.Right : side;

            if (shouldDisplayTerminateFittingDialog)
            {
                // During the CanStartFitting wait, only the first dialog for a side is shown.
                // Example: the timeout and a status update both terminating Right produce one
                // dialog.
                if (_communicationErrorShownForSide != null)
                {
                    var errorAlreadyShown = false;
                    if (_communicationErrorShownForSide.TryGetValue(side, out errorAlreadyShown) && errorAlreadyShown)
                    {
                        shouldDisplayTerminateFittingDialog = false;
                    }

                    _communicationErrorShownForSide[side] = true;
                }

                // The programmer type comes from the manager's current handle. A null manager,
                // null handle or null parse result falls back to ProgrammerType.Undefined.
                var programmerType = Zenrovio.Hia.Audiology.Communications.ProgrammerHandleParser.ParseHandle(_commMgr?.ProgrammerHandle, false)?.ProgrammerType ?? ProgrammerType.Undefined;
                var instrument = _CommUI.GetHostInstrument(side);
                terminateFittingText = GetTerminateFittingText(side, programmerType, instrument);
            }

            _CommUI.TerminateFittingDueToIncompleteRead(terminateFittingText, shouldDisplayTerminateFittingDialog, wasFittingAlreadyTerminated);
        }

        private string GetTerminateFittingText(Side side, ProgrammerType programmerType, IAudiologyInstrument audiologyInstrument)
        {
            var terminateFittingText = string.Empty;

            // Wired programmers get one translated sentence for the side. Other programmers get a
            // heading, a blank line and a numbered list: steps 1 and 2 always, then either two BLE
            // reconnect steps numbered 3 and 4, or a single device step 3.
            if (programmerType.IsWiredProgrammer())
            {
                terminateFittingText = side == Side.Right
                        ? UITranslator.GetString(InspireStringEnums.InspireStringKeys.EXITSESSION_NoRightDataRead_DLGTEXT)
                        : UITranslator.GetString(InspireStringEnums.InspireStringKeys.EXITSESSION_NoLeftDataRead_DLGTEXT);
            }
            else
            {
                var stringBuilder = new StringBuilder();

                stringBuilder.AppendLine(side == Side.Right
                    ? UITranslator.GetString(InspireStringEnums.InspireStringKeys.Dlg_ExitFitting_NoRightDataRead)
                    : UITranslator.GetString(InspireStringEnums.InspireStringKeys.Dlg_ExitFitting_NoLeftDataRead));
                stringBuilder.AppendLine("");

                AddNumberedListItem(stringBuilder, 1, InspireStringEnums.InspireStringKeys.Dlg_ExitFitting_NoConnection_EnsureAidPresent);
                AddNumberedListItem(stringBuilder, 2, InspireStringEnums.InspireStringKeys.Dlg_ExitFitting_VerifyAid);

                if (programmerType.IsBLEProgrammer())
                {
                    AddNumberedListItem(stringBuilder, 3, InspireStringEnums.InspireStringKeys.Dlg_ExitFitting_BLE_ReconnectOrRefreshWireless);
                    AddNumberedListItem(stringBuilder, 4, InspireStringEnums.InspireStringKeys.Dlg_ExitFitting_BLE_ReconnectOrRefreshWireless_Secondary);
                }
                else
                {
                    AddNumberedListItem(stringBuilder, 3, InspireStringEnums.InspireStringKeys.Dlg_ExitFitting_ReplaceOrFixDevice);
                }
                // Trim removes the line break left by the last AppendLine, along with any leading
                // whitespace of the heading.
                terminateFittingText = stringBuilder.ToString().Trim();
            }

            return terminateFittingText;
        }

        void AddNumberedListItem(StringBuilder stringBuilder, int number, InspireStringEnums.InspireStringKeys textKey) 
        {
            // Each item is written as a tab, the number formatted in the current culture, a period
            // and a space, then the translated text and a line break.
            stringBuilder.Append("\t");
            stringBuilder.Append(number.ToString(CultureInfo.CurrentCulture));
            stringBuilder.Append(". ");
            stringBuilder.AppendLine(UITranslator.GetString(textKey));
        }

        public void UpdateFirmwareUpgradeRequired(string bookmarkName, Side fittingSide, GenericPair<IStartFittingAid> startFittingAids)
        {
            // Only refreshes the two cached side fields; nothing is shown and nothing is returned.
            GetCriticalFirmwareUpdateSide(fittingSide, startFittingAids);
            GetFirmwareRequiredSide(fittingSide, startFittingAids);
        }

        public bool PromptToExitSession(GenericPair<IStartFittingAid> startFittingAids, string savePromptTextOverride)
        {
            // The prompt text override is set only around the ExitSession call and cleared right
            // after it.
            _CommUI.ExitingSessionPromptOverride = savePromptTextOverride;

            var newInstrumentInSession = false;
            // With an active session, any non-default side whose aid is not already in the fitting
            // marks the exit as bringing in a new instrument. With no active session the flag
            // stays false.
            if (_CommUI.IsSessionActive)
            {
                foreach (var side in startFittingAids.NonDefaultSide.GetSingleSideIterator())
                {
                    if (!startFittingAids.GetValue(side).IsAlreadyInFitting)
                    {
                        newInstrumentInSession = true;
                    }

                }
            }

            var didExit = _CommUI.ExitSession(false, newInstrumentInSession, true);
            _CommUI.ExitingSessionPromptOverride = null;

            return didExit;
        }

        public void TerminateFitting(Side side)
        {
            _WorkflowFittingServices.TerminateFitting(side, true);
        }

        public void UpdateCanStartFittingStatus(Side side)
        {
            BasicLogManager.GetLogger(typeof(CommunicationActivityAdapter)).Info("UpdateCanStartFittingStatus was called");
            // The UI is updated first, then the event lets a pending CanStartFitting wait re-check
            // this side.
            _CommUI.UpdateCanStartFittingStatus(side, _commMgr);
            if (CanStartFittingUpdated != null)
                CanStartFittingUpdated(side);
        }

        public bool CanStartFitting(Side fittingSide, GenericPair<IStartFittingAid> startFittingAids, FittingType type)
        {
            // Side.Undefined never starts. Sides with no aid, or whose aid is already in the
            // fitting but not connected, end the fitting at once. Otherwise readiness is checked;
            // if any side is not ready, wireless reads start and a wait dialog is shown until
            // status updates or a timeout settle each side. OnFittingStarted runs only when the
            // result is true.
            if (fittingSide == Side.Undefined)
            {
                return false;
            }

            BasicLogManager.GetLogger(typeof(CommunicationActivityAdapter)).Info("CanStartFitting is being checked for " + fittingSide + ".");
           _CommUI.IsShowingToastPopup = false;
            var canStartFitting = true;

            // Connection data for both sides is read once here and reused by the first checks; the
            // wait closures fetch fresh data instead.
            var connectionData = new GenericPair<IInstrumentConnectionData>(
                _WorkflowFittingServices.GetInstrumentConnectionData(Side.Left),
                _WorkflowFittingServices.GetInstrumentConnectionData(Side.Right));

            var failedSide = Side.Undefined;
            foreach (var side in fittingSide.GetSingleSideIterator())
            {
                // An aid that is already in the fitting counts as failed only while its side is
                // not connected.
                bool isFittingAidAlreadyInFitting = startFittingAids.GetValue(side) != null && startFittingAids.GetValue(side).IsAlreadyInFitting && !connectionData.GetValue(side).IsConnected;

                if (fittingSide.IsSideIncluded(side) &&
                   (startFittingAids.GetValue(side) == null ||
                    isFittingAidAlreadyInFitting))
                        failedSide = failedSide.AddSide(side);
            }

            // Past this point every side of fittingSide has a non-null aid, and the wireless read
            // loop below depends on that.
            if (failedSide != Side.Undefined)
            {
                TerminateFittingDueToIncompleteRead(failedSide, true);
                return false;
            }

            // Readiness test for one side. Without a fitting MDA a side is never ready. With a
            // formula conflict or a FitWithCurrentView fitting, only a complete read counts.
            // Otherwise the connection data's own CanStartFitting decides.
            Func<IInstrumentConnectionData, bool> aidIsReadyToBeFit = connData =>
            {
                // if for some reason we haven't been able to create a device
                // we don't want to be stuck trying to create the device forever
                if (connData.FittingMda == null)
                {
                    return false;
                }

                // we need IsReadComplete == true because we need to know if
                // FittingFormulaConflict exists
                if (_CommUI.FittingFormulaConflictExists(connData.FittingMda))
                {
                    return connData.IsReadComplete;
                }

                // fitting with the current view only needs the read to be complete
                if (type == FittingType.FitWithCurrentView)
                {
                    return connData.IsReadComplete;
                }

                return connData.CanStartFitting;
            };
            
            // All sides are checked, but one failing side is enough to enter the wait.
            foreach (var side in fittingSide.GetSingleSideIterator())
            {
                if (!aidIsReadyToBeFit(connectionData.GetValue(side)))
                {
                    canStartFitting = false;
                }
            }

            if (canStartFitting)
            {
                BasicLogManager.GetLogger(typeof(CommunicationActivityAdapter)).Info("CanStartFitting was already true.");
            }
            else
            {
                // Shared by the status handler and the timeout callback; each of them removes
                // sides from it as they become ready.
                var sideWaitingFor = fittingSide;

                // With a wireless programmer, discovery is stopped and a read is started for each
                // side using its aid's address and connection options.
                if (_WorkflowFittingServices.IsProgrammerWireless() )
                {
                    _WorkflowFittingServices.StopWirelessDiscovery();
                    foreach (var side in fittingSide.GetSingleSideIterator())
                    {
                        _WorkflowFittingServices.ReadWirelessInstrument(startFittingAids.GetValue(side).InstrumentAddress, side, 
                            startFittingAids.GetValue(side).MustConnectUnsecured,startFittingAids.GetValue(side).IsPublicAddress);
                    }
                }
                
                // Runs on each CanStartFittingUpdated event. A side that is now ready leaves the
                // waiting set, and the wait dialog is hidden once the set is empty.
                Action<Side> onStatusUpdatedAction = side =>
                {
                    BasicLogManager.GetLogger(typeof(CommunicationActivityAdapter))
                        .Info("" + side);

                    if (side != Side.Undefined && aidIsReadyToBeFit(_WorkflowFittingServices.GetInstrumentConnectionData(side)))
                    {
                        sideWaitingFor = sideWaitingFor.RemoveSide(side);
                    }

                    // When only one side is still awaited, it is checked again directly, because
                    // an update may arrive for the other side or for Side.Undefined.
                    if (sideWaitingFor.IsSingleSide() &&
                        aidIsReadyToBeFit(_WorkflowFittingServices.GetInstrumentConnectionData(sideWaitingFor)))
                    {
                        sideWaitingFor = Side.Undefined;
                    }

                    if (sideWaitingFor == Side.Undefined)
                        _CommUI.HideFittingWaitDialog();
                };
 
                // Fires once on a thread-pool thread and posts its work to the UI thread. Each
                // side still awaited gets one last readiness check; sides still not ready are
                // terminated with a dialog, otherwise the wait dialog is hidden.
                TimerCallback timeElapsedAction = c =>
                {
                    _BeginInvoke.BeginInvoke(new Action(() =>
                    {
                        BasicLogManager.GetLogger(typeof(CommunicationActivityAdapter))
                            .Info("CanStartFitting timeout event!");

                        // we were able to meet one of the sides readiness
                        // but the other is still having issues, let's only
                        // give the other one the boot
                        foreach (var side in sideWaitingFor.GetSingleSideIterator())
                        {
                            var connData = _WorkflowFittingServices.GetInstrumentConnectionData(side);
                            if (aidIsReadyToBeFit(connData))
                            {
                                sideWaitingFor = sideWaitingFor.RemoveSide(side);
                            }
                        }

                        if (sideWaitingFor == Side.Undefined)
                        {
                            _CommUI.HideFittingWaitDialog();
                        }
                        else
                        {
                            TerminateFittingDueToIncompleteRead(sideWaitingFor, true);
                        }
                    }));
                };

                // Kept in a local so the same delegate instance is added to the event and later
                // removed from it.
                CanStartFittingStatusUpdatedHandler onStatusUpdated = onStatusUpdatedAction.Invoke;

                try
                {
                    BasicLogManager.GetLogger(typeof(CommunicationActivityAdapter))
                        .Info("Attaching CanStartFittingUpdated event");
                    CanStartFittingUpdated += onStatusUpdated;

                    // Created fresh for this wait so duplicate terminate dialogs are suppressed
                    // per side only until the wait ends, when the field is reset to null.
                    _communicationErrorShownForSide = new Dictionary<Side, bool>();

                    // Example: a BLE dual programmer fitting Binaural waits 40 + 30 × 2 = 100
                    // seconds, so the timer is due after 100000 ms; any other programmer waits 40
                    // seconds.
                    var timeToWait = SECONDS_FOR_READY_TO_READ;

                    // Wait longer when discovery includes both BLE and Infrared targets because of writing to all targets
                    var programmerHandle = ProgrammerHandleParser.ParseHandle((_commMgr.ProgrammerHandle), false);
                    if (programmerHandle?.ProgrammerType == ProgrammerType.BLEDualProgrammer)
                    {
                        timeToWait += (30 * fittingSide.GetSingleSideIterator().Count());
                    }

                    // One-shot timer: the due time is in milliseconds and a period of -1 disables
                    // repeats. Disposing it when ShowFittingWaitDialog returns cancels a timeout
                    // that has not fired yet.
                    using (new System.Threading.Timer(timeElapsedAction, null, timeToWait * 1000, -1))
                    {
                        _CommUI.ShowFittingWaitDialog();
                    }

                    _communicationErrorShownForSide = null;

                    // sideWaitingFor is still Side.Undefined only if every side became ready. If the
                    // timeout terminated a side, it remains set here and the fitting does not
                    // start.
                    if (sideWaitingFor == Side.Undefined)
                    {
                        canStartFitting = true;
                    }
                }
                finally
                {
                    // Detached in finally, so an exception during the wait still leaves no handler
                    // on the event.
                    CanStartFittingUpdated -= onStatusUpdated;
                }
            }

            if (canStartFitting)
            {
                _CommUI.OnFittingStarted(startFittingAids, fittingSide);
            }

            return canStartFitting;
        }

        public bool StartNewFittingWithConnectedInstrument(Side side, FittingType fittingType)
        {
            // The connection data of the given side decides and performs the start.
            return _WorkflowFittingServices.GetInstrumentConnectionData(side)
                                          .StartNewFittingWithConnectedInstrument(fittingType);
        }

        private Side GetUnpairedCrosReceiverSide(Side fittingSide)
        {
            // Finds receiver sides that are not matched with a transmitter. For Binaural, a
            // transmitter on either side gives Side.Undefined; otherwise each receiver side is
            // collected, so two receivers give Binaural. For a single side, a receiver gives that
            // side unless its session instrument has NFMIWiCros. MDAs that are not IFittingMdaV6
            // are ignored.
            var rightConnectionData = _WorkflowFittingServices.GetInstrumentConnectionData(Side.Right);
            var leftConnectionData = _WorkflowFittingServices.GetInstrumentConnectionData(Side.Left);

            var rightInstrument = _WorkflowFittingServices.GetAudiologyInstrumentInSession(Side.Right);
            var leftInstrument = _WorkflowFittingServices.GetAudiologyInstrumentInSession(Side.Left);

            var rightFittingMda = rightConnectionData.FittingMda as IFittingMdaV6;
            var leftFittingMda = leftConnectionData.FittingMda as IFittingMdaV6;

            if (fittingSide == Side.Binaural)
            {
                var sh = new SideHelper();
                if (rightFittingMda != null)
                {
                    if (rightFittingMda.CrosBiCrosDeviceType == CrosBiCrosDeviceType.Receiver)
                    {
                        sh.Add(Side.Right);
                    }
                    else if (rightFittingMda.CrosBiCrosDeviceType == CrosBiCrosDeviceType.Transmitter)
                    {
                        return Side.Undefined;
                    }
                }

                if (leftFittingMda != null)
                {
                    if (leftFittingMda.CrosBiCrosDeviceType == CrosBiCrosDeviceType.Receiver)
                    {
                        sh.Add(Side.Left);
                    }
                    else if (leftFittingMda.CrosBiCrosDeviceType == CrosBiCrosDeviceType.Transmitter)
                    {
                        return Side.Undefined;
                    }

                }

                return sh.Side;
            }
            else if (fittingSide == Side.Right)
            {
                // Can't double fit with Mono XT if it is being sold
                if (rightInstrument != null && rightInstrument.Has(AudiologyFeature.NFMIWiCros))
                {
                    return Side.Undefined;
                }

                if (rightFittingMda != null && rightFittingMda.CrosBiCrosDeviceType == CrosBiCrosDeviceType.Receiver)
                {
                    return Side.Right;
                }
            }
            else if (fittingSide == Side.Left)
            {
                // Can't double fit with Mono XT if it is being sold
                if (leftInstrument != null && leftInstrument.Has(AudiologyFeature.NFMIWiCros))
                {
                    return Side.Undefined;
                }

                if (leftFittingMda != null && leftFittingMda.CrosBiCrosDeviceType == CrosBiCrosDeviceType.Receiver)
                {
                    return Side.Left;
                }
            }

            return Side.Undefined;
        }

        private bool IsTransmitterPairedToNonReceiver()
        {
            // True only when both sides have a V6 MDA and one is a Transmitter while the other is
            // HearingAidOnly. A receiver partner or an absent MDA gives false.
            var rightConnectionData = _WorkflowFittingServices.GetInstrumentConnectionData(Side.Right);
            var leftConnectionData = _WorkflowFittingServices.GetInstrumentConnectionData(Side.Left);

            var rightFittingMda = rightConnectionData.FittingMda as IFittingMdaV6;
            var leftFittingMda = leftConnectionData.FittingMda as IFittingMdaV6;

            if (rightFittingMda == null || leftFittingMda == null)
            {
                return false;
            }

            if (rightFittingMda.CrosBiCrosDeviceType == CrosBiCrosDeviceType.Transmitter && leftFittingMda.CrosBiCrosDeviceType == CrosBiCrosDeviceType.HearingAidOnly)
            {
                return true;
            }

            if (leftFittingMda.CrosBiCrosDeviceType == CrosBiCrosDeviceType.Transmitter && rightFittingMda.CrosBiCrosDeviceType == CrosBiCrosDeviceType.HearingAidOnly)
            {
                return true;
            }

            return false;
        }

        private E2EPairingResult DetermineE2EPairing(Side fittingSide)
        {
            // For Binaural, both sides must support wireless configuration. A side with a valid
            // paired address must point at the other side, and when both have one, each must point
            // at the other. Example: left valid and paired with right while right is invalid gives
            // LeftAndRightPairedTogether. Anything not classified returns NeitherPaired.
            if (fittingSide == Side.Binaural)
            {
                var leftConnectionData = _WorkflowFittingServices.GetInstrumentConnectionData(Side.Left);
                var rightConnectionData = _WorkflowFittingServices.GetInstrumentConnectionData(Side.Right);

                if (leftConnectionData.SupportsWirelessConfiguration && rightConnectionData.SupportsWirelessConfiguration)
                {
                    // neither are paired
                    if (!leftConnectionData.IsPairedInstrumentAddressValid && !rightConnectionData.IsPairedInstrumentAddressValid)
                    {
                        return E2EPairingResult.NeitherPaired;
                    }
                    else if (leftConnectionData.IsPairedInstrumentAddressValid && !rightConnectionData.IsPairedInstrumentAddressValid)
                    {
                        if (leftConnectionData.IsPairedWith(rightConnectionData))
                        {
                            return E2EPairingResult.LeftAndRightPairedTogether;
                        }

                        return E2EPairingResult.LeftPairedRightNotPaired;
                    }
                    else if (!leftConnectionData.IsPairedInstrumentAddressValid && rightConnectionData.IsPairedInstrumentAddressValid)
                    {
                        if (rightConnectionData.IsPairedWith(leftConnectionData))
                        {
                            return E2EPairingResult.LeftAndRightPairedTogether;
                        }

                        return E2EPairingResult.LeftNotPairedRightPaired;
                    }
                    else if (leftConnectionData.IsPairedInstrumentAddressValid && rightConnectionData.IsPairedInstrumentAddressValid)
                    {
                        if (leftConnectionData.IsPairedWith(rightConnectionData) && rightConnectionData.IsPairedWith(leftConnectionData))
                        {
                            return E2EPairingResult.LeftAndRightPairedTogether;
                        }

                        return E2EPairingResult.LeftAndRightPairedNotTogether;
                    }
                }
            }
            else
            {
                // For a single side, the result also records whether the open fitting session is
                // binaural; this only counts while a fitting session is open.
                bool isBinauralSession = false;
                if (_CommUI.IsInFittingSession)
                {
                    // Check if we are in a binaural session
                    isBinauralSession = (_CommUI.SupportedSide == Side.Binaural);
                }
               
                // Non-binaural
                IInstrumentConnectionData connectionData = _WorkflowFittingServices.GetInstrumentConnectionData(fittingSide);

                // A side without wireless configuration support falls through to NeitherPaired, as
                // do NFMI receivers and instruments that pass IsLivioLiteProductFamily.
                if (connectionData.SupportsWirelessConfiguration)
                {
                    // Can't pair if NFMI Receiver
                    if (_WorkflowFittingServices.GetAudiologyInstrumentInSession(fittingSide).IsNFMIReceiver())
                    {
                        return E2EPairingResult.NeitherPaired;
                    }

                    // Can't pair if it doesn't support bilateral pairing
                    if (_WorkflowFittingServices.GetAudiologyInstrumentInSession(fittingSide).Definition.AudiologyInstrumentConfig.ProductFamily.IsLivioLiteProductFamily())
                    {
                        return E2EPairingResult.NeitherPaired;
                    }
                    
                    if (connectionData.IsPairedInstrumentAddressValid)
                    {
                        if (!isBinauralSession)
                        {
                            return E2EPairingResult.MonaurallyPaired;
                        }
                        else
                        {
                            return E2EPairingResult.MonaurallyPairedBinauralSession;
                        }
                    }
                    else
                    {
                        if (!isBinauralSession)
                        {
                            return E2EPairingResult.MonaurallyNotPaired;
                        }
                        else
                        {
                            return E2EPairingResult.MonaurallyNotPairedBinauralSession;
                        }
                    }
                }
            }

            return E2EPairingResult.NeitherPaired;
        }

        public bool PromptToResolveWirelessPairingConflicts(string bookmarkName, Side fittingSide, bool addingNewInstrument)
        {
            var result = true;

            // Pairing is judged on the sides that hold session instruments, while the unpaired
            // CROS receiver is judged on fittingSide. LeftAndRightPairedTogether,
            // MonaurallyNotPaired and NeitherPaired need no prompt and return true; every other
            // result returns the user's answer.
            var e2ePairedResult = DetermineE2EPairing(GetFittingSideFromInstrumentInSession());
            Side unpairedCrosDevice = GetUnpairedCrosReceiverSide(fittingSide);
            switch (e2ePairedResult)
            {
                case E2EPairingResult.LeftPairedRightNotPaired:
                case E2EPairingResult.LeftNotPairedRightPaired:
                case E2EPairingResult.LeftAndRightPairedNotTogether:
                case E2EPairingResult.MonaurallyPaired:
                case E2EPairingResult.MonaurallyPairedBinauralSession:
                case E2EPairingResult.MonaurallyNotPairedBinauralSession:
                    result = _CommUI.PromptToResolveWirelessPairingConflicts(bookmarkName, e2ePairedResult, addingNewInstrument, fittingSide, unpairedCrosDevice);
                    break;
                case E2EPairingResult.NeitherPaired:
                    break;
            }

            return result;
        }

        public void UpdateWirelessPairingConflicts()
        {
            // Evaluated as Binaural, so only binaural results or NeitherPaired can come back.
            // Resolved states close the open conflict dialog, and remaining conflicts refresh it.
            var e2ePairedResult = DetermineE2EPairing(Side.Binaural);
            switch (e2ePairedResult)
            {
                case E2EPairingResult.NeitherPaired:                
                case E2EPairingResult.LeftAndRightPairedTogether:                    
                    _CommUI.ForceClosePairingConflictDialog();
                    break;
                case E2EPairingResult.LeftPairedRightNotPaired:
                case E2EPairingResult.LeftNotPairedRightPaired:
                case E2EPairingResult.LeftAndRightPairedNotTogether:
                   _CommUI.UpdateWirelessPairingConflictDialog(e2ePairedResult, false);
                    break;
            }            
        }

        private Side CheckIfNeedToClearPediatricGroup(Side fittingSide)
        {
            var sideNeedsTouchingMda = Side.Undefined;
            // Only while the default birthdate is in use: collects sides whose fitting MDA holds a
            // non-adult pediatric group. Otherwise the result is Side.Undefined.
            if (_CommUI.IsUsingDefaultBirthdate)
            {
                sideNeedsTouchingMda =
                    fittingSide.GetSingleSideIterator()
                    .Select(side => new { side, connectionData = _WorkflowFittingServices.GetInstrumentConnectionData(side) })
                    .Where(c => c.connectionData.FittingMda.PediatricGroup != PediatricGroup.Adult)
                    .Select(c => c.side)
                    .Aggregate(sideNeedsTouchingMda, (current, side) => current.AddSide(side)); 
            }

            return sideNeedsTouchingMda;
        }

        public NavigateViewType CheckForPediatricConflicts(Side fittingSide, NavigateViewType defaultViewType)
        {            
            // Declining to clear the pediatric group cancels navigation, and accepting sets Adult
            // on every session side. The office system's group is then written to every session
            // side further down, and that later value is the one left in place.
            var sideNeedsToBeChanged = CheckIfNeedToClearPediatricGroup(fittingSide);
            if (sideNeedsToBeChanged != Side.Undefined)
            {
                if (_CommUI.PromptToClearPediatricGroup(sideNeedsToBeChanged))
                {
                    SetInstrumentPediatricGroup(GetFittingSideFromInstrumentInSession(), PediatricGroup.Adult);
                }
                else
                {
                    return NavigateViewType.Cancel;
                }
            }

            var officeSystemGroup = _CommUI.OfficeSystemPediatricGroup;
            bool launchAutoPath = false;

            Side autoPathNeeded = Side.Undefined;
            // Only considered when the default view is not AutoPath. Sides that support pediatric
            // features and hold a non-adult group different from the office group trigger a prompt
            // offering AutoPath.
            if (defaultViewType != NavigateViewType.AutoPath)
            {
                 autoPathNeeded =
                            fittingSide.GetSingleSideIterator()
                            .Select(side => new { side, audiologyInstrument = _WorkflowFittingServices.GetAudiologyInstrumentInSession(side) })
                            .Where(c => c.audiologyInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.PediatricFeatures) &&
                                        ((IFittingMdaV1)c.audiologyInstrument.FittingMDA).PediatricGroup != officeSystemGroup &&
                                        ((IFittingMdaV1)c.audiologyInstrument.FittingMDA).PediatricGroup != PediatricGroup.Adult)
                            .Select(c => c.side)
                            .Aggregate(autoPathNeeded, (current, side) => current.AddSide(side));
                if (autoPathNeeded != Side.Undefined)
                {
                    launchAutoPath = _CommUI.PromptToLaunchAutoPathForNewPediatricGroup(officeSystemGroup);
                }
            }

            SetInstrumentPediatricGroup(GetFittingSideFromInstrumentInSession(), officeSystemGroup);
            // AutoPath, AutoPathInitial or an accepted prompt lead to AutoPath for an adult office
            // group and to AutoPathPediatric otherwise; any other case keeps defaultViewType.
            // Example: default view Default, prompt accepted, non-adult office group gives
            // AutoPathPediatric.
            return defaultViewType == NavigateViewType.AutoPath || defaultViewType == NavigateViewType.AutoPathInitial || launchAutoPath ? officeSystemGroup == PediatricGroup.Adult ? NavigateViewType.AutoPath : NavigateViewType.AutoPathPediatric : defaultViewType;
        }

        private void SetInstrumentPediatricGroup(Side fittingSide, PediatricGroup pediatricGroup)
        {
            foreach (var side in fittingSide.GetSingleSideIterator())
            {
                var connectionData = _WorkflowFittingServices.GetInstrumentConnectionData(side);
                connectionData.FittingMda.PediatricGroup = pediatricGroup;
            }
        }

        private void LogInstrumentAddresses()
        {
            // Debug logging only. For each side with an agent instrument it logs the identity
            // serial number and the connection-data address, using empty text for nulls. Any
            // exception is caught and replaced by one log line, so logging never stops
            // SetWirelessProperties.
            var logger = BasicLogManager.GetLogger(GetType());
            logger.Debug(string.Format(CultureInfo.InvariantCulture, "Fitting Instrument Addresses --- Start of Session"));

            try
            {
                var leftInstrument = _commMgr.Agent.GetInstrument(Side.Left);
                var rightInstrument = _commMgr.Agent.GetInstrument(Side.Right);

                if (leftInstrument != null)
                {
                    var mdaLeftSn = (leftInstrument?.AudiologyIdentity as IAudiologyIdentityMdaV1)?.SerialNumber ?? "";
                    var parameterLeftInstrmtAddress = _WorkflowFittingServices.GetInstrumentConnectionData(Side.Left)?.InstrumentAddress ?? "";
                    logger.Debug(string.Format(CultureInfo.InvariantCulture, "Left Instrument Address in MDA is {0}", mdaLeftSn));
                    logger.Debug(string.Format(CultureInfo.InvariantCulture, "Left Instrument Address parameter value is {0}", parameterLeftInstrmtAddress));
                }

                if (rightInstrument != null)
                {
                    var mdaRightSn = (rightInstrument?.AudiologyIdentity as IAudiologyIdentityMdaV1)?.SerialNumber ?? "";
                    var parameterRightInstrmtAddress = _WorkflowFittingServices.GetInstrumentConnectionData(Side.Right)?.InstrumentAddress ?? "";
                    logger.Debug(string.Format(CultureInfo.InvariantCulture, "Right Instrument Address in MDA is {0}", mdaRightSn));
                    logger.Debug(string.Format(CultureInfo.InvariantCulture, "Right Instrument Address parameter value is {0}", parameterRightInstrmtAddress));
                }
            }
            catch
            {
                logger.Debug(string.Format(CultureInfo.InvariantCulture, "Fitting Instrument Address cannot be logged"));
            }
        }

        public void SetWirelessProperties(Side fittingSide, GenericPair<IStartFittingAid> startFittingAids)
        {
            // Writes pairing addresses, auto-stream memory names and the patient name into the
            // instruments connected on the session sides. Pairing is touched only when both sides
            // are connected.
            LogInstrumentAddresses();

            IInstrumentConnectionData connectionData;

            var overrideNameConfigEntry = ConfigurationManager.AppSettings["OverrideWirelessPatientName"];
            var patientName = System.Environment.MachineName;
            // The machine name is used only when OverrideWirelessPatientName is "true" in any
            // letter case; otherwise the UI's patient name is used.
            if (String.IsNullOrEmpty(overrideNameConfigEntry) || overrideNameConfigEntry.ToLowerInvariant() != "true")
            {
                patientName = this._CommUI.PatientName;
            }

            // Trimmed and capped at 20 characters; for example, a 25-character name keeps its
            // first 20.
            patientName = patientName.Trim();
            patientName = patientName.Length > 20
                ? patientName.Substring(0, 20)
                : patientName;

            // Built from the session sides whose instrument is connected, so a session side
            // without a connected instrument is left out of every step below.
            var sideHelper = new SideHelper();
            foreach (var ai in 
                GetFittingSideFromInstrumentInSession().GetSingleSideIterator()
                                        .Select(_commMgr.GetAudiologyInstrumentConnected)
                                        .Where(instrument => instrument != null))
            {
                sideHelper.Add(ai.Side);
            }

            if (sideHelper.Side == Side.Binaural)
            {
                // Left is the first side and Right is the other; every address assignment below is
                // made crosswise between them.
                connectionData = _WorkflowFittingServices.GetInstrumentConnectionData(Side.Left);
                var otherSideConnectionData = _WorkflowFittingServices.GetInstrumentConnectionData(Side.Right);

                var isLivioLitePair = connectionData.AudiologyInstrument?.Definition.AudiologyInstrumentConfig.ProductFamily.IsLivioLiteProductFamily() == true || otherSideConnectionData.AudiologyInstrument?.Definition.AudiologyInstrumentConfig.ProductFamily.IsLivioLiteProductFamily() == true;
                // For such a pair, both paired addresses are invalidated and then each side's
                // paired address is set to the other side's instrument address. Both NFMI pair
                // addresses are invalidated afterwards.
                if (isLivioLitePair)
                {
                    connectionData.AudiologyInstrument.InvalidatePairAddress();
                    otherSideConnectionData.AudiologyInstrument.InvalidatePairAddress();
                    connectionData.PairedInstrumentAddress = otherSideConnectionData.InstrumentAddress;
                    otherSideConnectionData.PairedInstrumentAddress = connectionData.InstrumentAddress;
                    connectionData.AudiologyInstrument.InvalidateNFMIPairAddress();
                    otherSideConnectionData.AudiologyInstrument.InvalidateNFMIPairAddress();
                }

                if (connectionData.SupportsWirelessConfiguration && otherSideConnectionData.SupportsWirelessConfiguration && !isLivioLitePair)
                {
                    // NFMI CROS pairs get their NFMI addresses cross-assigned after the regular
                    // pair addresses are invalidated. All other pairs get E2E and paired addresses
                    // cross-assigned.
                    if (connectionData.AudiologyInstrument.IsNFMICrosDevice() ||
                        otherSideConnectionData.AudiologyInstrument.IsNFMICrosDevice())
                    {
                        connectionData.AudiologyInstrument.InvalidatePairAddress();
                        otherSideConnectionData.AudiologyInstrument.InvalidatePairAddress();
                        connectionData.AudiologyInstrument.PairedNFMIInstrumentAddress = otherSideConnectionData.AudiologyInstrument.NFMIInstrumentAddress;
                        otherSideConnectionData.AudiologyInstrument.PairedNFMIInstrumentAddress = connectionData.AudiologyInstrument.NFMIInstrumentAddress;
                    }
                    else
                    {
                        connectionData.E2EPairedAddress = otherSideConnectionData.InstrumentAddress;
                        connectionData.PairedInstrumentAddress = otherSideConnectionData.InstrumentAddress;

                        otherSideConnectionData.E2EPairedAddress = connectionData.InstrumentAddress;
                        otherSideConnectionData.PairedInstrumentAddress = connectionData.InstrumentAddress;

                        // Bluetooth pairing info is set on both sides when either side qualifies.
                        // Each side receives the other side's discovery connection address and
                        // serial number; an absent aid or discovery info gives an empty address.
                        if (ShouldSetBluetoothPairingInfo(connectionData) || ShouldSetBluetoothPairingInfo(otherSideConnectionData))
                        {
                            var rightConnectionAddress = startFittingAids.GetValue(Side.Right)?.WirelessAidDiscoveryInfo?.ConnectionAddress ?? "";
                            var leftConnectionAddress = startFittingAids.GetValue(Side.Left)?.WirelessAidDiscoveryInfo?.ConnectionAddress ?? "";
                            connectionData.SetBluetoothPairingInfo(rightConnectionAddress, otherSideConnectionData.SerialNumber);
                            otherSideConnectionData.SetBluetoothPairingInfo(leftConnectionAddress, connectionData.SerialNumber);
                        }
                    }
                }
            }

            // Each connected instrument of a 2.4 GHz wireless family that has the iOSAutoStream
            // feature gets its auto-stream memory name set.
            foreach (var instrument in sideHelper.SingleSideIterator.Select(_commMgr.GetAudiologyInstrumentConnected))
            {
                var productConfig = instrument.Definition.AudiologyInstrumentConfig;
                if (productConfig.ProductFamily.Is2_4GhzWirelessProductFamily() && instrument.Has(AudiologyFeature.iOSAutoStream))
                {
                    instrument.SetiOSAutoStreamMemoryName();
                }
            }

            // An absent DoNotChangeUserControlPromptFlag setting counts as false, so the patient
            // name is written unless the setting is true.
            var onlyClearCustomNameInHats = SDKAppSettings.GetAppSettingBool("DoNotChangeUserControlPromptFlag") ?? false;
            if (!onlyClearCustomNameInHats)
            {
                foreach (var instrument in sideHelper.SingleSideIterator.Select(_commMgr.GetAudiologyInstrumentConnected))
                {
                    instrument.PatientName = patientName;
                }
            }
        }

        private bool ShouldSetBluetoothPairingInfo(IInstrumentConnectionData connectionData)
        {
            // True when the instrument passes IsHopperOrNewer or its product family passes
            // IsRomeOrNewer2_4GHZ.
            return connectionData.AudiologyInstrument.IsHopperOrNewer() ||
                   connectionData.AudiologyInstrument.Definition.AudiologyInstrumentConfig.ProductFamily.IsRomeOrNewer2_4GHZ();
        }

        public object CheckForAudiogramConflict(Side fittingSide, FittingType type, bool addingNewInstrument, object selectedSession, object rightSessionInstrument, object leftSessionInstrument)
        {
            // Builds the fitting condition used to create controllers, then prepares each fitted
            // instrument. A nested call or a WorkflowCancelException returns a new placeholder
            // object, while a StartFittingCancelException returns null, so callers can tell these
            // outcomes apart from a real condition.
            object conditionToUse = null;

            try
            {
                // To Protect from CheckAudiogramConflict being called when its already in it - previously when Initiating a wireless fit, when a second Open assigned menu was called from a static .
                if (_IsCheckingAudiogramConflict)
                {
                    return new object();
                }

                // SwapFitWithLiveFitting always skips the audiogram conflict.
                // SwapFitWithoutLiveFitting skips it only inside a fitting session when any fitted
                // side's instrument source is live.
                bool skipAudiogramConflict = false;
                if (type == FittingType.SwapFitWithoutLiveFitting)
                {
                    if (_CommUI.IsInFittingSession)
                    {
                        skipAudiogramConflict = fittingSide.GetSingleSideIterator().Any(
                            singleSide => _CommUI.IsFittingInstrumentSourceLive(singleSide));
                    }
                }
                else if (type == FittingType.SwapFitWithLiveFitting)
                {
                    skipAudiogramConflict = true;
                }

                _IsCheckingAudiogramConflict = true;

                // The composer is fetched once and shared by every condition built in this call.
                var audiogramComposer = _WorkflowFittingServices.GetAudiogramComposer(addingNewInstrument);

                // Adding an instrument builds one condition for fittingSide, creates controllers
                // with it, and returns without the per-side work below.
                if (addingNewInstrument)
                {
                    conditionToUse = CreateNewFittingCondition(_WorkflowFittingServices.GetAudiologyInstrumentInSession(fittingSide), fittingSide, type, (IActionViewModel)selectedSession, (IAudiologyInstrument)rightSessionInstrument, (IAudiologyInstrument)leftSessionInstrument, true, skipAudiogramConflict, audiogramComposer);
                    _WorkflowFittingServices.CreateControllers(fittingSide, type, true, conditionToUse);
                    return conditionToUse;
                }

                // In HAT with FitWithCurrentView, HAT is switched on before the conditions are
                // built and switched off again after the controllers exist.
                if (type == FittingType.FitWithCurrentView && _WorkflowFittingServices.IsInHAT)
                {
                    _WorkflowFittingServices.ChangeHAT(true);
                }

                object rightInstrFittingCondition = null;
                object leftInstrFittingCondition = null;

                Side instrInFittingTestedSoFar = Side.Undefined;
                // Visits each session side once and re-reads the session side on every pass.
                // Example: Binaural is reduced to Right first, then the remainder Left is visited,
                // and the loop stops once the tested set equals the session side.
                while (GetFittingSideFromInstrumentInSession() != Side.Undefined && instrInFittingTestedSoFar != GetFittingSideFromInstrumentInSession())
                {
                    var current = GetFittingSideFromInstrumentInSession().RemoveSide(instrInFittingTestedSoFar);
                    if (current == Side.Binaural)
                    {
                        current = Side.Right;
                    }

                    var audiologyInstrument = _WorkflowFittingServices.GetAudiologyInstrumentInSession(current);
                    if (current == Side.Right)
                    {
                        rightInstrFittingCondition = CreateNewFittingCondition(audiologyInstrument, current, type, (IActionViewModel)selectedSession, (IAudiologyInstrument)rightSessionInstrument, (IAudiologyInstrument)leftSessionInstrument, false, skipAudiogramConflict, audiogramComposer);
                    }
                    
                    if (current == Side.Left)
                    {
                        leftInstrFittingCondition = CreateNewFittingCondition(audiologyInstrument, current, type, (IActionViewModel)selectedSession, (IAudiologyInstrument)rightSessionInstrument, (IAudiologyInstrument)leftSessionInstrument, false, skipAudiogramConflict, audiogramComposer);
                    }

                    instrInFittingTestedSoFar = instrInFittingTestedSoFar.AddSide(current);
                }
                
                // Either side's condition may be null when that side has no session instrument.
                conditionToUse = _WorkflowFittingServices.CreateBinauralFittingCondition(rightInstrFittingCondition, leftInstrFittingCondition);

                try
                {
                    _WorkflowFittingServices.CreateControllers(fittingSide, type, false, conditionToUse);
                }
                catch (AudiologyException)
                {
                    // An AudiologyException from controller creation is shown as a bad device and
                    // turned into StartFittingCancelException, which the outer catch converts to a
                    // null result.
                    _CommUI.ShowUnableToStartFittingDueToBadDevice(Side.Undefined);

                    throw new StartFittingCancelException();
                }

                //if in HAT we have to wait until we've turned HAT off to reselect the device if GUID is needed
                if (type == FittingType.FitWithCurrentView && _WorkflowFittingServices.IsInHAT)
                {
                    //  Check that both connected targets are updated
                    CheckIfReadyHAT();
                    // HAT is turned off only after CheckIfReadyHAT has attached its handler and,
                    // if not yet ready, shown its wait dialog.
                    _WorkflowFittingServices.ChangeHAT(false);
                }

                // Transmitter sides are skipped. RLFitting instruments get their volume-control
                // composite functions updated, as binaural only when fittingSide is Binaural.
                foreach (var side in fittingSide.GetSingleSideIterator())
                {
                    IAudiologyInstrument audiologyInstrument = _WorkflowFittingServices.GetAudiologyInstrumentInSession(side);
                    if (audiologyInstrument != null && !audiologyInstrument.IsNFMITransmitter())
                    {
                        if (audiologyInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.RLFitting))
                        {
                            E2ESynchronizer.UpdateVolumeControlCompositeUserControlFunctions(audiologyInstrument, fittingSide == Side.Binaural);
                        }

                        // The flag is true only for the duration of the vent initialization call
                        // and is reset right after it.
                        audiologyInstrument.Model.IsModelingInitializedFromAudiogramResolution = true;
                        audiologyInstrument?.Model.InitializeModelingVentDueToAudiogramResolution(null);
                        audiologyInstrument.Model.IsModelingInitializedFromAudiogramResolution = false;
                    }
                }

                foreach (var side in fittingSide.GetSingleSideIterator())
                {
                    IAudiologyInstrument audiologyInstrument = _CommUI.GetHostInstrument(side);
                    //  Check NFMI Trannsmitters as they do not AudiologyFeature.ResistiveID
                    if (audiologyInstrument != null && !audiologyInstrument.IsNFMITransmitter())
                    {
                        if (audiologyInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.ResistiveID))
                        {
                            try
                            {
                                // ResistiveID receivers have their results read and, when present,
                                // passed to the UI; other receiver types start the receiver ID
                                // process instead. Any exception here is caught and ignored, so
                                // the catalog step still runs.
                                var receiverIDType = _commMgr.Agent.GetReceieverIDType(side);
                                if (receiverIDType == ReceiverIDType.ResistiveID)
                                {
                                    var results = _commMgr.Agent.GetResistiveIDResults(side, ReceiverIDCatalog.Default, true);
                                    if (results != null)
                                    {
                                        // We don't want the threading to happen in the model thread.
                                        // We need to verify we are running in UI location before  calling this function
                                        _CommUI.CheckReceiverID(side, results);
                                    }
                                }
                                else
                                {
                                    _commMgr.Agent.StartReceiverIDProcess(side);
                                }
                            }
                            catch { }

                        }
                    }

                    if (audiologyInstrument != null && !audiologyInstrument.IsNFMITransmitter())
                    {
                        // Instruments at firmware HAROW or later record the catalog ID for the
                        // current target audience as their last catalog read.
                        if (audiologyInstrument.Definition.AudiologyInstrumentConfig.Firmware.IsGreaterThanOrEqualTo(Firmware.HAROW))
                        {
                            //Moved offline of UpdateDatabaseAfterDownload because UI wasn't updated at that point.
                            IFittingMdaV6 fittingMDAV6 = (IFittingMdaV6)audiologyInstrument.FittingMDA;
                            fittingMDAV6.LastCatalogRead = (Catalog)UserPreferencesManagerProxy.TargetAudienceLocalePrefs.GetCatalogID(TranslationManager.TargetAudience);
                        }
                    }
                }

                return conditionToUse;
            }
            catch (WorkflowCancelException)
            {
                return new object();
            }
            catch (StartFittingCancelException)
            {
                return null;
            }
            finally
            {
                // Cleared on every exit path, including the cancellation catches.
                _IsCheckingAudiogramConflict = false;
            }
        }

        public void CheckForInvalidAudiogram()
        {
            // Skipped when estimated audiogram data is in use. For each session side, a non-adult
            // MDA whose auto fit has not run first gets the default fitting formula. Every side
            // except CROS transmitters is then validated, and one invalid side is enough for a
            // single alert.
            if (_WorkflowFittingServices.GetIsUsingEstimatedAudiogramData())
            {
                return;
            }

            var atLeastOneSideInvalid = false;
            var side = GetFittingSideFromInstrumentInSession();
            foreach (var singleSide in side.GetSingleSideIterator())
            {
                var instrument = _WorkflowFittingServices.GetAudiologyInstrumentInSession(singleSide);

                var mda = instrument.FittingMDA as IFittingMdaV1;

                if (mda.PediatricGroup != PediatricGroup.Adult && !mda.AutoFitHasRun)
                {
                    mda.FittingFormula = _WorkflowFittingServices.GetDefaultFittingFormula(); 
                }

                var fittingFormula = mda.FittingFormula;
                
                // can't resolve invalid audiogram for CROS transmitter
                if (instrument.CrosBiCrosDeviceType != CrosBiCrosDeviceType.Transmitter)
                {
                    atLeastOneSideInvalid |= !mda.GetAudiogramCopy(false).Valid(singleSide, fittingFormula);
                }
            }

            if (atLeastOneSideInvalid)
            {
                this._CommUI.AlertToInvalidAudiogram();
            }
        }

        private void CheckIfReadyHAT()
        {
            // check if binaural instrument is ready
            _ReadCompleteChanged = (c, e) =>
            {
                if (!IsReadyToCheckHAT)
                    RefreshIsReadyToCheckHAT();
            };

            _WorkflowFittingServices.AttachReadCompleteChangedForSide(_ReadCompleteChanged, Side.Right);
            _WorkflowFittingServices.AttachReadCompleteChangedForSide(_ReadCompleteChanged, Side.Left);
            RefreshIsReadyToCheckHAT();

            if (!IsReadyToCheckHAT)
            {
                _CommUI.ShowInHATWaitDialog();
            }
        }

        public bool IsReadyToCheckHAT
        {
            get
            {
                return _IsReadyToCheckHAT;   
            }
            // Setting true detaches the HAT handler from both sides and hides the HAT wait dialog;
            // setting false only stores the value.
            set
            {
                _IsReadyToCheckHAT = value;

                if (value)
                {
                    _WorkflowFittingServices.DetachReadCompleteChangedForSide(_ReadCompleteChanged, Side.Right);
                    _WorkflowFittingServices.DetachReadCompleteChangedForSide(_ReadCompleteChanged, Side.Left);
                    _CommUI.HideInHATWaitDialog();
                }
            }
        }

        private void RefreshIsReadyToCheckHAT()
        {
            // Checks HAT readiness for the session sides and only ever sets the flag to true.
            if (_WorkflowFittingServices.AreInstrumentsReadyHAT(GetFittingSideFromInstrumentInSession()))
            {
                IsReadyToCheckHAT = true;
            }
        }

        private object CreateNewFittingCondition(IAudiologyInstrument ai, Side side, FittingType type, IActionViewModel selectedSession, IAudiologyInstrument rightSessionInstrument, IAudiologyInstrument leftSessionInstrument, bool addingNewInstrument, bool skipAudiogramConflict, object objComposer)
        {
            // Reset before choosing a factory so a session-connect wait starts from not ready.
            // Session connect waits for the instrument only when the selected session has an
            // office fitting for this side; without one, a new live condition is built from that
            // null office fitting. Types not listed build a new live condition from the selected
            // session.
            IsInstrumentReady = false;
            switch (type)
            {
                case FittingType.SessionConnect:
                case FittingType.SessionConnectWithOpenSession:
                    var sessionOfficeFitting = _WorkflowFittingServices.GetSelectedSessionOfficeFitting(selectedSession.OfficeSystemObject, side);
                    if (sessionOfficeFitting != null)
                    {
                        this.CheckIfInstrumentIsReady(side, ai, "CreateFittingConditionWaitDialogName");
                        return _WorkflowFittingServices.CreateLiveFittingWithCompatibleSessionCondition(sessionOfficeFitting, objComposer, ai, type, side, addingNewInstrument, skipAudiogramConflict, _CommUI.IsInFittingSession);
                    }

                    return _WorkflowFittingServices.CreateNewLiveFittingCondition(sessionOfficeFitting, objComposer, ai, type, side, addingNewInstrument, skipAudiogramConflict, _CommUI.IsInFittingSession);
                case FittingType.FitWithCurrentView:
                    return _WorkflowFittingServices.CreateFitWithCurrentViewFittingCondition(selectedSession, ai, type, side, addingNewInstrument, skipAudiogramConflict, _CommUI.IsInFittingSession);
                case FittingType.SwapFitWithoutLiveFitting:
                case FittingType.SwapFitWithLiveFitting:
                    return _WorkflowFittingServices.CreateSwapFitFittingCondition(selectedSession, objComposer, ai, type,
                                                                                  side, addingNewInstrument,
                                                                                  skipAudiogramConflict,
                                                                                  _CommUI.IsInFittingSession,
                                                                                  rightSessionInstrument,
                                                                                  leftSessionInstrument);
                case FittingType.UpgradeFirmware:
                    return
                        _WorkflowFittingServices.CreatePerformanceUpdateFittingCondition(selectedSession, objComposer, ai, type,
                                                                                         side, addingNewInstrument,
                                                                                         skipAudiogramConflict,
                                                                                         _CommUI.IsInFittingSession);
                default:
                    return _WorkflowFittingServices.CreateNewLiveFittingCondition(selectedSession, objComposer, ai, type, side, addingNewInstrument, skipAudiogramConflict, _CommUI.IsInFittingSession);
            }
        }

        
        private void CheckIfInstrumentIsReady(Side side, IAudiologyInstrument ai, string callingType)
        {
            // Same steps as the other waits, for one side. The callingType string picks which wait
            // dialog to show and later hide; an unknown string shows no dialog but still attaches
            // the handler.
            _ReadCompleteStateChanged = (c, e) =>
            {
                if (!IsInstrumentReady)
                {
                    RefreshIsInstrumentReady(side, ai, callingType);
                }
            };

            _WorkflowFittingServices.AttachReadCompleteStateChangedForSide(_ReadCompleteStateChanged, side);
            RefreshIsInstrumentReady(side, ai, callingType);

            if (!IsInstrumentReady)
            {
                switch (callingType)
                {
                    case "CreateFittingConditionWaitDialogName":
                        _CommUI.ShowCreateFittingConditionWaitDialog();
                        break;
                    case "ExitTestModeWaitDialogName":
                        _CommUI.ShowExitTestModeWaitDialog();
                        break;
                }                
            }
        }

        /// <summary>
        /// Plain flag shared by every CheckIfInstrumentIsReady wait. Only RefreshIsInstrumentReady
        /// sets it true, and callers reset it before waiting.
        /// </summary>
        public bool IsInstrumentReady
        {
            get; set;
        }

        private void RefreshIsInstrumentReady(Side side, IAudiologyInstrument ai, string callingType)
        {
            // When the side is ready, sets the flag, hides the dialog matching callingType, and
            // detaches the handler currently held in the shared field.
            if (_WorkflowFittingServices.IsInstrumentReady(side, ai))
            {
                IsInstrumentReady = true;
                switch (callingType)
                {
                    case "CreateFittingConditionWaitDialogName":
                        _CommUI.HideCreateFittingConditionWaitDialog();
                        break;
                    case "ExitTestModeWaitDialogName":
                        _CommUI.HideExitTestModeWaitDialog();
                        break;
                }
                
                _WorkflowFittingServices.DetachReadCompleteStateChangedForSide(_ReadCompleteStateChanged, side);
            }
        }

        public void CreateControllers(Side fittingSide, FittingType type, bool addingNewInstrument, object objFittingCondition)
        {
            _WorkflowFittingServices.CreateControllers(fittingSide, type, addingNewInstrument, objFittingCondition);
        }

        #endregion

        #region NavigationViewTypes Members
        public NavigateViewType SetToShipSettings(Side fittingSide)
        {
            // Opens the ship-settings view and returns the view the UI reports back; fittingSide
            // is not used.
            _CommUI.NavigateToFitting(NavigateViewType.SetToShipSettings);

            return _CommUI.GetReturnNavigateViewType();
        }

        public NavigateViewType CheckForReceiverChange(Side fittingSide, NavigateViewType viewType)
        {
            // The SupportReceiverChange theme string set to "false" in any case skips the check;
            // an absent string does not.
            if (StringThemeManager.GetString(ThemeString.SupportReceiverChange) != null && StringThemeManager.GetString(ThemeString.SupportReceiverChange).ToLower(CultureInfo.InvariantCulture) == "false")
            {
                return viewType;
            }

            // Check Receiver Change Prompt Occurred
            var sideNeedsReceiverChange = Side.Undefined;

            var needsReceiverChangeView = false;

            var instrumentIsReceiverIDCapable = false;

            // Accumulated across sides before it is used, so once one side reports a change in
            // progress, every later side counts as needing the prompt.
            var receiverChangeIsInProgress = false;
            foreach (var side in fittingSide.GetSingleSideIterator())
            {
                var audiologyInstrument = _CommUI.GetHostInstrument(side);
                if (audiologyInstrument != null)
                {
                    var fmda = (IFittingMdaV1)audiologyInstrument.FittingMDA;
                    receiverChangeIsInProgress |= fmda.ReceiverChangeInProgress;

                    var needsRecieverChangePrompt = !fmda.ReceiverChangePromptOccurred || receiverChangeIsInProgress;
                    // A side can be flagged in two independent ways: CROS-receiver screening, or a
                    // HAT100 shell with ResistiveID while no CROS-driven start is in progress. A
                    // transmitter on a flagged side marks the fitting as receiver-ID capable, and
                    // the HAT100 path also clears AutoFitHasRun.
                    if (audiologyInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.ScreenForCROSReceiver))
                    {
                        if (needsRecieverChangePrompt)
                        {
                            sideNeedsReceiverChange = sideNeedsReceiverChange.AddSide(side);   
                            if (audiologyInstrument.CrosBiCrosDeviceType == CrosBiCrosDeviceType.Transmitter)
                            {
                                instrumentIsReceiverIDCapable = true;
                            }

                            // Screening without ResistiveID calls for the receiver change view
                            // rather than acoustic options.
                            if (!audiologyInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.ResistiveID))
                            {
                                needsReceiverChangeView = true;
                            }
                        }
                    }

                    var productConfig = audiologyInstrument.Definition.AudiologyInstrumentConfig;
                    if (productConfig.ShellCode == ShellCode.HAT100 &&
                        needsRecieverChangePrompt && !_CommUI.StartFittingIsInProgressDueToCrosChanges
                        && audiologyInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.ResistiveID) )
                    {
                        sideNeedsReceiverChange = sideNeedsReceiverChange.AddSide(side);
                        if (audiologyInstrument.CrosBiCrosDeviceType == CrosBiCrosDeviceType.Transmitter)
                        {
                            instrumentIsReceiverIDCapable = true;
                        }

                        IFittingMdaV1 mda = _CommUI.GetHostInstrument(side).FittingMDA as IFittingMdaV1;
                        if (mda != null) { mda.AutoFitHasRun = false; }
                               
                    }
                }
            }

            var returnView = viewType;
            if (sideNeedsReceiverChange != Side.Undefined)
            {
                // Navigation happens when no flagged side is a transmitter or when both sides are
                // flagged. Example: only Right flagged and Right is a transmitter keeps viewType
                // unchanged.
                if (!instrumentIsReceiverIDCapable || sideNeedsReceiverChange == Side.Binaural)
                {
                    // The receiver change view is used when needed, otherwise acoustic options.
                    // Each has an initial variant and an incomplete-change variant, chosen by
                    // receiverChangeIsInProgress.
                    if (needsReceiverChangeView)
                    {
                        if (receiverChangeIsInProgress)
                        {
                            _CommUI.NavigateToFitting(NavigateViewType.ReceiverChangeDueToIncompleteReceiverChange);
                        }
                        else
                        {
                            _CommUI.NavigateToFitting(NavigateViewType.ReceiverChangeInitial);
                        }
                    }
                    else if (receiverChangeIsInProgress)
                    {
                        _CommUI.NavigateToFitting(NavigateViewType.AcousticOptionsDueToIncompleteReceiverChange);
                    }
                    else
                    {
                        _CommUI.NavigateToFitting(NavigateViewType.AcousticOptionsInitial);
                    }

                    returnView = _CommUI.GetReturnNavigateViewType();
                }
            }

            return returnView;
        }

        public NavigateViewType CheckForInitialExperienceManager(Side fittingSide, NavigateViewType viewType)
        {
            // A side is considered only with an instrument, a fitting MDA and an identity MDA, and
            // without ChangedByBestFitPro set. If no side needs the experience manager, viewType
            // comes back untouched.
            bool sideNeeds = false;

            // Initial Experience Manager should show if any of the sides needs it
            foreach (Side side in fittingSide.GetSingleSideIterator())
            {
                IAudiologyInstrument audiologyInstrument = _CommUI.GetHostInstrument(side);
                IFittingMdaV1 mda = (IFittingMdaV1)audiologyInstrument?.FittingMDA;
                IAudiologyIdentityMdaV1 identity = (IAudiologyIdentityMdaV1)audiologyInstrument?.IdentityMDA;

                if (audiologyInstrument != null && 
                    mda != null && 
                    identity != null && 
                    !mda.ChangedByBestFitPro)
                {
                    // hasTinnitus ends up true only when the instrument has the Tinnitus feature
                    // and AlwaysShowInitialExperienceManagerDialog is exactly "true".
                    bool hasTinnitus = audiologyInstrument.Has(AudiologyFeature.Tinnitus);

                    // tinnitus specific override for testing
                    if (hasTinnitus && SDKAppSettings.GetAppSettingFromAnywhere("AlwaysShowInitialExperienceManagerDialog") == "true")
                    {
                        hasTinnitus = true;
                    }
                    else
                    {
                        hasTinnitus = false;
                    }

                    // This path needs a valid audiogram copy, a non-transmitter, an adult group,
                    // the Tinnitus feature and the MDA's ShouldShowExperienceManagerDialog flag.
                    bool sideNeedsNormals = mda.GetAudiogramCopy(true).Valid(side, mda.FittingFormula) &&
                    audiologyInstrument.CrosBiCrosDeviceType != CrosBiCrosDeviceType.Transmitter &&
                    mda.PediatricGroup == PediatricGroup.Adult &&
                    audiologyInstrument.Has(AudiologyFeature.Tinnitus) && 
                    mda.ShouldShowExperienceManagerDialog;

                    if (sideNeedsNormals || hasTinnitus)
                    {
                        sideNeeds = true;
                    }
                }
            }

            if (!sideNeeds)
            {
                return viewType;
            }

            // Marked as seen, and the memory reads are awaited before navigating; the returned
            // view is whatever the UI reports afterwards.
            _CommUI.HasSeenExperienceManagerDialog = true;

            this.IsReadyToCheck = false;
            this.WaitUntilNecessaryMemoryContentsHaveBeenRead("CommBusyWaitDialogName");

            // Add EM Workflow
            _CommUI.NavigateToFitting(NavigateViewType.InitialExperienceManager);

            // we are back, so get outa dodge
            return _CommUI.GetReturnNavigateViewType();
        }

        public void CheckForResolveDifferences(Side fittingSide)
        {
            IsReadyToCheck = false;
            // Works only when both sides have session instruments. A CROS transmitter paired with
            // a hearing-aid-only partner is left alone.
            if (GetFittingSideFromInstrumentInSession() == Side.Binaural)
            {
                var rightInstrument = _CommUI.GetHostInstrument(Side.Right);
                var leftInstrument = _CommUI.GetHostInstrument(Side.Left);

                // Unable to resolve usercontrol differences when a cros transmitter is paired to a non-cros aid.
                if ((rightInstrument.CrosBiCrosDeviceType == CrosBiCrosDeviceType.Transmitter && leftInstrument.CrosBiCrosDeviceType == CrosBiCrosDeviceType.HearingAidOnly) ||
                   (leftInstrument.CrosBiCrosDeviceType == CrosBiCrosDeviceType.Transmitter && rightInstrument.CrosBiCrosDeviceType == CrosBiCrosDeviceType.HearingAidOnly))
                {
                    return;
                }

                bool rightNeedsUCShown = NeedsToShowUserControlSettings(rightInstrument);
                bool leftNeedsUCShown = NeedsToShowUserControlSettings(leftInstrument);

                IAudiologyInstrument nonNullRightInstrument = rightInstrument;

                IAudiologyInstrument nonNullLeftInstrument = leftInstrument;

                bool rightIsValidWireless = IsValidWireless(nonNullRightInstrument);

                bool leftIsValidWireless = IsValidWireless(nonNullLeftInstrument);

                // Acts only when exactly one side still needs the user control prompt.
                // ResolveDifferences is called with the needing side second, and that side's
                // prompt flag is then set. If both or neither need it, nothing changes.
                if (leftIsValidWireless && rightIsValidWireless)
                {
                    if (rightNeedsUCShown && !leftNeedsUCShown)
                    {
                        this.WaitUntilNecessaryMemoryContentsHaveBeenRead("CheckE2EConflictsWaitDialogName");
                        E2ESynchronizer.ResolveDifferences(nonNullLeftInstrument, nonNullRightInstrument);
                        ((IFittingMdaV1) rightInstrument.FittingMDA).TouchMemoryAndVolumeControlConfigurationPromptOccurred =
                            true;
                    }
                    if (leftNeedsUCShown && !rightNeedsUCShown)
                    {
                        this.WaitUntilNecessaryMemoryContentsHaveBeenRead("CheckE2EConflictsWaitDialogName");
                        E2ESynchronizer.ResolveDifferences(nonNullRightInstrument, nonNullLeftInstrument);
                        ((IFittingMdaV1) leftInstrument.FittingMDA).TouchMemoryAndVolumeControlConfigurationPromptOccurred =
                            true;
                    }
                }
            }
        }

        private bool NeedsToShowUserControlSettings(IAudiologyInstrument audiologyInstrument)
        {
            PediatricGroup officeSystemPedGroup = _CommUI.OfficeSystemPediatricGroup;

            // True only with an adult office group and a non-null instrument that supports
            // UserControlDialog and has no earlier prompt recorded in its MDA.
            return officeSystemPedGroup == PediatricGroup.Adult && audiologyInstrument != null &&
                   audiologyInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.UserControlDialog) &&
                   !((IFittingMdaV1) audiologyInstrument.FittingMDA).TouchMemoryAndVolumeControlConfigurationPromptOccurred;
        }

        private void WaitUntilNecessaryMemoryContentsHaveBeenRead(string dialogToShow)
        {
            // Attaches the shared handler to each side that has a host instrument, checks once,
            // and shows the dialog named by dialogToShow if the instruments are not yet ready.
            // Callers reset IsReadyToCheck to false first, so the setter's detach runs when
            // readiness arrives.
            _ReadCompleteStateChanged = (c, e) =>
            {
                if (!IsReadyToCheck)
                    RefreshIsReadyToCheck();
            };

            foreach (var side in SideHelper.GenericBinauralSingleSideIterator)
            {
                if (_CommUI.GetHostInstrument(side) != null)
                {
                    _WorkflowFittingServices.AttachReadCompleteStateChangedForSide(_ReadCompleteStateChanged, side);
                }
            }

            RefreshIsReadyToCheck();

            if (!IsReadyToCheck)
            {
                switch (dialogToShow)
                {
                    case "CheckE2EConflictsWaitDialogName":
                        _CommUI.ShowCheckE2EConflictsWaitDialog();
                        break;
                    case "CommBusyWaitDialogName":
                        _CommUI.ShowFittingWaitDialog();
                        break;
                }
            }
        }

        public bool IsReadyToCheck
        {
            get
            {
                return _IsReadyToCheck;
            }
            set
            {
                // Setting true detaches the shared handler from the sides that have a host
                // instrument at that moment and hides both wait dialogs this property covers.
                _IsReadyToCheck = value;

                if (value)
                {
                    foreach (var side in SideHelper.GenericBinauralSingleSideIterator)
                    {
                        if (_CommUI.GetHostInstrument(side) != null)
                        {
                            _WorkflowFittingServices.DetachReadCompleteStateChangedForSide(_ReadCompleteStateChanged, side);
                        }
                    }

                    _CommUI.HideFittingWaitDialog();
                    _CommUI.HideCheckE2EConflictsWaitDialog();
                }
            }
        }

        /// <summary>
        /// Asks whether all instruments are ready, without naming a side, and only ever sets the
        /// flag to true.
        /// </summary>
        private void RefreshIsReadyToCheck()
        {
            // Only called during fitting workflow.
            if (_WorkflowFittingServices.AreInstrumentsReady())
            {
                IsReadyToCheck = true;
            }
        }

        private void CheckIfReadyCrosSync()
        {
            // check if binaural instrument is ready
            _ReadCompleteStateChanged = (c, e) =>
            {
                if (!IsReadyToCheckCrosSync)
                    RefreshIsReadyToCheckCrosSync();
            };

            _WorkflowFittingServices.AttachReadCompleteStateChangedForSide(_ReadCompleteStateChanged, Side.Right);
            _WorkflowFittingServices.AttachReadCompleteStateChangedForSide(_ReadCompleteStateChanged, Side.Left);
            RefreshIsReadyToCheckCrosSync();
                        
            if (!IsReadyToCheckCrosSync)
            {
                _CommUI.ShowCrosSyncWaitDialog();
            }
        }

        public bool IsReadyToCheckCrosSync
        {
            get
            {
                return _IsReadyToCheckCrosSync;
            }
            set
            {
                _IsReadyToCheckCrosSync = value;

                if (value)
                {
                    _WorkflowFittingServices.DetachReadCompleteStateChangedForSide(_ReadCompleteStateChanged, Side.Right);
                    _WorkflowFittingServices.DetachReadCompleteStateChangedForSide(_ReadCompleteStateChanged, Side.Left);
                    _CommUI.HideCrosSyncWaitDialog();
                }
            }
        }

        private void RefreshIsReadyToCheckCrosSync()
        {
            if (_WorkflowFittingServices.AreInstrumentsReady())
            {
                IsReadyToCheckCrosSync = true;
            }
        }

        private void CheckIfReadyCrosUnpair(Side fittingSide)
        {
            // Captured in a local, so every state change re-checks the same fittingSide even
            // though the handler is attached to both sides.
            var waitForSide = fittingSide;
            _ReadCompleteStateChanged = (c, e) =>
            {
                if (!IsReadyToCheckCrosUnpair)
                    RefreshIsReadyToCheckCrosUnpair(waitForSide);
            };

            _WorkflowFittingServices.AttachReadCompleteStateChangedForSide(_ReadCompleteStateChanged, Side.Right);
            _WorkflowFittingServices.AttachReadCompleteStateChangedForSide(_ReadCompleteStateChanged, Side.Left);
            RefreshIsReadyToCheckCrosUnpair(waitForSide);
                        
            if (!IsReadyToCheckCrosUnpair)
            {
                _CommUI.ShowCrosUnpairWaitDialog();
            }
        }

        public bool IsReadyToCheckCrosUnpair
        {
            get
            {
                return _IsReadyToCheckCrosUnpair;
            }
            set
            {
                _IsReadyToCheckCrosUnpair = value;

                if (value)
                {
                    _WorkflowFittingServices.DetachReadCompleteStateChangedForSide(_ReadCompleteStateChanged, Side.Right);
                    _WorkflowFittingServices.DetachReadCompleteStateChangedForSide(_ReadCompleteStateChanged, Side.Left);
                    _CommUI.HideCrosUnpairWaitDialog();
                }
            }
        }

        private void RefreshIsReadyToCheckCrosUnpair(Side fittingSide)
        {
            // A side without a host instrument is not waited for, and the first side that is not
            // ready sets the flag false and stops. Example: Binaural with only Right present and
            // ready gives true.
            foreach (var side in fittingSide.GetSingleSideIterator())
            {
                var audiologyInstrument = _CommUI.GetHostInstrument(side);
                if (audiologyInstrument != null)
                {
                    if (!_WorkflowFittingServices.IsInstrumentReady(side, audiologyInstrument))
                    {
                        IsReadyToCheckCrosUnpair = false;
                        return;
                    }
                }
            }

            IsReadyToCheckCrosUnpair = true;
        }

        public void CheckForUserControlDialog(Side fittingSide)
        {
            var rightInstrument = _CommUI.GetHostInstrument(Side.Right);
            var leftInstrument = _CommUI.GetHostInstrument(Side.Left);

            var rightNeedsUCShown = NeedsToShowUserControlSettings(rightInstrument);

            var leftNeedsUCShown = NeedsToShowUserControlSettings(leftInstrument);

            var rightIsValidWireless = IsValidWireless(rightInstrument);

            var leftIsValidWireless = IsValidWireless(leftInstrument);

            // If either side needs the user control prompt, E2E sync is kept when both sides are
            // valid wireless, and then the settings view opens; fittingSide is not used.
            if (rightNeedsUCShown || leftNeedsUCShown)
            {
                if (rightIsValidWireless && leftIsValidWireless)
                {
                    _CommUI.KeepE2EInSync();
                }

                _CommUI.NavigateToFitting(NavigateViewType.UserControlSettings);
            }
        }
        
        public NavigateViewType CheckForAutoPath(Side fittingSide, NavigateViewType defaultViewType)
        {
            // When the SupportAutoPath theme string is "false" in any case, the experience manager
            // flag is cleared and defaultViewType is returned unchanged.
            bool hasThemeEnabled = StringThemeManager.GetString(ThemeString.SupportAutoPath) != null && StringThemeManager.GetString(ThemeString.SupportAutoPath).ToLower(CultureInfo.InvariantCulture) == "false";
            if (hasThemeEnabled)
            {
                _CommUI.HasSeenExperienceManagerDialog = false;
                return defaultViewType;
            }
            NavigateViewType launchKnownWorkFlowView = defaultViewType;

            // A requested AutoPath view is opened directly. Otherwise AutoPath opens only for
            // sides reported by GetAutoPathNeededSide, in its pediatric initial form when the
            // office group is not adult and the UI configuration supports PediatricAutoPath.
            switch (defaultViewType)
            {
                case NavigateViewType.AutoPath:
                case NavigateViewType.AutoPathPediatric:
                case NavigateViewType.AutoPathInitial:
                case NavigateViewType.AutoPathPediatricInitial:
                    _CommUI.NavigateToFitting(defaultViewType);
                    launchKnownWorkFlowView = _CommUI.GetReturnNavigateViewType();
                    break;

                default:
                    Side autoPathNeeded = GetAutoPathNeededSide(fittingSide);
                    if (autoPathNeeded != Side.Undefined)
                    {
                        var viewToLaunchType = (_CommUI.OfficeSystemPediatricGroup != PediatricGroup.Adult &&
                                                UIConfigurationManager.SupportsUIConfigurationFeature(UIConfigurationFeature.PediatricAutoPath))
                                                   ? NavigateViewType.AutoPathPediatricInitial
                                                   : NavigateViewType.AutoPathInitial;

                        _CommUI.NavigateToFitting(viewToLaunchType);

                        launchKnownWorkFlowView = _CommUI.GetReturnNavigateViewType();
                    }
 

                    break;
            }
            // Cleared on both switch paths after navigation, as in the early return above.
            _CommUI.HasSeenExperienceManagerDialog = false;

            return launchKnownWorkFlowView;
        }

        private Side GetAutoPathNeededSide(Side fittingSide)
        {
            // Collects sides whose host instrument supports pediatric features and has not yet run
            // auto fit, and only while AutomaticFirstFit is on.
            return
                fittingSide.GetSingleSideIterator()
                .Select(side => new { side, audiologyInstrument = _CommUI.GetHostInstrument(side) })
                .Where(c => c.audiologyInstrument != null
                            && c.audiologyInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.PediatricFeatures)
                            && !((IFittingMdaV1)c.audiologyInstrument.FittingMDA).AutoFitHasRun
                            && _CommUI.AutomaticFirstFit)
                .Select(c => c.side)
                .Aggregate(Side.Undefined, (current, side) => current.AddSide(side));
        }

        public NavigateViewType CheckForFittingFormulaConflict(Side fittingSide, NavigateViewType defaultViewType)
        {
            // The UI decides which sides need attention. A failed navigation returns Welcome;
            // otherwise the UI's returned view is used.
            var sideNeedsAttention = _CommUI.PreprocessFittingFormulaConflict(fittingSide);
            
            if (sideNeedsAttention == Side.Undefined)
            {
                return defaultViewType;
            }

            var success = _CommUI.NavigateToFitting(NavigateViewType.FittingFormulaConflictResolution);
           
            if (!success)
            {
                return NavigateViewType.Welcome;
            }

            var returnView = _CommUI.GetReturnNavigateViewType();
            return returnView;

        }

        public void ResetStartFittingIsInProgressDueToCrosChanges()
        {
            _CommUI.StartFittingIsInProgressDueToCrosChanges = false;
        }

        public void ProcessSkipAudiogramConflictFlags(bool forceReset)
        {
            _CommUI.ProcessSkipAudiogramConflictFlags(forceReset);
        }

        public NavigateViewType CheckForCROSRestartFitting(Side fittingSide, NavigateViewType viewType, out bool retryNeeded)
        {
            // A voice-indicator change that is already downloading or already requested returns
            // None with retryNeeded true. Unpaired receivers are converted or terminated, and
            // binaural transmitter setups are converted, swapped or synchronized. Most outcomes
            // restart the fitting and return Welcome; with nothing to do, viewType comes back
            // unless the UI's return view is no longer Default.
            retryNeeded = false;
            
            // A download in progress clears the request flag and asks for a retry; a flag that is
            // already set asks for a retry without clearing it. Both casts need the manager to be
            // a CommunicationsMgr.
            if (_CommUI.VoiceIndicatorDownloadIsInProgress())
            {
                retryNeeded = true;
                ((CommunicationsMgr)_commMgr).VoiceIndicatorChangeDueToCrosHasBeenRequested = false;
                return NavigateViewType.None;
            }
            else if (((CommunicationsMgr)_commMgr).VoiceIndicatorChangeDueToCrosHasBeenRequested)
            {
                retryNeeded = true;
                return NavigateViewType.None;
            }
            
            // Reset so that a CROS sync wait started below checks readiness afresh.
            IsReadyToCheckCrosSync = false;

            Side unpairedCrosReceiverSide = GetUnpairedCrosReceiverSide(fittingSide);

            if (unpairedCrosReceiverSide != Side.Undefined)
            {
                // Waits for the fitted sides to be ready before converting. A failed conversion
                // ends the fitting for the receiver side with a dialog.
                CheckIfReadyCrosUnpair(fittingSide);

                var didCrosConvert = _CommUI.DoCrosDeviceConversion(unpairedCrosReceiverSide, _commMgr.Agent);
                if (didCrosConvert)
                {
                    // Only sides in fittingSide are passed on; the other side is null.
                    var rightInstrument = fittingSide.IsSideIncluded(Side.Right) ? _CommUI.GetHostInstrument(Side.Right) : null;
                    var leftInstrument = fittingSide.IsSideIncluded(Side.Left) ? _CommUI.GetHostInstrument(Side.Left) : null;
                    _CommUI.StartNewFittingToRealizeCrosSettings(leftInstrument, rightInstrument, _commMgr.Agent);
                }
                else
                {
                    this.TerminateFittingDueToIncompleteRead(unpairedCrosReceiverSide, true);
                }

                return NavigateViewType.Welcome;
            }
            
            IsReadyToCheck = false;
            
            if (GetFittingSideFromInstrumentInSession() == Side.Binaural)
            {
                var rightInstrument = _CommUI.GetHostInstrument(Side.Right);
                var leftInstrument = _CommUI.GetHostInstrument(Side.Left);

                if (rightInstrument != null && leftInstrument != null)
                {
                    // is a cros device paired to a non-cros receiver
                    // or paired to a NFMI aid
                    if (this.IsTransmitterPairedToNonReceiver())
                    {
                        // A transmitter with a hearing-aid-only partner: the partner is converted,
                        // with Left checked first, and then the fitting restarts.
                        if (leftInstrument.CrosBiCrosDeviceType == CrosBiCrosDeviceType.HearingAidOnly)
                        {
                            _CommUI.DoCrosDeviceConversion(Side.Left, _commMgr.Agent);
                        }
                        else
                        {
                            _CommUI.DoCrosDeviceConversion(Side.Right, _commMgr.Agent);
                        }
                        _CommUI.StartNewFittingToRealizeCrosSettings(leftInstrument, rightInstrument, _commMgr.Agent);

                        return NavigateViewType.Welcome;
                    } 
                    else if(rightInstrument.IsNFMITransmitter() || leftInstrument.IsNFMITransmitter())
                    {
                        // NFMI transmitters restart and return RestartFittingSilentlyForCROS
                        // rather than Welcome.
                        _CommUI.StartNewFittingToRealizeCrosSettings(leftInstrument, rightInstrument, _commMgr.Agent);
                        return NavigateViewType.RestartFittingSilentlyForCROS;
                    }
                    else if (leftInstrument.CrosBiCrosDeviceType == CrosBiCrosDeviceType.Transmitter || rightInstrument.CrosBiCrosDeviceType == CrosBiCrosDeviceType.Transmitter)
                    {
                        CheckIfReadyCrosSync();

                        // A performed upgrade or downgrade restarts the fitting; otherwise the
                        // pair is synchronized.
                        var didSwap = _CommUI.CrosUpgradeDowngrade(leftInstrument, rightInstrument, _commMgr.Agent);
                        if (didSwap)
                        {
                            _CommUI.StartNewFittingToRealizeCrosSettings(leftInstrument, rightInstrument, _commMgr.Agent);
                            return NavigateViewType.Welcome;
                        }

                        var shouldCancel = false;
                        var volumeControlModeChangedInDeviceDowngrade = false;
                        var voiceCustomizationWasChanged = false;

                        try
                        {
                            voiceCustomizationWasChanged = _CommUI.SynchronizeCrosDevices(leftInstrument, rightInstrument,  _commMgr.Agent, out shouldCancel, out volumeControlModeChangedInDeviceDowngrade);
                        }
                        catch
                        {
                            // Any exception from synchronization exits the session and returns
                            // Welcome.
                            this._CommUI.ExitSession(false, true, false);

                            return NavigateViewType.Welcome;
                        }

                        if (shouldCancel)
                        {
                            _CommUI.StartNewFittingToRealizeCrosSettings(leftInstrument, rightInstrument, _commMgr.Agent);
                            return NavigateViewType.Welcome;
                        }

                        // A changed voice customization marks the workflow for restart; otherwise
                        // the CROS fitting audiogram is updated.
                        if (voiceCustomizationWasChanged)
                        {
                            ((CommunicationsMgr)_commMgr).RestartWFDueToCrosSync = true;
                        }
                        else
                        {
                            _CommUI.UpdateCrosFittingAudiogram(leftInstrument, rightInstrument);
                        }

                        // A volume-control mode change takes priority: it records the request and
                        // asks for a retry, leaving RestartWFDueToCrosSync as it is for a later
                        // pass. Otherwise a pending restart flag is cleared and the fitting
                        // restarts.
                        if (volumeControlModeChangedInDeviceDowngrade)
                        {
                            ((CommunicationsMgr)_commMgr).VoiceIndicatorChangeDueToCrosHasBeenRequested = true;
                            retryNeeded = true;
                            return NavigateViewType.None;
                        }
                        else if (((CommunicationsMgr)_commMgr).RestartWFDueToCrosSync)
                        {
                            ((CommunicationsMgr)_commMgr).RestartWFDueToCrosSync = false;
                            _CommUI.StartNewFittingToRealizeCrosSettings(leftInstrument, rightInstrument, _commMgr.Agent);
                            return NavigateViewType.Welcome;
                        }
                    }
                }
            }

            // if we take an exception throw we need to exit the session
            if (this._CommUI.GetReturnNavigateViewType() != NavigateViewType.Default)
            {
                return NavigateViewType.Welcome;

            }

            return viewType;
        }

        public NavigateViewType CheckForCROSSynchronization(Side fittingSide, NavigateViewType viewType, out bool retryNeeded)
        {
            retryNeeded = false;

            // Synchronizes a binaural pair that includes a transmitter and discards the cancel and
            // downgrade outputs; retryNeeded is always false.
            if (GetFittingSideFromInstrumentInSession() == Side.Binaural)
            {
                var rightInstrument = _CommUI.GetHostInstrument(Side.Right);
                var leftInstrument = _CommUI.GetHostInstrument(Side.Left);

                if (rightInstrument != null && leftInstrument != null)
                {
                    if (leftInstrument.CrosBiCrosDeviceType == CrosBiCrosDeviceType.Transmitter || rightInstrument.CrosBiCrosDeviceType == CrosBiCrosDeviceType.Transmitter)
                    {
                        _CommUI.SynchronizeCrosDevices(leftInstrument, rightInstrument, _commMgr.Agent, out _, out _);
                    }
                }
            }

            // if we take an exception throw we need to exit the session
            if (this._CommUI.GetReturnNavigateViewType() != NavigateViewType.Default)
            {
                return NavigateViewType.Welcome;

            }

            return viewType;
        }

        public NavigateViewType CheckForWirelessSettingsConflict(Side fittingSide, NavigateViewType viewType, out bool retryNeeded)
        {
            retryNeeded = false;
            // Binaural only. E2E conflicts are checked after the memory reads when both sides are
            // valid wireless; found conflicts open the resolution view, and a failed navigation or
            // a Welcome return ends with Welcome. Binaural conflicts are then resolved
            // automatically, checked, and shown if any remain.
            if (GetFittingSideFromInstrumentInSession() == Side.Binaural)
            {
                // Reset before checking, so a value left from an earlier call cannot open the
                // resolution view.
                _CommUI.HasE2EConflicts = false;

                var rightInstrument = _CommUI.GetHostInstrument(Side.Right);
                var leftInstrument = _CommUI.GetHostInstrument(Side.Left);

                var rightIsValidWireless = IsValidWireless(rightInstrument);
                var leftIsValidWireless = IsValidWireless(leftInstrument);

                var didNeedToResolveE2EConflicts = false;

                if (rightIsValidWireless && leftIsValidWireless)
                {
                    this.WaitUntilNecessaryMemoryContentsHaveBeenRead("CheckE2EConflictsWaitDialogName");

                    _CommUI.CheckForE2EConflicts(leftInstrument, rightInstrument);
                    didNeedToResolveE2EConflicts = true;
                } 

                if (_CommUI.HasE2EConflicts)
                {
                    bool success = _CommUI.NavigateToFitting(NavigateViewType.WirelessSettingConflictResolution);
                    if (!success)
                    {
                        return NavigateViewType.Welcome;
                    }

                    if (_CommUI.GetReturnNavigateViewType() == NavigateViewType.Welcome)
                    {
                        return NavigateViewType.Welcome;
                    }
                }
                else if (didNeedToResolveE2EConflicts)
                {
                    // A pair that was checked and has no discrete conflicts is resolved without
                    // asking the user.
                    _CommUI.ResolveE2EConflictsAutomaticallyWhenNoDiscreteConflictsExist(leftInstrument, rightInstrument);
                }

                if (rightInstrument != null && leftInstrument != null)
                {
                    _CommUI.ResolveBinauralConflictsAutomatically(leftInstrument, rightInstrument);

                    _CommUI.CheckForBinauralConflicts(leftInstrument, rightInstrument);
                }

                if (_CommUI.HasBinauralConflicts)
                {
                    bool success = _CommUI.NavigateToFitting(NavigateViewType.IndicatorConflictResolution);
                    if (!success)
                    {
                        return NavigateViewType.Welcome;
                    }
                }
            }

            // if we take an exception throw we need to exit the session
            if (this._CommUI.GetReturnNavigateViewType() != NavigateViewType.Default)
            {
                return NavigateViewType.Welcome;

            }

            return viewType;
        }

        public NavigateViewType UpdateFittingModelAndController(Side fittingSide, NavigateViewType viewType)
        {
            NavigateViewType viewToDisplay = viewType;

            var rightInstrument = this._CommUI.GetHostInstrument(Side.Right);
            var leftInstrument = this._CommUI.GetHostInstrument(Side.Left);

            // The UI may turn off medium push-and-hold and change the view; after that, E2E is
            // kept in sync for a valid wireless pair.
            viewToDisplay = _CommUI.TurnOffMediumPushAndHoldWithNotification(viewToDisplay);

            if (IsValidWireless(rightInstrument) && IsValidWireless(leftInstrument))
            {
                _CommUI.KeepE2EInSync();
            }
            
            return viewToDisplay;
        }

        public void NavigateToStartingView(NavigateViewType viewType, FittingType fittingType)
        {
            // HearingAidTest fittings always open the hearing aid test view, whatever viewType
            // says.
            if (fittingType == FittingType.HearingAidTest)
            {
                _CommUI.NavigateToFitting(NavigateViewType.HearingAidTest);
            }
            else
            {
                _CommUI.NavigateToFitting(viewType);
            }
        }

        public void NavigateToView(NavigateViewType viewType)
        {
            _CommUI.NavigateToView(viewType);
        }

        public void ReceiverUpdateExitSession()
        {
            _CommUI.ReceiverUpdateExitSession();
        }

        #endregion

        #region SwapFit

        public object CreateFittingCondition(Side fittingSide, FittingType type)
        {
            IAudiologyInstrument rightInstrument = null;
            IAudiologyInstrument leftInstrument = null;

            // Only sides in fittingSide get their session instrument; the other side stays null
            // and yields no condition.
            foreach (Side side in fittingSide.GetSingleSideIterator())
            {
                if (side == Side.Right)
                {
                    rightInstrument = _WorkflowFittingServices.GetAudiologyInstrumentInSession(side);
                }
                if (side == Side.Left)
                {
                    leftInstrument = _WorkflowFittingServices.GetAudiologyInstrumentInSession(side);
                }
            }

            var audiogramComposer = _WorkflowFittingServices.GetAudiogramComposer(false);

            // The audiogram conflict is skipped for a side the manager says must upgrade. Left is
            // built before right but passed second, because CreateBinauralFittingCondition takes
            // right first.
            object leftInstrFittingCondition = leftInstrument == null ? null : CreateNewFittingCondition(leftInstrument, Side.Left, type, null, null, null, false, _commMgr.GetMustUpgradeSide(Side.Left).IsSideIncluded(Side.Left), audiogramComposer);
            object rightInstrFittingCondition = rightInstrument == null ? null : CreateNewFittingCondition(rightInstrument, Side.Right, type, null, null, null, false, _commMgr.GetMustUpgradeSide(Side.Right).IsSideIncluded(Side.Right), audiogramComposer);
            return _WorkflowFittingServices.CreateBinauralFittingCondition(rightInstrFittingCondition, leftInstrFittingCondition);
        }

        public void ShowCompatibleAndSwapFittableSessions(Side fittingSide, bool showSwapFitSessions, Action<object> resumeAction)
        {
            _CommUI.ShowCompatibleAndSwapFittableSessions(fittingSide, showSwapFitSessions, resumeAction);
        }

        /// <summary>
        /// For scenarios where we were initially in a fitting session, and we deleted
        /// an instrument (which was the last instrument in that session), we end up in
        /// the select product view (when PromptToResolveDeveicePairing is false).
        /// Check if Views Should Resume For Select Product View.
        /// </summary>
        /// <param name="fittingSide"></param>
        public void NavigateToFittingFromNonFittingScreen(Side fittingSide)
        {
            if (this._CommUI.IsCounselingToolsController)
            {
                // Acts only from the counseling tools controller, and only when at least one
                // fitted side has a valid fitting model.
                if (fittingSide.GetSingleSideIterator().Any(singleSide => _CommUI.FittingModelSideValid(singleSide)))
                {
                    _CommUI.NavigateToFitting(NavigateViewType.Default);
                }
            }
        }

        public void CheckIfIsInTestMode(string bookmarkName)
        {
            // The warning is shown when any session side's MDA is in aid test mode or user test
            // mode.
            var aidInTestModeSide = this.AidInTestModeSide();
            if (aidInTestModeSide != Side.Undefined)
            {
                _CommUI.ShowAidInTestModeWarning(bookmarkName);
            }
        }

        private Side AidInTestModeSide()
        {
            var sideHelper = new SideHelper(Side.Undefined);
            foreach (Side singleSide in GetFittingSideFromInstrumentInSession().GetSingleSideIterator())
            {
                var connectionData = _WorkflowFittingServices.GetInstrumentConnectionData(singleSide);
                if (connectionData.FittingMda.AidInTestMode || connectionData.FittingMda.UserTestMode)
                {
                    sideHelper.Add(singleSide);
                }
            }

            return sideHelper.Side;
        }

        public void RefreshExitTestMode()
        {
            // IsInstrumentReady is reset once before the loop. For each side in test mode, the
            // readiness wait starts before the services are asked to exit test mode during the
            // read.
            IsInstrumentReady = false;
            Side sideToRefresh = this.AidInTestModeSide();
            foreach (Side singleSide in sideToRefresh.GetSingleSideIterator())
            {
                this.CheckIfInstrumentIsReady(singleSide, _CommUI.GetHostInstrument(singleSide), "ExitTestModeWaitDialogName");
                _WorkflowFittingServices.ExitTestModeDuringRead(singleSide);
            }
        }

        public bool IsInFittingSession
        {
            get
            {
                return _CommUI.IsInFittingSession;
            }
        }
        
        public Side GetNewFittingSide(Side fittingSide, GenericPair<IStartFittingAid> startFittingAids)
        {
            var sideHelper = new SideHelper(Side.Undefined);
            // Collects sides without an aid or whose aid is not already in the fitting. Example:
            // Binaural with the right aid already fitting and no left aid gives Left.
            foreach (Side side in fittingSide.GetSingleSideIterator())
            {
                if (startFittingAids.GetValue(side) == null)
                {
                    sideHelper.Add(side);
                }
                else if (!startFittingAids.GetValue(side).IsAlreadyInFitting)
                {
                    sideHelper.Add(side);
                }
            }

            return sideHelper.Side;
        }
        
        public bool CurrentSessionSupportsBindToNewInstrument(Side compatibleSide, GenericPair<IStartFittingAid> startFittingAids, FittingType fittingType)
        {
            // Binding needs a single compatible side, a session other than select-products, a
            // connected side that the office fitting supports, and binaural compatibility between
            // that side's host instrument and the aid on the opposite side.
            if (!compatibleSide.IsSingleSide())
            {
                return false;
            }

            if (_CommUI.IsSelectProductsSession)
            {
                return false;
            }
            var side = _CommUI.GetCurrentSide();

            Side currentSideOfSuccessfulConnect = Side.Undefined;
            // Example: QuickFit with current side Right and compatibleSide Left checks that Right
            // is connected and takes Left's opposite, Right. It then compares Right's host
            // instrument with the left aid. A Binaural current side ends false, and fitting types
            // not listed stay Undefined and end false.
            switch (fittingType)
            {
                case FittingType.QuickFit:
                case FittingType.AutoPath:
                    {
                        if (!CommunicationsMgr.CurrentManagerInstance.InstrumentIsConnected(side == Side.Binaural ? compatibleSide : side))
                        {
                            return false;
                        }
                        // When the current side already includes the compatible side, the result
                        // is Side.Undefined, which fails the single-side check below.
                        currentSideOfSuccessfulConnect = side.IsSideIncluded(compatibleSide) ? Side.Undefined : compatibleSide.GetOppositeSide();

                        break;
                    }
                case FittingType.SessionConnect:
                case FittingType.SessionConnectWithOpenSession:
                    currentSideOfSuccessfulConnect = side;
                    break;
            }
            
            if (!currentSideOfSuccessfulConnect.IsSingleSide())
            {
                return false;
            }

            // At this point in Inspire we only know the side that was successful connected to.  
            // Whether you are actually supported a fitting side; also compatible with what Office fitting supports
            if (!_CommUI.SupportedSide.IsSideIncluded(currentSideOfSuccessfulConnect))
            {
                return false;
            }
            var currentFittingSuccessfulConnectSide = currentSideOfSuccessfulConnect;
            var oppositeFittingSuccessfulConnectSide = currentFittingSuccessfulConnectSide.GetOppositeSide();
            var tempConnectionData = startFittingAids.GetValue(oppositeFittingSuccessfulConnectSide);
                //wireless picks the other aid from the other side
            return _CommUI.CheckBinauralFittingCompatibility(_CommUI.GetHostInstrument(currentFittingSuccessfulConnectSide).Definition.AudiologyInstrumentConfig, tempConnectionData.InstrumentConfig);
        }

        public Side GetCompatibleSide(Side fittingSide, GenericPair<IStartFittingAid> startFittingAids, out Side newFittingSideDueToCros)
        {
            // NOTE TO DEVS: We are not taking Cros Settings into 
            // account when finding if a connected instrument is compatible
            // with one of the instruments.  As of Inspire Mansfield,
            // this is only used for Session Connect and not used for
            // Auto Path. By adding the Cros logic here, Session Conenct
            // would be broken. 

            // parameters have nothing to do 
            // with sessions or MDA's
            // just configuration information

            newFittingSideDueToCros = Side.None;
            SideHelper helper = new SideHelper(Side.Undefined);
            // Collects sides whose aid can fit with the current view and is not already in the
            // fitting.
            foreach (Side side in fittingSide.GetSingleSideIterator())
            {
                IStartFittingAid tempConnectionData = startFittingAids.GetValue(side);
                if (tempConnectionData != null)
                {
                    if (tempConnectionData.CanFitWithCurrentView && !tempConnectionData.IsAlreadyInFitting)
                    {
                        helper.Add(side);
                    }
                }
            }

            // Two wireless aids so it is always compatible
            if (IsEitherStartFittingAidAnIIC(startFittingAids) && _commMgr.IsProgrammerWireless())
            {
                return Side.Undefined;
            }
            
            var sideToUse = helper.Side;
            if (sideToUse != Side.Undefined)
            {
                var rightInstrument = _CommUI.GetHostInstrument(Side.Right);
                var leftInstrument = _CommUI.GetHostInstrument(Side.Left);

                // CROS types come from the host instruments and are null for a side without one.
                // Any CROS swap requirement makes the result Side.Undefined, while
                // newFittingSideDueToCros carries whatever the check reported.
                var swapFitSide = GetSwapFitSide_RequiredForCros(leftInstrument?.CrosBiCrosDeviceType, rightInstrument?.CrosBiCrosDeviceType, startFittingAids, out newFittingSideDueToCros);
                if (swapFitSide != Side.Undefined)
                {
                    return Side.Undefined;
                }
            }            

            return sideToUse;
        }

        public Side GetSwapFittableSide(Side fittingSide, ref object rightSessionInstrument, ref object leftSessionInstrument)
        {
            var helper = new SideHelper(Side.Undefined);

            // Both ref parameters are replaced with the host instruments before the swap-fittable
            // sides are collected from the UI.
            rightSessionInstrument = _CommUI.GetHostInstrument(Side.Right);
            leftSessionInstrument = _CommUI.GetHostInstrument(Side.Left);

            foreach (var side in fittingSide.GetSingleSideIterator())
            {
                if (_CommUI.CanSwapFitSide(side))
                {
                    helper.Add(side);
                }
            }

            return helper.Side;
        }

        public bool ShouldSwapFit(object selectedSession, GenericPair<IStartFittingAid> startFittingAids, out Side newFittingSideDueToCros)
        {
            newFittingSideDueToCros = Side.None;
            // A swap fit is required when the UI says so for the session, when an IIC aid is used
            // with a wireless programmer, or when the CROS comparison finds a side.
            if (_CommUI.ShouldSwapFit(selectedSession))
            {
                return true;
            }

            // Two wireless aids so it is always a swap fit
            if (IsEitherStartFittingAidAnIIC(startFittingAids) && _commMgr.IsProgrammerWireless())
            {
                return true;
            }

            // check for CROS settings
            var leftCrosType = (_WorkflowFittingServices.GetSessionInstrument(Side.Left, (IActionViewModel)selectedSession) as IAudiologyInstrument)?.CrosBiCrosDeviceType;
            var rightCrosType = (_WorkflowFittingServices.GetSessionInstrument(Side.Right, (IActionViewModel)selectedSession) as IAudiologyInstrument)?.CrosBiCrosDeviceType;
            return GetSwapFitSide_RequiredForCros(leftCrosType, rightCrosType, startFittingAids, out newFittingSideDueToCros) != Side.Undefined;
        }

        public bool IsEitherStartFittingAidAnIIC(GenericPair<IStartFittingAid> startFittingAids)
        {
            // Checks both sides, skipping null aids; the first IIC style found returns true.
            foreach (var side in Side.Binaural.GetSingleSideIterator())
            {
                var aid = startFittingAids.GetValue(side);
                if (aid != null)
                {
                    var productStyle = (Style)aid.InstrumentConfig.Style;
                    if (productStyle == Style.IIC)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        private Side GetSwapFitSide_RequiredForCros(CrosBiCrosDeviceType? leftSessionCrosType, CrosBiCrosDeviceType? rightSessionCrosType, GenericPair<IStartFittingAid> sfAids, out Side newFittingSideDueToCros)
        {
            // Compares CROS types of session instruments and start-fitting aids per side, with
            // null and HearingAidOnly both counting as not CROS. It returns the sides that must be
            // swap fit. When there are none, it may report a side to add through
            // newFittingSideDueToCros, which otherwise stays Side.None.
            newFittingSideDueToCros = Side.None;

            CrosBiCrosDeviceType? rightSwapFitCrosType = null;
            CrosBiCrosDeviceType? leftSwapFitCrosType = null;

            var rightStartFittingAid = sfAids.GetValue(Side.Right);
            if (rightStartFittingAid != null)
            {
                rightSwapFitCrosType = rightStartFittingAid.CrosType;
            }

            var leftStartFittingAid = sfAids.GetValue(Side.Left);
            if (leftStartFittingAid != null)
            {
                leftSwapFitCrosType = leftStartFittingAid.CrosType;
            }

            bool rightStartFittingAidIsCros = rightSwapFitCrosType != null && rightSwapFitCrosType != CrosBiCrosDeviceType.HearingAidOnly;
            bool rightSessionAidIsCros = rightSessionCrosType != null && rightSessionCrosType != CrosBiCrosDeviceType.HearingAidOnly;
            bool leftStartFittingAidIsCros = leftSwapFitCrosType != null && leftSwapFitCrosType != CrosBiCrosDeviceType.HearingAidOnly;
            bool leftSessionAidIsCros = leftSessionCrosType != null && leftSessionCrosType != CrosBiCrosDeviceType.HearingAidOnly;
            if (!rightStartFittingAidIsCros && !rightSessionAidIsCros && !leftStartFittingAidIsCros && !leftSessionAidIsCros)
            {
                return Side.Undefined;
            }

            // Connecting a previously synced pair to the same pair
            if (rightStartFittingAidIsCros && rightSessionAidIsCros && leftStartFittingAidIsCros && leftSessionAidIsCros &&
                rightSwapFitCrosType == rightSessionCrosType && leftSwapFitCrosType == leftSessionCrosType)
            {
                // Reached only when all four types are CROS and match per side; a transmitter in
                // the session then means no swap is needed.
                if (rightSessionCrosType == CrosBiCrosDeviceType.Transmitter || leftSessionCrosType == CrosBiCrosDeviceType.Transmitter)
                {
                    return Side.Undefined;
                }
            }

            // Connecting a previously synced pair to the same pair but with conversion
            if (rightSwapFitCrosType == null && leftSwapFitCrosType == CrosBiCrosDeviceType.Receiver && leftSessionCrosType == CrosBiCrosDeviceType.Receiver)
            {
                return Side.Undefined;
            }
            else if (leftSwapFitCrosType == null && rightSwapFitCrosType == CrosBiCrosDeviceType.Receiver && rightSessionCrosType == CrosBiCrosDeviceType.Receiver)
            {
                return Side.Undefined;
            }

            // Not a previously synced pair
            var sideHelper = new SideHelper();

            // A side with both types known and at least one of them CROS must be swap fit, unless
            // its aid is in a 2.4 GHz wireless family with the same type as the session. Example:
            // a left aid of HearingAidOnly against a left session Receiver adds Left.
            if (leftSwapFitCrosType != null && leftSessionCrosType != null)
            {
                if (leftSwapFitCrosType != CrosBiCrosDeviceType.HearingAidOnly || leftSessionCrosType != CrosBiCrosDeviceType.HearingAidOnly)
                {
                    var leftStartFittingAidProductFamily = (ProductFamily)leftStartFittingAid.ProductFamilyID;
                    if (!leftStartFittingAidProductFamily.Is2_4GhzWirelessProductFamily() || leftSwapFitCrosType != leftSessionCrosType)
                    {
                        sideHelper.Add(Side.Left);
                    }
                }
            }

            if (rightSwapFitCrosType != null && rightSessionCrosType != null)
            {
                if (rightSwapFitCrosType != CrosBiCrosDeviceType.HearingAidOnly || rightSessionCrosType != CrosBiCrosDeviceType.HearingAidOnly)
                {
                    var rightStartFittingAidProductFamily = (ProductFamily)rightStartFittingAid.ProductFamilyID;
                    if (!rightStartFittingAidProductFamily.Is2_4GhzWirelessProductFamily() || rightSwapFitCrosType != rightSessionCrosType)
                    {
                        sideHelper.Add(Side.Right);
                    }
                }
            }
            
            // With no swap side, a 2.4 GHz receiver aid names its side, and Right wins if both
            // qualify. Example: left aid and session both Receiver on a 2.4 GHz family, right both
            // HearingAidOnly, gives Side.Undefined with Left reported. Failing that, a transmitter
            // aid on a side with no session instrument, next to a hearing-aid-only aid, names the
            // opposite side.
            if(sideHelper.Side == Side.Undefined)
            {
                if (leftStartFittingAid != null && ((ProductFamily)leftStartFittingAid.ProductFamilyID).Is2_4GhzWirelessProductFamily() &&
                    leftSwapFitCrosType == CrosBiCrosDeviceType.Receiver)
                {
                    newFittingSideDueToCros = Side.Left;
                }

                if (rightStartFittingAid != null && ((ProductFamily)rightStartFittingAid.ProductFamilyID).Is2_4GhzWirelessProductFamily() &&
                    rightSwapFitCrosType == CrosBiCrosDeviceType.Receiver)
                {
                    newFittingSideDueToCros = Side.Right;
                }

                if (newFittingSideDueToCros == Side.None)
                {
                    if (leftSessionCrosType == null && leftSwapFitCrosType == CrosBiCrosDeviceType.Transmitter && rightSwapFitCrosType == CrosBiCrosDeviceType.HearingAidOnly)
                    {
                        newFittingSideDueToCros = Side.Right;
                    }
                    else if (rightSessionCrosType == null && rightSwapFitCrosType == CrosBiCrosDeviceType.Transmitter && leftSwapFitCrosType == CrosBiCrosDeviceType.HearingAidOnly)
                    {
                        newFittingSideDueToCros = Side.Left;
                    }
                }
            }

            return sideHelper.Side;
        }

        public Side GetSaveSessionSide(object savedSession, GenericPair<IStartFittingAid> startFittingAids)
        {
            Side sideToUse = Side.Undefined;
            var currentSession = (IActionViewModel)savedSession;
            // Starts from the saved session's own side. The sibling side is added when an aid
            // exists there and is compatible with the serialized fitting.
            sideToUse = sideToUse.AddSide(currentSession.Side);
            IStartFittingAid tempConnectionData = null;

            if (_WorkflowFittingServices.HasSibling(currentSession))
            {
                tempConnectionData = startFittingAids.GetValue(_WorkflowFittingServices.GetSiblingSide(currentSession));
            }

            if (tempConnectionData != null && _WorkflowFittingServices.AreLiveAndSerializedFittingsCompatible(tempConnectionData, currentSession))
            {
                sideToUse = sideToUse.AddSide(_WorkflowFittingServices.GetSiblingSide(currentSession));
            }

            return sideToUse;
        }

        public Side GetSwapFitSide(Side fittingSide, object selectedSession, ref object rightSessionInstrument, ref object leftSessionInstrument, GenericPair<IStartFittingAid> sfAids, out Side newFittingSideDueToCROS)
        {
            newFittingSideDueToCROS = Side.None;
            // Stores the selected session's instruments in the ref parameters, then unites the
            // UI's swap-fit side with the CROS-required side; newFittingSideDueToCROS comes from
            // the CROS check.
            rightSessionInstrument = _WorkflowFittingServices.GetSessionInstrument(Side.Right, (IActionViewModel)selectedSession);
            leftSessionInstrument = _WorkflowFittingServices.GetSessionInstrument(Side.Left, (IActionViewModel)selectedSession);

            var helper = new SideHelper();
            helper.Add(_CommUI.GetSwapFitSide(fittingSide, (IActionViewModel)selectedSession));

            CrosBiCrosDeviceType? leftCrosType = null;
            if (leftSessionInstrument != null)
            {
                leftCrosType = ((IAudiologyInstrument)leftSessionInstrument).CrosBiCrosDeviceType;
            }

            CrosBiCrosDeviceType? rightCrosType = null;
            if (rightSessionInstrument != null)
            {
                rightCrosType = ((IAudiologyInstrument)rightSessionInstrument).CrosBiCrosDeviceType;
            }


            // Determine if we need to swap a corresponding
            // other side for Cros Reasons in a combination
            // with THIS logic
            helper.Add(GetSwapFitSide_RequiredForCros(leftCrosType, rightCrosType, sfAids, out newFittingSideDueToCROS));

            return helper.Side;
        }

        public bool CanIncompatibleSideBeSwapFit(Side compatibleSide)
        {
            // The opposite side is the one asked about; for example, compatible Left checks Right.
            Side incompatibleSide = compatibleSide.GetOppositeSide();

            return _CommUI.CanSwapFitSide(incompatibleSide);
        }

        public object CreateSessionFromCompatibleSide(Side compatibleSide)
        {
            return _WorkflowFittingServices.CreateSessionFromCompatibleSide(compatibleSide, _CommUI.CreateNewActionViewModel());
        }

        public Side GetReceiverUpdateSide()
        {
            return _CommUI.GetReceiverUpdateSide();
        }

        #endregion

        #region IInstrumentActivityAdapter Memebers
        public void UpdateCursor(bool setCursor, CursorType cursorType)
        {
            _CommUI.UpdateCursor(setCursor, cursorType);
        }

        public void StopWirelessInstrumentConnection(Side side)
        {
            // Only wireless programmers stop per-side connection status; otherwise nothing
            // happens.
            if (_WorkflowFittingServices.IsProgrammerWireless())
            {
                foreach (var singleSide in side.GetSingleSideIterator())
                {
                    _WorkflowFittingServices.StopInstrumentConnectionStatus(singleSide);
                }
            }
        }

        public void CheckIsBrandedBySuite(Side fittingSide)
        {
            // Unless turned off by configuration, records a tracking event with the serial number
            // of each fitted side whose connected aid is not branded by the suite. Nothing is
            // shown to the user.
            if (SkipIsBrandedBySuiteCheckDueToConfigEntry())
            {
                return;
            }

            var sideNeedingCheck = new SideHelper(Side.Undefined);
            foreach (var side in fittingSide.GetSingleSideIterator())
            {
                var isFromSuite = _WorkflowFittingServices.IsConnectedAidBrandedBySuite(side);

                if (!isFromSuite)
                {
                    sideNeedingCheck.Add(side);
                }
            }

            var sideNotBrandedWithSuite = sideNeedingCheck.Side;
            if (sideNotBrandedWithSuite != Side.Undefined)
            {
                foreach (var side in sideNotBrandedWithSuite.GetSingleSideIterator())
                {
                    Zenrovio.DataTracking.TrackData.TrackNonSuiteBrandedDeviceInFitting(_WorkflowFittingServices.GetConnectedSerialNumber(side));
                }
            }
        }

        private bool SkipIsBrandedBySuiteCheckDueToConfigEntry()
        {
            // Read once and cached; an absent setting or an exception while reading counts as
            // false.
            if (!_skipIsBrandedBySuiteCheck.HasValue)
            {
                try
                {
                    var skipIsBrandedBySuiteCheck = SDKAppSettings.GetAppSettingBool("SkipIsBrandedBySuiteCheck");
                    _skipIsBrandedBySuiteCheck = skipIsBrandedBySuiteCheck.HasValue && skipIsBrandedBySuiteCheck.Value;
                }
                catch (Exception)
                {
                   _skipIsBrandedBySuiteCheck = false;
                }
            }

            return _skipIsBrandedBySuiteCheck.Value;
        }

        public void CheckForVoiceIndicatorUpdate(Side fittingSide)
        {
            var sideConnectionFailed = new SideHelper();
            // For session instruments whose family passes IsNapaOrNewer, the agent is asked
            // whether voice indicators need updating. If any side does, the memory reads are
            // awaited and then those sides are alerted.
            foreach (var side in fittingSide.GetSingleSideIterator())
            {
                var armedExc = _WorkflowFittingServices.GetAudiologyInstrumentInSession(side);
                var productConfig = armedExc.Definition.AudiologyInstrumentConfig;
                if (productConfig.ProductFamily.IsNapaOrNewer())
                {
                    var audianetDownloadStatus = _commMgr.Agent.DoVoiceIndicatorsRequireUpdate(side);
                    if (audianetDownloadStatus)
                    {
                        sideConnectionFailed.Add(side);
                    }
                }
            }

            if (sideConnectionFailed.Side != Side.Undefined)
            {
                IsReadyToCheck = false;
                this.WaitUntilNecessaryMemoryContentsHaveBeenRead("CommBusyWaitDialogName");

                _CommUI.AlertToVoiceIndicatorUpdateNeeded(sideConnectionFailed.Side);
            }
        }

        public NavigateViewType CheckHearingAidLockCode(Side fittingSide, NavigateViewType viewType)
        {
            var ignoreLockCode = SDKAppSettings.GetAppSettingFromAnywhere("IgnoreLockCode");
            // The check runs only when IgnoreLockCode is absent, empty or "false" in any case;
            // values such as "true" or "yes" skip it. Subscription-enabled sides whose lock code
            // differs from the office system's are collected with their codes, and a non-Default
            // view from the entry dialog replaces viewType.
            if (String.IsNullOrEmpty(ignoreLockCode) || ignoreLockCode.ToLowerInvariant() == "false")
            {
                var conflicts = new Dictionary<Side, string>();
                var officeSystemLockCode = _WorkflowFittingServices.GetUserPreferenceHearingAidLockCode();
                foreach (var side in fittingSide.GetSingleSideIterator())
                {
                    var subscriptionEnabled = _WorkflowFittingServices.GetSubscriptionEnabled(side);
                    if (subscriptionEnabled)
                    {
                        var hearingAidLockCode = _WorkflowFittingServices.GetConnectedHearingAidLockCode(side);
                        if (hearingAidLockCode != officeSystemLockCode)
                        {
                            conflicts.Add(side, hearingAidLockCode);
                        }
                    }
                }

                if (conflicts.Count > 0)
                {
                    var nextNavigateViewType = _CommUI.ShowHearingAidLockCodeEntry(conflicts);
                    if (nextNavigateViewType != NavigateViewType.Default)
                    {
                        viewType = nextNavigateViewType;
                    }
                }
            }

            return viewType;
        }

        public void ClearHearingAidLockCode(Side fittingSide)
        {
            var ignoreLockCode = SDKAppSettings.GetAppSettingFromAnywhere("IgnoreLockCode");
            // Uses the same IgnoreLockCode gate, then clears the lock code on each fitted side
            // that has a host instrument.
            if (String.IsNullOrEmpty(ignoreLockCode) || ignoreLockCode.ToLowerInvariant() == "false")
            {
                foreach (var side in fittingSide.GetSingleSideIterator())
                {
                    IAudiologyInstrument ai = _CommUI.GetHostInstrument(side);
                    if (ai != null)
                    {
                        var instrumentLockService = ai.GetInstrumentService<IInstrumentLockService>();

                        instrumentLockService.ClearLockCode();
                    }
                }
            }
        }

        public Side CancelFittingDueToRechargeableBatteriesSide(Side fittingSide)
        {
            var voltages = new GenericPair<double>(0,0);

            // ToList runs the filter once per side. Each side with an instrument stores its
            // measured voltage even when it does not warn, and sides without one keep 0. The
            // result is Side.Undefined when no side warns or the user confirms, and otherwise the
            // flagged sides to cancel.
            var sidesToCheck = fittingSide.GetSingleSideIterator().Where(side =>
            {
                var ai = _commMgr.Agent.GetAudiologyInstrument(side);

                if (ai != null)
                {
                    double voltageOut;
                    var shouldWarnUser = ai.HighVoltageDetect(out voltageOut);
                    voltages.SetValue(side, voltageOut);

                    return shouldWarnUser;
                }

                return false;
            }).ToList();

            if (!sidesToCheck.Any())
            {
                return Side.Undefined;
            }

            var sideHelper = new SideHelper();

            foreach (var side in sidesToCheck)
            {
                sideHelper.Add(side);
            }

            // Confirming the prompt continues the fitting (Side.Undefined). Otherwise the flagged
            // sides are returned to be cancelled.
            if (_CommUI.DisplayRechargeableBatteryDetectedPrompt(sideHelper.Side, voltages.GetValue(Side.Right), voltages.GetValue(Side.Left)))
            {
                return Side.Undefined;
            }

            return sideHelper.Side;
        }
        #endregion

        #region IStartFittingActivityAdapter Members
        public void DisplaySessionConnectCompletionMsg(DateTime sessionConnectDlgSessionDate)
        {
            _CommUI.DisplaySessionConnectCompletionMsg(sessionConnectDlgSessionDate);
        }

        #endregion

        #region IWorkflowActivityAdapter Members

        public void HandleInvalidSessionInstrument()
        {
            // Queued through _BeginInvoke, so this returns before the UI handles the invalid
            // instrument.
            this._BeginInvoke.BeginInvoke(new Action(() =>
            {
                _CommUI.HandleInvalidSessionInstrument();
            }));

        }

        #endregion

        #region ReceiverID

        public void CheckReceiverID(Side side, ReceiverIDResults results)
        {
            // Forwarded only for sides whose session instrument supports ResistiveID, and only
            // while a fitting session is open.
            if (SupportsResistiveID(side) && this.IsInFittingSession)
            {
                 _CommUI.CheckReceiverID(side, results);
            }            
        }

        public bool SupportsResistiveID(Side side)
        {
            // False when the side has no session instrument.
            IAudiologyInstrument audiologyInstrument = _WorkflowFittingServices.GetAudiologyInstrumentInSession(side);
            return audiologyInstrument != null && audiologyInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.ResistiveID); 
        }        
        #endregion
    }
}
