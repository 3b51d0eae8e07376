using Zenrovio.Hia.Audiology.Instrument.Queen;

namespace Zenrovio.Hia.Audiology.Instrument.Rhino
{
    /// <summary>
    /// The Rhino family's tapers are the Queen flagship ones.
    /// </summary>
    public class RhinoFlagshipTaperLookup : QueenFlagshipTaperLookup
    {
    }
}
