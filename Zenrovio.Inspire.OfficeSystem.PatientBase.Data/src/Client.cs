/*
 * Holds one client record for data-contract serialization: identity, parent and company links,
 * personal and address details, phone and email, comments, status flags, audit fields and a
 * session count. There is no logic here. Every value is whatever the code that fills the object
 * assigns.
 */
using System;
using System.Runtime.Serialization;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Common;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Data
{
    [DataContract]
    public class Client : IClient
    {
        /// <summary>
        /// Nothing is set here, so every Guid starts as Guid.Empty, strings start null, flags start
        /// false, BirthDate and LastModifiedDate start as DateTime.MinValue, and SessionCount
        /// starts at 0.
        /// </summary>
        public Client()
        {
        }

        [DataMember]
        public Guid Id { get; set; }

        [DataMember]
        public Guid ParentId { get; set; }

        [DataMember]
        public Guid CompanyId { get; set; }

        [DataMember]
        public string FirstName { get; set; }

        [DataMember]
        public string LastName { get; set; }

        [DataMember]
        public string MiddleName { get; set; }

        [DataMember]
        public Gender Gender { get; set; }

        [DataMember]
        public DateTime BirthDate { get; set; }

        [DataMember]
        public string AddressLine1 { get; set; }

        [DataMember]
        public string AddressLine2 { get; set; }

        [DataMember]
        public string City { get; set; }

        [DataMember]
        public string State { get; set; }

        [DataMember]
        public string Country { get; set; }

        [DataMember]
        public string PostalCode { get; set; }

        /// <summary>
        /// Because this is a DataMember, the value is written as a plain string in any serialized
        /// form of the object.
        /// </summary>
        [DataMember]
        public string SocialSecurityNumber { get; set; }

        [DataMember]
        public string Occupation { get; set; }

        [DataMember]
        public string HomePhone { get; set; }

        [DataMember]
        public string MobilePhone { get; set; }

        [DataMember]
        public string WorkPhone { get; set; }

        [DataMember]
        public string EmailAddress { get; set; }

        [DataMember]
        public string Comments { get; set; }

        [DataMember]
        public bool Active { get; set; }

        /// <summary>
        /// As with any interface-typed member, the serializer needs the concrete type behind it to
        /// be known before it can handle this value.
        /// </summary>
        [DataMember]
        public ILastModifiedBy LastModifiedBy { get; set; }

        [DataMember]
        public DateTime LastModifiedDate { get; set; }

        [DataMember]
        public bool Unlinked { get; set; }

        [DataMember]
        public bool HasChildren { get; set; }

        [DataMember]
        public bool IsLocal { get; set; }

        [DataMember]
        public bool ImportedFromPh { get; set; }

        [DataMember]
        public int SessionCount { get; set; }
    }
}
