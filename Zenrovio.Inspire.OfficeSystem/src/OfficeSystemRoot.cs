using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Ionic.Zip;
using Zenrovio.Framework;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Shared.OrderSchema;

namespace Zenrovio.Inspire.OfficeSystem
{
    /// <summary>
    /// This is the host interface to the Office System subsystem for Inspire.
    /// This singleton class provides an interface for the framework to
    /// communicate with the Inspire Office System Framework.
    /// </summary>
    public abstract class OfficeSystemRoot : OfficeSystemCommon, IOfficeSystemRoot
    {
        #region Member Variables
        /// Constants
        private const int MAX_ORDER_ITEM_COUNT = 30;
        private const int DESCRIPTION_MAX_LENGTH = 60;
        private const string DESCRIPTION_SEPARATOR = ":";
        private const string NOT_INITIALIZED = "The Office System Root object has not been initialized properly.";
        private const string ALREADY_INITIALIZED = "The Office System Root object has already been initialized.";
        private const string ALREADY_CREATED = "An instance of the IOfficeSystemRoot object as already been created.";
        private const string ERR_BAD_TOKEN = "The token provided is not for the current Office System type.";

        private bool _initialized;                              // Initialization state of the class.
        private IOfficeSystemItem _startingItem;                // The first item created if a starting token has been specified.
        private bool _hasStartingItem;                          // Indicates if there is an Starting Item found in OS.
        private IOfficeSystemClient _currentClient;             // Current Client Item.
        private IOfficeSystemUser _currentUser;                 // Current User Item.
        private IOfficeSystemOrder _currentOrder;               // Current Order Item.
        private IOrderSchemaBuilder _orderSchemaBuilder;        // Used to build the XML for submitting an order.
        private string _version;                                // Version that we are running
        private string _rawVersion;                              // Raw (unmasked) version we are running, used for internal comparison of versions if needed
        private OfficeSystemItems _items;                       // All items currently in memory.
        private bool _disposed;                                 // Indicates whether the object has been disposed.
        private DateTime _currentSessionDate;                   // Date that the software is running
        private int _suspendHostEventsCounter;                  // Counter for suspension of raising events e.g. Closing

        private string _firstRunRegion;                         // Region chosen in First Run Experience. This is logged.
        private string _firstRunCountry;                        // Country chosen in First Run Experience. This is logged.
        private string _firstRunTargetAudience;                 // Patient target selected by user
        private string _firstRunLocale;                         // Language selected in First Run Experience

        private bool _supportsFastData;
        private bool _supportsAutoRealEar;

        private static OfficeSystemRoot _instance;              // Handle to OfficeSystemRoot object.
        #endregion

        #region Abstract Declarations
        /// <summary>
        /// Returns a string that identifies the Office System.
        /// </summary>
        public abstract string OfficeSystemName { get; }

        /// <summary>
        /// Call during startup to initialize the Office System.
        /// </summary>
        /// <param name="initializationCriteria">Parameters needed for initialization process.
        /// The only parameter is the session date.</param>
        /// <returns>Returns true if the Office System was properly initialized.</returns>
        public abstract bool Initialize(object[] initializationCriteria);

        /// <summary>
        /// Fetches raw audiogram information for the patient
        /// </summary>
        /// <returns>Object containing raw audiogram information for the patient</returns>
        public abstract OfficeSystemRawAudiogramData GetRawAudiogramData();
        #endregion

        /// <summary>
        /// Fired when the Office System is closing.  This gives anything tied to
        /// the Office System a chance to close in an orderly way.
        /// </summary>
        public event OfficeSystemClosingEventHandler Closing;

        /// <summary>
        /// Fired before attempting to localize resources.  If any file resources
        /// are not in the appropriate locale folders, the Assistant will attempt
        /// to create links for the missing files before loading them.
        /// </summary>
        public event EventHandler BeginResourceLocalization;

        /// <summary>
        /// This will be triggered when the FDD determines that the 
        /// Patient changed.
        /// </summary>
        public event EventHandler PatientChanged;

        /// <summary>
        /// This will be triggered when the FDD determines that the 
        /// Patient has been updated or created.
        /// </summary>
        public event EventHandler PatientUpdated;

        /// <summary>
        /// Provide a way for each OfficeSystem root instance to implement custom birthday handling.
        /// </summary>
        public Action ResetBirthday { get; set; }

        /// <summary>
        /// Used when the active client is changed
        /// </summary>
        public event EventHandler CurrentClientRemoved;

        /// <summary>
        /// Called when the active client changes
        /// </summary>
        public event EventHandler CurrentClientAdded;

        /// <summary>
        /// The constructor initializes member variables.
        /// This class is a singleton.  Only one object may be instantiated.
        /// </summary>
        public OfficeSystemRoot() : base()
        {
            // The constructor enforces a single instance per process: a second subclass
            // construction throws, and since _instance is never cleared, even after Dispose, only
            // one root can ever be created.
            if (_instance != null)
                throw new OfficeSystemException(ALREADY_CREATED);

            // Instance is published here, before the derived constructor body has run, so code
            // reached from Instance during construction sees a partly built object.
            _instance = this;
        }

        /// <summary>
        /// Initializes member variables.  Called by the base class constructor.
        /// </summary>
        protected override void Initialize()
        {
            // The base constructor calls this override before the field initializers of derived
            // classes and before this constructor body run, so it may only touch fields declared
            // here.
            _initialized = false;
            _disposed = false;
            _startingItem = null;
            _currentClient = null;
            _currentUser = null;
            _currentOrder = null;
            _orderSchemaBuilder = null;
            _version = String.Empty;
            _rawVersion = String.Empty;
            _currentSessionDate = DateTime.MinValue;
            // The items cache is created empty here; ReInitialize and the Register/Deregister
            // methods are the only places that change it.
            _items = new OfficeSystemItems();
            _suspendHostEventsCounter = 0;
        }

        /// <summary>
        /// Returns the static instance of the singleton OfficeSystemRoot object.
        /// </summary>
        public static OfficeSystemRoot Instance
        {
            get
            {
                return _instance;
            }
        }

        /// <summary>
        /// Returns the current session date.
        /// </summary>
        public DateTime CurrentSessionDate
        {
            get
            {
                // Every getter guarded this way throws until a subclass calls
                // SetInitialized(true), typically from its Initialize(object[]) override.
                if (!_initialized)
                    throw new OfficeSystemException( NOT_INITIALIZED );

                return _currentSessionDate;
            }
        }

        /// <summary>
        /// Returns the current client.
        /// </summary>
        public IOfficeSystemClient CurrentClient
        {
            get
            {
                if (!_initialized)
                    throw new OfficeSystemException( NOT_INITIALIZED );

                return _currentClient;
            }
        }

        /// <summary>
        /// Returns a flag indicating if there is currently an active client.  
        /// The check is based on if the last name has a value.
        /// </summary>
        public bool HasCurrentClient
        {
            get
            {
                // Unlike the other guarded members, this one reports false rather than throwing
                // before initialization, so it can be polled safely at startup.
                if (!_initialized) return false;

                // A client with a null or empty last name counts as no client, even when the
                // client object itself is present.
                if (this._currentClient == null
                    || this._currentClient.LastName == null
                    || this._currentClient.LastName.Equals(String.Empty))
                    return false;

                return true;
            }
        }

        /// <summary>
        /// Returns the Last Name and First Name of the current client.
        /// </summary>
        public string CurrentClientLastNameFirstName
        {
            get
            {
                // This relies on HasCurrentClient, so it returns an empty string rather than
                // throwing when the root is not initialized or the last name is blank; a null
                // first name yields, for example, "Smith, ".
                if (!HasCurrentClient)
                    return string.Empty;

                return this._currentClient.LastName + ", " + this._currentClient.FirstName;
            }
        }

        /// <summary>
        /// Returns the current user.
        /// </summary>
        public IOfficeSystemUser CurrentUser
        {
            get
            {
                if (!_initialized) 
                    throw new OfficeSystemException( NOT_INITIALIZED );

                return _currentUser;
            }
        }
        /// <summary>
        /// Determines if the current user can save the current patient.
        /// </summary>
        public virtual bool CanSave
        {
            get { return true; }   
        }
        /// <summary>
        /// Returns the item that was first created/updated in the Office System.
        /// Some common use cases for this:
        ///     Launching into the Office System with an existing patient
        ///     Returning from the Office System with any non-patient update
        /// </summary>
        public IOfficeSystemItem StartingItem
        {
            get
            {
                if (!_initialized) 
                    throw new OfficeSystemException( NOT_INITIALIZED );

                return _startingItem;
            }
        }
        /// <summary>
        /// True if the starting item is not null.  This is a combination of 
        /// refreshing the client and order in the Office System.
        /// </summary>
        public bool HasStartingItem
        {
            get
            {
                if (!_initialized)
                    throw new OfficeSystemException(NOT_INITIALIZED);

                return _hasStartingItem;
            }
        }

        /// <summary>
        /// Returns the current order object.
        /// </summary>
        public IOfficeSystemOrder CurrentOrder
        {
            get
            {
                if (!_initialized) 
                    throw new OfficeSystemException( NOT_INITIALIZED );

                return _currentOrder;
            }
        }

        /// <summary>
        /// Indicates whether electronic (EDI) ordering is enabled.
        /// </summary>
        public virtual bool ElectronicOrderingEnabled
        {
            get
            {
                if (!_initialized)
                    throw new OfficeSystemException(NOT_INITIALIZED);

                // The base always reports false and the setter discards its value; only an
                // override can enable electronic ordering, but both accessors still throw before
                // initialization.
                return false;
            }
            set
            {
                if (!_initialized)
                    throw new OfficeSystemException(NOT_INITIALIZED);
            }
        }

        /// <summary>
        /// Returns the version of the Office System.
        /// </summary>
        public string Version
        {
            get
            {
                if (!_initialized)
                    throw new OfficeSystemException(NOT_INITIALIZED);

                return _version;
            }
        }

        /// <summary>
        /// This property indicates whether switching the current client in the
        /// Office System will be supported.
        /// </summary>
        public virtual bool OfficeSystemSupportsSwitchingClients
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// This method is called to connect to the Office System's database when Inspire is launched in standalone mode.
        /// If the office system needs to connect to a database here is where that should be done.  This is commonly 
        /// used with the callback launching method (i.e., FIT or iOS).
        /// </summary>
        /// <returns>True if the connection succeeded, false if not.</returns>
        public virtual bool ConnectToOfficeSystem()
        {
            return true;
        }

        /// <summary>
        /// Normally false.  Set it to true when calling ConnectToOfficeSystem() if the connect process
        /// actually occured to get around startup bugs in assertive vista.
        /// </summary>
        public virtual bool ConnectionOccured
        {
            get 
            {
                return _connectionOccured;
            }
            protected set
            {
                // The flag is latched: once true it cannot be set back to false, because assigning
                // false is ignored.
                if (value)
                    _connectionOccured = true;
            }
        }

        private bool _connectionOccured = false;

        /// <summary>
        /// This property is set to true when Inspire is launched in standalone mode.  This property
        /// can be used when the ConnectionOccured property cannot be set to true.
        /// </summary>
        public virtual bool IsLaunchedAsStandalone 
        {
            get 
            {
                return _isLaunchedAsStandalone;
            }
            set
            {
                _isLaunchedAsStandalone = value;
            }
        }
        private bool _isLaunchedAsStandalone = false;

        /// <summary>
        /// Returns true if this office system supports AudMods by detecting NOAH files in
        /// the reports/Local directory.
        /// </summary>
        public virtual bool OfficeSystemSupportsNoahAudModule
        {
            get { return false; }
        }

        /// <summary>
        /// Returns true if an AudMod file has been detected in the installation directory.
        /// </summary>
        public virtual bool OfficeSystemHasNoahAudModuleInstalled
        {
            get { return false; }
        }

        /// <summary>
        /// Returns true if a retrieve audiogram button should be shown to the clinician.  The default
        /// value is true.
        /// </summary>
        public virtual bool CanRetrieveAudiogram
        {
            get { return true; }
        }

        /// <summary>
        /// If there isn't a patient loaded when FDD launches, it will ask the Office System to display
        /// a patient prompting screen.  Not all office systems do this (because not all of them have
        /// functional modules).  Those that do can override this behavior by implementing this method.
        /// </summary>
        /// <returns>True if no patient was found, else false.</returns>
        public virtual bool PromptForCurrentPatientIfNecessary()
        {
            return true;
        }

        /// <summary>
        /// Returns the maximum length imposed on the <see cref="IOfficeSystemItem.Description" />.
        /// </summary>
        public virtual int ItemDescriptionMaxLength
        {
            get
            {
                if (!_initialized)
                    throw new OfficeSystemException(NOT_INITIALIZED);
                return DESCRIPTION_MAX_LENGTH;
            }
        }

        /// <summary>
        /// Returns the string that is used to separate lines in the Description.
        /// </summary>
        public virtual string DescriptionSeparator
        {
            get
            {
                if (!_initialized)
                    throw new OfficeSystemException(NOT_INITIALIZED);
                return DESCRIPTION_SEPARATOR;
            }
        }

        /// <summary>
        /// Invokes the Audiogram Module in the Office System.
        /// </summary>
        public virtual bool InvokeAudiogram()
        {
            return true; // default to succeeded
        }

        public enum InvokeClientReturnScreen
        {
            Welcome = 0,
            TeleHear = 1,
            // Named by the fitting views (Zenrovio.Inspire.FittingViews.WPF).
            CurrentWindow = 2,
            ReturnToPatientWorkArea = 3,
            // Names that Zenrovio.Inspire.Main uses.
            Main = 4,
            MainWindowProductSelection = 5,
            TeleHearDirector = 6,
        }
        /// <summary>
        /// Invokes the Office Client Module in the Office System.
        /// </summary>
        public virtual void InvokeClient(InvokeClientReturnScreen returnScreen) 
        {
            
        }

        /// <summary>
        /// An object that can convert an order into an XML format suitable for
        /// submitting to the manufacturer.
        /// </summary>
        public IOrderSchemaBuilder OrderSchemaBuilder
        {
            get
            {
                if (!_initialized) 
                    throw new OfficeSystemException( NOT_INITIALIZED );
                return _orderSchemaBuilder;
            }
            set
            {
                // The builder may be assigned only once; a second assignment, including null after
                // a value, throws InvalidOperationException. Unlike the getter, the setter works
                // before initialization.
                if (_orderSchemaBuilder != null) 
                    throw new InvalidOperationException();
                _orderSchemaBuilder = value;
            }
        }

        /// <summary>
        /// The number of line items that can appear in a single order.
        /// </summary>
        public virtual int MaxOrderItemCount
        {
            get
            {
                if (!_initialized) 
                    throw new OfficeSystemException( NOT_INITIALIZED );
                return MAX_ORDER_ITEM_COUNT;
            }
        }

        /// <summary>
        /// True if this object has been properly initialized.
        /// </summary>
        public bool IsInitialized
        {
            get { return _initialized; }
        }

        /// <summary>
        /// True if this object has been disposed.
        /// </summary>
        protected bool Disposed
        {
            get { return _disposed; }
        }

        /// <summary>
        /// Returns a reference to the collection of items created by the
        /// Office System.
        /// </summary>
        public IOfficeSystemItems ItemsList
        {
            get { return _items; }
        }

        /// <summary>
        /// Returns a flag indicating whether host events are being suspended
        /// </summary>
        public bool HostEventsSuspended
        {
            // This is a nesting counter, so events stay suspended until every SuspendHostEvents
            // call has been matched by a ResumeHostEvents call.
            get { return _suspendHostEventsCounter > 0; }
        }

        /// <summary>
        /// Returns a formatted name for displaying in user friendly messages.
        /// </summary>
        public virtual string OfficeSystemDisplayName
        {
            get { return OfficeSystemName; }
        }

        /// <summary>
        /// Returns the region selected by the user for FRE; can be an empty string if necessary
        /// information was not gathered.
        /// </summary>
        public string FirstRunRegion
        {
            get { return _firstRunRegion; }
        }
        /// <summary>
        /// Returns the country selected by the user for FRE; can be an empty string if necessary
        /// information was not gathered.
        /// </summary>
        public string FirstRunCountry
        {
            get { return _firstRunCountry; }
        }

        /// <summary>
        /// Returns the patient target audience selected by the user for FRE; can be an empty string 
        /// if necessary information was not gathered.
        /// </summary>
        public string FirstRunTargetAudience
        {
            get { return _firstRunTargetAudience; }
        }

        /// <summary>
        /// Returns the language selected by the user for FRE; can be an empty string 
        /// if necessary information was not gathered.
        /// </summary>
        public string FirstRunLocale
        {
            get { return _firstRunLocale; }
        }

        /// <summary>
        /// Returns a flag indicating whether Thrive supports Fast Data modules.
        /// </summary>
        public bool SupportsFastData
        {
            get { return _supportsFastData; }
        }

        /// <summary>
        /// Returns a flag indicating whether Thrive supports Auto-REM modules.
        /// </summary>
        public bool SupportsAutoRealEar
        {
            get { return _supportsAutoRealEar; }
        }

        /// <summary>
        /// Serialize the fitting report that is currently in Office System (or was the most recent).
        /// </summary>
        public virtual byte[] SerializeFittingReport()
        {
            return null;
        }

        /// <summary>
        /// Publicly available flag indicating if this office system supports generating
        /// an audiogram report.
        /// </summary>
        public virtual bool SupportsAudiogramReport
        {
            get
            {
                // By default an OS supports this once a connection has occurred.  Each OS
                // can override this property as it sees fit.
                return this.ConnectionOccured;
            }
        }

        /// <summary>
        /// Publicly available flag indicating if this office system has a specific module for facilitating
        /// outsourced programming integration.
        /// </summary>
        public virtual bool SupportsRemoteProgrammingIntegration
        {
            get
            {
                // By default I will assume that an OS does not have this integration.  Each OS
                // can override this property as it sees fit.
                return false;
            }
        }

        /// <summary>
        /// Sets the current session date.  This date is used for timestamping
        /// items created by the Office System during the session.
        /// </summary>
        /// <param name="currentSessionDate">The date of the current session.</param>
        protected void SetCurrentSessionDate(DateTime currentSessionDate)
        {
            // Only the date part is kept, so for example 14:37 on a given day is stored as
            // midnight of that day.
            _currentSessionDate = currentSessionDate.Date;
        }

        /// <summary>
        /// Sets the property for the next item to launch back into FDD.
        /// </summary>
        /// <param name="startingItem">The item to launch to.</param>
        protected void SetStartingItem(IOfficeSystemItem startingItem)
        {
            _startingItem = startingItem;
        }

        /// <summary>
        /// Sets a flag indicating if there is an item for the Assistant to represent.
        /// </summary>
        /// <param name="hasStartingItem">A flag indicating whether there is an item
        /// within the Office System to launch.</param>
        protected void SetHasStartingItem(bool hasStartingItem)
        {
            _hasStartingItem = hasStartingItem;
        }

        /// <summary>
        /// Sets the current order.
        /// </summary>
        /// <param name="currentOrder">The current order.</param>
        protected void SetCurrentOrder(IOfficeSystemOrder currentOrder)
        {
            _currentOrder = currentOrder;
        }

        /// <summary>
        /// Sets the current client.
        /// </summary>
        /// <param name="currentClient">The current client.</param>
        protected void SetCurrentClient(IOfficeSystemClient currentClient)
        {
            // The order is: notify the removal, reset the birthday buffer, clear a too-recent
            // birth date, store the client, then notify the addition. Removed handlers still see
            // the previous client as CurrentClient.
            if(this.CurrentClientRemoved != null)
            {
                this.CurrentClientRemoved(this, null);
            }

            // Clear birthday buffer on client change.
            if (this.ResetBirthday != null)
            {
                this.ResetBirthday();
            }

            //If the birthday was just input - the birthday will be 5 hours behind due to time zone
            //When the client is retrived from the office system we need to discard the buffered date
            //if the previous value was less that an hour
            long buffer = DateTime.Now.Ticks - currentClient.BirthDate.Ticks;
            TimeSpan span = new TimeSpan(buffer);

            const float bufferHours = 1;

            // A birth date less than 60 minutes before the current time is treated as a freshly
            // typed value and replaced with DateTime.MinValue. For example, a birth date of 10:30
            // today checked at 11:00 gives a 30-minute span and is cleared. A future birth date
            // gives a negative span and is also cleared.
            if (span.TotalMinutes < bufferHours * 60)
                currentClient.BirthDate = DateTime.MinValue;

            _currentClient = currentClient;

            if (this.CurrentClientAdded != null)
            {
                this.CurrentClientAdded(this,null);
            }
        }

        /// <summary>
        /// Sets the current user.
        /// </summary>
        /// <param name="currentUser">The current user.</param>
        protected void SetCurrentUser(IOfficeSystemUser currentUser)
        {
            _currentUser = currentUser;
        }

        /// <summary>
        /// Sets the version of the Office Sytem.
        /// </summary>
        /// <param name="version">The version to set.</param>
        protected void SetVersion(string version)
        {
            _version = version;
        }

        /// <summary>
        /// Sets the raw version of the Office Sytem. Mainly used internally to allow masking
        /// of 4 digit version prefixes eg "7.3.0" and "30.3.0" check HDO.
        /// </summary>
        /// <param name="rawVersion">The version to set.</param>
        protected void SetRawVersion(string rawVersion)
        {
           _rawVersion = rawVersion;
        }


        /// <summary>
        /// Set the initialized status of the office system.
        /// </summary>
        /// <param name="initialized">True/false depending on if the office system was initialized or not.</param>
        protected void SetInitialized(bool initialized)
        {
            _initialized = initialized;
        }

        /// <summary>
        /// Sets the FDD First Run Experience Region
        /// </summary>
        /// <param name="firstRunRegion"></param>
        protected void SetFirstRunRegion(string firstRunRegion)
        {
            _firstRunRegion = firstRunRegion;
        }

        /// <summary>
        /// Sets the FDD First Run Experience Country
        /// </summary>
        /// <param name="firstRunCountry"></param>
        protected void SetFirstRunCountry(string firstRunCountry)
        {
            _firstRunCountry = firstRunCountry;
        }

        /// <summary>
        /// Sets the Fast Data module support flag
        /// </summary>
        /// <param name="supportsFastData"></param>
        protected void SetSupportsFastData(bool supportsFastData)
        {
            _supportsFastData = supportsFastData;
        }

        /// <summary>
        /// Sets the Auto-REM module support flag
        /// </summary>
        /// <param name="supportsAutoRealEar"></param>
        protected void SetSupportsAutoRealEar(bool supportsAutoRealEar)
        {
            _supportsAutoRealEar = supportsAutoRealEar;
        }   

        /// <summary>
        /// Sets the target audience chosen in the FRE.
        /// </summary>
        /// <param name="firstRunTargetAudience"></param>
        protected void SetFirstRunTargetAudience(string firstRunTargetAudience)
        {
            _firstRunTargetAudience = firstRunTargetAudience;
        }

        /// <summary>
        /// Sets the language chosen in the FRE.
        /// </summary>
        /// <param name="firstRunLocale"></param>
        protected void SetFirstRunLocale(string firstRunLocale)
        {
            _firstRunLocale = firstRunLocale;
        }

        /// <summary>
        /// Raises the Closing event indicating that the Office System is closing.
        /// </summary>
        /// <param name="args">The <see cref="OfficeSystemClosingEventArgs" /> instance containing the event data.</param>
        protected virtual void OnClosing(OfficeSystemClosingEventArgs args)
        {
            if (Closing != null)
                Closing(this, args);
        }

        /// <summary>
        /// Raises the BeginResourceLocalization event indicating that FDD is attempting
        /// to localize a resource.
        /// </summary>
        /// <param name="args">The <see cref="EventArgs" /> instance containing the event data.</param>
        protected virtual void OnBeginResourceLocalization(EventArgs args)
        {
            if (BeginResourceLocalization != null)
                BeginResourceLocalization(this, args);
        }

        /// <summary>
        /// Raises the PatientChanged event indicating that the currently
        /// active patient has changed
        /// </summary>
        protected void RaisePatientChangedEvent()
        {
            if (this.PatientChanged != null)
                PatientChanged(this, null);
        }

        /// <summary>
        /// Raises the PatientUpdated event indicating that the currently
        /// active patient was updated.
        /// </summary>
        protected void RaisePatientUpdatedEvent()
        {
            if (this.PatientUpdated != null)
                PatientUpdated(this, null);
        }

        /// <summary>
        /// Determines whether the specified object is equal to this one by comparing hash codes.
        /// </summary>
        public override bool Equals(object obj)
        {
            // Equality depends only on the runtime type, because GetHashCode returns the type's
            // hash; any two roots of the same concrete type compare equal, and so can objects
            // whose hash codes happen to coincide.
            if (obj == null) return false;
            return GetHashCode() == obj.GetHashCode();
        }

        /// <summary>
        /// Returns a hash code based on the runtime type of this object.
        /// </summary>
        public override int GetHashCode()
        {
            return GetType().GetHashCode();
        }

        /// <summary>
        /// Reinitializes an existing Office System.
        /// </summary>
        /// <param name="startingItem">Sets the item where we start in Office System.
        /// Clears the items cache in Office System.</param>
        public void ReInitialize(IOfficeSystemItem startingItem)
        {
            ReInitialize(startingItem, true);
        }

        /// <summary>
        /// Reinitializes an existing Office System.
        /// </summary>
        /// <param name="startingItem">Passes in the starting point for Office System.
        /// This can be: 1. A client, 2. An Order, 3. A hearing instrument,
        /// 4. An Earmold object, 5. A Repair object.  If the startingItem is null, then
        /// a brand new Order will be created and generic products will be
        /// available.</param>
        /// <param name="clearItemsCache">Indicates whether or not to clear the Office System items list.</param>
        public void ReInitialize(IOfficeSystemItem startingItem, bool clearItemsCache)
        {
            // Reinitialization requires a prior successful initialization and does not reset the
            // client or the user.
            if (!_initialized)
                throw new OfficeSystemException(NOT_INITIALIZED);

            if (clearItemsCache)
                _items.Clear();

            // With no starting item, or a token that resolves to null, a fresh empty order is
            // created. _hasStartingItem is not reset in those cases and keeps its earlier value.
            if (startingItem == null)
            {
                _startingItem = null;
                _currentOrder = CreateOrder();
            }
            else
            {
                // The item is rebuilt from its token rather than reused, so the caller's instance
                // is not the one stored.
                _startingItem = CreateItem(startingItem.Token);

                if (_startingItem == null)
                {
                    _startingItem = null;
                    _currentOrder = CreateOrder();
                }
                else
                {
                    //
                    // Initialize hierarchy and fetch
                    //
                    this._hasStartingItem = true;
                    this._currentOrder = null;

                    IOfficeSystemBaseItem item = _startingItem;
                    if (item.NeedsFetch)
                        item.Fetch();

                    // The loop walks up the parent chain from the starting item and stops at the
                    // first Order ancestor, which can be the item itself. Each order is fetched
                    // before it becomes current.
                    for (; item != null; item = item.Parent)
                    {
                        if (item.SpecificType == OfficeSystemType.Order)
                        {
                            if (item.NeedsFetch)
                                item.Fetch();

                            SetCurrentOrder((IOfficeSystemOrder)item);
                            break;
                        }
                    }

                    // 
                    // We return from the office system without try sending an order.
                    // For example, we came in to edit a hearing instrument which wasn't
                    // attached to an order.   By default Inspire will just "call around" 
                    // creating a new order.
                    // 
                    // Futher more, in the tree, if only a client was sent in, we would have created
                    // an order, but not poped it to the current order, and the method returns.   
                    // Therefore, an order might still not exist at this point eventhough there is 
                    // a valid client in the tree and that order object not yet created.
                    //
                    if (_currentOrder == null)
                        _currentOrder = CreateOrder();
                }
            }
        }

       
        /// <summary>
        /// Returns an item of type <see cref="OfficeSystemItem" /> that exists in the items
        /// cache.  This is used for optimized care loading of a client and its children
        /// objects.
        /// </summary>
        /// <param name="tokenID">The TokenID of the item to find.</param>
        /// <returns>The item being retieved or null</returns>
        public OfficeSystemItem FindExistingItem(Guid tokenID)
        {
            // The cast throws if the current client is not an OfficeSystemClient. Accessing
            // CurrentClient also throws before initialization.
            OfficeSystemClient c = (OfficeSystemClient)CurrentClient;

            // While a client is building its associated items, the cache is bypassed and null is
            // returned, so the items are created anew.
            if (c != null && c.IsBuildingAssociatedItems)
            {
                return null;
            }

            // This is a linear scan that returns the first match by TokenID. RegisterItem does not
            // reject duplicates, so later duplicates are never found here.
            foreach (OfficeSystemItem item in _items)
            {
                if (item.Token.TokenID == tokenID)
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// Adds an item to the cache allowing it to be retrieved later via the
        /// <c>FindExistingItem</c> method.
        /// </summary>
        /// <param name="item">The item to cache.</param>
        public void RegisterItem( OfficeSystemItem item )
        {
            _items.Add( item );
        }

        /// <summary>
        /// Removes an item from the items cache.
        /// </summary>
        /// <param name="item">The item to remove.</param>
        public void DeregisterItem( OfficeSystemItem item )
        {
            _items.Remove( item );
        }

        /// <summary>
        /// Invokes the debug info screen with the item's data.
        /// </summary>
        /// <param name="item">The item to show.</param>
        public virtual void ShowDebugInfo(IOfficeSystemItem item)
        {
            // Clicking the little icon to launch the dialog briefly shows a wait cursor which then changes back 
            // to the normal cursor while the dialog is launching.  This set of code will make the cursor a wait 
            // cursor while the dialog is building and restore the cursor when it's closing for a smoother user experience.

            Form form = Form.ActiveForm;
            // Form.ActiveForm can be null when no form of this application has focus, so the
            // cursor is changed only if a form is active.
            if (form != null)
            {
                form.Cursor = Cursors.WaitCursor;
            }
            try
            {
                DebugForm debug = new DebugForm();
                // The cast throws InvalidCastException for any implementation that is not an
                // OfficeSystemItem. The finally block still restores the cursor.
                debug.SetItem((OfficeSystemItem) item);
                debug.ShowDialog();
            }
            finally
            {
                if (form != null)
                {
                    form.Cursor = Cursors.Default;
                }
            }
        }

        /// <summary>
        /// Shutdown the Office System.  This will close all open forms and perform necessary to
        /// garbage collection.
        /// </summary>
        public virtual void Shutdown()
        {
        }

        /// <summary>
        /// Force close all open windows.
        /// </summary>
        public virtual void ForceClose()
        {
        }

        /// <summary>
        /// Launches the audiogram editor of the Office System.
        /// </summary>
        public virtual void LaunchAudiogramEditor()
        {
        }
        
        /// <summary>
        /// Releases all resources before this object reference is garbage collected.
        /// </summary>
        public virtual void Dispose()
        {
            _disposed = true;
        }

        /// <summary>
        /// Creates a typed object of type <see cref="OfficeSystemEarmold" />.
        /// </summary>
        /// <returns>The generated object.</returns>
        public virtual IOfficeSystemEarmold CreateEarmold()
        {
            return OfficeSystemEarmold.Create();
        }

        /// <summary>
        /// Creates a typed object of type <see cref="OfficeSystemRepair" />.
        /// </summary>
        /// <returns>The generated object.</returns>
        public virtual IOfficeSystemRepair CreateRepair()
        {
            return OfficeSystemRepair.Create();
        }

        /// <summary>
        /// Creates a typed object of type <see cref="OfficeSystemOrder" />.
        /// </summary>
        /// <returns>The generated object.</returns>
        public virtual IOfficeSystemOrder CreateOrder()
        {
            return OfficeSystemOrder.Create();
        }

        /// <summary>
        /// Creates a typed object of type <see cref="OfficeSystemHearingAid" />.
        /// </summary>
        /// <returns>The generated object.</returns>
        public virtual IOfficeSystemHearingAid CreateHearingAid()
        {
            return OfficeSystemHearingAid.Create();
        }

        /// <summary>
        /// Creates a typed object of type <see cref="OfficeSystemDummySelection" />.
        /// </summary>
        /// <returns>The generated object.</returns>
        public virtual IOfficeSystemDummySelection CreateDummySelection()
        {
            return OfficeSystemDummySelection.Create();
        }

        /// <summary>
        /// Creates a typed object of type <see cref="OfficeSystemFitting" />.
        /// </summary>
        /// <returns>The generated object.</returns>
        public virtual IOfficeSystemFitting CreateFitting()
        {
            return OfficeSystemFitting.Create();
        }

        /// <summary>
        /// Creates a typed object of type <see cref="OfficeSystemDataLogger" />.
        /// </summary>
        /// <returns>The generated object.</returns>
        public virtual IOfficeSystemDataLogger CreateDataLogger()
        {
            return OfficeSystemDataLogger.Create();
        }

        /// <summary>
        /// Creates an item from the specified token.
        /// </summary>
        /// <param name="token">The token to get the item from.</param>
        /// <returns>The target object.</returns>
        public virtual IOfficeSystemItem CreateItem(IOfficeSystemToken token)
        {
            // A direct cast is used, so a token of another type throws InvalidCastException rather
            // than this OfficeSystemException; only a null token reaches the throw below.
            OfficeSystemToken t = (OfficeSystemToken)token;

            if (t == null)
                throw new OfficeSystemException(token, ERR_BAD_TOKEN);

            return OfficeSystemLibrary.Instance.CreateItem(t);
        }

        /// <summary>
        /// Saves all deleted items that are marked as having pending, valid changes.
        /// </summary>
        public void SaveDeletedItems()
        {
            foreach (IOfficeSystemItem item in _items)
            {
                // Only items that are deleted, dirty and updatable are saved; all other cached
                // items are skipped.
                if (item.IsDeleted && item.IsDirty && item.IsUpdatable)
                    item.Save();
            }
        }

        /// <summary>
        /// Instructs the Office System to suspend firing events that might
        /// terminate the application.  This method should always called in
        /// conjunction with the <c>ResumeHostEvents</c> method in a try/finally
        /// block to ensure applications can close.
        /// </summary>
        /// <seealso cref="ResumeHostEvents" />
        public void SuspendHostEvents()
        {
            _suspendHostEventsCounter++;
        }

        /// <summary>
        /// Instructs the Office System to restore process normally in regards
        /// to firing events that could possibly terminate the application.
        /// This method should remove each call to the <c>SuspendHostEvents</c>
        /// method.
        /// </summary>
        /// <seealso cref="SuspendHostEvents" />
        public void ResumeHostEvents()
        {
            // Extra resumes are ignored, so the counter never goes below zero.
            if (_suspendHostEventsCounter > 0)
                _suspendHostEventsCounter--;
        }

        /// <summary>
        /// Instructs the Office System to attempt to extract a error string code if one exists from
        /// the exception.
        /// </summary>
        /// <param name="ex">The exception to attempt to extract of.</param>
        /// <param name="exceptionCause">The extracted exception cause (null if unsuccessful).</param>
        /// <returns>True if the cause is extracted, otherwise false.</returns>
        public virtual bool TryGetExceptionCause(Exception ex, out string exceptionCause)
        {
            exceptionCause = null;
            return false;
        }
        public virtual IOfficeSystemClientlessAudiogramProvider ClientlessAudiogramProvider
        {
            get { return null; }
        }
    }
}
