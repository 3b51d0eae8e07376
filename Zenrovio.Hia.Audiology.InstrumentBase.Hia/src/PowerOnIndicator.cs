using System.Xml.XPath;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;


namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia
{
    /// <summary>
    /// Power on cue. It is always available and always defaults to on, whatever the wearer group.
    /// </summary>
    public class PowerOnIndicator : HIAIndicator
    {
        /// <summary>
        /// Initializes a new instance of the PowerOnIndicator class.
        /// </summary>
        public PowerOnIndicator(IAdjustment enable, IAdjustment level, IAdjustment freq, IAdjustment alert)
            : base(IndicatorID.PowerOn, enable, level, freq, alert)
        {
        }

        /// <summary>
        /// Calculates the Enable value for indicators that are enabled/disabled by more than above the boiler-plate logic.
        /// </summary>
        public override void CalculateAvailableStateAndEnabledPosition(bool setEnabledPositionAlso, PediatricGroup pediatricGroup)
        {
            // The wearer group is ignored for this cue.
            CalculateIndicatorPowerOn(setEnabledPositionAlso);
            SyncDependentIndicators(setEnabledPositionAlso);
        }

        #region Private Indicator Class Methods
        /// <summary>
        /// There are no conditions, so every recalculation re-enables the cue when positions are
        /// being set.
        /// </summary>
        private void CalculateIndicatorPowerOn(bool setEnabledPositionAlso)
        {
            if (setEnabledPositionAlso)
                Enable.Position = 1;

            SetIsIndicatorAvailableProperty(true);
        }
        #endregion
    }
}
