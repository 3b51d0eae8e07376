/*
 * Ordered channel list; the builder appends channels in the left memory's order.
 */
using System.Collections.Generic;

namespace Zenrovio.Hia.Audiology.Instrument
{
    public class BinauralChannels : List<BinauralChannel>
    {
    }
}
