using Zenrovio.Hia.Audiology.Instrument.Python;

namespace Zenrovio.Hia.Audiology.Instrument.QuailPlus
{
    /// <summary>
    /// The QuailPlus family's tapers are the Python mid-level ones.
    /// </summary>
    public class QuailPlusMidLevelTaperLookup : PythonMidLevelTaperLookup
    {
    }
}
