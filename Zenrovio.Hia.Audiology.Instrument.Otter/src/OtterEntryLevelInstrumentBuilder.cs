/*
 * Builds entry-level instruments like its Narwhal base, but GetTaperLookup returns a new
 * OtterEntryLevelTaperLookup on every call.
 */
using System.Runtime;

namespace Zenrovio.Hia.Audiology.Instrument.Otter
{
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class OtterEntryLevelInstrumentBuilder: Narwhal.NarwhalEntryLevelInstrumentBuilder
    {
        public override InstrumentBase.Hia.HIATaperLookup GetTaperLookup()
        {
            return new OtterEntryLevelTaperLookup();
        }
    }
}
