using System.Reflection;
using Zenrovio.Hia.Audiology.Instrument.Python;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;

namespace Zenrovio.Hia.Audiology.Instrument.QuailPlus
{
    /// <summary>
    /// No file holds the QuailPlus family's own settings: it takes those of the Python mid-level builder,
    /// which the first Plus family of a line derives from (as QuokkaPlus does).
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class QuailPlusMidLevelInstrumentBuilder : PythonMidLevelInstrumentBuilder
    {
        /// <summary>
        /// Returns a new QuailPlus mid-level lookup on each call.
        /// </summary>
        public override HIATaperLookup GetTaperLookup()
        {
            return new QuailPlusMidLevelTaperLookup();
        }
    }
}
