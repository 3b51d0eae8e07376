/*
 * Second-generation home (programmed) volume-control indicator. Under scheme 1, or when the
 * VolumeControlIndicatorStyle adjustment is missing or of another type, it defers entirely to the
 * Tesla base calculation. Under scheme 2 it takes availability and the extra-tone flag from the
 * style's per-ID configuration.
 */
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using System;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Indicators
{
    public class TeslaGen2VolumeControlHomeIndicator : TeslaVolumeControlHomeIndicator
    {
        public TeslaGen2VolumeControlHomeIndicator(IAdjustment enable, IAdjustment level, IAdjustment freq, IAdjustment alert)
            : base(enable, level, freq, alert)
        {
        }

        protected override void CalculateIndicatorVCProgrammed(bool setEnabledPositionAlso, PediatricGroup pediatricGroup)
        {
            HIAVolumeControlIndicatorStyle vcIndicatorStyle = m_parentInstrument.Adjustments["VolumeControlIndicatorStyle"] as HIAVolumeControlIndicatorStyle;
            if (vcIndicatorStyle == null || vcIndicatorStyle.Value == 1)
            {
                base.CalculateIndicatorVCProgrammed(setEnabledPositionAlso, pediatricGroup);
            }
            // Else code is for the scheme 2
            else if(vcIndicatorStyle.Value == 2)
            {
                Tuple<bool, bool, MemoryTypeID> indicatorAdjustmentConfigurationForScheme2 = vcIndicatorStyle.GetIndicatorAdjustmentConfigurationForScheme2(this.ID).ToTeslaScheme2Configuration();
                bool available = indicatorAdjustmentConfigurationForScheme2.Item1;
                // Item2 is stored under this indicator's ID and is what PlayAnAlertAfterIndicator
                // returns. Item1 is the availability handed to UpdateVCIndicator.
                m_tonesWithExtraToneAtEnd[this.ID] = indicatorAdjustmentConfigurationForScheme2.Item2;

                UpdateVCIndicator(setEnabledPositionAlso, pediatricGroup, available);
            }
        }

        public override bool PlayAnAlertAfterIndicator
        {
            get
            {
                // Reads this ID's entry in m_tonesWithExtraToneAtEnd, so the value comes from the
                // most recent write to that entry.
                return m_tonesWithExtraToneAtEnd[this.ID];
            }
        }

        public override string PostAlertCueFileKey
        {
            get
            {
                // Fixed key, independent of the style scheme.
                return "PostCue_Warble_v2";
            }
        }
    }
}
