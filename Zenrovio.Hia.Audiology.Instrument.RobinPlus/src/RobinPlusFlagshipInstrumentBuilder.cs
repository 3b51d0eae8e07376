using System.Reflection;
using Zenrovio.Hia.Audiology.Instrument.QuailPlus;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;

namespace Zenrovio.Hia.Audiology.Instrument.RobinPlus
{
    /// <summary>
    /// The RobinPlus family takes the settings of the QuailPlus flagship builder,
    /// the family whose features the product definition lists beneath RobinPlus's.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class RobinPlusFlagshipInstrumentBuilder : QuailPlusFlagshipInstrumentBuilder
    {
        /// <summary>
        /// Returns a new RobinPlus flagship lookup on each call.
        /// </summary>
        public override HIATaperLookup GetTaperLookup()
        {
            return new RobinPlusFlagshipTaperLookup();
        }
    }
}
