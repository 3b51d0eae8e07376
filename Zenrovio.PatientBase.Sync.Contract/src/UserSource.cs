/*
 * Marks whether a conflict user came from the cloud or the local side; Cloud is value zero and the
 * default.
 */
using System.Runtime.Serialization;

namespace Zenrovio.PatientBase.Sync.Contract
{
	[DataContract]
	public enum UserSource
	{
		[EnumMember]
		Cloud,

		[EnumMember]
		Local
	}
}
