using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Data;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument.Model.Common;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zenrovio.Hia.Engineering.Instrument.Tatra.Accelerated
{
    using IModelCalculation = Zenrovio.Hia.Engineering.Instrument.Model.Common.IModelCalculation;

    /// <summary>
    /// A direct corelation to the TatraAcoustic model within HIA teams.
    /// </summary>
    public class AcousticModel_v3 : IModelCalculation, IModelCalculationInternal<TatraModelParameters_v2>
    {
        /// <summary>
        /// Constructs an AcousticModel and all the component parts.
        /// </summary>
        public AcousticModel_v3()
        {
            // The firmware model is created first, because its block lists are inserted between
            // the microphone and acoustic blocks below.
            _electricalFirmwareModel = new ElectricalFirmwareModel_v3();

            //MODEL DESIGN NOTE:
            //All of the model blocks in the below method calls are named. The naming convention
            //is to use the same name as the Firmware route that it is based on.

            _broadbandModel = ModelBlockCollection.Begin<Broadband80Stimulus, TatraModelParameters_v2>()
            .Add("CalculateMicOutput", (Broadband80Stimulus input, TatraModelParameters_v2 parameters) =>
            {
                //Calculate microphone level
                //
                //Port of Matlab code: Snapshot 000004.doc
                //
                //Obtain the microphone sensitivity and calibration adjustment

                Broadband80Stimulus microphoneSensitivity = parameters.MicrophoneSensitivity;
                var calibrationOutputAdjustment = parameters.CalibrationAdjustment;

                //Conduct the calculation
                        
                var micLevel = input + microphoneSensitivity - Constants.MicLevelUsedToMeasuredbV - calibrationOutputAdjustment;

                //Add calculated results to LastResults

                LastResults.MicrophoneInput = micLevel;

                //Return micLevel

                return micLevel;
            })
            .Add(_electricalFirmwareModel.BroadbandModelBlocks)
            .Add("CalcAcousticOutput", (Broadband80Stimulus input, TatraModelParameters_v2 parameters) =>
            {
                //Obtain the parameters for the calculation from the provided model parameters
                Broadband80Stimulus receiverSensitivity = parameters.ReceiverSensitivity;
                Broadband80Stimulus systemSaturation = parameters.SystemSaturation;
                bool limitToSaturation = parameters.LimitToSaturation;
                Broadband80Stimulus acousticPlumbingGain = parameters.AcousticPlumbingItemGain;

                //Port of Matlab code: Snapshot 000004.doc
                var preLimited_AcousticOutput = input + receiverSensitivity + Constants.MicLevelUsedToMeasuredbV;
                // The limit is applied per bin before the plumbing gain. For example, a 120 dB
                // pre-limit level against a saturation of 115 dB gives 115, and then the plumbing
                // gain is added to that.
                var limited_AcousticOutput = VectorMath.Min(preLimited_AcousticOutput, systemSaturation);
                var limitedOk_AcousticOutput = limitToSaturation ? limited_AcousticOutput : preLimited_AcousticOutput;
                var acousticOutput = limitedOk_AcousticOutput + acousticPlumbingGain;

                //Add calculated results to LastResults.
                LastResults.AcousticOutput = acousticOutput;
                return acousticOutput;
            }).End();

            _puretoneModel = ModelBlockCollection.Begin<PuretoneStimulus[], TatraModelParameters_v2>()
            .Add("CalculateMicOutput", (PuretoneStimulus[] input, TatraModelParameters_v2 parameters) =>
            {
                //Calculate microphone level
                //
                //Port of Matlab code: Snapshot 000004.doc
                //
                //Obtain the microphone sensitivity and calibration adjustment

                Broadband80Stimulus microphoneSensitivity = parameters.MicrophoneSensitivity;
                var calibrationOutputAdjustment = parameters.CalibrationAdjustment;

                //Conduct the calculation
                        
                for (int i = 0; i < input.Length; i++)
                {
                    // Each element of the caller's array is changed in place. Tone cast to int
                    // indexes the 80-bin sensitivity, so every tone must map to a valid
                    // Broadband80 index. The same adjustment is subtracted here as on the
                    // broadband route.
                    input[i].Value += microphoneSensitivity[(int)input[i].Tone] - Constants.MicLevelUsedToMeasuredbV - calibrationOutputAdjustment;
                }

                return input;
            })
            .Add(_electricalFirmwareModel.PuretoneModelBlocks)
            .Add("CalcAcousticOutput", (PuretoneStimulus[] input, TatraModelParameters_v2 parameters) =>
            {
                //Obtain the parameters for the calculation from the provided model parameters
                PuretoneStimulus[] output = new PuretoneStimulus[input.Length];
                float[] receiverSensitivity = parameters.ReceiverSensitivity.Data;
                float[] systemSaturation = parameters.SystemSaturation.Data;
                bool limitToSaturation = parameters.LimitToSaturation;
                float[] acousticPlumbingGain = parameters.AcousticPlumbingItemGain.Data;

                //Port of Matlab code: Snapshot 000004.doc

                for (int i = 0; i < input.Length; i++)
                {
                    Puretone tone = input[i].Tone;
                    int toneIndex = (int)tone;
                    float preLimitedValue = input[i].Value + receiverSensitivity[toneIndex] + Constants.MicLevelUsedToMeasuredbV;
                    float limitedValue = Math.Min(preLimitedValue, systemSaturation[toneIndex]);
                    // Unlike the microphone block, this block writes into a new array, so its
                    // input array is left unchanged. The saturation minimum is always computed,
                    // and the flag only chooses whether it is used. The plumbing gain is added
                    // after the limit, so it can take the output above SystemSaturation.
                    output[i] = new PuretoneStimulus(tone, (limitToSaturation ? limitedValue : preLimitedValue) + acousticPlumbingGain[toneIndex]);
                }

                return output;
            }).End();
        }

        /// <summary>
        /// Gets or sets the EngineeringInstrument that the calculations will operate on.
        /// </summary>
        /// <value>
        /// The hearing instrument.
        /// </value>
        /// <exception cref="ArgumentNullException">The value being assigned was null.</exception>
        public EngineeringInstrument Instrument
        {
            get
            {
                return _instrument;
            }
            set
            {
                // A null instrument is rejected before any state changes, so a failed assignment
                // leaves the previous parameters in place.
                if (value == null) throw new ArgumentNullException(nameof(value));
                _instrument = value;
                // Cached results belong to the previous instrument and are recomputed on next use.
                _hiOutputLevelMinOclThreshold_dbSPL = null;
                _inputToLevelDetectCacheValid = false;
                // The parameters are rebuilt from the current flag fields, so a LimitToSaturation
                // or ModelExpansion set before the instrument is assigned still takes effect. The
                // firmware model must receive the new parameters before Calibrate, because the
                // calibration run passes through its blocks.
                _parameters = new TatraModelParameters_v2(_instrument, _limitToSaturation, _modelExpansion, 6);
                _electricalFirmwareModel.Parameters = _parameters;
                // Calibrate runs on every instrument assignment, so CalibrationAdjustment always
                // matches the parameters just built.
                Calibrate();
            }
        }

        /// <summary>
        /// Gets or sets the LimitToSaturation flag. By default calculations will be limited to occur below saturation.
        /// </summary>
        /// <remarks>For linearity testing this flag will be set to false allowing operation above saturation.</remarks>
        public bool LimitToSaturation
        {
            get
            {
                return _limitToSaturation;
            }
            set
            {
                _limitToSaturation = value;
                // The flag may be set before an instrument is assigned. In that case it is only
                // stored, and it is applied when the parameters are built.
                if (_parameters != null)
                {
                    _parameters.LimitToSaturation = value;
                }
            }
        }

        public bool ModelExpansion
        {
            get
            {
                return _modelExpansion;
            }
            set
            {
                _modelExpansion = value;
                // The flag is stored for later parameter builds and is passed on straight away if
                // parameters already exist.
                if (_parameters != null)
                {
                    _parameters.ModelExpansion = value;
                }
            }
        }

        private bool _limitToSaturation = true;
        /// <summary>
        /// Model Logic to Regard the Electrical Firepath with Compression, F-Gain, AC, Compression
        /// Instead of just running that logic before running AcousticModel gain equations.
        /// Presently it is given an electrical gain instead of applying that in the firepath (2/27/2020)
        /// </summary>
        /// <remarks>With this additional function,Electrical firepath is being estimated/previewed/forecast even before running that logic.</remarks>
        public bool _modelExpansion = false;

        /// <summary>
        /// Calculates the acoustic output given a stimulus at the microphone.
        /// </summary>
        /// <param name="input">The input stimulus level.</param>
        /// <returns>The acoustic output.</returns>
        public Broadband80Stimulus CalculateAcousticOutput(Broadband80Stimulus input, int memory)
        {
            // The model blocks read the memory from the shared parameters, so it must be set
            // before every run.
            _parameters.CurrentMemory = memory;
            var result = _broadbandModel.Execute(input, _parameters);
            return result;
        }

        public PuretoneStimulus[] CalculateAcousticOutput(PuretoneStimulus[] input, int memory)
        {
            _parameters.CurrentMemory = memory;
            return _puretoneModel.Execute(input, _parameters);
        }

        public Broadband80Stimulus CalculateDigitalStageOutputLevel(int memory)
        {
            _parameters.CurrentMemory = memory;
            //representative of a full on analog microphone test
            var firmwareInput = _broadbandModel.ExecutePart<Broadband80Stimulus, Broadband80Stimulus>(new Broadband80Stimulus(), _parameters, "CalcReceiverInputBroadband", "CalcReceiverInputBroadband");
            bool preExistingLimit = _parameters.LimitToSaturation;
            // Saturation is switched off, so the receiver gain is not clipped to SystemSaturation.
            // The caller's setting is put back afterwards.
            _parameters.LimitToSaturation = false;
            var receiverOutput = _broadbandModel.ExecutePart<Broadband80Stimulus, Broadband80Stimulus>(new Broadband80Stimulus(), _parameters, "CalcAcousticOutput", "CalcAcousticOutput");
            _parameters.LimitToSaturation = preExistingLimit;
            return firmwareInput + receiverOutput;
        }

        public PuretoneStimulus[] CalculateDigitalStageOutputLevel(Puretone[] tones, int memory)
        {
            _parameters.CurrentMemory = memory;
            //Calculate fake mic test input
            PuretoneStimulus[] firmwareInput = _puretoneModel.ExecutePart<PuretoneStimulus[], PuretoneStimulus[]>(tones.Select(tone => new PuretoneStimulus(tone, 0)).ToArray(), _parameters, "CalcReceiverInputPuretone", "CalcReceiverInputPuretone");
            bool preExistingLimit = _parameters.LimitToSaturation;
            _parameters.LimitToSaturation = false;
            var receiverOutput = _puretoneModel.ExecutePart<PuretoneStimulus[], PuretoneStimulus[]>(tones.Select(tone => new PuretoneStimulus(tone, 0)).ToArray(), _parameters, "CalcAcousticOutput", "CalcAcousticOutput");
            _parameters.LimitToSaturation = preExistingLimit;
            // This aliases firmwareInput, so the receiver gains are added into that array in
            // place. The result has one entry per requested tone, in the order of tones.
            PuretoneStimulus[] finalResult = firmwareInput;
            for (int i = 0; i < tones.Length; ++ i)
            {
                finalResult[i].Value += receiverOutput[i].Value;
            }
            return finalResult;
        }


        public Broadband80Stimulus CalculateInputStageLevel(Broadband80Stimulus input, int memory)
        {
            _parameters.CurrentMemory = memory;
            var calibrationAdjustment = _parameters.CalibrationAdjustment;
            // With the adjustment zeroed, the microphone block reports the uncalibrated input
            // stage level. The stored adjustment is then restored.
            _parameters.CalibrationAdjustment = 0;
            var returnLevel = _broadbandModel.ExecutePart<Broadband80Stimulus, Broadband80Stimulus>(input, _parameters, "CalculateMicOutput", "CalculateMicOutput");
            _parameters.CalibrationAdjustment = calibrationAdjustment;
            return returnLevel;
        }

        public PuretoneStimulus[] CalculateInputStageLevel(PuretoneStimulus[] input, int memory)
        {
            _parameters.CurrentMemory = memory;
            var calibrationAdjustment = _parameters.CalibrationAdjustment;
            _parameters.CalibrationAdjustment = 0;
            var returnLevel = _puretoneModel.ExecutePart<PuretoneStimulus[], PuretoneStimulus[]>(input, _parameters, "CalculateMicOutput", "CalculateMicOutput");
            _parameters.CalibrationAdjustment = calibrationAdjustment;
            return returnLevel;
        }

        public Broadband80Stimulus CalculateOutputStageLevel(Broadband80Stimulus input, int memory)
        {
            _parameters.CurrentMemory = memory;
            return _broadbandModel.ExecutePart<Broadband80Stimulus, Broadband80Stimulus>(input, _parameters, "CalcAcousticOutput", "CalcAcousticOutput");
        }

        public PuretoneStimulus[] CalculateOutputStageLevel(PuretoneStimulus[] input, int memory)
        {
            _parameters.CurrentMemory = memory;
            return _puretoneModel.ExecutePart<PuretoneStimulus[], PuretoneStimulus[]>(input, _parameters, "CalcAcousticOutput", "CalcAcousticOutput");
        }

        public Broadband16Stimulus CalculateInputToLevelDetect(Broadband80Stimulus input, int memory)
        {
            _parameters.CurrentMemory = memory;
            return _broadbandModel.ExecutePart<Broadband80Stimulus, ElectricalFirmwareModel_v3.ModelOperand>
                (input, _parameters, "CalculateMicOutput", "CalcFastLogMeanBroadband").FastLogMean;
        }

        public PuretoneStimulus[] CalculateInputToLevelDetect(PuretoneStimulus[] input, int memory)
        {
            // These are the 16 channel centre frequencies, in channel order. The result always has
            // 16 entries, whatever the input length.
            var frequencies = new int[] { 200, 500, 1000, 1500, 2000, 2500, 3000, 3500, 4000, 4500, 5000, 5500, 6000, 6500, 7000, 7500 };
            _parameters.CurrentMemory = memory;
            float[,] ret = _puretoneModel.ExecutePart<PuretoneStimulus[], ElectricalFirmwareModel_v3.ModelOperand>
                (input, _parameters, "CalculateMicOutput", "CalcFastLogMeanPuretone").PuretoneFastLogMean;
            var retLevels = new PuretoneStimulus[16];
            for (int idx = 0; idx < frequencies.Length; ++idx)
            {
                retLevels[idx] = new PuretoneStimulus(frequencies[idx].PureTone(), 0);
                // If the detector returned one row per channel, row idx is used. Otherwise, rows
                // are taken as 100 Hz tone steps. For example, 1500 Hz maps to row 14 and 200 Hz
                // maps to row 1. The reported level is the maximum across all detector bands in
                // that row.
                if (ret.GetLength(0) == frequencies.Length)
                {
                    float max = float.MinValue;
                    for (int bIdx = 0; bIdx < ret.GetLength(1); ++bIdx)
                    {
                        max = Math.Max(max, ret[idx, bIdx]);
                    }
                    retLevels[idx].Value = max;
                }
                else
                {
                    float max = float.MinValue;
                    int puretoneIndex = (frequencies[idx] / 100) - 1;
                    for (int bIdx = 0; bIdx < ret.GetLength(1); ++bIdx)
                    {
                        max = Math.Max(max, ret[puretoneIndex, bIdx]);
                    }
                    retLevels[idx].Value = max;
                }
            }
            return retLevels;
        }

        private static float Max(float[] data)
        {
            float max = float.MinValue;
            for (int i = 0; i < data.Length; ++i)
            {
                max = Math.Max(data[i], max);
            }
            return max;
        }

        private void Calibrate()
        {
            // A single 1 kHz tone at the reference input level is run from the microphone block to
            // the fast log mean detector. The loudest detector channel is then compared with the
            // reference output. CalculateMicOutput subtracts CalibrationAdjustment from every
            // later level, so it holds the dB amount by which the uncalibrated chain reads high.
            float[,] data2 = _puretoneModel.ExecutePart<PuretoneStimulus[], ElectricalFirmwareModel_v3.ModelOperand>(new[] { new PuretoneStimulus(Puretone._1KHz, Constants.CalibrationInputAt1KHz) }, _parameters, "CalculateMicOutput", "CalcFastLogMeanPuretone").PuretoneFastLogMean;
           Broadband16Stimulus test_output  = new Broadband16Stimulus(i => data2[0, (int)i], null);
            // For example, a detector maximum that is 2.5 dB above CalibrationOutputAt1Khz sets
            // the adjustment to 2.5. The calibration tone would then read exactly at the reference
            // on later runs.
            _parameters.CalibrationAdjustment = test_output.Max() - Constants.CalibrationOutputAt1Khz;
        }

        /// <summary>
        /// The modes of interpolation.
        /// </summary>
        public enum InterpolationMode
        {
            /// <summary>
            /// Perform a linear interpolation.
            /// </summary>
            LinearAbscissa,

            /// <summary>
            /// Perform a logarithmic interpolation.
            /// </summary>
            LogarithmicAbscissa
        }

        /// <summary>
        /// Performs a linearly interpolation given a set of points and a mode for the interpolation.
        /// </summary>
        /// <param name="xLower">The lower x data point.</param>
        /// <param name="yLower">The lower y data point.</param>
        /// <param name="xUpper">The upper x data point.</param>
        /// <param name="yUpper">The upper y data point.</param>
        /// <param name="xInside">The x data point that lies within the lower x and upper x</param>
        /// <param name="interpolationMode">The mode of interpolation.</param>
        /// <returns>The y value given the provided x value falling within the provided lower x and upper x</returns>
        private static float LinearlyInterpolateValues(float xLower, float yLower, float xUpper, float yUpper, float xInside, InterpolationMode interpolationMode)
        {
            // Equal x values would divide by zero in the slope below. Reversed x values are also
            // rejected.
            if (xUpper <= xLower)
            {
                throw new ArgumentException(string.Format(System.Globalization.CultureInfo.InvariantCulture,
                    "xUpper (={0}) must be greater than xLower (={1})", xUpper, xLower));
            }
            //Pre-process the x values if linear in the frequency domain.
            if (interpolationMode == InterpolationMode.LogarithmicAbscissa)
            {
                // Each of the three x values must be positive, because Math.Log of zero or a
                // negative number gives -Infinity or NaN.
                if (xLower <= 0)
                {
                    throw new ArgumentException(string.Format(System.Globalization.CultureInfo.InvariantCulture,
                        "xLower (={0}) must be greater than zero", xLower));
                }
                if (xUpper <= 0)
                {
                    throw new ArgumentException(string.Format(System.Globalization.CultureInfo.InvariantCulture,
                        "xUpper (={0}) must be greater than zero", xUpper));
                }
                if (xInside <= 0)
                {
                    throw new ArgumentException(string.Format(System.Globalization.CultureInfo.InvariantCulture,
                        "xInside (={0}) must be greater than zero", xInside));
                }

                //Transform values into logarithmic space.
                xLower = (float)Math.Log(xLower);
                xUpper = (float)Math.Log(xUpper);
                xInside = (float)Math.Log(xInside);
            }

            float curveDifference = yUpper - yLower;
            float xsDifference = xUpper - xLower;
            float xtDifference = xInside - xLower;
            // For example, in logarithmic mode between 1000 Hz (53.7) and 1250 Hz (53.0) at 1100
            // Hz, ln(1.1)/ln(1.25) = 0.427. That gives y = 53.7 - 0.7*0.427 = 53.40.
            float yInside = yLower + curveDifference / xsDifference * xtDifference;
            return yInside;
        }

        /// <summary>
        /// Linerarly interpolates a given function at a given set of values.
        /// </summary>
        /// <param name="tabulatedCurveData">The data defining a function to interpolate.</param>
        /// <param name="xValues">The values to interpolate the curve at.</param>
        /// <param name="interpolationMode">The mode of the interpolation.</param>
        /// <returns>An array containing the interpolated function values.</returns>
        private static float[] LinearlyInterpolateCurve(SortedList<float, float> tabulatedCurveData, float[] xValues,
            InterpolationMode interpolationMode)
        {
            // The table keys are copied into an array because Array.BinarySearch needs an array.
            // The result has one value per requested x, in the same order.
            var results = new float[xValues.Length];
            var tabulatedCurveXValues = new float[tabulatedCurveData.Count];
            tabulatedCurveData.Keys.CopyTo(tabulatedCurveXValues, 0);

            for (int index = 0; index < xValues.Length; index++)
            {
                //Find the closest real values in the table to the provided x value.          
                int closestLeftFreqIndexInTable = Array.BinarySearch(tabulatedCurveXValues, xValues[index]);
                if (closestLeftFreqIndexInTable < 0)
                {
                    //MATLAB: bitcmp: Bitwise complement.
                    //For nonnegative scalar results, it is equivalent to computing the
                    //binary one's complement (all binary 1's changed to 0, and all binary 0's changed to 1).
                    //For negative integers it is "minus one minus the value"
                    // https://en.wikipedia.org/wiki/Bitwise_operation
                    closestLeftFreqIndexInTable = ~closestLeftFreqIndexInTable;
                    closestLeftFreqIndexInTable--;
                }

                int closestRightFreqIndexInTable = closestLeftFreqIndexInTable + 1;

                float targetLeftFreq = tabulatedCurveData.Keys[closestLeftFreqIndexInTable];
                float targetLeftHarmonics = tabulatedCurveData.Values[closestLeftFreqIndexInTable];
                float targetRightFreq = tabulatedCurveData.Keys[closestRightFreqIndexInTable];
                float targetRightHarmonics = tabulatedCurveData.Values[closestRightFreqIndexInTable];
                float targetIntFreq = xValues[index];
                //Route to the appropriate calculation given the requested index interval relative to the table.
                results[index] = LinearlyInterpolateValues(targetLeftFreq, targetLeftHarmonics, targetRightFreq, targetRightHarmonics, targetIntFreq, interpolationMode);

            }
            return results;

        }

        /// <summary>
        /// Returns LTASS: long-term average speech spectrum.
        /// The LTASS form the basis of CCITT filter weighting
        /// </summary>
        private static float[] Get50dBLTASS100HzSpectrum()
        {
            #region "Settings"
            var InterpModeInTheta = InterpolationMode.LogarithmicAbscissa;
            #endregion
            #region "Declaration"
            var uniformFrequencies = new List<int>();
            int[] testfrequencyist;
            SortedList<float, float> LTASS;
            float[] testfrequencyist_single;
            float[] LTASSSpectrum50dB_100Hz,
                CCITTSpectrum,
                BuzzFreq_MultiplierNormal;
            #endregion

            // creating a list of frequency points that you want the output at
            for (int UniFr = 100; UniFr <= 8000; UniFr = UniFr + 100)
            {
                uniformFrequencies.Add(UniFr);
            }
            testfrequencyist = uniformFrequencies.ToArray();

            // defining the data as a SortedList.
            // This collection is now based on unique keys which helps
            // in indexing through elements of the list using binary search

            LTASS = new SortedList<float, float>(25); // Size of the list = zero growth as size is known upfront.

            // Keys must be unique, because SortedList.Add throws on a duplicate key. Keys are kept
            // in ascending order, which the binary search in LinearlyInterpolateCurve relies on.
            LTASS.Add(63, 38.6F); // insert elements into the LTASS data point list.
            LTASS.Add(80, 43.5F);
            LTASS.Add(100, 55.5F);
            LTASS.Add(125, 56.6F);
            LTASS.Add(160, 57.8F);
            LTASS.Add(200, 58.9F);
            LTASS.Add(250, 59.8F);
            LTASS.Add(315, 60.9F);
            LTASS.Add(400, 62.1F);
            LTASS.Add(500, 62.1F);
            LTASS.Add(630, 60.5F);
            LTASS.Add(800, 56.8F);
            LTASS.Add(1000, 53.7F);
            LTASS.Add(1250, 53F);
            LTASS.Add(1600, 52F);
            LTASS.Add(2000, 48.7F);
            LTASS.Add(2500, 48.1F);
            LTASS.Add(3150, 46.8F);
            LTASS.Add(4000, 45.6F);
            LTASS.Add(5000, 44.5F);
            LTASS.Add(6300, 44.3F);
            LTASS.Add(8000, 43.7F);
            LTASS.Add(10000, 43.4F);

            // convert in to floats/single.
            testfrequencyist_single = new float[testfrequencyist.Length]; // creating a holder to replace all the doubles in frequency points.
            for (int t = 0; t < testfrequencyist.Length; t++)
            {
                testfrequencyist_single[t] = testfrequencyist[t];
            }

            CCITTSpectrum = LinearlyInterpolateCurve(LTASS, testfrequencyist_single, InterpModeInTheta);
            #region ExcelSheetOutput
            // loading pre-processed data here instead of excel file
            BuzzFreq_MultiplierNormal = new float[] {6.368f, 3.368f, 1.499f, 0.368f, -0.632f, -1.401f, -2.044f, -2.632f, -3.132f, -3.632f, -4.032f, -4.432f, -4.775f, -5.06f, -5.346f, -5.632f, -5.882f,
                                            -6.132f, -6.382f, -6.632f, -6.832f, -7.032f, -7.232f, -7.432f, -7.632f, -7.786f, -7.939f, -8.093f, -8.247f, -8.401f, -8.555f, -8.691f, -8.808f, -8.926f,
                                            -9.044f, -9.161f, -9.279f, -9.34f, -9.514f, -9.632f, -9.732f, -9.832f, -9.932f, -10.032f, -10.132f, -10.232f, -10.332f, -10.432f, -10.532f, -10.632f,
                                            -10.709f, -10.786f, -10.862f, -10.939f, -11.016f, -11.093f, -11.17f, -11.247f, -11.324f, -11.401f, -11.478f, -11.555f, -11.632f, -11.691f, -11.749f,
                                            -11.808f, -11.867f, -11.926f, -11.985f, -12.044f, -12.102f, -12.161f, -12.22f, -12.279f, -12.338f, -12.396f, -12.455f, -12.514f, -12.573f, -12.632f};
            #endregion

            // Calculate output spectrum.
            LTASSSpectrum50dB_100Hz = new float[testfrequencyist.Length];
            for (int t = 0; t < testfrequencyist.Length; t++)
            {
                // Each bin is the interpolated value plus its per-bin correction, with a net -20
                // dB from the -70 and +50 terms. For example, the first bin gives CCITTSpectrum[0]
                // + 6.368 - 20. The correction table must keep exactly one entry per frequency
                // point (80 entries), or this index fails.
                LTASSSpectrum50dB_100Hz[t] = (float)((CCITTSpectrum[t]) + BuzzFreq_MultiplierNormal[t] - 70F + 50F);
            }

            return LTASSSpectrum50dB_100Hz;
        }
        /// <summary>
        /// Sums the Broadband80 values to form a Broadband16 stimulus.
        /// </summary>
        /// <param name="input">The 80 broadband channel input.</param>
        /// <returns>A sumed 16 channel output.</returns>
        private static Broadband16Stimulus ConvertToBroadband16(Broadband80Stimulus input)
        {
            var output = new Broadband16Stimulus();
            foreach (var channel in Enumerator<Broadband16>.Values)
            {
                float subSum = 0;
                foreach (var frequency in channel.GetFrequenciesInChannelForTatra())
                {
                    // Levels are combined as powers, not added in dB. For example, two bins at 50
                    // dB give 10*log10(2*10^5) = 53.01 dB. A channel with no bins would give
                    // Log10(0), which is -Infinity.
                    subSum += (float)Math.Pow(10, input[(int)frequency.Broadband()] / 10);
                }
                output[(int)channel] = 10 * (float)Math.Log10(subSum);
            }

            return output;
        }

        /// <summary>
        /// A table of data representing 50dB SPL LTASS spectrum sampled every 100Hz from 100-8,000.
        /// </summary>
        private static readonly Broadband80Stimulus LTASSSpectrum50dB100Hz = new Broadband80Stimulus(Get50dBLTASS100HzSpectrum(), null);

        /// <summary>
        /// Static field initializers run in the order they are written. This field must stay after
        /// LTASSSpectrum50dB100Hz, or it would read that field while it is still null.
        /// </summary>
        private static readonly Broadband16Stimulus LTASSSpectrum50dB500Hz = ConvertToBroadband16(LTASSSpectrum50dB100Hz);

        /// <summary>
        /// The center frequencies of the broadband 16 channels.
        /// </summary>
        private static readonly int[] ChannelCenterFrequencies = new[] { 200, 500, 1000, 1500, 2000, 2500, 3000, 3500,
                                                                         4000, 4500, 5000, 5500, 6000, 6500, 7000, 7500 };

        /// <summary>
        /// The instrument that the calculations will be made on.
        /// </summary>
        private EngineeringInstrument _instrument;

        /// <summary>
        /// The Tatra model's parameters.
        /// </summary>
        private TatraModelParameters_v2 _parameters;

        /// <summary>
        /// Firmware model, many aspects of the acoustic model are dependent on the firmware model.
        /// </summary>
        private readonly ElectricalFirmwareModel_v3 _electricalFirmwareModel;

        /// <summary>
        /// Component model parts are run within this model for Broadband80Stimuli AcLin Calibration.
        /// </summary>
        private readonly SealedModelBlockCollection<Broadband80Stimulus, TatraModelParameters_v2, Broadband80Stimulus> _broadbandModel;

        /// <summary>
        /// Component model parts that are run within this model for PuretoneStimuli AcLin Calibration.
        /// </summary>
        private readonly SealedModelBlockCollection<PuretoneStimulus[], TatraModelParameters_v2, PuretoneStimulus[]> _puretoneModel;


        // !!!PORTING GOTCHA!!!
        // The following private lastly defined variables in this
        // class are not thread safe.


        private bool _inputToLevelDetectCacheValid = false;

        private Broadband16Stimulus _inputToLevelDetectCache;


        /// <summary>
        /// Provides access to the TatraModelParameters_v2 for this this AcousticModel_v3
        /// </summary>
        public TatraModelParameters_v2 Parameters
        {
            get
            {
                return _parameters;
            }
        }

        public TOut2 ExecutePartBroadband<TIn2, TOut2>(TIn2 data, string startBlock, string endBlock, int memory, int[] frequencies)
        {
            _parameters.CurrentMemory = memory;
            // RequestedFrequencies stays set on the shared parameters after this call.
            _parameters.RequestedFrequencies = frequencies;
            return _broadbandModel.ExecutePart<TIn2, TOut2>(data, _parameters, startBlock, endBlock);
        }

        public TOut2 ExecutePartPuretone<TIn2, TOut2>(TIn2 data, string startBlock, string endBlock, int memory)
        {
            _parameters.CurrentMemory = memory;
            return _puretoneModel.ExecutePart<TIn2, TOut2>(data, _parameters, startBlock, endBlock);
        }

        private Broadband16Stimulus _hiOutputLevelMinOclThreshold_dbSPL;

        /// <summary>
        /// Calculates the HI Output level min OCL threshold dBSPL.
        /// </summary>
        /// <param name="channel">The frequency range Id.</param>
        /// <returns>The HI Output level min OCL threshold in dBSPL.</returns>
        public  float CalculateHiOutputLevelMinOclThreshold_dBSPL(Broadband16 channel)
        {
            var channelsCount = Enumerator<Broadband16>.Length;
            // After the first successful run, results are cached for all channels, and later calls
            // return them without touching the parameters. The cache is only assigned inside the
            // try block, so a failed run leaves it null and the next call tries again.
            if (_hiOutputLevelMinOclThreshold_dbSPL != null)
            {
                return _hiOutputLevelMinOclThreshold_dbSPL[(int)channel];
            }

            //The original values are set back when we are done.
            bool preExistingStaticDirectionalityEnable;
            bool preExistingDirectionalLowFrequencyRollOffEnable;
            float[] preExistingOCLThreshold = new float[channelsCount];
            float[] preExistingGainAtCompression = new float[channelsCount];
            float[] preExistingGainAtExpansion = new float[channelsCount];
            float[] preExistingSliderShaping = new float[channelsCount];
            float[] preExistingSlopeOfCompression = new float[channelsCount];
            //save original parameters
            preExistingStaticDirectionalityEnable = _parameters.StaticDirectionalityEnable;
            preExistingDirectionalLowFrequencyRollOffEnable = _parameters.DirectionalLowFrequencyRollOffEnable;
            for (int i = 0; i < channelsCount; i++)
            {
                preExistingOCLThreshold[i] = _parameters.OCLThreshold[i];
                preExistingGainAtCompression[i] = _parameters.GainAtCompression[i];
                preExistingGainAtExpansion[i] = _parameters.GainAtExpansion[i];
                preExistingSliderShaping[i] = _parameters.SliderShaping[i];
                preExistingSlopeOfCompression[i] = _parameters.SlopeOfCompression[i];
            }
            //override parameters
            var preExistingVolumeHighIndex = _parameters.VolumeControlIndex;

            _parameters.DirectionalLowFrequencyRollOffEnable = false;

            var minimumOclThreshold = (float)_instrument.FirmwareData.GetMinValue(MemoryTypeID.MainMemory, ParamIdentifier.OCLThreshold, 0);

            for (int i = 0; i < channelsCount; i++)
            {
                // Every channel is forced to the minimum OCL threshold, unity compression slope,
                // 20 dB gain at expansion and compression, and no slider shaping. This makes the
                // measured output depend only on the output limit.
                _parameters.Set(ParamIdentifier.OCLThreshold, MemoryTypeID.MainMemory, i, minimumOclThreshold, true);
                _parameters.Set(ParamIdentifier.GainAtExpansion, MemoryTypeID.MainMemory, i, 20, true);
                _parameters.Set(ParamIdentifier.GainAtCompression, MemoryTypeID.MainMemory, i, 20, true);
                _parameters.Set(ParamIdentifier.SliderShaping, MemoryTypeID.MainMemory, i, 0, true);
                _parameters.Set(ParamIdentifier.SlopeOfCompression, MemoryTypeID.MainMemory, i, 1, true);
            }

            // Instruments with an MSP volume parameter have it fixed at 10. Otherwise,
            // InputVolumeControl is set to 21.
            if (_instrument.FirmwareData.ParamExists(MemoryTypeID.VolumeControl, ParamIdentifier.VolumeMSPVolume, 0))
            {
                _parameters.Set(ParamIdentifier.VolumeMSPVolume, MemoryTypeID.VolumeControl, 0, 10, true);//fixed volume to 10dB
            }
            else
            {
                _parameters.Set(ParamIdentifier.InputVolumeControl, MemoryTypeID.MainMemory, 0, 21.0f, true);
            }

            try//finally block needed to make sure the action below happens before throwing an issue
            {
                // A 110 dB tone at each channel's centre frequency is run through the full
                // puretone chain with memory 0. The output order follows
                // Enumerator<Broadband16>.Values, so index i is channel i.
                var outputTest = CalculateAcousticOutput(Enumerator<Broadband16>.Values.Select(c => new PuretoneStimulus(c.Frequency().PureTone(), 110)).ToArray(), 0);
                _hiOutputLevelMinOclThreshold_dbSPL = new Broadband16Stimulus(outputTest.Select(value => value.Value), null);
            }
            finally
            {
                // revert parameters to original state.
                _parameters.DirectionalLowFrequencyRollOffEnable = preExistingDirectionalLowFrequencyRollOffEnable;
                for (int i = 0; i < channelsCount; i++)
                {
                    _parameters.Set(ParamIdentifier.OCLThreshold, MemoryTypeID.MainMemory, i, preExistingOCLThreshold[i], true);
                    _parameters.Set(ParamIdentifier.GainAtExpansion, MemoryTypeID.MainMemory, i, preExistingGainAtExpansion[i], true);
                    _parameters.Set(ParamIdentifier.GainAtCompression, MemoryTypeID.MainMemory, i, preExistingGainAtCompression[i], true);
                    _parameters.Set(ParamIdentifier.SliderShaping, MemoryTypeID.MainMemory, i, preExistingSliderShaping[i], true);
                    _parameters.Set(ParamIdentifier.SlopeOfCompression, MemoryTypeID.MainMemory, i, preExistingSlopeOfCompression[i], false);
                }
                //set the original VolumeHigh
                if (_instrument.FirmwareData.ParamExists(MemoryTypeID.VolumeControl, ParamIdentifier.VolumeMSPVolume, 0))
                {
                    _parameters.Set(ParamIdentifier.VolumeMSPVolume, MemoryTypeID.VolumeControl, 0, preExistingVolumeHighIndex, true);
                }
                else
                {
                    _parameters.Set(ParamIdentifier.InputVolumeControl, MemoryTypeID.MainMemory, 0, preExistingVolumeHighIndex, true);
                }
            }
            return _hiOutputLevelMinOclThreshold_dbSPL[(int)channel];
        }

        /// <summary>
        /// Calculates the gain necessary to reach the compression threshold of a device taking into account the difference between
        /// the Acoustic and Digital stages.
        /// </summary>
        /// <param name="channel">The channel to perform the calculation on.</param>
        /// <returns>The gain to reach the compression threshold</returns>
        public float CalculateGainAtCompressionThresholdAcousticToDigitalDifference(
            Broadband16 channel)
        {
            var staticDirectionalityEnable = false;
            var directionalLowFrequencyRollOffEnable = false;
            Broadband16StimulusDouble preExistingGain = new Broadband16StimulusDouble();
            Broadband16StimulusDouble preExistingOCLThreshold = new Broadband16StimulusDouble();
            Broadband16StimulusDouble preExistingGainAtCompression = new Broadband16StimulusDouble();
            Broadband16StimulusDouble preExistingGainAtExpansion = new Broadband16StimulusDouble();
            Broadband16StimulusDouble preExistingSliderShaping = new Broadband16StimulusDouble();

            try
            {
                // The measurement always uses memory 0 and leaves CurrentMemory at 0 afterwards.
                _parameters.CurrentMemory = 0;

                //obtain the maximum value of the maximum ordered gain
                var maxOrderedGain = _instrument.FirmwareData.GetMaxValue(MemoryTypeID.MainMemory, ParamIdentifier.MaximumOrderedGain, 0);

                //are the slopes independent?
                if (_instrument.FirmwareData.ParamExists(MemoryTypeID.MainMemory, ParamIdentifier.IndependentSlopes, 0))
                {
                    staticDirectionalityEnable = _parameters.StaticDirectionalityEnable;
                }
                directionalLowFrequencyRollOffEnable = _parameters.DirectionalLowFrequencyRollOffEnable;
                _parameters.DirectionalLowFrequencyRollOffEnable = false;

                for (int channelIndex = 0; channelIndex < Enumerator<Broadband16>.Length; ++channelIndex)
                {
                    //Get the present settings for gain, OCL Threshold, Gain at Expansion, Gain at Compression and Slider Shaping Percentage.
                    preExistingGain[channelIndex] = _instrument.GetParamValue(MemoryTypeID.MainMemory, ParamIdentifier.SlopeOfCompression, channelIndex);
                    _parameters.Set(ParamIdentifier.SlopeOfCompression, MemoryTypeID.MainMemory, channelIndex, 1f, true);

                    // This saves MaximumOrderedGain, not the OCL threshold, and raises every
                    // channel to the firmware's maximum allowed value.
                    preExistingOCLThreshold[channelIndex] = _instrument.GetParamValue(MemoryTypeID.MainMemory, ParamIdentifier.MaximumOrderedGain, channelIndex);
                    _parameters.Set(ParamIdentifier.MaximumOrderedGain, MemoryTypeID.MainMemory, channelIndex, (float)maxOrderedGain, true);

                    preExistingGainAtExpansion[channelIndex] = _instrument.GetParamValue(MemoryTypeID.MainMemory, ParamIdentifier.GainAtExpansion, channelIndex);
                    _parameters.Set(ParamIdentifier.GainAtExpansion, MemoryTypeID.MainMemory, channelIndex, 20f, true);

                    preExistingGainAtCompression[channelIndex] = _instrument.GetParamValue(MemoryTypeID.MainMemory, ParamIdentifier.GainAtCompression, channelIndex);
                    _parameters.Set(ParamIdentifier.GainAtCompression, MemoryTypeID.MainMemory, channelIndex, 20f, true);
                    //Get and set Slider Shaping Percentage to reach the Compression Threshold more easily.
                    preExistingSliderShaping[channelIndex] = _instrument.GetParamValue(MemoryTypeID.MainMemory, ParamIdentifier.SliderShaping, channelIndex);
                    _parameters.Set(ParamIdentifier.SliderShaping, MemoryTypeID.MainMemory, channelIndex, 0f, true);
                }

                // A single 50 dB tone at the channel's centre frequency is run through the whole
                // chain. The result subtracts the 50 dB input and then 20, the same value written
                // to GainAtExpansion and GainAtCompression above. For example, a 95 dB output
                // gives 95 - 50 - 20 = 25.
                var output = CalculateAcousticOutput(new[] { new PuretoneStimulus(ChannelCenterFrequencies[(int)channel].PureTone(), 50) }, 0)[0];
                var outputTest = output.Value - 50;
                return outputTest - 20;

            }
            finally
            {
                // The finally block restores every overridden parameter, including after an
                // exception thrown partway through the save loop. Channels not yet read are
                // restored from the zero-initialised holders.
                _parameters.DirectionalLowFrequencyRollOffEnable = directionalLowFrequencyRollOffEnable;

                for (var i = 0; i < Enumerator<Broadband16>.Length; ++i)
                {
                    //Set the original gain, OCL Value, Gain at Expansion, Gain at Compression and Slider Shaping Percentage.
                    _parameters.Set(ParamIdentifier.SlopeOfCompression, MemoryTypeID.MainMemory, i, (float)preExistingGain[i], true);
                    _parameters.Set(ParamIdentifier.MaximumOrderedGain, MemoryTypeID.MainMemory, i, (float)preExistingOCLThreshold[i], true);
                    _parameters.Set(ParamIdentifier.GainAtExpansion, MemoryTypeID.MainMemory, i, (float)preExistingGainAtExpansion[i], true);
                    _parameters.Set(ParamIdentifier.GainAtCompression, MemoryTypeID.MainMemory, i, (float)preExistingGainAtCompression[i], true);
                    _parameters.Set(ParamIdentifier.SliderShaping, MemoryTypeID.MainMemory, i, (float)preExistingSliderShaping[i], true);
                }
            }
        }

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

        public Broadband80Stimulus CalculateElectricalInputLevel(Broadband80Stimulus input, int memory)
        {
            _parameters.CurrentMemory = memory;
            var firmwareInput = _broadbandModel.ExecutePart<Broadband80Stimulus, ElectricalFirmwareModel_v3.ModelOperand>(input, _parameters, "CalcFirmwareInputBroadband", "CalcFirmwareInputBroadband").FirmwareInput;
            // This puts the firmware input level on the calibrated scale used by
            // CalculateMicOutput.
            return firmwareInput - _parameters.CalibrationAdjustment;
        }

        public PuretoneStimulus[] CalculateElectricalInputLevel(PuretoneStimulus[] input, int memory)
        {
            _parameters.CurrentMemory = memory;
            var firmwareInput = _puretoneModel.ExecutePart<PuretoneStimulus[], ElectricalFirmwareModel_v3.ModelOperand>(input, _parameters, "CalcFirmwareInputPuretone", "CalcFirmwareInputPuretone").PuretoneFirmwareInput;
            // Each tone has the same calibration adjustment removed, matching the broadband
            // overload.
            return firmwareInput.Select(value => new PuretoneStimulus(value.Tone, value.Value - _parameters.CalibrationAdjustment)).ToArray();
        }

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
        /// Calculates the acoustic input to the firmware.
        /// </summary>
        /// <param name="input">The acoustic input to the microphone.</param>
        /// <returns>The value passed to the compression calculation algorithm at the output of the detector.</returns>
        /// <remarks>This method is meant to reproduce the spectrum used in the LTASS AcLin test.</remarks>
        public Broadband80Stimulus CalculateMicrophonePlusElectricalInputGain(Broadband80Stimulus input, int memory)
        {
            _parameters.CurrentMemory = memory;
            // A zero-level run gives the electrical input gain alone. Adding microphone
            // sensitivity and removing the calibration adjustment gives the acoustic-to-firmware
            // gain. The input argument is not used.
            var firmwareInput = _broadbandModel.ExecutePart<Broadband80Stimulus, ElectricalFirmwareModel_v3.ModelOperand>(new Broadband80Stimulus(), _parameters, "CalcFirmwareInputBroadband", "CalcFirmwareInputBroadband").FirmwareInput;
            return _parameters.MicrophoneSensitivity - Constants.MicLevelUsedToMeasuredbV + firmwareInput - _parameters.CalibrationAdjustment;
        }

        public Broadband80Stimulus CalculateElectricalInputToLevelDetectGainForSpeechAcousticTranslation(
            Broadband80Stimulus input, int memory)
        {
            throw new NotSupportedException("This ModelCalculationType is not supported. Please contact Alex Doe or Sam Roe if you need this model calculation");
        }

        /// <summary>
        /// Calculate Gain in digital stage for speech to acoustic output translation - F3_15 test
        /// </summary>
        /// <param name="input">input pure tone </param>
        /// <param name="memory">memory number</param>
        public PuretoneStimulus[] CalculateDigitalStageGainForSpeechAcousticTranslation(PuretoneStimulus[] input, int memory)
        {
            _parameters.CurrentMemory = memory;
            // The actual microphone response calibration is used only for these three runs and is
            // then switched back off. The flag is not restored if a run throws.
            _parameters.UseActualMicrophoneResponseCalibration = true;
            // Both firmware runs start from the microphone output, so their difference is the
            // digital stage gain alone.
            var micOutput = _puretoneModel.ExecutePart<PuretoneStimulus[], PuretoneStimulus[]>(input, _parameters, "CalculateMicOutput", "CalculateMicOutput");
            var firmwareInput = _puretoneModel.ExecutePart<PuretoneStimulus[], ElectricalFirmwareModel_v3.ModelOperand>(micOutput, _parameters, "CalcFirmwareInputPuretone", "CalcFirmwareInputPuretone").PuretoneFirmwareInput;
            var firmwareOutput = _puretoneModel.ExecutePart<PuretoneStimulus[], PuretoneStimulus[]>(micOutput, _parameters, "CalcFirmwareInputPuretone", "CalcFirmwareOutputPuretone");

            _parameters.UseActualMicrophoneResponseCalibration = false;
            // Gain is firmware output minus firmware input, tone by tone.
            return VectorMath.Subtract(firmwareOutput, firmwareInput);
        }

        /// <summary>
        /// Calculates the detector levels from the acoustic input. Accounts for microphone sensitivty and directionality but not digital electric gain.
        /// </summary>
        /// <param name="input">The acoustic input to the microphone.</param>
        /// <returns>The value passed to the compression calculation algorithm at the output of the detector.</returns>
        public Broadband16Stimulus CalculateFirmwareInputToDetectorLevel(Broadband80Stimulus input, int memory)
        {
            _parameters.CurrentMemory = memory;
            var firmwareInput = _broadbandModel.ExecutePart<Broadband80Stimulus, ElectricalFirmwareModel_v3.ModelOperand>(new Broadband80Stimulus(), _parameters, "CalcFirmwareInputBroadband", "CalcFirmwareInputBroadband").FirmwareInput;
            // A zero-level run gives the electrical input gain alone. Subtracting it lets the
            // partial run re-apply it without counting it twice.
            var firmwareInputToDetector = input - firmwareInput;
            return _broadbandModel.ExecutePart<Broadband80Stimulus, ElectricalFirmwareModel_v3.ModelOperand>(firmwareInputToDetector, _parameters, "CalcFirmwareInputBroadband", "CalcFastLogMeanBroadband").FastLogMean;
        }

        /// <summary>
        /// Calculates the detector levels from the acoustic input. Accounts for microphone sensitivty and directionality but not digital electric gain.
        /// </summary>
        /// <param name="input">The acoustic input to the microphone.</param>
        /// <returns>The value passed to the compression calculation algorithm at the output of the detector.</returns>
        public PuretoneStimulus[] CalculateFirmwareInputToDetectorLevel(PuretoneStimulus[] input, int memory)
        {
            _parameters.CurrentMemory = memory;
            var electricalInputGain = _puretoneModel.ExecutePart<PuretoneStimulus[], ElectricalFirmwareModel_v3.ModelOperand>(input, _parameters, "CalcFirmwareInputPuretone", "CalcFirmwareInputPuretone").PuretoneFirmwareInput;
            // The electrical input gain measured for each tone is removed before the detector run.
            // This is because the run starts at CalcFirmwareInputPuretone, which applies that gain
            // again. The index pairing assumes the firmware input keeps the input's order and
            // length.
            var firmwareInputToDetector = Enumerable.Range(0, input.Length)
                .Select(idx => new PuretoneStimulus(input[idx].Tone, input[idx].Value - electricalInputGain[idx].Value));
            var rv = _puretoneModel.ExecutePart<PuretoneStimulus[], ElectricalFirmwareModel_v3.ModelOperand>(firmwareInputToDetector.ToArray(), _parameters, "CalcFirmwareInputPuretone", "CalcFastLogMeanPuretone").PuretoneFastLogMean;
            var returnValue = new PuretoneStimulus[input.Length];
            for (int idx = 0; idx < input.Length; ++idx)
            {
                float total = 0;
                for (int bIdx = 0; bIdx < Enumerator<Broadband16>.Length; ++bIdx)
                {
                    // The maximum starts at 0 rather than float.MinValue, so a tone whose detector
                    // bands are all negative reports 0.
                    total = Math.Max(total, rv[idx, bIdx]);
                }
                returnValue[idx] = new PuretoneStimulus(input[idx].Tone, total);
            }
            return returnValue;
        }

        public Broadband80Stimulus CalculateFirmwareInputToHearingInstrumentOutputLevel(Broadband80Stimulus input, int memory)
        {
            _parameters.CurrentMemory = memory;
            var firmwareInput = _broadbandModel.ExecutePart<Broadband80Stimulus, ElectricalFirmwareModel_v3.ModelOperand>(new Broadband80Stimulus(), _parameters, "CalcFirmwareInputBroadband", "CalcFirmwareInputBroadband").FirmwareInput;
            // This removes the electrical input gain for the same reason, before the firmware
            // blocks re-apply it. Receiver sensitivity and a fixed 74 dB are then added to the
            // receiver input level.
            var withoutGain = input - firmwareInput;
            var output = _broadbandModel.ExecutePart<Broadband80Stimulus, Broadband80Stimulus>(withoutGain, _parameters, "CalcFirmwareInputBroadband", "CalcReceiverInputBroadband");
            return output + _parameters.ReceiverSensitivity + 74f;
        }

        public PuretoneStimulus[] CalculateFirmwareInputToHearingInstrumentOutputLevel(PuretoneStimulus[] input, int memory)
        {
            _parameters.CurrentMemory = memory;
            var electricalInputGain = _puretoneModel.ExecutePart<PuretoneStimulus[], ElectricalFirmwareModel_v3.ModelOperand>(input, _parameters, "CalcFirmwareInputPuretone", "CalcFirmwareInputPuretone").PuretoneFirmwareInput;
            var withoutGain = input.Select((stimulus, index) => new PuretoneStimulus(stimulus.Tone, stimulus.Value - electricalInputGain[index].Value)).ToArray();
            var output = _puretoneModel.ExecutePart<PuretoneStimulus[], PuretoneStimulus[]>(withoutGain, _parameters, "CalcFirmwareInputPuretone", "CalcReceiverInputPuretone");
            for (int index = 0; index < output.Length; ++index)
            {
                // This adds the same per-tone receiver sensitivity and 74 dB as the broadband
                // overload, indexed by the tone's Broadband80 bin.
                output[index].Value += _parameters.ReceiverSensitivity.Data[(int)output[index].Tone] + 74f;
            }
            return output;
        }

        /// <summary>
        /// Calculates the fast log mean output levels from the detector stage given an input with gain.
        /// </summary>
        /// <param name="input">The input levels to the detector.</param>
        /// <returns>The levels at the output of the fast-log-mean detector.</returns>
        public Broadband16Stimulus CalculateDetectorLevels(Broadband80Stimulus input)
        {
            return _broadbandModel.ExecutePart<Broadband80Stimulus, ElectricalFirmwareModel_v3.ModelOperand>(input, _parameters, "CalcFirmwareInputBroadband", "CalcFastLogMeanBroadband").FastLogMean;
        }

        /// <summary>
        /// Calculates the receiver level given an input in dB.
        /// </summary>
        /// <param name="input">The input levels.</param>
        /// <returns>The output levels from the detector with gain applied.</returns>
        public Broadband80Stimulus CalculateReceiverInput(Broadband80Stimulus input)
        {
            return _broadbandModel.ExecutePart<Broadband80Stimulus, Broadband80Stimulus>(input, _parameters, "CalcFirmwareInputBroadband", "CalcReceiverInputBroadband");
        }

        public Broadband80Stimulus CalculateMicrophoneOutputLevelFromDetectorLevel(Broadband16Stimulus detectorLevels)
        {
            // The detector levels are spread back out to 80 bins to give the starting guess for
            // the iteration.
            var inputs = detectorLevels.ToBroadband80(true);
            var firmwareInput = _broadbandModel.ExecutePart<Broadband80Stimulus, ElectricalFirmwareModel_v3.ModelOperand>(new Broadband80Stimulus(), _parameters, "CalcFirmwareInputBroadband", "CalcFirmwareInputBroadband").FirmwareInput;
            // The electrical input gain, measured with a zero-level run, is removed from the
            // starting guess. This is needed because CalculateDetectorLevels applies that gain
            // again from CalcFirmwareInputBroadband.
            inputs -= firmwareInput;
            // This is the power sum of the requested detector levels, in dB. For example, two
            // channels at 50 dB give 10*log10(2*10^5) = 53.01 dB. The 1e-10 keeps Log10 finite
            // when every channel is very low.
            var total = VectorMath.Pow(10, detectorLevels * 0.1f).Sum();
            total = 10 * (float)Math.Log10(total + 1e-10f);
            var currentError = float.MaxValue;
            uint count = 0;
            // This runs at most 10 passes and stops once the total-power error is 0.01 dB or less.
            // Each pass adds the whole dB error to every one of the 80 bins, which keeps the
            // spectral shape. For example, a target total of 60 dB and a detector total of 57 dB
            // gives +3 dB to all bins on the next pass.
            while (count++ < 10 && currentError > 0.01f)
            {
                var fastLogMeans = CalculateDetectorLevels(inputs);
                // The error is the target total minus the total the detector reports for the
                // current guess. A positive value means the guess is too quiet.
                currentError = -10f * (float)Math.Log10(VectorMath.Pow(10, fastLogMeans * 0.1f).Sum() + 1e-10f) + total;
                inputs += currentError;
            }

            // The calibration adjustment is added back so that the result is on the same scale as
            // CalculateMicOutput, which subtracts it.
            return inputs + _parameters.CalibrationAdjustment;
        }

        /// <summary>
        /// Calculates the receiver input from microphone inputs.
        /// </summary>
        /// <param name="inputs">The inputs to the receiver.</param>
        /// <returns>The output of the receiver.</returns>
        public PuretoneStimulus[] CalculateMicrophoneInputToReceiverInput(PuretoneStimulus[] inputs, int memory)
        {
            _parameters.CurrentMemory = memory;
            return _puretoneModel.ExecutePart<PuretoneStimulus[], PuretoneStimulus[]>(inputs, _parameters, "CalculateMicOutput", "CalcReceiverInputPuretone");
        }

        /// <summary>
        /// Calculates the microphone output level and the receiver input level.
        /// </summary>
        /// <param name="detectorLevels">The detector input coming from level detect.</param>
        /// <param name="gain">The gain coming from the compression calculator.</param>
        /// <param name="micOutput">The output of the microphone stage.</param>
        /// <param name="receiverInput">The output of the electronics stage.</param>
        public void CalculateMicrophoneOutputAndReceiverInput(Broadband16Stimulus detectorLevels, Broadband16Stimulus gain, int memory,
            out Broadband80Stimulus micOutput, out Broadband80Stimulus receiverInput)
        {
            _parameters.CurrentMemory = memory;
            // The microphone output is solved iteratively, so its detector total matches
            // detectorLevels before the compression gain is applied.
            micOutput = CalculateMicrophoneOutputLevelFromDetectorLevel(detectorLevels);
            var modelOperand = _broadbandModel.ExecutePart<Broadband80Stimulus, ElectricalFirmwareModel_v3.ModelOperand>(micOutput, _parameters, "CalcFirmwareInputBroadband", "CalcFirmwareInputBroadband");
            receiverInput = _broadbandModel.ExecutePart<ElectricalFirmwareModel_v3.ModelOperand, Broadband80Stimulus>(
                new ElectricalFirmwareModel_v3.ModelOperand
                {
                    SteadyStateGainPower = VectorMath.Pow(10, gain * 0.05f),
                    FirmwareInput = modelOperand.FirmwareInput,
                    FirmwareInputPower = modelOperand.FirmwareInputPower
                }
                ,
                _parameters, "CalcFirmwareOutputBroadband", "CalcReceiverInputBroadband");
            // This puts the receiver input on the calibrated scale used by the other stage
            // outputs.
            receiverInput = receiverInput - _parameters.CalibrationAdjustment;
        }

        public float CalculateFullAnalogWithoutSaturationConsideration(Puretone frequency, int memory)
        {
            _parameters.CurrentMemory = memory;

            // The full analog chain is built as a sum of stage gains in dB: microphone level,
            // firmware input gain, firmware output gain and receiver output. The receiver output
            // is taken with saturation off.
            float mic = _parameters.MicrophoneSensitivity[(int)frequency] - Constants.MicLevelUsedToMeasuredbV;

            // The firmware input stage is probed at 50 dB above the microphone level. Its gain is
            // the output minus that probe level and minus the calibration adjustment.
            float electricalGain = mic + 50f;
            var firmwareInput = _puretoneModel.ExecutePart<PuretoneStimulus[], ElectricalFirmwareModel_v3.ModelOperand>(new[] { new PuretoneStimulus(frequency, electricalGain) }, _parameters, "CalcFirmwareInputPuretone", "CalcFirmwareInputPuretone").PuretoneFirmwareInput[0];
            float firmwareInputGain = firmwareInput.Value - electricalGain - _parameters.CalibrationAdjustment;

            var firmwareOutput = _puretoneModel.ExecutePart<PuretoneStimulus[], PuretoneStimulus[]>(new[] { new PuretoneStimulus(frequency, 0) }, _parameters, "CalcReceiverInputPuretone", "CalcReceiverInputPuretone")[0];

            bool limitToSaturation = _parameters.LimitToSaturation;
            // Saturation is turned off only for the receiver block, and the caller's setting is
            // restored before returning.
            _parameters.LimitToSaturation = false;

            var receiverOutput = _puretoneModel.ExecutePart<PuretoneStimulus[], PuretoneStimulus[]>(new[] { new PuretoneStimulus(frequency, 0) }, _parameters, "CalcAcousticOutput", "CalcAcousticOutput")[0];

            _parameters.LimitToSaturation = limitToSaturation;

            return mic + firmwareInputGain + firmwareOutput.Value + receiverOutput.Value;
        }

        public float CalculateInputToLevelDetectForChannel(Broadband16 channel, int memory)
        {
            if (!_inputToLevelDetectCacheValid)
            {
                _parameters.CurrentMemory = memory;
                var microphoneOutput = CalculateInputStageLevel(LTASSSpectrum50dB100Hz, memory);
                var detectorLevels = CalculateDetectorLevels(microphoneOutput);

                _inputToLevelDetectCache = new Broadband16Stimulus();
                for (int i = 0; i < Enumerator<Broadband16>.Length; ++i)
                {
                    // The cache is filled on the first call, using that call's memory and the
                    // calibration adjustment current at that time. Later calls read from it
                    // without recomputing, whatever memory or channel they pass. Each entry is the
                    // LTASS power-summed channel level minus the detector level for that channel,
                    // plus the adjustment. The adjustment is added back because
                    // CalculateInputStageLevel ran the microphone block with it set to zero.
                    _inputToLevelDetectCache[i] = LTASSSpectrum50dB500Hz[i] - detectorLevels[i] + _parameters.CalibrationAdjustment;
                }

                _inputToLevelDetectCacheValid = true;
            }

            return _inputToLevelDetectCache[(int)channel];
        }
    }
}
