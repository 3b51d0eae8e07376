// Stand-in for the FWE.FbciMath feedback-canceller math library, which no registry serves: the feedback-canceller initialization and maximum-stable-gain computations are the library's own algorithms and are not here, so each one reports "not available"; the channel-length and digital-gain bookkeeping (plain dB arithmetic) is done here.
using System;

namespace FWE.FbciMath.FbciVersion2
{
    /// <summary>
    /// Feedback-canceller initialization (FBCI) computations. The feedback-canceller algorithms
    /// throw <see cref="NotSupportedException"/>: they are not available.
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

        /// <summary>
        /// Brings a per-channel vector to the given channel count: extra channels are dropped, and
        /// missing ones repeat the last channel's value (an empty vector pads with 0 dB).
        /// </summary>
        public static void AdjustChannelLength(int channelCount, ref DoubleVector values)
        {
            int length = values.Length;
            double last = length > 0 ? values[length - 1] : 0.0;
            values.Resize(channelCount);
            for (int i = length; i < channelCount; i++)
            {
                values[i] = last;
            }
        }

        /// <summary>
        /// Per-channel digital gain in dB: the user gain plus the channel's static gain and its
        /// second digital input, less the channel's attenuation. The limiter level is the largest
        /// channel gain, the level the output limiter must allow.
        /// </summary>
        public static void CalculateDigitalGain(double userGain, DoubleVector staticGain, DoubleVector digitalInput,
            DoubleVector attenuation, out double[] gainDigital, out double limiterLevel)
        {
            int channelCount = staticGain.Length;
            if (digitalInput.Length != channelCount || attenuation.Length != channelCount)
            {
                throw new ArgumentException("The gain vectors must have the same channel count.");
            }

            gainDigital = new double[channelCount];
            limiterLevel = double.NegativeInfinity;
            for (int i = 0; i < channelCount; i++)
            {
                gainDigital[i] = userGain + staticGain[i] + digitalInput[i] - attenuation[i];
                limiterLevel = Math.Max(limiterLevel, gainDigital[i]);
            }

            if (channelCount == 0)
            {
                limiterLevel = userGain;
            }
        }

        public static double CalculateOverallMsgImprovement(DoubleVector msgCorrection, DoubleVector gainCompensationCorrection)
        {
            throw new NotSupportedException(NotAvailable);
        }
    }
}
