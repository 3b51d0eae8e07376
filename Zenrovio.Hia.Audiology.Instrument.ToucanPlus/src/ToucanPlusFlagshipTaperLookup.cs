/*
 * Declares no members, so it behaves exactly like the RobinPlus flagship taper lookup.
 */
using Zenrovio.Hia.Audiology.Instrument.RobinPlus;

namespace Zenrovio.Hia.Audiology.Instrument.ToucanPlus
{
    public class ToucanPlusFlagshipTaperLookup : RobinPlusFlagshipTaperLookup
    {
    }
}
