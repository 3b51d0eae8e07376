using Zenrovio.Hia.Audiology.Data;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Indicators;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware.Specification;
using Zenrovio.Hia.Engineering.Instrument;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    /// <summary>
    /// Contains function that may be used by Adjustments to perform specific common tasks 
    /// </summary>
    public partial class CommonAdjustmentFunctions
    {
        #region calculating if an indicator is available

        /// <summary>
        /// Determines available state and enabled position (if desired) for the Tinnitus indicators
        /// </summary>
        /// <param name="ai">Instrument used</param>
        /// <param name="setEnabledPosition">If the enabled position should be calculated</param>
        public static void CalculateAvailableStateAndEnabledPositionForTinnitusIndicators(IAudiologyInstrument ai, bool setEnabledPosition = true)
        {
            // Without beep tone volume control support this method does nothing, even when
            // tinnitus indicators exist.
            if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.HIAInstrumentCapabilityBeepTonesProgramVolumeControl))
            {
                // The flag is read once, before any adjustment is recalculated. All four
                // indicators below are therefore judged against the same suppression state, even
                // if a recalculation changes it midway.
                bool previousSuppressIndicatorChanges = ai.IndicatorMgr.SuppressIndicatorChanges;
                // Each indicator is handled only if present, so instruments with a subset of
                // tinnitus indicators are supported. The paired adjustments are cast with "as", so
                // a missing or mismatched adjustment throws NullReferenceException.
                if (ai.IndicatorMgr.Indicators.ContainsKey(IndicatorID.TinnitusHome))
                {
                    //recalculate the associated BeepTone adjustments
                    (ai.Adjustments[AdjustmentID.TinnitusHomeIndicatorTonesEnabled.ToString()] as HIABeepTonesEnabledAdjustmentBase).RefreshFirmwareParameterBasedOnVCIndex();
                    (ai.Adjustments[AdjustmentID.TinnitusHomeIndicatorTonesLevel.ToString()] as HIABeepTonesLevelAdjustmentBase).ReCalculateFirmware();

                    // The beep tone firmware is refreshed even while indicator changes are
                    // suppressed. Only the indicator's availability and enabled position
                    // calculation is skipped.
                    if (!previousSuppressIndicatorChanges)
                    {
                        (ai.IndicatorMgr.Indicators[IndicatorID.TinnitusHome] as IndicatorBase).CalculateAvailableStateAndEnabledPosition(setEnabledPosition, (ai.FittingMDA as IFittingMdaV1).PediatricGroup);
                    }
                }
                if (ai.IndicatorMgr.Indicators.ContainsKey(IndicatorID.TinnitusStep))
                {
                    //recalculate the associated BeepTone adjustments
                    (ai.Adjustments[AdjustmentID.TinnitusStepIndicatorTonesEnabled.ToString()] as HIABeepTonesEnabledAdjustmentBase).RefreshFirmwareParameterBasedOnVCIndex();
                    (ai.Adjustments[AdjustmentID.TinnitusStepIndicatorTonesLevel.ToString()] as HIABeepTonesLevelAdjustmentBase).ReCalculateFirmware();

                    if (!previousSuppressIndicatorChanges)
                    {
                        (ai.IndicatorMgr.Indicators[IndicatorID.TinnitusStep] as IndicatorBase).CalculateAvailableStateAndEnabledPosition(setEnabledPosition, (ai.FittingMDA as IFittingMdaV1).PediatricGroup);
                    }
                }
                if (ai.IndicatorMgr.Indicators.ContainsKey(IndicatorID.TinnitusMax))
                {
                    //recalculate the associated BeepTone adjustments
                    (ai.Adjustments[AdjustmentID.TinnitusMaxIndicatorTonesEnabled.ToString()] as HIABeepTonesEnabledAdjustmentBase).RefreshFirmwareParameterBasedOnVCIndex();
                    (ai.Adjustments[AdjustmentID.TinnitusMaxIndicatorTonesLevel.ToString()] as HIABeepTonesLevelAdjustmentBase).ReCalculateFirmware();
                    
                    if (!previousSuppressIndicatorChanges)
                    {
                        (ai.IndicatorMgr.Indicators[IndicatorID.TinnitusMax] as IndicatorBase).CalculateAvailableStateAndEnabledPosition(setEnabledPosition, (ai.FittingMDA as IFittingMdaV1).PediatricGroup);
                    }
                }
                if (ai.IndicatorMgr.Indicators.ContainsKey(IndicatorID.TinnitusMin))
                {
                    //recalculate the associated BeepTone adjustments
                    (ai.Adjustments[AdjustmentID.TinnitusMinIndicatorTonesEnabled.ToString()] as HIABeepTonesEnabledAdjustmentBase).RefreshFirmwareParameterBasedOnVCIndex();
                    (ai.Adjustments["TinnitusMinIndicatorTonesLevel"] as HIABeepTonesLevelAdjustmentBase).ReCalculateFirmware();

                    if (!previousSuppressIndicatorChanges)
                    {
                        (ai.IndicatorMgr.Indicators[IndicatorID.TinnitusMin] as IndicatorBase).CalculateAvailableStateAndEnabledPosition(setEnabledPosition, (ai.FittingMDA as IFittingMdaV1).PediatricGroup);
                    }
                }
            }
        }

        /// <summary>
        /// Determines available state and enabled position (if desired) for the Mute indicator
        /// </summary>
        /// <param name="ai">Instrument used</param>
        /// <param name="setEnabledPosition">If the enabled position should be calculated</param>
        public static void CalculateAvailableStateAndEnabledPositionForMuteIndicator(IAudiologyInstrument ai, bool setEnabledPosition = true)
        {
            bool previousSuppressIndicatorChanges = ai.IndicatorMgr.SuppressIndicatorChanges;

            // Unlike the tinnitus and T2 wake methods, the mute indicator has no beep tone
            // adjustments to refresh. Only the indicator calculation runs, and only when changes
            // are not suppressed.
            if ((ai.Definition.SupportsAudiologyFeature(AudiologyFeature.HIAInstrumentCapabilityBeepTonesProgramVolumeControl)) &&
                ai.IndicatorMgr.Indicators.ContainsKey(IndicatorID.MuteIndicator))
            {
                IndicatorBase muteIndicator = ai.IndicatorMgr.Indicators[IndicatorID.MuteIndicator] as IndicatorBase;
                if (!previousSuppressIndicatorChanges)
                {
                    //Calculate the indicator's availability. Internally, it will also calculate the enabled setting if it should.
                    muteIndicator.CalculateAvailableStateAndEnabledPosition(setEnabledPosition, (ai.FittingMDA as IFittingMdaV1).PediatricGroup);
                }
            }
        }

        /// <summary>
        /// Determines available state and enabled position for the T2 wake indicator
        /// </summary>
        /// <param name="ai">Instrument used</param>
        /// <param name="setEnabledPosition">If enabled position should be calculated</param>
        public static void CalculateAvailableStateAndEnabledPositionForT2WakeIndicator(IAudiologyInstrument ai, bool setEnabledPosition = true)
        {
            // Either beep tone feature qualifies here, whereas the tinnitus and mute methods
            // require the volume control capability alone.
            bool previousSuppressIndicatorChanges = ai.IndicatorMgr.SuppressIndicatorChanges;

            //calculate T2 wake(aka DTMF) signals
            if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.HIAInstrumentCapabilityBeepTonesProgramVolumeControl) ||
                ai.Definition.SupportsAudiologyFeature(AudiologyFeature.BeepTones_Units_Career))
            {
                //if beep tones and the T2 wake indicator are supported, calculate the associated values
                if (ai.IndicatorMgr.Indicators.ContainsKey(IndicatorID.ShortRangeWirelessTestModeSignalWakeIndicator))
                {
                    //recalculate the associated BeepTone adjustments
                    (ai.Adjustments[AdjustmentID.DTMFUnlockBeepToneEnabled.ToString()] as HIABeepTonesEnabledAdjustmentBase).RefreshFirmwareParameterBasedOnVCIndex();
                    (ai.Adjustments[AdjustmentID.DTMFUnlockBeepToneLevel.ToString()] as HIABeepTonesLevelAdjustmentBase).ReCalculateFirmware();

                    // This overload takes no setEnabledPosition argument, so the enabled position
                    // parameter of this method is never forwarded.
                    if (!previousSuppressIndicatorChanges)
                    {
                        (ai.IndicatorMgr.Indicators[IndicatorID.ShortRangeWirelessTestModeSignalWakeIndicator] as IndicatorBase).CalculateAvailableStateAndEnabledPosition((ai.FittingMDA as IFittingMdaV1).PediatricGroup);
                    }
                }
            }
        }

        #endregion

        #region appriopiately update adjustments when memory is switched

        /// <summary>
        /// uses the adjustment name to update the state of the indicator
        /// </summary>
        /// <param name="ai">Audiology Instrument whose indicators are updated</param>
        /// <param name="indicatorToEnable">the name of the indicator to be updated</param>
        /// <param name="setEnabledPosition">whether the enabled position should be updated</param>
        public static void UpdateStateofIndicators(IAudiologyInstrument ai, List<string> indicatorToEnable, bool setEnabledPosition = true)
        {
            //recalculate memory change indicators. This ideally shouldn't be needed, but handle it anyway
            if (indicatorToEnable.Contains("Memory"))
            {
                // The keys are matched exactly and case-sensitively, so "memory" or "Mute " are
                // ignored. Several keys in one list are processed in the order Memory, Mute,
                // Volume, Tinnitus.
                CalculateAvailableStateAndEnabledPositionForMemoryChangeIndicators(ai, setEnabledPosition);
            }

            //recalculate Mute indicator. This ideally shouldn't be needed, but handle it anyway
            if (indicatorToEnable.Contains("Mute"))
            {
                CalculateAvailableStateAndEnabledPositionForMuteIndicator(ai, setEnabledPosition);
            }

            //recalculate Volume indicator. This ideally shouldn't be needed, but handle it anyway
            if (indicatorToEnable.Contains("Volume"))
            {
                // The third argument is always false from this path.
                CalculateAvailableStateAndEnabledPositionForVolumeIndicators(ai, setEnabledPosition, false);
            }

            // recalculate Tinnitus indicator. This ideally shouldn't be needed, but handle it anyway
            if (indicatorToEnable.Contains("Tinnitus"))
            {
                CalculateAvailableStateAndEnabledPositionForTinnitusIndicators(ai, setEnabledPosition);
            }
        }

        /// <summary>
        /// Updates the enable state of the adjustments in a gesture if required when the position changes.
        /// </summary>
        /// <param name="ai">Audiology Instrument which must have the gesture adjustments that is used for memory change in its adjustments</param>
        public static void UpdateEarToEarMemoriesEnableAdjustment(IAudiologyInstrument ai)
        {
            HIAInstrumentAdjustmentBase gestureMemoryChangeE2EAdjustment = null;

            // Only the first gesture mapped to a memory change is used for this setting. Others
            // are handled by the loop below on newer instruments.
            IGestureAdjustment gestureAdj = ai.UserControlManager.GestureAdjustments.FirstOrDefault(g => g.PositionAsUserControlFunction.IsMemoryChange());
            if (gestureAdj != null)
            {
                gestureMemoryChangeE2EAdjustment = gestureAdj.E2EAdjustment as HIAInstrumentAdjustmentBase;
            }
            
            //if E2E memories should be enabled, enable the E2E adjustment of the memory change gesture
            if (gestureMemoryChangeE2EAdjustment != null && EarToEarMemoriesEnablePsuedoChildAdjustmentPosition(ai) == 1)
            {
                //don't fire update so we don't get an infinite loop
                gestureMemoryChangeE2EAdjustment.SetPositionInternally(1);
            }

            //NFMI receivers are skipped
            if (ai.IsFaradayOrNewer() && !ai.IsNFMIReceiver())
            {
                //set all defined memory change gestures to set
                //the gestures that belong to the receiver
                IEnumerable<IGestureE2EAdjustment> gestureE2EAdjs =
                    ai.UserControlManager.GestureAdjustments.Where(gesture => gesture.PositionAsUserControlFunction.IsMemoryChange())
                        .Select(gesture => gesture.E2EAdjustment)
                        .Union(
                            //the gestures that belong to the nfmi transmitter
                            ai.UserControlManager.NFMITransmitterGestureAdjustments.Where(gesture => gesture.PositionAsUserControlFunction.IsMemoryChange())
                                .Select(gesture => gesture.E2EAdjustment)
                        );

                // Union removes the same E2E adjustment if it is shared by a receiver and an NFMI
                // transmitter gesture. Gestures without an E2E adjustment are skipped.
                gestureE2EAdjs.Where(adj => adj != null).ForEach(adj =>
                {
                    // IsSet is assigned before the enabled state is recalculated, so the
                    // recalculation sees the new value.
                    adj.IsSet = true;
                    adj.UpdateEnabledState();
                });
            }
        }

        /// <summary>
        /// Updates the enable state of the gmractive adjustment in a gesture if required when the position changes.
        /// </summary>
        /// <param name="ai">Audiology Instrument which must have the gesture adjustments that is used for memory change in its adjustments</param>
        public static void UpdateEarToEarGMRActiveEnabledAdjustment(IAudiologyInstrument ai)
        {
            // A missing entry or an adjustment of another type leaves everything unchanged.
            if (ai.Adjustments["GMRActiveE2E"] is HIAGMRActiveE2E gmrActiveE2E)
            {
                // This uses each memory's own MemoryEnvironment.
                // EarToEarMemoriesEnablePsuedoChildAdjustmentPosition reads the environment from
                // the fitting MDA instead.
                bool hasAutomaticMemoriesDefined = ai.Memories.Any(memory => memory.MemoryEnvironment.IsAutomaticMemoryEnvironment());

                //The adjacent GMR active event is a memory event for the receiver, so we shouldn't be enabled if we're configuring the receiver
                gmrActiveE2E.Position = hasAutomaticMemoriesDefined && !ai.IsNFMIReceiver() ? 1 : 0;
            }
        }

        public static void UpdateCapSwitchSleepMode(IAudiologyInstrument ai, bool isCapSwitchDisabled)
        {
            if (ai != null)
            {
                // A null instrument returns without effect. A non-HIAInstrument throws on the
                // cast.
                HIAAdjustmentBase capSwithSleepModeAdjustment = ((HIAInstrument)ai).Adjustments["CapSwitchSleepModeEnabled"] as HIAAdjustmentBase;
                if (capSwithSleepModeAdjustment == null)
                {
                    return;
                }

                if (isCapSwitchDisabled)
                {
                    // The position is reset to 0 before the adjustment is locked, so a disabled
                    // cap switch never leaves sleep mode on. Re-enabling does not restore the
                    // previous position.
                    capSwithSleepModeAdjustment.SetPositionInternally(0);
                    capSwithSleepModeAdjustment.SetEnabledInternal(false);
                }
                else
                {
                    capSwithSleepModeAdjustment.SetEnabledInternal(true);
                }
            }
        }

        /// <summary>
        /// Calculates automatic E2E memories accessibility.
        /// The potential outcomes:
        ///  0 - accessible (setter)
        ///  1 - not accessible
        /// -1 - failed to calculate as there was an invalid parameter
        /// </summary>
        /// <param name="ai">Instrument to use</param>
        /// <returns>Either 0, 1, or -1. Please reference above for the details.</returns>
        public static int EarToEarMemoriesEnablePsuedoChildAdjustmentPosition(IAudiologyInstrument ai)
        {
            if (ai != null)
            {
                //test if any automatic memories are defined
                bool hasAutomaticMemoriesDefined = ai.Memories.Any(memory =>
                                                                   ((IFittingMdaV1)ai.FittingMDA).GetMemoryEnvironment(memory.MemoryIndex).IsAutomaticMemoryEnvironment());

                //test for feature support (control)
                bool useMemoryForControlSupported = ai.Definition.SupportsAudiologyFeature(Zenrovio.Hia.Audiology.Definition.AudiologyFeature.UseMemoryForE2EControl);

                //test if memory change is defined
                bool memoryChangeDefined = ai.UserControlManager.IsMemoryChangeEnabled && ai.IsE2EPairAddressValid();

                bool needsE2EMemoryForPhoneStreaming = ai.NeedsE2EMemoryEnabledDueToPhoneStreamingMemory();

                bool isNFMICrossDevice = ai.IsNFMICrosDevice();

                // Any one of the four reasons yields 1, but an NFMI cross device always yields 0.
                // For example, automatic memories on a cross device give 0.
                return (memoryChangeDefined || hasAutomaticMemoriesDefined || useMemoryForControlSupported || needsE2EMemoryForPhoneStreaming) && !isNFMICrossDevice ? 1 : 0;
            }
            // A return of -1 means only that the instrument was null.
            return -1;
        }

        [Obsolete("Please use the extension method off of memory environment of the same name")]
        public static bool IsAutomaticMemoryEnvironment(MemoryEnvironment memoryEnvironment)
        {
            return memoryEnvironment.IsAutomaticMemoryEnvironment();
        }

        /// <summary>
        /// Determines whether the specified memory environment is a 'music genre' memory environment (music classical, music jazz, music vocals, music general)
        /// </summary>
        /// <param name="memoryEnvironment">the memoryEnvironment to check</param>
        /// <returns>TRUE if the memoryEnvironment is a 'music genre' memory environment</returns>
        public static bool IsMusicGenreMemoryEnvironment(MemoryEnvironment memoryEnvironment)
        {
            // Only these four environments count. MusicGeneral is included, and any other
            // music-related environment is not.
            return ((memoryEnvironment == MemoryEnvironment.MusicClassical) ||
                    (memoryEnvironment == MemoryEnvironment.MusicJazz) ||
                    (memoryEnvironment == MemoryEnvironment.MusicVocals) ||
                    (memoryEnvironment == MemoryEnvironment.MusicGeneral));
        }

        /// <summary>
        /// Updates the enable state of the E2E volume control adjustment if required when the position changes.
        /// </summary>
        /// <param name="ai">Audiology Instrument which must have the E2E volume control adjustment in its adjustments</param>
        public static void UpdateEarToEarVolumeControlEnableAdjustment(IAudiologyInstrument ai)
        {
            HIAInstrumentAdjustmentBase dvcVolumeControlAdjustment = ai.Adjustments["E2EVolumeControlEnabled"] as HIAInstrumentAdjustmentBase;
            
            //if the volume control or push button is mixed, enable the E2E volume control
            if (dvcVolumeControlAdjustment != null && EarToEarVolumeControlEnablePsuedoChildAdjustmentPosition(ai) == 1)
            {
                // Unlike UpdateEarToEarVolumeControlAdjustment, this sets Position normally, so
                // change notifications fire.
                dvcVolumeControlAdjustment.Position = 1;
            }
        }

        /// <summary>
        /// Updates the E2E volume control adjustment internally if required when the position changes.
        /// </summary>
        /// <param name="ai">Audiology Instrument which must have the E2E volume control adjustment in its adjustments</param>
        public static void UpdateEarToEarVolumeControlAdjustment(IAudiologyInstrument ai)
        {
            HIAInstrumentAdjustmentBase dvcVolumeControlAdjustment = ai.Adjustments["E2EVolumeControlEnabled"] as HIAInstrumentAdjustmentBase;

            //if the volume control or push button is mixed, enable the E2E volume control
            if (dvcVolumeControlAdjustment != null && EarToEarVolumeControlEnablePsuedoChildAdjustmentPosition(ai) == 1)
            {
                //don't fire update so we don't get an infinite loop
                dvcVolumeControlAdjustment.SetPositionInternally(1);
            }
        }

        /// <summary>
        /// Calcuates primary and secondary controls for volume change.
        /// The potential outcomes:
        ///  0 - PushButton is the primary and DVC is the secondary
        ///  1 - DVC is the primary and PushButton is the secondary
        /// -1 - failed to calculate as there was an invalid parameter
        /// </summary>
        /// <param name="ai">Instrument to use</param>
        /// <returns>Either 0, 1, or -1. Please reference above for the details.</returns>
        public static int EarToEarVolumeControlEnablePsuedoChildAdjustmentPosition(IAudiologyInstrument ai)
        {
            if (ai != null)
            {
                IAdjustment PushButtonMixed = ai.Adjustments["PushButtonMixed"];
                IAdjustment DigitalVolumeControlEnabled = ai.Adjustments["DigitalVolumeControlEnabled"];

                // Either control at position 1 is enough. A missing adjustment counts as not 1,
                // and a non-position adjustment throws on the cast.
                if ((DigitalVolumeControlEnabled != null && ((IPositionAdjustment)DigitalVolumeControlEnabled).Position == 1) ||
                    (PushButtonMixed != null && ((IPositionAdjustment)PushButtonMixed).Position == 1))
                {
                    //if either is mixed, it defaults to 1
                    return 1;
                }

                return 0;
            }
            return -1;
        }

        /// <summary>
        /// Calcuates whether the E2E mute is on based on the push button enable setting.
        /// The potential outcomes:
        ///  0 - allowed
        ///  1 - not allowed
        /// -1 - failed to calculate as there was an invalid parameter
        /// </summary>
        /// <param name="ai">Instrument to use</param>
        /// <returns>Either 0, 1, or -1. Please reference above for the details.</returns>
        public static int EarToEarMuteEnablePsuedoChildAdjustmentPosition(IAudiologyInstrument ai)
        {
            if (ai != null)
            {
                IAdjustment PushAndHoldSwitchPowerOnOffEnabled = ai.Adjustments["PushAndHoldSwitchPowerOnOffEnabled"];

                // A missing adjustment gives 0. Only an exact position of 1 gives 1.
                if (PushAndHoldSwitchPowerOnOffEnabled != null && ((IPositionAdjustment)PushAndHoldSwitchPowerOnOffEnabled).Position == 1)
                {
                    return 1;
                }

                return 0;
            }
            return -1;
        }

        #endregion

        /// <summary>
        /// Updates the audio streaming override setting and the audio streaming microphone state of all the memories on the instrument
        /// after an adjustment affecting the TVS mode has changed.
        /// Doesn't affect telephone memories; memories with a telephone type environment have their override setting turned off.
        /// </summary>
        /// <param name="ai">Hearing aid to set the streaming settings on</param>
        /// <param name="args">Event Args giving the position of the adjustment that just changed, and the adjustment name</param>
        public static void SetAudioStreamingOverride(IAudiologyInstrument ai, HIAAudioStreamingAdjustmentsEventArgs args)
        {
            // Values other than Auto and UserSettable fall through and change nothing.
            switch (args.AdjBeingChanged)
            {
                case AdjustmentAffectingTVSMode.Auto:
                    // Automatic off, at position 0, locks the override at 1 on every non-telephone
                    // memory. The telephone-type check used in the other branches is not needed
                    // here.
                    if (args.NewPosition == 0)
                    {
                        //for all the non 'Telephone' memories - set the override position to 1 and lock it
                        foreach (IMemory mem in ai.GetAllMemories().Where(mem => mem.MemoryEnvironment != MemoryEnvironment.Telephone))
                        {
                            //if the adjustment exists, set the position and lock
                            if (mem.Adjustments["AudioStreamingOverrideEnabled"] != null)
                            {
                                ((IPositionAdjustment)mem.Adjustments["AudioStreamingOverrideEnabled"]).Position = 1;
                                (mem.Adjustments["AudioStreamingOverrideEnabled"] as HIAAdjustmentBase).SetEnabledInternal(false);
                            }
                            //if no microphone streamer is enabled
                            if (!IsAMicrophoneStreamerEnabled(ai))
                            {
                                //set the microphone to default and disable it
                                SetAudioStreamingMicEnabledToDefault(mem, false);
                            }
                        }
                    }
                    else
                    {
                        // Memories whose own environment is Telephone are filtered out. The inner
                        // check still catches other telephone-like environments found through the
                        // memory's environment list.
                        foreach (IMemory mem in ai.GetAllMemories().Where(mem => mem.MemoryEnvironment != MemoryEnvironment.Telephone))
                        {
                            //get the memory's active memory state
                            var activeMemoryState = mem.GetEnvironmentList().First(o => o.MemoryEnvironment == mem.MemoryEnvironment);

                            //determine the value to set the override to (based off of the define state of the memory)
                            if (IsAnyTypeOfTelephone(activeMemoryState.MemoryEnvironment))
                            {
                                //don't allow telephone or telecoil memories to become enabled - telephony memories do not allow side-tones
                                if (mem.Adjustments["AudioStreamingOverrideEnabled"] != null)
                                {
                                    ((IPositionAdjustment)mem.Adjustments["AudioStreamingOverrideEnabled"]).Position = 1;
                                    (mem.Adjustments["AudioStreamingOverrideEnabled"] as HIAAdjustmentBase).SetEnabledInternal(false);
                                }
                                // The microphone is reset only when no microphone streamer is
                                // enabled. Otherwise a streamer's microphone setting is left as it
                                // is.
                                if (!IsAMicrophoneStreamerEnabled(ai))
                                {
                                    //set the microphone to default and disable it
                                    SetAudioStreamingMicEnabledToDefault(mem, false);
                                }
                            }
                            else
                            {
                                //set the adjustment to the default setting, it is locked in an auto streaming memory
                                if (mem.Adjustments["AudioStreamingOverrideEnabled"] != null)
                                {
                                    ((IPositionAdjustment)mem.Adjustments["AudioStreamingOverrideEnabled"]).Position = 0;
                                    (mem.Adjustments["AudioStreamingOverrideEnabled"] as HIAAdjustmentBase).SetEnabledInternal(mem.IsAutoStreamingMemory ? false : true);
                                }
                                if (!IsAMicrophoneStreamerEnabled(ai))
                                {
                                    //set the microphone to default and enable it
                                    SetAudioStreamingMicEnabledToDefault(mem, true);
                                }
                            }
                        }
                    }
                    break;
                case AdjustmentAffectingTVSMode.UserSettable:
                    if (args.NewPosition == 0)
                    {
                        //set all the memories audio streaming override setting to the default and lock the setting on the auto streaming memories
                        foreach (IMemory mem in ai.GetAllMemories().Where(mem => mem.MemoryEnvironment != MemoryEnvironment.Telephone))
                        {
                            //get the memory's active memory state
                            var activeMemoryState = mem.GetEnvironmentList().First(o => o.MemoryEnvironment == mem.MemoryEnvironment);

                            //determine the value to set the override to (based off of the define state of the memory)
                            if (IsAnyTypeOfTelephone(activeMemoryState.MemoryEnvironment))
                            {
                                //don't allow telephone or telecoil memories to become enabled - telephony memories do not allow side-tones
                                if (mem.Adjustments["AudioStreamingOverrideEnabled"] != null)
                                {
                                    ((IPositionAdjustment)mem.Adjustments["AudioStreamingOverrideEnabled"]).Position = 1;
                                    (mem.Adjustments["AudioStreamingOverrideEnabled"] as HIAAdjustmentBase).SetEnabledInternal(false);
                                }


                                if (!IsAMicrophoneStreamerEnabled(ai))
                                {
                                    //set the microphone to default and disable it
                                    SetAudioStreamingMicEnabledToDefault(mem, false);
                                }
                            }
                            else
                            {
                                //set the adjustment to the default setting
                                if (mem.Adjustments["AudioStreamingOverrideEnabled"] != null)
                                {
                                    ((HIAAdjustmentBase)mem.Adjustments["AudioStreamingOverrideEnabled"]).Position = 0;
                                    (mem.Adjustments["AudioStreamingOverrideEnabled"] as HIAAdjustmentBase).SetEnabledInternal(mem.IsAutoStreamingMemory ? false : true); //it is never allowed to be set if in an auto memory
                                }
                                if (!IsAMicrophoneStreamerEnabled(ai))
                                {
                                    SetAudioStreamingMicEnabledToDefault(mem, true);
                                }
                            }
                        }
                    }
                    else
                    {
                        foreach (IMemory mem in ai.GetAllMemories().Where(mem => mem.MemoryEnvironment != MemoryEnvironment.Telephone))
                        {
                            //get the memory's active memory state
                            var activeMemoryState = mem.GetEnvironmentList().First(o => o.MemoryEnvironment == mem.MemoryEnvironment);

                            //determine the value to set the override to (based off of the define state of the memory)
                            if (IsAnyTypeOfTelephone(activeMemoryState.MemoryEnvironment))
                            {
                                //don't allow telephone or telecoil memories to become enabled - telephony memories do not allow side-tones
                                if (mem.Adjustments["AudioStreamingOverrideEnabled"] != null)
                                {
                                    ((IPositionAdjustment)mem.Adjustments["AudioStreamingOverrideEnabled"]).Position = 1;
                                    (mem.Adjustments["AudioStreamingOverrideEnabled"] as HIAAdjustmentBase).SetEnabledInternal(false);
                                }

                                if (!IsAMicrophoneStreamerEnabled(ai))
                                {
                                    //set the microphone to default and disable it
                                    SetAudioStreamingMicEnabledToDefault(mem, false);
                                }
                            }
                            else
                            {
                                //set the adjustment to the default setting and LOCK it
                                if (mem.Adjustments["AudioStreamingOverrideEnabled"] != null)
                                {
                                    ((HIAAdjustmentBase)mem.Adjustments["AudioStreamingOverrideEnabled"]).Position = 0;
                                    (mem.Adjustments["AudioStreamingOverrideEnabled"] as HIAAdjustmentBase).SetEnabledInternal(false);
                                }

                                if (!IsAMicrophoneStreamerEnabled(ai))
                                {
                                    SetAudioStreamingMicEnabledToDefault(mem, true);
                                }
                            }
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Sets the audio streaming microphone adjustment of the memory to its default position and, if requested, sets it as either:
        /// enabled      - the adjustment can be changed
        /// not enabled  - the adjustment is locked
        /// null         - the enabled state is left as it is
        /// </summary>
        /// <param name="memory">memory to set the audio streaming microphone on</param>
        /// <param name="enable">set if the adjustment is enabled or disabled, or null to leave it as it is</param>
        /// <returns>state of the adjustment after calculations, -1 if the memory has no such adjustment</returns>
        public static int SetAudioStreamingMicEnabledToDefault(IMemory memory, bool? enable)
        {
            HIAAudioStreamingMicrophoneEnabledPerMemory audioStreamingMicEnabled = memory.Adjustments["AudioStreamingMicrophoneEnabledPerMemory"] as HIAAudioStreamingMicrophoneEnabledPerMemory;
            if (audioStreamingMicEnabled != null)
            {
                // The default position is applied before the enabled state is changed, so a locked
                // adjustment still ends at its default.
                int result = audioStreamingMicEnabled.SetToDefaultPosition();
                if (enable != null)
                {
                    // A null value skips this step and leaves the current enabled state.
                    audioStreamingMicEnabled.SetEnabledInternal((bool)enable);
                }

                return result;
            }
            // A return of -1 means only that the adjustment is missing or of another type. No
            // default is applied.
            return -1;
        }

        /// <summary>
        /// Sets the audio streaming microphone to default attenuation level
        /// </summary>
        /// <param name="ai">hearing instrument to set the attenuation to</param>
        public static void SetHearingAidMicWhileStreamingAdjustmentToDefault(IAudiologyInstrument ai)
        {
            //if the memory is not dirty, the microphone attenuation is not set back, so just set it when we switch
            IInstrumentAdjustment audioStreamingMic = ai.Adjustments["AccessoryStreamingMicrophoneAttenuation"] as IInstrumentAdjustment;
            ((IPositionAdjustment)audioStreamingMic).Position = ((List<double>)((IAdjustment)audioStreamingMic).Taper).IndexOf(0d);
        }

        /// <summary>
        /// Resets the power level setting of an OPAL or Denver instrument brought into the fitting and adjusts the remote control
        /// or audio streaming settings where needed
        /// </summary>
        /// <param name="ai">Instrument to fix</param>
        /// <returns>the kind of change that was forced on the instrument</returns>
        public static ForcedChangeType OpalDenverFixAidWhenBroughtIntoFitting(IAudiologyInstrument ai)
        {
            // The result only moves forward. It goes from NotChanged to Downgraded once the power
            // level is reset, then to Upgraded if a remote control or streaming adjustment is also
            // forced.
            ForcedChangeType forcedChange = ForcedChangeType.FLEXNotChanged;
            // The direct cast means only HIAInstrument instances are accepted. Any other
            // IAudiologyInstrument throws InvalidCastException here.
            var hiaai = ((HIAInstrument)ai);
            //get the current power level setting
            double result = hiaai.GetParamValue(MemoryTypeID.UserPreferences, ParamIdentifier.ACOUSTIC_TEST_GAIN_SETTING_FLEX);

            //if the power level is already 0, there is nothing to do
            if (result == 0) return forcedChange;

            //set the power level to 0
            hiaai.SetParamValue(MemoryTypeID.UserPreferences, ParamIdentifier.ACOUSTIC_TEST_GAIN_SETTING_FLEX, 0);
            //notify a forced change to the front end
            forcedChange = ForcedChangeType.FLEXWhenInstrumentDowngraded;

            // These reads pass 0 as an extra argument, while the power level read above passes
            // none. They are compared against exact values 1 and 0 below.
            double remoteSteering = hiaai.GetParamValue(MemoryTypeID.AudioStreaming, ParamIdentifier.REMOTE_STEERING_MODE_MT, 0);
            double pbm = hiaai.GetParamValue(MemoryTypeID.AudioStreaming, ParamIdentifier.CTRL_PB_M_BL, 0);
            // Only when the push button is in mode one, remote steering is off, and audio
            // streaming is enabled in mode one does the remote control or streaming mode need
            // adjusting. Any other combination leaves those adjustments untouched, but the power
            // level reset above still stands.
            if (pbm == 1 && remoteSteering == 0 &&
                ((IPositionAdjustment)ai.Adjustments["AudioStreamingEnabled"]).Position == 1 &&
                ((IPositionAdjustment)ai.Adjustments["AudioStreamingMode"]).Position == 1)
            {
                // With the remote control enabled, the special feature is moved to position 2.
                // With it disabled, streaming mode falls back to 0 instead. Either change upgrades
                // the reported result from Downgraded to Upgraded.
                if (ai.Adjustments["RemoteControlEnabled"] != null && ((IPositionAdjustment)ai.Adjustments["RemoteControlEnabled"]).Position == 1)
                {
                    if (ai.Adjustments["RemoteControlSpecialFeature"] != null &&
                        ((IPositionAdjustment)ai.Adjustments["RemoteControlSpecialFeature"]).Position != 2)
                    {
                        ((IPositionAdjustment)ai.Adjustments["RemoteControlSpecialFeature"]).Position = 2;
                        // This is reported only if the special feature actually changed. If it was
                        // already at 2, the result stays Downgraded.
                        forcedChange = ForcedChangeType.FLEXWhenInstrumentUpgraded;
                    }
                }
                else
                {
                    ((IPositionAdjustment)ai.Adjustments["AudioStreamingMode"]).Position = 0;
                    forcedChange = ForcedChangeType.FLEXWhenInstrumentUpgraded;
                }
            }
            // This is reached only when the power level was nonzero, so listeners are notified
            // once after every parameter write. The early return above skips the notification
            // because nothing was written.
            hiaai.FireParameterDataChanged();
            return forcedChange;
        }
    }
}
