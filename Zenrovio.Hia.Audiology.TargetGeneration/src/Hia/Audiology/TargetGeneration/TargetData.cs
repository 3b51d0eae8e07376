using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Zenrovio.Hia.Audiology.TargetGeneration
{
    /// <summary>
    /// What a fitting rule computes: the soft, average, loud and maximum-output target curves
    /// (indexed by the SOFT, AVERAGE, LOUD and MAX level constants) and what the display code needs
    /// to know about them.
    /// </summary>
    public class TargetData
    {
        private const int TargetCurveCount = 4;

        /// <summary>
        /// The four curves start on the default frequencies with every point missing.
        /// </summary>
        public TargetData()
        {
            TargetCurves = new Curve[TargetCurveCount];
            for (int index = 0; index < TargetCurveCount; index++)
            {
                TargetCurves[index] = new Curve(Constants.DEFAULT_FREQUENCIES);
            }
        }

        /// <summary>
        /// Soft, average, loud and maximum-output targets, in that order.
        /// </summary>
        public Curve[] TargetCurves { get; private set; }

        /// <summary>
        /// True when targets between the computed levels may be interpolated.
        /// </summary>
        public bool CanInterpolate { get; set; }

        /// <summary>
        /// True when sinusoid targets are limited by the maximum-output target.
        /// </summary>
        public bool EnforceUpperLimits { get; set; }

        /// <summary>
        /// True when the binaural correction is to be taken off the targets.
        /// </summary>
        public bool HasBinauralCorrection { get; set; }

        /// <summary>
        /// True when each target curve belongs to its own input level.
        /// </summary>
        public bool IsInputLevelSpecific { get; set; }

        /// <summary>
        /// True for a linear rule: the same gain at every input level.
        /// </summary>
        public bool IsLinear { get; set; }

        public Curve CompressionRatios { get; set; }

        /// <summary>
        /// The output compression limits, by channel, of the formulas that give them.
        /// </summary>
        public double[] OCLs { get; set; }

        /// <summary>
        /// The thresholds in SPL that the DSL v5 targets are built on.
        /// </summary>
        public Curve ThresholdSPL { get; set; }

        /// <summary>
        /// The DSL v5 real-ear-to-coupler corrections (TEREO), by input level.
        /// </summary>
        public Dictionary<int, Curve> Tereo { get; set; }

        public Curve GetTargetCurve(int index)
        {
            return TargetCurves[index];
        }

        public void SetTargetCurve(int index, Curve curve)
        {
            TargetCurves[index] = curve;
        }

        /// <summary>
        /// The target curve index of an input level: soft, average or loud by the level's class
        /// (Corrections.DetermineInputLevel: below 57.5, below 72.5, below 90 dB SPL), the
        /// maximum-output curve from 90 dB on. 50, 65 and 80 give 0, 1 and 2.
        /// </summary>
        public static int InputLevelToTargetCurveIndex(int inputLevel)
        {
            switch (Corrections.DetermineInputLevel(inputLevel))
            {
                case InputLevel.Soft:
                    return Constants.SOFT_LEVEL_INDEX;
                case InputLevel.Average:
                    return Constants.AVERAGE_LEVEL_INDEX;
                case InputLevel.Loud:
                    return Constants.LOUD_LEVEL_INDEX;
                default:
                    return Constants.MAX_LEVEL_INDEX;
            }
        }

        /// <summary>
        /// The flags and every target curve, one per line, for the trace output.
        /// </summary>
        public string TargetDataDump()
        {
            var dump = new StringBuilder();
            dump.AppendLine(string.Format(CultureInfo.InvariantCulture,
                "IsLinear: {0}, CanInterpolate: {1}, IsInputLevelSpecific: {2}, EnforceUpperLimits: {3}, HasBinauralCorrection: {4}",
                IsLinear, CanInterpolate, IsInputLevelSpecific, EnforceUpperLimits, HasBinauralCorrection));
            for (int index = 0; index < TargetCurves.Length; index++)
            {
                dump.AppendLine(string.Format(CultureInfo.InvariantCulture, "Target {0}: {1}", index, TargetCurves[index]));
            }
            if (CompressionRatios != null)
            {
                dump.AppendLine("Compression ratios: " + CompressionRatios);
            }
            return dump.ToString();
        }
    }
}
