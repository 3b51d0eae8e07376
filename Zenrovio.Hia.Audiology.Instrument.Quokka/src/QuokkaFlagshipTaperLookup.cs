using Zenrovio.Hia.Audiology.Instrument.Pig;

namespace Zenrovio.Hia.Audiology.Instrument.Quokka
{
    /// <summary>
    /// The Quokka family's tapers are the Pig flagship ones.
    /// </summary>
    public class QuokkaFlagshipTaperLookup : PigFlagshipTaperLookup
    {
    }
}
