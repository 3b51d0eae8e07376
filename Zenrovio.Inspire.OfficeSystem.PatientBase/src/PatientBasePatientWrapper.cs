/*
 * Wraps an IPatientBasePatient as Common.IPatient and as an ICloudOfficeSystemClient, and stays
 * usable around null so a disconnected office system can still hand one out. With no patient the
 * names read null, the gender 0 and both date properties the current time, so IsSet is how to tell
 * an empty wrapper from a real patient. The remote programming identifier is the patient's ID as a
 * GUID string.
 */
using Zenrovio.Inspire.OfficeSystem.Interfaces;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase
{
    using System;

    /// <summary>
    /// Wrapper class used by consuming modules to access patient information without
    /// needing to use the new patientInfo class
    /// </summary>
    public class PatientBasePatientWrapper : Common.IPatient, ICloudOfficeSystemClient
    {
        #region private fields
        /// <summary>
        /// Null when built by a disconnected office system or for a missing patient.
        /// </summary>
        Common.IPatientBasePatient _patient;
        #endregion

        #region public methods
        public PatientBasePatientWrapper(Common.IPatientBasePatient patient)
        {
            _patient = patient;
        }

        //kind of sloppy to return functionally the same thing. but we need it to to be a IPatient
        //when ideally they would just do patient.IsSet() they can't because were returning a hot garbage
        //object.
        public bool IsSet()
        {
            return _patient != null;
        }
        #endregion

        #region public properties

        public DateTime BirthDate
        {
            get
            {
                if (_patient == null)
                {
                    // The current time rather than a fixed value, so two reads on an empty wrapper
                    // can differ.
                    return DateTime.Now;
                }
                return _patient.BirthDate;
            }
        }

        public DateTime CreateDate
        {
            get
            {
                if (_patient == null)
                {
                    return DateTime.Now;
                }
                return _patient.CreateDate;
            }
        }

        public string FirstName
        {
            get
            {
                if (_patient == null)
                {
                    return null;
                }
                return _patient.FirstName;
            }
        }

        public short Gender
        {
            get
            {
                if (_patient == null)
                {
                    return 0;
                }
                return _patient.Gender;
            }
        }

        public string LastName
        {
            get
            {
                if (_patient == null)
                {
                    return null;
                }
                return _patient.LastName;
            }
        }

        public Common.ISessions Sessions
        {
            // An empty wrapper passes null, so the sessions wrapper's IsSet is false and its Count
            // must not be read.
            get { return new PatientBaseSessionsWrapper(_patient?.Sessions); }
        }

        #endregion


        public bool HasRemoteProgrammingIdentifier()
        {
            // Returns true even for an empty wrapper.
            return true;
        }

        public string GetRemoteProgrammingIdentifier()
        {
            // Needs a wrapped patient, because there is no null check here, unlike the other
            // members.
            return _patient.ID.ToString();
        }

        public void SetRemoteProgrammingIdentifier(string identifier)
        {
            
        }

        public string GetFirstName()
        {
            return FirstName;
        }

        public string GetLastName()
        {
            return LastName;
        }

        public DateTime? GetBirthDate()
        {
            // Returns null for an empty wrapper, unlike BirthDate, which returns the current time.
            return _patient?.BirthDate;
        }
    }
}
