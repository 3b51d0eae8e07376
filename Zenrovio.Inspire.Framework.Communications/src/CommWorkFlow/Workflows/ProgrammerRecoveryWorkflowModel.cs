/*
 * Runs one programmer recovery workflow and, if it succeeds, hands off to programmer status
 * monitoring. The constructor builds a WorkflowApplication with the agent adapter, failure type
 * and remote error as inputs, and adds notifier extensions and a tracking participant. When the
 * workflow raises a notifier event, the handler posts it through IBeginInvoke. The posted action
 * shows a prompt through the programmer activity adapter and resumes the waiting bookmark with the
 * answer. Completion, abort and unhandled exceptions all clear the parent model's recovery flag.
 * Only a closed run that reports success starts the status workflow before the fields are cleared
 * and completion is raised.
 */
using System;
using System.Activities;
using System.Collections.Generic;
using Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers;
using Zenrovio.Inspire.Framework.UnhandledExceptions;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.Communications.CommWorkFlow.WorkflowTracking;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows
{
    /// <summary>
    /// Each instance drives a single run. Clean-up nulls the adapter and workflow fields that Begin
    /// uses, so Begin belongs before the run finishes and is called at most once.
    /// </summary>
    public class ProgrammerRecoveryWorkflowModel
    {
        #region Member Variables

        /// <summary>
        /// Shows the failure prompts; what each prompt returns is the value that resumes the
        /// workflow's bookmark.
        /// </summary>
        private readonly IProgrammerActivityAdapter _ProgrammerActivityAdapter;
        /// <summary>
        /// Held only so that both instrument adapters can be handed to the status workflow after a
        /// successful recovery.
        /// </summary>
        private readonly IConnectedAidWFAdapter _RightInstrument;
        private readonly IConnectedAidWFAdapter _LeftInstrument;
        /// <summary>
        /// The handlers require InvokeRequired to be true and post their work through this object
        /// instead of running it on the workflow thread.
        /// </summary>
        private readonly IBeginInvoke _BeginInvoke;
        /// <summary>
        /// Not readonly because clean-up clears it; the same adapter is also passed into the
        /// workflow as ArgAgentAdapter.
        /// </summary>
        private ICommunicationAgentAdapter _AgentAdapter;
        private WorkflowApplication _ProgrammerRecoveryWFApp;
        /// <summary>
        /// Captured at construction only to be forwarded to the status workflow when recovery
        /// succeeds.
        /// </summary>
        private readonly byte _ProgrammerRecoveryCurrentWirelessRFProfile;
        private readonly ICommunicationWorkFlowModel _CommWorkflowModel;

        #endregion
        #region Events

        /// <summary>
        /// Not raised on the Aborted path. A terminated run still reaches it, because the runtime
        /// calls Completed after termination.
        /// </summary>
        public event EventHandler ProgrammerRecoveryWorkflowCompletedEvent;

        public void InvokeProgrammerRecoveryWorkflowCompletedEvent(EventArgs e)
        {
            if (ProgrammerRecoveryWorkflowCompletedEvent != null)
            {
                ProgrammerRecoveryWorkflowCompletedEvent(this, e);
            }
        }

        #endregion
        #region Constructor

        /// <summary>
        /// Builds the workflow but does not start it; the data object's members are read once here
        /// and not consulted again.
        /// </summary>
        public ProgrammerRecoveryWorkflowModel(IProgrammerActivityAdapter programmerActivityAdapter,
                                               IBeginInvoke beginInvoke,
                                               IProgrammerRecoveryWorkflowData programmerRecoveryWorkflowData,
                                               ICommunicationWorkFlowModel commWorkflowModel)
        {
            _ProgrammerActivityAdapter = programmerActivityAdapter;
            _RightInstrument = programmerRecoveryWorkflowData.RightInstrument;
            _LeftInstrument = programmerRecoveryWorkflowData.LeftInstrument;
            _BeginInvoke = beginInvoke;
            _AgentAdapter = programmerRecoveryWorkflowData.AgentAdapter;
            _CommWorkflowModel = commWorkflowModel;
            _ProgrammerRecoveryCurrentWirelessRFProfile = programmerRecoveryWorkflowData.CurrentWirelessRFProfile;

            // Pass the adapter into the workflow as an input parameter
            var wfAppParms = new Dictionary<string, object>
                {
                    {"ArgAgentAdapter", programmerRecoveryWorkflowData.AgentAdapter},
                    {"ArgFailureType", programmerRecoveryWorkflowData.FailureType},
                    {"ArgRemoteError", programmerRecoveryWorkflowData.RemoteError},
                };

            // The callbacks are set before Run, so even a workflow that finishes at once reaches
            // these handlers.
            _ProgrammerRecoveryWFApp = new WorkflowApplication(new ProgrammerRecoveryWorkflow(), wfAppParms)
            {
                Completed = ProgrammerRecoveryWorkflowCompletedAction,
                OnUnhandledException = ProgrammerRecoveryWorkflowUnhandledException,
                Aborted = ProgrammerRecoveryWorkflowAbortedAction
            };

            // Add extentions: the DWF uses them to bubble events up to us, and track the WF
            var workflowNotifier = new DisplayProgrammerFailureNotifier();
            // Each notifier is an extension that the running activities can find, and its event is
            // how the workflow asks this model to show a prompt.
            workflowNotifier.DisplayProgrammerFailureEvent += DisplayProgrammerFailureEvent;
            _ProgrammerRecoveryWFApp.Extensions.Add(workflowNotifier);
            var recoveryFailedNotifier = new DisplayProgrammerRecoveryFailedNotifier();
            recoveryFailedNotifier.DisplayProgrammerRecoveryFailedEvent += DisplayProgrammerRecoveryFailedEvent;
            _ProgrammerRecoveryWFApp.Extensions.Add(recoveryFailedNotifier);
            _ProgrammerRecoveryWFApp.Extensions.Add(new DefaultWorkflowTrackingParticipant("RecoveryWF"));
        }

        #endregion
        #region Public Methods

        /// <summary>
        /// The flag is set before Run so the adapter already reads as active when the first
        /// activity executes; Run returns without waiting for the workflow.
        /// </summary>
        public void Begin()
        {
            _AgentAdapter.IsWorkflowActive = true;
            _ProgrammerRecoveryWFApp.Run();
        }

        #endregion
        #region Internal Methods

        /// <summary>
        /// Only drops references; it neither aborts the workflow nor clears the parent's recovery
        /// flag.
        /// </summary>
        internal void Reset()
        {
            CleanUpProgrammerRecoveryWF();
        }

        /// <summary>
        /// Guarded because clean-up may already have nulled the application; the outcome of the
        /// abort arrives later through the Aborted handler.
        /// </summary>
        internal void Abort()
        {
            if (_ProgrammerRecoveryWFApp != null)
            {
                _ProgrammerRecoveryWFApp.Abort();
            }
        }

        #endregion
        #region Private Methods

        private void CleanUpProgrammerRecoveryWF()
        {
            _AgentAdapter = null;
            _ProgrammerRecoveryWFApp = null;
        }

        /// <summary>
        /// When InvokeRequired is false this throws rather than running the action inline, so the
        /// handlers that use it must be raised off the invoking thread.
        /// </summary>
        private void BeginInvoke(Action action)
        {
            if (_BeginInvoke.InvokeRequired)
            {
                _BeginInvoke.BeginInvoke(action);
            }
            else
            {
                throw new WorkflowBeginInvokeRequiredException("Unknown", "ProgrammerRecoveryWorkflow");
            }
        }

        /// <summary>
        /// Does nothing once clean-up has nulled the application, so an answer given after the run
        /// ended is dropped.
        /// </summary>
        private void ResumeBookmark(string bookmarkName, object result)
        {
            if (_ProgrammerRecoveryWFApp != null)
            {
                BookmarkResumptionResult returnStatus = _ProgrammerRecoveryWFApp.ResumeBookmark(bookmarkName, result);
            }
        }

        #endregion
        #region Workflow Event Handlers

        private void ProgrammerRecoveryWorkflowCompletedAction(WorkflowApplicationCompletedEventArgs e)
        {
            _CommWorkflowModel.ClearProgrammerInRecoveryFlag();
            // Outputs are read only for a Closed run. For a Faulted run the && short-circuits, so
            // ArgRecoverySucceeded is never looked up. A Closed run whose output is false also
            // counts as a failure.
            var recoverySucceeded = e.CompletionState == ActivityInstanceState.Closed && (Boolean)e.Outputs["ArgRecoverySucceeded"];

            // If the recovery was successful, then kick off the ProgrammerStatusWorkflow so that we can begin monitoring
            //  the state of the instrument - this kicks off any connection status or BLE/Capture downloading states
            //  that neeed to take place
            if (recoverySucceeded)
            {
                // Uses the adapter still held here; the clean-up below nulls it only after this
                // hand-off.
                var commWorkflowModelData = new CommunicationWorkflowModelData(){
                      AgentAdapter = _AgentAdapter
                    , CurrentWirelessRFProfile = _ProgrammerRecoveryCurrentWirelessRFProfile
                    , RunOnce = false
                    , RightInstrument = _RightInstrument
                    , LeftInstrument = _LeftInstrument
                };
                _CommWorkflowModel.BeginProgrammerStatusWorkFlow(commWorkflowModelData);
            }

            // Regardless of what happened, clean up our variables
            CleanUpProgrammerRecoveryWF();
            // Raised after clean-up, so subscribers see a model that no longer holds the workflow
            // or adapter.
            InvokeProgrammerRecoveryWorkflowCompletedEvent(EventArgs.Empty);
        }

        private void ProgrammerRecoveryWorkflowAbortedAction(WorkflowApplicationAbortedEventArgs e)
        {
            // On abort no status workflow is started and no completion event is raised.
            _CommWorkflowModel.ClearProgrammerInRecoveryFlag();
            CleanUpProgrammerRecoveryWF();
        }

        private UnhandledExceptionAction ProgrammerRecoveryWorkflowUnhandledException(WorkflowApplicationUnhandledExceptionEventArgs e)
        {
            // Don't allow anyone else to be waiting for the workflow after this point
            _CommWorkflowModel.ClearProgrammerInRecoveryFlag();

            //  Pass unhandled WF exceptions to the central exception handling area: ensure that we're
            //  calling the exception handling on the primary thread.
            if (_BeginInvoke.InvokeRequired)
            {
                // When the call is posted, the exception manager runs later, after Terminate has
                // already been returned.
                _BeginInvoke.BeginInvoke(() => UnhandledExceptionManager.Instance.HandleUnhandledException(e.UnhandledException));
            }
            else
            {
                UnhandledExceptionManager.Instance.HandleUnhandledException(e.UnhandledException);
            }
            // Terminate makes the runtime finish with a Faulted state, so the Completed handler
            // still runs, treats the run as failed and raises completion.
            return UnhandledExceptionAction.Terminate;
        }

        private void DisplayProgrammerFailureEvent(object sender, DisplayProgrammerFailureEventArgs e)
        {
            // The workflow stays idle at this bookmark until the posted prompt returns and its
            // result resumes it.
            BeginInvoke(() => { var result = _ProgrammerActivityAdapter.DisplayProgrammerFailure(e.BookmarkName, e.ProgrammerHandle, e.FailureType, e.RemoteError);
                                    ResumeBookmark(e.BookmarkName, result); });
        }

        private void DisplayProgrammerRecoveryFailedEvent(object sender, DisplayProgrammerRecoveryFailedEventArgs e)
        {
            BeginInvoke(() => { var result = _ProgrammerActivityAdapter.DisplayProgrammerRecoveryFailed(e.BookmarkName);
                                    ResumeBookmark(e.BookmarkName, result); });
        }

        #endregion
    }
}
