/*
 * Acts as the single office system root for standalone runs, created the first time Instance is
 * read; its constructor marks it as standalone and creates the SALibrary before the base
 * initialization runs. The host must then call Initialize with a data directory and an optional
 * startup file. That call points the library at the directory, installs a standalone user and
 * client, resolves the starting item and the order above it, and creates a new order when none is
 * found. Audiogram editing is handed to the host UI through UIObserver, and the results flow back
 * into a clientless audiogram provider created on first use.
 */
using System;
using System.Configuration;
using System.Reflection;
using Zenrovio.Inspire.OfficeSystem.Noah3Compatibility;
using Zenrovio.Inspire.OfficeSystem.StandAlone;

namespace Zenrovio.Inspire.OfficeSystem.Standalone
{
    public class SARoot : OfficeSystemRoot
    {
        #region Constructor
        static SARoot() { }
        private SARoot() //singleton
        {
            IsLaunchedAsStandalone = true;
            // Calls the override below, so SALibrary exists before base.Initialize runs.
            Initialize();
        }
        #endregion

        #region Variables
        private static SARoot _instance;
        private IOfficeSystemClientlessAudiogramProvider _clientlessAudiogramProvider;
        private const string OFFICE_SYSTEM_NAME = "TextFixture";

        private const string ROOT_DESCRIPTION = "Standalone Office System Root";
        private const string NOT_INITIALIZED = "The Standalone Office System Root object has not been initialized properly.";
        private const string ALREADY_INITIALIZED = "The Standalone Office System Root object has already been initialized.";
#endregion

        #region Properties
        [Obfuscation(Exclude = true)]
        public static SARoot Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new SARoot();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Disposes and clears the singleton, so the next read of Instance builds and initializes a
        /// fresh root.
        /// </summary>
        public static void DisposeCurrentInstance()
        {

            if (_instance != null)
            {
                _instance.Dispose();
                _instance = null;
            }
        }

        protected override void Initialize()
        {
            SALibrary.CreateInstance();
            base.Initialize();
        }
        public override bool OfficeSystemSupportsNoahAudModule
        {
            get { return true; }
        }

        public override bool OfficeSystemHasNoahAudModuleInstalled
        {
            get { return true; }
        }

        /// <summary>
        /// The host must set this before InvokeAudiogram is called, because InvokeAudiogram calls
        /// it without a null check.
        /// </summary>
        public IStandaloneObserver UIObserver { get; set; }

        public override bool InvokeAudiogram()
        {
            // The getter below creates a provider on demand, so this check passes whenever that
            // getter is used.
            if (ClientlessAudiogramProvider != null)
            {
                byte[] udpatedAudiogramNoahData;
                bool didUpdateAudiogram;
                int audiogramBlobNoahVersion;
                bool printAudiogram;

                // The provider's most recently stored raw Noah data seeds the module; only the out
                // values returned by the host decide what happens next.
                UIObserver.LaunchStandaloneAudiogramModule(ClientlessAudiogramProvider.LastUpdatedClientlessAudiogramRawNOAHData, out udpatedAudiogramNoahData, out didUpdateAudiogram, out audiogramBlobNoahVersion, out printAudiogram);

                // Updated data is written back only when the user saved; otherwise the out array
                // is ignored, as the interface asks.
                if (didUpdateAudiogram)
                    ClientlessAudiogramProvider.UpdateClientlessAudiogramViaNOAHCompliantData(audiogramBlobNoahVersion, udpatedAudiogramNoahData);

                // Printing is decided separately from saving, so it can happen even when nothing
                // was updated.
                if (printAudiogram)
                    UIObserver.PrintAudiogram();
            }

            // Returns true in every case.
            return true;
        }

         // Clientless Audiogram Support
        public override IOfficeSystemClientlessAudiogramProvider ClientlessAudiogramProvider  
        {
            get
            {
                // Created on first use and then kept for the life of this root.
                if (_clientlessAudiogramProvider == null)
                    _clientlessAudiogramProvider = new StandaloneOfficeSystemClientlessAudiogramProvider();

                return _clientlessAudiogramProvider;
            }
        }

        private string GetVersionString()
        {
            // GetEntryAssembly returns null when the process was not started from a managed
            // executable, so this falls back to this library's own assembly.
            var entryAssembly = Assembly.GetEntryAssembly();
            if(entryAssembly == null)
            {
                entryAssembly = Assembly.GetExecutingAssembly();
            }
            return entryAssembly.GetName().Version.ToString();
        }
        #endregion

        #region Methods
        public override bool Initialize( object[] initialSettings)
        {
            // initialSettings[0] is the data directory and [1] the path of a startup action file.
            // A shorter array throws IndexOutOfRangeException, and an element that is not a string
            // throws InvalidCastException.
            string inspireDirectory = (string)initialSettings[0];
            string centuraFile = (string)initialSettings[1];
            // Must come before anything else, because the library's file lookups and preference
            // storage depend on this directory.
            SALibrary.Instance.SetDirectory(inspireDirectory);
            SetInitialized(true);
            SetCurrentSessionDate(DateTime.Today);
            ManufacturerInfos.Instance.SetInspireManufacturerInfoByModuleName(ConfigurationManager.AppSettings["ModuleToLaunchAs"]);
            SetVersion(GetVersionString());
            SetCurrentUser(new SAUser());
            OnBeginResourceLocalization(EventArgs.Empty);
            SetCurrentClient(new SAClient());
            IActionWrapper startingAction = null;
            
            // A null or empty path skips reading; startingAction stays null and the starting item
            // is set to null.
            if( !String.IsNullOrEmpty( centuraFile))
            {
                startingAction = ActionWrapper.ReadFromFile(centuraFile);
            }
            if( startingAction != null)
            {
                try
                {
                    IOfficeSystemItem startingItem = Noah3CompatibilityLibrary.DeserializeItem( startingAction);
                    SetStartingItem(startingItem);
                    IOfficeSystemBaseItem item = startingItem;
                    // Walks from the starting item up through its parents and stops at the first
                    // order, fetching that order first if its data still needs loading.
                    while (item != null)
                    {
                        if( item.SpecificType == OfficeSystemType.Order)
                        {
                            if (item.NeedsFetch)
                                item.Fetch();
                            SetCurrentOrder((IOfficeSystemOrder) item);
                            break;
                        }
                        item = item.Parent;
                    }
                }
                catch (Exception ex)
                {
                    // A failure while deserializing or walking the items is logged and startup
                    // continues; a starting item that was already set stays set.
                    Zenrovio.Framework.Logging.BasicLogManager.GetLogger(this.GetType()).Error("Standalone: Error setting startup item", ex);
                }
            }
            else
            {
                SetStartingItem(null);
            }

            // When there was no starting item, or no order above it, a newly created order becomes
            // the current one.
            if (CurrentOrder == null)
                SetCurrentOrder(CreateOrder());

            return true;

   
        }
        #endregion
        public override bool TryGetExceptionCause(Exception ex, out string exceptionCause)
        {
            // Access-denied errors use their own message as the cause; every other exception is
            // passed to the base class.
            if ((ex as UnauthorizedAccessException) != null)
            {
                exceptionCause = ex.Message;
                return true;
            }

            return base.TryGetExceptionCause(ex, out exceptionCause);
        }


         #region ToString

        /// <summary>
        /// Get the String representation of the Standalone Office System Root
        /// </summary>
        /// <returns>String representation of the Standalone Office System Root</returns>
        public override string ToString()
        {
            return ROOT_DESCRIPTION;
        }

        #endregion

        public override string OfficeSystemName
        {
            get { return OFFICE_SYSTEM_NAME; }
        }

        public void SetBirthDate(DateTime value)
        {
            // The override makes SALibrary.GetBirthDate return this date instead of the app
            // setting, and the client gets the same date. CurrentClient must be an SAClient or the
            // cast throws.
            SALibrary.Instance.BirthdateOverride = value;
            ((SAClient)CurrentClient).SetBirthDateForOfficeSystemOnly(value);
            
        }

        public override OfficeSystemRawAudiogramData GetRawAudiogramData()
        {
            // Returns null when CanRetrieveAudiogram is false.
            if (CanRetrieveAudiogram)
            {
                var rawData = new OfficeSystemRawAudiogramData();
                rawData.PublicAudiogramData = ClientlessAudiogramProvider.LastUpdatedClientlessAudiogramRawNOAHData;
                // The time stamp is the moment of this call, not the time the audiogram data last
                // changed.
                rawData.LastModifiedDate = DateTime.Now;
                rawData.AudiogramFormat = 200;
                return rawData;
            }
            else
            {
                return null;
            }
        }

        public override bool SupportsAudiogramReport
        {
            get { return true; }
        }

	
    }
}
