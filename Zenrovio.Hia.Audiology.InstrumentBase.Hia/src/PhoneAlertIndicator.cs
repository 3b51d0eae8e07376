/*
 * Phone-alert indicator driven by two instrument adjustments, CellPhoneEntertainmentDeviceEnabled
 * and LightningAdapterEnabled. It is available and defaults on when the first is at position 1 or
 * the second merely exists; otherwise it is unavailable and off. Manual changes are blocked when
 * the Lightning adjustment exists but neither adjustment is at position 1. With BinauralRC
 * support, the wave key is a fixed phone-alert warble.
 */
using System.Xml.XPath;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;


namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia
{
    public class PhoneAlertIndicator : HIAIndicator
    {
        /// <summary>
        /// Initializes a new instance of the PhoneAlertIndicator class.
        /// </summary>
        public PhoneAlertIndicator(IAdjustment enable, IAdjustment level, IAdjustment freq, IAdjustment alert)
            : base(IndicatorID.PhoneAlertIndicator, enable, level, freq, alert)
        {
        }

        /// <summary>
        /// Calculates the Enable value for indicators that are enabled/disabled by more than above the boiler-plate logic.
        /// </summary>
        public override void CalculateAvailableStateAndEnabledPosition(bool setEnabledPositionAlso, PediatricGroup pediatricGroup)
        {
            CalculateIndicatorPhoneAlert(setEnabledPositionAlso);
            SyncDependentIndicators(setEnabledPositionAlso);
        }

        public override string WaveFileKey
        {
            get
            {
                if (m_parentInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.BinauralRC))
                {
                    return "PhoneAlert_Warble_v2";
                }

                return base.WaveFileKey;
            }
        }

        public override bool PreventManualChanges
        {
            get
            {
                // A null lookup result casts to null and is handled by the null checks below.
                var cepAdjustment = (IPositionAdjustment)m_parentInstrument.Adjustments["CellPhoneEntertainmentDeviceEnabled"];
                var lightningAdjustment = m_parentInstrument.Adjustments["LightningAdapterEnabled"];
                var isLightning = (lightningAdjustment != null);
                var isCepStreaming = cepAdjustment != null && cepAdjustment.Position == 1;
                var isLightningStreaming = lightningAdjustment != null && lightningAdjustment.Position == 1;

                // Example: Lightning present at position 0 with no CEP adjustment gives true,
                // which locks the indicator; Lightning at position 1 gives false.
                return isLightning && !(isCepStreaming || isLightningStreaming);
            }
        }

        #region Private Indicator Class Methods
        private void CalculateIndicatorPhoneAlert(bool setEnabledPositionAlso)
        {
            var cepAdjustment = m_parentInstrument.Adjustments["CellPhoneEntertainmentDeviceEnabled"];
            var lightningAdjustment = m_parentInstrument.Adjustments["LightningAdapterEnabled"];

            // Because && binds tighter than ||, this reads as (CEP present and at 1) or (Lightning
            // present); the Lightning adjustment's position is not checked here.
            if(cepAdjustment != null && cepAdjustment.Position == 1 ||
                lightningAdjustment != null)
            {
                // Unlike PreventManualChanges, a Lightning adjustment at position 0 still makes
                // the indicator available and on.
                SetIsIndicatorAvailableProperty(true);
                if(setEnabledPositionAlso)
                    Enable.Position = 1;
            }
            else
            {
                SetIsIndicatorAvailableProperty(false);
                if(setEnabledPositionAlso)
                    Enable.Position = 0;
            }
        }
        #endregion
    }
}
