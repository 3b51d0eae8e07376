/*
 * Declares no members, so it behaves exactly like the RobinPlus high-end taper lookup.
 */
using Zenrovio.Hia.Audiology.Instrument.RobinPlus;

namespace Zenrovio.Hia.Audiology.Instrument.ToucanPlus
{
    public class ToucanPlusHighEndTaperLookup : RobinPlusHighEndTaperLookup
    {
    }
}
