/*
 * Builds the adjustments for the low-end Quokka+ model on top of the Python low-end builder, using
 * the same feature-gated hooks as the high-end builder but with no Tx rocker-press or Tx tap
 * overrides of its own. Tap gestures need TapUserControl, the DTMF unlock beep tone hooks return
 * null, and the six personal-assistant hooks need PersonalVoiceAssistant before they hand off to
 * the shared Tesla helper. AddIndicatorManagers then reads the created adjustments by name and
 * groups them into two indicators.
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
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class QuokkaPlusLowEndInstrumentBuilder : PythonLowEndInstrumentBuilder
    {
        /// <summary>
        /// Returns a new low-end lookup whose four noise-reduction tables have two entries each,
        /// one fewer than the high-end tables.
        /// </summary>
        public override HIATaperLookup GetTaperLookup()
        {
            return new QuokkaPlusLowEndTaperLookup();
        }

        // faraday

        /// <summary>
        /// Create Tap Gesture Adjustment
        /// </summary>
        /// <param name="ai">ai</param>
        /// <returns>Adjustments as HiaInstrumentAdjustmentBase</returns>
        protected override HIAGestureTap CreateTapAdjustment(IAudiologyInstrument ai)
        {
            // Only TapUserControl decides whether an adjustment exists; the audible-feedback flag
            // only configures the provider.
            return ai.Has(AudiologyFeature.TapUserControl) ? new FaradayGestureTap(new GestureTapInformationProvider(UserControlGesture.Tap, ai.Has(AudiologyFeature.UserControlAudibleFeedback))) : null;
        }

        /// <summary>
        /// Create Tap Gesture Adjustment
        /// </summary>
        /// <param name="ai">ai</param>
        /// <returns>Adjustments as HiaInstrumentAdjustmentBase</returns>
        protected override HIAGestureTapE2E CreateTapE2EAdjustment(IAudiologyInstrument ai)
        {
            // The provider is named by a string and gets no audible-feedback flag, unlike the
            // plain tap provider above.
            return ai.Has(AudiologyFeature.TapUserControl) ? new FaradayGestureTapE2E(new GestureTapE2EInformationProvider("GestureTapE2E")) : null;
        }

        /// <summary>
        /// Create DTMF Unlock Beep Tone Frequency Adjustment
        /// </summary>
        /// <param name="ai">Audiology Instrument</param>
        /// <returns>Adjustments as HiaInstrumentAdjustmentBase</returns>
        protected override HIADTMFUnlockBeepToneFrequency CreateDTMFUnlockBeepToneFrequencyAdjustment(IAudiologyInstrument ai)
        {
            // All three DTMF unlock beep tone hooks return null whatever the instrument's
            // features.
            return null;
        }

        /// <summary>
        /// Create DTMF Unlock Beep Tone Level Adjustment
        /// </summary>
        /// <param name="ai">Audiology Instrument</param>
        /// <returns>Adjustments as HiaInstrumentAdjustmentBase</returns>
        protected override HIADTMFUnlockBeepToneLevel CreateDTMFUnlockBeepToneLevelAdjustment(IAudiologyInstrument ai)
        {
            return null;
        }

        /// <summary>
        /// Create DTMF Unlock Beep Tone Enabled Adjustment
        /// </summary>
        /// <param name="ai">Audiology Instrument</param>
        /// <returns>Adjustments as HiaInstrumentAdjustmentBase</returns>
        protected override HIADTMFUnlockBeepToneEnabled CreateDTMFUnlockBeepToneEnabledAdjustment(IAudiologyInstrument ai)
        {
            return null;
        }

        /// <inheritdoc />
        protected override HIAInstrumentAdjustmentBase CreatePersonalAssistantReadyToAssistIndicatorEnabledAdjustment(HIAInstrument hiaInstrument)
        {
            // The PersonalVoiceAssistant flag gates each of the six hooks; when it is set, the
            // static Tesla helper builds the given Faraday type, and its result, null included, is
            // returned unchanged.
            return hiaInstrument.Has(AudiologyFeature.PersonalVoiceAssistant) ?
                TeslaInstrumentBuilder.CreateAdjustmentIfSupportedByCrosDeviceType<FaradayPersonalAssistantReadyToAssistIndicatorEnabledAdjustment>(hiaInstrument) : null;
        }

        /// <inheritdoc />
        protected override HIAInstrumentAdjustmentBase CreatePersonalAssistantReadyToAssistIndicatorFrequencyAdjustment(HIAInstrument hiaInstrument)
        {
            return hiaInstrument.Has(AudiologyFeature.PersonalVoiceAssistant) ?
                TeslaInstrumentBuilder.CreateAdjustmentIfSupportedByCrosDeviceType<FaradayPersonalAssistantReadyToAssistIndicatorFrequencyAdjustment>(hiaInstrument) : null;
        }

        /// <inheritdoc />
        protected override HIAInstrumentAdjustmentBase CreatePersonalAssistantReadyToAssistIndicatorLevelAdjustment(HIAInstrument hiaInstrument)
        {
            return hiaInstrument.Has(AudiologyFeature.PersonalVoiceAssistant) ?
                TeslaInstrumentBuilder.CreateAdjustmentIfSupportedByCrosDeviceType<FaradayPersonalAssistantReadyToAssistIndicatorLevelAdjustment>(hiaInstrument) : null;
        }

        /// <inheritdoc />
        protected override HIAInstrumentAdjustmentBase CreatePersonalAssistantCommunicationFailureIndicatorEnabledAdjustment(HIAInstrument hiaInstrument)
        {
            // The communication-failure trio uses the same gate, so the flag alone never separates
            // it from the ready-to-assist trio.
            return hiaInstrument.Has(AudiologyFeature.PersonalVoiceAssistant) ?
                TeslaInstrumentBuilder.CreateAdjustmentIfSupportedByCrosDeviceType<FaradayPersonalAssistantCommunicationFailureIndicatorEnabledAdjustment>(hiaInstrument) : null;
        }

        /// <inheritdoc />
        protected override HIAInstrumentAdjustmentBase CreatePersonalAssistantCommunicationFailureIndicatorFrequencyAdjustment(HIAInstrument hiaInstrument)
        {
            return hiaInstrument.Has(AudiologyFeature.PersonalVoiceAssistant) ?
                TeslaInstrumentBuilder.CreateAdjustmentIfSupportedByCrosDeviceType<FaradayPersonalAssistantCommunicationFailureIndicatorFrequencyAdjustment>(hiaInstrument) : null;
        }

        /// <inheritdoc />
        protected override HIAInstrumentAdjustmentBase CreatePersonalAssistantCommunicationFailureIndicatorLevelAdjustment(HIAInstrument hiaInstrument)
        {
            return hiaInstrument.Has(AudiologyFeature.PersonalVoiceAssistant) ?
                TeslaInstrumentBuilder.CreateAdjustmentIfSupportedByCrosDeviceType<FaradayPersonalAssistantCommunicationFailureIndicatorLevelAdjustment>(hiaInstrument) : null;
        }

        /// <inheritdoc />
        protected override void AddIndicatorManagers(HIAInstrument audInst)
        {
            // The base registration runs first; the personal-assistant indicators are then added
            // to the same IndicatorMgr.
            base.AddIndicatorManagers(audInst);

            // personal assistant (readyToAssistIndicator)
            if (audInst.Adjustments.ContainsKey("PersonalAssistantReadyToAssistIndicatorEnabled"))
            {
                // Only Enabled is checked; Frequency and Level are indexed directly and must exist
                // whenever Enabled does.
                var enabled = audInst.Adjustments["PersonalAssistantReadyToAssistIndicatorEnabled"];
                var frequency = audInst.Adjustments["PersonalAssistantReadyToAssistIndicatorFrequency"];
                var level = audInst.Adjustments["PersonalAssistantReadyToAssistIndicatorLevel"];
                // The arguments are passed as level then frequency, not in the order they were
                // read; keep this order when editing.
                var rtaIndicator = new PersonalAssistantIndicator(IndicatorID.PersonalAssistantReadyToAssist, enabled, level, frequency);

                audInst.IndicatorMgr.Indicators.Add(IndicatorID.PersonalAssistantReadyToAssist, rtaIndicator);
            }

            // This check is separate from the first one, so each indicator is added only when its
            // own Enabled adjustment was created.
            if (audInst.Adjustments.ContainsKey("PersonalAssistantCommunicationFailureIndicatorEnabled"))
            {
                var enabled = audInst.Adjustments["PersonalAssistantCommunicationFailureIndicatorEnabled"];
                var frequency = audInst.Adjustments["PersonalAssistantCommunicationFailureIndicatorFrequency"];
                var level = audInst.Adjustments["PersonalAssistantCommunicationFailureIndicatorLevel"];
                var commFailureIndicator = new PersonalAssistantIndicator(IndicatorID.PersonalAssistantCommunicationFailure, enabled, level, frequency);

                // Registered under the same ID that the indicator was constructed with.
                audInst.IndicatorMgr.Indicators.Add(IndicatorID.PersonalAssistantCommunicationFailure, commFailureIndicator);
            }
        }
    }
}
