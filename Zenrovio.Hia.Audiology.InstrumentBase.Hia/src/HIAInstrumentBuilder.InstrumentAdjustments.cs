/*
 * Assembles the instrument-level adjustments for an HIA instrument as one step of the builder.
 * AddInstrumentAdjustments runs a fixed sequence. It calls factory methods, many of them virtual,
 * and passes each result to AddInstrumentAdjustmentToInstrument, with related beep-tone and
 * control settings grouped into private helpers. Some groups depend on the instrument's
 * definition, first memory, features or firmware. The shared HIAInstrument is read back between
 * steps, so earlier additions can decide later ones. Subclasses supply product-specific
 * adjustments by overriding the factories that return null here and the empty hooks, and global
 * indicators are initialized only after the adjustments are in place.
 */
using System;
using System.Linq;

using InspireStringEnums;

using Zenrovio.Framework;
using Zenrovio.Hia.Audiology.Data;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia
{
    public abstract partial class HIAInstrumentBuilder : ICachingInstrumentBuilder
    {



        /// <summary>
        /// Empty extension point that takes the general IAudiologyInstrument. The base builder adds
        /// nothing here, and overrides can attach feature-specific adjustments.
        /// </summary>
        protected virtual void AddFeatureAdjustments(IAudiologyInstrument audInst)
        {
        }


        /// <summary>
        /// Runs in a fixed order: generic adjustments first, then instrument-specific ones through
        /// FillInstrumentSpecificInstrumentsWithAdjustmentsObjects, then indicator managers and
        /// global indicator setup. Several later steps read state that earlier ones added, so
        /// reordering calls can change which adjustments end up on the instrument.
        /// </summary>
        private void AddInstrumentAdjustments(AudiologyInstrumentConfig audiologyInstrumentConfig, HIAInstrument hiaInstrument)
        {
            // The fast OCL adjustment is built from the config passed in rather than from the
            // instrument's definition, and it is added before any check.
            AddInstrumentAdjustmentToInstrument(CreateFastOCLAdjustment(audiologyInstrumentConfig), hiaInstrument);
            // Self-diagnosis enable is added only when all four checks pass: the style ID is not
            // 8, the family is not an Opal two family, the firmware is below the Florence level,
            // and the config is not Hawk. For example, a style 8 instrument never gets it,
            // whatever its family.
            if (hiaInstrument.Definition.AudiologyInstrumentConfig.StyleID != 8)
            {
                if (!hiaInstrument.Definition.AudiologyInstrumentConfig.ProductFamily.IsOpalTwoProductFamily() && !IsFlorenceFirmwareVersionOrHigher(hiaInstrument) && !hiaInstrument.Definition.AudiologyInstrumentConfig.IsHawk())
                {
                    AddInstrumentAdjustmentToInstrument(CreateSelfDiagEnableAdjustment(), hiaInstrument);
                }
            }
            AddPowerOnAdjustments(hiaInstrument);
            AddPowerOffAdjustments(hiaInstrument);
            // Indexes memory 0, so the instrument must have at least one memory. The three dynamic
            // directional adjustments go in only when memory 0 has a Directionality adjustment and
            // the instrument is not fixed directional.
            if (hiaInstrument.Memories[0].Adjustments["Directionality"] != null && !hiaInstrument.IsFixedDirectional)
            {
                AddInstrumentAdjustmentToInstrument(CreateDynDirSwitchingThresholdsAdjustment(hiaInstrument), hiaInstrument);
                AddInstrumentAdjustmentToInstrument(CreateHIADynDirTransitionStep(hiaInstrument), hiaInstrument);
                AddInstrumentAdjustmentToInstrument(CreateDirectionalSwitchingAdjustment(hiaInstrument), hiaInstrument);

            }

            AddRoxo2SpecificAdjustments(audiologyInstrumentConfig, hiaInstrument);
            AddLowBatteryWarningBeepToneAdjustments(hiaInstrument);
            // Must run while hiaInstrument.IndicatorMgr is already set, because when its factory
            // returns an adjustment, the helper assigns the level dependency on that manager.
            AddAutomaticBeepToneLevelChangeEnabled(hiaInstrument);
            AddTimeConstantAdjustments(hiaInstrument);
            AddMultiMemoryBeepToneAdjustments(hiaInstrument);
            AddANCSBeepToneAdjustments(hiaInstrument);
            AddTelephoneBeepToneAdjustments(hiaInstrument);
            AddCrosStreamIndicatorAdjustments(hiaInstrument);

            AddAccessoryVolumeIndicatorAdjustments(hiaInstrument);
            AddPersonalAssistantIndicatorAdjustments(hiaInstrument);
            // From here on, each factory result is passed straight on with no check in this
            // method. Any condition for these adjustments has to come from the factories, several
            // of which receive the instrument.
            AddInstrumentAdjustmentToInstrument(CreateComfortClarityAdjustment(), hiaInstrument);
            AddInstrumentAdjustmentToInstrument(CreateExperienceManagerLevel(hiaInstrument), hiaInstrument);
            AddInstrumentAdjustmentToInstrument(CreateSelfLearningEnableAdjustment(hiaInstrument), hiaInstrument);
            AddInstrumentAdjustmentToInstrument(CreateVolumeControlStepSizeAdjustment(hiaInstrument), hiaInstrument);
            AddInstrumentAdjustmentToInstrument(CreateReserveGainAdjustment(hiaInstrument), hiaInstrument);
            AddInstrumentAdjustmentToInstrument(CreateVCAttenuationLimitAdjustment(hiaInstrument), hiaInstrument);
            // The three generic fail beep tone factories take no instrument argument, unlike most
            // of their neighbours.
            AddInstrumentAdjustmentToInstrument(CreateHIAGenericFailBeepToneEnabled(), hiaInstrument);
            AddInstrumentAdjustmentToInstrument(CreateHIAGenericFailBeepToneFrequency(), hiaInstrument);
            AddInstrumentAdjustmentToInstrument(CreateHIAGenericFailBeepToneLevel(), hiaInstrument);
            AddInstrumentAdjustmentToInstrument(CreateHIAAutoStreamingEnabled(hiaInstrument), hiaInstrument);
            AddInstrumentAdjustmentToInstrument(CreateHIATruLinkEnabled(hiaInstrument), hiaInstrument);
            AddInstrumentAdjustmentToInstrument(CreateBalanceControlAdjustment(hiaInstrument), hiaInstrument);
            AddInstrumentAdjustmentToInstrument(CreateVolumeResetOnMemoryChangeEnabled(hiaInstrument), hiaInstrument);
            AddInstrumentAdjustmentToInstrument(CreateDynamicVolumeControlAdjustment(hiaInstrument), hiaInstrument);
            AddInstrumentAdjustmentToInstrument(CreateVolumeControlIndicatorStyleAdjustment(hiaInstrument), hiaInstrument);
            AddInstrumentAdjustmentToInstrument(CreateDataLogEnabledAdjustment(hiaInstrument), hiaInstrument);
            AddInstrumentAdjustmentToInstrument(CreateIncludeCustomMemoryInRotationAdjustment(hiaInstrument), hiaInstrument);
            AddInstrumentAdjustmentToInstrument(CreateCloudRemoteProgrammingEnabledAdjustment(hiaInstrument), hiaInstrument);
            AddInstrumentAdjustmentToInstrument(CreateAutoSleepAdjustment(hiaInstrument), hiaInstrument);
            // Runs after every generic adjustment above, so the instrument-specific step finds
            // them already registered on hiaInstrument.
            FillInstrumentSpecificInstrumentsWithAdjustmentsObjects(audiologyInstrumentConfig, hiaInstrument);
            // The overridable hook runs before InitializeGlobalIndicators, so any managers a
            // subclass registers there already exist when global indicators are initialized.
            AddIndicatorManagers(hiaInstrument);
            hiaInstrument.IndicatorMgr.InitializeGlobalIndicators(hiaInstrument);
        }

        /// <summary>
        /// Empty in the base builder. It is called from AddInstrumentAdjustments after the
        /// adjustments are added and just before InitializeGlobalIndicators.
        /// </summary>
        protected virtual void AddIndicatorManagers(HIAInstrument hiaInstrument)
        {

        }

        private void AddTelephoneBeepToneAdjustments(HIAInstrument hiaInstrument)
        {
            // Telephone tones are added when memory 0 has AutocoilEnabled or ATREnabled, or when
            // the instrument has exactly four base memories. An instrument with three base
            // memories and neither adjustment gets none of this group.
            if (hiaInstrument.Memories[0].Adjustments["AutocoilEnabled"] != null ||
                hiaInstrument.Memories[0].Adjustments["ATREnabled"] != null || hiaInstrument.BaseMemories.Count() == 4)
            {
                AddInstrumentAdjustmentToInstrument(CreateHIATelephoneBeepTonesEnabledAdjustment(hiaInstrument), hiaInstrument);
                // Level adjustments in these beep-tone groups are passed with the extra true
                // argument, while the enabled and frequency adjustments are not.
                AddInstrumentAdjustmentToInstrument(CreateHIATelephoneBeepTonesLevelAdjustment(hiaInstrument), hiaInstrument, true);
                AddInstrumentAdjustmentToInstrument(CreateHIATelephoneBeepTonesFrequencyAdjustment(hiaInstrument), hiaInstrument);
                // The GMR adjustments need the generalized auto telecoil circuit feature, and the
                // E2E variant also needs RoxyFlex or ZeusFlex on the instrument.
                if (hiaInstrument.Definition.SupportsCircuitFeature(CircuitFeatures.GeneralizedAutoTelecoil))
                {
                    AddInstrumentAdjustmentToInstrument(CreateGMRReleaseTimeout(), hiaInstrument);
                    AddInstrumentAdjustmentToInstrument(CreateGMRActive(hiaInstrument), hiaInstrument);

                    if (hiaInstrument.Has(AudiologyFeature.RoxyFlex) || hiaInstrument.Has(AudiologyFeature.ZeusFlex))
                    {
                        AddInstrumentAdjustmentToInstrument(CreateGMRActiveE2E(hiaInstrument), hiaInstrument);
                    }
                }
            }
        }

        private void AddANCSBeepToneAdjustments(HIAInstrument hiaInstrument)
        {
            // All three ANCS tone adjustments depend on the instrument having the adaptive noise
            // classification feature, checked through Has rather than the definition.
            if (hiaInstrument.Has(AudiologyFeature.AdaptiveNoiseClassificationSystem))
            {
                AddInstrumentAdjustmentToInstrument(CreateANCSBeepToneEnabledAdjustment(hiaInstrument), hiaInstrument);
                AddInstrumentAdjustmentToInstrument(CreateANCSBeepToneFrequencyAdjustment(hiaInstrument), hiaInstrument);
                AddInstrumentAdjustmentToInstrument(CreateANCSBeepToneLevelAdjustment(hiaInstrument), hiaInstrument);
            }
        }

        private void AddMultiMemoryBeepToneAdjustments(HIAInstrument hiaInstrument)
        {
            // The memory change tones exist only on instruments with more than one memory; the
            // factories that return null add nothing.
            if (hiaInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.MultiMemory))
            {
                AddInstrumentAdjustmentToInstrument(CreateMultiMemBeepToneEnabledAdjustment(hiaInstrument), hiaInstrument);
                AddInstrumentAdjustmentToInstrument(CreateMemoryChangeBeepTonesFrequency(hiaInstrument), hiaInstrument);
                AddInstrumentAdjustmentToInstrument(CreateMemoryChangeBeepTonesLevel(hiaInstrument), hiaInstrument, true);
                AddInstrumentAdjustmentToInstrument(CreateMemoryChangeBeepToneAlert(hiaInstrument), hiaInstrument);
                // The three TruLink stream boost tone factories return null in this class, so only
                // subclasses that override them contribute these adjustments.
                AddInstrumentAdjustmentToInstrument(CreateTruLinkStreamBoostMemoryChangeBeepToneEnabledAdjustment(hiaInstrument), hiaInstrument);
                AddInstrumentAdjustmentToInstrument(CreateTruLinkStreamBoostMemoryChangeBeepTonesFrequency(hiaInstrument), hiaInstrument);
                AddInstrumentAdjustmentToInstrument(CreateTruLinkStreamBoostMemoryChangeBeepTonesLevel(hiaInstrument), hiaInstrument, true);
            }
        }


    /// <summary>
    /// Only used for toggling between memory 4 and memory 5. Create an adjustment specific to toggling between memory 4 and 5 for BTCIC/BTRIC/BTITC
    /// </summary>
    protected virtual HIAInstrumentAdjustmentBase CreateTruLinkStreamBoostMemoryChangeBeepToneEnabledAdjustment(IAudiologyInstrument ai)
    {
        // Default for builders without the memory 4 and 5 toggle. The two sibling factories below
        // behave the same way.
        return null;
    }

        /// <summary>
        /// Only used for toggling between memory 4 and memory 5. Create an adjustment specific to toggling between memory 4 and 5 for BTCIC/BTRIC/BTITC
        /// </summary>
        protected virtual HIAInstrumentAdjustmentBase CreateTruLinkStreamBoostMemoryChangeBeepTonesFrequency(IAudiologyInstrument ai)
        {
            return null;
        }
        /// <summary>
        /// Only used for toggling between memory 4 and memory 5. Create an adjustment specific to toggling between memory 4 and 5 for BTCIC/BTRIC/BTITC
        /// </summary>
        protected virtual HIAInstrumentAdjustmentBase CreateTruLinkStreamBoostMemoryChangeBeepTonesLevel(IAudiologyInstrument ai)
        {
            return null;
        }


        /// <summary>
        /// Start tones come before stop tones, each in the order enabled, frequency, level. With
        /// the defaults below all six factories return null, so CROS stream indicators appear only
        /// when a subclass overrides them.
        /// </summary>
        private void AddCrosStreamIndicatorAdjustments(IAudiologyInstrument instrument)
        {
            AddInstrumentAdjustmentToInstrument(CreateCrosStreamStartBeepTonesEnabledAdjustment(instrument), instrument);
            AddInstrumentAdjustmentToInstrument(CreateCrosStreamStartBeepTonesFrequencyAdjustment(instrument), instrument);
            AddInstrumentAdjustmentToInstrument(CreateCrosStreamStartBeepTonesLevelAdjustment(instrument), instrument);

            AddInstrumentAdjustmentToInstrument(CreateCrosStreamStopBeepTonesEnabledAdjustment(instrument), instrument);
            AddInstrumentAdjustmentToInstrument(CreateCrosStreamStopBeepTonesFrequencyAdjustment(instrument), instrument);
            AddInstrumentAdjustmentToInstrument(CreateCrosStreamStopBeepTonesLevelAdjustment(instrument), instrument);
        }

        /// <summary>
        /// Returns the concrete start-enabled type rather than the base adjustment type, so an
        /// override must produce that type.
        /// </summary>
        protected virtual HIACrosStreamStartBeepTonesEnabled CreateCrosStreamStartBeepTonesEnabledAdjustment(IAudiologyInstrument instrument)
        {
            return null;
        }

        protected virtual HIACrosStreamStartBeepTonesFrequency CreateCrosStreamStartBeepTonesFrequencyAdjustment(IAudiologyInstrument instrument)
        {
            return null;
        }

        protected virtual HIACrosStreamStartBeepTonesLevel CreateCrosStreamStartBeepTonesLevelAdjustment(IAudiologyInstrument instrument)
        {
            return null;
        }

        protected virtual HIACrosStreamStopBeepTonesEnabled CreateCrosStreamStopBeepTonesEnabledAdjustment(IAudiologyInstrument instrument)
        {
            return null;
        }

        protected virtual HIACrosStreamStopBeepTonesFrequency CreateCrosStreamStopBeepTonesFrequencyAdjustment(IAudiologyInstrument instrument)
        {
            return null;
        }

        protected virtual HIACrosStreamStopBeepTonesLevel CreateCrosStreamStopBeepTonesLevelAdjustment(IAudiologyInstrument instrument)
        {
            return null;
        }

        /// <summary>
        /// Adds the long-press and standby group when addUnconditionally is true, or when the
        /// circuit lacks LongPressAndStandbyE2E and either the style ID is not 8 or the family is
        /// Tesla-based wireless. For example, a style 8, non-Tesla instrument without that feature
        /// gets nothing unless the flag is set.
        /// </summary>
        private void AddStandbyAdjustments(HIAInstrument hiaInstrument, bool addUnconditionally)
        {
            if (addUnconditionally || (!hiaInstrument.Definition.SupportsCircuitFeature(CircuitFeatures.LongPressAndStandbyE2E)
                && (hiaInstrument.Definition.AudiologyInstrumentConfig.StyleID != 8
                    || hiaInstrument.Definition.AudiologyInstrumentConfig.ProductFamily.IsTeslaBasedWirelessProductFamily())))
            {
                //Specifies the actions that are attached to the Long Press gesture
                AddInstrumentAdjustmentToInstrument(CreateLongPressAdjustment(hiaInstrument), hiaInstrument);                
                // Specifies the actions that are attached to the Long Press E2E gesture
                AddInstrumentAdjustmentToInstrument(CreateLongPressE2EAdjustment(hiaInstrument), hiaInstrument);

                AddInstrumentAdjustmentToInstrument(CreatePushAndHoldSwitchPowerOnOffEnabledAdjustment(hiaInstrument), hiaInstrument);

                // Looks up instrument-level adjustments after the adds above, so an adjustment
                // registered under either name counts as enabling push-and-hold power on/off.
                bool pushAndHoldPowerOnOffEnabled = (hiaInstrument.Adjustments["PushAndHoldSwitchPowerOnOffEnabled"] != null) || (hiaInstrument.Adjustments["GestureLongPress"] != null);
                // Checked in order: ZeusSdxFlex forces false even if RoxyFlex is also present,
                // RoxyFlex alone gives true, and otherwise ZeusFlex needs firmware at or above the
                // threshold.
                bool pushAndHoldPowerOnOffEnabledE2E = hiaInstrument.Has(AudiologyFeature.ZeusSdxFlex) ? false
                    : hiaInstrument.Has(AudiologyFeature.RoxyFlex) ? true
                    : hiaInstrument.Has(AudiologyFeature.ZeusFlex) && hiaInstrument.Definition.AudiologyInstrumentConfig.Firmware.IsGreaterThanOrEqualTo(Firmware.December2018);
                // Standby mode needs firmware at or above the same threshold and no RoxyFlex.
                // Traced: a RoxyFlex instrument gets false here but true for the E2E flag, so the
                // standby tones below are still added.
                bool standbyModeEnabled = !hiaInstrument.Has(AudiologyFeature.RoxyFlex)
                    && hiaInstrument.Definition.AudiologyInstrumentConfig.Firmware.IsGreaterThanOrEqualTo(Firmware.December2018);

                // Any one of the three flags is enough for the standby enabled, level and
                // frequency tone adjustments.
                if (pushAndHoldPowerOnOffEnabled || pushAndHoldPowerOnOffEnabledE2E || standbyModeEnabled)
                {
                    AddInstrumentAdjustmentToInstrument(CreateHIAStandbyBeepTonesEnabledAdjustment(hiaInstrument), hiaInstrument);
                    AddInstrumentAdjustmentToInstrument(CreateHIAStandbyBeepTonesLevelAdjustment(hiaInstrument), hiaInstrument, true);
                    AddInstrumentAdjustmentToInstrument(CreateHIAStandbyBeepTonesFrequencyAdjustment(hiaInstrument), hiaInstrument);
                }
            }
        }



        private void AddTimeConstantAdjustments(HIAInstrument hiaInstrument)
        {
            // Seven attack/release adjustments, one per signal class. The own-speech factory is
            // the only one not given the instrument.
            AddInstrumentAdjustmentToInstrument(CreateHIAWindNoiseAttackReleaseAdjustment(hiaInstrument), hiaInstrument);
            AddInstrumentAdjustmentToInstrument(CreateHIAOwnSpeechAttackReleaseAdjustment(), hiaInstrument);
            AddInstrumentAdjustmentToInstrument(CreateHIAOtherSpeechAttackReleaseAdjustment(hiaInstrument), hiaInstrument);
            AddInstrumentAdjustmentToInstrument(CreateHIANoiseOnlyAttackRelease(hiaInstrument), hiaInstrument);
            AddInstrumentAdjustmentToInstrument(CreateHIACompressionAttackRelease(hiaInstrument), hiaInstrument);
            AddInstrumentAdjustmentToInstrument(CreateHIAMachineNoiseAttackRelease(hiaInstrument), hiaInstrument);
            AddInstrumentAdjustmentToInstrument(CreateHIAExpansionAttackRelease(hiaInstrument), hiaInstrument);
        }

        private void AddAutomaticBeepToneLevelChangeEnabled(HIAInstrument hiaInstrument)
        {
            // Unlike the other groups, this adjustment is registered by hand. The parent
            // instrument is set first, then it is added to Adjustments under its Name and made the
            // indicator manager's level dependency. A null result leaves both untouched.
            HIAAutomaticBeepTonesLevelChangeEnabledAdjustment ad = CreateHIAAutomaticBeepTonesLevelChangeEnabledAdjustment(hiaInstrument);
            if (ad != null)
            {
                ad.SetParentInstrumentOnBaseClass(hiaInstrument);
                hiaInstrument.Adjustments.Add(ad.Name, ad);
                hiaInstrument.IndicatorMgr.IndicatorLevelDependency = ad;
            }
        }

        private void AddLowBatteryWarningBeepToneAdjustments(HIAInstrument hiaInstrument)
        {
            // Low battery tones are attempted for every instrument, in the order enabled, level,
            // frequency, alert.
            AddInstrumentAdjustmentToInstrument(CreateLowBatteryBeepToneEnabledAdjustment(hiaInstrument), hiaInstrument);
            AddInstrumentAdjustmentToInstrument(CreateLowBatteryBeepTonesLevel(hiaInstrument), hiaInstrument, true);
            AddInstrumentAdjustmentToInstrument(CreateLowBatteryBeepTonesFrequency(hiaInstrument), hiaInstrument);
            AddInstrumentAdjustmentToInstrument(CreateLowBatteryBeepToneAlert(hiaInstrument), hiaInstrument);
        }

        private void AddPowerOnAdjustments(HIAInstrument hiaInstrument)
        {
            // The power-on setting comes first, then its tone enabled, frequency, level and alert
            // adjustments.
            AddInstrumentAdjustmentToInstrument(CreatePowerOnAdjustment(hiaInstrument), hiaInstrument);
            AddInstrumentAdjustmentToInstrument(CreatePowerOnBeepToneEnabledAdjustment(hiaInstrument), hiaInstrument);
            AddInstrumentAdjustmentToInstrument(CreatePowerOnBeepToneFrequencyAdjustment(hiaInstrument), hiaInstrument);
            AddInstrumentAdjustmentToInstrument(CreatePowerOnBeepToneLevelAdjustment(hiaInstrument), hiaInstrument, true);
            AddInstrumentAdjustmentToInstrument(CreatePowerOnBeepToneAlert(hiaInstrument), hiaInstrument);
        }

        private void AddPowerOffAdjustments(HIAInstrument hiaInstrument)
        {
            // Power-off creates only enabled, frequency and level adjustments, with no alert.
            AddInstrumentAdjustmentToInstrument(CreatePowerOffBeepTonesEnabled(hiaInstrument), hiaInstrument);
            AddInstrumentAdjustmentToInstrument(CreatePowerOffBeepTonesFrequency(hiaInstrument), hiaInstrument);

            AddInstrumentAdjustmentToInstrument(CreatePowerOffBeepTonesLevel(hiaInstrument), hiaInstrument);
        }
    }
}
