/*
 * Holds a client's contact and identity details as plain settable properties, filled either empty
 * or by copying from a client record. The copying constructor takes each value across unchanged
 * except gender, which it turns from the client's enumeration into an integer code. Assigning a
 * property here afterwards does not change the client record it came from.
 */
using System;
using B = Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Common;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase
{
    using Zenrovio.Inspire.OfficeSystem.PatientBase.Common;

    /// <summary>
    /// Editable copy of a client's contact details, used to read or fill in patient data.
    /// </summary>
    public class PatientBasePatientDataContainer : IPatientBasePatientDataContainer
    {
        /// <summary>
        /// Leaves every string property null, BirthDate at DateTime.MinValue and Gender at 0, so an
        /// empty container reads as Male.
        /// </summary>
        public PatientBasePatientDataContainer()
        {
            
        }
        /// <summary>
        /// A null client throws NullReferenceException on the first read, before any property is
        /// set.
        /// </summary>
        public PatientBasePatientDataContainer(B.IClient clientData)
        {
            AddressLine1 = clientData.AddressLine1;
            AddressLine2 = clientData.AddressLine2;
            BirthDate = clientData.BirthDate;
            City = clientData.City;
            Comments = clientData.Comments;
            Country = clientData.Country;
            EmailAddress = clientData.EmailAddress;
            FirstName = clientData.FirstName;
            // Male, Female and Other map to 0, 1 and 2; any other gender value leaves Gender at
            // its default of 0, the same as Male.
            switch (clientData.Gender)
            {
                case Data.Common.Gender.Male:
                    Gender = 0;
                    break;
                case Data.Common.Gender.Female:
                    Gender = 1;
                    break;
                case Data.Common.Gender.Unknown:
                    Gender = 2;
                    break;
            }
            HomePhone = clientData.HomePhone;
            LastName = clientData.LastName;
            MiddleName = clientData.MiddleName;
            MobilePhone = clientData.MobilePhone;
            Occupation = clientData.Occupation;
            PostalCode = clientData.PostalCode;
            SocialSecurityNumber = clientData.SocialSecurityNumber;
            State = clientData.State;
            WorkPhone = clientData.WorkPhone;
        }

        public string AddressLine1 { get; set; }

        public string AddressLine2 { get; set; }

        public DateTime BirthDate { get; set; }

        public string City { get; set; }

        public string Comments { get; set; }

        public string Country { get; set; }

        public string EmailAddress { get; set; }

        public string FirstName { get; set; }

        /// <summary>
        /// Holds the integer code set by the copying constructor: 0 for Male, 1 for Female, 2 for
        /// Unknown. Nothing checks the range, so any other integer can be assigned directly.
        /// </summary>
        public int Gender { get; set; }

        public string HomePhone { get; set; }

        public string LastName { get; set; }

        public string MiddleName { get; set; }

        public string MobilePhone { get; set; }

        public string Occupation { get; set; }

        public string PostalCode { get; set; }

        public string SocialSecurityNumber { get; set; }

        public string State { get; set; }

        public string WorkPhone { get; set; }


    }
}
