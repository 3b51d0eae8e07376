/*
 * Holds the company and machine ids, encryption key and database version that ValidateMachineKey
 * returns inside KeyValidation.
 */
using System;
using System.Runtime.Serialization;

namespace Zenrovio.PatientBase.Sync.Contract
{
	[DataContract]
	public class ValidationData
	{
		[DataMember]
		public Guid CompanyId { get; set; }

		[DataMember]
		public Guid MachineId { get; set; }

		[DataMember]
		public string EncryptionKey { get; set; }

		[DataMember]
		public string DatabaseVersion { get; set; }
	}
}
