/*
 * Builds Jaguar mid-level instruments by overriding factory hooks of the Topaz8 builder, each
 * returning either a specific adjustment object, a shared HIA one, or null so that no object is
 * supplied for that adjustment. Several hooks choose by circuit or audiology features of the
 * instrument definition, such as SoundRecognition or AutosenseOSXFocused. After the base filling
 * step, FillInstrumentSpecificInstrumentsWithAdjustmentsObjects registers a memory environment
 * naming service and then, only for StreamBoost definitions, adds further instrument-level
 * adjustments. JaguarMidLevelTaperLookup fixes tapers for wind noise gain reduction and dynamic
 * directional switching thresholds, passing every other name to the Hydra mid-level lookup.
 */
namespace Zenrovio.Hia.Audiology.Instrument.Jaguar
{
    using InspireStringEnums;
    using Instrument.Jaguar.Adjustments;
    using Instrument.Opal.Adjustments;
    using Instrument.Topaz;
    using Instrument.Topaz.Adjustments;
    using InstrumentBase.Hia;
    using InstrumentBase.Hia.Adjustments;
    using InstrumentBase.Tatra100;
    using InstrumentBase.Tatra100.Adjustments;
    using System.Collections.Generic;
    using Definition = Definition;

    /// <summary>
    /// Most hooks ignore their instrument argument and return the same choice for every instrument;
    /// only the directionality-plus, include-last-memory and short-press hooks inspect the
    /// definition.
    /// </summary>
    public class JaguarMidLevelInstrumentBuilder : Topaz8InstrumentBuilder
    {
        public override HIATaperLookup GetTaperLookup()
        {
            // A new lookup instance is returned on every call.
            return new JaguarMidLevelTaperLookup();
        }

        protected override HIATruLinkEnabled CreateHIATruLinkEnabled(IAudiologyInstrument ai)
        {
            return new HIATruLinkEnabled();
        }

        protected override HIAMemory CreateMemory(IAudiologyInstrument ai)
        {
            return new JaguarMemory();
        }

        protected override HIAStandbyBeepTonesEnabledAdjustment CreateHIAStandbyBeepTonesEnabledAdjustment(
            IAudiologyInstrument ai)
        {
            // From here down to the comfort/clarity hook, standby, self-diagnostic, volume
            // control, reminder, expansion transition and comfort/clarity adjustments all return
            // null, so none of these objects is supplied.
            return null;
        }

        protected override HIASelfDiagEnable CreateSelfDiagEnableAdjustment()
        {
            return null;
        }

        protected override HIAVolumeControlBeepTonesEnabledAdjustment CreateVCBeepToneEnabledAdjustment(
            IAudiologyInstrument ai)
        {
            return null;
        }

        protected override HIAVolumeControlBeepTonesFrequencyAdjustment CreateVCBeepToneFrequencyAdjustment(
            IAudiologyInstrument ai)
        {
            return null;
        }

        protected override HIAVolumeControlBeepTonesLevelAdjustment CreateVCBeepToneLevelAdjustment(
            IAudiologyInstrument ai)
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

        protected override HIACompressionExpansionTransition CreateHIAExpansionAttackRelease(
            IAudiologyInstrument ai)
        {
            return null;
        }

        protected override HIAComfortClarityAdjustment CreateComfortClarityAdjustment()
        {
            return null;
        }

        protected override HIALowBatteryBeepTonesAlert CreateLowBatteryBeepToneAlert(IAudiologyInstrument ai)
        {
            // Unlike the standby and volume control beep tones above, the low battery alert is
            // created.
            return new HIALowBatteryBeepTonesAlert();
        }

        protected override HIAVoiceLanguageAdjustment CreateVoiceLanguageAdjustment()
        {
            return new NXVoiceLanguageAdjustment();
        }

        protected override HIAExpansionAdjustment CreateQuietGainReduction()
        {
            return new Topaz8QuietGainReductionAdjustment();
        }

        // The HIA builder allows only one of Expansion and QuietGainReduction per memory; this
        // model takes quiet gain reduction, so it creates no Expansion (as Koala does).
        protected override HIAExpansionAdjustment CreateExpansionAdjustment()
        {
            return null;
        }

        protected override HIAShutdownToneEnabled CreateShutdownToneEnabled()
        {
            // All three shutdown tone hooks return null, so no shutdown tone enable, frequency or
            // level object is supplied.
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

        protected override HIAReserveGainForDRVCAdjustment CreateReserveGainAdjustment(IAudiologyInstrument ai)
        {
            // Reserve gain uses the Hydra implementation, not a Topaz or HIA one.
            return new HydraReserveGainAdjustment();
        }

        protected override HIAIncludeLastMemoryInRotation CreateIncludeLastMemoryInRotationAdjustment(
            IAudiologyInstrument ai)
        {
            // Gated on SoundRecognition via CircuitDefinition; the short-press hook below checks
            // the same feature through the definition directly.
            return ai.Definition.CircuitDefinition.SupportsCircuitFeature(Definition.CircuitFeatures.SoundRecognition)
                ? new MorseIncludeLastMemoryInRotationAdjustment()
                : null;
        }

        protected override HIAPowerOnBeepTonesEnabledAdjustment CreatePowerOnBeepToneEnabledAdjustment(
            IAudiologyInstrument ai)
        {
            // The power-on beep tone enable, frequency, level and alert objects, plus the memory
            // change alert, are all created unconditionally.
            return new HIAPowerOnBeepTonesEnabledAdjustment();
        }

        protected override HIAPowerOnBeepTonesFrequencyAdjustment CreatePowerOnBeepToneFrequencyAdjustment(
            IAudiologyInstrument ai)
        {
            return new HIAPowerOnBeepTonesFrequencyAdjustment();
        }

        protected override HIAPowerOnBeepTonesLevelAdjustment CreatePowerOnBeepToneLevelAdjustment(
            IAudiologyInstrument ai)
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

        protected override HIAInstrumentAdjustmentBase CreateTruLinkStreamBoostMemoryChangeBeepToneEnabledAdjustment(
            IAudiologyInstrument ai)
        {
            // These stream boost memory change beep tones are created for every instrument,
            // without the StreamBoost check that guards the adjustments added in the filling step
            // below.
            return new TruLinkStreamBoostMemoryChangeBeepToneEnabled();
        }

        protected override HIAInstrumentAdjustmentBase CreateTruLinkStreamBoostMemoryChangeBeepTonesFrequency(
            IAudiologyInstrument ai)
        {
            return new TruLinkStreamBoostMemoryChangeBeepToneFrequency();
        }

        protected override HIAInstrumentAdjustmentBase CreateTruLinkStreamBoostMemoryChangeBeepTonesLevel(
            IAudiologyInstrument ai)
        {
            return new TruLinkStreamBoostMemoryChangeBeepToneLevel();
        }

        protected override HIAAADAvailable CreateHIAAADAvailableAdjustment(IAudiologyInstrument ai)
        {
            return null;
        }

        protected override HIAMemoryAdjustmentBase CreateDirectionalAdjustment(
            Definition.AudiologyInstrumentDefinition definition)
        {
            // The definition argument is unused; every instrument gets the Tatra directionality
            // adjustment.
            return new TatraDirectionalityAdjustment();
        }

        protected override HIAWindNoiseGainReductionAdjustment CreateHIAWindNoiseGainReductionAdjustment(
            IAudiologyInstrument ai)
        {
            return new HIAWindNoiseEDAGainReductionAdjustment();
        }

        protected override HIAMachineNoiseGainReductionAdjustment CreateHIAMachineNoiseGainReductionAdjustment(
            IAudiologyInstrument ai)
        {
            return new Topaz8NXMachineNoiseGainReductionAdjustment();
        }

        protected override HIAFBCSensitivityAdjustment CreateHIAFBCSensitivityAdjustment(IAudiologyInstrument ai)
        {
            return new HIAFBCSensitivityAdjustment();
        }

        protected override HIADirectionalityPlusAdjustment CreateDirectionalityPlusAdjustment(
            Definition.AudiologyInstrumentDefinition definition)
        {
            // Returns an object only when the definition reports AutosenseOSXFocused; otherwise
            // null.
            return definition.SupportsAudiologyFeature(Definition.AudiologyFeature.AutosenseOSXFocused)
                ? new HIADirectionalityPlusAdjustment()
                : null;
        }

        protected override HIADynDirSwitchingThresholds CreateDynDirSwitchingThresholdsAdjustment(
            IAudiologyInstrument ai)
        {
            return null;
        }

        protected override HIAGestureShortPress CreateShortPressAdjustment(IAudiologyInstrument ai)
        {
            HIAGestureShortPress result = null;
            // Without SoundRecognition the result stays null and no short-press object is
            // supplied; with it, the wearer's choices are limited by JaguarGestureShortPress.
            if (ai.Definition.SupportsCircuitFeature(Definition.CircuitFeatures.SoundRecognition))
            {
                result = new JaguarGestureShortPress();
            }

            return result;
        }

        protected override HIAGestureExtendedPress CreateExtendedPressAdjustment(IAudiologyInstrument ai)
        {
            return null;
        }

        protected override HIAPushButtonMixed CreatePushButtonMixedAdjustment(IAudiologyInstrument ai)
        {
            return new HIAPushButtonMixed();
        }

        protected override HIAPushAndHoldSwitchMemoriesEnabled CreatePushAndHoldSwitchMemoriesEnabledAdjustment(
            IAudiologyInstrument ai)
        {
            return null;
        }

        protected override InstrumentBase.Tatra100.Feature.ITatraFeatureBuilder CreateFeatureBuilder(
            IAudiologyInstrument instrument)
        {
            // The "as" cast yields null if the instrument is not a TatraInstrument, and that null
            // is passed straight to the feature builder.
            return new InstrumentBase.Tatra100.Feature.TatraInstrumentFeatureBuilder<TatraInstrument>(
                instrument as TatraInstrument, "Jaguar");
        }

        protected override void FillInstrumentSpecificInstrumentsWithAdjustmentsObjects(
            Definition.AudiologyInstrumentConfig audiologyInstrumentConfig, HIAInstrument audInst)
        {
            // Calling the base first means everything below is added on top of the Topaz8 set.
            base.FillInstrumentSpecificInstrumentsWithAdjustmentsObjects(audiologyInstrumentConfig, audInst);

            // Registered before the StreamBoost check, so every instrument gets this naming
            // service whether or not the rest runs.
            var mnsa = new Hydra.AppleCategoryLogic(audInst);
            audInst.ExternalServices
                .RegisterService<Instrument.Services.IMemoryEnvironmentNamingService>(mnsa);

            // Without StreamBoost nothing further is added: no wireless common adjustments, no E2E
            // directionality, no noise-control lock beep tones.
            if (!audInst.Definition.SupportsAudiologyFeature(Definition.AudiologyFeature.StreamBoost))
            {
                return;
            }

            // The sequence is empty here, so this loop adds nothing unless a subclass overrides
            // GetWirelessCommonAdjustments.
            foreach (var adj in this.GetWirelessCommonAdjustments())
            {
                HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(adj, audInst);
            }

            // E2E dynamic directionality needs both StreamBoost and the JaguarDigitalFeatures
            // circuit feature.
            if (audInst.Definition.SupportsCircuitFeature(Definition.CircuitFeatures.JaguarDigitalFeatures))
            {
                HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(
                    new JaguarE2EDynamicDirectionalityAdjustment(),
                    audInst);
            }


            // The three noise-control lock beep tone adjustments are added for every StreamBoost
            // instrument, in the order enabled, frequency, level.
            HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(
                new HIANoiseControlLockBeepToneEnabled(),
                audInst);
            HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(
                new HIANoiseControlLockBeepToneFrequency(),
                audInst);
            HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(
                new HIANoiseControlLockBeepToneLevel(),
                audInst);
        }

        protected virtual IEnumerable<HIAInstrumentAdjustmentBase> GetWirelessCommonAdjustments()
        {
            // Yields an empty sequence; an override can return adjustments to be added for
            // StreamBoost instruments.
            yield break;
        }
    }

    public class JaguarMidLevelTaperLookup : Hydra.HydraMidLevelTaperLookup
    {
        public override Taper GetAdjustmentTaper(string adjustmentName)
        {
            switch (adjustmentName)
            {
                // Both wind noise names share one two-entry taper of 0 and 0.125.
                case "WindNoiseGainReduction_ProAkustik":
                case "WindNoiseGainReduction":
                    return new Taper(new[] { 0, 0.125 });
                case "DynDirSwitchingThresholds":
                    // Three threshold entries in descending order, -46, -49, -52; the directional
                    // switching thresholds hook returns null, yet this name still resolves here.
                    return new Taper(new double[] { -46, -49, -52 });
                default:
                    // Any other name, including null, since a C# string switch sends null to
                    // default, is resolved by the Hydra mid-level lookup.
                    return base.GetAdjustmentTaper(adjustmentName);
            }
        }
    }
}
