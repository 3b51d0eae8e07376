/*
 * Builds mid-level NightHawk instruments by overriding factory methods inherited from
 * LionMidLevelInstrumentBuilder and changing which adjustment objects they return. Most overrides
 * test the instrument definition for StreamBoost support and return a Turing-, ANCS-, Mute- or
 * DTMF-indicator adjustment when it is present, otherwise they defer to the base factory. The fill
 * override runs the base fill first and then, for definitions that support RemoteControl, appends
 * remote-control and memory-change indicator adjustments. The three TruLinkStreamBoost
 * memory-change factories return null, while the fill step adds separate TruLink and StreamBoost
 * memory-change indicators. DTMF unlock factories also depend on catalog and CROS/BiCROS device
 * type.
 */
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
    /// Every override here picks which concrete adjustment the inherited build process receives.
    /// Anything not overridden keeps the Lion mid-level behaviour.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class NightHawkMidLevelInstrumentBuilder : LionMidLevelInstrumentBuilder
    {
        /// <summary>
        /// Returns a new lookup on each call, so callers never share a taper lookup instance
        /// through this method.
        /// </summary>
        public override HIATaperLookup GetTaperLookup()
        {
            return new NightHawkMidLevelTaperLookup();
        }

        /// <summary>
        /// This factory and the next three low-battery factories ignore ai and always return the
        /// indicator or cue types, whatever features the definition reports.
        /// </summary>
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
            // The base fill runs first, so the inherited adjustments are already on audInst before
            // the remote-control set is appended.
            base.FillInstrumentSpecificInstrumentsWithAdjustmentsObjects(audiologyInstrumentConfig, audInst);

            // Without RemoteControl support none of the nine adjustments below are added, and
            // audInst keeps only what the base fill produced.
            if (audInst.Definition.SupportsAudiologyFeature(AudiologyFeature.RemoteControl))
            {
                // Nine adjustments are added in this order: remote-control enabled, special
                // feature and type, then enabled/frequency/level for TruLink, then the same three
                // for StreamBoost.
                HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(CreateRemoteControlEnabled(), audInst);
                // Created directly rather than through a virtual factory, so a subclass can
                // replace the enabled and type adjustments but not this one.
                HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(new TuringRemoteControlSpecialFeatureAdjustment(), audInst);
                HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(CreateRemoteControlType(), audInst);
                // The TruLink indicators pass 4 and the StreamBoost indicators pass 5 to the same
                // three adjustment classes, so the two sets differ only by that constructor
                // argument.
                HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(CreateTruLinkMemoryChangeIndicatorEnabled(), audInst);
                HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(CreateTruLinkMemoryChangeIndicatorFrequency(), audInst);
                HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(CreateTruLinkMemoryChangeIndicatorLevel(), audInst);
                HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(CreateStreamBoostMemoryChangeIndicatorEnabled(), audInst);
                HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(CreateStreamBoostMemoryChangeIndicatorFrequency(), audInst);
                HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(CreateStreamBoostMemoryChangeIndicatorLevel(), audInst);
            }
        }

        /// <summary>
        /// Virtual hook so a derived builder can return a different remote-control enabled
        /// adjustment while keeping the fill order unchanged.
        /// </summary>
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
            // A StreamBoost-capable definition gets the NightHawk category logic built from
            // audInst. Any other definition gets whatever the Lion base creates.
            if (audInst.Definition.SupportsAudiologyFeature(AudiologyFeature.StreamBoost))
            {
                return new NightHawkAppleCategoryLogic(audInst);
            }

            // Not overriding the case where we don't support any special logic and are creating the AppleCategoryLogic
            // since we call it in the overrided method at the beginning so no need to make the call again.
            return base.CreateMemoryEnvironmentNamingServiceAppleCategoryLogic(audInst);
        }

        protected override HIANoiseControlLockBeepToneEnabled CreateNoiseControlIndicatorEnabledAdjustment(IAudiologyInstrument ai)
        {
            // Like the other StreamBoost checks here, this reads ai.Definition, so the decision
            // depends only on the definition's feature list and not on the instrument's current
            // settings.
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

        /// <summary>
        /// These three factories return null for every instrument, so no combined
        /// TruLink/StreamBoost memory-change adjustment comes from them.
        /// </summary>
        protected override HIAInstrumentAdjustmentBase CreateTruLinkStreamBoostMemoryChangeBeepToneEnabledAdjustment(
            IAudiologyInstrument ai)
        {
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

        /// <summary>
        /// These six factories are non-virtual and take no instrument, so each call builds a fresh
        /// adjustment no matter which instrument is being filled.
        /// </summary>
        protected HIAInstrumentAdjustmentBase CreateTruLinkMemoryChangeIndicatorEnabled()
        {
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

        protected override HIABeepTonesEnabledAdjustmentBase CreateANCSBeepToneEnabledAdjustment(IAudiologyInstrument ai)
        {
            // For StreamBoost definitions the ANCS enabled, frequency and level factories return
            // the ANCS indicator types together, so the three settings always come from the same
            // family.
            if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.StreamBoost))
            {
                return new ANCSIndicatorEnabled();
            }
            return base.CreateANCSBeepToneEnabledAdjustment(ai);
        }

        protected override HIABeepTonesFrequencyAdjustmentBase CreateANCSBeepToneFrequencyAdjustment(IAudiologyInstrument ai)
        {
            if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.StreamBoost))
            {
                return new ANCSIndicatorFrequency();
            }
            return base.CreateANCSBeepToneFrequencyAdjustment(ai);
        }

        protected override HIABeepTonesLevelAdjustmentBase CreateANCSBeepToneLevelAdjustment(IAudiologyInstrument ai)
        {
            if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.StreamBoost))
            {
                return new ANCSIndicatorLevel();
            }
            return base.CreateANCSBeepToneLevelAdjustment(ai);
        }

        protected override HIAStandbyBeepTonesEnabledAdjustment CreateHIAStandbyBeepTonesEnabledAdjustment(
            IAudiologyInstrument ai)
        {
            // With StreamBoost support the standby enabled setting is built as a mute indicator
            // adjustment. Otherwise the base standby adjustment is used.
            if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.StreamBoost))
            {
                return new MuteIndicatorEnabledAdjustment();
            }

            return base.CreateHIAStandbyBeepTonesEnabledAdjustment(ai);
        }

        protected override HIADTMFUnlockBeepToneFrequency CreateDTMFUnlockBeepToneFrequencyAdjustment(IAudiologyInstrument ai)
        {
            // The catalog check runs before the device-type check, so an OurentaRic instrument
            // gets null even when it is hearing-aid-only and supports StreamBoost.
            if (ai.Definition.Catalog == Catalog.OurentaRic)
            {
                return null;
            }

            // Only HearingAidOnly devices get a DTMF unlock frequency adjustment. Every other
            // CrosBiCrosDeviceType falls through to the null at the end.
            if (ai.CrosBiCrosDeviceType == CrosBiCrosDeviceType.HearingAidOnly)
            {
                // Example: a non-OurentaRic, HearingAidOnly instrument with StreamBoost gets
                // DTMFUnlockIndicatorFrequencyAdjustment, and the same instrument without
                // StreamBoost gets HIATuringDTMFUnlockBeepToneFrequency.
                if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.StreamBoost))
                {
                    return new DTMFUnlockIndicatorFrequencyAdjustment();
                }

                return new HIATuringDTMFUnlockBeepToneFrequency();
            }
            return null;
        }

        /// <summary>
        /// Uses the same catalog, device-type and StreamBoost decision as the frequency factory, so
        /// level and frequency adjustments are created or omitted together.
        /// </summary>
        protected override HIADTMFUnlockBeepToneLevel CreateDTMFUnlockBeepToneLevelAdjustment(IAudiologyInstrument ai)
        {
            if (ai.Definition.Catalog == Catalog.OurentaRic)
            {
                return null;
            }

            if (ai.CrosBiCrosDeviceType == CrosBiCrosDeviceType.HearingAidOnly)
            {
                if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.StreamBoost))
                {
                    return new DTMFUnlockIndicatorLevelAdjustment();
                }
                return new HIATuringDTMFUnlockBeepToneLevel();
            }
            return null;
        }

        /// <summary>
        /// Completes the DTMF trio with identical branching, keeping the enabled, frequency and
        /// level adjustments consistent for any instrument.
        /// </summary>
        protected override HIADTMFUnlockBeepToneEnabled CreateDTMFUnlockBeepToneEnabledAdjustment(IAudiologyInstrument ai)
        {
            if (ai.Definition.Catalog == Catalog.OurentaRic)
            {
                return null;
            }

            if (ai.CrosBiCrosDeviceType == CrosBiCrosDeviceType.HearingAidOnly)
            {
                if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.StreamBoost))
                {
                    return new DTMFUnlockIndicatorEnabledAdjustment();
                }

                return new HIATuringDTMFUnlockBeepToneEnabled();
            }
            return null;
        }

        /// <inheritdoc/>
        protected override HIAExpansionAdjustment CreateQuietGainReduction()
        {
            // The feature is read from the builder's parentHiaInstrument field rather than a
            // parameter, so the result depends on which instrument that field holds when this is
            // called.
            if (this.parentHiaInstrument.Has(AudiologyFeature.ConfigTwoStepQuietGainReductionRange))
            {
                return new TeslaGen216QuietGainReductionAdjustment();
            }

            return base.CreateQuietGainReduction();
        }

        // Gen2 Or above will not use the Tinnitus Step indicators but when these instruments are searching
        // for a sound pattern it usually finds the first one made so this ensures no clashing of execution.
        protected override TinnitusStepIndicatorTonesEnabledAdjustment
            CreateTinnitusStepIndicatorTonesEnabledAdjustment(
                IAudiologyInstrument ai)
        {
            // Returned without any feature check, so every instrument this builder handles gets
            // the Gen2 tinnitus step indicator types for enabled, frequency and level.
            return new TuringGen2TinnitusStepIndicatorEnabledAdjustment();
        }

        protected override TinnitusStepIndicatorTonesFrequencyAdjustment
            CreateTinnitusStepIndicatorTonesFrequencyAdjustment(
                IAudiologyInstrument ai)
        {
            return new TuringGen2TinnitusStepIndicatorFrequencyAdjustment();
        }

        protected override TinnitusStepIndicatorTonesLevelAdjustment
            CreateTinnitusStepIndicatorTonesLevelAdjustment(
                IAudiologyInstrument ai)
        {
            return new TuringGen2TinnitusStepIndicatorLevelAdjustment();
        }
    }
}
