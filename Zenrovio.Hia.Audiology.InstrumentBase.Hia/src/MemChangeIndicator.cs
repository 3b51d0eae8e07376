/*
 * Computes the memory-change indicator's state from the inherited
 * IsThereIntenttoEnableMemoryIndicator check. When that check passes, the indicator is available
 * and defaults on for Adult and ExpandedAdult fits and off for others. When it fails, the
 * indicator is unavailable and off. Dependent indicators are synced after each calculation.
 */
using System.Xml.XPath;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;


namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia
{
    public class MemChangeIndicator : MemoryIndicatorBase
    {
        public MemChangeIndicator(IAdjustment enable, IAdjustment level, IAdjustment freq, IAdjustment alert)
            : base(IndicatorID.MemChange, enable, level, freq, alert)
        {
        }

        public override void CalculateAvailableStateAndEnabledPosition(bool setEnabledPositionAlso, PediatricGroup pediatricGroup)
        {
            CalculateIndicatorMemChange(setEnabledPositionAlso, pediatricGroup);
            SyncDependentIndicators(setEnabledPositionAlso);
        }

        #region Private Indicator Class Methods
        private void CalculateIndicatorMemChange(bool setEnabledPositionAlso, PediatricGroup pediatricGroup)
        {
          
            bool enabledIndicator = IsThereIntenttoEnableMemoryIndicator();
            if (enabledIndicator)
            {
                SetIsIndicatorAvailableProperty(true);

                if (setEnabledPositionAlso)
                {
                    // Example: ExpandedAdult gives 1 and Pediatric gives 0.
                    Enable.Position = (pediatricGroup == PediatricGroup.Adult || pediatricGroup == PediatricGroup.ExpandedAdult) ? 1 : 0;
                }

            }
            else
            {
                // Position is cleared only when asked, but availability is cleared either way.
                if (setEnabledPositionAlso)
                    Enable.Position = 0;
                SetIsIndicatorAvailableProperty(false);
            }

        }

        #endregion

    }
}
