using Zenrovio.Hia.Audiology.Instrument.RaccoonPlus;

namespace Zenrovio.Hia.Audiology.Instrument.SquirrelPlus
{
    /// <summary>
    /// No file holds the SquirrelPlus family's own tapers: its values are the RaccoonPlus flagship ones.
    /// </summary>
    public class SquirrelPlusFlagshipTaperLookup : RaccoonPlusFlagshipTaperLookup
    {
    }
}
