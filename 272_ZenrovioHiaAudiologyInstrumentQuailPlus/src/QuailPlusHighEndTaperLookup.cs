using Zenrovio.Hia.Audiology.Instrument.Python;

namespace Zenrovio.Hia.Audiology.Instrument.QuailPlus
{
    /// <summary>
    /// No file holds the QuailPlus family's own tapers: its values are the Python high-end ones.
    /// </summary>
    public class QuailPlusHighEndTaperLookup : PythonHighEndTaperLookup
    {
    }
}
