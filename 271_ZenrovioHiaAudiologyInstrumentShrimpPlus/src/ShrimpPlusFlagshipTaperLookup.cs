using Zenrovio.Hia.Audiology.Instrument.RobinPlus;

namespace Zenrovio.Hia.Audiology.Instrument.ShrimpPlus
{
    /// <summary>
    /// No file holds the ShrimpPlus family's own tapers: its values are the RobinPlus flagship ones.
    /// </summary>
    public class ShrimpPlusFlagshipTaperLookup : RobinPlusFlagshipTaperLookup
    {
    }
}
