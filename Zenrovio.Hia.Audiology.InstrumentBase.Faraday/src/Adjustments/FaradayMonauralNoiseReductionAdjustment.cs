/*
 * Extends monaural noise reduction with binaural-noise-reduction parameters. Five tapers loaded on
 * refresh supply the values written at each position change. A constructed NR mode value is kept
 * in step with this adjustment, quiet gain reduction and binaural noise reduction. Memory
 * environments decide whether the adjustment may be enabled, and a disallowed one forces the
 * position to 0. Turning monaural NR off also turns binaural NR off before the mode is recomputed.
 */
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments.Memory;
using Zenrovio.Hia.Engineering.Firmware;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Faraday.Adjustments
{
    public class FaradayMonauralNoiseReductionAdjustment : MonauralNoiseReductionAdjustment
    {
        #region BNR specific adjustments
        /// <summary>
        /// These fields stay null until RefreshTapersAndToolTips runs, and
        /// ChangeThingsThatAffectMyself indexes them by position, so the refresh must happen first.
        /// </summary>
        private Taper BNR_AHL_MaxAttnAboveTk = null;
        private Taper BNR_AHL_SlopeAboveTk = null;
        private Taper BNR_GainTaylorSlope = null;
        private IndexedValueTaper BNR_SNROffsetdB = null;
        private IndexedValueTaper BNR_GainRuleMaxAttendB = null;
        #endregion BNR specific adjustments

        protected override ParamIdentifier _nrMode => ParamIdentifier.P_BN_ENABLE;


        #region cTor

        public FaradayMonauralNoiseReductionAdjustment(IAudiologyInstrument ai)
            : base(ai) { }

        #endregion

        /// <summary>
        /// True only when the BinauralNoiseReductionEnabled adjustment exists as a position
        /// adjustment at position 1; a missing entry or a failed cast gives false.
        /// </summary>
        public override bool BinauralSyncModeActive
        {
            get
            {
                var bnrAdjustment = m_parentMemory.Adjustments["BinauralNoiseReductionEnabled"] as IPositionAdjustment;
                return bnrAdjustment?.Position == 1;
            }
        }


        public override void RefreshTapersAndToolTips()
        {
            BNR_AHL_MaxAttnAboveTk = _hiaInstrument.TaperLookup.GetAdjustmentTaper("BNR_AHL_MaxAttnAboveTk");
            BNR_AHL_SlopeAboveTk = _hiaInstrument.TaperLookup.GetAdjustmentTaper("BNR_AHL_SlopeAboveTk");
            BNR_GainTaylorSlope = _hiaInstrument.TaperLookup.GetAdjustmentTaper("BNR_GainTaylorSlope");
            BNR_SNROffsetdB = _hiaInstrument.TaperLookup.GetAdjustmentIndexedValueTaper("BNR_SNROffsetdB");
            BNR_GainRuleMaxAttendB = _hiaInstrument.TaperLookup.GetAdjustmentIndexedValueTaper("BNR_GainRuleMaxAttendB");
            base.RefreshTapersAndToolTips();
        }


        #region NR in COIL/Anti-Weedback

        public override bool SetEnabledStateForMemoryEnvironment(MemoryEnvironment memoryEnvironment)
        {
            bool newEnabledState = IsAnAllowedMemoryEnvironment(memoryEnvironment);
            RefreshPerformanceStringList(newEnabledState); // V-Sync
            SetEnabled(newEnabledState);
            return newEnabledState;
        }

        /// <summary>
        /// Rejects coil or loop, music MECO, FaradayPrime and EivasIdentify environments outright.
        /// FaradayPrimeV1 is also rejected for product families where IsRomeOrNewer2_4GHZ holds.
        /// </summary>
        public override bool IsAnAllowedMemoryEnvironment(MemoryEnvironment memoryEnvironment)
        {
            if (memoryEnvironment.IsCoilOrLoopEnvironment() || 
                memoryEnvironment.IsMusicMECOEnvironment() ||
                memoryEnvironment == MemoryEnvironment.FaradayPrime ||
                memoryEnvironment == MemoryEnvironment.EivasIdentify)
            {
                return false;
            }

            if (memoryEnvironment == MemoryEnvironment.FaradayPrimeV1 &&
                m_parentInstrument.Definition.AudiologyInstrumentConfig.ProductFamily.IsRomeOrNewer2_4GHZ())
            {
                return false;
            }

            // With E2E phone streaming on, the same memory index on the other side is checked. A
            // missing device or memory counts as allowed, since only a true result rejects.
            if (IsE2EPhoneStreamingOn())
            {
                Zenrovio.Hia.Audiology.Instrument.IAudiologyInstrument otherDevice = m_parentInstrument.GetOtherSideInstrument();
                if (otherDevice != null)
                {
                    Zenrovio.Hia.Audiology.Instrument.IMemory mem = otherDevice.GetMemory(m_parentMemory.MemoryIndex);
                    bool? otherDeviceInCoilOrAntiWeedback = mem?.MemoryEnvironment.IsCoilOrLoopEnvironment();

                    if (otherDeviceInCoilOrAntiWeedback == true)
                        return false;
                }
            }
            return true;
        }


        public override bool TurnOffBasedOnMemoryEnvironment(MemoryEnvironment memoryEnvironment, bool isTargetMatchInProgress)
        {
            if (IsAnAllowedMemoryEnvironment(memoryEnvironment) == false)
            {
                // Forcing position 0 and returning true tells the caller that the position was
                // changed.
                base.Position = 0;
                return true;
            }
            return false;
        }
        #endregion


        /// <summary>
        /// The base changes are applied first. Then the five values are written, each taken from
        /// its taper at the new position.
        /// </summary>
        protected override void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            base.ChangeThingsThatAffectMyself(e);

            _hiaInstrument.SetParamValue(_memoryTypeID, ParamIdentifier.P_BNR_AHL_MAXTK, BNR_AHL_MaxAttnAboveTk[e.NewPosition]);
            _hiaInstrument.SetParamValue(_memoryTypeID, ParamIdentifier.P_BNR_AHL_SLOPETK, BNR_AHL_SlopeAboveTk[e.NewPosition]);
            _hiaInstrument.SetParamValue(_memoryTypeID, ParamIdentifier.P_BNR_GAIN_TAYLOR_SLOPE, BNR_GainTaylorSlope[e.NewPosition]);
            _hiaInstrument.SetIndexedParamValue(_memoryTypeID, ParamIdentifier.P_BNR_SNROFF_INDEXED, BNR_SNROffsetdB[e.NewPosition]);
            _hiaInstrument.SetIndexedParamValue(_memoryTypeID, ParamIdentifier.P_BNR_GAIN_MAXATTEN_INDEXED, BNR_GainRuleMaxAttendB[e.NewPosition]);
        }


        protected override void ChangeThingsThatAffectOtherAdjustments(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            var bnrAdjustment = m_parentMemory.Adjustments["BinauralNoiseReductionEnabled"] as Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments.Memory.BinauralNoiseReductionEnabledAdjustment;
            if (bnrAdjustment != null)
            {
                // BNR is switched off only on a transition from on to off while BNR is on. Its
                // enabled state is refreshed afterwards in every case.
                if (e.OldPosition > 0 && e.NewPosition == 0 && bnrAdjustment.Position > 0)
                {
                    //If Monaural NR was turned off,
                    //And BNR was tunred on,
                    //Turn off BNR.
                    bnrAdjustment.Position = 0;
                }

                bnrAdjustment.RefreshEnabledState();
            }

            // The mode is computed last so it sees the BNR position that was just changed.
            SetNR_Mode();
        }

        /// <summary>
        /// This cannot be part of CAT as it is constructed data and not a parameter.
        /// </summary>
        protected override void SetNR_Mode()
        {
            // The mode is 1 (BNR) when this adjustment or quiet gain reduction is above 0 and BNR
            // is above 0, 3 (MNR) when only the first condition holds, and 0 otherwise. For
            // example, position 0, quiet gain reduction 2 and BNR 0 give 3. The value is written
            // only when it differs from the stored one.
            int NR_MODE_OFF = 0;
            int NR_MODE_BNR = 1;
            int NR_MODE_AHL_QGR = 2;
            int NR_MODE_MNR = 3;

            var nrMode = _hiaInstrument.GetParamValue(_memoryTypeID, _nrMode);
            double desiredNRMode = NR_MODE_AHL_QGR;
            // A null parent memory or adjustment makes the lifted comparison false.
            if ((this.Position > 0 || ParentMemory?.Adjustments["QuietGainReduction"]?.Position > 0 ? true : false))
            {
                if (ParentMemory?.Adjustments["BinauralNoiseReductionEnabled"]?.Position > 0 ? true : false)
                {
                    desiredNRMode = NR_MODE_BNR;
                }
                else
                {
                    desiredNRMode = NR_MODE_MNR;
                }
            }
            else
            {
                desiredNRMode = NR_MODE_OFF;
            }

            if (desiredNRMode != nrMode)
            {
                _hiaInstrument.SetParamValue(_memoryTypeID, _nrMode, desiredNRMode);
            }
        }

    }
}
