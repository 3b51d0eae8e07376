/*
 * Manages communication with the left and right instruments through one programmer, with one
 * manager per programmer handle kept in a static map. Setup runs in order: the constructor
 * registers the handle and creates both ConnectedInstrument entries, Startup stores the UI,
 * dispatcher and settings and builds the workflow model, and InitializeAgent creates the agent and
 * subscribes to its events. Requests go to the agent, the workflow model or a per-side
 * ConnectedInstrument, and agent callbacks are reposted to the UI thread before events fire.
 * Failures pass through a chain of handlers that show messages, collect warnings or force live
 * disconnected mode. Cleanup stops discovery, flushes writes and disposes the agent.
 */
namespace Zenrovio.Inspire.Framework.Communications
{
    using System;
    using ProgrammerNotRespondingException = Zenrovio.Hia.Audiology.Communications.ProgrammerNotRespondingException;
    using MemoryIndexInvalidException = Zenrovio.Hia.Audiology.Communications.MemoryIndexInvalidException;
    using IOIntegrityException = Zenrovio.Hia.Audiology.Communications.IOIntegrityException;
    using REM2ccReferenceDataInvalidException = Zenrovio.Hia.Engineering.FirmwareCommunications.REM2ccReferenceDataInvalidException;
    using FirmwareDefinitionException = Zenrovio.Hia.Audiology.Communications.FirmwareDefinitionException;
    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Threading.Tasks;
    using Zenrovio.Framework;
    using Zenrovio.Framework.Collections;
    using Zenrovio.Framework.Logging;
    using Zenrovio.Hia.Audiology;
    using Zenrovio.Hia.Audiology.Communications;
    using Zenrovio.Hia.Audiology.Communications.Tasks;
    using Zenrovio.Hia.Audiology.Definition;
    using Zenrovio.Hia.Audiology.Instrument;
    using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
    using Zenrovio.Hia.Fitting.Communications;
    using Zenrovio.Inspire.Framework.Communications.CommWorkFlow;
    using Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows;
    using Zenrovio.Inspire.Framework.GlobalResources;
    using Zenrovio.Inspire.Framework.Remoting;
    using Zenrovio.Inspire.Framework.UnhandledExceptions;
    using InspireStrings = InspireStringEnums.InspireStringKeys;

    /// <summary>
    /// Several invariants hold for this class. The instrument dictionary always has a Left and a
    /// Right entry. _agent is null while no programmer is bound, after a suppressed Sharc setup,
    /// and after cleanup. _commUI, _beginInvoke and _commWorkflowModel stay null until Startup
    /// runs, so most public members assume Startup has already been called.
    /// </summary>
    public class CommunicationsMgr : ICommunicationsMgr
    {
        #region Fields - Member Variables

        #region Events

        /// <summary>
        /// Events with explicit add and remove accessors keep their subscribers in a
        /// WeakMulticastDelegate backing field that the helper updates by reference. The field is
        /// null until a handler is first added, which is why every raise site in this class tests
        /// it before invoking.
        /// </summary>
        [WeakEvent("_WritePendingChanged")]
        public event WritePendingChangedEventHandler WritePendingChanged
        {
            add
            {
                WeakMulticastDelegate<WritePendingChangedEventHandler>.Add(ref this._WritePendingChanged, value);
            }
            remove
            {
                WeakMulticastDelegate<WritePendingChangedEventHandler>.Remove(ref this._WritePendingChanged, value);
            }
        }

        [WeakEvent("_LiveDisconnectedModeChanged")]
        public event LiveDisconnectedModeChangedEventHandler LiveDisconnectedModeChanged
        {
            add
            {
                WeakMulticastDelegate<LiveDisconnectedModeChangedEventHandler>.Add(ref this._LiveDisconnectedModeChanged, value);
            }
            remove
            {
                WeakMulticastDelegate<LiveDisconnectedModeChangedEventHandler>.Remove(ref this._LiveDisconnectedModeChanged, value);
            }
        }

        [WeakEvent("_HasPendingChangesToWriteChanged")]
        public event EventHandler HasPendingChangesToWriteChanged
        {
            add
            {
                WeakMulticastDelegate<EventHandler>.Add(ref this._HasPendingChangesToWriteChanged, value);
            }
            remove
            {
                WeakMulticastDelegate<EventHandler>.Remove(ref this._HasPendingChangesToWriteChanged, value);
            }
        }

        /// <summary>
        /// Unlike the accessor-based events above, this event and ReadCompleteChanged are ordinary
        /// field-like events. Both are raised only on the UI thread, after
        /// HandleInitialReadCompleteChanged or HandleReadCompleteChanged has reposted itself
        /// through BeginInvoke.
        /// </summary>
        public event InitialReadCompleteChangedEventHandler InitialReadCompleteChanged;

        public event ReadCompleteChangedEventHandler ReadCompleteChanged;

        [WeakEvent("_InstrumentConnectionStatusChanged")]
        public event InstrumentConnectionStatusChangedEventHandler InstrumentConnectionStatusChanged
        {
            add
            {
                WeakMulticastDelegate<InstrumentConnectionStatusChangedEventHandler>.Add(ref this._InstrumentConnectionStatusChanged, value);
            }
            remove
            {
                WeakMulticastDelegate<InstrumentConnectionStatusChangedEventHandler>.Remove(ref this._InstrumentConnectionStatusChanged, value);
            }
        }

        /// <summary>
        /// Raised from EndPresentTone with a success flag. It fires even when the agent was null or
        /// the end call threw; in those cases the flag is false.
        /// </summary>
        public event WirelessPresentToneCompleteEventHandler WirelessPresentToneCompleteEvent;

        /// <summary>
        /// Raised from EndResetWirelessAidSide with the call's async state cast to string and a
        /// success flag. Callers of StartResetWirelessAidSide must therefore pass a string or null
        /// as the state object, or the cast in the completion path throws.
        /// </summary>
        public event WirelessResetAidSideCompleteEventHandler WirelessResetAidSideComplete;

        [WeakEvent("_InstrumentTransitionWhileInFittingEvent")]
        public event InstrumentTransitionWhileInFittingEventHandler InstrumentTransitionWhileInFittingEvent
        {
            add
            {
                WeakMulticastDelegate<InstrumentTransitionWhileInFittingEventHandler>.Add(ref this._InstrumentTransitionWhileInFittingEvent, value);
            }
            remove
            {
                WeakMulticastDelegate<InstrumentTransitionWhileInFittingEventHandler>.Remove(ref this._InstrumentTransitionWhileInFittingEvent, value);
            }
        }

        [WeakEvent("_FeedbackCancelInitializationProgress")]
        public event FeedbackCancelInitializationProgressEventHandler FeedbackCancelInitializationProgress
        {
            add
            {
                WeakMulticastDelegate<FeedbackCancelInitializationProgressEventHandler>.Add(ref this._FeedbackCancelInitializationProgress, value);
            }
            remove
            {
                WeakMulticastDelegate<FeedbackCancelInitializationProgressEventHandler>.Remove(ref this._FeedbackCancelInitializationProgress, value);
            }
        }

        [WeakEvent("_ReceiverGainChangeProgress")]
        public event ReceiverGainChangeProgressEventHandler ReceiverGainChangeProgress
        {
            add
            {
                WeakMulticastDelegate<ReceiverGainChangeProgressEventHandler>.Add(ref this._ReceiverGainChangeProgress, value);
            }
            remove
            {
                WeakMulticastDelegate<ReceiverGainChangeProgressEventHandler>.Remove(ref this._ReceiverGainChangeProgress, value);
            }
        }

        [WeakEvent("_SetToShipSettingsProgress")]
        public event SetToShipSettingsProgressEventHandler SetToShipSettingsProgress
        {
            add
            {
                WeakMulticastDelegate<SetToShipSettingsProgressEventHandler>.Add(ref this._SetToShipSettingsProgress, value);
            }
            remove
            {
                WeakMulticastDelegate<SetToShipSettingsProgressEventHandler>.Remove(ref this._SetToShipSettingsProgress, value);
            }
        }

        [WeakEvent("_FirmwareUpgradeProgress")]
        public event HAFirmwareUpgradeProgressEventHandler FirmwareUpgradeProgress
        {
            add
            {
                WeakMulticastDelegate<HAFirmwareUpgradeProgressEventHandler>.Add(ref this._FirmwareUpgradeProgress, value);
            }
            remove
            {
                WeakMulticastDelegate<HAFirmwareUpgradeProgressEventHandler>.Remove(ref this._FirmwareUpgradeProgress, value);
            }
        }

        [WeakEvent("_RealEarMeasurementProgress")]
        public event RealEarMeasurementProgressEventHandler RealEarMeasurementProgress
        {
            add
            {
                WeakMulticastDelegate<RealEarMeasurementProgressEventHandler>.Add(ref this._RealEarMeasurementProgress, value);
            }
            remove
            {
                WeakMulticastDelegate<RealEarMeasurementProgressEventHandler>.Remove(ref this._RealEarMeasurementProgress, value);
            }
        }

        [WeakEvent("_BeforeApplyReadTransaction")]
        public event EventHandler BeforeApplyReadTransaction
        {
            add
            {
                WeakMulticastDelegate<EventHandler>.Add(ref this._BeforeApplyReadTransaction, value);
            }
            remove
            {
                WeakMulticastDelegate<EventHandler>.Remove(ref this._BeforeApplyReadTransaction, value);
            }
        }

        [WeakEvent("_AfterApplyReadTransaction")]
        public event EventHandler AfterApplyReadTransaction
        {
            add
            {
                WeakMulticastDelegate<EventHandler>.Add(ref this._AfterApplyReadTransaction, value);
            }
            remove
            {
                WeakMulticastDelegate<EventHandler>.Remove(ref this._AfterApplyReadTransaction, value);
            }
        }

        [WeakEvent("_BadRemoteProgrammerPassword")]
        public event EventHandler BadRemoteProgrammerPassword
        {
            add
            {
                WeakMulticastDelegate<EventHandler>.Add(ref this._BadRemoteProgrammerPassword, value);
            }
            remove
            {
                WeakMulticastDelegate<EventHandler>.Remove(ref this._BadRemoteProgrammerPassword, value);
            }
        }
        #endregion

        #region Static Fields

        /// <summary>
        /// Seeds the programmer assembly blacklist. The entry is already lowercase, which matches
        /// the lowercasing that the add and remove methods apply before they compare names.
        /// </summary>
        public const string A1P_ASSEMBLYNAME = "zenrovio.ble.zenvatec";

        /// <summary>
        /// " Key: Programmer Handle | Value: CommunicationsMgr instance"
        /// </summary>
        private readonly static Dictionary<string, CommunicationsMgr> _handleToManagerMap = new Dictionary<string, CommunicationsMgr>();

        /// <summary>
        /// Changed only by SetCurrentProgrammer. It becomes null when that method receives a handle
        /// that has no registered manager.
        /// </summary>
        private static ICommunicationsMgr _currentManagerInstance;

        /// <summary>
        /// GetAvailableProgrammers and InitializeAgent pass an array copy of this list (ToArray). A
        /// name added or removed later therefore does not reach an agent that already exists.
        /// </summary>
        private static List<string> BlackListedProgrammerAssemblies { get; } = new List<string> { A1P_ASSEMBLYNAME };

        #endregion

        #region Non-Static Fields
        /// <summary>
        /// These backing fields for the weak events stay null until the first subscription, and
        /// each raise site checks for null first.
        /// </summary>
        private WeakMulticastDelegate<WritePendingChangedEventHandler> _WritePendingChanged;
        private WeakMulticastDelegate<LiveDisconnectedModeChangedEventHandler> _LiveDisconnectedModeChanged;
        private WeakMulticastDelegate<EventHandler> _HasPendingChangesToWriteChanged;
        private WeakMulticastDelegate<InstrumentConnectionStatusChangedEventHandler> _InstrumentConnectionStatusChanged;
        private WeakMulticastDelegate<InstrumentTransitionWhileInFittingEventHandler> _InstrumentTransitionWhileInFittingEvent;
        private WeakMulticastDelegate<FeedbackCancelInitializationProgressEventHandler> _FeedbackCancelInitializationProgress;
        private WeakMulticastDelegate<ReceiverGainChangeProgressEventHandler> _ReceiverGainChangeProgress;
        private WeakMulticastDelegate<SetToShipSettingsProgressEventHandler> _SetToShipSettingsProgress;
        private WeakMulticastDelegate<HAFirmwareUpgradeProgressEventHandler> _FirmwareUpgradeProgress;
        private WeakMulticastDelegate<RealEarMeasurementProgressEventHandler> _RealEarMeasurementProgress;
        private WeakMulticastDelegate<EventHandler> _BeforeApplyReadTransaction;
        private WeakMulticastDelegate<EventHandler> _AfterApplyReadTransaction;
        private WeakMulticastDelegate<EventHandler> _BadRemoteProgrammerPassword;

        /// <summary>
        /// Set by Shutdown and never cleared. Both discovery start methods test it inside
        /// _discoveryLock and return early, so no new discovery begins once shutdown has started.
        /// </summary>
        private bool _shuttingDown;
        /// <summary>
        /// Guards FinishPendingTasks against re-entrant calls. It is cleared in that method's
        /// finally block, so an exception does not leave it set.
        /// </summary>
        private bool _IsCurrentlyFinishingPendingTasks;
        /// <summary>
        /// Replaced by a new instance on each BLE-family discovery start. A synchronous stop sets
        /// it to null. An asynchronous stop leaves it set, so CleanupAfterDeselection_Async can
        /// wait on it later. _discoveryStateMachine_Sharc follows the same rules for Sharc-family
        /// programmers.
        /// </summary>
        private BleDiscoveryStateMachine _discoveryStateMachine_Ble;
        private SharcDiscoveryStateContext _discoveryStateMachine_Sharc;
        /// <summary>
        /// Serializes the discovery start and stop methods. C# locks are re-entrant on the same
        /// thread, so StopWirelessDiscovery can be called from inside the start methods without
        /// deadlocking.
        /// </summary>
        private readonly object _discoveryLock = new object();
        private object _startDiscoveryLock = new object();
        private bool _agentHasBeenInitialized;

        /// <summary>
        /// Key of this manager in the static map. The empty string marks the manager that is not
        /// bound to a programmer, as tested by IsNullProgrammer.
        /// </summary>
        private readonly string _programmerHandle;

        /// <summary>
        /// Exposed as OkToEnterDemoMode. Every change made through SetOkToEnterDemoMode raises
        /// DemoModeChanged, even when the value does not change.
        /// </summary>
        private bool _okToEnterDemoMode = true;
        /// <summary>
        /// Holds a memory activation that ActivateMemoriesInCorrectOrder has deferred. The next
        /// activation that is not deferred runs it and then clears it.
        /// </summary>
        private Action _pendingRefreshCommand;
        /// <summary>
        /// Set when the noise-blocker side is activated first, so that the matching activation on
        /// the other side is not deferred. That next deferred-eligible activation consumes and
        /// clears the flag.
        /// </summary>
        private bool _doNotMarkNextRefreshAsPending;

        /// <summary>
        /// Used to track the memory the user was on before they entered CROS demo mode.
        /// Null if the user is not in CROS demo mode.
        /// </summary>
        private int? _memoryIndexAfterCrosDemoMode;
        /// <summary>
        /// Collects the sides that have reconnected after CROS demo mode.
        /// FinishCleanupAfterCrosDemoMode runs and resets it to null once the sides combine to
        /// Binaural, or once the other side is already back in the fitting with its read complete.
        /// </summary>
        private Side? _reconnectedSideAfterDemoMode;

        /// <summary>
        /// Created in the constructor with one entry per ear and never rebuilt in this class.
        /// Lookups for Left and Right always succeed, while Binaural, None and Undefined find
        /// nothing.
        /// </summary>
        private readonly Dictionary<Side, ConnectedInstrument> _connectedInstruments;
        /// <summary>
        /// Created lazily by GetAudiometerManager, and disposed and cleared by both cleanup methods
        /// and by Shutdown.
        /// </summary>
        private IAudiometerManager _AudiometerManager;
        /// <summary>
        /// Null until InitializeAgent succeeds for a non-empty handle. It is null again after
        /// cleanup or shutdown, and stays null when Sharc programmers are disallowed. Most members
        /// test it before use.
        /// </summary>
        private FittingCommunicationAgent _agent;
        #region NotMarshaled
        /// <summary>
        /// These four fields are assigned in Startup. The workflow model is built on the activity
        /// adapter, and the adapter wraps _commUI and the dispatcher.
        /// </summary>
        private ICommunicationsUI _commUI;
        private ICommunicationWorkFlowModel _commWorkflowModel;
        private ICommunicationActivityAdapter _commActivityAdapter;
        private IBeginInvoke _beginInvoke;
        #endregion

        /// <summary>
        /// Iteration order for the per-side loops: Left is processed before Right.
        /// </summary>
        private readonly Side[] _bothSides = new Side[] { Side.Left, Side.Right };
        /// <summary>
        /// Fixed head of the exception handler chain. It never decides anything, because
        /// HandleExceptionIfNeeded starts at its NextHandler. ChainExceptionHandlers hangs the real
        /// handlers behind it.
        /// </summary>
        private readonly ExceptionHandler _exceptionHandler = new NoopHandler();
        private bool _checksumOnRead;
        private bool _allowSharc;
        /// <summary>
        /// Copied into the workflow data for the programmer status workflow and the programmer
        /// recovery workflow.
        /// </summary>
        private byte _currentWirelessRFProfile;
        /// <summary>
        /// Non-null only while DisplayWarningMessages sits between showing a warning box and
        /// resetting this field. During that window, a later call updates the open box's text or
        /// closes it instead of opening a second box.
        /// </summary>
        private IMessageUI _messageBox;
        private FirmwareNotSupportedMessageBuilder _firmwareNotSupportedMessageBuilder;
        private WirelessAidCouldNotConnectMessageBuilder _wirelessAidCouldNotConnectMessageBuilder;
        private ApplicationUpgradeNeededMessageBuilder _applicationUpgradeNeededMessageBuilder;
        private AidInTestModeMessageBuilder _aidInTestModeMessageBuilder;
        private AidNoLongerConnectedMessageBuilder _aidNoLongerConnectedMessageBuilder;
        /// <summary>
        /// Aggregates the per-side message builders registered in Startup. Their registration order
        /// decides the order of paragraphs in the combined warning text.
        /// </summary>
        private WarningMessages _warningMessages;
        /// <summary>
        /// Created in the constructor with a back reference to this manager. It shows boxes through
        /// MessageUI, so it works only after Startup has set _commUI.
        /// </summary>
        private readonly ErrorMessageManager _errorMessageManager;
        /// <summary>
        /// Maps a memory index to the content block that must have been read before ActivateMemory
        /// allows that memory. Index 0 needs Memory1Parameters, index 3 needs Memory4Parameters and
        /// index 4 needs AutoStreamingMemoryBank. Indexes outside 0 to 4 are not checked.
        /// </summary>
        private readonly InstrumentContentTypes[] _expectedBlocksRead = new[] { InstrumentContentTypes.Memory1Parameters,
                                                                                InstrumentContentTypes.Memory2Parameters,
                                                                                InstrumentContentTypes.Memory3Parameters,
                                                                                InstrumentContentTypes.Memory4Parameters,
                                                                                InstrumentContentTypes.AutoStreamingMemoryBank };

        /// <summary>
        /// Default used until Startup stores the caller's choice. InitializeAgent passes it to each
        /// new agent.
        /// </summary>
        private FirmwareDefinitionType _firmwareDefinitionType = FirmwareDefinitionType.FirmwareDefinition;

        private readonly IBasicLog _log = BasicLogManager.GetLogger(typeof(CommunicationsMgr));
        #endregion
        #endregion

        #region Constructors

        /// <summary>
        /// Creates a new instance of the Communications Manager
        /// </summary>
        /// <param name="programmerHandle">The programmer handle to bind this communications manager to. Null value means do not bind with a programmer.</param>
        public CommunicationsMgr(string programmerHandle)
        {
            // Both sides are created up front, which is why GetInstrument never returns null for
            // Left or Right and why callers can dereference those results directly.
            _connectedInstruments = new Dictionary<Side, ConnectedInstrument>
            {
                {Side.Right, new ConnectedInstrument(Side.Right, this) },
                {Side.Left, new ConnectedInstrument(Side.Left, this) }
            };

            _errorMessageManager = new ErrorMessageManager(this);

            _programmerHandle = programmerHandle;
            // Registers this manager under its handle. Dictionary.Add throws ArgumentException if
            // a manager for the same handle is already registered. The old manager must be removed
            // first, for example by CleanupAfterDeselection with removeFromMap true.
            _handleToManagerMap.Add(_programmerHandle, this);
        }

        #endregion

        #region Static Properties

        /// <summary>
        /// True only for the empty handle. Such a manager gets no agent from InitializeAgent and no
        /// system-failure subscription from Startup.
        /// </summary>
        public bool IsNullProgrammer()
        {
            return _programmerHandle == string.Empty;
        }

        /// <summary>
        /// Returns the dictionary's live value collection, not a copy. It reflects managers that
        /// are added or removed after the call.
        /// </summary>
        public static IEnumerable<CommunicationsMgr> AllInstances
        {
            get { return _handleToManagerMap.Values; }
        }

        /// <summary>
        /// Returns the instance of the Communications Manager bound with the passed Programmer Handle.
        /// 
        /// Keep in mind that when you call this method multiple times with the same handle you will be returned the same
        /// instance of this class.
        /// </summary>
        /// <param name="handle">The Programmer Handle the returned instance is bound to. A null value is treated as the empty handle.</param>
        /// <returns>An instance of the Communications Manager or null if an instance doesn't exist for passed handle</returns>
        public static CommunicationsMgr FromProgrammerHandle(string handle)
        {
            // Null is folded into the empty handle, which is the key of the unbound manager.
            if (handle is null)
            {
                handle = string.Empty;
            }

            // An unknown handle gives null rather than throwing, and SetCurrentProgrammer passes
            // that null on as the current instance.
            if (_handleToManagerMap.ContainsKey(handle))
            {
                return _handleToManagerMap[handle];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Stores names lowercased and skips duplicates. Adding the same name in different casings
        /// therefore keeps a single entry.
        /// </summary>
        public static void AddBlackListedProgrammerAssembly(string assemblyName)
        {
            assemblyName = assemblyName.ToLowerInvariant();
            if (!BlackListedProgrammerAssemblies.Contains(assemblyName))
                BlackListedProgrammerAssemblies.Add(assemblyName);
        }

        /// <summary>
        /// Lowercases the name before searching, so removal matches regardless of the caller's
        /// casing. A name that is not in the list is ignored.
        /// </summary>
        public static void RemoveBlackListedProgrammerAssembly(string assemblyName)
        {
            if (BlackListedProgrammerAssemblies is object)
            {
                assemblyName = assemblyName.ToLowerInvariant();
                int index = BlackListedProgrammerAssemblies.IndexOf(assemblyName);
                if (index >= 0)
                    BlackListedProgrammerAssemblies.RemoveAt(index);
            }
        }

        public static ICommunicationsMgr CurrentManagerInstance
        {
            get { return _currentManagerInstance; }
        }

        /// <summary>
        /// Looks up the manager for the handle. If it differs by reference from the current one, it
        /// swaps it in and raises ProgrammerChanged with a null sender. Selecting the current
        /// manager again raises nothing.
        /// </summary>
        public static void SetCurrentProgrammer(string programmerHandle)
        {
            var newInstance = FromProgrammerHandle(programmerHandle);

            if ((_currentManagerInstance != newInstance))
            {
                _currentManagerInstance = newInstance;

                if (ProgrammerChanged != null)
                    ProgrammerChanged(null, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Static event, so subscribers stay referenced for the life of the process unless they
        /// unsubscribe.
        /// </summary>
        public static event EventHandler ProgrammerChanged;

        /// <summary>
        /// True when any registered manager has a live fitting on either side.
        /// IsLiveFittingActiveForEitherSide does the per-manager test.
        /// </summary>
        public static bool IsLiveFittingActiveForEitherSideOnAnyManager()
        {
            return AllInstances.Any((commMgr) =>
                    commMgr.IsLiveFittingActiveForEitherSide());
        }
        #endregion

        #region Properties

        /// <summary>
        /// Same object as the internal CommunicationAgent property, typed as the base agent. It is
        /// null whenever _agent is.
        /// </summary>
        public CommunicationAgent Agent
        {
            get { return _agent; }
        }

        public bool AutoProgram
        {
            get
            {
                return true;
            }
            set
            {
            }
        }

        internal ICommunicationsUI CommunicationsUI
        {
            get
            {
                return _commUI;
            }
        }

        internal CommunicationAgent CommunicationAgent
        {
            get
            {
                return _agent;
            }
        }

        internal ICommunicationActivityAdapter CommActivityAdapter
        {
            get
            {
                return _commActivityAdapter;
            }
        }

        /// <summary>
        /// Case-insensitive substring test on the agent's programmer handle. An empty handle gives
        /// false. The getter reads _agent directly, so it requires an initialized agent.
        /// </summary>
        public bool IsHIPROProgrammerConnected
        {
            get
            {
                if (string.IsNullOrEmpty(_agent.ProgrammerHandle))
                    return false;

                return _agent.ProgrammerHandle.ToUpper(CultureInfo.InvariantCulture).Contains("HIPRO");
            }
        }

        /// <summary>
        /// Data for the fitting workflow in progress. StartNewFitting sets it on the UI thread and
        /// TerminateFitting clears it. HandleExceptionIfNeeded reads its fitting type to decide
        /// whether unclaimed errors only force live disconnected mode.
        /// </summary>
        private CommunicationWorkflowModelData CommWorkflowModelData { get; set; }

        /// <summary>
        /// Reaches through _commUI, so message boxes can be built only after Startup.
        /// </summary>
        internal IMessageUIProvider MessageUI
        {
            get { return _commUI.MessageProvider; }
        }
        #endregion


        #region Methods

        /// <summary>
        /// Live currently connected instrument. May differ from InSession.
        /// </summary>
        /// <param name="side"></param>
        /// <returns></returns>
        public IAudiologyInstrument GetAudiologyInstrumentConnected(Side side)
        {
            IAudiologyInstrument instrument = null;
            ConnectedInstrument connectedInstrument = GetInstrument(side);
            if (connectedInstrument != null)
            {
                // Instrument is the device currently on the wire. GetAudiologyInstrumentInSession
                // returns HostInstrument, the one held by the session.
                // IsInstrumentCurrentlyLiveOnWire compares the two by hybrid id.
                instrument = connectedInstrument.Instrument;
            }
            return instrument;
        }

        public IAudiologyInstrument GetAudiologyInstrumentInSession(Side side)
        {
            IAudiologyInstrument instrument = null;
            ConnectedInstrument connectedInstrument = GetInstrument(side);
            if (connectedInstrument != null)
            {
                instrument = connectedInstrument.HostInstrument;
            }
            return instrument;
        }
        /// <summary>
        /// Fire off subjective space write to Connected Live Instrument if not in disconnected  mode.
        /// </summary>
        private void InitiateSubjectiveSpaceTimeConstantWrite()
        {
            // Writes global parameters and the active memory to every side in a live connected
            // fitting, whichever side triggered the call. Unlike DoSubjectiveSpaceWrite, it does
            // not exclude sides in live disconnected mode.
            foreach (Side side in _bothSides)
            {
                ConnectedInstrument instrument = this.GetInstrument(side);

                if (IsInLiveConnectedFitting(side, instrument))
                {
                    instrument.CaptureAndWriteTransaction(InstrumentWriteOptions.NonVolatile, InstrumentContentTypes.GlobalParameters | InstrumentContentTypes.ActiveMemory, false);
                }
            }
        }


        /// <summary>
        /// Fire off subjective space write to connected Live instrument if not in disconnected mode.
        /// Write to EEPROM or RAM depending on method parameter.
        /// </summary>
        public void InitiateSubjectiveSpaceProgramForActiveSides(bool writeToEEPROM)
        {
            DoSubjectiveSpaceWrite(writeToEEPROM, InstrumentContentTypes.SubjectiveSpaceData);
        }

        /// <summary>
        /// Shared by the subjective space and tinnitus program methods. Each side that is in a live
        /// connected fitting and not in live disconnected mode gets one captured write transaction.
        /// </summary>
        private void DoSubjectiveSpaceWrite(bool writeToEEPROM, InstrumentContentTypes instrumentContentTypes)
        {
            foreach (Side side in _bothSides)
            {
                ConnectedInstrument instrument = GetInstrument(side);
                if (IsInLiveConnectedFitting(side, instrument) && instrument.InLiveDisconnectedMode == false)
                {
                    InstrumentWriteOptions writeOptions = InstrumentWriteOptions.Volatile;

                    // With writeToEEPROM false, the options become Volatile combined with
                    // NonVolatile, and only the given content types are written. With true, the
                    // options are replaced by NonVolatile alone and the overload without a content
                    // filter is used.
                    if (writeToEEPROM == false)
                    {
                        writeOptions |= InstrumentWriteOptions.NonVolatile;
                        instrument.CaptureAndWriteTransaction(writeOptions, instrumentContentTypes, true);
                    }
                    else
                    {
                        writeOptions = InstrumentWriteOptions.NonVolatile;
                        instrument.CaptureAndWriteTransaction(writeOptions, true);
                    }
                }
            }
        }

        /// <summary>
        /// Fire off tinnitus subjective space write to connected Live instrument if not in disconnected mode.
        /// Write to EEPROM or RAM depending on method parameter.
        /// </summary>
        /// <param name="writeToEEPROM">Flag indicating where to save new aid settings. This may not have any effect on some instruments.</param>
        public void InitiateSubjectiveSpaceTinnitusProgramForActiveSides(bool writeToEEPROM)
        {
            // Same gating and write options as the subjective space program, but it writes
            // tinnitus sound point data.
            DoSubjectiveSpaceWrite(writeToEEPROM, InstrumentContentTypes.TinnitusSoundPointData);
        }

        /// <summary>
        /// Returns true if the passed Side is currently the one on the wire and in the fitting.
        /// </summary>
        /// <param name="side">The side asking if it is the current instrument in the fitting and on the wire.</param>
        /// <returns>True or false based on whether the passed side is the one in the fitting and on the wire.</returns>
        public bool IsSideInLiveFitting(Side side)
        {
            // Reads IsInLiveFitting. That flag differs from
            // IsCurrentlyConnectedInstrumentInFitting, which the private IsInLiveConnectedFitting
            // helper uses.
            return GetInstrument(side).IsInLiveFitting;
        }

        /// <summary>
        /// Returns a ConnectedInstrument object containing information about the instrument
        /// that is currently connected on the passed ear. This object should not be held for
        /// very long, whenever the connected instrument changes a new instance will be
        /// placed in the dictionary
        /// 
        /// This searches for a match on the ear side
        /// </summary>
        /// <param name="side">The ear side to get information about</param>
        /// <returns>The connected instrument on that ear</returns>
        public ConnectedInstrument GetInstrument(Side side)
        {
            ConnectedInstrument instrument;
            // TryGetValue leaves the result null for sides without an entry, so Binaural, None and
            // Undefined return null instead of throwing.
            _connectedInstruments.TryGetValue(side, out instrument);
            return instrument;
        }

        /// <summary>
        /// Edge method call for getting type and version
        /// </summary>
        /// <param name="side">The side to get version information for</param>
        /// <returns>The Version information</returns>
        internal Version GetFirmwareVersionInfo(Side side)
        {
            ConnectedInstrument instrument = this.GetInstrument(side);
            // When there is no instrument for the side, such as for Binaural, an empty Version
            // (0.0) is returned.
            Version version = new Version();
            if (instrument != null)
            {
                version = instrument.GetFirmwareVersionInfo();
            }
            return version;
        }

        /// <summary>
        /// Notifies listeners whether a write is currently in progress on either instrument.
        /// </summary>
        internal void HandleWriteInProgressChangedEvent()
        {
            // Raises WritePendingChanged with the combined flag, which is true when either side
            // reports WriteInProgress.
            if (_WritePendingChanged is object)
            {
                var writeInProgress = IsWriteInProgress();
                _WritePendingChanged.Invoke(writeInProgress);
            }
        }

        /// <summary>
        /// Relays the change first and then, for CROS fittings only, updates the disconnected-mode
        /// dialog.
        /// </summary>
        internal void HandleLiveDisconnectedModeChangedEvent(Side side, bool inLiveDisconnectedMode)
        {
            if (_LiveDisconnectedModeChanged != null)
            {
                _LiveDisconnectedModeChanged.Invoke(side, inLiveDisconnectedMode);
            }

            // CROS fittings that are not NFMI CROS get their disconnected-mode dialog updated on
            // the UI thread. The update is skipped while the start fitting workflow is running.
            if (IsCrosFitting() && !IsNFMICROSFitting())
            {
                BeginInvoke.BeginInvoke(() =>
                {
                    if (!_commWorkflowModel.IsStartFittingInProgress())
                    {
                        // The dialog receives the combined side currently in live disconnected
                        // mode, which is evaluated when the posted action runs, not when it is
                        // queued.
                        _commUI.SetCrosDisconnectedMode(GetLiveDisconnectedModeSide());
                    }
                });
            }
        }

        /// <summary>
        /// Posts a check to the UI thread that closes the CROS disconnected dialog by passing
        /// Side.None. It does so only if neither side is still in live disconnected mode when the
        /// posted action runs.
        /// </summary>
        internal void AttemptCloseCrosDisconnectedModeDialog()
        {
            if (IsCrosFitting() && !IsNFMICROSFitting())
            {
                BeginInvoke.BeginInvoke(() =>
                {
                    bool isDisconnectedMode = this.IsInLiveDisconnectedMode(Side.Left) || this.IsInLiveDisconnectedMode(Side.Right);
                    if (!isDisconnectedMode)
                    {
                        _commUI.SetCrosDisconnectedMode(Side.None);  //dialog is shown in DisconnectedSide::None mode always when 'exiting' the flow.
                    }
                });
            }
        }

        /// <summary>
        /// Relays the instrument's before- and after-read-transaction notifications to this
        /// manager's subscribers unchanged, keeping the original sender.
        /// </summary>
        internal void HandleBeforeApplyReadTransactionEvent(object sender, EventArgs e)
        {
            if (_BeforeApplyReadTransaction != null)
            {
                _BeforeApplyReadTransaction.Invoke(sender, e);
            }
        }

        internal void HandleAfterApplyReadTransactionEvent(object sender, EventArgs e)
        {
            if (_AfterApplyReadTransaction != null)
            {
                _AfterApplyReadTransaction.Invoke(sender, e);
            }
        }

        /// <summary>
        /// Relays the pending-changes notification with the original sender and arguments.
        /// </summary>
        internal void HandleHasPendingChangesToWriteChanged(object sender, EventArgs args)
        {
            if (_HasPendingChangesToWriteChanged != null)
            {
                _HasPendingChangesToWriteChanged.Invoke(sender, args);
            }
        }

        /// <summary>
        /// Reposts itself through BeginInvoke when called off the UI thread, then raises
        /// InitialReadCompleteChanged. Exceptions thrown by subscribers are logged as warnings and
        /// swallowed, so they do not reach the code that reported the read.
        /// </summary>
        internal void HandleInitialReadCompleteChanged(Side side)
        {
            IBeginInvoke beginInvoke = BeginInvoke;
            if (beginInvoke.InvokeRequired)
            {
                beginInvoke.BeginInvoke(new Action<Side>(HandleInitialReadCompleteChanged), side);
                return;
            }
            try
            {
                if (InitialReadCompleteChanged != null)
                {
                    InitialReadCompleteChanged(side);
                }
            }
            catch (Exception e)
            {
                this._log.Warn(string.Format(CultureInfo.InvariantCulture, "Communications - Exception for {0} side: {1} - {2}",
                                        side, e.Message, "Ignored as a part of updating read memory blocks"), e);
            }
        }

        /// <summary>
        /// Uses the same marshaling as HandleInitialReadCompleteChanged, but does not catch
        /// subscriber exceptions.
        /// </summary>
        internal void HandleReadCompleteChanged(Side side)
        {
            IBeginInvoke beginInvoke = BeginInvoke;
            if (beginInvoke.InvokeRequired)
            {
                beginInvoke.BeginInvoke(new Action<Side>(HandleReadCompleteChanged), side);
            }
            else
            {
                if (ReadCompleteChanged != null)
                {
                    ReadCompleteChanged(side);
                }
            }
        }

        /// <summary>
        /// Null until Startup runs, so every method that marshals through it requires Startup
        /// first.
        /// </summary>
        internal IBeginInvoke BeginInvoke
        {
            get
            {
                return _beginInvoke;
            }
        }

        internal void SetInstrumentProgrammingStatus(InstrumentProgrammingStatus status)
        {
            // No-op because we ignore programming status here. We always program automatically
        }

        /// <summary>
        /// Wraps the side and transition state in event args and passes them to the weak multicast
        /// delegate's Invoke member.
        /// </summary>
        internal void InstrumentTransitionWhileInFitting(Side side, InstrumentTransitionState transitionState)
        {
            InstrumentTransitionStateEventArgs e = new InstrumentTransitionStateEventArgs(side, transitionState);

            if (_InstrumentTransitionWhileInFittingEvent is object)
            {
                _InstrumentTransitionWhileInFittingEvent.Invoke.Invoke(e);
            }
        }


        /// <summary>
        /// Provides the background write of data that has been cached in the ConnectedInstrument that has not
        /// yet been written to the instrument.
        /// </summary>
        /// <param name="side">instrument side to flush write pending caches.</param>
        /// <returns>AysncResult sate not null if callee should wait for async completion.  IsCompleted false implies call was initiated.  True implies async call process finished already.</returns>
        public IAsyncResult FlushPendingWriteTransactionAsync(Zenrovio.Hia.Audiology.Side side)
        {
            // Same as the two-argument overload with the live-fitting check kept.
            return FlushPendingWriteTransactionAsync(side, false);
        }

        /// <summary>
        /// Provides the background write of data that has been cached in the ConnectedInstrument that has not
        /// yet been written to the instrument.
        /// </summary>
        /// <param name="side">instrument side to flush write pending caches.</param>
        /// <param name="ignoreIsInLiveConnectedFitting">When true, don't check to ensure instrument side is in live connected fitting.</param>
        /// <returns>AysncResult sate not null if callee should wait for async completion.  IsCompleted false implies call was initiated.  True implies async call process finished already.</returns>
        public IAsyncResult FlushPendingWriteTransactionAsync(Zenrovio.Hia.Audiology.Side side, bool ignoreIsInLiveConnectedFitting)
        {
            ConnectedInstrument instrument = GetInstrument(side);
            // Returns null when the side is not in a live connected fitting and the check is not
            // skipped. FinishPendingTasks skips the check so that every side is asked to flush,
            // including sides that have left the fitting.
            if (ignoreIsInLiveConnectedFitting == true || IsInLiveConnectedFitting(side, instrument) == true)
            {
                return instrument.FlushPendingWriteTransactionAsync();
            }
            return null;
        }

        /// <summary>
        /// Returns a translated tooltip text for programmer handle.
        /// </summary>
        /// <returns>Translation of programmer tooltip text in the localized language. Returns string.Empty if unable to find programmer.</returns>
        internal string GetProgrammerToolTipText(string programmerHandle, bool useInvariantName = false)
        {
            // Parses the handle into display information. A handle that cannot be parsed yields an
            // empty string.
            var programmerinfo = ProgrammerHandleParser.ParseHandle(programmerHandle, useInvariantName);
            if (programmerinfo == null)
                return string.Empty;

            return programmerinfo.ToolTip;
        }

        /// <summary>
        /// Throws InvalidOperationException when no agent exists. The memory activation paths catch
        /// it, and HandleActivateMemoryError then drops it because it is not a communications
        /// exception.
        /// </summary>
        public FeatureCommandAgent GetFeatureCommandAgent(Side side)
        {
            if (_agent == null)
            {
                throw new System.InvalidOperationException("Programmer must be set to use feature commands");
            }
            return _agent.GetFeatureCommandAgent(side);
        }

        /// <summary>
        /// Creates the manager once and returns the same instance afterwards. isCloudFitting
        /// therefore matters only on the first call after each cleanup, and the non-cloud manager
        /// is bound to whatever agent exists at that moment.
        /// </summary>
        public IAudiometerManager GetAudiometerManager(bool isCloudFitting)
        {
            if (_AudiometerManager == null)
            {
                if (isCloudFitting)
                {
                    _AudiometerManager = new CloudAudiometerManager(this);
                }
                else
                {
                    _AudiometerManager = new AudiometerManager(_agent, this);
                }
            }
            return _AudiometerManager;
        }

        /// <summary>
        /// Returns a displayable name for the current programmer.
        /// </summary>
		/// <returns>A string that represents the currently selected programmer field displayed on our form. This is translated to the currently selected language.</returns>
        public string GetCurrentDisplayableProgrammerName(bool useInvariantName = false)
        {
            // Reads the programmer status from the UI first. The checks that follow run in order:
            // suppressed Sharc programmer, then a not-connected but parseable handle, then the
            // tooltip text, then a not-found fallback.
            var tempString = _commUI.GetCurrentProgrammerStatus(this);

            if (IsProgrammerSuppressedSharc)
            {
                return UITranslator.GetString(InspireStrings.Err_ProgrammerNotFoundFormat_Connect);
            }

            ProgrammerHandleInfo programmerInfo = ProgrammerHandleParser.ParseHandle(this.ProgrammerHandle); //want useInvariantName=false so translations kick in
            // Example: a NotConnected status with a parseable handle formats the display name into
            // the not-connected pattern. If parsing fails, the tooltip lookup below fails as well
            // and the not-found text is returned.
            if(tempString == InspireProgrammerStatus.NotConnected)
            {
                if(programmerInfo != null)
                    return string.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStrings.Err_ProgrammerFormat), programmerInfo.DisplayName);
            }

            string result = GetProgrammerToolTipText(this.ProgrammerHandle, useInvariantName);
            if (string.IsNullOrEmpty(result))
            {
                return UITranslator.GetString(InspireStrings.Err_ProgrammerNotFound);
            }

            return result;
        }

        public void RedisplayReadErrors(Side side)
        {
            this.GetInstrument(side).DisplayReadErrors();
        }

        public static string[] GetAvailableProgrammers()
        {
            // Passes a copy of the blacklist so detection skips those assemblies.
            var badAssemblies = BlackListedProgrammerAssemblies is object ? BlackListedProgrammerAssemblies.ToArray() : null;
            return CommunicationAgent.DetectAllProgrammers(CommunicationsLibrary.Hia, badAssemblies);
        }

        /// <summary>
        /// Delegates to the agent without a null test, so it needs an initialized agent.
        /// </summary>
        public IProgrammingService GetProgrammingService()
        {
            return _agent.GetCurrentProgrammingService();
        }

        #region Discovery Methods
        /// <summary>
        /// Detect and identify all connected instruments.
        /// </summary>
        /// <param name="isDiscoveryPassive"></param>
        /// <param name="isOnGetStarted"></param>
        public void StartWirelessDiscovery(bool isDiscoveryPassive, bool isOnGetStarted)
        {
            lock (_discoveryLock)
            {
                if (_shuttingDown)
                {
                    return;
                }
                // The programmer type chooses which discovery machine runs. BLE-family types use
                // BleDiscoveryStateMachine, the USB wireless and Sharc2 types use
                // SharcDiscoveryStateContext, and any other type starts nothing.
                var programmerype = ProgrammerHandleParser.ParseHandle(this.ProgrammerHandle).ProgrammerType;
                switch (programmerype)
                {
                    case ProgrammerType.BLEProgrammer:
                    case ProgrammerType.NordicBLEDongle:
                    case ProgrammerType.NoahlinkWireless:
                    case ProgrammerType.NoahlinkWireless2:
                    case ProgrammerType.ZenvaTec:
                        // A running call-for-all-aids discovery is stopped synchronously and
                        // replaced. A running discovery of any other method is left alone, and
                        // this call returns without starting anything.
                        if (_discoveryStateMachine_Ble is object && _discoveryStateMachine_Ble.IsExecuting())
                        {
                            if (_discoveryStateMachine_Ble.WirelessDiscoveryMethod == WirelessDiscoveryMethod.CallForAllAids)
                            {
                                StopWirelessDiscovery(async: false);
                            }
                            else
                                return;
                        }

                        // Without an agent no machine is created. A request made before
                        // InitializeAgent or after cleanup is therefore dropped with no
                        // notification.
                        if (_agent is object)
                        {
                            // The machine reports through UpdateDetectedDevices and
                            // UpdateDiscoveryComplete, which forward to the communications UI
                            // together with this manager.
                            _discoveryStateMachine_Ble = new BleDiscoveryStateMachine(_agent, _beginInvoke, UpdateDetectedDevices, UpdateDiscoveryComplete);
                            _discoveryStateMachine_Ble.Start(targetedInstrumentAddresses: null, isDiscoveryPassive, isOnGetStarted);
                        }
                        break;
                    case ProgrammerType.USBWirelessProgrammer:
                    case ProgrammerType.Sharc2Programmer:
                        if (_discoveryStateMachine_Sharc is object && _discoveryStateMachine_Sharc.IsExecuting())
                        {
                            if (_discoveryStateMachine_Sharc.WirelessDiscoveryMethod == WirelessDiscoveryMethod.CallForAllAids)
                            {
                                StopWirelessDiscovery(async: false);
                            }
                            else
                                return;
                        }

                        if (_agent is object)
                        {
                            var commAgentAdapter = new CommWorkFlow.CommunicationAgentAdapter(_agent, this)
                            {
                                IsDiscoveryPassive = isDiscoveryPassive
                            };

                            // Use _agent to set Discovery method (cannot use commWorkflowModel due to delayed initialization of it)
                            WirelessDiscoveryMethod wirelessDiscoveryMethod = commAgentAdapter.GetWirelessDiscoveryMethod(isDiscoveryPassive, isOnGetStarted);

                            // The Sharc machine receives the discovery method chosen by the
                            // adapter plus the adapter itself, so passive and get-started requests
                            // can differ in method.
                            _discoveryStateMachine_Sharc = new SharcDiscoveryStateContext(wirelessDiscoveryMethod, commAgentAdapter,
                                                                    _agent, this, _beginInvoke,
                                                                    UpdateDetectedDevices, UpdateDiscoveryComplete);
                            _discoveryStateMachine_Sharc.Start(targetedInstrumentAddresses: null, isDiscoveryPassive, isOnGetStarted);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Detect and identify specific instruments by their addresses.
        /// </summary>
        /// <param name="rightTargetedAddress"></param>
        /// <param name="leftTargetedAddress"></param>
        public void StartTargetedWirelessDiscovery(string rightTargetedAddress, string leftTargetedAddress)
        {
            lock (_discoveryLock)
            {
                if (_shuttingDown)
                {
                    return;
                }
                var programmerype = ProgrammerHandleParser.ParseHandle(this.ProgrammerHandle).ProgrammerType;
                switch (programmerype)
                {
                    case ProgrammerType.BLEProgrammer:
                    case ProgrammerType.NordicBLEDongle:
                    case ProgrammerType.NoahlinkWireless:
                    case ProgrammerType.NoahlinkWireless2:
                    case ProgrammerType.ZenvaTec:
                        // Unlike StartWirelessDiscovery, any running discovery is stopped before a
                        // targeted one starts, whatever its method.
                        if (_discoveryStateMachine_Ble is object && _discoveryStateMachine_Ble.IsExecuting())
                        {
                            StopWirelessDiscovery(false);
                        }

                        if (_agent is object)
                        {
                            _discoveryStateMachine_Ble = new BleDiscoveryStateMachine(_agent, _beginInvoke, UpdateDetectedDevices, UpdateDiscoveryComplete);
                            // The pair is built as left then right, although the parameters arrive
                            // as right then left.
                            _discoveryStateMachine_Ble.Start(new GenericPair<string>(leftTargetedAddress, rightTargetedAddress), false, false);
                        }
                        break;
                    case ProgrammerType.USBWirelessProgrammer:
                    case ProgrammerType.Sharc2Programmer:
                        if (_discoveryStateMachine_Sharc is object && _discoveryStateMachine_Sharc.IsExecuting())
                        {
                            StopWirelessDiscovery(false);
                        }

                        if (_agent is object)
                        {
                            var commAgentAdapter = new CommWorkFlow.CommunicationAgentAdapter(_agent, this)
                            {
                                IsDiscoveryPassive = false
                            };
                            // Targeted Sharc discovery always uses CallForAllAids and is never
                            // passive.
                            _discoveryStateMachine_Sharc = new SharcDiscoveryStateContext(WirelessDiscoveryMethod.CallForAllAids, commAgentAdapter,
                                                                    _agent, this, _beginInvoke,
                                                                    UpdateDetectedDevices, UpdateDiscoveryComplete);
                            _discoveryStateMachine_Sharc.Start(new GenericPair<string>(leftTargetedAddress, rightTargetedAddress),false,false);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Stop all ongoing wireless discovery.
        /// </summary>
        public void StopWirelessDiscovery(bool async = false)
        {
            lock (_discoveryLock)
            {
                // Nothing is stopped until both the workflow model from Startup and the agent
                // exist.
                if (!(_commWorkflowModel is null) && _agent is object)
                {
                    // The current programmer type decides which machine is stopped, not which
                    // machine field happens to be set.
                    if (ProgrammerHandleParser.ParseHandle(this.ProgrammerHandle).ProgrammerType.IsBLEProgrammer())
                    {
                        // The IsShuttingDown test makes repeated stop calls harmless while a
                        // shutdown is already under way.
                        if (_discoveryStateMachine_Ble is object && !_discoveryStateMachine_Ble.IsShuttingDown)
                        {
                            _discoveryStateMachine_Ble.Shutdown();
                            // A synchronous stop waits for the machine to finish and then drops
                            // it. An asynchronous stop keeps the reference so a later
                            // WaitForFinished can use it.
                            if (async == false)
                            {
                                _discoveryStateMachine_Ble.WaitForFinished();
                                _discoveryStateMachine_Ble = null;
                            }
                        }
                    }
                    else if (_discoveryStateMachine_Sharc is object && !_discoveryStateMachine_Sharc.IsShuttingDown)
                    {
                        _discoveryStateMachine_Sharc.Shutdown();
                        if (async == false)
                        {
                            _discoveryStateMachine_Sharc.WaitForFinished();
                            _discoveryStateMachine_Sharc = null;
                        }
                    }
                }
            }
        }



        /// <summary>
        /// Called by the worker side of discovery when the discovery has finished.
        /// Informs the UI that the discovery is over and whether it was interrupted.
        /// </summary>
        /// <param name="discoveryMethod">The discovery method that was used</param>
        /// <param name="discoveryWasInterrupted">Bool flag indicating if the discovery was terminated on command or observed a cancel request.</param>
        public void UpdateDiscoveryComplete(WirelessDiscoveryMethod discoveryMethod, bool discoveryWasInterrupted, bool isTargetedDiscovery, string rightTargetedAddress, string leftTargetedAddress)
        {
            // Targeted discovery has its own completion notification and skips the per-method
            // dispatch below.
            if (isTargetedDiscovery)
            {
                _commUI.UpdateTargetedDiscoveryComplete(rightTargetedAddress, leftTargetedAddress, this);
                return;
            }

            switch (discoveryMethod)
            {
                case WirelessDiscoveryMethod.Off:
                    _commUI.UpdateDiscoveryOff(discoveryWasInterrupted, this);
                    break;
                case WirelessDiscoveryMethod.ManualDiscovery:
                    _commUI.UpdateManualDiscoveryComplete(discoveryWasInterrupted, this);
                    break;
                case WirelessDiscoveryMethod.CallForAllAids:
                    _commUI.UpdateCallForAllAidsDiscoveryComplete(discoveryWasInterrupted, this);
                    break;
                // Discovery methods other than the three listed produce no UI update.
                default:
                    break;
            }
        }

        private void UpdateDetectedDevices(List<WirelessAidDiscoveryInfo> discoveryResults)
        {
            _commUI.UpdateDetectedDevices(discoveryResults, this);
        }
        #endregion

        /// <summary>
        /// Builds a fresh adapter on each call from the current agent.
        /// </summary>
        public Side GetMustUpgradeSide(Side side)
        {
            CommunicationAgentAdapter commAgentAdapter = new CommunicationAgentAdapter(_agent, this);
            return commAgentAdapter.GetMustUpgradeSide(side);
        }

        /// <summary>
        /// Read an instrument over wireless.
        /// </summary>
        /// <param name="nodeAddress"></param>
        /// <param name="side"></param>
        /// <param name="mustConnectUnsecured"></param>
        /// <param name="isPublicAddress"></param>
        public void ReadWirelessInstrument(string nodeAddress, Side side, bool mustConnectUnsecured, bool isPublicAddress)
        {
            // Ignored until both Startup and InitializeAgent have run.
            if (_commWorkflowModel is object && _agent is object)
            {
                ConnectedInstrument instrument = this.GetInstrument(side);
                instrument.ReadWirelessInstrument(_commWorkflowModel, nodeAddress, mustConnectUnsecured, isPublicAddress);
            }
        }

        /// <summary>
        /// Stop connection status polling for all sides.
        /// </summary>
        public void StopInstrumentConnectionStatus()
        {
            // Stops polling for each single side given by the binaural iterator.
            foreach (Side side in SideHelper.BinauralSingleSideIterator)
            {
                this.StopInstrumentConnectionStatus(side);
            }
        }

        /// <summary>
        /// Stop connection status polling if it is currently active.
        /// </summary>
        public void StopInstrumentConnectionStatus(Side side)
        {
            // Does nothing before Startup and InitializeAgent.
            if (!(_commWorkflowModel is null) && _agent is object)
            {
                _commWorkflowModel.StopInstrumentConnectionStatusWorkflow(side);
            }
        }
        /// <summary>
        /// Waits for a signal from the workerside of connection poll status workflow that it has finished its final execution. TO be used when it is safe to do so.
        /// </summary>
        public void WaitForInstrumentConnectionStatusWorkflowFinished(Side side)
        {
            // Blocks until the side's connection-status workflow signals that it has finished.
            // Does nothing before Startup and InitializeAgent.
            if (!(_commWorkflowModel is null) && _agent is object)
            {
                _commWorkflowModel.WaitForInstrumentConnectionStatusWorkflowFinished(side);
            }
        }

        public IAsyncResult StartResetWirelessAidSide(WirelessAidDiscoveryInfo discovery, Side side, object state)
        {
            // Begins the agent's reset of the aid side with a fixed four-second TimeSpan argument.
            // Completion arrives in ResetAidSideCompleteCallback, which moves the work to the UI
            // thread.
            IAsyncResult ar = _agent.BeginResetAidSide(null, state, discovery, side, TimeSpan.FromSeconds(4), ResetAidSideCompleteCallback);
            return ar;
        }

        private void ResetAidSideCompleteCallback(IAsyncResult result)
        {
            IBeginInvoke beginInvoke = BeginInvoke;
            // Reposts itself when off the UI thread, so EndResetWirelessAidSide always runs on the
            // dispatcher thread when reached through this callback.
            if(beginInvoke.InvokeRequired)
            {
                beginInvoke.BeginInvoke(new Action<IAsyncResult>(ResetAidSideCompleteCallback), result);
                return;
            }
            else
                EndResetWirelessAidSide(result);
        }
        public void EndResetWirelessAidSide(IAsyncResult ar)
        {
			bool success = false;
			try
			{
				_agent.EndResetAidSide(ar);
				success = true;
			}
			catch (Exception e)
			{
                _log.Info(e.ToString());
				// Failures are reported against the right side with a
				// ResetAidSideFailureException. NoInstrumentErrorHandler shows it unless an
				// earlier handler claims it: IgnoreErrorHandler does when the right side is in
				// live disconnected mode, and AidDisconnectedHandler does when it is in a live
				// fitting.
				HandleExceptionIfNeeded(Side.Right, UITranslator.GetString(InspireStrings.Err_Cannot_Reach_Both_Aids_After_Reset), new ResetAidSideFailureException());
			}

			if (WirelessResetAidSideComplete != null)
			{
				// Fires whether or not the reset succeeded. The state is cast to string here.
				WirelessResetAidSideComplete((string)ar.AsyncState, success);
			}
        }

        /// <summary>
        /// Delegates directly to the agent, so it needs one.
        /// </summary>
        public void PowerOffWirelessAid(WirelessAidDiscoveryInfo discovery)
        {
            _agent.PowerOffInstrument(discovery);
        }

        #region Instrument Connection Status
        /// <summary>
        /// Starts getting the instrument connection status for the given ear/side.
        /// </summary>
        /// <param name="side"> Ear/Side that has to be polled</param>
        /// <returns>IAsyncResult management object. </returns>
        public IAsyncResult StartBeginGetInstrumentConnectionStatus(Side side)
        {
            // Returns null when no agent exists, so callers must handle a missing async result.
            if (_agent is object)
            {
                IAsyncResult returnValue = _agent.BeginGetInstrumentConnectionStatus(null, null, side);
                return returnValue;
            }
            return null;
        }
        /// <summary>
        /// Starts getting the instrument connection status for both sides.
        /// </summary>
        /// <returns>IAsyncResult management object. </returns>
        public IAsyncResult StartBeginGetInstrumentConnectionStatus()
        {
            // Binaural asks the agent about both sides in one call.
            IAsyncResult returnValue = StartBeginGetInstrumentConnectionStatus(Side.Binaural);
            return returnValue;
        }

        #endregion
        /// <summary>
        /// Returns if the current programmer is wireless.
        /// </summary>
        /// <returns>True if wireless</returns>
        public bool IsProgrammerWireless()
        {
            var returnValue = false;
            // False when no agent exists.
            if (_agent is object)
            {
                returnValue = _agent.IsProgrammerWireless();
            }
            return returnValue;
        }

        /// <summary>
        /// Returns if the current programmer is a remote programmier.
        /// </summary>
        /// <returns>True if remote</returns>
        public bool IsProgrammerRemote()
        {
            bool returnValue = false;
            if (_agent is object)
            {
                // Counts as remote only while the agent's last programmer status is Connected.
                returnValue = (_agent.IsProgrammerRemote() && _agent.GetLastProgrammerStatus() == ProgrammerStatus.Connected);
            }
            return returnValue;
        }

        /// <summary>
        /// Returns if the current programmer has been connected to.
        /// </summary>
        /// <returns>True if connected</returns>
        public bool IsProgrammerConnected()
        {
            // Either ConnectedButNotReady or Ready counts as connected. The UI is asked twice, so
            // a status change between the two calls can be seen by either one.
            return (_commUI.GetCurrentProgrammerStatus(this) == InspireProgrammerStatus.ConnectedButNotReady || _commUI.GetCurrentProgrammerStatus(this) == InspireProgrammerStatus.Ready);
        }

        /// <summary>
        /// Returns if the current programmer has been opened.
        /// </summary>
        /// <returns>True if opened</returns>
        public bool IsProgrammerOpen()
        {
            // False without an agent; otherwise asks the agent whether its programmer is open.
            return CommunicationAgent is object && CommunicationAgent.IsProgrammerOpen();
        }

        /// <summary>
        /// Returns a new wrapper on every call around the side's ConnectedInstrument.
        /// </summary>
        public IInstrumentConnectionData GetInstrumentConnectionData(Side side)
        {
            return ConnectedInstrumentData.Create(side, this);
        }

        /// <summary>
        /// Adapter that exposes one ConnectedInstrument through IInstrumentConnectionData. Most
        /// members read straight through to the wrapped object or its IAudiologyInstrument, so they
        /// need a non-null instrument unless a member handles null itself.
        /// </summary>
        internal class ConnectedInstrumentData : IInstrumentConnectionData
        {
            /// <summary>
            /// Calling Create with Binaural, None or Undefined wraps a null instrument, because
            /// GetInstrument finds no entry for those sides.
            /// </summary>
            public static IInstrumentConnectionData Create(Side side, CommunicationsMgr commMgr)
            {
                ConnectedInstrument _Instrument = commMgr.GetInstrument(side);
                return new ConnectedInstrumentData(_Instrument, commMgr);
            }

            private readonly ConnectedInstrument _Instrument;
            private readonly CommunicationsMgr _commMgr;
            private ConnectedInstrumentData(ConnectedInstrument instrument, CommunicationsMgr commMgr)
            {
                _Instrument = instrument;
                _commMgr = commMgr;
            }

            public bool IsAlreadyInFitting
            {
                get { return _Instrument.IsCurrentlyConnectedInstrumentInFitting; }
            }

            public bool CanStartFitting
            {
                get { return _Instrument.CanStartFitting; }
            }

            public bool IsReadComplete
            {
                get { return _Instrument.IsReadComplete; }
            }

            public AudiologyInstrumentConfig InstrumentConfig
            {
                get { return _Instrument.InstrumentConfig; }
            }

            public IFirmwareConfiguration FirmwareConfig
            {
                get { return _Instrument.FirmwareConfig; }
            }

            public HAFirmwareFieldUpgradeInfo FirmwareUpgradeInfo
            {
                get { return _Instrument.FirmwareUpgradeInfo; }
            }

            public string SerialNumber
            {
                get
                {
                    // The serial number is available only when the identity implements the MDA v1
                    // identity interface. Otherwise it is null.
                    IAudiologyIdentityMdaV1 identity = _Instrument.Identity as IAudiologyIdentityMdaV1;
                    if (identity is object)
                    {
                        return identity.SerialNumber;
                    }
                    return null;
                }
            }

            /// <summary>
            /// Identity.InstrumentAddress returns an HEX number.
            /// </summary>
            public string InstrumentAddress
            {
                get
                {
                    // With no instrument on the wire, the address is the string "0" rather than
                    // null.
                    if (_Instrument.Instrument == null)
                        return "0";// NULL address for the instrument.
                    return _Instrument.Instrument.InstrumentAddress;
                }
            }

            public string PairedInstrumentAddress
            {
                get
                {
                    return _Instrument.Instrument.PairAddress;
                }
                set
                {
                    _Instrument.Instrument.PairAddress = value;
                }
            }

            public string E2EPairedAddress
            {
                get
                {
                    IAudiologyInstrument instrument = _Instrument.Instrument;
                    // The paired address is read only when the definition supports ear-to-ear
                    // communication, binaural noise reduction or PoweredTCaiTCaim. The instrument
                    // is then cast to HIAInstrument.
                    if (instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.Ear2EarCommunication) == true ||
                        instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.BinauralNoiseReduction) == true ||
                        instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.PoweredTCaiTCaim) == true)
                    {
                        return ((HIAInstrument)instrument).E2EPairedAddress;
                    }
                    // "-1" is returned when none of the three features is supported.
                    return "-1";
                }
                // The setter does nothing for instruments that lack all three features.
                set
                {
                    IAudiologyInstrument instrument = _Instrument.Instrument;
                    if (instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.Ear2EarCommunication) == true ||
                        instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.BinauralNoiseReduction) == true ||
                        instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.PoweredTCaiTCaim) == true)
                    {
                        ((HIAInstrument)instrument).E2EPairedAddress = value;
                    }
                }
            }

            public void SetBluetoothPairingInfo(string pairedBluetoothAddress, string pairedSerialNumber)
            {
                AudiologyInstrument.SetBluetoothPairingInfo(pairedBluetoothAddress, pairedSerialNumber);
            }

            public bool SupportsWirelessConfiguration
            {
                // Null-safe: a missing wrapper target or a missing instrument gives false.
                get { return _Instrument?.Instrument?.HasAny(AudiologyFeature.Ear2EarCommunication, AudiologyFeature.WirelessConfiguration) ?? false; }
            }

            public bool SupportsSpeechInNoise
            {
                get { return _Instrument.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.SpeechInNoise) == true; }
            }

            public bool UsingDSLv5FittingFormula
            {
                get { return _Instrument.UsingDSLv5FittingFormula; }
            }

            public IFittingMdaV1 FittingMda
            {
                get { return _Instrument.FittingMDA; }
            }

            public IAudiologyIdentityMdaV1 AudiologyIdentityMda
            {
                get { return _Instrument.AudiologyIdentityMDA; }
            }

            public bool IsCompatibleWith(IAudiologyIdentityMda identityMDA, IFirmwareConfiguration firmwareConfig)
            {
                return _Instrument.IsCompatibleWithInstrument(identityMDA, firmwareConfig);
            }

            public bool UnableToReadInstrument
            {
                get
                {
                    // True once identification has recorded an exception for this instrument.
                    return _Instrument.IdentifyException is object;
                }
            }

            public bool IsConnected
            {
                get { return _Instrument.IsConnected; }
            }

            public bool StartNewFittingWithConnectedInstrument(FittingType fittingType)
            {
                return _Instrument.StartNewFittingWithConnectedInstrument(fittingType);
            }

            public bool IsPairedWith(IInstrumentConnectionData otherInstrumentConnectionData)
            {
                // False when this side has no instrument, thanks to the null-conditional call.
                return this.AudiologyInstrument?.IsPairedWith(otherInstrumentConnectionData.AudiologyInstrument) ?? false;
            }

            public bool IgnoreFittingDataChangedEvent
            {
                get { return _Instrument.IgnoreFittingDataChangedEvent; }
                set { _Instrument.IgnoreFittingDataChangedEvent = value; }
            }

            public bool IsPairedInstrumentAddressValid
            {
                // False when this side has no instrument.
                get { return AudiologyInstrument?.IsPairAddressValid() ?? false; }
            }

            public IAudiologyInstrument AudiologyInstrument
            {
                get { return _Instrument.Instrument; }
            }

            public bool? IsKnownToBeConnectedWiredPiccoloDevice
            {
                get { return _Instrument.IsKnownToBeConnectedWiredPiccoloDevice; }
            }
        }

        /// <summary>
        /// Call this method when starting a new fitting. This method will connect to the instruments and do a full read on the instrument.
        /// </summary>
        /// <param name="side">Side to fit</param>
        /// <param name="fittingType">Type of fitting</param>
        /// <param name="startFittingAids">Fitting Detection Aid data per side.</param>
        /// <param name="rightSessionInstrument">right ear data</param>
        /// <param name="leftSessionInstrument">left ear data</param>
        public void StartNewFitting(Side side, FittingType fittingType, GenericPair<IStartFittingAid> startFittingAids, object rightSessionInstrument, object leftSessionInstrument)
        {
            // These CROS and factory-reset flags are reset for every call, even when the guard
            // below stops the fitting from starting.
            VoiceIndicatorChangeDueToCrosHasBeenRequested = false;
            DontFullyProcessInstrumentDueToFactoryReset = false;
            RestartWFDueToCrosSync = false;

            // Set for every call, so a later fitting of another type clears it again.
            IsUpgradingFirmware = fittingType == FittingType.UpgradeFirmware;

            // The fitting starts only after Startup and InitializeAgent, and never while a
            // programmer deselection has IsProgrammerTransitionInProgress set.
            if (_commWorkflowModel is object && _agent is object && !this.IsProgrammerTransitionInProgress)
            {
                // The agent receives the discovery info of each side's start-fitting aid, or null
                // for a side with no aid. GenericPair takes the left side first.
                _agent.WirelessAidDiscoveryInfos = new GenericPair<WirelessAidDiscoveryInfo>(startFittingAids.GetValue(Side.Left)?.WirelessAidDiscoveryInfo, startFittingAids.GetValue(Side.Right)?.WirelessAidDiscoveryInfo);
                FrequencyBand requiredFrequencyBand = FrequencyBand.DoNotCare;
                // Set before the workflow starts and never cleared in this class.
                IgnoreRestartingDiscoveryAfterStopDetectAidTone = true;
                // Only the USB wireless programmer honours a required frequency band. The first
                // aid info in the pair's enumeration that names a band other than DoNotCare
                // decides it.
                if (ProgrammerHandleParser.ParseHandle(this.ProgrammerHandle).ProgrammerType == ProgrammerType.USBWirelessProgrammer)
                {
                    foreach (var item in _agent.WirelessAidDiscoveryInfos.Enumerate())
                    {
                        if (item.RequiredFrequencyBand != FrequencyBand.DoNotCare)
                        {
                            requiredFrequencyBand = item.RequiredFrequencyBand;
                            break;
                        }
                    }
                }

                // The rest runs on the UI thread, so this method returns before the workflow
                // begins. The CROS demo state below is cleared before the posted action runs.
                BeginInvoke.BeginInvoke(() =>
                {
                    foreach (Side s in new SideHelper(side).SingleSideIterator)
                    {
                        this.GetInstrument(s).NewFittingWorkflowStarted();
                    }

                    // Stored in CommWorkflowModelData so that HandleExceptionIfNeeded can see the
                    // fitting type while the fitting runs.
                    this.CommWorkflowModelData = new CommunicationWorkflowModelData
                    {
                        AgentAdapter = new CommunicationAgentAdapter(_agent, this),
                        InstrumentSide = side,
                        FittingType = fittingType,
                        RightSessionInstrument = rightSessionInstrument,
                        LeftSessionInstrument = leftSessionInstrument,
                        StartFittingAids = startFittingAids,
                    };

                    // Example: if the aid requires band 2 and the adapter reports band 1,
                    // discovery is stopped synchronously and band 2 is set before the workflow
                    // starts. When the bands match, nothing changes.
                    if (requiredFrequencyBand != FrequencyBand.DoNotCare)
                    {
                        var currentFreqBand = this.CommWorkflowModelData.AgentAdapter.GetTemporaryFrequencyBand();
                        if (currentFreqBand != (byte)requiredFrequencyBand)
                        {
                            this.StopWirelessDiscovery(false);
                            this.CommWorkflowModelData.AgentAdapter.SetTemporaryFrequencyBand((byte)requiredFrequencyBand);
                        }
                    }

                    BasicLogManager.GetLogger(GetType()).Info("Start New Fitting. Fitting Type:" + fittingType + "; Programmer type:" + ProgrammerHandleParser.ParseHandle(this.ProgrammerHandle)?.ProgrammerType);

                    // The start fitting workflow receives the same data object that this manager
                    // keeps for error handling.
                    this._commWorkflowModel.BeginStartFittingWorkflow(this.CommWorkflowModelData);
                });

                // Starting a fitting abandons any memory restore or reconnection tracking left
                // over from CROS demo mode.
                _memoryIndexAfterCrosDemoMode = null;
                _reconnectedSideAfterDemoMode = null;
            }
        }

        /// <summary>
        /// Calls the workflow model directly, so it needs Startup to have run.
        /// </summary>
        public void AbortFittingWorkflow()
        {
            _commWorkflowModel.AbortStartFittingWorkflow();
        }

        public void TerminateFitting(Side side, bool terminateCommunications)
        {
            // None and Undefined are rejected. Binaural is split below.
            if (side == Side.None
                || (side == Side.Undefined))
            {
                throw new ArgumentException("Invalid side: " + side, "side");
            }

            // Binaural calls each side with terminateCommunications false, so polling is then
            // stopped only for a side that is already disconnected.
            if (side == Side.Binaural)
            {
                this.TerminateFitting(Side.Left, false);
                this.TerminateFitting(Side.Right, false);
                return;
            }

            this.GetInstrument(side).TerminateFitting();

            // Status polling is stopped only for wireless programmers, and only when asked to or
            // when the instrument is already disconnected.
            if (terminateCommunications || !this.GetInstrument(side).IsConnected)
            {
                if (_agent is object && _agent.IsProgrammerWireless())
                {
                    StopInstrumentConnectionStatus(side);
                }
            }
            // Clearing the workflow data ends the dialog-based error handling in
            // HandleExceptionIfNeeded. It is cleared even when only one side was terminated.
            this.CommWorkflowModelData = null;
        }

        public bool HasPendingChangesToWrite(Side side)
        {
            return this.GetInstrument(side).HasPendingChangesToWrite;
        }

        public void FinishPendingTasks()
        {
            if (_IsCurrentlyFinishingPendingTasks)
            {
                // Prevent re-entrance while the pending tasks are being finished.
                return;
            }
            _IsCurrentlyFinishingPendingTasks = true;
            try
            {
                // With no agent the method returns at once. The finally block still clears the
                // re-entrance guard.
                if (_agent is null)
                {
                    return;
                }
                // Flushes are requested for both sides without the live-fitting check.
                IAsyncResult rightFlushResult = this.FlushPendingWriteTransactionAsync(Side.Right, true);
                IAsyncResult leftFlushResult = this.FlushPendingWriteTransactionAsync(Side.Left, true);

                // Wireless recovery is cancelled before the cleanup thread starts its waits.
                _commUI.CancelWirelessRecovery();

                // Cleanup runs on a pool thread. It stops discovery synchronously, runs a
                // no-operation marker task through the agent, then waits for both sides'
                // connection-status workflows to finish.
                var cleanupTask = Task.Factory.StartNew(() =>
                {
                    StopWirelessDiscovery(false);

                    try
                    {
                        // An OperationAbortedException from the marker task is ignored, so the
                        // status workflow waits still run.
                        _agent.ExecuteTask(new TaskNoOperationCompletionMarker(null, null, _agent));
                    }
                    catch (OperationAbortedException)
                    { }

                    _commWorkflowModel.WaitForInstrumentConnectionStatusWorkflowFinished(Side.Right);
                    _commWorkflowModel.WaitForInstrumentConnectionStatusWorkflowFinished(Side.Left);
                });

                // Wait 500 ms to see if we are completed.
                if (!cleanupTask.Wait(TimeSpan.FromSeconds(.5)))
                {
                    // The long wait with the busy dialog happens only when the UI reports no side
                    // with an invalid wireless address. Otherwise the method returns after the
                    // half-second wait while cleanup continues in the background.
                    bool isMaybeSafe = _commUI.SideWithInvalidWirelessAddress == Side.None;
                    if (isMaybeSafe)
                    {
                        // Example: if cleanup finishes after 10 seconds, the waiter returns true.
                        // If it is still running after 3 minutes, the waiter returns false, which
                        // becomes an IncompleteWriteException.
                        var waitForTask = Task<bool>.Factory.StartNew(() =>
                        {
                            try
                            {
                                return cleanupTask.Wait(TimeSpan.FromMinutes(3));
                            }
                            finally
                            {
                                // The dialog is hidden through the dispatcher in a finally block,
                                // so it is hidden whether the wait returned true, returned false
                                // or threw.
                                this._beginInvoke.BeginInvoke(() =>
                                {
                                    this._commUI.HideCommBusyWaitDialog();
                                });
                            }
                        });

                        // The dialog is shown before the caller blocks on the waiter's Result
                        // below.
                        _commUI.ShowCommBusyWaitDialog();

                        if (!waitForTask.Result)
                        {
                            throw new IncompleteWriteException();
                        }
                    }
                }
            }
            finally
            {
                // Cleared on every exit path, including the early return without an agent and the
                // IncompleteWriteException.
                _IsCurrentlyFinishingPendingTasks = false;
            }
        }

        public bool IsLiveFittingActiveForEitherSide()
        {
            // Maps both sides to their ConnectedInstrument and asks IsSideInLiveFitting for each.
            // The result is true if Left or Right is in a live fitting.
            return _bothSides.Select(GetInstrument).Any(instrument => IsSideInLiveFitting(instrument.Side));
        }

        /// <summary>
        /// Returns true if the passed Side is currently in Live Disconnected Mode.
        /// </summary>
        /// <param name="side">The side asking if it is the current instrument in the fitting and on the wire.</param>
        /// <returns>True or false based on whether the passed side is in live disconnected mode.</returns>
        public bool IsInLiveDisconnectedMode(Side side)
        {
            // Needs Left or Right, since other sides have no instrument entry.
            return GetInstrument(side).InLiveDisconnectedMode;
        }

        /// <summary>
        /// Returns status of side currently in live disconnected mode.
        /// </summary>
        /// <returns></returns>
        public Side GetLiveDisconnectedModeSide()
        {
            // Adds each single side that is in live disconnected mode to a SideHelper and returns
            // the Side the helper has built from them.
            var helper = new SideHelper();
            foreach (Side s in Side.Binaural.GetSingleSideIterator())
            {
                if (IsInLiveDisconnectedMode(s))
                {
                    helper.Add(s);
                }
            }
            return helper.Side;
        }

        /// <summary>
        /// Is CommunicationsMgr configured to communicate with an instrument
        /// </summary>
        public bool HasValidCommunicationAgent
        {
            // Only tests whether an agent exists, not whether its programmer is open or connected.
            get { return _agent != null; }
        }

        /// <summary>
        /// Starts the shared service only if it is not already running, so repeated calls are
        /// harmless.
        /// </summary>
        public static void StartupCommunications()
        {
            if (!CommunicationsService.IsRunning)
            {
                CommunicationsService.StartupCommunications();
            }
        }

        /// <summary>
        /// Stops the shared service only if it is running.
        /// </summary>
        public static void ShutdownCommunications()
        {
            if (CommunicationsService.IsRunning)
            {
                CommunicationsService.ShutdownCommunications();
            }
        }

        public void Reset()
        {
            // Marks discovery to be ignored, then tears the agent down while keeping the
            // programmer open and this manager in the map. The agent is then rebuilt on the
            // programming service that was kept.
            IgnoreDiscoveryAfterReset = true;
            this.InitializeAgent(CleanupAfterDeselection(true, false));
        }

        /// <summary>
        /// Set by Reset. Outside callers read and clear it; nothing in this class resets it.
        /// </summary>
        public bool IgnoreDiscoveryAfterReset { get; set; }

        public void Startup(IBeginInvoke beginInvoke, ICommunicationsUI commUI, int inspireCatalogId, bool checksumOnRead, bool allowSharc, byte currentWirelessRFProfile, FirmwareDefinitionType firmwareDefinitionType = FirmwareDefinitionType.FirmwareDefinition)
        {
            // Chaining happens first. ChainExceptionHandlers does nothing if a chain already
            // exists, so calling Startup again keeps a single chain.
            ChainExceptionHandlers();

            // Warning Message Builders
            _firmwareNotSupportedMessageBuilder = new FirmwareNotSupportedMessageBuilder();
            _wirelessAidCouldNotConnectMessageBuilder = new WirelessAidCouldNotConnectMessageBuilder();
            _aidInTestModeMessageBuilder = new AidInTestModeMessageBuilder();
            _aidNoLongerConnectedMessageBuilder = new AidNoLongerConnectedMessageBuilder();
            _applicationUpgradeNeededMessageBuilder = new ApplicationUpgradeNeededMessageBuilder();

            // Register Warning Message Builders
            _warningMessages = new WarningMessages();
            // The order of these calls fixes the order of paragraphs in the combined warning text:
            // firmware not supported, could not connect, test mode, no longer connected, upgrade
            // needed.
            _warningMessages.AddMessageBuilder(_firmwareNotSupportedMessageBuilder);
            _warningMessages.AddMessageBuilder(_wirelessAidCouldNotConnectMessageBuilder);
            _warningMessages.AddMessageBuilder(_aidInTestModeMessageBuilder);
            _warningMessages.AddMessageBuilder(_aidNoLongerConnectedMessageBuilder);
            _warningMessages.AddMessageBuilder(_applicationUpgradeNeededMessageBuilder);

            _commUI = commUI;
            _allowSharc = allowSharc;
            _checksumOnRead = checksumOnRead;

            _firmwareDefinitionType = firmwareDefinitionType;
            this._firmwareDefinitionType = firmwareDefinitionType;

            _beginInvoke = beginInvoke;

            _currentWirelessRFProfile = currentWirelessRFProfile;

            // The activity adapter must exist before the workflow model, because the model is
            // built on it.
            _commActivityAdapter = new CommunicationActivityAdapter(commUI, this._beginInvoke, this);

            _commWorkflowModel = new CommunicationWorkFlowModel(_commActivityAdapter, this._beginInvoke);

            // The unbound manager does not listen for communications system failures.
            if (!this.IsNullProgrammer())
            {
                CommunicationsService.SystemFailure += OnCommunicationsSystemFailure;
            }
        }

        private void ChainExceptionHandlers()
        {
            // Make sure we only chain once
            if (ExceptionHandlers.NextHandler != null)
            {
                return;
            }

            // Chain returns its successor, so this builds a linked list from the head through the
            // ignore, standard, aid disconnected, no instrument and not supported handlers.
            // HandleExceptionIfNeeded walks them in that order and stops at the first handler that
            // returns true.
            ExceptionHandlers
                .Chain(new IgnoreErrorHandler())
                .Chain(new StandardErrorHandler(this))
                .Chain(new AidDisconnectedHandler(this))
                .Chain(new NoInstrumentErrorHandler(this))
                .Chain(new NotSupportedHandler(this));
        }

        public void InitializeAgent()
        {
            // Public entry without a programming service, so a new service is opened by the
            // agent's constructor path.
            InitializeAgent(null);
        }

        private void InitializeAgent(IProgrammingService programmingService)
        {
            // ShouldProceedWithDiscovery is reset to true on every call, including the unbound and
            // suppressed cases.
            ShouldProceedWithDiscovery = true;
            _agentHasBeenInitialized = true;
            if (!IsNullProgrammer())
            {
                // With Sharc disallowed, a USB wireless or Sharc2 handle is marked suppressed and
                // no agent is created. This early return also skips the BindToAgent calls at the
                // end.
                if (!_allowSharc)
                {
                    var programmerType = ProgrammerHandleParser.ParseHandle(_programmerHandle).ProgrammerType;
                    if (programmerType == ProgrammerType.USBWirelessProgrammer || programmerType == ProgrammerType.Sharc2Programmer)
                    {
                        IsProgrammerSuppressedSharc = true;
                        _agent = null;
                        return;
                    }
                }

                // Only logs a warning when a particular configuration setting is found. It never
                // stops initialization.
                this.ValidateProgrammerHandle(_programmerHandle);

                if (ProgrammerHandleParser.ParseHandle(_programmerHandle).ProgrammerType == ProgrammerType.ZenvaTec)
                {
                    IsProgrammerZenvaTec = true;
                }

                // Each agent receives a snapshot of the blacklist, the checksum setting, an
                // optional kept programming service and the firmware definition type.
                var badAssemblies = BlackListedProgrammerAssemblies is object ? BlackListedProgrammerAssemblies.ToArray() : null;
                _agent = new FittingCommunicationAgent(CommunicationsLibrary.Hia,
                                            badAssemblies, this._programmerHandle,
                                            this._checksumOnRead, programmingService,
                                            this._firmwareDefinitionType);

                var commWorkFlowModelData = new CommunicationWorkflowModelData
                {
                    AgentAdapter = new CommunicationAgentAdapter(_agent, this),
                    CurrentWirelessRFProfile = _currentWirelessRFProfile,
                    RunOnce = false,
                    LeftInstrument = this.GetInstrument(Side.Left),
                    RightInstrument = this.GetInstrument(Side.Right)
                };

                // The programmer status workflow starts before the agent event subscriptions below
                // are made.
                _commWorkflowModel.BeginProgrammerStatusWorkFlow(commWorkFlowModelData);

                _agent.ProgrammerFailureEvent += HandleProgrammerFailureEvent;
                _agent.FBCInitProgressEvent += HandleFBCInitProgressEvent;
                // The receiver-gain and ship-settings handlers both subscribe to the same
                // ProgressEvent, so each progress report reaches both event audiences.
                _agent.ProgressEvent += this.HandleReceiverGainChangeProgressEvent;
                _agent.ProgressEvent += this.HandleSetToShipSettingsProgressEvent;
                _agent.HAFirmwareUpgradeProgressEvent += this.HandleFirmwareUpgradeProgressEvent;
                _agent.InstrumentConnectionStatusChanged += this.HandleInstrumentConnectionStatusChangedEvent;

                // Wireless events exist only for some agents, so the subscription is conditional.
                if (_agent.WirelessEvents is object)
                {
                    _agent.WirelessEvents.BatteryLow += OnWirelessBatteryLow;
                    _agent.WirelessEvents.ChannelError += OnWirelessChannelError;
                    _agent.WirelessEvents.PowerOff += OnWirelessPowerOff;
                    _agent.WirelessEvents.SystemError += OnWirelessSystemError;
                }

                // A programming service here means the Reset path. CleanupAfterDeselection has
                // unchained the handlers there, so they are chained again.
                if (programmingService is object)
                {
                    ChainExceptionHandlers();
                }
            }

            // Both instruments are bound even for the unbound manager, where _agent is null.
            _connectedInstruments[Side.Right].BindToAgent(_agent);
            _connectedInstruments[Side.Left].BindToAgent(_agent);
        }

        /// <summary>
        /// True during CleanupAfterDeselection and until the last continuation of
        /// CleanupAfterDeselection_Async. StartNewFitting refuses to start while it is set.
        /// </summary>
        public bool IsProgrammerTransitionInProgress { get; private set; }
        /// <summary>
        /// Set to true by every InitializeAgent call. Outside callers read and change it.
        /// </summary>
        public bool ShouldProceedWithDiscovery { get; set; }


        public IProgrammingService CleanupAfterDeselection(bool keepProgrammerOpen = false, bool removeFromMap = true)
        {
            IProgrammingService progService = null;
            try
            {
                // Set before any teardown step, so a StartNewFitting call arriving meanwhile does
                // nothing.
                this.IsProgrammerTransitionInProgress = true;

                BasicLogManager.GetLogger(this.GetType()).Info("Programmer deselected. Finishing pending communications tasks.");

                // Cancels a programming service that is still opening before the workflows are
                // stopped.
                _agent?.CancelOpenProgrammingService();
                _commWorkflowModel.ResetProgrammerStatusWorkflow();
                StopWirelessDiscovery(async: false);
                StopInstrumentConnectionStatus();
                this.AbortFittingWorkflow();
                _commWorkflowModel.AbortProgrammerRecoveryWorkflow();
                // FinishPendingTasks may block for up to three minutes behind the busy dialog and
                // may throw IncompleteWriteException. The finally block still removes the map
                // entry when asked and clears the transition flag.
                FinishPendingTasks();

                if (_AudiometerManager is object)
                {
                    _AudiometerManager.Dispose();
                    _AudiometerManager = null;
                }

                if (_agent is object)
                {
                    // keepProgrammerOpen hands back the programming service so that Reset can
                    // build a new agent on it. Otherwise the agent is disposed fully and null is
                    // returned.
                    if (keepProgrammerOpen)
                    {
                        progService = _agent.DisposeButKeepProgrammerOpen();
                    }
                    else
                    {
                        _agent.Dispose();
                    }
                    _agent = null;
                    _agentHasBeenInitialized = false;
                    _connectedInstruments[Side.Right].BindToAgent(null);
                    _connectedInstruments[Side.Left].BindToAgent(null);
                }

                // Unchain clears the whole handler chain. A later Startup, or InitializeAgent with
                // a service, can then chain the handlers again.
                ExceptionHandlers.Unchain();
                CommunicationsService.SystemFailure -= OnCommunicationsSystemFailure;
            }
            finally
            {
                // Reset passes removeFromMap false, so the same manager remains reachable through
                // FromProgrammerHandle.
                if (removeFromMap)
                {
                    _handleToManagerMap.Remove(_programmerHandle);
                }

                this.IsProgrammerTransitionInProgress = false;
            }

            return progService;
        }

        /// <summary>
        /// Runs the same teardown as CleanupAfterDeselection without blocking the caller. The quick
        /// stops happen now, and the flushes, waits and disposal run as a chain of task
        /// continuations.
        /// </summary>
        public void CleanupAfterDeselection_Async()
        {
            this.IsProgrammerTransitionInProgress = true;

            BasicLogManager.GetLogger(this.GetType()).Info("Programmer deselected. Finishing pending communications tasks.");

            _commWorkflowModel.ResetProgrammerStatusWorkflow();
            // Discovery is only asked to stop here. A continuation below waits for the machines to
            // finish.
            StopWirelessDiscovery(async: true);
            StopInstrumentConnectionStatus();
            this.AbortFittingWorkflow();
            _commWorkflowModel.AbortProgrammerRecoveryWorkflow();

            // The task is created unstarted so that all continuations are attached before Start
            // runs it.
            Task cleanupTask = new Task(() =>
            {
                this.FlushPendingWriteTransactionAsync(Side.Right);
            });

            // ContinueWith without options runs each step after the previous one completes,
            // whether or not it faulted. A failure in one step therefore does not stop the later
            // disposal and map removal.
            cleanupTask.ContinueWith(t => FlushPendingWriteTransactionAsync(Side.Left))
                .ContinueWith(t => CommunicationsUI.CancelWirelessRecovery())
                .ContinueWith(t =>
                    {
                        // Waits for the machines that the asynchronous stop left set, then drops
                        // them.
                        if (_discoveryStateMachine_Ble is object)
                        {
                            _discoveryStateMachine_Ble.WaitForFinished();
                            _discoveryStateMachine_Ble = null;
                        }

                        if (_discoveryStateMachine_Sharc is object)
                        {
                            _discoveryStateMachine_Sharc.WaitForFinished();
                            _discoveryStateMachine_Sharc = null;
                        }

                        _commWorkflowModel.WaitForInstrumentConnectionStatusWorkflowFinished(Side.Right);
                        _commWorkflowModel.WaitForInstrumentConnectionStatusWorkflowFinished(Side.Left);

                        // The marker task runs only while an agent still exists. An abort is
                        // ignored so disposal can follow.
                        try
                        {
                            if (_agent is object)
                            {
                                _agent.ExecuteTask(new TaskNoOperationCompletionMarker(null, null, _agent));
                            }
                        }
                        catch (OperationAbortedException)
                        { }

                    })
                .ContinueWith(t =>
                    {
                        // Disposal happens after the waits above, so the agent is not disposed
                        // while discovery or status workflows still use it.
                        if (_AudiometerManager is object)
                        {
                            _AudiometerManager.Dispose();
                            _AudiometerManager = null;
                        }

                        if (_agent is object)
                        {
                            _agent.Dispose();
                            _agent = null;
                            _agentHasBeenInitialized = false;
                            _connectedInstruments[Side.Right].BindToAgent(null);
                            _connectedInstruments[Side.Left].BindToAgent(null);
                        }
                        ExceptionHandlers.Unchain();
                        CommunicationsService.SystemFailure -= OnCommunicationsSystemFailure;
                    })
                .ContinueWith(t =>
                    {
                        // The map entry is removed and the transition flag cleared only in the
                        // last step, so the manager stays findable by handle until disposal is
                        // done.
                        _handleToManagerMap.Remove(_programmerHandle);
                        this.IsProgrammerTransitionInProgress = false;
                    });
            // Starting the root task releases the whole chain; this method returns at once.
            cleanupTask.Start();
        }

        public void Shutdown()
        {
            if (_AudiometerManager is object)
            {
                _AudiometerManager.Dispose();
                _AudiometerManager = null;
            }

            BasicLogManager.GetLogger(this.GetType()).Info("Finishing pending communications tasks");
            _agent?.CancelOpenProgrammingService();
            // Set before discovery is stopped, so any StartWirelessDiscovery call that takes the
            // lock afterwards returns without starting a new machine.
            _shuttingDown = true;
            StopWirelessDiscovery(async: false);
            StopInstrumentConnectionStatus();
            // Flushes pending writes for both sides and may block behind the busy dialog, as
            // described in FinishPendingTasks.
            FinishPendingTasks();
            _commWorkflowModel?.ResetProgrammerStatusWorkflow();
            _agent?.Dispose();
            _agent = null;

            // Unlike CleanupAfterDeselection, Shutdown leaves the manager in the handle map.
            ExceptionHandlers.Unchain();
            CommunicationsService.SystemFailure -= OnCommunicationsSystemFailure;
        }

        /// <summary>
        /// Raised only when called from outside; nothing in this class calls it.
        /// </summary>
        public void FireBadRemoteProgrammerPasswordEvent()
        {
            if (_BadRemoteProgrammerPassword is object)
                _BadRemoteProgrammerPassword.Invoke(this, EventArgs.Empty);
        }

        public string ProgrammerHandle
        {
            get { return _programmerHandle; }
        }

        public bool AllowSharc
        {
            get { return _allowSharc; }
        }

        /// <summary>
        /// Set by InitializeAgent when Sharc programmers are disallowed.
        /// GetCurrentDisplayableProgrammerName then reports the programmer as not found.
        /// </summary>
        public bool IsProgrammerSuppressedSharc { get; private set; }
        public bool IsProgrammerZenvaTec { get; private set; }

        /// <summary>
        /// Get the last instrument connection status. Should not be blocking.
        /// </summary>
        /// <param name="side">Side to get last instrument connection status for.</param>
        /// <returns>True if connected</returns>
        public bool GetLastInstrumentConnectionStatus(Side side)
        {
            // Never throws. A missing agent or any exception from the agent gives false, logged at
            // debug level.
            if (_agent == null)
            {
                this._log.Debug("CommunicationsMgr.Instance.GetLastInstrumentConnectionStatus: Agent is null: side = " + side);
                return false;
            }

            try
            {
                // Only the Connected status counts as true.
                return _agent.GetLastInstrumentConnectionStatus(side) == InstrumentConnectionStatus.Connected ? true : false;
            }
            catch (Exception e)
            {
                this._log.Debug("CommunicationsMgr.Instance.GetLastInstrumentConnectionStatus: Exception Received: side = " + side + " - exception message: " + e.Message);
                return false;
            }
        }

        /// <summary>
        /// Both force-disconnect accessors go straight to the workflow model, so they need Startup.
        /// </summary>
        public bool GetForceAidDisconnect(Side side)
        {
            return _commWorkflowModel.GetInstrumentForceAidDisconnect(side);
        }
        public void SetForceAidDisconnect(Side side, bool forceDisconnect)
        {
            _commWorkflowModel.SetInstrumentForceAidDisconnect(side, forceDisconnect);
        }

        /// <summary>
        /// Specifies if the instrument is currently connected to the programmer
        /// </summary>
        /// <param name="side">The side to check for being connected</param>
        /// <returns>True if the instrument is connected</returns>
        public bool InstrumentIsConnected(Side side)
        {
            bool isConnected = false;

            if (_agent != null)
            {
                try
                {
                    // Asks the agent for the current status rather than the last cached one.
                    isConnected = this._agent.GetCurrentInstrumentConnectionStatus(side) == InstrumentConnectionStatus.Connected;
                }
                catch (Exception e)
                {
                    // Unlike GetLastInstrumentConnectionStatus, failures here go through the
                    // exception handler chain, which may show a message or force live disconnected
                    // mode. The method still returns false.
                    HandleExceptionIfNeeded(side, e);
                }
            }

            return isConnected;
        }


        /// <summary>
        /// Return the persisted value that the instrument is currently muted or not.
        /// </summary>
        /// <param name="side">The side to check the value of</param>
        /// <returns>true if instrument muted state is muted
        ///          false if not muted</returns>
        public bool GetLastKnownMuteState(Side side)
        {
            // Returns the value cached on the ConnectedInstrument without querying the agent.
            return GetInstrument(side).LastKnownMuteState;
        }

        /// <summary>
        /// Changes instrument time constants to fast in preparation for the RTD feed used by sound calibration.
        /// Not applicable when instrument are in disconnected live fitting mode.
        /// </summary>
        /// <param name="side"></param>
        public void SetAidToFastTimeConstants(Side side)
        {
            // SideHelper's single-side iterator splits Binaural into Left and Right.
            foreach (Side individualSide in new SideHelper(side).SingleSideIterator)
            {
                ConnectedInstrument instrument = this.GetInstrument(individualSide);
                // Checks live disconnected mode and the agent's current connection status, but
                // does not require the side to be in a fitting.
                if (instrument != null && instrument.InLiveDisconnectedMode == false && this.InstrumentIsConnected(individualSide) == true)
                {
                    instrument.PrepareAidForRTDFeedForSoundCalibration(SoundCalibrationInputLevelTimeConstants.Fast);
                }
            }
        }

        /// <summary>
        /// Once the RTD feed if complete, the instrument time constants must be restored to their original preRTD condition.
        /// </summary>
        /// <param name="side"></param>
        public void RestoreAidToOriginalTimeConstants(Side side)
        {
            foreach (Side individualSide in new SideHelper(side).SingleSideIterator)
            {
                ConnectedInstrument instrument = this.GetInstrument(individualSide);
                // Restoring requires only a live connected fitting. It does not check disconnected
                // mode or the agent's connection status as SetAidToFastTimeConstants does.
                if (IsInLiveConnectedFitting(individualSide, instrument))
                {
                    instrument.RestoreAidAfterSoundCalibrationRTDFeed();
                }
            }
        }
        /// <summary>
        /// To be called prior to the progammer state being set to ready after a User has changed the Active Sound Point.
        /// Not applicable when instrument is in disconnected live fitting mode.
        /// </summary>
        /// <param name="isSoundPointTinnitus"></param>
        public void ReadRAMMemoryBlocksForSoundPoint(bool isSoundPointTinnitus)
        {
            foreach (Side side in _bothSides)
            {
                ConnectedInstrument instrument = GetInstrument(side);
                // All three conditions must hold: not in live disconnected mode, connected
                // according to the agent, and in a live connected fitting. InstrumentIsConnected
                // may route an agent failure through the exception chain.
                if (!instrument.InLiveDisconnectedMode && InstrumentIsConnected(side) && IsInLiveConnectedFitting(side, instrument))
                {
                    instrument.ReadRAMMemoryBlocksForSoundPoint(isSoundPointTinnitus);
                }
            }
        }

        public void ReadMemoryBlocksForBluetoothAccessoryPairing(Side side)
        {
            ConnectedInstrument instrument = this.GetInstrument(side);
            // Uses the same three-part gate as the sound point read. A side that fails it is
            // skipped without notice.
            if (!instrument.InLiveDisconnectedMode && this.InstrumentIsConnected(side) && IsInLiveConnectedFitting(side, instrument))
            {
                instrument.ReadMemoryBlocksForBluetoothAccessoryPairing();
            }
        }

        /// <summary>
        /// To Set the tinnitus stimulus to On/Off for the specified memory index
        /// Not applicable when instrument are in disconnected live fitting mode.
        /// </summary>
        /// <param name="side"></param>
        /// <param name="memoryIndex"></param>
        /// <param name="enable"></param>
        public void SetTinnitusStimulusForMemory(Side side, int memoryIndex, bool enable)
        {
            ConnectedInstrument instrument = this.GetInstrument(side);
            // Uses the same three-part gate. The memory index is passed on unchecked.
            if (!instrument.InLiveDisconnectedMode && this.InstrumentIsConnected(side) && IsInLiveConnectedFitting(side, instrument))
            {
                instrument.SetTinnitusStimulusForMemory(memoryIndex, enable);
            }
        }

        /// <summary>
        /// To  mute the specified bands for the specified memory 
        /// Not applicable when instrument are in disconnected live fitting mode
        /// </summary>
        /// <param name="side"></param>
        /// <param name="memoryIndex"></param>
        /// <param name="selectedBandIndexes"></param>
        public void MuteTinnitusBandsForMemory(Side side, int memoryIndex, IEnumerable<int> selectedBandIndexes)
        {
            ConnectedInstrument instrument = this.GetInstrument(side);
            // Uses the same three-part gate. The band indexes are passed on as given.
            if (!instrument.InLiveDisconnectedMode && this.InstrumentIsConnected(side) && IsInLiveConnectedFitting(side, instrument))
            {
                instrument.MuteTinnitusBandsForMemory(memoryIndex, selectedBandIndexes);
            }
        }

        /// <summary>
        /// To set the levels of the specified bands to the TinnitusWizard levels for the specified ear and memory index
        /// </summary>
        /// <param name="side"></param>
        /// <param name="memoryIndex"></param>
        /// <param name="selectedBandIndexes"></param>
        /// <param name="useMinimumDetectionLevels"></param>
        public void SetTinnitusBandsToWizardLevels(Side side, int memoryIndex, IEnumerable<int> selectedBandIndexes, bool useMinimumDetectionLevels)
        {
            ConnectedInstrument instrument = this.GetInstrument(side);
            // Uses the same three-part gate as the other tinnitus methods, although its doc
            // comment does not mention it.
            if (!instrument.InLiveDisconnectedMode && this.InstrumentIsConnected(side) && IsInLiveConnectedFitting(side, instrument))
            {
                instrument.SetTinnitusBandsToWizardLevels(memoryIndex, selectedBandIndexes, useMinimumDetectionLevels);
            }
        }


        /// <summary>
        /// To set the levels of the specified bands the specified levels for the specified ear and memory index
        /// Not applicable when instrument are in disconnected live fitting mode
        /// </summary>
        /// <param name="side"></param>
        /// <param name="memoryIndex"></param>
        /// <param name="digitalLevelsPerBand"></param>
        public void SetTinnitusBandsToDigitalLevels(Side side, int memoryIndex, Dictionary<int, double> digitalLevelsPerBand)
        {
            ConnectedInstrument instrument = this.GetInstrument(side);
            // Uses the same three-part gate. The dictionary maps band index to level and is passed
            // on as given.
            if (!instrument.InLiveDisconnectedMode && this.InstrumentIsConnected(side) && IsInLiveConnectedFitting(side, instrument))
            {
                instrument.SetTinnitusBandsToDigitalLevels(memoryIndex, digitalLevelsPerBand);
            }
        }

        /// <summary>
        /// This will prepare aid for subjective spaces.
        /// Not applicable when instrument are in disconnected live fitting mode.
        /// </summary>
        /// <param name="memoryIndex"></param>
        public void SetAidToSubjectiveSpaceTimeConstants(int memoryIndex)
        {
            foreach (Side side in _bothSides)
            {
                ConnectedInstrument instrument = GetInstrument(side);

                if (!instrument.InLiveDisconnectedMode && InstrumentIsConnected(side) && IsInLiveConnectedFitting(side, instrument))
                {
                    instrument.PrepareAidForSubjectiveSpace(memoryIndex);
                    // InitiateSubjectiveSpaceTimeConstantWrite writes every side in a live
                    // connected fitting, so it runs once per qualifying side in this loop and is
                    // not limited to the current side.
                    InitiateSubjectiveSpaceTimeConstantWrite();
                }
            }
        }

        /// <summary>
        /// This will set instrument time constants back to normal.
        /// Not applicable when instrument are in disconnected live fitting mode.
        /// </summary>
        public void RestoreAidFromSubjectiveSpaceTimeConstants()
        {
            foreach (Side side in _bothSides)
            {
                ConnectedInstrument instrument = GetInstrument(side);
                // Like the preparing method, restoring triggers a write of every live side after
                // each qualifying side is restored.
                if (!instrument.InLiveDisconnectedMode && InstrumentIsConnected(side) && IsInLiveConnectedFitting(side, instrument))
                {
                    instrument.RestoreAidFromSubjectiveSpace();
                    InitiateSubjectiveSpaceTimeConstantWrite();
                }
            }
        }

        /// <summary>
        /// Passes straight through without the connection or fitting checks that the other per-side
        /// methods apply.
        /// </summary>
        public void SetRTDOn(Side side, bool rtdOn)
        {
            ConnectedInstrument instrument = GetInstrument(side);
            instrument.SetRTDOn(rtdOn);
        }

        /// <summary>
        /// Ignores side and reads IsCurrentlyConnectedInstrumentInFitting from the given
        /// instrument, which must not be null.
        /// </summary>
        private static bool IsInLiveConnectedFitting(Side side, ConnectedInstrument instrument)
        {
            return instrument.IsCurrentlyConnectedInstrumentInFitting;
        }
        /// <summary>
        /// Forces a synchronous parameter write of pending updates for the given side.
        /// </summary>
        /// <param name="side">Side to write</param>
        public void WritePendingUpdatesSynchronouslyForActiveSide(Side side)
        {
            // Only a single ear is accepted. Binaural, None and Undefined throw ArgumentException.
            if ((side == Side.Right) || (side == Side.Left))
            {
                ConnectedInstrument instrument = this.GetInstrument(side);
                // A side that is not live or is in live disconnected mode is skipped without
                // error.
                if (this.IsSideInLiveFitting(instrument.Side) && !instrument.InLiveDisconnectedMode)
                {
                    instrument.WritePendingUpdatesWithSynchronousTransaction(InstrumentWriteOptions.NonVolatile);
                }
            }
            else
            {
                throw new ArgumentException("Side must be 'Left' or 'Right'");
            }
        }

        /// <summary>
        /// Return an appropriate error message to a caller who needs to display a message but who doesn't know the format of the message
        /// </summary>
        /// <param name="side">The side the message is being displayed for</param>
        /// <returns>A formatted error message that includes a reference to the correct ear side</returns>
        public string GetTranslatedGenericCommunicationsErrorMessage(Side side)
        {
            // Binaural falls through every branch and returns an empty string.
            string errorText = string.Empty;
            if (Side.Right == side)
            {
                errorText = UITranslator.GetString(InspireStrings.Err_CommunicationsFailure_Right);
            }
            else if (Side.Left == side)
            {
                errorText = UITranslator.GetString(InspireStrings.Err_CommunicationsFailure_Left);
            }
            else if (Side.Undefined == side || Side.None == side)
            {
                errorText = UITranslator.GetString(InspireStrings.Err_CommunicationFailure);
            }
            return errorText;
        }
        /// <summary>
        /// Present a tone on the wireless aid.
        /// </summary>
        /// <param name="aidDiscInfo"></param>
        /// <param name="interval"></param>
        /// <param name="duration"></param>
        /// <param name="count"></param>
        /// <param name="additionalLevel"></param>
        /// <param name="frequency"></param>
        /// <param name="audiogram"></param>
        /// <param name="stateObject"></param>
        /// <returns></returns>
        public IAsyncResult PresentTone(WirelessAidDiscoveryInfo aidDiscInfo, TimeSpan interval, TimeSpan duration, byte count, int additionalLevel, int frequency, Audiogram audiogram, Object stateObject)
        {
            // The temporary frequency band is switched before the tone begins when the aid
            // requires a specific band.
            if (aidDiscInfo.RequiredFrequencyBand != FrequencyBand.DoNotCare)
            {
                _agent.SetTemporaryFrequencyBand((byte)aidDiscInfo.RequiredFrequencyBand);
            }
            // Completion comes back on PresentToneCompleteCallback with stateObject as the async
            // state.
            IAsyncResult result = _agent.BeginPresentTone(aidDiscInfo, interval, duration, TimeSpan.FromSeconds(3), count,
                          additionalLevel, frequency, audiogram, null, PresentToneCompleteCallback, stateObject);
            return result;
        }

        public void CancelPresentTone(IAsyncResult result, WirelessAidDiscoveryInfo discovery)
        {
            // The band is switched again before cancelling, so the cancel goes out on the band the
            // aid needs.
            if (discovery.RequiredFrequencyBand != FrequencyBand.DoNotCare)
            {
                _agent.SetTemporaryFrequencyBand((byte)discovery.RequiredFrequencyBand);
            }
            _agent.CancelPresentTone(result);
        }

        private void PresentToneCompleteCallback(IAsyncResult result)
        {
            IBeginInvoke beginInvoke = BeginInvoke;
            // Reposts itself when off the UI thread, so EndPresentTone runs on the dispatcher
            // thread.
            if (beginInvoke.InvokeRequired)
            {
                beginInvoke.BeginInvoke(new Action<IAsyncResult>(PresentToneCompleteCallback), result);
                return;
            }
            this._log.Info("Present Tone is finished.");
            EndPresentTone(result);
        }
        public void EndPresentTone(IAsyncResult ar)
        {
            bool success = false;
            try
            {
                // A null agent is logged and treated as failure. The completion event below still
                // fires with false.
                if (_agent == null)
                    this._log.Info("Present Tone is finished but the _agent is null.");
                else
                {
                    _agent.EndPresentTone(ar);
                    success = true;
                }
            }
            catch (Exception)
            {
                // Failures are reported against the right side with a PresentToneFailureException.
                // NoInstrumentErrorHandler shows it with the present-tone title unless an earlier
                // handler claims it.
                HandleExceptionIfNeeded(Side.Right, UITranslator.GetString(InspireStrings.Err_PresentTone), new PresentToneFailureException());
            }

            if (WirelessPresentToneCompleteEvent != null)
            {
                WirelessPresentToneCompleteEvent(success);
            }
        }

        public void ActivateMemory(Side side, int memoryIndex, Action postAction)
        {
            try
            {
                // While CROS demo mode is active, meaning the field is non-null, every activation
                // updates the memory to restore when demo mode ends.
                if (_memoryIndexAfterCrosDemoMode != null)
                {
                    // As the programmer moves between memories, we want to
                    // update the memory to return to when we're done with demo mode.
                    _memoryIndexAfterCrosDemoMode = memoryIndex;
                }

                // Example: index 1 requires Memory2Parameters among the blocks read for this side.
                // If it is missing, a MemoryIndexInvalidException is thrown and rethrown to the
                // caller. Index 7 skips the check.
                if (memoryIndex >= 0 && memoryIndex < _expectedBlocksRead.Length)
                {
                    ConnectedInstrument instrument = this.GetInstrument(side);
                    if (!this.GetInitialReadComplete(side).ContainsContent(_expectedBlocksRead[memoryIndex]))
                    {
                        throw new MemoryIndexInvalidException(string.Format(CultureInfo.InvariantCulture, "The memory index {0} requested for activation has not been read yet", memoryIndex), null);
                    }
                }

                ActivateMemoriesInCorrectOrder(side, memoryIndex, postAction);
            }
            catch (MemoryIndexInvalidException)
            {
                // Rethrown so the caller sees it, instead of routing it to
                // HandleActivateMemoryError, which ignores it.
                throw;
            }
            catch (Exception ex)
            {
                // Any other failure, including the InvalidOperationException from a missing agent,
                // goes to HandleActivateMemoryError.
                this.HandleActivateMemoryError(side, ex);
            }
        }

        private void ActivateMemoriesInCorrectOrder(Side side, int memoryIndex, Action postAction)
        {
            // Ordering matters only when the other side is live on the wire and this side's
            // firmware is at least SharedFirmware.
            if (this.IsInstrumentCurrentlyLiveOnWire(side.OtherSide()))
            {
                ConnectedInstrument instrument = this.GetInstrument(side);
                if (instrument.InstrumentConfig.Firmware.IsGreaterThanOrEqualTo(Firmware.SharedFirmware))
                {
                    ConnectedInstrument otherInstrument = this.GetInstrument(side.OtherSide());
                    // Example with memory 2, left FittingRange1 and right NoiseBlocker. Activating
                    // left first defers it; activating right then sends right and runs the
                    // deferred left. Activating right first sets _doNotMarkNextRefreshAsPending,
                    // so the later left call clears it and goes through. Either way the
                    // noise-blocker side goes first.
                    if (instrument.Instrument.GetMemory(memoryIndex).MemoryEnvironmentType == MemoryEnvironmentType.FittingRange1 &&
                        otherInstrument.Instrument.GetMemory(memoryIndex).MemoryEnvironmentType == MemoryEnvironmentType.NoiseBlocker)
                    {
                        if (!_doNotMarkNextRefreshAsPending)
                        {
                            // Noise blocker is still active on the other side. Defer the activation of this memory
                            // until the pending refresh command is executed.
                            _pendingRefreshCommand = new Action(() =>
                            {
                                this.GetFeatureCommandAgent(side).BeginActivateMemory(memoryIndex, new AsyncCallback(this.EndActivateMemory), side);
                                if (postAction is object)
                                    postAction();
                            });
                            return;
                        }
                        else
                            _doNotMarkNextRefreshAsPending = false;
                    }
                    else if ((_pendingRefreshCommand is null) &&
                        otherInstrument.Instrument.GetMemory(memoryIndex).MemoryEnvironmentType == MemoryEnvironmentType.FittingRange1 &&
                        instrument.Instrument.GetMemory(memoryIndex).MemoryEnvironmentType == MemoryEnvironmentType.NoiseBlocker
                        )
                    {
                        // The next activation on the other side should not be deferred.
                        _doNotMarkNextRefreshAsPending = true;
                    }
                }
            }
            // Completion arrives in EndActivateMemory with the side as async state.
            this.GetFeatureCommandAgent(side).BeginActivateMemory(memoryIndex, new AsyncCallback(this.EndActivateMemory), side);
            // postAction runs right after the activation is begun, not after it completes.
            postAction?.Invoke();
            // A deferred activation from the other side runs only after this side's activation has
            // been begun, and is then cleared.
            if (_pendingRefreshCommand is object)
            {
                _pendingRefreshCommand();
                _pendingRefreshCommand = null;
            }
        }

        private void EndActivateMemory(IAsyncResult ar)
        {
            // The side travels as the async state set in BeginActivateMemory.
            Side side = (Side)ar.AsyncState;
            try
            {
                this.GetFeatureCommandAgent(side).EndActivateMemory(ar);
            }
            catch (Exception exception)
            {
                // Asynchronous failures take the same filtered path as synchronous ones.
                this.HandleActivateMemoryError(side, exception);
            }
        }

        private void HandleActivateMemoryError(Side side, Exception ex)
        {
            // For CommunicationsExceptions, we want to display an error back to the caller.
            if (ex is CommunicationsException || ex is OperationAbortedException)
            {
                // Binaural, None and Undefined keep an empty message. HandleExceptionIfNeeded then
                // splits such sides into Left and Right.
                string errorMsg = string.Empty;
                if (Side.Right == side)
                {
                    errorMsg = UITranslator.GetString(InspireStrings.Err_MemoryActivationRightFormat);
                }
                else if (Side.Left == side)
                {
                    errorMsg = UITranslator.GetString(InspireStrings.Err_MemoryActivationLeftFormat);
                }

                // Posted to the UI thread because this method is also called from the asynchronous
                // activation callback.
                _beginInvoke.BeginInvoke(() => HandleExceptionIfNeeded(side, errorMsg, ex));
            }
        }

        /// <summary>
        /// Configure the feedback canceller to begin the initialization process.
        /// </summary>
        public void ConfigureFBCInitialization(Side side)
        {
            try
            {
                // Passes a null async state. The callback has no side to report against.
                this.GetFeatureCommandAgent(side).BeginConfigureFBCInitialization(new AsyncCallback(this.ConfigureFBCInitializationAsyncCallback), null);
            }
            catch (Exception ex)
            {
                // Errors reuse the memory-activation error path, so only communications or abort
                // exceptions reach the user, with the memory activation text.
                this.HandleActivateMemoryError(side, ex);
            }
        }

        private void ConfigureFBCInitializationAsyncCallback(IAsyncResult asyncResult)
        {
            IBeginInvoke beginInvoke = BeginInvoke;
            if (beginInvoke.InvokeRequired)
            {
                beginInvoke.BeginInvoke(new Action<IAsyncResult>(ConfigureFBCInitializationAsyncCallback), asyncResult);
            }
        }

        /// <summary>
        /// This method returns all blocks that have been read from the instrument.
        /// </summary>
        /// <returns>If currently live connected on this side, returns a value that represents which blocks have been completed. If it is not currently live connected on this side return an invalid enum value.</returns>
        public InstrumentContentTypes GetInitialReadComplete(Side side)
        {
            // The content flags are returned only while this side is live on the wire. Otherwise
            // the complement of None is returned, which the doc comment calls an invalid value.
            if (!IsInstrumentCurrentlyLiveOnWire(side))
            {
                return ~InstrumentContentTypes.None;//Invalid enum value
            }
            return GetInstrument(side).BlocksRead;
        }

        /// <summary>
        /// Live on the wire means all of the following: the side is not in live disconnected mode,
        /// both a connected and a session instrument exist, and they share the same hybrid id.
        /// </summary>
        public bool IsInstrumentCurrentlyLiveOnWire(Side side)
        {
            return !IsInLiveDisconnectedMode(side) &&
                   GetAudiologyInstrumentConnected(side) is object &&
                   GetAudiologyInstrumentInSession(side) is object &&
                   GetAudiologyInstrumentInSession(side).HasSameHybridId(GetAudiologyInstrumentConnected(side));
        }

        /// <summary>
        /// True only for the AFIReinitializationNeeded correction status.
        /// </summary>
        public bool AFINeedsReInitialization(Side side)
        {
            return GetInstrument(side).CorrectionStatusForAFI == AFIStateCorrectionStatus.AFIReinitializationNeeded;
        }

        /// <summary>
        /// Both voice-language accessors call the agent directly, so they need one.
        /// </summary>
        public int GetVoiceLanguageInEEPROM(Side side)
        {
            return _agent.GetVoiceLanguageInEEPROM(side);
        }

        public void SetVoiceLanguageInEEPROM(Side side, int position)
        {
            _agent.SetVoiceLanguageInEEPROM(side, position);
        }

        /// <summary>
        /// Forces disconnected mode without the user warning, terminates the fitting for that side
        /// and tells the UI that the fitting is permanently disconnected.
        /// </summary>
        public void ForcePermanentLiveDisconnectedMode(Side side)
        {
            ForceLiveDisconnectedMode(side, false);
            GetInstrument(side).TerminateFitting();

            _commUI.OnFittingPermanentlyDisconnected(side);
        }

        public void ForceLiveDisconnectedMode(Side side)
        {
            ForceLiveDisconnectedMode(side, true);
        }

        public void ForceLiveDisconnectedMode(Side side, bool notifyUser)
        {
            // For Binaural, each side goes through the one-argument overload, which always passes
            // notifyUser true.
            if (side == Side.Binaural)
            {
                ForceLiveDisconnectedMode(Side.Right);
                ForceLiveDisconnectedMode(Side.Left);
            }
            else if (!GetInstrument(side).InLiveDisconnectedMode)
            {
                // Sides already in live disconnected mode are left untouched and produce no
                // warning.
                GetInstrument(side).SetLiveDisconnectedMode(true);

                // The warning appears only for a side in a live fitting, and never in a CROS
                // fitting.
                if (notifyUser && IsSideInLiveFitting(side) && !IsCrosFitting())
                {
                    _aidNoLongerConnectedMessageBuilder.SetSideHasMessage(side);
                    DisplayWarningMessages();
                }
            }
        }

        /// <summary>
        /// A fitting counts as CROS when either side's session instrument is part of a CROS system.
        /// </summary>
        private bool IsCrosFitting()
        {
            foreach (var item in Side.Binaural.GetSingleSideIterator())
            {
                var aud = GetAudiologyInstrumentInSession(item);
                if (aud is object && aud.CrosBiCrosDeviceType.IsPartOfCrosSystem())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// NFMI CROS here means a CROS fitting in which either session instrument has firmware at
        /// or above SharedFirmware.
        /// </summary>
        private bool IsNFMICROSFitting()
        {
            if (!IsCrosFitting())
                return false;

            foreach (var item in Side.Binaural.GetSingleSideIterator())
            {
                var aud = GetAudiologyInstrumentInSession(item);
                if (aud is object)
                {
                    if (aud.Definition.AudiologyInstrumentConfig.Firmware.IsGreaterThanOrEqualTo(Firmware.SharedFirmware))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Enables or Disables the Cros Demo Mode.
        /// </summary>
        /// <param name="enabled"></param>
        /// <param name="idxMem"></param>
        public void SetCrosDemoModeEnabled(bool enabled, int idxMem)
        {
            // The memory index is recorded when enabling and when disabling, so a later reconnect
            // has a memory to restore.
            _memoryIndexAfterCrosDemoMode = idxMem;

            if (enabled == true)
            {
                // The demo mode tasks run synchronously through the agent, so both branches need
                // an agent.
                _agent.ExecuteTask(new TaskEnableCrosDemoMode(null, null, _agent, idxMem));

                // Entering demo mode blocks further entry until FinishCleanupAfterCrosDemoMode, or
                // a disable on a wired programmer, allows it again.
                SetOkToEnterDemoMode(false);
            }
            else
            {
                // Resets reconnection tracking, so both sides must report in again after demo mode
                // ends.
                _reconnectedSideAfterDemoMode = null;
                _agent.ExecuteTask(new TaskDisableCrosDemoMode(null, null, _agent, idxMem));

                // If we're listening over the speakers, don't allow interactions.
                // But for BLE, we're not using speakers, so it will never toggle back on.
                if (!IsProgrammerWireless())
                {
                    SetOkToEnterDemoMode(true);
                }
            }
        }

        /// <summary>
        /// Sets the IsInCrosDemoMode flag embedded within CommunicationsMgr
        /// </summary>
        /// <param name="value"></param>
        public void SetIsCrosDemoModeFlag(bool value)
        {
            this.IsInCrosDemoMode = value;
        }

        /// <summary>
        /// Called when a side has reconnected after CROS demo mode.
        /// </summary>
        /// <param name="side"></param>
        public void OnCompleteReconnectAfterDemoMode(Side side)
        {
            // If we don't need to reconnect, no-op
            if (_memoryIndexAfterCrosDemoMode == null)
            {
                return;
            }

            // The first side to reconnect is recorded. Cleanup finishes at once only if the
            // opposite side is already in the fitting with its read complete.
            if (_reconnectedSideAfterDemoMode == null)
            {
                _reconnectedSideAfterDemoMode = side;

                var connectedInstrument = GetInstrument(side.GetOppositeSide());
                if (connectedInstrument != null && connectedInstrument.IsCurrentlyConnectedInstrumentInFitting && connectedInstrument.IsReadComplete)
                {
                    FinishCleanupAfterCrosDemoMode();
                }
            }
            else
            {
                // A later report is combined with the recorded side, and cleanup runs only when
                // the combination is Binaural.
                SideHelper sideHelper = new SideHelper(_reconnectedSideAfterDemoMode.Value);
                sideHelper.Add(side);

                _reconnectedSideAfterDemoMode = sideHelper.Side;
                if (_reconnectedSideAfterDemoMode == Side.Binaural)
                {
                    FinishCleanupAfterCrosDemoMode();
                }
            }
        }

        public event EventHandler DemoModeChanged;

        private void FinishCleanupAfterCrosDemoMode()
        {
            _reconnectedSideAfterDemoMode = null;
            // The memory is restored only if one is recorded and the agent's last status shows
            // both sides connected. In every case the tracking is reset and entering demo mode is
            // allowed again.
            if (_memoryIndexAfterCrosDemoMode is object && this.GetLastInstrumentConnectionStatus(Side.Left) && this.GetLastInstrumentConnectionStatus(Side.Right))
            {
                int memory = _memoryIndexAfterCrosDemoMode.Value;
                // Cleared before ActivateMemory runs, because ActivateMemory would otherwise write
                // the same index back into this field.
                _memoryIndexAfterCrosDemoMode = null;

                ActivateMemory(Side.Left, memory, null);
                ActivateMemory(Side.Right, memory, null);
            }

            SetOkToEnterDemoMode(true);
        }

        /// <summary>
        /// Always raises DemoModeChanged, even when the value is unchanged.
        /// </summary>
        public void SetOkToEnterDemoMode(bool isOkToEnterDemoMode)
        {
            _okToEnterDemoMode = isOkToEnterDemoMode;
            this.FireDemoModeChanged();
        }

        private void FireDemoModeChanged()
        {
            if (this.DemoModeChanged is object)
            {
                this.DemoModeChanged(this, EventArgs.Empty);
            }
        }

        public bool OkToEnterDemoMode
        {
            get { return _okToEnterDemoMode; }
        }

        public bool IsInCrosDemoMode { get; private set; }
        public bool IsExitingCrosDemoMode { get; set; }

        public bool VoiceIndicatorChangeDueToCrosHasBeenRequested { get; set; }
        public bool RestartWFDueToCrosSync { get; set; }

        public bool IsUpgradingFirmware { get; set; }
        public bool IgnoreRestartingDiscoveryAfterStopDetectAidTone { get; set; }

        public void HandleExceptionIfNeeded(Side side, Exception exception)
        {
            // Uses the generic per-side communications text as the message.
            HandleExceptionIfNeeded(side, GetTranslatedGenericCommunicationsErrorMessage(side), exception);
        }
        public void HandleExceptionIfNeeded(Side side, string errorMsg, Exception exception)
        {
            // Any side other than Left or Right is handled once for each ear, with the same
            // message and exception.
            if (side != Side.Left && side != Side.Right)
            {
                HandleExceptionIfNeeded(Side.Right, errorMsg, exception);
                HandleExceptionIfNeeded(Side.Left, errorMsg, exception);
                return;
            }

            // For Left and Right this always finds an instrument, so the handlers in the chain
            // receive a non-null instrument.
            var connectedInstrument = GetInstrument(side);
            this._log.Warn(string.Format(CultureInfo.InvariantCulture, "Communications - Exception for {0} side: {1}{2}",
                                    side, errorMsg, connectedInstrument == null ? " - Ignored because there is no instrument currently connected" : ""), exception);

            // Integrity exceptions are also passed to data tracking before any handler runs.
            if (exception is IOIntegrityException)
            {
                Zenrovio.DataTracking.TrackData.IOINtegrityExceptionOccurred(exception);
            }

            bool wasExceptionHandled = false;
            // Walks the chain from the first real handler. The first handler that returns true
            // ends the walk.
            for (var handler = _exceptionHandler.NextHandler; handler is object; handler = handler.NextHandler)
            {
                wasExceptionHandled = handler.HandleExceptionIfNeeded(connectedInstrument, errorMsg, exception);
                if (wasExceptionHandled)
                {
                    break;
                }
            }

            if (wasExceptionHandled)
            {
                return;
            }

            // Errors that no handler claimed during a dialog-based fitting (ship settings, swap
            // fit, receiver update) force the side into live disconnected mode instead of showing
            // a message.
            if (this.CommWorkflowModelData is object && IsFittingDialogBased(this.CommWorkflowModelData.FittingType))
            {
                ForceLiveDisconnectedMode(connectedInstrument.Side);
                return;
            }

            // Otherwise a message box appears only when the fitting view is active. In any other
            // view the error is only logged.
            if (CommunicationsUI.IsActiveViewFittingView)
            {
                IMessageUI messageBox = MessageUI.GetUIObject(errorMsg, UITranslator.GetString(InspireStrings.Title_ReadInstrument) + " - " + GetTranslatedSide(side), MessageButtons.OK, MessageIcon.Error);
                messageBox.Show();
            }
        }

        private static bool IsFittingDialogBased(FittingType fittingType)
        {
            switch (fittingType)
            {
                case FittingType.SetToShipSettings:
                case FittingType.SwapFitWithLiveFitting:
                case FittingType.SwapFitWithoutLiveFitting:
                case FittingType.ReceiverUpdate:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Null-safe wrapper used by the programmer failure handler. Unlike
        /// ForceLiveDisconnectedMode, it shows no warning.
        /// </summary>
        private void SetLiveDisconnectedMode(Side side, bool inLiveDisconnectedMode)
        {
            var instrument = GetInstrument(side);
            if (instrument != null)
            {
                instrument.SetLiveDisconnectedMode(inLiveDisconnectedMode);
            }
        }

        private void OnCommunicationsSystemFailure(object sender, CommunicationsSystemFailureEventArgs e)
        {
            // System failures can arrive on any thread, so the message is shown through the
            // dispatcher when needed. ErrorMessageManager keeps at most one box per category open.
            if (_beginInvoke.InvokeRequired)
            {
                _beginInvoke.BeginInvoke((Action)(() =>
                {
                    _errorMessageManager.Show(ErrorMessageManager.Category.CommunicationsSystemFailure, e.Error.Message, UITranslator.GetString(InspireStrings.Title_CommunicationsSystemFailure));
                }));
            }
            else
            {
                _errorMessageManager.Show(ErrorMessageManager.Category.CommunicationsSystemFailure, e.Error.Message, UITranslator.GetString(InspireStrings.Title_CommunicationsSystemFailure));
            }
        }

        /// <summary>
        /// Missing instruments count as not writing. The two flags are combined with a
        /// non-short-circuit OR.
        /// </summary>
        private bool IsWriteInProgress()
        {
            var instrumentLeft = GetInstrument(Side.Left);
            var instrumentRight = GetInstrument(Side.Right);
            var leftInstrument = false;
            var rightInstrument = false;

            if (instrumentLeft != null)
            {
                leftInstrument = instrumentLeft.WriteInProgress;
            }
            if (instrumentRight != null)
            {
                rightInstrument = instrumentRight.WriteInProgress;
            }

            return leftInstrument | rightInstrument;
        }

        /// <summary>
        /// Sides other than Left and Right translate to an empty string.
        /// </summary>
        private static string GetTranslatedSide(Side side)
        {
            string talkingAboutInstrument = string.Empty;
            if (side == Side.Left)
            {
                talkingAboutInstrument = UITranslator.GetString(InspireStrings.Side_Left);
            }
            else if (side == Side.Right)
            {
                talkingAboutInstrument = UITranslator.GetString(InspireStrings.Side_Right);
            }
            return talkingAboutInstrument;
        }

        #region Event Handlers

        /// <summary>
        /// The progress relays share one pattern: repost through BeginInvoke when off the UI
        /// thread, otherwise pass the arguments to the matching event if anyone subscribed.
        /// </summary>
        private void HandleFBCInitProgressEvent(object source, FBCInitProgressEventArgs e)
        {
            IBeginInvoke beginInvoke = BeginInvoke;
            if (beginInvoke.InvokeRequired)
            {
                beginInvoke.BeginInvoke(new Action<object, FBCInitProgressEventArgs>(HandleFBCInitProgressEvent), source, e);
            }
            else
            {
                if (_FeedbackCancelInitializationProgress is object)
                {
                    _FeedbackCancelInitializationProgress.Invoke(e);
                }
            }
        }

        private void HandleReceiverGainChangeProgressEvent(object source, ProgressEventArgs e)
        {
            IBeginInvoke beginInvoke = BeginInvoke;
            if (beginInvoke.InvokeRequired)
            {
                beginInvoke.BeginInvoke(new Action<object, ProgressEventArgs>(HandleReceiverGainChangeProgressEvent), source, e);
            }
            else
            {
                if (_ReceiverGainChangeProgress is object)
                {
                    _ReceiverGainChangeProgress.Invoke(e);
                }
            }
        }

        private void HandleSetToShipSettingsProgressEvent(object source, ProgressEventArgs e)
        {
            IBeginInvoke beginInvoke = BeginInvoke;
            if (beginInvoke.InvokeRequired)
            {
                beginInvoke.BeginInvoke(new Action<object, ProgressEventArgs>(HandleSetToShipSettingsProgressEvent), source, e);
            }
            else
            {
                if (_SetToShipSettingsProgress is object)
                {
                    _SetToShipSettingsProgress.Invoke(e);
                }
            }
        }


        /// <summary>
        /// Unlike the other progress relays, this one also passes the source object to subscribers.
        /// </summary>
        private void HandleFirmwareUpgradeProgressEvent(object source, HAFirmwareUpgradeProgressEventArgs e)
        {
            IBeginInvoke beginInvoke = BeginInvoke;
            if (beginInvoke.InvokeRequired)
            {
                beginInvoke.BeginInvoke(new Action<object, HAFirmwareUpgradeProgressEventArgs>(HandleFirmwareUpgradeProgressEvent), source, e);
            }
            else
            {
                if (_FirmwareUpgradeProgress is object)
                {
                    _FirmwareUpgradeProgress.Invoke(source, e);
                }
            }
        }

        /// <summary>
        /// Relays only the side and the connection status, not the whole event args.
        /// </summary>
        private void HandleInstrumentConnectionStatusChangedEvent(object source, InstrumentConnectionStatusEventArgs e)
        {
            IBeginInvoke beginInvoke = BeginInvoke;
            if (beginInvoke.InvokeRequired)
            {
                beginInvoke.BeginInvoke(new Action<object, InstrumentConnectionStatusEventArgs>(HandleInstrumentConnectionStatusChangedEvent), source, e);
                return;
            }
            InstrumentConnectionStatus connectionStatus = e.InstrumentConnectionStatus;
            if (_InstrumentConnectionStatusChanged is object)
            {
                _InstrumentConnectionStatusChanged.Invoke(e.Side, connectionStatus);
            }
        }

        private void HandleREMProgressEvent(object source, REMProgressEventArgs e)
        {
            IBeginInvoke beginInvoke = BeginInvoke;
            if (beginInvoke.InvokeRequired)
            {
                beginInvoke.BeginInvoke(new Action<object, REMProgressEventArgs>(HandleREMProgressEvent), source, e);
            }
            else
            {
                if (_RealEarMeasurementProgress is object)
                {
                    _RealEarMeasurementProgress.Invoke(e);
                }
            }
        }
        #endregion

		/// <summary>
		/// Win32 call that reads a value from an INI-style profile file into buffer, falling back
		/// to the given default when the key is absent.
		/// </summary>
		[DllImport("Kernel32.dll", EntryPoint = "GetPrivateProfileString")]
        private static extern int GetPrivateProfileString(string section, string key, string defaultValue, StringBuilder buffer, int bufferLength, string fileName);
        private void ValidateProgrammerHandle(string programmerHandle)
        {
            // The check runs only for handles that contain the marker text. This comparison is
            // case-sensitive, unlike the one in IsHIPROProgrammerConnected.
            int foundIndex = programmerHandle.IndexOf("HIPRO");
            if (foundIndex >= 0)
            {
                string sectionName = "MESWBOX.INI";

                StringBuilder buffer = new StringBuilder(256);
                // Reads the Install_COM_HOOK key from the Settings section with NO as the default
                // and a 256-character buffer. The variable named sectionName is passed as the file
                // name.
                GetPrivateProfileString("Settings", "Install_COM_HOOK", "NO", buffer, 256, sectionName);

                string result = buffer.ToString();
                // Only a YES value, in any case, leads to a warning, and that warning only goes to
                // the log.
                if (result.ToUpper(CultureInfo.InvariantCulture) == "YES")
                {
                    this._log.Warn(string.Format(CultureInfo.InvariantCulture, "Communications - Invalid {1} settings detected in the '{0}' configuration file.",
                                            sectionName, this.GetProgrammerToolTipText(programmerHandle)));
                }
            }
        }

        /// <summary>
        /// Always runs on the UI thread. The combined text from all builders decides the action.
        /// With no box open, a non-empty text opens one. With a box open, an empty text closes it
        /// and a non-empty text replaces its text.
        /// </summary>
        private void DisplayWarningMessages()
        {
            _beginInvoke.BeginInvoke(new Action((() =>
            {
                string message = _warningMessages.Message;

                if (_messageBox == null)
                {
                    if (message.Length > 0)
                    {
                        string caption = UITranslator.GetString(InspireStrings.Title_CommunicationsWarning);
                        _messageBox = MessageUI.GetUIObject(message, caption, MessageButtons.OK, MessageIcon.Warning);
                        _messageBox.Show();
                        // The field is reset once Show returns, which ends the window in which
                        // later calls update the box instead of opening a new one.
                        _messageBox = null;

                        // Once the message box is dismissed, we want to clear messages that have
                        // been handled but haven't had a chance to be replaced with a new warning
                        // message.

                        _warningMessages.Clear(Side.Left, true);
                        _warningMessages.Clear(Side.Right, true);
                    }
                }
                else
                {
                    // An empty combined text means every builder was cleared, so the open box is
                    // closed.
                    if (message.Length == 0)
                    {
                        _messageBox.Close();
                    }
                    else
                    {
                        _messageBox.Text = message;
                    }
                }
            })));
        }

        #region Private Classes
        private ExceptionHandler ExceptionHandlers
        {
            get
            {
                return _exceptionHandler;
            }
        }
        #endregion

        #region Programmer Recovery workflow access

        public bool SuppressProgrammerFailureEvent { get; set; }


        /// <summary>
        /// Starts the programmer recovery workflow for the failed agent and disconnects the aids of a wired programmer.
        /// </summary>
        /// <param name="failedAgent"></param>
        private void StartProgrammerRecovery(CommunicationAgent failedAgent, ProgrammerFailureType failureType, RemoteProgrammerError remoteError)
        {
            // Failure events from an agent that is no longer current, such as one replaced by
            // Reset, are ignored.
            if (failedAgent != _agent)
            {
                return;
            }

            // Execute ProgrammerRecoveryWorkflow
            if (_commWorkflowModel is object)
            {
                // ClearProgrammerInRecoveryFlag is passed to the workflow as an action. It clears
                // the agent's recovery mark for this handle if an agent still exists.
                _commWorkflowModel.BeginProgrammerRecoveryWorkflow(new CommunicationWorkflowModelData
                            {
                                AgentAdapter = new CommunicationAgentAdapter(_agent, this),
                                CurrentWirelessRFProfile = _currentWirelessRFProfile,
                                FailureType = failureType,
                                RemoteError = remoteError,
                                RunOnce = false,
                                RightInstrument = GetInstrument(Side.Right),
                                LeftInstrument = GetInstrument(Side.Left)
                            },
                            new Action(this.ClearProgrammerInRecoveryFlag));

                // Disconnnect Aids
                if (!IsProgrammerWireless())
                {
                    // For wired programmers, both aids are marked not connected and their agent
                    // state is cleared once recovery has begun.
                    if (_connectedInstruments[Side.Right] is object)
                    {
                        DisconnectAid(Side.Right);
                    }
                    if (_connectedInstruments[Side.Left] is object)
                    {
                        DisconnectAid(Side.Left);
                    }
                }
            }
        }

        private void ClearProgrammerInRecoveryFlag()
        {
            if (this.Agent is object)
            {
                this.Agent.ClearProgrammerInRecovery(this.ProgrammerHandle);
            }
        }

        /// <summary>
        /// Catch programmer failure events from the agent and start the programmer recovery on the UI thread.
        /// </summary>
        private void HandleProgrammerFailureEvent(object sender, ProgrammerFailureEventArgs e)
        {
            // The sender is cast to CommunicationAgent, so only an agent may raise this event.
            CommunicationAgent failedAgent = (CommunicationAgent)sender;
            BeginInvoke.BeginInvoke(() =>
            {
                // On the UI thread, both sides go into live disconnected mode before recovery
                // starts, and any CROS demo mode is aborted.
                SetLiveDisconnectedMode(Side.Right, true);
                SetLiveDisconnectedMode(Side.Left, true);

                if (IsInCrosDemoMode || IsExitingCrosDemoMode)
                {
                    _commUI.AbortDemoMode(true);
                }

                StartProgrammerRecovery(failedAgent, e.FailureType, e.RemoteProgrammerError);
            });
        }
        #endregion 

        #region Wireless Event Handling

        /// <summary>
        /// Each wireless handler reposts to the UI thread and then shows a message through
        /// ErrorMessageManager, which suppresses a second box of the same category while one is
        /// open.
        /// </summary>
        private void OnWirelessBatteryLow(object sender, BatteryLowEventArgs e)
        {
            IBeginInvoke beginInvoke = BeginInvoke;
            if (beginInvoke.InvokeRequired)
            {
                beginInvoke.BeginInvoke(new Action<object, BatteryLowEventArgs>(OnWirelessBatteryLow), sender, e);
                return;
            }
            _errorMessageManager.Show(ErrorMessageManager.Category.WirelessBatteryLow, UITranslator.GetString(InspireStrings.Err_BatteryLow), UITranslator.GetString(InspireStrings.Title_AidMemoryRead), MessageIcon.Warning);
        }

        private void OnWirelessChannelError(object sender, ChannelErrorEventArgs e)
        {
            IBeginInvoke beginInvoke = BeginInvoke;
            if (beginInvoke.InvokeRequired)
            {
                beginInvoke.BeginInvoke(new Action<object, ChannelErrorEventArgs>(OnWirelessChannelError), sender, e);
                return;
            }
            _errorMessageManager.Show(ErrorMessageManager.Category.WirelessChannelError, UITranslator.GetString(InspireStrings.Err_AnotherProgrammerConnected), UITranslator.GetString(InspireStrings.WirelessChannelError), MessageIcon.Error);
        }

        private void OnWirelessPowerOff(object sender, PowerOffEventArgs e)
        {
            IBeginInvoke beginInvoke = BeginInvoke;
            if (beginInvoke.InvokeRequired)
            {
                beginInvoke.BeginInvoke(new Action<object, PowerOffEventArgs>(OnWirelessPowerOff), sender, e);
                return;
            }
            var strInstrumentNoLongerCommWithProgrammer = UITranslator.GetString(InspireStrings.Err_InstrumentNoLongerCommWithProgrammer);
            var categoryOfError = ErrorMessageManager.Category.Unknown;
            var strReason = string.Empty;
            // Example: PowerKeyPressed builds the generic prefix, the power-key reason and the
            // restart hint. Unknown replaces the prefix with the power-off text and adds no
            // reason. A reason not listed keeps the prefix, adds nothing and uses the Unknown
            // category.
            switch (e.Reason)
            {
                case PowerOffReason.PowerKeyPressed:
                    strReason = UITranslator.GetString(InspireStrings.Err_InstrumentPowerOff_PowerKeyPressed);
                    categoryOfError = ErrorMessageManager.Category.WirelessPowerOff_PowerKeyPressed;
                    break;
                case PowerOffReason.IdleTimeElapsed:
                    strReason = UITranslator.GetString(InspireStrings.Err_InstrumentPowerOff_IdleTimeElapsed);
                    categoryOfError = ErrorMessageManager.Category.WirelessPowerOff_IdleTimeElapsed;
                    break;
                case PowerOffReason.InsertedInCharger:
                    strReason = UITranslator.GetString(InspireStrings.Err_InstrumentPowerOff_InsertedInCharger);
                    categoryOfError = ErrorMessageManager.Category.WirelessPowerOff_InsertedInCharger;
                    break;
                case PowerOffReason.SystemPowerOffCalled:
                    strReason = UITranslator.GetString(InspireStrings.Err_InstrumentPowerOff_SystemPowerOffCalled);
                    categoryOfError = ErrorMessageManager.Category.WirelessPowerOff_SystemPowerOffCalled;
                    break;
                case PowerOffReason.Unknown:
                    strInstrumentNoLongerCommWithProgrammer = UITranslator.GetString(InspireStrings.Err_InstrumentPowerOff);
                    strReason = string.Empty;
                    categoryOfError = ErrorMessageManager.Category.WirelessPowerOff_Unknown;
                    break;
            }
            var strInspireMadeThisError = UITranslator.GetString(InspireStrings.Err_PleaseRestartRFAid);
            // The three parts are joined with no separator, so any spacing must come from the
            // translated strings themselves.
            var strFinalMessage = strInstrumentNoLongerCommWithProgrammer + strReason + strInspireMadeThisError;
            //Prevent multiple alerts.
            _errorMessageManager.Show(categoryOfError, strFinalMessage, UITranslator.GetString(InspireStrings.WirelessChannelError), MessageIcon.Error);
        }

        private void OnWirelessSystemError(object sender, SystemErrorEventArgs e)
        {
            IBeginInvoke beginInvoke = BeginInvoke;
            if (beginInvoke.InvokeRequired)
            {
                beginInvoke.BeginInvoke(new Action<object, SystemErrorEventArgs>(OnWirelessSystemError), sender, e);
                return;
            }
            _errorMessageManager.Show(ErrorMessageManager.Category.WirelessSystemError, UITranslator.GetString(InspireStrings.Err_SystemError), UITranslator.GetString(InspireStrings.WirelessChannelError), MessageIcon.Error);
        }

        /// <summary>
        /// Keeps at most one message box per category. Show registers the box, shows it and removes
        /// the registration afterwards.
        /// </summary>
        private class ErrorMessageManager
        {
            public enum Category
            {
                Unknown,
                CommunicationsSystemFailure,
                WirelessBatteryLow,
                WirelessChannelError,
                WirelessPowerOff_PowerKeyPressed,
                WirelessPowerOff_IdleTimeElapsed,
                WirelessPowerOff_InsertedInCharger,
                WirelessPowerOff_SystemPowerOffCalled,
                WirelessPowerOff_Unknown,
                WirelessSystemError
            };

            /// <summary>
            /// Entries keyed by Category mark which categories currently have a box registered.
            /// </summary>
            private ArrayDictionary _messageBoxes = new ArrayDictionary(typeof(Category));
            private readonly CommunicationsMgr _commMgr;

            public ErrorMessageManager(CommunicationsMgr commMgr)
            {
                _commMgr = commMgr;
            }

            public void Show(Category category, string message, string caption, MessageIcon customMessageBoxIcon)
            {
                // A category that is already showing returns at once, so repeated failures of one
                // kind do not stack boxes.
                if (Contains(category))
                {
                    return;
                }

                IMessageUI messageBox = _commMgr.MessageUI.GetUIObject(message, caption, MessageButtons.OK, customMessageBoxIcon);
                Add(category, messageBox);
                messageBox.Show();
                // The suppression lasts only until Show returns.
                Remove(category);
            }

            public void Show(Category category, string message, string caption)
            {
                Show(category, message, caption, MessageIcon.None);
            }

            private bool Contains(Category category)
            {
                return _messageBoxes.Contains(category);
            }

            private void Remove(Category category)
            {
                if (Contains(category))
                {
                    _messageBoxes.Remove(category);
                }
            }

            private void Add(Category category, IMessageUI messageBox)
            {
                _messageBoxes.Add(category, messageBox);
            }
        }
        #endregion

        #region Warning Messages

        /// <summary>
        /// Joins the messages of the registered builders into one warning text, and clears per-side
        /// flags across all builders.
        /// </summary>
        private class WarningMessages
        {
            private readonly ArrayList _messageBuilders;

            public WarningMessages()
            {
                _messageBuilders = new ArrayList();
            }

            public void AddMessageBuilder(MessageBuilderBase MessageBuilder)
            {
                _messageBuilders.Add(MessageBuilder);
            }

            public void RemoveMessageBuilder(MessageBuilderBase MessageBuilder)
            {
                _messageBuilders.Remove(MessageBuilder);
            }

            /// <summary>
            /// Example: builders with texts A, empty and B give A, a blank line, then B. Only
            /// non-empty texts are joined, with two line breaks between them.
            /// </summary>
            public string Message
            {
                get
                {
                    var w = new StringBuilder();

                    foreach (MessageBuilderBase messageBuilder in _messageBuilders)
                    {
                        string message = messageBuilder.Message;
                        if (message.Length > 0)
                        {
                            if (w.Length > 0)
                            {
                                w.Append(Environment.NewLine);
                                w.Append(Environment.NewLine);
                            }
                            w.Append(message);
                        }
                    }
                    return w.ToString();
                }
            }

            /// <summary>
            /// Resets the message flag that indicates a particular message is active for a side.
            /// This is mainly used to clear out messages that have already been dismissed to get 
            /// them out of the queue for future displays.
            /// </summary>
            /// <param name="side">Side to clear messages for</param>
            public void Clear(Side side, bool forceClear)
            {
                // Each builder decides whether forceClear is needed; the base class ignores it.
                foreach (MessageBuilderBase messageBuilder in _messageBuilders)
                {
                    messageBuilder.ClearSideHasMessage(side, forceClear);
                }
            }

        }

        /// <summary>
        /// Tracks one flag per ear. Subclasses supply the three translated texts.
        /// </summary>
        private abstract class MessageBuilderBase
        {
            private bool _leftSideHasMessage;
            private bool _rightSideHasMessage;

            protected MessageBuilderBase()
            {
            }

            protected abstract string LeftSideMessage();

            protected abstract string RightSideMessage();

            protected abstract string BinauralMessage();

            /// <summary>
            /// Only Left and Right are accepted. Any other side throws ArgumentException, so
            /// callers must pass a single ear.
            /// </summary>
            public void SetSideHasMessage(Side side)
            {
                if (side == Side.Left)
                {
                    _leftSideHasMessage = true;
                }
                else if (side == Side.Right)
                {
                    _rightSideHasMessage = true;
                }
                else
                {
                    throw new ArgumentException("side");
                }
            }

            /// <summary>
            /// Resets the message flag that indicates a particular message is active for a side.  By default, 
            /// it just clears one of the bits, but can be overridden for other behavior that allows the message
            /// to remain even though the condition has been resolved.
            /// </summary>
            /// <param name="side">Side to clear messages for</param>
            public virtual void ClearSideHasMessage(Side side, bool forceClear)
            {
                // The base class clears the flag whatever forceClear says, and also rejects sides
                // other than Left and Right.
                if (side == Side.Left)
                {
                    _leftSideHasMessage = false;
                }
                else if (side == Side.Right)
                {
                    _rightSideHasMessage = false;
                }
                else
                {
                    throw new ArgumentException("side");
                }
            }

            /// <summary>
            /// Both flags set choose the binaural text. Otherwise the text for the one side that is
            /// set is used. Neither set gives an empty string, which WarningMessages skips.
            /// </summary>
            public string Message
            {
                get
                {
                    if (_leftSideHasMessage && _rightSideHasMessage)
                    {
                        return BinauralMessage();
                    }
                    if (_leftSideHasMessage)
                    {
                        return LeftSideMessage();
                    }
                    if (_rightSideHasMessage)
                    {
                        return RightSideMessage();
                    }

                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// All three texts are the same string, so the side only decides whether a message exists.
        /// </summary>
        private class AidInTestModeMessageBuilder : MessageBuilderBase
        {
            protected override string BinauralMessage()
            {
                return UITranslator.GetString(InspireStrings.Err_AidInTestMode);
            }

            protected override string LeftSideMessage()
            {
                return UITranslator.GetString(InspireStrings.Err_AidInTestMode);
            }

            protected override string RightSideMessage()
            {
                return UITranslator.GetString(InspireStrings.Err_AidInTestMode);
            }
        }

        private class AidNoLongerConnectedMessageBuilder : MessageBuilderBase
        {
            protected override string BinauralMessage()
            {
                return UITranslator.GetString(InspireStrings.Err_InstrumentsCannotBeReached);
            }

            protected override string LeftSideMessage()
            {
                return UITranslator.GetString(InspireStrings.Err_InstrumentCannotBeReached_Left);
            }

            protected override string RightSideMessage()
            {
                return UITranslator.GetString(InspireStrings.Err_InstrumentCannotBeReached_Right);
            }

            /// <summary>
            /// Keeps its flags unless forceClear is true, so the aid-unreachable warning survives
            /// ordinary clears. DisplayWarningMessages clears with force after the box is closed.
            /// </summary>
            public override void ClearSideHasMessage(Side side, bool forceClear)
            {
                if (forceClear)
                {
                    base.ClearSideHasMessage(side, true);
                }
            }
        }

        private class FirmwareNotSupportedMessageBuilder : MessageBuilderBase
        {
            protected override string BinauralMessage()
            {
                return UITranslator.GetString(InspireStrings.Err_NewerVersionRequired_Both);
            }

            protected override string LeftSideMessage()
            {
                return UITranslator.GetString(InspireStrings.Err_NewerVersionRequired_Left);
            }

            protected override string RightSideMessage()
            {
                return UITranslator.GetString(InspireStrings.Err_NewerVersionRequired_Right);
            }
        }

        private class WirelessAidCouldNotConnectMessageBuilder : MessageBuilderBase
        {
            protected override string BinauralMessage()
            {
                return UITranslator.GetString(InspireStrings.Err_Cannot_Connect_Both);
            }

            protected override string LeftSideMessage()
            {
                return UITranslator.GetString(InspireStrings.Err_Cannot_Connect_Left);
            }

            protected override string RightSideMessage()
            {
                return UITranslator.GetString(InspireStrings.Err_Cannot_Connect_Right);
            }
        }

        /// <summary>
        /// The message texts are format strings that take the translated product name.
        /// </summary>
        private class ApplicationUpgradeNeededMessageBuilder : MessageBuilderBase
        {
            protected override string BinauralMessage()
            {
                string formatString = UITranslator.GetString(InspireStrings.Unsupported_Development_Version_MessageFormat);
                return FormatStringWithApplicationName(formatString);
            }

            protected override string LeftSideMessage()
            {
                string formatString = UITranslator.GetString(InspireStrings.Unsupported_Development_Version_Left_MessageFormat);
                return FormatStringWithApplicationName(formatString);
            }

            protected override string RightSideMessage()
            {
                string formatString = UITranslator.GetString(InspireStrings.Unsupported_Development_Version_Right_MessageFormat);
                return FormatStringWithApplicationName(formatString);
            }

            /// <summary>
            /// Inserts the translated product name into the format string's first placeholder,
            /// using the current culture.
            /// </summary>
            private static string FormatStringWithApplicationName(string inputString)
            {
                string applicationName = UITranslator.GetString(InspireStrings.Full_Product_Name);
                return string.Format(CultureInfo.CurrentCulture, inputString, applicationName);
            }
        }
        #endregion
        #region Inner Classes

        #region Exception Handlers

        /// <summary>
        /// Link in a chain of responsibility. Each handler decides whether it has dealt with an
        /// exception, and the manager follows NextHandler links until one answers yes.
        /// </summary>
        private abstract class ExceptionHandler
        {
            private ExceptionHandler _nextNandler;

            public abstract bool HandleExceptionIfNeeded(ConnectedInstrument instrument, string errorMsg, Exception exception);

            /// <summary>
            /// Returns the successor rather than this handler, which lets Chain calls be written
            /// one after another to extend the chain.
            /// </summary>
            public ExceptionHandler Chain(ExceptionHandler successor)
            {
                if (successor is null)
                {
                    throw new ArgumentNullException("successor");
                }

                return _nextNandler = successor;
            }

            /// <summary>
            /// Clears the links recursively from the tail back to this handler, leaving this
            /// handler with no successor.
            /// </summary>
            public void Unchain()
            {
                if (_nextNandler is null)
                {
                    return;
                }

                _nextNandler.Unchain();
                _nextNandler = null;
            }

            public ExceptionHandler NextHandler
            {
                get
                {
                    return _nextNandler;
                }
            }
        }

        /// <summary>
        /// Used only as the fixed head of the chain. It never handles anything.
        /// </summary>
        private class NoopHandler : ExceptionHandler
        {
            public override bool HandleExceptionIfNeeded(ConnectedInstrument instrument, string errorMsg, Exception exception)
            {
                return false;
            }
        }

        private class IgnoreErrorHandler : ExceptionHandler
        {
            public override bool HandleExceptionIfNeeded(ConnectedInstrument instrument, string errorMsg, Exception exception)
            {
                // Claims the exception, with no message, when the side is in live disconnected
                // mode, unless it is one of five aid problems the user must see. It always claims
                // programmer-not-responding, null instrument handle, invalid memory index and
                // aborted operations.
                return
                    (instrument.InLiveDisconnectedMode &&
                        !(exception is REM2ccReferenceDataInvalidException ||
                        exception is AidInTestModeException ||
                        exception is AidNotReadyToBeFitException ||
                        exception is AidNeedsNewVersionOfInspireException ||
                        exception is AidAndCatalogNotCompatibleException))
                    || exception is ProgrammerNotRespondingException
                    || exception is InstrumentHandleNullException
                    || exception is MemoryIndexInvalidException
                    || exception is OperationAbortedException
                    ;
            }
        }

        private class NoInstrumentErrorHandler : ExceptionHandler
        {
            private readonly CommunicationsMgr _commMgr;

            public NoInstrumentErrorHandler(CommunicationsMgr commMgr)
            {
                _commMgr = commMgr;
            }

            public override bool HandleExceptionIfNeeded(ConnectedInstrument instrument, string errorMsg, Exception exception)
            {
                BasicLogManager.GetLogger(this.GetType()).Info("NoInstrumentErrorHandler is handling the following exception:", exception);

                // Connection timeouts are always claimed. Only the way the user is told differs.
                if (exception is InitiateWirelessConnectionTimeoutException)
                {
                    bool foundError = false;

                    // Searches the whole inner-exception chain, so a HybridIdNotFoundException
                    // wrapped at any depth counts.
                    for (var ex = exception.InnerException; ex != null; ex = ex.InnerException)
                    {
                        if (ex is HybridIdNotFoundException)
                        {
                            foundError = true;
                            break;
                        }
                    }

                    // Example: a right-side timeout that wraps a HybridIdNotFoundException shows
                    // the right-aid message in an immediate box. Without that inner exception, the
                    // side is added to the could-not-connect warning instead.
                    if (foundError)
                    {
                        var wirelessException = (InitiateWirelessConnectionTimeoutException)exception;

                        if (Side.Right == wirelessException.Side)
                        {
                            errorMsg = UITranslator.GetString(InspireStrings.Err_Cannot_Connect_to_right_Aid);
                        }
                        else if (Side.Left == wirelessException.Side)
                        {
                            errorMsg = UITranslator.GetString(InspireStrings.Err_Cannot_Connect_to_Left_Aid);
                        }

                        IMessageUI messageBox = _commMgr.MessageUI.GetUIObject(errorMsg, UITranslator.GetString(InspireStrings.Title_Warning), MessageButtons.OK, MessageIcon.Error);
                        messageBox.Show();
                    }
                    else
                    {
                        // SetSideHasMessage throws ArgumentException if the timeout exception
                        // names a side other than Left or Right.
                        var wirelessException = (InitiateWirelessConnectionTimeoutException)exception;
                        _commMgr._wirelessAidCouldNotConnectMessageBuilder.SetSideHasMessage(wirelessException.Side);
                        _commMgr.DisplayWarningMessages();
                    }

                    return true;
                }

                // For address errors, the exception's own message replaces errorMsg.
                if (exception is InitiateWirelessConnectionAddressException)
                {
                    errorMsg = exception.Message;
                    IMessageUI messageBox = _commMgr.MessageUI.GetUIObject(errorMsg, UITranslator.GetString(InspireStrings.Title_Warning), MessageButtons.OK, MessageIcon.Error);
                    messageBox.Show();
                    return true;
                }

                if (exception is PresentToneFailureException)
                {
                    IMessageUI messageBox = _commMgr.MessageUI.GetUIObject(errorMsg, UITranslator.GetString(InspireStrings.Title_PresentTone), MessageButtons.OK, MessageIcon.Error);
                    messageBox.Show();
                    return true;
                }

                if (exception is ResetAidSideFailureException)
                {
                    IMessageUI messageBox = _commMgr.MessageUI.GetUIObject(errorMsg, UITranslator.GetString(InspireStrings.Title_ResetAidSide), MessageButtons.OK, MessageIcon.Error);
                    messageBox.Show();
                    return true;
                }

                if (exception is SetRFProfileFailureException)
                {
                    IMessageUI messageBox = _commMgr.MessageUI.GetUIObject(errorMsg, UITranslator.GetString(InspireStrings.SetRFProfileRetried), MessageButtons.OK, MessageIcon.Error);
                    messageBox.Show();
                    return true;
                }

                return false;
            }
        }

        private class StandardErrorHandler : ExceptionHandler
        {
            private readonly CommunicationsMgr _commMgr;
            private readonly IBasicLog _standardErrorHandlerLog = BasicLogManager.GetLogger(typeof(StandardErrorHandler));
            public StandardErrorHandler(CommunicationsMgr commMgr)
            {
                _commMgr = commMgr;
            }

            public override bool HandleExceptionIfNeeded(ConnectedInstrument instrument, string errorMsg, Exception exception)
            {
                var side = instrument.Side;
                // Firmware, development-version and test-mode problems go to the shared warning
                // builders, so the messages for both ears can merge into one box.
                if (exception is FirmwareDefinitionException)
                {
                    _commMgr._firmwareNotSupportedMessageBuilder.SetSideHasMessage(side);
                    _commMgr.DisplayWarningMessages();
                    return true;
                }
                else if (exception is MdaHasInvalidDevelopmentVersionException)
                {
                    _commMgr._applicationUpgradeNeededMessageBuilder.SetSideHasMessage(side);
                    _commMgr.DisplayWarningMessages();
                    return true;
                }
                else if (exception is AidInTestModeException)
                {
                    _commMgr._aidInTestModeMessageBuilder.SetSideHasMessage(side);
                    _commMgr.DisplayWarningMessages();
                    return true;
                }
                else if (exception is MdaFormatException)
                {
                    IMessageUI messageBox = _commMgr.MessageUI.GetUIObject(errorMsg, UITranslator.GetString(InspireStrings.Title_ReadInstrument) + " - " + GetTranslatedSide(side), MessageButtons.OK, MessageIcon.Error);
                    messageBox.Show();
                    return true;
                }
                else if (exception is IOIntegrityException)
                {
                    // The detailed integrity exception is logged. The user sees the translated
                    // checksum text for the side.
                    _standardErrorHandlerLog.Info(string.Format(CultureInfo.InvariantCulture, "Communications - Exception for {0} side: {1} - {2}",
                                                            side, exception.Message, "Log details on this checksum error but display different message to the user"), exception);
                    string errorTextForUser = exception.Message;
                    if (Side.Right == side)
                    {
                        errorTextForUser = UITranslator.GetString(InspireStrings.Err_Checksum_Right);
                    }
                    else if (Side.Left == side)
                    {
                        errorTextForUser = UITranslator.GetString(InspireStrings.Err_Checksum_Left);
                    }

                    IMessageUI messageBox = _commMgr.MessageUI.GetUIObject(errorTextForUser, UITranslator.GetString(InspireStrings.Title_ReadInstrument) + " - " + GetTranslatedSide(side), MessageButtons.OK, MessageIcon.Error);
                    messageBox.Show();
                    return true;
                }
                else
                {
                    // In this branch a recognised exception is handled and, by default, puts the
                    // side into live disconnected mode. The REM reference data case stays
                    // connected. Unknown exceptions are passed on unhandled.
                    bool isHandled = true;
                    bool disconnect = true;

                    if (exception is REM2ccReferenceDataInvalidException)
                    {
                        IMessageUI messageBox = _commMgr.MessageUI.GetUIObject(errorMsg, UITranslator.GetString(InspireStrings.Title_Warning), MessageButtons.OK, MessageIcon.Exclamation);
                        messageBox.Show();
                        // Besides the warning box, this case is also reported to the
                        // unhandled-exception manager.
                        UnhandledExceptionManager.Instance.HandleUnhandledException(exception);
                        disconnect = false;
                    }
                    else if (exception is AidNotReadyToBeFitException)
                    {
                        IMessageUI messageBox = _commMgr.MessageUI.GetUIObject(errorMsg, UITranslator.GetString(InspireStrings.Title_Warning), MessageButtons.OK, MessageIcon.Error);
                        messageBox.Show();
                    }
                    else if (exception is AidNeedsNewVersionOfInspireException || exception is AidAndCatalogNotCompatibleException)
                    {
                        IMessageUI messageBox = _commMgr.MessageUI.GetUIObject(errorMsg, UITranslator.GetString(InspireStrings.Title_Warning), MessageButtons.OK, MessageIcon.Error);
                        messageBox.Show();
                    }
                    else if (exception is ToneSequenceMapDataNotFoundException)
                    {
                        string badDataMessage = (side == Side.Left) ? UITranslator.GetString(InspireStrings.Err_Left_TSM_Failure) : UITranslator.GetString(InspireStrings.Err_Right_TSM_Failure);
                        IMessageUI messageBox = _commMgr.MessageUI.GetUIObject(badDataMessage, UITranslator.GetString(InspireStrings.Title_Warning), MessageButtons.OK, MessageIcon.Error);
                        messageBox.Show();
                    }
                    else if (exception is InstrumentNotRespondingException)
                    {
                        // In a CROS fitting the instrument-not-responding message is not shown.
                        if (!_commMgr.IsCrosFitting())
                        {
                            _commMgr._aidNoLongerConnectedMessageBuilder.SetSideHasMessage(instrument.Side);
                            _commMgr.DisplayWarningMessages();
                        }
                    }
                    else
                    {
                        isHandled = false;
                        disconnect = false;
                    }

                    // Every recognised case except the REM reference data case ends with the side
                    // in live disconnected mode, including a CROS not-responding error that showed
                    // nothing.
                    if (disconnect)
                    {
                        instrument.SetLiveDisconnectedMode(true);
                    }
                    return isHandled;
                }
            }
        }

        private class AidDisconnectedHandler : ExceptionHandler
        {
            private readonly CommunicationsMgr _commMgr;

            public AidDisconnectedHandler(CommunicationsMgr commMgr)
            {
                _commMgr = commMgr;
            }

            public override bool HandleExceptionIfNeeded(ConnectedInstrument instrument, string errorMsg, Exception exception)
            {

                Side side = instrument.Side;
                InstrumentConnectionStatus lastStatus = _commMgr._agent.GetLastInstrumentConnectionStatus(side);

                // Claims the exception when the side is in a live fitting, or for integrity or
                // programmer exceptions on any side. It forces live disconnected mode only if the
                // side is not already in it, and ForceLiveDisconnectedMode's own rules decide
                // whether a warning appears.
                if (instrument.IsInLiveFitting || exception is IOIntegrityException || exception is ProgrammerException)
                {
                    // ProgrammerException Exceptions fire when the port is no longer valid.  This can happen after a bluetooth drop.
                    if (!instrument.InLiveDisconnectedMode)
                    {
                        _commMgr.ForceLiveDisconnectedMode(side);
                    }
                    return true; // handled
                }

                return false;
            }
        }

        private class NotSupportedHandler : ExceptionHandler
        {
            private readonly CommunicationsMgr _commMgr;

            public NotSupportedHandler(CommunicationsMgr commMgr)
            {
                _commMgr = commMgr;
            }

            public override bool HandleExceptionIfNeeded(ConnectedInstrument instrument, string errorMsg, Exception exception)
            {
                if (!(exception is System.NotSupportedException))
                {
                    return false;
                }

                BasicLogManager.GetLogger(this.GetType()).Info("NotSupportedHandler is handling the following exception:", exception);
                // A NotSupportedException with an empty message is not handled here. Because this
                // handler is last in the chain, such an exception falls back to the dialog-based
                // and fitting-view logic in HandleExceptionIfNeeded.
                if (!string.IsNullOrEmpty(errorMsg))
                {
                    IMessageUI messageBox = _commMgr.MessageUI.GetUIObject(errorMsg, UITranslator.GetString(InspireStrings.Title_ReadInstrument) + " - " + GetTranslatedSide(instrument.Side), MessageButtons.OK, MessageIcon.Error);
                    messageBox.Show();
                    return true;
                }

                return false;
            }
        }
        #endregion

        internal delegate void TriggerCallback();
        #endregion

        /// <summary>
        /// Only the BLEProgrammer type runs diagnostics. Every other type, including the other
        /// BLE-family types, gets null.
        /// </summary>
        public int[] PerformWirelessEnvironmentDiagnostics()
        {
            if (ProgrammerHandleParser.ParseHandle(_programmerHandle).ProgrammerType != ProgrammerType.BLEProgrammer)
            {
                return null;
            }
            return _agent.PerformWirelessEnvironmentDiagnostics(null, null, false);
        }

        /// <summary>
        /// Exposes the workflow model, which is null before Startup.
        /// </summary>
        public ICommunicationWorkFlowModel ICommunicationWorkFlowModel
        {
            get { return _commWorkflowModel; }
        }

        /// <summary>
        /// Marks the side NotConnected on its instrument first, then clears the agent's state for
        /// that side if an agent exists.
        /// </summary>
        public void DisconnectAid(Side side)
        {
            this._log.Info("CommunicationsMgr:DisconnectAid - " + side);
            GetInstrument(side).UpdateInstrumentConnectionStatus(InstrumentConnectionStatus.NotConnected);
            _agent?.ClearCurrentInstrumentState(side);
        }

        /// <summary>
        /// Overrides the incomplete read flag of every instrument that has firmware upgrade information.
        /// </summary>
        public void OverrideIncompleteReadFlagDueToFFU()
        {
            // Only instruments that carry firmware upgrade information have their incomplete-read
            // flag overridden.
            foreach (var instrument in _connectedInstruments.Values)
            {
                if (instrument?.FirmwareUpgradeInfo != null)
                {
                    instrument?.OverrideIncompleteReadFlagDueToFFU();
                }
            }
        }

        /// <summary>
        /// Set/Get whether the UI is in the state of starting a fitting
        /// </summary>
        public bool FittingStarting
        {
            // Both accessors pass straight through to the communications UI, so they need Startup.
            set { _commUI.FittingStarting = value; }
            get { return _commUI.FittingStarting; }
        }

        /// <summary>
        /// Reset to false by StartNewFitting. Outside callers set it.
        /// </summary>
        public bool DontFullyProcessInstrumentDueToFactoryReset { get; set; }

		#endregion
	}
}
