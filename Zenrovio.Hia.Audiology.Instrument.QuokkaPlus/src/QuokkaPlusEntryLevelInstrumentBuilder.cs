/*
 * Specializes the Python entry-level instrument builder for the QuokkaPlus entry-level model by
 * overriding its factory hooks. Tap and tap end-to-end adjustments are created only when the
 * instrument has the TapUserControl feature. The three DTMF unlock beep tone hooks never supply an
 * adjustment. The six personal assistant indicator hooks are gated on PersonalVoiceAssistant
 * before a shared TeslaInstrumentBuilder helper is called. AddIndicatorManagers reads personal
 * assistant adjustments by name from the instrument's Adjustments collection, so it relies on them
 * having been added before it runs, and wraps each complete group into an indicator.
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
    public class QuokkaPlusEntryLevelInstrumentBuilder : PythonEntryLevelInstrumentBuilder
    {
        /// <summary>
        /// Returns a new QuokkaPlusEntryLevelTaperLookup on each call, so its tapers for the four
        /// MNR and BNR channel 1 adjustments replace the Python entry-level ones, while every other
        /// name still falls through to the Python lookup.
        /// </summary>
        public override HIATaperLookup GetTaperLookup()
        {
            return new QuokkaPlusEntryLevelTaperLookup();
        }

        /// <summary>
        /// Builds the tap gesture adjustment only when the instrument has TapUserControl, otherwise
        /// returns null. The information provider pairs the Tap gesture with whether
        /// UserControlAudibleFeedback is present, and that flag is read once here, when the
        /// adjustment is built.
        /// </summary>
        protected override HIAGestureTap CreateTapAdjustment(IAudiologyInstrument ai)
        {
            bool includesGestures = ai.Has(AudiologyFeature.TapUserControl);

            if (includesGestures)
            {
                GestureTapInformationProvider tapInformationProvider = new GestureTapInformationProvider(UserControlGesture.Tap,
                    ai.Has(AudiologyFeature.UserControlAudibleFeedback));
                FaradayGestureTap teslaGestureTap = new FaradayGestureTap(tapInformationProvider);
                return teslaGestureTap;
            }

            return null;
        }

        /// <summary>
        /// Same TapUserControl gate as CreateTapAdjustment. The end-to-end provider is identified
        /// only by the name GestureTapE2E and takes no feedback flag.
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
        /// The three DTMF unlock beep tone hooks return null for every instrument, whatever its
        /// features, so this model gets no adjustment from them.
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
        /// Each of the six personal assistant hooks follows one pattern. It returns null unless the
        /// instrument has PersonalVoiceAssistant. Otherwise it returns whatever
        /// TeslaInstrumentBuilder's generic CreateAdjustmentIfSupportedByCrosDeviceType helper
        /// yields for the Faraday adjustment type given as its type argument. The feature check
        /// always comes first, so the helper is never reached without the feature.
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
        /// Runs the base indicator setup first, then adds up to two personal assistant indicators.
        /// Each group is detected only by its enabled adjustment name. Its frequency and level
        /// adjustments are then read with the indexer without any presence check, so all three
        /// adjustments of a group have to be registered together.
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

                // Note the argument order: level is passed before frequency, the reverse of the
                // lookup order just above.
                PersonalAssistantIndicator personalAssistantReadyIndicator = new PersonalAssistantIndicator(IndicatorID.PersonalAssistantReadyToAssist, readyAdjustment, levelAdjustment, frequencyAdjustment);
                // The indicator is keyed by the same IndicatorID it was constructed with.
                audInst.IndicatorMgr.Indicators.Add(IndicatorID.PersonalAssistantReadyToAssist, personalAssistantReadyIndicator);
            }

            const string paCommFailureAdjustmentName = "PersonalAssistantCommunicationFailureIndicatorEnabled";
            const string paCommFailureFrequencyAdjustmentName = "PersonalAssistantCommunicationFailureIndicatorFrequency";
            const string paCommFailureLevelAdjustmentName = "PersonalAssistantCommunicationFailureIndicatorLevel";

            // The communication failure group is checked independently of the ready-to-assist
            // group, so an instrument can end up with either indicator, both or neither.
            if (audInst.Adjustments.ContainsKey(paCommFailureAdjustmentName))
            {
                IInstrumentAdjustment paCommFailureAdjustment = audInst.Adjustments[paCommFailureAdjustmentName];
                IInstrumentAdjustment paCommFailureFrequencyAdjustment = audInst.Adjustments[paCommFailureFrequencyAdjustmentName];
                IInstrumentAdjustment paCommFailureLevelAdjustment = audInst.Adjustments[paCommFailureLevelAdjustmentName];

                // As above, level precedes frequency in the constructor arguments.
                PersonalAssistantIndicator personalAssistantCommFailureIndicator = new PersonalAssistantIndicator(IndicatorID.PersonalAssistantCommunicationFailure, paCommFailureAdjustment, paCommFailureLevelAdjustment, paCommFailureFrequencyAdjustment);
                audInst.IndicatorMgr.Indicators.Add(IndicatorID.PersonalAssistantCommunicationFailure, personalAssistantCommFailureIndicator);
            }
        }
    }
}
