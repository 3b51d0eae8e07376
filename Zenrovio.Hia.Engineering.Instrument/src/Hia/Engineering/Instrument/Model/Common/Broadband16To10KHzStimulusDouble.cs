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
    /// A series of real number values indexed by <see cref="Broadband16To10KHz"/> frequencies.
    /// </summary>
    public sealed class Broadband16To10KHzStimulusDouble
    {
        /// <summary>
        /// Ordinal set the instance was built for. The copy constructor passes it on, so a copy
        /// keeps the same index set.
        /// </summary>
        private readonly IEnumerable<Broadband16To10KHz> Indices;
        /// <summary>
        /// Values are stored by the integer value of each frequency, not by position within
        /// Indices. Operators and the indexer address this array directly.
        /// </summary>
        internal readonly double[] Data;
        /// <summary>
        /// Returns a new instance with default data: 0
        /// </summary>
        public static Broadband16To10KHzStimulusDouble Default => new Broadband16To10KHzStimulusDouble();

        /// <summary>
        /// Default constructor: all frequencies == 0.
        /// </summary>
        public Broadband16To10KHzStimulusDouble()
        {
            // Uses every defined frequency, so Data has one slot per enum value and every slot
            // starts at 0.0.
            Indices = Enumerator<Broadband16To10KHz>.Values;
            Data = new double[Indices.Count()];
        }

        /// <summary>
        /// Default constructor: all frequencies == 0.
        /// </summary>
        /// <param name="indices">The set of frequencies to include.</param>
        public Broadband16To10KHzStimulusDouble(IEnumerable<Broadband16To10KHz> indices = null)
        {
            // A null set falls back to all defined frequencies. The array always has one slot per
            // defined frequency, so any supplied index cast to int addresses a valid slot.
            this.Indices = indices ?? Enumerator<Broadband16To10KHz>.Values;
            Data = new double[Enumerator<Broadband16To10KHz>.Length];
        }

        /// <summary>
        /// Constructor with user-supplied data.
        /// </summary>
        /// <param name="data">An initializing function for each frequency.</param>
        /// <param name="indices">The set of frequencies to initialize the 1/3rd octave values for. Default is all defined frequencies.</param>
        public Broadband16To10KHzStimulusDouble(Func<Broadband16To10KHz, double> data, IEnumerable<Broadband16To10KHz> indices = null) : this(indices ?? Enumerator<Broadband16To10KHz>.Values)
        {
            // Force initializing function evaluation now
            // Lazy evaluation would likely be unintended, but is a feature if desired
            foreach (var index in indices ?? Enumerator<Broadband16To10KHz>.Values) Data[(int)index] = data(index);
        }

        /// <summary>
        /// Constructor with user-supplied data.
        /// </summary>
        /// <param name="data">An initializing list for each frequency.</param>
        /// <param name="indices">The set of frequencies to initialize the 1/3rd octave values for. Default is all defined frequencies.</param>
        public Broadband16To10KHzStimulusDouble(IList<double> data, IEnumerable<Broadband16To10KHz> indices = null) : this(i => data[(int)i], indices ?? Enumerator<Broadband16To10KHz>.Values) { }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        /// <param name="other">The copy target.</param>
        public Broadband16To10KHzStimulusDouble(Broadband16To10KHzStimulusDouble other) : this(i => other.Data[(int)i], other.Indices) { }

        /// <summary>
        /// Constructor with user-supplied data.
        /// </summary>
        /// <param name="data">An initializing list for each frequency.</param>
        /// <param name="indices">The set of frequencies to initialize the 1/3rd octave values for. Default is all defined frequencies.</param>
        public Broadband16To10KHzStimulusDouble(IEnumerable<double> data, IEnumerable<Broadband16To10KHz> indices = null) : this(data.ToArray(), indices ?? Enumerator<Broadband16To10KHz>.Values) { }

        // A + B
        public static Broadband16To10KHzStimulusDouble operator +(Broadband16To10KHzStimulusDouble a, Broadband16To10KHzStimulusDouble b)
        {
            // The result always has the full default length. Both operands must therefore hold at
            // least Enumerator<Broadband16To10KHz>.Length values. Neither operand is modified.
            var output = new Broadband16To10KHzStimulusDouble();
            var outputData = output.Data;
            var aData = a.Data;
            var bData = b.Data;
            // Pairs values by position. Any narrower index set an operand was built with is
            // ignored here.
            for (int index = 0; index < Enumerator<Broadband16To10KHz>.Length; index++)
            {
                outputData[index] = aData[index] + bData[index];
            }
            return output;
        }

        // a + B
        public static Broadband16To10KHzStimulusDouble operator +(double a, Broadband16To10KHzStimulusDouble b)
        {
            // Adds the scalar to every band. For example, 2 + {1, 3} gives {3, 5}.
            var output = new Broadband16To10KHzStimulusDouble();
            var outputData = output.Data;
            var bData = b.Data;
            for (int index = 0; index < Enumerator<Broadband16To10KHz>.Length; index++)
            {
                outputData[index] = a + bData[index];
            }
            return output;
        }

        // A + b
        public static Broadband16To10KHzStimulusDouble operator +(Broadband16To10KHzStimulusDouble a, double b)
        {
            var output = new Broadband16To10KHzStimulusDouble();
            var outputData = output.Data;
            var aData = a.Data;
            for (int index = 0; index < Enumerator<Broadband16To10KHz>.Length; index++)
            {
                outputData[index] = aData[index] + b;
            }
            return output;
        }

        // A - B
        public static Broadband16To10KHzStimulusDouble operator -(Broadband16To10KHzStimulusDouble a, Broadband16To10KHzStimulusDouble b)
        {
            // Element-wise difference A[i] - B[i]. Operand order matters.
            var output = new Broadband16To10KHzStimulusDouble();
            var outputData = output.Data;
            var aData = a.Data;
            var bData = b.Data;
            for (int index = 0; index < Enumerator<Broadband16To10KHz>.Length; index++)
            {
                outputData[index] = aData[index] - bData[index];
            }
            return output;
        }

        // a - B
        public static Broadband16To10KHzStimulusDouble operator -(double a, Broadband16To10KHzStimulusDouble b)
        {
            // Subtracts each value from the scalar. For example, 10 - {1, 3} gives {9, 7}.
            var output = new Broadband16To10KHzStimulusDouble();
            var outputData = output.Data;
            var bData = b.Data;
            for (int index = 0; index < Enumerator<Broadband16To10KHz>.Length; index++)
            {
                outputData[index] = a - bData[index];
            }
            return output;
        }

        // A - b
        public static Broadband16To10KHzStimulusDouble operator -(Broadband16To10KHzStimulusDouble a, double b)
        {
            var output = new Broadband16To10KHzStimulusDouble();
            var outputData = output.Data;
            var aData = a.Data;
            for (int index = 0; index < Enumerator<Broadband16To10KHz>.Length; index++)
            {
                outputData[index] = aData[index] - b;
            }
            return output;
        }

        // A * B
        public static Broadband16To10KHzStimulusDouble operator *(Broadband16To10KHzStimulusDouble a, Broadband16To10KHzStimulusDouble b)
        {
            var output = new Broadband16To10KHzStimulusDouble();
            var outputData = output.Data;
            var aData = a.Data;
            var bData = b.Data;
            for (int index = 0; index < Enumerator<Broadband16To10KHz>.Length; index++)
            {
                outputData[index] = aData[index] * bData[index];
            }
            return output;
        }

        // a * B
        public static Broadband16To10KHzStimulusDouble operator *(double a, Broadband16To10KHzStimulusDouble b)
        {
            var output = new Broadband16To10KHzStimulusDouble();
            var outputData = output.Data;
            var bData = b.Data;
            for (int index = 0; index < Enumerator<Broadband16To10KHz>.Length; index++)
            {
                outputData[index] = a * bData[index];
            }
            return output;
        }

        // A * b
        public static Broadband16To10KHzStimulusDouble operator *(Broadband16To10KHzStimulusDouble a, double b)
        {
            var output = new Broadband16To10KHzStimulusDouble();
            var outputData = output.Data;
            var aData = a.Data;
            for (int index = 0; index < Enumerator<Broadband16To10KHz>.Length; index++)
            {
                outputData[index] = aData[index] * b;
            }
            return output;
        }

        // A / B
        public static Broadband16To10KHzStimulusDouble operator /(Broadband16To10KHzStimulusDouble a, Broadband16To10KHzStimulusDouble b)
        {
            // Double division follows IEEE rules, so a zero in b gives Infinity or NaN rather than
            // an exception.
            var output = new Broadband16To10KHzStimulusDouble();
            var outputData = output.Data;
            var aData = a.Data;
            var bData = b.Data;
            for (int index = 0; index < Enumerator<Broadband16To10KHz>.Length; index++)
            {
                outputData[index] = aData[index] / bData[index];
            }
            return output;
        }

        // a / B
        public static Broadband16To10KHzStimulusDouble operator /(double a, Broadband16To10KHzStimulusDouble b)
        {
            // Divides the scalar by each value. A zero value gives Infinity, or NaN when the
            // scalar is also zero.
            var output = new Broadband16To10KHzStimulusDouble();
            var outputData = output.Data;
            var bData = b.Data;
            for (int index = 0; index < Enumerator<Broadband16To10KHz>.Length; index++)
            {
                outputData[index] = a / bData[index];
            }
            return output;
        }

        // A / b
        public static Broadband16To10KHzStimulusDouble operator /(Broadband16To10KHzStimulusDouble a, double b)
        {
            // Division by a zero scalar gives Infinity or NaN in every band. No exception is
            // thrown.
            var output = new Broadband16To10KHzStimulusDouble();
            var outputData = output.Data;
            var aData = a.Data;
            for (int index = 0; index < Enumerator<Broadband16To10KHz>.Length; index++)
            {
                outputData[index] = aData[index] / b;
            }
            return output;
        }
        /// <summary>
        /// Returns the value associated with the supplied frequency.
        /// </summary>
        /// <param name="index">The associated frequency for the desired value.</param>
        /// <returns>The value associated with the supplied frequency.</returns>
        public double this[int index]
        {
            // Reads and writes the shared array directly. An index outside the array throws
            // IndexOutOfRangeException.
            get { return Data[index]; }
            set { Data[index] = value; }
        }

        /// <summary>
        /// String representation of the internal data.
        /// </summary>
        /// <returns>A string representation of the internal data.</returns>
        public override string ToString()
        {
            // Reads Data[0] before the loop, so an instance with no values throws
            // IndexOutOfRangeException. Invariant culture keeps '.' as the decimal separator on
            // every locale.
            var stringBuilder = new StringBuilder(Data[0].ToString(CultureInfo.InvariantCulture));
            for (var i = 1; i < Data.Length; i++)
                stringBuilder.Append(", " + Data[i].ToString(CultureInfo.InvariantCulture));
            return stringBuilder.ToString();
        }
    }
}
