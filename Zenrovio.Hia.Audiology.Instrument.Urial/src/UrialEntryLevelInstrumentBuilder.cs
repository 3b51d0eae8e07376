/*
 * Reuses the RaccoonPlus entry-level builder unchanged except that GetTaperLookup returns a new
 * UrialEntryLevelTaperLookup on every call, so callers get Urial entry-level taper values instead
 * of the parent's.
 */
using System.Reflection;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument.RaccoonPlus;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;

namespace Zenrovio.Hia.Audiology.Instrument.Urial
{
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class UrialEntryLevelInstrumentBuilder : RaccoonPlusEntryLevelInstrumentBuilder
    {
        public override HIATaperLookup GetTaperLookup()
        {
            return new UrialEntryLevelTaperLookup();
        }
    }
}
