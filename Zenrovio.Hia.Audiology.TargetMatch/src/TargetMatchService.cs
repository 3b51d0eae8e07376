using System;

namespace Zenrovio.Hia.Audiology.TargetMatch
{
    /// <summary>
    /// Measures how closely response curves match their target curves. The best-fit services keep
    /// one instance per fitting and hand it on with their recommended-gain diagnostics.
    /// </summary>
    public partial class TargetMatchService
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

        /// <summary>
        /// Root-mean-square difference of one response curve to its target curve, as above.
        /// </summary>
        public static void CalculateRMSError(Curve responseCurve, Curve targetCurve, ref double fullSpectrumRMS)
        {
            double[] rms;
            CalculateRMSError(new[] { responseCurve }, new[] { targetCurve }, out rms);
            fullSpectrumRMS = rms[0];
        }

        /// <summary>
        /// Weights of the soft, average and loud target curves when the recommended gains are
        /// fitted; all zero counts as equal weights.
        /// </summary>
        public double SoftTargetCurveWeight { get; set; }

        public double AverageTargetCurveWeight { get; set; }

        public double LoudTargetCurveWeight { get; set; }

        /// <summary>
        /// The input level (dB SPL) of the upper knee of each channel from the last
        /// <see cref="CalculateRecommendedGains"/>.
        /// </summary>
        private double[] m_recommendedNoiseManagementThresholds = new double[0];

        /// <summary>
        /// Fits, for each channel, a straight line of target gain over input level through the
        /// target curves (one per input level, weighted by the curve weights), and gives the
        /// recommended gains at the lowest level (the recommended compression threshold) and at
        /// the highest level (the noise management threshold), and the average-level target gain
        /// of each band. A channel or band runs from the crossover below it up to (not including)
        /// its own crossover, over the frequencies of the default response curve.
        /// </summary>
        public void CalculateRecommendedGains(int[] inputLevels, Curve[] targetCurves, Curve responseCurveAsDefaultForFrequencies,
            int[] channelCrossOverFrequencies, int[] bandCrossOverFrequencies, out double[] bandGains,
            out double[] recommendedGainAtCompressionThreshold, out double[] recommendedGainAtNoiseManagementThreshold,
            out double[] recommendedCompressionThresholds)
        {
            if (inputLevels == null || targetCurves == null || inputLevels.Length != targetCurves.Length || inputLevels.Length < 2)
            {
                throw new ArgumentException("One target curve is needed for each of at least two input levels.");
            }
            int[] frequencies = new int[responseCurveAsDefaultForFrequencies.Count];
            responseCurveAsDefaultForFrequencies.Keys.CopyTo(frequencies, 0);
            double[] weights = GetLevelWeights(inputLevels.Length);

            int channelCount = channelCrossOverFrequencies.Length + 1;
            recommendedGainAtCompressionThreshold = new double[channelCount];
            recommendedGainAtNoiseManagementThreshold = new double[channelCount];
            recommendedCompressionThresholds = new double[channelCount];
            m_recommendedNoiseManagementThresholds = new double[channelCount];
            double lowLevel = inputLevels[0];
            double highLevel = inputLevels[inputLevels.Length - 1];
            for (int channel = 0; channel < channelCount; channel++)
            {
                double[] gains = new double[inputLevels.Length];
                for (int level = 0; level < inputLevels.Length; level++)
                {
                    gains[level] = MeanInRange(targetCurves[level], frequencies, channelCrossOverFrequencies, channel);
                }
                double intercept;
                double slope;
                FitLine(inputLevels, gains, weights, out intercept, out slope);
                recommendedCompressionThresholds[channel] = lowLevel;
                m_recommendedNoiseManagementThresholds[channel] = highLevel;
                recommendedGainAtCompressionThreshold[channel] = intercept + slope * lowLevel;
                recommendedGainAtNoiseManagementThreshold[channel] = intercept + slope * highLevel;
            }

            Curve averageTarget = targetCurves[targetCurves.Length / 2];
            bandGains = new double[bandCrossOverFrequencies.Length + 1];
            for (int band = 0; band < bandGains.Length; band++)
            {
                bandGains[band] = MeanInRange(averageTarget, frequencies, bandCrossOverFrequencies, band);
            }
        }

        /// <summary>
        /// Carries each channel's recommended gains over to the instrument's own thresholds: the
        /// gains follow the slope between the recommended gain at the compression threshold and
        /// at the noise management threshold.
        /// </summary>
        public void CalculateTwoPointsUsingBestSlopeAndRecommendedGains(double[] recommendedGainAtCompressionThreshold,
            double[] recommendedGainAtNoiseManagementThreshold, double[] recommendedCompressionThresholds,
            double[] compressionThresholdLevels, double[] noiseManagementThresholdLevels,
            ref double[] gainAtCompressionThreshold, ref double[] gainAtNoiseManagementThreshold)
        {
            int count = Math.Min(gainAtCompressionThreshold.Length, recommendedGainAtCompressionThreshold.Length);
            for (int channel = 0; channel < count; channel++)
            {
                double upperLevel = channel < m_recommendedNoiseManagementThresholds.Length
                    ? m_recommendedNoiseManagementThresholds[channel]
                    : recommendedCompressionThresholds[channel];
                double levelSpan = upperLevel - recommendedCompressionThresholds[channel];
                double slope = levelSpan != 0
                    ? (recommendedGainAtNoiseManagementThreshold[channel] - recommendedGainAtCompressionThreshold[channel]) / levelSpan
                    : 0;
                gainAtCompressionThreshold[channel] = recommendedGainAtCompressionThreshold[channel] +
                    slope * (compressionThresholdLevels[channel] - recommendedCompressionThresholds[channel]);
                gainAtNoiseManagementThreshold[channel] = recommendedGainAtCompressionThreshold[channel] +
                    slope * (noiseManagementThresholdLevels[channel] - recommendedCompressionThresholds[channel]);
            }
        }

        private double[] GetLevelWeights(int levelCount)
        {
            double[] weights = new double[levelCount];
            double[] given = { SoftTargetCurveWeight, AverageTargetCurveWeight, LoudTargetCurveWeight };
            bool anyGiven = false;
            for (int i = 0; i < levelCount; i++)
            {
                weights[i] = levelCount == given.Length ? given[i] : 0;
                anyGiven |= weights[i] > 0;
            }
            if (!anyGiven)
            {
                for (int i = 0; i < levelCount; i++)
                {
                    weights[i] = 1;
                }
            }
            return weights;
        }

        /// <summary>
        /// Weighted least-squares line through the (level, gain) points; with fewer than two
        /// weighted levels the line is flat at the weighted mean gain.
        /// </summary>
        private static void FitLine(int[] levels, double[] gains, double[] weights, out double intercept, out double slope)
        {
            double sw = 0, sx = 0, sy = 0, sxx = 0, sxy = 0;
            for (int i = 0; i < levels.Length; i++)
            {
                double w = weights[i];
                sw += w;
                sx += w * levels[i];
                sy += w * gains[i];
                sxx += w * levels[i] * levels[i];
                sxy += w * levels[i] * gains[i];
            }
            double denominator = sw * sxx - sx * sx;
            if (sw == 0)
            {
                intercept = 0;
                slope = 0;
            }
            else if (Math.Abs(denominator) < 1e-12)
            {
                slope = 0;
                intercept = sy / sw;
            }
            else
            {
                slope = (sw * sxy - sx * sy) / denominator;
                intercept = (sy - slope * sx) / sw;
            }
        }

        /// <summary>
        /// Mean of the curve over the frequencies of one range (from the edge below it up to its
        /// own edge); a range holding none of the frequencies takes the curve at the frequency
        /// nearest the range.
        /// </summary>
        private static double MeanInRange(Curve curve, int[] frequencies, int[] edges, int range)
        {
            double low = range == 0 ? double.MinValue : edges[range - 1];
            double high = range >= edges.Length ? double.MaxValue : edges[range];
            double sum = 0;
            int count = 0;
            foreach (int frequency in frequencies)
            {
                double value;
                if (frequency >= low && frequency < high && curve.TryGetValue(frequency, out value) && value != Constants.NO_DATA)
                {
                    sum += value;
                    count++;
                }
            }
            if (count > 0)
            {
                return sum / count;
            }
            double anchor = range == 0 ? high : low;
            int nearest = -1;
            foreach (int frequency in curve.Keys)
            {
                if (curve[frequency] != Constants.NO_DATA && (nearest < 0 || Math.Abs(frequency - anchor) < Math.Abs(nearest - anchor)))
                {
                    nearest = frequency;
                }
            }
            return nearest < 0 ? 0 : curve[nearest];
        }
    }
}
