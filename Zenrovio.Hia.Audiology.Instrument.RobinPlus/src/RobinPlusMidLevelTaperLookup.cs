using Zenrovio.Hia.Audiology.Instrument.QuailPlus;

namespace Zenrovio.Hia.Audiology.Instrument.RobinPlus
{
    /// <summary>
    /// The RobinPlus family's tapers are the QuailPlus mid-level ones.
    /// </summary>
    public class RobinPlusMidLevelTaperLookup : QuailPlusMidLevelTaperLookup
    {
    }
}
