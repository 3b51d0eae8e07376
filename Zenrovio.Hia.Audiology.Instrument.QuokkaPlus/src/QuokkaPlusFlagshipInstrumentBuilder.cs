/*
 * Specializes the Python flagship instrument builder for the QuokkaPlus flagship model. Compared
 * with the entry-level QuokkaPlus builder, it adds four transmit-side hooks. The rocker short and
 * extended press hooks are gated on the RockerSwitch circuit feature together with IsNFMIReceiver.
 * The Tx tap and Tx tap end-to-end hooks are gated on TapUserControl together with IsNFMIReceiver.
 * The plain tap, DTMF, personal assistant and indicator hooks repeat the entry-level builder line
 * for line, so the two builders have to be edited in step. Tapers come from the five-point
 * flagship QuokkaPlus lookup.
 */
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument.Python;
using Zenrovio.Hia.Audiology.InstrumentBase.Faraday.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Indicators;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments;
using System.Reflection;

namespace Zenrovio.Hia.Audiology.Instrument.QuokkaPlus
{
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class QuokkaPlusFlagshipInstrumentBuilder : PythonFlagshipInstrumentBuilder
    {
        /// <summary>
        /// A fresh QuokkaPlusFlagshipTaperLookup on each call, carrying the five-point tapers for
        /// the MNR and BNR channel 1 adjustments.
        /// </summary>
        public override HIATaperLookup GetTaperLookup()
        {
            return new QuokkaPlusFlagshipTaperLookup();
        }

        /// <summary>
        /// Returns a rocker short press adjustment only when the definition supports the
        /// RockerSwitch circuit feature and the instrument is an NFMI receiver; if either is false,
        /// the result is null. Unlike the extended press hook, the information provider is created
        /// before the check, so it is built even on calls that return null.
        /// </summary>
        protected override HIAGestureShortPress CreateTxShortPressAdjustment(IAudiologyInstrument ai)
        {
            bool supportsHearingEnhancementOff =
                ai.Definition.SupportsCircuitFeature(CircuitFeatures.RockerSwitch);

            bool isRfModel = ai.IsNFMIReceiver();

            GestureRockerShortPressInformationProvider informationProvider =
                new GestureRockerShortPressInformationProvider(UserControlGesture.RockerTxShortPress,
                    ai.Has(AudiologyFeature.UserControlAudibleFeedback));
            if (supportsHearingEnhancementOff && isRfModel)
            {
                TeslaGestureRockerShortPress teslaGestureShortPress = new TeslaGestureRockerShortPress(informationProvider);
                return teslaGestureShortPress;
            }

            return null;
        }

        /// <summary>
        /// Same two conditions as the short press hook. Here the provider, with the
        /// RockerExtendedPress gesture and the feedback flag, is built only once both conditions
        /// hold.
        /// </summary>
        protected override HIAGestureExtendedPress CreateTxExtendedPressAdjustment(IAudiologyInstrument ai)
        {
            bool supportsHearingEnhancementOff =
                ai.Definition.SupportsCircuitFeature(CircuitFeatures.RockerSwitch);

            bool isRfModel = ai.IsNFMIReceiver();

            if (supportsHearingEnhancementOff && isRfModel)
            {
                GestureRockerExtendedPressInformationProvider informationProvider =
                    new GestureRockerExtendedPressInformationProvider(UserControlGesture.RockerExtendedPress,
                        ai.Has(AudiologyFeature.UserControlAudibleFeedback));
                TeslaGestureRockerExtendedPress teslaGestureExtendedPress = new TeslaGestureRockerExtendedPress(informationProvider);
                return teslaGestureExtendedPress;
            }

            return null;
        }

        /// <summary>
        /// Identical to the entry-level builder. TapUserControl alone gates the plain tap, with no
        /// receiver check, so the adjustment is built even when IsNFMIReceiver is false.
        /// </summary>
        protected override HIAGestureTap CreateTapAdjustment(IAudiologyInstrument ai)
        {
            bool includesGestures = ai.Has(AudiologyFeature.TapUserControl);

            if (includesGestures)
            {
                GestureTapInformationProvider tapInformationProvider = 
                    new GestureTapInformationProvider(UserControlGesture.Tap,
                    ai.Has(AudiologyFeature.UserControlAudibleFeedback));
                FaradayGestureTap teslaGestureTap = new FaradayGestureTap(tapInformationProvider);
                return teslaGestureTap;
            }

            return null;
        }

        /// <summary>
        /// Plain tap end-to-end adjustment, named GestureTapE2E, under the same TapUserControl-only
        /// gate.
        /// </summary>
        protected override HIAGestureTapE2E CreateTapE2EAdjustment(IAudiologyInstrument ai)
        {
            bool includesGestures = ai.Has(AudiologyFeature.TapUserControl);

            if (includesGestures)
            {
                GestureTapE2EInformationProvider tapE2EInformationProvider = new GestureTapE2EInformationProvider("GestureTapE2E");
                FaradayGestureTapE2E teslaGestureTapE2E = new FaradayGestureTapE2E(tapE2EInformationProvider);
                return teslaGestureTapE2E;
            }

            return null;
        }

        /// <summary>
        /// The Tx tap needs both TapUserControl and IsNFMIReceiver; the short-circuit &amp;&amp;
        /// skips the receiver check when the feature is absent. Apart from that gate, it differs
        /// from CreateTapAdjustment only in passing the TxTap gesture.
        /// </summary>
        protected override HIAGestureTap CreateTxTapAdjustment(IAudiologyInstrument ai)
        {
            bool hasTxTapGesture = ai.Has(AudiologyFeature.TapUserControl) && ai.IsNFMIReceiver();

            if (hasTxTapGesture)
            {
                GestureTapInformationProvider tapInformationProvider =
                    new GestureTapInformationProvider(UserControlGesture.TxTap,
                    ai.Has(AudiologyFeature.UserControlAudibleFeedback));
                FaradayGestureTap faradayGestureTap = new FaradayGestureTap(tapInformationProvider);
                return faradayGestureTap;
            }

            return null;
        }

        /// <summary>
        /// Same gate as CreateTxTapAdjustment. The provider name GestureTxTapE2E is the only thing
        /// that distinguishes it from the plain tap end-to-end adjustment.
        /// </summary>
        protected override HIAGestureTapE2E CreateTxTapE2EAdjustment(IAudiologyInstrument ai)
        {
            bool hasTxTapGesture = ai.Has(AudiologyFeature.TapUserControl) && ai.IsNFMIReceiver();

            if (hasTxTapGesture)
            {
                GestureTapE2EInformationProvider tapE2EInformationProvider = new GestureTapE2EInformationProvider("GestureTxTapE2E");
                FaradayGestureTapE2E faradayGestureTapE2E = new FaradayGestureTapE2E(tapE2EInformationProvider);
                return faradayGestureTapE2E;
            }

            return null;
        }

        /// <summary>
        /// As in the entry-level builder, the DTMF unlock beep tone hooks supply no adjustment for
        /// any instrument.
        /// </summary>
        protected override HIADTMFUnlockBeepToneFrequency CreateDTMFUnlockBeepToneFrequencyAdjustment(IAudiologyInstrument ai)
        {
            return null;
        }

        protected override HIADTMFUnlockBeepToneLevel CreateDTMFUnlockBeepToneLevelAdjustment(IAudiologyInstrument ai)
        {
            return null;
        }

        protected override HIADTMFUnlockBeepToneEnabled CreateDTMFUnlockBeepToneEnabledAdjustment(IAudiologyInstrument ai)
        {
            return null;
        }

        /// <summary>
        /// The six personal assistant hooks return null without PersonalVoiceAssistant. Otherwise
        /// they return whatever TeslaInstrumentBuilder's generic
        /// CreateAdjustmentIfSupportedByCrosDeviceType helper yields for the Faraday adjustment
        /// type given as the type argument.
        /// </summary>
        protected override HIAInstrumentAdjustmentBase CreatePersonalAssistantReadyToAssistIndicatorEnabledAdjustment(HIAInstrument hiaInstrument)
        {
            if (hiaInstrument.Has(AudiologyFeature.PersonalVoiceAssistant))
            {
                return TeslaInstrumentBuilder.CreateAdjustmentIfSupportedByCrosDeviceType<FaradayPersonalAssistantReadyToAssistIndicatorEnabledAdjustment>(hiaInstrument);
            }

            return null;
        }

        protected override HIAInstrumentAdjustmentBase CreatePersonalAssistantReadyToAssistIndicatorFrequencyAdjustment(HIAInstrument hiaInstrument)
        {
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

        /// <summary>
        /// After the base setup, adds the ready-to-assist and communication failure indicators,
        /// each only if its enabled adjustment is in the collection. The frequency and level
        /// entries of a group are read without a presence check, so all three names of a group must
        /// be registered together.
        /// </summary>
        protected override void AddIndicatorManagers(HIAInstrument audInst)
        {
            base.AddIndicatorManagers(audInst);

            const string readyAdjustmentName = "PersonalAssistantReadyToAssistIndicatorEnabled";
            const string frequencyAdjustmentName = "PersonalAssistantReadyToAssistIndicatorFrequency";
            const string levelAdjustmentName = "PersonalAssistantReadyToAssistIndicatorLevel";

            if (audInst.Adjustments.ContainsKey(readyAdjustmentName))
            {
                IInstrumentAdjustment readyAdjustment = audInst.Adjustments[readyAdjustmentName];
                IInstrumentAdjustment frequencyAdjustment = audInst.Adjustments[frequencyAdjustmentName];
                IInstrumentAdjustment levelAdjustment = audInst.Adjustments[levelAdjustmentName];

                // Level is passed before frequency, the reverse of the lookup order above.
                PersonalAssistantIndicator personalAssistantReadyIndicator = new PersonalAssistantIndicator(IndicatorID.PersonalAssistantReadyToAssist, readyAdjustment, levelAdjustment, frequencyAdjustment);
                audInst.IndicatorMgr.Indicators.Add(IndicatorID.PersonalAssistantReadyToAssist, personalAssistantReadyIndicator);
            }

            const string paCommFailureAdjustmentName = "PersonalAssistantCommunicationFailureIndicatorEnabled";
            const string paCommFailureFrequencyAdjustmentName = "PersonalAssistantCommunicationFailureIndicatorFrequency";
            const string paCommFailureLevelAdjustmentName = "PersonalAssistantCommunicationFailureIndicatorLevel";

            // Checked independently of the ready-to-assist group, so either indicator can be added
            // without the other.
            if (audInst.Adjustments.ContainsKey(paCommFailureAdjustmentName))
            {
                IInstrumentAdjustment paCommFailureAdjustment = audInst.Adjustments[paCommFailureAdjustmentName];
                IInstrumentAdjustment paCommFailureFrequencyAdjustment = audInst.Adjustments[paCommFailureFrequencyAdjustmentName];
                IInstrumentAdjustment paCommFailureLevelAdjustment = audInst.Adjustments[paCommFailureLevelAdjustmentName];

                PersonalAssistantIndicator personalAssistantCommFailureIndicator = new PersonalAssistantIndicator(IndicatorID.PersonalAssistantCommunicationFailure, paCommFailureAdjustment, paCommFailureLevelAdjustment, paCommFailureFrequencyAdjustment);
                audInst.IndicatorMgr.Indicators.Add(IndicatorID.PersonalAssistantCommunicationFailure, personalAssistantCommFailureIndicator);
            }
        }
    }
}
