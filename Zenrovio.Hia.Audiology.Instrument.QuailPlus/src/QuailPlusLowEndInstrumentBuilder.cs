using System.Reflection;
using Zenrovio.Hia.Audiology.Instrument.Python;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;

namespace Zenrovio.Hia.Audiology.Instrument.QuailPlus
{
    /// <summary>
    /// The QuailPlus family takes the settings of the Python low-end builder,
    /// which the first Plus family of a line derives from (as QuokkaPlus does).
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class QuailPlusLowEndInstrumentBuilder : PythonLowEndInstrumentBuilder
    {
        /// <summary>
        /// Returns a new QuailPlus low-end lookup on each call.
        /// </summary>
        public override HIATaperLookup GetTaperLookup()
        {
            return new QuailPlusLowEndTaperLookup();
        }
    }
}
