/*
 * Presents a Noah patient through IPatient and tolerates a missing patient. When the patient is
 * null, IsSet is false, both dates read as the current local time, names read as null, email as
 * empty, gender as 0, and Sessions wraps null.
 */
using System;
using Zenrovio.Inspire.OfficeSystem.Interfaces;
using Himsa.Noah.Modules;

namespace Zenrovio.Inspire.OfficeSystem.Noah4
{
    public class HimsaPatientWrapper : IPatient
    {
        Himsa.Noah.Modules.Patient _patient;
        
        public HimsaPatientWrapper(Himsa.Noah.Modules.Patient himsaPatient)
        {
            _patient = himsaPatient;
        }

        public bool IsSet()
        {
            return this._patient != null;
        }

        /// <summary>
        /// The setup data calls go straight to the Noah patient without a null check, so IsSet must
        /// be true first.
        /// </summary>
        public void SetSetupData(byte[] data)
        {
            _patient.SetSetupData(data);
        }

        public byte[] GetSetupData()
        {
            return _patient.GetSetupData();
        }

        public DateTime BirthDate
        {
            get
            {
                if (_patient == null)
                {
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

        /// <summary>
        /// Always returns a wrapper, never null; check its IsSet before using Count or GetSession.
        /// </summary>
        public ISessions Sessions
        {
            get
            {
                return new HimsaSessionsWrapper(_patient != null ? _patient.Sessions : null);
            }
        }

        public string Email
        {
            get
            {
                if (_patient == null)
                {
                    return string.Empty;
                }
                return _patient.Email;
            }
        }
    }
}
