/*
 * Adds no members to the RaccoonPlus high-end taper lookup, so all lookup behavior comes from that
 * base.
 */
#pragma warning disable 1591

namespace Zenrovio.Hia.Audiology.Instrument.TamarinPlus
{
    using Zenrovio.Hia.Audiology.Instrument.RaccoonPlus;
    using Zenrovio.Hia.Audiology.InstrumentBase.Hia;

    public class TamarinPlusHighEndTaperLookup : RaccoonPlusHighEndTaperLookup
    {
    }
}
#pragma warning restore 1591
