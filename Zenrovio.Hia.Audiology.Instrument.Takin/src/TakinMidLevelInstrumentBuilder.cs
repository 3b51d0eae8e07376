/*
 * Reuses the Rhino mid-level instrument builder and swaps in only the Takin mid-level taper
 * lookup.
 */
using System.Reflection;
using Zenrovio.Hia.Audiology.Instrument.Rhino;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;

namespace Zenrovio.Hia.Audiology.Instrument.Takin
{
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class TakinMidLevelInstrumentBuilder : RhinoMidLevelInstrumentBuilder
    {
        public override HIATaperLookup GetTaperLookup()
        {
            // Each call creates a new lookup, so no instance is shared between callers.
            return new TakinMidLevelTaperLookup();
        }
    }
}
