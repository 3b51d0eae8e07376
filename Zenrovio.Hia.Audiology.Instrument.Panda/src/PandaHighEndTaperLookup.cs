/*
 * Adds no members, so it behaves exactly like PigHighEndTaperLookup.
 */
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Instrument.Pig;

namespace Zenrovio.Hia.Audiology.Instrument.Panda
{
    public class PandaHighEndTaperLookup : PigHighEndTaperLookup
    {
    }
}
