using System.Reflection;
using Zenrovio.Hia.Audiology.Instrument.Pig;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;

namespace Zenrovio.Hia.Audiology.Instrument.Quokka
{
    /// <summary>
    /// The Quokka family takes the settings of the Pig high-end builder,
    /// the family whose features the product definition lists beneath Quokka's.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class QuokkaHighEndInstrumentBuilder : PigHighEndInstrumentBuilder
    {
        /// <summary>
        /// Returns a new Quokka high-end lookup on each call.
        /// </summary>
        public override HIATaperLookup GetTaperLookup()
        {
            return new QuokkaHighEndTaperLookup();
        }
    }
}
