using Zenrovio.Hia.Audiology.Instrument.Queen;

namespace Zenrovio.Hia.Audiology.Instrument.Rhino
{
    /// <summary>
    /// The Rhino family's tapers are the Queen mid-level ones.
    /// </summary>
    public class RhinoMidLevelTaperLookup : QueenMidLevelTaperLookup
    {
    }
}
