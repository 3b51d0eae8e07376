using System.Xml.XPath;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;


namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia
{
    /// <summary>
    /// Generic failure cue.
    /// </summary>
    public class GenericFailIndicator : HIAIndicator
    {
        /// <summary>
        /// Initializes a new instance of the GenericFailIndicator class.
        /// </summary>
        public GenericFailIndicator(IAdjustment enable, IAdjustment level, IAdjustment freq, IAdjustment alert)
            : base(IndicatorID.GenericFail, enable, level, freq, alert)
        {
        }

        /// <summary>
        /// Calculates the Enable value for indicators that are enabled/disabled by more than above the boiler-plate logic.
        /// </summary>
        public override void CalculateAvailableStateAndEnabledPosition(bool setEnabledPositionAlso, PediatricGroup pediatricGroup)
        {
            // Availability and position are recalculated here, then dependent indicators
            // are synced.
            CalculateIndicatorGenericFail(setEnabledPositionAlso);
            SyncDependentIndicators(setEnabledPositionAlso);
        }

        #region Private Indicator Class Methods
        private void CalculateIndicatorGenericFail(bool setEnabledPositionAlso)
        {
            if (setEnabledPositionAlso)
                Enable.Position = 1;
            SetIsIndicatorAvailableProperty(true);
        }
        #endregion
    }
}
