/*
 * Lists the sync stages recorded through AddSyncProgress and SyncProgressItem, each with an
 * explicit number so its integer form stays fixed.
 */
using System.Runtime.Serialization;

namespace Zenrovio.PatientBase.Sync.Contract
{
	[DataContract]
	public enum SyncProgress
	{
		/// <summary>
		/// Zero is the enum default, so a progress field that is never set reads as SyncFailed.
		/// </summary>
		[EnumMember]
		SyncFailed = 0,

		[EnumMember]
		Initializing = 1,

		[EnumMember]
		Downloading = 2,

		[EnumMember]
		Uploading = 3,

		[EnumMember]
		CopyingCloudData = 4,

		[EnumMember]
		MergingLocalData = 5,

		[EnumMember]
		Complete = 6,

		[EnumMember]
		Canceled = 7
	}
}
