using Zenrovio.Hia.Audiology.Instrument.Python;

namespace Zenrovio.Hia.Audiology.Instrument.QueenPlus
{
    /// <summary>
    /// No file holds the QueenPlus family's own tapers: its values are the Python high-end ones.
    /// </summary>
    public class QueenPlusHighEndTaperLookup : PythonHighEndTaperLookup
    {
    }
}
