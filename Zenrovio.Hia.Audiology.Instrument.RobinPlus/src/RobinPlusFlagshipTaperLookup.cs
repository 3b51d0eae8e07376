using Zenrovio.Hia.Audiology.Instrument.QuailPlus;

namespace Zenrovio.Hia.Audiology.Instrument.RobinPlus
{
    /// <summary>
    /// The RobinPlus family's tapers are the QuailPlus flagship ones.
    /// </summary>
    public class RobinPlusFlagshipTaperLookup : QuailPlusFlagshipTaperLookup
    {
    }
}
