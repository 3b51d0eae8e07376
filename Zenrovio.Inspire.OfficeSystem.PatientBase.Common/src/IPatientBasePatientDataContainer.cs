using System;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Common
{
    /// <summary>
    /// The personal details of a patient, as entered in the add and edit patient dialogs.
    /// </summary>
    public interface IPatientBasePatientDataContainer
    {
        string AddressLine1 { get; set; }

        string AddressLine2 { get; set; }

        DateTime BirthDate { get; set; }

        string City { get; set; }

        string Comments { get; set; }

        string Country { get; set; }

        string EmailAddress { get; set; }

        string FirstName { get; set; }

        /// <summary>
        /// 0 male, 1 female, 2 other.
        /// </summary>
        int Gender { get; set; }

        string HomePhone { get; set; }

        string LastName { get; set; }

        string MiddleName { get; set; }

        string MobilePhone { get; set; }

        string Occupation { get; set; }

        string PostalCode { get; set; }

        string SocialSecurityNumber { get; set; }

        string State { get; set; }

        string WorkPhone { get; set; }
    }
}
