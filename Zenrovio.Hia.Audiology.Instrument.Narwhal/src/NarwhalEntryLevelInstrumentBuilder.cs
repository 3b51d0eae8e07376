/*
 * Supplies the entry-level Narwhal variant of the Koala entry-level instrument builder. It
 * overrides only two factory steps: which taper lookup object it returns, and which quiet gain
 * reduction adjustment it creates.
 */
using System.Reflection;
using Zenrovio.Hia.Audiology.Instrument.Koala;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments;


namespace Zenrovio.Hia.Audiology.Instrument.Narwhal
{
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class NarwhalEntryLevelInstrumentBuilder : KoalaEntryLevelInstrumentBuilder
    {
        public override HIATaperLookup GetTaperLookup()
        {
            return new NarwhalEntryLevelTaperLookup();
        }

        protected override HIAExpansionAdjustment CreateQuietGainReduction()
        {
            return new TeslaGen210QuietGainReductionAdjustment();
        }
    }
}
