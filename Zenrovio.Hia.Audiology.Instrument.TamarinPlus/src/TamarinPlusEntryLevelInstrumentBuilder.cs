/*
 * Gives the TamarinPlus entry-level instrument its own taper lookup type and inherits everything
 * else from the RaccoonPlus entry-level builder.
 */
#pragma warning disable 1591

namespace Zenrovio.Hia.Audiology.Instrument.TamarinPlus
{
    using System.Reflection;
    using Zenrovio.Hia.Audiology.Instrument.RaccoonPlus;
    using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
    

    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class TamarinPlusEntryLevelInstrumentBuilder : RaccoonPlusEntryLevelInstrumentBuilder
    {
        /// <summary>
        /// Callers that ask for an HIATaperLookup get the TamarinPlus type, and each call creates a
        /// new instance.
        /// </summary>
        public override HIATaperLookup GetTaperLookup()
        {
            return new TamarinPlusEntryLevelTaperLookup();
        }
    }
}
#pragma warning restore 1591
