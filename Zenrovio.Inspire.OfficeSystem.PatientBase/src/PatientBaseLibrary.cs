/*
 * Adapts a patient-base office system to the Noah 3 compatibility layer, reading audiograms, user
 * preferences and saved actions. When connected, the IterateActions overloads walk the current
 * patient's sessions (or the current session alone) from the highest index down, and each
 * session's actions the same way. They hand each action that passes a data-type or manufacturer
 * filter to a callback, stopping at the first true. Callbacks have a fixed signature, so
 * FetchAudiogram and FetchRawAudiogram share their target and result with callers through the
 * _audiogram and _rawAudiogram fields. When not connected, preferences round-trip through a
 * Preferences.xml file under local application data. Birthdate and gender come from app settings,
 * and test audiograms from a CSV file.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

using Zenrovio.Framework.Logging;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.OfficeSystem.Interfaces;
using Zenrovio.Inspire.OfficeSystem.Noah3Compatibility;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Common;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase
{
    public class PatientBaseLibrary : Noah3CompatibilityLibrary
    {
        /// <summary>
        /// Parameter names given to ArgumentNullException when an iteration has neither a set
        /// patient nor a set session, or has no callback.
        /// </summary>
        private const string CLIENT = "client";
        private const string CALLBACK = "callback";
        /// <summary>
        /// Message for OfficeSystemItemNotFoundException when FindAction matches no action.
        /// </summary>
        private const string ACTION_DELETED_ERR = "The action has been deleted.";
        /// <summary>
        /// Message for OfficeSystemException when GetActionFromCurrentSession finds no set current
        /// session.
        /// </summary>
        private const string NO_CLIENT = "There is currently no client selected.";
        /// <summary>
        /// Target format passed to ConvertData when FetchRawAudiogramData meets a format-500
        /// audiogram action.
        /// </summary>
        private const short NOAH4_FORMAT = 100;
        /// <summary>
        /// Caller's audiogram, set by GetLatestAudiogram before the walk so the FetchAudiogram
        /// callback can fill it; it is cleared again only after a successful walk.
        /// </summary>
        private OfficeSystemAudiogram _audiogram;
        /// <summary>
        /// Result slot for FetchRawAudiogram, because the callback can return only a bool;
        /// GetRawAudiogram reads it after the walk and resets it.
        /// </summary>
        private OfficeSystemRawAudiogramData _rawAudiogram;
        /// <summary>
        /// Compared with the lower-cased file extension in GetSAOSFiles, so this value must stay
        /// lower case for the match to work.
        /// </summary>
        internal const string FileExtension = ".saos";

        /// <summary>
        /// Folder that holds Preferences.xml when no office system is connected; the path ends with
        /// a separator and is joined by plain string concatenation below.
        /// </summary>
        static readonly string _standalonePreferenceDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Zenrovio Laboratories\\InspireOS\\");

        private DirectoryInfo _directoryInfo;

        /// <summary>
        /// Private, so CreateInstance is the only way to construct the library.
        /// </summary>
        private PatientBaseLibrary()
        {
            _directoryInfo = new DirectoryInfo(_standalonePreferenceDirectory);
        }

        #region Public Methods

        /// <summary>
        /// Builds the library only while Instance is null, so repeated calls create nothing new.
        /// Instance reads the base class's shared instance; this method does not assign it.
        /// </summary>
        public static void CreateInstance()
        {
            if (Instance == null)
            {
                new PatientBaseLibrary();
            }
        }

        /// <summary>
        /// Hides the base Instance and casts the shared instance to this type; the cast throws
        /// InvalidCastException if another library type holds it, and yields null while none
        /// exists.
        /// </summary>
        public static new PatientBaseLibrary Instance
        {
            get
            {
                return (PatientBaseLibrary)OfficeSystemLibrary.Instance;
            }
        }

        /// <summary>
        /// GetPatientBaseVersion
        /// </summary>
        /// <returns></returns>
        public static string GetPatientBaseVersion()
        {
            return PatientBaseRoot.Instance.PatientBaseOfficeSystem.GetVersion();
        }

        /// <summary>
        /// Offline with a document, the XML is written to Preferences.xml, replacing any earlier
        /// file; File.Create does not create folders, so the preference folder must already exist.
        /// Whenever the document is non-null it is then also passed to the current user's
        /// SetSetupData, connected or not. A null document writes nothing and sends nothing.
        /// </summary>
        public override void SetUserInfo(XmlDocument preferencesXml)
        {
            // Store setup prefs as an action in the online version
            if (!PatientBaseRoot.Instance.IsConnectedToPatientBaseOfficeSystem && preferencesXml != null)
            {
                string preferencesFile = _directoryInfo.FullName + "\\Preferences.xml";
                FileStream fs = null;
                try
                {
                    fs = File.Create(preferencesFile);
                    // Written as UTF-8 without a byte-order mark; GetUserInfo decodes with
                    // Encoding.UTF8.GetString, so the two stay in step.
                    var bytes = Encoding.UTF8.GetBytes(preferencesXml.OuterXml);
                    fs.Write(bytes, 0, bytes.Length);
                }
                finally
                {
                    if (fs != null)
                    {
                        fs.Close();
                    }
                }
            }

            if (preferencesXml == null)
            {
                return;
            }

            PatientBaseRoot.Instance.PatientBaseOfficeSystem.CurrentUser.SetSetupData(preferencesXml);
        }

        /// <summary>
        /// Connected: sets name from the current user and loads that user's stored setup data into
        /// preferencesXml. An unset user gives an empty name and leaves the document untouched.
        /// Offline: loads Preferences.xml, if present, and leaves name unchanged. Both paths call
        /// Load on preferencesXml, so the caller must pass a non-null document.
        /// </summary>
        public override void GetUserInfo(ref string name, ref XmlDocument preferencesXml)
        {
            if (PatientBaseRoot.Instance.IsConnectedToPatientBaseOfficeSystem)
            {
                byte[] data = null;
                MemoryStream uncompressedData = null;
                MemoryStream adoData = null;

                IUser user = null;
                try
                {
                    user = PatientBaseRoot.Instance.PatientBaseOfficeSystem.CurrentUser;
                    if (user == null || !user.IsSet())
                    {
                        name = String.Empty;
                        return;
                    }

                    name = user.Name;

                    try
                    {
                        data = user.GetSetupData();
                    }
                    catch (Exception e)
                    {
                        // A failure reading setup data is logged and handled like having none:
                        // name is already set and the method returns with preferencesXml
                        // unchanged.
                        BasicLogManager.GetLogger(GetType()).SwallowedExceptionDebug(1, e);
                        // don't want to lose them, should certainly be non-fatal
                    }

                    if (data == null)
                    {
                        return;
                    }

                    // The stored bytes go to ExpandStream with UserPreferencesFileName; a null
                    // result leaves nothing to load, so the method returns early.
                    adoData = new MemoryStream(data);
                    uncompressedData = ExpandStream(adoData, UserPreferencesFileName);
                    if (uncompressedData == null)
                    {
                        return;
                    }

                    preferencesXml.Load(uncompressedData);
                }
                finally
                {
                    // Runs on every exit, including the early returns, so name always reflects a
                    // set user. Both streams are closed here whichever step failed.
                    if (user != null && user.IsSet())
                    {
                        name = user.Name;
                    }
                    if (adoData != null)
                    {
                        adoData.Close();
                    }
                    if (uncompressedData != null)
                    {
                        uncompressedData.Close();
                    }
                }
            }
            else
            {
                // Same path SetUserInfo writes to, so preferences saved offline are read back
                // here.
                string preferencesFile = _directoryInfo.FullName + "\\Preferences.xml";
                if (!File.Exists(preferencesFile))
                {
                    return;
                }
                FileStream fs = null;
                try
                {
                    fs = File.OpenRead(preferencesFile);
                    // The buffer is sized to the whole file, so the file is read in a single call
                    // and decoded as UTF-8 text.
                    var buf = new byte[fs.Length];
                    fs.Read(buf, 0, buf.Length);
                    preferencesXml.LoadXml(Encoding.UTF8.GetString(buf));
                }
                catch (System.IO.FileNotFoundException e)
                {
                    // The file may vanish between the existence check and opening it; log it and do not throw.
                    BasicLogManager.GetLogger(GetType()).SwallowedExceptionDebug(1, e);
                }
                finally
                {
                    if (fs != null)
                    {
                        fs.Close();
                    }
                }
            }

        }

        /// <summary>
        /// Only the newest audiogram action is used. FetchAudiogram returns true for an action with
        /// audiogram data, so the walk stops at the first audiogram it finds.
        /// </summary>
        [DebuggerNonUserCode]
        public override void GetLatestAudiogram(OfficeSystemAudiogram audiogram)
        {
            // Offline there are no actions, so the caller's audiogram is left as it was and no
            // exception is raised.
            if (!PatientBaseRoot.Instance.IsConnectedToPatientBaseOfficeSystem)
            {
                return;
            }

            // Must be set before the walk: FetchAudiogram writes into this field because its
            // delegate signature has no place for the target.
            this._audiogram = audiogram;

            // The walk is filtered by the Audiogram data type code. A false result means no action
            // gave audiogram data, which is reported as an OfficeSystemException.
            bool retVal = IterateActions(FetchAudiogram, Noah3DataTypeCode.Audiogram /*system reserved type for audiograms*/);

            if (!retVal)
            {
                throw new OfficeSystemException("Null audiogram");
            }

            // Only reached on success; clearing the field keeps later callbacks from writing into
            // this caller's object.
            this._audiogram = null;
        }

        /// <summary>
        /// Callback for GetLatestAudiogram. It returns false for an action without usable audiogram
        /// bytes, so the walk continues. Otherwise it decodes the bytes into _audiogram and copies
        /// the action's description and dates, so _audiogram must already be set.
        /// </summary>
        public bool FetchAudiogram(IActionWrapper action, SerializationCacheContext cacheContext)
        {
            object audiogramData = FetchRawAudiogramData(ref action);

            // An action without audiogram data returns false, so the walk moves on to older actions.
            if (audiogramData == null)
            {
                return false;
            }

            // FetchRawAudiogramData may have replaced action with its converted form, so the
            // format and dates used from here on belong to the converted action.
            base.GetLatestAudiogram(action.DataTypeFormat, (byte[])audiogramData, this._audiogram);

            this._audiogram.Description = action.Description;
            this._audiogram.SetCreateDate(action.CreateDate);
            this._audiogram.SetLastModifiedDate(action.LastModifiedDate);
            // Marks the audiogram as filled, since its data now comes from the action.
            this._audiogram.SetNeedsFetch(false);
            return true;

        }

        /// <summary>
        /// Callback for GetRawAudiogram. It clears the slot, then stores the bytes with the
        /// action's last-modified date and format and returns true, so the walk stops at the newest
        /// action that yields data.
        /// </summary>
        private bool FetchRawAudiogram(IActionWrapper action, SerializationCacheContext cacheContext)
        {
            this._rawAudiogram = null;

            byte[] tempData = this.FetchRawAudiogramData(ref action);

            if (tempData != null)
            {
                // load this thing
                OfficeSystemRawAudiogramData rawAudio = new OfficeSystemRawAudiogramData();
                rawAudio.PublicAudiogramData = tempData;
                rawAudio.LastModifiedDate = action.LastModifiedDate;
                rawAudio.AudiogramFormat = action.DataTypeFormat;
                this._rawAudiogram = rawAudio;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns an action's audiogram bytes or null. Null comes from a null action, a
        /// non-audiogram data type, absent data, or a format-500 action that is not an
        /// ActionWrapper or fails to convert. The action is passed by ref because a format-500
        /// action is replaced by its converted form, which holds the bytes returned.
        /// </summary>
        private byte[] FetchRawAudiogramData(ref IActionWrapper action)
        {
            byte[] tempData = null;

            // No action? So bail
            if (action == null)
                return null;

            // Wrong type? Bail.
            if (action.DataTypeCode != Noah3DataTypeCode.Audiogram)
                return null;

            // Get the raw data
            tempData = action.PublicData;

            // If no data, bail
            if (tempData == null)
                return null;

            // Convert 2003 audiograms into 4.0 (new) audiograms
            if (action.DataTypeFormat == 500)
            {
                // Cast
                var act = action as ActionWrapper;
                // Conversion needs the concrete ActionWrapper; any other implementation carrying
                // format 500 is treated as having no audiogram data.
                if (act == null)
                {
                    return null;
                }

                // Convert
                action = act.ConvertData(NOAH4_FORMAT);

                if (action == null)
                {
                    return null;
                }

                // Get the converted raw data
                tempData = action.PublicData;
            }

            return tempData;
        }

        /// <summary>
        /// GetLatestRawAudiogram
        /// </summary>
        [DebuggerNonUserCode]
        internal OfficeSystemRawAudiogramData GetRawAudiogram()
        {

            // Offline there is nothing to read, so null is returned without a walk.
            if (!PatientBaseRoot.Instance.IsConnectedToPatientBaseOfficeSystem)
            {
                return null;
            }

            // Cleared first so a result left by an earlier call cannot be returned when no action
            // matches now.
            this._rawAudiogram = null;

            bool retVal = IterateActions(FetchRawAudiogram, Noah3DataTypeCode.Audiogram /*system reserved audiogram code*/);

            // The result is taken out and the shared slot cleared, so the field holds nothing
            // between calls; null means no audiogram action yielded data.
            OfficeSystemRawAudiogramData rawAudiogram = this._rawAudiogram;
            this._rawAudiogram = null;
            return rawAudiogram;
        }

        /// <summary>
        /// Gets an audiogram's Xml
        /// </summary>
        /// <param name="chosenAudiogram">Audiogram to get XML from</param>
        /// <returns>XMLDocument</returns>
        /// <remarks>
        /// Used to get preferences from a default audiogram
        /// </remarks>
        public static XmlDocument GetAudiogramXml(Audiogram chosenAudiogram)
        {
            // Create file stream to capture serialized data
            Stream audiogramStream = new MemoryStream();
            // Serialize audiogram
            chosenAudiogram.SerializeState(audiogramStream, true);

            // Create and load an xml document from serialized audiogram
            XmlDocument audiogramXml = new XmlDocument();
            // Serializing leaves the stream position at the end; without rewinding, Load would
            // start past the data and fail.
            audiogramStream.Seek(0, SeekOrigin.Begin);
            audiogramXml.Load(audiogramStream);

            return audiogramXml;
        }

        /// <summary>
        /// Reads the whole CSV on each call and sets the same curve on both ears. For "12" it uses
        /// the row whose first column is "12"; an absent number makes the dictionary indexer throw
        /// KeyNotFoundException.
        /// </summary>
        public static Audiogram LoadAudiogramFrom152AudiogramsCSV(string audiogramNumber)
        {
            IDictionary<string, AudiogramCurve> audiogramCurves = LoadAudiogramCurvesFromFile(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "152Audiograms.csv"));
            Audiogram tmpAudiogram = new Audiogram();
            tmpAudiogram.SetATLCurve(Side.Left, audiogramCurves[audiogramNumber]);
            tmpAudiogram.SetATLCurve(Side.Right, audiogramCurves[audiogramNumber]);
            return tmpAudiogram;
        }

        /// <summary>
        /// Skips the header line, then reads rows until end of file or the first empty line.
        /// Columns 1 to 6 become thresholds at 500, 1000, 1500, 2000, 3000 and 4000 Hz, keyed by
        /// column 0. For example, "7,10,15,20,30,45,50" maps key "7" to 500→10 through 4000→50.
        /// Values are parsed with the invariant culture, so "32.5" works and "32,5" would split
        /// into two columns.
        /// </summary>
        private static IDictionary<string, AudiogramCurve> LoadAudiogramCurvesFromFile(string fullPathAndFileName)
        {
            IDictionary<string, AudiogramCurve> audiogramCurves;
            StreamReader sr;
            string line;
            string[] l;
            // Stays -1 here, so the loop has no row limit; a positive value would stop after that
            // many curves.
            int maxAudiograms = -1; //-1 is no max
            sr = new StreamReader(fullPathAndFileName);
            audiogramCurves = new Dictionary<string, AudiogramCurve>();
            // For an empty file both reads return null, so the result is an empty dictionary.
            sr.ReadLine();             //ignore Header Line
            while (audiogramCurves.Count < maxAudiograms || maxAudiograms == -1)
            {
                line = sr.ReadLine();
                if (line == null || line == string.Empty)
                {
                    break;
                }
                // A plain comma split with no quote handling; a row with fewer than seven fields
                // throws IndexOutOfRangeException below.
                l = Regex.Split(line, ",");
                AudiogramCurve audiogramCurve = new AudiogramCurve();
                audiogramCurve.Add(500, new AudiogramPoint(Convert.ToDouble(l[1], CultureInfo.InvariantCulture)));
                audiogramCurve.Add(1000, new AudiogramPoint(Convert.ToDouble(l[2], CultureInfo.InvariantCulture)));
                audiogramCurve.Add(1500, new AudiogramPoint(Convert.ToDouble(l[3], CultureInfo.InvariantCulture)));
                audiogramCurve.Add(2000, new AudiogramPoint(Convert.ToDouble(l[4], CultureInfo.InvariantCulture)));
                audiogramCurve.Add(3000, new AudiogramPoint(Convert.ToDouble(l[5], CultureInfo.InvariantCulture)));
                audiogramCurve.Add(4000, new AudiogramPoint(Convert.ToDouble(l[6], CultureInfo.InvariantCulture)));
                // Dictionary.Add throws ArgumentException if two rows share the same first column.
                audiogramCurves.Add(l[0].ToString(), audiogramCurve);
            }
            sr.Close();
            return audiogramCurves;
        }

        /// <summary>
        /// Gets/sets the birthdate used when opening individual action files or
        /// the date entered by the user at startup.
        /// </summary>
        /// <remarks>
        /// This is a workaround for the missing Inspire user interface to save/open .saos and .frxml files.
        /// </remarks>
        internal DateTime? BirthdateOverride { get; set; }

        /// <summary>
        /// An override takes priority. Otherwise the BirthDate app setting is parsed with the
        /// current culture, so "03/04/2000" is March 4 under en-US and April 3 under en-GB. A
        /// missing or unparseable value leaves DateTime.MinValue. The result passes through
        /// CorrectBirthDate before it is returned.
        /// </summary>
        public DateTime GetBirthDate()
        {

            // See if birthdate is input externally
            if (BirthdateOverride != null)
            {
                return BirthdateOverride.Value;
            }

            // Read birthdate from saved options in web/app.config
            string tmpDate = ConfigurationManager.AppSettings["BirthDate"];
            DateTime tmpBirthDate = DateTime.MinValue;
            DateTime.TryParse(tmpDate, CultureInfo.CurrentCulture, DateTimeStyles.None, out tmpBirthDate);

            Noah3CompatibilityLibrary.CorrectBirthDate(ref tmpBirthDate);

            return tmpBirthDate;
        }

        /// <summary>
        /// Parses the Gender app setting as a short; a missing, non-numeric or out-of-range value
        /// such as "abc" or "40000" gives 0, while "1" gives 1.
        /// </summary>
        public short GetGender()
        {

            // Read gender from saved options in web/app.config
            string tmpGenderValue = ConfigurationManager.AppSettings["Gender"];
            short tmpGender = 0;
            short.TryParse(tmpGenderValue, out tmpGender);

            return tmpGender;
        }

        #endregion

        #region Electronic Ordering Support

        /// <summary>
        /// Transactions are no-ops here, so Begin, Commit and Rollback have no effect in any order.
        /// </summary>
        public override void BeginTransaction()
        {
            // do nothing, no transactions needed
        }

        public override void CommitTransaction()
        {
            // do nothing, no transactions needed
        }

        public override void RollbackTransaction()
        {
            // do nothing, no transactions needed
        }

        public override void SendElectronically(OfficeSystemElectronicOrder order)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// No electronic database exists here, so callers get an empty string rather than null.
        /// </summary>
        public override string ElectronicDatabaseID
        {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Returns null rather than an empty list, so callers must check for null before
        /// enumerating.
        /// </summary>
        public override List<OfficeSystemThreeShape> GetThreeShapeItems(IOfficeSystemClient client)
        {
            return null;
        }

        /// <summary>
        /// Returns null, so callers must handle there being no current update.
        /// </summary>
        public override IOfficeSystemElectronicUpdate GetCurrentUpdate(IOfficeSystemElectronicOrderItem item)
        {
            return null;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// AddToCurrentSession
        /// </summary>
        /// <param name="action"></param>
        public override void AddToCurrentSession(IActionWrapper action)
        {
        }

        /// <summary>
        /// New actions come from ActionWrapper.CreateNew; SaveAction later relies on actions being
        /// ActionWrapper instances.
        /// </summary>
        public override IActionWrapper CreateAction(OfficeSystemItem item)
        {
            return ActionWrapper.CreateNew(item);
        }

        /// <summary>
        /// GetActionFromCurrentSession
        /// </summary>
        /// <param name="token"></param>
        /// <returns></returns>
        private IAction GetActionFromCurrentSession(OfficeSystemToken token)
        {
            // Used when no patient is selected. It throws when there is no set current session,
            // and otherwise returns the match from that session, which may be null.
            ISession tmpSession = null;

            // Get the action list for the current sessions
            tmpSession = PatientBaseRoot.Instance.PatientBaseOfficeSystem.CurrentSession;
            if (tmpSession == null || !tmpSession.IsSet())
            {
                throw new OfficeSystemException(NO_CLIENT);
            }
            return FindAction(token, tmpSession);
        }

        /// <summary>
        /// FindAction
        /// </summary>
        /// <param name="token"></param>
        /// <returns></returns>
        public override IActionWrapper FindAction(OfficeSystemToken token)
        {
            // Searches every session of the selected patient, or only the current session when no
            // patient is set. A null or unset match is reported as
            // OfficeSystemItemNotFoundException, so a returned wrapper always wraps a set action.
            IPatient tmpPatient = null;
            IAction foundAction;

            // Get the action list for the current sessions
            tmpPatient = PatientBaseRoot.Instance.PatientBaseOfficeSystem.CurrentPatient;

            // If no patient selected, use the unassigned actions
            if (tmpPatient == null || !tmpPatient.IsSet())
            {
                foundAction = GetActionFromCurrentSession(token);
            }
            else
            {
                foundAction = FindActionFromClientSessions(token, tmpPatient);
            }

            if (foundAction == null || !foundAction.IsSet())
            {
                throw new OfficeSystemItemNotFoundException(token, ACTION_DELETED_ERR);
            }

            return ActionWrapper.Wrap(foundAction);
        }

        /// <summary>
        /// FindAction
        /// </summary>
        /// <param name="token"></param>
        /// <param name="session"></param>
        /// <returns></returns>
        private IAction FindAction(OfficeSystemToken token, ISession session)
        {
            // Scans the session's actions from the highest index down and returns the first whose
            // token matches, so the newest match wins. Null when the session has no set action
            // list or nothing matches.
            IActions tmpActions = null;
            IAction tmpAction = null;
            IAction finalAction = null;

            tmpActions = session.Actions;
            if (tmpActions == null || !tmpActions.IsSet())
            {
                return null;
            }

            for (int actionIndex = tmpActions.Count - 1; actionIndex >= 0; actionIndex--)
            {
                IAction action = tmpActions.GetAction(actionIndex);
                if (TokenMatch(token, action))
                {
                    try
                    {
                        tmpAction = action;
                        action = null;
                        finalAction = tmpAction;
                        break;
                    }
                    catch
                    {
                        continue;
                    }
                }
            }
            return finalAction;
        }

        /// <summary>
        /// TokenMatch
        /// </summary>
        /// <param name="token"></param>
        /// <param name="action"></param>
        /// <returns></returns>
        private bool TokenMatch(OfficeSystemToken token, IAction action)
        {
            // The stored token is rebuilt from the action with the requested token's cache
            // context, and each candidate is logged at Info level. A search therefore writes one
            // log line per action examined.
            IOfficeSystemToken desToken = DeserializeToken(ActionWrapper.Wrap(action), token.CacheContext);
            BasicLogManager.GetLogger(GetType()).Info(string.Format(CultureInfo.InvariantCulture, "Found PatientBase action: {0}, {1}, {2}", action.DataType.Code, action.CreateDate.ToShortDateString(), desToken));
            return token == desToken;
        }

        /// <summary>
        /// FindActionFromClientSessions
        /// </summary>
        /// <param name="token"></param>
        /// <param name="patient"></param>
        /// <returns></returns>
        private IAction FindActionFromClientSessions(OfficeSystemToken token, IPatient patient)
        {
            // Sessions are searched from the highest index down, and the first set action found
            // ends the search; null when the patient has no set session list or no session
            // matches.
            ISessions tmpSessions = null;

            // Get the session list
            tmpSessions = patient.Sessions;

            if (tmpSessions == null || !tmpSessions.IsSet())
            {
                return null;
            }

            // Search each session for the action
            for (int sessionIndex = tmpSessions.Count - 1; sessionIndex >= 0; sessionIndex--)
            {
                IAction tmpAction = FindActionFromClientSessionAt(token, tmpSessions, sessionIndex);

                if (tmpAction != null && tmpAction.IsSet())
                {
                    return tmpAction;
                }
            }
            return null;
        }

        /// <summary>
        /// FindActionFromClientSessionAt
        /// </summary>
        /// <param name="token"></param>
        /// <param name="sessions"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        private IAction FindActionFromClientSessionAt(OfficeSystemToken token, ISessions sessions, int index)
        {
            // Fetches the session at index and searches it with the session-level FindAction.
            ISession tmpSession = null;

            tmpSession = sessions.GetSession(index);

            return FindAction(token, tmpSession);
        }

        /// <summary>
        /// IterateActions
        /// </summary>
        /// <param name="callback"></param>
        /// <param name="noah3DataTypeCode"></param>
        /// <returns></returns>
        protected override bool IterateActions(ActionDelegate callback, Noah3DataTypeCode noah3DataTypeCode, SerializationCacheContext cacheContext)
        {
            // Offline gives false. A set current patient has all of their sessions walked.
            // Otherwise only the current session is walked, and false comes back when there is
            // none, because the && skips the walk for an unset session.
            if (!PatientBaseRoot.Instance.IsConnectedToPatientBaseOfficeSystem)
            {
                return false;
            }

            IPatient tmpPatient = null;
            ISession tmpSession = null;

            tmpPatient = PatientBaseRoot.Instance.PatientBaseOfficeSystem.CurrentPatient;
            if (tmpPatient != null && tmpPatient.IsSet())
            {
                return IterateActions(tmpPatient, callback, noah3DataTypeCode, cacheContext);
            }

            // Use the onboarding sessions by default
            tmpSession = PatientBaseRoot.Instance.PatientBaseOfficeSystem.CurrentSession;
            return (tmpSession != null && tmpSession.IsSet() && IterateActions(tmpSession, callback, noah3DataTypeCode, cacheContext));
        }

        /// <summary>
        /// IterateActions
        /// </summary>
        /// <param name="patient"></param>
        /// <param name="callback"></param>
        /// <param name="noah3DataTypeCode"></param>
        /// <returns></returns>
        private bool IterateActions(IPatient patient, ActionDelegate callback, Noah3DataTypeCode noah3DataTypeCode, SerializationCacheContext cacheContext)
        {
            // A null or unset patient falls back to the current session, or throws
            // ArgumentNullException for "client" when that is unset too. Sessions are walked from
            // the highest index down, and a true from any session stops the walk and is returned.
            if (!PatientBaseRoot.Instance.IsConnectedToPatientBaseOfficeSystem)
            {
                return false;
            }

            ISessions tmpSessions = null;
            ISession tmpSession = null;

            // If no patient selected, use the unassigned actions
            if (patient == null || !patient.IsSet())
            {
                tmpSession = PatientBaseRoot.Instance.PatientBaseOfficeSystem.CurrentSession;
                if (tmpSession != null && tmpSession.IsSet())
                {
                    return IterateActions(tmpSession, callback, noah3DataTypeCode, cacheContext);
                }
                throw new ArgumentNullException(CLIENT);
            }

            if (callback == null)
            {
                throw new ArgumentNullException(CALLBACK);
            }

            tmpSessions = patient.Sessions;

            // Search each session for the action
            for (int sessionIndex = tmpSessions.Count - 1; sessionIndex >= 0; sessionIndex--)
            {
                tmpSession = tmpSessions.GetSession(sessionIndex);

                if (IterateActions(tmpSession, callback, noah3DataTypeCode, cacheContext))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// IterateActions
        /// </summary>
        /// <param name="session"></param>
        /// <param name="callback"></param>
        /// <param name="noah3DataTypeCode"></param>
        /// <returns></returns>
        private bool IterateActions(ISession session, ActionDelegate callback, Noah3DataTypeCode noah3DataTypeCode, SerializationCacheContext cacheContext)
        {
            // An action is offered to the callback when the requested code is ZENROVIO_GENERIC,
            // when its code equals the requested one, or when its own code is ZENROVIO_GENERIC.
            // Print-request actions are always skipped. Asking for Audiogram therefore also offers
            // generic actions, so callbacks must check the type themselves, as
            // FetchRawAudiogramData does.
            if (!PatientBaseRoot.Instance.IsConnectedToPatientBaseOfficeSystem)
            {
                return false;
            }

            IActions tmpActions = null;
            IAction tmpAction = null;

            if (session == null || !session.IsSet())
            {
                return false;
            }

            tmpActions = session.Actions;
            if (tmpActions == null || !tmpActions.IsSet())
            {
                return false;
            }

            // Iterate through each action looking for the right type ordering LIFO.
            for (int actionIndex = tmpActions.Count - 1; actionIndex >= 0; actionIndex--)
            {
                bool validAction = false;
                tmpAction = tmpActions.GetAction(actionIndex);

                // Find the right action type
                if (noah3DataTypeCode == Noah3DataTypeCode.ZENROVIO_GENERIC)
                {
                    validAction = true;
                }
                else
                {
                    short code = tmpAction.DataType.Code;

                    if (code == (short)noah3DataTypeCode)
                    {
                        validAction = true;
                    }
                    else if (code == (short)Noah3DataTypeCode.ZENROVIO_GENERIC)
                    {
                        validAction = true;
                    }
                }

                // Make sure the file is actually an action
                if (validAction && tmpAction.DataType.Code != (short)Noah3DataTypeCode.ZENROVIO_PRINT_REQUEST)
                {
                    // A true from the callback ends this session's walk and is passed up, stopping
                    // the patient-level walk as well.
                    if (callback(ActionWrapper.Wrap(tmpAction), cacheContext))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// IterateActions
        /// </summary>
        /// <param name="callback"></param>
        /// <param name="manufacturer"></param>
        /// <returns></returns>
        protected override bool IterateActions(ActionDelegate callback, Manufacturer manufacturer, SerializationCacheContext cacheContext)
        {
            // Same routing as the data-type overload: the current patient's sessions if one is
            // set, otherwise the current session, otherwise false.
            if (!PatientBaseRoot.Instance.IsConnectedToPatientBaseOfficeSystem)
            {
                return false;
            }

            IPatient tmpPatient = null;
            ISession tmpSession = null;

            tmpPatient = PatientBaseRoot.Instance.PatientBaseOfficeSystem.CurrentPatient;
            if (tmpPatient != null && tmpPatient.IsSet())
            {
                return IterateActions(tmpPatient, callback, manufacturer, cacheContext);
            }

            // Use the onboarding sessions by default
            tmpSession = PatientBaseRoot.Instance.PatientBaseOfficeSystem.CurrentSession;
            return (tmpSession != null && tmpSession.IsSet() && IterateActions(tmpSession, callback, manufacturer, cacheContext));
        }

        /// <summary>
        /// IterateActions
        /// </summary>
        /// <param name="patient"></param>
        /// <param name="callback"></param>
        /// <param name="manufacturer"></param>
        /// <returns></returns>
        private bool IterateActions(IPatient patient, ActionDelegate callback, Manufacturer manufacturer, SerializationCacheContext cacheContext)
        {
            // Same fallback and argument checks as the patient-level data-type walk. Sessions run
            // from the highest index down and stop at the first session whose walk returns true.
            if (!PatientBaseRoot.Instance.IsConnectedToPatientBaseOfficeSystem)
            {
                return false;
            }

            ISessions tmpSessions = null;
            ISession tmpSession = null;

            // If no patient selected, use the unassigned actions
            if (patient == null || !patient.IsSet())
            {
                tmpSession = PatientBaseRoot.Instance.PatientBaseOfficeSystem.CurrentSession;
                if (tmpSession != null && tmpSession.IsSet())
                {
                    return IterateActions(PatientBaseRoot.Instance.PatientBaseOfficeSystem.CurrentSession, callback, manufacturer, cacheContext);
                }
                throw new ArgumentNullException(CLIENT);
            }

            if (callback == null)
            {
                throw new ArgumentNullException(CALLBACK);
            }

            tmpSessions = patient.Sessions;

            // Search each session for the action
            for (int sessionIndex = tmpSessions.Count - 1; sessionIndex >= 0; sessionIndex--)
            {
                tmpSession = tmpSessions.GetSession(sessionIndex);

                if (IterateActions(tmpSession, callback, manufacturer, cacheContext))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// IterateActions
        /// </summary>
        /// <param name="session"></param>
        /// <param name="callback"></param>
        /// <param name="manufacturer"></param>
        /// <returns></returns>
        private bool IterateActions(ISession session, ActionDelegate callback, Manufacturer manufacturer, SerializationCacheContext cacheContext)
        {
            // Unlike the data-type version, the session and its action list are used without
            // checks, so both must be set.
            if (!PatientBaseRoot.Instance.IsConnectedToPatientBaseOfficeSystem)
            {
                return false;
            }

            IActions tmpActions = null;
            IAction tmpAction = null;

            tmpActions = session.Actions;

            // Iterate through each action looking for the right type ordering LIFO.
            for (int actionIndex = tmpActions.Count - 1; actionIndex >= 0; actionIndex--)
            {
                bool validAction = false;
                tmpAction = tmpActions.GetAction(actionIndex);

                // Find the right action type
                if (manufacturer == Manufacturer.Unknown)
                {
                    validAction = true;
                }
                else
                {
                    // Get the manufacturer of this action
                    IManufacturerInfo info = ManufacturerInfos.Instance.GetByModuleID(tmpAction.ModuleId);
                    Manufacturer tmpManufacturer = info.Manufacturer;
                    if (tmpManufacturer == manufacturer)
                    {
                        validAction = true;
                    }
                    else if (tmpManufacturer == Manufacturer.Unknown)
                    {
                        validAction = true;
                    }
                }

                // Make sure the file is actually an action
                if (validAction && tmpAction.DataType.Code != (short)Noah3DataTypeCode.ZENROVIO_PRINT_REQUEST)
                {
                    if (callback(ActionWrapper.Wrap(tmpAction), cacheContext))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Restricts the walk to actions of the Inspire manufacturer, plus any whose manufacturer
        /// is Unknown.
        /// </summary>
        protected override bool IterateActions(ActionDelegate callback, SerializationCacheContext cacheContext)
        {
            if (!PatientBaseRoot.Instance.IsConnectedToPatientBaseOfficeSystem)
            {
                return false;
            }

            return IterateActions(callback, ManufacturerInfos.Instance.InspireManufacturerInfo.Manufacturer, cacheContext);
        }

        /// <summary>
        /// An iterator, so the folder is read and sorted only when enumeration begins, and any
        /// folder error surfaces then. Files come back sorted by name and filtered
        /// case-insensitively, so "A.SAOS" matches too.
        /// </summary>
        private IEnumerable<FileInfo> GetSAOSFiles()
        {
            IEnumerable<FileInfo> fileInfos = _directoryInfo.GetFiles();
            fileInfos = fileInfos.OrderBy(info => info.Name);
            foreach (FileInfo fileInfo in fileInfos)
            {
                if (fileInfo.Extension.ToLower(CultureInfo.InvariantCulture) == FileExtension)
                {
                    yield return fileInfo;
                }
            }
        }

        #endregion

        /// <summary>
        /// The cast throws InvalidCastException for any IActionWrapper that is not an
        /// ActionWrapper.
        /// </summary>
        public override void SaveAction(IActionWrapper action)
        {
            ((ActionWrapper)action).Save();
        }

        /// <summary>
        /// Referenced items need no separate save here, so the call has no effect.
        /// </summary>
        public override void SaveReferencedAction(OfficeSystemItem item)
        {
            // Nothing to do...
        }
    }
}
