/*
 * Declares the base WCF contract for starting, provisioning, initially syncing and cancelling a
 * sync. IPatientBaseSync inherits all four operations, and each declares SyncServiceFault as its
 * fault type.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Description;

namespace Zenrovio.PatientBase.Sync.Contract
{
	[ServiceContract]
	public interface ISync
	{
		[OperationContract]
		[FaultContract(typeof(SyncServiceFault))]
		void SyncNow();

		/// <summary>
		/// Takes the same connection string, company and machine triple as Provision.
		/// </summary>
		[OperationContract]
		[FaultContract(typeof(SyncServiceFault))]
		void DoInitialSync(string connectionString, Guid companyId, Guid machineId);

		[OperationContract]
		[FaultContract(typeof(SyncServiceFault))]
		void Provision(string connectionString, Guid companyId, Guid machineId);

		[OperationContract]
		[FaultContract(typeof(SyncServiceFault))]
		void CancelSync();
	}
}
