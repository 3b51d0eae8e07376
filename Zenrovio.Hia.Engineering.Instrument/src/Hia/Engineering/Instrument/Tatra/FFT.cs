using System;
using System.Linq;

using Zenrovio.Hia.Engineering.Firmware.Tatra;
namespace Zenrovio.Hia.Engineering.Instrument.Tatra
{
    /// <summary>
    /// A radix-2 decimation-in-time FFT with twiddle tables built for one power-of-two length. The
    /// helpers use a packed real-spectrum layout: [0..N/2] hold real parts and [N/2+1..N-1] hold
    /// the imaginary parts of bins 1..N/2-1.
    /// </summary>
    public class FFT
    {
        #region Public Methods

        /// <summary>
        /// Class definition for FFT and inverse FFT processing. Call ProcessBlock() method to inplace evaluate FFT.
        /// Two supportive calculation mehods CalcPower() and Multiply() are included to calculate power and 
        /// multiply two complex vector.
        /// </summary>
        /// <param name="fftLengthIn">FFT length must be power of 2</param>
        public FFT(uint fftLengthIn)
        {
            // A non-power-of-two length leaves initialized false, and ProcessBlock will then size
            // itself from each call's input.
            initialized = LF_Init(fftLengthIn);
        }

        /// <summary>
        /// FFT call checks for valid lengths, bit reversal and precalculations for "more speed"
        /// Any other length to power of 2 is invalid and FFT will not be calculated
        /// </summary>
        /// <param name="fftLengthIn">data array length must be a power of 2</param>
        private bool LF_Init(uint fftLengthIn)
        {
            //copy length
            fftLength = fftLengthIn;
            uint numBitsNeeded;
            bool isInitializationSuccess = true;
            if (!LF_IsPowerOfTwo(fftLength))
            {
                isInitializationSuccess = false;
            } // other wise, it must be a power of two
            else
            {
                // The 1/N factor is applied only after an inverse transform; for N = 8 it is
                // 0.125.
                inverseFftLength = 1.0f / (float)fftLength;
            }
            // calculate number of bits needed for fft length
            numBitsNeeded = LF_NumberOfBitsNeeded(fftLength);
            // Zero bits means the length was below 2, so no transform stages can be built.
            if (numBitsNeeded == 0)
            {
                isInitializationSuccess = false;
            }
            // create bit reversal table
            reversalBitIndex = new uint[fftLength]; // allocating the table
            for (uint i = 0; i < fftLength; i++)
            {
                reversalBitIndex[i] = LF_ReverseBits(i, numBitsNeeded);
            }
            // create fft stride lookup table
            inverseBlockSize = new double[numBitsNeeded];
            uint currentStride;
            uint index = 0;
            // One entry is made per stage, holding 1/stride. For N = 8 the values are 1/2, 1/4 and
            // 1/8.
            for (currentStride = 2; currentStride <= fftLength && index < numBitsNeeded; currentStride <<= 1)
            {
                inverseBlockSize[index] = 1.0 / currentStride;
                index++;
            }
            return isInitializationSuccess;
        }

        /// <summary>
        /// Processes blocks of data of the right length.  They are transformed in place. The application writer is responsible 
        /// for ensuring that the data is complex and of the right length
        /// implements a radix-2 in-place, decimation-in-time FFT
        /// </summary>
        /// <param name="inverseTransformIn">bool flag indicating FFT or inverse FFT</param>
        /// <param name="realIn">input real vector of length fftLength</param>
        /// <param name="imagIn">input imaginary vector of length fftLength</param>
        /// <param name="realOut">FFT real result</param>
        /// <param name="imagOut">FFT imaginary result</param>
        /// <returns></returns>

        public bool ProcessBlock(bool inverseTransformIn, Vecfun realIn, Vecfun imagIn, ref Vecfun realOut, ref Vecfun imagOut)
        {
            // error flagging and other convenience variables
            bool isSuccessfulCall = true;
            // variable flagging intialization process
            bool isLengthOnCall = true;

            // The twiddle factors come from a cosine recurrence instead of calling sin or cos per
            // butterfly.
            uint n, localStride, stride, j, jPrime, k, vectorLength, blockIndex;
            int iPrime = 0;
            uint setResult = 0;
            double[] r = new double[3], i = new double[3];
            double tmpReal, tmpImag, phaseAngleNumerator = -2.0f * 3.14159265358979323846f, angle;

            // intermediate results go here
            float[] realTemp = null, imagTemp = null;

            // setup convenience variables and initialize error flags
            vectorLength = realIn.GetLength;
            // Scratch buffers are sized from realIn; for that reason, the bit-reversed writes
            // below rely on realIn being fftLength long.
            realTemp = new float[vectorLength];
            imagTemp = new float[vectorLength];

            // object has not been initialized
            if (initialized == false)
            {
                // initialize with the vector length (1st input vector)
                if (LF_Init(vectorLength))
                {
                    isSuccessfulCall = true;
                }
                else
                {
                    isSuccessfulCall = false;
                }
                // initialization only holds for this call
                isLengthOnCall = false;
            }
            else // already initialized
            {
                // check the vector length against initialized and if not okay return
                if (vectorLength != fftLength)
                {
                    isSuccessfulCall = false;
                }
            }
            // An imagIn of length 0 means real input, in which case the imaginary scratch stays
            // zero.
            if (imagIn.GetLength != fftLength && imagIn.GetLength != 0)
            {
                isSuccessfulCall = false;
            }
            //output vector check
            if (realOut.GetLength != fftLength)
            {
                isSuccessfulCall = false;
            }
            // imag
            if (imagOut.GetLength != fftLength)
            {
                isSuccessfulCall = false;
            }

            // is this forward or inverse direction
            if (inverseTransformIn == true)
            {
                // The forward transform uses exp(-j2πk/N) and the inverse uses exp(+j2πk/N).
                phaseAngleNumerator = 2.0 * 3.14159265358979323846f;
            }

            // move data into bit reversed order
            if (imagIn.GetLength == 0)// real only input, imag stays zero
            {
                if (isSuccessfulCall != false)
                {
                    for (uint ii = 0; ii < fftLength; ii++)
                    {
                        realTemp[reversalBitIndex[ii]] = realIn.array[ii];
                    }
                }
            }
            else if (isSuccessfulCall != false)
            {
                for (uint ii = 0; ii < fftLength; ii++)
                {
                    realTemp[reversalBitIndex[ii]] = realIn.array[ii];
                    imagTemp[reversalBitIndex[ii]] = imagIn.array[ii];
                }
            }

            // if no error is flagged
            if (isSuccessfulCall == true)
            {
                // outer loop executes log2(length) times
                localStride = 1;
                blockIndex = 0;
                for (stride = 2; stride <= fftLength; blockIndex++)
                {
                    angle = phaseAngleNumerator * inverseBlockSize[blockIndex];
                    double sinAngle = Math.Sin(-2.0 * angle);
                    double kSinAngle = Math.Sin(-angle);
                    double kCosAngle = Math.Cos(-2.0 * angle);
                    double cosAngle = Math.Cos(-angle);
                    double tempAngle = 2.0 * cosAngle;
                    r[0] = 0.0f;
                    i[0] = 0.0f;
                    for (n = 0; n < fftLength; n += stride)
                    {
                        r[2] = kCosAngle;
                        r[1] = cosAngle;
                        i[2] = sinAngle;
                        i[1] = kSinAngle;
                        j = n;
                        for (k = 0; k < localStride; k++)
                        {
                            // The recurrence x[n] = 2cos(a)x[n-1] - x[n-2] is seeded so that its
                            // first output is cos(0) = 1 and sin(0) = 0, giving twiddle k·angle at
                            // step k.
                            r[0] = tempAngle * r[1] - r[2];
                            r[2] = r[1];
                            r[1] = r[0];
                            i[0] = tempAngle * i[1] - i[2];
                            i[2] = i[1];
                            i[1] = i[0];
                            jPrime = j + localStride;
                            iPrime = (int)jPrime;
                            tmpReal = r[0] * realTemp[iPrime] - i[0] * imagTemp[iPrime];
                            tmpImag = r[0] * imagTemp[iPrime] + i[0] * realTemp[iPrime];
                            // The lower output must be written before realTemp[j] is updated,
                            // because it reads the original value.
                            realTemp[jPrime] = realTemp[j] - (float)tmpReal;
                            imagTemp[jPrime] = imagTemp[j] - (float)tmpImag;
                            realTemp[j] += (float)tmpReal;
                            imagTemp[j] += (float)tmpImag;
                            j++;
                        } // k loop

                    } // n loop
                    localStride = stride;
                    stride <<= 1;
                } // block loop
                             
                // write to output vectors
                realOut.FloatSet(realTemp, fftLength, ref setResult);
                imagOut.FloatSet(imagTemp, fftLength, ref setResult);

                // if inverse scale
                if (inverseTransformIn == true)
                {
                    realOut.FloatScale(fftLength, 0, inverseFftLength);
                    imagOut.FloatScale(fftLength, 0, inverseFftLength);
                }
            }
            // This restores the uninitialised state when the length was adopted only for this
            // call.
            if (isLengthOnCall == false)
            {
                initialized = false;
            }
            return isSuccessfulCall;
        }

        /// <summary>
        /// Class definition self-contained real input complex output FFT 
        /// </summary>
        /// <param name="realIn"></param>
        /// <param name="complexOut"></param>
        /// <returns></returns>
        public bool RealInputFFT(Vecfun realIn, ref Vecfun complexOut)
        {
            bool returnValue;

            // imaginaryIn receives the imaginary output and so must be N long, while imaginaryIn2
            // of length 0 marks the input as real-only.
            Vecfun imaginaryIn = new Vecfun(realIn.GetLength);
            Vecfun imaginaryIn2 = new Vecfun(0);
            returnValue = ProcessBlock(false, realIn, imaginaryIn2, ref complexOut, ref imaginaryIn);

            // The result is packed in place: bins 0..N/2 are real and slots N/2+1..N-1 hold the
            // imaginary parts of bins 1..N/2-1.
            LF_combinerealimag(complexOut, imaginaryIn, ref complexOut);
            return returnValue;
        }

        /// <summary>
        /// Class definition for complex to real inverse FFT
        /// </summary>
        /// <param name="complexInput"></param>
        /// <param name="realOutput"></param>
        /// <returns></returns>
        public bool complex2realIFFT(Vecfun complexInput, ref Vecfun realOutput)
        {
            // Unpacks the packed spectrum into full N-point real and imaginary vectors with
            // Hermitian symmetry, so the inverse yields a real signal. The imaginary result is
            // discarded.
            Vecfun realPart = new Vecfun(complexInput.GetLength);
            Vecfun imagPart = new Vecfun(complexInput.GetLength);
            Vecfun imagOut = new Vecfun(complexInput.GetLength);

            LF_extractrealimag(complexInput, ref realPart, ref imagPart);
            bool returnValue = ProcessBlock(true, realPart, imagPart, ref realOutput, ref imagOut);
            return returnValue;
        }

        /// <summary>
        /// Calculates the power vector of a real N-point FFT
        /// </summary>
        /// <param name="inF"></param>
        /// <param name="power"></param>
        /// <returns></returns>
        public bool CalcPower(Vecfun inF, ref Vecfun power)
        {
            bool returnValue = true;
            if (!LF_IsPowerOfTwo(inF.GetLength))
            {
                returnValue = false;
            }
            else if (power.GetLength < (inF.GetLength / 2 + 1))
            {
                returnValue = false;
            }
            else
            {
                // For N = 8, power[0..4] = re², and power[1..3] gains im² taken from slots 5..7.
                // Bins 0 and N/2 have no imaginary part.
                uint halfLength = inF.GetLength >> 1;
                Vecfun imagSquare = new Vecfun(halfLength - 1);
                power.FloatPower((halfLength + 1), 0, inF);
                imagSquare.FloatPower(halfLength - 1, halfLength + 1, inF); // distinguished 2:round(length(inF)/2)(inF.^2)
                power.FloatAccumulation(halfLength - 1, 1, 0, imagSquare); // accumulates 2:round(length(inF)/2)(imag)
            }
            return returnValue;
        }

        /// <summary>
        /// Points to point multipication of two complex arrays
        /// </summary>
        /// <param name="factor1"></param>
        /// <param name="factor2"></param>
        /// <param name="product"></param>
        /// <returns></returns>
        public bool Multiply(Vecfun factor1, Vecfun factor2, ref Vecfun product)
        {
            bool returnValue = true;
            float tmp;
            if (factor1.GetLength != factor2.GetLength || factor1.GetLength != product.GetLength)
            {
                returnValue = false;
            }
            else if (!LF_IsPowerOfTwo(factor1.GetLength))
            {
                returnValue = false;
            }
            else
            {
                // Bins 0 and N/2 are purely real, so they need a single product. Every other bin
                // uses (a+jb)(c+jd) with the parts split across the halves.
                uint halfLength = factor1.GetLength / 2;
                product.array[0] = factor1.array[0] * factor2.array[0];
                product.array[halfLength] = factor1.array[halfLength] * factor2.array[halfLength];
                for (uint i = 1; i < halfLength; i++)
                {
                    tmp = factor1.array[i] * factor2.array[i] - factor1.array[i + halfLength] * factor2.array[i + halfLength];
                    product.array[i + halfLength] = factor1.array[i] * factor2.array[i + halfLength] + factor1.array[i + halfLength] * factor2.array[i];
                    // tmp holds the real part, so the imaginary part can be computed from the
                    // unchanged inputs first.
                    product.array[i] = tmp;
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Multiply on with conjuciated another
        /// </summary>
        /// <param name="factor1"></param>
        /// <param name="factor2"></param>
        /// <param name="product"></param>
        /// <returns></returns>
        public bool MultiplyConj(Vecfun factor1, Vecfun factor2, ref Vecfun product)
        {
            bool returnValue = true;
            if (factor1.GetLength != factor2.GetLength || factor1.GetLength != product.GetLength)
            {
                returnValue = false;
            }
            else if (!LF_IsPowerOfTwo(factor1.GetLength))
            {
                returnValue = false;
            }
            else
            {
                uint halfLength = factor1.GetLength / 2;
                // The DC bin is forced to zero rather than formed from the product.
                product.array[0] = (float)0.0;
                product.array[halfLength] = factor1.array[halfLength] * factor2.array[halfLength];
                float tmp;
                for (uint i = 1; i < halfLength; i++)
                {
                    tmp = factor1.array[i] * factor2.array[i] + factor1.array[i + halfLength] * factor2.array[i + halfLength];
                    product.array[i + halfLength] = factor1.array[i] * (-factor2.array[i + halfLength]) + factor1.array[i + halfLength] * factor2.array[i];
                    product.array[i] = tmp;
                }

                int gtFrequency = 150;
                int maxFrequency = 8000 * 2;
                // This zeroes bins below 150 Hz at an assumed 16 kHz sample rate. For N = 512 the
                // cutoff is 150·512/16000 = 4 (integer), so bins 1 to 3 are cleared.
                int cutOffFrequency = gtFrequency * (int)factor1.GetLength / maxFrequency;
                for (uint j = 1; j < cutOffFrequency; j++)
                {
                    product.array[j] = (float)0.0;
                    product.array[j + halfLength] = (float)0.0;
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Given beamformed signal vector of norm b = abs(1/M * wh X)
        /// returns its DFT as complex vector and its original magnitude.
        /// Original magnitude stored as real part of output vector.
        /// </summary>
        /// <param name="inputF"></param>
        /// <param name="normalization"></param>
        /// <param name="eps"></param>
        /// <param name="outputF"></param>
        /// <returns></returns>
        public bool Normalize(Vecfun inputF, Vecfun normalization, float eps, ref Vecfun outputF)
        {
            bool returnValue = true;
            if (!LF_IsPowerOfTwo(inputF.GetLength))
            {
                returnValue = false;
            }
            else if (inputF.GetLength != (normalization.GetLength - 1) * 2)
            {
                returnValue = false;
            }
            else
            {
                uint halfLength = inputF.GetLength / 2;
                // The DC bin adds eps to its divisor like every other bin.
                outputF.array[0] = inputF.array[0] / (normalization.array[0] + eps);
                outputF.array[halfLength] = inputF.array[halfLength] / (normalization.array[halfLength] + eps);
                for (uint i = 1; i < halfLength; i++)
                {
                    outputF.array[i] = inputF.array[i] / (normalization.array[i] + eps);
                    // The real and imaginary parts of a bin share the same magnitude divisor.
                    outputF.array[i + halfLength] = inputF.array[i + halfLength] / (normalization.array[i] + eps);
                }
            }
            return returnValue;
        }
        public uint GetFFTLength
        {
            get
            {
                if (initialized)
                {
                    return fftLength;
                }
                else
                {
                    return 0;
                }
            }
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// checks for power of two for an input value
        /// </summary>
        /// <param name="vectorLength"></param>
        /// <returns></returns>
        private bool LF_IsPowerOfTwo(uint vectorLength)
        {
            bool returnValue = false;

            // Lengths 0 and 1 are rejected, so every transform needs at least 2 points.
            if (vectorLength < 2)
            {
                returnValue = false; // zero is not a power of two, nor is one
            }
            else
            {
                // test for power of two via AND'ing with one less than itself
                if ((vectorLength & (vectorLength - 1)) != 0)
                {
                    returnValue = false;
                }
                else
                {
                    returnValue = true;
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Figure out the lowest power of 2 for a value
        /// </summary>
        /// <param name="powerOfTwo"></param>
        /// <returns></returns>
        private uint LF_NumberOfBitsNeeded(uint powerOfTwo)
        {
            uint index = 0;
            if (powerOfTwo < 2)
            {
                index = 0; // special case of 1 bit
            }
            else
            {
                // loop creates a bit mask that increases in value until it reaches a position that
                // ands to non-zero, at which point the bit position represents the power of two
                for (index = 0; (powerOfTwo & (1 << (int)index)) == 0; index++)
                {

                }
            }
            return index;
        }


        /// <summary>
        /// bit reversal routine used by the FFT algorithm
        /// </summary>
        /// <param name="index"></param>
        /// <param name="numberOfBits"></param>
        /// <returns></returns>
        private uint LF_ReverseBits(uint index, uint numberOfBits)
        {
            uint n, r;
            for (n = r = 0; n < numberOfBits; n++)
            {
                // For 3 bits, index 1 (001) becomes 4 (100).
                r = (r << 1) | (index & 0x0001);
                index = index >> 1;
            }
            return r;
        }

        /// <summary>
        /// converts from an fft index to a normalized frequency (0 to 1.0)
        /// </summary>
        /// <param name="fftLength"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        private double LF_IndexToFrequency(uint fftLength, uint index)
        {
            double frequency = 0.0;
            if (index >= fftLength)
            {
                frequency = 0.0;
            }
            else if (index <= fftLength / 2)
            {
                frequency = (double)index / (double)fftLength;
            }
            else
            {
                // Indices above N/2 map to negative frequencies; for N = 8, index 6 gives -0.25.
                frequency = (-(double)(fftLength - index)) / (double)(fftLength); // note sign change
            }
            return frequency;
        }

        // reconstructed from real and imag
        private void LF_combinerealimag(Vecfun realIn, Vecfun imagIn, ref Vecfun out1)
        {
            uint halfLength = realIn.GetLength >> 1;
            out1.FloatCopy(halfLength + 1, 0, 0, realIn);
            // Imaginary parts of bins 1..N/2-1 are placed after the real block, starting at slot
            // N/2+1.
            out1.FloatCopy(halfLength - 1, halfLength + 1, 1, imagIn);
        }

        // extract the real part and image part from a complex plane value
        private void LF_extractrealimag(Vecfun complexIn, ref Vecfun realOut, ref Vecfun imagOut)
        {
            uint halfLength = complexIn.GetLength >> 1;

            realOut.FloatCopy(halfLength + 1, 0, 0, complexIn);

            imagOut.FloatSetValue((float)0.0, 0);
            
            imagOut.FloatSetValue((float)0.0, halfLength);

            imagOut.FloatCopy(halfLength - 1, 1, halfLength + 1, complexIn);

            // This mirrors bins 1..N/2-1 into N/2+1..N-1. The imaginary parts are then negated, so
            // the upper half holds the complex conjugates.
            realOut.FloatFlip(halfLength - 1, halfLength + 1, 1, realOut);

            imagOut.FloatFlip(halfLength - 1, halfLength + 1, 1, imagOut);

            imagOut.FloatScale(halfLength - 1, halfLength + 1, -1);
        }

        #endregion

        #region Private Definitions
        private const double ANGLE_NUMERATOR = 2.0f * 3.14159265358979323846f;
        #endregion

        #region PrivateVariables
        private bool initialized;
        private float inverseFftLength;
        private uint fftLength;
        private uint[] reversalBitIndex;
        private double[] inverseBlockSize;


        #endregion
    }
}
