/*
 * Defines a progress record as an interface and its data-contract class; GetSyncProgress returns a
 * list of these. Each record holds the stage, completion and in-progress flags, a message, batch
 * counters and a last-modified time.
 */
using System;
using System.Runtime.Serialization;

namespace Zenrovio.PatientBase.Sync.Contract
{
	/// <summary>
	/// DataContractSerializer ignores the DataMember marks on these interface members. It reads
	/// only the matching marks on SyncProgressItem, so a property added here must also be marked
	/// there to be sent.
	/// </summary>
	public interface ISyncProgressItem
	{
		[DataMember]
		SyncProgress Progress { get; set; }

		[DataMember]
		bool IsComplete { get; set; }

		[DataMember]
		bool InProgress { get; set; }

		[DataMember]
		string Message { get; set; }

		[DataMember]
		int BatchSize { get; set; }

		[DataMember]
		int LocalBatchSpooledCount { get; set; }

		[DataMember]
		int LocalBatchAppliedCount { get; set; }

		[DataMember]
		int RemoteBatchSpooledCount { get; set; }

		[DataMember]
		int RemoteBatchAppliedCount { get; set; }

		[DataMember]
		int RemoteChangesAppliedCount { get; set; }

		[DataMember]
		DateTime LastModifiedDate { get; set; }
	}

	/// <summary>
	/// Only this class carries DataContract, so the serializer sends exactly the properties marked
	/// DataMember below.
	/// </summary>
	[DataContract]
	public class SyncProgressItem : ISyncProgressItem
	{
		[DataMember]
		public SyncProgress Progress { get; set; }

		[DataMember]
		public bool IsComplete { get; set; }

		[DataMember]
		public bool InProgress { get; set; }

		[DataMember]
		public string Message { get; set; }

		/// <summary>
		/// BatchSize and the five counters below default to zero when a sender leaves them unset.
		/// </summary>
		[DataMember]
		public int BatchSize { get; set; }

		[DataMember]
		public int LocalBatchSpooledCount { get; set; }

		[DataMember]
		public int LocalBatchAppliedCount { get; set; }

		[DataMember]
		public int RemoteBatchSpooledCount { get; set; }

		[DataMember]
		public int RemoteBatchAppliedCount { get; set; }

		[DataMember]
		public int RemoteChangesAppliedCount { get; set; }

		/// <summary>
		/// If this is never assigned, it is sent as DateTime.MinValue.
		/// </summary>
		[DataMember]
		public DateTime LastModifiedDate { get; set; }
	}
}
