using Zenrovio.Hia.Audiology.Instrument.RhinoPlus;

namespace Zenrovio.Hia.Audiology.Instrument.Unicorn
{
    /// <summary>
    /// The Unicorn family's tapers are the RhinoPlus low-end ones.
    /// </summary>
    public class UnicornLowEndTaperLookup : RhinoPlusLowEndTaperLookup
    {
    }
}
