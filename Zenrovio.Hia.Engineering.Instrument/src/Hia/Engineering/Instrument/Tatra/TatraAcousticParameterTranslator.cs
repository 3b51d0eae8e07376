/*
 * Converts parameter values between acoustic levels and the digital values stored in the firmware
 * parameter set, in both directions. ConvertAcousticToDigital and ConvertDigitalToAcoustic switch
 * on the acoustic parameter id and hand off to a converter for each family of parameters. Tone and
 * tone-sequence levels use a model tone response plus receiver calibration. Speech levels go
 * through a lazily created speech translator. Thresholds and gains add or subtract one model
 * response point, and DTMF and environmental-detection levels build a spectrum and read the
 * model's per-channel output. The entry points store the parameter id and channel in fields that
 * the loudest-tone search reads later, and the tone-sequence map is read from an XML file on first
 * use and then cached.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Engineering.Data;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Data;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;

namespace Zenrovio.Hia.Engineering.Instrument.Tatra
{
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class TatraAcousticParameterTranslator : AcousticParameterTranslatorBase
    {
        /// <summary>
        /// Equals 10·log10(5), about 6.99 dB. It is subtracted from the requested level for each of
        /// the five DTMF tones. Five tones at that per-tone level add up in power to the requested
        /// level, for example five tones at 43.01 dB for a 50 dB request.
        /// </summary>
        private static readonly double m_DTMFConversionFactor = 10.0 * Math.Log10(5);
        /// <summary>
        /// Start frequency in Hz of the five DTMF tones for each supported channel index. The
        /// starts are 500 Hz apart, so adjacent channels' tone sets do not overlap: channel 0
        /// covers 300–700 Hz, channel 1 covers 800–1200 Hz and channel 2 covers 1300–1700 Hz.
        /// </summary>
        private static readonly Dictionary<int, int> m_DTMFChannelFrequencies = new Dictionary<int, int>()
        {
            { 0, 300 },
            { 1, 800 },
            { 2, 1300 }
        }; // Channel Width 500 Hz
        /// <summary>
        /// Created on first need by InitializeSpeechTranslator through GetSpeechTranslator and
        /// reused for every later speech conversion on this instance. Its set, index and parameter
        /// properties are overwritten each time initialization finds a selected speech set.
        /// </summary>
        private TatraSpeechLevelAcousticTranslator m_speechTranslator;

        // struct used to hold the tones for a given tone sequence.
        protected struct Tone
        {
            /// <summary>
            /// Tone frequency in Hz, parsed from the Freq attribute of the tone map. It is the only
            /// tone field that feeds a level conversion.
            /// </summary>
            public int Frequency;
            public double Duration;
            public double RelativeLevel;
        }

        /// <summary>
        /// Tone sequences keyed by sequence id from the tone map XML. It is null until
        /// GetToneSequenceTones first needs it, then filled once. Because the field is protected, a
        /// subclass that sets it back to null causes a reload on the next lookup.
        /// </summary>
        protected Dictionary<int, List<Tone>> hashToneSequenceMap;
        /// <summary>
        /// Assigned at the start of each public conversion call. GetLoudestToneInSequence reads it
        /// to pick which parameter's digital range the midpoint test uses, so it must hold the
        /// current parameter before any tone-sequence conversion runs.
        /// </summary>
        protected ParamIdentifierAcoustic m_currentAcousticParameterId;
        /// <summary>
        /// Channel of the current public conversion call. It is used together with
        /// m_currentAcousticParameterId when GetDigitalToAcousticOffset reads min and max digital
        /// values.
        /// </summary>
        protected int m_channelIndex;
        /// <summary>
        /// Same 10·log10(5) value as the DTMF factor. It is subtracted once from the requested
        /// level to get the level placed in every bin of the flat environmental-detection spectrum.
        /// </summary>
        private static readonly double m_EnvironmentalDetectionConversionFactor = 10.0 * Math.Log10(5);

        /// <summary>
        /// Upper frequency in Hz of the 100 Hz grids built in the DTMF, environmental-detection and
        /// noise-generator paths, and the top of the range GetExtendedReceiverCalibrationData
        /// accepts. At 8000 Hz the grid has 80 points, matching ModelElementFrequencyCount. A
        /// subclass that overrides one should keep the two consistent, because calibration
        /// interpolation builds its table from the count but range-checks against this bandwidth.
        /// </summary>
        protected virtual int FirmwareBandwidth { get { return 8000; } }
        /// <summary>
        /// Number of Spkrext_Array entries read when interpolating calibration data, with entry i
        /// taken as frequency (i + 1) × 100 Hz. It is also the initial capacity of the DTMF
        /// spectrum list.
        /// </summary>
        protected virtual int ModelElementFrequencyCount { get { return 80; } }
        /// <summary>
        /// Sets the highest channel index accepted for environmental-detection parameters other
        /// than the four WND/WNO ones. With 16 channels, indices 0 to 15 are valid.
        /// </summary>
        protected virtual int FirmwareChannelCount { get { return 16; } }

        /// <summary>
        /// Five tones per DTMF channel. Five tones spaced 100 Hz apart span the 500 Hz channel
        /// width.
        /// </summary>
        private const int m_DTMFFrequencyCount = 5;
        private const int m_DTMFFrequencyIncrement = 100;
        private const int m_DTMFChannelWidth = 500;
        /// <summary>
        /// Probe level at which the DTMF inverse runs the forward conversion. If the model is
        /// linear in dB, any probe level gives the same offset.
        /// </summary>
        private const double m_DTMFDefaultAcousticLevel = 50.0;

        /// <summary>
        /// Only the initial capacity of the flat spectrum list. The fill loop itself is bounded by
        /// FirmwareBandwidth, not by this count.
        /// </summary>
        protected virtual int EnvironmentalDetectionFrequencyCount { get { return 80; } }
        private const int m_EnvironmentalDetectionFrequencyIncrement = 100;
        private const int m_EnvironmentalDetectionChannelWidth = 500; // Hz
        /// <summary>
        /// Probe level used by the environmental-detection inverse. The forward call rounds it,
        /// which has no effect because 60 is already whole.
        /// </summary>
        private const double m_EnvironmentalDetectionDefaultAcousticLevel = 60.0;
        /// <summary>
        /// Subtracted in dB from every bin's SPL in the noise-generator full-scale sum. Raising it
        /// by 10 lowers each bin's power tenfold. With zero calibration terms, that lowers the
        /// full-scale level, and so raises every digital noise-generator value, by exactly 10 dB.
        /// </summary>
        protected virtual double RecSpecsAdjOffset { get { return 33; } }

        /// <summary>
        /// Routes each acoustic parameter to its converter. The parameter id and channel are stored
        /// in fields first because GetLoudestToneInSequence reads them instead of taking them as
        /// arguments, so this method is not reentrant. An unlisted parameter throws
        /// NotImplementedException.
        /// </summary>
        public override double ConvertAcousticToDigital(MemoryTypeID memoryTypeId, ParamIdentifierAcoustic acousticParameterId, double acousticValue, int channelIndex)
        {
            double result;
            m_currentAcousticParameterId = acousticParameterId;
            m_channelIndex = channelIndex;
            switch (acousticParameterId)
            {
                case ParamIdentifierAcoustic.CapSwitchWakeUpIndicatorToneLevel:
                    // A mode value of 0 means a single tone whose frequency comes from the named
                    // parameter. Any other value uses the tone sequence selected by the second
                    // parameter.
                    if(m_FirmwareDefinition.ParameterValues.GetParamValue(memoryTypeId, ParamIdentifier.Up_TS_Mode, channelIndex) == 0.0)
                    {
                        // Single-tone mode. The frequency is read from the named parameter at
                        // channel 0, snapped to the common grid, calibrated and clamped to the
                        // digital limits. The mode switch itself was read at channelIndex.
                        result = ConvertToneLevelFromAcousticToDigital(
                        memoryTypeId,
                        acousticValue,
                        ParamIdentifier.User_Pressure_Beep_Frequency,
                        true,
                        true);
                    }
                    else
                    {
                        // Sequence mode. The sequence id comes from Up_TS_TSF at channel 0, and
                        // the level is computed at the loudest tone of that sequence.
                        // User_Pressure_Beep_Frequency only appears in the not-found message.
                        result = ConvertToneSequenceLevelFromAcousticToDigital(
                        memoryTypeId,
                        acousticValue,
                        ParamIdentifier.User_Pressure_Beep_Frequency,
                        ParamIdentifier.Up_TS_TSF);
                    }
                    break;
                // Same single-tone or sequence choice as above, keyed on VOL_ctrl_MODE. The
                // decrease tone uses ToneSeqVC2, which GetToneSequenceIndex shifts by 100 before
                // the map lookup.
                case ParamIdentifierAcoustic.VCDecreaseIndicatorToneLevel:
                    if (m_FirmwareDefinition.ParameterValues.GetParamValue(memoryTypeId, ParamIdentifier.VOL_ctrl_MODE, channelIndex) == 0.0)
                    {
                        result = ConvertToneLevelFromAcousticToDigital(
                        memoryTypeId,
                        acousticValue,
                        ParamIdentifier.VCDecreaseIndicatorToneFrequency,
                        true,
                        true);
                    }
                    else
                    {
                        result = ConvertToneSequenceLevelFromAcousticToDigital(
                        memoryTypeId,
                        acousticValue,
                        ParamIdentifier.VCDecreaseIndicatorToneFrequency,
                        ParamIdentifier.ToneSeqVC2);
                    }
                    break;
                // Increase counterpart, keyed on VOL_ctrl_MODE1. It uses ToneSeqVC1, which is also
                // shifted by 100 before lookup.
                case ParamIdentifierAcoustic.VCIncreaseIndicatorToneLevel:
                    if (m_FirmwareDefinition.ParameterValues.GetParamValue(memoryTypeId, ParamIdentifier.VOL_ctrl_MODE1, channelIndex) == 0.0)
                    {
                        result = ConvertToneLevelFromAcousticToDigital(
                        memoryTypeId,
                        acousticValue,
                        ParamIdentifier.VCIncreaseIndicatorToneFrequency,
                        true,
                        true);
                    }
                    else
                    {
                        result = ConvertToneSequenceLevelFromAcousticToDigital(
                        memoryTypeId,
                        acousticValue,
                        ParamIdentifier.VCIncreaseIndicatorToneFrequency,
                        ParamIdentifier.ToneSeqVC1);
                    }
                    break;
                // Keyed on VolPosXtion. Volume_Position_Beep_TS is another sequence id that is
                // shifted by 100 before lookup.
                case ParamIdentifierAcoustic.VCPositionBeepLevel:
                    if (m_FirmwareDefinition.ParameterValues.GetParamValue(memoryTypeId, ParamIdentifier.VolPosXtion, channelIndex) == 0.0)
                    {
                        result = ConvertToneLevelFromAcousticToDigital(
                            memoryTypeId,
                            acousticValue,
                            ParamIdentifier.VCPositionToneFrequency,
                            true,
                            true);
                    }
                    else
                    {
                        result = ConvertToneSequenceLevelFromAcousticToDigital(
                            memoryTypeId,
                            acousticValue,
                            ParamIdentifier.VCPositionToneFrequency,
                            ParamIdentifier.Volume_Position_Beep_TS);
                    }
                    break;
                case ParamIdentifierAcoustic.MemChangeBeepLevel:
                    // Prog_Chg_TS serves here only as the mode switch, read at channelIndex. A
                    // zero value selects the single ProgramSwitchToneFrequency tone.
                    if (m_FirmwareDefinition.ParameterValues.GetParamValue(memoryTypeId, ParamIdentifier.Prog_Chg_TS, channelIndex) == 0.0)
                    {
                        result = ConvertToneLevelFromAcousticToDigital(
                            memoryTypeId,
                            acousticValue,
                            ParamIdentifier.ProgramSwitchToneFrequency,
                            true,
                            true);
                    }
                    else
                    {
                        // In sequence mode the program-change beep looks up its sequence through
                        // Prog_Chg_TelecoilTS per channel, not through the frequency parameter.
                        result = ConvertTelecoilToneSequenceLevelFromAcousticToDigital(
                            memoryTypeId, ParamIdentifier.Prog_Chg_TelecoilTS, acousticValue, channelIndex);
                    }
                    break;
                // The value stored in SineGenLvl at channel 0 is passed where a frequency
                // parameter is expected. It is cast to int and used as the tone frequency in Hz,
                // as are Power_Off_ToneLvl and PO_TSF in the next two cases.
                case ParamIdentifierAcoustic.SineGeneratorLevel:
                    result = ConvertToneLevelFromAcousticToDigital(
                        memoryTypeId,
                        acousticValue,
                        ParamIdentifier.SineGenLvl,
                        true,
                        true);
                    break;
                case ParamIdentifierAcoustic.PowerDownBeepLevel:
                    result = ConvertToneLevelFromAcousticToDigital(
                        memoryTypeId,
                        acousticValue,
                        ParamIdentifier.Power_Off_ToneLvl,
                        true,
                        true);
                    break;
                case ParamIdentifierAcoustic.PowerOnIndicatorLevel:
                    result = ConvertToneLevelFromAcousticToDigital(
                        memoryTypeId,
                        acousticValue,
                        ParamIdentifier.PO_TSF,
                        true,
                        true);
                    break;
                // From here through PhoneAlertIndicatorToneLevel, each parameter always uses
                // sequence mode. The second identifier holds the sequence id read at channel 0,
                // and the first identifier appears only in the not-found message.
                case ParamIdentifierAcoustic.SelfDiagSuccessIndicatorToneLevel:
                    result = ConvertToneSequenceLevelFromAcousticToDigital(
                        memoryTypeId,
                        acousticValue,
                        ParamIdentifier.Gen_No_Fail_ToneFreq,
                        ParamIdentifier.Gen_No_Fail_ToneSeq);
                    break;
                case ParamIdentifierAcoustic.SelfDiagFailureIndicatorToneLevel:
                    result = ConvertToneSequenceLevelFromAcousticToDigital(
                        memoryTypeId,
                        acousticValue,
                        ParamIdentifier.Gen_Chk_Fail_ToneLvl,
                        ParamIdentifier.Gen_Chk_Fail_TS);
                    break;
                case ParamIdentifierAcoustic.GenericFailIndicatorToneLevel:
                    result = ConvertToneSequenceLevelFromAcousticToDigital(
                        memoryTypeId,
                        acousticValue,
                        ParamIdentifier.VolTS_ToneLevel,
                        ParamIdentifier.VolTS);
                    break;
                case ParamIdentifierAcoustic.LowBatteryWarningLevel:
                    result = ConvertToneSequenceLevelFromAcousticToDigital(
                        memoryTypeId,
                        acousticValue,
                        ParamIdentifier.LowBatt_ToneLvl,
                        ParamIdentifier.LowBatt_TS);
                    break;
                case ParamIdentifierAcoustic.PowerUpBeepLevel:
                    result = ConvertToneSequenceLevelFromAcousticToDigital(
                        memoryTypeId,
                        acousticValue,
                        ParamIdentifier.Pwr_Up_TS_Frq,
                        ParamIdentifier.Power_On_ToneType);
                    break;
                case ParamIdentifierAcoustic.FollowUpReminderIndicatorToneLevel:
                    result = ConvertToneSequenceLevelFromAcousticToDigital(
                        memoryTypeId,
                        acousticValue,
                        ParamIdentifier.FollowUp_Tone_Freq,
                        ParamIdentifier.FollowUp_Tone_Sequence);
                    break;
                case ParamIdentifierAcoustic.CueIndicatorToneLevel:
                    result = ConvertToneSequenceLevelFromAcousticToDigital(
                        memoryTypeId,
                        acousticValue,
                        ParamIdentifier.Locate_ToneLevel,
                        ParamIdentifier.Locate_ToneSeq);
                    break;
                case ParamIdentifierAcoustic.VCMinIndicatorToneLevel:
                    result = ConvertToneSequenceLevelFromAcousticToDigital(
                        memoryTypeId,
                        acousticValue,
                        ParamIdentifier.VolTS_Frq_C1_15,
                        ParamIdentifier.VolTS_MIN);
                    break;
                case ParamIdentifierAcoustic.VCMaxIndicatorToneLevel:
                    result = ConvertToneSequenceLevelFromAcousticToDigital(
                        memoryTypeId,
                        acousticValue,
                        ParamIdentifier.VolTS_Frq_MaxVol_C1_7,
                        ParamIdentifier.VolTS_MAX);
                    break;
                case ParamIdentifierAcoustic.DtmfLockIndicatorToneLevel:
                    result = ConvertToneSequenceLevelFromAcousticToDigital(
                        memoryTypeId,
                        acousticValue,
                        ParamIdentifier.DTMF_Lock_Frequency,
                        ParamIdentifier.DTMF_Lock_Tone_Sequence);
                    break;
                case ParamIdentifierAcoustic.DTMFUnlockIndicatorToneLevel:
                    result = ConvertToneSequenceLevelFromAcousticToDigital(
                        memoryTypeId,
                        acousticValue,
                        ParamIdentifier.DTMF_Unlock_Frequency,
                        ParamIdentifier.DTMF_Lock_Unlock_TS);
                    break;
                case ParamIdentifierAcoustic.TVSNoiseControlToggleOnIndicatorToneLevel:
                    result = ConvertToneSequenceLevelFromAcousticToDigital(
                        memoryTypeId,
                        acousticValue,
                        ParamIdentifier.TVS_Ctrl_TS_Frq,
                        ParamIdentifier.Noise_Ctrl_TS_Tgl);
                    break;
                case ParamIdentifierAcoustic.NoiseControlIndicatorToneLevel:
                    result = ConvertToneSequenceLevelFromAcousticToDigital(
                        memoryTypeId,
                        acousticValue,
                        ParamIdentifier.NRE_NoiseControlToneSequence_ToneFrequ,
                        ParamIdentifier.NRE_NoiseControlToneSequence);
                    break;
                case ParamIdentifierAcoustic.PhoneAlertIndicatorToneLevel:
                    result = ConvertToneSequenceLevelFromAcousticToDigital(
                        memoryTypeId,
                        acousticValue,
                        ParamIdentifier.PhoneOn_TS_ToneFreq,
                        ParamIdentifier.PhoneOn_TS);
                    break;
                // All speech levels share one path and differ only in which index parameter
                // GetSpeechParameterIndex reads. Passing false means the translator is used only
                // when Phrase_Sel selects a speech set. Otherwise the fixed 111 dB offset applies.
                case ParamIdentifierAcoustic.StandByIndicatorSpeechLevel:
                case ParamIdentifierAcoustic.LowBatteryWarningSpeechLevel:
                case ParamIdentifierAcoustic.PowerDownIndicatorSpeechLevel:
                case ParamIdentifierAcoustic.MemChangeIndicatorSpeechLevel:
                case ParamIdentifierAcoustic.VCPositionIndicatorSpeechLevel:
                case ParamIdentifierAcoustic.SelfDiagSuccessIndicatorSpeechLevel:
                case ParamIdentifierAcoustic.SelfDiagFailureIndicatorSpeechLevel:
                case ParamIdentifierAcoustic.FollowUpReminderIndicatorSpeechLevel:
                case ParamIdentifierAcoustic.CueIndicatorSpeechLevel:
                case ParamIdentifierAcoustic.TelecoilIndicatorSpeechLevel:
                case ParamIdentifierAcoustic.VCMaxIndicatorSpeechLevel:
                case ParamIdentifierAcoustic.VCMinIndicatorSpeechLevel:
                case ParamIdentifierAcoustic.VCIncreaseIndicatorSpeechLevel:
                case ParamIdentifierAcoustic.VCDecreaseIndicatorSpeechLevel:
                case ParamIdentifierAcoustic.DtmfLockIndicatorSpeechLevel:
                case ParamIdentifierAcoustic.PowerOnIndicatorSpeechLevel:
                case ParamIdentifierAcoustic.CapSwitchWakeUpIndicatorSpeechLevel:
                case ParamIdentifierAcoustic.DTMFUnlockIndicatorSpeechLevel:
                case ParamIdentifierAcoustic.TVSNoiseControlToggleOnIndicatorSpeechLevel:
                case ParamIdentifierAcoustic.PhoneAlertIndicatorSpeechLevel:
                case ParamIdentifierAcoustic.GenericFailSpeechLevel:
                case ParamIdentifierAcoustic.NoiseControlIndicatorSpeechLevel:
                    result = ConvertSpeechLevelFromAcousticToDigital(
                        acousticParameterId,
                        channelIndex,
                        acousticValue,
                        false);
                    break;
                // The range check is on. The level is rounded, then clamped to the acoustic
                // equivalents of the parameter's firmware min and max, before the model call.
                case ParamIdentifierAcoustic.EnvDetMaximumWNOGainReductionLevel:
                case ParamIdentifierAcoustic.EnvDetMinimumWNOGainReductionLevels:
                case ParamIdentifierAcoustic.EnvDetMaximumWNDGainReductionLevel:
                case ParamIdentifierAcoustic.EnvDetMinimumWNDGainReductionLevel:
                case ParamIdentifierAcoustic.EnvDetMaximumMNGainReductionLevel:
                case ParamIdentifierAcoustic.EnvDetMinimumMNGainReductionLevels:
                    result = ConvertEnvironmentalDetectionFromAcousticToDigital(
                        acousticParameterId,
                        memoryTypeId,
                        acousticValue,
                        channelIndex,
                        true);
                    break;
                // For all five parameters, the clamping limits come from Enable_BM_1 in memory
                // VALUE_14 at the given channel, whatever memoryTypeId is passed. The model offset
                // does use the memory index.
                case ParamIdentifierAcoustic.ExpansionThreshold:
                case ParamIdentifierAcoustic.CompressionThreshold:
                case ParamIdentifierAcoustic.MusicCompressionThreshold:
                case ParamIdentifierAcoustic.MusicUpperLoudnessLimit:
                case ParamIdentifierAcoustic.MusicExpansionThreshold:
                    result = ConvertCompressionThresholdFromAcousticToDigital(memoryTypeId, acousticValue, channelIndex, ParamIdentifier.Enable_BM_1);
                    break;
                // Only channels 0, 1 and 2 have DTMF frequencies. Any other channel index ends in
                // ArgumentException.
                case ParamIdentifierAcoustic.DtmfWolaMagThresholdHigh:
                case ParamIdentifierAcoustic.DtmfWolaMagThresholdLow:
                    result = ConvertDTMFFromAcousticToDigital(acousticParameterId, memoryTypeId, acousticValue, channelIndex, true);
                    break;
                // Converted against model memory 0 at the given channel with no clamping, whatever
                // memory type is passed.
                case ParamIdentifierAcoustic.NoiseManagementThreshold:
                case ParamIdentifierAcoustic.NoiseMgmtLowThreshold:
                case ParamIdentifierAcoustic.MusicEqualLoudnessThreshold:
                    result = ConvertNoiseManagementThresholdFromAcousticToDigital(memoryTypeId, acousticValue, channelIndex);
                    break;
                // The offset is the model's SATOffsetToFittedCFG point for the memory index and
                // channel, and the result is not clamped.
                case ParamIdentifierAcoustic.GainAtCompThreshold:
                case ParamIdentifierAcoustic.SpeechGainAtNoiseThreshold:
                case ParamIdentifierAcoustic.GainAtExpansionThreshold:
                case ParamIdentifierAcoustic.MusicGainAtCompThreshold:
                case ParamIdentifierAcoustic.MusicGainAtEqualLoudnessThreshold:
                    result = ConvertGainAtCompThresholdFromAcousticToDigital(memoryTypeId, acousticValue, channelIndex);
                    break;
                // The offset comes from the total analog full gain at model memory 0. MaxGain has
                // only an inverse conversion, so passing it here falls through to the default case
                // and throws.
                case ParamIdentifierAcoustic.NoiseGainAtNoiseThreshold:
                    result = ConvertGainFromAcousticToDigital(memoryTypeId, acousticValue, channelIndex);
                    break;
                // The reference point is measured by temporarily rewriting output-level parameters
                // in the shared parameter set, which are put back before the call returns.
                case ParamIdentifierAcoustic.OCLThreshold:
                    result = ConvertOCLThresholdFromAcousticToDigital(memoryTypeId, acousticValue, channelIndex);
                    break;
                case ParamIdentifierAcoustic.AutoDirectLevelLow:
                case ParamIdentifierAcoustic.AutoDirectInitialLevel:
                case ParamIdentifierAcoustic.EnvAdaptOwnSpeechMaxLevel:
                case ParamIdentifierAcoustic.EnvAdaptOwnSpeechMinLevel:
                case ParamIdentifierAcoustic.EnvDetMinimumSignalLevel:
                case ParamIdentifierAcoustic.EnvAdaptMinimumSignalLevel:
                case ParamIdentifierAcoustic.EnvDetOwnSpeechMinimumSignalLevel:
                case ParamIdentifierAcoustic.EnvAdaptOwnSpeechMinimumSignalLevel:
                case ParamIdentifierAcoustic.EnvAdaptMachNoiseMaxLevel:
                case ParamIdentifierAcoustic.EnvAdaptMachNoiseMinLevel:
                case ParamIdentifierAcoustic.EnvAdaptWindNoiseMaxLevel:
                case ParamIdentifierAcoustic.EnvAdaptWindNoiseMinLevel:
                case ParamIdentifierAcoustic.E2E_DD_MaxOmniTHreshold:
                case ParamIdentifierAcoustic.SoundLevelLowerBound:
                case ParamIdentifierAcoustic.SoundLevelUpperBound:
                case ParamIdentifierAcoustic.LevelLowMediumStatisticsThreshold:
                case ParamIdentifierAcoustic.LevelMediumHighStatisticsThreshold:
                    // These levels are always converted at channel 2, regardless of the channel
                    // index passed in.
                    result = ConvertCompressionThresholdFromAcousticToDigital(memoryTypeId, acousticValue, 2, ParamIdentifier.Enable_BM_1);
                    break;
                // Neither the memory type nor the channel is passed. The result is clamped to
                // NoiseGenLvl's limits in memory VALUE_551 at channel 0.
                case ParamIdentifierAcoustic.NoiseGeneratorLevel:
                    result = ConvertNoiseGeneratorLevelFromAcousticToDigital(
                        acousticValue,
                        ParamIdentifier.NoiseGenLvl);
                    break;
                // Both identifiers use the same six-frequency full-scale level. memoryTypeId is
                // passed along, but the result does not depend on it.
                case ParamIdentifierAcoustic.SelfDiagStimuliLevel:
                case ParamIdentifierAcoustic.SelfCheckStimulusLevel:
                    result = this.ConvertSelfDiagnosisLevelFromAcousticToDigital(memoryTypeId, acousticValue);
                    break;
                // Any parameter without a case, including MaxGain in this direction, throws
                // instead of returning a default.
                default:
                    throw new NotImplementedException("There is no acoustic conversion available for the parameter:  " + acousticParameterId.ToString());
            }
            return result;
        }

        /// <summary>
        /// Inverts the DTMF conversion by running the forward conversion once at the 50 dB default
        /// and using the difference as a fixed offset. This assumes the model response is linear in
        /// dB. Range checking is turned off in that forward call, because the range check itself
        /// calls this method and would otherwise recurse without end.
        /// </summary>
        private double ConvertDTMFFromDigitalToAcoustic(ParamIdentifierAcoustic acousticParameterId, MemoryTypeID memoryTypeId, double digitalValue, int channelIndex)
        {
            // Passing false here is required to break the mutual recursion with
            // ConvertDTMFFromAcousticToDigital.
            double defaultAcoustic = ConvertDTMFFromAcousticToDigital(acousticParameterId, memoryTypeId, m_DTMFDefaultAcousticLevel, channelIndex, false);
            // Worked example: if the forward call maps 50 dB to -40 digital, the offset is -90. A
            // digital value of -30 then gives -30 - (-90) = 60 dB.
            double offset = defaultAcoustic - m_DTMFDefaultAcousticLevel;
            double acoustic = digitalValue - offset;
            return acoustic;
        }

        /// <summary>
        /// Builds a five-tone spectrum for the channel at the requested level, runs the model in
        /// tone-train mode for the memory, and returns the digital dB the model reports for that
        /// channel. With enforceRangeCheck true, it first calls the inverse twice, and each inverse
        /// calls this method once with the check off. One checked call therefore makes three model
        /// runs.
        /// </summary>
        private double ConvertDTMFFromAcousticToDigital(ParamIdentifierAcoustic acousticParameterId, MemoryTypeID memoryTypeId, double acousticValue, int channelIndex, bool enforceRangeCheck)
        {
            // Clamps the acoustic value to the acoustic equivalents of the firmware's digital
            // limits before converting, so the result always stays within the settable range.
            if (enforceRangeCheck)
            {
                // The cast reuses the acoustic id's numeric value as a firmware parameter
                // identifier for the limit lookup.
                double minDigital = m_FirmwareDefinition.GetMinValue(memoryTypeId, (ParamIdentifier)acousticParameterId, channelIndex);
                double maxDigital = m_FirmwareDefinition.GetMaxValue(memoryTypeId, (ParamIdentifier)acousticParameterId, channelIndex);
                double minAcoustic = ConvertDTMFFromDigitalToAcoustic(acousticParameterId, memoryTypeId, minDigital, channelIndex);
                double maxAcoustic = ConvertDTMFFromDigitalToAcoustic(acousticParameterId, memoryTypeId, maxDigital, channelIndex);
                // Clamping happens in the acoustic domain, so a request below the minimum converts
                // exactly as the minimum would. An invalid channel still ends in the
                // ArgumentException below, raised first from the inverse's forward call.
                if (acousticValue < minAcoustic)
                    acousticValue = minAcoustic;
                else if (acousticValue > maxAcoustic)
                    acousticValue = maxAcoustic;
            }

            // Receives the channel's first tone frequency, which the loop below then advances in
            // 100 Hz steps.
            int dtmfToneFrequency;
            // Only channels 0, 1 and 2 have a DTMF start frequency. Any other index throws.
            if (!m_DTMFChannelFrequencies.TryGetValue(channelIndex, out dtmfToneFrequency))
                throw new ArgumentException("Invalid channel index", "channelIndex");

            // Builds five tone frequencies 100 Hz apart from the channel start. For channel 1
            // these are 800, 900, 1000, 1100 and 1200 Hz, which fill the 500 Hz channel width.
            var steadyStateFrequencies = new List<int>(m_DTMFFrequencyCount);
            for (int i = 0; i < m_DTMFFrequencyCount; ++i)
            {
                steadyStateFrequencies.Add(dtmfToneFrequency);
                dtmfToneFrequency += m_DTMFFrequencyIncrement;
            }

            // Initial capacity only. The loop below adds one entry per 100 Hz step, 80 at the
            // default bandwidth.
            var acousticRMSValues = new SortedList<int, double>(ModelElementFrequencyCount);
            // Fills 100 Hz steps from 100 Hz up to FirmwareBandwidth, 80 points at 8000 Hz. Only
            // the DTMF tones are nonzero.
            for (int frequency = m_DTMFFrequencyIncrement; frequency <= FirmwareBandwidth; frequency += m_DTMFFrequencyIncrement)
            {
                // Bins without a DTMF tone get 0.0 instead of being left out, so the model always
                // receives the complete frequency grid.
                double spl = 0.0;
                if (steadyStateFrequencies.Contains(frequency))
                    spl = acousticValue - m_DTMFConversionFactor;
                acousticRMSValues.Add(frequency, spl);
            }

            // Memory types not listed in ConvertMemoryTypeIDToMemoryIndex map to model memory 0.
            int memoryIndex = ConvertMemoryTypeIDToMemoryIndex(memoryTypeId);

            SortedList<int, double> digitalRMSValues =
                m_Model.CalculateResponse(ModelCalculationType.DigitalDb, StimulisMode.ToneTrain, memoryIndex, acousticRMSValues);

            // The channel's value is read at position channelIndex + 1, one past the channel
            // index. This offset differs from the environmental-detection path, which reads at
            // channelIndex.
            KeyValuePair<int, double> element = digitalRMSValues.ElementAt(channelIndex + 1);

            return element.Value;
        }

        /// <summary>
        /// Same default-point offset inverse as the DTMF path, using the 60 dB default. It
        /// validates the channel the same way the forward method does, so an invalid index throws
        /// before any model call.
        /// </summary>
        private double ConvertEnvironmentalDetectionFromDigitalToAcoustic(ParamIdentifierAcoustic acousticParameterId, MemoryTypeID memoryTypeId, double digitalValue, int channelIndex)
        {
            switch (acousticParameterId)
            {
                case ParamIdentifierAcoustic.EnvDetMaximumWNDGainReductionLevel:
                case ParamIdentifierAcoustic.EnvDetMinimumWNDGainReductionLevel:
                case ParamIdentifierAcoustic.EnvDetMaximumWNOGainReductionLevel:
                case ParamIdentifierAcoustic.EnvDetMinimumWNOGainReductionLevels:
                    // The WND/WNO gain-reduction parameters accept only channels 0–3. The other
                    // parameters accept 0 up to FirmwareChannelCount - 1.
                    if (channelIndex < 0 || channelIndex > 3)
                        throw new ArgumentException("channel index out of range", "channelIndex");
                    break;
                default:
                    if (channelIndex < 0 || channelIndex > (FirmwareChannelCount - 1))
                        throw new ArgumentException("channel index out of range", "channelIndex");
                    break;
            }
            // The probe result is rounded by the forward method. Worked example: if 60 dB gives 45
            // digital, the offset is -15, and a digital value of 10 becomes 10 - (-15) = 25 dB.
            // The result is not rounded.
            double defaultAcoustic = ConvertEnvironmentalDetectionFromAcousticToDigital(acousticParameterId, memoryTypeId, m_EnvironmentalDetectionDefaultAcousticLevel, channelIndex, false);
            double offset = defaultAcoustic - m_EnvironmentalDetectionDefaultAcousticLevel;
            double acoustic = digitalValue - offset;
            return acoustic;
        }

        /// <summary>
        /// Validates the channel, rounds and optionally clamps the level, feeds a flat spectrum at
        /// that level to the model, and returns the rounded digital value at the channel's
        /// position. The range check calls the inverse twice, and each inverse repeats the channel
        /// check and runs the model once.
        /// </summary>
        private double ConvertEnvironmentalDetectionFromAcousticToDigital(ParamIdentifierAcoustic acousticParameterId, MemoryTypeID memoryTypeId, double acousticValue, int channelIndex, bool enforceRangeCheck)
        {
            switch (acousticParameterId)
            {
                case ParamIdentifierAcoustic.EnvDetMaximumWNDGainReductionLevel:
                case ParamIdentifierAcoustic.EnvDetMinimumWNDGainReductionLevel:
                case ParamIdentifierAcoustic.EnvDetMaximumWNOGainReductionLevel:
                case ParamIdentifierAcoustic.EnvDetMinimumWNOGainReductionLevels:
                    // Same limits as the inverse. The two MN gain-reduction parameters fall into
                    // the default branch, so they accept any channel up to FirmwareChannelCount -
                    // 1.
                    if (channelIndex < 0 || channelIndex > 3)
                        throw new ArgumentException("channel index out of range", "channelIndex");
                    break;
                default:
                    if (channelIndex < 0 || channelIndex > (FirmwareChannelCount - 1))
                        throw new ArgumentException("channel index out of range", "channelIndex");
                    break;
            }
            // The input is rounded before clamping and the output is rounded again, so both sides
            // are whole dB values. A non-integer digital value passed to the inverse is not
            // rounded.
            acousticValue = Math.Round(acousticValue);
            if (enforceRangeCheck)
            {
                // As in the DTMF path, the acoustic id's numeric value doubles as the firmware
                // identifier for the limit lookup.
                double minDigital = m_FirmwareDefinition.GetMinValue(memoryTypeId, (ParamIdentifier)acousticParameterId, channelIndex);
                double maxDigital = m_FirmwareDefinition.GetMaxValue(memoryTypeId, (ParamIdentifier)acousticParameterId, channelIndex);
                double minAcoustic = ConvertEnvironmentalDetectionFromDigitalToAcoustic(acousticParameterId, memoryTypeId, minDigital, channelIndex);
                double maxAcoustic = ConvertEnvironmentalDetectionFromDigitalToAcoustic(acousticParameterId, memoryTypeId, maxDigital, channelIndex);
                // After clamping, the value can be fractional again, because the inverse does not
                // round its result. The final rounding of the model output still yields a whole
                // number.
                if (acousticValue < minAcoustic)
                    acousticValue = minAcoustic;
                else if (acousticValue > maxAcoustic)
                    acousticValue = maxAcoustic;
            }

            var acousticRMSValues = new SortedList<int, double>(EnvironmentalDetectionFrequencyCount);
            // Applies a flat spectrum at the same per-bin level to every 100 Hz bin. The
            // 10·log10(5) factor matches the DTMF case, not the bin count.
            double spl = acousticValue - m_EnvironmentalDetectionConversionFactor;
            // Covers 100 Hz to FirmwareBandwidth inclusive, 80 bins at 8000 Hz, each at the same
            // level.
            for (int frequency = 100; frequency <= FirmwareBandwidth; frequency += 100)
            {
                acousticRMSValues.Add(frequency, spl);
            }

            // The memory index selects which model memory the response is computed for. Unlisted
            // memory types use memory 0.
            int memoryIndex = ConvertMemoryTypeIDToMemoryIndex(memoryTypeId);
            SortedList<int, double> digitalRMSValues =
            m_Model.CalculateResponse(ModelCalculationType.DigitalDb, StimulisMode.ToneTrain, memoryIndex, acousticRMSValues);

            // Reads the model output at position channelIndex, which relies on the model returning
            // at least FirmwareChannelCount entries in channel order.
            KeyValuePair<int, double> element = digitalRMSValues.ElementAt(channelIndex);

            // Math.Round without a mode rounds halves to the nearest even number, so 2.5 becomes 2
            // and 3.5 becomes 4.
            double digitalValue = Math.Round(element.Value);

            return digitalValue;
        }

        /// <summary>
        /// Mirror of ConvertAcousticToDigital, with the same field side effects. It handles
        /// MaxGain, which the acoustic-to-digital direction does not.
        /// </summary>
        public override double ConvertDigitalToAcoustic(MemoryTypeID memoryTypeId, ParamIdentifierAcoustic acousticParameterId, double digitalValue, int channelIndex)
        {
            double result;
            m_currentAcousticParameterId = acousticParameterId;
            m_channelIndex = channelIndex;
            switch (acousticParameterId)
            {
                case ParamIdentifierAcoustic.CapSwitchWakeUpIndicatorToneLevel:
                    if (m_FirmwareDefinition.ParameterValues.GetParamValue(memoryTypeId, ParamIdentifier.Up_TS_Mode, channelIndex) == 0.0)
                    {
                        // Mirror of the forward single-tone branch. Calibration is applied, but
                        // this direction has no clamping, so a forward result that was clamped
                        // does not map back to the original request.
                        result = ConvertToneLevelFromDigitalToAcoustic(
                        memoryTypeId,
                        digitalValue,
                        ParamIdentifier.User_Pressure_Beep_Frequency,
                        true);
                    }
                    else
                    {
                        // The sequence id again comes from channel 0. The loudest tone is chosen
                        // with the parameter and channel just stored in the fields.
                        result = ConvertToneSequenceLevelFromDigitalToAcoustic(
                        memoryTypeId,
                        digitalValue,
                        ParamIdentifier.User_Pressure_Beep_Frequency,
                        ParamIdentifier.Up_TS_TSF);
                    }
                    break;
                case ParamIdentifierAcoustic.VCDecreaseIndicatorToneLevel:
                    if (m_FirmwareDefinition.ParameterValues.GetParamValue(memoryTypeId, ParamIdentifier.VOL_ctrl_MODE, channelIndex) == 0.0)
                    {
                        result = ConvertToneLevelFromDigitalToAcoustic(
                        memoryTypeId,
                        digitalValue,
                        ParamIdentifier.VCDecreaseIndicatorToneFrequency,
                        true);
                    }
                    else
                    {
                        result = ConvertToneSequenceLevelFromDigitalToAcoustic(
                        memoryTypeId,
                        digitalValue,
                        ParamIdentifier.VCDecreaseIndicatorToneFrequency,
                        ParamIdentifier.ToneSeqVC2);
                    }
                    break;
                case ParamIdentifierAcoustic.VCIncreaseIndicatorToneLevel:
                    if (m_FirmwareDefinition.ParameterValues.GetParamValue(memoryTypeId, ParamIdentifier.VOL_ctrl_MODE1, channelIndex) == 0.0)
                    {
                        // Increase tone, mirroring the forward branch that is keyed on
                        // VOL_ctrl_MODE1.
                        result = this.ConvertToneLevelFromDigitalToAcoustic(
                        memoryTypeId,
                        digitalValue,
                        ParamIdentifier.VCIncreaseIndicatorToneFrequency,
                        true);
                    }
                    else
                    {
                        result = ConvertToneSequenceLevelFromDigitalToAcoustic(
                        memoryTypeId,
                        digitalValue,
                        ParamIdentifier.VCIncreaseIndicatorToneFrequency,
                        ParamIdentifier.ToneSeqVC1);
                    }
                    break;
                case ParamIdentifierAcoustic.VCPositionBeepLevel:
                    if (m_FirmwareDefinition.ParameterValues.GetParamValue(memoryTypeId, ParamIdentifier.VolPosXtion, channelIndex) == 0.0)
                    {
                        // Single-tone inverse for the position beep, with calibration and no
                        // clamping.
                        result = this.ConvertToneLevelFromDigitalToAcoustic(
                            memoryTypeId,
                            digitalValue,
                            ParamIdentifier.VCPositionToneFrequency,
                            true);
                    }
                    else
                    {
                        result = ConvertToneSequenceLevelFromDigitalToAcoustic(
                            memoryTypeId,
                            digitalValue,
                            ParamIdentifier.VCPositionToneFrequency,
                            ParamIdentifier.Volume_Position_Beep_TS);
                    }
                    break;
                case ParamIdentifierAcoustic.MemChangeBeepLevel:
                    if (this.m_FirmwareDefinition.ParameterValues.GetParamValue(memoryTypeId, ParamIdentifier.Prog_Chg_TS, channelIndex) == 0.0)
                    {
                        result = this.ConvertToneLevelFromDigitalToAcoustic(
                            memoryTypeId,
                            digitalValue,
                            ParamIdentifier.ProgramSwitchToneFrequency,
                            true);
                    }
                    else
                    {
                        // Reads the sequence id through Prog_Chg_TelecoilTS at channelIndex,
                        // without the 100 shift, matching the forward branch.
                        result = ConvertTelecoilSequenceLevelFromDigitalToAcoustic(
                            memoryTypeId,
                            ParamIdentifier.Prog_Chg_TelecoilTS,
                            digitalValue,
                            channelIndex);

                    }
                    break;
                // As in the forward direction, the stored SineGenLvl value is taken as the tone
                // frequency.
                case ParamIdentifierAcoustic.SineGeneratorLevel:
                    result = this.ConvertToneLevelFromDigitalToAcoustic(
                        memoryTypeId,
                        digitalValue,
                        ParamIdentifier.SineGenLvl,
                        true);
                    break;
                case ParamIdentifierAcoustic.PowerDownBeepLevel:
                    result = this.ConvertToneLevelFromDigitalToAcoustic(
                        memoryTypeId,
                        digitalValue,
                        ParamIdentifier.Power_Off_ToneLvl,
                        true);
                    break;
                case ParamIdentifierAcoustic.PowerOnIndicatorLevel:
                    result = this.ConvertToneLevelFromDigitalToAcoustic(
                        memoryTypeId,
                        digitalValue,
                        ParamIdentifier.PO_TSF,
                        true);
                    break;
                case ParamIdentifierAcoustic.SelfDiagSuccessIndicatorToneLevel:
                    result = this.ConvertToneSequenceLevelFromDigitalToAcoustic(
                        memoryTypeId,
                        digitalValue,
                        ParamIdentifier.Gen_No_Fail_ToneFreq,
                        ParamIdentifier.Gen_No_Fail_ToneSeq);
                    break;
                case ParamIdentifierAcoustic.SelfDiagFailureIndicatorToneLevel:
                    result = this.ConvertToneSequenceLevelFromDigitalToAcoustic(
                        memoryTypeId,
                        digitalValue,
                        ParamIdentifier.Gen_Chk_Fail_ToneLvl,
                        ParamIdentifier.Gen_Chk_Fail_TS);
                    break;
                case ParamIdentifierAcoustic.GenericFailIndicatorToneLevel:
                    result = this.ConvertToneSequenceLevelFromDigitalToAcoustic(
                        memoryTypeId,
                        digitalValue,
                        ParamIdentifier.VolTS_ToneLevel,
                        ParamIdentifier.VolTS);
                    break;
                case ParamIdentifierAcoustic.FollowUpReminderIndicatorToneLevel:
                    result = this.ConvertToneSequenceLevelFromDigitalToAcoustic(
                        memoryTypeId,
                        digitalValue,
                        ParamIdentifier.FollowUp_Tone_Freq,
                        ParamIdentifier.FollowUp_Tone_Sequence);
                    break;
                case ParamIdentifierAcoustic.LowBatteryWarningLevel:
                    result = this.ConvertToneSequenceLevelFromDigitalToAcoustic(
                        memoryTypeId,
                        digitalValue,
                        ParamIdentifier.LowBatt_ToneLvl,
                        ParamIdentifier.LowBatt_TS);
                    break;
                case ParamIdentifierAcoustic.PowerUpBeepLevel:
                    result = this.ConvertToneSequenceLevelFromDigitalToAcoustic(
                        memoryTypeId,
                        digitalValue,
                        ParamIdentifier.Pwr_Up_TS_Frq,
                        ParamIdentifier.Power_On_ToneType);
                    break;
                case ParamIdentifierAcoustic.CueIndicatorToneLevel:
                    result = this.ConvertToneSequenceLevelFromDigitalToAcoustic(
                        memoryTypeId,
                        digitalValue,
                        ParamIdentifier.Locate_ToneLevel,
                        ParamIdentifier.Locate_ToneSeq);
                    break;
                case ParamIdentifierAcoustic.VCMinIndicatorToneLevel:
                    result = this.ConvertToneSequenceLevelFromDigitalToAcoustic(
                        memoryTypeId,
                        digitalValue,
                        ParamIdentifier.VolTS_Frq_C1_15,
                        ParamIdentifier.VolTS_MIN);
                    break;
                case ParamIdentifierAcoustic.VCMaxIndicatorToneLevel:
                    result = this.ConvertToneSequenceLevelFromDigitalToAcoustic(
                        memoryTypeId,
                        digitalValue,
                        ParamIdentifier.VolTS_Frq_MaxVol_C1_7,
                        ParamIdentifier.VolTS_MAX);
                    break;
                case ParamIdentifierAcoustic.DtmfLockIndicatorToneLevel:
                    result = this.ConvertToneSequenceLevelFromDigitalToAcoustic(
                        memoryTypeId,
                        digitalValue,
                        ParamIdentifier.DTMF_Lock_Frequency,
                        ParamIdentifier.DTMF_Lock_Tone_Sequence);
                    break;
                case ParamIdentifierAcoustic.DTMFUnlockIndicatorToneLevel:
                    result = this.ConvertToneSequenceLevelFromDigitalToAcoustic(
                        memoryTypeId,
                        digitalValue,
                        ParamIdentifier.DTMF_Unlock_Frequency,
                        ParamIdentifier.DTMF_Lock_Unlock_TS);
                    break;
                case ParamIdentifierAcoustic.TVSNoiseControlToggleOnIndicatorToneLevel:
                    result = this.ConvertToneSequenceLevelFromDigitalToAcoustic(
                        memoryTypeId,
                        digitalValue,
                        ParamIdentifier.TVS_Ctrl_TS_Frq,
                        ParamIdentifier.Noise_Ctrl_TS_Tgl);
                    break;
                case ParamIdentifierAcoustic.NoiseControlIndicatorToneLevel:
                    result = this.ConvertToneSequenceLevelFromDigitalToAcoustic(
                        memoryTypeId,
                        digitalValue,
                        ParamIdentifier.NRE_NoiseControlToneSequence_ToneFrequ,
                        ParamIdentifier.NRE_NoiseControlToneSequence);
                    break;
                case ParamIdentifierAcoustic.PhoneAlertIndicatorToneLevel:
                    result = this.ConvertToneSequenceLevelFromDigitalToAcoustic(
                        memoryTypeId,
                        digitalValue,
                        ParamIdentifier.PhoneOn_TS_ToneFreq,
                        ParamIdentifier.PhoneOn_TS);
                    break;
                // This inverse has no flag. An uninitialized translator always means the fixed 111
                // dB offset, and no upper cap is applied.
                case ParamIdentifierAcoustic.StandByIndicatorSpeechLevel:
                case ParamIdentifierAcoustic.LowBatteryWarningSpeechLevel:
                case ParamIdentifierAcoustic.PowerDownIndicatorSpeechLevel:
                case ParamIdentifierAcoustic.MemChangeIndicatorSpeechLevel:
                case ParamIdentifierAcoustic.VCPositionIndicatorSpeechLevel:
                case ParamIdentifierAcoustic.SelfDiagSuccessIndicatorSpeechLevel:
                case ParamIdentifierAcoustic.SelfDiagFailureIndicatorSpeechLevel:
                case ParamIdentifierAcoustic.FollowUpReminderIndicatorSpeechLevel:
                case ParamIdentifierAcoustic.CueIndicatorSpeechLevel:
                case ParamIdentifierAcoustic.TelecoilIndicatorSpeechLevel:
                case ParamIdentifierAcoustic.VCMaxIndicatorSpeechLevel:
                case ParamIdentifierAcoustic.VCMinIndicatorSpeechLevel:
                case ParamIdentifierAcoustic.VCIncreaseIndicatorSpeechLevel:
                case ParamIdentifierAcoustic.VCDecreaseIndicatorSpeechLevel:
                case ParamIdentifierAcoustic.DtmfLockIndicatorSpeechLevel:
                case ParamIdentifierAcoustic.PowerOnIndicatorSpeechLevel:
                case ParamIdentifierAcoustic.CapSwitchWakeUpIndicatorSpeechLevel:
                case ParamIdentifierAcoustic.DTMFUnlockIndicatorSpeechLevel:
                case ParamIdentifierAcoustic.TVSNoiseControlToggleOnIndicatorSpeechLevel:
                case ParamIdentifierAcoustic.PhoneAlertIndicatorSpeechLevel:
                case ParamIdentifierAcoustic.GenericFailSpeechLevel:
                case ParamIdentifierAcoustic.NoiseControlIndicatorSpeechLevel:
                    result = this.ConvertSpeechLevelFromDigitalToAcoustic(
                        acousticParameterId, channelIndex, digitalValue);
                    break;
                // Unclamped inverse. A digital value outside the firmware range maps to an
                // acoustic value the forward path would never return.
                case ParamIdentifierAcoustic.ExpansionThreshold:
                case ParamIdentifierAcoustic.CompressionThreshold:
                case ParamIdentifierAcoustic.MusicCompressionThreshold:
                case ParamIdentifierAcoustic.MusicUpperLoudnessLimit:
                case ParamIdentifierAcoustic.MusicExpansionThreshold:
                    result = ConvertCompressionThresholdFromDigitalToAcoustic(memoryTypeId, digitalValue, channelIndex);
                    break;
                // Validates the channel against the same per-parameter limits, then derives the
                // answer from one forward probe at 60 dB.
                case ParamIdentifierAcoustic.EnvDetMaximumWNOGainReductionLevel:
                case ParamIdentifierAcoustic.EnvDetMinimumWNOGainReductionLevels:
                case ParamIdentifierAcoustic.EnvDetMaximumWNDGainReductionLevel:
                case ParamIdentifierAcoustic.EnvDetMinimumWNDGainReductionLevel:
                case ParamIdentifierAcoustic.EnvDetMaximumMNGainReductionLevel:
                case ParamIdentifierAcoustic.EnvDetMinimumMNGainReductionLevels:
                    result = this.ConvertEnvironmentalDetectionFromDigitalToAcoustic(
                        acousticParameterId,
                        memoryTypeId,
                        digitalValue,
                        channelIndex);
                    break;
                case ParamIdentifierAcoustic.NoiseManagementThreshold:
                case ParamIdentifierAcoustic.NoiseMgmtLowThreshold:
                case ParamIdentifierAcoustic.MusicEqualLoudnessThreshold:
                    result = ConvertNoiseManagementThresholdFromDigitalToAcoustic(memoryTypeId, digitalValue, channelIndex);
                    break;
                // The channel is checked only inside the forward call made for the 50 dB probe, so
                // an invalid channel throws from there.
                case ParamIdentifierAcoustic.DtmfWolaMagThresholdHigh:
                case ParamIdentifierAcoustic.DtmfWolaMagThresholdLow:
                    result = this.ConvertDTMFFromDigitalToAcoustic(acousticParameterId, memoryTypeId, digitalValue, channelIndex);
                    break;
                case ParamIdentifierAcoustic.GainAtCompThreshold:
                case ParamIdentifierAcoustic.SpeechGainAtNoiseThreshold:
                case ParamIdentifierAcoustic.GainAtExpansionThreshold:
                case ParamIdentifierAcoustic.MusicGainAtCompThreshold:
                case ParamIdentifierAcoustic.MusicGainAtEqualLoudnessThreshold:
                    result = ConvertGainAtCompThresholdFromDigitalToAcoustic(memoryTypeId, digitalValue, channelIndex);
                    break;
                // MaxGain appears only in this direction and shares the total-analog-full-gain
                // offset at model memory 0.
                case ParamIdentifierAcoustic.NoiseGainAtNoiseThreshold:
                case ParamIdentifierAcoustic.MaxGain:
                    result = ConvertGainFromDigitalToAcoustic(memoryTypeId, digitalValue, channelIndex);
                    break;
                // Measures the same temporary OCL reference point as the forward conversion, so
                // the two directions agree for equal parameter states.
                case ParamIdentifierAcoustic.OCLThreshold:
                    result = ConvertOCLThresholdFromDigitalToAcoustic(memoryTypeId, digitalValue, channelIndex);
                    break;
                case ParamIdentifierAcoustic.AutoDirectLevelLow:
                case ParamIdentifierAcoustic.AutoDirectInitialLevel:
                case ParamIdentifierAcoustic.EnvAdaptOwnSpeechMaxLevel:
                case ParamIdentifierAcoustic.EnvAdaptOwnSpeechMinLevel:
                case ParamIdentifierAcoustic.EnvDetMinimumSignalLevel:
                case ParamIdentifierAcoustic.EnvAdaptMinimumSignalLevel:
                case ParamIdentifierAcoustic.EnvDetOwnSpeechMinimumSignalLevel:
                case ParamIdentifierAcoustic.EnvAdaptOwnSpeechMinimumSignalLevel:
                case ParamIdentifierAcoustic.EnvAdaptMachNoiseMaxLevel:
                case ParamIdentifierAcoustic.EnvAdaptMachNoiseMinLevel:
                case ParamIdentifierAcoustic.EnvAdaptWindNoiseMaxLevel:
                case ParamIdentifierAcoustic.EnvAdaptWindNoiseMinLevel:
                case ParamIdentifierAcoustic.E2E_DD_MaxOmniTHreshold:
                case ParamIdentifierAcoustic.SoundLevelLowerBound:
                case ParamIdentifierAcoustic.SoundLevelUpperBound:
                case ParamIdentifierAcoustic.LevelLowMediumStatisticsThreshold:
                case ParamIdentifierAcoustic.LevelMediumHighStatisticsThreshold:
                    // Fixed to channel 2, matching the forward direction.
                    result = ConvertCompressionThresholdFromDigitalToAcoustic(memoryTypeId, digitalValue, 2);
                    break;
                // Unlike the forward conversion, this adds the full-scale level without clamping.
                // A round trip matches only for values inside NoiseGenLvl's limits.
                case ParamIdentifierAcoustic.NoiseGeneratorLevel:
                    result = ConvertNoiseGeneratorLevelFromDigitalToAcoustic(
                        digitalValue);
                    break;
                // Adds the six-frequency full-scale level. The memory type does not change the
                // result.
                case ParamIdentifierAcoustic.SelfDiagStimuliLevel:
                case ParamIdentifierAcoustic.SelfCheckStimulusLevel:
                    result = ConvertSelfDiagnosisLevelFromDigitalToAcoustic(memoryTypeId, digitalValue);
                    break;
                default:
                    throw new NotImplementedException("There is no acoustic conversion available for the parameter:  " + acousticParameterId.ToString());
            }
            return result;
        }

        /// <summary>
        /// Expresses the requested level relative to the full-scale level computed from receiver
        /// data, then clamps it to the given parameter's firmware limits.
        /// </summary>
        protected double ConvertNoiseGeneratorLevelFromAcousticToDigital(double acousticNoiseGeneratorLevel, ParamIdentifier noiseGeneratorLevelParameter)
        {
            // Recomputed on every call from the model data and Spkrext_Array calibration. Nothing
            // is cached between calls.
            double rmsDbFs = GetFullScaleRmsDbLevelForNoiseGeneratorLevel();
            double acoustic = acousticNoiseGeneratorLevel;
            // Converting to a ratio and back is just acoustic minus the full-scale level. For
            // example, 80 dB requested with a 100 dB full-scale level gives -20 dB digital.
            double ratio = Math.Pow(10, (acoustic - rmsDbFs) / 20.0);
            double digital = 20.0 * Math.Log10(ratio);

            // Force digital value to be in settable range of firmware.
            double minDigital = m_FirmwareDefinition.GetMinValue(MemoryTypeID.VALUE_551, noiseGeneratorLevelParameter, 0);
            double maxDigital = m_FirmwareDefinition.GetMaxValue(MemoryTypeID.VALUE_551, noiseGeneratorLevelParameter, 0);
            // The two checks run one after the other, so if minDigital were above maxDigital the
            // result would end at maxDigital.
            if (digital < minDigital)
                digital = minDigital;
            if (digital > maxDigital)
                digital = maxDigital;

            return digital;
        }

        /// <summary>
        /// Worked example: a digital level of -20 with a 100 dB full-scale level gives 80. This is
        /// the exact inverse of the forward formula before clamping.
        /// </summary>
        protected double ConvertNoiseGeneratorLevelFromDigitalToAcoustic(double digitalNoiseGeneratorLevel)
        {
            double fullScaleRmsDbLevel = GetFullScaleRmsDbLevelForNoiseGeneratorLevel();
            double acoustic = digitalNoiseGeneratorLevel + fullScaleRmsDbLevel;
            return acoustic;
        }

        /// <summary>
        /// Sums receiver output power over every 100 Hz bin up to FirmwareBandwidth. Each bin's SPL
        /// is sensitivity plus the RECVE value plus 74, less RecSpecsAdjOffset. The calibration
        /// value is subtracted from the linear power sum, not from the dB value. A sum at or below
        /// zero gives NaN or -Infinity from Log10.
        /// </summary>
        private double GetFullScaleRmsDbLevelForNoiseGeneratorLevel()
        {
            // Sensitivity per frequency after any earhook and coupler corrections. Each correction
            // keeps only the frequencies it shares with the sensitivity data.
            SortedList<int, double> rece = GetReceiverSensitivityIncludingOffsets();

            // Keyed by frequency. The loop below indexes it directly at every 100 Hz bin up to
            // FirmwareBandwidth.
            SortedList<int, double> recve = m_Model.ModelData.GetValueSet(ModelDataComponent.RECVEdb);

            double dSum = 0.0;
            for (int n = 100; n <= FirmwareBandwidth; n += 100)
            {
                // Throws KeyNotFoundException if the sensitivity or RECVE data lacks any 100 Hz
                // bin. Coupler filtering in GetReceiverSensitivityIncludingOffsets can remove
                // bins.
                double rc = rece[n];
                double rv = recve[n];

                // Worked example: sensitivity 100 and RECVE -30 give 100 - 30 + 74 = 144. Less the
                // offset of 33 that gives 111, so the bin adds 10^11.1 to the power sum before
                // calibration.
                double spl = rc + rv + 74.0;
                double d = spl - RecSpecsAdjOffset;

                dSum = dSum + Math.Pow(10, (d / 10.0)) - this.GetExtendedReceiverCalibrationData(n);
            }
            // Ten times log10 turns the summed power back into dB. With 80 equal bins of d dB and
            // zero calibration, the result is d + 10·log10(80), about d + 19.03.
            double fullScaleRmsDbLevel = 10.0 * Math.Log10(dSum);
            return fullScaleRmsDbLevel;
        }

        /// <summary>
        /// Reads the tone frequency from the parameter's value at channel 0 before delegating to
        /// the frequency overload.
        /// </summary>
        protected double ConvertToneLevelFromAcousticToDigital(MemoryTypeID memoryTypeId, double acousticBeepLevel, ParamIdentifier parameterIdentifier, bool limits, bool calibrated)
        {
            // The int cast truncates toward zero, so a stored 999.9 is treated as 999 Hz before it
            // is snapped to the common grid.
            int closestCommonFrequency = (int)m_FirmwareDefinition.ParameterValues.GetParamValue(memoryTypeId, parameterIdentifier, 0);
            return ConvertToneLevelFromAcousticToDigital(memoryTypeId, acousticBeepLevel, closestCommonFrequency, limits, calibrated);
        }

        /// <summary>
        /// The memory type is Undefined and the earhook flag is ignored. The calibration flag is
        /// passed through as the calibrated argument.
        /// </summary>
        public override double ConvertToneLevelFromAcousticToDigital(double AcousticLevel, int Frequency, bool LimitDigitalValue, bool UseExtendedReceiverCalibration, bool IncludeEarhookOffsets)
        {
            // Undefined memory makes no difference here, because the tone conversion below always
            // evaluates model memory 0.
            return ConvertToneLevelFromAcousticToDigital(MemoryTypeID.Undefined, AcousticLevel, Frequency, LimitDigitalValue, UseExtendedReceiverCalibration);
        }

        /// <summary>
        /// memoryTypeId is carried through but not used in the arithmetic. The tone response comes
        /// from model memory 0, and calibration depends only on frequency.
        /// </summary>
        protected double ConvertToneLevelFromAcousticToDigital(MemoryTypeID memoryTypeId, double acousticBeepLevel, int frequency, bool limits, bool calibrated)
        {
            // The frequency is snapped to the model's common frequency grid before the model and
            // calibration lookups, so nearby frequencies give identical results.
            int closestCommonFrequency = TatraModel.FindClosestCommonFrequency(frequency);
            ModelElement spectrumRef = new ModelElement(closestCommonFrequency, 0);
            // The model's tone response for a 0 dB element at this frequency serves as the
            // acoustic-to-digital offset: digital = acoustic + calibration - reference.
            ModelElement reference = m_Model.CalculateResponsePoint(ModelCalculationType.Tone, 0, spectrumRef);
            double conversionFactor = reference.Value;
            double empiricalData = 0.0;
            if (calibrated)
            {
                empiricalData = this.GetExtendedReceiverCalibrationData(closestCommonFrequency);
            }
            // Worked example: a 70 dB request with calibration 2 and a model reference of 100
            // gives 70 + 2 - 100 = -28.
            double digitalValue = acousticBeepLevel + empiricalData - conversionFactor;

            // Results above -0.3763 are capped at -0.3763, and results below -96.32 are raised to
            // -96.32. With limits false, the raw difference is returned.
            if (limits)
            {
                //Overflow AFTER conversion from acoustic
                if (digitalValue > -0.3763)
                {
                    return -0.3763;
                }
                if (digitalValue < -96.32)
                {
                    return -96.32;
                }
            }
            return digitalValue;
        }

        protected double ConvertToneLevelFromDigitalToAcoustic(MemoryTypeID memoryTypeId, double digitalBeepLevel, ParamIdentifier parameterIdentifier, bool calibrated)
        {
            // Same channel-0 read and truncation as the forward parameter overload.
            int closestCommonFrequency = (int)m_FirmwareDefinition.ParameterValues.GetParamValue(memoryTypeId, parameterIdentifier, 0);
            return ConvertToneLevelFromDigitalToAcoustic(memoryTypeId, digitalBeepLevel, closestCommonFrequency, calibrated);
        }

        /// <summary>
        /// Exact inverse of the unclamped forward tone conversion, computed at the same snapped
        /// frequency.
        /// </summary>
        protected double ConvertToneLevelFromDigitalToAcoustic(MemoryTypeID memoryTypeId, double digitalBeepLevel, int frequency, bool calibrated)
        {
            int closestCommonFrequency = TatraModel.FindClosestCommonFrequency(frequency);
            ModelElement spectrumRef = new ModelElement(closestCommonFrequency, 0);
            ModelElement reference = m_Model.CalculateResponsePoint(ModelCalculationType.Tone, 0, spectrumRef);
            double conversionFactor = reference.Value;
            double empiricalData = 0.0;
            if (calibrated)
            {
                empiricalData = this.GetExtendedReceiverCalibrationData(closestCommonFrequency);
            }
            // Worked example, reversing the forward one: -28 - 2 + 100 = 70.
            double acousticValue = digitalBeepLevel - empiricalData + conversionFactor;
            return acousticValue;
        }

        /// <summary>
        /// Unlike the generic sequence converter, the sequence id here is read at the caller's
        /// channel and is not shifted by GetToneSequenceIndex.
        /// </summary>
        protected double ConvertTelecoilToneSequenceLevelFromAcousticToDigital(MemoryTypeID memoryTypeId, ParamIdentifier toneIndex, double acousticToneSequenceLevel, int channelIndex)
        {
            // The firmware value is truncated to int before the map lookup.
            int toneSequenceId = (int)m_FirmwareDefinition.ParameterValues.GetParamValue(memoryTypeId, toneIndex, channelIndex);
            var tones = this.GetToneSequenceTones(toneSequenceId);

            if (tones == null || tones.Count == 0)
                throw new ToneSequenceMapDataNotFoundException(
                    string.Format(CultureInfo.InvariantCulture,
                    "Could not find phone tone sequence (toneID = {0}) in xml file", toneSequenceId));

            // Continues with the shared loudest-tone conversion, which clamps and calibrates.
            var digitalToneSequenceLevel = ConvertToneSequenceLevelFromAcousticToDigital(memoryTypeId, acousticToneSequenceLevel, tones);
            return digitalToneSequenceLevel;
        }

        /// <summary>
        /// The sequence id is read from channel 0 only. Some parameters are shifted by 100 before
        /// the map lookup. paramToneFreq is used only in the error message.
        /// </summary>
        protected double ConvertToneSequenceLevelFromAcousticToDigital(MemoryTypeID memoryTypeId, double acousticToneSequenceLevel, ParamIdentifier paramToneFreq, ParamIdentifier paramToneIndex)
        {
            // The value is read at channel 0 whatever channel the entry point received, and
            // truncated to int.
            int toneSequenceId = (int)m_FirmwareDefinition.ParameterValues.GetParamValue(memoryTypeId, paramToneIndex, 0);
            // need to adjust toneIndex if ParamToneIndex is one of the following
            toneSequenceId = GetToneSequenceIndex(paramToneIndex, toneSequenceId);
            
            // Worked example: a stored ToneSeqVC1 value of 5 is looked up as sequence 105, while a
            // stored LowBatt_TS value of 5 stays 5.
            var tones = this.GetToneSequenceTones(toneSequenceId);

            // An id present in the file with no Tone children gives an empty list, which is
            // reported the same way as an id that is missing.
            if (tones == null || tones.Count == 0)
                throw new ToneSequenceMapDataNotFoundException(
                    string.Format(CultureInfo.InvariantCulture,
                    "Could not find tone sequence {0} in xml file for parameters {1} and {2}", toneSequenceId, paramToneFreq.ToString(), paramToneIndex.ToString()));

            var digitalToneSequenceLevel = ConvertToneSequenceLevelFromAcousticToDigital(memoryTypeId, acousticToneSequenceLevel, tones);
            return digitalToneSequenceLevel;
        }

        /// <summary>
        /// The level refers to the loudest tone of the sequence. The firmware value is computed
        /// from that tone's frequency alone.
        /// </summary>
        protected double ConvertToneSequenceLevelFromAcousticToDigital(MemoryTypeID memoryTypeId, double acousticToneSequenceLevel, List<Tone> tones)
        {
            // Repeats the callers' null-or-empty check because this protected overload can also be
            // called directly.
            if (tones == null || tones.Count == 0)
                throw new ArgumentException("The tones parameter is either empty or null.");

            // Only the loudest tone is a part of the spec.
            Tone loudestTone = GetLoudestToneInSequence(memoryTypeId, tones);
            // Limits and calibration are both on, so sequence levels are clamped the same way
            // single tones are.
            return ConvertToneLevelFromAcousticToDigital(memoryTypeId, acousticToneSequenceLevel, loudestTone.Frequency, true, true);
        }

        protected double ConvertToneSequenceLevelFromDigitalToAcoustic(MemoryTypeID memoryTypeId, double digitalToneSequenceLevel, List<Tone> tones)
        {
            if (tones == null || tones.Count == 0)
                throw new ArgumentException("The tones parameter is either empty or null.");

            // Only the loudest tone is a part of the spec.
            Tone loudestTone = this.GetLoudestToneInSequence(memoryTypeId, tones);
            // No clamping in this direction, so acoustic results can fall outside what the forward
            // path produces.
            var acousticValue = ConvertToneLevelFromDigitalToAcoustic(memoryTypeId, digitalToneSequenceLevel, loudestTone.Frequency, true);
            return acousticValue;
        }

        /// <summary>
        /// Picks the tone whose acoustic-minus-digital offset is largest, meaning it plays loudest
        /// for the same digital value. RelativeLevel is not considered. It depends on
        /// m_currentAcousticParameterId and m_channelIndex set by the public entry points, so
        /// calling it by another route uses stale values.
        /// </summary>
        protected Tone GetLoudestToneInSequence(MemoryTypeID memoryTypeId, List<Tone> tones)
        {
            var identifier = m_currentAcousticParameterId;
            int channel = this.m_channelIndex;
            // Starts with Frequency Int32.MinValue and NaN fields. This placeholder is returned
            // only if no offset beats double.MinValue, for example when every offset is NaN, since
            // comparisons with NaN are false.
            Tone loudestTone = new Tone();
            loudestTone.Frequency = Int32.MinValue;
            loudestTone.Duration = double.NaN;
            loudestTone.RelativeLevel = double.NaN;

            double maxOffset = double.MinValue;
            foreach (var tone in tones)
            {
                double offset = this.GetDigitalToAcousticOffset(memoryTypeId, identifier, channel, tone);
                // Strict greater-than keeps the first of several equal offsets, so ties go to the
                // tone that comes earlier in the file.
                if (offset > maxOffset)
                {
                    maxOffset = offset;
                    loudestTone.Frequency = tone.Frequency;
                    loudestTone.Duration = tone.Duration;
                    loudestTone.RelativeLevel = tone.RelativeLevel;
                }
            }
            return loudestTone;
        }

        private double GetDigitalToAcousticOffset(MemoryTypeID memoryTypeId, ParamIdentifierAcoustic parameter, int channelIndex, Tone tone)
        {
            // Limits are looked up with the acoustic id cast to a firmware identifier, at the
            // parameter and channel stored by the entry point.
            double minDigitalValue = m_FirmwareDefinition.GetMinValue(memoryTypeId, (ParamIdentifier)parameter, channelIndex);
            double maxDigitalValue = m_FirmwareDefinition.GetMaxValue(memoryTypeId, (ParamIdentifier)parameter, channelIndex);
            // The offset is measured at the midpoint of the parameter's digital range. Since tone
            // conversion is a pure offset, any point would give the same result.
            double testDigitalValue = 0.5 * (minDigitalValue + maxDigitalValue);
            double testAcousticValue = this.ConvertToneLevelFromDigitalToAcoustic(memoryTypeId, testDigitalValue, tone.Frequency, true);
            // Worked example: with calibration 2 and a model reference of 100, the offset is -2 +
            // 100 = 98 whatever the midpoint is, and the tone with the largest offset wins.
            double acousticToDigitalOffset = testAcousticValue - testDigitalValue;
            return acousticToDigitalOffset;
        }

        protected double ConvertTelecoilSequenceLevelFromDigitalToAcoustic(MemoryTypeID memoryTypeId, ParamIdentifier toneIndex, double digitalToneSequenceLevel, int channelIndex)
        {
            // Read at the caller's channel, matching the forward telecoil conversion.
            int toneSequenceId = (int)m_FirmwareDefinition.ParameterValues.GetParamValue(memoryTypeId, toneIndex, channelIndex);
            var tones = GetToneSequenceTones(toneSequenceId);
            if (tones == null || tones.Count == 0)
                throw new ToneSequenceMapDataNotFoundException(
                    string.Format(CultureInfo.InvariantCulture,
                    "Could not find telecoil tone sequence (toneID = {0}) in xml file", toneSequenceId));

            var acousticToneSequenceLevel = this.ConvertToneSequenceLevelFromDigitalToAcoustic(memoryTypeId, digitalToneSequenceLevel, tones);
            return acousticToneSequenceLevel;
        }

        protected double ConvertToneSequenceLevelFromDigitalToAcoustic(MemoryTypeID memoryTypeId, double digitalToneSequenceLevel, ParamIdentifier paramToneFreq, ParamIdentifier paramToneIndex)
        {
            // Same channel-0 read, int truncation and 100 shift as the forward generic sequence
            // converter, so both directions find the same sequence.
            int toneSequenceId = (int)this.m_FirmwareDefinition.ParameterValues.GetParamValue(memoryTypeId, paramToneIndex, 0);
            // need to adjust toneIndex if ParamToneIndex is one of the following
            toneSequenceId = GetToneSequenceIndex(paramToneIndex, toneSequenceId);
            
            var tones = this.GetToneSequenceTones(toneSequenceId);

            if (tones == null || tones.Count == 0)
                throw new ToneSequenceMapDataNotFoundException(
                    string.Format(CultureInfo.InvariantCulture,
                    "Could not find tone sequence {0} in xml file for parameters {1} and {2}", toneSequenceId, paramToneFreq.ToString(), paramToneIndex.ToString()));

            var acousticToneSequenceLevel = this.ConvertToneSequenceLevelFromDigitalToAcoustic(memoryTypeId, digitalToneSequenceLevel, tones);
            return acousticToneSequenceLevel;
        }

        /// <summary>
        /// Sequence ids for these parameters are stored 100 below their key in the tone map file,
        /// so 100 is added before lookup.
        /// </summary>
        private int GetToneSequenceIndex(ParamIdentifier paramToneIndex, int paramIdValue)
        {
            // Ids of parameters not listed below pass through unchanged.
            int toneSequenceId = paramIdValue;
            switch (paramToneIndex)
            {
                case ParamIdentifier.VolTS_MIN:
                case ParamIdentifier.Volume_Position_Beep_TS:
                case ParamIdentifier.VolTS_MAX:
                case ParamIdentifier.ToneSeqVC1:
                case ParamIdentifier.ToneSeqVC2:
                case ParamIdentifier.TVS_Ctrl_TSI:
                case ParamIdentifier.TVS_Act_TSI:
                    // Worked example: a VolTS_MIN value of 3 becomes sequence key 103.
                    toneSequenceId += 100;
                    break;
            }
            return toneSequenceId;
        }

        /// <summary>
        /// The map is loaded lazily on first use and cached for the instance's lifetime. A missing
        /// id returns null, which callers turn into ToneSequenceMapDataNotFoundException. If
        /// loading throws partway through, the partly filled map stays cached.
        /// </summary>
        private List<Tone> GetToneSequenceTones(int toneIndexId)
        {
            if (hashToneSequenceMap == null)
            {
                hashToneSequenceMap = new Dictionary<int, List<Tone>>();
                ReadToneSequenceMap(hashToneSequenceMap);
            }
            List<Tone> tones;
            this.hashToneSequenceMap.TryGetValue(toneIndexId, out tones);
            return tones;
        }

        /// <summary>
        /// Expects a root element, one leading element that is read and discarded, then ToneIndex
        /// elements each with an ID attribute and Tone children carrying Freq, Duration and
        /// RelativeLevel. A duplicate ID throws from Add. Bad numbers throw FormatException. The
        /// reader is not disposed.
        /// </summary>
        private void ReadToneSequenceMap(IDictionary<int, List<Tone>> hashTSM)
        {
            // Only the directory comes from SDKAppSettings. The file name is fixed.
            string mapPath = Path.Combine(SDKAppSettings.EngineeringSDKConfigPath(), "TatraToneSequenceMap.xml");

            XmlTextReader xmlTextReader = new XmlTextReader(mapPath);
            // With no resolver, DTDs and external entities referenced by the file are not fetched.
            xmlTextReader.XmlResolver = null;
            // Consumes the root start tag. It throws XmlException if the first content node is not
            // an element.
            xmlTextReader.ReadStartElement();
            // Consumes the first child element whole. ReadElementString throws if that element
            // contains child elements.
            string leadingElementText = xmlTextReader.ReadElementString();
            // Advances past the consumed element. IsStartElement then skips whitespace and
            // comments through MoveToContent, so it lands on the first ToneIndex.
            xmlTextReader.Read();
            // Stops at the first node that is not a ToneIndex start element, so any other element
            // placed between sequences ends the load and later sequences are not read.
            while (xmlTextReader.IsStartElement("ToneIndex"))
            {
                List<Tone> tones = new List<Tone>();
                // Must be read while the reader is positioned on the ToneIndex element, before the
                // next Read moves into its children.
                string toneIndexId = xmlTextReader.GetAttribute("ID");
                // For an empty ToneIndex element this moves straight past it. The inner loop then
                // finds no tones, and an empty list is stored.
                xmlTextReader.Read();
                while (xmlTextReader.IsStartElement("Tone"))
                {
                    string frequencyText = xmlTextReader.GetAttribute("Freq");
                    // XmlConvert parses independently of culture. A missing attribute passes null
                    // and throws, just as a non-numeric value does.
                    int frequency = XmlConvert.ToInt32(frequencyText);
                    string durationText = xmlTextReader.GetAttribute("Duration");
                    double duration = XmlConvert.ToDouble(durationText);
                    string relativeLevelText = xmlTextReader.GetAttribute("RelativeLevel");
                    double relativeLevel = XmlConvert.ToDouble(relativeLevelText);
                    xmlTextReader.Read();
                    var tone = new Tone()
                    {
                        Frequency = frequency,
                        Duration = duration,
                        RelativeLevel = relativeLevel
                    };
                    tones.Add(tone);
                }
                // Convert.ToInt32 of a null string returns 0, so a ToneIndex without an ID
                // attribute is stored under key 0.
                hashTSM.Add(Convert.ToInt32(toneIndexId, CultureInfo.InvariantCulture), tones);
                // After the last empty Tone, the reader sits on the ToneIndex end tag. Consuming
                // it lets the outer check see the next ToneIndex. An empty ToneIndex element has
                // no end tag, so this step is skipped.
                if (xmlTextReader.NodeType == XmlNodeType.EndElement)
                {
                    xmlTextReader.ReadEndElement();
                }
            }
        }

        /// <summary>
        /// memoryTypeId is not used. The reference point comes from model memory 0 at the given
        /// channel.
        /// </summary>
        private double ConvertOCLThresholdFromAcousticToDigital(
            MemoryTypeID memoryTypeId,
            double acousticOCLThresholdLevel,
            int channelIndex)
        {
            ModelElement HiOutputLevelMinOclThreshold_dBSPL;
            double OclThresholdMin_dBFS;
            double OclThresholdOffset;
            // Provides the model SPL at the reference output setting, the firmware minimum of
            // Hi_Out_Lvl_Min_Oclthld and the per-channel offset, all freshly measured on each
            // call.
            ConvertOCLThreshold_CommonCode(channelIndex, out HiOutputLevelMinOclThreshold_dBSPL, out OclThresholdMin_dBFS, out OclThresholdOffset);
            // Acoustic minus the model's SPL at the reference setting, plus the firmware minimum
            // minus the offset. For example, with 100 dB SPL requested, a model reference of 90, a
            // minimum of -30 and an offset of 2, the result is 100 - 90 + (-30 - 2) = -22.
            double digitalOCLThresholdLevel = acousticOCLThresholdLevel - HiOutputLevelMinOclThreshold_dBSPL.Value + (OclThresholdMin_dBFS - OclThresholdOffset);
            
            return digitalOCLThresholdLevel;
        }

        private double ConvertOCLThresholdFromDigitalToAcoustic(MemoryTypeID memoryTypeId, double digitalOCLThresholdLevel, int channelIndex)
        {
            ModelElement HiOutputLevelMinOclThreshold_dBSPL;
            double OclThresholdMin_dBFS;
            double OclThresholdOffset;
            this.ConvertOCLThreshold_CommonCode(channelIndex, out HiOutputLevelMinOclThreshold_dBSPL, out OclThresholdMin_dBFS, out OclThresholdOffset);
            // Exact inverse of the acoustic-to-digital OCL formula, so a round trip returns the
            // starting value.
            double acousticOCLThresholdLevel = digitalOCLThresholdLevel + HiOutputLevelMinOclThreshold_dBSPL.Value - (OclThresholdMin_dBFS - OclThresholdOffset);
            return acousticOCLThresholdLevel;
        }

        /// <summary>
        /// Measures the OCL reference point by temporarily writing a fixed output-limit value (21,
        /// 20 or 31 dB depending on Mimic_OCL and on whether Hi_Out_Lvl_Min_Oclthld1 exists) into
        /// the parameter set and asking the model for the OCL response at that setting. The finally
        /// block always restores the previous value, so callers see the parameter set unchanged
        /// even if the model throws.
        /// </summary>
        private void ConvertOCLThreshold_CommonCode(int channelIndex, out ModelElement HiOutputLevelMinOclThreshold_dBSPL, out double OclThresholdMin_dBFS, out double OclThresholdOffset)
        {
            // The minimum is read in memory VALUE_14 at channel 0, independent of the caller's
            // memory and channel.
            OclThresholdMin_dBFS = m_FirmwareDefinition.GetMinValue(Firmware.Memory.MemoryTypeID.VALUE_14, ParamIdentifier.Hi_Out_Lvl_Min_Oclthld, 0);
            var oclOffsetParam = ParameterWrapper.Create(m_FirmwareDefinition.ParameterValues, MemoryTypeID.VALUE_551, ParamIdentifier.TrkReleaseTimings, channelIndex);
            // A missing TrkReleaseTimings parameter gives an offset of 0 instead of an error.
            if (oclOffsetParam != null)
                OclThresholdOffset = oclOffsetParam.Value;
            else
                OclThresholdOffset = 0;

            double HiOutputLevelMinOclThreshold_dB;
            // Mimic_OCL is read in VALUE_551 at channel 0 and treated as a flag.
            double refOclThreshold = m_FirmwareDefinition.ParameterValues.GetParamValue(MemoryTypeID.VALUE_551, ParamIdentifier.Mimic_OCL, 0);
            // A Mimic_OCL value below 0.5 is treated as off, which selects the 21 dB reference.
            bool isConventional = refOclThreshold < 0.5;
            if (isConventional)
            {
                // Mimic_OCL is checked first, so with it off the 21 dB reference is used even when
                // Hi_Out_Lvl_Min_Oclthld1 exists.
                HiOutputLevelMinOclThreshold_dB = 21;
            }
            else if (m_FirmwareDefinition.ParamExists(MemoryTypeID.VALUE_551, ParamIdentifier.Hi_Out_Lvl_Min_Oclthld1, 0))
            {
                HiOutputLevelMinOclThreshold_dB = 20;
            }
            else
            {
                HiOutputLevelMinOclThreshold_dB = 31;
            }
            // The current values of Out_Lvl_Max_Ax and, when it exists, Hi_Out_Lvl_Min_Oclthld1
            // are saved so the finally block can write each one back.
            var tempMaxLevel = m_FirmwareDefinition.ParameterValues.GetParamValue(MemoryTypeID.VALUE_14, ParamIdentifier.Out_Lvl_Max_Ax, 0);
            // Defaults to the max level so the variable is assigned even when
            // Hi_Out_Lvl_Min_Oclthld1 does not exist. In that case it is never written back.
            var tempOclLevel = tempMaxLevel;
            if (m_FirmwareDefinition.ParamExists(MemoryTypeID.VALUE_551, ParamIdentifier.Hi_Out_Lvl_Min_Oclthld1, 0))
            {
                tempOclLevel = m_FirmwareDefinition.ParameterValues.GetParamValue(MemoryTypeID.VALUE_551, ParamIdentifier.Hi_Out_Lvl_Min_Oclthld1, 0);
            }

            try
            {
                // These writes go to the shared parameter set, so anything that reads it before
                // the finally block runs sees the temporary values.
                m_FirmwareDefinition.ParameterValues.SetParamValue(Firmware.Memory.MemoryTypeID.VALUE_14, ParamIdentifier.Out_Lvl_Max_Ax, 0, HiOutputLevelMinOclThreshold_dB);
                if (m_FirmwareDefinition.ParamExists(MemoryTypeID.VALUE_551, ParamIdentifier.Hi_Out_Lvl_Min_Oclthld1, 0))
                {
                    m_FirmwareDefinition.ParameterValues.SetParamValue(MemoryTypeID.VALUE_551, ParamIdentifier.Hi_Out_Lvl_Min_Oclthld1, 0, HiOutputLevelMinOclThreshold_dB);
                }
                // Model memory 0 at the caller's channel, evaluated while the temporary values are
                // in place.
                HiOutputLevelMinOclThreshold_dBSPL =
                m_Model.CalculateResponsePoint(ModelCalculationType.OCL, 0, channelIndex);
            }
            finally
            {
                // ParamExists is checked again instead of being cached. The same condition decides
                // which values were saved and which are restored.
                m_FirmwareDefinition.ParameterValues.SetParamValue(Firmware.Memory.MemoryTypeID.VALUE_14, ParamIdentifier.Out_Lvl_Max_Ax, 0, tempMaxLevel);
                if (m_FirmwareDefinition.ParamExists(MemoryTypeID.VALUE_551, ParamIdentifier.Hi_Out_Lvl_Min_Oclthld1, 0))
                {
                    m_FirmwareDefinition.ParameterValues.SetParamValue(MemoryTypeID.VALUE_551, ParamIdentifier.Hi_Out_Lvl_Min_Oclthld1, 0, tempOclLevel);
                }
            }
        }

        /// <summary>
        /// compressionParameter supplies only the clamping limits. The offset itself comes from the
        /// model at the memory index and channel.
        /// </summary>
        protected double ConvertCompressionThresholdFromAcousticToDigital(
            MemoryTypeID memoryTypeId,
            double acousticCompressionThreshold,
            int channelIndex,
            ParamIdentifier compressionParameter)
        {
            int memoryIndex = ConvertMemoryTypeIDToMemoryIndex(memoryTypeId);
            // The SATSetCompression point is the acoustic level that converts to a digital value
            // of 0.
            ModelElement el = m_Model.CalculateResponsePoint(ModelCalculationType.SATSetCompression, memoryIndex, channelIndex);
            // Worked example: a 65 dB request with a model point of 95 gives 65 - 95 = -30 before
            // clamping.
            double digitalCompressionThreshold = acousticCompressionThreshold - el.Value;

            // Force digital value to be in settable range of firmware.
            double minDigital = m_FirmwareDefinition.GetMinValue(MemoryTypeID.VALUE_14, compressionParameter, channelIndex);
            double maxDigital = m_FirmwareDefinition.GetMaxValue(MemoryTypeID.VALUE_14, compressionParameter, channelIndex);
            // Max and then Min clamp the value into the range from minDigital to maxDigital. For
            // example, -120 with limits -100 and 0 becomes -100.
            digitalCompressionThreshold = Math.Max(minDigital, digitalCompressionThreshold);
            digitalCompressionThreshold = Math.Min(maxDigital, digitalCompressionThreshold);

            return digitalCompressionThreshold;
        }

        protected double ConvertCompressionThresholdFromDigitalToAcoustic(
            MemoryTypeID memoryTypeId,
            double digitalCompressionThreshold,
            int channelIndex)
        {
            // Uses the memory's index, as the forward conversion does. The forward conversion
            // also clamps to firmware limits.
            int memoryIndex = ConvertMemoryTypeIDToMemoryIndex(memoryTypeId);
            // Same model point as the forward conversion, so an unclamped value round-trips
            // exactly.
            ModelElement el = m_Model.CalculateResponsePoint(ModelCalculationType.SATSetCompression, memoryIndex, channelIndex);
            double conversionFactor = el.Value;
            // Worked example: -30 digital with a model point of 95 gives 65.
            double acousticCompressionThreshold = digitalCompressionThreshold + conversionFactor;
            return acousticCompressionThreshold;
        }

        private double ConvertNoiseManagementThresholdFromAcousticToDigital(
            MemoryTypeID memoryTypeId, double acousticNoiseManagementThreshold, int channelIndex)
        {
            // Not clamped and always model memory 0.
            ModelElement el = m_Model.CalculateResponsePoint(ModelCalculationType.SATSetCompression, 0, channelIndex);
            // Worked example: a 55 dB threshold with a model point of 90 gives 55 - 90 = -35
            // digital.
            double conversionFactor = el.Value;
            double digitalNoiseManagementThreshold = acousticNoiseManagementThreshold - conversionFactor;
            return digitalNoiseManagementThreshold;
        }

        private double ConvertNoiseManagementThresholdFromDigitalToAcoustic(
            MemoryTypeID memoryTypeId, double digitalNoiseManagementThreshold, int channelIndex)
        {
            ModelElement el = m_Model.CalculateResponsePoint(ModelCalculationType.SATSetCompression, 0, channelIndex);
            double conversionFactor = el.Value;
            // Adds the same memory-0 point back, so the round trip is exact.
            double acousticNoiseManagementThreshold = digitalNoiseManagementThreshold + conversionFactor;
            return acousticNoiseManagementThreshold;
        }

        private double ConvertGainFromAcousticToDigital(
            MemoryTypeID memoryTypeId,
            double acousticFullAnalogValue,
            int channelIndex)
        {
            // Always uses model memory 0.
            ModelElement reference = m_Model.CalculateResponsePoint(ModelCalculationType.TotalAnalogFullGain, 0, channelIndex);
            // The total analog full gain at model memory 0 for the channel is the acoustic gain
            // that corresponds to a digital value of 0.
            double conversionFactor = reference.Value;
            // Worked example: 30 dB of acoustic gain with a conversion factor of 45 gives -15
            // digital.
            double digitalGainValue = acousticFullAnalogValue - conversionFactor;
            return digitalGainValue;
        }

        private double ConvertGainFromDigitalToAcoustic(
            MemoryTypeID memoryTypeId,
            double digitalFullAnalogValue,
            int channelIndex)
        {
            ModelElement reference = m_Model.CalculateResponsePoint(ModelCalculationType.TotalAnalogFullGain, 0, channelIndex);
            double conversionFactor = reference.Value;
            // Exact inverse of the forward gain conversion. memoryTypeId is ignored in both
            // directions.
            double acousticGainValue = conversionFactor + digitalFullAnalogValue;
            return acousticGainValue;
        }

        private double ConvertSelfDiagnosisLevelFromDigitalToAcoustic(MemoryTypeID memoryTypeId, double digitalSelfDiagnosisLevel)
        {
            double fullScaleRmsDbLevel = this.GetFullScaleRmsDbLevelForSelfDiagnosisLevel();
            // Worked example: -10 digital with a 95 dB full-scale level gives 85.
            double acoustic = digitalSelfDiagnosisLevel + fullScaleRmsDbLevel;
            return acoustic;
        }

        private double ConvertSelfDiagnosisLevelFromAcousticToDigital(MemoryTypeID memoryTypeId, double targetSelfDiagnosisRmsDbLevel)
        {
            double fullScaleRmsDbLevel = GetFullScaleRmsDbLevelForSelfDiagnosisLevel();
            // Unclamped, unlike the noise-generator conversion, so any target level gives a
            // digital value.
            double digital = targetSelfDiagnosisRmsDbLevel - fullScaleRmsDbLevel;
            return digital;
        }

        /// <summary>
        /// The self-check level sums power only at these six frequencies, each interpolated, with
        /// its own adjustment offset of 16.
        /// </summary>
        protected virtual int[] SELF_CHECK_STIMULUS_FREQUENCIES { get { return new int[] { 1500, 2000, 2500, 3000, 3500, 4000 }; } }
        /// <summary>
        /// Used only in the self-check sum. The noise-generator sum uses RecSpecsAdjOffset instead.
        /// </summary>
        protected virtual double REC_SPECS_ADJ_OFFSET { get { return 16; } }

        private double GetFullScaleRmsDbLevelForSelfDiagnosisLevel()
        {
            // Wrapping the lists in Curve allows interpolation at the six frequencies. Unlike the
            // noise-generator sum, this does not need an exact entry at each one.
            var rece = new Curve(GetReceiverSensitivityIncludingOffsets());
            var recve = new Curve(m_Model.ModelData.GetValueSet(ModelDataComponent.RECVEdb));
            double dSum = 0.0;
            // Each read of the virtual property builds a new array, so an override can supply a
            // different set of frequencies.
            foreach (int frequency in SELF_CHECK_STIMULUS_FREQUENCIES)
            {
                double rc = rece.InterpolateToFrequency(frequency);
                double rv = recve.InterpolateToFrequency(frequency);
                double spl = rc + rv + 74.0;
                double d = spl - REC_SPECS_ADJ_OFFSET;
                // All six default frequencies are multiples of 100, so each calibration value is
                // read directly. For example, 1500 Hz reads Spkrext_Array index 14.
                dSum = dSum + Math.Pow(10, (d / 10.0)) - this.GetExtendedReceiverCalibrationData(frequency);
            }
            // Worked example: six bins at d dB with zero calibration give d + 10·log10(6), about d
            // + 7.78.
            double defaultSelfDiagRmsDbLevel = 10.0 * Math.Log10(dSum);
            return defaultSelfDiagRmsDbLevel;
        }

        /// <summary>
        /// Adds earhook and then coupler corrections where present. Frequencies missing from a
        /// correction set are dropped, not kept uncorrected.
        /// </summary>
        private SortedList<int, double> GetReceiverSensitivityIncludingOffsets()
        {
            // When neither correction set is present, the model's own list is returned. When a
            // correction applies, a new list is built, and the model's list is not changed.
            SortedList<int, double> rece = m_Model.ModelData.GetValueSet(ModelDataComponent.RECEdB_SPL);

            if (m_Model.ModelData.Contains(ModelDataComponent.EarhookCoupler))
            {
                var recCoupler = rece;
                rece = new SortedList<int, double>();
                var earhookSensitivity = m_Model.ModelData.GetValueSet(ModelDataComponent.EarhookCoupler);
                // Worked example: sensitivity at 100 and 200 Hz with an earhook set that has only
                // 200 Hz yields a one-entry list. The noise-generator sum would then throw at 100
                // Hz.
                foreach (var kvp in recCoupler)
                {
                    if (earhookSensitivity.ContainsKey(kvp.Key))
                        rece.Add(kvp.Key, recCoupler[kvp.Key] + earhookSensitivity[kvp.Key]); // combined adjusted sensitivity
                }
            }

            // Applied after the earhook step, so only frequencies present in every set that
            // applies survive.
            if (m_Model.ModelData.Contains(ModelDataComponent.CouplerCorrection))
            {
                var recSpl = rece;
                rece = new SortedList<int, double>();
                var correction = m_Model.ModelData.GetValueSet(ModelDataComponent.CouplerCorrection);
                foreach (var kvp in recSpl)
                {
                    if (correction.ContainsKey(kvp.Key))
                        rece.Add(kvp.Key, recSpl[kvp.Key] + correction[kvp.Key]); // combined adjusted sensitivity
                }
            }

            return rece;
        }

        /// <summary>
        /// Exact 100 Hz multiples read Spkrext_Array at index frequency/100 - 1, with missing
        /// entries treated as 0. Other frequencies interpolate between the neighbouring 100 Hz
        /// points on a logarithmic frequency axis. For example, 150 Hz lies between the values at
        /// 100 and 200 Hz.
        /// </summary>
        private double GetExtendedReceiverCalibrationData(int frequency)
        {
            // Frequencies outside 100 to FirmwareBandwidth throw ArgumentOutOfRangeException
            // before any parameter is read.
            if (frequency < 100 || frequency > FirmwareBandwidth)
                throw new ArgumentOutOfRangeException("frequency", "frequency must be between 100 and 8000");

            // for frequencies that are multiples of 100 return an exact number
            if (frequency % 100 == 0)
            {
                // Worked example: 1000 Hz reads Spkrext_Array index 9, and 100 Hz reads index 0.
                int index = (frequency / 100) - 1;
                var param = ParameterWrapper.Create(m_FirmwareDefinition.ParameterValues, MemoryTypeID.VALUE_86, ParamIdentifier.Spkrext_Array, index);
                return param != null ? param.Value : 0;
            }
            // for frequencies that are not multiples of 100 linearly interpolate where data is available
            var frequencyToValue = new Dictionary<int, double>(ModelElementFrequencyCount);
            for (int i = 0; i < ModelElementFrequencyCount; ++i)
            {
                var param = ParameterWrapper.Create(m_FirmwareDefinition.ParameterValues, MemoryTypeID.VALUE_86, ParamIdentifier.Spkrext_Array, i);
                double value = param != null ? param.Value : 0;
                frequencyToValue.Add((i + 1) * 100, value);
            }
            double result;
            // Keys are all multiples of 100 and this branch handles only other frequencies, so the
            // lookup misses and interpolation runs.
            if (!frequencyToValue.TryGetValue(frequency, out result))
            {
                // Integer division truncates. For 150 Hz, base100 is 100 and next100 is 200, and
                // for 7950 Hz they are 7900 and 8000.
                int base100 = (frequency / 100) * 100;
                // For a frequency above the highest multiple, next100 would exceed the table. The
                // range check above keeps this from happening at the default bandwidth.
                int next100 = base100 + 100;
                double baseValue = frequencyToValue[base100]; // x0
                double nextValue = frequencyToValue[next100]; // x1
                result = TatraModel.LinearlyInterpolateValues(base100, baseValue, next100, nextValue, frequency, TatraModel.InterpolationMode.LogarithmicAbscissa);
            }
            return result;
        }

        /// <summary>
        /// Maps memory types to model memory indices 0–5. Any unlisted type, including Undefined,
        /// falls back to 0.
        /// </summary>
        protected int ConvertMemoryTypeIDToMemoryIndex(MemoryTypeID memoryTypeId)
        {
            int memoryIndex = 0;
            switch (memoryTypeId)
            {
                // Each of the first four model memories can be reached from two memory types,
                // while VALUE_81 and VALUE_1047 each map to their own index.
                case MemoryTypeID.VALUE_14:
                case MemoryTypeID.VALUE_505:
                    memoryIndex = 0;
                    break;
                case MemoryTypeID.VALUE_15:
                case MemoryTypeID.VALUE_506:
                    memoryIndex = 1;
                    break;
                case MemoryTypeID.VALUE_16:
                case MemoryTypeID.VALUE_507:
                    memoryIndex = 2;
                    break;
                case MemoryTypeID.VALUE_17:
                case MemoryTypeID.VALUE_508:
                    memoryIndex = 3;
                    break;
                case MemoryTypeID.VALUE_81:
                    memoryIndex = 4;
                    break;
                case MemoryTypeID.VALUE_1047:
                    memoryIndex = 5;
                    break;
                default:
                    break;
            }
            return memoryIndex;
        }

        protected double ConvertGainAtCompThresholdFromAcousticToDigital(
            MemoryTypeID memoryTypeId,
            double acousticValue,
            int channelIndex)
        {
            // The memory type selects the model memory, unlike the gain and noise-management
            // conversions, which are fixed to memory 0.
            int memoryIndex = ConvertMemoryTypeIDToMemoryIndex(memoryTypeId);
            ModelElement el = m_Model.CalculateResponsePoint(ModelCalculationType.SATOffsetToFittedCFG, memoryIndex, channelIndex);
            // Worked example: 25 dB acoustic with a model point of 40 gives -15 digital. The
            // inverse adds the same point back.
            double digitalValue = acousticValue - el.Value;
            return digitalValue;
        }

        protected double ConvertGainAtCompThresholdFromDigitalToAcoustic(
            MemoryTypeID memoryTypeId,
            double digitalValue,
            int channelIndex)
        {
            int memoryIndex = ConvertMemoryTypeIDToMemoryIndex(memoryTypeId);
            ModelElement el = m_Model.CalculateResponsePoint(ModelCalculationType.SATOffsetToFittedCFG, memoryIndex, channelIndex);
            double acousticValue = digitalValue + el.Value;
            return acousticValue;
        }

        /// <summary>
        /// LowBatteryWarningSpeechLevel only selects which index parameter initialization reads.
        /// </summary>
        public override double GetPhraseDigitalLevel(
            int SpeechSetSyllabusID_VoicePhraseId)
        {
            return GetPhraseDigitalLevel(SpeechSetSyllabusID_VoicePhraseId, ParamIdentifierAcoustic.LowBatteryWarningSpeechLevel);
        }

        /// <summary>
        /// Runs the speech translator on a fixed 70 dB acoustic level for the phrase spectrum and
        /// returns the speech level it computes. The parameter only selects the index setup.
        /// Passing true skips the constant calculation, and the converted result itself is
        /// discarded.
        /// </summary>
        protected double GetPhraseDigitalLevel(
            int SpeechSetSyllabusID_VoicePhraseId,
            ParamIdentifierAcoustic dummyParameter)
        {
            // Get phrase spectrum data.
            IVoiceData iVoiceData = (IVoiceData)new EngineeringDataFactory().Create("IVoiceData");
            // The table holds all spectrum rows for the phrase. An empty table throws before any
            // translator work.
            DataTable phraseSpectrumTable = iVoiceData.GetVoicePhraseSpectrumPerPhrase(SpeechSetSyllabusID_VoicePhraseId);
            if (phraseSpectrumTable.Rows.Count == 0)
                throw new EngineeringDatabaseDataNotFoundException(string.Format(CultureInfo.InvariantCulture,
                    "Database data not found for PhraseID {0}", SpeechSetSyllabusID_VoicePhraseId));

            // Only spectrum rows of type 1 are used. A duplicate frequency throws from Add.
            DataRow[] spectrumPerPhrase = phraseSpectrumTable.Select("VOICESPECTRUMTYPE = 1");
            SortedList<int, double> spectrum = new SortedList<int, double>();
            // Both columns are converted with the invariant culture, so string-typed values parse
            // the same on any system locale.
            foreach (DataRow row in spectrumPerPhrase)
                spectrum.Add(Convert.ToInt32(row["SpectrumFrequency"], CultureInfo.InvariantCulture), Convert.ToDouble(row["SpectrumValue"], CultureInfo.InvariantCulture));

            // Ensures the translator exists. When no speech set is selected, it returns false and
            // leaves earlier set and parameter values on the translator.
            InitializeSpeechTranslator(dummyParameter, 0);
            m_speechTranslator.SpeechParameterIndex = SpeechSetSyllabusID_VoicePhraseId;
            m_speechTranslator.SetVoicePhraseSpectrumData(spectrum);
            this.ConvertSpeechLevelFromAcousticToDigital(dummyParameter, 0, 70.0, true);
            // Returns the SpeechLevel property the translator holds after the 70 dB run, not the
            // converted digital value.
            double phraseRmsDbLevel = m_speechTranslator.SpeechLevel;
            return phraseRmsDbLevel;
        }

        protected double ConvertSpeechLevelFromAcousticToDigital(ParamIdentifierAcoustic param, int channelIndex, double acousticValue, bool bUseUninitialized)
        {
            double digitalValue;

            // Initializes tha SpeechTranslator object with the speech level information.
            bool initialized = this.InitializeSpeechTranslator(param, channelIndex);

            // Without a selected speech set (Phrase_Sel is 0), a fixed 111 dB offset is used. With
            // bUseUninitialized true, the translator runs even when uninitialized.
            if (initialized || bUseUninitialized)
            {
                var calculateConstant = !bUseUninitialized; // if bUseUninitialized is true, then don't calculate the constant.
                digitalValue = m_speechTranslator.TranslateAcousticToDigital(acousticValue, calculateConstant);
            }
            else
            {
                // NOTE: this code is used for HC4k where speech levels are not supported because we don't have speech data.
                digitalValue = acousticValue - 111.0;
            }

            // no speech level equation for F mic on DPhone.
            if (m_ShellCode == ShellCode.Speech_Genie && m_Model.ModelData.IsThinTube())
            {
                // Shifts by 10 dB for this shell with a thin tube. The inverse subtracts the same
                // amount, so round trips match.
                digitalValue += 10.0;
            }

            // make sure the value is in range. This is used mostly for warning tones where the max value
            // should be LIMITED.
            double maxDigital = m_FirmwareDefinition.GetMaxValue(MemoryTypeID.VALUE_551, (ParamIdentifier)param, 0);
            if (digitalValue > maxDigital)
            {
                digitalValue = maxDigital;
            }

            return digitalValue;
        }

        /// <summary>
        /// Returns the stored PhraseState value at this parameter's speech index, not a converted
        /// level.
        /// </summary>
        public override double GetValue(ParamIdentifierAcoustic param, int channelIndex)
        {
            var speechSetIndex = GetSpeechParameterIndex(param, channelIndex);
            var value = m_FirmwareDefinition.GetParamValue(MemoryTypeID.VALUE_62, ParamIdentifier.PhraseState, speechSetIndex);
            return value;
        }

        /// <summary>
        /// Maximum of PhraseState at the same speech index that GetValue reads.
        /// </summary>
        public override double GetMaxValue(ParamIdentifierAcoustic param, int channelIndex)
        {
            var speechSetIndex = GetSpeechParameterIndex(param, channelIndex);
            var maxValue = m_FirmwareDefinition.GetMaxValue(MemoryTypeID.VALUE_62, ParamIdentifier.PhraseState, speechSetIndex);
            return maxValue;
        }

        protected double ConvertSpeechLevelFromDigitalToAcoustic(ParamIdentifierAcoustic param, int channelIndex, double digitalValue)
        {
            // Initializes tha SpeechTranslator object with the speech level information.
            bool initialized = InitializeSpeechTranslator(param, channelIndex);

            // Worked example: without a speech set, -41 digital gives -41 + 111 = 70, reversing
            // the forward fixed offset.
            double acousticValue = initialized
                ? m_speechTranslator.TranslateDigitalToAcoustic(digitalValue)
                : digitalValue + 111.0; // NOTE: this code is used for HC4k where speech levels are not supported because we don't have speech data.

            // no speech level equation for F mic on DPhone.
            if (m_ShellCode == ShellCode.Speech_Genie && m_Model.ModelData.IsThinTube())
            {
                // Undoes the forward 10 dB shift, so round trips match for this shell and tube.
                acousticValue -= 10.0;
            }

            return acousticValue;
        }

        /// <summary>
        /// Creates the translator once. It returns false without updating the translator's set,
        /// index or parameter when no speech set is selected, so earlier values remain on it.
        /// </summary>
        private bool InitializeSpeechTranslator(ParamIdentifierAcoustic param, int channelIndex)
        {
            // The index is computed before the Phrase_Sel check, so the index parameter is read
            // even when the method returns false.
            var speechSetIndex = GetSpeechParameterIndex(param, channelIndex);
            // Phrase_Sel in VALUE_551 at channel 0 identifies the selected speech set.
            // Convert.ToInt32 rounds a fractional value to the nearest integer, with halves going
            // to even.
            var speechSetIdentifier = Convert.ToInt32(m_FirmwareDefinition.ParameterValues.GetParamValue(MemoryTypeID.VALUE_551, ParamIdentifier.Phrase_Sel, 0));
            if (m_speechTranslator == null)
            {
                m_speechTranslator = GetSpeechTranslator();
            }
            if (speechSetIdentifier == 0)
                return false;

            // All three properties are overwritten on every successful initialization, so the
            // translator reflects only the most recent parameter.
            m_speechTranslator.SpeechSetIdentifier = speechSetIdentifier;
            m_speechTranslator.SpeechParameterIndex = speechSetIndex;
            m_speechTranslator.SpeechLevelParameter = param;
            return true;
        }

        protected virtual TatraSpeechLevelAcousticTranslator GetSpeechTranslator()
        {
            // The presence of StartIndoffset selects the wideband translator.
            if (m_FirmwareDefinition.ParamExists(MemoryTypeID.VALUE_551, ParamIdentifier.StartIndoffset, 0))
            {
                // Chosen once, when the translator is first created. Later changes to the firmware
                // definition do not switch the translator type.
                return new TatraWidebandSpeechLevelAcousticTranslator(this, m_Model, this.m_FirmwareDefinition);
            }
            return new TatraSpeechLevelAcousticTranslator(this, m_Model, this.m_FirmwareDefinition);
        }

        /// <summary>
        /// Only MemChangeIndicatorSpeechLevel reads its index per channel. Parameters not listed
        /// give index 0.
        /// </summary>
        protected virtual int GetSpeechParameterIndex(ParamIdentifierAcoustic param, int channelIndex)
        {
            // Stays 0 for any parameter without a case below.
            double speechParameterIndex = 0.0;
            switch (param)
            {
                case ParamIdentifierAcoustic.CueIndicatorSpeechLevel:
                    speechParameterIndex = m_FirmwareDefinition.ParameterValues.GetParamValue(MemoryTypeID.VALUE_551, ParamIdentifier.Locate_Indx, 0);
                    break;
                case ParamIdentifierAcoustic.FollowUpReminderIndicatorSpeechLevel:
                    speechParameterIndex = m_FirmwareDefinition.ParameterValues.GetParamValue(MemoryTypeID.VALUE_551, ParamIdentifier.FollowUp_Index, 0);
                    break;
                case ParamIdentifierAcoustic.LowBatteryWarningSpeechLevel:
                    speechParameterIndex = m_FirmwareDefinition.ParameterValues.GetParamValue(MemoryTypeID.VALUE_551, ParamIdentifier.LowBatt_Indx, 0);
                    break;
                case ParamIdentifierAcoustic.MemChangeIndicatorSpeechLevel:
                    speechParameterIndex = m_FirmwareDefinition.ParameterValues.GetParamValue(MemoryTypeID.VALUE_551, ParamIdentifier.Prog_Change_Indx, channelIndex);
                    break;
                case ParamIdentifierAcoustic.PowerDownIndicatorSpeechLevel:
                    speechParameterIndex = m_FirmwareDefinition.ParameterValues.GetParamValue(MemoryTypeID.VALUE_551, ParamIdentifier.Power_Off_Indx, 0);
                    break;
                case ParamIdentifierAcoustic.SelfDiagFailureIndicatorSpeechLevel:
                    speechParameterIndex = m_FirmwareDefinition.ParameterValues.GetParamValue(MemoryTypeID.VALUE_551, ParamIdentifier.SelfCheck_Indx, 0);
                    break;
                case ParamIdentifierAcoustic.GenericFailSpeechLevel:
                    speechParameterIndex = m_FirmwareDefinition.ParameterValues.GetParamValue(MemoryTypeID.VALUE_551, ParamIdentifier.VolTS_Phrase_Indx, 0);
                    break;
                case ParamIdentifierAcoustic.SelfDiagSuccessIndicatorSpeechLevel:
                    speechParameterIndex = m_FirmwareDefinition.ParameterValues.GetParamValue(MemoryTypeID.VALUE_551, ParamIdentifier.GenSelfCheckNO_FAIL_Indx, 0);
                    break;
                case ParamIdentifierAcoustic.StandByIndicatorSpeechLevel:
                    speechParameterIndex = m_FirmwareDefinition.ParameterValues.GetParamValue(MemoryTypeID.VALUE_551, ParamIdentifier.StandBy_Indx, 0);
                    break;
                case ParamIdentifierAcoustic.TelecoilIndicatorSpeechLevel:
                    speechParameterIndex = m_FirmwareDefinition.ParameterValues.GetParamValue(MemoryTypeID.VALUE_551, ParamIdentifier.Telecoil_Indx, 0);
                    break;
                case ParamIdentifierAcoustic.VCDecreaseIndicatorSpeechLevel:
                    speechParameterIndex = m_FirmwareDefinition.ParameterValues.GetParamValue(MemoryTypeID.VALUE_551, ParamIdentifier.VC_Decrease_Indx, 0);
                    break;
                case ParamIdentifierAcoustic.VCIncreaseIndicatorSpeechLevel:
                    speechParameterIndex = m_FirmwareDefinition.ParameterValues.GetParamValue(MemoryTypeID.VALUE_551, ParamIdentifier.VC_Increase_Indx, 0);
                    break;
                case ParamIdentifierAcoustic.VCMaxIndicatorSpeechLevel:
                    speechParameterIndex = m_FirmwareDefinition.ParameterValues.GetParamValue(MemoryTypeID.VALUE_551, ParamIdentifier.VC_Max_Indx, 0);
                    break;
                case ParamIdentifierAcoustic.VCMinIndicatorSpeechLevel:
                    speechParameterIndex = m_FirmwareDefinition.ParameterValues.GetParamValue(MemoryTypeID.VALUE_551, ParamIdentifier.VC_Min_Indx, 0);
                    break;
                case ParamIdentifierAcoustic.VCPositionIndicatorSpeechLevel:
                    speechParameterIndex = m_FirmwareDefinition.ParameterValues.GetParamValue(MemoryTypeID.VALUE_551, ParamIdentifier.VolPosXtion_Indx, 0);
                    break;
                case ParamIdentifierAcoustic.DtmfLockIndicatorSpeechLevel:
                    speechParameterIndex = m_FirmwareDefinition.ParameterValues.GetParamValue(MemoryTypeID.VALUE_551, ParamIdentifier.DTMF_Lock_Indx, 0);
                    break;
                case ParamIdentifierAcoustic.PowerOnIndicatorSpeechLevel:
                    speechParameterIndex = m_FirmwareDefinition.ParameterValues.GetParamValue(MemoryTypeID.VALUE_551, ParamIdentifier.PowerOn_Indx, 0);
                    break;
                case ParamIdentifierAcoustic.CapSwitchWakeUpIndicatorSpeechLevel:
                    speechParameterIndex = m_FirmwareDefinition.ParameterValues.GetParamValue(MemoryTypeID.VALUE_551, ParamIdentifier.Wake_Up_Indx, 0);
                    break;
                case ParamIdentifierAcoustic.DTMFUnlockIndicatorSpeechLevel:
                    speechParameterIndex = m_FirmwareDefinition.ParameterValues.GetParamValue(MemoryTypeID.VALUE_551, ParamIdentifier.DTMF_Unlock_Indx, 0);
                    break;
                case ParamIdentifierAcoustic.TVSNoiseControlToggleOnIndicatorSpeechLevel:
                    speechParameterIndex = m_FirmwareDefinition.ParameterValues.GetParamValue(MemoryTypeID.VALUE_551, ParamIdentifier.TVS_Toggle_Indx, 0);
                    break;
                case ParamIdentifierAcoustic.NoiseControlIndicatorSpeechLevel:
                    speechParameterIndex = m_FirmwareDefinition.ParameterValues.GetParamValue(MemoryTypeID.VALUE_551, ParamIdentifier.NoiseControlFeatureIndex, 0);
                    break;
                case ParamIdentifierAcoustic.PhoneAlertIndicatorSpeechLevel:
                    speechParameterIndex = m_FirmwareDefinition.ParameterValues.GetParamValue(MemoryTypeID.VALUE_551, ParamIdentifier.PhoneOn_Indx, 0);
                    break;
                default:
                    break;
            }
            // Convert.ToInt32 rounds to the nearest integer with halves going to even, so 2.5
            // becomes 2 and 3.5 becomes 4. Values outside the int range throw OverflowException.
            int speechIndex = System.Convert.ToInt32(speechParameterIndex);
            return speechIndex;
        }
    }

}
