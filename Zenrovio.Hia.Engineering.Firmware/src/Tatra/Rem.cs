using System;

namespace Zenrovio.Hia.Engineering.Firmware.Tatra
{
    /// <summary>
    /// Computes a real ear response from a played stimulus and the recorded microphone signal,
    /// optionally checks it against per-bin limits, and derives the RECD as real ear minus 2cc
    /// coupler response.
    /// </summary>
    public class Rem
    {
        /// <summary>
        /// Relative floor for the deconvolution denominator and a small nudge so band edges include
        /// frequencies that sit exactly on the limit.
        /// </summary>
        private const float LC_EPS = 0.00000001f;
        /// <summary>
        /// Below this frequency the interpolated response is replaced by the value at the first bin
        /// at or above it.
        /// </summary>
        private const float LC_FREQ_MIN_HZ = 200f;
        /// <summary>
        /// Above this frequency the interpolated response is replaced by the value at the last bin
        /// at or below it.
        /// </summary>
        private const float LC_FREQ_MAX_HZ = 7900f;
        private const bool LC_DEFAULT_THIRD_OCTAVE_AVERAGING = true;
        /// <summary>
        /// Required length of the real ear, tolerance and coupler vectors; any other length fails
        /// the input checks.
        /// </summary>
        public const uint NUMBER_OF_BIN = 81;
        /// <summary>
        /// Required length of both the stimulus and the averaged microphone recording.
        /// </summary>
        public const uint NUMBER_OF_SAMPLES = 160;

        public Rem()
        {

        }

        /// <summary>
        /// Calculate the RE and RECD from the input data.
        /// </summary>
        /// <param name="twoCCcouplerResponsedBIn">2cc coupler response in dB.</param>
        /// <param name="freqHzIn">Frequency in Hz vector wth third octave frequencies between 200 and 7900.</param>
        /// <param name="stimulusIn">Stimulus played in PCM bits.</param>
        /// <param name="averageMicrophoneResponseIn">Averages microphone output in PCM bits.</param>
        /// <param name="sampleFrequencyHzIn">Sample frequency in Hz.</param>
        /// <param name="lowerToleranceValuedBIn">Lower tolerance in dB.</param>
        /// <param name="upperToleranceValuedBIn">Upper tolerance in dB.</param>
        /// <param name="toleranceCheckIn">Set to false in order to ignore tolerance checks on REDCB. Otherwise set low to be TRUE.</param>
        /// <param name="realEarResponsedBOut">Calculated real ear response in dB.</param>
        /// <param name="recddBOut">Calculated RECD in dB.</param>
        /// <param name="statusOut">Status of the function.</param>
        public Rem(double[] twoCCcouplerResponsedBIn, 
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
            // The steps run in this order and share statusOut, so a failure in one step stops the
            // later ones from doing their work.
            CalculateRealEarResponse(stimulusIn, freqHzIn, averageMicrophoneResponseIn, sampleFrequencyHzIn, ref realEarResponsedBOut, ref statusOut);
            // This only sees a response that has been written; when the first step fails,
            // realEarResponsedBOut is left as the caller passed it.
            CheckTolerance(realEarResponsedBOut, lowerToleranceValuedBIn, upperToleranceValuedBIn, toleranceCheckIn, ref statusOut);
            CalculateRECD(realEarResponsedBOut, twoCCcouplerResponsedBIn, ref recddBOut, ref statusOut);
        }

        /// <summary>
        /// Calculate the RE and RECD from the input data.
        /// </summary>
        /// <param name="twoCCcouplerResponsedBIn">2cc coupler response in dB.</param>
        /// <param name="freqHzIn">Frequency in Hz vector wth third octave frequencies between 200 and 7900.</param>
        /// <param name="stimulusIn">Stimulus played in PCM bits.</param>
        /// <param name="averageMicrophoneResponseIn">Averages microphone output in PCM bits.</param>
        /// <param name="sampleFrequencyHzIn">Sample frequency in Hz.</param>
        /// <param name="lowerToleranceValuedBIn">Lower tolerance in dB.</param>
        /// <param name="upperToleranceValuedBIn">Upper tolerance in dB.</param>
        /// <param name="toleranceCheckIn">Set to false in order to ignore tolerance checks on REDCB. Otherwise set low to be TRUE.</param>
        /// <param name="thirdOctaveAveraging">
        /// Set to true in order to do third octave averaging of the input magnitude spectrum before being used
        /// in the interpolation. Used to remove small unimportant ripples caused by room reverb. 
        /// </param>
        /// <param name="realEarResponsedBOut">Calculated real ear response in dB.</param>
        /// <param name="recddBOut">Calculated RECD in dB.</param>
        /// <param name="statusOut">Status of the function.</param>
        public Rem(double[] twoCCcouplerResponsedBIn,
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
            // Same sequence as the other constructor, except that the caller chooses the third
            // octave averaging instead of the default.
            CalculateRealEarResponse(stimulusIn, freqHzIn, averageMicrophoneResponseIn, sampleFrequencyHzIn, thirdOctaveAveraging, ref realEarResponsedBOut, ref statusOut);
            CheckTolerance(realEarResponsedBOut, lowerToleranceValuedBIn, upperToleranceValuedBIn, toleranceCheckIn, ref statusOut);
            CalculateRECD(realEarResponsedBOut, twoCCcouplerResponsedBIn, ref recddBOut, ref statusOut);
        }

        /// <summary>
        /// Function to calculate the RE.
        /// </summary>
        /// <param name="stimulusIn">Stimulus played in PCM bits.</param>
        /// <param name="freqHzIn">Frequency in Hz vector wth third octave frequencies between 200 and 7900.</param>
        /// <param name="averageMicrophoneResponseIn">Averages microphone output in PCM bits.</param>
        /// <param name="fSampleFrequencyIn">Sample frequency in Hz.</param>
        /// <param name="realEarResponsedBOut">Calculated real ear response in dB.</param>
        /// <param name="status">REM success status.</param>
        public void CalculateRealEarResponse(double[] stimulusIn, 
                                             double[] freqHzIn, 
                                             double[] averageMicrophoneResponseIn, 
                                             double fSampleFrequencyIn, 
                                             ref double[] realEarResponsedBOut, 
                                             ref bool status)
        {
            // Uses the default of third octave averaging switched on.
            LF_CheckInputAndCalculateRealEarResponse(stimulusIn, freqHzIn, averageMicrophoneResponseIn, fSampleFrequencyIn, LC_DEFAULT_THIRD_OCTAVE_AVERAGING, ref realEarResponsedBOut, ref status);
        }

        /// <summary>
        /// Function to calculate the RE.
        /// </summary>
        /// <param name="stimulusIn">Stimulus played in PCM bits.</param>
        /// <param name="freqHzIn">Frequency in Hz vector wth third octave frequencies between 200 and 7900.</param>
        /// <param name="averageMicrophoneResponseIn">Averages microphone output in PCM bits.</param>
        /// <param name="fSampleFrequencyIn">Sample frequency in Hz.</param>
        /// <param name="realEarResponsedBOut">Calculated real ear response in dB.</param>
        /// <param name="thirdOctaveAveraging">
        /// Set to true in order to do third octave averaging of the input magnitude spectrum before being used
        /// in the interpolation. Used to remove small unimportant ripples caused by room reverb. 
        /// </param>
        /// <param name="status">REM success status.</param>
        public void CalculateRealEarResponse(double[] stimulusIn,
                                             double[] freqHzIn,
                                             double[] averageMicrophoneResponseIn,
                                             double fSampleFrequencyIn,
                                             bool thirdOctaveAveraging,
                                             ref double[] realEarResponsedBOut,
                                             ref bool status)
        {
            LF_CheckInputAndCalculateRealEarResponse(stimulusIn, freqHzIn, averageMicrophoneResponseIn, fSampleFrequencyIn, thirdOctaveAveraging, ref realEarResponsedBOut, ref status);
        }

        /// <summary>
        /// Function to check the tolerance.
        /// </summary>
        /// <param name="realEarResponsedBIn">The real ear response in dB.</param>
        /// <param name="lowerToleranceValuedBIn">The lower tolerance limits in dB.</param>
        /// <param name="upperToleranceValuedBIn">The upper tolerance limits in dB.</param>
        /// <param name="toleranceCheckIn">Set to false in order to ignore tolerance checks on REDCB. Otherwise set low to be TRUE.</param>
        /// <param name="status">The tolerance check status.</param>
        public void CheckTolerance(double[] realEarResponsedBIn,
                                   double[] lowerToleranceValuedBIn,
                                   double[] upperToleranceValuedBIn,
                                   bool toleranceCheckIn,
                                   ref bool status)
        {
            // The AND keeps an earlier failure; a good length check cannot bring status back to
            // true.
            status = status && LF_CheckToleranceInputs(realEarResponsedBIn, lowerToleranceValuedBIn, upperToleranceValuedBIn);
            if (status)
            {
                Vecfun vRealEarResponsedB = new Vecfun((uint) realEarResponsedBIn.Length, realEarResponsedBIn);
                Vecfun vLowerToleranceValuedB = new Vecfun((uint) lowerToleranceValuedBIn.Length, lowerToleranceValuedBIn);
                Vecfun vUpperToleranceValuedB = new Vecfun((uint) upperToleranceValuedBIn.Length, upperToleranceValuedBIn);
                LF_CheckTolerance(vRealEarResponsedB, vLowerToleranceValuedB, vUpperToleranceValuedB, toleranceCheckIn, ref status);
            }
        }

        /// <summary>
        /// Function to calculate RECD.
        /// </summary>
        /// <param name="realEarResponsedBIn">The real ear response in dB.</param>
        /// <param name="twoCCcouplerResponsedBIn">The 2cc response in dB.</param>
        /// <param name="recdBOut">The RECD in dB.</param>
        /// <param name="status">RECD calculation status.</param>
        public void CalculateRECD(double[] realEarResponsedBIn,
                                  double[] twoCCcouplerResponsedBIn,
                                  ref double[] recdBOut,
                                  ref bool status)
        {
            // The AND keeps an earlier failure, so a failed tolerance check also stops the RECD
            // from being produced.
            status = status && LF_CheckCalculateRECDInputs(realEarResponsedBIn, twoCCcouplerResponsedBIn);

            if (status)
            {
                // Despite its name, this vector holds the real ear response; it is the first
                // operand of the subtraction.
                Vecfun vTwoCCcouplerResponsedB = new Vecfun((uint)realEarResponsedBIn.Length, realEarResponsedBIn);
                Vecfun vRecddB = new Vecfun((uint)realEarResponsedBIn.Length);
                Vecfun vTwoCCcouplerIn = new Vecfun((uint)twoCCcouplerResponsedBIn.Length, twoCCcouplerResponsedBIn);
                uint vRecdcount = 0; 
                // status is always true here, so the branch of the callee that zeroes the output
                // is not reached from this method.
                LF_CalculateRECD(vTwoCCcouplerResponsedB, vTwoCCcouplerIn, status, ref vRecddB); 
                // The output array is replaced, not filled in place, so its length always equals
                // the real ear response length.
                recdBOut = new double[vRecddB.GetLength];
                vRecddB.DoubleGet(ref recdBOut, vRecddB.GetLength, 0, ref vRecdcount);
            }
        }

        /// <summary>
        /// Only the stimulus and recording lengths are checked; the frequency vector and the sample
        /// rate are not checked.
        /// </summary>
        private bool LF_CheckRealEarResponseInputs(double[] stimulus, double[] freqHz, double[] averageMicrophoneResponse, float fSampleFrequencyIn)
        {
            bool status = false;
            uint stimulusCount = (uint)stimulus.Length;
            if (stimulusCount != NUMBER_OF_SAMPLES || averageMicrophoneResponse.Length != stimulusCount)
            {
                status = false;
            }
            else
            {
                status = true;
            }

            return status;
        }

        /// <summary>
        /// All three vectors must be exactly NUMBER_OF_BIN long, so the comparisons run element by
        /// element.
        /// </summary>
        private bool LF_CheckToleranceInputs(double[] realEarResponsedB, double[] lowerToleranceValuedB, double[] upperToleranceValuedB)
        {
            bool status = false;
            if (realEarResponsedB.Length != lowerToleranceValuedB.Length || 
                realEarResponsedB.Length != upperToleranceValuedB.Length ||
                realEarResponsedB.Length != NUMBER_OF_BIN)
            {
                status = false;
            }
            else
            {
                status = true;
            }

            return status;
        }

        private bool LF_CheckCalculateRECDInputs(double[] realEarResponsedBIn, double[] twoCCcouplerResponsedBIn)
        {
            bool status = false;

            if (realEarResponsedBIn.Length != twoCCcouplerResponsedBIn.Length ||
                realEarResponsedBIn.Length != NUMBER_OF_BIN)
            {
                status = false;
            }
            else
            {
                status = true;
            }

            return status;
        }

        /// <summary>
        /// Function to calculate the Real ear response.
        /// </summary>
        /// <param name="stimulus">The stimulus played during the measurment.</param>
        /// <param name="freqHz">The frequency vector to interpolate to.</param>
        /// <param name="averageMicrophoneResponse">The microhpone response averaged.</param>
        /// <param name="fSampleFrequency">The sampling frequency at which the recording was made.</param>
        /// <param name="status">The REM success status.</param>
        /// <param name="thirdOctaveAveraging">
        /// Set to true in order to do third octave averaging of the input magnitude spectrum before being used
        /// in the interpolation. Used to remove small unimportant ripples caused by room reverb. 
        /// </param>
        /// <param name="realResponsedB">The calcualted real ear response in dB.</param>
        private void LF_CalculateRealEarResponse(Vecfun stimulus, Vecfun freqHz, Vecfun averageMicrophoneResponse, float fSampleHz, bool status, bool thirdOctaveAveraging, ref Vecfun realResponsedB)
        {
            // With status false, realResponsedB is left untouched.
            if (status == true)
            {
                uint deconvolveLengthFFT = 2;
                // For 160 samples the FFT length grows 2, 4, ..., 256, which gives 256 / 2 + 1 =
                // 129 spectral lines.
                LF_NextMultipleOfTwo(stimulus.GetLength, ref deconvolveLengthFFT);
                // A real input FFT of length N gives N / 2 + 1 bins, from DC up to Nyquist.
                uint spectralLinesFFT = deconvolveLengthFFT / 2 + 1;

                Vecfun realEarResponseOldFFTdB = new Vecfun(spectralLinesFFT);
                Vecfun freqOldHz = new Vecfun(spectralLinesFFT);
                LF_Deconvolve(stimulus, averageMicrophoneResponse, ref realEarResponseOldFFTdB);
                // The bins are evenly spaced from 0 Hz to fs / 2; for example, at 16000 Hz and 129
                // lines the spacing is 62.5 Hz.
                freqOldHz.FloatLinspace(0.0f, fSampleHz / 2.0f, spectralLinesFFT);

                if (thirdOctaveAveraging)
                {
                    // The averaging runs in dB on the FFT grid before interpolation, so the target
                    // bins sample a smoothed curve.
                    LF_ThirdOctaveSimpleAverage(freqOldHz, ref realEarResponseOldFFTdB);
                }

                LF_Interpolate(freqOldHz, realEarResponseOldFFTdB, freqHz, ref realResponsedB);
             }
        }
        
        /// <summary>
        /// Function to do the input checking and them send to the RE calculation.
        /// </summary>
        /// <param name="stimulusIn">Stimulus played.</param>
        /// <param name="freqHzIn">Frequency vector.</param>
        /// <param name="averageMicrophoneResponseIn">Averaged microphone response.</param>
        /// <param name="fSampleFrequencyFractionIn">Sample frequency.</param>
        /// <param name="thirdOctaveAveraging">
        /// Set to true in order to do third octave averaging of the input magnitude spectrum before being used
        /// in the interpolation. Used to remove small unimportant ripples caused by room reverb. 
        /// </param>
        /// <param name="realEarResponsedBOut">The calculated real ear response.</param>
        /// <param name="status">REM success status.</param>
        private void LF_CheckInputAndCalculateRealEarResponse(double[] stimulusIn, 
                                                              double[] freqHzIn,
                                                              double[] averageMicrophoneResponseIn, 
                                                              double fSampleFrequencyIn,
                                                              bool thirdOctaveAveraging,
                                                              ref double[] realEarResponsedBOut, 
                                                              ref bool status)
        {
            // This overwrites any incoming status instead of ANDing with it, so this step always
            // starts a fresh result.
            status = LF_CheckRealEarResponseInputs(stimulusIn, freqHzIn, averageMicrophoneResponseIn,
                                                    (float)fSampleFrequencyIn);

            if (status == true)
            {
                uint realEarResponsedBCount = 0;

                Vecfun vStimulus = new Vecfun((uint)stimulusIn.Length, stimulusIn);
                Vecfun vFreqHz = new Vecfun((uint)freqHzIn.Length, freqHzIn);
                Vecfun vAverageMicrophoneResponse = new Vecfun((uint)averageMicrophoneResponseIn.Length, averageMicrophoneResponseIn);
                // The output takes the length of the target frequency vector, not the length of
                // the FFT.
                Vecfun vRealEarResponsedB = new Vecfun((uint)freqHzIn.Length); 

                LF_CalculateRealEarResponse(vStimulus, vFreqHz, vAverageMicrophoneResponse, (float)fSampleFrequencyIn, status, thirdOctaveAveraging, ref vRealEarResponsedB);
                realEarResponsedBOut = new double[vRealEarResponsedB.GetLength];
                vRealEarResponsedB.DoubleGet(ref realEarResponsedBOut, vRealEarResponsedB.GetLength, 0, ref realEarResponsedBCount);
            }
        }

        /// <summary>
        /// Function to calculate the next smallest power of two from the length of the input vector.
        /// </summary>
        /// <param name="inputLength">The original input stimulus length.</param>
        /// <param name="outputLength">The next power of two as an output.</param>
        private void LF_NextMultipleOfTwo(uint inputLength, ref uint outputLength)
        {
            // The result is never below 2, even when the input length is 0 or 1.
            outputLength = 2;
            // A length that is already a power of two is kept as is: 128 stays 128, and 129
            // becomes 256.
            while (outputLength < inputLength)
            {
                outputLength = outputLength << 1;
            }
        }

        /// <summary>
        /// Function for deconvolving the input data.
        /// </summary>
        /// <param name="stimulus">The stimulus input.</param>
        /// <param name="averageMicrophoneResponse">The averaged microphone response input.</param>
        /// <param name="realEarResponseFFTdB">The output real ear respone in dB.</param>
        private void LF_Deconvolve(Vecfun stimulus, Vecfun averageMicrophoneResponse, ref Vecfun realEarResponseFFTdB)
        {
            // The FFT length comes from the number of output bins: 129 bins gives (129 - 1) * 2 =
            // 256.
            uint deconvolveLengthFFT = (realEarResponseFFTdB.GetLength - 1) * 2;
            FFT fft = new FFT(deconvolveLengthFFT);
            // The padding keeps a 160-sample stimulus inside the 256-point transform.
            Vecfun stimulusZeroPadded = new Vecfun(deconvolveLengthFFT);
            Vecfun averageMicZeroPadded = new Vecfun(deconvolveLengthFFT);
            Vecfun deconvolvedFFT = new Vecfun(deconvolveLengthFFT);
            Vecfun deconvolvedPower = new Vecfun(deconvolveLengthFFT / 2 +1);
            Vecfun deconvolvedNormalized = new Vecfun(deconvolveLengthFFT);
            Vecfun realEarResponseAgainstCompressedStimulusFFTdB = new Vecfun(realEarResponseFFTdB.GetLength);
            Single deconvolvedPowerMax = 1.0f;

            stimulusZeroPadded.FloatCopy(stimulus.GetLength, 0, 0, stimulus);
            fft.RealInputFFT(stimulusZeroPadded, ref stimulusZeroPadded);

            averageMicZeroPadded.FloatCopy(averageMicrophoneResponse.GetLength, 0, 0, averageMicrophoneResponse);
            fft.RealInputFFT(averageMicZeroPadded, ref averageMicZeroPadded);

            // Recording times the conjugate of the stimulus, divided later by the stimulus power,
            // gives the transfer function Y·X* / |X|².
            fft.MultiplyConj(averageMicZeroPadded, stimulusZeroPadded, ref deconvolvedFFT);
            fft.CalcPower(stimulusZeroPadded, ref deconvolvedPower);

            // Starting from 1.0f, which keeps a defined value if the vector is empty.
            deconvolvedPower.FloatGetAbsoluteMaximum(deconvolvedPower.GetLength, ref deconvolvedPowerMax);

            if (deconvolvedPowerMax > 0.0f)
            {
                // The regularisation floor is relative: with a power peak of 1e6 the floor is 1e6
                // * 1e-8 = 0.01, so near-empty stimulus bins cannot blow up.
                deconvolvedPowerMax = deconvolvedPowerMax * LC_EPS;
            }
            else
            {
                // An all-zero stimulus spectrum still gets a positive floor, so the division stays
                // finite.
                deconvolvedPowerMax = LC_EPS;
            }

            fft.Normalize(deconvolvedFFT, deconvolvedPower, deconvolvedPowerMax, ref deconvolvedNormalized);
            fft.CalcPower(deconvolvedNormalized, ref realEarResponseAgainstCompressedStimulusFFTdB);
            // The result is power, so it uses 10·log10 (dB10), not 20·log10.
            realEarResponseFFTdB.FloatdB10(realEarResponseFFTdB.GetLength, realEarResponseAgainstCompressedStimulusFFTdB);
        }

        /// <summary>
        /// Function to interpolate from one frequency vector to a new frequency vector.
        /// </summary>
        /// <param name="freqOldHz">The original frequency vector.</param>
        /// <param name="realEarResponseOlddB">The original real ear response.</param>
        /// <param name="freqHz">The new frequency vector.</param>
        /// <param name="realResponsedB">The output interpolated real ear response.</param>
        private void LF_Interpolate(Vecfun freqOldHz, Vecfun realEarResponseOlddB, Vecfun freqHz,  ref Vecfun realResponsedB)
        {
            realResponsedB.FloatLinearInterpolate(freqOldHz, realEarResponseOlddB, realEarResponseOlddB.GetLength, freqHz, realResponsedB.GetLength);

            // Walks down from the top to the last frequency below 200 Hz. With none below 200 Hz
            // the index wraps past the end, the walk stops there and nothing is padded.
            uint vFreq200Hz = freqHz.GetLength - 1;
            while (vFreq200Hz < freqHz.GetLength && freqHz.array[vFreq200Hz] >= LC_FREQ_MIN_HZ) vFreq200Hz--;
            for (int vNum = (int)vFreq200Hz; vNum >= 0; vNum--)
            {
                // Every bin from that index down to 0 takes the value of the first bin at or above
                // 200 Hz.
                realResponsedB.FloatSetValue(realResponsedB.array[vFreq200Hz + 1], (uint)vNum);
            }

            vFreq200Hz = 0;
            while (vFreq200Hz < freqHz.GetLength && freqHz.array[vFreq200Hz] <= LC_FREQ_MAX_HZ) vFreq200Hz++;
            for (uint vNum = vFreq200Hz; vNum < freqHz.GetLength; vNum++)
            {
                // Every bin from that index to the end takes the value of the last bin at or below
                // 7900 Hz.
                realResponsedB.FloatSetValue(realResponsedB.array[vFreq200Hz - 1], vNum);
            }
        }

        /// <summary>
        /// Function to check tolerance.
        /// </summary>
        /// <param name="realEarResponsedB">The real ear response.</param>
        /// <param name="lowerToleranceValuedB">The lower tolerance limit.</param>
        /// <param name="upperToleranceValuedB">The upper tolerance limit.</param>
        /// <param name="checkTolerance">
        /// Set checkTolerance to false in order to ignore tolerance checks.
        /// Set checkTolerance to true to check tolerance.
        /// </param>
        /// <param name="statusOut">The final status of the REM check.</param>
        private void LF_CheckTolerance(Vecfun realEarResponsedB, Vecfun lowerToleranceValuedB, Vecfun upperToleranceValuedB, bool checkTolerance, ref bool statusOut)
        {
            if (checkTolerance == true)
            {
                if (statusOut == true)
                {
                    uint nUnderMinNumberBinLimit = 0;
                    // Each check fills this vector with differences that must not be positive; a
                    // count above zero means at least one bin is out of range.
                    Vecfun nearDiff = new Vecfun(lowerToleranceValuedB.GetLength);
                    // The lower limit minus the response is positive where the response falls
                    // below the lower limit.
                    nearDiff.FloatSubtract(nearDiff.GetLength, lowerToleranceValuedB, realEarResponsedB);
                    nearDiff.FloatMinimum(nearDiff, nearDiff.GetLength, 0.0f, ref nUnderMinNumberBinLimit);

                    if (nUnderMinNumberBinLimit > 0)
                    {
                        statusOut = false;
                    }

                    // The upper check runs only if the lower check passed, so a response is judged
                    // on the first limit it breaks.
                    if (statusOut == true)
                    {
                        // The response minus the upper limit is positive where the response goes
                        // above the upper limit.
                        nearDiff.FloatSubtract(upperToleranceValuedB.GetLength, realEarResponsedB, upperToleranceValuedB);
                        nearDiff.FloatMinimum(nearDiff, nearDiff.GetLength, 0.0f, ref nUnderMinNumberBinLimit);

                        if (nUnderMinNumberBinLimit > 0)
                        {
                            statusOut = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Function to calculate RECD based on the real ear response and the 2cc coupler response.
        /// </summary>
        /// <param name="realEarResponsedB">The real ear response.</param>
        /// <param name="twoCCcouplerResponsedB">The 2cc IEC 711 coupler response.</param>
        /// <param name="status">The REM success status.</param>
        /// <param name="recddB">The output RECD in dB.</param>
        private void LF_CalculateRECD(Vecfun realEarResponsedB, Vecfun twoCCcouplerResponsedB, bool status, ref Vecfun recddB)
        {
            if (status == true)
            {
                // RECD in dB is the real ear response minus the coupler response for each bin.
                recddB.FloatSubtract(recddB.GetLength, realEarResponsedB, twoCCcouplerResponsedB);
            }
            else
            {
                // On failure the output is all zeros, not left unset.
                recddB.FloatZero(recddB.GetLength);
            }
        }

        /// <summary>
        /// Funciton to perform third octave averaging of the input magnitude response.
        /// This is used to remove small unimportant ripples caused by room reverb.
        /// </summary>
        /// <param name="freqHz">The second octave frequency vector.</param>
        /// <param name="realEarResponsedB">The real ear response as input in dB and also the averaged response as output.</param>
        private void LF_ThirdOctaveSimpleAverage(Vecfun freqHz, ref Vecfun realEarResponsedB)
        {
            // A copy of the input is kept because the loop overwrites each bin while later bins
            // still need the original neighbouring values.
            Vecfun backwardFacingFrequencyResponseMagnitude = new Vecfun(realEarResponsedB);
            int freqDifference = 1;
            uint frequencyLowIndex = 0;
            uint frequencyHighIndex = 0;

            for (uint i = 0; i < freqHz.GetLength; i++)
            {
                realEarResponsedB.array[i] = 0.0f;

                LF_CalculateLowerThirdOctaveBand(i, freqHz, ref frequencyLowIndex, ref frequencyHighIndex);
                
                // The band includes both ends; indices come from the unmodified copy.
                for (uint j = frequencyLowIndex; j <= frequencyHighIndex; j++)
                {
                    realEarResponsedB.array[i] = realEarResponsedB.array[i] + backwardFacingFrequencyResponseMagnitude.array[j];
                }

                freqDifference = (int)(frequencyHighIndex - frequencyLowIndex) + 1;
                // Always true when the band holds at least one bin; it guards against dividing by
                // zero.
                if (freqDifference > 0)
                {
                    realEarResponsedB.array[i] = realEarResponsedB.array[i] / freqDifference;
                }
            }
        }

        /// <summary>
        /// Function to calcultae the lower third octave band from the main frequency vector.
        /// </summary>
        /// <param name="index">Index of the frequency vector.</param>
        /// <param name="freqHz">The frequency vector.</param>
        /// <param name="freqLowIndex">The lower frequnecy index to average.</param>
        /// <param name="freqHighIndex">The upper frequnecy index to average.</param>
        private void LF_CalculateLowerThirdOctaveBand(uint index, Vecfun freqHz, ref uint freqLowIndex, ref uint freqHighIndex)
        {
            // The band runs from f·2^(-1/6) to f·2^(1/6), which is one third of an octave centred
            // on f; for 1000 Hz it spans about 891 to 1122 Hz.
            Single scaledLower = (freqHz.array[index] - LC_EPS) * (Single)Math.Pow(2.0, (1.0 / -6.0));
            Single scaledUpper = (freqHz.array[index] + LC_EPS) * (Single)Math.Pow(2.0, (1.0 / 6.0));

            int freqIndex = (int)freqHz.GetLength - 1;

            while (freqIndex >= 0 && freqHz.array[freqIndex] > scaledLower)
            {
                freqIndex--;
            }

            // The lowest index whose frequency is at or above the lower edge.
            freqLowIndex = (uint)Math.Max(freqIndex + 1, 0);

            freqHighIndex = 0;
            while (freqHighIndex < freqHz.GetLength && freqHz.array[freqHighIndex] < scaledUpper)
            {
                freqHighIndex++;
            }

            // Steps back to the highest index below the upper edge; the Min clamps the result to
            // the last bin.
            freqHighIndex = freqHighIndex - 1;
            freqHighIndex = Math.Min(freqHighIndex, freqHz.GetLength-1);
        }
    }
}
