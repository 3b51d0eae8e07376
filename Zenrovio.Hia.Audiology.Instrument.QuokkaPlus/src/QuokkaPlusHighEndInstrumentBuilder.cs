/*
 * Builds the adjustments for the high-end Quokka+ model by overriding factory hooks of the Python
 * high-end builder. Each Create method checks feature flags on the instrument and returns a
 * concrete gesture or indicator adjustment, or null when the condition fails. The Tx hooks also
 * require the instrument to be an NFMI receiver, and the three DTMF unlock beep tone hooks return
 * null outright. AddIndicatorManagers reads the personal-assistant adjustments back by name, so it
 * finds them only if they were added to the instrument before it runs, and it groups each enabled,
 * frequency and level trio into one indicator.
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
    /// <summary>
    /// Instrument builder for Quokka+ High End instruments.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class QuokkaPlusHighEndInstrumentBuilder : PythonHighEndInstrumentBuilder
    {
        /// <summary>
        /// Gets the quokka+ high end specific taper lookup.
        /// </summary>
        /// <returns>Quokka+ high end taper lookup object.</returns>
        public override HIATaperLookup GetTaperLookup()
        {
            // A new lookup is returned on each call; it changes only the four noise-reduction
            // tapers listed in QuokkaPlusHighEndTaperLookup and passes every other name to the
            // Python high-end lookup.
            return new QuokkaPlusHighEndTaperLookup();
        }

        /// <summary>
        /// Creates the Tx short press for this device.
        /// </summary>
        /// <param name="ai">The ai.</param>
        /// <returns>Gesture Short Press object</returns>
        protected override HIAGestureShortPress CreateTxShortPressAdjustment(IAudiologyInstrument ai)
        {
            // The value tested here is the RockerSwitch circuit feature of the instrument
            // definition, not a flag on the instrument. Both this and the receiver check below
            // must hold for a short-press object to be returned.
            bool supportsBtLeIntegrate = ai.Definition.SupportsCircuitFeature(CircuitFeatures.RockerSwitch);
            // IsNFMIReceiver decides the Tx case, so a device without the receiver role gets null
            // even when it has the rocker switch.
            bool isRemote = ai.IsNFMIReceiver();
            // The provider is built before the check, so it is constructed even on the path that
            // returns null. It carries the Tx short-press gesture ID and the instrument's
            // audible-feedback setting for user controls.
            var providerRemote = new GestureRockerShortPressInformationProvider(UserControlGesture.RockerTxShortPress, ai.Has(AudiologyFeature.UserControlAudibleFeedback));

            if (supportsBtLeIntegrate && isRemote)
            {
                return new TeslaGestureRockerShortPress(providerRemote);
            }

            // Null means this hook produces no Tx short-press adjustment for the instrument.
            return null;
        }

        /// <summary>
        /// Creates the Tx extended press for this device.
        /// </summary>
        /// <param name="ai">The ai.</param>
        /// <returns>Gesture Extended Press object</returns>
        protected override HIAGestureExtendedPress CreateTxExtendedPressAdjustment(IAudiologyInstrument ai)
        {
            bool supportsBtLeIntegrate = ai.Definition.SupportsCircuitFeature(CircuitFeatures.RockerSwitch);
            bool isRemote = ai.IsNFMIReceiver();

            // This uses the same two conditions as the short-press hook, but as a conditional
            // expression, so the provider is constructed only when both hold.
            return supportsBtLeIntegrate && isRemote ? new TeslaGestureRockerExtendedPress(
                new GestureRockerExtendedPressInformationProvider(UserControlGesture.RockerTxExtendedPress, ai.Has(AudiologyFeature.UserControlAudibleFeedback))) : null;
        }

        // faraday

        /// <summary>
        /// Create Tap Gesture Adjustment
        /// </summary>
        /// <param name="ai">ai</param>
        /// <returns>Adjustments as HiaInstrumentAdjustmentBase</returns>
        protected override HIAGestureTap CreateTapAdjustment(IAudiologyInstrument ai)
        {
            // Only TapUserControl gates the adjustment; the audible-feedback flag is passed into
            // the provider and does not affect whether an adjustment is returned.
            return ai.Has(AudiologyFeature.TapUserControl) ? new FaradayGestureTap(new GestureTapInformationProvider(UserControlGesture.Tap, ai.Has(AudiologyFeature.UserControlAudibleFeedback))) : null;
        }

        /// <summary>
        /// Create Tap Gesture Adjustment
        /// </summary>
        /// <param name="ai">ai</param>
        /// <returns>Adjustments as HiaInstrumentAdjustmentBase</returns>
        protected override HIAGestureTapE2E CreateTapE2EAdjustment(IAudiologyInstrument ai)
        {
            // The end-to-end variant names its provider with a string instead of a
            // UserControlGesture value and takes no audible-feedback flag.
            return ai.Has(AudiologyFeature.TapUserControl) ? new FaradayGestureTapE2E(new GestureTapE2EInformationProvider("GestureTapE2E")) : null;
        }

        /// <summary>
        /// Create Tx Tap Gesture Adjustment
        /// </summary>
        /// <param name="ai">Audiology Instrument</param>
        /// <returns>Adjustments as HiaInstrumentAdjustmentBase</returns>
        protected override HIAGestureTap CreateTxTapAdjustment(IAudiologyInstrument ai)
        {
            // A Tx tap needs both the tap feature and the NFMI receiver role, and it uses the
            // TxTap gesture ID instead of Tap. A tap-capable non-receiver therefore gets only the
            // plain tap from CreateTapAdjustment.
            return ai.Has(AudiologyFeature.TapUserControl) && ai.IsNFMIReceiver() ?
                new FaradayGestureTap(new GestureTapInformationProvider(UserControlGesture.TxTap, ai.Has(AudiologyFeature.UserControlAudibleFeedback))) : null;
        }

        /// <summary>
        /// Create Tx Tap Gesture Adjustment
        /// </summary>
        /// <param name="ai">Audiology Instrument</param>
        /// <returns>Adjustments as HiaInstrumentAdjustmentBase</returns>
        protected override HIAGestureTapE2E CreateTxTapE2EAdjustment(IAudiologyInstrument ai)
        {
            // Same as CreateTapE2EAdjustment with the extra receiver check and its own provider
            // name string.
            return ai.Has(AudiologyFeature.TapUserControl) && ai.IsNFMIReceiver() ? new FaradayGestureTapE2E(new GestureTapE2EInformationProvider("GestureTxTapE2E")) : null;
        }

        /// <summary>
        /// Create DTMF Unlock Beep Tone Frequency Adjustment
        /// </summary>
        /// <param name="ai">Audiology Instrument</param>
        /// <returns>Adjustments as HiaInstrumentAdjustmentBase</returns>
        protected override HIADTMFUnlockBeepToneFrequency CreateDTMFUnlockBeepToneFrequencyAdjustment(IAudiologyInstrument ai)
        {
            // The frequency, level and enabled DTMF unlock beep tone hooks all return null
            // whatever features the instrument has.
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
            // Each of the six personal-assistant hooks first requires PersonalVoiceAssistant. If
            // it is present, the instrument and the Faraday adjustment type to build go to the
            // generic helper on TeslaInstrumentBuilder, and its result is returned unchanged.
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
            // The communication-failure trio uses the same feature gate as the ready-to-assist
            // trio; any further filtering is left to the shared helper.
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
            // Base indicators are registered first, and the personal-assistant indicators are then
            // added to the same IndicatorMgr.
            base.AddIndicatorManagers(audInst);

            // personal assistant (readyToAssistIndicator)
            if (audInst.Adjustments.ContainsKey("PersonalAssistantReadyToAssistIndicatorEnabled"))
            {
                // Only the Enabled key is tested; Frequency and Level are read without a check, so
                // they must have been created whenever Enabled was.
                var enabled = audInst.Adjustments["PersonalAssistantReadyToAssistIndicatorEnabled"];
                var frequency = audInst.Adjustments["PersonalAssistantReadyToAssistIndicatorFrequency"];
                var level = audInst.Adjustments["PersonalAssistantReadyToAssistIndicatorLevel"];
                // The constructor takes level before frequency, the reverse of the order in which
                // they were read. Swapping the arguments would silently mix up the two
                // adjustments.
                var rtaIndicator = new PersonalAssistantIndicator(IndicatorID.PersonalAssistantReadyToAssist, enabled, level, frequency);

                // The indicator is keyed by the same IndicatorID that is passed to its
                // constructor.
                audInst.IndicatorMgr.Indicators.Add(IndicatorID.PersonalAssistantReadyToAssist, rtaIndicator);
            }

            // The communication-failure indicator is checked on its own, so an instrument can end
            // up with either, both or neither personal-assistant indicator.
            if (audInst.Adjustments.ContainsKey("PersonalAssistantCommunicationFailureIndicatorEnabled"))
            {
                var enabled = audInst.Adjustments["PersonalAssistantCommunicationFailureIndicatorEnabled"];
                var frequency = audInst.Adjustments["PersonalAssistantCommunicationFailureIndicatorFrequency"];
                var level = audInst.Adjustments["PersonalAssistantCommunicationFailureIndicatorLevel"];
                var commFailureIndicator = new PersonalAssistantIndicator(IndicatorID.PersonalAssistantCommunicationFailure, enabled, level, frequency);

                audInst.IndicatorMgr.Indicators.Add(IndicatorID.PersonalAssistantCommunicationFailure, commFailureIndicator);
            }
        }
    }
}
