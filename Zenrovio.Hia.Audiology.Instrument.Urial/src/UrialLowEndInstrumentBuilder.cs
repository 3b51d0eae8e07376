/*
 * Builds Urial low-end instruments from the RaccoonPlus low-end builder, adding Urial low-end
 * tapers and, for one catalog only, three E2E adjustments. After the parent fills in its
 * adjustments, an instrument whose definition catalog is SolanaOpn2302IX also gets machine-noise,
 * wind-noise and dynamic-directionality enabled adjustments from three virtual factory methods.
 */
using System.Reflection;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument.RaccoonPlus;
using Zenrovio.Hia.Audiology.Instrument.Opal.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;

namespace Zenrovio.Hia.Audiology.Instrument.Urial
{
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class UrialLowEndInstrumentBuilder : RaccoonPlusLowEndInstrumentBuilder
    {
        public override HIATaperLookup GetTaperLookup()
        {
            return new UrialLowEndTaperLookup();
        }

        protected override void FillInstrumentSpecificInstrumentsWithAdjustmentsObjects(AudiologyInstrumentConfig audiologyInstrumentConfig, HIAInstrument audInst)
        {
            // The base call runs first, so the E2E adjustments are added after all of the parent's
            // adjustments.
            base.FillInstrumentSpecificInstrumentsWithAdjustmentsObjects(audiologyInstrumentConfig, audInst);

            // E2E adjustments
            if (audInst.Definition.Catalog == Catalog.SolanaOpn2302IX)
            {
                HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(
                    CreateE2EMachineNoiseEnabledAdjustment(audInst), audInst);
                HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(
                    CreateE2EWindNoiseManagementEnabledAdjustment(audInst), audInst);
                HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(
                    CreateE2EDynamicDirectionalityEnabledAdjustment(audInst), audInst);
            }

        }

        /// <summary>
        /// This is a virtual factory, so a subclass can supply another adjustment. The instrument
        /// argument is not used in building this one.
        /// </summary>
        protected virtual OpalE2EMachineNoiseEnabledAdjustment CreateE2EMachineNoiseEnabledAdjustment(IAudiologyInstrument ai) => new OpalE2EMachineNoiseEnabledAdjustment();

        protected virtual OpalE2EWindNoiseManagementEnabledAdjustment CreateE2EWindNoiseManagementEnabledAdjustment(IAudiologyInstrument ai) => new OpalE2EWindNoiseManagementEnabledAdjustment();

        /// <summary>
        /// Unlike the other two factories, this one passes the instrument into the adjustment's
        /// constructor.
        /// </summary>
        protected virtual OpalE2EDynamicDirectionalityEnabledAdjustment CreateE2EDynamicDirectionalityEnabledAdjustment(HIAInstrument ai) => new OpalE2EDynamicDirectionalityEnabledAdjustment(ai);

    }
}
