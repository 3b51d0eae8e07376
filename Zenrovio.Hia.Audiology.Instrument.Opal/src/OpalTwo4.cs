/*
 * Creates an Opal 4 builder whose only change is returning an OpalTwo4TaperLookup, an empty
 * subclass that inherits every taper from Opal4TaperLookup.
 */
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;

namespace Zenrovio.Hia.Audiology.Instrument.Opal
{    
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class OpalTwo4InstrumentBuilder : Opal4InstrumentBuilder
    {
        public override HIATaperLookup GetTaperLookup()
        {
            return new OpalTwo4TaperLookup();
        }
    }

    public class OpalTwo4TaperLookup : Opal4TaperLookup
    {
    }
}
