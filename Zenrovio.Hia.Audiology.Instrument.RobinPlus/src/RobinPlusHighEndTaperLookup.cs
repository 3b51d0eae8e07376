using Zenrovio.Hia.Audiology.Instrument.QuailPlus;

namespace Zenrovio.Hia.Audiology.Instrument.RobinPlus
{
    /// <summary>
    /// The RobinPlus family's tapers are the QuailPlus high-end ones.
    /// </summary>
    public class RobinPlusHighEndTaperLookup : QuailPlusHighEndTaperLookup
    {
    }
}
