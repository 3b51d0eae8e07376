/*
 * Declares the operations the sync code runs against the cloud database: validating a machine key,
 * counting rows for the first download, listing users, checking names and credentials, activating
 * a machine, checking whether it is active and reading the database version.
 */
using Zenrovio.PatientBase.Sync.Contract;
using System;
using System.Collections.Generic;

namespace Zenrovio.PatientBase.Sync.Data
{
    public interface ICloudDataProvider : IDataAccess
    {
        KeyValidation ValidateMachineKey(string machineKey, string localDatabaseVersion);
        int ConnectToCloudSetup(Guid companyId);
        List<UserData> GetUserList(Guid companyId);
        bool IsUsernameAvailable(Guid companyId, string username);
        bool CheckUserCredentials(Guid companyId, string username, string password);
        void AcceptCloudInvitation(Guid machineId);
        bool IsMachineActive(Guid machineId);
        string GetDatabaseVersion();
    }
}
