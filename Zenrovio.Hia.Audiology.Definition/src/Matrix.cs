namespace Zenrovio.Hia.Audiology.Definition
{
    using System;
    using System.Globalization;

    /// <summary>
    /// The matrix data that is stored in byte 6 and 7 of the ID space of the hearing aid.
    /// </summary>
    public class Matrix
    {
        private int m_Output = 0;
        private int m_Gain = 0;
        private string m_Slope = string.Empty;

        /// <summary>
        /// Constructor for the matrix that sets the output to zero and the gain to zero.
        /// </summary>
        public Matrix()
        {
        }

        /// <summary>
        /// Constructor for the matrix from the matrix string. 
        /// </summary>
        /// <param name="matrix"></param>
        public Matrix(string matrix)
        {
            // The string form is output/gain with an optional /slope, e.g. "118/52" or
            // "118/52/03". The shortest accepted string is three characters, such as "1/2".
            const int MATRIX_STRING_MIN_LENGTH = 3;
            const int MATRIX_STRING_MIN_PARTS = 1;
            const int MATRIX_STRING_MAX_PARTS = 2;


            if (matrix == null)
            {
                throw new ArgumentNullException("Matrix");
            }

            // Check the matrix format strings length.
            if (matrix.Length < MATRIX_STRING_MIN_LENGTH)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, "The length of the Matrix string '{0}' is too short.  Invalid Matrix", matrix));
            }

            // Split the Matrix by "/" characters.
            string[] strings;
            int stringIndex = 0;
            // Only the whole string is trimmed. Convert.ToInt32 still accepts spaces around each
            // number, so "118 / 52" parses.
            strings = matrix.Trim().Split(new char[] { '/' });

            // Length of split should be 2 or 3. (Output, Gain and Slope is optional)
            if ((strings.GetUpperBound(0) < MATRIX_STRING_MIN_PARTS) || (strings.GetUpperBound(0) > MATRIX_STRING_MAX_PARTS))
            {
                // GetUpperBound is the part count minus one, so the range 1 to 2 means two or
                // three parts. "118" and "1/2/3/4" both throw.
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, "The Matrix string '{0}' does not have the correct number of parts designated by the '/' character.  Invalid Matrix", matrix), matrix);
            }

            // An empty or non-numeric output or gain throws FormatException, and a value beyond
            // Int32 throws OverflowException. Slope is kept as text, e.g. "03".
            foreach (string Val in strings)
            {
                switch (stringIndex)
                {
                    case 0:
                        Output = Convert.ToInt32(Val, CultureInfo.InvariantCulture); //1978 is invariant
                        break;
                    case 1:
                        Gain = Convert.ToInt32(Val, CultureInfo.InvariantCulture); //1978 is invariant
                        break;
                    case 2:
                        Slope = Val;
                        break;
                }

                stringIndex++;
            }
        }

        /// <summary>
        /// Constructor for the matrix when you only have the output and gain.
        /// </summary>
        /// <param name="output">The output.</param>
        /// <param name="gain">The gain.</param>
        public Matrix(int output, int gain)
        {
            Output = output;
            Gain = gain;
            Slope = string.Empty;
        }

        /// <summary>
        /// Constructor for the matrix.
        /// </summary>
        /// <param name="output">The output.</param>
        /// <param name="gain">The gain.</param>
        /// <param name="slope">The slope of IIC receiver.</param>
        public Matrix(int output, int gain, string slope)
        {
            Output = output;
            Gain = gain;
            Slope = slope;
        }

        /// <summary>
        /// Constructor for the matrix.
        /// </summary>
        /// <param name="output">The output.</param>
        /// <param name="gain">The gain.</param>
        /// <param name="slope">The slope of IIC receiver.</param>
        public Matrix(int output, int gain, object slope)
        {
            Output = output;
            Gain = gain;

            // DBNull marks an absent slope and becomes empty. A one-character value is padded, so
            // 3 becomes "03". slope must not be null, since ToString is called on it.
            if (slope == DBNull.Value)
            {
                Slope = string.Empty;
            }
            else if (slope.ToString().Length == 1)
            {
                Slope = "0" + slope.ToString();
            }
            else
            {
                Slope = slope.ToString();
            }
        }

        /// <summary>
        /// Gets or sets the max acoustic output counting from the first byte.
        /// This will be fixed in NewGen and will have [8] encompass max output.
        /// </summary>
        public int Output
        {
            set
            {
                m_Output = value;
            }

            get
            {
                return m_Output;
            }
        }

        /// <summary>
        /// Gets or sets the amount of gain from 50 to 80.
        /// </summary>
        public int Gain
        {
            set
            {
                m_Gain = value;
            }

            get
            {
                return m_Gain;
            }
        }

        /// <summary>
        /// Gets or sets the slope of the IIC receiver.
        /// </summary>
        public string Slope
        {
            set
            {
                // Null is stored as empty, so Slope never returns null and a null slope compares
                // equal to an empty one.
                if (value == null)
                {
                    m_Slope = string.Empty;
                }
                else
                {
                    m_Slope = value;
                }
            }

            get
            {
                return m_Slope;
            }
        }

        /// <summary>
        /// Gets the string form of the matrix with leading zero
        /// </summary>
        /// <returns>The string representation with leading 0.</returns>
        public string ToStringWithLeadingZero()
        {
            // Only two-digit outputs are padded: 95/40 gives "095/40", while 118/52 and 5/40 stay
            // unchanged.
            if (m_Output >= 10 && m_Output < 100)
            {
                return "0" + ToString(m_Output, m_Gain, m_Slope);
            }
            else
            {
                return ToString(m_Output, m_Gain, m_Slope);
            }
        }

        /// <summary>
        /// Gets the string form of the matrix
        /// </summary>
        /// <returns>The string representation.</returns>
        public override string ToString()
        {
            return Matrix.ToString(m_Output, m_Gain, m_Slope);
        }

        /// <summary>
        /// Converts the given output, gain and slope into a matrix string.
        /// </summary>
        /// <param name="output">The output.</param>
        /// <param name="gain">The gain.</param>
        /// <param name="slope">The slope.</param>
        /// <returns>The string representation.</returns>
        public static string ToString(int output, int gain, string slope)
        {
            // Slope is appended only when non-empty: (118, 52, "") gives "118/52" and (118, 52,
            // "03") gives "118/52/03".
            string str = output.ToString(CultureInfo.CurrentCulture) + "/" + gain.ToString(CultureInfo.CurrentCulture);
            if (slope != null && slope != string.Empty)
            {
                str = str + "/" + slope;
            }

            return str;
        }

        /// <summary>
        /// Compares two matrices to see if they are the same.
        /// </summary>
        /// <param name="a">The first matrix.</param>
        /// <param name="b">The second matrix.</param>
        /// <returns>Returns true if the two matrices are the same.</returns>
        public static bool operator ==(Matrix a, Matrix b)
        {
            // If both are null, or both are same instance, return true.
            if (ReferenceEquals(a, null) && ReferenceEquals(b, null))
            {
                return true;
            }

            // If one is null, but not both, return false.
            if (ReferenceEquals(a, null))
            {
                return false;
            }

            if (ReferenceEquals(b, null))
            {
                return false;
            }

            // Compares all three parts by value. Slopes are compared ordinally and
            // case-sensitively.
            return ((a.m_Gain == b.m_Gain) && (a.m_Output == b.m_Output) && (a.m_Slope == b.m_Slope));
        }

        /// <summary>
        /// Compares two matrices to see if they are different.
        /// </summary>
        /// <param name="a">The first matrix.</param>
        /// <param name="b">The second matrix.</param>
        /// <returns>Returns true if the two matrices are the different.</returns>
        public static bool operator !=(Matrix a, Matrix b)
        {
            return !(a == b);
        }

        /// <summary>
        /// Override the Equals function so that the comparison operator is used.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            // If obj is null or not of the class Matrix, it is not equal.
            if (obj == null || obj.GetType() != GetType())
            {
                return false;
            }

            // Use the comparison operator.
            return this == (Matrix)obj;
        }

        /// <summary>
        /// Overrides the GetHashCode function.
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
