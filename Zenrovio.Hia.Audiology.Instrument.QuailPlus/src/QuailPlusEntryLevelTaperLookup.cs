using Zenrovio.Hia.Audiology.Instrument.Python;

namespace Zenrovio.Hia.Audiology.Instrument.QuailPlus
{
    /// <summary>
    /// The QuailPlus family's tapers are the Python entry-level ones.
    /// </summary>
    public class QuailPlusEntryLevelTaperLookup : PythonEntryLevelTaperLookup
    {
    }
}
