/*
 * Defines the indicator for the start of a CROS stream. It is available only when at least one
 * memory has a CrosBiCrosMode position above zero. When asked, its enable position is set to match
 * that result. Availability is set before dependent indicators are synced, and the sound key
 * depends on whether the definition supports warble indicator settings.
 */
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using System;
using System.Linq;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia
{
    public class CrosStreamStartIndicator : HIAIndicator
    {
        public CrosStreamStartIndicator(IAdjustment enable, IAdjustment level, IAdjustment freq, IAdjustment alert)
            : base(IndicatorID.CrosStreamStart, enable, level, freq, alert)
        { }

        public override void CalculateAvailableStateAndEnabledPosition(Boolean setEnabledPositionAlso, PediatricGroup pediatricGroup)
        {
            CalculateCrosStreamStartIndicatorIsAvailable(setEnabledPositionAlso);
            SyncDependentIndicators(setEnabledPositionAlso);
        }

        private void CalculateCrosStreamStartIndicatorIsAvailable(Boolean setEnabledPositionAlso)
        {
            // A memory without the CrosBiCrosMode adjustment counts as off. For example, positions
            // 0, 0 and 2 across three memories make the indicator available.
            bool isAvailable = m_parentInstrument.Memories.Any(memory => memory.Adjustments[AdjustmentID.CrosBiCrosMode] != null && ((IPositionAdjustment)memory.Adjustments[AdjustmentID.CrosBiCrosMode]).Position > 0);
            SetIsIndicatorAvailableProperty(isAvailable);

            if (setEnabledPositionAlso)
            {
                ((IPositionAdjustment)this.Enable).Position = isAvailable ? 1 : 0;
            }
        }

        public override string WaveFileKey
        {
            get
            {
                return m_parentInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.WarbleIndicatorSettings) ? "StartXstrm_Warble_v2" : "StartXStrm";
            }
        }
    }
}
