namespace Zenrovio.PatientBase.Sync.ConflictResolution
{
    /// <summary>
    /// Event ids of the conflict resolution trace entries.
    /// </summary>
    public enum EventLogEntryCode
    {
        SyncError = 1,
        ConflictResolverFactory,
        ConflictResolution,
        ConflictResolutionFailure
    }
}
