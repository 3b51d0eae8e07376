/*
 * Gives Opal 16 its own taper lookup type, inheriting all Topaz16NX behaviour.
 */
using Zenrovio.Hia.Audiology.Instrument.Topaz;

namespace Zenrovio.Hia.Audiology.Instrument.Opal
{
    public class Opal16TaperLookup : Topaz16NXTaperLookup
    {
    }
}
