using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100;

namespace Zenrovio.Hia.Audiology.Instrument.Topaz
{
    /// <summary>
    /// Taper lookup of the Topaz 16 NX family. No file holds this family's own tapers; it takes
    /// the Tatra and HIA base's.
    /// </summary>
    public class Topaz16NXTaperLookup : TatraTaperLookup
    {
    }
}
