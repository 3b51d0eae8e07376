using System;
using Zenrovio.Hia.Engineering.Firmware.Tatra;

namespace Zenrovio.Hia.Engineering.Firmware.Tatra
{
    /// <summary>
    /// Class for deconvolution of two vectors.
    /// </summary>
    public class Deconvolve
    {
        /// <summary>
        /// This value is used as a relative floor: it is scaled by the largest stimulus power bin,
        /// and is used on its own only when that maximum is not positive.
        /// </summary>
        const float LC_EPS = 0.000000000001f;
        /// <summary>
        ///  Factor that relates the number of impulse response coefficients to the number of samples in the stimulus signal. 
        /// </summary>
        public const float N_OVERSAMPLING = 1.68f;
        /// <summary>
        /// Constructor for the Deconvolve class.
        /// </summary>
        public Deconvolve()
        {
        }

        /// <summary>
        /// Symmetric waveform estimator by impulse response cross-correlation.
        /// Takes two vectors of numbers as input. Calculates an impulse response that will convolve the stimulus into the response by the estimation of the cross-correlation of impulse response (X) and response (Y) in the domain of discrete time using circular FFT correlation method.  Normalization is applied to increase accuracy.  Exit code is TRUE for correcty executed functions and FALSE for incorrect inputs.
        /// </summary>
        public bool Calculate(Vecfun stimulus, Vecfun response, ref Vecfun impulseResponse, ref float erledB)
        {
            bool status = false;
            erledB = 0.0f;
            //Check inputs                        
            status = LF_CheckInputs(stimulus, response, impulseResponse.GetLength);
            if (status == true)
            {
                LF_Deconvolve(stimulus, response, ref impulseResponse);
                // Filters the stimulus through the estimated impulse response, subtracts the real
                // response from the result, and measures the ERLE on the residual.
                Vecfun impulseResponse_prescrunched = new Vecfun(impulseResponse.GetLength - 1);
                Vecfun scrunched_response = new Vecfun(stimulus.GetLength);
                scrunched_response.FloatFilterBufferArray(impulseResponse_prescrunched, stimulus, impulseResponse);
                scrunched_response.FloatSubtract(scrunched_response.GetLength, response, scrunched_response);
                // ERLE is measured only over samples from stimulus length minus impulse-response
                // length onward, which skips the filter start-up.
                scrunched_response.FloatCalculateInstantERLEdB(scrunched_response.GetLength - impulseResponse.GetLength, impulseResponse.GetLength, response, ref erledB);
            }
            return status;
        }
        private bool LF_CheckInputs(Vecfun stimulus, Vecfun response, uint impulseResponseLength)
        {
            bool status = false;
            uint lengthOfStimulus = stimulus.GetLength;
            //Check inputs                                                
            if ((uint)((float)impulseResponseLength * N_OVERSAMPLING) > stimulus.GetLength ||
                stimulus.GetLength != response.GetLength)
            {
                status = false;
            }
            else
            {
                status = true;
            }
            return status;
        }
        private void LF_NextMultipleOfTwo(uint inputLength, ref uint outputLength)
        {
            // Starts at 2, so an input of 0, 1 or 2 gives 2; an input of 5 gives 8.
            outputLength = 2;
            while (outputLength < inputLength)
            { outputLength = outputLength << 1; }
        }
        private void LF_Deconvolve(Vecfun stimulus, Vecfun averageMicrophoneResponse, ref Vecfun impulseResponse)
        {
            uint fftSize = 2;
            LF_NextMultipleOfTwo(stimulus.GetLength, ref fftSize);
            // The FFT size is doubled so the circular correlation does not wrap onto itself; a
            // 1000-sample stimulus gives 1024, which becomes 2048.
            fftSize *= 2;
            FFT localFFT = new FFT(fftSize);
            Vecfun time = new Vecfun(fftSize);
            Vecfun stimulusComplex = new Vecfun(fftSize);
            Vecfun averageMicrophoneResponseComplex = new Vecfun(fftSize);
            Vecfun numerator = new Vecfun(fftSize);
            Vecfun power = new Vecfun(fftSize / 2 + 1);
            Vecfun signal_IFFT = new Vecfun(fftSize);
            float eps = 1.0f;
            stimulusComplex.FloatCopy(stimulus.GetLength, 0, 0, stimulus);
            localFFT.RealInputFFT(stimulusComplex, ref stimulusComplex);
            averageMicrophoneResponseComplex.FloatCopy(averageMicrophoneResponse.GetLength, 0, 0, averageMicrophoneResponse);
            localFFT.RealInputFFT(averageMicrophoneResponseComplex, ref averageMicrophoneResponseComplex);
            // Response times conj(stimulus) gives the cross-spectrum; dividing it by the stimulus
            // power gives the transfer function.
            localFFT.MultiplyConj(averageMicrophoneResponseComplex, stimulusComplex, ref numerator);
            localFFT.CalcPower(stimulusComplex, ref power);
            power.FloatGetAbsoluteMaximum(power.GetLength, ref eps);
            // The floor follows the signal level, so that quiet stimuli are not over-regularised
            // and loud ones are not left without a floor.
            if (eps > 0.0f) { eps *= LC_EPS; }
            else { eps = LC_EPS; }
            localFFT.Normalize(numerator, power, eps, ref signal_IFFT);
            localFFT.complex2realIFFT(signal_IFFT, ref time);
            // Only the first impulseResponse length samples of the circular result are kept.
            impulseResponse.FloatCopy(impulseResponse.GetLength, 0, 0, time);
            return;
        }
    }
}
