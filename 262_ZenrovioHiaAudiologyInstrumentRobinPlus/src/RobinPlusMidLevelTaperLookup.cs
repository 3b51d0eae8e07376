using Zenrovio.Hia.Audiology.Instrument.QuailPlus;

namespace Zenrovio.Hia.Audiology.Instrument.RobinPlus
{
    /// <summary>
    /// No file holds the RobinPlus family's own tapers: its values are the QuailPlus mid-level ones.
    /// </summary>
    public class RobinPlusMidLevelTaperLookup : QuailPlusMidLevelTaperLookup
    {
    }
}
