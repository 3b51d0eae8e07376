/*
 * Computes, band by band, what the modelled hearing-aid firmware does to a stimulus level
 * spectrum: detector levels, compression and limiter gain, and the resulting output level on the
 * frequency grid. SetParameter fills per-band vectors and integer switches, and the three
 * Calculate methods read them. For one spectrum the calls must run in order. CalculateFastLogMean
 * writes the detector rows and the pure-tone flag. CalculateSteadyStateGain turns those rows into
 * gains and records how many rows it filled, and CalculateFirmwareOutputLevel uses that count to
 * choose per-tone or broadband gains. Filterbank responses are measured by simulation and cached:
 * band weights statically under a lock, the unit-gain chain per instance, and the finer shaping
 * until a filter or band-select change.
 */
using System;
using Zenrovio.Hia.Engineering.Instrument.Tatra.Accelerated;

using Zenrovio.Hia.Engineering.Firmware.Tatra;
namespace Zenrovio.Hia.Engineering.Instrument.Tatra
{
    /// <summary>
    /// The firmware stage of the electrical Tatra model: the 16-band WOLA detector (fast log mean),
    /// the MEC expansion/compression gain, the output control limiter (OCL), the steady-state gain
    /// and the firmware output level after analysis, band gain and synthesis. The signal flow is
    /// the one of the accelerated ElectricalFirmwareModel; the filterbank responses are measured by
    /// running the Tatra WOLA filterbank itself.
    /// Rows of the per-spectrum matrices: row [spectrum] holds a broadband result, rows
    /// [spectrum + i] hold the result of tone i of a pure-tone stimulus.
    /// </summary>
    public class ElectricalFirmwareTatraFirmware : ElectricalFirmwareTatraCommon
    {
        #region Public Methods

        public ElectricalFirmwareTatraFirmware()
        {
            // Every other member indexes the vectors, matrices and arrays allocated here.
            // SetParameter later overwrites their contents in place through LF_SetVector and
            // LF_SetInteger rather than replacing them.
            LF_Init();
        }

        /// <summary>Number of spectra (SpectrumA to SpectrumD and the electrical spectrum).</summary>
        public uint N_SPECTRUM
        {
            // Five spectrum rows; LC_ELECTRICAL_SPECTRUM (4) is the last one, and it is the row a
            // directly set Gain parameter writes.
            get { return LC_N_SPECTRUM; }
        }

        /// <summary>Centre frequencies of the 16 DSP bands (0, 500, ..., 7500 Hz).</summary>
        public Vecfun GetCenterChannelFrequencyHz
        {
            // LF_Init fills the stored vector with LC_N_BAND points from 0 to LC_BAND_WIDTH_HZ ×
            // 15, so consecutive centres are exactly 500 Hz apart; each read constructs a new
            // Vecfun from it.
            get { return new Vecfun(_centerChannelFrequencyHz); }
        }

        /// <summary>
        /// Applies each recognised parameter whose type and size match and returns how many were
        /// applied. firmwareInputParameterSetFlag counts the applied ones that change the detector
        /// input (calibration and finer response shaping).
        /// </summary>
        public uint SetParameter(ElectricalFirmwareTatraParameter[] electricalFirmwareParameter, ref uint firmwareInputParameterSetFlag)
        {
            // Counts entries that matched a known label with an acceptable type and size; an entry
            // with a wrong type or size is skipped silently and does not stop the loop.
            uint successfulCount = 0;
            for (int i = 0; i < electricalFirmwareParameter.Length; i++)
            {
                ElectricalFirmwareTatraParameter parameter = electricalFirmwareParameter[i];
                bool isSet = false;
                bool isInput = false;
                // Each vector case goes through LF_SetVector, which accepts only Double values
                // whose size equals the destination's length, so a stored vector never changes
                // length; integer cases go through LF_SetInteger. Labels not listed, including
                // read-only results such as FastLogMean, fall to default and are not counted.
                switch (parameter.ParameterLabel)
                {
                    case ElectricalFirmwareTatraParameterLabel.ResponseShapingVector: isSet = LF_SetVector(parameter, _responseShapingVector); break;
                    case ElectricalFirmwareTatraParameterLabel.AcousticDamperResponseShaping: isSet = LF_SetVector(parameter, _acousticDamperResponseShaping); break;
                    case ElectricalFirmwareTatraParameterLabel.InputDeltaForLoudTarget: isSet = LF_SetVector(parameter, _inputDeltaForLoudTarget); break;
                    case ElectricalFirmwareTatraParameterLabel.PartialLowFrequencyRollOff: isSet = LF_SetVector(parameter, _partialLowFrequencyRollOff); break;
                    case ElectricalFirmwareTatraParameterLabel.FullLowFrequencyRollOff: isSet = LF_SetVector(parameter, _fullLowFrequencyRollOff); break;
                    case ElectricalFirmwareTatraParameterLabel.OCLThresholdOffset: isSet = LF_SetVector(parameter, _oclThresholdOffsetdB); break;
                    case ElectricalFirmwareTatraParameterLabel.ThreshholdAtCompression: isSet = LF_SetVector(parameter, _thresholdAtCompressiondBFS); break;
                    case ElectricalFirmwareTatraParameterLabel.ThresholdAtExpansion: isSet = LF_SetVector(parameter, _thresholdAtExpansiondBFS); break;
                    case ElectricalFirmwareTatraParameterLabel.SlopeOfExpansion: isSet = LF_SetVector(parameter, _slopeOfExpansion); break;
                    case ElectricalFirmwareTatraParameterLabel.GainAtExpansionThreshold: isSet = LF_SetVector(parameter, _gainAtExpansionThresholddB); break;
                    case ElectricalFirmwareTatraParameterLabel.SlopeOfCompression: isSet = LF_SetVector(parameter, _slopeOfCompression); break;
                    case ElectricalFirmwareTatraParameterLabel.GainAtCompressionThreshold: isSet = LF_SetVector(parameter, _gainAtCompressionThresholddBFS); break;
                    case ElectricalFirmwareTatraParameterLabel.SliderShapingVector: isSet = LF_SetVector(parameter, _sliderShapingVectordB); break;
                    case ElectricalFirmwareTatraParameterLabel.OCLThreshold: isSet = LF_SetVector(parameter, _oclThresholddBFS); break;
                    case ElectricalFirmwareTatraParameterLabel.DirectionalFullOnGain: isSet = LF_SetVector(parameter, _directionalFullOnGain); break;
                    case ElectricalFirmwareTatraParameterLabel.ManualResponseShaping: isSet = LF_SetVector(parameter, _manualResponseShaping); break;
                    case ElectricalFirmwareTatraParameterLabel.OutputCalibrationActual: isSet = LF_SetVector(parameter, _outputCalibrationActual); break;
                    case ElectricalFirmwareTatraParameterLabel.OutputCalibrationGolden: isSet = LF_SetVector(parameter, _outputCalibrationGolden); break;
                    case ElectricalFirmwareTatraParameterLabel.MicrophoneFrequencyResponseCalibrationActual:
                        // The chained assignment gives isInput the same result as isSet, so a
                        // rejected value is not counted as an input change. The microphone
                        // calibration counts as input because CalculateFastLogMean adds it to both
                        // detector levels.
                        isSet = isInput = LF_SetVector(parameter, _microphoneFrequencyResponseCalibrationActual); break;
                    case ElectricalFirmwareTatraParameterLabel.MicrophoneFrequencyResponseCalibrationGolden:
                        isSet = isInput = LF_SetVector(parameter, _microphoneFrequencyResponseCalibrationGolden); break;
                    // Finer filter coefficients feed the finer shaping that is added to the OCL
                    // detector level and to the fine input level. LF_SetFinerFilter also marks the
                    // cached shaping stale, so the next detector call recomputes it.
                    case ElectricalFirmwareTatraParameterLabel.FinerRespShapingFilter1Real: isSet = isInput = LF_SetFinerFilter(parameter, _finerRespShapingFilter1Real); break;
                    case ElectricalFirmwareTatraParameterLabel.FinerRespShapingFilter1Imaginary: isSet = isInput = LF_SetFinerFilter(parameter, _finerRespShapingFilter1Imaginary); break;
                    case ElectricalFirmwareTatraParameterLabel.FinerRespShapingFilter2Real: isSet = isInput = LF_SetFinerFilter(parameter, _finerRespShapingFilter2Real); break;
                    case ElectricalFirmwareTatraParameterLabel.FinerRespShapingFilter2Imaginary: isSet = isInput = LF_SetFinerFilter(parameter, _finerRespShapingFilter2Imaginary); break;
                    case ElectricalFirmwareTatraParameterLabel.FinerRespShapingFilter3Real: isSet = isInput = LF_SetFinerFilter(parameter, _finerRespShapingFilter3Real); break;
                    case ElectricalFirmwareTatraParameterLabel.FinerRespShapingFilter3Imaginary: isSet = isInput = LF_SetFinerFilter(parameter, _finerRespShapingFilter3Imaginary); break;
                    case ElectricalFirmwareTatraParameterLabel.FinerRespShapingBandSelect:
                        // The band select decides which analysis bands the three IIR filters act
                        // on in LF_CalculateFinerResponseShaping, so a successful change must mark
                        // the cached shaping stale, just as a filter change does.
                        isSet = isInput = LF_SetInteger(parameter, ref _finerRespShapingBandSelect);
                        if (isSet) _finerResponseShapingDirty = true;
                        break;
                    // Switching between actual and golden microphone calibration changes what
                    // LF_MicrophoneCalibrationInUse hands to the detector, so it counts as input;
                    // the output calibration switch on the next line is not counted as input.
                    case ElectricalFirmwareTatraParameterLabel.UseActualMicrophoneCalibration: isSet = isInput = LF_SetInteger(parameter, ref _useActualMicrophoneCalibration); break;
                    case ElectricalFirmwareTatraParameterLabel.UseActualOutputCalibration: isSet = LF_SetInteger(parameter, ref _useActualOutputCalibration); break;
                    // ModelExpansionMode 1 makes UsedSlopeOfExpansion derive slopes from
                    // _slopeOfExpansion; any other value leaves the slope vector as freshly
                    // constructed.
                    case ElectricalFirmwareTatraParameterLabel.ModelExpansionMode: isSet = LF_SetInteger(parameter, ref _modelExpansionMode); break;
                    case ElectricalFirmwareTatraParameterLabel.VolumeControlPosition: isSet = LF_SetInteger(parameter, ref _volumeControlPosition); break;
                    // Max and min index bound the volume position only when max is greater than
                    // min; see LF_VolumeControlGaindB.
                    case ElectricalFirmwareTatraParameterLabel.VolumeControlTableMaxIndex: isSet = LF_SetInteger(parameter, ref _volumeControlTableMaxIndex); break;
                    case ElectricalFirmwareTatraParameterLabel.VolumeControlTableMinIndex: isSet = LF_SetInteger(parameter, ref _volumeControlTableMinIndex); break;
                    case ElectricalFirmwareTatraParameterLabel.IndexForVolumeControlTable: isSet = LF_SetInteger(parameter, ref _indexForVolumeControlTable); break;
                    // The static directionality, low-frequency roll-off and full roll-off switches
                    // are compared with 1 in CalculateSteadyStateGain; any other value counts as
                    // off there.
                    case ElectricalFirmwareTatraParameterLabel.StaticDirectionalityModeEnable: isSet = LF_SetInteger(parameter, ref _staticDirectionalModeEnable); break;
                    case ElectricalFirmwareTatraParameterLabel.DynamicDirectionalityModeEnable: isSet = LF_SetInteger(parameter, ref _dynamicDirectionalModeEnable); break;
                    case ElectricalFirmwareTatraParameterLabel.LowFrequencyRollOffEnable: isSet = LF_SetInteger(parameter, ref _lowFrequencyRollOffEnable); break;
                    case ElectricalFirmwareTatraParameterLabel.FullLowFrequencyRollOffEnable: isSet = LF_SetInteger(parameter, ref _fullLowFrequencyRollOffEnable); break;
                    case ElectricalFirmwareTatraParameterLabel.Gain:
                        // A steady-state gain given directly replaces the electrical spectrum's
                        // calculated one (one value per band).
                        if (parameter.GetParameterType == ElectricalFirmwareTatraParameterType.Double && parameter.GetParameterSize == LC_N_BAND)
                        {
                            double[] gain = parameter.DoubleValue;
                            for (uint band = 0; band < LC_N_BAND; band++)
                                _steadyStateGain.vecfunArray[LC_ELECTRICAL_SPECTRUM].array[band] = (float)gain[band];
                            _steadyStateRowCount[LC_ELECTRICAL_SPECTRUM] = 1;
                            isSet = true;
                        }
                        break;
                    default:
                        break;
                }
                if (isSet)
                {
                    // firmwareInputParameterSetFlag is only incremented, never reset, so it
                    // accumulates across calls; a caller that wants a per-call count must zero it
                    // first.
                    successfulCount++;
                    if (isInput)
                        firmwareInputParameterSetFlag++;
                }
            }
            return successfulCount;
        }

        /// <summary>
        /// Fills every recognised label with the current value and returns how many were filled.
        /// </summary>
        public uint GetParameter(ref ElectricalFirmwareTatraParameter[] electricalFirmwareParameter)
        {
            // Every recognised label yields a value, computed results included; the count is of
            // labels recognised, not of values that changed.
            uint resultsCount = 0;
            for (int i = 0; i < electricalFirmwareParameter.Length; i++)
            {
                ElectricalFirmwareTatraParameter parameter = electricalFirmwareParameter[i];
                bool isGot = true;
                switch (parameter.ParameterLabel)
                {
                    // Vector and matrix results are handed to the parameter through its property
                    // setters with the model's own field objects as values; what those setters do
                    // with them decides whether later model changes show through.
                    case ElectricalFirmwareTatraParameterLabel.ResponseShapingVector: parameter.DoubleValueVecfun = _responseShapingVector; break;
                    case ElectricalFirmwareTatraParameterLabel.AcousticDamperResponseShaping: parameter.DoubleValueVecfun = _acousticDamperResponseShaping; break;
                    case ElectricalFirmwareTatraParameterLabel.InputDeltaForLoudTarget: parameter.DoubleValueVecfun = _inputDeltaForLoudTarget; break;
                    case ElectricalFirmwareTatraParameterLabel.PartialLowFrequencyRollOff: parameter.DoubleValueVecfun = _partialLowFrequencyRollOff; break;
                    case ElectricalFirmwareTatraParameterLabel.FullLowFrequencyRollOff: parameter.DoubleValueVecfun = _fullLowFrequencyRollOff; break;
                    case ElectricalFirmwareTatraParameterLabel.OCLThresholdOffset: parameter.DoubleValueVecfun = _oclThresholdOffsetdB; break;
                    case ElectricalFirmwareTatraParameterLabel.ThreshholdAtCompression: parameter.DoubleValueVecfun = _thresholdAtCompressiondBFS; break;
                    case ElectricalFirmwareTatraParameterLabel.ThresholdAtExpansion: parameter.DoubleValueVecfun = _thresholdAtExpansiondBFS; break;
                    case ElectricalFirmwareTatraParameterLabel.SlopeOfExpansion: parameter.DoubleValueVecfun = _slopeOfExpansion; break;
                    case ElectricalFirmwareTatraParameterLabel.GainAtExpansionThreshold: parameter.DoubleValueVecfun = _gainAtExpansionThresholddB; break;
                    case ElectricalFirmwareTatraParameterLabel.SlopeOfCompression: parameter.DoubleValueVecfun = _slopeOfCompression; break;
                    case ElectricalFirmwareTatraParameterLabel.GainAtCompressionThreshold: parameter.DoubleValueVecfun = _gainAtCompressionThresholddBFS; break;
                    case ElectricalFirmwareTatraParameterLabel.SliderShapingVector: parameter.DoubleValueVecfun = _sliderShapingVectordB; break;
                    case ElectricalFirmwareTatraParameterLabel.OCLThreshold: parameter.DoubleValueVecfun = _oclThresholddBFS; break;
                    case ElectricalFirmwareTatraParameterLabel.DirectionalFullOnGain: parameter.DoubleValueVecfun = _directionalFullOnGain; break;
                    case ElectricalFirmwareTatraParameterLabel.ManualResponseShaping: parameter.DoubleValueVecfun = _manualResponseShaping; break;
                    case ElectricalFirmwareTatraParameterLabel.OutputCalibrationActual: parameter.DoubleValueVecfun = _outputCalibrationActual; break;
                    case ElectricalFirmwareTatraParameterLabel.OutputCalibrationGolden: parameter.DoubleValueVecfun = _outputCalibrationGolden; break;
                    case ElectricalFirmwareTatraParameterLabel.MicrophoneFrequencyResponseCalibrationActual: parameter.DoubleValueVecfun = _microphoneFrequencyResponseCalibrationActual; break;
                    case ElectricalFirmwareTatraParameterLabel.MicrophoneFrequencyResponseCalibrationGolden: parameter.DoubleValueVecfun = _microphoneFrequencyResponseCalibrationGolden; break;
                    case ElectricalFirmwareTatraParameterLabel.FinerRespShapingFilter1Real: parameter.DoubleValueVecfun = _finerRespShapingFilter1Real; break;
                    case ElectricalFirmwareTatraParameterLabel.FinerRespShapingFilter1Imaginary: parameter.DoubleValueVecfun = _finerRespShapingFilter1Imaginary; break;
                    case ElectricalFirmwareTatraParameterLabel.FinerRespShapingFilter2Real: parameter.DoubleValueVecfun = _finerRespShapingFilter2Real; break;
                    case ElectricalFirmwareTatraParameterLabel.FinerRespShapingFilter2Imaginary: parameter.DoubleValueVecfun = _finerRespShapingFilter2Imaginary; break;
                    case ElectricalFirmwareTatraParameterLabel.FinerRespShapingFilter3Real: parameter.DoubleValueVecfun = _finerRespShapingFilter3Real; break;
                    case ElectricalFirmwareTatraParameterLabel.FinerRespShapingFilter3Imaginary: parameter.DoubleValueVecfun = _finerRespShapingFilter3Imaginary; break;
                    case ElectricalFirmwareTatraParameterLabel.FinerRespShapingBandSelect: parameter.IntScalar = _finerRespShapingBandSelect; break;
                    case ElectricalFirmwareTatraParameterLabel.UseActualMicrophoneCalibration: parameter.IntScalar = _useActualMicrophoneCalibration; break;
                    case ElectricalFirmwareTatraParameterLabel.UseActualOutputCalibration: parameter.IntScalar = _useActualOutputCalibration; break;
                    case ElectricalFirmwareTatraParameterLabel.ModelExpansionMode: parameter.IntScalar = _modelExpansionMode; break;
                    case ElectricalFirmwareTatraParameterLabel.VolumeControlPosition: parameter.IntScalar = _volumeControlPosition; break;
                    case ElectricalFirmwareTatraParameterLabel.VolumeControlTableMaxIndex: parameter.IntScalar = _volumeControlTableMaxIndex; break;
                    case ElectricalFirmwareTatraParameterLabel.VolumeControlTableMinIndex: parameter.IntScalar = _volumeControlTableMinIndex; break;
                    case ElectricalFirmwareTatraParameterLabel.IndexForVolumeControlTable: parameter.IntScalar = _indexForVolumeControlTable; break;
                    case ElectricalFirmwareTatraParameterLabel.StaticDirectionalityModeEnable: parameter.IntScalar = _staticDirectionalModeEnable; break;
                    case ElectricalFirmwareTatraParameterLabel.DynamicDirectionalityModeEnable: parameter.IntScalar = _dynamicDirectionalModeEnable; break;
                    case ElectricalFirmwareTatraParameterLabel.LowFrequencyRollOffEnable: parameter.IntScalar = _lowFrequencyRollOffEnable; break;
                    case ElectricalFirmwareTatraParameterLabel.FullLowFrequencyRollOffEnable: parameter.IntScalar = _fullLowFrequencyRollOffEnable; break;
                    // The volume control gain is not stored; it is computed from the current
                    // position, table index and limits each time it is read.
                    case ElectricalFirmwareTatraParameterLabel.VolumeControlGain: parameter.DoubleScalar = LF_VolumeControlGaindB(); break;
                    // The detector and gain matrices hold every row, broadband and per-tone, as
                    // last written; rows not written by a recent Calculate call keep earlier
                    // results.
                    case ElectricalFirmwareTatraParameterLabel.FastLogMean: parameter.DoubleValueVecfunMatrix = _fastLogMean; break;
                    case ElectricalFirmwareTatraParameterLabel.OCLFastLogMean: parameter.DoubleValueVecfunMatrix = _oclFastLogMean; break;
                    case ElectricalFirmwareTatraParameterLabel.OCLChannelGain: parameter.DoubleValueVecfunMatrix = _oclChannelGain; break;
                    case ElectricalFirmwareTatraParameterLabel.Gain: parameter.DoubleValueVecfunMatrix = _steadyStateGain; break;
                    // Each row is cloned with Array.Clone. Because HearingAidState elements are
                    // values, the caller gets arrays it can change without touching the model's
                    // state.
                    case ElectricalFirmwareTatraParameterLabel.HearingAidState:
                        {
                            var state = new HearingAidState[_hearingAidState.Length][];
                            for (int row = 0; row < state.Length; row++)
                                state[row] = (HearingAidState[])_hearingAidState[row].Clone();
                            parameter.GetHearingAidState = state;
                            break;
                        }
                    default:
                        // Unknown labels leave the parameter untouched and are not counted.
                        isGot = false;
                        break;
                }
                if (isGot)
                    resultsCount++;
            }
            return resultsCount;
        }

        /// <summary>
        /// Detector stage. The firmware input level (and the level after finer response shaping)
        /// is weighted with the power response of each WOLA band and summed per band, giving the
        /// fast log mean in dBFS plus the microphone response calibration in use.
        /// </summary>
        public void CalculateFastLogMean(Vecfun firmwareInputLeveldBFS, uint[] toneIndex, StimulisMode stimulisMode,
                                         SpectrumIdentifier spectrumIdentifier, ref Vecfun firmwareInputLevelFinedBFS)
        {
            // The numeric value of the spectrum identifier is used directly as the broadband row;
            // pure-tone results go to rows spectrum + tone.
            uint spectrum = (uint)spectrumIdentifier;
            // Recomputed here only if a filter or the band select changed since the last time;
            // otherwise the cached shaping is returned.
            Vecfun finerResponseShapingdB = LF_GetFinerResponseShaping();
            Vecfun microphoneCalibration = LF_MicrophoneCalibrationInUse();
            // The first access anywhere in the process runs the filterbank once per grid frequency
            // plus once for the reference, so the first detector call is slow.
            float[,] bandWeight = BandPowerWeight;

            // The fine level starts as the input level. The loops below overwrite the entries they
            // reach, and any other entries stay without finer shaping.
            firmwareInputLevelFinedBFS.FloatCopy(firmwareInputLeveldBFS.GetLength, 0, 0, firmwareInputLeveldBFS);

            // A pure-tone stimulus needs toneIndex; without it the stimulus takes the broadband
            // path even in pure-tone mode.
            if (stimulisMode == StimulisMode.Puretone && toneIndex != null)
            {
                for (uint tone = 0; tone < toneIndex.Length; tone++)
                {
                    uint frequencyIndex = toneIndex[tone];
                    // Entry tone of the input holds that tone's level, while toneIndex[tone] gives
                    // its grid frequency, so the two are indexed differently.
                    float level = firmwareInputLeveldBFS.array[tone];
                    float levelFine = level + finerResponseShapingdB.array[frequencyIndex];
                    firmwareInputLevelFinedBFS.array[tone] = levelFine;
                    for (uint band = 0; band < LC_N_BAND; band++)
                    {
                        // Each tone is treated alone, so its band level is its level plus the
                        // band's relative power in dB. Example: a -40 dBFS tone at 1 kHz has
                        // weight 1 in band 2 and reads -40 dB there, while a weight of 0.01 in
                        // another band gives -60 dB. The 1e-16 floor turns a zero weight into
                        // about -160 dB instead of negative infinity.
                        float weightdB = (float)(10.0 * Math.Log10(bandWeight[frequencyIndex, band] + 1e-16));
                        // The MEC detector uses the unshaped level and the OCL detector the
                        // finer-shaped one; both add the calibration of the band, not of the
                        // tone's frequency.
                        _fastLogMean.vecfunArray[spectrum + tone].array[band] = level + weightdB + microphoneCalibration.array[band];
                        _oclFastLogMean.vecfunArray[spectrum + tone].array[band] = levelFine + weightdB + microphoneCalibration.array[band];
                    }
                }
                // CalculateSteadyStateGain reads this flag to pick the envelope offset, so the
                // detector call must come first for the same spectrum.
                _isPuretone[spectrum] = true;
            }
            else
            {
                // Entry i is grid frequency i, or grid frequency toneIndex[i] when the stimulus is
                // given as tones; their powers add up in each band.
                uint length = toneIndex == null ? Math.Min(firmwareInputLeveldBFS.GetLength, N_MAX_FREQ) : (uint)toneIndex.Length;
                // With toneIndex null, at most N_MAX_FREQ entries are used even if the input is
                // longer, keeping every index inside the weight table and the fine shaping grid.
                for (uint i = 0; i < length; i++)
                {
                    uint frequencyIndex = toneIndex == null ? i : toneIndex[i];
                    firmwareInputLevelFinedBFS.array[i] = firmwareInputLeveldBFS.array[i] + finerResponseShapingdB.array[frequencyIndex];
                }
                // Band levels add powers, not dB. Two -40 dBFS entries with weights 1 and 0.5 in a
                // band give 1e-4 + 0.5e-4 = 1.5e-4, about -38.2 dB before the calibration is
                // added. With no entries the power is zero, and the 1e-16 floor gives -160 dB.
                for (uint band = 0; band < LC_N_BAND; band++)
                {
                    double power = 0;
                    double powerFine = 0;
                    for (uint i = 0; i < length; i++)
                    {
                        uint frequencyIndex = toneIndex == null ? i : toneIndex[i];
                        power += Math.Pow(10.0, 0.1 * firmwareInputLeveldBFS.array[i]) * bandWeight[frequencyIndex, band];
                        powerFine += Math.Pow(10.0, 0.1 * firmwareInputLevelFinedBFS.array[i]) * bandWeight[frequencyIndex, band];
                    }
                    _fastLogMean.vecfunArray[spectrum].array[band] = (float)(10.0 * Math.Log10(Math.Abs(power + 1e-16))) + microphoneCalibration.array[band];
                    _oclFastLogMean.vecfunArray[spectrum].array[band] = (float)(10.0 * Math.Log10(Math.Abs(powerFine + 1e-16))) + microphoneCalibration.array[band];
                }
                // Only the broadband row is written on this path, so pure-tone rows for this
                // spectrum keep their earlier values.
                _isPuretone[spectrum] = false;
            }
        }

        /// <summary>
        /// Gain stage for sizeSGSmooth rows starting at the spectrum's row: MEC gain from the fast
        /// log mean, OCL channel gain from the OCL envelope, then the steady-state gain with the
        /// shaping vectors, calibrations and static directionality.
        /// </summary>
        public void CalculateSteadyStateGain(uint sizeSGSmooth, SpectrumIdentifier spectrumIdentifier)
        {
            uint spectrum = (uint)spectrumIdentifier;
            Vecfun microphoneCalibration = LF_MicrophoneCalibrationInUse();
            Vecfun outputCalibration = LF_OutputCalibrationInUse();
            // Both slope vectors are rebuilt from the stored ratios on every call, so ratio
            // changes take effect without any flag.
            Vecfun slopeOfExpansion = UsedSlopeOfExpansion;
            Vecfun slopeOfCompression = UsedSlopeOfCompression;
            // The same volume control step is added to every band of every row.
            float volumeControlGain = LF_VolumeControlGaindB();
            // Broadband stimuli carry the attack/release offset of the envelope detector.
            float envelopeOffset = _isPuretone[spectrum] ? Constants.AttRelOffsetPuretone : Constants.AttRelOffsetBroadband;

            // sizeSGSmooth must match what CalculateFastLogMean wrote: 1 for a broadband row, or
            // the tone count for pure tones. CalculateFirmwareOutputLevel uses per-tone gains only
            // when the count stored at the end equals its tone count.
            for (uint row = spectrum; row < spectrum + sizeSGSmooth; row++)
            {
                float[] fastLogMean = _fastLogMean.vecfunArray[row].array;
                float[] oclFastLogMean = _oclFastLogMean.vecfunArray[row].array;
                float[] steadyStateGain = _steadyStateGain.vecfunArray[row].array;
                float[] oclChannelGain = _oclChannelGain.vecfunArray[row].array;
                float[] mecGain = _mecGain.vecfunArray[row].array;

                for (uint band = 0; band < LC_N_BAND; band++)
                {
                    float thresholdAtExpansion = _thresholdAtExpansiondBFS.array[band];
                    float thresholdAtCompression = _thresholdAtCompressiondBFS.array[band];
                    float gainAtExpansion = _gainAtExpansionThresholddB.array[band];
                    float gainAtCompression = _gainAtCompressionThresholddBFS.array[band];
                    int region;
                    float x;
                    // The detector level selects one of three regions. Below the expansion
                    // threshold x is negative, and the gain follows the expansion slope from the
                    // gain at that threshold; for a ratio r the slope is 1/r - 1, so x = -10 adds
                    // -10 × (1/r - 1) dB.
                    if ((x = fastLogMean[band] - thresholdAtExpansion) < 0.0f)
                    {
                        mecGain[band] = gainAtExpansion + slopeOfExpansion.array[band] * x;
                        region = 1;
                    }
                    else if ((x = fastLogMean[band] - thresholdAtCompression) < 0.0f)
                    {
                        // Between the thresholds the gain runs linearly between the two knee
                        // gains. Example: an expansion knee at -60 dBFS with 20 dB and a
                        // compression knee at -40 dBFS with 10 dB give delta -0.5. A level of -50
                        // gives x = -10 and a gain of 10 + 5 = 15 dB, and a level of -60 gives
                        // back 20 dB.
                        float denom = thresholdAtCompression - thresholdAtExpansion;
                        // Equal thresholds make denom zero, and the guard avoids the division.
                        // With equal thresholds the first test already sends every level to region
                        // 1 or 3, so this branch is never reached.
                        float delta = denom != 0 ? (gainAtCompression - gainAtExpansion) / denom : 0;
                        mecGain[band] = gainAtCompression + delta * x;
                        region = 2;
                    }
                    else
                    {
                        // Above the compression threshold the compression slope applies. Ratio 2
                        // gives -0.5, so a level 10 dB over a knee with 10 dB gain leaves 5 dB.
                        mecGain[band] = gainAtCompression + slopeOfCompression.array[band] * x;
                        region = 3;
                    }
                    mecGain[band] += volumeControlGain;

                    // The limiter compares the shaped, calibrated OCL detector level plus the MEC
                    // gain, which is the predicted band output, with the threshold plus its
                    // offset.
                    float oclEnvelope = oclFastLogMean[band] + microphoneCalibration.array[band] + _responseShapingVector.array[band] +
                                        outputCalibration.array[band] + _sliderShapingVectordB.array[band] + _manualResponseShaping.array[band] + envelopeOffset;
                    // Taking the min with 0 lets the limiter only reduce gain. Example: a
                    // threshold of -10 dBFS, offset 0, envelope -30 and MEC gain 25 predict -5, so
                    // the OCL gain is -10 - (-5) = -5 dB; a prediction under the threshold gives
                    // 0.
                    oclChannelGain[band] = Math.Min(_oclThresholddBFS.array[band] + _oclThresholdOffsetdB.array[band] - (oclEnvelope + mecGain[band]), 0.0f);
                    // The state is the MEC region 1 to 3, plus 3 when the limiter is active, so
                    // values 4 to 6 mark limiting in regions 1 to 3.
                    _hearingAidState[row][band] = (HearingAidState)(region + (oclChannelGain[band] < 0.0f ? 3 : 0));

                    float gain = mecGain[band] + oclChannelGain[band] + _responseShapingVector.array[band] + _sliderShapingVectordB.array[band] +
                                 _manualResponseShaping.array[band] + outputCalibration.array[band];
                    // With static directionality on, the total gain is capped at the full-on gain.
                    // In the first LC_N_LFRO bands, with roll-off enabled, the reduction is at
                    // least as deep as the roll-off value. Example: gain 30, full-on 25 and
                    // roll-off -8 give min(-5, -8) = -8, so the gain becomes 22 dB.
                    if (_staticDirectionalModeEnable == 1)
                    {
                        float directionalityGain = Math.Min(_directionalFullOnGain.array[band] - gain, 0.0f);
                        if (_lowFrequencyRollOffEnable == 1 && band < Constants.LC_N_LFRO)
                        {
                            // The full roll-off vector is used when its switch is 1, otherwise the
                            // partial one; both have LC_N_LFRO entries, and the band test keeps
                            // the index within them.
                            Vecfun rollOff = _fullLowFrequencyRollOffEnable == 1 ? _fullLowFrequencyRollOff : _partialLowFrequencyRollOff;
                            directionalityGain = Math.Min(directionalityGain, rollOff.array[band]);
                        }
                        gain += directionalityGain;
                    }
                    // Microphone calibration and damper shaping are added after the directional
                    // cap, so the cap does not limit them.
                    steadyStateGain[band] = gain + microphoneCalibration.array[band] + _acousticDamperResponseShaping.array[band];
                }
            }
            // Recorded per spectrum, not per row; the output stage compares it with the tone
            // count.
            _steadyStateRowCount[spectrum] = sizeSGSmooth;
        }

        /// <summary>
        /// Output stage: the finer-shaped firmware input level plus the gain of the WOLA analysis,
        /// band gain (steady-state gain) and synthesis chain at each frequency. In broadband mode
        /// entry f is grid frequency f (all of them, or only those in toneIndex); in pure-tone mode
        /// entry i is tone i at grid frequency toneIndex[i], with that tone's own gains.
        /// </summary>
        public void CalculateFirmwareOutputLevel(Vecfun firmwareInputLevelFinedBFS, uint[] toneIndex, StimulisMode stimulisMode,
                                                 SpectrumIdentifier spectrumIdentifier, ref Vecfun firmwareOutputLeveldBFS)
        {
            uint spectrum = (uint)spectrumIdentifier;
            // Per-tone gains are used only when the gain stage filled exactly one row per tone;
            // otherwise every entry gets the gain of the broadband row, pure tones included.
            if (stimulisMode == StimulisMode.Puretone && toneIndex != null && _steadyStateRowCount[spectrum] == toneIndex.Length)
            {
                for (uint tone = 0; tone < toneIndex.Length; tone++)
                {
                    // Each tone runs its own WOLA impulse simulation, so this path costs one
                    // filterbank run per tone. The gain is read at the tone's grid frequency,
                    // while input and output use entry tone.
                    Vecfun chainGaindB = LF_CalculateChainGaindB(_steadyStateGain.vecfunArray[spectrum + tone]);
                    firmwareOutputLeveldBFS.array[tone] = firmwareInputLevelFinedBFS.array[tone] + chainGaindB.array[toneIndex[tone]];
                }
            }
            else
            {
                // One chain gain curve serves all frequencies here, because this path uses a
                // single gain row.
                Vecfun chainGaindB = LF_CalculateChainGaindB(_steadyStateGain.vecfunArray[spectrum]);
                if (toneIndex == null)
                {
                    // Output entries beyond N_MAX_FREQ are left unchanged.
                    uint length = Math.Min(firmwareInputLevelFinedBFS.GetLength, N_MAX_FREQ);
                    for (uint f = 0; f < length; f++)
                        firmwareOutputLeveldBFS.array[f] = firmwareInputLevelFinedBFS.array[f] + chainGaindB.array[f];
                }
                else
                {
                    // Input and output are indexed here by grid frequency toneIndex[i], not by i;
                    // entries that are not listed are left unchanged.
                    for (uint i = 0; i < toneIndex.Length; i++)
                        firmwareOutputLeveldBFS.array[toneIndex[i]] = firmwareInputLevelFinedBFS.array[toneIndex[i]] + chainGaindB.array[toneIndex[i]];
                }
            }
        }

        #endregion

        #region Values of the model state

        /// <summary>
        /// Read-only accessors for other types in the assembly; each returns the stored field
        /// itself.
        /// </summary>
        internal Vecfun ResponseShapingVector { get { return _responseShapingVector; } }
        internal Vecfun AcousticDamperResponseShaping { get { return _acousticDamperResponseShaping; } }
        internal Vecfun PartialLowFrequencyRollOff { get { return _partialLowFrequencyRollOff; } }
        internal Vecfun FullLowFrequencyRollOff { get { return _fullLowFrequencyRollOff; } }
        internal Vecfun OCLThresholdOffsetdB { get { return _oclThresholdOffsetdB; } }
        internal Vecfun FinerRespShapingFilter1Real { get { return _finerRespShapingFilter1Real; } }
        internal Vecfun FinerRespShapingFilter1Imaginary { get { return _finerRespShapingFilter1Imaginary; } }
        internal Vecfun FinerRespShapingFilter2Real { get { return _finerRespShapingFilter2Real; } }
        internal Vecfun FinerRespShapingFilter2Imaginary { get { return _finerRespShapingFilter2Imaginary; } }
        internal Vecfun FinerRespShapingFilter3Real { get { return _finerRespShapingFilter3Real; } }
        internal Vecfun FinerRespShapingFilter3Imaginary { get { return _finerRespShapingFilter3Imaginary; } }
        internal int FinerRespShapingBandSelect { get { return _finerRespShapingBandSelect; } }
        internal Vecfun DirectionalFullOnGain { get { return _directionalFullOnGain; } }
        internal Vecfun ManualResponseShaping { get { return _manualResponseShaping; } }
        internal Vecfun MicrophoneFrequencyResponseCalibrationActual { get { return _microphoneFrequencyResponseCalibrationActual; } }
        internal Vecfun OutputCalibrationActual { get { return _outputCalibrationActual; } }
        internal Vecfun ThresholdAtExpansiondBFS { get { return _thresholdAtExpansiondBFS; } }
        internal Vecfun ThresholdAtCompressiondBFS { get { return _thresholdAtCompressiondBFS; } }
        internal Vecfun GainAtExpansionThresholddB { get { return _gainAtExpansionThresholddB; } }
        internal Vecfun SlopeOfCompression { get { return _slopeOfCompression; } }
        internal Vecfun GainAtCompressionThresholddBFS { get { return _gainAtCompressionThresholddBFS; } }
        internal Vecfun SliderShapingVectordB { get { return _sliderShapingVectordB; } }
        internal Vecfun OCLThresholddBFS { get { return _oclThresholddBFS; } }
        internal int VolumeControlPosition { get { return _volumeControlPosition; } }
        internal int StaticDirectionalModeEnable { get { return _staticDirectionalModeEnable; } }
        internal int LowFrequencyRollOffEnable { get { return _lowFrequencyRollOffEnable; } }

        /// <summary>
        /// The expansion slope the gain stage uses: 1/ratio - 1 of the stored expansion ratio
        /// (clamped as the firmware does) when expansion is modelled, else flat (0).
        /// </summary>
        internal Vecfun UsedSlopeOfExpansion
        {
            get
            {
                // A new vector is built on each call, so callers cannot alter the stored ratios
                // through it. The ratio is clamped to the Constants limits first. A ratio of 0.5,
                // if within those limits, gives a slope of 1/0.5 - 1 = 1: one dB of gain lost per
                // dB below the threshold.
                var slope = new Vecfun(LC_N_BAND);
                if (_modelExpansionMode == 1)
                {
                    for (uint band = 0; band < LC_N_BAND; band++)
                    {
                        float ratio = Math.Min(Math.Max(_slopeOfExpansion.array[band], Constants.MinExpansionRatio), Constants.MaxExpansionRatio);
                        slope.array[band] = 1.0f / ratio - 1.0f;
                    }
                }
                return slope;
            }
        }

        /// <summary>
        /// The compression slope the gain stage uses: 1/ratio - 1 of the stored compression ratio,
        /// clamped to 1..10 as the firmware does (ratio 2 gives -0.5 dB per dB).
        /// </summary>
        private Vecfun UsedSlopeOfCompression
        {
            get
            {
                // The ratio is clamped before it is inverted. Within the limits, ratio 4 gives
                // 0.25 - 1 = -0.75, so a level 20 dB above the knee lowers the gain by 15 dB.
                var slope = new Vecfun(LC_N_BAND);
                for (uint band = 0; band < LC_N_BAND; band++)
                {
                    float ratio = Math.Min(Math.Max(_slopeOfCompression.array[band], Constants.MinCompressionRatio), Constants.MaxCompressionRatio);
                    slope.array[band] = 1.0f / ratio - 1.0f;
                }
                return slope;
            }
        }

        #endregion

        #region Private Methods

        private void LF_Init()
        {
            _centerChannelFrequencyHz = new Vecfun(LC_N_BAND);
            _centerChannelFrequencyHz.FloatLinspace(0, LC_BAND_WIDTH_HZ * (LC_N_BAND - 1), LC_N_BAND);

            _responseShapingVector = new Vecfun(LC_N_BAND);
            _acousticDamperResponseShaping = new Vecfun(LC_N_BAND);
            _inputDeltaForLoudTarget = new Vecfun(LC_N_BAND);
            // The roll-off vectors have LC_N_LFRO entries, not one per band, so a roll-off
            // parameter must be given with that size to pass LF_SetVector.
            _partialLowFrequencyRollOff = new Vecfun(Constants.LC_N_LFRO);
            _fullLowFrequencyRollOff = new Vecfun(Constants.LC_N_LFRO);
            _oclThresholdOffsetdB = new Vecfun(LC_N_BAND);
            _thresholdAtCompressiondBFS = new Vecfun(LC_N_BAND);
            _thresholdAtExpansiondBFS = new Vecfun(LC_N_BAND);
            _slopeOfExpansion = new Vecfun(LC_N_BAND);
            _gainAtExpansionThresholddB = new Vecfun(LC_N_BAND);
            _slopeOfCompression = new Vecfun(LC_N_BAND);
            _gainAtCompressionThresholddBFS = new Vecfun(LC_N_BAND);
            _sliderShapingVectordB = new Vecfun(LC_N_BAND);
            _oclThresholddBFS = new Vecfun(LC_N_BAND);
            _directionalFullOnGain = new Vecfun(LC_N_BAND);
            _manualResponseShaping = new Vecfun(LC_N_BAND);
            _outputCalibrationActual = new Vecfun(LC_N_BAND);
            _outputCalibrationGolden = new Vecfun(LC_N_BAND);
            _microphoneFrequencyResponseCalibrationActual = new Vecfun(LC_N_BAND);
            _microphoneFrequencyResponseCalibrationGolden = new Vecfun(LC_N_BAND);
            // Filter defaults as in the accelerated model's parameters; the shaping stays 0 dB until
            // filter values are set.
            _finerRespShapingFilter1Real = new Vecfun(LC_N_FINER_COEF, new float[] { 1, 1, 1 });
            _finerRespShapingFilter1Imaginary = new Vecfun(LC_N_FINER_COEF);
            _finerRespShapingFilter2Real = new Vecfun(LC_N_FINER_COEF, new float[] { 1, 1, 1 });
            _finerRespShapingFilter2Imaginary = new Vecfun(LC_N_FINER_COEF);
            _finerRespShapingFilter3Real = new Vecfun(LC_N_FINER_COEF, new float[] { 1, 1, 1 });
            _finerRespShapingFilter3Imaginary = new Vecfun(LC_N_FINER_COEF);
            // Stays as constructed until a filter or band-select change sets the dirty flag and
            // LF_GetFinerResponseShaping recomputes it.
            _finerResponseShapingdB = new Vecfun(N_MAX_FREQ);
            _finerResponseShapingDirty = false;

            // The actual microphone and output calibrations are in use until a parameter switches
            // them.
            _useActualMicrophoneCalibration = 1;
            _useActualOutputCalibration = 1;

            // Room for LC_N_SPECTRUM broadband rows plus N_MAX_FREQ more, so the electrical
            // spectrum's pure-tone rows 4 + tone stay inside the matrix for up to N_MAX_FREQ
            // tones.
            uint rows = LC_N_SPECTRUM + N_MAX_FREQ;
            _fastLogMean = new VecfunMatrix(LC_N_BAND, rows);
            _oclFastLogMean = new VecfunMatrix(LC_N_BAND, rows);
            _mecGain = new VecfunMatrix(LC_N_BAND, rows);
            _oclChannelGain = new VecfunMatrix(LC_N_BAND, rows);
            _steadyStateGain = new VecfunMatrix(LC_N_BAND, rows);
            _hearingAidState = new HearingAidState[rows][];
            for (uint row = 0; row < rows; row++)
                _hearingAidState[row] = new HearingAidState[LC_N_BAND];
            // One flag and one row count per spectrum, indexed by the spectrum's numeric value.
            _isPuretone = new bool[LC_N_SPECTRUM];
            _steadyStateRowCount = new uint[LC_N_SPECTRUM];
        }

        private static bool LF_SetVector(ElectricalFirmwareTatraParameter parameter, Vecfun destination)
        {
            // Type and size must both match the destination. On a mismatch nothing is written, so
            // the stored vector keeps all its old values.
            if (parameter.GetParameterType != ElectricalFirmwareTatraParameterType.Double || parameter.GetParameterSize != destination.GetLength)
                return false;
            double[] values = parameter.DoubleValue;
            // Values are narrowed from double to float.
            for (uint i = 0; i < destination.GetLength; i++)
                destination.array[i] = (float)values[i];
            return true;
        }

        private bool LF_SetFinerFilter(ElectricalFirmwareTatraParameter parameter, Vecfun destination)
        {
            bool isSet = LF_SetVector(parameter, destination);
            if (isSet)
                _finerResponseShapingDirty = true;
            return isSet;
        }

        private static bool LF_SetInteger(ElectricalFirmwareTatraParameter parameter, ref int destination)
        {
            // A scalar must have size 1. An integer is taken as is, and a double is truncated
            // toward zero by the cast, so 1.9 becomes 1 and -0.5 becomes 0.
            if (parameter.GetParameterSize != 1)
                return false;
            if (parameter.GetParameterType == ElectricalFirmwareTatraParameterType.Integer)
                destination = parameter.IntScalar;
            else if (parameter.GetParameterType == ElectricalFirmwareTatraParameterType.Double)
                destination = (int)parameter.DoubleScalar;
            else
                return false;
            return true;
        }

        private Vecfun LF_MicrophoneCalibrationInUse()
        {
            // Any value other than 1 selects the golden calibration.
            return _useActualMicrophoneCalibration == 1 ? _microphoneFrequencyResponseCalibrationActual : _microphoneFrequencyResponseCalibrationGolden;
        }

        private Vecfun LF_OutputCalibrationInUse()
        {
            // Any value other than 1 selects the golden output calibration.
            return _useActualOutputCalibration == 1 ? _outputCalibrationActual : _outputCalibrationGolden;
        }

        /// <summary>
        /// The volume control taper step of the selected table and position, where the taper
        /// table is available; positions are limited to the table's min/max index.
        /// </summary>
        private float LF_VolumeControlGaindB()
        {
            float[] tapers = Constants.VolumeControlTapers;
            // Without a taper table the volume control adds 0 dB.
            if (tapers == null)
                return 0.0f;
            int index = _volumeControlPosition;
            // Clamping happens only when the limits form a proper range; when max is equal to or
            // below min, the raw position is used.
            if (_volumeControlTableMaxIndex > _volumeControlTableMinIndex)
                index = Math.Min(Math.Max(index, _volumeControlTableMinIndex), _volumeControlTableMaxIndex);
            // Tables lie back to back, each VolumeControlTaperSize long, so table 2 at position 3
            // reads entry 2 × VolumeControlTaperSize + 3. An index outside the array, a negative
            // one included, gives 0 dB instead of an exception.
            int taperIndex = _indexForVolumeControlTable * Constants.VolumeControlTaperSize + index;
            return taperIndex >= 0 && taperIndex < tapers.Length ? tapers[taperIndex] : 0.0f;
        }

        /// <summary>
        /// Gain in dB on the 80-point grid of the WOLA chain analysis, band gain, synthesis, for an
        /// impulse, relative to the same chain with all band gains at 0 dB.
        /// </summary>
        private Vecfun LF_CalculateChainGaindB(Vecfun bandGaindB)
        {
            var bandGain = new WolaFunComplex(LC_N_BAND);
            for (uint band = 0; band < LC_N_BAND; band++)
                bandGain.ComplexSetRealValue(Math.Pow(10.0, 0.05 * bandGaindB.array[band]), band);
            Vecfun chainPowerdB = LF_ChainPowerdB(bandGain);
            Vecfun referencePowerdB = ReferenceChainPowerdB;
            // Subtracting the unit-gain chain removes the filterbank's own ripple. All band gains
            // at 0 dB then give 0 dB at every grid point, and a uniform 6 dB gives 6 dB, since the
            // chain is linear.
            chainPowerdB.FloatSubtract(N_MAX_FREQ, chainPowerdB, referencePowerdB);
            return chainPowerdB;
        }

        /// <summary>
        /// Power response in dB on the 80-point grid of impulse, analysis, band gain, synthesis.
        /// </summary>
        private Vecfun LF_ChainPowerdB(WolaFunComplex bandGain)
        {
            // A new filterbank is built for each measurement, so state from an earlier measurement
            // does not enter this one.
            var wola = new WolaToolbox(LC_WOLA_ANALYSIS_LENGTH, LC_WOLA_SYNTHESIS_LENGTH, LC_WOLA_BLOCK_LENGTH, LC_WOLA_FFT_LENGTH);
            wola.SetTatraWindow();
            var block = new WolaFunReal(LC_WOLA_BLOCK_LENGTH);
            var analyzed = new WolaFunComplex(LC_N_BAND);
            var impulseResponse = new WolaFunReal(LC_IMPULSE_LENGTH);
            // The impulse is a 1 in the first sample of the first block, with zeros after it. The
            // loop runs LC_IMPULSE_LENGTH / LC_WOLA_BLOCK_LENGTH = 16 blocks and stores each
            // synthesized block at its time offset, so the delayed response of the filterbank is
            // captured.
            for (uint start = 0; start < LC_IMPULSE_LENGTH; start += LC_WOLA_BLOCK_LENGTH)
            {
                block.Set(LC_WOLA_BLOCK_LENGTH, 0f);
                if (start == 0)
                    block.SetValue(0, 1.0);
                wola.Analyze(block, ref analyzed);
                analyzed.ComplexMultiply(analyzed, bandGain);
                wola.Synthesize(analyzed, ref block);
                impulseResponse.Copy(LC_WOLA_BLOCK_LENGTH, start, 0, block);
            }

            var fft = new FFT(LC_RESPONSE_FFT_LENGTH);
            var spectrum = new Vecfun(LC_RESPONSE_FFT_LENGTH);
            impulseResponse.ConvertWolaReal2Vecfun(LC_IMPULSE_LENGTH, 0, ref spectrum);
            fft.RealInputFFT(spectrum, ref spectrum);
            fft.CalcPower(spectrum, ref spectrum);
            // A 512-point real FFT gives 257 bins from 0 to 8000 Hz, 31.25 Hz apart; only these
            // bins are converted to dB and interpolated.
            uint binCount = LC_RESPONSE_FFT_LENGTH / 2 + 1;
            spectrum.FloatdB10(binCount, spectrum);

            var binFrequencyHz = new Vecfun(binCount);
            binFrequencyHz.FloatLinspace(0, LC_FSAMPLE_HZ / 2, binCount);
            var powerdB = new Vecfun(N_MAX_FREQ);
            // Linear interpolation maps the bin response onto the model's frequency grid
            // _frequencyHz.
            powerdB.FloatLinearInterpolate(binFrequencyHz, spectrum, binCount, _frequencyHz, N_MAX_FREQ);
            return powerdB;
        }

        private Vecfun ReferenceChainPowerdB
        {
            get
            {
                // Unit band gains depend on no parameter, so the reference is measured once per
                // instance and never invalidated.
                if (_referenceChainPowerdB == null)
                {
                    var unitGain = new WolaFunComplex(LC_N_BAND);
                    for (uint band = 0; band < LC_N_BAND; band++)
                        unitGain.ComplexSetRealValue(1.0, band);
                    _referenceChainPowerdB = LF_ChainPowerdB(unitGain);
                }
                return _referenceChainPowerdB;
            }
        }

        /// <summary>
        /// Relative power of each WOLA band for a tone at each grid frequency, measured by running
        /// tones through the Tatra analysis filterbank. A tone at 1 kHz reads 1 in band 2 (1 kHz).
        /// </summary>
        private static float[,] BandPowerWeight
        {
            get
            {
                // The table is static and shared by all instances. The lock makes one thread build
                // it while the others wait and then read the finished table.
                lock (_bandPowerWeightLock)
                {
                    if (_bandPowerWeight == null)
                    {
                        var grid = new Vecfun(N_MAX_FREQ);
                        // The rows of the weight table are grid frequencies from 100 to 8000 Hz in
                        // N_MAX_FREQ even steps; CalculateFastLogMean indexes it with grid
                        // indices.
                        grid.FloatLinspace(LC_FIRST_GRID_FREQUENCY_HZ, LC_LAST_GRID_FREQUENCY_HZ, N_MAX_FREQ);
                        var weight = new float[N_MAX_FREQ, LC_N_BAND];
                        // Dividing by the power a 1 kHz tone leaves in band 2 makes that entry
                        // read 1 and every other weight relative to it, so a band receiving half
                        // that power reads 0.5.
                        double[] reference = LF_AnalyzeTone(LC_REFERENCE_FREQUENCY_HZ);
                        double referencePower = reference[LC_REFERENCE_BAND];
                        for (uint f = 0; f < N_MAX_FREQ; f++)
                        {
                            double[] bandPower = LF_AnalyzeTone(grid.array[f]);
                            for (uint band = 0; band < LC_N_BAND; band++)
                                weight[f, band] = (float)(bandPower[band] / referencePower);
                        }
                        _bandPowerWeight = weight;
                    }
                    return _bandPowerWeight;
                }
            }
        }

        /// <summary>Mean power per band of a unit tone at frequencyHz after the filterbank settled.</summary>
        private static double[] LF_AnalyzeTone(float frequencyHz)
        {
            var wola = new WolaToolbox(LC_WOLA_ANALYSIS_LENGTH, LC_WOLA_SYNTHESIS_LENGTH, LC_WOLA_BLOCK_LENGTH, LC_WOLA_FFT_LENGTH);
            wola.SetTatraWindow();
            var block = new WolaFunReal(LC_WOLA_BLOCK_LENGTH);
            var analyzed = new WolaFunComplex(LC_N_BAND);
            // A 32-point FFT of real input gives 17 bins from DC to Nyquist, hence the LC_N_BAND +
            // 1 power entries.
            var power = new WolaFunReal(LC_N_BAND + 1);
            var bandPower = new double[LC_N_BAND];
            // The first LC_WOLA_ANALYSIS_LENGTH / LC_WOLA_BLOCK_LENGTH = 8 blocks fill the
            // 64-sample analysis window and are discarded; power is then averaged over 64 further
            // blocks.
            uint settleBlocks = LC_WOLA_ANALYSIS_LENGTH / LC_WOLA_BLOCK_LENGTH;
            uint n = 0;
            for (uint blockIndex = 0; blockIndex < settleBlocks + LC_TONE_AVERAGE_BLOCKS; blockIndex++)
            {
                for (uint i = 0; i < LC_WOLA_BLOCK_LENGTH; i++, n++)
                    block.SetValue(i, Math.Cos(2.0 * Math.PI * frequencyHz * n / LC_FSAMPLE_HZ));
                wola.Analyze(block, ref analyzed);
                if (blockIndex < settleBlocks)
                    continue;
                analyzed.ComplexCalculatePower(ref power);
                for (uint band = 0; band < LC_N_BAND; band++)
                    bandPower[band] += power.realArray[band] / LC_TONE_AVERAGE_BLOCKS;
                // The Nyquist bin belongs to the top band.
                bandPower[LC_N_BAND - 1] += power.realArray[LC_N_BAND] / LC_TONE_AVERAGE_BLOCKS;
            }
            return bandPower;
        }

        /// <summary>
        /// Finer response shaping in dB on the 80-point grid, recalculated after its filters or band
        /// selection changed (as the accelerated model does).
        /// </summary>
        private Vecfun LF_GetFinerResponseShaping()
        {
            // The shaping is computed with the gains and calibrations current at that moment and
            // stays cached until the dirty flag is set again.
            if (_finerResponseShapingDirty)
            {
                LF_CalculateFinerResponseShaping(ref _finerResponseShapingdB);
                _finerResponseShapingDirty = false;
            }
            return _finerResponseShapingdB;
        }

        private static void LF_ConvertFineResponseShapingParam2Coef(Vecfun finerRespShapingFilterReal, Vecfun finerRespShapingFilterImaginary, out FunComplex bCoef, out FunComplex aCoef)
        {
            // The last entry is the single denominator coefficient, and the entries before it are
            // the numerator. LF_SetVector keeps the stored vectors at LC_N_FINER_COEF = 3 entries,
            // so the split always gives two b coefficients and one a; the default real values {1,
            // 1, 1} give b = 1, 1 and a = 1.
            var filterLength = finerRespShapingFilterReal.GetLength - 1;

            bCoef = new FunComplex(filterLength);
            aCoef = new FunComplex(1);

            for (var i = 0u; i < filterLength; ++i)
            {
                bCoef.ComplexSetRealValue(i, finerRespShapingFilterReal.array[i]);
                bCoef.ComplexSetImagValue(i, finerRespShapingFilterImaginary.array[i]);
            }

            aCoef.ComplexSetRealValue(0, finerRespShapingFilterReal.array[filterLength]);
            aCoef.ComplexSetImagValue(0, finerRespShapingFilterImaginary.array[filterLength]);
        }

        private static void LF_DoIIRFilter(ref ComplexIIRFilter complexIIRFilterData, ref WolaFunComplex wolaFilteredAnalyzedData, uint band)
        {
            // The filter sees one complex sample per call, the band's analysis value for the
            // current frame. Its internal state carries over from frame to frame, so across the
            // loop it filters the band's sequence of frame values.
            var sample = new FunComplex(1);
            sample.ComplexSetRealValue(0, (Single)wolaFilteredAnalyzedData.ComplexGetRealValue(band));
            sample.ComplexSetImagValue(0, (Single)wolaFilteredAnalyzedData.ComplexGetImagValue(band));
            complexIIRFilterData.ProcessBlock(sample, ref sample);
            wolaFilteredAnalyzedData.ComplexSetRealValue(sample.ComplexGetRealValue(0), band);
            wolaFilteredAnalyzedData.ComplexSetImagValue(sample.ComplexGetImagValue(0), band);
        }

        /// <summary>
        /// The accelerated model's finer response shaping: an impulse through the filterbank with
        /// and without the three complex IIR band filters; the dB difference is the shaping.
        /// </summary>
        private void LF_CalculateFinerResponseShaping(ref Vecfun finerResponseShapingdB)
        {
            // The first filterbank analyses and synthesises the unfiltered path; the second only
            // synthesises the filtered path. This keeps the two synthesis overlap states apart
            // while both paths share one analysis.
            var analysisFilter = new WolaToolbox(LC_WOLA_ANALYSIS_LENGTH, LC_WOLA_SYNTHESIS_LENGTH, LC_WOLA_BLOCK_LENGTH, LC_WOLA_FFT_LENGTH);
            var synthesisFilter = new WolaToolbox(LC_WOLA_ANALYSIS_LENGTH, LC_WOLA_SYNTHESIS_LENGTH, LC_WOLA_BLOCK_LENGTH, LC_WOLA_FFT_LENGTH);

            FunComplex bCoef;
            FunComplex aCoef;
            LF_ConvertFineResponseShapingParam2Coef(_finerRespShapingFilter1Real, _finerRespShapingFilter1Imaginary, out bCoef, out aCoef);
            var compIIRFilter1 = new ComplexIIRFilter(bCoef, aCoef);
            LF_ConvertFineResponseShapingParam2Coef(_finerRespShapingFilter2Real, _finerRespShapingFilter2Imaginary, out bCoef, out aCoef);
            var compIIRFilter2 = new ComplexIIRFilter(bCoef, aCoef);
            LF_ConvertFineResponseShapingParam2Coef(_finerRespShapingFilter3Real, _finerRespShapingFilter3Imaginary, out bCoef, out aCoef);
            var compIIRFilter3 = new ComplexIIRFilter(bCoef, aCoef);

            var gainImpulse = new WolaFunReal(LC_WOLA_BLOCK_LENGTH);
            var inputImpulse = new WolaFunReal(LC_IMPULSE_LENGTH);
            inputImpulse.SetValue(0, 1.0);
            var calGainAtK1 = new WolaFunReal(LC_IMPULSE_LENGTH);
            var signalAtK1 = new WolaFunReal(LC_IMPULSE_LENGTH);
            var analyzedImpulse = new WolaFunComplex(LC_N_BAND);
            var analyzedFilteredImpulse = new WolaFunComplex(LC_N_BAND);

            // The band gains at the expansion threshold (MEC gain there plus the shaping).
            var gainAtK1 = new WolaFunComplex(LC_N_BAND);
            Vecfun outputCalibration = LF_OutputCalibrationInUse();
            Vecfun microphoneCalibration = LF_MicrophoneCalibrationInUse();
            for (uint band = 0; band < LC_N_BAND; band++)
            {
                // LF_VolumeControlGaindB is evaluated for each band but returns the same value
                // each time.
                float gaindB = _gainAtExpansionThresholddB.array[band] + LF_VolumeControlGaindB() + _responseShapingVector.array[band] +
                               _sliderShapingVectordB.array[band] + _manualResponseShaping.array[band] + outputCalibration.array[band] +
                               microphoneCalibration.array[band] + _acousticDamperResponseShaping.array[band];
                // Both paths get these same band gains, so in the final dB difference their direct
                // effect cancels and the IIR filters account for what remains.
                gainAtK1.ComplexSetRealValue(Math.Pow(10.0, 0.05 * gaindB), band);
            }

            var frameLength = LC_WOLA_BLOCK_LENGTH;
            // The filters act on bands 2, 3 and 7 by default; band select 1 moves them to 1, 2 and
            // 3, and any other value keeps the defaults.
            var gainAtK1BandIndex = 2u;
            var outputAnalysisInd = 3u;
            var gainAtK1IIRFilterBand = 7u;
            if (_finerRespShapingBandSelect == 1)
            {
                gainAtK1BandIndex = 1u;
                outputAnalysisInd = 2u;
                gainAtK1IIRFilterBand = 3u;
            }

            // frameLength is the end of the current block and takes the values 8, 16, …, 120.
            // Fifteen 8-sample frames of the input are processed, and each synthesized frame is
            // stored at the same offset.
            while (frameLength < LC_IMPULSE_LENGTH)
            {
                // Copies input samples frameLength - 8 to frameLength - 1 into the working block;
                // after the first frame these are zeros.
                gainImpulse.Copy(LC_WOLA_BLOCK_LENGTH, 0, frameLength - LC_WOLA_BLOCK_LENGTH, inputImpulse);
                analysisFilter.Analyze(gainImpulse, ref analyzedImpulse);
                // The unfiltered analysis is copied before filtering, so both paths start from the
                // same band values.
                analyzedFilteredImpulse.ComplexCopy(analyzedImpulse);

                LF_DoIIRFilter(ref compIIRFilter1, ref analyzedFilteredImpulse, gainAtK1BandIndex);
                LF_DoIIRFilter(ref compIIRFilter2, ref analyzedFilteredImpulse, outputAnalysisInd);
                LF_DoIIRFilter(ref compIIRFilter3, ref analyzedFilteredImpulse, gainAtK1IIRFilterBand);

                analyzedImpulse.ComplexMultiply(analyzedImpulse, gainAtK1);
                analyzedFilteredImpulse.ComplexMultiply(analyzedFilteredImpulse, gainAtK1);

                // gainImpulse is reused as the synthesis output, so its content is stored before
                // the second synthesis overwrites it.
                analysisFilter.Synthesize(analyzedImpulse, ref gainImpulse);
                calGainAtK1.Copy(LC_WOLA_BLOCK_LENGTH, frameLength - LC_WOLA_BLOCK_LENGTH, 0, gainImpulse);
                synthesisFilter.Synthesize(analyzedFilteredImpulse, ref gainImpulse);
                signalAtK1.Copy(LC_WOLA_BLOCK_LENGTH, frameLength - LC_WOLA_BLOCK_LENGTH, 0, gainImpulse);

                frameLength += LC_WOLA_BLOCK_LENGTH;
            }

            uint binCount = LC_RESPONSE_FFT_LENGTH / 2 + 1;
            var fft = new FFT(LC_RESPONSE_FFT_LENGTH);
            var inputFFTresults = new Vecfun(LC_RESPONSE_FFT_LENGTH);
            calGainAtK1.ConvertWolaReal2Vecfun(LC_IMPULSE_LENGTH, 0, ref inputFFTresults);
            fft.RealInputFFT(inputFFTresults, ref inputFFTresults);
            fft.CalcPower(inputFFTresults, ref inputFFTresults);
            inputFFTresults.FloatdB10(binCount, inputFFTresults);

            var outputFFTresults = new Vecfun(LC_RESPONSE_FFT_LENGTH);
            signalAtK1.ConvertWolaReal2Vecfun(LC_IMPULSE_LENGTH, 0, ref outputFFTresults);
            fft.RealInputFFT(outputFFTresults, ref outputFFTresults);
            fft.CalcPower(outputFFTresults, ref outputFFTresults);
            outputFFTresults.FloatdB10(binCount, outputFFTresults);

            var finerRespShapingFilterGain = new Vecfun(binCount);
            // The finer shaping gain per bin is the power of the filtered path minus the power of
            // the unfiltered path, in dB.
            finerRespShapingFilterGain.FloatSubtract(binCount, outputFFTresults, inputFFTresults);

            var fineResponseShapingFreqAxis = new Vecfun(binCount);
            fineResponseShapingFreqAxis.FloatLinspace(0, LC_FSAMPLE_HZ / 2, binCount);
            // Interpolated onto _frequencyHz for as many points as the destination holds, which
            // LF_Init sets to N_MAX_FREQ.
            finerResponseShapingdB.FloatLinearInterpolate(fineResponseShapingFreqAxis, finerRespShapingFilterGain, binCount, _frequencyHz, finerResponseShapingdB.GetLength);
        }

        #endregion

        #region Private Definitions

        /// <summary>
        /// Sizes the per-spectrum flag and row-count arrays and the block of broadband rows at the
        /// top of each matrix.
        /// </summary>
        private const uint LC_N_SPECTRUM = 5;
        private const uint LC_ELECTRICAL_SPECTRUM = 4;
        /// <summary>
        /// Sixteen 500 Hz bands span 0 to 8000 Hz, the Nyquist frequency of the 16 kHz sample rate.
        /// </summary>
        private const uint LC_N_BAND = 16;
        private const float LC_BAND_WIDTH_HZ = 500f;
        private const uint LC_FSAMPLE_HZ = 16000;
        private const float LC_FIRST_GRID_FREQUENCY_HZ = 100f;
        /// <summary>
        /// The last grid frequency equals Nyquist, the top bin of the response FFTs.
        /// </summary>
        private const float LC_LAST_GRID_FREQUENCY_HZ = 8000f;
        private const float LC_REFERENCE_FREQUENCY_HZ = 1000f;
        private const uint LC_REFERENCE_BAND = 2;
        private const uint LC_N_FINER_COEF = 3;
        /// <summary>
        /// The 64-sample analysis window is 8 blocks of 8 samples; the 32-point FFT yields 17 bins,
        /// 16 bands plus Nyquist.
        /// </summary>
        private const uint LC_WOLA_ANALYSIS_LENGTH = 64;
        private const uint LC_WOLA_SYNTHESIS_LENGTH = 32;
        private const uint LC_WOLA_BLOCK_LENGTH = 8;
        private const uint LC_WOLA_FFT_LENGTH = 32;
        /// <summary>
        /// 128 samples are 16 blocks, or 8 ms at 16 kHz: the length of every measured impulse
        /// response.
        /// </summary>
        private const uint LC_IMPULSE_LENGTH = 128;
        /// <summary>
        /// 512 points give 257 bins 31.25 Hz apart.
        /// </summary>
        private const uint LC_RESPONSE_FFT_LENGTH = 512;
        /// <summary>
        /// 64 blocks of 8 samples, so 512 samples are averaged per tone.
        /// </summary>
        private const uint LC_TONE_AVERAGE_BLOCKS = 64;

        #endregion

        #region Private Variables

        /// <summary>
        /// Guards the static weight table, which is null until the first BandPowerWeight read
        /// builds it.
        /// </summary>
        private static readonly object _bandPowerWeightLock = new object();
        private static float[,] _bandPowerWeight;
        /// <summary>
        /// Per instance; null until the first chain gain is computed.
        /// </summary>
        private Vecfun _referenceChainPowerdB;

        private Vecfun _centerChannelFrequencyHz;
        private Vecfun _responseShapingVector;
        private Vecfun _acousticDamperResponseShaping;
        private Vecfun _inputDeltaForLoudTarget;
        private Vecfun _partialLowFrequencyRollOff;
        private Vecfun _fullLowFrequencyRollOff;
        private Vecfun _oclThresholdOffsetdB;
        private Vecfun _thresholdAtCompressiondBFS;
        private Vecfun _thresholdAtExpansiondBFS;
        private Vecfun _slopeOfExpansion;
        private Vecfun _gainAtExpansionThresholddB;
        private Vecfun _slopeOfCompression;
        private Vecfun _gainAtCompressionThresholddBFS;
        private Vecfun _sliderShapingVectordB;
        private Vecfun _oclThresholddBFS;
        private Vecfun _directionalFullOnGain;
        private Vecfun _manualResponseShaping;
        private Vecfun _outputCalibrationActual;
        private Vecfun _outputCalibrationGolden;
        private Vecfun _microphoneFrequencyResponseCalibrationActual;
        private Vecfun _microphoneFrequencyResponseCalibrationGolden;
        private Vecfun _finerRespShapingFilter1Real;
        private Vecfun _finerRespShapingFilter1Imaginary;
        private Vecfun _finerRespShapingFilter2Real;
        private Vecfun _finerRespShapingFilter2Imaginary;
        private Vecfun _finerRespShapingFilter3Real;
        private Vecfun _finerRespShapingFilter3Imaginary;
        private Vecfun _finerResponseShapingdB;
        /// <summary>
        /// Set by filter and band-select changes, and cleared after recalculation in
        /// LF_GetFinerResponseShaping.
        /// </summary>
        private bool _finerResponseShapingDirty;
        private int _finerRespShapingBandSelect;
        private int _useActualMicrophoneCalibration;
        private int _useActualOutputCalibration;
        private int _modelExpansionMode;
        private int _volumeControlPosition;
        private int _volumeControlTableMaxIndex;
        private int _volumeControlTableMinIndex;
        private int _indexForVolumeControlTable;
        private int _staticDirectionalModeEnable;
        private int _dynamicDirectionalModeEnable;
        private int _lowFrequencyRollOffEnable;
        private int _fullLowFrequencyRollOffEnable;

        /// <summary>
        /// Each matrix row has LC_N_BAND entries; a spectrum's broadband row is its numeric value,
        /// and its pure-tone rows are spectrum + tone.
        /// </summary>
        private VecfunMatrix _fastLogMean;
        private VecfunMatrix _oclFastLogMean;
        private VecfunMatrix _mecGain;
        private VecfunMatrix _oclChannelGain;
        private VecfunMatrix _steadyStateGain;
        private HearingAidState[][] _hearingAidState;
        /// <summary>
        /// Indexed by spectrum; the detector stage writes the flags, and the gain stage or a direct
        /// Gain parameter writes the row counts.
        /// </summary>
        private bool[] _isPuretone;
        private uint[] _steadyStateRowCount;

        #endregion
    }
}
