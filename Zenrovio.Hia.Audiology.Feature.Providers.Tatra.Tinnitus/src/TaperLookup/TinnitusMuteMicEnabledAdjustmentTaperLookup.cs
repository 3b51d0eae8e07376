/*
 * Supplies the display strings and tapers for the tinnitus mute-mic switch as a two-position
 * adjustment. It pairs the strings Off and On with the taper positions 0 and 1, and it has no
 * named tapers.
 */
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Feature.Adjustment.Common;
using Zenrovio.Hia.Audiology.Feature.Providers.Tatra.Tinnitus.Adjustments;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100;

namespace Zenrovio.Hia.Audiology.Feature.Providers.Tatra.Tinnitus.TaperLookup
{
    internal class TinnitusMuteMicEnabledAdjustmentTaperLookup<I> : AdjustmentTaperLookupBase<I>,
                                                                    ITaperLookup<HIATinnitusMuteMicEnabledAdjustment>
        where I : IAudiologyInstrument
    {
        public TinnitusMuteMicEnabledAdjustmentTaperLookup(I instrument) : base(instrument) { }

        public string[] FillPerformanceStringList(HIATinnitusMuteMicEnabledAdjustment adjustment, Taper taper)
        {
            // The order matters: entry 0 (Off) and entry 1 (On) line up with the taper values 0
            // and 1 built in GetAdjustmentTaper.
            return new string[]
                       {
                           AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Off),
                           AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.On)
                       };
        }

        public Taper GetAdjustmentTaper(HIATinnitusMuteMicEnabledAdjustment adjustment)
        {
            // The two taper points give the switch exactly two positions, 0 and 1.
            return new Taper(new double[] { 0, 1 });
        }

        /// <summary>
        /// Gets the named taper for enabled adjustment.
        /// </summary>
        /// <param name="adjustment">The adjustment.</param>
        /// <param name="name">The name.</param>
        public Taper GetNamedAdjustmentTaper(HIATinnitusMuteMicEnabledAdjustment adjustment, string name)
        {
            // The name is ignored and the result is null for every name.
            return null;
        }
    }
}
