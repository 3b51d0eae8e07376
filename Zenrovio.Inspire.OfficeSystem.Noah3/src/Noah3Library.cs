/*
 * Exposes office-system data kept in a Noah3 module server by walking COM objects: the current
 * client's sessions and each session's actions are visited from the highest index down, filtered
 * by manufacturer or by data type, and handed to callbacks as wrapped actions until one returns
 * true. Token lookups, audiogram and 3D scan reads, referenced-action links and electronic order
 * sending all build on these walks. Audiogram and scan reads park their results in instance fields
 * between the public call and its callback, so such calls must not overlap on one instance. COM
 * objects taken from the module server are released with Marshal.ReleaseComObject in finally
 * blocks. User preferences travel compressed through the current user's Setup, and
 * version-dependent capabilities are read once from the NOAH version COM object and cached in
 * static fields.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.IO;
using System.Xml.Xsl;
using System.Runtime.InteropServices;

using ModuleServer;
using eTONAModuleInterfaceLib;
using Zenrovio.Inspire.OfficeSystem.Interfaces;
using Zenrovio.Inspire.OfficeSystem.Noah3Compatibility;



using System.Reflection;

using Zenrovio.Framework.Logging;
using System.Globalization;
using InspireStringEnums;
using Zenrovio.Inspire.OfficeSystem.Noah3;
using NOAHVERSIONLib;
using Action = ModuleServer.Action;


namespace Zenrovio.Inspire.OfficeSystem.Noah3
{
    /// <summary>
    /// Provides access to the OfficeSystem objects from within the Noah3 database
    /// </summary>
    public class Noah3Library : Noah3CompatibilityLibrary
    {
        #region Constructors --------------------------------------------------------

        /// <summary>
        /// Private, so instances are made only through CreateInstance.
        /// </summary>
        private Noah3Library()
        {
        }

        public static new void CreateInstance()
        {
            // Instance reads OfficeSystemLibrary.Instance, so once a library is registered there,
            // further calls build nothing.
            if (Instance == null)
            {
                // The new object is not stored here; later access goes through the base class's
                // Instance, which is what the null check above reads.
                new Noah3Library();
            }
        }

        #endregion

        #region	Properties ------------------------------------------------------------

        /// <summary>
        /// Parameter name reported by ArgumentNullException when neither a client nor a current
        /// session is available to the client-based walks.
        /// </summary>
        private const String CLIENT = "client";
        /// <summary>
        /// Parameter name reported when a client-based walk is given no callback.
        /// </summary>
        private const String CALLBACK = "callback";
        /// <summary>
        /// Message of the OfficeSystemItemNotFoundException thrown by FindAction(token) when no
        /// action in the searched sessions carries the token.
        /// </summary>
        private const string ACTION_DELETED_ERR = "The action has been deleted.";
        /// <summary>
        /// Message of the OfficeSystemException thrown when there is neither a current client nor a
        /// current session to search.
        /// </summary>
        private const String NO_CLIENT = "There is currently no client selected.";
        /// <summary>
        /// Element name that SetManufacturerID looks for at any depth of a template.
        /// </summary>
        private const string MANUFACTURER_ID_NODE = "ManufacturerID";
        private const string ACCOUNT_LIST_TEMPLATE = "\\AccountListTemplate.xml";
        /// <summary>
        /// The leading backslash acts as the path separator, because GetConnectionInfo appends this
        /// to a directory path that has no trailing separator.
        /// </summary>
        private const string CONNECTION_ID_LIST_TEMPLATE = "\\ConnectionIDListTemplate.xml";

        /// <summary>
        /// Three states: null until ElectronicOrderingEnabled is first read, then the cached result
        /// of CheckEtonaEnabledExternally; nothing in this class sets it back to null, so the
        /// external checks run at most once per instance.
        /// </summary>
        private Nullable<Boolean> _etonaEnabledExternallyCached;

        private Int32 _isEtonaUnbound;
        private eTONAModuleInterface _etona;
        /// <summary>
        /// Filled by FindThreeShape only while GetThreeShapeItems is running; null at all other
        /// times.
        /// </summary>
        private List<OfficeSystemThreeShape> _threeShapeItems;
        /// <summary>
        /// Starts true, so until the setter clears it only the external checks decide whether
        /// electronic ordering is on.
        /// </summary>
        private Boolean _electronicOrderingEnabledInternally = true;
        /// <summary>
        /// Target object that FetchAudiogram fills; set only for the duration of
        /// GetLatestAudiogram.
        /// </summary>
        private OfficeSystemAudiogram _audiogram;

        /// <summary>
        /// Hand-off slot between FetchRawAudiogram and GetRawAudiogram; GetRawAudiogram clears it
        /// before and after the walk.
        /// </summary>
        private OfficeSystemRawAudiogramData _rawAudiogram;


        public static new Noah3Library Instance
        {
            // Hides the base Instance with a typed view; the cast throws InvalidCastException if
            // the registered library is not a Noah3Library.
            get { return (Noah3Library)OfficeSystemLibrary.Instance; }
        }

        public global::eTONAModuleInterfaceLib.eTONAModuleInterface Etona
        {
            get { return _etona; }
        }

        public Boolean ElectronicOrderingEnabled
        {
            // Both conditions must hold; the setter changes only the internal flag and never
            // re-runs the external checks.
            get
            {
                if (!_etonaEnabledExternallyCached.HasValue)
                {
                    _etonaEnabledExternallyCached = CheckEtonaEnabledExternally();
                }

                // Example: external checks passed and the setter was given false gives false;
                // setting true again gives true without touching the cached external result.
                return _etonaEnabledExternallyCached.Value && _electronicOrderingEnabledInternally;
            }
            set { _electronicOrderingEnabledInternally = value; }
        }

        private bool CheckEtonaEnabledExternally()
        {
            // The checks below run in a fixed order and the first failing one logs its reason and
            // returns false, so Etona is known to be non-null before any of its members are read.
            var log = BasicLogManager.GetLogger(GetType());

            log.Info("Beginning check of eTONA enabled externally");
            if (this.Etona == null)
            {
                log.Info("Disabling eTONA - module server is null");
                return false;
            }

            // IseTONAenabled is an integer flag: 0 disables, any other value lets the next check
            // run.
            if (this.Etona.IseTONAenabled == 0)
            {
                log.Info("Disabling eTONA - IseTONAenabled = 0");
                return false;
            }

            if (this.Etona.CurrentUserType != eTONAUser.ElectronicUser)
            {
                log.Info("Disabling eTONA - CurrentUserType is not electronic");
                return false;
            }


            // The cast requires the current client to be a Noah3Client; an unregistered client
            // turns electronic ordering off.
            var client = (Noah3Client)OfficeSystemRoot.Instance.CurrentClient;
            if (client.IsUnregistered)
            {
                log.Info("Disabling eTONA - current client is unregistered");
                return false;
            }

            // Version support comes from the static cache filled by CacheVersionDependentValues,
            // so the NOAH version object is queried at most once per process for this.
            if (!DoesVersionHaveGoodEtona)
            {
                log.Info("Disabling eTONA - NOAH version is unsupported");
                return false;
            }

            return true;
        }

        /// <summary>
        /// StatusUpdateAdded event of eTONA
        /// </summary>
        private void Etona_StatusUpdateAdded(int TransactionID, int TransactionItemID, int StatusUpdateID)
        {
            IOfficeSystemToken token;
            ITransactionWrapper transaction = null;
            OfficeSystemElectronicOrder etonaObj = null;

            try
            {
                // The module server transaction is wrapped so the wrapper can be disposed in the
                // finally block; a null wrapper ends the handler quietly.
                transaction = (ITransactionWrapper)ActionWrapper.Wrap(Etona.GetTransaction(TransactionID));

                if (transaction == null)
                {
                    return;
                }

                // The token stored in the transaction is what links it to an electronic order
                // object already known to OfficeSystemRoot; no cache context is used.
                token = DeserializeToken(transaction, null);

                // Only orders already held by OfficeSystemRoot receive the update; if none is
                // found the notification is ignored.
                etonaObj = (OfficeSystemElectronicOrder)OfficeSystemRoot.Instance.FindExistingItem(token.TokenID);

                if (etonaObj == null)
                {
                    return;
                }
                etonaObj.StatusUpdatedAdded(TransactionItemID);
            }
            finally
            {
                // Runs on every path, including the early returns, so the transaction wrapper is
                // always disposed once created.
                if (transaction != null)
                {
                    transaction.Dispose();
                }
            }

        }

        /// <summary>
        /// TransactionUpdated event of eTONA
        /// </summary>
        private void Etona_TransactionUpdated(int TransactionID)
        {
            IOfficeSystemToken token;
            ITransactionWrapper transaction = null;
            OfficeSystemElectronicOrder etonaObj = null;

            try
            {
                // Same lookup path as Etona_StatusUpdateAdded: transaction by ID, token from the
                // transaction, then the order already held by OfficeSystemRoot.
                transaction = (ITransactionWrapper)ActionWrapper.Wrap(Etona.GetTransaction(TransactionID));

                if (transaction == null)
                {
                    return;
                }

                token = DeserializeToken(transaction, null);

                etonaObj = (OfficeSystemElectronicOrder)OfficeSystemRoot.Instance.FindExistingItem(token.TokenID);

                if (etonaObj == null)
                {
                    return;
                }
                // Copies the transaction's current order state onto the in-memory order.
                etonaObj.SetOrderState(transaction.OrderState);
            }
            finally
            {
                if (transaction != null)
                {
                    transaction.Dispose();
                }
            }

        }


        /// <summary>
        /// Sets manufacturerID for eTona template
        /// </summary>
        private void SetManufacturerID(XmlNode node)
        {
            // Null ends the recursion, so the method can be called with a possibly missing root.
            if (node == null)
            {
                return;
            }

            // Every element named ManufacturerID is overwritten, at whatever depth it sits; the
            // invariant culture keeps the number free of culture-specific formatting.
            if (node.Name == MANUFACTURER_ID_NODE)
            {
                node.InnerText = ManufacturerInfos.Instance.InspireManufacturerInfo.ManufacturerCode.ToString(CultureInfo.InvariantCulture);
            }

            // Depth-first over all child nodes; text and other leaf nodes have no children, so the
            // recursion stops there.
            foreach (XmlNode child in node.ChildNodes)
            {
                SetManufacturerID(child);
            }
        }

        public Int32 IsEtonaUnbound
        {
            get { return _isEtonaUnbound; }
        }

        public override String ElectronicDatabaseID
        {
            // Read straight from Etona, so this requires the eTONA interface to be present.
            get { return Etona.DatabaseID; }
        }

        private Byte[] GetConnectionInfo()
        {
            // Reads the connection ID template beside the entry assembly and returns its markup as
            // UTF-8 bytes; SendElectronically stores these bytes on a transaction before queuing
            // it.
            FileStream fs = null;
            XmlDocument doc = null;

            try
            {
                //Get module path location
                Assembly _assembly = Assembly.GetEntryAssembly();
                string _location = _assembly.Location;

                // Example: a location of C:\App\Main.exe gives the last backslash's index, the
                // directory C:\App is kept, and the file opened is
                // C:\App\ConnectionIDListTemplate.xml.
                int _pos = _location.LastIndexOf("\\");


                // When there is no backslash, or it is the first character, the full location is
                // kept unchanged.
                if (_pos > 0)
                {
                    _location = _location.Substring(0, _pos);
                }

                fs = new FileStream(_location + CONNECTION_ID_LIST_TEMPLATE, FileMode.Open, FileAccess.Read);
                doc = new XmlDocument();
                // Loading through XmlDocument means a malformed template throws an XmlException
                // here instead of being sent on as raw bytes.
                doc.Load(fs);

                return (Encoding.UTF8.GetBytes(doc.InnerXml));
            }
            finally
            {
                // Closes the file even when loading the XML fails.
                if (fs != null)
                {
                    fs.Close();
                }
            }

        }

        public override List<OfficeSystemThreeShape> GetThreeShapeItems(IOfficeSystemClient client)
        {
            try
            {
                // The list lives only for this call; FindThreeShape adds to it from inside the
                // walk.
                _threeShapeItems = new List<OfficeSystemThreeShape>();
                // Walks actions restricted to the Inspire manufacturer; FindThreeShape always
                // returns false, so every session and action is visited.
                base.IterateActions(FindThreeShape, ManufacturerInfos.Instance.InspireManufacturerInfo.Manufacturer);

                // An empty result comes back as null, not as an empty list.
                return _threeShapeItems.Count == 0 ? null : _threeShapeItems;
            }
            finally
            {
                // Cleared on every exit, so no list from an earlier call is reused or kept alive.
                _threeShapeItems = null;
            }
        }

        private Boolean FindThreeShape(IActionWrapper action, SerializationCacheContext cacheContext)
        {
            // Left and right scans become items with their side; scans without public data are
            // skipped.
            if (action.DataTypeCode == Noah3DataTypeCode.ThreeShapeScanLeft && action.PublicData != null)
            {
                OfficeSystemThreeShape item = new OfficeSystemThreeShape(action.CreateDate, action.Description, action.PublicData, OfficeSystemSide.Left, action.UserInitials);

                _threeShapeItems.Add(item);
            }
            else if (action.DataTypeCode == Noah3DataTypeCode.ThreeShapeScanRight && action.PublicData != null)
            {
                OfficeSystemThreeShape item = new OfficeSystemThreeShape(action.CreateDate, action.Description, action.PublicData, OfficeSystemSide.Right, action.UserInitials);

                _threeShapeItems.Add(item);
            }

            // False keeps the walk going so that all scans are collected.
            return false;
        }

        public override IOfficeSystemElectronicUpdate GetCurrentUpdate(IOfficeSystemElectronicOrderItem item)
        {
            ITransactionItemWrapper action = null;

            try
            {
                // FindAction throws OfficeSystemItemNotFoundException when the token's action is
                // gone, and the cast expects a transaction item wrapper.
                action = (ITransactionItemWrapper)FindAction((OfficeSystemToken)item.Token);

                // CurrentUpdate is read before the finally block disposes the wrapper.
                return action.CurrentUpdate;
            }
            finally
            {
                if (action != null)
                {
                    action.Dispose();
                    //This is a wrapper around an MS action, and must be dispossed accordingly.
                }
            }
        }

        protected override Boolean IterateActions(ActionDelegate callback, SerializationCacheContext cacheContext)
        {
            // Walks with the Inspire manufacturer as the filter by delegating to the base overload
            // that takes a manufacturer.
            return base.IterateActions(callback, ManufacturerInfos.Instance.InspireManufacturerInfo.Manufacturer);
        }

        protected override Boolean IterateActions(ActionDelegate callback, Manufacturer manufacturer, SerializationCacheContext cacheContext)
        {
            Client _client = null;
            Session _session = null;

            try
            {
                // A current client means all its sessions are walked; without one, only the
                // current session is walked, and false is returned when there is neither.
                _client = Noah3Root.Instance.Noah3.CurrentClient;

                if (_client != null)
                {
                    return IterateActions(_client, callback, manufacturer, cacheContext);
                }
                else
                {
                    try
                    {
                        _session = Noah3Root.Instance.Noah3.CurrentSession;

                        if (_session != null)
                        {
                            return IterateActions(_session, callback, manufacturer, cacheContext);
                        }
                    }
                    finally
                    {
                        if (_session != null)
                        {
                            // The session is released here whether the walk stopped early or ran
                            // to the end.
                            Marshal.ReleaseComObject(_session);
                            _session = null;
                        }
                    }
                    return false;
                }

            }
            finally
            {
                if (_client != null)
                {
                    // The client is released after the walk, including when a callback returned
                    // true.
                    Marshal.ReleaseComObject(_client);
                }
            }
        }

        protected override Boolean IterateActions(ActionDelegate callback, Noah3DataTypeCode noah3DataTypeCode, SerializationCacheContext cacheContext)
        {
            Client _client = null;
            Session _session = null;

            try
            {
                // Same client-then-session choice as the manufacturer overload above, filtering by
                // data type code instead.
                _client = Noah3Root.Instance.Noah3.CurrentClient;

                if (_client != null)
                {
                    return IterateActions(_client, callback, noah3DataTypeCode, cacheContext);
                }
                else
                {
                    try
                    {
                        _session = Noah3Root.Instance.Noah3.CurrentSession;

                        if (_session != null)
                        {
                            return IterateActions(_session, callback, noah3DataTypeCode, cacheContext);
                        }
                    }
                    finally
                    {
                        if (_session != null)
                        {
                            Marshal.ReleaseComObject(_session);
                            _session = null;
                        }
                    }
                    return false;
                }

            }
            finally
            {
                if (_client != null)
                {
                    Marshal.ReleaseComObject(_client);
                }
            }
        }

        private Boolean IterateActions(Client client, ActionDelegate callback, SerializationCacheContext cacheContext)
        {
            // Uses the Inspire manufacturer as the filter.
            return IterateActions(client, callback, ManufacturerInfos.Instance.InspireManufacturerInfo.Manufacturer, cacheContext);
        }

        private Boolean IterateActions(Session session, ActionDelegate callback, Manufacturer manufacturer, SerializationCacheContext cacheContext)
        {
            Actions actions = null;
            Action action = null;

            try
            {
                actions = session.Actions;
                // Counting down from Count to 1 covers the 1-based collection: Count 3 visits 3,
                // 2, 1, and Count 0 visits nothing and returns false.
                Int32 _actionsCount = actions.Count;//1 Based Collection


                for (Int32 actionIdx = _actionsCount; actionIdx > 0; actionIdx--)
                {
                    try
                    {
                        Manufacturer actionManufacturer;
                        Boolean foundOurs = false;

                        action = actions[actionIdx];

                        // Manufacturer.Unknown means no filter. Otherwise an action matches when it
                        // belongs to the requested manufacturer, to one of the additional
                        // manufacturers, or to no known manufacturer.
                        if (manufacturer == Manufacturer.Unknown)
                        {
                            foundOurs = true;
                        }
                        else
                        {
                            // The action's module ID decides its manufacturer.
                            IManufacturerInfo _info = ManufacturerInfos.Instance.GetByModuleID(action.ModuleID);

                            actionManufacturer = _info.Manufacturer;


                            if (actionManufacturer == manufacturer)
                            {
                                foundOurs = true;
                            }
                            else if (ManufacturerInfos.Instance.AdditionalManufacturerInfo.Exists(delegate(IManufacturerInfo ami) { return ami.Manufacturer == actionManufacturer; }))
                            {
                                foundOurs = true;
                            }
                            else if (actionManufacturer == Manufacturer.Unknown)
                            {
                                foundOurs = true;
                            }
                        }



                        // Referenced actions are never passed to the callback, whichever filter
                        // applies.
                        if (foundOurs && action.DataType.Code != (Int16)Noah3DataTypeCode.ReferencedAction)
                        {
                            // The action is released in the finally block right after the callback
                            // returns, so the callback has to finish its work with the wrapper
                            // before returning; true ends the whole walk.
                            if (callback(ActionWrapper.Wrap(action), cacheContext))
                            {
                                return true;
                            }
                        }

                    }
                    finally
                    {
                        if (action != null)
                        {
                            Marshal.ReleaseComObject(action);
                            // Nulling it stops the finally block from releasing the previous
                            // action again if reading the next index throws.
                            action = null;
                        }
                    }
                }
            }
            finally
            {
                if (actions != null)
                {
                    // The collection is released after the last action, also on early return.
                    Marshal.ReleaseComObject(actions);
                    actions = null;
                }
            }

            return false;
        }

        private Boolean IterateActions(Client client, ActionDelegate callback, Manufacturer manufacturer, SerializationCacheContext cacheContext)
        {
            Sessions sessions = null;
            Session session = null;

            // A null client falls back to the current session; with no session either,
            // ArgumentNullException is thrown.
            if (client == null)
            {
                try
                {
                    session = Noah3Root.Instance.Noah3.CurrentSession;
                    if (session != null)
                    {
                        return IterateActions(session, callback, manufacturer, cacheContext);
                    }
                    else
                    {
                        throw new ArgumentNullException(CLIENT);
                    }

                }
                finally
                {
                    if (session != null)
                    {
                        Marshal.ReleaseComObject(session);
                        session = null;
                    }
                }
            }

            if (callback == null)
            {
                throw new ArgumentNullException(CALLBACK);
            }

            try
            {
                sessions = client.Sessions;
                Int32 _sessionsCount = sessions.Count;//1 Based Collection

                // Sessions are visited from the highest 1-based index down to 1, and each
                // session's actions are walked in the same order.
                for (Int32 sessionIdx = _sessionsCount; sessionIdx > 0; sessionIdx--)
                {
                    try
                    {
                        session = sessions[sessionIdx];

                        // The first callback that returns true ends the search across all
                        // remaining sessions.
                        if (IterateActions(session, callback, manufacturer, cacheContext))
                        {
                            return true;
                        }
                    }
                    finally
                    {
                        if (session != null)
                        {
                            Marshal.ReleaseComObject(session);
                            // Nulling it stops a second release if reading the next session
                            // throws.
                            session = null;
                        }
                    }
                }
            }
            finally
            {
                if (sessions != null)
                {
                    Marshal.ReleaseComObject(sessions);
                }
            }

            return false;
        }

        private Boolean IterateActions(Session session, ActionDelegate callback, Noah3DataTypeCode noah3DataTypeCode, SerializationCacheContext cacheContext)
        {
            Actions actions = null;
            Action action = null;

            try
            {
                actions = session.Actions;
                Int32 _actionsCount = actions.Count;//1 Based Collection


                for (Int32 actionIdx = _actionsCount; actionIdx > 0; actionIdx--)
                {
                    try
                    {
                        Boolean foundOurs = false;

                        action = actions[actionIdx];

                        // Asking for ZENROVIO_GENERIC means no filter; otherwise an action passes
                        // when its code equals the requested code or is ZENROVIO_GENERIC itself.
                        if (noah3DataTypeCode == Noah3DataTypeCode.ZENROVIO_GENERIC)
                        {
                            foundOurs = true;
                        }
                        else
                        {
                            Int16 actionDataTypeCode = action.DataType.Code;

                            if (actionDataTypeCode == (Int16)noah3DataTypeCode)
                            {
                                foundOurs = true;
                            }
                            else if (actionDataTypeCode == (Int16)Noah3DataTypeCode.ZENROVIO_GENERIC)
                            {
                                // Example: asking for Audiogram also passes generic actions, which
                                // is why the audiogram callbacks check the data type again.
                                foundOurs = true;
                            }
                        }

                        // Referenced actions are skipped here too; true from the callback stops
                        // the walk.
                        if (foundOurs && action.DataType.Code != (Int16)Noah3DataTypeCode.ReferencedAction)
                        {
                            if (callback(ActionWrapper.Wrap(action), cacheContext))
                            {
                                return true;
                            }
                        }

                    }
                    finally
                    {
                        if (action != null)
                        {
                            Marshal.ReleaseComObject(action);
                            action = null;
                        }
                    }
                }
            }
            finally
            {
                if (actions != null)
                {
                    Marshal.ReleaseComObject(actions);
                    actions = null;
                }
            }

            return false;
        }

        private Boolean IterateActions(Client client, ActionDelegate callback, Noah3DataTypeCode noah3DataTypeCode, SerializationCacheContext cacheContext)
        {
            Sessions sessions = null;
            Session session = null;

            // Same fallback and argument checks as the manufacturer-based client walk.
            if (client == null)
            {
                try
                {
                    session = Noah3Root.Instance.Noah3.CurrentSession;
                    if (session != null)
                    {
                        return IterateActions(session, callback, noah3DataTypeCode, cacheContext);
                    }
                    else
                    {
                        throw new ArgumentNullException(CLIENT);
                    }

                }
                finally
                {
                    if (session != null)
                    {
                        Marshal.ReleaseComObject(session);
                        session = null;
                    }
                }
            }

            if (callback == null)
            {
                throw new ArgumentNullException(CALLBACK);
            }

            try
            {
                sessions = client.Sessions;
                Int32 _sessionsCount = sessions.Count;//1 Based Collection

                for (Int32 sessionIdx = _sessionsCount; sessionIdx > 0; sessionIdx--)
                {
                    try
                    {
                        session = sessions[sessionIdx];

                        // The first session whose walk reports true ends the loop.
                        if (IterateActions(session, callback, noah3DataTypeCode, cacheContext))
                        {
                            return true;
                        }
                    }
                    finally
                    {
                        if (session != null)
                        {
                            Marshal.ReleaseComObject(session);
                            session = null;
                        }
                    }
                }
            }
            finally
            {
                if (sessions != null)
                {
                    Marshal.ReleaseComObject(sessions);
                }
            }

            return false;
        }

        public override void SaveReferencedAction(OfficeSystemItem item)
        {
            // Only items not yet saved get a referenced-action link.
            if (!item.IsNew)
            {
                return;
            }


            // Links a new fitting's action to its parent item's action; other item types are left
            // alone.
            if (item is OfficeSystemFitting)
            {

                IActionWrapper action = null;
                IActionWrapper parentAction = null;

                try
                {

                    OfficeSystemToken actionToken = (OfficeSystemToken)item.Token;

                    try
                    {
                        // If the fitting's own action cannot be found, the failure is logged,
                        // action stays null and the link step below is skipped.
                        action = (ActionWrapper)FindAction(actionToken);

                    }
                    catch (Exception)
                    {
                        BasicLogManager.GetLogger(GetType()).Error("Unable to find parent action.  Continuing without a parent.  This may be related to bug 134217.");
                    }

                    OfficeSystemItem parent = item.Parent as OfficeSystemItem;


                    // Without a parent, a deleted parent or a parent token there is nothing to
                    // link to.
                    if (parent == null)
                    {
                        return;
                    }

                    if (parent.IsDeleted)
                    {
                        return;
                    }

                    actionToken = (OfficeSystemToken)parent.Token;                    
                    
                    if (actionToken == null)
                    {
                        return;
                    }

                    // The parent's action is looked up the same way as the fitting's.
                    parentAction = (ActionWrapper)FindAction(actionToken);

                    if (parentAction == null)
                    {
                        return;
                    }



                    if (action != null)
                    {
                        // Adds the parent as a referenced action of the fitting's action.
                        action.AddReferencedAction(parentAction);
                    }
                }
                finally
                {
                    // Both wrappers are disposed on every path, including the early returns.
                    if (action != null)
                    {
                        action.Dispose();
                    }
                    if (parentAction != null)
                    {
                        parentAction.Dispose();
                    }

                }
            }
        }

        public override void SaveAction(IActionWrapper action)
        {

        }

        public override void AddToCurrentSession(IActionWrapper action)
        {
            Session session = null;
            Actions sessionActions = null;

            // Fitting and Volume actions are not added to the current session.
            if (action.DataTypeCode == Noah3DataTypeCode.Fitting
                || action.DataTypeCode == Noah3DataTypeCode.Volume)
            {
                return;
            }

            try
            {

                session = Noah3Root.Instance.Noah3.CurrentSession;
                sessionActions = session.Actions;

                // The underlying module server action, not the wrapper, is added to the current
                // session's Actions collection.
                sessionActions.Add((Action)action.OriginalAction);

            }
            finally
            {
                // The session and its Actions collection are both released after the add.
                if (session != null)
                {
                    Marshal.ReleaseComObject(session);
                }
                if (sessionActions != null)
                {
                    Marshal.ReleaseComObject(sessionActions);
                }
            }
        }

        public override void SendElectronically(OfficeSystemElectronicOrder order)
        {

            // The order's token identifies its transaction; the cast expects a TransactionWrapper.
            var transaction = (TransactionWrapper)FindAction((OfficeSystemToken)order.Token);

            if (transaction == null)
            {
                return;
            }

            // Each order item's action is attached to the transaction, and the transaction item ID
            // it receives is recorded on the item.
            foreach (OfficeSystemElectronicOrderItem item in order.OrderItems)
            {
                IActionWrapper actionItem = FindAction((OfficeSystemToken)item.Token);
                transaction.AttachActionItem(actionItem.OriginalAction);
                item.SetTransactionItemID(((ITransactionItemWrapper)actionItem).TransactionItemID);
            }

            // File attachments are added after all order items have been attached.
            foreach (OfficeSystemFileAttachment fileAttachment in order.GetFileAttachments())
            {
                AddFileAttachment(order, fileAttachment);
            }

            ((OfficeSystemItem)order).Save();

            // Connection info from the template is set after the order is saved and before the
            // state change, so the transaction carries it when it becomes Queued.
            transaction.SetConnectionInfo(this.GetConnectionInfo());

            transaction.ChangeState(ElectronicOrderState.Queued);


            // IsSendReceiveEnabled is an integer flag; any non-zero value starts a send and
            // receive at once, otherwise the queued order waits for a later send and receive.
            if (Etona.IsSendReceiveEnabled != 0)
            {
                Etona.SendReceive();
            }
        }

        public override IActionWrapper CreateAction(OfficeSystemItem item)
        {
            // New actions are built by ActionWrapper from the item.
            return ActionWrapper.CreateNew(item);
        }

        public override IActionWrapper FindAction(OfficeSystemToken token)
        {
            Client client = null;

            try
            {


                // With a current client every session is searched; without one only the current
                // session is, and OfficeSystemException is thrown when that is missing as well.
                client = Noah3Root.Instance.Noah3.CurrentClient;

                Action action;
                if (client == null)
                {
                    action = GetActionFromCurrentSession(token);
                }
                else
                {
                    action = FindActionFromClientSessions(token, client);
                }

                // A missing action is reported as an exception, never as a null result.
                if (action == null)
                {
                    throw new OfficeSystemItemNotFoundException(token, ACTION_DELETED_ERR);
                }

                // The caller owns the returned wrapper and disposes it, as the callers in this
                // class do.
                return ActionWrapper.Wrap(action);
            }
            finally
            {
                if (client != null)
                {
                    // Only the client is released here; the found action lives on inside the
                    // returned wrapper.
                    Marshal.ReleaseComObject(client);
                }
            }
        }

        internal IActionWrapper FindAction(Int32 sessionIndex, Int32 actionIndex)
        {
            // Looks up by position with the Inspire manufacturer as the filter.
            return FindAction(sessionIndex, actionIndex, ManufacturerInfos.Instance.InspireManufacturerInfo.Manufacturer);
        }

        public override Boolean IsUpdatable(OfficeSystemItem item)
        {
            try
            {
                // FindAction throws OfficeSystemItemNotFoundException when the action is gone,
                // which this method turns into false.
                var action = FindAction((OfficeSystemToken)item.Token) as ActionWrapper;

                // The base rule is checked first; ActionSupportsChanges runs only when the base
                // allows updates.
                return (base.IsUpdatable(item) && action.ActionSupportsChanges());
            }
            catch (OfficeSystemItemNotFoundException)
            {
                return false;
            }
        }

        private IActionWrapper FindAction(Session session, Int32 actionIndex, Manufacturer manufacturer)
        {
            Actions actions = null;
            Action action = null;

            try
            {
                // Returns null instead of throwing for a missing collection, an index out of range
                // or a missing action.
                actions = session.Actions;

                if (actions == null)
                {
                    return null;
                }

                // Valid indexes run from 1 to Count: with Count 4, index 5 and index 0 give null
                // and index 4 is read.
                if (actions.Count < actionIndex)
                {
                    return null;
                }

                if (actionIndex <= 0)
                {
                    return null;
                }

                action = actions[actionIndex];

                if (action == null)
                {
                    return null;
                }

                // Manufacturer.Unknown means no filter; any other value needs an exact
                // manufacturer match, without the additional or unknown manufacturers that the
                // walks accept.
                if (manufacturer == Manufacturer.Unknown)
                {
                    return ActionWrapper.Wrap(action);
                }
                else
                {
                    IManufacturerInfo _info = ManufacturerInfos.Instance.GetByModuleID(action.ModuleID);

                    if (_info.Manufacturer != manufacturer)
                    {
                        // A rejected action is released here because no wrapper will own it.
                        Marshal.ReleaseComObject(action);
                        return null;
                    }
                    else
                    {
                        return ActionWrapper.Wrap(action);

                    }

                }
            }
            finally
            {
                if (actions != null)
                {
                    // Only the collection is released; a returned action lives on inside its
                    // wrapper.
                    Marshal.ReleaseComObject(actions);
                }
            }
        }

        internal IActionWrapper FindAction(Int32 sessionIndex, Int32 actionIndex, Manufacturer manufacturer)
        {
            Client client = null;
            Sessions sessions = null;
            Session session = null;

            try
            {
                // Without a client, the current session is searched and sessionIndex is ignored;
                // with neither client nor session an OfficeSystemException is thrown.
                client = Noah3Root.Instance.Noah3.CurrentClient;


                if (client == null)
                {
                    session = Noah3Root.Instance.Noah3.CurrentSession;
                    if (session == null)
                    {
                        throw new OfficeSystemException(NO_CLIENT);
                    }
                    else
                    {
                        return FindAction(session, actionIndex, manufacturer);
                    }
                }

                sessions = client.Sessions;

                if (sessions == null)
                {
                    return null;
                }

                int _sessions = sessions.Count;

                // sessionIndex is 1-based, and a value above Count gives null.
                if (sessions.Count < sessionIndex)
                {
                    return null;
                }

                session = sessions[sessionIndex];

                if (session == null)
                {
                    return null;
                }

                return FindAction(session, actionIndex, manufacturer);

            }
            finally
            {
                // The client, the sessions collection and the session are all released in the
                // finally block, whichever branch returned.
                if (client != null)
                {
                    Marshal.ReleaseComObject(client);
                }
                if (sessions != null)
                {
                    Marshal.ReleaseComObject(sessions);
                }
                if (session != null)
                {
                    Marshal.ReleaseComObject(session);
                }
            }
        }

        private Action FindActionFromClientSessions(OfficeSystemToken token, Client client)
        {
            Sessions sessions = null;

            try
            {
                // A missing sessions collection gives null, and FindAction(token) then reports the
                // action as deleted.
                sessions = client.Sessions;

                if (sessions == null)
                {
                    return null;
                }

                // Sessions are searched from the highest index down, and the first one holding a
                // matching action wins.
                for (Int32 sessionIdx = sessions.Count; sessionIdx > 0; sessionIdx--)
                {
                    Action action = FindActionFromClientSessionAt(token, sessions, sessionIdx);
                    if (action != null)
                    {
                        return action;
                    }
                }
                return null;
            }
            finally
            {
                if (sessions != null)
                {
                    Marshal.ReleaseComObject(sessions);
                }
            }
        }

        private Action FindActionFromClientSessionAt(OfficeSystemToken token, Sessions sessions, int index)
        {
            Session session = null;

            try
            {
                session = sessions[index];
                // The session's creation date is logged for each session searched.
                BasicLogManager.GetLogger(GetType()).Info(String.Format(System.Globalization.CultureInfo.InvariantCulture, "Found Noah3 session: {0}", session.CreateDate.ToShortDateString()));

                // The ID property is read only on versions that CacheVersionDependentValues marked
                // as supporting it, which means NOAH 3.5 or later within major version 3, or any
                // major version above 3.
                if (IsIDPropertySupported)
                {
                    BasicLogManager.GetLogger(GetType()).Info(String.Format(System.Globalization.CultureInfo.InvariantCulture, "Found Noah3 session ID Log: {0}", session.ID));
                }


                return FindAction(token, session);

            }
            finally
            {
                if (session != null)
                {
                    // The session is released, but the action it returned is its own COM object
                    // and goes back to the caller.
                    Marshal.ReleaseComObject(session); session = null;
                }
            }
        }

        private Action GetActionFromCurrentSession(OfficeSystemToken token)
        {
            Session session = null;
            try
            {
                // Used when there is no current client; without a current session too, the search
                // fails with the no-client message.
                session = Noah3Root.Instance.Noah3.CurrentSession;

                if (session == null)
                {
                    throw new OfficeSystemException(NO_CLIENT);
                }

                return FindAction(token, session);
            }
            finally
            {
                if (session != null)
                {
                    Marshal.ReleaseComObject(session);
                }
            }
        }

        private Action FindAction(OfficeSystemToken token, ModuleServer.Session session)
        {
            Int32 _actions = -1;
            Actions actions = null;
            Action action = null;
            Action foundAction = null;

            try
            {
                actions = session.Actions;

                if (actions == null)
                {
                    return null;
                }

                // Counting down walks the 1-based collection from the last action to the first.
                _actions = actions.Count;

                while (_actions > 0)
                {
                    try
                    {
                        action = actions[_actions];

                        // On a match, the action moves into foundAction and action is nulled, so
                        // the finally block does not release the object being returned.
                        if (TokenMatch(token, action))
                        {
                            foundAction = action;
                            action = null;
                            return foundAction;
                        }

                        // The index drops only after a non-match; each non-matching action is
                        // released by the finally block before the next one is read.
                        _actions--;
                    }
                    finally
                    {
                        if (action != null)
                        {
                            Marshal.ReleaseComObject(action);
                            action = null;
                        }
                    }
                }

                return null;
            }
            finally
            {
                if (actions != null)
                {
                    // The collection is released, while a found action passes to the caller, who
                    // owns it from then on.
                    Marshal.ReleaseComObject(actions);
                }
            }
        }

        private Boolean TokenMatch(OfficeSystemToken token, Action action)
        {

            // The token stored in the action is deserialized with the requested token's cache
            // context so both sides can be compared.
            IOfficeSystemToken stok = DeserializeToken(ActionWrapper.Wrap(action), token.CacheContext);
            BasicLogManager.GetLogger(GetType()).Info(String.Format(System.Globalization.CultureInfo.InvariantCulture, "Found Noah3 action: {0}, {1}, {2}", action.DataType.Code, action.CreateDate.ToShortDateString(), stok));

            // True only when the requested token and the stored token compare equal.
            return (token == stok);

        }

        public override void GetLatestAudiogram(OfficeSystemAudiogram audiogram)
        {

            // FetchAudiogram fills this object during the walk; if no audiogram action is found,
            // the object is left unchanged.
            this._audiogram = audiogram;

            // Walks audiogram-type actions; the first one with public data ends the walk.
            base.IterateActions(FetchAudiogram, Noah3DataTypeCode.Audiogram);

            // Cleared after the walk so the caller's object is not held by the library.
            this._audiogram = null;
        }

        /// <summary>
        /// Returns true so iteration stops at the first and newest audiogram. The Plugin_Inspire
        /// filter can also pass non-audiogram actions; for those the raw data is null and false
        /// lets iteration go on.
        /// </summary>
        public Boolean FetchAudiogram(IActionWrapper action, SerializationCacheContext cacheContext)
        {
            // Null for a missing action, a non-audiogram action or an audiogram without public
            // data.
            object publicAudiogramData = FetchRawAudiogramData(ref action);

            if (publicAudiogramData == null)
            {
                return false;
            }

            // The action's DataTypeFormat, converted to Int32, tells the base parser how to read
            // the bytes it puts into the target audiogram.
            base.GetLatestAudiogram(Convert.ToInt32(action.DataTypeFormat), (byte[])publicAudiogramData, this._audiogram);
            this._audiogram.Description = action.Description;

            this._audiogram.SetCreateDate(action.CreateDate);
            this._audiogram.SetLastModifiedDate(action.LastModifiedDate);

            // The needs-fetch flag is cleared only after data, description and dates have been
            // copied.
            this._audiogram.SetNeedsFetch(false);

            return true;
        }

        internal OfficeSystemRawAudiogramData GetRawAudiogram()
        {
            // Cleared first so that a walk without a match returns null.
            this._rawAudiogram = null;

            // iterateReturn is true exactly when FetchRawAudiogram stored a result.
            Boolean iterateReturn = base.IterateActions(FetchRawAudiogram, Noah3DataTypeCode.Audiogram);

            OfficeSystemRawAudiogramData result = this._rawAudiogram;

            // The field is cleared so the library keeps no reference to the raw data.
            this._rawAudiogram = null;

            return result;
        }

        private Boolean FetchRawAudiogram(IActionWrapper action, SerializationCacheContext cacheContext)
        {
            // Reset on each call, so only a matching action leaves a value behind.
            this._rawAudiogram = null;

            Byte[] outputString = FetchRawAudiogramData(ref action);

            if (outputString != null)
            {
                // Holds the public bytes together with the last modified date and format, which a
                // caller needs to interpret them.
                OfficeSystemRawAudiogramData raw = new OfficeSystemRawAudiogramData();
                raw.PublicAudiogramData = outputString;
                raw.LastModifiedDate = action.LastModifiedDate;
                raw.AudiogramFormat = action.DataTypeFormat;

                this._rawAudiogram = raw;

                // True stops the walk at the first audiogram with data.
                return true;
            }

            return false;
        }

        private byte[] FetchRawAudiogramData(ref IActionWrapper action)
        {
            // The ref parameter is never reassigned; the result is the action's public data, which
            // may itself be null.
            byte[] outputString = null;

            if (action == null)
            {
                return null;
            }

            if (action.DataTypeCode != Noah3DataTypeCode.Audiogram)
            {
                return null;
            }

            outputString = action.PublicData;

            return outputString;
        }

        public override void SetUserInfo(XmlDocument preferencesXml)
        {
            MemoryStream _settingsStream = null;
            XmlTextWriter _writer = null;
            User _user = null;

            // A null document leaves the stored preferences unchanged.
            if (preferencesXml == null)
            {
                return;
            }

            try
            {
                //Write the preferences XML out to a byte array writer.
                _settingsStream = new MemoryStream();
                // The document is written as UTF-8 into an in-memory stream.
                _writer = new XmlTextWriter(_settingsStream, Encoding.UTF8);
                preferencesXml.WriteTo(_writer);

                // Flushing puts every byte written so far into the stream before it is compressed.
                _writer.Flush();

                _user = Noah3Root.Instance.Noah3.CurrentUser;


                // UserPreferencesFileName is also the name GetUserInfo passes to ExpandStream, so
                // both sides must use the same name.
                MemoryStream fileStream =
                    OfficeSystemLibrary.CompressStream(_settingsStream, UserPreferencesFileName, false);


                Array _outputInfoString = fileStream.ToArray();
                // The compressed bytes replace the current user's Setup.
                _user.Setup = _outputInfoString;

            }
            finally
            {
                // The writer, the memory stream and the user COM object are released whether or
                // not the save succeeded.
                if (_writer != null)
                {
                    _writer.Close();
                }

                if (_settingsStream != null)
                {
                    _settingsStream.Close();
                }

                if (_user != null)
                {
                    Marshal.ReleaseComObject(_user);
                }
            }
        }

        public override void GetUserInfo(ref String name, ref XmlDocument preferencesXml)
        {
            byte[] data = null;
            MemoryStream dataStream = null;
            MemoryStream output = null;
            User _user = null;

            try
            {
                // The user's name is always returned, even when no preferences are stored.
                _user = Noah3Root.Instance.Noah3.CurrentUser;

                name = _user.Name;

                try
                {
                    // A Setup that is not a byte array gives null, and a failed read is logged and
                    // swallowed, so both cases leave preferencesXml unchanged.
                    data = _user.Setup as byte[];
                }
                catch (Exception)
                {
                    BasicLogManager.GetLogger(GetType()).SwallowedExceptionDebug((Int32)Noah3ExceptionsEnum.UnableToCastPrefsFromServer, "");
                }

                if (data == null)
                {
                    return;
                }

                dataStream = new MemoryStream(data);
                // A null result from ExpandStream also leaves the document unchanged.
                output = OfficeSystemLibrary.ExpandStream(dataStream, UserPreferencesFileName);

                if (output == null)
                {
                    return;
                }

                // Loads into the caller's document, so preferencesXml must be non-null whenever
                // stored preferences exist.
                preferencesXml.Load(output);
            }
            finally
            {
                if (_user != null)
                {
                    // The name is assigned again from the user object before that object is
                    // released.
                    name = _user.Name;
                    Marshal.ReleaseComObject(_user);
                }

                if (dataStream != null)
                {
                    dataStream.Close();
                }

                if (output != null)
                {
                    output.Close();
                }
            }
        }

        #region Transaction Code

        /// <summary>
        /// These transaction overrides have empty bodies, so calls to begin, commit or roll back do
        /// nothing in this library.
        /// </summary>
        public override void BeginTransaction()
        {
        }

        public override void CommitTransaction()
        {
        }

        public override void RollbackTransaction()
        {
        }

        #endregion

        public static String GetDirectNOAH3ClientVersion()
        {
            // Returns the NOAH client version as four dotted parts, or the text Unknown when any
            // step fails.
            string noahVersion = String.Empty;
            NOAHVERSIONLib.Version noahNetVersion = null;

            try
            {
                // Invoke NOAH 3's COM object
                noahNetVersion = new VersionClass();

                Int32 minorVersionMS = Int32.MinValue;
                Int32 minorVersionLS = Int32.MinValue;

                // NOTE: We get the minornood first since it holds the Major and Minor minor versions
                noahNetVersion.GetNoahClientVersionMS(ref minorVersionMS);
                // Each call fills a 32-bit value holding two 16-bit version parts.
                noahNetVersion.GetNoahClientVersionLS(ref minorVersionLS);

                // Get the individual major, minor and build version informaiton
                noahVersion = String.Format(CultureInfo.CurrentCulture, "{0}.{1}.{2}.{3}", HiWord(minorVersionMS), LoWord(minorVersionMS), HiWord(minorVersionLS), LoWord(minorVersionLS));
            }
            catch
            {
                BasicLogManager.GetLogger(typeof(Noah3Root)).SwallowedExceptionDebug((Int32)Noah3ExceptionsEnum.UnrecognizedNOAHVersion, "");
                // Any failure, including failure to create the COM object, is logged and gives
                // Unknown.
                noahVersion = "Unknown";
            }
            finally
            {
                if (noahNetVersion != null)
                {
                    // The version COM object is released whether or not the reads succeeded.
                    Marshal.ReleaseComObject(noahNetVersion);
                }
            }

            return noahVersion;
        }

        /// <summary>
        /// Static, so the cache is shared by every instance and filled at most once per process in
        /// normal operation.
        /// </summary>
        private static Nullable<Boolean> _cachedIsIDPropertySupported;

        private static Boolean IsIDPropertySupported
        {
            get
            {
                // The first read of either capability property fills both caches at once.
                if (_cachedIsIDPropertySupported == null)
                {
                    CacheVersionDependentValues();
                }

                return _cachedIsIDPropertySupported.GetValueOrDefault();
            }
        }

        /// <summary>
        /// Filled together with _cachedIsIDPropertySupported by CacheVersionDependentValues.
        /// </summary>
        private static Nullable<Boolean> _cachedDoesVersionHaveGoodEtona;

        private static Boolean DoesVersionHaveGoodEtona
        {
            get
            {
                if (_cachedDoesVersionHaveGoodEtona == null)
                {
                    CacheVersionDependentValues();
                }
                return _cachedDoesVersionHaveGoodEtona.GetValueOrDefault();
            }
        }

        private static void CacheVersionDependentValues()
        {
            NOAHVERSIONLib.Version noahNetVersion = null;

            try
            {
                // Invoke NOAH 3's COM object
                noahNetVersion = new VersionClass();

                Int32 minorVersionMS = Int32.MinValue;
                Int32 minorVersionLS = Int32.MinValue;

                // NOTE: We get the minornood first since it holds the Major and Minor minor versions
                noahNetVersion.GetNoahClientVersionMS(ref minorVersionMS);
                noahNetVersion.GetNoahClientVersionLS(ref minorVersionLS);

                // The high and low words of the two version values give major, minor, build and
                // release.
                Int16 majorVersion = HiWord(minorVersionMS);
                Int16 minorVersion = LoWord(minorVersionMS);
                Int16 buildNumber = HiWord(minorVersionLS);
                Int16 releaseNumber = LoWord(minorVersionLS);

                // The version is logged before the capability rules are applied.
                String info = String.Format(CultureInfo.InvariantCulture, "Noah Version: {0}.{1}.{2}.{3}", majorVersion, minorVersion, buildNumber, releaseNumber);
                BasicLogManager.GetLogger(typeof(Noah3Library)).Info(info);
                if (majorVersion == 3)
                {
                    // Within major version 3 the ID property needs minor version 5 or higher.
                    _cachedIsIDPropertySupported = (minorVersion >= 5);

                    // For 3.6 the outcome hangs on build and release: 3.6.1.2939 gives false,
                    // 3.6.1.2940 gives true, 3.6.2.x gives true and 3.6.0.x gives false.
                    if (minorVersion == 6)
                    {
                        if (buildNumber == 1)
                        {
                            _cachedDoesVersionHaveGoodEtona = (releaseNumber >= 2940);
                        }
                        else
                        {
                            _cachedDoesVersionHaveGoodEtona = buildNumber > 1;
                        }
                    }
                    else
                    {
                        // Other 3.x versions: 3.7 and later give true, 3.5 and earlier give false.
                        _cachedDoesVersionHaveGoodEtona = (minorVersion > 6);
                    }
                }
                else
                {
                    // Outside major version 3, both capabilities are on only for majors above 3.
                    _cachedIsIDPropertySupported = majorVersion > 3;
                    _cachedDoesVersionHaveGoodEtona = majorVersion > 3;
                }
            }
            catch (Exception err)
            {
                BasicLogManager.GetLogger(typeof(Noah3Root)).Info("Disabling ID property and eTONA", err);
                // When the version cannot be read, both capabilities are switched off, which also
                // turns off eTONA through CheckEtonaEnabledExternally.
                _cachedIsIDPropertySupported = false;
                _cachedDoesVersionHaveGoodEtona = false;
            }
            finally
            {
                if (noahNetVersion != null)
                {
                    Marshal.ReleaseComObject(noahNetVersion);
                }
            }
        }

        private static Int16 HiWord(Int32 pDWord)
        {
            // Keeps the upper 16 bits: 0x00030006 gives 3.
            Int16 result = (Int16)((pDWord >> 16) & 0xFFFF);
            return result;
        }
        private static Int16 LoWord(Int32 pDWord)
        {
            // The unchecked cast keeps the lower 16 bits: 0x00030006 gives 6, and a low word of
            // 0x8000 gives -32768.
            Int16 result = unchecked((Int16)pDWord);
            return result;
        }
        #endregion
    }
}
