// Stand-in for Microsoft Sync Framework's Microsoft.Synchronization, which no registry serves: the states before and after a session state change.
using System;

namespace Microsoft.Synchronization
{
    public class SyncOrchestratorStateChangedEventArgs : EventArgs
    {
        public SyncOrchestratorStateChangedEventArgs(SyncOrchestratorState oldState, SyncOrchestratorState newState)
        {
            OldState = oldState;
            NewState = newState;
        }

        public SyncOrchestratorState OldState { get; }

        public SyncOrchestratorState NewState { get; }
    }
}
