/*
 * Builds flagship instruments like its Narwhal base, but GetTaperLookup returns a new
 * OtterFlagshipTaperLookup on every call.
 */
using System.Runtime;

namespace Zenrovio.Hia.Audiology.Instrument.Otter
{
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class OtterFlagshipInstrumentBuilder: Narwhal.NarwhalFlagshipInstrumentBuilder
    {
        public override InstrumentBase.Hia.HIATaperLookup GetTaperLookup()
        {
            return new OtterFlagshipTaperLookup();
        }
    }
}
