/*
 * Volume-control increase indicator for second-generation Tesla instruments. It builds a sanitized
 * pure-tone wave key from IndicatorHelper and decides availability from the
 * VolumeControlIndicatorStyle adjustment. CalculateIndicatorVCIncrease stores a per-ID extra-tone
 * flag that PlayAnAlertAfterIndicator later returns, so that property follows the last
 * calculation.
 */
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.Definition;
using System;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Indicators
{
    public class TeslaGen2VolumeControlIncreaseIndicator : VolumeControlIncreaseIndicator
    {
        public TeslaGen2VolumeControlIncreaseIndicator(IAdjustment enable, IAdjustment level, IAdjustment freq, IAdjustment alert)
            : base(enable, level, freq, alert)
        {
        }

        public override string WaveFileKey
        {
            get
            {
                return base.SanitizeWaveKeyString(IndicatorHelper.GetPureToneLevelStringKey(m_parentInstrument, this.ID, this.WaveFileString));
            }
        }

        protected override void CalculateIndicatorVCIncrease(bool setEnabledPositionAlso, PediatricGroup pediatricGroup)
        {            
            HIAVolumeControlIndicatorStyle vcIndicatorStyle = m_parentInstrument.Adjustments["VolumeControlIndicatorStyle"] as HIAVolumeControlIndicatorStyle;
            // A missing style adjustment (null after the as-cast) or value 1 means scheme 1:
            // always available, and the extra-tone flag is cleared. Values other than 1 or 2 touch
            // neither the flag nor the enable state.
            if (vcIndicatorStyle == null || vcIndicatorStyle.Value == 1)
            {
                bool available = true;
                m_tonesWithExtraToneAtEnd[this.ID] = false;
                UpdateVCIndicator(setEnabledPositionAlso, pediatricGroup, available);
            }
            else if(vcIndicatorStyle.Value == 2)
            {
                // Scheme 2 reads availability from Item1 and the extra-tone flag from Item2 of
                // this ID's configuration.
                Tuple<bool, bool, MemoryTypeID> indicatorAdjustmentConfigurationForScheme2 = vcIndicatorStyle.GetIndicatorAdjustmentConfigurationForScheme2(this.ID).ToTeslaScheme2Configuration();
                bool available = indicatorAdjustmentConfigurationForScheme2.Item1;
                m_tonesWithExtraToneAtEnd[this.ID] = indicatorAdjustmentConfigurationForScheme2.Item2;

                UpdateVCIndicator(setEnabledPositionAlso, pediatricGroup, available);
            }
        }

        public override bool PlayAnAlertAfterIndicator
        {
            get
            {
                // Returns the flag stored for this ID by the latest calculation.
                return m_tonesWithExtraToneAtEnd[this.ID];
            }
        }

        public override string PostAlertCueFileKey
        {
            get
            {
                // Same post-cue warble key under every scheme.
                return "PostCue_Warble_v2";
            }
        }
    }
}
