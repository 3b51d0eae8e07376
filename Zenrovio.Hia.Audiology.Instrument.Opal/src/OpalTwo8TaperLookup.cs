/*
 * A taper lookup for OpalTwo8 that adds nothing to Opal8TaperLookup, giving the builder a distinct
 * type with inherited taper data.
 */
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using InspireStringEnums;

namespace Zenrovio.Hia.Audiology.Instrument.Opal
{
    public class OpalTwo8TaperLookup : Opal8TaperLookup
    {
        public OpalTwo8TaperLookup()
            : base()
        {
        }
    }
}
