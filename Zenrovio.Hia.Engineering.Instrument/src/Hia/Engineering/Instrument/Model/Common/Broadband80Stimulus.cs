using System;
using System.Collections.Generic;
using System.Linq;

namespace Zenrovio.Hia.Engineering.Instrument.Model.Common {
    /// <summary>
    /// Represents values of broadband stimulus in 80 frequency steps.
    /// </summary>
    public sealed class Broadband80Stimulus {
        /// <summary>
        /// Gets the default instance, a zero value for all <see cref="Broadband80"/> frequencies.
        /// </summary>
        /// <value>
        /// The default instance, a zero value for all <see cref="Broadband80"/> frequencies.
        /// </value>
        public static Broadband80Stimulus Default { get { return new Broadband80Stimulus(); } }

        /// <summary>
        /// Initializes a new instance of the <see cref="Broadband80Stimulus"/> class.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="indices">Optional indices into the data.</param>
        public Broadband80Stimulus(float[] data, IEnumerable<Broadband80> indices = null) {
            // A null indices argument means the full Broadband80 set; a caller-supplied data array
            // is kept by reference, not copied, so later writes through this instance show in the
            // caller's array.
            Indices = indices ?? Enumerator<Broadband80>.Values;
            // When data is null the array is sized to the count of Indices, which may be shorter
            // than the full enum if a subset was passed.
            Data = data ?? new float[Indices.Count()];
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Broadband80Stimulus"/> class.
        /// </summary>
        /// <param name="indices">The optional indices.</param>
        public Broadband80Stimulus(IEnumerable<Broadband80> indices = null) {
            Indices = indices ?? Enumerator<Broadband80>.Values;
            Data = new float[Indices.Count()];
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Broadband80Stimulus"/> class.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="indices">Optional indices into the data.</param>
        public Broadband80Stimulus(Func<Broadband80, float> data, IEnumerable<Broadband80> indices = null)
            : this(indices ?? Enumerator<Broadband80>.Values) {
            // Data is sized to the full enum length, since each write uses the enum value as
            // position.
            Data = new float[Enumerator<Broadband80>.Length];
            foreach (var i in indices ?? Enumerator<Broadband80>.Values) {
                // Positions not listed in indices keep their zero from the array allocation.
                Data[(int)i] = data(i);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Broadband80Stimulus"/> class.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="indices">Optional indices into the data.</param>
        public Broadband80Stimulus(IList<float> data, IEnumerable<Broadband80> indices = null)
            : this((i) => data[(int)i], indices ?? Enumerator<Broadband80>.Values) {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Broadband80Stimulus"/> class.
        /// </summary>
        /// <param name="other">The other.</param>
        public Broadband80Stimulus(Broadband80Stimulus other)
            : this(i => other.Data[(int)i], other.Indices) {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Broadband80Stimulus"/> class.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="indices">Optional indices into the data.</param>
        public Broadband80Stimulus(IEnumerable<float> data, IEnumerable<Broadband80> indices = null)
            : this(data.ToArray(), indices ?? Enumerator<Broadband80>.Values) {
        }

        /// <summary>
        /// Operator +.
        /// </summary>
        /// <param name="a">a.</param>
        /// <param name="b">The b.</param>
        /// <returns></returns>
        public static Broadband80Stimulus operator +(Broadband80Stimulus a, Broadband80Stimulus b) {
            // The result always covers all Broadband80 values, whatever Indices either operand
            // holds; both operands must have at least Enumerator<Broadband80>.Length elements in
            // Data.
            var c = new Broadband80Stimulus();
            var data = c.Data;
            var aData = a.Data;
            var bData = b.Data;

            // Loop bound is the full enum length, not a.Data.Length, so a stimulus built over a
            // subset of indices with a shorter array throws IndexOutOfRangeException here.
            for (var i = 0; i < Enumerator<Broadband80>.Length; i++)
                data[i] = aData[i] + bData[i];

            return c;
        }

        /// <summary>
        /// Operator +.
        /// </summary>
        /// <param name="a">a.</param>
        /// <param name="b">The b.</param>
        /// <returns></returns>
        public static Broadband80Stimulus operator +(float a, Broadband80Stimulus b) {
            // Scalar on the left adds the same value to every frequency; the result is a new
            // full-length stimulus and b is left unchanged.
            var c = new Broadband80Stimulus();
            var data = c.Data;
            var bData = b.Data;
            for (var i = 0; i < Enumerator<Broadband80>.Length; i++)
                data[i] = a + bData[i];
            return c;
        }

        /// <summary>
        /// Operator +.
        /// </summary>
        /// <param name="a">a.</param>
        /// <param name="b">The b.</param>
        /// <returns></returns>
        public static Broadband80Stimulus operator +(Broadband80Stimulus a, float b) {
            var c = new Broadband80Stimulus();
            var data = c.Data;
            var aData = a.Data;
            for (var i = 0; i < Enumerator<Broadband80>.Length; i++)
                data[i] = aData[i] + b;
            return c;
        }

        /// <summary>
        /// Operator -.
        /// </summary>
        /// <param name="a">a.</param>
        /// <param name="b">The b.</param>
        /// <returns></returns>
        public static Broadband80Stimulus operator -(Broadband80Stimulus a, Broadband80Stimulus b) {
            var c = new Broadband80Stimulus();
            var data = c.Data;
            var aData = a.Data;
            var bData = b.Data;
            for (var i = 0; i < Enumerator<Broadband80>.Length; i++)
                data[i] = aData[i] - bData[i];
            return c;
        }

        /// <summary>
        /// Operator -.
        /// </summary>
        /// <param name="a">a.</param>
        /// <param name="b">The b.</param>
        /// <returns></returns>
        public static Broadband80Stimulus operator -(float a, Broadband80Stimulus b) {
            // Order matters: each element becomes a minus b[i], not b[i] minus a.
            var c = new Broadband80Stimulus();
            var data = c.Data;
            var bData = b.Data;
            for (var i = 0; i < Enumerator<Broadband80>.Length; i++)
                data[i] = a - bData[i];
            return c;
        }

        /// <summary>
        /// Operator -.
        /// </summary>
        /// <param name="a">a.</param>
        /// <param name="b">The b.</param>
        /// <returns></returns>
        public static Broadband80Stimulus operator -(Broadband80Stimulus a, float b) {
            var c = new Broadband80Stimulus();
            var data = c.Data;
            var aData = a.Data;
            for (var i = 0; i < Enumerator<Broadband80>.Length; i++)
                data[i] = aData[i] - b;
            return c;
        }

        /// <summary>
        /// Operator *.
        /// </summary>
        /// <param name="a">a.</param>
        /// <param name="b">The b.</param>
        /// <returns></returns>
        public static Broadband80Stimulus operator *(Broadband80Stimulus a, Broadband80Stimulus b) {
            var c = new Broadband80Stimulus();
            var data = c.Data;
            var aData = a.Data;
            var bData = b.Data;
            for (var i = 0; i < Enumerator<Broadband80>.Length; i++)
                data[i] = aData[i] * bData[i];
            return c;
        }

        /// <summary>
        /// Operator *.
        /// </summary>
        /// <param name="a">a.</param>
        /// <param name="b">The b.</param>
        /// <returns></returns>
        public static Broadband80Stimulus operator *(float a, Broadband80Stimulus b) {
            var c = new Broadband80Stimulus();
            var data = c.Data;
            var bData = b.Data;
            for (var i = 0; i < Enumerator<Broadband80>.Length; i++)
                data[i] = a * bData[i];
            return c;
        }

        /// <summary>
        /// Operator *.
        /// </summary>
        /// <param name="a">a.</param>
        /// <param name="b">The b.</param>
        /// <returns></returns>
        public static Broadband80Stimulus operator *(Broadband80Stimulus a, float b) {
            var c = new Broadband80Stimulus();
            var data = c.Data;
            var aData = a.Data;
            for (var i = 0; i < Enumerator<Broadband80>.Length; i++)
                data[i] = aData[i] * b;
            return c;
        }

        /// <summary>
        /// Operator /.
        /// </summary>
        /// <param name="a">a.</param>
        /// <param name="b">The b.</param>
        /// <returns></returns>
        public static Broadband80Stimulus operator /(Broadband80Stimulus a, Broadband80Stimulus b) {
            // Float division by a zero element yields infinity or NaN, not an exception.
            var c = new Broadband80Stimulus();
            var data = c.Data;
            var aData = a.Data;
            var bData = b.Data;
            for (var i = 0; i < Enumerator<Broadband80>.Length; i++)
                data[i] = aData[i] / bData[i];
            return c;
        }

        /// <summary>
        /// Operator /.
        /// </summary>
        /// <param name="a">a.</param>
        /// <param name="b">The b.</param>
        /// <returns></returns>
        public static Broadband80Stimulus operator /(float a, Broadband80Stimulus b) {
            // Each element becomes a divided by b[i]; a zero in b gives infinity or NaN under
            // float rules rather than an exception.
            var c = new Broadband80Stimulus();
            var data = c.Data;
            var bData = b.Data;
            for (var i = 0; i < Enumerator<Broadband80>.Length; i++)
                data[i] = a / bData[i];
            return c;
        }

        /// <summary>
        /// Operator /.
        /// </summary>
        /// <param name="a">a.</param>
        /// <param name="b">The b.</param>
        /// <returns></returns>
        public static Broadband80Stimulus operator /(Broadband80Stimulus a, float b) {
            var c = new Broadband80Stimulus();
            var data = c.Data;
            var aData = a.Data;
            for (var i = 0; i < Enumerator<Broadband80>.Length; i++)
                data[i] = aData[i] / b;
            return c;
        }

        /// <summary>
        /// Copies the specified other.
        /// </summary>
        /// <param name="other">The other.</param>
        public void Copy(Broadband80Stimulus other) {
            // Writes into the existing Data array in place, so any holder of that array sees the
            // new values; other must have at least the full enum length.
            for (var i = 0; i < Enumerator<Broadband80>.Length; i++)
                Data[i] = other.Data[i];
        }

        /// <summary>
        /// Gets or sets the <see cref="System.Single"/> with the specified indices.
        /// </summary>
        /// <value>
        /// The <see cref="System.Single"/>.
        /// </value>
        /// <param name="index">The index into the values of the stimulus.</param>
        public float this[int index] {
            get {
                // No translation through Indices: index is the raw array position, which equals
                // the enum value only for a full-length array.
                return Data[index];
            }

            set  {
                Data[index] = value;
            }
        }

        /// <summary>
        /// Gets the data.
        /// </summary>
        /// <value>
        /// The data.
        /// </value>
        internal float[] Data ;

        /// <summary>
        /// Gets the indices, which is the set of <see cref="Broadband80" /> values that this object maps to (subset of Values).
        /// </summary>
        /// <value>
        /// The indices.
        /// </value>
        private IEnumerable<Broadband80> Indices ;

        /// <summary> 
        /// Provides a string representation of our object based.
        /// </summary>
        /// <param name="formatProvider">The format provider.</param>
        /// <returns>
        /// A <see cref="System.String" /> that represents this instance.
        /// </returns>
        public string ToString(IFormatProvider formatProvider) {
            var theString = new System.Text.StringBuilder();

            // Data[0] is read before the loop, so an empty Data array throws
            // IndexOutOfRangeException instead of giving an empty string.
            theString.AppendFormat(formatProvider, "{0}", Data[0]);
            for (var i = 1 ; i < Data.Length ; i++) { 
              theString.AppendFormat(formatProvider, ", {0}", Data[i]);
            }

            return theString.ToString();
        }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String" /> that represents this instance.
        /// </returns>
        public override string ToString() {
            // Only the first value uses the invariant culture; the rest use the current culture,
            // so output can mix decimal separators, for example "1.5, 2,5".
            var theString = new System.Text.StringBuilder(Data[0].ToString(System.Globalization.CultureInfo.InvariantCulture));
            for (var i = 1; i < Data.Length ; i++) { 
                theString.Append(", " + Data[i].ToString());
            }
            return theString.ToString();
        }
    }
}
