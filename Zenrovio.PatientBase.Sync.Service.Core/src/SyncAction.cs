/*
 * Runs one synchronization pass between a local and a cloud SQL Server database with the Sync
 * Framework orchestrator, and records progress and results in the local database. Synchronize
 * first checks that the cloud is reachable and that the schema versions match, then checks machine
 * authorization unless this is the initial sync. It then builds an orchestrator over two
 * SqlSyncProvider instances, wires the progress and conflict callbacks, and runs it. The callbacks
 * keep batch counters and forward them with the last recorded stage, and they hand local apply
 * failures to conflict resolvers. Cancel, called from another thread, waits on an event that is
 * set once changes start moving or the pass ends.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;

using Microsoft.Synchronization;
using Microsoft.Synchronization.Data;
using Microsoft.Synchronization.Data.SqlServer;

using Zenrovio.PatientBase.Config;
using Zenrovio.PatientBase.Sync.ConflictResolution;
using Zenrovio.PatientBase.Sync.Contract;
using Zenrovio.PatientBase.Sync.Data;
using Zenrovio.PatientBase.Sync.Diagnostics;

namespace Zenrovio.PatientBase.Sync.Service
{
    /// <summary>
    /// Holds the state of one pass. Nothing in this class resets the batch counters or the start
    /// event, so they carry over if an instance runs more than one pass.
    /// </summary>
    class SyncAction
    {
        /// <summary>
        /// Null until Synchronize reaches the connection block. The SyncOrchestratorState property
        /// and Cancel both read it.
        /// </summary>
        private SyncOrchestrator _syncOrchestrator;
        /// <summary>
        /// Recreated before each orchestrator run. Each resolver built for a local apply failure is
        /// appended here, and later receives every local ChangesApplied notification of the pass.
        /// </summary>
        private List<IConflictResolution> _conflictResolvers;
        /// <summary>
        /// Created unsignaled and never reset. It is set when the orchestrator enters Downloading
        /// or Uploading, and in both finally blocks of Synchronize. Cancel blocks on it.
        /// </summary>
        private ManualResetEvent _syncStartResetEvent;
        /// <summary>
        /// Supplied by Cancel and null until then. It is set when the orchestrator enters Canceling
        /// and in the inner finally block, so the caller of Cancel is released either way.
        /// </summary>
        private ManualResetEvent _syncCanceledResetEvent;

        // Progress fields
        private uint _batchSize;
        /// <summary>
        /// Each of these five counters is raised by one in its own provider callback and sent in
        /// full with every batch progress message.
        /// </summary>
        private int _localBatchSpooledCount;
        private int _localBatchAppliedCount;
        private int _remoteBatchSpooledCount;
        private int _remoteBatchAppliedCount;
        private int _remoteChangesAppliedCount;
        /// <summary>
        /// Last coarse stage written by the stage overload of AddProgressMessage. The count-only
        /// overload tags its rows with this value.
        /// </summary>
        private SyncProgress _mostRecentSyncProgress;

        /// <summary>
        /// The pass only uploads unless a caller changes SyncDirection before calling Synchronize.
        /// </summary>
        public SyncAction()
        {
            SyncDirection = SyncDirectionOrder.Upload;
            _syncStartResetEvent = new ManualResetEvent(false);
        }

        /// <summary>
        /// Connection to the local database. It is also used for every progress and result row, and
        /// for DeactivateMachine.
        /// </summary>
        public string LocalConnectionString { get; set; }
        /// <summary>
        /// Cloud connection. It is used for the connectivity test, the version lookup, the
        /// authorization check and sync error rows.
        /// </summary>
        public string CloudConnectionString { get; set; }
        /// <summary>
        /// Name selects the scope on both providers, and MachineId identifies this machine in the
        /// authorization, error and deactivation calls.
        /// </summary>
        public SyncScope SyncScope { get; set; }
        public SyncDirectionOrder SyncDirection { get; set; }
        /// <summary>
        /// When true, the cloud authorization check is skipped for this pass.
        /// </summary>
        public bool IsInitialSync { get; set; }
        /// <summary>
        /// Parsed as "major.minor" by DatabaseVersionComparer. Any text after a second dot is
        /// ignored.
        /// </summary>
        public string LocalDatabaseVersion { get; set; }

        /// <summary>
        /// Reading this before Synchronize has created an orchestrator throws a
        /// NullReferenceException.
        /// </summary>
        public SyncOrchestratorState SyncOrchestratorState { get { return _syncOrchestrator.State; } }

        /// <summary>
        /// Exceptions from the sync itself are rethrown unless the orchestrator is canceling.
        /// Errors from the authorization check are not caught here either; only the outer finally
        /// runs for them.
        /// </summary>
        public void Synchronize()
        {
            try
            {
                SyncServiceTrace.Instance.TraceEvent(TraceEventType.Information, (int)TraceEvents.StartSyncAction,
                    "SyncAction.Synchronize() - Sync action started.");

                // ValidateServer logs its own failures, so this method only decides whether to go
                // on.
                SyncStatus connectionSyncStatus = ValidateServer();

                // Only a full version match (the enum's default value) or a minor mismatch
                // proceeds. The status is OR-ed with Success or Error later, so for example a
                // minor mismatch that succeeds is logged as VersionIncompatibilityMinor | Success.
                if (connectionSyncStatus == default(SyncStatus) || connectionSyncStatus == SyncStatus.VersionIncompatibilityMinor)
                {
                    // Prevent sync if the machine is not authorized, unless it is the initial sync
                    if (!IsInitialSync && !IsAuthorized())
                    {
                        // The machine is deactivated in the local database before the failure is
                        // logged and reported as complete.
                        DeactivateMachine();
                        LogResults(connectionSyncStatus | SyncStatus.Error, null, "Machine not authorized.", DateTime.UtcNow, DateTime.UtcNow);
                        AddProgressMessage(SyncProgress.SyncFailed, true);
                        return;

                    }

                    // Both connections are disposed when the block exits. The finally block below
                    // also closes them explicitly if they are still open.
                    using (SqlConnection localDbConnection = new SqlConnection(LocalConnectionString))
                    using (SqlConnection cloudDbConnection = new SqlConnection(CloudConnectionString))
                    {
                        try
                        {
                            // Instantiate the orchestrator for a sync pass
                            DateTime syncStartTime = DateTime.UtcNow;

                            AddProgressMessage(SyncProgress.Initializing, false);

                            // A new orchestrator is built for each pass, and both providers use
                            // the same scope name.
                            _syncOrchestrator = new SyncOrchestrator
                            {
                                LocalProvider = new SqlSyncProvider(this.SyncScope.Name, localDbConnection),
                                RemoteProvider = new SqlSyncProvider(this.SyncScope.Name, cloudDbConnection),
                                Direction = this.SyncDirection
                            };

                            // Progress callbacks:
                            _syncOrchestrator.SessionProgress += SyncOrchestratorOnSessionProgress;
                            // StateChanged is subscribed before Synchronize runs, so the start
                            // event is set as soon as changes begin to move.
                            _syncOrchestrator.StateChanged += SyncOrchestratorOnStateChanged;

                            // The providers are cast back to SqlSyncProvider to reach the batching
                            // properties and the batch, conflict and applied events.
                            SqlSyncProvider localProvider = (SqlSyncProvider)_syncOrchestrator.LocalProvider;
                            SqlSyncProvider cloudProvider = (SqlSyncProvider)_syncOrchestrator.RemoteProvider;

                            // Set up batch caching
                            InitializeSyncBatchCaching(localProvider, cloudProvider);

                            // Batch progress callbacks
                            localProvider.BatchSpooled += LocalProviderOnBatchSpooled;
                            localProvider.BatchApplied += LocalProviderOnBatchApplied;
                            cloudProvider.BatchSpooled += RemoteProviderOnBatchSpooled;
                            cloudProvider.BatchApplied += RemoteProviderOnBatchApplied;

                            localProvider.ApplyChangeFailed += LocalProviderOnApplyChangeFailed;
                            cloudProvider.ApplyChangeFailed += RemoteProviderOnApplyChangeFailed;

                            localProvider.ChangesApplied += LocalProviderOnChangesApplied;
                            cloudProvider.ChangesApplied += RemoteProviderOnChangesApplied;

                            // Created before Synchronize so that the ApplyChangeFailed callbacks
                            // have a list to append to.
                            _conflictResolvers = new List<IConflictResolution>();

                            // Execute the sync operation
                            var syncOperationStatistics = _syncOrchestrator.Synchronize();

                            // A single failed change in either direction marks the pass as an
                            // error. For example, UploadChangesFailed = 2 and
                            // DownloadChangesFailed = 0 logs status | Error, with the statistics
                            // still recorded.
                            if (syncOperationStatistics.DownloadChangesFailed > 0 ||
                                syncOperationStatistics.UploadChangesFailed > 0)
                            {
                                LogResults(connectionSyncStatus | SyncStatus.Error, syncOperationStatistics, null,
                                    syncStartTime, DateTime.UtcNow);
                            }
                            else
                            {
                                LogResults(connectionSyncStatus | SyncStatus.Success, syncOperationStatistics, null,
                                    syncStartTime, DateTime.UtcNow);
                            }

                            // Reached only when the orchestrator returns without throwing.
                            AddProgressMessage(SyncProgress.Complete, true);
                        }
                        catch (Exception syncError)
                        {
                            // Logged at Information level even though it is an error. The trace
                            // carries the full exception text.
                            SyncServiceTrace.Instance.TraceEvent(TraceEventType.Information, (int)TraceEvents.SyncError,
                                "Exception in SyncAction.Synchronize() - {0}", syncError.ToString());
                            // An exception raised while the orchestrator is canceling is
                            // swallowed, and the pass ends as a cancel. In every other case,
                            // including an exception thrown before any orchestrator exists,
                            // SyncFailed is recorded and the exception is rethrown.
                            if (_syncOrchestrator == null || _syncOrchestrator.State != SyncOrchestratorState.Canceling)
                            {
                                AddProgressMessage(SyncProgress.SyncFailed, true, syncError.ToString());
                                throw;
                            }
                        }
                        finally
                        {
                            // Releases a Cancel that is still waiting, for example when the pass
                            // failed before reaching Downloading or Uploading.
                            _syncStartResetEvent.Set();
                            if (_syncCanceledResetEvent != null)
                            {
                                // Signals the caller's cancel event even when the pass finished
                                // without entering Canceling, so a canceling thread does not wait
                                // forever.
                                _syncCanceledResetEvent.Set();
                            }
                            if (localDbConnection.State == ConnectionState.Open)
                            {
                                localDbConnection.Close();
                            }
                            if (cloudDbConnection.State == ConnectionState.Open)
                            {
                                cloudDbConnection.Close();
                            }
                        }
                    }

                    // Skipped when the inner block rethrows.
                    SyncServiceTrace.Instance.TraceEvent(TraceEventType.Information, (int)TraceEvents.StopSyncAction,
                        "Sync action completed.");
                }
            }
            finally
            {
                // However the pass ends, also before any sync (server unreachable, version
                // mismatch, machine not authorized), a waiting Cancel is released.
                _syncStartResetEvent.Set();
            }
        }

        /// <summary>
        /// The caller must wait on syncOpCancelResetEvent to learn when the cancel has taken
        /// effect. It is set here, by the Canceling state handler, or in Synchronize's finally
        /// block.
        /// </summary>
        public void Cancel(ManualResetEvent syncOpCancelResetEvent)
        {
            SyncServiceTrace.Instance.TraceEvent(TraceEventType.Information, (int)TraceEvents.StopSyncAction,
                "Sync action canceled.");

            // Stored before waiting so that the sync thread can signal it from StateChanged or its
            // finally block.
            _syncCanceledResetEvent = syncOpCancelResetEvent;

            // Blocks until changes start moving or Synchronize ends. If Synchronize is never
            // called, this waits indefinitely.
            _syncStartResetEvent.WaitOne();

            // Cancel is only forwarded while changes are actually moving. Otherwise the pass has
            // ended, or ended before any orchestrator was made, and the caller's event is set here.
            if (_syncOrchestrator != null &&
                (_syncOrchestrator.State == SyncOrchestratorState.Downloading ||
                _syncOrchestrator.State == SyncOrchestratorState.Uploading))
            {
                // The orchestrator then moves to Canceling, which the StateChanged handler turns
                // into a Canceled message and a signal on the caller's event.
                _syncOrchestrator.Cancel();
            }
            else
            {
                syncOpCancelResetEvent.Set();
            }
        }

        #region Sync callbacks

        /// <summary>
        /// Runs on the sync thread. It releases Cancel, records coarse stage messages and handles
        /// the move into Canceling.
        /// </summary>
        private void SyncOrchestratorOnStateChanged(object sender, SyncOrchestratorStateChangedEventArgs e)
        {
            // Track when a sync starts
            if (e.NewState == SyncOrchestratorState.Downloading ||
                e.NewState == SyncOrchestratorState.Uploading)
            {
                // Setting an already signaled event has no effect, so a later
                // Downloading-to-Uploading transition is harmless.
                _syncStartResetEvent.Set();
            }

            // Only these two exact transitions add stage messages. A direct transition from Ready
            // to Uploading matches neither, so no Uploading stage is recorded for it.
            if (e.OldState == SyncOrchestratorState.Ready &&
                e.NewState == SyncOrchestratorState.Downloading)
            {
                AddProgressMessage(SyncProgress.Downloading, false, "SyncOrchestratorOnStateChanged");
            }

            // Sync in process
            if (e.OldState == SyncOrchestratorState.Downloading && e.NewState == SyncOrchestratorState.Uploading)
            {
                AddProgressMessage(SyncProgress.Uploading, false, "SyncOrchestratorOnStateChanged");
            }

            // Sync canceled
            if (e.NewState == SyncOrchestratorState.Canceling)
            {
                // The message is recorded with isComplete false. The Complete or SyncFailed row is
                // written later by Synchronize.
                AddProgressMessage(SyncProgress.Canceled, false, "Sync process canceled by user.");

                if (_syncCanceledResetEvent != null)
                {
                    _syncCanceledResetEvent.Set();
                }
            }

            SyncServiceTrace.Instance.TraceEvent(TraceEventType.Information, (int)TraceEvents.OrchestratorStateChanged,
                "SyncOrchestratorOnStateChanged: OldState = {0}, NewState = {1}", e.OldState, e.NewState);
        }
        /// <summary>
        /// Adds a stage message only on one exact report: the local provider in change enumeration,
        /// at 50 of 100 work units, while the orchestrator is downloading. Every report is traced.
        /// </summary>
        private void SyncOrchestratorOnSessionProgress(object sender, SyncStagedProgressEventArgs e)
        {
            // Provision Progress
            if (e.ReportingProvider == SyncProviderPosition.Local && e.Stage == SessionProgressStage.ChangeEnumeration &&
                e.TotalWork == 100 && e.CompletedWork == 50 &&
                _syncOrchestrator.State == SyncOrchestratorState.Downloading)
            {
                // Changes _mostRecentSyncProgress, so later batch count rows carry
                // CopyingCloudData.
                AddProgressMessage(SyncProgress.CopyingCloudData, false, "SyncOrchestratorOnSessionProgress");
            }

            SyncServiceTrace.Instance.TraceEvent(TraceEventType.Information, (int)TraceEvents.SessionProgressRaised,
                "SyncOrchestratorOnSessionProgress: ReportingProvider = {0}, Stage = {1}, TotalWork = {2}, CompletedWork = {3}",
                e.ReportingProvider, e.Stage, e.TotalWork, e.CompletedWork);
        }
        /// <summary>
        /// Each batch handler raises one counter inside the argument list, because x += 1 yields
        /// the new value. For example, the first local spooled batch sends 1, 0, 0, 0, 0.
        /// </summary>
        private void LocalProviderOnBatchSpooled(object sender, DbBatchSpooledEventArgs dbBatchSpooledEventArgs)
        {
            AddProgressMessage(_localBatchSpooledCount += 1, _localBatchAppliedCount,
                _remoteBatchSpooledCount, _remoteBatchAppliedCount, _remoteChangesAppliedCount);
        }
        private void LocalProviderOnBatchApplied(object sender, DbBatchAppliedEventArgs dbBatchAppliedEventArgs)
        {
            AddProgressMessage(_localBatchSpooledCount, _localBatchAppliedCount += 1,
                _remoteBatchSpooledCount, _remoteBatchAppliedCount, _remoteChangesAppliedCount);
        }
        private void RemoteProviderOnBatchSpooled(object sender, DbBatchSpooledEventArgs dbBatchSpooledEventArgs)
        {
            AddProgressMessage(_localBatchSpooledCount, _localBatchAppliedCount,
                _remoteBatchSpooledCount += 1, _remoteBatchAppliedCount, _remoteChangesAppliedCount);
        }
        private void RemoteProviderOnBatchApplied(object sender, DbBatchAppliedEventArgs dbBatchAppliedEventArgs)
        {
            AddProgressMessage(_localBatchSpooledCount, _localBatchAppliedCount,
                _remoteBatchSpooledCount, _remoteBatchAppliedCount += 1, _remoteChangesAppliedCount);
        }
        /// <summary>
        /// The resolver is added to the list before Resolve runs, so it still receives
        /// ChangesApplied notifications even if resolving fails. Any exception is traced and
        /// swallowed, and e.Action is left as the provider set it.
        /// </summary>
        private void LocalProviderOnApplyChangeFailed(object sender, DbApplyChangeFailedEventArgs e)
        {
            try
            {
                IConflictResolution conflictResolver = CrFactory.CreateResolver(e);

                if (conflictResolver != null)
                {
                    _conflictResolvers.Add(conflictResolver);
                    ConflictResolver.ConflictResolutionResult conflictResolutionResult = conflictResolver.Resolve();
                    // The action returned by the resolver is applied even when it reports failure.
                    // Failure only adds a trace and a cloud error row.
                    e.Action = conflictResolutionResult.Action;

                    // Check for failure
                    if (conflictResolutionResult.Failed)
                    {
                        string conflictMessage = String.Format(CultureInfo.InvariantCulture,
                            "LocalProviderOnApplyChangeFailed: Conflict Type = {0}, Data = {1}",
                            e.Conflict.Type, ConflictResolver.GetConflictData(e));

                        SyncServiceTrace.Instance.TraceEvent(TraceEventType.Error, (int)TraceEvents.ChangeApplyFailed,
                            conflictMessage);
                        AddSyncError(conflictMessage);
                    }
                }
                else
                {
                    //conflict resolver is null, meaning the conflict could not be resolved.
                    SyncServiceTrace.Instance.TraceEvent(TraceEventType.Information, (int)TraceEvents.SyncActionException,
                        "Resolver factory returned a null resolver. Performing Continue action.");
                    // Continue lets the sync move on past this change instead of stopping on the
                    // unresolved conflict.
                    e.Action = ApplyAction.Continue;
                }
            }
            catch (Exception exc)
            {
                SyncServiceTrace.Instance.TraceEvent(TraceEventType.Information, (int)TraceEvents.SyncActionException,
                    "Error creating or executing conflict resolver. {0}", exc.Message);
            }
        }
        /// <summary>
        /// The conflict message is built before branching because both branches trace it. Unlike
        /// the local handler, exceptions here are not caught.
        /// </summary>
        private void RemoteProviderOnApplyChangeFailed(object sender, DbApplyChangeFailedEventArgs e)
        {
            string conflictMessage = String.Format(CultureInfo.InvariantCulture,
                "RemoteProviderOnApplyChangeFailed: Conflict Type = {0}, Data = {1}",
                e.Conflict.Type, ConflictResolver.GetConflictData(e));

            // If it is a conflict on the client, the ApplyChangeFailed event will have been called 
            //    previously and there is nothing more that needs to be done..
            if (e.Conflict.Type == DbConflictType.ErrorsOccurred)
            {
                SyncServiceTrace.Instance.TraceEvent(TraceEventType.Error, (int)TraceEvents.ChangeApplyFailed,
                    conflictMessage);
                // Written to the cloud under this machine's MachineId.
                AddSyncError(conflictMessage);
            }
            else
            {
                // Local conflict, was already handled by LocalProviderOnApplyChangeFailed
                SyncServiceTrace.Instance.TraceEvent(TraceEventType.Information, (int)TraceEvents.ChangesApplied,
                    conflictMessage);
            }
        }

        /// <summary>
        /// Gives every resolver collected so far in the pass a chance to act once the local
        /// provider has applied changes.
        /// </summary>
        private void LocalProviderOnChangesApplied(object sender, DbChangesAppliedEventArgs e)
        {
            SyncServiceTrace.Instance.TraceEvent(TraceEventType.Information, (int)TraceEvents.ChangesApplied,
                "LocalProviderOnChangesApplied");

            foreach (IConflictResolution conflictResolver in _conflictResolvers)
            {
                conflictResolver.HandleChangeApplied(e);
            }
        }
        private void RemoteProviderOnChangesApplied(object sender, DbChangesAppliedEventArgs e)
        {
            // Counts ChangesApplied events on the remote provider, not individual rows.
            _remoteChangesAppliedCount += 1;

            SyncServiceTrace.Instance.TraceEvent(TraceEventType.Information, (int)TraceEvents.ChangesApplied,
                "RemoteProviderOnChangesApplied({0})", _remoteChangesAppliedCount);

            AddProgressMessage(_localBatchSpooledCount, _localBatchAppliedCount,
                _remoteBatchSpooledCount, _remoteBatchAppliedCount, _remoteChangesAppliedCount);
        }

        #endregion

        /// <summary>
        /// Writes one result row to the local database and traces a summary. Without statistics the
        /// four counts are stored as -1, and message (or a fixed text) takes their place.
        /// </summary>
        private void LogResults(SyncStatus status, SyncOperationStatistics statistics, string message, DateTime startTime, DateTime endTime)
        {
            StringBuilder sb = new StringBuilder();
            // A new provider is built on every call. The same pattern is used in both
            // AddProgressMessage overloads.
            ILocalSyncDataProvider localSyncDataProvider = new SqlLocalSyncDataProvider(LocalConnectionString);

            sb.Append("Sync Results:");
            sb.AppendLine();

            if (statistics != null)
            {
                sb.AppendFormat("Sync Start Time : {0}", statistics.SyncStartTime);
                sb.AppendLine();
                sb.AppendFormat("Sync End Time : {0}", statistics.SyncEndTime);
                sb.AppendLine();

                sb.AppendFormat("Upload Changes Applied : {0}", statistics.UploadChangesApplied);
                sb.AppendLine();
                sb.AppendFormat("Upload Changes Failed : {0}", statistics.UploadChangesFailed);
                sb.AppendLine();
                sb.AppendFormat("Upload Changes Total : {0}", statistics.UploadChangesTotal);
                sb.AppendLine();

                sb.AppendFormat("Download Changes Applied : {0}", statistics.DownloadChangesApplied);
                sb.AppendLine();
                sb.AppendFormat("Download Changes Failed : {0}", statistics.DownloadChangesFailed);
                sb.AppendLine();
                sb.AppendFormat("Download Changes Total : {0}", statistics.DownloadChangesTotal);
                sb.AppendLine();

                // The stored row uses the start and end times passed in; the statistics' own times
                // appear only in the trace text.
                localSyncDataProvider.AddSyncResult(status, startTime, endTime,
                    statistics.DownloadChangesApplied, statistics.DownloadChangesFailed,
                    statistics.UploadChangesApplied, statistics.UploadChangesFailed, message);

                // Any failed change traces at Error level and returns early, skipping the final
                // trace below.
                if (statistics.UploadChangesFailed > 0 || statistics.DownloadChangesFailed > 0)
                {
                    SyncServiceTrace.Instance.TraceEvent(TraceEventType.Error, (int)TraceEvents.SyncLogResults, sb.ToString());
                    return;
                }
            }
            else
            {
                if (string.IsNullOrEmpty(message))
                {
                    sb.Append("Sync statistics not available.");
                    // The value -1 marks that no counts exist. This path is used for disconnects,
                    // version mismatches, validation errors and authorization failures.
                    localSyncDataProvider.AddSyncResult(status, startTime, endTime,
                        -1, -1, -1, -1, "Sync statistics not available.");
                }
                else
                {
                    sb.Append(message);
                    localSyncDataProvider.AddSyncResult(status, startTime, endTime,
                        -1, -1, -1, -1, message);
                }
            }

            // The severity follows GetEventType: Success gives Information, Error gives Warning
            // only when Success is absent, and a status with neither flag gives Warning.
            SyncServiceTrace.Instance.TraceEvent(GetEventType(status), (int)TraceEvents.SyncLogResults, sb.ToString());
        }

        private void AddProgressMessage(SyncProgress progress, bool isComplete)
        {
            AddProgressMessage(progress, isComplete, string.Empty);
        }

        /// <summary>
        /// Records a stage change. The stage is remembered for later count rows, and all six
        /// numeric fields are written as zero.
        /// </summary>
        private void AddProgressMessage(SyncProgress progress, bool isComplete, string message)
        {
            SyncServiceTrace.Instance.TraceEvent(TraceEventType.Verbose, (int)TraceEvents.SyncProgressAdded,
                    "SyncAction.AddProgressMessage() - SyncProgress = {0}, IsComplete = {1}, Message = {2}",
                    progress, isComplete, message);

            ILocalSyncDataProvider syncLocalDataProvider = new SqlLocalSyncDataProvider(LocalConnectionString);

            _mostRecentSyncProgress = progress;

            syncLocalDataProvider.AddSyncProgress(progress, isComplete, message,
                0, 0, 0, 0, 0, 0);
        }

        /// <summary>
        /// Records counters only. The row reuses the last stage, is never marked complete, and
        /// includes the configured memory cache size cast to int.
        /// </summary>
        private void AddProgressMessage(int localBatchSpooledCount, int localBatchAppliedCount,
            int remoteBatchSpooledCount, int remoteBatchAppliedCount, int remoteChangesAppliedCount)
        {
            SyncServiceTrace.Instance.TraceEvent(TraceEventType.Verbose, (int)TraceEvents.SyncProgressAdded,
                    "SyncAction.AddProgressMessage() - LocalBatchSpooledCount = {0}, LocalBatchAppliedCount = {1}, RemoteBatchSpooledCount = {2}, RemoteBatchAppliedCount = {3}, RemoteChangesAppliedCount = {4}",
                    localBatchSpooledCount, localBatchAppliedCount, remoteBatchSpooledCount, remoteBatchAppliedCount, remoteChangesAppliedCount);

            ILocalSyncDataProvider syncLocalDataProvider = new SqlLocalSyncDataProvider(LocalConnectionString);

            syncLocalDataProvider.AddSyncProgress(this._mostRecentSyncProgress, false, string.Empty, 
                localBatchSpooledCount, localBatchAppliedCount, remoteBatchSpooledCount, remoteBatchAppliedCount,
                remoteChangesAppliedCount, (int)this._batchSize);
        }

        /// <summary>
        /// Opens a throwaway connection only to prove that the cloud is reachable. The password is
        /// stripped from the traced connection string.
        /// </summary>
        private bool IsConnected()
        {
            bool response = false;

            SqlConnection cloudDbConnection = new SqlConnection(CloudConnectionString);
            try
            {
                cloudDbConnection.Open();
                response = true;
            }
            catch (Exception e)
            {
                SyncServiceTrace.Instance.TraceEvent(TraceEventType.Error, (int)TraceEvents.CloudConnectionError,
                "Error connecting to the sync database: Connection String = {0}, Message = {1}",
                PatientBaseConfig.StripPasswordFromConnectionString(CloudConnectionString), e.Message);
                response = false;
            }
            finally
            {
                if (cloudDbConnection.State == ConnectionState.Open)
                {
                    cloudDbConnection.Close();
                }
            }

            return response;
        }

        /// <summary>
        /// The checks run in order: connectivity, then major version, then minor version. The first
        /// failure returns its status. Any exception, including an ArgumentException from version
        /// parsing, becomes SyncStatus.Error with its message logged and reported.
        /// </summary>
        private SyncStatus ValidateServer()
        {
            try
            {
                if (!IsConnected())
                {
                    LogResults(SyncStatus.Disconnected, null, null, DateTime.UtcNow, DateTime.UtcNow);

                    AddProgressMessage(SyncProgress.SyncFailed, true);

                    return SyncStatus.Disconnected;
                }

                SqlCloudDataProvider cloudDataProvider = new SqlCloudDataProvider(CloudConnectionString);

                // For example, a cloud version of "3.2" with a local version of "3.1" has equal
                // majors and unequal minors, so the sync proceeds. A cloud version of "4.0" with a
                // local version of "3.9" aborts on the major check.
                DatabaseVersionComparer comparer = new DatabaseVersionComparer(cloudDataProvider.GetDatabaseVersion(), this.LocalDatabaseVersion);

                if (comparer.CompareMajorVersion() != 0) // cloudMajor != clientMajor
                {
                    LogResults(SyncStatus.VersionIncompatibilityMajor, null, "Major version number incompatibility. Sync will abort.",
                        DateTime.UtcNow, DateTime.UtcNow);

                    AddProgressMessage(SyncProgress.SyncFailed, true);

                    return SyncStatus.VersionIncompatibilityMajor;
                }
                if (comparer.CompareMinorVersion() != 0) // cloudMinor != clientMinor
                {
                    // No SyncFailed progress is written here, because the sync continues after
                    // this status.
                    LogResults(SyncStatus.VersionIncompatibilityMinor, null, "Minor version number incompatibility. Sync can proceed.",
                        DateTime.UtcNow, DateTime.UtcNow);

                    return SyncStatus.VersionIncompatibilityMinor;
                }
            }
            catch (Exception ex)
            {
                string message = string.Format(CultureInfo.InvariantCulture,
                        "SyncAction.ValidateServer: An error occurred while attempting to validate the remote server. {0}", ex.Message);

                LogResults(SyncStatus.Error, null, message, DateTime.UtcNow, DateTime.UtcNow);

                AddProgressMessage(SyncProgress.SyncFailed, true, message);

                return SyncStatus.Error;
            }

            // The default value means both versions matched, and Synchronize treats it as the
            // normal case.
            return default(SyncStatus);
        }

        /// <summary>
        /// Asks the cloud whether this MachineId is active. Any exception here passes out of
        /// Synchronize.
        /// </summary>
        private bool IsAuthorized()
        {
            SqlCloudDataProvider dataProvider = new SqlCloudDataProvider(CloudConnectionString);
            return dataProvider.IsMachineActive(this.SyncScope.MachineId);
        }

        private void AddSyncError(string error)
        {
            SqlCloudDataProvider dataProvider = new SqlCloudDataProvider(CloudConnectionString);
            dataProvider.AddSyncError(this.SyncScope.MachineId, error);
        }

        /// <summary>
        /// Writes only to the local database, keyed by MachineId.
        /// </summary>
        private void DeactivateMachine()
        {
            SqlLocalSyncDataProvider dataProvider = new SqlLocalSyncDataProvider(LocalConnectionString);
            dataProvider.DeactivateMachine(this.SyncScope.MachineId);
        }

        /// <summary>
        /// Success is checked first, so a status carrying both the Success and Error flags is
        /// traced as Information.
        /// </summary>
        private TraceEventType GetEventType(SyncStatus status)
        {
            // Completed
            if ((status & SyncStatus.Success) == SyncStatus.Success) { return TraceEventType.Information; }

            // Error
            if ((status & SyncStatus.Error) == SyncStatus.Error) { return TraceEventType.Error; }

            return TraceEventType.Warning;
        }

        /// <summary>
        /// Reads the sync settings again on every pass and applies them to both providers. The
        /// application transaction size is set on the remote provider only.
        /// </summary>
        private void InitializeSyncBatchCaching(SqlSyncProvider localProvider, SqlSyncProvider remoteProvider)
        {
            // Set up batch caching
            this._batchSize = (uint)PatientBaseConfig.SyncSettings.MemoryDataCacheSize;
            long oneTransactionSize = PatientBaseConfig.SyncSettings.TransactionSize;
            string batchingDestination = PatientBaseConfig.SyncSettings.BatchingDirectory;
            int providerCommandTimeout = PatientBaseConfig.SyncSettings.SyncProviderCommandTimeout;

            localProvider.MemoryDataCacheSize = this._batchSize;
            remoteProvider.MemoryDataCacheSize = this._batchSize;
            remoteProvider.ApplicationTransactionSize = oneTransactionSize;

            // If a directory is configured, create it when missing and use it.
            if (batchingDestination.Length > 0)
            {
                if(!Directory.Exists(batchingDestination))
                {
                    Directory.CreateDirectory(batchingDestination);
                }

                localProvider.BatchingDirectory = batchingDestination;
                remoteProvider.BatchingDirectory = batchingDestination;
            }

            //  We can have an inifinite sync process for debugging.
            if (providerCommandTimeout >= 0)
            {
                localProvider.CommandTimeout = providerCommandTimeout;
                remoteProvider.CommandTimeout = providerCommandTimeout;
            }

            SyncServiceTrace.Instance.TraceEvent(TraceEventType.Verbose, (int)TraceEvents.AssignedBatchProperties,
                "SyncAction.InitializeSyncBatchCaching() - Batching properties: MemoryDataCacheSize = {0}, BatchingDirectory = {1}, ApplicationTransactionSize = {2}, SyncProviderCommandTimeout = {3}",
                _batchSize, batchingDestination, oneTransactionSize, providerCommandTimeout);
        }

        /// <summary>
        /// Compares only the first two dot-separated numbers of each version string. The
        /// comparisons return 1 when the remote part is larger and -1 when it is smaller, though
        /// ValidateServer only checks for a non-zero result.
        /// </summary>
        private class DatabaseVersionComparer
        {
            private int[] _remoteDatabaseVersion = new int[2];
            private int[] _localDatabaseVersion = new int[2];
            public DatabaseVersionComparer(string remoteDatabaseVersion, string localDatabaseVersion)
            {
                // Remote Database Version
                try
                {
                    ParseVersion(_remoteDatabaseVersion, remoteDatabaseVersion);
                }
                catch
                {
                    throw new ArgumentException(String.Format(CultureInfo.InvariantCulture,
                        "DatabaseVersionComparer.ctor(): Invalid remote database version value. {0}",
                         remoteDatabaseVersion));
                }

                // Local Database Version
                try
                {
                    ParseVersion(_localDatabaseVersion, localDatabaseVersion);
                }
                catch
                {
                    throw new ArgumentException(String.Format(CultureInfo.InvariantCulture,
                        "DatabaseVersionComparer.ctor(): Invalid local database version value.{0}",
                        localDatabaseVersion));
                }
            }

            public int CompareMajorVersion()
            {
                if (_remoteDatabaseVersion[0] > _localDatabaseVersion[0]) { return 1; }
                if (_remoteDatabaseVersion[0] < _localDatabaseVersion[0]) { return -1; }
                return 0;
            }
            public int CompareMinorVersion()
            {
                if (_remoteDatabaseVersion[1] > _localDatabaseVersion[1]) { return 1; }
                if (_remoteDatabaseVersion[1] < _localDatabaseVersion[1]) { return -1; }
                return 0;
            }

            /// <summary>
            /// Fills parts 0 and 1. A string without a dot fails on the missing second part, and a
            /// non-numeric part fails in Convert.ToInt32. For example, "3.1.7" yields 3 and 1.
            /// </summary>
            private void ParseVersion(int[] versionParts, string version)
            {
                string[] parts = version.Split('.');
                versionParts[0] = Convert.ToInt32(parts[0], CultureInfo.InvariantCulture);
                versionParts[1] = Convert.ToInt32(parts[1], CultureInfo.InvariantCulture);
            }
        }
    }
}
