/*
 * Builds mid-level instruments like its Narwhal base, but GetTaperLookup returns a new
 * OtterMidLevelTaperLookup on every call.
 */
using System.Runtime;

namespace Zenrovio.Hia.Audiology.Instrument.Otter
{
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class OtterMidLevelInstrumentBuilder : Narwhal.NarwhalMidLevelInstrumentBuilder
    {
        public override InstrumentBase.Hia.HIATaperLookup GetTaperLookup()
        {
            return new OtterMidLevelTaperLookup();
        }
    }
}
