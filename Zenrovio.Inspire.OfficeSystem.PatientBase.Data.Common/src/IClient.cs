/*
 * Serializable contract for the client record that GetPatientDetails and the search calls return.
 * It holds identity and company, personal and contact details, active and link flags, the
 * last-change stamp and a session count, plus the Gender enum.
 */
using System;
using System.Runtime.Serialization;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Common
{
    public interface IClient
    {
        [DataMember]
        Guid Id { get; set; }

        /// <summary>
        /// ParentId belongs with HasChildren and Unlinked; IPatientBaseClientManagement links,
        /// merges and unlinks clients by parent and child id.
        /// </summary>
        [DataMember]
        Guid ParentId { get; set; }

        [DataMember]
        Guid CompanyId { get; set; }

        [DataMember]
        string FirstName { get; set; }

        [DataMember]
        string LastName { get; set; }

        [DataMember]
        string MiddleName { get; set; }

        [DataMember]
        Gender Gender { get; set; }

        /// <summary>
        /// BirthDate is a non-nullable DateTime, so every record carries some date value.
        /// </summary>
        [DataMember]
        DateTime BirthDate { get; set; }

        [DataMember]
        string AddressLine1 { get; set; }

        [DataMember]
        string AddressLine2 { get; set; }

        [DataMember]
        string City { get; set; }

        [DataMember]
        string State { get; set; }

        [DataMember]
        string Country { get; set; }

        [DataMember]
        string PostalCode { get; set; }

        [DataMember]
        string SocialSecurityNumber { get; set; }

        [DataMember]
        string Occupation { get; set; }

        [DataMember]
        string HomePhone { get; set; }

        [DataMember]
        string MobilePhone { get; set; }

        [DataMember]
        string WorkPhone { get; set; }

        [DataMember]
        string EmailAddress { get; set; }

        [DataMember]
        string Comments { get; set; }

        [DataMember]
        bool Active { get; set; }

        [DataMember]
        ILastModifiedBy LastModifiedBy { get; set; }

        [DataMember]
        DateTime LastModifiedDate { get; set; }

        [DataMember]
        bool Unlinked { get; set; }

        [DataMember]
        bool HasChildren { get; set; }

        [DataMember]
        bool IsLocal { get; set; }

        [DataMember]
        bool ImportedFromPh { get; set; }

        [DataMember]
        int SessionCount { get; set; }
    }

    /// <summary>
    /// The values follow declaration order (Male 0, Female 1, Unknown 2), so reordering the members
    /// changes their numbers. Each Description attribute holds a key string such as
    /// "PatientViewer_Male".
    /// </summary>
    public enum Gender
    {
        [System.ComponentModel.Description("PatientViewer_Male")] Male,

        [System.ComponentModel.Description("PatientViewer_Female")] Female,

        [System.ComponentModel.Description("PatientViewer_Unknown")] Unknown
    }
}
