/*
 * Forwards each sync operation to a remote WCF service through a ClientBase channel, one call per
 * method, passing arguments and results through unchanged. The parameterless constructor uses the
 * default client endpoint from configuration, and the other constructor selects an endpoint
 * configuration by name. Every method goes through the inherited Channel property, so once that
 * channel faults, later calls on the same instance fail and a new proxy is needed.
 */
using Zenrovio.PatientBase.Sync.Contract;
using System;
using System.Collections.Generic;
using System.ServiceModel;

namespace Zenrovio.PatientBase.Sync.Service.Proxy
{
    internal class SyncServiceProxy : ClientBase<IPatientBaseSync>, IPatientBaseSync, ISync
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SyncServiceProxy"/> class.
        /// </summary>
        public SyncServiceProxy()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SyncServiceProxy"/> class.
        /// </summary>
        public SyncServiceProxy(string endpointName) : base(endpointName)
        {
            
        }

        /// <summary>
        /// Starts a sync processs.
        /// </summary>
        public void SyncNow()
        {
            // Each forwarded call is synchronous, so it blocks until the service replies or the
            // binding's timeout raises an exception.
            Channel.SyncNow();
        }

        /// <summary>
        /// Provisions the database and sets the sync info.
        /// </summary>
        public void Provision(string connectionString, Guid companyId, Guid machineId)
        {
            Channel.Provision(connectionString, companyId, machineId);
        }

        /// <summary>
        /// Does the initial sync of a provisioned database.
        /// </summary>
        public void DoInitialSync(string connectionString, Guid companyId, Guid machineId)
        {
            Channel.DoInitialSync(connectionString, companyId, machineId);
        }

        /// <summary>
        /// Cancels a sync process.
        /// </summary>
        public void CancelSync()
        {
            Channel.CancelSync();
        }

        public void ResetSyncSettings()
        {
            Channel.ResetSyncSettings();
        }

        public KeyValidation ValidateMachineKey(string companyId, string machineKey, string localDatabaseVersion)
        {
            // The company id is passed here as a string, unlike the Guid the other methods take,
            // and the service's KeyValidation result is returned as received.
            return Channel.ValidateMachineKey(companyId, machineKey, localDatabaseVersion);
        }

        public int GetInitialDownloadRowCount(Guid companyId)
        {
            return Channel.GetInitialDownloadRowCount(companyId);
        }

        public List<ConflictUserData> GetUserConflicts(Guid companyId, string connectionString)
        {
            return Channel.GetUserConflicts(companyId, connectionString);
        }

        public List<SyncProgressItem> GetSyncProgress(string connectionString)
        {
            return Channel.GetSyncProgress(connectionString);
        }

        public void AddSyncProgress(string connectionString, SyncProgress progress, bool isComplete)
        {
            Channel.AddSyncProgress(connectionString, progress, isComplete);
        }
        
        public bool IsUsernameAvailable(Guid companyId, string username)
        {
            return Channel.IsUsernameAvailable(companyId, username);
        }

        public void AcceptCloudInvitation(string connectionString, Guid companyId, Guid machineId)
        {
            Channel.AcceptCloudInvitation(connectionString, companyId, machineId);
        }

        public string GetEnvironment()
        {
            return Channel.GetEnvironment();
        }

        public bool CheckUserCredentials(Guid companyId, string username, string password)
        {
            return Channel.CheckUserCredentials(companyId, username, password);
        }

        public void Ping()
        {
            // Ping returns nothing, so finishing without an exception is the only sign that the
            // service was reachable.
            Channel.Ping();
        }
    }
}
