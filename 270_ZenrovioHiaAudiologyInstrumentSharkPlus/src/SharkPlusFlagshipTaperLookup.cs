using Zenrovio.Hia.Audiology.Instrument.RhinoPlus;

namespace Zenrovio.Hia.Audiology.Instrument.SharkPlus
{
    /// <summary>
    /// No file holds the SharkPlus family's own tapers: its values are the RhinoPlus flagship ones.
    /// </summary>
    public class SharkPlusFlagshipTaperLookup : RhinoPlusFlagshipTaperLookup
    {
    }
}
