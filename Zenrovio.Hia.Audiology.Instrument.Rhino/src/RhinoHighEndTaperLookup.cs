using Zenrovio.Hia.Audiology.Instrument.Queen;

namespace Zenrovio.Hia.Audiology.Instrument.Rhino
{
    /// <summary>
    /// The Rhino family's tapers are the Queen high-end ones.
    /// </summary>
    public class RhinoHighEndTaperLookup : QueenHighEndTaperLookup
    {
    }
}
