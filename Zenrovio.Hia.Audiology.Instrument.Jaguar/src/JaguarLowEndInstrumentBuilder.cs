/*
 * Configures a Jaguar low-end instrument on top of the Topaz6 builder, overriding its factory
 * hooks to return either new adjustment objects or null. The hooks match the entry-level builder
 * except in three places. Tapers come from JaguarLowEndTaperLookup, which gives both wind-noise
 * gain reduction names a two-point 0 to 0.125 taper. Directionality uses
 * TatraDirectionalityAdjustment. An ATR enabled adjustment is supplied. The fill step calls the
 * base first, then registers a memory-environment naming service and, for wireless-controller
 * instruments, appends subclass-supplied adjustments followed by three noise-control lock tones.
 */
using System.Collections.Generic;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument.Gorilla;
using Zenrovio.Hia.Audiology.Instrument.Hydra;
using Zenrovio.Hia.Audiology.Instrument.Opal;
using Zenrovio.Hia.Audiology.Instrument.Services;
using Zenrovio.Hia.Audiology.Instrument.Topaz;
using Zenrovio.Hia.Audiology.Instrument.Topaz.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Adjustments;

namespace Zenrovio.Hia.Audiology.Instrument.Jaguar
{
    public class JaguarLowEndInstrumentBuilder : Topaz6InstrumentBuilder
    {
        #region HIA Implementation

        /// <summary>
        /// Returns a new JaguarLowEndTaperLookup each call. Its shown overrides give both
        /// wind-noise gain reduction names a 0 to 0.125 taper and send all other names to the
        /// Gorilla low-end lookup.
        /// </summary>
        public override HIATaperLookup GetTaperLookup()
        {
            return new JaguarLowEndTaperLookup();
        }

        /// <summary>
        /// Always a default HIATruLinkEnabled; ai is not read.
        /// </summary>
        protected override HIATruLinkEnabled CreateHIATruLinkEnabled(IAudiologyInstrument ai)
        {
            return new HIATruLinkEnabled();
        }

        /// <summary>
        /// Every memory is a new JaguarMemory, whatever the instrument definition.
        /// </summary>
        protected override HIAMemory CreateMemory(IAudiologyInstrument ai)
        {
            return new JaguarMemory();
        }

        #region Enablers

        /// <summary>
        /// Returns null, so no standby beep-tone adjustment comes from this builder. The following
        /// null hooks likewise ignore their arguments.
        /// </summary>
        protected override HIAStandbyBeepTonesEnabledAdjustment CreateHIAStandbyBeepTonesEnabledAdjustment(IAudiologyInstrument ai)
        {
            return null;
        }

        protected override HIASelfDiagEnable CreateSelfDiagEnableAdjustment()
        {
            return null;
        }

        /// <summary>
        /// No volume-control beep-tone enable, frequency or level adjustment is supplied; all three
        /// return null.
        /// </summary>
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

        /// <summary>
        /// All five reminder hooks return null, so reminders get no interval, tone, level, alert or
        /// frequency object here.
        /// </summary>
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
        /// Expansion attack/release and comfort/clarity both return null.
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
        /// Low-battery alerts are always supplied as default objects.
        /// </summary>
        protected override HIALowBatteryBeepTonesAlert CreateLowBatteryBeepToneAlert(IAudiologyInstrument ai)
        {
            return new HIALowBatteryBeepTonesAlert();
        }

        /// <summary>
        /// Voice language uses NXVoiceLanguageAdjustment; with no instrument argument, every
        /// instrument built here gets the same type.
        /// </summary>
        protected override HIAVoiceLanguageAdjustment CreateVoiceLanguageAdjustment()
        {
            return new NXVoiceLanguageAdjustment();
        }

        /// <summary>
        /// The shutdown-tone enable, frequency and level hooks all return null; the frequency hook
        /// does not read its instrument.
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

        /// <summary>
        /// Reserve gain uses the Hydra adjustment type for every instrument.
        /// </summary>
        protected override HIAReserveGainForDRVCAdjustment CreateReserveGainAdjustment(IAudiologyInstrument ai)
        {
            return new HydraReserveGainAdjustment();
        }

        protected override HIAIncludeLastMemoryInRotation CreateIncludeLastMemoryInRotationAdjustment(IAudiologyInstrument ai)
        {
            // Yields the Morse include-last-memory adjustment only when
            // Definition.CircuitDefinition reports the Morse circuit feature, and null otherwise.
            // The short-press hook below checks Definition itself rather than CircuitDefinition.
            return ai.Definition.CircuitDefinition.SupportsCircuitFeature(CircuitFeatures.MorseCircuit) ? new MorseIncludeLastMemoryInRotationAdjustment() : null;
        }

        /// <summary>
        /// Each of the four power-on beep-tone hooks returns a fresh default object without
        /// conditions.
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

        /// <summary>
        /// Memory-change alerts are always supplied.
        /// </summary>
        protected override HIAMemoryChangeBeepTonesAlert CreateMemoryChangeBeepToneAlert(IAudiologyInstrument ai)
        {
            return new HIAMemoryChangeBeepTonesAlert();
        }

        /// <summary>
        /// The stream-boost memory-change enable, frequency and level hooks are typed to the
        /// general adjustment base and always return new objects.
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

        #endregion

        #region AAD

        /// <summary>
        /// No AAD-available adjustment is supplied; the hook returns null.
        /// </summary>
        protected override HIAAADAvailable CreateHIAAADAvailableAdjustment(IAudiologyInstrument ai)
        {
            return null;
        }

        #endregion

        #region Features

        protected override HIAMemoryAdjustmentBase CreateDirectionalAdjustment(AudiologyInstrumentDefinition definition)
        {
            // Directionality always uses TatraDirectionalityAdjustment, and the definition is not
            // read. This is where the low-end builder departs from the entry-level one, which uses
            // the AAD-parameter variant.
            return new TatraDirectionalityAdjustment();
        }

        #endregion

        #region Sound Expression 

        protected override HIAWindNoiseGainReductionAdjustment CreateHIAWindNoiseGainReductionAdjustment(IAudiologyInstrument ai)
        {
            // Wind-noise gain reduction uses the EDA variant. The low-end taper lookup scales its
            // values over 0 to 0.125.
            return new HIAWindNoiseEDAGainReductionAdjustment();
        }

        /// <summary>
        /// Supplies a default ATR enabled adjustment; the entry-level builder has no such override.
        /// </summary>
        protected override HIAATREnabledAdjustment CreateATREnabledAdjustment()
        {
            return new HIAATREnabledAdjustment();
        }


        #endregion

        #region Algorithms

        /// <summary>
        /// FBC sensitivity gets a default object. Directionality-plus and dynamic-directional
        /// thresholds below return null.
        /// </summary>
        protected override HIAFBCSensitivityAdjustment CreateHIAFBCSensitivityAdjustment(IAudiologyInstrument ai)
        {
            return new HIAFBCSensitivityAdjustment();
        }

        protected override HIADirectionalityPlusAdjustment CreateDirectionalityPlusAdjustment(AudiologyInstrumentDefinition definition)
        {
            return null;
        }

        protected override HIADynDirSwitchingThresholds CreateDynDirSwitchingThresholdsAdjustment(IAudiologyInstrument ai)
        {
            return null;
        }

        #endregion

        #region Peripheral

        protected override HIAGestureShortPress CreateShortPressAdjustment(IAudiologyInstrument ai)
        {
            // Stays null unless the definition reports the Morse circuit feature, so only Morse
            // instruments get the Jaguar short-press gesture.
            HIAGestureShortPress shortPressGesture = null;
            if (ai.Definition.SupportsCircuitFeature(CircuitFeatures.MorseCircuit))
            {
                shortPressGesture = new Adjustments.JaguarGestureShortPress();
            }
            return shortPressGesture;
        }

        protected override HIAGestureExtendedPress CreateExtendedPressAdjustment(IAudiologyInstrument ai)
        {
            return null;
        }

        /// <summary>
        /// The mixed push-button adjustment is always built, while extended press and push-and-hold
        /// memory switching return null.
        /// </summary>
        protected override HIAPushButtonMixed CreatePushButtonMixedAdjustment(IAudiologyInstrument ai)
        {
            return new HIAPushButtonMixed();
        }

        protected override HIAPushAndHoldSwitchMemoriesEnabled CreatePushAndHoldSwitchMemoriesEnabledAdjustment(IAudiologyInstrument ai)
        {
            return null;
        }

        #endregion

        #region FeatureBuilder

        protected override InstrumentBase.Tatra100.Feature.ITatraFeatureBuilder CreateFeatureBuilder(IAudiologyInstrument instrument)
        {
            // If the instrument is not a TatraInstrument, the as-cast gives null instead of
            // throwing, and the feature builder receives that null. nameof(Jaguar) supplies the
            // literal "Jaguar".
            return new InstrumentBase.Tatra100.Feature.TatraInstrumentFeatureBuilder<InstrumentBase.Tatra100.TatraInstrument>(instrument as InstrumentBase.Tatra100.TatraInstrument, nameof(Jaguar));
        }

        #endregion

        #region Overriden

        protected override void FillInstrumentSpecificInstrumentsWithAdjustmentsObjects(AudiologyInstrumentConfig audiologyInstrumentConfig, HIAInstrument audInst)
        {
            // The base fill runs first, so base adjustments exist before anything below is added.
            base.FillInstrumentSpecificInstrumentsWithAdjustmentsObjects(audiologyInstrumentConfig, audInst);
            // Each call builds its own AppleCategoryLogic for this instrument and registers it in
            // the instrument's external services as the memory-environment naming service.
            IMemoryEnvironmentNamingService memoryEnvironmentNamer = new AppleCategoryLogic(audInst);
            audInst.ExternalServices.RegisterService(memoryEnvironmentNamer);
            // The wireless adjustments below are added only when the definition supports the
            // ControllerWireless audiology feature.
            if (audInst.Definition.SupportsAudiologyFeature(AudiologyFeature.ControllerWireless))
            {
                // Adds whatever GetWirelessCommonAdjustments yields. Here that is nothing, so only
                // a subclass override can put adjustments in this loop, and they land before the
                // lock tones.
                foreach (HIAInstrumentAdjustmentBase adjustment in GetWirelessCommonAdjustments())
                {
                    HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(adjustment, audInst);
                }
                // The noise-control lock enable, frequency and level tones are added for every
                // wireless-controller instrument, independent of the override.
                HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(new HIANoiseControlLockBeepToneEnabled(), audInst);
                HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(new HIANoiseControlLockBeepToneFrequency(), audInst);
                HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(new HIANoiseControlLockBeepToneLevel(), audInst);
            }
        }

        /// <summary>
        /// Virtual hook that lets subclasses supply extra wireless adjustments for the fill step.
        /// </summary>
        protected virtual IEnumerable<HIAInstrumentAdjustmentBase> GetWirelessCommonAdjustments()
        {
            // Produces an empty sequence.
            yield break;
        }

        #endregion

        #endregion
    }
}
