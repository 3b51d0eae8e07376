/*
 * Declares only contracts, constants and enums: no behaviour is implemented here.
 * ICommunicationAgentAdapter exposes the agent's notifications as events and its operations mostly
 * as per-side methods. ICommunicationWorkFlowModel starts, aborts and observes the programmer,
 * instrument and start-fitting workflows, each begun with one of the workflow-data interfaces that
 * carries the agent adapter and the flags it runs with. The activity-adapter interfaces are the
 * outward calls a workflow can make to show dialogs and push status, several of them taking a
 * bookmark name string like the constants declared below. The enums are the reasons, results and
 * view targets passed through those calls.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Fitting.Communications;
using Zenrovio.Hia.Fitting.ProductSelection;
using Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Objects;
using Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows;
using Zenrovio.Inspire.Framework.UserPreferences;
using Zenrovio.Inspire.OfficeSystem;
using Zenrovio.Shared.Controls.WPF;
using Zenrovio.WirelessProgrammerSDK;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow {
    /// <summary>
    /// Notifications arrive through the events and work is requested through the methods, most of
    /// which take a side so each instrument is addressed on its own. BeginReadTransaction,
    /// BeginProgrammerRecovery and BeginCloseProgrammingService have the .NET asynchronous-pattern
    /// shape: they take an AsyncCallback and a state object and return an IAsyncResult.
    /// </summary>
    public interface ICommunicationAgentAdapter
    {
        event Zenrovio.Hia.Audiology.Communications.ProgrammerStatusEventHandler ProgrammerStatusChanged;
        event Zenrovio.Hia.Audiology.Communications.ProgrammerFailureEventHandler ProgrammerFailureEvent;
        event Zenrovio.Hia.Audiology.Communications.InstrumentConnectionStatusEventHandler InstrumentConnectionStatusChanged;
        event Zenrovio.Hia.Audiology.Communications.InstrumentConnectionStatusEventHandler InstrumentConnectionStatusUpdated;
        event Zenrovio.Hia.Audiology.Communications.InstrumentEventHandler InstrumentEvent;
        event Zenrovio.Hia.Audiology.Communications.WirelessAidLevelsUpdatedEventHandler WirelessAidLevelsUpdated;
        event Zenrovio.Hia.Audiology.Communications.ProgressEventHandler ProgressEvent;
        event Zenrovio.Hia.Audiology.Communications.REMProgressEventHandler REMProgressEvent;
        event Zenrovio.Hia.Audiology.Communications.FBCInitProgressEventHandler FBCInitProgressEvent;
        event Zenrovio.Hia.Audiology.Communications.HAFirmwareUpgradeProgressEventHandler HAFirmwareUpgradeProgressEvent;
        event Zenrovio.Hia.Audiology.Communications.BatteryLowEventHandler BatteryLow;
        event Zenrovio.Hia.Audiology.Communications.ChannelErrorEventHandler ChannelError;
        event Zenrovio.Hia.Audiology.Communications.PowerOffEventHandler PowerOff;
        event Zenrovio.Hia.Audiology.Communications.SystemErrorEventHandler SystemError;
        event EventHandler<WirelessAidsDiscoveredEventArgs> WirelessAidsDiscoveredStatusChanged;
        bool AidSupportsFWDefinitionFeature(Zenrovio.Hia.Audiology.Side side, Zenrovio.Hia.Audiology.Communications.FirmwareDefinitionSupportedFeatures supportedFeature);
        System.IAsyncResult BeginReadTransaction(Zenrovio.Hia.Audiology.Communications.ReadTransactionInstructions readInstructions, System.AsyncCallback userCallback, object stateObject);
        void ApplyReadTransaction(Zenrovio.Hia.Audiology.Communications.IInstrumentReadTransaction readTransaction);
        void ApplyReadTransaction(Zenrovio.Hia.Audiology.Communications.IInstrumentReadTransaction readTransaction, bool syncAdjustments);
        /// <summary>
        /// Under the asynchronous pattern, the IAsyncResult returned here is the value to hand to
        /// EndProgrammerRecovery, which is where the caller collects the outcome of the operation.
        /// </summary>
        System.IAsyncResult BeginProgrammerRecovery(System.AsyncCallback ac, object stateObject);
        void EndProgrammerRecovery(System.IAsyncResult asyncResult);
        System.IAsyncResult BeginCloseProgrammingService(System.AsyncCallback userCallback, object stateObject);
        IAudiologyInstrument CreateInstrument(Zenrovio.Hia.Audiology.Side side);
        IAudiologyInstrument GetAudiologyInstrument(Zenrovio.Hia.Audiology.Side side);
        Zenrovio.Hia.Audiology.Communications.FeatureCommandAgent GetFeatureCommandAgent(Zenrovio.Hia.Audiology.Side side);
        void SetVoiceLanguageInEEPROM(Zenrovio.Hia.Audiology.Side side, int position);
        ICommunicationsMgr CommunicationsMgr { get; }
        ICommunicationAgentAdapter CreateAdapterForSameAgent();
        Zenrovio.Hia.Audiology.Communications.InstrumentConnectionStatus GetLastInstrumentConnectionStatus(Zenrovio.Hia.Audiology.Side side);
        Zenrovio.Hia.Audiology.Communications.ProgrammerStatus GetProgrammerConnectionStatus();
        /// <summary>
        /// Bands travel as a single byte, so each value is limited to 0 to 255. The regular and
        /// temporary bands have separate getters and setters, so the interface allows either one to
        /// change without touching the other.
        /// </summary>
        byte GetFrequencyBand();
        byte GetTemporaryFrequencyBand();
        void SetFrequencyBand(byte frequencyBand);
        void SetTemporaryFrequencyBand(byte frequencyBand);
        XmlDocument GetWirelessProgrammerChannelData();
        void ProgrammerRecovery();
        Zenrovio.Hia.Audiology.Communications.InstrumentConnectionStatus GetInstrumentConnectionStatus(Zenrovio.Hia.Audiology.Side side);
        void CloseProgrammingService();
        string ProgrammerHandle { get; }
        bool IsProgrammerWireless();
        /// <summary>
        /// These three flags are settable by any holder of the adapter, so they act as state shared
        /// by every workflow given the same adapter instance.
        /// </summary>
        bool IsWorkflowActive { get; set; }
        bool ForceAidDisconnect { get; set; }
        bool IsDiscoveryPassive { get; set; }
        /// <summary>
        /// The caller passes the TimeSpan, so the interval this answer is judged against is
        /// supplied on each call rather than held by the interface.
        /// </summary>
        bool ShouldExecutePingTask(Zenrovio.Hia.Audiology.Side side, TimeSpan span);
        Zenrovio.Hia.Audiology.Communications.WirelessDiscoveryMethod GetWirelessDiscoveryMethod(bool isPassive, bool isOnGetStarted);
        void EnableDiscoveryAgeOut(bool enableDiscoveryAgeOut);
        void SetWirelessDiscoveryMode(Zenrovio.Hia.Audiology.Communications.DiscoveryMode mode);
        /// <summary>
        /// The predicate is optional and defaults to null, so callers that have no early-stop
        /// condition can omit it. The flush flag applies only to the first collection, as its name
        /// states in the signature.
        /// </summary>
        System.Collections.Generic.List<Zenrovio.Hia.Audiology.Communications.WirelessAidDiscoveryInfo> CollectDiscoveryResults(TimeSpan pollFrequency, bool flushDiscoveryInfoOnFirstCollection, Func<bool> shouldProceedWithDiscoveryPredicate = null);
        /// <summary>
        /// Connecting is split across two calls that share a side and address: an initiate call
        /// that returns nothing, and a completion call that reports success as a bool. The two
        /// flags passed here match MustConnectUnsecured and IsPublicAddress on the workflow data
        /// and aid interfaces.
        /// </summary>
        void InitiateWirelessConnection(Zenrovio.Hia.Audiology.Side side, string address, bool mustConnectUnsecured, bool isPublicAddress);
        bool CompleteWirelessConnection(Zenrovio.Hia.Audiology.Side side, string address);
        void StopWirelessSessionBySide(Zenrovio.Hia.Audiology.Side side);
        void EnableUserControlsAndStopWirelessSessionBySide(Zenrovio.Hia.Audiology.Side side);
        IAudiologyIdentityMda Identify(Zenrovio.Hia.Audiology.Side side);
        void ChangeManufacturer(Zenrovio.Hia.Audiology.Side side, int productLineID);
        void SetUserControlsEnabled(Zenrovio.Hia.Audiology.Side side, bool enabled);
        /// <summary>
        /// There are two Read overloads. The second adds a flag for generating read data, so
        /// callers using the first leave that choice to the implementation.
        /// </summary>
        void Read(Zenrovio.Hia.Audiology.Communications.IInstrumentReadTransaction readTransaction);
        void Read(Zenrovio.Hia.Audiology.Communications.IInstrumentReadTransaction readTransaction, bool generateReadData);
        Zenrovio.Hia.Audiology.Communications.WirelessAidLevels GetWirelessAidLevels(Zenrovio.Hia.Audiology.Side side);
        bool HasFittingSideChanged { get; set; }
        Zenrovio.Hia.Audiology.Side GetCannotUpgradeSide(Zenrovio.Hia.Audiology.Side fittingSide);
        Zenrovio.Hia.Audiology.Side GetMustUpgradeSide(Zenrovio.Hia.Audiology.Side fittingSide);
        IFittingMdaV1 GetFittingMda(Zenrovio.Hia.Audiology.Side side);
        void SynchronizeMuteStatus(Zenrovio.Hia.Audiology.Side side);
        void SynchronizeActiveMemory(Zenrovio.Hia.Audiology.Side side);
        bool GetRebootStatus(Zenrovio.Hia.Audiology.Side side);
        void WriteTransaction(Zenrovio.Hia.Audiology.Communications.IInstrumentWriteTransaction writeTransaction);
        Zenrovio.Hia.Audiology.Communications.InstrumentContentTypes GetBlocksRead(Zenrovio.Hia.Audiology.Side side);
        Zenrovio.Hia.Audiology.Communications.IInstrumentReadTransaction CreateReadTransaction(Zenrovio.Hia.Audiology.Communications.ReadTransactionInstructions instructions);
        Zenrovio.Hia.Audiology.Communications.ProgrammerStatus GetLastProgrammerStatus();
        void ClearCurrentInstrumentState(Zenrovio.Hia.Audiology.Side side);
        bool IsInCrosDemoMode { get; }
        bool IsExitingCrosDemoMode { get; set; }
        Zenrovio.Hia.Audiology.Communications.ReceiverIDResults GetReceiverIDResults(Zenrovio.Hia.Audiology.Side side, Manufacturer manufacturer);
    }

    /// <summary>
    /// The Begin methods return void rather than an IAsyncResult. To observe progress a caller has
    /// IsStartFittingInProgress and WaitForInstrumentConnectionStatusWorkflowFinished, and the
    /// Abort and Stop members end work early.
    /// </summary>
    public interface ICommunicationWorkFlowModel
    {
        void BeginProgrammerStatusWorkFlow(IProgrammerStatusWorkflowData programmerStatusWorkflowData);
        void ResetProgrammerStatusWorkflow();
        /// <summary>
        /// The caller supplies the action that clears the in-recovery flag, and the model also
        /// exposes ClearProgrammerInRecoveryFlag directly, so the flag can be cleared either
        /// through the passed delegate or through the model.
        /// </summary>
        void BeginProgrammerRecoveryWorkflow(IProgrammerRecoveryWorkflowData programmerRecoveryWorkflowData, Action clearProgrammerInRecoveryFlagAction);
        void AbortProgrammerRecoveryWorkflow();
        void ClearProgrammerInRecoveryFlag();
        void BeginInstrumentConnectionStatusWorkFlow(IInstrumentConnectionStatusWorkflowData instrumentConnectionStatusWorkflowData);
        void ReprogramStandardAid(Zenrovio.Hia.Audiology.Side side);
        /// <summary>
        /// Instrument connection workflows are addressed by side, so stopping one side's workflow
        /// is a separate call from stopping the other. Stop and Wait are separate members, so a
        /// caller that must not continue until the workflow has ended can call Wait after Stop.
        /// </summary>
        void StopInstrumentConnectionStatusWorkflow(Zenrovio.Hia.Audiology.Side side);
        void WaitForInstrumentConnectionStatusWorkflowFinished(Zenrovio.Hia.Audiology.Side side);
        /// <summary>
        /// Force-disconnect is stored per side here, whereas the agent adapter's ForceAidDisconnect
        /// property holds a single value for the adapter.
        /// </summary>
        bool GetInstrumentForceAidDisconnect(Zenrovio.Hia.Audiology.Side side);
        void SetInstrumentForceAidDisconnect(Zenrovio.Hia.Audiology.Side side, bool forceAidDisconnect);
        void BeginStartFittingWorkflow(IStartFittingWorkflowData startFittingWorkflowData);
        void AbortStartFittingWorkflow();
        bool IsStartFittingInProgress();
    }

    /// <summary>
    /// NotInterrupted is the first member, so it has the value 0. That makes it the default of any
    /// field or array element of this type that is never assigned.
    /// </summary>
    public enum InterruptReason
    {
        NotInterrupted,
        WorkflowReset,
        ReprogramStandardAid
    }

    /// <summary>
    /// The completion call carries the discovery method and the left and right targeted addresses
    /// together. A receiver therefore gets the targeting context with the final result and does not
    /// have to remember it from when discovery started.
    /// </summary>
    public interface IDiscoveryActivityAdapter
    {
        void UpdateDetectedDevices(List<WirelessAidDiscoveryInfo> discoveryResults);
        void UpdateDiscoveryComplete(WirelessDiscoveryMethod discoveryMethod, bool discoveryWasInterrupted, bool isTargetedDiscovery, string rightTargetedAddress, string leftTargetedAddress);
    }

    /// <summary>
    /// DisplayWirelessRecoveryPopup hands its answer back through the resume callback with the side
    /// and DialogResult. DisplayInitiateWirelessConnectionAddressException returns its DialogResult
    /// directly, so callers of the two must be written differently.
    /// </summary>
    public interface IInstrumentActivityAdapter
    {
        void DisplayWirelessRecoverySucceeded(string bookmarkName, Side side);
        void DisplayWirelessRecoveryPopup(string bookmarkName, Side side, bool isInitialRecovery, Action<Side, DialogResult> resume);
        void UpdateWirelessAidLevels(Side side, WirelessAidLevels wirelessAidLevels);
        DialogResult DisplayInitiateWirelessConnectionAddressException(string bookmarkName, Side side);
        void ForceLiveDisconnectedMode(Side side, bool notifyUser);
        void HandleExceptionIfNeeded(Side errorSide, Exception exception);
        /// <summary>
        /// This overload adds a message string to the side and exception that the first overload
        /// takes.
        /// </summary>
        void HandleExceptionIfNeeded(Side errorSide, Exception exception, string erorMsg);
        void UpdateInstrumentConnectionStatus(Side side, InstrumentConnectionStatus instrumentConnectionStatus, string serialNumber);
        /// <summary>
        /// The recovery attempt limit comes from this adapter as an int, so the workflow reads its
        /// bound through the adapter rather than holding it itself.
        /// </summary>
        int GetMaxRecoveryAttempts();
        void CheckReceiverID(Side side, ReceiverIDResults results);
        bool SupportsResistiveID(Side side);
    }

    /// <summary>
    /// Each instance carries a single InstrumentSide, so following both instruments takes two
    /// instances, each with its own adapter reference, address, initial status and delay object.
    /// </summary>
    public interface IInstrumentConnectionStatusWorkflowData
    {
        ICommunicationAgentAdapter AgentAdapter { get; set; }
        IConnectedAidWFAdapter ConnectedAidWFAdapter { get; set; }
        Side InstrumentSide { get; set; }
        string NodeAddress { get; set; }
        /// <summary>
        /// RunOnce is a settable flag on the data object, so the caller chooses it per start rather
        /// than the workflow fixing it.
        /// </summary>
        bool RunOnce { get; set; }
        InterruptibleDelay InterruptibleDelay { get; set; }
        InstrumentConnectionStatus InitialConnectionStatus { get; set; }
        bool MustConnectUnsecured { get; set; }
        bool IsPublicAddress { get; set; }
    }

    /// <summary>
    /// Two overloads update programmer status: one with the status alone and one that also passes
    /// the programmer handle. ShowRFProfileWaitDialog and HideRFProfileWaitDialog are separate
    /// calls, so a caller that shows the dialog also has to make the hide call.
    /// </summary>
    public interface IProgrammerActivityAdapter
    {
        DialogResult DisplayProgrammerFailure(string bookmarkName, string programmerHandle, ProgrammerFailureType failureType, RemoteProgrammerError remoteError);
        DialogResult DisplayProgrammerRecoveryFailed(string bookmarkName);
        void UpdateProgrammerConnectionStatus(InspireProgrammerStatus status);
        void UpdateProgrammerConnectionStatus(InspireProgrammerStatus status, string programmerHandle);
        void HandleUnsupportedRFProfile();
        void ShowRFProfileWaitDialog();
        void HideRFProfileWaitDialog();
        DialogResult DisplaySetRFProfileException(string bookmarkName);
    }

    /// <summary>
    /// This holds the same members as IProgrammerStatusWorkflowData, plus the failure type and
    /// remote error that DisplayProgrammerFailure also takes.
    /// </summary>
    public interface IProgrammerRecoveryWorkflowData
    {
        ICommunicationAgentAdapter AgentAdapter { get; set; }
        byte CurrentWirelessRFProfile { get; set; }
        bool RunOnce { get; set; }
        ProgrammerFailureType FailureType { get; set; }
        RemoteProgrammerError RemoteError { get; set; }
        IConnectedAidWFAdapter LeftInstrument { get; set; }
        IConnectedAidWFAdapter RightInstrument { get; set; }
    }

    /// <summary>
    /// The status workflow carries both the left and the right instrument adapters in one object,
    /// unlike the per-side instrument connection data.
    /// </summary>
    public interface IProgrammerStatusWorkflowData
    {
        ICommunicationAgentAdapter AgentAdapter { get; set; }
        byte CurrentWirelessRFProfile { get; set; }
        bool RunOnce { get; set; }
        IConnectedAidWFAdapter LeftInstrument { get; set; }
        IConnectedAidWFAdapter RightInstrument { get; set; }
    }

    /// <summary>
    /// The order of declaration sets the values, so ProgrammerStatus is 0 and Fitting is 4.
    /// Reordering the members changes any integer that has been stored or cast from them.
    /// </summary>
    public enum WorkflowType
    {
        ProgrammerStatus,
        Discovery,
        InstrumentStatus,
        Read,
        Fitting
    }

    /// <summary>
    /// Many checks take a NavigateViewType and return one, so a caller can pass each result into
    /// the next check. The out retryNeeded and out sideRemoved parameters report extra results that
    /// the returned value alone cannot carry.
    /// </summary>
    public interface IStartFittingActivityAdapter
    {
        void CloseAllOpenFittingDialogs();
        void StartNewFitting(Side side, FittingType type, GenericPair<IStartFittingAid> startFittingAids, object rightSessionInstrument, object leftSessionInstrument);
        void SyncE2EDuringPairing(Side fittingSide);
        bool PromptForCurrentPatientIfNecessary();
        /// <summary>
        /// The returned side is the dialog's result, and sideRemoved tells the caller through an
        /// out parameter whether a side was dropped from the fitting.
        /// </summary>
        Side DisplayCannotPerformUpgrade(string bookmarkName, Side fittingSide, GenericPair<IStartFittingAid> startFittingAids, out bool sideRemoved);
        void UpdateCannotPerformUpgrade(string bookmarkName, Side fittingSide, GenericPair<IStartFittingAid> startFittingAids);
        /// <summary>
        /// This returns the dialog result and also sets both returnSide and sideRemoved, since an
        /// out parameter must be assigned by any implementation before it returns.
        /// </summary>
        DialogResult DisplayFirmwareUpgradeRequired(string bookmarkName, Side fittingSide, GenericPair<IStartFittingAid> startFittingAids, bool addingNewInstrument, out Side returnSide, out bool sideRemoved);
        void UpdateFirmwareUpgradeRequired(string bookmarkName, Side fittingSide, GenericPair<IStartFittingAid> startFittingAids);
        void TerminateFittingDueToIncompleteRead(Side side, bool shouldDisplayTerminateFittingDialog, bool wasFittingAlreadyTerminated);
        bool PromptToExitSession(GenericPair<IStartFittingAid> startFittingAids, string savePromptTextOverride);
        void TerminateFitting(Side side);
        bool CanStartFitting(Side fittingSide, GenericPair<IStartFittingAid> startFittingAids, FittingType type);
        void UpdateCanStartFittingStatus(Side side);
        Side GetConnectedSide();
        bool PromptToResolveWirelessPairingConflicts(string bookmarkName, Side fittingSide, bool addingNewInstrument);
        void UpdateWirelessPairingConflicts();
        NavigateViewType CheckForPediatricConflicts(Side fittingSide, NavigateViewType defaultViewType);
        void SetWirelessProperties(Side fittingSide, GenericPair<IStartFittingAid> startFittingAids);
        object CheckForAudiogramConflict(Side fittingSide, FittingType type, bool addingNewInstrument, object selectedSession, object rightSessionInstrument, object leftSessionInstrument);
        void CheckForInvalidAudiogram();
        Side CancelFittingDueToRechargeableBatteriesSide(Side fittingSide);
        void CreateControllers(Side fittingSide, FittingType type, bool addingNewInstrument, object objFittingCondition);
        NavigateViewType SetToShipSettings(Side fittingSide);
        NavigateViewType CheckForReceiverChange(Side fittingSide, NavigateViewType viewType);
        NavigateViewType CheckForInitialExperienceManager(Side fittingSide, NavigateViewType viewType);
        void CheckForResolveDifferences(Side fittingSide);
        void CheckForUserControlDialog(Side fittingSide);
        NavigateViewType CheckForAutoPath(Side fittingSide, NavigateViewType defaultViewType);
        /// <summary>
        /// When retryNeeded comes back true, the returned view type is not the end of the matter.
        /// The same holds for the two CROS checks that follow, which share this signature.
        /// </summary>
        NavigateViewType CheckForWirelessSettingsConflict(Side fittingSide, NavigateViewType viewType, out bool retryNeeded);
        NavigateViewType CheckForCROSRestartFitting(Side fittingSide, NavigateViewType viewType, out bool retryNeeded);
        NavigateViewType CheckForCROSSynchronization(Side fittingSide, NavigateViewType viewType, out bool retryNeeded);
        NavigateViewType UpdateFittingModelAndController(Side fittingSide, NavigateViewType viewType);
        void NavigateToStartingView(NavigateViewType viewType, FittingType fittingType);
        void NavigateToView(NavigateViewType viewType);
        void ReceiverUpdateExitSession();
        object CreateFittingCondition(Side fittingSide, FittingType type);
        /// <summary>
        /// The result reaches the caller through resumeAction as an object rather than as a return
        /// value, so the code that continues after the selection lives in that delegate.
        /// </summary>
        void ShowCompatibleAndSwapFittableSessions(Side fittingSide, bool showSwapFitSessions, Action<object> resumeAction);
        void NavigateToFittingFromNonFittingScreen(Side fittingSide);
        void CheckIfIsInTestMode(string bookmarkName);
        void RefreshExitTestMode();
        bool IsInFittingSession { get; }
        Side GetNewFittingSide(Side fittingSide, GenericPair<IStartFittingAid> startFittingAids);
        bool CurrentSessionSupportsBindToNewInstrument(Side compatibleSide, GenericPair<IStartFittingAid> startFittingAids, FittingType fittingType);
        Side GetCompatibleSide(Side fittingSide, GenericPair<IStartFittingAid> startFittingAids, out Side newFittingSideDueToCros);
        /// <summary>
        /// The session instruments are passed by ref, so an implementation can replace the caller's
        /// right and left references as well as returning a side. GetSwapFitSide below does the
        /// same with an extra out side.
        /// </summary>
        Side GetSwapFittableSide(Side fittingSide, ref object rightSessionInstrument, ref object leftSessionInstrument);
        bool ShouldSwapFit(object selectedSession, GenericPair<IStartFittingAid> startFittingAids, out Side newFittingSideDueToCros);
        Side GetSaveSessionSide(object savedSession, GenericPair<IStartFittingAid> startFittingAids);
        Side GetSwapFitSide(Side fittingSide, object selectedSession, ref object rightSessionInstrument, ref object leftSessionInstrument, GenericPair<IStartFittingAid> sfAids, out Side newFittingSideDueToCros);
        bool CanIncompatibleSideBeSwapFit(Side compatibleSide);
        object CreateSessionFromCompatibleSide(Side compatibleSide);
        Side GetReceiverUpdateSide();
        void UpdateCursor(bool setCursor, CursorType cursorType);
        bool StartNewFittingWithConnectedInstrument(Side side, FittingType fittingType);
        void StopWirelessInstrumentConnection(Side side);
        NavigateViewType CheckHearingAidLockCode(Side side, NavigateViewType viewType);
        void CheckIsBrandedBySuite(Side side);
        void ClearHearingAidLockCode(Side fittingSide);
        void DisplaySessionConnectCompletionMsg(DateTime sessionConnectDlgSessionDate);
        void HandleInvalidSessionInstrument();
        NavigateViewType CheckForFittingFormulaConflict(Side fittingSide, NavigateViewType defaultViewType);
        void ResetStartFittingIsInProgressDueToCrosChanges();
        void ProcessSkipAudiogramConflictFlags(bool forceReset);
        void CheckForVoiceIndicatorUpdate(Side fittingSide);
    }

    /// <summary>
    /// Session instruments are typed as object, so this contract places no type requirement on
    /// them. They are the values later passed to StartNewFitting and the audiogram and swap-fit
    /// checks.
    /// </summary>
    public interface IStartFittingWorkflowData
    {
        ICommunicationAgentAdapter AgentAdapter { get; set; }
        FittingType FittingType { get; set; }
        Side InstrumentSide { get; set; }
        object RightSessionInstrument { get; set; }
        object LeftSessionInstrument { get; set; }
        GenericPair<IStartFittingAid> StartFittingAids { get; set; }
    }

}

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows
{
    /// <summary>
    /// Each constant's value equals its own identifier. Because these are const, C# copies the
    /// value into every assembly that uses it, so changing a value needs those callers to be
    /// rebuilt.
    /// </summary>
    public static class ProgrammerRecoveryBookmarkNames
    {
        public const string DisplayProgrammerFailureBookmark = "DisplayProgrammerFailureBookmark";
        public const string DisplayProgrammerRecoveryFailedBookmark = "DisplayProgrammerRecoveryFailedBookmark";
    }

    public static class ProgrammerStatusBookmarkNames
    {
        public const string SetRFProfileFailureBookmark = "SetRFProfileFailureBookmark";
        public const string ProgrammerStatusFailureBookmark = "ProgrammerStatusFailureBookmark";
    }

    public static class InstrumentStatusBookmarkNames
    {
        public const string DisplayInitiateWirelessConnectionTimeOutBookmark = "DisplayInitiateWirelessConnectionTimeOutBookmark";
        public const string DisplayWirelessRecoveryPopupBookmark = "DisplayWirelessRecoveryPopupBookmark";
        public const string DisplayWirelessRecoverySucceededBookmark = "DisplayWirelessRecoverySucceededBookmark";
        public const string DisplayInitiateWirelessConnectionAddressExceptionBookmark = "DisplayInitiateWirelessConnectionAddressExceptionBookmark";
        public const string CheckReceiverRIDBookmark = "CheckReceiverRIDBookmark";
    }
}
namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Objects
{
    /// <summary>
    /// A settable side, connection status and instrument sit next to an update method for the
    /// status. The interface lets the status be changed either through the setter or through
    /// UpdateInstrumentConnectionStatus.
    /// </summary>
    public interface IItemStatusObject
    {
        Side InstrumentSide { get; set; }
        InstrumentConnectionStatus ConnectionStatus { get; set; }
        IAudiologyInstrument AudiologyInstrument { get; set; }
        void UpdateInstrumentConnectionStatus(InstrumentConnectionStatus instrumentConnectionStatus);
    }
}

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows
{
    /// <summary>
    /// Every member is read-only, so a consumer can only inspect an aid through this interface and
    /// never change it. Its unsecured and public-address flags match the parameters of
    /// InitiateWirelessConnection.
    /// </summary>
    public interface IStartFittingAid
    {
        bool IsFirmwareUpdateAvailable { get; }
        bool IsFirmwareUpdateRequired { get; }
        string CriticalFirmwareUpdateMessage { get; }
        bool IsCriticalFirmwareUpdateAvailable { get; }
        string InstrumentAddress { get; }
        IFittingMdaV1 FittingMda { get; }
        bool CanFitWithCurrentView { get; }
        bool IsAlreadyInFitting { get; }
        int ProductFamilyID { get; }
        AudiologyInstrumentConfig InstrumentConfig { get; }
        Version FWVersion { get; }
        IFirmwareConfiguration FWConfig { get; }
        /// <summary>
        /// The identity and firmware configuration to compare against are passed in, so the same
        /// aid can be checked against different candidates.
        /// </summary>
        bool IsCompatibleWith(IAudiologyIdentityMda identity, IFirmwareConfiguration firmwareConfig);
        Version FirmwareUpgradeTargetVersion { get; }
        WirelessAidDiscoveryInfo WirelessAidDiscoveryInfo { get; }
        CrosBiCrosDeviceType CrosType { get; }
        bool MustConnectUnsecured { get; }
        bool IsPublicAddress { get; }
    }

    /// <summary>
    /// The first twelve members take implicit values 0 to 11, with UpgradeFirmware at 11, so the
    /// explicit SessionLiveTuning = 12 continues the sequence with no gap. If a member were
    /// inserted among the implicit ones, UpgradeFirmware would become 12 and share its value with
    /// SessionLiveTuning, which C# permits without an error.
    /// </summary>
    public enum FittingType
    {
        None,
        AutoPath,
        FitWithCurrentView,
        HearingAidTest,
        QuickFit,
        ReceiverUpdate,
        SessionConnect,
        SessionConnectWithOpenSession,
        SetToShipSettings,
        SwapFitWithoutLiveFitting,
        SwapFitWithLiveFitting,
        UpgradeFirmware,
        // Named by the fitting logic (Zenrovio.Inspire.Framework.FittingLogicCore).
        SessionLiveTuning = 12,
        // Named by the framework MVC (Zenrovio.Inspire.Framework.MVC).
        New = 13,
        Compatible = 14,
        Sync = 15,
        LiveWithAlgorithmMode1 = 16,
        SwapFit = 17,
        // Names that Zenrovio.Inspire.Main uses.
        ReadAndFit = 18,
        // Named by the global views (Zenrovio.Inspire.GlobalViews.WPF).
        ResetToFactory = 19,
        /// <summary>
        /// This is the highest value, 20. The explicit values 12 to 20 are contiguous, so the next
        /// free value after the list is 21.
        /// </summary>
        SwapFitSuppressAudiogramConflict = 20
    }

    /// <summary>
    /// All values are implicit: NeitherPaired is 0 and is the default, and
    /// TransmitterIncompatibleWithHearingAids, the fifteenth member, is 14. The trailing comma
    /// after it is valid C# and changes nothing.
    /// </summary>
    public enum E2EPairingResult
    {
        NeitherPaired,
        LeftPairedRightNotPaired,
        LeftNotPairedRightPaired,
        LeftAndRightPairedTogether,
        LeftAndRightPairedNotTogether,
        MonaurallyPaired,
        MonaurallyPairedBinauralSession,
        MonaurallyNotPaired,
        MonaurallyNotPairedBinauralSession,
        // Names that Zenrovio.Inspire.Main uses.
        CrosslinkHearingAidMismatch,
        E2EPairingFailure,
        ExternalConflict,
        NoMatchingPairIsAvailable,
        ReceiverChangeOnCrosTransmitterNeeded,
        TransmitterIncompatibleWithHearingAids,
    }

    /// <summary>
    /// None is 0 and is therefore the default of an unassigned value. Cancel, Default and the view
    /// names follow in declaration order, so the position of each member is its number.
    /// </summary>
    public enum NavigateViewType
    {
        None,
        Cancel,
        Default,
        AutoPath,
        AutoPathInitial,
        AutoPathPediatric,
        AutoPathPediatricInitial,
        ReceiverUpdate,
        ReceiverChangeInitial,
        FirmwareUpgrade,
        Welcome,
        SetToShipSettings,
        SwapFit,
        QuickFit,
        HearingAidTest,
        WirelessAccessories,
        UserControlSettings,
        WirelessSettingConflictResolution,
        IndicatorConflictResolution,
        FittingFormulaConflictResolution,
        AcousticOptionsInitial,
        InitialExperienceManager,
        ReceiverChangeDueToIncompleteReceiverChange,
        AcousticOptionsDueToIncompleteReceiverChange,
        RestartFittingSilentlyForCROS,
        // Views that GetMustUpgradeSides returns to when an upgrade is declined.
        Selection,
        Fitting,
        // Names that Zenrovio.Inspire.Main uses.
        Advanced,
        AdvancedFrequencyLowering,
        AdvancedGainKneepoints,
        AdvancedMPO,
        AdvancedOutputLimit,
        AdvancedVelocity,
        BoneConduction,
        Customize,
        ExitFitting,
        FittingView,
        Mixoid,
        PatientView,
        PreAudioGram,
        QuickCheck,
        RemoteProfiling,
        RemoteProfilingTab,
        RemoteProfilingTabPatient,
        Starting,
        Verify,
        VerifyMeasureAid,
        VerifyRealEar,
        VoiceIndicators,
        VoiceIndicatorsPart1,
        WidexHandsFreeAdivisoryIntegration,
    }
}
