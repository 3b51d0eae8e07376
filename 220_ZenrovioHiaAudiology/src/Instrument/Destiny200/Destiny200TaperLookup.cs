using Zenrovio.Hia.Audiology.InstrumentBase.Roxo;

namespace Zenrovio.Hia.Audiology.Instrument.Destiny200
{
    /// <summary>
    /// No file holds the Destiny 200 family's own tapers: its values are the Roxo1 ones.
    /// </summary>
    public class Destiny200TaperLookup : Roxo1TaperLookup
    {
    }
}
