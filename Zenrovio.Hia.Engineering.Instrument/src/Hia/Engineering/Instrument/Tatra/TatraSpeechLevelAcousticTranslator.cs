using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;

using Zenrovio.Hia.Engineering.Data;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Data;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Engineering.Instrument.Tatra
{
    public class TatraSpeechLevelAcousticTranslator
    {
        private readonly TatraAcousticParameterTranslator _acousticParameterTranslator;
        private readonly IModel _model;
        private readonly IFirmwareData _firmwareDefinition;

        private DataTable _dataTableSpeechSpectrum;
        private SortedList<int, double> _fullSpectrumFirmwareInputLevel;
        private readonly int _channelCount;
        private readonly double[] _previousSpeechCompressionRatios;
        private int _speechParamIndex = -1;
        private int _speechSetIdentifier = -1;

        private double _previousVolumeControlTableMaximumIndex = -1;
        private double _previousVolumeControlPosition = -1;
        private double _previousTuningVolumeControlPosition = -1;
        private SortedList<int, double> _averageSpeechdBFS;
        private bool _validSpeechSetData;
        private double _memorySpeechLevel_dB;

        private const int TESLA_PLATFORMID = 8;
        private const int ROXO_PLATFORMID = 12;

        public TatraSpeechLevelAcousticTranslator(TatraAcousticParameterTranslator acousticParameterTranslator,
                                                  IModel model,
                                                  IFirmwareData firmwareDefinition)
        {
            _acousticParameterTranslator = acousticParameterTranslator;
            _model = model;
            _firmwareDefinition = firmwareDefinition;
            // Platforms from TESLA_PLATFORMID upward use 24 channels, except ROXO_PLATFORMID,
            // which uses 16 like the older platforms. The channel count also picks the parameter
            // ids and band frequencies below.
            _channelCount = firmwareDefinition.FirmwareConfig.PlatformID >= TESLA_PLATFORMID && firmwareDefinition.FirmwareConfig.PlatformID != ROXO_PLATFORMID ? 24 : 16;

            _previousSpeechCompressionRatios = new double[_channelCount];
        }

        /// <summary>
        /// Get the speech level in dB
        /// </summary>
        public double SpeechLevel
        {
            get
            {
                return _memorySpeechLevel_dB;
            }
        }

        protected virtual double TotalOclThresholdUpperLimit
        {
            get
            {
                return -10;
            }
        }

        protected virtual double CompressionSlopeLowerLimit
        {
            get
            {
                return double.MinValue;
            }
        }

        protected virtual double CompressionRatioUpperLimit
        {
            get
            {
                return 1.5;
            }
        }

        protected virtual double EnvelopeOffset2
        {
            get
            {
                return 10;
            }
        }

        protected virtual bool KeepMemorySpeechLevelAcrossBands
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Get/Set the Speech set identifier
        /// </summary>
        public int SpeechSetIdentifier
        {
            get
            {
                return _speechSetIdentifier;
            }

            set
            {
                // Changing the identifier forces the spectrum table to load again. Setting the
                // same value only drops the computed spectrum.
                if (value != _speechSetIdentifier)
                {
                    _validSpeechSetData = false;
                }

                _speechSetIdentifier = value;
                _fullSpectrumFirmwareInputLevel = null;
            }
        }

        /// <summary>
        /// Get/Set the Speech parameter index
        /// </summary>
        public int SpeechParameterIndex
        {
            get
            {
                return _speechParamIndex;
            }

            set 
            { 
                _speechParamIndex = value;
                _fullSpectrumFirmwareInputLevel = null;
            }
        }

        /// <summary>
        /// Gets or sets the firmware speech level parameter identifier.
        /// </summary>
        public ParamIdentifierAcoustic SpeechLevelParameter { get; set; }

        /// <summary>
        /// Translates the acoustic values to the digital for the speech level
        /// </summary>
        /// <param name="acousticValue_LevelThreshold_dB_SPL">acoustic level in dB SPL</param>
        /// <param name="saveDependentParams">Flag to save the dependent parameters</param>
        /// <returns>translated digital value</returns>
        public double TranslateAcousticToDigital(double acousticValue_LevelThreshold_dB_SPL, bool saveDependentParams)
        {
            double digitalValue_LevelThreshold_dB_FS;

            try
            {
                // The volume control and compression ratio values are cached before anything
                // changes them. The finally block writes them back even if the model throws or the
                // database fallback returns early.
                CacheParametersToBeChanged();

                SortedList<int, double> fullSpectrumFirmwareInputLevel;
                try
                {
                    fullSpectrumFirmwareInputLevel = CalculateFullSpectrumFirmwareInputLevel();
                }
                catch (EngineeringDatabaseDataNotFoundException)
                {
                    // If no speech spectrum is found, a fixed offset is returned instead of an
                    // error. No phrase parameters are saved in that case, but the cached values
                    // are still restored.
                    const double TATRA_DTF_110F = -111.0;
                    return acousticValue_LevelThreshold_dB_SPL + TATRA_DTF_110F;
                }

                double levelG;
                _memorySpeechLevel_dB = CalculateMemorySpeechLevelDb(
                    acousticValue_LevelThreshold_dB_SPL,
                    fullSpectrumFirmwareInputLevel,
                    out double maxMemorySpeechLeveldB,
                    out levelG,
                    out double[] firstEightChannelCompressionRatios);

                const double TATRA_110F = 110.0;
                // The digital threshold is a fixed 110 dB offset from SPL, the inverse of
                // TranslateDigitalToAcoustic. The fitted level and slope do not change the
                // returned value.
                digitalValue_LevelThreshold_dB_FS = acousticValue_LevelThreshold_dB_SPL - TATRA_110F;

                double memoryLevelSlope = this.CalculateTheLevelSlope(fullSpectrumFirmwareInputLevel, _memorySpeechLevel_dB, maxMemorySpeechLeveldB, digitalValue_LevelThreshold_dB_FS, levelG);
                if (saveDependentParams)
                {
                    SavePhraseSpecificParameters(memoryLevelSlope, firstEightChannelCompressionRatios, _memorySpeechLevel_dB, digitalValue_LevelThreshold_dB_FS);
                }
            }
            finally
            {
                RestoreOriginalParameters();
            }

            return digitalValue_LevelThreshold_dB_FS;    
        }

        private void SavePhraseSpecificParameters(double levelSlope, double[] compressionRatios, double memorySpeechLevel_dB, double levelThreshold_dB_FS)
        {
            // ALL OF THE DIGITAL VALUES WRITTEN SHOULD BE OF TYPE DOUBLE.
            // CONVERT TO/FROM IF NEEDED.
            // BUG: 9800236
            int speechSetParameterIndex = _speechParamIndex;

            _firmwareDefinition.ParameterValues.SetParamValue(MemoryTypeID.PhraseSpecific, (ParamIdentifier)SpeechPhraseSpecificParameter.LevelSlope, speechSetParameterIndex, levelSlope);

            for (int i = 0; i < compressionRatios.Length; i++)
            {
                string strParamName = "SpeechSetCompressionRatio_Ch" + i.ToString(CultureInfo.InvariantCulture);
                ParamIdentifier paramId = (ParamIdentifier)ParamDefinition.GetParameterIdForName(strParamName);
                _firmwareDefinition.ParameterValues.SetParamValue(MemoryTypeID.PhraseSpecific, paramId, speechSetParameterIndex, compressionRatios[i]);
            }

            // The saved memory level is capped at the firmware maximum for this phrase index,
            // while SpeechLevel still reports the value before the cap.
            double maxSpeechLevel = _firmwareDefinition.GetMaxValue(MemoryTypeID.PhraseSpecific, (ParamIdentifier)SpeechPhraseSpecificParameter.MemoryLevel, speechSetParameterIndex);

            if (memorySpeechLevel_dB > maxSpeechLevel)
            {
                memorySpeechLevel_dB = maxSpeechLevel;
            }

            _firmwareDefinition.ParameterValues.SetParamValue(MemoryTypeID.PhraseSpecific, (ParamIdentifier)SpeechPhraseSpecificParameter.MemoryLevel, speechSetParameterIndex, memorySpeechLevel_dB);
        }

        private void RestoreOriginalParameters()
        {
            // ALL OF THE DIGITAL VALUES WRITTEN SHOULD BE OF TYPE DOUBLE.
            // CONVERT TO/FROM IF NEEDED.
            // BUG: 9800236
            _firmwareDefinition.ParameterValues.SetParamValue(MemoryTypeID.TuningInfo, ParamIdentifier.VolCtrlTableMaxIndex, 0, _previousVolumeControlTableMaximumIndex);
            _firmwareDefinition.ParameterValues.SetParamValue(MemoryTypeID.OverallFrequencySpecific, ParamIdentifier.OverallVolControlPosition, 0, _previousVolumeControlPosition);
            
            if (_firmwareDefinition.ParamExists(MemoryTypeID.TuningInfo, ParamIdentifier.TuningVolCtrlPos, 0))
            {
                _firmwareDefinition.ParameterValues.SetParamValue(MemoryTypeID.TuningInfo, ParamIdentifier.TuningVolCtrlPos, 0, _previousTuningVolumeControlPosition);
            }

            // This id must match the compression ratio id in SetCompressionRatios and
            // CacheParametersToBeChanged. Otherwise the overwritten ratios are not the ones
            // restored.
            ParamIdentifier paramIdentifier = (ParamIdentifier)(_channelCount == 16 ? 109 : 9311);
            for(int i=0; i<_channelCount; i++)
            {
                _firmwareDefinition.ParameterValues.SetParamValue(MemoryTypeID.OverallFrequencySpecific, paramIdentifier, i, _previousSpeechCompressionRatios[i]);
            }
        }

        private void CacheParametersToBeChanged()
        {
            _previousVolumeControlTableMaximumIndex = _firmwareDefinition.ParameterValues.GetParamValue(MemoryTypeID.TuningInfo, ParamIdentifier.VolCtrlTableMaxIndex, 0);

            _previousVolumeControlPosition = _firmwareDefinition.ParameterValues.GetParamValue(MemoryTypeID.OverallFrequencySpecific, ParamIdentifier.OverallVolControlPosition, 0);

            if (_firmwareDefinition.ParamExists(MemoryTypeID.TuningInfo, ParamIdentifier.TuningVolCtrlPos, 0))
            {
                _previousTuningVolumeControlPosition = _firmwareDefinition.ParameterValues.GetParamValue(MemoryTypeID.TuningInfo, ParamIdentifier.TuningVolCtrlPos, 0);
            }

            ParamIdentifier paramIdentifier = (ParamIdentifier)(_channelCount == 16 ? 109 : 9311);
            for (int i = 0; i < _channelCount; i++)
            {
                _previousSpeechCompressionRatios[i] = _firmwareDefinition.ParameterValues.GetParamValue(MemoryTypeID.OverallFrequencySpecific, paramIdentifier, i);
            }
        }

        /// <summary>
        /// Returns the digital to acoustic results
        /// </summary>
        /// <param name="digitalValue">digital value</param>
        /// <returns>acoustic value</returns>
        public double TranslateDigitalToAcoustic(double digitalValue)
        {
            const double TATRA_110F = 110.0;
            return digitalValue + TATRA_110F;
        }

        /// <summary>
        /// Center Frequencies in Hz
        /// BUG 9888892, Global calc, Implement globals as read only
        /// </summary>
        /// <returns>array of the center frequencies</returns>
        private int[] GetBandCenterFrequencies()
        {
            int[] bandCenterFrequencies;
            if (_channelCount == 24)
            {
                bandCenterFrequencies = new int[24] { 200, 500, 800, 1100, 1400, 1700, 2000, 2300, 2700, 3000, 3300, 3600, 3900, 4200, 4500, 4800, 5200, 5600, 6300, 6900, 7500, 8100, 8800, 9400 };
            }
            else
            {
                bandCenterFrequencies = new int[16] { 200, 500, 1000, 1500, 2000, 2500, 3000, 3500, 4000, 4500, 5000, 5500, 6000, 6500, 7000, 7500 };
            }

            return bandCenterFrequencies;
        }

        /// <summary>
        /// Replaces M1Percent_Final from MEMORY1<br/>
        /// BUG 9888892, Global calc, Implement globals as read only<br/>
        /// 
        /// Replaces Memory1_ExpansionThresholds from MEMORY1
        /// </summary>
        /// <returns>Array of Memory1 Expansion Thresholds</returns>
        private SortedList<int, double> Get_Gains_Node_C_to_Node_E_for_Memory1()
        {
            int[] bandCenterFrequencies = GetBandCenterFrequencies();

            // Retrieve the expansion thresholds from MEMORY1.
            double[] expansionThresholdsMemory1 = GetMemory1ExpansionThresholds();

            double minimumExpansionThreshold_dB = GetMinimumValueInAnArrayOfDoubles(expansionThresholdsMemory1);

            // Round down to make sure there are some contributions from all bands,
            // combined with setting the volume control to maximum.
            double kneePoint1000Hz_dB = Math.Floor(minimumExpansionThreshold_dB);

            SortedList<int, double> kneePoint1000HzEachBand = new SortedList<int, double>(bandCenterFrequencies.Length);
            foreach (int bandCenterFrequency in bandCenterFrequencies)
            {
                kneePoint1000HzEachBand.Add(bandCenterFrequency, kneePoint1000Hz_dB);
            }

            // TATRA_DEVICE_BV65_SPEECHPHRASES (SpeechLowLevelStarDesign)
            SetVolumeControlToApproximately10dB();

            // Volume control = 10ish dB

            var gainsNodeCToNodeE = _model.CalculateResponse(ModelCalculationType.ParallelPathGains, StimulisMode.DTF, 0, kneePoint1000HzEachBand);

            return gainsNodeCToNodeE;
        }

        /// <summary>
        /// Equivalent to CPP: Memory1_ExpansionThresholds()
        /// BUG 9888892, Global calc, Implement globals as read only
        /// </summary>
        /// <returns>Array of doubles representing expansion thresholds for memory 1</returns>
        private double[] GetMemory1ExpansionThresholds()
        {
            ParamIdentifier paramIdentifier = (ParamIdentifier)(_channelCount == 16 ? 102 : 9316);

            ParamIdentifierAcoustic paramId = (ParamIdentifierAcoustic)paramIdentifier;

            double[] expThreshMem1 = new double[_channelCount];

            for (int chan = 0; chan < _channelCount; chan++)
            {
                double expThreshMemory1Db = _firmwareDefinition.ParameterValues.GetParamValue(MemoryTypeID.OverallFrequencySpecific, paramIdentifier, chan);

                expThreshMem1[chan] = _acousticParameterTranslator.ConvertDigitalToAcoustic(MemoryTypeID.OverallFrequencySpecific, paramId, expThreshMemory1Db, chan);
            }

            return expThreshMem1;
        }

        private void SetVolumeControlToApproximately10dB()
        {
            bool fwConfigIsTuring = _firmwareDefinition.FirmwareConfig.IsTuringFWconfig();

            // TO BE USED TO ADJUST THE AMOUNT UP OR DOWN
            const int VOLUME_CONTROL_OFFSET = 0;

            // Turing configurations use position 50 and the others use 41. The same value is
            // written as both the table maximum index and the volume position.
            double volControlPosition = fwConfigIsTuring ? 50 + VOLUME_CONTROL_OFFSET : 41 + VOLUME_CONTROL_OFFSET;

            // ALL OF THE DIGITAL VALUES WRITTEN SHOULD BE OF TYPE DOUBLE.
            // CONVERT TO/FROM IF NEEDED.
            // BUG: 9800236
            _firmwareDefinition.ParameterValues.SetParamValue(MemoryTypeID.TuningInfo, ParamIdentifier.VolCtrlTableMaxIndex, 0, volControlPosition);
            _firmwareDefinition.ParameterValues.SetParamValue(MemoryTypeID.OverallFrequencySpecific, ParamIdentifier.OverallVolControlPosition, 0, volControlPosition);
            
            if (_firmwareDefinition.ParamExists(MemoryTypeID.TuningInfo, ParamIdentifier.TuningVolCtrlPos, 0))
            {
                const double TATRA_TUNING_VOLUME_CONTROL_POSITION = 30.0;

                _firmwareDefinition.ParameterValues.SetParamValue(MemoryTypeID.TuningInfo, ParamIdentifier.TuningVolCtrlPos, 0, TATRA_TUNING_VOLUME_CONTROL_POSITION);
            }
        }

        /// <summary>
        /// BUG 9888892, Global calc, Implement globals as read only
        /// </summary>
        /// <param name="speechSetIdentifier">Speech Set Identifier</param>
        /// <param name="speechParamIndex">speech param index for the sound identifier</param>
        /// <returns>A sorted list of values representing the Voice Phase Spectrum Data</returns>
        private SortedList<int, double> GetVoicePhraseSpectrumData(int speechSetIdentifier, int speechParamIndex)
        {
            // Voice Phrase Spectrum is a table of values from list of SN(SpeechNovel) sounds with 40 frequencies each. 
            // SpeechParameterIndex is the index of which SN sound from the sound list.

            SortedList<int, double> voicePhraseSpectrum = new SortedList<int, double>(40);

            if (!_validSpeechSetData)
            {
                IVoiceData voiceData = (IVoiceData)new EngineeringDataFactory().Create("IVoiceData");
                _dataTableSpeechSpectrum = voiceData.GetVoicePhraseSpectrum(speechSetIdentifier);
                _speechSetIdentifier = speechSetIdentifier;
                if (null == _dataTableSpeechSpectrum)
                {
                    string strExceptionMessage = string.Format(CultureInfo.InvariantCulture, "Unable to find voice phrase data in the database for speech set {0}", speechSetIdentifier);
                    throw new EngineeringDatabaseDataNotFoundException(strExceptionMessage);
                }

                _validSpeechSetData = true;
            }

            // Only spectrum type 1 is used, and exactly 40 frequency rows are required for the
            // phrase index. Any other count throws, which makes the caller use the fixed offset.
            if (_dataTableSpeechSpectrum.Rows.Count > 0)
            {
                DataRow[] dataRows = _dataTableSpeechSpectrum.Select(string.Format(CultureInfo.InvariantCulture,
                                                                            "VOICESETINDEX = {0} AND VOICESPECTRUMTYPE = 1",
                                                                            speechParamIndex));
                const int EXPECTED_ROW_COUNT = 40;
                if (dataRows.Length != EXPECTED_ROW_COUNT)
                {
                    string strExceptionMessage = string.Format(CultureInfo.InvariantCulture, "Unable to find voice phrase {0} in the database for speech set {1}", speechParamIndex, speechSetIdentifier);
                    throw new EngineeringDatabaseDataNotFoundException(strExceptionMessage);
                }

                foreach (DataRow row in dataRows)
                {
                    // Duplicate frequencies in the table would make Add throw.
                    voicePhraseSpectrum.Add(Convert.ToInt32(row["SPECTRUMFREQUENCY"], CultureInfo.InvariantCulture), Convert.ToDouble(row["SPECTRUMVALUE"], CultureInfo.InvariantCulture));
                }
            }
            else
            {
                string strExceptionMessage = string.Format(CultureInfo.InvariantCulture, "Unable to find voice phrase data in the database for speech set {0}", speechSetIdentifier);
                throw new EngineeringDatabaseDataNotFoundException(strExceptionMessage);
            }

            return voicePhraseSpectrum;
        }

        /// <summary>
        /// BUG 9888892, Global calc, Implement globals as read only
        /// </summary>
        /// <param name="fullSpectrumFirmwareInputLevel"></param>
        /// <param name="memorySpeechLevelMaxdB"></param>
        /// <returns>Array of the first eight channel compression ratios</returns>
        private double[] CalculateCompressionRatiosForFirstEightChannels(SortedList<int, double> fullSpectrumFirmwareInputLevel, out double memorySpeechLevelMaxdB)
        {
            // Gains at knee points when the compression ratios are 1.
            SortedList<int, double> gainsNodeCToNodeE = _model.CalculateResponse(ModelCalculationType.ParallelPathKneePointGains, StimulisMode.InternalOSPL90, 0, fullSpectrumFirmwareInputLevel);

            double[] oclThresholdMax = GetMaxOclThresholds();
            double[] oclThresholdOffsetSrMemory1 = GetOclThresholdOffsets_Memory1();

            double[] totalOclThreshold = new double[oclThresholdMax.Length];
            for (int i = 0; i < totalOclThreshold.Length; i++)
            {
                totalOclThreshold[i] = oclThresholdMax[i] + oclThresholdOffsetSrMemory1[i];
            }

            double totalOclThresholdUpperLimit = TotalOclThresholdUpperLimit;

            for (int i = 0; i < totalOclThreshold.Length; i++)
            {
                // Each channel's output ceiling is capped at TotalOclThresholdUpperLimit (-10 by
                // default), so a high limit plus offset cannot push the search target above it.
                totalOclThreshold[i] = Math.Min(totalOclThreshold[i], totalOclThresholdUpperLimit);
            }

            // Gains at knee points when the compression ratios are 1.
            SortedList<int, double> gainsNodeCToNodeEMemory = Get_Gains_Node_C_to_Node_E_for_Memory1();

            // Calculate the level slopes based on NodeB levels at Hearing thresholds 
            // and Overall Compression Thresholds.
            double[] levelSlopeBasedOnNodeA = new double[oclThresholdMax.Length];
            double[] levelSlopeBasedOnNodeB = new double[oclThresholdMax.Length];
            double[] compressionThreshold = GetCompressionThresholds_Memory1();
            for (int i = 0; i < levelSlopeBasedOnNodeA.Length; i++)
            {
                // Headroom from node A to node E is the output ceiling minus both knee gains and a
                // further 5 dB margin; a negative result gives a negative slope and so
                // compression.
                double gainsNodeAToNodeE = totalOclThreshold[i] - gainsNodeCToNodeEMemory.Values[i] - gainsNodeCToNodeE.Values[i] - 5;
                // The divisor is at least 1, so a knee gain at or below the compression threshold
                // never divides by zero or flips the sign of the slope.
                var adjustedCompressionThreshold = Math.Max(gainsNodeCToNodeE.Values[i] - compressionThreshold[i], 1);
                levelSlopeBasedOnNodeB[i] = gainsNodeAToNodeE / adjustedCompressionThreshold;
                // Only negative slopes are kept. A positive slope would give a ratio below 1, so
                // it is forced to 0, which is a ratio of 1.
                levelSlopeBasedOnNodeA[i] = Math.Min(levelSlopeBasedOnNodeB[i], 0);
                levelSlopeBasedOnNodeA[i] = Math.Max(levelSlopeBasedOnNodeA[i], CompressionSlopeLowerLimit);
            }

            // Compression Ratios for the first eight channels.
            // Compression ratios should be no greater than the upper limit and no less than 1.
            double[] compressionRatios = new double[8];

            for (int i = 0; i < compressionRatios.Length; i++)
            {
                // A slope s gives a ratio of 1/(1+s). For example, s = -0.25 gives 1/0.75 = 1.33
                // and s = -0.5 gives 2.0, which is then clamped to CompressionRatioUpperLimit.
                compressionRatios[i] = levelSlopeBasedOnNodeA[i] > -1.0 ? 1.0 / (levelSlopeBasedOnNodeA[i] + 1.0) : double.PositiveInfinity;
            }

            // Limit the compression ratios as indicated above.
            double compressionRatioUpperLimit = CompressionRatioUpperLimit;
            for (int i = 0; i < compressionRatios.Length; i++)
            {
                compressionRatios[i] = Math.Max(1.0, compressionRatios[i]);
                compressionRatios[i] = Math.Min(compressionRatioUpperLimit, compressionRatios[i]);
            }

            memorySpeechLevelMaxdB = 0;
            const int MAX_ITERATIONS = 1000;
            // Despite its name, this tolerance is 1 dB wide. Outputs between the ceiling and 1 dB
            // below it count as settled.
            const double ONE_HUNDRED_M_DB = 1; // The current firmware will allow us to specify the Memory1Level down to 100 mdB.

            var gainAtCompressionThresholdMemory1 = GetGainAtCompressionThreshold_Memory1();
            var gainAtExpansionThresholdMemory1 = GetGainAtExpansionThreshold_Memory1();
            var expansionThresholdMemory1 = GetExpansionThresholds_Memory1();
            for (int i = 0; i < compressionRatios.Length; i++)
            {
                int iterationCounter = 0;

                // The slope is worked out again from the clamped ratio, so the gain curve below
                // uses the ratio that is actually saved. For example, a ratio of 1.5 gives a slope
                // of -0.333.
                levelSlopeBasedOnNodeA[i] = 1.0 / compressionRatios[i] - 1.0;
                // This is the gain slope between the expansion and compression thresholds. If the
                // two thresholds are equal, the division gives infinity or NaN.
                double AC = (gainAtCompressionThresholdMemory1[i] - gainAtExpansionThresholdMemory1[i]) / (compressionThreshold[i] - expansionThresholdMemory1[i]);
                double firstEightChannelMemorySpeechLevelMaxdB = memorySpeechLevelMaxdB;
                int loopIndicator = 1;
                // The loop steps the channel's maximum speech level in 0.5 dB steps until the
                // modelled output lies within 1 dB below the ceiling. It may only come back up to
                // the level carried in from the previous channel, and it stops after 1000
                // iterations.
                while (loopIndicator == 1)
                {
                    // The level starts at the value carried over from the previous channel, so
                    // with KeepMemorySpeechLevelAcrossBands each later channel can only keep the
                    // level or lower it. The final value is the lowest level that fits every
                    // channel.
                    double compressionInput = gainsNodeCToNodeE.Values[i] + firstEightChannelMemorySpeechLevelMaxdB;
                    double gain;
                    // The gain is piecewise: flat at or below the expansion threshold, linear with
                    // slope AC up to the compression threshold, then the compressed slope above
                    // it.
                    if (compressionInput <= expansionThresholdMemory1[i])
                    {
                        gain = gainsNodeCToNodeEMemory.Values[i];
                    }
                    else if (compressionInput > expansionThresholdMemory1[i] && compressionInput < compressionThreshold[i])
                    {
                        gain = gainsNodeCToNodeEMemory.Values[i] + (compressionInput - expansionThresholdMemory1[i]) * AC;
                    }
                    else
                    {
                        gain = gainsNodeCToNodeEMemory.Values[i] - gainAtExpansionThresholdMemory1[i] + gainAtCompressionThresholdMemory1[i] + (compressionInput - compressionThreshold[i]) * levelSlopeBasedOnNodeA[i];
                    }

                    double firstEightChannelOverallOutputLevel_dB_FS = compressionInput + EnvelopeOffset2 + gain;
                    iterationCounter++;
                    if (iterationCounter > MAX_ITERATIONS)
                    {
                        loopIndicator = 0;
                    }
                    else if (firstEightChannelOverallOutputLevel_dB_FS > totalOclThreshold[i])
                    {
                        //The memory speech level must be decreased by 0.5 dB.
                        firstEightChannelMemorySpeechLevelMaxdB -= 0.5;
                    }
                    else if (firstEightChannelOverallOutputLevel_dB_FS < (totalOclThreshold[i] - ONE_HUNDRED_M_DB))
                    {
                        // Raising the level is allowed only up to the starting level, which is 0
                        // for the first channel. This keeps the result at or below 0 dB.
                        if (firstEightChannelMemorySpeechLevelMaxdB < memorySpeechLevelMaxdB)
                        {
                            // The speech level may be raised further.
                            firstEightChannelMemorySpeechLevelMaxdB += 0.5;
                            firstEightChannelMemorySpeechLevelMaxdB = Math.Min(memorySpeechLevelMaxdB, firstEightChannelMemorySpeechLevelMaxdB);
                        }
                        else
                        {
                            // Happy with where the values are for this channel
                            loopIndicator = 0;
                        }
                    }
                    else
                    {
                        // Happy with where the values are for this channel
                        loopIndicator = 0;
                    }
                }

                if (KeepMemorySpeechLevelAcrossBands)
                {
                    memorySpeechLevelMaxdB = firstEightChannelMemorySpeechLevelMaxdB;
                }
                else
                {
                    // When levels are not kept across bands, each channel starts again from 0, and
                    // the last channel alone decides the output value.
                    memorySpeechLevelMaxdB = 0;
                }
            }   // endfor (i = 0; i < 8; i++)

            return compressionRatios;
        }

        /// <summary>
        /// This function is used to set VoicePhraseSpectrumData before TranslateAcousticToDigital.
        /// If VoicePhraseSpectrumData is set before TranslateAcousticToDigital, voicePhraseSpectrum will be set to
        /// fullSpectrumFirmwareInputLevel directly in CalculateFullSpectrumFirmwareInputLevel function.
        /// Otherwise, load voicePhraseSpectrum in database.
        /// If both voice setIdentifier and parameter index are changed, you need to call this function again. 
        /// </summary>
        public void SetVoicePhraseSpectrumData(SortedList<int, double> averageSpeechdBFS)
        {
            _averageSpeechdBFS = averageSpeechdBFS;
            _fullSpectrumFirmwareInputLevel = null;
        }

        /// <summary>
        /// Calculate the full spectrum by adding 40 bands to the n paths
        /// BUG 9888892, Global calc, Implement globals as read only
        /// </summary>
        private SortedList<int, double> CalculateFullSpectrumFirmwareInputLevel()
        {
            if (null == _fullSpectrumFirmwareInputLevel)
            {
                // A spectrum set through SetVoicePhraseSpectrumData takes priority over the
                // database and is used only once, because it is cleared after this build.
                SortedList<int, double> voicePhraseSpectrum = _averageSpeechdBFS ?? GetVoicePhraseSpectrumData(_speechSetIdentifier, _speechParamIndex);
                _fullSpectrumFirmwareInputLevel = new SortedList<int, double>(voicePhraseSpectrum);
                int maximumFrequencyToModel = GetMaxModeledFrequency();
                const int INITIAL_FULL_SPECTRUM_FIRMWARE_FREQUENCY = 4100;
                const int FULL_SPECTRUM_FIRMWARE_FREQUENCY_INCREMENT = 100;
                for (int i = INITIAL_FULL_SPECTRUM_FIRMWARE_FREQUENCY; i <= maximumFrequencyToModel; i += FULL_SPECTRUM_FIRMWARE_FREQUENCY_INCREMENT)
                {
                    // Bins from 4100 Hz up to the maximum modelled frequency are added as silent
                    // at -200 dB. A spectrum that already holds one of these frequencies makes Add
                    // throw.
                    _fullSpectrumFirmwareInputLevel.Add(i, -200.0);
                }

                const double SplForDtf0dbfs = 23.0;
                // Level data in database for speech sounds is normalized.
                // Add 23 dB to level values so as to make them consistent with other data.
                for (int i = 0; i < _fullSpectrumFirmwareInputLevel.Count; i++)
                {
                    int key = _fullSpectrumFirmwareInputLevel.Keys[i];
                    // All bins are shifted by +23 dB, including the silent ones, which end up at
                    // -177.
                    _fullSpectrumFirmwareInputLevel[key] += SplForDtf0dbfs;
                }

                _averageSpeechdBFS = null;
            }

            return _fullSpectrumFirmwareInputLevel;
        }

        /// <summary>
        /// Returns the maximum modeled frequency in Hz
        /// </summary>
        /// <returns>maximum modeled frequency in Hz</returns>
        protected virtual int GetMaxModeledFrequency()
        {
            const int tatraStreamingSpeechPhrase = 8000;
            return tatraStreamingSpeechPhrase;
        }

        /// <summary>
        /// Returns all values for a parameter given the memory and parameter id
        /// The sizing should include number of channels
        /// Typically used by MCL or compression threshold
        /// 
        ///NOTE: the for_each's remove bands above channel count
        /// BUG 9888892, Global calc, Implement globals as read only
        /// </summary>
        /// <param name="memoryTypeId">memory type id</param>
        /// <param name="paramId">parameter id</param>
        /// <returns>list of sorted values given memory and parameter id</returns>
        private double[] GetAllChannelValuesForParameter(MemoryTypeID memoryTypeId, ParamIdentifier paramId)
        {
            var arrayData = new double[_channelCount];
            if (!_firmwareDefinition.ParamExists(memoryTypeId, paramId, 0))
            {
                // If the parameter is missing, every channel gets 0 instead of an error.
                return arrayData;
            }

            for (int i = 0; i < _channelCount; i++)
            {
                arrayData[i] = _firmwareDefinition.ParameterValues.GetParamValue(memoryTypeId, paramId, i);
            }

            return arrayData;
        }

        /// <summary>
        /// Returns an array of the Maximum OCL thresholds
        /// </summary>
        /// <returns>Array of Maximum OCL thresholds</returns>
        private double[] GetMaxOclThresholds()
        {
            // The Max output limit is different per platform.
            int adjustment = _firmwareDefinition.ParamExists(MemoryTypeID.TuningInfo, ParamIdentifier.MaoAppOnSwitch, 0) &&
                             (_firmwareDefinition.GetParamValue(MemoryTypeID.TuningInfo, ParamIdentifier.MaoAppOnSwitch, 0) == 1)
                                 ? ROXO_PLATFORMID
                                 : 0;

            var parameterWrapper = Engineering.Firmware.Data.ParameterWrapper.Create(_firmwareDefinition.ParameterValues,
                                                                  MemoryTypeID.ChannelClipping,
                                                                  ParamIdentifier.OverallOutputLimit,
                                                                  0);

            var maxOclThresholds = parameterWrapper != null ? GetAllChannelValuesForParameter(MemoryTypeID.ChannelClipping,
                                                                                              ParamIdentifier.OverallOutputLimit) :
                                                              GetAllChannelValuesForParameter(MemoryTypeID.OverallFrequencySpecific,
                                                                                              ParamIdentifier.ModifiedOverallOutputLimits);

            for (int i = 0; i < maxOclThresholds.Length; i++)
            {
                maxOclThresholds[i] += adjustment;
            }

            return maxOclThresholds;
        }

        /// <summary>
        /// BUG 9888892, Global calc, Implement globals as read only.
        /// </summary>
        /// <returns>Array of OCL Threshold Offsets for memory 1</returns>
        private double[] GetOclThresholdOffsets_Memory1()
        {
            return GetAllChannelValuesForParameter(MemoryTypeID.TuningInfo, 
                                                   (ParamIdentifier)SpeechPhraseSpecificParameter.BackgroundNoise);
        }

        /// <summary>
        /// BUG 9888892, Global calc, Implement globals as read only.
        /// </summary>
        /// <returns>Array of Compression Thresholds for memory</returns>
        private double[] GetCompressionThresholds_Memory1()
        {
            // This parameter ID varies by device.
            ParamIdentifier paramIdentifier = (ParamIdentifier)(_channelCount == 16 ? 104 : 9317);
            return GetAllChannelValuesForParameter(MemoryTypeID.OverallFrequencySpecific, paramIdentifier);
        }

        /// <summary>
        /// BUG 9888892, Global calc, Implement globals as read only.
        /// </summary>
        /// <returns>Array of Gains at Compression Threshold for memory 1</returns>
        private double[] GetGainAtCompressionThreshold_Memory1()
        {
            // This parameter ID varies by device.
            ParamIdentifier paramIdentifier = (ParamIdentifier)(_channelCount == 16 ? 106 : 9314);
            return GetAllChannelValuesForParameter(MemoryTypeID.OverallFrequencySpecific, paramIdentifier);
        }

        /// <summary>
        /// BUG 9888892, Global calc, Implement globals as read only.
        /// </summary>
        /// <returns>Array of Expansion Thresholds for memory 1</returns>
        private double[] GetExpansionThresholds_Memory1()
        {
            // This parameter ID varies by device.
            ParamIdentifier paramIdentifier = (ParamIdentifier)(_channelCount == 16 ? 102 : 9316);
            return GetAllChannelValuesForParameter(MemoryTypeID.OverallFrequencySpecific, paramIdentifier);
        }

        /// <summary>
        /// BUG 9888892, Global calc, Implement globals as read only.
        /// </summary>
        /// <returns>Array of Gains at the Expansion Thresholds for memory 1</returns>
        private double[] GetGainAtExpansionThreshold_Memory1()
        {
            // This parameter ID varies by device.
            ParamIdentifier paramIdentifier = (ParamIdentifier)(_channelCount == 16 ? 172 : 9313);
            return GetAllChannelValuesForParameter(MemoryTypeID.OverallFrequencySpecific, paramIdentifier);
        }

        /// <summary>
        /// Sets the compression ratios for an array of compression ratios
        /// </summary>
        /// <param name="compressionRatios">array of compression ratios</param>
        private void SetCompressionRatios(double[] compressionRatios)
        {
            // This parameter ID varies by device.
            ParamIdentifier paramIdentifier = (ParamIdentifier)(_channelCount == 16 ? 109 : 9311);
            for (int i = 0; i < compressionRatios.Length; i++)
            {
                _firmwareDefinition.ParameterValues.SetParamValue(MemoryTypeID.OverallFrequencySpecific, paramIdentifier, i, compressionRatios[i]);
            }
        }

        /// <summary>
        /// BUG 9888892, Global calc, Implement globals as read only<br/>
        /// 
        /// BUG 9800236
        /// </summary>
        /// <param name="levelThreshold_dB">speech level in dB</param>
        /// <param name="fullSpectrumFirmwareInputLevel">full spectrum firmware input level</param>
        /// <param name="maxMemorySpeechLeveldB">maximum Memory speech level in dB</param>
        /// <param name="levelG">level G</param>
        /// <param name="firstEightChannelCompressionRatios">First 8 channel compression ratios</param>
        /// <returns></returns>
        private double CalculateMemorySpeechLevelDb(double levelThreshold_dB, 
                                                    SortedList<int, double> fullSpectrumFirmwareInputLevel, 
                                                    out double maxMemorySpeechLeveldB, 
                                                    out double levelG,
                                                    out double[] firstEightChannelCompressionRatios)
        {
            bool notWithinTolerance;
            // Prevent infinite loop.
            const int VALUE_OUT_OF_BOUNDS_MAX_CYCLE_COUNT = 2;
            int valueOutOfBoundsCycleCounter = 0;
            int iterationCounter = 0;

            // Duplicate since firmware engineering is going to update it by level G
            SortedList<int, double> clonedFullSpectrumFirmwareInputLevel = new SortedList<int, double>(fullSpectrumFirmwareInputLevel);

            firstEightChannelCompressionRatios = CalculateCompressionRatiosForFirstEightChannels(fullSpectrumFirmwareInputLevel, out maxMemorySpeechLeveldB);
            // The ratios must be written, and the volume control set, before the model runs,
            // because the model reads them from the device parameters. RestoreOriginalParameters
            // undoes both.
            SetCompressionRatios(firstEightChannelCompressionRatios);
            SetVolumeControlToApproximately10dB();

            // initial guess
            double levelM = 0.5 * (-94 + maxMemorySpeechLeveldB); // this allows to have the value of -47 dB for Tatra with ConsonantGain = 0 ( Bug: 6432767 )
            //in case of tatra we search for the midpoint to calculate the Level m
            double midpointCompressionRatio = firstEightChannelCompressionRatios.Sum() / firstEightChannelCompressionRatios.Length;
            do
            {
                iterationCounter++;
                for (int i = 0; i < clonedFullSpectrumFirmwareInputLevel.Count; i++)
                {
                    int key = clonedFullSpectrumFirmwareInputLevel.Keys[i];
                    // Each pass starts again from the unshifted spectrum plus levelM, so offsets
                    // from earlier passes do not add up.
                    clonedFullSpectrumFirmwareInputLevel[key] = fullSpectrumFirmwareInputLevel[key] + levelM;
                }

                // calculate level G in dB
                var parallelPathOutputs = _model.CalculateResponse(ModelCalculationType.n_paths, StimulisMode.InternalOSPL90, 0, clonedFullSpectrumFirmwareInputLevel);

                // Path outputs are summed as power, not as dB. For example, two paths at -20 dB
                // give 10*log10(2*0.01), which is about -17 dB.
                double parallelPathOutputPower = parallelPathOutputs.Values.Sum(outputLevel => Math.Pow(10, 0.1 * outputLevel));
                levelG = 10 * Math.Log10(parallelPathOutputPower);

                // see if level G falls within tolerance
                double levelError = levelThreshold_dB - levelG;

                // The search ends when the total output is within 0.5 dB of the target, when the
                // level has hit a bound twice, or after 21 passes. Whatever the cause, the last
                // levelM is returned.
                notWithinTolerance = !(Math.Abs(levelError) < 0.5);
                if (notWithinTolerance)
                {
                    // update level m for next loop
                    double stepSize = iterationCounter <= 3 ? midpointCompressionRatio : 0.75;
                    levelM += stepSize * levelError;
                }

                // The lower clamp is at -94 dB. Each hit of either bound is counted, and two hits
                // end the search without reaching tolerance.
                if (levelM < -94)
                {
                    // due to how the firmware soft limiter is specified
                    // note: as of 7/27/2004, we are using a min hardware memory speech level of -94
                    levelM = -94;
                    ++valueOutOfBoundsCycleCounter;
                }

                if (levelM > maxMemorySpeechLeveldB)
                {
                    levelM = maxMemorySpeechLeveldB;
                    ++valueOutOfBoundsCycleCounter;
                }

                // perform another iteration to fine tune the results
                // if we're too far off target, and we're not already tripping up
                // against the value out of bounds limits
            } while (notWithinTolerance && valueOutOfBoundsCycleCounter < VALUE_OUT_OF_BOUNDS_MAX_CYCLE_COUNT && iterationCounter <= 20);

            return levelM;
        }

        /// <summary>
        /// BUG 9888892, Global calc, Implement globals as read only<br/>
        /// BUG 9800236
        /// </summary>
        /// <param name="fullSpectrumFirmwareInputLevel">full spectrum firmware input level</param>
        /// <param name="memorySpeechLevel_dB">the memory speech level in dB</param>
        /// <param name="memorySpeechLevelMaxdB">the memory speech level max</param>
        /// <param name="digitalValue_LevelThreshold_dB_FS">decibels full scale for min digital value</param>
        /// <param name="levelG">Level G</param>
        /// <returns>the level slope</returns>
        private double CalculateTheLevelSlope(SortedList<int, double> fullSpectrumFirmwareInputLevel, 
                                              double memorySpeechLevel_dB, 
                                              double memorySpeechLevelMaxdB, 
                                              double digitalValue_LevelThreshold_dB_FS,
                                              double levelG)
        {
            SortedList<int, double> memoryLevel = new SortedList<int, double>(fullSpectrumFirmwareInputLevel);

            for (int i = 0; i < memoryLevel.Count; i++)
            {
                int key = memoryLevel.Keys[i];
                // The spectrum is modelled at half the memory speech level. The slope below
                // compares this output with the full-level output levelG.
                memoryLevel[key] = fullSpectrumFirmwareInputLevel[key] + (memorySpeechLevel_dB * 0.5); // Why half the speech level?
            }

            var parallelPathOutputs = _model.CalculateResponse(ModelCalculationType.n_paths, StimulisMode.InternalOSPL90, 0, memoryLevel);

            double parallelPathOutputPower = parallelPathOutputs.Values.Sum(outputLevel => Math.Pow(10, 0.1 * outputLevel));
            double levelGMemory = 10 * Math.Log10(parallelPathOutputPower);

            // If the output at half level is not above levelG, the formula below would divide by
            // zero or turn negative, so the minimum slope of 1 is returned instead.
            if (levelG >= levelGMemory)
            {
                return 1;
            }

            // The memory level is halved in the input, so the input change is
            // -memorySpeechLevel_dB/2. Dividing it by the output change gives the slope. For
            // example, a level of -40 with an output difference of 10 gives 40/20 = 2.
            double memoryLevelSlope = -memorySpeechLevel_dB / ( 2 * (levelGMemory - levelG) );

            if (digitalValue_LevelThreshold_dB_FS < 0)
            {
                // For a negative threshold, the slope is also limited by the headroom between the
                // current and maximum levels per dB of threshold. For example, (0 - (-30)) / 40 =
                // 0.75, which the clamp below then raises to 1.
                double saturationMargin = (memorySpeechLevelMaxdB - memorySpeechLevel_dB) / (-digitalValue_LevelThreshold_dB_FS);
                memoryLevelSlope = Math.Min(saturationMargin, memoryLevelSlope);
            }

            // Range the level slope up to 2
            const double LEVEL_SLOPE_RANGE_MIN = 1.0;
            const double LEVEL_SLOPE_RANGE_MAX = 2.0;
            // The saved slope is always between 1 and 2.
            memoryLevelSlope = Math.Max(LEVEL_SLOPE_RANGE_MIN, memoryLevelSlope);
            memoryLevelSlope = Math.Min(LEVEL_SLOPE_RANGE_MAX, memoryLevelSlope);
            return memoryLevelSlope;
        }

        /// <summary>
        /// BUG 9888892, Global calc, Implement globals as read only
        /// </summary>
        /// <param name="doubleArray"></param>
        /// <returns>A minimum value from an array of doubles</returns>
        private double GetMinimumValueInAnArrayOfDoubles(double[] doubleArray)
        {
            // The array must not be empty, otherwise this index throws.
            double minimumValue = doubleArray[0];

            const int FIRST_DOUBLE_CHECKED = 1;
            for (int doubleUnderTest = FIRST_DOUBLE_CHECKED; doubleUnderTest < doubleArray.Length; doubleUnderTest++)
            {
                minimumValue = Math.Min(minimumValue, doubleArray[doubleUnderTest]);
            }

            return minimumValue;
        }
    }
}
