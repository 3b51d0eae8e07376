using Zenrovio.Hia.Audiology.Instrument.Quokka;

namespace Zenrovio.Hia.Audiology.Instrument.Raccoon
{
    /// <summary>
    /// The Raccoon family's tapers are the Quokka mid-level ones.
    /// </summary>
    public class RaccoonMidLevelTaperLookup : QuokkaMidLevelTaperLookup
    {
    }
}
