using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.Threading;
using System.Xml;
using log4net;
using log4net.Config;
using Zenrovio.Framework;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.Communications.Statistics.Interfaces;
using Zenrovio.Hia.Audiology.Communications.Tasks;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Instrument;
using Zenrovio.Hia.HardwareProgrammer;
using Zenrovio.Hia.HardwareProgrammer.BLEProgrammer;

namespace Zenrovio.Hia.Audiology.Communications
{
    /// <summary>
    /// Class to provide interoperability between the body of software
    /// and the hearing instrument(s).  Usually only one of these will
    /// need to exist.  The handle is not required in methods because
    /// this class represents the single CommunicationAgent.  Handles
    /// should be put in place in the future to allow more than one.
    /// </summary>
    public partial class CommunicationAgent : ICommunicationAgent, IDisposable
    {
        private string[] _blackListedAssemblies;
        private ICommunicationsStatistics _communicationsStatistics;

        private string LogEntryPreamble {
            get {
                #region Implementation
                return "CommunicationAgent:";
                #endregion    
            }
        }
        private void LogInfoEntry(string message) {
            if (m_log.IsInfoEnabled) {
                m_log.Info(LogEntryPreamble + message);
            }
        }
        private void LogInfoEntry(string message, Exception e) {
            if (m_log.IsInfoEnabled) {
                m_log.Info(LogEntryPreamble + message, e);
            }
        }
        private void LogDebugEntry(string message) {
            if (m_log.IsDebugEnabled) {
                m_log.Debug(LogEntryPreamble + message);
            }
        }
        private void LogDebugEntry(string message, Exception e) {
            if (m_log.IsDebugEnabled) {
                m_log.Debug(LogEntryPreamble + message, e);
            }
        }
        private void LogErrorEntry(string message) {
            if (m_log.IsErrorEnabled) {
                m_log.Error(LogEntryPreamble + message);
            }
        }
        private void LogErrorEntry(string message, Exception e) {
            if (m_log.IsErrorEnabled) {
                m_log.Error(LogEntryPreamble + message, e);
            }
        }

        public void SetCommunicationStatisticsInterface(ICommunicationsStatistics communicationsStatistics) {
            this._communicationsStatistics = communicationsStatistics;
        }

        #region Fields

        #region Fields" Programmer related information

        /// <summary>
        /// Key = TaskProgrammerRecovery.SimpleProgrammerHandle, aka SimpleProgrammerHandle(ProgrammerHandle)
        /// Value = Programmer Information Dictionary
        /// 
        /// Protected by lock(programmerInfoCache).
        /// </summary>
        private Dictionary<string, Dictionary<string, Version>> _programmerInfoCache = new Dictionary<string, Dictionary<string, Version>>();

        /// <summary>
        /// Protected by lock(programmerInfoCache)
        /// </summary>
        private Dictionary<string, string> _programmerSerialNumberCache = new Dictionary<string, string>();
        private string _programmerFirmwareVersion = String.Empty;

        #endregion

        #region Fields for Instruments

        /// <summary>
        /// Use these objects to synchronize code to create HIAs on particular sides.
        /// </summary>
        private readonly IReadOnlyDictionary<Side, object> m_createInstrumentSideLocks = new Dictionary<Side, object>
        {
            { Side.Left, new object() },
            { Side.Right, new object() },
            { Side.Undefined, new object() },
            { Side.Binaural, new object() },
            { Side.None, new object() }
        };

        #endregion

        #region Fields for OpenProgrammingServiceCancellationTokenSource

        /// <summary>
        ///  Protects _openProgrammingServiceCancellationTokenSource
        /// </summary>
        private Object _lockOpenProgrammerServiceCancellationToken = new Object();

        /// <summary>
        /// This object is used to monitor, and control the cancellation status of the base layer
        /// OpenProgrammingService task.  This is intended to stop Open then Discovery from proceeding
        /// if the caller of Open calls CloseProgrammingService prematurely
        /// This field should always be accessed within the OpenProgrammerServiceLock.  We do not want
        /// to create a new source, while one call is accessing/closing/disposing of it.
        /// </summary>
        private CancellationTokenSource _openProgrammingServiceCancellationTokenSource = null;

        #endregion
        private XmlDocument _initialWirelessInfo;
        private IAudiologyInstrumentHandle _wirelessDiagnosticsInstrumentHandle;

        private bool? _shouldLogForWireless = null;

        #endregion

        #region Fields (Private)

        /// <summary>
        /// This private variable is used for threading restriction support.
        /// </summary>
        private CommunicationAgentThreadedState _threadedState = CommunicationAgentThreadedState.MultiThreaded;

        /// <summary>
        /// This private variable is used for "Close" programming service.
        /// </summary>
        private CommunicationsLibrary _commLibrary;

        /// <summary>
        /// This private variable is used for programmer access per instance.
        /// </summary>
        private string _programmerHandle;

        /// <summary>
        /// Flag to let the task executive know that shutdown is in
        /// progress and that new tasks should not be started.
        /// </summary>
        private bool _shutdownInProgress = false;

        private IProgrammingService _programmingService;

        /// <summary>
        /// This private variable should be set every time the programmer status
        /// has changed.  It is available to get, but it is recommended to get
        /// notification of change per the ProgrammerStatusChanged event.
        /// </summary>
        private ProgrammerStatus _lastProgrammerStatus;

        #region Instruments
		private IDictionary _featureCommandAgents = new Hashtable();
        protected internal Instruments _instruments;

        #endregion

        #region FirmwareIf ed via CommAgent
        // These are private here - accessed via publically accessible properties

		/// <summary>
		/// Flag that denotes that a firmware upgrade has been started and 
		/// communications have been stopped.  No future communications will 
		/// take place, ever.  The only way to recover is to restart the 
		/// application.
		/// 
		/// Note: Access to this field is by way of the FirmwareUpgradeHasBeenStarted
		/// Property.
		/// </summary>
		private bool _firmwareUpgradeHasBeenStarted = false;

        /// <summary>
        /// Flag that denotes that a restore factory settings has been started and 
        /// communications have been stopped.  No future communications will 
        /// take place, ever.  The only way to recover is to restart the 
        /// application.
        /// 
        /// Note: Access to this field is by way of the RestoreFactorySettingsHasBeenStarted
        /// Property.
        /// </summary>
        private bool _RestoreFactorySettingsHasBeenStarted = false;

        #endregion

        protected bool _isDisposed;

        private bool _ChecksumOnRead;
        private DiscoveryManager _discoveryManager;
        private FirmwareDefinitionType _firmwareDefinitionType;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor to allow creation of objects on a per programmer
        /// basis.  There may be cause to have a programmer handle per
        /// instance which can then be put into the constructor. Virtually
        /// all interactions with the instrument (ME) through this class
        /// will use this handle.  SLSS and Graphic may create several
        /// instances of this object if multiple handles are needed.  SLSS
        /// is running on a PC and may support multiple instruments.  This
        /// is not required for the program itself but it would generally
        /// make life easier.  It should be noted that the graphic will
        /// always only one have one handle (only on instrument at a time)
        /// </summary>
        public CommunicationAgent(
            CommunicationsLibrary commLibrary, 
            string programmerHandle, 
            CommunicationAgentThreadedState threadedImplementationState)
        {

            this._threadedState = threadedImplementationState;
            this._ChecksumOnRead = true;
            LogInfoEntry("ChecksumOnRead is " + _ChecksumOnRead.ToString(CultureInfo.InvariantCulture));

            // In multi-threaded mode preconditions are tested before any field is set, so a
            // failure leaves the object with no programming service and no subscriptions.
            if (this.IsMultiThreaded)
            {
                // Make sure CommunicationsLibrary.Initialize was called previously in this thread
                TestServicePreconditions();
            }

            this._commLibrary = commLibrary;
            this._programmerHandle = programmerHandle;

            // Initialize the instruments to default constructor
            _instruments = new Instruments(this);
            _lastProgrammerStatus = Zenrovio.Hia.Audiology.Communications.ProgrammerStatus.NotConnected;
                        
            // Create service connection to programmer
            _programmingService = ProgrammingServiceFactory.Create(_programmerHandle);
            // The checksum setting is pushed to the service before events are subscribed, so the
            // service uses it from the first transfer.
            _programmingService.ChecksumOnRead = this.ChecksumOnRead;

            SubscribeToProgrammingServiceEvents();

            // A missing or unparsable setting falls back to false.
            if (!bool.TryParse(ConfigurationManager.AppSettings["ShouldTreatRecoveryAsConnected"], out var shouldTreatRecoveryAsConnected))
            {
                shouldTreatRecoveryAsConnected = false;
            }
            ShouldTreatRecoveryAsConnected = shouldTreatRecoveryAsConnected;

            // This is required to prevent odd behavior when applications are closed and re-opened
            Zenrovio.Hia.Audiology.Communications.TaskExecutive.Instance.ResetCommunicationTimeStamps();
        }

        ///<summary>
        /// Used to create a CommunicationAgent which can be queried for Checksum support
        ///
        /// This explict method should be used for initialization.
        ///</summary>
        public CommunicationAgent(CommunicationsLibrary commLibrary, string programmerHandle, CommunicationAgentThreadedState threadedImplementationState, bool ChecksumOnRead) : this(commLibrary, null, programmerHandle,
            threadedImplementationState, ChecksumOnRead, null)
        {

        }

        ///<summary>
        /// Used to create a CommunicationAgent which can be queried for Checksum support
        ///
        /// This explict method should be used for initialization.
        ///</summary>
        public CommunicationAgent(CommunicationsLibrary commLibrary, string[] blackListedAssemblies, string programmerHandle,
            CommunicationAgentThreadedState threadedImplementationState, bool ChecksumOnRead,
            IProgrammingService programmingService, FirmwareDefinitionType firmwareDefinitionType = default(FirmwareDefinitionType))
        {
            // May be null; the short constructors always pass null here.
            this._blackListedAssemblies = blackListedAssemblies;

            this._threadedState = threadedImplementationState;
            this._ChecksumOnRead = ChecksumOnRead;
            LogInfoEntry("ChecksumOnRead is " + _ChecksumOnRead.ToString(CultureInfo.InvariantCulture));

            _firmwareDefinitionType = firmwareDefinitionType;

            if (this.IsMultiThreaded)
            {
                // Make sure CommunicationsLibrary.Initialize was called previously in this thread
                TestServicePreconditions();
            }

            this._commLibrary = commLibrary;
            this._programmerHandle = programmerHandle;

            // Initialize the instruments to default constructor
            _instruments = new Instruments(this);
            _lastProgrammerStatus = ProgrammerStatus.NotConnected;

            // Create service connection to programmer
            // indicate blacklisted assemblies (start with path from caller as
            // they call into the communication agent)
            _programmingService = programmingService ?? 
                ProgrammingServiceFactory.Create(_programmerHandle, _blackListedAssemblies);
            _programmingService.ChecksumOnRead = this.ChecksumOnRead;

            SubscribeToProgrammingServiceEvents();

            // A missing or unparsable setting falls back to false.
            if (!bool.TryParse(ConfigurationManager.AppSettings["ShouldTreatRecoveryAsConnected"], out var shouldTreatRecoveryAsConnected))
            {
                shouldTreatRecoveryAsConnected = false;
            }
            ShouldTreatRecoveryAsConnected = shouldTreatRecoveryAsConnected;

            // This is required to prevent odd behavior when applications are closed and re-opened
            Zenrovio.Hia.Audiology.Communications.TaskExecutive.Instance.ResetCommunicationTimeStamps();
        }

        /// <summary>
        /// Used to create a communication agent which does not support checksum
        /// </summary>
        public CommunicationAgent(CommunicationsLibrary commLibrary, string programmerHandle) : this(commLibrary, programmerHandle, CommunicationAgentThreadedState.MultiThreaded)
        {
        }

        ///<summary>
        /// Used to test checksum behavior.  Creates a multi-threaded comm agent which can
        /// be queried for Checksum support
        ///</summary>
        public CommunicationAgent(CommunicationsLibrary commLibrary, string programmerHandle, bool ChecksumOnRead) : this(commLibrary, programmerHandle,
            CommunicationAgentThreadedState.MultiThreaded, ChecksumOnRead)
        {

        }

        #endregion

        #region Events

        /// <summary>
        /// Subscribe to FBCInitProgressEvent
        /// When the comm agent receives an FBCInitProgressEvent from the programmer service, it passes it on to the client
        /// </summary>
        public event FBCInitProgressEventHandler FBCInitProgressEvent;

        /// <summary>
        /// Subscribe to  REMProgressEvent
        /// When the comm agent receives an REMProgressEvent from the programmer service, it passes it on to the client
        /// </summary>
        public event REMProgressEventHandler REMProgressEvent;

        /// <summary>
        /// Subscribe to  HAFirmwareUpgradeProgressEvent
        /// When the comm agent receives an HAFirmwareUpgradeProgressEvent from the programmer service, it passes it on to the client
        /// </summary>
        public event HAFirmwareUpgradeProgressEventHandler HAFirmwareUpgradeProgressEvent;

        public event ProgressEventHandler ProgressEvent;

        public event EventHandler<InstrumentAttachedEventArgs> InstrumentAttached;

        public void OnInstrumentAttached(Side toSide, IAudiologyInstrument attachedInstrument)
        {
            // Handlers run synchronously on the caller's thread; an exception thrown by a handler
            // reaches the caller.
            if (this.InstrumentAttached != null) {
                this.InstrumentAttached(
                    this, 
                    new InstrumentAttachedEventArgs {
                        AttachedInstrument = attachedInstrument,
                        ToSide = toSide
                    });
            }
        }

        private void OnFBCInitProgressEvent(object sender, FBCInitProgressEventArgs eventArgs)
        {
            FireFBCInitProgressEvent(eventArgs);
        }

        private void OnREMProgressEvent(object sender, REMProgressEventArgs eventArgs)
        {
            FireREMProgressEvent(eventArgs);
        }

        private void OnHAFirmwareUpgradeProgressEvent(object sender, HAFirmwareUpgradeProgressEventArgs eventArgs)
        {
            FireHAFirmwareUpgradeProgressEvent(eventArgs);
        }

        protected virtual void FireFBCInitProgressEvent(FBCInitProgressEventArgs eventArgs)
        {
            // Pass the event along to any subscribers
            if (FBCInitProgressEvent != null)
            {
                FBCInitProgressEvent(this, eventArgs);
            }
        }

        protected virtual void FireREMProgressEvent(REMProgressEventArgs eventArgs)
        {
            // Pass the event along to any subscribers
            if (REMProgressEvent != null)
            {
                REMProgressEvent(this, eventArgs);
            }
        }

        protected virtual void FireHAFirmwareUpgradeProgressEvent(HAFirmwareUpgradeProgressEventArgs eventArgs)
        {
            // Pass the event along to any subscribers
            if (HAFirmwareUpgradeProgressEvent != null)
            {
                HAFirmwareUpgradeProgressEvent(this, eventArgs);
            }
        }

        internal virtual void FireProgressEvent(ProgressEventArgs eventArgs)
        {
            // Pass the event along to any subscribers
            if (ProgressEvent != null)
            {
                ProgressEvent(this, eventArgs);
            }
        }


        public event EventHandler<WirelessAidsDiscoveredEventArgs> WirelessAidsDiscoveredStatusChanged;
        protected virtual void OnWirelessAidsDiscovered(WirelessAidsDiscoveredEventArgs eventArgs)
        {
            // Pass the event along to any subscribers
            if (WirelessAidsDiscoveredStatusChanged != null)
            {
                WirelessAidsDiscoveredStatusChanged(this, eventArgs);
            }
        }

        public event ProgrammerStatusEventHandler ProgrammerStatusChanged;
        protected virtual void OnProgrammerStatusChanged(ProgrammerStatusEventArgs eventArgs)
        {
            // Pass the event along to any subscribers
            if (ProgrammerStatusChanged != null)
            {
                ProgrammerStatusChanged(this, eventArgs);
            }
        }

        public event InstrumentConnectionStatusEventHandler InstrumentConnectionStatusChanged;
	    public event InstrumentConnectionStatusEventHandler InstrumentConnectionStatusUpdated;
        public event WirelessAidLevelsUpdatedEventHandler WirelessAidLevelsUpdated;
        protected internal virtual void OnInstrumentConnectionStatusChanged(InstrumentConnectionStatusEventArgs eventArgs)
        {
            // Pass the event along to any subscribers
            if (InstrumentConnectionStatusChanged != null)
            {
                InstrumentConnectionStatusChanged(this, eventArgs);
            }
        }

        protected internal void OnInstrumentConnectionStatusUpdated(InstrumentConnectionStatusEventArgs eventArgs)
        {
            // Pass the event along to any subscribers
            if (InstrumentConnectionStatusUpdated != null)
            {
                InstrumentConnectionStatusUpdated(this, eventArgs);
            }
        }

        protected internal void OnWirelessAidLevelsUpdated(Side side, WirelessAidLevels wirelessAidLevels)
        {
            // Pass the event along to any subscribers
            if (WirelessAidLevelsUpdated != null)
            {
                // Unlike the other events, the sender passed to handlers is the side, not this
                // agent.
                WirelessAidLevelsUpdated(side, wirelessAidLevels);
            }
        }




        public event InstrumentEventHandler InstrumentEvent;
        protected virtual void OnInstrumentEvent(InstrumentEventArgs eventArgs)
        {
            // pass the event along to any subscribers
            if (InstrumentEvent != null)
            {
                InstrumentEvent(this, eventArgs);
            }
        }

        public event ProgrammerFailureEventHandler ProgrammerFailureEvent;
        protected virtual void OnProgrammerFailureEvent(ProgrammerFailureEventArgs e) {
            // The delegate is copied once, so an unsubscribe from another thread between the check
            // and the call cannot cause a null invocation; the other raisers read the field twice
            // and lack this guard.
            var handler = this.ProgrammerFailureEvent;
            if (handler != null) {
                handler(this, e);
            }
        }
        #endregion

        #region Public Properties
        public bool ShouldTreatRecoveryAsConnected { get; private set; }

        /// <summary>
        /// Both is true only when each side is in a session; any other side value returns false.
        /// </summary>
        public bool IsInSharcSession(Side side)
        {
          switch (side)
          {
            case Side.Binaural:
              return _instruments[Side.Left].InSharcSession && _instruments[Side.Right].InSharcSession;

            case Side.Left:
              return _instruments[Side.Left].InSharcSession;

            case Side.Right:
              return _instruments[Side.Right].InSharcSession;

          default:
              return false;
          }
        }

        public bool ShutdownInProgress
        {
            get { return this._shutdownInProgress; }
            set { this._shutdownInProgress = value; }
        }

        /// <summary>
        /// Read-only. Each instance of CommunicationAgent handles a single programmer,
        /// so the user might need to know what programmer the object controls. This
        /// handle may also be used in the communication agent.
        /// </summary>
        public string ProgrammerHandle
        {
            get { return this._programmerHandle; }
        }

        public string ProgrammerFirmwareVersion
        {
            get { return _programmerFirmwareVersion; }
        }

        internal void SetProgrammerFirmwareVersion(string fwVersion)
        {
            _programmerFirmwareVersion = fwVersion;
        }

        internal bool IsSpeedPort
        {
            get
            {
                // A null handle is treated as not SpeedPort; the test is a substring match on the
                // handle text.
                return _programmerHandle != null && _programmerHandle.Contains("SpeedPortProgrammer");
            }
        }

        public IWirelessEvents WirelessEvents
        {
            get
            {
                IWirelessEvents service = null;
                if (_programmingService != null)
                {
                    service = _programmingService.WirelessEvents;
                }
                return service;
            }
        }

        public DiscoveryManager DiscoveryManager
        {
            get
            {
                // Only do this for wireless programmers
                if (_discoveryManager == null && IsProgrammerWireless())
                {
                    _discoveryManager = new DiscoveryManager(this);
                }
                return _discoveryManager;
            }
        }
                
        public bool IsMultiThreaded
        {
            get { return this._threadedState == CommunicationAgentThreadedState.MultiThreaded; }
        }

        public bool ChecksumOnRead
        {
            get { return _ChecksumOnRead; }
        }

        internal FirmwareDefinitionType FirmwareDefinitionTypeToUse
        {
            get { return _firmwareDefinitionType; }
        }

        /// <summary>
        /// Set if we should log for wireless communications
        /// </summary>
        public bool ShouldLogForWireless
        {
            get
            {
                // The config value is parsed once and cached; a missing or unparsable value gives
                // false and later changes to the config are not picked up.
                if (_shouldLogForWireless == null)
                {
                    // parse on first call
                    string configValue = ConfigurationManager.AppSettings["CommunicationStatistics"];
                    var parseSucceded = bool.TryParse(configValue, out var shouldLogForWireless);
                    if (!parseSucceded)
                    {
                        // default to false, anything that fails the parse
                        shouldLogForWireless = false;
                    }
                    _shouldLogForWireless = shouldLogForWireless;
                }
                return _shouldLogForWireless.Value;
            }
        }

        public XmlDocument InitialWirelessInfo
        {
            get
            {
                // Locks on this, so any external code that locks the agent shares this monitor
                // with the property accessors.
                lock (this)
                {
                    return _initialWirelessInfo;
                }
            }
            set
            {
                lock (this)
                {
                    _initialWirelessInfo = value;
                }
            }
        }

        public GenericPair<WirelessAidDiscoveryInfo> WirelessAidDiscoveryInfos { get; set; }

        internal IAudiologyInstrumentHandle WirelessDiagnosticsInstrumentHandle
        {
            get
            {
                lock (this)
                {
                    return _wirelessDiagnosticsInstrumentHandle;
                }
            }
            set
            {
                lock (this)
                {
                    _wirelessDiagnosticsInstrumentHandle = value;
                }
            }
        }
        #endregion


        #region FirmwareIf - 

        /// <summary>
        /// Get/set the FirmwareUpgradeHasBeenStarted 
        /// 
        /// </summary>
        public bool FirmwareUpgradeHasBeenStarted
        {
            get
            {
                return _firmwareUpgradeHasBeenStarted;
            }
            // Setting this only records the flag; this class itself does not use the flag to
            // refuse work.
            internal set
            {
                _firmwareUpgradeHasBeenStarted = value;
            }
        }

        /// <summary>
        /// Get/set the RestoreFactorySettingsHasBeenStarted 
        /// 
        /// </summary>
        public bool RestoreFactorySettingsHasBeenStarted
        {
            get
            {
                return _RestoreFactorySettingsHasBeenStarted;
            }
            internal set
            {
                _RestoreFactorySettingsHasBeenStarted = value;
            }
        }

		public FeatureCommandAgent GetFeatureCommandAgent(Side side)
		{
			var key = side;
			// Both sides share the Right-side agent, so a request for Both and a request for Right
			// return the same FeatureCommandAgent instance.
			if (side == Side.Binaural) {
				key = Side.Right;
			}
			// Created lazily and cached per side key for the life of this agent; the Hashtable
			// returns null for a missing key, which triggers creation.
			var featureAgent = (FeatureCommandAgent)_featureCommandAgents[key];
			if (featureAgent == null) {
				featureAgent = new FeatureCommandAgent(this, key);
				_featureCommandAgents[key] = featureAgent;
			}
			return featureAgent;
		}

        #endregion

        /// <summary>
        /// Does nothing when no programming service is held, so calling it twice is harmless and
        /// the cancellation source is left alone on the second call.
        /// </summary>
        public void CloseProgrammingServiceCleanup(bool isRecovery = false)
	    {
            if (_programmingService != null)
            {
                // Events are unhooked while the service reference is still set, because
                // UnsubscribeFromProgrammingServiceEvents does nothing once it is null.
                UnsubscribeFromProgrammingServiceEvents();
                _programmingService = null;
                // The status moves to NotConnected only after the service is dropped, so a status
                // subscriber never observes a closed programmer with a live service.
                SetProgrammerStatusIfNecessary(ProgrammerStatus.NotConnected, null);

                // The open-cancellation source is swapped only under this lock, so a concurrent
                // open never sees a disposed source; a recovery close throws instead of cancelling
                // when a cancel is already pending, leaving that source for the caller that asked
                // for it.
                lock (_lockOpenProgrammerServiceCancellationToken) {

                    if (isRecovery)
                    {
                        // If we are aborting a recovery task, indicate that the caller should abort the open cancellation
                        // and throw an operation aborted exception.
                        if (_openProgrammingServiceCancellationTokenSource?.IsCancellationRequested ?? false)
                        {
                            throw new OperationAbortedException(
                                "Aborting programmer recovery due to pending programmer service open cancellation.");
                        }
                    }

                    // cancel any underlying open connections
                    _openProgrammingServiceCancellationTokenSource?.Cancel();
                    _openProgrammingServiceCancellationTokenSource?.Dispose();
                    _openProgrammingServiceCancellationTokenSource = null;
                }
		    }
	    }

        #region IDisposable Members
        /// <summary>
        /// Clean up.  Will not dispose of underlying programming service.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        
        /// <summary>
        /// Clean up.  Will NOT Dispose of underlying programming service.  This allows you to keep the
        /// programmer open after this object is cleaned up.  Useful for executing a tryDisconnect.
        /// </summary>
        public IProgrammingService DisposeButKeepProgrammerOpen()
        {
            // The programmer is closed with keepProgrammerOpen set first; the following Dispose
            // then finds _isDisposed true and skips its own DisposeImpl(false), which would
            // otherwise close the service that is being handed back.
            var programmingService = DisposeImpl(true);
            this._isDisposed = true;
            Dispose();

            return programmingService;
        }

        /// <summary>
        /// To properly clean up a non-MDI app, we should call this method.
        /// </summary>
        private IProgrammingService DisposeImpl(bool keepProgrammerOpen)
        {
            // Unhook progress events before aborting tasks so that aborted work cannot forward
            // stale progress to this agent's subscribers.
            UnsubscribeFromProgrammingServiceEvents();

            // Have the task executive cancel any async ops for this comm agent
            if (this.IsMultiThreaded)
            {
                // Only a multi-threaded agent places work on the shared TaskExecutive; a
                // single-threaded agent runs tasks inline and has nothing queued to abort.
                TaskExecutive.Instance.AbortTasksForCommunicationAgent(this);
            }

            IProgrammingService programmingService = CloseProgrammingService(keepProgrammerOpen);

            // Dispose the cancellation token source (and cancel to ensure nothing is open/opening at the moment
            lock (_lockOpenProgrammerServiceCancellationToken) {
                _openProgrammingServiceCancellationTokenSource?.Cancel();
                _openProgrammingServiceCancellationTokenSource?.Dispose();
                _openProgrammingServiceCancellationTokenSource = null;
            }
            
            return programmingService;
        }


        /// <summary>
        /// The internal implementation for Dispose(bool)
        /// </summary>
        protected virtual void Dispose(bool isDisposing)
        {
            // Repeat calls return at once, so tasks are aborted and the service is closed at most
            // once per instance.
            if (this._isDisposed)
            {
                return;
            }

            if (isDisposing)
            {
                // Runs the full close with keepProgrammerOpen false; after
                // DisposeButKeepProgrammerOpen this branch never runs because _isDisposed is
                // already set.
                DisposeImpl(false);
            }
            
            // Free unmanaged resources, if any.
            
            this._isDisposed = true;
        }

        #endregion

        /// <summary>
        /// Subscribes to programming service events
        /// </summary>
        private void SubscribeToProgrammingServiceEvents()
        {
            _programmingService.FBCInitProgressEvent += new FBCInitProgressEventHandler(OnFBCInitProgressEvent);
            _programmingService.REMProgressEvent += new REMProgressEventHandler(OnREMProgressEvent);
            _programmingService.HAFirmwareUpgradeProgressEvent += new HAFirmwareUpgradeProgressEventHandler(OnHAFirmwareUpgradeProgressEvent);
        }

        /// <summary>
        /// Unsubscribes from progamming service events
        /// </summary>       
        private void UnsubscribeFromProgrammingServiceEvents()
        {
            if (_programmingService != null)
            {
                _programmingService.FBCInitProgressEvent -= new FBCInitProgressEventHandler(OnFBCInitProgressEvent);
                _programmingService.REMProgressEvent -= new REMProgressEventHandler(OnREMProgressEvent);
                _programmingService.HAFirmwareUpgradeProgressEvent -= new HAFirmwareUpgradeProgressEventHandler(OnHAFirmwareUpgradeProgressEvent);
            }
        }



        // These methods encapsulate task queueing and recovery.

        /// <summary>
        /// Deletes all queued tone generation tasks.
        /// </summary>
        public void DeleteTaskToneGenerationTasks(bool InvokeCallBack)
        {
            TestPreconditions();

            TaskExecutive.Instance.DeleteAllTaskToneGenerationTasks(InvokeCallBack);

        }



        #region Programmer Recovery

        /// <summary>
        /// This method begins a task to check the programmer status.  If the programmer is not communicating
        /// properly, a task will be created to attempt reconnection, as appropriate.
        /// </summary>
        public IAsyncResult BeginProgrammerRecovery(AsyncCallback ac, object stateObject)
        {
            TestPreconditions();

            // Create Asychronous Task & add to queue
            TaskProgrammerRecovery task = new TaskProgrammerRecovery(ac, stateObject, this);
            TaskExecutive.Instance.AddTask(task);

            // Return iar reference
            return task;
        }

        /// <summary>
        /// This method simply waits for the tasks to complete.
        /// </summary>
        public void EndProgrammerRecovery(IAsyncResult asyncResult)
        {
            TestPreconditions();

            TaskProgrammerRecovery task = asyncResult as TaskProgrammerRecovery;
            if (task == null)
            {
                throw new ArgumentException("Invalid IAsyncResult argument for EndProgrammerRecovery");
            }

            // A task with a repeat duration never completes on its own, so waiting on it would
            // block forever; SilentCancel stops further repeats instead and the call returns
            // without waiting.
            if (task.RepeatDuration != TaskExecutive.TimeDiff.Zero)
            {
                // Prepare to call this task periodically
                task.SilentCancel();
            }
            else
            {
                // This wait happens even for a single-threaded agent, because
                // BeginProgrammerRecovery always queues the task rather than running it inline.
                task.WaitOne();
            }

            // The exception from the task is rethrown on the caller's thread, so recovery failures
            // surface here and not in the callback.
            if (task.Exception != null)
            {
                task.ThrowException();
            }
        }

        /// <summary>
        /// This is a convenience method to perform the BeginProgrammerRecovery()
        /// followed by a call to its EndProgrammerRecovery.
        /// </summary>
        public void ProgrammerRecovery()
        {
            TestPreconditions();

            IAsyncResult iar = BeginProgrammerRecovery(null, null);
            EndProgrammerRecovery(iar);
        }

        #endregion

        #region Instruments
        
        /// <summary>
        /// Right is checked before Left, so Right is returned when both sides are unconnected;
        /// Unknown means neither side is NotConnected.
        /// </summary>
        public Side GetUnconnectedSide()
        {
           Side unConnectedSide = Side.Undefined;

          if (_instruments[Side.Right].ConnectionStatus == InstrumentConnectionStatus.NotConnected)
          {
            unConnectedSide = Side.Right;
          }
          else if (_instruments[Side.Left].ConnectionStatus == InstrumentConnectionStatus.NotConnected)
          {
            unConnectedSide = Side.Left;
          }

          return unConnectedSide;
        }

        /// <summary>
        /// This method queues up and waits for a task to get the programmer
        /// status.
        /// </summary>
        /// <returns>The programmer status.</returns>
        public ProgrammerStatus GetCurrentProgrammerStatus()
        {
            // Precondition checks apply only in multi-threaded mode; a single-threaded agent runs
            // the status task inline on the calling thread.
            TestPreconditions(IsMultiThreaded);           
           

            // Used as the fallback result when the executive refuses the task (AddTask returns
            // false, for example during shutdown): the cached status is returned and no exception
            // is raised.
            ProgrammerStatus programmerStatus = GetLastProgrammerStatus();

            // Create Asychronous Task & add to queue.  The programmerStatus
            // and lastProgrammerStatus variables are modified in the task get
            // programmer status code. 
            Zenrovio.Hia.Audiology.Communications.Tasks.TaskGetProgrammerStatus task;
            // The time span parameter is "time until expired" which implies the caller
            // does not want the status if it is too old. The time span zero indicates
            // the caller wants the status regardless of how old it is.
            task = new TaskGetProgrammerStatus(null, null, this, TimeSpan.Zero);
            
            bool taskWasExecuted = true;

            if (IsMultiThreaded)
            {
                taskWasExecuted = TaskExecutive.Instance.AddTask(task);
                if (taskWasExecuted)
                {
                    task.WaitOne();
                }
            }
            else
            {
                // Execute's return value is ignored here; failure is reported through
                // task.Exception, which is checked below.
                bool ignoredRetValue;
                task.Execute(out ignoredRetValue);
            }

            if (taskWasExecuted)
            {
                if (task.Exception != null)
                {
                    task.ThrowException();
                }

                programmerStatus = task.ProgrammerStatus;
            }
            
            return programmerStatus;
        }

        /// <summary>
        /// This method returns the last programmer status.  It is the callers
        /// responsibility to check the validity by using the ProgrammerInfo()
        /// method.
        /// </summary>
        public ProgrammerStatus GetLastProgrammerStatus()
        {
            return this._lastProgrammerStatus;
        }

        /// <summary>
        /// Get an Instrument which is used in the communication agent
        /// </summary>
        public Instrument GetInstrument(Side side)
        {
            return _instruments[side];
        }

        public bool ShouldExecutePingTask(Side side, TimeSpan span)
        {
            // The serial number is parsed from the programmer handle on each call, so ping
            // throttling is tracked per programmer and per side.
            return
                TaskExecutive.Instance.ShouldExecutePingTask(side, span,
                                                             ProgrammerHandleParser.ParseHandle(ProgrammerHandle, false).
                                                                 SerialNumber);
        }

        internal void RemoveInstrument(Side side)
        {
            // Clearing the state and setting NotConnected happen under one lock so that others
            // locking _instruments never see cleared state with a stale connection status.
            lock (_instruments)
            {
                ClearCurrentInstrumentState(side);
                _instruments[side].ConnectionStatus = InstrumentConnectionStatus.NotConnected;
            }
        }
    #endregion

        #region Tone Generation

        public void PresentTone(WirelessAidDiscoveryInfo aidDiscoveryInfo,
                                TimeSpan interval,
                                TimeSpan duration,
                                TimeSpan connectionTimeout,
                                byte count,
                                int additionalLevel,
                                Audiogram officeSystemAudiogram
            )
        {
            PresentTone(
                aidDiscoveryInfo,
                interval,
                duration,
                connectionTimeout,
                count,
                additionalLevel,
                (int?)null,
                officeSystemAudiogram);
        }

        public void PresentTone(WirelessAidDiscoveryInfo aidDiscoveryInfo,
                                TimeSpan interval,
                                TimeSpan duration,
                                TimeSpan connectionTimeout,
                                byte count,
                                int additionalLevel,
                                int? frequency,
                                Audiogram officeSystemAudiogram)
        {
            // The synchronous path passes calledExternally false, and no callbacks, so completion
            // is observed only by EndPresentTone.
            IAsyncResult iar = BeginPresentTone(aidDiscoveryInfo, 
                                                interval,
                                                duration,
                                                connectionTimeout, 
                                                count,
                                                additionalLevel,
                                                frequency,
                                                (AsyncCallback)null,
                                                (object)null,
                                                officeSystemAudiogram,
                                                (AsyncCallback)null, 
                                                false);
            EndPresentTone(iar);
        }
        
        public IAsyncResult BeginPresentTone(WirelessAidDiscoveryInfo aidDiscoveryInfo, 
                                             TimeSpan interval, 
                                             TimeSpan duration, 
                                             TimeSpan connectionTimeout, 
                                             byte count,
                                             int additionalLevel,
                                             int? frequency,
                                             Audiogram officeSystemAudiogram,
                                             AsyncCallback userCallback, 
                                             AsyncCallback oneTimeSuccessFailCallback,
                                             object stateObject)
        {
            return BeginPresentTone(aidDiscoveryInfo, 
                                    interval,
                                    duration,
                                    connectionTimeout, 
                                    count, 
                                    additionalLevel, 
                                    frequency,
                                    userCallback, 
                                    stateObject,
                                    officeSystemAudiogram, 
                                    oneTimeSuccessFailCallback,
                                    true);
        }

        /// <summary>
        /// Cancellation is delegated to the task itself; the result must be the TaskPresentTone
        /// returned by BeginPresentTone, otherwise ArgumentException is thrown.
        /// </summary>
        public void CancelPresentTone(IAsyncResult result)
        {
            TaskPresentTone presentToneTask = result as TaskPresentTone;
            if(presentToneTask == null)
                throw new ArgumentException("result should be implemented as a concrete class of TaskPresentTone.", "result");

            presentToneTask.PresentToneCancel();
        }

        protected IAsyncResult BeginPresentTone(WirelessAidDiscoveryInfo aidDiscoveryInfo, 
                                                TimeSpan interval, 
                                                TimeSpan duration,
                                                TimeSpan connectionTimeOut, 
                                                byte count,
                                                int additionalLevel,
                                                int? frequency,
                                                AsyncCallback userCallback, 
                                                object stateObject,
                                                Audiogram officeSystemAudiogram,
                                                 AsyncCallback oneTimeSuccessFailCallback,
                                                bool calledExternally)
        {
            // Internal callers pass false so the checks are not repeated when the synchronous
            // wrapper has already made them.
            TestPreconditions(calledExternally);

            // Checked after the preconditions, so a precondition failure takes precedence over a
            // null argument.
            if (aidDiscoveryInfo == null)
            {
                throw new ArgumentNullException("aidDiscoveryInfo");
            }
            
            TaskPresentTone task = new TaskPresentTone(userCallback, stateObject, this, aidDiscoveryInfo, interval, 
                                                       duration, connectionTimeOut, count, additionalLevel, frequency, 
                                                       officeSystemAudiogram, oneTimeSuccessFailCallback);
            
            // Multi-threaded agents queue the tone; otherwise it plays synchronously and the
            // returned task is already complete.
            if (IsMultiThreaded)
            {
                TaskExecutive.Instance.AddTask(task);
            }
            else
            {
                task.Execute();
            }

            return task;
        }

        public void EndPresentTone(IAsyncResult result)
        {

            TestPreconditions();

            TaskPresentTone task = result as TaskPresentTone;
            if (task == null)
            {
                throw new ArgumentException("Invalid IAsyncResult argument for EndPresentTone");
            }

            // A single-threaded task has already run inside Begin, so only a queued task needs a
            // wait before its exception is checked.
            if (IsMultiThreaded)
            {
                task.WaitOne();
            }

            if (task.Exception != null)
            {
                task.ThrowException();
            }
        }
        #endregion


        #region Stop Wireless Session By Side

        public IAsyncResult BeginStopWirelessSessionBySide(AsyncCallback userCallBack, object stateObject, Side side,
                                                           bool calledExternally)
        {
            TestPreconditions(calledExternally);

            TaskWirelessStopSessionBySide task = new TaskWirelessStopSessionBySide(userCallBack, stateObject, this, side);

            if (IsMultiThreaded)
            {
                TaskExecutive.Instance.AddTask(task);
            }
            else
            {
                task.Execute();
            }

            return task;
        }

        public void EndStopWirelessSessionBySide(IAsyncResult result)
        {
            TestPreconditions();

            TaskWirelessStopSessionBySide task = result as TaskWirelessStopSessionBySide;
            if (task == null)
            {
                throw new ArgumentException("Invalid IAsyncResult argument for EndStopWirelessSessionBySide");
            }

            if (IsMultiThreaded)
            {
                task.WaitOne();
            }

            if (task.Exception != null)
            {
                task.ThrowException();
            }
        }

        /// <summary>
        /// Passes calledExternally false, so preconditions are tested only in End.
        /// </summary>
        public void StopWirelessSessionBySide(Side side)
        {
            IAsyncResult iar = BeginStopWirelessSessionBySide(null, null, side, false);
            EndStopWirelessSessionBySide(iar);
        }

        #endregion

        #region Hardware Programmer Wireless / New Wireless API

        // Discovery
        public WirelessAidDiscoveryInfo[] CollectDiscoveryResults(bool flushDiscoveryInfoOnCollection)
        {
            TestPreconditions();
            
            // A zero poll frequency makes this a single collection whose results can be read
            // straight after End returns.
            IAsyncResult iar = BeginCollectDiscoveryResults(TimeSpan.Zero, flushDiscoveryInfoOnCollection);
            EndCollectDiscoveryResults(iar);

            // Reads Nodes from the finished task; failures are already thrown by End, so an error
            // logged in GetDiscoveryResults is not reached from this path.
            return GetDiscoveryResults(iar);
        }

        public IAsyncResult BeginCollectDiscoveryResults(TimeSpan pollFrequency, bool flushDiscoveryInfoOnFirstCollection)
        {
            TestPreconditions();

            // The internal callback is always attached, so every collection, including polling
            // repeats, updates the discovered-aid state and raises
            // WirelessAidsDiscoveredStatusChanged.
            TaskCollectDiscoveryResults task 
                = new TaskCollectDiscoveryResults(
                CollectDiscoveryResultsAsyncCallback, null, this, pollFrequency, 
                flushDiscoveryInfoOnFirstCollection, null);         

            if (IsMultiThreaded)
            {
                TaskExecutive.Instance.AddTask(task);
            }
            else
            {
                task.Execute();
            }

            return task;
        }

        public void EndCollectDiscoveryResults(IAsyncResult asyncResult)
        {
            TestPreconditions();

            TaskCollectDiscoveryResults task = asyncResult as TaskCollectDiscoveryResults;

            if (task == null)
            {
                throw new ArgumentException("Invalid IAsyncResult argument for EndCollectDiscoveryResults");
            }
            
            // Same repeat rule as recovery: a polling collection (pollFrequency above zero) is
            // cancelled rather than waited on; only a one-shot collection is awaited.
            if (task.RepeatDuration != TaskExecutive.TimeDiff.Zero)
            {
                // Prepare to call this task periodically
                task.SilentCancel();
            }
            else if (IsMultiThreaded)
            {
                task.WaitOne();
            }

            if (task.Exception != null)
            {
                task.ThrowException();
            }
        }

        /// <summary>
        /// Logs but does not throw on a task error, returning whatever Nodes the task holds, which
        /// may be partial or null.
        /// </summary>
        public WirelessAidDiscoveryInfo[] GetDiscoveryResults(IAsyncResult iar)
        {
            TaskCollectDiscoveryResults task = iar as TaskCollectDiscoveryResults;
            if (task == null)
            {
                throw new ArgumentException("Invalid IAsyncResult argument for GetDiscoveryResults");
            }
            if (task.Exception != null)
            {
                LogErrorEntry("GetDiscoveryResults Error", task.Exception);
            }

            return task.Nodes;
        }

        private void CollectDiscoveryResultsAsyncCallback(IAsyncResult iar)
        {
            TaskCollectDiscoveryResults task = iar as TaskCollectDiscoveryResults;
            if (task == null)
            {
                throw new ArgumentException("Invalid IAsyncResult argument for CollectDiscoveryResultsAsyncCallback");
            }
            if (task.Exception != null)
            {
                LogErrorEntry("CollectDiscoveryResultsAsyncCallback Error", task.Exception);
            }

            // The exception is passed on together with the nodes so that listeners learn of a
            // failed collection instead of only receiving an empty result.
            SetWirelessAidsDiscovered(task.Nodes, task.Exception);
        }

        public TaskCollectBLEAddresses CreateAndQueueCollectBLEAddressesTask(AsyncCallback callback, bool performRSSIFiltering = true)
        {
            TestPreconditions();

            // These tasks are always queued, even on a single-threaded agent, and the caller
            // receives the task object to wait on or query.
            TaskCollectBLEAddresses task = new TaskCollectBLEAddresses(callback, null, this, performRSSIFiltering);
            
            TaskExecutive.Instance.AddTask(task);

            return task;
        }

        public TaskDiscoverOneAid CreateAndQueueDiscoverOneAidTask(AsyncCallback callback, BLEConnectionAddressAndCharacteristics connectionAddressAndStatus)
        {
            TestPreconditions();

            TaskDiscoverOneAid task = new TaskDiscoverOneAid(callback, null, this, connectionAddressAndStatus);

            TaskExecutive.Instance.AddTask(task);

            return task;
        }

        #region Discovery Mode

        public void SetWirelessDiscoveryMode(DiscoveryMode discoveryMode)
        {
            TestPreconditions();

            // The synchronous form tests preconditions itself, then calls Begin with
            // calledExternally false so the check is not repeated.
            IAsyncResult iar = BeginSetWirelessDiscoveryMode(null, null, false, discoveryMode);
            EndSetWirelessDiscoveryMode(iar);
        }

        public IAsyncResult BeginSetWirelessDiscoveryMode(AsyncCallback userCallback, object stateObject,
                                                          DiscoveryMode discoveryMode)
        {
            return BeginSetWirelessDiscoveryMode(userCallback, stateObject, true, discoveryMode);
        }

        protected IAsyncResult BeginSetWirelessDiscoveryMode(AsyncCallback userCallback, object stateObject,
                                                             bool calledExternally, DiscoveryMode discoveryMode)
        {
            TestPreconditions(calledExternally);

            Task task = new TaskSetDiscoveryMode(discoveryMode, userCallback, stateObject, this);
            if (IsMultiThreaded)
            {
                TaskExecutive.Instance.AddTask(task);
            }
            else
            {
                task.Execute();
            }

            return task;
        }

        public void EndSetWirelessDiscoveryMode(IAsyncResult result)
        {
            TestPreconditions();

            TaskSetDiscoveryMode task = result as TaskSetDiscoveryMode;
            if (task == null)
            {
                throw new ArgumentException("Invalid IAsyncResult argument for EndSetWirelessDiscoveryMode");
            }

            if (IsMultiThreaded)
            {
                task.WaitOne();
            }

            if (task.Exception != null)
            {
                task.ThrowException();
            }
        }
        #endregion

        #endregion
    }
}
