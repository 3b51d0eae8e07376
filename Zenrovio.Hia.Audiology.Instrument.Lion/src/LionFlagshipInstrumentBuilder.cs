/*
 * Builds Lion flagship instruments on top of the Koala flagship builder by overriding its factory
 * hooks. FillInstrumentSpecificInstrumentsWithAdjustmentsObjects lets the base class fill the
 * instrument first. It then registers a memory-environment naming service and appends Lion
 * adjustments, gated by definition features and by the adjustment names already present. Most
 * Create* overrides swap in Turing100 adjustment classes, a few return null, and the
 * volume-control step-size and DTMF unlock-tone hooks choose by circuit feature, catalog or device
 * type.
 */
using System.Collections.Generic;
using System.Reflection;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument.Services;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Feature;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments;

namespace Zenrovio.Hia.Audiology.Instrument.Lion
{
    /// <summary>
    /// Normally we would use Turing, but Turing doesn't know how to map MPO to new gesture lockout/mute and battery
    /// shutdown adjustments.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class LionFlagshipInstrumentBuilder : Koala.KoalaFlagshipInstrumentBuilder
    {
        //Wireless device compatibility - lion platform
        protected override ITatraFeatureBuilder CreateFeatureBuilder(IAudiologyInstrument instrument)
        {
            // The instrument is cast with as, so anything that is not a TeslaInstrument is passed
            // on as null, together with the platform name "Lion".
            return new TatraInstrumentFeatureBuilder<TeslaInstrument>(instrument as TeslaInstrument, "Lion");
        }

        /// <summary>
        /// Returns a new LionFlagshipTaperLookup on each call, so flagship instruments get the Lion
        /// DTMF digital taper and the Turing lowest volume-control value.
        /// </summary>
        public override HIATaperLookup GetTaperLookup()
        {
            return new LionFlagshipTaperLookup();
        }
        
        /// <summary>
        /// This is an iterator, so the GestureRotate check runs only when the fill method
        /// enumerates it. That happens after the base fill and the feature-gated adjustments above,
        /// so the check sees the adjustment names present at that point. It yields nothing when the
        /// key is absent.
        /// </summary>
        protected virtual IEnumerable<HIAInstrumentAdjustmentBase> GetWirelessCommonAdjustments(IAudiologyInstrument ai)
        {
            if (ai.Adjustments.ContainsKey("GestureRotate"))
            {
                yield return new TeslaGestureRotateE2E();
            }
        }

        /// <summary>
        /// Order matters here. The base fill runs first so its adjustments exist before the Lion
        /// ones are appended. The MusicAdaptation block has to stay last, because its early return
        /// skips everything after it for instruments without that feature.
        /// </summary>
        protected override void FillInstrumentSpecificInstrumentsWithAdjustmentsObjects(AudiologyInstrumentConfig audiologyInstrumentConfig,
            HIAInstrument audInst)
        {
            //Tesla adjustments
            base.FillInstrumentSpecificInstrumentsWithAdjustmentsObjects(audiologyInstrumentConfig, audInst);
            // The hook returns Hydra.AppleCategoryLogic, which is registered under the
            // IMemoryEnvironmentNamingService interface type rather than its concrete type.
            IMemoryEnvironmentNamingService memoryEnvironmentNamingService = CreateMemoryEnvironmentNamingServiceAppleCategoryLogic(audInst);
            audInst.ExternalServices.RegisterService<IMemoryEnvironmentNamingService>(memoryEnvironmentNamingService);

            #region MachineNoise on Lion

            // Add the E2E MachineNoise setting only if My instrument supports it.
            bool supportsTurboWindNoise = audInst.Definition.SupportsAudiologyFeature(AudiologyFeature.TurboWindNoiseManagement);
            // The feature result is computed once and reused by the wind-noise block below. An
            // instrument without TurboWindNoiseManagement gets neither adjustment.
            if (supportsTurboWindNoise)
                HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(
                    CreateE2EMachineNoiseEnabledAdjustment(audInst), 
                    audInst);

            #endregion

            #region WindNoiseManagement on Lion

            // Wind noise management has no check of its own. It is added only when the
            // machine-noise check above passed.
            if (supportsTurboWindNoise)
                HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(
                    CreateE2EWindNoiseManagementEnabledAdjustment(audInst), 
                    audInst);

            #endregion

            #region Common wireless adjustments

            foreach (HIAInstrumentAdjustmentBase adjustment in GetWirelessCommonAdjustments(audInst))
            {
                HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(adjustment, audInst);
            }

            #endregion

            // This gate checks a circuit feature, unlike the audiology-feature checks around it.
            if (audInst.Definition.SupportsCircuitFeature(CircuitFeatures.Directional))
            {
                HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(
                    CreateE2EDynamicDirectionalityEnabledAdjustment(audInst), 
                    audInst);
            }

            #region NoiseControlIndicator

            // The enabled, frequency and level noise-control indicator adjustments are added for
            // every instrument, with no feature check. Each comes from a virtual factory, so a
            // subclass can replace one without changing this sequence.
            HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(
                CreateNoiseControlIndicatorEnabledAdjustment(audInst),
                audInst);

            HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(
                CreateNoiseControlIndicatorFrequencyAdjustment(audInst),
                audInst);

            HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(
                CreateNoiseControlIndicatorLevelAdjustment(audInst),
                audInst);

            #endregion

            #region MusicAdaptation on Lion
            // If instrument doesn't support MusicAdaptation, exit early.
            if (!audInst.Definition.SupportsAudiologyFeature(AudiologyFeature.MusicAdaptation))
                return;

            // The Opal adjustment is created directly rather than through a factory hook, so a
            // subclass cannot swap it by overriding.
            HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(
                new Opal.Adjustments.E2EMusicAdaptationEnabled(),
                audInst);

            #endregion
        }

        /// <summary>
        /// Binds a new Hydra.AppleCategoryLogic to the instrument. Its return type must stay
        /// assignable to IMemoryEnvironmentNamingService for the registration in the fill method to
        /// compile.
        /// </summary>
        protected virtual Hydra.AppleCategoryLogic CreateMemoryEnvironmentNamingServiceAppleCategoryLogic(
            HIAInstrument audInst)
        {
            return new Hydra.AppleCategoryLogic(audInst);
        }

        /// <summary>
        /// Whatever ai holds, this returns the Turing beep-tone enabled adjustment, typed as the
        /// HIA lock beep-tone base class.
        /// </summary>
        protected virtual HIANoiseControlLockBeepToneEnabled CreateNoiseControlIndicatorEnabledAdjustment(
            IAudiologyInstrument ai)
        {
            return new InstrumentBase.Turing100.Adjustments.HIATuringNoiseControlBeepToneEnabled();
        }

        /// <summary>
        /// Unlike the enabled and level hooks beside it, the frequency hook uses the generic HIA
        /// class rather than a Turing variant.
        /// </summary>
        protected virtual HIANoiseControlLockBeepToneFrequency CreateNoiseControlIndicatorFrequencyAdjustment(
            IAudiologyInstrument ai)
        {
            return new HIANoiseControlLockBeepToneFrequency();
        }

        protected virtual HIABeepTonesLevelAdjustmentBase CreateNoiseControlIndicatorLevelAdjustment(
            IAudiologyInstrument ai)
        {
            return new InstrumentBase.Turing100.Adjustments.HIATuringNoiseControlBeepToneLevel();
        }

        /// <summary>
        /// Supplies the Turing TruLink enabled adjustment. The standby beep-tone hook and the
        /// StreamBoost memory-change beep-tone hooks below follow the same swap-to-Turing pattern.
        /// </summary>
        protected override HIATruLinkEnabled CreateHIATruLinkEnabled(IAudiologyInstrument ai)
        {
            return new InstrumentBase.Turing100.Adjustments.HIATuringTruLinkEnabled();
        }

        protected override HIAStandbyBeepTonesEnabledAdjustment CreateHIAStandbyBeepTonesEnabledAdjustment(IAudiologyInstrument ai)
        {
            return new InstrumentBase.Turing100.Adjustments.HIATuringStandbyBeepTonesEnabledAdjustment();
        }

        /// <summary>
        /// Returns null for every instrument. The microphone-per-memory and auto-streaming hooks
        /// below do the same.
        /// </summary>
        protected override HIAAudioStreamingOverrideEnabled CreateAudioStreamingOverrideEnabled(IAudiologyInstrument ai)
        {
            return null; //No longer supported on Lion
        }

        protected override HIAAudioStreamingMicrophoneEnabledPerMemory CreateAudioStreamingMicrophoneEnabledPerMemory(IAudiologyInstrument ai)
        {
            return null; //No longer supported on Lion
        }

        protected override HIAInstrumentAdjustmentBase CreateTruLinkStreamBoostMemoryChangeBeepToneEnabledAdjustment(IAudiologyInstrument ai)
        {
            return new InstrumentBase.Turing100.Adjustments.TuringTruLinkStreamBoostMemoryChangeBeepToneEnabled();
        }

        protected override HIAInstrumentAdjustmentBase CreateTruLinkStreamBoostMemoryChangeBeepTonesFrequency(IAudiologyInstrument ai)
        {
            return new InstrumentBase.Turing100.Adjustments.TuringTruLinkStreamBoostMemoryChangeBeepToneFrequency();
        }

        protected override HIAInstrumentAdjustmentBase CreateTruLinkStreamBoostMemoryChangeBeepTonesLevel(IAudiologyInstrument ai)
        {
            return new InstrumentBase.Turing100.Adjustments.TuringTruLinkStreamBoostMemoryChangeBeepToneLevel();
        }

        protected override HIAAutoStreamingEnabledAdjustment CreateHIAAutoStreamingEnabled(IAudiologyInstrument ai)
        {
            return null; //No longer supported on Lion and above
        }

        protected override HIAReserveGainForDRVCAdjustment CreateReserveGainAdjustment(IAudiologyInstrument ai)
        {
            return new InstrumentBase.Turing100.Adjustments.HIATuringReserveGainAdjustment();
        }

        /// <summary>
        /// Returns null whatever the instrument, so this builder supplies no VC attenuation limit
        /// object.
        /// </summary>
        protected override HIAVolumeControlAttenuationLimitAdjustment CreateVCAttenuationLimitAdjustment(IAudiologyInstrument ai)
        {
            // Not supported for TeslaR.
            return null;
        }
        /// <summary>
        /// RIC definitions get the plain HIA DRVC step-size adjustment, and every other definition
        /// gets the Turing variant. Example: a definition without CircuitFeatures.Ric gets
        /// HIATuringVolumeControlStepSizeAdjustment.
        /// </summary>
        protected override HIAVolumeControlStepSizeForDRVCAdjustment CreateVolumeControlStepSizeAdjustment(IAudiologyInstrument ai)
        {
            if (ai.Definition.SupportsCircuitFeature(CircuitFeatures.Ric))
            {
                return new HIAVolumeControlStepSizeForDRVCAdjustment();
            }
            return new InstrumentBase.Turing100.Adjustments.HIATuringVolumeControlStepSizeAdjustment();
        }

        /// <summary>
        /// This hook receives a style instead of an instrument and passes it straight to the Turing
        /// volume-control constructor.
        /// </summary>
        protected override HIADTMFVolumeControlAdjustment CreateDTMFVolumeControlAdjustment(Style style)
        {
            return new InstrumentBase.Turing100.Adjustments.HIATuringVolumeControlAdjustment(style);
        }

        /// <summary>
        /// The checks run in order. A KIND catalog returns null first. Otherwise only the
        /// HearingAidOnly device type gets the Turing frequency adjustment, and any other device
        /// type gets null. The level and enabled hooks below apply the same two checks.
        /// </summary>
        protected override HIADTMFUnlockBeepToneFrequency CreateDTMFUnlockBeepToneFrequencyAdjustment(IAudiologyInstrument ai)
        {
            // No DTMF on HB or HC; Only monaural; HC not supported on Turing
            if (ai.Definition.Catalog == Catalog.KIND) return null;
            else if (ai.CrosBiCrosDeviceType == CrosBiCrosDeviceType.HearingAidOnly)
            {
                return new InstrumentBase.Turing100.Adjustments.HIATuringDTMFUnlockBeepToneFrequency();
            }
            return null;
        }

        protected override HIADTMFUnlockBeepToneLevel CreateDTMFUnlockBeepToneLevelAdjustment(IAudiologyInstrument ai)
        {
            // No DTMF on HB or HC; Only monaural; HC not supported on Turing
            if (ai.Definition.Catalog == Catalog.KIND) return null;
            else if (ai.CrosBiCrosDeviceType == CrosBiCrosDeviceType.HearingAidOnly)
            {
                return new InstrumentBase.Turing100.Adjustments.HIATuringDTMFUnlockBeepToneLevel();
            }
            return null;
        }

        protected override HIADTMFUnlockBeepToneEnabled CreateDTMFUnlockBeepToneEnabledAdjustment(IAudiologyInstrument ai)
        {
            if (ai.Definition.Catalog == Catalog.KIND) return null;
            else if (ai.CrosBiCrosDeviceType == CrosBiCrosDeviceType.HearingAidOnly)
            {
                return new InstrumentBase.Turing100.Adjustments.HIATuringDTMFUnlockBeepToneEnabled();
            }
            return null;
        }

        /// <summary>
        /// The three ANCS beep-tone hooks (enabled, frequency and level) each return their Turing
        /// variant for every instrument.
        /// </summary>
        protected override HIABeepTonesEnabledAdjustmentBase CreateANCSBeepToneEnabledAdjustment(IAudiologyInstrument ai)
        {
            return new InstrumentBase.Turing100.Adjustments.HIATuringANCSBeepToneEnabled();
        }

        protected override HIABeepTonesFrequencyAdjustmentBase CreateANCSBeepToneFrequencyAdjustment(IAudiologyInstrument ai)
        {
            return new InstrumentBase.Turing100.Adjustments.HIATuringANCSBeepToneFrequency();
        }

        protected override HIABeepTonesLevelAdjustmentBase CreateANCSBeepToneLevelAdjustment(IAudiologyInstrument ai)
        {
            return new InstrumentBase.Turing100.Adjustments.HIATuringANCSBeepToneLevel();
        }
    }
}
