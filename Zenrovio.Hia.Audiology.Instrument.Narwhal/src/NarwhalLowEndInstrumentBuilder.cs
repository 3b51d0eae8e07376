using System.Reflection;
using Zenrovio.Hia.Audiology.Instrument.Koala;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments;

namespace Zenrovio.Hia.Audiology.Instrument.Narwhal
{
    /// <summary>
    /// Builds the low-end tier. It reuses the Koala low-end builder and changes only the taper
    /// lookup and the quiet gain reduction.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class NarwhalLowEndInstrumentBuilder : KoalaLowEndInstrumentBuilder
    {
        /// <summary>
        /// Get the current taper lookup table
        /// </summary>
        /// <returns>current taper lookup table</returns>
        public override HIATaperLookup GetTaperLookup()
        {
            // The low-end lookup type is not shown with this builder. A new instance is returned
            // on each call, so any label cache inside it is not shared across calls.
            return new NarwhalLowEndTaperLookup();
        }

        /// <summary>
        /// Creates the quiet gain reduction adjustment
        /// </summary>
        /// <returns>HIAExpansionAdjustment</returns>
        protected override HIAExpansionAdjustment CreateQuietGainReduction()
        {
            // Each of the four tiers uses a different quiet gain reduction class, and this one is
            // specific to the low-end tier.
            return new TeslaGen212QuietGainReductionAdjustment();
        }
    }
}
