/*
 * Builds the adjustment objects for this low-end instrument family by overriding factory hooks of
 * the inherited low-end builder, so the base builder gets different adjustment types for
 * low-battery, noise-control, standby, unlock, tinnitus and quiet-gain-reduction settings. Most
 * overrides test the instrument definition for the StreamBoost feature flag and return a newer
 * indicator adjustment when it is set, otherwise deferring to the base factory.
 * FillInstrumentSpecificInstrumentsWithAdjustmentsObjects first runs the base fill and then, only
 * when remote control is supported, adds remote-control and memory-change indicator adjustments to
 * the instrument. Several factories return null for some or all inputs instead of an adjustment.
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

namespace Zenrovio.Hia.Audiology.Instrument.NightHawk
{
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class NightHawkLowEndInstrumentBuilder : LionLowEndInstrumentBuilder
    {
        #region AudiologyFilmToHIA

        /// <summary>
        /// Creates a new taper lookup on every call rather than caching one, so each caller gets
        /// its own instance.
        /// </summary>
        public override HIATaperLookup GetTaperLookup()
        {
            return new NightHawkLowEndTaperLookup();
        }

        #endregion AudiologyFilmToHIA
        #region HIAToDevice

        /// <summary>
        /// The four low-battery factories ignore the instrument argument and return the same
        /// concrete types for every instrument, whatever its features.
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

        /// <summary>
        /// The base fill runs first, so the adjustments added below are appended after everything
        /// the base builder adds. The additions depend only on the remote-control feature; without
        /// it, nothing beyond the base set is added.
        /// </summary>
        protected override void FillInstrumentSpecificInstrumentsWithAdjustmentsObjects(AudiologyInstrumentConfig audiologyInstrumentConfig, HIAInstrument audInst)
        {
            base.FillInstrumentSpecificInstrumentsWithAdjustmentsObjects(audiologyInstrumentConfig, audInst);

            if (audInst.Definition.SupportsAudiologyFeature(AudiologyFeature.RemoteControl))
            {
                // Nine adjustments are added in three groups: the remote-control settings, then
                // enabled, frequency and level indicators built with argument 4, then the same
                // trio built with argument 5.
                HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(CreateRemoteControlEnabled(), audInst);
                HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(new TuringRemoteControlSpecialFeatureAdjustment(), audInst);
                HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(CreateRemoteControlType(), audInst);

                HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(CreateTruLinkMemoryChangeIndicatorEnabled(), audInst);
                HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(CreateTruLinkMemoryChangeIndicatorFrequency(), audInst);
                HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(CreateTruLinkMemoryChangeIndicatorLevel(), audInst);

                HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(CreateStreamBoostMemoryChangeIndicatorEnabled(), audInst);
                HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(CreateStreamBoostMemoryChangeIndicatorFrequency(), audInst);
                HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(CreateStreamBoostMemoryChangeIndicatorLevel(), audInst);
            }
        }

        /// <summary>
        /// Virtual, like CreateRemoteControlType, so a derived builder can swap the remote-control
        /// adjustment types. The memory indicator factories further down are not virtual and cannot
        /// be overridden.
        /// </summary>
        protected virtual TuringRemoteControlEnabledAdjustment CreateRemoteControlEnabled()
        {
            return new TuringRemoteControlEnabledAdjustment();
        }

        protected virtual TuringRemoteControlTypeAdjustment CreateRemoteControlType()
        {
            return new TuringRemoteControlTypeAdjustment();
        }

        /// <summary>
        /// With the StreamBoost feature the instrument gets category logic built around it by this
        /// family's own type. Otherwise the base builder chooses.
        /// </summary>
        protected override AppleCategoryLogic CreateMemoryEnvironmentNamingServiceAppleCategoryLogic(HIAInstrument audInst)
        {
            if (audInst.Definition.SupportsAudiologyFeature(AudiologyFeature.StreamBoost))
            {
                return new NightHawkAppleCategoryLogic(audInst);
            }

            return base.CreateMemoryEnvironmentNamingServiceAppleCategoryLogic(audInst);
        }

        /// <summary>
        /// The three noise-control indicator factories share one rule: StreamBoost-capable
        /// instruments get the Turing indicator types, and all others get whatever the base factory
        /// returns.
        /// </summary>
        protected override HIANoiseControlLockBeepToneEnabled CreateNoiseControlIndicatorEnabledAdjustment(IAudiologyInstrument ai)
        {
            if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.StreamBoost))
            {
                return new TuringNoiseControlIndicatorEnabledAdjustment();
            }

            return base.CreateNoiseControlIndicatorEnabledAdjustment(ai);
        }

        protected override HIANoiseControlLockBeepToneFrequency CreateNoiseControlIndicatorFrequencyAdjustment(IAudiologyInstrument ai)
        {
            if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.StreamBoost))
            {
                return new TuringNoiseControlIndicatorFrequencyAdjustment();
            }

            return base.CreateNoiseControlIndicatorFrequencyAdjustment(ai);
        }

        protected override HIABeepTonesLevelAdjustmentBase CreateNoiseControlIndicatorLevelAdjustment(IAudiologyInstrument ai)
        {
            if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.StreamBoost))
            {
                return new TuringNoiseControlIndicatorLevelAdjustment();
            }

            return base.CreateNoiseControlIndicatorLevelAdjustment(ai);
        }

        /// <summary>
        /// Returns null for every instrument, as do the frequency and level factories below. In
        /// this builder, memory-change indicators come only from the argument-4 and argument-5
        /// adjustments that the fill method adds, and those are added only for remote-control
        /// instruments.
        /// </summary>
        protected override HIAInstrumentAdjustmentBase CreateTruLinkStreamBoostMemoryChangeBeepToneEnabledAdjustment(IAudiologyInstrument ai)
        {
            return null;
        }

        protected override HIAInstrumentAdjustmentBase CreateTruLinkStreamBoostMemoryChangeBeepTonesFrequency(IAudiologyInstrument ai)
        {
            return null;
        }

        protected override HIAInstrumentAdjustmentBase CreateTruLinkStreamBoostMemoryChangeBeepTonesLevel(IAudiologyInstrument ai)
        {
            return null;
        }

        /// <summary>
        /// Not virtual. The fill method calls it together with its frequency and level partners.
        /// All three are built with the same argument 4.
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

        /// <summary>
        /// The second indicator trio is built with argument 5. A change to the value in one factory
        /// of a trio leaves its two partners on the old value.
        /// </summary>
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

        /// <summary>
        /// The ANCS factories follow the same StreamBoost rule as the noise-control factories.
        /// StreamBoost instruments get the ANCSIndicator types, and others get the base result.
        /// </summary>
        protected override HIABeepTonesEnabledAdjustmentBase CreateANCSBeepToneEnabledAdjustment(IAudiologyInstrument ai)
        {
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

        /// <summary>
        /// Only the enabled standby adjustment is overridden in this class. StreamBoost instruments
        /// get the mute indicator type, and the frequency and level factories keep the base
        /// behaviour.
        /// </summary>
        protected override HIAStandbyBeepTonesEnabledAdjustment CreateHIAStandbyBeepTonesEnabledAdjustment(IAudiologyInstrument ai)
        {
            if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.StreamBoost))
            {
                return new MuteIndicatorEnabledAdjustment();
            }

            return base.CreateHIAStandbyBeepTonesEnabledAdjustment(ai);
        }

        /// <summary>
        /// The decision runs in a fixed order. The OurentaRic catalog returns null before the
        /// device type is read. Then only HearingAidOnly devices get an adjustment. For example, a
        /// HearingAidOnly instrument without StreamBoost gets HIATuringDTMFUnlockBeepToneFrequency,
        /// the same instrument with StreamBoost gets DTMFUnlockIndicatorFrequencyAdjustment, and
        /// any other CrosBiCrosDeviceType value gets null.
        /// </summary>
        protected override HIADTMFUnlockBeepToneFrequency CreateDTMFUnlockBeepToneFrequencyAdjustment(IAudiologyInstrument ai)
        {
            if (ai.Definition.Catalog == Catalog.OurentaRic)
                return null;

            if (ai.CrosBiCrosDeviceType == CrosBiCrosDeviceType.HearingAidOnly)
            {
                if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.StreamBoost))
                {
                    return new DTMFUnlockIndicatorFrequencyAdjustment();
                }

                return new HIATuringDTMFUnlockBeepToneFrequency();
            }

            return null;
        }

        /// <summary>
        /// Same three-step decision as the frequency factory, giving the level adjustment type that
        /// matches each case.
        /// </summary>
        protected override HIADTMFUnlockBeepToneLevel CreateDTMFUnlockBeepToneLevelAdjustment(IAudiologyInstrument ai)
        {
            if (ai.Definition.Catalog == Catalog.OurentaRic)
                return null;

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
        /// Same decision again for the enabled flag. A change to any branch here must be mirrored
        /// in the frequency and level factories, or an instrument could end up with only some of
        /// the three unlock adjustments.
        /// </summary>
        protected override HIADTMFUnlockBeepToneEnabled CreateDTMFUnlockBeepToneEnabledAdjustment(IAudiologyInstrument ai)
        {
            if (ai.Definition.Catalog == Catalog.OurentaRic)
                return null;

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

        /// <summary>
        /// Reads the inherited parentHiaInstrument field instead of taking an argument, so that
        /// field must be set before this factory runs, or the Has call throws. Instruments with the
        /// two-step quiet gain reduction range get the Tesla variant; others get the base result.
        /// </summary>
        protected override HIAExpansionAdjustment CreateQuietGainReduction()
        {
            if (parentHiaInstrument.Has(AudiologyFeature.ConfigTwoStepQuietGainReductionRange))
            {
                return new TeslaGen212QuietGainReductionAdjustment();
            }

            return base.CreateQuietGainReduction();
        }

        /// <summary>
        /// The three tinnitus step indicator factories ignore their argument and return the Gen2
        /// Turing types for every instrument, without any feature check.
        /// </summary>
        protected override TinnitusStepIndicatorTonesEnabledAdjustment CreateTinnitusStepIndicatorTonesEnabledAdjustment(IAudiologyInstrument ai)
        {
            return new TuringGen2TinnitusStepIndicatorEnabledAdjustment();
        }

        protected override TinnitusStepIndicatorTonesFrequencyAdjustment CreateTinnitusStepIndicatorTonesFrequencyAdjustment(IAudiologyInstrument ai)
        {
            return new TuringGen2TinnitusStepIndicatorFrequencyAdjustment();
        }

        protected override TinnitusStepIndicatorTonesLevelAdjustment CreateTinnitusStepIndicatorTonesLevelAdjustment(IAudiologyInstrument ai)
        {
            return new TuringGen2TinnitusStepIndicatorLevelAdjustment();
        }

        #endregion HIAToDevice
    }
}
