using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using AudioDataStandard;
using GAES.CALNet.NGC.Audiograma;
using Gaes.GaesHub.IGaesService;
using IGaesService = Gaes.GaesHub.IGaesService;
using Microsoft.Win32;
using Zenrovio.Framework.Logging;
using Zenrovio.Inspire.OfficeSystem.Interfaces;

namespace Zenrovio.Inspire.OfficeSystem.Weltelix
{
    internal class WeltelixLibrary : OfficeSystemLibrary
    {
        #region Constants

        private const string CLIENT = "client";
        private const string CALLBACK = "callback";
        private const string ACTION_DELETED_ERR = "The action has been deleted.";
        private const string NO_CLIENT = "There is currently no client selected.";
        private const short WELTELIX_FORMAT = 100;

        #endregion

        #region Private Fields

        // Used by the GetLatestAudiogram method to store a reference to the audiogram we
        // are retrieving.
        private OfficeSystemAudiogram _audiogram;
        private OfficeSystemRawAudiogramData _rawAudiogram;

        // The directory holding the local preference files.
        private DirectoryInfo _directoryInfo;

        //The directory used if Standalone
        private static readonly string _standalonePreferenceDirectory = System.IO.Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
            "Zenrovio Laboratories\\InspireOS\\"
        );

        // Used by the BuildItemsCollection method to store a reference to the items being built.
        private OfficeSystemItems _items;

        #endregion

        #region Constructors

        /// <summary>
        /// Create a new instance of the <see cref="WeltelixLibrary"/> class.
        /// </summary>
        private WeltelixLibrary()
        {
            _directoryInfo = new DirectoryInfo(_standalonePreferenceDirectory);
        }

        #endregion

        #region CreateInstance Method

        /// <summary>
        /// Create the WeltelixLibrary instance if it hasn't already been created.
        /// </summary>
        public new static void CreateInstance()
        {
            if (Instance == null)
            {
                new WeltelixLibrary();
            }
        }

        #endregion

        #region Instance Properties

        /// <summary>
        /// Get the only instance of the <see cref="WeltelixLibrary"/> class in the application domain.
        /// </summary>
        public new static WeltelixLibrary Instance => (WeltelixLibrary)OfficeSystemLibrary.Instance;

        #endregion

        #region SendElectronically Method

        /// <summary>
        /// Send the electronic order to the lab.
        /// </summary>
        /// <param name="order">The <see cref="OfficeSystemElectronicOrder"/> object to send.</param>
        public override void SendElectronically(OfficeSystemElectronicOrder order)
        {
            //If we are in WELTELIX, you can't send electronicall
            throw new NotSupportedException();
        }

        #endregion

        #region GetLatestAudiogram Methods

        /// <summary>
        /// Retrieve the most recent audiogram from WELTELIX for the Patient and populate the <see cref="OfficeSystemAudiogram"/>
        /// object with the information.
        /// </summary>
        /// <param name="audiogram">An instance of an <see cref="OfficeSystemAudiogram"/> to populate with the information.</param>
        [DebuggerNonUserCode]
        public override void GetLatestAudiogram(OfficeSystemAudiogram audiogram)
        {
            // With no connection this returns quietly and leaves the audiogram untouched, unlike
            // the not-found case below, which throws.
            if (GaesRoot.Instance.IsConnectedToGaes == false)
            {
                return;
            }

            // Keep a reference to the audiogram.
            _audiogram = audiogram;

            // Iterate the actions with a delegate that will look for the audiogram.  If we
            // succeed in populating the audiogram, the iteration will stop and we will exit.
            if (!IterateActions(FetchAudiogram, IGaesService.ActionCode.NG_Audiogram))
            {
                // This is also thrown when no patient and no session are selected, because
                // IterateActions returns false in that case too.
                throw new OfficeSystemException("Null audiogram");
            }

            // Remove the reference to the audiogram; it was populated.
            _audiogram = null;
        }

        public void GetLatestAudiogram(HIMSAAudiometricStandard weltelixAudiogram, OfficeSystemAudiogram audiogram)
        {
            //Create XML Header
            StringBuilder audiogramXML = new StringBuilder();

            // The header writes the XML declaration, opens the root <Audiogram> element and embeds
            // an inline DataSet schema. Each point below becomes a nested <Audiogram> row inside
            // that root, so the closing tag appended at the end belongs to the root and must stay
            // last.
            AddAGHeader(audiogramXML);

            //Add Values
            if (weltelixAudiogram.ToneThresholdAudiogram != null)
            {
                // Every tone point of every air or bone threshold curve becomes one row. Side and
                // curve come from the curve's measurement conditions, so all points of one curve
                // share them.
                foreach (HIMSAAudiometricStandardToneThresholdAudiogram threshold in weltelixAudiogram.ToneThresholdAudiogram)
                {
                    foreach (TonePoints_Type curTone in threshold.TonePoints)
                    {
                        audiogramXML.Append("<Audiogram>");
                        audiogramXML.Append("<Side>" + getSideForMeasurementConditions(threshold.AudMeasurementConditions) + "</Side>");
                        audiogramXML.Append("<Curve>" + getCurveForXML(threshold.AudMeasurementConditions) + "</Curve>");
                        // The schema declares Key as xs:int and Value as xs:double. The frequency
                        // and level are appended with default formatting, so they must stay in a
                        // form that fits those types.
                        audiogramXML.Append("<Key>" + curTone.StimulusFrequency + "</Key>");
                        audiogramXML.Append("<Value>" + curTone.StimulusLevel + "</Value>");
                        audiogramXML.Append("<AudiogramPointType>" + getToneStatusString(curTone.TonePointStatus) + "</AudiogramPointType>");
                        audiogramXML.Append("</Audiogram>");
                    }
                }
            }
            // Uncomfortable-level points use the same row layout, but their curve is always
            // written as UCLCurve, whatever the signal output.
            if (weltelixAudiogram.UncomfortableLevel != null)
            {
                foreach (HIMSAAudiometricStandardUncomfortableLevel ucl in weltelixAudiogram.UncomfortableLevel)
                {
                    foreach (TonePoints_Type curTone in ucl.TonePoints)
                    {
                        audiogramXML.Append("<Audiogram>");
                        audiogramXML.Append("<Side>" + getSideForMeasurementConditions(ucl.AudMeasurementConditions) + "</Side>");
                        audiogramXML.Append("<Curve>UCLCurve</Curve>");
                        audiogramXML.Append("<Key>" + curTone.StimulusFrequency + "</Key>");
                        audiogramXML.Append("<Value>" + curTone.StimulusLevel + "</Value>");
                        audiogramXML.Append("<AudiogramPointType>" + getToneStatusString(curTone.TonePointStatus) + "</AudiogramPointType>");
                        audiogramXML.Append("</Audiogram>");
                    }
                }
            }
            
            //End XML
            audiogramXML.Append("</Audiogram>");

            //Load the HashTable from the XML
            audiogram.SetAudiogramXml(new XmlDocument());
            audiogram.AudiogramXml.LoadXml(audiogramXML.ToString());
        }

        internal OfficeSystemRawAudiogramData GetRawAudiogram()
        {
            if (GaesRoot.Instance.IsConnectedToGaes == false)
            {
                return null;
            }

            // The field is cleared first so a value left from an earlier call can never be
            // returned.
            _rawAudiogram = null;

            // Iterate the actions with a delegate that will look for the audiogram.  If we
            // succeed in populating the audiogram, the iteration will stop and we will exit.
            if (!IterateActions(FetchRawAudiogram, IGaesService.ActionCode.NG_Audiogram) ||
                _rawAudiogram == null)
            {
                throw new OfficeSystemException("Null audiogram");
            }

            OfficeSystemRawAudiogramData returnValue = _rawAudiogram;
            // The field is cleared after reading, so it holds data only for the length of one
            // call.
            _rawAudiogram = null;

            return returnValue;
        }

        private bool FetchRawAudiogram(IAction action)
        {
            // This is reset on every action visited, so after the iteration the field holds only
            // data from the action that returned true.
            _rawAudiogram = null;
            HIMSAAudiometricStandard audiometricData = GetAudiogramFromAction(action);
            // An action counts as found only when it both decodes and carries private data. An
            // audiogram without private data is skipped, and the search moves on to older actions.
            if (audiometricData != null && audiometricData.PrivateAudiogramData != null)
            {
                OfficeSystemRawAudiogramData raw = new OfficeSystemRawAudiogramData();
                // The decoded private data is stored as the public data of the raw record. The
                // format is taken from the action's data type, not from the decoded content.
                raw.PublicAudiogramData = audiometricData.PrivateAudiogramData;
                raw.LastModifiedDate = action.LastModifiedDate;
                raw.AudiogramFormat = action.GaesDataType.PublicFormat;

                _rawAudiogram = raw;

                return true;
            }

            return false;
        }

        private string getSideForMeasurementConditions(AudioMetricMeasurementConditions_Type conditions)
        {
            switch (conditions.StimulusSignalOutput)
            {
                case SignalOutput_Type.LeftEar:
                case SignalOutput_Type.LeftBone:
                    return "Left";
                case SignalOutput_Type.RightEar:
                case SignalOutput_Type.RightBone:
                    return "Right";
                default:
                    // Signal outputs other than the four ear and bone outputs give an empty Side.
                    // That row is still written.
                    return "";
            }
        }

        private string getCurveForXML(AudioMetricMeasurementConditions_Type conditions)
        {
            switch (conditions.StimulusSignalOutput)
            {
                case SignalOutput_Type.RightEar:
                case SignalOutput_Type.LeftEar:
                    return "ATLCurve";
                case SignalOutput_Type.LeftBone:
                case SignalOutput_Type.RightBone:
                    return "BoneThresholdCurve";
                default:
                    // Outputs other than ear or bone give an empty Curve. That row is still
                    // written.
                    return "";
            }
        }

        private string getToneStatusString(PointStatus_Type pointStatus)
        {
            // Only NoResponse is kept as a status; every other point status is reported as Normal.
            if (pointStatus == PointStatus_Type.NoResponse)
            {
                return "NoResponse";
            }
            return "Normal";
        }
        /// <summary>
        /// Given a WELTELIX action, fetch the corresponding audiogram and place its data into the _audiogram object.
        /// </summary>
        /// <param name="action"></param>
        /// <returns></returns>
        public bool FetchAudiogram(IAction action)
        {
            // Returning false, instead of throwing, lets IterateActions move on to the next older
            // action.
            if (action == null)
            {
                return false;
            }

            // Check to see if the action is an audiogram action.
            if(action.GaesDataType.Code != IGaesService.ActionCode.NG_Audiogram)
            {
                return false;
            }

            // The public data is first run through TransformAudio.DBDescifra and then parsed. A
            // null result means the data could not be read, and the search continues.
            HIMSAAudiometricStandard audiometricData = AudiogramUtils.DeSerializeStringToAudiometricData(TransformAudio.DBDescifra(action.PublicData));
            if(audiometricData == null)
            {
                return false;
            }

            // _audiogram must have been set by the public GetLatestAudiogram before iteration. Any
            // other caller of this callback would hit a null reference here.
            GetLatestAudiogram(audiometricData, _audiogram);

            _audiogram.Description = action.Description;
            _audiogram.SetCreateDate(action.CreationDate);
            _audiogram.SetLastModifiedDate(action.LastModifiedDate);
            // The audiogram is marked as fetched, so it is not loaded again until something resets
            // this flag.
            _audiogram.SetNeedsFetch(false);
            return true;
        }



        /// <summary>
        /// This uses the same type check and decoding as FetchAudiogram, but returns the parsed
        /// data without touching _audiogram.
        /// </summary>
        public HIMSAAudiometricStandard GetAudiogramFromAction(IAction action)
        {
            if (action == null)
            {
                return null;
            }

            // Check to see if the action is an audiogram action.
            if (action.GaesDataType.Code != IGaesService.ActionCode.NG_Audiogram)
            {
                return null;
            }

            return AudiogramUtils.DeSerializeStringToAudiometricData(TransformAudio.DBDescifra(action.PublicData));
        }

        public void ResetOfficeSystemAudiogramFromWeltelixPublicData(int audiogramBlobWeltelixVersion, byte[] publicData, OfficeSystemAudiogram audiogram)
        {
            base.GetLatestAudiogram(audiogramBlobWeltelixVersion, publicData, audiogram);
        }

        #endregion

        #region GetUserInfo Method

        /// <summary>
        /// Get the Preferences.xml file from the local preference directory.
        /// </summary>
        /// <param name="name">Not used.</param>
        /// <param name="preferencesXml">The <see cref="XmlDocument"/> to load the preferences into.</param>
        public override void GetUserInfo(
            ref string name, ref XmlDocument preferencesXml)
        {
            // The file name is joined by hand with a backslash, which works because the standalone
            // path ends with a separator or lacks one. Both give a valid path on Windows.
            string linkXmlFileName = _directoryInfo.FullName + @"\Preferences.xml";
            // A missing file leaves preferencesXml as the caller passed it. The name argument is
            // never touched.
            if (File.Exists(linkXmlFileName) == false)
            {
                return;
            }

            FileStream linkXmlFileStream = null;
            try
            {
                linkXmlFileStream = File.OpenRead(linkXmlFileName);

                byte[] bytes = new byte[linkXmlFileStream.Length];
                linkXmlFileStream.Read(bytes, 0, bytes.Length);

                // The whole file is read as UTF-8 to match SetUserInfo, which writes UTF-8.
                // LoadXml exceptions are not caught here and reach the caller.
                preferencesXml.LoadXml(Encoding.UTF8.GetString(bytes));
            }
            catch (FileNotFoundException)
            {
                BasicLogManager.GetLogger(GetType()).SwallowedExceptionDebug(1,
                    "WeltelixManager.GetUserPreferences");
            }
            finally
            {
                if (linkXmlFileStream != null)
                {
                    linkXmlFileStream.Close();
                }
            }
        }

        #endregion

        #region SetUserInfo Method

        /// <summary>
        /// Save the Preferences.xml file to the local preference directory.
        /// </summary>
        /// <param name="preferencesXml">An <see cref="XmlDocument"/> that contains the preferences.</param>
        public override void SetUserInfo(XmlDocument preferencesXml)
        {
            string linkXmlFileName = _directoryInfo.FullName + @"\Preferences.xml";
            FileStream xmlFile = null;

            try
            {
                // The preference folder is created on first save, because the constructor only
                // records the path.
                if (!Directory.Exists(_directoryInfo.FullName))
                    Directory.CreateDirectory(_directoryInfo.FullName);


                if (!File.Exists(_directoryInfo.FullName + "\\PFSNET.log"))
                { File.Create(_directoryInfo.FullName + "\\PFSNET.log"); }

                // File.Create truncates an existing Preferences.xml, so each save replaces the
                // whole file.
                xmlFile = File.Create(linkXmlFileName);
                // Written as UTF-8 bytes of OuterXml, which GetUserInfo reads back with the same
                // encoding.
                Byte[] bytes = Encoding.UTF8.GetBytes(preferencesXml.OuterXml);
                xmlFile.Write(bytes, 0, bytes.Length);
            }
            finally
            {
                if (xmlFile != null)
                {
                    xmlFile.Close();
                }
            }
        }

        #endregion

        #region Transaction Methods

        /// <summary>
        /// Do nothing for now.
        /// </summary>
        public override void RollbackTransaction()
        {
        }

        /// <summary>
        /// Do nothing for now.
        /// </summary>
        public override void CommitTransaction()
        {
        }


        /// <summary>
        /// Do nothing for now...
        /// </summary>
        public override void BeginTransaction()
        {
        }

        #endregion

        #region FindAction Methods

        /// <summary>
        /// Find the <see cref="Action"/> that matches the <see cref="Token"/>.
        /// </summary>
        /// <param name="token">The <see cref="Token"/> identifying the <see cref="Action"/>
        /// being searched for.</param>
        /// <returns>The <see cref="Action"/> identified by the <see cref="Token"/>.</returns>
        /// <exception cref="OfficeSystemItemNotFoundException">The specified <see cref="Token"/>
        /// couldn't be found in the WELTELIX Actions.</exception>
        public IAction FindAction(OfficeSystemToken token)
        {
            IPatient patient = null;

            // Check to see if a client is selected.
            patient = GaesRoot.Instance.Gaes.CurrentPatient;
            // With a patient selected, all of that patient's sessions are searched. Without one,
            // only the current session is searched, and that path throws NO_CLIENT if there is no
            // session either.
            IAction action = patient == null || patient.IsSet() == false
                                 ? GetActionFromCurrentSession(token)
                                 : FindActionFromClientSessions(token, patient);

            // A missing action and an unset wrapper are treated the same way. Both are reported as
            // deleted, which callers such as IsUpdatable and Save rely on to detect removed items.
            if (action == null || action.IsSet() == false)
            {
                throw new OfficeSystemItemNotFoundException(token, ACTION_DELETED_ERR);
            }
            return action;
        }

        /// <summary>
        /// Search the Client's sessions for the <see cref="Action"/> with the
        /// corresponding <see cref="Token"/>.
        /// </summary>
        /// <param name="token">The <see cref="Token"/> identifying the <see cref="Action"/>
        /// Being searched for.</param>
        /// <param name="patient">The Client having the sessions being searched.</param>
        /// <returns>The <see cref="Action"/> with the matching <see cref="Token"/>.</returns>
        private IAction FindActionFromClientSessions(OfficeSystemToken token,
            IPatient patient)
        {
            // Get all the sessions being searched from the client.
            ISessions sessions = null;
            sessions = patient.Sessions;
            // A patient with no sessions is not an error here. It simply returns null, and
            // FindAction turns that into the not-found exception.
            if (sessions == null || sessions.IsSet() == false)
            {
                return null;
            }

            //Reverse order search is a lot faster because typically the action we are searching is most recent.
            for (int iSessionIndex = (sessions.Count - 1); iSessionIndex >= 0; iSessionIndex--)
            {
                IAction action = FindActionFromClientSessionAt(token, sessions, iSessionIndex);
                if (action != null && action.IsSet())
                {
                    return action;
                }
            }

            // Nothing found.
            return null;
        }

        /// <summary>
        /// Search the Client's sessions for the <see cref="Action"/> with the
        /// corresponding <see cref="Token"/>.
        /// </summary>
        /// <param name="token">The <see cref="Token"/> identifying the <see cref="Action"/>
        /// Being searched for.</param>
        /// <param name="sessions"></param>
        /// <param name="index"></param>
        /// <returns>The <see cref="Action"/> with the matching <see cref="Token"/>.</returns>
        private IAction FindActionFromClientSessionAt(OfficeSystemToken token,
            ISessions sessions,
            int index)
        {
            // Get the next session from the sessions collection.
            ISession session = sessions.GetSession(index);
            // GetSession's result is passed straight on, and FindAction reads its Actions without
            // a null check.
            return FindAction(token, session);
        }

        /// <summary>
        /// Get the <see cref="Action"/> with the corresponding <see cref="Token"/> from
        /// the current Client's session.
        /// </summary>
        /// <param name="token">The <see cref="Token"/> identifying the <see cref="Action"/>
        /// to be returned.</param>
        /// <returns>The <see cref="Action"/> with the corresponding <see cref="Token"/>.</returns>
        private IAction GetActionFromCurrentSession(OfficeSystemToken token)
        {
            ISession currSession = null;
            // Without a patient, the current session is the only place searched.
            currSession = GaesRoot.Instance.Gaes.CurrentSession;
            if (currSession == null || currSession.IsSet() == false)
            {
                throw new OfficeSystemException(NO_CLIENT);
            }

            return FindAction(token, currSession);
        }

        /// <summary>
        /// Find the <see cref="Action"/> with the corresponding <see cref="Token"/> from
        /// the specified Session.
        /// </summary>
        /// <param name="token">The <see cref="Token"/> identifying the <see cref="Action"/>
        /// to be returned.</param>
        /// <param name="session"></param>
        /// <returns>The matching <see cref="Action"/> or null if not found.</returns>
        private IAction FindAction(OfficeSystemToken token, ISession session)
        {
            IActions     actions = null;
            IAction action = null;

            actions = session.Actions;
            if (actions == null || actions.IsSet() == false)
            {
                return null;
            }

            //Reverse order search is a lot faster because typically the action we are searching is most recent.
            for (int iActionIndex = (actions.Count - 1); iActionIndex >= 0; iActionIndex--)
            {
                action = actions.GetAction(iActionIndex);
                if (TokenMatch(token, action))
                {
                    try
                    {

                        IAction foundAction = action;
                        action = null;
                        return foundAction;

                    }
                    catch
                    {
                        continue;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Determine if the specified Action matches the specified Token.
        /// </summary>
        /// <param name="token">The Token to compare to the Action.</param>
        /// <param name="action">The Action to compare the Token to.</param>
        /// <returns>True if they match; otherwise false.</returns>
        private bool TokenMatch(OfficeSystemToken token, IAction action)
        {
            // DeserializeToken returns null for actions whose token cannot be read. The comparison
            // below decides how such actions match.
            OfficeSystemToken actionToken = DeserializeToken(action);

            // Each comparison is logged at Info level, so a search writes one line per action it
            // visits.
            BasicLogManager.GetLogger(GetType()).Info(
                string.Format(
                    CultureInfo.InvariantCulture,
                    "Found Weltelix action: {0}, {1}, {2}",
                    action.GaesDataType.Code,
                    action.CreationDate.ToShortDateString(),
                    actionToken));

            return token == actionToken;
        }

        #endregion

        #region CreateAction Methods

        /// <summary>
        /// Create the WELTELIX Action using the information from the OfficeSystemItem.
        /// </summary>
        /// <param name="item">The OfficeSystemItem to create the Action from.</param>
        /// <returns>The new Action</returns>
        public IActionWrapper CreateAction(OfficeSystemItem item)
        {
            // The new action is not yet in any session. Save later adds it with
            // AddToCurrentSession.
            return ActionWrapper.CreateNew(item);
        }

        public void SaveReferencedAction(OfficeSystemItem item)
        {
        }
        #endregion

        #region IsUpdatable Method

        /// <summary>
        /// Determines if the specified <see cref="OfficeSystemItem"/> can be updated.
        /// </summary>
        /// <param name="item">The <see cref="OfficeSystemItem"/> to be examined with
        /// regards to update ability.</param>
        /// <returns>True when the <see cref="OfficeSystemItem"/> can be updated; otherwise false.</returns>
        public override bool IsUpdatable(OfficeSystemItem item)
        {
            try
            {
                // This is used only for its exception. An item whose action can no longer be found
                // is never updatable, whatever the base class says.
                FindAction((OfficeSystemToken)item.Token);
                return base.IsUpdatable(item);
            }
            catch (OfficeSystemItemNotFoundException)
            {
                return false;
            }
        }

        #endregion

        #region AddToCurrentSession Method

        /// <summary>
        /// Add the Action to the current session if there is Patient and Session available.
        /// </summary>
        /// <param name="action">An <see cref="Action"/> to add to the <see cref="Session"/>.</param>
        public void AddToCurrentSession(IAction action)
        {
            // If both the patient is selected, and the session is selected.
            if (GaesRoot.Instance.Gaes.CurrentPatient is GaesPatientWrapper &&
                GaesRoot.Instance.Gaes.CurrentSession != null &&
                GaesRoot.Instance.Gaes.CurrentSession.IsSet())
            {

                // Create a new action and copy in the original.
                // Add the action to the functions session.
                IGaesService.Action fn_action = GaesRoot.Instance.Gaes.CreateEmptyNativeGaesAction();
                fn_action.Description = action.Description;
                fn_action.GaesDataType = action.GaesDataType;
                fn_action.GroupAction = action.GroupAction;
                fn_action.PrivateDataBytes = action.PrivateDataBytes;
                fn_action.PublicDataBytes = action.PublicDataBytes;
                fn_action.ReferencedActions = action.ReferencedActions;

                GaesRoot.Instance.Gaes.CurrentFunctionsSession.Add(fn_action);
                
            }
        }

        #endregion

        #region SaveAction Method

        public void SaveAction(IAction action)
        {
            // If both the patient is selected, and the session is selected.
            if (GaesRoot.Instance.Gaes.CurrentPatient is GaesPatientWrapper &&
                GaesRoot.Instance.Gaes.CurrentSession != null &&
                GaesRoot.Instance.Gaes.CurrentSession.IsSet())
            {
               
                // The action is looked up by id in the current session only. An action from an
                // older session is not found, and nothing is updated.
                IAction new_action =
                    GaesRoot.Instance.Gaes.CurrentSession.Actions.GetActionById(action.ActionId);

                if (new_action != null)
                {
                    new_action.Description = action.Description;
                    new_action.GaesDataType = action.GaesDataType;
                    new_action.GroupAction = action.GroupAction;
                    new_action.PrivateDataBytes = action.PrivateDataBytes;
                    new_action.PublicDataBytes = action.PublicDataBytes;

                    // ReferencedActions is not copied on update, unlike on add. The underlying
                    // original action is sent, not the wrapper.
                    GaesRoot.Instance.Gaes.CurrentFunctionsSession.UpdateActionSimple(new_action.OriginalAction);
                }

            }
        }
        #endregion

        #region IterateActions Methods

        /// <summary>
        /// Iterate the actions in the current session and invoke the callback method
        /// with the current action and the key/value pair for the note.
        /// </summary>
        /// <param name="callback">The callback.</param>
        /// <param name="weltelixDataType">The WELTELIX data type to search for</param>
        /// <returns>True if the action was found; otherwise false.</returns>
        public bool IterateActions(ActionDelegate callback, IGaesService.ActionCode weltelixDataType)
        {
            if (GaesRoot.Instance.IsConnectedToGaes == false)
            {
                return false;
            }

            IPatient patient = null;
            ISession currSession = null;

            patient = GaesRoot.Instance.Gaes.CurrentPatient;
            // A selected patient takes precedence. All of the patient's sessions are walked, not
            // only the current one.
            if (patient != null && patient.IsSet())
            {
                return IterateActions(patient, callback, weltelixDataType);
            }

            currSession = GaesRoot.Instance.Gaes.CurrentSession;
            // With neither a patient nor a session selected, this returns false, and callers treat
            // that the same as not found.
            return currSession != null && currSession.IsSet() &&
                   IterateActions(currSession, callback, weltelixDataType);
        }

        /// <summary>
        /// Iterate the actions in the client's sessions and invoke the callback
        /// method with the current action and the key/value pair for the note.
        /// </summary>
        /// <param name="patient">The client whose sessions are being searched.</param>
        /// <param name="callback">The <see cref="ActionDelegate"/> to invoke when a Action is
        /// found.</param>
        /// <param name="weltelixDataTypeCode"></param>
        /// <returns>True if the action was found; otherwise false.</returns>
        private bool IterateActions(IPatient patient,
            ActionDelegate callback, IGaesService.ActionCode weltelixDataTypeCode)
        {
            if (GaesRoot.Instance.IsConnectedToGaes == false)
            {
                return false;
            }

            ISessions sessions = null;
            ISession session = null;
            // Kept as a fallback for direct calls. The public overload has already checked the
            // patient, so it never reaches this branch through there.
            if (patient == null || patient.IsSet() == false)
            {
                session = GaesRoot.Instance.Gaes.CurrentSession;
                if (session != null && session.IsSet())
                {
                    return IterateActions(session, callback, weltelixDataTypeCode);
                }
                // No patient and no session is an argument error here, unlike the public overload,
                // which returns false.
                throw new ArgumentNullException(CLIENT);
            }
            if (callback == null)
            {
                throw new ArgumentNullException(CALLBACK);
            }

            // Sessions is read without a null check, unlike in FindActionFromClientSessions.
            sessions = patient.Sessions;
            // Reverse order iteration is a lot faster because typically the action we are searching is most recent.
            for (int iSessionIndex = (sessions.Count - 1); iSessionIndex >= 0; iSessionIndex--)
            {
                session = sessions.GetSession(iSessionIndex);
                // Iterate the session actions.
                if (IterateActions(session, callback, weltelixDataTypeCode))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Iterate the session passed and invoke the callback method with the current
        /// action.
        /// </summary>
        /// <param name="session">The patient whose sessions are being iterated.</param>
        /// <param name="callback">The <see cref="ActionDelegate"/> to invoke when an Action
        /// is found.</param>
        /// <param name="weltelixDataTypeCode"></param>
        /// <returns></returns>
        private bool IterateActions(ISession session,
            ActionDelegate callback, IGaesService.ActionCode weltelixDataTypeCode)
        {
            if (GaesRoot.Instance.IsConnectedToGaes == false)
            {
                return false;
            }

            IActions actions = null;
            IAction action = null;

            if (session == null || session.IsSet() == false)
            {
                return false;
            }

            actions = session.Actions;
            if (actions == null || actions.IsSet() == false)
            {
                return false;
            }

            //Reverse order search is a lot faster because typically the action we are searching is most recent.
            for (int iActionIndex = (actions.Count - 1); iActionIndex >= 0; iActionIndex--)
            {
                bool TypeMatches = false;
                action = actions.GetAction(iActionIndex);
                 string publicData = action.PublicData;
                 byte[] bytes = action.PublicDataBytes;             

                //Undivided attention.  A search in Noah says to pull Undivided attention, and all data types.
                if(weltelixDataTypeCode == IGaesService.ActionCode.Settings)
                {
                    TypeMatches = true;
                }
                else
                {
                    // The codes are compared as short values. For example, a requested Audiogram
                    // matches only actions whose code converts to the same short, plus Settings
                    // actions.
                    short code = (short)action.GaesDataType.Code;

                    if(code == (short)weltelixDataTypeCode)
                    {
                        TypeMatches = true;
                    }
                    else if(code == (short)IGaesService.ActionCode.Settings)
                    {
                        TypeMatches = true;
                    }
                }

                // UserPreferences actions are never handed to a callback, whatever type was asked
                // for.
                if (TypeMatches && action.GaesDataType.Code != IGaesService.ActionCode.UserPreferences)
                {
                    if (callback.Invoke(action))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public bool IterateActions(ActionDelegate callback, Manufacturer manufacturer)
        {
            if (GaesRoot.Instance.IsConnectedToGaes == false)
            {
                return false;
            }

            IPatient patient = null;
            ISession currSession = null;

            patient = GaesRoot.Instance.Gaes.CurrentPatient;
            if (patient != null && patient.IsSet())
            {
                return IterateActions(patient, callback, manufacturer);
            }

            currSession = GaesRoot.Instance.Gaes.CurrentSession;
            return currSession != null && currSession.IsSet() &&
                   IterateActions(currSession, callback, manufacturer);
        }

        private bool IterateActions(IPatient patient, ActionDelegate callback, Manufacturer manufacturer)
        {
            if (GaesRoot.Instance.IsConnectedToGaes == false)
            {
                return false;
            }

            ISessions sessions = null;
            ISession session = null;
            if (patient == null || patient.IsSet() == false)
            {
                session = GaesRoot.Instance.Gaes.CurrentSession;
                if (session != null && session.IsSet())
                {
                    return IterateActions(GaesRoot.Instance.Gaes.CurrentSession, callback, manufacturer);
                }
                throw new ArgumentNullException(CLIENT);
            }
            if (callback == null)
            {
                throw new ArgumentNullException(CALLBACK);
            }

            sessions = patient.Sessions;
            // Reverse order iteration is a lot faster because typically the action we are searching is most recent.
            for (int iSessionIndex = (sessions.Count - 1); iSessionIndex >= 0; iSessionIndex--)
            {
                session = sessions.GetSession(iSessionIndex);
                // Iterate the session actions.
                if (IterateActions(session, callback, manufacturer))
                {
                    return true;
                }
            }
            return false;
        }

        private bool IterateActions(ISession session, ActionDelegate callback, Manufacturer manufacturer)
        {
            if (GaesRoot.Instance.IsConnectedToGaes == false)
            {
                return false;
            }

            IActions actions = null;
            IAction action = null;

            // Unlike the type-based overload, this one does not check the session itself before
            // reading its actions.
            actions = session.Actions;
            if (actions == null || actions.IsSet() == false)
            {
                return false;
            }

            //Reverse order search is a lot faster because typically the action we are searching is most recent.
            for (int iActionIndex = (actions.Count - 1); iActionIndex >= 0; iActionIndex--)
            {
                bool manufacturerMatches = false;
                action = actions.GetAction(iActionIndex);
                // 0 is a wildcard and should return all saved items 
                if (manufacturer == 0)
                {
                    manufacturerMatches = true;
                }
                else
                {
                    // An action whose application id maps to no module is counted as Inspire.
                    IManufacturerInfo systemIDMan = ManufacturerInfos.Instance.GetByModuleID(action.ApplicationId);
                    Manufacturer actionManufacturer = systemIDMan != null ? systemIDMan.Manufacturer : Manufacturer.Zenrovio;
                    
                    //This needs to be changed to adapt to 
                    //all possible manufacturers if multiple manufacturers 
                    //are set in the additional manufacturer info collection.

                    if (actionManufacturer == manufacturer ||
                        ManufacturerInfos.Instance.AdditionalManufacturerInfo.Exists(
                            ami => ami.Manufacturer == actionManufacturer))
                    {
                        manufacturerMatches = true;
                    }
                    //this is a work around for missing manufacturer info when saved to 10.3
                    //This work around will be removed when 10.3 is dead and gone.	
                    else if (actionManufacturer == Manufacturer.Unknown)
                    {
                        manufacturerMatches = true;
                    }
                }
                // UserPreferences actions are skipped here as well.
                if (manufacturerMatches && action.GaesDataType.Code != IGaesService.ActionCode.UserPreferences)
                {
                    if (callback.Invoke(action))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public bool IterateActions(ActionDelegate callback)
        {
            if (GaesRoot.Instance.IsConnectedToGaes == false)
            {
                return false;
            }

            // With no type filter given, this walks the actions by the Inspire manufacturer.
            // Audiogram actions are filtered out by the callbacks themselves.
            return IterateActions(callback, ManufacturerInfos.Instance.InspireManufacturerInfo.Manufacturer);
        }


        #endregion

        #region DeserializeToken Method

        public OfficeSystemToken DeserializeToken(IAction action)
        {
            SerializationWrapper serializationWrapper
                = new SerializationWrapper();

            // The wrapper is created before this check, so a null action still allocates one
            // before it throws.
            if(action == null)
            {
                throw new ArgumentNullException();
            }
            
            try
            {
                // Any failure while reading the token gives null, so a bad action never stops a
                // search.
                return serializationWrapper.DeserializeToken(ActionWrapper.Wrap(action));                
            }
            catch (Exception)
            {
                BasicLogManager.GetLogger(GetType()).SwallowedExceptionDebug(1,
                    "Could not deserialize token.  Probably bad action data because the Fntimeout in DB is SHORT instead of LONG!");

                return null;
            }
        }

        #endregion

        #region AddAudiogramWeltelixHeader Method

        private void AddAGHeader(StringBuilder SB)
        {
            try
            {
                SB.Append("<?xml version=\"1.0\" standalone=\"yes\"?>");
                SB.Append("<Audiogram>");
                SB.Append("  <xs:schema id=\"Audiogram\" xmlns=\"\" xmlns:xs=\"http://www.w3.org/2001/XMLSchema\" xmlns:msdata=\"urn:schemas-microsoft-com:xml-msdata\" xmlns:msprop=\"urn:schemas-microsoft-com:xml-msprop\">");
                SB.Append("    <xs:element name=\"Audiogram\" msdata:IsDataSet=\"true\">");
                SB.Append("      <xs:complexType>");
                SB.Append("        <xs:choice maxOccurs=\"unbounded\">");
                SB.Append("          <xs:element name=\"Audiogram\"  msprop:SerializationVersion=\"" + (1.0).ToString(CultureInfo.InvariantCulture) + "\">");
                SB.Append("            <xs:complexType>");
                SB.Append("              <xs:sequence>");
                SB.Append("                <xs:element name=\"Side\" type=\"xs:string\" minOccurs=\"0\" />");
                SB.Append("                <xs:element name=\"Curve\" type=\"xs:string\" minOccurs=\"0\" />");
                SB.Append("                <xs:element name=\"Key\" type=\"xs:int\" minOccurs=\"0\" />");
                SB.Append("                <xs:element name=\"Value\" type=\"xs:double\" minOccurs=\"0\" />");
                SB.Append("                <xs:element name=\"AudiogramPointType\" type=\"xs:string\" minOccurs=\"0\" />");
                SB.Append("              </xs:sequence>");
                SB.Append("            </xs:complexType>");
                SB.Append("          </xs:element>");
                SB.Append("          <xs:element name=\"Speech\"  msprop:SerializationVersion=\"" + (1.0).ToString(CultureInfo.InvariantCulture) + "\">");
                SB.Append("            <xs:complexType>");
                SB.Append("              <xs:sequence>");
                SB.Append("                <xs:element name=\"Side\" type=\"xs:string\" minOccurs=\"0\" />");
                SB.Append("                <xs:element name=\"SRT\" type=\"xs:double\" minOccurs=\"0\" />");
                SB.Append("                <xs:element name=\"MCL\" type=\"xs:double\" minOccurs=\"0\" />");
                SB.Append("                <xs:element name=\"UCL\" type=\"xs:double\" minOccurs=\"0\" />");
                SB.Append("              </xs:sequence>");
                SB.Append("            </xs:complexType>");
                SB.Append("          </xs:element>");
                SB.Append("        </xs:choice>");
                SB.Append("      </xs:complexType>");
                SB.Append("    </xs:element>");
                SB.Append("  </xs:schema>");
            }
            catch (Exception)
            {
                BasicLogManager.GetLogger(GetType()).SwallowedExceptionDebug(1,
                    "Could not add audiogram header.  Check if in standalone mode some one needs to chang this...");
            }
        }

        #endregion

        #region IWeltelixLibrary Members

        public string UserPreferencesFileName
        {
            get
            {
                return "UserPreferences.zip";
            }

        }

        #endregion

        ///<summary>
        ///</summary>
        ///<param name="order"></param>
        ///<param name="attachment"></param>
        public override void AddFileAttachment(OfficeSystemElectronicOrder order,
            OfficeSystemFileAttachment attachment)
        {
            //WELTELIX does not support this functionality.
            throw new NotSupportedException();
        }

        #region CreateItem Methods

        /// <summary>
        /// Create an OfficeSystem object given a WELTELIX action.
        /// </summary>
        /// <param name="action">The action used to create the object.</param>
        /// <returns>An OfficeSystem object.</returns>
        public OfficeSystemItem CreateItem(IActionWrapper action)
        {
            OfficeSystemItem item = null;
            OfficeSystemInfo itemInfo = null;
            SerializationWrapper serializationWrapper
                = new SerializationWrapper();

            if (action == null)
            {
                throw new ArgumentNullException();
            }

            // Only Inspire actions become items here. This is stricter than ManufacturerIsValid,
            // which also accepts NotSet and additional manufacturers.
            if (action.GetManufacturerInfo().Manufacturer != ManufacturerInfos.Instance.InspireManufacturerInfo.Manufacturer)
            {
                return null;
            }

            itemInfo = serializationWrapper.DeserializeInfo(action);
            if (itemInfo == null)
            {
                return null;
            }

            item = CreateItem(itemInfo);

            if (item == null)
            {
                return null;
            }

            // Items built from an action are marked as needing a fetch and as not dirty. Only the
            // info is deserialized here; the full data comes from Fetch.
            item.SetCreateDate(action.CreationDate);
            item.SetLastModifiedDate(action.LastModifiedDate);
            item.SetNeedsFetch(true);
            item.SetDirty(false);

            return item;
        }

        #endregion

        public override OfficeSystemItem CreateItem(OfficeSystemToken token)
        {
            OfficeSystemInfo itemInfo = null;
            OfficeSystemItem item = null;
            IActionWrapper action = null;

            // Is this item already loaded?
            item = OfficeSystemRoot.Instance.FindExistingItem(token.TokenID);
            if(item != null)
            {
                return item;
            }

            try
            {
                SerializationWrapper serializationWrapper
                    = new SerializationWrapper();

                // FindAction throws when the action is missing rather than returning null. That
                // case is handled by the catch below, and the function returns null.
                action = ActionWrapper.Wrap(FindAction(token));
                
                if (action == null)
                {
                    return null;
                }

                itemInfo = serializationWrapper.DeserializeInfo(action);

                if (itemInfo == null)
                {
                    return null;
                }

                return CreateItem(itemInfo);
            }

            catch (OfficeSystemItemNotFoundException)
            {
                BasicLogManager.GetLogger(GetType()).SwallowedExceptionDebug(1,
                    "WeltelixLibrary.CreateItem2");

                return null;
            }
            finally
            {
                // The wrapper is disposed on every path, including the early returns.
                if (action != null)
                {
                    action.Dispose();
                }
            }
        }

        ///<summary>
        ///</summary>
        public override string ElectronicDatabaseID
        {
            get { throw new NotSupportedException(); }
        }


        public override void Fetch(OfficeSystemItem item)
        {
            IActionWrapper action = null;
            try
            {
                // New items have no stored action, so there is nothing to fetch.
                if (item.IsNew)
                    return;

                action = ActionWrapper.Wrap(FindAction((OfficeSystemToken)item.Token));
                // The stored data is deserialized into the item passed in.
                OfficeSystemItem temp = DeserializeItem(action, item);
            }
            catch (Exception)
            {
                BasicLogManager.GetLogger(GetType()).SwallowedExceptionDebug(1,
                    "WeltelixLibrary.Fetch_1");

                // Any failure, including a missing action, marks the item as deleted.
                item.Delete();
            }
            finally
            {
                if (action != null)
                {
                    action.Dispose();
                }
            }
        }


        public override int Fetch(
            OfficeSystemItem item,
            ref string tokenString,
            ref string itemString)
        {
            throw new NotSupportedException();
        }

        public override IOfficeSystemElectronicUpdate GetCurrentUpdate(
            IOfficeSystemElectronicOrderItem item)
        {
            throw new NotSupportedException();
        }


        public override List<OfficeSystemThreeShape> GetThreeShapeItems(
            IOfficeSystemClient client)
        {
            throw new NotSupportedException();
        }

        public override bool IsFileAttached(OfficeSystemElectronicOrder order,
            OfficeSystemFileAttachment file)
        {
            throw new NotSupportedException();
        }

        public override void PreSave(OfficeSystemItem item)
        {
        }

        public override void RemoveFileAttachment(
            OfficeSystemElectronicOrder order, OfficeSystemFileAttachment file)
        {
            throw new NotSupportedException();
        }

        public string GetGAESHUBVersion()
        {
            return "n/a";
        }

        private static bool ManufacturerIsValid(IActionWrapper action)
        {
            Manufacturer actionManufacturer = action.GetManufacturerInfo().Manufacturer;

            // Actions saved without manufacturer info are accepted.
            if (actionManufacturer == Manufacturer.Unknown)
            {
                return true;
            }

            // Inspire actions and actions from any additional manufacturer are valid; all other
            // manufacturers are rejected.
            if (actionManufacturer != ManufacturerInfos.Instance.InspireManufacturerInfo.Manufacturer)
            {
                if (ManufacturerInfos.Instance.AdditionalManufacturerInfo.Exists(
                    mi => mi.Manufacturer == actionManufacturer))
                {
                    return true;
                }
                return false;
            }
            return true;
        }

        public static OfficeSystemItem DeserializeItem(IActionWrapper action)
        {
            return DeserializeItem(action, null);
        }
        public static
            OfficeSystemItem DeserializeItem(IActionWrapper action, OfficeSystemItem item)
        {
            // Handle a null WeltelixAction
            if (action == null)
            {
                throw new ArgumentNullException();
            }

            // An action from another manufacturer gives null rather than an exception.
            if (!ManufacturerIsValid(action))
            {
                return null;
            }
            SerializationWrapper serializationWrapper = new SerializationWrapper(item);
            item = serializationWrapper.DeserializeItem(action);
            return item;
        }

        public override void Save(OfficeSystemItem item)
        {
            OfficeSystemToken token = (OfficeSystemToken)item.Token;
            IActionWrapper action = null;

            try
            {
                // Handle any item operations that need to occur before actual saving occurs.
                item.PreSave();

                if (item.IsNew)
                {
                    // A new item that is already deleted was never stored, so there is nothing to
                    // write.
                    if (item.IsDeleted)
                    {
                        return;
                    }
                    else
                    {
                        action = CreateAction(item);
                    }
                }
                else
                {
                    try
                    {
                        action = ActionWrapper.Wrap(FindAction(token));
                        
                    }
                    catch (OfficeSystemItemNotFoundException)
                    {
                        BasicLogManager.GetLogger(GetType()).SwallowedExceptionDebug(1,
                            "WeltelixLibrary.Save");

                        if (item.IsDeleted)
                        {
                            return;
                        }

                        item.SetNew();
                      
                        action = CreateAction(item);
                    }

                    // A deleted existing item returns without removing its action. The finally
                    // block still disposes the wrapper.
                    if (item.IsDeleted)
                    {
                        return;
                    }

                    // An unfetched item is first filled from its stored action, so the write below
                    // keeps the stored data.
                    if (item.NeedsFetch)
                    {
                        DeserializeItem(action, item);
                    }

                }
                SerializationWrapper serializationWrapper =
                    new SerializationWrapper();

                // The item is written into the action before it is added or updated. IsNew is read
                // again afterwards, so an item reset by SetNew above is added, not updated.
                serializationWrapper.Serialize(item, action);

                if (item.IsNew)
                {
                    AddToCurrentSession((IAction)action.OriginalAction);
                }
                else
                {
                    SaveAction((IAction)action.OriginalAction);
                }
            }

            finally
            {
                if (action != null)
                {
                    action.Dispose();
                }
            }

            // This runs only on a full save. The early returns inside the try skip it.
            SaveReferencedAction(item);

        }

        public void BuildItemsCollection(OfficeSystemItems items)
        {
            // AddAssociation receives only the action, so the target collection is passed through
            // this field for the length of the iteration.
            _items = items;
            IterateActions(AddAssociation);
            _items = null;
        }

        protected virtual bool AddAssociation(IAction action)
        {
            OfficeSystemInfo info = null;
            OfficeSystemItem item = null;

            if (action == null)
            {
                return false;
            }

            // Is this an audiogram!?
            if (action.GaesDataType.Code == IGaesService.ActionCode.NG_Audiogram)
            {
                // Audiograms are not office items, so they are never added to the collection.
                return false;
            }

            try
            {
                info = DeserializeInfo(action);
                if (info == null)
                {
                    return false;
                }

                item = CreateItem(info);
                if (item == null)
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                BasicLogManager.GetLogger(GetType()).Info("Unable to deserialize action", ex);
                return false;
            }

            item.SetCreateDate(action.CreationDate);
            item.SetLastModifiedDate(action.LastModifiedDate);
            item.SetNeedsFetch(true);
            item.SetDirty(false);

            _items.Add(item);
            // This always returns false so the iteration never stops early and every matching
            // action is visited.
            return false;
        }

        /// <summary>Given a WELTELIX action, calls a method on the WELTELIX object to get 
        /// data for an OfficeSystem info object under deserialization.</summary>
        /// <param name="action">A WELTELIX action.</param>
        /// <returns>An OfficeSystemInfo derivative object.</returns>
        internal static OfficeSystemInfo DeserializeInfo(IAction action)
        {
            SerializationWrapper serializationWrapper
                = new SerializationWrapper();

            if (action == null)
            {
                throw new ArgumentNullException();
            }

            // Other manufacturers give null, which AddAssociation treats as "skip this action".
            if (!ManufacturerIsValid(ActionWrapper.Wrap(action)))
            {
                return null;
            }

            try
            {
                return serializationWrapper.DeserializeInfo(ActionWrapper.Wrap(action));
            }
            catch (Exception ex)
            {
                BasicLogManager.GetLogger(typeof(WeltelixLibrary)).Debug("Unable to deserialize action", ex);

                return null;
            }
        }


        /// <summary>
        /// Gets the registry value from the 32-bit view of the registry.
        /// </summary>
        /// <param name="rootKey">The root key.</param>
        /// <param name="keyName">The key name.</param>
        /// <param name="valueName">The value name.</param>
        /// <returns>The value of the key, or null if not found.</returns>
        public static object Get32BitRegistryValue(RegistryHive rootKey, string keyName, string valueName)
        {
            // Get the 32-bit view of the registry.
            using (RegistryKey thirtyTwoBitRootKey = RegistryKey.OpenBaseKey(rootKey, RegistryView.Registry32))
            {
                // The key is opened read-only. A missing subkey gives null, as does a missing
                // value, which GetValue returns as null.
                using (RegistryKey subKey = thirtyTwoBitRootKey.OpenSubKey(keyName, false))
                {
                    if (subKey != null)
                    {
                        return subKey.GetValue(valueName);
                    }
                }
            }

            return null;
        }


        /// <summary>
        /// Gets the registry value from the 64-bit view of the registry.
        /// </summary>
        /// <param name="rootKey">The root key.</param>
        /// <param name="keyName">The key name.</param>
        /// <param name="valueName">The value name.</param>
        /// <returns>The value of the key, or null if not found.</returns>
        public static object Get64BitRegistryValue(RegistryHive rootKey, string keyName, string valueName)
        {
            // Get the 64-bit view of the registry.
            using (RegistryKey thirtyTwoBitRootKey = RegistryKey.OpenBaseKey(rootKey, RegistryView.Registry64))
            {
                using (RegistryKey subKey = thirtyTwoBitRootKey.OpenSubKey(keyName, false))
                {
                    if (subKey != null)
                    {
                        return subKey.GetValue(valueName);
                    }
                }
            }

            return null;
        }

        #region Nested type: ActionDelegate
        /// <summary>
        /// Defines a callback method for iterating the actions.
        /// </summary>
        /// <param name="action">The action retrieved by the iterator.</param>
        /// <returns>True if the item was found; otherwise false.</returns>
        public delegate bool ActionDelegate(IAction action);
        #endregion
    }
}
