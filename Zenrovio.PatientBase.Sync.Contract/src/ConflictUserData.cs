/*
 * Extends UserData with sync-conflict details. The constructor copies each base field from a given
 * UserData and then sets the extra fields to fixed starting values.
 */
using System;
using System.Runtime.Serialization;

namespace Zenrovio.PatientBase.Sync.Contract
{
	[DataContract]
	public class ConflictUserData : UserData
	{
		public ConflictUserData(UserData userData)
		{
			// A null userData throws NullReferenceException here, before any field is set.
			Id = userData.Id;
			CompanyId = userData.CompanyId;
			Username = userData.Username;
			FirstName = userData.FirstName;
			LastName = userData.LastName;
			Role = userData.Role;
			Password = userData.Password;
			Active = userData.Active;

			// A new copy starts as a cloud user with no conflict and an empty RemoteId, and
			// NewUsername stays null.
			ConflictType = ConflictType.None;
			UserSource = UserSource.Cloud;
			RemoteId = Guid.Empty;
		}

		[DataMember]
		public Guid RemoteId { get; set; }

		[DataMember]
		public ConflictType ConflictType { get; set; }

		[DataMember]
		public UserSource UserSource { get; set; }

		[DataMember]
		public string NewUsername { get; set; }
	}
}
