/*
 * Contract for joining this database to a cloud company. It covers a download row count, the user
 * conflicts that ResolveUserConflicts returns and ConnectToCloud takes back, and paged preview
 * data. Its connect step reports errors to a callback as an AggregateException, with separate
 * commit and cancel calls.
 */
using System;
using System.Collections.Generic;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Common
{
    public interface IConnectToCloud
    {
        int GetInitialDownloadRowCount(Guid companyId);

        void ConnectToCloud(Guid machineId, Guid companyId, string encryptionKey, List<IUserConflictData> userConflicts, Action<AggregateException> errorCallback);

        List<IUserConflictData> ResolveUserConflicts(Guid companyId);

        ISearchResult GetPreviewData(int startRow, int rowCount);

        void ConnectToCloudCancel();

        void ConnectToCloudCommit();

        int MergeErrorCount { get; }

        KeyValidationResult ValidateMachineKey(string machineKey);

        string GetTempDbConnectionString();
    }
}
