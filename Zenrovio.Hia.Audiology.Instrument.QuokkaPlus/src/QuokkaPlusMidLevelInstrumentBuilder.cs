/*
 * Builds the adjustments and indicators for this instrument family's mid-level fitting by
 * overriding factory hooks of the base builder. Each hook checks the instrument's features or
 * circuit capabilities and returns a concrete adjustment, or null when the check fails.
 * Transmit-side gestures need both rocker switch support and an NFMI receiver, tap gestures need
 * the tap user-control feature, and personal-assistant indicator adjustments need the voice
 * assistant feature. AddIndicatorManagers then reads those indicator adjustments back from the
 * instrument's adjustment map by name, so it depends on them being registered under exactly those
 * keys.
 */
using System.Reflection;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument.Python;
using Zenrovio.Hia.Audiology.InstrumentBase.Faraday.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Indicators;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments;

namespace Zenrovio.Hia.Audiology.Instrument.QuokkaPlus
{
    [Obfuscation(
        Exclude = true, //Required!
        ApplyToMembers = false)]
    public class QuokkaPlusMidLevelInstrumentBuilder : PythonMidLevelInstrumentBuilder
    {
        /// <summary>
        /// Creates a new lookup on each call; it overrides four channel-1 noise-reduction tapers
        /// and hands every other name to the base lookup.
        /// </summary>
        public override HIATaperLookup GetTaperLookup()
        {
            return new QuokkaPlusMidLevelTaperLookup();
        }

        protected override HIAGestureShortPress CreateTxShortPressAdjustment(IAudiologyInstrument ai)
        {
            var teslaH2GestureControl = ai.Definition.SupportsCircuitFeature(CircuitFeatures.RockerSwitch);
            var nfmi = ai.IsNFMIReceiver();
            // The provider is built before the capability check and is discarded when the check
            // fails; the audible-feedback flag is taken from the instrument's features at this
            // point.
            var gestRockerShortPressInformationProvider = new GestureRockerShortPressInformationProvider(UserControlGesture.RockerTxShortPress,
                ai.Has(AudiologyFeature.UserControlAudibleFeedback));

            // Both conditions must hold: a device with the rocker switch but no NFMI receiver, or
            // the reverse, gets null.
            if (teslaH2GestureControl && nfmi)
                return new TeslaGestureRockerShortPress(gestRockerShortPressInformationProvider);
            return null;
        }

        /// <summary>
        /// Same gate as the short press, but here the provider is only constructed when the gate
        /// passes.
        /// </summary>
        protected override HIAGestureExtendedPress CreateTxExtendedPressAdjustment(IAudiologyInstrument ai)
        {
            var teslaH2GestureControl = ai.Definition.SupportsCircuitFeature(CircuitFeatures.RockerSwitch);
            var nfmi = ai.IsNFMIReceiver();
            if (teslaH2GestureControl && nfmi)
                return new TeslaGestureRockerExtendedPress(
                  new GestureRockerExtendedPressInformationProvider(UserControlGesture.RockerTxExtendedPress,
                  ai.Has(AudiologyFeature.UserControlAudibleFeedback)));
            return null;
        }

        protected override HIAGestureTap CreateTapAdjustment(IAudiologyInstrument ai)
        {
            // Unlike the transmit variants below, this needs only the tap user-control feature,
            // with no NFMI requirement.
            if (ai.Has(AudiologyFeature.TapUserControl))
                return
                    new FaradayGestureTap(
                        new GestureTapInformationProvider(UserControlGesture.Tap,
                        ai.Has(AudiologyFeature.UserControlAudibleFeedback)));
            return null;
        }

        protected override HIAGestureTapE2E CreateTapE2EAdjustment(IAudiologyInstrument ai)
        {
            // The end-to-end provider is identified by a name string instead of a gesture value
            // and takes no audible-feedback flag; the transmit variant below uses a different
            // name.
            if (ai.Has(AudiologyFeature.TapUserControl))
                return
                    new FaradayGestureTapE2E(
                        new GestureTapE2EInformationProvider("GestureTapE2E"));
                            
            return null;
        }

        protected override HIAGestureTap CreateTxTapAdjustment(IAudiologyInstrument ai)
        {
            // Adds the NFMI receiver requirement to the tap feature and registers the gesture as
            // TxTap rather than Tap.
            if (ai.Has(AudiologyFeature.TapUserControl) && ai.IsNFMIReceiver())
                return
                    new FaradayGestureTap(
                        new GestureTapInformationProvider(UserControlGesture.TxTap,
                        ai.Has(AudiologyFeature.UserControlAudibleFeedback)));

            return null;
        }
        protected override HIAGestureTapE2E CreateTxTapE2EAdjustment(IAudiologyInstrument ai)
        {
            if (ai.Has(AudiologyFeature.TapUserControl) && ai.IsNFMIReceiver())
                return
                    new FaradayGestureTapE2E(
                        new GestureTapE2EInformationProvider("GestureTxTapE2E"));

            return null;
        }

        protected override HIADTMFUnlockBeepToneFrequency CreateDTMFUnlockBeepToneFrequencyAdjustment(IAudiologyInstrument ai)
        {
            // All three DTMF unlock beep tone hooks return null for every instrument, whatever its
            // features.
            return null; // deferring to the existing file behavior, specific to certain instruments
        }
        protected override HIADTMFUnlockBeepToneLevel CreateDTMFUnlockBeepToneLevelAdjustment(IAudiologyInstrument ai)
        {
            return null; // deferring to the existing file behavior, specific to certain instruments
        }
        protected override HIADTMFUnlockBeepToneEnabled CreateDTMFUnlockBeepToneEnabledAdjustment(IAudiologyInstrument ai)
        {
            return null; // deferring to the existing file behavior, specific to certain instruments
        }

        protected override HIAInstrumentAdjustmentBase CreatePersonalAssistantReadyToAssistIndicatorEnabledAdjustment(HIAInstrument hiaInstrument)
        {
            // Each of the six personal-assistant hooks checks the voice assistant feature first;
            // when it is present, the shared Tesla builder helper is called with the specific
            // adjustment type, and its return value becomes the result.
            if (hiaInstrument.Has(AudiologyFeature.PersonalVoiceAssistant))
            {
                return TeslaInstrumentBuilder.CreateAdjustmentIfSupportedByCrosDeviceType<FaradayPersonalAssistantReadyToAssistIndicatorEnabledAdjustment>(hiaInstrument);
            }

            return null;
        }

        protected override HIAInstrumentAdjustmentBase CreatePersonalAssistantReadyToAssistIndicatorFrequencyAdjustment(HIAInstrument hiaInstrument)
        {
            // The frequency and level adjustments share the enabled adjustment's feature check,
            // which lets AddIndicatorManagers expect all three together.
            if (hiaInstrument.Has(AudiologyFeature.PersonalVoiceAssistant))
            {
                return TeslaInstrumentBuilder.CreateAdjustmentIfSupportedByCrosDeviceType<FaradayPersonalAssistantReadyToAssistIndicatorFrequencyAdjustment>(hiaInstrument);
            }

            return null;
        }

        protected override HIAInstrumentAdjustmentBase CreatePersonalAssistantReadyToAssistIndicatorLevelAdjustment(HIAInstrument hiaInstrument)
        {
            if (hiaInstrument.Has(AudiologyFeature.PersonalVoiceAssistant))
            {
                return TeslaInstrumentBuilder.CreateAdjustmentIfSupportedByCrosDeviceType<FaradayPersonalAssistantReadyToAssistIndicatorLevelAdjustment>(hiaInstrument);
            }

            return null;
        }

        /// <summary>
        /// The communication-failure trio follows the same pattern and feeds the second indicator
        /// built in AddIndicatorManagers.
        /// </summary>
        protected override HIAInstrumentAdjustmentBase CreatePersonalAssistantCommunicationFailureIndicatorEnabledAdjustment(HIAInstrument hiaInstrument)
        {
            if (hiaInstrument.Has(AudiologyFeature.PersonalVoiceAssistant))
            {
                return TeslaInstrumentBuilder.CreateAdjustmentIfSupportedByCrosDeviceType<FaradayPersonalAssistantCommunicationFailureIndicatorEnabledAdjustment>(hiaInstrument);
            }

            return null;
        }

        protected override HIAInstrumentAdjustmentBase CreatePersonalAssistantCommunicationFailureIndicatorFrequencyAdjustment(HIAInstrument hiaInstrument)
        {
            if (hiaInstrument.Has(AudiologyFeature.PersonalVoiceAssistant))
            {
                return TeslaInstrumentBuilder.CreateAdjustmentIfSupportedByCrosDeviceType<FaradayPersonalAssistantCommunicationFailureIndicatorFrequencyAdjustment>(hiaInstrument);
            }

            return null;
        }

        protected override HIAInstrumentAdjustmentBase CreatePersonalAssistantCommunicationFailureIndicatorLevelAdjustment(HIAInstrument hiaInstrument)
        {
            if (hiaInstrument.Has(AudiologyFeature.PersonalVoiceAssistant))
            {
                return TeslaInstrumentBuilder.CreateAdjustmentIfSupportedByCrosDeviceType<FaradayPersonalAssistantCommunicationFailureIndicatorLevelAdjustment>(hiaInstrument);
            }

            return null;
        }

        protected override void AddIndicatorManagers(HIAInstrument audInst)
        {
            // The base indicators are added first, and the personal-assistant indicators are then
            // appended to the same manager.
            base.AddIndicatorManagers(audInst);

            // Only the enabled key is tested, and the frequency and level entries are read
            // directly after it. They must therefore be registered whenever the enabled one is.
            if (audInst.Adjustments.ContainsKey("PersonalAssistantReadyToAssistIndicatorEnabled"))
            {
                var readyToAssistEnabledAdjustment = audInst.Adjustments["PersonalAssistantReadyToAssistIndicatorEnabled"];
                var readyToAssistFrequencyAdjustment = audInst.Adjustments["PersonalAssistantReadyToAssistIndicatorFrequency"];
                var readyToAssistLevelAdjustment = audInst.Adjustments["PersonalAssistantReadyToAssistIndicatorLevel"];

                // The constructor takes level before frequency, the opposite of the order the
                // entries are read above.
                var readyToAssistIndicator = new PersonalAssistantIndicator(
                    IndicatorID.PersonalAssistantReadyToAssist,
                    readyToAssistEnabledAdjustment,
                    readyToAssistLevelAdjustment,
                    readyToAssistFrequencyAdjustment);
                audInst.IndicatorMgr.Indicators.Add(IndicatorID.PersonalAssistantReadyToAssist, readyToAssistIndicator);
            }

            // Same pattern as above for the communication-failure indicator, with the same
            // requirement that all three keys exist together.
            if (audInst.Adjustments.ContainsKey("PersonalAssistantCommunicationFailureIndicatorEnabled"))
            {
                var communicationFailureEnabledAdjustment = audInst.Adjustments["PersonalAssistantCommunicationFailureIndicatorEnabled"];
                var communicationFailureFrequencyAdjustment = audInst.Adjustments["PersonalAssistantCommunicationFailureIndicatorFrequency"];
                var communicationFailureLevelAdjustment = audInst.Adjustments["PersonalAssistantCommunicationFailureIndicatorLevel"];

                var communicationFailureIndicator = new PersonalAssistantIndicator(
                    IndicatorID.PersonalAssistantCommunicationFailure,
                    communicationFailureEnabledAdjustment,
                    communicationFailureLevelAdjustment,
                    communicationFailureFrequencyAdjustment);
                audInst.IndicatorMgr.Indicators.Add(IndicatorID.PersonalAssistantCommunicationFailure, communicationFailureIndicator);
            }
        }
    }
}
