using System.Reflection;
using Zenrovio.Hia.Audiology.Instrument.Quail;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;

namespace Zenrovio.Hia.Audiology.Instrument.Robin
{
    /// <summary>
    /// The Robin family takes the settings of the Quail entry-level builder,
    /// the family whose features the product definition lists beneath Robin's.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class RobinEntryLevelInstrumentBuilder : QuailEntryLevelInstrumentBuilder
    {
        /// <summary>
        /// Returns a new Robin entry-level lookup on each call.
        /// </summary>
        public override HIATaperLookup GetTaperLookup()
        {
            return new RobinEntryLevelTaperLookup();
        }
    }
}
