using System.Reflection;
using Zenrovio.Hia.Audiology.Instrument.Queen;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;

namespace Zenrovio.Hia.Audiology.Instrument.Rhino
{
    /// <summary>
    /// The Rhino family takes the settings of the Queen high-end builder,
    /// the family whose features the product definition lists beneath Rhino's.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class RhinoHighEndInstrumentBuilder : QueenHighEndInstrumentBuilder
    {
        /// <summary>
        /// Returns a new Rhino high-end lookup on each call.
        /// </summary>
        public override HIATaperLookup GetTaperLookup()
        {
            return new RhinoHighEndTaperLookup();
        }
    }
}
