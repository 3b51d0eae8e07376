/*
 * Defines the low-battery indicator, which is always available and whose default enable position
 * depends on the pediatric group: off for pediatric fits, on for every other group. Each
 * recalculation first sets its own state and then syncs dependent indicators. It asks for an alert
 * after the indicator only when the parent instrument's device type is Stream, and it uses a fixed
 * post-alert cue key.
 */
using System.IO;
using System.Xml.XPath;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;



namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia
{
    public class LowBatteryIndicator : HIAIndicator
    {
        /// <summary>
        /// Initializes a new instance of the LowBatteryIndicator class.
        /// </summary>
        public LowBatteryIndicator(IAdjustment enable, IAdjustment level, IAdjustment freq, IAdjustment alert)
            : base(IndicatorID.T1LowBattery, enable, level, freq, alert)
        {
        }

        /// <summary>
        /// Calculates the Enable value for indicators that are enabled/disabled by more than above the boiler-plate logic.
        /// </summary>
        public override void CalculateAvailableStateAndEnabledPosition(bool setEnabledPositionAlso, PediatricGroup pediatricGroup)
        {
            // Own availability and position are set before the sync, so the sync runs against the
            // values computed on this call.
            CalculateIndicatorLowBattery(setEnabledPositionAlso, pediatricGroup);
            SyncDependentIndicators(setEnabledPositionAlso);
        }

        public override bool PlayAnAlertAfterIndicator
        {
            get
            {
                // Only the Stream device type returns true; every other device type falls through
                // to false.
                if (m_parentInstrument.CrosBiCrosDeviceType == CrosBiCrosDeviceType.Stream)
                    return true;

                return false;
            }
        }

        public override string PostAlertCueFileKey
        {
            get
            {
                // Constant key that does not depend on the instrument's features or device type.
                return "PostCue_Warble_v2";
            }
        }

        #region Private Indicator Class Methods
        private void CalculateIndicatorLowBattery(bool setEnabledPositionAlso, PediatricGroup pediatricGroup)
        {
            // Pediatric gets position 0; every other group falls to the else branch and gets 1.
            if (pediatricGroup == PediatricGroup.Pediatric)
            {
                if (setEnabledPositionAlso)
                    Enable.Position = 0;
            }
            else
            {
                if (setEnabledPositionAlso)
                    Enable.Position = 1;
            }

            // Availability is set to true unconditionally, even when setEnabledPositionAlso is
            // false.
            SetIsIndicatorAvailableProperty(true);
        }
        #endregion


    }
}
