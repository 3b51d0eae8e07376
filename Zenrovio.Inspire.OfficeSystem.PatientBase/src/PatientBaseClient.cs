/*
 * Fills the office-system client from PatientBaseRoot's current patient: name, corrected birth
 * date, gender, create date and a freshly built audiogram. When no patient is selected but a
 * session exists, only the audiogram is attached and the method returns early. With neither a
 * patient nor a session, Fetch throws. Any failure calls Initialize before rethrowing. The items
 * collection is built by the Noah3 compatibility library, then reversed and made read-only.
 */
using System;
using Zenrovio.Inspire.OfficeSystem.Noah3Compatibility;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Common;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase
{
    /// <summary>
    /// Office system client backed by the current PatientBase patient
    /// </summary>
    public class PatientBaseClient : OfficeSystemClient
    {
        private static PatientBaseClient _instance;

        private PatientBaseClient()
        {
        }

        /// <summary>
        /// Instance of PatientBaseClient
        /// </summary>
        public static PatientBaseClient Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new PatientBaseClient();
                    _instance.Initialize();
                }
                return _instance;
            }
        }

        protected override void Initialize()
        {
            base.Initialize();
        }

        public override void Fetch()
        {
            IPatient patient = null;
            ISession session = null;
            // Called at the start and again on failure, so each fetch begins from the state
            // Initialize sets up.
            Initialize();
            CreateNewClient();
            base.Fetch();
            try
            {
                patient = PatientBaseRoot.Instance.PatientBaseOfficeSystem.CurrentPatient;
                if (patient == null)
                {
                    session = PatientBaseRoot.Instance.PatientBaseOfficeSystem.CurrentSession;
                    if (session != null)
                    {
                        SetAudiogram(PatientBaseAudiogram.Instance);
                        return;
                    }
                    throw new ArgumentNullException("CurrentPatient");
                }

                SetLastName(patient.LastName);
                SetFirstName(patient.FirstName);
                // A BirthDate value that Convert.ToDateTime cannot convert throws into the catch
                // below.
                var birthDate = Convert.ToDateTime(patient.BirthDate);
                Noah3CompatibilityLibrary.CorrectBirthDate(ref birthDate);
                SetBirthDate(birthDate);
                SetGender(patient.Gender);
                Description = string.Concat(LastName, ", ", FirstName);

                // Reset drops the old audiogram instance and its event subscription, so Instance
                // builds one that fetches for this patient.
                PatientBaseAudiogram.Reset();
                SetAudiogram(PatientBaseAudiogram.Instance);
                ((IOfficeSystemBaseItem)Audiogram).Parent = this;

                SetCreateDate(patient.CreateDate);
                SetNeedsFetch(false);
            }
            catch (Exception)
            {
                Initialize();
                throw;
            }
        }

        protected override IOfficeSystemItems BuildItems()
        {
            var items = new OfficeSystemItems(typeof(IOfficeSystemItem));
            Noah3CompatibilityLibrary.Instance.BuildItemsCollection(items);
            // Inverts the order the library built the items in, before the collection is locked.
            items.Reverse();
            items.SetReadOnly(true);
            return items;
        }

        private void CreateNewClient()
        {
            SetAudiogram(PatientBaseAudiogram.Instance);
        }
    }
}
