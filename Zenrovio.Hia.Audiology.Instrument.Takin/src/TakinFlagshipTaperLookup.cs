/*
 * Declares no members, so it inherits all behavior from the Rhino flagship lookup.
 */
using Zenrovio.Hia.Audiology.Instrument.Rhino;

namespace Zenrovio.Hia.Audiology.Instrument.Takin
{
    public class TakinFlagshipTaperLookup : RhinoFlagshipTaperLookup
    {
    }
}
