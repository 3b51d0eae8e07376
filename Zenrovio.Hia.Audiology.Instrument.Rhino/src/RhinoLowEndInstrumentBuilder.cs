using System.Reflection;
using Zenrovio.Hia.Audiology.Instrument.Queen;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;

namespace Zenrovio.Hia.Audiology.Instrument.Rhino
{
    /// <summary>
    /// The Rhino family takes the settings of the Queen low-end builder,
    /// the family whose features the product definition lists beneath Rhino's.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class RhinoLowEndInstrumentBuilder : QueenLowEndInstrumentBuilder
    {
        /// <summary>
        /// Returns a new Rhino low-end lookup on each call.
        /// </summary>
        public override HIATaperLookup GetTaperLookup()
        {
            return new RhinoLowEndTaperLookup();
        }
    }
}
