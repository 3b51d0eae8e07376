/*
 * Models a hearing instrument's signal path in decibels, from microphone through an
 * electrical/firmware stage to acoustic output, for both 80-band broadband spectra and arrays of
 * pure tones. The constructor builds two ordered block pipelines, each a microphone block, then
 * the blocks supplied by ElectricalFirmwareModel, then an acoustic-output block. Public methods
 * run a whole pipeline, or a slice between two named blocks, against one shared
 * TatraModelParameters object. Instrument must be assigned first: it creates the parameters, hands
 * them to the firmware model, calibrates and clears both caches. Many methods change parameter
 * flags or firmware values, run a slice and then restore them, so all calls on one instance share
 * mutable state.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using Zenrovio.Hia.Engineering.Instrument.Model.Common;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware.Specification;
using PuretoneStimulus = Zenrovio.Hia.Engineering.Instrument.Model.Common.PuretoneStimulus;
using Zenrovio.Hia.Engineering.Firmware.Data;

namespace Zenrovio.Hia.Engineering.Instrument.Tatra.Accelerated
{
    using IModelCalculation = Zenrovio.Hia.Engineering.Instrument.Model.Common.IModelCalculation;

    /// <summary>
    /// Until Instrument is assigned, _parameters stays null, and every calculation except the
    /// static helpers dereferences it, so the setter must run before any model call.
    /// </summary>
    public class AcousticModel : IModelCalculation, IModelCalculationInternal<TatraModelParameters>, IModelCalculationInternal
    {
        /// <summary>
        /// Reference spectrum built once when the type loads: 80 levels at 100 Hz steps from 100 to
        /// 8000 Hz, indexed by Broadband80 band.
        /// </summary>
        private static readonly Broadband80Stimulus LTASSSpectrum50dB100Hz = new Broadband80Stimulus(Get50dBLTASS100HzSpectrum(), null);
        /// <summary>
        /// Static initializers run in textual order, so this line depends on LTASSSpectrum50dB100Hz
        /// being declared above it; reordering the two would pass null into ConvertToBroadband16.
        /// </summary>
        private static readonly Broadband16Stimulus LTASSSpectrum50dB500Hz = ConvertToBroadband16(LTASSSpectrum50dB100Hz);
        /// <summary>
        /// Sixteen channel center frequencies in Hz, indexed by the integer value of a Broadband16
        /// channel when building a test tone for that channel.
        /// </summary>
        private static readonly int[] ChannelCenterFrequencies = new [] { 200, 500, 1000, 1500, 2000, 2500, 3000, 3500, 4000, 4500, 5000, 5500, 6000, 6500, 7000, 7500 };

        /// <summary>
        /// LinearAbscissa interpolates against x itself; LogarithmicAbscissa interpolates against
        /// the natural log of x, which suits frequency axes with octave-like spacing.
        /// </summary>
        public enum InterpolationMode { LinearAbscissa, LogarithmicAbscissa }

        /// <summary>
        /// Scans every element; an empty array returns float.MinValue, since that seed is never
        /// replaced.
        /// </summary>
        private static float Max(float[] data)
        {
            float ret = float.MinValue;
            for (int i = 0; i < data.Length; ++i)
            {
                ret = Math.Max(data[i], ret);
            }
            return ret;
        }

        /// <summary>
        /// Folds an 80-band spectrum into 16 channels by summing linear power of the bands
        /// belonging to each channel. Example: two member bands at 40 dB each give 10^4 + 10^4 =
        /// 20000, and 10*log10(20000) is about 43.0 dB. A channel with no member frequencies would
        /// sum to 0 and give negative infinity.
        /// </summary>
        private static Broadband16Stimulus ConvertToBroadband16(Broadband80Stimulus input)
        {
            var ret = new Broadband16Stimulus();
            foreach (Broadband16 channel in Enumerator<Broadband16>.Values)
            {
                float power = 0f;
                foreach (int frequency in HelperExtensions.GetFrequenciesInChannelForTatra(channel))
                {
                    // Each member frequency is mapped to its 80-band index and its dB level
                    // converted to linear power with 10^(L/10).
                    power += (float)Math.Pow(10, input[(int)Broadband80Extensions.Broadband(frequency)] / 10f);
                }
                // Converts the channel's summed power back to dB.
                ret[(int)channel] = 10f * (float)Math.Log10(power);
            }
            return ret;
        }

        /// <summary>
        /// Backing field for Instrument; it is read again by the two methods that query firmware
        /// limits and parameter values.
        /// </summary>
        private EngineeringInstrument _instrument;

        public EngineeringInstrument Instrument
        {
            get { return _instrument; }
            // The order matters: the parameters are created and handed to the firmware model
            // before Calibrate, because calibration runs pipeline blocks that read them.
            // UpdateFFRS runs after calibration, and both cached results are cleared last since
            // they were computed for the previous instrument. A null value throws before any state
            // changes.
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                _instrument = value;
                // The new parameters pick up the current _limitToSaturation and _modelExpansion
                // values, so flags set before Instrument carry over.
                _parameters = new TatraModelParameters(_instrument, _limitToSaturation, _modelExpansion, 6);
                _electricalFirmwareModel.Parameters = _parameters;
                Calibrate();
                _parameters.UpdateFFRS();
                _inputToLevelDetectCacheValid = false;
                _hiOutputLevelMinOclThreshold_dbSPL = null;
            }
        }

        /// <summary>
        /// Saturation limiting is on by default.
        /// </summary>
        bool _limitToSaturation = true;

        public bool LimitToSaturation
        {
            get
            {
                return _limitToSaturation;
            }
            set
            {
                _limitToSaturation = value;
                // The null check lets the flag be set before Instrument; the stored value is
                // applied when the parameters are created.
                if (_parameters != null)
                {
                    _parameters.LimitToSaturation = value;
                }
            }
        }

        /// <summary>
        /// Writing this public field directly bypasses the property, so an existing _parameters
        /// object does not see the new value until the next Instrument assignment.
        /// </summary>
        public bool _modelExpansion;

        public bool ModelExpansion
        {
            get
            {
                return _modelExpansion;
            }
            set
            {
                _modelExpansion = value;
                if (_parameters != null)
                {
                    _parameters.ModelExpansion = value;
                }
            }
        }

        /// <summary>
        /// Returns null until Instrument has been assigned.
        /// </summary>
        public TatraModelParameters Parameters
        {
            get { return _parameters; }
        }

        private TatraModelParameters _parameters;
        /// <summary>
        /// Supplies the middle blocks of both pipelines and receives the same parameters object in
        /// the Instrument setter.
        /// </summary>
        private readonly ElectricalFirmwareModel _electricalFirmwareModel;
        /// <summary>
        /// Broadband pipeline; its block names are the start and end labels passed to ExecutePart
        /// throughout this class.
        /// </summary>
        private readonly SealedModelBlockCollection<Broadband80Stimulus, TatraModelParameters, Broadband80Stimulus> _broadbandModel;
        /// <summary>
        /// Pure-tone pipeline with the same block layout as the broadband one.
        /// </summary>
        private readonly SealedModelBlockCollection<PuretoneStimulus[], TatraModelParameters, PuretoneStimulus[]> _puretoneModel;

        /// <summary>
        /// Builds both pipelines in the order microphone block, firmware blocks, acoustic-output
        /// block. ExecutePart slices them by block name, so renaming a block here breaks every call
        /// that names it.
        /// </summary>
        public AcousticModel()
        {
            _electricalFirmwareModel = new ElectricalFirmwareModel();
            // The block lambdas receive the parameters each time they run, so they see the current
            // memory, flags and calibration adjustment.
            _broadbandModel =
                ModelBlockCollection.Begin<Broadband80Stimulus, TatraModelParameters>()
                                    .Add("CalculateMicOutput", (Broadband80Stimulus input, TatraModelParameters parameters) =>
                                    {
                                        var microphoneSensitivity = parameters.MicrophoneSensitivity;
                                        var calibrationAdjust = parameters.CalibrationAdjustment;
                                        // Per band: input level plus microphone sensitivity, minus
                                        // the reference constant and the calibration adjustment,
                                        // using the stimulus type's elementwise operators.
                                        var output = input + microphoneSensitivity - Constants.MicLevelUsedToMeasuredbV - calibrationAdjust;
                                        // Stored so the microphone-stage result can be read after
                                        // a run.
                                        LastResults.MicrophoneInput = output;
                                        return output;
                                    })
                                    .Add(_electricalFirmwareModel.BroadbandModelBlocks)
                                    .Add("CalcAcousticOutput", (Broadband80Stimulus input, TatraModelParameters parameters) =>
                                    {
                                        var receiverConfigurationOffset = parameters.ReceiverSensitivity;
                                        var processorSaturationLevel = parameters.SystemSaturation;
                                        var limitToSaturation = parameters.LimitToSaturation;
                                        var acousticPlumbingItemGain = parameters.AcousticPlumbingItemGain;
                                        // Adds receiver sensitivity and adds back the same
                                        // MicLevelUsedToMeasuredbV that the microphone block
                                        // subtracted, so over a full run that constant cancels.
                                        var inputWithReceiverEffects = input + receiverConfigurationOffset + Constants.MicLevelUsedToMeasuredbV;
                                        // Elementwise clamp of each band to the system saturation
                                        // level.
                                        var inputAfterSaturation = VectorMath.Min(inputWithReceiverEffects, processorSaturationLevel);

                                        // LimitToSaturation chooses the clamped or unclamped
                                        // level; the plumbing gain is added after the choice, so
                                        // it is applied in both cases.
                                        var outputWithoutAcousticPlumbingGain = limitToSaturation ? inputAfterSaturation : inputWithReceiverEffects;
                                        var output = outputWithoutAcousticPlumbingGain + acousticPlumbingItemGain;
                                        LastResults.AcousticOutput = output;
                                        return output;
                                    })
                                    .End();


            // Pure-tone pipeline: the same steps, done per tone with the parameter curves indexed
            // by tone.
            _puretoneModel =
                ModelBlockCollection.Begin<PuretoneStimulus[], TatraModelParameters>()
                                    .Add("CalculateMicOutput", (PuretoneStimulus[] input, TatraModelParameters parameters) =>
                                    {
                                        var microphoneSensitivity = parameters.MicrophoneSensitivity;
                                        var calibrationAdjust = parameters.CalibrationAdjustment;
                                        // Adds to each element of the caller's array in place and
                                        // returns that same array, so the values the caller passed
                                        // in are changed by this block.
                                        for (var i = 0; i < input.Length; i++)
                                        {
                                            // Microphone sensitivity is looked up at the tone's
                                            // own index rather than applied as a whole spectrum.
                                            input[i].Value += microphoneSensitivity[(int)input[i].Tone] - Constants.MicLevelUsedToMeasuredbV - calibrationAdjust;
                                        }
                                        return input;
                                    })
                                    .Add(_electricalFirmwareModel.PuretoneModelBlocks)
                                    .Add("CalcAcousticOutput", (PuretoneStimulus[] input, TatraModelParameters parameters) =>
                                    {
                                        // Unlike the microphone block, this block writes into a
                                        // new array and leaves its input unchanged.
                                        var output = new PuretoneStimulus[input.Length];
                                        var receiverConfigurationOffset = parameters.ReceiverSensitivity.Data;
                                        var processorSaturationLevel = parameters.SystemSaturation.Data;
                                        var limitToSaturation = parameters.LimitToSaturation;
                                        var acousticPlumbingItemGain = parameters.AcousticPlumbingItemGain.Data;

                                        for (var i = 0; i < input.Length; i++)
                                        {
                                            var toneID = (int)input[i].Tone;
                                            // Per tone: level plus receiver sensitivity plus the
                                            // constant that the microphone block removed.
                                            var inputWithReceiverEffects = input[i].Value + receiverConfigurationOffset[toneID] + Constants.MicLevelUsedToMeasuredbV;
                                            var inputAfterSaturation = Math.Min(inputWithReceiverEffects, processorSaturationLevel[toneID]);
                                            
                                            var outputWithoutAcousticPlumbingGain = limitToSaturation ? inputAfterSaturation : inputWithReceiverEffects;
                                            // The output keeps each input tone, so output order
                                            // and length match the input.
                                            output[i] = new PuretoneStimulus(input[i].Tone, outputWithoutAcousticPlumbingGain + acousticPlumbingItemGain[toneID]);
                                        }
                                        return output;
                                    })
                                    .End();
        }

        /// <summary>
        /// Runs the whole broadband pipeline; the memory number is written to the shared parameters
        /// and stays set after the call returns.
        /// </summary>
        public Broadband80Stimulus CalculateAcousticOutput(Broadband80Stimulus input, int memory)
        {
            _parameters.CurrentMemory = memory;
            var ret = _broadbandModel.Execute(input, _parameters);
            return ret;
        }

        /// <summary>
        /// Whole pure-tone pipeline; its microphone block changes the values in the caller's array.
        /// </summary>
        public PuretoneStimulus[] CalculateAcousticOutput(PuretoneStimulus[] input, int memory)
        {
            _parameters.CurrentMemory = memory;
            return _puretoneModel.Execute(input, _parameters);
        }

        /// <summary>
        /// Runs the receiver-input block and the acoustic-output block each alone on a default
        /// input, so each returns only its own contribution, and adds them. Example: contributions
        /// of 10 and 95 dB give 105 dB.
        /// </summary>
        public Broadband80Stimulus CalculateDigitalStageOutputLevel(int memory)
        {
            _parameters.CurrentMemory = memory;

            // Start and end name the same block, so only that block runs.
            var digitalOutput = _broadbandModel.ExecutePart<Broadband80Stimulus, Broadband80Stimulus>(new Broadband80Stimulus(), _parameters, "CalcReceiverInputBroadband", "CalcReceiverInputBroadband");
            var saturation = _parameters.LimitToSaturation;
            // turning off saturation before the analog output calc.
            // effects of saturation are blended in with the rest of the analog calc.
            _parameters.LimitToSaturation = false;
            // Runs with saturation forced off; the caller's setting is saved beforehand and put
            // back on the next line.
            var acousticOutput = _broadbandModel.ExecutePart<Broadband80Stimulus, Broadband80Stimulus>(new Broadband80Stimulus(), _parameters, "CalcAcousticOutput", "CalcAcousticOutput");
            _parameters.LimitToSaturation = saturation;

            return digitalOutput + acousticOutput;
        }

        public PuretoneStimulus[] CalculateDigitalStageOutputLevel(Puretone[] tones, int memory)
        {
            _parameters.CurrentMemory = memory;

            // Builds one zero-valued stimulus per requested tone as input to the single-block run.
            var digitalOutput = _puretoneModel.ExecutePart<PuretoneStimulus[], PuretoneStimulus[]>(tones.Select((tone) => new PuretoneStimulus(tone, 0)).ToArray(), _parameters, "CalcReceiverInputPuretone", "CalcReceiverInputPuretone");
            var saturation = _parameters.LimitToSaturation;
            // turning off saturation before the analog output calc.
            // effects of saturation are blended in with the rest of the analog calc.
            _parameters.LimitToSaturation = false;
            // A fresh input array is built for the second run rather than reusing the first.
            var acousticOutput = _puretoneModel.ExecutePart<PuretoneStimulus[], PuretoneStimulus[]>(tones.Select((tone) => new PuretoneStimulus(tone, 0)).ToArray(), _parameters, "CalcAcousticOutput", "CalcAcousticOutput");
            _parameters.LimitToSaturation = saturation;

            // Returns the first result array with the acoustic values added per index; this relies
            // on both runs keeping the order and count of tones.
            var ret = digitalOutput;
            for (int i = 0; i < tones.Length; i++)
            {
                ret[i].Value += acousticOutput[i].Value;
            }
            return ret;
        }

        /// <summary>
        /// Runs only the microphone block with CalibrationAdjustment set to 0, giving the
        /// uncalibrated microphone-stage level, then puts the adjustment back.
        /// </summary>
        public Broadband80Stimulus CalculateInputStageLevel(Broadband80Stimulus input, int memory)
        {
            _parameters.CurrentMemory = memory;
            var calibrationAdjust = _parameters.CalibrationAdjustment;
            _parameters.CalibrationAdjustment = 0;
            // With the adjustment at 0, each band is input plus sensitivity minus
            // MicLevelUsedToMeasuredbV.
            var ret = _broadbandModel.ExecutePart<Broadband80Stimulus, Broadband80Stimulus>(input, _parameters, "CalculateMicOutput", "CalculateMicOutput");
            _parameters.CalibrationAdjustment = calibrationAdjust;
            return ret;
        }

        public PuretoneStimulus[] CalculateInputStageLevel(PuretoneStimulus[] input, int memory)
        {
            _parameters.CurrentMemory = memory;
            var calibrationAdjust = _parameters.CalibrationAdjustment;
            _parameters.CalibrationAdjustment = 0;
            // The microphone block changes the values in the caller's array in place, and the
            // result is that same array.
            var ret = _puretoneModel.ExecutePart<PuretoneStimulus[], PuretoneStimulus[]>(input, _parameters, "CalculateMicOutput", "CalculateMicOutput");
            _parameters.CalibrationAdjustment = calibrationAdjust;
            return ret;
        }

        /// <summary>
        /// Runs only the acoustic-output block on the given input.
        /// </summary>
        public Broadband80Stimulus CalculateOutputStageLevel(Broadband80Stimulus input, int memory)
        {
            _parameters.CurrentMemory = memory;
            // Saturation is applied here only if LimitToSaturation is currently on.
            return _broadbandModel.ExecutePart<Broadband80Stimulus, Broadband80Stimulus>(input, _parameters, "CalcAcousticOutput", "CalcAcousticOutput");
        }

        public PuretoneStimulus[] CalculateOutputStageLevel(PuretoneStimulus[] input, int memory)
        {
            _parameters.CurrentMemory = memory;
            return _puretoneModel.ExecutePart<PuretoneStimulus[], PuretoneStimulus[]>(input, _parameters, "CalcAcousticOutput", "CalcAcousticOutput");
        }

        /// <summary>
        /// Runs from the microphone block through the fast-log-mean block and returns that
        /// 16-channel detector result.
        /// </summary>
        public Broadband16Stimulus CalculateInputToLevelDetect(Broadband80Stimulus input, int memory)
        {
            _parameters.CurrentMemory = memory;
            return _broadbandModel.ExecutePart<Broadband80Stimulus, ElectricalFirmwareModel.ModelOperand>(input, _parameters, "CalculateMicOutput", "CalcFastLogMeanBroadband").FastLogMean;
        }

        /// <summary>
        /// Returns one value for each of the 16 channel tones, the maximum over the columns of that
        /// tone's row in the detector matrix, whatever the input length.
        /// </summary>
        public PuretoneStimulus[] CalculateInputToLevelDetect(PuretoneStimulus[] input, int memory)
        {
            // The same 16 frequencies as ChannelCenterFrequencies.
            var tones = new int[] { 200, 500, 1000, 1500, 2000, 2500, 3000, 3500, 4000, 4500, 5000, 5500, 6000, 6500, 7000, 7500 };

            _parameters.CurrentMemory = memory;
            var fastLogMean = _puretoneModel.ExecutePart<PuretoneStimulus[], ElectricalFirmwareModel.ModelOperand>(input, _parameters, "CalculateMicOutput", "CalcFastLogMeanPuretone").PuretoneFastLogMean;
            var ret = new PuretoneStimulus[16];
            for (int i = 0; i < tones.Length; ++i)
            {
                ret[i] = new PuretoneStimulus(tones[i].PureTone(), 0);
                // With exactly 16 rows, row i belongs to tones[i].
                if (fastLogMean.GetLength(0) == tones.Length)
                {
                    float max = float.MinValue;
                    for (int j = 0; j < fastLogMean.GetLength(1); ++j)
                    {
                        max = Math.Max(max, fastLogMean[i, j]);
                    }
                    ret[i].Value = max;
                }
                else
                {
                    float max = float.MinValue;
                    // Otherwise rows are treated as 100 Hz steps from 100 Hz: 200 Hz gives row 1,
                    // 500 Hz row 4 and 7500 Hz row 74, so the matrix needs at least 75 rows.
                    int idx = tones[i] / 100 - 1;
                    for (int j = 0; j < fastLogMean.GetLength(1); ++j)
                    {
                        max = Math.Max(max, fastLogMean[idx, j]);
                    }
                    ret[i].Value = max;
                }
            }
            return ret;
        }

        /// <summary>
        /// Feeds one 1 kHz tone at CalibrationInputAt1KHz from the microphone block to the
        /// detector, takes the largest of the 16 channel values in row 0, and stores how far that
        /// value exceeds CalibrationOutputAt1Khz. Example: a maximum of 80 against a target of 75
        /// gives an adjustment of 5.
        /// </summary>
        private void Calibrate()
        {
            var outputLevels = _puretoneModel.ExecutePart<PuretoneStimulus[], ElectricalFirmwareModel.ModelOperand>(new [] { new PuretoneStimulus(Puretone._1KHz, Constants.CalibrationInputAt1KHz) }, _parameters, "CalculateMicOutput", "CalcFastLogMeanPuretone").PuretoneFastLogMean;
            // Wraps row 0 of the detector matrix as a 16-channel stimulus so Max can take the
            // largest channel.
            var lastResult = new Broadband16Stimulus(i => outputLevels[0, (int)i]);
            _parameters.CalibrationAdjustment = lastResult.Max() - Constants.CalibrationOutputAt1Khz;
        }

        /// <summary>
        /// Cleared only by the Instrument setter, so while it is valid the memory argument of later
        /// calls has no effect on the returned value.
        /// </summary>
        private bool _inputToLevelDetectCacheValid;
        private Broadband16Stimulus _inputToLevelDetectCache;

        /// <summary>
        /// On the first call, runs the 50 dB LTASS spectrum through the uncalibrated microphone
        /// stage and then the detectors, and caches, per channel, the reference level minus the
        /// detector level plus the calibration adjustment. Example: reference 40, detector 35 and
        /// adjustment 2 give 7.
        /// </summary>
        public float CalculateInputToLevelDetectForChannel(Broadband16 channel, int memory)
        {
            if (!_inputToLevelDetectCacheValid)
            {
                _parameters.CurrentMemory = memory;
                // CalculateInputStageLevel zeroes the calibration adjustment during its run, so
                // the microphone result is uncalibrated; the adjustment is added back on the
                // cached values below.
                var calcInputStageLevel = CalculateInputStageLevel(LTASSSpectrum50dB100Hz, memory);
                // Starts at the firmware-input block, taking the microphone-stage output as its
                // input.
                var calculateDetectorLevels = CalculateDetectorLevels(calcInputStageLevel);
                
                _inputToLevelDetectCache = new Broadband16Stimulus();
                for (int i = 0; i < Enumerator<Broadband16>.Length; ++i)
                {
                    _inputToLevelDetectCache[i] = LTASSSpectrum50dB500Hz[i] - calculateDetectorLevels[i] + _parameters.CalibrationAdjustment;
                }

                _inputToLevelDetectCacheValid = true;
            }
            return _inputToLevelDetectCache[(int)channel];
        }

        /// <summary>
        /// Runs only the firmware-input block and returns its FirmwareInput part minus the
        /// calibration adjustment in every band.
        /// </summary>
        public Broadband80Stimulus CalculateElectricalInputLevel(Broadband80Stimulus input, int memory)
        {
            _parameters.CurrentMemory = memory;
            var ret = _broadbandModel.ExecutePart<Broadband80Stimulus, ElectricalFirmwareModel.ModelOperand>(input, _parameters, "CalcFirmwareInputBroadband", "CalcFirmwareInputBroadband").FirmwareInput;
            return ret - _parameters.CalibrationAdjustment;
        }

        /// <summary>
        /// Pure-tone form: the firmware-input levels with the calibration adjustment subtracted
        /// from each tone.
        /// </summary>
        public PuretoneStimulus[] CalculateElectricalInputLevel(PuretoneStimulus[] input, int memory)
        {
            _parameters.CurrentMemory = memory;
            PuretoneStimulus[] electricalInputGain = _puretoneModel.ExecutePart<PuretoneStimulus[], ElectricalFirmwareModel.ModelOperand>(input, _parameters, "CalcFirmwareInputPuretone", "CalcFirmwareInputPuretone").PuretoneFirmwareInput;
            return electricalInputGain.Select(value => new PuretoneStimulus(value.Tone, value.Value - _parameters.CalibrationAdjustment)).ToArray();
        }

        /// <summary>
        /// Digital-stage gain per tone: computes the microphone output, then from that output both
        /// the firmware input and the firmware output, and returns output minus input.
        /// UseActualMicrophoneResponseCalibration stays on for all three runs.
        /// </summary>
        public PuretoneStimulus[] CalculateDigitalStageGainForSpeechAcousticTranslation(PuretoneStimulus[] input, int memory)
        {
            _parameters.CurrentMemory = memory;
            _parameters.UseActualMicrophoneResponseCalibration = true;
            // The microphone block changes the caller's array in place, so micOutput refers to
            // that same array.
            PuretoneStimulus[] micOutput = _puretoneModel.ExecutePart<PuretoneStimulus[], PuretoneStimulus[]>(input, _parameters, "CalculateMicOutput", "CalculateMicOutput");
            PuretoneStimulus[] firmwareInput = _puretoneModel.ExecutePart<PuretoneStimulus[], ElectricalFirmwareModel.ModelOperand>(micOutput, _parameters, "CalcFirmwareInputPuretone", "CalcFirmwareInputPuretone").PuretoneFirmwareInput;
            // Starts at the firmware-input block and ends at the firmware-output block, so the
            // difference taken below spans the firmware processing.
            PuretoneStimulus[] firmwareOutput = _puretoneModel.ExecutePart<PuretoneStimulus[], PuretoneStimulus[]>(micOutput, _parameters, "CalcFirmwareInputPuretone", "CalcFirmwareOutputPuretone");
            _parameters.UseActualMicrophoneResponseCalibration = false;
            return firmwareOutput.Subtract(firmwareInput);
        }

        /// <summary>
        /// Gets the electrical input gain by running the firmware-input block on a default
        /// stimulus, subtracts that gain from the input in every band, and runs the result from the
        /// firmware-input block to the 16-channel detector output.
        /// </summary>
        public Broadband16Stimulus CalculateFirmwareInputToDetectorLevel(Broadband80Stimulus input, int memory)
        {
            _parameters.CurrentMemory = memory;
            var electricalInputGain = _broadbandModel.ExecutePart<Broadband80Stimulus, ElectricalFirmwareModel.ModelOperand>(new Broadband80Stimulus(), _parameters, "CalcFirmwareInputBroadband", "CalcFirmwareInputBroadband").FirmwareInput;
            var newInput = input - electricalInputGain;
            return _broadbandModel.ExecutePart<Broadband80Stimulus, ElectricalFirmwareModel.ModelOperand>(newInput, _parameters, "CalcFirmwareInputBroadband", "CalcFastLogMeanBroadband").FastLogMean;
        }

        /// <summary>
        /// Here the electrical input gain comes from the actual input, and the result for each tone
        /// is its largest value across the 16 detector channels.
        /// </summary>
        public PuretoneStimulus[] CalculateFirmwareInputToDetectorLevel(PuretoneStimulus[] input, int memory)
        {
            _parameters.CurrentMemory = memory;
            PuretoneStimulus[] electricalInputGain = _puretoneModel.ExecutePart<PuretoneStimulus[], ElectricalFirmwareModel.ModelOperand>(input, _parameters, "CalcFirmwareInputPuretone", "CalcFirmwareInputPuretone").PuretoneFirmwareInput;

            //Subtract the electrical gain to get the result of the detectors
            IEnumerable<PuretoneStimulus> detectorLevels = Enumerable.Range(0, input.Length).Select(idx => new PuretoneStimulus(input[idx].Tone, input[idx].Value - electricalInputGain[idx].Value));

            // Row i of the matrix matches input tone i, which the loop below relies on.
            var fastLogMean = _puretoneModel.ExecutePart<PuretoneStimulus[], ElectricalFirmwareModel.ModelOperand>(detectorLevels.ToArray(), _parameters, "CalcFirmwareInputPuretone", "CalcFastLogMeanPuretone").PuretoneFastLogMean;
            var ret = new PuretoneStimulus[input.Length];
            for (int i = 0; i < input.Length; ++i)
            {
                float max = 0;
                for (int j = 0; j < Enumerator<Broadband16>.Length; ++j)
                {
                    max = Math.Max(max, fastLogMean[i, j]);
                }
                ret[i] = new PuretoneStimulus(input[i].Tone, max);
            }

            return ret;
        }

        /// <summary>
        /// Removes the electrical input gain, runs from the firmware-input block to the
        /// receiver-input block, then adds receiver sensitivity and a fixed 74 to every band.
        /// </summary>
        public Broadband80Stimulus CalculateFirmwareInputToHearingInstrumentOutputLevel(Broadband80Stimulus input, int memory)
        {
            _parameters.CurrentMemory = memory;

            var electricalInputGain = _broadbandModel.ExecutePart<Broadband80Stimulus, ElectricalFirmwareModel.ModelOperand>(new Broadband80Stimulus(), _parameters, "CalcFirmwareInputBroadband", "CalcFirmwareInputBroadband").FirmwareInput;
            var newInput = input - electricalInputGain;
            var outputExcludingTelMic = _broadbandModel.ExecutePart<Broadband80Stimulus, Broadband80Stimulus>(newInput, _parameters, "CalcFirmwareInputBroadband", "CalcReceiverInputBroadband");
            return outputExcludingTelMic + _parameters.ReceiverSensitivity + 74;
        }

        /// <summary>
        /// Pure-tone form: the gain is computed from the actual input and removed per tone before
        /// the run.
        /// </summary>
        public PuretoneStimulus[] CalculateFirmwareInputToHearingInstrumentOutputLevel(PuretoneStimulus[] input, int memory)
        {
            _parameters.CurrentMemory = memory;
            PuretoneStimulus[] electricalInputGain = _puretoneModel.ExecutePart<PuretoneStimulus[], ElectricalFirmwareModel.ModelOperand>(input, _parameters, "CalcFirmwareInputPuretone", "CalcFirmwareInputPuretone").PuretoneFirmwareInput;
            var newInput = input.Select((value, index) => new PuretoneStimulus(value.Tone, value.Value - electricalInputGain[index].Value)).ToArray();
            var output = _puretoneModel.ExecutePart<PuretoneStimulus[], PuretoneStimulus[]>(newInput, _parameters, "CalcFirmwareInputPuretone", "CalcReceiverInputPuretone");
            for (int i = 0; i < output.Length; ++i)
            {
                // Adds the receiver sensitivity for each output tone plus the same fixed 74 as the
                // broadband form.
                output[i].Value += _parameters.ReceiverSensitivity.Data[(int)output[i].Tone] + 74;
            }
            return output;
        }

        /// <summary>
        /// Runs the firmware-input block through the receiver-input block on the given spectrum.
        /// </summary>
        public Broadband80Stimulus CalculateElectricalGain(Broadband80Stimulus input, int memory)
        {
            _parameters.CurrentMemory = memory;
            return _broadbandModel.ExecutePart<Broadband80Stimulus, Broadband80Stimulus>(input, _parameters, "CalcFirmwareInputBroadband", "CalcReceiverInputBroadband");
        }

        public PuretoneStimulus[] CalculateElectricalGain(PuretoneStimulus[] input, int memory)
        {
            _parameters.CurrentMemory = memory;
            return _puretoneModel.ExecutePart<PuretoneStimulus[], PuretoneStimulus[]>(input, _parameters, "CalcFirmwareInputPuretone", "CalcReceiverInputPuretone");
        }

        /// <summary>
        /// Built from parameters and a default-input run of the firmware-input block: microphone
        /// sensitivity minus the reference constant, plus electrical input gain, minus the
        /// calibration adjustment, in every band.
        /// </summary>
        public Broadband80Stimulus CalculateMicrophonePlusElectricalInputGain(Broadband80Stimulus input, int memory)
        {
            _parameters.CurrentMemory = memory;
            var electricalInputGain = _broadbandModel.ExecutePart<Broadband80Stimulus, ElectricalFirmwareModel.ModelOperand>(new Broadband80Stimulus(), _parameters, "CalcFirmwareInputBroadband", "CalcFirmwareInputBroadband").FirmwareInput;
            return _parameters.MicrophoneSensitivity - Constants.MicLevelUsedToMeasuredbV + electricalInputGain - _parameters.CalibrationAdjustment;
        }

        /// <summary>
        /// Every call throws NotSupportedException and does not touch the parameters.
        /// </summary>
        [SuppressMessage("Zenrovio.Security", "SecurityErrors", Justification = "Exeption is fine in this situation")]
        public Broadband80Stimulus CalculateElectricalInputToLevelDetectGainForSpeechAcousticTranslation(Broadband80Stimulus input, int memory)
        {
            throw new NotSupportedException("This ModelCalculationType is not supported. Please contact Jordan Miller or Casey Brown if you need this model calculation");
        }

        /// <summary>
        /// Reconstructs a microphone output spectrum from 16 detector levels, runs it through the
        /// firmware-input block, and then continues from the firmware-output block to the receiver
        /// input. The given per-channel gain in dB replaces the gain that the firmware stage would
        /// otherwise compute.
        /// </summary>
        public void CalculateMicrophoneOutputAndReceiverInput(Broadband16Stimulus detectorLevels, Broadband16Stimulus gain, int memory,
                                                              out Broadband80Stimulus micOutput, out Broadband80Stimulus receiverInput)
        {
            _parameters.CurrentMemory = memory;
            // Iterative inversion; see CalculateMicrophoneOutputLevelFromDetectorLevel. Its result
            // already includes the calibration adjustment.
            micOutput = CalculateMicrophoneOutputLevelFromDetectorLevel(detectorLevels);

            var modelOperand = _broadbandModel.ExecutePart<Broadband80Stimulus, ElectricalFirmwareModel.ModelOperand>(micOutput, _parameters, "CalcFirmwareInputBroadband", "CalcFirmwareInputBroadband");
            // The operand keeps the firmware-input values from the run above and sets
            // SteadyStateGainPower to 10^(gain/20); for example, 20 dB gives 10.
            receiverInput =
                _broadbandModel.ExecutePart<ElectricalFirmwareModel.ModelOperand, Broadband80Stimulus>(new ElectricalFirmwareModel.ModelOperand(){
                        SteadyStateGainPower = VectorMath.Pow(10, gain * 0.05f),
                        FirmwareInput = modelOperand.FirmwareInput,
                        FirmwareInputPower = modelOperand.FirmwareInputPower,
                        FirmwareInputPowerFiner = modelOperand.FirmwareInputPowerFiner},
                    _parameters, "CalcFirmwareOutputBroadband", "CalcReceiverInputBroadband");
            // Removes the calibration adjustment that the reconstructed microphone output carried.
            receiverInput = receiverInput - _parameters.CalibrationAdjustment;
        }

        /// <summary>
        /// Sums, for one tone, microphone sensitivity, electrical gain at a 50 dB input,
        /// receiver-input gain and acoustic-output gain, with acoustic saturation off. Example: 10
        /// + 5 + 3 + 90 gives 108.
        /// </summary>
        public float CalculateFullAnalogWithoutSaturationConsideration(Puretone frequency, int memory)
        {
            _parameters.CurrentMemory = memory;
            var micSensitivity = _parameters.MicrophoneSensitivity[(int)frequency] - Constants.MicLevelUsedToMeasuredbV;
            const float inputToMicLevel = 50f;
            var powerAtMic = inputToMicLevel + micSensitivity;
            // Firmware-input level for the tone when it arrives at the microphone-referred level
            // powerAtMic.
            var dspInput = _puretoneModel.ExecutePart<PuretoneStimulus[], ElectricalFirmwareModel.ModelOperand>(new [] { new PuretoneStimulus(frequency, powerAtMic) }, _parameters, "CalcFirmwareInputPuretone", "CalcFirmwareInputPuretone").PuretoneFirmwareInput[0];
            // Subtracting the arriving level and the calibration adjustment leaves only the
            // firmware-input gain.
            var electricalGain = dspInput.Value - powerAtMic - _parameters.CalibrationAdjustment;
            var receiverInput = _puretoneModel.ExecutePart<PuretoneStimulus[], PuretoneStimulus[]>(new[] { new PuretoneStimulus(frequency, 0) }, _parameters, "CalcReceiverInputPuretone", "CalcReceiverInputPuretone")[0];
            // Saturation is switched off only for the acoustic-output run and restored right after
            // it.
            var saturation = _parameters.LimitToSaturation;
            _parameters.LimitToSaturation = false;
            var acousticOutput = _puretoneModel.ExecutePart<PuretoneStimulus[], PuretoneStimulus[]>(new[] { new PuretoneStimulus(frequency, 0) }, _parameters, "CalcAcousticOutput", "CalcAcousticOutput")[0];
            _parameters.LimitToSaturation = saturation;
            return micSensitivity + electricalGain + receiverInput.Value + acousticOutput.Value;
        }

        /// <summary>
        /// Per-channel cache cleared by the Instrument setter; once filled, it is returned without
        /// recalculation.
        /// </summary>
        private Broadband16Stimulus _hiOutputLevelMinOclThreshold_dbSPL;
        /// <summary>
        /// Temporarily turns off directionality and roll-off, sets every channel's OCL threshold to
        /// the firmware minimum with fixed gain and compression values, and plays a 110 dB tone at
        /// each channel frequency through the whole pipeline at memory 0. It caches the outputs and
        /// restores the saved settings in finally.
        /// </summary>
        public float CalculateHiOutputLevelMinOclThreshold_dBSPL(Broadband16 channel)
        {
            var length = Enumerator<Broadband16>.Length;
            var cachedValue = _hiOutputLevelMinOclThreshold_dbSPL;

            if(cachedValue != null)
            {
                return cachedValue[(int)channel];
            }

            bool staticDirectionalityEnable, directionalLowFrequencyRollOffEnable;
            // Snapshots of the per-channel values that are overwritten below, so finally can put
            // them back.
            var oclThreshold = new float[length];
            var gainAtCompression = new float[length];
            var gainAtExpansion = new float[length];
            var sliderShaping = new float[length];
            var slopeOfCompression = new float[length];

            staticDirectionalityEnable = _parameters.StaticDirectionalityEnable;
            directionalLowFrequencyRollOffEnable = _parameters.DirectionalLowFrequencyRollOffEnable;
            for (int i = 0; i < length; ++i)
            {
                oclThreshold[i] = _parameters.OCLThreshold[i];
                gainAtCompression[i] = _parameters.GainAtCompression[i];
                gainAtExpansion[i] = _parameters.GainAtExpansion[i];
                sliderShaping[i] = _parameters.SliderShaping[i];
                slopeOfCompression[i] = _parameters.SlopeOfCompression[i];
            }
            int volumeControl = _parameters.VolumeControlIndex;

            _parameters.StaticDirectionalityEnable = false;
            _parameters.DirectionalLowFrequencyRollOffEnable = false;
            // The minimum allowed OCL threshold is read for index 0 and then applied to every
            // channel.
            var minGainINdB = (float)_instrument.FirmwareData.GetMinValue(MemoryTypeID.M4000Active, ParamIdentifier.OCLThreshold, 0);
            for (int i = 0; i < length; ++i)
            {
                // Each Set passes true as its last argument; the only false is the final restore
                // call in finally.
                _parameters.Set(ParamIdentifier.OCLThreshold, MemoryTypeID.M4000Active, i, minGainINdB, true);
                _parameters.Set(ParamIdentifier.Gain, MemoryTypeID.M4000Active, i, 20.0f, true);
                _parameters.Set(ParamIdentifier.TKLowPart, MemoryTypeID.M4000Active, i, 20.0f, true);
                _parameters.Set(ParamIdentifier.TcCompression1a, MemoryTypeID.M4000Active, i, 0.0f, true);
                _parameters.Set(ParamIdentifier.RcSlopeNoiseReduction, MemoryTypeID.M4000Active, i, 1.0f, true);
            }
            _parameters.Set(ParamIdentifier.VolumeControl, MemoryTypeID.M4000Active, 0, 21.0f, true);
            try
            {
                //So, it seems at present (more precisely, for Mojave), that you might have to adjust the test stimulus if the Acoustic width of the PA filter is changed in an FS.
                var calcAcousticOutput = CalculateAcousticOutput(Enumerator<Broadband16>.Values.Select((Broadband16 c) => new PuretoneStimulus(c.Frequency().PureTone(), 110)).ToArray(), 0);
                // One tone per channel in Broadband16 order, so output i is the level for channel
                // i.
                _hiOutputLevelMinOclThreshold_dbSPL = new Broadband16Stimulus(calcAcousticOutput.Select(value => value.Value), null);
            }
            finally
            {
                // Runs even when the calculation throws, so the saved flags and channel values are
                // written back.
                _parameters.StaticDirectionalityEnable = staticDirectionalityEnable;
                _parameters.DirectionalLowFrequencyRollOffEnable = directionalLowFrequencyRollOffEnable;
                for (int i = 0; i < length; ++i)
                {
                    _parameters.Set(ParamIdentifier.OCLThreshold, MemoryTypeID.M4000Active, i, oclThreshold[i], true);
                    _parameters.Set(ParamIdentifier.Gain, MemoryTypeID.M4000Active, i, gainAtExpansion[i], true);
                    _parameters.Set(ParamIdentifier.TKLowPart, MemoryTypeID.M4000Active, i, gainAtCompression[i], true);
                    _parameters.Set(ParamIdentifier.TcCompression1a, MemoryTypeID.M4000Active, i, sliderShaping[i], true);
                    _parameters.Set(ParamIdentifier.RcSlopeNoiseReduction, MemoryTypeID.M4000Active, i, slopeOfCompression[i], false); //No need to recalucate; we are exiting anyway.
                }
                _parameters.Set(ParamIdentifier.VolumeControl, MemoryTypeID.M4000Active, 0, volumeControl, true); //We don't know what the client had the volume set at....nor will the they know what it actually was at:
            }

            // The cache was filled in try; if that had thrown, the exception would leave before
            // this line.
            return _hiOutputLevelMinOclThreshold_dbSPL[(int)channel];
        }

        /// <summary>
        /// Sets memory 0, turns off directionality and low-frequency roll-off, and sets per channel
        /// the maximum receiver volume, gain and TK of 20, TC 0 and noise-reduction slope 1. It
        /// then plays a 50 dB tone at the channel's center and returns output minus 50 minus 20.
        /// Example: an output of 95 gives 95 - 50 - 20 = 25. Saved values are restored in finally.
        /// </summary>
        public float CalculateGainAtCompressionThresholdAcousticToDigitalDifference(Broadband16 channel)
        {
            // Temporaries are created before try so finally can read them even if an exception
            // happens before they are filled.
            bool staticDirectionalityEnableTemp = false, dlfroEnableTemp = false;
            Broadband16StimulusDouble receiverVolumeTemp = new Broadband16StimulusDouble(), gainTemp = new Broadband16StimulusDouble(), tkHeadroomTemp = new Broadband16StimulusDouble(),
                trk1Temp = new Broadband16StimulusDouble(), nrcifacTemp = new Broadband16StimulusDouble();

            try
            {
                _parameters.CurrentMemory = 0;
                // The maximum allowed receiver volume is read for index 0 and then applied to
                // every channel.
                double receiverVolume = _instrument.FirmwareData.GetMaxValue(MemoryTypeID.M4000Active, ParamIdentifier.ReceiverVolume, 0);
                // Each existence check saves and clears the flag; the second uses || so the saved
                // value stays true if either step saw it set.
                if (_instrument.FirmwareData.ParamExists(MemoryTypeID.M4000Active, ParamIdentifier.DirectionalityMicMode, 0))
                {
                    staticDirectionalityEnableTemp = _parameters.StaticDirectionalityEnable;
                    _parameters.StaticDirectionalityEnable = false;
                }
                // There's an anolumous Directional parameter in the Chambertin firmware calibration bank (0x5000-0x8000)
                // Always turn off directionality for this calculation regardless of the Instrument config.
                if (_instrument.FirmwareData.ParamExists(MemoryTypeID.M4000Active, ParamIdentifier.DirectionalMicMode, 0))
                {
                    staticDirectionalityEnableTemp = staticDirectionalityEnableTemp || _parameters.StaticDirectionalityEnable;
                    _parameters.StaticDirectionalityEnable = false;
                }
                // Saved and cleared whatever the parameter checks return.
                dlfroEnableTemp = _parameters.DirectionalLowFrequencyRollOffEnable;
                _parameters.DirectionalLowFrequencyRollOffEnable = false;

                for (int channelID = 0; channelID < Enumerator<Broadband16>.Length; ++channelID)
                {
                    // Old values are read from the instrument, not from the parameters object,
                    // before being overwritten through the parameters.
                    nrcifacTemp[channelID] = _instrument.GetParamValue(MemoryTypeID.M4000Active, ParamIdentifier.RcSlopeNoiseReduction, channelID);
                    _parameters.Set(ParamIdentifier.RcSlopeNoiseReduction, MemoryTypeID.M4000Active, channelID, 1, true);

                    receiverVolumeTemp[channelID] = _instrument.GetParamValue(MemoryTypeID.M4000Active, ParamIdentifier.ReceiverVolume, channelID);
                    _parameters.Set(ParamIdentifier.ReceiverVolume, MemoryTypeID.M4000Active, channelID, (float)receiverVolume, true);

                    gainTemp[channelID] = _instrument.GetParamValue(MemoryTypeID.M4000Active, ParamIdentifier.Gain, channelID);
                    _parameters.Set(ParamIdentifier.Gain, MemoryTypeID.M4000Active, channelID, 20, true);
                    
                    tkHeadroomTemp[channelID] = _instrument.GetParamValue(MemoryTypeID.M4000Active, ParamIdentifier.TKLowPart, channelID);
                    _parameters.Set(ParamIdentifier.TKLowPart, MemoryTypeID.M4000Active, channelID, 20, true);
                    
                    trk1Temp[channelID] = _instrument.GetParamValue(MemoryTypeID.M4000Active, ParamIdentifier.TcCompression1a, channelID);
                    _parameters.Set(ParamIdentifier.TcCompression1a, MemoryTypeID.M4000Active, channelID, 0.0f, true);
                }
                
                // Calculate the acoustic output by giving a target compression thresold
                PuretoneStimulus calcAcousticOutput = CalculateAcousticOutput(new[] {new PuretoneStimulus(ChannelCenterFrequencies[(int)channel].PureTone(), 50)}, memory: 0)[0];

                // Reciprocal calculation to find the difference between the gain provided and the resulting acoustic power.
                var difference = calcAcousticOutput.Value - 50.0f;

                // For other architectures, this would be 20.But our KNs start 6 dB 'early'.        
                return difference - 20.0f;
            }
            finally
            {
                // Restores the saved flags and each channel's five saved values, whether the
                // calculation returned or threw.
                _parameters.StaticDirectionalityEnable = staticDirectionalityEnableTemp;
                _parameters.DirectionalLowFrequencyRollOffEnable = dlfroEnableTemp;
                for (int channelID = 0; channelID < Enumerator<Broadband16>.Length; ++channelID)
                {
                    _parameters.Set(ParamIdentifier.RcSlopeNoiseReduction, MemoryTypeID.M4000Active, channelID, (float)nrcifacTemp[channelID], true);
                    _parameters.Set(ParamIdentifier.ReceiverVolume, MemoryTypeID.M4000Active, channelID, (float)receiverVolumeTemp[channelID], true);
                    _parameters.Set(ParamIdentifier.Gain, MemoryTypeID.M4000Active, channelID, (float)gainTemp[channelID], true);
                    _parameters.Set(ParamIdentifier.TKLowPart, MemoryTypeID.M4000Active, channelID, (float)tkHeadroomTemp[channelID], true);
                    _parameters.Set(ParamIdentifier.TcCompression1a, MemoryTypeID.M4000Active, channelID, (float)trk1Temp[channelID], true);
                }
            }
        }

        /// <summary>
        /// Runs from the firmware-input block through the receiver-input block for the given
        /// memory.
        /// </summary>
        public Broadband80Stimulus CalculateFirmwareInputToReceiverInput(Broadband80Stimulus input, int memory)
        {
            _parameters.CurrentMemory = memory;
            return _broadbandModel.ExecutePart<Broadband80Stimulus, Broadband80Stimulus>(input, _parameters, "CalcFirmwareInputBroadband", "CalcReceiverInputBroadband");
        }

        public PuretoneStimulus[] CalculateFirmwareInputToReceiverInput(PuretoneStimulus[] input, int memory)
        {
            _parameters.CurrentMemory = memory;
            return _puretoneModel.ExecutePart<PuretoneStimulus[], PuretoneStimulus[]>(input, _parameters, "CalcFirmwareInputPuretone", "CalcReceiverInputPuretone");
        }

        /// <summary>
        /// Does not set CurrentMemory, so the result uses whatever memory an earlier call left in
        /// the parameters.
        /// </summary>
        public Broadband16Stimulus CalculateDetectorLevels(Broadband80Stimulus input)
        {
            return _broadbandModel.ExecutePart<Broadband80Stimulus, ElectricalFirmwareModel.ModelOperand>(input, _parameters, "CalcFirmwareInputBroadband", "CalcFastLogMeanBroadband").FastLogMean;
        }

        /// <summary>
        /// Like CalculateDetectorLevels, runs with the current memory and adds no calibration step.
        /// </summary>
        public Broadband80Stimulus CalculateReceiverInput(Broadband80Stimulus input)
        {
            return _broadbandModel.ExecutePart<Broadband80Stimulus, Broadband80Stimulus>(input, _parameters, "CalcFirmwareInputBroadband", "CalcReceiverInputBroadband");
        }

        /// <summary>
        /// Inverts the detector stage: spreads the 16 levels to 80 bands, removes the electrical
        /// input gain, then repeatedly runs the detectors and shifts every band by the dB gap
        /// between target total power and detected total power. It stops after 10 passes or once
        /// the gap is no longer above 0.01 dB.
        /// </summary>
        public Broadband80Stimulus CalculateMicrophoneOutputLevelFromDetectorLevel(Broadband16Stimulus detectorLevels)
        {
            // The true argument is passed through to ToBroadband80 unchanged.
            Broadband80Stimulus currentMic = detectorLevels.ToBroadband80(true);
            // The electrical input gain is taken from a default-input run and removed so the first
            // guess is referred back to the microphone side.
            Broadband80Stimulus electricalInputGain = _broadbandModel.ExecutePart<Broadband80Stimulus, ElectricalFirmwareModel.ModelOperand>(new Broadband80Stimulus(), _parameters, "CalcFirmwareInputBroadband", "CalcFirmwareInputBroadband").FirmwareInput;
            currentMic -= electricalInputGain; ;

            // Despite its name, the variable holds summed linear power until the next line
            // converts it to dB.
            float currentPowerINdB = VectorMath.Pow(10, detectorLevels * 0.1f).Sum();

            // The 1e-10 keeps the logarithm finite when every level is far below zero dB.
            currentPowerINdB = 10 * (float)Math.Log10(currentPowerINdB + 1e-10f);
            float errorPowerINdB = float.MaxValue;
            uint i = 0;
            // i++ < 10 allows at most 10 passes; a gap of 0.01 dB or less, including a negative
            // one, ends the loop.
            while (i++ < 10 && errorPowerINdB > 0.01f)
            {
                var calPeakwFDI = CalculateDetectorLevels(currentMic);

                // Example: a target total of 60 dB and a detected total of 57 dB give a gap of +3,
                // and every band is raised by 3 dB.
                errorPowerINdB = -10 * (float)Math.Log10(VectorMath.Pow(10, calPeakwFDI * 0.1f).Sum() + 1e-10f) + currentPowerINdB;
                currentMic += errorPowerINdB;
            }

            // The calibration adjustment is added so the result matches the calibrated microphone
            // stage.
            return currentMic + _parameters.CalibrationAdjustment;
        }

        /// <summary>
        /// Runs from the microphone block to the receiver-input block; the microphone block changes
        /// the caller's array in place.
        /// </summary>
        public PuretoneStimulus[] CalculateMicrophoneInputToReceiverInput(PuretoneStimulus[] inputs, int memory)
        {
            _parameters.CurrentMemory = memory;
            return _puretoneModel.ExecutePart<PuretoneStimulus[], PuretoneStimulus[]>(inputs, _parameters, "CalculateMicOutput", "CalcReceiverInputPuretone");
        }
        
        /// <summary>
        /// Generic slice runner: block names pick the start and end, and the type arguments must
        /// match what those blocks take and return. RequestedFrequencies stays set on the shared
        /// parameters after the call.
        /// </summary>
        public TOut2 ExecutePartBroadband<TIn2, TOut2>(TIn2 data, string startBlock, string endBlock, int memory, int[] frequencies)
        {
            _parameters.CurrentMemory = memory;
            _parameters.RequestedFrequencies = frequencies;
            return _broadbandModel.ExecutePart<TIn2, TOut2>(data, _parameters, startBlock, endBlock);
        }

        /// <summary>
        /// Same as ExecutePartBroadband, but on the pure-tone pipeline and without setting
        /// RequestedFrequencies.
        /// </summary>
        public TOut2 ExecutePartPuretone<TIn2, TOut2>(TIn2 data, string startBlock, string endBlock, int memory)
        {
            _parameters.CurrentMemory = memory;
            return _puretoneModel.ExecutePart<TIn2, TOut2>(data, _parameters, startBlock, endBlock);
        }

        /// <summary>
        /// Straight-line interpolation between two points, with the x values optionally replaced by
        /// their natural logs. Example, linear: (100, 10) and (200, 20) at 150 give 15.
        /// Logarithmic: (100, 10) and (1000, 20) at about 316 also give 15, its log midpoint. An
        /// xInside outside the pair is extrapolated, not rejected.
        /// </summary>
        internal static float LinearlyInterpolateValues(float xLower, float yLower, float xUpper, float yUpper, float xInside, InterpolationMode interpolationMode)
        {
            if (xUpper <= xLower)
            {
                throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "xUpper (={0}) must be greater than xLower (={1})", xUpper, xLower));
            }
            // Logarithms need positive arguments, so all three x values are checked before
            // conversion.
            if (interpolationMode == InterpolationMode.LogarithmicAbscissa)
            {
                if (xLower <= 0.0)
                {
                    throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "xLower (={0}) must be greater than zero", xLower));
                }
                if (xUpper <= 0.0)
                {
                    throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "xUpper (={0}) must be greater than zero", xUpper));
                }
                if (xInside <= 0.0)
                {
                    throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "xInside (={0}) must be greater than zero", xInside));
                }
                // The base of the logarithm cancels in the slope ratio, so the natural log gives
                // the same result as log10.
                xLower = (float)Math.Log(xLower);
                xUpper = (float)Math.Log(xUpper);
                xInside = (float)Math.Log(xInside);
            }
            var deltaY = yUpper - yLower;
            var deltaX = xUpper - xLower;
            var yValue = yLower + ((deltaY / deltaX) * (xInside - xLower));
            return yValue;
        }

        /// <summary>
        /// For each x, finds the tabulated keys on either side and interpolates between their
        /// values. Every x must be at least the first key and below the last key; otherwise one of
        /// the indexes falls outside the list and the indexer throws.
        /// </summary>
        internal static float[] LinearlyInterpolateCurve(SortedList<float, float> tabulatedCurveData, float[] xValues, InterpolationMode interpolationMode)
        {
            var yValues = new float[xValues.Length];
            var tabulatedFrequencySubset = new float[tabulatedCurveData.Count];
            // The keys are copied to an array so Array.BinarySearch can be used on them.
            tabulatedCurveData.Keys.CopyTo(tabulatedFrequencySubset, 0);

            for (var i = 0; i < xValues.Length; i++)
            {
                int indexLower;
                var binarySearchIndex = Array.BinarySearch(tabulatedFrequencySubset, xValues[i]);
                if (binarySearchIndex < 0)
                {
                    // A miss returns the complement of the insertion index, so ~result - 1 is the
                    // key just below x. Example: keys 63, 80, 100 and x = 90 give an insertion
                    // index of 2, so indexLower is 1 (key 80).
                    indexLower = ~binarySearchIndex - 1;
                }
                else
                {
                    // On an exact hit the interval starts at that key, so the result equals its
                    // tabulated value.
                    indexLower = binarySearchIndex;
                }
                var indexUpper = indexLower + 1;

                var xLower = tabulatedCurveData.Keys[indexLower];
                var yLower = tabulatedCurveData.Values[indexLower];
                var xUpper = tabulatedCurveData.Keys[indexUpper];
                var yUpper = tabulatedCurveData.Values[indexUpper];
                var xInside = xValues[i];
                yValues[i] = LinearlyInterpolateValues(xLower, yLower, xUpper, yUpper, xInside, interpolationMode);
            }
            return yValues;
        }

        /// <summary>
        /// Builds the 80-band reference spectrum: it interpolates the tabulated curve on a
        /// log-frequency axis at 100 to 8000 Hz, then adds the per-band correction table, subtracts
        /// 70 and adds 50. Example at 1000 Hz: 53.7 - 3.632 - 70 + 50 = 30.068 dB.
        /// </summary>
        private static float[] Get50dBLTASS100HzSpectrum()
        {
            var fequencies = new List<int>();
            // 100 to 8000 Hz in 100 Hz steps gives 80 frequencies, the length the correction table
            // and the Broadband80Stimulus expect.
            for (var i = 100; i <= 8000; i += 100)
            {
                fequencies.Add(i);
            }
            var tabulatedFrequencies = fequencies.ToArray();

            var lTASSStandardOutputCurve60dB63HzTo10kHz = new SortedList<float, float>(25);
            lTASSStandardOutputCurve60dB63HzTo10kHz.Add(63, 38.6f);
            lTASSStandardOutputCurve60dB63HzTo10kHz.Add(80, 43.5f);
            lTASSStandardOutputCurve60dB63HzTo10kHz.Add(100, 55.5f);
            lTASSStandardOutputCurve60dB63HzTo10kHz.Add(125, 56.6f);
            lTASSStandardOutputCurve60dB63HzTo10kHz.Add(160, 57.8f);
            lTASSStandardOutputCurve60dB63HzTo10kHz.Add(200, 58.9f);
            lTASSStandardOutputCurve60dB63HzTo10kHz.Add(250, 59.8f);
            lTASSStandardOutputCurve60dB63HzTo10kHz.Add(315, 60.9f);
            lTASSStandardOutputCurve60dB63HzTo10kHz.Add(400, 62.1f);
            lTASSStandardOutputCurve60dB63HzTo10kHz.Add(500, 62.1f);
            lTASSStandardOutputCurve60dB63HzTo10kHz.Add(630, 60.5f);
            lTASSStandardOutputCurve60dB63HzTo10kHz.Add(800, 56.8f);
            lTASSStandardOutputCurve60dB63HzTo10kHz.Add(1000, 53.7f);
            lTASSStandardOutputCurve60dB63HzTo10kHz.Add(1250, 53.0f);
            lTASSStandardOutputCurve60dB63HzTo10kHz.Add(1600, 52.0f);
            lTASSStandardOutputCurve60dB63HzTo10kHz.Add(2000, 48.7f);
            lTASSStandardOutputCurve60dB63HzTo10kHz.Add(2500, 48.1f);
            lTASSStandardOutputCurve60dB63HzTo10kHz.Add(3150, 46.8f);
            lTASSStandardOutputCurve60dB63HzTo10kHz.Add(4000, 45.6f);
            lTASSStandardOutputCurve60dB63HzTo10kHz.Add(5000, 44.5f);
            lTASSStandardOutputCurve60dB63HzTo10kHz.Add(6300, 44.3f);
            lTASSStandardOutputCurve60dB63HzTo10kHz.Add(8000, 43.7f);
            lTASSStandardOutputCurve60dB63HzTo10kHz.Add(10000, 43.4f);

            // Source: FM257 (FM446) FIgure 24 (pg. 19).  Normalized by 70.
            const float convenientDriftOfKEMAR100Hz = +50;
            // The two constants together lower every band by 20 dB.
            const float convenientChangeOfDeviceForAshaLevel = 70;

            // Float copy of the frequencies for the interpolator; every value lies between the
            // first key (63) and the last key (10000), as LinearlyInterpolateCurve requires.
            float[] frequenciesPaddedTo8kHz = new float[tabulatedFrequencies.Length];
            for (var i = 0; i < tabulatedFrequencies.Length; i++)
            {
                frequenciesPaddedTo8kHz[i] = tabulatedFrequencies[i];
            }

            // Log abscissa, so points between the 1/3-octave keys are placed by frequency ratio
            // rather than by Hz difference.
            var lTASSStandardOutputCurve60dB100HzSpaced80HzTo8kHz = LinearlyInterpolateCurve(lTASSStandardOutputCurve60dB63HzTo10kHz, frequenciesPaddedTo8kHz, InterpolationMode.LogarithmicAbscissa);
            var broadbandHA2RealEarFromFM257FM446_100HzTo8kHzSpaced = new float[]
                                                                      {
                                                                          6.368f, 3.368f, 1.499f, 0.368f, -0.632f, -1.401f, -2.044f, -2.632f, -3.132f, -3.632f, -4.032f, -4.432f, -4.775f, -5.06f, -5.346f, -5.632f,
                                                                          -5.882f, -6.132f, -6.382f, -6.632f, -6.832f, -7.032f, -7.232f, -7.432f, -7.632f, -7.786f, -7.939f, -8.093f,
                                                                          -8.247f, -8.401f, -8.555f, -8.691f, -8.808f, -8.926f, -9.044f, -9.161f, -9.279f, -9.34f, -9.514f, -9.632f,
                                                                          -9.732f, -9.832f, -9.932f, -10.032f, -10.132f, -10.232f, -10.332f, -10.432f, -10.532f, -10.632f, -10.709f,
                                                                          -10.786f, -10.862f, -10.939f, -11.016f, -11.093f, -11.17f, -11.247f, -11.324f, -11.401f, -11.478f,
                                                                          -11.555f, -11.632f, -11.691f, -11.749f, -11.808f, -11.867f, -11.926f, -11.985f, -12.044f, -12.102f,
                                                                          -12.161f, -12.22f, -12.279f, -12.338f, -12.396f, -12.455f, -12.514f, -12.573f, -12.632f,
                                                                      };

            float[] combinedTabulatedDriftCurveDataFrom100HzTo8kHzSpaced = new float[tabulatedFrequencies.Length];
            for (var i = 0; i < tabulatedFrequencies.Length; i++)
            {
                // Index i of the interpolated curve and of the correction table both refer to (i +
                // 1) * 100 Hz; the correction table holds exactly 80 entries.
                combinedTabulatedDriftCurveDataFrom100HzTo8kHzSpaced[i] = lTASSStandardOutputCurve60dB100HzSpaced80HzTo8kHz[i] + broadbandHA2RealEarFromFM257FM446_100HzTo8kHzSpaced[i] - convenientChangeOfDeviceForAshaLevel + convenientDriftOfKEMAR100Hz;
            }

            return combinedTabulatedDriftCurveDataFrom100HzTo8kHzSpaced;
        }
    }
}
