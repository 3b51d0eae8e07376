using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Zenrovio.Framework.Logging;
using Zenrovio.Hia.Cloud.Data;
using Zenrovio.Inspire.Cloud;
using Zenrovio.Inspire.Cloud.Remoting;
using Zenrovio.Inspire.Framework.FittingLogicCore.Cloud;
using Zenrovio.Inspire.Framework.Remoting;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    /// <summary>
    /// Ordered queue of real-time commands; one background task at a time drains it and sends a
    /// numbered changeset to the cloud.
    /// </summary>
    [Serializable]
    public class SynchronousRemoteProgrammingActionQueue 
    {
        private readonly log4net.ILog _logger = log4net.LogManager.GetLogger(typeof(SynchronousRemoteProgrammingActionQueue));

        // Private Fields
        private SynchronousRemoteProgrammingSessionContext _context;
        private List<ISynchronousRemoteProgrammingAction> _actionQueue = new List<ISynchronousRemoteProgrammingAction>(); 
        // List of actions to be processed by the commitChangesAction.  This guards for a case where new 
        // actions can be added on to the queue while a command is in flight that we have to wait on, causing the commit thread to 
        // be locked/not released until after the new command is added.  This would be bad as we would keep up the lock in the UI
        // for a long time.  With this, we can quickly clear the queue and launch a new one where the user controls can be released.
        private List<ISynchronousRemoteProgrammingAction> _currentlyProcessingActionQueue = new List<ISynchronousRemoteProgrammingAction>();
        private Task _commitChangesToCloudTask;
        private bool _lastRunErrored;
        private object _commitChangesToCloudTaskSynchronizationObject = new object();

        // Public Properties
        public Task CommitChangesToCloudTask
        {
            get
            {
                return _commitChangesToCloudTask;
            }
            private set
            {
                // Only notifies on a real change, so setting null twice raises a single
                // running-state event.
                if (_commitChangesToCloudTask != value)
                {
                    _commitChangesToCloudTask = value;
                    InspireCloudServer.OnRealTimeRemoteSessionActionQueueRunningStateChanged();
                }
            }
        }

        /// <summary>
        /// Initialize with a context
        /// </summary>
        /// <param name="context"></param>
        public SynchronousRemoteProgrammingActionQueue(SynchronousRemoteProgrammingSessionContext context)
        {
            _context = context;
        }


        private Task LaunchCommitActionsToCloudTask()
        {
            return Task.Run(new Action(CommitActionsToCloudTask));
        }

        

        /// <summary>
        /// Processes the actions currently in the action queue
        /// </summary>
        private void CommitActionsToCloudTask()
        {
            // Snapshot the queue under lock so callers can keep adding actions while this batch is
            // converted and sent.
            lock (_actionQueue)
            {
                _currentlyProcessingActionQueue.Clear();
                foreach (ISynchronousRemoteProgrammingAction action in _actionQueue)
                {
                    _currentlyProcessingActionQueue.Add(action);
                }
            }

            LastRunErrored = false;
            try
            {
                List<ISynchronousRemoteProgrammingChange> qtFriendlyChangeset =
                    new List<ISynchronousRemoteProgrammingChange>();
                bool hasUserStartedQueue = false;
                foreach (var action in _currentlyProcessingActionQueue)
                {
                    var processedChangeData = action.ToRemoteProgrammingChange();
                    // A null change means the action could not build its payload; the whole batch
                    // is abandoned and treated as a failed run.
                    if (processedChangeData == null)
                    {
                        hasUserStartedQueue = true;
                        break;
                    }

                    if (qtFriendlyChangeset.Any())
                    {
                        // Numbers are consecutive within a batch; with last processed 7, three
                        // actions get 8, 9 and 10.
                        processedChangeData.SequenceNumber = qtFriendlyChangeset.Max(x => x.SequenceNumber) + 1;
                    }
                    else
                    {
                        // The first change continues from the last number the cloud accepted; a
                        // fresh context starts at -1, so the first change gets 0.
                        processedChangeData.SequenceNumber = _context.LastChangesetProcessedByInspire + 1;
                    }
                    qtFriendlyChangeset.Add(processedChangeData);
                }

                if (!hasUserStartedQueue)
                {
                    var result = CloudService.Instance.ApplySynchronousRemoteProgrammingChangeset(qtFriendlyChangeset);
                    if (result == CloudServiceCallResult.Success)
                    {
                        // On success the highest number sent becomes the new baseline for the next
                        // batch.
                        int newChangeset = qtFriendlyChangeset.Max(x => x.SequenceNumber);
                        _context.LastChangesetProcessedByInspire = newChangeset;
                        InspireCloudServer.OnRealTimeRemoteSessionNewChangesetNumberProcessedByInspire();

                        // Remove only the actions that were sent; anything added meanwhile stays
                        // queued for the next run.
                        lock (_actionQueue)
                        {
                            foreach (var action in _currentlyProcessingActionQueue)
                            {
                                _actionQueue.Remove(action);
                            }
                        }
                        // Clean up thyself to gracefully end the processing thread
                        lock (_commitChangesToCloudTaskSynchronizationObject)
                        {
                            _currentlyProcessingActionQueue.Clear();
                            // Check to see if we need to launch another run of the processing queue action!
                            bool launchAnotherRun = _actionQueue.Any();
                            // Replacing the task under the same lock as ManuallyStartQueue keeps
                            // at most one commit task alive and picks up late additions.
                            CommitChangesToCloudTask =
                                launchAnotherRun ? LaunchCommitActionsToCloudTask() : null;
                        }
                        return;
                    }
                }
            }
            catch (Exception e)
            {
                BasicLogManager.GetLogger(nameof(SynchronousRemoteProgrammingActionQueue)).Error($"Failed to process Real-Time Queue - {e}");
                // Fall through to cleanup so we don't have threads hanging around!
            }

            // Failure path: nothing is removed from the queue, so the same actions are resent on
            // the next start, with numbers recomputed from the unchanged baseline.
            _currentlyProcessingActionQueue.Clear();
            // Something bad happened! Clean up so we don't have hanging threads if nobody calls anything later!
            lock (_commitChangesToCloudTaskSynchronizationObject)
            {
                CommitChangesToCloudTask = null;
            }
            // Set after the task is cleared, so an observer of the error event already sees the
            // queue as stopped.
            LastRunErrored = true;
        }

        /// <summary>
        /// Adds a sessionAction to the queue of actions that need to be commited to the cloud.  Launches a new thread to commit to the cloud if there isn't already one running.
        /// </summary>
        /// <param name="action"></param>
        private void AddSynchronousProgrammingActionToQueue(ISynchronousRemoteProgrammingAction action)
        {
            lock (_actionQueue)
            {
                BasicLogManager.GetLogger(nameof(SynchronousRemoteProgrammingActionQueue)).Debug($"Add Synchronous Action {action.GetType()}");

                _actionQueue.Add(action);
            }

            // Check if thread is running.  If it is still running, when it completes, it will check the queue, and start a new thread if anything is still in the queue.
            ManuallyStartQueue();
        }

        /// <summary>
        /// Manually attempts to start the queue.  This function will only do its job safely according to a preset synchrnoziation technique.
        /// It will not run if there are no actions to process.
        /// </summary>
        public void ManuallyStartQueue()
        {
            // Same lock the commit task uses when it finishes, so a start request cannot slip
            // between its queue check and its task reset.
            lock (_commitChangesToCloudTaskSynchronizationObject)
            {
                if (CommitChangesToCloudTask == null && _actionQueue.Any())
                {
                    // Time to start processing!
                    // Launch a task that commits them to the cloud on a different thread
                    CommitChangesToCloudTask = LaunchCommitActionsToCloudTask();
                }
            }
        }

        public void AddChangeActiveMemoryAction(int newMemoryIndex)
        {
            var newMemoryIndexString = newMemoryIndex.ToString(System.Globalization.CultureInfo.InvariantCulture);
            // Skipped when the index is already the active memory; the context is updated on
            // queueing, not on cloud confirmation.
            if (newMemoryIndex != _context.CurrentActiveMemory)
            {
                var action = new SimpleSynchronousRemoteProgrammingAction("changeMemory", newMemoryIndexString, _context);
                AddSynchronousProgrammingActionToQueue(action);

                _context.CurrentActiveMemory = newMemoryIndex;
            }
        }

        public void AddLoadCustomMemoryAction(int customMemoryIndex)
        {
            var customMemoryIndexString = customMemoryIndex.ToString(System.Globalization.CultureInfo.InvariantCulture);
            var action = new SimpleSynchronousRemoteProgrammingAction("loadCustomMemory", customMemoryIndexString, _context);
            AddSynchronousProgrammingActionToQueue(action);
        }

        public void AddWriteParametersAction(CloudSaveActionSummary summary, FittingInstrument leftFI, FittingInstrument rightFI)
        {
            // FittingInstruments are Per-SIDE. We should be able to operate on any example here. For example, both
            // FittingInstruments know which GMD is active. While one of the Fis MIGHT have invalid parameters, the architecture
            //  of FI does mean that we know the instrument is, indeed, programmable.
            var fwConfig = rightFI.Instrument?.Definition.FirmwareConfig.FirmwareConfig ?? leftFI.Instrument.Definition.FirmwareConfig.FirmwareConfig;

            var action = new WriteParameterSynchronousRemoteProgrammingAction(summary, fwConfig.ToShortString(), _context);
            AddSynchronousProgrammingActionToQueue(action);
        }

        public void AddStartFittingAction()
        {
            var action = new SimpleSynchronousRemoteProgrammingAction("startFitting", _context);
            AddSynchronousProgrammingActionToQueue(action);
        }

        public void AddMuteAction(string side, bool enableMute)
        {
            // Only "Left" and "Right" are recognised; any other side string queues nothing, and an
            // unchanged mute state is also skipped.
            if ((side == "Left" && _context.LeftSideMuteStatus != enableMute) ||
                (side == "Right" && _context.RightSideMuteStatus != enableMute))
            {

                var action = new RequestHearingAidMuteChangeAction(side, enableMute, _context);
                AddSynchronousProgrammingActionToQueue(action);

                if (side == "Left")
                {
                    _context.LeftSideMuteStatus = enableMute;
                }
                else if (side == "Right")
                {
                    _context.RightSideMuteStatus = enableMute;
                }
            }
        }

        public void AddVoiceIndicatorDownloadAction(string side, int indexInMemoryBlock, byte[] voiceIndicatorData)
        {
            var action = new VoiceIndicatorDownloadAction(side, indexInMemoryBlock, voiceIndicatorData, _context);
            AddSynchronousProgrammingActionToQueue(action);
        }

        public void AddGenerateContinuousToneAction(string side, int frequency, double acousticLevel)
        {
            var action = new GenerateContinuousToneAction(side, frequency, acousticLevel, _context);
            AddSynchronousProgrammingActionToQueue(action);
        }
        public void AddGenerateIndividualToneAction(string side, int frequency, double acousticLevel, double duration)
        {
            var action = new GenerateIndividualToneAction(side, frequency, acousticLevel, duration, _context);
            AddSynchronousProgrammingActionToQueue(action);
        }
        public void AddGenerateIndividualToneWithResponseAction(string side, int frequency, double acousticLevel)
        {
            var action = new GenerateIndividualToneWithResponseAction(side, frequency, acousticLevel, _context);
            AddSynchronousProgrammingActionToQueue(action);
        }
        public void AddGenerateToneSequenceAction(string side, int frequency, double acousticLevel, double toneDuration, double silenceDuration, int repeatCount)
        {
            var action = new GenerateToneSequenceAction(side, frequency, acousticLevel, toneDuration, silenceDuration, repeatCount, _context);
            AddSynchronousProgrammingActionToQueue(action);
        }

        public void AddStopToneAction(string side)
        {
            var action = new StopToneAction(side, _context);
            AddSynchronousProgrammingActionToQueue(action);
        }

        public void AddInitializeFeedbackCancellerAction(string side)
        {
            _logger.Info($"Adding Initialize Feedback Canceller Action to the queue for side {side}");
            var action = new InitializeFeedbackCancellerAction(side, _context);
            AddSynchronousProgrammingActionToQueue(action);
        }

        public void AddCancelFeedbackCancellerAction()
        {
            var action = new SimpleSynchronousRemoteProgrammingAction("cancelFeedbackCancellerInitialization", _context);
            AddSynchronousProgrammingActionToQueue(action);
        }
        
        public void AddResetFeedbackCancellerAction(string side)
        {
            _logger.Info($"Adding Reset Feedback Canceller Action to the queue for side {side}");
            var action = new ResetFeedbackCancellerAction(side, _context);
            AddSynchronousProgrammingActionToQueue(action);
        }

        public bool AnyActionsInQueue
        {
            get
            {
                // Reads the list without taking its lock, so the answer may already be stale.
                return _actionQueue.Any();
            }
        }

        public bool ThreadRunning
        {
            get
            {
                return CommitChangesToCloudTask != null;
            }
        }

        public bool LastRunErrored
        {
            get
            {
                return _lastRunErrored;
            }
            private set
            {
                if (_lastRunErrored != value)
                {
                    _lastRunErrored = value;
                    InspireCloudServer.OnRealTimeRemoteSessionActionQueueErrorStateChanged();
                }
            }
        }


    }
}
