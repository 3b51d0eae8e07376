/*
 * Tracks and controls real-ear (RECD) measurement state for a pair of left and right fitting
 * instruments. The constructor subscribes to each side's RealEarModeChanged. Initialize rebinds to
 * each instrument model's RECDMeasuredCurveChanged, starts the base sequence's communication
 * listening and refreshes the CanCopyRtoL/CanCopyLtoR flags. Mode changes and copies between sides
 * end in SetRealEarMeasurementMode inside undo transactions. Completed measurements from the
 * lazily created FeatureCommandExecutor can end there too, and Refresh plus
 * RealEarMeasuredCurveChanged then notify listeners. Curve changes reported by the models are
 * marshalled to the BeginInvoker's thread before the event is raised.
 */
using System.Globalization;
using System;
using System.Collections.Generic;
using Zenrovio.Framework;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.GlobalResources;
namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    /// <summary>
    /// Derives from MemoryReadSequenceBase and supplies three things the base needs: the per-side
    /// instrument lookup, the readiness check, and the reaction when a side's initial reads
    /// complete.
    /// </summary>
    public class RealEarMeasurementManager : MemoryReadSequenceBase
    {
        #region Constructor
        /// <summary>
        /// Both instruments must be non-null here, since their ModelAndTargetParameters are
        /// dereferenced. The subscriptions mean any RealEarMode change on either side, including
        /// one made outside this class, recomputes the copy flags.
        /// </summary>
        public RealEarMeasurementManager (
            FittingInstrument leftInstrument,
            FittingInstrument rightInstrument,
            ICommunicationsServiceProvider commServices,
            IBeginInvoke beginInvoker
        )
            : base (commServices)
        {
            _LeftInstrument = leftInstrument;
            _RightInstrument = rightInstrument;
            _BeginInvoker = beginInvoker;

            _LeftInstrument.ModelAndTargetParameters.RealEarModeChanged += ModelAndTargetParameters_RealEarModeChanged;
            _RightInstrument.ModelAndTargetParameters.RealEarModeChanged += ModelAndTargetParameters_RealEarModeChanged;
        }
        #endregion

        #region Initialization / Setup
        /// <summary>
        /// Unbinding first detaches from whatever models were recorded in _BoundInstruments before
        /// binding to the current ones, so calling Initialize again does not stack duplicate
        /// handlers. Refresh runs last so the copy flags reflect the freshly bound instruments.
        /// </summary>
        public void Initialize ()
        {
            UnbindFromRealEarEvents ();
            BindToRealEarEvents ();
            StartListeningForCommunicationEvents ();
            Refresh ();
        }

        public void Refresh ()
        {
            // Copy direction follows the source side: right-to-left is possible when the right has
            // measured data, and left-to-right when the left has. Each assignment goes through a
            // private setter that raises its change event only when the value flips.
            CanCopyRtoL = GetIsRealEarMeasurementDataAvailable (Side.Right);
            CanCopyLtoR = GetIsRealEarMeasurementDataAvailable (Side.Left);
        }
        #endregion

        #region Properties and Public Get Methods
        /// <summary>
        /// Returns true if the "real ear" has been measured (either from a live instrument or from a file)
        /// </summary>
        /// <param name="side"></param>
        /// <returns></returns>
        public bool GetIsRealEarMeasurementDataAvailable (Side side)
        {
            FittingInstrument fi = GetFittingInstrument (side);
            // Returns false for a missing fitting instrument, a missing audiology instrument, or a
            // definition without the HasRECD feature.
            if (fi != null && fi.Instrument != null && fi.Instrument.Definition.SupportsAudiologyFeature (AudiologyFeature.HasRECD))
            {
                // The desired-response quality file is processed on every query, before asking
                // whether measured curve data exists. That includes each Refresh and each Custom
                // mode request.
                fi.Instrument.Model.ProcessDesiredREMResponseQualityFile ();
                return fi.Instrument.Model.IsRECDMeasuredCurveDataAvailable ();
            }

            return false;
        }

        public bool GetIsRealEarCustomDataBeingUsed (Side side)
        {
            // Requires the side to have an instrument, because GetCurrentRECDType dereferences it
            // without a null check. Custom data counts as in use when Corrections maps the current
            // RECD type to RealEarMode.Measured.
            return (Corrections.GetRealEarMode (GetCurrentRECDType (side)) == RealEarMode.Measured);
        }

        public Recd_Type GetCurrentRECDType (Side side)
        {
            return GetFittingInstrument (side).Instrument.Model.CurrentRECDType;
        }

        public SideHelper DetermineCustomUsedSide (Side side)
        {
            // Starts empty and keeps only the single sides of the input whose custom data is in
            // use. For example, Side.Both with only the left in use yields a helper containing
            // just the left.
            SideHelper sideHelper = new SideHelper ();

            foreach (Side sideToTest in new SideHelper (side).SingleSideIterator)
            {
                if (GetIsRealEarCustomDataBeingUsed (sideToTest))
                {
                    sideHelper.Add (sideToTest);
                }
            }
            return sideHelper;
        }

        /// <summary>
        /// Returns the custom curve name. (eg. Custom Device, Custom Manual,...)
        /// </summary>
        /// <param name="side"></param>
        /// <returns></returns>
        public string GetCustomCurveName (Side side)
        {
            // Maps the current RECD type to a localized label. Any type not listed yields an empty
            // string rather than throwing.
            switch (GetFittingInstrument (side).Instrument.Model.CurrentRECDType)
            {
                case Recd_Type.ManualDesiredResponse:
                    return UITranslator.GetString (InspireStringEnums.InspireStringKeys.SpeakerProbeManual);
                case Recd_Type.SavedAdvancedMeasured:
                    return UITranslator.GetString (InspireStringEnums.InspireStringKeys.SpeakerProbeAdvancedMeasuredSaved);
                case Recd_Type.AnotherDeviceDesiredResponse:
                    return UITranslator.GetString (InspireStringEnums.InspireStringKeys.SpeakerProbeCustom);
                case Recd_Type.CurrentlyConnectedDevice:
                    return UITranslator.GetString (InspireStringEnums.InspireStringKeys.SpeakerProbeAdvancedMeasured);
                default:
                    return String.Empty;
            }
        }
        #endregion

        #region RealEarMode

        void ModelAndTargetParameters_RealEarModeChanged (object sender, EventArgs e)
        {
            Refresh ();
        }

        /// <summary>
        /// Supplies the undo transaction label. Any mode other than Classic, Custom or Measured
        /// throws, which also stops SetRealEarMeasurementMode before any side is changed.
        /// </summary>
        string GetRealEarMeasurementModeUndoText (RealEarMode realEarMode)
        {
            switch (realEarMode)
            {
                case RealEarMode.Classic:
                    return UITranslator.GetString (InspireStringEnums.InspireStringKeys.UndoRealEarModeChange_Classic);
                case RealEarMode.Custom:
                    return UITranslator.GetString (InspireStringEnums.InspireStringKeys.UndoRealEarModeChange_Custom);
                case RealEarMode.Measured:
                    return UITranslator.GetString (InspireStringEnums.InspireStringKeys.UndoRealEarModeChange_AdvancedMeasured);
                default:
                    throw new Exception (String.Format (CultureInfo.InvariantCulture, "Invalid RealEarMode: {0}", realEarMode));
            }
        }

        public void SetRealEarMeasurementMode (Side side, RealEarMode realEarMode)
        {
            // Only Left, Right and Both are accepted; Side.None or any other value throws before
            // the undo manager is touched.
            if (side != Side.Right && side != Side.Left && side != Side.Both)
            {
                throw new Exception (String.Format (CultureInfo.InvariantCulture, "Invalid side fed into SetRealEarMeasurementMode: {0}", side));
            }

            if (realEarMode == RealEarMode.AdvancedMeasured)
            {
                throw new ArgumentOutOfRangeException("RealEarMode.AdvancedMeasured not supported");
            }

            if (realEarMode == RealEarMode.Custom)
            {
                // Custom is narrowed to the sides that actually have measured data. Side.Both with
                // data only on the right becomes Side.Right, so only that side changes and the
                // undo transaction is recorded for it.
                side = DetermineREMDataSide (side);

                //none of the selected sides have Custom data, so return without applying RealEarMode.Custom
                if (side == Side.None)
                {
                    return;
                }
            }

            // One transaction wraps every per-side assignment. The finally block ends it even if
            // an assignment throws, so the undo manager is never left with an open transaction.
            GlobalFittingData.Instance.UndoMgr.UndoTransactionBegin (GetRealEarMeasurementModeUndoText (realEarMode), side);
            try
            {
                foreach (Side sideToChange in new SideHelper (side).SingleSideIterator)
                {
                    GetFittingInstrument (sideToChange).ModelAndTargetParameters.RealEarMode = realEarMode;
                }
            }
            finally
            {
                GlobalFittingData.Instance.UndoMgr.UndoTransactionEnd ();
            }

            // Runs only after the transaction has closed, so the copy flags are recomputed from
            // the final state of both sides.
            Refresh ();
        }
        #endregion

        #region CanCopy
        /// <summary>
        /// Backing value for CanCopyRtoL; written only through its private setter.
        /// </summary>
        private bool _canCopyRtoL;
        /// <summary>
        /// True when the right side has measured real-ear data that CopyRtoL can copy to the left.
        /// Only Refresh assigns it.
        /// </summary>
        public bool CanCopyRtoL
        {
            get
            {
                return _canCopyRtoL;
            }
            private set
            {
                // The comparison suppresses the change event when Refresh recomputes an unchanged
                // value, so subscribers hear only real transitions.
                if (value != _canCopyRtoL)
                {
                    _canCopyRtoL = value;

                    if (_CanCopyRtoLChanged != null)
                    {
                        _CanCopyRtoLChanged.Invoke (this, EventArgs.Empty);
                    }
                }
            }
        }
        /// <summary>
        /// Subscriber list for CanCopyRtoLChanged. It starts null, hence the null check in the
        /// setter before invoking.
        /// </summary>
        WeakMulticastDelegate<EventHandler> _CanCopyRtoLChanged;
        [WeakEvent ("_CanCopyRtoLChanged")]
        public event EventHandler CanCopyRtoLChanged
        {
            add
            {
                WeakMulticastDelegate<EventHandler>.Add (ref _CanCopyRtoLChanged, value);
            }
            remove
            {
                WeakMulticastDelegate<EventHandler>.Remove (ref _CanCopyRtoLChanged, value);
            }
        }

        /// <summary>
        /// Backing value for CanCopyLtoR; written only through its private setter.
        /// </summary>
        private bool _canCopyLtoR;
        /// <summary>
        /// Mirror of CanCopyRtoL for the left-to-right direction, set from the left side's data
        /// availability.
        /// </summary>
        public bool CanCopyLtoR
        {
            get
            {
                return _canCopyLtoR;
            }
            private set
            {
                if (value != _canCopyLtoR)
                {
                    _canCopyLtoR = value;
                    if (_CanCopyLtoRChanged != null)
                    {
                        _CanCopyLtoRChanged.Invoke (this, EventArgs.Empty);
                    }
                }
            }
        }
        /// <summary>
        /// Subscriber list for CanCopyLtoRChanged; starts null and is checked before invoking.
        /// </summary>
        WeakMulticastDelegate<EventHandler> _CanCopyLtoRChanged;
        [WeakEvent ("_CanCopyLtoRChanged")]
        public event EventHandler CanCopyLtoRChanged
        {
            add
            {
                WeakMulticastDelegate<EventHandler>.Add (ref _CanCopyLtoRChanged, value);
            }
            remove
            {
                WeakMulticastDelegate<EventHandler>.Remove (ref _CanCopyLtoRChanged, value);
            }
        }
        #endregion

        #region Copy
        private void DoCopy (IAudiologyInstrument sourceInstrument, IAudiologyInstrument destinationInstrument, Side destinationSide)
        {
            // The destination instrument receives the source's real-ear measurement data.
            destinationInstrument.CopyRealEarMeasurementDataInto (sourceInstrument);

            // user copied REMs to instrument, so set RealEarMode=Custom for destination side
            SetRealEarMeasurementMode (destinationSide, RealEarMode.Custom);
        }

        public void CopyRtoL ()
        {
            // An outer undo transaction, labelled for the right-to-left copy, encloses the data
            // copy and the nested mode-change transaction opened by SetRealEarMeasurementMode.
            GlobalFittingData.Instance.UndoMgr.UndoTransactionBegin (UITranslator.GetString (InspireStringEnums.InspireStringKeys.CopyREMFullMenuRightToLeft), Side.Left);
            try
            {
                DoCopy (GetFittingInstrument (Side.Right).Instrument, GetFittingInstrument (Side.Left).Instrument, Side.Left);
                // The curve-change event for the left side is raised while the outer transaction
                // is still open, and the finally block still closes it if the copy throws.
                FireRealEarMeasuredCurveChanged (Side.Left);
            }
            finally
            {
                GlobalFittingData.Instance.UndoMgr.UndoTransactionEnd ();
            }
        }

        public void CopyLtoR ()
        {
            // Same sequence as CopyRtoL with the roles reversed: the left instrument is the source
            // and the right side is the target of both the undo transaction and the event.
            GlobalFittingData.Instance.UndoMgr.UndoTransactionBegin (UITranslator.GetString (InspireStringEnums.InspireStringKeys.CopyREMFullMenu), Side.Right);
            try
            {
                DoCopy (GetFittingInstrument (Side.Left).Instrument, GetFittingInstrument (Side.Right).Instrument, Side.Right);
                FireRealEarMeasuredCurveChanged (Side.Right);
            }
            finally
            {
                GlobalFittingData.Instance.UndoMgr.UndoTransactionEnd ();
            }
        }
        #endregion

        #region Helper Methods
        /// <summary>
        /// Takes an input side. Returns the singleSide(s) that were observed to have Real Ear Measured (non-default) data. 
        /// Used for allowing copying of files from .rem and .optiREM 
        /// </summary>
        /// <param name="side"></param>
        /// <returns></returns>
        public Side DetermineREMDataSide (Side side)
        {
            // Collects each single side that has measured data, then converts the collection back
            // into a Side. When no tested side has data the result is Side.None, which
            // SetRealEarMeasurementMode treats as nothing to apply.
            SideHelper sideHelper = new SideHelper ();

            foreach (Side sideToTest in new SideHelper (side).SingleSideIterator)
            {
                if (GetIsRealEarMeasurementDataAvailable (sideToTest))
                {
                    sideHelper.Add (sideToTest);
                }
            }

            return sideHelper.Side;
        }

        private bool IsLiveConnectedFitting (Side side)
        {
            // True only for a single side whose instrument comes from a live source and can still
            // communicate. Both, None and any other value give false.
            if (side == Side.Left || side == Side.Right)
            {
                bool isConnected = GetFittingInstrument (side).Source == FittingInstrumentSource.Live;
                bool failToCommunicate = !GetFittingInstrument (side).CanCommunicateWithLiveInstrument;
                return (isConnected && !failToCommunicate);
            }

            return false;
        }
        #endregion

        #region Curve Data

        /// <summary>
        /// Returns the real ear average curve (based on proper setting of the RECD Type VAL_ENUM_Rec_Type & manual overriding via setting of UI Valve entries)
        /// The average is calculated using the settings every time the function is called. 
        /// </summary>
        /// <param name="side"></param>
        /// <returns></returns>
        public Curve GetRealEarAverageCurve (Side side)
        {
            FittingInstrument fi = GetFittingInstrument (side);
            // Returns null when the side has no audiology instrument, though the fitting
            // instrument itself must exist.
            if (fi.Instrument != null)
            {
                return fi.Instrument.Model.GetAverageRecdCurve ();
            }
            return null;
        }

        /// <summary>
        /// Returns the "real ear" measured curve if it has been measured, or null if not.
        /// </summary>
        /// <param name="side"></param>
        /// <returns></returns>
        public Curve GetRealEarMeasuredCurve (Side side)
        {
            // The availability check runs first, which also processes the quality file. It returns
            // null for sides without an instrument or without the HasRECD feature.
            if (GetIsRealEarMeasurementDataAvailable (side))
            {
                return GetFittingInstrument (side).Instrument.Model.RECDMeasuredCurve;
            }

            return null;
        }

        /// <summary>
        /// Returns the currently used real ear curve if custom data is being used, or null if not.
        /// </summary>
        /// <param name="side"></param>
        /// <returns></returns>
        public Curve GetRealEarCustomCurve (Side side)
        {
            // Returns the model's currently used curve only while the current RECD type maps to
            // Measured; otherwise it returns null.
            if (GetIsRealEarCustomDataBeingUsed (side))
            {
                return GetFittingInstrument (side).Instrument.Model.GetCurrentlyUsedRecdCurve;
            }
            return null;
        }

        /// <summary>
        /// Subscriber list for RealEarMeasuredCurveChanged. It is raised after copies, after
        /// completed measurements and after model curve changes.
        /// </summary>
        WeakMulticastDelegate<EventHandler<RealEarMeasuredCurveChangedEventArgs>> _RealEarMeasuredCurveChanged;

        /// <summary>
        /// This fires whenever net loss, rem, or rem mode are changed.
        /// For the UI, if net loss is requested, the UI should revert to either Classic or Custom mode, depending on what data is available.
        /// </summary>
        [WeakEvent ("_RealEarMeasurementModeChanged")]
        public event EventHandler<RealEarMeasuredCurveChangedEventArgs> RealEarMeasuredCurveChanged
        {
            add
            {
                WeakMulticastDelegate<EventHandler<RealEarMeasuredCurveChangedEventArgs>>.Add (ref _RealEarMeasuredCurveChanged, value);
            }
            remove
            {
                WeakMulticastDelegate<EventHandler<RealEarMeasuredCurveChangedEventArgs>>.Remove (ref _RealEarMeasuredCurveChanged, value);
            }
        }

        //A client can call this method to force the firing of the RealEarMeasuredCurveChanged event if they want to 
        internal void FireRealEarMeasuredCurveChanged (Side side)
        {
            // Does nothing when no handler has been added. The args carry the side that changed,
            // which is Side.Both after a binaural measurement completes.
            if (_RealEarMeasuredCurveChanged != null)
            {
                _RealEarMeasuredCurveChanged.Invoke (this, new RealEarMeasuredCurveChangedEventArgs (side));
            }
        }

        /// <summary>
        /// Separate left and right handlers supply the side, since the shared code never inspects
        /// the sender.
        /// </summary>
        void LeftModel_RECDMeasuredCurveChanged (object sender, EventArgs e)
        {
            CommonModelRECDMeasuredCurveChanged (Side.Left);
        }

        void RightModel_RECDMeasuredCurveChanged (object sender, EventArgs e)
        {
            CommonModelRECDMeasuredCurveChanged (Side.Right);
        }

        void CommonModelRECDMeasuredCurveChanged (Side side)
        {
            // When called off the invoker's thread, the method reposts itself through BeginInvoke
            // and returns, so the event is raised once, on the invoker's thread. Without an
            // invoker it fires directly on the calling thread.
            if (BeginInvoker != null && BeginInvoker.InvokeRequired)
            {
                BeginInvoker.BeginInvoke<Side> (CommonModelRECDMeasuredCurveChanged, side);
                return;
            }
            FireRealEarMeasuredCurveChanged (side);
        }

        #endregion

        #region Dispose
        public override void Dispose ()
        {
            // Repeated calls return immediately once _IsDisposed is set.
            if (_IsDisposed)
            {
                return;
            }
            _IsDisposed = true;

            // The executor exists only if RealEarMeasurementCommandManager was ever read. Its
            // completion handler is removed before it is disposed.
            if (_RealEarMeasurementCommandManager != null)
            {
                _RealEarMeasurementCommandManager.FeatureCommandCompleted -= RealEarMeasurementCommandManager_FeatureCommandCompleted;
                _RealEarMeasurementCommandManager.Dispose ();
            }

            // Detaches the model handlers recorded by BindToRealEarEvents before the base class
            // disposes.
            UnbindFromRealEarEvents ();

            base.Dispose ();
        }
        #endregion

        #region MemoryReadSequenceBase Member Implementation

        protected override Inspire.Framework.FittingLogicCore.FittingInstrument GetFittingInstrument (Side side)
        {
            // Any side other than Left, including Both or None, yields the right instrument, so
            // callers pass a single side when the distinction matters.
            if (side == Side.Left)
            {
                return _LeftInstrument;
            }
            else
            {
                return _RightInstrument;
            }
        }

        IBeginInvoke BeginInvoker
        {
            get
            {
                return _BeginInvoker;
            }
        }

        protected override void InitialReadCompleteChanged (Side side)
        {
            FittingInstrument fi = GetFittingInstrument (side);
            // A live instrument whose definition lacks HasRECD stops listening for communication
            // events straight away and raises nothing.
            if (fi != null && fi.Source == FittingInstrumentSource.Live && !fi.Instrument.Definition.SupportsAudiologyFeature (AudiologyFeature.HasRECD))
            {
                // stop listening to communication events so that Refresh() is not called again.
                StopListeningForCommunicationEvents (side);
                return;
            }

            // For other instruments, nothing happens until no feature-command reads are pending on
            // the side. Then a live instrument stops listening and raises
            // LiveRealEarMeasurementDataAvailable; a file-based instrument raises nothing here.
            if (GetFeatureCommandReadPendingState (side) == ReadPendingState.NoReadsPending)
            {
                // This instrument is trying to be connected to Inspire.
                fi = GetFittingInstrument (side);
                if (fi != null && fi.Source == FittingInstrumentSource.Live)
                {
                    StopListeningForCommunicationEvents (side);
                    OnLiveRealEarMeasurementDataAvailable (side);
                }
            }
        }

        void OnLiveRealEarMeasurementDataAvailable (Side side)
        {
            if (_LiveRealEarMeasurementDataAvailable != null)
            {
                // The args are SideEventArgs, so handlers declared as plain EventHandler must cast
                // them to read the side.
                _LiveRealEarMeasurementDataAvailable.Invoke (this, new SideEventArgs (side));
            }
        }

        [WeakEvent ("_LiveRealEarMeasurementDataAvailable")]
        public event EventHandler LiveRealEarMeasurementDataAvailable
        {
            add
            {
                WeakMulticastDelegate<EventHandler>.Add (ref _LiveRealEarMeasurementDataAvailable, value);
            }
            remove
            {
                WeakMulticastDelegate<EventHandler>.Remove (ref _LiveRealEarMeasurementDataAvailable, value);
            }
        }
        #endregion

        #region Private Helper Methods
        private delegate void SideSpecificHandler (Side side);

        void BindToRealEarEvents ()
        {
            // Records each side's current model in _BoundInstruments so UnbindFromRealEarEvents
            // later detaches from that same model, even if the fitting instrument's Instrument has
            // changed since. A side whose Instrument is null is skipped and keeps any earlier
            // entry.
            foreach (Side side in SideHelper.BinauralSingleSideIterator)
            {
                IAudiologyInstrument instrument = GetFittingInstrument (side).Instrument;
                if (instrument != null)
                {
                    _BoundInstruments [side] = instrument;
                    // Removing the handler before adding it keeps a single subscription when
                    // binding runs again on the same model.
                    instrument.Model.RECDMeasuredCurveChanged -= ((side == Side.Right) ? (EventHandler)RightModel_RECDMeasuredCurveChanged : LeftModel_RECDMeasuredCurveChanged);
                    instrument.Model.RECDMeasuredCurveChanged += ((side == Side.Right) ? (EventHandler)RightModel_RECDMeasuredCurveChanged : LeftModel_RECDMeasuredCurveChanged);
                }
            }
        }

        void UnbindFromRealEarEvents ()
        {
            // Detaches only from the models recorded at bind time; the dictionary entries
            // themselves are left in place.
            foreach (Side side in SideHelper.BinauralSingleSideIterator)
            {
                IAudiologyInstrument instrument = null;
                if (_BoundInstruments.TryGetValue (side, out instrument))
                {
                    if (instrument != null)
                    {
                        instrument.Model.RECDMeasuredCurveChanged -= ((side == Side.Right) ? (EventHandler)RightModel_RECDMeasuredCurveChanged : LeftModel_RECDMeasuredCurveChanged);
                    }
                }
            }
        }
        #endregion

        #region FeatureCommandManager

        public FeatureCommandExecutor RealEarMeasurementCommandManager
        {
            get
            {
                // Created on first access from both instruments, the command proxy and the base's
                // CommServices. The completion handler is attached once here and removed in
                // Dispose.
                if (_RealEarMeasurementCommandManager == null)
                {
                    _RealEarMeasurementCommandManager = new FeatureCommandExecutor (
                        GetFittingInstrument (Side.Left),
                        GetFittingInstrument (Side.Right),
                        RealEarMeasurementCommandProxy,
                        CommServices
                    );
                    _RealEarMeasurementCommandManager.FeatureCommandCompleted += RealEarMeasurementCommandManager_FeatureCommandCompleted;
                }
                return _RealEarMeasurementCommandManager;
            }
        }

        /// <summary>
        /// Returns the real ear measurement command proxy, creating it on first use.
        /// </summary>
        /// <returns></returns>
        RealEarMeasurementCommandProxy RealEarMeasurementCommandProxy
        {
            get
            {
                if (_RealEarMeasurementCommandProxy == null)
                {
                    _RealEarMeasurementCommandProxy = new RealEarMeasurementCommandProxy ();
                }
                return _RealEarMeasurementCommandProxy;
            }
        }

        void RealEarMeasurementCommandManager_FeatureCommandCompleted (object sender, FeatureCommandCompletedEventArgs e)
        {
            // The cast requires the executor to raise RealEarMeasurementCompletedEventArgs.
            RealEarMeasurementCompletedEventArgs realEarMeasurementCompletedEventArgs = (RealEarMeasurementCompletedEventArgs)e;

            // Listeners hear of the curve change and the copy flags are refreshed before the mode
            // rules run.
            FireRealEarMeasuredCurveChanged (realEarMeasurementCompletedEventArgs.SideREMPerformedOn);
            Refresh ();

            // For Side.Both, the right side's rules run before the left's, each in its own undo
            // transaction. Any other side value applies no rules.
            switch (realEarMeasurementCompletedEventArgs.SideREMPerformedOn)
            {
                case Side.Both:
                    ApplyRealEarMeasurementModeRules (Side.Right, realEarMeasurementCompletedEventArgs.RightCompletedInfo.CompletedStatus);
                    ApplyRealEarMeasurementModeRules (Side.Left, realEarMeasurementCompletedEventArgs.LeftCompletedInfo.CompletedStatus);
                    break;
                case Side.Left:
                    ApplyRealEarMeasurementModeRules (Side.Left, realEarMeasurementCompletedEventArgs.LeftCompletedInfo.CompletedStatus);
                    break;
                case Side.Right:
                    ApplyRealEarMeasurementModeRules (Side.Right, realEarMeasurementCompletedEventArgs.RightCompletedInfo.CompletedStatus);
                    break;
            }
        }

        void ApplyRealEarMeasurementModeRules (Side side, FeatureCommandCompletedStatus completedStatus)
        {
            // Override the user's RealEarModeParameter setting (RealEarMode.Custom) if RECD 
            // measurement failed.
            if (GetFittingInstrument (side).CanCommunicateWithLiveInstrument)
            {
                if (completedStatus == FeatureCommandCompletedStatus.Failed)
                {
                    SetRealEarMeasurementMode (side, RealEarMode.Classic);  // set RealEarMode back to 'Classic' if the user started off with custom and the measurement failed.
                }
                else if (completedStatus == FeatureCommandCompletedStatus.Completed)
                {
                    SetRealEarMeasurementMode (side, RealEarMode.Custom);
                }
            }
        }

        #region MemoryReadSequenceBase Overrides
        protected override bool IsFeatureCommandReady (ReadCompleteState readCompleteState)
        {
            // The base sequence treats the feature command as ready once the read state reports
            // real-ear measurement readiness.
            return readCompleteState.IsRealEarMeasurementReady;
        }
        #endregion

        /// <summary>
        /// Null until RealEarMeasurementCommandManager is first read; Dispose checks it before
        /// disposing.
        /// </summary>
        FeatureCommandExecutor _RealEarMeasurementCommandManager;
        RealEarMeasurementCommandProxy _RealEarMeasurementCommandProxy;
        #endregion

        private readonly IBeginInvoke _BeginInvoker;
        private readonly FittingInstrument _LeftInstrument;
        private readonly FittingInstrument _RightInstrument;
        private bool _IsDisposed;
        /// <summary>
        /// Per-side model bound in BindToRealEarEvents, read back by UnbindFromRealEarEvents.
        /// </summary>
        private Dictionary<Side, IAudiologyInstrument> _BoundInstruments = new Dictionary<Side, IAudiologyInstrument> ();

        /// <summary>
        /// Carries the side whose measured curve changed; the side is fixed at construction.
        /// </summary>
        public class RealEarMeasuredCurveChangedEventArgs : EventArgs
        {
            public RealEarMeasuredCurveChangedEventArgs (Side side)
            {
                _Side = side;
            }
            private Side _Side;
            public Side Side
            {
                get
                {
                    return _Side;
                }
            }
        }

        /// <summary>
        /// Subscriber list for LiveRealEarMeasurementDataAvailable; starts null and is checked
        /// before invoking.
        /// </summary>
        WeakMulticastDelegate<EventHandler> _LiveRealEarMeasurementDataAvailable;
    }
}
