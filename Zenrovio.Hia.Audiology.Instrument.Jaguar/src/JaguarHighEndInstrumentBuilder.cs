/*
 * Configures which adjustment objects a Jaguar high-end instrument receives by overriding the
 * factory methods of Topaz12InstrumentBuilder. Each override does one of three things: it returns
 * a fixed object, returns null in place of an adjustment, or decides from the instrument
 * definition's circuit or audiology features. The taper lookup and memory type it returns are
 * JaguarHighEndTaperLookup and JaguarMemory, defined next to it. After the base fill step, the
 * fill override registers a memory-naming service. Only for telecoil-capable definitions does it
 * then add wireless, E2E and noise-control-lock beep adjustments.
 */
using System.Collections.Generic;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument.Gorilla;
using Zenrovio.Hia.Audiology.Instrument.Hydra;
using Zenrovio.Hia.Audiology.Instrument.Opal;
using Zenrovio.Hia.Audiology.Instrument.Topaz;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Feature;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Adjustments;
using Zenrovio.Hia.Audiology.Instrument.Impala;
using Zenrovio.Hia.Audiology.Instrument.Jaguar.Adjustments;
using Zenrovio.Hia.Audiology.Instrument.Services;
using Topaz12NXQuietGainReductionAdjustment = Zenrovio.Hia.Audiology.Instrument.Topaz.Adjustments.Topaz12NXQuietGainReductionAdjustment;
using NXVoiceLanguageAdjustment = Zenrovio.Hia.Audiology.Instrument.Topaz.Adjustments.NXVoiceLanguageAdjustment;
using HydraReserveGainAdjustment = Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments.HydraReserveGainAdjustment;
using HIACompressionExpansionTransition =
    Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments.HIACompressionExpansionTransition;

namespace Zenrovio.Hia.Audiology.Instrument.Jaguar
{
    /// <summary>
    /// Subclasses can extend the telecoil-only additions by overriding
    /// GetWirelessCommonAdjustments, which is virtual and yields nothing here.
    /// </summary>
    public class JaguarHighEndInstrumentBuilder : Topaz12InstrumentBuilder
    {
        /// <summary>
        /// Supplies a lookup that sets its own wind noise and dynamic-directionality switching
        /// tapers and passes every other name to the Hydra lookup.
        /// </summary>
        public override HIATaperLookup GetTaperLookup()
        {
            return new JaguarHighEndTaperLookup();
        }

        /// <summary>
        /// A plain HIATruLinkEnabled is returned whatever instrument is passed in.
        /// </summary>
        protected override HIATruLinkEnabled CreateHIATruLinkEnabled(IAudiologyInstrument ai)
        {
            return new HIATruLinkEnabled();
        }

        /// <summary>
        /// JaguarMemory lets memory index 3 give up control of its own enable state when the parent
        /// has an IncludeLastMemoryInRotation adjustment.
        /// </summary>
        protected override HIAMemory CreateMemory(IAudiologyInstrument ai)
        {
            return new JaguarMemory();
        }

        /// <summary>
        /// From here through CreateReminderBeepToneFrequencyAdjustment, standby, self-diagnostic,
        /// volume-control beep and reminder settings all get null instead of an adjustment object,
        /// regardless of the instrument.
        /// </summary>
        protected override HIAStandbyBeepTonesEnabledAdjustment CreateHIAStandbyBeepTonesEnabledAdjustment(IAudiologyInstrument ai)
        {
            return null;
        }

        protected override HIASelfDiagEnable CreateSelfDiagEnableAdjustment()
        {
            return null;
        }

        protected override HIAVolumeControlBeepTonesEnabledAdjustment CreateVCBeepToneEnabledAdjustment(IAudiologyInstrument ai)
        {
            return null;
        }

        protected override HIAVolumeControlBeepTonesFrequencyAdjustment CreateVCBeepToneFrequencyAdjustment(IAudiologyInstrument ai)
        {
            return null;
        }

        protected override HIAVolumeControlBeepTonesLevelAdjustment CreateVCBeepToneLevelAdjustment(IAudiologyInstrument ai)
        {
            return null;
        }

        protected override HIAReminderDateIntervalAdjustment CreateReminderDateIntervalAdjustment()
        {
            return null;
        }

        protected override HIAReminderBeepToneEnabled CreateReminderBeepToneEnabledAdjustment()
        {
            return null;
        }

        protected override HIAReminderBeepToneLevel CreateReminderBeepToneLevelAdjustment()
        {
            return null;
        }

        protected override HIAReminderBeepToneAlert CreateReminderBeepToneAlert()
        {
            return null;
        }

        protected override HIAReminderBeepToneFrequency CreateReminderBeepToneFrequencyAdjustment()
        {
            return null;
        }

        /// <summary>
        /// Expansion attack/release and comfort-clarity settings also get null.
        /// </summary>
        protected override HIACompressionExpansionTransition CreateHIAExpansionAttackRelease(IAudiologyInstrument ai)
        {
            return null;
        }

        protected override HIAComfortClarityAdjustment CreateComfortClarityAdjustment()
        {
            return null;
        }

        /// <summary>
        /// Low-battery alert, voice language and quiet gain reduction are always created; the last
        /// two use the Topaz types aliased in the using block.
        /// </summary>
        protected override HIALowBatteryBeepTonesAlert CreateLowBatteryBeepToneAlert(IAudiologyInstrument ai)
        {
            return new HIALowBatteryBeepTonesAlert();
        }

        protected override HIAVoiceLanguageAdjustment CreateVoiceLanguageAdjustment()
        {
            return new NXVoiceLanguageAdjustment();
        }

        protected override HIAExpansionAdjustment CreateQuietGainReduction()
        {
            return new Topaz12NXQuietGainReductionAdjustment();
        }

        // The HIA builder allows only one of Expansion and QuietGainReduction per memory; this
        // model takes quiet gain reduction, so it creates no Expansion (as Koala does).
        protected override HIAExpansionAdjustment CreateExpansionAdjustment()
        {
            return null;
        }

        /// <summary>
        /// Shutdown tone settings and the noise-only and other-speech attack/release adjustments
        /// all return null.
        /// </summary>
        protected override HIAShutdownToneEnabled CreateShutdownToneEnabled()
        {
            return null;
        }

        protected override HIAShutdownToneFrequency CreateShutdownToneFrequency(HIAInstrument instrument)
        {
            return null;
        }

        protected override HIAShutdownToneLevel CreateShutdownToneLevel()
        {
            return null;
        }

        protected override HIANoiseOnlyAttackRelease CreateHIANoiseOnlyAttackRelease(IAudiologyInstrument ai)
        {
            return null;
        }

        protected override HIAOtherSpeechAttackReleaseAdjustment CreateHIAOtherSpeechAttackReleaseAdjustment(IAudiologyInstrument ai)
        {
            return null;
        }

        /// <summary>
        /// Reserve gain uses the Hydra type aliased at the top of the file.
        /// </summary>
        protected override HIAReserveGainForDRVCAdjustment CreateReserveGainAdjustment(IAudiologyInstrument ai)
        {
            return new HydraReserveGainAdjustment();
        }

        /// <summary>
        /// Created only when the circuit definition reports HapticAndDualSpeaker, otherwise null;
        /// this check reads ai.Definition.CircuitDefinition, while CreateShortPressAdjustment asks
        /// ai.Definition directly.
        /// </summary>
        protected override HIAIncludeLastMemoryInRotation CreateIncludeLastMemoryInRotationAdjustment(IAudiologyInstrument ai)
        {
            if (ai.Definition.CircuitDefinition.SupportsCircuitFeature(CircuitFeatures.HapticAndDualSpeaker))
            {
                return new MorseIncludeLastMemoryInRotationAdjustment();
            }

            return null;
        }

        /// <summary>
        /// Power-on and memory-change beep settings are always created, unlike the volume-control,
        /// reminder and shutdown tones.
        /// </summary>
        protected override HIAPowerOnBeepTonesEnabledAdjustment CreatePowerOnBeepToneEnabledAdjustment(IAudiologyInstrument ai)
        {
            return new HIAPowerOnBeepTonesEnabledAdjustment();
        }

        protected override HIAPowerOnBeepTonesFrequencyAdjustment CreatePowerOnBeepToneFrequencyAdjustment(IAudiologyInstrument ai)
        {
            return new HIAPowerOnBeepTonesFrequencyAdjustment();
        }

        protected override HIAPowerOnBeepTonesLevelAdjustment CreatePowerOnBeepToneLevelAdjustment(IAudiologyInstrument ai)
        {
            return new HIAPowerOnBeepTonesLevelAdjustment();
        }

        protected override HIAPowerOnBeepTonesAlert CreatePowerOnBeepToneAlert(IAudiologyInstrument ai)
        {
            return new HIAPowerOnBeepTonesAlert();
        }

        protected override HIAMemoryChangeBeepTonesAlert CreateMemoryChangeBeepToneAlert(IAudiologyInstrument ai)
        {
            return new HIAMemoryChangeBeepTonesAlert();
        }

        /// <summary>
        /// The three TruLink stream-boost memory-change beep settings are always created and are
        /// typed only as HIAInstrumentAdjustmentBase.
        /// </summary>
        protected override HIAInstrumentAdjustmentBase CreateTruLinkStreamBoostMemoryChangeBeepToneEnabledAdjustment(IAudiologyInstrument ai)
        {
            return new TruLinkStreamBoostMemoryChangeBeepToneEnabled();
        }

        protected override HIAInstrumentAdjustmentBase CreateTruLinkStreamBoostMemoryChangeBeepTonesFrequency(IAudiologyInstrument ai)
        {
            return new TruLinkStreamBoostMemoryChangeBeepToneFrequency();
        }

        protected override HIAInstrumentAdjustmentBase CreateTruLinkStreamBoostMemoryChangeBeepTonesLevel(IAudiologyInstrument ai)
        {
            return new TruLinkStreamBoostMemoryChangeBeepToneLevel();
        }

        protected override HIAAADAvailable CreateHIAAADAvailableAdjustment(IAudiologyInstrument ai)
        {
            return null;
        }

        /// <summary>
        /// Directionality uses the Tatra adjustment for every definition; the definition argument
        /// is not read.
        /// </summary>
        protected override HIAMemoryAdjustmentBase CreateDirectionalAdjustment(AudiologyInstrumentDefinition definition)
        {
            return new TatraDirectionalityAdjustment();
        }

        /// <summary>
        /// Wind noise always gets the EDA variant of the gain reduction adjustment.
        /// </summary>
        protected override HIAWindNoiseGainReductionAdjustment CreateHIAWindNoiseGainReductionAdjustment(IAudiologyInstrument ai)
        {
            return new HIAWindNoiseEDAGainReductionAdjustment(); 
        }

        protected override HIAFBCSensitivityAdjustment CreateHIAFBCSensitivityAdjustment(IAudiologyInstrument ai)
        {
            return new HIAFBCSensitivityAdjustment();
        }

        /// <summary>
        /// Directionality plus exists only for definitions with
        /// AutomaticAdaptiveDirectionalityPlus, while the dynamic switching thresholds below always
        /// return null.
        /// </summary>
        protected override HIADirectionalityPlusAdjustment CreateDirectionalityPlusAdjustment(AudiologyInstrumentDefinition definition)
        {
            if (definition.SupportsAudiologyFeature(AudiologyFeature.AutomaticAdaptiveDirectionalityPlus))
            {
                return new HIADirectionalityPlusAdjustment();
            }

            return null;
        }

        protected override HIADynDirSwitchingThresholds CreateDynDirSwitchingThresholdsAdjustment(IAudiologyInstrument ai)
        {
            return null;
        }

        /// <summary>
        /// Uses the same HapticAndDualSpeaker gate as the last-memory rotation setting; without
        /// that feature the local stays null and null is returned.
        /// </summary>
        protected override HIAGestureShortPress CreateShortPressAdjustment(IAudiologyInstrument ai)
        {
            HIAGestureShortPress shortPress = null;

            if (ai.Definition.SupportsCircuitFeature(CircuitFeatures.HapticAndDualSpeaker))
            {
                shortPress = new JaguarGestureShortPress();
            }

            return shortPress;
        }

        /// <summary>
        /// Extended press and push-and-hold memory switching get null, while the mixed push button
        /// is always created.
        /// </summary>
        protected override HIAGestureExtendedPress CreateExtendedPressAdjustment(IAudiologyInstrument ai)
        {
            return null;
        }

        protected override HIAPushButtonMixed CreatePushButtonMixedAdjustment(IAudiologyInstrument ai)
        {
            return new HIAPushButtonMixed();
        }

        protected override HIAPushAndHoldSwitchMemoriesEnabled CreatePushAndHoldSwitchMemoriesEnabledAdjustment(IAudiologyInstrument ai)
        {
            return null;
        }

        /// <summary>
        /// Because the cast uses as, an instrument that is not a TatraInstrument reaches the
        /// feature builder as null; the literal "Jaguar" is passed alongside it.
        /// </summary>
        protected override ITatraFeatureBuilder CreateFeatureBuilder(IAudiologyInstrument instrument)
        {
            return new TatraInstrumentFeatureBuilder<TatraInstrument>(instrument as TatraInstrument, "Jaguar");
        }

        /// <summary>
        /// Runs the base fill first, then registers an AppleCategoryLogic built from this
        /// instrument as its IMemoryEnvironmentNamingService. The registration comes before the
        /// telecoil check, so every definition gets it.
        /// </summary>
        protected override void FillInstrumentSpecificInstrumentsWithAdjustmentsObjects(AudiologyInstrumentConfig audiologyInstrumentConfig, HIAInstrument audInst)
        {
            base.FillInstrumentSpecificInstrumentsWithAdjustmentsObjects(audiologyInstrumentConfig, audInst);

            IMemoryEnvironmentNamingService categoryLogic = new AppleCategoryLogic(audInst);
            audInst.ExternalServices.RegisterService(categoryLogic);

            // Definitions without Telecoil stop here, so none of the wireless, E2E or
            // noise-control-lock beep adjustments below are added to them.
            if (!audInst.Definition.SupportsAudiologyFeature(AudiologyFeature.Telecoil))
            {
                return;
            }

            // Each adjustment from the virtual hook is added in order; in this class the sequence
            // is empty and the loop runs zero times.
            foreach (HIAInstrumentAdjustmentBase adj in GetWirelessCommonAdjustments())
            {
                HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(adj, audInst);
            }

            // E2E dynamic directionality is added only for telecoil definitions whose circuit also
            // supports E2E.
            if (audInst.Definition.SupportsCircuitFeature(CircuitFeatures.E2E))
            {
                HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(new JaguarE2EDynamicDirectionalityAdjustment(), audInst);
            }

            // The three noise-control-lock beep settings are added to every telecoil definition,
            // after any wireless and E2E adjustments.
            HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(new HIANoiseControlLockBeepToneEnabled(), audInst);
            HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(new HIANoiseControlLockBeepToneFrequency(), audInst);
            HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(new HIANoiseControlLockBeepToneLevel(), audInst);
        }

        //abstract the elements common to wireless code
        protected virtual IEnumerable<HIAInstrumentAdjustmentBase> GetWirelessCommonAdjustments()
        {
            // Returns an empty sequence; an override's items are added only for Telecoil
            // definitions, before the E2E and lock beep adjustments.
            yield break;
        }
    }
}
