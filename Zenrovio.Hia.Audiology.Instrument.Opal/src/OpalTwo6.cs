/*
 * Adapts the Opal 6 builder for Opal Two 6. The AAD-available adjustment is decided by the
 * definition's Directional circuit feature, and the directional adjustment is always created. The
 * builder returns its own taper lookup, an empty subclass of Opal6TaperLookup.
 */
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument.Opal.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;

namespace Zenrovio.Hia.Audiology.Instrument.Opal
{
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class OpalTwo6InstrumentBuilder : Opal6InstrumentBuilder
    {
        /// <summary>
        /// The cast means the instrument passed in must be an HIAInstrument; any other
        /// IAudiologyInstrument raises an InvalidCastException.
        /// </summary>
        protected override HIAAADAvailable CreateHIAAADAvailableAdjustment(IAudiologyInstrument ai)
        {
            // We dropped the OpalTwo restriction.  Let's go a different route.
            if (((HIAInstrument)ai).Definition.SupportsCircuitFeature(CircuitFeatures.Directional))
            {                
                return new HIAAADAvailable();               
            }
            return null;
        }

        /// <summary>
        /// Ignores the definition and always creates a directionality adjustment, whether or not
        /// the Directional feature is present.
        /// </summary>
        protected override HIAMemoryAdjustmentBase CreateDirectionalAdjustment(AudiologyInstrumentDefinition definition)
        {
            // We dropped the OpalTwo restriction.  Let's go a different route.
            return new HIADirectionalityAdjustment();
         }

        public override HIATaperLookup GetTaperLookup()
        {
            return new OpalTwo6TaperLookup();
        }
    }

    public class OpalTwo6TaperLookup : Opal6TaperLookup
    {
    }
}
