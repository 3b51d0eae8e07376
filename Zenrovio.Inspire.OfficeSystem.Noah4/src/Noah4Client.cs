using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using Zenrovio.Inspire.OfficeSystem.Interfaces;
using Zenrovio.Inspire.OfficeSystem.Noah3Compatibility;

namespace Zenrovio.Inspire.OfficeSystem.Noah4
{
    /// <summary>
    /// The Client for noah4 stuff
    /// </summary>
    internal class Noah4Client : OfficeSystemClient, ICloudOfficeSystemClient
    {
        #region Member variables
        /// <summary>
        /// Singleton instance
        /// </summary>
        private static Noah4Client _instance;

        /// <summary>
        /// Keeps track of whether the OfficeSystem instance should sync with Noah4 or be a clean instance with no audiogram associated
        /// </summary>
        private bool _syncWithNoah4 = true;

        #endregion

        #region Private Constructor / Singleton Support

        /// <summary>
        /// Private; use Instance, which also runs Initialize once.
        /// </summary>
        private Noah4Client()
        {
        }

        public static Noah4Client Instance
        {
            get
            {
                if (null == _instance)
                {
                    _instance = new Noah4Client();
                    _instance.Initialize();
                }
                return _instance;
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// This is just for the sake of makeing things backwards compatible with the current code.
        /// 
        /// Use this when you don't want to be backed by Noah 4 any more.  It will cause the Client to de- and re-sink from the Noah 4 Attributes
        /// </summary>
        public bool SyncWithNoah4
        {
            get
            {
                return _syncWithNoah4;
            }
            set
            {
                // Refetches only on a real change, so setting the same value twice does no work.
                if (_syncWithNoah4 != value)
                {
                    _syncWithNoah4 = value;
                    Fetch();
                }
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Sets up for clean state. Hooks up the desktop patient changed event when the Desktop changes the patient,
        /// so the client can get the new patient data. Adds the Noah4 patient's audiogram.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
        }

        /// <summary>
        /// Gets all the current patient info from the Noah4 Desktop. This is also hooked up
        /// to when the Noah 4 Desktop changes the patient.
        /// </summary>
        public override void Fetch()
        {
            IPatient patient = null;
            // Resets state first, so a failed fetch never leaves data from the previous patient.
            Initialize();

            if (!this._syncWithNoah4)
            {
                // With sync off, the client gets the audiogram singleton but no patient data.
                CreateNewClient();
                return;
            }

            base.Fetch();

            try
            {
                patient = Noah4Root.Instance.Noah4.CurrentPatient;

                // Added to support NullOfficeSystemClientless scenario
                if (null == patient)
                {
                    // A session with no patient is allowed and keeps the audiogram; with neither,
                    // the fetch fails.
                    if (Noah4Root.Instance.Noah4.CurrentSession != null)
                    {
                        SetAudiogram(Noah4Audiogram.Instance);
                    }
                    else
                    {
                        throw new ArgumentNullException("CurrentPatient");
                    }
                }
                else
                {
                    SetLastName(patient.LastName);
                    SetFirstName(patient.FirstName);

                    // Convert.ToDateTime uses the current culture when given a string.
                    var attrPatientBirthDate = Convert.ToDateTime(patient.BirthDate);
                    Noah3CompatibilityLibrary.CorrectBirthDate(ref attrPatientBirthDate);
                    SetBirthDate(attrPatientBirthDate);

                    SetGender(patient.Gender);
                    // Example: last name "Lee", first name "Ann" gives "Lee, Ann".
                    this.Description = this.LastName + ", " + this.FirstName;
                    SetEmail(patient.Email);

                    SetAudiogram(Noah4Audiogram.Instance);

                    // the singleton instance is kept alive, we need to make it a child of 
                    //  us so it doesn't delete us when it's done - after we complete, we 
                    //  are deleted 'cause nobody has a reference to us - doh!
                    Audiogram.Parent = this;

                    SetCreateDate(patient.CreateDate);
                    // The modified date is set from the creation date too.
                    SetLastModifiedDate(patient.CreateDate);

                    SetNeedsFetch(false);
                }
            }
            catch (Exception)
            {
                // Clears partial patient data before the error goes up to the caller.
                Initialize();
                throw;
            }
        }

        /// <summary>
        /// Returns a Noah 4-specific set of items
        /// </summary>
        /// <returns>collection of items</returns>
        protected override IOfficeSystemItems BuildItems()
        {
            //Create new item container
            OfficeSystemItems items = new OfficeSystemItems(typeof(IOfficeSystemItem));
            // Without a current client an empty collection is returned, and it stays writable.
            if (OfficeSystemRoot.Instance.HasCurrentClient == false)
            {
                return items;
            }
            Noah3CompatibilityLibrary.Instance.BuildItemsCollection(items);
            // Reverses the order the compatibility library built, then makes the collection
            // read-only.
            items.Reverse();
            items.SetReadOnly(true);
            return items;
        }

        /// <summary>
        /// non-syncd, a clean slate
        /// </summary>
        private void CreateNewClient()
        {
            base.SetAudiogram(Noah4Audiogram.Instance);
        }

        #region Remote Programming Identifier

        public bool HasRemoteProgrammingIdentifier()
        {
            return !string.IsNullOrEmpty(GetRemoteProgrammingIdentifier());
        }

        /// <summary>
        /// Reads the identifier from the patient's setup data as ASCII XML; returns null when there
        /// is no patient, no data or invalid XML.
        /// </summary>
        public string GetRemoteProgrammingIdentifier()
        {
            if (!Noah4Root.Instance.Noah4.CurrentPatient.IsSet())
                return null;
            byte[] bytes = Noah4Root.Instance.Noah4.CurrentPatient.GetSetupData();
            // Noah4 ES returns null byte array for patient setup data because instead of GetPatientsSetup(), they force the use of GetPatientsSetupEx(), 
            // which is why we must handle that code here
            if (null == bytes)
            {
                // The fallback applies only when the API object is this wrapper type and reports
                // Noah ES; it takes the first setup entry.
                var bridge = Noah4Root.Instance.Noah4 as HimsaModuleAPIWrapper;
                if (bridge != null && Noah4Root.Instance.SafeIsNoahES(bridge))
                {
                    var patientInformation = Noah4Root.Instance.Noah4.GetPatientsSetupEx();
                    bytes = patientInformation?.FirstOrDefault()?.Setup;
                }
            }
            if (null == bytes)
                return null;
            string xml = System.Text.Encoding.ASCII.GetString(bytes);
            if (string.IsNullOrEmpty(xml))
                return null;
            try
            {
                using (var stringReader = new StringReader(xml))
                {
                    // A null resolver keeps external entities in the XML from being loaded.
                    using (XmlReader xmlReader = XmlReader.Create(stringReader, new XmlReaderSettings() { XmlResolver = null }))
                    {
                        var patientInfo = (Noah4PatientInfo)new XmlSerializer(typeof(Noah4PatientInfo)).Deserialize(xmlReader);
                        return patientInfo.PatientIdentifier;
                    }
                }
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// Sends the identifier to Noah, then stores it as setup XML. Any error is discarded, so
        /// the caller cannot tell whether it was saved.
        /// </summary>
        public void SetRemoteProgrammingIdentifier(string identifier)
        {
            try
            {
                if (!Noah4Root.Instance.Noah4.CurrentPatient.IsSet())
                    return;
                Noah4Root.Instance.Noah4.PutInfoByPatientID(identifier);
                var patientInfo = new Noah4PatientInfo { PatientIdentifier = identifier };
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(Noah4PatientInfo));
                // Invariant culture keeps the written XML the same on every machine locale.
                StringWriter stringWriter = new StringWriter(CultureInfo.InvariantCulture);
                xmlSerializer.Serialize(stringWriter, patientInfo);
                // Saved as ASCII so GetRemoteProgrammingIdentifier can decode it with the same
                // encoding.
                Noah4Root.Instance.Noah4.CurrentPatient.SetSetupData(System.Text.Encoding.ASCII.GetBytes(stringWriter.ToString()));
            }
            catch (Exception)
            {
                // squash exception
            }
        }

        /// <summary>
        /// Returns the patient's first name or null
        /// </summary>
        /// <returns></returns>
        public string GetFirstName()
        {
            if (!Noah4Root.Instance.Noah4.CurrentPatient.IsSet())
                return null;
            return Noah4Root.Instance.Noah4.CurrentPatient.FirstName;
        }

        /// <summary>
        /// Returns the patient's last name or null
        /// </summary>
        /// <returns></returns>
        public string GetLastName()
        {
            if (!Noah4Root.Instance.Noah4.CurrentPatient.IsSet())
                return null;
            return Noah4Root.Instance.Noah4.CurrentPatient.LastName;
        }

        /// <summary>
        /// Returns the patient's birth date or null
        /// </summary>
        /// <returns></returns>
        public DateTime? GetBirthDate()
        {
            if (!Noah4Root.Instance.Noah4.CurrentPatient.IsSet())
                return null;
            return Noah4Root.Instance.Noah4.CurrentPatient.BirthDate;
        }
        #endregion

        #endregion
    }

    /// <summary>
    /// Setup XML layout; renaming the property breaks reading of identifiers already saved.
    /// </summary>
    public class Noah4PatientInfo
    {
        public string PatientIdentifier { get; set; }
    }
}
