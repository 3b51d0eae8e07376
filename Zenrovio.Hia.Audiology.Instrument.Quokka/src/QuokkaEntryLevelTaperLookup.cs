using Zenrovio.Hia.Audiology.Instrument.Pig;

namespace Zenrovio.Hia.Audiology.Instrument.Quokka
{
    /// <summary>
    /// The Quokka family's tapers are the Pig entry-level ones.
    /// </summary>
    public class QuokkaEntryLevelTaperLookup : PigEntryLevelTaperLookup
    {
    }
}
