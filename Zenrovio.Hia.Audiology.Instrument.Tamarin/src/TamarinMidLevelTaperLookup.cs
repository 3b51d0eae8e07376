/*
 * Adds no members, so all lookup behaviour comes from RaccoonMidLevelTaperLookup.
 */
namespace Zenrovio.Hia.Audiology.Instrument.Tamarin
{
    using Zenrovio.Hia.Audiology.Instrument.Raccoon;

    public class TamarinMidLevelTaperLookup : RaccoonMidLevelTaperLookup
    {
    }
}
