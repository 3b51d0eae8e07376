using System;
using System.Collections.Generic;
using Zenrovio.Hia.Engineering.Firmware.Memory;


namespace Zenrovio.Hia.Engineering.Firmware.Tatra
{
    /// <summary>
    ///   Contains a real valued vector of specified length.
    /// </summary>
    public partial class Vecfun
    {
        #region Fields

        /// <summary>
        ///   Values of the vector.
        /// </summary>
        public readonly float[] array;

        private const float LC_EPSILON = 1e-12f;
        private const float LC_DIFF_EPSILON = 1e-05f;

        #endregion Fields

        #region Constructors

        /// <summary>
        ///   Create a vector of desired length.
        /// </summary>
        /// <param name="numberOfElements">Length of the desired vector.</param>
        public Vecfun(uint numberOfElements)
        {
            // The length is fixed here: array is readonly, so its reference never changes, though
            // its elements can.
            this.array = new float[numberOfElements];
        }

        /// <summary>
        ///   Copy constructor that creates an instance of this object
        /// and initialize its values to the values of the passed array.
        /// </summary>
        /// <param name="numberOfElements"></param>
        /// <param name="array1"></param>
        public Vecfun(uint numberOfElements, float[] array1)
        {
            this.array = new float[numberOfElements];
            // Copies only what both sides hold. Any remaining elements keep the zero that new
            // float[] gives.
            for (uint element = 0; element < Math.Min(numberOfElements, array1.Length); element++)
            {
                this.array[element] = array1[element];
            }
        }

        /// <summary>
        /// Copy constructor that creates an instance of this object and initialize its values to the
        /// values of the passed double array.
        /// </summary>
        public Vecfun(uint numberOfElements, double[] array1)
        {
            this.array = new float[numberOfElements];
            // Copies only what both sides hold, narrowing each double to float. Any remaining
            // elements stay zero.
            for (uint element = 0; element < Math.Min(numberOfElements, array1.Length); element++)
            {
                this.array[element] = (float)array1[element];
            }
        }

        /// <summary>
        ///   Copy constructor that creates an instance of this object
        ///   and initializes itself to the passed vector.
        /// </summary>
        /// <param name="input">This instance will have the same values as this passed.</param>
        public Vecfun(Vecfun input)
        {
            this.array = new float[input.GetLength];
            // A new array is allocated, so later changes to input do not show here.
            this.FloatCopy(input.GetLength, 0, 0, input);
        }

        #endregion Constructors


        #region Public Properties

        /// <summary>
        ///   Gets the number of elements in the vector object.
        /// </summary>
        public uint GetLength
        {
            get { return (uint)this.array.Length; }
        }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        ///   Set the vector values for this instance
        ///   to the the values of the passed array.  The array
        /// is truncated if the number of elements passed is less
        /// than the max length of this instance.  And any extra elements
        /// of this vector are set to zero to fill the rest of vector. 
        /// If the passed array is longer than vector length, this
        /// method will copy nothing.
        /// </summary>
        /// <param name="arrayIn">This array's values are copied to this instance's array.</param>
        /// <param name="numberOfElements">Tells TatraTestbench how many values in the array are to
        /// be copied to this instance's array.</param>
        /// <param name="numberOfElementsSet">Returns the number of values copied to this instance's array.</param>
        public void FloatSet(float[] arrayIn, uint numberOfElements, ref uint numberOfElementsSet)
        {
            if (numberOfElements <= Math.Min(this.GetLength, arrayIn.Length))
            {
                for (int element = 0; element < numberOfElements; element++)
                {
                    this.array[element] = arrayIn[element];
                }
                numberOfElementsSet = numberOfElements;
            }
            else
            {
                numberOfElementsSet = 0;
            }
            // The tail after the copied part is zeroed. When the request is rejected the count is
            // 0, so the whole vector is cleared. Example: length 8 with 5 copied zeros elements
            // 5..7.
            this.FloatZero(this.GetLength - numberOfElementsSet, numberOfElementsSet);
        }

        /// <summary>
        /// Set the vector values for this instance variable to the values of the passed array. The array is truncated at
        /// the number of elements passed in the second parameter. The second parameter should always be equal to or
        /// less than this instance vector's max length. Any extra elements of this vector are set to zero to fill the
        /// rest of vector. If the passed array is longer than vector length, this method will copy nothing and return
        /// number of elements set to be zero.
        /// </summary>
        public void DoubleSet(double[] arrayIn, uint numberOfElements, uint firstElement, ref uint numberOfElementsSet)
        {
            if (numberOfElements <= Math.Min(this.GetLength, arrayIn.Length - firstElement))
            {
                for (int element = 0; element < numberOfElements; element++)
                {
                    this.array[element] = (float)arrayIn[element + firstElement];
                }
                numberOfElementsSet = numberOfElements;
            }
            else
            {
                numberOfElementsSet = 0;
            }
            // As in FloatSet, the tail is zeroed, or the whole vector when nothing was copied.
            this.FloatZero(this.GetLength - numberOfElementsSet, numberOfElementsSet);
        }

        /// <summary>
        /// Set the vector values for this instance variable to the values of the passed array. The array is truncated at
        /// the number of elements passed in the second parameter. The second parameter should always be equal to or
        /// less than this instance vector's max length. Any extra elements of this vector are set to zero to fill the
        /// rest of vector. If the passed array is longer than vector length, this method will copy nothing and return
        /// number of elements set to be zero.
        /// </summary>
        public void IntSet(int[] arrayIn, uint numberOfElements, uint firstElement, ref uint numberOfElementsSet)
        {
            if (numberOfElements <= Math.Min(this.GetLength, arrayIn.Length - firstElement))
            {
                for (int element = 0; element < numberOfElements; element++)
                {
                    this.array[element] = arrayIn[element + firstElement];
                }
                numberOfElementsSet = numberOfElements;
            }
            else
            {
                numberOfElementsSet = 0;
            }
            // As in FloatSet, the tail is zeroed, or the whole vector when nothing was copied.
            this.FloatZero(this.GetLength - numberOfElementsSet, numberOfElementsSet);
        }

        /// <summary>
        /// Copies the vector values to the passed array. The vector values are truncated at the number of elements
        /// passed to this method. If the requested elements exceed the max length of this vector, this method will not copy
        /// anything but zero out all elements the passed array will contain.
        /// </summary>
        /// <param name="arrayOut">Array to which TatraTestbench will write here. This array should have its size set properly. 
        /// Otherwise, this method will not do anything at all.</param>
        /// <param name="numberOfElements">Number of element from this vector to write to the passed array.</param>
        /// <param name="numberOfElementsGet">Returns how many elements are actually written to the passed array.</param>
        public void FloatGet(ref float[] arrayOut, uint numberOfElements, ref uint numberOfElementsGet)
        {
            if (numberOfElements <= Math.Min(this.GetLength, (uint)arrayOut.Length))
            {
                for (uint element = 0; element < numberOfElements; element++)
                {
                    arrayOut[element] = this.array[element];
                }
                numberOfElementsGet = numberOfElements;
            }
            else
            {
                numberOfElementsGet = 0;
            }

            // arrayOut is zeroed past the copied count, and entirely when the request was
            // rejected.
            for (uint element = numberOfElementsGet; element < (uint)arrayOut.Length; element++)
            {
                arrayOut[element] = 0;
            }

        }

        /// <summary>
        /// Copies the a range of vector values to the passed array. The vector values are truncated at the number of elements
        /// passed to this method starting at first element. If the requested elements exceed the max length of this vector,
        /// this method will not copy anything but zero out all elements the passed array will contain.
        /// </summary>
        /// <param name="arrayOut">Array to which TatraTestbench will write here. This array should have its size set properly. 
        /// Otherwise, this method will not do anything at all.</param>
        /// <param name="numberOfElements">Number of element from this vector to write to the passed array.</param>
        /// <param name="firstElement">First element in this vector to write out to the passed array.</param>
        /// <param name="numberOfElementsGet">Returns how many elements are actually written to the passed array.</param>
        public void DoubleGet(ref double[] arrayOut, uint numberOfElements, uint firstElement, ref uint numberOfElementsGet)
        {
            if (firstElement <= this.GetLength && numberOfElements <= Math.Min(this.GetLength - firstElement, (uint)arrayOut.Length))
            {
                for (uint element = 0; element < numberOfElements; element++)
                {
                    arrayOut[element] = this.array[element + firstElement];
                }
                numberOfElementsGet = numberOfElements;
            }
            else
            {
                numberOfElementsGet = 0;
            }

            // arrayOut is zeroed past the copied count, and entirely when the request was
            // rejected.
            for (uint element = numberOfElementsGet; element < (uint)arrayOut.Length; element++)
            {
                arrayOut[element] = 0.0;
            }
        }

        /// <summary>
        /// Copies a range of vector elements to a different area of the vector. The operation is controlled by passing a first element
        /// and a number of elements in the source vector to be copied to a specified element spot in this vector. Everything is bound 
        /// checked to make sure nothing goes out of bounds.
        /// </summary>
        /// <param name="numberOfElements">Number of elements to copy.</param>
        /// <param name="firstElementDestination">Starting element position in vector to copy to.</param>
        /// <param name="firstElementSource">Starting element position in vector to copy from.</param>
        public void FloatMove(uint numberOfElements, uint firstElementDestination, uint firstElementSource)
        {
            if ((numberOfElements + Math.Max(firstElementDestination, firstElementSource)) > this.GetLength)
            {
                // Overlap
                numberOfElements = this.GetLength - Math.Max(firstElementDestination, firstElementSource);
            }

            // When the source lies above the destination, copying upward reads each source element
            // before any write reaches it. In the other case copying downward from the top end
            // does the same, so overlapping ranges in the same array are moved intact.
            if (firstElementSource > firstElementDestination)
            {
                // Overlap in the lower elements
                for (uint element = 0; element < numberOfElements; element++)
                {
                    this.array[element + firstElementDestination] = this.array[element + firstElementSource];
                }
            }
            else
            {
                // Overlap in the higher elements
                for (uint element = numberOfElements; element > 0; element--)
                {
                    this.array[element - 1 + firstElementDestination] = this.array[element - 1 + firstElementSource];
                }
            }
        }

        /// <summary>
        /// Sets vector element at a specific index to an input value.
        /// </summary>
        /// <param name="value">Value to set vector element to.</param>
        /// <param name="valueIndex">Index of the element to written.</param>
        public void FloatSetValue(float value, uint valueIndex)
        {
            // An index past the end is ignored silently.
            if (valueIndex < this.GetLength)
            {
                this.array[valueIndex] = value;
            }
        }

        /// <summary>
        /// Accumulates a value to vector element at a specific index.
        /// </summary>
        /// <param name="valueToAdd">Value to add to element.</param>
        /// <param name="index">Index of the element to be written.</param>
        public void Vecfun_FloatAccValue(float valueToAdd, uint index)
        {
            // An index past the end is ignored silently.
            if (index < this.GetLength)
            {
                this.array[index] += valueToAdd;
            }
        }

        /// <summary>
        ///   Copy data from source vector to this vector.
        /// </summary>
        /// <param name="numberOfElements">Tells TatraTestbench how many values
        /// to copy one vector to another.</param>
        /// <param name="firstElementDestination">In the destination vector (this vector),
        /// at what element index does the copying act begin.</param>
        /// <param name="firstElementSource">In the source vector (source),
        /// at what element index does the copying act begin.</param>
        /// <param name="source">The source vector</param>
        public void FloatCopy(uint numberOfElements, uint firstElementDestination, uint firstElementSource, Vecfun source)
        {
            // The count is clamped twice, first to the room left in this vector and then to what
            // the source still holds. Example: a destination of length 10 starting at 8 with a
            // request of 5 copies 2.
            uint numberOfElementsRemaining = Math.Min(numberOfElements + firstElementDestination, this.GetLength) - firstElementDestination;
            numberOfElementsRemaining = Math.Min(numberOfElementsRemaining + firstElementSource, source.GetLength) - firstElementSource;
            for (uint element = 0; element < numberOfElementsRemaining; element++)
            {
                this.array[element + firstElementDestination] = source.array[element + firstElementSource];
            }
        }

        /// <summary>
        ///   Scale a range of vector (beginning at firstElement) by a gain factor.
        /// </summary>
        /// <param name="numberOfElements">Tells TatraTestbench how many values in the vector are to be scaled</param>
        /// <param name="firstElement">In this vector, at what element index does the scaling act begin.</param>
        /// <param name="scale">Scale factor/gain that the values in this vector are to be multiplied by.</param>
        public void FloatScale(uint numberOfElements, uint firstElement, float scale)
        {
            // The end is clamped to GetLength, so a range running past the end scales only what
            // exists.
            for (uint element = Math.Min(numberOfElements + firstElement, this.GetLength), index = firstElement; index < element; index++)
            {
                this.array[index] *= scale;
            }
        }


        /// <summary>
        ///   Zeros-out a number of given elements of this vector starting at first element.
        /// </summary>
        /// <param name="numberOfElements">Tells TatraTestbench how many values in this 
        /// vector to be zero.</param>
        public void FloatZero(uint numberOfElements)
        {
            for (uint element = 0; element < Math.Min(numberOfElements, this.GetLength); element++)
            {
                this.array[element] = 0.0f;
            }
        }

        /// <summary>
        ///   Zeros-out a number of given elements of this vector starting at first element.
        /// </summary>
        /// <param name="numberOfElements">Tells TatraTestbench how many values in the source 
        /// vector are to be copied over to destination vector.</param>
        /// <param name="firstElement">In this vector, at what element index does the zeroing begin.</param>
        public void FloatZero(uint numberOfElements, uint firstElement)
        {
            // The end is clamped to GetLength, so callers can pass a count larger than what
            // remains.
            for (uint element = firstElement; element < Math.Min(numberOfElements + firstElement, this.GetLength); element++)
            {
                this.array[element] = 0.0f;
            }
        }

        /// <summary>
        /// Creates a number of random values. The seed value is kept outside of this method.
        /// </summary>
        /// <param name="numberOfElements">Tells TatraTestbench how many values in the source.</param>
        /// <param name="scale">Scale factor for the white noise.</param>
        /// <param name="seed">Seed of this random generator. This parameter is also used
        /// to return the seed used for then next call to this method.</param>
        public void FloatCreateNoise(uint numberOfElements, float scale, ref uint seed)
        {
            ulong localSeed = seed;
            int unIntNoise;

            // Writes from element 0 with no clamp, so numberOfElements must not exceed GetLength.
            for (uint floatNoiseElement = 0; floatNoiseElement < numberOfElements; floatNoiseElement++)
            {
                // Linear congruential step. Masking to the low 32 bits keeps the state within uint
                // range, so the value written back to seed stays exact.
                localSeed = localSeed * 1103515245 + 12345;
                localSeed = localSeed & 0xFFFFFFFF;
                localSeed = (uint)localSeed;
                // Bits 16..30 of the state give an integer from 0 to 32767. That integer is then
                // mapped to about -1..+1: 0 gives -1, and 32767 gives +1, before scaling.
                unIntNoise = (int)((localSeed >> 16) & 0x7FFF);
                this.array[floatNoiseElement] = (float)(((float)unIntNoise * (2.0f / 32767)) - 1) * scale;
            }
            // The seed is handed back so the next call continues the same sequence, and the same
            // starting seed always reproduces the same noise.
            seed = (uint)localSeed;
        }

        /// <summary>
        /// Copies part of the input buffer to the end of buffer and moves the other values down.
        /// Objectively this method does the following on an input vector m with an input block n:
        ///  m[][][][] <-- after the call this vector will have [n-3][n-2][n-1][n] moved over from the input.
        /// n[]
        /// </summary>
        /// <param name="inputBlock">Vecfun instance to take data from.</param>
        public void FloatUpdateBuffer(Vecfun inputBlock)
        {
            // A block longer than the buffer keeps only its newest samples: the last GetLength
            // elements of the block replace the whole buffer.
            if (inputBlock.GetLength > this.GetLength)
            {
                this.FloatCopy(this.GetLength, 0, inputBlock.GetLength - this.GetLength, inputBlock);
                return;
            }

            // The old contents must be shifted down before the new block is copied in, or the copy
            // would overwrite samples that still have to move. With a length 4 buffer and a length
            // 2 block, elements 2..3 move to 0..1, and then the block fills 2..3.
            this.FloatMove(this.GetLength - inputBlock.GetLength, 0, inputBlock.GetLength);
            this.FloatCopy(inputBlock.GetLength, this.GetLength - inputBlock.GetLength, 0, inputBlock);
        }

        /// <summary>
        ///   Multiplies two vecfun vectors together element by element.
        ///   This vector will contain the element-by-element
        ///   result of the multiplication act.
        /// </summary>
        /// <param name="numberOfElements">Tells TatraTestbench how many elements of the vectors are
        /// are to be multiplied together.</param>
        /// <param name="factor1">First vector factor that is multiplied by the second 
        /// factor and then new vector values are written to this vector.</param>
        /// <param name="factor2">Second vector factor that is multiplied by the first 
        /// factor and then new vector values are written to this vector.</param>
        public void FloatMultiply(uint numberOfElements, Vecfun factor1, Vecfun factor2)
        {
            numberOfElements = Math.Min(numberOfElements, factor1.GetLength);
            numberOfElements = Math.Min(numberOfElements, factor2.GetLength);
            numberOfElements = Math.Min(numberOfElements, this.GetLength);
            for (uint element = 0; element < numberOfElements; element++)
            {
                this.array[element] = factor1.array[element] * factor2.array[element];
            }
        }

        /// <summary>
        /// Performs the multiplication act of a matrix times a vector. The resultant vector
        /// is contained in this Vecfun object.
        /// </summary>
        /// <param name="inputMatrix">Matrix input.</param>
        /// <param name="inputVector">Vector input.</param>
        public void FloatMultiplyMatrixTimesVector(VecfunMatrix inputMatrix, Vecfun inputVector)
        {
            // Each row's dot product is zeroed first because it is built with +=. this needs at
            // least GetNumberOfVector elements, and every row at least inputVector.GetLength
            // elements.
            for (uint vectorNumber = 0; vectorNumber < inputMatrix.GetNumberOfVector; vectorNumber++)
            {
                this.array[vectorNumber] = 0;
                for (uint vectorElement = 0; vectorElement < inputVector.GetLength; vectorElement++)
                {
                    this.array[vectorNumber] += inputMatrix.vecfunArray[vectorNumber].array[vectorElement] * inputVector.array[vectorElement];
                }
            }
        }

        /// <summary>
        ///   Multiplies to vector values together element by element and then
        ///   accumulates the result to this vector's current value.
        /// </summary>
        /// <param name="numberOfElements">Number of element in the vector to
        /// be multiplied and accumulated.</param>
        /// <param name="factor1">First vector factor that is multiplied by the second 
        /// factor and then new vector values are written to this vector indeterminately added to this vector.</param>
        /// <param name="factor2">Second vector factor that is multiplied by the first 
        /// factor and then new vector values are written to this vector indeterminately added to this vector.</param>
        public void FloatMultiplyAcc(uint numberOfElements, Vecfun factor1, Vecfun factor2)
        {
            numberOfElements = Math.Min(numberOfElements, factor1.GetLength);
            numberOfElements = Math.Min(numberOfElements, factor2.GetLength);
            numberOfElements = Math.Min(numberOfElements, this.GetLength);
            for (uint element = 0; element < numberOfElements; element++)
            {
                // Adds onto the current contents, so the caller must zero this vector first for a
                // plain product.
                this.array[element] += factor1.array[element] * factor2.array[element];
            }
        }

        /// <summary>
        /// Subtracts two vectors element by element.
        /// </summary>
        /// <param name="numberOfElements">Tells TatraTestbench how many element to subtract.</param>
        /// <param name="minuend">This vector (first) values are subtracted from the values in the second vector.</param>
        /// <param name="subtrahend">Second vector values are subtracted from the values in the first vector.</param>
        public void FloatSubtract(uint numberOfElements, Vecfun minuend, Vecfun subtrahend)
        {
            numberOfElements = Math.Min(numberOfElements, minuend.GetLength);
            numberOfElements = Math.Min(numberOfElements, subtrahend.GetLength);
            numberOfElements = Math.Min(numberOfElements, this.GetLength);
            for (uint element = 0; element < numberOfElements; element++)
            {

                this.array[element] = minuend.array[element] - subtrahend.array[element];
            }
        }

        /// <summary>
        /// Accumulates the source vector values to destination vector values at a given starting 
        /// place and for a given number or indexed elements.  This method is performed on the destination object.
        /// </summary>
        /// <param name="numberOfElements">Tells TatraTestbench how many elements to accumulate.</param>
        /// <param name="firstElementDestination">Index in this (destination) vector at which accumulation operation begins.</param>
        /// <param name="firstElementSource">Index in addend vector at which accumulation operation begins.</param>
        /// <param name="addend">Vector instance to pull values from.</param>
        public void FloatAccumulation(uint numberOfElements, uint firstElementDestination, uint firstElementSource, Vecfun addend)
        {
            // The count is clamped to the lengths but not to the offsets, so offset plus count
            // must fit in both vectors.
            numberOfElements = Math.Min(numberOfElements, addend.GetLength);
            numberOfElements = Math.Min(numberOfElements, this.GetLength);
            for (uint element = 0; element < numberOfElements; element++)
            {
                this.array[element + firstElementDestination] += addend.array[element + firstElementSource];
            }
        }

        /// <summary>
        /// Calculates the output of a FIR filter in TatraTestbench. This is a full blown compressed FIR filter
        /// operation. Don't ever call this function realtime.
        /// </summary>
        /// <param name="inputBuffer">Provides the element from the end of previous TatraTestbench block. The filter
        /// implementation needs this data because of the filter's lead-in duration.</param>
        /// <param name="input">Vector of Input block containing values to operate on.</param>
        /// <param name="coefficients">Vector of Coefficient used by the filter.</param>
        public void FloatFilterBufferArray(Vecfun inputBuffer, Vecfun input, Vecfun coefficients)
        {
            uint numberOfCoefficients = coefficients.GetLength;
            double accumulator = 0; 

            // Every element of this vector is produced, so input must be at least as long as this
            // vector.
            for (uint inputIndex = 0; inputIndex < this.GetLength; inputIndex++)
            {
                accumulator = 0;

                int inputCeofficientsIndex = (int)inputIndex;
                uint coefficientIndex = 0;
                // Each output sample is the FIR sum of coefficients[k] times input[n - k], first
                // over the taps that still reach into the current input block, going backwards
                // from the newest sample. The accumulator is a double so that long filters lose
                // less precision before the final cast to float.
                for (;
                    inputCeofficientsIndex >= 0 && coefficientIndex < numberOfCoefficients;
                    inputCeofficientsIndex--, coefficientIndex++)
                    accumulator += (double)coefficients.array[coefficientIndex] * input.array[inputCeofficientsIndex];

                // Taps that reach past the start of the block are fed from inputBuffer, read
                // downward from its last element. With 3 coefficients and n = 0, the
                // sum is c0*input[0] + c1*inputBuffer[1] + c2*inputBuffer[0], so inputBuffer must
                // hold at least numberOfCoefficients - 1 samples from the previous block, with the
                // newest last.
                inputCeofficientsIndex = (int)inputBuffer.GetLength - 1;
                while (coefficientIndex < numberOfCoefficients)
                {
                    accumulator += (double)coefficients.array[coefficientIndex] * inputBuffer.array[inputCeofficientsIndex];
                    coefficientIndex++;
                    inputCeofficientsIndex--;
                }

                this.array[inputIndex] = (float)accumulator;
            }
        }

        /// <summary>
        ///   Accumulates the sum of the squares of values in this vector,
        ///   starting at beginning of vector's array of values.
        /// </summary>
        /// <param name="numberOfElements">Tells TatraTestbench how many elements to sum.</param>
        /// <param name="sumSqr">This parameter is returned from this method holds the 
        /// accumulated the sum of the squares of values in this vector.</param>
        public void FloatSumSqr(uint numberOfElements, ref float sumSqr)
        {
            for (uint element = 0; element < Math.Min(numberOfElements, this.GetLength); element++)
            {
                // Adds onto the value passed in, so the caller must start sumSqr at 0.
                sumSqr = sumSqr + this.array[element] * this.array[element];
            }
        }

        /// <summary>
        ///   Accumulates the sum of the squares of values in this vector,
        ///   starting at specific element of the vector.
        /// </summary>
        /// <param name="numberOfElements">Tells TatraTestbench how many elements to sum.</param>
        /// <param name="firstElement">First element of the vector to being sum of squares.</param>
        /// <param name="sumSqr">The accumulated the sum of the squares of values in this vector is returned 
        /// from this method by setting this parameter.</param>
        public void FloatSumSqr(uint numberOfElements, uint firstElement, ref float sumSqr)
        {
            for (uint element = Math.Min(numberOfElements + firstElement, this.GetLength), index = firstElement; index < element; index++)
            {
                // Adds onto the value passed in, and the end is clamped to GetLength.
                sumSqr = sumSqr + this.array[index] * this.array[index];
            }
        }

        /// <summary>
        /// Calculates the sum of the elements in this vector and sets return parameter to its value.
        /// </summary>
        /// <param name="numberOfElements">Number of elements to sum.</param>
        /// <param name="firstElement">Starting position of sum in vector.</param>
        /// <param name="sum">Return sum</param>
        public void FloatSum(uint numberOfElements, uint firstElement, ref float sum)
        {
            for (uint element = Math.Min(numberOfElements + firstElement, this.GetLength), index = firstElement; index < element; index++)
            {
                // Adds onto the value passed in, so the caller must start sum at 0.
                sum = sum + this.array[index];
            }
        }

        /// <summary>
        ///   Implements the inner or dot product between two vectors.
        /// </summary>
        /// <param name="numberOfElements">Tells TatraTestbench how many elements in the
        /// vectors are to be inner producted.</param>
        /// <param name="factor2">Second vector factor of the inner product.</param>
        /// <param name="inProduct">The result of performing the inner/dot product is returned
        /// by this parameter.</param>
        public void FloatInProduct(uint numberOfElements, Vecfun factor2, ref float inProduct)
        {
            // Unlike the sums, this resets the result first. There is no clamp, so both vectors
            // need numberOfElements elements.
            inProduct = 0.0f;
            for (uint element = 0; element < numberOfElements; element++)
            {
                inProduct = inProduct + this.array[element] * factor2.array[element];
            }
        }

        /// <summary>
        /// Calculates a flip of vector values. Performs a mirror like function on the vector values. Destinationa and source
        /// can be in the same vector as long as the element ranges doesn't overlap.
        /// </summary>
        /// <param name="numberOfElements">Number of elements to flip</param>
        /// <param name="firstElementDestination">Starting index in this (destination) vector.</param>
        /// <param name="firstElementSource">Starting index in source vector.</param>
        /// <param name="source">Vector instance to take values from.</param>
        public void FloatFlip(uint numberOfElements, uint firstElementDestination, uint firstElementSource, Vecfun source)
        {
            // Note destination may equal source. Check for overlap before using.
            float copy;
            uint halfLength;
            // Rounds the half length up, so an odd range also swaps its middle element with
            // itself. For 5 elements, 3 swaps are done, and element 2 maps to 2.
            if ((numberOfElements % 2) != 0)
            {
                halfLength = (numberOfElements + 1) >> 1;
            }
            else
            {
                halfLength = numberOfElements >> 1;
            }

            for (uint element = 0; element < halfLength; element++)
            {
                // The front value is saved before either write, so flipping a range onto itself in
                // the same vector works. Partly overlapping distinct ranges do not.
                copy = source.array[element + firstElementSource];
                this.array[element + firstElementDestination] = source.array[numberOfElements - 1 - element + firstElementSource];
                this.array[numberOfElements - 1 - element + firstElementDestination] = copy;
            }
        }

        /// <summary>
        ///   Clip the values:  Clips the vector data coming into this method
        /// at a maximum (positive) value and minimum (negative) value given by the sole 
        /// input parameter ("clipLevel").
        ///   Clipping goes like this:
        ///   If dataIn >= clipevel
        ///         dataOut = clipLevel;
        ///   Else If dataIn <= -clipLevel
        ///         dataOut = -clipLevel;
        ///   Else
        ///         dataOut = dataIn;
        /// </summary>
        /// <param name="dataIn">Input source vector.</param>
        /// <param name="numberOfElements">Tells TatraTestbench how many elements are to be clipped.</param>
        /// <param name="cliplevel">Clip level in Vecfun element value floats to be used by both +ve and -ve cilpping.</param>
        /// <param name="numberOfElementsClipped">Returns the number of elements that actually got clipped.</param>
        public void FloatClip(Vecfun dataIn, uint numberOfElements, float cliplevel, ref uint numberOfElementsClipped)
        {
            // A negative level is mirrored, so -2 and 2 clip alike.
            if (cliplevel < 0.0f)
            {
                cliplevel = -cliplevel;
            }
            numberOfElementsClipped = 0;

            // No clamp is applied, so dataIn and this must both hold numberOfElements elements.
            for (uint element = 0; element < numberOfElements; element++)
            {
                // The comparisons are strict: a value exactly at the level passes through and is
                // not counted as clipped.
                if (dataIn.array[element] > cliplevel)
                {
                    numberOfElementsClipped = numberOfElementsClipped + 1;
                    this.array[element] = cliplevel;
                }
                else if (dataIn.array[element] < -cliplevel)
                {
                    this.array[element] = -cliplevel;
                    numberOfElementsClipped = numberOfElementsClipped + 1;
                }
                else
                {
                    this.array[element] = dataIn.array[element];
                }
            }
        }

        /// <summary>
        ///   This method takes input vector values < given scalar value to that scale value.
        /// </summary>
        /// <param name="dataIn">Input source vector.</param>
        /// <param name="numberOfElements">Tells TatraTestbench how many elements are to be clipped.</param>
        /// <param name="maximumLevel">Values in this vector that are less than this scalar this scalar are set to this scalar.</param>
        /// <param name="numberOfElementsSetToMaximum">Returns the number of elements that actually got clipped.</param>
        public void FloatMaximum(Vecfun dataIn, uint numberOfElements, float maximumLevel, ref uint numberOfElementsSetToMaximum)
        {
            numberOfElementsSetToMaximum = 0;

            for (uint element = 0; element < numberOfElements; element++)
            {
                // Acts as a lower bound: values below maximumLevel are raised to it and counted.
                if (dataIn.array[element] < maximumLevel)
                {
                    numberOfElementsSetToMaximum = numberOfElementsSetToMaximum + 1;
                    this.array[element] = maximumLevel;
                }
                else
                {
                    this.array[element] = dataIn.array[element];
                }
            }
        }

        /// <summary>
        /// This method take input vector values < given vector values and assigns 
        /// them the given vectors values.
        /// </summary>
        /// <param name="dataIn1">Set values less than this.</param>
        /// <param name="numberOfElements">Tells TatraTestbench how many elements are to be clipped.</param>
        /// <param name="maximumLevel">Values in this vector that are less than the value in dataIn 1 at same index are set to the dataIn1 corresponding values.</param>
        /// <param name="numberOfElementsSetToMaximum">Returns the number of elements that actually got clipped.</param>
        public void FloatMaximum(Vecfun dataIn1, uint numberOfElements, Vecfun maximumLevel, ref uint numberOfElementsSetToMaximum)
        {
            numberOfElementsSetToMaximum = 0;

            for (uint element = 0; element < numberOfElements; element++)
            {
                // Per-element lower bound: each value of dataIn1 is raised to the matching element
                // of maximumLevel.
                if (dataIn1.array[element] < maximumLevel.array[element])
                {
                    numberOfElementsSetToMaximum = numberOfElementsSetToMaximum + 1;
                    this.array[element] = maximumLevel.array[element];
                }
                else
                {
                    this.array[element] = dataIn1.array[element];
                }
            }
        }

        /// <summary>
        /// Clips out a vector element to minimum when it is more than a scalar.
        /// </summary>
        /// <param name="dataIn">Source vector to take from and process.</param>
        /// <param name="numberOfElements">Elements to act on.</param>
        /// <param name="minimumLevel">Minimum level to set the vector value to.</param>
        /// <param name="numberOfElementsSetToMinimum">Returns the number of element actually set to minimum.</param>
        public void FloatMinimum(Vecfun dataIn, uint numberOfElements, float minimumLevel, ref uint numberOfElementsSetToMinimum)
        {
            numberOfElementsSetToMinimum = 0;

            for (uint element = 0; element < numberOfElements; element++)
            {
                // Acts as an upper bound: values above minimumLevel are lowered to it and counted.
                if (dataIn.array[element] > minimumLevel)
                {
                    numberOfElementsSetToMinimum = numberOfElementsSetToMinimum + 1;
                    this.array[element] = minimumLevel;
                }
                else
                {
                    this.array[element] = dataIn.array[element];
                }
            }
        }

        /// <summary>
        /// Starting at beginning of the vector, calculates the absoluteWithout subsciption maximum in the vector.
        /// </summary>
        /// <param name="numberOfElements">Elements to test.</param>
        /// <param name="absoluteMaximumValue">Maximum absolute value in vector.</param>
        public void FloatGetAbsoluteMaximum(uint numberOfElements, ref float absoluteMaximumValue)
        {
            uint absoluteMaximumValueIndex = 0;
            this.LF_FloatGetAbsoluteMaximum(numberOfElements, 0, ref absoluteMaximumValue, ref absoluteMaximumValueIndex);
        }

        /// <summary>
        /// Starting at beginning of the vector, calculates the absolute maximum WithSubscript in the vector and the 
        /// index at the maximum absolute value.
        /// </summary>
        /// <param name="numberOfElements">Elements to test.</param>
        /// <param name="absoluteMaximumValue">Returned argument Maximum absolute value in vector.</param>
        /// <param name="absoluteMaximumValueIndex">Returned Index at which maximum value occurs in vector.</param>
        public void FloatGetAbsoluteMaximum(uint numberOfElements, ref float absoluteMaximumValue, ref uint absoluteMaximumValueIndex)
        {
            this.LF_FloatGetAbsoluteMaximum(numberOfElements, 0, ref absoluteMaximumValue, ref absoluteMaximumValueIndex);
        }

        /// <summary>
        ///   Calculates the maximum value of the vector starting
        ///   at beginning of the vector.
        /// </summary>
        /// <param name="numberOfElements">The number of elements of the vector to test.</param>
        /// <param name="maximumValue">Returns the maximum value in the array.</param>
        /// <param name="maximumValueIndex">Returns the vector index at which maximum value is located.</param>
        public void FloatGetMaximum(uint numberOfElements, ref float maximumValue, ref uint maximumValueIndex)
        {
            this.LF_FloatGetMaximum(numberOfElements, 0, ref maximumValue, ref maximumValueIndex);
        }

        /// <summary>
        ///   Calculates the absoluteWithout subsciption maximum starting at
        ///   an element of the vector other than beginning.
        /// </summary>
        /// <param name="numberOfElements">Number of elements in the vector to test.</param>
        /// <param name="firstElement">First element in vector to start test.</param>
        /// <param name="absoluteMaximumValue">Returns the maximum value.</param>
        /// <param name="absoluteMaximumValueIndex">Rturns the index that the maximum
        /// value occurs in the array.</param>
        public void FloatGetAbsoluteMaximum(uint numberOfElements, uint firstElement, ref float absoluteMaximumValue, ref uint absoluteMaximumValueIndex)
        {
            this.LF_FloatGetAbsoluteMaximum(numberOfElements, firstElement, ref absoluteMaximumValue, ref absoluteMaximumValueIndex);
        }

        /// <summary>
        /// Calculates the echo return loss enhancement - ERLE. This object is the underlying vector that ERLE is accumulated
        /// in.
        /// </summary>
        /// <param name="numberOfElements">Number of elements to use in this calculation.</param>
        /// <param name="desiredSignal">Vector source to take values from in ERLE calculation.</param>
        /// <param name="erle">Runniing ERLE value that will be summed over time and contained in this object.</param>
        public void FloatCalculateERLE(uint numberOfElements, Vecfun desiredSignal, ref float erle)
        {
            float desiredSum = 0;
            float errorSum = 0;
            float erleInstant;
            float timeConstant = (float)0.01;

            if (numberOfElements == 128)
            {
                timeConstant = (float)0.005;
            }

            // FloatSumSqr adds onto its argument, which is why both sums start at zero above.
            desiredSignal.FloatSumSqr(numberOfElements, ref desiredSum);
            this.FloatSumSqr(numberOfElements, ref errorSum);
            // Adding the same tiny offset to both sums makes two silent blocks give a ratio of 1
            // instead of dividing zero by zero.
            erleInstant = (desiredSum + 1e-12f) / (errorSum + 1e-12f);
            // Exponential smoothing: each call moves erle a fraction timeConstant of the way
            // toward the instant ratio. Example: erle 1 and an instant ratio of 11 give 1 + 0.01 *
            // 10 = 1.1. For 128-element blocks the step is halved, to 0.005. The result is a
            // linear power ratio, not dB.
            erle = erle + timeConstant * (erleInstant - erle);
        }

        /// <summary>
        /// Calculates the instant (no IIR filter) ERLE dB value.
        /// </summary>
        /// <param name="nElements">Number of vector elements in the calculation.</param>
        /// <param name="firstElement">First element at which to start in the calculation.</param>
        /// <param name="desiredSignal">Vector that handles the source data for sum squaring in ERLE calulation.</param>
        /// <param name="erledB">Instantaneous ERLE in dB.</param>
        public void FloatCalculateInstantERLEdB(uint nElements, uint firstElement, Vecfun desiredSignal, ref float erledB)
        {
            const float LC_EPSILON = (float)0.000000000001;
            float desiredSum = 0;
            float errorSum = 0;

            this.FloatSumSqr(nElements, firstElement, ref errorSum);
            desiredSignal.FloatSumSqr(nElements, firstElement, ref desiredSum);
            erledB = desiredSum / (errorSum + LC_EPSILON);
            // The ratio is floored at 1e-12, so the lowest possible result is -120 dB and Log10
            // never sees zero. Example: a ratio of 100 gives 20 dB.
            if (erledB < LC_EPSILON)
            {
                erledB = LC_EPSILON;
            }
            erledB = 10 * (float)Math.Log10(erledB);
        }

        /// <summary>
        /// Converts a linear vector to dB values.
        /// </summary>
        /// <param name="numberOfElements">Number of elements to convert.</param>
        /// <param name="source">Vector to take values from.</param>
        public void FloatdB10(uint numberOfElements, Vecfun source)
        {
            const float LC_EPSILON = (float)0.000000000001;
            for (uint element = 0; element < numberOfElements; element++)
            {
                // Adding the epsilon before Abs keeps Log10 off zero: a zero input gives -120 dB.
                // Example: 100 gives 20 dB.
                this.array[element] = 10 * (float)Math.Log10(Math.Abs(source.array[element] + (double)LC_EPSILON));
            }
        }

        /// <summary>
        /// Converts a vector dB value to linear power level.
        /// </summary>
        /// <param name="numberOfElements">Number of elements to convert.</param>
        /// <param name="source">Vector to take values from.</param>
        public void FloatdB10ToPower(uint numberOfElements, Vecfun source)
        {
            for (uint element = 0; element < numberOfElements; element++)
            {
                // Inverse of FloatdB10: 20 dB gives 10^2 = 100.
                this.array[element] = (float)Math.Pow(10, source.array[element] * 0.1);
            }
        }

        /// <summary>
        /// Calculates the power in a signal vector.
        /// </summary>
        /// <param name="numberOfElements">Number of elements to calculate.</param>
        /// <param name="firstElementSource">Index of the first element to start with.</param>
        /// <param name="source">Vector source to get power values from.</param>
        public void FloatPower(uint numberOfElements, uint firstElementSource, Vecfun source)
        {
            for (uint element = 0; element < numberOfElements; element++)
            {
                // No clamp: source needs firstElementSource + numberOfElements elements.
                this.array[element] = source.array[element + firstElementSource] * source.array[element + firstElementSource];
            }
        }

        /// <summary>
        /// Cheks value limits and determines if their non-zero and real.
        /// </summary>
        /// <param name="numberOfElements">Number of elements to check.</param>
        /// <param name="absoluteMaximumValue">Value to be used as the absolute maximum of vector values.</param>
        /// <param name="nonZeroValue">Value to be used when checking if a vector value is approximately zero.</param>
        /// <returns></returns>
        public bool FloatCheckVector(uint numberOfElements, float absoluteMaximumValue, float nonZeroValue)
        {
            bool validationResult = false;
            bool validationLimits = true;
            bool allZero = true;

            for (uint element = 0; element < numberOfElements; element++)
            {
                float magnitude = (float)Math.Abs(this.array[element]);

                if (magnitude >= nonZeroValue)
                {
                    validationResult = true;
                }

                if (magnitude > absoluteMaximumValue)
                {
                    validationLimits = false;
                }
            }

            // True only when at least one element reaches nonZeroValue and no element exceeds
            // absoluteMaximumValue. An all-zero or an empty range returns false.
            allZero = validationLimits & validationResult;
            return allZero;
        }

        /// <summary>
        /// Sees if a vector is all zeroed out.
        /// </summary>
        /// <param name="numberOfElements">Number of elements to check.</param>
        /// <param name="nonZeroValue">Value used to determine if a vector value is appreciably non-zero in floating-point comparison.</param>
        /// <returns>returns true if the vector is zero.</returns>
        public bool FloatCheckAllZeroVector(uint numberOfElements, float nonZeroValue)
        {
            bool allZero = true;

            // The scan covers the whole range with no early exit, and any element at or above
            // nonZeroValue makes the result false.
            for (uint element = 0; element < Math.Min(numberOfElements, this.array.Length); element++)
            {
                float magnitude = (float)Math.Abs(this.array[element]);

                if (magnitude >= nonZeroValue)
                {
                    allZero = false;
                }
            }

            return allZero;
        }

        /// <summary>
        /// Validates linearity of the vector by seeing if every element of Vecfun has the same interval.
        /// </summary>
        /// <param name="numberOfElements">Number of vector elements to check.</param>
        /// <param name="diff">Resultant intercal amount.</param>
        /// <returns></returns>
        public bool FloatCheckEquidistant(uint numberOfElements, ref float diff)
        {
            bool isEquidistant = true;
            float diffPrev = 0;
            const float LC_EPSILON = (float)0.000000000001;

            // Find first difference in the input vector
            if (this.GetLength > 1)
            {
                // The reference step always comes from elements 0 and 1, whatever numberOfElements
                // is. A vector shorter than 2 reports a step of 0 and returns true.
                diff = (this.array[1] - this.array[0]);
            }
            else
            {
                diff = 0;
            }

            for (uint element = 2; element < Math.Min(numberOfElements, this.GetLength); element++)
            {
                diffPrev = (this.array[element] - this.array[element - 1]);
                // A 1e-12 tolerance means the steps must be equal almost exactly. For example, 0,
                // 1, 2 passes, but 0, 0.1, 0.2 in float can fail.
                isEquidistant &= (Math.Abs(diff - diffPrev) < LC_EPSILON);
            }

            return isEquidistant;
        }

        /// <summary>
        ///  Checks all the elements of this vector and compares them with the values
        ///  of the vector passed.  If the two vector contain identical values, the
        ///  method returns true; otherwise it returns false.
        /// </summary>
        /// <param name="vector2">Vecfun object that contains a vector of doubles to
        /// be compared with this vector of doubles.</param>
        /// <returns>Returns true if this vector and the input vector contain identical
        /// data.  Returns false otherwise.</returns>
        public bool FloatCompare(Vecfun vector2)
        {
            const float LC_DIFF_EPSILON = (float)0.00001;
            bool same = true;
            // Only this vector's length is walked, so vector2 must be at least as long. The loop
            // stops at the first difference larger than 1e-5.
            for (uint element = 0; element < this.GetLength && same != false; element++)
            {
                if (Math.Abs(this.array[element] - vector2.array[element]) > LC_DIFF_EPSILON)
                {
                    same = false;
                }
            }

            return same;
        }

        /// <summary>
        ///   Fills the current vector with equally spaced doubles 
        ///   ranging from the begin parameter and ending at the
        ///   end parameter.
        /// </summary>
        /// <param name="beginValue">Beginning value of the range.</param>
        /// <param name="endValue">Ending value of the range.</param>
        /// <param name="numberOfElements">Number of elements to fill
        /// with data.</param>
        public void FloatLinspace(float beginValue, float endValue, uint numberOfElements)
        {
            uint numberOfElementsToFill = Math.Min(numberOfElements, this.GetLength);

            if (numberOfElementsToFill > 1)
            {
                // Step = (end - begin) / (count - 1). Example: 0 to 1 over 5 elements gives 0,
                // 0.25, 0.5, 0.75, 1.
                float difference = (endValue - beginValue) / (numberOfElementsToFill - 1);
                for (uint element = 0; element < numberOfElementsToFill; element++)
                {
                    this.array[element] = difference * element + beginValue;
                }
            }
            else if (numberOfElementsToFill == 1)
            {
                // With a single element there is no step, and the end value is used.
                this.array[0] = endValue;
            }
        }

        /// <summary>
        ///    Interpolates linearly in the y-axis direction on two input x and y vectors. x vector must
        ///    be monotonically increasing from the beginning of the vector to its end.
        /// </summary>
        /// <param name="xOld">Source x-axis vector.</param>
        /// <param name="yOld">Source y-axis vector.</param>
        /// <param name="numberOfOldElements">Number of elements in the input vectors to operate on.</param>
        /// <param name="xNew">New x values that match up with old x values.</param>
        /// <param name="numberOfNewElements">New x values to interpolate for.</param>
        public void FloatLinearInterpolate(Vecfun xOld,
            Vecfun yOld,
            uint numberOfOldElements,
            Vecfun xNew,
            uint numberOfNewElements)
        {
            uint nInputElements = Math.Min(numberOfOldElements,
                Math.Min(xOld.GetLength, yOld.GetLength));
            uint nOutputElements = Math.Min(numberOfNewElements,
                Math.Min(xNew.GetLength, this.GetLength));
            bool validData = true;

            validData = xNew.FloatStrictMonotonicIncrease(nOutputElements);
            validData &= xOld.FloatStrictMonotonicIncrease(nInputElements);

            // If either x vector is not strictly increasing, nothing is written and this vector
            // keeps its previous contents.
            if (validData)
            {
                uint oldIndex = 0;
                uint newIndex = 0;
                float distance = 1;
                float slope = 0;

                // New x values below the first old x hold the first old y value, so the output is
                // flat to the left of the data.
                while (newIndex < nOutputElements && xNew.array[newIndex] < xOld.array[oldIndex]) //Validated against old code
                {
                    this.array[newIndex++] = yOld.array[oldIndex];
                }
                while (newIndex < nOutputElements && oldIndex < nInputElements - 1)
                {
                    // Move to the old interval whose right end is at or beyond the new x. Both x
                    // vectors are strictly increasing, so oldIndex never has to move back and
                    // distance is always positive.
                    while (oldIndex < nInputElements - 1 && xOld.array[oldIndex + 1] < xNew.array[newIndex])
                    {
                        oldIndex++;
                    }

                    if (oldIndex < nInputElements - 1)
                    {
                        distance = xOld.array[oldIndex + 1] - xOld.array[oldIndex];
                        slope = (yOld.array[oldIndex + 1] - yOld.array[oldIndex]) / distance;
                        // Straight-line value between the two old points. Example: xOld 0 and 10,
                        // yOld 0 and 100, xNew 5 gives 0 + 10 * 5 = 50.
                        this.array[newIndex] = yOld.array[oldIndex] + slope * (xNew.array[newIndex] - xOld.array[oldIndex]);
                        newIndex++;
                    }
                }

                // New x values beyond the last old x hold the last old y value, so the output is
                // flat to the right of the data.
                while (newIndex < nOutputElements) //Validated against old code
                {
                    this.array[newIndex++] = yOld.array[nInputElements - 1];
                }
            }
        }


        /// <summary>
        /// Interpolates y data using a sigmoid function instead of a linear function
        /// with the idea of reducing Gibbs' effect.
        ///  
        /// NB:  This is not much of an improvement.  Maybe if we can get at the 
        /// second derivitive of the input function, we'll get continuity of 
        /// the second derivitive and much better behaviour.
        /// </summary>
        /// <param name="xOld">Source x-axis vector.</param>
        /// <param name="yOld">Source y-axis vector.</param>
        /// <param name="numberOfOldElements">Number of elements in the input vectors to operate on.</param>
        /// <param name="xNew">New x values that match up with old x values.</param>
        /// <param name="numberOfNewElements">New x values to interpolate for.</param>
        /// <param name="tau">A parameter in the sigmoid function that dictates it's shape.</param>
        public void FloatInterpolateSigmoid(Vecfun xOld,
                                               Vecfun yOld,
                                               uint numberOfOldElements,
                                               Vecfun xNew,
                                               uint numberOfNewElements,
                                               float tau)
        {
            const float LC_EPSILON = (float)0.000000000001;
            uint nInputElements = Math.Min(numberOfOldElements,
                Math.Min(xOld.GetLength, yOld.GetLength));
            uint nOutputElements = Math.Min(numberOfNewElements,
                Math.Min(xNew.GetLength, this.GetLength));
            bool validData = true;

            validData = xNew.FloatStrictMonotonicIncrease(nOutputElements);
            validData &= xOld.FloatStrictMonotonicIncrease(nInputElements);

            // Output is written only when there are at least as many new points as old points and
            // both x vectors are strictly increasing. New x values above the last old x are not
            // written.
            if (nOutputElements >= nInputElements && validData)
            {
                uint index_of_xOld = 1;
                uint index_of_xNew = 0;
                double exponential;
                float distance, mid, scale;
                float otherCoordinateOldValue;

                while (index_of_xOld < nInputElements && index_of_xNew < nOutputElements)
                {

                    distance = xOld.array[index_of_xOld] - xOld.array[index_of_xOld - 1];
                    mid = (xOld.array[index_of_xOld] + xOld.array[index_of_xOld - 1]) * 0.5f;
                    if (distance > 0)
                    {
                        scale = tau / distance;
                    }
                    else
                    {
                        scale = tau / LC_EPSILON;
                    }
                    // The inner loop writes every new x that falls at or below the right end of
                    // the current old interval before the interval advances.
                    while (index_of_xNew < nOutputElements && xNew.array[index_of_xNew] <= xOld.array[index_of_xOld])
                    {
                        exponential = tau * (xNew.array[index_of_xNew] - mid);
                        // Sigmoid weight w = 1 / (1 + exp(tau * (x - mid))), which gives the left
                        // point's share. At the interval midpoint w = 0.5, so with y values 0 and
                        // 10 the result is 5. A larger tau makes the step between the two points
                        // sharper.
                        otherCoordinateOldValue = (float)(1.0f / (((double)(1.0f)) + Math.Exp(exponential)));
                        this.array[index_of_xNew] = (yOld.array[index_of_xOld - 1]
                                                            * otherCoordinateOldValue
                                                            + (1.0f - otherCoordinateOldValue)
                                                            * yOld.array[index_of_xOld]);
                        index_of_xNew++;
                    }
                    index_of_xOld++;
                }
            }
        }

        /// <summary>
        /// Determines if values in a vector are monotonically increasing from the beginning of the vector's
        /// index to the end of it's index.
        /// </summary>
        /// <param name="numberOfElements">Number of indexes of the vector to check.</param>
        /// <returns></returns>
        public bool FloatStrictMonotonicIncrease(uint numberOfElements)
        {
            uint nElements = Math.Min(numberOfElements, this.GetLength);
            bool strictlyMonotonic = true;
            for (uint element = 1; element < nElements; element++)
            {
                // Equal neighbours fail, so repeated x values are rejected. Fewer than two
                // elements always pass.
                if (this.array[element] <= this.array[element - 1])
                {
                    strictlyMonotonic = false;
                }
            }
            return strictlyMonotonic;
        }

        /// <summary>
        ///   This method sorts a vector of floats from least to greatest.
        ///   This method copies the data of the input vector to this
        ///   vector and then sorts this vector.
        /// </summary>
        /// <param name="input">Vector to be sorted and put into this vector object.</param>
        /// <param name="input2">If the corresponding element in this vector and the 
        /// input2 vector contain an index assigned to the first vector, the values 
        /// will rearranged to match the order of the sorted data.  </param>
        /// <returns></returns>
        public bool FloatSortAscend(Vecfun input, ref Vecfun input2)
        {
            bool ok = true;
            // Sorts the whole input length. nSort inside clamps it to this vector's length.
            ok = this.LF_FloatSortAscend(input, input.GetLength, ref input2);
            return ok;
        }

        /// <summary>
        ///   This method sorts a vector of floats from least to greatest.
        ///   This method copies the data of the input vector to this
        ///   vector and then sorts this vector.
        /// </summary>
        /// <param name="input">Vector to be sorted and put into this vector object.</param>
        /// <param name="numberOfElements">Tells TatraTestbench how many floats to search.</param>
        /// <param name="input2">If the corresponding element in this vector and the 
        /// input2 vector contain an index assigned to the first vector, the values 
        /// will rearranged to match the order of the sorted data.  </param>
        /// <returns></returns>
        public bool FloatSortAscend(Vecfun input, uint numberOfElements, ref Vecfun input2)
        {
            bool ok = true;
            ok = this.LF_FloatSortAscend(input, numberOfElements, ref input2);
            return ok;
        }

        /// <summary>
        /// Copies the values of a sorted list to a represented Vecfun object.
        /// </summary>
        /// <param name="source">Sorted list to copy values from.</param>
        public void FloatCopyListValue(SortedList<int, double> source)
        {
            uint sourceIndex = 0;
            foreach (KeyValuePair<int, double> pair in source)
            {
                // SortedList enumerates in ascending key order, so values land ordered by their
                // keys. this must be at least source.Count long.
                this.array[sourceIndex++] = (float)pair.Value;
            }
        }

        /// <summary>
        /// Copies the keys of a sorted list to a represented Vecfun object.
        /// </summary>
        /// <param name="source">Sorted list to copy values from.</param>
        public void FloatCopyListIndex(SortedList<int, double> source)
        {
            uint sourceIndex = 0;
            foreach (KeyValuePair<int, double> pair in source)
            {
                this.array[sourceIndex++] = pair.Key;
            }
        }

        /// <summary>
        /// Builds a sorted list out of the represented vecfun vector's values (this instance) and a key
        /// taken from the key argument.
        /// </summary>
        /// <param name="key">Key to affiliate list with.</param>
        /// <param name="nElements">Number of elements to be included from both objects.</param>
        /// <param name="destination">Output sorted list.</param>
        public void FloatGetList(Vecfun key, uint nElements, out SortedList<int, double> destination)
        {
            destination = new SortedList<int, double>();
            // SortedList.Add throws ArgumentException on a duplicate key. Keys are truncated to
            // int, so 2.0 and 2.7 both become key 2 and collide.
            destination.Add((int)key.array[0], this.array[0]);
            for (int element = 1; element < nElements; element++)
            {
                destination.Add((int)key.array[element], this.array[element]);
            }
        }

        /// <summary>
        /// Compares the Vecfun object elements to the source sorted list and determines if 
        /// the Vecfun elements contain the same values as the list's values.
        /// </summary>
        /// <param name="source">Sorted SortedList<int,double> object to be compared to instance values.</param>
        /// <param name="nList">Number of elements to compare.</param>
        /// <returns></returns>
        public bool FloatMatchKey(SortedList<int, double> source, uint nList)
        {
            bool match = false;

            // A count mismatch returns false without comparing. this must hold at least nList
            // elements.
            if (nList == source.Count)
            {
                uint index = 0;
                int check = 0;
                foreach (KeyValuePair<int, double> pair in source)
                {
                    // Keys are compared in ascending key order against this vector truncated to
                    // int. Summing the absolute differences gives 0 only when every key matches.
                    check += Math.Abs((int)this.array[index++] - pair.Key);
                }

                if (check == 0)
                {
                    match = true;
                }
            }

            return match;
        }

        /// <summary>
        /// Searches all vector elements of the vector and tries to find the passed value, setting the index of the 
        /// vector at its location if found and return true in the method return. Return false if not found.
        /// </summary>
        /// <param name="valueToFind">Value of a floating point number to find in this vector.</param>
        /// <param name="index">Index in this vector where the passed value can be found.</param>
        /// <returns></returns>
        public bool FloatFindValue(float valueToFind, ref uint index)
        {
            index = 0;
            bool valueFound = false;
            float diff = 1;

            // Stops at the first match, so the earliest position is reported.
            while (index < this.GetLength && diff > 1e-12f)
            {
                diff = Math.Abs(this.array[index++] - valueToFind);
            }

            if (diff <= 1e-12f)
            {
                valueFound = true;
                // index is incremented past the match inside the loop, so it is stepped back by
                // one here.
                index--;
            }
            else
            {
                // When nothing is found the index is reset to 0. The 1e-12 tolerance makes this
                // close to an exact float match.
                index = 0;
            }
            return valueFound;
        }

        /// <summary>
        /// Add a value to a range of elements in the vector.
        /// </summary>
        /// <param name="numberOfElements">Elements to add to.</param>
        /// <param name="firstElement">First element in the range of elements to add value to.</param>
        /// <param name="valueToAdd">Value to add to the range of elements.</param>
        public void FloatAddValue(uint numberOfElements, uint firstElement, float valueToAdd)
        {
            // The end is clamped to the array length.
            for (uint element = firstElement; element < Math.Min(firstElement + numberOfElements, this.array.Length); element++)
            {
                this.array[element] = this.array[element] + valueToAdd;
            }
        }

        /// <summary>
        /// Method that returns the simple average of frequency attenuation of each third of an octave band from a base octave
        /// band.
        /// </summary>
        /// <param name="freqHz">Frequency axis vector to work on.</param>
        /// <param name="realEarResponsedB">Real ear response in dB associated with the supplied frequency axis vector on which to operate..</param>
        public void ThirdOctaveSimpleAverage(Vecfun freqHz, Vecfun realEarResponsedB)
        {
            // Calculates the average dB level in the third octave band around each frequency in freqHz
            // Result is frequency smoothed level response in dB at the input frequency points

            int bandNumber = 1;
            uint lowerBandBoundary = 0;
            uint upperBandBoundary = 0;



            // this must be at least as long as freqHz, and realEarResponsedB must cover every
            // index of freqHz.
            for (uint freqIndex = 0; freqIndex < freqHz.GetLength; freqIndex++)
            {
                // initialize averaging
                this.array[freqIndex] = (float)0.0; // RMS in dB
                //Validated against old code for 25 YDelta
                // Find the third octave band boundary zones.
                //  LF_CalculateLowerThirdOctaveBand: lower and upper frequency indexes in band of filter response where sum of spectrum in dB / numelements  
                // each central frequency with finite elements
                LF_CalculateLowerThirdOctaveBand(freqIndex, freqHz, ref lowerBandBoundary, ref upperBandBoundary);

                // sum in dB of filter response over the fraction of octave
                // increment by 1 operating on the responses dB frequencies
                for (uint lowFreqSum = lowerBandBoundary; lowFreqSum <= upperBandBoundary; lowFreqSum++)
                {
                    // The dB values are averaged directly, as an arithmetic mean of levels, not of
                    // linear power.
                    this.array[freqIndex] += realEarResponsedB.array[lowFreqSum];
                }
                // third octave band averaging
                bandNumber = (int)(upperBandBoundary - lowerBandBoundary) + 1;// elements in band

                if (bandNumber > 0)
                {
                    // Each band holds at least its own centre frequency when freqHz is ascending,
                    // so the divisor is normally at least 1.
                    this.array[freqIndex] = this.array[freqIndex] / bandNumber;

                }
            }

        }

        #endregion Public Methods

        #region Local Methods

        /// <summary>
        ///   This method finds elements in a vector containing
        ///   frequency data in Hertz that hold the value of the lower center
        ///   frequency correspoding to an element in that vector.
        ///   Two values are returned:  the lower frequency
        ///   boundary index (subscript) and the upper frequency
        ///   boundary index (subscript).
        ///   
        ///   This method uses the equations of the third octave band center frequency in Hz:
        ///          centralFrequency = freq( index ) +/- 1E-8
        ///   Third Octave Band Center Frequency Equations:
        ///          lower frequency = centralFrequency * 2^(-1/6)
        ///          upper frequency = centralFrequency * 2^(1/6)          
        /// </summary>
        /// <param name="index">The index in a centralFrequencyVector[ index ].</param>
        /// <param name="freqHz">Vector of frequencies in Hz.</param>
        /// <param name="freqLowIndex">Index of the lower bound of the frequency band where the information is equal to or greater that the local central freq - 1E-8 by this equation.</param>
        /// <param name="freqHighIndex">Index of the upper bound of the frequency band where the information is equal to or greater that the local central freq + 1E-8 by this equation.</param>
        private void LF_CalculateLowerThirdOctaveBand(uint index,
            Vecfun freqHz,
            ref uint freqLowIndex,
            ref uint freqHighIndex)
        {
            // Find the third octave band boundary zones.
            float flow = (freqHz.array[index] - 1e-8f) * (float)Math.Pow(2, -1.0 / 6); // = 1/3*(1/2)
            // The band edges are the centre times 2^(-1/6) and 2^(1/6), one third of an octave
            // wide. For 1000 Hz that gives about 891 Hz to 1122 Hz. The 1e-8 nudges keep a centre
            // frequency lying exactly on an edge inside the band.
            float fhigh = (freqHz.array[index] + 1e-8f) * (float)Math.Pow(2, 1.0 / 6); // = 1/3*(1/2)      

            // Find the index of the first frequency vector element with the calculated lower band frequency value boundary (subscript).
            //  The index is the lower boundary of the frequency band where the information is equal to or greater than this filter response's frequency.
            int lowFreqSum = (int)freqHz.GetLength - 1;
            // Scans from the top down for the last frequency at or below the lower edge. Adding 1
            // then gives the first index inside the band, or 0 when every frequency is above the
            // edge. freqHz must be ascending.
            while (lowFreqSum >= 0 && freqHz.array[lowFreqSum] > flow)
            {
                lowFreqSum--;
            }

            lowFreqSum = lowFreqSum + 1;
            freqLowIndex = (uint)Math.Max(lowFreqSum, 0);

            // Find the index of the first frequency vector element with the calculated upper band frequency value boundary
            // (subscript). The index is the upper boundary of the central frequency of the frequency band.
            freqHighIndex = 0;
            // Stops at the first frequency at or above the upper edge. One less is then the last
            // index inside the band.
            while (freqHighIndex < freqHz.GetLength && freqHz.array[freqHighIndex] < fhigh)
            {
                freqHighIndex++;
            }

            freqHighIndex = Math.Min(freqHighIndex - 1, freqHz.GetLength - 1);
        }

        /// <summary>
        ///   Finds absolute maximum value in vector and returns its index.
        /// </summary>
        /// <param name="numberOfElements">Tells TatraTestbench how many floats to search.</param>
        /// <param name="firstElement">First element in the vector to begin search.</param>
        /// <param name="absoluteMaximumValue">Returned value of the largest value in the array.</param>
        /// <param name="absoluteMaximumValueIndex">Returned index of the largest value: vector index of largest value.</param>
        private void LF_FloatGetAbsoluteMaximum(uint numberOfElements, uint firstElement, ref float absoluteMaximumValue, ref uint absoluteMaximumValueIndex)
        {
            // Starting from 0 means an all-zero or empty range reports 0 at index 0. The strict
            // comparison keeps the first of equal peaks.
            absoluteMaximumValue = 0.0f;
            absoluteMaximumValueIndex = 0;

            // Both ends are clamped to the array, so a first element past the end scans nothing.
            for (uint element = (uint)Math.Min(firstElement, this.array.Length); element < Math.Min(numberOfElements + firstElement, this.array.Length); element++)
            {
                if (Math.Abs(this.array[element]) > absoluteMaximumValue)
                {
                    absoluteMaximumValue = Math.Abs(this.array[element]);
                    absoluteMaximumValueIndex = element;
                }
            }
        }

        /// <summary>
        /// Finds maximum value in vector and returns its index
        /// </summary>
        /// <param name="numberOfElements">Elements to check</param>
        /// <param name="firstElement">First element to check</param>
        /// <param name="maximumValue">Maximum value in vector</param>
        /// <param name="maximumValueIndex">Index at which maximum value occurs in vector</param>
        private void LF_FloatGetMaximum(uint numberOfElements, uint firstElement,
            ref float maximumValue, ref uint maximumValueIndex)
        {
            // Starting from Single.MinValue lets all-negative data be found. An empty range
            // returns Single.MinValue at index 0.
            maximumValue = Single.MinValue;
            maximumValueIndex = 0;

            for (uint element = Math.Min(firstElement, (uint)this.array.Length);
                    element < Math.Min(numberOfElements + firstElement, this.array.Length);
                    element++)
            {
                if (this.array[element] > maximumValue)
                {
                    maximumValue = this.array[element];
                    maximumValueIndex = element;
                }
            }
        }

        /// <summary>
        /// Sorts a vector of floats from least to greatest starting at a given position in the vector.
        /// </summary>
        /// <param name="input">Vector to be sorted and put into this vector object.</param>
        /// <param name="numberOfElements">Tells TatraTestbench how many floats to search.</param>
        /// <param name="input2">If the corresponding element in this vector and the 
        /// input2 vector contain an index assigned to the first vector, the values 
        /// will rearranged to match the order of the sorted data.  </param>
        private bool LF_FloatSortAscend(Vecfun input, uint numberOfElements,
            ref Vecfun input2)
        {
            bool ok = true;
            uint nSort = Math.Min(this.GetLength, numberOfElements);
            // Sorting happens in place on this vector, so the input values are copied in first and
            // input itself stays unchanged.
            this.FloatCopy(nSort, 0, 0, input);
            float[] input2local = new float[numberOfElements];
            uint temp = 0;
            // FloatGet zeros input2local entirely when numberOfElements exceeds input2's length.
            input2.FloatGet(ref input2local, numberOfElements, ref temp);

            // This method can be found at the following URL:
            // http://msdn.microsoft.com/en-us/library/8y2x1dzx(v=vs.80).aspx
            Array.Sort(this.array, input2local, 0, (int)nSort);

            input2.FloatSet(input2local, numberOfElements, ref temp);
            return ok;
        }

        #endregion Local Methods
    }
}
