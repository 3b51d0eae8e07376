using Zenrovio.Hia.Audiology.Instrument.Quokka;

namespace Zenrovio.Hia.Audiology.Instrument.Raccoon
{
    /// <summary>
    /// No file holds the Raccoon family's own tapers: its values are the Quokka mid-level ones.
    /// </summary>
    public class RaccoonMidLevelTaperLookup : QuokkaMidLevelTaperLookup
    {
    }
}
