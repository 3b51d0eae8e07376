using Zenrovio.Hia.Audiology.Definition;

namespace Zenrovio.Hia.Audiology.TargetGeneration
{
    /// <summary>
    /// Linear Fitting Rule
    /// </summary>
    internal abstract class LinearFittingRule : FittingRule
    {
        #region Methods
        /// <summary>
        /// Calculates the linear target.
        /// </summary>
        /// <param name="audiogram">The audiogram.</param>
        /// <param name="realEarInsertionGain">The real ear insertion gain.</param>
        internal abstract void CalculateLinearTarget(Curve audiogram, Curve realEarInsertionGain);

        /// <summary>
        /// Applies the style corrections.
        /// </summary>
        /// <param name="curveToCorrect">The curve to correct.</param>
        /// <param name="style">The style.</param>
        internal override void ApplyStyleCorrections(Curve curveToCorrect, Style style)
        {
            // For this family with a BTE shell, every set point is lowered by 6 dB and unset
            // points are left unchanged.
            if (TargetInputs.ProductFamilyGroup == ProductFamilyGroup.SerenityFam && style.StyleToShellCode() == ShellCode.BTE)
            {
                foreach (int freq in curveToCorrect)
                    if (curveToCorrect[freq] != -32767.0)
                        curveToCorrect[freq] = curveToCorrect[freq] - 6.0;
                
            }
        }

        /// <summary>
        /// Calculates the formula.
        /// </summary>
        internal override  void CalculateFormula()
        {
            // The generator calls back into this rule to produce the linear target.
            _fittingRuleGenerator.GenerateTarget(this);
        }
        #endregion
    }
    #region Rules
    /// <summary>
    /// Nal2Rule
    /// </summary>
    internal class Nal2Rule : LinearFittingRule
    {
       /// <summary>
       /// Instantiates a Nal2Rule
       /// </summary>
        public Nal2Rule()
        {
            FittingFormula = FittingFormula.NAL_R;
        }

        /// <summary>
        /// Calculates the linear target.
        /// </summary>
        /// <param name="audiogram">The audiogram.</param>
        /// <param name="realEarInsertionGain">The real ear insertion gain.</param>
        internal override void CalculateLinearTarget(Curve audiogram, Curve realEarInsertionGain)
        {
            // Style corrections and the NAL-R upper-limit flag apply only while this instance
            // keeps the NAL-NL1 formula.
            CalculateNALRREIG(audiogram, realEarInsertionGain);
            AdditionalCorrections(realEarInsertionGain, audiogram);
     
            if (FittingFormula == FittingFormula.NAL_R )
            {
                    // Only apply if we are using NAL...
                    ApplyStyleCorrections(realEarInsertionGain,TargetInputs.Style);
                    TargetData.EnforceUpperLimits = _fittingRuleGenerator.EnforceUpperLimitsForNAL_R;
            }

            // Marks the target as native sinusoid gain for later conversions.
            TargetInputs.NativeInputStimulus = Zenrovio.Hia.Audiology.InputStimulus.Sinusoid;
            TargetInputs.NativeTargetMode = Zenrovio.Hia.Audiology.TargetMode.Gain;
        }

        /// <summary>
        /// Clones this instance.
        /// </summary>
        /// <returns></returns>
        internal override FittingRule Clone()
        {
            return new Nal2Rule();
        }

        /// <summary>
        /// Additionals the corrections.
        /// </summary>
        /// <param name="realEarInsertionGain">The real ear insertion gain.</param>
        /// <param name="audiogram">The audiogram.</param>
        protected virtual void AdditionalCorrections(Curve realEarInsertionGain, Curve audiogram)
        {
        }

        /// <summary>
        /// Calculates the NALR REIG
        /// </summary>
        /// <param name="audiogram">The audiogram.</param>
        /// <param name="reig">The real ear insertion gain.</param>
        /// <exception cref="System.ArgumentException">
        /// Audiogram invalid
        /// or
        /// REIG curve input invalid
        /// </exception>
        /// <exception cref="AudiologyException">
        /// Audiogram at 500, 1k and 2k must have valid data points
        /// </exception>
        public static void CalculateNALRREIG(Curve audiogram, Curve reig)
        {
            if (audiogram == null)
                throw new System.ArgumentException("Audiogram invalid");
            if (reig == null)
                throw new System.ArgumentException("REIG curve input invalid");
            // These three frequencies feed the level term, so an unset value would make it
            // meaningless. A missing key depends on Curve's indexer.
            if (audiogram[500] == -32767.0 || audiogram[1000] == -32767.0 || audiogram[2000] == -32767.0)
                throw new AudiologyException("Audiogram at 500, 1k and 2k must have valid data points");

            double sumOfThreshold = audiogram[500] + audiogram[1000] + audiogram[2000];

            double calculatedNalLevel = double.NaN;
            // A sum of 120 gives 6. A sum of 200 gives 9 + 0.116 * 20 = 11.32, which is continuous
            // at 180.
            if (sumOfThreshold <= 180.0)
            {
                calculatedNalLevel = 0.05 * sumOfThreshold;
            }
            else
            {
                calculatedNalLevel = 9.0 + 0.116 * (sumOfThreshold - 180.0);
            }

            double thresholdAt2000 = audiogram[2000];

            // Offsets and table columns are matched by position to these ten frequencies;
            // audiogram keys outside this list are never set.
            var freqKeys = new int[] { 250, 500, 750, 1000, 1500, 2000, 3000, 4000, 6000, 8000 };
            var freqIndex = new Curve(freqKeys);
            for (int i = 0; i < freqKeys.Length; i++)
            {
                freqIndex.SetByIndex(i, i);
            }
            var freqOffsets = new int[] { -17, -8, -3, 1, 1, -1, -2, -2, -2, -2 };

            var freqCnt = 0;
            foreach (int key in freqKeys)
            {
                if (audiogram.ContainsKey(key))
                {
                    reig[key] = CalculateNalPoint(calculatedNalLevel, audiogram[key], freqOffsets[freqCnt], (int)freqIndex[key], thresholdAt2000);
                }
                freqCnt += 1;
            }
        }

        /// <summary>
        /// Calculates the NAL point.
        /// </summary>
        /// <param name="audiogramNalLevel">The audiogram nal level.</param>
        /// <param name="audiogramThreshold">The audiogram threshold.</param>
        /// <param name="frequencyOffset">The frequency offset.</param>
        /// <param name="frequency">The frequency.</param>
        /// <param name="thresholdAt2000">The threshold at2000.</param>
        /// <returns></returns>
        private static double CalculateNalPoint(double audiogramNalLevel, double audiogramThreshold, int frequencyOffset,
                                                int frequency, double thresholdAt2000)
        {
            int profoundCorrection = 0;

            if (audiogramThreshold == -32767.0)
            {
                return -32767.0;
            }

            // Correction index is (T2000 - 95) / 5 rounded by Convert.ToInt16 with banker's
            // rounding, capped at 5. For example, 107.5 gives 2.5, which rounds to 2.
            if(thresholdAt2000 >= 95)
            {
                 var corrNdx = System.Convert.ToInt16((thresholdAt2000 - 95) / 5.0);
                 if (corrNdx > 5)
                    corrNdx = 5;

                  profoundCorrection = Corrections.Profound_NAL_R_Table[corrNdx, frequency];
            }

            // With level 6, threshold 40 and offset 1 at 1000 Hz: 6 + 12.4 + 1 = 19.4 dB.
            return audiogramNalLevel
                     + (0.31 * audiogramThreshold)
                     + frequencyOffset + profoundCorrection;
        }
    }
    #endregion
}
