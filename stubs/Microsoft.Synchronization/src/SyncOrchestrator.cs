// Stand-in for Microsoft Sync Framework's Microsoft.Synchronization, which no registry serves: runs a session between two providers; the change enumeration and apply engine is not here, so a session connects both providers and then fails without moving changes.
using System;

namespace Microsoft.Synchronization
{
    public class SyncOrchestrator
    {
        private readonly object _stateLock = new object();
        private SyncOrchestratorState _state = SyncOrchestratorState.Ready;

        public SyncProvider LocalProvider { get; set; }

        public SyncProvider RemoteProvider { get; set; }

        public SyncDirectionOrder Direction { get; set; }

        public SyncOrchestratorState State
        {
            get { lock (_stateLock) { return _state; } }
        }

        public event EventHandler<SyncStagedProgressEventArgs> SessionProgress;

        public event EventHandler<SyncOrchestratorStateChangedEventArgs> StateChanged;

        /// <summary>
        /// Opens a session with the local, then the remote provider (a provider that cannot reach its
        /// database fails here with its connection error). With both connected the missing engine
        /// fails the session: no statistics are returned.
        /// </summary>
        public SyncOperationStatistics Synchronize()
        {
            if (LocalProvider == null || RemoteProvider == null)
            {
                throw new InvalidOperationException("LocalProvider and RemoteProvider must be set before Synchronize is called.");
            }

            if (State != SyncOrchestratorState.Ready)
            {
                throw new InvalidOperationException("A synchronization session is already in progress.");
            }

            bool downloadFirst = Direction == SyncDirectionOrder.Download || Direction == SyncDirectionOrder.DownloadAndUpload;
            ChangeState(downloadFirst ? SyncOrchestratorState.Downloading : SyncOrchestratorState.Uploading);

            bool localBegun = false, remoteBegun = false;
            try
            {
                LocalProvider.BeginSession(SyncProviderPosition.Local);
                localBegun = true;
                RemoteProvider.BeginSession(SyncProviderPosition.Remote);
                remoteBegun = true;

                if (State == SyncOrchestratorState.Canceling)
                {
                    throw new OperationCanceledException("The synchronization session was canceled.");
                }

                throw new InvalidOperationException("The synchronization engine is not available: no changes were enumerated or applied.");
            }
            finally
            {
                if (remoteBegun) RemoteProvider.EndSession();
                if (localBegun) LocalProvider.EndSession();

                // A canceled session keeps reporting Canceling to the caller that handles its exception.
                if (State != SyncOrchestratorState.Canceling)
                {
                    ChangeState(SyncOrchestratorState.Ready);
                }
            }
        }

        /// <summary>Asks a session that is moving changes to stop.</summary>
        public void Cancel()
        {
            SyncOrchestratorState state = State;
            if (state == SyncOrchestratorState.Uploading || state == SyncOrchestratorState.Downloading ||
                state == SyncOrchestratorState.UploadingAndDownloading || state == SyncOrchestratorState.DownloadingAndUploading)
            {
                ChangeState(SyncOrchestratorState.Canceling);
            }
        }

        private void ChangeState(SyncOrchestratorState newState)
        {
            SyncOrchestratorState oldState;
            lock (_stateLock)
            {
                oldState = _state;
                _state = newState;
            }

            if (oldState != newState)
            {
                StateChanged?.Invoke(this, new SyncOrchestratorStateChangedEventArgs(oldState, newState));
            }
        }
    }
}
