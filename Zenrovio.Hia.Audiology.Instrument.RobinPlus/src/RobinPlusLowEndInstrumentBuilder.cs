using System.Reflection;
using Zenrovio.Hia.Audiology.Instrument.QuailPlus;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;

namespace Zenrovio.Hia.Audiology.Instrument.RobinPlus
{
    /// <summary>
    /// The RobinPlus family takes the settings of the QuailPlus low-end builder,
    /// the family whose features the product definition lists beneath RobinPlus's.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class RobinPlusLowEndInstrumentBuilder : QuailPlusLowEndInstrumentBuilder
    {
        /// <summary>
        /// Returns a new RobinPlus low-end lookup on each call.
        /// </summary>
        public override HIATaperLookup GetTaperLookup()
        {
            return new RobinPlusLowEndTaperLookup();
        }
    }
}
