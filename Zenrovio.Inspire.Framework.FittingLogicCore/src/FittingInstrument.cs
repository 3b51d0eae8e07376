/*
 * Manages one side (left or right) of a fitting around a bound IAudiologyInstrument. It owns the
 * per-side managers, builds memory-level fitting adjustments when an instrument is bound, and
 * tracks which memory is current. Change notifications are batched: the Force*Event methods and
 * NotifyBestFitRequested set pending flags, EventTransaction keeps a nesting count, and
 * FirePendingEvents raises one FittingDataChanged when the outermost transaction closes, clearing
 * the cached target and model curves. Background adjustments go through DispatchTask, which runs
 * operations on _AIThreadCopy from a serialized snapshot kept in MostRecentState, then hands the
 * final state to BeginInvoker, which delivers it to UpdateUIWithCompletedBackgroundCalculation.
 * BindToInstrument must run before most members are usable, and Dispose undoes the constructor's
 * subscriptions.
 */
using log4net;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.BestFit;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using ModelChangedEventArgs = Zenrovio.Hia.Engineering.Instrument.ModelChangedEventArgs;
using Zenrovio.Hia.Audiology.Instrument.InstrumentServices;
using Zenrovio.Hia.Audiology.TargetGeneration;
using Zenrovio.Hia.Fitting.Undo;
using Zenrovio.Inspire.Framework.Communications;
using Zenrovio.Inspire.Framework.FittingLogicCore.AcousticPlumbing;
using Zenrovio.Inspire.Framework.FittingLogicCore.FittingAdjustments;
using Zenrovio.Inspire.Framework.FittingLogicCore.Managers;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.Remoting;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    public partial class FittingInstrument : IDisposable
    {
        /// <summary>
        /// Delivers finished background work to UpdateUIWithCompletedBackgroundCalculation. Only
        /// the five-argument constructor supplies it; the shorter constructor passes null through.
        /// </summary>
        IBeginInvoke BeginInvoker;

        /// <summary>
        /// used by logger and status so that multiple threads can use this class
        /// </summary>
        public InstrumentTaskScheduler Scheduler;

        /// <summary>
        /// Instrument on which scheduled InstrumentAction delegates run. Each action reloads it
        /// from MostRecentState when the state is dirty and serializes it back afterwards, so it
        /// never shares live objects with Instrument. UnbindFromInstrumentEvents and Dispose both
        /// dispose it.
        /// </summary>
        public IAudiologyInstrument _AIThreadCopy;

        /// <summary>
        /// Latest serialized instrument state, produced by SerializeAsObject. Both the UI thread
        /// and scheduler tasks read and write it, so access goes through MostRecentState.
        /// </summary>
        private object _MostRecentState;
        /// <summary>
        /// Both accessors lock _statelock. Every write also marks _StateIsDirty, so the next
        /// background action deserializes the snapshot into _AIThreadCopy before it runs.
        /// </summary>
        internal object MostRecentState
        {
            get
            {
                lock (_statelock)
                {
                    return _MostRecentState;
                }
            }
            set
            {
                lock (_statelock)
                {
                    _StateIsDirty = true;
                    _MostRecentState = value;
                }
            }
        }

        /// <summary>
        /// Starts true so that the first background action loads the snapshot. Any write to
        /// MostRecentState sets it again, and only UpdateUIWithCompletedBackgroundCalculation
        /// clears it. CreateAction reads it without taking _statelock.
        /// </summary>
        private bool _StateIsDirty = true;


        /// <summary>
        /// Number of dispatched actions that have not yet finished, guarded by _countLock. Only the
        /// action that brings it back to zero posts a UI update, so a burst of adjustments produces
        /// a single refresh.
        /// </summary>
        private int ActionCount;
        private readonly object _statelock = new object();
        private readonly object _countLock = new object();

        /// <summary>
        /// Target gap of 400 ms between the last dispatched adjustment and the UI update, applied
        /// only to actions created with delayThread true.
        /// </summary>
        static readonly TimeSpan animationTime = new TimeSpan(400 * TimeSpan.TicksPerMillisecond);
        /// <summary>
        /// Time of the most recent DispatchTask call, written under _countLock. The delayed UI
        /// update measures its wait from here.
        /// </summary>
        private DateTime LastAdjustment;

        /// <summary>
        /// Chains to the full constructor with no binaural services and no invoker, then installs
        /// DummyBinauralFittingServices when the caller passed none. Later code can then use
        /// _BinauralFittingServices.OldMemoryEnvironmentService without a null check. The early
        /// return only skips the second assignment.
        /// </summary>
        public FittingInstrument(Side side, TargetManager targetManager, ICommunicationsServiceProvider commServices, IBinauralFittingServices binauralFittingServices = null)
            : this(side, targetManager, commServices, null, null)
        {
            if (binauralFittingServices == null)
            {
                _BinauralFittingServices = new DummyBinauralFittingServices();
                return;
            }
            _BinauralFittingServices = binauralFittingServices;
        }

        /// <summary>
        /// Rejects any side other than Left or Right. It then creates the side's communication
        /// provider and every manager, and subscribes to connection-status events. A caller using
        /// this overload directly may leave _BinauralFittingServices null.
        /// </summary>
        public FittingInstrument(Side side, TargetManager targetManager, ICommunicationsServiceProvider commServices, IBinauralFittingServices binauralFittingServices, IBeginInvoke beginInvoker)
        {
            if (side != Side.Left && side != Side.Right)
            {
                throw new ArgumentException("Side must be Left or Right", "side");
            }

            // UnobservedTaskException is a static event, so the handler keeps this instance
            // reachable until Dispose removes it.
            TaskScheduler.UnobservedTaskException += TaskScheduler_UnobservedTaskException;

            _Side = side;
            _FittingSupportedSide = side;
            _BinauralFittingServices = binauralFittingServices;
            _TargetManager = targetManager;
            // The provider is created with this instance. ReadCompleteState,
            // CanCommunicateWithLiveInstrument and memory activation all query interfaces on it.
            _SideCommServices = commServices.CreateFittingInstrumentCommunicationsServiceProvider(this);
            _Memory = new FittingMemory(this);
            _ModelAndTargetParams = new ModelAndTargetParameters(this, _TargetManager);
            _BestFitter = new BestFitter(this);
            _AcousticPlumbingSideManager = new AcousticPlumbingSideManager(this);
            _AcousticOptionsSideManager = new AcousticOptionsSideManager(this);
            _ReceiverChangeSideManager = new ReceiverChangeSideManager(this);
            _DataLogSideManager = new DataLogSideManager(this, commServices);
            _MuteSideManager = new MuteSideManager(this);
            _TinnitusManager = new TinnitusManager();
            _RemSideManager = new RemSideManager(this);
            this.MaxStableGainDataProvider = new MaxStableGainDataProvider(this);
            // Has to follow the lines that create the plumbing and options managers, because the
            // properties passed here only return those fields.
            this.SelfDiagnosisSideManager = new SelfDiagnosisSideManager(this, AcousticPlumbingSideManager, AcousticOptionSideManager);
            this.AutoRealEarMeasurementDataManager = new AutoRealEarMeasurementDataManager(this);

            // The two subscriptions below are removed in Dispose. They relay connection changes as
            // SameInstrumentConnectedChanged and ReadCompleteStateChanged.
            _SideCommServices.GetInterface<ISideConnectionStatusServices>().LiveDisconnectedModeChanged += IInstrumentConnectionStatus_LiveDisconnectedModeChanged;
            _SideCommServices.GetInterface<ISideConnectionStatusServices>().InitialReadCompleteChanged += InstrumentConnectionStatus_InitialReadCompleteChanged;

            BeginInvoker = beginInvoker;
            Scheduler = new InstrumentTaskScheduler();
            CloudInformation = new FittingInstrumentCloudInformation();
        }

        /// <summary>
        /// Queues one instrument operation on Scheduler. On first use it seeds MostRecentState from
        /// the bound Instrument, so an instrument must already be bound. The action is built with
        /// delayThread false, so the UI update is posted as soon as the last pending action
        /// finishes.
        /// </summary>
        public void DispatchTask(InstrumentAction instrumentOperation)
        {

            if (MostRecentState == null)
            {
                MostRecentState = Instrument.SerializeAsObject();
            }

            Action work = CreateAction(instrumentOperation, false);

            lock (_countLock)
            {
                // The count is raised before the task starts, so it already includes this action
                // when the action's own decrement runs. LastAdjustment is stamped in the same
                // locked step.
                ActionCount++;
                LastAdjustment = DateTime.Now;
            }

            Task.Factory.StartNew(work, CancellationToken.None, TaskCreationOptions.None, Scheduler);
        }



        /// <summary>
        /// Returns the closure that runs on the scheduler. It reloads _AIThreadCopy if dirty,
        /// applies the operation, and writes the result back to MostRecentState. It then decrements
        /// ActionCount under _countLock. The operation's bool result does not affect what follows.
        /// </summary>
        private Action CreateAction(InstrumentAction instrumentOperation, bool delayThread)
        {
            return () =>
            {
                // Because every action's own write-back marks the state dirty, each queued action
                // reloads the snapshot. The copy therefore always starts from the newest state,
                // including changes that UpdateState captured on the UI side.
                if (_StateIsDirty)
                {
                    _AIThreadCopy.DeserializeObject(MostRecentState);
                }
                bool success = instrumentOperation(_AIThreadCopy);


                MostRecentState = _AIThreadCopy.SerializeAsObject();
                lock (_countLock)
                {
                    // Example: three quick DispatchTask calls raise the count to 3. The first two
                    // actions drop it to 2 and then 1 and post nothing. The third reaches 0,
                    // builds ModelOutputCurves from the thread copy, and posts the final state
                    // together with those curves.
                    if (--ActionCount == 0)
                    {
                        ModelOutputCurves mc = new ModelOutputCurves(_AIThreadCopy, 0);
                        TimeSpan elapsedTime = DateTime.Now.Subtract(LastAdjustment);
                        if (delayThread)
                        {
                            // Remaining part of the 400 ms window, clamped at zero. Example: 150
                            // ms after LastAdjustment, 400 − 150 = 250, so the timer fires after
                            // 250 ms. At 500 ms the difference is negative and the delay becomes
                            // 0.
                            long duration = Math.Max((animationTime - elapsedTime).CompareTo(TimeSpan.Zero) >= 0 ? (animationTime - elapsedTime).Milliseconds : 0, 0);
                            // One-shot timer, since the period is -1. The callback reads
                            // MostRecentState when it fires, not when it is scheduled, but the
                            // curves in mc are fixed at creation.
                            System.Threading.Timer delayTimer = new System.Threading.Timer(_ =>
                            {
                                BeginInvoker.BeginInvoke<object, ModelOutputCurves>(UpdateUIWithCompletedBackgroundCalculation, MostRecentState, mc);
                            }, null, duration, -1);
                        }
                        else
                        {
                            // No delay is requested, so the final state and curves are posted
                            // right away.
                            BeginInvoker.BeginInvoke<object, ModelOutputCurves>(UpdateUIWithCompletedBackgroundCalculation, MostRecentState, mc);
                        }
                    }
                }
            };
        }

        /// <summary>
        /// Catches unobserved task exceptions for the whole process, not just this instrument. It
        /// shows the inner exception's stack trace in a message box and marks the exception
        /// observed so the runtime takes no further action.
        /// </summary>
        private void TaskScheduler_UnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
        {
            MessageBox.Show(e.Exception.InnerException.StackTrace);
            e.SetObserved();
        }

        /// <summary>
        /// Runs where BeginInvoker delivers it and loads a background result into Instrument inside
        /// one event transaction. Listeners then get a single FittingDataChanged when the
        /// transaction closes. UpdateState is detached for the duration, so undo-stack
        /// notifications raised during the load cannot re-serialize Instrument into
        /// MostRecentState. Holding _countLock also makes a background action wait before its final
        /// count step.
        /// </summary>
        public void UpdateUIWithCompletedBackgroundCalculation(object state, ModelOutputCurves mc)
        {
            lock (_countLock)
            {
                GlobalFittingData.Instance.UndoMgr.UndoStackChanged -= UpdateState;
                using (CreateEventTransaction())
                {
                    // Set around the deserialize so ModelAndTargetParameters can tell this load
                    // apart from an ordinary change. It is reset before the transaction is
                    // disposed.
                    this.ModelAndTargetParameters.IgnoreDeserializeEvent = true;
                    this.Instrument.DeserializeObject(state);

                    // apply computed model curves only if no other state has been modified between start of calc and completion as calc only provides model curve data:
                    if ((mc != null) && (true == (_TransactionCounter == 1)))
                    {
                        _ModelCurvesChangedPending = false;
                        _CachedModelCurves[typeof(ModelOutputCurves)] = mc;
                    }

                    this.ModelAndTargetParameters.IgnoreDeserializeEvent = false;
                }
                // The thread copy now matches the loaded state, so the next action skips the
                // reload unless MostRecentState is written again first.
                _StateIsDirty = false;
                GlobalFittingData.Instance.UndoMgr.UndoStackChanged += UpdateState;
            }
        }

        /// <summary>
        /// Handler for undo-stack changes on the UI side. It re-snapshots Instrument, and through
        /// the property setter marks the state dirty so the next background action starts from it.
        /// </summary>
        private void UpdateState(object sender, EventArgs e)
        {
            MostRecentState = Instrument.SerializeAsObject();
        }

        /// <summary>
        /// Wraps the supplied delegate in a ThreadedUpDownAdjustment bound to this instance, so its
        /// changes can travel the background path above.
        /// </summary>
        public IUpDownAdjustment GetThreadedUpDownAdjustment(GetUpDownAdjustment getAdjustment)
        {
            return new ThreadedUpDownAdjustment(this, getAdjustment);
        }

        #region IDisposable

        /// <summary>
        /// Reverses the constructor's subscriptions, including the static UnobservedTaskException
        /// handler. It unbinds the memory and then the instrument, disposes the parameter and mute
        /// managers, and drops the thread copy.
        /// </summary>
        public void Dispose()
        {
            TaskScheduler.UnobservedTaskException -= TaskScheduler_UnobservedTaskException;
            SideCommServices.GetInterface<ISideConnectionStatusServices>().LiveDisconnectedModeChanged -= IInstrumentConnectionStatus_LiveDisconnectedModeChanged;
            _SideCommServices.GetInterface<ISideConnectionStatusServices>().InitialReadCompleteChanged -= InstrumentConnectionStatus_InitialReadCompleteChanged;

            // Releases the current memory's bindings before the instrument itself is unbound.
            _Memory.BindToMemory(null);
            // With null, BindToInstrument runs only its unbind half. It unhooks instrument events,
            // disposes fitting adjustments, passes null to each manager, and still raises
            // BindComplete.
            BindToInstrument(null, FittingInstrumentSource.Unknown);
            _ModelAndTargetParams.Dispose();

            _MuteSideManager.Dispose();
            if (_AIThreadCopy != null)
            {
                _AIThreadCopy.Dispose();
                _AIThreadCopy = null;
            }

            _PostAdjustmentPositionChangeProvider = null;

        }

        #endregion

        #region events

        /// <summary>
        /// Payload for EnvironmentChangeFailed. CopyMemory and MoveMemory fill it with the
        /// destination memory index and the CopyMoveMemoryException message.
        /// </summary>
        public class EnvironmentChangeFailedEventArgs : System.EventArgs
        {
            public EnvironmentChangeFailedEventArgs(Side side, int memoryIndex, string errorMessage)
            {
                this.Side = side;
                this.MemoryIndex = memoryIndex;
                this.ErrorMessage = errorMessage;
            }

            public Side Side { get; set; }

            public int MemoryIndex { get; set; }

            public string ErrorMessage { get; set; }
        }

        /// <summary>
        /// ForceNotifyChangedEventArgs with the instrument side added, so one handler can serve
        /// both sides.
        /// </summary>
        public class SidedForceNotifyChangedEventArgs : ForceNotifyChangedEventArgs
        {
            public SidedForceNotifyChangedEventArgs(ForcedChangeType changeType, Side side)
                : base(changeType)
            {
                this.Side = side;
            }

            public Side Side { get; set; }
        }

        public event EventHandler<EnvironmentChangeFailedEventArgs> EnvironmentChangeFailed;
        /// <summary>
        /// Raises EnvironmentChangeFailed stamped with this instance's side. Nothing happens when
        /// there are no subscribers.
        /// </summary>
        internal void OnEnvironmentChangeFailed(int memoryIndex, string errorMessage)
        {
            if (EnvironmentChangeFailed != null)
                this.EnvironmentChangeFailed(this, new EnvironmentChangeFailedEventArgs(this._Side, memoryIndex, errorMessage));
        }

        public event EventHandler StarNormalChanged;
        /// <summary>
        /// Raised at the end of every OnCurrentMemoryChanged, whether or not the star-normal memory
        /// actually changed.
        /// </summary>
        internal void OnStarNormalChanged()
        {
            if (StarNormalChanged != null)
            {
                StarNormalChanged(this, EventArgs.Empty);
            }
        }

        #endregion

        #region properties

        public ISideCommunicationsServiceProvider SideCommServices
        {
            get { return _SideCommServices; }
        }

        public Side Side
        {
            get
            {
                return this._Side;
            }
        }

        public IAudiologyInstrument Instrument
        {
            get
            {
                return this._AI;
            }
        }

        public FittingInstrumentSource Source
        {
            get
            {
                return this._Source;
            }
        }

        public FittingMemory Memory
        {
            get
            {
                return this._Memory;
            }
        }

        public ModelAndTargetParameters ModelAndTargetParameters
        {
            get
            {
                return this._ModelAndTargetParams;
            }
        }

        public BestFitter BestFitter
        {
            get
            {
                return this._BestFitter;
            }
        }

        public AcousticPlumbingSideManager AcousticPlumbingSideManager
        {
            get
            {
                return this._AcousticPlumbingSideManager;
            }
        }

        public AcousticOptionsSideManager AcousticOptionSideManager
        {
            get
            {
                return this._AcousticOptionsSideManager;
            }
        }

        public ReceiverChangeSideManager ReceiverChangeSideManager
        {
            get
            {
                return this._ReceiverChangeSideManager;
            }
        }

        public DataLogSideManager DataLogSideManager
        {
            get
            {
                return this._DataLogSideManager;
            }
        }


        public MuteSideManager MuteSideManager
        {
            get
            {
                return this._MuteSideManager;
            }
        }

        public TinnitusManager TinnitusManager
        {
            get
            {
                return this._TinnitusManager;
            }
        }

        public RemSideManager RemSideManager
        {
            get
            {
                return this._RemSideManager;
            }
        }

        public MaxStableGainDataProvider MaxStableGainDataProvider { get; private set; }

        private readonly TargetManager _TargetManager;

        readonly ISideCommunicationsServiceProvider _SideCommServices;

        private readonly IBinauralFittingServices _BinauralFittingServices;

        private readonly Side _Side;

        public SelfDiagnosisSideManager SelfDiagnosisSideManager { get; private set; }

        private IAudiologyInstrument _AI;
        private FittingInstrumentSource _Source;

        /// <summary>
        /// Adjustments that this class builds in BindToInstrument. GetAdjustment checks here before
        /// the instrument's own adjustments, so a name used in both places resolves to the entry
        /// here. The dictionary is cleared on every rebind, and Add throws on a duplicate name.
        /// </summary>
        private Dictionary<string, IFittingAdjustment> _FittingAdjustments = new Dictionary<string, IFittingAdjustment>();

        private FittingMemory _Memory;

        private readonly ModelAndTargetParameters _ModelAndTargetParams;
        private readonly BestFitter _BestFitter;

        private readonly AcousticPlumbingSideManager _AcousticPlumbingSideManager;
        private readonly AcousticOptionsSideManager _AcousticOptionsSideManager;
        private readonly ReceiverChangeSideManager _ReceiverChangeSideManager;
        private readonly DataLogSideManager _DataLogSideManager;
        private readonly MuteSideManager _MuteSideManager;
        private readonly TinnitusManager _TinnitusManager;
        private readonly RemSideManager _RemSideManager;

        /// <summary>
        /// Holds the EnvironmentChangeObserver. Dispose sets this field to null.
        /// </summary>
        private PostAdjustmentPositionChangeProvider _PostAdjustmentPositionChangeProvider = new PostAdjustmentPositionChangeProvider();

        /// <summary>
        /// While true, a CurrentMemoryIndex change is recorded but OnCurrentMemoryChanged is held
        /// back. RebindToInstrumentForReceiverChange clears the flag and runs it, unless the rebind
        /// is aborted.
        /// </summary>
        private bool _unboundForReceiverChange = false;

        /// <summary>
        /// True for the whole run of BindToInstrument, including the unbind-only case. BindComplete
        /// is raised right after it returns to false.
        /// </summary>
        public bool IsBinding { get; private set; }

        public event EventHandler BindComplete;
        private void OnBindComplete()
        {
            if (this.BindComplete != null)
            {
                this.BindComplete(this, EventArgs.Empty);
            }
        }

        public AutoRealEarMeasurementDataManager AutoRealEarMeasurementDataManager { get; private set; }

        public EventHandler DataLogEnableChanged;

        /// <summary>
        /// Keys under which BindToInstrument registers the acoustic plumbing category and item
        /// adjustments.
        /// </summary>
        public const string GetAcousticCategoryAdjustmentName = "AcousticCategoryAdjustment";
        public const string GetAcousticItemAdjustmentName = "AcousticItemAdjustment";
        #endregion

        #region adjustments

        /// <summary>
        /// Looks in _FittingAdjustments first, then the bound instrument's Adjustments. It returns
        /// null when neither has the name or no instrument is bound. Example:
        /// GetMemoryAdjustmentName(2) gives "MemoryStandard2", which is found in the first
        /// dictionary after a bind.
        /// </summary>
        public IAdjustment GetAdjustment(string adjustmentName)
        {
            if (_FittingAdjustments.ContainsKey(adjustmentName))
            {
                return _FittingAdjustments[adjustmentName];
            }

            if (this.Instrument != null && this.Instrument.Adjustments.ContainsKey(adjustmentName))
            {
                return this.Instrument.Adjustments[adjustmentName];
            }

            return null;
        }

        #endregion

        #region BestFit

        /// <summary>
        /// The BestFitPreferences for this FittingInstrument.
        /// </summary>
        public BestFitPreferences BestFitPreferences
        {
            get { return this._BestFitter.BestFitPreferences; }
        }

        #endregion

        /// <summary>
        /// Read from ReadCompleteState, which asks the communication services again on every call.
        /// The result is not stored.
        /// </summary>
        public bool IsInstrumentReady
        {
            get { return ReadCompleteState.IsInstrumentReady; }
        }

        public bool IsInstrumentReadCompletelyFinished
        {
            get { return ReadCompleteState.IsReadCompletelyFinished; }
        }


        /// <summary>
        /// Swaps the bound instrument. If one was bound, it unhooks events, disposes and clears the
        /// fitting adjustments, and resets the custom memory's loaded flag. It then stores the new
        /// instrument and source, updates the target manager, and binds each manager in a fixed
        /// order. With a non-null instrument it also configures live feedback services, hooks
        /// events, and builds the per-memory and plumbing adjustments. Passing null leaves
        /// everything unbound.
        /// </summary>
        public void BindToInstrument(IAudiologyInstrument ai, FittingInstrumentSource source)
        {
            this.IsBinding = true;

            if (this._AI != null)
            {
                this.UnbindFromInstrumentEvents();

                foreach (IFittingAdjustment ad in _FittingAdjustments.Values)
                {
                    ad.Dispose();
                }
                _FittingAdjustments.Clear();

                IMemory cm = this._AI.GetCustomMemory();
                if (cm != null)
                {
                    cm.IsCustomMemoryLoadedWithUserSettings = false;
                }
            }

            this._AI = ai;

            // The factory-reset flag is set only for a live source while the communications
            // manager asks for it. IsRenoSSI then reads true, which skips memory activation and
            // adjustment creation below.
            if (this._AI != null && CommunicationsMgr.CurrentManagerInstance.DontFullyProcessInstrumentDueToFactoryReset && source == FittingInstrumentSource.Live)
            {
                this._AI.NotProcessedDueToFactoryReset = true;
            }

            // CROS fitting applies whenever a device is bound and its type is anything other than
            // HearingAidOnly. With no device it is false.
            _TargetManager.IsCrosFitting = _AI != null && _AI.CrosBiCrosDeviceType != CrosBiCrosDeviceType.HearingAidOnly;

            this._Source = source;

            // The modeling vent is initialized only for instruments with
            // IntentionalTinnitusMasking. It is skipped when the vent was already set, a firmware
            // upgrade is running, or processing was skipped after a factory reset.
            if ((ai != null) && ai.Definition.SupportsAudiologyFeature(AudiologyFeature.IntentionalTinnitusMasking))
            {
                IFittingMdaV1 mda = ai.FittingMDA as IFittingMdaV1;
                if ((!mda.VentSetByInspire) && (!mda.HAFirmwareUpgradeInProgress) && !ai.NotProcessedDueToFactoryReset)
                {
                    ai.Model.InitializeModelingVent(null);
                }
            }
            this._ModelAndTargetParams.BindToInstrument(ai, source);
            this._BestFitter.BindToInstrument(ai);
            this._ReceiverChangeSideManager.BindToInstrument(ai);
            this._AcousticPlumbingSideManager.BindToInstrument(ai);
            this._AcousticOptionsSideManager.BindToInstrument(ai);
            this._DataLogSideManager.BindToInstrument(ai);
            this._MuteSideManager.BindToInstrument(ai);
            this._TinnitusManager.BindToInstrument(ai);
            this.MaxStableGainDataProvider.BindToInstrument(ai);


            // Everything below needs a bound instrument. With null, the method goes straight to
            // clearing IsBinding.
            if (this._AI != null)
            {
                if (CanCommunicateWithLiveInstrument)
                {
                    var fbcSvc = SideCommServices.TryGetInterface<ISideFBCConfigurationServices>();
                    if (fbcSvc != null)
                        fbcSvc.ConfigureFBCInitialization();
                }

                this.BindToInstrumentEvents();

                // IsRenoSSI is true during a firmware upgrade or after a skipped factory-reset
                // processing. In that case no memory is activated and no memory adjustments are
                // created. The plumbing adjustments further down are still added.
                if (!IsRenoSSI)
                {
                    // Called even though the index has not changed. This activates the current
                    // memory on the new instrument and binds Memory to it.
                    this.OnCurrentMemoryChanged();

                    bool twoMicFttrl = _AI.Definition.SupportsAudiologyFeature(AudiologyFeature.FirstToLastReceiver)
                                        || _AI.Definition.SupportsAudiologyFeature(AudiologyFeature.FirstToLastReceive2);
                    // 2mic ft streamers must send, but streaming audio does not need it
                    // if !supportsStreamAudioAdj => TP3 proc => and 2mic fttl available
                    bool isFTL2MicForWatchman = _AI.Definition.SupportsAudiologyFeature(AudiologyFeature.WatchmanProcessor);
                    bool DSIOnlyAudioStreaming = !_AI.Definition.SupportsAudiologyFeature(AudiologyFeature.StreamingSourceDsioOr2MicAC);

                    int index = 0;
                    // Uses GetAllMemories when the instrument has CloudRemoteProgrammingEnable,
                    // and Memories otherwise.
                    foreach (IMemory mem in (_AI.Has(AudiologyFeature.CloudRemoteProgrammingEnable) ? _AI.GetAllMemories() : _AI.Memories))
                    {
                        // Each memory always gets a Standard and a SinglePhoneOffset environment
                        // adjustment plus a MemoryLink adjustment, and may get offset and
                        // streaming ones as well. Example for memory 1: "MemoryStandard1",
                        // "MemorySinglePhoneOffset1", "MemoryLink1". Two memories with the same
                        // index would make Add throw.
                        index = mem.MemoryIndex;

                        string adjustmentName = FittingInstrument.GetMemoryAdjustmentName(index);
                        string filteredAdjustmentName = FittingInstrument.GetFilteredMemoryAdjustmentName(
                            index, MemoryAdjustmentFilter.SinglePhoneOffset);

                        this._FittingAdjustments.Add(
                            adjustmentName,
                            new MemoryEnvironmentAdjustment(
                                adjustmentName,
                                this,
                                _BinauralFittingServices.OldMemoryEnvironmentService,
                                index,
                                MemoryAdjustmentFilter.Standard,
                                false));

                        this._FittingAdjustments.Add(
                            filteredAdjustmentName,
                            new MemoryEnvironmentAdjustment(
                                filteredAdjustmentName,
                                this,
                                _BinauralFittingServices.OldMemoryEnvironmentService,
                                index,
                                MemoryAdjustmentFilter.SinglePhoneOffset,
                                false));

                        // The phone-offsets-only adjustment is needed by either two-mic feature or
                        // by the WatchmanProcessor feature.
                        if (twoMicFttrl || isFTL2MicForWatchman)
                        {
                            string phoneOnlyMemoryEnvName = FittingInstrument.GetFilteredMemoryAdjustmentName(
                                index, MemoryAdjustmentFilter.PhoneOffsetsOnly);
                            this._FittingAdjustments.Add(
                                phoneOnlyMemoryEnvName,
                                new PhoneOffsetAdjustment(
                                    phoneOnlyMemoryEnvName,
                                    this,
                                    _BinauralFittingServices.OldMemoryEnvironmentService,
                                    index,
                                    MemoryAdjustmentFilter.PhoneOffsetsOnly));
                        }

                        // The pair of receiver-offset adjustments, one for the acoustic source and
                        // one for the non-acoustic source, exists only with the
                        // FirstToLastReceiver features.
                        if (twoMicFttrl)
                        {
                            //..one for receiver only
                            string receiverSourceOnlyMemoryEnvName = FittingInstrument.GetFilteredMemoryAdjustmentName(
                                index, MemoryAdjustmentFilter.ReceiverOffsetsOnly_AcousticSource);
                            this._FittingAdjustments.Add(
                                receiverSourceOnlyMemoryEnvName,
                                new PhoneOffsetAdjustment(
                                    receiverSourceOnlyMemoryEnvName,
                                    this,
                                    _BinauralFittingServices.OldMemoryEnvironmentService,
                                    index,
                                    MemoryAdjustmentFilter.ReceiverOffsetsOnly_AcousticSource));

                            receiverSourceOnlyMemoryEnvName = FittingInstrument.GetFilteredMemoryAdjustmentName(
                                index, MemoryAdjustmentFilter.ReceiverOffsetsOnly_NonAcousticSource);
                            this._FittingAdjustments.Add(
                                receiverSourceOnlyMemoryEnvName,
                                new PhoneOffsetAdjustment(
                                    receiverSourceOnlyMemoryEnvName,
                                    this,
                                    _BinauralFittingServices.OldMemoryEnvironmentService,
                                    index,
                                    MemoryAdjustmentFilter.ReceiverOffsetsOnly_NonAcousticSource));
                        }

                        adjustmentName = FittingInstrument.GetMemoryLinkAdjustmentName(index);
                        this._FittingAdjustments.Add(
                            adjustmentName,
                            new MemoryLinkAdjustment(
                                adjustmentName,
                                this,
                                index));

                        // A per-memory streaming adjustment is added only when the instrument
                        // lacks StreamingSourceDsioOr2MicAC. It is also skipped when the helper
                        // returns null because one of the underlying adjustments is missing.
                        if (twoMicFttrl && DSIOnlyAudioStreaming)
                        {
                            adjustmentName = FittingInstrument.GetPerMemoryStreamingEnabledAdjustmentName(index);
                            StreamingEnabledPerMemoryAdjustment sadj = CreateStreamingEnabledPerMemoryAdjustment(adjustmentName, index);
                            if (sadj != null)
                            {
                                this._FittingAdjustments.Add(adjustmentName, sadj);
                            }
                        }
                    }


                    // Add Temp CPED adjustments for osn mics and remove later
                    if (twoMicFttrl && DSIOnlyAudioStreaming)
                    {
                        // Added once after the loop, under a name that does not depend on the
                        // memory.
                        CreateTempCPEDAdjustment(_FittingAdjustments);
                    }
                }


                // The item adjustment receives the category adjustment, so the category one has to
                // be created first.
                if (AcousticPlumbingSideManager.AcousticPlumbingCategories.Count > 0)
                {
                    var categoryAdjustment = new AcousticPlumbingCategoryAdjustment(GetAcousticCategoryAdjustmentName, this);
                    this._FittingAdjustments.Add(GetAcousticCategoryAdjustmentName, categoryAdjustment);
                    this._FittingAdjustments.Add(
                        GetAcousticItemAdjustmentName,
                        new AcousticPlumbingItemAdjustment(GetAcousticItemAdjustmentName, this, categoryAdjustment));
                }
            }
            IsBinding = false;
            OnBindComplete();
        }


        /// <summary>
        /// Detaches instrument and mute-manager events but keeps _AI and the fitting adjustments in
        /// place. Memory switches made while the flag is set are deferred. The call also disposes
        /// _AIThreadCopy through UnbindFromInstrumentEvents.
        /// </summary>
        public void UnbindFromInstrumentForReceiverChange()
        {
            // AI to be re-bound later after the adjustment location has finished changing
            _unboundForReceiverChange = true;

            if (!(this._AI is null))
            {
                this.UnbindFromInstrumentEvents();
                this._MuteSideManager.UnBindFromInstrumentEvents();
            }
        }

        /// <summary>
        /// Clears the deferral flag and reattaches instrument events. When not aborted, it also
        /// forces a binaural sync and a model-and-targets event, rebinds the mute manager, and runs
        /// OnCurrentMemoryChanged so any memory switch made while unbound takes effect. When
        /// aborted, only the instrument events come back.
        /// </summary>
        public void RebindToInstrumentForReceiverChange(bool aborted = false)
        {
            _unboundForReceiverChange = false;

            if (!(this._AI is null))
            {
                this.BindToInstrumentEvents();

                if (!aborted)
                {
                    ForceBinauralSync();
                    ForceModelAndTargetsChangedEvent();
                    _MuteSideManager.BindToInstrumentEvents(Instrument);
                    this.OnCurrentMemoryChanged();
                }
            }
        }

        /// <summary>
        /// Registers _AI with the undo manager and subscribes to its events.
        /// UnbindFromInstrumentEvents checks the same conditions to remove each conditional
        /// subscription, so the two methods have to be changed together.
        /// </summary>
        private void BindToInstrumentEvents()
        {
            GlobalFittingData.Instance.UndoMgr.UndoItemsToTrack.Add(_AI);

            // note: features will use ModelChanged when ForceModelChangedEvent is called
            this._AI.Model.ModelChanged += this.AI_ModelChanged;


            GlobalFittingData.Instance.UndoMgr.UndoStackChanged += UpdateState;

            // note: features will use AdjustmentPositionChangeSequenceFinished when ForceBinauralSync is called
            this._AI.AdjustmentPositionChangeSequenceFinished += new EventHandler<AdjustmentPositionChangeSequenceFinishedEventArgs>(this.AI_AdjustmentPositionChangeSequenceFinished);

            IE2EMemoryEnvironmentSyncService e2ememEnvSyncSvc = _AI.GetInstrumentService<IE2EMemoryEnvironmentSyncService>();
            if (e2ememEnvSyncSvc != null)
            {
                e2ememEnvSyncSvc.MemoryEnvironmentSyncCompleted += e2eMemoryEnvironmentSyncService_MemoryEnvironmentSyncCompleted;
            }

            if (_AI.Definition.SupportsAudiologyFeature(AudiologyFeature.BinauralProcessing))
            {
                this._AI.Model.SpatialHearingStatusChanged += new ModelChangedEventHandler(AI_SpatialHearingStatusChanged);
            }

            // Event log hooking for live instrument
            if (_AI.Adjustments["DataLogEnabled"] != null)
            {
                // A DataLogEnabled change attempt may reset the data log. See
                // Instrument_DataLogEnabledChanged.
                _AI.Adjustments["DataLogEnabled"].PositionChangeAttempted += Instrument_DataLogEnabledChanged;
            }

            if (this._AI.Definition.SupportsAudiologyFeature(AudiologyFeature.CloudRemoteProgrammingEnable) &&
                !((IFittingMdaV1)_AI.FittingMDA).HAFirmwareUpgradeInProgress)
            {
                _AI.Adjustments["CloudRemoteProgrammingEnabled"].PositionChangeAttempted += new AdjustmentPositionChangeAttemptedEventHandler(cloudRemoteProgrammingEnabled_PositionChangeAttempted);
            }
        }

        /// <summary>
        /// On an attempt to go from position 1 to 0 with data logging supported, it clears the log
        /// and binds a newly built one with the same simulated flag. It also empties the undo
        /// stacks so no undo step points at the old log. DataLogEnableChanged is raised for every
        /// attempt, whatever the positions.
        /// </summary>
        private void Instrument_DataLogEnabledChanged(object sender, AdjustmentPositionChangeAttemptedEventArgs e)
        {
            if (e.OldPosition == 1 &&
                e.NewPosition == 0 &&
                this.DataLogSideManager.IsDataLogSupported)
            {
                this.DataLogSideManager.ClearDataLog(false);
                this.DataLogSideManager.BindToDataLog(this.Instrument.ConstructDataLog(this.DataLogSideManager.DataLog.IsDataSimulated));

                GlobalFittingData.Instance.UndoMgr.ClearStacks();
            }

            DataLogEnableChanged?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Turning CloudRemoteProgrammingEnabled to 0 while memory index 4 is current switches the
        /// current memory to 0. This triggers the usual CurrentMemoryIndex side effects.
        /// </summary>
        private void cloudRemoteProgrammingEnabled_PositionChangeAttempted(object sender, AdjustmentPositionChangeAttemptedEventArgs e)
        {
            if (e.NewPosition == 0 && this.CurrentMemoryIndex == 4)
            {
                this.CurrentMemoryIndex = 0;
            }
        }

        /// <summary>
        /// After an end-to-end memory environment sync, model curves and targets are both marked
        /// changed and reported in one event.
        /// </summary>
        private void e2eMemoryEnvironmentSyncService_MemoryEnvironmentSyncCompleted(object sender, EventArgs e)
        {
            ForceModelAndTargetsChangedEvent();
        }

        /// <summary>
        /// Mirror of BindToInstrumentEvents. It finds the undo tracking entry whose UndoItem is the
        /// same object as _AI and removes it, then removes each subscription under the same
        /// conditions used to add it. It disposes the thread copy as its last step.
        /// </summary>
        private void UnbindFromInstrumentEvents()
        {
            UndoItemToTrack tempoTrack = GlobalFittingData.Instance.UndoMgr.UndoItemsToTrack.Find(new Predicate<UndoItemToTrack>(this.UndoItemToTrackIsAI));
            GlobalFittingData.Instance.UndoMgr.UndoItemsToTrack.Remove(tempoTrack);

            this._AI.Model.ModelChanged -= this.AI_ModelChanged;
            GlobalFittingData.Instance.UndoMgr.UndoStackChanged -= UpdateState;
            this._AI.AdjustmentPositionChangeSequenceFinished -= new EventHandler<AdjustmentPositionChangeSequenceFinishedEventArgs>(this.AI_AdjustmentPositionChangeSequenceFinished);

            IE2EMemoryEnvironmentSyncService e2ememEnvSyncSvc = _AI.GetInstrumentService<IE2EMemoryEnvironmentSyncService>();
            if (e2ememEnvSyncSvc != null)
            {
                e2ememEnvSyncSvc.MemoryEnvironmentSyncCompleted -= e2eMemoryEnvironmentSyncService_MemoryEnvironmentSyncCompleted;
            }

            if (this._AI.Definition.SupportsAudiologyFeature(AudiologyFeature.BinauralProcessing))
            {
                this._AI.Model.SpatialHearingStatusChanged -= new ModelChangedEventHandler(AI_SpatialHearingStatusChanged);
            }

            // Event log hooking for live instrument
            if (_AI.Adjustments["DataLogEnabled"] != null)
            {
                _AI.Adjustments["DataLogEnabled"].PositionChangeAttempted -= Instrument_DataLogEnabledChanged;
            }

            if (this._AI.Definition.SupportsAudiologyFeature(AudiologyFeature.CloudRemoteProgrammingEnable) &&
                !((IFittingMdaV1)_AI.FittingMDA).HAFirmwareUpgradeInProgress)
            {
                _AI.Adjustments["CloudRemoteProgrammingEnabled"].PositionChangeAttempted -= new AdjustmentPositionChangeAttemptedEventHandler(cloudRemoteProgrammingEnabled_PositionChangeAttempted);
            }

            if (_AIThreadCopy != null)
            {
                _AIThreadCopy.Dispose();
            }
        }

        internal PostAdjustmentPositionChangeProvider PostAdjustmentPositionChangeProvider
        {
            get
            {
                return this._PostAdjustmentPositionChangeProvider;
            }
        }

        public IEnvironmentChangeObserver EnvironmentChangeObserver
        {
            get
            {
                return this.PostAdjustmentPositionChangeProvider.EnvironmentChangeObserver;
            }
            set
            {
                this.PostAdjustmentPositionChangeProvider.EnvironmentChangeObserver = value;
            }
        }

        /// <summary>
        /// Matches by reference, so only the entry registered for the currently bound instrument is
        /// found.
        /// </summary>
        private bool UndoItemToTrackIsAI(UndoItemToTrack undoItemToTrack)
        {
            return this._AI == undoItemToTrack.UndoItem;
        }

        public static string GetMemoryAdjustmentName(int memoryIndex)
        {
            return GetFilteredMemoryAdjustmentName(memoryIndex, MemoryAdjustmentFilter.Standard);
        }

        /// <summary>
        /// Builds "Memory" followed by the filter name and the index, using the invariant culture
        /// so the digits never vary by locale. Example: (3, SinglePhoneOffset) gives
        /// "MemorySinglePhoneOffset3", and GetMemoryAdjustmentName(3) gives "MemoryStandard3".
        /// </summary>
        public static string GetFilteredMemoryAdjustmentName(int memoryIndex, MemoryAdjustmentFilter filter)
        {
            return string.Format(
                CultureInfo.InvariantCulture,
                "Memory{0}{1}",
                filter.ToString(),
                memoryIndex);
        }

        /// <summary>
        /// Example: index 2 gives "CapSwitchMemory2".
        /// </summary>
        public static string GetListenerlessMemoryAdjustmentName(int memoryIndex)
        {
            return string.Format(
                CultureInfo.InvariantCulture,
                "CapSwitchMemory{0}",
                memoryIndex);
        }

        /// <summary>
        /// Example: index 2 gives "MemoryLink2", the key used for the MemoryLinkAdjustment created
        /// in BindToInstrument.
        /// </summary>
        public static string GetMemoryLinkAdjustmentName(int memoryIndex)
        {
            return string.Format(
                CultureInfo.InvariantCulture,
                "MemoryLink{0}",
                memoryIndex);
        }

        /// <summary>
        /// Example: index 2 gives "PerMemoryStreamingEnabled2".
        /// </summary>
        public static string GetPerMemoryStreamingEnabledAdjustmentName(int memoryIndex)
        {
            return string.Format(
                CultureInfo.InvariantCulture,
                "PerMemoryStreamingEnabled{0}",
                memoryIndex);
        }

        /// <summary>
        /// Requests a binaural sync only when the finished sequence actually changed an adjustment
        /// and the sender did not suppress the sync.
        /// </summary>
        private void AI_AdjustmentPositionChangeSequenceFinished(object sender, AdjustmentPositionChangeSequenceFinishedEventArgs e)
        {
            if (e.AnyAdjustmentActuallyChanged && !e.SuppressBinauralSync)
            {
                ForceBinauralSync();
            }
        }

        /// <summary>
        /// A model change marks only the model curves as stale. Targets are left alone.
        /// </summary>
        private void AI_ModelChanged(object sender, ModelChangedEventArgs e)
        {
            ForceModelCurvesChangedEvent();
        }

        private void AI_SpatialHearingStatusChanged(object sender, ModelChangedEventArgs e)
        {
            ForceModelAndTargetsChangedEvent();
        }

        /// <summary>
        /// Both indexes start at 0, so before the first switch PreviousMemory and CurrentMemory
        /// refer to the same memory.
        /// </summary>
        private int _CurrentMemoryIndex;
        private int _PreviousMemoryIndex;
        /// <summary>
        /// The index of the current memory
        /// </summary>
        public int CurrentMemoryIndex
        {
            get
            {
                return this._CurrentMemoryIndex;
            }
            // Ignored when the value is unchanged. Otherwise it records the previous index and
            // drops the cached target, so Target is recomputed for the new memory. It then skips
            // activation entirely under IsRenoSSI and defers it during a receiver change. Example:
            // 0 → 2 sets previous to 0 and current to 2, and the next read of Target calls
            // GetTarget(2).
            set
            {
                bool changed = _CurrentMemoryIndex != value;
                if (changed)
                {
                    this._PreviousMemoryIndex = _CurrentMemoryIndex;
                    this._CurrentMemoryIndex = value;
                    _CachedTarget = null;

                    if (IsRenoSSI)
                        //Avoid sending the request to live device
                        return;

                    if (!_unboundForReceiverChange)
                    {
                        OnCurrentMemoryChanged();
                    }
                }
            }
        }

        /// <summary>
        /// The previous memory before the change
        /// </summary>
        public int PreviousMemoryIndex
        {
            get
            {
                return this._PreviousMemoryIndex;
            }
        }

        /// <summary>
        /// Returns null when no instrument is bound; otherwise it returns whatever GetMemory gives
        /// for the previous index.
        /// </summary>
        public IMemory PreviousMemory
        {
            get
            {
                return (null == this._AI) ? null : this._AI.GetMemory(this.PreviousMemoryIndex);
            }
        }

        /// <summary>
        /// The current memory object
        /// </summary>
        public IMemory CurrentMemory
        {
            get
            {
                return (null == this._AI) ? null : this._AI.GetMemory(this.CurrentMemoryIndex);
            }
        }

        /// <summary>
        /// Returns true of the given memory index MemoryIsVisible
        /// </summary>
        /// <param name="index">The index</param>
        /// <returns>True if MemoryVisible</returns>
        public bool ContainsVisibleMemoryIndex(int index)
        {
            // Returns false with no instrument; otherwise the instrument's memory collection
            // decides.
            return Instrument == null ? false : Instrument.Memories.ContainsVisibleMemoryIndex(index);
        }

        /// <summary>
        /// Returns true if the instrument has a memory with the given index
        /// </summary>
        /// <param name="index">The index</param>
        /// <returns>True if the memory exists</returns>
        public bool ContainsMemoryIndex(int index)
        {
            return Instrument?.GetMemory(index) != null;
        }

        /// <summary>
        /// When live on the wire, the communication service tries to activate the current memory
        /// and runs postAction as its continuation. For a synchronous cloud fitting, postAction
        /// runs right away. In any other case, postAction is not run at all.
        /// </summary>
        private void ActivateMemoryIfLive(Action postAction)
        {
            if (CanCommunicateWithLiveInstrument)
                SideCommServices.GetInterface<IFittingInstrumentActivateMemoryServices>().AttemptActivateCurrentMemory(postAction);
            else if (IsSynchronousCloudFitting && postAction != null)
                postAction();
        }

        /// <summary>
        /// The branch depends on the memory being left. Leaving a MusicMECO memory updates the mute
        /// manager's index at once and activates without a continuation. Otherwise the mute index
        /// is set only through the activation continuation. Both branches notify the cloud server.
        /// The method then re-evaluates best-fit availability, queues the current-memory flag,
        /// rebinds Memory, and raises StarNormalChanged.
        /// </summary>
        private void OnCurrentMemoryChanged()
        {
            if (this.PreviousMemory.MemoryEnvironment == MemoryEnvironment.MusicMECOMemory)
            {
                this._MuteSideManager.CurrentMemoryIndex = this.CurrentMemoryIndex;
                ActivateMemoryIfLive(null);

                InspireCloudServer.OnCurrentMemoryIndexChanged(this.CurrentMemoryIndex);
            }
            else
            {
                // Set MSYN to current memory on successful Activate command (sent to live instrument here)
                ActivateMemoryIfLive(() => _MuteSideManager.CurrentMemoryIndex = this.CurrentMemoryIndex);

                InspireCloudServer.OnCurrentMemoryIndexChanged(this.CurrentMemoryIndex);
            }

            this._BestFitter.EvaluateBestFitSingleAvailableState();

            // Only queued here. It reaches listeners with the next FirePendingEvents, which is the
            // end of the enclosing transaction or the next Force call.
            this._CurrentMemoryChangedPending = true;

            // allow the current memory to bind to it's controls
            this._Memory.BindToMemory(this.CurrentMemory);

            this.OnStarNormalChanged();
        }

        /// <summary>
        /// Includes visible memories, plus custom memories when the instrument supports cloud
        /// remote programming and CloudInformation reports the custom memory as loaded.
        /// </summary>
        public IEnumerable<IMemory> GetAllEditableMemories()
        {
            return _AI.GetAllMemories().Where(m => m.Visible || (_AI.Definition.SupportsAudiologyFeature(AudiologyFeature.CloudRemoteProgrammingEnable) && CloudInformation.IsCustomMemoryLoaded && m.IsCustomMemory));
        }

        /// <summary>
        /// Moves MaxStableGainDataProvider's current memory across each editable memory to test for
        /// feedback potential, then puts the original index back. The result keeps the order of
        /// GetAllEditableMemories.
        /// </summary>
        public IEnumerable<IMemory> GetAllMemoriesWithPotentialFeedback()
        {
            var memIndexList = new List<IMemory>();
            var oldCurrentMemory = MaxStableGainDataProvider.CurrentMemoryIndex;

            foreach (var mem in GetAllEditableMemories())
            {
                MaxStableGainDataProvider.CurrentMemoryIndex = mem.MemoryIndex;

                if (MaxStableGainDataProvider.DoesFeedbackPotentialExistForCurrentMemory)
                    memIndexList.Add(mem);
            }

            MaxStableGainDataProvider.CurrentMemoryIndex = oldCurrentMemory;


            return memIndexList;
        }

        /// <summary>
        /// Returns null when no instrument is bound or the identity data is not
        /// IAudiologyIdentityMdaV1.
        /// </summary>
        public string SerialNumber
        {
            get
            {
                if (Instrument == null)
                    return null;
                var rtn = Instrument.IdentityMDA as IAudiologyIdentityMdaV1;
                if (rtn == null)
                    return null;
                return rtn.SerialNumber;
            }
        }

        /// <summary>
        /// Returns false unless an instrument is bound and its fitting data is IFittingMdaV1 with
        /// ChangedByBestFitPro set.
        /// </summary>
        public bool WasBestFitInFactory
        {
            get
            {
                return Instrument != null && Instrument.FittingMDA is IFittingMdaV1 && ((IFittingMdaV1)Instrument.FittingMDA).ChangedByBestFitPro;
            }
        }

        public FittingInstrumentCloudInformation CloudInformation { get; set; }

        /// <summary>
        /// Returns true when the bound instrument's firmware upgrade is in progress or its
        /// factory-reset processing was skipped. Returns false when nothing is bound. The cast to
        /// IFittingMdaV1 is unconditional.
        /// </summary>
        public bool IsRenoSSI
        {
            get
            {
                if (Instrument == null)
                    return false;

                return ((IFittingMdaV1)Instrument.FittingMDA).HAFirmwareUpgradeInProgress || Instrument.NotProcessedDueToFactoryReset == true;
            }
        }

        private Audiogram _Audiogram = new Audiogram();
        /// <summary>
        /// The setter stores the audiogram, copies it to the target manager, and marks targets
        /// changed. The event fires at once unless a transaction is open.
        /// </summary>
        public Audiogram Audiogram
        {
            get
            {
                return this._Audiogram;
            }
            set
            {
                this._Audiogram = value;

                this._TargetManager.Audiogram = value;

                this.ForceTargetsChangedEvent();
            }
        }

        private Side _FittingSupportedSide;
        /// <summary>
        /// Starts equal to Side. GetTarget passes it to decide whether binaural correction applies,
        /// and every assignment marks targets changed.
        /// </summary>
        public Side FittingSupportedSide
        {
            get
            {
                return this._FittingSupportedSide;
            }
            internal set
            {
                this._FittingSupportedSide = value;
                this.ForceTargetsChangedEvent();
            }
        }

        /// <summary>
        /// The bandwidth of the product
        /// </summary>
        public int ProductBandwidth
        {
            // Returns 8000 when no instrument is bound; otherwise it returns the model's frequency
            // set value.
            get
            {
                if (_AI != null)
                {
                    return _AI.Model.FrequencySetProvider.ProductBandwidth;
                }
                return 8000;
            }
        }


        /// <summary>
        /// Gets the ModelCurves of the indicated type. If a new value cannot be calculated then the last calculated value will be returned.
        /// If the current memory is faulted, the value of ProductBandWidth will come from getting the Memory curve and calculating the bandwidth from that curve.  If the memory curve doesn't have a bandwidth (which is common), the feature curve will be retieved and used to calulate the bandwidth.
        /// </summary>
        /// <typeparam name="T">The type of curves to retrieve. Their is a constraint to only be able to request curves with the IModelCurves interface.</typeparam>
        public T GetModelCurves<T>() where T : IModelCurves
        {
            // Returns default while a model change is pending, meaning inside a transaction before
            // FirePendingEvents runs. Returns default when no instrument is bound. Otherwise
            // curves are cached per requested type until the next model change clears the cache.
            if (_ModelCurvesChangedPending)
            {
                // since the values are pending return null until after they are calculated
                return default(T);
            }

            if (Instrument == null)
            {
                return default(T);
            }

            Type t = typeof(T);
            IModelCurves curves;
            if (!(_CachedModelCurves.TryGetValue(t, out curves)))
            {
                var appSettingsChanged = false;
                // The global smoothing setting is overridden only when it is on and this instance
                // wants it off. Example: global true and UseDisplaySmoothing false call
                // Override(true, false) for the creation, and the finally block calls
                // Override(false, true). With global smoothing off, nothing is overridden.
                if (SDKAppSettings.AudiologyApplyModelDisplaySmoothing && SDKAppSettings.AudiologyApplyModelDisplaySmoothing != UseDisplaySmoothing)
                {
                    SDKAppSettings.OverrideAudiologyApplyModelDisplaySmoothing(true, UseDisplaySmoothing);
                    appSettingsChanged = true;
                }

                try
                {
                    curves = ModelCurvesFactory.Instance.CreateCurves(this, t);
                }
                finally
                {
                    if (appSettingsChanged)
                        SDKAppSettings.OverrideAudiologyApplyModelDisplaySmoothing(false, true);
                }

                _CachedModelCurves[typeof(T)] = curves;
            }

            return (T)curves;
        }

        /// <summary>
        /// Per-memory variant with no cache, no pending check and no instrument check. It
        /// recalculates on every call with the same temporary smoothing override.
        /// </summary>
        public T GetModelCurves<T>(int memoryIndex) where T : IModelCurves
        {
            Type t = typeof(T);
            IModelCurves curves;

            var appSettingsChanged = false;
            if (SDKAppSettings.AudiologyApplyModelDisplaySmoothing && SDKAppSettings.AudiologyApplyModelDisplaySmoothing != UseDisplaySmoothing)
            {
                SDKAppSettings.OverrideAudiologyApplyModelDisplaySmoothing(true, UseDisplaySmoothing);
                appSettingsChanged = true;
            }

            try
            {
                curves = ModelCurvesFactory.Instance.CreateCurves(this, memoryIndex, t);
            }
            finally
            {
                if (appSettingsChanged)
                    SDKAppSettings.OverrideAudiologyApplyModelDisplaySmoothing(false, true);
            }


            return (T)curves;
        }

        /// <summary>
        /// Keyed by the requested curve type. Emptied by FirePendingEvents when model curves
        /// change, and filled by GetModelCurves&lt;T&gt; and by the background UI update.
        /// </summary>
        private Dictionary<Type, IModelCurves> _CachedModelCurves = new Dictionary<Type, IModelCurves>();


        public bool SuppressPendingChangeAssertions { get; set; }


        private bool _UseDisplaySmoothing = true;
        /// <summary>
        /// Every assignment marks model curves changed, even when the value is the same, which
        /// empties the curve cache.
        /// </summary>
        public bool UseDisplaySmoothing
        {
            get
            {
                return this._UseDisplaySmoothing;
            }
            set
            {
                this._UseDisplaySmoothing = value;
                this.ForceModelCurvesChangedEvent();
            }
        }

        public Target Target
        {
            get
            {
                // Cached for the current memory. FirePendingEvents clears it when targets change,
                // and a memory switch clears it as well.
                return (_CachedTarget ?? (_CachedTarget = GetTarget(CurrentMemoryIndex)));
            }
        }

        private Zenrovio.Hia.Audiology.TargetGeneration.Target _CachedTarget;

        /// <summary>
        /// Reads the IOtherInstrumentProvider service from the instrument's ExternalServices, after
        /// casting the instrument to AudiologyInstrumentBase.
        /// </summary>
        private static IOtherInstrumentProvider GetOtherInstrumentProvider(IAudiologyInstrument instrument)
        {
            return (instrument as AudiologyInstrumentBase).ExternalServices.GetService<IOtherInstrumentProvider>();
        }

        /// <summary>
        /// Returns null unless an instrument is bound and the audiogram is valid for this side and
        /// the current fitting formula. MusicMECO memories take the instrument's music target.
        /// Others go through the TargetManager, with creation parameters that include the binaural
        /// correction flag for FittingSupportedSide. The target's mode is then aligned with the
        /// view mode.
        /// </summary>
        public Zenrovio.Hia.Audiology.TargetGeneration.Target GetTarget(int memoryIndex)
        {
            Zenrovio.Hia.Audiology.TargetGeneration.Target target = null;

            if ((_AI != null) && (Audiogram.Valid(this.Side, this.ModelAndTargetParameters.FittingFormula)))
            {
                bool correctionApplied = _AI.IsBinauralCorrectionToBeAppliedToTarget(this.FittingSupportedSide);

                Zenrovio.Hia.Audiology.Instrument.IMemory mem = Instrument.GetMemory(memoryIndex);
                var isMusicMEMEMemory = mem.IsMusicMECOMemory();

                target = isMusicMEMEMemory
                        ? Instrument.GetMusicTarget(memoryIndex)
                        : _TargetManager.GetTarget(_AI.ConstructTargetCreationParameters(memoryIndex, correctionApplied));

                // A Canal target shown in Coupler view becomes TwoCC, and a TwoCC target shown in
                // End_of_Canal view becomes Canal. Refresh recalculates it after the change. Any
                // other pairing is returned as built.
                if (target != null && target.Mode == Zenrovio.Hia.Audiology.TargetMode.Canal && this.ModelAndTargetParameters.ViewMode == Zenrovio.Hia.Audiology.ViewMode.Coupler)
                {
                    target.Mode = Zenrovio.Hia.Audiology.TargetMode.TwoCC;
                    target.Refresh();
                }
                else if (target != null && target.Mode == Zenrovio.Hia.Audiology.TargetMode.TwoCC && this.ModelAndTargetParameters.ViewMode == Zenrovio.Hia.Audiology.ViewMode.End_of_Canal)
                {
                    target.Mode = Zenrovio.Hia.Audiology.TargetMode.Canal;
                    target.Refresh();
                }

            }
            return target;
        }

        /// <summary>
        /// Get's the target for the supplied fitting formula. This is not used during fitting for any meaninful purposes and has been provided to allow solely
        /// for analysis of settings.  For example, it could be used to do il=xx targets for all available target formulas, where xx is some agreed upon
        /// il level such as il=65.
        /// </summary>
        /// <param name="memoryIndex">The memory to use as a baseline for the target.</param>
        /// <param name="ff">The target formula to use to calculate the target values.</param>
        /// <returns>The Target for the supplied FittingFormula; or null if it can't be calculated.</returns>
        public Target GetTargetForFittingFormula(int memoryIndex, FittingFormula ff)
        {
            // Temporarily sets the formula for this side, builds the target, and restores the
            // previous formula in finally, even on failure. Any exception during the build turns
            // into a null result.
            var oldFF = _TargetManager.GetFittingFormula(Side);
            try
            {
                _TargetManager.SetFittingFormula(Side, ff);
                return GetTarget(memoryIndex);
            }
            catch
            {
                return null;
            }
            finally
            {
                _TargetManager.SetFittingFormula(Side, oldFF);
            }
        }

        private Zenrovio.Framework.WeakMulticastDelegate<EventHandler<FittingDataChangedEventArgs>> _FittingDataChanged;

        [Zenrovio.Framework.WeakEvent("_FittingDataChanged")]
        public event EventHandler<FittingDataChangedEventArgs> FittingDataChanged
        {
            add
            {
                Zenrovio.Framework.WeakMulticastDelegate<EventHandler<FittingDataChangedEventArgs>>.Add(ref _FittingDataChanged, value);
            }
            remove
            {
                Zenrovio.Framework.WeakMulticastDelegate<EventHandler<FittingDataChangedEventArgs>>.Remove(ref _FittingDataChanged, value);
            }
        }

        /// <summary>
        /// Called only from FirePendingEvents, after all pending flags have been read and cleared.
        /// </summary>
        private void OnFittingDataChanged(FittingDataChangedEventArgs e)
        {
            if (_FittingDataChanged != null)
            {
                _FittingDataChanged.Invoke(this, e);
            }
        }

        /// <summary>
        /// Snapshot of which pending flags FirePendingEvents found set.
        /// freqTranslationEnabledChanged stays null unless a best fit ran and changed some memory's
        /// FrequencyTranslationEnabled position. It is then true when that memory's new position is
        /// 1.
        /// </summary>
        public class FittingDataChangedEventArgs : EventArgs
        {
            public readonly FittingInstrument changedInstrument;
            public readonly bool targetsChanged;
            public readonly bool modelChanged;
            public readonly bool currentMemoryChanged;
            public readonly bool e2eSyncRequired;
            public readonly bool binauralSyncRequired;
            internal readonly BestFitter.BestFitOperation bestFitOperation;
            public readonly bool? freqTranslationEnabledChanged;

            internal FittingDataChangedEventArgs(FittingInstrument changedInstrument, bool targetsChanged, BestFitter.BestFitOperation bestFitOperation,
                                                 bool modelChanged, bool currentMemoryChanged, bool e2eSyncRequired, bool binauralSyncRequired, bool? ftEnableChanged)
            {
                this.changedInstrument = changedInstrument;
                this.targetsChanged = targetsChanged;
                this.bestFitOperation = bestFitOperation;
                this.modelChanged = modelChanged;
                this.currentMemoryChanged = currentMemoryChanged;
                this.e2eSyncRequired = e2eSyncRequired;
                this.freqTranslationEnabledChanged = ftEnableChanged;

                this.binauralSyncRequired = binauralSyncRequired;
            }
        }

        /// <summary>
        /// Nestable scope for batching. Creating one opens an adjustment transaction on the
        /// instrument when one is bound, raises the counter, and opens an undo transaction when
        /// text is given. Disposing reverses these steps. Example: outer at 1, inner at 2;
        /// disposing the inner drops to 1 and fires nothing, and disposing the outer drops to 0 and
        /// fires once.
        /// </summary>
        private class EventTransaction : IDisposable
        {
            private readonly FittingInstrument fi;
            private readonly string undoText;
            private readonly AdjustmentChangeTransaction aiTransaction;

            public EventTransaction(FittingInstrument fi, string undoText)
            {
                this.fi = fi;
                this.undoText = undoText;
                this.aiTransaction = fi.Instrument != null ? fi.Instrument.BeginAdjustmentChangeTransaction() : null;
                fi._TransactionCounter++;
                if (!string.IsNullOrEmpty(undoText))
                    GlobalFittingData.Instance.UndoMgr.UndoTransactionBegin(undoText, fi.Side);
            }

            public void Dispose()
            {
                if (aiTransaction != null)
                    aiTransaction.Dispose();
                fi._TransactionCounter--;
                // The fitting-data event goes out before the undo transaction is closed, so
                // handlers run while the undo transaction is still open.
                if (fi._TransactionCounter == 0)
                    fi.FirePendingEvents();
                if (!string.IsNullOrEmpty(undoText))
                    GlobalFittingData.Instance.UndoMgr.UndoTransactionEnd();
            }
        }

        /// <summary>
        /// Must be disposed exactly once, normally through using. A transaction left open keeps the
        /// counter above zero and holds back every later FittingDataChanged.
        /// </summary>
        public IDisposable CreateEventTransaction(string undoText)
        {
            return new EventTransaction(this, undoText);
        }

        public IDisposable CreateEventTransaction()
        {
            return CreateEventTransaction(null);
        }

        public void ForceModelAndTargetsChangedEvent()
        {
            // The transaction makes both flags arrive in a single FittingDataChanged instead of
            // two.
            using (CreateEventTransaction())
            {
                ForceModelCurvesChangedEvent();
                ForceTargetsChangedEvent();
            }
        }

        public void ForceTargetsChangedEvent()
        {
            // Sets the flag only; listeners hear of it right away when no transaction is open, or
            // otherwise when the outermost one closes.
            _TargetsChangedPending = true;
            if (_TransactionCounter == 0)
                FirePendingEvents();
        }

        public void ForceModelCurvesChangedEvent()
        {
            _ModelCurvesChangedPending = true;
            if (_TransactionCounter == 0)
                FirePendingEvents();
        }

        /// <summary>
        /// Always requests a binaural sync. An end-to-end sync is also requested when the
        /// instrument has FirstToLastReceiver or DigitalSerialInterfacePublicAudio. A bound
        /// instrument is required.
        /// </summary>
        private void ForceBinauralSync()
        {
            _BinauralSyncRequiredPending = true;
            if (_AI.Definition.SupportsAudiologyFeature(AudiologyFeature.FirstToLastReceiver) ||
                _AI.Definition.SupportsAudiologyFeature(AudiologyFeature.DigitalSerialInterfacePublicAudio))
            {
                _E2ESyncRequiredPending = true;
            }
            if (_TransactionCounter == 0)
                FirePendingEvents();
        }

        #region GetStarNormalMemory

        public IMemory GetStarNormalMemory()
        {
            // Needs a bound instrument and returns whatever GetMemory gives for the index the
            // instrument reports.
            return this.Instrument.GetMemory(this.Instrument.FindStarNormalMemoryIndex());
        }

        #endregion

        #region BestFit

        internal void NotifyBestFitRequested(BestFitter.BestFitOperation bestFitOperation)
        {
            // Replaces any best fit still waiting. The stored operation runs inside the next
            // FirePendingEvents.
            _PendingBestFit = bestFitOperation;
            if (_TransactionCounter == 0)
                FirePendingEvents();
        }

        #endregion

        #region run-time logic

        internal bool ChangedEventsPending
        {
            // hold off on sending fitting data changed until all updated and calculated
            get
            {
                // The pending best-fit operation is not part of this check.
                return (_ModelCurvesChangedPending || _TargetsChangedPending || _CurrentMemoryChangedPending
                || _E2ESyncRequiredPending || _BinauralSyncRequiredPending);
            }
        }

        int _TransactionCounter = 0;
        private bool _ModelCurvesChangedPending;
        private bool _TargetsChangedPending;
        private bool _CurrentMemoryChangedPending;
        private bool _E2ESyncRequiredPending;
        private bool _BinauralSyncRequiredPending;

        private BestFitter.BestFitOperation _PendingBestFit;

        /// <summary>
        /// Each pending flag is copied into a local and then cleared. A pending best fit runs here,
        /// with the counter raised so that change requests made during the run are only queued.
        /// Queued model, memory and sync flags are reported in this same event, while a targets
        /// flag raised during the run is cleared without being reported. The event is raised only
        /// when an instrument is bound; the flags are cleared either way.
        /// </summary>
        private void FirePendingEvents()
        {
            bool targetsChange = _TargetsChangedPending;
            if (_TargetsChangedPending)
            {
                _CachedTarget = null;
                _TargetsChangedPending = false;
            }

            bool? ftEnableChanged = null;
            var bestFit = _PendingBestFit;
            if (_PendingBestFit != null)
            {
                Dictionary<int, int> oldftevalues = new Dictionary<int, int>();
                // FrequencyTranslationEnabled positions are recorded only when the feature is
                // supported and the current memory is enabled. After the best fit, they show which
                // memory's setting changed.
                bool hasft = Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.FrequencyTranslation)
                            && CurrentMemory.Enabled;
                if (hasft)
                {
                    foreach (var m in Instrument.Memories)
                    {
                        // cache
                        oldftevalues.Add(m.MemoryIndex,
                                         m.Adjustments["FrequencyTranslationEnabled"].Position);
                    }
                }
                var pendingBestFit = _PendingBestFit;
                // Cleared before Run, so a best fit requested during the run is kept for the next
                // call instead of being lost or repeated here.
                _PendingBestFit = null;
                try
                {
                    // While raised, Force* calls and NotifyBestFitRequested made by the best fit
                    // only set flags. This prevents FirePendingEvents from being entered again.
                    _TransactionCounter++;

                    pendingBestFit.Run(this);
                }
                finally
                {
                    _TransactionCounter--;
                    if (hasft)
                    {
                        foreach (var m in Instrument.Memories)
                        {
                            // check for differences
                            if (oldftevalues[m.MemoryIndex]
                                != m.Adjustments["FrequencyTranslationEnabled"].Position)
                            {
                                // The first memory found with a changed position decides the
                                // value, and the loop stops there.
                                ftEnableChanged = m.Adjustments["FrequencyTranslationEnabled"].Position == 1;
                                break;
                            }
                        }
                    }
                }
            }
            _TargetsChangedPending = false;

            bool modelChange = _ModelCurvesChangedPending;
            if (_ModelCurvesChangedPending)
            {
                // Emptying the cache makes the next GetModelCurves<T> recalculate.
                _CachedModelCurves.Clear();
                _ModelCurvesChangedPending = false;
            }

            bool docChange = _CurrentMemoryChangedPending;
            _CurrentMemoryChangedPending = false;

            bool e2eSyncRequired = _E2ESyncRequiredPending;
            _E2ESyncRequiredPending = false;

            bool binauralSyncRequired = _BinauralSyncRequiredPending;
            _BinauralSyncRequiredPending = false;

            if (Instrument != null)
                OnFittingDataChanged(new FittingDataChangedEventArgs(
                    this, targetsChange, bestFit, modelChange, docChange, e2eSyncRequired, binauralSyncRequired, ftEnableChanged));
        }

        #endregion

        #region Copy & Move

        /// <summary>
        /// Both memories must exist according to GetMemory, and they must differ. Example: copying
        /// 2 to 2 is refused.
        /// </summary>
        public bool CanCopyMemory(int sourceMemoryIndex, int destMemoryIndex)
        {
            return null != this.Instrument
                && sourceMemoryIndex != destMemoryIndex
                && null != this.Instrument.GetMemory(sourceMemoryIndex)
                && null != this.Instrument.GetMemory(destMemoryIndex);
        }

        /// <summary>
        /// Does nothing when CanCopyMemory refuses. A CopyMoveMemoryException is reported through
        /// EnvironmentChangeFailed for the destination memory. Other exceptions reach the caller.
        /// </summary>
        public void CopyMemory(int sourceMemoryIndex, int destMemoryIndex)
        {
            if (this.CanCopyMemory(sourceMemoryIndex, destMemoryIndex))
            {
                try
                {
                    this.Instrument.GetMemory(sourceMemoryIndex).CopyTo(destMemoryIndex);
                }
                catch (CopyMoveMemoryException e)
                {
                    this.OnEnvironmentChangeFailed(destMemoryIndex, e.Message);
                }
            }
        }

        /// <summary>
        /// Unlike CanCopyMemory, this accepts only indexes found among the instrument's
        /// BaseMemories.
        /// </summary>
        public bool CanMoveMemory(int sourceMemoryIndex, int destMemoryIndex)
        {
            return null != this.Instrument
                && sourceMemoryIndex != destMemoryIndex
                && this.Instrument.BaseMemories.Any(mem => mem.MemoryIndex == sourceMemoryIndex)
                && this.Instrument.BaseMemories.Any(mem => mem.MemoryIndex == destMemoryIndex);
        }

        /// <summary>
        /// Same pattern as CopyMemory, using MoveTo and CanMoveMemory.
        /// </summary>
        public void MoveMemory(int sourceMemoryIndex, int destMemoryIndex)
        {
            if (this.CanMoveMemory(sourceMemoryIndex, destMemoryIndex))
            {
                try
                {
                    this.Instrument.GetMemory(sourceMemoryIndex).MoveTo(destMemoryIndex);
                }
                catch (CopyMoveMemoryException e)
                {
                    this.OnEnvironmentChangeFailed(destMemoryIndex, e.Message);
                }
            }
        }

        #endregion

        #region ReadCompleteState

        // Fires when the read complete state of the instrument changes, which means both the is instrument ready and is instrument connected methods should be rechecked.
        public event EventHandler ReadCompleteStateChanged;

        /// <summary>
        /// Queried from the communication services on every read, so it reflects the current
        /// connection at that moment.
        /// </summary>
        public ReadCompleteState ReadCompleteState
        {
            get
            {
                return SideCommServices.GetInterface<IFittingInstrumentConnectionStatusServices>().GetReadCompleteState();
            }
        }

        private void InstrumentConnectionStatus_InitialReadCompleteChanged(object sender, EventArgs e)
        {
            if (ReadCompleteStateChanged != null)
            {
                ReadCompleteStateChanged(this, EventArgs.Empty);
            }
        }

        [Zenrovio.Framework.WeakEvent("_SameInstrumentConnectedChanged")]
        public event EventHandler SameInstrumentConnectedChanged
        {
            add
            {
                Zenrovio.Framework.WeakMulticastDelegate<EventHandler>.Add(ref _SameInstrumentConnectedChanged, value);
            }
            remove
            {
                Zenrovio.Framework.WeakMulticastDelegate<EventHandler>.Remove(ref _SameInstrumentConnectedChanged, value);
            }
        }


        private Zenrovio.Framework.WeakMulticastDelegate<EventHandler> _SameInstrumentConnectedChanged;


        /// <summary>
        /// Relays the side's live-disconnected mode change to weak-event subscribers.
        /// </summary>
        private void IInstrumentConnectionStatus_LiveDisconnectedModeChanged(object sender, EventArgs e)
        {
            if (_SameInstrumentConnectedChanged != null)
            {
                _SameInstrumentConnectedChanged.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Requires both a Live source and a connection that is currently live on the wire.
        /// </summary>
        public bool CanCommunicateWithLiveInstrument
        {
            get
            {
                return Source == FittingInstrumentSource.Live && SideCommServices.GetInterface<IFittingInstrumentConnectionStatusServices>().IsInstrumentCurrentlyLiveOnWire;
            }
        }

        public bool IsSynchronousCloudFitting
        {
            // False when CloudInformation is null.
            get { return CloudInformation?.IsSynchronousRemoteFitting ?? false; }
        }

        /// <summary>
        /// Users of these services may change the state of the firmware and our internal rendering of the firmware state
        /// through the IBinauralServices interface.  Prefer this path to writeFirmware etc.
        /// </summary>
        public Zenrovio.Inspire.Framework.FittingLogicCore.IBinauralFeatureCommandServices GetUsableFeatureCommandServices()
        {
            // Returns the feature services whenever the instrument is live on the wire, whatever
            // the Source. When the source is Live but the instrument is not on the wire, it
            // switches the side into live-disconnected mode as a side effect. In every other case
            // it returns null, so callers must check the result.
            if (SideCommServices.GetInterface<IFittingInstrumentConnectionStatusServices>().IsInstrumentCurrentlyLiveOnWire)
                //Live Instrument End to End Fittings
                return SideCommServices.GetInterface<IBinauralFeatureCommandServices>();
            if (Source == FittingInstrumentSource.Live)
                //Live Instrument Offline Fittings
                SideCommServices.GetInterface<ISideConnectionStatusServices>().ForceLiveDisconnectedMode();
            return null;
        }

        #endregion

        public void RemoveAppliedLearning(int memoryIndex)
        {
            // Only acts when the feature is supported and the memory's learning is currently
            // applied.
            if (_AI != null && _AI.Definition.SupportsAudiologyFeature(AudiologyFeature.VoiceCancellationWithSelfLearning))
            {
                if (_AI.GetMemory(memoryIndex).SelfLearning != null && _AI.GetMemory(memoryIndex).SelfLearning.SelfLearningApplied)
                    _AI.GetMemory(memoryIndex).SelfLearning.RemoveAppliedLearning();
            }
        }

        /// <summary>
        /// True if any memory has learning applied, not unlearned, and a nonzero LearnedVCforUI.
        /// The local named memoryIndex holds the matching memory or null.
        /// </summary>
        public bool SelfLearningApplied()
        {
            if (_AI != null && _AI.Definition.SupportsAudiologyFeature(AudiologyFeature.VoiceCancellationWithSelfLearning))
            {
                var memoryIndex = _AI.Memories.FirstOrDefault(mem => mem != null && mem.SelfLearning != null && mem.SelfLearning.SelfLearningApplied && !mem.SelfLearning.SelfLearningUnlearned && mem.SelfLearning.LearnedVCforUI != 0);
                if (memoryIndex != null)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Per-memory check that tests SelfLearnedVC instead of LearnedVCforUI and does not look at
        /// the unlearned flag.
        /// </summary>
        public bool SelfLearningApplied(int memoryIndex)
        {
            if (_AI != null && _AI.Definition.SupportsAudiologyFeature(AudiologyFeature.VoiceCancellationWithSelfLearning))
            {
                if (_AI.GetMemory(memoryIndex).SelfLearning != null && _AI.GetMemory(memoryIndex).SelfLearning.SelfLearningApplied && _AI.GetMemory(memoryIndex).SelfLearning.SelfLearnedVC != 0)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// This check will only Prompt if Prompt Data there is a change to the Self Learning process that has invalidated existing patient data.
        /// </summary>
        public bool IsSelfLearningDataInvalid
        {
            get
            {
                // Returns false with no instrument; otherwise true if any memory's self-learning
                // data is marked invalid.
                if (_AI != null)
                {
                    var memory = _AI.Memories.FirstOrDefault(mem => mem.SelfLearning != null && mem.SelfLearning.DataInvalid);
                    if (memory != null)
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// This check will prompt if Self Learning has run and the audiologist has made any adjustment that impacts the self learning
        /// response and would need to be unapplied.
        /// </summary>
        public bool IsSelfLearningRemovalAllowed
        {
            get
            {
                // Returns true when no instrument is bound. Returns false as soon as any memory
                // reports a modified self-learning response.
                if (_AI != null)
                {
                    var memory = _AI.Memories.Any(mem => mem.SelfLearning != null && mem.SelfLearning.ResponseModified);
                    if (memory)
                        return false;
                }
                return true;
            }
        }

        // Adjustment to support OSN mics in manual, will removed later
        public const string CPEDEnabledOldFWAdjustmentName = "CPEDEnabled";

        private FittingAdjustment _CPEDEnabled;

        //Create TEMP CPED Flag and remove later, Supports OSN in manual modes
        private void CreateTempCPEDAdjustment(Dictionary<string, IFittingAdjustment> adjustments)
        {
            // A disabled adjustment with two positions, labeled with the invariant-culture text of
            // false and true. It is registered in _FittingAdjustments under
            // CPEDEnabledOldFWAdjustmentName.
            _CPEDEnabled = (new DisabledFittingAdjustment(CPEDEnabledOldFWAdjustmentName, new string[2]
            { false.ToString(CultureInfo.InvariantCulture),
              true.ToString(CultureInfo.InvariantCulture) }));
            this._FittingAdjustments.Add(_CPEDEnabled.Name, _CPEDEnabled);
        }

        /// <summary>
        /// Helper method that returns StreamingEnabledPerMemoryAdjustment adjustment for the currentmemory
        /// </summary>
        /// <param name="adjustmentName"></param>
        /// <param name="memoryIndex"></param>
        /// <returns></returns>
        private StreamingEnabledPerMemoryAdjustment CreateStreamingEnabledPerMemoryAdjustment(string adjustmentName, int memoryIndex)
        {
            if (Instrument.Adjustments["AudioStreamingEnabled"] != null &&
                Instrument.GetMemory(memoryIndex).Adjustments["AudioStreamingOverrideEnabled"] != null)
            {
                return new StreamingEnabledPerMemoryAdjustment(adjustmentName, this, memoryIndex);
            }

            return null;
        }

        public class VCDirectionModeAdjustment : FittingAdjustment
        {
            /// <summary>
            /// Fixed adjustment named "VCSprinklerMode" with four labeled positions, numbered 0 to
            /// 3 in the order given.
            /// </summary>
            public VCDirectionModeAdjustment()
                : base("VCSprinklerMode", new string[] { "Sprinkler increase", "Sprinkler decrease", "Right i / Left d", "Left i / Right i" })
            {
            }
        }

        /// <summary>
        /// Operation run against _AIThreadCopy on the scheduler. CreateAction receives its bool
        /// result but does not act on it.
        /// </summary>
        public delegate bool InstrumentAction(IAudiologyInstrument instrument);
    }
}
