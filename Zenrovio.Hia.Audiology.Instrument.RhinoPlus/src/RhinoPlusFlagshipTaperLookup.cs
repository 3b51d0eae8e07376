using Zenrovio.Hia.Audiology.Instrument.Python;

namespace Zenrovio.Hia.Audiology.Instrument.RhinoPlus
{
    /// <summary>
    /// The RhinoPlus family's tapers are the Python flagship ones.
    /// </summary>
    public class RhinoPlusFlagshipTaperLookup : PythonFlagshipTaperLookup
    {
    }
}
