/*
 * Reads and writes patient and user data through a Noah 4 connection, falling back to a
 * Preferences.xml file under local application data when there is no connection. Audiogram reads
 * put a target in a field, then walk the current patient's sessions, or the current session, from
 * newest to oldest. A callback fills that field and returns true to stop the walk. Actions are
 * filtered by data type code or by manufacturer, and print requests are always skipped. FindAction
 * matches a stored token against each action's deserialized token. User preferences are stored as
 * compressed setup data on the current Noah user, or as plain UTF-8 XML on disk.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using Zenrovio.Framework.Logging;
using Zenrovio.Inspire.OfficeSystem.Interfaces;
using Zenrovio.Inspire.OfficeSystem.Noah3Compatibility;

namespace Zenrovio.Inspire.OfficeSystem.Noah4
{
   /// <summary>
   /// Singleton library. Instance casts the base OfficeSystemLibrary.Instance, and CreateInstance
   /// keeps no reference to the object it constructs.
   /// </summary>
   internal class Noah4Library : Noah3CompatibilityLibrary
   {
      #region Members
      /// <summary>
      /// Used as the parameter name in the ArgumentNullException thrown when there is neither a
      /// patient nor a current session to iterate.
      /// </summary>
      private const string CLIENT = "client";
      /// <summary>
      /// Used as the parameter name in the ArgumentNullException thrown when a patient's sessions
      /// would be iterated with a null callback.
      /// </summary>
      private const string CALLBACK = "callback";
      /// <summary>
      /// Message for OfficeSystemItemNotFoundException when no action in the searched sessions
      /// matches a token.
      /// </summary>
      private const string ACTION_DELETED_ERR = "The action has been deleted.";
      /// <summary>
      /// Message for OfficeSystemException when there is no patient and no usable current session
      /// to search.
      /// </summary>
      private const string NO_CLIENT = "There is currently no client selected.";

      /// <summary>
      /// Computed once when the type is initialized. Preferences.xml is read from and written to
      /// this folder only when not connected to Noah 4.
      /// </summary>
      private static readonly string _standalonePreferenceDirectory =
          Path.Combine(System.Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"Zenrovio Laboratories\InspireOS\");

      /// <summary>
      /// Target that FetchAudiogram fills. GetLatestAudiogram sets it before iterating, and
      /// FetchAudiogram reads it.
      /// </summary>
      private OfficeSystemAudiogram _audiogram;
      /// <summary>
      /// Result slot for FetchRawAudiogram. GetRawAudiogram clears it before and after iterating,
      /// so it holds nothing between calls.
      /// </summary>
      private OfficeSystemRawAudiogramData _rawAudiogram;
      /// <summary>
      /// Wraps the standalone folder path. Only its FullName is used, to build the Preferences.xml
      /// path.
      /// </summary>
      private DirectoryInfo _directoryInfo = null;
      #endregion

      #region Constructors
      private Noah4Library()
      {
         _directoryInfo = new DirectoryInfo(_standalonePreferenceDirectory);
      }

      #endregion

      #region Static Methods
      /// <summary>
      /// Creates the <see cref="Noah4Library"/> singleton instance
      /// </summary>
      public static void CreateInstance()
      {
         // Repeated calls are no-ops once a base instance exists.
         if (Instance == null)
         {
            new Noah4Library();
         }
      }
      #endregion

      #region Properties
      /// <summary>
      /// Gets the <see cref="Noah4Library"/> singleton instance
      /// </summary>
      public static new Noah4Library Instance
      {
         get
         {
            // Returns null when no instance exists. The cast throws if the base singleton is a
            // different library type.
            return (Noah4Library)OfficeSystemLibrary.Instance;
         }
      }

      public override string ElectronicDatabaseID
      {
         // Noah 4 gives no electronic database ID, so callers receive null.
         get { return null; }
      }
      #endregion

      #region Methods

      #region GetDirectNOAH4ClientVersion (static)
      /// <summary>
      /// The <see cref="GetDirectNOAH4ClientVersion"/> static method.
      /// </summary>
      public static string GetDirectNOAH4ClientVersion()
      {
         // Passes straight through to the Noah 4 root, so it depends on that root's connection
         // state.
         return Noah4Root.Instance.Noah4.GetVersion();
      }
      #endregion GetDirectNOAH4ClientVersion (static)

      [System.Diagnostics.DebuggerNonUserCode]
      public override void GetLatestAudiogram(OfficeSystemAudiogram audiogram)
      {
         // With no connection, it returns silently and leaves the caller's audiogram untouched.
         if (!Noah4Root.Instance.IsConnectedToNoah4) return;

         // FetchAudiogram writes into this field, so it must be set before the walk starts.
         _audiogram = audiogram;

         // we will take only the first audiogram that we find
         bool success = IterateActions(FetchAudiogram, Noah3DataTypeCode.Audiogram);

         // False means no audiogram action, from newest to oldest, could be read and parsed into
         // the target, for example a patient with only generic actions.
         if (success == false)
         {
            throw new OfficeSystemException("Null audiogram");
         }

         _audiogram = null;
      }

      [System.Diagnostics.DebuggerNonUserCode]
      public OfficeSystemRawAudiogramData GetRawAudiogram()
      {
         // Returns null rather than throwing when not connected, unlike GetLatestAudiogram, which
         // throws when nothing is found.
         if (!Noah4Root.Instance.IsConnectedToNoah4) return null;

         // Clearing first ensures a walk that finds nothing returns null instead of data from an
         // earlier call.
         _rawAudiogram = null;
         IterateActions(FetchRawAudiogram, Noah3DataTypeCode.Audiogram);
         var result = _rawAudiogram;
         _rawAudiogram = null;

         return result;
      }

      /// <summary>
      /// Callback for the audiogram walk. Returning false tells the walk to try the next older
      /// action. The action is passed by ref, so after a conversion the description and dates come
      /// from the converted action.
      /// </summary>
      public bool FetchAudiogram(IActionWrapper action, SerializationCacheContext cacheContext)
      {
         var audiogramData = FetchRawAudiogramData(ref action, cacheContext);

         // Action becomes null when a conversion to format 200 fails, which is why both values are
         // checked.
         if (action == null || audiogramData == null)
         {
            BasicLogManager.GetLogger(GetType()).Info("FetchRawAudiogramData returned a null Action from Noah4.");
            return false;
         }

         // The base class parses the blob according to its format and fills the target audiogram.
         base.GetLatestAudiogram(action.DataTypeFormat, audiogramData, _audiogram);

         // If the audiogram is null, return now
         if (_audiogram == null)
         {
            // Only happens if this callback runs without GetLatestAudiogram having set the target.
            BasicLogManager.GetLogger(GetType()).Info("After GetLatestAudiogram call, _audiogram is null.");
            return false;
         }

         _audiogram.Description = action.Description;
         _audiogram.SetCreateDate(action.CreateDate);
         _audiogram.SetLastModifiedDate(action.LastModifiedDate);
         // Marks the audiogram as already loaded, so it carries the blob's values plus the
         // action's description and dates.
         _audiogram.SetNeedsFetch(false);

         return true;
      }

      /// <summary>
      /// Takes the first Audiogram Data it finds, there should only be one.
      /// Audiogram should be 200 at this point.  FetchRawAudiogramData should have already converted it to 200 if necessary.
      /// </summary>
      /// <param name="action"></param>
      /// <param name="cacheContext">Context for deserialization</param>
      /// <returns></returns>
      private bool FetchRawAudiogram(IActionWrapper action, SerializationCacheContext cacheContext)
      {
         // Reset here so every false return leaves the slot null.
         _rawAudiogram = null;
         var audiogramData = FetchRawAudiogramData(ref action, cacheContext);

         if (audiogramData == null) return false;

         // Uses the possibly replaced action, so AudiogramFormat is 100 or 200: the original
         // format, or 200 after conversion.
         _rawAudiogram = new OfficeSystemRawAudiogramData()
         {
            PublicAudiogramData = audiogramData,
            LastModifiedDate = action.LastModifiedDate,
            AudiogramFormat = action.DataTypeFormat
         };

         return true;
      }

      /// <summary>
      /// Ensures that the Audiogram data is actually audiogram data and in proper format, 200 (converting it if possible) before returning it.
      /// </summary>
      /// <param name="action"><see cref="IActionWrapper">action</see> returned from IterateActions that has <see cref="Noah3DataTypeCode">Noa3DataTypeCode</see> of ELROTO_AUDC1. </param>
      /// <param name="cacheContext">Context for deserialization</param>
      /// <returns><see cref="System.Byte">byte[]</see> containing the Audiogram data</returns>
      private byte[] FetchRawAudiogramData(ref IActionWrapper action, SerializationCacheContext cacheContext)
      {
         // Returns null for a null action, any non-audiogram type code (including generic actions
         // that passed the walk's filter), or missing public data. Formats 100 and 200 are
         // returned as they are. Any other format, say 300, is converted to 200, and the caller's
         // action reference is replaced with the converted action or with null on failure.
         byte[] audiogramData = null;

         if (action == null) return null;

         if (action.DataTypeCode != Noah3DataTypeCode.Audiogram) return null;

         audiogramData = action.PublicData;

         if (audiogramData == null) return null;

         // Check to see if we need convert the audiogram to format 200
         if (action.DataTypeFormat != 200 && action.DataTypeFormat != 100)
         {
            BasicLogManager.GetLogger(GetType()).Info($"Audiogram is format {action.DataTypeFormat}, converting to 200.");

            // Conversion needs the concrete ActionWrapper, so any other IActionWrapper with an
            // unconverted format yields null.
            var actionConvert = action as ActionWrapper;
            if (actionConvert == null) return null;

            action = actionConvert.ConvertData(200);

            if (action == null) return null;

            audiogramData = action.PublicData;
         }

         return audiogramData;
      }

      /// <summary>
      /// Public entry to the base parser for a blob the caller already holds. No Noah 4 lookup
      /// takes place.
      /// </summary>
      public void ResetOfficeSystemAudiogramFromNOAHPublicData(int audiogramBlobNoahVersion, byte[] publicData, OfficeSystemAudiogram audiogram)
      {
         GetLatestAudiogram(audiogramBlobNoahVersion, publicData, audiogram);
      }

      /// <summary>
      /// When connected, sets name from the current Noah user and loads the user's setup data,
      /// expanded from its compressed form, into preferencesXml. Otherwise it loads Preferences.xml
      /// from the standalone folder. In every early return, preferencesXml is left as it was, so it
      /// must be a non-null document supplied by the caller.
      /// </summary>
      public override void GetUserInfo(ref string name, ref XmlDocument preferencesXml)
      {
         if (Noah4Root.Instance.IsConnectedToNoah4)
         {
            byte[] nsetupData = null;
            MemoryStream preferencesIn = null;
            MemoryStream prefereceIn2 = null;
            IUser iUser = null;

            try
            {
               iUser = Noah4Root.Instance.Noah4.CurrentUser;
               name = iUser.Name;

               //get the setupData from NOAH
               try
               {
                  // A failure to read setup data is logged and treated as no preferences rather
                  // than as an error.
                  nsetupData = iUser.GetSetupData();
               }
               catch (Exception)
               {
                  BasicLogManager.GetLogger(GetType()).SwallowedExceptionDebug((int)Noah4DebugMessageEnum.NoSetupDataFound, "");
               }

               if (nsetupData == null) return;

               prefereceIn2 = new MemoryStream(nsetupData);
               // The setup data is a compressed stream with an entry named
               // UserPreferencesFileName. A null result means nothing could be expanded, and the
               // document is left unchanged.
               preferencesIn = OfficeSystemLibrary.ExpandStream(prefereceIn2, UserPreferencesFileName);

               if (preferencesIn == null) return;

               preferencesXml.Load(preferencesIn);
            }
            finally
            {
               // Name is assigned again in the finally block, so it is set whenever the user was
               // obtained, including on early returns.
               if (iUser != null)
                  name = iUser.Name;

               if (prefereceIn2 != null)
                  prefereceIn2.Close();

               if (preferencesIn != null)
                  preferencesIn.Close();
            }
         }
         else
         {
            string directoryName = _directoryInfo.FullName + "\\" + "Preferences.xml";

            // A missing file is treated as no saved preferences.
            if (!File.Exists(directoryName)) return;

            FileStream outputStream = null;

            try
            {
               outputStream = File.OpenRead(directoryName);
               byte[] data = new byte[outputStream.Length];
               outputStream.Read(data, 0, data.Length);

               // The file is decoded as UTF-8 text before parsing, matching how SetUserInfo writes
               // it.
               preferencesXml.LoadXml(Encoding.UTF8.GetString(data));
               return;
            }
            catch (FileNotFoundException)
            {
               // Covers a file removed between the existence check and the open, which is treated
               // the same as a missing file.
               BasicLogManager.GetLogger(GetType()).SwallowedExceptionDebug((int)Noah4DebugMessageEnum.FileNotFoundExceptionPrefXml, "");
            }
            finally
            {
               if (outputStream != null)
                  outputStream.Close();
            }
         }
      }

      /// <summary>
      /// When connected, serializes the document as UTF-8, compresses it under
      /// UserPreferencesFileName, and stores it as the current user's setup data. Otherwise it
      /// writes the document's XML to Preferences.xml. In both modes a null document writes
      /// nothing.
      /// </summary>
      public override void SetUserInfo(XmlDocument preferencesXml)
      {
         if (Noah4Root.Instance.IsConnectedToNoah4)
         {
            MemoryStream stream = null;
            XmlTextWriter writer = null;

            if (preferencesXml == null) return;

            try
            {
               stream = new MemoryStream();
               writer = new XmlTextWriter(stream, Encoding.UTF8);
               preferencesXml.WriteTo(writer);
               // Flush pushes the writer's buffered XML into the memory stream before the stream
               // is compressed.
               writer.Flush();

               var iUser = Noah4Root.Instance.Noah4.CurrentUser;
               var compressedStreamContents = OfficeSystemLibrary.CompressStream(stream, UserPreferencesFileName, false).ToArray();
               iUser.SetSetupData(compressedStreamContents);
            }
            finally
            {
               if (writer != null)
                  writer.Close();

               if (stream != null)
                  stream.Close();
            }
         }
         else
         {
            // A null document leaves Preferences.xml untouched in standalone mode.
            if (preferencesXml == null) return;

            string directoryName = _directoryInfo.FullName + "\\" + "Preferences.xml";
            FileStream outputStream = null;

            try
            {
               // File.Create replaces any existing Preferences.xml, so each call stores only the
               // latest document.
               outputStream = File.Create(directoryName);
               // Encoding.UTF8.GetBytes writes no byte order mark, and GetUserInfo reads the file
               // back with the same encoding.
               byte[] preferencesBytes = Encoding.UTF8.GetBytes(preferencesXml.OuterXml);
               outputStream.Write(preferencesBytes, 0, preferencesBytes.Length);
            }
            finally
            {
               if (outputStream != null)
                  outputStream.Close();
            }
         }
      }

      /// <summary>
      /// Rollback does nothing, so anything already written through this library stays written.
      /// </summary>
      public override void RollbackTransaction()
      {
         // no-op
      }

      public override void CommitTransaction()
      {
         // no-op
      }

      public override void BeginTransaction()
      {
         // no-op
      }

      /// <summary>
      /// With a patient selected, every one of its sessions is searched, newest first. Without one,
      /// only the current session is searched, and that throws NO_CLIENT if there is none. A
      /// missing or unset match throws OfficeSystemItemNotFoundException.
      /// </summary>
      public override IActionWrapper FindAction(OfficeSystemToken token)
      {
         IPatient iPatient = null;

         iPatient = Noah4Root.Instance.Noah4.CurrentPatient;

         IAction iAction = null;

         // There is no Client with the passed in object so we check in the current session
         if (iPatient == null || !iPatient.IsSet())
         {
            iAction = GetActionFromCurrentSession(token);
         }
         else
         {
            // We do have a client, check the client for the action with the passed in token
            iAction = FindActionFromClientSessions(token, iPatient);
         }

         if (iAction == null || !iAction.IsSet())
            throw new OfficeSystemItemNotFoundException(token, ACTION_DELETED_ERR);

         return ActionWrapper.Wrap(iAction);
      }

      private IAction FindActionFromClientSessions(OfficeSystemToken token, IPatient patient)
      {
         ISessions iSessions = null;

         // Returns null when the patient has no usable sessions, which FindAction turns into the
         // not-found exception.
         iSessions = patient.Sessions;

         // Make sure we have sessions
         if (iSessions == null || !iSessions.IsSet()) return null;

         // Iterate backwards thru the client sessions looking for the action that we want because most likely the action is in the last session
         for (int i = iSessions.Count - 1; i >= 0; i--)
         {
            IAction iAction = FindActionFromClientSessionAt(token, iSessions, i);
            if (iAction != null && iAction.IsSet()) return iAction;
         }
         return null;
      }

      private IAction FindActionFromClientSessionAt(OfficeSystemToken token, ISessions sessions, int index)
      {
         ISession iSession = sessions.GetSession(index);
         return FindAction(token, iSession);
      }

      private IAction GetActionFromCurrentSession(OfficeSystemToken token)
      {
         ISession iSession = null;

         iSession = Noah4Root.Instance.Noah4.CurrentSession;

         if (iSession == null || !iSession.IsSet()) throw new OfficeSystemException(NO_CLIENT);

         return FindAction(token, iSession);
      }

      /// <summary>
      /// Returns the first action, scanning from the end, whose deserialized token equals the given
      /// token, or null when the session has no usable actions or none match.
      /// </summary>
      private IAction FindAction(OfficeSystemToken token, ISession session)
      {
         IActions actions = null;
         IAction dummyAction = null;

         actions = session.Actions;

         // Make sure we have some actions
         if (actions == null || !actions.IsSet()) return null;

         // Iterate backwards thru the client session looking for the action that we want because most likely the action is in the last session
         for (int i = actions.Count - 1; i >= 0; i--)
         {
            dummyAction = actions.GetAction(i);

            if (!TokenMatch(token, dummyAction))
               continue;

            try
            {
               IAction returnVal = dummyAction;
               dummyAction = null;
               return returnVal;
            }
            catch
            {
            }
         }

         return null;
      }

      private bool TokenMatch(OfficeSystemToken token, IAction action)
      {
         // Deserializes each candidate's token with the search token's cache context and logs it,
         // so one log line is written for every action checked.
         IOfficeSystemToken comparisonToken = DeserializeToken(ActionWrapper.Wrap(action), token.CacheContext);
         BasicLogManager.GetLogger(GetType()).Info(string.Format(CultureInfo.InvariantCulture, "Found Noah4 action: {0}, {1}, {2}", action.DataType.Code, action.CreateDate.ToShortDateString(), comparisonToken));
         return token == comparisonToken;
      }

      public override IActionWrapper CreateAction(OfficeSystemItem item)
      {
         // The new wrapper is not yet part of any session. AddToCurrentSession puts it there.
         return ActionWrapper.CreateNew(item);
      }

      public override void SaveReferencedAction(OfficeSystemItem item)
      {
         // do nothing this functionality is no longer needed now that we are using ActionWrapper
      }

      public override bool IsUpdatable(OfficeSystemItem item)
      {
         try
         {
            // FindAction throws rather than returning null when nothing matches. Only
            // OfficeSystemItemNotFoundException is caught, so the no-client OfficeSystemException
            // reaches the caller.
            ActionWrapper aw = FindAction(item.Token as OfficeSystemToken) as ActionWrapper;

            return base.IsUpdatable(item) && aw.ActionSupportsChanges();
         }
         catch (Zenrovio.Inspire.OfficeSystem.OfficeSystemItemNotFoundException)
         {
            return false;
         }
      }

      /// <summary>
      /// Before adding, it may show the patient browser. If a session still is not available
      /// afterward, the action is dropped without an error. The wrapper's OriginalAction must be a
      /// Noah 4 IAction for the final cast.
      /// </summary>
      public override void AddToCurrentSession(IActionWrapper action)
      {
         // We want the user to pick a patient IF..
         //   1) There is no client selected
         //   2) The current client isn't a Noah4 client.  i.e. in 5 they picked someone from their client list via WTH
         // OR
         //   3) We still aren't sure if we have a session
         if (!(Noah4Root.Instance.CurrentClient is Noah4Client) || Noah4Root.Instance.Noah4.CurrentSession == null || !Noah4Root.Instance.Noah4.CurrentSession.IsSet())
         {
            // The title bar is refreshed only when the browser returns 0.
            if (Noah4Root.Instance.ShowPatientBrowser_Internal() == 0)
            {
               Noah4Root.Instance.UpdateTitleBarWithPatientName();
            }

            if (Noah4Root.Instance.Noah4.CurrentSession == null || !Noah4Root.Instance.Noah4.CurrentSession.IsSet())
            {
               return;
            }
         }

         Noah4Root.Instance.Noah4.CurrentSession.Actions.Add((IAction)action.OriginalAction);
      }

      public override void SaveAction(IActionWrapper action)
      {
         // do nothing this functionality is no longer needed now that we are using ActionWrapper
      }

      /// <summary>
      /// Prefers the current patient, walking all its sessions. It falls back to the current
      /// session alone, and returns false when neither is set or there is no connection.
      /// </summary>
      protected override bool IterateActions(ActionDelegate callback, Noah3DataTypeCode noah3DataTypeCode, SerializationCacheContext cacheContext)
      {
         if (!Noah4Root.Instance.IsConnectedToNoah4) return false;

         IPatient iPatient = null;
         ISession iSession = null;

         iPatient = Noah4Root.Instance.Noah4.CurrentPatient;

         if (iPatient != null && iPatient.IsSet())
         {
            return IterateActions(iPatient, callback, noah3DataTypeCode, cacheContext);
         }

         iSession = Noah4Root.Instance.Noah4.CurrentSession;

         if (iSession != null && iSession.IsSet())
         {
            return IterateActions(iSession, callback, noah3DataTypeCode, cacheContext);
         }

         return false;
      }

      private bool IterateActions(IPatient patient, ActionDelegate callback, Noah3DataTypeCode noah3DataTypeCode, SerializationCacheContext cacheContext)
      {
         if (!Noah4Root.Instance.IsConnectedToNoah4) return false;

         ISessions iSessions = null;
         ISession iSession = null;

         // Unreachable from the public overload, which passes only a set patient. Here a missing
         // patient falls back to the current session, and throws if that is missing too.
         if (patient == null || !patient.IsSet())
         {
            iSession = Noah4Root.Instance.Noah4.CurrentSession;

            if (iSession != null && iSession.IsSet())
            {
               return IterateActions(iSession, callback, noah3DataTypeCode, cacheContext);
            }

            throw new ArgumentNullException(CLIENT);
         }
         else
         {
            // Null callback is only rejected on the patient path. The session fallback above does
            // not check it.
            if (callback == null)
            {
               throw new ArgumentNullException(CALLBACK);
            }

            iSessions = patient.Sessions;

            // Walks from the newest session to the oldest and stops at the first session where a
            // callback returns true.
            for (int sessionIndex = iSessions.Count - 1; sessionIndex >= 0; sessionIndex--)
            {
               iSession = iSessions.GetSession(sessionIndex);

               if (IterateActions(iSession, callback, noah3DataTypeCode, cacheContext)) return true;
            }

            return false;
         }
      }

      /// <summary>
      /// A ZENROVIO_GENERIC request matches every action. Any other code matches actions with that
      /// code or with ZENROVIO_GENERIC. For example, an Audiogram request reaches Audiogram and
      /// generic actions but not hearing-aid fits. Print requests are skipped even when matched.
      /// </summary>
      private bool IterateActions(ISession session, ActionDelegate callback, Noah3DataTypeCode noah3DataTypeCode, SerializationCacheContext cacheContext)
      {
         if (!Noah4Root.Instance.IsConnectedToNoah4) return false;

         IActions iActions = null;
         IAction dummyAction = null;

         if (session == null || !session.IsSet())
         {
            return false;
         }
         iActions = session.Actions;

         // Make sure we have some actions
         if (iActions == null || !iActions.IsSet()) return false;

         // Iterate the actions backwards in hopes of finding the actions we want faster
         for (int actionIndex = iActions.Count - 1; actionIndex >= 0; actionIndex--)
         {
            bool isMatch = false;
            dummyAction = iActions.GetAction(actionIndex);

            // Need to match both manufacturer and code.
            if (noah3DataTypeCode == Noah3DataTypeCode.ZENROVIO_GENERIC)
            {
               isMatch = true;
            }
            else
            {
               // Make sure code matches
               short dummyActionDataTypeCode = dummyAction.DataType.Code;
               if (dummyActionDataTypeCode == (int)noah3DataTypeCode)
               {
                  isMatch = true;
               }
               else if (dummyActionDataTypeCode == (int)Noah3DataTypeCode.ZENROVIO_GENERIC)
               {
                  isMatch = true;
               }

            }

            // We got a match, call the callback
            if (isMatch && dummyAction.DataType.Code != (int)Noah3DataTypeCode.ZENROVIO_PRINT_REQUEST)
            {
               bool returnVal = callback(ActionWrapper.Wrap(dummyAction), cacheContext);

               if (returnVal) return true;
            }
         }

         return false;
      }

      /// <summary>
      /// Manufacturer-based counterpart of the data-type walk, with the same patient-first, then
      /// current-session order.
      /// </summary>
      protected override bool IterateActions(ActionDelegate callback, Manufacturer manufacturer, SerializationCacheContext cacheContext)
      {
         if (!Noah4Root.Instance.IsConnectedToNoah4) return false;

         IPatient iPatient = null;
         ISession iSession = null;

         iPatient = Noah4Root.Instance.Noah4.CurrentPatient;

         if (iPatient != null && iPatient.IsSet())
         {
            return IterateActions(iPatient, callback, manufacturer, cacheContext);
         }

         iSession = Noah4Root.Instance.Noah4.CurrentSession;

         if (iSession != null && iSession.IsSet())
         {
            return IterateActions(iSession, callback, manufacturer, cacheContext);
         }

         return false;
      }

      private bool IterateActions(IPatient patient, ActionDelegate callback, Manufacturer manufacturer, SerializationCacheContext cacheContext)
      {
         if (!Noah4Root.Instance.IsConnectedToNoah4) return false;

         ISessions iSessions = null;
         ISession iSession = null;

         if (patient == null || !patient.IsSet())
         {
            iSession = Noah4Root.Instance.Noah4.CurrentSession;

            if (iSession != null && iSession.IsSet())
            {
               // Reads CurrentSession again instead of reusing iSession, which was checked just
               // above.
               return IterateActions(Noah4Root.Instance.Noah4.CurrentSession, callback, manufacturer, cacheContext);
            }

            throw new ArgumentNullException(CLIENT);
         }
         else
         {
            if (callback == null)
            {
               throw new ArgumentNullException(CALLBACK);
            }

            iSessions = patient.Sessions;

            for (int sessionIndex = iSessions.Count - 1; sessionIndex >= 0; sessionIndex--)
            {
               iSession = iSessions.GetSession(sessionIndex);

               if (IterateActions(iSession, callback, manufacturer, cacheContext)) return true;
            }

            return false;
         }
      }

      /// <summary>
      /// Expects a non-null session, since Actions is read without a check. Unknown matches every
      /// action. Otherwise the action's manufacturer is looked up from its ModuleId, and the action
      /// matches if it equals the requested one, appears in AdditionalManufacturerInfo, or is
      /// Unknown.
      /// </summary>
      private bool IterateActions(ISession session, ActionDelegate callback, Manufacturer manufacturer, SerializationCacheContext cacheContext)
      {
         if (!Noah4Root.Instance.IsConnectedToNoah4) return false;

         IActions iActions = null;
         IAction dummyAction = null;

         iActions = session.Actions;

         if (iActions == null || !iActions.IsSet()) return false;

         // Iterate the actions backwards in hopes of finding the actions we want faster
         for (int actionIndex = iActions.Count - 1; actionIndex >= 0; actionIndex--)
         {
            bool isMatch = false;
            dummyAction = iActions.GetAction(actionIndex);

            //The manufacturer type of the action we are looking at.
            Manufacturer actionManufacturer;

            // Need to match both manufacturer and Code
            if (manufacturer == Manufacturer.Unknown)
            {
               isMatch = true;
            }
            else
            {
               // Look up the Manufacturer with its ModuleId
               IManufacturerInfo mi = ManufacturerInfos.Instance.GetByModuleID(dummyAction.ModuleId);
               actionManufacturer = mi.Manufacturer;

               // The additional-manufacturer test ignores the requested manufacturer, so any
               // action whose manufacturer appears in that list matches every request.
               if (actionManufacturer == manufacturer || ManufacturerInfos.Instance.AdditionalManufacturerInfo.Exists(ami => ami.Manufacturer == actionManufacturer))
               {
                  isMatch = true;
               }
               else if (actionManufacturer == Manufacturer.Unknown)
               {
                  isMatch = true;
               }
            }

            // We got a match, call the callback
            if (isMatch && dummyAction.DataType.Code != (int)Noah3DataTypeCode.ZENROVIO_PRINT_REQUEST)
            {
               bool returnVal = callback(ActionWrapper.Wrap(dummyAction), cacheContext);

               if (returnVal) return true;
            }
         }
         return false;
      }

      /// <summary>
      /// Without a manufacturer, the walk defaults to the Inspire manufacturer, so only
      /// Inspire-matching, listed or unknown-manufacturer actions reach the callback.
      /// </summary>
      protected override bool IterateActions(ActionDelegate callback, SerializationCacheContext cacheContext)
      {
         if (!Noah4Root.Instance.IsConnectedToNoah4) return false;

         return IterateActions(callback, ManufacturerInfos.Instance.InspireManufacturerInfo.Manufacturer, cacheContext);
      }
      #endregion
   }
}
