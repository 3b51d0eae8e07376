using Zenrovio.Hia.Audiology.Instrument.Quail;

namespace Zenrovio.Hia.Audiology.Instrument.Robin
{
    /// <summary>
    /// The Robin family's tapers are the Quail mid-level ones.
    /// </summary>
    public class RobinMidLevelTaperLookup : QuailMidLevelTaperLookup
    {
    }
}
