using System.Reflection;

namespace Zenrovio.Hia.Audiology.Instrument.Topaz
{
    /// <summary>
    /// Builder of the Topaz Three 16 family, on the Topaz16NX builder as Topaz Three 8 is on Topaz 8 NX.
    /// It takes the Topaz16NX builder's settings.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class TopazThree16InstrumentBuilder : Topaz16NXInstrumentBuilder
    {
    }
}
