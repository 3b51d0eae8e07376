using Zenrovio.Hia.Audiology.Instrument.Quokka;

namespace Zenrovio.Hia.Audiology.Instrument.Raccoon
{
    /// <summary>
    /// No file holds the Raccoon family's own tapers: its values are the Quokka high-end ones.
    /// </summary>
    public class RaccoonHighEndTaperLookup : QuokkaHighEndTaperLookup
    {
    }
}
