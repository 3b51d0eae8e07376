/*
 * Runs a maximum stable gain estimate and packages its outputs. The outer class holds a
 * feedback-limit flag and owns one private calculator, which it exposes only through the
 * IMaxStableGainCalculator interface. The calculator does not read that flag: callers pass
 * limitFeedbackOnCurve to GenerateCurvesFiltersAndBulkDelay. That method allocates the output
 * buffers, has MsgPred_Estimate fill them, turns the success flags into a validity value and
 * returns everything in one MaxStableGainResults.
 */
using Zenrovio.Hia.Engineering.Firmware.Interfaces;

namespace Zenrovio.Hia.Engineering.Firmware.Roxo
{
    public class RoxoMaxStableGainCalculations : IMaxStableGainCalculations
    {
        public RoxoMaxStableGainCalculations()
        {
            _limitFeedbbackOnCurve = false;
        }

        private bool _limitFeedbbackOnCurve;
        public bool LimitFeedbackOnCurve
        {
            get
            {
                return _limitFeedbbackOnCurve;
            }
            set
            {
                _limitFeedbbackOnCurve = value;
            }
        }

        /// <summary>
        /// Created once per instance, so every read of MaxStableGainCalculator returns the same
        /// calculator object.
        /// </summary>
        private RoxoMaxStableGainCalculator _msgCalculator = new RoxoMaxStableGainCalculator();
        public IMaxStableGainCalculator MaxStableGainCalculator
        {
            get
            {
                return _msgCalculator as IMaxStableGainCalculator;
            }
        }

        private class RoxoMaxStableGainCalculator : IMaxStableGainCalculator
        {
            public MaxStableGainResults GenerateCurvesFiltersAndBulkDelay(bool limitFeedbackOnCurve, double[][] timeDomainFilters, double[] calReceiverLinearity)
            {
                uint procSetup = 0;
                // These buffers are passed by ref to MsgPred_Estimate, which fills them. Their
                // sizes fix the array lengths stored in the results: 16 success flags, 2 channels
                // of 64-point curves, and 78 points for each per-frequency array.
                bool[] successValue = new bool[16];
                double[][] convertedMaxPowerCurves = new double[2][];
                for (int channel = 0; channel < 2; channel++)
                {
                    convertedMaxPowerCurves[channel] = new double[64];
                }
                double[] maxGaindB = new double[78];
                double[] Frequency = new double[78];
                double[] erledB = new double[78];
                double[] nLinExtdB = new double[78];
                double[] nMarginGaindB = new double[78];

                MsgPred_Estimate mpeLibraryCall = new MsgPred_Estimate(timeDomainFilters, calReceiverLinearity, limitFeedbackOnCurve, ref procSetup, ref convertedMaxPowerCurves, ref erledB, ref maxGaindB, ref nLinExtdB, ref nMarginGaindB, ref Frequency, ref successValue);
                MaxStableGainValidity validity = LF_DetermineValidity(successValue);
                double[] frequencyList = mpeLibraryCall.ErledB;
                MaxStableGainResults maxStableGainResults = new MaxStableGainResults(timeDomainFilters, (double)procSetup, convertedMaxPowerCurves, maxGaindB, nMarginGaindB, erledB, nLinExtdB, Frequency,
                    validity, successValue, frequencyList);

                return maxStableGainResults;
            }

            /// <summary>
            /// Reduces the success flags to Valid or Invalid through OverallSuccess.Valid, which
            /// decides how the flags combine.
            /// </summary>
            private MaxStableGainValidity LF_DetermineValidity(bool[] successValue)
            {
                OverallSuccess LF_OverallSuccess = new OverallSuccess(successValue);
                bool LF_overallSuccess = LF_OverallSuccess.Valid();
                MaxStableGainValidity LF_validity = LF_overallSuccess ? MaxStableGainValidity.Valid : MaxStableGainValidity.Invalid;
                return LF_validity;
            }
        }
    }
}
