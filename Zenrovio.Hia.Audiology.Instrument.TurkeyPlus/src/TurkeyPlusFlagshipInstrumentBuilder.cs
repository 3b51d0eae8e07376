/*
 * Reuses the SlothPlus flagship builder unchanged, except that it hands out this family's own
 * taper lookup.
 */
using System.Reflection;

using Zenrovio.Hia.Audiology.Instrument.SlothPlus;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;

namespace Zenrovio.Hia.Audiology.Instrument.TurkeyPlus
{
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class TurkeyPlusFlagshipInstrumentBuilder : SlothPlusFlagshipInstrumentBuilder
    {
        public override HIATaperLookup GetTaperLookup()
        {
            // Each call creates a new lookup instance, and nothing is cached between calls.
            return new TurkeyPlusFlagshipTaperLookup();
        }
    }
}
