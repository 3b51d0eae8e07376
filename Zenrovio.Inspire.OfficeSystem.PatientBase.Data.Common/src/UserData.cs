/*
 * Describes a user from the cloud or local source with a conflict kind, the type IConnectToCloud
 * passes between ResolveUserConflicts and ConnectToCloud.
 */
using Zenrovio.Inspire.OfficeSystem.PatientBase.Common;
using System;
using System.Runtime.Serialization;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Common
{
    /// <summary>
    /// The values are explicit, 0 to 4. DataContractSerializer writes enum members by name, so
    /// renaming one changes the serialized data.
    /// </summary>
    [DataContract]
    public enum ConflictType
    {
        [EnumMember]
        None = 0,

        [EnumMember]
        NonePreserveRole = 1,

        [EnumMember]
        Password = 2,

        [EnumMember]
        Admin = 3,

        [EnumMember]
        PasswordAdmin = 4
    }

    [DataContract]
    public enum UserSource
    {
        [EnumMember]
        Cloud,

        [EnumMember]
        Local
    }

    public interface IUserConflictData
    {
        [DataMember]
        Guid Id { get; set; }

        [DataMember]
        Guid RemoteId { get; set; }

        [DataMember]
        string Username { get; set; }

        [DataMember]
        string FirstName { get; set; }

        [DataMember]
        string LastName { get; set; }

        [DataMember]
        PatientBaseRole Role { get; set; }

        [DataMember]
        bool EulaSigned { get; set; }

        [DataMember]
        bool Active { get; set; }

        [DataMember]
        ConflictType ConflictType { get; set; }

        [DataMember]
        UserSource UserSource { get; set; }

        /// <summary>
        /// RemoveAdmin has only a getter, so callers cannot set it through this interface.
        /// </summary>
        [DataMember]
        bool RemoveAdmin { get; }

        /// <summary>
        /// NewUsername and IsUsernameAvailable carry no DataMember attribute, unlike the members
        /// above them.
        /// </summary>
        string NewUsername { get; set; }
        bool IsUsernameAvailable(string username);
    }
}
