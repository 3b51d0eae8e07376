using Zenrovio.Hia.Audiology.Definition;

namespace Zenrovio.Hia.Audiology.TargetGeneration
{
    /// <summary>
    /// Base for rules whose targets vary with input level; adds a post-creation gain correction for
    /// styleless Lotus CIC products.
    /// </summary>
    internal abstract class NonLinearFittingRule : FittingRule
    {
        #region Protected Methods

        /// <summary>
        /// FitRight 7.2 no longer scales the final knee point when there is 
        /// no style data.. this results in final ACs that are 3-4 dB 
        /// higher than in 7.1 for products that have no style data.
        /// To unwind this, it was determined that the final gains could be 
        /// corrected post-creation.. the net difference is 4 and 8 dB; but note
        /// that the 8 dB applies only when the last AC is exactly 85
        ///
        /// It was determined that the probability is zero that any other
        /// styleless portable will generate a 115 final gain, so we isolate the
        /// fix to only Lotus and those where GetShellCode(style) == 105.
        /// </summary>
        /// <param name="curveToCorrect"></param>
        /// <param name="style"></param>
        internal override void ApplyStyleCorrections(
            Curve curveToCorrect,
            Style style)
        {
            #region Apply Post-Creation Docked Curve APO Correction for Styleless Portables

            // NED-11799: the final AC needed correction for all and only Lotus products
            if ((TargetInputs.ProductFamilyGroup == ProductFamilyGroup.CIC)
                && (style.StyleToShellCode() == ShellCode.Lotus)
            )
            {
                // correction:
                // note: we need to reverse the lotus correction because we don't want any
                // of the non-linear tuning lotus gets for non-linear products.
                if (curveToCorrect.ConstantInput < 85)
                {
                    // Curves below 85 dB input take the 4 dB correction, so for example an 81 dB
                    // gain becomes 77.
                    foreach (int frequency in curveToCorrect)
                    {
                        // -32767 marks a frequency with no gain; subtracting from it would turn
                        // the marker into a value that no longer reads as missing.
                        if (curveToCorrect[frequency] != -32767)
                        {
                            // go from 81-4 = 77 to commercial 81
                            // similarly 61-4 = 57 to commercial 61
                            curveToCorrect[frequency] -= 4;
                        }
                    }
                }
                else
                {
                    // At 85 dB input and above the correction is 8 dB, for example 115 becomes
                    // 107.
                    foreach (int frequency in curveToCorrect)
                    {
                        if (curveToCorrect[frequency] != -32767)
                        {
                            // go from 115-8 = 107 to commercial 115
                            curveToCorrect[frequency] -= 8;
                        }
                    }
                }
            }

            #endregion
        }

        #endregion

        #region Constructors
        protected NonLinearFittingRule() { }
        #endregion
    }
}
