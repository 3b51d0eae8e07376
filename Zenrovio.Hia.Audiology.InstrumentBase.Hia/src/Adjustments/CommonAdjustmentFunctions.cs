using System;
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.BestFit;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Firmware = Zenrovio.Hia.Engineering.Firmware;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    /// <summary>
    /// This class contains all the common functions that should be shared between Hia and Pearl Projects.
    /// </summary>
    public partial class CommonAdjustmentFunctions
    {
        #region Constants
        /// <summary>
        /// Level offset for speech in dB.
        /// </summary>
        private const int LEVEL_OFFSET_THRESHOLD_SPEECH = 45;
        /// <summary>
        /// Level offset for alert tone in dB.
        /// </summary>
        private const int LEVEL_OFFSET_THRESHOLD_TONE = 30;
        /// <summary>
        /// The absolute min level for alert tone.
        /// </summary>
        private const int TONE_MIN_LEVEL = 75;
        /// <summary>
        /// The absolute min level for speech.
        /// </summary>
        private const int SPEECH_MIN_LEVEL = 85;

        /// <summary>
        /// The position that an adjustment value of 0 is located at in the DigitalVolumeControlTaper.  So, if
        /// DigitalVolumeControlTaper[20] = 0, then this variable = 20.
        /// </summary>
        public const int ZERO_DB_POSITION_FOR_VOLUME_CONTROL_TABLE = 40;
        #endregion

        #region CRC Calculation Methods
        /// <summary>
        /// Flag to init table
        /// </summary>
        private static bool crc_tabccitt_init;

        /// <summary>
        /// The CCITT CRC-16 polynomial
        /// </summary>
        private const ushort P_CCITT = 0x1021;
        #endregion


        /// <summary>
        /// Gets the GetDigitalVolumeControlTaper for an instrument, based on whether or not the instrument supports
        /// AudiologyFeature.UseExpandedAdjustmentValueRangeTaper.
        /// </summary>
        /// <param name="ai">The Audiology instrument.</param>
        /// <returns>The expanded taper if the feature is supported, otherwise the normal taper.</returns>
        public static Zenrovio.Hia.Audiology.Instrument.Taper GetDigitalVolumeControlTaper(Zenrovio.Hia.Audiology.Instrument.IAudiologyInstrument ai)
        {
            // The feature flag alone picks the table. Both tapers are static, so every instrument
            // that has the same flag gets the same shared instance.
            if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.UseExpandedAdjustmentValueRangeTaper))
            {
                return expandedFirmwareDigitalVolumeControlTaper;
            }

            return firmwareDigitalVolumeControlTaper;
        }

        /// <summary>
        /// Gets the max index for anything that uses the GetDigitalVolumeControlTaper data.  This takes into consideration the
        /// DynamicVolumeControl adjustment value.
        /// </summary>
        /// <param name="ai">The Audiology Instrument.</param>
        /// <returns>The max index for the GetDigitalVolumeControlTaper data.</returns>
        public static int GetDigitalVolumeControlMaxIndex(Zenrovio.Hia.Audiology.Instrument.IAudiologyInstrument ai)
        {
            // Offset the max value from the taper by the dynamic volume control value, if present.
            int maxIndexOffsetValue = (int)(((IAdjustment)ai.Adjustments[nameof(AdjustmentNames.DynamicVolumeControl)])?.Value ?? 0);
            // Example: a taper of 81 entries with a DynamicVolumeControl value of 4 gives 81 - 1 +
            // 4 = 84. Without that adjustment the offset is 0 and the result is the taper's last
            // index. The result can point past the end of the taper, so callers must not index the
            // taper with it directly.
            int maxIndex = GetDigitalVolumeControlTaper(ai).Count - 1 + maxIndexOffsetValue;
            return maxIndex;
        }

        /// <summary>
        /// Determines whether the firmware config is older than firmware 0.0.6, in which case the remote control
        /// address needs to be written to the M2 RAM locations.
        /// </summary>
        /// <param name="currentFirmwareConfig">current firmware config.</param>
        /// <returns>If NeedToWriteRemoteControlAddressToM2RAMLocations</returns>
        public static bool NeedToWriteRemoteControlAddressToM2RAMLocations(FirmwareConfig currentFirmwareConfig)
        {
            // This is the reference configuration for the comparison below. Only configs that the
            // FirmwareConfig less-than operator ranks below it need the remote control address in
            // the M2 RAM locations.
            FirmwareConfig firmware0_0_6 = new FirmwareConfig { PlatformID = 6, PlatformVersion = 1, FirmwareID = 5, FittingBreakingVersion = 3, FittingCompatibleVersion = 0, FirmwareDatabaseVersion = 1 };

            // The result depends only on how FirmwareConfig defines "<" across its fields. No
            // field is compared on its own here.
            bool needToWriteRemoteControlAddress = currentFirmwareConfig < firmware0_0_6;

            return needToWriteRemoteControlAddress;
        }

        /// <summary>
        /// Determines the desired reserve gain for the instrument.
        /// </summary>
        /// <param name="instrument">The instrument.</param>
        /// <param name="bestFitPrefs">The best fit preferences, used when the instrument does not determine the reserve gain.</param>
        /// <returns>The desired reserve gain.</returns>
        public static int DetermineDesiredReserveGain(Zenrovio.Hia.Audiology.Instrument.IAudiologyInstrument instrument, Zenrovio.Hia.Audiology.BestFit.BestFitPreferences bestFitPrefs)
        {
            // With a null instrument the check skips every family rule and falls through to the
            // best fit preference, or to 0.
            if (instrument != null)
            {
                // This check must come first. Any 2.4 GHz wireless family returns 12 even if it
                // would also match the Evanston-or-newer branch below.
                if (instrument.Definition.AudiologyInstrumentConfig.ProductFamily.Is2_4GhzWirelessProductFamily())
                {
                    return 12;
                }
                // use the instrumentdefinition because it works for instruments that do NOT have volume control of any type
                else if (instrument.Definition.AudiologyInstrumentConfig.ProductFamily.ToFirmware().IsGreaterThanOrEqualTo
                        (Zenrovio.Hia.Audiology.Definition.Firmware.Evanston))
                {
                    // From Evanston firmware on, reserve gain depends only on whether any volume
                    // control is enabled. Enabled gives 8, none gives 0, and step size plays no
                    // part.
                    if (instrument.VolumeControlManager.IsAnyVolumeControlEnabled)
                    {
                        return 8;
                    }
                    return 0;
                }
                else if (instrument.Definition.AudiologyInstrumentConfig.ProductFamilyGroup == Zenrovio.Hia.Audiology.Definition.ProductFamilyGroup.TopazTwo)
                {
                    if (instrument.VolumeControlManager.IsAnyVolumeControlEnabled)
                    {
                        // On TopazTwo the reserve depends on the step size position. At position 0
                        // it is 4 only when the step-size taper has more than one entry, and 8
                        // otherwise. This call throws if the VolumeControlStepSize adjustment is
                        // absent.
                        if (((IPositionAdjustment)instrument.Adjustments["VolumeControlStepSize"]).Position == 0)
                        {
                            if (((IAdjustment)instrument.Adjustments["VolumeControlStepSize"]).Taper.Count > 1)
                            {
                                return 4;
                            }
                            else
                            {
                                return 8;
                            }
                        }
                        else
                        {
                            return 8;
                        }
                    }
                    return 0;
                }
                else if (instrument.Definition.AudiologyInstrumentConfig.ProductFamilyGroup == Zenrovio.Hia.Audiology.Definition.ProductFamilyGroup.TopazThree)
                {
                    // This repeats the TopazTwo rule. It runs only when the firmware is Evanston
                    // or newer and a VolumeControlStepSize adjustment exists, so the lookups below
                    // do not hit null.
                    if (HIAInstrumentBuilder.IsEvanstonFirmwareVersionOrHigher(instrument) && instrument.Adjustments["VolumeControlStepSize"] != null)
                    {
                        if (instrument.VolumeControlManager.IsAnyVolumeControlEnabled)
                        {
                            if (((IPositionAdjustment)instrument.Adjustments["VolumeControlStepSize"]).Position == 0)
                            {
                                if (((IAdjustment)instrument.Adjustments["VolumeControlStepSize"]).Taper.Count > 1)
                                {
                                    return 4;
                                }
                                else
                                {
                                    return 8;
                                }
                            }
                            else
                            {
                                return 8;
                            }
                        }
                        return 0;
                    }
                    else if (instrument.Definition.AudiologyInstrumentConfig.ProductFamily.IsTopazThreeProductFamily() && instrument.UserControlManager.DeviceHasAnalogRotaryVolumeControl)
                    {
                        return 8;
                    }
                }
            }

            // This fallback is reached when no family rule returned a value, including for a null
            // instrument.
            if (bestFitPrefs != null)
            {
                return bestFitPrefs.DesiredReserveGain;
            }

            return 0;
        }

        /// <summary>
        /// Enables or disables incoming E2E message reception on both instruments, depending on the tuning assistant state.
        /// </summary>
        /// <param name="instrument">The instrument.</param>
        public static void UpdateE2EParametersForODATUserControl(HIAInstrument instrument)
        {
            // Only E2E-capable instruments touch RemoteControlConfig. For others the method makes
            // no change and starts no download.
            if (instrument.Has(AudiologyFeature.E2EEnabled))
            {
                // Firmware change needs to be downloaded at the same time contralateral adjustments are changed
                // so we can't allow a download in between adjustments, e.g. download when TA changed but LTEEnabled wasn't downloaded yet
                // we need to wait for the second adjustment change to get downloaded.
                if (instrument.Adjustments.Values.Any(adj => (adj as IGestureAdjustment)?.InMiddleOfSynchOperation ?? false))
                {
                    return;
                }

                // Find the other instrument
                HIAInstrument otherInstrument = instrument.GetOtherSideInstrument() as HIAInstrument;

                // If instrument or contralateral has TA, the E2E pair address is valid and the device is not an NFMI cros device
                bool programE2EForTa = (instrument.UserControlManager.IsTuningAssistantEnabled || (otherInstrument?.UserControlManager?.IsTuningAssistantEnabled ?? false))
                                    && instrument.IsE2EPairAddressValid() && !instrument.IsNFMICrosDevice();

                // Both sides always get the same RemoteControlConfig value, so message reception
                // stays symmetric across the pair.
                if (programE2EForTa)
                {
                    // Enable incoming E2E MessageReception
                    instrument.SetParamValue(MemoryTypeID.ram_m2, ParamIdentifier.RemoteControlConfig, 1d);

                    // When there is no other side, only this instrument is written and no download
                    // is fired.
                    if (otherInstrument != null)
                    {
                        otherInstrument.SetParamValue(MemoryTypeID.ram_m2, ParamIdentifier.RemoteControlConfig, 1d);
                    }
                }
                else
                {
                    // Disable incoming E2E MessageReception
                    instrument.SetParamValue(MemoryTypeID.ram_m2, ParamIdentifier.RemoteControlConfig, 0d);

                    if (otherInstrument != null)
                    {
                        otherInstrument.SetParamValue(MemoryTypeID.ram_m2, ParamIdentifier.RemoteControlConfig, 0d);
                    }
                }

                //downloading other instrument
                otherInstrument?.FireParameterDataChanged();
            }
        }

        /// <summary>
        /// Overload so callers do not need to pass nulls.
        /// </summary>
        public static int DetermineDesiredReserveGain(Zenrovio.Hia.Audiology.Instrument.IAudiologyInstrument instrument)
        {
            return CommonAdjustmentFunctions.DetermineDesiredReserveGain(instrument, null);
        }

        /// <summary>
        /// Updates firmware parameters based on the volume control step size and volume control limit to make sure they are in sync (23667/23659).
        /// </summary>
        /// <param name="instrument">The instrument.</param>
        public static void AdjustReserveGainForVolumeControlChange(HIAInstrument instrument)
        {
            // For Evanston-or-newer firmware with a physical volume control that is not analog
            // rotary, the step size is forced to position 0 below.
            bool isFirmwareOrHigher = instrument.Definition.AudiologyInstrumentConfig.Firmware.IsGreaterThanOrEqualTo(Zenrovio.Hia.Audiology.Definition.Firmware.Evanston)
                && instrument.Adjustments["PhysicalVolumeControl"] != null && !instrument.UserControlManager.IsAnalogRotaryVolumeControlEnabled;
            // 23650
            HIAVolumeControlStepSizeForDRVCAdjustment volumeStepAdj = instrument.Adjustments["VolumeControlStepSize"] as HIAVolumeControlStepSizeForDRVCAdjustment;
            HIAReserveGainForDRVCAdjustment reserveAdj = instrument.Adjustments["ReserveGain"] as HIAReserveGainForDRVCAdjustment;

            // 23659
            HIAVolumeControlAttenuationLimitAdjustment volumeAttnLimitAdj = instrument.Adjustments["VolumeControlAttenuationLimit"] as HIAVolumeControlAttenuationLimitAdjustment;

            // All three simulated adjustments must exist before reserve gain is synced with the
            // step size. Either of the other two conditions can still enter the block below
            // without the step size or attenuation limit adjustment.
            bool needToSyncUpReserveGainWithVolumeStep = volumeStepAdj != null && reserveAdj != null && volumeAttnLimitAdj != null;

            if ((instrument.Definition.SupportsAudiologyFeature(Zenrovio.Hia.Audiology.Definition.AudiologyFeature.DynamicVolumeControl)
                    || isFirmwareOrHigher || needToSyncUpReserveGainWithVolumeStep) && reserveAdj != null)
            {
                int oldVolumeStepPosition = 0;
                int newVolumeStepPosition = 0;
                // The block is entered only with a ReserveGain adjustment of this type, so reserveAdj
                // is read without a null check.
                int oldReservePosition = reserveAdj.Position;
                int oldVolumeAttenuationLimitPosition = 0;
                if (volumeStepAdj != null)
                {
                    // For Firmware 2 DRVC instruments, we always want to set the step size to 0 since there is no UI to adjust the volume control step size directly
                    // and DRVC instruments must be configured with DRVC volume step size.
                    // Also, for Natural Call (analog rotary volume control), we want to set the step size to 0.
                    if (isFirmwareOrHigher || instrument.UserControlManager.IsAnalogRotaryVolumeControlEnabled)
                    {
                        // This assignment goes through the normal setter, which can fire the
                        // recalculation. oldVolumeStepPosition is read after it, so that value is
                        // already 0.
                        volumeStepAdj.Position = 0;

                        newVolumeStepPosition = 0;
                    }
                    else
                    {
                        // On other instruments the target step size is position 1 when the taper
                        // has a second entry, and position 0 otherwise.
                        newVolumeStepPosition = volumeStepAdj.Taper.Count > 1 ? 1 : 0;
                    }

                    // save the old volume control step size in case we have to change it
                    oldVolumeStepPosition = volumeStepAdj.Position;
                }

                if (volumeAttnLimitAdj != null)
                {
                    oldVolumeAttenuationLimitPosition = volumeAttnLimitAdj.Position;
                }

                // update reserve gain
                // we need to set the value of RGFirmware and VolumeControlStepSize here, because DetermineDesiredReserveGain() relies on them
                if (volumeStepAdj != null)
                {
                    // set the value of volumeStepAdj internally without firing off the recalculation
                    volumeStepAdj.SetPositionInternally(newVolumeStepPosition);
                    // The reserve and attenuation-limit step sizes take the step-size taper value
                    // at the new position. This must happen before DetermineDesiredReserveGain,
                    // which reads the step size position.
                    reserveAdj.StepSize = Convert.ToInt32(volumeStepAdj.Taper[volumeStepAdj.Position]);
                    // Also set the other simulated adjustment on this time (23659).
                    if (volumeAttnLimitAdj != null)
                    {
                        volumeAttnLimitAdj.StepSize = Convert.ToInt32(volumeStepAdj.Taper[volumeStepAdj.Position]);
                    }
                }
                // The returned value is a gain in dB, not a position, despite the variable name.
                // IndexOf converts it to a position, and the result is -1 if that value is not in
                // the taper.
                int newReservePosition = CommonAdjustmentFunctions.DetermineDesiredReserveGain(instrument);
                // convert the reserve gain value to a position
                int reserveGainForVCAPosition = reserveAdj.Taper.IndexOf(newReservePosition);

                // The attenuation limit is set to the nearest negative of the reserve gain.
                // Example: a reserve of 8 dB gives the position nearest -8.
                if (volumeAttnLimitAdj != null)
                {
                    // We are relying on the up volume control limit being in the range of 0 to -XX dB.
                    // Hence, flipping the sign to match GM Taper.
                    volumeAttnLimitAdj.SetPositionInternally(volumeAttnLimitAdj.Taper.FindNearestPositionForValue(-newReservePosition));
                }

                // step size must be set first so reserveGainPosition ends up correct
                reserveAdj.SetPositionInternally(reserveGainForVCAPosition);

                // The positions are set internally first, then the change events are raised in
                // order: step size, reserve, attenuation limit. This way listeners see consistent
                // values and OnBeforePositionChanged does not run again.
                if (volumeStepAdj != null)
                {
                    // with the same values, set the positions to the max value to trigger a recalculation, but bypass the OnBeforePositionChanged method so we don't
                    // mess up the BtoD values.
                    volumeStepAdj.SetPositionAndRaiseEventOnly_ForAlternatePositionSettingOnly(new AdjustmentPositionChangeAttemptedEventArgs(oldVolumeStepPosition, volumeStepAdj.Position, volumeStepAdj.Position));
                }

                // The event carries the position saved before any change as the old value, so
                // listeners see the full move even though the position is already set.
                reserveAdj.SetPositionAndRaiseEventOnly_ForAlternatePositionSettingOnly(new AdjustmentPositionChangeAttemptedEventArgs(oldReservePosition, reserveAdj.Position, reserveAdj.Position));
                if (volumeAttnLimitAdj != null)
                {
                    volumeAttnLimitAdj.SetPositionAndRaiseEventOnly_ForAlternatePositionSettingOnly(new AdjustmentPositionChangeAttemptedEventArgs(oldVolumeAttenuationLimitPosition, volumeAttnLimitAdj.Position, volumeAttnLimitAdj.Position));
                }
            }
        }

        /// <summary>
        /// Sets all the adjustments that end with BeepToneEnabled to false.
        /// </summary>
        /// <param name="instrument">The instrument.</param>
        public static void SetAllBeepToneEnabledAdjustmentsToFalse(Zenrovio.Hia.Audiology.Instrument.IAudiologyInstrument instrument)
        {
            // Every beep-tone-enabled adjustment derived from the shared base is switched off
            // first. The named adjustments below are then handled separately, each only if
            // present.
            foreach (IInstrumentAdjustment ia in instrument.Adjustments)
            {
                if (ia is HIABeepTonesEnabledAdjustmentBase)
                {
                    ((IPositionAdjustment)ia).Position = 0;
                }
            }

            if (instrument.Adjustments[nameof(AdjustmentNames.MemoryChangeBeepTonesEnabled)] != null)
            {
                ((IPositionAdjustment)instrument.Adjustments[nameof(AdjustmentNames.MemoryChangeBeepTonesEnabled)]).Position = 0;
            }

            if (instrument.Adjustments[nameof(AdjustmentNames.TelephoneBeepTonesEnabled)] != null)
            {
                ((IPositionAdjustment)instrument.Adjustments[nameof(AdjustmentNames.TelephoneBeepTonesEnabled)]).Position = 0;
            }

            if (instrument.Adjustments[nameof(AdjustmentNames.SelfDiagEnable)] != null)
            {
                ((IPositionAdjustment)instrument.Adjustments[nameof(AdjustmentNames.SelfDiagEnable)]).Position = 0;
            }
        }

        /// <summary>
        /// Determines the hearing indicator and alert state
        /// </summary>
        /// <param name="ai">The Audiology instrument.</param>
        /// <param name="resetGlobalLevels">if set to <c>true</c> [reset global levels].</param>
        /// <param name="excludedIndicators">excluded Indicators</param>
        public static void CalculateAvailableIndicatorAndAlertState(Zenrovio.Hia.Audiology.Instrument.IAudiologyInstrument ai, bool resetGlobalLevels, List<Zenrovio.Hia.Audiology.Instrument.IndicatorID> excludedIndicators)
        {
            // only do this indicator/alert channel stuff for devices that support the hearing indicator channel
            if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.HearingIndicator))
            {
                // This cast is dereferenced without a check, so a FittingMDA that is not
                // IFittingMdaV1 throws here.
                var ifMDA = ai.FittingMDA as IFittingMdaV1;

                bool isHAFirmwareUploadOrVerifyInProgress = ifMDA.HAFirmwareUpgradeInProgress && (
                    (ifMDA.HAFirmwareUpgradeStatus == HAFirmwareUpgradeState.UploadStarting) ||
                    (ifMDA.HAFirmwareUpgradeStatus == HAFirmwareUpgradeState.UploadFirmware) ||
                    (ifMDA.HAFirmwareUpgradeStatus == HAFirmwareUpgradeState.PostHAFWUploadRefreshNeeded) ||
                    (ifMDA.HAFirmwareUpgradeStatus == HAFirmwareUpgradeState.HaFirmwareUploadComplete) ||
                    (ifMDA.HAFirmwareUpgradeStatus == HAFirmwareUpgradeState.HaFirmwareVerifyComplete));
                bool isSaSSI = ai.Definition.FirmwareConfig.IsSaSSI;

                // The global levels are reset only on request. They are never reset while a
                // firmware upload or verify is in progress, or on SaSSI firmware.
                if (resetGlobalLevels && !isHAFirmwareUploadOrVerifyInProgress && !isSaSSI) // These conditions are for 23995/25102.
                {
                    // The tone taper state and global defaults must be reset before positions are
                    // reapplied. Otherwise the re-set below would read the stale table.
                    ai.IndicatorMgr.ResetToneTaperEnabledState();
                    ai.IndicatorMgr.ResetGlobalDefaultLevels();

                    foreach (var indicator in ai.IndicatorMgr.Indicators)
                    {
                        // StartupShutdown is skipped, so its level keeps whatever value the old
                        // global table gave it.
                        if (indicator.Key != IndicatorID.StartupShutdown)
                        {
                            // Update position because the global table with values stored is updated.
                            // The value is same by making this call.
                            ((HIAInstrumentAdjustmentBase)indicator.Value.Level).SetPositionInternally(((IPositionAdjustment)indicator.Value.Level).Position);
                        }
                    }
                }

                // This pass runs even without a reset. Only the cue level step depends on
                // resetGlobalLevels.
                foreach (IIndicator dib in ai.IndicatorMgr.Indicators.Values)
                {
                    var indicator = (Zenrovio.Hia.Audiology.Instrument.IndicatorBase)dib; // do this to be able to use base class methods
                    // A null excludedIndicators list throws here. Callers must pass an empty list
                    // to exclude nothing.
                    if (!excludedIndicators.Contains(indicator.ID))
                    {
                        indicator.CalculateAvailableState(((IFittingMdaV1)ai.FittingMDA).PediatricGroup);

                        // Some instruments have no alerts so indicator.Frequency won't be available for them
                        HIABeepTonesFrequencyAdjustmentBase freqAdjustment = indicator.Frequency as HIABeepTonesFrequencyAdjustmentBase;
                        if (freqAdjustment != null)
                        {
                            bool presentationTypeIsVoice = freqAdjustment.CurrentPresentationType.IsVoice();

                            // The voice flag is passed for both sync arguments, so frequency and
                            // alert presentation stay aligned after the state change.
                            freqAdjustment.SyncAlertAdjustmentAfterPositionChange(presentationTypeIsVoice, presentationTypeIsVoice, true);
                        }

                        HIABeepTonesLevelAdjustmentBase levelAdjustment = indicator.Level as HIABeepTonesLevelAdjustmentBase;
                        if (levelAdjustment != null && resetGlobalLevels)
                        {
                            // 25135
                            levelAdjustment.SetCueIndicatorLevel();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Applies the beep tones adjustment rules.
        /// </summary>
        public static bool ExecuteBeepTonesLevelRules(HIAInstrument instrument, string adjustmentName, Side side, PediatricGroup pediatricGroup)
        {
            // only do this indicator/alert channel stuff for devices that support the hearing indicator channel
            if (instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.HearingIndicator))
            {
                // Instruments with a hearing indicator channel leave all level rules to the
                // indicator manager and never reach the audiogram rules below.
                instrument.IndicatorMgr.DetermineBeepToneLevels(adjustmentName, pediatricGroup);
                return true;
            }
            // An empty name means "all levels". Each listed adjustment is run through the rules
            // one at a time, and missing ones return false without stopping the rest.
            if (adjustmentName == String.Empty)
            {
                ExecuteBeepTonesLevelRules(instrument, nameof(AdjustmentNames.ReminderBeepTonesLevel), side, pediatricGroup);
                ExecuteBeepTonesLevelRules(instrument, nameof(AdjustmentNames.SelfDiagFailBeepToneLevel), side, pediatricGroup);
                ExecuteBeepTonesLevelRules(instrument, nameof(AdjustmentNames.SelfDiagPassBeepToneLevel), side, pediatricGroup);
                ExecuteBeepTonesLevelRules(instrument, nameof(AdjustmentNames.StandbyBeepTonesLevel), side, pediatricGroup);
                ExecuteBeepTonesLevelRules(instrument, nameof(AdjustmentNames.TelephoneBeepTonesLevel), side, pediatricGroup);
                ExecuteBeepTonesLevelRules(instrument, nameof(AdjustmentNames.VolumeControlBeepTonesLevel), side, pediatricGroup);
                ExecuteBeepTonesLevelRules(instrument, nameof(AdjustmentNames.MemoryChangeBeepTonesLevel), side, pediatricGroup);
                ExecuteBeepTonesLevelRules(instrument, nameof(AdjustmentID.ShutdownToneLevel), side, pediatricGroup);
                ExecuteBeepTonesLevelRules(instrument, nameof(AdjustmentNames.LowBatteryBeepTonesLevel), side, pediatricGroup);
            }
            else
            {
                if (instrument.Adjustments[adjustmentName] == null)
                {
                    return false;
                }

                // get a handle on the ifmda so we can get the formula and get audiogram details
                var ifMDA = (IFittingMdaV1)instrument.FittingMDA;
                Audiogram audiogram = ifMDA.GetAudiogramCopy(true);
                // The copy is checked against the current fitting formula and side. A missing or
                // invalid audiogram uses fixed defaults instead of threshold-based levels.
                if (audiogram == null || !audiogram.Valid(side, ifMDA.FittingFormula))
                {
                    // If we don't have a valid audiogram to work with, then use the defaults for voice
                    string alertToneName = ((HIABeepTonesLevelAdjustmentBase)instrument.Adjustments[adjustmentName]).GetFrequencyAdjustmentPairedName();
                    // A missing paired frequency adjustment is treated like voice or tone, which
                    // gives the lower 70 default. Other presentation types get 80.
                    bool freqIsVoiceOrTone = instrument.Adjustments[alertToneName] == null ||
                        ((instrument.Adjustments[alertToneName] as IPresentationAdjustment).CurrentPresentationType == IndicatorPresentationType.Voice ||
                        (instrument.Adjustments[alertToneName] as IPresentationAdjustment).CurrentPresentationType == IndicatorPresentationType.Tone);

                    if (freqIsVoiceOrTone)
                    {
                        ((IPositionAdjustment)instrument.Adjustments[adjustmentName]).Position = ((IAdjustment)instrument.Adjustments[adjustmentName]).Taper.FindNearestPositionForValue(70);
                    }
                    else
                    {
                        ((IPositionAdjustment)instrument.Adjustments[adjustmentName]).Position = ((IAdjustment)instrument.Adjustments[adjustmentName]).Taper.FindNearestPositionForValue(80);
                    }

                    return true;
                }

                // calculate the baseline level for speech
                Curve hlCurve = new Curve(Audiogram.FREQUENCIES);
                // The ATL points are copied onto the full frequency grid and the gaps are
                // log-interpolated. This guarantees values at 500, 1000 and 2000 Hz for the
                // average below.
                Curve atl = Audiogram.TranslateATLCurve(audiogram.GetATLCurve(side));
                foreach (int freq in atl)
                {
                    hlCurve[freq] = atl[freq];
                }
                hlCurve.InterpolateMissingUsingLog10();

                double levelInDB = Double.NaN;

                string alertTonePairedName = ((HIABeepTonesLevelAdjustmentBase)instrument.Adjustments[adjustmentName]).GetFrequencyAdjustmentPairedName();
                bool alertToneIsVoiceOrTone = instrument.Adjustments[alertTonePairedName] == null ||
                    ((instrument.Adjustments[alertTonePairedName] as IPresentationAdjustment).CurrentPresentationType == IndicatorPresentationType.Voice ||
                    (instrument.Adjustments[alertTonePairedName] as IPresentationAdjustment).CurrentPresentationType == IndicatorPresentationType.Tone);

                // The hearing-level thresholds are cast to long, which drops any fraction left by
                // the interpolation before the SPL conversion.
                double sum = Corrections.FromHLToSPL(500, (long)hlCurve[500])
                     + Corrections.FromHLToSPL(1000, (long)hlCurve[1000])
                     + Corrections.FromHLToSPL(2000, (long)hlCurve[2000]);
                // This is the three-frequency average in SPL. Example: 40, 50 and 60 dB SPL give
                // 50.
                double avgSPL = sum / 3;

                // this sets the default level
                if (alertToneIsVoiceOrTone)
                {
                    // Voice or tone uses threshold + 30 with a floor of 75, so 50 gives 80. Other
                    // types use threshold + 45 with a floor of 85, so 50 gives 95.
                    levelInDB = Math.Max(avgSPL + LEVEL_OFFSET_THRESHOLD_TONE, TONE_MIN_LEVEL);
                }
                else
                {
                    levelInDB = Math.Max(avgSPL + LEVEL_OFFSET_THRESHOLD_SPEECH, SPEECH_MIN_LEVEL);
                }

                // special cases
                switch (adjustmentName)
                {
                    case nameof(AdjustmentNames.VolumeControlBeepTonesLevel):
                        // A volume control tone that is not voice uses only the 500 Hz threshold.
                        // Example: 35 dB SPL gives max(65, 75) = 75.
                        if (alertToneIsVoiceOrTone && (instrument.Adjustments[alertTonePairedName] as IPresentationAdjustment).CurrentPresentationType != IndicatorPresentationType.Voice)
                        {
                            double avgSpl1 = Corrections.FromHLToSPL(500, (long)hlCurve[500]);
                            levelInDB = Math.Max(avgSpl1 + LEVEL_OFFSET_THRESHOLD_TONE, TONE_MIN_LEVEL);
                        }
                        break;
                    case nameof(AdjustmentNames.MemoryChangeBeepTonesLevel):
                    case nameof(AdjustmentID.ShutdownToneLevel):
                        // Memory change and shutdown tones in voice or tone mode use only the 1000
                        // Hz threshold, with the same +30 and floor-of-75 rule.
                        if (alertToneIsVoiceOrTone)
                        {
                            double avgSpl1 = Corrections.FromHLToSPL(1000, (long)hlCurve[1000]);
                            levelInDB = Math.Max(avgSpl1 + LEVEL_OFFSET_THRESHOLD_TONE, TONE_MIN_LEVEL);
                        }
                        break;
                }

                // These age-group overrides run after every other rule, so a child's muted tones
                // win over any threshold-based level.
                switch (pediatricGroup)
                {
                    case PediatricGroup.Age_0_to_6:
                        if (adjustmentName == nameof(AdjustmentID.PowerOnBeepTonesLevel)
                           || adjustmentName == nameof(AdjustmentNames.DTMFUnlockBeepToneLevel))
                        {
                            // This sets 10, not 0, as the mute value. The taper picks its nearest
                            // position to 10.
                            levelInDB = 10;  // Volume is muted.
                        }
                        break;
                    case PediatricGroup.Age_7_to_11:
                        if (adjustmentName == nameof(AdjustmentNames.LowBatteryBeepTonesLevel)
                            || adjustmentName == nameof(AdjustmentID.ShutdownToneLevel)
                            || adjustmentName == nameof(AdjustmentID.PowerOnBeepTonesLevel)
                            || adjustmentName == nameof(AdjustmentNames.DTMFUnlockBeepToneLevel))
                        {
                            levelInDB = 10;  // Volume is muted.
                        }
                        break;
                    case PediatricGroup.Age_12_to_18:
                        if (adjustmentName == nameof(AdjustmentNames.MemoryChangeBeepTonesLevel)
                            || adjustmentName == nameof(AdjustmentNames.TelephoneBeepTonesLevel)
                            || adjustmentName == nameof(AdjustmentNames.LowBatteryBeepTonesLevel)
                            || adjustmentName == nameof(AdjustmentID.ShutdownToneLevel)
                            || adjustmentName == nameof(AdjustmentID.PowerOnBeepTonesLevel)
                            || adjustmentName == nameof(AdjustmentNames.DTMFUnlockBeepToneLevel))
                        {
                            levelInDB = 10;  // Volume is muted.
                        }
                        break;
                    case PediatricGroup.Adult:
                        break;
                }

                // This check always passes here, because the earlier return already handled a
                // missing adjustment.
                if (instrument.Adjustments[adjustmentName] != null)
                {
                    ((IPositionAdjustment)instrument.Adjustments[adjustmentName]).Position = ((IAdjustment)instrument.Adjustments[adjustmentName]).Taper.FindNearestPositionForValue(levelInDB);
                }
            }
            return true;
        }

        /// <summary>
        /// This function sets the common environment flag adjustments based on preference and the adjustment values.
        /// </summary>
        /// <param name="hiaInstrument">The device.</param>
        /// <param name="memoryIndex">Index of the memory.</param>
        public static void SetCommonEnvironmentFlags(HIAInstrument hiaInstrument, int memoryIndex)
        {
            // This memory is the firmware target for every flag written below, and it must match
            // the memory whose adjustments are read next.
            MemoryTypeID memoryTypeID = GetFirmwareMemory(memoryIndex);

            List<IAdjustment> environmentGroup = new List<IAdjustment>();
            List<IAdjustment> noiseGroup1 = new List<IAdjustment>();
            List<IAdjustment> noiseGroup2 = new List<IAdjustment>();
            List<IAdjustment> noiseGroup3 = new List<IAdjustment>();

            // Each list collects one flag's adjustments. An adjustment can appear in several
            // lists, and a flag is written only when its list is not empty.
            IMemory memory = hiaInstrument.GetMemory(memoryIndex);

            // Config Environment:
            // Bit 0 = 1=Environment adjustments exist
            if (memory.Adjustments[nameof(AdjustmentNames.WindNoiseGainReduction)] != null)
            {
                environmentGroup.Add(memory.Adjustments[nameof(AdjustmentNames.WindNoiseGainReduction)]);
                noiseGroup1.Add(memory.Adjustments[nameof(AdjustmentNames.WindNoiseGainReduction)]);
                noiseGroup3.Add(memory.Adjustments[nameof(AdjustmentNames.WindNoiseGainReduction)]);
            }

            if (memory.Adjustments[nameof(AdjustmentNames.MachineNoiseGainReduction)] != null)
            {
                environmentGroup.Add(memory.Adjustments[nameof(AdjustmentNames.MachineNoiseGainReduction)]);
                noiseGroup1.Add(memory.Adjustments[nameof(AdjustmentNames.MachineNoiseGainReduction)]);
                noiseGroup3.Add(memory.Adjustments[nameof(AdjustmentNames.MachineNoiseGainReduction)]);
            }

            // On Cube2 these adjustments are left out of the environment flag. Noise-only gain
            // reduction, quiet gain reduction, expansion and noise management also feed no noise
            // group.
            if (memory.Adjustments[nameof(AdjustmentNames.NoiseOnlyGainReduction)] != null)
            {
                if (hiaInstrument.Definition.AudiologyInstrumentConfig.Firmware != Definition.Firmware.Cube2)
                {
                    environmentGroup.Add(memory.Adjustments[nameof(AdjustmentNames.NoiseOnlyGainReduction)]);
                }
            }
            if (memory.Adjustments[nameof(AdjustmentNames.OtherSpeechGainReduction)] != null)
            {
                if (hiaInstrument.Definition.AudiologyInstrumentConfig.Firmware != Definition.Firmware.Cube2)
                {
                    environmentGroup.Add(memory.Adjustments[nameof(AdjustmentNames.OtherSpeechGainReduction)]);
                    noiseGroup2.Add(memory.Adjustments[nameof(AdjustmentNames.OtherSpeechGainReduction)]);
                    noiseGroup3.Add(memory.Adjustments[nameof(AdjustmentNames.OtherSpeechGainReduction)]);
                }
            }

            if (memory.Adjustments[nameof(AdjustmentNames.QuietGainReduction)] != null)
            {
                if (hiaInstrument.Definition.AudiologyInstrumentConfig.Firmware != Definition.Firmware.Cube2)
                {
                    environmentGroup.Add(memory.Adjustments[nameof(AdjustmentNames.QuietGainReduction)]);
                }
            }

            if (memory.Adjustments[nameof(AdjustmentNames.Expansion)] != null)
            {
                if (hiaInstrument.Definition.AudiologyInstrumentConfig.Firmware != Definition.Firmware.Cube2)
                {
                    environmentGroup.Add(memory.Adjustments[nameof(AdjustmentNames.Expansion)]);
                }
            }
            if (memory.Adjustments[nameof(AdjustmentNames.NoiseManagement)] != null)
            {
                if (hiaInstrument.Definition.AudiologyInstrumentConfig.Firmware != Definition.Firmware.Cube2)
                {
                    environmentGroup.Add(memory.Adjustments[nameof(AdjustmentNames.NoiseManagement)]);
                }
            }

            if (memory.Adjustments[nameof(AdjustmentNames.OwnSpeechGainReduction)] != null)
            {
                environmentGroup.Add(memory.Adjustments[nameof(AdjustmentNames.OwnSpeechGainReduction)]);
                noiseGroup3.Add(memory.Adjustments[nameof(AdjustmentNames.OwnSpeechGainReduction)]);
            }
            if (memory.Adjustments[nameof(AdjustmentNames.SingleMicNoiseReduction)] != null)
            {
                environmentGroup.Add(memory.Adjustments[nameof(AdjustmentNames.SingleMicNoiseReduction)]);
            }

            if (memory.Adjustments[nameof(AdjustmentNames.MonauralNoiseReduction)] != null)
            {
                environmentGroup.Add(memory.Adjustments[nameof(AdjustmentNames.MonauralNoiseReduction)]);
            }

            if (memory.Adjustments[nameof(AdjustmentID.BinauralNoiseReductionEnabled)] != null)
            {
                environmentGroup.Add(memory.Adjustments[nameof(AdjustmentID.BinauralNoiseReductionEnabled)]);
            }

            if (memory.Adjustments[nameof(AdjustmentNames.TransientNoiseReduction)] != null)
            {
                environmentGroup.Add(memory.Adjustments[nameof(AdjustmentNames.TransientNoiseReduction)]);
            }

            if (memory.Adjustments[nameof(AdjustmentNames.MusicAdaptation)] != null)
            {
                environmentGroup.Add(memory.Adjustments[nameof(AdjustmentNames.MusicAdaptation)]);
            }

            // Bit 0 of Config_Environment is 1 when any collected adjustment is at a non-zero
            // position. It is written only if at least one adjustment exists, so otherwise the bit
            // keeps its previous value.
            if (environmentGroup.Count > 0)
            {
                bool atLeastOneNotSetToZero = false;
                foreach (IAdjustment adjustment in environmentGroup)
                {
                    atLeastOneNotSetToZero |= ((IPositionAdjustment)adjustment).Position != 0;
                }

                hiaInstrument.SetParamValue(memoryTypeID, ParamIdentifier.Config_Environment, 0, ((atLeastOneNotSetToZero) ? 1.0 : 0.0), false);
            }

            // The three noise processing flags are written only for Cube2.
            if (hiaInstrument.Definition.AudiologyInstrumentConfig.Firmware == Definition.Firmware.Cube2)
            {
                if (noiseGroup1.Count > 0)
                {
                    bool atLeastOneNotSetToZero = false;
                    foreach (IAdjustment adjustment in noiseGroup1)
                    {
                        atLeastOneNotSetToZero |= ((IPositionAdjustment)adjustment).Position != 0;
                    }

                    hiaInstrument.SetParamValue(memoryTypeID, ParamIdentifier.Config_NoiseProcessingEnabled, 0, ((atLeastOneNotSetToZero) ? 1.0 : 0.0), false);
                    // The second noise processing bit is written only when the firmware defines
                    // it, so parameters without bit 1 are left alone.
                    if (hiaInstrument.GetParamDefinition(memoryTypeID, ParamIdentifier.Config_NoiseProcessingEnabled, 1) != null)
                    {
                        hiaInstrument.SetParamValue(memoryTypeID, ParamIdentifier.Config_NoiseProcessingEnabled, 1, ((atLeastOneNotSetToZero) ? 1.0 : 0.0), false);
                    }
                }

                if (noiseGroup2.Count > 0)
                {
                    bool atLeastOneNotSetToZero = false;
                    foreach (IAdjustment adjustment in noiseGroup2)
                    {
                        atLeastOneNotSetToZero |= ((IPositionAdjustment)adjustment).Position != 0;
                    }

                    // Only other-speech gain reduction feeds this flag, and on Cube2 it is never
                    // added, so LLS_SpeechAdaptiveEnabled is never written here.
                    hiaInstrument.SetParamValue(memoryTypeID, ParamIdentifier.LLS_SpeechAdaptiveEnabled, 0, ((atLeastOneNotSetToZero) ? 1.0 : 0.0), false);
                }
                if (noiseGroup3.Count > 0)
                {
                    bool atLeastOneNotSetToZero = false;
                    foreach (IAdjustment adjustment in noiseGroup3)
                    {
                        atLeastOneNotSetToZero |= ((IPositionAdjustment)adjustment).Position != 0;
                    }

                    // On Cube2 only wind, machine and own-speech reduction can enable the
                    // NR-adjustments flag, because other-speech is excluded above.
                    hiaInstrument.SetParamValue(memoryTypeID, ParamIdentifier.NoiseReduction_SpeechUsesNR_Adjustments, 0, ((atLeastOneNotSetToZero) ? 1.0 : 0.0), false);
                }
            }
        }
    }
}
