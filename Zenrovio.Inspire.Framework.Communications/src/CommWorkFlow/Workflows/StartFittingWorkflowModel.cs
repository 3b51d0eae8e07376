/*
 * Runs one pass of the start-fitting workflow. The constructor wraps a single shared, lazily built
 * StartFittingWorkflow definition in its own WorkflowApplication, passes the fitting inputs as
 * arguments, and registers a notifier extension for each step, with each notifier's event wired to
 * a handler below. When an activity raises a notifier event with a bookmark name, the handler
 * moves the adapter call onto the GUI thread through IBeginInvoke and then resumes that bookmark
 * with the result. This is how the paused workflow gets answers from dialogs and checks. Begin
 * must be called to run the instance. The completed and aborted callbacks raise
 * StartFittingWorkflowCompletedEvent, and completion may also hand a follow-up fitting to the
 * adapter. A null _StartFittingWFApp is the shared sign that the run is over: IsRunning reads it,
 * queued GUI actions skip themselves, and ResumeBookmark drops late answers.
 */
using System;
using System.Activities;
using System.Collections.Generic;
using System.Threading;
using Zenrovio.Framework.Logging;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.Communications.CommWorkFlow.WorkflowTracking;
using Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.UnhandledExceptions;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows
{
    /// <summary>
    /// Model dealing with the StartFittingWorkflow
    /// </summary>
    public class StartFittingWorkflowModel
    {
        /// <summary>
        /// Moves work onto the GUI thread. BeginInvoke below requires InvokeRequired to be true, so
        /// the notifier handlers must be entered from a thread other than the GUI thread.
        /// </summary>
        private readonly IBeginInvoke _BeginInvoke;
        /// <summary>
        /// Does the real work for every step: each notifier handler forwards to this adapter and
        /// resumes the workflow with what it returns. The same object is also handed to the
        /// workflow itself as ArgActivityAdapter.
        /// </summary>
        private readonly IStartFittingActivityAdapter _StartFittingActivityAdapter;
        /// <summary>
        /// Not readonly because CleanUpStartFittingWF clears IsWorkflowActive on it and then drops
        /// the reference. Begin, Stop and cleanup are the places in this class that change that
        /// flag.
        /// </summary>
        private ICommunicationAgentAdapter _AgentAdapter;
        /// <summary>
        /// The running instance, set to null by cleanup. IsRunning, ResumeBookmark, the queued
        /// actions in BeginInvoke and the retry handlers all treat null as meaning the run has
        /// ended.
        /// </summary>
        private WorkflowApplication _StartFittingWFApp;
        /// <summary>
        /// Name reported in WorkflowBeginInvokeRequiredException when a handler is entered on the
        /// GUI thread.
        /// </summary>
        private const string _WorkflowName = "StartFittingWorkflow";
        /// <summary>
        /// One workflow definition shared by every model instance in the process. Each model wraps
        /// it in its own WorkflowApplication, so per-run data travels in the argument dictionary
        /// and not in the definition.
        /// </summary>
        private static StartFittingWorkflow _CachedWorkflow;
        /// <summary>
        /// Taken from the workflow data in the constructor and set back to Side.None by cleanup.
        /// </summary>
        private Side _StartFittingSide = Side.None;
        /// <summary>
        /// Guards the lazy creation of _CachedWorkflow, so two models built on different threads
        /// cannot both construct and inspect a definition.
        /// </summary>
        private static readonly object _CachedWorkflow_Lock = new object();

        /// <summary>
        /// Model dealing with the StartFittingWorkflow
        /// </summary>
        /// <param name="beginInvoke">BeginInvokeableInterface so notifiers can do GUI stuff.</param>
        /// <param name="startFittingActivityAdapter">The activity adapter.</param>
        /// <param name="startFittingWorkflowData">The source and information needed for workflow to function</param>
        public StartFittingWorkflowModel(
            IBeginInvoke beginInvoke,
            IStartFittingActivityAdapter startFittingActivityAdapter,
            IStartFittingWorkflowData startFittingWorkflowData)
        {
            BasicLogManager.GetLogger(typeof (StartFittingWorkflowModel)).Info("Creating StartFittingWorkflowModel");

            // The GUI marshaler and activity adapter are kept for the model's whole life. The
            // agent adapter and side are cleared again by cleanup.
            _BeginInvoke = beginInvoke;
            _StartFittingActivityAdapter = startFittingActivityAdapter;
            // The agent adapter is held here so its IsWorkflowActive flag can be changed, and it
            // is also passed into the workflow as ArgAgentAdapter below.
            _AgentAdapter = startFittingWorkflowData.AgentAdapter;
            _StartFittingSide = startFittingWorkflowData.InstrumentSide;

            // GetCachedWorkflow runs under the static lock before the instance is created, and for
            // the first model in a process it also builds the definition. Each dictionary key is
            // handed to the workflow as the value of the argument with that name, so the keys must
            // match the definition's argument names. ArgNavigateViewType is derived rather than
            // passed through: for example, FittingType.SwapFitWithLiveFitting arrives as
            // NavigateViewType.SwapFit.
            _StartFittingWFApp = new WorkflowApplication(
                GetCachedWorkflow(),
                new Dictionary<string, object>
                {
                    { "ArgFittingType", startFittingWorkflowData.FittingType },
                    { "ArgFittingSide", startFittingWorkflowData.InstrumentSide },
                    { "ArgAgentAdapter", startFittingWorkflowData.AgentAdapter },
                    { "ArgNavigateViewType", GetNavigateViewTypeFromFittingType(startFittingWorkflowData.FittingType) },
                    { "ArgActivityAdapter", startFittingActivityAdapter },
                    { "ArgRightSessionInstrument", startFittingWorkflowData.RightSessionInstrument },
                    { "ArgLeftSessionInstrument", startFittingWorkflowData.LeftSessionInstrument },
                    { "ArgStartFittingAids", startFittingWorkflowData.StartFittingAids }
                })
                {
                    // These callbacks are not guaranteed to run on the GUI thread, so any GUI work
                    // inside them goes through BeginInvoke. Completed and Aborted raise
                    // StartFittingWorkflowCompletedEvent themselves. An unhandled exception
                    // reaches that event through the faulted completion that follows from
                    // returning Terminate.
                    Completed = StartFittingWorkflowCompletedAction,
                    Aborted = StartFittingWorkflowAbortedAction,
                    OnUnhandledException = StartFittingWorkflowUnhandledException
                };

            // Each notifier is added to the application's Extensions, where the workflow's
            // activities can look it up from their context and raise its event. The handler is
            // subscribed here, before Begin runs the workflow, so it is in place by the time any
            // activity can raise the event.
            TerminateFittingNotifier terminateFittingNotifier = new TerminateFittingNotifier();
            terminateFittingNotifier.TerminateFittingEvent += TerminateFitting;
            _StartFittingWFApp.Extensions.Add(terminateFittingNotifier);

            SyncE2ENotifier syncE2ENotifier = new SyncE2ENotifier();
            // The SyncE2E event is served by SyncAidsDuringPairing, whose name differs from the
            // event's name.
            syncE2ENotifier.SyncE2EDuringPairingEvent += SyncAidsDuringPairing;
            _StartFittingWFApp.Extensions.Add(syncE2ENotifier);

            PromptForCurrentPatientIfNecessaryNotifier promptForCurrentPatientIfNecessaryNotifier = 
                new PromptForCurrentPatientIfNecessaryNotifier();
            promptForCurrentPatientIfNecessaryNotifier.PromptForCurrentPatientIfNecessaryEvent += 
                PromptForCurrentPatientIfNecessaryEvent;
            _StartFittingWFApp.Extensions.Add(promptForCurrentPatientIfNecessaryNotifier);

            DisplayCannotPerformUpgradeNotifier displayCannotPerformUpgradeNotifier =
                new DisplayCannotPerformUpgradeNotifier();
            // This notifier carries two events. The display event resumes with a Tuple<Side, bool>
            // chosen by the adapter, and the update event resumes with a placeholder.
            displayCannotPerformUpgradeNotifier.DisplayCannotPerformUpgradeEvent += DisplayCannotPerformUpgrade;
            displayCannotPerformUpgradeNotifier.UpdateCannotPerformUpgradeEvent += UpdateCannotPerformUpgrade;
            _StartFittingWFApp.Extensions.Add(displayCannotPerformUpgradeNotifier);

            DisplayFirmwareUpgradeRequiredNotifier displayFirmwareUpgradeRequiredNotifier = 
                new DisplayFirmwareUpgradeRequiredNotifier();
            // Like the cannot-upgrade notifier, this one pairs a display event, which returns a
            // result tuple, with an update event that resumes with a placeholder.
            displayFirmwareUpgradeRequiredNotifier.DisplayFirmwareUpgradeRequiredEvent += DisplayFirmwareUpgradeRequired;
            displayFirmwareUpgradeRequiredNotifier.UpdateFirmwareUpgradeRequiredEvent += UpdateFirmwareUpgradeRequired;
            _StartFittingWFApp.Extensions.Add(displayFirmwareUpgradeRequiredNotifier);

            PromptToExitSessionNotifier promptToExitSessionNotifier = new PromptToExitSessionNotifier();
            promptToExitSessionNotifier.PromptToExitSessionEvent += PromptToExitSession;
            _StartFittingWFApp.Extensions.Add(promptToExitSessionNotifier);

            CanStartFittingNotifier canStartFittingNotifier = new CanStartFittingNotifier();
            canStartFittingNotifier.CanStartFittingEvent += CanStartFitting;
            _StartFittingWFApp.Extensions.Add(canStartFittingNotifier);

            // GetConnectedSide is the only handler here that does not move its work onto the GUI
            // thread; see its body.
            GetConnectedSideNotifier getConnectedSideNotifier = new GetConnectedSideNotifier();
            getConnectedSideNotifier.GetConnectedSideEvent += GetConnectedSide;
            _StartFittingWFApp.Extensions.Add(getConnectedSideNotifier);

            CheckForWirelessPairingConflictsNotifier checkForWirelessPairingConflictsNotifier = 
                new CheckForWirelessPairingConflictsNotifier();
            // The check and update events share one event-args type. Check resumes with whether
            // the configuration changed, and update resumes with a placeholder.
            checkForWirelessPairingConflictsNotifier.CheckForWirelessPairingConflictsEvent += 
                CheckForWirelessPairingConflicts;
            checkForWirelessPairingConflictsNotifier.UpdateWirelessPairingConflictsEvent += 
                UpdateWirelessPairingConflicts;
            _StartFittingWFApp.Extensions.Add(checkForWirelessPairingConflictsNotifier);

            CheckForPediatricConflictsNotifier checkForPediatricConflictsNotifier = 
                new CheckForPediatricConflictsNotifier();
            checkForPediatricConflictsNotifier.CheckForPediatricConflictsEvent += CheckForPediatricConflicts;
            _StartFittingWFApp.Extensions.Add(checkForPediatricConflictsNotifier);

            SetWirelessPropertiesNotifier setWirelessPropertiesNotifier = new SetWirelessPropertiesNotifier();
            setWirelessPropertiesNotifier.SetWirelessPropertiesEvent += SetWirelessProperties;
            _StartFittingWFApp.Extensions.Add(setWirelessPropertiesNotifier);

            CheckForAudiogramConflictNotifier checkForAudiogramConflictNotifier = 
                new CheckForAudiogramConflictNotifier();
            checkForAudiogramConflictNotifier.CheckForAudiogramConflictEvent += CheckForAudiogramConflict;
            _StartFittingWFApp.Extensions.Add(checkForAudiogramConflictNotifier);

            CheckForInvalidAudiogramNotifier checkForInvalidAudiogramNotifier = new CheckForInvalidAudiogramNotifier();
            checkForInvalidAudiogramNotifier.CheckForInvalidAudiogramEvent += CheckForInvalidAudiogram;
            _StartFittingWFApp.Extensions.Add(checkForInvalidAudiogramNotifier);

            CreateControllersNotifier createControllersNotifier = new CreateControllersNotifier();
            createControllersNotifier.CreateControllersEvent += CreateControllers;
            _StartFittingWFApp.Extensions.Add(createControllersNotifier);

            SetToShipSettingsNotifier setToShipSettingsNotifier = new SetToShipSettingsNotifier();
            setToShipSettingsNotifier.SetToShipSettingsEvent += SetToShipSettings;
            _StartFittingWFApp.Extensions.Add(setToShipSettingsNotifier);

            CheckForReceiverChangeNotifier checkForReceiverChangeNotifier = new CheckForReceiverChangeNotifier();
            checkForReceiverChangeNotifier.CheckForReceiverChangeEvent += CheckForReceiverChange;
            _StartFittingWFApp.Extensions.Add(checkForReceiverChangeNotifier);

            CheckForInitialExperienceManagerNotifier checkForInitialExperienceManagerNotifier = 
                new CheckForInitialExperienceManagerNotifier();
            checkForInitialExperienceManagerNotifier.CheckForInitialExperienceManagerEvent += 
                CheckForInitialExperienceManager;
            _StartFittingWFApp.Extensions.Add(checkForInitialExperienceManagerNotifier);

            CheckForResolveDifferencesNotifier checkForResolveDifferencesNotifier = 
                new CheckForResolveDifferencesNotifier();
            checkForResolveDifferencesNotifier.CheckForResolveDifferencesEvent += CheckForResolveDifferences;
            _StartFittingWFApp.Extensions.Add(checkForResolveDifferencesNotifier);

            CheckForUserControlDialogNotifier checkForUserControlDialogNotifier = 
                new CheckForUserControlDialogNotifier();
            checkForUserControlDialogNotifier.CheckForUserControlDialogEvent += CheckForUserControlDialog;
            _StartFittingWFApp.Extensions.Add(checkForUserControlDialogNotifier);

            CheckForAutoPathNotifier checkForAutoPathNotifier = new CheckForAutoPathNotifier();
            checkForAutoPathNotifier.CheckForAutoPathEvent += CheckForAutoPath;
            _StartFittingWFApp.Extensions.Add(checkForAutoPathNotifier);

            CheckForFittingFormulaConflictNotifier checkForFittingFormulaConflictNotifier = 
                new CheckForFittingFormulaConflictNotifier();
            checkForFittingFormulaConflictNotifier.CheckForFittingFormulaConflictEvent += CheckForFittingFormulaConflict;
            _StartFittingWFApp.Extensions.Add(checkForFittingFormulaConflictNotifier);

            CheckForWirelessSettingsConflictNotifier checkForWirelessSettingsConflictNotifier = 
                new CheckForWirelessSettingsConflictNotifier();
            // This notifier and the two CROS notifiers further down are served by polling handlers
            // that block the thread raising the event until the GUI step has answered.
            checkForWirelessSettingsConflictNotifier.CheckForWirelessSettingsConflictEvent += 
                CheckForWirelessSettingsConflict;
            _StartFittingWFApp.Extensions.Add(checkForWirelessSettingsConflictNotifier);

            UpdateFittingModelAndControllerNotifier updateFittingModelAndControllerNotifier = 
                new UpdateFittingModelAndControllerNotifier();
            updateFittingModelAndControllerNotifier.UpdateFittingModelAndControllerEvent += 
                UpdateFittingModelAndController;
            _StartFittingWFApp.Extensions.Add(updateFittingModelAndControllerNotifier);

            NavigateToStartingViewNotifier navigateToStartingViewNotifier = new NavigateToStartingViewNotifier();
            navigateToStartingViewNotifier.NavigateToStartingViewEvent += NavigateToStartingView;
            _StartFittingWFApp.Extensions.Add(navigateToStartingViewNotifier);

            NavigateToViewNotifier navigateToViewNotifier = new NavigateToViewNotifier();
            navigateToViewNotifier.NavigateToViewEvent += NavigateToView;
            _StartFittingWFApp.Extensions.Add(navigateToViewNotifier);

            ReceiverUpdateExitSessionNotifier receiverUpdateExitSessionNotifier = 
                new ReceiverUpdateExitSessionNotifier();
            receiverUpdateExitSessionNotifier.ReceiverUpdateExitSessionEvent += ReceiverUpdateExitSession;
            _StartFittingWFApp.Extensions.Add(receiverUpdateExitSessionNotifier);

            CreateFittingConditionNotifier createFittingConditionNotifier = new CreateFittingConditionNotifier();
            createFittingConditionNotifier.CreateFittingConditionEvent += CreateFittingCondition;
            _StartFittingWFApp.Extensions.Add(createFittingConditionNotifier);

            ShowCompatibleAndSwapFittableSessionsNotifier showCompatibleAndSwapFittableSessionsNotifier = 
                new ShowCompatibleAndSwapFittableSessionsNotifier();
            showCompatibleAndSwapFittableSessionsNotifier.ShowCompatibleAndSwapFittableSessionsEvent += 
                ShowCompatibleAndSwapFittableSessions;
            _StartFittingWFApp.Extensions.Add(showCompatibleAndSwapFittableSessionsNotifier);

            NavigateToFittingFromNonFittingScreenNotifier navigateToFittingFromNonFittingScreenNotifier = 
                new NavigateToFittingFromNonFittingScreenNotifier();
            navigateToFittingFromNonFittingScreenNotifier.NavigateToFittingFromNonFittingScreenEvent += 
                NavigateToFittingFromNonFittingScreen;
            _StartFittingWFApp.Extensions.Add(navigateToFittingFromNonFittingScreenNotifier);

            CheckIfIsInTestModeNotifier checkIfIsInTestModeNotifier = new CheckIfIsInTestModeNotifier();
            checkIfIsInTestModeNotifier.CheckIfIsInTestModeEvent += CheckIfIsInTestMode;
            _StartFittingWFApp.Extensions.Add(checkIfIsInTestModeNotifier);

            RefreshExitTestModeNotifier refreshExitTestModeNotifier = new RefreshExitTestModeNotifier();
            refreshExitTestModeNotifier.RefreshExitTestModeEvent += RefreshExitTestMode;
            _StartFittingWFApp.Extensions.Add(refreshExitTestModeNotifier);

            // The two cursor notifiers have the only handlers that resume no bookmark and that
            // still run after the workflow has ended.
            SetCursorTypeNotifier setCursorTypeNotifier = new SetCursorTypeNotifier();
            setCursorTypeNotifier.SetCursorTypeEvent += SetCursorType;
            _StartFittingWFApp.Extensions.Add(setCursorTypeNotifier);

            RestoreFromCursorNotifier restoreFromCursorNotifier = new RestoreFromCursorNotifier();
            restoreFromCursorNotifier.RestoreFromCursorEvent += RestoreFromCursor;
            _StartFittingWFApp.Extensions.Add(restoreFromCursorNotifier);

            StopWirelessInstrumentConnectionNotifier stopWirelessInstrumentConnectionNotifier = 
                new StopWirelessInstrumentConnectionNotifier();
            stopWirelessInstrumentConnectionNotifier.StopWirelessInstrumentConnectionEvent += 
                StopWirelessInstrumentConnection;
            _StartFittingWFApp.Extensions.Add(stopWirelessInstrumentConnectionNotifier);

            CheckBrandingSoftwareCodeNotifier checkBrandingSoftwareCodeNotifier = 
                new CheckBrandingSoftwareCodeNotifier();
            checkBrandingSoftwareCodeNotifier.CheckBrandingSoftwareCodeEvent += CheckBrandingSoftwareCode;
            _StartFittingWFApp.Extensions.Add(checkBrandingSoftwareCodeNotifier);

            CheckHearingAidLockCodeNotifier checkHearingAidLockCodeNotifier = new CheckHearingAidLockCodeNotifier();
            checkHearingAidLockCodeNotifier.CheckHearingAidLockCodeEvent += CheckHearingAidLockCode;
            _StartFittingWFApp.Extensions.Add(checkHearingAidLockCodeNotifier);

            ClearHearingAidLockCodeNotifier clearHearingAidLockCodeNotifier = new ClearHearingAidLockCodeNotifier();
            clearHearingAidLockCodeNotifier.ClearHearingAidLockCodeEvent += ClearHearingAidLockCode;
            _StartFittingWFApp.Extensions.Add(clearHearingAidLockCodeNotifier);

            // Added as an extension like the notifiers, but with no event to subscribe. The string
            // it receives is a label distinct from _WorkflowName.
            DefaultWorkflowTrackingParticipant tracking = 
                new DefaultWorkflowTrackingParticipant("StartFittingWF");
            _StartFittingWFApp.Extensions.Add(tracking);
            
            GetSidesThatHaveRechargableBatteriesInstalledNotifier getSidesThatHaveRechargableBatteriesInstalledNotifier = 
                new GetSidesThatHaveRechargableBatteriesInstalledNotifier();
            getSidesThatHaveRechargableBatteriesInstalledNotifier.GetSidesThatHaveRechargableBatteriesInstalledEvent += 
                GetSidesThatHaveRechargableBatteriesInstalled;
            _StartFittingWFApp.Extensions.Add(getSidesThatHaveRechargableBatteriesInstalledNotifier);

            CheckForCROSRestartFittingNotifier checkForCROSRestartFittingNotifier = 
                new CheckForCROSRestartFittingNotifier();
            checkForCROSRestartFittingNotifier.CheckForCROSRestartFittingEvent += CheckForCROSRestartFitting;
            _StartFittingWFApp.Extensions.Add(checkForCROSRestartFittingNotifier);

            CheckForCROSSynchronizationNotifier checkForCROSSynchronizationNotifier = 
                new CheckForCROSSynchronizationNotifier();
            checkForCROSSynchronizationNotifier.CheckForCROSSynchronizationEvent += CheckForCROSSynchronization;
            _StartFittingWFApp.Extensions.Add(checkForCROSSynchronizationNotifier);

            CheckForVoiceIndicatorUpdateNotifier checkForVoiceIndicatorUpdateNotifier = 
                new CheckForVoiceIndicatorUpdateNotifier();
            checkForVoiceIndicatorUpdateNotifier.CheckForVoiceIndicatorUpdateEvent += CheckForVoiceIndicatorUpdate;
            _StartFittingWFApp.Extensions.Add(checkForVoiceIndicatorUpdateNotifier);

            BasicLogManager.GetLogger(typeof (StartFittingWorkflowModel)).Info("Finished creating StartFittingWorkflowModel");
        }

        /// <summary>
        /// Get the workflow that has been cached for the StartFittingWorkflowModel
        /// </summary>
        /// <returns>The cached workflow.</returns>
        private static StartFittingWorkflow GetCachedWorkflow()
        {
            // The lock covers both the null check and the build, so concurrent first callers wait
            // and then all receive the same instance.
            lock (_CachedWorkflow_Lock)
            {
                if (_CachedWorkflow == null)
                {
                    BasicLogManager.GetLogger(typeof(StartFittingWorkflowModel)).Info("Creating StartFittingWorkflow");
                    _CachedWorkflow = new StartFittingWorkflow();
                    BasicLogManager.GetLogger(typeof(StartFittingWorkflowModel)).Info("Caching metadata for StartFittingWorkflow");
                    // CacheMetadata builds and validates the activity tree's metadata here, under
                    // the lock, rather than when the first instance runs.
                    WorkflowInspectionServices.CacheMetadata(_CachedWorkflow);
                    BasicLogManager.GetLogger(typeof(StartFittingWorkflowModel)).Info("Finished creating StartFittingWorkflow");
                }
                // Once built, the definition is never replaced; every later call returns this same
                // object.
                return _CachedWorkflow;
            }
        }

        /// <summary>
        /// Notification the Fitting workflow was finished
        /// </summary>
        public event EventHandler StartFittingWorkflowCompletedEvent;
        /// <summary>
        /// Invoke the event.
        /// </summary>
        /// <param name="e">The event args to include.</param>
        public void InvokeStartFittingWorkflowCompletedEvent(EventArgs e)
        {
            // Copying the delegate to a local before the null check means that if a handler
            // unsubscribes on another thread between the check and the call, the call cannot hit
            // null.
            EventHandler handler = StartFittingWorkflowCompletedEvent;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Create the workflow if not already created.
        /// </summary>
        public static void CreateCachedWorkflow()
        {
            // Lets startup code pay the one-time build of the shared definition before the first
            // model is constructed. Later calls only return the cached instance, and the result is
            // discarded here.
            StartFittingWorkflowModel.GetCachedWorkflow();
        }

        /// <summary>
        /// Get the associated NavigateViewType from the workflow's FittingType enum value.
        /// </summary>
        /// <param name="type">The FittingType value.</param>
        /// <returns>The matching NavigateViewType value.</returns>
        private static NavigateViewType GetNavigateViewTypeFromFittingType(FittingType type)
        {
            // Maps the incoming fitting type to the view the workflow starts from. Both swap-fit
            // types share NavigateViewType.SwapFit, and any type not listed, including enum values
            // added later, falls through to Default.
            switch (type)
            {
                case FittingType.ReceiverUpdate:
                    return NavigateViewType.ReceiverUpdate;
                case FittingType.UpgradeFirmware:
                    return NavigateViewType.FirmwareUpgrade;
                case FittingType.SwapFitWithoutLiveFitting:
                    return NavigateViewType.SwapFit;
                case FittingType.SwapFitWithLiveFitting:
                    return NavigateViewType.SwapFit;
                case FittingType.AutoPath:
                    return NavigateViewType.AutoPath;
                case FittingType.HearingAidTest:
                    return NavigateViewType.HearingAidTest;
                default:
                    return NavigateViewType.Default;
            }
        }

        /// <summary>
        /// Start the StartFitting workflow
        /// </summary>
        public void Begin()
        {
            // Now StartFittingW/F is running
            _AgentAdapter.IsWorkflowActive = true;
            // IsWorkflowActive is raised before Run, so code consulting the agent adapter sees the
            // workflow as active from the first activity on. WorkflowApplication.Run returns once
            // the instance is scheduled, and the activities and their notifier events then proceed
            // off the calling thread.
            _StartFittingWFApp.Run();
        }

        /// <summary>
        /// Stop the StartFitting workflow
        /// </summary>
        internal void Stop()
        {
            // When we carry out stop of start fitting wf we need to set the variable 
            // to false so that from bluetooth or CROS rechargeable processing we do not take some action since start fitting is not there
            if (_AgentAdapter != null)
            {
                // Only the agent flag changes. The WorkflowApplication is left as it is, so
                // IsRunning stays true until a completion or Abort clears the instance.
                _AgentAdapter.IsWorkflowActive = false;
            }
        }
        /// <summary>
        /// Abort the Start Fitting workflow
        /// </summary>
        internal void Abort()
        {
            // Guarded so that a second Abort, or an Abort after completion, finds the instance
            // already null and does nothing.
            if (_StartFittingWFApp != null)
            {
                // WorkflowApplication.Abort ends the instance without letting its activities
                // finish. The Aborted callback then raises the completion event, while the fields
                // are cleared here rather than in that callback.
                _StartFittingWFApp.Abort();
                // Clearing the instance right away makes any GUI action still queued with the
                // active check skip itself, and turns later ResumeBookmark calls into no-ops.
                CleanUpStartFittingWF();
                // Restores the Wait cursor directly through ApplicationCursorManager rather than
                // through the adapter.
                ApplicationCursorManager.RestoreFromCursor(CursorType.Wait);
            }
        }

        /// <summary>
        /// Check to see if the fitting workflow is running
        /// </summary>
        internal bool IsRunning
        {
            get
            {
                // True from construction until cleanup, whether or not Begin has been called; Stop
                // alone does not make it false.
                return _StartFittingWFApp != null;
            }
        }

        #region Cleanup
        /// <summary>
        /// Release the references held for the running workflow.
        /// </summary>
        private void CleanUpStartFittingWF()
        {
            if (_AgentAdapter != null)
            {
                // The flag is cleared while the agent reference is still held; only then are the
                // references dropped.
                _AgentAdapter.IsWorkflowActive = false;
            }
            _AgentAdapter = null;
            // Setting the instance to null is the signal the rest of the class checks to see
            // whether a run has finished.
            _StartFittingWFApp = null;
            _StartFittingSide = Side.None;
        }

        /// <summary>
        /// Run the action on the GUI thread, skipping it if the workflow is no longer active when requested.
        /// </summary>
        /// <param name="action">The action to run.</param>
        /// <param name="checkWorkflowActive">Whether the action is skipped once the workflow is gone.</param>
        private void BeginInvoke(Action action, bool checkWorkflowActive = true)
        {
            // InvokeRequired being true means the caller is off the GUI thread, which is the
            // expected case for workflow callbacks and notifier events. The action is queued, and
            // this method returns at once without waiting for it.
            if (_BeginInvoke.InvokeRequired)
            {
                _BeginInvoke.BeginInvoke((Action)(() =>
                    {
                        // The active check runs when the GUI reaches the action, not when it was
                        // queued, so a run that completed or was aborted in between drops the
                        // action. Callers that must always run pass checkWorkflowActive as false.
                        if (checkWorkflowActive && _StartFittingWFApp == null)
                        {
                            return;
                        }
                        action();
                    }));
                return;
            }
            // Being on the GUI thread already is treated as an error rather than running the
            // action inline. The exception carries "Unknown" and the workflow name.
            throw new WorkflowBeginInvokeRequiredException("Unknown", _WorkflowName);
        }

        /// <summary>
        /// Resume the workflow at the given bookmark, if the workflow is still active.
        /// </summary>
        /// <param name="bookmarkName">The bookmark to resume.</param>
        /// <param name="result">The value handed to the workflow.</param>
        private void ResumeBookmark(string bookmarkName, object result)
        {
            // Answers that arrive after cleanup, such as a dialog closing after an abort, are
            // dropped here instead of reaching a finished instance.
            if (_StartFittingWFApp == null)
            {
                return;
            }
            // WorkflowApplication.ResumeBookmark hands result to the activity waiting on
            // bookmarkName, so the value's type must be the one that activity expects. That is why
            // the handlers pass bool, Side, NavigateViewType, tuples, or a bare new object() when
            // only a release is needed.
            _StartFittingWFApp.ResumeBookmark(bookmarkName, result);
        }

        /// <summary>
        /// Callback function for the Start Fitting WF after completion.
        /// </summary>
        /// <param name="e">Completion event arguments</param>
        private void StartFittingWorkflowCompletedAction(
            WorkflowApplicationCompletedEventArgs e)
        {
            // Cleanup comes first, so IsRunning is already false and queued GUI actions that check
            // for an active workflow skip themselves before any follow-up fitting below is
            // started.
            CleanUpStartFittingWF();

            // Both adapter flags are dealt with here on every completion, faulted or not. The
            // audiogram flags are processed with false here, whereas the abort and
            // unhandled-exception paths pass true.
            _StartFittingActivityAdapter.ResetStartFittingIsInProgressDueToCrosChanges();

            // Even if the user canceled while going through the Audiogram Conflict alert,
            // force AppRunner to process the new and old aids after we're all done
            _StartFittingActivityAdapter.ProcessSkipAudiogramConflictFlags(false);

            // checkWorkflowActive is false because cleanup has already set the instance to null;
            // with the default, the dialog-closing action would always be skipped.
            BeginInvoke(() =>
                {
                    // Close any open dialogs that have not been closed
                    _StartFittingActivityAdapter.CloseAllOpenFittingDialogs();
                }, checkWorkflowActive: false);


            // A faulted run, including one terminated from StartFittingWorkflowUnhandledException,
            // raises the completion event without reading outputs, so no follow-up fitting starts
            // and no session message is shown.
            if (e.CompletionState == ActivityInstanceState.Faulted)
            {
                InvokeStartFittingWorkflowCompletedEvent(EventArgs.Empty);
                return;
            }

            // Start new fitting if indicated
            bool startNewWorkflow = (bool)e.Outputs["ArgStartNewWorkflow"];
            // These outputs, along with ArgStartNewWorkflow above, must all be set by the
            // definition for a run that did not fault. The bool, FittingType, Side and DateTime
            // casts unbox directly, so each of those values must be present and of exactly that
            // type.
            FittingType newFittingType = (FittingType)e.Outputs["ArgNewFittingType"];
            Side newFittingSide = (Side)e.Outputs["ArgNewFittingSide"];
            GenericPair<IStartFittingAid> startFittingAids = (GenericPair<IStartFittingAid>)e.Outputs["ArgStartFittingAids"];
            object origRightSessionInstrument = e.Outputs["ArgRightSessionInstrument"];
            object origLeftSessionInstrument = e.Outputs["ArgLeftSessionInstrument"];

            bool sessionLoadedConfirmationDialogNeeded = (bool)e.Outputs["ArgSessionLoadedConfirmationDialogNeeded"];
            DateTime sessionLoadedConfirmationDate = (DateTime)e.Outputs["ArgSessionLoadedConfirmationDate"];

            // A follow-up fitting requested by the workflow is started through the adapter only
            // after this run's instance and agent flag have been cleared above.
            if (startNewWorkflow)
            {
                // Both swap-fit types record a launch with the source "Toast" before any further
                // check, so a swap fit without live fitting that is refused below is still
                // recorded as launched.
                if (newFittingType == FittingType.SwapFitWithLiveFitting ||
                    newFittingType == FittingType.SwapFitWithoutLiveFitting)
                {
                    // Notify the tracking data that a user has started swap fit after selecting session in the toast
                    Zenrovio.DataTracking.TrackData.SwapFitLaunched("Toast");
                }

                if (newFittingType == FittingType.SwapFitWithoutLiveFitting)
                {
                    // A swap fit without live fitting needs the original session instrument for
                    // every side it covers. For example, newFittingSide Left with
                    // origLeftSessionInstrument null goes to HandleInvalidSessionInstrument. A
                    // side value covering only Right, with just the left instrument null, still
                    // starts.
                    if ((origLeftSessionInstrument == null && newFittingSide.IsSideIncluded(Side.Left)) ||
                        (origRightSessionInstrument == null && newFittingSide.IsSideIncluded(Side.Right)))
                    {
                        _StartFittingActivityAdapter.HandleInvalidSessionInstrument();
                        // Do nothing with the Fitting State, as nothing changed.
                    }
                    else
                    {
                        _StartFittingActivityAdapter.StartNewFitting(newFittingSide, newFittingType, startFittingAids,
                             origRightSessionInstrument, origLeftSessionInstrument);
                    }
                }
                else
                {
                    // Every other follow-up type starts directly, even when a session instrument
                    // output is null.
                    _StartFittingActivityAdapter.StartNewFitting(newFittingSide, newFittingType, startFittingAids,
                                                                origRightSessionInstrument, origLeftSessionInstrument);
                }
            }

            // The session-loaded message does not depend on the follow-up decision; it is shown
            // whenever the workflow asks for it, using the date the workflow returned.
            if (sessionLoadedConfirmationDialogNeeded)
            {
                _StartFittingActivityAdapter.DisplaySessionConnectCompletionMsg(sessionLoadedConfirmationDate);
            }
            // Raised last, so subscribers are notified only after any follow-up fitting has been
            // started and any session message shown.
            InvokeStartFittingWorkflowCompletedEvent(EventArgs.Empty);
        }

        /// <summary>
        /// Callback function for the Start Fitting WF after being forcefully aborted
        /// </summary>
        /// <param name="e">Abort event arguments</param>
        private void StartFittingWorkflowAbortedAction(
            WorkflowApplicationAbortedEventArgs e)
        {
            // Unlike the completed callback, this one leaves the fields alone, since Abort in this
            // class clears them. No outputs are read, because WorkflowApplicationAbortedEventArgs
            // carries none.
            _StartFittingActivityAdapter.ResetStartFittingIsInProgressDueToCrosChanges();

            // Even if the user abort fitting because of a channel conflict,
            // force AppRunner to process the new and old aids after we're all done
            _StartFittingActivityAdapter.ProcessSkipAudiogramConflictFlags(true);

            // checkWorkflowActive is false so the dialogs close whether or not the instance has
            // already been cleared.
            BeginInvoke(() =>
                {
                    // Close any open dialogs that have not been closed
                    _StartFittingActivityAdapter.CloseAllOpenFittingDialogs();
                }, checkWorkflowActive: false);

            // Subscribers get the same event for an abort as for a completion, and EventArgs.Empty
            // carries nothing to tell the two apart.
            InvokeStartFittingWorkflowCompletedEvent(EventArgs.Empty);
        }

        /// <summary>
        /// Handle the exception and release the resources.
        /// </summary>
        /// <param name="e">The exception event args.</param>
        /// <returns>The UnhandledExceptionAction.</returns>
        private UnhandledExceptionAction StartFittingWorkflowUnhandledException(
            WorkflowApplicationUnhandledExceptionEventArgs e)
        {
            // This callback runs while the instance is still live, before the faulted completion
            // that follows it, which is where the fields are cleared.
            _StartFittingActivityAdapter.ResetStartFittingIsInProgressDueToCrosChanges();

            // Make sure any pending audiogram conflict amp settings are processed,
            // if called on the UI thread, proceed in a non async way, otherwise start this async so we can handle any calls to switch to the GUI Context
            _StartFittingActivityAdapter.ProcessSkipAudiogramConflictFlags(true);
            // Off the GUI thread, the exception report is queued and this method continues at
            // once; on the GUI thread, it is reported inline before returning.
            if (_BeginInvoke.InvokeRequired)
            {
                // The report goes straight to IBeginInvoke rather than through this class's
                // BeginInvoke, so it is neither skipped for an ended run nor turned into
                // WorkflowBeginInvokeRequiredException.
                _BeginInvoke.BeginInvoke((Action)(() => UnhandledExceptionManager.Instance.HandleUnhandledException(e.UnhandledException)));
            }
            else
            {
                UnhandledExceptionManager.Instance.HandleUnhandledException(e.UnhandledException);
            }

            // Terminate ends the instance and leads to the Completed callback with a Faulted
            // state, which raises the completion event without reading outputs.
            return UnhandledExceptionAction.Terminate;
        }
        #endregion cleanup

        #region Notifier handlers
        /// <summary>
        /// SyncAidsDuringPairing notifier event handling.
        /// </summary>
        private  void SyncAidsDuringPairing(object sender, SyncE2EEventArg e)
        {
            // Most handlers below follow this pattern: the body runs later on the GUI thread and
            // is dropped if the run has ended, the adapter does the work, and then the bookmark is
            // resumed. Here the bookmark is resumed with true once the sync call returns.
            BeginInvoke(() =>
                {
                    _StartFittingActivityAdapter.SyncE2EDuringPairing(e.FittingSide);
                    ResumeBookmark(e.BookmarkName, true);
                });
        }

        /// <summary>
        /// PromptForCurrentPatientIfNecessaryEvent notifier event handling.
        /// </summary>
        private  void PromptForCurrentPatientIfNecessaryEvent(object sender, PromptForCurrentPatientIfNecessaryEventArgs e)
        {
            BeginInvoke(() =>
                {
                    // When patient selection is skipped, the workflow is told no patient was
                    // selected, with no prompt and no cursor change.
                    if (BenchmarkController.CheckSkipPatientSelection())
                    {
                        ResumeBookmark(e.BookmarkName, false);
                        return;
                    }

                    // UpdateCursor with false lifts the Wait cursor while the prompt is shown, and
                    // true puts it back before the workflow continues.
                    // ShowCompatibleAndSwapFittableSessions uses the same pairing.
                    _StartFittingActivityAdapter.UpdateCursor(false, CursorType.Wait);
                    bool patientSelected = _StartFittingActivityAdapter.PromptForCurrentPatientIfNecessary();
                    _StartFittingActivityAdapter.UpdateCursor(true, CursorType.Wait);
                    ResumeBookmark(e.BookmarkName, patientSelected);
                }
            );
        }

        /// <summary>
        /// DisplayCannotPerformUpgradeEvent notifier event handling.
        /// </summary>
        private  void DisplayCannotPerformUpgrade(object sender, DisplayCannotPerformUpgradeEventArgs e)
        {
            BeginInvoke(() =>
                {
                    bool shouldResetFittingSide;
                    // The adapter returns the side to continue with and whether the fitting side
                    // should be reset. Both go back as a Tuple<Side, bool>, so the waiting
                    // activity must expect exactly that type.
                    Side fittingSide = _StartFittingActivityAdapter.DisplayCannotPerformUpgrade(e.BookmarkName, e.FittingSide, e.StartFittingAids, out shouldResetFittingSide);
                    Tuple<Side, bool> result = new Tuple<Side, bool>(fittingSide, shouldResetFittingSide);
                    ResumeBookmark(e.BookmarkName, result);
                });
        }

        /// <summary>
        /// UpdateCannotPerformUpgradeEvent notifier event handling.
        /// </summary>
        private  void UpdateCannotPerformUpgrade(object sender, DisplayCannotPerformUpgradeEventArgs e)
        {
            BeginInvoke(() =>
                {
                    _StartFittingActivityAdapter.UpdateCannotPerformUpgrade(e.BookmarkName, e.FittingSide, e.StartFittingAids);
                    // new object() carries no data; it only releases the activity waiting on the
                    // bookmark.
                    ResumeBookmark(e.BookmarkName, new object());
                });
        }

        /// <summary>
        /// DisplayFirmwareUpgradeRequiredEvent notifier event handling.
        /// </summary>
        private  void DisplayFirmwareUpgradeRequired(object sender, DisplayFirmwareUpgradeRequiredEventArgs e)
        {
            BeginInvoke(() =>
                {
                    Side fittingSide;
                    bool shouldResetFittingSide;
                    // The DialogResult, side and reset flag travel together as a
                    // Tuple<DialogResult, Side, bool>. e.AddingNewInstrument goes to the adapter
                    // but is not sent back to the workflow.
                    DialogResult result = _StartFittingActivityAdapter.DisplayFirmwareUpgradeRequired(e.BookmarkName, e.FittingSide, e.StartFittingAids, e.AddingNewInstrument, out fittingSide, out shouldResetFittingSide);
                    Tuple<DialogResult, Side, bool> resultInfo = new Tuple<DialogResult, Side, bool>(result, fittingSide, shouldResetFittingSide);
                    ResumeBookmark(e.BookmarkName, resultInfo);
                });
        }

        /// <summary>
        /// UpdateFirmwareUpgradeRequiredEvent notifier event handling.
        /// </summary>
        private  void UpdateFirmwareUpgradeRequired(object sender, DisplayFirmwareUpgradeRequiredEventArgs e)
        {
            BeginInvoke(() =>
                {
                    // Shares its event-args type with DisplayFirmwareUpgradeRequired, but does not
                    // pass AddingNewInstrument and resumes with a placeholder.
                    _StartFittingActivityAdapter.UpdateFirmwareUpgradeRequired(e.BookmarkName, e.FittingSide, e.StartFittingAids);
                    ResumeBookmark(e.BookmarkName, new object());
                });
        }
        /// <summary>
        /// ExitSessionEvent notifier event handling.
        /// </summary>
        private  void PromptToExitSession(object sender, PromptToExitSessionEventArgs e)
        {
            BeginInvoke(() =>
                {
                    // The workflow receives the adapter's yes-or-no answer; e.SavePromptOverride
                    // is passed through unchanged.
                    bool canStart = _StartFittingActivityAdapter.PromptToExitSession(e.StartFittingAids, e.SavePromptOverride);
                    ResumeBookmark(e.BookmarkName, canStart);
                });
        }
        /// <summary>
        /// TerminateFittingNotifier notifier event handling.
        /// </summary>
        private  void TerminateFitting(object sender, TerminateFittingEventArgs e)
        {
            BeginInvoke(() =>
                {
                    // Resumes with true whenever TerminateFitting returns, so this bookmark tells
                    // the workflow nothing about what was terminated.
                    _StartFittingActivityAdapter.TerminateFitting(e.FittingSide);
                    ResumeBookmark(e.BookmarkName, true);
                });
        }

        /// <summary>
        /// CanStartFittingNotifier notifier event handling.
        /// </summary>
        private  void CanStartFitting(object sender, CanStartFittingEventArgs e)
        {
            BeginInvoke(() =>
            {
                // The bookmark gets this initial answer even when a side fails below; a failed
                // side is dealt with here, not reported back.
                bool canStartFitting = _StartFittingActivityAdapter.CanStartFitting(e.FittingSide,
                                                                                    e.StartFittingAids, e.FittingType);
                //If we did start a fitting for a new instrument and it didn't get all the way open to a fitting screen (probably
                //because the read was incomplete), close the workflow and put everything back into it's previous state.
                if (canStartFitting)
                {
                    // SideHelper splits e.FittingSide into single sides, which are started in
                    // turn. The first failure terminates that side and stops the loop, so sides
                    // after it are neither started nor terminated. For example, two sides where
                    // the first fails to open give one TerminateFittingDueToIncompleteRead call
                    // and no start attempt for the second.
                    foreach (Side s in new SideHelper(e.FittingSide).SingleSideIterator)
                    {
                        bool isFitting = _StartFittingActivityAdapter.StartNewFittingWithConnectedInstrument(s, e.FittingType);
                        if (!isFitting)
                        {
                            // Since app is showing, don't abort all fittings
                            _StartFittingActivityAdapter.TerminateFittingDueToIncompleteRead(s, true, false);
                            break;
                        }
                    }
                }

                ResumeBookmark(e.BookmarkName, canStartFitting);
            });
        }

        /// <summary>
        /// GetConnectedSideNotifier notifier event handling.
        /// </summary>
        private  void GetConnectedSide(object sender, GetConnectedSideEventArgs e)
        {
            // Runs on whatever thread raised the event, with no GUI marshaling and no queued
            // active check; only ResumeBookmark's null check applies. The adapter's Side goes back
            // to the workflow directly.
            ResumeBookmark(e.BookmarkName, _StartFittingActivityAdapter.GetConnectedSide());
        }

        /// <summary>
        /// CheckForWirelessPairingConflictsNotifier notifier event handling.
        /// </summary>
        private  void CheckForWirelessPairingConflicts(object sender, CheckForWirelessPairingConflictsEventArgs e)
        {
            BeginInvoke(() =>
                {
                    // Resumes with whether resolving the pairing conflicts changed the wireless
                    // configuration.
                    bool configurationChanged = _StartFittingActivityAdapter.PromptToResolveWirelessPairingConflicts(e.BookmarkName, e.FittingSide, e.AddingNewInstrument);
                    ResumeBookmark(e.BookmarkName, configurationChanged);
                });
        }
        /// <summary>
        /// CheckForPediatricConflicts notifier event handling
        /// </summary>
        private  void CheckForPediatricConflicts(object sender, CheckForPediatricConflictsEventArgs e)
        {
            BeginInvoke(
                () =>
                {
                    // The workflow supplies a default view and gets back the view the adapter
                    // picks. The same NavigateViewType-in, NavigateViewType-out shape recurs in
                    // several check handlers below.
                    NavigateViewType viewToNavigate = _StartFittingActivityAdapter.CheckForPediatricConflicts(e.FittingSide, e.DefaultViewType);
                    ResumeBookmark(e.BookmarkName, viewToNavigate);
                });
        }
        /// <summary>
        /// SetWirelessPropertiesNotifier notifier event handling.
        /// </summary>
        private  void SetWirelessProperties(object sender, SetWirelessPropertiesEventArgs e)
        {
            BeginInvoke(() =>
            {
                // Resumes with a placeholder once the adapter has applied the wireless properties
                // for the side and aids.
                _StartFittingActivityAdapter.SetWirelessProperties(e.FittingSide, e.StartFittingAids);
                ResumeBookmark(e.BookmarkName, new object());
            });
        }

        /// <summary>
        /// ClearHearingAidLockCodeNotifier notifier event handling.
        /// </summary>
        private  void ClearHearingAidLockCode(object sender, ClearHearingAidLockCodeEventArgs e)
        {
            BeginInvoke(() =>
                {
                    _StartFittingActivityAdapter.ClearHearingAidLockCode(e.FittingSide);

                    ResumeBookmark(e.BookmarkName, new object());
                });
        }

        /// <summary>
        /// GetSidesThatHaveRechargableBatteriesInstalled notifier event handling.
        /// </summary>
        private  void GetSidesThatHaveRechargableBatteriesInstalled(object sender, GetSidesThatHaveRechargableBatteriesInstalledEventArgs e)
        {
            BeginInvoke(() =>
                {
                    // Resumes with the side the adapter returns for canceling because of
                    // rechargeable batteries; this handler itself cancels nothing.
                    Side cancelSide = _StartFittingActivityAdapter.CancelFittingDueToRechargeableBatteriesSide(e.FittingSide);

                    ResumeBookmark(e.BookmarkName, cancelSide);
                }
            );
        }

        /// <summary>
        /// CheckForAudiogramConflictNotifier notifier event handling.
        /// </summary>
        private  void CheckForAudiogramConflict(object sender, CheckForAudiogramConflictEventArgs e)
        {
            BeginInvoke(() =>
            {
                // The adapter's result goes back to the workflow as an untyped object, so the
                // waiting activity decides how to read it.
                object newType = _StartFittingActivityAdapter.CheckForAudiogramConflict(e.FittingSide, e.Type, e.AddingNewInstrument, e.SelectedSession, e.RightSessionInstrument, e.LeftSessionInstrument);
                ResumeBookmark(e.BookmarkName, newType);
            });
        }

        /// <summary>
        /// CheckForInvalidAudiogramNotifier notifier event handling.
        /// </summary>
        private  void CheckForInvalidAudiogram(object sender, CheckForInvalidAudiogramEventArgs e)
        {
            BeginInvoke(() =>
            {
                // Uses no event data besides the bookmark name.
                _StartFittingActivityAdapter.CheckForInvalidAudiogram();
                ResumeBookmark(e.BookmarkName, new object());
            });
        }

        /// <summary>
        /// CreateControllersNotifier notifier event handling.
        /// </summary>
        private  void CreateControllers(object sender, CreateControllersEventArgs e)
        {
            BeginInvoke(() =>
            {
                // Passes the side, type, new-instrument flag and fitting condition through to the
                // adapter, then resumes with a placeholder.
                _StartFittingActivityAdapter.CreateControllers(e.FittingSide, e.Type, e.AddingNewInstrument, e.FittingCondition);
                ResumeBookmark(e.BookmarkName, new object());
            });
        }

        /// <summary>
        /// SetToShipSettingsNotifier notifier event handling.
        /// </summary>
        private  void SetToShipSettings(object sender, SetToShipSettingsEventArgs e)
        {
            BeginInvoke(() =>
            {
                // Resumes with the view the adapter returns after applying ship settings for the
                // side.
                NavigateViewType viewToNavigate = _StartFittingActivityAdapter.SetToShipSettings(e.FittingSide);
                ResumeBookmark(e.BookmarkName, viewToNavigate);
            });
        }

        /// <summary>
        /// CheckForReceiverChangeNotifier notifier event handling.
        /// </summary>
        private  void CheckForReceiverChange(object sender, CheckForReceiverChangeEventArgs e)
        {
            BeginInvoke(() =>
            {
                // The workflow's current view goes in and the adapter's chosen view comes back.
                // The initial-experience, auto-path, fitting-formula, model-update and lock-code
                // handlers use the same shape.
                NavigateViewType viewToNavigate = _StartFittingActivityAdapter.CheckForReceiverChange(e.FittingSide, e.ViewType);
                ResumeBookmark(e.BookmarkName, viewToNavigate);
            });
        }

        /// <summary>
        /// CheckForInitialExperienceManagerNotifier notifier event handling.
        /// </summary>
        private  void CheckForInitialExperienceManager(object sender, CheckForInitialExperienceManagerEventArgs e)
        {
            BeginInvoke(() =>
            {
                NavigateViewType viewToNavigate = _StartFittingActivityAdapter.CheckForInitialExperienceManager(e.FittingSide, e.ViewType);
                ResumeBookmark(e.BookmarkName, viewToNavigate);
            });
        }

        /// <summary>
        /// CheckForResolveDifferencesNotifier notifier event handling.
        /// </summary>
        private  void CheckForResolveDifferences(object sender, CheckForResolveDifferencesEventArgs e)
        {
            BeginInvoke(() =>
            {
                // Resumes with a placeholder, so the workflow learns nothing from this bookmark
                // about whether differences were found.
                _StartFittingActivityAdapter.CheckForResolveDifferences(e.FittingSide);
                ResumeBookmark(e.BookmarkName, new object());
            });
        }

        /// <summary>
        /// CheckForUserControlDialogNotifier notifier event handling.
        /// </summary>
        private  void CheckForUserControlDialog(object sender, CheckForUserControlDialogEventArgs e)
        {
            BeginInvoke(() =>
            {
                _StartFittingActivityAdapter.CheckForUserControlDialog(e.FittingSide);
                ResumeBookmark(e.BookmarkName, new object());
            });
        }

        /// <summary>
        /// CheckForAutoPathNotifier notifier event handling.
        /// </summary>
        private  void CheckForAutoPath(object sender, CheckForAutoPathEventArgs e)
        {
            BeginInvoke(() =>
            {
                NavigateViewType viewToNavigate = _StartFittingActivityAdapter.CheckForAutoPath(e.FittingSide, e.ViewType);
                ResumeBookmark(e.BookmarkName, viewToNavigate);
            });
        }

        /// <summary>
        /// CheckForFittingFormulaConflict notifier event handling.
        /// </summary>
        private  void CheckForFittingFormulaConflict(object sender, CheckForFittingFormulaConflictEventArgs e)
        {
            BeginInvoke(() =>
            {
                NavigateViewType viewToNavigate = _StartFittingActivityAdapter.CheckForFittingFormulaConflict(e.FittingSide, e.ViewType);
                ResumeBookmark(e.BookmarkName, viewToNavigate);
            });
        }

        /// <summary>
        /// CheckForWirelessSettingsConflict notifier event handling.
        /// </summary>
        private  void CheckForWirelessSettingsConflict(object sender, CheckForWirelessSettingsConflictEventArgs e)
        {
            // Unlike the handlers above, this one blocks the thread that raised the event until
            // the GUI step has run, repeating while the adapter reports that a retry is needed.
            AutoResetEvent _wscrEvent = new AutoResetEvent(false);
            while (true)
            {
                // Each attempt starts with the event unset and retryNeeded false. The GUI lambda
                // captures this attempt's retryNeeded and writes it through the out argument
                // before signaling.
                _wscrEvent.Reset();
                bool retryNeeded = false;
                // checkWorkflowActive is false on purpose: the lambda does its own null check and
                // signals either way, whereas an action skipped by BeginInvoke would never call
                // Set.
                BeginInvoke(() =>
                {
                    if (_StartFittingWFApp == null)
                    {
                        // If the run has ended, the waiting thread is released with retryNeeded
                        // still false, so the loop exits without resuming the bookmark.
                        _wscrEvent.Set();
                        return;
                    }
                    NavigateViewType viewToNavigate = _StartFittingActivityAdapter.CheckForWirelessSettingsConflict(e.FittingSide, e.ViewType, out retryNeeded);
                    // Set is called before ResumeBookmark, so the waiting thread may wake while
                    // the resume is still under way on the GUI thread.
                    _wscrEvent.Set();
                    if (!retryNeeded)
                    {
                        ResumeBookmark(e.BookmarkName, viewToNavigate);
                    }
                }, checkWorkflowActive: false);
                // If the adapter call throws before Set, this wait never returns and the thread
                // stays blocked.
                _wscrEvent.WaitOne();
                // For example, if the first attempt reports retryNeeded true, the thread sleeps
                // 250 ms and queues a second attempt. When that one reports false, the bookmark
                // has been resumed with its view and the loop ends.
                if (!retryNeeded)
                {
                    break;
                }
                // The 250 ms pause happens on the waiting thread, so the GUI thread is free
                // between attempts.
                Thread.Sleep(250);
            }
        }

        /// <summary>
        /// CheckForCROSRestartFittingNotifier notifier event handling.
        /// </summary>
        private  void CheckForCROSRestartFitting(object sender, CheckForCROSRestartFittingEventArgs e)
        {
            // Same blocking retry loop as CheckForWirelessSettingsConflict, with the CROS restart
            // check as the GUI step.
            AutoResetEvent _crosRestartEvent = new AutoResetEvent(false);
            while (true)
            {
                _crosRestartEvent.Reset();
                bool retryNeeded = false;
                BeginInvoke(() =>
                {
                    if (_StartFittingWFApp == null)
                    {
                        _crosRestartEvent.Set();
                        return;
                    }
                    // retryNeeded decides both whether the bookmark is resumed now and whether the
                    // loop below tries again.
                    NavigateViewType viewToNavigate = _StartFittingActivityAdapter.CheckForCROSRestartFitting(e.FittingSide, e.ViewType, out retryNeeded);
                    _crosRestartEvent.Set();
                    if (!retryNeeded)
                    {
                        ResumeBookmark(e.BookmarkName, viewToNavigate);
                    }
                }, checkWorkflowActive: false);
                _crosRestartEvent.WaitOne();
                if (!retryNeeded)
                {
                    break;
                }
                Thread.Sleep(250);
            }
        }

        /// <summary>
        /// CheckForCROSSynchronizationNotifier notifier event handling.
        /// </summary>
        private  void CheckForCROSSynchronization(object sender, CheckForCROSSynchronizationEventArgs e)
        {
            // Same blocking retry loop again, with the CROS synchronization check as the GUI step.
            AutoResetEvent _crosSyncEvent = new AutoResetEvent(false);
            while (true)
            {
                _crosSyncEvent.Reset();
                bool retryNeeded = false;
                BeginInvoke(() =>
                {
                    if (_StartFittingWFApp == null)
                    {
                        _crosSyncEvent.Set();
                        return;
                    }
                    // When the run has already ended, the check above means this adapter call is
                    // never made for that attempt.
                    NavigateViewType viewToNavigate = _StartFittingActivityAdapter.CheckForCROSSynchronization(e.FittingSide, e.ViewType, out retryNeeded);
                    _crosSyncEvent.Set();
                    if (!retryNeeded)
                    {
                        ResumeBookmark(e.BookmarkName, viewToNavigate);
                    }
                }, checkWorkflowActive: false);
                _crosSyncEvent.WaitOne();
                if (!retryNeeded)
                {
                    break;
                }
                Thread.Sleep(250);
            }
        }

        /// <summary>
        /// UpdateFittingModelAndControllerNotifier notifier event handling.
        /// </summary>
        private  void UpdateFittingModelAndController(object sender, UpdateFittingModelAndControllerEventArgs e)
        {
            BeginInvoke(() =>
            {
                // Resumes with the view the adapter returns after updating the fitting model and
                // controller for the side.
                NavigateViewType viewToNavigate = _StartFittingActivityAdapter.UpdateFittingModelAndController(e.FittingSide, e.ViewType);
                ResumeBookmark(e.BookmarkName, viewToNavigate);
            });
        }

        /// <summary>
        /// NavigateToStartingViewNotifier notifier event handling.
        /// </summary>
        private void NavigateToStartingView(object sender, NavigateToStartingViewEventArgs e)
        {
            BeginInvoke(() =>
            {
                // Unlike NavigateToView, this also passes the fitting type along with the view.
                _StartFittingActivityAdapter.NavigateToStartingView(e.ViewType, e.FittingType);
                ResumeBookmark(e.BookmarkName, new object());
            });
        }

        /// <summary>
        /// NavigateToViewNotifier notifier event handling.
        /// </summary>
        private void NavigateToView(object sender, NavigateToViewEventArgs e)
        {
            BeginInvoke(() =>
            {
                _StartFittingActivityAdapter.NavigateToView(e.ViewType);
                ResumeBookmark(e.BookmarkName, new object());
            });
        }

        /// <summary>
        /// ReceiverUpdateExitSessionNotifier notifier event handling.
        /// </summary>
        private void ReceiverUpdateExitSession(object sender, ReceiverUpdateExitSessionEventArgs e)
        {
            BeginInvoke(() =>
            {
                _StartFittingActivityAdapter.ReceiverUpdateExitSession();
                ResumeBookmark(e.BookmarkName, new object());
            });
        }

        /// <summary>
        /// CreateFittingConditionNotifier notifier event handling.
        /// </summary>
        private  void CreateFittingCondition(object sender, CreateFittingConditionEventArgs e)
        {
            BeginInvoke(() =>
            {
                // The fitting condition the adapter builds goes back to the workflow as an untyped
                // object.
                object fittingCondition = _StartFittingActivityAdapter.CreateFittingCondition(e.FittingSide, e.Type);
                ResumeBookmark(e.BookmarkName, fittingCondition);
            });
        }

        /// <summary>
        /// UpdateWirelessPairingConflictsNotifier notifier event handling.
        /// </summary>
        private  void UpdateWirelessPairingConflicts(object sender, CheckForWirelessPairingConflictsEventArgs e)
        {
            BeginInvoke(() =>
            {
                // Shares CheckForWirelessPairingConflictsEventArgs with the check handler but uses
                // only its bookmark name.
                _StartFittingActivityAdapter.UpdateWirelessPairingConflicts();
                ResumeBookmark(e.BookmarkName, new object());
            });
        }

        /// <summary>
        /// ShowCompatibleAndSwapFittableSessionsNotifier notifier event handling.
        /// </summary>
        private  void ShowCompatibleAndSwapFittableSessions(object sender, ShowCompatibleAndSwapFittableSessionsEventArgs e)
        {
            // Here the bookmark is not resumed when the GUI action finishes. The adapter receives
            // resumeAction and calls it with the selected session, possibly after the GUI action
            // has returned. resumeAction does not marshal itself, so it runs on the adapter's
            // calling thread, and its cursor call runs even if the run has ended and the resume is
            // dropped.
            Action<object> resumeAction = (selectedSession) =>
                                              {
                                                  ResumeBookmark(e.BookmarkName, selectedSession);
                                                  _StartFittingActivityAdapter.UpdateCursor(true, CursorType.Wait);
                                              };
            BeginInvoke(() =>
            {
                // The Wait cursor is lifted while sessions are shown and set again by resumeAction
                // once the choice has been handed back.
                _StartFittingActivityAdapter.UpdateCursor(false, CursorType.Wait);
                _StartFittingActivityAdapter.ShowCompatibleAndSwapFittableSessions(e.FittingSide, e.ShowSwapFitSessions, resumeAction);
            });
        }

        /// <summary>
        /// NavigateToFittingFromNonFittingScreen notifier event handling.
        /// </summary>
        private  void NavigateToFittingFromNonFittingScreen(object sender, NavigateToFittingFromNonFittingScreenEventArgs e)
        {
            BeginInvoke(() =>
            {
                _StartFittingActivityAdapter.NavigateToFittingFromNonFittingScreen(e.FittingSide);
                ResumeBookmark(e.BookmarkName, new object());
            });
        }

        /// <summary>
        /// CheckIfIsInTestModeNotifier notifier event handling.
        /// </summary>
        private  void CheckIfIsInTestMode(object sender, CheckIfIsInTestModeEventArgs e)
        {
            BeginInvoke(() =>
            {
                // The bookmark name is also passed to the adapter, and the bookmark is then
                // resumed with a placeholder right after that call returns.
                _StartFittingActivityAdapter.CheckIfIsInTestMode(e.BookmarkName);
                ResumeBookmark(e.BookmarkName, new object());
            });
        }

        /// <summary>
        /// RefreshExitTestModeNotifier notifier event handling.
        /// </summary>
        private  void RefreshExitTestMode(object sender, RefreshExitTestModeEventArgs e)
        {
            BeginInvoke(() =>
            {
                _StartFittingActivityAdapter.RefreshExitTestMode();
                ResumeBookmark(e.BookmarkName, new object());
            });
        }

        /// <summary>
        /// SetCursorTypeNotifier notifier event handling.
        /// </summary>
        private void SetCursorType(object sender, SetCursorTypeEventArgs e)
        {
            // Cursor changes run even after the run has ended, because checkWorkflowActive is
            // false, and no bookmark is resumed. Passing true sets e.CursorType.
            BeginInvoke(() =>
            {
                _StartFittingActivityAdapter.UpdateCursor(true, e.CursorType);
            },
                checkWorkflowActive: false);
        }

        /// <summary>
        /// RestoreFromCursorNotifier notifier event handling.
        /// </summary>
        private void RestoreFromCursor(object sender, RestoreFromCursorEventArgs e)
        {
            BeginInvoke(() =>
            {
                // Passing false restores from e.CursorType, mirroring SetCursorType.
                _StartFittingActivityAdapter.UpdateCursor(false, e.CursorType);
            },
                checkWorkflowActive: false);
        }

        /// <summary>
        /// StopWirelessInstrumentConnectionNotifier notifier event handling.
        /// </summary>
        private void StopWirelessInstrumentConnection(object sender, StopWirelessInstrumentConnectionEventArgs e)
        {
            BeginInvoke(
            () =>
            {
                // Resumes with a placeholder once the adapter has stopped the wireless connection
                // for the side.
                _StartFittingActivityAdapter.StopWirelessInstrumentConnection(e.FittingSide);
                ResumeBookmark(e.BookmarkName, new object());
            });
        }

        /// <summary>
        /// CheckHearingAidLockCodeNotifier notifier event handling.
        /// </summary>
        private  void CheckHearingAidLockCode(object sender, CheckHearingAidLockCodeEventArgs e)
        {
            BeginInvoke(() =>
            {
                NavigateViewType viewToNavigate = _StartFittingActivityAdapter.CheckHearingAidLockCode(e.FittingSide, e.ViewType);
                ResumeBookmark(e.BookmarkName, viewToNavigate);
            });
        }

        /// <summary>
        /// CheckBrandingSoftwareCodeNotifier notifier event handling.
        /// </summary>
        private  void CheckBrandingSoftwareCode(object sender, CheckBrandingSoftwareCodeEventArgs e)
        {
            BeginInvoke(() =>
            {
                // The branding notifier is served by the adapter's CheckIsBrandedBySuite, and only
                // a placeholder goes back to the workflow.
                _StartFittingActivityAdapter.CheckIsBrandedBySuite(e.FittingSide);
                ResumeBookmark(e.BookmarkName, new object());
            });
        }

        /// <summary>
        /// CheckForVoiceIndicatorUpdateNotifier notifier event handling.
        /// </summary>
        private  void CheckForVoiceIndicatorUpdate(object sender, CheckForVoiceIndicatorUpdateEventArgs e)
        {
            BeginInvoke(() =>
            {
                // Resumes with a placeholder once the voice indicator check for the side returns.
                _StartFittingActivityAdapter.CheckForVoiceIndicatorUpdate(e.FittingSide);
                ResumeBookmark(e.BookmarkName, new object());
            });
        }
        #endregion Notifier Handlers
    }
}
