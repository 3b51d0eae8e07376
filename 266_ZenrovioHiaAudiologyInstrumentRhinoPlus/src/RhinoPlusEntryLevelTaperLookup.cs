using Zenrovio.Hia.Audiology.Instrument.QueenPlus;

namespace Zenrovio.Hia.Audiology.Instrument.RhinoPlus
{
    /// <summary>
    /// No file holds the RhinoPlus family's own tapers: its values are the QueenPlus entry-level ones.
    /// </summary>
    public class RhinoPlusEntryLevelTaperLookup : QueenPlusEntryLevelTaperLookup
    {
    }
}
