using System.Reflection;
using Zenrovio.Hia.Audiology.Instrument.QueenPlus;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;

namespace Zenrovio.Hia.Audiology.Instrument.RhinoPlus
{
    /// <summary>
    /// No file holds the RhinoPlus family's own settings: it takes those of the QueenPlus flagship builder,
    /// the family whose features the product definition lists beneath RhinoPlus's.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class RhinoPlusFlagshipInstrumentBuilder : QueenPlusFlagshipInstrumentBuilder
    {
        /// <summary>
        /// Returns a new RhinoPlus flagship lookup on each call.
        /// </summary>
        public override HIATaperLookup GetTaperLookup()
        {
            return new RhinoPlusFlagshipTaperLookup();
        }
    }
}
