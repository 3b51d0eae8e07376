/*
 * Reuses the Raccoon high-end instrument builder and changes only which taper lookup it supplies.
 */
namespace Zenrovio.Hia.Audiology.Instrument.Tamarin
{
    using Zenrovio.Hia.Audiology.Instrument.Raccoon;
    using Zenrovio.Hia.Audiology.InstrumentBase.Hia;

    [System.Reflection.Obfuscation(ApplyToMembers = false, Exclude = true)]
    public class TamarinHighEndInstrumentBuilder : RaccoonHighEndInstrumentBuilder
    {
        public override HIATaperLookup GetTaperLookup()
        {
            // A new Tamarin high-end lookup is created on every call and nothing is cached here.
            return new TamarinHighEndTaperLookup();
        }
    }
}
