/*
 * Wraps a fixed-length float array and runs in-place block operations on it for signal processing.
 * These cover copying to and from float and double arrays, shifting and copying ranges, arithmetic
 * between vectors, pseudo-random noise, FIR filtering, clipping and level bounds, dB conversion,
 * ERLE smoothing and interpolation. The receiver's array is the destination, and other Vecfun
 * arguments are sources read through their public arrays. Many methods clamp element counts to the
 * lengths involved and quietly do less work instead of throwing. Others, such as the clip, bound,
 * flip and power routines, index directly, so the caller must pass counts and offsets that fit.
 * The length never changes after construction.
 */
using System;

namespace Zenrovio.Hia.Engineering.Firmware.Roxo
{
    public class Vecfun // this makes function prototypes much more readable
    {// this array is limited to 32 bits for convenient interaction with firmware
        /// <summary>
        /// The reference is readonly, but the elements are public. Methods such as FloatCopy and
        /// FloatMultiply read other instances through source.array directly.
        /// </summary>
        public readonly float[] array;
        /// <summary>
        /// Besides the dB conversion, this value is added to both the numerator and denominator of
        /// the ERLE ratio, so two silent blocks give a ratio of 1 instead of a division by zero.
        /// </summary>
        private const float LC_EPSILON = 1e-12f; // cannot be zero, because log(0) -> -inf

        /// <summary>
        /// A new float array starts at zero, so a fresh Vecfun is all zeros.
        /// </summary>
        public Vecfun(UInt32 numberOfElements)
        {
            array = new float[(int)numberOfElements];
        }

        /// <summary>
        /// Copies min(numberOfElements, array1.Length) values. A longer source is truncated and a
        /// shorter one leaves the tail at zero. Example: n = 4 with a 2-element source gives {a0,
        /// a1, 0, 0}.
        /// </summary>
        public Vecfun(UInt32 numberOfElements, float[] array1)
        {
            array = new float[(int)numberOfElements];
            for (UInt32 element = 0; element < Math.Min(numberOfElements, (UInt32)array1.Length); element++)
            {
                array[(int)element] = array1[(int)element];
            }
        }

        /// <summary>
        /// Uses the same truncate-or-pad rule as the float constructor, narrowing each double to
        /// float.
        /// </summary>
        public Vecfun(UInt32 numberOfElements, double[] array1)
        {
            array = new float[(int)numberOfElements];
            for (UInt32 element = 0; element < Math.Min(numberOfElements, (UInt32)array1.Length); element++)
            {
                array[(int)element] = (float)(array1[(int)element]);
            }
        }

        /// <summary>
        /// Allocates the same length and copies every element through FloatCopy, so the new object
        /// has its own storage.
        /// </summary>
        public Vecfun(Vecfun input)
        {
            array = new float[(int)input.GetLength];
            FloatCopy(input.GetLength, 0, 0, input);
        }

        public UInt32 GetLength
        {
            get
            {
                return (UInt32)array.Length;
            }
        }

        /// <summary>
        /// This is all or nothing. When the requested count fits both arrays, the first
        /// numberOfElements values are copied; otherwise nothing is copied and numberOfElementsSet
        /// is 0. Example: vector length 8, arrayIn length 5: a request of 6 sets 0 and zeroes all 8
        /// elements, while a request of 3 sets 3 and zeroes elements 3 to 7.
        /// </summary>
        public void FloatSet(float[] arrayIn, UInt32 numberOfElements, ref UInt32 numberOfElementsSet)
        { // copy array into vecfun structure, first numberOfElements elements are copied to the beginning of the vecfun
            // if elements remain unwritted they are filled with zeros
            if (numberOfElements <= Math.Min(GetLength, (UInt32)arrayIn.Length))
            {
                for (Int32 element = 0; element < numberOfElements; element++)
                {
                    array[element] = arrayIn[element];
                }
                numberOfElementsSet = numberOfElements;
            }
            else
            {
                numberOfElementsSet = 0;
            }
            // GetLength - numberOfElementsSet cannot go below zero, because numberOfElementsSet is
            // either 0 or a count already checked against GetLength.
            FloatZero(GetLength - numberOfElementsSet, numberOfElementsSet);
        }

        /// <summary>
        /// arrayIn.Length - firstElement mixes int and uint, so it is computed as a signed 64-bit
        /// value. A firstElement past the end gives a negative bound, and nothing is set. Example:
        /// arrayIn length 10, firstElement 6, vector length 8: at most 4 elements fit.
        /// </summary>
        public void DoubleSet(double[] arrayIn, UInt32 numberOfElements, UInt32 firstElement, ref UInt32 numberOfElementsSet)
        { // copy array into vecfun structure, numberOfElements elements starting at firstElement are copied to the beginning of the vecfun
            // if elements remain unwritted they are filled with zeros
            if (numberOfElements <= Math.Min(GetLength, arrayIn.Length - firstElement))
            {
                for (Int32 element = 0; element < numberOfElements; element++)
                {
                    array[element] = (float)arrayIn[element + firstElement];
                }
                numberOfElementsSet = numberOfElements;
            }
            else
            {
                numberOfElementsSet = 0;
            }
            FloatZero(GetLength - numberOfElementsSet, numberOfElementsSet);
        }

        /// <summary>
        /// Uses the same all-or-nothing test as FloatSet, limited by both lengths. The tail loop
        /// then zeroes arrayOut from numberOfElementsGet to its end, so a failed request clears the
        /// whole output. arrayOut is written in place and the ref is never reassigned.
        /// </summary>
        public void FloatGet(ref float[] arrayOut, UInt32 numberOfElements, ref UInt32 numberOfElementsGet)
        { // copy array out of vecfun structure, first numberOfElements elements are copied to the beginning of arrayOut
            // if elements remain unwritted they are filled with zeros
            if (numberOfElements <= Math.Min(GetLength, (UInt32)arrayOut.Length))
            {
                for (Int32 element = 0; element < numberOfElements; element++)
                {
                    arrayOut[element] = array[element];
                }
                numberOfElementsGet = numberOfElements;
            }
            else
            {
                numberOfElementsGet = 0;
            }
            for (UInt32 element = numberOfElementsGet; element < arrayOut.Length; element++)
            {
                arrayOut[element] = 0.0f;
            }
        }

        /// <summary>
        /// The Int64 cast keeps GetLength - firstElement signed, so a firstElement beyond the
        /// length fails the test instead of wrapping to a huge unsigned bound. Example: length 8,
        /// firstElement 5, arrayOut length 10: up to 3 elements can be fetched, and asking for 4
        /// returns 0 and zeroes all of arrayOut.
        /// </summary>
        public void DoubleGet(ref double[] arrayOut, UInt32 numberOfElements, UInt32 firstElement, ref UInt32 numberOfElementsGet)
        { // copy array out of vecfun structure, numberOfElements elements starting at firstElement are copied to the beginning of arrayOut
            // if elements remain unwritted they are filled with zeros
            if (numberOfElements <= Math.Min((Int64)GetLength - firstElement, arrayOut.Length))
            {
                for (Int32 element = 0; element < numberOfElements; element++)
                {
                    arrayOut[element] = (double)array[element + firstElement];
                }
                numberOfElementsGet = numberOfElements;
            }
            else
            {
                numberOfElementsGet = 0;
            }
            for (UInt32 element = numberOfElementsGet; element < arrayOut.Length; element++)
            {
                arrayOut[element] = 0.0;
            }
        }

        public void FloatMove(UInt32 numberOfElements, UInt32 firstElementDestination, UInt32 firstElementSource)
        { // move elements of the vecfun structure to new location (move is done from beginning to end)
            // elements which would be over the end of the structure are truncated
            if ((numberOfElements + Math.Max(firstElementDestination, firstElementSource)) > GetLength)
            {
                numberOfElements = GetLength - Math.Max(firstElementDestination, firstElementSource);
            }
            // Both ranges lie in one array and may overlap, so the copy direction matters. Moving
            // toward lower indices copies front to back; otherwise it copies back to front, so
            // each source element is read before it is overwritten. Example: moving 3 elements
            // from 0 to 1 copies 2 to 3, then 1 to 2, then 0 to 1.
            if (firstElementSource > firstElementDestination)
            {
                for (UInt32 element = 0; element < numberOfElements; element++)
                {
                    array[element + firstElementDestination] = array[element + firstElementSource];
                }
            }
            else
            {
                // A signed 64-bit counter lets the loop reach -1 and stop, where an unsigned one
                // would wrap at 0. A count of 0 starts at -1 and does nothing.
                for (Int64 element = (Int64)numberOfElements - 1; element >= 0; element--)
                {
                    array[element + firstElementDestination] = array[element + firstElementSource];
                }
            }
        }

        public void FloatSetValue(float value, UInt32 valueIndex)
        {
            // Out-of-range indices are ignored without error.
            if (valueIndex < GetLength)
            {
                array[valueIndex] = value;
            }
        }

        public void Vecfun_FloatAccValue(float valueToAdd, UInt32 index)
        { // hardware accelerator run this function through operator()(Datavalue input, WolaContext& context) 
            // Indices past the end are ignored, as in FloatSetValue.
            if (index < GetLength)
            {
                array[index] += valueToAdd;
            }
        }

        public void FloatCopy(UInt32 numberOfElements, UInt32 firstElementDestination, UInt32 firstElementSource, Vecfun source)
        { // copy elements from source into the selected position of destimation vector
            // Two clamps apply: first to the room left in this vector after
            // firstElementDestination, then to what source holds after firstElementSource.
            // Example: this length 8, source length 4, a request of 6 to position 4 from position
            // 1: min(10, 8) - 4 = 4, then min(5, 4) - 1 = 3 elements are copied.
            UInt32 numberOfCopyableElements = Math.Min(numberOfElements + firstElementDestination, GetLength) - firstElementDestination;
            numberOfCopyableElements = Math.Min(numberOfCopyableElements + firstElementSource, source.GetLength) - firstElementSource;
            for (UInt32 element = 0; element < numberOfCopyableElements; element++)
            {
                array[element + firstElementDestination] = source.array[element + firstElementSource];
            }
        }

        public void FloatScale(UInt32 numberOfElements, UInt32 firstElement, float scale)
        { // scale elements within the vecfun structure, array[number] *= scale
            // The end index is clamped to the length, so a range running past the end scales only
            // the part that exists. A firstElement at or past the end scales nothing.
            UInt32 lastElement = Math.Min(numberOfElements + firstElement, GetLength);
            for (UInt32 element = firstElement; element < lastElement; element++)
            {
                array[element] *= scale;
            }
        }

        public void FloatZero(UInt32 numberOfElements)
        { // set the first numberOfElements elements to zero
            // A count above the length clears the whole vector.
            for (UInt32 element = 0; element < Math.Min(numberOfElements, GetLength); element++)
            {
                array[element] = 0.0f;
            }
        }

        public void FloatZero(UInt32 numberOfElements, UInt32 firstElement)
        { // set numberOfElements elements starting at firstElement to zero
            // The stop index is clamped to the length. FloatSet and DoubleSet use this overload to
            // clear the unwritten tail.
            for (UInt32 element = firstElement; element < Math.Min(numberOfElements + firstElement, GetLength); element++)
            {
                array[element] = 0.0f;
            }
        }

        public void FloatCreateNoise(UInt32 numberOfElements, float scale, ref UInt32 seed)
        { // generate random numbers and write them into the vecfun structure, array[number] = rand * scale
            // CNoiseGenerator in WolaXCN.cpp
            UInt64 tempseed = seed;
            for (UInt32 element = 0; element < numberOfElements; element++)
            {
                // Linear congruential step with the state masked to 32 bits. Holding the state in
                // 64 bits keeps the product from overflowing before the mask is applied.
                tempseed = tempseed * 1103515245 + 12345;
                tempseed = tempseed & 0xFFFFFFFF;
                tempseed = (UInt32)(tempseed);
                // Dividing by 65536 and taking modulo 32768 keeps bits 16 to 30 of the state, a
                // value from 0 to 32767.
                Int32 maskedseed = (Int32)((tempseed / 65536) % 32768);
                // Maps 0..32767 onto roughly -1..+1 before scaling. 0 gives -1, 16384 gives about
                // 0.00003, and 32767 gives about 1.0.
                array[element] = (maskedseed * 6.103702e-5f - 1.0f) * scale;
            }
            // The final state goes back to the caller so the next call continues the same
            // sequence. numberOfElements is not clamped here, so it must not exceed the length.
            seed = (UInt32)tempseed;
        }

        public void FloatUpdateBuffer(Vecfun inputBlock)
        { // inputBlock and common buffer must be the same size
            // the same code is used in ACO WolaXCN.cpp, no other place identified
            if (inputBlock.GetLength > GetLength)
            {
                // Treats this vector as a history with the newest samples at the end. A block
                // longer than the history replaces it with the block's last GetLength samples.
                // Example: history 4, block 6: block elements 2 to 5 are copied.
                FloatCopy(GetLength, 0, inputBlock.GetLength - GetLength, inputBlock);
            }
            else
            {
                // Otherwise the oldest samples are dropped by shifting the rest left by the block
                // length, and the block is appended at the end. Example: history 8, block 3:
                // elements 3 to 7 move to 0 to 4, and the block fills 5 to 7. Equal sizes move
                // nothing and copy the whole block.
                FloatMove(GetLength - inputBlock.GetLength, 0, inputBlock.GetLength);
                FloatCopy(inputBlock.GetLength, GetLength - inputBlock.GetLength, 0, inputBlock);
            }
        }

        public void FloatMultiply(UInt32 numberOfElements, Vecfun factor1, Vecfun factor2)
        { // multiply elements between vecfun structures, the result is vecfun structure
            // factor1 and factor2 can be the same object, e.g. power
            numberOfElements = Math.Min(numberOfElements, factor1.GetLength);
            numberOfElements = Math.Min(numberOfElements, factor2.GetLength);
            // The count is clamped to the shortest of the three vectors. Each element is read
            // before it is written at the same index, so this vector may also be one of the
            // factors.
            numberOfElements = Math.Min(numberOfElements, GetLength);
            for (UInt32 element = 0; element < numberOfElements; element++)
            {
                array[element] = factor1.array[element] * factor2.array[element];
            }
        }

        public void FloatMultiplyAcc(UInt32 numberOfElements, Vecfun factor1, Vecfun factor2)
        { // multiply and accumulate elements between vecfun structures, the result is vecfun structure
            // factor1 and factor2 can be the same object, e.g. power
            numberOfElements = Math.Min(numberOfElements, factor1.GetLength);
            numberOfElements = Math.Min(numberOfElements, factor2.GetLength);
            numberOfElements = Math.Min(numberOfElements, GetLength);
            for (UInt32 element = 0; element < numberOfElements; element++)
            {
                // Adds into the existing contents, so the caller clears this vector first when a
                // plain sum of products is needed.
                array[element] += factor1.array[element] * factor2.array[element];
            }
        }

        public void FloatSubtract(UInt32 numberOfElements, Vecfun minuend, Vecfun subtrahend)
        { // subtract elements between vecfun structures, the result is vecfun structure
            // minuend and subtrahend must not be the same object, otherwise result is zero
            numberOfElements = Math.Min(numberOfElements, minuend.GetLength);
            numberOfElements = Math.Min(numberOfElements, subtrahend.GetLength);
            numberOfElements = Math.Min(numberOfElements, GetLength);
            for (UInt32 element = 0; element < numberOfElements; element++)
            {
                array[element] = minuend.array[element] - subtrahend.array[element];
            }
        }

        public void FloatAccumulation(UInt32 numberOfElements, UInt32 firstElementDestination, UInt32 firstElementSource, Vecfun addend)
        { // accumulate elements from addend into the selected position of destination vector
            numberOfElements = Math.Min(numberOfElements, addend.GetLength);
            // The clamp uses whole lengths and ignores both offsets. firstElementDestination plus
            // the count must fit this vector, and firstElementSource plus the count must fit
            // addend.
            numberOfElements = Math.Min(numberOfElements, GetLength);
            for (UInt32 element = 0; element < numberOfElements; element++)
            {
                array[element + firstElementDestination] += addend.array[element + firstElementSource];
            }
        }

        public void FloatFilterBufferArray(Vecfun inputBuffer, Vecfun input, Vecfun coefficients)
        { // FIR filter with input buffer
            // WolaXCN.cpp, CWolaMemcpyFloat
            UInt32 numberOfCoefficients = coefficients.GetLength;
            double filteredValue = 0.0;

            // For each output sample n, the sum runs over coefficient k times input[n-k] while n-k
            // lies inside this block, then continues into the buffered history. The sum is kept in
            // double and narrowed once. Example with 3 coefficients: output 0 = c0*in[0] +
            // c1*buf[last] + c2*buf[last-1], and output 1 = c0*in[1] + c1*in[0] + c2*buf[last].
            // input must be at least as long as this vector.
            for (UInt32 sampleNumber = 0; sampleNumber < GetLength; sampleNumber++)
            {
                filteredValue = 0.0;
                Int32 first = (Int32)sampleNumber;
                uint counter = 0;

                while ((first >= 0) && (counter < numberOfCoefficients))
                {
                    filteredValue += coefficients.array[counter] * input.array[first];
                    first--;
                    counter++;
                }

                // Continues into the history from its last element. This assumes
                // inputBuffer holds at least numberOfCoefficients-1 past samples, with the newest
                // at the end.
                first = (Int32)inputBuffer.GetLength - 1;
                // counter keeps the coefficient index where the block ran out, while first
                // restarts at the newest history sample for each output.
                while (counter < numberOfCoefficients)
                {
                    filteredValue += coefficients.array[counter] * inputBuffer.array[first];
                    counter++;
                    first--;
                }
                array[sampleNumber] = (float)filteredValue;
            }
        }

        public void FloatSumSqr(UInt32 numberOfElements, ref float sumSqr)
        { // WolaXCN.cpp, CWolaSumSqrFloatEx
            // the function accumulates into sumSqr value
            // therefore it is the users responsibility to set the initial value
            for (UInt32 element = 0; element < Math.Min(numberOfElements, GetLength); element++)
            {
                // Adds the square of each element in the clamped range to the caller's running
                // value.
                sumSqr = sumSqr + (array[element] * array[element]);
            }
        }

        public void FloatFlip(UInt32 numberOfElements, UInt32 firstElementDestination, UInt32 firstElementSource, Vecfun source)
        { // WolaXCN.cpp, CWolaFlipFloatEx
            float temporaryValue;
            UInt32 endCounter;
            // endCounter is half the count rounded up, so an odd count also visits the middle
            // element, which swaps with itself. Example: 5 elements give 3 passes: 0↔4, 1↔3, 2↔2.
            if ((numberOfElements % 2) != 0)
            {
                endCounter = (numberOfElements + 1) >> 1;
            }
            else
            {
                endCounter = numberOfElements >> 1;
            }
            for (UInt32 counter = 0; counter < endCounter; counter++)
            {
                // Holding the front value before writing lets the reversal work in place when
                // source is this vector and both offsets match. Counts and offsets are not clamped
                // and must fit both arrays.
                temporaryValue = source.array[counter + firstElementSource];
                array[counter + firstElementDestination] = source.array[numberOfElements - 1 - counter + firstElementSource];
                array[numberOfElements - 1 - counter + firstElementDestination] = temporaryValue;
            }
        }

        public void FloatClip(Vecfun dataIn, UInt32 numberOfElements, float cliplevel, ref UInt32 numberOfElementsClipped)
        { // WolaXCN.cpp, CWolaClipFloat
            // A negative level is replaced by its magnitude, so the clip is symmetric around zero.
            if (cliplevel < 0.0f)
            {
                cliplevel = -cliplevel;
            }
            numberOfElementsClipped = 0;
            // Each value beyond ±cliplevel is set to the limit and counted; a value equal to the
            // limit passes unchanged and is not counted. Example: level 1, data {2, -0.5, -3}
            // gives {1, -0.5, -1} with count 2.
            for (UInt32 element = 0; element < numberOfElements; element++)
            {
                if (dataIn.array[element] > cliplevel)
                {
                    numberOfElementsClipped++;
                    array[element] = cliplevel;
                }
                else if (dataIn.array[element] < -cliplevel)
                {
                    array[element] = -cliplevel;
                    numberOfElementsClipped++;
                }
                else
                {
                    array[element] = dataIn.array[element];
                }
            }
        }

        /// <summary>
        /// Acts as a lower bound: each element below maximumLevel is raised to it and counted, so
        /// the result is max(element, maximumLevel). Example: level 0, data {-1, 2, 0} gives {0, 2,
        /// 0} with count 1.
        /// </summary>
        public void FloatMaximum(Vecfun dataIn, UInt32 numberOfElements, float maximumLevel, ref UInt32 numberOfElementsSetToMaximum)
        { // WolaXCN.cpp, CWolaMinFloat
            numberOfElementsSetToMaximum = 0;
            for (UInt32 element = 0; element < numberOfElements; element++)
            {
                if (dataIn.array[element] < maximumLevel)
                {
                    numberOfElementsSetToMaximum++;
                    array[element] = maximumLevel;
                }
                else
                {
                    array[element] = dataIn.array[element];
                }
            }
        }

        /// <summary>
        /// Applies the same lower bound per element, taking each bound from maximumLevel at the
        /// same index.
        /// </summary>
        public void FloatMaximum(Vecfun dataIn1, UInt32 numberOfElements, Vecfun maximumLevel, ref UInt32 numberOfElementsSetToMaximum)
        { // WolaXCN.cpp, CWolaMinFloatVec
            numberOfElementsSetToMaximum = 0;
            for (UInt32 element = 0; element < numberOfElements; element++)
            {
                if (dataIn1.array[element] < maximumLevel.array[element])
                {
                    numberOfElementsSetToMaximum++;
                    array[element] = maximumLevel.array[element];
                }
                else
                {
                    array[element] = dataIn1.array[element];
                }
            }
        }

        /// <summary>
        /// Acts as an upper bound: elements above minimumLevel are lowered to it and counted,
        /// giving min(element, minimumLevel). Equal values are kept and not counted.
        /// </summary>
        public void FloatMinimum(Vecfun dataIn, UInt32 numberOfElements, float minimumLevel, ref UInt32 numberOfElementsSetToMinimum)
        { // WolaXCN.cpp, CWolaMaximumFloat
            numberOfElementsSetToMinimum = 0;
            for (UInt32 element = 0; element < numberOfElements; element++)
            {
                if (dataIn.array[element] > minimumLevel)
                {
                    numberOfElementsSetToMinimum++;
                    array[element] = minimumLevel;
                }
                else
                {
                    array[element] = dataIn.array[element];
                }
            }
        }

        public void FloatGetAbsoluteMaximum(UInt32 numberOfElements, ref float absoluteMaximumValue)
        { // WolaXCN.cpp, CWolaMaxAbsFloat, COMPACTcheck   
            // Starting from 0 means a count of 0 returns 0 and the result is never negative. The
            // count is not clamped to the length.
            absoluteMaximumValue = 0.0f;
            for (UInt32 element = 0; element < numberOfElements; element++)
            {
                absoluteMaximumValue = Math.Max(absoluteMaximumValue, Math.Abs(array[element]));
            }
        }

        public void FloatCalculateERLE(UInt32 numberOfElements, Vecfun desiredSignal, ref float erle)
        { // erle = erle + timeConstant * (erleRatio - erle); 
            // WolaXCN.cpp, CWolaERLEFloat

            float power1, power2;
            power1 = 0.0f;
            power2 = 0.0f;
            float timeConstant = 0.010f;
            float erleRatio;
            // Blocks of exactly 128 elements use a smoothing step of 0.005; every other size uses
            // 0.01.
            if (numberOfElements == 128)
            {
                timeConstant = 0.005f;
            }
            desiredSignal.FloatSumSqr(numberOfElements, ref power1);
            FloatSumSqr(numberOfElements, ref power2);
            // The ratio is the desired signal's energy over this vector's energy in the same
            // range. Both sums are started at zero above, because FloatSumSqr accumulates.
            erleRatio = (power1 + LC_EPSILON) / (power2 + LC_EPSILON);
            // One-pole smoothing toward the new ratio, with erle carrying the caller's state
            // between calls. Example: erle 1, ratio 3 and step 0.01 give 1.02.
            erle = erle + timeConstant * (erleRatio - erle);
        }

        public void FloatdB10(UInt32 numberOfElements, Vecfun source)
        { // data.dB10()
            for (UInt32 element = 0; element < numberOfElements; element++)
            {
                // Epsilon is added before the absolute value, and the log is taken in double.
                // Example: 100 gives 20 dB, and 0 gives 10*log10(1e-12) = -120 dB rather than
                // negative infinity.
                array[element] = 10 * (float)Math.Log10(Math.Abs((double)source.array[element] + LC_EPSILON));
            }
        }

        public void FloatdB10ToPower(UInt32 numberOfElements, Vecfun source)
        { // data.dB10ToPower()
            for (UInt32 element = 0; element < numberOfElements; element++)
            {
                // Inverse of FloatdB10 for power values: 20 dB gives 100 and 0 dB gives 1.
                array[element] = (float)Math.Pow(10.0, source.array[element] * 0.1);
            }
        }

        public void FloatPower(UInt32 numberOfElements, UInt32 firstElementSource, Vecfun source)
        { // data.power(); data.power(,,fftHandle.getupper())
            for (UInt32 element = 0; element < numberOfElements; element++)
            {
                // Squares source elements from firstElementSource into this vector from index 0.
                // There is no clamp, so the range must fit both vectors.
                array[element] = (source.array[element + firstElementSource] * source.array[element + firstElementSource]);
            }
        }

        public bool FloatCheckVector(UInt32 numberOfElements, float absoluteMaximumValue, float nonZeroValue)
        { // data.check(_net.get(COMP_OVERFLOW)); data.check(_net.get(COMP_FFTOVE), 4.95f)
            // COMPACTcheck.cpp, CompactCheckVector()
            bool returnValue = false;
            bool rangeOK = true;
            bool valueOK = true;
            float absolute;
            for (UInt32 element = 0; element < numberOfElements; element++)
            {
                absolute = (float)Math.Abs(array[element]);
                if (absolute >= nonZeroValue)
                {
                    returnValue = true;
                }
                if (absolute > absoluteMaximumValue)
                {
                    rangeOK = false;
                }
            }
            // Passes only when at least one element reaches nonZeroValue in magnitude and none
            // exceeds absoluteMaximumValue. A count of 0 returns false. Example: limits 4.95 and
            // 1e-6: {0, 5} fails on range and {0, 0} fails as all zero.
            valueOK = (rangeOK & returnValue);
            return valueOK;
        }

        public bool FloatCheckAllZeroVector(UInt32 numberOfElements, float nonZeroValue)
        { // data.check(_net.get(COMP_OVERFLOW)); data.check(_net.get(COMP_FFTOVE), 4.95f)
            // COMPACTcheck.cpp, CompactCheckVector()
            bool returnValue = true;
            float absolute;
            // Returns true when no element in the clamped range reaches nonZeroValue, so an empty
            // range returns true.
            for (UInt32 element = 0; element < Math.Min(numberOfElements, (UInt32)array.Length); element++)
            {
                absolute = (float)Math.Abs(array[element]);
                if (absolute >= nonZeroValue)
                {
                    returnValue = false;
                }
            }
            return returnValue;
        }

        public void FloatLinspace(float beginValue, float endValue, UInt32 numberOfElements)
        { // Matlab linspace command
            UInt32 currentNumberOfElements = Math.Min(numberOfElements, GetLength);
            if (currentNumberOfElements > 1)
            {
                // The step spreads the span over count-1 gaps so both ends are reached. Example: 0
                // to 1 with 5 elements gives 0, 0.25, 0.5, 0.75, 1. A single element takes
                // endValue, and a count of 0 writes nothing.
                float increment = (endValue - beginValue) / (currentNumberOfElements - 1.0f);
                for (UInt32 count = 0; count < currentNumberOfElements; count++)
                {
                    array[count] = beginValue + increment * count;
                }
            }
            else if (currentNumberOfElements == 1)
            {
                array[0] = endValue;
            }
        }

        public void FloatLinearInterpolate(Vecfun xOld, Vecfun yOld, UInt32 numberOfOldElements, Vecfun xNew, UInt32 numberOfNewElements)
        { // WolaXCN.cpp, CWolaLinearInterpolationFloat
            UInt32 oldElements = Math.Min(numberOfOldElements, Math.Min(xOld.GetLength, yOld.GetLength));
            UInt32 newElements = Math.Min(numberOfNewElements, Math.Min(xNew.GetLength, GetLength));
            bool OK = true;
            OK = xNew.FloatStrictMonotonicIncrease(newElements);
            OK &= xOld.FloatStrictMonotonicIncrease(oldElements);
            // Both x vectors must be strictly increasing over their clamped counts; otherwise this
            // vector is left unchanged.
            if (OK)
            {
                UInt32 oldCounter = 0;
                UInt32 newCounter = 0;

                float dx = 1.0f;
                float slope = 0.0f;
                // New points left of the first old x take the first old y.
                while (newCounter < newElements && xNew.array[newCounter] < xOld.array[oldCounter])
                {
                    array[newCounter++] = yOld.array[oldCounter];
                }
                while (newCounter < xNew.GetLength && oldCounter < (xOld.GetLength - 1))
                {
                    // Advances to the old segment whose right end is at or past the new x. The
                    // search only moves forward, which relies on xNew increasing.
                    while (oldCounter < (xOld.GetLength - 1) && xOld.array[oldCounter + 1] < xNew.array[newCounter])
                    {
                        oldCounter++;
                    }
                    if (oldCounter >= (xOld.GetLength - 1)) break;
                    dx = xOld.array[oldCounter + 1] - xOld.array[oldCounter];
                    slope = (yOld.array[oldCounter + 1] - yOld.array[oldCounter]) / dx;
                    // Straight-line value on that segment. Example: old points (0,0) and (2,4)
                    // with new x 1 give slope 2 and result 2.
                    array[newCounter] = yOld.array[oldCounter] + slope * (xNew.array[newCounter] - xOld.array[oldCounter]);
                    newCounter++;
                }

                // New points beyond the last old x take the last old y.
                while (newCounter < xNew.GetLength)
                {
                    array[newCounter++] = yOld.array[yOld.GetLength - 1];
                }
            }
        }

        public void FloatInterpolateSigmoid(Vecfun xOld, Vecfun yOld, UInt32 numberOfOldElements, Vecfun xNew, UInt32 numberOfNewElements, float tau)
        { // linearise the sigmoid function with the straight line (y = k (x - xOld[0]) + y[0])
            // WolaXCN.cpp, CWolaSigmoidInterpolationFloat
            UInt32 oldElements = Math.Min(numberOfOldElements, Math.Min(xOld.GetLength, yOld.GetLength));
            UInt32 newElements = Math.Min(numberOfNewElements, Math.Min(xNew.GetLength, GetLength));
            bool OK = true;
            OK = xNew.FloatStrictMonotonicIncrease(newElements);
            OK &= xOld.FloatStrictMonotonicIncrease(oldElements);
            // Requires at least as many new points as old ones and strictly increasing x in both;
            // otherwise the output is untouched.
            if ((newElements >= oldElements) && (OK))
            {
                float difference = 0.0f;
                float meanValue = 0.0f;
                float tauPerDifferenceValue = 0.0f;
                float weight;

                UInt32 oldCounter = 1;
                UInt32 newCounter = 0;
                double exponent = 0.0;
                while ((newCounter < newElements) && (oldCounter < oldElements))
                {
                    difference = xOld.array[oldCounter] - xOld.array[oldCounter - 1];
                    meanValue = 0.5f * (xOld.array[oldCounter] + xOld.array[oldCounter - 1]);
                    if (difference > 0.0f)
                    {
                        tauPerDifferenceValue = tau / difference;
                    }
                    else
                    {
                        tauPerDifferenceValue = tau / LC_EPSILON;
                    }
                    // The old segment from x[k-1] to x[k] serves the new points up to x[k]. Points
                    // below the first old x fall into the first segment, and points above the last
                    // old x are not written.
                    while ((newCounter < newElements) && (xNew.array[newCounter] <= xOld.array[oldCounter]))
                    {
                        exponent = (tau * (xNew.array[newCounter] - meanValue));
                        // Logistic weight centred on the segment midpoint: 0.5 there, tending to 1
                        // on the left and 0 on the right, with tau setting the sharpness. Example:
                        // tau 10, old points (0,0) and (1,2): x 0.5 gives 1, and x 0 gives a
                        // weight of about 0.9933 and a result of about 0.013.
                        weight = (float)(1.0 / (1.0 + Math.Exp(exponent)));
                        array[newCounter] = yOld.array[oldCounter - 1] * weight + (1.0f - weight) * yOld.array[oldCounter];
                        newCounter++;
                    }
                    oldCounter++;
                }

            }
        }

        public bool FloatStrictMonotonicIncrease(UInt32 numberOfElements)
        { // WolaXCN.cpp, CWolaStrictMonotonicIncreaseFloat
            UInt32 elements = Math.Min(numberOfElements, GetLength);
            bool monotonic = true;
            for (UInt32 count = 1; count < elements; count++)
            {
                // Equal neighbours fail the test, and fewer than two elements always pass.
                if (array[count] <= array[count - 1])
                {
                    monotonic = false;
                }
            }
            return monotonic;
        }
    }
}
