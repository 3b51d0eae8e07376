/*
 * Supplies the fixed taper for the tinnitus reserve output adjustment, with four positions at 0,
 * 2, 4 and 6, a literal dB label for each, and no named tapers.
 */
using System.Collections.Generic;
using Zenrovio.Hia.Audiology.Feature.Adjustment.Common;
using Zenrovio.Hia.Audiology.Feature.Providers.Tatra.TinnitusUserControl.Adjustments;
using Zenrovio.Hia.Audiology.Instrument;
using InspireStrings = InspireStringEnums.AudiologyStringKeys;

namespace Zenrovio.Hia.Audiology.Feature.Providers.Tatra.TinnitusUserControl.TaperLookup
{
    class TinnitusLevelControlReserveOutputTaperLookup<I> : AdjustmentTaperLookupBase<I>, ITaperLookup<TinnitusLevelControlReserveOutput> where I : IAudiologyInstrument
    {
        public TinnitusLevelControlReserveOutputTaperLookup(I instrument) : base(instrument) { }

        public Taper GetAdjustmentTaper(TinnitusLevelControlReserveOutput adjustment)
        {
            var tapering = new Taper(new List<double> { 0, 2, 4, 6});

            return tapering;
        }

        public string[] FillPerformanceStringList(TinnitusLevelControlReserveOutput adjustment, Taper taper)
        {
            // These labels are literal and not translated. They must stay index-aligned with the
            // taper values above, because position i shows the string at index i.
            return new string[] { "0dB", "2dB", "4dB", "6dB" };
        }

        public Taper GetNamedAdjustmentTaper(TinnitusLevelControlReserveOutput adjustment, string name)
        {
            // no named tapers for this adjustment taper
            return null;
        }
    }
}
