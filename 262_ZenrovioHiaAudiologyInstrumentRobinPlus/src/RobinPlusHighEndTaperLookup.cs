using Zenrovio.Hia.Audiology.Instrument.QuailPlus;

namespace Zenrovio.Hia.Audiology.Instrument.RobinPlus
{
    /// <summary>
    /// No file holds the RobinPlus family's own tapers: its values are the QuailPlus high-end ones.
    /// </summary>
    public class RobinPlusHighEndTaperLookup : QuailPlusHighEndTaperLookup
    {
    }
}
