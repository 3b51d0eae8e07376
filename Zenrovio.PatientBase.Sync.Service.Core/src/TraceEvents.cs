namespace Zenrovio.PatientBase.Sync.Service
{
    /// <summary>
    /// Event ids of the sync action's trace entries.
    /// </summary>
    public enum TraceEvents
    {
        StartSyncAction = 1,
        StopSyncAction,
        SyncError,
        OrchestratorStateChanged,
        SessionProgressRaised,
        ChangeApplyFailed,
        SyncActionException,
        ChangesApplied,
        SyncLogResults,
        SyncProgressAdded,
        CloudConnectionError,
        AssignedBatchProperties
    }
}
