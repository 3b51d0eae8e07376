/*
 * Adapts a hub patient to the IPatient interface, answering every property from the one patient
 * passed at construction. GaesModuleAPIWrapper builds it with null while disconnected. With no
 * patient each getter substitutes a placeholder: null names, -1 for PatientId and Age, unspecified
 * gender, and a sessions wrapper over null.
 */
using System;
using Gaes.GaesHub.IGaesService;

namespace Zenrovio.Inspire.OfficeSystem.Weltelix
{
    /// <summary>
    /// Wraps a hub patient; a null patient gives placeholder values instead of throwing.
    /// </summary>
    public class GaesPatientWrapper : IPatient
    {
        #region DataMembers
        /// <summary>
        /// Never reassigned after construction and there is no Dispose, so IsSet gives the same
        /// answer for the wrapper's whole lifetime.
        /// </summary>
        private Patient _patient;        
        #endregion

        #region Constructors

        /// <summary>
        /// Keeps the reference, null included; getters read from it on each call rather than
        /// caching values.
        /// </summary>
        public GaesPatientWrapper(Patient himsaPatient) : base()
        {
            _patient = himsaPatient;
        }

        #endregion

        #region IPatient Members

        public DateTime BirthDate
        {
            get
            {
                // With no patient, the birth date is the current time, so callers cannot tell it
                // apart from a real date.
                if (_patient == null)
                {
                    return DateTime.Now;
                }
                else
                {
                    return _patient.BirthDate;
                }                
            }
        }

        /// <summary>
        /// FirstName, MiddleName and LastName all return null for a missing patient, so callers
        /// that format names must handle null.
        /// </summary>
        public string FirstName
        {
            get
            {
                if (_patient == null)
                {
                    return null;
                }
                else
                {
                    return _patient.FirstName;
                }                
            }
        }

        public string MiddleName
        {
            get
            {
                if (_patient == null)
                {
                    return null;
                }
                else
                {
                    return _patient.MiddleName;
                }                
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
                else
                {
                    return _patient.LastName;
                }                
            }
        }

        public Patient.GenderEnum Gender
        {
            get
            {
                if (_patient == null)
                {
                    // Unspecified gender stands in for a missing patient.
                    return Patient.GenderEnum.gUnspecified;
                }
                else
                {
                    return _patient.Gender;
                }                
            }
        }

        public ISessions Sessions
        {
            get
            {
                if (_patient != null)
                {
                    // Always returns a wrapper; test IsSet on it, because a null collection throws
                    // on Count.
                    return new GaesSessionsWrapper(_patient.Sessions);
                }
                else
                {
                    return new GaesSessionsWrapper(null);
                }
            }
        }

        public int PatientId
        {
            get
            {
                if (_patient == null)
                {
                    // -1 marks a missing patient for both PatientId and Age.
                    return -1;
                }
                else
                {
                    return _patient.PatientId;
                }                 
            }
        }

        public int Age
        {
            get
            {
                if (_patient == null)
                {
                    return -1;
                }
                else
                {
                    // Age comes from the hub patient's Age method on each call and is not stored
                    // by this wrapper.
                    return _patient.Age();
                }
            }
        }
        #endregion

        #region IIsSet Members

        /// <summary>
        /// False only when the wrapper was constructed with null.
        /// </summary>
        public bool IsSet()
        {
            return (_patient != null);
        }
        #endregion
    }
}
