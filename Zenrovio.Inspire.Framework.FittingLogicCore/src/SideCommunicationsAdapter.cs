/*
 * Presents one side of a communications manager, fixed at construction, to callers that work on a
 * single ear; each property and method forwards to the manager with that stored side. The
 * constructor subscribes five manager events and re-raises them with this adapter as sender. Three
 * of them pass on only notifications whose side intersects this one, while pending-change and
 * after-apply notifications pass on unfiltered. Dispose detaches those handlers; until it runs,
 * the manager keeps the adapter reachable and keeps invoking it.
 */
using System;
using System.Globalization;
using Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows;
using Zenrovio.Framework;
using Zenrovio.Framework.Logging;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.Instrument;
using System.Linq;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Inspire.Framework.Communications;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    public class SideCommunicationsAdapter :
        ISideCommunicationsServiceProvider,
        IDisposable,
        ISideConnectionServices,
        ISideConnectionStatusServices,
        IBinauralFeatureCommandServices,
        ISideErrorAndExceptionServices,
        ISideVoiceIndicatorsServices,
        ISideFBCConfigurationServices
    {
        private readonly ICommunicationsMgr _CommMgr;
        /// <summary>
        /// Wraps the side given to the constructor. The event handlers use its DoesSideIntersect to
        /// filter manager notifications, and every forwarding member passes its Side.
        /// </summary>
        private readonly SideHelper _Side;

        /// <summary>
        /// Subscription happens immediately, so manager notifications can arrive before anyone has
        /// attached to this adapter's own events. Those early notifications find the events null
        /// and are dropped.
        /// </summary>
        public SideCommunicationsAdapter(ICommunicationsMgr commMgr, Side side)
        {
            _CommMgr = commMgr;
            _Side = new SideHelper(side);

            // Subscribe to Read Complete events from the Comms Manager
            _CommMgr.LiveDisconnectedModeChanged += CommunicationsMgr_LiveDisconnectedModeChanged;
            _CommMgr.InitialReadCompleteChanged += CommunicationsMgr_InitialReadCompleteChanged;
            _CommMgr.ReadCompleteChanged += CommunicationsMgr_ReadCompleteChanged;
            _CommMgr.HasPendingChangesToWriteChanged += CommMgr_HasPendingChangesToWriteChanged;
            _CommMgr.AfterApplyReadTransaction += CommMgr_AfterApplyReadTransaction;
        }

        #region IDisposable Members

        /// <summary>
        /// Removes exactly the five handlers added in the constructor, so the manager no longer
        /// holds a reference to this adapter through them.
        /// </summary>
        public void Dispose()
        {
            // Unsubscribe from Read Complete events from the Comms Manager
            _CommMgr.LiveDisconnectedModeChanged -= CommunicationsMgr_LiveDisconnectedModeChanged;
            _CommMgr.InitialReadCompleteChanged -= CommunicationsMgr_InitialReadCompleteChanged;
            _CommMgr.ReadCompleteChanged -= CommunicationsMgr_ReadCompleteChanged;

            _CommMgr.HasPendingChangesToWriteChanged -= CommMgr_HasPendingChangesToWriteChanged;
            _CommMgr.AfterApplyReadTransaction -= CommMgr_AfterApplyReadTransaction;
        }

        /// <summary>
        /// Throws a plain Exception naming the type when this adapter does not implement T;
        /// TryGetInterface is the non-throwing alternative.
        /// </summary>
        public T GetInterface<T>() where T : class
        {
            if (!(this is T))
            {
                throw new Exception(String.Format(CultureInfo.InvariantCulture, "Interface {0} is not implemented by SideCommunicationsAdapter", typeof(T).Name));
            }
            return this as T;
        }

        public T TryGetInterface<T>() where T : class
        {
            // Returns null instead of throwing when this adapter does not implement T.
            return this as T;
        }

        #endregion

        #region IConnectionServices Members

        public IAudiologyInstrument AudiologyInstrumentConnected
        {
            get { return _CommMgr.GetAudiologyInstrumentConnected(_Side.Side); }
        }

        public IAudiologyInstrument AudiologyInstrumentInSession
        {
            get { return _CommMgr.GetAudiologyInstrumentInSession(_Side.Side); }
        }

        public IInstrumentConnectionData InstrumentConnectionData
        {
            get { return _CommMgr.GetInstrumentConnectionData(_Side.Side); }
        }

	    public void WritePendingUpdatesSynchronouslyForActiveSide()
	    {
           _CommMgr.WritePendingUpdatesSynchronouslyForActiveSide(_Side.Side);
	    }

	    public void FlushPendingWriteTransactionAsync()
        {
            _CommMgr.FlushPendingWriteTransactionAsync(_Side.Side);
        }

        public void RedisplayReadErrors()
        {
            _CommMgr.RedisplayReadErrors(_Side.Side);
        }

        public bool AFINeedsReInitialization
        {
            get
            {
                return _CommMgr.AFINeedsReInitialization(_Side.Side);
            }
        }

        #endregion

        #region ISideConnectionStatusServices Members

        [Dispatching(ExceptionPolicyID.NoCatch)]
        [WeakEvent("_InitialReadCompleteChanged")]
        public event EventHandler InitialReadCompleteChanged;
        private void CommunicationsMgr_InitialReadCompleteChanged(Side side)
        {
            // The manager's notification carries a side, and only one that intersects this
            // adapter's side is re-raised. That side is then dropped, so handlers read state back
            // through this adapter's properties.
            if (_Side.DoesSideIntersect(side))
            {
                // With no subscribers the event is null and the notification is discarded.
                if (InitialReadCompleteChanged != null)
                    InitialReadCompleteChanged(this, EventArgs.Empty);
            }
        }

        public event EventHandler ReadCompleteChanged;
        private void CommunicationsMgr_ReadCompleteChanged(Side side)
        {
            if (_Side.DoesSideIntersect(side))
            {
                // Applies the same side filter and null check as InitialReadCompleteChanged.
                if (ReadCompleteChanged != null)
                    ReadCompleteChanged(this, EventArgs.Empty);
            }
        }

        public bool InstrumentIsConnected
        {
            get { return _CommMgr.InstrumentIsConnected(_Side.Side); }
        }

        public void DisconnectAid()
        {
            _CommMgr.DisconnectAid(_Side.Side);
        }

        public bool ForceAidDisconnect
        {
            get { return _CommMgr.GetForceAidDisconnect(_Side.Side); }
            set { _CommMgr.SetForceAidDisconnect(_Side.Side, value); }
        }
        
        public bool LastInstrumentConnectionStatus
        {
            get { return _CommMgr.GetLastInstrumentConnectionStatus(_Side.Side); }
        }
        
        public InstrumentContentTypes GetInitialReadComplete
        {
            get { return _CommMgr.GetInitialReadComplete(_Side.Side); }
        }
        
        public bool IsInstrumentCurrentlyLiveOnWire
        {
            get { return _CommMgr.IsInstrumentCurrentlyLiveOnWire(_Side.Side); }
        }
        public IAsyncResult StartBeginGetInstrumentConnectionStatus()
        {
            return _CommMgr.StartBeginGetInstrumentConnectionStatus(_Side.Side);
        }

        #region LiveDisconnectedMode

        public bool IsInLiveDisconnectedMode
        {
            get
            {
                return _CommMgr.IsInLiveDisconnectedMode(_Side.Side);
            }
        }

        public bool IsInLiveFitting
        {
            get
            {
                return _CommMgr.IsSideInLiveFitting(_Side.Side);
            }
        }
        /// <summary>
        /// This just checks if we were a local fitting or a session fitting
        /// </summary>
        public bool IsLocalFitting
        {
            get
            {
                // A Telriria One programmer counts as local unless its handle names a SessionType
                // other than "Local"; a missing or blank SessionType counts as local. A remote
                // programmer is never local, and any other programmer always is.
                bool isLocalFitting = false;
                if (_CommMgr.IsProgrammerZenvaTec)
                {
                    String programmerHandle = ProgrammerHandleParser.FindProgrammerProperty("SessionType", _CommMgr.ProgrammerHandle);
                    // String.Equals here is ordinal and case-sensitive. A SessionType of "local"
                    // or "Local " therefore gives false; only the exact text "Local", or a null,
                    // empty or whitespace value, gives true.
                    isLocalFitting = String.IsNullOrWhiteSpace(programmerHandle) || programmerHandle.Equals("Local"); //Returns TRUE by default
                }
                else if (_CommMgr.IsProgrammerRemote())
                {
                    isLocalFitting = false;
                }
                else
                {
                    isLocalFitting = true;
                }
                return isLocalFitting;
            }
        }

        public void ForcePermanentLiveDisconnectedMode()
        {
            _CommMgr.ForcePermanentLiveDisconnectedMode(_Side.Side);
        }

        public void ForceLiveDisconnectedMode()
        {
            _CommMgr.ForceLiveDisconnectedMode(_Side.Side);
        }

        public void ForceLiveDisconnectedMode(bool notifyUser)
        {
            _CommMgr.ForceLiveDisconnectedMode(_Side.Side, notifyUser);
        }

        [Dispatching(ExceptionPolicyID.NoCatch)]
        [WeakEvent("_LiveDisconnectedModeChanged")]
        public event EventHandler LiveDisconnectedModeChanged;
        /// <summary>
        /// The manager's bool is discarded; subscribers find the new state by reading
        /// IsInLiveDisconnectedMode after the event fires.
        /// </summary>
        private void CommunicationsMgr_LiveDisconnectedModeChanged(Side side, bool inLiveDisconnectedMode)
        {
            if (_Side.DoesSideIntersect(side))
            {
                if (LiveDisconnectedModeChanged != null)
                    LiveDisconnectedModeChanged(this, EventArgs.Empty);
            }
        }

        #endregion

        #endregion

        #region IReadTransactionServices Members

        public bool HasPendingChangesToWrite
        {
            get { return _CommMgr.HasPendingChangesToWrite(_Side.Side); }
        }

        public event EventHandler HasPendingChangesToWriteChanged;
        /// <summary>
        /// Unlike the read-complete handlers, this one does no side check, so both side adapters on
        /// one manager raise it for any change. The manager's sender and args are replaced by this
        /// adapter and EventArgs.Empty.
        /// </summary>
        void CommMgr_HasPendingChangesToWriteChanged(object sender, EventArgs e)
        {
            if (HasPendingChangesToWriteChanged != null)
            {
                HasPendingChangesToWriteChanged(this, EventArgs.Empty);
            }
        }

        public event EventHandler AfterApplyReadTransaction;
        /// <summary>
        /// Also unfiltered: each apply of a read transaction by the manager reaches the subscribers
        /// of both side adapters.
        /// </summary>
        void CommMgr_AfterApplyReadTransaction(object sender, EventArgs e)
        {
            if (AfterApplyReadTransaction!=null)
            {
                AfterApplyReadTransaction(this, EventArgs.Empty);
            }
        }

        #endregion

        #region IFeatureCommandServices Members

        public FeatureCommandAgent FeatureCommandAgent
        {
            get { return _CommMgr.GetFeatureCommandAgent(_Side.Side); }
        }

        #endregion

        #region IProgrammerServices Members

        public event RealEarMeasurementProgressEventHandler RealEarMeasurementProgress
        {
            // These progress events do no side check here. A handler added through this adapter
            // attaches to the manager event and receives whatever the manager raises, just as
            // through CommunicationsAdapter.
            add { _CommMgr.RealEarMeasurementProgress += value; }
            remove { _CommMgr.RealEarMeasurementProgress -= value; }
        }

        public event FeedbackCancelInitializationProgressEventHandler FeedbackCancelInitializationProgress
        {
            add { _CommMgr.FeedbackCancelInitializationProgress += value; }
            remove { _CommMgr.FeedbackCancelInitializationProgress -= value; }
        }

        public event HAFirmwareUpgradeProgressEventHandler FirmwareUpgradeProgress
        {
            add { _CommMgr.FirmwareUpgradeProgress += value; }
            remove { _CommMgr.FirmwareUpgradeProgress -= value; }
        }

        public event ReceiverGainChangeProgressEventHandler ReceiverGainChangeProgress
        {
            add { _CommMgr.ReceiverGainChangeProgress += value; }
            remove { _CommMgr.ReceiverGainChangeProgress -= value; }
        }

        public event SetToShipSettingsProgressEventHandler SetToShipSettingsProgress
        {
            add { _CommMgr.SetToShipSettingsProgress += value; }
            remove { _CommMgr.SetToShipSettingsProgress -= value; }
        }

        #endregion

        #region ISideErrorAndExceptionServices Members

        public string TranslatedGenericCommunicationsErrorMessage
        {
            get { return _CommMgr.GetTranslatedGenericCommunicationsErrorMessage(_Side.Side); }
        }

        public void HandleExceptionIfNeeded(string errorMsg, Exception exception)
        {
            _CommMgr.HandleExceptionIfNeeded(_Side.Side, errorMsg, exception);
        }

        public void HandleException(Exception ex)
        {
            // Only communications exceptions and aborted-operation exceptions reach the manager's
            // handling. A CommunicationsException carries its own side, which may differ from this
            // adapter's, while an aborted operation is charged to this adapter's side. For
            // example, a CommunicationsException with Side.Left caught in the right adapter is
            // reported for the left side.
            if (ex is CommunicationsException || ex is OperationAbortedException)
            {
                Side side = (ex is CommunicationsException) ? (ex as CommunicationsException).Side : _Side.Side;
                string genericErrorMsg = _CommMgr.GetTranslatedGenericCommunicationsErrorMessage(side);
                // Logs the translated generic message at Info level under the
                // FeatureCommandExecutor logger, then hands that same message and the exception to
                // the manager.
                BasicLogManager.GetLogger(typeof(FeatureCommandExecutor)).Info(genericErrorMsg, ex);
                _CommMgr.HandleExceptionIfNeeded(side, genericErrorMsg, ex);
            }
            else
            {
                // Any other exception is only recorded as swallowed at debug level; it is not
                // rethrown and the method returns normally.
                BasicLogManager.GetLogger(typeof(FeatureCommandExecutor)).SwallowedExceptionDebug(1, "");
            }
        }
        #endregion

        #region ISideVoiceIndicatorsServices Members

        /// <summary>
        /// Reads and writes go straight to the manager for this side. The adapter caches no value,
        /// so each get asks the manager again.
        /// </summary>
        public int VoiceLanguageInEEPROM
        {
            get 
            { 
                return _CommMgr.GetVoiceLanguageInEEPROM(_Side.Side); 
            }
            set 
            {
                _CommMgr.SetVoiceLanguageInEEPROM(_Side.Side, value); 
            }
        }

        #endregion

        public void ConfigureFBCInitialization()
        {
            // Names no side itself: the manager receives the side fixed at construction, so making
            // the same call on the other side adapter passes the other side.
            _CommMgr.ConfigureFBCInitialization(_Side.Side);
        }
    }
}
