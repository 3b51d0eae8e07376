using System.Reflection;
using Zenrovio.Hia.Audiology.Instrument.Python;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;

namespace Zenrovio.Hia.Audiology.Instrument.QuailPlus
{
    /// <summary>
    /// The QuailPlus family takes the settings of the Python high-end builder,
    /// which the first Plus family of a line derives from (as QuokkaPlus does).
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class QuailPlusHighEndInstrumentBuilder : PythonHighEndInstrumentBuilder
    {
        /// <summary>
        /// Returns a new QuailPlus high-end lookup on each call.
        /// </summary>
        public override HIATaperLookup GetTaperLookup()
        {
            return new QuailPlusHighEndTaperLookup();
        }
    }
}
