/*
 * Swaps in D200EconomyTaperLookup as the Destiny 200 builder's taper lookup, and leaves every
 * other part of the build to the base class.
 */
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;

namespace Zenrovio.Hia.Audiology.Instrument.Destiny200
{
    /// <summary>
    ///     Overrides the base Destiny 200 Core instrument
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class D200EconomyInstrumentBuilder : Destiny200InstrumentBuilder
    {
        public override HIATaperLookup GetTaperLookup()
        {
            return new D200EconomyTaperLookup();
        }
    }
}
