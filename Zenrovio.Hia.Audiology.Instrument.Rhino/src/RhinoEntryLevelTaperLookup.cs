using Zenrovio.Hia.Audiology.Instrument.Queen;

namespace Zenrovio.Hia.Audiology.Instrument.Rhino
{
    /// <summary>
    /// The Rhino family's tapers are the Queen entry-level ones.
    /// </summary>
    public class RhinoEntryLevelTaperLookup : QueenEntryLevelTaperLookup
    {
    }
}
