/*
 * Outcome of ValidateMachineKey. Success is value zero, so a result that is never set reads as
 * Success.
 */
using System.Runtime.Serialization;

namespace Zenrovio.PatientBase.Sync.Contract
{
	[DataContract]
	public enum ValidationResult
	{
		[EnumMember]
		Success,

		[EnumMember]
		KeyNotFound,

		[EnumMember]
		KeyUsed,

		[EnumMember]
		KeyExpired
	}
}
