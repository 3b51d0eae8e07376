/*
 * Gives each flag its own bit so statuses combine; for example, Error | Disconnected is 2 + 4 = 6.
 * No member equals zero.
 */
using System;
using System.Runtime.Serialization;

namespace Zenrovio.PatientBase.Sync.Contract
{
	[DataContract]
	[Flags]
	public enum SyncStatus
	{
		[EnumMember]
		Success = 1 << 0,

		[EnumMember]
		Error = 1 << 1,

		[EnumMember]
		Disconnected = 1 << 2,

		[EnumMember]
		VersionIncompatibilityMajor = 1 << 3,

		[EnumMember]
		VersionIncompatibilityMinor = 1 << 4
	}
}
