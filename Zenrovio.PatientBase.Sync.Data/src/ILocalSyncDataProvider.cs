/*
 * Declares the operations the sync code runs against the local database: reading settings, writing
 * sync results and progress snapshots, reading back users and progress, activating or deactivating
 * the machine and fetching the company id. AcceptCloudInvitation has the same signature here as on
 * the cloud interface.
 */
using Zenrovio.PatientBase.Sync.Contract;
using System;
using System.Collections.Generic;

namespace Zenrovio.PatientBase.Sync.Data
{
    public interface ILocalSyncDataProvider: IDataAccess
    {
        object GetDatabaseSetting(string settingName);
        void AddSyncResult(SyncStatus status, DateTime startTime, DateTime endTime, int downloadChangesApplied, int downloadChangesFailed, int uploadChangesApplied, int uploadChangesFailed, string message);
        /// <summary>
        /// Shorter overload for a result that carries no change counts.
        /// </summary>
        void AddSyncResult(SyncStatus status, DateTime startTime, DateTime endTime, string message);
        void AddSyncProgress(SyncProgress progress, bool isComplete, string message, int localBatchSpooledCount,
            int localBatchAppliedCount, int remoteBatchSpooledCount, int remoteBatchAppliedCount, int remoteChangesAppliedCount, int batchSize);
        List<UserData> GetUsersWithPasswords();
        List<SyncProgressItem> GetSyncProgress();
        void DeactivateMachine(Guid machineId);
        void AcceptCloudInvitation(Guid machineId);
        Guid GetCompanyId();
    }
}
