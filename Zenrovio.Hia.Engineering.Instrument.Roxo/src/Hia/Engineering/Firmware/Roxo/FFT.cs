using System;
using System.Linq;

using Zenrovio.Hia.Engineering.Firmware.Roxo;


namespace Zenrovio.Hia.Engineering.Firmware.Roxo
{
    /**
     * @class       FFT
     * @brief       This class implements an FFT (i.e. the discrete Fourier transfrom in
     *              a fast form) as well as its inversion in linear-phase form. The constructure
     *              evaluates ORDER = log2(BLOCKSIZE) coefficients where BLOCKSIZE is the FFT length.
     */
    public class FFT
    {
        private bool initialized;                           /**< initial state                                              */
        private float inverseFftLength;                     /**< The inverse of the FFT length                               */
        private uint fftLength;                             /**< The length of the FFT and IFFT                              */
        private UInt32[] reversalBitIndex;                  /**< Bit index                                                  */
        private Double[] inverseBlockSize;                  /**< The inverse block sizes of the FFT stages                  */
        private const Double ANGLE_NUMERATOR = (float)(2 * Math.PI); /**< Constant = 2 pi                                   */
     

        /**
         * @brief                       Constructor: initialize with FFT length
         * @param[in] fftLengthIn       FFT length
         * @retval                      void
         * 
         */
        public FFT(UInt32 fftLengthIn)
        {
            // A length that is not a power of two leaves initialized false, so the first
            // ProcessBlock call retries the setup with the input length instead.
            this.initialized = this.LF_Init(fftLengthIn);
        }

        /**
         * @brief                       Initialization
         * @param[in] fftLength         FFT length
         * @retval                      result   False if there was an error during the initialization
         * 
         */
        private bool LF_Init(uint fftLengthIn)
        {
            // numberOfBits is log2 of the length only when the length is a power of two; for other
            // lengths it counts the trailing zero bits.
            uint numberOfBits;
            uint index;
            UInt32 block;
            bool result = true;

            // init fft length
            fftLength = fftLengthIn;
            // power of two 
            if (this.LF_IsPowerOfTwo(fftLength) == false)
            {
                result = false;
            }
            else
            {
                // inverseFftLength is set only for a valid power-of-two length; otherwise it keeps
                // its default of zero.
                inverseFftLength = 1.0f / (float)fftLength;
            }

            // find number of bits
            numberOfBits = this.LF_NumberOfBitsNeeded(fftLength);

            // available ?
            if (numberOfBits == 0)
            {
                result = false;
            }

            // new index
            reversalBitIndex = new UInt32[fftLength];

            // reversal index
            for (index = 0; index < fftLength; index++)
            {
                // Bit-reversed order lets the in-place butterflies below produce output in natural
                // order, e.g. for length 8 the index 1 (001) maps to 4 (100).
                reversalBitIndex[index] = this.LF_ReverseBits(index, numberOfBits);
            }

            // new inverse block size
            inverseBlockSize = new Double[numberOfBits];
            // One entry per stage holds 1/2, 1/4, ... 1/fftLength, so a length of 16 fills four
            // entries.
            for (index = 0, block = 2; block <= fftLength && index < numberOfBits; block <<= 1)
            {
                inverseBlockSize[index] = 1.0 / block;
                index++;
            }
            return result;
        }

        /**
         * @brief                       Process FFT or IFFT (reference @see http://www.dspguide.com/ch12/4.htm)
         * @param[in] inverseTransformIn True if it is an IFFT
         * @param[in] realIn            Input real period
         * @param[in] imagIn            Input imag period
         * @param[out] realOut          Output real period
         * @param[out] imagOut          Output imag period
         * @retval                      result  false if there was an error during the procesing data
         * 
         */
        public bool ProcessBlock(bool inverseTransformIn, Vecfun realIn, Vecfun imagIn, ref Vecfun realOut, ref Vecfun imagOut)
        {
            bool result = true;
            bool doInit = true;
            UInt32 count;
            UInt32 index;
            UInt32 order;
            UInt32 block;
            UInt32 oldBlock;
            UInt32 order2;
            UInt32 evenNodeIndex;
            UInt32 blockIndex;
            UInt32 reversalIndex = 0;
            UInt32 inputLength = realIn.GetLength;
            // A negative angle gives the forward transform; the sign is flipped below for the
            // inverse.
            Double angle = -ANGLE_NUMERATOR;
            Double wreal;
            Double wimag;
            Double[] wrealVector = new Double[3];
            Double[] wimagVector = new Double[3];
            float[] real = new float[inputLength];
            float[] imag = new float[inputLength];
            // initialized ?
            if (this.initialized == false)
            {
                // When the constructor failed, the length is taken from this input for one call
                // only, and the flag is cleared again at the end.
                this.initialized = this.LF_Init(inputLength);
                result = this.initialized;
                doInit = false;
            }
            else if (inputLength != this.fftLength)
            {
                result = false;
            }

            // input imag == 0 or input imag !=0 ?
            if ((imagIn.GetLength != this.fftLength) && (imagIn.GetLength != 0))
            {
                result = false;
            }

            // outputs
            if (realOut.GetLength != this.fftLength)
            {
                result = false;
            }
            if (imagOut.GetLength != this.fftLength)
            {
                result = false;
            }

            // step 1: Change the Radix in all member of floating point numbers
            if (inverseTransformIn)
            {
                angle = ANGLE_NUMERATOR;
            }

            // make data array and change radix
            if (((imagIn.GetLength == 0) && (result != false)))
            {
                // imag input period == 0 !
                for (count = 0; count < fftLength; count++)
                {
                    // The real input is written in scrambled order so that the stages below can
                    // run in place.
                    real[reversalBitIndex[count]] = realIn.array[count];
                }
            }
            else if (result)
            {
                for (count = 0; count < fftLength; count++)
                {
                    real[reversalBitIndex[count]] = realIn.array[count];
                    imag[reversalBitIndex[count]] = imagIn.array[count];
                }
            }

            // step 2: Compute each of the N 2-point DFTs
            if (result)
            {
                // do N 2-point DFTs
                order = 1;
                block = 2;
                blockIndex = 0;
                while (block <= fftLength)
                {
                    // The phase is plus or minus 2π divided by the current block size, giving the
                    // twiddle-factor step for this stage.
                    Double phase = angle * inverseBlockSize[blockIndex];
                    // The twiddle factors come from the recurrence x[n] = 2cos(phase)·x[n-1] −
                    // x[n-2], seeded with the values at −phase and −2·phase, so there is no sin or
                    // cos call per point.
                    Double wrealMinusOne = Math.Sin(-2.0 * phase);
                    Double wrealMinusTwo = Math.Sin(-phase);
                    Double wimagMinusOne = Math.Cos(-2.0 * phase);
                    Double wimagMinusTwo = Math.Cos(-phase);
                    // 2cos(phase) is the factor used by that recurrence.
                    Double cosinusMaxGrad = 2.0 * wimagMinusTwo;
                    wrealVector[0] = 0.0;
                    wimagVector[0] = 0.0;
                    // loop through all FFT sets 
                    count = 0;
                    while (count < fftLength)
                    {
                        // The recurrence restarts for each set, so every set begins again at
                        // twiddle exponent zero.
                        wrealVector[2] = wimagMinusOne;
                        wrealVector[1] = wimagMinusTwo;
                        wimagVector[2] = wrealMinusOne;
                        wimagVector[1] = wrealMinusTwo;
                        index = count;
                        // loop through all FFT points in a set
                        for (order2 = 0; order2 < order; order2++)
                        {
                            // The first pass gives cos(0)=1 and sin(0)=0, and each later pass
                            // steps the angle on by one phase.
                            wrealVector[0] = cosinusMaxGrad * wrealVector[1] - wrealVector[2];
                            wrealVector[2] = wrealVector[1];
                            wrealVector[1] = wrealVector[0];
                            wimagVector[0] = cosinusMaxGrad * wimagVector[1] - wimagVector[2];
                            wimagVector[2] = wimagVector[1];
                            wimagVector[1] = wimagVector[0];
                            evenNodeIndex = index + order;
                            wreal = wrealVector[0] * real[evenNodeIndex] - wimagVector[0] * imag[evenNodeIndex];
                            wimag = wrealVector[0] * imag[evenNodeIndex] + wimagVector[0] * real[evenNodeIndex];
                            // The butterfly writes index+order before it overwrites index, because
                            // the lower node still needs the old real[index] value.
                            real[evenNodeIndex] = real[index] - (float)wreal;
                            imag[evenNodeIndex] = imag[index] - (float)wimag;
                            real[index] = real[index] + (float)wreal;
                            imag[index] = imag[index] + (float)wimag;
                            index++;
                        }
                        count += block;
                    }
                    // The half-size of the next stage equals the block size of this stage, e.g. 1,
                    // 2, 4, ... while the block is 2, 4, 8, ...
                    oldBlock = block;
                    block <<= 1;
                    order = oldBlock;
                    blockIndex++;
                }
                realOut.FloatSet(real, fftLength, ref reversalIndex);
                imagOut.FloatSet(imag, fftLength, ref reversalIndex);

                // normalize ? 
                if (inverseTransformIn)
                {
                    // Only the inverse transform is scaled by 1/N, so a forward pass followed by
                    // an inverse pass gives back the input.
                    realOut.FloatScale(fftLength, 0, inverseFftLength);
                    imagOut.FloatScale(fftLength, 0, inverseFftLength);
                }
            }

            // doInit
            if (doInit == false)
            {
                // This clears a one-time setup from the input length, so the next call checks its
                // length again.
                this.initialized = false;
            }
            return result;
        }

        /**
         * @brief                   FFT for real-valued input, computes the FFT in two stages: 
         *                          first the two FFTs at first N/2 points, then computes the 
         *                          desired N point FFT by butterfly combining the results of the previous steps.
         * @param[in] realIn        Input real period
         * @param[out] complexOut   Output with N/2
         * @retval                  result  False if there was an error during the processing
         */
        public bool RealInputFFT(Vecfun realIn, ref Vecfun complexOut)
        {
            bool result;
            // The forward transform writes its real part into complexOut and its imaginary part
            // into imagTmpOut, and the two are then packed into the first vector.
            Vecfun imagTmpOut = new Vecfun(realIn.GetLength);
            Vecfun imagInput = new Vecfun(0);
            result = this.ProcessBlock(false, realIn, imagInput, ref complexOut, ref imagTmpOut);
            // Packing uses only the real bins 0..N/2 and the imaginary bins 1..N/2-1, which is
            // enough for a conjugate-symmetric spectrum from real input.
            LF_combinerealimag(complexOut, imagTmpOut, ref complexOut);
            return result;
        }

        /**
         * @brief                   inverse FFT from complex-valued to real-valued data, is a 
         *                          multiplexed IFFT processing that consists of two parts: 
         *                          extract the real and imaginary by means of FFT butterflies, 
         *                          then compute the IFFT on the combined vectors.
         * @param[in] complexInput  Input complex vector (frequency domain)
         * @param[out] realOutput   Output real vector (time domain)
         * @retval                  result  False if there was an error during the procesing
         */
        public bool complex2realIFFT(Vecfun complexInput, ref Vecfun realOutput)
        {
            // The packed spectrum is expanded into full real and imaginary arrays before the
            // inverse transform runs.
            Vecfun realInput = new Vecfun(complexInput.GetLength);
            Vecfun imagInput = new Vecfun(complexInput.GetLength);
            Vecfun imagOutput = new Vecfun(complexInput.GetLength);
            LF_extractrealimag(complexInput, ref realInput, ref imagInput);
            bool result = this.ProcessBlock(true, realInput, imagInput, ref realOutput, ref imagOutput);
            return result;
        }

        /**
         * @brief                   Calculates the power (square of the absolut value) from positive frequencies 
         *                          so that the loop must be executed once instead of twice.
         * @param[in] inF           Positive frequencies of FFT (from zero Hz up to Nyquist frequency)
         * @param[out] result       Values in power domain
         * @retval                  result  True if the operation finished without errors
         */
        public bool CalcPower(Vecfun inF, ref Vecfun power)
        {
          bool result = true;
          if (!this.LF_IsPowerOfTwo(inF.GetLength))
          {
             result = false;
          }
          else if (power.GetLength < inF.GetLength / 2 + 1)
          {
             result = false;
          }
          else
          {
            // since complex conjugate, only half of inF needs to be used
            uint vecLen = inF.GetLength >> 1;

            // allocate memory for local variable
            Vecfun imaginaryPower = new Vecfun(vecLen - 1);

            // compute power spectrum from zero Hz up to Nyquist frequency (inF0^2, inF1^2 + inF2^2,
            // ... inF(N/2-1)^2 + inF(N/2+1)^2, inF(N/2)^2
            power.FloatPower(vecLen + 1, 0, inF);     // inF0^2 and inFNyquist^2 are stored now
            // The squared imaginary parts are added onto power bins 1..N/2-1, so DC and Nyquist
            // keep their real square only.
            imaginaryPower.FloatPower(vecLen - 1, vecLen + 1, inF);

            power.FloatAccumulation(vecLen - 1, 1, 0, imaginaryPower);
          }
          return result;
        }

        /**
         *  Pointwise multiplication expression in this form since format is complex-conjugate even
         */
        /**
         * @brief                   Pointwise multiplication for complex-conjugate even 
         * @param[in] factor1       First vector in frequency domain
         * @param[in] factor2       Second vector in frequency domain
         * @param[out] product      Product of pointwise multiplication of vectors 'factor1' and 'factor2'
         * @retval                  result  False if the vector lengths do not fit
         */
        public bool Multiply(Vecfun factor1, Vecfun factor2, ref Vecfun product)
        {
            float intermediate;
            bool result = true;
            if ((factor1.GetLength != factor2.GetLength) || (factor1.GetLength != product.GetLength))
            {
                result = false;
            }
            else if (!this.LF_IsPowerOfTwo(factor1.GetLength))
            {
                result = false;
            }
            else
            {
                // The same packed layout is used here: the real part of bin cf sits at cf and its
                // imaginary part at cf+m.
                uint m = factor1.GetLength / 2;
                product.array[0] = factor1.array[0] * factor2.array[0];   // DC component
                product.array[m] = factor1.array[m] * factor2.array[m];   // Nyquist component

                for (uint cf = 1; cf < m; cf++)
                {
                    // The real part is held in a temporary because product may be the same object
                    // as a factor, and writing it first would corrupt the imaginary result.
                    intermediate = factor1.array[cf] * factor2.array[cf] - factor1.array[cf + m] * factor2.array[cf + m];
                    product.array[cf + m] = factor1.array[cf] * factor2.array[cf + m] + factor1.array[cf + m] * factor2.array[cf];
                    product.array[cf] = intermediate;
                }
            }
            return result;
        }


        /**
         * @brief                   Multipy by conjugate
         * @param[in] factor1       
         * @param[in] factor2       
         * @param[out] product
         * @retval                  result  False if the vector lengths do not fit
         */
        public bool MultiplyConj(Vecfun factor1, Vecfun factor2, ref Vecfun product)
        {
            float intermediate;
            bool result = true;
            if ((factor1.GetLength != factor2.GetLength) || (factor1.GetLength != product.GetLength))
            {
                result = false;
            }
            else if (!this.LF_IsPowerOfTwo(factor1.GetLength))
            {
                result = false;
            }
            else
            {
                uint m;

                // determine middle index in complex double product vector
                m = factor1.GetLength >> 1;

                // DC and Nyquist frequency
                product.array[0] = factor1.array[0] * factor2.array[0];   // DC component
                // DC and Nyquist have no imaginary part, so conjugation leaves them as a plain
                // product.
                product.array[m] = factor1.array[m] * factor2.array[m];   // Nyquist component

                // do complex array product
                for (uint cf = 1; cf < m; cf++)
                {
                    // This multiplies factor1 by the conjugate of factor2: re = a·c + b·d, im =
                    // b·c − a·d.
                    intermediate = factor1.array[cf] * factor2.array[cf] + factor1.array[cf + m] * factor2.array[cf + m];
                    product.array[cf + m] = factor1.array[cf] * -factor2.array[cf + m] + factor1.array[cf + m] * factor2.array[cf];
                    product.array[cf] = intermediate;
                }
            }
            return result;
        }

        /**
         * @brief                   Normalize
         * @param[in] inputF        Periodogram vector to be normalized
         * @param[in] normalization Normalization vector
         * @param[in] eps           Constant to avoid division by zero
         * @param[out] outputF      Normalized periodogram
         * @retval
         */
        public bool Normalize(Vecfun inputF, Vecfun normalization, float eps, ref Vecfun outputF)
        {
            bool result = true;
            if (!this.LF_IsPowerOfTwo(inputF.GetLength))
            {
                result = false;
            }
            else if (inputF.GetLength != (normalization.GetLength - 1) * 2)
            {
                result = false;
            }
            else
            {
                uint N = inputF.GetLength / 2;	// FFT length = 2 * (LPC order + 1), since inputF has even symmetry, it is sufficient to calculate only half of each input
                // The DC bin adds eps to its divisor, like the other bins.
                outputF.array[0] = (float)((double)inputF.array[0] / (double)(normalization.array[0] + eps));                   // DC
                outputF.array[N] = (float)((double)inputF.array[N] / (double)(normalization.array[N] + eps));           // Nyquist

                for (uint cf = 1; cf < N; cf++)
                {
                    outputF.array[cf] = (float)((double)inputF.array[cf] / (double)(normalization.array[cf] + eps));
                    // The real and imaginary parts of bin cf are both divided by the same real
                    // value normalization[cf].
                    outputF.array[cf + N] = (float)((double)inputF.array[cf + N] / (double)(normalization.array[cf] + eps));
                }
            }
            return result;
        }

        /**
         * @brief                   Returns the FFT length
         * @param                   void
         * @retval                  fftLength   Get FFT length
         */
        public uint GetFFTLength
        {
            get
            {
                // The reported length is 0 while setup has failed.
                if (this.initialized)
                {
                    return this.fftLength;
                }
                return 0;
            }
        }

        /**
         * @brief                   is the value a power of two ?
         * @param[in]               vectorLength  Length of vector or integer
         * @retval                  result
         */
        private bool LF_IsPowerOfTwo(uint vectorLength)
        {
            bool result = false;
            // 0 and 1 are refused, so the shortest FFT accepted is 2.
            if (vectorLength < 2)
            {
                result = false;
            }
            else if ((vectorLength & (vectorLength - 1)) != 0)
            {
                result = false;
            }
            else
            {
                result = true;
            }
            return result;
        }


        /**
         * @brief                       returns the number of bits according to the power
         *                              of two and equals log2(powerOfTwo)
         * @param[in] powerOfTwo        Number of tow
         * @retval                      result      Number of bits
         **/
        private uint LF_NumberOfBitsNeeded(uint powerOfTwo)
        {
            uint result = 0;
            if (powerOfTwo < 2)
            {
                result = 0;
            }
            else
            {
                // This counts trailing zero bits, which equals log2 for a power of two; the caller
                // checks the power-of-two rule separately.
                for (result = 0; (powerOfTwo & (1 << (int)result)) == 0; result++)
                {
                }
            }
            return result;
        }


        /**
         * @brief                   Reverses the numberOfBits specified.
         * @param[in] index         Value to reverse
         * @param[in] numberOfBits  Number of bits to reverse
         * @retval                  reversed    Reversed index
         */
        private uint LF_ReverseBits(uint index, uint numberOfBits)
        {
            uint index1;
            uint reversed;
            index1 = 0; reversed = 0;
            while (index1 < numberOfBits)
            {
                // Bits are taken from the low end of index and pushed onto reversed, so only the
                // lowest numberOfBits bits take part.
                reversed = (reversed << 1) | (index & 0x01);
                index >>= 1;
                index1++;
            }
            return reversed;
        }


        /**
         * @brief                   Return the frequency relative to the Nyquist spacing
         * @param[in] fftLength     FFT length
         * @param[in] index         Index of frequency on which is requered
         * @retval                  frequency   Frequency at index position
         */
        private Double LF_IndexToFrequency(uint fftLength, uint index)
        {
            double frequency = 0;
            if (index >= fftLength)
            {
                frequency = 0;
            }
            else if (index <= (fftLength / 2))
            {
                frequency = (Double)index / fftLength;
            }
            else
            {
                // Indices above N/2 map to negative frequencies, e.g. N=8 with index 6 gives
                // −0.25.
                frequency = -(Double)(fftLength - index) / fftLength;
            }
            return frequency;
        }

        /**
         * @brief                   generate complex vector from real and imaginary vector
         * @param[in] realIn        real input vector
         * @param[in] imagIn        imag input vector
         * @param[out] out1         complex out vector
         * @retval                  void
         */
        private void LF_combinerealimag(Vecfun realIn, Vecfun imagIn, ref Vecfun out1)
        {
            uint length = realIn.GetLength >> 1;
            // Real bins 0..N/2 go to 0..N/2, and the imaginary bins 1..N/2-1 follow them from
            // N/2+1.
            out1.FloatCopy(length + 1, 0, 0, realIn);
            out1.FloatCopy(length - 1, length + 1, 1, imagIn);
        }


        /**
         * @brief                   extract real and imaginary vector from complex vector 
         * @param[in] complexIn     complex input vector
         * @param[out] realOut      real output vector
         * @param[out] imagOut      imag output vector
         * @retval                  void
         */
        private void LF_extractrealimag(Vecfun complexIn, ref Vecfun realOut, ref Vecfun imagOut)
        {
            uint N = complexIn.GetLength >> 1;
            realOut.FloatCopy(N + 1, 0, 0, complexIn);
            // DC and Nyquist are purely real, so their imaginary parts are set to zero.
            imagOut.FloatSetValue(0, 0);
            imagOut.FloatSetValue(0, N);
            imagOut.FloatCopy(N - 1, 1, N + 1, complexIn);
            // The mirror bins N/2+1..N-1 are filled from bins N/2-1..1; the imaginary half is then
            // negated, which gives the conjugate-symmetric spectrum of a real signal.
            realOut.FloatFlip(N - 1, N + 1, 1, realOut);
            imagOut.FloatFlip(N - 1, N + 1, 1, imagOut);
            imagOut.FloatScale(N - 1, N + 1, -1f);
        }
    }
}
