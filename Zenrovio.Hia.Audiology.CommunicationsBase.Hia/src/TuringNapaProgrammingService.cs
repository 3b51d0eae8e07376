/*
 * Plays tones and handles tone-related instrument memory for one family of hearing instruments, on
 * top of LondonProgrammingService. A predefined tone sequence is first converted to a firmware
 * tone type. That type picks a CM indicator memory block, which is copied into the AA indicator
 * block with its play flag raised, and then PlayIndicator in the base class is called. Custom
 * tones and custom tone sequences instead fill AA tone specification slots from 180, write those
 * blocks to the instrument through WriteToDevice, and trigger the Alternate1 burst tone sequence.
 * A continuous tone is started or stopped directly through firmware commands, and two overrides
 * extend the base class's list of memory blocks to save and restore and its feature checks.
 */
using System;
using System.Linq;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.FirmwareCommunications;
using Zenrovio.Hia.Engineering.InstrumentCommunications;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.CommunicationsBase.Hia
{
    /// <summary>
    /// Declares no fields of its own. Every method works through the handle and instrument passed
    /// in, plus the _ProgrammingService and _instrumentProgrammer members it gets from the base
    /// class.
    /// </summary>
    public class TuringNapaProgrammingService : LondonProgrammingService
    {
        #region Constructors

        /// <summary>
        /// Adds no setup of its own; both collaborators go straight to the base constructor.
        /// </summary>
        public TuringNapaProgrammingService(HIAProgrammingService programmingService, InstrumentProgrammer instrumentProgrammer) :
            base(programmingService, instrumentProgrammer)
        {
        }
        
        #endregion

        /// <param name="side">Instrument side</param>
        /// <param name="toneSequenceType">Non zero Tone Sequence type</param>
        private void PlaySSIToneSetParams(Side side, HIAInstrument hia, HiaAudiologyInstrumentHandle hiaHandle, ToneSequenceType toneSequenceType)
        {
            // The CM block chosen for the tone type is the source. Every parameter it defines is
            // read at element 0 and written to AA_IndicatorBlock, and only after that copy is the
            // play flag set.
            MemoryTypeID indicatorMemId = GetIndicatorParametersMemoryName(toneSequenceType);
            // The identifiers come from the firmware definition of that block, so the copy covers
            // whatever parameters that firmware defines. An empty definition copies nothing, and
            // only the play flag is written.
            var indicatorParamIds = hia.FirmwareData.GetParameterCollection(indicatorMemId).ParameterDefinitionList.Select(p => p.ParameterIdentifier);
            foreach (var paramIdentifier in indicatorParamIds)
            {
                // Read the indicator value from the CM Memory
                double indicatorValue = hia.GetParamValue(indicatorMemId, paramIdentifier, 0);
                // Write the indicator value into the AA Indicator memory section for playing.
                hia.SetParamValue(MemoryTypeID.AA_IndicatorBlock, paramIdentifier, indicatorValue);
            }

            // Set the indicator to "Play".
            hia.SetParamValue(MemoryTypeID.AA_IndicatorBlock, ParamIdentifier.AudiologyIndicatorPlay, 1);
        }

        /// <summary>
        /// Order matters here: the AA indicator block is filled and flagged before PlayIndicator in
        /// the base class is called with the same side, handle and tone type.
        /// </summary>
        private void PlaySSITone(Side side, HIAInstrument hia, HiaAudiologyInstrumentHandle hiaHandle, ToneSequenceType toneSequenceType)
        {
            PlaySSIToneSetParams(side, hia, hiaHandle, toneSequenceType);
            PlayIndicator(side, hiaHandle, toneSequenceType);
        }
        
        /// <summary>
        /// Maps a firmware tone type to the CM memory block that holds its indicator settings. Each
        /// mapped case sets typeId and jumps with goto case to the NoneSelected group, which is the
        /// single return point. Several tone types share one block; for example, both
        /// QuietInsertiaASensor and QuietInsertiaBSensor map to CM_Indicator_QuietInertiaA.
        /// </summary>
        private MemoryTypeID GetIndicatorParametersMemoryName(ToneSequenceType toneSequenceType)
        {
            // The five types in the final group reach the return without any assignment, so for
            // them this cast value is what the method returns.
            MemoryTypeID typeId = (MemoryTypeID) (-1);

            // Adding a tone type means adding a case that assigns typeId and jumps to the shared
            // return. Without such a case, the type lands in default and throws.
            switch (toneSequenceType)
            {
                case ToneSequenceType.AudiogramPresentationMaleMessageChannel1:
                case ToneSequenceType.AudiogramPresentationMaleMessageChannel1_Double:
                case ToneSequenceType.AudiogramPresentationMaleMessageChannel1_Triple:
                    typeId = MemoryTypeID.CM_Indicator_AudPresentMaleCh1;
                    // Jumps to the shared return instead of returning directly; every mapped case
                    // below uses the same jump.
                    goto case ToneSequenceType.NoneSelected;

                // The plain and _Alt variants of a message share one block, as do the _Double and
                // _Triple variants elsewhere in this switch.
                case ToneSequenceType.AudiogramPresentationAllMessageMaleChannel1and2:
                case ToneSequenceType.AudiogramPresentationAllMessageMaleChannel1and2_Alt:
                    typeId = MemoryTypeID.CM_Indicator_AudPresentMaleCh1and2;
                    goto case ToneSequenceType.NoneSelected;

                case ToneSequenceType.AudiogramPresentationFemaleMessageChannel1:
                case ToneSequenceType.AudiogramPresentationFemaleMessageChannel1_Double:
                case ToneSequenceType.AudiogramPresentationFemaleMessageChannel1_Triple:
                    typeId = MemoryTypeID.CM_Indicator_AudPresentFemaleCh1;
                    goto case ToneSequenceType.NoneSelected;

                case ToneSequenceType.AudiogramPresentationAllMessageFemaleChannel1and2:
                case ToneSequenceType.AudiogramPresentationAllMessageFemaleChannel1and2_Alt:
                    typeId = MemoryTypeID.CM_Indicator_AudPresentFemaleCh1and2;
                    goto case ToneSequenceType.NoneSelected;

                case ToneSequenceType.AudiogramPresentationAllMessagesBoth:
                    typeId = MemoryTypeID.CM_Indicator_AudPresentAllSpeechCh1and2;
                    goto case ToneSequenceType.NoneSelected;
                
                case ToneSequenceType.AudiogramPresentationSelfChoiceAllMessageMaleChannel1and2:
                    typeId = MemoryTypeID.CM_Indicator_AudPresentSelfChoiceAllSpeechCh1and2;
                    goto case ToneSequenceType.NoneSelected;

                case ToneSequenceType.AudiogramPresentationMusicMessageChannel1:
                case ToneSequenceType.AudiogramPresentationMusicMessageChannel1_Double:
                    typeId = MemoryTypeID.CM_Indicator_AudPresentMusicCh1;
                    goto case ToneSequenceType.NoneSelected;
                
                case ToneSequenceType.AudiogramPresentationAllMessageMaleChannel2:
                case ToneSequenceType.AudiogramPresentationAllMessageMaleChannel2_Alt:
                    typeId = MemoryTypeID.CM_Indicator_AudPresentMaleCh2;
                    goto case ToneSequenceType.NoneSelected;

                case ToneSequenceType.AudiogramPresentationMusicMessageChannel2:
                    typeId = MemoryTypeID.CM_Indicator_AudPresentMusicCh2;
                    goto case ToneSequenceType.NoneSelected;

                case ToneSequenceType.QuietInsertiaASensor:
                case ToneSequenceType.QuietInsertiaBSensor:
                    typeId = MemoryTypeID.CM_Indicator_QuietInertiaA;
                    goto case ToneSequenceType.NoneSelected;

                case ToneSequenceType.DetectionOfStorageBoxClosureSensorB:
                    typeId = MemoryTypeID.CM_Indicator_BoxClosedB;
                    goto case ToneSequenceType.NoneSelected;

                case ToneSequenceType.WindDetectionSensorA:
                    typeId = MemoryTypeID.CM_Indicator_Wind;
                    goto case ToneSequenceType.NoneSelected;

                case ToneSequenceType.PowerOnMaleAlert:
                    typeId = MemoryTypeID.CM_Indicator_PowerOnMaleAlert;
                    goto case ToneSequenceType.NoneSelected;

                // The left and right events map to one block. The Side value still reaches
                // PlayIndicator separately through PlaySSITone.
                case ToneSequenceType.LeftTinnitusCompStart:
                case ToneSequenceType.RightTinnitusCompStart:
                    typeId = MemoryTypeID.CM_Indicator_TinnitusCompStart;
                    goto case ToneSequenceType.NoneSelected;

                case ToneSequenceType.LeftTinnitusNoiseClassChanged:
                case ToneSequenceType.RightTinnitusNoiseClassChanged:
                    typeId = MemoryTypeID.CM_Indicator_TinnitusNoiseClassChanged;
                    goto case ToneSequenceType.NoneSelected;

                case ToneSequenceType.LeftTinnitusMaskSoundInterval:
                case ToneSequenceType.RightTinnitusMaskSoundInterval:
                    typeId = MemoryTypeID.CM_Indicator_TinnitusMaskSoundInterval;
                    goto case ToneSequenceType.NoneSelected;

                case ToneSequenceType.LeftTinnitusMaskSoundUpdate:
                case ToneSequenceType.RightTinnitusMaskSoundUpdate:
                    typeId = MemoryTypeID.CM_Indicator_TinnitusMaskSoundUpdate;
                    goto case ToneSequenceType.NoneSelected;

                case ToneSequenceType.PowerOnFemaleAlert:
                    typeId = MemoryTypeID.CM_Indicator_PowerOnFemaleAlert;
                    goto case ToneSequenceType.NoneSelected;

                case ToneSequenceType.LowBatteryAlert:
                    typeId = MemoryTypeID.CM_Indicator_LowBattery;
                    goto case ToneSequenceType.NoneSelected;

                case ToneSequenceType.ParameterChange:
                    typeId = MemoryTypeID.CM_Indicator_ParamChange;
                    goto case ToneSequenceType.NoneSelected;

                case ToneSequenceType.SingbackPresentation:
                    typeId = MemoryTypeID.CM_Indicator_SingBackTone;
                    goto case ToneSequenceType.NoneSelected;

                case ToneSequenceType.AudiogramPresentationAllMessageFemaleChannel2:
                case ToneSequenceType.AudiogramPresentationAllMessageFemaleChannel2_Alt:
                    typeId = MemoryTypeID.CM_Indicator_AudPresentFemaleCh2;
                    goto case ToneSequenceType.NoneSelected;

                case ToneSequenceType.SpeakerMismatchAlert:
                    typeId = MemoryTypeID.CM_Indicator_SpeakerMismatch;
                    goto case ToneSequenceType.NoneSelected;

                // Only the Both variant of tinnitus compensation stop has a case here.
                case ToneSequenceType.BothTinnitusCompStop:
                    typeId = MemoryTypeID.CM_Indicator_TinnitusCompStop;
                    goto case ToneSequenceType.NoneSelected;

                case ToneSequenceType.CartelxDecoderChangeBackground:
                    typeId = MemoryTypeID.CM_Indicator_CartelxBackgroundPicture;
                    goto case ToneSequenceType.NoneSelected;

                case ToneSequenceType.CarTeleCoilMessage:
                    typeId = MemoryTypeID.CM_Indicator_CarTelecoilMessage;
                    goto case ToneSequenceType.NoneSelected;

                case ToneSequenceType.CarTeleCoilRevert:
                    typeId = MemoryTypeID.CM_Indicator_CarTelecoilRevertBackground;
                    goto case ToneSequenceType.NoneSelected;

                case ToneSequenceType.TinnitusTherapyCompleteLowVolume:
                case ToneSequenceType.TinnitusTherapyCompleteLowVolume_Alt:
                    typeId = MemoryTypeID.CM_Indicator_TinnitusTherapyCompleteLowVolume;
                    goto case ToneSequenceType.NoneSelected;

                case ToneSequenceType.TinnitusTherapyCompleteHighVolume:
                case ToneSequenceType.TinnitusTherapyCompleteHighVolume_Alt:
                    typeId = MemoryTypeID.CM_Indicator_TinnitusTherapyCompleteHighVolume;
                    goto case ToneSequenceType.NoneSelected;

                case ToneSequenceType.FeedbackTestTone:
                    typeId = MemoryTypeID.CM_Indicator_FeedbackTestTone;
                    goto case ToneSequenceType.NoneSelected;

                case ToneSequenceType.BlueToothCommunication:
                    typeId = MemoryTypeID.CM_Indicator_BluetoothCommunication;
                    goto case ToneSequenceType.NoneSelected;

                case ToneSequenceType.TinnitusEndOfSessionWarning:
                    typeId = MemoryTypeID.CM_Indicator_TinnitusEndOfSessionWarning;
                    goto case ToneSequenceType.NoneSelected;

                case ToneSequenceType.HearingCompSplInfo: // 167
                    typeId = MemoryTypeID.CM_Indicator_HCompSplInfo;
                    goto case ToneSequenceType.NoneSelected;

                case ToneSequenceType.HearingCompOptOutConfirmation:
                    typeId = MemoryTypeID.CM_Indicator_HCompOptOutConfirmation;
                    goto case ToneSequenceType.NoneSelected;

                case ToneSequenceType.HearingCompOptInConfirmation:
                    typeId = MemoryTypeID.CM_Indicator_HCompOptInConfirmation;
                    goto case ToneSequenceType.NoneSelected;

                case ToneSequenceType.QuickSound:
                    typeId = MemoryTypeID.CM_Indicator_QuickSound;
                    goto case ToneSequenceType.NoneSelected;

                case ToneSequenceType.HCompSplMeasurementStarting: // 171
                    typeId = MemoryTypeID.CM_Indicator_HCompSplMeasurementStarting;
                    goto case ToneSequenceType.NoneSelected;

                case ToneSequenceType.HCompSplMeasurementFailure: // 172
                    typeId = MemoryTypeID.CM_Indicator_HCompSplMeasurementFailure;
                    goto case ToneSequenceType.NoneSelected;

                case ToneSequenceType.HCompToneOn: // 173
                    typeId = MemoryTypeID.CM_Indicator_HCompToneOn;
                    goto case ToneSequenceType.NoneSelected;

                case ToneSequenceType.HCompToneOff: // 174
                    typeId = MemoryTypeID.CM_Indicator_HCompToneOff;
                    goto case ToneSequenceType.NoneSelected;
                
                // Each of the four programmed tones has its own CM block.
                case ToneSequenceType.ProgrammedTone1:  //95
                    typeId = MemoryTypeID.CM_Indicator_ProgrammedTone1;
                    goto case ToneSequenceType.NoneSelected;
                
                case ToneSequenceType.ProgrammedTone2:  //96
                    typeId = MemoryTypeID.CM_Indicator_ProgrammedTone2;
                    goto case ToneSequenceType.NoneSelected;
                
                case ToneSequenceType.ProgrammedTone3:  //97
                    typeId = MemoryTypeID.CM_Indicator_ProgrammedTone3;
                    goto case ToneSequenceType.NoneSelected;

                case ToneSequenceType.ProgrammedTone4:  //98
                    typeId = MemoryTypeID.CM_Indicator_ProgrammedTone4;
                    goto case ToneSequenceType.NoneSelected;

                case ToneSequenceType.OVMOn: // 182
                    typeId = MemoryTypeID.CM_Indicator_OVMOn;
                    goto case ToneSequenceType.NoneSelected;
                
                // The fall detection test and the broadcast start map to two different CM blocks.
                case ToneSequenceType.FallDetection:  //184
                    typeId = MemoryTypeID.CM_Indicator_FDtestIndStart;
                    goto case ToneSequenceType.NoneSelected;

                case ToneSequenceType.FallDetectionTestBroadcastStart: // 183
                    typeId = MemoryTypeID.CM_Indicator_FDBroadcastIndicationStart;
                    goto case ToneSequenceType.NoneSelected;

                // Any converted type without a case above ends here with
                // ArgumentOutOfRangeException, which names the parameter and carries the value.
                default:
                    throw new ArgumentOutOfRangeException("toneSequenceType", toneSequenceType, null);
                
                // Shared exit, reached by the goto jumps above and directly by these five types.
                case ToneSequenceType.NoneSelected:
                case ToneSequenceType.Alternate1:
                case ToneSequenceType.Alternate2:
                case ToneSequenceType.Reserved4:
                case ToneSequenceType.AudiogramPresentationMusicHighFrequencyMessageChannel1:
                    return typeId;
            }
        }

        /// <summary>
        /// Plays one predefined tone sequence on one side. The conversion runs for every input,
        /// including values the switch below rejects. The two casts throw InvalidCastException if
        /// the handle or the instrument is not the HIA type.
        /// </summary>
        public override void GenerateToneSequence(Side side, IAudiologyInstrumentHandle audiologyHandle, IAudiologyInstrument ai, ToneSequence toneSequence)
        {
            var toneSequenceType = _ProgrammingService.ConvertToneSequenceTypes(toneSequence);
            var hiaHandle = (HiaAudiologyInstrumentHandle) audiologyHandle;
            var hia = (HIAInstrument) ai;

            // Only the listed sequences go to the indicator path; all others raise
            // NotSupportedException. To support a new sequence, add a case here, and also give its
            // converted type a mapping in GetIndicatorParametersMemoryName, or the call ends in
            // ArgumentOutOfRangeException.
            switch (toneSequence)
            {
                case ToneSequence.AudiogramPresentationMaleMessageChannel1: // 4
                case ToneSequence.AudiogramPresentationAllMessageMaleChannel1and2: // 6
                case ToneSequence.AudiogramPresentationFemaleMessageChannel1: // 7
                case ToneSequence.AudiogramPresentationAllMessageFemaleChannel1and2: // 8
                case ToneSequence.AudiogramPresentationMusicMessageChannel1: // 13
                case ToneSequence.QuietInsertiaASensor: // 14
                case ToneSequence.WindDetectionSensorA: // 15
                case ToneSequence.PowerOnMaleAlert: // 16
                case ToneSequence.PowerOnFemaleAlert: // 64
                case ToneSequence.LowBatteryAlert: // 65
                case ToneSequence.ParameterChange: // 66
                case ToneSequence.LeftTinnitusCompStart: // 67
                case ToneSequence.LeftTinnitusCompStop: // 77
                case ToneSequence.BothTinnitusCompStop: // 78
                case ToneSequence.SingbackPresentation: // 79
                case ToneSequence.SpeakerMismatchAlert: // 83
                case ToneSequence.LeftTinnitusNoiseClassChanged: // 88
                case ToneSequence.RightTinnitusNoiseClassChanged: // 89
                case ToneSequence.RightTinnitusCompStop: // 90
                case ToneSequence.RightTinnitusCompStart: // 91
                case ToneSequence.TinnitusTherapyCompleteLowVolume: // 92
                case ToneSequence.TinnitusTherapyCompleteHighVolume: // 93
                case ToneSequence.AudiogramPresentationMusicMessageChannel2: // 94
                case ToneSequence.ProgrammedTone1:  //95
                case ToneSequence.ProgrammedTone2:  //96
                case ToneSequence.ProgrammedTone3:  //97
                case ToneSequence.ProgrammedTone4:  //98
                case ToneSequence.QuietInsertiaBSensor: // 128
                case ToneSequence.DetectionOfStorageBoxClosureSensorB: // 129
                case ToneSequence.CartelxDecoderChangeBackground: // 130
                case ToneSequence.CarTeleCoilMessage: // 131
                case ToneSequence.CarTeleCoilRevert: // 132
                case ToneSequence.FeedbackTestTone: // 134
                case ToneSequence.LeftTinnitusMaskSoundInterval: // 155
                case ToneSequence.RightTinnitusMaskSoundInterval: // 156
                case ToneSequence.TinnitusEndOfSessionWarning: // 157
                case ToneSequence.TinnitusMaskSoundUpdate: // 164 
                case ToneSequence.HearingCompOptOutConfirmation: // 166 
                case ToneSequence.HearingCompSplInfo: // 167
                case ToneSequence.HearingCompOptInConfirmation: // 168 
                case ToneSequence.HCompSplMeasurementStarting: // 169
                case ToneSequence.HCompSplMeasurementFailure: // 170 
                case ToneSequence.OwnVoiceOne: // 171
                case ToneSequence.OwnVoiceTwo: // 172
                case ToneSequence.CarTeleCoilAlert: // 173
                case ToneSequence.QuickSound: // 174 
                case ToneSequence.BlueToothCommunication: // 175
                case ToneSequence.HCompToneOn: // 176
                case ToneSequence.HCompToneOff: // 177
                case ToneSequence.AudiogramPresentationAllMessagesBoth: // 178
                case ToneSequence.FeatureChangeTone: // 179 
                case ToneSequence.AudiogramPresentationAllMessageMaleChannel1and2_Alt: // 180 
                case ToneSequence.AudiogramPresentationAllMessageFemaleChannel1and2_Alt: // 181 
                case ToneSequence.OVMOn: // 182 
                case ToneSequence.FallDetectionTestBroadcastStart: // 183
                case ToneSequence.FallDetection: // 184
                    // Dispatches with the converted ToneSequenceType, not the original
                    // ToneSequence value.
                    PlaySSITone(side, hia, hiaHandle, toneSequenceType);
                    return;

                default:
                    throw new NotSupportedException("Unsupported Tone Sequence " + toneSequence);
            }
        }

        /// <summary>
        /// Starts or stops a continuous tone. The frequency and level come from the firmware
        /// definition support object, not from arguments. A null handle, or firmware support that
        /// is not TuringNapaFirmwareDefinitionSupport, makes the call return without doing
        /// anything.
        /// </summary>
        public override void GenerateTone(IAudiologyInstrumentHandle audiologyHandle, Boolean turnOn, IAudiologyInstrument aiOverride = null)
        {
            if (audiologyHandle == null)
            {
                return;
            }
            var hiaHandle = (HiaAudiologyInstrumentHandle) audiologyHandle;

            // The as cast yields null instead of throwing for other firmware support types, which
            // leads to the silent return below.
            var fwDefinitionSupport = hiaHandle.FirmwareDefinitionSupport as TuringNapaFirmwareDefinitionSupport;
            if (fwDefinitionSupport == null)
            {
                return;
            }

            // Fetched before branching because both the start path and the stop path use it.
            var fwCommands = _instrumentProgrammer.GetFirmwareCommands(hiaHandle.EngineeringHandle);
            if (turnOn)
            {
                // aiOverride lets the caller supply the instrument used for level translation.
                // Without it, the instrument attached to the handle's firmware definition support
                // is used.
                var ai = aiOverride ?? hiaHandle.HIAFirmwareDefinitionSupport.AudiologyInstrument;
                var engInstrument = ((HIAInstrument) ai).EngineeringInstrument;
                // Convert.ToInt32 rounds the translated level to the nearest integer, with halves
                // going to even, and Math.Abs makes it positive. For example, -42.6 becomes -43
                // and then 43.
                int adLevel = Math.Abs(Convert.ToInt32(engInstrument.AcousticParameterTranslator.ConvertToneLevelFromAcousticToDigital(
                                                        fwDefinitionSupport.ToneGeneratorLevel, 
                                                        fwDefinitionSupport.ToneGeneratorFrequency,
                                                        true, // input in dB SPL 
                                                        true, // want the result in dB SPL
                                                        true))); // report digital value
                // For example, a translated 0.4 rounds to 0 and is raised to 1 here.
                adLevel = Math.Max(1, adLevel); // leveling sequences on Notch can't have a 0 level, so ensure a sensible minimum regardless of what the client asks for
                fwCommands.StartTone(fwDefinitionSupport.ToneGeneratorFrequency, adLevel);
            }
            else
            {
                // Stopping needs no level or frequency, so this path does no translation.
                fwCommands.StopTone();
            }
        }

        /// <summary>
        /// Always throws NotSupportedException, whatever the arguments, including a null handle.
        /// </summary>
        [Obsolete("Tone duration and ramp duration are deprecated and not available in newer devices. Use the version of the method that does not contain those parameters (which is hard-coded to 192 ms and 32 ms respectively).")]
        public override void GenerateCustomTone(IAudiologyInstrumentHandle audiologyHandle, double toneDuration, double rampDuration, Int32 frequency, double level, double interStimulusTime, Int32 minSeqCount, bool pulsed)
        {
            throw new NotSupportedException("GenerateCustomTone with tone and ramp durations are not supported on Napa and forward instruments.");
        }
        
        /// <summary>
        /// Plays a single tone of the given frequency and level through AA tone slot 180. It fills
        /// that slot, points the AA tone specification at it, writes both blocks to the instrument,
        /// triggers the Alternate1 burst sequence and then waits for the instrument to report it is
        /// not busy. A null handle returns without action.
        /// </summary>
        public override void GenerateCustomTone(IAudiologyInstrumentHandle audiologyHandle, Int32 frequency, double level, double interStimulusTime, Int32 minSeqCount, bool pulsed)
        {
            if (audiologyHandle == null)
            {
                return;
            }

            // Converted to seconds for RepeatDelay; for example, an interStimulusTime of 500 gives
            // 0.5.
            var isiInSec = interStimulusTime / 1000.0;
            // The instrument is taken from the handle's firmware definition support. It is then
            // viewed both as an EngineeringInstrument, for parameter writes and level translation,
            // and as an HIAInstrument, for channel lookup and side.
            var ai = ((HiaAudiologyInstrumentHandle) audiologyHandle).HIAFirmwareDefinitionSupport.AudiologyInstrument;
            var engInstrument = (EngineeringInstrument) ((HIAInstrument) ai);
            // The same handle serves as the HIA handle for device writes and is unwrapped to its
            // engineering handle for instrument and firmware commands.
            var hia = (HiaAudiologyInstrumentHandle) audiologyHandle;
            var hiaHandle = hia.EngineeringHandle;
            var hiaInstr = (HIAInstrument) ai;

            var instrCommands = _instrumentProgrammer.GetInstrumentCommand(hiaHandle, engInstrument);
            IToneGeneratorCommandData toneGeneratorParams = instrCommands.ToneGeneratorCommandFactory();
            // Of the values later stored on these parameters, LevelInDBFS is the one written to
            // the device, as ToneBaseAmplitude.
            var toneGenParams = toneGeneratorParams.ToneFactory(frequency, pulsed);

            // Converts the requested dB SPL level at this frequency into the digital level. Unlike
            // GenerateTone, this path applies no rounding, sign change or minimum.
            var adLevel = engInstrument.AcousticParameterTranslator.ConvertToneLevelFromAcousticToDigital(
                            level, 
                            frequency,
                            true, // input in dB SPL 
                            true, // want the result in dB SPL
                            true); // report digital value
            // Difference between the acoustic and digital levels. For example, a level of 70 with
            // a digital level of -30 gives 100.
            var acousticSensitivity = level - adLevel;

            toneGenParams.AcousticSensitivity = acousticSensitivity;
            toneGenParams.LevelInDBFS = adLevel;
            toneGenParams.LevelInDBSPL = level;
            // The instrument picks the DSP channel from the frequency, so the slot's channel
            // selection follows the tone frequency.
            var dspChannelNum = hiaInstr.GetDSPChannelFromFrequency(frequency);
            // Repeat gets one less than minSeqCount, floored at 0. For example, 3 gives 2, while
            // 1, 0 or a negative count gives 0.
            var repeatCount = minSeqCount > 0 ? (minSeqCount - 1) : 0;

            // Reset (Init) AA custom tone settings
            engInstrument.SetParamValue(MemoryTypeID.AA_ToneSpecifications, ParamIdentifier.ToneFrequency_Array, 180, frequency);
            engInstrument.SetParamValue(MemoryTypeID.AA_ToneSpecifications, ParamIdentifier.ToneRampSpecification_Array, 180, 0);
            engInstrument.SetParamValue(MemoryTypeID.AA_ToneSpecifications, ParamIdentifier.MinimumAttackTime_Array, 180, 0);

            // Spatial domain gets the same fixed 31 that the sequence setup loop writes for every
            // slot.
            engInstrument.SetParamValue(MemoryTypeID.AA_ToneSpecifications, ParamIdentifier.ToneChannelSelection_Array, 180, dspChannelNum);
            engInstrument.SetParamValue(MemoryTypeID.AA_ToneSpecifications, ParamIdentifier.ToneSpatialDomain_Array, 180, 31);

            // Describes one unstacked AA tone whose NextAAToneIndex points at slot 180, the entry
            // filled just above. GenerateCustomToneSequence writes these same fields, but offsets
            // the slot by its tone index.
            engInstrument.SetParamValue(MemoryTypeID.AA_ToneSpecification, ParamIdentifier.AAToneIndex, 1);
            engInstrument.SetParamValue(MemoryTypeID.AA_ToneSpecification, ParamIdentifier.StackedTone1Control, 0);
            engInstrument.SetParamValue(MemoryTypeID.AA_ToneSpecification, ParamIdentifier.StackedTone2Control, 0);

            engInstrument.SetParamValue(MemoryTypeID.AA_ToneSpecification, ParamIdentifier.Repeat, repeatCount);
            // The value is in seconds from the conversion above; GenerateCustomToneSequence writes
            // its RepeatDelay as given.
            engInstrument.SetParamValue(MemoryTypeID.AA_ToneSpecification, ParamIdentifier.RepeatDelay, isiInSec);

            engInstrument.SetParamValue(MemoryTypeID.AA_ToneSpecification, ParamIdentifier.NumberOfTonesToStack, 1);
            engInstrument.SetParamValue(MemoryTypeID.AA_ToneSpecification, ParamIdentifier.AlterNextTone, 1);

            engInstrument.SetParamValue(MemoryTypeID.AA_ToneSpecification, ParamIdentifier.NextAAToneIndex, 180);
            // The amplitude comes from the digital level, not from the requested dB SPL level.
            engInstrument.SetParamValue(MemoryTypeID.AA_ToneSpecification, ParamIdentifier.ToneBaseAmplitude, toneGenParams.LevelInDBFS);
            
            // Both blocks are written before the trigger. The tone table goes without ForceAll,
            // and the AA control area goes with it.
            WriteToDevice(hia, hiaInstr.Side, InstrumentContentTypes.ToneSpecifications, false);
            WriteToDevice(hia, hiaInstr.Side, InstrumentContentTypes.AlgorithmControlArea_A, true);

            // Triggers with a null second argument. GenerateCustomToneSequence passes 0 or 1 in
            // that position.
            _instrumentProgrammer.GetFirmwareCommands(hiaHandle).TriggerBurstToneSequence(ToneSequenceType.Alternate1, null);
            // Passes spans of 5 s and 200 ms, so this method does not return until WaitForNotBusy
            // does.
            _instrumentProgrammer.GetFirmwareCommands(hiaHandle).WaitForNotBusy(new TimeSpan(0, 0, 0, 5), new TimeSpan(0, 0, 0, 0, 200));
        }
        
        /// <summary>
        /// Plays one tone from a list of setup tones. When ToneIndexToPlay is 0, every frequency in
        /// SetupToneFrequencies is written to consecutive slots from 180, and the table is sent to
        /// the instrument. Any other index writes only the AA specification and relies on slots
        /// filled by an earlier call with index 0. A null handle returns without action.
        /// </summary>
        public override void GenerateCustomToneSequence(IAudiologyInstrumentHandle audiologyHandle, CustomToneSequence customTones)
        {
            if (audiologyHandle == null)
            {
                return;
            }

            // Uses the same handle and instrument views as GenerateCustomTone.
            var ai = ((HiaAudiologyInstrumentHandle) audiologyHandle).HIAFirmwareDefinitionSupport.AudiologyInstrument;
            var engInstrument = (EngineeringInstrument) ((HIAInstrument) ai);
            var hia = (HiaAudiologyInstrumentHandle) audiologyHandle;
            var hiaHandle = hia.EngineeringHandle;
            var hiaInstr = (HIAInstrument) ai;

            // The level is translated at the frequency of the tone to be played, before any write.
            // An index outside SetupToneFrequencies therefore fails here, with nothing sent to the
            // instrument.
            double exampleLevel = engInstrument.AcousticParameterTranslator.ConvertToneLevelFromAcousticToDigital(
                                                            customTones.AcousticLevel, 
                                                            customTones.SetupToneFrequencies[customTones.ToneIndexToPlay],
                                                            true, // input in dB SPL 
                                                            true, // want the result in dB SPL
                                                            true); // report digital value
            // Setup tones
            if (customTones.ToneIndexToPlay == 0)
            {
                // Slots start at 180, the same slot GenerateCustomTone fills, so a single custom
                // tone overwrites the first setup tone. For example, three frequencies fill slots
                // 180, 181 and 182.
                int toneIndex = 180;
                foreach (var setupTone in customTones.SetupToneFrequencies)
                {
                    // Each slot's channel follows its own frequency.
                    var dspChannelNum = hiaInstr.GetDSPChannelFromFrequency(setupTone);

                    engInstrument.SetParamValue(MemoryTypeID.AA_ToneSpecifications, ParamIdentifier.ToneFrequency_Array, toneIndex, setupTone);
                    engInstrument.SetParamValue(MemoryTypeID.AA_ToneSpecifications, ParamIdentifier.ToneRampSpecification_Array, toneIndex, 0);
                    engInstrument.SetParamValue(MemoryTypeID.AA_ToneSpecifications, ParamIdentifier.MinimumAttackTime_Array, toneIndex, 0);
                    engInstrument.SetParamValue(MemoryTypeID.AA_ToneSpecifications, ParamIdentifier.ToneChannelSelection_Array, toneIndex, dspChannelNum);
                    engInstrument.SetParamValue(MemoryTypeID.AA_ToneSpecifications, ParamIdentifier.ToneSpatialDomain_Array, toneIndex, 31);
                    toneIndex++;
                }
                // The tone table is written without ForceAll; the forced AA control area write
                // below follows it in the same call.
                WriteToDevice(hia, hiaInstr.Side, InstrumentContentTypes.ToneSpecifications, false);
            }

            // AA
            engInstrument.SetParamValue(MemoryTypeID.AA_ToneSpecification, ParamIdentifier.AAToneIndex, 1);
            engInstrument.SetParamValue(MemoryTypeID.AA_ToneSpecification, ParamIdentifier.StackedTone1Control, 0);
            engInstrument.SetParamValue(MemoryTypeID.AA_ToneSpecification, ParamIdentifier.StackedTone2Control, 0);
            // InfiniteRepeat writes 0 repeats. Otherwise the value is TimesToPlayTone minus one;
            // for example, 4 gives 3.
            engInstrument.SetParamValue(MemoryTypeID.AA_ToneSpecification, ParamIdentifier.Repeat, customTones.InfiniteRepeat ? 0 : customTones.TimesToPlayTone - 1);
            // Written as given, without the millisecond-to-second conversion that
            // GenerateCustomTone applies.
            engInstrument.SetParamValue(MemoryTypeID.AA_ToneSpecification, ParamIdentifier.RepeatDelay, customTones.RepeatDelay);
            engInstrument.SetParamValue(MemoryTypeID.AA_ToneSpecification, ParamIdentifier.NumberOfTonesToStack, 1);
            engInstrument.SetParamValue(MemoryTypeID.AA_ToneSpecification, ParamIdentifier.AlterNextTone, 1);
            // Selects the slot to play. For example, a ToneIndexToPlay of 2 points at slot 182,
            // the third setup frequency.
            engInstrument.SetParamValue(MemoryTypeID.AA_ToneSpecification, ParamIdentifier.NextAAToneIndex, 180 + customTones.ToneIndexToPlay);
            // The amplitude is the digital level translated above at the frequency of the selected
            // tone.
            engInstrument.SetParamValue(MemoryTypeID.AA_ToneSpecification, ParamIdentifier.ToneBaseAmplitude, exampleLevel);
            // ForceAll is added only for index 0, the call that also rewrites the tone table.
            WriteToDevice(hia, hiaInstr.Side, InstrumentContentTypes.AlgorithmControlArea_A, customTones.ToneIndexToPlay == 0);

            var instrCommands = _instrumentProgrammer.GetFirmwareCommands(hiaHandle);
            // The second argument is 0 for infinite repeat and 1 otherwise.
            instrCommands.TriggerBurstToneSequence(ToneSequenceType.Alternate1, (customTones.InfiniteRepeat) ? 0 : 1);
            // The blocking wait runs only for finite sequences whose caller set WaitForAid. An
            // infinite sequence returns right after the trigger.
            if (!customTones.InfiniteRepeat && customTones.WaitForAid)
            {
                // Passes spans of 5 s and 70 ms, where GenerateCustomTone uses 5 s and 200 ms.
                instrCommands.WaitForNotBusy(new TimeSpan(0, 0, 0, 5), new TimeSpan(0, 0, 0, 0, 70));
            }
        }

        /// <summary>
        /// Sends one content area of one side to the instrument as a captured write transaction.
        /// PreWrite and DoNotMakeDeviceWriteable are always set, and forceWrite adds ForceAll.
        /// </summary>
        private void WriteToDevice(HiaAudiologyInstrumentHandle hiaHandle, Side side, InstrumentContentTypes contentTypes, bool forceWrite)
        {
            var writeOptions = (InstrumentWriteOptions) (   InstrumentWriteOptions.PreWrite | 
                                                            InstrumentWriteOptions.DoNotMakeDeviceWriteable);
            
            if (forceWrite)
            {
                writeOptions |= InstrumentWriteOptions.ForceAll;
            }

            // The side and content types select what the transaction covers, so each call writes
            // only the one area it is given.
            var writeInstructions = new WriteTransactionInstructions(side, contentTypes, writeOptions);
            // The transaction is captured from the handle's firmware definition support, then
            // handed to the programming service with false as its last argument.
            var trans = hiaHandle.FirmwareDefinitionSupport.CaptureInstrumentWriteTransaction(hiaHandle, writeInstructions);
            _ProgrammingService.WriteTransaction(hiaHandle, trans, false);
        }

        /// <summary>
        /// Extends the base set of memory blocks to save and restore around a hybrid download with
        /// this family's algorithm, classifier and AA control blocks. Each block is taken from the
        /// firmware definition of the instrument on the wire. AA_ToneSpecifications, the block the
        /// custom tone methods write, is included as well.
        /// </summary>
        public override FirmwareRestoreParameters HybridDlMemBlocksToSaveRestore(HiaAudiologyInstrumentHandle aidOnWireState,
            FirmwareConfig dlFwConfig)
        {
            // The base result is extended in place and returned as the same object.
            var restoreParameters = base.HybridDlMemBlocksToSaveRestore(aidOnWireState, dlFwConfig);
            restoreParameters.Add(aidOnWireState.FirmwareDefinition, MemoryTypeID.Algorithm_Control_A);
            restoreParameters.Add(aidOnWireState.FirmwareDefinition, MemoryTypeID.Algorithm_Control_B);
            restoreParameters.Add(aidOnWireState.FirmwareDefinition, MemoryTypeID.Algorithm_Control_C);
            restoreParameters.Add(aidOnWireState.FirmwareDefinition, MemoryTypeID.Algorithm_Control_D);
            restoreParameters.Add(aidOnWireState.FirmwareDefinition, MemoryTypeID.AA_Algorithm_Control_AC);
            restoreParameters.Add(aidOnWireState.FirmwareDefinition, MemoryTypeID.Classifier_Control_E);
            restoreParameters.Add(aidOnWireState.FirmwareDefinition, MemoryTypeID.Classifier_Control_K);
            restoreParameters.Add(aidOnWireState.FirmwareDefinition, MemoryTypeID.AA_Classifier_Control_AE);
            restoreParameters.Add(aidOnWireState.FirmwareDefinition, MemoryTypeID.Classifier_Control_L);
            restoreParameters.Add(aidOnWireState.FirmwareDefinition, MemoryTypeID.AA_Classifier_Control_AF);
            restoreParameters.Add(aidOnWireState.FirmwareDefinition, MemoryTypeID.AA_Classifier_Control_AG);
            restoreParameters.Add(aidOnWireState.FirmwareDefinition, MemoryTypeID.Classifier_Control_I);
            restoreParameters.Add(aidOnWireState.FirmwareDefinition, MemoryTypeID.Classifier_Control_J);
            restoreParameters.Add(aidOnWireState.FirmwareDefinition, MemoryTypeID.Classifier_Control_M);
            restoreParameters.Add(aidOnWireState.FirmwareDefinition, MemoryTypeID.Classifier_Control_N);
            restoreParameters.Add(aidOnWireState.FirmwareDefinition, MemoryTypeID.Classifier_Control_O);
            restoreParameters.Add(aidOnWireState.FirmwareDefinition, MemoryTypeID.Classifier_Control_P);
            restoreParameters.Add(aidOnWireState.FirmwareDefinition, MemoryTypeID.Classifier_Control_Q);
            restoreParameters.Add(aidOnWireState.FirmwareDefinition, MemoryTypeID.Classifier_Control_R);
            restoreParameters.Add(aidOnWireState.FirmwareDefinition, MemoryTypeID.Algorithm_Control_N);
            restoreParameters.Add(aidOnWireState.FirmwareDefinition, MemoryTypeID.Algorithm_Control_O);
            restoreParameters.Add(aidOnWireState.FirmwareDefinition, MemoryTypeID.AA_Algorithm_Control_AO);
            restoreParameters.Add(aidOnWireState.FirmwareDefinition, MemoryTypeID.Algorithm_Control_J);
            restoreParameters.Add(aidOnWireState.FirmwareDefinition, MemoryTypeID.Classifier_Control_H);
            restoreParameters.Add(aidOnWireState.FirmwareDefinition, MemoryTypeID.Classifier_Control_S);
            restoreParameters.Add(aidOnWireState.FirmwareDefinition, MemoryTypeID.Algorithm_Control_W);
            restoreParameters.Add(aidOnWireState.FirmwareDefinition, MemoryTypeID.Algorithm_Control_X);
            restoreParameters.Add(aidOnWireState.FirmwareDefinition, MemoryTypeID.Classifier_Control_T);
            restoreParameters.Add(aidOnWireState.FirmwareDefinition, MemoryTypeID.Classifier_Control_U);
            restoreParameters.Add(aidOnWireState.FirmwareDefinition, MemoryTypeID.Classifier_Control_V);
            restoreParameters.Add(aidOnWireState.FirmwareDefinition, MemoryTypeID.Classifier_Control_W);
            restoreParameters.Add(aidOnWireState.FirmwareDefinition, MemoryTypeID.Classifier_Control_X);
            restoreParameters.Add(aidOnWireState.FirmwareDefinition, MemoryTypeID.Classifier_Control_Y);
            restoreParameters.Add(aidOnWireState.FirmwareDefinition, MemoryTypeID.Classifier_Control_Z);
            restoreParameters.Add(aidOnWireState.FirmwareDefinition, MemoryTypeID.Classifier_Control_AA);
            restoreParameters.Add(aidOnWireState.FirmwareDefinition, MemoryTypeID.AA_Algorithm_Control_AW);
            restoreParameters.Add(aidOnWireState.FirmwareDefinition, MemoryTypeID.Classifier_Control_AB);
            restoreParameters.Add(aidOnWireState.FirmwareDefinition, MemoryTypeID.Algorithm_Control_Y);
            restoreParameters.Add(aidOnWireState.FirmwareDefinition, MemoryTypeID.Algorithm_Control_P);
            restoreParameters.Add(aidOnWireState.FirmwareDefinition, MemoryTypeID.Algorithm_Control_Z);
            restoreParameters.Add(aidOnWireState.FirmwareDefinition, MemoryTypeID.Algorithm_Control_AA);
            restoreParameters.Add(aidOnWireState.FirmwareDefinition, MemoryTypeID.Classifier_Control_AF);
            restoreParameters.Add(aidOnWireState.FirmwareDefinition, MemoryTypeID.AA_ToneSpecifications);
            return restoreParameters;
        }

        /// <summary>
        /// FallProtection is reported unsupported only for platform 9, firmware 4 with a fitting
        /// breaking version below 5. For example, version 4 gives false and version 5 gives true,
        /// and any other platform or firmware gives true. Classifiers follows
        /// SupportsXanaduFeatures, and every other feature defers to the base class.
        /// </summary>
        public override Boolean AidSupportsFWDefinitionFeature(IAudiologyInstrumentHandle audiologyHandle,
            FirmwareDefinitionSupportedFeatures supportedFeature)
        {
            // Read for every feature, even when the base class gives the answer.
            var fwConfig = _ProgrammingService.GetFirmwareConfiguration(audiologyHandle);
            if (supportedFeature == FirmwareDefinitionSupportedFeatures.FallProtection)
            {
                // This cast throws InvalidCastException if the configuration is not a
                // HiaFirmwareConfiguration.
                var firmwareConfig = ((HiaFirmwareConfiguration) fwConfig).FirmwareConfig;
                if (firmwareConfig.PlatformID == 9 && firmwareConfig.FirmwareID == 4 && firmwareConfig.FittingBreakingVersion < 5)
                    return false;
                return true;
            }
            // Classifiers does not need the cast above; it uses SupportsXanaduFeatures on the
            // configuration as returned.
            if (supportedFeature == FirmwareDefinitionSupportedFeatures.Classifiers)
                return fwConfig.SupportsXanaduFeatures;
            return base.AidSupportsFWDefinitionFeature(audiologyHandle, supportedFeature);
        }
    }
}
