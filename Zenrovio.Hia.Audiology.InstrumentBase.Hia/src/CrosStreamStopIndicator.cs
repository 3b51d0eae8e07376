/*
 * Defines the stop counterpart of the CROS stream start indicator, using the same rule: at least
 * one memory must have a CrosBiCrosMode position above zero. Availability is set before dependent
 * indicators are synced. When asked, enable is also set to 1 or 0 to match, and the warble feature
 * picks the sound key.
 */
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using System;
using System.Linq;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia
{
    public class CrosStreamStopIndicator : HIAIndicator
    {
        public CrosStreamStopIndicator(IAdjustment enable, IAdjustment level, IAdjustment freq, IAdjustment alert)
            : base(IndicatorID.CrosStreamStop, enable, level, freq, alert)
        { }

        public override void CalculateAvailableStateAndEnabledPosition(Boolean setEnabledPositionAlso, PediatricGroup pediatricGroup)
        {
            CalculateCrosStreamStartIndicatorIsAvailable(setEnabledPositionAlso);
            SyncDependentIndicators(setEnabledPositionAlso);
        }

        private void CalculateCrosStreamStartIndicatorIsAvailable(Boolean setEnabledPositionAlso)
        {
            // A null CrosBiCrosMode adjustment is skipped rather than cast, so a memory that lacks
            // it counts as off. With no memories at all, the indicator is unavailable.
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
                return m_parentInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.WarbleIndicatorSettings) ? "StopXStrm_Warble_v2" : "StopXStrm";
            }
        }
    }
}
