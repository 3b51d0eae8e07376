/*
 * Lets a volume control draw on reserve gain by mapping each position through a taper to a gain
 * value, which a ReserveGainBandSynchronizer writes to the instrument. Internal position changes,
 * including those from parameter sync, keep stepping the position down while the synchronizer
 * raises its flatten-response-curve event. External changes are written once and reverted if the
 * synchronizer reports the curve is not clean. A successful set then refreshes the performance
 * string, the enabled state, the digital VC range adjustment and the music target. OnParentSet
 * loads the taper that every later position, step size and performance string lookup indexes into.
 */
using System;
using System.Collections.Generic;

using Zenrovio.Hia.Audiology.Data;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using InspireStringEnums;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments {
    public class HIAReserveGainForDRVCAdjustment : HIAInstrumentAdjustmentBase, IReserveGain, ISetEnablePropertyExternally {
        /// <summary>
        /// Set by the flatten handler while SetReserveGain runs and cleared at the start of each
        /// loop pass, so it tells the loop whether the value just tried would reshape the response
        /// curve.
        /// </summary>
        private bool _iterateOnRGReduction;
        protected int _stepSize = 2;
        /// <summary>
        /// StepSize accepts only values in this list, so with the default contents any value other
        /// than 2 throws ArgumentOutOfRangeException.
        /// </summary>
        protected List<int> ValidStepSizes = new List<int>() {2};

        public HIAReserveGainForDRVCAdjustment() {
            m_name = "ReserveGain";
            m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.GHIARESERVEGAINADJUSTMENTTOOLTIP);
            m_undoText = AudiologyTranslator.GetString(AudiologyStringKeys.GHIARESERVEGAINADJUSTMENTUNDO);
            m_position = 4;
            m_reverseUndoSuffix = true;
        }

        public int MaxAvailableReserveGainWithoutAffectingResponseCurveShape {
            get {
                // A temporary synchronizer is built with reserve 0 and false only to read this
                // limit, and it is disposed before the value is returned.
                using (ReserveGainBandSynchronizer synchronizer = new ReserveGainBandSynchronizer(ParentInstrument, 0, false)) {
                    return synchronizer.MaxAvailableReserveGainWithoutAffectingResponseCurveShape;
                }
            }
        }

        /// <summary>
        /// Returns true when any enabled memory has a reserve gain below desiredReserve, and
        /// disabled memories are ignored. For example, desired 6 with per-memory values {0: 8, 1:
        /// 4} flags only memory 1, and only if that memory is enabled. affectedMemories is empty
        /// when the result is false.
        /// </summary>
        public bool WillDesiredReserveAffectResponseCurveShape(double desiredReserve, out IEnumerable<IMemory> affectedMemories) {
            bool result = false;
            List<IMemory> affected = new List<IMemory>();
            using (ReserveGainBandSynchronizer synchronizer = new ReserveGainBandSynchronizer(ParentInstrument, 0, false)) {
                foreach (KeyValuePair<int, int> memoryReserve in synchronizer.ReserveGainPerMemory) {
                    if (desiredReserve > memoryReserve.Value) {
                        IMemory mem = ParentInstrument.GetMemory(memoryReserve.Key);
                        if (mem.Enabled) {
                            result = true;
                            affected.Add(mem);
                        }
                    }
                }
            }
            affectedMemories = affected;
            return result;
        }
        public override AdjustmentType AdjustmentType {
            get { return AdjustmentType.DiscretePosition; }
        }

        public virtual int StepSize {
            get { return _stepSize; }
            // The taper is always looked up by AdjustmentTaperNameFor2dBStepSize, whatever value
            // is assigned. After OnParentSet has loaded a taper, assigning the current value
            // returns early. Any other accepted value reloads the taper and rebuilds the string
            // for the current position.
            set {
                if (ValidStepSizes.Contains(value)) {
                    //1) If not first time (m_taper is measured according to if it is first time since it's initialized in OnParentSet)
                    //2) If value is different from previous stepsize
                    if (m_taper != null && value == _stepSize)
                        return;
                    _stepSize = value;
                    m_taper = Instrument.TaperLookup.GetAdjustmentTaper(AdjustmentTaperNameFor2dBStepSize);
                    // Clearing the flag forces CalculateAndSetPerformanceString to rebuild the
                    // list from the new taper instead of reusing strings built from the old one.
                    m_performanceListFilled = false;
                    CalculateAndSetPerformanceString(m_position);
                    OnTaperChanged(EventArgs.Empty);
                } else {
                    throw new ArgumentOutOfRangeException("value", "StepSize");
                }
            }
        }

        protected override void OnSetPositionInternally(AdjustmentPositionChangeAttemptedEventArgs e) {
            try {
                //temporarily disable instrment reconfigured on position change, to be rectified at set position end
                ParentInstrument.SuppressBinauralSyncOnAdjustmentPositionChangeSequenceFinished = true;
                using (ReserveGainBandSynchronizer rgBS = new ReserveGainBandSynchronizer(ParentInstrument, 0)) {

                    // When this allowance is off, no reserve gain is written here, but the
                    // position, strings and VC range are still updated below.
                    if (Instrument.AllowReserveGainForVolumeControlChangeHandling()) {
                        try {
                            rgBS.FlattenResponseCurveEvent += InternalReserveGainBandSynchronizer_FlattenResponseCurveEvent;
                            // Each pass tries the taper value at the current position; the flatten
                            // handler cancels the change and drops one position. At the first taper
                            // entry the loop stops.
                            do {
                                _iterateOnRGReduction = false;

                                rgBS.SetReserveGain((int) m_taper[e.NewPosition]);

                                // Position 0 ends the loop even if flattening was requested, so
                                // the reduction never goes below the first taper entry. For
                                // example, if 4 flattens and 3 flattens but 2 passes, NewPosition
                                // ends at 2.
                                if (_iterateOnRGReduction && e.NewPosition > 0)
                                    //reduce RG until it passes the RG/Shape test
                                    e.NewPosition -= 1;
                                else
                                    _iterateOnRGReduction = false;

                            } while (_iterateOnRGReduction);
                        } finally {
                            // Unsubscribing in finally detaches the handler even if SetReserveGain
                            // throws.
                            rgBS.FlattenResponseCurveEvent -= InternalReserveGainBandSynchronizer_FlattenResponseCurveEvent;
                        }
                    }

                    // A disabled adjustment on an instrument that opts out of reserve gain is
                    // forced to position 0.
                    if (!Enabled)
                    {
                        if (IAudiologyInstrumentExtensions.HasOptOutReserveGain(ParentInstrument))
                        {
                            e.NewPosition = 0;
                        }
                    }

                    // This must be stored before SetVolumeControlRange, which reads m_position
                    // rather than the event args.
                    m_position = e.NewPosition;

                    CalculateAndSetPerformanceString(e.NewPosition);
                    UpdateEnabledState();
                    SetVolumeControlRange();
                    ParentInstrument.ConfigureForIndicatorPlaybackIfNecessary();

                    NotifyReserveGainChanged();
                }
            } finally {
                // Clearing this in finally ensures an exception partway through cannot leave
                // binaural sync suppressed.
                ParentInstrument.SuppressBinauralSyncOnAdjustmentPositionChangeSequenceFinished = false;
            }
        }

        /// <summary>
        /// Re-applies the current position through the external path, rewriting the reserve gain
        /// and refreshing the dependent adjustments. If the synchronizer rejects the gain, the
        /// position is left as it was.
        /// </summary>
        public void ForceRefresh() {
            var position = Position;
            var args = new AdjustmentPositionChangeAttemptedEventArgs(position, position, position);
            OnSetPositionExternally(args);
        }
        /// <summary>
        /// Unlike the internal path, there is no step-down loop here: one write is tried, and the
        /// rest runs only if the synchronizer reports a clean curve. Only this path also updates
        /// the volume control indicator style adjustment, and only when that adjustment exists.
        /// </summary>
        protected override void OnSetPositionExternally(AdjustmentPositionChangeAttemptedEventArgs e) {
            if (IAudiologyInstrumentExtensions.HasOptOutReserveGain(ParentInstrument))
            {
                e.NewPosition = 0;
            }

            using (ReserveGainBandSynchronizer rgBS = new ReserveGainBandSynchronizer(ParentInstrument, 0)) {
                bool rcIsClean = rgBS.SetReserveGain((int) m_taper[e.NewPosition]);

                if (rcIsClean) {
                    m_position = e.NewPosition;
                    CalculateAndSetPerformanceString(e.NewPosition);
                    UpdateEnabledState();
                    SetVolumeControlRange();
                    ParentInstrument.ConfigureForIndicatorPlaybackIfNecessary();

                    NotifyReserveGainChanged();

                    HIAVolumeControlIndicatorStyle vciStyleAdjustment = ParentInstrument.Adjustments[AdjustmentNames.VolumeControlIndicatorStyle] as HIAVolumeControlIndicatorStyle;
                    if(vciStyleAdjustment != null) {
                        vciStyleAdjustment.UpdateIndicatorsForVCRangeChange();
                    }
                }
                else
                {
                    // A refused value hands the previous position back through the event args, and
                    // m_position is left unchanged.
                    e.NewPosition = e.OldPosition;
                }
            }
        }

        private void NotifyReserveGainChanged() {
            ParentInstrument.Model.ForceMusicTargetRecalculationForReserveGainChange();
        }

        /// <summary>
        /// FindNearestPositionForValue can land above the instrument's gain, so one position is
        /// dropped in that case. For example, with taper [0, 2, 4, 6] and gain 5, a nearest index
        /// of 3 (value 6) becomes 2 (value 4).
        /// </summary>
        protected override void OnSyncPositionWithParameters(bool trusted) {
            int newPosition = m_taper.FindNearestPositionForValue(ParentInstrument.InstrumentReserveGain);

            if (newPosition > 0 && m_taper[newPosition] > ParentInstrument.InstrumentReserveGain)
                newPosition -= 1;

            // If in identify mode, don't synchronize aid to parameter setting, 
            // as aid parameters are still those from next selected, but aid in identify mode
            // should be at maximum reserve gain.

            if (IdentityMdaV1.AidState == AidStateEnum.Identification || FittingMdaV1.AidInTestMode)
            {
                // Only the stored position changes here: no gain is written, no dependants are
                // refreshed and the opt-out rule is not applied.
                m_position = newPosition;
                return;
            }
            else
            {
                if (IAudiologyInstrumentExtensions.HasOptOutReserveGain(ParentInstrument))
                {
                    newPosition = 0;
                }
            }
            
            // This goes through the internal path, so the step-down loop can lower newPosition
            // further.
            SetPositionInternally(newPosition);
        }

        protected override void OnParentSet() {
            // The taper must be loaded before the performance string, because
            // FillPerformanceString builds the list from m_taper.
            m_taper = Instrument.TaperLookup.GetAdjustmentTaper(AdjustmentTaperNameFor2dBStepSize);
            CalculateAndSetPerformanceString(m_position);
            UpdateEnabledState();
        }

        protected void UpdateEnabledState() {
            IUserControlManager ucm = ParentInstrument.UserControlManager;
            // Volume control needs at least one volume control intent enabled and the analog
            // rotary control off. Enable can still override a false result.
            bool enabled = ucm.IsAnyVolumeControlIntentEnabled &&
                           !ucm.IsAnalogRotaryVolumeControlEnabled;
            Enable(enabled);
        }

        protected virtual void CalculateAndSetPerformanceString(int position) {
            if (!m_performanceListFilled) {
                FillPerformanceString();
            }

            // position is used directly as an index, so it must lie within the list built from the
            // taper.
            SetPerformanceString(m_performanceStringList[position]);
        }

        private void FillPerformanceString() {
            switch (_stepSize) {
                case 2:
                    // The list is built once per taper and cached until m_performanceListFilled is
                    // cleared.
                    m_performanceStringList = Instrument.TaperLookup.FillPerformanceStringList(AdjustmentTaperNameFor2dBStepSize, m_taper);
                    break;
                default:
                    m_performanceStringList = Instrument.TaperLookup.FillPerformanceStringList("HIAReserveGainAdjustment_Step4dB", m_taper);
                    break;
            }
            m_performanceListFilled = true;
        }

        protected virtual string AdjustmentTaperNameFor2dBStepSize
        {
            get
            {
                // A missing V2 fitting data object is treated as false.
                var functionsLikeDrvc = FittingMdaV2_OrNull?.FunctionsLikeDigitalRotaryVC == true;
                
                // The DRVC taper is chosen when the instrument has a digital volume control
                // adjustment or its fitting data reports it functions like a digital rotary VC.
                if (ParentInstrument.Adjustments.ContainsKey(AdjustmentNames.DigitalVolumeControl) ||
                    functionsLikeDrvc)
                {
                    return "HIAReserveGainAdjustment_DRVC";
                }
                else
                {
                    return "HIAReserveGainAdjustment_Step2dB";
                }
            }
        }
        

        protected virtual void SetVolumeControlRange() {
            HIAAdjustmentBase digitalVCRangeAdjustment = ParentInstrument.Adjustments[AdjustmentNames.DigitalVCRange] as HIAAdjustmentBase;
            HIAVolumeControlAttenuationLimitAdjustment volumeControlAttenuationLimitAdjustment = ParentInstrument.Adjustments[AdjustmentNames.VolumeControlAttenuationLimit] as HIAVolumeControlAttenuationLimitAdjustment;
            if (digitalVCRangeAdjustment != null) {
                // Positions 0 to 2 map to range 0 and position 3 maps to range 1. Position 4 and
                // any other value map to range 2. Nothing changes when the instrument has no
                // DigitalVCRange adjustment.
                switch (m_position) {
                    case 0:
                    case 1:
                    case 2:
                        digitalVCRangeAdjustment.SetPositionInternally(0);
                        break;
                    case 3:
                        digitalVCRangeAdjustment.SetPositionInternally(1);
                        break;
                    case 4:
                    default:
                        digitalVCRangeAdjustment.SetPositionInternally(2);
                        break;
                }
            }
        }

        private void InternalReserveGainBandSynchronizer_FlattenResponseCurveEvent(object sender,
                                                                                   FlattenResponseCurveEventArgs e) {
            // Setting Cancel refuses the flattening for this attempt, and the flag asks the loop
            // to retry one position lower.
            e.Cancel = true;
            _iterateOnRGReduction = true;
        }

        public override string[] PerformanceStringList {
            get {
                // Lazily fills the list so callers that read it before any position is set still
                // get strings matching the current taper.
                if (!m_performanceListFilled) {
                    FillPerformanceString();
                }

                return m_performanceStringList;
            }
        }

        public void Enable(bool enable) {
            if (!enable) {
                // Instruments with a hardwired dynamic response curve or with DisableReserveRoll
                // stay enabled even when disabling is requested.
                if (ParentInstrument.Has(AudiologyFeature.HardwiredDynamicResponseCurve) ||
                    ParentInstrument.Has(AudiologyFeature.DisableReserveRoll))
                {
                    enable = true;
                }
            }

            SetEnabled(enable);
        }
        private HIAInstrument Instrument
        {
                // These direct casts throw InvalidCastException if the instrument or its data
                // objects have other types. FittingMdaV2_OrNull uses as and yields null instead.
                get { return (HIAInstrument)ParentInstrument; }
        }        
        private IFittingMdaV1 FittingMdaV1 {
            get { return (IFittingMdaV1)ParentInstrument.FittingMDA; }
        }

        private IFittingMdaV2 FittingMdaV2_OrNull => ParentInstrument.FittingMDA as IFittingMdaV2;

        private IAudiologyIdentityMdaV1 IdentityMdaV1 {
            get { return (IAudiologyIdentityMdaV1)ParentInstrument.IdentityMDA; }
        }
    }
}
