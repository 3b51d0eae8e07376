/*
 * Maps a modulation-rate position onto three firmware values per memory: ModEnhPwrCAR element 0,
 * and ModEnhPwrENV elements 0 and 1. Each value is read from its own named taper at the same
 * position. Setting a position writes all three values. Syncing reverses this: it searches the
 * TinnitusModulationRate values for the one whose three taper entries equal the device values,
 * then snaps that enum integer to the nearest position on the main taper. Changes that do not come
 * from a sync are refused when a telephone-related environment memory is linked. The constructor
 * sets the initial enabled state, and the feature provider can toggle it.
 */
using Zenrovio.Hia.Audiology.Feature.Adjustment.Common;
using Zenrovio.Hia.Audiology.Feature.TinnitusUserControl.Interfaces;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Public;
using Zenrovio.Hia.Engineering.Firmware;

namespace Zenrovio.Hia.Audiology.Feature.Providers.Tatra.Tinnitus.Adjustments
{
    internal class HIATinnitusModulationRateAdjustment :  HIAMemoryAdjustmentBase
    {
        /// <summary>
        /// True only during sync-driven position changes, so the telephone/linked-memory refusal in
        /// ChangeThingsThatAffectMyself is bypassed; the finally blocks always reset it.
        /// </summary>
        private bool _syncingAdjustment = false;

        #region Protected Members

        /// <summary>
        /// These three tapers run parallel to each other and are indexed both by adjustment
        /// position and by the integer of a TinnitusModulationRate value. Each needs an entry for
        /// every such index.
        /// </summary>
        protected Taper _fluctuationControlEnableTaper;
        protected Taper _powerFluctuationCh0Taper;
        protected Taper _powerFluctuationCh1Taper;

        #endregion

        private ITaperLookup<HIATinnitusModulationRateAdjustment> _taperLookup;

        public HIATinnitusModulationRateAdjustment(ITaperLookup<HIATinnitusModulationRateAdjustment> taperLookup, bool enabled)
        {
            _taperLookup = taperLookup;
            this.m_name = "TinnitusModulationRate";
            this.m_ToolTipTextBase = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.TinnitusModulationRateTooltip);
            this.m_undoText = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.TinnitusModulationRateUndoText);
            this.m_undoTextType = UndoTextType.Changed;
            this.SetEnabled(enabled);
        }


        protected override void OnParentSet()
        {
            this.m_taper = _taperLookup.GetAdjustmentTaper(this); ;
            // The named tapers are loaded together with the main taper. Sync and set use them
            // without null checks, so OnParentSet must run first.
            _fluctuationControlEnableTaper = _taperLookup.GetNamedAdjustmentTaper(this, "TinnitusTherapyFluctuationControlEnable");
            _powerFluctuationCh0Taper = _taperLookup.GetNamedAdjustmentTaper(this, "TinnitusTherapyPowerFluctuationCh0");
            _powerFluctuationCh1Taper = _taperLookup.GetNamedAdjustmentTaper(this, "TinnitusTherapyPowerFluctuationCh1");
        }

        protected override void OnSetPositionInternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
        }

        protected override void OnSetPositionExternally(
            AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
            ChangeThingsThatAffectOtherAdjustments(e);
        }

        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            var instrument = (HIAInstrument)m_parentInstrument;

            var currentAdjustmentValue = this.Value;
            var currentAdjustmentPosition = this.Position;
            var memoryIdx = CommonAdjustmentFunctions.GetFirmwareMemory(
                              this.ParentMemory.MemoryIndex);

            // Get the params value from the device
            var fluctEnabled = instrument.GetParamValue(memoryIdx, ParamIdentifier.ModEnhPwrCAR, 0);
            var powerFluctCh0 = instrument.GetParamValue(memoryIdx, ParamIdentifier.ModEnhPwrENV, 0);
            var powerFluctCh1 = instrument.GetParamValue(memoryIdx, ParamIdentifier.ModEnhPwrENV, 1);

            // The value stays -1 when no enum value's three taper entries match the device. It is
            // then passed unchanged to FindNearestPositionForValue.
            double reconvertedPosition = -1;
            // The enum's integer serves as both the taper index and the value to snap. The first
            // match, in the order Enum.GetValues returns, wins if combinations repeat.
            foreach (TinnitusModulationRate possibleValue in System.Enum.GetValues(typeof(TinnitusModulationRate)))
            {
                // The comparison uses exact double equality on all three device values.
                if (fluctEnabled == _fluctuationControlEnableTaper[(int)possibleValue] &&
                    powerFluctCh0 == _powerFluctuationCh0Taper[(int)possibleValue] &&
                    powerFluctCh1 == _powerFluctuationCh1Taper[(int)possibleValue])
                {
                    reconvertedPosition = (int)possibleValue;
                    break;
                }
            }

            // The matched enum integer is treated as a value on the main taper, so the result is
            // the position whose main taper value is nearest that integer.
            int nearestPos = Taper.FindNearestPositionForValue(reconvertedPosition);

            if (currentAdjustmentPosition == nearestPos)
            {
                // The position is unchanged but the stored value differs from the reconverted one.
                // An untrusted sync then rewrites all three parameters at the same position.
                if (!trusted && currentAdjustmentValue != reconvertedPosition)
                {
                    _syncingAdjustment = true;
                    try
                    {
                        OnSetPositionInternally(new AdjustmentPositionChangeAttemptedEventArgs(currentAdjustmentPosition, nearestPos, nearestPos));
                    }
                    finally
                    {
                        _syncingAdjustment = false;
                    }
                }
            }
            else
            {
                if (trusted)
                {
                    // A trusted sync adopts the position without writing back to the three
                    // parameters.
                    SetPositionInternallyWithoutParameterChanges(nearestPos);
                }
                else
                {
                    _syncingAdjustment = true;
                    try
                    {
                        // An untrusted sync moves the position through the normal path, which
                        // rewrites all three parameters from their tapers.
                        SetPositionInternally(nearestPos);
                    }
                    finally
                    {
                        _syncingAdjustment = false;
                    }
                }
            }
            // The performance string is refreshed on every sync, whichever branch ran.
            CalculateAndSetPerformanceString(nearestPos);
        }

        public override AdjustmentType AdjustmentType
        {
            get { return AdjustmentType.BuiltIn; }
        }

        /// <summary>
        /// Changes things that affect myself.
        /// </summary>
        private void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // Disallow change between this adjustment and telephone outputs
            if (!_syncingAdjustment
                && this.ParentMemory.MemoryEnvironment.IsTelephoneRelatedEnvironment()
                && this.ParentMemory.ParentInstrument.Memories.LinkedMemories.Contains(this.ParentMemory))
            {
                // Do not allow the change...
                e.NewPosition = e.OldPosition;
                // A refused change leaves all three parameters untouched.
                return;
            }
            var instrument = (HIAInstrument)this.ParentMemory.ParentInstrument;
            var memoryIdx = CommonAdjustmentFunctions.GetFirmwareMemory(this.ParentMemory.MemoryIndex);


            // The three writes happen in this order: CAR element 0, then ENV elements 0 and 1. All
            // take the entry at the same new position from their own tapers.
            instrument.SetParamValue(memoryIdx, ParamIdentifier.ModEnhPwrCAR, 0, _fluctuationControlEnableTaper[e.NewPosition]);
            instrument.SetParamValue(memoryIdx, ParamIdentifier.ModEnhPwrENV, 0, _powerFluctuationCh0Taper[e.NewPosition]);
            instrument.SetParamValue(memoryIdx, ParamIdentifier.ModEnhPwrENV, 1, _powerFluctuationCh1Taper[e.NewPosition]);

            // The performance string follows the new position, even though the position is not yet
            // committed by the caller.
            CalculateAndSetPerformanceString(e.NewPosition);
        }

        /// <summary>
        /// Changes things that affect other adjustments. Should not be called by the setposition from Base.
        /// </summary>
        private void ChangeThingsThatAffectOtherAdjustments(AdjustmentPositionChangeAttemptedEventArgs e)
        {
        }

        protected void CalculateAndSetPerformanceString(int position)
        {
            if (!this.m_performanceListFilled)
            {
                // The list is built from the main taper on first use and cached through
                // m_performanceListFilled. The position must index into it.
                this.m_performanceStringList = _taperLookup.FillPerformanceStringList(this, this.Taper);
                this.m_performanceListFilled = true;
            }
            SetPerformanceString(this.m_performanceStringList[position]);
        }

        public void DisableFromFeatureProvider()
        {
            this.SetEnabled(false);
        }

        public void EnableFromFeatureProvider()
        {
            this.SetEnabled(true);
        }
    }
}
