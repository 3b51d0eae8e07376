using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument.Hydra;
using Zenrovio.Hia.Audiology.Instrument.Lion;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments.Polyphonic;
using Zenrovio.Hia.Audiology.InstrumentBase.Turing100.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Turing100.Adjustments.Polyphonic;
using System.Reflection;

namespace Zenrovio.Hia.Audiology.Instrument.NightHawk
{
    /// <summary>
    ///     Builds the Entry Level settings for NightHawk Instruments.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class NightHawkEntryLevelInstrumentBuilder : LionEntryLevelInstrumentBuilder
    {
        public override HIATaperLookup GetTaperLookup()
        {
            return new NightHawkEntryLevelTaperLookup();
        }

        protected override HIALowBatteryBeepTonesAlert CreateLowBatteryBeepToneAlert(IAudiologyInstrument ai)
        {
            return new LowBatteryCueEnabledAdjustment();
        }

        protected override HIALowBatteryBeepTonesEnabledAdjustment CreateLowBatteryBeepToneEnabledAdjustment(IAudiologyInstrument ai)
        {
            return new LowBatteryIndicatorEnabledAdjustment();
        }

        protected override HIALowBatteryBeepTonesFrequency CreateLowBatteryBeepTonesFrequency(IAudiologyInstrument ai)
        {
            return new LowBatteryIndicatorFrequencyAdjustment();
        }

        protected override HIALowBatteryBeepTonesLevel CreateLowBatteryBeepTonesLevel(IAudiologyInstrument ai)
        {
            return new LowBatteryIndicatorLevelAdjustment();
        }

        // Technically this is not NightHawk specific but I couldn't identify a better place to place it.
        // I went with this location to help prevent Instrument stepping in the future.
        protected override void FillInstrumentSpecificInstrumentsWithAdjustmentsObjects(
            AudiologyInstrumentConfig audiologyInstrumentConfig, HIAInstrument audInst)
        {
            // The base fill runs first, so the adjustments added below follow the inherited Lion
            // entry-level set.
            base.FillInstrumentSpecificInstrumentsWithAdjustmentsObjects(audiologyInstrumentConfig, audInst);

            // Devices without TruLinkConnectivity_IS_AVAILABLE get none of the nine remote-control
            // and memory-indicator adjustments below.
            if (audInst.Definition.SupportsAudiologyFeature(AudiologyFeature.RemoteControl))
            {
                HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(CreateRemoteControlEnabled(), audInst);
                HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(new TuringRemoteControlSpecialFeatureAdjustment(), audInst);
                HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(CreateRemoteControlType(), audInst);
                // Index 4 is the TruLink memory-change indicator and 5 the StreamBoost one; the
                // enabled, frequency and level adjustments of each must share the same index.
                HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(CreateTruLinkMemoryChangeIndicatorEnabled(), audInst);
                HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(CreateTruLinkMemoryChangeIndicatorFrequency(), audInst);
                HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(CreateTruLinkMemoryChangeIndicatorLevel(), audInst);
                HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(CreateStreamBoostMemoryChangeIndicatorEnabled(), audInst);
                HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(CreateStreamBoostMemoryChangeIndicatorFrequency(), audInst);
                HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(CreateStreamBoostMemoryChangeIndicatorLevel(), audInst);
            }
        }

        protected virtual TuringRemoteControlEnabledAdjustment CreateRemoteControlEnabled()
        {
            return new TuringRemoteControlEnabledAdjustment();
        }

        protected virtual TuringRemoteControlTypeAdjustment CreateRemoteControlType()
        {
            return new TuringRemoteControlTypeAdjustment();
        }

        protected override AppleCategoryLogic CreateMemoryEnvironmentNamingServiceAppleCategoryLogic(
            HIAInstrument audInst)
        {
            if (audInst.Definition.SupportsAudiologyFeature(AudiologyFeature.StreamBoost))
            {
                // With the feature present, NightHawkAppleCategoryLogic replaces what the base
                // would build; otherwise the base result is returned.
                return new NightHawkAppleCategoryLogic(audInst);
            }

            // Not overriding the case where we don't support any special logic and are creating the AppleCategoryLogic
            // since we call it in the overrided method at the beginning so no need to make the call again.
            return base.CreateMemoryEnvironmentNamingServiceAppleCategoryLogic(audInst);
        }

        protected override HIANoiseControlLockBeepToneEnabled CreateNoiseControlIndicatorEnabledAdjustment(IAudiologyInstrument ai)
        {
            if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.StreamBoost))
            {
                return new TuringNoiseControlIndicatorEnabledAdjustment();
            }

            // Not overriding the case where we don't support any special logic and are creating the AdjustmentBase
            // since we call it in the overrided method at the beginning so no need to make the call again.
            return base.CreateNoiseControlIndicatorEnabledAdjustment(ai);
        }

        protected override HIANoiseControlLockBeepToneFrequency CreateNoiseControlIndicatorFrequencyAdjustment(
            IAudiologyInstrument ai)
        {
            if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.StreamBoost))
            {
                return new TuringNoiseControlIndicatorFrequencyAdjustment();
            }

            // Not overriding the case where we don't support any special logic and are creating the AdjustmentBase
            // since we call it in the overrided method at the beginning so no need to make the call again.
            return base.CreateNoiseControlIndicatorFrequencyAdjustment(ai);
        }

        protected override HIABeepTonesLevelAdjustmentBase CreateNoiseControlIndicatorLevelAdjustment(IAudiologyInstrument ai)
        {
            if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.StreamBoost))
            {
                return new TuringNoiseControlIndicatorLevelAdjustment();
            }

            // Not overriding the case where we don't support any special logic and are creating the AdjustmentBase
            // since we call it in the overrided method at the beginning so no need to make the call again.
            return base.CreateNoiseControlIndicatorLevelAdjustment(ai);
        }

        protected override HIAInstrumentAdjustmentBase CreateTruLinkStreamBoostMemoryChangeBeepToneEnabledAdjustment(
            IAudiologyInstrument ai)
        {
            // Returning null means this builder never supplies the inherited TruLink/StreamBoost
            // memory-change beep tones; the MemoryIndicator adjustments added during the fill
            // cover them instead.
            return null;
        }

        protected override HIAInstrumentAdjustmentBase CreateTruLinkStreamBoostMemoryChangeBeepTonesFrequency(
            IAudiologyInstrument ai)
        {
            return null;
        }

        protected override HIAInstrumentAdjustmentBase CreateTruLinkStreamBoostMemoryChangeBeepTonesLevel(
            IAudiologyInstrument ai)
        {
            return null;
        }

        protected HIAInstrumentAdjustmentBase CreateTruLinkMemoryChangeIndicatorEnabled()
        {
            // Index 4 must match the frequency and level adjustments of the TruLink memory-change
            // indicator.
            return new MemoryIndicatorEnabledAdjustment(4);
        }

        protected HIAInstrumentAdjustmentBase CreateTruLinkMemoryChangeIndicatorFrequency()
        {
            return new MemoryIndicatorFrequencyAdjustment(4);
        }

        protected HIAInstrumentAdjustmentBase CreateTruLinkMemoryChangeIndicatorLevel()
        {
            return new MemoryIndicatorLevelAdjustment(4);
        }

        protected HIAInstrumentAdjustmentBase CreateStreamBoostMemoryChangeIndicatorEnabled()
        {
            // Index 5 must match the frequency and level adjustments of the StreamBoost
            // memory-change indicator.
            return new MemoryIndicatorEnabledAdjustment(5);
        }

        protected HIAInstrumentAdjustmentBase CreateStreamBoostMemoryChangeIndicatorFrequency()
        {
            return new MemoryIndicatorFrequencyAdjustment(5);
        }

        protected HIAInstrumentAdjustmentBase CreateStreamBoostMemoryChangeIndicatorLevel()
        {
            return new MemoryIndicatorLevelAdjustment(5);
        }

        // ------------------------------
        // ANCS Beep Tones
        // -----------------------------

        protected override HIABeepTonesEnabledAdjustmentBase CreateANCSBeepToneEnabledAdjustment(IAudiologyInstrument ai)
        {
            if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.StreamBoost))
            {
                return new ANCSIndicatorEnabled();
            }

            // Not overriding the case where we don't support any special logic and are creating the AdjustmentBase
            // since we call it in the overrided method at the beginning so no need to make the call again.
            return base.CreateANCSBeepToneEnabledAdjustment(ai);
        }

        protected override HIABeepTonesFrequencyAdjustmentBase CreateANCSBeepToneFrequencyAdjustment(IAudiologyInstrument ai)
        {
            if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.StreamBoost))
            {
                return new ANCSIndicatorFrequency();
            }

            // Not overriding the case where we don't support any special logic and are creating the AdjustmentBase
            // since we call it in the overrided method at the beginning so no need to make the call again.
            return base.CreateANCSBeepToneFrequencyAdjustment(ai);
        }

        protected override HIABeepTonesLevelAdjustmentBase CreateANCSBeepToneLevelAdjustment(IAudiologyInstrument ai)
        {
            if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.StreamBoost))
            {
                return new ANCSIndicatorLevel();
            }

            // Not overriding the case where we don't support any special logic and are creating the AdjustmentBase
            // since we call it in the overrided method at the beginning so no need to make the call again.
            return base.CreateANCSBeepToneLevelAdjustment(ai);
        }

        protected override HIAStandbyBeepTonesEnabledAdjustment CreateHIAStandbyBeepTonesEnabledAdjustment(
            IAudiologyInstrument ai)
        {
            if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.StreamBoost))
            {
                return new MuteIndicatorEnabledAdjustment();
            }

            // Not overriding the case where we don't support any special logic and are creating the AdjustmentBase
            // since we call it in the overrided method at the beginning so no need to make the call again.
            return base.CreateHIAStandbyBeepTonesEnabledAdjustment(ai);
        }

        /// <inheritdoc/>
        protected override HIAExpansionAdjustment CreateQuietGainReduction()
        {
            // Uses the entry-level Gen210 variant where the mid-level builder uses Gen216; the
            // feature check reads the parent instrument, not an ai argument.
            if (this.parentHiaInstrument.Has(AudiologyFeature.ConfigTwoStepQuietGainReductionRange))
            {
                return new TeslaGen210QuietGainReductionAdjustment();
            }

            return base.CreateQuietGainReduction();
        }

        // Gen2 Or above will not use the Tinnitus Step indicators but when these instruments are searching
        // for a sound pattern it usually finds the first one made so this ensures no clashing of execution.
        protected override TinnitusStepIndicatorTonesEnabledAdjustment
            CreateTinnitusStepIndicatorTonesEnabledAdjustment(
                IAudiologyInstrument ai)
        {
            // Always returns the Gen2 adjustment, so the inherited tinnitus step indicator is
            // never created here.
            return new TuringGen2TinnitusStepIndicatorEnabledAdjustment();
        }

        protected override TinnitusStepIndicatorTonesFrequencyAdjustment
            CreateTinnitusStepIndicatorTonesFrequencyAdjustment(
                IAudiologyInstrument ai)
        {
            // Kept as the Gen2 type to match the enabled adjustment above.
            return new TuringGen2TinnitusStepIndicatorFrequencyAdjustment();
        }

        protected override TinnitusStepIndicatorTonesLevelAdjustment
            CreateTinnitusStepIndicatorTonesLevelAdjustment(
                IAudiologyInstrument ai)
        {
            // Kept as the Gen2 type to match the enabled and frequency adjustments above.
            return new TuringGen2TinnitusStepIndicatorLevelAdjustment();
        }
    }
}
