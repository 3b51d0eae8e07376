/*
 * Declares no members, so it behaves exactly like the RobinPlus low-end taper lookup.
 */
using Zenrovio.Hia.Audiology.Instrument.RobinPlus;

namespace Zenrovio.Hia.Audiology.Instrument.ToucanPlus
{
    public class ToucanPlusLowEndTaperLookup : RobinPlusLowEndTaperLookup
    {
    }
}
