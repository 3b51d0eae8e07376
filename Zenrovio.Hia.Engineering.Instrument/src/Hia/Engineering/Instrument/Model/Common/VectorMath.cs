using Zenrovio.Hia.Engineering.Instrument.Model.Common;
using System;

namespace Zenrovio.Hia.Engineering.Instrument.Model.Common
{
    /// <summary>
    /// A class to provide vector based math operations.
    /// </summary>
    public static class VectorMath
    {
        /// <summary>
        /// Element-wise min of two arrays.
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static Broadband16Stimulus Min(Broadband16Stimulus a, Broadband16Stimulus b)
        {
            // Every Min, Pow, Log10, Abs and DotProduct loop runs to the cached enum count, not to
            // Data.Length. A Data array shorter than that count throws IndexOutOfRangeException,
            // and any extra elements are ignored.
            var result = new Broadband16Stimulus();
            var dataa = a.Data;
            var datab = b.Data;
            // The comparison is false when either operand is NaN, so the element from b is taken.
            // A NaN in a is dropped and a NaN in b is kept. Math.Min would return NaN in both
            // cases. On a tie, b's element is chosen.
            for (var index = 0; index < broadband16EnumCount; index++)
            {
                // The write goes through result.Data inside the loop, unlike the Pow and Log10
                // overloads, which cache the result array first. Both forms assume Data returns
                // the same array on every read.
                result.Data[index] = dataa[index] < datab[index] ? dataa[index] : datab[index];
            }
            return result;
        }

        /// <summary>
        /// Element-wise min of a float and a vector.
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static Broadband16Stimulus Min(float a, Broadband16Stimulus b)
        {
            var result = new Broadband16Stimulus();
            var datab = b.Data;
            for (var index = 0; index < broadband16EnumCount; index++)
            {
                // If a is NaN, the comparison is false and the vector element is returned. A
                // scalar NaN therefore leaves b unchanged instead of turning every element into
                // NaN.
                result.Data[index] = a < datab[index] ? a : datab[index];
            }
            return result;
        }

        /// <summary>
        /// Element-wise min of a vector and float.
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static Broadband16Stimulus Min(Broadband16Stimulus a, float b)
        {
            var result = new Broadband16Stimulus();
            var dataa = a.Data;
            for (var index = 0; index < broadband16EnumCount; index++)
            {
                // If b is NaN, the comparison is false and b (NaN) is written to every element. A
                // NaN in the vector is kept. The result depends on operand order, so swapping the
                // arguments changes NaN handling.
                result.Data[index] = dataa[index] < b ? dataa[index] : b;
            }
            return result;
        }

        /// <summary>
        /// Element-wise power of a float by elements of a vector.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="exponents"></param>
        /// <returns></returns>
        public static Broadband16Stimulus Pow(float value, Broadband16Stimulus exponents)
        {
            var result = new Broadband16Stimulus();
            var values = result.Data;
            var exps = exponents.Data;
            for (var index = 0; index < broadband16EnumCount; index++)
            {
                // Math.Pow is evaluated in double and then narrowed to float. A result above float
                // range becomes Infinity. For example, 10 to the power 40 fits a double but
                // overflows float. A negative base with a non-integer exponent gives NaN.
                values[index] = (float)Math.Pow(value, exps[index]);
            }
            return result;
        }

        /// <summary>
        /// Common base 10 log of every element in the vector.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static Broadband16Stimulus Log10(Broadband16Stimulus value)
        {
            var result = new Broadband16Stimulus();
            var resultValues = result.Data;
            var values = value.Data;
            for (var index = 0; index < broadband16EnumCount; index++)
            {
                // Math.Log10 returns -Infinity for 0 and NaN for negative or NaN inputs, and
                // nothing here guards against them. For example, 100 gives 2, and 0 gives
                // -Infinity, which then flows into any later sums.
                resultValues[index] = (float)Math.Log10(values[index]);
            }
            return result;
        }

        /// <summary>
        /// Element-wise min of two arrays.
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static Broadband24Stimulus Min(Broadband24Stimulus a, Broadband24Stimulus b)
        {
            var result = new Broadband24Stimulus();
            var dataa = a.Data;
            var datab = b.Data;
            for (var index = 0; index < broadband24EnumCount; index++)
            {
                // Same rules as the 16-band Min: a NaN comparison takes b's element, and a tie
                // takes b's element.
                result.Data[index] = dataa[index] < datab[index] ? dataa[index] : datab[index];
            }
            return result;
        }

        /// <summary>
        /// Element-wise min of a float and a vector.
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static Broadband24Stimulus Min(float a, Broadband24Stimulus b)
        {
            var result = new Broadband24Stimulus();
            var datab = b.Data;
            for (var index = 0; index < broadband24EnumCount; index++)
            {
                result.Data[index] = a < datab[index] ? a : datab[index];
            }
            return result;
        }

        /// <summary>
        /// Element-wise min of a vector and float.
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static Broadband24Stimulus Min(Broadband24Stimulus a, float b)
        {
            var result = new Broadband24Stimulus();
            var dataa = a.Data;
            for (var index = 0; index < broadband24EnumCount; index++)
            {
                result.Data[index] = dataa[index] < b ? dataa[index] : b;
            }
            return result;
        }

        /// <summary>
        /// Element-wise power of a float by elements of a vector.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="exponents"></param>
        /// <returns></returns>
        public static Broadband24Stimulus Pow(float value, Broadband24Stimulus exponents)
        {
            var result = new Broadband24Stimulus();
            var values = result.Data;
            var exps = exponents.Data;
            for (var index = 0; index < broadband24EnumCount; index++)
            {
                // Narrowed to float, so anything beyond float range becomes Infinity even though
                // Math.Pow computed a finite double.
                values[index] = (float)Math.Pow(value, exps[index]);
            }
            return result;
        }

        /// <summary>
        /// Common base 10 log of every element in the vector.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static Broadband24Stimulus Log10(Broadband24Stimulus value)
        {
            var result = new Broadband24Stimulus();
            var resultValues = result.Data;
            var values = value.Data;
            for (var index = 0; index < broadband24EnumCount; index++)
            {
                // A zero element yields -Infinity and a negative element yields NaN.
                resultValues[index] = (float)Math.Log10(values[index]);
            }
            return result;
        }

        /// <summary>
        /// Double counterpart of Min. The NaN and tie rules are the same: any NaN comparison takes
        /// b's element.
        /// </summary>
        public static Broadband16StimulusDouble Min(Broadband16StimulusDouble a, Broadband16StimulusDouble b)
        {
            var result = new Broadband16StimulusDouble();
            var dataa = a.Data;
            var datab = b.Data;
            for (var index = 0; index < broadband16EnumCount; index++)
            {
                result.Data[index] = dataa[index] < datab[index] ? dataa[index] : datab[index];
            }
            return result;
        }

        /// <summary>
        /// The vector here is the float Broadband16Stimulus, but the result is
        /// Broadband16StimulusDouble. Each float element is widened to double for the comparison
        /// and the store. For example, a = 0.1 against an element of 0.5f stores 0.1 exactly as a
        /// double.
        /// </summary>
        public static Broadband16StimulusDouble Min(double a, Broadband16Stimulus b)
        {
            var result = new Broadband16StimulusDouble();
            var datab = b.Data;
            for (var index = 0; index < broadband16EnumCount; index++)
            {
                result.Data[index] = a < datab[index] ? a : datab[index];
            }
            return result;
        }


        /// <summary>
        /// If b is NaN, every element becomes NaN. A NaN element in a is replaced by b.
        /// </summary>
        public static Broadband16StimulusDouble Min(Broadband16StimulusDouble a, double b)
        {
            var result = new Broadband16StimulusDouble();
            var dataa = a.Data;
            for (var index = 0; index < broadband16EnumCount; index++)
            {
                result.Data[index] = dataa[index] < b ? dataa[index] : b;
            }
            return result;
        }

        /// <summary>
        /// Element-wise power of a double by elements of a vector.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="exponents"></param>
        /// <returns></returns>
        public static Broadband16StimulusDouble Pow(double value, Broadband16StimulusDouble exponents)
        {
            var result = new Broadband16StimulusDouble();
            var values = result.Data;
            var exps = exponents.Data;
            for (var index = 0; index < broadband16EnumCount; index++)
            {
                // No narrowing happens here, so results stay finite up to the double range. A
                // negative base with a fractional exponent still gives NaN.
                values[index] = Math.Pow(value, exps[index]);
            }
            return result;
        }


        /// <summary>
        /// Common base 10 log of every element in the vector.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static Broadband16StimulusDouble Log10(Broadband16StimulusDouble value)
        {
            var result = new Broadband16StimulusDouble();
            var resultValues = result.Data;
            var values = value.Data;
            for (var index = 0; index < broadband16EnumCount; index++)
            {
                // Zero gives -Infinity and negative values give NaN, kept at double precision.
                resultValues[index] = Math.Log10(values[index]);
            }
            return result;
        }


        /// <summary>
        /// Broadband80Stimulus and Broadband100Stimulus are built with a null argument. The loop
        /// assumes the resulting Data array holds at least broadband80EnumCount elements.
        /// </summary>
        public static Broadband80Stimulus Min(Broadband80Stimulus a, Broadband80Stimulus b)
        {
            var result = new Broadband80Stimulus((System.Collections.Generic.IEnumerable<Broadband80>)null);
            var dataa = a.Data;
            var datab = b.Data;
            for (var index = 0; index < broadband80EnumCount; index++)
            {
                // Any NaN comparison takes b's element, and so does a tie.
                result.Data[index] = dataa[index] < datab[index] ? dataa[index] : datab[index];
            }
            return result;
        }

        /// <summary>
        /// Element-wise min of a float and a vector.
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static Broadband80Stimulus Min(float a, Broadband80Stimulus b)
        {
            var result = new Broadband80Stimulus((System.Collections.Generic.IEnumerable<Broadband80>)null);
            var datab = b.Data;
            for (var index = 0; index < broadband80EnumCount; index++)
            {
                // A scalar NaN leaves b's elements unchanged.
                result.Data[index] = a < datab[index] ? a : datab[index];
            }
            return result;
        }

        /// <summary>
        /// Element-wise min of a vector and float.
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static Broadband80Stimulus Min(Broadband80Stimulus a, float b)
        {
            var result = new Broadband80Stimulus((System.Collections.Generic.IEnumerable<Broadband80>)null);
            var dataa = a.Data;
            for (var index = 0; index < broadband80EnumCount; index++)
            {
                // A scalar NaN is written into every element.
                result.Data[index] = dataa[index] < b ? dataa[index] : b;
            }
            return result;
        }

        /// <summary>
        /// Element-wise power of a float by elements of a vector.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="exponents"></param>
        /// <returns></returns>
        public static Broadband80Stimulus Pow(float value, Broadband80Stimulus exponents)
        {
            var result = new Broadband80Stimulus((System.Collections.Generic.IEnumerable<Broadband80>)null);
            var values = result.Data;
            var exps = exponents.Data;
            for (var index = 0; index < broadband80EnumCount; index++)
            {
                // The double result is narrowed to float, so overflow becomes Infinity.
                values[index] = (float)Math.Pow(value, exps[index]);
            }
            return result;
        }

        /// <summary>
        /// Common base 10 log of every element in the vector.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static Broadband80Stimulus Log10(Broadband80Stimulus value)
        {
            var result = new Broadband80Stimulus((System.Collections.Generic.IEnumerable<Broadband80>)null);
            var resultValues = result.Data;
            var values = value.Data;
            for (var index = 0; index < broadband80EnumCount; index++)
            {
                // Zero gives -Infinity and negative values give NaN.
                resultValues[index] = (float)Math.Log10(values[index]);
            }
            return result;
        }

        /// <summary>
        /// Inner product for Broadband80Stimulus vectors.
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static float DotProduct(Broadband80Stimulus a, Broadband80Stimulus b)
        {
            var dataa = a.Data;
            var datab = b.Data;
            // The sum is accumulated in float, so rounding error builds up across the 80 terms. A
            // single Infinity gives Infinity, and Infinity times 0 gives NaN.
            float result = 0;
            for (var index = 0; index < broadband80EnumCount; index++)
            {
                // Each product is float times float before being added to the float sum.
                result += dataa[index] * datab[index];
            }
            return result;
        }

        /// <summary>
        /// Double-precision dot product over the 16 bands, with the sum kept in double.
        /// </summary>
        public static double DotProduct(Broadband16StimulusDouble a, Broadband16StimulusDouble b)
        {
            var dataa = a.Data;
            var datab = b.Data;
            // Starts at 0, so an enum count of zero would return 0.
            double result = 0;
            for (var index = 0; index < broadband16EnumCount; index++)
            {
                result += dataa[index] * datab[index];
            }
            return result;
        }

        /// <summary>
        /// Inner product for Broadband16Stimulus vectors.
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static float DotProduct(Broadband16Stimulus a, Broadband16Stimulus b)
        {
            var dataa = a.Data;
            var datab = b.Data;
            // The float sum rounds at each step, so term order affects the low bits of the result.
            float result = 0;
            for (var index = 0; index < broadband16EnumCount; index++)
            {
                result += dataa[index] * datab[index];
            }
            return result;
        }

        /// <summary>
        /// Element-wise absolute value of a Broadband80Stimulus vector. 
        /// </summary>
        /// <param name="values"></param>
        /// <returns></returns>
        public static Broadband80Stimulus Abs(Broadband80Stimulus values)
        {
            var result = new Broadband80Stimulus((System.Collections.Generic.IEnumerable<Broadband80>)null);
            var resultValues = result.Data;
            var valvesValues = values.Data;
            for (var index = 0; index < broadband80EnumCount; index++)
            {
                // Math.Abs on float never throws, and NaN stays NaN. The local named valvesValues
                // is just the input data.
                resultValues[index] = Math.Abs(valvesValues[index]);
            }
            return result;
        }

        /// <summary>
        /// Element-wise min of two arrays.
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static Broadband100Stimulus Min(Broadband100Stimulus a, Broadband100Stimulus b)
        {
            var result = new Broadband100Stimulus((System.Collections.Generic.IEnumerable<Broadband100>)null);
            var dataa = a.Data;
            var datab = b.Data;
            for (var index = 0; index < broadband100EnumCount; index++)
            {
                // Any NaN comparison takes b's element, and so does a tie.
                result.Data[index] = dataa[index] < datab[index] ? dataa[index] : datab[index];
            }
            return result;
        }

        /// <summary>
        /// Element-wise min of a float and a vector.
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static Broadband100Stimulus Min(float a, Broadband100Stimulus b)
        {
            var result = new Broadband100Stimulus((System.Collections.Generic.IEnumerable<Broadband100>)null);
            var datab = b.Data;
            for (var index = 0; index < broadband100EnumCount; index++)
            {
                // A scalar NaN leaves b's elements unchanged.
                result.Data[index] = a < datab[index] ? a : datab[index];
            }
            return result;
        }

        /// <summary>
        /// Element-wise min of a vector and float.
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static Broadband100Stimulus Min(Broadband100Stimulus a, float b)
        {
            var result = new Broadband100Stimulus((System.Collections.Generic.IEnumerable<Broadband100>)null);
            var dataa = a.Data;
            for (var index = 0; index < broadband100EnumCount; index++)
            {
                // A scalar NaN is written into every element.
                result.Data[index] = dataa[index] < b ? dataa[index] : b;
            }
            return result;
        }

        /// <summary>
        /// Element-wise power of a float by elements of a vector.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="exponents"></param>
        /// <returns></returns>
        public static Broadband100Stimulus Pow(float value, Broadband100Stimulus exponents)
        {
            var result = new Broadband100Stimulus((System.Collections.Generic.IEnumerable<Broadband100>)null);
            var values = result.Data;
            var exps = exponents.Data;
            for (var index = 0; index < broadband100EnumCount; index++)
            {
                // The double result is narrowed to float, so overflow becomes Infinity.
                values[index] = (float)Math.Pow(value, exps[index]);
            }
            return result;
        }

        /// <summary>
        /// Common base 10 log of every element in the vector.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static Broadband100Stimulus Log10(Broadband100Stimulus value)
        {
            var result = new Broadband100Stimulus((System.Collections.Generic.IEnumerable<Broadband100>)null);
            var resultValues = result.Data;
            var values = value.Data;
            for (var index = 0; index < broadband100EnumCount; index++)
            {
                // Zero gives -Infinity and negative values give NaN.
                resultValues[index] = (float)Math.Log10(values[index]);
            }
            return result;
        }


        /// <summary>
        /// Inner product for Broadband100Stimulus vectors.
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static float DotProduct(Broadband100Stimulus a, Broadband100Stimulus b)
        {
            var dataa = a.Data;
            var datab = b.Data;
            // Float accumulation over 100 terms, so precision loss grows with the band count.
            float result = 0;
            for (var index = 0; index < broadband100EnumCount; index++)
            {
                result += dataa[index] * datab[index];
            }
            return result;
        }


        public static double DotProduct(Broadband24StimulusDouble a, Broadband24StimulusDouble b)
        {
            var dataa = a.Data;
            var datab = b.Data;
            // The accumulator is double, so the 24 products keep double precision.
            double result = 0;
            for (var index = 0; index < broadband24EnumCount; index++)
            {
                result += dataa[index] * datab[index];
            }
            return result;
        }

        /// <summary>
        /// Inner product for Broadband24Stimulus vectors.
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static float DotProduct(Broadband24Stimulus a, Broadband24Stimulus b)
        {
            var dataa = a.Data;
            var datab = b.Data;
            float result = 0;
            // Float accumulation, so rounding depends on term order.
            for (var index = 0; index < broadband24EnumCount; index++)
            {
                result += dataa[index] * datab[index];
            }
            return result;
        }


        /// <summary>
        /// element-wise absolute value of a Broadband100Stimulus vector.
        /// </summary>
        /// <param name="values"></param>
        /// <returns></returns>
        public static Broadband100Stimulus Abs(Broadband100Stimulus values)
        {
            var result = new Broadband100Stimulus((System.Collections.Generic.IEnumerable<Broadband100>)null);
            var resultValues = result.Data;
            var valvesValues = values.Data;
            for (var index = 0; index < broadband100EnumCount; index++)
            {
                // Math.Abs on float does not throw; NaN stays NaN.
                resultValues[index] = Math.Abs(valvesValues[index]);
            }
            return result;
        }

        /// <summary>
        /// Element-wise absolute value of a Broadband16Stimulus vector. 
        /// </summary>
        /// <param name="values"></param>
        /// <returns></returns>
        public static Broadband16Stimulus Abs(Broadband16Stimulus values)
        {
            var result = new Broadband16Stimulus();
            var resultValues = result.Data;
            var valvesValues = values.Data;
            for (var index = 0; index < broadband16EnumCount; index++)
            {
                resultValues[index] = Math.Abs(valvesValues[index]);
            }
            return result;
        }

        /// <summary>
        /// Element-wise absolute value of a Broadband24Stimulus vector. 
        /// </summary>
        /// <param name="values"></param>
        /// <returns></returns>
        public static Broadband24Stimulus Abs(Broadband24Stimulus values)
        {
            var result = new Broadband24Stimulus();
            var resultValues = result.Data;
            var valvesValues = values.Data;
            for (var index = 0; index < broadband24EnumCount; index++)
            {
                resultValues[index] = Math.Abs(valvesValues[index]);
            }
            return result;
        }

        public static Broadband16StimulusDouble Abs(Broadband16StimulusDouble values)
        {
            var result = new Broadband16StimulusDouble();
            var resultValues = result.Data;
            var valvesValues = values.Data;
            for (var index = 0; index < broadband16EnumCount; index++)
            {
                // Math.Abs on double does not throw; NaN stays NaN.
                resultValues[index] = Math.Abs(valvesValues[index]);
            }
            return result;
        }

        /// <summary>
        /// Element-wise addition of puretone value arrays. Preserves left side frequencies.
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static PuretoneStimulus[] Add(this PuretoneStimulus[] a, PuretoneStimulus[] b)
        {
            // The result length comes from a. Elements are paired by position, not by Tone. b must
            // have at least a.Length elements or this throws, any extra elements in b are ignored,
            // and b's tones are never checked. An empty a returns an empty array, and a null a or
            // b throws NullReferenceException.
            PuretoneStimulus[] result = new PuretoneStimulus[a.Length];
            for (int index = 0; index < a.Length; index++)
            {
                // A new stimulus is built for each element, so neither input array is modified.
                // Only a's Tone is carried into the result.
                result[index] = new PuretoneStimulus(a[index].Tone, a[index].Value + b[index].Value);
            }
            return result;
        }

        /// <summary>
        /// Element-wise addition of broadband values to a puretone value array. Preserves left side frequencies.
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static PuretoneStimulus[] Add(this PuretoneStimulus[] a, Broadband80Stimulus b)
        {
            PuretoneStimulus[] result = new PuretoneStimulus[a.Length];
            for (int index = 0; index < a.Length; index++)
            {
                // The Tone enum's integer value is used directly as an index into b.Data. Every
                // tone in a must cast to an index below the broadband length, or this throws. For
                // example, a tone whose value is 5 adds b.Data[5].
                result[index] = new PuretoneStimulus(a[index].Tone, a[index].Value + b.Data[(int)a[index].Tone]);
            }
            return result;
        }

        /// <summary>
        /// Element-wise addition of broadband value arrays.
        /// </summary>
        /// <param name="b"></param>
        /// <param name="a"></param>
        /// <returns></returns>
        public static PuretoneStimulus[] Add(this Broadband80Stimulus b, PuretoneStimulus[] a)
        {
            PuretoneStimulus[] result = new PuretoneStimulus[a.Length];
            for (int index = 0; index < a.Length; index++)
            {
                // Same lookup as above with the operands reversed. Float addition is commutative,
                // so the result equals a.Add(b). The tones come from the array argument, not from
                // the broadband.
                result[index] = new PuretoneStimulus(a[index].Tone, b.Data[(int)a[index].Tone] + a[index].Value);
            }
            return result;
        }


        /// <summary>
        /// Element-wise addition.
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static PuretoneStimulus[] Add(this PuretoneStimulus[] a, float b)
        {
            PuretoneStimulus[] result = new PuretoneStimulus[a.Length];
            for (int index = 0; index < a.Length; index++)
            {
                // Adds the same scalar to every tone's value. A NaN scalar makes every value NaN.
                result[index] = new PuretoneStimulus(a[index].Tone, a[index].Value + b);
            }
            return result;
        }


        /// <summary>
        /// Element-wise addition.
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static PuretoneStimulus[] Add(this float b, PuretoneStimulus[] a)
        {
            PuretoneStimulus[] result = new PuretoneStimulus[a.Length];
            for (int index = 0; index < a.Length; index++)
            {
                // Scalar-first form of the call above; it gives the same values in the same order.
                result[index] = new PuretoneStimulus(a[index].Tone, b + a[index].Value);
            }
            return result;
        }

        /// <summary>
        /// Element-wise substraction of puretone value arrays. Preserves left side frequencies.
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static PuretoneStimulus[] Subtract(this PuretoneStimulus[] a, PuretoneStimulus[] b)
        {
            PuretoneStimulus[] result = new PuretoneStimulus[a.Length];
            for (int index = 0; index < a.Length; index++)
            {
                // Pairs by position, so b must line up with a tone for tone. Only a's tones are
                // kept, and b is not checked.
                result[index] = new PuretoneStimulus(a[index].Tone, a[index].Value - b[index].Value);
            }
            return result;
        }

        /// <summary>
        /// Element-wise subtraction.
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static PuretoneStimulus[] Subtract(this PuretoneStimulus[] a, float b)
        {
            PuretoneStimulus[] result = new PuretoneStimulus[a.Length];
            for (int index = 0; index < a.Length; index++)
            {
                // Subtracts the scalar from each value. For example, a value of 60 minus 10 gives
                // 50.
                result[index] = new PuretoneStimulus(a[index].Tone, a[index].Value - b);
            }
            return result;
        }

        /// <summary>
        /// Element-wise subtraction.
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static PuretoneStimulus[] Subtract(this float b, PuretoneStimulus[] a)
        {
            PuretoneStimulus[] result = new PuretoneStimulus[a.Length];
            for (int index = 0; index < a.Length; index++)
            {
                // The operand order is reversed here: each result is the scalar minus the value.
                // For example, a scalar of 10 with a value of 60 gives -50, not 50.
                result[index] = new PuretoneStimulus(a[index].Tone, b - a[index].Value);
            }
            return result;
        }

        /// <summary>
        /// Element-wise addition of puretone value arrays. Preserves left side frequencies.
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static PuretoneTo10KHzStimulus[] Add(this PuretoneTo10KHzStimulus[] a, PuretoneTo10KHzStimulus[] b)
        {
            PuretoneTo10KHzStimulus[] result = new PuretoneTo10KHzStimulus[a.Length];
            for (int index = 0; index < a.Length; index++)
            {
                // Pairs by position. b.Length must be at least a.Length, and b's tones are
                // ignored.
                result[index] = new PuretoneTo10KHzStimulus(a[index].Tone, a[index].Value + b[index].Value);
            }
            return result;
        }


        /// <summary>
        /// Element-wise addition of broadband values to a puretone value array. Preserves left side frequencies.
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static PuretoneTo10KHzStimulus[] Add(this PuretoneTo10KHzStimulus[] a, Broadband100Stimulus b)
        {
            PuretoneTo10KHzStimulus[] result = new PuretoneTo10KHzStimulus[a.Length];
            for (int index = 0; index < a.Length; index++)
            {
                // The tone's enum value indexes b.Data, so each tone here must map below the
                // 100-band length.
                result[index] = new PuretoneTo10KHzStimulus(a[index].Tone, a[index].Value + b.Data[(int)a[index].Tone]);
            }
            return result;
        }


        /// <summary>
        /// Element-wise addition of broadband value arrays.
        /// </summary>
        /// <param name="b"></param>
        /// <param name="a"></param>
        /// <returns></returns>
        public static PuretoneTo10KHzStimulus[] Add(this Broadband100Stimulus b, PuretoneTo10KHzStimulus[] a)
        {
            PuretoneTo10KHzStimulus[] result = new PuretoneTo10KHzStimulus[a.Length];
            for (int index = 0; index < a.Length; index++)
            {
                // Scalar-broadband-first form. It gives the same result as a.Add(b) and keeps a's
                // tones.
                result[index] = new PuretoneTo10KHzStimulus(a[index].Tone, b.Data[(int)a[index].Tone] + a[index].Value);
            }
            return result;
        }

        /// <summary>
        /// Element-wise addition.
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static PuretoneTo10KHzStimulus[] Add(this PuretoneTo10KHzStimulus[] a, float b)
        {
            PuretoneTo10KHzStimulus[] result = new PuretoneTo10KHzStimulus[a.Length];
            for (int index = 0; index < a.Length; index++)
            {
                // The scalar is added to every value.
                result[index] = new PuretoneTo10KHzStimulus(a[index].Tone, a[index].Value + b);
            }
            return result;
        }

        /// <summary>
        /// Element-wise addition.
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static PuretoneTo10KHzStimulus[] Add(this float b, PuretoneTo10KHzStimulus[] a)
        {
            PuretoneTo10KHzStimulus[] result = new PuretoneTo10KHzStimulus[a.Length];
            for (int index = 0; index < a.Length; index++)
            {
                // Same result as a.Add(b).
                result[index] = new PuretoneTo10KHzStimulus(a[index].Tone, b + a[index].Value);
            }
            return result;
        }

        /// <summary>
        /// Element-wise substraction of puretone value arrays. Preserves left side frequencies.
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static PuretoneTo10KHzStimulus[] Subtract(this PuretoneTo10KHzStimulus[] a, PuretoneTo10KHzStimulus[] b)
        {
            PuretoneTo10KHzStimulus[] result = new PuretoneTo10KHzStimulus[a.Length];
            for (int index = 0; index < a.Length; index++)
            {
                // Pairs by position and keeps only a's tones.
                result[index] = new PuretoneTo10KHzStimulus(a[index].Tone, a[index].Value - b[index].Value);
            }
            return result;
        }

        /// <summary>
        /// Element-wise subtraction.
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static PuretoneTo10KHzStimulus[] Subtract(this PuretoneTo10KHzStimulus[] a, float b)
        {
            PuretoneTo10KHzStimulus[] result = new PuretoneTo10KHzStimulus[a.Length];
            for (int index = 0; index < a.Length; index++)
            {
                // Each result is the value minus the scalar.
                result[index] = new PuretoneTo10KHzStimulus(a[index].Tone, a[index].Value - b);
            }
            return result;
        }

        /// <summary>
        /// Element-wise subtraction.
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static PuretoneTo10KHzStimulus[] Subtract(this float b, PuretoneTo10KHzStimulus[] a)
        {
            PuretoneTo10KHzStimulus[] result = new PuretoneTo10KHzStimulus[a.Length];
            for (int index = 0; index < a.Length; index++)
            {
                // Each result is the scalar minus the value, the reverse of Subtract(a, b).
                result[index] = new PuretoneTo10KHzStimulus(a[index].Tone, b - a[index].Value);
            }
            return result;
        }

        /// <summary>
        /// A local cached value of the number of stimulus enumerations in Broadband16Stimulus
        /// </summary>
        private static readonly int broadband16EnumCount = Enumerator<Broadband16>.Length;

        /// <summary>
        /// A local cached value of the number of stimulus enumerations in Broadband24Stimulus
        /// </summary>
        private static readonly int broadband24EnumCount = Enumerator<Broadband24>.Length;

        /// <summary>
        /// A local cached value of the number of stimulus enumerations in Broadband80Stimulus
        /// </summary>
        private static readonly int broadband80EnumCount = Enumerator<Broadband80>.Length;

        /// <summary>
        /// A local cached value of the number of stimulus enumerations in Broadband100Stimulus
        /// </summary>
        private static readonly int broadband100EnumCount = Enumerator<Broadband100>.Length;
    }
}
