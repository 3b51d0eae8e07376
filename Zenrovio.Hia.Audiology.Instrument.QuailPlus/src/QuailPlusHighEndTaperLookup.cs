using Zenrovio.Hia.Audiology.Instrument.Python;

namespace Zenrovio.Hia.Audiology.Instrument.QuailPlus
{
    /// <summary>
    /// The QuailPlus family's tapers are the Python high-end ones.
    /// </summary>
    public class QuailPlusHighEndTaperLookup : PythonHighEndTaperLookup
    {
    }
}
