/*
 * Takes the TurtlePlus flagship builder whole and changes only GetTaperLookup, which now returns a
 * new UrialFlagshipTaperLookup on every call.
 */
using System.Reflection;
using Zenrovio.Hia.Audiology.Instrument.TurtlePlus;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;

namespace Zenrovio.Hia.Audiology.Instrument.Urial
{
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class UrialFlagshipInstrumentBuilder : TurtlePlusFlagshipInstrumentBuilder
    {
        public override HIATaperLookup GetTaperLookup()
        {
            return new UrialFlagshipTaperLookup();
        }

    }


}
