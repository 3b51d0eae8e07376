/*
 * Configures a Jaguar entry-level instrument on top of the Topaz4 builder by overriding its
 * factory hooks. Each Create hook hands back either a new adjustment object or null. Reminder,
 * shutdown, volume-control, standby and several algorithm hooks return null. Power-on,
 * memory-change, low-battery and stream-boost tones get concrete objects. Two hooks depend on the
 * Morse circuit feature of the definition. After the base fill step,
 * FillInstrumentSpecificInstrumentsWithAdjustmentsObjects registers a memory-environment naming
 * service and, for wireless-controller instruments, appends more adjustments. It reads the
 * instrument's Definition and ExternalServices, so both must be set before it runs.
 */
using System.Collections.Generic;
using Zenrovio.Hia.Audiology.Definition;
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
    public class JaguarEntryLevelInstrumentBuilder : Topaz4InstrumentBuilder
    {
        #region HIA Implementation

        /// <summary>
        /// Creates a new JaguarEntryLevelTaperLookup on every call; that lookup adds nothing to the
        /// Gorilla low-end tapers it inherits.
        /// </summary>
        public override HIATaperLookup GetTaperLookup()
        {
            return new JaguarEntryLevelTaperLookup();
        }

        /// <summary>
        /// Always returns a default HIATruLinkEnabled; ai is never read.
        /// </summary>
        protected override HIATruLinkEnabled CreateHIATruLinkEnabled(IAudiologyInstrument ai)
        {
            return new HIATruLinkEnabled();
        }

        /// <summary>
        /// Every call creates a new JaguarMemory without looking at ai, so each memory built here
        /// has the same type whatever the definition says.
        /// </summary>
        protected override HIAMemory CreateMemory(IAudiologyInstrument ai)
        {
            return new JaguarMemory();
        }

        #region Enablers

        /// <summary>
        /// Returns null, so this builder supplies no standby beep-tone adjustment. The
        /// null-returning hooks that follow work the same way and ignore their arguments.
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
        /// Volume-control beep tones get no enable, frequency or level object: all three hooks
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
        /// All five reminder hooks return null (interval, enable, level, alert and frequency), so
        /// no reminder tone object comes from this builder.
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
        /// Expansion attack/release returns null, and so does the comfort/clarity hook after it.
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
        /// Low-battery alerts get a default object. The volume-control and reminder tones above
        /// return null instead.
        /// </summary>
        protected override HIALowBatteryBeepTonesAlert CreateLowBatteryBeepToneAlert(IAudiologyInstrument ai)
        {
            return new HIALowBatteryBeepTonesAlert();
        }

        /// <summary>
        /// Voice language uses the NXVoiceLanguageAdjustment type. The hook takes no instrument, so
        /// the result never depends on the definition.
        /// </summary>
        protected override HIAVoiceLanguageAdjustment CreateVoiceLanguageAdjustment()
        {
            return new NXVoiceLanguageAdjustment();
        }

        /// <summary>
        /// All three shutdown-tone hooks return null; the frequency hook ignores the HIAInstrument
        /// it is given.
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
        /// Reserve gain always uses the Hydra adjustment type, whatever instrument is passed.
        /// </summary>
        protected override HIAReserveGainForDRVCAdjustment CreateReserveGainAdjustment(IAudiologyInstrument ai)
        {
            return new HydraReserveGainAdjustment();
        }

        protected override HIAIncludeLastMemoryInRotation CreateIncludeLastMemoryInRotationAdjustment(IAudiologyInstrument ai)
        {
            // A Morse include-last-memory adjustment is returned only when the circuit definition
            // reports the Morse circuit feature; otherwise the result is null. This check goes
            // through Definition.CircuitDefinition, while the short-press hook asks Definition
            // directly.
            return ai.Definition.CircuitDefinition.SupportsCircuitFeature(CircuitFeatures.MorseCircuit) ? new MorseIncludeLastMemoryInRotationAdjustment() : null;
        }

        /// <summary>
        /// The four power-on beep-tone hooks (enable, frequency, level, alert) each return a fresh
        /// default object, unconditionally.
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
        /// Memory-change alerts are always supplied, unlike the volume-control tones.
        /// </summary>
        protected override HIAMemoryChangeBeepTonesAlert CreateMemoryChangeBeepToneAlert(IAudiologyInstrument ai)
        {
            return new HIAMemoryChangeBeepTonesAlert();
        }

        /// <summary>
        /// The three stream-boost memory-change tone hooks are typed to the general adjustment base
        /// and always return new objects.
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
        /// Returns null, so no AAD-available adjustment is supplied.
        /// </summary>
        protected override HIAAADAvailable CreateHIAAADAvailableAdjustment(IAudiologyInstrument ai)
        {
            return null;
        }

        #endregion

        #region Features

        protected override HIAMemoryAdjustmentBase CreateDirectionalAdjustment(AudiologyInstrumentDefinition definition)
        {
            // Directionality uses HIAOldDirectionalityUsingAADParameters for every definition, and
            // the definition argument is unused. The low-end builder picks
            // TatraDirectionalityAdjustment here instead.
            return new HIAOldDirectionalityUsingAADParameters();
        }

        #endregion

        #region Sound Expression 

        protected override HIAWindNoiseGainReductionAdjustment CreateHIAWindNoiseGainReductionAdjustment(IAudiologyInstrument ai)
        {
            // Wind-noise gain reduction uses the EDA variant for all instruments.
            return new HIAWindNoiseEDAGainReductionAdjustment();
        }

        #endregion

        #region Algorithms

        /// <summary>
        /// FBC sensitivity gets a default object, while the directionality-plus and
        /// dynamic-directional threshold hooks below return null.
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
            // Starts as null and is replaced only when the definition reports the Morse circuit
            // feature. Non-Morse instruments therefore get no short-press gesture.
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

        protected override HIAPushButtonMixed CreatePushButtonMixedAdjustment(IAudiologyInstrument ai)
        {
            // The mixed push-button adjustment is always created. Extended press and push-and-hold
            // memory switching return null.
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
            // The as-cast yields null rather than throwing when the instrument is not a
            // TatraInstrument, and that value is passed on unchanged. nameof(Jaguar) evaluates to
            // the string "Jaguar".
            return new InstrumentBase.Tatra100.Feature.TatraInstrumentFeatureBuilder<InstrumentBase.Tatra100.TatraInstrument>(instrument as InstrumentBase.Tatra100.TatraInstrument, nameof(Jaguar));
        }

        #endregion

        #region Overriden

        protected override void FillInstrumentSpecificInstrumentsWithAdjustmentsObjects(AudiologyInstrumentConfig audiologyInstrumentConfig, HIAInstrument audInst)
        {
            // Runs the base fill first, so every base adjustment is in place before the
            // Jaguar-specific service and wireless adjustments are added.
            base.FillInstrumentSpecificInstrumentsWithAdjustmentsObjects(audiologyInstrumentConfig, audInst);
            // A new AppleCategoryLogic bound to this instrument is created per call and registered
            // in the instrument's external services as its memory-environment naming service.
            IMemoryEnvironmentNamingService memoryEnvironmentNamer = new AppleCategoryLogic(audInst);
            audInst.ExternalServices.RegisterService(memoryEnvironmentNamer);
            // Everything in this block runs only when the definition supports the
            // ControllerWireless audiology feature.
            if (audInst.Definition.SupportsAudiologyFeature(AudiologyFeature.ControllerWireless))
            {
                // GetWirelessCommonAdjustments yields nothing in this class, so this loop adds
                // nothing unless a subclass overrides it. Anything it yields is added before the
                // noise-control lock tones.
                foreach (HIAInstrumentAdjustmentBase adjustment in GetWirelessCommonAdjustments())
                {
                    HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(adjustment, audInst);
                }
                // The three noise-control lock beep-tone adjustments are added for every
                // wireless-controller instrument, regardless of what the override yields.
                HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(new HIANoiseControlLockBeepToneEnabled(), audInst);
                HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(new HIANoiseControlLockBeepToneFrequency(), audInst);
                HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(new HIANoiseControlLockBeepToneLevel(), audInst);
            }
        }

        /// <summary>
        /// Extension point that lets subclasses contribute extra wireless adjustments for
        /// FillInstrumentSpecificInstrumentsWithAdjustmentsObjects to add.
        /// </summary>
        protected virtual IEnumerable<HIAInstrumentAdjustmentBase> GetWirelessCommonAdjustments()
        {
            // Ends the iterator at once, producing an empty sequence.
            yield break;
        }
        #endregion
        #endregion
    }
}
