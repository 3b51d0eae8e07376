/*
 * Carries one user account across the sync contract. ConflictUserData copies each of these fields
 * by hand, so a member added here is not copied there.
 */
using System;
using System.Runtime.Serialization;

namespace Zenrovio.PatientBase.Sync.Contract
{
	[DataContract]
	public class UserData
	{
		[DataMember]
		public Guid Id { get; set; }

		[DataMember]
		public Guid CompanyId { get; set; }

		[DataMember]
		public string Username { get; set; }

		[DataMember]
		public string Password { get; set; }

		[DataMember]
		public string FirstName { get; set; }

		[DataMember]
		public string LastName { get; set; }

		[DataMember]
		public int Role { get; set; }

		[DataMember]
		public bool Active { get; set; }
	}
}
