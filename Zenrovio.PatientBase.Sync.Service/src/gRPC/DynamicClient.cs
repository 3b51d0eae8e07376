/*
 * Declares data-contract types for serialization: KeyValidation pairs a validation result with its
 * data, and ConflictUserData extends UserData with conflict-tracking fields, starting from a copy
 * of an existing user record.
 */
using System;
using System.Runtime.Serialization;
using Zenrovio.PatientBase.Sync.Service.Interface;

namespace Zenrovio.PatientBase.Sync.Service.gRPC
{
    [DataContract]
    public class KeyValidation
    {
        [DataMember]
        public ValidationResult Result { get; set; }

        [DataMember]
        public ValidationData Data { get; set; }
    }

    [DataContract]
    public class ConflictUserData : UserData
    {
        /// <summary>
        /// Copies eight fields from userData; a null argument throws NullReferenceException, and
        /// NewUsername stays null.
        /// </summary>
        public ConflictUserData(UserData userData)
        {
            Id = userData.Id;
            CompanyId = userData.CompanyId;
            Username = userData.Username;
            FirstName = userData.FirstName;
            LastName = userData.LastName;
            Role = userData.Role;
            Password = userData.Password;
            Active = userData.Active;

            // Defaults mean no conflict yet, cloud origin, and no linked remote record until set.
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
