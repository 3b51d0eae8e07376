using System.Reflection;
using Zenrovio.Hia.Audiology.Instrument.RaccoonPlus;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;

namespace Zenrovio.Hia.Audiology.Instrument.SquirrelPlus
{
    /// <summary>
    /// The SquirrelPlus family takes the settings of the RaccoonPlus flagship builder,
    /// the family whose features the product definition lists beneath SquirrelPlus's.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class SquirrelPlusFlagshipInstrumentBuilder : RaccoonPlusFlagshipInstrumentBuilder
    {
        /// <summary>
        /// Returns a new SquirrelPlus flagship lookup on each call.
        /// </summary>
        public override HIATaperLookup GetTaperLookup()
        {
            return new SquirrelPlusFlagshipTaperLookup();
        }
    }
}
