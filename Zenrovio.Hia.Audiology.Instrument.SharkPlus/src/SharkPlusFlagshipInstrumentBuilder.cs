using System.Reflection;
using Zenrovio.Hia.Audiology.Instrument.RhinoPlus;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;

namespace Zenrovio.Hia.Audiology.Instrument.SharkPlus
{
    /// <summary>
    /// The SharkPlus family takes the settings of the RhinoPlus flagship builder,
    /// the family whose features the product definition lists beneath SharkPlus's.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class SharkPlusFlagshipInstrumentBuilder : RhinoPlusFlagshipInstrumentBuilder
    {
        /// <summary>
        /// Returns a new SharkPlus flagship lookup on each call.
        /// </summary>
        public override HIATaperLookup GetTaperLookup()
        {
            return new SharkPlusFlagshipTaperLookup();
        }
    }
}
