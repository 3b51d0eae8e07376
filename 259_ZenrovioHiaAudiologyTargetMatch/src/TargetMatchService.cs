using System;

namespace Zenrovio.Hia.Audiology.TargetMatch
{
    /// <summary>
    /// Measures how closely response curves match their target curves. The best-fit services keep
    /// one instance per fitting and hand it on with their recommended-gain diagnostics.
    /// </summary>
    public class TargetMatchService
    {
        public TargetMatchService()
        {
        }

        /// <summary>
        /// Root-mean-square difference of each response curve to the target curve at the same
        /// index, counted at the frequencies both curves hold with data. A pair with no such
        /// frequency gives -1 ("nothing compared"), as the family services do.
        /// </summary>
        public static void CalculateRMSError(Curve[] responseCurves, Curve[] targetCurves, out double[] fullSpectrumRMS)
        {
            fullSpectrumRMS = new double[responseCurves.Length];
            for (int i = 0; i < responseCurves.Length; i++)
            {
                Curve responseCurve = responseCurves[i];
                Curve targetCurve = targetCurves[i];
                int count = 0;
                double valueSum = 0;
                foreach (int frequency in responseCurve.Keys)
                {
                    double target;
                    double response = responseCurve[frequency];
                    if (targetCurve.TryGetValue(frequency, out target) && response != Constants.NO_DATA && target != Constants.NO_DATA)
                    {
                        valueSum += Math.Pow(target - response, 2);
                        count++;
                    }
                }
                fullSpectrumRMS[i] = count > 0 ? Math.Sqrt(valueSum / count) : -1;
            }
        }
    }
}
