using Zenrovio.Hia.Audiology.Instrument.Python;

namespace Zenrovio.Hia.Audiology.Instrument.QuailPlus
{
    /// <summary>
    /// No file holds the QuailPlus family's own tapers: its values are the Python entry-level ones.
    /// </summary>
    public class QuailPlusEntryLevelTaperLookup : PythonEntryLevelTaperLookup
    {
    }
}
