using System.Reflection;
using Zenrovio.Hia.Audiology.Instrument.Quail;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;

namespace Zenrovio.Hia.Audiology.Instrument.Rabbit
{
    /// <summary>
    /// The Rabbit family takes the settings of the Quail low-end builder,
    /// the family whose features the product definition lists beneath Rabbit's.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class RabbitLowEndInstrumentBuilder : QuailLowEndInstrumentBuilder
    {
        /// <summary>
        /// Returns a new Rabbit low-end lookup on each call.
        /// </summary>
        public override HIATaperLookup GetTaperLookup()
        {
            return new RabbitLowEndTaperLookup();
        }
    }
}
