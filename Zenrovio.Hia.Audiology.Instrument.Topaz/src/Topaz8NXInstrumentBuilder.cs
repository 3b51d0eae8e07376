using System.Reflection;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100;

namespace Zenrovio.Hia.Audiology.Instrument.Topaz
{
    /// <summary>
    /// Builder of the Topaz 8 NX family on the Tatra base. It takes the Tatra and HIA base's
    /// settings.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class Topaz8NXInstrumentBuilder : TatraInstrumentBuilder
    {
    }
}
