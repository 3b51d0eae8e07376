using System.Reflection;
using Zenrovio.Hia.Audiology.Instrument.Python;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;

namespace Zenrovio.Hia.Audiology.Instrument.QueenPlus
{
    /// <summary>
    /// No file holds the QueenPlus family's own settings: it takes those of the Python entry-level builder,
    /// which the first Plus family of a line derives from (as QuokkaPlus does).
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class QueenPlusEntryLevelInstrumentBuilder : PythonEntryLevelInstrumentBuilder
    {
        /// <summary>
        /// Returns a new QueenPlus entry-level lookup on each call.
        /// </summary>
        public override HIATaperLookup GetTaperLookup()
        {
            return new QueenPlusEntryLevelTaperLookup();
        }
    }
}
