/*
 * Defines the data-contract conflict kinds that ConflictUserData.ConflictType carries, and its
 * constructor starts every copy at None.
 */
using System.Runtime.Serialization;

namespace Zenrovio.PatientBase.Sync.Contract
{
	[DataContract]
	public enum ConflictType
	{
		[EnumMember]
		None,

		[EnumMember]
		NonePreserveRole,

		[EnumMember]
		Password,

		[EnumMember]
		Admin,

		[EnumMember]
		PasswordAdmin
	}
}
