using System.Reflection;
using Zenrovio.Hia.Audiology.Instrument.RobinPlus;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;

namespace Zenrovio.Hia.Audiology.Instrument.ShrimpPlus
{
    /// <summary>
    /// The ShrimpPlus family takes the settings of the RobinPlus flagship builder,
    /// the family whose features the product definition lists beneath ShrimpPlus's.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class ShrimpPlusFlagshipInstrumentBuilder : RobinPlusFlagshipInstrumentBuilder
    {
        /// <summary>
        /// Returns a new ShrimpPlus flagship lookup on each call.
        /// </summary>
        public override HIATaperLookup GetTaperLookup()
        {
            return new ShrimpPlusFlagshipTaperLookup();
        }
    }
}
