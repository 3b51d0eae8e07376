using System.Linq;

namespace Zenrovio.Hia.Engineering.Instrument.Tatra
{
    /// <summary>
    /// deals with real and imaginary number arrays
    /// </summary>
    public class FunComplex
    {
        /// <summary>
        /// number of words per complex number
        /// </summary>
        public const int FUNCOMPLEX_REAL_IMAG = 2;

        /// <summary>
        /// The real array
        /// </summary>
        private float[] realArray;
        /// <summary>
        /// The imag array
        /// </summary>
        private float[] imagArray;

        /// <summary>
        /// Gets the length of the complex.
        /// </summary>
        /// <value>
        /// The length of the complex.
        /// </value>
        public uint GetComplexLength
        {
            get
            {
                // The real and imaginary arrays are always created with the same size, so the real
                // length stands for both.
                return (uint)realArray.Length;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FunComplex"/> class.
        /// </summary>
        /// <param name="numberOfElements">The number of elements.</param>
        public FunComplex(uint numberOfElements)
        {
            // Both arrays start at zero, so a new instance acts as silent history or an empty
            // accumulator.
            realArray = new float[numberOfElements];
            imagArray = new float[numberOfElements];
        }

        /// <summary>
        /// Multiplies the complex vectors and puts them into an output array.
        /// </summary>
        /// <param name="nElement">number of complex numbers to multiply</param>
        /// <param name="firstElement1">input index number 1</param>
        /// <param name="factor1">input array 1</param>
        /// <param name="firstElement2">input index number 2</param>
        /// <param name="factor2">input array 2</param>
        /// <param name="firstElementOut">output index number</param>
        public void ComplexMultiply(uint nElement, uint firstElement1, FunComplex factor1, uint firstElement2, FunComplex factor2, uint firstElementOut)
        {
            float re1, im1, re2, im2;

            for (uint element = 0; element < nElement; element++)
            {
                re1 = factor1.ComplexGetRealValue(element + firstElement1);
                re2 = factor2.ComplexGetRealValue(element + firstElement2);
                im1 = factor1.ComplexGetImagValue(element + firstElement1);
                im2 = factor2.ComplexGetImagValue(element + firstElement2);
                // This is (re1 + i im1)(re2 + i im2). For example, (1+2i)(3+4i) gives -5 + 10i.
                realArray[(int)(element + firstElementOut)] = re1 * re2 - im1 * im2;
                imagArray[(int)(element + firstElementOut)] = im1 * re2 + re1 * im2;
            }
        }

        /// <summary>
        /// Multiplies the and add.
        /// </summary>
        /// <param name="nElement">number of complex numbers to multiply</param>
        /// <param name="firstElement1">input index number 1</param>
        /// <param name="factor1">input array 1</param>
        /// <param name="firstElement2">input index number 2</param>
        /// <param name="factor2">input array 2</param>
        /// <param name="firstElementOut">output index number</param>
        public void ComplexMultiplyAdd(uint nElement, uint firstElement1, FunComplex factor1, uint firstElement2, FunComplex factor2, uint firstElementOut)
        {
            float re1, im1, re2, im2;

            for (uint element = 0; element < nElement; element++)
            {
                re1 = factor1.ComplexGetRealValue(element + firstElement1);
                re2 = factor2.ComplexGetRealValue(element + firstElement2);
                im1 = factor1.ComplexGetImagValue(element + firstElement1);
                im2 = factor2.ComplexGetImagValue(element + firstElement2);
                // Adds into the existing output rather than overwriting it, so the output slot
                // must already hold a start value.
                realArray[(int)(element + firstElementOut)] += re1 * re2 - im1 * im2;
                imagArray[(int)(element + firstElementOut)] += im1 * re2 + re1 * im2;
            }
        }

        /// <summary>
        /// Returns the real value at the specified index
        /// </summary>
        /// <param name="index">The index.</param>
        /// <returns></returns>
        public float ComplexGetRealValue(uint index)
        {
            float value = realArray[index];

            return value;
        }

        /// <summary>
        /// Returns the imaginary value at the specified index
        /// </summary>
        /// <param name="index">The index.</param>
        /// <returns></returns>
        public float ComplexGetImagValue(uint index)
        {
            float value = imagArray[index];

            return value;
        }

        /// <summary>
        /// Sets the realvalue.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="realValue">The real value.</param>
        public void ComplexSetRealValue(uint index, float realValue)
        {
            realArray[index] = realValue;
        }

        /// <summary>
        /// Sets the imaginary value.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="imagValue">The imaginary value.</param>
        public void ComplexSetImagValue(uint index, float imagValue)
        {
            imagArray[index] = imagValue;
        }

        /// <summary>
        /// Copies the specified complex.
        /// </summary>
        /// <param name="nElement">number of complex numbers to copy</param>
        /// <param name="firstElementSource">first element of the source</param>
        /// <param name="firstElementDestination">first element of the destination</param>
        /// <param name="source">The source.</param>
        public void ComplexCopy(uint nElement, uint firstElementSource, uint firstElementDestination, FunComplex source)
        {
            for (uint element = 0; element < nElement; element++)
            {
                // No bounds check beyond the arrays themselves. Source and destination may be the
                // same object, and a forward copy is correct only while the destination index is
                // at or below the source index.
                realArray[element + firstElementDestination] = source.ComplexGetRealValue(element + firstElementSource);
                imagArray[element + firstElementDestination] = source.ComplexGetImagValue(element + firstElementSource);
            }
        }

        //**********************************************************************
        // subroutine:	complex_real_scale
        // description:	scales the real part of an array of complex numbers by a real number
        // inputs:	    scale = the amount by which the real part is to be scaled
        //		        input = the beginning of the complex vector to be scaled
        // outputs:	    output = beginning of the scaled complex vector
        // inout:	    the real portion of the complex vector
        //**********************************************************************
        /// <summary>
        /// Scales the real.
        /// </summary>
        /// <param name="scale">The scale.</param>
        /// <param name="input">The input.</param>
        public void ComplexRealScale(float scale, FunComplex input)
        {
            // Walks this instance's length, so the input must be at least as long. Both the real
            // and imaginary parts are scaled.
            for (uint element = 0; element < this.GetComplexLength; element++)
            {
                realArray[element] = input.ComplexGetRealValue(element) * scale;
                imagArray[element] = input.ComplexGetImagValue(element) * scale;
            }
        }
    }

    /// <summary>
    /// Implements the Complex IIR Filter written for Tesla.
    /// </summary>
    public class ComplexIIRFilter
    {
        /// <summary>
        /// The b coefficients
        /// </summary>
        private FunComplex _bCoef;
        /// <summary>
        /// The a coefficients
        /// </summary>
        private FunComplex _aCoef;

        /// <summary>
        /// The b buffer
        /// </summary>
        private FunComplex _bBuffer;
        /// <summary>
        /// The a buffer
        /// </summary>
        private FunComplex _aBuffer;

        /// <summary>
        /// Initializes a new instance of the <see cref="ComplexIIRFilter"/> class.
        /// </summary>
        /// <param name="bCoef">The b coef.</param>
        /// <param name="aCoef">The a coef.</param>
        public ComplexIIRFilter(FunComplex bCoef, FunComplex aCoef)
        {
            // Copies the coefficients so that later changes to the caller's arrays do not alter
            // the filter.
            _bCoef = new FunComplex(bCoef.GetComplexLength);
            _bCoef.ComplexCopy(bCoef.GetComplexLength, 0, 0, bCoef);

            _aCoef = new FunComplex(aCoef.GetComplexLength);
            // Stores the a coefficients negated, so the feedback terms below are added rather than
            // subtracted.
            _aCoef.ComplexRealScale(-1.0f, aCoef);

            // Holds the last (number of b coefficients - 1) inputs from the previous block. There
            // must be at least one b coefficient, or the unsigned length wraps around.
            _bBuffer = new FunComplex(bCoef.GetComplexLength - 1);
            // Holds the last outputs, one slot per a coefficient, from the previous block.
            _aBuffer = new FunComplex(aCoef.GetComplexLength);
        }


        /// <summary>
        /// Processes the block.
        /// </summary>
        /// <remarks>
        ///    This is a block IIR filter ported from a "C" code module, fun_complex_iir_filter
        /// </remarks>
        /// <param name="inputSignal">The input signal.</param>
        /// <param name="outputSignal">The output signal.</param>
        public void ProcessBlock(FunComplex inputSignal, ref FunComplex outputSignal)
        {
            //make a copy of the output signal to work with which has the same dimensions of the output signal.
            FunComplex sum = new FunComplex(outputSignal.GetComplexLength);

            // outputSignal must be at least as long as inputSignal, or the writes into sum go out
            // of range.
            for (uint index = 0; index < inputSignal.GetComplexLength; index++)
            {
                //firstly calculate the numerator
                uint indexInCoef = 0;
                // The first term overwrites the slot, which resets sum[index] before the additions
                // that follow.
                sum.ComplexMultiply(1, index - indexInCoef, inputSignal, indexInCoef, _bCoef, index);

                for (indexInCoef = 1; indexInCoef < _bCoef.GetComplexLength; indexInCoef++)
                {
                    // This test keeps the unsigned index - indexInCoef from wrapping below zero.
                    if (indexInCoef <= index)
                    {
                        sum.ComplexMultiplyAdd(1, index - indexInCoef, inputSignal, indexInCoef, _bCoef, index);
                    }
                    else
                    {
                        // Takes older inputs from the previous block's history. For example, with
                        // 3 b coefficients the buffer length is 2; at index 0, coefficient 1 reads
                        // buffer[1] (the newest sample) and coefficient 2 reads buffer[0].
                        sum.ComplexMultiplyAdd(1, (_bBuffer.GetComplexLength + index - indexInCoef), _bBuffer, indexInCoef, _bCoef, index);
                    }
                }
                // Feedback pass: adds each stored output times its negated a coefficient.
                for (indexInCoef = 0; indexInCoef < _aCoef.GetComplexLength; indexInCoef++)
                {
                    // Reads outputs already produced in this block from sum itself, so the order
                    // of index matters.
                    if (indexInCoef < index)
                    {
                        sum.ComplexMultiplyAdd(1, index - 1 - indexInCoef, sum, indexInCoef, _aCoef, index);
                    }
                    else
                    {
                        // Falls back to outputs from the previous block. For example, at index 0
                        // with coefficient 0, it reads aBuffer[length - 1], the last output of the
                        // previous block.
                        sum.ComplexMultiplyAdd(1, (_aBuffer.GetComplexLength + index - 1 - indexInCoef), _aBuffer, indexInCoef, _aCoef, index);
                    }
                }
            }

            //fill the buffer with data from the input signal
            if (inputSignal.GetComplexLength >= _bBuffer.GetComplexLength)
                _bBuffer.ComplexCopy(_bBuffer.GetComplexLength, inputSignal.GetComplexLength - _bBuffer.GetComplexLength, 0, inputSignal);
            else
            {
                uint bufferIndex;
                // The block is shorter than the history, so only this many old samples are kept.
                bufferIndex = _bBuffer.GetComplexLength - inputSignal.GetComplexLength;
                // Shifts the newest old samples to the front. This is an in-place forward copy,
                // and it is correct because the destination index is lower than the source index.
                // For example, with a buffer of 4 and an input of 3, buffer[3] moves to buffer[0].
                _bBuffer.ComplexCopy(bufferIndex, _bBuffer.GetComplexLength - bufferIndex, 0, _bBuffer);
                // The whole block then fills the tail, so the buffer ends with the newest sample.
                _bBuffer.ComplexCopy(inputSignal.GetComplexLength, 0, (_bBuffer.GetComplexLength - inputSignal.GetComplexLength), inputSignal);
            }

            // Same history update for the outputs, so feedback continues across blocks.
            if (inputSignal.GetComplexLength >= _aBuffer.GetComplexLength)
                _aBuffer.ComplexCopy(_aBuffer.GetComplexLength, inputSignal.GetComplexLength - _aBuffer.GetComplexLength, 0, sum);
            else
            {
                uint bufferIndex;

                // Number of older outputs to keep when the block is shorter than the history.
                bufferIndex = _aBuffer.GetComplexLength - inputSignal.GetComplexLength;
                _aBuffer.ComplexCopy(bufferIndex, _aBuffer.GetComplexLength - bufferIndex, 0, _aBuffer);

                _aBuffer.ComplexCopy(inputSignal.GetComplexLength, 0, (_aBuffer.GetComplexLength - inputSignal.GetComplexLength), sum);
            }
            // Copies out the full output length, so any slots past the input length hold zeros.
            outputSignal.ComplexCopy(outputSignal.GetComplexLength, 0, 0, sum);
        }
    }
}
