using System;

namespace Zenrovio.Hia.Engineering.Firmware.Roxo
{
    /// <summary>
    /// Real ear measurement class.
    /// </summary>
    public class Rem
    {
        #region Private Constants
        private const float LC_EPS = .00000001f;
        private const float LC_FREQ_MIN_HZ = 200.0f;
        private const float LC_FREQ_MAX_HZ = 7900.0f;
        private const bool LC_DEFAULT_THIRD_OCTAVE_AVERAGING = true;

        #endregion
        #region Public Constants

        public const uint NUMBER_OF_BIN = 81;
        public const uint NUMBER_OF_SAMPLES = 160;

        #endregion

        /// <summary>
        /// Constructor for real ear measurement class.
        /// </summary>
        public Rem()
        {
        }

        /// <summary>
        /// Constructor for real ear measurement class.
        /// </summary>
        /// <param name="twoCCcouplerResponsedBIn"></param>
        /// <param name="freqHzIn"></param>
        /// <param name="stimulusIn"></param>
        /// <param name="averageMicrophoneResponseIn"></param>
        /// <param name="sampleFrequencyHzIn"></param>
        /// <param name="lowerToleranceValuedBIn"></param>
        /// <param name="upperToleranceValuedBIn"></param>
        /// <param name="toleranceCheckIn"></param>
        /// <param name="realEarResponsedBOut"></param>
        /// <param name="recddBOut"></param>
        /// <param name="statusOut"></param>
        public Rem(
            double[] twoCCcouplerResponsedBIn,
            double[] freqHzIn,
            double[] stimulusIn,
            double[] averageMicrophoneResponseIn,
            double sampleFrequencyHzIn,
            double[] lowerToleranceValuedBIn,
            double[] upperToleranceValuedBIn,
            bool toleranceCheckIn,
            ref double[] realEarResponsedBOut,
            ref double[] recddBOut,
            ref bool statusOut)
        {
            // calculate the real ear response, check tolerance, and calculate recd
            CalculateRealEarResponse(
                stimulusIn,
                freqHzIn,
                averageMicrophoneResponseIn,
                sampleFrequencyHzIn, 
                ref realEarResponsedBOut, 
                ref statusOut);

            // This runs after the response step, using the status that step produced. The
            // tolerance result is ANDed into the same flag.
            CheckTolerance(realEarResponsedBOut, lowerToleranceValuedBIn, upperToleranceValuedBIn, toleranceCheckIn, ref statusOut);

            // This runs only while status is still true. A tolerance failure therefore leaves
            // recddBOut as passed in.
            CalculateRECD(realEarResponsedBOut, twoCCcouplerResponsedBIn, ref recddBOut, ref statusOut);
        }

        /// <summary>
        /// Constructor for real ear measurement class.
        /// </summary>
        /// <param name="twoCCcouplerResponsedBIn"></param>
        /// <param name="freqHzIn"></param>
        /// <param name="stimulusIn"></param>
        /// <param name="averageMicrophoneResponseIn"></param>
        /// <param name="sampleFrequencyHzIn"></param>
        /// <param name="lowerToleranceValuedBIn"></param>
        /// <param name="upperToleranceValuedBIn"></param>
        /// <param name="toleranceCheckIn"></param>
        /// <param name="thirdOctaveAveraging"></param>
        /// <param name="realEarResponsedBOut"></param>
        /// <param name="recddBOut"></param>
        /// <param name="statusOut"></param>
        public Rem(
            double[] twoCCcouplerResponsedBIn,
            double[] freqHzIn,
            double[] stimulusIn,
            double[] averageMicrophoneResponseIn,
            double sampleFrequencyHzIn,
            double[] lowerToleranceValuedBIn,
            double[] upperToleranceValuedBIn,
            bool toleranceCheckIn,
            bool thirdOctaveAveraging,
            ref double[] realEarResponsedBOut,
            ref double[] recddBOut,
            ref bool statusOut)
        {
            // calculate the real ear response, check tolerance, and calculate recd
            CalculateRealEarResponse(
                stimulusIn,
                freqHzIn,
                averageMicrophoneResponseIn,
                sampleFrequencyHzIn,
                thirdOctaveAveraging,
                ref realEarResponsedBOut,
                ref statusOut);

            // This follows the same order as the other constructor: response, then tolerance, then
            // RECD, all sharing one status flag.
            CheckTolerance(realEarResponsedBOut, lowerToleranceValuedBIn, upperToleranceValuedBIn, toleranceCheckIn, ref statusOut);

            CalculateRECD(realEarResponsedBOut, twoCCcouplerResponsedBIn, ref recddBOut, ref statusOut);
        }

        #region Public Methods

        /// <summary>
        /// Method for calculating the real ear response.
        /// </summary>
        /// <param name="stimulusIn"></param>
        /// <param name="freqHzIn"></param>
        /// <param name="averageMicrophoneResponseIn"></param>
        /// <param name="fSampleFrequencyIn"></param>
        /// <param name="realEarResponsedBOut"></param>
        /// <param name="status"></param>
        public void CalculateRealEarResponse (
            double[] stimulusIn,
            double[] freqHzIn,
            double[] averageMicrophoneResponseIn,
            double fSampleFrequencyIn,
            ref double[] realEarResponsedBOut,
            ref bool status)
        {
            // This overload always uses third-octave averaging, as set by
            // LC_DEFAULT_THIRD_OCTAVE_AVERAGING.
            LF_CheckInputAndCalculateRealEarResponse(
                stimulusIn,
                freqHzIn,
                averageMicrophoneResponseIn,
                fSampleFrequencyIn,
                LC_DEFAULT_THIRD_OCTAVE_AVERAGING,
                ref realEarResponsedBOut,
                ref status);
        }

        /// <summary>
        /// Method for calculating the real ear response.
        /// </summary>
        /// <param name="stimulusIn"></param>
        /// <param name="freqHzIn"></param>
        /// <param name="averageMicrophoneResponseIn"></param>
        /// <param name="fSampleFrequencyIn"></param>
        /// <param name="thirdOctaveAveraging"></param>
        /// <param name="realEarResponsedBOut"></param>
        /// <param name="status"></param>
        public void CalculateRealEarResponse(
            double[] stimulusIn,
            double[] freqHzIn,
            double[] averageMicrophoneResponseIn,
            double fSampleFrequencyIn,
            bool thirdOctaveAveraging,
            ref double[] realEarResponsedBOut,
            ref bool status)
        {
            LF_CheckInputAndCalculateRealEarResponse(
                stimulusIn,
                freqHzIn,
                averageMicrophoneResponseIn,
                fSampleFrequencyIn,
                thirdOctaveAveraging,
                ref realEarResponsedBOut,
                ref status);
        }

        /// <summary>
        /// Method for checking the is the within the original real ear response tolerance
        /// </summary>
        /// <param name="realEarResponsedBIn"></param>
        /// <param name="lowerToleranceValuedBIn"></param>
        /// <param name="upperToleranceValuedBIn"></param>
        /// <param name="toleranceCheckIn"></param>
        /// <param name="status"></param>
        public void CheckTolerance (
            double[] realEarResponsedBIn, 
            double[] lowerToleranceValuedBIn, 
            double[] upperToleranceValuedBIn, 
            bool toleranceCheckIn,
            ref bool status)
        {
            // This is ANDed, so a failure from an earlier step keeps the check from running and
            // stays false.
            status = status && LF_CheckToleranceInputs(realEarResponsedBIn,
                lowerToleranceValuedBIn, upperToleranceValuedBIn);

            if (status)
            {
                Vecfun realEarResponsedB = new Vecfun(
                    (uint)realEarResponsedBIn.Length,
                    realEarResponsedBIn);
                Vecfun lowerToleranceValuedB = new Vecfun(
                    (uint)lowerToleranceValuedBIn.Length,
                    lowerToleranceValuedBIn);
                Vecfun upperToleranceValuedB = new Vecfun(
                    (uint)upperToleranceValuedBIn.Length,
                    upperToleranceValuedBIn);

                // Even when the lengths pass, the limits are applied only if toleranceCheckIn is
                // true. Otherwise status is left as it is.
                LF_CheckTolerance(
                    realEarResponsedB,
                    lowerToleranceValuedB, 
                    upperToleranceValuedB, 
                    toleranceCheckIn, 
                    ref status);
            }
        }

        /// <summary>
        /// Method for calculating RECD
        /// </summary>
        /// <param name="realEarResponsedBIn"></param>
        /// <param name="twoCCcouplerResponsedBIn"></param>
        /// <param name="recdBOut"></param>
        /// <param name="status"></param>
        public void CalculateRECD(
            double[] realEarResponsedBIn,
            double[] twoCCcouplerResponsedBIn,
            ref double[] recdBOut,
            ref bool status)
        {
            // Both inputs must hold exactly NUMBER_OF_BIN values, which is 81, and be the same
            // length.
            status = status && LF_CheckCalculateRECDInputs(
                realEarResponsedBIn,
                twoCCcouplerResponsedBIn);

            // If the check fails, recdBOut is not reassigned and keeps the caller's array.
            if (status)
            {
                Vecfun realEarResponsedB = new Vecfun(
                    (uint)realEarResponsedBIn.Length, 
                    realEarResponsedBIn);
                Vecfun recdB = new Vecfun(
                    (uint)realEarResponsedBIn.Length);
                Vecfun twoCCcouplerResponsedB = new Vecfun(
                    (uint)twoCCcouplerResponsedBIn.Length,
                    twoCCcouplerResponsedBIn);

                uint lckltoIterator = 0;

                LF_CalculateRECD(
                    realEarResponsedB, 
                    twoCCcouplerResponsedB, 
                    status, 
                    ref recdB);

                // The output is a fresh array sized from recdB, which is 81 values here.
                recdBOut = new double[recdB.GetLength];
                recdB.DoubleGet(
                    ref recdBOut,
                    recdB.GetLength,
                    0,
                    ref lckltoIterator);
            }
        }

        /// <summary>
        /// This adds offsetIn to dataIn element by element. It reuses the RECD input check, so both
        /// arrays must hold exactly 81 values.
        /// </summary>
        public void AddOffset(
            double[] dataIn,
            double[] offsetIn,
            ref double [] resultOut,
            ref bool status)
        {
            // The data vector is built before the check because it is also needed on the failure
            // path.
            Vecfun data = new Vecfun(
                (uint)dataIn.Length,
                dataIn);

            status &= LF_CheckCalculateRECDInputs(
                dataIn,
                offsetIn);

            if (status)
            {
                Vecfun offset = new Vecfun(
                    (uint)offsetIn.Length,
                    offsetIn);

                data.FloatAccumulation(
                    (uint)dataIn.Length,
                    0,
                    0,
                    offset);
            }
            else
            {
                // On failure the result is all zeros, at the length of dataIn, and not the
                // unmodified input.
                data.FloatZero((uint)dataIn.Length);
            }

            uint getIterator = 0;

            resultOut = new double[dataIn.Length];

            data.DoubleGet(
                ref resultOut,
                (uint)dataIn.Length,
                0,
                ref getIterator);

            // If fewer values were copied out than the result holds, the call is reported as
            // failed, even after a successful addition.
            if (getIterator != (uint)resultOut.Length)
            {
                status = false;
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Method for checking the inputs to the real ear calculation.
        /// </summary>
        /// <param name="stimulus"></param>
        /// <param name="freqHz"></param>
        /// <param name="averageMicrophoneResponse"></param>
        /// <param name="fSampleFrequencyIn"></param>
        /// <returns></returns>
        private bool LF_CheckRealEarResponseInputs(
            double[] stimulus,
            double[] freqHz,
            double[] averageMicrophoneResponse,
            float fSampleFrequencyIn)
        {
            bool passed = false;
            uint stimulusLength = (uint)stimulus.Length;

            // Only the stimulus and microphone lengths are checked here. Both must be exactly
            // NUMBER_OF_SAMPLES, which is 160. freqHz and the sample rate are not validated.
            if (stimulusLength != NUMBER_OF_SAMPLES ||
                averageMicrophoneResponse.Length != stimulusLength)
            {
                passed = false;
            }
            else
            {
                passed = true;
            }

            return passed;
        }

        /// <summary>
        /// Method for checking the inputs to the tolerance check.
        /// </summary>
        /// <param name="realEarResponsedB"></param>
        /// <param name="lowerToleranceValuedB"></param>
        /// <param name="upperToleranceValuedB"></param>
        /// <returns></returns>
        private bool LF_CheckToleranceInputs(
            double[] realEarResponsedB,
            double[] lowerToleranceValuedB,
            double[] upperToleranceValuedB)
        {
            bool passed = false;

            if (realEarResponsedB.Length != lowerToleranceValuedB.Length ||
                realEarResponsedB.Length != upperToleranceValuedB.Length ||
                realEarResponsedB.Length != NUMBER_OF_BIN)
            {
                passed = false;
            }
            else
            {
                passed = true;
            }

            return passed;
        }

        /// <summary>
        /// Method for checking the inputs to the calculation of RECD.
        /// </summary>
        /// <param name="realEarResponsedBIn"></param>
        /// <param name="twoCCcouplerResponsedBIn"></param>
        /// <returns></returns>
        private bool LF_CheckCalculateRECDInputs(
            double[] realEarResponsedBIn,
            double[] twoCCcouplerResponsedBIn)
        {
            bool passed = false;

            if (realEarResponsedBIn.Length != twoCCcouplerResponsedBIn.Length ||
                realEarResponsedBIn.Length != NUMBER_OF_BIN)
            {
                passed = false;
            }
            else
            {
                passed = true;
            }

            return passed;
        }

        /// <summary>
        /// Private method for performing the real ear calculation.
        /// </summary>
        /// <param name="stimulus"></param>
        /// <param name="freqHz"></param>
        /// <param name="averageMicrophoneResponse"></param>
        /// <param name="fSampleHz"></param>
        /// <param name="status"></param>
        /// <param name="thirdOctaveAveraging"></param>
        /// <param name="realResponsedB"></param>
        private void LF_CalculateRealEarResponse(
            Vecfun stimulus,
            Vecfun freqHz,
            Vecfun averageMicrophoneResponse,
            float fSampleHz,
            bool status,
            bool thirdOctaveAveraging,
            ref Vecfun realResponsedB)
        {
            if (status)
            {
                // This starts at 2 and is overwritten by LF_NextMultipleOfTwo. For the required
                // 160 samples the length becomes 256.
                uint fftLength = 2;                 // nearest fft length which is a power of 2
                uint fftOutputLength;               // real-input fft length

                LF_NextMultipleOfTwo(
                    stimulus.GetLength,
                    ref fftLength);

                // The one-sided bin count of a real-input FFT. For 256 points this is 129 bins,
                // from 0 Hz to Nyquist.
                fftOutputLength = (fftLength / 2) + 1;

                Vecfun realEarResponseFFTdB = new Vecfun(fftOutputLength);
                Vecfun stimulusFFT = new Vecfun(fftOutputLength);

                LF_Deconvolve(
                    stimulus,
                    averageMicrophoneResponse,
                    ref realEarResponseFFTdB);

                // The bin frequencies are 0 to fs/2 in fftOutputLength steps. This matches the FFT
                // bin spacing of fs / fftLength, for example 16000 / 256 = 62.5 Hz.
                stimulusFFT.FloatLinspace(
                    0,
                    (fSampleHz / 2),
                    fftOutputLength);

                // Smoothing is done on the native FFT grid, before interpolation, so each output
                // point reflects a full band and not just its two neighbouring bins.
                if (thirdOctaveAveraging)
                {
                    LF_ThirdOctaveSimpleAverage(
                        stimulusFFT,
                        ref realEarResponseFFTdB);
                }

                LF_Interpolate(
                    stimulusFFT,
                    realEarResponseFFTdB,
                    freqHz,
                    ref realResponsedB);
            }
        }

        /// <summary>
        /// Method for checking real ear inputs and then performing the
        /// real ear calculation.
        /// </summary>
        /// <param name="stimulusIn"></param>
        /// <param name="freqHzIn"></param>
        /// <param name="averageMicrophoneResponseIn"></param>
        /// <param name="fSampleFrequencyIn"></param>
        /// <param name="thirdOctaveAveraging"></param>
        /// <param name="realEarResponsedBOut"></param>
        /// <param name="status"></param>
        private void LF_CheckInputAndCalculateRealEarResponse(
            double[] stimulusIn,
            double[] freqHzIn,
            double[] averageMicrophoneResponseIn,
            double fSampleFrequencyIn,
            bool thirdOctaveAveraging,
            ref double[] realEarResponsedBOut,
            ref bool status)
        {
            // status is assigned here, not ANDed. A failure the caller passed in is therefore
            // overwritten by the result of this check alone.
            status = LF_CheckRealEarResponseInputs(
                stimulusIn,
                freqHzIn,
                averageMicrophoneResponseIn,
                (float)fSampleFrequencyIn);

            // On failure the output array is never assigned, so the caller keeps whatever it
            // passed in.
            if (status)
            {
                uint getIterator = 0;

                Vecfun stimulus = new Vecfun(
                    (uint)stimulusIn.Length,
                    stimulusIn);
                Vecfun freqHz = new Vecfun(
                    (uint)freqHzIn.Length,
                    freqHzIn);
                Vecfun averageMicrophoneResponse = new Vecfun(
                    (uint)averageMicrophoneResponseIn.Length,
                    averageMicrophoneResponseIn);
                Vecfun realResponsedB = new Vecfun(
                    (uint)freqHzIn.Length);

                LF_CalculateRealEarResponse(
                    stimulus,
                    freqHz,
                    averageMicrophoneResponse,
                    (float)fSampleFrequencyIn,
                    status,
                    thirdOctaveAveraging,
                    ref realResponsedB);

                // The output length follows freqHzIn, not NUMBER_OF_BIN. The tolerance and RECD
                // steps later require exactly 81 values.
                realEarResponsedBOut = new double[realResponsedB.GetLength];

                realResponsedB.DoubleGet(
                    ref realEarResponsedBOut,
                    realResponsedB.GetLength,
                    0,
                    ref getIterator);
            }
        }

        /// <summary>
        /// Private method that finds the next power of two 
        /// given an input length.
        /// </summary>
        /// <param name="inputLength"></param>
        /// <param name="outputLength"></param>
        private void LF_NextMultipleOfTwo(uint inputLength, ref uint outputLength)
        {

            // This gives the smallest power of two that is at least inputLength, with a minimum of
            // 2 even for lengths 0 or 1. For example, 160 gives 256 and 128 stays 128.
            outputLength = 2;
            while (outputLength < inputLength)
            {
                outputLength <<= 1;
            }
        }

        /// <summary>
        /// Method for performing the deconvolution operation
        /// </summary>
        /// <param name="stimulus"></param>
        /// <param name="averageMicrophoneResponse"></param>
        /// <param name="realEarResponseFFTdB"></param>
        private void LF_Deconvolve(
            Vecfun stimulus, 
            Vecfun averageMicrophoneResponse, 
            ref Vecfun realEarResponseFFTdB)
        {
            // The FFT length is recovered from the one-sided output length. For example, (129 - 1)
            // * 2 = 256. This relies on the caller sizing realEarResponseFFTdB as fftLength / 2 +
            // 1.
            uint fftLength = (realEarResponseFFTdB.GetLength - 1) * 2;

            FFT fft = new FFT(fftLength);

            Vecfun microphoneFFT = new Vecfun(fftLength);
            Vecfun stimulusFFT = new Vecfun(fftLength);
            Vecfun microphoneResponseTimesConjStimulus = new Vecfun(fftLength);
            Vecfun stimulusMagnitudeSquared = new Vecfun(fftLength / 2 + 1);
            Vecfun deconvolvedResponse = new Vecfun(fftLength);
            Vecfun transferFunctionPower = new Vecfun(realEarResponseFFTdB.GetLength);

            float maxValue1 = 1;

            // Both signals are copied into buffers of FFT length, so the transforms run on 256
            // points while the inputs have 160 samples.
            stimulusFFT.FloatCopy(
                stimulus.GetLength,
                0,
                0,
                stimulus);

            fft.RealInputFFT(stimulusFFT, ref stimulusFFT);

            microphoneFFT.FloatCopy(
                averageMicrophoneResponse.GetLength,
                0,
                0,
                averageMicrophoneResponse);

            fft.RealInputFFT(microphoneFFT, ref microphoneFFT);

            // Microphone spectrum times the conjugate of the stimulus spectrum. Divided by the
            // stimulus power below, this gives the transfer function from stimulus to microphone.
            fft.MultiplyConj(
                microphoneFFT,
                stimulusFFT,
                ref microphoneResponseTimesConjStimulus);

            fft.CalcPower(
                stimulusFFT,
                ref stimulusMagnitudeSquared);

            stimulusMagnitudeSquared.FloatGetAbsoluteMaximum(
                stimulusMagnitudeSquared.GetLength,
                ref maxValue1);

            // The floor passed to Normalize is 1e-8 of the peak stimulus power. Bins where the
            // stimulus has almost no energy therefore cannot blow up the quotient. If the peak is
            // zero or negative, an absolute floor of 1e-8 is used, so the floor is never zero.
            if (maxValue1 > 0)
            {
                maxValue1 *= LC_EPS;
            }
            else
            {
                maxValue1 = LC_EPS;
            }

            fft.Normalize(
                microphoneResponseTimesConjStimulus,
                stimulusMagnitudeSquared,
                maxValue1,
                ref deconvolvedResponse);

            fft.CalcPower(
                deconvolvedResponse,
                ref transferFunctionPower);

            // This is 10·log10 of power, so a power ratio of 100 becomes 20 dB.
            realEarResponseFFTdB.FloatdB10(
                realEarResponseFFTdB.GetLength, 
                transferFunctionPower);
        }

        /// <summary>
        /// Method for interpolating into requested frequency.
        /// </summary>
        /// <param name="freqOldHz"></param>
        /// <param name="realEarResponseOlddB"></param>
        /// <param name="freqHz"></param>
        /// <param name="realResponsedB"></param>
        private void LF_Interpolate(Vecfun freqOldHz, Vecfun realEarResponseOlddB, Vecfun freqHz, ref Vecfun realResponsedB)
        {
            // The response is interpolated from the linearly spaced FFT bin frequencies onto the
            // caller's frequencies. Its length is set by realResponsedB, which is sized from
            // freqHzIn.
            realResponsedB.FloatLinearInterpolate(
                freqOldHz,
                realEarResponseOlddB,
                realEarResponseOlddB.GetLength,
                freqHz,
                realResponsedB.GetLength);

            uint i;

            /* Pad out the low end of the response*/
            for (i = freqHz.GetLength - 1; i < freqHz.GetLength && freqHz.array[i] >= LC_FREQ_MIN_HZ; i--);

            for (int j = (int)i; j >= 0; j--)
            {
                realResponsedB.FloatSetValue(
                    (realResponsedB.array[i + 1]),
                    (uint)j);
            }

            /* Pad out the top end */
            for (i = 0; i < freqHz.GetLength && freqHz.array[i] <= LC_FREQ_MAX_HZ; i++);

            for (uint j = i; j < freqHz.GetLength; j++)
            {
                realResponsedB.FloatSetValue(
                    (realResponsedB.array[i - 1]),
                    j);
            }
        }

        /// <summary>
        /// Method for checking tolerance.
        /// </summary>
        /// <param name="realEarResponsedB"></param>
        /// <param name="lowerToleranceValuedB"></param>
        /// <param name="upperToleranceValuedB"></param>
        /// <param name="checkTolerance"></param>
        /// <param name="statusOut"></param>
        private void LF_CheckTolerance(
            Vecfun realEarResponsedB,
            Vecfun lowerToleranceValuedB, 
            Vecfun upperToleranceValuedB,
            bool checkTolerance, 
            ref bool statusOut)
        {
            // The lower limit is checked first. The upper limit is checked only while status is
            // still true, so the first violation found decides the result.
            if (checkTolerance == true)
            {
                if (statusOut == true)
                {
                    uint iterator = 0;
                    Vecfun toleranceCheck = new Vecfun(
                        lowerToleranceValuedB.GetLength);

                    // Subtract real ear response from the lower limit and check the minimum
                    // value.  This calculation is x = a - b, where x is the destination,
                    // a is lowerToleranceValdB, and b is realEarResponsedB.
                    toleranceCheck.FloatSubtract(
                        toleranceCheck.GetLength,
                        lowerToleranceValuedB,
                        realEarResponsedB);

                    // A nonzero iterator is read as at least one point outside the limit. The same
                    // iterator variable is reused for the upper check below.
                    toleranceCheck.FloatMinimum(
                        toleranceCheck,
                        toleranceCheck.GetLength,
                        0.0f,
                        ref iterator);

                    // If there is a positive value in the result, that means
                    // lowerToleranceValdB is greater than realEarResponsedB
                    // at least one point.
                    if (iterator > 0)
                    {
                        statusOut = false;
                    }

                    if (statusOut == true)
                    {
                        // Subtract the upper tolerance limit from the real ear
                        // response and check the minimum value.  This calculation
                        // is x = a - b, where x is the subtraction, a is realEarResponsedB
                        // and b is upperToleranceValuedB.
                        toleranceCheck.FloatSubtract(
                            upperToleranceValuedB.GetLength,
                            realEarResponsedB,
                            upperToleranceValuedB);

                        toleranceCheck.FloatMinimum(
                            toleranceCheck,
                            toleranceCheck.GetLength,
                            0.0f,
                            ref iterator);

                        // If there is a positive value in the result, that means
                        // realEarResponsedB is greater than upperToleranceValdB
                        // at least one point.
                        if (iterator > 0)
                        {
                            statusOut = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Method for calculating RECD.
        /// </summary>
        /// <param name="realEarResponsedB"></param>
        /// <param name="twoCCcouplerResponsedB"></param>
        /// <param name="status"></param>
        /// <param name="recddB"></param>
        private void LF_CalculateRECD(
            Vecfun realEarResponsedB,
            Vecfun twoCCcouplerResponsedB,
            bool status, 
            ref Vecfun recddB)
        {
            if (status == true)
            {
                // RECD is the per-bin difference, ear minus coupler. For example, 20 dB in the ear
                // and 12 dB in the coupler give 8 dB.
                recddB.FloatSubtract(
                    recddB.GetLength,
                    realEarResponsedB,
                    twoCCcouplerResponsedB);
            }
            else
            {
                // When status is false, a zeroed vector is produced, not the caller's old values.
                recddB.FloatZero(
                    recddB.GetLength);
            }
        }

        /// <summary>
        /// Method for performing third octave averageing.
        /// </summary>
        /// <param name="freqHz"></param>
        /// <param name="realEarResponsedB"></param>
        private void LF_ThirdOctaveSimpleAverage(Vecfun freqHz, ref Vecfun realEarResponsedB)
        {
            // The unsmoothed values are copied first. Each output bin must average the original
            // neighbours, not ones already overwritten earlier in this loop.
            Vecfun realEarResponsedBOriginal = new Vecfun(realEarResponsedB);

            int numberOfAverages = 1;

            uint freqLowIndex = 0;
            uint freqHighIndex = 0;

            // The average is taken over dB values, not over power. Bins are linearly spaced and
            // the bands widen with frequency, so high bins average many more points than low ones.
            // With fs = 16000 Hz the bin spacing is 62.5 Hz: a 1000 Hz band spans about four bins,
            // while a 6000 Hz band spans about twenty.
            for (uint i = 0; i < freqHz.GetLength; i++)
            {
                realEarResponsedB.array[i] = 0.0f;

                LF_CalculateLowerThirdOctaveBand(
                    i,
                    freqHz,
                    ref freqLowIndex,
                    ref freqHighIndex);

                for (uint j = freqLowIndex; j <= freqHighIndex; j++)
                {
                    realEarResponsedB.array[i] += realEarResponsedBOriginal.array[j];
                }

                numberOfAverages = (int)(freqHighIndex - freqLowIndex + 1);

                // the numberOfAverages > 0 check is to cover cases when
                // the reference microphone is not connected.  In that 
                // case, the freqHz vector passed in contains all zeroes
                // and the numberOfAverages below will be 0
                if (numberOfAverages > 0)
                {
                    // The division is skipped when the band is empty. This avoids dividing by
                    // zero, and the bin keeps the 0 set above.
                    realEarResponsedB.array[i] = realEarResponsedB.array[i] / numberOfAverages;
                }
            }
        }

        /// <summary>
        /// Method for caluclating the lower frequency band to average.
        /// </summary>
        /// <param name="index"></param>
        /// <param name="freqHz"></param>
        /// <param name="freqLowIndex"></param>
        /// <param name="freqHighIndex"></param>
        private void LF_CalculateLowerThirdOctaveBand(uint index, Vecfun freqHz, ref uint freqLowIndex, ref uint freqHighIndex)
        {
            // The band runs two semitones either side of the bin, so its total width is four
            // semitones, one third of an octave. The factors are 2^(-2/12) ≈ 0.891 and 2^(2/12) ≈
            // 1.122, so a 1000 Hz bin averages the bins from about 891 Hz to 1122 Hz. The LC_EPS
            // nudge widens the band slightly, which keeps the 0 Hz bin inside its own band: its
            // thresholds come out as a small negative and a small positive value.
            float freqLowThresholdHz = (freqHz.array[index] - LC_EPS) * (float)Math.Pow(2.0, (0.0 - 2 * 1.0 / 12.0));
            float freqHighThresholdHz = (freqHz.array[index] + LC_EPS) * (float)Math.Pow(2.0, (2 * 1.0 / 12.0));

            int iLF_FreqLowLcl;

            // This scans down from the top for the highest bin at or below the lower threshold.
            // The increment after the loop then moves to the first bin above it. If no bin is at
            // or below the threshold, the loop ends at -1 and the increment gives index 0.
            for (iLF_FreqLowLcl = (int)(freqHz.GetLength - 1); iLF_FreqLowLcl >= 0; iLF_FreqLowLcl--)
            {
                if (freqHz.array[iLF_FreqLowLcl] <= freqLowThresholdHz)
                {
                    break;
                }
            }

            iLF_FreqLowLcl++;
            freqLowIndex = (uint)Math.Max(iLF_FreqLowLcl, 0);

            freqHighIndex = 0;

            // This stops at the first bin at or above the upper threshold. The decrement below
            // turns that into the last bin strictly below it. If every bin is below the threshold,
            // the loop ends at the length, and the decrement gives the last index.
            while (freqHighIndex < freqHz.GetLength)
            {
                if (freqHz.array[(int)freqHighIndex] >= freqHighThresholdHz)
                {
                    break;
                }

                freqHighIndex++;
            }

            freqHighIndex = freqHighIndex - 1;

            // This keeps the upper index inside the array, so the averaging loop can read through
            // it inclusively.
            freqHighIndex = Math.Min(freqHighIndex, freqHz.GetLength - 1);
        }

        #endregion
    }
}
