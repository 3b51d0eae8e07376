using Zenrovio.Hia.Audiology.Instrument.Python;

namespace Zenrovio.Hia.Audiology.Instrument.RhinoPlus
{
    /// <summary>
    /// No file holds the RhinoPlus family's own tapers: its values are the Python low-end ones.
    /// </summary>
    public class RhinoPlusLowEndTaperLookup : PythonLowEndTaperLookup
    {
    }
}
