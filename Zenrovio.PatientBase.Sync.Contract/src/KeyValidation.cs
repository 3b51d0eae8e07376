/*
 * Carries ValidateMachineKey's reply: a ValidationResult outcome plus the ValidationData that goes
 * with it.
 */
using System.Runtime.Serialization;

namespace Zenrovio.PatientBase.Sync.Contract
{
	[DataContract]
	public class KeyValidation
	{
		[DataMember]
		public ValidationResult Result { get; set; }

		[DataMember]
		public ValidationData Data { get; set; }
	}
}
