using Zenrovio.Hia.Audiology.Instrument.Quail;

namespace Zenrovio.Hia.Audiology.Instrument.QuailLite
{
    /// <summary>
    /// Taper Lookups
    /// </summary>
    public class QuailLiteEntryLevelTaperLookup : QuailEntryLevelTaperLookup
    {
    }
}
