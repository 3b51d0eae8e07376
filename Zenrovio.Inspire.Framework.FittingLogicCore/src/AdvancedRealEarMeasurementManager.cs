/*
 * Coordinates advanced real-ear measurement for a left and a right fitting instrument. It wraps a
 * command executor around a shared command proxy, decides whether measured data can be copied
 * between ears, switches each side's real-ear mode inside undo transactions, and relays curve
 * changes to listeners. The constructor builds the executor and subscribes to executor and
 * per-side instrument events; Initialize must then be called to bind to model response events,
 * start listening for communication events and compute the copy flags. For REM-type commands, the
 * pre-command handler opens an undo transaction and snapshots each instrument. The completion
 * handler then either ends that transaction or rolls it back, restoring the snapshots on cancel or
 * failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.Remoting;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.FittingLogicCore.AcousticPlumbing;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using System.Globalization;
using Zenrovio.Inspire.Framework.Communications;
using Zenrovio.Framework;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    /// <summary>
    /// Plugs into the base read sequence by overriding instrument lookup, read-complete handling,
    /// readiness (real-ear measurement ready) and disposal.
    /// </summary>
    public class AdvancedRealEarMeasurementManager : MemoryReadSequenceBase
    {
        #region AdvancedRealEarCurvesChanged event
        /// <summary>
        /// Carries the side whose curves changed; this can be a combined side such as Binaural when
        /// the completion handler reports several sides at once.
        /// </summary>
        public class RealEarMeasuredCurveChangedEventArgs : EventArgs
        {
            Side _Side;

            public RealEarMeasuredCurveChangedEventArgs(Side side)
            {
                _Side = side;
            }

            public Side Side
            {
                get { return _Side; }
            }
        }
        #endregion

        #region Fields
        readonly FittingInstrument _LeftInstrument;
        readonly FittingInstrument _RightInstrument;
        #endregion

        #region NESTED TYPES
        private delegate void SideSpecificHandler(Side side);
        #endregion

        #region FIELDS

        #region CanCopyRtoLChanged And CanCopyLtoRChanged events
        /// <summary>
        /// Backing value for CanCopyRtoL; it is written only through the private setter, so
        /// listeners hear only real changes.
        /// </summary>
        private bool _canCopyRtoL;
        private WeakMulticastDelegate<EventHandler> _CanCopyRtoLChanged;
        private bool _canCopyLtoR;
        private WeakMulticastDelegate<EventHandler> _CanCopyLtoRChanged;
        #endregion
        #region AdvancedRealEarCurveOptionsRefreshed Event
        /// <summary>
        /// Weak event lists; like the copy-flag events, subscribers here are held weakly, unlike
        /// AdvancedRealEarCurvesBasedOnMeasureModeChanged.
        /// </summary>
        private WeakMulticastDelegate<EventHandler<RealEarMeasuredCurveChangedEventArgs>> _AdvancedRealEarCurvesChanged;
        private WeakMulticastDelegate<EventHandler> _AdvancedRealEarCurveOptionsRefreshed;
        #endregion
        #region LiveRealEarMeasurementDataAvailable Event
        /// <summary>
        /// Makes Dispose run its teardown once; later calls return at once.
        /// </summary>
        private bool _IsDisposed;
        /// <summary>
        /// May be null, in which case curve-change notifications are raised on whichever thread
        /// reported the model change.
        /// </summary>
        private IBeginInvoke _BeginInvoker;
        private WeakMulticastDelegate<EventHandler> _LiveRealEarMeasurementDataAvailable;
        #endregion
        /// <summary>
        /// Set to null by Dispose, so members that go through it cannot be used after disposal.
        /// </summary>
        private ComprehensiveAdvancedRealEarCommandExecutor _AdvancedRealEarCommandExecutor;
        /// <summary>
        /// Created lazily by the AdvancedRealEarMeasurementCommandProxy property; the constructor
        /// reads that property, so it is non-null once construction finishes and Dispose can
        /// dispose it directly.
        /// </summary>
        private AdvancedRealEarMeasurementCommandProxy _AdvancedRealEarMeasurementCommandProxy;
        /// <summary>
        /// Per-side instrument snapshots taken just before an REM command; cleared at the start of
        /// each REM command and used to restore a side whose command was canceled or failed.
        /// </summary>
        private Dictionary<Side, byte[]> _PreCommandSerialization = new Dictionary<Side, byte[]>();
        /// <summary>
        /// Records which instrument each side's response handler was attached to, so unbinding
        /// detaches from that same instrument even if the fitting instrument now holds a different
        /// one.
        /// </summary>
        private Dictionary<Side, IAudiologyInstrument> _BoundInstruments = new Dictionary<Side, IAudiologyInstrument>();

        #endregion FIELDS

        #region CONSTRUCTORS
        public AdvancedRealEarMeasurementManager(FittingInstrument leftInstrument,
                                                FittingInstrument rightInstrument,
                                                ICommunicationsServiceProvider commServices,
                                                IFeatureCommandExecutor atomicARECommandExecutor,
                                                IBeginInvoke beginInvoker)
            : base(commServices)
        {
            _LeftInstrument = leftInstrument;
            _RightInstrument = rightInstrument;

            _BeginInvoker = beginInvoker;

            // When no executor is supplied, a default one is built on the same lazily created
            // proxy, so both executors share a single proxy instance.
            if (atomicARECommandExecutor == null) atomicARECommandExecutor = new FeatureCommandExecutor(_LeftInstrument, _RightInstrument, this.AdvancedRealEarMeasurementCommandProxy, commServices);
            _AdvancedRealEarCommandExecutor = new ComprehensiveAdvancedRealEarCommandExecutor(_LeftInstrument, _RightInstrument, atomicARECommandExecutor, this.AdvancedRealEarMeasurementCommandProxy);
            // These three subscriptions are the ones Dispose removes again.
            _AdvancedRealEarCommandExecutor.FeatureCommandCompleted += AdvancedRealEarCommandExecutor_FeatureCommandCompleted;
            _AdvancedRealEarCommandExecutor.PreFeatureCommandInitiated += AdvancedRealEarCommandExecutor_PreFeatureCommandInitiated;
            _AdvancedRealEarCommandExecutor.CurrentAdvancedRealEarMeasureTypeChanged += AdvancedRealEarCommandExecutor_CurrentAdvancedRealEarMeasureTypeChanged;
            // For each single side, plumbing, acoustic-option and real-ear-mode changes all lead
            // to RefreshCopyStatus, so the copy flags track the current acoustic setup.
            foreach (Side side in SideHelper.BinauralSingleSideIterator)
            {
                GetFittingInstrument(side).AcousticPlumbingSideManager.AcousticPlumbingItemChanged += OnAcousticPlumbingChanged;
                GetFittingInstrument(side).AcousticOptionSideManager.SelectedAcousticOptionChanged += OnAcousticOptionsChanged;
                GetFittingInstrument(side).ModelAndTargetParameters.RealEarModeChanged += ModelAndTargetParameters_RealEarModeChanged;
            }
        }
        /// <summary>
        /// Unbinding first means a repeated call, for example after an instrument was replaced,
        /// does not leave handlers on the old instrument; the copy flags are computed last so they
        /// reflect the freshly bound state.
        /// </summary>
        public void Initialize()
        {
            UnbindFromRealEarEvents();
            BindToRealEarEvents();
            StartListeningForCommunicationEvents();

            RefreshCopyStatus();
        }
        /// <summary>
        /// Copying is allowed only when both sides have instruments that agree on vented
        /// acoustic-option support and whose acoustic setup matches. For example, if both plumbing
        /// items are open, left has model error data and right has none, CanCopyLtoR becomes true
        /// and CanCopyRtoL becomes false.
        /// </summary>
        private void RefreshCopyStatus()
        {
            bool areSettingsComparable = false;
            // get settings used by each side for open vs. not open
            FittingInstrument left = GetFittingInstrument(Side.Left);
            FittingInstrument right = GetFittingInstrument(Side.Right);
            if (left.Instrument != null && right.Instrument != null
                && left.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.DeviceHasAcousticOptionsWithVent) == right.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.DeviceHasAcousticOptionsWithVent))
            {
                // Vent-capable devices are compared by the connector type, tube size string and
                // vent of the selected acoustic options; other devices are compared only by
                // whether the selected plumbing is open.
                if (left.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.DeviceHasAcousticOptionsWithVent))
                {
                    IAcousticOption leftOption = left.AcousticOptionSideManager.SelectedAcousticOption;
                    IAcousticOption rightOption = right.AcousticOptionSideManager.SelectedAcousticOption;

                    if (leftOption != null && rightOption != null
                        && leftOption.ConnectorType == rightOption.ConnectorType
                        && leftOption.TubeSizeString == rightOption.TubeSizeString
                        && leftOption.Vent == rightOption.Vent)
                    {
                        areSettingsComparable = true;
                    }
                }
                else
                {
                    AcousticPlumbingItem leftPlumbing = GetFittingInstrument(Side.Left).AcousticPlumbingSideManager.SelectedAcousticPlumbingItem;
                    AcousticPlumbingItem rightPlumbing = GetFittingInstrument(Side.Right).AcousticPlumbingSideManager.SelectedAcousticPlumbingItem;

                    if (leftPlumbing != null && rightPlumbing != null && leftPlumbing.IsOpen == rightPlumbing.IsOpen)
                    {
                        areSettingsComparable = true;
                    }
                }
            }

            // Each direction depends only on its source side having measured data; for example,
            // right-to-left needs right-side data.
            if (areSettingsComparable)
            {
                CanCopyRtoL = GetIsAdvancedRealEarMeasuredDataAvailable(Side.Right);
                CanCopyLtoR = GetIsAdvancedRealEarMeasuredDataAvailable(Side.Left);
            }
            else
            {
                CanCopyRtoL = false;
                CanCopyLtoR = false;
            }
        }
        public void SetAdvancedRealEarParameters(bool softLevelEnable,
                                                 bool averageLevelEnable,
                                                 bool loudLevelEnable,
                                                 double softLevel,
                                                 double averageLevel,
                                                 int rightMemoryIndex,
                                                 int leftMemoryIndex)
        {
            // A non-positive average level falls back to 65, so 0 or -10 is sent as 65; the soft
            // level is passed on unchanged.
            if (averageLevel <= 0) averageLevel = 65;
            AdvancedRealEarMeasurementCommandProxy.SetAdvancedRealEarParameters(softLevelEnable,
                                                                                averageLevelEnable,
                                                                                loudLevelEnable,
                                                                                softLevel,
                                                                                averageLevel,
                                                                                rightMemoryIndex,
                                                                                leftMemoryIndex);
        }

        /// <summary>
        /// True only when an instrument is present, its definition supports the open/closed
        /// plumbing choice and its model holds a model error value; this drives both the copy flags
        /// and which sides can switch to measured mode.
        /// </summary>
        public bool GetIsAdvancedRealEarMeasuredDataAvailable(Side side)
        {
            FittingInstrument instrumentToCheck = GetFittingInstrument(side);

            return instrumentToCheck.Instrument != null
                && instrumentToCheck.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.HasOpenClosedAcousticPlumbingChoice)
                && instrumentToCheck.Instrument.Model.AdvancedRealEarModelError != null;
        }

        /// <summary>
        /// Same checks as the measured-data test, but on the model's response curves;
        /// GetAdvancedRealEarCurves returns null whenever this is false.
        /// </summary>
        public bool GetIsAdvancedRealEarResponsesAvailable(Side side)
        {
            FittingInstrument instrumentToCheck = GetFittingInstrument(side);

            return instrumentToCheck.Instrument != null
                && instrumentToCheck.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.HasOpenClosedAcousticPlumbingChoice)
                && instrumentToCheck.Instrument.Model.AdvancedRealEarResponses != null;
        }

        /// <summary>
        /// Switching to measured mode narrows the side to those that actually hold measured data,
        /// while switching to average mode applies to the requested side unchanged. For example,
        /// Binaural with data on the left only sets measured mode on the left alone; with data on
        /// neither side, the call returns before any undo transaction is opened.
        /// </summary>
        public void SetRealEarMeasurementMode(Side side, RealEarMode realEarMode)
        {
            if (side != Side.Left && side != Side.Right && side != Side.Binaural)
            {
                // A plain Exception is thrown here for sides other than Left, Right or Binaural,
                // before any state changes.
                throw new Exception(String.Format(CultureInfo.InvariantCulture, "Invalid side fed into SetRealEarMeasurementMode: {0}", side));
            }

            if (realEarMode != RealEarMode.AdvancedMeasured && realEarMode != RealEarMode.Average)
            {
                throw new ArgumentOutOfRangeException("Only RealEarMode.AdvancedMeasured and RealEarMode.Average are supported");
            }

            if (realEarMode == RealEarMode.AdvancedMeasured)
            {
                side = DetermineAREDataSide(side);

                if (side == Side.None)
                {
                    return;
                }
            }

            // The undo transaction label depends on the mode being set, so undo history shows
            // which switch happened.
            string undoKey = realEarMode == RealEarMode.AdvancedMeasured ? UITranslator.GetString(InspireStringEnums.InspireStringKeys.ARECommand_ChangeToMeasuredMode) : UITranslator.GetString(InspireStringEnums.InspireStringKeys.ARECommand_ChangeToDefaultMode);
            GlobalFittingData.Instance.UndoMgr.UndoTransactionBegin(undoKey, side);

            // The finally block closes the transaction even if setting the mode on one side
            // throws, so the undo manager is not left with an open transaction.
            try
            {
                // Each single side covered by the possibly narrowed side gets the new mode.
                foreach (Side currService in new SideHelper(side).SingleSideIterator)
                {
                    GetFittingInstrument(currService).ModelAndTargetParameters.RealEarMode = realEarMode;
                }
            }
            finally
            {
                GlobalFittingData.Instance.UndoMgr.UndoTransactionEnd();
            }

            RefreshCopyStatus();
        }
        #endregion

        #region Copy Properties and Events

        /// <summary>
        /// True when the right side's measured data may be copied to the left; it is recomputed by
        /// RefreshCopyStatus and raises CanCopyRtoLChanged only when the value actually flips.
        /// </summary>
        public bool CanCopyRtoL
        {
            get { return _canCopyRtoL; }
            private set
            {
                if (value != _canCopyRtoL)
                {
                    _canCopyRtoL = value;

                    if (_CanCopyRtoLChanged != null)
                    {
                        _CanCopyRtoLChanged.Invoke(this, EventArgs.Empty);
                    }
                }
            }
        }

        [WeakEvent("_CanCopyRtoLChanged")]
        public event EventHandler CanCopyRtoLChanged
        {
            add { WeakMulticastDelegate<EventHandler>.Add(ref _CanCopyRtoLChanged, value); }
            remove { WeakMulticastDelegate<EventHandler>.Remove(ref _CanCopyRtoLChanged, value); }
        }

        /// <summary>
        /// Mirror of CanCopyRtoL for copying left-side data to the right.
        /// </summary>
        public bool CanCopyLtoR
        {
            get { return _canCopyLtoR; }
            private set
            {
                if (value != _canCopyLtoR)
                {
                    _canCopyLtoR = value;

                    if (_CanCopyLtoRChanged != null)
                    {
                        _CanCopyLtoRChanged.Invoke(this, EventArgs.Empty);
                    }
                }
            }
        }

        [WeakEvent("_CanCopyLtoRChanged")]
        public event EventHandler CanCopyLtoRChanged
        {
            add { WeakMulticastDelegate<EventHandler>.Add(ref _CanCopyLtoRChanged, value); }
            remove { WeakMulticastDelegate<EventHandler>.Remove(ref _CanCopyLtoRChanged, value); }
        }

        /// <summary>
        /// Both instruments are dereferenced without checks, so callers should rely on the CanCopy
        /// flags, which are true only when both instruments exist. Everything runs inside one undo
        /// transaction on the destination side, and the mode switch opens its own transaction
        /// inside it.
        /// </summary>
        private void Copy(Side sourceSide, Side destinationSide)
        {
            // Put this filled in version in the destination ear
            GlobalFittingData.Instance.UndoMgr.UndoTransactionBegin(UITranslator.GetString(InspireStringEnums.InspireStringKeys.ARECommand_CopyMeasurementData), destinationSide);
            IAudiologyInstrument sourceInstrument = GetFittingInstrument(sourceSide).Instrument;
            IAudiologyInstrument destinationInstrument = GetFittingInstrument(destinationSide).Instrument;
            try
            {
                // The destination model's copy method is called with the source model as its
                // argument.
                destinationInstrument.Model.CopyAdvancedRealEarMeasurementDataInto(sourceInstrument.Model);

                // We need to write RE To Live mode to the destination instrument because the user just did this
                SetRealEarMeasurementMode(destinationSide, RealEarMode.AdvancedMeasured);

                // We need to refresh the curves in the UI because the REMAP options may be different
                FireAdvancedRealEarCurvesChanged(destinationSide);
            }
            finally
            {
                GlobalFittingData.Instance.UndoMgr.UndoTransactionEnd();
            }
        }

        public void CopyRtoL()
        {
            // Right is the source and left the destination.
            Copy(Side.Right, Side.Left);
        }

        public void CopyLtoR()
        {
            // Left is the source and right the destination.
            Copy(Side.Left, Side.Right);
        }

        #endregion

        #region Get Adv real ear data methods
        /// <summary>
        /// Reduces a requested side to the sides that really have measured data. Binaural gives
        /// Binaural when both sides have data, Left or Right when only one does, and None when
        /// neither does; a single side gives itself or None.
        /// </summary>
        public Side DetermineAREDataSide(Side side)
        {
            Side sideForARE = Side.None;
            if (side == Side.Binaural)
            {
                if (GetIsAdvancedRealEarMeasuredDataAvailable(Side.Left))
                {
                    if (GetIsAdvancedRealEarMeasuredDataAvailable(Side.Right))
                    {
                        sideForARE = Side.Binaural;
                    }
                    else
                    {
                        //just deal with left side
                        sideForARE = Side.Left;
                    }
                }
                else if (GetIsAdvancedRealEarMeasuredDataAvailable(Side.Right))
                {
                    //just deal with right side
                    sideForARE = Side.Right;
                }
            }
            else
            {
                if (GetIsAdvancedRealEarMeasuredDataAvailable(side))
                {
                    //we can deal with this side specifically
                    sideForARE = side;
                }
            }
            return sideForARE;
        }
        #endregion

        private bool IsLiveConnectedFitting(Side side)
        {
            // is the client connected to a lRE instrument
            if (side != Side.Left && side != Side.Right) { return false; }

            bool liveFlag = GetFittingInstrument(side).Source == FittingInstrumentSource.Live;
            bool disconnectedFlag = !GetFittingInstrument(side).CanCommunicateWithLiveInstrument;

            return liveFlag && !disconnectedFlag;
        }

        /// <summary>
        /// Returns the model's response curves keyed by input level, or null when the side lacks an
        /// instrument, the open/closed feature or response data.
        /// </summary>
        public IDictionary<InputLevel, Curve> GetAdvancedRealEarCurves(Side side)
        {
            return GetIsAdvancedRealEarResponsesAvailable(side)
                ? GetFittingInstrument(side).Instrument.Model.AdvancedRealEarResponses
                : null;
        }

        #region AdvancedRealEarCurvesChanged Event
        [WeakEvent("_AdvancedRealEarCurvesChanged")]
        public event EventHandler<RealEarMeasuredCurveChangedEventArgs> AdvancedRealEarCurvesChanged
        {
            add
            {
                WeakMulticastDelegate<EventHandler<RealEarMeasuredCurveChangedEventArgs>>.Add(ref _AdvancedRealEarCurvesChanged, value);
            }
            remove
            {
                WeakMulticastDelegate<EventHandler<RealEarMeasuredCurveChangedEventArgs>>.Remove(ref _AdvancedRealEarCurvesChanged, value);
            }
        }
        /// <summary>
        /// Raises the event on the calling thread; callers on other threads go through
        /// CommonModelAdvancedRealEarResponsesChanged, which marshals first.
        /// </summary>
        internal void FireAdvancedRealEarCurvesChanged(Side side)
        {
            if (_AdvancedRealEarCurvesChanged != null)
            {
                _AdvancedRealEarCurvesChanged.Invoke(this, new RealEarMeasuredCurveChangedEventArgs(side));
            }
        }

        #endregion AdvancedRealEarCurvesChanged Event

        #region Adv RE curve events

        /// <summary>
        /// Side-specific handlers exist so binding and unbinding can rebuild an equal delegate for
        /// each side.
        /// </summary>
        void LeftModel_AdvancedRealEarResponsesChanged(object sender, EventArgs e)
        {
            CommonModelAdvancedRealEarResponsesChanged(Side.Left);
            RefreshCopyStatus();
        }

        void RightModel_AdvancedRealEarResponsesChanged(object sender, EventArgs e)
        {
            CommonModelAdvancedRealEarResponsesChanged(Side.Right);
            RefreshCopyStatus();
        }

        /// <summary>
        /// When called off the invoker's thread, this queues itself on that thread and returns; the
        /// queued call then finds InvokeRequired false and raises the event there. The copy-status
        /// refresh in the calling handler still runs on the original thread.
        /// </summary>
        private void CommonModelAdvancedRealEarResponsesChanged(Side side)
        {
            if (BeginInvoker != null && BeginInvoker.InvokeRequired)
            {
                BeginInvoker.BeginInvoke<Side>(CommonModelAdvancedRealEarResponsesChanged, side);
            }
            else
            {
                FireAdvancedRealEarCurvesChanged(side);
            }
        }
        #endregion

        #region Dispose
        /// <summary>
        /// Detaches from the executor before disposing it so no completion arrives mid-teardown,
        /// then unbinds model events, and calls the base disposal last.
        /// </summary>
        public override void Dispose()
        {
            if (_IsDisposed) { return; }
            _IsDisposed = true;

            _AdvancedRealEarCommandExecutor.FeatureCommandCompleted -= AdvancedRealEarCommandExecutor_FeatureCommandCompleted;
            _AdvancedRealEarCommandExecutor.PreFeatureCommandInitiated -= AdvancedRealEarCommandExecutor_PreFeatureCommandInitiated;
            _AdvancedRealEarCommandExecutor.CurrentAdvancedRealEarMeasureTypeChanged -= AdvancedRealEarCommandExecutor_CurrentAdvancedRealEarMeasureTypeChanged;
            _AdvancedRealEarCommandExecutor.Dispose();
            _AdvancedRealEarCommandExecutor = null;
            _AdvancedRealEarMeasurementCommandProxy.Dispose();

            UnbindFromRealEarEvents();

            base.Dispose();
        }
        #endregion
        #region TUT Communications Proxy
        #region AdvancedRealEarCurveOptionsRefreshed Event
        [WeakEvent("_AdvancedRealEarCurveOptionsRefreshed")]
        public event EventHandler AdvancedRealEarCurveOptionsRefreshed
        {
            add
            {
                WeakMulticastDelegate<EventHandler>.Add(ref _AdvancedRealEarCurveOptionsRefreshed, value);
            }
            remove
            {
                WeakMulticastDelegate<EventHandler>.Remove(ref _AdvancedRealEarCurveOptionsRefreshed, value);
            }
        }

        /// <summary>
        /// Raises the options-refreshed event on demand; this class keeps no state for it.
        /// </summary>
        public void NotifyAdvancedRealEarCurveOptionsRefreshed()
        {
            if (_AdvancedRealEarCurveOptionsRefreshed != null)
            {
                _AdvancedRealEarCurveOptionsRefreshed.Invoke(this, EventArgs.Empty);
            }
        }
        #endregion
        /// <summary>
        /// Any side other than Left, including Binaural and None, resolves to the right instrument,
        /// so callers must pass a single side when they mean one.
        /// </summary>
        protected override FittingInstrument GetFittingInstrument(Side side)
        {
            return side == Side.Left ? _LeftInstrument : _RightInstrument;
        }

        private IBeginInvoke BeginInvoker
        {
            get { return _BeginInvoker; }
        }
        #endregion

        #region LiveRealEarMeasurementDataAvailable Event
        /// <summary>
        /// Only live instruments are handled: a live side without the open/closed plumbing choice
        /// simply stops listening, while a supported live side with no reads pending stops
        /// listening and announces that its data is available. Non-live sides are left unchanged.
        /// </summary>
        protected override void InitialReadCompleteChanged(Side side)
        {
            // If the Instrument Doesn't Support AcousticPlumbing, and we don't have a live instrument, 
            // Then stop listening for commands on it.
            if (GetFittingInstrument(side) != null && GetFittingInstrument(side).Source == FittingInstrumentSource.Live && !GetFittingInstrument(side).Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.HasOpenClosedAcousticPlumbingChoice))
            {
                // We don't support Advanced Real ear on this side.
                StopListeningForCommunicationEvents(side);
            }
            else if (GetFeatureCommandReadPendingState(side) == ReadPendingState.NoReadsPending &&
               GetFittingInstrument(side) != null && GetFittingInstrument(side).Source == FittingInstrumentSource.Live)
            {
                // A live instrument is done reading, we don't want any additional communication events: 
                StopListeningForCommunicationEvents(side);
                OnLiveRealEarMeasurementDataAvailable(side);
            }
        }

        /// <summary>
        /// The side is carried in a SideEventArgs passed through a plain EventHandler, so
        /// subscribers must cast the arguments to read it.
        /// </summary>
        private void OnLiveRealEarMeasurementDataAvailable(Side side)
        {
            if (_LiveRealEarMeasurementDataAvailable != null)
            {
                _LiveRealEarMeasurementDataAvailable.Invoke(this, new SideEventArgs(side));
            }
        }

        [WeakEvent("_LiveRealEarMeasurementDataAvailable")]
        public event EventHandler LiveRealEarMeasurementDataAvailable
        {
            add { WeakMulticastDelegate<EventHandler>.Add(ref _LiveRealEarMeasurementDataAvailable, value); }
            remove { WeakMulticastDelegate<EventHandler>.Remove(ref _LiveRealEarMeasurementDataAvailable, value); }
        }
        #endregion

        #region RealEarEvents
        /// <summary>
        /// Removing the handler before adding it keeps a repeated bind from subscribing twice.
        /// Delegates built from the same target and method compare equal, so the freshly created
        /// handler matches the earlier one.
        /// </summary>
        private void BindToRealEarEvents()
        {
            foreach (Side side in SideHelper.BinauralSingleSideIterator)
            {
                IAudiologyInstrument instrument = GetFittingInstrument(side).Instrument;
                if (instrument != null)
                {
                    EventHandler handler = side == Side.Right
                                               ? new EventHandler(RightModel_AdvancedRealEarResponsesChanged)
                                               : new EventHandler(LeftModel_AdvancedRealEarResponsesChanged);
                    instrument.Model.AdvancedRealEarResponsesChanged -= handler;
                    instrument.Model.AdvancedRealEarResponsesChanged += handler;

                    _BoundInstruments[side] = instrument;
                }
            }
        }

        /// <summary>
        /// Works from the recorded instruments rather than the current ones, so handlers are
        /// removed from the models they were actually attached to.
        /// </summary>
        private void UnbindFromRealEarEvents()
        {
            foreach (KeyValuePair<Side, IAudiologyInstrument> entry in _BoundInstruments)
            {
                IAudiologyInstrument instrument = entry.Value;
                if (instrument != null)
                {
                    EventHandler handler = entry.Key == Side.Right
                                               ? new EventHandler(RightModel_AdvancedRealEarResponsesChanged)
                                               : new EventHandler(LeftModel_AdvancedRealEarResponsesChanged);
                    instrument.Model.AdvancedRealEarResponsesChanged -= handler;
                }
            }
        }
        #endregion RealEarEvents

        #region Validation Methods

        /// <summary>
        /// Mode, plumbing and acoustic-option changes all only recompute the copy flags.
        /// </summary>
        void ModelAndTargetParameters_RealEarModeChanged(object sender, EventArgs e)
        {
            RefreshCopyStatus();
        }

        void OnAcousticPlumbingChanged(object sender, SideEventArgs e)
        {
            RefreshCopyStatus();
        }

        void OnAcousticOptionsChanged(object o, AcousticOptionsSideManager.AcousticOptionChangedEventArgs args)
        {
            RefreshCopyStatus();
        }
        #endregion
        /// <summary>
        /// Returns null after Dispose.
        /// </summary>
        public ComprehensiveAdvancedRealEarCommandExecutor AdvancedRealEarCommandExecutor
        {
            get { return _AdvancedRealEarCommandExecutor; }
        }

        #region Private Helper Methods
        /// <summary>
        /// Created on first use with both fitting instruments and the base communication services;
        /// the constructor triggers this before building the executors.
        /// </summary>
        AdvancedRealEarMeasurementCommandProxy AdvancedRealEarMeasurementCommandProxy
        {
            get
            {
                if (_AdvancedRealEarMeasurementCommandProxy == null)
                {
                    _AdvancedRealEarMeasurementCommandProxy = new AdvancedRealEarMeasurementCommandProxy(GetFittingInstrument(Side.Left), GetFittingInstrument(Side.Right), this.CommServices);
                }

                return _AdvancedRealEarMeasurementCommandProxy;
            }
        }

        /// <summary>
        /// For REM commands, this opens the undo transaction that the completion handler later ends
        /// or rolls back. It must snapshot each side before the command alters the instrument,
        /// because those bytes are what a cancel or failure restores.
        /// </summary>
        void AdvancedRealEarCommandExecutor_PreFeatureCommandInitiated(object sender, SideEventArgs e)
        {
            if (CurrentAdvancedRealEarMeasureType == AdvancedRealEarMeasureType.REM)
            {
                GlobalFittingData.Instance.UndoMgr.UndoTransactionBegin(UITranslator.GetString(InspireStringEnums.InspireStringKeys.ARECommand_ExecutingCommand), e.Side);
                _PreCommandSerialization.Clear();
                foreach (Side currService in new SideHelper(e.Side).SingleSideIterator)
                {
                    byte[] serializedBefore = GetFittingInstrument(currService).Instrument.SerializeForUndo();
                    _PreCommandSerialization[currService] = serializedBefore;
                }
            }
        }

        /// <summary>
        /// The arguments are cast directly, so any other completion type throws here. For REM, a
        /// side that succeeds while still connected switches to measured mode and is marked for a
        /// curve update; a canceled side is only restored from its snapshot; a failed side is
        /// restored and set back to average mode.
        /// </summary>
        void AdvancedRealEarCommandExecutor_FeatureCommandCompleted(object sender, FeatureCommandCompletedEventArgs e)
        {
            // ensure the FeatureCommandCompletedEventArgs is the correct type
            RealEarMeasurementCompletedEventArgs eargs = (RealEarMeasurementCompletedEventArgs)e;

            if (CurrentAdvancedRealEarMeasureType == AdvancedRealEarMeasureType.REM)
            {
                // Decides between ending and rolling back the transaction. For example, if the
                // left side succeeds and the right is canceled, the transaction ends and curves
                // fire for the left only; if both sides are canceled, it is rolled back.
                bool undoTransactionEnded = false;
                SideHelper curveChangedSides = new SideHelper();
                try
                {
                    foreach (Side side in new SideHelper(eargs.SideREMPerformedOn).SingleSideIterator)
                    {
                        switch (eargs.GetCompletedInfo(side).CompletedStatus)
                        {
                            case FeatureCommandCompletedStatus.SuccessfullyCompleted:
                                // A success reported while the side is in live-disconnected mode
                                // changes nothing, so unless another side ends the transaction it
                                // is rolled back.
                                if (!GetFittingInstrument(side).SideCommServices.GetInterface<ISideConnectionStatusServices>().IsInLiveDisconnectedMode)
                                {
                                    undoTransactionEnded = true;
                                    curveChangedSides.Add(side);
                                    // This opens a nested undo transaction inside the one started
                                    // before the command.
                                    SetRealEarMeasurementMode(side, RealEarMode.AdvancedMeasured);
                                }
                                break;
                            case FeatureCommandCompletedStatus.Canceled:
                                // deserialized the undo object
                                if (_PreCommandSerialization.ContainsKey(side))
                                {
                                    IAudiologyInstrument instrument = GetFittingInstrument(side).Instrument;
                                    instrument.DeserializeIntoForUndo(_PreCommandSerialization[side]);
                                }
                                break;
                            case FeatureCommandCompletedStatus.Failed:
                                if (_PreCommandSerialization.ContainsKey(side))
                                {
                                    IAudiologyInstrument instrument = GetFittingInstrument(side).Instrument;
                                    instrument.DeserializeIntoForUndo(_PreCommandSerialization[side]);
                                }
                                SetRealEarMeasurementMode(side, RealEarMode.Average);
                                undoTransactionEnded = true;
                                break;
                        }
                    }
                }
                finally
                {
                    // Finishing in finally closes the transaction opened before the command even
                    // if a side's handling throws.
                    if (undoTransactionEnded)
                    {
                        GlobalFittingData.Instance.UndoMgr.UndoTransactionEnd(eargs.SideREMPerformedOn, UITranslator.GetString(InspireStringEnums.InspireStringKeys.ARECommand_ExecutingCommand));
                        if (!curveChangedSides.IsNone)
                        {
                            FireAdvancedRealEarCurvesChanged(curveChangedSides.Side);
                        }
                    }
                    else
                    {
                        GlobalFittingData.Instance.UndoMgr.UndoTransactionRollBack();
                    }
                }
            }

            // Runs for every measure type, not just REM, raising the strong event once per single
            // side of the command.
            foreach (Side side in new SideHelper(eargs.SideREMPerformedOn).SingleSideIterator)
            {
                if (AdvancedRealEarCurvesBasedOnMeasureModeChanged != null)
                {
                    AdvancedRealEarCurvesBasedOnMeasureModeChanged(this, new SideEventArgs(side));
                }
            }


            // Measurement results can change which side has data, so the copy flags are recomputed
            // after every completion.
            RefreshCopyStatus();
        }

        /// <summary>
        /// The base class asks this to decide when reads are complete enough for real-ear commands.
        /// </summary>
        protected override bool IsFeatureCommandReady(ReadCompleteState readCompleteState)
        {
            return readCompleteState.IsRealEarMeasurementReady;
        }
        #endregion

        /// <summary>
        /// The value is held by the executor, not by this class; REM selects undo-tracked handling
        /// in the command handlers and model response curves in
        /// GetAdvancedRealEarCurvesBasedOnMeasureMode.
        /// </summary>
        public AdvancedRealEarMeasureType CurrentAdvancedRealEarMeasureType
        {
            get
            {
                return _AdvancedRealEarCommandExecutor.CurrentAdvancedRealEarMeasureType;
            }
            set
            {
                _AdvancedRealEarCommandExecutor.CurrentAdvancedRealEarMeasureType = value;
            }
        }

        /// <summary>
        /// Relays a measure-type change as two per-side notifications, right then left, because the
        /// curves to show depend on the type.
        /// </summary>
        void AdvancedRealEarCommandExecutor_CurrentAdvancedRealEarMeasureTypeChanged(object sender, EventArgs e)
        {
            if (AdvancedRealEarCurvesBasedOnMeasureModeChanged != null)
            {
                AdvancedRealEarCurvesBasedOnMeasureModeChanged(this, new SideEventArgs(Side.Right));
                AdvancedRealEarCurvesBasedOnMeasureModeChanged(this, new SideEventArgs(Side.Left));
            }
        }

        /// <summary>
        /// An ordinary event, unlike the weak ones above, so subscribers are held strongly until
        /// they unsubscribe.
        /// </summary>
        public event EventHandler<SideEventArgs> AdvancedRealEarCurvesBasedOnMeasureModeChanged;

        /// <summary>
        /// REM returns the guarded response curves; any other type returns the model's measure-only
        /// results, checking only that an instrument exists.
        /// </summary>
        public IDictionary<InputLevel, Curve> GetAdvancedRealEarCurvesBasedOnMeasureMode(Side side)
        {
            if (CurrentAdvancedRealEarMeasureType == AdvancedRealEarMeasureType.REM)
            {
                return GetAdvancedRealEarCurves(side);
            }

            IAudiologyInstrument instrument = GetFittingInstrument(side).Instrument;
            return instrument != null ? instrument.Model.GetAdvancedRealEarMeasureOnlyResults() : null;
        }
    }
}
