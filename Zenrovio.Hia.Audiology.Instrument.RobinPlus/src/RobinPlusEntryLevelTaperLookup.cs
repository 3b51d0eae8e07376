using Zenrovio.Hia.Audiology.Instrument.QuailPlus;

namespace Zenrovio.Hia.Audiology.Instrument.RobinPlus
{
    /// <summary>
    /// The RobinPlus family's tapers are the QuailPlus entry-level ones.
    /// </summary>
    public class RobinPlusEntryLevelTaperLookup : QuailPlusEntryLevelTaperLookup
    {
    }
}
