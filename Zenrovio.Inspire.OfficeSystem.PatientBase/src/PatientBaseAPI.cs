/*
 * Gives a host program one entry point to a patient database: it logs in through a UI observer,
 * keeps the returned session token and passes that token to each data-provider call. Patient
 * search, recent-patient lists, patient edits, sessions and actions all go through one lazily
 * created data provider. Session timeouts and data errors are mostly turned into observer messages
 * plus empty results rather than thrown. Caches of actions and sessions belong to the current
 * patient and are emptied by SetCurrentPatient. A dirty flag, set after a module launch or a save,
 * makes today's actions reload on the next read. Per-module preferences are stored as compressed,
 * base64-encoded XML, and target audience and locale are copied into the database settings.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using Zenrovio.Framework.Logging;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Common;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Data;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Common;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase
{
    public class PatientBaseAPI : IPatientBaseAPI, IDisposable, ILogin
    {
        /// <summary>
        /// Created once in the constructor and returned unchanged by EventPublisher, so every
        /// subscriber shares one publisher for the lifetime of this object.
        /// </summary>
        private IPatientBaseEventPublisher _patientBaseAPIEventPublisher;
        private IPatientBaseLaunchInfo _launchInfo;
        /// <summary>
        /// True only after Connect gets a successful login. Disconnect sets it back to false,
        /// whether or not the logout call throws.
        /// </summary>
        private bool _isLoggedIn;
        /// <summary>
        /// Receives every user-facing request made here: login, module launch, patient browser,
        /// error messages and database dialogs.
        /// </summary>
        private IPatientBaseObserver _uiObserver;
        private IPatientBaseDataProvider _patientBaseDataProvider;
        /// <summary>
        /// Used in place of a count of -1 in GetRecentPatientDataForRange. It is also the starting
        /// capacity of the result list.
        /// </summary>
        private const int FIND_ALL_PATIENTS = 2000;
        /// <summary>
        /// Maps each action-group date to that day's actions. GetActions rebuilds it,
        /// SetCurrentPatient empties it, and GetActions replaces today's entry while the dirty flag
        /// is set.
        /// </summary>
        private Dictionary<DateTime, List<IActionData>> _allActionsDictionary = new Dictionary<DateTime, List<IActionData>>(20);
        /// <summary>
        /// Stubs for sessions dated before today. GetSessions loads them once per patient, since
        /// only SetCurrentPatient empties the list.
        /// </summary>
        private List<IPatientBaseSession> _oldSessions = new List<IPatientBaseSession>(20);
        /// <summary>
        /// Stubs for today's sessions. GetSessions rebuilds them whenever
        /// _latestSessionRequiresRefresh is true.
        /// </summary>
        private List<IPatientBaseSession> _latestSession = new List<IPatientBaseSession>(20);
        /// <summary>
        /// Starts true, so the first read always loads today's data. SetCurrentPatient,
        /// LaunchWithAction and SaveAction set it again. Only GetActions clears it, and only after
        /// finding at least one action for today.
        /// </summary>
        private bool _latestSessionRequiresRefresh = true;

        /// <summary>
        /// The plain constructor sets no session token and no user; Connect is expected to fill
        /// both.
        /// </summary>
        public PatientBaseAPI(int moduleId, IPatientBaseActionToken initialActionToken, string inspireRunPath, IPatientBaseObserver uiObserver)
        {
            _patientBaseAPIEventPublisher = new PatientBaseAPIEventPublisher();
            _launchInfo = new PatientBaseLaunchInfo(moduleId, initialActionToken);
            _uiObserver = uiObserver;
        }

        /// <summary>
        /// Sets the token and user directly but leaves _isLoggedIn false, so a later Connect still
        /// asks the observer to log in and replaces both values.
        /// </summary>
        public PatientBaseAPI(int moduleId, Guid sessionToken, IPatientBaseActionToken initialActionToken, string userId, string inspireRunPath, IPatientBaseObserver uiObserver)
            : this(moduleId, initialActionToken, inspireRunPath, uiObserver)
        {
            SessionToken = sessionToken;
            SetCurrentUser(userId);
        }

        /// <summary>
        /// Creates a SQL-backed provider on first read when none was set. To use another provider,
        /// assign it before the first read; a later assignment replaces the provider for every call
        /// after it.
        /// </summary>
        public IPatientBaseDataProvider PatientBaseDataProvider
        {
            get
            {
                if (_patientBaseDataProvider == null)
                {
                    _patientBaseDataProvider = new SqlPatientBaseDataProvider();
                }

                return _patientBaseDataProvider;
            }

            set
            {
                _patientBaseDataProvider = value;
            }
        }

        public void SetCurrentUser(string userId)
        {
            this.CurrentUser = new PatientBaseUser(userId);
        }

        /// <summary>
        /// Returns null when the provider finds no details for the id. Otherwise the client record
        /// is wrapped in a patient bound to this API.
        /// </summary>
        private IPatientBasePatient CreatePatient(Guid patientId)
        {
            var patient = PatientBaseDataProvider.GetPatientDetails(SessionToken, patientId);
            return patient != null ? PatientBasePatient.CreatePatient(this,patient) : null;
        }

        /// <summary>
        /// Builds a new version object on each read, with the fixed value 0.0.1 and no other parts
        /// set.
        /// </summary>
        public IPatientBaseAPIVersion ClientVersion
        {
            get
            {
                return new PatientBaseVersion
                    {
                        FileMajorPart = 0,
                        FileMinorPart=0,
                        FileBuildPart=1
                    };
            }
        }

        public IPatientBasePatient CurrentPatient { get; private set; }
        public IPatientBaseSession CurrentSession { get; private set; }
        public Guid SessionToken { get; private set; }
        public IPatientBaseUser CurrentUser { get; private set; }

        public IPatientBaseLaunchInfo GetLaunchInfo()
        {
            return _launchInfo;
        }

        /// <summary>
        /// Needs SetCurrentPatient to have been called with a non-null patient first, because the
        /// action is tied to CurrentPatient.ID.
        /// </summary>
        public IPatientBaseAction CreateAction() 
        {
            return PatientBaseAction.CreateAction(this, this.CurrentPatient.ID);
        }

        public IPatientBaseAction CreateAction(IPatientBaseDataType dataType)
        {
            return PatientBaseAction.CreateAction(this, this.CurrentPatient.ID, dataType);
        }

        public IPatientBaseDataType CreateDataType()
        {
            return PatientBaseDataType.CreateEmptyDataType();
        }

        public IPatientBaseDataType CreateDataType(short code, int format, int formatExt)
        {
            return PatientBaseDataType.CreateDataType(code, format, formatExt);
        }

        /// <summary>
        /// Empties all three caches and marks today's data dirty before switching, so no actions or
        /// sessions of the previous patient reach the new one. A null patient leaves both
        /// CurrentPatient and CurrentSession null.
        /// </summary>
        public void SetCurrentPatient(IPatientBasePatient patient)
        {
			_allActionsDictionary.Clear();
            _latestSession.Clear();
            _oldSessions.Clear();
            SetLatestSessionDirty();
            CurrentPatient = patient;
            CurrentSession = CurrentPatient != null ? PatientBaseSession.CreateDefaultSession(this,patient.ID) : null;
        }

        /// <summary>
        /// Builds a new one-element list on each read; callers can change the list without
        /// affecting later reads.
        /// </summary>
        public IList<IPatientBaseModule> Modules
        {
            get
            {
                return new List<IPatientBaseModule>
                {
                    new PatientBaseModule { Name = "zenrovioaud", ModuleId = 611669, Path = string.Empty }
                };
            }
        }

        public IPatientBaseEventPublisher EventPublisher
        {
            get
            {
                return _patientBaseAPIEventPublisher;
            }
        }

        /// <summary>
        /// Does nothing once logged in. A failed or null login resets the user and token to empty
        /// Guid values, then throws, so callers must handle the exception. On success the user
        /// comes from PatientBaseUserManager, not from the login data alone.
        /// </summary>
        public void Connect(int moduleId, ICallbackHandler callbackHandler, StartupOperation pbStartupOperation)
        {
            if (!_isLoggedIn)
            {
                var loginData = _uiObserver.Login(this, pbStartupOperation);
                if (loginData != null && loginData.LoginResult)
                {
                    SessionToken = loginData.SessionToken;

                    CurrentUser = new PatientBaseUserManager().GetUserData(SessionToken, loginData.UserId);
                    _isLoggedIn = true;
                }
                else
                {
                    CurrentUser = new PatientBaseUser(Guid.Empty.ToString());
                    SessionToken = Guid.Empty;
                    _isLoggedIn = false;
                    throw new System.Exception("Not connected to the database.");
                }
            }
        }

        /// <summary>
        /// Calls logout only while logged in and discards any exception from it. The finally block
        /// still clears the flag, so the next Connect prompts for login again.
        /// </summary>
        public void Disconnect()
        {
            try
            {
                if (_isLoggedIn)
                {
                    PatientBaseDataProvider.Logout(SessionToken);
                }
            }
            catch
            {
            }
            finally
            {
                _isLoggedIn = false;
            }
        }

        /// <summary>
        /// Marks today's data dirty after the observer returns, because the launched module may
        /// have written new actions.
        /// </summary>
        public void LaunchWithAction(IPatientBaseModule module, IPatientBaseAction action, out Action callback)
        {
            _uiObserver.LaunchModule(this, module, action, out callback);
            SetLatestSessionDirty();
        }
        
        /// <summary>
        /// The returned patient and the result both come only from the patient browser shown by the
        /// observer; the result is true when a patient was chosen.
        /// </summary>
        public bool SetPatientByInfo(int[] patientInfo, out IPatientBasePatient patient)
        {
            patient = _uiObserver.ShowPatientBrowser(this);
            return (patient != null);
        }
        
        /// <summary>
        /// Preferences are keyed by the module id as eight hex digits, for example 255 becomes
        /// "0x000000FF". The bytes are returned as decoded from base64, so they stay in the
        /// compressed form that SetSetupData stored.
        /// </summary>
        public byte[] GetSetupData(IPatientBaseModule module)
        {
            IFittingPreference preference = PatientBaseDataProvider.GetUserPreferences(SessionToken, string.Format(CultureInfo.InvariantCulture, "0x{0:X8}", module.ModuleId));
            return Convert.FromBase64String(preference.BlobData);
		}

        /// <summary>
        /// Writes the preferences XML as UTF-8 into memory, compresses it, and saves it in base64
        /// under the module's hex key. It then reads the TargetAudience and Locale value attributes
        /// and updates the database only when both are non-empty.
        /// </summary>
        public void SetSetupData(IPatientBaseModule module, XmlDocument preferencesDocument)
        {
            byte[] compressedPreferencesData = null;

            // Save user preferences
            using (var ms = new MemoryStream())
            using (var writer = new XmlTextWriter(ms, Encoding.UTF8))
            {
                preferencesDocument.WriteTo(writer);
                // Flushes before compressing so all buffered XML bytes are in the memory stream.
                writer.Flush();

                var compressedMemoryStream = OfficeSystemLibrary.CompressStream(ms, "UserPreferences.zip", false);
                compressedPreferencesData = compressedMemoryStream.ToArray();
            }

            // An empty compressed result skips the save; the audience and locale update below
            // still runs.
            if (compressedPreferencesData.Length != 0)
            {
                string preferenceData = Convert.ToBase64String(compressedPreferencesData);

               PatientBaseDataProvider.SaveUserPreferences(SessionToken, string.Format(CultureInfo.InvariantCulture, "0x{0:X8}", module.ModuleId), preferenceData);
            }

            // Update the Target Audience and Locale if they exist
            string targetAudience = string.Empty;
            string locale = string.Empty;

            XmlNode targetAudienceNode = preferencesDocument.SelectSingleNode("/PFSNETUserPreferences/General/TargetAudience");
            if (targetAudienceNode != null && targetAudienceNode.Attributes != null)
            {
                targetAudience = targetAudienceNode.Attributes["value"].Value;
            }
            XmlNode localeNode = preferencesDocument.SelectSingleNode("/PFSNETUserPreferences/General/Locale");
            if (localeNode != null && localeNode.Attributes != null)
            {
                locale = localeNode.Attributes["value"].Value;
            }

            // A value missing on either side means nothing is written, so audience and locale are
            // only updated together.
            if (!string.IsNullOrEmpty(targetAudience) && !string.IsNullOrEmpty(locale))
            {
                UpdateTargetAudienceLocaleInDatabase(targetAudience, locale);
            }
        }

        public ILoginData Login(string username, string password)
        {
            return PatientBaseDataProvider.Login(username, password);
        }


        /// <summary>
        /// Text that parses as a date in the current culture starts a date search; any other text
        /// starts a text search. totalRows is the provider's total match count, not the number of
        /// rows returned, so callers can page with start and count.
        /// </summary>
        public IList<IPatientBasePatient> GetSearchPatientDataForRange(string searchText, int start, int count, out int totalRows)
        {
            List<IPatientBasePatient> patientlist = new List<IPatientBasePatient>(count);
            try
            {
                ISearchResult searchResult = null;
                DateTime searchDate;
                if (DateTime.TryParse(searchText, CultureInfo.CurrentCulture.DateTimeFormat, DateTimeStyles.None, out searchDate))
                {
                    searchResult = PatientBaseDataProvider.SearchPatientList(SessionToken, start, count, searchDate);
                }
                else
                {
                    searchResult = PatientBaseDataProvider.SearchPatientList(SessionToken, start, count, searchText);
                }

                // A null result or null client list counts as no matches, giving totalRows 0 and
                // an empty list.
                if (searchResult != null && searchResult.Clients != null)
                {
                    totalRows = searchResult.ResultCount;
                    patientlist.AddRange(searchResult.Clients.Select(patient => PatientBasePatient.CreatePatient(this, patient)));
                }
                else
                {
                    totalRows = 0;
                }
            }
            catch (PatientBaseSessionTimeoutException)
            {
                _uiObserver.ShowSessionTimeOutMessage();
                totalRows = 0;
            }
            catch (PatientBaseDataException ex)
            {
                // Only this error number shows the deactivated-database message. Any other data
                // error gives an empty result with no message.
                if (ex.Number == 65007)
                {
                    _uiObserver.ShowDeactivatedDatabaseMessage();
                }

                totalRows = 0;
            }

            return patientlist;
        }

        /// <summary>
        /// A count of -1 stands for "all" and becomes FIND_ALL_PATIENTS, so at most 2000 recent
        /// patients are fetched. Errors are handled the same way as in the search method.
        /// </summary>
        public IList<IPatientBasePatient> GetRecentPatientDataForRange(int start, int count, out int totalRecentPatientCount)
        {
            if (count == -1)
            {
                count = FIND_ALL_PATIENTS;
            }

            List<IPatientBasePatient> patientlist = new List<IPatientBasePatient>(count);

            try
            {
                ISearchResult searchResult = PatientBaseDataProvider.GetRecentPatients(SessionToken, start, count);

                if (searchResult != null && searchResult.Clients != null)
                {
                    totalRecentPatientCount = searchResult.ResultCount;
                    patientlist.AddRange(searchResult.Clients.Select(patient => PatientBasePatient.CreatePatient(this, patient)));
                }
                else
                {
                    totalRecentPatientCount = 0;
                }
            }
            catch (PatientBaseSessionTimeoutException)
            {
                _uiObserver.ShowSessionTimeOutMessage();
                totalRecentPatientCount = 0;
            }
            catch (PatientBaseDataException ex)
            {
                if (ex.Number == 65007)
                {
                    _uiObserver.ShowDeactivatedDatabaseMessage();
                }

                totalRecentPatientCount = 0;
            }

            return patientlist;
        }


        /// <summary>
        /// Returns null if the provider throws a PatientBaseDataException, so callers must check
        /// for null.
        /// </summary>
        public IPatientBasePatientDataContainer GetPatientData(IPatientBasePatient patient)
        {
            try
            {
                IClient client = PatientBaseDataProvider.GetPatientDetails(this.SessionToken, patient.ID);
                return new PatientBasePatientDataContainer(client);
            }
            catch (PatientBaseDataException)
            {
            }

            return null;
        }
        
        /// <summary>
        /// Returns Guid.Empty when the provider throws a PatientBaseDataException, so an empty id
        /// means the patient was not added.
        /// </summary>
        public Guid AddNewPatient(IPatientBasePatientDataContainer patientData)
        {
            try
            {
                return PatientBaseDataProvider.AddPatient(this.SessionToken, patientData);
            }
            catch (PatientBaseDataException)
            {
            }

            return Guid.Empty;
        }

        /// <summary>
        /// Data errors are dropped here, so a caller cannot tell a failed update from a successful
        /// one.
        /// </summary>
        public void UpdatePatient(IPatientBasePatient patient, IPatientBasePatientDataContainer patientData)
        {
            try
            {
                PatientBaseDataProvider.UpdatePatient(this.SessionToken, patient.ID, patientData);
            }
            catch (PatientBaseDataException)
            {
            }
        }

        /// <summary>
        /// Shows the timeout or deactivated-database message if one applies; other data errors end
        /// the call without any sign.
        /// </summary>
        public void ActivatePatient(IPatientBasePatient patient)
        {
            try
            {
                PatientBaseDataProvider.ActivatePatient(this.SessionToken, patient.ID);
            }
            catch (PatientBaseSessionTimeoutException)
            {
                _uiObserver.ShowSessionTimeOutMessage();
            }
            catch (PatientBaseDataException ex)
            {
                if (ex.Number == 65007)
                {
                    _uiObserver.ShowDeactivatedDatabaseMessage();
                }
            }
        }

        public void DeactivatePatient(IPatientBasePatient patient)
        {
            try
            {
                PatientBaseDataProvider.DeactivatePatient(this.SessionToken, patient.ID);
            }
            catch (PatientBaseSessionTimeoutException)
            {
                _uiObserver.ShowSessionTimeOutMessage();
            }
            catch (PatientBaseDataException ex)
            {
                if (ex.Number == 65007)
                {
                    _uiObserver.ShowDeactivatedDatabaseMessage();
                }
            }
        }

        /// <summary>
        /// Sends the selection to the provider using the session token. It does not change
        /// CurrentPatient, which only SetCurrentPatient sets.
        /// </summary>
        public void SelectPatient(IPatientBasePatient patient)
        {
            try
            {
                PatientBaseDataProvider.SelectPatient(this.SessionToken, patient.ID);
            }
            catch (PatientBaseSessionTimeoutException)
            {
                _uiObserver.ShowSessionTimeOutMessage();
            }
            catch (PatientBaseDataException ex)
            {
                if (ex.Number == 65007)
                {
                    _uiObserver.ShowDeactivatedDatabaseMessage();
                }
            }
        }

        /// <summary>
        /// Builds one stub per distinct action-group date, newest first. Nothing is cached, and an
        /// error gives an empty or partial list after any observer message.
        /// </summary>
        public IList<IPatientBaseSession> GetSessionHeaders(Guid patientId)
        {
            List<IPatientBaseSession> sessionHeaders = new List<IPatientBaseSession>();

            try
            {
                List<IActionData> actions = PatientBaseDataProvider.GetActionList(this.SessionToken, patientId, false);
                if (actions != null)
                {
                    IEnumerable<IGrouping<DateTime, IActionData>> groupedActionList = actions.OrderByDescending(
                        action => action.ActionGroup.Date).GroupBy(action => action.ActionGroup.Date);

                    sessionHeaders.AddRange(groupedActionList.Select(g => PatientBaseSession.CreateSessionStub(this, g.Key, patientId)));
                }
            }
            catch (PatientBaseSessionTimeoutException)
            {
                _uiObserver.ShowSessionTimeOutMessage();
            }
            catch (PatientBaseDataException ex)
            {
                if (ex.Number == 65007)
                {
                    _uiObserver.ShowDeactivatedDatabaseMessage();
                }
            }

            return sessionHeaders;
        }

        /// <summary>
        /// Returns sessions before today, then today's sessions, each in date order. Earlier days
        /// are fetched once, from the SQL minimum date up to one second before today's midnight.
        /// Today's days are fetched again each time the dirty flag is set, from midnight to now.
        /// This method does not clear the flag, so today's sessions are re-read on every call until
        /// GetActions clears it.
        /// </summary>
        public IList<IPatientBaseSession> GetSessions(Guid patientId)
        {
            try
            {
                // An empty cache means earlier sessions have not been loaded for this patient. A
                // patient with no earlier actions is queried again on each call.
                if (_oldSessions.Count == 0)
                {
                    List<IActionData> actions = this.PatientBaseDataProvider.GetActionListByActionGroup(
                        this.SessionToken,
                        patientId,
                        SqlDateTime.MinValue.Value,
                        (DateTime.Now.Date.AddSeconds(-1)),
                        false);

                    if (actions != null)
                    {
                        IEnumerable<IGrouping<DateTime, IActionData>> groupedActionList =
                            actions.OrderBy(action => action.ActionGroup.Date)
                                .GroupBy(action => action.ActionGroup.Date);

                        foreach (var g in groupedActionList)
                        {
                            _oldSessions.Add(PatientBaseSession.CreateSessionStub(this, g.Key, patientId));
                        }
                    }
                }

                if (this._latestSessionRequiresRefresh)
                {
                    _latestSession.Clear();

                    List<IActionData> lastActions = this.PatientBaseDataProvider.GetActionListByActionGroup(
                        this.SessionToken,
                        patientId,
                        DateTime.Now.Date,
                        DateTime.Now,
                        false);

                    if (lastActions != null)
                    {
                        IEnumerable<IGrouping<DateTime, IActionData>> groupedActionList =
                            lastActions.OrderBy(action => action.ActionGroup.Date)
                                .GroupBy(action => action.ActionGroup.Date);

                        foreach (var g in groupedActionList)
                        {
                            _latestSession.Add(PatientBaseSession.CreateSessionStub(this, g.Key, patientId));
                        }
                    }
                }
            }
            catch (PatientBaseSessionTimeoutException)
            {
                _uiObserver.ShowSessionTimeOutMessage();
            }
            catch (PatientBaseDataException ex)
            {
                if (ex.Number == 65007)
                {
                    _uiObserver.ShowDeactivatedDatabaseMessage();
                }
            }

            // Returns the cached lists even after an error, so callers may get data from an
            // earlier successful call.
            return _oldSessions.Union(_latestSession).ToList();
        }

        /// <summary>
        /// Reads the actions from the session date to 23:59:59 of that day and reduces each action
        /// group to one header. An error leaves the list empty, so no headers come back. Headers
        /// are sorted by last-modified date, newest first, then by data type code.
        /// </summary>
        public IEnumerable<IPatientBaseAction> GetActionHeaders(DateTime sessionDate, Guid patientId)
        {
            List<IActionData> actions = new List<IActionData>();

            try
            {
                actions = this.PatientBaseDataProvider.GetActionListByActionGroup(
                    this.SessionToken,
                    patientId,
                    sessionDate,
                    sessionDate.AddDays(1).Subtract(TimeSpan.FromSeconds(1)),
                    false);
            }
            catch (PatientBaseSessionTimeoutException)
            {
                _uiObserver.ShowSessionTimeOutMessage();
            }
            catch (PatientBaseDataException ex)
            {
                if (ex.Number == 65007)
                {
                    _uiObserver.ShowDeactivatedDatabaseMessage();
                }
            }

            List<IPatientBaseAction> actionHeaders = new List<IPatientBaseAction>();
            // When the speech-map feature is on, audiograms are left out of the candidates below.
            // A group holding only an audiogram then produces no header.
            bool useSpeechMappingValue = UIConfigurationManager.SupportsUIConfigurationFeature(UIConfigurationFeature.SpeechMap);
            // Separators used to cut the display text out of the primary action's description:
            // audiograms use "|" and other types try ") |" first, then "):".
            string[] soundType = new string[] { ") |", "):" };
            string[] convertType = new string[] { "|" };
            foreach (var ag in actions.GroupBy(action => action.ActionGroup))
            {
                // A group containing an audiometric configuration becomes one header built from
                // that configuration, with an empty description, and skips all the naming logic
                // below.
                var baseConfig = ag.FirstOrDefault(a => a.DataTypeCode == ActionType.AudiometricConfig);

                if (baseConfig != null)
                {
                    baseConfig.Description = string.Empty;
                    actionHeaders.Add(PatientBaseAction.CreateAction(this, patientId,baseConfig));
                    continue;
                }

                // Get this actual item
                var audiogramActionData = !useSpeechMappingValue ? ag.Where(a => a.DataTypeCode == ActionType.Audiogram) : new List<IActionData>();
                // Keeps controller actions whose format extension, shifted right 8 bits, is below
                // the Legacy controller value. For example, an extension of 0x0203 gives 2.
                var instrumentActionData = ag.Where(a => (a.DataTypeCode == ActionType.SmartHAController || a.DataTypeCode == ActionType.HaController) && (a.DataTypeFormatExt>>8) < (int)ControllerType.Legacy);
                var guideActionData = ag.Where(a => a.DataTypeCode == ActionType.SmartGuide || a.DataTypeCode == ActionType.Guide);
                var speechAction = ag.FirstOrDefault(a => a.DataTypeCode == ActionType.Graph);

                // Skip the actions if they are blank
                if (!audiogramActionData.Any() && !instrumentActionData.Any() && !guideActionData.Any())
                {
                    continue;
                }

                // Guide actions come first, then audiograms, then instruments, so a group holding
                // both a guide and an instrument is named after the guide.
                var primaryAction = guideActionData.FirstOrDefault() ?? audiogramActionData.FirstOrDefault() ?? instrumentActionData.FirstOrDefault();

                // Create the action that this item will be
                IPatientBaseAction action = PatientBaseAction.CreateAction(
                    this,
                    patientId,
                    primaryAction);

                // Check if binaural and flag appropriately
                if ((guideActionData.Any() ? guideActionData : instrumentActionData).Count() == 2)
                {
                    action.Side = "Binaural";
                }

                // A graph action in the group supplies the description. Text wrapped in square
                // brackets, or blank text, sets the description to null so no text part is shown.
                if (speechAction != null)
                {
                    if (!string.IsNullOrWhiteSpace(speechAction?.Description))
                    {
                        if (!speechAction.Description.StartsWith("[") || !speechAction.Description.EndsWith("]"))
                        {
                            action.Description = speechAction.Description?.Trim();
                        }
                        else
                        {
                            action.Description = null; // will not display as an item
                        }
                    }
                    else
                    {
                        action.Description = null; // will not display as an item
                    }
                }
                else
                {
                    string s = null;

                    // Determine a description for this item
                    var ss = action.DataType.Code == (short)ActionType.Audiogram ? convertType : soundType;
                    foreach (var st in ss)
                    {
                        var index = action.Description?.IndexOf(st);
                        if (index > -1)
                        {
                            s = action.Description.Substring((int)index + st.Length).Trim();
                            break;
                        }
                    }

                    action.Description = s;
                }

                string guideSoundName = null;
                // For non-audiogram headers, each side's sound name comes from the instrument
                // description for that side, or else the guide description.
                if (action.DataType.Code != (short)ActionType.Audiogram)
                {
                    var leftSound =
                        instrumentActionData.Where(a => a.Side == Side.Left).FirstOrDefault()?.Description ??
                            guideActionData.Where(a => a.Side == Side.Left).FirstOrDefault()?.Description;
                    var rightSound =
                        instrumentActionData.Where(aid => aid.Side == Side.Right).FirstOrDefault()?.Description ??
                            guideActionData.Where(a => a.Side == Side.Right).FirstOrDefault()?.Description;

                    var sound = new Tuple<string, string>(leftSound, rightSound);

                    // remove parenthesised suffixes and the " Fitting" text from display
                    sound = new Tuple<string, string>(
                        sound.Item1?.Contains(" (") == true ? sound.Item1.Substring(0, sound.Item1.IndexOf(" (")).Replace(" Fitting", string.Empty).Trim() : null,
                        sound.Item2?.Contains(" (") == true ? sound.Item2.Substring(0, sound.Item2.IndexOf(" (")).Replace(" Fitting", string.Empty).Trim() : null);

                    var hearingAid = sound.Item1 != null
                        ? sound.Item2 != null
                            ? Side.Binaural
                            : Side.Left
                        : sound.Item2 != null
                            ? Side.Right
                            : Side.None;

                    if (hearingAid != Side.None)
                    {
                        // Different names on the two sides give "R: right, L: left". Equal names,
                        // or only one side, give that single name.
                        guideSoundName = hearingAid == Side.Binaural && sound.Item1 != sound.Item2 ? string.Format(CultureInfo.InvariantCulture, "R: {0}, L: {1}", sound.Item2, sound.Item1) : sound.Item1 ?? sound.Item2;
                    }
                }

                // Concatenate the soundname with the description
                var catStrs = new string[] { guideSoundName, action.Description };
                // Joins the sound name and the description with " | " and leaves out blank parts,
                // for example "R: A, L: B | Quiet". When both are blank, the description is an
                // empty string.
                action.Description = string.Join(" | ", catStrs.Where(c => !string.IsNullOrWhiteSpace(c)));

                // add to actionHeaders list
                actionHeaders.Add(action);
            }

            return actionHeaders.OrderByDescending(d => d.LastModifiedDate).ThenBy(d => d.DataType.Code).ToList();
        }

        /// <summary>
        /// Loads every action of the patient, groups them by date (newest date first, each day
        /// ordered by last-modified date) and returns the actions for the requested day. The
        /// requested date must exist in the cache; otherwise the dictionary indexer throws
        /// KeyNotFoundException.
        /// </summary>
        public IList<IPatientBaseAction> GetActions(DateTime actionGroup, Guid patientId)
        {
            List<IActionData> actions = null;

            try
            {
                actions = this.PatientBaseDataProvider.GetActionList(this.SessionToken, patientId, true);
            }
            catch (PatientBaseSessionTimeoutException)
            {
                _uiObserver.ShowSessionTimeOutMessage();
            }
            catch (PatientBaseDataException ex)
            {
                if (ex.Number == 65007)
                {
                    _uiObserver.ShowDeactivatedDatabaseMessage();
                }
            }

            // On an error, actions stays null and the dictionary from the previous successful call
            // is kept.
            if (actions != null)
            {
                this._allActionsDictionary = actions.OrderByDescending(action => action.ActionGroup.Date).ThenBy(action => action.LastModifiedDate).GroupBy(action => action.ActionGroup.Date).Select(
                g => g).ToDictionary(gdc => gdc.Key, gdc => gdc.ToList());
            }

            // Today's entry is replaced with a fresh read. The dirty flag is cleared only when
            // today has actions, so a day without actions is queried again on the next call.
            if (this._latestSessionRequiresRefresh)
            {
                this._allActionsDictionary.Remove(DateTime.Now.Date);

                List<IActionData> currentSessionActions = this.GetActionsForCurrentSession(patientId);
                if (currentSessionActions.Count > 0)
                {
                    _latestSessionRequiresRefresh = false;
                    this._allActionsDictionary.Add(DateTime.Now.Date, currentSessionActions);
                }
            }

            return this._allActionsDictionary[actionGroup.Date].Select(
                actionToConvert => PatientBaseAction.CreateAction(this, patientId, actionToConvert)).ToList();
        }

        /// <summary>
        /// Marks today's data dirty only after a successful write, so the next GetSessions or
        /// GetActions reloads today. Returns Guid.Empty after a timeout or data error.
        /// </summary>
        public Guid SaveAction(IPatientBaseAction patientBaseAction)
        {
            try
            {
                Guid actionId = PatientBaseDataProvider.WriteAction(this.SessionToken, ActionData.Create(patientBaseAction));

                SetLatestSessionDirty();
                return actionId;
            }
            catch (PatientBaseSessionTimeoutException)
            {
                _uiObserver.ShowSessionTimeOutMessage();
            }
            catch (PatientBaseDataException ex)
            {
                if (ex.Number == 65007)
                {
                    _uiObserver.ShowDeactivatedDatabaseMessage();
                }
            }

            return Guid.Empty;
        }

        /// <summary>
        /// Data errors from the merge are dropped without a message. The link and unlink methods
        /// below do the same.
        /// </summary>
        public void MergeClient(Guid parentId, Guid childId)
        {
            try
            {
                PatientBaseDataProvider.MergeChildWithParent(this.SessionToken, parentId, childId);
            }
            catch (PatientBaseDataException)
            {
            }
        }

        public void UnLinkClient(Guid childId)
        {
            try
            {
                PatientBaseDataProvider.UnlinkChildFromParent(this.SessionToken, childId);
            }
            catch (PatientBaseDataException)
            {
            }
        }

        public void LinkClients(Guid parentId, Guid childId)
        {
            try
            {
                PatientBaseDataProvider.LinkClients(this.SessionToken, parentId, childId);
            }
            catch (PatientBaseDataException)
            {
            }
        }

        /// <summary>
        /// Unlike the other readers, this one also catches any other exception and logs it. In
        /// every error case the caller gets an empty or partial list.
        /// </summary>
        public IList<IPatientBasePatient> GetClientChildren(Guid clientId)
        {
            List<IPatientBasePatient> clients = new List<IPatientBasePatient>();
            try
            {
                List<IClient> children = PatientBaseDataProvider.GetChildrenOfClient(this.SessionToken, clientId);
                if (children != null)
                {
                    clients.AddRange(children.Select(client => PatientBasePatient.CreatePatient(this, client)));
                }
            }
            catch (PatientBaseSessionTimeoutException)
            {
                _uiObserver.ShowSessionTimeOutMessage();
            }
            catch (PatientBaseDataException ex)
            {
                if (ex.Number == 65007)
                {
                    _uiObserver.ShowDeactivatedDatabaseMessage();
                }
            }
            catch (Exception ex)
            {
                BasicLogManager.GetLogger(typeof(PatientBaseAPI)).Error("Error get client children", ex);
            }

            return clients;
        }

        #region IDisposable Members

        public void Dispose()
        {
        }

        #endregion

        #region Static Methods

        /// <summary>
        /// Builds its own SQL provider, so it does not depend on login or on any assigned provider.
        /// Any exception is logged and returned as false.
        /// </summary>
        public static bool CanConnectToPatientBase()
        {
            try
            {
                IPatientBaseDataProvider sqlProvider = new SqlPatientBaseDataProvider();
                return sqlProvider.IsDatabaseAvailable();
            }
            catch (Exception ex)
            {
                BasicLogManager.GetLogger(typeof(PatientBaseAPI)).Error("PatientBase Database is not available", ex);
                return false;
            }
        }

        /// <summary>
        /// A setting that is missing (null) is returned as an empty string, so callers never
        /// receive null.
        /// </summary>
        public static void GetTargetAudienceLocaleFromDatabase(ref string targetAudience, ref string locale)
        {
            IPatientBaseDataProvider sqlProvider = new SqlPatientBaseDataProvider();
            var targetAudienceStr = sqlProvider.GetDatabaseSetting("TargetAudience");
            var localeStr = sqlProvider.GetDatabaseSetting("Locale");
            targetAudience = targetAudienceStr == null ? string.Empty : targetAudienceStr.ToString();
            locale = localeStr == null ? string.Empty : localeStr.ToString();
        }


        #endregion

        #region IFittingManager Members

        public string ChooseInactiveDatabaseDialog()
        {
            string returnStatus = _uiObserver.ChooseInactiveDatabaseDialog(DataOptionsStartupMode.Login);
            return returnStatus;
        }

        public string UpgradeLegacyInactiveDatabaseDialog()
        {
            string returnStatus = _uiObserver.UpgradeLegacyInactiveDatabaseDialog();
            return returnStatus;
        }

        /// <summary>
        /// Returns the observer's answer unchanged.
        /// </summary>
        public bool ShowLegacyDatabaseUpgradeDialog(string databaseName)
        {
            var result = _uiObserver.ShowLegacyDatabaseUpgradeDialog(databaseName);

            if (result)
            {
                return true;
            }

            return false;
        }

        public void ShowRestartRequiredPopupMessage()
        {
            _uiObserver.ShowRestartRequiredPopupMessage();
        }

        public void ShowTargetAudienceLocaleDialog(ref string region, ref string country, ref string targetAudience, ref string locale)
        {
           _uiObserver.ShowTargetAudienceLocaleDialog(ref region, ref country, ref targetAudience, ref locale);
        }

        /// <summary>
        /// Writes nothing unless the default local SQL server reports an active database, so the
        /// call does nothing on a machine with no active database.
        /// </summary>
        public void UpdateTargetAudienceLocaleInDatabase(string targetAudience, string locale)
        {
            if (LocalSqlServersMetadata.Instance.DefaultServer.GetActiveDatabase() != null)
            {
                this.PatientBaseDataProvider.UpdateTargetAudienceLocale(targetAudience, locale);
            }
        }

        #endregion

        /// <summary>
        /// Marks today's sessions and actions stale; GetSessions and GetActions reload them on
        /// their next call.
        /// </summary>
        private void SetLatestSessionDirty()
        {
            _latestSessionRequiresRefresh = true;
        }

        /// <summary>
        /// Reads actions from today's midnight up to now, ordered by last-modified date. It keeps
        /// only actions whose group date is today, and returns an empty list when the provider
        /// returns null.
        /// </summary>
        private List<IActionData> GetActionsForCurrentSession(Guid patientId)
        {
            DateTime actionGroup = DateTime.Now.Date;

            List<IActionData> allActionData = this.PatientBaseDataProvider.GetActionListByActionGroup(
                this.SessionToken,
                patientId,
                actionGroup,
                DateTime.Now,
                true);
            if (allActionData == null)
            {
                return new List<IActionData>();
            }

            return allActionData.OrderBy(action => action.LastModifiedDate).Where(
                action => action.ActionGroup.Date == actionGroup.Date).ToList();
        }
    }
}
