using System.Reflection;

namespace Zenrovio.Hia.Audiology.Instrument.Topaz
{
    /// <summary>
    /// Builder of the Topaz Three 6 family, on the Topaz6 builder as Topaz Three 8 is on Topaz 8 NX.
    /// No file holds this family's own settings; it takes the Topaz6 builder's.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class TopazThree6InstrumentBuilder : Topaz6InstrumentBuilder
    {
    }
}
