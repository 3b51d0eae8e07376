using System.Reflection;
using Zenrovio.Hia.Audiology.Instrument.QuailPlus;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;

namespace Zenrovio.Hia.Audiology.Instrument.RobinPlus
{
    /// <summary>
    /// The RobinPlus family takes the settings of the QuailPlus entry-level builder,
    /// the family whose features the product definition lists beneath RobinPlus's.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class RobinPlusEntryLevelInstrumentBuilder : QuailPlusEntryLevelInstrumentBuilder
    {
        /// <summary>
        /// Returns a new RobinPlus entry-level lookup on each call.
        /// </summary>
        public override HIATaperLookup GetTaperLookup()
        {
            return new RobinPlusEntryLevelTaperLookup();
        }
    }
}
