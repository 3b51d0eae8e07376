using Zenrovio.Hia.Audiology.Instrument.Pig;

namespace Zenrovio.Hia.Audiology.Instrument.Quokka
{
    /// <summary>
    /// The Quokka family's tapers are the Pig high-end ones.
    /// </summary>
    public class QuokkaHighEndTaperLookup : PigHighEndTaperLookup
    {
    }
}
