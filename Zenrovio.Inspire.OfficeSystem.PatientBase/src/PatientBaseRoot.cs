/*
 * Adapts the PatientBase office system to the Inspire office-system root through one shared
 * instance that the Instance property creates on first read. Initialize(object[]) builds the
 * PatientBase API from the launch settings. The private startup then settles how the database
 * starts, using SqlDatabaseManager and user dialogs, and fixes the locale. It connects a fresh
 * module wrapper and finally sets the user, client, title bar, starting item and current order.
 * Later, the patient browser, InvokeClient, ConnectToOfficeSystem and the notification handler all
 * reuse ConnectToPatientBaseOfficeSystem. They share the _canConnectToPatientBase flag, the
 * IsConnectedToPatientBaseOfficeSystem flag and the _patientBaseOfficeSystem wrapper. Each patient
 * change is pushed into PatientBaseClient.Instance and then out to the title bar, the
 * ActionUpdated event and the patient-changed event.
 */
using System;
using InspireStringEnums;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Reflection;
using Zenrovio.Framework;
using Zenrovio.Inspire.OfficeSystem.Noah3Compatibility;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Common;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Data;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Common;
using Zenrovio.Inspire.OfficeSystem.PatientBase.UI.DataTracking;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.UserPreferences;
using Zenrovio.Inspire.Main;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.OfficeSystem.Interfaces;
using Zenrovio.Framework.Logging;
using Zenrovio.PatientBase.Config;
using Zenrovio.Translation;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase
{
    /// <summary>
    /// Derives from OfficeSystemRoot and answers the cloud root contract with the short name "PB"
    /// and the current patient wrapper; the shared instance is released through
    /// DisposeCurrentInstance.
    /// </summary>
    public class PatientBaseRoot : OfficeSystemRoot, ICloudOfficeSystemRoot, IDisposable
    {
        #region Private Constants
        /// <summary>
        /// Placed between the translated client label and the patient name in the title bar built
        /// by UpdateTitleBarWithPatientName.
        /// </summary>
        private static readonly string SMALL_WHITESPACE = "  ";
        /// <summary>
        /// Placed before the translated client label, so the title text starts with ten spaces.
        /// </summary>
        private static readonly string LARGE_WHITESPACE = "          ";
        /// <summary>
        /// Returned by DescriptionSeparator, but only once the root has been initialized.
        /// </summary>
        private static readonly string PATIENTBASE_DESCRIPTION_SEPARATOR = " | ";
        /// <summary>
        /// Passed to LaunchWithAction by InvokeAudiogram and used in its error log;
        /// OfficeSystemHasNoahAudModuleInstalled matches the same text as a literal.
        /// </summary>
        private static readonly string ZENROVIOAUD_MODULE_NAME = "zenrovioaud";
        private static readonly string OFFICE_SYSTEM_NAME = "PatientBase";
        private static readonly string ROOT_DESCRIPTION = "PatientBase Office System Root";
        /// <summary>
        /// Message of the exception thrown when the private Initialize runs a second time.
        /// </summary>
        private static readonly string ALREADY_INITIALIZED = "The PatientBase Office System Root object has already been initialized.";
        /// <summary>
        /// Message of the exception thrown by DescriptionSeparator and PatientBaseOfficeSystem
        /// before SetInitialized(true) has run.
        /// </summary>
        private static readonly string NOT_INITIALIZED = "The PatientBase Office System Root object has not been initialized properly.";
        private static readonly string ACTION = "action";
        #endregion Private Constants

        #region Private Variables
        /// <summary>
        /// Holds the shared root; Instance fills it on first read and DisposeCurrentInstance
        /// disposes and clears it.
        /// </summary>
        private static PatientBaseRoot _instance = null;
        /// <summary>
        /// Module ID handed to Connect on every connection attempt; it stays 0 until the private
        /// Initialize stores it, so LaunchModuleIdentifier reads "0" before that.
        /// </summary>
        private int _moduleId = 0;
        /// <summary>
        /// Built by Initialize(object[]) before the startup sequence, because the database and
        /// locale dialogs there call into it; it can also be replaced through the PatientBaseApi
        /// setter.
        /// </summary>
        private IPatientBaseAPI _patientBaseApi = null;
        /// <summary>
        /// Connection wrapper; GetNewModuleAPIWrapper disconnects and disposes the old one before
        /// building a new one over the current PatientBaseApi.
        /// </summary>
        private IModuleAPI _patientBaseOfficeSystem = null;
        /// <summary>
        /// Created lazily by DataTrackingManager on first read.
        /// </summary>
        private PatientBaseDataTrackingManager _dataTrackingManager = null;
        /// <summary>
        /// Starts true and turns false only when PatientBase is unreachable at startup and the user
        /// chooses to go on; while false, ShowPatientBrowser returns true without doing anything
        /// and PatientChanged notifications are ignored.
        /// </summary>
        private bool _canConnectToPatientBase;
        #endregion Private Variables

        /// <summary>
        /// A null argument is raised after the current client changes or an audiogram module
        /// launches; otherwise the argument carries the notification that caused the raise.
        /// </summary>
        internal delegate void PatientBaseNotificationEventHandler(object sender, PatientBaseNotificationType? e);
        internal event PatientBaseNotificationEventHandler ActionUpdated;
        
        #region Constructor/Initialization
        /// <summary>
        /// Private, so Instance is the only way to build a root; the ContextChanged subscription is
        /// added after Initialize and lasts for the life of the object.
        /// </summary>
        private PatientBaseRoot()
        {
            _canConnectToPatientBase = true;
            IsLaunchedAsStandalone = false;

            Initialize();

            //Keep PatientBase metadata in sync with the currently selected locale.
            TranslationManager.ContextChanged += (object sender, EventArgs args) => UpdateTargetAudienceLocaleInDatabase();
        }

        /// <summary>
        /// This parameterless override runs from the constructor; the real startup happens later,
        /// when the host calls Initialize(object[]).
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            // Initialize PatientBaseLibrary down here so that localization that occurs inside its constructor is acknowledged. 
            PatientBaseLibrary.CreateInstance();
        }

        public override string DescriptionSeparator
        {
            get
            {
                // The flag is set near the start of the private Initialize, so this throws only
                // before startup has begun or after a startup that failed and rethrew.
                if (!IsInitialized)
                {
                    throw new OfficeSystemException(NOT_INITIALIZED);
                }

                return PATIENTBASE_DESCRIPTION_SEPARATOR;
            }
        }

        /// <summary>
        /// The array must hold, in this order, an int module ID, a Guid, a string module name and
        /// an action token; fewer items or other types make the index or casts throw before any
        /// state changes.
        /// </summary>
        public override bool Initialize(object[] initialSettings)
        {
            int moduleID = (int)initialSettings[0];
            Guid firstRunManufacturerGuid = (Guid)initialSettings[1];
            string moduleName = (string)initialSettings[2];
            IPatientBaseActionToken token = (IPatientBaseActionToken)initialSettings[3];
            // The API has to exist before the private Initialize runs, because that method calls
            // its dialogs and GetNewModuleAPIWrapper wraps it.
            _patientBaseApi = new PatientBaseAPI(moduleID, token, moduleName, UIObserver);
            return Initialize(moduleID, firstRunManufacturerGuid);
        }

        //should never be used in Office System that supports 'cloud' functionality (introduced in 27.2)
        private bool Initialize(int moduleId, Guid manufacturerGuid)
        {
            // Declared outside both try blocks so that the launch action can be disposed after a
            // successful startup.
            IActionWrapper firstAction = null;
            IOfficeSystemItem startingItem = null;
            if (IsInitialized)
            {
                throw new OfficeSystemException(ALREADY_INITIALIZED);
            }

            UserPreferencesManager.OfficeSystemSupportsDifferentPreferencesPerManufacturer = true;

            SetInitialized(true);

            // Stays Unknown if GetStartOperation throws; the exception is then logged and the
            // connect step below runs with Unknown.
            var databaseStart = StartupOperation.Unknown;

            var manufacturerInfo = ManufacturerInfos.Instance;
            var inspireManufacturerInformation = ManufacturerInfos.Instance.GetByModuleID(moduleId);
            ManufacturerInfos.Instance.SetInspireManufacturerInfoByManufacturerGUID(inspireManufacturerInformation.DocumentType_HIMSA_GUID);
            try
            {
                var databaseManager = new SqlDatabaseManager();
                databaseStart = databaseManager.GetStartOperation();
                // With no current database server installed, the user is informed and startup
                // stops with false.
                if (databaseStart == StartupOperation.LatestDatabaseServerNotInstalled)
                {
                    const string caption = "Login_FailedDescriptionTitle";
                    const string message = "Login_LatestDatabaseServerNotInstalled";
                    UIObserver.ShowPatientBaseUiMessageBox(message, caption, Zenrovio.Inspire.OfficeSystem.PatientBase.Common.ButtonTypes.OK, Zenrovio.Inspire.OfficeSystem.PatientBase.Common.IconTypes.Information);
                    return false;
                }
                else if (databaseStart == StartupOperation.CreateReplicatedDatabase)
                {
                    // The replicated-database case asks the user to pick an inactive database; the
                    // "RebootRequired" answer stops startup, and any other answer carries on as a
                    // normal StartUp.
                    var result = _patientBaseApi.ChooseInactiveDatabaseDialog();
                    if (result == "RebootRequired")
                    {
                        return false;
                    }

                    databaseStart = StartupOperation.StartUp;
                }

                // This is a separate if chain, so a StartUp turned from the replicated case skips
                // it and reaches the availability check below.
                if (databaseStart == StartupOperation.LegacyDatabaseUpgradeRequired)
                {
                    if(databaseManager.DatabaseToUpgradeAtStart != null)
                    {
                        var legacyDatabase = databaseManager.DatabaseToUpgradeAtStart;
                        var upgradeLegacyDatabase= _patientBaseApi.ShowLegacyDatabaseUpgradeDialog(legacyDatabase.DatabaseName);
                        // On acceptance the legacy database is activated and the server's database
                        // list is refreshed; a cloud-enabled database then needs a restart, so
                        // startup stops. Otherwise databaseStart stays
                        // LegacyDatabaseUpgradeRequired and is passed to Connect.
                        if (upgradeLegacyDatabase)
                        {
                            PatientBaseConfig.ActivateDatabase(legacyDatabase.DatabaseName);
                            LocalSqlServersMetadata.Instance.DefaultServer.RefreshDatabaseList();
                            if (legacyDatabase.IsCloudEnabled == true)
                            {
                                _patientBaseApi.ShowRestartRequiredPopupMessage();
                                return false;
                            }
                        }
                        else
                        {
                            // When the upgrade is declined, a true answer from the follow-up
                            // dialog switches to creating a new database and asks for the locale;
                            // a false answer stops startup.
                            if (LegacyDatabaseUpgradeFailed())
                            {
                                databaseStart = StartupOperation.CreateNewDatabase;
                                PromptForStartupSequenceLocale();
                            }
                            else
                            {
                                return false;
                            }
                        }
                    }
                    else if (databaseManager.MultipleInactiveDatabasesToUpgradeAtStart == true)
                    {
                        // A null name means the user picked no database, which leads to the same
                        // follow-up dialog as a declined single upgrade.
                        var selectedDbName = _patientBaseApi.UpgradeLegacyInactiveDatabaseDialog();
                        if (selectedDbName == null)
                        {
                            if (LegacyDatabaseUpgradeFailed())
                            {
                                databaseStart = StartupOperation.CreateNewDatabase;
                                PromptForStartupSequenceLocale();
                            }
                            else
                            {
                                return false;
                            }
                        }
                        else
                        {
                            PatientBaseConfig.ActivateDatabase(selectedDbName);
                            LocalSqlServersMetadata.Instance.DefaultServer.RefreshDatabaseList();
                        }
                    }
                    else if(databaseManager.MultipleInactiveDatabasesToUpgradeAtStart == false)
                    {
                        // No upgrade server is available, so the user is told and a new database
                        // is created after the locale prompt.
                        LegacyDatabaseUpgradeServerNotAvailable();
                        databaseStart = StartupOperation.CreateNewDatabase;
                        PromptForStartupSequenceLocale();
                    }
                }
                else if (databaseStart == StartupOperation.OpenRemovableDevice)
                {
                    // Opening from a removable device is refused with a message, and startup stops
                    // with false.
                    const string caption = "Login_FailedDescriptionTitle";
                    const string message = "Login_FailedDescription";
                    UIObserver.ShowPatientBaseUiMessageBox(message, caption, Zenrovio.Inspire.OfficeSystem.PatientBase.Common.ButtonTypes.OK, Zenrovio.Inspire.OfficeSystem.PatientBase.Common.IconTypes.Information);
                    return false;
                }
                else if (databaseStart != StartupOperation.CreateNewDatabase)
                {
                    // Reached for StartUp, Restore, Unknown and any other operation apart from
                    // CreateNewDatabase; a reachable PatientBase supplies the locale stored in the
                    // database.
                    if (IsPatientBaseAvailable())
                    {
                        SetStartupSequenceLocale();
                    }
                    else
                    {
                        const string caption = "Login_DatabaseCreationFailedTitle";
                        const string message = "Login_DatabaseCreationFailedDescription";
                        // When PatientBase is unreachable, answering No stops startup. Answering
                        // Yes goes on in disconnected mode: a wrapper is still built and the
                        // module ID stored, but the connect block below is skipped.
                        var showPbMenu = UIObserver.ShowPatientBaseUiMessageBox(message, caption, Zenrovio.Inspire.OfficeSystem.PatientBase.Common.ButtonTypes.YesNo, Zenrovio.Inspire.OfficeSystem.PatientBase.Common.IconTypes.Exclamation);
                        if (!showPbMenu)
                        {
                            return false;
                        }

                        GetNewModuleAPIWrapper();
                        _moduleId = moduleId;
                        _canConnectToPatientBase = false;
                        IsConnectedToPatientBaseOfficeSystem = false;
                    }

                    if (databaseStart == StartupOperation.Restore)
                    {
                        // A restored, disabled database needs the user's consent; accepting turns
                        // the start into CreateNewDatabase for Connect.
                        var launchDatabasePopup = UIObserver.ShowDisabledDatabaseDialog();
                        if (!launchDatabasePopup)
                        {
                            return false;
                        }

                        databaseStart = StartupOperation.CreateNewDatabase;
                    }
                }
                else
                {
                    // A new database has no stored locale, so the user is asked for one unless
                    // first-run values already exist.
                    PromptForStartupSequenceLocale();
                }
            }
            catch (Exception e)
            {
                // The error is only logged, so startup carries on into the connect step with
                // whatever databaseStart was reached.
                BasicLogManager.GetLogger(typeof(PatientBaseRoot)).Error($"PB Error getting database start up settings: {e.Message}");
            }

            try
            {
                if (_canConnectToPatientBase)
                {
                    // A fresh wrapper is built and the connected flag is cleared so that
                    // ConnectToPatientBaseOfficeSystem does not return early; a false result from
                    // it stops startup.
                    GetNewModuleAPIWrapper();
                    _moduleId = moduleId;
                    IsConnectedToPatientBaseOfficeSystem = false;
                    if (!ConnectToPatientBaseOfficeSystem(true, false, false, databaseStart))
                    {
                        return false;
                    }

                    if (_patientBaseOfficeSystem.CurrentSession.IsSet())
                    {
                        // DateTime.MinValue is taken as a session with no date, so the current
                        // time is used instead.
                        if (_patientBaseOfficeSystem.CurrentSession.ActionGroup == DateTime.MinValue)
                        {
                            SetCurrentSessionDate(DateTime.Now);
                        }
                        else
                        {
                            SetCurrentSessionDate(_patientBaseOfficeSystem.CurrentSession.ActionGroup);
                        }
                    }

                    // The launch info can name another module, whose manufacturer then replaces
                    // the one found from the launch module ID.
                    if (_patientBaseOfficeSystem.GetLaunchInfoModuleID().HasValue)
                    {
                        inspireManufacturerInformation = manufacturerInfo.GetByModuleID(_patientBaseOfficeSystem.GetLaunchInfoModuleID().Value);
                        // A ModuleID of int.MinValue is how the lookup reports no match, so the
                        // fixed fallback module ID below is used.
                        if (inspireManufacturerInformation.ModuleID == int.MinValue)
                        {
                            inspireManufacturerInformation = manufacturerInfo.GetByModuleID(589836);
                        }
                    }
                }
                ManufacturerInfos.Instance.SetInspireManufacturerInfoByManufacturerGUID(inspireManufacturerInformation.DocumentType_HIMSA_GUID);

                IOfficeSystemUser user = new PatientBaseOfficeSystemUser();
                SetCurrentUser(user);

                // Must run before UpdateTitleBarWithPatientName, which reads the patient name from
                // CurrentClient.
                SetCurrentClient();

                UpdateTitleBarWithPatientName();

                OnBeginResourceLocalization(EventArgs.Empty);

                // Items and orders are only set up when connected; in disconnected mode the root
                // starts without a starting item or order.
                if (IsConnectedToPatientBaseOfficeSystem)
                {
                    SetVersion(PatientBaseLibrary.GetPatientBaseVersion());
                    firstAction = ActionWrapper.Wrap(_patientBaseOfficeSystem.GetLaunchInfoAction());
                    if (firstAction != null)
                    {
                        // For the listed data type codes, a sync error message is shown and no
                        // starting item is set.
                        if ((int)firstAction.DataTypeCode == 260 ||
                            (int)firstAction.DataTypeCode == 300 ||
                            (int)firstAction.DataTypeCode == 301 ||
                            (int)firstAction.DataTypeCode == 302)
                        {
                            UIObserver.ShowUIMessageBox(UITranslator.GetString(InspireStringKeys.PatientBaseSyncErrorTitle), UITranslator.GetString(InspireStringKeys.PatientBaseSyncInvalidCodeSFError), Zenrovio.Inspire.OfficeSystem.PatientBase.Common.ButtonTypes.OK, Zenrovio.Inspire.OfficeSystem.PatientBase.Common.IconTypes.Information);
                        }
                        else
                        {
                            // Then walks up the parent chain from the starting item and makes the
                            // first Order it meets the current order, fetching it first if it
                            // still needs data.
                            startingItem = Noah3CompatibilityLibrary.DeserializeItem(firstAction);
                            SetStartingItem(startingItem);

                            // Find the containing order, if any, for this item and set it as the current order.
                            for (IOfficeSystemBaseItem item = startingItem; item != null; item = item.Parent)
                            {
                                if (item.SpecificType == OfficeSystemType.Order)
                                {
                                    if (item.NeedsFetch)
                                    {
                                        item.Fetch();
                                    }
                                    SetCurrentOrder((IOfficeSystemOrder)item);
                                    break;
                                }
                            }
                        }
                    }

                    // If we didn't find a containing order OR this Office System does not have a current order, 
                    // create a new temporary one and set it as current
                    if(CurrentOrder == null)
                    {
                        // CurrentOrder may still be null when there was no launch action, when it
                        // had one of the listed codes, or when no order contains the item.
                        SetCurrentOrder(CreateOrder());
                    }
                }
            }
            catch (Exception e)
            {
                BasicLogManager.GetLogger(typeof(PatientBaseRoot)).Error($"PB Initialization error: {e.Message}");
                // Any failure in the connect and setup phase resets the initialized flag before
                // rethrowing, so Initialize can be called again.
                SetInitialized(false);
                throw;
            }

            // Reached only on success; the launch action is not disposed on the early-return or
            // exception paths.
            firstAction?.Dispose();
            return true;
        }

        /// <summary>
        /// Returns the boolean result of the message box itself; the caption and message are keys
        /// resolved by the observer.
        /// </summary>
        private bool LegacyDatabaseUpgradeFailed()
        {
            const string caption = "Login_FailedDescriptionTitle";
            const string message = "Login_InitialUpgradeCancelled";
            var upgradeCancelled = UIObserver.ShowPatientBaseUiMessageBox(message, caption, ButtonTypes.YesNoCancel, IconTypes.Information);
            return upgradeCancelled;
        }

        /// <summary>
        /// Only informs the user; the dialog's result does not change what the caller does next.
        /// </summary>
        private void LegacyDatabaseUpgradeServerNotAvailable()
        {
            const string caption = "Login_FailedDescriptionTitle";
            const string message = "Login_InitialUpgradeServerNotAvailable";
            var upgradeCancelled = UIObserver.ShowPatientBaseUiMessageBox(message, caption, ButtonTypes.OK, IconTypes.Information);
        }
        #endregion Constructor/Initialization


        #region PatientBaseRoot public properties

        [Obfuscation(Exclude=true)]
        public static PatientBaseRoot Instance
        {
            // Builds the root on first read, which also runs the parameterless Initialize and
            // subscribes to locale changes; later reads return the same object until
            // DisposeCurrentInstance clears it.
            get
            {
                if (_instance == null)
                {
                    _instance = new PatientBaseRoot();
                }
                return _instance;
            }
        }

        public bool UserIsLoggedIn { get; private set; }

        public PatientBaseRole CurrentUserRole
        {
            get
            {
                // Falls back to NotAssigned when there is no API yet or no user is logged in.
                if (PatientBaseApi != null && PatientBaseApi.CurrentUser != null)
                {
                    return PatientBaseApi.CurrentUser.Role;
                }
                return PatientBaseRole.NotAssigned;
            }
        }

        public IPatientBaseObserver UIObserver { get; set; }

        public PatientBaseDataTrackingManager DataTrackingManager
        {
            get { return _dataTrackingManager ?? (_dataTrackingManager = new PatientBaseDataTrackingManager()); }
        }

        public override string OfficeSystemName
        {
            get { return PatientBaseRoot.OFFICE_SYSTEM_NAME; }
        }

        public override bool OfficeSystemSupportsSwitchingClients
        {
            get { return true; }
        }

        public override bool OfficeSystemSupportsNoahAudModule
        {
            get { return true; }
        }

        public override bool OfficeSystemHasNoahAudModuleInstalled
        {
            get
            {
                if (PatientBaseApi != null)
                {
                    // Lower-cases each module name and looks for the text anywhere in it, so both
                    // "ZenrovioAud" and "myzenrovioaud2" count; with no API the answer is false.
                    foreach (IPatientBaseModule module in PatientBaseApi.Modules)
                    {
                        if (module.Name.ToLowerInvariant().Contains("zenrovioaud"))
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
        }

        public bool IsConnectedToPatientBaseOfficeSystem { get; set; }

        internal IModuleAPI PatientBaseOfficeSystem
        {
            get
            {
                // Throws before initialization, even though the wrapper field may already be set.
                if (!IsInitialized)
                {
                    throw new OfficeSystemException(NOT_INITIALIZED);
                }

                return _patientBaseOfficeSystem;
            }
        }

        /// <summary>
        /// Checked by the PatientChanged notification: only when it is true does the root reconnect
        /// and reload the patient after disconnecting.
        /// </summary>
        internal bool PatientHasChanged{ get; set; }

        /// <summary>
        /// Read only on connection failure; when true, ConnectToPatientBaseOfficeSystem reports
        /// success even though it is left disconnected.
        /// </summary>
        public bool InitialLoginWasCancelled { get; set; }

        /// <summary>
        /// Read only on connection failure, after InitialLoginWasCancelled; when true, the connect
        /// attempt reports false without any prompt.
        /// </summary>
        public bool ExitApplication { get; set; }

        public Guid SessionToken
        {
            // Reads through the API with no null check, so reading this before the API is set
            // throws a NullReferenceException.
            get { return PatientBaseApi.SessionToken; }
        }

        public IPatientBaseUser CurrentPatientBaseUser
        {
            get { return PatientBaseApi.CurrentUser; }
        }

        public IPatientBaseAPI PatientBaseApi
        {
            get { return _patientBaseApi; }
            set { _patientBaseApi = value; }
        }

        /// <summary>
        /// Identifiers are never reported as in use, whatever the input.
        /// </summary>
        public bool IsIdentifierInUse(string identifier)
        {
            
            // Sync only allowed to create/search local Patients only.
            return false;
        }

        public bool SelectPatientUsingIdentifier(string identifier, out bool isPatientLocked)
        {
            int totalResultsReturned;

            // Sync ignores 'locked' patient information
            IList<IPatientBasePatient> localPatients = _patientBaseApi.GetRecentPatientDataForRange(0, -1, out totalResultsReturned);

            IPatientBasePatient selectedPatient = null;
            foreach (IPatientBasePatient patient in localPatients)
            {
                if (patient.ID.ToString() == identifier)
                {
                    selectedPatient = patient;
                    break;
                }
            }

            if (selectedPatient != null)
            {
                // On a match, the patient becomes current in PatientBase and is then copied into
                // the shared client, the title bar and the patient-changed event, in that order.
                _patientBaseApi.SetCurrentPatient(selectedPatient);

                // Populate information into Inspire world
                PatientBaseClient.Instance.Fetch();
                SetCurrentClient(PatientBaseClient.Instance);
                UpdateTitleBarWithPatientName();

                // Alert Noah3.0.x listeners to item updates
                RaisePatientChangedEvent();
            }

            // Always false, because locking is not checked here.
            isPatientLocked = false;

            return (selectedPatient != null);
        }

        public override bool SupportsRemoteProgrammingIntegration
        {
            get { return true; }
        }

        public bool IsPatientSelected
        {
            get { return this.HasCurrentClient; }
        }

        public string LaunchModuleIdentifier
        {
            // Formatted with the invariant culture, so the value is the same under any UI locale.
            get { return _moduleId.ToString(CultureInfo.InvariantCulture); }
        }
        #endregion PatientBaseRoot public properties

        #region ICloudOfficeSystemRoot Interface Implementation
        public string CloudOfficeSystemName { get { return "PB"; } }

        public ICloudOfficeSystemClient CloudClient
        {
            // A direct cast, so a current patient of any other type throws an
            // InvalidCastException.
            get { return (PatientBasePatientWrapper)_patientBaseOfficeSystem.CurrentPatient; }
        }
        #endregion ICloudOfficeSystemRoot Interface Implementation

        /// <summary>
        /// Provides a means of stopping the process and removing item local to the process.
        /// </summary>
        public static void DisposeCurrentInstance()
        {
            // After this, the next read of Instance builds a brand-new root that must be
            // initialized again.
            if (_instance != null)
            {
                _instance.Dispose();
                _instance = null;
            }
        }

        /// <summary>
        /// Attempts to determine the cause of an exception.
        /// </summary>
        /// <param name="ex">The exception object thrown.</param>
        /// <param name="exceptionCause">Out Param: The cause of the exception.</param>
        /// <returns>result is true if matching cause was found or is assumed, otherwise false.</returns>
        public override bool TryGetExceptionCause(Exception ex, out string exceptionCause)
        {
            // For access-denied errors the exception's own message is used as the cause; all other
            // errors go to the base class.
            if (ex is UnauthorizedAccessException)
            {
                exceptionCause = ex.Message;
                return true;
            }

            return base.TryGetExceptionCause(ex, out exceptionCause);
        }

        #region PatientBaseRoot public methods

        public override string ToString()
        {
            return ROOT_DESCRIPTION;
        }

        public override bool PromptForCurrentPatientIfNecessary()
        {
            // The browser is used here only to pick a patient, so session selection is turned off
            // before showing it.
            if (!HasCurrentClient)
            {
                IsPatientBrowserSessionSelectionEnabled = false;
                return ShowPatientBrowser();
            }

            return true;
        }

        public override bool InvokeAudiogram()
        {
            System.Action customizeAction = null;

            try
            {
                // A patient must be chosen before launching; if the browser is cancelled or fails,
                // the audiogram is not opened.
                if (!HasCurrentClient)
                {
                    IsPatientBrowserSessionSelectionEnabled = false;
                    if (!ShowPatientBrowser())
                    {
                        return false;
                    }
                }

                // The launch may hand back a customize action, which runs only after listeners
                // have been told through ActionUpdated; a false launch returns false without
                // raising anything.
                if (_patientBaseOfficeSystem.LaunchWithAction(ZENROVIOAUD_MODULE_NAME, out customizeAction))
                {
                    if (ActionUpdated != null)
                    {
                        ActionUpdated(this, null);
                    }

                    if (customizeAction != null)
                    {
                        customizeAction();
                    }
                    return true;
                }

                return false;
            }
            catch (Exception ex)
            {
                // Logs the module name and the full exception, then rethrows it to the caller.
                BasicLogManager.GetLogger(GetType()).Error($"Unable to open {ZENROVIOAUD_MODULE_NAME}, exception={ex}");
                throw;
            }
        }

        /// <summary>
        /// Filled when the user picks a session in the browser; InvokeClient and
        /// ConnectToOfficeSystem read it together with PatientBrowserSessionSelected and clear both
        /// once used.
        /// </summary>
        public IPatientBaseAction PatientBrowserSessionAction { get; set; }

        public bool PatientBrowserSessionSelected { get; set; }

        /// <summary>
        /// Turned off when the browser is only needed to pick a patient, as in
        /// PromptForCurrentPatientIfNecessary and InvokeAudiogram, and turned on by InvokeClient
        /// and ConnectToOfficeSystem.
        /// </summary>
        public bool IsPatientBrowserSessionSelectionEnabled { get; set; }

        public override void InvokeClient(InvokeClientReturnScreen returnScreen)
        {
            if (!IsConnectedToPatientBaseOfficeSystem)
            {
                // Tries to reconnect with the preferences warning and the menu; if that fails, the
                // user is told and the method returns without showing the browser.
                ConnectToPatientBaseOfficeSystem(false, true, true, StartupOperation.StartUp);
                if (!IsConnectedToPatientBaseOfficeSystem)
                {
                    UIObserver.ShowPatientBaseUiMessageBox("Login_UnableToConnect", "PatientBaseMenu_MainMenuItem", ButtonTypes.OK, IconTypes.Information);
                    return;
                }
            }

            IsPatientBrowserSessionSelectionEnabled = true;

            // If no patient then force patient browser but do not inherit back button behavior
            if (!_patientBaseOfficeSystem.CurrentPatient.IsSet() || _patientBaseOfficeSystem.CurrentPatient.LastName.Equals(string.Empty))
            {
                if (ShowPatientBrowser())
                {
                    if (PatientBrowserSessionSelected && PatientBrowserSessionAction != null)
                    {
                        // A session picked in the browser is wrapped and turned into an item, and
                        // the app navigates to that item's default screen; both browser fields are
                        // then cleared so the next browse starts fresh.
                        var openAction = new PatientBaseActionWrapper(PatientBrowserSessionAction);
                        var navigationItem = Noah3CompatibilityLibrary.DeserializeItem(ActionWrapper.Wrap(openAction));
                        if (navigationItem != null)
                        {
                            InspireController.Instance.NavigateToDefaultScreenForItem(navigationItem);
                        }

                        PatientBrowserSessionSelected = false;
                        PatientBrowserSessionAction = null;
                    }
                    else
                    {
                        // With no session picked, the returnScreen argument decides between the
                        // welcome screen and remote programming.
                        if (returnScreen == InvokeClientReturnScreen.Welcome)
                        {
                            UIObserver.NavigateToWelcome(true);
                        }
                        else
                        {
                            UIObserver.NavigateToRemoteProgramming(true);
                        }
                    }
                }
            }
            // If patient is loaded
            else
            {
                bool saveCurrentSession = true;
                // The save question appears only when a session is active; answering No leaves the
                // current patient and screen unchanged.
                if (UIObserver.IsSessionActive())
                {
                    saveCurrentSession = UIObserver.ShowSaveDialog(UITranslator.GetString(InspireStringKeys.Login_InspireSaveSessionQuestion));
                }

                if (saveCurrentSession)
                {
                    // User wants to switch patients
                    if (ShowPatientBrowser())
                    {
                        if (PatientBrowserSessionSelected && PatientBrowserSessionAction != null)
                        {
                            var openAction = new PatientBaseActionWrapper(PatientBrowserSessionAction);
                            var navigationItem = Noah3CompatibilityLibrary.DeserializeItem(ActionWrapper.Wrap(openAction));
                            if (navigationItem != null)
                            {
                                InspireController.Instance.NavigateToDefaultScreenForItem(navigationItem);
                            }

                            PatientBrowserSessionSelected = false;
                            PatientBrowserSessionAction = null;
                        }
                        else
                        {
                            if (returnScreen == InvokeClientReturnScreen.Welcome)
                            {
                                UIObserver.NavigateToWelcome(true);
                            }
                            else
                            {
                                UIObserver.NavigateToRemoteProgramming(true);
                            }
                        }
                    }
                    // User does not want to switch patients.
                    else
                    {
                        // When the user keeps the current patient, navigation happens only if the
                        // controller lost its active controller or view.
                        Controller activeController = InspireController.Instance.ActiveController;
                        var activeView = InspireController.Instance.ActiveView;

                        // The InspireController forgets what the active view is sometimes, 
                        // but the controller is never lost unless the back button was hit
                        if (activeController == null || activeView == null)
                        {
                            if (returnScreen == InvokeClientReturnScreen.Welcome)
                            {
                                UIObserver.NavigateToWelcome(true);
                            }
                            else
                            {
                                UIObserver.NavigateToRemoteProgramming(true);
                            }
                        }
                    }
                }
            }
        }

        public override void Shutdown()
        {
            // Disconnects only when a wrapper exists and the connected flag is set; otherwise
            // shutdown does nothing.
            if (_patientBaseOfficeSystem != null && IsConnectedToPatientBaseOfficeSystem)
            {
                BasicLogManager.GetLogger(GetType()).Info("PatientBase Shutdown: Inspire requesting disconnection from PatientBase...");
                DisconnectFromPatientBaseOfficeSystem();
                BasicLogManager.GetLogger(GetType()).Info("PatientBase Shutdown: Disconnected.");
            }
        }

        public override bool ConnectToOfficeSystem()
        {
            // Returns at once when already connected with a client; otherwise the browser is shown
            // so that a patient can be picked.
            if (IsConnectedToPatientBaseOfficeSystem && HasCurrentClient)
            {
                return true;
            }

            this.IsPatientBrowserSessionSelectionEnabled = true;

            // If no patient then force patient browser so user can 'work' on something
            if (ShowPatientBrowser())
            {
                if (PatientBrowserSessionSelected && PatientBrowserSessionAction != null)
                {
                    var openAction = new PatientBaseActionWrapper(PatientBrowserSessionAction);
                    var navigationItem = Noah3CompatibilityLibrary.DeserializeItem(ActionWrapper.Wrap(openAction));

                    // The fields are cleared before navigating. False tells the caller that
                    // navigation to the picked session has already been handled here.
                    PatientBrowserSessionSelected = false;
                    PatientBrowserSessionAction = null;

                    if (navigationItem != null)
                    {
                        InspireController.Instance.NavigateToDefaultScreenForItem(navigationItem);
                    }

                    return false;
                }
                else
                {
                    // A patient was picked without a session, so the caller can go on.
                    return true;
               }
            }
            return false;
        }
        #endregion PatientBaseRoot public methods

        #region PatientBaseRoot internal members

        internal void UpdateTitleBarWithPatientName()
        {
            string patientName = string.Empty;
            // Reads through Instance instead of this; a missing client or an empty last name sets
            // an empty title.
            if (Instance.CurrentClient != null && !string.IsNullOrEmpty(Instance.CurrentClient.LastName))
            {
                // Patient name format "Patient:              [Last Name], [First Name]" to align them nicely
                patientName = LARGE_WHITESPACE + UITranslator.GetString(InspireStringKeys.Client) + SMALL_WHITESPACE + Instance.CurrentClient.LastName + ", " + Instance.CurrentClient.FirstName;
            }
            UIObserver.SetTitle(patientName);
        }

        internal static IManufacturerInfo GetManufacturerInfo(IAction action)
        {
            // An action that is not set throws ArgumentNullException naming "action".
            if (!action.IsSet())
            {
                throw new ArgumentNullException(ACTION);
            }
            try
            {
                IModule module = action.Module;
                if (module.IsSet())
                {
                    // Any error while reading the module is logged and swallowed; with no module
                    // set, or after an error, an empty ManufacturerInfo is returned instead of
                    // null.
                    return ManufacturerInfos.Instance.GetByModuleID(module.ModuleId);
                }
            }
            catch (Exception)
            {
                BasicLogManager.GetLogger(typeof(ManufacturerInfo)).SwallowedExceptionDebug(1, "");
            }
            return new ManufacturerInfo();
        }

        public bool ShowPatientBrowser()
        {
            // In disconnected mode there is nothing to browse, so this reports success without
            // changing the client.
            if (!_canConnectToPatientBase)
            {
                return true;
            }

            // If connection to PatientBase was not established on application startup, then attempt to connect here
            if (!IsConnectedToPatientBaseOfficeSystem)
            {
                // Reconnects with the menu but without the preferences warning; success is judged
                // by the connected flag, not by the return value.
                ConnectToPatientBaseOfficeSystem(false, false, true, StartupOperation.StartUp);
                if (!IsConnectedToPatientBaseOfficeSystem)
                {
                    UIObserver.ShowPatientBaseUiMessageBox("Login_UnableToConnect", "PatientBaseMenu_MainMenuItem", ButtonTypes.OK, IconTypes.Information);
                    return false;
                }
            }

            IPatient patient;
            // The chosen patient comes back through the out parameter; null means none was chosen,
            // and the client is left as it was.
            _patientBaseOfficeSystem.SetPatientByInfo(null, out patient);
            if (patient == null)
            {
                return false;
            }

            // Populate information into Inspire world
            PatientBaseClient.Instance.Fetch();
            // After the client is set, listeners get ActionUpdated with null, then the title bar
            // is updated and the patient-changed event is raised.
            SetCurrentClient(PatientBaseClient.Instance);
            // Alert listeners to item updates
            if (ActionUpdated != null)
            {
                ActionUpdated(this, null);
            }
            UpdateTitleBarWithPatientName();
            RaisePatientChangedEvent();

            return true;
        }

        internal void OnEventPublisher_Notify(PatientBaseNotificationType notification)
        {
            // Starts true, so cases that do not capture the earlier state behave as if a patient
            // was already present.
            bool hadCurrentPatient = true;

            switch (notification)
            {
                // Action and session-save notifications are only passed on to ActionUpdated
                // listeners, with the notification itself as the argument.
                case PatientBaseNotificationType.ActionSaved:
                case PatientBaseNotificationType.ActionDeleted:
                case PatientBaseNotificationType.ActionChanged:
                case PatientBaseNotificationType.ActionRestored:
                case PatientBaseNotificationType.NoahSessionSaved:
                    if (ActionUpdated != null)
                    {
                        ActionUpdated(this, notification);
                    }
                    break;
                case PatientBaseNotificationType.PatientChanged:
                    // Ignored in disconnected mode; otherwise the root always disconnects and
                    // reconnects only when PatientHasChanged is set, so it stays disconnected when
                    // the flag is false.
                    if (_canConnectToPatientBase == false)
                    {
                        break;
                    }
                    DisconnectFromPatientBaseOfficeSystem();
                    if (PatientHasChanged)
                    {
                        GetNewModuleAPIWrapper();
                        // If the reconnect fails, the handler stops with the root disconnected and
                        // the client unchanged.
                        bool connected = ConnectToPatientBaseOfficeSystem(false, false, true, StartupOperation.StartUp);
                        if (!connected)
                        {
                            break;
                        }

                        // Save patient status before updating PatientBaseClient
                        hadCurrentPatient = HasCurrentClient;

                        // Populate information into Inspire world
                        PatientBaseClient.Instance.Fetch();
                        SetCurrentClient(PatientBaseClient.Instance);
                        if (ActionUpdated != null)
                        {
                            ActionUpdated(this, null);
                        }
                        UpdateTitleBarWithPatientName();
                        // Any patient change returns the UI to the welcome screen before the
                        // session date is refreshed.
                        UIObserver.NavigateToWelcome(true);

                        if (_patientBaseOfficeSystem.CurrentSession.IsSet())
                        {
                            if (_patientBaseOfficeSystem.CurrentSession.ActionGroup == DateTime.MinValue)
                            {
                                SetCurrentSessionDate(DateTime.Now);
                            }
                            else
                            {
                                SetCurrentSessionDate(_patientBaseOfficeSystem.CurrentSession.ActionGroup);
                            }
                        }

                        if (hadCurrentPatient)
                        {
                            // Raise the Patient Changed Event only if the Patient had some value.
                            RaisePatientChangedEvent();
                        }
                    }
                    break;
                case PatientBaseNotificationType.SwitchPatients:
                    // Same save question as in InvokeClient; declining keeps the current patient
                    // and raises nothing.
                    bool saveCurrentSession = true;
                    if (UIObserver.IsSessionActive())
                    {
                        saveCurrentSession = UIObserver.ShowSaveDialog(UITranslator.GetString(InspireStringKeys.Login_InspireSaveSessionQuestion));
                    }

                    if (saveCurrentSession)
                    {
                        if (ActionUpdated != null)
                        {
                            ActionUpdated(this, notification);
                        }
                        // Save patient status before updating PatientBaseClient
                        hadCurrentPatient = HasCurrentClient;

                        // Populate information into Inspire world
                        PatientBaseClient.Instance.Fetch();
                        SetCurrentClient(PatientBaseClient.Instance);
                        UpdateTitleBarWithPatientName();

                        if (hadCurrentPatient)
                        {
                            // Raise the Patient Changed Event only if the Patient had some value.
                            RaisePatientChangedEvent();
                        }

                        UIObserver.NavigateToWelcome(true);
                    }
                    break;
                // Switches the client with no save question and no patient-changed event, and
                // without moving the UI to the welcome screen.
                case PatientBaseNotificationType.SwitchPatientsWithoutCheckingForEditWindow:
                    if (ActionUpdated != null)
                    {
                        ActionUpdated(this, notification);
                    }
                    // Populate information into Inspire world
                    PatientBaseClient.Instance.Fetch();
                    SetCurrentClient(PatientBaseClient.Instance);
                    UpdateTitleBarWithPatientName();
                    break;
                case PatientBaseNotificationType.SessionLocked:
                    // nothing to do here
                    break;
                case PatientBaseNotificationType.SafeToClose:
                    // Raises the closing event before logging; exceptions from closing handlers
                    // are swallowed inside SafeToClose.
                    SafeToClose();
                    BasicLogManager.GetLogger(GetType()).Info("Received SafeToClose event from Noah");
                    break;
                case PatientBaseNotificationType.PatientModified:
                    // this is not supported by Office System but may in the future
                    break;
                // Listeners get the notification first, and the session date is refreshed
                // afterwards with the same MinValue-to-now rule as at startup.
                case PatientBaseNotificationType.SessionChanged:
                case PatientBaseNotificationType.SessionCreated:
                    // Notify with the updated PatientBase Notification Type
                    if (ActionUpdated != null)
                    {
                        ActionUpdated(this, notification);
                    }

                    if (_patientBaseOfficeSystem.CurrentSession.IsSet())
                    {
                        if (_patientBaseOfficeSystem.CurrentSession.ActionGroup == DateTime.MinValue)
                        {
                            SetCurrentSessionDate(DateTime.Now);
                        }
                        else
                        {
                            SetCurrentSessionDate(_patientBaseOfficeSystem.CurrentSession.ActionGroup);
                        }
                    }
                    break;
                default:
                    break;
            }
        }


        public override OfficeSystemRawAudiogramData GetRawAudiogramData()
        {
            // if the Office System is capable of retrieving an AudiogramData, then tell it to get the current AudiogramData
            if (CanRetrieveAudiogram)
            {
                return PatientBaseLibrary.Instance.GetRawAudiogram();
            }

            return null;
        }
#endregion PatientBaseRoot internal members

        #region PatientBaseRoot private methods

        private string GetVersionString()
        {
            // The entry assembly can be null when the code is called from unmanaged code, so the
            // running assembly's version is used then.
            Assembly assembly = Assembly.GetEntryAssembly();
            if (assembly == null)
            {
                assembly = Assembly.GetExecutingAssembly();
            }
            return assembly.GetName().Version.ToString();
        }

        private void SetCurrentClient()
        {
            IOfficeSystemClient officeSystemClient = null;

            IPatient patientInPB = null;

            // In standalone mode the user is asked whether to go on with the patient already
            // selected in PatientBase; any other answer than yes clears the client.
            if (IsConnectedToPatientBaseOfficeSystem && IsLaunchedAsStandalone)
            {
                try
                {
                    // Errors reading the patient are ignored, leaving patientInPB null.
                    patientInPB = Instance.PatientBaseOfficeSystem.CurrentPatient;
                }
                catch
                {
                }

                if (patientInPB.IsSet())
                {
                    string message = string.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringKeys.Login_ContinuePatientWorkflow), patientInPB.LastName, patientInPB.FirstName);
                    var result = UIObserver.ShowUIMessageBox(message, UITranslator.GetString(InspireStringKeys.Redirect), ButtonTypes.YesNoCancel, IconTypes.Question);
                    if (!result)
                    {
                        SetCurrentClient(officeSystemClient);
                        return;
                    }
                }
            }

            // Otherwise the shared client is loaded from PatientBase; a failed fetch is logged and
            // leaves no current client.
            try
            {
                PatientBaseClient.Instance.Fetch();
                officeSystemClient = PatientBaseClient.Instance;
            }
            catch (Exception)
            {
                BasicLogManager.GetLogger(GetType()).SwallowedExceptionDebug(1, "");
                officeSystemClient = null;
            }
            SetCurrentClient(officeSystemClient);
        }

        private void GetNewModuleAPIWrapper()
        {
            // The old wrapper is disconnected and disposed before being replaced; the new wrapper
            // reads PatientBaseApi as it is at this moment.
            if (_patientBaseOfficeSystem != null)
            {
                _patientBaseOfficeSystem.Disconnect();
                _patientBaseOfficeSystem.Dispose();
            }

            _patientBaseOfficeSystem = new PatientBaseOfficeSystemWrapper(PatientBaseApi);
        }

        private bool IsPatientBaseAvailable()
        {
            return PatientBaseAPI.CanConnectToPatientBase();
        }

        /// <summary>
        /// Returns true at once when already connected. On failure it returns true when the initial
        /// login was cancelled, false when the app is exiting, the Yes/No answer when
        /// showErrorPrompt is set, and true otherwise. Callers must therefore check
        /// IsConnectedToPatientBaseOfficeSystem, not only the result.
        /// </summary>
        private bool ConnectToPatientBaseOfficeSystem(bool showErrorPrompt, bool showPreferencesWarningOnConnect, bool createMenu, StartupOperation pbStartupOperation)
        {
            try
            {
                if (IsConnectedToPatientBaseOfficeSystem)
                {
                    return true;
                }

                try
                {
                    // Looks up both first-run properties on the runtime type by reflection; if
                    // either is missing, the incompatibility message is shown and no connection is
                    // made. Errors during the lookup are only logged.
                    if ((GetType().GetProperty("FirstRunTargetAudience") == null) || (GetType().GetProperty("FirstRunLocale") == null))
                    {
                        // Office System is an older version, reinstall.
                        UIObserver.ShowIncompatiblePatientBaseMessageBox();
                        return false;
                    }
                }
                catch (Exception ex)
                {
                    BasicLogManager.GetLogger(GetType()).Warn($"PatientBase - Error connecting to PatientBase, exception={ex}");
                }

                // The flags are set only after Connect returns; if it throws, the catch below
                // clears the connected flag.
                _patientBaseOfficeSystem.Connect(_moduleId, pbStartupOperation);
                IsConnectedToPatientBaseOfficeSystem = true;
                ConnectionOccured = true;
                if (createMenu)
                {
                    UIObserver.CreatePatientBaseMenu();
                }

                // Runs on every successful connect, after the menu is created.
                UIObserver.CheckSyncStatusDisplay();

                if (showPreferencesWarningOnConnect)
                {
                    // Show the PatientBase preferences warning to the user only on the login operation
                    const string caption = "Login_PreferenceUpdatedMessageCaption";
                    const string message = "Login_PreferenceUpdatedMessage";
                    UIObserver.ShowPatientBaseUiMessageBox(message, caption, ButtonTypes.OK, IconTypes.Exclamation);
                }
            }
            catch (Exception ex)
            {
                BasicLogManager.GetLogger(GetType()).Error($"PatientBase - Error connecting to PatientBase, exception={ex}");
                IsConnectedToPatientBaseOfficeSystem = false;
                if (InitialLoginWasCancelled)
                {
                    return true;
                }

                if (ExitApplication)
                {
                    return false;
                }

                if (showErrorPrompt)
                {
                    const string caption = "Login_DatabaseCreationFailedTitle";
                    const string message = "Login_DatabaseCreationFailedDescription";
                    var result = UIObserver.ShowPatientBaseUiMessageBox(message, caption, ButtonTypes.YesNo, IconTypes.Exclamation);
                    return result;
                }
            }
            return true;
        }

        private void SafeToClose()
        {
            // Both flags passed to the closing arguments are false; errors from closing handlers
            // are logged and swallowed.
            OfficeSystemClosingEventArgs args = new OfficeSystemClosingEventArgs(false, false);
            try
            {
                OnClosing(args);
            }
            catch (Exception)
            {
                BasicLogManager.GetLogger(GetType()).SwallowedExceptionDebug(1, "");
            }
        }

        private void DisconnectFromPatientBaseOfficeSystem()
        {
            if (_patientBaseOfficeSystem != null)
            {
                _patientBaseOfficeSystem.Disconnect();
            }

            // Cleared even when no wrapper exists, so later calls will try to connect again.
            IsConnectedToPatientBaseOfficeSystem = false;
        }
        #endregion PatientBaseRoot private methods

        #region PatientBaseRoot Culture/Locale Utilities

        public void SetStartupSequenceLocale()
        {
            string targetAudience = string.Empty;
            string locale = string.Empty;
            // Reads the stored values through the ref arguments; if either is empty, the user is
            // asked instead.
            PatientBaseAPI.GetTargetAudienceLocaleFromDatabase(ref targetAudience, ref locale);
            if (string.IsNullOrEmpty(targetAudience) || string.IsNullOrEmpty(locale))
            {
                PromptForStartupSequenceLocale();
                return;
            }
            try
            {
                // Only a missing-file error leads to the prompt; any other exception goes back to
                // the caller.
                TranslationManager.SetContext(targetAudience, locale);
            }
            catch (System.IO.FileNotFoundException)
            {
                // If an invalid locale was selected the first time Inspire was launched(nat build 4880),
                // the val stored in PatientBase will be invalid so they will have an opportunity to change it.
                PromptForStartupSequenceLocale();
            }
        }

        private void PromptForStartupSequenceLocale()
        {
            // Does nothing when both first-run values already exist, so the dialog appears at most
            // once for a given first run.
            if (string.IsNullOrEmpty(FirstRunTargetAudience) || string.IsNullOrEmpty(FirstRunLocale))
            {
                string region = string.Empty;
                string countryCode = string.Empty;
                string targetAudience = string.Empty;
                string locale = string.Empty;

                this._patientBaseApi.ShowTargetAudienceLocaleDialog(ref region, ref countryCode, ref targetAudience, ref locale);

                // The dialog fills the four ref strings; the translation context is set first, and
                // then all four values are recorded as first-run settings.
                TranslationManager.SetContext(targetAudience, locale);
                SetFirstRunRegion(region);
                SetFirstRunCountry(countryCode);
                SetFirstRunTargetAudience(targetAudience);
                this.SetFirstRunLocale(locale);
            }
        }

        /// <summary>
        /// Ensures the PatientBase database's TargetAudienceLocale value is synchronized with the "currently selected culture".
        /// </summary>
        private void UpdateTargetAudienceLocaleInDatabase()
        {
            // Runs on every translation context change through the constructor's subscription; any
            // failure, including one from a missing API, is swallowed.
            try
            {
                var currentTargetAudience = TranslationManager.TargetAudience;
                var currentLocale = TranslationManager.Locale;
                _patientBaseApi.UpdateTargetAudienceLocaleInDatabase(currentTargetAudience, currentLocale);
            }
            catch
            {
                //Swallow
            }
        }
        #endregion PatientBaseRoot Culture/Locale Utilities
    }
}
