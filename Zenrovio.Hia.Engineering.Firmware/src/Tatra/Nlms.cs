/*
 * Runs an adaptive FIR filter with a normalized LMS update, sample by sample over a block. Each
 * error sample is the desired sample minus the filter's estimate, built from the current block's
 * input plus a history buffer of numberOfCoefficient-1 earlier samples. Smoothed input and residue
 * powers scale the step, and coefficients change only when updateYesNo is true. Blocks must arrive
 * in time order, because the history buffer is refreshed at the end of each ProcessBlock call.
 */
using System;
using System.Linq;

namespace Zenrovio.Hia.Engineering.Firmware.Tatra
{
    public class Nlms
    {
        private Vecfun coefficient ;
        private Vecfun inputBuffer; 
        private uint sampleFrequencyHz;
        private float adaptationSpeed;

        const float LC_SMOOTHING_TIME_CONSTANT = 26e-6f;
        const float LC_RELATIVE_POWER_OFFSET = 1e-3f;

        float powerInput;
        float powerResidue;
        float powerOffset;
        float powerSmoothingCoefficient;
        public float echoReturnLoss;

        public Nlms(uint numberOfCoefficient, uint sampleFrequencyHzIn, float relativeAdaptationSpeedIn, float echoReturnLossIn,
                    float maximumSampleValue)
        {
            sampleFrequencyHz = sampleFrequencyHzIn;
            // The step is scaled by 2/N: for example, N=64 and a relative speed of 0.5 give
            // 0.015625.
            adaptationSpeed = 2.0f * relativeAdaptationSpeedIn / numberOfCoefficient;
            echoReturnLoss = echoReturnLossIn;
            // This is a one-pole smoothing weight. At 16000 Hz, 26e-6*16000 = 0.416, and
            // 1-exp(-1/0.416) ≈ 0.91.
            powerSmoothingCoefficient = 1.0f - (float)Math.Exp(-1.0f / (LC_SMOOTHING_TIME_CONSTANT * sampleFrequencyHzIn));
            powerInput = 0.0f;
            powerResidue = 0.0f;
            // The offset is added to the input power, so the update denominator never starts at
            // zero. With a maximum sample of 1.0, it is 1e-3.
            powerOffset = LC_RELATIVE_POWER_OFFSET * maximumSampleValue * maximumSampleValue;

            if (numberOfCoefficient >= 1)
                inputBuffer = new Vecfun(numberOfCoefficient - 1);

            coefficient = new Vecfun(numberOfCoefficient);
        }

        public void ProcessBlock(Vecfun input, Vecfun desired, bool updateYesNo, ref Vecfun error)
        {
            double echoEstimate=0.0;

            for (uint blockIndex = 0; blockIndex < input.GetLength; blockIndex++)
            {
                echoEstimate = 0.0;
                int inputIndex;
                uint coefficientIndex;

                // Taps are paired with the current block's input newest-first. With blockIndex=2
                // and 4 taps, taps 0-2 use input[2], input[1] and input[0], and tap 3 continues
                // into the history buffer.
                for (inputIndex = (int)blockIndex, coefficientIndex = 0; inputIndex >= 0 && coefficientIndex < coefficient.GetLength; inputIndex--, coefficientIndex++)
                {
                    echoEstimate += coefficient.array[coefficientIndex] * input.array[inputIndex];
                }
                // The remaining taps read the history buffer from its last entry backward, so its
                // last entry is the sample just before the block.
                for (inputIndex = (int)(inputBuffer.GetLength - 1); coefficientIndex < coefficient.GetLength; coefficientIndex++, inputIndex--)
                {
                    echoEstimate += coefficient.array[coefficientIndex] * inputBuffer.array[inputIndex];
                }

                float residue = desired.array[blockIndex] - (float)echoEstimate;
                error.FloatSetValue(residue, blockIndex); 

                float inputSample = input.array[(int)blockIndex];
                powerInput += powerSmoothingCoefficient * (inputSample * inputSample + powerOffset - powerInput);
                powerResidue += powerSmoothingCoefficient * (residue * residue - powerResidue);


                if (updateYesNo)
                {
                    // When echoReturnLoss times the residue power exceeds the input power, that
                    // larger value sets the denominator and shrinks the step.
                    float denominatorPower = Math.Max(powerInput, echoReturnLoss * powerResidue);
                    float updateScale = adaptationSpeed * residue / denominatorPower;
                    // The index is reset here, so the first call starts at tap 0 and the second
                    // continues from where the first stopped.
                    coefficientIndex = 0;

                    LF_UpdateCoefficient(blockIndex, input, updateScale, ref coefficientIndex, ref coefficient); // part of the coefficients based on input
                    LF_UpdateCoefficient(coefficient.GetLength-2, inputBuffer, updateScale, ref coefficientIndex, ref coefficient);  // part of the coefficient based on inputbuffer
                }
            }

            // This runs once, after all samples, so every sample in the block reads the history as
            // it stood before the block.
            inputBuffer.FloatUpdateBuffer(input);
        }

        public uint Length
        {
            get { return coefficient.GetLength; }
        }

        public Vecfun Coefficient
        {
            get
            {
                return coefficient;
            }
            set
            {
                // Overlapping entries are copied and any extra entries are cleared, so the filter
                // length never changes.
                uint lengthToCopy = Math.Min(coefficient.GetLength, value.GetLength);
                coefficient.FloatCopy(lengthToCopy, 0, 0, value);
                if (coefficient.GetLength > value.GetLength)
                {
                    coefficient.FloatZero(coefficient.GetLength - value.GetLength, value.GetLength);
                }
            }
        }

        /// <summary>
        /// The input is walked backward from inputIndex while coefficientIndex advances. The walk
        /// stops at input index -1 or the last tap, and the ref index carries over to the next
        /// call.
        /// </summary>
        private void LF_UpdateCoefficient(uint inputIndex, Vecfun input, float updateScale, ref uint coefficientIndex, ref Vecfun coefficient)
        {
            for (int index = (int)inputIndex; index >= 0 && coefficientIndex < coefficient.GetLength; index--, coefficientIndex++)
            {
                coefficient.array[coefficientIndex] += updateScale * input.array[index];
            }
        }
    }
}
