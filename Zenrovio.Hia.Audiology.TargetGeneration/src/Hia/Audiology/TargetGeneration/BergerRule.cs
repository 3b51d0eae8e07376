using Zenrovio.Hia.Audiology.Definition;

namespace Zenrovio.Hia.Audiology.TargetGeneration
{
    /// <summary>
    /// This is the rule class implementing responsibilities specific to the Berger fitting formula.
    /// </summary>
    internal class BergerRule : LinearFittingRule
    {
        /// <summary>
        /// Initializes a new instance of the BergerRule class that is implemented using the Strategy pattern.
        /// The Berger ignores all custom data.
        /// </summary>
        public BergerRule()
        {
            FittingFormula = FittingFormula.Berger;
        }

        /// <summary>
        /// This method will calculate the Gain that is required to hit a target.
        /// This specific implementation uses the calculation used by the Berger Rule to calculate the
        /// gains required to hit a target.
        /// </summary>
        /// <param name="audiogram">This is the audiogram for which we are trying to calculate gains to hit a target</param>
        /// <param name="realEarInsertionGain">A curve object that will have the required gains to hit the target.</param>
        /// <exception cref="AudiologyException">If an exception occurred</exception>
        internal override void CalculateLinearTarget(
            Curve audiogram,
            Curve realEarInsertionGain)
        {
            // Only 500, 1k, 2k and 4k must be valid. 3k is listed in this check too, so the later
            // test on 3k never sees an invalid point, and 6k is never checked.
            if (audiogram[500] == Curve.InvalidPoint || audiogram[1000] == Curve.InvalidPoint ||
                audiogram[2000] == Curve.InvalidPoint || audiogram[3000] == Curve.InvalidPoint ||
                audiogram[4000] == Curve.InvalidPoint)
            {
                throw new AudiologyException("Audiogram at 250,500,1k,2k,3k,4k,6k must have valid data points");
            }

            // Every frequency the Berger formula does not set stays invalid, so no values left
            // over from a previous calculation survive.
            realEarInsertionGain.SetAllTo(Curve.InvalidPoint);
            // Gain is threshold divided by a per-frequency factor. For example, 60 dB HL gives 30
            // dB at 500 Hz, 37.5 dB at 1k, 40 dB at 2k and about 31.6 dB at 4k.
            realEarInsertionGain[500] = audiogram[500]/2;
            realEarInsertionGain[1000] = audiogram[1000]/(1.6);
            realEarInsertionGain[2000] = audiogram[2000]/(1.5F);
            realEarInsertionGain[4000] = audiogram[4000]/(1.9);
            if (audiogram[3000] != Curve.InvalidPoint)
            {
                realEarInsertionGain[3000] = audiogram[3000]/(1.7);
            }

            // 6k is only given a gain when its threshold is at least 1 dB. A threshold of 0 or an
            // invalid point leaves 6k invalid.
            if (audiogram[6000] >= 1F)
            {
                realEarInsertionGain[6000] = audiogram[6000]/2;
            }

            // The style corrections are applied to the finished insertion-gain curve, so they act
            // after the division by the per-frequency factors.
            ApplyStyleCorrections(realEarInsertionGain, TargetInputs.Style);
            TargetInputs.NativeInputStimulus = InputStimulus.Speech;
            TargetInputs.NativeTargetMode = TargetMode.Gain;
        }

        /// <summary>
        /// Clones the current BergerRule object.
        /// </summary>
        /// <returns>FittingRule object</returns>
        internal override FittingRule Clone()
        {
            return new BergerRule();
        }
    }
}
