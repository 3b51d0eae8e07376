/*
 * Declares the WCF service contract that inherits ISync's four operations and adds machine-key
 * validation, row counting, user-conflict lookup, progress recording and reading, and user and
 * connectivity checks. Every operation here can return a SyncServiceFault as its typed fault
 * detail.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;

namespace Zenrovio.PatientBase.Sync.Contract
{
	[ServiceContract]
	public interface IPatientBaseSync : ISync
	{
		/// <summary>
		/// Unlike the other company-scoped operations, this one takes companyId as a string. The
		/// reply pairs a ValidationResult with ValidationData.
		/// </summary>
		[OperationContract]
		[FaultContract(typeof(SyncServiceFault))]
		KeyValidation ValidateMachineKey(string companyId, string machineKey, string localDatabaseVersion);

		[OperationContract]
		[FaultContract(typeof(SyncServiceFault))]
		int GetInitialDownloadRowCount(Guid companyId);

		[OperationContract]
		[FaultContract(typeof(SyncServiceFault))]
		void ResetSyncSettings();

		/// <summary>
		/// Returns ConflictUserData records, each holding UserData fields plus ConflictType,
		/// UserSource, RemoteId and NewUsername.
		/// </summary>
		[OperationContract]
		[FaultContract(typeof(SyncServiceFault))]
		List<ConflictUserData> GetUserConflicts(Guid companyId, string connectionString);

		[OperationContract]
		[FaultContract(typeof(SyncServiceFault))]
		List<SyncProgressItem> GetSyncProgress(string connectionString);

		/// <summary>
		/// isComplete is sent beside the stage value; SyncProgressItem holds both fields, which
		/// GetSyncProgress returns.
		/// </summary>
		[OperationContract]
		[FaultContract(typeof(SyncServiceFault))]
		void AddSyncProgress(string connectionString, SyncProgress progress, bool isComplete);

		[OperationContract]
		[FaultContract(typeof(SyncServiceFault))]
		bool IsUsernameAvailable(Guid companyId, string username);

		[OperationContract]
		[FaultContract(typeof(SyncServiceFault))]
		void AcceptCloudInvitation(string connectionString, Guid companyId, Guid machineId);

		[OperationContract]
		[FaultContract(typeof(SyncServiceFault))]
		string GetEnvironment();

		[OperationContract]
		[FaultContract(typeof(SyncServiceFault))]
		bool CheckUserCredentials(Guid companyId, string username, string password);

		[OperationContract]
		[FaultContract(typeof(SyncServiceFault))]
		void Ping();
	}
}
