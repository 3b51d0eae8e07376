using System.Reflection;

namespace Zenrovio.Hia.Audiology.Instrument.Topaz
{
    /// <summary>
    /// Builder of the Topaz Three 6 family, on the Topaz6 builder as Topaz Three 8 is on Topaz 8 NX.
    /// It takes the Topaz6 builder's settings.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class TopazThree6InstrumentBuilder : Topaz6InstrumentBuilder
    {
    }
}
