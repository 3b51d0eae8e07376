using System;
using Zenrovio.Hia.Engineering;
using Zenrovio.Hia.Engineering.Firmware.Data;

namespace Zenrovio.Hia.Engineering.Firmware.Roxo
{
    /// <summary>
    /// Provides low level filtering capability.
    /// </summary>
    public class TdtFilt
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="numberOfCoefficients">Number of filter coefficients.</param>
        /// <param name="coefficientsIn">Array of filter coefficients.</param>
        public TdtFilt(UInt32 numberOfCoefficients, Vecfun coefficientsIn)
        {
            // A FIR filter of n taps needs n - 1 past samples. With zero coefficients no history
            // buffer is created, and FilterBlock will then fail on the null buffer.
            if (numberOfCoefficients >= 1)
            {
                inputBuffer = new Vecfun(numberOfCoefficients - 1);
            }
            coefficients = new Vecfun(numberOfCoefficients);
            // The coefficients are copied into a buffer owned by this filter, so later changes to
            // coefficientsIn do not alter it.
            coefficients.FloatCopy(numberOfCoefficients, 0, 0, coefficientsIn); 
        }
        
        /// <summary>
        /// Filter block of data using Finite Impulse Response (FIR) filter.
        /// </summary>
        /// <param name="input">Input array to be filtered.</param>
        /// <param name="output">Output array to receive filtered input.</param>
        public void FilterBlock(
            Vecfun input,
            ref Vecfun output)
        {
            // The filter runs against the old history before the history is updated. Reversing
            // these two lines would mix the current block into its own history.
            output.FloatFilterBufferArray(inputBuffer, input, coefficients);
            // The history carries over between calls, so consecutive blocks filter as one
            // continuous stream.
            inputBuffer.FloatUpdateBuffer(input);
        }

        /// <summary>
        /// Returns the length of the filter.
        /// </summary>
        public uint GetFilterLength
        {
            get { return coefficients.GetLength; }
        }

        /// <summary>
        /// Returns the coefficients of the filter.
        /// </summary>
        public Vecfun GetCoefficients
        {
            get { return coefficients; }
        }

        Vecfun coefficients;
        Vecfun inputBuffer;

        const float LC_SMOOTH_COEFFICIENT = 2.1e-5F;
    }

    /// <summary>
    /// Provides an array of Vecfun objects.
    /// </summary>
    public class VecfunMatrix
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="numberOfElements">Number of elements in each array element.</param>
        /// <param name="numberOfVecfunObject">Number of array elements.</param>
        public VecfunMatrix(uint numberOfElements, uint numberOfVecfunObject)
        {
            vecfunArray = new Vecfun[numberOfVecfunObject];
            // The counter is widened to long for the comparison with the uint count. Each element
            // gets its own Vecfun, so no two rows share storage.
            for (int i = 0; i < (long)numberOfVecfunObject; i++)
            {
                vecfunArray[i] = new Vecfun(numberOfElements);
            }
        }

        /// <summary>
        /// Provides access to the array of Vecfun objects.
        /// </summary>
        public Vecfun[] vecfunArray;        
    }
}
