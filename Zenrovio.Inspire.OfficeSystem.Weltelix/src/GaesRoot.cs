using System;
using System.Linq;
using System.Globalization;
using System.Text;
using System.Windows;
using Gaes.GaesHub.IGaesService;
using InspireStringEnums;
using Microsoft.Win32;
using Zenrovio.Framework;
using Zenrovio.Framework.Collections;
using Zenrovio.Framework.Logging;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.UserPreferences;
using Zenrovio.Inspire.OfficeSystem.Interfaces;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.OfficeSystem.Weltelix
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// GaesRoot class is a singleton root object that provides access to Gaes connection object and ActionMappings
    /// </summary>
    public class GaesRoot : OfficeSystemRoot
    {
        /// <summary>
        /// Native call used only by IsRemoteDesktop, which reads the two session metrics declared
        /// below.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern int GetSystemMetrics(int smIndex);

        /// <summary>
        /// Starts true in the constructor and is recomputed from the registry during
        /// Initialize(int, Guid). HandleModuleDisconnect reads it to decide whether to unregister
        /// and reconnect.
        /// </summary>
        private bool _gaesInstalled;

        /// <summary>
        /// Created lazily by Instance. The getter has no lock, so two threads reading Instance at
        /// the same time could each build a root.
        /// </summary>
        private static GaesRoot _instance = null;
        /// <summary>
        /// Written between the module name and the patient name in the title built by
        /// UpdateTitleBarWithPatientName.
        /// </summary>
        private static readonly string SMALL_WHITESPACE = "  ";    //for concatenation of Inspire's window title

        // Two spaces is a workaround for extra whitespace in window's title in the dialogbox titlebar in Gaes

        private static readonly string LARGE_WHITESPACE = "          ";
        private static readonly string OFFICE_SYSTEM_NAME = "GAES HUB";
        private static readonly string ROOT_DESCRIPTION = "Gaes Office System Root";
        private static readonly string ALREADY_INITIALIZED = "The Gaes Office System Root object has already been initialized.";
        private static readonly string NOT_INITIALIZED = "The Gaes Office System Root object has not been initialized properly.";
        private static readonly string ACTION = "action";
        private int _moduleID;
        private IModuleAPI _gaes;

        #region Gaes Application Execution Mode
        //http://msdn2.microsoft.com/en-us/library/ms724385.aspx
        private const int SM_REMOTESESSION = 0x1000;
        private const int SM_REMOTECONTROL = 0x2001;
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="GaesRoot"/> class.
        /// </summary>
        private GaesRoot()
        {
            // Assumed installed until Initialize(int, Guid) checks the registry. Until then,
            // HandleModuleDisconnect behaves as if the hub is present.
            _gaesInstalled = true;
            // Stays true until the hub path in Initialize(int, Guid) recomputes it. With no hub,
            // or after a failed start, it is never cleared.
            IsLaunchedAsStandalone = true;
            // The parameterless Initialize runs the base setup and creates the GaesLibrary
            // instance. It does not set IsInitialized; only Initialize(int, Guid) does that.
            Initialize();
        }

        /// <summary>
        /// Returns the singleton instance of this class
        /// </summary>
        [System.Reflection.Obfuscation(Exclude = true)]
        public static GaesRoot Instance
        {
            get
            {
                // Not thread-safe. The first caller builds the root, and the constructor in turn
                // runs Initialize().
                if (_instance == null)
                {
                    _instance = new GaesRoot();
                }
                return _instance;
            }
        }

        /// <summary>
        /// The Gaes object that allows access to the Gaes APIs.  Throws exception if the class has not been initialized yet.
        /// </summary>
        internal IModuleAPI Gaes
        {
            get
            {
                // IsInitialized is set early in Initialize(int, Guid) and cleared again if startup
                // throws. Inside that window this getter returns _gaes even while the wrapper is
                // still being chosen.
                if (!IsInitialized)
                {
                    throw new OfficeSystemException(NOT_INITIALIZED);
                }
                return _gaes;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is connected to gaes.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is connected to gaes; otherwise, <c>false</c>.
        /// </value>
        internal bool IsConnectedToGaes { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [patient has changed].
        /// </summary>
        /// <value> <c>true</c> if [patient has changed]; otherwise, <c>false</c>.
        /// </value>
        internal bool PatientHasChanged { get; set; }

        /// <summary>
        /// Gets or sets the UI observer.
        /// </summary>
        /// <value>
        /// The UI observer.
        /// </value>
        public IGaesObserver UIObserver { get; set; }

        #region Methods
        /// <summary>
        /// Initializes this instance.
        /// </summary>
        protected override void Initialize()
        {
            // Base setup must come before GaesLibrary exists, because later calls go through
            // GaesLibrary.Instance.
            base.Initialize();
            WeltelixLibrary.CreateInstance();
        }

        /// <summary>
        /// Initializes the specified initial settings.
        /// </summary>
        /// <param name="initialSettings">The initial settings.</param>
        /// <returns>
        /// True if successful, False otherwise
        /// </returns>
        public override bool Initialize(object[] initialSettings)
        {
            // Expects at least two elements: index 0 boxing an int module ID and index 1 boxing a
            // Guid. Any other shape throws a cast or index exception here.
            int moduleID = (int)initialSettings[0];
            Guid manufacturerGuid = (Guid)initialSettings[1];
            return this.Initialize(moduleID, manufacturerGuid);
        }
        public override bool OfficeSystemSupportsSwitchingClients
        {
            // A hub-launched session keeps one patient, so the base switching UI is turned off.
            get { return false; }
        }
        public override bool PromptForCurrentPatientIfNecessary()
        {
            // Gaes always has a patient for the life of Inspire
            return true;
        }

        /// <summary>
        /// Gets a value indicating whether this instance can save.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance can save; otherwise, <c>false</c>.
        /// </value>
        public override bool CanSave
        {
            get
            {
                // Saving needs a live hub registration. Standalone runs can never save.
                return IsConnectedToGaes;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance can retrieve an audiogram.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance can retrieve audiogram; otherwise, <c>false</c>.
        /// </value>
        public override bool CanRetrieveAudiogram
        {
            get
            {
                return this.IsConnectedToGaes;
            }
        }

        /// <summary>
        /// Gets a value indicating whether [supports audiogram report].
        /// </summary>
        /// <value> <c>true</c> if [supports audiogram report]; otherwise, <c>false</c>.       
        /// </value>
        public override bool SupportsAudiogramReport
        {
            get { return false; }
        }
        public override string ToString()
        {
            return ROOT_DESCRIPTION;
        }

        /// <summary>
        /// Gets the name of the office system.
        /// </summary>
        /// <value>The name of the office system.</value>
        public override string OfficeSystemName
        {
            get { return OFFICE_SYSTEM_NAME; }
        }

        /// <summary>
        /// Invokes the audiogram.
        /// </summary>
        public override bool InvokeAudiogram()
        {
            return false;
        }

        /// <summary>
        /// Invokes the Client.
        /// </summary>
        /// <param name="returnScreen">Screen to navigate to when returning from the client</param>
        public override void InvokeClient(InvokeClientReturnScreen returnScreen)
        {

        }

        /// <summary>
        /// Retrieves raw audiogram data from external system
        /// </summary>
        /// <returns></returns>
        public override OfficeSystemRawAudiogramData GetRawAudiogramData()
        {
            // Check to see if Inspire has the ability to retrieve an audiogram
            if (CanRetrieveAudiogram == true)
            {
                // The result is discarded, so this method always returns null whether or not the
                // call ran.
                WeltelixLibrary.Instance.GetRawAudiogram();
            }

            return null;
        }

        /// <summary>
        /// Initializes the specified module ID.
        /// </summary>
        /// <param name="moduleID">The module ID.</param>
        /// <param name="manufacturerGuid">The manufacturer GUID.</param>
        /// <returns>
        /// True if successful, False otherwise
        /// </returns>
        /// <exception cref="OfficeSystemException">The Gaes Office System Root object has already been initialized.</exception>
        private bool Initialize(int moduleID, Guid manufacturerGuid)
        {
            // Declared outside the try so the launch action can be disposed after the try
            // completes normally.
            IAction action = null;
            IOfficeSystemItem officeSystemItem = null;

            // Initialization is one-shot. A second call throws instead of registering with the hub
            // twice.
            if (IsInitialized)
            {
                throw new OfficeSystemException(ALREADY_INITIALIZED);
            }

            UserPreferencesManager.OfficeSystemSupportsDifferentPreferencesPerManufacturer = true;
            // Set before any dialog or hub call so that the Gaes getter works during startup. The
            // catch block below resets it on failure.
            SetInitialized(true);
            // Probes the registry afresh, replacing the optimistic value set in the constructor.
            _gaesInstalled = IsGaesInstalled();

            if (!_gaesInstalled)
            {
                // Without a hub, Cancel aborts startup with false. OK continues in standalone mode
                // with the null wrapper.
                if (UIObserver.ShowUIMessageBox(UITranslator.GetString(InspireStringKeys.InspireStringKeys_StandaloneModuleWarning),
                    UITranslator.GetString(InspireStringKeys.InspireStringKeys_StandaloneModuleWarningTitle), ButtonTypes.OkCancel, IconTypes.Warning) == false)
                {
                    return false;
                }

                GetNewModuleAPIWrapper();
            }

            try
            {
                // Create API object
                // If launched as standalone, prompt user to run as standalone or through Gaes.
                if (this._gaesInstalled)
                {
                    // Builds the real wrapper here, because the registry check just reported the
                    // hub as present.
                    GetNewModuleAPIWrapper();
                    _moduleID = moduleID;
                    // This initial value is overwritten in both branches below. It only matters if
                    // the standalone prompt is accepted.
                    IsConnectedToGaes = !IsLaunchedAsStandalone;

                    //We have until GAES times out connection
                    if (!IsLaunchedAsStandalone)
                    {
                        // Cleared first so the flag stays false if RegisterApplicationIntoGaesHub
                        // throws.
                        IsConnectedToGaes = false;
                        IsConnectedToGaes = _gaes.RegisterApplicationIntoGaesHub();
                    }
                    else if (UIObserver.ShowUIMessageBox(UITranslator.GetString(InspireStringKeys.InspireStringKeys_CanceledLaunchedStandaloneWarning),
                                               UITranslator.GetString(InspireStringKeys.InspireStringKeys_CanceledLaunchedStandaloneWarningTitle), ButtonTypes.OkCancel, IconTypes.Warning) == false)
                    {
                        return false;
                    }

                    // Whether using GAES or stand-alone, set session information if valid
                    if (_gaes.CurrentSession.IsSet())
                    {
                        if (_gaes.CurrentSession.CreationDate == DateTime.MinValue)
                        {
                            SetCurrentSessionDate(DateTime.Now);
                        }
                        else
                        {
                            SetCurrentSessionDate(_gaes.CurrentSession.CreationDate);
                        }
                    }

                    // Derived from the registration result, so a failed registration leaves
                    // Inspire in standalone mode.
                    IsLaunchedAsStandalone = !IsConnectedToGaes;
                }

                // A fixed module ID is used here, not the moduleID parameter.
                ManufacturerInfos.Instance.SetInspireManufacturerInfoByModuleID(589836);

                // Get User
                IOfficeSystemUser user = new GaesUser();
                SetCurrentUser(user);

                // Resource localization is raised after the user is set but before client data is
                // fetched.
                OnBeginResourceLocalization(EventArgs.Empty);
                
                // Must run before the title update, because UpdateTitleBarWithPatientName reads
                // CurrentClient.
                SetCurrentClient();
                UpdateTitleBarWithPatientName();

                // This is done here because of code in Window1 that listens for a NavigatPath event.
                if (IsConnectedToGaes)
                {
                    // Version, launch item and order are needed only when registered. Standalone
                    // runs skip all of them.
                    SetVersion(WeltelixLibrary.Instance.GetGAESHUBVersion());

                    // Get startup Action
                    action = _gaes.GetLaunchAction();
                    if (action != null)
                    {
                        try
                        {
                            // Get a Gaes item
                            officeSystemItem = WeltelixLibrary.DeserializeItem(ActionWrapper.Wrap(action));
                            // Set before the order search, so the starting item stays assigned
                            // even if the search throws.
                            SetStartingItem(officeSystemItem);

                            // Search for the Order
                            IOfficeSystemBaseItem parent = officeSystemItem;
                            // Walks up the Parent chain to the nearest InterventionOrder ancestor,
                            // the item itself included. It stops at the first match or at the
                            // root.
                            while (parent != null)
                            {
                                if (parent.SpecificType == OfficeSystemType.Order)
                                {
                                    if (parent.NeedsFetch)
                                    {
                                        // The order may be an unloaded stub; it is fetched before
                                        // it becomes current.
                                        parent.Fetch();
                                    }
                                    SetCurrentOrder((IOfficeSystemOrder)parent);
                                    break;
                                }
                                parent = parent.Parent;
                            }
                        }
                        catch (Exception err)
                        {
                            // A failed deserialize or fetch is logged only. Startup continues, and
                            // an order is created below.
                            BasicLogManager.GetLogger(GetType()).Error("Gaes 4: Error setting startup item", err);
                        }
                    }

                    // Create an Order
                    if (CurrentOrder == null)
                    {
                        // A connected session always ends up with a current order, whether found
                        // in the launch action or newly created.
                        SetCurrentOrder(CreateOrder());
                    }
                }
            }
            catch (Exception)
            {
                // Exception means the Inspire has been launched as standalone
                SetInitialized(false);
                // Any failure undoes SetInitialized(true), so a later Initialize call is not
                // rejected as already initialized. The exception is rethrown to the caller.
                throw;
            }

            if (action != null)
            {
                // Disposed only on the success path. When the try throws, the launch action is not
                // disposed here.
                action.Dispose();
            }

            return true;
        }

        /// <summary>
        /// Show the patient browser
        /// </summary>
        /// <returns>True if successful, False otherwise</returns>
        internal bool ShowPatientBrowser()
        {
            // Gaes functionality does not include the ability to show the patient browser.
            // Therefore, we do nothing here.
            return false;
        }

        /// <summary>
        /// Uses the title bar with patient name.
        /// </summary>
        internal void UpdateTitleBarWithPatientName()
        {
            string patientName = string.Empty;

            // With no client or no last name the title becomes empty, which clears any earlier
            // patient name.
            if (Instance.CurrentClient != null && string.IsNullOrEmpty(Instance.CurrentClient.LastName) == false)
            {
                // Worked layout: ten spaces, the module text, two spaces, then "Last, First".
                patientName = LARGE_WHITESPACE + UITranslator.GetString(InspireStringKeys.InspireStringKeys_InspireModule) + SMALL_WHITESPACE +
                    Instance.CurrentClient.LastName + ", " + Instance.CurrentClient.FirstName;
            }

            UIObserver.SetTitle(patientName);
        }

        /// <summary>
        /// Shuts Down this instance from Gaes.
        /// </summary>
        public override void Shutdown()
        {
            // Unregisters only while connected. A standalone run never calls UnRegister on
            // shutdown.
            if (_gaes != null && IsConnectedToGaes)
            {
                BasicLogManager.GetLogger(GetType()).Info("Gaes Shutdown: Inspire requesting disconnection from Gaes...");

                DisconnectFromGaes();

                BasicLogManager.GetLogger(GetType()).Info("Gaes Shutdown: Disconnected.");
            }
        }

        #region Gaes Application Execution Mode

        /// <summary>
        /// Determines whether gaes is installed.
        /// </summary>
        /// <returns>
        /// True if gaes is installed, False otherwise
        /// </returns>
        public static bool IsGaesInstalled()
        {
            // This key is created upon installation of Gaes, thus eliminating the need to check the OS version.
            // The 'Installed' DWORD value of the 'HKEY_LOCAL_MACHINE\SOFTWARE\Gaes\GaesHub' registry entry is tested
            // before attempting to register with GaesHub.

            object gremlinValueX86 = WeltelixLibrary.Get32BitRegistryValue(RegistryHive.LocalMachine, "SOFTWARE\\GAES\\GAESHUB", "Installed");
            // Both registry views are read, so the hub is found regardless of which registry view
            // it was installed under.
            object gremlinValueX64 = WeltelixLibrary.Get64BitRegistryValue(RegistryHive.LocalMachine, "SOFTWARE\\GAES\\GAESHUB", "Installed");

            // The cast to int throws if the value exists but is not a DWORD. Only exactly 1 counts
            // as installed.
            bool installedViaRegX86 = ((gremlinValueX86 != null) && ((int)gremlinValueX86 == 1));
            bool installedViaRegX64 = ((gremlinValueX64 != null) && ((int)gremlinValueX64 == 1));

            if (installedViaRegX86 || installedViaRegX64)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Determines whether [is remote desktop].
        /// </summary>
        /// <returns> True if [is remote desktop] [or Terminal Services]; otherwise, false.</returns>
        private static bool IsRemoteDesktop()
        {
            // GetSystemMetrics returns zero when the queried condition is absent; any nonzero
            // result counts as remote.
            if (GetSystemMetrics(SM_REMOTESESSION) != 0)
            {
                // Remote desktop session, windows over Terminal Services
                return true;
            }

            if (GetSystemMetrics(SM_REMOTECONTROL) != 0)
            {
                // Remote control session for remote desktop user
                return true;
            }

            // Neither, so we are local user session
            return false;
        }

        /// <summary>
        /// Handles module disconnect by:
        /// 1) disconnecting, closing session, saving data etc 
        /// 2) reregistering with Gaes which launches changing patient or demographics dialog
        /// </summary>
        private void DisconnectFromGaes()
        {
            if (_gaes != null)
            {
                // Safe to call with either wrapper; on the null wrapper UnRegister is a no-op.
                _gaes.UnRegister();
            }
            // Cleared even if UnRegister has no effect, so CanSave and CanRetrieveAudiogram report
            // false afterwards.
            IsConnectedToGaes = false;
        }

        /// <summary>
        /// Connects to office system.
        /// </summary>
        public override bool ConnectToOfficeSystem()
        {
            // Reports a connection only when both a registration and a current client exist.
            if (IsConnectedToGaes == true && HasCurrentClient == true)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Connect Inspire to Gaes
        /// </summary>
        /// <param name="showErrorPromptOnCancel">if set to <c>true</c> [show error prompt on cancel].</param>
        /// <param name="showPreferencesWarningOnConnect">if set to <c>true</c> [show preferences warning on connect].</param>
        /// <returns> True if connection successful, False otherwise</returns>
        private bool ConnectToGaes(bool showErrorPromptOnCancel, bool showPreferencesWarningOnConnect)
        {
            try
            {
                // If already connected to Gaes just return true
                if (IsConnectedToGaes == true)
                {
                    // Re-registration is skipped while a connection is already flagged, even if
                    // that connection is stale.
                    return true;
                }
                UIObserver.SetCursor(CursorType.Busy);
                // The boolean result decides the connection; a refused registration returns false.
                IsConnectedToGaes = _gaes.RegisterApplicationIntoGaesHub();
                if (!IsConnectedToGaes)
                {
                    return false;
                }
                ConnectionOccured = true;
            }
            catch (InvalidOperationException err)
            {
                // InvalidOperationException always shows an error and returns false, with no
                // option to continue standalone.
                BasicLogManager.GetLogger(GetType()).Error(string.Format(CultureInfo.InvariantCulture, "Error connecting to Gaes, exception={0}", err));
                BasicLogManager.GetLogger(GetType()).Error(string.Format(CultureInfo.InvariantCulture, "_moduleID={0}", _moduleID));
                IsConnectedToGaes = false;
                UIObserver.ShowUIMessageBox(UITranslator.GetString(InspireStringKeys.InspireStringKeys_GaesRegistrationError),
                                            UITranslator.GetString(InspireStringKeys.InspireStringKeys_GaesRegistrationErrorTitle),
                                            ButtonTypes.Ok, IconTypes.Error);
                return false;
            }
            catch (Exception err)
            {
                BasicLogManager.GetLogger(GetType()).Error(string.Format(CultureInfo.InvariantCulture, "Error connecting to Gaes, exception={0}", err));
                IsConnectedToGaes = false;
                // Other exceptions return false only when the caller asked for the prompt and the
                // user cancels. Otherwise the method returns true while still disconnected.
                if (showErrorPromptOnCancel == true &&
                        UIObserver.ShowUIMessageBox(UITranslator.GetString(InspireStringKeys.InspireStringKeys_CanceledLaunchedStandaloneWarning),
                                                    UITranslator.GetString(InspireStringKeys.InspireStringKeys_CanceledLaunchedStandaloneWarningTitle),
                                                    ButtonTypes.OkCancel, IconTypes.Warning) == false)
                {
                    return false;
                }
            }
            finally
            {
                // Restored on every path, including the early returns.
                UIObserver.RestoreCursor(CursorType.Busy);
            }

            return true;
        }

        /// <summary>
        /// Registers Inspire with Gaes as an Add-On.
        /// </summary>
        /// <param name="info">The info.</param>
        /// <param name="requireArtwork">if set to <c>true</c> [require artwork].</param>
        /// <param name="uninstallPrevious">if set to <c>true</c> [uninstall previous].</param>
        /// <returns></returns>
        public bool RegisterWithGaes(IManufacturerInfo info, bool requireArtwork, bool uninstallPrevious)
        {
            // Forwards currentlyInstalling as false. In the overload, requireArtwork and
            // currentlyInstalling are not used.
            return this.RegisterWithGaes(info, requireArtwork, false, uninstallPrevious);
        }

        /// <summary>
        /// Registers with GaesHub as an Add-On.
        /// </summary>
        /// <param name="info">The info<see cref="IManufacturerInfo"/></param>
        /// <param name="requireArtwork">The requireArtwork<see cref="bool"/></param>
        /// <param name="currentlyInstalling">The currentlyInstalling<see cref="bool"/></param>
        /// <param name="uninstallPrevious">The uninstallPrevious<see cref="bool"/></param>
        /// <returns>The <see cref="bool"/></returns>
        public bool RegisterWithGaes(IManufacturerInfo info, bool requireArtwork, bool currentlyInstalling, bool uninstallPrevious)
        {
            if (this._gaes == null)
            {
                // Allows registration before Initialize has run, for example during installation.
                this.GetNewModuleAPIWrapper();
            }

            if (uninstallPrevious)
            {
                // Removes any earlier registration first, so registering twice does not leave
                // duplicate entries.
                this.Unregister(info);
            }

            // HACK: Gaes does not currently have an option to not require artwork
            this.IsConnectedToGaes = this._gaes.RegisterApplicationIntoSystem();
            return this.IsConnectedToGaes;
        }

        /// <summary>
        /// Unregisters Inspire from Gaes
        /// </summary>
        /// <param name="info">ManufacturerInfo object which contains client's Gaes AddonID</param>
        public void Unregister(IManufacturerInfo info)
        {
            if (this._gaes == null)
            {
                // Creates a wrapper on demand, so Unregister works before initialization.
                this.GetNewModuleAPIWrapper();
            }

            this._gaes.UnRegister();
        }
        #endregion
        #endregion
        #region Events
        /// <summary>
        /// The Gaes notification handler
        /// </summary>
        internal delegate void GaesNotificationEventHandler(object sender, GaesNotificationType? e);

        /// <summary>
        /// Called when [action update event].
        /// </summary>
        internal event GaesNotificationEventHandler ActionUpdated;

        #endregion
        #region Event Publishers
        /// <summary>
        /// Called when [event publisher_ notify].
        /// </summary>
        /// <param name="notification">The notification.</param>
        internal void OnEventPublisher_Notify(GaesNotificationType notification)
        {

            // Expected to be called once per hub notification. Some branches show modal dialogs or
            // sleep, so the call blocks until they finish.
            switch (notification)
            {
                case GaesNotificationType.ActionRemoved:
                case GaesNotificationType.ActionsAdded:
                case GaesNotificationType.ActionRestored:
                case GaesNotificationType.ActionAdded:
                case GaesNotificationType.ActionUpdated:
                    // The action-related notifications are only forwarded to subscribers; the root
                    // keeps no state for them.
                    if (ActionUpdated != null) { ActionUpdated(this, notification); }
                    break;
                case GaesNotificationType.ModuleDisconnect:
                    // PatientHasChanged is not set by this branch; if it is still false,
                    // HandleModuleDisconnect only disconnects and does not reconnect.
                    HandleModuleDisconnect();
                    break;
                case GaesNotificationType.MustDisconnect:
                    BasicLogManager.GetLogger(GetType()).Error(string.Format(CultureInfo.InvariantCulture, "Gaes MustDisconnect event"));
                    string message = UITranslator.GetString(InspireStringKeys.InspireStringKeys_GaesDisconnectedMessage); //"You have been disconnected from Gaes due to the relocation or deletion of a patient";
                    string caption = UITranslator.GetString(InspireStringKeys.InspireStringKeys_GaesRegistrationErrorTitle); //"Could not connect to Gaes";
                    UIObserver.ShowUIMessageBox(message, caption, ButtonTypes.Ok, IconTypes.Error);
                    // The hub has already dropped this module, so after the message the
                    // application is closed instead of reconnected.
                    UIObserver.InvokeShutdown();
                    break;
                case GaesNotificationType.PatientChanged:
                    bool doProceed = true;

                    // The save prompt is shown only past the welcome screen. Declining it ignores
                    // the patient change entirely.
                    if (UIObserver.IsSessionActive()) //If they are in a anyscreen after the welcome screen
                    {
                        doProceed = UIObserver.ShowSaveDialog(UITranslator.GetString(InspireStringKeys.InspireStringKeys_PatientChangedPrompt));
                    }

                    if (doProceed == false)
                    {
                        break;
                    }

                    if (ActionUpdated != null) { ActionUpdated(this, notification); }

                    // Captured before the client is replaced, so the changed event fires only on a
                    // switch and not on the first patient load.
                    bool previouslyCurrentClient = HasCurrentClient;
                    GaesClient.Instance.SyncWithGaes = true;
                    SetCurrentClient(GaesClient.Instance);
                    GaesClient.Instance.Fetch();

                    UpdateTitleBarWithPatientName();

                    if (previouslyCurrentClient == true)
                    {
                        RaisePatientChangedEvent();
                    }

                    // Must be set before HandleModuleDisconnect, which reconnects and reloads the
                    // patient only when this flag is true.
                    PatientHasChanged = true;
                    HandleModuleDisconnect();
                    break;
                case GaesNotificationType.PatientUpdated:
                    // Blocks the notifying thread for 250 ms before the patient is re-read.
                    System.Threading.Thread.Sleep(250); // Need to pause during save
                    if (ActionUpdated != null) { ActionUpdated(this, notification); }

                    GaesClient.Instance.SyncWithGaes = true;
                    // Here Fetch runs before the client is assigned, the reverse of the
                    // PatientChanged branch.
                    GaesClient.Instance.Fetch();
                    SetCurrentClient(GaesClient.Instance);
                    UpdateTitleBarWithPatientName();
                    break;
                case GaesNotificationType.SafeToClose:
                    // SafeToClose swallows any exception from the closing handlers, so this log
                    // line is always written.
                    SafeToClose();
                    BasicLogManager.GetLogger(GetType()).Info("Received SafeToClose event from Gaes");
                    break;
                case GaesNotificationType.SessionAdded:
                case GaesNotificationType.SessionRemoved:
                    if (ActionUpdated != null) { ActionUpdated(this, notification); }
                    // Whether using GAES or stand-alone, set session information if valid
                    if (_gaes.CurrentSession.IsSet())
                    {
                        // Same session-date rule as at startup: DateTime.MinValue means unset, so
                        // the current time is used.
                        if (_gaes.CurrentSession.CreationDate == DateTime.MinValue)
                        {
                            SetCurrentSessionDate(DateTime.Now);
                        }
                        else
                        {
                            SetCurrentSessionDate(_gaes.CurrentSession.CreationDate);
                        }
                    }
                    break;
                //Not currently handled
                case GaesNotificationType.UserChanged:
                case GaesNotificationType.UserUpdated:
                case GaesNotificationType.ActionPurged:
                case GaesNotificationType.LanguageChanged:
                case GaesNotificationType.None:
                case GaesNotificationType.RegionChanged:
                case GaesNotificationType.StatusUpdateAdded:
                case GaesNotificationType.StatusUpdateUpdated:
                    break;
                default:
                    break;
            }
        }

        private void HandleModuleDisconnect()
        {
            if (this._gaesInstalled)
            {
                DisconnectFromGaes();

                // Prompt for patient information
                // Gaes will launch a patient browser if patient is not in Gaes db
                if (PatientHasChanged)
                {
                    // A fresh wrapper is needed because DisconnectFromGaes has just unregistered
                    // the old one.
                    GetNewModuleAPIWrapper();
                    // Neither prompt is shown; on failure the method returns with Inspire
                    // disconnected and the old client still in place.
                    if (!ConnectToGaes(false, false))
                    {
                        return;
                    }

                    bool previouslyCurrentClient = HasCurrentClient;

                    GaesClient.Instance.SyncWithGaes = true;
                    GaesClient.Instance.Fetch();
                    SetCurrentClient(GaesClient.Instance);
                    // A null notification tells subscribers that everything must reload, not one
                    // action type.
                    if (ActionUpdated != null) { ActionUpdated(this, null); }
                    UpdateTitleBarWithPatientName();
                    // Returns to the welcome screen with a save prompt, because the patient data
                    // underneath has been replaced.
                    UIObserver.NavigateToWelcome(true);

                    // Whether using GAES or stand-alone, set session information if valid
                    if (_gaes.CurrentSession.IsSet())
                    {
                        if (_gaes.CurrentSession.CreationDate == DateTime.MinValue)
                        {
                            SetCurrentSessionDate(DateTime.Now);
                        }
                        else
                        {
                            SetCurrentSessionDate(_gaes.CurrentSession.CreationDate);
                        }
                    }

                    if (previouslyCurrentClient == true)
                    {
                        RaisePatientChangedEvent();
                    }
                }
            }
        }
        /// <summary>
        /// // Ask the OS to close so the OS can in turn call a Shutdown and clean up itself
        /// </summary>
        private void SafeToClose()
        {
            // Neither flag is set. The closing handlers decide what to do, and any exception they
            // throw is swallowed.
            OfficeSystemClosingEventArgs args = new OfficeSystemClosingEventArgs(false, false);
            try
            {
                OnClosing(args);
            }
            catch (Exception)
            {
                BasicLogManager.GetLogger(GetType()).SwallowedExceptionDebug(1);
            }
        }
        /// <summary>
        /// Generic way to get manufacturer info regardless of Office System
        /// </summary>
        /// <param name="action">Action item that contains manufacturer Id (applicationId or moduleId)</param>
        /// <returns>Manufacturer Info object</returns>
        /// <exception cref="System.ArgumentNullException"></exception>
        internal static IManufacturerInfo GetManufacturerInfo(IAction action)
        {
            // An unset action throws ArgumentNullException naming the parameter "action". A null
            // reference throws NullReferenceException before that check.
            if (!action.IsSet())
            {
                throw new System.ArgumentNullException(ACTION);
            }

            try
            {
                // A failed lookup is swallowed, and the method falls back to an empty
                // ManufacturerInfo instead of throwing.
                return ManufacturerInfos.Instance.GetByModuleID(action.ApplicationId);
            }
            catch (Exception)
            {
                BasicLogManager.GetLogger(typeof(ManufacturerInfo)).SwallowedExceptionDebug(1);
            }

            return new ManufacturerInfo();
        }

        #endregion
        #region Client Setup
        /// <summary>
        /// Sets the current client.
        /// </summary>
        private void SetCurrentClient()
        {
            IOfficeSystemClient client = null;

            // The result is discarded and every exception is ignored; this block only touches
            // CurrentPatient.
            if (IsConnectedToGaes && IsLaunchedAsStandalone)
            {
                try
                {
                    IPatient current = Instance.Gaes.CurrentPatient;
                }
                catch
                {
                    ;
                }
            }

            try
            {
                // The client syncs from the hub only when connected. Otherwise Fetch works without
                // the hub.
                GaesClient.Instance.SyncWithGaes = IsConnectedToGaes;
                GaesClient.Instance.Fetch();
                client = GaesClient.Instance;
            }
            catch (Exception)
            {
                BasicLogManager.GetLogger(GetType()).SwallowedExceptionDebug(1);
                // A failed fetch leaves no current client instead of a partly loaded one.
                client = null;
            }

            SetCurrentClient(client);
        }
        #endregion
        #region ClientlessAudiogram
        /// <summary>
        /// Gets a value indicating whether gaes clientless audiogram is supported.  This will disable the PatientGallery and Audio Port from an Uninstalled Gaes instance.
        /// </summary>
        /// <value>
        /// <c>true</c> if [supports clientless audiogram provider]; otherwise, <c>false</c>.
        /// </value>
        private bool SupportsClientlessAudiogramProvider
        {
            get
            {
                // Reads the registry on each call. A clientless audiogram provider exists only
                // when the hub is absent.
                return !IsGaesInstalled();
            }
        }

        /// <summary>
        /// Gets the clientless audiogram provider.
        /// </summary>
        /// <value>The clientless audiogram provider.</value>
        public override IOfficeSystemClientlessAudiogramProvider ClientlessAudiogramProvider
        {
            get
            {
                if (SupportsClientlessAudiogramProvider == true)
                {
                    // Created lazily and kept for the life of the root. The same instance is
                    // returned on every later call.
                    if (_clientlessAudiogramProvider == null)
                    {
                        _clientlessAudiogramProvider = new NullOfficeSystemClientlessAudiogramProvider();
                    }
                    return _clientlessAudiogramProvider;
                }
                return null;
            }
        }

        #endregion

        /// <summary>
        /// Returns new ModuleAPIWrapper depending on if Gaes is installed
        /// </summary>
        private void GetNewModuleAPIWrapper()
        {
            // Picks the wrapper from the registry at call time, not from _gaesInstalled, so the
            // two can disagree.
            if (IsGaesInstalled())
            {
                _gaes = new GaesModuleAPIWrapper();
            }
            else
            {
                _gaes = new NullModuleAPIWrapper();
            }
        }

        private IOfficeSystemClientlessAudiogramProvider _clientlessAudiogramProvider;
    }

    /// <summary>
    /// Gaes user class
    /// </summary>
    internal class GaesUser : OfficeSystemUser
    {
        #region Methods
        /// <summary>
        /// Initializes a new instance of the <see cref="GaesUser"/> class.
        /// </summary>
        public GaesUser()
        {
            // A user is ready to use as soon as it is constructed; initialize must come before
            // Fetch.
            Initialize();
            Fetch();
        }

        /// <summary>
        /// Implementation of initializing the object
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
        }
        #endregion
    }
} // namespace
