using System.Linq;
using Zenrovio.Framework;

namespace Zenrovio.Hia.Audiology.TargetGeneration
{
    /// <summary>
    /// The NAL-NL1 fitting rule. The target generator computes its targets (GenerateTarget);
    /// derived rules (Greener, NAL-NL1 Zenrovio, NAL-NL2) add their corrections through
    /// AdditionalCorrections, which the generators call for every input level.
    /// </summary>
    internal class NALNonLinearRule : NonLinearFittingRule
    {
        public NALNonLinearRule()
        {
            FittingFormula = FittingFormula.NALNonlinear;
        }

        internal override void CalculateFormula()
        {
            _fittingRuleGenerator.GenerateTarget(this);
        }

        /// <summary>
        /// A fresh instance is returned; no state of this rule is copied.
        /// </summary>
        internal override FittingRule Clone()
        {
            return new NALNonLinearRule();
        }

        /// <summary>
        /// Corrections a derived rule adds to the insertion gain of one input level. NAL-NL1 itself
        /// adds none.
        /// </summary>
        public virtual void AdditionalCorrections(Curve realEarInsertionGain, int level)
        {
        }

        /// <summary>
        /// Settles the kind of target asked of the NAL library. The library gives coupler gain or
        /// output for the coupler kinds, and the real-ear aided response for every output kind
        /// (SPL, IRE converter output); insertion gain (IRE converter gain) is asked as is.
        /// </summary>
        public void DetermineNativeTargetGeneration()
        {
            switch (TargetInputs.DesiredTargetType)
            {
                case TargetType.Spl:
                case TargetType.IreConverterOutput:
                    TargetInputs.DesiredTargetType = TargetType.RealEarAidedReponse;
                    break;
            }
        }

        /// <summary>
        /// The soft, average and loud targets read at the given frequencies (interpolated between
        /// the target's own frequencies, kept level at the ends).
        /// </summary>
        public Curve[] GetDisplayTargets(int[] frequencies)
        {
            int[] levelIndices = { Constants.SOFT_LEVEL_INDEX, Constants.AVERAGE_LEVEL_INDEX, Constants.LOUD_LEVEL_INDEX };
            return levelIndices.Select(index => DisplayTarget(TargetData.GetTargetCurve(index), frequencies)).ToArray();
        }

        private static Curve DisplayTarget(Curve target, int[] frequencies)
        {
            var display = new Curve(frequencies);
            if (target == null || target.Count == 0)
            {
                return display;
            }

            display.TransferValuesIn(frequencies, SpectralConverter.ConvertFrequencySet(target.Keys.ToArray(), target.Values.ToArray(), frequencies,
                ExtensionMethod.HorizontalExtension, ExtensionMethod.HorizontalExtension));
            display.ConstantInput = target.ConstantInput;
            return display;
        }
    }

    /// <summary>
    /// NAL-NL1 with the Zenrovio modifications: the generator adds them to every input level's
    /// insertion gain.
    /// </summary>
    internal class NalNonLinearZenrovioRule : NALNonLinearRule
    {
        public NalNonLinearZenrovioRule()
        {
            FittingFormula = FittingFormula.NALNonlinearZenrovio;
        }

        internal override FittingRule Clone()
        {
            return new NalNonLinearZenrovioRule();
        }

        public override void AdditionalCorrections(Curve realEarInsertionGain, int level)
        {
            _fittingRuleGenerator.AdditionalNalNonLinearZenrovioCorrections(realEarInsertionGain, level, TargetInputs);
        }
    }
}
