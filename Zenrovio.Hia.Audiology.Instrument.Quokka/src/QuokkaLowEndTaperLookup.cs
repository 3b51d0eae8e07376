using Zenrovio.Hia.Audiology.Instrument.Pig;

namespace Zenrovio.Hia.Audiology.Instrument.Quokka
{
    /// <summary>
    /// The Quokka family's tapers are the Pig low-end ones.
    /// </summary>
    public class QuokkaLowEndTaperLookup : PigLowEndTaperLookup
    {
    }
}
