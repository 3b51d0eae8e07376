/*
 * Configures mid-level instruments by overriding hooks of the parent mid-level builder. It
 * supplies its own taper lookup, and it gates the personal-assistant indicator adjustments on
 * instrument features before handing them to the shared cross-device-type helper. It also ties
 * both accessory-mic attenuation adjustments to the definition's table-mic feature. Each creation
 * hook returns either a new adjustment or null, and the fill step appends its extra adjustment
 * after the parent's.
 */
using System.Reflection;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument.QuokkaPlus;
using Zenrovio.Hia.Audiology.InstrumentBase.Faraday.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments;

namespace Zenrovio.Hia.Audiology.Instrument.RaccoonPlus
{
    /// <summary>
    /// Declares no fields of its own, so each override's result depends only on its argument and on
    /// what that argument reports.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class RaccoonPlusMidLevelInstrumentBuilder : QuokkaPlusMidLevelInstrumentBuilder
    {
        #region Setup Methods

        public override HIATaperLookup GetTaperLookup()
        {
            // A new lookup is built on every call, so callers never share one lookup instance.
            return new RaccoonPlusMidLevelTaperLookup();
        }

        #endregion Setup Methods

        /// <summary>
        /// Unlike the low-end builder, no tap or rocker gesture overrides here; those come from the
        /// base.
        /// </summary>
        protected override HIAInstrumentAdjustmentBase CreatePersonalAssistantReadyToAssistIndicatorEnabledAdjustment(
            HIAInstrument hiaInstrument)
        {
            // Ready-to-assist indicators need cross-device messaging only; the cross-device type
            // check may still yield no adjustment.
            return hiaInstrument.Has(AudiologyFeature.PersonalVoiceAssistant)
                ? TeslaInstrumentBuilder
                    .CreateAdjustmentIfSupportedByCrosDeviceType<FaradayPersonalAssistantReadyToAssistIndicatorEnabledAdjustment>(hiaInstrument)
                : null;
        }

        /// <summary>
        /// Uses the same single-feature gate as the enabled and level overrides; change all three
        /// together to keep the indicator set consistent.
        /// </summary>
        protected override HIAInstrumentAdjustmentBase CreatePersonalAssistantReadyToAssistIndicatorFrequencyAdjustment(
            HIAInstrument hiaInstrument)
        {
            // The feature test runs first, so the cross-device helper is never reached without it.
            // For example, with no voice-assistant feature the result is null; with the feature,
            // the helper still decides and may also return null.
            return hiaInstrument.Has(AudiologyFeature.PersonalVoiceAssistant)
                ? TeslaInstrumentBuilder
                    .CreateAdjustmentIfSupportedByCrosDeviceType<FaradayPersonalAssistantReadyToAssistIndicatorFrequencyAdjustment>(hiaInstrument)
                : null;
        }

        protected override HIAInstrumentAdjustmentBase CreatePersonalAssistantReadyToAssistIndicatorLevelAdjustment(
            HIAInstrument hiaInstrument)
        {
            // Same gate as its two siblings.
            return hiaInstrument.Has(AudiologyFeature.PersonalVoiceAssistant)
                ? TeslaInstrumentBuilder
                    .CreateAdjustmentIfSupportedByCrosDeviceType<FaradayPersonalAssistantReadyToAssistIndicatorLevelAdjustment>(hiaInstrument)
                : null;
        }

        /// <summary>
        /// Communication-failure indicators also appear with general callout messaging, so they can
        /// exist where ready-to-assist ones do not.
        /// </summary>
        protected override HIAInstrumentAdjustmentBase CreatePersonalAssistantCommunicationFailureIndicatorEnabledAdjustment(
            HIAInstrument hiaInstrument)
        {
            // With either feature the helper is consulted. An instrument with only the
            // failure-alert feature gets past the gate, while one with neither feature gets null
            // at once.
            return hiaInstrument.Has(AudiologyFeature.PersonalVoiceAssistant) ||
                hiaInstrument.Has(AudiologyFeature.PersonalAssistantCommunicationFailureAlert)
                ? TeslaInstrumentBuilder
                    .CreateAdjustmentIfSupportedByCrosDeviceType<FaradayPersonalAssistantCommunicationFailureIndicatorEnabledAdjustment>(hiaInstrument)
                : null;
        }

        protected override HIAInstrumentAdjustmentBase CreatePersonalAssistantCommunicationFailureIndicatorFrequencyAdjustment(
            HIAInstrument hiaInstrument)
        {
            // Same two-feature gate as the enabled override.
            return hiaInstrument.Has(AudiologyFeature.PersonalVoiceAssistant) ||
                hiaInstrument.Has(AudiologyFeature.PersonalAssistantCommunicationFailureAlert)
                ? TeslaInstrumentBuilder
                    .CreateAdjustmentIfSupportedByCrosDeviceType<FaradayPersonalAssistantCommunicationFailureIndicatorFrequencyAdjustment>(hiaInstrument)
                : null;
        }

        protected override HIAInstrumentAdjustmentBase CreatePersonalAssistantCommunicationFailureIndicatorLevelAdjustment(
            HIAInstrument hiaInstrument)
        {
            // Same two-feature gate as the enabled and frequency overrides.
            return hiaInstrument.Has(AudiologyFeature.PersonalVoiceAssistant) ||
                hiaInstrument.Has(AudiologyFeature.PersonalAssistantCommunicationFailureAlert)
                ? TeslaInstrumentBuilder
                    .CreateAdjustmentIfSupportedByCrosDeviceType<FaradayPersonalAssistantCommunicationFailureIndicatorLevelAdjustment>(hiaInstrument)
                : null;
        }

        /// <summary>
        /// Stream-specific attenuation replaces the global adjustment; without the feature, null is
        /// returned.
        /// </summary>
        protected override HIAGlobalStreamingAccessoryMicAttenuationAdjustment CreateHIAGlobalStreamingAccessoryMicAttenuationAdjustment(
            IAudiologyInstrument ai)
        {
            // Asks the definition about the feature, unlike the indicator gates, which ask the
            // instrument's Has.
            if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.NuanceTableMic))
            {
                // The stream-specific object must be assignable to the declared global adjustment
                // type for this return to compile.
                return new HIAStreamSpecificAccessoryMicAttenuationAdjustment();
            }

            // Null here means no global streaming accessory-mic attenuation for this instrument.
            return null;
        }

        #region Runtime Instrument Generation

        /// <summary>
        /// Base adjustments are added first, then the accessory-mic attenuation when the definition
        /// supports it.
        /// </summary>
        protected override void FillInstrumentSpecificInstrumentsWithAdjustmentsObjects(
            AudiologyInstrumentConfig audiologyInstrumentConfig,
            HIAInstrument             audInst)
        {
            // The parent's adjustments go in first, so the table-mic adjustment is appended after
            // them.
            base.FillInstrumentSpecificInstrumentsWithAdjustmentsObjects(audiologyInstrumentConfig, audInst);
            // Reads the definition through audInst, where the creation hook reads it through ai;
            // both must answer alike for the paired adjustments to match.
            if (audInst.Definition.SupportsAudiologyFeature(AudiologyFeature.NuanceTableMic))
            {
                // Added under the same feature test as the stream-specific adjustment, so the two
                // appear together.
                AddInstrumentAdjustmentToInstrument(new HIANuanceAccessoryMicAttenuationAdjustment(), audInst);
            }
        }

        #endregion
    }
}
