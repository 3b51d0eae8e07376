using Zenrovio.Hia.Audiology.Instrument.Pig;

namespace Zenrovio.Hia.Audiology.Instrument.Quokka
{
    /// <summary>
    /// No file holds the Quokka family's own tapers: its values are the Pig low-end ones.
    /// </summary>
    public class QuokkaLowEndTaperLookup : PigLowEndTaperLookup
    {
    }
}
