/*
 * Builds NightHawk high-end instruments by taking the Lion high-end builder as a base and
 * overriding the factory methods that pick which adjustment object goes on an instrument. Most
 * overrides check whether the instrument definition supports StreamBoost; if it does, they return
 * the newer indicator-style adjustment, and if not, they defer to the base builder's choice. The
 * fill method first runs the base fill and then, only for remote-control-capable definitions,
 * appends a fixed set of remote-control and memory-change indicator adjustments. Some factories
 * return null to opt out of an adjustment for certain catalogs, device types or features.
 */
#region Using Directives

using System.Reflection;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument.Hydra;
using Zenrovio.Hia.Audiology.Instrument.Lion;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments.Polyphonic;
using Zenrovio.Hia.Audiology.InstrumentBase.Turing100.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Turing100.Adjustments.Polyphonic;

#endregion

namespace Zenrovio.Hia.Audiology.Instrument.NightHawk
{
    /// <summary>
    /// Instrument builder for the high-end NightHawk hearing instruments.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class NightHawkHighEndInstrumentBuilder : LionHighEndInstrumentBuilder
    {
        #region Public Methods

        /// <summary>
        /// Always returns a new NightHawk-specific taper lookup, ignoring whatever the Lion base
        /// would supply.
        /// </summary>
        public override HIATaperLookup GetTaperLookup()
        {
            return new NightHawkHighEndTaperLookup();
        }

        /// <summary>
        /// The four low-battery factories ignore the instrument and always return indicator-style
        /// adjustments, with no StreamBoost check unlike the noise-control and ANCS factories
        /// below.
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
        /// Base adjustments are added first, so everything below is appended after them. Nothing
        /// extra is added when the definition lacks RemoteControl.
        /// </summary>
        protected override void FillInstrumentSpecificInstrumentsWithAdjustmentsObjects(AudiologyInstrumentConfig audiologyInstrumentConfig, HIAInstrument audInst)
        {
            base.FillInstrumentSpecificInstrumentsWithAdjustmentsObjects(audiologyInstrumentConfig, audInst);

            if (audInst.Definition.SupportsAudiologyFeature(AudiologyFeature.RemoteControl))
            {
                // These nine adjustments are added in a fixed order: remote enabled, special
                // feature, remote type, then the TruLink trio and the StreamBoost trio of enabled,
                // frequency and level.
                AddInstrumentAdjustmentToInstrument(CreateRemoteControlEnabled(), audInst);

                // Unlike the enabled and type adjustments, this one is built directly rather than
                // through a virtual factory, so a subclass cannot swap it.
                AddInstrumentAdjustmentToInstrument(new TuringRemoteControlSpecialFeatureAdjustment(), audInst);
                AddInstrumentAdjustmentToInstrument(CreateRemoteControlType(), audInst);               
                AddInstrumentAdjustmentToInstrument(CreateTruLinkMemoryChangeIndicatorEnabled(), audInst);
                AddInstrumentAdjustmentToInstrument(CreateTruLinkMemoryChangeIndicatorFrequency(), audInst);
                AddInstrumentAdjustmentToInstrument(CreateTruLinkMemoryChangeIndicatorLevel(), audInst);
                AddInstrumentAdjustmentToInstrument(CreateStreamBoostMemoryChangeIndicatorEnabled(), audInst);
                AddInstrumentAdjustmentToInstrument(CreateStreamBoostMemoryChangeIndicatorFrequency(), audInst);
                AddInstrumentAdjustmentToInstrument(CreateStreamBoostMemoryChangeIndicatorLevel(), audInst);
               
            }
        }       

        /// <summary>
        /// Virtual so that derived builders can supply a different remote-enabled adjustment while
        /// keeping the fill order above.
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
        /// Uses the NightHawk category logic only when StreamBoost is supported; otherwise it uses
        /// the Lion base logic.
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
        /// Noise-control indicator enabled, frequency and level share one rule: with StreamBoost
        /// they use the Turing indicator adjustments, and without it the base types are used.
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
        /// These three TruLink/StreamBoost beep-tone factories always return null, so this builder
        /// supplies no object for them. The memory-change indicators come from the RemoteControl
        /// branch of the fill method instead.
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
        /// The TruLink and StreamBoost memory indicator factories build the same three adjustment
        /// classes. The only difference is the constructor argument, 4 for TruLink and 5 for
        /// StreamBoost. Changing either number changes which indicator slot each adjustment is
        /// built with.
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

        /// <summary>
        /// ANCS enabled, frequency and level follow the same StreamBoost switch as the
        /// noise-control factories.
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
        /// Only the enabled adjustment is overridden for standby. With StreamBoost it becomes the
        /// mute indicator; frequency and level stay with the base builder.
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
        /// The three DTMF unlock factories share a three-way decision. OurentaRic gets null,
        /// whatever its device type. Any other catalog with HearingAidOnly gets the indicator
        /// adjustment under StreamBoost, or the Turing beep-tone adjustment without it. Every other
        /// device type gets null.
        /// </summary>
        protected override HIADTMFUnlockBeepToneFrequency CreateDTMFUnlockBeepToneFrequencyAdjustment(IAudiologyInstrument ai)
        {
            //ear suction
            if (ai.Definition.Catalog == Catalog.OurentaRic)
            {
                return null;
            }

            // For example, a non-OurentaRic instrument whose device type is not HearingAidOnly
            // skips this block and receives null below.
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
        /// Mirrors the frequency factory exactly, returning the level counterparts for the same
        /// catalog, device-type and StreamBoost cases.
        /// </summary>
        protected override HIADTMFUnlockBeepToneLevel CreateDTMFUnlockBeepToneLevelAdjustment(IAudiologyInstrument ai)
        {
            //ear suction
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
        /// Mirrors the frequency factory exactly, returning the enabled counterparts for the same
        /// catalog, device-type and StreamBoost cases.
        /// </summary>
        protected override HIADTMFUnlockBeepToneEnabled CreateDTMFUnlockBeepToneEnabledAdjustment(IAudiologyInstrument ai)
        {
            //ear suction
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

        /// <summary>
        /// Unlike the other factories, this one takes no argument and instead checks the inherited
        /// parentHiaInstrument field, so that field must be set before it is called.
        /// </summary>
        protected override HIAExpansionAdjustment CreateQuietGainReduction()
        {
            // The two-step range feature selects the TeslaGen220 quiet gain reduction; without it,
            // the base expansion adjustment is used.
            if (parentHiaInstrument.Has(AudiologyFeature.ConfigTwoStepQuietGainReductionRange))
            {
                return new TeslaGen220QuietGainReductionAdjustment();
            }

            return base.CreateQuietGainReduction();
        }

        /// <summary>
        /// The tinnitus step indicator factories always return the TuringGen2 enabled, frequency
        /// and level adjustments, whatever the instrument's features.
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
        #endregion

    }
}
