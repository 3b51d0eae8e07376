/*
 * Declares no members, so it inherits all behavior from the Rhino entry-level lookup.
 */
using Zenrovio.Hia.Audiology.Instrument.Rhino;

namespace Zenrovio.Hia.Audiology.Instrument.Takin
{
    public class TakinEntryLevelTaperLookup : RhinoEntryLevelTaperLookup
    {
    }
}
