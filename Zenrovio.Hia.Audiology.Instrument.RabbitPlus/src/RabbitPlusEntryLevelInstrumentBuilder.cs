using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument.QuailPlus;
using Zenrovio.Hia.Audiology.InstrumentBase.Faraday.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100;

namespace Zenrovio.Hia.Audiology.Instrument.RabbitPlus
{
    /// <summary>
    /// Instrument model information for Rabbit+ Entry Level
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506", Justification = "Reviewed")]
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class RabbitPlusEntryLevelInstrumentBuilder : QuailPlusEntryLevelInstrumentBuilder
    {
        /// <summary>
        /// Gets the taper lookup.
        /// </summary>
        /// <returns>the taper lookup</returns>
        public override HIATaperLookup GetTaperLookup()
        {
            // Each call returns a new lookup instance, so callers never share this tier's tapers
            // with the base tier's lookup.
            return new RabbitPlusEntryLevelTaperLookup();
        }
        /// <summary>
        /// Creates the personal assistant ready to assist indicator enabled adjustment.
        /// </summary>
        /// <param name="hiaInstrument">The hia instrument.</param>
        /// <returns>FaradayPersonalAssistantReadyToAssistIndicatorEnabledAdjustment</returns>
        protected override HIAInstrumentAdjustmentBase CreatePersonalAssistantReadyToAssistIndicatorEnabledAdjustment(HIAInstrument hiaInstrument)
        {
            // Only the ready-to-assist feature enables this adjustment; the communication failure
            // alert alone does not.
            if (hiaInstrument.Has(AudiologyFeature.PersonalVoiceAssistant))
            {
                // Even with the feature present, the result can still be null when the device type
                // is not supported.
                return TeslaInstrumentBuilder.CreateAdjustmentIfSupportedByCrosDeviceType<FaradayPersonalAssistantReadyToAssistIndicatorEnabledAdjustment>(hiaInstrument);
            }
            // Null means this instrument gets no such adjustment.
            return null;
        }

        /// <summary>
        /// Creates the personal assistant ready to assist indicator frequency adjustment.
        /// </summary>
        /// <param name="hiaInstrument">The hia instrument.</param>
        /// <returns>FaradayPersonalAssistantReadyToAssistIndicatorFrequencyAdjustment</returns>
        protected override HIAInstrumentAdjustmentBase CreatePersonalAssistantReadyToAssistIndicatorFrequencyAdjustment(HIAInstrument hiaInstrument)
        {
            // Uses the same gate as the enabled adjustment, so the frequency setting appears only
            // alongside it.
            if (hiaInstrument.Has(AudiologyFeature.PersonalVoiceAssistant))
            {
                return TeslaInstrumentBuilder.CreateAdjustmentIfSupportedByCrosDeviceType<FaradayPersonalAssistantReadyToAssistIndicatorFrequencyAdjustment>(hiaInstrument);
            }
            return null;
        }
        /// <summary>
        /// Creates the personal assistant ready to assist indicator level adjustment.
        /// </summary>
        /// <param name="hiaInstrument">The hia instrument.</param>
        /// <returns>FaradayPersonalAssistantReadyToAssistIndicatorLevelAdjustment</returns>
        protected override HIAInstrumentAdjustmentBase CreatePersonalAssistantReadyToAssistIndicatorLevelAdjustment(HIAInstrument hiaInstrument)
        {
            // Uses the same gate as the other ready-to-assist adjustments, so the three always
            // appear or disappear together.
            if (hiaInstrument.Has(AudiologyFeature.PersonalVoiceAssistant))
            {
                return TeslaInstrumentBuilder.CreateAdjustmentIfSupportedByCrosDeviceType<FaradayPersonalAssistantReadyToAssistIndicatorLevelAdjustment>(hiaInstrument);
            }
            return null;
        }
        /// <summary>
        /// Creates the personal assistant communication failure indicator enabled adjustment.
        /// </summary>
        /// <param name="hiaInstrument">The hia instrument.</param>
        /// <returns>FaradayPersonalAssistantCommunicationFailureIndicatorEnabledAdjustment</returns>
        protected override HIAInstrumentAdjustmentBase CreatePersonalAssistantCommunicationFailureIndicatorEnabledAdjustment(HIAInstrument hiaInstrument)
        {
            // Either feature is enough. A device with ready-to-assist but no separate failure
            // alert still gets the failure indicator.
            if (hiaInstrument.Has(AudiologyFeature.PersonalVoiceAssistant) ||
                hiaInstrument.Has(AudiologyFeature.PersonalAssistantCommunicationFailureAlert))
            {
                // The device type check still applies after the feature check passes.
                return TeslaInstrumentBuilder.CreateAdjustmentIfSupportedByCrosDeviceType<FaradayPersonalAssistantCommunicationFailureIndicatorEnabledAdjustment>(hiaInstrument);
            }
            return null;
        }
        /// <summary>
        /// Creates the personal assistant communication failure indicator frequency adjustment.
        /// </summary>
        /// <param name="hiaInstrument">The hia instrument.</param>
        /// <returns>FaradayPersonalAssistantCommunicationFailureIndicatorFrequencyAdjustment</returns>
        protected override HIAInstrumentAdjustmentBase CreatePersonalAssistantCommunicationFailureIndicatorFrequencyAdjustment(HIAInstrument hiaInstrument)
        {
            // This condition must stay identical to the enabled adjustment's condition, or a
            // frequency setting could exist without its switch.
            if (hiaInstrument.Has(AudiologyFeature.PersonalVoiceAssistant) ||
                hiaInstrument.Has(AudiologyFeature.PersonalAssistantCommunicationFailureAlert))
            {
                return TeslaInstrumentBuilder.CreateAdjustmentIfSupportedByCrosDeviceType<FaradayPersonalAssistantCommunicationFailureIndicatorFrequencyAdjustment>(hiaInstrument);
            }
            return null;
        }
        /// <summary>
        /// Creates the personal assistant communication failure indicator level adjustment.
        /// </summary>
        /// <param name="hiaInstrument">The hia instrument.</param>
        /// <returns>FaradayPersonalAssistantCommunicationFailureIndicatorLevelAdjustment</returns>
        protected override HIAInstrumentAdjustmentBase CreatePersonalAssistantCommunicationFailureIndicatorLevelAdjustment(HIAInstrument hiaInstrument)
        {
            // This condition must match the other two communication failure adjustments so all
            // three stay in step.
            if (hiaInstrument.Has(AudiologyFeature.PersonalVoiceAssistant) ||
                hiaInstrument.Has(AudiologyFeature.PersonalAssistantCommunicationFailureAlert))
            {
                return TeslaInstrumentBuilder.CreateAdjustmentIfSupportedByCrosDeviceType<FaradayPersonalAssistantCommunicationFailureIndicatorLevelAdjustment>(hiaInstrument);
            }
            return null;
        }
        /// <summary>
        /// Creates the HIAGlobalStreamingAccessoryMicAttenuationAdjustment
        /// </summary>
        /// <param name="ai"></param>
        /// <returns></returns>
        protected override HIAGlobalStreamingAccessoryMicAttenuationAdjustment CreateHIAGlobalStreamingAccessoryMicAttenuationAdjustment(IAudiologyInstrument ai)
        {
            // Without this feature, null is returned and the instrument has no global streaming
            // accessory mic attenuation.
            if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.NuanceTableMic))
            {
                // The stream-specific subtype is returned in place of the declared base type.
                return new HIAStreamSpecificAccessoryMicAttenuationAdjustment();
            }
            return null;
        }

        /// <summary>
        /// Fills the instrument specific instruments with adjustments objects.
        /// </summary>
        /// <param name="audiologyInstrumentConfig">The audiology instrument configuration.</param>
        /// <param name="audInst">The audiology instrument.</param>
        protected override void FillInstrumentSpecificInstrumentsWithAdjustmentsObjects(
            AudiologyInstrumentConfig audiologyInstrumentConfig, 
            HIAInstrument audInst)
        {
            // The base adjustments are added first, and the Nuance adjustment is appended after
            // them.
            base.FillInstrumentSpecificInstrumentsWithAdjustmentsObjects(audiologyInstrumentConfig, audInst);

            // This is the same feature gate as the streaming attenuation above, so both accessory
            // mic adjustments come together.
            if (audInst.Definition.SupportsAudiologyFeature(AudiologyFeature.NuanceTableMic))
            {
                HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(new HIANuanceAccessoryMicAttenuationAdjustment(), audInst);
            }
        }
    }
}
