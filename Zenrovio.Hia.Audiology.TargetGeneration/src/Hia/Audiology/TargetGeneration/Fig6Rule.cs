using Zenrovio.Hia.Audiology.Definition;

namespace Zenrovio.Hia.Audiology.TargetGeneration
{
    /// <summary>
    /// This is the rule class implementing responsibilities specific to the Fig 6 fitting formula.
    /// </summary>
    internal class Fig6Rule : NonLinearFittingRule
    {
        /// <summary>
        /// CalculateFig6Point switches on these exact values, so any other input level produces
        /// invalid points.
        /// </summary>
        private const int FIG6_SOFT_INPUT = 40;
        private const int FIG6_MEDIUM_INPUT = 65;
        private const int FIG6_LOUD_INPUT = 95;

        /// <summary>
        /// Initializes a new instance of the Fig6Rule class that is implemented using the Strategy pattern.
        /// Fig6 ignores all custom data.
        /// </summary>
        public Fig6Rule()
        {
            FittingFormula = FittingFormula.Fig6;
        }

        /// <summary>
        /// Calculates using the Fig6 algorithm.
        /// </summary>
        /// <exception cref="Zenrovio.Hia.Audiology.TargetGeneration.AudiologyException">Thrown when an exception occurred</exception>
        internal override void CalculateFormula()
        {
            if (TargetInputs == null)
            {
                throw new AudiologyException("Target inputs should not be null");
            }

            if (TargetData == null)
            {
                throw new AudiologyException("Target data should not be null");
            }

            Curve audiogram = TargetInputs.Audiogram.Clone() as Curve;
            audiogram.InteroplateMissing();

            // The check runs after interpolation, so interior gaps can be filled. A missing
            // endpoint such as 4k stays invalid and no targets are produced.
            bool haveFig6Data = audiogram[500] != Curve.InvalidPoint &&
                audiogram[1000] != Curve.InvalidPoint &&
                audiogram[2000] != Curve.InvalidPoint &&
                audiogram[4000] != Curve.InvalidPoint;

            // do the actual fig6 generation 
            if (haveFig6Data)
            {
                int[] inputLevels = { FIG6_SOFT_INPUT, FIG6_MEDIUM_INPUT, FIG6_LOUD_INPUT };
                
                {
                    int index = 0;
                    foreach (int inputLevel in inputLevels)
                    {
                        // calculate fig6 target
                        Curve target = new Curve(Zenrovio.Hia.Audiology.Constants.DEFAULT_FREQUENCIES);
                        foreach (int frequency in Zenrovio.Hia.Audiology.Constants.DEFAULT_FREQUENCIES)
                        {
                            target[frequency] = CalculateFig6Point(inputLevel, audiogram[frequency]);
                        }

                        // set the inputs to match the input level
                        target.Inputs.SetAllTo(inputLevel);

                        // convert to the output we need and stick it in the target data
                        PutCurveInTargetData(target, index, inputLevel);

                        ++index;
                    }
                }
            }

            // Populate meta-data about this fitting rule's output
            TargetInputs.NativeInputStimulus = InputStimulus.Speech;
            TargetInputs.NativeTargetMode = TargetMode.Gain;

            TargetData.CanInterpolate = true;
            TargetData.EnforceUpperLimits = false;
            TargetData.IsLinear = false;
        }

        /// <summary>
        /// Clones the current Fig6Rule object.
        /// </summary>
        /// <returns>FittingRule object</returns>
        internal override FittingRule Clone()
        {
            return new Fig6Rule();
        }

        /// <summary>
        /// Takes the target we generated, converts it to a 2CC coupler measurement and then puts it in the target data.
        /// </summary>
        /// <param name="curve">Target Curve</param>
        /// <param name="index">Index of the target to set</param>
        /// <param name="inputLevel">Input Level of the target</param>
        private void PutCurveInTargetData(Curve curve, int index, int inputLevel)
        {
            // The cast throws InvalidCastException unless the generator's transformations are
            // RoxoTransformations.
            RoxoTransformations tx = (RoxoTransformations)this._fittingRuleGenerator.Transformations;
            Curve inputs = new Curve(curve.Keys);
            inputs.SetAllTo(inputLevel);
            Curve ciSpl = null;

            // convert insert gain to 2cc SPL.  Fig6 wants us to do this, but using RECD for all RE measurements
            ciSpl = tx.Convert_Real_Ear_Insertion_Gain_To_2cc_Coupler_SPL(curve, inputs, this.GetRECDCurve(), this.GetREUGCurve(), this.GetMLECurve());

            // This step is required on all paths involving Fig6. Otherwise you end up with odd numbers like 99.999998 which show up
            // as funky numbers in the uninterpolated data.
            RoundDataSet(ciSpl);

            // convert back to REIG, to store in target curve... yes this is wierd, and is a known issue dee to playing
            // fast & loose with the REIG.
            Curve results = tx.Convert_2cc_Coupler_SPL_To_Real_Ear_Insertion_Gain(ciSpl, inputs, this.GetRECDCurve(), this.GetREUGCurve(), this.GetMLECurve());
            results.ConstantInput = inputLevel;

            // apply style corrections
            ApplyStyleCorrections(results, TargetInputs.Style);

            TargetData.SetTargetCurve(index, results);
        }

        /// <summary>
        /// Round all values to the nearest integer.
        /// </summary>
        /// <param name="curve">Curve to round values for</param>
        private static void RoundDataSet(System.Collections.Generic.IDictionary<int, double> curve)
        {
            foreach (int frequency in Constants.DEFAULT_FREQUENCIES)
            {
                // The round trip to coupler SPL is rounded at every default frequency. This
                // assumes the curve has a key for each one.
                curve[frequency] = FloatRound((float)curve[frequency]);
            }
        }

        private static float FloatRound(float nValue)
        {
            // The starting value is always overwritten. Rounding is half away from zero, for
            // example 2.5 gives 3 and -2.5 gives -3.
            int nIntValue = (int)Curve.InvalidPoint;
            if (nValue >= 0)
            {
                float fTemp = nValue + (float).5;
                nIntValue = (int)fTemp;
            }
            else
            {
                float fTemp = nValue - (float).5;
                fTemp = System.Math.Abs(fTemp);
                nIntValue = -(int)(fTemp);
            }

            return (nIntValue);
        }

        /// <summary>
        /// Performs the core computation that is Fig6
        /// </summary>
        /// <param name="inputLevel">Input that the algorithm is going to run</param>
        /// <param name="threshold">Threshold for the audiogram we're modeling target for</param>
        /// <returns>Target we generated</returns>
        private static double CalculateFig6Point(int inputLevel, double threshold)
        {
            double ciSplPoint = 0;

            if (threshold == Curve.InvalidPoint)
            {
                return Curve.InvalidPoint;
            }

            switch (inputLevel)
            {
                case FIG6_SOFT_INPUT:
                    // Soft input gives threshold minus 20 up to 60 dB HL, and half slope above
                    // that. For example, 80 dB HL gives 50.
                    if (threshold < 20)
                    {
                        ciSplPoint = 0;
                    }
                    else if (threshold <= 60)
                    {
                        ciSplPoint = threshold - 20;
                    }
                    else
                    {
                        ciSplPoint = threshold - 20 - (0.5 * (threshold - 60));
                    }

                    break;
                case FIG6_MEDIUM_INPUT:
                    // Medium input follows the same 20 dB knee with a 0.59 slope, then 0.79·T−23.
                    // At 60 dB HL the pieces meet: 23.6 against 24.4.
                    if (threshold < 20)
                    {
                        ciSplPoint = 0;
                    }
                    else if (threshold <= 60)
                    {
                        ciSplPoint = 0.59F * (threshold - 20);
                    }
                    else
                    {
                        ciSplPoint = 0.79F * threshold - 23;
                    }

                    break;
                case FIG6_LOUD_INPUT:
                    // Loud input is 0.1·(T−40)^1.4 above 40 dB HL. For example, 70 dB HL gives
                    // about 11.7.
                    if (threshold < 40)
                    {
                        ciSplPoint = 0;
                    }
                    else
                    {
                        ciSplPoint = 0.1F * (System.Math.Pow(threshold - 40, 1.4));
                    }

                    break;
                default:
                    ciSplPoint = Curve.InvalidPoint;
                    break;
            }

            return ciSplPoint;
        }
    }
}
