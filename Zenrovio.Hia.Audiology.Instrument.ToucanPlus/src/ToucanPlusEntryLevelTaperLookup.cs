/*
 * Declares no members, so it behaves exactly like the RobinPlus entry-level taper lookup.
 */
using Zenrovio.Hia.Audiology.Instrument.RobinPlus;

namespace Zenrovio.Hia.Audiology.Instrument.ToucanPlus
{
    public class ToucanPlusEntryLevelTaperLookup : RobinPlusEntryLevelTaperLookup
    {
    }
}
