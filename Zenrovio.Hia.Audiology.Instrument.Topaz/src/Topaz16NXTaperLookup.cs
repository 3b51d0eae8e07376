using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100;

namespace Zenrovio.Hia.Audiology.Instrument.Topaz
{
    /// <summary>
    /// Taper lookup of the Topaz 16 NX family. It takes the Tatra and HIA base's
    /// tapers.
    /// </summary>
    public class Topaz16NXTaperLookup : TatraTaperLookup
    {
    }
}
