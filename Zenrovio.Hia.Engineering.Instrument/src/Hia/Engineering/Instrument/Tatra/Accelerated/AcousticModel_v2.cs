using System;
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Engineering.Instrument.Model.Common;
using FwMemId = Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeID;
using FwParamId = Zenrovio.Hia.Engineering.Firmware.ParamIdentifier;
using Math = System.Math;

namespace Zenrovio.Hia.Engineering.Instrument.Tatra.Accelerated
{
    using IModelCalculation = Zenrovio.Hia.Engineering.Instrument.Model.Common.IModelCalculation;

    /// <summary>
    /// Accelerated Tatra Acoustic Model Version 2.
    /// </summary>
    public class AcousticModel_v2 : IModelCalculation, IModelCalculationInternal<TatraModelParameters_v2>, IModelCalculationInternal
    {
        /// <summary>
        /// Specifies the type of interpolation used to create a curve that is defined by a set of tabulated points.
        /// </summary>
        public enum InterpolationMode
        {
            /// <summary>
            /// The curve is linearly interpolated in the abscissa (x values). This is useful when a curve is defined
            /// at linearly spaced values of the abscissa.
            /// </summary>
            LinearAbscissa = 0,
            /// <summary>
            /// The natural log is applied to the abscissa (x values) before curve calculation. This is useful when a
            /// curve is defined at integral values of the abscissa (for example, frequency values that change logarithmically).
            /// </summary>
            LogarithmicAbscissa = 1
        }

        private EngineeringInstrument _instrument;
        private TatraModelParameters_v2 _parameters;
        private readonly ElectricalFirmwareModel_v2 _electricalFirmwareModel;
        /// <summary>
        /// Contains Tatra model blocks for Broadband80 inputs.
        /// </summary>
        private readonly SealedModelBlockCollection<Broadband80Stimulus, TatraModelParameters_v2, Broadband80Stimulus> _broadbandModel;
        /// <summary>
        /// Contains Tatra model blocks for Puretone inputs.
        /// </summary>
        private readonly SealedModelBlockCollection<PuretoneStimulus[], TatraModelParameters_v2, PuretoneStimulus[]> _puretoneModel;

        /// <summary>
        /// The LTASS Spectrum defined at 50dB SPL. 
        /// Data is from IEEE 2003;31(2):124-135. article "Long-term test material for hearing aid measurements."
        /// </summary>
        private static readonly Broadband80Stimulus LTASSSpectrum50dB100Hz = new Broadband80Stimulus(Get50dBLTASS100HzSpectrum());
        /// <summary>
        /// This is derived from the 100 Hz spectrum by power-summing into 16 channels. Because it
        /// is a static initializer, it depends on LTASSSpectrum50dB100Hz being initialized first,
        /// which the declaration order ensures.
        /// </summary>
        private static readonly Broadband16Stimulus LTASSSpectrum50dB500Hz = ConvertToBroadband16(LTASSSpectrum50dB100Hz);
        private bool _limitToSaturation = true;
       
        public bool _modelExpansion = false;
        /// <summary>
        /// This has one entry per Broadband16 channel and is indexed by the channel's integer
        /// value.
        /// </summary>
        private static readonly int[] ChannelCenterFrequencies = { 200, 500, 1000, 1500, 2000, 2500, 3000, 3500, 4000, 4500, 5000, 5500, 6000, 6500, 7000, 7500 };
        private bool _inputToLevelDetectCacheValid;
        private Broadband16Stimulus _inputToLevelDetectCache;
        /// <summary>
        /// A null value means the high-output levels have not been computed yet. A failed
        /// calculation leaves it null, so the next call retries.
        /// </summary>
        private Broadband16Stimulus _hiOutputLevelMinOclThreshold_dbSPL = null;

        /// <summary>
        /// Returns float.MinValue for an empty array, so callers must not read that as a real
        /// level.
        /// </summary>
        private static float Max(float[] data)
        {
            float max = float.MinValue;

            for (int index = 0; index < data.Length; index++)
            {
                max = Math.Max(data[index], max);
            }

            return max;
        }

        private void Calibrate()
        {
            // Calibration runs the 1 kHz calibration tone through the microphone stage up to the
            // fast log mean detector.
            float[,] fastLogMean = _puretoneModel.ExecutePart<PuretoneStimulus[], ElectricalFirmwareModel_v2.ModelOperand>(new[]
                                                              {
                                                                  new PuretoneStimulus(Puretone._1KHz, Constants.CalibrationInputAt1KHz)
                                                              }, _parameters, "CalculateMicOutput", "CalcFastLogMeanPuretone")
                .PuretoneFastLogMean;

            Broadband16Stimulus broad16 = new Broadband16Stimulus(i => fastLogMean[0, (int)i] );
            // The adjustment is the highest detector level across channels minus the target. The
            // microphone stage subtracts it, so after calibration the 1 kHz calibration input
            // reads the calibration output level at the detector.
            _parameters.CalibrationAdjustment = broad16.Max() - Constants.CalibrationOutputAt1Khz;
        }

        /// <summary>
        /// Linearly interpolate a value in x using two x,y coordinates.
        /// </summary>
        /// <param name="xLower">The x value of the first x,y coordinate.</param>
        /// <param name="yLower">The y value of the first x,y coordinate.</param>
        /// <param name="xUpper">The x value of the second x,y coordinate.</param>
        /// <param name="yUpper">The y value of the second x,y coordinate.</param>
        /// <param name="xInside">The x value to be used to calculate y on the curve between x,y pairs 1 and 2.</param>
        /// <param name="interpolationMode">Specifies whether to interpolate in a linear manner between the points (X axis does not get scale), or in a logarithmic manner (natural log applied to X axis input).</param>
        /// <returns>The y value that lies between the abscissae xLower and xUpper.</returns>
        /// <remarks>
        /// This function has logic to handle the case where the x-value input is both the lower or upper bounds.
        /// 
        /// This function can also handle logarithmic scaling of the input abscissa (x values), useful for linearly interpolating a logarithmically spaced curve.
        /// </remarks>
        private static float LinearlyInterpolateValues(float xLower, float yLower, float xUpper, float yUpper, float xInside, InterpolationMode interpolationMode)
        {
            // check preconditions
            if (xUpper <= xLower)
            {
                // Equal abscissae are rejected as well, since deltaX would be zero in the slope
                // below.
                throw new ArgumentException(string.Format(System.Globalization.CultureInfo.InvariantCulture, "xUpper (={0}) must be greater than xLower (={1})", xUpper, xLower));
            }

            // log scaling
            if (interpolationMode == InterpolationMode.LogarithmicAbscissa)
            {
                // The natural log is only defined for positive values, so all three abscissae are
                // checked before any of them is transformed.
                if (xLower <= 0) { throw new ArgumentException(string.Format(System.Globalization.CultureInfo.InvariantCulture, "xLower (={0}) must be greater than zero", xLower)); }
                if (xUpper <= 0) { throw new ArgumentException(string.Format(System.Globalization.CultureInfo.InvariantCulture, "xUpper (={0}) must be greater than zero", xUpper)); }
                if (xInside <= 0) { throw new ArgumentException(string.Format(System.Globalization.CultureInfo.InvariantCulture, "xInside (={0}) must be greater than zero", xInside)); }

                // After this, the interpolation is a straight line in ln(x). For example, with
                // points (100, 55.5) and (125, 56.6) and x = 110, the fraction is ln(1.1) /
                // ln(1.25) = 0.0953 / 0.2231 = 0.427. That gives y = 55.5 + 0.427 * 1.1 = 55.97.
                xLower = (float)Math.Log(xLower);
                xUpper = (float)Math.Log(xUpper);
                xInside = (float)Math.Log(xInside);
            }

            float deltaY = yUpper - yLower;
            float deltaX = xUpper - xLower;
            // When xInside equals xLower this returns yLower exactly, which is how exact table
            // hits are handled.
            float yInside = yLower + (deltaY / deltaX) * (xInside - xLower);
            return yInside;
        }

        /// <summary>
        /// Calculate a linearly interpolated value at each of the values given in the xValues array.
        /// </summary>
        /// <param name="tabulatedCurveData">A sorted list of x,y coordinates that defines a curve that will be linearly interpolated.</param>
        /// <param name="xValues">The x values for the results of the linear interpolation.</param>
        /// <param name="interpolationMode">Specifies whether to interpolate in a linear manner between the points (X axis does not get scale), or in a logarithmic manner (natural log applied to X axis input).</param>
        /// <returns>An array of y values that are calculated to be on the line that connects the points in tabulatedCurveData.</returns>
        /// <remarks>
        /// This function can also handle a logarithmic inputs (X)
        /// </remarks>
        private static float[] LinearlyInterpolateCurve(SortedList<float, float> tabulatedCurveData, float[] xValues, InterpolationMode interpolationMode)
        {
            // this is a brute force binary search.
            // it will not work if xValues are repeated in the tabulatedCurveData.

            float[] results = new float[xValues.Length];
            // The keys are copied into a plain array so that Array.BinarySearch can run on the
            // sorted keys. SortedList keeps them in ascending order.
            float[] keys = new float[tabulatedCurveData.Count];
            tabulatedCurveData.Keys.CopyTo(keys, 0);

            for (int xValueIndex = 0; xValueIndex < xValues.Length; ++xValueIndex)
            {
                int lowerIndex;
                // Every xValue must satisfy first key <= x < last key. A value below the first key
                // gives lowerIndex -1, and a value at or above the last key makes upperIndex run
                // past the end. Either case throws.
                int found = Array.BinarySearch(keys, xValues[xValueIndex]);
                if (found < 0)
                {
                    // not found, so found is the bitwise complement of the insert position.
                    // therefore, by taking the bitwise complement we get the location of 
                    // the point greater than result(which is the upper index of the pair)
                    // to get the lower index, we subtract 1.
                    lowerIndex = ~found - 1;
                }
                else
                {
                    // On an exact hit the hit becomes the lower point and the next key becomes the
                    // upper point, so the exact y value comes back unchanged.
                    lowerIndex = found;
                }

                int upperIndex = lowerIndex + 1;
                float xLower = tabulatedCurveData.Keys[lowerIndex];
                float yLower = tabulatedCurveData.Values[lowerIndex];
                float xUpper = tabulatedCurveData.Keys[upperIndex];
                float yUpper = tabulatedCurveData.Values[upperIndex];
                float xInside = xValues[xValueIndex];

                float value = LinearlyInterpolateValues(
                    xLower, yLower,
                    xUpper, yUpper,
                    xInside, interpolationMode);

                results[xValueIndex] = value;
            }

            return results;
        }

        /// <summary>
        /// Get the LTASS measured at 50dB with the ICRA male talker.
        /// </summary>
        /// <returns>Returns an array of Broadband80 values for the audiometric frequency range (upper limit of 8KHz).</returns>
        private static float[] Get50dBLTASS100HzSpectrum()
        {
            // first generate a audiometric list of audiometric frequencies up to 8KHz.
            // at 100Hz granularity.
            List<int> frequencies = new List<int>();
            // This gives 80 frequencies from 100 to 8000 Hz. The count must match the 80 entries
            // in increms and the Broadband80 length.
            for (int i = 100; i <= 8000; i += 100)
            {
                frequencies.Add(i);
            }
            int[] allFreqs = frequencies.ToArray();

            // from IEEE 2003;31(2):124-135. article "Long-term test material for hearing aid measurements."
            // this information is on table 8.
            // For ICRA
            SortedList<float, float> dataSPLRelative = new SortedList<float, float>(25);
            // These keys span 63 Hz to 10 kHz. That brackets the whole 100 to 8000 Hz grid, which
            // satisfies the precondition of LinearlyInterpolateCurve.
            dataSPLRelative.Add(63f, 38.6f);
            dataSPLRelative.Add(80f, 43.5f);
            dataSPLRelative.Add(100, 55.5f);
            dataSPLRelative.Add(125f, 56.6f);
            dataSPLRelative.Add(160f, 57.8f);
            dataSPLRelative.Add(200f, 58.9f);
            dataSPLRelative.Add(250f, 59.8f);
            dataSPLRelative.Add(315f, 60.9f);
            dataSPLRelative.Add(400f, 62.1f);
            dataSPLRelative.Add(500f, 62.1f);
            dataSPLRelative.Add(630f, 60.5f);
            dataSPLRelative.Add(800f, 56.8f);
            dataSPLRelative.Add(1000f, 53.7f);
            dataSPLRelative.Add(1250f, 53.0f);
            dataSPLRelative.Add(1600f, 52.0f);
            dataSPLRelative.Add(2000f, 48.7f);
            dataSPLRelative.Add(2500f, 48.1f);
            dataSPLRelative.Add(3150f, 46.8f);
            dataSPLRelative.Add(4000f, 45.6f);
            dataSPLRelative.Add(5000f, 44.5f);
            dataSPLRelative.Add(6300f, 44.3f);
            dataSPLRelative.Add(8000f, 43.7f);
            dataSPLRelative.Add(10000f, 43.4f);

            // we will interpolate data into all the audiometric frequencies
            float[] interpolateFreq = new float[allFreqs.Length];
            for (int i = 0; i < allFreqs.Length; i++)
            {
                interpolateFreq[i] = allFreqs[i];
            }

            // log scale 2nd argument for its abscissa.
            float[] dataFreq = LinearlyInterpolateCurve(dataSPLRelative, interpolateFreq, InterpolationMode.LogarithmicAbscissa);

            // the given data is noise band centered so to gain some granularity, add in the following at all frequencies to correct the data
            // this "correction" has been done offline.
            float[] increms = new[]{
                6.368f, 3.368f, 1.499f   , 0.368f, -0.632f, -1.401f, -2.044f, -2.632f, -3.132f, -3.632f,
                -4.032f, -4.432f, -4.775f, -5.060f, -5.346f, -5.632f, -5.882f, -6.132f, -6.382f, -6.632f,
                -6.832f, -7.032f, -7.232f, -7.432f, -7.632f, -7.786f, -7.939f, -8.093f, -8.247f, -8.401f,
                -8.555f, -8.691f, -8.808f, -8.926f, -9.044f, -9.161f, -9.279f, -9.340f, -9.514f, -9.632f,
                -9.732f, -9.832f, -9.932f, -10.032f, -10.132f, -10.232f, -10.332f, -10.432f, -10.532f, -10.632f,
                -10.709f, -10.786f, -10.862f, -10.939f, -11.016f, -11.093f, -11.17f, -11.247f, -11.324f, -11.401f,
                -11.478f, -11.555f, -11.632f, -11.691f, -11.749f, -11.808f, -11.867f, -11.926f, -11.985f, -12.044f,
                -12.102f, -12.161f, -12.220f, -12.279f, -12.338f, -12.396f, -12.455f, -12.514f, -12.573f, -12.632f,
            };

            float[] LTASSSPL = new float[allFreqs.Length];
            for (int i = 0; i < allFreqs.Length; i++)
            {
                // Each value is the interpolated table level plus its per-frequency increment,
                // then shifted by -70 + 50 = -20 dB. At 100 Hz this is 55.5 + 6.368 - 20 = 41.868
                // dB SPL.
                LTASSSPL[i] = dataFreq[i] + increms[i] - 70 + 50;
            }

            return LTASSSPL;
        }

        /// <summary>
        /// Converts Broadband80 measurements from a frequency sensitive level to a broadband16 frequency sensitive level.
        /// </summary>
        /// <param name="input">The broadband80 frequency sensitive measurements to be converted.</param>
        /// <returns>A Broadband16 set of levels that best capture the input broadband80 levels.</returns>
        private static Broadband16Stimulus ConvertToBroadband16(Broadband80Stimulus input)
        {
            Broadband16Stimulus broadband16 = new Broadband16Stimulus();
            // Each Broadband16 channel is the power sum of the 100 Hz bins that the Tatra channel
            // mapping assigns to it.
            foreach (var channeli in Enumerator<Broadband16>.Values)
            {
                float sumPower = 0;
                foreach (int frequency in HelperExtensions.GetFrequenciesInChannelForTatra(channeli))
                {
                    // The levels are summed as powers, not as dB. Two bins at 40 dB give 10 *
                    // log10(2 * 10^4) = 43.01 dB.
                    sumPower += (float)Math.Pow(10, input[(int)frequency.Broadband()] / 10);
                }

                // If a channel had no frequencies, sumPower would stay 0 and Log10 would give
                // negative infinity.
                broadband16[(int)channeli] = 10 * (float)Math.Log10(sumPower);
            }

            return broadband16;
        }

        /// <inheritdoc />
        public EngineeringInstrument Instrument
        {
            get { return _instrument; }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }

                _instrument = value;
                _inputToLevelDetectCacheValid = false;
                _hiOutputLevelMinOclThreshold_dbSPL = null;

                //Pass in 6 for the Compression Groups, instead of read.
                //Tatra supports multimemory now and can call this method multiple times (list mode).
                //We will require a new call to SetInstrument if we want model changes to take effect.
                _parameters = new TatraModelParameters_v2(_instrument, _limitToSaturation, _modelExpansion, 6);
                // The firmware blocks must see the new parameters before Calibrate runs, because
                // Calibrate executes those blocks.
                _electricalFirmwareModel.Parameters = _parameters;
                // Calibrate overwrites CalibrationAdjustment, so it must run after the parameters
                // are replaced.
                Calibrate();
            }
        }

        /// <inheritdoc />
        public bool LimitToSaturation
        {
            get { return _limitToSaturation; }
            set
            {
                _limitToSaturation = value;
                // Before an instrument is set there are no parameters. The value is then kept only
                // in the field and picked up when the instrument is set.
                if (_parameters != null)
                {
                    _parameters.LimitToSaturation = value;
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AcousticModel_v2"/> class.
        /// </summary>
        public AcousticModel_v2()
        {
            _electricalFirmwareModel = new ElectricalFirmwareModel_v2();

            _broadbandModel = ModelBlockCollection.Begin<Broadband80Stimulus, TatraModelParameters_v2>()
                .Add<Broadband80Stimulus>("CalculateMicOutput", (input, parameters) =>
                    {
                        var micSensitivity = parameters.MicrophoneSensitivity;
                        float calibrationAdjustment = parameters.CalibrationAdjustment;
                        // The input is dB SPL. Microphone sensitivity is added and the measurement
                        // reference level is removed to get the electrical level. The calibration
                        // adjustment is then taken off.
                        var micOutput = input + micSensitivity - Constants.MicLevelUsedToMeasuredbV - calibrationAdjustment;
                        LastResults.MicrophoneInput = micOutput;
                        return micOutput;
                    })
                .Add(_electricalFirmwareModel.BroadbandModelBlocks)
                .Add<Broadband80Stimulus>("CalcAcousticOutput", (input, parameters) =>
                    {
                        var rcvSensitivity = parameters.ReceiverSensitivity;
                        var sysSaturation = parameters.SystemSaturation;
                        bool limitSaturation = parameters.LimitToSaturation;
                        var acousticOutputGain = parameters.AcousticPlumbingItemGain;

                        //Convert the level back to acoustic dBSPL
                        var levelPreLimiting = input + rcvSensitivity + Constants.MicLevelUsedToMeasuredbV;
                        // Saturation is a per-frequency ceiling that is applied before the
                        // plumbing gain is added. The plumbing gain can therefore lift the output
                        // above system saturation.
                        var levelPostLimiting = VectorMath.Min(levelPreLimiting, sysSaturation);
                        var outputLevel = limitSaturation ? levelPostLimiting : levelPreLimiting;

                        var output = outputLevel + acousticOutputGain;
                        LastResults.AcousticOutput = output;
                        return output;
                    })
                .End();

            _puretoneModel = ModelBlockCollection.Begin<PuretoneStimulus[], TatraModelParameters_v2>()
                .Add<PuretoneStimulus[]>("CalculateMicOutput", (input, parameters) =>
                {
                    var micSensitivity = parameters.MicrophoneSensitivity;
                    float calibrationAdjustment = parameters.CalibrationAdjustment;
                    for (int i = 0; i < input.Length; i++)
                    {
                        // This writes into the caller's array elements. A caller who reuses its
                        // input array will see the microphone-stage levels.
                        input[i].Value += micSensitivity[(int)input[i].Tone] - Constants.MicLevelUsedToMeasuredbV - calibrationAdjustment;
                    }

                    return input;
                })
                .Add(_electricalFirmwareModel.PuretoneModelBlocks)
                .Add<PuretoneStimulus[]>("CalcAcousticOutput", (input, parameters) =>
                {
                    // Unlike the microphone stage, the output stage builds a new array, so the
                    // input array is left unchanged.
                    PuretoneStimulus[] result = new PuretoneStimulus[input.Length];
                    var rcvGain = parameters.ReceiverSensitivity.Data;
                    var sysSaturation = parameters.SystemSaturation.Data;
                    bool limitSaturation = parameters.LimitToSaturation;
                    var acousticOutputGain = parameters.AcousticPlumbingItemGain.Data;

                    for (int i = 0; i < input.Length; i++)
                    {
                        // Each tone's integer value indexes the per-frequency receiver, saturation
                        // and plumbing tables.
                        int idx = (int)(input[i].Tone);
                        var levelPreLimiting = input[i].Value + rcvGain[idx] + Constants.MicLevelUsedToMeasuredbV;
                        var levelPostLimiting = Math.Min(levelPreLimiting, sysSaturation[idx]);
                        result[i] = new PuretoneStimulus(input[i].Tone, (limitSaturation ? levelPostLimiting : levelPreLimiting) + acousticOutputGain[idx]);
                    }

                    return result;
                })
                .End();

        }

        /// <inheritdoc />
        public Broadband80Stimulus CalculateAcousticOutput(Broadband80Stimulus input, int memory)
        {
            // CurrentMemory is stored on the shared parameters object. It stays set after the call
            // and applies to later calls that do not set it.
            _parameters.CurrentMemory = memory;
            var res = _broadbandModel.Execute(input, _parameters);
            return res;
        }

        /// <inheritdoc />
        public PuretoneStimulus[] CalculateAcousticOutput(PuretoneStimulus[] input, int memory)
        {
            _parameters.CurrentMemory = memory;
            return _puretoneModel.Execute(input, _parameters);
        }

        /// <inheritdoc />
        public Broadband80Stimulus CalculateDigitalStageOutputLevel(int memory)
        {
            _parameters.CurrentMemory = memory;
            // With a zero-level input, each partial run returns the gain of its stage. Adding the
            // receiver-input result to the unsaturated output-stage result gives the
            // digital-to-acoustic level for a 0 dB input.
            var broadbandReceiverIn = _broadbandModel.ExecutePart<Broadband80Stimulus, Broadband80Stimulus>(new Broadband80Stimulus(), _parameters, "CalcReceiverInputBroadband", "CalcReceiverInputBroadband");
            var originalLimitSaturation = _parameters.LimitToSaturation;
            // Saturation is switched off only for the output-stage run and restored right after,
            // so the caller's setting is unchanged.
            _parameters.LimitToSaturation = false;
            var acoustOut = _broadbandModel.ExecutePart<Broadband80Stimulus, Broadband80Stimulus>(new Broadband80Stimulus(), _parameters, "CalcAcousticOutput", "CalcAcousticOutput");
            _parameters.LimitToSaturation = originalLimitSaturation;
            return broadbandReceiverIn + acoustOut;  
        }

        /// <inheritdoc />
        public PuretoneStimulus[] CalculateDigitalStageOutputLevel(Puretone[] tones, int memory)
        {
            _parameters.CurrentMemory = memory;
            // Each tone starts at 0 dB, so the results are gains for each tone.
            var puretoneReceiverIn = _puretoneModel.ExecutePart<PuretoneStimulus[], PuretoneStimulus[]>(tones.Select(tone => new PuretoneStimulus(tone, 0)).ToArray(), _parameters, "CalcReceiverInputPuretone", "CalcReceiverInputPuretone");
            var originalLimitSaturation = _parameters.LimitToSaturation;
            _parameters.LimitToSaturation = false;
            var acoustOut = _puretoneModel.ExecutePart<PuretoneStimulus[], PuretoneStimulus[]>(tones.Select(tone => new PuretoneStimulus(tone, 0)).ToArray(), _parameters, "CalcAcousticOutput", "CalcAcousticOutput");
            _parameters.LimitToSaturation = originalLimitSaturation;
            // The receiver-input array is reused as the result, and the output-stage gain is added
            // into it in place.
            var result = puretoneReceiverIn;
            for (int i = 0; i < tones.Length; i++)
            {
                result[i].Value += acoustOut[i].Value;
            }

            return result;
        }

        /// <inheritdoc />
        public Broadband80Stimulus CalculateInputStageLevel(Broadband80Stimulus input, int memory)
        {
            _parameters.CurrentMemory = memory;

            //Turn off calibration adjust.
            var tempCal = _parameters.CalibrationAdjustment;
            // The adjustment is zeroed so that the microphone stage reports the uncalibrated
            // level. It is put back immediately afterwards.
            _parameters.CalibrationAdjustment = 0;
            var spl = _broadbandModel.ExecutePart<Broadband80Stimulus, Broadband80Stimulus>(input, _parameters, "CalculateMicOutput", "CalculateMicOutput");

            //Replace the original CalibrationAdjustment
            _parameters.CalibrationAdjustment = tempCal;
            return spl;
        }

        /// <inheritdoc />
        public PuretoneStimulus[] CalculateInputStageLevel(PuretoneStimulus[] input, int memory)
        {
            _parameters.CurrentMemory = memory;

            //Turn off calibration adjust.
            var tempCal = _parameters.CalibrationAdjustment;
            _parameters.CalibrationAdjustment = 0;
            var spl = _puretoneModel.ExecutePart<PuretoneStimulus[], PuretoneStimulus[]>(input, _parameters, "CalculateMicOutput", "CalculateMicOutput");

            //Replace the original CalibrationAdjustment
            _parameters.CalibrationAdjustment = tempCal;
            return spl;
        }

        /// <inheritdoc />
        public Broadband80Stimulus CalculateOutputStageLevel(Broadband80Stimulus input, int memory)
        {
            _parameters.CurrentMemory = memory;
            var spl = _broadbandModel.ExecutePart<Broadband80Stimulus, Broadband80Stimulus>(input, _parameters, "CalcAcousticOutput", "CalcAcousticOutput");
            return spl;
        }

        /// <inheritdoc />
        public PuretoneStimulus[] CalculateOutputStageLevel(PuretoneStimulus[] input, int memory)
        {
            _parameters.CurrentMemory = memory;
            var spl = _puretoneModel.ExecutePart<PuretoneStimulus[], PuretoneStimulus[]>(input, _parameters, "CalcAcousticOutput", "CalcAcousticOutput");
            return spl;
        }

        /// <inheritdoc />
        public Broadband16Stimulus CalculateInputToLevelDetect(Broadband80Stimulus input, int memory)
        {
            _parameters.CurrentMemory = memory;
            return _broadbandModel.ExecutePart<Broadband80Stimulus, ElectricalFirmwareModel_v2.ModelOperand>(input, _parameters, "CalculateMicOutput", "CalcFastLogMeanBroadband").FastLogMean;
        }

        /// <inheritdoc />
        public PuretoneStimulus[] CalculateInputToLevelDetect(PuretoneStimulus[] input, int memory)
        {
            int[] channelFreqs = { 200, 500, 1000, 1500, 2000, 2500, 3000, 3500, 4000, 4500, 5000, 5500, 6000, 6500, 7000, 7500 };
            _parameters.CurrentMemory = memory;
            // The fast log mean is a matrix whose rows are indexed per channel or per frequency
            // bin and whose columns are scanned for the maximum.
            var fastLog = _puretoneModel.ExecutePart<PuretoneStimulus[], ElectricalFirmwareModel_v2.ModelOperand>(input, _parameters, "CalculateMicOutput", "CalcFastLogMeanPuretone").PuretoneFastLogMean;
            PuretoneStimulus[] result = new PuretoneStimulus[16];
            //find maximum over all bands; we could have multiple tones fitting in one band, in which case
            //we want to output the greatest value.
            for (int i = 0; i < channelFreqs.Length; i++)
            {
                result[i] = new PuretoneStimulus(channelFreqs[i].PureTone(), 0);
                // If the matrix has one row per channel, row i is used. Otherwise the row is
                // chosen from a 100 Hz grid as frequency / 100 - 1, so 1500 Hz maps to row 14.
                if (fastLog.GetLength(0) == channelFreqs.Length)
                {
                    // Several tones can land in one channel, and the largest detector value across
                    // the columns is the one kept.
                    float max = float.MinValue;
                    for (int j = 0; j < fastLog.GetLength(1); ++j)
                    {
                        max = Math.Max(max, fastLog[i, j]);
                    }

                    result[i].Value = max;
                }
                else
                {
                    float max = float.MinValue;
                    int bestChannel = channelFreqs[i] / 100 - 1;
                    for (int j = 0; j < fastLog.GetLength(1); ++j)
                    {
                        max = Math.Max(max, fastLog[bestChannel, j]);
                    }

                    result[i].Value = max;
                }
            }

            return result;
        }

        /// <inheritdoc />
        public float CalculateInputToLevelDetectForChannel(Broadband16 channel, int memory)
        {
            // The table is computed once, using the memory passed on the first call. Later calls
            // return the cached value for any memory.
            if (!_inputToLevelDetectCacheValid)
            {
                _parameters.CurrentMemory = memory;
                // The microphone stage runs with calibration off, using the 50 dB LTASS as the
                // reference speech input.
                var micOutput = CalculateInputStageLevel(LTASSSpectrum50dB100Hz, memory);
                var detectorOutput = CalculateDetectorLevels(micOutput);
                _inputToLevelDetectCache = new Broadband16Stimulus();
                for (int i = 0; i < Enumerator<Broadband16>.Length; ++i)
                {
                    // The value is the reference speech level in the channel minus the detector
                    // reading, plus the calibration adjustment. For example, 40 - 25 + 3 = 18 dB.
                    _inputToLevelDetectCache[i] = LTASSSpectrum50dB500Hz[i] - detectorOutput[i] + _parameters.CalibrationAdjustment;
                }

                _inputToLevelDetectCacheValid = true;
            }

            return _inputToLevelDetectCache[(int)channel];
        }

        /// <inheritdoc />
        public Broadband80Stimulus CalculateElectricalInputLevel(Broadband80Stimulus input, int memory)
        {
            _parameters.CurrentMemory = memory;
            var firmwareInput = _broadbandModel.ExecutePart<Broadband80Stimulus, ElectricalFirmwareModel_v2.ModelOperand>(input, _parameters, "CalcFirmwareInputBroadband", "CalcFirmwareInputBroadband").FirmwareInput;

            // adjust firmware level to match measured value
            var electricalFullOn = firmwareInput - _parameters.CalibrationAdjustment;
            return electricalFullOn;
        }

        /// <inheritdoc />
        public PuretoneStimulus[] CalculateElectricalInputLevel(PuretoneStimulus[] input, int memory)
        {
            _parameters.CurrentMemory = memory;
            var firmwareInput = _puretoneModel.ExecutePart<PuretoneStimulus[], ElectricalFirmwareModel_v2.ModelOperand>(input, _parameters, "CalcFirmwareInputPuretone", "CalcFirmwareInputPuretone").PuretoneFirmwareInput;

            // adjust firmware level to match measured value
            var electricalFullOn = firmwareInput.Select(value => new PuretoneStimulus(value.Tone, value.Value - _parameters.CalibrationAdjustment)).ToArray();
            return electricalFullOn;
        }
        /// <inheritdoc />
        public PuretoneStimulus[] CalculateDigitalStageGainForSpeechAcousticTranslation(PuretoneStimulus[] input, int memory)
        {
            _parameters.CurrentMemory = memory;            
            // We need the actual microphone response calibration when getting this gain model.
            _parameters.UseActualMicrophoneResponseCalibration = true;
            var micOutput = _puretoneModel.ExecutePart<PuretoneStimulus[], PuretoneStimulus[]>(input, _parameters, "CalculateMicOutput", "CalculateMicOutput");
            var receiverIn = _puretoneModel.ExecutePart<PuretoneStimulus[], ElectricalFirmwareModel_v2.ModelOperand>(micOutput, _parameters, "CalcFirmwareInputPuretone", "CalcFirmwareInputPuretone").PuretoneFirmwareInput;
            // Both runs start from the same microphone output. Subtracting the firmware input from
            // the firmware output leaves the firmware gain for each tone.
            var actualAcousticOut = _puretoneModel.ExecutePart<PuretoneStimulus[], PuretoneStimulus[]>(micOutput, _parameters, "CalcFirmwareInputPuretone", "CalcFirmwareOutputPuretone");

            _parameters.UseActualMicrophoneResponseCalibration = false;
            return VectorMath.Subtract(actualAcousticOut, receiverIn);
        }

        /// <inheritdoc />
        public Broadband16Stimulus CalculateFirmwareInputToDetectorLevel(Broadband80Stimulus input, int memory)
        {
            _parameters.CurrentMemory = memory;
           // Subtract out the gain LC73602 sees in the broadband instrument.
            var electricalInputGain = _broadbandModel.ExecutePart<Broadband80Stimulus, ElectricalFirmwareModel_v2.ModelOperand>(new Broadband80Stimulus(), _parameters, "CalcFirmwareInputBroadband", "CalcFirmwareInputBroadband").FirmwareInput;
            // Removing that gain first means the detector run, which adds it back, starts from the
            // given firmware-input level.
            var LC73602Gain = input - electricalInputGain;

            return _broadbandModel.ExecutePart<Broadband80Stimulus, ElectricalFirmwareModel_v2.ModelOperand>(LC73602Gain, _parameters, "CalcFirmwareInputBroadband", "CalcFastLogMeanBroadband").FastLogMean;
        }

        /// <inheritdoc />
        public PuretoneStimulus[] CalculateFirmwareInputToDetectorLevel(PuretoneStimulus[] input, int memory)
        {
            _parameters.CurrentMemory = memory;

            //Subtract out the gain of the LC73602
            var electricalInputGain = _puretoneModel.ExecutePart<PuretoneStimulus[], ElectricalFirmwareModel_v2.ModelOperand>(input, _parameters, "CalcFirmwareInputPuretone", "CalcFirmwareInputPuretone").PuretoneFirmwareInput;
            // The per-tone gain is measured at each tone's own level and subtracted element by
            // element, in input order.
            var toBeMeasured = Enumerable.Range(0, input.Length).Select(idx => new PuretoneStimulus(input[idx].Tone, input[idx].Value - electricalInputGain[idx].Value));
            var dblMat = _puretoneModel.ExecutePart<PuretoneStimulus[], ElectricalFirmwareModel_v2.ModelOperand>(toBeMeasured.ToArray(), _parameters, "CalcFirmwareInputPuretone", "CalcFastLogMeanPuretone").PuretoneFastLogMean;

            // Return the max across channels so the same method of calculation
            // is being used for all tones.  No detection is done in practice.
            var result = new PuretoneStimulus[input.Length];
            for (int i = 0; i < input.Length; i++)
            {
                float maxDb_dBFS = float.MinValue; // start with true minimum and work up
                // Taking the maximum over all 16 channels treats every tone the same way,
                // whichever channel it falls in.
                for (int j = 0; j < Enumerator<Broadband16>.Length; j++)
                {
                    maxDb_dBFS = Math.Max(maxDb_dBFS, dblMat[i, j]);
                }

                result[i] = new PuretoneStimulus(input[i].Tone, maxDb_dBFS);
            }

            return result;
        }

        /// <inheritdoc />
        public Broadband80Stimulus CalculateFirmwareInputToHearingInstrumentOutputLevel(Broadband80Stimulus input, int memory)
        {
            _parameters.CurrentMemory = memory;
            // Subtract out the gain LC73602 sees in the broadband instrument.
            var electricalInputGain = _broadbandModel.ExecutePart<Broadband80Stimulus, ElectricalFirmwareModel_v2.ModelOperand>(new Broadband80Stimulus(), _parameters, "CalcFirmwareInputBroadband", "CalcFirmwareInputBroadband").FirmwareInput;
            // The input-stage gain is removed, as in the detector variant, so the given level is
            // the level after that stage.
            var levelAfterLC73602 = input - electricalInputGain;
            var receiverIn = _broadbandModel.ExecutePart<Broadband80Stimulus, Broadband80Stimulus>(levelAfterLC73602, _parameters, "CalcFirmwareInputBroadband", "CalcReceiverInputBroadband");
            return receiverIn + _parameters.ReceiverSensitivity + 74;
        }

        /// <inheritdoc />
        public PuretoneStimulus[] CalculateFirmwareInputToHearingInstrumentOutputLevel(PuretoneStimulus[] input, int memory)
        {
            _parameters.CurrentMemory = memory;

            // Subtract out the gain LC73602 sees in the broadband instrument.
            var electricalInputGain = _puretoneModel.ExecutePart<PuretoneStimulus[], ElectricalFirmwareModel_v2.ModelOperand>(input, _parameters, "CalcFirmwareInputPuretone", "CalcFirmwareInputPuretone").PuretoneFirmwareInput;
            var levelAfterLC73602 = input.Select((value, index) => new PuretoneStimulus(value.Tone, value.Value - electricalInputGain[index].Value)).ToArray();
            var receiverIn = _puretoneModel.ExecutePart<PuretoneStimulus[], PuretoneStimulus[]>(levelAfterLC73602, _parameters, "CalcFirmwareInputPuretone", "CalcReceiverInputPuretone");
            for (int i = 0; i < receiverIn.Length; i++)
            {
                receiverIn[i].Value += _parameters.ReceiverSensitivity.Data[(int)receiverIn[i].Tone] + 74;
            }

            return receiverIn;
        }

        /// <inheritdoc />
        public Broadband80Stimulus CalculateElectricalGain(Broadband80Stimulus input, int memory)
        {
            _parameters.CurrentMemory = memory;
            return _broadbandModel.ExecutePart<Broadband80Stimulus, Broadband80Stimulus>(input, _parameters, "CalcFirmwareInputBroadband", "CalcReceiverInputBroadband");
        }

        /// <inheritdoc />
        public PuretoneStimulus[] CalculateElectricalGain(PuretoneStimulus[] input, int memory)
        {
            _parameters.CurrentMemory = memory;
            return _puretoneModel.ExecutePart<PuretoneStimulus[], PuretoneStimulus[]>(input, _parameters, "CalcFirmwareInputPuretone", "CalcReceiverInputPuretone");
        }

        /// <inheritdoc />
        public Broadband80Stimulus CalculateMicrophonePlusElectricalInputGain(Broadband80Stimulus input, int memory)
        {
            _parameters.CurrentMemory = memory;
            var firmwareInput = _broadbandModel.ExecutePart<Broadband80Stimulus, ElectricalFirmwareModel_v2.ModelOperand>(new Broadband80Stimulus(), _parameters, "CalcFirmwareInputBroadband", "CalcFirmwareInputBroadband").FirmwareInput;
            // Microphone gain plus input-stage gain at zero input, corrected for calibration,
            // gives the total gain from acoustic input to firmware input.
            return _parameters.MicrophoneSensitivity - Constants.MicLevelUsedToMeasuredbV + firmwareInput - _parameters.CalibrationAdjustment;
        }

        /// <inheritdoc />
        public Broadband80Stimulus CalculateElectricalInputToLevelDetectGainForSpeechAcousticTranslation(Broadband80Stimulus input, int memory)
        {
            throw new NotSupportedException("This ModelCalculationType is not supported. Please contact Alex Sample or Sam Example if you need this model calculation");
        }

        /// <inheritdoc />
        public void CalculateMicrophoneOutputAndReceiverInput(Broadband16Stimulus detectorLevels, Broadband16Stimulus gain, int memory, out Broadband80Stimulus micOutput, out Broadband80Stimulus receiverInput)
        {
            _parameters.CurrentMemory = memory;
            // The detector levels are first inverted to a microphone-output spectrum, and the
            // firmware then runs on that spectrum.
            micOutput = CalculateMicrophoneOutputLevelFromDetectorLevel(detectorLevels);
            var firmwareInput = _broadbandModel.ExecutePart<Broadband80Stimulus, ElectricalFirmwareModel_v2.ModelOperand>(micOutput, _parameters, "CalcFirmwareInputBroadband", "CalcFirmwareInputBroadband");
            receiverInput = _broadbandModel.ExecutePart<ElectricalFirmwareModel_v2.ModelOperand, Broadband80Stimulus>(
                new ElectricalFirmwareModel_v2.ModelOperand
                {
                    SteadyStateGainPower = VectorMath.Pow(10, gain * 0.05f), FirmwareInput = firmwareInput.FirmwareInput, FirmwareInputPower = firmwareInput.FirmwareInputPower,
                }, _parameters, "CalcFirmwareOutputBroadband", "CalcReceiverInputBroadband");
            // Calibration is removed so the receiver input is on the same scale as the
            // uncalibrated outputs.
            receiverInput = receiverInput - _parameters.CalibrationAdjustment;
        }

        /// <inheritdoc />
        public float CalculateFullAnalogWithoutSaturationConsideration(Puretone frequency, int memory)
        {
            _parameters.CurrentMemory = memory;
            
            // This is the microphone gain for the tone, with the 50 dB SPL probe level added on
            // the next line.
            var signalPlusMicSens = _parameters.MicrophoneSensitivity[(int)frequency] - Constants.MicLevelUsedToMeasuredbV;
            var sigInPlusMicSens = signalPlusMicSens + 50f;

            //IC input level from a 50dB SPL tone
            var firmwareInput = _puretoneModel.ExecutePart<PuretoneStimulus[], ElectricalFirmwareModel_v2.ModelOperand>(new[] { new PuretoneStimulus(frequency, sigInPlusMicSens) }, _parameters, "CalcFirmwareInputPuretone", "CalcFirmwareInputPuretone").PuretoneFirmwareInput[0];
            // Taking away the probe level, microphone gain and calibration leaves the input-stage
            // gain alone.
            var receiverInput = firmwareInput.Value - sigInPlusMicSens - _parameters.CalibrationAdjustment;
            
            //largest receiver input (remove saturation).
            var receiverInputFullGain = _puretoneModel.ExecutePart<PuretoneStimulus[], PuretoneStimulus[]>(new[] { new PuretoneStimulus(frequency, 0f) }, _parameters, "CalcReceiverInputPuretone", "CalcReceiverInputPuretone")[0];
            var toSaturation = _parameters.LimitToSaturation;
            // Saturation is disabled so the full gain is reported, and the caller's setting is
            // restored after the run.
            _parameters.LimitToSaturation = false;
            var acousticOutput = _puretoneModel.ExecutePart<PuretoneStimulus[], PuretoneStimulus[]>(new[] { new PuretoneStimulus(frequency, 0f) }, _parameters, "CalcAcousticOutput", "CalcAcousticOutput")[0];
            _parameters.LimitToSaturation = toSaturation;

            // The result is the sum of the stage gains: microphone, input stage, receiver input
            // and acoustic output.
            return signalPlusMicSens + receiverInput + receiverInputFullGain.Value + acousticOutput.Value;
        }

        /// <inheritdoc />
        public float CalculateHiOutputLevelMinOclThreshold_dBSPL(Broadband16 channel)
        {
            int broadbandLength = Enumerator<Broadband16>.Length;
            

            // check cache (not a full null pattern, because a failure to calculate will cause a retry.
            if (_hiOutputLevelMinOclThreshold_dbSPL != null)
            {
                return _hiOutputLevelMinOclThreshold_dbSPL[(int)channel];
            }

            // typical method: override the local HFGOL parameters, put full volume control gain and
            // run receiver input at 110 dB SPL.

            // Store off what we are going to change.
            bool staticDirectionalEnable_bl;
            bool directionalLowFrequencyRollOffEnable;

            float[] oclThreshold_dbSPL = new float[broadbandLength];
            float[] gainAtCompression_dB = new float[broadbandLength];
            float[] gainAtExpansion_dB = new float[broadbandLength];
            float[] gainAtSliderShaping_dB = new float[broadbandLength];
            float[] slopeOfCompression_dBdB = new float[broadbandLength];

            staticDirectionalEnable_bl = _parameters.StaticDirectionalityEnable;
            directionalLowFrequencyRollOffEnable = _parameters.DirectionalLowFrequencyRollOffEnable;

            for (int broadbandIdx = 0; broadbandIdx < broadbandLength; broadbandIdx++)
            {
                oclThreshold_dbSPL[broadbandIdx] = _parameters.OCLThreshold[broadbandIdx];
                gainAtCompression_dB[broadbandIdx] = _parameters.GainAtCompression[broadbandIdx];
                gainAtExpansion_dB[broadbandIdx] = _parameters.GainAtExpansion[broadbandIdx];
                gainAtSliderShaping_dB[broadbandIdx] = _parameters.SliderShaping[broadbandIdx];
                slopeOfCompression_dBdB[broadbandIdx] = _parameters.SlopeOfCompression[broadbandIdx];
            }

            int originalVolumeControlIndex = _parameters.VolumeControlIndex;

            _parameters.DirectionalLowFrequencyRollOffEnable = false;
            // The lowest allowed full-on gain value is read from the firmware limits and used for
            // every channel.
            float minValueOf117 = (float)_instrument.FirmwareData.GetMinValue(FwMemId.AcousticDomainTuning, FwParamId.FullOn_gAC_dB, 0);

            for (int broadbandIdx = 0; broadbandIdx < broadbandLength; broadbandIdx++)
            {
                // These overrides fix every channel to known gain and shape settings so that the
                // 110 dB SPL run reflects output limits rather than the fitted curve.
                _parameters.Set(FwParamId.FullOn_gAC_dB, FwMemId.AcousticDomainTuning, broadbandIdx, minValueOf117);
                _parameters.Set(FwParamId.FinalExpansion_dB, FwMemId.AcousticDomainTuning, broadbandIdx, 20);
                _parameters.Set(FwParamId.GainAtCompression_dB, FwMemId.AcousticDomainTuning, broadbandIdx, 20);
                _parameters.Set(FwParamId.SliderShaping_dB, FwMemId.AcousticDomainTuning, broadbandIdx, 0);
                _parameters.Set(FwParamId.SlopeOfCompression_dBdB, FwMemId.AcousticDomainTuning, broadbandIdx, 1);
            }
            // set the gain to the max possible (i.e. full on)

            // going to disable the AGE curve by setting the compression threshold very high.
            // NOTE: HDL calls it the minimum input level (MIL) of the compression curve, because
            // lots of Etymology, none of which matters. Sometimes people in HDL call this compression threshold (CT).
            //
            // NOTE: the units here are the IC detector output. So typically we use -5 to -60. To
            // insure we are not in the curve we will use 110 which is way out of competition with real input levels.

            if (_instrument.FirmwareData.ParamExists(FwMemId.AgcControl, FwParamId.ProgramParameterBank, 0)) // firm 3.0f and above
            {
                _parameters.Set(FwParamId.ProgramParameterBank, FwMemId.AgcControl, 0, 10);
            }
            else
            {
                _parameters.Set(FwParamId.Fit_CompressionThreshold_dB, FwMemId.AcousticDomainTuning, 0, 21);
            }

            try
            {
                // A 110 dB SPL tone at each channel frequency is run through the full chain in
                // memory 0, and the result becomes the cache in channel order.
                PuretoneStimulus[] rcvOutEnd = CalculateAcousticOutput(Enumerator<Broadband16>.Values
                        .Select(band => new PuretoneStimulus(band.Frequency().PureTone(), 110)).ToArray(), 0);
                
                _hiOutputLevelMinOclThreshold_dbSPL = new Broadband16Stimulus(rcvOutEnd.Select(value => value.Value));
            }
            finally
            {
                // The finally block restores the saved values even if the model run throws, so the
                // overrides never outlive this call.
                _parameters.DirectionalLowFrequencyRollOffEnable = directionalLowFrequencyRollOffEnable;
                for (int broadbandIdx = 0; broadbandIdx < broadbandLength; ++broadbandIdx)
                {
                    _parameters.Set(FwParamId.FullOn_gAC_dB, FwMemId.AcousticDomainTuning, broadbandIdx, oclThreshold_dbSPL[broadbandIdx]);
                    _parameters.Set(FwParamId.FinalExpansion_dB, FwMemId.AcousticDomainTuning, broadbandIdx, gainAtExpansion_dB[broadbandIdx]);
                    _parameters.Set(FwParamId.GainAtCompression_dB, FwMemId.AcousticDomainTuning, broadbandIdx, gainAtCompression_dB[broadbandIdx]);
                    _parameters.Set(FwParamId.SliderShaping_dB, FwMemId.AcousticDomainTuning, broadbandIdx, gainAtSliderShaping_dB[broadbandIdx]);
                    _parameters.Set(FwParamId.SlopeOfCompression_dBdB, FwMemId.AcousticDomainTuning, broadbandIdx, slopeOfCompression_dBdB[broadbandIdx], false);
                }

                if (_instrument.FirmwareData.ParamExists(FwMemId.AgcControl, FwParamId.ProgramParameterBank, 0))
                {
                    _parameters.Set(FwParamId.ProgramParameterBank, FwMemId.AgcControl, 0, originalVolumeControlIndex);
                }
                else
                {
                    _parameters.Set(FwParamId.Fit_CompressionThreshold_dB, FwMemId.AcousticDomainTuning, 0, originalVolumeControlIndex);
                }
            }

            return _hiOutputLevelMinOclThreshold_dbSPL[(int)channel];
        }

        /// <inheritdoc />
        public float CalculateGainAtCompressionThresholdAcousticToDigitalDifference(Broadband16 channel)
        {
            //send in a 50dB SPL (read: regression calibrated dBIL) signal to the input microphones,
            //run at compression threshold (at high end of input level range), and set SqrHR off, 
            //calcuate sum all of the minus gain difference curves over the slider shaping parameter.

            int broadbandLength = Enumerator<Broadband16>.Length;
            bool sqrhr_off_b = false;
            bool elrotoDirectionality = false;
            var compressionGainDifferenceChannel = new Broadband16StimulusDouble();
            var compressionThresholdChannel = new Broadband16StimulusDouble();
            var expanstionGainDifferenceChannel = new Broadband16StimulusDouble();
            var slopeChannel = new Broadband16StimulusDouble();
            var sliderGainChannel = new Broadband16StimulusDouble();

            try
            {
                // Make sure we use the latest memory.
                _parameters.CurrentMemory = 0;

                // mute expansion curve, set sqrhr off
                double gainAtHighEndOfInputSignal_dBSPL = _instrument.FirmwareData.GetMaxValue(FwMemId.AcousticDomainTuning, FwParamId.GainAtHighEndOfInput_dB, 0);

                if (_instrument.FirmwareData.ParamExists(FwMemId.AcousticDomainTuning, FwParamId.StaticDirectionalityEnable, 0))
                {
                    elrotoDirectionality = _parameters.StaticDirectionalityEnable;
                }

                sqrhr_off_b = _parameters.DirectionalLowFrequencyRollOffEnable;
                // The roll-off is switched off while measuring and restored from the saved value
                // in finally.
                _parameters.DirectionalLowFrequencyRollOffEnable = false;

                // record off the minus gain and go full on with specified custom values, then restore original values back when done;
                for (int broadbandIdx = 0; broadbandIdx < broadbandLength; broadbandIdx++)
                {
                    // Each value is saved before it is overridden, so the finally block can put
                    // back the fitted value for every channel.
                    expanstionGainDifferenceChannel[broadbandIdx] = _instrument.GetParamValue(FwMemId.AcousticDomainTuning, FwParamId.SlopeOfCompression_dBdB, broadbandIdx);
                    _parameters.Set(FwParamId.SlopeOfCompression_dBdB, FwMemId.AcousticDomainTuning, broadbandIdx, 1);

                    compressionGainDifferenceChannel[broadbandIdx] = _instrument.GetParamValue(FwMemId.AcousticDomainTuning, FwParamId.GainAtHighEndOfInput_dB, broadbandIdx);
                    _parameters.Set(FwParamId.GainAtHighEndOfInput_dB, FwMemId.AcousticDomainTuning, broadbandIdx, (float)gainAtHighEndOfInputSignal_dBSPL);

                    compressionThresholdChannel[broadbandIdx] = _instrument.GetParamValue(FwMemId.AcousticDomainTuning, FwParamId.FinalExpansion_dB, broadbandIdx);
                    _parameters.Set(FwParamId.FinalExpansion_dB, FwMemId.AcousticDomainTuning, broadbandIdx, 20);

                    slopeChannel[broadbandIdx] = _instrument.GetParamValue(FwMemId.AcousticDomainTuning, FwParamId.GainAtCompression_dB, broadbandIdx);
                    _parameters.Set(FwParamId.GainAtCompression_dB, FwMemId.AcousticDomainTuning, broadbandIdx, 20);

                    sliderGainChannel[broadbandIdx] = _instrument.GetParamValue(FwMemId.AcousticDomainTuning, FwParamId.SliderShaping_dB, broadbandIdx);
                    _parameters.Set(FwParamId.SliderShaping_dB, FwMemId.AcousticDomainTuning, broadbandIdx, 0);
                }

                // push a 50 dB SPL tone into the system and see how much extra gain reaches the receiver.
                var receiverOutput = CalculateAcousticOutput(new[] { new PuretoneStimulus(ChannelCenterFrequencies[(int)channel].PureTone(), 50) }, 0)[0];
                // The tone goes in at 50 dB SPL and 20 dB compression gain is forced. An output of
                // 95 dB gives 45 dB of gain, and 45 - 20 = 25 dB is the remaining difference.
                float theGainDifferenceIHate = (receiverOutput.Value - 50);
                float theGainDifferenceInExpansion = theGainDifferenceIHate - 20;
                return theGainDifferenceInExpansion;
            }
            finally
            {
                // Restoring in finally keeps the instrument parameters unchanged after the early
                // return above.
                _parameters.DirectionalLowFrequencyRollOffEnable = sqrhr_off_b;

                for (int broadbandIndex = 0; broadbandIndex < broadbandLength; ++broadbandIndex)
                {
                    _parameters.Set(FwParamId.SlopeOfCompression_dBdB, FwMemId.AcousticDomainTuning, broadbandIndex, (float)expanstionGainDifferenceChannel[broadbandIndex]);
                    _parameters.Set(FwParamId.GainAtHighEndOfInput_dB, FwMemId.AcousticDomainTuning, broadbandIndex, (float)compressionGainDifferenceChannel[broadbandIndex]);
                    _parameters.Set(FwParamId.FinalExpansion_dB, FwMemId.AcousticDomainTuning, broadbandIndex, (float)compressionThresholdChannel[broadbandIndex]);
                    _parameters.Set(FwParamId.GainAtCompression_dB, FwMemId.AcousticDomainTuning, broadbandIndex, (float)slopeChannel[broadbandIndex]);
                    _parameters.Set(FwParamId.SliderShaping_dB, FwMemId.AcousticDomainTuning, broadbandIndex, (float)sliderGainChannel[broadbandIndex]);
                }
            }
        }

        /// <inheritdoc />
        public Broadband80Stimulus CalculateFirmwareInputToReceiverInput(Broadband80Stimulus input, int memory)
        {
            _parameters.CurrentMemory = memory;
            return _broadbandModel.ExecutePart<Broadband80Stimulus, Broadband80Stimulus>(input, _parameters, "CalcFirmwareInputBroadband", "CalcReceiverInputBroadband");
        }

        /// <inheritdoc />
        public PuretoneStimulus[] CalculateFirmwareInputToReceiverInput(PuretoneStimulus[] input, int memory)
        {
            _parameters.CurrentMemory = memory;
            return _puretoneModel.ExecutePart<PuretoneStimulus[], PuretoneStimulus[]>(input, _parameters, "CalcFirmwareInputPuretone", "CalcReceiverInputPuretone"); 
        }

        /// <inheritdoc cref="ICalculation.CalculateDetectorLevels" />
        public Broadband16Stimulus CalculateDetectorLevels(Broadband80Stimulus input)
        {
            return _broadbandModel.ExecutePart<Broadband80Stimulus, ElectricalFirmwareModel_v2.ModelOperand>(input, _parameters, "CalcFirmwareInputBroadband", "CalcFastLogMeanBroadband").FastLogMean;
        }

        /// <inheritdoc />
        public Broadband80Stimulus CalculateReceiverInput(Broadband80Stimulus input)
        {
            return _broadbandModel.ExecutePart<Broadband80Stimulus, Broadband80Stimulus>(input, _parameters, "CalcFirmwareInputBroadband", "CalcReceiverInputBroadband");
        }

        /// <inheritdoc cref="ICalculation.CalculateMicrophoneOutputLevelFromDetectorLevel" />
        public Broadband80Stimulus CalculateMicrophoneOutputLevelFromDetectorLevel(Broadband16Stimulus detectorLevels)
        {
            // Detector levels are spread onto the 80 bins as a starting estimate.
            var level = detectorLevels.ToBroadband80(true);

            // remove the Ic input stage gain
            var electricalInputGain = _broadbandModel.ExecutePart<Broadband80Stimulus, ElectricalFirmwareModel_v2.ModelOperand>(new Broadband80Stimulus(), _parameters, "CalcFirmwareInputBroadband", "CalcFirmwareInputBroadband").FirmwareInput;
            level -= electricalInputGain;

            // remove the our estimate of the frequency sensitive channel summing.
            var detectorPow = VectorMath.Pow(10, detectorLevels * 0.1f).Sum();
            var buildBackDb_dBFS = 10 * (float)Math.Log10(detectorPow + 1e-10f);

            float error = float.MaxValue;
            uint i = 0;

            // This runs at most 10 passes. It stops once the summed detector level is within 0.01
            // dB of the target, and a whole-spectrum dB shift is applied each pass.
            while (i++ < 10 && error > 0.01f)
            {
                var castInputToLevelDetect = CalculateDetectorLevels(level);
                // If the modeled detector total is 0.5 dB below the target, the error is +0.5 and
                // every bin is raised by 0.5 dB.
                error = - 10 * (float)Math.Log10(VectorMath.Pow(10, castInputToLevelDetect * 0.1f).Sum() + 1e-10f) + buildBackDb_dBFS;
                level += error;
            }

            // Calibration is added back because the detector run subtracts it at the microphone
            // stage.
            return level + _parameters.CalibrationAdjustment;
        }

        /// <inheritdoc />
        public PuretoneStimulus[] CalculateMicrophoneInputToReceiverInput(PuretoneStimulus[] inputs, int memory)
        {
            _parameters.CurrentMemory = memory;
            return _puretoneModel.ExecutePart<PuretoneStimulus[], PuretoneStimulus[]>(inputs, _parameters, "CalculateMicOutput", "CalcReceiverInputPuretone");
        }

        /// <inheritdoc />
        public TOut2 ExecutePartBroadband<TIn2, TOut2>(TIn2 data, string startBlock, string endBlock, int memory, int[] frequencies)
        {
            _parameters.CurrentMemory = memory;
            // The requested frequencies stay on the shared parameters after this call.
            _parameters.RequestedFrequencies = frequencies;
            return _broadbandModel.ExecutePart<TIn2, TOut2>(data, _parameters, startBlock, endBlock);
        }

        /// <inheritdoc />
        public TOut2 ExecutePartPuretone<TIn2, TOut2>(TIn2 data, string startBlock, string endBlock, int memory)
        {
            _parameters.CurrentMemory = memory;
            return _puretoneModel.ExecutePart<TIn2, TOut2>(data, _parameters, startBlock, endBlock);
        }

        /// <inheritdoc />
        public bool ModelExpansion
        {
            get { return _modelExpansion; }
            set
            {
                _modelExpansion = value;
                if (_parameters != null)
                {
                    _parameters.ModelExpansion = value;
                }
            }
        }

        public TatraModelParameters_v2 Parameters
        {
            get { return _parameters; }
        }
    }
}
