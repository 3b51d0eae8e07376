using System;

namespace Zenrovio.Hia.Engineering.Firmware.Roxo
{
    /// <summary>
    /// This class represents a double vector within the WOLA-filterbank (like {0.0, 0.0})
    /// </summary>
    public class WolaFunReal
    {
        /// <summary>
        /// The array of real values
        /// </summary>
        public readonly double[] realArray;

        /// <summary>
        /// Constructor for WolaFun_Real class
        /// </summary>
        /// <param name="arrayLength">The length of the double array</param>
        public WolaFunReal(uint arrayLength)
        {
            realArray = new double[arrayLength];
        }

        /// <summary>
        /// Set members of array to realValue
        /// </summary>
        /// <param name="numberOfElements">The number of elements of the array to be set with the real value</param>
        /// <param name="realValue">The value that the array's elements are being set to</param>        
        public void Set(uint numberOfElements, float realValue)
        {
            uint e;

            // Only the first numberOfElements entries change. The float value widens to double
            // exactly.
            for (e = 0; e < numberOfElements; e++)
                realArray[e] = realValue;
        }

        /// <summary>
        /// Set a value within a Wola_Fun_Real object
        /// </summary>
        /// <param name="index">The array index</param>
        /// <param name="realValue">A double value to set in the array</param>
        public void SetValue(uint index, double realValue)
        {
            realArray[index] = realValue;
        }

        /// <summary>
        /// Add all numberOfElements elements of source to the array (numberOfElements from
        /// firstElementSource) by first numberOfElements from firstElementDestination of get.
        /// </summary>
        /// <param name="numberOfElements">The number of elements being added from the source array</param>
        /// <param name="firstElementDestination">The index in the destination array where the addition starts</param>
        /// <param name="firstElementSource">The index in the source array where the addition starts</param>
        /// <param name="source">A source array containing the values being added to the destination array</param>
        public void Accumulate(uint numberOfElements, uint firstElementDestination, uint firstElementSource, WolaFunReal source)
        {
            // The destination and source offsets are independent, and both ranges must lie inside
            // their arrays. Otherwise IndexOutOfRangeException is thrown partway through, leaving
            // the earlier elements already updated.
            for (uint e = 0; e < numberOfElements; e++)
                realArray[e + firstElementDestination] += source.realArray[e + firstElementSource];
        }

        /// <summary>
        /// Elementwise multiply factor1 with factor2 by result
        /// </summary>
        /// <param name="numberOfElements">The number of elements to be multiplied</param>
        /// <param name="factor1">A real array, factor 1</param>
        /// <param name="factor2">A real array, factor 2</param>
        public void Multiply(uint numberOfElements, WolaFunReal factor1, WolaFunReal factor2)
        {
            // Indexing starts at 0 in all three arrays. The target may be factor1 or factor2,
            // since each element is read before it is written.
            for (uint e = 0; e < numberOfElements; e++)
                realArray[e] = factor1.realArray[e] * factor2.realArray[e];
        }

        /// <summary>
        /// Update buffer array using moving content blockLength elements. Insert inputBlock in updated buffer.
        /// </summary>
        /// <param name="blockLength">The block length</param>
        /// <param name="inputBlock">The new values being updated in the real array</param>        
        public void UpdateBuffer(uint blockLength, WolaFunReal inputBlock)
        {
            // inputBlock must hold at least blockLength elements. When the block is shorter than
            // the buffer, only inputBlock[0..blockLength) is read.
            uint nSamples = (uint)realArray.Length;

            if (blockLength < nSamples)
            {
                // Older samples shift toward index 0 by blockLength, so the newest block always
                // ends up at the high end. With a 64-sample buffer and block length 8, elements
                // 8..63 move to 0..55 and the new block fills 56..63.
                Move(nSamples - blockLength, 0, blockLength); //move the shifted values in buffer lenght numSamples -blocklength
                Copy(blockLength, nSamples - blockLength, 0, inputBlock); //copy the new values into buffer    
            }
            else
            {
                // When the block is at least as long as the buffer, only its last nSamples values
                // are kept and nothing old survives.
                Copy(nSamples, 0, blockLength - nSamples, inputBlock); //copy the new values into buffer    
            }
        }

        /// <summary>
        /// Move each of the first numberOfElements elements of get from firstElementSource to firstElementDestination
        /// </summary>
        /// <param name="numberOfElements">The number of elements being moved from the source array</param>
        /// <param name="firstElementDestination">The index in the destination array where you begin moving the values</param>
        /// <param name="firstElementSource">The index in the source array where you begin moving the values from</param>
        public void Move(uint numberOfElements, uint firstElementDestination, uint firstElementSource)
        {
            // The copy direction keeps overlapping ranges correct. It copies forward when moving
            // toward lower indices and backward otherwise, so each source element is read before
            // it is overwritten.
            if (firstElementDestination < firstElementSource)
            {
                for (uint e = 0; e < numberOfElements; e++)
                {
                    realArray[e + firstElementDestination] = realArray[e + firstElementSource];
                }
            }
            else
            {
                // The backward loop uses a signed int because a uint counter never goes below zero
                // and would wrap instead of ending. numberOfElements must therefore fit in an int.
                for (int e = (int)numberOfElements - 1; e >= 0; e--)
                {
                    realArray[e + firstElementDestination] = realArray[e + firstElementSource];
                }
            }
        } //end Real_Move()

        /// <summary>
        ///  Copy each of firstElementSource to firstElementDestination + firstElementSource
        /// </summary>
        /// <param name="numberOfElements">The number of elements being copied</param>
        /// <param name="firstElementDestination">The index in the destination array where you start copying the elements</param>
        /// <param name="firstElementSource">The index in the source array where you start copying the elements from</param>
        /// <param name="source">The values being copied into the destination array</param>        
        public void Copy(uint numberOfElements, uint firstElementDestination, uint firstElementSource, WolaFunReal source)
        {
            // This copies forward with no overlap handling. When source is this object and the
            // destination starts inside the source range after its start, later reads see values
            // already overwritten; Move covers that case.
            for (uint e = 0; e < numberOfElements; e++)
                realArray[e + firstElementDestination] = source.realArray[e + firstElementSource];
        }

        /// <summary>
        /// Copy the first numberOfElements elements of source to the wola_fun_real.
        /// Conversion between single and double precision.
        /// </summary>
        /// <param name="numberOfElements">The number of elements being added from the source array</param>
        /// <param name="firstElementSource">The index in the source array where copying the Vecfun starts</param>
        /// <param name="source">The Vecfun object being converted</param>
        public void ConvertVecfun2WolaReal(uint numberOfElements, uint firstElementSource, Vecfun source)
        {
            // This always writes from index 0. The float to double widening is exact.
            for (uint e = 0; e < numberOfElements; e++)
                realArray[e] = source.array[e + firstElementSource];
        }

        /// <summary>
        /// Copy the first numberOfElements elements of wola_fun_real into the destination-Vecfun.
        /// Conversion between single and double precision.
        /// </summary>
        /// <param name="numberOfElements">The number of elements being added from the source array</param>
        /// <param name="firstElementDestination">The index in the destination array where copying the Vecfun starts</param>
        /// <param name="destination">The Vecfun being copied to</param>
        public void ConvertWolaReal2Vecfun(uint numberOfElements, uint firstElementDestination, ref Vecfun destination)
        {
            // Each double is narrowed to float, losing precision, and magnitudes beyond float
            // range become infinity.
            for (uint e = 0; e < numberOfElements; e++)
                destination.FloatSetValue((float)realArray[e], e + firstElementDestination);
        }

    } //End class WolaFun

    /// <summary>
    /// A class used in LibraryWOLA and that contains a vector that represents a complex vector within a complex matrix.
    /// </summary>
    public class WolaFunComplexMatrix
    {
        /// <summary>
        /// The complex matrix
        /// </summary>
        public WolaFunComplex[] complexMatrix;              //matrix rep array of complex vectors

        /// <summary>
        /// The number of vectors within the complex matrix
        /// </summary>
        private uint _numberOfVectors;

        /// <summary>
        /// Constructor for WolaFun_ComplexMatrix
        /// </summary>
        /// <param name="numberOfElements">The length of the vector</param>
        /// <param name="numberOfVectors">The number of vectors within the complex matrix</param>
        public WolaFunComplexMatrix(uint numberOfElements, uint numberOfVectors)
        {
            _numberOfVectors = numberOfVectors;
            complexMatrix = new WolaFunComplex[numberOfVectors];
            // Each vector gets its own arrays, so rows never share storage.
            for (uint e = 0; e < numberOfVectors; e++)
            {
                complexMatrix[e] = new WolaFunComplex(numberOfElements);    //init vectors of matrix
            }

        } //end constructor           

        /// <summary>
        /// Gets the number of vectors within the complex matrix
        /// </summary>
        public uint GetNumberOfVectors
        {
            get { return _numberOfVectors; }
        }
        /// <summary>
        /// Add vectors addend1 to addend2 to get.
        /// </summary>
        /// <param name="numberOfVectors">The number of vectors within the matrices</param>
        /// <param name="firstElement">The index of the first element within the vector being added</param>
        /// <param name="addend1">Complex matrix object</param>
        /// <param name="addend2">Complex matrix object</param>
        public void Add(uint numberOfVectors, uint firstElement, WolaFunComplexMatrix addend1, WolaFunComplexMatrix addend2)
        {
            // numberOfVectors must not exceed the vector count of this matrix or of either addend.
            for (uint e = 0; e < numberOfVectors; e++)
                complexMatrix[e].Complex_Add(firstElement, addend1.complexMatrix[e], addend2.complexMatrix[e]);
        }

        /// <summary>
        /// Set all members of all vectors to scalar numbers (real_value,imag_value).
        /// </summary>
        /// <param name="numberOfElements">The number of elements within the vector</param>
        /// <param name="numberOfVectors">The number of vectors within the matrix</param>
        /// <param name="realValue">The real value being assigned</param>
        /// <param name="imagValue">The imaginary value being assigned</param>
        public void SetScalar(uint numberOfElements, uint numberOfVectors, float realValue, float imagValue)
        {
            for (uint e = 0; e < numberOfVectors; e++)
                complexMatrix[e].ComplexSetScalar(realValue, imagValue);
        }

        /// <summary>
        /// Copy values of source to get.
        /// </summary>
        /// <param name="numberOfElements">The number of elements within the vector</param>
        /// <param name="numberOfVectors">The number of vectors within the matrix</param>
        /// <param name="source">The wola_fun_complex object containing the values</param>
        public void Copy(uint numberOfElements, uint numberOfVectors, WolaFunComplexMatrix source)
        {
            for (uint e = 0; e < numberOfVectors; e++)
                complexMatrix[e].ComplexCopy(source.complexMatrix[e]);
        }

    } //End class WolaFun

    /// <summary>
    /// A vector within a complex matrix
    /// </summary>
    public class WolaFunComplex
    {
        /// <summary>
        /// Real and imaginary parts live in two separate arrays of equal length, fixed at
        /// construction.
        /// </summary>
        private double[] realArray;
        private double[] imagArray;
        /// <summary>
        /// This is readonly and set to WOLA_EVEN by the only constructor, so every vector of this
        /// class is even-stacked and the other stacking branches are never taken.
        /// </summary>
        public readonly int stacking;

        /// <summary>
        /// Even stacking of the filterbank bands.
        /// </summary>
        public const int WOLA_EVEN = 0;

        /// <summary>
        /// Odd stacking of the filterbank bands.
        /// </summary>
        public const int WOLA_ODD = 1;

        /// <summary>
        /// Real and Imaginary parts are stored in two separate regions with no overlap
        /// </summary>
        public const int WOLA_REAL_IMAG = 2;

        /// <summary>
        /// Length Get Array.
        /// </summary>
        public uint GetComplexLength
        {
            get { return (uint)realArray.Length; }
        }

        /// <summary>
        /// Wola_Fun_Complex constructor.
        /// </summary>
        /// <param name="numberOfElements">Number of complex elements in the vector</param>
        public WolaFunComplex(uint numberOfElements)
        {
            realArray = new double[numberOfElements];
            imagArray = new double[numberOfElements];
            stacking = WOLA_EVEN;
        }

        /// <summary>
        /// Complex-wise multiply factor1 with factor2 by get.
        /// </summary>
        /// <param name="factor1">Wola_Fun_Complex vector</param>
        /// <param name="factor2">Wola_Fun_Complex vector</param>
        public void ComplexMultiply(WolaFunComplex factor1, WolaFunComplex factor2)
        {
            if (stacking == WOLA_EVEN)
            {
                // Every arithmetic method here acts only when stacking is WOLA_EVEN and otherwise
                // leaves the target untouched. Element 0 carries two independent real values in
                // its real and imaginary slots, so it is handled slot by slot rather than as a
                // complex product.
                double real, imag, realf1, imagf1, realf2, imagf2;

                //process first element
                realf1 = factor1.ComplexGetRealValue(0);
                realf2 = factor2.ComplexGetRealValue(0);
                realArray[0] = realf1 * realf2;
                imagf1 = factor1.ComplexGetImagValue(0);
                imagf2 = factor2.ComplexGetImagValue(0);
                imagArray[0] = imagf1 * imagf2;

                //process rest of elements
                for (uint e = 1; e < factor1.GetComplexLength; e++)
                {
                    // The loop runs over factor1's length, so factor2 and this vector must be at
                    // least that long.
                    realf1 = factor1.ComplexGetRealValue(e);
                    realf2 = factor2.ComplexGetRealValue(e);
                    imagf1 = factor1.ComplexGetImagValue(e);
                    imagf2 = factor2.ComplexGetImagValue(e);
                    // (a + bi)(c + di) = (ac − bd) + (bc + ad)i, with factor1 = a + bi and factor2
                    // = c + di.
                    real = realf1 * realf2 - imagf1 * imagf2;
                    imag = imagf1 * realf2 + realf1 * imagf2;
                    realArray[e] = real;
                    imagArray[e] = imag;
                }
            }
        } //end Complex_Multiply()

        /// <summary>
        /// Subtract vector subtrahend from minuend to get.
        /// </summary>
        /// <param name="minuend">Wola_Fun_Complex vector</param>
        /// <param name="subtrahend">Wola_Fun_Complex vector</param>
        public void ComplexSubtract(WolaFunComplex minuend, WolaFunComplex subtrahend)
        {
            if (stacking == WOLA_EVEN)
            {
                double realM, imagM, realS, imagS;

                //do first element
                realM = minuend.ComplexGetRealValue(0);
                realS = subtrahend.ComplexGetRealValue(0);
                realArray[0] = realM - realS;
                imagM = minuend.ComplexGetImagValue(0);
                imagS = subtrahend.ComplexGetImagValue(0);
                imagArray[0] = imagM - imagS;

                //do the rest
                for (uint e = 1; e < minuend.GetComplexLength; e++)
                {
                    realM = minuend.ComplexGetRealValue(e);
                    realS = subtrahend.ComplexGetRealValue(e);
                    imagM = minuend.ComplexGetImagValue(e);
                    imagS = subtrahend.ComplexGetImagValue(e);
                    realArray[e] = realM - realS;
                    imagArray[e] = imagM - imagS;
                }
            }
        } //end Complex_Subtract()

        /// <summary>
        /// Complex-wise scale input (real part only) with scale.
        /// </summary>
        /// <param name="scale">The real scale</param>
        /// <param name="input">The Wola_Fun_Complex being scaled</param>
        public void ComplexRealScale(double scale, WolaFunComplex input)
        {
            if (stacking == WOLA_EVEN)
            {
                double inputReal, inputImag;
                // Both the real and imaginary slots, including the two values packed in element 0,
                // are multiplied by the same scale. The loop runs over this vector's length, so
                // input must be at least as long.
                for (uint e = 0; e < GetComplexLength; e++)
                {
                    inputReal = input.ComplexGetRealValue(e);
                    inputImag = input.ComplexGetImagValue(e);
                    realArray[e] = inputReal * scale;
                    imagArray[e] = inputImag * scale;
                }
            }
        }//end Complex_Real_Scale()

        /// <summary>
        /// Multiply factor1 with conjugate of factor 2 by get.
        /// </summary>
        /// <param name="factor1">Wola_Fun_Complex vector</param>
        /// <param name="factor2">Wola_Fun_Complex vector</param>
        public void ComplexMultiplyConjugate(WolaFunComplex factor1, WolaFunComplex factor2)
        {
            if (stacking == WOLA_EVEN)
            {
                double real, imag, realf1, imagf1, realf2, imagf2;

                //process first element
                realf1 = factor1.ComplexGetRealValue(0);
                realf2 = factor2.ComplexGetRealValue(0);
                realArray[0] = realf1 * realf2;
                imagf1 = factor1.ComplexGetImagValue(0);
                imagf2 = factor2.ComplexGetImagValue(0);
                imagArray[0] = imagf1 * imagf2;

                //process rest of elements
                for (uint e = 1; e < GetComplexLength; e++)
                {
                    realf1 = factor1.ComplexGetRealValue(e);
                    realf2 = factor2.ComplexGetRealValue(e);
                    imagf1 = factor1.ComplexGetImagValue(e);
                    imagf2 = factor2.ComplexGetImagValue(e);
                    // (a + bi)(c − di) = (ac + bd) + (bc − ad)i, with factor1 = a + bi and factor2
                    // = c + di.
                    real = realf1 * realf2 + imagf1 * imagf2;
                    imag = imagf1 * realf2 - realf1 * imagf2;
                    realArray[e] = real;
                    imagArray[e] = imag;
                }
            }
        } //end Complex_Multiply_Conjugate()

        /// <summary>
        /// Multiply factor1 with factor2, accumulate with old content of get.
        /// </summary>
        /// <param name="factor1">Wola_Fun_Complex vector</param>
        /// <param name="factor2">Wola_Fun_Complex vector</param>
        public void ComplexMultiplyAdd(WolaFunComplex factor1, WolaFunComplex factor2)
        {
            if (stacking == WOLA_EVEN)
            {
                double real, imag, realf1, imagf1, realf2, imagf2;

                //process first element
                realf1 = factor1.ComplexGetRealValue(0);
                realf2 = factor2.ComplexGetRealValue(0);
                // Results are added onto the existing contents, so the target must hold defined
                // values before the first call, for example from ComplexSetScalar or ComplexCopy.
                realArray[0] += realf1 * realf2;
                imagf1 = factor1.ComplexGetImagValue(0);
                imagf2 = factor2.ComplexGetImagValue(0);
                imagArray[0] += imagf1 * imagf2;

                //process rest of elements
                for (uint e = 1; e < factor1.GetComplexLength; e++)
                {
                    realf1 = factor1.ComplexGetRealValue(e);
                    realf2 = factor2.ComplexGetRealValue(e);
                    imagf1 = factor1.ComplexGetImagValue(e);
                    imagf2 = factor2.ComplexGetImagValue(e);
                    real = realf1 * realf2 - imagf1 * imagf2;
                    imag = imagf1 * realf2 + realf1 * imagf2;
                    realArray[e] += real;
                    imagArray[e] += imag;
                }
            }
        } //end Complex_Multiply_Add()

        /// <summary>
        /// Set the real and imaginary parts of get to realValue and imagValue.
        /// </summary>
        /// <param name="realValue">The real value being stored</param>
        /// <param name="imagValue">The imaginary value being stored</param>
        public void ComplexSetScalar(float realValue, float imagValue)
        {
            if (stacking == WOLA_EVEN)
            {
                realArray[0] = realValue;
                imagArray[0] = realValue;
                for (uint e = 1; e < GetComplexLength; e++)
                {
                    realArray[e] = realValue;
                    imagArray[e] = imagValue;
                }
            }
        } //end Complex_Set_Scalar

        /// <summary>
        /// From the first element in each vector, add addend1 to addend2 to get.
        /// </summary>
        /// <param name="firstElement">The first received index of the addend1 and addend2 vectors</param>
        /// <param name="addend1">The first addend in the add operation</param>
        /// <param name="addend2">The second addend in the add operation</param>
        public void Complex_Add(uint firstElement, WolaFunComplex addend1, WolaFunComplex addend2)
        {
            if (stacking == WOLA_EVEN)
            {
                double realA1, realA2, imagA1, imagA2;

                // Elements below firstElement keep their previous values. Element 0 is written
                // only when firstElement is 0.
                if (firstElement == 0)
                {
                    //do first element
                    realA1 = addend1.ComplexGetRealValue(0);
                    realA2 = addend2.ComplexGetRealValue(0);
                    realArray[0] = realA1 + realA2;
                    imagA1 = addend1.ComplexGetImagValue(0);
                    imagA2 = addend2.ComplexGetImagValue(0);
                    imagArray[0] = imagA1 + imagA2;
                }
                //do the rest
                for (uint e = Math.Max(1, firstElement); e < GetComplexLength; e++)
                {
                    realA1 = addend1.ComplexGetRealValue(e);
                    realA2 = addend2.ComplexGetRealValue(e);
                    imagA1 = addend1.ComplexGetImagValue(e);
                    imagA2 = addend2.ComplexGetImagValue(e);
                    realArray[e] = realA1 + realA2;
                    imagArray[e] = imagA1 + imagA2;
                }
            }
        } //end Complex_Add()        

        /// <summary>
        /// Copy all members of source to get.
        /// </summary>
        /// <param name="source">The Wola_Fun_Complex data being copied</param>
        public void ComplexCopy(WolaFunComplex source)
        {
            // The loop runs over this vector's length, so source must be at least as long.
            for (uint e = 0; e < GetComplexLength; e++)
            {
                realArray[e] = source.ComplexGetRealValue(e);
                imagArray[e] = source.ComplexGetImagValue(e);
            }
        } //end Complex_Copy()

        /// <summary>
        /// Copy all members of complex get to vecfun destination.
        /// </summary>
        /// <param name="destination">The Vecfun object being copied to, a contiguous array of real values</param>
        public void CopyComplexToVecfun(ref Vecfun destination)
        {
            uint counter;

            if (stacking == WOLA_EVEN)
            {
                // The Vecfun is split into two halves. Real parts go to [0, half) and imaginary
                // parts to [half, length). For a 32-entry Vecfun, half is 16, so imagArray[0]
                // lands at index 16 and the complex length must not exceed 16.
                counter = destination.GetLength / 2;
                destination.FloatSetValue((float)realArray[0], 0);
                destination.FloatSetValue((float)imagArray[0], counter);
                for (uint e = 1; e < GetComplexLength; e++)
                {
                    destination.FloatSetValue((float)realArray[e], e);
                    destination.FloatSetValue((float)imagArray[e], e + counter);
                }
            }
        } //end Vecfun_Copy_From_Complex

        /// <summary>
        /// Copy all members of vecfun source to complex get.
        /// </summary>
        /// <param name="source">The Vecfun object being copied from another used library, a contiguous array of real values</param>
        public void CopyVecfunToComplex(Vecfun source)
        {
            uint counter;

            if (stacking == WOLA_EVEN)
            {
                // This reads the same half-split layout that CopyComplexToVecfun writes. For a
                // 32-entry source the highest index read is complex length − 1 + 16, so at most 16
                // complex elements fit.
                counter = source.GetLength / 2;
                realArray[0] = source.array[0];
                imagArray[0] = source.array[counter];
                for (uint e = 1; e < GetComplexLength; e++)
                {
                    realArray[e] = source.array[e];
                    imagArray[e] = source.array[e + counter];
                }
            }
        } //end Complex_Copy_From_Vecfun()


        /// <summary>
        /// Calculate power of real/imag part, and store results in power .
        /// </summary>
        /// <param name="power">The Wola_Fun_Real object wherein the results are stored</param>
        public void ComplexCalculatePower(ref WolaFunReal power)
        {
            if (stacking == WOLA_EVEN)
            {
                power.realArray[0] = realArray[0] * realArray[0];
                // Element 0 holds two separate real values, so their squares are stored apart: the
                // real one at index 0 and the imaginary one just past the last complex index.
                // power therefore needs at least GetComplexLength + 1 entries, e.g. 17 for 16
                // complex elements.
                power.realArray[GetComplexLength] = imagArray[0] * imagArray[0];

                for (uint e = 1; e < GetComplexLength; e++)
                {
                    power.realArray[e] = realArray[e] * realArray[e] + imagArray[e] * imagArray[e];
                }
            }
        } //end Complex_Calculate_Power

        /// <summary>
        /// Returns the array real value at index.
        /// </summary>
        /// <param name="index">The index that the real value is stored at</param>
        /// <returns>The real value</returns>
        public double ComplexGetRealValue(uint index)
        {
            double realValue;
            realValue = realArray[index];
            return realValue;
        }

        /// <summary>
        /// Returns the array imaginary value at index.
        /// </summary>
        /// <param name="index">The index that the imaginary value is stored at</param>
        /// <returns>The imaginary value</returns>
        public double ComplexGetImagValue(uint index)
        {
            double imagValue;
            imagValue = imagArray[index];
            return imagValue;
        }

        /// <summary>
        /// Sets a values at a given index.
        /// </summary>
        /// <param name="realValue">The real value being set</param>
        /// <param name="index">The index this value is being set at</param>
        public void ComplexSetRealValue(double realValue, uint index)
        {
            realArray[index] = realValue;
        }

        /// <summary>
        /// Sets a values at a given index.
        /// </summary>
        /// <param name="imagValue">The imaginary value being set</param>
        /// <param name="index">The index this value is being set at</param>
        public void ComplexSetImagValue(double imagValue, uint index)
        {
            imagArray[index] = imagValue;
        }

        /// <summary>
        /// Round each real and imaginary value in complex row to nearest representable value depending on maxvalue and nbits.
        /// </summary>
        /// <param name="maxValue">The maximum value</param>
        /// <param name="nBits">The number of bits</param>
        public void ComplexRoundTwoBits(double maxValue, uint nBits)
        {
            // Values are quantised to steps of maxValue / 2^nBits, rounding halves up. Example:
            // maxValue 1.0 and nBits 15 give a step of 1/32768, and 0.3 becomes floor(9830.4 +
            // 0.5) / 32768 = 9830 / 32768. Values beyond ±maxValue are not clamped. nBits must
            // stay below 31, since 1 << 31 is negative as an int and C# masks int shift counts to
            // five bits.
            double rounder = (1 << (int)nBits) / maxValue;
            double invRounder = maxValue / (1 << (int)nBits);
            double rnd;

            for (uint e = 0; e < GetComplexLength; e++)
            {
                rnd = ((double)(Math.Floor(realArray[e] * rounder + 0.5))) * invRounder;
                realArray[e] = rnd;
                rnd = ((double)(Math.Floor(imagArray[e] * rounder + 0.5))) * invRounder;
                imagArray[e] = rnd;
            }
        } //end Complex_Round_Two_Bits

    } //End class WolaFun

    /// <summary>
    /// Wola_Fun_Toolbox
    /// </summary>
    public class WolaToolbox
    {
        //These booleans were from the Zenrovio wolalib.h No booleans are used in this code
        public const bool WOLATOOLBOX_FALSE = false;

        /// <summary>
        /// These booleans were from the Zenrovio wolalib.h No booleans are used in this code
        /// </summary>
        public const bool WOLATOOLBOX_TRUE = true;

        /// <summary>
        /// The Wola Toolbox scale.
        /// </summary>
        private double wolaToolboxScale;

        /// <summary>
        /// from wolalib.h
        /// </summary>
        private const double LC_WOLATOOLBOX_SCALE_ORG = 1.62;

        /// <summary>
        /// from wolalib.h
        /// </summary>
        private const double LC_WOLATOOLBOX_SCALE_RENO = 0.92;

        /// <summary>
        /// from wolalib.h
        /// </summary>

        private const uint LC_RENO_ANALYSIS_WINDOW_LENGTH = 64;

        /// <summary>
        /// from wolalib.h
        /// </summary>
        private const uint LC_RENO_SYNTHESIS_WINDOW_LENGTH = 32;

        /// <summary>
        /// from wolalib.h
        /// </summary>
        private const int WOLATOOLBOX_SYM = 1;

        /// <summary>
        /// from wolalib.h
        /// </summary>
        private const int WOLATOOLBOX_NONSYM = 0;

        private uint blockLength;
        private uint analysisBlockNumber;
        private uint synthesisBlockNumber;
        private WolaFunReal analysisBuffer;
        private WolaFunReal synthesisBuffer;
        private WolaFunReal analysisWindow;
        private WolaFunReal synthesisWindow;
        private FFT FFTdata;

        /// <summary>
        /// Wola_Fun_Toolbox constructor.
        /// </summary>
        /// <param name="analysisLengthIn">The anaylsis length</param>
        /// <param name="synthesisLengthIn">The synthesis length</param>
        /// <param name="blockLengthIn">The block length</param>
        /// <param name="fftLengthIn">The fft length</param>
        public WolaToolbox(uint analysisLengthIn, uint synthesisLengthIn, uint blockLengthIn, uint fftLengthIn)
        {
            blockLength = blockLengthIn;

            analysisBlockNumber = 0;
            synthesisBlockNumber = 0;
            analysisBuffer = new WolaFunReal(analysisLengthIn);
            synthesisBuffer = new WolaFunReal(synthesisLengthIn);
            analysisWindow = new WolaFunReal(analysisLengthIn);
            synthesisWindow = new WolaFunReal(synthesisLengthIn);

            FFTdata = new FFT(fftLengthIn);
            // This must follow the window allocation and FFT construction. GetFFTLength reads
            // FFTdata, and the window routine checks GetAnalysisLength and GetSynthesisLength,
            // which read the window arrays.
            LF_InitializeWindowReno(this.GetFFTLength, ref analysisWindow, ref synthesisWindow);

            // Only one configuration is accepted: analysis 64, synthesis 32, FFT 32 and block 8.
            // The FFT length is compared with the synthesis window constant because both are 32.
            // The windows are already filled when this throws, but the object never reaches the
            // caller.
            if (analysisLengthIn != LC_RENO_ANALYSIS_WINDOW_LENGTH ||
                synthesisLengthIn != LC_RENO_SYNTHESIS_WINDOW_LENGTH ||
                fftLengthIn != LC_RENO_SYNTHESIS_WINDOW_LENGTH ||
                blockLengthIn != 8)
            {
                throw new System.ArgumentOutOfRangeException("WolaToolbox: wola not tested with current settings");
            }
        }

        /// <summary>
        /// Set analysis window (copy to internal wola array).
        /// </summary>        
        /// <param name="analysisWindowIn">An analysis window</param> 
        /// <returns>
        /// True if the window has the analysis length and was copied.
        /// </returns>        
        public bool SetAnalysisWindow(WolaFunReal analysisWindowIn)
        {
            bool res;
            // The length must match exactly. On false the internal window keeps its previous
            // contents. Values are copied, so later changes to analysisWindowIn have no effect.
            if (analysisWindowIn.realArray.Length == this.GetAnalysisLength)
            {
                analysisWindow.Copy(this.GetAnalysisLength, 0, 0, analysisWindowIn);
                res = true;
            }
            else
            {
                res = false;
            };
            return res;
        }

        /// <summary>
        /// Set synthesis window (copy to internal wola array).
        /// </summary>        
        /// <param name="synthesisWindowIn">A synthesis window</param>  
        /// <returns>        
        /// True if the window has the synthesis length and was copied.
        /// </returns>        
        public bool SetSynthesisWindow(WolaFunReal synthesisWindowIn)
        {
            bool res;
            // The same exact-length rule applies. On false the previous synthesis window stays in
            // use.
            if (synthesisWindowIn.realArray.Length == this.GetSynthesisLength)
            {
                synthesisWindow.Copy(this.GetSynthesisLength, 0, 0, synthesisWindowIn);
                res = true;
            }
            else
            {
                res = false;
            };
            return res;
        }

        /// <summary>
        /// wola analysis operation.
        /// </summary>
        /// <param name="inData">Real array of double</param>
        /// <param name="outData">Complex array</param>
        /// <returns>        
        /// True if the analysis was performed.
        /// </returns>        
        public bool Analyze(WolaFunReal inData, ref WolaFunComplex outData)
        {
            bool res;

            if (outData.stacking == WolaFunComplex.WOLA_EVEN)
            {

                // Fresh arrays start zeroed on every call, so the fold below never carries sums
                // over from an earlier call. The fold adds each FFT-length segment of the windowed
                // frame onto [0, FFT length): with 64 and 32, [32..63] is added onto [0..31]. The
                // analysis length must be a multiple of the FFT length, or Accumulate reads past
                // inputWindow.
                WolaFunReal inputWindow = new WolaFunReal(this.GetAnalysisLength);
                WolaFunReal inputWindowAccumulate = new WolaFunReal(this.GetFFTLength);
                Vecfun fftInputVector = new Vecfun(this.GetFFTLength); //(float array) used for converting (double array)

                // Each call consumes one block of inData (8 samples in the accepted configuration)
                // and keeps the last analysis-length samples (64) across calls.
                analysisBuffer.UpdateBuffer(this.GetBlockLength, inData);
                //Multiply and window by hanning
                inputWindow.Multiply(this.GetAnalysisLength, analysisBuffer, analysisWindow);

                //Accumulate for stacking, 
                for (uint e = 0; e < this.GetAnalysisLength; e += this.GetFFTLength)
                    inputWindowAccumulate.Accumulate(this.GetFFTLength, 0, e, inputWindow);

                // Rotates the folded frame right by ((analysisBlockNumber + 2) % (FFT length /
                // block length)) * block length. With FFT length 32 and block length 8 the shift
                // cycles 16, 24, 0, 8 for blocks 0, 1, 2, 3 and then repeats.
                LF_CircularShiftRight(this.GetAnalysisLength, this.GetSynthesisLength, this.GetFFTLength, this.GetBlockLength, analysisBlockNumber, inputWindowAccumulate, ref inputWindowAccumulate);

                //FFT
                inputWindowAccumulate.ConvertWolaReal2Vecfun(this.GetFFTLength, 0, ref fftInputVector);
                FFTdata.RealInputFFT(fftInputVector, ref fftInputVector);
                // The FFT result is unpacked with the half-split layout, so outData may have at
                // most FFT length / 2 complex elements, which is 16 for FFT length 32.
                outData.CopyVecfunToComplex(fftInputVector);
                // If the counter wraps at 2^32 in an unchecked context, the shift sequence
                // continues without a jump, because 2^32 is a multiple of FFT length / block
                // length (4 here).
                analysisBlockNumber++;
                res = true;
            }
            else
            {
                // Odd-stacked analysis is not implemented.
                res = false;
            };
            return res;
        }

        /// <summary>
        /// wola synthesis operation.
        /// </summary>
        /// <param name="inData">A complex array</param>
        /// <param name="outData">Output real array of double</param>
        /// <returns>        
        /// True if the synthesis was performed.
        /// </returns>        
        public bool Synthesize(WolaFunComplex inData, ref WolaFunReal outData)
        {
            bool res;

            if (inData.stacking == WolaFunComplex.WOLA_EVEN)
            {
                Vecfun tempVector = new Vecfun(this.GetFFTLength);
                WolaFunReal outputWindow = new WolaFunReal(this.GetSynthesisLength);

                //IFFT
                inData.CopyComplexToVecfun(ref tempVector);
                FFTdata.complex2realIFFT(tempVector, ref tempVector);

                // Only the first FFT-length entries are filled, so outputWindow must be at least
                // FFT length long. This holds because synthesis length equals FFT length.
                outputWindow.ConvertVecfun2WolaReal(this.GetFFTLength, 0, tempVector);
                // Rotates the IFFT output left by (synthesisBlockNumber % (FFT length / block
                // length)) * block length, so with 32 and 8 the shift cycles 0, 8, 16, 24. The
                // analysis and synthesis counters advance independently, so they stay in step only
                // when Analyze and Synthesize are each called once per block.
                LF_CircularShiftLeft(this.GetAnalysisLength, this.GetSynthesisLength, this.GetFFTLength, this.GetBlockLength, synthesisBlockNumber, outputWindow, ref outputWindow);

                //Stack IFFT-output
                for (uint e = 1; e < (this.GetSynthesisLength / this.GetFFTLength); e++)
                    outputWindow.Copy(this.GetFFTLength, e * this.GetFFTLength, 0, outputWindow);

                // The stacking loop above copies the first FFT-length segment into each further
                // segment. With synthesis length equal to FFT length, as the constructor requires,
                // it runs zero times. Multiplying into outputWindow itself works because each
                // element is read before it is written at the same index.
                outputWindow.Multiply(this.GetSynthesisLength, synthesisWindow, outputWindow);
                // Overlap-add. synthesisBuffer keeps the not yet emitted tail of earlier frames
                // between calls, and the new windowed frame is summed onto it before the first
                // block is output.
                synthesisBuffer.Accumulate(this.GetSynthesisLength, 0, 0, outputWindow);
                outData.Copy(this.GetBlockLength, 0, 0, synthesisBuffer);

                // Only the first block length entries are zeroed because UpdateBuffer, with a
                // block shorter than the buffer, copies its new block from source index 0. These
                // zeros become the tail of synthesisBuffer after the shift, so the next
                // overlap-add starts from zero there.
                outputWindow.Set(this.GetBlockLength, 0.0f);
                synthesisBuffer.UpdateBuffer(this.GetBlockLength, outputWindow);

                synthesisBlockNumber++;
                res = true;
            }
            else
            {
                //Odd-stacked synthesis is not implemented.
                res = false;
            };
            return res;
        }
        /// <summary>
        /// Gets the length of the analysis window array
        /// </summary>
        public uint GetAnalysisLength
        {
            get { return (uint)analysisWindow.realArray.Length; }
        }

        /// <summary>
        /// Gets the length of the synthesis window array
        /// </summary>
        public uint GetSynthesisLength
        {
            get { return (uint)synthesisWindow.realArray.Length; }
        }

        /// <summary>
        /// Gets the block length, the number of real sample, or number of block samples with overlap
        /// </summary>
        public uint GetBlockLength
        {
            get { return blockLength; }
        }

        /// <summary>
        /// Gets the length of the FFT
        /// </summary>
        public uint GetFFTLength
        {
            get { return FFTdata.GetFFTLength; }
        }

        /// <summary>
        /// Gets the current window shift, the number of analysis operations since reset.
        /// </summary>
        public uint GetWindowshift
        {
            // This counts completed Analyze calls only; Synthesize keeps its own counter.
            get { return analysisBlockNumber; }
        }

        /// <summary>
        /// Gets the scale factor.
        /// </summary>
        public double GetScaleFactor
        {
            get { return wolaToolboxScale; }
        }

        /// <summary>
        /// Gets the last error
        /// </summary>
        /// <param name="npError">Not yet implemented. Assertion errors does not exist in this library.</param>
        /// <returns>Tthe assertion error, which is not yet implemented</returns>
        public int GetLastError(ref int[] npError)
        {
            int npReturnValue;
            npReturnValue = 0;
            return npReturnValue;
        }

        /// <summary>
        /// Resets the last error. Not yet implemented
        /// </summary>
        /// <returns>Return value for error</returns>
        public int ResetError()
        {
            int npResetValue;
            npResetValue = 0;
            return npResetValue;
        }

        /// <summary>
        /// Calculate wola window  sample by sample and scale.
        /// </summary>
        /// <param name="fftLength">The Fast Fourier Transform length</param>
        /// <param name="analysisWindow">Double array wola fun real filled with calculated window values for analysis</param>
        /// <param name="synthesisWindow">Double array wola fun real filled with calculated window values for synthesis</param>
        private void LF_InitializeWindow(uint fftLength, ref WolaFunReal analysisWindow, ref WolaFunReal synthesisWindow)
        {
            // The window is a sinc with zeros at every multiple of the FFT length, tapered by a
            // raised cosine. With FFT length 32 and analysis length 64, the first sample, e = −32,
            // is sin(−π)/(−π), which is zero up to rounding.
            int e;
            uint analysisLength, synthesisLength, halfAnalysisLength, index;
            double argument, sincValue, windowValue, hannValue;

            analysisLength = (uint)analysisWindow.realArray.Length;
            synthesisLength = (uint)synthesisWindow.realArray.Length;
            halfAnalysisLength = analysisLength / 2;
            double coeffSinc = Math.PI / fftLength;
            double coeffWin = Math.PI / analysisLength;
            wolaToolboxScale = LC_WOLATOOLBOX_SCALE_ORG;

            // Negative e goes through (uint)e + halfAnalysisLength, which in an unchecked context
            // wraps back to e + halfAnalysisLength. For example, e = −32 with half 32 gives index
            // 0.
            for (e = -((int)halfAnalysisLength); e < 0; e++)
            {
                argument = (e + 0.0) * coeffSinc;
                sincValue = Math.Sin(argument) / argument;
                analysisWindow.SetValue((uint)e + halfAnalysisLength, sincValue);
            }

            // The loop leaves e at 0, so this writes the centre sample at halfAnalysisLength. The
            // sinc limit 1.0 is set directly because sin(0)/0 would give NaN.
            analysisWindow.SetValue((uint)e + halfAnalysisLength, 1.0);

            for (e = 1; e < halfAnalysisLength; e++)
            {
                argument = (e + 0.0) * coeffSinc;
                sincValue = Math.Sin(argument) / argument;
                analysisWindow.SetValue((uint)e + halfAnalysisLength, sincValue);
            }

            // Scale the window by a raised-cosine window.
            for (e = 0; e < analysisLength; e++)
            {
                // The raised cosine 0.61 − 0.39·cos(2πe/N) is 0.22 at e = 0 and 1.0 at e = N/2.
                argument = 2 * (e + 0.0) * coeffWin;
                hannValue = 0.61 - 0.39 * Math.Cos(argument);
                windowValue = analysisWindow.realArray[e];
                analysisWindow.SetValue((uint)e, hannValue * windowValue);
            }

            // Equivalent synthesis window.
            index = 0;
            // This decimates the analysis window by analysisLength / synthesisLength, taking the
            // middle sample of each group. For 64 and 32 the step is 2 and the offset 1, so
            // indices 1, 3, …, 63 are used. analysisLength must be at least synthesisLength,
            // because a step of zero never ends the loop.
            for (e = 0; e < analysisLength; e += (int)(analysisLength / synthesisLength))
            {
                windowValue = analysisWindow.realArray[e + (int)(analysisLength / synthesisLength / 2)];
                synthesisWindow.SetValue(index, windowValue);
                index++;
            }
        } //end LF_InitializeWindow

        /// <summary>
        /// Calculate wola window from buffer sample by sample.
        /// </summary>
        /// <param name="fftLength">The Fast Fourier Transform length</param>
        /// <param name="analysisWindow">Double array wola fun real filled with calculated window values for analysis</param>
        /// <param name="synthesisWindow">Double array wola fun real filled with calculated window values for synthesis</param>
        private void LF_InitializeWindowReno(uint fftLength, ref WolaFunReal analysisWindow, ref WolaFunReal synthesisWindow)
        {
            bool dataIsValid = true;
            // The outer length check is what keeps the fixed-table SetValue calls inside the
            // arrays. The count checks after each table catch a table with fewer entries than its
            // window.
            if (GetAnalysisLength == LC_RENO_ANALYSIS_WINDOW_LENGTH && GetSynthesisLength == LC_RENO_SYNTHESIS_WINDOW_LENGTH)
            {
                uint index = 0;
                analysisWindow.SetValue(index++, +0.000000000000000);
                analysisWindow.SetValue(index++, +0.000457763671875);
                analysisWindow.SetValue(index++, +0.006744384765625);
                analysisWindow.SetValue(index++, +0.015319824218750);
                analysisWindow.SetValue(index++, +0.026519775390625);
                analysisWindow.SetValue(index++, +0.040557861328125);
                analysisWindow.SetValue(index++, +0.057739257812500);
                analysisWindow.SetValue(index++, +0.078216552734375);
                analysisWindow.SetValue(index++, +0.102142333984375);
                analysisWindow.SetValue(index++, +0.129577636718750);
                analysisWindow.SetValue(index++, +0.160614013671875);
                analysisWindow.SetValue(index++, +0.195129394531250);
                analysisWindow.SetValue(index++, +0.233062744140625);
                analysisWindow.SetValue(index++, +0.274169921875000);
                analysisWindow.SetValue(index++, +0.318176269531250);
                analysisWindow.SetValue(index++, +0.364807128906250);
                analysisWindow.SetValue(index++, +0.413543701171875);
                analysisWindow.SetValue(index++, +0.463958740234375);
                analysisWindow.SetValue(index++, +0.515502929687500);
                analysisWindow.SetValue(index++, +0.567535400390625);
                analysisWindow.SetValue(index++, +0.619476318359375);
                analysisWindow.SetValue(index++, +0.670593261718750);
                analysisWindow.SetValue(index++, +0.720245361328125);
                analysisWindow.SetValue(index++, +0.767761230468750);
                analysisWindow.SetValue(index++, +0.812408447265625);
                analysisWindow.SetValue(index++, +0.853576660156250);
                analysisWindow.SetValue(index++, +0.890625000000000);
                analysisWindow.SetValue(index++, +0.923004150390625);
                analysisWindow.SetValue(index++, +0.950225830078125);
                analysisWindow.SetValue(index++, +0.971862792968750);
                analysisWindow.SetValue(index++, +0.987548828125000);
                analysisWindow.SetValue(index++, +0.997070312500000);
                analysisWindow.SetValue(index++, +1.000000000000000);
                analysisWindow.SetValue(index++, +0.997070312500000);
                analysisWindow.SetValue(index++, +0.987548828125000);
                analysisWindow.SetValue(index++, +0.971862792968750);
                analysisWindow.SetValue(index++, +0.950225830078125);
                analysisWindow.SetValue(index++, +0.923004150390625);
                analysisWindow.SetValue(index++, +0.890625000000000);
                analysisWindow.SetValue(index++, +0.853576660156250);
                analysisWindow.SetValue(index++, +0.812408447265625);
                analysisWindow.SetValue(index++, +0.767761230468750);
                analysisWindow.SetValue(index++, +0.720245361328125);
                analysisWindow.SetValue(index++, +0.670593261718750);
                analysisWindow.SetValue(index++, +0.619476318359375);
                analysisWindow.SetValue(index++, +0.567535400390625);
                analysisWindow.SetValue(index++, +0.515502929687500);
                analysisWindow.SetValue(index++, +0.463958740234375);
                analysisWindow.SetValue(index++, +0.413543701171875);
                analysisWindow.SetValue(index++, +0.364807128906250);
                analysisWindow.SetValue(index++, +0.318176269531250);
                analysisWindow.SetValue(index++, +0.274169921875000);
                analysisWindow.SetValue(index++, +0.233062744140625);
                analysisWindow.SetValue(index++, +0.195129394531250);
                analysisWindow.SetValue(index++, +0.160614013671875);
                analysisWindow.SetValue(index++, +0.129577636718750);
                analysisWindow.SetValue(index++, +0.102142333984375);
                analysisWindow.SetValue(index++, +0.078216552734375);
                analysisWindow.SetValue(index++, +0.057739257812500);
                analysisWindow.SetValue(index++, +0.040557861328125);
                analysisWindow.SetValue(index++, +0.026519775390625);
                analysisWindow.SetValue(index++, +0.015319824218750);
                analysisWindow.SetValue(index++, +0.006744384765625);
                analysisWindow.SetValue(index++, +0.000457763671875);
                if (index == this.GetAnalysisLength)
                {
                    index = 0;
                    synthesisWindow.SetValue(index++, +0.000885009765625);
                    synthesisWindow.SetValue(index++, +0.004333496093750);
                    synthesisWindow.SetValue(index++, +0.011779785156250);
                    synthesisWindow.SetValue(index++, +0.024993896484375);
                    synthesisWindow.SetValue(index++, +0.045867919921875);
                    synthesisWindow.SetValue(index++, +0.075958251953125);
                    synthesisWindow.SetValue(index++, +0.116271972656250);
                    synthesisWindow.SetValue(index++, +0.166809082031250);
                    synthesisWindow.SetValue(index++, +0.226562500000000);
                    synthesisWindow.SetValue(index++, +0.293182373046875);
                    synthesisWindow.SetValue(index++, +0.363189697265625);
                    synthesisWindow.SetValue(index++, +0.432281494140625);
                    synthesisWindow.SetValue(index++, +0.495574951171875);
                    synthesisWindow.SetValue(index++, +0.548217773437500);
                    synthesisWindow.SetValue(index++, +0.585998535156250);
                    synthesisWindow.SetValue(index++, +0.605743408203125);
                    synthesisWindow.SetValue(index++, +0.605743408203125);
                    synthesisWindow.SetValue(index++, +0.585998535156250);
                    synthesisWindow.SetValue(index++, +0.548217773437500);
                    synthesisWindow.SetValue(index++, +0.495574951171875);
                    synthesisWindow.SetValue(index++, +0.432281494140625);
                    synthesisWindow.SetValue(index++, +0.363189697265625);
                    synthesisWindow.SetValue(index++, +0.293182373046875);
                    synthesisWindow.SetValue(index++, +0.226562500000000);
                    synthesisWindow.SetValue(index++, +0.166809082031250);
                    synthesisWindow.SetValue(index++, +0.116271972656250);
                    synthesisWindow.SetValue(index++, +0.075958251953125);
                    synthesisWindow.SetValue(index++, +0.045867919921875);
                    synthesisWindow.SetValue(index++, +0.024993896484375);
                    synthesisWindow.SetValue(index++, +0.011779785156250);
                    synthesisWindow.SetValue(index++, +0.004333496093750);
                    synthesisWindow.SetValue(index++, +0.000885009765625);
                    if (index == this.GetSynthesisLength)
                    {
                        // The scale constant is taken only when both tables fit exactly.
                        // GetScaleFactor exposes it, but Analyze and Synthesize do not apply it.
                        this.wolaToolboxScale = LC_WOLATOOLBOX_SCALE_RENO;
                    }
                    else
                    {
                        dataIsValid = false;
                    }
                }
                else
                {
                    dataIsValid = false;
                }
            }
            else
            {
                dataIsValid = false;
            }
            // On any mismatch both windows are zeroed and the scale falls back to 1.0, so
            // Synthesize then outputs only zeros.
            if (dataIsValid == false)
            {
                analysisWindow.Set(this.GetAnalysisLength, 0.0f);
                synthesisWindow.Set(this.GetSynthesisLength, 0.0f);
                this.wolaToolboxScale = 1.0;
            }
        } //end LF_InitializeWindowReno

        /// <summary>
        /// Circular shift input, blockNumber * blockLength spaces to the right, razz analysis 
        /// </summary>
        /// <param name="analysisLength">Length of Analysis</param>
        /// <param name="synthesisLength">Length of Synthesis</param>
        /// <param name="fftLength">Length of FFT</param>
        /// <param name="blockLength">Length of block</param>
        /// <param name="blockNumber">The number of the block</param>
        /// <param name="input">Where we are starting to circular shift from</param>
        /// <param name="output">Into which output do we want to store the shift</param>
        private void LF_CircularShiftRight(uint analysisLength, uint synthesisLength, uint fftLength, uint blockLength, uint blockNumber, WolaFunReal input, ref WolaFunReal output)
        {
            // Example with FFT length 32 and block length 8 at shift 8: input[24..31] lands at
            // output[0..7] and input[0..23] at output[8..31]. A shift of 0 makes the first copy
            // empty. fftLength / blockLength must be non-zero, since a zero modulus throws
            // DivideByZeroException.
            uint shift = ((blockNumber + 2) % (fftLength / blockLength)) * blockLength;
            // The temporary copy is needed because callers pass the same object as input and
            // output. Writing the two pieces straight from input would read values that the first
            // piece already overwrote.
            WolaFunReal tempShift = new WolaFunReal(fftLength);
            tempShift.Copy(fftLength, 0, 0, input);

            //Shift in two pieces
            output.Copy(shift, 0, fftLength - shift, tempShift);
            output.Copy(fftLength - shift, shift, 0, tempShift);
        }

        /// <summary>
        ///  Circular left shift input, blockNumber*blockLength points (for synthesis)
        /// </summary>
        /// <param name="analysisLength">Length of Analysis</param>
        /// <param name="synthesisLength">Length of Synthesis</param>
        /// <param name="fftLength">Length of FFT</param>
        /// <param name="blockLength">Length of block</param>
        /// <param name="blockNumber">The number of the block</param>
        /// <param name="input">Where we are starting to circular shift from</param>
        /// <param name="output">Into which output do we want to store the shift</param>
        private void LF_CircularShiftLeft(uint analysisLength, uint synthesisLength, uint fftLength, uint blockLength, uint blockNumber, WolaFunReal input, ref WolaFunReal output)
        {
            // Example at shift 8 with FFT length 32: input[8..31] goes to output[0..23] and
            // input[0..7] to output[24..31]. This undoes a right shift by the same amount.
            uint shift = (blockNumber % (fftLength / blockLength)) * blockLength;
            WolaFunReal tempShift = new WolaFunReal(fftLength);
            tempShift.Copy(fftLength, 0, 0, input);

            //Shift in two pieces
            output.Copy(fftLength - shift, 0, shift, tempShift);
            output.Copy(shift, fftLength - shift, 0, tempShift);
        }
    } //End Wola_Fun_Toolbox  
}
