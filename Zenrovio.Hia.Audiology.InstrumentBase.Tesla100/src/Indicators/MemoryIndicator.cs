/*
 * Concrete memory indicator that adds nothing of its own and passes its ID and four adjustments to
 * InformativeMemoryIndicatorBase.
 */
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Indicators
{
    internal class MemoryIndicator : InformativeMemoryIndicatorBase
    {
        public MemoryIndicator(IndicatorID indicatorID, IAdjustment enable, IAdjustment level, IAdjustment freq, IAdjustment alert)
            : base(indicatorID, enable, level, freq, alert)
        {
        }
    }
}
