/*
 * Supplies the high-end Narwhal variant of the Koala high-end instrument builder. It overrides
 * only two steps: which taper lookup it returns, and which quiet gain reduction adjustment it
 * creates.
 */
using System.Reflection;
using Zenrovio.Hia.Audiology.Instrument.Koala;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments;


namespace Zenrovio.Hia.Audiology.Instrument.Narwhal
{
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class NarwhalHighEndInstrumentBuilder : KoalaHighEndInstrumentBuilder
    {
        public override HIATaperLookup GetTaperLookup()
        {
            return new NarwhalHighEndTaperLookup();
        }

        protected override HIAExpansionAdjustment CreateQuietGainReduction()
        {
            return new TeslaGen220QuietGainReductionAdjustment();
        }
    }
}
