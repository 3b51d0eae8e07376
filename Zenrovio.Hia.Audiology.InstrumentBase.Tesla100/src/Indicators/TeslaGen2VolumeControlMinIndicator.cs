/*
 * Second-generation minimum volume-control indicator. Under scheme 1, or without a
 * VolumeControlIndicatorStyle adjustment, it uses the Tesla base calculation unchanged. Under
 * scheme 2 it takes availability and the extra-tone flag from the style's per-ID configuration.
 */
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using System;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Indicators
{
    public class TeslaGen2VolumeControlMinIndicator : TeslaVolumeControlMinIndicator
    {
        public TeslaGen2VolumeControlMinIndicator(IAdjustment enable, IAdjustment level, IAdjustment freq, IAdjustment alert)
            : base(enable, level, freq, alert)
        {
        }

        protected override void CalculateIndicatorVCMin(bool setEnabledPositionAlso, PediatricGroup pediatricGroup)
        {            
            HIAVolumeControlIndicatorStyle vcIndicatorStyle = m_parentInstrument.Adjustments["VolumeControlIndicatorStyle"] as HIAVolumeControlIndicatorStyle;
            // The as-cast gives null for a missing or differently typed adjustment, and null is
            // handled like scheme 1. Values other than 1 or 2 do nothing.
            if (vcIndicatorStyle == null || vcIndicatorStyle.Value == 1)
            {
                base.CalculateIndicatorVCMin(setEnabledPositionAlso, pediatricGroup);
            }
            else if(vcIndicatorStyle.Value == 2)
            {
                // Item1 decides availability and Item2 whether an extra tone follows, stored per
                // ID for PlayAnAlertAfterIndicator.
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
                // Returns this ID's entry from the latest write to m_tonesWithExtraToneAtEnd.
                return m_tonesWithExtraToneAtEnd[this.ID];
            }
        }

        public override string PostAlertCueFileKey
        {
            get
            {
                return "PostCue_Warble_v2";
            }
        }
    }
}
