using System.Collections.Generic;
using System.Linq;

namespace Zenrovio.Hia.Audiology.TargetGeneration
{
    /// <summary>
    /// The target generator for the competitive first fit (the Elroto formula): the Tatra
    /// generator, whose Elroto targets come from the program's own ElrotoTargetGenerator. The
    /// targets are REIG for speech at the input levels, on the default frequencies; the display
    /// curves are made from them as for the other Tatra rules.
    /// </summary>
    internal class CompetitiveFitTatraTargetVisitor : TatraTargetVisitor
    {
        public CompetitiveFitTatraTargetVisitor(IFrequencySetProvider frequencySetProvider) : base(frequencySetProvider)
        {
        }

        /// <summary>
        /// Fits the audiogram's air-conduction thresholds with the Elroto formulas; one target
        /// curve per input level, in input-level order.
        /// </summary>
        public override void GenerateTarget(ElrotoNonLinearRule elroto)
        {
            if (elroto.TargetInputs == null)
            {
                throw new AudiologyException("Target inputs should not be null");
            }
            if (elroto.TargetData == null)
            {
                throw new AudiologyException("Target data should not be null");
            }

            TargetInputs targetInputs = elroto.TargetInputs;
            targetInputs.NativeInputStimulus = InputStimulus.Speech;
            targetInputs.NativeTargetMode = TargetMode.Gain;

            var generator = new ElrotoTargetGenerator(new AudiogramCurve(targetInputs.Audiogram.ValidDataPointCurve()));
            int[] inputLevels = targetInputs.InputLevels;
            SortedList<int, SortedList<int, double>> speechTargets =
                generator.GetReigSpeechTargetCurves(inputLevels, Constants.DEFAULT_FREQUENCIES);

            for (int index = 0; index < inputLevels.Length; index++)
            {
                int inputLevel = inputLevels[index];
                SortedList<int, double> gains = speechTargets[inputLevel];
                var target = new Curve(gains.Keys.ToArray(), gains.Values.ToArray())
                {
                    ConstantInput = inputLevel
                };
                target.Inputs.SetAllTo(inputLevel);
                elroto.ApplyStyleCorrections(target, targetInputs.Style);
                elroto.TargetData.SetTargetCurve(index, target);
            }

            elroto.TargetData.CanInterpolate = true;
            elroto.TargetData.IsInputLevelSpecific = true;
            elroto.TargetData.EnforceUpperLimits = false;
            elroto.TargetData.IsLinear = false;
        }
    }
}
