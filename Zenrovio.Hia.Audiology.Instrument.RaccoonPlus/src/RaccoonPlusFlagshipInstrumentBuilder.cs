/*
 * Adapts the QuokkaPlus flagship builder to RaccoonPlus by overriding its factory hooks: a
 * RaccoonPlus flagship taper lookup, the six personal-assistant indicator adjustments and the two
 * accessory-mic attenuation adjustments. Tx gesture creation is not overridden here, so it stays
 * with QuokkaPlusFlagshipInstrumentBuilder. Each Create override returns an adjustment when its
 * feature test passes and null otherwise. Ready-to-assist indicators need PersonalVoiceAssistant,
 * and failure indicators need it or PersonalAssistantCommunicationFailureAlert. Both
 * mic-attenuation paths test the definition's NuanceTableMic support.
 */
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.InstrumentBase.Faraday;
using Zenrovio.Hia.Audiology.InstrumentBase.Faraday.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments;
using System.Reflection;
using Zenrovio.Hia.Audiology.Instrument.QuokkaPlus;


namespace Zenrovio.Hia.Audiology.Instrument.RaccoonPlus
{
    /// <summary>
    /// Flagship RaccoonPlus instrument builder
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class RaccoonPlusFlagshipInstrumentBuilder : QuokkaPlusFlagshipInstrumentBuilder
    {
        #region Overrides

        /// <summary>
        /// Get a taper lookup for this instrument
        /// </summary>
        /// <returns></returns>
        public override HIATaperLookup GetTaperLookup()
        {
            // A new lookup is created on each call. It adds the 0/50/100 taper for
            // "NuanceTableMicStreamingMicrophoneAttenuation", labelled Off, middle setting and On,
            // and leaves all other names to QuokkaPlusFlagshipTaperLookup.
            return new RaccoonPlusFlagshipTaperLookup();
        }

        #endregion

        /// <summary>
        /// Creates the Personal Assistant Ready to Assist Indicator Enabled NDF adjustment
        /// </summary>
        protected override HIAInstrumentAdjustmentBase CreatePersonalAssistantReadyToAssistIndicatorEnabledAdjustment(HIAInstrument hiaInstrument)
        {
            // Only PersonalVoiceAssistant unlocks the ready-to-assist indicators. The Tesla helper
            // then receives the Faraday adjustment type and the instrument, and its result is
            // returned unchanged.
            if (hiaInstrument.Has(AudiologyFeature.PersonalVoiceAssistant))
            {
                return TeslaInstrumentBuilder.CreateAdjustmentIfSupportedByCrosDeviceType<FaradayPersonalAssistantReadyToAssistIndicatorEnabledAdjustment>(hiaInstrument);
            }
            return null;
        }

        /// <summary>
        /// Creates the Personal Assistant Ready to Assist Indicator Frequency NDF adjustment
        /// </summary>
        protected override HIAInstrumentAdjustmentBase CreatePersonalAssistantReadyToAssistIndicatorFrequencyAdjustment(HIAInstrument hiaInstrument)
        {
            // This is the same call as the enabled override, with the frequency adjustment type.
            // The three ready-to-assist overrides differ only in that type argument.
            if (hiaInstrument.Has(AudiologyFeature.PersonalVoiceAssistant))
            {
                return TeslaInstrumentBuilder.CreateAdjustmentIfSupportedByCrosDeviceType<FaradayPersonalAssistantReadyToAssistIndicatorFrequencyAdjustment>(hiaInstrument);
            }
            return null;
        }

        /// <summary>
        /// Creates the Personal Assistant Ready to Assist Indicator Level NDF adjustment
        /// </summary>
        protected override HIAInstrumentAdjustmentBase CreatePersonalAssistantReadyToAssistIndicatorLevelAdjustment(HIAInstrument hiaInstrument)
        {
            if (hiaInstrument.Has(AudiologyFeature.PersonalVoiceAssistant))
            {
                return TeslaInstrumentBuilder.CreateAdjustmentIfSupportedByCrosDeviceType<FaradayPersonalAssistantReadyToAssistIndicatorLevelAdjustment>(hiaInstrument);
            }
            return null;
        }

        /// <summary>
        /// Creates the Personal Assistant Communication Failure Indicator Enabled NDF adjustment
        /// </summary>
        protected override HIAInstrumentAdjustmentBase CreatePersonalAssistantCommunicationFailureIndicatorEnabledAdjustment(HIAInstrument hiaInstrument)
        {
            // Either feature unlocks the failure indicators. An instrument with only the
            // failure-alert feature gets failure indicators through the helper but null from the
            // three ready-to-assist overrides.
            if (hiaInstrument.Has(AudiologyFeature.PersonalVoiceAssistant) ||
                hiaInstrument.Has(AudiologyFeature.PersonalAssistantCommunicationFailureAlert))
            {
                return TeslaInstrumentBuilder.CreateAdjustmentIfSupportedByCrosDeviceType<FaradayPersonalAssistantCommunicationFailureIndicatorEnabledAdjustment>(hiaInstrument);
            }
            return null;
        }

        /// <summary>
        /// Creates the Personal Assistant Communication Failure Indicator Frequency NDF adjustment
        /// </summary>
        protected override HIAInstrumentAdjustmentBase CreatePersonalAssistantCommunicationFailureIndicatorFrequencyAdjustment(HIAInstrument hiaInstrument)
        {
            if (hiaInstrument.Has(AudiologyFeature.PersonalVoiceAssistant) ||
                hiaInstrument.Has(AudiologyFeature.PersonalAssistantCommunicationFailureAlert))
            {
                return TeslaInstrumentBuilder.CreateAdjustmentIfSupportedByCrosDeviceType<FaradayPersonalAssistantCommunicationFailureIndicatorFrequencyAdjustment>(hiaInstrument);
            }
            return null;
        }

        /// <summary>
        /// Creates the Personal Assistant Communication Failure Indicator Level NDF adjustment
        /// </summary>
        protected override HIAInstrumentAdjustmentBase CreatePersonalAssistantCommunicationFailureIndicatorLevelAdjustment(HIAInstrument hiaInstrument)
        {
            if (hiaInstrument.Has(AudiologyFeature.PersonalVoiceAssistant) ||
                hiaInstrument.Has(AudiologyFeature.PersonalAssistantCommunicationFailureAlert))
            {
                return TeslaInstrumentBuilder.CreateAdjustmentIfSupportedByCrosDeviceType<FaradayPersonalAssistantCommunicationFailureIndicatorLevelAdjustment>(hiaInstrument);
            }
            return null;
        }

        /// <summary>
        /// Added for Stream-specific AMA.
        /// </summary>
        protected override HIAGlobalStreamingAccessoryMicAttenuationAdjustment CreateHIAGlobalStreamingAccessoryMicAttenuationAdjustment(IAudiologyInstrument ai)
        {
            // This is tested on the definition, not through ai.Has, and with the same feature as
            // the extra adjustment added in the fill below, so both attenuation adjustments hinge
            // on one condition.
            if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.NuanceTableMic))
            {
                return new HIAStreamSpecificAccessoryMicAttenuationAdjustment();
            }
            return null;
        }

        protected override void FillInstrumentSpecificInstrumentsWithAdjustmentsObjects(AudiologyInstrumentConfig audiologyInstrumentConfig, HIAInstrument audInst)
        {
            // Calling the base fill first keeps every QuokkaPlus flagship adjustment and places
            // the table-mic attenuation after them. Without this call the base fill would not run.
            base.FillInstrumentSpecificInstrumentsWithAdjustmentsObjects(audiologyInstrumentConfig, audInst);
            if (audInst.Definition.SupportsAudiologyFeature(AudiologyFeature.NuanceTableMic))
            {
                // The adjustment is attached directly to audInst through the static
                // HIAInstrumentBuilder helper rather than returned to a caller.
                HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(new HIANuanceAccessoryMicAttenuationAdjustment(), audInst);
            }
        }
    }
}
