using System.Reflection;

namespace Zenrovio.Hia.Audiology.Instrument.Topaz
{
    /// <summary>
    /// Builder of the Topaz Three 4 family, on the Topaz4 builder as Topaz Three 8 is on Topaz 8 NX.
    /// It takes the Topaz4 builder's settings.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class TopazThree4InstrumentBuilder : Topaz4InstrumentBuilder
    {
    }
}
