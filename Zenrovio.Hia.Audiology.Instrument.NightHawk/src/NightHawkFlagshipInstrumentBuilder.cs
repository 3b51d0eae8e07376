/*
 * Builds the adjustment set for NightHawk flagship instruments by overriding factory hooks
 * inherited from the Lion flagship builder. Most hooks test the instrument definition for a
 * feature such as StreamBoost or DirectionalAdaptiveWindNoiseRedux. When the feature is present
 * they return a replacement adjustment object; otherwise they defer to the inherited choice. Some
 * hooks return null for every instrument, and several return a fixed type with no test at all. The
 * remote-control and memory indicator adjustments are appended after the inherited filling step.
 * Tapers for the adjustments come from the NightHawkFlagshipTaperLookup returned by
 * GetTaperLookup.
 */
using System.Reflection;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument.Lion;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments.Polyphonic;
using Zenrovio.Hia.Audiology.InstrumentBase.Turing100.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Turing100.Adjustments.Polyphonic;

namespace Zenrovio.Hia.Audiology.Instrument.NightHawk
{
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class NightHawkFlagshipInstrumentBuilder : LionFlagshipInstrumentBuilder
    {
        #region TaperLookup override

        /// <summary>
        /// Each call returns a new NightHawkFlagshipTaperLookup, so NightHawk frequency tapers and
        /// their display labels take the place of the Lion ones for callers of this builder; names
        /// the NightHawk lookup does not know still reach the Lion lookup through its base calls.
        /// </summary>
        public override HIATaperLookup GetTaperLookup()
        {
            return new NightHawkFlagshipTaperLookup();
        }

        #endregion

        #region abstract plugins
        /// <summary>
        /// The four low-battery hooks ignore the instrument argument and return the same indicator
        /// types for every NightHawk device, with no feature test, unlike the noise-control and
        /// ANCS hooks further down.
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

        #endregion

        #region abstract class overrides

        /// <summary>
        /// Runs the inherited filling first, so everything the Lion builder adds is in place before
        /// the remote-control group is appended; a definition without the RemoteControl feature
        /// gets nothing beyond the inherited set here.
        /// </summary>
        protected override void FillInstrumentSpecificInstrumentsWithAdjustmentsObjects(AudiologyInstrumentConfig audiologyInstrumentConfig, HIAInstrument audInst)
        {
            base.FillInstrumentSpecificInstrumentsWithAdjustmentsObjects(audiologyInstrumentConfig, audInst);

            if (audInst.Definition.SupportsAudiologyFeature(AudiologyFeature.RemoteControl))
            {
                AddInstrumentAdjustmentToInstrument(CreateRemoteControlEnabled(), audInst);
                // The special-feature adjustment is constructed directly rather than through a
                // virtual hook, so a derived builder can replace the enabled and type adjustments
                // but not this one.
                AddInstrumentAdjustmentToInstrument(new TuringRemoteControlSpecialFeatureAdjustment(), audInst);
                AddInstrumentAdjustmentToInstrument(CreateRemoteControlType(), audInst);
                // The six memory-change indicator adjustments come in two triples from the
                // non-virtual helpers below: enabled, frequency and level for TruLink, then the
                // same three for StreamBoost.
                AddInstrumentAdjustmentToInstrument(CreateTruLinkMemoryChangeIndicatorEnabled(), audInst);
                AddInstrumentAdjustmentToInstrument(CreateTruLinkMemoryChangeIndicatorFrequency(), audInst);
                AddInstrumentAdjustmentToInstrument(CreateTruLinkMemoryChangeIndicatorLevel(), audInst);
                AddInstrumentAdjustmentToInstrument(CreateStreamBoostMemoryChangeIndicatorEnabled(), audInst);
                AddInstrumentAdjustmentToInstrument(CreateStreamBoostMemoryChangeIndicatorFrequency(), audInst);
                AddInstrumentAdjustmentToInstrument(CreateStreamBoostMemoryChangeIndicatorLevel(), audInst);
            }
        }

        /// <summary>
        /// Virtual so a derived builder can supply a different remote-control enabled adjustment;
        /// it is only reached from the filling method when the definition supports RemoteControl.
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
        /// StreamBoost-capable definitions get NightHawkAppleCategoryLogic built around the
        /// instrument being filled; any other definition keeps the inherited logic.
        /// </summary>
        protected override Hydra.AppleCategoryLogic CreateMemoryEnvironmentNamingServiceAppleCategoryLogic(HIAInstrument audInst)
        {
            if (audInst.Definition.SupportsAudiologyFeature(AudiologyFeature.StreamBoost))
            {
                return new NightHawkAppleCategoryLogic(audInst);
            }
            return base.CreateMemoryEnvironmentNamingServiceAppleCategoryLogic(audInst);
        }

        /// <summary>
        /// The three noise-control indicator hooks share one rule: with StreamBoost support they
        /// return Turing indicator types, otherwise the inherited types, so enabled, frequency and
        /// level come from the same family for a given definition.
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
        /// The three TruLink/StreamBoost memory-change beep-tone hooks return null for every
        /// instrument; the memory-change adjustments this builder supplies come instead from the
        /// MemoryIndicator helpers used in FillInstrumentSpecificInstrumentsWithAdjustmentsObjects.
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
        /// The MemoryIndicator classes take an index argument. The TruLink helpers pass 4 and the
        /// StreamBoost helpers pass 5, which is the only difference between the two triples.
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
        /// The ANCS indicator hooks follow the same StreamBoost split as the noise-control ones:
        /// indicator types when the feature is supported, inherited types otherwise.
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
        /// Only the standby enabled hook is overridden here, returning
        /// MuteIndicatorEnabledAdjustment on StreamBoost definitions; the inherited standby
        /// frequency and level hooks are left as they are in this class.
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
        /// The three DTMF unlock hooks apply one decision in the same order. The OurentaRic catalog
        /// gives null first; after that only HearingAidOnly devices get an adjustment, and
        /// StreamBoost support chooses its type. For example, a StreamBoost hearing-aid-only device
        /// outside OurentaRic gets DTMFUnlockIndicatorFrequencyAdjustment, while any other
        /// CrosBiCrosDeviceType gets null whatever its features.
        /// </summary>
        protected override HIADTMFUnlockBeepToneFrequency CreateDTMFUnlockBeepToneFrequencyAdjustment(IAudiologyInstrument ai)
        {
            // The catalog test runs before the device-type test, so an OurentaRic definition gets
            // null even when it is hearing-aid-only.
            if (ai.Definition.Catalog == Catalog.OurentaRic)
            {
                return null;
            }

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
        /// Same catalog, device-type and StreamBoost order as the frequency hook, so a device that
        /// gets a frequency adjustment also gets a level one of the matching family.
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
        /// Same decision again for the enabled flag, keeping enabled, frequency and level either
        /// all present or all null for a given instrument.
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

        /// <summary>
        /// Unlike the other hooks this one takes no parameter and reads the inherited
        /// parentHiaInstrument, so that field must already refer to the instrument being built when
        /// it runs. Definitions with ConfigTwoStepQuietGainReductionRange get
        /// TeslaGen224QuietGainReductionAdjustment; all others get the inherited adjustment.
        /// </summary>
        protected override HIAExpansionAdjustment CreateQuietGainReduction()
        {
            if (parentHiaInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.ConfigTwoStepQuietGainReductionRange))
            {
                return new TeslaGen224QuietGainReductionAdjustment();
            }

            return base.CreateQuietGainReduction();
        }

        /// <summary>
        /// With DirectionalAdaptiveWindNoiseRedux this returns TeslaGen2DirectionalSwitching, and
        /// the thresholds and transition-step hooks below return null. Without the feature this
        /// returns null, and those two fall back to the inherited objects. So these overrides never
        /// return both the directional switching adjustment and the dynamic-directional pair for
        /// the same definition.
        /// </summary>
        protected override HIADynDirSwitchingThresholds CreateDirectionalSwitchingAdjustment(IAudiologyInstrument ai)
        {
            if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.DirectionalAdaptiveWindNoiseRedux))
            {
                return new TeslaGen2DirectionalSwitching();
            }

            return null;
        }

        /// <summary>
        /// Null whenever the definition has DirectionalAdaptiveWindNoiseRedux, because directional
        /// switching then comes from CreateDirectionalSwitchingAdjustment instead.
        /// </summary>
        protected override HIADynDirSwitchingThresholds CreateDynDirSwitchingThresholdsAdjustment(IAudiologyInstrument ai)
        {
            return (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.DirectionalAdaptiveWindNoiseRedux)) ? null : base.CreateDynDirSwitchingThresholdsAdjustment(ai);
        }

        /// <summary>
        /// Follows the same feature test as the thresholds hook, so the transition step and the
        /// thresholds are dropped or kept together.
        /// </summary>
        protected override HIADynDirTransitionStep CreateHIADynDirTransitionStep(IAudiologyInstrument ai)
        {
            return (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.DirectionalAdaptiveWindNoiseRedux)) ? null : base.CreateHIADynDirTransitionStep(ai);
        }

        /// <summary>
        /// The tinnitus step indicator hooks return TuringGen2 types for every instrument, with no
        /// feature or catalog test.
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
