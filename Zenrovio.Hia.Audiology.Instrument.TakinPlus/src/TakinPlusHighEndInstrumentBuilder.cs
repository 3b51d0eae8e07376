namespace Zenrovio.Hia.Audiology.Instrument.TakinPlus
{
    using System.Reflection;

    using Zenrovio.Hia.Audiology.Instrument.RhinoPlus;
    using Zenrovio.Hia.Audiology.InstrumentBase.Hia;

    /// <summary>
    /// Every setting comes from the RhinoPlus high-end builder. Only the taper lookup is replaced,
    /// so this tier is recognised under its own model name.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class TakinPlusHighEndInstrumentBuilder : RhinoPlusHighEndInstrumentBuilder
    {
        /// <summary>
        /// Gets Taper lookup which obtains the HIA model in its internal structure
        /// </summary>
        /// <returns>Takin plus high end taper lookup instance</returns>
        public override HIATaperLookup GetTaperLookup()
        {
            // Each call creates a new lookup. It adds nothing to its RhinoPlus parent, so fitting
            // behaviour stays the same.
            return new TakinPlusHighEndTaperLookup();
        }
    }
}
