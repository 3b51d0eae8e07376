// Stand-in for the FWE.FbciMath feedback-canceller math library, which no registry serves: the vector types, which hold their values and do element-wise arithmetic.
using System.Collections;
using System.Collections.Generic;
using System.Numerics;

namespace FWE.FbciMath
{
    /// <summary>
    /// A resizable vector of values.
    /// </summary>
    public class Vector<T> : IEnumerable<T>
    {
        private T[] _values;

        public Vector(T[] values)
        {
            _values = (T[])values.Clone();
        }

        public int Length
        {
            get { return _values.Length; }
        }

        public T this[int index]
        {
            get { return _values[index]; }
            set { _values[index] = value; }
        }

        /// <summary>
        /// Keeps the first values up to the new length, padding with default values when it grows.
        /// </summary>
        public void Resize(int length)
        {
            System.Array.Resize(ref _values, length);
        }

        public static explicit operator T[](Vector<T> vector)
        {
            return (T[])vector._values.Clone();
        }

        public IEnumerator<T> GetEnumerator()
        {
            return ((IEnumerable<T>)_values).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// A vector of real values.
    /// </summary>
    public class DoubleVector : Vector<double>
    {
        public DoubleVector(double[] values) : base(values)
        {
        }

        public DoubleVector(int length) : base(new double[length])
        {
        }

        public static explicit operator DoubleVector(double[] values)
        {
            return new DoubleVector(values);
        }
    }

    /// <summary>
    /// A vector of complex values with the scalar arithmetic the callers use.
    /// </summary>
    public class ComplexVector : Vector<Complex>
    {
        public ComplexVector(Complex[] values) : base(values)
        {
        }

        /// <summary>
        /// A vector of the given length, every value zero.
        /// </summary>
        public ComplexVector(int length) : base(new Complex[length])
        {
        }

        public static implicit operator Complex[](ComplexVector vector)
        {
            return (Complex[])(Vector<Complex>)vector;
        }

        public static explicit operator ComplexVector(Complex[] values)
        {
            return new ComplexVector(values);
        }

        public static ComplexVector operator +(double scalar, ComplexVector vector)
        {
            Complex[] result = new Complex[vector.Length];
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = scalar + vector[i];
            }
            return new ComplexVector(result);
        }

        public static ComplexVector operator *(double scalar, ComplexVector vector)
        {
            Complex[] result = new Complex[vector.Length];
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = scalar * vector[i];
            }
            return new ComplexVector(result);
        }
    }
}
