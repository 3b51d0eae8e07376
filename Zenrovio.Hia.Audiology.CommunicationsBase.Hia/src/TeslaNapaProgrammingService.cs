/*
 * Plays indicator tones, steady test tones and custom tone bursts on a hearing instrument, and
 * extends the base service's firmware-download restore list and feature check. An indicator tone
 * is played by mapping the requested sequence to a memory block, copying that block's parameters
 * into SAApplicationConfiguration, setting the external level flag, and then calling
 * PlayIndicator. Custom tones follow a fixed order. First, tone generator entries in
 * LocTxCtrlLongMem from index 180 upward are written as ToneSpecifications. Next, the custom-tone
 * control values in SAApplicationConfiguration are written as AlgorithmControlArea_A, and only
 * then is the PlayCustomTones burst triggered. Parameter values are set on the instrument model
 * first, and WriteToDevice then captures and sends a write transaction for one content type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Hia.Audiology.BestFit;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.CommunicationsBase;
using Zenrovio.Hia.Audiology.Data;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Engineering;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Data;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.FirmwareCommunications;
using Zenrovio.Hia.Engineering.Instrument;
using Zenrovio.Hia.Engineering.InstrumentCommunications;
using Zenrovio.Translation;

namespace Zenrovio.Hia.Audiology.CommunicationsBase.Hia
{
    /// <summary>
    /// Tesla Napa Hearing Instrument Programming class.
    /// </summary>
    public class TeslaNapaProgrammingService : TeslaProgrammingService
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TeslaNapaProgrammingService" /> class.
        /// </summary>
        /// <param name="programmingService">The programming service.</param>
        /// <param name="instrumentProgrammer">The instrument programmer.</param>
        public TeslaNapaProgrammingService(HIAProgrammingService programmingService, InstrumentProgrammer instrumentProgrammer) : base(programmingService, instrumentProgrammer)
        {
        }


        /// <summary>
        /// Copies every parameter defined in the tone's memory block into
        /// SAApplicationConfiguration under the same identifier, so the indicator plays with the
        /// settings stored for that tone type.
        /// </summary>
        private void PlaySSIToneSetParams(Side side, HIAInstrument hia, HiaAudiologyInstrumentHandle hiaHandle, ToneSequenceType toneSequenceType)
        {
            // The block comes from the tone-type mapping below; for example,
            // PowerOnFactoryProgramming reads from PowerOnTone.
            MemoryTypeID memoryType = GetIndicatorParametersMemoryName(hia, toneSequenceType);

            // Only the identifiers come from the firmware definition's parameter list; the values
            // themselves are read from the instrument model inside the loop.
            IEnumerable<ParamIdentifier> paramIds = ((EngineeringInstrument)hia).FirmwareData.GetParameterCollection(memoryType).ParameterDefinitionList.Select(p => p.ParameterIdentifier);

            foreach (ParamIdentifier paramId in paramIds)
            {
                var value = hia.GetParamValue(memoryType, paramId);
                // The value goes into SAApplicationConfiguration under the identifier it had in
                // the source block; the source block itself is left unchanged.
                hia.SetParamValue(MemoryTypeID.SAApplicationConfiguration, paramId, value);
            }

            // Set after the copy, so this value wins even if the source block defines
            // UsesExternalLevel with a different value.
            hia.SetParamValue(MemoryTypeID.SAApplicationConfiguration, ParamIdentifier.UsesExternalLevel, (double)1);
        }

        /// <summary>
        /// The parameter copy runs before PlayIndicator, so the indicator is started only after its
        /// settings are in place on the model.
        /// </summary>
        private void PlaySSITone(Side side, HIAInstrument hia, HiaAudiologyInstrumentHandle hiaHandle, ToneSequenceType toneSequenceType)
        {
            PlaySSIToneSetParams(side, hia, hiaHandle, toneSequenceType);
            PlayIndicator(side, hiaHandle, toneSequenceType);
        }


        /// <summary>
        /// Maps a tone type to the memory block holding its indicator settings. Several types share
        /// one block; for example, PowerOff, EnteringFactoryProgramming and ExitingBTPairing all
        /// use PowerOffTone. The types grouped at the end return the -1 sentinel, and any type not
        /// named throws ArgumentOutOfRangeException.
        /// </summary>
        private MemoryTypeID GetIndicatorParametersMemoryName(HIAInstrument hia, ToneSequenceType toneSequenceType)
        {
            // Sentinel value, returned unchanged by the cases that only break.
            MemoryTypeID memoryType = (MemoryTypeID)(-1);

            switch (toneSequenceType)
            {
                case ToneSequenceType.PowerOn:
                case ToneSequenceType.PowerOnFactoryProgramming:
                case ToneSequenceType.PowerOnOffTransitionToBTPairing:
                    memoryType = MemoryTypeID.PowerOnTone;
                    break;
                case ToneSequenceType.PowerOff:
                case ToneSequenceType.EnteringFactoryProgramming:
                case ToneSequenceType.ExitingBTPairing:
                    memoryType = MemoryTypeID.PowerOffTone;
                    break;
                case ToneSequenceType.PlayandPauseOrAnswerCall:
                case ToneSequenceType.ChangeOrEndTwoCallsFactoryProgramming:
                    memoryType = MemoryTypeID.RemoteControlAnswer;
                    break;
                case ToneSequenceType.VolumeUp:
                    memoryType = MemoryTypeID.RemoteControlMaxVolume;
                    break;
                case ToneSequenceType.ProgramButtonTone:
                case ToneSequenceType.ProgramVolumeControlButtonTone:
                    memoryType = MemoryTypeID.ProgramPushbuttonTone;
                    break;
                case ToneSequenceType.ButtonTone:
                    memoryType = MemoryTypeID.PushbuttonTone;
                    break;
                case ToneSequenceType.SuccessPairAid:
                    // Position 3 of the RemoteControlSpecialFeature adjustment selects the
                    // assistant-mode block. The cast runs before ?., so a null adjustment yields a
                    // null Position, which compares unequal to 3 and falls through to
                    // RemoteControlPower.
                    if (((IPositionAdjustment)((AudiologyInstrumentBase)hia).Adjustments["RemoteControlSpecialFeature"])?.Position == 3)
                        memoryType = MemoryTypeID.RemoteControlAssistantMode;
                    else
                        memoryType = MemoryTypeID.RemoteControlPower;
                    break;
                case ToneSequenceType.HoldAididentify:
                    memoryType = MemoryTypeID.RemoteControlPowerGlow;
                    break;
                case ToneSequenceType.ConnectTwoCalls:
                case ToneSequenceType.SinglePairStreamConnected:
                    memoryType = MemoryTypeID.RemoteControlPhoneAnswer;
                    break;
                case ToneSequenceType.ListenPauseCallHold:
                case ToneSequenceType.ListenPauseCallHoldInSinglePair:
                    memoryType = MemoryTypeID.RemoteControlPhoneEndHold;
                    break;
                case ToneSequenceType.PowerButton:
                case ToneSequenceType.SyncedPhoneCallSuccess:
                    memoryType = MemoryTypeID.RemoteControlBTOnConfirmationTone;
                    break;
                case ToneSequenceType.SyncedPhoneCallFail:
                case ToneSequenceType.BluetoothFailNoPairing:
                    memoryType = MemoryTypeID.RemoteControlBTOffConfirmationTone;
                    break;
                case ToneSequenceType.BluetoothFailWrongPairPartner:
                    memoryType = MemoryTypeID.RemoteControlBTFail;
                    break;
                case ToneSequenceType.BTPairTimeout:
                    memoryType = MemoryTypeID.RemoteControlBTPairTimeout;
                    break;
                case ToneSequenceType.FactoryMode:
                case ToneSequenceType.VADResultMoreNoise:
                    memoryType = MemoryTypeID.FactoryModeTone;
                    break;
                case ToneSequenceType.BluetoothOn:
                    memoryType = MemoryTypeID.TwoNotePowerOnPowerOffTone1;
                    break;
                case ToneSequenceType.BluetoothOff:
                    memoryType = MemoryTypeID.TwoNotePowerOnPowerOffTone2;
                    break;
                case ToneSequenceType.Drop:
                    memoryType = MemoryTypeID.DropTone;
                    break;
                case ToneSequenceType.DropFromLowBattery:
                    memoryType = MemoryTypeID.LowBatteryDropTone;
                    break;
                case ToneSequenceType.DropFromSilentAuto:
                    memoryType = MemoryTypeID.SilentAutoDropTone;
                    break;
                case ToneSequenceType.TCAutoOff:
                    memoryType = MemoryTypeID.AutoOffReminderToneForTC;
                    break;
                case ToneSequenceType.BatteryWarning1:
                    memoryType = MemoryTypeID.BatteryHighWarningTone;
                    break;
                case ToneSequenceType.BatteryWarning2:
                    memoryType = MemoryTypeID.BatteryIntermediateWarningTone;
                    break;
                case ToneSequenceType.BatteryWarning3:
                    memoryType = MemoryTypeID.BatteryLowWarningTone;
                    break;
                case ToneSequenceType.EqTone:
                    memoryType = MemoryTypeID.EqTone;
                    break;
                case ToneSequenceType.ChargerOn:
                case ToneSequenceType.ChargerOffDetect:
                    memoryType = MemoryTypeID.ChgTone;
                    break;
                case ToneSequenceType.ChargerOff:
                case ToneSequenceType.ChargerOnDetect:
                    memoryType = MemoryTypeID.ChgToneOffDetect;
                    break;
                case ToneSequenceType.SERIndicatorTone:
                    memoryType = MemoryTypeID.SEROOTB;
                    break;
                // These types have no indicator block and return the sentinel rather than
                // throwing.
                case ToneSequenceType.None:
                case ToneSequenceType.PlayCustomTones:
                case ToneSequenceType.DropPower:
                case ToneSequenceType.SetCustomFavCacheLocation:
                case ToneSequenceType.CompleteCalibration:
                case ToneSequenceType.DisableBatteryWarningChirp1:
                case ToneSequenceType.DisableBatteryWarningChirp2:
                case ToneSequenceType.DisableBatteryWarningChirp3:
                case ToneSequenceType.DisableBatteryWarningChirp1And2:
                case ToneSequenceType.DisableBatteryWarningChirp1And3:
                case ToneSequenceType.DisableBatteryWarningChirp2And3:
                case ToneSequenceType.DisableBatteryWarningChirp1And2And3:
                case ToneSequenceType.BatteryStatusBattery5Chirp:
                case ToneSequenceType.BatteryStatusBattery4Chirp:
                case ToneSequenceType.BatteryStatusBattery3Chirp:
                case ToneSequenceType.BatteryStatusBattery2Chirp:
                case ToneSequenceType.BatteryStatusBattery1Chirp:
                case ToneSequenceType.BatteryStatusBattery0ChirpInfinite:
                    break;
                default:
                    // Reached for any enum value not named in the cases above.
                    throw new ArgumentOutOfRangeException("toneSequenceType", toneSequenceType, null);
            }
            return memoryType;
        }


        /// <summary>
        /// Plays the tone sequences and indicators on the instrument.
        /// </summary>
        /// <param name="side">The side.</param>
        /// <param name="audiologyHandle">The audiology handle.</param>
        /// <param name="ai">The ai.</param>
        /// <param name="toneSequence">The tone sequence.</param>
        public override void GenerateToneSequence(Side side, IAudiologyInstrumentHandle audiologyHandle, IAudiologyInstrument ai, ToneSequence toneSequence)
        {
            // Converted before the switch, so the conversion runs even for sequences that the
            // switch then rejects.
            ToneSequenceType toneSequenceType = _ProgrammingService.ConvertToneSequenceTypes(toneSequence);
            // Direct casts: a handle or instrument of another type throws InvalidCastException
            // here, before the switch is reached.
            HiaAudiologyInstrumentHandle hiaHandle = (HiaAudiologyInstrumentHandle)audiologyHandle;
            HIAInstrument hia = (HIAInstrument)ai;
            
            switch (toneSequence)
            {
                case ToneSequence.PowerOn:
                case ToneSequence.PowerOff:
                case ToneSequence.PlayandPauseOrAnswerCall:
                case ToneSequence.VolumeUp:
                case ToneSequence.HoldAididentify:
                case ToneSequence.BatteryWarning1:
                case ToneSequence.BatteryWarning2:
                case ToneSequence.BatteryWarning3:
                case ToneSequence.BluetoothOn:
                case ToneSequence.BluetoothOff:
                case ToneSequence.ConnectTwoCalls:
                case ToneSequence.ListenPauseCallHold:
                case ToneSequence.PowerButton:
                case ToneSequence.SyncedPhoneCallFail:
                case ToneSequence.SyncedPhoneCallSuccess:
                case ToneSequence.BluetoothFailWrongPairPartner:
                case ToneSequence.BluetoothFailNoPairing:
                case ToneSequence.BTPairTimeout:
                case ToneSequence.ButtonTone:
                case ToneSequence.ProgramButtonTone:
                case ToneSequence.Drop:
                case ToneSequence.DropFromLowBattery:
                case ToneSequence.DropFromSilentAuto:
                case ToneSequence.ChargerOn:
                case ToneSequence.ChargerOff:
                case ToneSequence.TCAutoOff:
                case ToneSequence.EqTone:
                case ToneSequence.FactoryMode:
                case ToneSequence.SERIndicatorTone:
                case ToneSequence.PowerOnOffTransitionToBTPairing:
                case ToneSequence.ExitingBTPairing:
                case ToneSequence.SuccessPairAid:
                case ToneSequence.SinglePairStreamConnected:
                case ToneSequence.ListenPauseCallHoldInSinglePair:
                    // Every listed sequence shares this one path; the only difference is the
                    // memory block chosen from the converted type.
                    PlaySSITone(side, hia, hiaHandle, toneSequenceType);
                    break;

                default:
                    // Any sequence not in the list above is rejected with NotSupportedException.
                    throw new NotSupportedException("Unsupported Tone Sequence " + toneSequence);
            }
        }

        /// <summary>
        /// Starts or stops the continuous tone generator, using the frequency and level stored on
        /// the firmware definition support. A null handle or a null support object returns without
        /// doing anything; a support object of another type throws at the cast.
        /// </summary>
        public override void GenerateTone(IAudiologyInstrumentHandle audiologyHandle, bool turnOn, IAudiologyInstrument aiOverride = null)
        {
            if (audiologyHandle == null) return;

            HiaAudiologyInstrumentHandle hiaHandle = (HiaAudiologyInstrumentHandle)audiologyHandle;
            TeslaNapaFirmwareDefinitionSupport fwDef = (TeslaNapaFirmwareDefinitionSupport)hiaHandle.FirmwareDefinitionSupport;

            if (fwDef == null) return;

            // Fetched before the branch because starting and stopping both go through the same
            // firmware commands.
            IFirmwareCommands firmwareCommands = _instrumentProgrammer.GetFirmwareCommands(hiaHandle.EngineeringHandle);

            if (turnOn)
            {
                // aiOverride lets the caller choose which instrument's translator converts the
                // level; otherwise the handle's own audiology instrument is used.
                var ai = aiOverride ?? ((HiaAudiologyInstrumentHandle)audiologyHandle).HIAFirmwareDefinitionSupport.AudiologyInstrument;
                EngineeringInstrument instrument = ((HIAInstrument)ai).EngineeringInstrument;
                // Convert.ToInt32 rounds the converted level to the nearest integer and Math.Abs
                // makes it positive; for example, -12.6 becomes -13 and then 13.
                int toneLevel = Math.Abs(Convert.ToInt32(instrument.AcousticParameterTranslator.ConvertToneLevelFromAcousticToDigital(fwDef.ToneGeneratorLevel, fwDef.ToneGeneratorFrequency, true, true, true)));
                // Clamps the level to at least 1: a converted level of -0.4 rounds to 0 and would
                // otherwise be sent as 0.
                toneLevel = Math.Max(1, toneLevel);
                firmwareCommands.StartTone(fwDef.ToneGeneratorFrequency, toneLevel);
            }
            else
            {
                // Stopping needs no level, so the instrument lookup and level conversion are
                // skipped.
                firmwareCommands.StopTone();
            }
        }

        [Obsolete("Tone duration and ramp duration are deprecated and not available in newer devices. Use the version of the method that does not contain those parameters (which is hard-coded to 192 ms and 32 ms respectively).")]
        public override void GenerateCustomTone(IAudiologyInstrumentHandle audiologyHandle, double toneDuration, double rampDuration, int frequency, double level, double interStimulusTime, int minSeqCount, bool pulsed)
        {
            // Throws whatever the arguments are; callers must use the overload without duration
            // parameters.
            throw new NotSupportedException("GenerateCustomTone with tone and ramp durations are not supported on Napa and forward instruments.");
        }

        /// <summary>
        /// Plays one custom tone at the given frequency and acoustic level. It loads entry 180 of
        /// the tone generator table, sets the custom-tone controls, writes both content types,
        /// triggers PlayCustomTones and waits until the aid is not busy. A null handle returns
        /// without doing anything.
        /// </summary>
        public override void GenerateCustomTone(IAudiologyInstrumentHandle audiologyHandle, int frequency, double level, double interStimulusTime, int minSeqCount, bool pulsed)
        {
            if (audiologyHandle == null) return;

            // For example, 250 ms becomes 0.25.
            var pauseTime = interStimulusTime / 1000; //Given in milliseconds, need to convert to seconds for fw.
            // The instrument always comes from the handle; unlike GenerateTone, this method takes
            // no override.
            var ai = ((HiaAudiologyInstrumentHandle)audiologyHandle).HIAFirmwareDefinitionSupport.AudiologyInstrument;
            EngineeringInstrument instrument = (EngineeringInstrument)(HIAInstrument)ai;
            var hiaHandle = ((HiaAudiologyInstrumentHandle)audiologyHandle);
            InstrumentHandle engineeringHandle = hiaHandle.EngineeringHandle;
            var hia = (HIAInstrument) ai;
            var icmd = _instrumentProgrammer.GetInstrumentCommand(engineeringHandle, instrument);

            //Set tone level for Napa
            var toneData = icmd.ToneGeneratorCommandFactory();
            // The level later sent to the firmware is read back from toneDef.LevelInDBFS, which
            // holds the converted levelInFs.
            var toneDef = toneData.ToneFactory(frequency, pulsed);
            // Converts the requested acoustic level at this frequency into a digital full-scale
            // level, using the same flags as GenerateTone.
            var levelInFs = instrument.AcousticParameterTranslator.ConvertToneLevelFromAcousticToDigital(level, frequency, true, true, true);
            // The gap between the two levels is stored as the acoustic sensitivity; for example, a
            // level of 70 converted to -30 gives 100.
            var acSensBased = level - levelInFs;

            toneDef.AcousticSensitivity = acSensBased;
            toneDef.LevelInDBFS = levelInFs;
            toneDef.LevelInDBSPL = level;

            // The DSP channel is derived from the frequency and stored with the tone entry.
            int dspChannel = ((AudiologyInstrumentBase)hia).GetDSPChannelFromFrequency(frequency);

            //Minimum sequence counts
            int minSeqCountForFirmware = minSeqCount > 0 ? minSeqCount - 1 : 0;

            //Set the Tone Generator Parameters.
            instrument.SetParamValue(MemoryTypeID.LocTxCtrlLongMem, ParamIdentifier.ToneGeneratorToneFreq, 180, frequency);
            // Entry 180 is the one that PlayCustomToneParameterIndex points to below; modulation
            // frequency and pulse width are set to 0 for this entry.
            instrument.SetParamValue(MemoryTypeID.LocTxCtrlLongMem, ParamIdentifier.ToneGeneratorToneModulationFreq, 180, 0);
            instrument.SetParamValue(MemoryTypeID.LocTxCtrlLongMem, ParamIdentifier.ToneGeneratorPulseWidth, 180, 0);
            instrument.SetParamValue(MemoryTypeID.LocTxCtrlLongMem, ParamIdentifier.ToneGeneratorDspChannel, 180, dspChannel);
            instrument.SetParamValue(MemoryTypeID.LocTxCtrlLongMem, ParamIdentifier.ToneGeneratorCarryoverFreq, 180, 31);//Dead freq for Napa

            //Custom tone times and overrides.
            instrument.SetParamValue(MemoryTypeID.SAApplicationConfiguration, ParamIdentifier.UsesExternalLevel, 1);
            instrument.SetParamValue(MemoryTypeID.SAApplicationConfiguration, ParamIdentifier.PlayCustomTonesRight, 0);
            instrument.SetParamValue(MemoryTypeID.SAApplicationConfiguration, ParamIdentifier.PlayCustomTonesLeft, 0);
            // The repeat count is one less than minSeqCount; for example, 3 gives 2, and 0 or a
            // negative count gives 0.
            instrument.SetParamValue(MemoryTypeID.SAApplicationConfiguration, ParamIdentifier.PlayCustomTonesRepeat, minSeqCountForFirmware);
            // Seconds, from the conversion above.
            instrument.SetParamValue(MemoryTypeID.SAApplicationConfiguration, ParamIdentifier.PlayCustomTonesInterTonePause, pauseTime);
            instrument.SetParamValue(MemoryTypeID.SAApplicationConfiguration, ParamIdentifier.PlayCustomToneTonesPerSide, 1);
            instrument.SetParamValue(MemoryTypeID.SAApplicationConfiguration, ParamIdentifier.LowPowerInWarningTimes, 1);
            // Must match the table entry written above, so entry 180 is the tone that plays.
            instrument.SetParamValue(MemoryTypeID.SAApplicationConfiguration, ParamIdentifier.PlayCustomToneParameterIndex, 180);
            // The digital full-scale level is sent here, not the requested SPL value.
            instrument.SetParamValue(MemoryTypeID.SAApplicationConfiguration, ParamIdentifier.PlayCustomToneExternalSPLPressureLevelInDB, toneDef.LevelInDBFS);

            // The tone table is written first without forcing; the control area is then written
            // with ControlForce before the trigger, so the firmware has both when PlayCustomTones
            // starts.
            WriteToDevice(
                hiaHandle,
                ai.Side,
                InstrumentContentTypes.ToneSpecifications,
                false);

            WriteToDevice(
                hiaHandle,
                ai.Side,
                InstrumentContentTypes.AlgorithmControlArea_A,
                true);

            IFirmwareCommands firmwareCommands = _instrumentProgrammer.GetFirmwareCommands(engineeringHandle);
            // Triggered only after both writes, so the burst uses the new table entry and
            // controls.
            firmwareCommands.TriggerBurstToneSequence(ToneSequenceType.PlayCustomTones);

            // Blocks until the aid reports not busy, passing spans of 5 s and 200 ms.
            firmwareCommands.WaitForNotBusy(TimeSpan.FromSeconds(5), TimeSpan.FromMilliseconds(200));

        }

        /// <summary>
        /// Plays one tone from a table of custom frequencies. With ToneIndexToPlay 0 it writes
        /// every frequency to consecutive entries from 180; for example, 500, 1000 and 2000 Hz go
        /// to 180, 181 and 182. With a later index it only rewrites the controls and plays entry
        /// 180 plus that index, relying on a table written by an earlier index-0 call.
        /// </summary>
        public override void GenerateCustomToneSequence(IAudiologyInstrumentHandle audiologyHandle, CustomToneSequence customTones)
        {
            if (audiologyHandle == null) return;

            var ai = ((HiaAudiologyInstrumentHandle)audiologyHandle).HIAFirmwareDefinitionSupport.AudiologyInstrument;
            EngineeringInstrument instrument = (EngineeringInstrument)(HIAInstrument)ai;
            var hiaHandle = ((HiaAudiologyInstrumentHandle)audiologyHandle);
            InstrumentHandle engineeringHandle = hiaHandle.EngineeringHandle;
            var hia = (HIAInstrument)ai;

            // The level is converted at the frequency being played, so ToneIndexToPlay must be a
            // valid index into SetupToneFrequencies; an invalid index fails here, before anything
            // is set.
            var toneLevelInDbfs = instrument.AcousticParameterTranslator.ConvertToneLevelFromAcousticToDigital(customTones.AcousticLevel, customTones.SetupToneFrequencies[customTones.ToneIndexToPlay], true, true, true);
            // Only index 0 reloads the table, so stepping through indices 0, 1 and 2 writes the
            // tone specifications once.
            if (customTones.ToneIndexToPlay == 0)
            {
                // Start of the table; it must stay in step with the 180 used for
                // PlayCustomToneParameterIndex below.
                int parameterValueIndex = 180;
                foreach (var frequency in customTones.SetupToneFrequencies)
                {
                    var dspChannel = ((AudiologyInstrumentBase)hia).GetDSPChannelFromFrequency(frequency);
                    instrument.SetParamValue(MemoryTypeID.LocTxCtrlLongMem, ParamIdentifier.ToneGeneratorToneFreq, parameterValueIndex, frequency);
                    instrument.SetParamValue(MemoryTypeID.LocTxCtrlLongMem, ParamIdentifier.ToneGeneratorToneModulationFreq, parameterValueIndex, 0);
                    instrument.SetParamValue(MemoryTypeID.LocTxCtrlLongMem, ParamIdentifier.ToneGeneratorPulseWidth, parameterValueIndex, 0);
                    instrument.SetParamValue(MemoryTypeID.LocTxCtrlLongMem, ParamIdentifier.ToneGeneratorDspChannel, parameterValueIndex, dspChannel);
                    // Same carryover value as in the single-tone path.
                    instrument.SetParamValue(MemoryTypeID.LocTxCtrlLongMem, ParamIdentifier.ToneGeneratorCarryoverFreq, parameterValueIndex, 31);
                    parameterValueIndex += 1;
                }
                // Written without forcing, as in GenerateCustomTone.
                WriteToDevice(hiaHandle, ai.Side, InstrumentContentTypes.ToneSpecifications, false);
            }

            instrument.SetParamValue(MemoryTypeID.SAApplicationConfiguration, ParamIdentifier.UsesExternalLevel, 1);

            instrument.SetParamValue(MemoryTypeID.SAApplicationConfiguration, ParamIdentifier.PlayCustomTonesRight, 0);
            instrument.SetParamValue(MemoryTypeID.SAApplicationConfiguration, ParamIdentifier.PlayCustomTonesLeft, 0);
            // InfiniteRepeat sends 0; otherwise the count is one less than TimesToPlayTone, so 4
            // gives 3 and 1 gives 0.
            instrument.SetParamValue(MemoryTypeID.SAApplicationConfiguration, ParamIdentifier.PlayCustomTonesRepeat, customTones.InfiniteRepeat ? 0 : customTones.TimesToPlayTone - 1);
            // RepeatDelay is passed as given, without the millisecond-to-second division done in
            // GenerateCustomTone.
            instrument.SetParamValue(MemoryTypeID.SAApplicationConfiguration, ParamIdentifier.PlayCustomTonesInterTonePause, customTones.RepeatDelay);
            instrument.SetParamValue(MemoryTypeID.SAApplicationConfiguration, ParamIdentifier.PlayCustomToneTonesPerSide, 1);
            instrument.SetParamValue(MemoryTypeID.SAApplicationConfiguration, ParamIdentifier.LowPowerInWarningTimes, 1);
            // Selects the entry to play; for example, ToneIndexToPlay 2 selects entry 182.
            instrument.SetParamValue(MemoryTypeID.SAApplicationConfiguration, ParamIdentifier.PlayCustomToneParameterIndex, 180 + customTones.ToneIndexToPlay);
            instrument.SetParamValue(MemoryTypeID.SAApplicationConfiguration, ParamIdentifier.PlayCustomToneExternalSPLPressureLevelInDB, toneLevelInDbfs);
            // The control area is forced only on the index-0 call, which also rewrote the table;
            // later indices send it without ControlForce.
            WriteToDevice(hiaHandle, ai.Side, InstrumentContentTypes.AlgorithmControlArea_A, customTones.ToneIndexToPlay == 0);
            IFirmwareCommands firmwareCommands = _instrumentProgrammer.GetFirmwareCommands(engineeringHandle);
            // The second argument is 0 for infinite repeat and 1 otherwise. It is what separates
            // InfiniteRepeat from a single play, since both can send a repeat count of 0.
            firmwareCommands.TriggerBurstToneSequence(ToneSequenceType.PlayCustomTones, customTones.InfiniteRepeat ? 0 : 1);

            // Waiting is skipped for infinite repeat and whenever WaitForAid is false; the second
            // span here is 70 ms, rather than the 200 ms used for a single custom tone.
            if (!customTones.InfiniteRepeat && customTones.WaitForAid)
            {
                firmwareCommands.WaitForNotBusy(TimeSpan.FromSeconds(5), TimeSpan.FromMilliseconds(70));                
            }
        }

        /// <summary>
        /// Builds a write transaction for one content type on one side and hands it to the
        /// programming service. Every write is sole, all-permanent and synchronous, and forceWrite
        /// adds ControlForce.
        /// </summary>
        private void WriteToDevice(HiaAudiologyInstrumentHandle hiaHandle, Side side, InstrumentContentTypes contentTypes, bool forceWrite)
        {
            InstrumentWriteOptions options = InstrumentWriteOptions.TypeSole | InstrumentWriteOptions.TypeAllPermanent | InstrumentWriteOptions.ControlSync;
            if (forceWrite)
            {
                options |= InstrumentWriteOptions.ControlForce;
            }
            var transactionInstructions = new WriteTransactionInstructions(side, contentTypes, options);
            // The transaction is captured from the handle's current state, so parameters must
            // already be set on the model before this call.
            IInstrumentWriteTransaction instrumentWriteTransaction = hiaHandle.FirmwareDefinitionSupport.CaptureInstrumentWriteTransaction(hiaHandle, transactionInstructions);
            _ProgrammingService.WriteTransaction(hiaHandle, instrumentWriteTransaction);
        }

        /// <summary>
        /// Adds more memory blocks to the save-and-restore set the base class builds for a hybrid
        /// download. LocTxCtrlLongMem, the tone generator table written by the custom-tone methods,
        /// is among them.
        /// </summary>
        public override FirmwareRestoreParameters HybridDlMemBlocksToSaveRestore(HiaAudiologyInstrumentHandle aidOnWireState, FirmwareConfig dlFwConfig)
        {
            // The base entries come first; this override only appends to them.
            FirmwareRestoreParameters firmwareRestoreParameters = base.HybridDlMemBlocksToSaveRestore(aidOnWireState, dlFwConfig);

            firmwareRestoreParameters.Add(aidOnWireState.FirmwareDefinition, MemoryTypeID.PAControlLong);
            firmwareRestoreParameters.Add(aidOnWireState.FirmwareDefinition, MemoryTypeID.PBControlLong);
            firmwareRestoreParameters.Add(aidOnWireState.FirmwareDefinition, MemoryTypeID.PCControlLong);
            firmwareRestoreParameters.Add(aidOnWireState.FirmwareDefinition, MemoryTypeID.PDControlLong);
            firmwareRestoreParameters.Add(aidOnWireState.FirmwareDefinition, MemoryTypeID.InputSpectralSubtractionLong);
            firmwareRestoreParameters.Add(aidOnWireState.FirmwareDefinition, MemoryTypeID.PEControlLong);
            firmwareRestoreParameters.Add(aidOnWireState.FirmwareDefinition, MemoryTypeID.PFControlLong);
            firmwareRestoreParameters.Add(aidOnWireState.FirmwareDefinition, MemoryTypeID.MicrophoneEqLong);
            firmwareRestoreParameters.Add(aidOnWireState.FirmwareDefinition, MemoryTypeID.NoiseSettleControlLong);
            firmwareRestoreParameters.Add(aidOnWireState.FirmwareDefinition, MemoryTypeID.HeadroomControlLong);
            firmwareRestoreParameters.Add(aidOnWireState.FirmwareDefinition, MemoryTypeID.NRControlLong);
            firmwareRestoreParameters.Add(aidOnWireState.FirmwareDefinition, MemoryTypeID.NS_GSSC_Long);
            firmwareRestoreParameters.Add(aidOnWireState.FirmwareDefinition, MemoryTypeID.AdaptiveControlLong);
            firmwareRestoreParameters.Add(aidOnWireState.FirmwareDefinition, MemoryTypeID.POptionsLong);
            firmwareRestoreParameters.Add(aidOnWireState.FirmwareDefinition, MemoryTypeID.DirectionalControl);
            firmwareRestoreParameters.Add(aidOnWireState.FirmwareDefinition, MemoryTypeID.P1_PNGainModelLong);
            firmwareRestoreParameters.Add(aidOnWireState.FirmwareDefinition, MemoryTypeID.P3_PNTierControlLong);
            firmwareRestoreParameters.Add(aidOnWireState.FirmwareDefinition, MemoryTypeID.P4_PNMaskingModelControlLong);
            firmwareRestoreParameters.Add(aidOnWireState.FirmwareDefinition, MemoryTypeID.PN_WindParams);
            firmwareRestoreParameters.Add(aidOnWireState.FirmwareDefinition, MemoryTypeID.TargetSPLControl1Long);
            firmwareRestoreParameters.Add(aidOnWireState.FirmwareDefinition, MemoryTypeID.BasicMode1Long);
            firmwareRestoreParameters.Add(aidOnWireState.FirmwareDefinition, MemoryTypeID.SA2_IIR_Logic_Long);
            firmwareRestoreParameters.Add(aidOnWireState.FirmwareDefinition, MemoryTypeID.SA2_MUI_Long);
            firmwareRestoreParameters.Add(aidOnWireState.FirmwareDefinition, MemoryTypeID.SA2_MMV_Long);
            firmwareRestoreParameters.Add(aidOnWireState.FirmwareDefinition, MemoryTypeID.AutoPNSpecial);
            firmwareRestoreParameters.Add(aidOnWireState.FirmwareDefinition, MemoryTypeID.NR2Control);
            firmwareRestoreParameters.Add(aidOnWireState.FirmwareDefinition, MemoryTypeID.SA2_PNI);
            firmwareRestoreParameters.Add(aidOnWireState.FirmwareDefinition, MemoryTypeID.HIsoControlLong);
            firmwareRestoreParameters.Add(aidOnWireState.FirmwareDefinition, MemoryTypeID.SpeechIndexControl);
            firmwareRestoreParameters.Add(aidOnWireState.FirmwareDefinition, MemoryTypeID.LevelBasedSpecial);
            firmwareRestoreParameters.Add(aidOnWireState.FirmwareDefinition, MemoryTypeID.CompressorFat0);
            firmwareRestoreParameters.Add(aidOnWireState.FirmwareDefinition, MemoryTypeID.CompressorFat1);
            firmwareRestoreParameters.Add(aidOnWireState.FirmwareDefinition, MemoryTypeID.CompressorFat2);
            firmwareRestoreParameters.Add(aidOnWireState.FirmwareDefinition, MemoryTypeID.CompressorFat3);
            firmwareRestoreParameters.Add(aidOnWireState.FirmwareDefinition, MemoryTypeID.CompressorWDRCMaster);
            firmwareRestoreParameters.Add(aidOnWireState.FirmwareDefinition, MemoryTypeID.CompressorTones);
            firmwareRestoreParameters.Add(aidOnWireState.FirmwareDefinition, MemoryTypeID.Compressor_CrThresholdTable0);
            firmwareRestoreParameters.Add(aidOnWireState.FirmwareDefinition, MemoryTypeID.Compressor_CrThresholdTable1);
            firmwareRestoreParameters.Add(aidOnWireState.FirmwareDefinition, MemoryTypeID.Compressor_CrThresholdTable2);
            firmwareRestoreParameters.Add(aidOnWireState.FirmwareDefinition, MemoryTypeID.Compressor_CrThresholdTable3);
            firmwareRestoreParameters.Add(aidOnWireState.FirmwareDefinition, MemoryTypeID.NRGainModel1Long);
            firmwareRestoreParameters.Add(aidOnWireState.FirmwareDefinition, MemoryTypeID.NRTier1Long);
            firmwareRestoreParameters.Add(aidOnWireState.FirmwareDefinition, MemoryTypeID.LocTxCtrlLongMem);

            return firmwareRestoreParameters;
        }

        /// <summary>
        /// Only RestoreSettingsWithoutLockingHa is decided here; every other feature is answered by
        /// the base class.
        /// </summary>
        public override bool AidSupportsFWDefinitionFeature(IAudiologyInstrumentHandle audiologyHandle, FirmwareDefinitionSupportedFeatures supportedFeature)
        {
            if (supportedFeature == FirmwareDefinitionSupportedFeatures.RestoreSettingsWithoutLockingHa)
            {
                //As of NAPA 71911 IR 47895, we are not fitting or breaking CR with hearing aids locked with ICS unlock strategy.
                //Hearing aids needed to be unlocked and reset to factory when overwriting them with native programing since we did not know how to.
                //Instead we do to unlock when we fit and we reset to factory when we break.

                IFirmwareConfiguration fwConfig = this._ProgrammingService.GetFirmwareConfiguration(audiologyHandle);
                // Direct cast: a configuration of another type throws InvalidCastException.
                FirmwareConfig firmwareConfig = ((HiaFirmwareConfiguration)fwConfig).FirmwareConfig;

                // Returns false only for the Napa platform with the City or Carson flavor and a
                // fitting-breaking version below 9. For example, City at version 8 gives false,
                // while City at version 9, or any other platform, gives true.
                if (firmwareConfig.PlatformID == (int)FirmwarePlatform.Napa && 
                    (firmwareConfig.FirmwareID == (int)NAPAFirmwareFlavor.City || firmwareConfig.FirmwareID == (int)NAPAFirmwareFlavor.Carson) && firmwareConfig.FittingBreakingVersion < 9)  //Fitting Breaking Version changed to 9 in Napa.
                { 
                    return false;
                }
                else
                {  
                    return true;
                }
            }

            return base.AidSupportsFWDefinitionFeature(audiologyHandle, supportedFeature);
        }
    }
}
