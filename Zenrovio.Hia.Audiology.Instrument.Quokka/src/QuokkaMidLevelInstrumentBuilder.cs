using System.Reflection;
using Zenrovio.Hia.Audiology.Instrument.Pig;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;

namespace Zenrovio.Hia.Audiology.Instrument.Quokka
{
    /// <summary>
    /// The Quokka family takes the settings of the Pig mid-level builder,
    /// the family whose features the product definition lists beneath Quokka's.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class QuokkaMidLevelInstrumentBuilder : PigMidLevelInstrumentBuilder
    {
        /// <summary>
        /// Returns a new Quokka mid-level lookup on each call.
        /// </summary>
        public override HIATaperLookup GetTaperLookup()
        {
            return new QuokkaMidLevelTaperLookup();
        }
    }
}
