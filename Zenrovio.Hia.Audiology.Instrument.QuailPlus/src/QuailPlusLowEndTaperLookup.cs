using Zenrovio.Hia.Audiology.Instrument.Python;

namespace Zenrovio.Hia.Audiology.Instrument.QuailPlus
{
    /// <summary>
    /// The QuailPlus family's tapers are the Python low-end ones.
    /// </summary>
    public class QuailPlusLowEndTaperLookup : PythonLowEndTaperLookup
    {
    }
}
