using Zenrovio.Hia.Audiology.Instrument.Python;

namespace Zenrovio.Hia.Audiology.Instrument.QueenPlus
{
    /// <summary>
    /// No file holds the QueenPlus family's own tapers: its values are the Python mid-level ones.
    /// </summary>
    public class QueenPlusMidLevelTaperLookup : PythonMidLevelTaperLookup
    {
    }
}
