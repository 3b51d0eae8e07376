/*
 * Builds low-end instruments exactly as the RobinPlus low-end builder does, except that it
 * supplies the ToucanPlus low-end taper lookup.
 */
using System.Reflection;
using Zenrovio.Hia.Audiology.Instrument.RobinPlus;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;

namespace Zenrovio.Hia.Audiology.Instrument.ToucanPlus
{
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class ToucanPlusLowEndInstrumentBuilder : RobinPlusLowEndInstrumentBuilder
    {
        public override HIATaperLookup GetTaperLookup()
        {
            // Each call returns a new lookup instance rather than a shared one.
            return new ToucanPlusLowEndTaperLookup();
        }
    }
}
