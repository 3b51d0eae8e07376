using System.Reflection;

namespace Zenrovio.Hia.Audiology.Instrument.Topaz
{
    /// <summary>
    /// Builder of the Topaz Three 4 family, on the Topaz4 builder as Topaz Three 8 is on Topaz 8 NX.
    /// No file holds this family's own settings; it takes the Topaz4 builder's.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class TopazThree4InstrumentBuilder : Topaz4InstrumentBuilder
    {
    }
}
