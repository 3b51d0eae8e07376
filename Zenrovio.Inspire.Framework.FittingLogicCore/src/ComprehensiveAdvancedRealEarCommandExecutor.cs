/*
 * Runs an advanced real ear measurement through an inner executor and, for verification
 * measurements, chains a second inner run. Begin drops sides in live disconnected mode, records
 * the started sides, sets the state to InitialPass and starts the inner executor. When the inner
 * executor raises its initiated event during InitialPass, a verification run target matches each
 * side in average real ear mode. When the inner run completes, the code either processes the
 * first-pass results, switches successful sides to measured mode, target matches them and restarts
 * the inner executor in FinalPass, or raises this executor's own completion and returns to Ready.
 * _ExecutionState, _MidPassStatus, _SideFeatureRunningOn and _PediatricGroupOverride carry the
 * run's context from Begin through these handlers.
 */
using System;
using System.Collections.Generic;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{

    /// <summary>
    /// This command executor wraps the atomic advanced real ear executor and,
    /// for verification measurements, runs a second pass after target matching
    /// against the measured real ear data
    /// </summary>
	#pragma warning disable 660,661
    public class ComprehensiveAdvancedRealEarCommandExecutor : IFeatureCommandExecutor
    #pragma warning restore 660,661
    {

        /// <summary>
        /// Tracks which pass is running. Ready means idle, and InProgress is true for any other
        /// value.
        /// </summary>
        private enum ComprehensiveExecutionState
        {
            Ready,
            InitialPass,
            FinalPass
        }

        private readonly FittingInstrument _LeftInstrument;
        private readonly FittingInstrument _RightInstrument;
        private readonly IFeatureCommandExecutor _AtomicAdvancedRealEarCommandExecutor;
        private readonly AdvancedRealEarMeasurementCommandProxy _AdvancedRealEarMeasurementCommandProxy;
        /// <summary>
        /// Starts as Ready, the enum's default value. It changes only in Begin and in the
        /// completion handler.
        /// </summary>
        private ComprehensiveExecutionState _ExecutionState;
        /// <summary>
        /// Holds the sides Begin actually started. The final completion reports these sides even
        /// when the final pass ran on fewer of them.
        /// </summary>
        private Side _SideFeatureRunningOn;
        /// <summary>
        /// Holds the non-success status of each side that failed during the initial pass. Begin
        /// clears it. For example, if the left side fails on pass one and the right side succeeds,
        /// only the right side gets a final pass, and the completion still reports the left side's
        /// first-pass status.
        /// </summary>
        private Dictionary<Side, FeatureCommandCompletedStatus> _MidPassStatus = new Dictionary<Side,FeatureCommandCompletedStatus>();
        /// <summary>
        /// Stays set for the whole run when Begin is given a value. It replaces each instrument's
        /// own pediatric group in every target match.
        /// </summary>
        private PediatricGroup? _PediatricGroupOverride;

        private AdvancedRealEarMeasureType _CurrentAdvancedRealEarMeasureType;
        public event EventHandler CurrentAdvancedRealEarMeasureTypeChanged;

        /// <summary>
        /// The handlers read this value when their events fire, so it decides at that moment
        /// whether a run takes one pass or two.
        /// </summary>
        public AdvancedRealEarMeasureType CurrentAdvancedRealEarMeasureType
        {
            get
            {
                return _CurrentAdvancedRealEarMeasureType;
            }
            set
            {
                // Raises the event only on a real change. Setting the same value again does
                // nothing.
                if (_CurrentAdvancedRealEarMeasureType != value)
                {
                    _CurrentAdvancedRealEarMeasureType = value;
                    if (CurrentAdvancedRealEarMeasureTypeChanged != null)
                    {
                        CurrentAdvancedRealEarMeasureTypeChanged(this, EventArgs.Empty);
                    }
                }
            }
        }

        // Create an instance of this class to perform a comprehensive ARE based on input.
        internal ComprehensiveAdvancedRealEarCommandExecutor(FittingInstrument leftInstrument, FittingInstrument rightInstrument, IFeatureCommandExecutor atomicAdvancedRealEarCommandExecutor, AdvancedRealEarMeasurementCommandProxy advancedRealEarMeasurementCommandProxy)
        {
            _LeftInstrument = leftInstrument;
            _RightInstrument = rightInstrument;
            _AtomicAdvancedRealEarCommandExecutor = atomicAdvancedRealEarCommandExecutor;
            _AdvancedRealEarMeasurementCommandProxy = advancedRealEarMeasurementCommandProxy;

            // Only a concrete FeatureCommandExecutor gets this flag set. Other
            // IFeatureCommandExecutor implementations are used unchanged.
            if( _AtomicAdvancedRealEarCommandExecutor is FeatureCommandExecutor )
            {
                ((FeatureCommandExecutor)_AtomicAdvancedRealEarCommandExecutor).AllowFeatureOnTemporarilyDisconnected = true;
            }

            // Hook into the events of the atomic command executor
            _AtomicAdvancedRealEarCommandExecutor.FeatureCommandCompleted += AtomicAdvancedRealEarCommandExecutor_FeatureCommandCompleted;
            // These subscriptions route all inner executor events through this class. Dispose
            // removes them.
            _AtomicAdvancedRealEarCommandExecutor.FeatureCommandInitiated += AtomicAdvancedRealEarCommandExecutor_FeatureCommandInitiated;
            _AtomicAdvancedRealEarCommandExecutor.FeatureCommandProgress += AtomicAdvancedRealEarCommandExecutor_FeatureCommandProgress;
            _AtomicAdvancedRealEarCommandExecutor.UnexpectedExceptionEaten += AtomicAdvancedRealEarCommandExecutor_UnexpectedExceptionEaten;
        }

        #region Atomic Executor Event Handling

        /// <summary>
        /// Any value other than Left, including Both, maps to the right instrument. Callers
        /// therefore pass single sides taken from SingleSideIterator.
        /// </summary>
        private FittingInstrument GetFittingInstrument(Side side)
        {
            switch( side )
            {
                case Side.Left:
                    return _LeftInstrument;
                default:
                    return _RightInstrument;
            }
        }

        /// <summary>
        /// The override wins when present. Otherwise the instrument's FittingMDA must implement
        /// IFittingMdaV1, or the cast throws InvalidCastException.
        /// </summary>
        private PediatricGroup GetPediatricGroup( FittingInstrument fi )
        {
            if( _PediatricGroupOverride.HasValue )
            {
                return _PediatricGroupOverride.Value;
            }
            else
            {
                return ((IFittingMdaV1)fi.Instrument.FittingMDA).PediatricGroup;
            }
        }

        /// <summary>
        /// If this is the right time to refresh the engine do so
        /// </summary>
        private void AtomicAdvancedRealEarCommandExecutor_FeatureCommandInitiated(object sender, SideEventArgs e)
        {
            // Acts only during the first pass. When the final pass starts, the state is already
            // FinalPass, so the first-pass preparation is not repeated.
            if (_ExecutionState == ComprehensiveExecutionState.InitialPass)
            {
                foreach (var side in new SideHelper(e.Side).SingleSideIterator)
                {
                    var fi = GetFittingInstrument(side); 
                    if (CurrentAdvancedRealEarMeasureType == AdvancedRealEarMeasureType.Verification)
                    {
                        // The real ear mode change and the single-memory target match run inside
                        // one event transaction on the instrument.
                        using (fi.CreateEventTransaction())
                        {
                            Logger.LogInfoEntry("Setting real ear mode to average prior to initiating ARE, Side = " + side.ToString());
                            fi.ModelAndTargetParameters.RealEarMode = RealEarMode.Average;
                            Logger.LogInfoEntry("Target match prior to initiating ARE, Side = " + side.ToString());
                            fi.BestFitter.TargetMatchSingle(GetPediatricGroup(fi));
                        }

                        // Runs after the transaction is disposed, so the model is prepared once
                        // the target match changes are in place.
                        fi.Instrument.Model.InitModelForARE();
                    }
                    // Pending writes are flushed for every initiated side on the first pass,
                    // whether or not the run is a verification.
                    fi.SideCommServices.GetInterface<ISideConnectionServices>().FlushPendingWriteTransactionAsync();
                }
            }
        }



        /// <summary>
        /// After the first pass, target matches and starts the final pass; otherwise forwards completion
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AtomicAdvancedRealEarCommandExecutor_FeatureCommandCompleted(object sender, FeatureCommandCompletedEventArgs e)
        {

            // Assumes the inner executor completes with RealEarMeasurementCompletedEventArgs. Any
            // other args type throws InvalidCastException here.
            var atomicARE = (RealEarMeasurementCompletedEventArgs)e;

            // Determine which sides we were actually able to read successfully
            var sidesSucessfullyREMed = new SideHelper();
            foreach( var side in new SideHelper(atomicARE.SideREMPerformedOn).SingleSideIterator )
            {
                // A side in live disconnected mode is neither counted as a success nor recorded in
                // _MidPassStatus. It still lands in sidesFailedRem below, because that set is
                // built from every side the measurement was performed on.
                if ( GetFittingInstrument(side).SideCommServices.GetInterface<ISideConnectionStatusServices>().IsInLiveDisconnectedMode)
                {
                    continue;
                }

                var sideCompletionStatus = atomicARE.GetCompletedInfo(side).CompletedStatus;
                if (sideCompletionStatus == FeatureCommandCompletedStatus.SuccessfullyCompleted)
                {
                    sidesSucessfullyREMed.Add(side);
                }
                else
                {
                    // Note unsuccessful execution on this side
                    if (_ExecutionState == ComprehensiveExecutionState.InitialPass)
                    {
                        // Only first-pass failures are kept, so the final report shows the status
                        // from the pass where the side dropped out.
                        _MidPassStatus.Add(side, sideCompletionStatus );
                    }
                    else
                    {
                        // Third state, ignore.  This should never happen so don't propogate.
                    }
                }
            }

            // Tell the model that one or both sides failed, which will clear any temporarily cached parameters
            var sidesFailedRem = new SideHelper(atomicARE.SideREMPerformedOn);
            // Example: the measurement ran on Both and only Left succeeded, so sidesFailedRem
            // holds Right, and only the right model gets the failure handling.
            sidesFailedRem.Remove(sidesSucessfullyREMed.Side);
            foreach( var side in sidesFailedRem.SingleSideIterator)
            {
                GetFittingInstrument(side).Instrument.Model.HandleAdvancedRealEarMeasureAndMatchFailure();
            }

            // Determine if we should move on to the second pass
            if ((CurrentAdvancedRealEarMeasureType == AdvancedRealEarMeasureType.Verification) && (!sidesSucessfullyREMed.IsNone) )
            {
                // A second pass needs a verification measurement and at least one successful side.
                // Anything else finishes after this pass.
                if( _ExecutionState == ComprehensiveExecutionState.InitialPass )
                {
                    // Prepare the model and targets for the final pass
                    foreach (var side in sidesSucessfullyREMed.SingleSideIterator)
                    {
                        var fi = GetFittingInstrument(side); 
                        Logger.LogInfoEntry("Refreshing ARE Error curve after first ARE pass, Side = " + side.ToString());
                        // Feeds the first-pass measurement into the model, using the memory index
                        // for this side and the average level read from the shared command proxy.
                        fi.Instrument.Model.ProcessAdvancedRealEarMeasureAndMatchFirstPass(_AdvancedRealEarMeasurementCommandProxy.GetMemoryIndex(side), _AdvancedRealEarMeasurementCommandProxy.AverageLevel);
                        Logger.LogInfoEntry("Setting real ear mode to measured after first ARE pass, Side = " + side.ToString());
                        fi.ModelAndTargetParameters.RealEarMode = RealEarMode.Measured;
                        Logger.LogInfoEntry("Target match after first ARE pass, Side = " + side.ToString());
                        fi.BestFitter.TargetMatchAll(GetPediatricGroup(fi));
                        fi.SideCommServices.GetInterface<ISideConnectionServices>().FlushPendingWriteTransactionAsync();

                    }
                    // The state is set before the inner Begin call. Any event the inner executor
                    // raises while starting therefore already sees FinalPass, so the initiated
                    // handler skips its preparation.
                    _ExecutionState = ComprehensiveExecutionState.FinalPass;
                    // Start execution of final pass
                    _AtomicAdvancedRealEarCommandExecutor.Begin(sidesSucessfullyREMed.Side);
                }
                else
                {
                    // This is pass two, we're really done now!
                    foreach (var side in sidesSucessfullyREMed.SingleSideIterator)
                    {
                        var fi = GetFittingInstrument(side); 
                        Logger.LogInfoEntry("Refreshing ARE response curves after second ARE pass, Side = " + side.ToString());
                        // The second-pass processing runs only for the sides that succeeded in the
                        // final pass.
                        fi.Instrument.Model.ProcessAdvancedRealEarMeasureAndMatchSecondPass();
                    }
                    if (FeatureCommandCompleted != null)
                    {
                        // Completion is raised before the state returns to Ready. Subscribers
                        // still see InProgress as true, so a Begin called from inside the handler
                        // throws InvalidOperationException.
                        FeatureCommandCompleted(this, CreateAppropriateArgs(e));
                    }
                    _ExecutionState = ComprehensiveExecutionState.Ready;
                }
            }
            else
            {
                // Covers non-verification runs and runs where no side succeeded, so completion is
                // raised after a single pass.
                if (FeatureCommandCompleted != null)
                {
                    FeatureCommandCompleted(this, CreateAppropriateArgs(e));
                }
                _ExecutionState = ComprehensiveExecutionState.Ready;
            }


        }

        /// <summary>
        /// Builds the reported result. The side comes from _SideFeatureRunningOn, not from the last
        /// inner args. Each side's status comes from _MidPassStatus when a first-pass failure was
        /// recorded, and from the last inner completion otherwise.
        /// </summary>
        private RealEarMeasurementCompletedEventArgs CreateAppropriateArgs(FeatureCommandCompletedEventArgs lastArgs)
        {
             return new RealEarMeasurementCompletedEventArgs
                       (
                           _SideFeatureRunningOn,
                           new OneSideREMCompletionStatus(_MidPassStatus.ContainsKey(Side.Left) ? _MidPassStatus[Side.Left] : lastArgs.LeftCompletedInfo.CompletedStatus, false),
                           new OneSideREMCompletionStatus(_MidPassStatus.ContainsKey(Side.Right) ? _MidPassStatus[Side.Right] : lastArgs.RightCompletedInfo.CompletedStatus, false)
                       );
        }

        /// <summary>
        /// Re-raised with this executor as the sender, so subscribers see the comprehensive
        /// executor and not the inner one.
        /// </summary>
        private void AtomicAdvancedRealEarCommandExecutor_UnexpectedExceptionEaten(object sender, UnexpectedExceptionEatenEventArgs e)
        {
            if (UnexpectedExceptionEaten != null)
            {
                UnexpectedExceptionEaten(this, e);
            }
        }

        /// <summary>
        /// Progress from either pass is forwarded unchanged, except that this executor becomes the
        /// sender.
        /// </summary>
        private void AtomicAdvancedRealEarCommandExecutor_FeatureCommandProgress(object sender, FeatureCommandProgressArgs e)
        {
            if (FeatureCommandProgress != null)
            {
                FeatureCommandProgress(this, e);
            }
 
        }
        #endregion

        #region IFeatureCommandExecutor Members

        public void SetFeatureParameter(object featureParameter)
        {
            // This executor takes its settings through Begin's pediatric group argument, not
            // through a feature parameter.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Availability comes entirely from the inner executor.
        /// </summary>
        public bool IsCommandAvailable(Side side)
        {
            return _AtomicAdvancedRealEarCommandExecutor.IsCommandAvailable(side);
        }

        /// <summary>
        /// Side validation is also delegated, so both executors apply the same side rules.
        /// </summary>
        public Side DetermineValidSideForFeature(Side side)
        {
            return _AtomicAdvancedRealEarCommandExecutor.DetermineValidSideForFeature(side);
        }

        public event EventHandler<SideEventArgs> PreFeatureCommandInitiated;
        public event EventHandler<SideEventArgs> FeatureCommandInitiated;
        public event EventHandler<FeatureCommandCompletedEventArgs> FeatureCommandCompleted;
        public event FeatureCommandProgressEventHandler FeatureCommandProgress;

        /// <summary>
        /// Pass along to internal instance.
        /// </summary>
        public event UnexpectedExceptionEatenEventHandler UnexpectedExceptionEaten;

        public void Begin(Side side)
        {
            Begin( side, null );
        }

        public void Begin(Side side, PediatricGroup? pediatricGroupOverride )
        {
            // Only one run at a time is allowed. InProgress stays true until the final completion
            // resets the state.
            if (InProgress)
                throw new InvalidOperationException("ARE Command cannot be started while already in progress");

            var finalBeginSides = new SideHelper(side);

            // Each requested side is first forced into live disconnected mode unless it is
            // currently live on wire. Sides that end up disconnected are removed from the run.
            foreach (var s in new SideHelper(side).SingleSideIterator)
            {
                var sideCommServices = GetFittingInstrument(s).SideCommServices; 
                // This method will force a disconnect if this is a live on wire mode.
                // Already disconnected stays disconnected.
                sideCommServices.GetInterface<IFittingInstrumentConnectionStatusServices>().ForceLiveDisconnectedModeIfCurrentlyNotLiveOnWire();
                if (sideCommServices.GetInterface<ISideConnectionStatusServices>().IsInLiveDisconnectedMode)
                {
                    // Don't allow the command on this instrument.
                    finalBeginSides.Remove(s);
                }
            }

            // When no side remains, Begin returns silently. No events are raised and the state
            // stays Ready.
            if (finalBeginSides.IsNone)
            {
                return;
            }

            // Raised before the state changes, so InProgress is still false for these subscribers.
            if (PreFeatureCommandInitiated != null)
            {
                PreFeatureCommandInitiated(this, new SideEventArgs(finalBeginSides.Side));
            }

            // The run context is reset here: the previous run's first-pass failures are cleared
            // and the new sides and override are stored.
            _ExecutionState = ComprehensiveExecutionState.InitialPass;
            _MidPassStatus.Clear();
            _SideFeatureRunningOn = finalBeginSides.Side;
            _PediatricGroupOverride = pediatricGroupOverride;

            // FeatureCommandInitiated is raised before the inner Begin call, so subscribers hear
            // of the start before any inner event arrives.
            if (FeatureCommandInitiated != null)
            {
                FeatureCommandInitiated(this, new SideEventArgs(finalBeginSides.Side));
            }
            // The inner Begin call comes last, so the state and the stored run context are already
            // in place when its events reach the handlers.
            _AtomicAdvancedRealEarCommandExecutor.Begin(finalBeginSides.Side);
        }

        public void Cancel()
        {
            // Forwards the cancel only during a run. The state returns to Ready only when the
            // inner executor raises its completion event.
            if (InProgress)
                _AtomicAdvancedRealEarCommandExecutor.Cancel();
        }

        public bool InProgress
        {
            // True from Begin until a final completion is raised.
            get { return _ExecutionState != ComprehensiveExecutionState.Ready; }
        }

        public void Dispose()
        {
            // Only unsubscribes from the inner executor's events. The inner executor itself is not
            // disposed here.
            _AtomicAdvancedRealEarCommandExecutor.FeatureCommandCompleted -= AtomicAdvancedRealEarCommandExecutor_FeatureCommandCompleted;
            _AtomicAdvancedRealEarCommandExecutor.FeatureCommandInitiated -= AtomicAdvancedRealEarCommandExecutor_FeatureCommandInitiated;
            _AtomicAdvancedRealEarCommandExecutor.FeatureCommandProgress -= AtomicAdvancedRealEarCommandExecutor_FeatureCommandProgress;
            _AtomicAdvancedRealEarCommandExecutor.UnexpectedExceptionEaten -= AtomicAdvancedRealEarCommandExecutor_UnexpectedExceptionEaten;
        }

        #endregion

    }
}
