using ProgrammerNotRespondingException = Zenrovio.Hia.Audiology.Communications.ProgrammerNotRespondingException;
using System;
using System.Activities;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using Zenrovio.Framework.Logging;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Fitting.Communications;
using Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers;
using Zenrovio.Inspire.Framework.Communications.CommWorkFlow.WorkflowTracking;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.UnhandledExceptions;
using Zenrovio.Inspire.OfficeSystem;
using InspireTranslate = Zenrovio.Inspire.Framework.GlobalResources.UITranslator;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows
{
	public class InstrumentConnectionStatusWorkflowModel
	{
        private readonly IInstrumentActivityAdapter _InstrumentActivityAdapter;
        private readonly IBeginInvoke _BeginInvoke;
        private readonly IConnectedAidWFAdapter _ConnectedAidWFAdapter;
        private ICommunicationAgentAdapter _AgentAdapter;
        private readonly InterruptibleDelay _interruptibleDelay;

        private WorkflowApplication _InstrumentConnectionStatusWFApp;
        private AutoResetEvent _InstrumentConnectionStatusComplete;

        public event EventHandler InstrumentStatusWorkflowCompletedEvent;

        public void InvokeInstrumentStatusWorkflowCompletedEvent(EventArgs e)
        {
            // Not thread-safe against a handler being removed between the check and the call. It
            // is raised on the workflow thread that completes the run.
            if (InstrumentStatusWorkflowCompletedEvent != null)
            {
                InstrumentStatusWorkflowCompletedEvent(this, e);
            }
        }

        //cache workflow for all AMES
        private static InstrumentStatusWorkflow _CachedWorkflow;
        private readonly object _Lock = new object();
        private static readonly object _CachedWorkflow_Lock = new object();
        /// <summary>
        /// Create the cachedworkflow for the entire AME.
        /// </summary>
        /// <returns>The cached instrument status workflow.</returns>
        private static InstrumentStatusWorkflow GetCachedWorkflow()
        {
            // The lock makes sure the workflow definition is built and its metadata cached only
            // once per process, even if several models are constructed at the same moment.
            lock (_CachedWorkflow_Lock)
            {
                if (_CachedWorkflow == null)
                {
                    //create new instrument status workflow
                    BasicLogManager.GetLogger(typeof(InstrumentConnectionStatusWorkflowModel)).Info("Creating InstrumentStatusWorkflow");
                    _CachedWorkflow = new InstrumentStatusWorkflow();
                    //cache metadata
                    BasicLogManager.GetLogger(typeof(InstrumentConnectionStatusWorkflowModel)).Info("Caching metadata for InstrumentStatusWorkflow");
                    // Caching metadata here makes the first Run skip that cost.
                    // CreateCachedWorkflow calls this early for the same reason.
                    WorkflowInspectionServices.CacheMetadata(_CachedWorkflow);
                    BasicLogManager.GetLogger(typeof(InstrumentConnectionStatusWorkflowModel)).Info("Finished creating InstrumentStatusWorkflow");
                }
                return _CachedWorkflow;
            }            
        }

        /// <summary>
        /// Loads the instrument status workflow into the AME memory but does not start it.
        /// </summary>
        /// <remarks>
        /// This is intended to be called explicitly on AME startup so that the
        /// instrument status workflow will not initially delay the first connection
        /// when in an AME that does not use the remoting model.
        /// </remarks>
        public static void CreateCachedWorkflow()
        {
            GetCachedWorkflow();
        }

        public InstrumentConnectionStatusWorkflowModel(IInstrumentActivityAdapter instrumentActivityAdapter,
            IBeginInvoke beginInvoke,
            IInstrumentConnectionStatusWorkflowData instrumentConnectionStatusWorkflowData)
        {
            BasicLogManager.GetLogger(typeof(InstrumentConnectionStatusWorkflowModel)).Info("Creating InstrumentConnectionStatusWorkflowModel");
            _InstrumentActivityAdapter = instrumentActivityAdapter;
            _BeginInvoke = beginInvoke;            
            _ConnectedAidWFAdapter = instrumentConnectionStatusWorkflowData.ConnectedAidWFAdapter;
            _AgentAdapter = instrumentConnectionStatusWorkflowData.AgentAdapter;
            _interruptibleDelay = instrumentConnectionStatusWorkflowData.InterruptibleDelay;

            string handleParserProgrammerType = "";
            try
            {
                // The programmer type only adds a suffix to the workflow's thread name. If parsing
                // fails, the suffix is left empty and construction continues.
                handleParserProgrammerType =  ProgrammerHandleParser.ParseHandle(_AgentAdapter.CommunicationsMgr.ProgrammerHandle, false).ProgrammerType.ToString();
            }
            catch (Exception) // Supress the exception
            {
            }

            // Each model gets its own WorkflowApplication over the shared, already-cached
            // definition. The argument names must match the workflow's declared arguments.
            _InstrumentConnectionStatusWFApp = new WorkflowApplication(GetCachedWorkflow(),
                new Dictionary<string, object>()
				{
                    {"ArgAgentAdapter" ,  instrumentConnectionStatusWorkflowData.AgentAdapter},
                    {"ArgInstrumentActivityAdapter" , _InstrumentActivityAdapter},
                    {"ArgSide", instrumentConnectionStatusWorkflowData.InstrumentSide},
                    {"ArgRunOnce", instrumentConnectionStatusWorkflowData.RunOnce},
                    {"ArgNodeAddress", instrumentConnectionStatusWorkflowData.NodeAddress},
                    {"ArgInterruptibleDelay", instrumentConnectionStatusWorkflowData.InterruptibleDelay},
                    {"ArgReconnectDetector" , _ConnectedAidWFAdapter},
                    {"ArgInitialConnectionStatus", instrumentConnectionStatusWorkflowData.InitialConnectionStatus},
                    {"ArgThreadName", "InstrumentStatusWorkflowThread " + instrumentConnectionStatusWorkflowData.InstrumentSide + handleParserProgrammerType},
                    {"ArgMustConnectUnsecured", instrumentConnectionStatusWorkflowData.MustConnectUnsecured},
                    {"ArgIsPublicAddress", instrumentConnectionStatusWorkflowData.IsPublicAddress}
				});

            // Both callbacks must be attached before Run is called. Completed is the only place
            // that releases WaitForFinished.
            _InstrumentConnectionStatusWFApp.Completed = InstrumentConnectionStatusWorkflowCompletedAction;
            _InstrumentConnectionStatusWFApp.OnUnhandledException = InstrumentConnectionStatusWorkflowUnhandledException;

            UpdateInstrumentConnectionStatusNotifier updateInstrumentConnectionStatusNotifier =
                new UpdateInstrumentConnectionStatusNotifier();
            updateInstrumentConnectionStatusNotifier.UpdateInstrumentConnectionStatusEvent +=
                UpdateInstrumentConnectionStatusEvent;
            // Each notifier is an extension that workflow activities look up and raise events on.
            // Every event is wired to its handler before the notifier is added, so no raised event
            // goes unhandled.
            _InstrumentConnectionStatusWFApp.Extensions.Add(updateInstrumentConnectionStatusNotifier);

            DisplayWirelessRecoverySucceededNotifier displayWirelessRecoverySucceededNotifier = 
                new DisplayWirelessRecoverySucceededNotifier();
            displayWirelessRecoverySucceededNotifier.DisplayWirelessRecoverySucceededEvent +=
                DisplayWirelessRecoverySucceededEvent;
            _InstrumentConnectionStatusWFApp.Extensions.Add(displayWirelessRecoverySucceededNotifier);

            DisplayWirelessRecoveryPopupNotifier displayWirelessRecoveryPopupNotifier = new DisplayWirelessRecoveryPopupNotifier();
            displayWirelessRecoveryPopupNotifier.DisplayWirelessRecoveryPopupEvent += DisplayWirelessRecoveryPopupEvent;
            _InstrumentConnectionStatusWFApp.Extensions.Add(displayWirelessRecoveryPopupNotifier);

            CheckReceiverRIDNotifier checkReceiverRIDNotifier = new CheckReceiverRIDNotifier();
            checkReceiverRIDNotifier.CheckReceiverRIDEvent += CheckReceiverRIDEvent;
            _InstrumentConnectionStatusWFApp.Extensions.Add(checkReceiverRIDNotifier);

            RecoveryInProgressNotifier recoveryInProgressNotifier = new RecoveryInProgressNotifier();
            recoveryInProgressNotifier.RecoveryInProgressChanged += RecoveryInProgressChanged;
            _InstrumentConnectionStatusWFApp.Extensions.Add(recoveryInProgressNotifier);

            UpdateWirelessAidLevelsNotifier updateWirelessAidLevelsNotifier = new UpdateWirelessAidLevelsNotifier();
            updateWirelessAidLevelsNotifier.UpdateWirelessAidLevelsEvent += UpdateWirelessAidLevelsEvent;
            _InstrumentConnectionStatusWFApp.Extensions.Add(updateWirelessAidLevelsNotifier);

            DisplayInitiateWirelessConnectionAddressExceptionNotifier displayInitiateWirelessConnectionAddressExceptionNotifier = new DisplayInitiateWirelessConnectionAddressExceptionNotifier();
            displayInitiateWirelessConnectionAddressExceptionNotifier.DisplayInitiateWirelessConnectionAddressExceptionEvent += DisplayInitiateWirelessConnectionAddressExceptionEvent;
            _InstrumentConnectionStatusWFApp.Extensions.Add(displayInitiateWirelessConnectionAddressExceptionNotifier);

            IdentifyErrorsNotifier identifyErrorsNotifier = new IdentifyErrorsNotifier();
            identifyErrorsNotifier.AidAndCatalogNotCompatible += AidAndCatalogNotCompatibleEvent;
            identifyErrorsNotifier.AidNeedsNewVersionOfInspire += AidNeedsNewVersionOfInspireEvent;
            identifyErrorsNotifier.AidIsPiccoloDevice += AidIsPiccoloDeviceEvent;
            identifyErrorsNotifier.AidNotReadyToBeFit += AidNotReadyToBeFitEvent;
            identifyErrorsNotifier.ExceptionDuringIdentify += ExceptionDuringIdentifyEvent;
            _InstrumentConnectionStatusWFApp.Extensions.Add(identifyErrorsNotifier);

            ReconnectNotifier reconnectNotifier = new ReconnectNotifier();
            reconnectNotifier.BeginReconnectEvent += HandleBeginReconnect;
            reconnectNotifier.CompleteReconnectEvent += HandleCompleteReconnect;
            _InstrumentConnectionStatusWFApp.Extensions.Add(reconnectNotifier);

            ReconnectExceptionNotifier reconnectExceptionNotifier = new ReconnectExceptionNotifier();
            reconnectExceptionNotifier.DisplayReceonnectExceptionEvent += HandleReconnectException;
            _InstrumentConnectionStatusWFApp.Extensions.Add(reconnectExceptionNotifier);

            UpdateReadProgressNotifier updateReadProgressNotifier = new UpdateReadProgressNotifier();
            updateReadProgressNotifier.IdentifyComplete += IdentifyCompletedEvent;
            updateReadProgressNotifier.ReadProgress += ReadProgressEvent;
            updateReadProgressNotifier.ReadIsReadyToFit += ReadIsReadyToFit;
            updateReadProgressNotifier.ReadFinished += ReadFinishedEvent;
            updateReadProgressNotifier.ReadInProgressChanged += ReadInProgressChangedEvent;
            updateReadProgressNotifier.ReadException += ReadExceptionEvent;
            _InstrumentConnectionStatusWFApp.Extensions.Add(updateReadProgressNotifier);

            TerminateFittingDueToIncompleteReadNotifier terminateFittingDueToIncompleteReadNotifier = new TerminateFittingDueToIncompleteReadNotifier();
            terminateFittingDueToIncompleteReadNotifier.FittingTerminatedDueToIncompleteRead += TerminateFittingDueToIncompleteRead;
            _InstrumentConnectionStatusWFApp.Extensions.Add(terminateFittingDueToIncompleteReadNotifier);

            ForceLiveDisconnectModeNotifier forceAvDisconnectModeNotifier = new ForceLiveDisconnectModeNotifier();
            forceAvDisconnectModeNotifier.ForceLiveDisconnectModeEvent += ForceLiveDisconnectMode;
            _InstrumentConnectionStatusWFApp.Extensions.Add(forceAvDisconnectModeNotifier);

            ClearCurrentInstrumentStateNotifier clearCurrentInstrumentStateNotifier = new ClearCurrentInstrumentStateNotifier();
            clearCurrentInstrumentStateNotifier.ClearCurrentInstrumentStateEvent += ClearCurrentInstrumentState;
            _InstrumentConnectionStatusWFApp.Extensions.Add(clearCurrentInstrumentStateNotifier);

            GetIsInLiveFittingNotifier inLiveFittingNotifier = new GetIsInLiveFittingNotifier();
            inLiveFittingNotifier.GetIsInLiveFittingEvent += inLiveFittingNotifier_GetIsInLiveFittingEvent;
            _InstrumentConnectionStatusWFApp.Extensions.Add(inLiveFittingNotifier);

            DefaultWorkflowTrackingParticipant tracking = new DefaultWorkflowTrackingParticipant("InstrumentWF(Side: " + instrumentConnectionStatusWorkflowData.InstrumentSide + ")");
            _InstrumentConnectionStatusWFApp.Extensions.Add(tracking);

            BasicLogManager.GetLogger(typeof(InstrumentConnectionStatusWorkflowModel)).Info("Finished creating InstrumentConnectionStatusWorkflowModel");
        }

        public void Begin()
        {
            // The flag must be set before Run. WaitForFinished treats a false flag as "stopped"
            // and would otherwise wait on a workflow that was never cancelled.
            _AgentAdapter.IsWorkflowActive = true;
            _InstrumentConnectionStatusWFApp.Run();
        }

        internal void ReprogramStandardAid()
        {
            // Wakes the workflow early from its delay. The reason given tells the workflow why it
            // was woken.
            _interruptibleDelay.InterruptDelay(InterruptReason.ReprogramStandardAid);
        }

        internal bool GetForceAidDisconnect()
        {
            // The lock stops the completion callback from clearing the adapter between the null
            // check and the read. Once the run has ended, the answer is false.
            lock (_Lock)
            {
                if (_AgentAdapter != null)
                {
                    return _AgentAdapter.ForceAidDisconnect;
                }
                return false;
            }
        }

        internal void SetForceAidDisconnect(bool forceAidDisconnect)
        {
            lock (_Lock)
            {
                // Once the run has completed and the adapter is null, the set is silently dropped.
                if (_AgentAdapter != null)
                {
                    _AgentAdapter.ForceAidDisconnect = forceAidDisconnect;
                }
            }
        }

        internal void Stop()
        {
            BasicLogManager.GetLogger(GetType()).Info("InstrumentConnectionStatusWorkflowModel.Stop()" + _ConnectedAidWFAdapter.Side);
            lock (_Lock)
            {
                // A null adapter means the workflow has already completed, so there is nothing to
                // stop.
                if (_AgentAdapter != null)
                {
                    _AgentAdapter.IsWorkflowActive = false;
                    // The flag is cleared before the delay is interrupted, so when the workflow
                    // wakes from its delay it already sees that it should stop rather than loop
                    // again.
                    _interruptibleDelay.InterruptDelay(InterruptReason.WorkflowReset);
                }
            }
        }

        internal void WaitForFinished()
        {
            BasicLogManager.GetLogger(GetType()).Info("InstrumentConnectionStatusWorkflowModel.WaitForFinished()" + _ConnectedAidWFAdapter.Side);
            lock (_Lock)
            {
                // Only one caller may wait at a time. A second caller would share the handle,
                // which the first caller disposes and clears in its finally block.
                if (_InstrumentConnectionStatusComplete != null)
                {
                    throw new InvalidOperationException("Already waiting for instrument status workflow to finish: "+_ConnectedAidWFAdapter.Side);
                }
                else if (_AgentAdapter == null)
                {
                    //no need to wait.
                }
                else if (_AgentAdapter.IsWorkflowActive)
                {
                    BasicLogManager.GetLogger(GetType()).Info("Not waiting for instrument status workflow to end because it was never stopped" + _ConnectedAidWFAdapter.Side);
                    //no need to wait, it was never cancelled.
                }
                else
                {
                    // A wait handle is created only once the workflow has been stopped, because
                    // only then is the completion callback expected to arrive and signal it.
                    _InstrumentConnectionStatusComplete = new AutoResetEvent(false);
                }
            }// release the lock so we don't deadlock when waiting
            // Checked outside the lock on purpose: the completion callback takes the same lock to
            // signal this event, so blocking while holding it would deadlock.
            if (_InstrumentConnectionStatusComplete != null)
            {
                BasicLogManager.GetLogger(GetType()).Info("Waiting on reset event for InstrumentConnectionStatus WF to finish: " + _ConnectedAidWFAdapter.Side);
                try
                {
                    _InstrumentConnectionStatusComplete.WaitOne();
                    BasicLogManager.GetLogger(GetType()).Info("Finished waiting on reset event for InstrumentConnectionStatus WF: " +_ConnectedAidWFAdapter.Side);
                }
                finally
                {
                    _InstrumentConnectionStatusComplete.Dispose();
                    _InstrumentConnectionStatusComplete = null;
                }
            }
        }

        private void InstrumentConnectionStatusWorkflowCompletedAction(WorkflowApplicationCompletedEventArgs e)
        {
            BasicLogManager.GetLogger(GetType()).Info("InstrumentConnectionStatus WF is finished: " + _ConnectedAidWFAdapter.Side);
            // In this lock we will both signal the InstrumentConnectionStatusComplete event, and create a
            // new autoreset event since the _InstrumentConnectionStatusWFApp has finished its run.
            lock (_Lock)
            {
                if (_InstrumentConnectionStatusComplete != null)
                {
                    // Wakes a thread blocked in WaitForFinished. Without a waiter the handle is
                    // null and there is nothing to signal.
                    _InstrumentConnectionStatusComplete.Set();
                }
                // Clearing the adapter under the lock tells Stop, WaitForFinished, the
                // force-disconnect accessors and CheckReceiverRIDEvent that this run is over. All
                // of them check it for null.
                _AgentAdapter = null;
                _InstrumentConnectionStatusWFApp = null;
            }// release the lock so we don't deadlock after signalling the event, as that thread may want to take start a new workflow
            // Raised after the lock is released, so a handler can start a new workflow without
            // deadlocking on _Lock.
            InvokeInstrumentStatusWorkflowCompletedEvent(EventArgs.Empty);
        }

        /// <summary>
        /// Begin invoke the update instrument connection status
        /// </summary>
        /// <param name="e">The update instrument connection status event args.</param>
        private void UpdateInstrumentConnectionStatusEvent(object sender,
            UpdateInstrumentConnectionStatusEventArgs e)
        {
            BeginInvoke(delegate
                {
                    _ConnectedAidWFAdapter.UpdateInstrumentConnectionStatus(e.InstrumentConnectionStatus);
                });
        }

        /// <summary>
        /// Begin invoke the instrument activity adapter DisplayWirelessRecoverySucceeded method
        /// </summary>
        /// <param name="e">
        /// The display wireless recovery succeeded event args.
        /// </param>
        private void DisplayWirelessRecoverySucceededEvent(object sender,
            DisplayWirelessRecoverySucceededEventArgs e)
        {
            BeginInvoke(delegate
                {
                    _InstrumentActivityAdapter.DisplayWirelessRecoverySucceeded(e.BookmarkName, e.RecoverySide);
                });
        }

        /// <summary>
        /// Begin invoke the instrument activity adapter DisplayWirelessRecoveryPopup method
        /// </summary>
        /// <param name="e">
        /// The display wireless recovery popup event args
        /// </param>
        private void DisplayWirelessRecoveryPopupEvent(object sender,
            DisplayWirelessRecoveryPopupEventArgs e)
        {
            // The popup resumes a bookmark whose name is the base name with the recovery side
            // appended. The workflow must create its bookmarks with that same naming.
            Action<Side, DialogResult> resumeAction =
                (recoverySide, result) =>
                    ResumeBookmark(e.BookmarkName + recoverySide, result);

            BeginInvoke(delegate
                {
                    _InstrumentActivityAdapter.DisplayWirelessRecoveryPopup(e.BookmarkName,
                    e.RecoverySide,
                    e.IsInitialRecovery,
                    resumeAction);
                });
        }

        //This section deals with receiver ID checking.
        #region CheckReceiverID
        private void CheckReceiverRIDEvent(object sender, CheckReceiverRIDEventArgs e)
        {
            // The code inside this acquired-lock block can get results before this method returns, as it deals
            // only with either the AgentAdapter or the InstrumentActivityAdapter. As both objects' threads run
            // independently and are not rental objects, the results obtained at this time are still valid without
            // blocking the threads.  In addition, in the case of retrieving ReceiverIDNotificationsActiveResult
            // the InstrumentActivityAdapter representation of AgentAdapter.GetReceiverIDNotificationsResults was
            // used, not that object itself.  This prevents cross thread modification of the results object.

            ReceiverIDResults results = null;

            // The receiver ID results are fetched under the lock on the workflow thread, so the
            // adapter cannot be cleared by completion in the middle of the call. Only the finished
            // results object is handed to the user-interface thread.
            lock (_Lock)
            {
                // When the run has ended or the side has no resistive ID support, results stay
                // null and the bookmark is simply resumed with no check.
                if (_AgentAdapter != null && _InstrumentActivityAdapter.SupportsResistiveID(e.Side))
                {
                    Manufacturer manufacturer = ManufacturerInfos.Instance.InspireManufacturerInfo.Manufacturer;

                    results = _AgentAdapter.GetReceiverIDResults(e.Side, manufacturer);
                }
            }

            BeginInvoke(delegate
            {
                if (results == null)
                {
                    // The workflow is blocked on this bookmark, so it must be resumed even when
                    // there is nothing to check. Otherwise the workflow never continues.
                    ResumeBookmark(e.BookmarkName, null);
                }
                else
                {
                    // we must end the breakpoint we are waiting for and resume the workflow.  If we do not, not checkRecieverID may be called.  The breakpoint will change
                    // the aid state, and the checkRecieverID method will cause a state down to be applied to the aid, causing problems in rid test.

                    ResumeBookmark(e.BookmarkName, null);

                    _InstrumentActivityAdapter.CheckReceiverID(e.Side, results);
                }
            });
        }
        #endregion

        /// <summary>
        /// Begin invoke the instrument activity adapter UpdateWirelessAidLevels method
        /// </summary>
        /// <param name="e">The update wireless aid levels event args.</param>
        private void UpdateWirelessAidLevelsEvent(object sender,
            UpdateWirelessAidLevelsEventArgs e)
        {
            BeginInvoke(delegate
                {
                    _InstrumentActivityAdapter.UpdateWirelessAidLevels(e.Side, e.WirelessAidLevels);
                });
        }

        /// <summary>
        /// Begin invoke the instrument activity adapter DisplayInitiateWirelessConnectionAddressException method
        /// </summary>
        /// <param name="e">
        /// The display initiate wirelss connection address exception event args.
        /// </param>
        private void DisplayInitiateWirelessConnectionAddressExceptionEvent(object sender,
            DisplayInitiateWirelessConnectionAddressExceptionEventArgs e)
        {
            BeginInvoke(delegate
                {
                    DialogResult result = _InstrumentActivityAdapter.DisplayInitiateWirelessConnectionAddressException(
                    e.BookmarkName, e.ErrorSide);
                    // The resume name is the base bookmark name plus the error side, matching how
                    // this bookmark is built in the workflow. The dialog result is passed back as
                    // the bookmark value.
                    ResumeBookmark(e.BookmarkName + e.ErrorSide, result);
                });
        }

        /// <summary>
        /// Begin invoke the CommunicationWFAdapter method SetRecoveryInProgress
        /// </summary>
        private void RecoveryInProgressChanged(object sender,
            RecoveryInProgressEventArgs e)
        {
            // Unlike the other handlers, this calls _BeginInvoke directly, so no exception is
            // thrown when it is raised on the user-interface thread.
            _BeginInvoke.BeginInvoke(delegate
                {
                    _ConnectedAidWFAdapter.SetRecoveryInProgress(e.IsRecoveryInProgress);
                });
        }

        /// <summary>
        /// Begin invoke the instrument activity adapter ForceLiveDisconnectedMode method
        /// </summary>
        /// <param name="e"></param>
        private void ForceLiveDisconnectMode(object sender,
            CommSideEventArgs e)
        {
            // Also bypasses the thread check in BeginInvoke(Action). The false argument is passed
            // through unchanged to ForceLiveDisconnectedMode.
            _BeginInvoke.BeginInvoke(
                delegate { _InstrumentActivityAdapter.ForceLiveDisconnectedMode(e.Side,false); });
        }

        /// <summary>
        /// Begin invoke the CommunicationWFAdapter method HandleIdentifyError if aids identified
        /// are not compatible with the catalog entry that has been processed.
        /// </summary>
        /// <param name="e">
        /// The workflow event args containing the information necessary to determine
        /// the type of mismatch between the catalog entry and the aid identified.
        /// </param>
        private void AidAndCatalogNotCompatibleEvent(object sender,
            AidAndCatalogNotCompatibleEventArgs e)
        {
            BeginInvoke(delegate { _ConnectedAidWFAdapter.HandleIdentifyError
                (new AidAndCatalogNotCompatibleException(e.Side, e.ProgrammerHandleInfo)); });
        }

        /// <summary>
        /// Piccolo devices are not handled; the event is ignored.
        /// </summary>
        /// <param name="e">
        /// The workflow event args containing the information necessary to determine
        /// the type the piccolo device attached
        /// </param>
        private void AidIsPiccoloDeviceEvent(object sender,
            AidIsPiccoloDeviceEventArgs e)
        {
        }

        /// <summary>
        /// Begin invoke the CommunicationWFAdapter method HandleIdentifyError
        /// </summary>
        /// <param name="e">
        /// The workflow event args containing the information necessary to determine
        /// the cause of the error.
        /// </param>
        private void AidNeedsNewVersionOfInspireEvent(object sender,
            AidNeedsNewVersionOfInspireEventArgs e)
        {
            BeginInvoke(delegate { _ConnectedAidWFAdapter.HandleIdentifyError
                (new AidNeedsNewVersionOfInspireException(e.Side, e.ProgrammerHandleInfo, null)); });
        }

        /// <summary>
        /// Begin invoke CommunicationWFAdapter method HandleIdentifyError for AidNotReadyToBeFitEvent
        /// </summary>
        private void AidNotReadyToBeFitEvent(object sender,
            CommSideEventArgs e)
        {
            BeginInvoke(delegate
                {
                    // A left-only side leaves the label empty. Only Both and Right get a
                    // translated label.
                    string aidSide = string.Empty;
                    if (Side.Binaural == e.Side)
                    {
                        aidSide = InspireTranslate.GetString(
                            InspireStringEnums.InspireStringKeys.LeftAndRightLabel);
                    }
                    else if (Side.Right == e.Side)
                    {
                        aidSide = InspireTranslate.GetString(
                            InspireStringEnums.InspireStringKeys.RightAid);
                    }

                    _ConnectedAidWFAdapter.
                        HandleIdentifyError(new AidNotReadyToBeFitException(aidSide));
                });
        }

        /// <summary>
        /// Begin invoke the CommunicationWFAdapter method HandleIdentifyError for HandleIdentifyError
        /// </summary>
        /// <param name="e">
        /// The workflow event args containing the exception that was thrown during Identify
        /// </param>
        private void ExceptionDuringIdentifyEvent(object sender,
            IdentifyExceptionEventArgs e)
        {
            BeginInvoke(delegate { _ConnectedAidWFAdapter.HandleIdentifyError(e.Exception); });
        }   

        /// <summary>
        /// Begin invoke the CommunicationWFAdapter method RestoreReconnectState and resume the bookmark
        /// </summary>
        /// <param name="e"></param>
        private void HandleBeginReconnect(object sender, BookmarkNameEventArgs e)
        {
            BeginInvoke(delegate
            {
                _ConnectedAidWFAdapter.RestoreReconnectState();
                ResumeBookmark(e.BookmarkName, null);
            });
        }

        /// <summary>
        /// Begin invoke the instrument activity adapter method HandleExceptionIfNeeded
        /// </summary>
        /// <param name="e"></param>
        private void HandleReconnectException(object sender, ReconnectExceptionEventArgs e)
        {
            BeginInvoke(delegate { _InstrumentActivityAdapter.HandleExceptionIfNeeded(e.ErrorSide, e.Exception); });
        }

        /// <summary>
        /// Begin invoke the CommunicationWFAdapter method CompleteReconnect
        /// </summary>
        /// <param name="e"></param>
        private void HandleCompleteReconnect(object sender, CompleteReconnectEventArgs e)
        {
            BeginInvoke(delegate { _ConnectedAidWFAdapter.CompleteReconnect(e.WasInstrumentRebooted); });
        }
        /// <summary>
        /// Begin invoke the CommunicationWFAdapter method SetReadInProgress
        /// </summary>
        /// <param name="e"></param>
        private void ReadInProgressChangedEvent(object sender, ReadInProgressChangedEventArgs e)
        {
            BeginInvoke(delegate { _ConnectedAidWFAdapter.SetReadInProgress(e.IsReadInProgress); });
        }

        /// <summary>
        /// Begin invoke the CommunicationWFAdapter method IdentifyCompleted
        /// </summary>
        private void IdentifyCompletedEvent(object sender, IdentifyCompleteEventArgs e)
        {
            BeginInvoke(delegate { _ConnectedAidWFAdapter.IdentifyCompleted(e.IsReconnect); });
        }
        /// <summary>
        /// Begin invoke the CommunicationWFAdapter method ReadProgress
        /// </summary>
        /// <param name="e"></param>
        private void ReadProgressEvent(object sender, ReadProgressEventArgs e)
        {
            BeginInvoke(delegate
            {
                _ConnectedAidWFAdapter.ReadProgress(e.ReadTransaction);
            });
        }

        /// <summary>
        /// Begin invoke the CommunicationWFAdapter method AidIsReadyToFit
        /// </summary>
        private void ReadIsReadyToFit(object sender, CommSideEventArgs e)
        {
            BeginInvoke(delegate { _ConnectedAidWFAdapter.AidIsReadyToFit(); });
        }

        /// <summary>
        /// Begin invoke the CommunicationWFAdapter method ReadFinished
        /// </summary>
        private void ReadFinishedEvent(object sender, CommSideEventArgs e)
        {
            BeginInvoke(delegate { _ConnectedAidWFAdapter.ReadFinished(); });
        }

        /// <summary>
        /// Begin invoke the instrument activity adapter method HandleExceptionIfNeeded
        /// </summary>
        /// <param name="e"></param>
        private void ReadExceptionEvent(object sender, ReadExceptionEventArgs e)
        {
            BeginInvoke(delegate
            {
                // The exception message is passed separately as well as the exception itself. A
                // null Exception in the event args would throw here, on the user-interface thread.
                _InstrumentActivityAdapter.HandleExceptionIfNeeded(e.Side, e.Exception, e.Exception.Message);
            });
        }

        /// <summary>
        /// Begin invoke the CommunicationWFAdapter method ClearCurrentInstrumentState
        /// </summary>
        private void ClearCurrentInstrumentState(object sender, ClearCurrentInstrumentStateEventArgs e)
        {
            BeginInvoke(delegate
            {
                _ConnectedAidWFAdapter.ClearCurrentInstrumentState();
                // The workflow-level state is cleared first, then the agent's state for the
                // event's side, using the adapter carried in the event args rather than
                // _AgentAdapter, which may already be null.
                e.AgentAdapter.ClearCurrentInstrumentState(e.Side);
            });
        }

        /// <summary>
        /// Begin invoke resuming the bookmark with the adapter's IsInLiveFitting value.
        /// </summary>
        /// <param name="e">
        /// The get is in live fitting event args.
        /// </param>
        private void inLiveFittingNotifier_GetIsInLiveFittingEvent(object sender,
            GetIsInLiveFittingEventArgs e)
        {
            BeginInvoke(delegate
            {
                // IsInLiveFitting is read on the user-interface thread, and that value is what the
                // waiting bookmark receives.
                ResumeBookmark(e.BookmarkName, _ConnectedAidWFAdapter.IsInLiveFitting);
            });
        }

        /// <summary>
        /// Begin invoke the communications adapter terminate fitting due to incomplete read.
        /// </summary>
        /// <param name="e">
        /// The terminate fitting due to incomplete read event args.
        /// </param>
        private void TerminateFittingDueToIncompleteRead(object sender,
            TerminateFittingDueToIncompleteReadEventArgs e)
        {
            BeginInvoke(delegate
            {
                _ConnectedAidWFAdapter.TerminateFittingDueToIncompleteRead(e.ShouldDisplayTerminateFittingDialog);
            });
        }

        /// <summary>
        /// Begins invoke a resume bookmark with the specified result.
        /// </summary>
        /// <param name="bookmarkName">
        /// The bookmark name to resume.
        /// </param>
        /// <param name="result">
        /// The result of the resumption.
        /// </param>
        private void ResumeBookmark(string bookmarkName, object result)
        {
            // The field is copied to a local because the completion callback sets it to null under
            // the lock. If a resume is queued after completion, wfApp is null here.
            WorkflowApplication wfApp = _InstrumentConnectionStatusWFApp;
            if (wfApp == null)
            {
                return;
            }
            // Resuming by name goes through the workflow application. The returned result (for
            // example, a bookmark that is not found) is not acted on.
            BookmarkResumptionResult resume = wfApp.ResumeBookmark(bookmarkName, result);
        }

        /// <summary>
        /// This function intercepts unhanled exceptions so that they can be displayed by the Exception Handler, instead
        /// of failing silently with no exception visible to the user.
        /// </summary>
        private UnhandledExceptionAction InstrumentConnectionStatusWorkflowUnhandledException(WorkflowApplicationUnhandledExceptionEventArgs e)
        {
            // Programmer and abort failures are only logged here. The workflow is still
            // terminated, and the connection status is still set to NotConnected below.
            if (e.UnhandledException is ProgrammerNotRespondingException ||
                e.UnhandledException is RemoteProgrammerException ||
                e.UnhandledException is OperationAbortedException)
            {
                BasicLogManager.GetLogger(GetType()).Info(
                    "ProgrammerException is being handled by the InstrumentConnectionStatusWorkflow: " + _ConnectedAidWFAdapter.Side,
                    e.UnhandledException);
                //   This type of exception is being handled by the InstrumentConnectionStatusWorkflow by restarting the workflow
                //   after displaying an error to the user.
            }
            else if (e.UnhandledException is InstrumentException)
            {
                BasicLogManager.GetLogger(GetType()).Info(
                    string.Format(CultureInfo.InvariantCulture,
                    "InstrumentException on {0} side is being handled by the InstrumentConnectionWorkflow",
                    ((InstrumentException)e.UnhandledException).Side), 
                    e.UnhandledException);
            }
            else
            {
                // BeginInvoke the handling of these exceptions since the handling will either throw its own exception
                // or hide the GUI, all of which needs to happen outside of the current debug statement.
                if (_BeginInvoke.InvokeRequired)
                {
                    _BeginInvoke.BeginInvoke(delegate
                {
                    UnhandledExceptionManager.Instance.HandleUnhandledException(e.UnhandledException);
                });
                }
                else
                {
                    UnhandledExceptionManager.Instance.HandleUnhandledException(e.UnhandledException);
                }
            }

            // Every unhandled exception, whatever its type, ends with the side being shown as
            // NotConnected.
            BeginInvoke(delegate
                {
                    BasicLogManager.GetLogger(GetType()).Info(
                    string.Format(CultureInfo.InvariantCulture, "Unhandled exception handler calling " +
                    "_CommUI.UpdateInstrumentConnectionStatus({0}, InstrumentConnectionStatus.NotConnected",
                    _ConnectedAidWFAdapter.Side));
                     
                    _ConnectedAidWFAdapter.UpdateInstrumentConnectionStatus(InstrumentConnectionStatus.NotConnected);
                });

            // Terminate ends the run. The Completed callback is registered too, so a stopped
            // waiter is still expected to be released by it.
            return UnhandledExceptionAction.Terminate;
        }

        /// <summary>
        /// This function is used to replace the begin invoke lines that were being used throughout this class.
        /// This allows us to throw a exception if we call to it and we are not running on the proper thread.
        /// </summary>
        /// <param name="action"></param>
        private void BeginInvoke(Action action)
        {
            // Notifier events are raised on the workflow thread. Handing the work to the
            // user-interface thread keeps adapter calls off the workflow thread. A call that is
            // already on that thread is treated as an error instead of being run inline.
            if (_BeginInvoke.InvokeRequired)
            {
                _BeginInvoke.BeginInvoke(action);
            }
            else
            {
                // Reaching this means a notifier fired on the user-interface thread, which this
                // class does not expect.
                throw new WorkflowBeginInvokeRequiredException("Unknown", "InstrumentConnectionStatusWorkflow");
            }
        }
	}
}
