using Zenrovio.Hia.Audiology.Instrument.Queen;

namespace Zenrovio.Hia.Audiology.Instrument.Rhino
{
    /// <summary>
    /// No file holds the Rhino family's own tapers: its values are the Queen entry-level ones.
    /// </summary>
    public class RhinoEntryLevelTaperLookup : QueenEntryLevelTaperLookup
    {
    }
}
