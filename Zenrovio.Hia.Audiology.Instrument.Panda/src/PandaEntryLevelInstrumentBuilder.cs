/*
 * Builds entry-level instruments exactly as the Pig entry-level builder does, except that the
 * taper lookup is the Panda entry-level one.
 */
using System.Reflection;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using System.Reflection;
using Zenrovio.Hia.Audiology.Instrument.Pig;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.Instrument.Panda
{
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class PandaEntryLevelInstrumentBuilder : PigEntryLevelInstrumentBuilder
    {
        public override HIATaperLookup GetTaperLookup()
        {
            // Every call creates a new lookup, so callers never share one instance.
            return new PandaEntryLevelTaperLookup();
        }

    }
}
