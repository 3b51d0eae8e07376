using System;
using System.Linq;

namespace Zenrovio.Hia.Engineering.Firmware.Roxo
{
    /**
     * @class       Nlms
     * @brief       This c# class implements the classical NLMS adaptive filter algorithm.<p>
     *              It is initialized with the filter length, the adaptation speed, the ERL in
     *              dB, and the maximum sample value. On each block
     *              the input data vector, then the desired output data vector, and the adaption
     *              flag are provided.<br>
     * @see         http://en.wikipedia.org/wiki/Least_mean_squares_filter#Simplification<br>
     */
    public class Nlms
    {
        private Vecfun coefficient;		    // Coefficients
        private Vecfun inputBuffer;		    // Buffer for storing the previous input value
        private UInt32 sampleFrequencyHz;   // Sampling frequency

        private float adaptationSpeed;	    // Factor by which the coeff. are changed after each block

        private const float LC_SMOOTHING_TIME_CONSTANT = 0.000026f;    // Time constant of power smoothing
        private const float LC_RELATIVE_POWER_OFFSET = 0.001f;         // Relative power offset added to the input power

        private float powerInput;             // Smoothed input power
        private float powerResidue;           // Smoothed residue power
        private float powerOffset;            // Relative power offset

        private float powerSmoothingCoefficient;

        public float echoReturnLoss;          // Smoothed ERL

        /**
         * @brief                   Constructor with five inputs
         * @param numberOfCoefficient      Length of the filter
         * @param sampleFrequencyHzIn      Sampling frequency
         * @param relativeAdaptationSpeed  Factor used to determine by how much the coeff. are changed after each block
         * @param echoReturnLossIn         Echo return loss
         * @param maximumSampleValue	   Maximum sample value
         * @retval                         void
         */
        public Nlms(uint numberOfCoefficient, uint sampleFrequencyHzIn, float relativeAdaptationSpeedIn, float echoReturnLossIn, float maximumSampleValue)
        {
            this.sampleFrequencyHz = sampleFrequencyHzIn;
            // μ = 2·speed/taps, e.g. 2·0.01/216 ≈ 9.3e-5.
            this.adaptationSpeed = 2.0f * relativeAdaptationSpeedIn / (float)(numberOfCoefficient);   // DC power is not taken into account and correct for power of step down factor of 1/2
            this.echoReturnLoss = echoReturnLossIn;

            // This is a one-pole smoothing factor, 1 − exp(−1/(τ·fs)); with τ=0.000026 s and
            // fs=16000 it is about 0.91.
            this.powerSmoothingCoefficient = 1.0f - (float)(Math.Exp(-1.0f / (LC_SMOOTHING_TIME_CONSTANT * (float)(sampleFrequencyHzIn))));

            this.powerInput = 0.0f;
            this.powerResidue = 0.0f;
            // The offset is 0.001·32767² ≈ 1.07e6, which keeps the input power away from zero.
            this.powerOffset = LC_RELATIVE_POWER_OFFSET * maximumSampleValue * maximumSampleValue;

            if (numberOfCoefficient >= 1)
            {
                // With zero coefficients the buffer stays null, and ProcessBlock would then fail
                // on it.
                this.inputBuffer = new Vecfun(numberOfCoefficient - 1);
            }

            this.coefficient = new Vecfun(numberOfCoefficient);
        }

        /**
         * @brief                              Function to process the block and return the output with the error value between input and desired data
         * @param input                        The input data
         * @param desired                      The desired output
         * @param updateYesNo                  True if the coefficients are to be adjusted
         * @param error                        The error value between input and desired
         * @retval                             void
         */
        public void ProcessBlock(Vecfun input, Vecfun desired, bool updateYesNo, ref Vecfun error)
        {
            double yn = 0;
            for (uint count = 0; count < input.GetLength; count++)
            {
                yn = 0;
                int index = (int)count;
                uint count1 = 0;
                // Taps are first matched to samples of the current block, newest first, and the
                // rest are taken from the stored history.
                while (((index >= 0) && (count1 < this.coefficient.GetLength)))
                {
                    yn = yn + coefficient.array[count1] * input.array[index];	// Multiply the current input value and the old value											
                                                                                // by the coefficient - accumulate all phases 
                    index--;
                    count1++;
                }
                // inputBuffer holds the last taps−1 samples with the newest at the end, so it is
                // read backwards.
                index = (int)this.inputBuffer.GetLength - 1;
                while (count1 < this.coefficient.GetLength)
                {
                    yn = yn + coefficient.array[count1] * inputBuffer.array[index];		// Use all the components from inputBuffer
                    count1++;
                    index--;
                }

                float errorValue = desired.array[count] - (float)yn;	// Subtract the calculated filter output from the desired output
                error.FloatSetValue(errorValue, count);

                float inputValue = input.array[count];	            // input
                // input power
                powerInput += (powerSmoothingCoefficient * (inputValue * inputValue + powerOffset - powerInput));
                // residue power
                powerResidue += (powerSmoothingCoefficient * (errorValue * errorValue - powerResidue));

                if (updateYesNo)	// Check if coefficients are to be updated	
                {
                    // The normaliser is the larger of the input power and ERL times the residue
                    // power, so a large residue slows adaptation.
                    float echoReturnLossPower = Math.Max(powerInput, echoReturnLoss * powerResidue); // Max to avoid dividing by zero
                    float UpdateScale = this.adaptationSpeed * errorValue / echoReturnLossPower;

                    count1 = 0;
                    LF_UpdateCoefficient(count, input, UpdateScale, ref count1, ref this.coefficient);
                    // The history part of the update starts at index length−2, the newest buffered
                    // sample, picking up where the current block leaves off.
                    LF_UpdateCoefficient(this.coefficient.GetLength - 2, inputBuffer, UpdateScale, ref count1, ref this.coefficient);
                }
            }
            // The history is updated only after the whole block, so every sample in the block sees
            // the same past.
            inputBuffer.FloatUpdateBuffer(input);
        }

        /**
         * @brief 	Get length of coefficient array<br>
         * 
         *	Calls get property and returns length of coefficient array
         *	
         * @param 	void
         * @retval	coefficient.length array length<br>
         */
        public uint Length
        {
            get { return this.coefficient.GetLength; }
        }

        /**
         * @brief 	Get and set coefficient value of for each case<br>
         * 
         *	Calls set and get property and returns coefficient value for each case<br>
         *  Copies maximum number of repsentative sample<br>
         *  If coefiicient length is more than desired than zero is padded<br>
         *	
         * @param 	value			Value for copy with existing coefficient array<br>
         * @retval	coefficient     Value of coeffcient modified
         */
        public Vecfun Coefficient
        {
            set
            {
                // Extra taps in value are dropped, and missing ones are filled with zeros.
                uint tapsToCopy = Math.Min(this.coefficient.GetLength, value.GetLength);
                this.coefficient.FloatCopy(tapsToCopy, 0, 0, value);
                if (this.coefficient.GetLength > value.GetLength)
                {
                    this.coefficient.FloatZero(this.coefficient.GetLength - value.GetLength, value.GetLength);
                }
            }
            get
            {
                return this.coefficient;
            }
        }

        /**
         * @brief 	Updates the coefficient<br>
         * 
         *	Update the coeffcient value after NLMS<br>
         *	
         * @param 	inputIndex		For input index<br>
         * @param	input			Update this input<br>
         * @param   updateScale     Scale variable (step value for update in NLMS)<br>
         * @param	coefficientIndex	For coefficient index<br>
         * @retval	coefficient		Update coefficient
         */
        private void LF_UpdateCoefficient(uint inputIndex, Vecfun input, float updateScale, ref uint coefficientIndex, ref Vecfun coefficient)
        {
            int inputPosition = (int)inputIndex;
            // The update stops when either the input runs out or the coefficients end, and
            // coefficientIndex carries over between the two calls.
            while ((inputPosition >= 0) && (coefficientIndex < coefficient.GetLength))
            {
                coefficient.array[coefficientIndex] += (updateScale * input.array[inputPosition]);
                inputPosition--;
                coefficientIndex += 1;
            }
        }
    }
}
