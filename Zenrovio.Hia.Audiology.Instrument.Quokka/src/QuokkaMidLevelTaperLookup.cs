using Zenrovio.Hia.Audiology.Instrument.Pig;

namespace Zenrovio.Hia.Audiology.Instrument.Quokka
{
    /// <summary>
    /// The Quokka family's tapers are the Pig mid-level ones.
    /// </summary>
    public class QuokkaMidLevelTaperLookup : PigMidLevelTaperLookup
    {
    }
}
