namespace Zenrovio.PatientBase.Sync.Service
{
    using System;
    using Zenrovio.PatientBase.Sync.Contract;

    /// <summary>
    /// The sync operations of the service, plus the scheduler that runs SyncNow at the configured
    /// interval.
    /// </summary>
    public interface ISyncManager : ISync, IDisposable
    {
        void StartSyncScheduler();

        void RestartSyncScheduler();
    }
}
