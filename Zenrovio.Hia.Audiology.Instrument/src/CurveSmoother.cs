/*
 * Smooths a Curve in place by running a caller-chosen sequence of passes. SmoothCurve dispatches
 * each pass in list order, and every pass changes the same curve, so each pass sees the results of
 * the ones before it. The third-octave pass works from a snapshot of the values, and its window
 * bounds come from a separate helper.
 */
using System;
using System.Collections.Generic;
using System.Linq;


namespace Zenrovio.Hia.Audiology.Instrument
{
    public static class CurveSmoother
    {
        /// <summary>
        /// An empty list leaves the curve unchanged. An unknown method throws
        /// NotImplementedException, but any passes earlier in the list have already changed the
        /// curve by then.
        /// </summary>
        public static void SmoothCurve(Curve curveToSmooth, List<SmoothingMethod> methods)
        {
            foreach (SmoothingMethod item in methods)
            {
                switch (item)
                {
                    case SmoothingMethod.ReplaceBandCenters:
                        ReplaceBandCenters(curveToSmooth);
                        break;
                    case SmoothingMethod.ThirdOctaveMovingAverage:
                        ThirdOctaveSimpleAverage(curveToSmooth);
                        break;
                    case SmoothingMethod.Speech200HzSlope:
                        SmoothSpeech200HzSlope(curveToSmooth);
                        break;
                    case SmoothingMethod.Replace500HzTo1000HzPoints:
                        Replace500HzTo1000HzPoints(curveToSmooth);
                        break;
                    default:
                        throw new NotImplementedException();
                }
            }
        }

        /// <summary>
        /// Method for smoothing the 500Hz to 999Hz points
        /// </summary>
        /// <param name="curveToSmooth"></param>
        private static void Replace500HzTo1000HzPoints(Curve curveToSmooth)
        {
            int[] freqs_500_999 = curveToSmooth.GetKeysInFrequencyRange(501, 999); // (500 - 999)
            foreach (int item in freqs_500_999)
            {
                // Setting the value to Invalid
                curveToSmooth[item] = -32767;
            }

            curveToSmooth.InteroplateMissing();
        }

        /// <summary>
        /// Method for smoothing 100Hz to 200Hz points
        /// </summary>
        /// <param name="curveToSmooth"></param>
        private static void SmoothSpeech200HzSlope(Curve curveToSmooth)
        {
            double deltaFor200Hz = 2;
            double deltaFor100Hz = 4;
            // Example: a 300 Hz value of 30 gives 28 at 200 Hz and 24 at 100 Hz, a fixed slope of
            // 2 and then 4 below the 300 Hz point.
            double firstSpeechValue = curveToSmooth[300];

            curveToSmooth[200] = firstSpeechValue - deltaFor200Hz;
            curveToSmooth[100] = curveToSmooth[200] - deltaFor100Hz;
        }

        /// <summary>
        /// Repalce any valid audible value at a band center with an interpolated value between the points on either side of it.
        /// </summary>
        /// <param name="curveToSmooth">Curve to be smoothed in place</param>
        private static void ReplaceBandCenters(Curve curveToSmooth)
        {
            for (int i = 0; i < curveToSmooth.Count; i++)
            {
                int freqHz = curveToSmooth.Keys[i];
                // Keys are read in ascending order, and Values[i - 1] may already hold a replaced
                // value, so adjacent band centers chain. For example, keys 400, 500 and 600 with
                // values 10, 20 and 14 set 500 Hz to 12.
                if (i != 0 && i != curveToSmooth.Count - 1 && //do not apply to end points
                    freqHz % 500 == 0) //divisible by 500 
                {
                    double averageValue = 0.5 * (curveToSmooth.Values[i - 1] + curveToSmooth.Values[i + 1]);
                    curveToSmooth[freqHz] = averageValue;
                }
            }
        }

        /// <summary>
        /// Applies a 1/3 octave moving average.
        /// </summary>
        /// <param name="response"></param>
        private static void ThirdOctaveSimpleAverage(System.Collections.Generic.SortedList<int, double> response)
        {
            int[] freqHz = response.Keys.ToArray();
            // Keeps a snapshot of the original values, so every window averages unsmoothed data
            // even though response is overwritten point by point.
            double[] responseArray = new double[response.Count];
            Array.Copy(response.Values.ToArray(), responseArray, response.Count);
            uint freqLowIndex = 0;
            uint freqHighIndex = 0;
            // The first six points (indices 0 to 5) are never changed by this pass.
            for (uint freqIndex = 6; freqIndex < freqHz.Length; freqIndex++) //start index at 6 to do 1/3 octave smoothing for bands above 500Hz only (low-freq extended)
            {
                response[freqHz[freqIndex]] = 0;

                // Fills freqLowIndex and freqHighIndex with the inclusive index range of the
                // points inside the third-octave window around this point.
                CalculateLowerThirdOctaveBand(freqIndex, freqHz, ref freqLowIndex, ref freqHighIndex);

                for (uint averageIndex = freqLowIndex; averageIndex <= freqHighIndex; averageIndex++)
                {
                    response[freqHz[freqIndex]] += responseArray[averageIndex];
                }

                int totalBands = (int)(freqHighIndex - freqLowIndex) + 1;
                if (totalBands > 0)
                {
                    response[freqHz[freqIndex]] /= (float)totalBands;
                }
            }
        }

        private static void CalculateLowerThirdOctaveBand(uint index, int[] freqHz, ref uint freqLowIndex, ref uint freqHighIndex)
        {
            // The window spans a factor of 2^(±1/6), about 0.891 to 1.122 times the center. For
            // 1000 Hz with keys 800, 900, 1000, 1100 and 1200, it covers 900 to 1100, so three
            // points are averaged.
            float freqLow = (freqHz[index] - 1e-08f) * (float)Math.Pow(2, -1.0/6);
            float freqHigh = (freqHz[index] + 1e-08f) * (float)Math.Pow(2, 1.0/6);

            int i = freqHz.Length - 1;
            // Scanning down from the top stops at the highest key at or below freqLow, so adding
            // one gives the first key above it.
            for (; i >= 0 && freqHz[i] > freqLow; i--) ;
            freqLowIndex = (uint)Math.Max(i += 1, 0);

            freqHighIndex = 0;
            while (freqHighIndex < freqHz.Length && freqHz[freqHighIndex] < freqHigh) freqHighIndex++;
            // The while loop stops at the first key at or above freqHigh, so stepping back one
            // gives the last key below it, clamped to the last index.
            freqHighIndex = (uint)Math.Min(--freqHighIndex, freqHz.Length - 1);
        }


    }
}
