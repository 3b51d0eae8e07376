/*
 * Builds low-end instruments like its Narwhal base, but GetTaperLookup returns a new
 * OtterLowEndTaperLookup on every call.
 */
using System.Runtime;

namespace Zenrovio.Hia.Audiology.Instrument.Otter
{
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class OtterLowEndInstrumentBuilder: Narwhal.NarwhalLowEndInstrumentBuilder
    {
        public override InstrumentBase.Hia.HIATaperLookup GetTaperLookup()
        {
            return new OtterLowEndTaperLookup();
        }
    }
}
