/*
 * Computes digital volume-control gear limits and beep-tone firmware parameters for an
 * HIAInstrument from its volume-control adjustments. SetDigitalVCRangeFromPosition turns a pending
 * position change on one of several VC-related adjustments into a taper position for the top of
 * the range. It derives upper and lower gear positions around that top, writes them to SLN memory
 * and, when a DTMF VC exists, marks which DTMF taper steps stay enabled.
 * TatraSyncVCBeepToneAdjustments copies the beep-tone enable position into the DTMF enable
 * parameters. Each tone-index method has a short form that reads the current position of the
 * relevant VC adjustment, wraps it in event args whose three values all equal that position, and
 * forwards to the overload that does the work.
 */
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using System;
using System.Linq;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using ParamIdentifierAcoustic = Zenrovio.Hia.Engineering.Instrument.ParamIdentifierAcoustic;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    /// <summary>
    /// Adjustment functions shared by by multi-adjustment types
    /// </summary>
    public partial class CommonAdjustmentFunctions
    {
        /// <summary>
        /// Set the range of the digital volume control based on the length of the adjustment and a new position
        /// </summary>
        /// <param name="hia"></param>
        /// <param name="adj"></param>
        /// <param name="e"></param>
        public static void SetDigitalVCRangeFromPosition(HIAInstrument hia, HIAAdjustmentBase adj, AdjustmentPositionChangeAttemptedEventArgs e)
        {

            // Grabbing each individual volume control adjustment taper shapes
            HIADigitalVolumeControlAdjustment vcAdjustment = hia.Adjustments["DigitalVolumeControl"] as HIADigitalVolumeControlAdjustment;
            // Each lookup uses as, so an adjustment that is absent or of another type leaves its
            // variable null, which the branches below use to pick defaults or skip work.
            HIAPhysicalVolumeControlAdjustment physicalVCAdjustment = hia.Adjustments["PhysicalVolumeControl"] as HIAPhysicalVolumeControlAdjustment;
            HIADTMFVolumeControlAdjustment dtmfVCAdjustment = hia.Adjustments["DTMFVolumeControl"] as HIADTMFVolumeControlAdjustment;
            HIACapSwitchVolumeControlAdjustment capVCAdjustment = hia.Adjustments["CapSwitchVolumeControl"] as HIACapSwitchVolumeControlAdjustment;
            HIADigitalVCRange digitalVCRangeAdjustment = hia.Adjustments["DigitalVCRange"] as HIADigitalVCRange;
            HIAVolumeControlAttenuationLimitAdjustment vcAttenuationAdjustment = hia.Adjustments["VolumeControlAttenuationLimit"] as HIAVolumeControlAttenuationLimitAdjustment;

            // Starts from the class-level firmware taper and is replaced with the digital taper
            // whenever any digital-style VC is present or supported, so every later position/value
            // conversion in this method uses one taper.
            Zenrovio.Hia.Audiology.Instrument.Taper firmwareVolControlTaper = firmwareVolumeControlTaper;

            // True only when the fitting MDA implements IFittingMdaV2 and reports that it behaves
            // like a digital rotary VC; the same test guards the cap switch tone methods.
            bool isDigitalRotaryVC = hia.FittingMDA is IFittingMdaV2 && ((IFittingMdaV2)hia.FittingMDA).FunctionsLikeDigitalRotaryVC;
            // With the joystick rate control circuit feature, the attenuation-limit adjustment
            // alone no longer selects the digital taper, but any of the other listed conditions
            // still does.
            if (vcAdjustment != null || capVCAdjustment != null || (vcAttenuationAdjustment != null && !hia.Definition.SupportsCircuitFeature(CircuitFeatures.JoystickRateControl))
                || hia.Definition.SupportsAudiologyFeature(AudiologyFeature.DigitalVC2GearShift)
                || isDigitalRotaryVC
                || hia.Definition.SupportsAudiologyFeature(AudiologyFeature.DigitalRotaryVC))
            {
                firmwareVolControlTaper = GetDigitalVolumeControlTaper(hia);
            }
            // newMaxPosition is an index into the DigitalVCRange taper, while newMaxValue holds a
            // position on firmwareVolControlTaper rather than a dB value; each branch below sets
            // both.
            int newMaxPosition = 0;
            double newMaxValue = 0;

            // Get the new maximum position and the new max value based on their respective adjustment types
            if (adj is HIACapSwitchVolumeControlAdjustment)
            {
                // For a VC adjustment, the pending position is looked up on that adjustment's own
                // taper and mapped to the nearest position on the firmware taper. The range index
                // comes from the current DigitalVCRange position, or 0 when that adjustment is
                // absent.
                newMaxPosition = digitalVCRangeAdjustment != null ? digitalVCRangeAdjustment.Position : 0;
                newMaxValue = firmwareVolControlTaper.FindNearestPositionForValue(capVCAdjustment.Taper[e.NewPosition]);
            }
            else if (adj is HIADigitalVCRange)
            {
                // When the range itself is moving, the pending position picks the range and the
                // top stays at the stored initial digital VC position read from Active memory.
                newMaxPosition = e.NewPosition;
                newMaxValue = hia.GetParamValue(MemoryTypeID.Active, ParamIdentifier.P_USER_DIGITAL_VOLUME_CONTROL_INITIAL_POSITION, 0);
            }
            else if (adj is HIADigitalVolumeControlAdjustment)
            {
                newMaxPosition = digitalVCRangeAdjustment != null ? digitalVCRangeAdjustment.Position : 0;
                newMaxValue = firmwareVolControlTaper.FindNearestPositionForValue(vcAdjustment.Taper[e.NewPosition]);
            }
            else if (adj is HIADTMFVolumeControlAdjustment)
            {
                newMaxPosition = digitalVCRangeAdjustment != null ? digitalVCRangeAdjustment.Position : 0;
                newMaxValue = firmwareVolControlTaper.FindNearestPositionForValue(dtmfVCAdjustment.Taper[e.NewPosition]);
            }
            else if (adj is HIADTMFVolumeControlEnabledAdjustment)
            {
                newMaxPosition = digitalVCRangeAdjustment != null ? digitalVCRangeAdjustment.Position : 0;
                // An enable toggle does not move the volume, so the top of the range comes from
                // the stored initial position rather than from a taper lookup.
                newMaxValue = hia.GetParamValue(MemoryTypeID.Active, ParamIdentifier.P_USER_DIGITAL_VOLUME_CONTROL_INITIAL_POSITION, 0);
            }
            else if (adj is HIAPhysicalVolumeControlAdjustment)
            {
                // Physical VC cases use the last index of the DigitalVCRange taper instead of that
                // adjustment's current position.
                newMaxPosition = digitalVCRangeAdjustment != null ? digitalVCRangeAdjustment.Taper.Count - 1 : 0;
                newMaxValue = firmwareVolControlTaper.FindNearestPositionForValue(physicalVCAdjustment.Taper[e.NewPosition]);
            }
            else if (adj is HIAPhysicalVolumeControlEnabledAdjustment)
            {
                newMaxPosition = digitalVCRangeAdjustment != null ? digitalVCRangeAdjustment.Taper.Count - 1 : 0;
                newMaxValue = hia.GetParamValue(MemoryTypeID.Active, ParamIdentifier.P_USER_DIGITAL_VOLUME_CONTROL_INITIAL_POSITION, 0);
            }
            else
            {
                // Any other adjustment type keeps the current range index and the stored initial
                // position.
                newMaxPosition = digitalVCRangeAdjustment != null ? digitalVCRangeAdjustment.Position : 0;
                newMaxValue = hia.GetParamValue(MemoryTypeID.Active, ParamIdentifier.P_USER_DIGITAL_VOLUME_CONTROL_INITIAL_POSITION, 0);
            }

            //Get the actual max value (in dB) from the position from the appropriate taper
            double maxVal = firmwareVolControlTaper[(int)newMaxValue]; 

            //Get the digital range, 32 by default, otherwise from the DigitalVCRange adjustment Taper, as it holds parameter values only
            double digitalRange = digitalVCRangeAdjustment != null ? digitalVCRangeAdjustment.Taper[newMaxPosition] : 32;

            // Without a DigitalVCRange adjustment the range defaults to 32, and an enabled
            // physical VC raises that default to 40, giving a half-range of 20 below.
            if (digitalVCRangeAdjustment == null && physicalVCAdjustment != null && physicalVCAdjustment.Enabled)
            {
                digitalRange = 40;
            }

            // Get the max and min values in dB from the gear length adjustment
            double maxGearLength = digitalRange / 2;
            // The upper gear sits half the range above maxVal, snapped to the nearest taper
            // position, and maxGearValue is the value actually stored at that position. Example:
            // range 32 and maxVal 10 target 26, so maxGearPosition is the position holding the
            // value closest to 26.
            double maxGearPosition = firmwareVolControlTaper.FindNearestPositionForValue(maxVal + maxGearLength);
            double maxGearValue = firmwareVolControlTaper[(int)maxGearPosition];

            // Both start at 0 and are then set by exactly one of the two branches below.
            double minGearPosition = 0;
            double minGearValue = 0;

            // Derive the lower limit from the digital range, otherwise from the attenuation limit
            if (capVCAdjustment == null && !hia.Definition.SupportsAudiologyFeature(AudiologyFeature.DigitalVC2GearShift)
                && !hia.Definition.SupportsAudiologyFeature(AudiologyFeature.DTMFVC2GearShift)
                && (hia.UserControlManager.IsAnalogRotaryVolumeControlEnabled ||
                    !hia.Definition.AudiologyInstrumentConfig.Firmware.IsGreaterThanOrEqualTo(Definition.Firmware.FW12)))
            {
                // This branch applies without a cap switch VC and without either 2-gear-shift
                // feature, and only when an analog rotary VC is enabled or the firmware is older
                // than FW12. The lower gear lies a full range below the snapped upper value.
                minGearPosition = firmwareVolControlTaper.FindNearestPositionForValue(maxGearValue - digitalRange);
                minGearValue = firmwareVolControlTaper[(int)minGearPosition];

                // If the taper has no entry exactly one range below, the lower gear is pinned to
                // position 1 and the upper gear is recomputed as the position nearest taper[1]
                // plus the range. Example: range 32 with taper[1] at -40 moves the upper gear to
                // the position nearest -8.
                if (minGearValue != maxGearValue - digitalRange)
                {
                    minGearPosition = 1;
                    maxGearPosition = firmwareVolControlTaper.FindNearestPositionForValue(firmwareVolControlTaper[(int)minGearPosition] + digitalRange);
                }
            }
            else
            {
                // Here the lower gear is maxVal plus the attenuation limit value when that
                // adjustment exists, otherwise half the range below maxVal. Either way it is
                // clamped to at least position 1, so position 0 is never written as the lower
                // limit.
                minGearPosition = vcAttenuationAdjustment != null ? firmwareVolControlTaper.FindNearestPositionForValue(maxVal + vcAttenuationAdjustment.Value) : firmwareVolControlTaper.FindNearestPositionForValue(maxVal - maxGearLength);
                minGearPosition = Math.Max(1, minGearPosition);
            }

            // Set these new min and max values for the max position of the volume control
            if (hia.Definition.SupportsAudiologyFeature(AudiologyFeature.AnalogRotaryVC))
            {
                // With an analog rotary VC only the lower-limit counter is written, and the
                // initialization position is left unchanged.
                hia.SetParamValue(MemoryTypeID.SLN, ParamIdentifier.P_DIGITAL_VOLUME_CONTROL_OUTPUT_LEVEL_LIMIT_COUNTER, minGearPosition);
            }
            else
            {
                // Otherwise the upper gear becomes the initialization position and the lower gear
                // becomes the output level limit counter, both in SLN memory.
                hia.SetParamValue(MemoryTypeID.SLN, ParamIdentifier.P_DIGITAL_VOLUME_CONTROL_INITIALIZATION_POSITION, maxGearPosition);
                hia.SetParamValue(MemoryTypeID.SLN, ParamIdentifier.P_DIGITAL_VOLUME_CONTROL_OUTPUT_LEVEL_LIMIT_COUNTER, minGearPosition);
            }


            // Everything after this point sets taper enabled states from the DTMF taper, so it is
            // skipped when there is no DTMF VC adjustment.
            if (dtmfVCAdjustment == null)
            {
                return;
            }

            //Enable DTMF beep tones as needed based on volume control limit settings
            int maxAllowedGearIndex = dtmfVCAdjustment.Taper.FindNearestPositionForValue(firmwareVolControlTaper[(int)maxGearPosition]);
            // Both gear positions are turned back into firmware taper values and then into the
            // nearest DTMF taper indices, so the enabled window follows the same limits measured
            // in DTMF steps.
            int minAllowedGearIndex = dtmfVCAdjustment.Taper.FindNearestPositionForValue(firmwareVolControlTaper[(int)minGearPosition]);

            // An index is enabled only when it lies between maxAllowedGearIndex and
            // minAllowedGearIndex inclusive, so the window is non-empty only when the max index is
            // not above the min index. Example: max index 3 and min index 10 enable indices 3
            // through 10 and disable the rest.
            bool[] enabledArray = new bool[dtmfVCAdjustment.Taper.Count];
            for (int i = 0; i < dtmfVCAdjustment.Taper.Count; i++)
            {
                if (i > minAllowedGearIndex || i < maxAllowedGearIndex)
                {
                    enabledArray[i] = false;
                }
                else
                {
                    enabledArray[i] = true;
                }
            }

            // The same enabled array is assigned to the DTMF taper and, when present, to the
            // digital and cap switch tapers, so their enabled states follow the DTMF window.
            dtmfVCAdjustment.Taper.EnabledStates = enabledArray;

            if (vcAdjustment != null)
            {
                vcAdjustment.Taper.EnabledStates = enabledArray;
            }
            if (capVCAdjustment != null)
            {
                capVCAdjustment.Taper.EnabledStates = enabledArray;
            }
            if ((dtmfVCAdjustment != null) && isDigitalRotaryVC)
            {
                dtmfVCAdjustment.Taper.EnabledStates = enabledArray;
            }
        }

        /// <summary>
        /// Synchronizes the DTMF enable parameters with the VC beep-tone setting, and returns at
        /// once for instruments that support either gear-shift beep-tone feature.
        /// </summary>
        public static void TatraSyncVCBeepToneAdjustments(HIAInstrument hi)
        {
            if (hi.Definition.SupportsAudiologyFeature(AudiologyFeature.VC2GearShiftBeepTones) ||
                hi.Definition.SupportsAudiologyFeature(AudiologyFeature.DTMFVC2GearShiftBeepTones))
            {
                return;
            }

            // The DTMF enables follow the beep-tone position when there is no physical VC, or when
            // a DTMFVolumeControlEnabled adjustment exists with value 1. In every other case both
            // enables are forced to 0.
            if ((hi.Adjustments["PhysicalVolumeControl"] == null) ||
                ((hi.Adjustments["DTMFVolumeControlEnabled"] != null) && (hi.Adjustments["DTMFVolumeControlEnabled"].Value == 1)))
            {
                // This branch reads VolumeControlBeepTonesEnabled through a direct cast and uses
                // its Position, so that adjustment must be present whenever the branch is taken.
                double position = ((IPositionAdjustment)hi.Adjustments["VolumeControlBeepTonesEnabled"]).Position;
                hi.SetParamValue(MemoryTypeID.SLN, ParamIdentifier.P_VC_DTMF_ENABLE, position);
                hi.SetParamValue(MemoryTypeID.SLN, ParamIdentifier.P_DTMF_FUNC_EN, position);

                // The user-level DTMF enable pair is written only when the circuit supports that
                // feature; otherwise only the two base enables are set.
                if (hi.Definition.SupportsCircuitFeature(CircuitFeatures.P_USER_DTMF_ENALBLE))
                {
                    hi.SetParamValue(MemoryTypeID.SLN, ParamIdentifier.P_USER_DTMF_ENALBLE, position);
                    hi.SetParamValue(MemoryTypeID.SLN, ParamIdentifier.P_DTMF_FUNC_USER_ENABLE, position);
                }
                
            }
            else
            {
                hi.SetParamValue(MemoryTypeID.SLN, ParamIdentifier.P_VC_DTMF_ENABLE, 0);
                hi.SetParamValue(MemoryTypeID.SLN, ParamIdentifier.P_DTMF_FUNC_EN, 0);
            }


        }

        

        /// <summary>
        /// Sets the capswitch VC tone indexes.  See the overload.
        /// </summary>
        /// <param name="hia"></param>
        public static void SetCapSwitchVCToneIndex(HIAInstrument hia)
        {

            // Because && binds tighter than ||, a digital-rotary-like MDA returns regardless of
            // the other terms. Otherwise the method returns when there is neither a cap switch VC
            // nor the DigitalVC2GearShift feature.
            bool isDigitalRotaryVC = hia.FittingMDA is IFittingMdaV2 && ((IFittingMdaV2)hia.FittingMDA).FunctionsLikeDigitalRotaryVC;
            if (hia.Adjustments["CapSwitchVolumeControl"] == null && !hia.Definition.SupportsAudiologyFeature(AudiologyFeature.DigitalVC2GearShift)
                || isDigitalRotaryVC)
            {
                return;
            }

            // With the gear-shift feature but no cap switch VC, a DTMF VC must still exist to
            // supply a position.
            if (hia.Adjustments["CapSwitchVolumeControl"] == null && hia.Adjustments["DTMFVolumeControl"] == null)
            {
                return;
            }

            int position;

            // The cap switch position takes precedence over the DTMF position when both
            // adjustments exist.
            if (hia.Adjustments["CapSwitchVolumeControl"] != null)
            {
                position = ((IPositionAdjustment)hia.Adjustments["CapSwitchVolumeControl"]).Position;
            }
            else
            {
                position = ((IPositionAdjustment)hia.Adjustments["DTMFVolumeControl"]).Position;
            }

            // All three event-arg values are the current position, so the overload recomputes the
            // tones for the present setting rather than for a change.
            AdjustmentPositionChangeAttemptedEventArgs eventArgs = new AdjustmentPositionChangeAttemptedEventArgs(position, position, position);
            SetCapSwitchVCToneIndex(hia, eventArgs);
        }

        /// <summary>
        /// Sets the VCBeepTonesIndex and VCBeepTonesLevel firmware parameters for cap-switch VC, for specific instrument types, based
        /// on the position of the volume control.
        /// </summary>
        /// <param name="hia"></param>
        /// <param name="e">Adjustment position change argument</param>
        public static void SetCapSwitchVCToneIndex(HIAInstrument hia, AdjustmentPositionChangeAttemptedEventArgs e)
        {
            bool isDigitalRotaryVC = hia.FittingMDA is IFittingMdaV2 && ((IFittingMdaV2)hia.FittingMDA).FunctionsLikeDigitalRotaryVC;
            // This is the same guard as in the short form, repeated because this public overload
            // can be called directly.
            if ((hia.Adjustments["CapSwitchVolumeControl"] == null && !hia.Definition.SupportsAudiologyFeature(AudiologyFeature.DigitalVC2GearShift))
                || isDigitalRotaryVC)
            {
                return;
            }

            // dynamicRange is how many positions from an end count as near that end in the tone
            // choices below. It drops to 1 only when the SLN measurement-point parameter is
            // defined and equals 2.
            int dynamicRange = 2;
            if (hia.GetParamDefinition(MemoryTypeID.SLN, ParamIdentifier.P_FW_NUM_MEAS_POINTS, 1) != null && hia.GetParamValue(MemoryTypeID.SLN, ParamIdentifier.P_FW_NUM_MEAS_POINTS, 1) == 2)
            {
                //Restrict dynamic range to +/- 1 when number of measurement points is 2
                dynamicRange = 1;
            }

            // The cap switch VC is preferred and the DTMF VC is the fallback; with neither, the
            // method returns before writing any tone index.
            IAdjustment vcAdjustment = hia.Adjustments["CapSwitchVolumeControl"];

            if (vcAdjustment == null)
            {
                vcAdjustment = hia.Adjustments["DTMFVolumeControl"];
            }

            if (vcAdjustment == null)
            {
                return;
            }

            // beepTonesEnable stays 1 and is written as the enable value for the joystick and
            // volume-control-mode pairs.
            double beepTonesEnable = 1;

            // sync is 1 only with VCBeepToneSync, and beepToneStyle is 1 only without
            // SwitchSymbolsChanged. These two values are written unchanged to each of the enable
            // and style pairs below.
            bool beepToneSync = hia.Definition.SupportsAudiologyFeature(AudiologyFeature.VCBeepToneSync);
            double sync;
            if (beepToneSync) sync = 1;
            else sync = 0;

            bool switchSymbolsChanged = hia.Definition.SupportsAudiologyFeature(AudiologyFeature.SwitchSymbolsChanged);
            double beepToneStyle;
            if (!switchSymbolsChanged) beepToneStyle = 1;
            else beepToneStyle = 0;


            // These six SLN parameters are written unconditionally, unlike the later pairs, which
            // are written only when their definitions exist.
            hia.SetParamValue(MemoryTypeID.SLN, ParamIdentifier.P_USER_USER_VC_BEEP_T_ENALBLE, sync);
            hia.SetParamValue(MemoryTypeID.SLN, ParamIdentifier.P_USER_USER_VC_BEEP_T_STYLE, beepToneStyle);
            hia.SetParamValue(MemoryTypeID.SLN, ParamIdentifier.P_USER_VC_BEEP_ENABLE, sync);
            hia.SetParamValue(MemoryTypeID.SLN, ParamIdentifier.P_VC_BEEP_SYNC, beepToneStyle);
            hia.SetParamValue(MemoryTypeID.SLN, ParamIdentifier.P_USER_VC_RATE_CTRL_ENABLE, sync);
            hia.SetParamValue(MemoryTypeID.SLN, ParamIdentifier.P_USER_VC_RATE_CTRL, beepToneStyle);

            // Each of the next three pairs is written only when both of its parameters are defined
            // in SLN memory. Sensitivity, mode and tone enable receive sync, the two enables
            // receive beepTonesEnable, and tone style receives beepToneStyle.
            if (hia.GetParamDefinition(MemoryTypeID.SLN, ParamIdentifier.P_USER_JOYSTICK_SENSITIVITY, 0) != null
                && hia.GetParamDefinition(MemoryTypeID.SLN, ParamIdentifier.P_USER_JOYSTICK_ENABLE, 0) != null)
            {

                hia.SetParamValue(MemoryTypeID.SLN, ParamIdentifier.P_USER_JOYSTICK_SENSITIVITY, sync);
                hia.SetParamValue(MemoryTypeID.SLN, ParamIdentifier.P_USER_JOYSTICK_ENABLE, beepTonesEnable);
            }

            if (hia.GetParamDefinition(MemoryTypeID.SLN, ParamIdentifier.P_USER_VOLUME_CONTROL_MODE, 0) != null
                && hia.GetParamDefinition(MemoryTypeID.SLN, ParamIdentifier.P_USER_VOLUME_CONTROL_ENABLE, 0) != null)
            {

                hia.SetParamValue(MemoryTypeID.SLN, ParamIdentifier.P_USER_VOLUME_CONTROL_MODE, sync);
                hia.SetParamValue(MemoryTypeID.SLN, ParamIdentifier.P_USER_VOLUME_CONTROL_ENABLE, beepTonesEnable);
            }

            if (hia.GetParamDefinition(MemoryTypeID.SLN, ParamIdentifier.P_USER_VC_TONE_ENABLE, 0) != null
                && hia.GetParamDefinition(MemoryTypeID.SLN, ParamIdentifier.P_USER_VC_TONE_STYLE, 0) != null)
            {

                hia.SetParamValue(MemoryTypeID.SLN, ParamIdentifier.P_USER_VC_TONE_ENABLE, sync);
                hia.SetParamValue(MemoryTypeID.SLN, ParamIdentifier.P_USER_VC_TONE_STYLE, beepToneStyle);
            }

            double newValue;

            // maximum UP tone goes here
            ParamIdentifier fwParam = GetFirmwareParameterBasedOnVCIndexAndAdj(hia, "VCMaxBeepTonesIndex");
            // Parameter IDs are resolved by name through GetFirmwareParameterBasedOnVCIndexAndAdj,
            // with -1 meaning not available, and the block is skipped unless both the index and
            // level IDs resolve.
            ParamIdentifierAcoustic fwParamLevel = (ParamIdentifierAcoustic)GetFirmwareParameterBasedOnVCIndexAndAdj(hia, "VCMaxBeepTonesLevel");
            if (fwParam != (ParamIdentifier)(-1) && fwParamLevel != (ParamIdentifierAcoustic)(-1))
            {
                // The max tone is keyed on distance from position 0: exactly 0, within
                // dynamicRange, or beyond it, and SwitchSymbolsChanged forces 19 in all three
                // cases. Example: with neither feature and dynamicRange 2, position 0 gives 8,
                // positions 1 and 2 give 2, and 3 upward give 7.
                if (e.NewPosition == 0)
                {
                    var param = switchSymbolsChanged ? 19 : (beepToneSync ? 14 : 8);
                    newValue = param;
                }
                else if (e.NewPosition <= dynamicRange)
                {
                    var param = switchSymbolsChanged ? 19 : (beepToneSync ? 15 : 2);
                    newValue = param;
                }
                else
                {
                    var param = switchSymbolsChanged ? 19 : (beepToneSync ? 16 : 7);
                    newValue = param;
                }

                // The index is written only when it differs from the stored value. The level is
                // read first and written back after the index, so it keeps its previous value
                // across the index write, and each tone block repeats this pattern.
                double currentValue = hia.GetParamValue(MemoryTypeID.SLN, fwParam);
                if (currentValue != newValue)
                {
                    double currentLevel = hia.GetParamValue(MemoryTypeID.SLN, fwParamLevel, 0);
                    hia.SetParamValue(MemoryTypeID.SLN, fwParam, newValue);
                    hia.SetParamValue(MemoryTypeID.SLN, fwParamLevel, 0, currentLevel);
                }
            }

            // increase tone goes here
            fwParam = GetFirmwareParameterBasedOnVCIndexAndAdj(hia, "VCIncreaseBeepTonesIndex");
            fwParamLevel = (ParamIdentifierAcoustic)GetFirmwareParameterBasedOnVCIndexAndAdj(hia, "VCIncreaseBeepTonesLevel");
            if (fwParam != (ParamIdentifier)(-1) && fwParamLevel != (ParamIdentifierAcoustic)(-1))
            {
                // The increase tone uses the same three zones as the max tone, but
                // SwitchSymbolsChanged does not override it. Example: with VCBeepToneSync,
                // position 0, positions up to dynamicRange, and positions beyond give 14, 15 and
                // 10.
                if (e.NewPosition == 0)
                {
                    var param = beepToneSync ? 14 : 8;
                    newValue = param;
                }
                else if (e.NewPosition <= dynamicRange)
                {
                    var param = beepToneSync ? 15 : 2;
                    newValue = param;
                }
                else
                {
                    var param = beepToneSync ? 10 : 6;
                    newValue = param;
                }

                double currentValue = hia.GetParamValue(MemoryTypeID.SLN, fwParam);
                if (currentValue != newValue)
                {
                    double currentLevel = hia.GetParamValue(MemoryTypeID.SLN, fwParamLevel, 0);
                    hia.SetParamValue(MemoryTypeID.SLN, fwParam, newValue);
                    hia.SetParamValue(MemoryTypeID.SLN, fwParamLevel, 0, currentLevel);
                }
            }

            // volume control tone goes here
            fwParam = GetFirmwareParameterBasedOnVCIndexAndAdj(hia, "VolumeControlBeepTonesIndex");
            fwParamLevel = (ParamIdentifierAcoustic)GetFirmwareParameterBasedOnVCIndexAndAdj(hia, "VolumeControlBeepTonesLevel");
            if (fwParam != (ParamIdentifier)(-1) && fwParamLevel != (ParamIdentifierAcoustic)(-1))
            {
                // The general VC tone has only two cases, either end of the adjustment (0 or
                // MaxPosition) versus anything between, and SwitchSymbolsChanged forces 18 in
                // both.
                if (e.NewPosition == 0 || e.NewPosition == ((IPositionAdjustment)vcAdjustment).MaxPosition)
                {
                    var param = switchSymbolsChanged ? 18 : (beepToneSync ? 14 : 8);
                    newValue = param;
                }
                else
                {
                    var param = switchSymbolsChanged ? 18 : (beepToneSync ? 9 : 5);
                    newValue = param;
                }

                double currentValue = hia.GetParamValue(MemoryTypeID.SLN, fwParam);
                if (currentValue != newValue)
                {
                    double currentLevel = hia.GetParamValue(MemoryTypeID.SLN, fwParamLevel, 0);
                    hia.SetParamValue(MemoryTypeID.SLN, fwParam, newValue);
                    hia.SetParamValue(MemoryTypeID.SLN, fwParamLevel, 0, currentLevel);
                }
            }

            // decrease tone goes here
            fwParam = GetFirmwareParameterBasedOnVCIndexAndAdj(hia, "VCDecreaseBeepTonesIndex");
            fwParamLevel = (ParamIdentifierAcoustic)GetFirmwareParameterBasedOnVCIndexAndAdj(hia, "VCDecreaseBeepTonesLevel");
            // The decrease and min tones also require both parameters to be defined in SLN memory
            // before anything is read or written.
            if (fwParam != (ParamIdentifier)(-1) && fwParamLevel != (ParamIdentifierAcoustic)(-1)
                && hia.GetParamDefinition(MemoryTypeID.SLN, fwParam, 0) != null
                && hia.GetParamDefinition(MemoryTypeID.SLN, fwParamLevel, 0) != null)
            {
                // Zones here are measured from MaxPosition instead of 0. Example: MaxPosition 15
                // and dynamicRange 2 put 15 in the first case, 13 and 14 in the second, and 0 to
                // 12 in the third, giving 8, 9 and 4 without VCBeepToneSync.
                if (e.NewPosition == ((IPositionAdjustment)vcAdjustment).MaxPosition)
                {
                    var param = beepToneSync ? 14 : 8;
                    newValue = param;
                }
                else if (e.NewPosition >= ((IPositionAdjustment)vcAdjustment).MaxPosition - dynamicRange)
                {
                    var param = beepToneSync ? 13 : 9;
                    newValue = param;
                }
                else
                {
                    var param = beepToneSync ? 8 : 4;
                    newValue = param;
                }

                double currentValue = hia.GetParamValue(MemoryTypeID.SLN, fwParam);
                if (currentValue != newValue)
                {
                    double currentLevel = hia.GetParamValue(MemoryTypeID.SLN, fwParamLevel, 0);
                    hia.SetParamValue(MemoryTypeID.SLN, fwParam, newValue);
                    hia.SetParamValue(MemoryTypeID.SLN, fwParamLevel, 0, currentLevel);
                }
            }

            // min tone goes here
            fwParam = GetFirmwareParameterBasedOnVCIndexAndAdj(hia, "VCMinBeepTonesIndex");
            fwParamLevel = (ParamIdentifierAcoustic)GetFirmwareParameterBasedOnVCIndexAndAdj(hia, "VCMinBeepTonesLevel");
            if (fwParam != (ParamIdentifier)(-1) && fwParamLevel != (ParamIdentifierAcoustic)(-1)
                && hia.GetParamDefinition(MemoryTypeID.SLN, fwParam, 0) != null
                && hia.GetParamDefinition(MemoryTypeID.SLN, fwParamLevel, 0) != null)
            {
                // The min tone uses the same MaxPosition-based zones as the decrease tone, with
                // SwitchSymbolsChanged forcing 17. Example: with VCBeepToneSync, MaxPosition 15
                // and dynamicRange 2, position 5 falls in the third zone and yields 12.
                if (e.NewPosition == ((IPositionAdjustment)vcAdjustment).MaxPosition)
                {
                    var param = switchSymbolsChanged ? 17 : (beepToneSync ? 14 : 8);
                    newValue = param;
                }
                else if (e.NewPosition >= ((IPositionAdjustment)vcAdjustment).MaxPosition - dynamicRange)
                {
                    var param = switchSymbolsChanged ? 17 : (beepToneSync ? 13 : 9);
                    newValue = param;
                }
                else
                {
                    var param = switchSymbolsChanged ? 17 : (beepToneSync ? 12 : 3);
                    newValue = param;
                }

                double currentValue = hia.GetParamValue(MemoryTypeID.SLN, fwParam);
                if (currentValue != newValue)
                {
                    double currentLevel = hia.GetParamValue(MemoryTypeID.SLN, fwParamLevel, 0);
                    hia.SetParamValue(MemoryTypeID.SLN, fwParam, newValue);
                    hia.SetParamValue(MemoryTypeID.SLN, fwParamLevel, 0, currentLevel);
                }
            }

            // The intermediate tone is handled only when SwitchSymbolsChanged is supported, and it
            // is set to 18 regardless of position.
            if (switchSymbolsChanged)
            {
                fwParam = GetFirmwareParameterBasedOnVCIndexAndAdj(hia, "VCIntermediateBeepTonesIndex");
                fwParamLevel = (ParamIdentifierAcoustic)GetFirmwareParameterBasedOnVCIndexAndAdj(hia, "VCIntermediateBeepTonesLevel");
                if (fwParam != (ParamIdentifier)(-1) && fwParamLevel != (ParamIdentifierAcoustic)(-1)
                    && hia.GetParamDefinition(MemoryTypeID.SLN, fwParam, 0) != null
                    && hia.GetParamDefinition(MemoryTypeID.SLN, fwParamLevel, 0) != null)
                {
                    double currentValue = hia.GetParamValue(MemoryTypeID.SLN, fwParam);
                    newValue = 18;
                    if (currentValue != newValue)
                    {
                        double currentLevel = hia.GetParamValue(MemoryTypeID.SLN, fwParamLevel, 0);
                        hia.SetParamValue(MemoryTypeID.SLN, fwParam, newValue);
                        hia.SetParamValue(MemoryTypeID.SLN, fwParamLevel, 0, currentLevel);
                    }
                }
            }
        }

        /// <summary>
        /// Sets the DigitalVC2GToneIndex
        /// </summary>
        /// <param name="hia"></param>
        public static void SetDigitalVC2GToneIndex(HIAInstrument hia)
        {
            // Forwards with a null increase/decrease enable flag.
            SetDigitalVC2GToneIndex(hia, null);
        }

        /// <summary>
        /// Sets the DigitalVC2GToneIndex
        /// </summary>
        /// <param name="hia"></param>
        /// <param name="vcIncreaseAndDecreaseEnable"></param>
        public static void SetDigitalVC2GToneIndex(HIAInstrument hia, bool? vcIncreaseAndDecreaseEnable)
        {
            // Returns unless the instrument supports the 2-gear-shift tone-index feature or the
            // gear-shift beep-tone feature.
            if (!hia.Definition.SupportsAudiologyFeature(AudiologyFeature.DigitalVC2GearShiftToneIndex)
                && !hia.Definition.SupportsAudiologyFeature(AudiologyFeature.VC2GearShiftBeepTones))
            {
                return;
            }

            // A cap switch VC makes this method a no-op; cap switch tones are set by
            // SetCapSwitchVCToneIndex.
            if (hia.Adjustments["CapSwitchVolumeControl"] != null)
            {
                return;
            }

            if (hia.Adjustments["DigitalVolumeControl"] == null && hia.Adjustments["DTMFVolumeControl"] == null)
            {
                return;
            }

            int position;

            // The digital VC position is preferred, with the DTMF VC as the fallback, and the
            // guard above ensures one of them exists.
            if (hia.Adjustments["DigitalVolumeControl"] != null)
            {
                position = ((IPositionAdjustment)hia.Adjustments["DigitalVolumeControl"]).Position;
            }
            else
            {
                position = ((IPositionAdjustment)hia.Adjustments["DTMFVolumeControl"]).Position;
            }

            // All three constructor values are the current position, and the args go to the
            // three-argument overload together with the enable flag.
            AdjustmentPositionChangeAttemptedEventArgs eventArgs = new AdjustmentPositionChangeAttemptedEventArgs(position, position, position);

            SetDigitalVC2GToneIndex(hia, eventArgs, vcIncreaseAndDecreaseEnable);
        }
    }
}
