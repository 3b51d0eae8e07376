using System.Reflection;

namespace Zenrovio.Hia.Audiology.Instrument.Topaz
{
    /// <summary>
    /// Builder of the Topaz Three 16 family, on the Topaz16NX builder as Topaz Three 8 is on Topaz 8 NX.
    /// No file holds this family's own settings; it takes the Topaz16NX builder's.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class TopazThree16InstrumentBuilder : Topaz16NXInstrumentBuilder
    {
    }
}
