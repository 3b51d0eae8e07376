using Zenrovio.Hia.Audiology.Instrument.RobinPlus;

namespace Zenrovio.Hia.Audiology.Instrument.ShrimpPlus
{
    /// <summary>
    /// The ShrimpPlus family's tapers are the RobinPlus flagship ones.
    /// </summary>
    public class ShrimpPlusFlagshipTaperLookup : RobinPlusFlagshipTaperLookup
    {
    }
}
