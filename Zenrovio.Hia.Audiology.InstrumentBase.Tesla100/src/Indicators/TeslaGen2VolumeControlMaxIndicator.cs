/*
 * Second-generation maximum volume-control indicator. Each of the four enable rules is forced on
 * whenever the instrument has a positive dynamic reserve gain. The scheme choice follows the other
 * second-generation volume indicators: scheme 1 or a missing style defers to the Tesla base
 * calculation, while scheme 2 uses the per-ID configuration and stores the extra-tone flag
 * returned by PlayAnAlertAfterIndicator.
 */
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using System;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Indicators
{
    public class TeslaGen2VolumeControlMaxIndicator : TeslaVolumeControlMaxIndicator
    {
        public TeslaGen2VolumeControlMaxIndicator(IAdjustment enable, IAdjustment level, IAdjustment freq, IAdjustment alert)
            : base(enable, level, freq, alert)
        {
        }
                
        /// <summary>
        /// Each of the four overrides follows the same pattern. A positive dynamic reserve gain
        /// enables the indicator, and because || short-circuits, the base rule is only evaluated
        /// when the gain is zero or below.
        /// </summary>
        protected override bool EnableBasedOnCapSwitchT2OrRemoteControl()
        {
            return EnableIndicatorBasedOnDynamicReserveGain() || base.EnableBasedOnCapSwitchT2OrRemoteControl();
        }

        protected override bool EnableBasedOnDigitalVCorDRVC()
        {
            return EnableIndicatorBasedOnDynamicReserveGain() || base.EnableBasedOnDigitalVCorDRVC();
        }

        protected override bool EnableBasedOnUserControlsRemotesOrAccessories()
        {
            return EnableIndicatorBasedOnDynamicReserveGain() || base.EnableBasedOnUserControlsRemotesOrAccessories();
        }

        protected override bool EnableBasedOnPhysicalVC()
        {
            return EnableIndicatorBasedOnDynamicReserveGain() || base.EnableBasedOnPhysicalVC();
        }

        private bool EnableIndicatorBasedOnDynamicReserveGain()
        {
            // Example: a gain of 0.0 returns false and leaves the decision to the base rule, while
            // any value above zero, such as 2.5, returns true.
            return m_parentInstrument.InstrumentDynamicReserveGain > 0.0f;
        }     
   
        protected override void CalculateIndicatorVCMax( bool setEnabledPositionAlso, PediatricGroup pediatricGroup )
        {
            HIAVolumeControlIndicatorStyle vcIndicatorStyle = m_parentInstrument.Adjustments["VolumeControlIndicatorStyle"] as HIAVolumeControlIndicatorStyle;
            // A null style or value 1 uses the Tesla base calculation, and value 2 uses the
            // scheme-2 configuration. Any other value changes neither availability nor the stored
            // flag.
            if (vcIndicatorStyle == null || vcIndicatorStyle.Value == 1)
            {
                base.CalculateIndicatorVCMax(setEnabledPositionAlso, pediatricGroup);
            }
            else if( vcIndicatorStyle.Value == 2 )
            {
                // Item1 gives availability and Item2 the extra-tone flag, which is kept under this
                // ID for PlayAnAlertAfterIndicator.
                Tuple<bool, bool, MemoryTypeID> indicatorAdjustmentConfigurationForScheme2 = vcIndicatorStyle.GetIndicatorAdjustmentConfigurationForScheme2(this.ID).ToTeslaScheme2Configuration();

                bool available = indicatorAdjustmentConfigurationForScheme2.Item1;
                m_tonesWithExtraToneAtEnd[this.ID] = indicatorAdjustmentConfigurationForScheme2.Item2;

                UpdateVCIndicator( setEnabledPositionAlso, pediatricGroup, available );
                
            }
        }

        public override bool PlayAnAlertAfterIndicator
        {
            get
            {
                // Returns the flag most recently stored for this ID.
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
