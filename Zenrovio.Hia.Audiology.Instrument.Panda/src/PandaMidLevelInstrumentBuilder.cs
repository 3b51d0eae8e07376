/*
 * Builds mid-level instruments exactly as the Pig mid-level builder does, except that the taper
 * lookup is the Panda one.
 */
using System.Reflection;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.Instrument.Pig;

namespace Zenrovio.Hia.Audiology.Instrument.Panda
{
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class PandaMidLevelInstrumentBuilder : PigMidLevelInstrumentBuilder
    {
        public override HIATaperLookup GetTaperLookup()
        {
            // Every call creates a new lookup.
            return new PandaMidLevelTaperLookup();
        }
    }
}
