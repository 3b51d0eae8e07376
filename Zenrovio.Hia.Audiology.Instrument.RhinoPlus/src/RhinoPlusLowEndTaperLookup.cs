using Zenrovio.Hia.Audiology.Instrument.Python;

namespace Zenrovio.Hia.Audiology.Instrument.RhinoPlus
{
    /// <summary>
    /// The RhinoPlus family's tapers are the Python low-end ones.
    /// </summary>
    public class RhinoPlusLowEndTaperLookup : PythonLowEndTaperLookup
    {
    }
}
