namespace Zenrovio.PatientBase.Sync.Service
{
    using Microsoft.Synchronization;

    /// <summary>
    /// Queues sync operations and runs them one at a time, in the order received.
    /// </summary>
    public interface ISyncAgent
    {
        void Synchronize(string localConnectionString, string cloudConnectionString, string localDatabaseVersion, SyncScope syncScope, bool isInitialSync, SyncDirectionOrder syncDirection = SyncDirectionOrder.Download);

        void Cancel();
    }
}
