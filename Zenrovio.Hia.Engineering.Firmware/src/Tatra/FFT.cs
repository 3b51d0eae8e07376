using System;
using Zenrovio.Hia.Engineering.Firmware.Tatra;

namespace Zenrovio.Hia.Engineering.Firmware.Tatra
{
    /// <summary>
    /// Class for FFT calculations.
    /// </summary>
    public class FFT
    {
        /// <summary>
        /// This is 2*pi rounded to float precision, so the twiddle factors follow float rounding.
        /// </summary>
        private const double ANGLE_NUMERATOR = 6.2831854820251465;
        private bool initialized;
        private float inverseFftLength;
        private uint fftLength;
        private uint[] reversalBitIndex;
        private double[] inverseBlockSize;
        /// <summary>
        /// Constructor for FFT class.
        /// </summary>
        /// <param name="fftLengthIn">Length of the desired FFT.</param> 
        public FFT(uint fftLengthIn)
        {
            //intialize FFT variables
            initialized = LF_Init(fftLengthIn);
            return;
        }
        private bool LF_Init(uint fftLengthIn)
        {
            fftLength = fftLengthIn;
            uint powerOfTwo;
            bool success = true;

            // A length that is not a power of two marks the instance as not initialised, but the
            // tables are still built below.
            if (!LF_IsPowerOfTwo(fftLength))
            {
                //invalid FFT length
                success = false;
            }
            else
            {
                inverseFftLength = 1.0f / (float)fftLength;
            }

            // This is the position of the lowest set bit, which for a power of two is log2 of the
            // length; for example 8 gives 3.
            powerOfTwo = LF_NumberOfBitsNeeded(fftLength);
            if (powerOfTwo == 0)
            {
                //error, 0 is not a power of 2
                success = false;
            }

            reversalBitIndex = new uint[(int)fftLength];
            for (uint index = 0; index < fftLength; index++)
            {
                reversalBitIndex[(int)index] = LF_ReverseBits(index, powerOfTwo);
            }

            // Holds one entry per butterfly stage: 1/2, 1/4, and so on up to 1/fftLength.
            inverseBlockSize = new double[(int)powerOfTwo];
            uint powerOfTwoOffset = 0;
            uint newblocksize;
            for (newblocksize = 2; newblocksize <= fftLength && powerOfTwoOffset < powerOfTwo; newblocksize <<= 1)
            {
                inverseBlockSize[(int)powerOfTwoOffset] = 1.0 / newblocksize;
                powerOfTwoOffset++;
            }

            return success;
        }
        /// <summary>
        /// A processing block of a Fast Fourier Transform.  Can do either straight or inverse transform.  Blocksize of incoming and outgoing data is set when the class is instantiated.  Note that the output can be in place of either the real or imaginary output.  Because the real and imaginary inputs are doubles, there must also be two outputs.  If in-place isn't desired, the data can be discarded simply by not reading it.
        /// Using this function: if the length of the imaginary array is zero, the function will not check the size of it. All other input (not imagIn) and output arrays must be of size fftLength, and it will fail otherwise. If length of imagIn is not zero or fftLength it will fail.
        /// </summary>
        /// <param name="inverseTransformIn">Set to true to transform frequency back to time domain.</param> 
        /// <param name="realIn">Input of real samples.</param> 
        /// <param name="imagIn">Input of imaginary samples.</param>  
        /// <param name="realOut">Output of real data.</param> 
        /// <param name="imagOut">Output of imaginary data.</param>  
        public bool ProcessBlock(bool inverseTransformIn, Vecfun realIn, Vecfun imagIn, ref Vecfun realOut, ref Vecfun imagOut)
        {
            bool bitsCorrect = true;
            bool stateCorrect = true;
            uint powerOffset;
            uint doubleStartOffset, startOffset, wingingOffset, butterflyOffset;
            uint dataCount = 0; // for FloatSet ret params
            uint localBlockSize = realIn.GetLength;
            double angle = -ANGLE_NUMERATOR;
            double[] trigonomerties = new double[3];//increment by 1 SINE, increment by 2 SINE, increment by 2 COSINE
            double[] trigonomertiesIm = new double[3];//1 indexed
            double temp;//for complex calculations
            double tempImag;
            float[] realInFloat = new float[(int)localBlockSize];
            float[] imagInFloat = new float[(int)localBlockSize];
            // An uninitialised instance re-initialises from the input length for this call only,
            // and is reset to uninitialised at the end.
            if (!initialized)
            {
                initialized = LF_Init(localBlockSize);
                bitsCorrect = initialized;
                stateCorrect = false;
            }
            else if (localBlockSize != fftLength)
            {
                bitsCorrect = false;
            }

            if (imagIn.GetLength != fftLength && imagIn.GetLength != 0)
            {
                bitsCorrect = false;
            }

            if (realOut.GetLength != fftLength)
            {
                bitsCorrect = false;
            }
            if (imagOut.GetLength != fftLength)
            {
                bitsCorrect = false;
            }

            if (inverseTransformIn)
            {
                angle = ANGLE_NUMERATOR;
            }

            // The inputs are scattered into bit-reversed order so the in-place butterflies produce
            // results in natural order.
            if (imagIn.GetLength == 0 && bitsCorrect != false)
            {//real input only
                // The imaginary scratch buffer stays zero when there is no imaginary input.
                for (uint if1B = 0; if1B < fftLength; if1B++)
                {
                    realInFloat[reversalBitIndex[if1B]] = realIn.array[if1B];

                }
            }
            else if (bitsCorrect)
            {//complex input
                for (uint if1B = 0; if1B < fftLength; if1B++)
                {
                    realInFloat[reversalBitIndex[if1B]] = realIn.array[if1B];
                    imagInFloat[reversalBitIndex[if1B]] = imagIn.array[if1B];
                }
            }
            if (bitsCorrect)
            {
                //butterfly stuff
                startOffset = 1;
                doubleStartOffset = 2;
                powerOffset = 0;

                //big outer loop
                while (doubleStartOffset <= fftLength)
                {
                    // The twiddles for each stage come from a second-order recurrence, w[k] =
                    // 2cos(a) * w[k-1] - w[k-2], seeded with the angles -a and -2a, which avoids
                    // calling sin and cos per butterfly.
                    double localAngle = angle * inverseBlockSize[powerOffset];
                    double localSinePi2 = System.Math.Sin(-2.0 * localAngle);
                    double localSinePi1 = System.Math.Sin(-localAngle);
                    double localCosPi2 = System.Math.Cos(-2.0 * localAngle);
                    double localCos = System.Math.Cos(-localAngle);
                    double localCosPi2CosPi1 = (2.0) * localCos;
                    trigonomerties[0] = 0.0;
                    trigonomertiesIm[0] = 0.0;
                    for (uint w = 0; w < fftLength; w += doubleStartOffset)
                    {
                        trigonomerties[2] = localCosPi2;
                        trigonomerties[1] = localCos;
                        trigonomertiesIm[2] = localSinePi2;
                        trigonomertiesIm[1] = localSinePi1;
                        wingingOffset = w;
                        for (uint offs = 0; offs < startOffset; offs++)
                        {
                            trigonomerties[0] = localCosPi2CosPi1 * trigonomerties[1] - trigonomerties[2];
                            trigonomerties[2] = trigonomerties[1];
                            trigonomerties[1] = trigonomerties[0];
                            trigonomertiesIm[0] = localCosPi2CosPi1 * trigonomertiesIm[1] - trigonomertiesIm[2];
                            trigonomertiesIm[2] = trigonomertiesIm[1];
                            trigonomertiesIm[1] = trigonomertiesIm[0];


                            butterflyOffset = wingingOffset + startOffset;
                            temp = trigonomerties[0] * realInFloat[butterflyOffset] - trigonomertiesIm[0] * imagInFloat[butterflyOffset];
                            tempImag = trigonomerties[0] * imagInFloat[butterflyOffset] + trigonomertiesIm[0] * realInFloat[butterflyOffset];
                            realInFloat[butterflyOffset] = realInFloat[wingingOffset] - (float)temp;
                            imagInFloat[butterflyOffset] = imagInFloat[wingingOffset] - (float)tempImag;
                            realInFloat[wingingOffset] += (float)temp;
                            imagInFloat[wingingOffset] += (float)tempImag;

                            wingingOffset++;
                        }

                    }
                    startOffset = doubleStartOffset;
                    doubleStartOffset <<= 1; //same as multiply by 2
                    powerOffset++;
                }
                realOut.FloatSet(realInFloat, fftLength, ref dataCount);
                imagOut.FloatSet(imagInFloat, fftLength, ref dataCount);
                // Only the inverse transform is scaled by 1/N, so a forward transform followed by
                // an inverse gives back the input.
                if (inverseTransformIn)
                {
                    realOut.FloatScale(fftLength, 0, inverseFftLength);
                    imagOut.FloatScale(fftLength, 0, inverseFftLength);
                }
            }
            if (!stateCorrect)
            {
                initialized = false;
            }

            return bitsCorrect;
        }
        /// <summary>
        /// FFT of the real signal.
        /// </summary>
        /// <param name="realIn">Input of real samples, can be only real vector.</param> 
        /// <param name="complexOut">Output of complex data, complex output of positive and negative frequencies, index 0 to fftLength/2 for positive and n to fftLength for negative frequencies.</param> 
        public bool RealInputFFT(Vecfun realIn, ref Vecfun complexOut)
        {
            bool success;
            Vecfun imagOut = new Vecfun(realIn.GetLength);
            Vecfun imagInZero = new Vecfun(0);
            // The imaginary input is empty, so ProcessBlock takes its real-only path.
            success = ProcessBlock(false, realIn, imagInZero, ref complexOut, ref imagOut);

            // Packs the result as real parts in bins 0 to N/2, then imaginary parts of bins 1 to
            // N/2-1 in indices N/2+1 to N-1; for N=8 that is real 0-4 and imaginary 5-7.
            LF_combinerealimag(complexOut, imagOut, ref complexOut);
            return success;
        }
        /// <summary>
        /// IFFT of the signal in the domain of complex data, complex output of positive and negative frequencies, index 0 to fftLength/2 for positive and n to fftLength for negative frequencies.
        /// </summary>
        /// <param name=" complexInput.">Input Complex data.</param>          
        /// <param name="realOutput">Output of IFFT, real data.</param>
        public bool complex2realIFFT(Vecfun complexInput, ref Vecfun realOutput)
        {
            bool success;
            Vecfun realIn = new Vecfun(complexInput.GetLength);
            Vecfun imagIn = new Vecfun(complexInput.GetLength);

            Vecfun outimg = new Vecfun(complexInput.GetLength);
            // Rebuilds the full Hermitian spectrum from the packed form: the upper half holds the
            // mirrored real parts and the negated imaginary parts.
            LF_extractrealimag(complexInput, ref realIn, ref imagIn);
            success = ProcessBlock(true, realIn, imagIn, ref realOutput, ref outimg);

            return success;
        }
        /// <summary>
        /// Calculation of the power spectrum of the complex signal in the frequency domain.
        /// </summary>
        /// <param name="inF">Input complex spectrum in frequency domain.</param> 
        /// <param name="power">Output power spectrum.</param> 
        public bool CalcPower(Vecfun inF, ref Vecfun power)
        {
            bool success = true;
            //Check inputs
            if (!LF_IsPowerOfTwo(inF.GetLength))
            {
                success = false;
            }
            else if (power.GetLength < inF.GetLength / 2 + 1)
            {
                success = false;
            }
            else
            {
                // The packed spectrum yields N/2+1 power bins; the imaginary squares are added
                // onto bins 1 to N/2-1.
                uint hinF = inF.GetLength >> 1;
                Vecfun flippedV = null;
                flippedV = new Vecfun(hinF - 1);
                power.FloatPower(hinF + 1, 0, inF);
                flippedV.FloatPower(hinF - 1, hinF + 1, inF);
                power.FloatAccumulation(hinF - 1, 1, 0, flippedV);
            }
            return success;
        }
        /// <summary>
        /// Multiplication of the two complex signals in frequency domain.
        /// </summary>
        /// <param name="factor1">First complex input.</param> 
        /// <param name="factor2">Second complex input.</param> 
        /// <param name="product">Multiplication output.</param> 
        public bool Multiply(Vecfun factor1, Vecfun factor2, ref Vecfun product)
        {
            bool success = true; //pass or fail evaluator
            if (factor1.GetLength != factor2.GetLength || factor1.GetLength != product.GetLength)
            {
                success = false;
            }
            else if (!LF_IsPowerOfTwo(factor1.GetLength))
            {
                success = false;
            }
            else
            {
                uint halfBufferLength = factor1.GetLength / 2;
                product.array[0] = factor1.array[0] * factor2.array[0];
                // In the packed layout the DC and Nyquist bins are purely real, so they are
                // multiplied as plain reals.
                product.array[halfBufferLength] = factor1.array[halfBufferLength] * factor2.array[halfBufferLength];
                float tempRealValue;
                for (uint i = 1; i < halfBufferLength; i++) //start at index of 1
                {   // the complex multiplication formula:
                    // (A + Bj)(C + Dj) = (AC - BD) + (AD + BC)j
                    tempRealValue = (factor1.array[i] * factor2.array[i]) - (factor1.array[i + halfBufferLength] * factor2.array[i + halfBufferLength]);
                    product.array[i + halfBufferLength] = (factor1.array[i] * factor2.array[i + halfBufferLength]) + (factor1.array[i + halfBufferLength] * factor2.array[i]);
                    product.array[i] = tempRealValue;
                }
            }
            return success;
        }
        /// <summary>
        /// Multiplication of the two complex signals in frequency domain, the second signal is complex conjugated.
        /// factor1 * conj(factor2)
        /// </summary>
        /// <param name="factor1">First complex input.</param> 
        /// <param name="factor2">Second complex input, output is multiplied by complex conjugation of it.</param> 
        /// <param name="product">Multiplication output.</param> 
        public bool MultiplyConj(Vecfun factor1, Vecfun factor2, ref Vecfun product)
        {
            bool success = true; //pass or fail evaluator
            if (factor1.GetLength != factor2.GetLength || factor1.GetLength != product.GetLength)
            {
                success = false;
            }
            else if (!LF_IsPowerOfTwo(factor1.GetLength))
            {
                success = false;
            }
            else
            {
                uint halfBufferLength = factor1.GetLength / 2;
                // DC is forced to zero, unlike in Multiply, so the DC offset is removed from the
                // estimate.
                product.array[0] = 0;
                product.array[halfBufferLength] = factor1.array[halfBufferLength] * factor2.array[halfBufferLength];
                float tempRealValue;
                for (uint i = 1; i < halfBufferLength; i++) //start at index of 1
                {   // the complex multiplication formula:
                    // (A + Bj)(C + Dj) = (AC + BD) + (AD - BC)j
                    tempRealValue = ((factor1.array[i] * factor2.array[i]) + (factor1.array[i + halfBufferLength] * factor2.array[i + halfBufferLength]));
                    product.array[i + halfBufferLength] = (factor1.array[i] * -factor2.array[i + halfBufferLength]) + (factor1.array[i + halfBufferLength] * factor2.array[i]);
                    product.array[i] = tempRealValue;
                }
                //zero out the lowest frequency bins
                int relativeMultiplausability = 150;
                int nyquistFreq = 16000;
                // Assumes a 16 kHz Nyquist frequency and clears the bins below about 150 Hz; for
                // N=2048 that is 150 * 2048 / 16000 = 19, which clears bins 1 to 18.
                int differenceIndex = relativeMultiplausability * (int)factor1.GetLength / nyquistFreq;
                for (uint i = 1; i < differenceIndex; i++)//start at index of 1
                {
                    product.array[i] = 0;
                    product.array[i + halfBufferLength] = 0;//negative frequencies, mirror
                }
            }
            return success;
        }
        /// <summary>
        /// Point-by-point normalization of the two complex signals.
        /// inputF/normalization
        /// </summary>
        /// <param name="inputF">Common signal.</param> 
        /// <param name="normalization">Normalization signal.</param> 
        /// <param name="eps">Normalization constant.</param> 
        /// <param name="outputF">Normalized output signal.</param> 
        public bool Normalize(Vecfun inputF, Vecfun normalization, float eps, ref Vecfun outputF)
        {
            bool success = true; //pass or fail evaluator
            if (!LF_IsPowerOfTwo(inputF.GetLength))
            {
                success = false;
            }
            else if (inputF.GetLength != ((normalization.GetLength - 1) * 2))
            {
                success = false;
            }
            else
            {
                uint halfBufferLength = inputF.GetLength / 2;
                // DC adds eps to its divisor like every other bin.
                outputF.array[0] = (float)((double)inputF.array[0] / (double)(normalization.array[0] + eps));
                outputF.array[halfBufferLength] = (float)((double)inputF.array[halfBufferLength] / (double)(normalization.array[halfBufferLength] + eps));
                for (uint i = 1; i < halfBufferLength; i++) //start at index of 1
                {                   //normal points divide, negative frequencies, divide with positive ones (normalization buffer only has positive frequencies)
                    outputF.array[i] = (float)((double)inputF.array[i] / (double)(normalization.array[i] + eps));
                    // The power buffer holds only positive frequencies, so each imaginary part is
                    // divided by the power of its own bin.
                    outputF.array[i + halfBufferLength] = (float)((double)inputF.array[i + halfBufferLength] / (double)(normalization.array[i] + eps));
                }
            }
            return success;
        }
        /// <summary>
        /// Returns the FFT length of the class instance.
        /// </summary> 
        public uint GetFFTLength
        {
            get
            {
                if (initialized)
                    return fftLength;
                else
                    return 0;
            }
        }
        private bool LF_IsPowerOfTwo(uint vectorLength)
        {
            bool retv = false;
            if (vectorLength < 2)
            {
                retv = false;
            }
            else if ((vectorLength & (vectorLength - 1)) != 0)
            {
                retv = false;
            }
            else
            {
                retv = true;
            }
            return retv;
        }
        private uint LF_NumberOfBitsNeeded(uint powerOfTwo)
        {
            uint i;
            if (powerOfTwo < 2)
            {
                i = 0;
            }
            else
            {
                for (i = 0; ; i++)
                {
                    // Looks for the lowest set bit and never stops for an input without one; this
                    // is reached only for inputs of 2 or more.
                    if ((powerOfTwo & (1 << (int)i)) != 0)
                        break;
                }
            }
            return i;
        }
        private uint LF_ReverseBits(uint index, uint numberOfBits)
        {
            uint iB, rev;
            for (iB = rev = 0; iB < numberOfBits; iB++)
            {
                rev = (rev << 1) | (index & 1);
                index = index >> 1;
            }
            return rev;
        }
        private double LF_IndexToFrequency(uint fftLength, uint index)
        {
            double frequency;
            if (index >= fftLength)
            {
                frequency = 0.0;
            }
            else if (index <= fftLength / 2)
            {
                frequency = index / ((double)fftLength);
            }
            else
            {
                frequency = -1.0 * (double)(fftLength - index) / fftLength;
            }
            return frequency;
        }
        private void LF_combinerealimag(Vecfun realIn, Vecfun imagIn, ref Vecfun packedOut)
        {
            uint halfSize = realIn.GetLength >> 1;
            packedOut.FloatCopy(halfSize + 1, 0, 0, realIn);
            packedOut.FloatCopy(halfSize - 1, halfSize + 1, 1, imagIn);
        }
        private void LF_extractrealimag(Vecfun complexIn, ref Vecfun realOut, ref Vecfun imagOut)
        {
            uint halfSize = complexIn.GetLength >> 1;
            realOut.FloatCopy(halfSize + 1, 0, 0, complexIn);
            // DC and Nyquist have no imaginary part in the packed form, so those two bins are set
            // to zero.
            imagOut.FloatSetValue(0.0f, 0);
            imagOut.FloatSetValue(0.0f, halfSize);
            imagOut.FloatCopy(halfSize - 1, 1, (halfSize + 1), complexIn);

            realOut.FloatFlip(halfSize - 1, halfSize + 1, 1, realOut);
            imagOut.FloatFlip(halfSize - 1, halfSize + 1, 1, imagOut);
            imagOut.FloatScale(halfSize - 1, halfSize + 1, -1.0f);
        }

    }
}
