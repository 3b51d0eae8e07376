using Zenrovio.Hia.Audiology.InstrumentBase.Roxo;

namespace Zenrovio.Hia.Audiology.Instrument.Destiny200
{
    /// <summary>
    /// The Destiny 200 family's tapers are the Roxo1 ones.
    /// </summary>
    public class Destiny200TaperLookup : Roxo1TaperLookup
    {
    }
}
