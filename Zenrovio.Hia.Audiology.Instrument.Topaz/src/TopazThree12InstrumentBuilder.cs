using System.Reflection;

namespace Zenrovio.Hia.Audiology.Instrument.Topaz
{
    /// <summary>
    /// Builder of the Topaz Three 12 family, on the Topaz12 builder as Topaz Three 8 is on Topaz 8 NX.
    /// It takes the Topaz12 builder's settings.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class TopazThree12InstrumentBuilder : Topaz12InstrumentBuilder
    {
    }
}
