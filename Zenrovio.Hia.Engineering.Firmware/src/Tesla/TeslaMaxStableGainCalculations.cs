/*
 * Runs a fixed pipeline that turns front and rear omni impulse responses, a steering vector and an
 * initial beta into max-stable-gain results for feedback cancellation. Only the nested FBC
 * calculator does any work; the plain calculator throws for every call. The FBC calculator builds
 * directional steering and control vectors and derives subband coefficients from them. It then
 * runs three gain calculations in a set order, because later ones update the curve and correction
 * vectors that earlier ones produced through ref. It finishes by checking three improvement
 * figures, rounding the curve into per-channel beta maxima and storing zero-padded impulse
 * responses in the diagnostics object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FWE.FbciMath;
using FWE.FbciMath.FbciVersion2;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;

namespace Zenrovio.Hia.Engineering.Firmware.Tesla
{
    public class TeslaMaxStableGainCalculations : IMaxStableGainCalculations, IFBCInitAndMSGCalculation
    {
        public bool LimitFeedbackOnCurve { get; set; }

        /// <summary>
        /// Both exposed calculators are created once per outer instance by readonly field
        /// initializers, so each property returns the same object on every read.
        /// </summary>
        public IMaxStableGainCalculator MaxStableGainCalculator => _maxStableGainCalculator;
        public IFBCInitAndMSGCalculator FBCInitAndMSGCalculator => _fbcInitAndMsgCalculator;

        private readonly TeslaMaxStableGainCalculator _maxStableGainCalculator = new TeslaMaxStableGainCalculator();
        private readonly TeslaFBCInitAndMSGCalculator _fbcInitAndMsgCalculator = new TeslaFBCInitAndMSGCalculator();

        /// <summary>
        /// Exists only to satisfy IMaxStableGainCalculator; it cannot compute anything.
        /// </summary>
        private class TeslaMaxStableGainCalculator : IMaxStableGainCalculator
        {
            public MaxStableGainResults GenerateCurvesFiltersAndBulkDelay(bool limitFeedbackOnCurve, double[][] timeDomainFilters, double[] calReceiverLinearity)
            {
                // Thrown for every input, so callers must use FBCInitAndMSGCalculator instead.
                throw new NotImplementedException("TeslaMaxStableGainCalculations does not support IMaxStableGainCalculations directly; try casting to IFBCInitAndMSGCalculation");
            }
        }

        private class TeslaFBCInitAndMSGCalculator : IFBCInitAndMSGCalculator
        {
            public MaxStableGainResults GenerateCurvesFiltersAndBulkDelay(bool limitFeedbackOnCurve, MaxStableGainInputs maxStableGainInputData, FBCDiagnosticData diagnosticsData)
            {
                // Computes 0.5·(1 + β·s) element by element, where β is BetaInit and s is the
                // steering vector; the control vector on the next line is −0.5·(β + s).
                var betaInitDirectionalSteeringVector = (System.Numerics.Complex[])(Vector<System.Numerics.Complex>)(0.5d * (1 + maxStableGainInputData.BetaInit * (ComplexVector)maxStableGainInputData.SteeringVectorComplex));
                var betaInitDirectionalControlVector = (System.Numerics.Complex[])(Vector<System.Numerics.Complex>)(-0.5d * (maxStableGainInputData.BetaInit + (ComplexVector)maxStableGainInputData.SteeringVectorComplex));

                // The last bin of both vectors is forced to zero before they are passed to any
                // Fbci call.
                betaInitDirectionalSteeringVector[betaInitDirectionalSteeringVector.Length - 1] = System.Numerics.Complex.Zero;
                betaInitDirectionalControlVector[betaInitDirectionalControlVector.Length - 1] = System.Numerics.Complex.Zero;

                // The same nBulkDelay + 8 and the constant 3 are passed to every Fbci call in this
                // method, so they must be changed together.
                Fbci.CalculateSubbandCoefficients(maxStableGainInputData.FrontOmniImpulseResponse, maxStableGainInputData.RearOmniImpulseResponse, maxStableGainInputData.nBulkDelay + 8U, 3,
                   (ComplexVector)betaInitDirectionalSteeringVector, (ComplexVector)betaInitDirectionalControlVector,
                    out var msgCoeffs, out var intCoef);

                // 96 slots hold 16 bins × 3 coefficient sets × real and imaginary parts; row 0
                // comes from msgCoeffs and row 1 from intCoef.
                var rawMsgInitCoeff = new[] { new double[96], new double[96] }; // Used for raw output

                for (int m = 0; m <= 15; m++)
                {
                    for (int n = 0; n <= 2; n++)
                    {
                        // Interleaves the real and imaginary parts by bin, then by set; for m = 1
                        // and n = 2, s = (3 + 2)·2 = 10, so the real part goes to slot 10 and the
                        // imaginary part to slot 11. msgCoeffs and intCoef therefore need at least
                        // 3 vectors of at least 16 entries each.
                        var s = (m * 3 + n) * 2;
                        rawMsgInitCoeff[0][s] = ((Vector<System.Numerics.Complex>)msgCoeffs[n])[m].Real;
                        rawMsgInitCoeff[0][s + 1] = ((Vector<System.Numerics.Complex>)msgCoeffs[n])[m].Imaginary;
                        rawMsgInitCoeff[1][s] = ((Vector<System.Numerics.Complex>)intCoef[n])[m].Real;
                        rawMsgInitCoeff[1][s + 1] = ((Vector<System.Numerics.Complex>)intCoef[n])[m].Imaginary;
                    }
                }

                // These start as default values only because ref arguments must be definitely
                // assigned; the Omni and HF calls below fill them.
                DoubleVector msgCurveAllPass = default(DoubleVector), allPassGainComp = default(DoubleVector), msgInitGainCorrection = default(DoubleVector), gainCompInitCorrection = default(DoubleVector);
                DoubleVector msgHFCurveAllPass = default(DoubleVector), highFrequencyGainComp = default(DoubleVector), directionalGainCompHF = default(DoubleVector), lowFrequencyGainComp = default(DoubleVector);

                Fbci.CalculateMaxStableGainDirectional(
                    maxStableGainInputData.FrontOmniImpulseResponse,
                    maxStableGainInputData.RearOmniImpulseResponse,
                    (maxStableGainInputData.nBulkDelay + 8u),
                    maxStableGainInputData.BetaInit,
                    intCoef,
                    (ComplexVector)maxStableGainInputData.SteeringVectorComplex,
                    (ComplexVector)betaInitDirectionalSteeringVector,
                    (ComplexVector)betaInitDirectionalControlVector,
                    maxStableGainInputData.GainCompVector,
                    maxStableGainInputData.WolaDbScale,
                    3,
                    out var msgCurve,
                    out var gainCompCorrection,
                    out var allPassFilter,
                    out var gainCompCoef,
                    out var msgInitCoef,
                    out var gainCompInitCoef);

                // Must run after the directional call, which creates msgCurve and
                // gainCompCorrection through out; this call and the HF call then receive them by
                // ref.
                Fbci.CalculateMaxStableGainOmni(
                    maxStableGainInputData.FrontOmniImpulseResponse,
                    (maxStableGainInputData.nBulkDelay + 8u),
                    msgCoeffs,
                    ref msgCurve,
                    ref gainCompCorrection,
                    ref msgCurveAllPass,
                    ref allPassGainComp,
                    ref msgInitGainCorrection,
                    ref gainCompInitCorrection,
                    maxStableGainInputData.WolaDbScale,
                    3);

                Fbci.CalculateMaxStableGainHighFrequencyDirectional(
                    maxStableGainInputData.FrontOmniImpulseResponse,
                    maxStableGainInputData.RearOmniImpulseResponse,
                    (maxStableGainInputData.nBulkDelay + 8u),
                    maxStableGainInputData.BetaInit,
                    msgCoeffs,
                    intCoef,
                    (ComplexVector)maxStableGainInputData.SteeringVectorComplex,
                    (ComplexVector)betaInitDirectionalSteeringVector,
                    (ComplexVector)betaInitDirectionalControlVector,
                    maxStableGainInputData.GainCompVector,
                    maxStableGainInputData.WolaDbScale,
                    3,
                    ref msgCurve,
                    ref gainCompCorrection,
                    ref msgHFCurveAllPass,
                    ref highFrequencyGainComp,
                    ref directionalGainCompHF,
                    ref lowFrequencyGainComp);

                ((Vector<double>)msgInitCoef).Resize(((Vector<double>)msgInitCoef).Length - 1);
                ((Vector<double>)gainCompInitCoef).Resize(((Vector<double>)gainCompInitCoef).Length - 1);
                ((Vector<double>)msgInitGainCorrection).Resize(((Vector<double>)msgInitGainCorrection).Length - 1);
                ((Vector<double>)gainCompInitCorrection).Resize(((Vector<double>)gainCompInitCorrection).Length - 1);
                ((Vector<double>)directionalGainCompHF).Resize(((Vector<double>)directionalGainCompHF).Length - 1);
                ((Vector<double>)lowFrequencyGainComp).Resize(((Vector<double>)lowFrequencyGainComp).Length - 1);

                // Each figure combines a pair of the vectors that were just shortened by one
                // element: all-pass, initial, and low-frequency directional.
                var allPassMSGImprovement = Fbci.CalculateOverallMsgImprovement(msgInitGainCorrection, gainCompInitCorrection);
                var msgImprovement = Fbci.CalculateOverallMsgImprovement(msgInitCoef, gainCompInitCoef);
                var lfDirectionalMsgImprovement = Fbci.CalculateOverallMsgImprovement(directionalGainCompHF, lowFrequencyGainComp);

                // Starts from a copy of the caller's success flags and appends the three
                // improvement checks, so the returned array is three entries longer than the
                // input.
                var intermediateSuccessValue = new List<bool>(maxStableGainInputData.IntermediateSuccessValue)
                {
                    ValidateMsgImprovement(allPassMSGImprovement),
                    ValidateMsgImprovement(msgImprovement),
                    ValidateMsgImprovement(lfDirectionalMsgImprovement)
                };

                // Success needs every flag to be true, both the inherited ones and the three new
                // checks.
                var fbcValidity = intermediateSuccessValue.All(v => v) ? MaxStableGainValidity.Success : MaxStableGainValidity.Fail;

                // Keeps the first NumberOfChannels curve values, or fewer if the curve is shorter,
                // rounded to the nearest hundred with halves rounded away from zero: 250 → 300,
                // 249 → 200, −250 → −300.
                var betaMax = msgCurve.Take(maxStableGainInputData.NumberOfChannels).Select(f => Math.Round(f / 100.0, MidpointRounding.AwayFromZero) * 100.0).ToArray();

                var r5_brf_diag_impulseRspVecs = new List<float[]>();
                // Each stored diagnostic vector has at least 160 samples; a 100-sample response
                // becomes 100 values plus 60 zeros, and a 200-sample response stays at 200.
                int size = 160;
                int lengthOut = Math.Max(maxStableGainInputData.FrontOmniImpulseResponse.Length, size);
                float[] tempDataFloat = new float[lengthOut];
                for (int i = 0; i < lengthOut; i++)
                {
                    // True once i has passed the last real sample, so the remaining slots are
                    // padded with zeros.
                    if (maxStableGainInputData.FrontOmniImpulseResponse.Length < (i + 1))
                    {
                        tempDataFloat[i] = 0f;

                    }
                    else
                    {
                        tempDataFloat[i] = (float)maxStableGainInputData.FrontOmniImpulseResponse[i];
                    }

                }
                // The rear response gets the same padding, with its own length, so the two vectors
                // can differ in size.
                lengthOut = Math.Max(maxStableGainInputData.RearOmniImpulseResponse.Length, size);
                float[] tempDataFloat2 = new float[lengthOut];
                for (int i = 0; i < lengthOut; i++)
                {
                    if (maxStableGainInputData.RearOmniImpulseResponse.Length < (i + 1))
                    {
                        tempDataFloat2[i] = 0f;

                    }
                    else
                    {
                        tempDataFloat2[i] = (float)maxStableGainInputData.RearOmniImpulseResponse[i];
                    }

                }
                r5_brf_diag_impulseRspVecs.Add(tempDataFloat);
                r5_brf_diag_impulseRspVecs.Add(tempDataFloat2);
                // Replaces the list in the caller's diagnostics object; this is the only write to
                // it here.
                diagnosticsData.ImpulseResponseVectors = r5_brf_diag_impulseRspVecs;

                // Returns an empty filter array and the original nBulkDelay without the +8 offset
                // used internally; ErledB is passed through unchanged.
                return new MaxStableGainResults(new double[][] { }, maxStableGainInputData.nBulkDelay, rawMsgInitCoeff,
                    (double[])(Vector<double>)gainCompInitCorrection, (double[])(Vector<double>)gainCompInitCoef, (double[])(Vector<double>)lowFrequencyGainComp,
                    (double[])(Vector<double>)msgInitGainCorrection, (double[])(Vector<double>)msgInitCoef, (double[])(Vector<double>)directionalGainCompHF,
                    betaMax, fbcValidity, intermediateSuccessValue.ToArray(), maxStableGainInputData.ErledB);

            }
            private bool ValidateMsgImprovement(double msgImprovement)
            {
                // The threshold is inclusive: an improvement of exactly 5 passes, and 4.99 fails.
                return msgImprovement >= 5;
            }
        }
    }
}
