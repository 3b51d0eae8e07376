using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Zenrovio.Hia.Engineering.Instrument.Model.Common
{
    // Default constructor: all StimulusValues == 0.0
    // Constructor with user-supplied StimulusValues
    /// <summary>
    /// A series of real number values indexed by <see cref="Broadband100"/> frequencies.
    /// </summary>
    public sealed class Broadband100Stimulus : IStimulus, IEnumerable<float>
    {
        /// <summary>
        /// Ordinal set the instance was built for. The copy constructor passes it on, so a copy
        /// keeps the same index set.
        /// </summary>
        private readonly IEnumerable<Broadband100> Indices;
        /// <summary>
        /// Values are stored by the integer value of each frequency, not by position within
        /// Indices. Operators, Copy and the indexer all address this array directly.
        /// </summary>
        internal readonly float[] Data;

        /// <summary>
        /// Returns a new instance with default data: 0
        /// </summary>
        public static Broadband100Stimulus Default => new Broadband100Stimulus();

        /// <summary>
        /// Default constructor: all frequencies == 0.
        /// </summary>
        public Broadband100Stimulus()
        {
            // Uses every defined frequency, so Data has one slot per enum value and every slot
            // starts at 0.
            Indices = Enumerator<Broadband100>.Values;
            Data = new float[Indices.Count()];
        }

        /// <summary>
        /// Default constructor: all frequencies == 0.
        /// </summary>
        /// <param name="indices">The set of frequencies to include.</param>
        public Broadband100Stimulus(IEnumerable<Broadband100> indices = null)
        {
            // A null set falls back to all defined frequencies. The array always has one slot per
            // defined frequency, so any supplied index cast to int addresses a valid slot. For
            // example, a set holding only the value 5 still gives a full-length array, and slot 5
            // can be written.
            Indices = indices ?? Enumerator<Broadband100>.Values;
            Data = new float[Enumerator<Broadband100>.Length];
        }

        /// <summary>
        /// Constructor with user-supplied data.
        /// </summary>
        /// <param name="data">An initializing function for each frequency.</param>
        /// <param name="indices">The set of frequencies to initialize the 1/3rd octave values for. Default is all defined frequencies.</param>
        public Broadband100Stimulus(Func<Broadband100, float> data, IEnumerable<Broadband100> indices = null) : this(indices ?? Enumerator<Broadband100>.Values)
        {
            // Force initializing function evaluation now
            // Lazy evaluation would likely be unintended, but is a feature if desired
            foreach (var index in indices ?? Enumerator<Broadband100>.Values)
                Data[(int)index] = data(index);
        }

        /// <summary>
        /// Constructor with user-supplied data.
        /// </summary>
        /// <param name="data">An initializing list for each frequency.</param>
        /// <param name="indices">The set of frequencies to initialize the 1/3rd octave values for. Default is all defined frequencies.</param>
        public Broadband100Stimulus(IList<float> data, IEnumerable<Broadband100> indices = null) : this(i => data[(int)i], indices ?? Enumerator<Broadband100>.Values) { }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        /// <param name="other">The copy target.</param>
        public Broadband100Stimulus(Broadband100Stimulus other) : this(i => other.Data[(int)i], other.Indices) { }

        /// <summary>
        /// Constructor with user-supplied data.
        /// </summary>
        /// <param name="data">An initializing list for each frequency.</param>
        /// <param name="indices">The set of frequencies to initialize the 1/3rd octave values for. Default is all defined frequencies.</param>
        public Broadband100Stimulus(IEnumerable<float> data, IEnumerable<Broadband100> indices = null) : this(data.ToArray(), indices ?? Enumerator<Broadband100>.Values) { }

        // A + B
        public static Broadband100Stimulus operator +(Broadband100Stimulus a, Broadband100Stimulus b)
        {
            // The result always has the full default length. Both operands must therefore hold at
            // least Enumerator<Broadband100>.Length values, or the loop throws
            // IndexOutOfRangeException. Neither operand is modified.
            var output = new Broadband100Stimulus();
            var outputData = output.Data;
            var aData = a.Data;
            var bData = b.Data;
            // Pairs values by position. Any narrower index set an operand was built with is
            // ignored here.
            for (int index = 0; index < Enumerator<Broadband100>.Length; index++)
            {
                outputData[index] = aData[index] + bData[index];
            }
            return output;
        }

        // a + B
        public static Broadband100Stimulus operator +(float a, Broadband100Stimulus b)
        {
            // Adds the scalar to every band. For example, 2 + {1, 3} gives {3, 5}.
            var output = new Broadband100Stimulus();
            var outputData = output.Data;
            var bData = b.Data;
            for (int index = 0; index < Enumerator<Broadband100>.Length; index++)
            {
                outputData[index] = a + bData[index];
            }
            return output;
        }

        // A + b
        public static Broadband100Stimulus operator +(Broadband100Stimulus a, float b)
        {
            var output = new Broadband100Stimulus();
            var outputData = output.Data;
            var aData = a.Data;
            for (int index = 0; index < Enumerator<Broadband100>.Length; index++)
            {
                outputData[index] = aData[index] + b;
            }
            return output;
        }

        // A - B
        public static Broadband100Stimulus operator -(Broadband100Stimulus a, Broadband100Stimulus b)
        {
            // Element-wise difference A[i] - B[i]. Operand order matters.
            var output = new Broadband100Stimulus();
            var outputData = output.Data;
            var aData = a.Data;
            var bData = b.Data;
            for (int index = 0; index < Enumerator<Broadband100>.Length; index++)
            {
                outputData[index] = aData[index] - bData[index];
            }
            return output;
        }

        // a - B
        public static Broadband100Stimulus operator -(float a, Broadband100Stimulus b)
        {
            // Subtracts each value from the scalar. For example, 10 - {1, 3} gives {9, 7}.
            var output = new Broadband100Stimulus();
            var outputData = output.Data;
            var bData = b.Data;
            for (int index = 0; index < Enumerator<Broadband100>.Length; index++)
            {
                outputData[index] = a - bData[index];
            }
            return output;
        }

        // A - b
        public static Broadband100Stimulus operator -(Broadband100Stimulus a, float b)
        {
            var output = new Broadband100Stimulus();
            var outputData = output.Data;
            var aData = a.Data;
            for (int index = 0; index < Enumerator<Broadband100>.Length; index++)
            {
                outputData[index] = aData[index] - b;
            }
            return output;
        }

        // A * B
        public static Broadband100Stimulus operator *(Broadband100Stimulus a, Broadband100Stimulus b)
        {
            var output = new Broadband100Stimulus();
            var outputData = output.Data;
            var aData = a.Data;
            var bData = b.Data;
            for (int index = 0; index < Enumerator<Broadband100>.Length; index++)
            {
                outputData[index] = aData[index] * bData[index];
            }
            return output;
        }

        // a * B
        public static Broadband100Stimulus operator *(float a, Broadband100Stimulus b)
        {
            var output = new Broadband100Stimulus();
            var outputData = output.Data;
            var bData = b.Data;
            for (int index = 0; index < Enumerator<Broadband100>.Length; index++)
            {
                outputData[index] = a * bData[index];
            }
            return output;
        }

        // A * b
        public static Broadband100Stimulus operator *(Broadband100Stimulus a, float b)
        {
            var output = new Broadband100Stimulus();
            var outputData = output.Data;
            var aData = a.Data;
            for (int index = 0; index < Enumerator<Broadband100>.Length; index++)
            {
                outputData[index] = aData[index] * b;
            }
            return output;
        }

        // A / B
        public static Broadband100Stimulus operator /(Broadband100Stimulus a, Broadband100Stimulus b)
        {
            // Float division follows IEEE rules, so a zero in b gives Infinity or NaN rather than
            // an exception.
            var output = new Broadband100Stimulus();
            var outputData = output.Data;
            var aData = a.Data;
            var bData = b.Data;
            for (int index = 0; index < Enumerator<Broadband100>.Length; index++)
            {
                outputData[index] = aData[index] / bData[index];
            }
            return output;
        }

        // a / B
        public static Broadband100Stimulus operator /(float a, Broadband100Stimulus b)
        {
            // Divides the scalar by each value. A zero value gives Infinity, or NaN when the
            // scalar is also zero.
            var output = new Broadband100Stimulus();
            var outputData = output.Data;
            var bData = b.Data;
            for (int index = 0; index < Enumerator<Broadband100>.Length; index++)
            {
                outputData[index] = a / bData[index];
            }
            return output;
        }

        // A / b
        public static Broadband100Stimulus operator /(Broadband100Stimulus a, float b)
        {
            // Division by a zero scalar gives Infinity or NaN in every band. No exception is
            // thrown.
            var output = new Broadband100Stimulus();
            var outputData = output.Data;
            var aData = a.Data;
            for (int index = 0; index < Enumerator<Broadband100>.Length; index++)
            {
                outputData[index] = aData[index] / b;
            }
            return output;
        }

        /// <summary>
        /// Number of stored values. This equals the number of defined frequencies, whatever index
        /// set was given at construction.
        /// </summary>
        public int Length
        {
            get
            {
                return Data.Length;
            }
        }

        /// <summary>
        /// Returns the value associated with the supplied frequency.
        /// </summary>
        /// <param name="index">The associated frequency for the desired value.</param>
        /// <returns>The value associated with the supplied frequency.</returns>
        public float this[int index]
        {
            // Reads and writes the shared array directly. An index outside 0..Length-1 throws
            // IndexOutOfRangeException.
            get { return Data[index]; }
            set { Data[index] = value; }
        }

        /// <summary>
        /// Yields values in array order, which is ascending integer value of the frequencies.
        /// </summary>
        public IEnumerator<float> GetEnumerator()
        {
            foreach (var value in Data)
                yield return value;
        }

        /// <summary>
        /// Non-generic enumeration goes straight to the array enumerator. It yields the same values
        /// in the same order as the generic one, boxed.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return Data.GetEnumerator();
        }

        /// <summary>
        /// Overwrites this instance in place, so existing references see the new values. Both
        /// instances must hold at least Enumerator&lt;Broadband100&gt;.Length values. Copying
        /// an instance into itself leaves it unchanged.
        /// </summary>
        public void Copy(Broadband100Stimulus other)
        {
            for (int index = 0; index < Enumerator<Broadband100>.Length; index++)
                Data[index] = other.Data[index];
        }

        /// <summary>
        /// String representation of the internal data.
        /// </summary>
        /// <returns>A string representation of the internal data.</returns>
        public override string ToString()
        {
            // Reads Data[0] before the loop, so an instance with no values throws
            // IndexOutOfRangeException. Invariant culture keeps '.' as the decimal separator, so
            // the text is the same on every machine locale.
            var stringBuilder = new StringBuilder(Data[0].ToString(CultureInfo.InvariantCulture));
            for (var i = 1; i < Data.Length; i++)
                stringBuilder.Append(", " + Data[i].ToString(CultureInfo.InvariantCulture));
            return stringBuilder.ToString();
        }
    }
}
