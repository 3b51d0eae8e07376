/*
 * Adds no members, so it behaves exactly like PigEntryLevelTaperLookup.
 */
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Instrument.Pig;

namespace Zenrovio.Hia.Audiology.Instrument.Panda
{
    public class PandaEntryLevelTaperLookup : PigEntryLevelTaperLookup
    {
    }
}
