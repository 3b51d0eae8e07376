// Stand-in for the FWE.FbciMath feedback-canceller math library, which no registry serves: the feedback-canceller initialization and maximum-stable-gain computations are the library's own algorithms and are not here, so each one reports "not available".
using System;

namespace FWE.FbciMath.FbciVersion2
{
    /// <summary>
    /// Feedback-canceller initialization (FBCI) computations. Every method throws
    /// <see cref="NotSupportedException"/>: the algorithms are not available.
    /// </summary>
    public static class Fbci
    {
        private const string NotAvailable = "The FWE.FbciMath feedback-canceller computations are not available.";

        public static void CalculateSubbandCoefficients(double[] frontImpulseResponse, double[] rearImpulseResponse, uint bulkDelay, int taps,
            ComplexVector steeringVector, ComplexVector controlVector,
            out ComplexVector[] msgCoefficients, out ComplexVector[] integratorCoefficients)
        {
            throw new NotSupportedException(NotAvailable);
        }

        public static void CalculateMaxStableGainDirectional(double[] frontImpulseResponse, double[] rearImpulseResponse, uint bulkDelay, double betaInit,
            ComplexVector[] integratorCoefficients, ComplexVector steeringVector, ComplexVector betaInitSteeringVector, ComplexVector betaInitControlVector,
            double[] gainCompensation, double wolaDbScale, int taps,
            out DoubleVector msgCurve, out DoubleVector gainCompensationCorrection, out DoubleVector allPassFilter,
            out DoubleVector gainCompensationCoefficients, out DoubleVector msgInitCoefficients, out DoubleVector gainCompensationInitCoefficients)
        {
            throw new NotSupportedException(NotAvailable);
        }

        public static void CalculateMaxStableGainOmni(double[] frontImpulseResponse, uint bulkDelay, ComplexVector[] msgCoefficients,
            ref DoubleVector msgCurve, ref DoubleVector gainCompensationCorrection, ref DoubleVector msgCurveAllPass, ref DoubleVector allPassGainCompensation,
            ref DoubleVector msgInitGainCorrection, ref DoubleVector gainCompensationInitCorrection, double wolaDbScale, int taps)
        {
            throw new NotSupportedException(NotAvailable);
        }

        public static void CalculateMaxStableGainHighFrequencyDirectional(double[] frontImpulseResponse, double[] rearImpulseResponse, uint bulkDelay, double betaInit,
            ComplexVector[] msgCoefficients, ComplexVector[] integratorCoefficients, ComplexVector steeringVector, ComplexVector betaInitSteeringVector, ComplexVector betaInitControlVector,
            double[] gainCompensation, double wolaDbScale, int taps,
            ref DoubleVector msgCurve, ref DoubleVector gainCompensationCorrection, ref DoubleVector msgHighFrequencyCurveAllPass,
            ref DoubleVector highFrequencyGainCompensation, ref DoubleVector directionalGainCompensationHighFrequency, ref DoubleVector lowFrequencyGainCompensation)
        {
            throw new NotSupportedException(NotAvailable);
        }

        public static void GetImpulseResponse(double[] stimulus, double[] measuredFrontResponse, double[] measuredRearResponse,
            out double[] frontImpulseResponse, out double[] rearImpulseResponse)
        {
            throw new NotSupportedException(NotAvailable);
        }

        public static void EvaluateImpulseResponse(double[] stimulus, double[] measuredResponse, double[] impulseResponse,
            ref double erledB, ref double cp)
        {
            throw new NotSupportedException(NotAvailable);
        }

        public static uint EstimateBulkDelayCentroid(double[] impulseResponse)
        {
            throw new NotSupportedException(NotAvailable);
        }

        public static double CalculateOverallMsgImprovement(DoubleVector msgCorrection, DoubleVector gainCompensationCorrection)
        {
            throw new NotSupportedException(NotAvailable);
        }
    }
}
