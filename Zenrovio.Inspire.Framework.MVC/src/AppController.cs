using InspireStringEnums;
using log4net;
using Zenrovio.Framework.Logging;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Cloud.Data;
using Zenrovio.Inspire.Cloud;
using Zenrovio.Inspire.Cloud.Remoting;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using Zenrovio.Inspire.Framework.Communications;
using Zenrovio.Inspire.Framework.Communications.CatalogOverride;
using Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC.Controllers;
using Zenrovio.Inspire.Framework.MVC.ModelHelpers;
using Zenrovio.Inspire.Framework.Remoting;
using Zenrovio.Inspire.Framework.UserPreferences;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using Zenrovio.Inspire.OfficeSystem;
using Zenrovio.nFusionUpdater;
using Zenrovio.Shared.Controls.WPF;
using Zenrovio.Translation;
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DialogResult = System.Windows.Forms.DialogResult;
using System.Windows.Input;
using CursorType = Zenrovio.Shared.Controls.WPF.CursorType;




namespace Zenrovio.Inspire.Framework.MVC
{
    /// <summary>
    /// This class is the central control for all presentation
    /// </summary>
    // ReSharper disable InconsistentNaming
    public abstract class AppController : NavigationController, IAppController
    // ReSharper restore InconsistentNaming
    {
        private readonly IBeginInvoke _BeginInvoke;

        public Side SideWithInvalidWirelessAddress { get; set; } = Side.None;

        private CommunicationsController _CommunicationsController;
        private readonly IViewFactory _ViewFactory;
        private TeleHearController _teleHearController;
        private WelcomeController _welcomeController;
        private SessionControllerBase _sessionController;
        private bool _exiting;
        private bool _inspireIsInFullMode = true;
        private CounselingToolsController _counselingToolsController;
        private IOfficeSystemItem _previousRetrievedSessionFitting;
        private ProductServicesController _productServicesController;

        /// <summary>
        /// Flag tracks if AudioLink warning has been shown.
        /// This is a member of the app controller instance because the app controller
        /// survives NavigateToWelcome which is called when ending a session; so when you
        /// retrieve another session it is persisted. Since FittingController is NOT a
        /// member of the AppController instance it cannot be used to track that it has been shown.
        /// </summary>
        public bool ValidDatesWarningShown { get; set; }

        #region Construction/Zen Wizardry


        protected AppController(IBeginInvoke beginInvoke, IViewFactory viewFactory)
        {
            _BeginInvoke = beginInvoke;
            _ViewFactory = viewFactory;                  

            OfficeSystemTypeResolver.ResolveTypeMappings();

            SetExternalConfigurations();                      

       }
        /// <summary>
        /// This method is used add all of the external config settings
        /// from the external Inspire.config and InspireAutomation.config.
        /// Note: the addition order is important in that the order in added is the order the
        /// external config settings pertinent to over riding will live in.
        /// </summary>
       private void SetExternalConfigurations()
        {
            //Automation config file must be higher in the list so its 
            //settings override any settings in the Inspire.config file

            //InspireAutomation.config file in user space
            SDKAppSettings.AddExternalSettingFile(
               System.IO.Path.Combine(
                   Environment.GetFolderPath(Environment.SpecialFolder.Personal),
                   "InspireAutomation.config"));

            //Inspire.config file in user space
            string inspireConfigFilePath = System.IO.Path.Combine(
                  Environment.GetFolderPath(Environment.SpecialFolder.Personal),
                  "Inspire.config");
            if (File.Exists(inspireConfigFilePath))
            {
                SDKAppSettings.AddExternalSettingFile(inspireConfigFilePath);
            }
            else
            {
                //look in the default install location for a Inspire.config file.
                SDKAppSettings.AddExternalSettingFile(
                  Path.Combine(
                      System.Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                      "Zenrovio Laboratories\\InspireOS\\Inspire.config"));
            
            }

            //InspireCustomer.config file in user space
            SDKAppSettings.AddExternalSettingFile(
                 System.IO.Path.Combine(
                     Environment.GetFolderPath(Environment.SpecialFolder.Personal),
                     "InspireCustomer.config"));


        }
        #endregion Construction/Zen Wizardry
        #region Properties (BeginInvoke)

        public IBeginInvoke BeginInvoke
        {
            get { return _BeginInvoke; }
        }
        #endregion

        #region Properties (InspireMode)

        public bool InspireIsInFullMode
        {
            get { return _inspireIsInFullMode; }
        }

        public bool IsCloudStandAloneApplicationInstalled
        {
            get
            {
                return File.Exists(Path.Combine(AppSettings.ConfigPath, "Zenrovio.Inspire.Cloud.SystemTray.exe"));
            }
        }

        #endregion

        #region Properties (Communications Controller)
        public CommunicationsController CommunicationsController
        {
            get { return _CommunicationsController; }
        }
        #endregion
        #region Initialization and Setup

        /// <summary>
        /// Perform inspire initialization steps that can occur out of the box.
        /// Steps involve preparing the office system and reading user preferences for target audience.
        /// This function should be called once per application execution prior to any sessions starting. It 
        /// will return false if the root fails to initialize. 
        /// </summary>
        /// <param name="root"> the office system root created by inspire</param>
        /// <param name="initializationArgs">The arguments passed to the OS root initialization</param>
        /// <returns></returns>
        public bool InitializeOfficeSystemAndUserPreferences(IOfficeSystemRoot root, object[] initializationArgs)
        {
            #region Install Event Handlers

            // The office system asks the application to close. ShutDown sets IsSafeToClose on the
            // event args to tell it whether closing may go ahead.
            root.Closing += (sender, args) =>
            {
                Logger.LogInfoEntry("Received Closing event from the office system");
                ShutDown(args);
            };
    
            root.BeginResourceLocalization += (c, e) =>
            {
                // Resolve the target audience via DI, defaulting as necessary if there is no user preference

                UserPreferencesManager.TargetAudiencePreferenceMissing += UserPreferenceManager_TargetAudiencePreferenceMissing;
                var up = new GeneralTabUserPreferencesFacade();
                UserPreferencesManager.TargetAudiencePreferenceMissing -= UserPreferenceManager_TargetAudiencePreferenceMissing;

                string targetAudience = up.TargetAudience;
                string locale = up.Locale;
                string country = up.Country;

                // Set up InspireModel for the target audience
                TranslationManager.SetContext(targetAudience, locale);

                SkinResources.LoadSkin(ThemeDataManager.Instance.ThemeBaseName);

                up.UpdateInspirePropertyStore();

                // log version numbers that will be logged with the INSPIRE logs.
                VersionNumberProvider v = new VersionNumberProvider();

                // Builds the catalog list for the target audience before any manufacturer
                // filtering is added. The loops below read CatalogService.Default.CatalogList.
                int iCatalogId1 = UserPreferencesManagerProxy.TargetAudienceLocalePrefs.GetCatalogID(targetAudience);
                CatalogService.Default.CreateCatalogList(iCatalogId1);

                // Only non-Inspire catalogs add manufacturer names for filtering sessions.
                foreach (ICatalogDef idc in CatalogService.Default.CatalogList)
                {
                    if (!idc.IsInspireCatalogID)
                    {
                        foreach (var manufacturerKvp in LocaleSettingConfig.Default.GetManufacturerNameByCatalogID(idc.CatalogID))
                        {
                            Zenrovio.Inspire.OfficeSystem.ManufacturerInfos.Instance.AddAdditionalManufacturerInfoForFilteringSessions(manufacturerKvp);
                        }
                    }
                }

                // The additional manufacturer names below depend on the Inspire manufacturer, and
                // two of them also on the target audience or the country.
                if (Zenrovio.Inspire.OfficeSystem.ManufacturerInfos.Instance.InspireManufacturerInfo.Manufacturer == Zenrovio.Inspire.OfficeSystem.Manufacturer.Audiosonics)
                {
                    if (targetAudience == "VA")
                    {
                        Zenrovio.Inspire.OfficeSystem.ManufacturerInfos.Instance.AddAdditionalManufacturerInfoForFilteringSessions("SyleDor");
                    }
                }
                if (Zenrovio.Inspire.OfficeSystem.ManufacturerInfos.Instance.InspireManufacturerInfo.Manufacturer == Zenrovio.Inspire.OfficeSystem.Manufacturer.Audiosonics
                    ||
                  Zenrovio.Inspire.OfficeSystem.ManufacturerInfos.Instance.InspireManufacturerInfo.Manufacturer == Zenrovio.Inspire.OfficeSystem.Manufacturer.Siemens
                    ||
                  Zenrovio.Inspire.OfficeSystem.ManufacturerInfos.Instance.InspireManufacturerInfo.Manufacturer == Zenrovio.Inspire.OfficeSystem.Manufacturer.Zounds
                    ||
                  Zenrovio.Inspire.OfficeSystem.ManufacturerInfos.Instance.InspireManufacturerInfo.Manufacturer == Zenrovio.Inspire.OfficeSystem.Manufacturer.Etymotic
                    ||
                  Zenrovio.Inspire.OfficeSystem.ManufacturerInfos.Instance.InspireManufacturerInfo.Manufacturer == Zenrovio.Inspire.OfficeSystem.Manufacturer.Resoundlinx)
                {

                    Zenrovio.Inspire.OfficeSystem.ManufacturerInfos.Instance.AddAdditionalManufacturerInfoForFilteringSessions("AudioSync General");

                }
                if (Zenrovio.Inspire.OfficeSystem.ManufacturerInfos.Instance.InspireManufacturerInfo.Manufacturer == Zenrovio.Inspire.OfficeSystem.Manufacturer.Audiosonics
                ||
              Zenrovio.Inspire.OfficeSystem.ManufacturerInfos.Instance.InspireManufacturerInfo.Manufacturer == Zenrovio.Inspire.OfficeSystem.Manufacturer.Siemens
                ||
              Zenrovio.Inspire.OfficeSystem.ManufacturerInfos.Instance.InspireManufacturerInfo.Manufacturer == Zenrovio.Inspire.OfficeSystem.Manufacturer.Zounds
                ||
              Zenrovio.Inspire.OfficeSystem.ManufacturerInfos.Instance.InspireManufacturerInfo.Manufacturer == Zenrovio.Inspire.OfficeSystem.Manufacturer.Etymotic)
                {
                    if (country == "USA")
                    {
                        Zenrovio.Inspire.OfficeSystem.ManufacturerInfos.Instance.AddAdditionalManufacturerInfoForFilteringSessions("NuEar");
                    }
                }
                Logger.LogInfoEntry(string.Format("Target Audience: {0}", targetAudience));
                Logger.LogInfoEntry(string.Format("Locale: {0}", locale));
                Logger.LogInfoEntry(string.Format("==============================================================={0}", Environment.NewLine));

                Logger.LogInfoEntry(v.GenerateSmallVersionNumberReport());

                Logger.LogInfoEntry(string.Format("==============================================================={0}", Environment.NewLine));
            };
            #endregion

            // Initialize the office system
            if (!root.Initialize(initializationArgs))
            {
                return false;
            }

            // Setup OfficeSystem related configurations.

            root.OrderSchemaBuilder = new OrderSchemaBuilder(); 

            VersionNumberProvider.OfficeSystemName = root.OfficeSystemName;
            EtonaUtil.SetEtonaEnabledState(root);

            //Cleanup an old attachments created when the system starts.
            OfficeSystemFileAttachment.CleanAttachmentDirectory(60);

            // This call sets manufacturer image that will be display on the users's GUI.
            IconLoader.SetManufacturer(ManufacturerInfos.Instance.InspireManufacturerInfo.GetManufacturerIconPath());
            
            //read which version of Inspire to load. Denovo or full client
            _inspireIsInFullMode = (new GeneralTabUserPreferencesFacade().InspireMode == 1);
            
            return true;

        }

        /// <summary>
        /// Inspire calls this method when the target audience preference is missing.
        /// Upon return from this method call, the received property from the event args is accessed
        /// to reference the user's selection.
        /// </summary>
        /// <param name="e">event args containing the missing target audience, the set target audience property</param>
        public abstract void OnTargetAudiencePreferenceMissing(UserPreferencesManager.MissingTargetAudienceEventArgs e);

        /// <summary>
        /// Taps into an event that allows us to put up our own state capital selection dialog view.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserPreferenceManager_TargetAudiencePreferenceMissing(object sender, UserPreferences.UserPreferencesManager.MissingTargetAudienceEventArgs e)
        {
            // Failures while setting the translation context are swallowed, so the derived
            // OnTargetAudiencePreferenceMissing always runs and can fill in the selection.
            try
            {
                //default target audience and locale if one was not provided to the app controller
                if (string.IsNullOrEmpty(OfficeSystemRoot.Instance.FirstRunTargetAudience) ||
                    string.IsNullOrEmpty(OfficeSystemRoot.Instance.FirstRunLocale))
                {
                    string targetAudience = UserPreferencesManagerProxy.TargetAudienceLocalePrefs.DefaultTargetAudience;

                    string locale = UserPreferencesManagerProxy.TargetAudienceLocalePrefs.GetDefaultLocale(targetAudience);

                    TranslationManager.SetContext(targetAudience, locale);

                }

                //else use the target audience and locale provided to the app controller from the silent install start up (i.e. the OfficeSystemRoot.Instance.FirstRunLocale)
                else
                {

                    TranslationManager.SetContext(OfficeSystemRoot.Instance.FirstRunTargetAudience, OfficeSystemRoot.Instance.FirstRunLocale);

                }    
            
            }

            // ReSharper disable once EmptyGeneralCatchClause
            catch (Exception)
            {
               
            }
            OnTargetAudiencePreferenceMissing(e);
        }

        #endregion

        #region CommunicationsController

        public void AddBlackListedProgrammerAssembly(string assemblyName)
        {
            CommunicationsMgr.AddBlackListedProgrammerAssembly(assemblyName);
        }

        public void RemoveBlackListedProgrammerAssembly(string assemblyName)
        {
            CommunicationsMgr.RemoveBlackListedProgrammerAssembly(assemblyName);
        }
        #endregion

        #region MachineConfigurationData

        /// <summary>
        /// Application machine data configuration (resides in app controller because it is
        /// a presentation layer entity).
        /// </summary>
        public MachineConfigurationData MachineConfigurationData
        {
            get
            {
                return MachineConfigurationData.Instance;
            }
        }
        #endregion
        public void InitializeCommunications(bool allowSharc, byte currentWirelessRFProfile)
        {
            _CommunicationsController = new CommunicationsController(this);
            CommunicationsController.Initialize(allowSharc, currentWirelessRFProfile);
        }

        /// <summary>
        /// Re-initializes the root with this item. If the root then has a starting item, that item
        /// replaces the argument, so the caller may get a different object back.
        /// </summary>
        public IOfficeSystemItem ReInitializeItem(IOfficeSystemItem item )
        {
            //if the incoming item is null and the Inspire Item Manufacturer does not exist in the list of root Manufacturers, re-initialize the root using the last Inspire Item created.
            OfficeSystemManager.CurrentRoot.ReInitialize(item);

            //Rest the item with the root's last Inspire Item.
            if (OfficeSystemManager.CurrentRoot.StartingItem != null)
            {
                item = OfficeSystemManager.CurrentRoot.StartingItem;
            }

            return item;

        }

        /// <summary>
        /// Reset all open modeless dialogs.
        /// </summary>
        public void ResetAfterIdentityChangeNullView() 
        {
            BasicLogManager.GetLogger(GetType()).Info("ResetAfterIdentityChangeNullView called");

            // Saving is disallowed first, then navigation happens once any open dialog has closed.
            // The startup/shutdown reset below runs right away and does not wait for the deferred
            // navigation.
            ForceTerminateFittingWithoutSave(() => {
                AppController.Instance.NavigateToNullViewExitSession();
            });
            CommunicationsController.CommServices.GetInterface<IStartupShutdownServices>().Reset();
        }

        /// <summary>
        /// Reset all open modeless dialogs.
        /// </summary>
        public void ResetAfterIdentityChange()
        {
         
        // Here the reset runs inside the deferred action, after the session has exited and before
        // the welcome view is shown.
        ForceTerminateFittingWithoutSave(() =>
        {   ExitSession();
            CommunicationsController.CommServices.GetInterface<IStartupShutdownServices>().Reset();
            NavigateToWelcome();
        });

        } 


        #region Shutdown

        public void ShutDown(OfficeSystemClosingEventArgs e)
        {
            e.IsUserInformed = true;
            BasicLogManager.GetLogger(GetType()).Info("AppController shutting down");
            // Shutdown is refused while saving is disabled or host events are suspended.
            // IsShutDown is still set on those paths.
            try
            {
                if (!SaveProcess.Enabled)
                {
                    e.IsSafeToClose = false;
                }
                else if (OfficeSystemRoot.Instance.HostEventsSuspended)
                {
                    e.IsSafeToClose = false;
                }
                else
                {
                    // A session exit here always terminates communications and may prompt for
                    // save. A cancel is caught below and keeps the application open.
                    ExitSession(true, true);
                    UserPreferencesManagerProxy.Manager.CommitPendingUpdates(true);
                    OfficeSystemRoot.Instance.Shutdown();
                    e.IsSafeToClose = true;
                }
                BasicLogManager.GetLogger(GetType()).Info("AppController is shut down");

                // Set before the updater is notified. A CancelException thrown by the exit skips
                // this, so IsShutDown stays false.
                IsShutDown = true;

                Zenrovio.nFusionUpdater.ApplicationHelper.Updater.InspireClosing();
            }
            catch (CancelException cancelEx)
            {                
                BasicLogManager.GetLogger(GetType()).Info("User cancelled shutdown", cancelEx);
                e.IsSafeToClose = false;
            }
        }

        /// <summary>
        /// Returns whether or not ShutDown has been called.
        /// </summary>
        public bool IsShutDown { get; private set; }

        internal bool IsInForcedShutDown { get; private set; }

        /// <summary>
        /// Used when ShutDown did not finish. It exits the session without the office-system
        /// shutdown, and an error is logged rather than rethrown. IsInForcedShutDown is true only
        /// while this exit runs.
        /// </summary>
        public void ForceShutDownIfNecessary()
        {
            if(!IsShutDown)
            {
                BasicLogManager.GetLogger(GetType()).Info("Forcing shutdown");

                try
                {
                    IsInForcedShutDown = true;
                    ExitSession(true, true);
                    IsShutDown = true;
                }
                catch (Exception ex)
                {
                    BasicLogManager.GetLogger(GetType()).Info("Error while forcing shut down:", ex);
                }
                finally
                {
                    IsInForcedShutDown = false;
                }
            }
        }

        #endregion

        #region Properties (AppController)
        
        public static AppController Instance
        {
            // The shared navigation controller instance must be an AppController, or the cast
            // throws.
            get { return (AppController)(NavigationController.Instance); }
        }

        public IViewFactory ViewFactory
        {
            get { return _ViewFactory; }
        }

        public TeleHearController TeleHearController
        {
            get
            {
                return _teleHearController ?? (_teleHearController = new TeleHearController(this));
            }
        }

        public WelcomeController WelcomeController
        {
            get
            {
                return _welcomeController ?? (_welcomeController = new WelcomeController(this));
            }
        }

        public void DisposeWelcome()
        {
            if (_welcomeController != null)
            {
                _welcomeController.Dispose();
                _welcomeController = null;
            }
        }

        /// <summary>
        /// Reading this property never returns null. A missing controller is replaced with a
        /// product-selection session, so use IsSessionActive to test for a session without creating
        /// one.
        /// </summary>
        public SessionControllerBase SessionController
        {
            get
            {
                if(_sessionController == null)
                {
                    SessionController = CreateSessionController();
                }
                return _sessionController;
            }
            protected set
            {
                // The setter runs a benchmark check every time a session controller is assigned,
                // including when null is assigned.
                BenchmarkController.CheckRunBenchmarks();

                _sessionController = value;
            }
        }

 

        public bool IsSessionActive
        {
            get { return _sessionController != null; }
        }

        public bool IsInFittingSession
        {
            get
            {                
                return _sessionController != null && _sessionController.IsModelInitialized;
            }
        }

        /// <summary>
        /// Returns true if the selection or fitting needs to be saved because it has been modified
        /// </summary>
        /// <returns></returns>
        public bool IsDirty()
        {
            if(_sessionController == null)
            {
                return false;
            }
            else
            {
                ISaveable save_item = _sessionController.GetSaveableObject();

                if(save_item == null)
                {
                    return false;
                }
                else
                {
                    return save_item.IsDirty;
                }
            }
        }

        #endregion

        #region Session Methods

        /// <summary>
        /// Creates a default session controller that will launch product selection
        /// </summary>
        /// <returns>default session controller that will launch product selection</returns>
        private SessionControllerBase CreateSessionController()
        {
            return new SelectProductsSessionController(this);
        }

        /// <summary>
        /// Creates a session controller that will launch the corresponding fitting
        /// </summary>
        /// <param name="initialFitting">the fitting to launch</param>
        /// <returns></returns>
        private SessionControllerBase CreateSessionController(IOfficeSystemFitting initialFitting)
        {
            // A fitting that references a selection is opened through that selection, so the
            // selection path decides between the fitting view and product selection.
            if (initialFitting.ReferencedSelection != null)
            {
                return CreateSessionController(initialFitting.ReferencedSelection);
            }
            else
            {
                return new LiveFittingSessionController(this, initialFitting);
            }
        }

        /// <summary>
        /// Creates a session controller from a selection. If the selection is a dummy
        /// selection with no fitting, launches a live fitting with the dummy selection.
        /// Else creates a SelectProducts Session Controller with the selection.
        /// If a selection has a valid fitting, it switches to the selection
        /// detail view instead of show the fitting.
        /// If appropriate, it calculates HA in Noah with the hearing
        /// aids that were previously selected and launches the fitting.
        /// </summary>
        /// <param name="initialSelection">an office client selection
        /// which product selection will launch in a session</param>
        /// <returns></returns>
        private SessionControllerBase CreateSessionController(IOfficeSystemSelection initialSelection)
        {
            // The selection is fetched before the type checks, because they read its fitting and
            // sides.
            if (initialSelection.NeedsFetch)  // Selection needs fetch?()
            {
                initialSelection.Fetch();   // Fetch the selection!
            }

            SelectProductsSessionController session_controller;
            if (initialSelection is IOfficeSystemDummySelection)
            {
                IOfficeSystemFitting fitting = ((initialSelection as IOfficeSystemDummySelection) ).Fitting;

                if (fitting.NeedsFetch)  // Does the Fitting needs a fetch?
                {
                    fitting.Fetch();   //fetch the fitting. 
                }


                // If the selection has a valid fitting need to switch from
                // the selection detail view to the fitting, launch the fitting.
                return new LiveFittingSessionController(this, fitting);
            }
            else
            {
                session_controller = new SelectProductsSessionController(this);
                session_controller.CurrentSelection = initialSelection;
                // Never false here, because the selection was already dereferenced above.
                if (initialSelection != null)
                {
                    // Opens the fitting only when the selection has a fitting and its sides are
                    // not valid. Otherwise, a selection with a valid side is marked as previously
                    // saved and stays in product selection.
                    if ((initialSelection is IOfficeSystemSelectionWithFitting) && ((initialSelection as IOfficeSystemSelectionWithFitting).Fitting != null) &&
                        (!session_controller.SelectionController.SidesValid))
                    {
                        IOfficeSystemFitting fitting = (initialSelection as IOfficeSystemSelectionWithFitting).Fitting;
                        if (fitting.NeedsFetch)
                        {
                            fitting.Fetch();
                        }
                        // If the selection has a valid fitting need to switch from
                        // the selection detail view to the fitting, launch the fitting.
                        return new LiveFittingSessionController(this, fitting);
                    }
                    else
                    {
                        // else for Selections with Hearing aids that do not reference any fitting look up Noah
                        // to find if this selection has had any fittings done previously
                        // If it has calculate HA for the hearing aids and launch the fitting.
                        if (session_controller.SelectionController.LeftValid || session_controller.SelectionController.RightValid)
                        {
                            session_controller.SelectionController.SetSelectionAsPreviouslySaved();
                        }
                    }
                }
                return session_controller;
            }
        }

        #region Session Navigation

        /// <summary>
        /// Gets a value indicating whether a modal dialog is open
        /// </summary>
        public virtual bool IsModalDialogOpen
        {
            get { return false; }
        }

        /// <summary>
        /// Attempt to exit the current session, but cancel if the user says so
        /// </summary>
        public bool AttemptExitSession()
        {
            return AttemptExitSession(false, true);
        }

        /// <summary>
        /// Attempt to exit the current session, but cancel if the user says so
        /// </summary>
        /// <param name="shuttingDown">True if the application is shutting down</param>
        /// <param name="terminateCommunications">True if communication with applications should be terminated; otherwise false</param>
        public bool AttemptExitSession(bool shuttingDown, bool terminateCommunications)
        {
            try
            {
                ExitSession(shuttingDown, terminateCommunications);
                return true;
            }
            catch(CancelException)
            {
                return false;
            }
        }

        /// <summary>
        /// Exit the current session
        /// </summary>
        public void ExitSession()
        {
            ExitSession(false, true);
        }

        /// <summary>
        /// Exit the current session
        /// </summary>
        /// <param name="shuttingDown">True if the application is shutting down</param>
        /// <param name="terminateCommunications">True if communication with applications should be terminated; otherwise false</param>
        public void ExitSession(bool shuttingDown, bool terminateCommunications)
        {
            ExitSession(shuttingDown, terminateCommunications, true);
        }

        /// <summary>
        /// Exit the current session
        /// </summary>
        /// <param name="shuttingDown">True if the application is shutting down</param>
        /// <param name="terminateCommunications">True if communication with applications should be terminated; otherwise false</param>
        /// <param name="allowSaveSessionPrompt">Allow the save session prompt to occur during the save for this exit session.</param>

        public void ExitSession(bool shuttingDown, bool terminateCommunications, bool allowSaveSessionPrompt)
        {
            ExitSession(shuttingDown, terminateCommunications, allowSaveSessionPrompt, false);
        }

        /// <summary>
        /// Exit the current session
        /// </summary>
        /// <param name="shuttingDown">True if the application is shutting down</param>
        /// <param name="terminateCommunications">True if communication with applications should be terminated; otherwise false</param>
        /// <param name="allowSaveSessionPrompt">Allow the save session prompt to occur during the save for this exit session.</param>

        public void ExitSession(bool shuttingDown, bool terminateCommunications, bool allowSaveSessionPrompt, bool isClosingToLaunchNewCloudRequest)
        {
            // Runs before the re-entrancy guard, so each nested call also writes the address lines
            // to the log. It reads the session only through null-conditional access, so it works
            // with no session.
            LogInstrumentAddressBeforeExitSession();

            // Re-entrancy guard. Exiting can show dialogs and navigate, and either can call back
            // into ExitSession. The nested call returns without doing anything, and the outer call
            // finishes the teardown. The flag is cleared in finally, so a CancelException still
            // lets a later exit run.
            if (_exiting)
            {
                return;
            }

            try
            {
                _exiting = true;

                // Shutting down always terminates communications, whatever the caller passed in.
                terminateCommunications = shuttingDown ? true : terminateCommunications;

                if (_sessionController != null)
                {
                    FittingModel fittingModel = _sessionController.FittingController.Model;
                    if (fittingModel.Initialized)
                    {
                        FittingDataManager dm = fittingModel.FittingDataManager;
                        if (dm != null)
                        {
                            // An active feedback intercept or a self-diagnosis run must not be cut
                            // off. The user is warned, and a CancelException aborts the exit
                            // before anything is saved or torn down.
                            if (dm.ActiveFeedbackInterceptManager.InProgress)
                            {
                               Zenrovio.Inspire.Framework.CustomMessageCore.SimpleCustomWpfMessageBox.Show(UITranslator.GetString(InspireStringKeys.KEY_656249343), UITranslator.GetString(InspireStringKeys.KEY_656249344), MessageBoxButtons.OK, CustomMessageBoxIcon.Warning);

                                // Callers such as AttemptExitSession and ShutDown catch this and
                                // return false or keep the application open.
                                throw new CancelException();
                            }
                            else if (dm.SelfDiagnosisManager.BaselineCommandManager.InProgress ||
                                     dm.SelfDiagnosisManager.TestCommandManager.InProgress)
                            {
                                Zenrovio.Inspire.Framework.CustomMessageCore.SimpleCustomWpfMessageBox.Show(UITranslator.GetString(InspireStringKeys.KEY_656249345), UITranslator.GetString(InspireStringKeys.KEY_656249344), MessageBoxButtons.OK, CustomMessageBoxIcon.Warning);

                                throw new CancelException();
                            }
                        }
                    }

                    // With the prompt disabled, the cloud hooks and the save are skipped entirely,
                    // so unsaved changes are dropped without asking.
                    if (allowSaveSessionPrompt)
                    {
                        // The cloud server can veto the exit. Throwing here leaves the session and
                        // the view unchanged.
                        if (InspireCloudServer.OnAttemptingToExitFitting().AbortExitFitting)
                        {
                            throw new CancelException();
                        }

                        InspireCloudServer.OnRealTimeRemoteSessionCallCloseRequested(isExitingFitting: true);
                        // The save may prompt the user, and a cancel throws CancelException out of
                        // ExitSession. The session is then still live and _exiting is reset.
                        _sessionController.Save(SaveProcess.CreateSessionExitingSaveProcess(shuttingDown, isClosingToLaunchNewCloudRequest));
                    }

                    BasicLogManager.GetLogger(GetType()).Info(string.Format("Exiting Session. (params: Shutting Down:{0}; Terminating Comm:{1})", shuttingDown, terminateCommunications));

                    // need to stop all realtime requests and TH5.0 FME tasks before the instrument power is turned off.
                    if (fittingModel.Initialized)
                    {
                        FittingDataManager dm = fittingModel.FittingDataManager;

                        //need to make sure realtime resources are closed properly.
                        //if there are ongoing processes being completed after a fitting ends eg. DFU / 3.0 Firmware updates then this will need to be changed.
                        dm.RealTimeManager.StopAllRealTimeRequests();

                        // With a CROS transmitter present, the linked memories on every supported
                        // side are cleared before the session ends.
                        if (fittingModel.CrosTransmitterSide != Side.None)
                        {
                            foreach (Side crosContralateralSide in fittingModel.SupportedSide.GetSingleSideIterator())
                            {
                                fittingModel.GetFittingInstrument(crosContralateralSide).Instrument.Memories.LinkedMemories.Clear();
                            }
                        }

                        // Runs once per supported side. A side with no connected audiology
                        // instrument is skipped.
                        foreach (Side side in fittingModel.SupportedSide.GetSingleSideIterator())
                        {
                            FittingInstrument fittingInstrument = fittingModel.GetFittingInstrument(side);
                            if (fittingInstrument.Instrument.Has(AudiologyFeature.SupportsBluetoothLowEnergyDistanceChecking))
                            {
                                var audiologyInstrument = _CommunicationsController
                                    .CommServices?
                                    .GetCommMgr()
                                    .GetAudiologyInstrumentConnected(side);
                                if (audiologyInstrument != null)
                                {
                                    try
                                    {
                                        string handle = _CommunicationsController
                                                        .CommServices?
                                                        .GetCommMgr()
                                                        .ProgrammerHandle;

                                        // Parses the programmer handle only to tell hands-free
                                        // sessions apart. Those sessions have no BLE pairing mode,
                                        // so nothing needs to exit.
                                        ProgrammerType handleType = ProgrammerHandleParser.ParseHandle(handle).ProgrammerType;
                                        // Hands-free sessions do not support BLE pairing mode. No need to exit
                                        if (handleType != ProgrammerType.HandsFreeSession)
                                        {
                                            fittingInstrument
                                                .GetUsableFeatureCommandServices()
                                                ?.FeatureCommandAgent.ExitBLEPairingMode(side);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        BasicLogManager.GetLogger(GetType()).Info(
                                            $"Unable to exit BLE pairing mode on {side}",
                                            ex);
                                    }
                                }
                            }
                        }

                        //ending fitting signal 
                        dm.TrackDataOnSessionEnd(CommunicationsController.CommServices.GetCommMgr().IsUpgradingFirmware);
                    }

                    // The view moves to NullView before communications end and before the session
                    // is disposed, so no fitting view keeps using a controller that is being torn
                    // down.
                    NavigateToView(new NullView());

                    CommunicationsController.FittingEnded(shuttingDown, terminateCommunications);
                }
                else
                {
                    NavigateToView(new NullView());
                }
                // Runs on both branches. After this, IsSessionActive is false and the next access
                // to SessionController creates a new product-selection session.
                DisposeSession();
            }
            finally
            {
                _exiting = false;
            }
        }

        private void LogInstrumentAddressBeforeExitSession()
        {
            var logger = Zenrovio.Framework.Logging.BasicLogManager.GetLogger(GetType());
            BasicLogManager.GetLogger(GetType()).Info(string.Format("Fitting Instrument Addresses --- End of Session"));
            try
            {
                FittingInstrument leftFittingInstrument = _sessionController?.FittingController?.Model?.GetFittingInstrument(Side.Left);
                FittingInstrument rightFittingInstrument = _sessionController?.FittingController?.Model?.GetFittingInstrument(Side.Right);
                if (leftFittingInstrument != null)
                {
                    string leftSerial = leftFittingInstrument.SerialNumber;
                    BasicLogManager.GetLogger(GetType()).Info(string.Format("Left Instrument Address in MDA is {0}", leftSerial));
                    BasicLogManager.GetLogger(GetType()).Info(string.Format("Left Instrument Address parameter value is {0}", leftFittingInstrument.Instrument?.InstrumentAddress));
                }
                if (rightFittingInstrument != null)
                {
                    string RightSerial = rightFittingInstrument.SerialNumber;
                    BasicLogManager.GetLogger(GetType()).Info(string.Format("Right Instrument Address in MDA is {0}", RightSerial));
                    BasicLogManager.GetLogger(GetType()).Info(string.Format("Right Instrument Address parameter value is {0}", rightFittingInstrument.Instrument?.InstrumentAddress));
                }
            }
            catch
            {
                BasicLogManager.GetLogger(GetType()).Info(string.Format("Fitting Instrument Address cannot be logged"));
            }
        }

        /// <summary>
        /// Dispose the session controller
        /// </summary>
        private void DisposeSession()
        {
            if(_sessionController != null)
            {
                _sessionController.Dispose();
                _sessionController = null;
            }
        }
        #endregion
        #endregion

        #region VideoChatController
        /// <summary>
        /// Returns the VideoChatController; null by default.
        /// </summary>
        public virtual VideoChatController VideoChatController { get { return null; } }
        #endregion

        #region CounselingToolsController

        public CounselingToolsController CounselingToolsController
        {
            get
            {
                return _counselingToolsController ?? (_counselingToolsController = CreateCounselingToolsController());
            }
        }

        private void DisposeCounselingTools()
        {
            if(_counselingToolsController != null)
            {
                _counselingToolsController.Dispose();
                _counselingToolsController = null;
            }
        }

        public virtual CounselingToolsController CreateCounselingToolsController()
        {
            return new CounselingToolsController();
        }
        #endregion
        #region NavigationController

        /// <summary>
        /// Allows exiting of the session while also navigating to the NullView.
        /// Useful for "Disconnected" Output window events.
        /// </summary>
        public void NavigateToNullViewExitSession()
        {
            ExitSession(false, true, true);
            NavigateToView(new NullView());
        }

        /// <summary>
        /// Allows exiting of the session while also navigating to the NullView.
        /// Useful for "Disconnected" Output window events.
        /// </summary>
        public void NavigateToNullViewExitSessionToStartNewCloudSession()
        {
            ExitSession(false, true, true, true);
            NavigateToView(new NullView());
        }

        /// <summary>
        /// Object hanging to pass which used when navigating to specific student/instructor screen
        /// </summary>
        /// 
        public object PendingNavigationState { get; set; }

        /// <summary>
        /// Goes to the welcome view without exiting a session first.
        /// </summary>
        public bool NavigateToWelcomeFromEmpty()
        {
            if (NavigateToView(WelcomeController.CurrentView))
            {
                return true;
            }
            return false;
        }
        public bool NavigateToTeleHear()
        {
            return NavigateToTeleHear(true);
        }


        public bool NavigateToWelcome()
        {
            return NavigateToWelcome(true);
        }

        public bool NavigateToWelcome(bool displaySavePrompt)
        {
            // The session is exited before the welcome view is shown. A CancelException from a
            // save prompt leaves the caller on the current view.
            ExitSession(false, true, displaySavePrompt);
            _CommunicationsController.UpdateManagerCollectionOnFittingEnded();
            return NavigateToView(WelcomeController.CurrentView);
        }

        public bool NavigateToTeleHear(bool displaySavePrompt)
        {
            // Here, unlike in NavigateToWelcome, exit failures including a user cancel are logged
            // and ignored, and navigation to TeleHear still happens.
            try
            {
                ExitSession(false, true, displaySavePrompt);
                _CommunicationsController.UpdateManagerCollectionOnFittingEnded();
            }
            catch(Exception ex)
            {
                BasicLogManager.GetLogger(GetType()).Info(string.Format("Error exiting session before navigating to telehear view: {0}", ex.Message));                
            }
            
            return NavigateToView(TeleHearController.CurrentView);
        }

        /// <summary>
        /// When on a fitting screen it is possible to have things like the EQH that is open while transitioning to
        /// another view.  Else, need to switch to close all modeless screens.
        /// </summary>
        private void CloseDownModelessDialogs()
        {
            if (SessionController.FittingController != null)
            {
                SessionController.FittingController.DisposeTrackedObjects();
            }
        }


        public bool NavigateToHearingLossSimulator()
        {
            return CounselingToolsController.NavigateToHearingLossSimulator();
        }


        public bool NavigateToDefaultSelection()
        {                     
            return SessionController.NavigateToDefaultSelection();
        }

        public bool NavigateToSelection(SelectionViewType viewType)
        {
            return SessionController.NavigateToSelection(viewType);
        }

        public bool NavigateToProductServices(ProductServicesViewType viewType)
        {
            return ProductServicesController.NavigateToView(viewType);
        }

        public bool NavigateToProductServices()
        {
            return ProductServicesController.NavigateToView(ProductServicesController.CurrentView);
        }

        /// <summary>
        /// Gets a value indicating that the user has seen the initial experience manager dialog.
        /// </summary>
        /// <remarks>
        /// The initial experience manager dialog is shown each time we navigate to a fitting.
        /// We need to know if the user has seen this dialog so that subsequent navigations to other fitting
        /// screens do not re-show this dialog.
        /// </remarks>
        public bool HasSeenExperienceManagerDialog { get; set; }

        public bool NavigateToFitting(FittingViewType type)
        {
            // check if user is launching fitting with Shift+Control pressed.
            // if so, launch in User Control Settings mode
            if (type == FittingViewType.UserControls)
            {
                // GetKeyStates was not reliable in all cases so using Keyboard.IsKeyDown
                if (((Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift)) &&
                    (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))))
                {
                    type = FittingViewType.UserControlSettings;
                }
            }

            return SessionController.NavigateToFitting(type);
        }

        /// <summary>
        /// Navigate to a new Fitting View with the specified FittingViewType and FittingViewSubType
        /// </summary>
        /// <param name="type"></param>
        /// <param name="subType"></param>
        /// <returns></returns>
        public bool NavigateToFittingWithSubScreen(FittingViewType type, FittingViewSubType subType)
        {
            return SessionController.NavigateToFittingWithSubScreen(type, subType);
        }

        /// <summary>
        /// this method will accept the Remote Programming request provided by the cloud and
        /// launch the fitting of the patient in the request. If the request is null it is logged
        /// and nothing is launched.
        /// </summary>
        /// <param name="request"></param>
        public void NavigateToCloudFittingForRequest(PatientRemoteProgrammingRequest request)
        {
            // A null request is logged and ignored. The cloud accessors below also return silently
            // if they throw.
            if (request == null)
            {
                Logger.LogInfoEntry("CLOUD AUTOLAUNCH - Request was null");
                return;
            }
            Zenrovio.Inspire.Framework.MVC.ModelHelpers.CloudInstrumentFitting.StartNewFitting(request, true);
        }
        /// <summary>
        /// this method will accept the  patient request provided by the cloud and
        /// launch the fitting of the patient in the request. If the patient is null it is logged
        /// and nothing is launched.
        /// </summary>
        /// <param name="patient"></param>
        public void NavigateToCloudFittingForPatient(ConnectedPatient patient)
        {
            if (patient == null)
            {
                Logger.LogInfoEntry("CLOUD AUTOLAUNCH - Patient was null");
                return;
            }
            CloudInstrumentFitting.StartNewFitting(patient, true);
        }

        /// <summary>
        /// this method will accept the currently selected Remote Programming request provided by the cloud and
        /// launch the fitting of the patient in the request. 
        /// </summary>
        public void NavigateToCloudFittingForSelectedRequest()
        {
            PatientRemoteProgrammingRequest request = null;

            try
            {
                request = CloudService.Instance.CurrentlySelectedRemoteProgrammingRequest;
            }
            catch (Exception)
            {
                return;
            }

            NavigateToCloudFittingForRequest(request);

        }

        /// <summary>
        /// this method will accept the currently selected patient provided by the cloud and
        /// launch the fitting of the patient in the request. 
        /// </summary>
        public void NavigateToCloudFittingForSelectedPatient()
        {
            ConnectedPatient patient = null;

            try
            {
                patient = CloudService.Instance.CurrentlySelectedPatient;
            }
            catch (Exception)
            {
                return;
            }

            NavigateToCloudFittingForPatient(patient);
        }


        public void PerformInitialNavigationFromOfficeSystem()
        {
            try
            {
                NavigateToDefaultScreenForItem(OfficeSystemManager.CurrentRoot.StartingItem);

                // The flag is not set when navigation throws. The exception is only logged.
                CommunicationsController.CurrentView.IsInitialNavigationComplete = true;
            }
            catch (Exception ex)
            {
                BasicLogManager.GetLogger(GetType()).Info("Unable to perform initial navigation from OS", ex);
            }
        }

        public bool BoundProgrammerMismatchDuringLiveSession()
        {
            return SessionController is LiveFittingSessionController && SessionController.FittingController != null &&
                    SessionController.FittingController.CommServices != CommunicationsController.CommServices;
        }

        /// <summary>
        /// Reopens the last retrieved fitting or selection on the same view type, without save
        /// prompts and without terminating communications. The view type is read before the exit
        /// disposes the session. If nothing was retrieved, SessionController lazily creates a
        /// product-selection session.
        /// </summary>
        public void ReloadRetrievedSessionForSessionConnect()
        {
            FittingViewType activeViewType = SessionController.FittingController.CurrentView.ViewType;
            ExitSession(false, false, false);
            // ReSharper disable once MergeConditionalExpression

            if (_previousRetrievedSessionFitting is IOfficeSystemFitting)
            {
                SessionController = CreateSessionController(_previousRetrievedSessionFitting as IOfficeSystemFitting);
            }
            else if (_previousRetrievedSessionFitting is IOfficeSystemDummySelection)
            {
                SessionController = CreateSessionController(_previousRetrievedSessionFitting as IOfficeSystemSelection);
            }
            else if (_previousRetrievedSessionFitting is IOfficeSystemSelection)
            {
                SessionController = CreateSessionController(_previousRetrievedSessionFitting as IOfficeSystemSelection);
            }

            NavigateToFitting(activeViewType);
            _previousRetrievedSessionFitting = null;
        }

        public void NavigateToDefaultScreenForItem(IOfficeSystemItem item)
        {

            // With no item and the welcome view already active, nothing happens, and the current
            // session is neither exited nor reset.
            if (item == null && AppController.Instance.ActiveController is WelcomeController)
            {
                return;
            }

            // Any existing session is exited before a new one opens. A cancel here propagates to
            // the caller, because this call is outside the try.
            ExitSession();
            PairingAddressWasSetDuringSessionConnect = false;

           // if the starting item is null, just go to the Welcome Screen.
            if (item == null)
            {
                OfficeSystemManager.CurrentRoot.ReInitialize(null);   //This might clear the Inspire Item from the Office Sys Root.
                NavigateToWelcome();
                return;
            }

            //reset the item if it was changed by re-ID
            item = ReInitializeItem(item);


            // The wait cursor is restored in finally on every path.
            try
            {
                ApplicationCursorManager.SetCursor(CursorType.WaitCursor);

                if (item.NeedsFetch)
                {
                    item.Fetch();
                }

                if (item is IOfficeSystemFitting)
                {
                    // The item is remembered only for fittings and dummy selections, so
                    // ReloadRetrievedSessionForSessionConnect can reopen it.
                    _previousRetrievedSessionFitting = item;
                    SessionController = CreateSessionController(item as IOfficeSystemFitting);

                    NavigateToFitting(FittingViewType.Default);

                 
                    // check to see if "Enforce rules between audiograms" was checked. if it is and an audiogram 
                    // was altered than apply a vent of at least 30dB for any audiogram conflicts.
                    InitializeModelingVentDueToAudiogramResolution();

                    _CommunicationsController.CurrentView.ShowLoadSettingsPromptMsgBox(item.CreateDate);
                }
                else if (item is IOfficeSystemDummySelection)
                {
                    _previousRetrievedSessionFitting = item;
                    SessionController = CreateSessionController(item as IOfficeSystemSelection);
                    
                    NavigateToFitting(FittingViewType.Default);
                    
                    
                    // check to see if "Enforce rules between audiograms" was checked. if it is and an audiogram 
                    // was altered than apply a vent of at least 30dB for any audiogram conflicts.
                    InitializeModelingVentDueToAudiogramResolution();

                    _CommunicationsController.CurrentView.ShowLoadSettingsPromptMsgBox(item.CreateDate);

               }
                else if (item is IOfficeSystemHearingAid)
                {
                    SessionController = CreateSessionController(item as IOfficeSystemHearingAid);
                    NavigateToSelection(SelectionViewType.HASelect);
                }
                else if (item is IOfficeSystemEarmold)
                {
                    if (GlobalResources.UIConfigurationManager.SupportsUIConfigurationFeature(UIConfigurationFeature.AdvancedProductServices))
                    {
					NavigateToProductServices();
				}
			}
                else
                {
                    NavigateToWelcome();
                }
            }
            catch (CancelException)
            {
                // Kept in here so that if the user cancels out of a prompt during the session creation, they are taken back to the welcome screen
                if (ActiveView is NullView)
                {
                    NavigateToWelcome();
                }
            }
            catch (AudiologyInstrumentConfigurationNotSupportedException ex)
            {
                ShowInvalidSessionError();
                BasicLogManager.GetLogger(GetType()).Info("Unable to perform initial navigation - invalid session", ex);
                OfficeSystemManager.CurrentRoot.ReInitialize(null);
                NavigateToWelcome();
            }
            catch (AudiologyException ex)
            {
                ShowOldSessionError();
                BasicLogManager.GetLogger(GetType()).Info("Unable to perform initial navigation", ex);
                OfficeSystemManager.CurrentRoot.ReInitialize(null);
                NavigateToWelcome();
            }
            catch (Exception ex)
            {
                ShowInvalidSessionError();
                BasicLogManager.GetLogger(GetType()).Info("Unable to perform initial navigation", ex);
                OfficeSystemManager.CurrentRoot.ReInitialize(null);
                NavigateToWelcome(displaySavePrompt: false);
            }
            finally
            {
                ApplicationCursorManager.RestoreFromCursor(CursorType.WaitCursor);
            }
        }

        public bool PairingAddressWasSetDuringSessionConnect { get; set; }

        protected abstract void ShowOldSessionError();
        protected abstract void ShowInvalidSessionError();
        #endregion

        #region Prompts and Dialogs

        public abstract void AlertToUnableToSave(Exception ex);
        public abstract void AlertToUnableToSaveToInternet();
        public abstract void PromptToReconnectAidsToSave();
        public abstract void NotifyThatSaveSucceededAfterReconnect();
        public abstract AudiogramConflictResolution PromptToResolveAudiogramConflict(Audiogram hearingAidAudiogram, Audiogram comparisonAudiogram, string haFittingFormula, bool bIsHAAudiogramInSitu, IFittingMdaV1 fittingMDA, Side side);
        public abstract bool PromptToLaunchAutoPathForNewPediatricGroup(PediatricGroup officeSystemGroup);
        public abstract bool PromptToClearPediatricGroup(Side currentPediatricSide);
        public abstract bool PromptToResolveWirelessPairingConflicts(string bookmarkName, E2EPairingResult pairingResult, bool addToFitting, Side fittingSide, Side unpairedCrosReceiverSide = Side.None);
        public abstract void UpdateWirelessPairingConflictDialog(E2EPairingResult pairingResult, bool addToFitting);
        public abstract DialogResult PromptToExitSessionForWirelessDiagnostics();
        public abstract void NavigateToReceiverChange();
        public abstract GenericPair<IStartFittingAid> CreateStartFittingAidFromAudiologyInstrument(IAudiologyInstrument rightAI, IAudiologyInstrument leftAI);
        public abstract PromptForSaveResult PromptForSave(SaveParameters saveParams);
        public abstract bool PromptForCloudSaveErrorRetry(string dialogTitle, string errorMessage);
        public abstract void PromptForCloudRequestAlreadyViewedByPatient();
        public abstract bool PromptForCloudRequestUnauthorized();
        public abstract void ShowWaitingToCheckE2EConflicts();
        public abstract void ShowRFProfileWaitDialog();
        public abstract void ShowInitiatingProgrammingSessionWaitDialog();
        public abstract void ShowGettingRemoteProgrammersWaitDialog();
        public abstract void ShowRemoteProgrammingSessionLoadingDialog();
        public abstract void HideRemoteProgrammingSessionLoadingDialog();
        public abstract void ShowWaitingForRemoteProgrammingPatientToJoinDialog();
        public abstract void HideWaitingForRemoteProgrammingPatientToJoinDialog();
        public abstract void ShowWaitingForRemoteProgrammingPatientSerializationDialog();
        public abstract void HideWaitingForRemoteProgrammingPatientSerializationDialog();
        public abstract void HideWaitDialog(string waitName);
        public abstract void ForceClosePairingConflictDialog();
        public abstract bool HasE2EConflicts { get; set; }
        public abstract bool HasBinauralConflicts { get; set; }
        public abstract void CheckForE2EConflicts(IAudiologyInstrument leftAI, IAudiologyInstrument rightAI);
        public abstract void ResolveE2EConflictsAutomaticallyWhenNoDiscreteConflictsExist(IAudiologyInstrument leftAI, IAudiologyInstrument rightAI);
        public abstract void CheckForBinauralConflicts(IAudiologyInstrument leftAI, IAudiologyInstrument rightAI);
        public abstract void ResolveBinauralConflictsAutomatically(IAudiologyInstrument leftAI, IAudiologyInstrument rightAI);
        public abstract DialogResult DisplaySetRFProfileException(string bookmarkName);
        public abstract DialogResult DisplayProgrammerFailure(string bookmarkName, string programmerHandle, ProgrammerFailureType failureType, RemoteProgrammerError remoteError);
        public abstract DialogResult DisplayProgrammerRecoveryFailed(string bookmarkName);
        public abstract DialogResult DisplayInitiateWirelessConnectionAddressException(string bookmarkName, Side side);
        public abstract DialogResult DisplayCannotPerformUpgrade(string bookmarkName, Side cannotPerformUpgradeSide);
        public abstract void UpdateCannotPerformUpgrade(string bookmarkName, Side cannotPerformUpgradeSide);
        public abstract DialogResult DisplayFirmwareUpgradeRequired(string bookmarkName, Side firmwareUpgradeRequireSide);
        public abstract DialogResult DisplayCriticalFirmwareUpdateAvailable(string bookmarkName, Side firmwareUpdateRequiredSide, string message);
        public abstract DialogResult DisplayFirmwareUpgradeRequiredIncompatible(string bookmarkName, Side firmwareUpgradeRequiredSide);
        public abstract void DisplayAidInTestModeWarning(string bookmarkName);
        public abstract bool RechargeableBatteryDetectedPrompt(Side side, double voltageRight, double voltageLeft);
        public abstract void CancelAllFittingDialogs();
        public abstract FittingController CreateFittingController(SessionControllerBase parent, ICommunicationsServiceProvider commServices);

        #endregion

        #region ProductServices

        public ProductServicesController ProductServicesController
        {
            get
            {
                return _productServicesController ?? (_productServicesController = CreateProductServicesController());
            }
        }

        internal void DisposeProductServicesController()
        {
            if (_productServicesController != null)
            {
                _productServicesController.Dispose();
                _productServicesController = null;
            }
        }

        public virtual ProductServicesController CreateProductServicesController()
        {
            // Needs a live fitting controller. This runs the first time ProductServicesController
            // is read.
            return new ProductServicesController(SessionController.FittingController.ParentSelection);
        }
        #endregion

        #region CanAutoLaunchRemoteProgrammingSession

        /// <summary>
        /// Any blocking activity, dialog or sensitive view prevents auto-launch. With no fitting
        /// controller, or when not in a fitting, auto-launch is allowed.
        /// </summary>
        public virtual bool CanAutoLaunchRemoteProgrammingSession()
        {
            //If an activity is occuring, regardless of state, this will return false. This prevents auto relaunches.
            if (IsNavigating || IsModalDialogOpen || IsInPerformanceUpdate
                  || IsInReceiverUpdate || IsInSwapFit
                  || IsInSetToShipSettings || IsAutoPathOrInitialFit || IsWirelessConflictResolution
                  || IsRealEarMeasurement || IsInAcousticOptions)
            {
                return false;
            }

            FittingController fc = SessionController?.FittingController;
            
            //Session controller could be null if there are communications issues i.e.
            //you have to retry open connections in order to make it not null.
            if (fc == null)
            {
                return true;
            }

            if (fc.IsInFitting == false)
            {
                return true;
            }

            if (fc.Model.FittingDataManager.VoiceIndicatorsDownloadManager.CurrentlyCheckingSync)
            {
                return false;
            }

            if (fc.Model.FittingDataManager.ActiveFeedbackInterceptManager.InProgress)
            {
                return false;
            }

            if (fc.HasCurrentView == false || 
                FittingViewTypeExtensions.AllowsRemoteProgrammingSessionAutoLaunch(fc.CurrentView.ViewType) == false)
            {
                return false;
            }
           
            return true;
        }

        #endregion
        #region View management

        /// <summary>
        /// Gets the window that is on top
        /// </summary>
        public IView TopMostView
        {
            get
            {
                // The active dialog takes precedence, so the Is… view checks below also see
                // dialogs.
                IView dialog = _ActiveDialogView;

                return dialog ?? ActiveView;
            }
        }

        /// <summary>
        /// Gets the controller for the view on top
        /// </summary>
        public override Controller ActiveController
        {
            get { return TopMostView.GetController(); }
        }

        /// <summary>
        /// Queues the View to show in the event a dialog is already showing and resolved
        /// </summary>
        /// <param name="oldView"></param>
        /// <param name="newView"></param>
        /// <returns></returns>        
        protected override bool OnViewChanging(IView oldView, IView newView)
        {
            // Counseling Share
            if (newView is ICounselingToolsView)
            {
                // When moving from one counseling view to another, the original SourceView is
                // carried forward, so closing the chain returns to the view where it started, not
                // to the previous counseling screen.
                if (oldView is ICounselingToolsView)
                {
                    (newView as ICounselingToolsView).SourceView = (oldView as ICounselingToolsView).SourceView;
                }
                else
                {
                    (newView as ICounselingToolsView).SourceView = oldView;
                }
            }

            // Product Services
            if (newView is IProductServicesView)
            {
                if (oldView is IProductServicesView)
                {
                    (newView as IProductServicesView).SourceView = (oldView as IProductServicesView).SourceView;
                }
                else
                {
                    (newView as IProductServicesView).SourceView = oldView;
                }
            }

            // Resets the Valid Dates Shown flag when exiting AudioLink
            if (
              !newView.IsViewType(FittingViewType.WpfDataLogSummary) &&
              !newView.IsViewType(FittingViewType.SelfLearning) &&
              !newView.IsViewType(FittingViewType.WpfDataLogEnvironmentalDetection))
            {
                ValidDatesWarningShown = false;
            }

            // Open the Dialog
            if (newView is IDialogView)
            {
                // Dialogs run modally inside this call. Returning false keeps ActiveView
                // unchanged, because a dialog never becomes the active view.
                DateTime startTime = DateTime.Now;
                // Dialogs cannot launch a dialog
                var previousDialog = _ActiveDialogView;
                try
                {
                    _ActiveDialogView = (IDialogView)newView;
                    _ActiveDialogView.ShowDialog();

                    // Tell classic display to refresh after dialog close
                    SessionController.FittingController.UpdateGraphDisplay(oldView as IFittingView);
                }
                finally
                {
                    // The dialog is disposed here even when ShowDialog throws, unless it has
                    // already been disposed.
                    if (_ActiveDialogView != null && !_ActiveDialogView.IsDisposed)
                    {
                        _ActiveDialogView.Dispose();
                    }
                    _ActiveDialogView = previousDialog;

                    // A forced termination requested while this dialog was open is carried out
                    // now. It goes through BeginInvoke so the navigation runs after the dialog
                    // stack has unwound, not inside it.
                    if(_FittingWasTerminatedWhileShowingDialog)
                    {
                        _FittingWasTerminatedWhileShowingDialog = false;
                        Instance.BeginInvoke.BeginInvoke<Action>(PerformTerminateFittingNavigation, _NavigateAction);
                    }

                    //record the time spent viewing the dialog
                    Zenrovio.DataTracking.TrackData.DialogVisited(newView.GetViewDescription(), startTime);
                }
                return false;
            }
            return true;
        }


        private IDialogView _ActiveDialogView;
        private bool _FittingWasTerminatedWhileShowingDialog;
        private Action _NavigateAction;

        /// <summary>
        /// If a dialog is open, navigating now would happen underneath it. So the dialog is
        /// force-closed and the action is stored. OnViewChanging's finally block sees the flag and
        /// queues the stored action through BeginInvoke once the dialog has unwound.
        /// </summary>
        private void PerformTerminateFittingNavigation(Action navigateAction)
        {
            if (_ActiveDialogView != null)
            {
                _FittingWasTerminatedWhileShowingDialog = true;
                _ActiveDialogView.ForceClose();
                _NavigateAction = navigateAction;
            }
            else
            {
                navigateAction.Invoke();
            }
        }

        protected override void OnViewChanged(IView oldView, IView newView)
        {
            // FittingExited fires only on the transition from a fitting-participating view to one
            // that does not participate. Moving between fitting views never raises it.
            if (DoesViewParticipateInFitting(oldView) && !DoesViewParticipateInFitting(newView) && FittingExited != null)
            {
                FittingExited(this, EventArgs.Empty);
            }

            base.OnViewChanged(oldView, newView);            
            // Pending navigation state applies to one navigation only and is cleared after every
            // view change.
            PendingNavigationState = null;
        }

        /// <summary>
        /// Counseling and product-services views report their participation themselves. Of all
        /// other views, only IFittingView counts as part of a fitting.
        /// </summary>
        private static bool DoesViewParticipateInFitting(IView view)
        {
            if (view is ICounselingToolsView)
            {
                return (view as ICounselingToolsView).FittingParticipation;
            }
            else if (view is IProductServicesView)
            {
                return (view as IProductServicesView).FittingParticipation;
            }
            return view is IFittingView;
        }

        public event EventHandler FittingExited;

        #endregion

#region Dispose
        /// <summary>
        /// The session is disposed before communications, and communications before the
        /// office-system root. Weak-delegate auto-collect is turned off last, before the base
        /// dispose.
        /// </summary>
        public override void Dispose()
        {
            BasicLogManager.GetLogger(GetType()).Info("Disposing AppController");            
            DisposeWelcome();
            DisposeSession();
            DisposeCounselingTools();
            CommunicationsController.Dispose();
            OfficeSystemRoot.Instance.Dispose();
            
            //Turn off auto collect for weak delegates before okaying any application close.
            //This prevents collecting of any remaining weak delegates and thus any
            //exceptions that are thrown.
            Zenrovio.Framework.WeakDelegate.SetAutoCollect(false);
            base.Dispose();
        }
        #endregion

        #region Fitting Functionality
        public void BeginNewLiveFitting(BinauralFittingCondition fittingCondition)
        {                
            SessionController = new LiveFittingSessionController(this, fittingCondition);
        }

        /// <summary>
        /// This method forcibly closes any open dialogs and then navigates without
        /// prompting the user to save the fitting.
        /// </summary>
        public void ForceTerminateFittingWithoutSave()
        {
            ForceTerminateFittingWithoutSave(()=>
            {
                NavigateToWelcome();
            });
        }

        /// <summary>
        /// This method forcibly closes any open dialogs and then navigates without
        /// prompting the user to save the fitting.
        /// </summary>
        public void ForceTerminateFittingWithoutSave(Action navigateAction)
        {
            SessionController.DisallowSave();
            PerformTerminateFittingNavigation(navigateAction);
        }
        
        public void ForceTerminateFitting(Action navigateAction)
        {
            PerformTerminateFittingNavigation(navigateAction);
        }

        public FittingController CreateFittingController(SessionControllerBase parent)
        {
            return CreateFittingController(parent, CommunicationsController.CommServices);
        }
        #endregion
        
        public event EventHandler DialogCancel;

        protected virtual void OnDialogCancel(EventArgs e)
        {
            var handler = DialogCancel;
            if (handler != null) handler(this, e);
        }


        public event EventHandler NavigateToOrderNotSupported;

        private void OnNavigateToOrderNotSupported()
        {
            if (NavigateToOrderNotSupported != null) NavigateToOrderNotSupported(this, new EventArgs());
        }


        public bool IsNullView
        {
            get { return ActiveView is NullView; }
        }

        /// <summary>
        /// Currenltly we launch fitting while online to current remote request when we're in a live fitting.
        /// </summary>
        /// <returns></returns>
        public bool AreWeInARetrievedAndOriginallyLiveFitting()
        {
            if (ActiveController == null)
            {
                return false;
            }

            if (ActiveController is WelcomeController)
            {
                return false;
            }

            // The check reads SessionController, which creates a selection session if none exists.
            if (SessionController.FittingController == null)
            {
                return false;
            }

            FittingDataManager dm = SessionController.FittingController.Model.FittingDataManager;
            if (dm != null)
            {
                FittingModel fittingModel = SessionController.FittingController.Model;
                foreach (Side side in dm.SupportedSide.GetSingleSideIterator())
                {
                    SideContext sideContext = fittingModel.GetSideContext(side);
                    if (sideContext.FittingInstrument.Source == FittingInstrumentSource.ServicedInstrument || sideContext.FittingInstrument.Source == FittingInstrumentSource.NewInstrument)
                    {
                        if (sideContext.WasSideOriginallyLive)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;

        }

        public bool AreWeInARemoteAsynchronousCloudFitting()
        {
            if (ActiveController == null)
            {
                return false;
            }

            if (ActiveController is WelcomeController)
            {
                return false;
            }

            if (SessionController.FittingController == null)
            {
                return false;
            }


            FittingDataManager dm = SessionController.FittingController.Model.FittingDataManager;
            if (dm != null)
            {
                FittingModel fittingModel = SessionController.FittingController.Model;
                foreach (Side side in dm.SupportedSide.GetSingleSideIterator())
                {
                    if (fittingModel.GetSideContext(side).FittingInstrument.CloudInformation.RemoteProgrammingRequest != null)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        public bool AreWeInARemoteSynchronousCloudFitting()
        {
            if (ActiveController == null)
            {
                return false;
            }

            if (ActiveController is WelcomeController)
            {
                return false;
            }

            if (SessionController.FittingController == null)
            {
                return false;
            }

            FittingDataManager dm = SessionController.FittingController.Model.FittingDataManager;
            if (dm != null)
            {
                FittingModel fittingModel = SessionController.FittingController.Model;
                foreach (Side side in dm.SupportedSide.GetSingleSideIterator())
                {
                    if (fittingModel.GetSideContext(side).FittingInstrument.CloudInformation.SynchronousRemoteProgrammingContext != null)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        public void InitializeModelingVentDueToAudiogramResolution()
        {
            FittingDataManager dm = SessionController.FittingController.Model.FittingDataManager;
            if (dm != null)
            {
                FittingModel fittingModel = SessionController.FittingController.Model;
                foreach (Side side in dm.SupportedSide.GetSingleSideIterator())
                {
                    SideContext sideContext = fittingModel.GetSideContext(side);
                    // The flag is set only around the vent initialization and is reset right after
                    // it.
                    sideContext.FittingInstrument.Instrument.Model.IsModelingInitializedFromAudiogramResolution = true;
                    sideContext.FittingInstrument.Instrument.Model.InitializeModelingVentDueToAudiogramResolution(null);
                    sideContext.FittingInstrument.Instrument.Model.IsModelingInitializedFromAudiogramResolution = false;
                }
            }
        }

        protected delegate bool NavigationCallback();
        
        public bool StartFittingIsInProgressDueToCrosChanges { get; set; }
        public bool PreventProgrammerReactivationDuringCrosRestart { get; set; }

        public bool SkipAudiogramConflict { get; set; }

        public bool IsInReceiverUpdate
        {
            get
            {
                return TopMostView.IsViewType(FittingViewType.ReceiverUpdate);
            }
        }

        public bool IsInAcousticOptions
        {
            get
            {
                return TopMostView.IsViewType(FittingViewType.AcousticOptions) ||
                    TopMostView.IsViewType(FittingViewType.AcousticOptionsDueToIncompleteReceiverChange);
            }
        }

        public bool IsInPerformanceUpdate
        {
            get
            {
                return TopMostView.IsViewType(FittingViewType.FirmwareUpgrade);
            }
        }

        public bool IsInSetToShipSettings
        {
            get
            {
                return TopMostView.IsViewType(FittingViewType.SetToShipSettings);
            }
        }

        public bool IsInSwapFit
        {
            get
            {
                return TopMostView.IsViewType(FittingViewType.SwapFit);
            }
        }

        public bool IsNavigating
        {
            get { return SessionController == null ? false : SessionController.IsNavigating; }
        }

        public bool IsWirelessConflictResolution
        {
            get
            {
                return TopMostView.IsViewType(FittingViewType.WirelessSettingConflictResolution);
            }
        }

        public bool IsRealEarMeasurement
        {
            get
            {
                return TopMostView.IsViewType(FittingViewType.AdvancedRealEarMeasurement) ||
                    TopMostView.IsViewType(FittingViewType.RealEarMeasurement);
            }
        }

        public bool IsAutoPathOrInitialFit
        {
            get
            {
                return TopMostView.IsViewType(FittingViewType.AutoPathReceiverChange) ||
                    TopMostView.IsViewType(FittingViewType.AutoPath) ||
                    TopMostView.IsViewType(FittingViewType.AutoPathPediatric) ||
                    TopMostView.IsViewType(FittingViewType.AutoPathInitial) ||
                    TopMostView.IsViewType(FittingViewType.AutoPathReceiverChangeInitial) ||
                    TopMostView.IsViewType(FittingViewType.AutoPathPediatricInitial) ||
                    TopMostView.IsViewType(FittingViewType.UserControlSettings) ||
                    TopMostView.IsViewType(FittingViewType.AcousticOptionsInitial) ||
                    TopMostView.IsViewType(FittingViewType.InitialExperienceManager);
            }
        }


        public bool SuppressRecoveryDialog
        {
            get
            {
                return IsInReceiverUpdate || IsInPerformanceUpdate || IsInSetToShipSettings || IsInSwapFit ||
                       SuppressRecoveryDialogDueToReceiverChange;
            }
        }

        public bool SuppressRecoveryDialogDueToReceiverChange { get; set; }

        /// <summary>
        /// If there is a live fitting this method will determine Cros transmitter side.
        /// </summary>
        /// <returns></returns>
        public Side? GetCrosTransmitterSideIfInFitting()
        {
            if (_sessionController != null && _sessionController.FittingController != null)
            {
                FittingModel fittingModel = _sessionController.FittingController.Model;
                if (fittingModel != null && fittingModel.Initialized)
                {
                    Side previousCrosDevice = fittingModel.CrosTransmitterSide;
                    // CrosTransmitterSide values other than Left or Right, such as None, give
                    // null.
                    if (previousCrosDevice == Side.Left || previousCrosDevice == Side.Right)
                    {
                        return previousCrosDevice;
                    }
                }
            }
            return null;
        }

		public ICloudRemoteProgrammingRequest GetCloudRemoteProgrammingRequest()
        {
            FittingDataManager dm = SessionController.FittingController.Model.FittingDataManager;
            if (dm != null)
            {
                // Returns null unless some side holds an asynchronous request. Otherwise it
                // returns the first side's request in iteration order.
                if(AreWeInARemoteAsynchronousCloudFitting() == false)
                {
                    return null;
                }

                FittingModel fittingModel = SessionController.FittingController.Model;
                foreach (Side side in dm.SupportedSide.GetSingleSideIterator())
                {
                    SideContext currentSideContext = fittingModel.GetSideContext(side);
                    if(currentSideContext?.FittingInstrument?.CloudInformation.RemoteProgrammingRequest != null)
                    {
                        return currentSideContext?.FittingInstrument?.CloudInformation?.RemoteProgrammingRequest;
                    }
                }
            }
            return null;
        }

        public ICloudPatient GetCloudPatient()
        {
            FittingDataManager dm = SessionController.FittingController.Model.FittingDataManager;
            if (dm != null)
            {
                if (AreWeInARemoteAsynchronousCloudFitting() == false)
                {
                    return null;
                }

                FittingModel fittingModel = SessionController.FittingController.Model;
                foreach (Side side in dm.SupportedSide.GetSingleSideIterator())
                {
                    SideContext currentSideContext = fittingModel.GetSideContext(side);
                    if (currentSideContext?.FittingInstrument?.CloudInformation.AssociatedPatient != null)
                    {
                        return currentSideContext?.FittingInstrument?.CloudInformation?.AssociatedPatient;
                    }
                }
            }
            return null;
        }
    }
}
