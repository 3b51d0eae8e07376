using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Reflection;
using System.Xml;

using Zenrovio.Hia.Engineering.Data;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Data;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Engineering.Instrument.Roxo
{
    /// <summary>
    /// Provides a scheme for converting Acoustic values based on the specified 
    /// engineering model.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class Roxo100AcousticParameterTranslator : AcousticParameterTranslatorBase
    {
        #region Variables
        /// <summary>
        /// Identifier of the speech set whose rows are held in m_dataTableSpeechSpectrum. It starts
        /// at -1, so the first lookup with any other identifier loads the table from the voice data
        /// source. Later lookups with the same identifier reuse the cached table instead of
        /// querying again.
        /// </summary>
        private int m_speechSetIdentifier = -1;
        /// <summary>
        /// Replaced with a fresh instance by InitializeSpeechTranslator at the start of every
        /// speech conversion and of every GetPhraseDigitalLevel call. It therefore keeps no
        /// spectrum data between calls, only what the current call sets with SetSpeechLevelData.
        /// </summary>
        private SpeechLevelAcousticTranslation m_speechTranslation;
        /// <summary>
        /// Cached spectrum rows for m_speechSetIdentifier, null until the first load. Each call
        /// filters this table by VOICESETINDEX and VOICESPECTRUMTYPE rather than reloading it, so
        /// switching set index within the same set identifier costs no database access.
        /// </summary>
        private DataTable m_dataTableSpeechSpectrum; 
        #endregion

        #region Constants
        /// <summary>
        /// Maps a row index (column 0) to a frequency in Hz (column 1). Rows 0 to 99 hold 100 Hz to
        /// 10000 Hz in steps of 100, so row n gives (n + 1) * 100. Rows 100, 101 and 102 are
        /// appended and hold 125, 250 and 750 Hz, out of numeric order. Column 0 always equals the
        /// row number, so only column 1 is ever needed for a lookup.
        /// </summary>
        private int[,] nCurveFreqIndexTable = new int[,] {{0, 100}, {1, 200}, {2, 300}, {3, 400}, {4, 500}, {5, 600}, {6, 700},
                                                               {7, 800}, {8, 900}, {9, 1000}, {10, 1100}, {11, 1200}, {12, 1300}, {13, 1400}, {14, 1500},
                                                               {15, 1600}, {16, 1700}, {17, 1800}, {18, 1900}, {19, 2000}, {20, 2100}, {21, 2200}, 
                                                               {22, 2300}, {23, 2400}, {24, 2500}, {25, 2600}, {26, 2700}, {27, 2800}, {28, 2900}, 
                                                               {29, 3000}, {30, 3100}, {31, 3200}, {32, 3300}, {33, 3400}, {34, 3500}, {35, 3600}, 
                                                               {36, 3700}, {37, 3800}, {38, 3900}, {39, 4000}, {40, 4100}, {41, 4200}, {42, 4300}, 
                                                               {43, 4400}, {44, 4500}, {45, 4600}, {46, 4700}, {47, 4800}, {48, 4900}, {49, 5000}, 
                                                               {50, 5100}, {51, 5200}, {52, 5300}, {53, 5400}, {54, 5500}, {55, 5600}, {56, 5700}, 
                                                               {57, 5800}, {58, 5900}, {59, 6000}, {60, 6100}, {61, 6200}, {62, 6300}, {63, 6400}, 
                                                               {64, 6500}, {65, 6600}, {66, 6700}, {67, 6800}, {68, 6900}, {69, 7000}, {70, 7100}, 
                                                               {71, 7200}, {72, 7300}, {73, 7400}, {74, 7500}, {75, 7600}, {76, 7700}, {77, 7800}, 
                                                               {78, 7900}, {79, 8000}, {80, 8100}, {81, 8200}, {82, 8300}, {83, 8400}, {84, 8500}, 
                                                               {85, 8600}, {86, 8700}, {87, 8800}, {88, 8900}, {89, 9000}, {90, 9100}, {91, 9200}, 
                                                               {92, 9300}, {93, 9400}, {94, 9500}, {95, 9600}, {96, 9700}, {97, 9800}, {98, 9900}, 
                                                               {99, 10000}, {100, 125}, {101, 250}, {102, 750}};
        /// <summary>
        /// Sentinel returned by both speech helpers when no 40-point average and peak spectrum
        /// could be set into the translator. The dispatchers compare the result against it with ==,
        /// so any speech result equal to exactly -1 also takes the 1000 Hz beep fallback.
        /// </summary>
        private const int NO_SPEECH_SPECTRUM_DATABASE_DATA_FOUND = -1;
        /// <summary>
        /// The FRC_ constants name the rows of nCurveFreqIndexTable: FRC_100hz to FRC_10000hz are
        /// rows 0 to 99, and FRC_125hz, FRC_250hz and FRC_750hz are rows 100 to 102, matching the
        /// appended table rows.
        /// </summary>
        private const int FRC_100hz = 0;
        private const int FRC_200hz = 1;
        private const int FRC_300hz = 2;
        private const int FRC_400hz = 3;
        private const int FRC_500hz = 4;
        private const int FRC_600hz = 5;
        private const int FRC_700hz = 6;
        private const int FRC_800hz = 7;
        private const int FRC_900hz = 8;
        private const int FRC_1000hz = 9;
        private const int FRC_1100hz = 10;
        private const int FRC_1200hz = 11; 
        private const int FRC_1300hz = 12; 
        private const int FRC_1400hz = 13; 
        private const int FRC_1500hz = 14; 
        private const int FRC_1600hz = 15; 
        private const int FRC_1700hz = 16; 
        private const int FRC_1800hz = 17; 
        private const int FRC_1900hz = 18;
        private const int FRC_2000hz = 19; 
        private const int FRC_2100hz = 20; 
        private const int FRC_2200hz = 21; 
        private const int FRC_2300hz = 22;
        private const int FRC_2400hz = 23; 
        private const int FRC_2500hz = 24; 
        private const int FRC_2600hz = 25; 
        private const int FRC_2700hz = 26; 
        private const int FRC_2800hz = 27;
        private const int FRC_2900hz = 28; 
        private const int FRC_3000hz = 29; 
        private const int FRC_3100hz = 30; 
        private const int FRC_3200hz = 31;
        private const int FRC_3300hz = 32; 
        private const int FRC_3400hz = 33; 
        private const int FRC_3500hz = 34; 
        private const int FRC_3600hz = 35;
        private const int FRC_3700hz = 36; 
        private const int FRC_3800hz = 37; 
        private const int FRC_3900hz = 38; 
        private const int FRC_4000hz = 39;
        private const int FRC_4100hz = 40; 
        private const int FRC_4200hz = 41; 
        private const int FRC_4300hz = 42; 
        private const int FRC_4400hz = 43;
        private const int FRC_4500hz = 44; 
        private const int FRC_4600hz = 45; 
        private const int FRC_4700hz = 46; 
        private const int FRC_4800hz = 47;
        private const int FRC_4900hz = 48; 
        private const int FRC_5000hz = 49; 
        private const int FRC_5100hz = 50; 
        private const int FRC_5200hz = 51;
        private const int FRC_5300hz = 52; 
        private const int FRC_5400hz = 53; 
        private const int FRC_5500hz = 54; 
        private const int FRC_5600hz = 55;
        private const int FRC_5700hz = 56; 
        private const int FRC_5800hz = 57; 
        private const int FRC_5900hz = 58; 
        private const int FRC_6000hz = 59;
        private const int FRC_6100hz = 60; 
        private const int FRC_6200hz = 61; 
        private const int FRC_6300hz = 62; 
        private const int FRC_6400hz = 63;
        private const int FRC_6500hz = 64; 
        private const int FRC_6600hz = 65; 
        private const int FRC_6700hz = 66; 
        private const int FRC_6800hz = 67;
        private const int FRC_6900hz = 68; 
        private const int FRC_7000hz = 69; 
        private const int FRC_7100hz = 70; 
        private const int FRC_7200hz = 71;
        private const int FRC_7300hz = 72; 
        private const int FRC_7400hz = 73; 
        private const int FRC_7500hz = 74; 
        private const int FRC_7600hz = 75;
        private const int FRC_7700hz = 76; 
        private const int FRC_7800hz = 77; 
        private const int FRC_7900hz = 78; 
        private const int FRC_8000hz = 79;
        private const int FRC_8100hz = 80; 
        private const int FRC_8200hz = 81; 
        private const int FRC_8300hz = 82; 
        private const int FRC_8400hz = 83;
        private const int FRC_8500hz = 84; 
        private const int FRC_8600hz = 85; 
        private const int FRC_8700hz = 86; 
        private const int FRC_8800hz = 87;
        private const int FRC_8900hz = 88; 
        private const int FRC_9000hz = 89; 
        private const int FRC_9100hz = 90; 
        private const int FRC_9200hz = 91;
        private const int FRC_9300hz = 92; 
        private const int FRC_9400hz = 93; 
        private const int FRC_9500hz = 94; 
        private const int FRC_9600hz = 95;
        private const int FRC_9700hz = 96; 
        private const int FRC_9800hz = 97; 
        private const int FRC_9900hz = 98; 
        private const int FRC_10000hz = 99;
        private const int FRC_125hz = 100;
        private const int FRC_250hz = 101;
        private const int FRC_750hz = 102;
        /// <summary>
        /// Equals the table's row count of 103, so it is one past the last valid row and passing it
        /// to GetFrequencyFromIndex would throw IndexOutOfRangeException.
        /// </summary>
        private const int FRC_MAXhz = 103;
        #endregion

        #region Parameter Translator functions

        /// <summary>
        /// This function will translate the given acoustic parameterId and value to the corresponding 
        /// digital acoustic value.
        /// </summary>
        /// <param name="memoryTypeId">The memory table</param>
        /// <param name="acousticParameterId">Firmware Converted Parameters</param>
        /// <param name="acousticValue">Acoustic Level</param>
        /// <param name="channelIndex">Index of Channel</param>
        /// <returns>Returns the digital value</returns>
        public override double ConvertAcousticToDigital(MemoryTypeID memoryTypeId, ParamIdentifierAcoustic acousticParameterId, double acousticValue, int channelIndex)
        {
            // Every case either assigns this or throws, so the initial 0 is never returned.
            double digitalValue = 0;

            // Both dispatchers handle exactly the same set of ids; only the grouping of the
            // compression ids differs, and the two helpers involved compute the same formula.
            switch (acousticParameterId)
            {
                case ParamIdentifierAcoustic.BeepLevel:
                    // The five-argument overload reads G_BEEPLEVEL for channel 0 from the given
                    // memory table and passes its integer value on as the frequency in Hz.
                    // Clamping to [-92, -0.4] and receiver calibration are on, and earhook offsets
                    // are included unless the model uses a digital damper.
                    digitalValue = ConvertBeepLevelFromAcousticToDigital(memoryTypeId, acousticValue, ParamIdentifier.G_BEEPLEVEL, true, true);
                    break;
                case ParamIdentifierAcoustic.IFTToneIFT_SEQUENCE_LEVEL_TONE_SEQUENCE:
                    // Tone-sequence levels use the frequency list that IFT_TONE_SEQUENCE selects
                    // in the tone sequence map when one exists, and otherwise the single frequency
                    // held in IFT_TONE_FREQ. The cases below follow the same pattern, each with
                    // its own frequency and index parameter pair.
                    digitalValue = ConvertToneSequenceLevelFromAcousticToDigitalNoSaturation(memoryTypeId, acousticValue
                        , ParamIdentifier.IFT_TONE_FREQ, ParamIdentifier.IFT_TONE_SEQUENCE);
                    break;
                case ParamIdentifierAcoustic.HFAcclBeepLevelHFACC_BEEP_LEVEL:
                    digitalValue = ConvertBeepLevelFromAcousticToDigital(memoryTypeId, acousticValue, ParamIdentifier.HFACC_BEEPLEVEL, true, true);
                    break;
                case ParamIdentifierAcoustic.GenGNoise_SEQUENCE_LEVEL_TONE_SEQUENCE:
                    digitalValue = ConvertToneSequenceLevelFromAcousticToDigitalNoSaturation(memoryTypeId, acousticValue
                        , ParamIdentifier.G_NOISE_TONE_FREQ, ParamIdentifier.G_NOISE_TONE_SEQUENCE);
                    break;
                case ParamIdentifierAcoustic.GenIGNoise_SEQUENCE_LEVEL_TONE_SEQUENCE:
                    digitalValue = ConvertToneSequenceLevelFromAcousticToDigitalNoSaturation(memoryTypeId, acousticValue
                        , ParamIdentifier.GI_NOISE_TONE_FREQ, ParamIdentifier.GI_NOISE_TONE_SEQUENCE);
                    break;
                case ParamIdentifierAcoustic.VAD_SEQUENCE_LEVEL_TONE_SEQUENCE:
                    digitalValue = ConvertToneSequenceLevelFromAcousticToDigitalNoSaturation(memoryTypeId, acousticValue
                        , ParamIdentifier.VAD_TONE_FREQ, ParamIdentifier.VAD_TONE_SEQUENCE);
                    break;
                case ParamIdentifierAcoustic.BeepLevelSequenceG_SEQUENCE_LEVEL:
                    // G_BEEPFREQ as the frequency parameter takes a special branch in the helper:
                    // channel 1 is read first, then channel 0, with 1000 Hz used if the value is
                    // zero.
                    digitalValue = ConvertToneSequenceLevelFromAcousticToDigitalNoSaturation(memoryTypeId, acousticValue
                        , ParamIdentifier.G_BEEPFREQ, ParamIdentifier.G_TONESEQUENCE);
                    break;
                case ParamIdentifierAcoustic.OCC_LEVEL_TONE_SEQUENCEG_OCC_LEVEL_TONE_SEQUENCE:
                    digitalValue = ConvertToneSequenceLevelFromAcousticToDigitalNoSaturation(memoryTypeId, acousticValue
                        , ParamIdentifier.G_OCC_TONE_FREQ, ParamIdentifier.G_OCC_TONE_SEQUENCE);
                    break;
                case ParamIdentifierAcoustic.MPOOmniMPOOmni_TONE_SEQUENCE_LEVEL:
                    digitalValue = ConvertToneSequenceLevelFromAcousticToDigitalNoSaturation(memoryTypeId, acousticValue
                        , ParamIdentifier.MPOOMNI_TONE_FREQ, ParamIdentifier.MPOOMNI_TONE_SEQUENCE);
                    break;
                case ParamIdentifierAcoustic.PTLmaxIter_TONE_SEQUENCE_LEVEL:
                    digitalValue = ConvertToneSequenceLevelFromAcousticToDigitalNoSaturation(memoryTypeId, acousticValue
                        , ParamIdentifier.PTL_TONE_FREQ, ParamIdentifier.PTL_TONE_SEQUENCE);
                    break;
                case ParamIdentifierAcoustic.HFAcclToneFVTONESEQUENCEA_SEQUENCE_LEVEL_TONE_SEQUENCE:
                    // The frequency parameter here is FVTONESEQUENCEA_TONE_SEQUENCE and the index
                    // parameter is FVTONESEQUENCEA_TONE_SEQUENCE_INDEX. The helper has its own
                    // fallback chain for this frequency parameter, going through G_BEEPFREQ when
                    // the parameter is missing.
                    digitalValue = ConvertToneSequenceLevelFromAcousticToDigitalNoSaturation(memoryTypeId, acousticValue
                        , ParamIdentifier.FVTONESEQUENCEA_TONE_SEQUENCE, ParamIdentifier.FVTONESEQUENCEA_TONE_SEQUENCE_INDEX);
                    break;
                // These speech-level ids share one path. The speech helper maps each id to the
                // firmware parameter that holds its speech identifier, so adding an id here also
                // requires a matching case there; otherwise identifier 0 is used.
                case ParamIdentifierAcoustic.OCC_LEVEL_SPEECHG_OCC_SPEECH_LEVEL:
                case ParamIdentifierAcoustic.BeepLevelSequenceG_SPEECH_LEVEL:
                case ParamIdentifierAcoustic.HFAcclToneFVTONESEQUENCEA_SPEECH_LEVEL:
                case ParamIdentifierAcoustic.IFTToneIFT_SPEECH_LEVEL:
                case ParamIdentifierAcoustic.GenOOmni_SEQUENCE_LEVEL_TONE_SEQUENCE:
                case ParamIdentifierAcoustic.GenGNoise_SPEECH_LEVEL:
                case ParamIdentifierAcoustic.GenIGNoise_SPEECH_LEVEL:
                case ParamIdentifierAcoustic.MPOOmniMPOOmni_SPEECH_LEVEL:
                case ParamIdentifierAcoustic.PTLmaxIter_SEQUENCE_LEVELPropGainPTLmax_SEQUENCE_LEVEL_IND0:
                case ParamIdentifierAcoustic.VAD_SPEECH_LEVEL:

                    // Returns NO_SPEECH_SPECTRUM_DATABASE_DATA_FOUND when the spectrum table is
                    // empty or either spectrum type does not have exactly 40 rows.
                    digitalValue = ConvertSpeechLevelFromAcousticToDigital(acousticParameterId, acousticValue);
                    
                    if (digitalValue == NO_SPEECH_SPECTRUM_DATABASE_DATA_FOUND)
                    {
                        // The fallback is the frequency overload with frequency 1000: clamping to
                        // [-92, -0.4], receiver calibration and earhook offsets are all forced on,
                        // whatever the model's damper type.
                        digitalValue = ConvertBeepLevelFromAcousticToDigital(memoryTypeId
                            , acousticValue, 1000, true, true, true);
                    }
                    break;

                // Compression thresholds add the inlet compression loss for channelIndex, rounded
                // to the nearest 0.5 dB.
                case ParamIdentifierAcoustic.Threshold_12800000:
                case ParamIdentifierAcoustic.Cmp12p8CompHighLevel:
                case ParamIdentifierAcoustic.Cmp12p8CompLowLevel:
                case ParamIdentifierAcoustic.Cmp12p8CompStartStandard:
                case ParamIdentifierAcoustic.Cmp12p8CompStartComfort:
                case ParamIdentifierAcoustic.Cmp12p8CompStartComfortFb:
                case ParamIdentifierAcoustic.Cmp12p8CompHighLevelFb:
                case ParamIdentifierAcoustic.Cmp12p8CompLowLevelFb:
                    digitalValue = ConvertCompressionThresholdFromAcousticToDigital(memoryTypeId, acousticValue, channelIndex);
                    break;

                case ParamIdentifierAcoustic.DUALLeveluppergainNoiseMngtNoiseLtThres0:
                case ParamIdentifierAcoustic.DUALLevelnoiseMngtGainLtBypassThreshold0:
                    // Uses the same rounded inlet compression loss as the compression thresholds,
                    // so these ids get exactly the same result as that group.
                    digitalValue = ConvertNoiseManagementThresholdFromAcousticToDigital(memoryTypeId, acousticValue, channelIndex);
                    break;

                case ParamIdentifierAcoustic.DUALLevellowerGainNoiseMngtNoiseLevelThreshold0:
                case ParamIdentifierAcoustic.DUALLevelupp5550GainNoiseMngtInpLevel1Thres0:
                case ParamIdentifierAcoustic.DUALLevellow1230GainNoiseMngtInpLevel2Thres0:
                case ParamIdentifierAcoustic.DUALLevelupp5550gainNoiseMngtInpLevel1Thres1:
                case ParamIdentifierAcoustic.DUALLevellow1230gainInpLevelLowGte128db2062:
                    // These thresholds subtract the model's input total gain for channelIndex,
                    // rounded to the nearest 0.5 dB, instead of adding a loss.
                    digitalValue = ConvertUsingFullAnalogFromAcousticToDigital(memoryTypeId, acousticValue, channelIndex);
                    break;

                case ParamIdentifierAcoustic.FilterInputPwrF_INPUT_POWER_THRESHOLD:
                    // Subtracts the per-channel receiver magnitude. If the model lookup throws,
                    // the input value is returned unchanged rather than failing the conversion.
                    digitalValue = ConvertOCLThresholdFromAcousticToDigital(memoryTypeId, acousticValue, channelIndex);
                    break;

                // These output and band-split thresholds use the compression-threshold formula but
                // always read the inlet compression loss for channel index 2. The channelIndex
                // argument is ignored for all of them.
                case ParamIdentifierAcoustic.Cmp12p8compHighLevelOutput0cmp20567HighLevel:
                case ParamIdentifierAcoustic.Cmp12p8compLowLevelOutput0cmp20567LowLevel:
                case ParamIdentifierAcoustic.Cmp12p8compStartComfortOutput0cmp20567ComfortLevelFb:
                case ParamIdentifierAcoustic.Cmp12p8compStartStandardOutput0cmp20567StandardLevelFb:
                case ParamIdentifierAcoustic.Bmp12p8bmpHighLevel1000cmp20567HighLevel:
                case ParamIdentifierAcoustic.Bmp12p8bmpHighLevel2500cmp20567HighLevel:
                case ParamIdentifierAcoustic.Bmp12p8bmpLowLevel1000cmp20567LowLevel:
                case ParamIdentifierAcoustic.Bmp12p8bmpLowLevel2500cmp20567LowLevel:
                case ParamIdentifierAcoustic.Bmp12p8bmpStartComfort1000cmp20567ComfortLevel:
                case ParamIdentifierAcoustic.Bmp12p8bmpStartComfort2500cmp20567ComfortLevel:
                case ParamIdentifierAcoustic.Bmp12p8bmpStartStandard1000cmp20567StandardLevel:
                case ParamIdentifierAcoustic.Bmp12p8bmpStartStandard2500cmp20567StandardLevel:
                    // cmpRange is set to constant 2 in the old engineering software for 12p8
                    digitalValue = ConvertCompressionThresholdFromAcousticToDigital(memoryTypeId, acousticValue, 2);
                    break;

                case ParamIdentifierAcoustic.GenNoiseGeneratorLevel:
                    // Ignores channelIndex. The result depends only on the receiver
                    // delta-magnitude spectrum in model data, reduced to one power sum.
                    digitalValue = ConvertNoiseGeneratorLevelFromAcousticToDigital(memoryTypeId, acousticValue);
                    break;

                case ParamIdentifierAcoustic.SelfDiagnosisSignalCDOLevel:
                    // The digital result here is a linear amplitude ratio, 10^((level - fullScale)
                    // / 20), not a dB value.
                    digitalValue = ConvertSelfDiagnosisLevelFromAcousticToDigital(memoryTypeId, acousticValue);
                    break;

                default:
                    // Any id not listed above reaches this case. Both dispatchers list the same
                    // ids, so a new id must be added to both to convert in both directions.
                    throw new System.NotImplementedException("There is no acoustic conversion available for the specified parameter.");
            }

            return digitalValue;
        }


        /// <summary>
        /// This function will translate the given digital value to the corresponding acoustic value 
        /// depending on the given acousticParameterid.
        /// </summary>
        /// <param name="memoryTypeId">The memory table</param>
        /// <param name="acousticParameterId">Firmware Converted Parameters</param>
        /// <param name="digitalValue">Digital Level</param>
        /// <param name="channelIndex">Index of Channel</param>
        /// <returns>Returns the acoustic Value in dBSPL</returns>
        public override double ConvertDigitalToAcoustic(MemoryTypeID memoryTypeId, ParamIdentifierAcoustic acousticParameterId, double digitalValue, int channelIndex)
        {
            // Every case either assigns this or throws, so the initial 0 is never returned.
            double acousticValue = 0;

            switch (acousticParameterId)
            {
                case ParamIdentifierAcoustic.BeepLevel:
                    // The four-argument overload reads G_BEEPLEVEL's value as the frequency and
                    // adds back the receiver magnitude. Nothing is clamped in this direction, so
                    // only values whose forward result fell inside [-92, -0.4] round-trip exactly.
                    acousticValue = ConvertBeepLevelFromDigitalToAcoustic(memoryTypeId, digitalValue, ParamIdentifier.G_BEEPLEVEL, true);
                    break;
                case ParamIdentifierAcoustic.IFTToneIFT_SEQUENCE_LEVEL_TONE_SEQUENCE:
                    // Tone sequences with a known frequency list return the average of the
                    // per-frequency acoustic levels; otherwise a single resolved frequency is
                    // used. The cases below repeat this with their own parameter pairs.
                    acousticValue = ConvertToneSequenceLevelFromDigitalToAcousticNoSaturation(memoryTypeId, digitalValue
                        , ParamIdentifier.IFT_TONE_FREQ, ParamIdentifier.IFT_TONE_SEQUENCE);
                    break;
                case ParamIdentifierAcoustic.HFAcclBeepLevelHFACC_BEEP_LEVEL:
                    acousticValue = ConvertBeepLevelFromDigitalToAcoustic(memoryTypeId, digitalValue, ParamIdentifier.HFACC_BEEPLEVEL, true);
                    break;
                case ParamIdentifierAcoustic.GenGNoise_SEQUENCE_LEVEL_TONE_SEQUENCE:
                    acousticValue = ConvertToneSequenceLevelFromDigitalToAcousticNoSaturation(memoryTypeId, digitalValue
                        , ParamIdentifier.G_NOISE_TONE_FREQ, ParamIdentifier.G_NOISE_TONE_SEQUENCE);
                    break;
                case ParamIdentifierAcoustic.GenIGNoise_SEQUENCE_LEVEL_TONE_SEQUENCE:
                    acousticValue = ConvertToneSequenceLevelFromDigitalToAcousticNoSaturation(memoryTypeId, digitalValue
                        , ParamIdentifier.GI_NOISE_TONE_FREQ, ParamIdentifier.GI_NOISE_TONE_SEQUENCE);
                    break;
                case ParamIdentifierAcoustic.MPOOmniMPOOmni_TONE_SEQUENCE_LEVEL:
                    acousticValue = ConvertToneSequenceLevelFromDigitalToAcousticNoSaturation(memoryTypeId, digitalValue
                        , ParamIdentifier.MPOOMNI_TONE_FREQ, ParamIdentifier.MPOOMNI_TONE_SEQUENCE);
                    break;
                case ParamIdentifierAcoustic.BeepLevelSequenceG_SEQUENCE_LEVEL:
                    acousticValue = ConvertToneSequenceLevelFromDigitalToAcousticNoSaturation(memoryTypeId, digitalValue
                        , ParamIdentifier.G_BEEPFREQ, ParamIdentifier.G_TONESEQUENCE);
                    break;
                case ParamIdentifierAcoustic.VAD_SEQUENCE_LEVEL_TONE_SEQUENCE:
                    acousticValue = ConvertToneSequenceLevelFromDigitalToAcousticNoSaturation(memoryTypeId, digitalValue
                        , ParamIdentifier.VAD_TONE_FREQ, ParamIdentifier.VAD_TONE_SEQUENCE);
                    break;
                case ParamIdentifierAcoustic.OCC_LEVEL_TONE_SEQUENCEG_OCC_LEVEL_TONE_SEQUENCE:
                    acousticValue = ConvertToneSequenceLevelFromDigitalToAcousticNoSaturation(memoryTypeId, digitalValue
                        , ParamIdentifier.G_OCC_TONE_FREQ, ParamIdentifier.G_OCC_TONE_SEQUENCE);
                    break;
                case ParamIdentifierAcoustic.HFAcclToneFVTONESEQUENCEA_SEQUENCE_LEVEL_TONE_SEQUENCE:
                    // Same parameter pair as the forward HFAccl case, so both directions resolve
                    // the same frequency or frequency list.
                    acousticValue = ConvertToneSequenceLevelFromDigitalToAcousticNoSaturation(memoryTypeId, digitalValue
                        , ParamIdentifier.FVTONESEQUENCEA_TONE_SEQUENCE, ParamIdentifier.FVTONESEQUENCEA_TONE_SEQUENCE_INDEX);
                    break;
                case ParamIdentifierAcoustic.PTLmaxIter_TONE_SEQUENCE_LEVEL:
                    acousticValue = ConvertToneSequenceLevelFromDigitalToAcousticNoSaturation(memoryTypeId, digitalValue
                        , ParamIdentifier.PTL_TONE_FREQ, ParamIdentifier.PTL_TONE_SEQUENCE);
                    break;
                case ParamIdentifierAcoustic.OCC_LEVEL_SPEECHG_OCC_SPEECH_LEVEL:
                case ParamIdentifierAcoustic.BeepLevelSequenceG_SPEECH_LEVEL:
                case ParamIdentifierAcoustic.HFAcclToneFVTONESEQUENCEA_SPEECH_LEVEL:
                case ParamIdentifierAcoustic.IFTToneIFT_SPEECH_LEVEL:
                case ParamIdentifierAcoustic.GenOOmni_SEQUENCE_LEVEL_TONE_SEQUENCE:
                case ParamIdentifierAcoustic.GenGNoise_SPEECH_LEVEL:
                case ParamIdentifierAcoustic.GenIGNoise_SPEECH_LEVEL:
                case ParamIdentifierAcoustic.MPOOmniMPOOmni_SPEECH_LEVEL:
                case ParamIdentifierAcoustic.PTLmaxIter_SEQUENCE_LEVELPropGainPTLmax_SEQUENCE_LEVEL_IND0:
                case ParamIdentifierAcoustic.VAD_SPEECH_LEVEL:

                    // Reads the same per-id firmware parameters and spectrum as the forward
                    // direction, then runs the translator's inverse calculation.
                    acousticValue = ConvertSpeechLevelFromDigitalToAcoustic(acousticParameterId, digitalValue);
                    
                    if (acousticValue == NO_SPEECH_SPECTRUM_DATABASE_DATA_FOUND)
                    {
                        // This fallback mirrors the forward one: a 1000 Hz beep with receiver
                        // calibration and earhook offsets on. There is no clamping in this
                        // direction.
                        acousticValue = ConvertBeepLevelFromDigitalToAcoustic(memoryTypeId
                            , digitalValue, 1000, true, true);
                    }
                    break;

                // Only these two compression ids use the compression helper in this direction. The
                // rest of the compression group goes to the noise-management helper below, which
                // subtracts the same rounded inlet compression loss, so each result is still the
                // exact inverse of the forward conversion.
                case ParamIdentifierAcoustic.Threshold_12800000:
                case ParamIdentifierAcoustic.Cmp12p8CompHighLevel:
                    acousticValue = ConvertCompressionThresholdFromDigitalToAcoustic(memoryTypeId, digitalValue, channelIndex);
                    break;

                case ParamIdentifierAcoustic.DUALLeveluppergainNoiseMngtNoiseLtThres0:
                case ParamIdentifierAcoustic.DUALLevelnoiseMngtGainLtBypassThreshold0:
                case ParamIdentifierAcoustic.Cmp12p8CompLowLevel:
                case ParamIdentifierAcoustic.Cmp12p8CompStartStandard:
                case ParamIdentifierAcoustic.Cmp12p8CompStartComfort:
                case ParamIdentifierAcoustic.Cmp12p8CompStartComfortFb:
                case ParamIdentifierAcoustic.Cmp12p8CompHighLevelFb:
                case ParamIdentifierAcoustic.Cmp12p8CompLowLevelFb:
                    acousticValue = ConvertNoiseManagementThresholdFromDigitalToAcoustic(memoryTypeId, digitalValue, channelIndex);
                    break;

                case ParamIdentifierAcoustic.DUALLevellowerGainNoiseMngtNoiseLevelThreshold0:
                case ParamIdentifierAcoustic.DUALLevelupp5550GainNoiseMngtInpLevel1Thres0:
                case ParamIdentifierAcoustic.DUALLevellow1230GainNoiseMngtInpLevel2Thres0:
                case ParamIdentifierAcoustic.DUALLevelupp5550gainNoiseMngtInpLevel1Thres1:
                case ParamIdentifierAcoustic.DUALLevellow1230gainInpLevelLowGte128db2062:
                    // Adds the rounded input total gain back, the inverse of the forward
                    // subtraction.
                    acousticValue = ConvertUsingFullAnalogFromDigitalToAcoustic(memoryTypeId, digitalValue, channelIndex);
                    break;

                case ParamIdentifierAcoustic.FilterInputPwrF_INPUT_POWER_THRESHOLD:
                    // Adds the per-channel receiver magnitude back. If the model lookup throws,
                    // the digital value is returned unchanged.
                    acousticValue = ConvertOCLThresholdFromDigitalToAcoustic(memoryTypeId, digitalValue, channelIndex);
                    break;

                case ParamIdentifierAcoustic.Cmp12p8compHighLevelOutput0cmp20567HighLevel:
                case ParamIdentifierAcoustic.Cmp12p8compLowLevelOutput0cmp20567LowLevel:
                case ParamIdentifierAcoustic.Cmp12p8compStartComfortOutput0cmp20567ComfortLevelFb:
                case ParamIdentifierAcoustic.Cmp12p8compStartStandardOutput0cmp20567StandardLevelFb:
                case ParamIdentifierAcoustic.Bmp12p8bmpHighLevel1000cmp20567HighLevel:
                case ParamIdentifierAcoustic.Bmp12p8bmpHighLevel2500cmp20567HighLevel:
                case ParamIdentifierAcoustic.Bmp12p8bmpLowLevel1000cmp20567LowLevel:
                case ParamIdentifierAcoustic.Bmp12p8bmpLowLevel2500cmp20567LowLevel:
                case ParamIdentifierAcoustic.Bmp12p8bmpStartComfort1000cmp20567ComfortLevel:
                case ParamIdentifierAcoustic.Bmp12p8bmpStartComfort2500cmp20567ComfortLevel:
                case ParamIdentifierAcoustic.Bmp12p8bmpStartStandard1000cmp20567StandardLevel:
                case ParamIdentifierAcoustic.Bmp12p8bmpStartStandard2500cmp20567StandardLevel:
                    // cmpRange is set to constant 2 in the old engineering software for 12p8
                    acousticValue = ConvertCompressionThresholdFromDigitalToAcoustic(memoryTypeId, digitalValue, 2);
                    break;

                case ParamIdentifierAcoustic.GenNoiseGeneratorLevel:
                    // Adds 10·log10 of the receiver power sum, the exact inverse of the forward
                    // conversion.
                    acousticValue = ConvertNoiseGeneratorLevelFromDigitalToAcoustic(memoryTypeId, digitalValue);
                    break;

                case ParamIdentifierAcoustic.SelfDiagnosisSignalCDOLevel:
                    // Converts the linear ratio back to dB; a digital value of 0 yields negative
                    // infinity and a negative one yields NaN.
                    acousticValue = ConvertSelfDiagnosisLevelFromDigitalToAcoustic(memoryTypeId, digitalValue);
                    break;

                default:
                    throw new System.NotImplementedException("There is no acoustic conversion available for the specified parameter.");
            }

            return acousticValue;
        }

        #region Speech translator

        /// <summary>
        /// Gets the phrase digital level
        /// </summary>
        /// <param name="PhraseId">Phrase ID</param>
        /// <returns>Digital Level</returns>
        public override double GetPhraseDigitalLevel(int PhraseId)
        {
            // Computes the digital level that a fixed 70 dB acoustic input gives for one phrase's
            // spectrum. This path bypasses the cached set table and the 40-point check used by the
            // parameter conversions.
            double noSpectrumLevel = 0;
            bool bIsclipping = false;

            // If the factory result is not an IVoiceData, the as cast yields null.
            IVoiceData voiceData = new EngineeringDataFactory().Create("IVoiceData") as IVoiceData;
            DataTable voiceSpectrumData = voiceData.GetVoicePhraseSpectrumPerPhrase(PhraseId);

            //Sort average speech data
            DataRow[] foundAverageSpectrumRows = voiceSpectrumData.Select("VOICESPECTRUMTYPE = 1");
            // Rows with type 1 fill the average spectrum and rows with type 2 fill the maximum
            // spectrum. Each row contributes one frequency/value pair.
            DataRow[] foundMaxSpectrumRows = voiceSpectrumData.Select("VOICESPECTRUMTYPE = 2");

            // Keyed by frequency in Hz and kept sorted. If the same frequency appears twice within
            // one spectrum type, Add throws ArgumentException.
            SortedList<int, double> averageSpeechdBFS = new SortedList<int, double>();
            SortedList<int, double> maxSpeechdBFS = new SortedList<int, double>();

            foreach (DataRow rVoiceSpectrum in foundAverageSpectrumRows)
            {
                // Both columns are parsed with the invariant culture, so stored text values
                // convert the same way on any machine locale.
                averageSpeechdBFS.Add(Convert.ToInt32(rVoiceSpectrum["SpectrumFrequency"], CultureInfo.InvariantCulture),
                    Convert.ToDouble(rVoiceSpectrum["SpectrumValue"], CultureInfo.InvariantCulture));
            }

            foreach (DataRow rVoiceSpectrum in foundMaxSpectrumRows)
            {
                maxSpeechdBFS.Add(Convert.ToInt32(rVoiceSpectrum["SpectrumFrequency"], CultureInfo.InvariantCulture),
                    Convert.ToDouble(rVoiceSpectrum["SpectrumValue"], CultureInfo.InvariantCulture));
            }

            // Must come before SetSpeechLevelData because it replaces m_speechTranslation with a
            // fresh instance. Calling it afterwards would discard the spectrum that was just set.
            InitializeSpeechTranslator();
            m_speechTranslation.SetSpeechLevelData(averageSpeechdBFS, maxSpeechdBFS);
            // Translates a fixed level of 70.0. The digital level comes back through
            // noSpectrumLevel, and the clipping flag is ignored.
            m_speechTranslation.CalculateSpeechLevelAcousticTranslation(70.0, ref noSpectrumLevel, ref bIsclipping);

            return noSpectrumLevel;
        }

        /// <summary>
        /// Get the frequency from index
        /// </summary>
        /// <param name="nInputFrequencyIndex">Frequency Index</param>
        /// <returns>Frequency in Hz</returns>
        private int GetFrequencyFromIndex(long nInputFrequencyIndex)
        {
            // Reads column 1 of the row. For example, index 9 gives 1000 Hz and index 101 gives
            // 250 Hz. Any index outside 0 to 102 throws IndexOutOfRangeException.
            int Return = nCurveFreqIndexTable[nInputFrequencyIndex, 1];

            return Return;
        }

        /// <summary>
        /// This function will translate the given noise generator level (in RMS dB full scale [FS]) to the corresponding 
        /// digital noise generator level in dB DIG.
        /// </summary>
        /// <param name="acousticNoiseGeneratorLevel">Noise generator level (in RMS dB FS).</param>
        /// <returns>Returns the digital noise generator level in dB DIG</returns>
        private double ConvertNoiseGeneratorLevelFromAcousticToDigital(MemoryTypeID memoryTypeId
            , double acousticNoiseGeneratorLevel)
        {
            // Both noise-generator directions get the same two values from the helper, so the
            // forward and inverse formulas are exact mirrors.
            double adjustedReceiverSpecsMax;
            double summation;
            GetSummationAndAdjustedReceiverSpecsMaxForNoiseGeneratorLevelTranslation
                (out summation, out adjustedReceiverSpecsMax);

            // Algebraically the max terms cancel: max + 10·log10(sum / 10^(max/10)) equals
            // 10·log10(sum), so digital = acoustic - 10·log10(summation). For example, adjusted
            // values of -10 and -20 give a sum of 0.1 + 0.01 = 0.11 and 10·log10(0.11) ≈ -9.59, so
            // an acoustic level of -20 becomes about -10.41.
            double digital = acousticNoiseGeneratorLevel - adjustedReceiverSpecsMax
                - (10 * Math.Log10(summation / Math.Pow(10.0, adjustedReceiverSpecsMax / 10.0)));

            // Snaps tiny positive results, left over from floating-point error, to exactly 0. Tiny
            // negative results are not snapped.
            if (digital > 0 && digital < 0.0001)
            {
                digital = 0;
            }

            return digital;
        }

        /// <summary>
        /// This function will translate the given noise generator level (in dB DIG) to the corresponding 
        /// noise generator level in RMS dB full scale [FS].
        /// </summary>
        /// <param name="digitalNoiseGeneratorLevel">Noise generator level (in dB DIG)</param>
        /// <returns>Returns the noise generator level in RMS dB FS.</returns>
        private double ConvertNoiseGeneratorLevelFromDigitalToAcoustic(MemoryTypeID memoryTypeId
            , double digitalNoiseGeneratorLevel)
        {
            double adjustedReceiverSpecsMax;
            double summation;
            GetSummationAndAdjustedReceiverSpecsMaxForNoiseGeneratorLevelTranslation
                (out summation, out adjustedReceiverSpecsMax);

            // Inverse of the forward formula: dbRmsFS = digital + 10·log10(summation). With a sum
            // of 0.11, a digital level of -10.41 returns about -20.
            double dbRmsFS = digitalNoiseGeneratorLevel + adjustedReceiverSpecsMax
                + (10 * Math.Log10(summation / Math.Pow(10.0, adjustedReceiverSpecsMax / 10.0)));

            return dbRmsFS;
        }

        /// <summary>
        /// This function will get the Summation and Adjusted Receiver Specs Max for
        /// converting the noise generator levels in dB FS to/from dB DIG levels.
        /// </summary>
        /// <param name="summation">summation</param>
        /// <param name="adjustedReceiverSpecsMax">Adjusted Receiver Specs Max.</param>
        private void GetSummationAndAdjustedReceiverSpecsMaxForNoiseGeneratorLevelTranslation(
            out double summation, out double adjustedReceiverSpecsMax)
        {
            // Delta-magnitude values from model data, keyed by frequency in Hz.
            SortedList<int, double> deltaMagnitudeReceiver = m_Model.ModelData.GetValueSet(ModelDataComponent.DeltaMagnitudeReceiver);
            bool isDigitalDamper = m_Model.ModelData.IsDigitalDamper();
            // The damper magnitude is added only when model data contains one and the damper is
            // not digital. A digital damper leaves the receiver data as it is.
            if ((m_Model.ModelData.Contains(ModelDataComponent.MagnitudeDamper)) && (!isDigitalDamper))
            {
                SortedList<int, double> addedDeltaMagnitude =
                    new SortedList<int, double>(deltaMagnitudeReceiver.Count);

                SortedList<int, double> deltaMagnitudeDamper =
                   m_Model.ModelData.GetValueSet(ModelDataComponent.MagnitudeDamper);
                foreach (int iFrequencyKey in deltaMagnitudeReceiver.Keys)
                {
                    // Looks up each receiver frequency in the damper set. If the damper set lacks
                    // a frequency the receiver set has, the indexer throws KeyNotFoundException.
                    addedDeltaMagnitude.Add(iFrequencyKey, Convert.ToDouble(
                        deltaMagnitudeReceiver[iFrequencyKey]) +
                        Convert.ToDouble(deltaMagnitudeDamper[iFrequencyKey]));
                }

                // Rebinds only the local variable to a new list, so the value sets held by model
                // data are not written.
                deltaMagnitudeReceiver = addedDeltaMagnitude;
            }
            SortedList<int, double> adjustedReceiverSpecs =
                new SortedList<int, double>(deltaMagnitudeReceiver.Count);

            // Starting at negative infinity lets the first qualifying value become the max. If no
            // key is a multiple of 100, the max stays negative infinity and the sum stays 0, and
            // both noise-generator conversions then return NaN.
            adjustedReceiverSpecsMax = double.NegativeInfinity;
            summation = 0;

            foreach (int iFrequencyKey in deltaMagnitudeReceiver.Keys)
            {
                // skip the values of 125, 250, and 750 because they should not be included in summation or Adjusted Receiver Specs Max
                if (iFrequencyKey % 100 == 0)
                {
                    // The 15.45 offset is applied to every kept value. For example, a delta
                    // magnitude of 5.45 becomes an adjusted value of -10 and adds 10^(-1) = 0.1 to
                    // the power sum.
                    double valueInDbSpl = Convert.ToDouble(deltaMagnitudeReceiver[iFrequencyKey]);
                    double adjustedValue = valueInDbSpl - 15.45;

                    adjustedReceiverSpecs.Add(iFrequencyKey, adjustedValue);
                    if (adjustedValue > adjustedReceiverSpecsMax)
                        adjustedReceiverSpecsMax = adjustedValue;

                    // Accumulates linear power, so the sum reflects the spectrum's total energy
                    // rather than an average of dB values.
                    summation += Math.Pow(10, adjustedValue / 10);
                }
            }
        }

        /// <summary>
        /// This function will translate a acoustic level [dB FS] of speech to a digital level [dB DIG].
        /// </summary>
        /// <param name="param">Firmware Converted Parameters</param>
        /// <param name="acousticValue">The acoustic level to be converted to digital value</param>
        /// <returns>Returns the single digit value of speech at given acoustic value</returns>
        private double ConvertSpeechLevelFromAcousticToDigital(ParamIdentifierAcoustic param, 
            double acousticValue)
        {
            // Picks the speech identifier for the parameter, loads the matching 40-point average
            // and peak spectrums, and runs the forward translation. It returns the -1 sentinel
            // when no usable spectrum exists.
            double speechDigitalLevel = 0;
            bool outOfRange = false;

            SortedList<int, double> averageSpeechdBFS = new SortedList<int, double>();
            SortedList<int, double> maxSpeechdBFS = new SortedList<int, double>();

            // Get the Speech ID and Speech Index
            double dfSpeechIdentifier = 0;
            // Each speech id reads its identifier from a different firmware parameter in the
            // CONVERTED table, channel 0. Ids without a case keep identifier 0.
            switch (param)
            {
                case ParamIdentifierAcoustic.PTLmaxIter_SEQUENCE_LEVELPropGainPTLmax_SEQUENCE_LEVEL_IND0:
                    dfSpeechIdentifier = m_FirmwareDefinition.ParameterValues.GetParamValue(
                        MemoryTypeID.CONVERTED, ParamIdentifier.G_PTLMAXITER, 0);
                    break;
                case ParamIdentifierAcoustic.OCC_LEVEL_SPEECHG_OCC_SPEECH_LEVEL:
                    dfSpeechIdentifier = m_FirmwareDefinition.ParameterValues.GetParamValue(
                        MemoryTypeID.CONVERTED, ParamIdentifier.G_OCC_LEVEL_TONE_SEQUENCE, 0);
                    break;
                case ParamIdentifierAcoustic.BeepLevelSequenceG_SPEECH_LEVEL:
                    dfSpeechIdentifier = m_FirmwareDefinition.ParameterValues.GetParamValue(
                        MemoryTypeID.CONVERTED, ParamIdentifier.G_BEEPLEVELSEQUENCELEVEL, 0);
                    break;
                case ParamIdentifierAcoustic.HFAcclToneFVTONESEQUENCEA_SPEECH_LEVEL:
                    dfSpeechIdentifier = m_FirmwareDefinition.ParameterValues.GetParamValue(
                        MemoryTypeID.CONVERTED, ParamIdentifier.FVTONESEQUENCEA_SEQUENCE_LEVEL_TONE_SEQUENCE, 0);
                    break;
                case ParamIdentifierAcoustic.IFTToneIFT_SPEECH_LEVEL:
                    dfSpeechIdentifier = m_FirmwareDefinition.ParameterValues.GetParamValue(
                        MemoryTypeID.CONVERTED, ParamIdentifier.IFT_SEQUENCE_LEVEL_TONE_SEQUENCE, 0);
                    break;
                case ParamIdentifierAcoustic.GenOOmni_SEQUENCE_LEVEL_TONE_SEQUENCE:
                    dfSpeechIdentifier = m_FirmwareDefinition.ParameterValues.GetParamValue(
                        MemoryTypeID.CONVERTED, ParamIdentifier.GENOOMNI_SEQUENCE_LEVEL_TONE_SEQUENCE, 0);
                    break;
                case ParamIdentifierAcoustic.GenGNoise_SPEECH_LEVEL:
                    dfSpeechIdentifier = m_FirmwareDefinition.ParameterValues.GetParamValue(
                        MemoryTypeID.CONVERTED, ParamIdentifier.G_NOISE_SEQUENCE_LEVEL_TONE_SEQUENCE, 0);
                    break;
                case ParamIdentifierAcoustic.GenIGNoise_SPEECH_LEVEL:
                    dfSpeechIdentifier = m_FirmwareDefinition.ParameterValues.GetParamValue(
                        MemoryTypeID.CONVERTED, ParamIdentifier.GI_NOISE_SEQUENCE_LEVEL_TONE_SEQUENCE, 0);
                    break;
                case ParamIdentifierAcoustic.MPOOmniMPOOmni_SPEECH_LEVEL:
                    dfSpeechIdentifier = m_FirmwareDefinition.ParameterValues.GetParamValue(
                        MemoryTypeID.CONVERTED, ParamIdentifier.MPOOMNI_TONE_SEQUENCE_LEVEL, 0);
                    break;
                case ParamIdentifierAcoustic.VAD_SPEECH_LEVEL:
                    dfSpeechIdentifier = m_FirmwareDefinition.ParameterValues.GetParamValue(
                        MemoryTypeID.CONVERTED, ParamIdentifier.VAD_SEQUENCE_LEVEL_TONE_SEQUENCE, 0);
                    break;
                default:
                    break;
            }

            // Convert.ToInt32 rounds to the nearest integer, with ties going to even, so a stored
            // 2.5 becomes 2.
            int iSpeechIdentifier = Convert.ToInt32(dfSpeechIdentifier);
            // This value is passed as the first argument below, so it selects which spectrum table
            // GetVoicePhraseSpectrum loads and caches. The per-parameter identifier read above
            // becomes the VOICESETINDEX filter.
            int speechParamIndex = Convert.ToInt32(m_FirmwareDefinition.ParameterValues.GetParamValue(
                MemoryTypeID.CONVERTED, ParamIdentifier.G_SPEECH_SPEC_INDEX, 0));

            // Set average and max speech spectrums into translator
            bool bRetval = SetSpeechAverageAndPeakSpectrumsIntoTranslator(speechParamIndex, iSpeechIdentifier, ref averageSpeechdBFS, ref maxSpeechdBFS);

            if (bRetval)
            {                
                // Uses the spectrum just set into the translator. The resulting level arrives
                // through speechDigitalLevel, and the out-of-range flag is ignored.
                m_speechTranslation.CalculateSpeechLevelAcousticTranslation(acousticValue, ref speechDigitalLevel, ref outOfRange);
            }
            else
            {
                // Signals the dispatcher to fall back to the 1000 Hz beep conversion.
                speechDigitalLevel = NO_SPEECH_SPECTRUM_DATABASE_DATA_FOUND;
            }

            // Return speech dB Digital value
            return speechDigitalLevel;
        }

        /// <summary>
        /// This function will translate a digital level [dB DIG] of speech to the corresponding acoustic level [dB FS].
        /// </summary>
        /// <param name="param">Firmware Converted Parameters</param>
        /// <param name="digitalValue">The digital level to be converted to acoustic value</param>
        /// <returns>Returns the acoustic level of speech at given digital value</returns>
        private double ConvertSpeechLevelFromDigitalToAcoustic(ParamIdentifierAcoustic param,
            double digitalValue)
        {
            // Mirrors the forward speech helper: it uses the same parameter per id and the same
            // spectrum selection, then applies the translator's inverse.
            double acousticLevel = 0;
            bool outOfRange = false;

            SortedList<int, double> averageSpeechdBFS = new SortedList<int, double>();
            SortedList<int, double> maxSpeechdBFS = new SortedList<int, double>();

            double dfSpeechIdentifier = 0;
            switch (param)
            {
                case ParamIdentifierAcoustic.PTLmaxIter_SEQUENCE_LEVELPropGainPTLmax_SEQUENCE_LEVEL_IND0:
                    // In this direction the PTL case also reads its identifier from
                    // G_PTLMAXITER.
                    dfSpeechIdentifier = m_FirmwareDefinition.ParameterValues.GetParamValue(
                        MemoryTypeID.CONVERTED, ParamIdentifier.G_PTLMAXITER, 0);
                    break;
                case ParamIdentifierAcoustic.OCC_LEVEL_SPEECHG_OCC_SPEECH_LEVEL:
                    dfSpeechIdentifier = m_FirmwareDefinition.ParameterValues.GetParamValue(
                        MemoryTypeID.CONVERTED, ParamIdentifier.G_OCC_LEVEL_TONE_SEQUENCE, 0);
                    break;
                case ParamIdentifierAcoustic.BeepLevelSequenceG_SPEECH_LEVEL:
                    dfSpeechIdentifier = m_FirmwareDefinition.ParameterValues.GetParamValue(
                        MemoryTypeID.CONVERTED, ParamIdentifier.G_BEEPLEVELSEQUENCELEVEL, 0);
                    break;
                case ParamIdentifierAcoustic.HFAcclToneFVTONESEQUENCEA_SPEECH_LEVEL:
                    dfSpeechIdentifier = m_FirmwareDefinition.ParameterValues.GetParamValue(
                        MemoryTypeID.CONVERTED, ParamIdentifier.FVTONESEQUENCEA_SEQUENCE_LEVEL_TONE_SEQUENCE, 0);
                    break;
                case ParamIdentifierAcoustic.IFTToneIFT_SPEECH_LEVEL:
                    dfSpeechIdentifier = m_FirmwareDefinition.ParameterValues.GetParamValue(
                        MemoryTypeID.CONVERTED, ParamIdentifier.IFT_SEQUENCE_LEVEL_TONE_SEQUENCE, 0);
                    break;
                case ParamIdentifierAcoustic.GenOOmni_SEQUENCE_LEVEL_TONE_SEQUENCE:
                    dfSpeechIdentifier = m_FirmwareDefinition.ParameterValues.GetParamValue(
                        MemoryTypeID.CONVERTED, ParamIdentifier.GENOOMNI_SEQUENCE_LEVEL_TONE_SEQUENCE, 0);
                    break;
                case ParamIdentifierAcoustic.GenGNoise_SPEECH_LEVEL:
                    dfSpeechIdentifier = m_FirmwareDefinition.ParameterValues.GetParamValue(
                        MemoryTypeID.CONVERTED, ParamIdentifier.G_NOISE_SEQUENCE_LEVEL_TONE_SEQUENCE, 0);
                    break;
                case ParamIdentifierAcoustic.GenIGNoise_SPEECH_LEVEL:
                    dfSpeechIdentifier = m_FirmwareDefinition.ParameterValues.GetParamValue(
                        MemoryTypeID.CONVERTED, ParamIdentifier.GI_NOISE_SEQUENCE_LEVEL_TONE_SEQUENCE, 0);
                    break;
                case ParamIdentifierAcoustic.MPOOmniMPOOmni_SPEECH_LEVEL:
                    dfSpeechIdentifier = m_FirmwareDefinition.ParameterValues.GetParamValue(
                        MemoryTypeID.CONVERTED, ParamIdentifier.MPOOMNI_TONE_SEQUENCE_LEVEL, 0);
                    break;
                case ParamIdentifierAcoustic.VAD_SPEECH_LEVEL:
                    dfSpeechIdentifier = m_FirmwareDefinition.ParameterValues.GetParamValue(
                        MemoryTypeID.CONVERTED, ParamIdentifier.VAD_SEQUENCE_LEVEL_TONE_SEQUENCE, 0);
                    break;
                default:
                    break;
            }

            // Rounded with ties to even, the same as in the forward helper, so both directions
            // select the same spectrum rows.
            int iSpeechIdentifier = Convert.ToInt32(dfSpeechIdentifier);
            int speechParamIndex = Convert.ToInt32(m_FirmwareDefinition.ParameterValues.GetParamValue(
                MemoryTypeID.CONVERTED, ParamIdentifier.G_SPEECH_SPEC_INDEX, 0));

            // Set average and max speech spectrums into translator
            bool bRetval = SetSpeechAverageAndPeakSpectrumsIntoTranslator(speechParamIndex, iSpeechIdentifier, ref averageSpeechdBFS, ref maxSpeechdBFS);           
            if (bRetval)
            {
                // The inverse calculation writes the acoustic level through acousticLevel; the
                // out-of-range flag is ignored.
                m_speechTranslation.CalculateInverseSpeechLevelAcousticTranslation(digitalValue, ref acousticLevel, ref outOfRange);
            }
            else
            {
                // Returns the sentinel, which the dispatcher replaces with the 1000 Hz beep
                // conversion.
                acousticLevel = NO_SPEECH_SPECTRUM_DATABASE_DATA_FOUND;
            }

            return acousticLevel;
        }

        /// <summary>
        /// Gets the average and peak values of the speech spectrums
        /// </summary>
        /// <param name="speechSetIdentifier">Speech Set Identifier</param>
        /// <param name="speechParamIndex">Speech Index</param>
        /// <param name="averageSpeechdBFS">Average in dBFS</param>
        /// <param name="maxSpeechdBFS">Peak in dBFS</param>
        /// <returns>True if successful, otherwise false</returns>
        private bool SetSpeechAverageAndPeakSpectrumsIntoTranslator(int speechSetIdentifier, int speechParamIndex, 
            ref SortedList<int, double> averageSpeechdBFS, ref SortedList<int, double> maxSpeechdBFS)
        {
            // Initialize and create new Speech
            InitializeSpeechTranslator();

            // Retrieves value from Speech Spectrum Data table based on Speech Set Identifier
            if (speechSetIdentifier != m_speechSetIdentifier)
            {
                // Runs only when the set identifier changes, so repeated conversions for the same
                // set reuse the cached DataTable.
                IVoiceData voiceData = new EngineeringDataFactory().Create("IVoiceData") as IVoiceData;
                m_dataTableSpeechSpectrum = voiceData.GetVoicePhraseSpectrum(speechSetIdentifier);
                // The identifier is updated only after the table is assigned, so a failing load
                // leaves the previous cache key in place.
                m_speechSetIdentifier = speechSetIdentifier;
            }

            // Sort average speech data
            if (m_dataTableSpeechSpectrum.Rows.Count > 0)
            {
                // The index is formatted with the invariant culture so the filter expression
                // parses the same on every locale.
                DataRow[] foundAverageSpectrumRows = m_dataTableSpeechSpectrum.Select(
                    String.Format(CultureInfo.InvariantCulture, 
                    "VOICESETINDEX = {0} AND VOICESPECTRUMTYPE = 1"
                    , speechParamIndex));

                DataRow[] foundMaxSpectrumRows = m_dataTableSpeechSpectrum.Select(
                    String.Format(CultureInfo.InvariantCulture,
                    "VOICESETINDEX = {0} AND VOICESPECTRUMTYPE = 2",
                    speechParamIndex));

                // There needs to be 40 points in the spectrum
                if (foundAverageSpectrumRows.Length != 40 || foundMaxSpectrumRows.Length != 40)
                {
                    // At this point the translator has already been rebuilt but holds no spectrum.
                    // A false result makes the callers skip it and return the sentinel.
                    return false;
                }

                // The caller's lists are filled in place; the callers pass new empty lists, so a
                // duplicate frequency within the 40 rows would make Add throw ArgumentException.
                foreach (DataRow rVoiceSpectrum in foundAverageSpectrumRows)
                {
                    averageSpeechdBFS.Add(Convert.ToInt32(rVoiceSpectrum["SPECTRUMFREQUENCY"], 
                        CultureInfo.InvariantCulture), 
                        Convert.ToDouble(rVoiceSpectrum["SPECTRUMVALUE"], 
                        CultureInfo.InvariantCulture));
                }
                foreach (DataRow rVoiceSpectrum in foundMaxSpectrumRows)
                {
                    maxSpeechdBFS.Add(Convert.ToInt32(rVoiceSpectrum["SPECTRUMFREQUENCY"], 
                        CultureInfo.InvariantCulture), 
                        Convert.ToDouble(rVoiceSpectrum["SPECTRUMVALUE"], 
                        CultureInfo.InvariantCulture));
                }
                // Set into translator
                m_speechTranslation.SetSpeechLevelData(averageSpeechdBFS, maxSpeechdBFS);
                // Success means both spectrums had exactly 40 points and were handed to the new
                // translator.
                return true;
            }
            else
            {
                // An empty table for the set identifier yields false, the same as a wrong point
                // count.
                return false;
            }
        }

        /// <summary>
        /// Initializes the speech translator with the needed parameters and data.
        /// </summary>
        private void InitializeSpeechTranslator()
        {
            // Builds the translator from the current model data and firmware calibration. Its
            // inputs are a far earhook offset, a fixed reference level, the coupler volume, 16
            // calibration values and a par earhook offset.
            SortedList<int, Double> earHookOffsetFar = new SortedList<int, Double>();
            SortedList<int, Double> earHookOffsetPar = new SortedList<int, Double>();
            SortedList<int, Double> storedOtherValue = new SortedList<int, Double>();

            // Coupler volume comes from the model data's cavity volume value.
            double couplerVolume = m_Model.ModelData.GetValue(ModelDataComponent.CavityVolume);

            // A fixed reference of -74.0 passed unchanged to the translator.
            double refpSPLAVG40dB = -74.0;

            SortedList<int, Double> magnitudeReceiver = m_Model.ModelData.GetValueSet(ModelDataComponent.MagnitudeReceiver);
            bool isDigitalDamper = m_Model.ModelData.IsDigitalDamper();
            // Like the noise-generator path, the damper magnitude is added only when one exists
            // and is not digital.
            if ((m_Model.ModelData.Contains(ModelDataComponent.MagnitudeDamper)) && (!isDigitalDamper))
            {
                SortedList<int, double> magnitudeDamper =
                    m_Model.ModelData.GetValueSet(ModelDataComponent.MagnitudeDamper);

                foreach (KeyValuePair<int, double> mag in magnitudeReceiver)
                {
                    // Every receiver frequency must exist in the damper set, or the indexer throws
                    // KeyNotFoundException.
                    earHookOffsetFar.Add(mag.Key, mag.Value + magnitudeDamper[mag.Key]);
                }
            }
            else
            {
                foreach (KeyValuePair<int, double> mag in magnitudeReceiver)
                {
                    earHookOffsetFar.Add(mag.Key, mag.Value);
                }
            }

            // Drops the 125, 250 and 750 Hz points so only the regular grid remains; Remove simply
            // returns false when a key is absent.
            earHookOffsetFar.Remove(125);
            earHookOffsetFar.Remove(250);
            earHookOffsetFar.Remove(750);

            // The par offset is copied from the delta-magnitude receiver data, with no damper
            // added.
            SortedList<int, Double> deltaMagnitudeReceiver = m_Model.ModelData.GetValueSet(ModelDataComponent.DeltaMagnitudeReceiver);
            foreach (KeyValuePair<int, double> delta in deltaMagnitudeReceiver)
            {
                earHookOffsetPar.Add(delta.Key, delta.Value);
            }

            // Now remove the below from the table
            earHookOffsetPar.Remove(125);
            earHookOffsetPar.Remove(250);
            earHookOffsetPar.Remove(750);

            // Cache the frequency values of interest
            int[] fRangedFrequencies =
                    new int[] { 0, 500, 1000, 1500, 2000, 2500, 3000, 3500, 4000, 4500, 5000, 5500, 6000, 6500, 7000, 7500 };
            
            // Newer firmware definitions supply 16 receiver calibration values. Index n is paired
            // with frequency n·500, so index 0 goes to 0 Hz and index 15 to 7500 Hz.
            if (m_FirmwareDefinition.FirmwareConfig.CompareFWDefVersion(FWDefVersion.IntegratedSlewingLimiter_Version) >= 0)
            {
                for (int counter = 0; counter < fRangedFrequencies.Length; counter++)
                {
                    // Reads the calibration table entry for this counter from the CALIBRATION
                    // memory; the same entries serve as receiver linearity in
                    // GetReceiverLinearityParameterValueByFrequency.
                    double refpSPLAVG40dB2 = m_FirmwareDefinition.ParameterValues.GetParamValue(
                        MemoryTypeID.CALIBRATION, ParamIdentifier.ReceiverCalibration, counter);
                    storedOtherValue.Add(fRangedFrequencies[counter], refpSPLAVG40dB2);                               
                }
            }//default to legacy sequence of zeroes if firmware read is not available
            else
            {
                // Older definitions use 0 for all 16 frequencies, which keeps the translator's
                // input shape the same.
                for (int counter = 0; counter < fRangedFrequencies.Length; counter++)
                {
                    storedOtherValue.Add(fRangedFrequencies[counter], 0);
                }
            }
            
            // Replaces any previous instance, so state from earlier calls is discarded.
            m_speechTranslation = new SpeechLevelAcousticTranslation(
                earHookOffsetFar,
                refpSPLAVG40dB,
                couplerVolume,
                storedOtherValue,
                earHookOffsetPar
                );
        }

        #endregion 

        /// <summary>
        /// This function will translate the dB SPL beep level to a digital level.
        /// </summary>
        /// <param name="memoryTypeId">The memory table</param>
        /// <param name="acousticBeepLevel">The acoustic beep level in dB SPL</param>
        /// <param name="parameterIdentifier">Firmware Converted Parameters</param>
        /// <param name="limits">Determines if the parameter should be clamped to defined limits.</param>
        /// <param name="calibrated">Determines if the beep level should be corrected by the receiver linearity values.</param>
        /// <returns>The digital value of the beeplevel.</returns>
        private double ConvertBeepLevelFromAcousticToDigital(MemoryTypeID memoryTypeId, double acousticBeepLevel
            , ParamIdentifier parameterIdentifier, bool limits, bool calibrated)
        {
            // The parameter's stored value, cast to int, is used as the frequency in Hz, not as a
            // level.
            int beepLevelParameterValue = (int)m_FirmwareDefinition.ParameterValues.GetParamValue(
                            memoryTypeId, parameterIdentifier, 0);
            // Earhook offsets are included exactly when the damper is not digital; the same rule
            // is used by every tone path below.
            bool isDigitalDamper = m_Model.ModelData.IsDigitalDamper();
            return ConvertBeepLevelFromAcousticToDigital(memoryTypeId
                , acousticBeepLevel, beepLevelParameterValue, limits, calibrated
                , !isDigitalDamper);
        }

        /// <summary>
        /// This function will translate the dB SPL beep level to a digital level.
        /// </summary>
        /// <param name="memoryTypeId">The memory table</param>
        /// <param name="acousticBeepLevel">The acoustic beep level in dB SPL</param>
        /// <param name="parameterIdentifier">Firmware Converted Parameters</param>
        /// <param name="channel">Determines the channel to be converted from Acoustic to Digital.</param>
        /// <param name="limits">Determines if the parameter should be clamped to defined limits.</param>
        /// <param name="calibrated">Determines if the beep level should be corrected by the receiver linearity values.</param>
        /// <returns>The digital value of the beeplevel.</returns>
        private double ConvertBeepLevelFromAcousticToDigital(MemoryTypeID memoryTypeId, double acousticBeepLevel
            , ParamIdentifier parameterIdentifier, int channel, bool limits, bool calibrated, bool includeEarhookOffsets)
        {
            // Same as the channel-0 overload, but the parameter is read from the given channel and
            // the earhook choice is passed in by the caller.
            int beepLevelParameterValue = (int)m_FirmwareDefinition.ParameterValues.GetParamValue(
                            memoryTypeId, parameterIdentifier, channel);
            return ConvertBeepLevelFromAcousticToDigital(memoryTypeId
                , acousticBeepLevel, beepLevelParameterValue, limits, calibrated, includeEarhookOffsets);
        }

        /// <summary>
        /// This function will convert a tone level to a digital level.
        /// </summary>
        /// <param name="AcousticLevel">The acoustic beep level in dB SPL</param>
        /// <param name="Frequency">The frequency, in Hertz, which is being converted</param>
        /// <param name="LimitDigitalValue">Determines if the parameter should be clamped to defined limits.</param>
        /// <param name="UseReceiverCalibration">Determines if the beep level should be corrected by the receiver linearity values.</param>
        /// <param name="IncludeEarhookOffsets">Determines if the earhook offsets should be included in the model</param>
        /// <returns>The digital value of the beeplevel.</returns>
        public override double ConvertToneLevelFromAcousticToDigital(double AcousticLevel, 
            int Frequency, bool LimitDigitalValue, bool UseReceiverCalibration,
            bool IncludeEarhookOffsets)
        {
            double beeplevel = double.NaN;
            // Forwards to the frequency overload, which reads model results from the MODELED table
            // regardless of memoryTypeId, so Undefined is accepted here.
            beeplevel = ConvertBeepLevelFromAcousticToDigital(
                MemoryTypeID.Undefined, AcousticLevel, Frequency, 
                LimitDigitalValue, UseReceiverCalibration, IncludeEarhookOffsets);
            return beeplevel;
        }

        /// <summary>
        /// Not supported by this translator; any call throws NotImplementedException.
        /// </summary>
        public override double GetValue(ParamIdentifierAcoustic param, int channelIndex)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Not supported by this translator; any call throws NotImplementedException.
        /// </summary>
        public override double GetMaxValue(ParamIdentifierAcoustic param, int channelIndex)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// This function will translate the dB SPL beep level to a digital level of a given frequency.
        /// </summary>
        /// <param name="memoryTypeId">The memory table</param>
        /// <param name="acousticBeepLevel">The acoustic beep level in dB SPL</param>
        /// <param name="frequency">The frequency to be used for translating the acousticBeepLevel</param>
        /// <param name="limits">Determines if the parameter should be clamped to defined limits.</param>
        /// <param name="calibrated">Determines if the beep level should be corrected by the receiver linearity values.</param>
        /// <returns>The digital value of the beep level given the frequency.</returns>
        private double ConvertBeepLevelFromAcousticToDigital(MemoryTypeID memoryTypeId, double acousticBeepLevel
            , int frequency, bool limits, bool calibrated, bool includeEarhookOffsets)
        {
            // convert to a common frequency
            frequency = Roxo100ModelMath.FindClosestCommonFrequency(frequency);

            // With earhook offsets, the magnitude comes from the PtlCouplerWZHdlyReceiverMagnitude
            // result; without them, from PtlCouplerReceiverMagnitude. Both are read from the
            // MODELED memory table at the snapped frequency.
            double magnitudeReceiver;
            if (includeEarhookOffsets)
            {
                magnitudeReceiver = m_Model.GetResultValue(ModelCalculationType.PtlCouplerWZHdlyReceiverMagnitude
                    , MemoryTypeID.MODELED, frequency, -999);
            }
            else
            {
                magnitudeReceiver = m_Model.GetResultValue(ModelCalculationType.PtlCouplerReceiverMagnitude
                    , MemoryTypeID.MODELED, frequency, -999);
            }

            // Receiver linearity stays 0 when not calibrated, and is also 0 for older firmware
            // definitions.
            double receiverLinearity = 0;
            if (calibrated)
            {
                receiverLinearity = GetReceiverLinearityParameterValueByFrequency(frequency);
            }

            // For example, an acoustic level of 80 with a linearity of 1.5 and a magnitude of 110
            // gives 80 + 1.5 - 110 = -28.5.
            double digitalBeepLevel = acousticBeepLevel + receiverLinearity - magnitudeReceiver;

            // With limits the result is clamped to [-92, -0.4]: an acoustic level of 120 against a
            // magnitude of 110 gives 10, which returns -0.4. A NaN result fails both comparisons
            // and is returned as NaN.
            if (limits)
            {
                if (digitalBeepLevel > -0.4)
                    return -0.4;
                if (digitalBeepLevel < -92.0)
                    return -92.0;
            }

            return digitalBeepLevel;
        }

        /// <summary>
        /// This function will translate the digital beep level to the corresponding acoustic level in dB SPL.
        /// </summary>
        /// <param name="memoryTypeId">The memory table</param>
        /// <param name="digitalBeepLevel">The digital beep level</param>
        /// <param name="parameterIdentifier">Generic Type definer for Firmware</param>
        /// <param name="calibrated">Determines if the beep level should be corrected by the receiver linearity values.</param>
        /// <returns>The acoustic level in dB SPL</returns>
        private double ConvertBeepLevelFromDigitalToAcoustic(MemoryTypeID memoryTypeId, double digitalBeepLevel
            , ParamIdentifier parameterIdentifier, bool calibrated)
        {
            int beepLevelParameterValue = (int)m_FirmwareDefinition.ParameterValues.GetParamValue(
                            memoryTypeId, parameterIdentifier, 0);
            bool isDigitalDamper = m_Model.ModelData.IsDigitalDamper();
            return ConvertBeepLevelFromDigitalToAcoustic(memoryTypeId
                , digitalBeepLevel, beepLevelParameterValue, calibrated
                , !isDigitalDamper);
        }

        /// <summary>
        /// This function will translate the digital beep level to the corresponding acoustic level in dB SPL.
        /// </summary>
        /// <param name="memoryTypeId">The memory table</param>
        /// <param name="digitalBeepLevel">The digital beep level</param>
        /// <param name="parameterIdentifier">Generic Type definer for Firmware</param>
        /// <param name="channel">Determines the channel to be converted from Digital to Acoustic.</param>
        /// <param name="calibrated">Determines if the beep level should be corrected by the receiver linearity values.</param>
        /// <returns>The acoustic level in dB SPL</returns>
        private double ConvertBeepLevelFromDigitalToAcoustic(MemoryTypeID memoryTypeId, double digitalBeepLevel
            , ParamIdentifier parameterIdentifier, int channel, bool calibrated)
        {
            int beepLevelParameterValue = (int)m_FirmwareDefinition.ParameterValues.GetParamValue(
                            memoryTypeId, parameterIdentifier, channel);
            bool isDigitalDamper = m_Model.ModelData.IsDigitalDamper();
            return ConvertBeepLevelFromDigitalToAcoustic(memoryTypeId
                , digitalBeepLevel, beepLevelParameterValue, calibrated
                , !isDigitalDamper);
        }

        /// <summary>
        /// This function will translate the digital beep level to the corresponding acoustic level in dB SPL.
        /// </summary>
        /// <param name="memoryTypeId">The memory table</param>
        /// <param name="digitalBeepLevel">The digital beep level</param>
        /// <param name="frequency">The frequency to be used for translating the digitalBeepLevel</param>
        /// <param name="calibrated">Determines if the beep level should be corrected by the receiver linearity values.</param>
        /// <returns>The acoustic level in dB SPL</returns>
        private double ConvertBeepLevelFromDigitalToAcoustic(MemoryTypeID memoryTypeId, double digitalBeepLevel
            , int frequency, bool calibrated, bool includeEarhookOffsets)
        {
            // convert to a common frequency
            frequency = Roxo100ModelMath.FindClosestCommonFrequency(frequency);

            // Uses the same magnitude choice as the forward conversion, so at a given frequency
            // the two are exact inverses whenever no clamping occurred.
            double magnitudeReceiver;
            if (includeEarhookOffsets)
            {
                magnitudeReceiver = m_Model.GetResultValue(ModelCalculationType.PtlCouplerWZHdlyReceiverMagnitude
                    , MemoryTypeID.MODELED, frequency, -999);
            }
            else
            {
                magnitudeReceiver = m_Model.GetResultValue(ModelCalculationType.PtlCouplerReceiverMagnitude
                    , MemoryTypeID.MODELED, frequency, -999);
            }

            double receiverLinearity = 0;
            if (calibrated)
            {
                receiverLinearity = GetReceiverLinearityParameterValueByFrequency(frequency);
            }

            // For example, a digital level of -28.5 with a linearity of 1.5 and a magnitude of 110
            // gives -28.5 - 1.5 + 110 = 80.
            double acousticBeepLevel = digitalBeepLevel - receiverLinearity + magnitudeReceiver;
            return acousticBeepLevel;
        }

        /// <summary>
        /// This function will get the receiver linearity parameter value given the frequency passed.
        /// </summary>
        /// <param name="frequency">Frequency in hertz to get the right parameter value for.</param>
        /// <returns>ReceiverLinearity</returns>
        private double GetReceiverLinearityParameterValueByFrequency(int frequency)
        {
            // Firmware definitions older than the IntegratedSlewingLimiter version have no
            // receiver calibration, so linearity is 0.
            if (m_FirmwareDefinition.FirmwareConfig.CompareFWDefVersion(FWDefVersion.IntegratedSlewingLimiter_Version) < 0)
            {
                return 0;
            }

            double receiverLinearity = double.NaN;
            // Bands are 500 Hz wide and centred on multiples of 500, except the first, which
            // covers all frequencies up to 250. For example, 1000 Hz uses index 2 (750 < f ≤ 1250)
            // and 3300 Hz uses index 7 (3250 < f ≤ 3750).
            if (frequency <= 250)
            {
                receiverLinearity = m_FirmwareDefinition.ParameterValues.GetParamValue(MemoryTypeID.CALIBRATION, ParamIdentifier.ReceiverCalibration, 0);
            }
            else if (frequency > 250 && frequency <= 750)
            {
                receiverLinearity = m_FirmwareDefinition.ParameterValues.GetParamValue(MemoryTypeID.CALIBRATION, ParamIdentifier.ReceiverCalibration, 1);
            }
            else if (frequency > 750 && frequency <= 1250)
            {
                receiverLinearity = m_FirmwareDefinition.ParameterValues.GetParamValue(MemoryTypeID.CALIBRATION, ParamIdentifier.ReceiverCalibration, 2);
            }
            else if (frequency > 1250 && frequency <= 1750)
            {
                receiverLinearity = m_FirmwareDefinition.ParameterValues.GetParamValue(MemoryTypeID.CALIBRATION, ParamIdentifier.ReceiverCalibration, 3);
            }
            else if (frequency > 1750 && frequency <= 2250)
            {
                receiverLinearity = m_FirmwareDefinition.ParameterValues.GetParamValue(MemoryTypeID.CALIBRATION, ParamIdentifier.ReceiverCalibration, 4);
            }
            else if (frequency > 2250 && frequency <= 2750)
            {
                receiverLinearity = m_FirmwareDefinition.ParameterValues.GetParamValue(MemoryTypeID.CALIBRATION, ParamIdentifier.ReceiverCalibration, 5);
            }
            else if (frequency > 2750 && frequency <= 3250)
            {
                receiverLinearity = m_FirmwareDefinition.ParameterValues.GetParamValue(MemoryTypeID.CALIBRATION, ParamIdentifier.ReceiverCalibration, 6);
            }
            else if (frequency > 3250 && frequency <= 3750)
            {
                receiverLinearity = m_FirmwareDefinition.ParameterValues.GetParamValue(MemoryTypeID.CALIBRATION, ParamIdentifier.ReceiverCalibration, 7);
            }
            else if (frequency > 3750 && frequency <= 4250)
            {
                receiverLinearity = m_FirmwareDefinition.ParameterValues.GetParamValue(MemoryTypeID.CALIBRATION, ParamIdentifier.ReceiverCalibration, 8);
            }
            else if (frequency > 4250 && frequency <= 4750)
            {
                receiverLinearity = m_FirmwareDefinition.ParameterValues.GetParamValue(MemoryTypeID.CALIBRATION, ParamIdentifier.ReceiverCalibration, 9);
            }
            else if (frequency > 4750 && frequency <= 5250)
            {
                receiverLinearity = m_FirmwareDefinition.ParameterValues.GetParamValue(MemoryTypeID.CALIBRATION, ParamIdentifier.ReceiverCalibration, 10);
            }
            else if (frequency > 5250 && frequency <= 5750)
            {
                receiverLinearity = m_FirmwareDefinition.ParameterValues.GetParamValue(MemoryTypeID.CALIBRATION, ParamIdentifier.ReceiverCalibration, 11);
            }
            else if (frequency > 5750 && frequency <= 6250)
            {
                receiverLinearity = m_FirmwareDefinition.ParameterValues.GetParamValue(MemoryTypeID.CALIBRATION, ParamIdentifier.ReceiverCalibration, 12);
            }
            else if (frequency > 6250 && frequency <= 6750)
            {
                receiverLinearity = m_FirmwareDefinition.ParameterValues.GetParamValue(MemoryTypeID.CALIBRATION, ParamIdentifier.ReceiverCalibration, 13);
            }
            else if (frequency > 6750 && frequency <= 7250)
            {
                receiverLinearity = m_FirmwareDefinition.ParameterValues.GetParamValue(MemoryTypeID.CALIBRATION, ParamIdentifier.ReceiverCalibration, 14);
            }
            else if (frequency > 7250 && frequency <= 8000)
            {
                // The last band reaches up to 8000 Hz, wider than the others.
                receiverLinearity = m_FirmwareDefinition.ParameterValues.GetParamValue(MemoryTypeID.CALIBRATION, ParamIdentifier.ReceiverCalibration, 15);
            }

            // A frequency above 8000 Hz matches no band and returns NaN, which then makes the beep
            // conversion return NaN as well.
            return receiverLinearity;
        }

        private double ConvertToneSequenceLevelFromAcousticToDigitalNoSaturation(MemoryTypeID memoryTypeId, double acousticBeepLevel,
            ParamIdentifier paramToneFreq, ParamIdentifier paramToneIndex)
        {
            // The tone sequence map id is read from CONFIGURATION memory and defaults to 0 when
            // the parameter is missing.
            int toneSequenceMap = 0;
            ParameterWrapper pw = ParameterWrapper.Create(m_FirmwareDefinition.ParameterValues, MemoryTypeID.CONFIGURATION, ParamIdentifier.G_TONE_SEQUENCE_MAP, 0);
            if (pw != null)
            {
                toneSequenceMap = (int)pw.Value;
            }

            // When the index parameter exists and the map holds a frequency list for it, the
            // averaged multi-frequency conversion is used and the single-frequency logic below is
            // skipped.
            pw = ParameterWrapper.Create(m_FirmwareDefinition.ParameterValues, memoryTypeId, paramToneIndex, 0);
            if (pw != null)
            {
                int toneIndexId = (int)pw.Value;
                List<int> toneList = GetToneSequenceFrequencies(toneSequenceMap, toneIndexId);
                if (toneList != null)
                {
                    return ConvertToneSequenceLevelFromAcousticToDigitalNoSaturation(memoryTypeId, acousticBeepLevel, toneList);
                }
            }
            // Single-frequency fallback, starting from 1000 Hz.
            int frequency = 1000;
            //added check for when the HFAccl processing is used
            if (paramToneFreq == ParamIdentifier.FVTONESEQUENCEA_TONE_SEQUENCE)
            {
                // The FV frequency parameter is used as read when present, even if its value is 0.
                // The G_BEEPFREQ fallbacks, channel 1 then channel 0, and the zero-to-1000 default
                // apply only when it is missing.
                pw = ParameterWrapper.Create(m_FirmwareDefinition.ParameterValues, memoryTypeId, paramToneFreq, 0);
                if (pw != null)
                {
                    frequency = (int)pw.Value;
                }
                else
                {
                    pw = ParameterWrapper.Create(m_FirmwareDefinition.ParameterValues, memoryTypeId, ParamIdentifier.G_BEEPFREQ, 1);
                    if (pw != null)
                    {
                        frequency = (int)pw.Value;
                    }
                    else
                    {
                        pw = ParameterWrapper.Create(m_FirmwareDefinition.ParameterValues, memoryTypeId, ParamIdentifier.G_BEEPFREQ, 0);
                        if (pw != null)
                        {
                            frequency = (int)pw.Value;
                        }
                    }
                    //defaults to 1000 if still zero
                    if (frequency == 0)
                    {
                        frequency = 1000;
                    }
                }
            }
            else if (paramToneFreq == ParamIdentifier.G_BEEPFREQ)
            {
                // For G_BEEPFREQ, channel 1 is tried before channel 0, and a zero value from
                // either is replaced by 1000 Hz.
                pw = ParameterWrapper.Create(m_FirmwareDefinition.ParameterValues, memoryTypeId, paramToneFreq, 1);
                if (pw != null)
                {
                    frequency = (int)pw.Value;
                }
                else
                {
                    pw = ParameterWrapper.Create(m_FirmwareDefinition.ParameterValues, memoryTypeId, paramToneFreq, 0);
                    if (pw != null)
                    {
                        frequency = (int)pw.Value;
                    }
                }
                //defaults to 1000 if still zero
                if (frequency == 0)
                {
                    frequency = 1000;
                }
            }
            else
            {
                // Any other frequency parameter is read at channel 0 and used as is, including 0.
                // It stays at 1000 Hz only when the parameter is missing.
                pw = ParameterWrapper.Create(m_FirmwareDefinition.ParameterValues, memoryTypeId, paramToneFreq, 0);
                if (pw != null)
                {
                    frequency = (int)pw.Value;
                }
            }

            bool isDigitalDamper = m_Model.ModelData.IsDigitalDamper();

            // The single frequency is converted with clamping and receiver calibration on, so the
            // result lies in [-92, -0.4] unless linearity is NaN.
            return ConvertBeepLevelFromAcousticToDigital(memoryTypeId, acousticBeepLevel, frequency, true, true, !isDigitalDamper);
        }

        private double ConvertToneSequenceLevelFromAcousticToDigitalNoSaturation(MemoryTypeID memoryTypeId, double acousticBeepLevel, List<int> frequencies)
        {
            double digitalBeepLevel = 0;
            // An empty frequency list returns a fixed -40 without consulting the model.
            if (frequencies.Count == 0)
            {
                return -40d;
            }
            bool isDigitalDamper = m_Model.ModelData.IsDigitalDamper();
            foreach (int frequency in frequencies)
            {
                // Per-frequency values are summed unclamped, so one out-of-range frequency can
                // pull the average beyond the limits before the caps below.
                digitalBeepLevel += ConvertBeepLevelFromAcousticToDigital(memoryTypeId, acousticBeepLevel, frequency, false, true, !isDigitalDamper);
            }
            // For example, per-frequency levels of -30 and -20 average to -25.
            double avegigitalBeepLevel = digitalBeepLevel / frequencies.Count;
            foreach (int frequency in frequencies)
            {
                // Converting 999 with clamping gives each frequency's upper limit, -0.4 unless a
                // receiver magnitude exceeds about 999. The average is capped at the smallest of
                // these, so an average of 5 becomes -0.4.
                avegigitalBeepLevel = Math.Min(avegigitalBeepLevel
                    , ConvertBeepLevelFromAcousticToDigital(memoryTypeId, 999d, frequency, true, true, !isDigitalDamper));
            }
            // Floor at the lower limit, so an average of -100 becomes -92.
            avegigitalBeepLevel = Math.Max(avegigitalBeepLevel, -92.0);

            return avegigitalBeepLevel;
        }

        private double ConvertToneSequenceLevelFromDigitalToAcousticNoSaturation(MemoryTypeID memoryTypeId, double digitalBeepLevel,
            ParamIdentifier paramToneFreq, ParamIdentifier paramToneIndex)
        {
            // Follows the same frequency resolution as the forward helper, so both directions
            // convert at the same frequency or frequency list.
            bool isDigitalDamper = m_Model.ModelData.IsDigitalDamper();

            int toneSequenceMap = 0;
            ParameterWrapper pw = ParameterWrapper.Create(m_FirmwareDefinition.ParameterValues, MemoryTypeID.CONFIGURATION, ParamIdentifier.G_TONE_SEQUENCE_MAP, 0);
            if (pw != null)
            {
                toneSequenceMap = (int)pw.Value;
            }

            pw = ParameterWrapper.Create(m_FirmwareDefinition.ParameterValues, memoryTypeId, paramToneIndex, 0);
            if (pw != null)
            {
                int toneIndexId = (int)pw.Value;
                List<int> toneList = GetToneSequenceFrequencies(toneSequenceMap, toneIndexId);
                if (toneList != null)
                {
                    // Each per-frequency conversion is linear in the digital value, so averaging
                    // acoustic results inverts the forward average within the clamp range.
                    return ConvertToneSequenceLevelFromDigitalToAcousticNoSaturation(memoryTypeId, digitalBeepLevel, toneList);
                }
            }
            // Same fallback chain as the forward helper: FV parameter first, G_BEEPFREQ channels 1
            // and 0, zero defaulting to 1000 only where the forward path does.
            int frequency = 1000;
            //added check for when the HFAccl processing is used
            if (paramToneFreq == ParamIdentifier.FVTONESEQUENCEA_TONE_SEQUENCE)
            {
                pw = ParameterWrapper.Create(m_FirmwareDefinition.ParameterValues, memoryTypeId, paramToneFreq, 0);
                if (pw != null)
                {
                    frequency = (int)pw.Value;
                }
                else
                {
                    pw = ParameterWrapper.Create(m_FirmwareDefinition.ParameterValues, memoryTypeId, ParamIdentifier.G_BEEPFREQ, 1);
                    if (pw != null)
                    {
                        frequency = (int)pw.Value;
                    }
                    else
                    {
                        pw = ParameterWrapper.Create(m_FirmwareDefinition.ParameterValues, memoryTypeId, ParamIdentifier.G_BEEPFREQ, 0);
                        if (pw != null)
                        {
                            frequency = (int)pw.Value;
                        }
                    }
                    //defaults to 1000 if still zero
                    if (frequency == 0)
                    {
                        frequency = 1000;
                    }
                }
            }
            else if (paramToneFreq == ParamIdentifier.G_BEEPFREQ)
            {
                pw = ParameterWrapper.Create(m_FirmwareDefinition.ParameterValues, memoryTypeId, paramToneFreq, 1);
                if (pw != null)
                {
                    frequency = (int)pw.Value;
                }
                else
                {
                    pw = ParameterWrapper.Create(m_FirmwareDefinition.ParameterValues, memoryTypeId, paramToneFreq, 0);
                    if (pw != null)
                    {
                        frequency = (int)pw.Value;
                    }
                }
                //defaults to 1000 if still zero
                if (frequency == 0)
                {
                    frequency = 1000;
                }
            }
            else
            {
                pw = ParameterWrapper.Create(m_FirmwareDefinition.ParameterValues, memoryTypeId, paramToneFreq, 0);
                if (pw != null)
                {
                    frequency = (int)pw.Value;
                }
            }

            // Converts at the single frequency with receiver calibration on and no clamping.
            return ConvertBeepLevelFromDigitalToAcoustic(memoryTypeId, digitalBeepLevel, frequency, true, !isDigitalDamper);
        }

        private double ConvertToneSequenceLevelFromDigitalToAcousticNoSaturation(MemoryTypeID memoryTypeId, double digitalBeepLevel, List<int> frequencies)
        {
            double acousticBeepLevel = 0;
            // An empty frequency list returns a fixed 60 without consulting the model.
            if (frequencies.Count == 0)
            {
                return 60;
            }

            bool isDigitalDamper = m_Model.ModelData.IsDigitalDamper();
            foreach (int frequency in frequencies)
            {
                // The digital level is converted back to acoustic at each frequency, using that
                // frequency's magnitude and linearity.
                acousticBeepLevel += ConvertBeepLevelFromDigitalToAcoustic(memoryTypeId, digitalBeepLevel, frequency, true, !isDigitalDamper);
            }
            // For example, acoustic levels of 78 and 82 at two frequencies average to 80.
            double avgAcousticBeepLevel = acousticBeepLevel / frequencies.Count;
            return avgAcousticBeepLevel;
        }

        private double ConvertOCLThresholdFromDigitalToAcoustic(MemoryTypeID memoryTypeId, double OCLThresholdLevel, int channelIndex)
        {
            // Starts as the input so that a failing model lookup returns the value unchanged.
            double acousticValue = OCLThresholdLevel;
            try
            {
                // Reads the per-channel receiver magnitude from the MODELED memory table.
                double magnitudeReceiver = m_Model.GetResultValue(ModelCalculationType.PtlCouplerChannelReceiverMagnitude
                    , MemoryTypeID.MODELED, channelIndex, 0);

                // For example, a digital threshold of -30 with a magnitude of 105 gives 75.
                acousticValue = magnitudeReceiver + OCLThresholdLevel;
            }
            catch (Exception)
            {

            }

            return acousticValue;
        }
        
        private double ConvertOCLThresholdFromAcousticToDigital(MemoryTypeID memoryTypeId, double OCLThresholdLevel, int channelIndex)
        {
            // Starts as the input so that a failing model lookup returns the value unchanged.
            double digitalValue = OCLThresholdLevel;
            try
            {
                double magnitudeReceiver = m_Model.GetResultValue(ModelCalculationType.PtlCouplerChannelReceiverMagnitude
                    , MemoryTypeID.MODELED, channelIndex, 0);

                // Inverse of the digital-to-acoustic conversion: 75 with a magnitude of 105 gives
                // -30.
                digitalValue = OCLThresholdLevel - magnitudeReceiver;
            }
            catch (Exception)
            {

            }

            return digitalValue;
        }

        private double ConvertCompressionThresholdFromAcousticToDigital(MemoryTypeID memoryTypeId
            , double acousticCompressionThreshold, int channelIndex)
        {
            // Rounds the loss to the nearest 0.5 dB by doubling, rounding and halving, with
            // midpoints away from zero. For example, 12.3 gives 12.5, 12.25 also gives 12.5, and
            // -12.25 gives -12.5.
            double inletCompLoss = Math.Round(m_Model.GetResultValue(ModelCalculationType.InletCompLoss, memoryTypeId
                , channelIndex, 50) * 2.0, MidpointRounding.AwayFromZero) / 2.0;
            // For example, an acoustic threshold of 60 with a rounded loss of 12.5 gives a digital
            // value of 72.5.
            double digital = acousticCompressionThreshold + inletCompLoss;
            return digital;
        }

        private double ConvertCompressionThresholdFromDigitalToAcoustic(MemoryTypeID memoryTypeId
            , double digitalCompressionThreshold, int channelIndex)
        {
            double inletCompLoss = Math.Round(m_Model.GetResultValue(ModelCalculationType.InletCompLoss, memoryTypeId
                , channelIndex, 50) * 2.0, MidpointRounding.AwayFromZero) / 2.0;
            // For example, 72.5 minus a rounded loss of 12.5 gives an acoustic threshold of 60.
            double acousticValue = digitalCompressionThreshold - inletCompLoss;
            return acousticValue;
        }

        private double ConvertNoiseManagementThresholdFromAcousticToDigital(MemoryTypeID memoryTypeId
            , double acousticNoiseManagementThreshold, int channelIndex)
        {
            // Same rounded loss and sign as the compression threshold, so the two helpers are
            // interchangeable.
            double inletCompLoss = Math.Round(m_Model.GetResultValue(ModelCalculationType.InletCompLoss, memoryTypeId
                , channelIndex, 50) * 2.0, MidpointRounding.AwayFromZero) / 2.0;
            double digital = acousticNoiseManagementThreshold + inletCompLoss;
            return digital;
        }

        private double ConvertNoiseManagementThresholdFromDigitalToAcoustic(MemoryTypeID memoryTypeId
            , double digitalNoiseManagementThreshold, int channelIndex)
        {
            double inletCompLoss = Math.Round(m_Model.GetResultValue(ModelCalculationType.InletCompLoss, memoryTypeId
                , channelIndex, 50) * 2.0, MidpointRounding.AwayFromZero) / 2.0;
            // Same as the compression inverse; the digital-to-acoustic dispatcher relies on this
            // for most compression ids.
            double acousticValue = digitalNoiseManagementThreshold - inletCompLoss;
            return acousticValue;
        }

        private double ConvertUsingFullAnalogFromAcousticToDigital(MemoryTypeID memoryTypeId
            , double acousticFullAnalogValue, int channelIndex)
        {
            // The input total gain is rounded to the nearest 0.5 dB in the same way as the
            // compression loss, for the given memory table and channel.
            double inTotalGain = Math.Round(m_Model.GetResultValue(ModelCalculationType.InTotalGain, memoryTypeId
                , channelIndex, 50) * 2.0, MidpointRounding.AwayFromZero) / 2.0;
            // For example, an acoustic level of 50 with a rounded gain of 20.5 gives a digital
            // value of 29.5.
            double digital = acousticFullAnalogValue - inTotalGain;
            return digital;
        }

        private double ConvertUsingFullAnalogFromDigitalToAcoustic(MemoryTypeID memoryTypeId
            , double digitalFullAnalogValue, int channelIndex)
        {
            double inTotalGain = Math.Round(m_Model.GetResultValue(ModelCalculationType.InTotalGain, memoryTypeId
                , channelIndex, 50) * 2.0, MidpointRounding.AwayFromZero) / 2.0;
            // For example, a digital value of 29.5 plus a rounded gain of 20.5 gives an acoustic
            // level of 50.
            double acousticValue = inTotalGain + digitalFullAnalogValue;
            return acousticValue;
        }

        /// <summary>
        /// This function will convert the Self Diagnosis Level from digital dB DIG to acoustic in (RMS dB fS) based on the given memory type
        /// </summary>
        /// <param name="memoryTypeId">Memory Type of the Parameter</param>
        /// <param name="digitalSelfDiagnosisLevel">Digital value of Self Diagnosis Level</param>
        /// <returns>Returns Acoustic value of Self Diagnosis Level</returns>
        public double ConvertSelfDiagnosisLevelFromDigitalToAcoustic(MemoryTypeID memoryTypeId, double digitalSelfDiagnosisLevel)
        {
            // The full-scale level is derived from receiver magnitudes only, so it does not depend
            // on memoryTypeId.
            double fullScaleRmsDbLevel = GetFullScaleRmsDbLevelForSelfDiagnosisLevel();

            // The digital value is a linear amplitude ratio. For example, with a full-scale level
            // of 100, a ratio of 0.501 gives about -6 + 100 = 94.
            double dbRmsFS = (20 * Math.Log10(digitalSelfDiagnosisLevel)) + fullScaleRmsDbLevel;
            return dbRmsFS;
        }

        /// <summary>
        /// This function will convert the Acoustic Self Diagnosis Level to digital in dB DIG
        /// </summary>
        /// <param name="memoryTypeId">Memory Type of the Parameter</param>
        /// <param name="targetSelfDiagnosisRmsDbLevel">Acoustic value of Self Diagnosis Level</param>
        /// <returns>Returns Digital value of Self Diagnosis Level</returns>
        public double ConvertSelfDiagnosisLevelFromAcousticToDigital(MemoryTypeID memoryTypeId, double targetSelfDiagnosisRmsDbLevel)
        {
            double fullScaleRmsDbLevel = GetFullScaleRmsDbLevelForSelfDiagnosisLevel();

            // Inverse of the digital-to-acoustic conversion: with a full-scale level of 100, a
            // target of 94 gives 10^(-0.3) ≈ 0.501. A target equal to the full-scale level gives
            // 1.
            double digital = Math.Pow(10,((targetSelfDiagnosisRmsDbLevel - fullScaleRmsDbLevel) / 20));
            return digital;
        }

        private double GetFullScaleRmsDbLevelForSelfDiagnosisLevel()
        {
            // Builds the receiver magnitude, with the analog damper added when present, and sums
            // its power at six points from 1500 to 4000 Hz.
            SortedList<int, Double> magnitudeReceiver = m_Model.ModelData.GetValueSet(ModelDataComponent.MagnitudeReceiver);
            bool isDigitalDamper = m_Model.ModelData.IsDigitalDamper();
            // The damper is added only when it exists and is not digital, the same rule as the
            // other receiver-based helpers.
            if ((m_Model.ModelData.Contains(ModelDataComponent.MagnitudeDamper)) && (!isDigitalDamper))
            {
                SortedList<int, double> addedMagnitude =
                    new SortedList<int, double>(magnitudeReceiver.Count);

                SortedList<int, double> magnitudeDamper =
                   m_Model.ModelData.GetValueSet(ModelDataComponent.MagnitudeDamper);
                foreach (int iFrequencyKey in magnitudeReceiver.Keys)
                {
                    addedMagnitude.Add(iFrequencyKey, Convert.ToDouble(
                        magnitudeReceiver[iFrequencyKey]) +
                        Convert.ToDouble(magnitudeDamper[iFrequencyKey]));
                }

                magnitudeReceiver = addedMagnitude;
            }

            double[] frequencyAdjustment = new double[6];

            // Requires all six frequencies in the receiver data; a missing one makes the indexer
            // throw KeyNotFoundException.
            frequencyAdjustment[0] = magnitudeReceiver[1500];
            frequencyAdjustment[1] = magnitudeReceiver[2000];
            frequencyAdjustment[2] = magnitudeReceiver[2500];
            frequencyAdjustment[3] = magnitudeReceiver[3000];
            frequencyAdjustment[4] = magnitudeReceiver[3500];
            frequencyAdjustment[5] = magnitudeReceiver[4000];

            double pnwCoupIEC = 0;
            for (int i = 0; i <= 5; i++)
            {
                // The two steps amount to a net +56.8 dB added to each magnitude before converting
                // it to linear power.
                frequencyAdjustment[i] = frequencyAdjustment[i] + 72.8;
                frequencyAdjustment[i] = frequencyAdjustment[i] - 16;
                pnwCoupIEC = pnwCoupIEC + Math.Pow(10, frequencyAdjustment[i] / 10);
            }

            // For example, if all six magnitudes are 40, each term is 96.8 dB and six equal terms
            // sum to 96.8 + 10·log10(6) ≈ 104.58.
            double dBfsIEC = 10 * Math.Log10(pnwCoupIEC);
            return dBfsIEC;
        }

        private List<int> GetToneSequenceFrequencies(int toneSequenceMap, int toneIndexId)
        {
            // Loads the XML map once per instance on first use. Later calls read only the
            // in-memory hashtable.
            if (hashToneSequenceMap == null)
            {
                hashToneSequenceMap = new Hashtable();
                ReadToneSequenceMap(hashToneSequenceMap);
            }
            // The outer table is keyed by map id and holds inner tables keyed by tone index, each
            // pointing to a list of frequencies in Hz.
            if (hashToneSequenceMap.ContainsKey(toneSequenceMap))
            {
                Hashtable hashTSM = (Hashtable)hashToneSequenceMap[toneSequenceMap];
                if (hashTSM.ContainsKey(toneIndexId))
                {
                    // Returns the cached list instance itself, so callers must not modify it or
                    // later conversions would see the change.
                    return (List<int>)hashTSM[toneIndexId];
                }
            }
            else
            {
                // An unknown map id falls back to map 0, which must exist in the file or the cast
                // yields null and ContainsKey throws.
                Hashtable hashTSM = (Hashtable)hashToneSequenceMap[0];
                if (hashTSM.ContainsKey(toneIndexId))
                {
                    return (List<int>)hashTSM[toneIndexId];
                }
            }

            // Null tells the tone-sequence helpers to use their single-frequency fallback.
            return null;

        }
        /// <summary>
        /// Per-instance cache of the tone sequence map; null until GetToneSequenceFrequencies first
        /// needs it.
        /// </summary>
        private Hashtable hashToneSequenceMap = null;
        private void ReadToneSequenceMap(Hashtable hashTSM)
        {
            // The map file is resolved through the firmware configuration loader by file name.
            string toneSequenceMapFile = FirmwareConfigLoader.GetFWDefFile("RoxoToneSequenceMap.xml");
            XmlTextReader reader = new XmlTextReader(toneSequenceMapFile);
            // No XmlResolver is set, so external entities and DTD references in the file are not
            // fetched.
            reader.XmlResolver = null;

            // Consumes the root start tag; the next element must be the version element for
            // ReadElementString to succeed.
            reader.ReadStartElement();
            // Reads the text of the first child element and moves past it.
            string version = reader.ReadElementString();
            reader.Read();

            // Each ToneSequenceMap element needs an integer ID attribute; it becomes the outer
            // key, and a duplicate ID makes Hashtable.Add throw ArgumentException.
            while (reader.IsStartElement("ToneSequenceMap"))
            {
                Hashtable hashToneIndex = new Hashtable();
                string TSMID = reader.GetAttribute("ID");
                reader.Read();
                // Each ToneIndex element needs an integer ID attribute and contains the Tone
                // elements of that sequence.
                while (reader.IsStartElement("ToneIndex"))
                {
                    List<int> toneSequenceFreqencies = new List<int>();
                    string toneIndex = reader.GetAttribute("ID");
                    reader.Read();
                    // The loop is written for Tone elements that carry their data in the Freq
                    // attribute and have no content. Read moves straight to the next sibling or to
                    // the enclosing end tag.
                    while (reader.IsStartElement("Tone"))
                    {
                        string toneFreq = reader.GetAttribute("Freq");
                        reader.Read();
                        // Frequencies keep their file order. A missing or non-integer Freq
                        // attribute makes XmlConvert.ToInt32 throw.
                        toneSequenceFreqencies.Add(XmlConvert.ToInt32(toneFreq));
                    }
                    // A ToneIndex with no Tone elements stores an empty list, which the
                    // conversions turn into -40 forward and 60 in the inverse direction.
                    hashToneIndex.Add(XmlConvert.ToInt32(toneIndex), toneSequenceFreqencies);
                    // Consumes the ToneIndex end tag, so the next IsStartElement check sees the
                    // following sibling.
                    if (reader.NodeType == XmlNodeType.EndElement)
                        reader.ReadEndElement();
                }
                // Adds the finished inner table under its map id, then consumes the
                // ToneSequenceMap end tag before checking for the next map.
                hashTSM.Add(XmlConvert.ToInt32(TSMID), hashToneIndex);
                if (reader.NodeType == XmlNodeType.EndElement)
                    reader.ReadEndElement();
            }
        }

        #endregion
    }
}
