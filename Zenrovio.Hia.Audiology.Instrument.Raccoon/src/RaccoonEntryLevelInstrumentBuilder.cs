using System.Reflection;
using Zenrovio.Hia.Audiology.Instrument.Quokka;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;

namespace Zenrovio.Hia.Audiology.Instrument.Raccoon
{
    /// <summary>
    /// The Raccoon family takes the settings of the Quokka entry-level builder,
    /// the family whose features the product definition lists beneath Raccoon's.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class RaccoonEntryLevelInstrumentBuilder : QuokkaEntryLevelInstrumentBuilder
    {
        /// <summary>
        /// Returns a new Raccoon entry-level lookup on each call.
        /// </summary>
        public override HIATaperLookup GetTaperLookup()
        {
            return new RaccoonEntryLevelTaperLookup();
        }
    }
}
