using System.Reflection;
using Zenrovio.Hia.Audiology.Instrument.RhinoPlus;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;

namespace Zenrovio.Hia.Audiology.Instrument.Unicorn
{
    /// <summary>
    /// The Unicorn family takes the settings of the RhinoPlus low-end builder,
    /// the nearest family beneath Unicorn's in the product definition with a low-end builder (SharkPlus and
    /// TigerPlus have flagship ones only).
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class UnicornLowEndInstrumentBuilder : RhinoPlusLowEndInstrumentBuilder
    {
        /// <summary>
        /// Returns a new Unicorn low-end lookup on each call.
        /// </summary>
        public override HIATaperLookup GetTaperLookup()
        {
            return new UnicornLowEndTaperLookup();
        }
    }
}
