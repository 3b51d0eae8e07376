/*
 * Adds no members, so all lookup behaviour comes from RaccoonLowEndTaperLookup.
 */
namespace Zenrovio.Hia.Audiology.Instrument.Tamarin
{
    using Zenrovio.Hia.Audiology.Instrument.Raccoon;

    public class TamarinLowEndTaperLookup : RaccoonLowEndTaperLookup
    {
    }
}
