namespace Zenrovio.PatientBase.Sync.Service
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using Zenrovio.PatientBase.Sync.Diagnostics;
    using Microsoft.Synchronization;

    /// <summary>
    /// This class is responsible for queuing, processing and cancelling synchronization
    /// operations. It ensures that all the sync operations are carried out in the order
    /// that they are received in.
    /// </summary>
    public class SyncAgent : ISyncAgent, IDisposable
    {
        #region Fields (6)

        /// <summary>
        /// Signalled while the queue may hold work and reset once it is found empty; manual reset
        /// keeps it signalled until the worker drains the queue, so several enqueues between waits
        /// are never lost.
        /// </summary>
        private readonly ManualResetEvent _resetEvent = new ManualResetEvent(false);
        private readonly Queue<SyncAction> _syncInfoQueue = new Queue<SyncAction>();
        private readonly object _syncInfoQueueLock = new object();
        /// <summary>
        /// Written by Dispose and read by the worker thread after each wake-up; once true, the
        /// worker exits at its next wait, even with items still queued.
        /// </summary>
        private bool _isStopping;
        /// <summary>
        /// Published so Cancel can reach the running operation from another thread; null whenever
        /// no sync is running.
        /// </summary>
        private SyncAction _currentSyncOp;
        private Task _syncProcessingTask;

        #endregion Fields

        #region Constructors (1)

        /// <summary>
        /// Initializes a new instance of the SyncAgent class.
        /// </summary>
        public SyncAgent()
        {
            // The worker starts at construction, so queued syncs are picked up without any further
            // call.
            StartSyncProcessingThread();
        }

        #endregion Constructors

        #region Interface Implementations (3)

        #region ISyncAgent Members

        /// <summary>
        /// Queue a sync operation to be run. The sync processing thread will dequeue this 
        /// operation and perform the actual sync.
        /// </summary>
        /// <param name="localConnectionString">The local connection string</param>
        /// <param name="cloudConnectionString">The cloud connection string</param>
        /// <param name="localDatabaseVersion">The local database version</param>
        /// <param name="syncScope">The sync scope used by the sync framework.</param>
        /// <param name="isInitialSync">If set to true, assume this is the first
        /// sync and start with a download-only sync. Otherwise, it is assumed 
        /// that there already exists a complete dataset in the local database, 
        /// and the data for this scope in the cloud will be uploaded to the cloud</param>
        /// <param name="syncDirection">The direction of the sync.</param>
        public void Synchronize(string localConnectionString, string cloudConnectionString, string localDatabaseVersion, SyncScope syncScope, bool isInitialSync, SyncDirectionOrder syncDirection = SyncDirectionOrder.Download)
        {
            SyncServiceTrace.Instance.TraceEvent(TraceEventType.Information, 1,
                "SyncAgent.Synchronize() called. LocalConnectionString = {0}, CloudConnectionString = {1}, SyncScopeName = {2}, " +
                "IsInitialSync = {3}, SyncDirection = {4}",
                 Config.PatientBaseConfig.StripPasswordFromConnectionString(localConnectionString),
                 Config.PatientBaseConfig.StripPasswordFromConnectionString(cloudConnectionString),
                 syncScope.Name, isInitialSync, syncDirection);

            SyncAction sio = new SyncAction()
            {
                LocalConnectionString = localConnectionString,
                CloudConnectionString = cloudConnectionString,
                SyncScope = syncScope,
                IsInitialSync = isInitialSync,
                SyncDirection = syncDirection,
                LocalDatabaseVersion = localDatabaseVersion
            };

            // The duplicate check and the enqueue happen under one lock, so two callers cannot
            // both queue the same local database.
            lock (_syncInfoQueueLock)
            {
                // enqueue the sync request if it is not already enqueued
                if (_syncInfoQueue.Count > 0 && _syncInfoQueue.Any(si => si.LocalConnectionString == localConnectionString))
                    return;

                // Only queued requests are checked for duplicates; a request for the database that
                // is syncing right now is still queued and runs after it.
                _syncInfoQueue.Enqueue(sio);
            }

            // Restarts the worker if it has finished or faulted, for example after an exception
            // escaped the loop.
            StartSyncProcessingThread();

            // Set after the enqueue so the worker, once woken, always finds the new item under the
            // lock.
            _resetEvent.Set();
        }

        /// <summary>
        /// Cancel any sync operation that is in progress.
        /// </summary>
        public void Cancel()
        {
            SyncServiceTrace.Instance.TraceEvent(TraceEventType.Information, 1, "SyncAgent.Cancel() called.");

            // The reset is done under the queue lock, so the worker cannot see the event signalled
            // over a queue that has just been cleared.
            lock (_syncInfoQueueLock)
            {
                // if queued, clear the existing queue
                if (_syncInfoQueue.Count > 0)
                {
                    _syncInfoQueue.Clear();
                }

                // Set the reset event back so that the queue waits on the next one.
                _resetEvent.Reset();
            }

            // check if an operation is running...
            SyncAction currentSyncOp = _currentSyncOp;
            // The field is copied into a local first because the worker may set it to null at any
            // moment.
            if (currentSyncOp != null)
            {
                ManualResetEvent syncCanceled = new ManualResetEvent(false);
                currentSyncOp.Cancel(syncCanceled);
                SyncServiceTrace.Instance.TraceEvent(TraceEventType.Information, 1, "Waiting for sync to enter canceled state...");
                // Blocks the caller until the running action reports it has stopped; this waits
                // indefinitely if the action never sets the event.
                syncCanceled.WaitOne();
                SyncServiceTrace.Instance.TraceEvent(TraceEventType.Information, 1, "Current sync op successfully canceled.");
            }
            else
            {
                SyncServiceTrace.Instance.TraceEvent(TraceEventType.Information, 1, "SyncAgent.Cancel() No sync found to be in progress.");
            }
        }

        /// <summary>
        /// Shutdown the agent by stopping the sync processing thread.
        /// </summary>
        public void Dispose()
        {
            // Only stops the worker after the sync in progress finishes; the call does not wait
            // for the thread to end.
            _isStopping = true;
            _resetEvent.Set();
        }

        #endregion

        #endregion Interface Implementations

        #region Methods (2)

        #region Private Methods (2)

        /// <summary>
        /// This method is run on the thread set up to process the sync queue.
        /// </summary>
        private void ProcessSyncQueue()
        {
            SyncServiceTrace.Instance.TraceEvent(TraceEventType.Information, 1, "Sync processing thread started.");
            try
            {
                // One action is processed per pass, in the order queued; the event is waited on
                // again before each dequeue.
                while (true)
                {
                    // Wait until there is work to do
                    _resetEvent.WaitOne();
                    if (_isStopping)
                    {
                        SyncServiceTrace.Instance.TraceEvent(TraceEventType.Information, 1, "Sync processing thread stopping.");
                        break;
                    }

                    SyncAction syncInfo;
                    lock (_syncInfoQueueLock)
                    {
                        // Check if there are actually any scopes in the queue
                        if (_syncInfoQueue.Count == 0)
                        {
                            // An empty queue means the signal was stale (cleared by Cancel, or
                            // every item was taken), so the worker resets it and sleeps again.
                            _resetEvent.Reset();
                            continue;
                        }

                        // get the next SyncAction object
                        syncInfo = _syncInfoQueue.Dequeue();
                    }

                    // perform the sync
                    try
                    {
                        // Set before the sync starts and cleared in the finally block, so Cancel
                        // only sees an action that is actually running.
                        _currentSyncOp = syncInfo;
                        syncInfo.Synchronize();
                    }
                    catch (ThreadAbortException)
                    {
                        // Thread aborts are rethrown so the outer handler ends the loop; any other
                        // failure is logged and the next queued sync still runs.
                        throw;
                    }
                    catch (Exception ex)
                    {
                        SyncServiceTrace.Instance.TraceEvent(TraceEventType.Error, 1, "Error processing sync: {0}", ex.Message);
                    }
                    finally
                    {
                        _currentSyncOp = null;
                    }
                }
            }
            catch (ThreadAbortException tae)
            {
                SyncServiceTrace.Instance.TraceEvent(TraceEventType.Error, "The sync processing thread is shutting down: {0}", tae.Message);
            }
            catch (Exception ex)
            {
                SyncServiceTrace.Instance.TraceEvent(TraceEventType.Error, "The sync processing thread is shutting down: {0}", ex);
            }
            SyncServiceTrace.Instance.TraceEvent(TraceEventType.Information, 1, "Sync processing thread stopped.");
        }

        /// <summary>
        /// Start the sync processing thread, if it is not running.
        /// </summary>
        private void StartSyncProcessingThread()
        {
            // A task that is still running or waiting to start is left alone, so at most one
            // worker consumes the queue.
            if (_syncProcessingTask == null
                || _syncProcessingTask.Status == TaskStatus.RanToCompletion
                || _syncProcessingTask.Status == TaskStatus.Faulted)
            {
                _syncProcessingTask = Task.Factory.StartNew(() =>
                {
                    ProcessSyncQueue();
                });
            }
        }

        #endregion Private Methods

        #endregion Methods
    }
}
