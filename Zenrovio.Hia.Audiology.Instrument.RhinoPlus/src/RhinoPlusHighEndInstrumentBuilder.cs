using System.Reflection;
using Zenrovio.Hia.Audiology.Instrument.Python;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;

namespace Zenrovio.Hia.Audiology.Instrument.RhinoPlus
{
    /// <summary>
    /// The RhinoPlus family, the first Plus family of the Queen line, takes the settings of the Python high-end
    /// builder, its line's base (as QuokkaPlus does).
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class RhinoPlusHighEndInstrumentBuilder : PythonHighEndInstrumentBuilder
    {
        /// <summary>
        /// Returns a new RhinoPlus high-end lookup on each call.
        /// </summary>
        public override HIATaperLookup GetTaperLookup()
        {
            return new RhinoPlusHighEndTaperLookup();
        }
    }
}
