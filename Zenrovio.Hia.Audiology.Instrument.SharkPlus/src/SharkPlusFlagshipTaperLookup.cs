using Zenrovio.Hia.Audiology.Instrument.RhinoPlus;

namespace Zenrovio.Hia.Audiology.Instrument.SharkPlus
{
    /// <summary>
    /// The SharkPlus family's tapers are the RhinoPlus flagship ones.
    /// </summary>
    public class SharkPlusFlagshipTaperLookup : RhinoPlusFlagshipTaperLookup
    {
    }
}
