/*
 * Adds no members to the RaccoonPlus entry-level taper lookup, so all of its lookup behavior comes
 * from that base.
 */
#pragma warning disable 1591

namespace Zenrovio.Hia.Audiology.Instrument.TamarinPlus
{
    using Zenrovio.Hia.Audiology.Instrument.RaccoonPlus;
    using Zenrovio.Hia.Audiology.InstrumentBase.Hia;

    public class TamarinPlusEntryLevelTaperLookup : RaccoonPlusEntryLevelTaperLookup
    {
    }
}
#pragma warning restore 1591
