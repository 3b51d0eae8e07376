using System;
using System.Collections.Generic;

namespace Zenrovio.Hia.Audiology
{
    public static partial class Corrections
    {
        private static readonly int[] TargetMatchingAudiometricFrequencies = { 250, 500, 1000, 1500, 2000, 3000, 4000 };

        /// <summary>
        /// Gives each target curve a point at every given frequency so it can be matched against a
        /// model curve, by the rule of the Roxo best fit's PrepareTargetCurvesForTargetMatching: the
        /// audiometric points (250 to 4000 Hz) keep their values; other frequencies from 250 Hz up are
        /// interpolated between the neighbouring audiometric points (above 3000 Hz from 3000 and 4000 Hz);
        /// any frequency below 250 Hz adds points at 100, 125 and 200 Hz, extrapolated on log frequency
        /// through the 250 and 500 Hz values. A null curve is replaced with one on the given frequencies.
        /// </summary>
        public static void PrepareTargetCurvesForTargetMatching(ref Curve[] curves, ICollection<int> frequencies)
        {
            for (int i = 0; i < curves.Length; i++)
            {
                if (curves[i] == null)
                {
                    curves[i] = new Curve(frequencies);
                }
                PrepareTargetCurveForTargetMatching(curves[i], frequencies);
            }
        }

        private static void PrepareTargetCurveForTargetMatching(Curve targetCurve, IEnumerable<int> frequencies)
        {
            bool lowFrequencyCoverageDone = false;
            foreach (int frequency in frequencies)
            {
                if (Array.IndexOf(TargetMatchingAudiometricFrequencies, frequency) >= 0)
                {
                    // Like the original, the audiometric point must already be there.
                    targetCurve[frequency] = targetCurve[frequency];
                }
                else if (frequency >= 250)
                {
                    int high = 1;
                    while (high < TargetMatchingAudiometricFrequencies.Length - 1 && frequency > TargetMatchingAudiometricFrequencies[high])
                    {
                        high++;
                    }
                    int lowFrequency = TargetMatchingAudiometricFrequencies[high - 1];
                    int highFrequency = TargetMatchingAudiometricFrequencies[high];
                    targetCurve[frequency] = InteroperateLevelByFreq(targetCurve[lowFrequency], targetCurve[highFrequency],
                                                                     lowFrequency, highFrequency, frequency);
                }
                else if (!lowFrequencyCoverageDone)
                {
                    double endPointForFitting = targetCurve[250];
                    double startPointForFitting = targetCurve[500];
                    foreach (int newTargetFrequency in new[] { 100, 125, 200 })
                    {
                        targetCurve[newTargetFrequency] = ((Math.Log(newTargetFrequency) - Math.Log(500))
                                                              * (endPointForFitting - startPointForFitting))
                                                          / (Math.Log(250) - Math.Log(500)) + startPointForFitting;
                    }
                    lowFrequencyCoverageDone = true;
                }
            }
        }
    }
}
