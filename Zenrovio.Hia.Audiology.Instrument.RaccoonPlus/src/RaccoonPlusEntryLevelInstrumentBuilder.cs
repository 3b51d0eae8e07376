/*
 * Adapts the QuokkaPlus entry-level builder to RaccoonPlus by overriding its factory hooks. It
 * supplies a RaccoonPlus taper lookup and decides, per instrument, which Tx gesture,
 * personal-assistant indicator and accessory-mic attenuation adjustments to create. It also
 * appends one extra adjustment after the base fill. Each Create override returns a new adjustment
 * when its feature test passes and null otherwise. Gesture tests pair a feature check with
 * ai.IsNFMIReceiver(), assistant tests use hiaInstrument.Has, and both mic-attenuation paths test
 * the definition's AudiologyFeature.NuanceTableMic support, so those two share one condition.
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
    /// Entry-Level RaccoonPlus instrument builder
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class RaccoonPlusEntryLevelInstrumentBuilder : QuokkaPlusEntryLevelInstrumentBuilder
    {
        #region Overrides

        /// <summary>
        /// Get a taper lookup for this instrument
        /// </summary>
        /// <returns></returns>
        public override HIATaperLookup GetTaperLookup()
        {
            // A new lookup is created on every call. It gives
            // "NuanceTableMicStreamingMicrophoneAttenuation" a three-step taper of 0, 50 and 100,
            // labelled Off, middle setting and On, and passes every other name to the QuokkaPlus
            // entry-level lookup.
            return new RaccoonPlusEntryLevelTaperLookup();
        }

        #endregion

        /// <summary>
        /// Creates the Tx Gesture Short Press NDF adjustment
        /// </summary>
        protected override HIAGestureShortPress CreateTxShortPressAdjustment(IAudiologyInstrument ai)
        {

            // supports20ms is the definition's RockerSwitch circuit-feature test, and together
            // with the NFMI receiver check it is the whole gate for the short-press adjustment.
            bool supports20ms = ai.Definition.SupportsCircuitFeature(CircuitFeatures.RockerSwitch);
            bool isNfmiReceiver = ai.IsNFMIReceiver();
            // The provider carries the RockerTxShortPress gesture and whether the instrument has
            // audible feedback for user controls. It is built before the gate, so the
            // audible-feedback query runs even when null is returned.
            var infoProvider = new GestureRockerShortPressInformationProvider(UserControlGesture.RockerTxShortPress, ai.Has(AudiologyFeature.UserControlAudibleFeedback));

            // Both conditions must hold. For example, a rocker-capable definition on an instrument
            // that is not an NFMI receiver falls through and gets no short-press adjustment.
            if (supports20ms && isNfmiReceiver)
            {
                // Provide short press for Tesla; 20ms method
                return new TeslaGestureRockerShortPress(infoProvider);
            }

            return null;
        }

        /// <summary>
        /// Creates the Tx Gesture Extended Press NDF adjustment
        /// </summary>
        protected override HIAGestureExtendedPress CreateTxExtendedPressAdjustment(IAudiologyInstrument ai)
        {
            bool supports20ms = ai.Definition.SupportsCircuitFeature(CircuitFeatures.RockerSwitch);
            bool isNfmiReceiver = ai.IsNFMIReceiver();

            // This is the same gate as the short press, so for a given instrument both rocker
            // adjustments share one condition. Here the provider is built only once the gate
            // passes.
            if (supports20ms && isNfmiReceiver)
            {
                // Provide extended press for Tesla; 20ms method
                var infoProvider = new GestureRockerExtendedPressInformationProvider(UserControlGesture.RockerTxExtendedPress, ai.Has(AudiologyFeature.UserControlAudibleFeedback));
                return new TeslaGestureRockerExtendedPress(infoProvider);
            }

            return null;
        }

        /// <summary>
        /// Creates the Tx Gesture Tap NDF adjustment
        /// </summary>
        protected override HIAGestureTap CreateTxTapAdjustment(IAudiologyInstrument ai)
        {
            // Tap needs the TapUserControl feature and an NFMI receiver but no circuit-feature
            // check, so a tap-capable NFMI receiver gets a Faraday tap even without a rocker
            // switch.
            if (ai.Has(AudiologyFeature.TapUserControl) && ai.IsNFMIReceiver())
            {
                var infoProvider = new GestureTapInformationProvider(UserControlGesture.Tap, ai.Has(AudiologyFeature.UserControlAudibleFeedback));

                return new FaradayGestureTap(infoProvider);
            }

            return null;
        }

        /// <summary>
        /// Creates the Tx Gesture Tap E2E NDF adjustment
        /// </summary>
        protected override HIAGestureTapE2E CreateTxTapE2EAdjustment(IAudiologyInstrument ai)
        {
            if (ai.Has(AudiologyFeature.TapUserControl) && ai.IsNFMIReceiver())
            {
                // The E2E variant shares the tap gate, but its provider takes the fixed name
                // "GestureTxTapE2E" instead of a UserControlGesture value, and it gets no
                // audible-feedback flag.
                return new FaradayGestureTapE2E(new GestureTapE2EInformationProvider("GestureTxTapE2E"));
            }

            return null;
        }

        /// <summary>
        /// Creates the Personal Assistant Ready to Assist Indicator Enabled NDF adjustment
        /// </summary>
        protected override HIAInstrumentAdjustmentBase CreatePersonalAssistantReadyToAssistIndicatorEnabledAdjustment(HIAInstrument hiaInstrument)
        {
            // The ready-to-assist indicators (enabled, frequency and level) depend on
            // PersonalVoiceAssistant alone. When it is present, creation is handed to
            // TeslaInstrumentBuilder.CreateAdjustmentIfSupportedByCrosDeviceType with the Faraday
            // adjustment type, and its result is returned as is.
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
            // Either feature opens this gate. An instrument with only
            // PersonalAssistantCommunicationFailureAlert reaches the helper for all three failure
            // indicators, while its ready-to-assist overrides return null.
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
            // This gate reads the definition's feature support rather than ai.Has. It uses the
            // same test as FillInstrumentSpecificInstrumentsWithAdjustmentsObjects below.
            if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.NuanceTableMic))
            {
                return new HIAStreamSpecificAccessoryMicAttenuationAdjustment();
            }
            return null;
        }

        protected override void FillInstrumentSpecificInstrumentsWithAdjustmentsObjects(AudiologyInstrumentConfig audiologyInstrumentConfig, HIAInstrument audInst)
        {
            // The base fill runs first, so the table-mic attenuation adjustment is added after
            // everything the QuokkaPlus entry-level fill adds. Removing this call would skip that
            // fill entirely.
            base.FillInstrumentSpecificInstrumentsWithAdjustmentsObjects(audiologyInstrumentConfig, audInst);
            if (audInst.Definition.SupportsAudiologyFeature(AudiologyFeature.NuanceTableMic))
            {
                HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(new HIANuanceAccessoryMicAttenuationAdjustment(), audInst);
            }
        }
        
    }
}
