/*
 * Runs a long-lived workflow that monitors programmer connection status and reports each change to
 * the programmer activity adapter. Every model instance runs the same workflow definition, which
 * is created once, has its metadata prepared, and is cached statically. The constructor passes the
 * agent adapter, the RF profile and RunOnce into the workflow and attaches six notifier
 * extensions. Each notifier event is posted through IBeginInvoke; prompts resume the waiting
 * bookmark with the user's answer. When the programmer status changes to Ready, the model either
 * recovers the wireless instruments or starts connection-status workflows on the parent model.
 * Reset clears the active flag and blocks until Completed signals an AutoResetEvent, and
 * _ResetLock coordinates the two.
 */
using ProgrammerNotRespondingException = Zenrovio.Hia.Audiology.Communications.ProgrammerNotRespondingException;
using InvalidRFProfileException = Zenrovio.Hia.Audiology.Communications.InvalidRFProfileException;
using UnsupportedRFProfileException = Zenrovio.Hia.Audiology.Communications.UnsupportedRFProfileException;
using System;
using System.Activities;
using System.Threading;
using System.Collections.Generic;
using log4net;
using Zenrovio.Framework.Logging;     //Log
using Zenrovio.Hia.Audiology;         // EnumExtensions
using Zenrovio.Hia.Audiology.Communications; // ProgrammerNotRespondingException
using Zenrovio.Inspire.Framework.Communications.CommWorkFlow.WorkflowTracking;
using Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers;
using Zenrovio.Inspire.Framework.UnhandledExceptions;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.DataTracking;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows
{
    /// <summary>
    /// Fields that clean-up nulls (the adapter, the application and the reset event) are read from
    /// both workflow threads and the thread that calls Reset.
    /// </summary>
    public class ProgrammerStatusWorkflowModel
    {
        #region Member Variables

        /// <summary>
        /// Starts connection-status workflows for wired instruments and is handed to each
        /// instrument for wireless recovery.
        /// </summary>
        private readonly ICommunicationWorkFlowModel _ParentWorkflowModel;
        private readonly IConnectedAidWFAdapter _RightInstrumentWFAdapter;
        private readonly IConnectedAidWFAdapter _LeftInstrumentWFAdapter;
        private readonly IProgrammerActivityAdapter _ProgrammerActivityAdapter;
        private readonly IBeginInvoke _BeginInvoke;
        /// <summary>
        /// Nulled by clean-up, which is why Stop and Reset check it before use.
        /// </summary>
        private ICommunicationAgentAdapter _AgentAdapter;
        private WorkflowApplication _ProgrammerStatusWFApp;
        /// <summary>
        /// Non-null only between Reset arming it and clean-up; Completed uses it to tell whether a
        /// Reset is waiting for it.
        /// </summary>
        private AutoResetEvent _ProgrammerStatusResetComplete;
        /// <summary>
        /// Guards the hand-off between Reset and Completed. Completed either sees the armed event
        /// and signals it, or finds none and cleans up itself.
        /// </summary>
        private readonly Object _ResetLock = new Object();
        /// <summary>
        /// Static and shared by every instance; each WorkflowApplication runs its own instance of
        /// this one definition.
        /// </summary>
        private static ProgrammerStatusWorkflow _CachedWorkflow;
        private static readonly Object _CachedWorkflow_Lock = new Object();

        /// <summary>
        /// The lock makes concurrent first callers share a single definition whose metadata is
        /// prepared once; later calls just return the cached field.
        /// </summary>
        private static ProgrammerStatusWorkflow GetCachedWorkflow()
        {
            lock (_CachedWorkflow_Lock)
            {
                if (_CachedWorkflow == null) {
                    try {
                        BasicLogManager.GetLogger(typeof(ProgrammerStatusWorkflowModel)).Info($"Creating ProgrammerStatusWorkflow");
                        _CachedWorkflow = new ProgrammerStatusWorkflow();
                        BasicLogManager.GetLogger(typeof(ProgrammerStatusWorkflowModel)).Info($"Caching metadata for ProgrammerStatusWorkflow");
                        WorkflowInspectionServices.CacheMetadata(_CachedWorkflow);
                        BasicLogManager.GetLogger(typeof(ProgrammerStatusWorkflowModel)).Info($"Finished creating ProgrammerStatusWorkflow");
                    }
                    catch (Exception ex) {
                        BasicLogManager.GetLogger(typeof(ProgrammerStatusWorkflowModel)).Error($"Unexpected exception creating ProgrammerStatusWorkflow", ex);
                        // Logged, then rethrown, so the caller still sees the creation failure.
                        throw ex;
                    }
                }
                return _CachedWorkflow;
            }
        }

        #endregion
        #region Events

        public event EventHandler ProgrammerStatusWorkflowCompletedEvent;

        public void InvokeProgrammerStatusWorkflowCompletedEvent(EventArgs e)
        {
            if (ProgrammerStatusWorkflowCompletedEvent != null)
            {
                ProgrammerStatusWorkflowCompletedEvent(this, e);
            }
        }

        #endregion
        #region Static Methods

        /// <summary>
        /// Lets a caller build the shared definition before the first model is constructed; once it
        /// exists, calls return at once.
        /// </summary>
        public static void CreateCachedWorkflow()
        {
            GetCachedWorkflow();
        }

        #endregion
        #region Constructor

        /// <summary>
        /// Any failure while wiring is logged and rethrown, so no partly built model is returned.
        /// </summary>
        public ProgrammerStatusWorkflowModel(ICommunicationWorkFlowModel parentWorkflowModel, 
                                                  IProgrammerActivityAdapter programmerActivityAdapter,
                                                     IBeginInvoke beginInvoke,
                                           IProgrammerStatusWorkflowData programmerStatusWorkflowData)
        {
            try
            {
                BasicLogManager.GetLogger(GetType()).Info("Creating ProgrammerStatusWorkflowModel");
                _ParentWorkflowModel = parentWorkflowModel;
                _RightInstrumentWFAdapter = programmerStatusWorkflowData.RightInstrument;
                _LeftInstrumentWFAdapter = programmerStatusWorkflowData.LeftInstrument;
                _ProgrammerActivityAdapter = programmerActivityAdapter;
                _BeginInvoke = beginInvoke;
                _AgentAdapter = programmerStatusWorkflowData.AgentAdapter;

                // Pass the adapter into the workflow as an input parameter
                var wfAppParms = new Dictionary<string, object>
                    {
                        {"ArgAgentAdapter", programmerStatusWorkflowData.AgentAdapter},
                        {"ArgCurrentWirelessRFProfile", programmerStatusWorkflowData.CurrentWirelessRFProfile},
                        {"ArgRunOnce", programmerStatusWorkflowData.RunOnce},
                    };
                // Only Completed and the unhandled-exception callback are wired; Reset relies on
                // Completed firing to be released.
                _ProgrammerStatusWFApp = new WorkflowApplication(GetCachedWorkflow(), wfAppParms)
                {
                    Completed = ProgrammerStatusWorkflowCompletedAction,
                    OnUnhandledException = ProgrammerStatusWorkflowUnhandledException
                };

                // Add extentions: the DWF uses them to bubble events up to us
                var statusNotifier = new UpdateProgrammerStatusNotifier();
                // Every notifier handler below runs on a workflow thread and posts its work
                // through BeginInvoke, which throws if no marshalling is needed.
                statusNotifier.UpdateProgrammerStatusEvent += UpdateProgrammerStatusEvent;
                _ProgrammerStatusWFApp.Extensions.Add(statusNotifier);

                var lqaBatteryDataNotifier = new LogLQADataNotifier();
                lqaBatteryDataNotifier.LogLQADataEvent += LogLQADataEvent;
                _ProgrammerStatusWFApp.Extensions.Add(lqaBatteryDataNotifier);

                var displayRFProfileChangedNotifier = new ShowWaitDialogNotifier();
                displayRFProfileChangedNotifier.ShowWaitDialogEvent += ShowRFProfileWaitDialogEvent;
                _ProgrammerStatusWFApp.Extensions.Add(displayRFProfileChangedNotifier);

                var hideRFProfileChangedNotifier = new HideWaitDialogNotifier();
                hideRFProfileChangedNotifier.HideWaitDialogEvent += HideRFProfileWaitDialogEvent;
                _ProgrammerStatusWFApp.Extensions.Add(hideRFProfileChangedNotifier);

                var setRFProfileNotifier = new DisplaySetRFProfileFailureExceptionNotifier();
                setRFProfileNotifier.DisplaySetRFProfileFailureExceptionEvent += DisplaySetRFProfileFailureExceptionEvent;
                _ProgrammerStatusWFApp.Extensions.Add(setRFProfileNotifier);

                var workflowFailureNotifier = new DisplayProgrammerFailureNotifier();
                workflowFailureNotifier.DisplayProgrammerFailureEvent += DisplayProgrammerStatusFailureEvent;
                _ProgrammerStatusWFApp.Extensions.Add(workflowFailureNotifier);
                BasicLogManager.GetLogger(GetType()).Info("Finished creating ProgrammerStatusWorkflowModel");
            }
            catch (Exception ex)
            {
                BasicLogManager.GetLogger(GetType()).Error($"Unexpected exception creating ProgrammerStatusWorkflowModel", ex);
                throw ex;
            }
        }

        #endregion
        #region Public Methods

        /// <summary>
        /// Run returns at once; the workflow keeps running until Reset clears the active flag or an
        /// exception terminates it.
        /// </summary>
        public void Begin()
        {
            BasicLogManager.GetLogger(GetType()).Info("Beginning programmer status workflow");
            _AgentAdapter.IsWorkflowActive = true;
            _ProgrammerStatusWFApp.Run();
            BasicLogManager.GetLogger(GetType()).Info("Finished beginning programmer status workflow");
        }

        #endregion
        #region Internal Methods

        /// <summary>
        /// Only clears the active flag; unlike Reset, it neither waits for completion nor drops
        /// references.
        /// </summary>
        internal void Stop()
        {
            if (_AgentAdapter != null)
            {
                _AgentAdapter.IsWorkflowActive = false;
            }
        }

        /// <summary>
        /// Both fields are copied inside the lock so clean-up cannot null them mid-check. The wait
        /// happens outside the lock because Completed needs the same lock to signal; waiting inside
        /// it would deadlock. With no workflow or adapter held, Reset returns at once.
        /// </summary>
        internal void Reset()
        {
            AutoResetEvent resetComplete = null;
            ICommunicationAgentAdapter agentAdapter = null;
            lock (_ResetLock)
            {
                if (_ProgrammerStatusWFApp != null && _AgentAdapter != null)
                {
                    // Create a new event that will allow the ProgrammerStatusWFApp's Completed event to unblock
                    _ProgrammerStatusResetComplete = new AutoResetEvent(false);
                    resetComplete = _ProgrammerStatusResetComplete;
                    agentAdapter = _AgentAdapter;
                }
            }
            if (resetComplete != null)
            {
                agentAdapter.IsWorkflowActive = false;

                // Wait for the ProgrammerStatusWFApp's Completed event to unblock our thread, since we are in
                // the process of telling the ProgrammerStatusWFApp to Abort. If we didn't do this, we could end up
                // reading from the serial port at the same time the ProgrammerStatusWFApp was, which is a big
                // no no!
                resetComplete.WaitOne();

                // Runs on the resetting thread after Completed has signalled; Completed skipped
                // its own clean-up because it found the armed event.
                CleanUpProgrammerStatusWF();
            }
        }

        #endregion
        #region Private Methods

        /// <summary>
        /// After this, ResumeBookmark and Stop do nothing and a further Reset returns immediately.
        /// </summary>
        private void CleanUpProgrammerStatusWF()
        {
            // Clean up some things that need it
            _AgentAdapter = null;
            _ProgrammerStatusWFApp = null;
            _ProgrammerStatusResetComplete = null;
        }

        private void BeginInvoke(Action action)
        {
            if (_BeginInvoke.InvokeRequired)
            {
                _BeginInvoke.BeginInvoke(action);
            }
            else
            {
                throw new WorkflowBeginInvokeRequiredException("Unknown", "ProgrammerStatusWorkflow");
            }
        }

        private void ResumeBookmark(string bookmarkName, object result)
        {
            // Skipped once clean-up has run, so a prompt answered after completion or reset is
            // dropped.
            WorkflowApplication wfApp = _ProgrammerStatusWFApp;
            // The field is read once into a local, so the null check and the resume use the same
            // reference even if clean-up runs in between.
            if (wfApp != null)
            {
                BookmarkResumptionResult returnStatus = wfApp.ResumeBookmark(bookmarkName, result);
            }
        }

        #endregion
        #region Workflow Event Handlers

        /// <summary>
        /// Also reached after the unhandled-exception handler returns Terminate. In that case no
        /// Reset is waiting, so clean-up happens here. Example: if Reset has armed the event, Set
        /// wakes it and Reset cleans up; otherwise this handler cleans up immediately.
        /// </summary>
        private void ProgrammerStatusWorkflowCompletedAction(WorkflowApplicationCompletedEventArgs e)
        {
            lock (_ResetLock)
            {
                if (_ProgrammerStatusResetComplete != null)
                {
                    _ProgrammerStatusResetComplete.Set();
                }
                else
                {
                    // This shouldn't happen since the cached workflow used to create the
                    // WorkflowApplication is never completed.
                    CleanUpProgrammerStatusWF();
                }
            }
            // Raised after the lock is released, in both the reset and the non-reset case.
            InvokeProgrammerStatusWorkflowCompletedEvent(EventArgs.Empty);
        }

        /// <summary>
        /// Example: a ProgrammerNotRespondingException whose inner exception's inner message is
        /// "CommandSecuritySetBondableMode Timeout". Its innermost exception goes to the central
        /// manager. The exception then also matches the first silent branch, so the status is set
        /// to NotConnected as well. Every path returns Terminate.
        /// </summary>
        private UnhandledExceptionAction ProgrammerStatusWorkflowUnhandledException(WorkflowApplicationUnhandledExceptionEventArgs args)
        {
            var exception = args.UnhandledException;

            // Extract the bond timeout exception since there's no Workflow-based code to extract and handle it. 
            if (exception is ProgrammerNotRespondingException)
            {
                // Each level is checked for null before Message is read, because the timeout sits
                // two levels deep.
                if (exception.InnerException != null &&
                    exception.InnerException.InnerException != null &&
                    exception.InnerException.InnerException.Message == "CommandSecuritySetBondableMode Timeout")
                {
                    //  Pass unhandled WF exceptions to the central exception handling area: ensure that we're
                    //  calling the exception handling on the primary thread.
                    if (_BeginInvoke.InvokeRequired)
                    {
                        _BeginInvoke.BeginInvoke(() => UnhandledExceptionManager.Instance.HandleUnhandledException(exception.InnerException.InnerException));
                    }
                    else
                    {
                        UnhandledExceptionManager.Instance.HandleUnhandledException(exception.InnerException.InnerException);
                    }
                }
            }

            // Several situations can cause these exceptions to be thrown and this
            // WorkflowApplication to be terminated. They are handled silently, since the
            // configurations / instrument connections that throw them can be handled deterministically.
            if (exception is ProgrammerNotRespondingException ||
                exception is RemoteProgrammerException ||
                exception is OperationAbortedException)
            {
                BasicLogManager.GetLogger(GetType()).Info("ProgrammerException is being handled by the ProgrammerStatusWorkflow", exception);
                // Unlike the direct manager calls, this goes through the private BeginInvoke,
                // which throws instead of running inline when no marshalling is needed.
                BeginInvoke(() => _ProgrammerActivityAdapter.UpdateProgrammerConnectionStatus(InspireProgrammerStatus.NotConnected));
            }
            else if (exception is InvalidRFProfileException || exception is UnsupportedRFProfileException)
            {
                // An invalid or unsupported RF profile is handed to the activity adapter instead
                // of the central exception manager.
                BeginInvoke(() => _ProgrammerActivityAdapter.HandleUnsupportedRFProfile());
            }
            else
            {
                BasicLogManager.GetLogger(GetType()).Info("UnhandledException thrown by the ProgrammerStatusWorkflow", exception);

                //  Pass unhandled WF exceptions to the central exception handling area: ensure that we're
                //  calling the exception handling on the primary thread. There are some specific exceptions that hit
                //  branches above that should not be passed to the central unhandled exception manager, and will be
                //  handled without crashing the application.
                if (_BeginInvoke.InvokeRequired)
                {
                    _BeginInvoke.BeginInvoke(() => UnhandledExceptionManager.Instance.HandleUnhandledException(exception));
                }
                else
                {
                    UnhandledExceptionManager.Instance.HandleUnhandledException(exception);
                }
            }

            return UnhandledExceptionAction.Terminate;
        }

        /// <summary>
        /// The status update is posted on every event. Only a change into Ready triggers recovery.
        /// For example, NotConnected to Ready starts it, while Ready to Ready starts nothing.
        /// </summary>
        private void UpdateProgrammerStatusEvent(object sender, UpdateProgrammerStatusEventArgs e)
        {
            BeginInvoke(() => _ProgrammerActivityAdapter.UpdateProgrammerConnectionStatus(e.ProgrammerStatus, e.ProgrammerHandle));

            // Check for transitions to Ready
            var transitionedToReady = e.ProgrammerStatus == InspireProgrammerStatus.Ready;
            var wasReady = e.PreviousProgrammerStatus == InspireProgrammerStatus.Ready;
            if (transitionedToReady && !wasReady)
            {
                // The wireless path runs its whole loop inside the posted action. The wired path
                // starts its connection-status workflows directly on the workflow thread.
                if (e.IsWireless)
                {
                    BeginInvoke(() =>
                    {
                        // Entered the Ready state for the first time and this is a wireless configuration. 
                        // Recover the wireless instrument(s) now.
                        foreach (Side side in Side.Binaural.GetSingleSideIterator())
                        {
                            var instrument = GetInstrument(side);

                            // Each instrument receives the parent model, which lets it start its
                            // own connection-status workflow.
                            instrument.RecoverWirelessInstrumentAfterProgrammerRecovery(_ParentWorkflowModel);
                        }
                    });
                }
                else
                {
                    // The ProgrammerStatusWorkflowModel has transitioned to the Ready state for the first time since
                    // the last reset. Only start the ConnectionStatus workflow for Hardwired connections. For
                    // Wirelessly connected instruments, the RecoverWirelessInstrumentAfterProgrammerRecovery method
                    // kicks off the ConnectionStatus workflow.
                    foreach (Side instrumentSide in SideHelper.BinauralSingleSideIterator)
                    {
                        // Each side gets its own adapter from CreateAdapterForSameAgent, a fresh
                        // InterruptibleDelay and a NotConnected starting status.
                        _ParentWorkflowModel.BeginInstrumentConnectionStatusWorkFlow(
                            new CommunicationWorkflowModelData()
                                {
                                    AgentAdapter = _AgentAdapter.CreateAdapterForSameAgent(),
                                    InstrumentSide = instrumentSide,
                                    NodeAddress = "0",
                                    RunOnce = false,
                                    ConnectedAidWFAdapter = GetInstrument(instrumentSide),
                                    InterruptibleDelay = new InterruptibleDelay(),
                                    InitialConnectionStatus = InstrumentConnectionStatus.NotConnected
                                });
                    }
                }
            }
        }

        /// <summary>
        /// The pair is built with left first and right second, and GetValue picks the adapter for
        /// the requested side.
        /// </summary>
        private IConnectedAidWFAdapter GetInstrument(Side side)
        {
            var instruments = new GenericPair<IConnectedAidWFAdapter>(_LeftInstrumentWFAdapter, _RightInstrumentWFAdapter);
            return instruments.GetValue(side);
        }

        /// <summary>
        /// Events without LQA data are ignored; otherwise the data's InnerXml is recorded through
        /// TrackData on the posted action.
        /// </summary>
        private void LogLQADataEvent(object sender, LogLQADataEventArgs e)
        {
            if (e.LQAData != null)
            {
                BeginInvoke(() => { TrackData.WirelessLQACaptured(e.LQAData.InnerXml); });
            }
        }

        private void ShowRFProfileWaitDialogEvent(object sender, ShowWaitDialogEventArgs e)
        {
            BeginInvoke(() => _ProgrammerActivityAdapter.ShowRFProfileWaitDialog());
        }

        private void HideRFProfileWaitDialogEvent(object sender, EventArgs e)
        {
            BeginInvoke(() => _ProgrammerActivityAdapter.HideRFProfileWaitDialog());
        }

        /// <summary>
        /// The workflow waits at this bookmark until the posted prompt's answer resumes it; if
        /// clean-up has already run, the answer is dropped.
        /// </summary>
        private void DisplaySetRFProfileFailureExceptionEvent(object sender, DisplaySetRFProfileFailureExceptionEventArgs e)
        {
            BeginInvoke(() =>
                            {
                                var result = _ProgrammerActivityAdapter.DisplaySetRFProfileException(e.BookmarkName);
                                ResumeBookmark(e.BookmarkName, result);
                            });
        }

        /// <summary>
        /// Same prompt-and-resume pattern as the recovery workflow, but the answer resumes a
        /// bookmark in this status workflow.
        /// </summary>
        private void DisplayProgrammerStatusFailureEvent(object sender, DisplayProgrammerFailureEventArgs e)
        {
            BeginInvoke(() =>
                            {
                                var result = _ProgrammerActivityAdapter.DisplayProgrammerFailure(e.BookmarkName, e.ProgrammerHandle, e.FailureType, e.RemoteError);
                                ResumeBookmark(e.BookmarkName, result);
                            });
        }

        #endregion
    }
}
