/*
 * Turns sinusoid REIG targets, given per input level and frequency, into REIG targets for
 * speech-shaped input. The constructor first builds a lookup of a fixed 19-point speech spectrum
 * over log10 frequency. Then, for each frequency, it builds a gain-versus-input-level curve from
 * the sinusoid targets, extended with a threshold kneepoint and a point at that frequency's speech
 * level. The spectrum lookup must exist before the curves, since each curve reads it.
 * GetReigSpeechCurves then shifts each requested level by a per-frequency speech correction, reads
 * gains off those curves, and resamples them at the requested frequencies along log10 frequency.
 */
using System;
using System.Collections.Generic;
using System.Linq;


namespace Zenrovio.Hia.Audiology.TargetGeneration
{
    public class ElrotoSinusoidToSpeechTargetConverter : CompetitiveFirstFitSinusoidToSpeechTargetConverterBase
    {

        #region Public Member Functions
        /// <summary>
        /// The outer key of elrotoSinusoidReigTargets is input level and the inner key is
        /// frequency. Every level must hold every frequency of the first level, or building the
        /// curves throws KeyNotFoundException. An empty list makes ElementAt(0) throw.
        /// </summary>
        public ElrotoSinusoidToSpeechTargetConverter(SortedList<int, SortedList<int, double>> elrotoSinusoidReigTargets)
        {
            _sinusoidReigTargets = elrotoSinusoidReigTargets;

            InitializeFiftyDbElrotoSpeechSpectrumAndInterpolator();

            ConstructInputGainCurves();
        }
        #endregion

        #region Fields

        /// <summary>
        /// Speech magnitudes keyed by frequency in Hz; GetSinusoidToSpeechLevelCorrection subtracts
        /// 50 from these to get each frequency's level shift.
        /// </summary>
        SortedList<int, double> _fiftyDbElrotoSpeechSpectrum;
        /// <summary>
        /// Uses log10 of frequency as x, so lookups between table points are spread on a log axis;
        /// frequencies outside 160–7800 Hz are extrapolated.
        /// </summary>
        LinearInterpolatorExtrapolator _fiftyDbElrotoSpeechSpectrumLogFrequencyInterpolator;

        #endregion

        #region private member functions

        private void InitializeFiftyDbElrotoSpeechSpectrumAndInterpolator()
        {
            // The two arrays pair by index and must stay the same length; a repeated frequency
            // would make the Add below throw.
            int[] frequencies = new int[] { 160, 320, 480, 640, 800, 960, 1100, 1300, 1500, 1800, 2200, 2500, 2900, 3400, 3900,
                4600, 5500, 6600, 7800
            };

            double[] speechMagnitudes = new double[] { 42.18274443, 44.26959689, 44.13427658, 41.86249132, 37.73725478, 34.02263436,
                31.14372589, 31.8229911, 29.6606388, 29.00059113, 27.61300495, 25.22658256, 25.2356819, 24.77529159, 23.48004038, 23.57497548,
                23.26939488, 23.17740294, 22.46987569
            };

            _fiftyDbElrotoSpeechSpectrum = new SortedList<int, double>(frequencies.Length);

            for (int index = 0; index < frequencies.Length; index++)
            {
                _fiftyDbElrotoSpeechSpectrum.Add(frequencies[index], speechMagnitudes[index]);
            }

            IEnumerable<double> logFrequencies = _fiftyDbElrotoSpeechSpectrum.Keys.Select(f => Math.Log10(f));
            _fiftyDbElrotoSpeechSpectrumLogFrequencyInterpolator = new LinearInterpolatorExtrapolator(logFrequencies, _fiftyDbElrotoSpeechSpectrum.Values);
        }

        private void ConstructInputGainCurves()
        {
            // The outer key here is frequency. Each inner curve maps input level to gain, with
            // double keys so the kneepoint and speech-level points can sit between whole-dB
            // levels.
            _inputGainCurves = new SortedList<int, SortedList<double, double>>(_sinusoidReigTargets.Count);

            int[] frequencies = _sinusoidReigTargets.ElementAt(0).Value.Keys.ToArray();

            foreach (int frequency in frequencies)
            {
                SortedList<double, double> sinusoidToSpeechLevelCorrect = new SortedList<double, double>(5);
                _inputGainCurves.Add(frequency, sinusoidToSpeechLevelCorrect);
            }

            foreach (int frequency in frequencies)
            {
                PopulateOneInputGainCurve(frequency);
            }
        }

        /// <summary>
        /// Example at 1500 Hz: the kneepoint is 27 dB (channel 1650 Hz), below a lowest level of
        /// 40, so nothing is flattened. The speech level there, 29.66, is above 27, so its gain is
        /// read off the curve, which by then includes the 27 dB point.
        /// </summary>
        private void PopulateOneInputGainCurve(int frequency)
        {
            SortedList<double, double> inputGainCurve = _inputGainCurves[frequency];

            // grab the reig rec for each input level (key)
            foreach (int inputLevel in _sinusoidReigTargets.Keys)
            {
                double targetGain = _sinusoidReigTargets[inputLevel][frequency];

                inputGainCurve.Add(inputLevel, targetGain);
            }

            double leftMostInputLevel = inputGainCurve.Keys.Min();

            // Left Input Level
            double thresholdKneepointInputLevel;
            double thresholdKneepointGain;
            // The kneepoint gain is read from the sinusoid points only, because the kneepoint
            // itself is not yet in the curve.
            CalculateThresholdKneepoint(frequency, inputGainCurve, out thresholdKneepointInputLevel, out thresholdKneepointGain);

            if (!inputGainCurve.ContainsKey(thresholdKneepointInputLevel))
            {
                inputGainCurve.Add(thresholdKneepointInputLevel, thresholdKneepointGain);
            }


            // pin the left most gain at the thresh kneepoint gain
            if (thresholdKneepointInputLevel >= leftMostInputLevel)
            {
                // When the kneepoint lies at or above the lowest level, that lowest point takes
                // the kneepoint gain, so the segment from it up to the kneepoint is flat.
                inputGainCurve[leftMostInputLevel] = thresholdKneepointGain;
            }

            // Right Input Level
            double log10OfFrequency = Math.Log10(frequency);
            // This speech level becomes the curve's extra point; at 8000 Hz it lies beyond the
            // 7800 Hz table end and is extrapolated.
            double elrotoSpeechMagnitudeAtFrequencyFiftyDb = _fiftyDbElrotoSpeechSpectrumLogFrequencyInterpolator.InterpolateAndExtrapolate(log10OfFrequency);
            double rightGain;

            // Below the kneepoint the gain is held at the kneepoint gain rather than read from the
            // extended segment.
            if (elrotoSpeechMagnitudeAtFrequencyFiftyDb < thresholdKneepointInputLevel)
            {
                rightGain = thresholdKneepointGain;
            }
            else
            {
                LinearInterpolatorExtrapolator interpolatorExtrapolator = new LinearInterpolatorExtrapolator(inputGainCurve.Keys, inputGainCurve.Values);

                rightGain = interpolatorExtrapolator.InterpolateAndExtrapolate(elrotoSpeechMagnitudeAtFrequencyFiftyDb);
            }

            // If the speech level equals an existing level, such as the kneepoint, that point
            // keeps its gain.
            if (!inputGainCurve.ContainsKey(elrotoSpeechMagnitudeAtFrequencyFiftyDb))
            {
                inputGainCurve.Add(elrotoSpeechMagnitudeAtFrequencyFiftyDb, rightGain);
            }
        }

        /// <summary>
        /// A kneepoint below the lowest level gets an extrapolated gain; for 250–8000 Hz the
        /// kneepoints are 27–33 dB, against a lowest level of 40 from the generator.
        /// </summary>
        private void CalculateThresholdKneepoint(int frequency, SortedList<double, double> inputGainCurve,
            out double thresholdKneepointInputLevel, out double thresholdKneepointGain)
        {
            thresholdKneepointInputLevel = LookupThresholdKneepoint(frequency);

            List<double> inputLevelsSorted = inputGainCurve.Keys.ToList();
            List<double> gainValuesSorted = inputGainCurve.Values.ToList();

            LinearInterpolatorExtrapolator thresholdGainInterpolatorExtrapolator = new LinearInterpolatorExtrapolator(inputLevelsSorted, gainValuesSorted);

            thresholdKneepointGain = thresholdGainInterpolatorExtrapolator.InterpolateAndExtrapolate(thresholdKneepointInputLevel);

            // the threshold kneepoint gain is not restricted to a range.
        }

        #region Methods for converting the REIG input to gain curves into REIG @ speech curves

        /// <summary>
        /// requestedInputLevels must be distinct, since a duplicate makes an Add throw in
        /// GetGainVsLogFrequencyInterpolators. Each requested frequency must be above zero for its
        /// log10 to be finite.
        /// </summary>
        public SortedList<int, SortedList<int, double>> GetReigSpeechCurves(int[] requestedInputLevels, int[] requestedFrequencies)
        {
            SortedList<int, SortedList<int, double>> inputLevelToReigSpeechCurves =
                new SortedList<int, SortedList<int, double>>(requestedInputLevels.Length);

            SortedList<int, LinearInterpolatorExtrapolator> gainVsInputInterpolators = GetGainVsInputInterpolators();

            SortedList<int, LinearInterpolatorExtrapolator>
                gainVsLogFrequencyInterpolators = GetGainVsLogFrequencyInterpolators(gainVsInputInterpolators, requestedInputLevels);

            inputLevelToReigSpeechCurves = CalculateReigSpeechCurves(gainVsLogFrequencyInterpolators, requestedFrequencies);

            return inputLevelToReigSpeechCurves;
        }

        /// <summary>
        /// Despite the local name, these keys are the frequencies of _inputGainCurves; each entry
        /// is a gain lookup over that frequency's input-level points.
        /// </summary>
        private SortedList<int, LinearInterpolatorExtrapolator> GetGainVsInputInterpolators()
        {
            int[] inputLevels = _inputGainCurves.Keys.ToArray();
            SortedList<int, LinearInterpolatorExtrapolator> gainVsInputInterpolators =
                new SortedList<int, LinearInterpolatorExtrapolator>(inputLevels.Length);
            foreach (int inputLevel in inputLevels)
            {
                SortedList<double, double> inputGainCurve = _inputGainCurves[inputLevel];

                LinearInterpolatorExtrapolator interpolatorExtrapolator =
                    new LinearInterpolatorExtrapolator(inputGainCurve.Keys, inputGainCurve.Values);

                gainVsInputInterpolators.Add(inputLevel, interpolatorExtrapolator);
            }

            return gainVsInputInterpolators;
        }

        private SortedList<int, LinearInterpolatorExtrapolator> GetGainVsLogFrequencyInterpolators
            (SortedList<int, LinearInterpolatorExtrapolator> gainVsInputInterpolators, int[] requestedInputLevels)
        {
            int[] inputLevels = _inputGainCurves.Keys.Select(f => Convert.ToInt32(f)).ToArray();

            SortedList<int, LinearInterpolatorExtrapolator> gainVsLogFrequencyInterpolators =
                new SortedList<int, LinearInterpolatorExtrapolator>(requestedInputLevels.Length);

            SortedList<int, double> sinusoidToSpeechCorrections = new SortedList<int, double>(inputLevels.Length);

            foreach (int requestedInputLevel in requestedInputLevels)
            {
                SortedList<int, double> correctedGains = new SortedList<int, double>(inputLevels.Length);

                foreach (int inputLevel in inputLevels)
                {
                    // The requested level is shifted by the speech-minus-50 correction before this
                    // frequency's curve is read. At 1500 Hz the table value 29.66 gives about
                    // -20.34, so a requested 60 dB reads the curve at about 39.66 dB.
                    double sinToSpeechLevelCorrection = GetSinusoidToSpeechLevelCorrection(inputLevel);
                    double correctedTargetInputLevel = requestedInputLevel + sinToSpeechLevelCorrection;

                    LinearInterpolatorExtrapolator gainVsInputInterpolatorExtrapolator = gainVsInputInterpolators[inputLevel];

                    double targetGain = gainVsInputInterpolatorExtrapolator.InterpolateAndExtrapolate(correctedTargetInputLevel);

                    correctedGains[inputLevel] = targetGain;

                    // keep track of how much we corrected the gain formulas;
                    // note: we don't really use this now. In the prior implementation,
                    // it was used to help correct 60 DB and 80 DB targets targets that differed from prior targets by an equal amount
                    if (!sinusoidToSpeechCorrections.ContainsKey(inputLevel))
                    {
                        sinusoidToSpeechCorrections.Add(inputLevel, sinToSpeechLevelCorrection);
                    }
                }

                // Log10 x values let requested frequencies between the target frequencies be
                // filled along a log axis.
                IEnumerable<double> logFrequencies = correctedGains.Keys.Select(f => Math.Log10(f));

                LinearInterpolatorExtrapolator logFrequencyGainInterpolatorExtrapolator =
                        new LinearInterpolatorExtrapolator(logFrequencies, correctedGains.Values);

                gainVsLogFrequencyInterpolators.Add(requestedInputLevel, logFrequencyGainInterpolatorExtrapolator);
            }

            return gainVsLogFrequencyInterpolators;
        }

        /// <summary>
        /// A repeated requested frequency overwrites the same key; frequencies outside the target
        /// range are extrapolated.
        /// </summary>
        private SortedList<int, SortedList<int, double>> CalculateReigSpeechCurves(
            SortedList<int, LinearInterpolatorExtrapolator> gainVsLogFrequencyInterpolators,
            int[] requestedFrequencies)
        {
            int[] inputLevels = gainVsLogFrequencyInterpolators.Keys.ToArray();

            SortedList<int, SortedList<int, double>> inputLevelToReigSpeechCurves =
                new SortedList<int, SortedList<int, double>>(inputLevels.Length);

            foreach (int inputLevel in inputLevels)
            {
                LinearInterpolatorExtrapolator gainVsLogFrequencyInterpolator = gainVsLogFrequencyInterpolators[inputLevel];

                SortedList<int, double> reigSpeechCurve = new SortedList<int, double>(requestedFrequencies.Length);

                foreach (int frequency in requestedFrequencies)
                {
                    double log10OfFrequency = Math.Log10(frequency);
                    double gain = gainVsLogFrequencyInterpolator.InterpolateAndExtrapolate(log10OfFrequency);

                    reigSpeechCurve[frequency] = gain;
                }

                inputLevelToReigSpeechCurves[inputLevel] = reigSpeechCurve;
            }

            return inputLevelToReigSpeechCurves;
        }

        //
        // The Elroto channel center frequencies are not spaced logarithmically, and are hard-coded to the below values.
        // The returned index is that of the first channel center frequency above the input frequency.
        private int GetElrotoChannelIndexForFrequency(int inputFrequency)
        {
            int[] channelCenterFrequencies = new int[] { 230, 390, 550, 710, 870, 1030, 1170, 1450, 1650, 1950, 2350, 2650,
                3050, 3550, 4050, 4750, 5650, 6750, 7950, 10200 };

            // The test is strictly greater, so a frequency equal to a channel center maps to the
            // next channel: 1500 Hz goes to 1650 (index 8) and 8000 Hz to 10200 (index 19). At or
            // above 10200 Hz the set is empty and Min throws InvalidOperationException.
            IEnumerable<int> channelFrequenciesGreaterThanInput = channelCenterFrequencies.Where(xf => xf > inputFrequency);

            int minOfChannelFrequenciesGreaterThanInput = channelFrequenciesGreaterThanInput.Min();

            int foundChannelFrequencyIndex = Array.BinarySearch(channelCenterFrequencies, minOfChannelFrequenciesGreaterThanInput);

            return foundChannelFrequencyIndex;
        }

        private int LookupThresholdKneepoint(int frequency)
        {
            // The 20 entries pair with the 20 channel center frequencies; for example, index 8
            // gives 27 dB.
            int[] thresholdKneepointsAccordingToFrequencyChannel = new int[] { 46, 37, 33, 30, 29, 28, 29, 28, 27, 27, 28, 28,
                29, 29, 29, 29, 30, 31, 32, 33
            };

            int channelIndex = GetElrotoChannelIndexForFrequency(frequency);

            int thresholdKneepointInputLevel = thresholdKneepointsAccordingToFrequencyChannel[channelIndex];

            return thresholdKneepointInputLevel;
        }

        /// <summary>
        /// Every tabulated magnitude is below 50, so within the table's range the correction is
        /// negative; GetGainVsLogFrequencyInterpolators adds it to each requested level.
        /// </summary>
        private double GetSinusoidToSpeechLevelCorrection(int frequency)
        {
            double log10OfFrequency = Math.Log10(frequency);
            double elrotoSpeechMagnitudeAtFrequencyFiftyDb = _fiftyDbElrotoSpeechSpectrumLogFrequencyInterpolator.InterpolateAndExtrapolate(log10OfFrequency);
            double sinusoidToSpeechCorrection = elrotoSpeechMagnitudeAtFrequencyFiftyDb - 50;

            return sinusoidToSpeechCorrection;
        }
        #endregion
        #endregion
    }
}
