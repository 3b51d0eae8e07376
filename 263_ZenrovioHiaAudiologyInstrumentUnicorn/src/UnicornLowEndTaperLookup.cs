using Zenrovio.Hia.Audiology.Instrument.RhinoPlus;

namespace Zenrovio.Hia.Audiology.Instrument.Unicorn
{
    /// <summary>
    /// No file holds the Unicorn family's own tapers: its values are the RhinoPlus low-end ones.
    /// </summary>
    public class UnicornLowEndTaperLookup : RhinoPlusLowEndTaperLookup
    {
    }
}
