using System;

namespace Zenrovio.Hia.Audiology.TargetMatch
{
    public partial class TargetMatchService
    {
        /// <summary>
        /// One root-mean-square difference over all response curves and their target curves (same
        /// index), counted at the given frequencies where both curves hold data. Nothing compared gives
        /// -1, as <see cref="CalculateRMSError(Curve[], Curve[], out double[])"/>.
        /// </summary>
        public static double CalculateRMSErrorAtFrequencies(Curve[] responseCurves, Curve[] targetCurves, int[] frequencies)
        {
            int count = 0;
            double valueSum = 0;
            for (int i = 0; i < responseCurves.Length; i++)
            {
                foreach (int frequency in frequencies)
                {
                    double response;
                    double target;
                    if (responseCurves[i].TryGetValue(frequency, out response) && targetCurves[i].TryGetValue(frequency, out target)
                        && response != Constants.NO_DATA && target != Constants.NO_DATA)
                    {
                        valueSum += Math.Pow(target - response, 2);
                        count++;
                    }
                }
            }
            return count > 0 ? Math.Sqrt(valueSum / count) : -1;
        }
    }
}
