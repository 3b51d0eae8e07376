using Zenrovio.Hia.Audiology.Instrument.Quail;

namespace Zenrovio.Hia.Audiology.Instrument.Robin
{
    /// <summary>
    /// The Robin family's tapers are the Quail flagship ones.
    /// </summary>
    public class RobinFlagshipTaperLookup : QuailFlagshipTaperLookup
    {
    }
}
