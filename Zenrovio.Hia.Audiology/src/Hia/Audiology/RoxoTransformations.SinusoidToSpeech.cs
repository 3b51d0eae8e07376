using System.Linq;
using Zenrovio.Framework;

namespace Zenrovio.Hia.Audiology
{
    public partial class RoxoTransformations
    {
        /// <summary>
        /// Turns one input level's sinusoid target (output, in the terms of the coupler) into its
        /// speech target, as ConvertCompressionTargetInSinusoidToSpeech does for Tatra: at each
        /// frequency the target drops by (input level - speech band level) / compression ratio.
        /// The compression ratios come from the soft and loud insertion-gain targets
        /// (targetCurves, in inputLevels order) as the input step over the output step; the
        /// coupler transforms (RECD, MLE, REUG) are the same at both levels and cancel in that
        /// step. The result is limited by the maximum target. The curve passed is changed in
        /// place and returned.
        /// </summary>
        public Curve ConvertCompressionTargetInSinusoidToSpeech(Curve curve, int[] inputLevels, bool isMeasuredRECD, bool isCustomRECD,
            Curve[] targetCurves, TargetMode targetMode, Coupler coupler,
            Curve recd, Curve mle, Curve reug, Curve maxTarget)
        {
            int softLevel = inputLevels[Constants.SOFT_LEVEL_INDEX];
            int loudLevel = inputLevels[Constants.LOUD_LEVEL_INDEX];
            Curve softOutput = targetCurves[Constants.SOFT_LEVEL_INDEX].CloneCurve().AddCurve(softLevel);
            Curve loudOutput = targetCurves[Constants.LOUD_LEVEL_INDEX].CloneCurve().AddCurve(loudLevel);
            Curve compressionRatios = Corrections.BuildCompressionRatioForEachFrequency(softLevel, loudLevel, softOutput, loudOutput);

            int inputLevel = (int)curve.ConstantInput;
            int[] frequencies = curve.Keys.ToArray();
            Curve speechBands = Curve.SpectralConvert(new TatraCorrections(FrequencySetProvider).GetSpeechLTASSInThirdOctaves(inputLevel), frequencies, ExtensionMethod.HorizontalExtension);
            Curve ratios = Curve.SpectralConvert(compressionRatios, frequencies, ExtensionMethod.HorizontalExtension);

            foreach (int frequency in frequencies)
            {
                if (curve[frequency] == Constants.NO_DATA || ratios == null || ratios[frequency] == Constants.NO_DATA || speechBands[frequency] == Constants.NO_DATA)
                {
                    continue;
                }
                curve[frequency] -= (inputLevel - speechBands[frequency]) / ratios[frequency];
            }

            if (maxTarget != null && maxTarget.Count > 0)
            {
                curve.LimitBy(maxTarget);
            }
            return curve;
        }
    }
}
