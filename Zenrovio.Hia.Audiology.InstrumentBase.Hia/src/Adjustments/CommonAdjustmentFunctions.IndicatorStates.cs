/*
 * Works out which reserve-gain step the volume control is at, and refreshes hearing-instrument
 * indicator tones and their firmware parameters after a change. GetVCPositionByReserveGain picks a
 * mapping from the circuit and audiology features. It then maps the volume control's distance from
 * bottom, and sometimes its step size, to a VCPositionByReserveGain value. The indicator routines
 * share one pattern for each indicator: refresh the Enabled adjustment's firmware parameter,
 * recalculate the Level adjustment, then recalculate the indicator's available state. The last
 * step runs only if SuppressIndicatorChanges was off when the routine started. On a CROS/BiCROS
 * receiver, the volume and balance routines update the other side's instrument and mute its
 * position-changed notifications while they do so.
 */
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using System.Collections.Generic;
using System.Linq;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    public partial class CommonAdjustmentFunctions
    {
        /// <summary>
        /// Tests the features in a fixed order, and the first match decides the mapping. The
        /// DigitalVolumeControlPositions2_4_6_8 circuit feature comes first and returns early. Next
        /// come static shifts or channel reserve gain, then the digital-VC feature or an MDA that
        /// acts like a digital rotary VC, then the DTMF-triggered mode. If none of these applies,
        /// the result is SixDB.
        /// </summary>
        public static VCPositionByReserveGain GetVCPositionByReserveGain(IAudiologyInstrument ai)
        {
            VCPositionByReserveGain vcPosition = VCPositionByReserveGain.TopPosition;
            // Is false when FittingMDA does not implement IFittingMdaV2, including when it is
            // null, because the pattern test fails. It is true only when the V2 MDA reports
            // FunctionsLikeDigitalRotaryVC.
            bool functionsLikeDigitalVC = ai.FittingMDA is IFittingMdaV2 mda && mda.FunctionsLikeDigitalRotaryVC;

            // FB FW C1.1.0 - Designed to work with this new config item combo
            if (ai.Definition.SupportsCircuitFeature(CircuitFeatures.DigitalVolumeControlPositions2_4_6_8))
            {
                // A physical analog rotary VC wins over T2. With T2 on, a distance at or above the
                // zero-dB table position gives ZeroReserveGain, a distance of 0 gives ThreeDB, and
                // any other distance gives SixDB. Without T2 the result is also SixDB. For
                // example, with T2 on and DistanceFromBottom 5, below the zero-dB position, the
                // result is SixDB.
                if (PhysicalVCEnabled(ai))
                    vcPosition = VCPositionByReserveGain.SixDB;
                else if (T2Enabled(ai) && ai.VolumeControlManager.DistanceFromBottom >= ZERO_DB_POSITION_FOR_VOLUME_CONTROL_TABLE)
                    vcPosition = VCPositionByReserveGain.ZeroReserveGain;
                else if (T2Enabled(ai) && ai.VolumeControlManager.DistanceFromBottom == 0)
                    vcPosition = VCPositionByReserveGain.ThreeDB;
                else if (T2Enabled(ai) && ai.VolumeControlManager.DistanceFromBottom != 0)
                    vcPosition = VCPositionByReserveGain.SixDB;
                else
                    vcPosition = VCPositionByReserveGain.SixDB;

                // Returning here means none of the later feature checks can override the result
                // for this configuration.
                return vcPosition;
            }

            // Either feature selects this branch. Inside it, the MDA's digital-VC behaviour
            // decides whether the switch-position windows are used or the plain three-way mapping.
            if (ai.Definition.SupportsCircuitFeature(CircuitFeatures.StaticShifts_P1stEdition)
                || ai.Definition.SupportsAudiologyFeature(AudiologyFeature.NoiseControlUseChannelReserveGainEnabled))
            {
                // Using Switch Position
                if (!functionsLikeDigitalVC)
                {
                    // The checks run in order, so a distance at or above the zero-dB position is
                    // ZeroReserveGain even if it also falls in a window below. Worked cases:
                    // StepSize 4 with distance 37 gives TwoDB. StepSize 2 with distance 37 fits
                    // neither TwoDB test and is not 0, so it gives SixDB. StepSize 4 with distance
                    // 3 gives FourDB.
                    if (ai.VolumeControlManager.DistanceFromBottom >= ZERO_DB_POSITION_FOR_VOLUME_CONTROL_TABLE)
                    {
                        vcPosition = VCPositionByReserveGain.ZeroReserveGain;
                    }
                    // TwoDB position
                    else if ((ai.VolumeControlManager.DistanceFromBottom <= 38) &&
                        (ai.VolumeControlManager.DistanceFromBottom >= 36) &&
                        (ai.VolumeControlManager.StepSize == 4))
                    {
                        // The window 36–38 with a step size of 4 allows a position that is not
                        // exact. With a step size of 2, the next test accepts only exactly 38.
                        vcPosition = VCPositionByReserveGain.TwoDB;
                    }
                    else if ((ai.VolumeControlManager.DistanceFromBottom == 38) &&
                        (ai.VolumeControlManager.StepSize == 2))
                    {
                        vcPosition = VCPositionByReserveGain.TwoDB;
                    }
                    // FourDB position
                    else if ((ai.VolumeControlManager.DistanceFromBottom <= 4) &&
                        (ai.VolumeControlManager.DistanceFromBottom >= 2) &&
                        (ai.VolumeControlManager.StepSize == 4))
                    {
                        // The FourDB windows start at 2, so the distance-0 test below is never
                        // masked by them.
                        vcPosition = VCPositionByReserveGain.FourDB;
                    }
                    else if ((ai.VolumeControlManager.DistanceFromBottom == 2) &&
                        (ai.VolumeControlManager.StepSize == 2))
                    {
                        vcPosition = VCPositionByReserveGain.FourDB;
                    }
                    else if (ai.VolumeControlManager.DistanceFromBottom == 0)
                    {
                        // Bottom of the control: distance 0 maps to ThreeDB. Any distance that
                        // matches no window above, such as 10, falls to SixDB.
                        vcPosition = VCPositionByReserveGain.ThreeDB;
                    }
                    else
                        vcPosition = VCPositionByReserveGain.SixDB;
                }
                // Not using switch position
                else
                {
                    // A VC that acts digitally has no switch positions. Only three outcomes are
                    // possible: the zero-dB position or above, exactly 0, or anything else.
                    if (ai.VolumeControlManager.DistanceFromBottom >= ZERO_DB_POSITION_FOR_VOLUME_CONTROL_TABLE)
                    {
                        vcPosition = VCPositionByReserveGain.ZeroReserveGain;
                    }
                    else if (ai.VolumeControlManager.DistanceFromBottom == 0)
                    {
                        vcPosition = VCPositionByReserveGain.ThreeDB;
                    }
                    else
                        vcPosition = VCPositionByReserveGain.SixDB;
                }
            }
            else if (ai.Definition.SupportsCircuitFeature(CircuitFeatures.StaticShifts_DigitalVolumeControlPositions)
                || ai.FittingMDA is IFittingMdaV2 mdaV2 && mdaV2.FunctionsLikeDigitalRotaryVC)
            {
                // This branch is reached by the digital-VC circuit feature, or by a V2 MDA that
                // acts like a digital rotary VC when neither feature tested above is supported. It
                // uses the same three-way mapping.
                if (ai.VolumeControlManager.DistanceFromBottom >= ZERO_DB_POSITION_FOR_VOLUME_CONTROL_TABLE)
                {
                    vcPosition = VCPositionByReserveGain.ZeroReserveGain;
                }
                else if (ai.VolumeControlManager.DistanceFromBottom == 0)
                {
                    vcPosition = VCPositionByReserveGain.ThreeDB;
                }
                // SixDB position
                else
                    vcPosition = VCPositionByReserveGain.SixDB;
            }
            else if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.NoiseControlChannelReserveGainTriggeredByDTMFTone)
                && ((IPositionAdjustment)ai.Adjustments["DTMFVolumeControlEnabled"]).Position == 1)
            {
                // The adjustment lookup and cast run only when the DTMF feature is supported,
                // because && short-circuits. Here the DTMF VC counts as enabled only at Position
                // 1.
                if (ai.VolumeControlManager.DistanceFromBottom >= ZERO_DB_POSITION_FOR_VOLUME_CONTROL_TABLE)
                {
                    vcPosition = VCPositionByReserveGain.ZeroReserveGain;
                }
                else if (ai.VolumeControlManager.DistanceFromBottom == 0)
                {
                    vcPosition = VCPositionByReserveGain.ThreeDB;
                }
                // SixDB position
                else
                    vcPosition = VCPositionByReserveGain.SixDB;
            }
            else
            {
                // No feature ties reserve gain to the VC position, so SixDB is the fixed answer.
                vcPosition = VCPositionByReserveGain.SixDB;
            }

            // Every branch above assigns vcPosition before reaching this return.
            return vcPosition;
        }

        /// <summary>
        /// Reads the analog rotary volume control flag straight from the user control manager.
        /// </summary>
        private static bool PhysicalVCEnabled(IAudiologyInstrument ai)
        {
            return ai.UserControlManager.IsAnalogRotaryVolumeControlEnabled;
        }

        private static bool T2Enabled(IAudiologyInstrument ai)
        {
            // Starts as false, so the |= below behaves as a plain assignment. The result stays
            // false when the adjustment is absent.
            bool t2Enabled = false;

            // The null check comes before the cast, so instruments without a DTMF VC adjustment
            // report T2 as off instead of failing on the cast.
            if (ai.Adjustments["DTMFVolumeControlEnabled"] != null)
            {
                t2Enabled |= ((IPositionAdjustment)ai.Adjustments["DTMFVolumeControlEnabled"]).Position == (int)OnOff.On;
            }

            return t2Enabled;
        } //T2Enabled

        #region Indicator adjustment calculations
        /// <summary>
        /// This function calculates the availablestate values for indicators.
        /// It should only be called from a FittingMDA implementation.
        /// </summary>
        /// <param name="ai"></param>
        public static void CalculateAvailableStateAndEnabledPositionForIndicators(IAudiologyInstrument ai)
        {

            //Check if programming supports adding new Indicators tone
            if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.Indicators) ||
                ai.Definition.SupportsAudiologyFeature(AudiologyFeature.LifeChartPediatricIndicators))
            {
                // The suppression flag is captured once at entry. Each per-indicator block below
                // uses this copy to decide whether to recalculate the indicator itself. Firmware
                // parameters are refreshed either way.
                bool oldSuppressState = ai.IndicatorMgr.SuppressIndicatorChanges;
                // Runs with skipRelatedIndicators left false. When BalanceToneIndicatorsEnabled is
                // not set, the volume routine also refreshes the balance indicators itself.
                CalculateAvailableStateAndEnabledPositionForVolumeIndicators(ai, true);

                //Refresh Balance indicators if balance tones are enabled
                if (ai.Has(AudiologyFeature.BalanceToneIndicatorsEnabled))
                {
                    // With BalanceToneIndicatorsEnabled set, the volume routine skips balance.
                    // This explicit call then makes sure balance is refreshed exactly once,
                    // whichever way the feature is set.
                    CalculateAvailableStateAndEnabledPositionForBalanceIndicators(ai, true);
                }

                // Mute, tinnitus and memory-change indicators are refreshed next. Each called
                // routine applies its own feature and suppression checks.
                CalculateAvailableStateAndEnabledPositionForMuteIndicator(ai, true);

                CalculateAvailableStateAndEnabledPositionForTinnitusIndicators(ai, true);

                // This routine reads SuppressIndicatorChanges live instead of using the snapshot
                // taken above.
                CalculateAvailableStateAndEnabledPositionForMemoryChangeIndicators(ai, true);

                // Now update Tinnitus and MemoryChange adjustments
                if (ai.IndicatorMgr.Indicators.ContainsKey(IndicatorID.MemoryChangeSpeechIndicator) && !oldSuppressState)
                    ((ai.IndicatorMgr.Indicators[IndicatorID.MemoryChangeSpeechIndicator]) as IndicatorBase).CalculateAvailableStateAndEnabledPosition(((ai.FittingMDA) as IFittingMdaV1).PediatricGroup);
                // These two recalculations use the overload that takes only PediatricGroup,
                // without setEnabledPosition. They run only when the indicator is registered and
                // suppression was off at entry.
                if (ai.IndicatorMgr.Indicators.ContainsKey(IndicatorID.TinnitusTone) && !oldSuppressState)
                    ((ai.IndicatorMgr.Indicators[IndicatorID.TinnitusTone]) as IndicatorBase).CalculateAvailableStateAndEnabledPosition(((ai.FittingMDA) as IFittingMdaV1).PediatricGroup);

                //Store off TSB adjustments
                if (ai.IndicatorMgr.Indicators.ContainsKey(IndicatorID.TruLinkStreamBoostMemoryChange))
                {
                    ((ai.Adjustments["TruLinkStreamBoostMemoryChangeBeepToneEnabled"]) as HIABeepTonesEnabledAdjustmentBase).RefreshFirmwareParameterBasedOnVCIndex();
                    ((ai.Adjustments["TruLinkStreamBoostMemoryChangeBeepToneLevel"]) as HIABeepTonesLevelAdjustmentBase).ReCalculateFirmware();
                    // The Enabled and Level firmware parameters above are refreshed even while
                    // suppression is on. Only the indicator's available-state recalculation is
                    // held back.
                    if (!oldSuppressState)
                        ((ai.IndicatorMgr.Indicators[IndicatorID.TruLinkStreamBoostMemoryChange]) as IndicatorBase).CalculateAvailableStateAndEnabledPosition(((ai.FittingMDA) as IFittingMdaV1).PediatricGroup);
                }

                // The T2 wake indicator is refreshed before the remaining alert-type indicators.
                // Each block below repeats the same order: Enabled refresh, Level recalculation,
                // then the guarded indicator recalculation.
                CalculateAvailableStateAndEnabledPositionForT2WakeIndicator(ai, true);

                //Store off the threshold adjustments
                if (ai.IndicatorMgr.Indicators.ContainsKey(IndicatorID.ANCSAlert))
                {
                    ((ai.Adjustments["ANCSBeepToneEnabled"]) as HIABeepTonesEnabledAdjustmentBase).RefreshFirmwareParameterBasedOnVCIndex();
                    ((ai.Adjustments["ANCSBeepToneLevel"]) as HIABeepTonesLevelAdjustmentBase).ReCalculateFirmware();
                    // The ANCS alert indicator follows the same order as the other blocks. Its
                    // adjustments are looked up only when the indicator is registered.
                    if (!oldSuppressState)
                        ((ai.IndicatorMgr.Indicators[IndicatorID.ANCSAlert]) as IndicatorBase).CalculateAvailableStateAndEnabledPosition(((ai.FittingMDA) as IFittingMdaV1).PediatricGroup);
                }

                //Store off the threshold adjustments
                if (ai.IndicatorMgr.Indicators.ContainsKey(IndicatorID.SpecialFeature))
                {
                    ((ai.Adjustments["SpecialFeatureBeepToneEnabled"]) as HIABeepTonesEnabledAdjustmentBase).RefreshFirmwareParameterBasedOnVCIndex();
                    ((ai.Adjustments["SpecialFeatureBeepToneLevel"]) as HIABeepTonesLevelAdjustmentBase).ReCalculateFirmware();
                    // The special-feature indicator uses its own Enabled and Level adjustment
                    // pair. The plain member calls after as mean both must exist with the
                    // beep-tone base types.
                    if (!oldSuppressState)
                        ((ai.IndicatorMgr.Indicators[IndicatorID.SpecialFeature]) as IndicatorBase).CalculateAvailableStateAndEnabledPosition(((ai.FittingMDA) as IFittingMdaV1).PediatricGroup);
                }

                //Store off the threshold adjustments
                if (ai.IndicatorMgr.Indicators.ContainsKey(IndicatorID.NoiseControlIndicatorTone))
                {
                    ((ai.Adjustments["NoiseControlBeepToneEnabled"]) as HIABeepTonesEnabledAdjustmentBase).RefreshFirmwareParameterBasedOnVCIndex();
                    ((ai.Adjustments["NoiseControlBeepToneLevel"]) as HIABeepTonesLevelAdjustmentBase).ReCalculateFirmware();
                    // The noise-control indicator tone is refreshed the same way, gated by the
                    // entry-time suppression flag.
                    if (!oldSuppressState)
                        ((ai.IndicatorMgr.Indicators[IndicatorID.NoiseControlIndicatorTone]) as IndicatorBase).CalculateAvailableStateAndEnabledPosition(((ai.FittingMDA) as IFittingMdaV1).PediatricGroup);
                }

                // Store off phone thresholds
                if (ai.IndicatorMgr.Indicators.ContainsKey(IndicatorID.PhoneIndicatorTone))
                {
                    ((ai.Adjustments["PhoneAlertIndicatorToneEnabled"]) as HIABeepTonesEnabledAdjustmentBase).RefreshFirmwareParameterBasedOnVCIndex();
                    ((ai.Adjustments["PhoneAlertIndicatorToneLevel"]) as HIABeepTonesLevelAdjustmentBase).ReCalculateFirmware();
                    // The phone alert indicator's adjustments use a different naming pattern,
                    // IndicatorTone rather than BeepTone, so the keys must match exactly as
                    // written.
                    if (!oldSuppressState)
                        ((ai.IndicatorMgr.Indicators[IndicatorID.PhoneIndicatorTone]) as IndicatorBase).CalculateAvailableStateAndEnabledPosition(((ai.FittingMDA) as IFittingMdaV1).PediatricGroup);
                }

                //Store off the threshold adjustments
                if (ai.IndicatorMgr.Indicators.ContainsKey(IndicatorID.GenericFail))
                {
                    ((ai.Adjustments["GenericFailBeepToneEnabled"]) as HIABeepTonesEnabledAdjustmentBase).RefreshFirmwareParameterBasedOnVCIndex();
                    ((ai.Adjustments["GenericFailBeepToneLevel"]) as HIABeepTonesLevelAdjustmentBase).ReCalculateFirmware();
                    // The generic failure indicator is the last one handled by this pattern.
                    // Speech-level handling for the cue indicators then runs after it.
                    if (!oldSuppressState)
                        ((ai.IndicatorMgr.Indicators[IndicatorID.GenericFail]) as IndicatorBase).CalculateAvailableStateAndEnabledPosition(((ai.FittingMDA) as IFittingMdaV1).PediatricGroup);
                }

                // Speech Cues and SpecialFeatureTone indicator pulsetypes should be dependent on SpeechCueSpeechLevel adjustment
                SetCueIndicatorSpeechLevel(ai);
            }
        }

        /// <summary>
        /// Refreshes the VC control, decrease, increase, intermediate, max and min indicators.
        /// setEnabledPosition is passed through to each indicator's recalculation.
        /// skipRelatedIndicators set to true stops the follow-up balance refresh. The balance
        /// routine passes true when it calls back here, which prevents endless mutual calls.
        /// </summary>
        public static void CalculateAvailableStateAndEnabledPositionForVolumeIndicators(IAudiologyInstrument ai, bool setEnabledPosition = true, bool skipRelatedIndicators = false)
        {
            //Check if programming supports adding new Indicators tone
            if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.Indicators) ||
                ai.Definition.SupportsAudiologyFeature(AudiologyFeature.LifeChartPediatricIndicators))
            {
                // If ai is not an HIAInstrument, hiaInstrument is null and the whole body is
                // skipped unless the CROS branch below replaces it.
                HIAInstrument hiaInstrument = ai as HIAInstrument;
                // The suppression flag always comes from ai, even when the other side's instrument
                // is the one being updated.
                bool oldSuppressState = ai.IndicatorMgr.SuppressIndicatorChanges;

                //Handle cros device
                bool isCrosDevice = false;
                // A CROS/BiCROS receiver does not carry these indicators itself, so the work is
                // redirected to the instrument on the other side.
                if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.CrosBiCrosFittingEnabled)
                    && ai.CrosBiCrosDeviceType == CrosBiCrosDeviceType.Receiver)
                {
                    // The result is null when there is no other side or it is not an
                    // HIAInstrument. The null check below then skips all work.
                    hiaInstrument = ai.GetOtherSideInstrument() as HIAInstrument;
                    isCrosDevice = true;
                }
                if (hiaInstrument is not null)
                {
                    // Notifications from the other side are muted for the duration of the updates.
                    // The matching End call sits at the bottom of this block, and it runs only
                    // when no call in between throws.
                    if (isCrosDevice) hiaInstrument.BeginSuppressionOfPositionChangedNotificationsForChangesFromOtherSide();

                    // This runs on ai itself, not on hiaInstrument, and before any thresholds are
                    // refreshed. The plain cast requires ai to be an HIAInstrument.
                    SetDigitalVC2GToneIndex((HIAInstrument)ai);

                    //Store off VC thresholds
                    if (hiaInstrument.IndicatorMgr.Indicators.ContainsKey(IndicatorID.VCControlTones))
                    {
                        ((hiaInstrument.Adjustments["VolumeControlBeepTonesEnabled"]) as HIABeepTonesEnabledAdjustmentBase).RefreshFirmwareParameterBasedOnVCIndex();
                        ((hiaInstrument.Adjustments["VolumeControlBeepTonesLevel"]) as HIABeepTonesLevelAdjustmentBase).ReCalculateFirmware();
                        // Uses the MDA of hiaInstrument, so on a CROS receiver the pediatric group
                        // comes from the other side. The balance routine instead uses ai's MDA.
                        if (!oldSuppressState)
                            ((hiaInstrument.IndicatorMgr.Indicators[IndicatorID.VCControlTones]) as IndicatorBase).CalculateAvailableStateAndEnabledPosition(setEnabledPosition, (hiaInstrument.FittingMDA as IFittingMdaV1).PediatricGroup);
                    }

                    //Store off VCDecrease thresholds
                    if (hiaInstrument.IndicatorMgr.Indicators.ContainsKey(IndicatorID.VCDecrease))
                    {
                        ((hiaInstrument.Adjustments["VCDecreaseBeepTonesEnabled"]) as HIABeepTonesEnabledAdjustmentBase).RefreshFirmwareParameterBasedOnVCIndex();
                        ((hiaInstrument.Adjustments["VCDecreaseBeepTonesLevel"]) as HIABeepTonesLevelAdjustmentBase).ReCalculateFirmware();
                        ((hiaInstrument.Adjustments["VCDecreaseBeepTonesFrequency"]) as HIABeepTonesFrequencyAdjustmentBase)?.RefreshFirmwareParameterBasedOnVCIndex();
                        // The frequency adjustment is optional and is skipped via ?. when it is
                        // absent or of another type. The Enabled and Level adjustments have no
                        // such guard.
                        if (!oldSuppressState)
                            ((hiaInstrument.IndicatorMgr.Indicators[IndicatorID.VCDecrease]) as IndicatorBase).CalculateAvailableStateAndEnabledPosition(setEnabledPosition, (hiaInstrument.FittingMDA as IFittingMdaV1).PediatricGroup);
                    }

                    //Store off VCIncrease thresholds
                    if (hiaInstrument.IndicatorMgr.Indicators.ContainsKey(IndicatorID.VCIncrease))
                    {
                        ((hiaInstrument.Adjustments["VCIncreaseBeepTonesEnabled"]) as HIABeepTonesEnabledAdjustmentBase).RefreshFirmwareParameterBasedOnVCIndex();
                        ((hiaInstrument.Adjustments["VCIncreaseBeepTonesLevel"]) as HIABeepTonesLevelAdjustmentBase).ReCalculateFirmware();
                        ((hiaInstrument.Adjustments["VCIncreaseBeepTonesFrequency"]) as HIABeepTonesFrequencyAdjustmentBase)?.RefreshFirmwareParameterBasedOnVCIndex();
                        // The VCIncrease block mirrors VCDecrease, including the optional
                        // frequency adjustment.
                        if (!oldSuppressState)
                            ((hiaInstrument.IndicatorMgr.Indicators[IndicatorID.VCIncrease]) as IndicatorBase).CalculateAvailableStateAndEnabledPosition(setEnabledPosition, (hiaInstrument.FittingMDA as IFittingMdaV1).PediatricGroup);
                    }

                    //Store off VCIntermediate thresholds
                    if (hiaInstrument.IndicatorMgr.Indicators.ContainsKey(IndicatorID.VCIntermediate))
                    {
                        ((hiaInstrument.Adjustments["VCIntermediateBeepTonesEnabled"]) as HIABeepTonesEnabledAdjustmentBase).RefreshFirmwareParameterBasedOnVCIndex();
                        ((hiaInstrument.Adjustments["VCIntermediateBeepTonesLevel"]) as HIABeepTonesLevelAdjustmentBase).ReCalculateFirmware();
                        // VCIntermediate has no frequency adjustment, only Enabled and Level.
                        if (!oldSuppressState)
                            ((hiaInstrument.IndicatorMgr.Indicators[IndicatorID.VCIntermediate]) as IndicatorBase).CalculateAvailableStateAndEnabledPosition(setEnabledPosition, (hiaInstrument.FittingMDA as IFittingMdaV1).PediatricGroup);
                    }

                    //Store off VCMax thresholds
                    if (hiaInstrument.IndicatorMgr.Indicators.ContainsKey(IndicatorID.VCMax))
                    {
                        ((hiaInstrument.Adjustments["VCMaxBeepTonesEnabled"]) as HIABeepTonesEnabledAdjustmentBase).RefreshFirmwareParameterBasedOnVCIndex();
                        ((hiaInstrument.Adjustments["VCMaxBeepTonesLevel"]) as HIABeepTonesLevelAdjustmentBase).ReCalculateFirmware();
                        // The VCMax and VCMin blocks below follow the same order as
                        // VCIntermediate.
                        if (!oldSuppressState)
                            ((hiaInstrument.IndicatorMgr.Indicators[IndicatorID.VCMax]) as IndicatorBase).CalculateAvailableStateAndEnabledPosition(setEnabledPosition, (hiaInstrument.FittingMDA as IFittingMdaV1).PediatricGroup);
                    }

                    //Store off the VCMin thresholds
                    if (hiaInstrument.IndicatorMgr.Indicators.ContainsKey(IndicatorID.VCMin))
                    {
                        ((hiaInstrument.Adjustments["VCMinBeepTonesEnabled"]) as HIABeepTonesEnabledAdjustmentBase).RefreshFirmwareParameterBasedOnVCIndex();
                        ((hiaInstrument.Adjustments["VCMinBeepTonesLevel"]) as HIABeepTonesLevelAdjustmentBase).ReCalculateFirmware();
                        // Gated by the entry-time suppression flag like the other blocks.
                        if (!oldSuppressState)
                            ((hiaInstrument.IndicatorMgr.Indicators[IndicatorID.VCMin]) as IndicatorBase).CalculateAvailableStateAndEnabledPosition(setEnabledPosition, (hiaInstrument.FittingMDA as IFittingMdaV1).PediatricGroup);
                    }

                    // Now update Balance adjustments
                    if (!hiaInstrument.Has(AudiologyFeature.BalanceToneIndicatorsEnabled)
                        && !skipRelatedIndicators)
                    {
                        // Passes skipRelatedIndicators as true so the balance routine does not
                        // call back into this method.
                        CalculateAvailableStateAndEnabledPositionForBalanceIndicators(hiaInstrument, true, true);
                    }

                    // Ends the notification suppression only when it was started for the CROS
                    // redirect.
                    if (isCrosDevice)
                    {
                        hiaInstrument.EndSuppressionOfPositionChangedNotificationsForChangesFromOtherSide();
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors the volume routine for the balance home, step, max and min indicators. It also
        /// has the same CROS redirect and the same mutual-call guard through skipRelatedIndicators.
        /// </summary>
        public static void CalculateAvailableStateAndEnabledPositionForBalanceIndicators(IAudiologyInstrument ai, bool setEnabledPosition = true, bool skipRelatedIndicators = false)
        {
            //Check if programming supports adding new Indicators tone
            if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.Indicators) ||
                ai.Definition.SupportsAudiologyFeature(AudiologyFeature.LifeChartPediatricIndicators))
            {
                HIAInstrument hiaInstrument = ai as HIAInstrument;
                // The snapshot is taken from ai, so a suppressed receiver also suppresses
                // recalculation on the other side.
                bool oldSuppressState = ai.IndicatorMgr.SuppressIndicatorChanges;

                //Handle cros device
                bool isCrosDevice = false;
                // Same redirect rule as the volume routine: a receiver hands the work to the other
                // side's HIAInstrument.
                if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.CrosBiCrosFittingEnabled)
                    && ai.CrosBiCrosDeviceType == CrosBiCrosDeviceType.Receiver)
                {
                    hiaInstrument = ai.GetOtherSideInstrument() as HIAInstrument;
                    isCrosDevice = true;
                }
                if (hiaInstrument is not null)
                {
                    // Bracketed by the End call further down, which only runs when isCrosDevice is
                    // set.
                    if (isCrosDevice) hiaInstrument.BeginSuppressionOfPositionChangedNotificationsForChangesFromOtherSide();

                    //Store off the balance thresholds
                    // Update Balance Indicators which use the same threshold as home tone
                    if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.CrosBiCrosFittingEnabled))
                    {
                        // The balance indicators are refreshed only when ai's definition supports
                        // CROS/BiCROS fitting. Otherwise only the related volume refresh below can
                        // run.
                        if (hiaInstrument.IndicatorMgr.Indicators.ContainsKey(IndicatorID.BalanceHome))
                        {
                            ((hiaInstrument.Adjustments["BalanceHomeIndicatorTonesEnabled"]) as HIABeepTonesEnabledAdjustmentBase).RefreshFirmwareParameterBasedOnVCIndex();
                            ((hiaInstrument.Adjustments["BalanceHomeIndicatorTonesLevel"]) as HIABeepTonesLevelAdjustmentBase).ReCalculateFirmware();
                            // Uses ai's MDA for the pediatric group, so on a receiver it is the
                            // receiver's group that is applied to the other side's indicators.
                            if (!oldSuppressState)
                                ((hiaInstrument.IndicatorMgr.Indicators[IndicatorID.BalanceHome]) as IndicatorBase).CalculateAvailableStateAndEnabledPosition(setEnabledPosition, (ai.FittingMDA as IFittingMdaV1).PediatricGroup);
                        }

                        //Store off the balance thresholds
                        if (hiaInstrument.IndicatorMgr.Indicators.ContainsKey(IndicatorID.BalanceStep))
                        {
                            ((hiaInstrument.Adjustments["BalanceStepIndicatorTonesEnabled"]) as HIABeepTonesEnabledAdjustmentBase).RefreshFirmwareParameterBasedOnVCIndex();
                            ((hiaInstrument.Adjustments["BalanceStepIndicatorTonesLevel"]) as HIABeepTonesLevelAdjustmentBase).ReCalculateFirmware();
                            // The step indicator has its own Enabled and Level adjustment pair.
                            if (!oldSuppressState)
                                ((hiaInstrument.IndicatorMgr.Indicators[IndicatorID.BalanceStep]) as IndicatorBase).CalculateAvailableStateAndEnabledPosition(setEnabledPosition, (ai.FittingMDA as IFittingMdaV1).PediatricGroup);
                        }

                        if (hiaInstrument.IndicatorMgr.Indicators.ContainsKey(IndicatorID.BalanceMax))
                        {
                            ((hiaInstrument.Adjustments["BalanceMaxIndicatorTonesEnabled"]) as HIABeepTonesEnabledAdjustmentBase).RefreshFirmwareParameterBasedOnVCIndex();
                            ((hiaInstrument.Adjustments["BalanceMaxIndicatorTonesLevel"]) as HIABeepTonesLevelAdjustmentBase).ReCalculateFirmware();
                            // The max and min blocks repeat the same three-step order.
                            if (!oldSuppressState)
                                ((hiaInstrument.IndicatorMgr.Indicators[IndicatorID.BalanceMax]) as IndicatorBase).CalculateAvailableStateAndEnabledPosition(setEnabledPosition, (ai.FittingMDA as IFittingMdaV1).PediatricGroup);
                        }

                        if (hiaInstrument.IndicatorMgr.Indicators.ContainsKey(IndicatorID.BalanceMin))
                        {
                            ((hiaInstrument.Adjustments["BalanceMinIndicatorTonesEnabled"]) as HIABeepTonesEnabledAdjustmentBase).RefreshFirmwareParameterBasedOnVCIndex();
                            ((hiaInstrument.Adjustments["BalanceMinIndicatorTonesLevel"]) as HIABeepTonesLevelAdjustmentBase).ReCalculateFirmware();
                            // Skipped while suppression was on at entry, but the firmware refresh
                            // above still runs.
                            if (!oldSuppressState)
                                ((hiaInstrument.IndicatorMgr.Indicators[IndicatorID.BalanceMin]) as IndicatorBase).CalculateAvailableStateAndEnabledPosition(setEnabledPosition, (ai.FittingMDA as IFittingMdaV1).PediatricGroup);
                        }
                    }

                    // Now update VC adjustments
                    if (!hiaInstrument.Has(AudiologyFeature.BalanceToneIndicatorsEnabled)
                        && !skipRelatedIndicators)
                    {
                        // Passes true for skipRelatedIndicators so the volume routine does not
                        // call back here.
                        CalculateAvailableStateAndEnabledPositionForVolumeIndicators(hiaInstrument, true, true);
                    }

                    // Restores position-changed notifications on the other side.
                    if (isCrosDevice)
                    {
                        hiaInstrument.EndSuppressionOfPositionChangedNotificationsForChangesFromOtherSide();
                    }
                }
            }
        }

        /// <summary>
        /// Refreshes Memory Change indicator
        /// </summary>
        /// <param name="ai"></param>
        /// <param name="setEnabledPosition"></param>
        public static void CalculateAvailableStateAndEnabledPositionForMemoryChangeIndicators(IAudiologyInstrument ai,
                                                            bool setEnabledPosition = true)
        {
            // Without braces, the inner if is the only body of this feature check. The
            // ImpendingChanges block below runs whether or not this check passes.
            if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.Indicators) ||
                ai.Definition.SupportsAudiologyFeature(AudiologyFeature.LifeChartPediatricIndicators))
                if (ai.IndicatorMgr.Indicators.ContainsKey(IndicatorID.MemChange)
                    && !ai.IndicatorMgr.SuppressIndicatorChanges)
                {
                    ((ai.IndicatorMgr.Indicators[IndicatorID.MemChange]) as IndicatorBase)
                                .CalculateAvailableStateAndEnabledPosition(setEnabledPosition,
                                                (ai.FittingMDA as IFittingMdaV1).PediatricGroup);
                }
            // This check is independent of the general indicator features. It recalculates every
            // registered indicator whose ID IsMemoryIndicator reports true, unless suppression is
            // on.
            if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.IndicatorForImpendingChangesToASCs)
                && !ai.IndicatorMgr.SuppressIndicatorChanges)
            {
                // The filter is evaluated lazily while iterating, so the recalculation runs once
                // for each matching entry.
                foreach (KeyValuePair<IndicatorID, IIndicator> item in ai.IndicatorMgr.Indicators.Where(i => i.Key.IsMemoryIndicator()))
                {
                    ((item.Value as IndicatorBase)).CalculateAvailableStateAndEnabledPosition(setEnabledPosition,
                                         (ai.FittingMDA as IFittingMdaV1).PediatricGroup);
                }
            }
        }

        /// <summary>
        /// Refreshes PowerOff indicator
        /// </summary>
        /// <param name="ai"></param>
        /// <param name="setEnabledPosition"></param>
        public static void CalculateAvailableStateAndEnabledPositionForPowerOffIndicators(IAudiologyInstrument ai, bool setEnabledPosition = true)
        {
            // Not called from CalculateAvailableStateAndEnabledPositionForIndicators. The indexer
            // is used without ContainsKey, and ?. only covers a value that is not an
            // IndicatorBase.
            if (ai.Has(AudiologyFeature.PowerOffIndicatorEnabled) && !ai.IndicatorMgr.SuppressIndicatorChanges)
            {
                (ai.IndicatorMgr.Indicators[IndicatorID.PowerOff] as IndicatorBase)?.CalculateAvailableStateAndEnabledPosition(setEnabledPosition,
                                     (ai.FittingMDA as IFittingMdaV1).PediatricGroup);
            }
        }

        #endregion
    }
}
