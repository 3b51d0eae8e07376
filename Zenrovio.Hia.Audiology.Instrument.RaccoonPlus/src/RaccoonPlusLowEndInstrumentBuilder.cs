/*
 * Customizes the QuokkaPlus low-end builder for RaccoonPlus instruments. It supplies its own taper
 * lookup and limits user-control gesture adjustments to instruments that are NFMI receivers with
 * the right feature. It builds the personal-assistant indicator adjustments only when the
 * assistant features are present, and handles accessory microphone attenuation for table-mic
 * definitions. Each Create override returns a new adjustment when its checks pass and null
 * otherwise. The fill override runs the base fill first and then may append one more adjustment.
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
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class RaccoonPlusLowEndInstrumentBuilder : QuokkaPlusLowEndInstrumentBuilder
    {
        #region Setup Methods

        /// <summary>
        /// Returns a new lookup on each call; it answers the table-mic attenuation name itself and
        /// passes every other adjustment name to the QuokkaPlus low-end lookup.
        /// </summary>
        public override HIATaperLookup GetTaperLookup()
        {
            return new RaccoonPlusLowEndTaperLookup();
        }

        #endregion Setup Methods

        #region Adjustment Creation

        protected override HIAGestureShortPress CreateTxShortPressAdjustment(IAudiologyInstrument ai)
        {
            // The rocker switch is tested on the definition's circuit features, while the NFMI
            // receiver check is on the instrument itself.
            var supportedGestures = ai.Definition.SupportsCircuitFeature(CircuitFeatures.RockerSwitch);
            var isNfmiReceiver    = ai.IsNFMIReceiver();

            // The provider is built before the check below, so it is created even when null is
            // returned; its audible-feedback flag follows the UserControlAudibleFeedback feature.
            var gestureRockerShortPressInformationProvider = new GestureRockerShortPressInformationProvider(
                UserControlGesture.RockerTxShortPress,
                ai.Has(AudiologyFeature.UserControlAudibleFeedback));

            // Both conditions must hold; for example, a definition with a rocker switch on an
            // instrument that is not an NFMI receiver gets null.
            if (supportedGestures && isNfmiReceiver)
            {
                return new TeslaGestureRockerShortPress(gestureRockerShortPressInformationProvider);
            }

            return null;
        }

        protected override HIAGestureExtendedPress CreateTxExtendedPressAdjustment(IAudiologyInstrument ai)
        {
            var supportedGestures = ai.Definition.SupportsCircuitFeature(CircuitFeatures.RockerSwitch);
            var isNfmiReceiver    = ai.IsNFMIReceiver();

            // Uses the same two checks as the short press, but builds the provider only inside the
            // branch.
            if (supportedGestures && isNfmiReceiver)
            {
                var gestureRockerExtendedPressInformationProvider = new GestureRockerExtendedPressInformationProvider(
                    UserControlGesture.RockerTxExtendedPress,
                    ai.Has(AudiologyFeature.UserControlAudibleFeedback));

                return new TeslaGestureRockerExtendedPress(gestureRockerExtendedPressInformationProvider);
            }

            return null;
        }

        protected override HIAGestureTap CreateTxTapAdjustment(IAudiologyInstrument ai)
        {
            // Tap gestures depend on the TapUserControl feature instead of the rocker switch, and
            // they use the Faraday adjustment types rather than the Tesla ones.
            if (ai.Has(AudiologyFeature.TapUserControl) && ai.IsNFMIReceiver())
            {
                return new FaradayGestureTap(new GestureTapInformationProvider(
                    UserControlGesture.Tap,
                    ai.Has(AudiologyFeature.UserControlAudibleFeedback)));
            }

            return null;
        }

        protected override HIAGestureTapE2E CreateTxTapE2EAdjustment(IAudiologyInstrument ai)
        {
            if (ai.Has(AudiologyFeature.TapUserControl) && ai.IsNFMIReceiver())
            {
                // The ear-to-ear tap provider takes a name string and no audible-feedback flag,
                // unlike the other gesture providers here.
                return new FaradayGestureTapE2E(new GestureTapE2EInformationProvider("GestureTxTapE2E"));
            }

            return null;
        }

        protected override HIAInstrumentAdjustmentBase CreatePersonalAssistantReadyToAssistIndicatorEnabledAdjustment(
            HIAInstrument hiaInstrument)
        {
            // The feature check runs first; when it passes, whatever the Tesla helper returns for
            // this CROS device type is passed on unchanged.
            return hiaInstrument.Has(AudiologyFeature.PersonalVoiceAssistant)
                ? TeslaInstrumentBuilder
                    .CreateAdjustmentIfSupportedByCrosDeviceType<FaradayPersonalAssistantReadyToAssistIndicatorEnabledAdjustment>(hiaInstrument)
                : null;
        }

        protected override HIAInstrumentAdjustmentBase CreatePersonalAssistantReadyToAssistIndicatorFrequencyAdjustment(
            HIAInstrument hiaInstrument)
        {
            return hiaInstrument.Has(AudiologyFeature.PersonalVoiceAssistant)
                ? TeslaInstrumentBuilder
                    .CreateAdjustmentIfSupportedByCrosDeviceType<FaradayPersonalAssistantReadyToAssistIndicatorFrequencyAdjustment>(hiaInstrument)
                : null;
        }

        protected override HIAInstrumentAdjustmentBase CreatePersonalAssistantReadyToAssistIndicatorLevelAdjustment(
            HIAInstrument hiaInstrument)
        {
            return hiaInstrument.Has(AudiologyFeature.PersonalVoiceAssistant)
                ? TeslaInstrumentBuilder
                    .CreateAdjustmentIfSupportedByCrosDeviceType<FaradayPersonalAssistantReadyToAssistIndicatorLevelAdjustment>(hiaInstrument)
                : null;
        }

        protected override HIAInstrumentAdjustmentBase CreatePersonalAssistantCommunicationFailureIndicatorEnabledAdjustment(
            HIAInstrument hiaInstrument)
        {
            // Because || binds tighter than ?:, either feature alone is enough, so an instrument
            // with only the communication-failure alert still gets this indicator.
            return hiaInstrument.Has(AudiologyFeature.PersonalVoiceAssistant) ||
                hiaInstrument.Has(AudiologyFeature.PersonalAssistantCommunicationFailureAlert)
                ? TeslaInstrumentBuilder
                    .CreateAdjustmentIfSupportedByCrosDeviceType<FaradayPersonalAssistantCommunicationFailureIndicatorEnabledAdjustment>(hiaInstrument)
                : null;
        }

        protected override HIAInstrumentAdjustmentBase CreatePersonalAssistantCommunicationFailureIndicatorFrequencyAdjustment(
            HIAInstrument hiaInstrument)
        {
            // The same either-feature rule applies to the frequency adjustment.
            return hiaInstrument.Has(AudiologyFeature.PersonalVoiceAssistant) ||
                hiaInstrument.Has(AudiologyFeature.PersonalAssistantCommunicationFailureAlert)
                ? TeslaInstrumentBuilder
                    .CreateAdjustmentIfSupportedByCrosDeviceType<FaradayPersonalAssistantCommunicationFailureIndicatorFrequencyAdjustment>(hiaInstrument)
                : null;
        }

        protected override HIAInstrumentAdjustmentBase CreatePersonalAssistantCommunicationFailureIndicatorLevelAdjustment(
            HIAInstrument hiaInstrument)
        {
            // The same either-feature rule applies to the level adjustment.
            return hiaInstrument.Has(AudiologyFeature.PersonalVoiceAssistant) ||
                hiaInstrument.Has(AudiologyFeature.PersonalAssistantCommunicationFailureAlert)
                ? TeslaInstrumentBuilder
                    .CreateAdjustmentIfSupportedByCrosDeviceType<FaradayPersonalAssistantCommunicationFailureIndicatorLevelAdjustment>(hiaInstrument)
                : null;
        }

        protected override HIAGlobalStreamingAccessoryMicAttenuationAdjustment CreateHIAGlobalStreamingAccessoryMicAttenuationAdjustment(
            IAudiologyInstrument ai)
        {
            // The check is on the definition's feature support, and returns the stream-specific
            // variant typed as the global adjustment.
            if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.NuanceTableMic))
            {
                return new HIAStreamSpecificAccessoryMicAttenuationAdjustment();
            }

            return null;
        }

        #endregion Adjustment Creation

        #region Runtime Instrument Generation

        protected override void FillInstrumentSpecificInstrumentsWithAdjustmentsObjects(
            AudiologyInstrumentConfig audiologyInstrumentConfig,
            HIAInstrument             audInst)
        {
            // The base fill runs first so the inherited adjustments are in place. The Nuance
            // accessory mic attenuation is then added only for table-mic definitions, separate
            // from the stream-specific one created above.
            base.FillInstrumentSpecificInstrumentsWithAdjustmentsObjects(audiologyInstrumentConfig, audInst);
            if (audInst.Definition.SupportsAudiologyFeature(AudiologyFeature.NuanceTableMic))
            {
                AddInstrumentAdjustmentToInstrument(new HIANuanceAccessoryMicAttenuationAdjustment(), audInst);
            }
        }

        #endregion
    }
}
