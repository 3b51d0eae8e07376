using Zenrovio.Hia.Audiology.Instrument.Python;

namespace Zenrovio.Hia.Audiology.Instrument.RhinoPlus
{
    /// <summary>
    /// The RhinoPlus family's tapers are the Python high-end ones.
    /// </summary>
    public class RhinoPlusHighEndTaperLookup : PythonHighEndTaperLookup
    {
    }
}
