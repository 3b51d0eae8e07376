using Zenrovio.Hia.Audiology.Instrument.RaccoonPlus;

namespace Zenrovio.Hia.Audiology.Instrument.SquirrelPlus
{
    /// <summary>
    /// The SquirrelPlus family's tapers are the RaccoonPlus flagship ones.
    /// </summary>
    public class SquirrelPlusFlagshipTaperLookup : RaccoonPlusFlagshipTaperLookup
    {
    }
}
