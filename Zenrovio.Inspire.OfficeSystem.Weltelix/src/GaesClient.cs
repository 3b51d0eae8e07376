using System;
using System.Linq;
using Gaes.GaesHub.IGaesService;
using Zenrovio.Inspire.OfficeSystem.Interfaces;

namespace Zenrovio.Inspire.OfficeSystem.Weltelix
{
    class GaesClient : OfficeSystemClient
    {
        #region DataMembers

        private static GaesClient _instance;
        /// <summary>
        /// Turning sync off makes Fetch fill only the audiogram and skip the hub patient.
        /// </summary>
        private bool _syncWithGaes = true;  // used to force a full refresh
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="GaesClient"/> class.
        /// </summary>
        private GaesClient()
            : base()
        {
            
        }

        #endregion

        #region Properties
        /// <summary>
        /// This is a the singleton property.
        /// </summary> 
        public static GaesClient Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new GaesClient();
                    // Initialize runs after construction, outside the private constructor.
                    _instance.Initialize();
                }
                return _instance;
            }
        }

        public bool SyncWithGaes
        {
            get
            {
                return _syncWithGaes;
            }
            set
            {
                // Each change of the value triggers an immediate Fetch; setting the same value
                // does nothing.
                if (_syncWithGaes != value)
                {
                    _syncWithGaes = value;
                    Fetch();
                }
            }
        }
        #endregion




        #region OfficeSystemBaseItem Implementations
        /// <summary>
        /// Initializes the client to its default state.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
        }

        /// <summary>
        /// Loads the client from the current Gaes patient.
        /// </summary>
        public override void Fetch()
        {
            IPatient patient = null;
            //We want to try to initialize ourselves no matter what, just in case we have keys cached away
            Initialize();
            if (!_syncWithGaes)
            {
                CreateNewClient();
                return;
            }

            base.Fetch();

            try
            {
                patient = GaesRoot.Instance.Gaes.CurrentPatient;
                if (patient == null)
                {
                    // With a session but no patient, only the audiogram is attached and the client
                    // fields stay at their defaults.
                    if (GaesRoot.Instance.Gaes.CurrentSession != null)
                    {
                        SetAudiogram(GaesAudiogram.Instance);
                        return;
                    }
                    // Neither a patient nor a session is an error; the catch below resets the
                    // client before rethrowing.
                    throw new ArgumentNullException("CurrentPatient");
                }

                // Set the props
                SetLastName(patient.LastName);
                SetFirstName(patient.FirstName);
                DateTime birthDate = Convert.ToDateTime(patient.BirthDate);
                SetBirthDate(birthDate);
                // The hub gender value is cast directly to short, so both sides must share numeric
                // values.
                SetGender((short)patient.Gender);

                // For example, "Smith, Anna" for last name Smith and first name Anna.
                Description = LastName + ", " + FirstName;

                SetAudiogram(GaesAudiogram.Instance);

                Audiogram.Parent = this;

                SetNeedsFetch(false);
            }
            catch (Exception)
            {
                // we need to reset the client to its default state.
                Initialize();

                throw;
            }
        }

        /// <summary>
        /// Builds the read-only collection of items for the current client, newest first.
        /// </summary>
        /// <returns></returns>
        protected override IOfficeSystemItems BuildItems()
        {
            OfficeSystemItems settings = new OfficeSystemItems(typeof(IOfficeSystemItem));
            // Without a current client an empty, still writable collection is returned.
            if (OfficeSystemRoot.Instance.HasCurrentClient == false)
                return settings;

            WeltelixLibrary.Instance.BuildItemsCollection(settings);
            // Reversed before locking so the newest items come first.
            settings.Reverse();
            settings.SetReadOnly(true);
            
            return settings;
        }

        #endregion  
        
        #region Client Methods

        /// <summary>
        /// Sets all the client's values to defaults.
        /// </summary>
        private void CreateNewClient()
        {
            SetAudiogram(GaesAudiogram.Instance);
        }
        #endregion
    }
}
