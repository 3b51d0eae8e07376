using Zenrovio.Hia.Audiology.Instrument.Quail;

namespace Zenrovio.Hia.Audiology.Instrument.Robin
{
    /// <summary>
    /// No file holds the Robin family's own tapers: its values are the Quail entry-level ones.
    /// </summary>
    public class RobinEntryLevelTaperLookup : QuailEntryLevelTaperLookup
    {
    }
}
