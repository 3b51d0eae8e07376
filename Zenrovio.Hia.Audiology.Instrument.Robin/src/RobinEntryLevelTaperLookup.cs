using Zenrovio.Hia.Audiology.Instrument.Quail;

namespace Zenrovio.Hia.Audiology.Instrument.Robin
{
    /// <summary>
    /// The Robin family's tapers are the Quail entry-level ones.
    /// </summary>
    public class RobinEntryLevelTaperLookup : QuailEntryLevelTaperLookup
    {
    }
}
