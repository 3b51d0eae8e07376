/*
 * Extends the base adjustment set of a built instrument with ear-to-ear on/off adjustments, but
 * only when its definition supports wireless configuration. The fill method calls the base first
 * and then adds each adjustment that the three virtual factories create, so a subclass can swap
 * what one factory returns without changing the rules for when it is added.
 */
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument.Opal.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;

namespace Zenrovio.Hia.Audiology.Instrument.IndriInchworm
{
    /// <summary>
    /// The ear-to-ear factories that the Leech high-end builder overrides. As on the
    /// Opal 16 and Koala builders, a wireless instrument gets the E2E machine-noise and wind-noise adjustments,
    /// and the E2E dynamic-directionality one when the circuit is directional.
    /// </summary>
    public partial class IndriInchwormHighEndInstrumentBuilder
    {
        protected override void FillInstrumentSpecificInstrumentsWithAdjustmentsObjects(AudiologyInstrumentConfig audiologyInstrumentConfig, HIAInstrument audInst)
        {
            // The base set is added first, so the ear-to-ear adjustments come after it.
            base.FillInstrumentSpecificInstrumentsWithAdjustmentsObjects(audiologyInstrumentConfig, audInst);
            // Without wireless configuration the method returns here and none of the three
            // adjustments is added.
            if (!audInst.Definition.SupportsAudiologyFeature(AudiologyFeature.WirelessConfiguration))
            {
                return;
            }

            if (audInst.Definition.SupportsCircuitFeature(CircuitFeatures.Directional))
            {
                // When it is present, dynamic directionality is added before machine noise and
                // wind noise.
                AddInstrumentAdjustmentToInstrument(CreateOpalE2EDynamicDirectionalityEnabledAdjustment(audInst), audInst);
            }
            AddInstrumentAdjustmentToInstrument(CreateE2EMachineNoiseEnabledAdjustment(audInst), audInst);
            AddInstrumentAdjustmentToInstrument(CreateE2EWindNoiseManagementEnabledAdjustment(audInst), audInst);
        }

        protected virtual OpalE2EMachineNoiseEnabledAdjustment CreateE2EMachineNoiseEnabledAdjustment(IAudiologyInstrument ai)
        {
            return new OpalE2EMachineNoiseEnabledAdjustment();
        }

        protected virtual OpalE2EWindNoiseManagementEnabledAdjustment CreateE2EWindNoiseManagementEnabledAdjustment(IAudiologyInstrument ai)
        {
            return new OpalE2EWindNoiseManagementEnabledAdjustment();
        }

        protected virtual OpalE2EDynamicDirectionalityEnabledAdjustment CreateOpalE2EDynamicDirectionalityEnabledAdjustment(IAudiologyInstrument ai)
        {
            // The cast throws InvalidCastException for an instrument that is not an HIAInstrument;
            // the fill method always passes its HIAInstrument.
            return new OpalE2EDynamicDirectionalityEnabledAdjustment((HIAInstrument)ai);
        }
    }
}
