using Zenrovio.Hia;
using System;
using System.Globalization;
using System.Linq;


namespace Zenrovio.Hia.Engineering
{
    /// <summary>
    /// Complex numbers.
    ///
    /// Engineering SDK 
    /// </summary>
    public struct Complex
    {
        /// <summary>
        /// The real term.
        /// </summary>
        public double re;

        /// <summary>
        /// The imaginary term.
        /// </summary>
        public double im;

        /// <summary>
        /// Constructor for the Complex struct that takes the real and the imaginary values as arguments.
        /// </summary>
        public Complex(double re, double im)
        {
            this.re = re;
            this.im = im;

        }
        /// <summary>
        /// Constructor that takes a single value and uses as the value for both the real and the 
        /// imaginary part of the number.
        /// </summary>
        public Complex(double both)
        {
            // Both parts get the same value, so new Complex(2) is 2 + 2i and not the real number
            // 2.
            this.re = both;
            this.im = both;

        }

        /// <summary>
        /// Add one number to another.
        /// </summary>
        public static Complex operator +(Complex arg1, Complex arg2)
        {

            return new Complex(arg1.re + arg2.re, arg1.im + arg2.im);
        }

        /// <summary>
        /// Negate a number.
        /// </summary>
        public static Complex operator -(Complex arg1)
        {
            return new Complex(-arg1.re, -arg1.im);

        }

        /// <summary>
        /// Subtract one number from another.
        /// </summary>
        public static Complex operator -(Complex arg1, Complex arg2)
        {
            return new Complex(arg1.re - arg2.re, arg1.im - arg2.im);

        }

        /// <summary>
        /// Multiply one number by another.
        /// </summary>
        public static Complex operator *(Complex arg1, Complex arg2)
        {
            // (a + bi)(c + di) = (ac - bd) + (ad + bc)i; for example (1 + 2i)(3 + 4i) = -5 + 10i.
            return new Complex(arg1.re * arg2.re - arg1.im * arg2.im, arg1.re * arg2.im + arg2.re * arg1.im);

        }

        /// <summary>
        /// Divide one number by another.
        /// </summary>
        public static Complex operator /(Complex arg1, Complex arg2)
        {
            double a, b, c;
            // c is the squared modulus of the divisor, the denominator left after multiplying by
            // its conjugate.
            c = arg2.re * arg2.re + arg2.im * arg2.im;
            // Dividing by zero returns 0 + 0i instead of infinity or NaN, so callers cannot tell
            // this result from a real zero quotient.
            if (c == 0.0)
                return new Complex(0, 0);

            // For example (1 + 2i) / (3 + 4i): a = 11, b = 2, c = 25, giving 0.44 + 0.08i.
            a = arg1.re * arg2.re + arg1.im * arg2.im;
            b = arg1.im * arg2.re - arg1.re * arg2.im;
            return new Complex(a / c, b / c);

        }
        /// <summary>
        /// Generates absolute(modulated)value of the complex number.
        /// </summary>
        public double Abs()
        {
            return Math.Sqrt((re * re) + (im * im));
        }

        /// <summary>
        /// Generates arguement of the complex number in degrees.
        /// </summary>
        public double Arg()
        {
            // Atan2 keeps the quadrant: -1 - i gives -135, not 45 as for 1 + i. A purely
            // imaginary number gives 90 or -90, and zero gives 0.
            double ang = 0;
            if (re != 0.0 || im != 0.0)
            {
                ang = 180 / Math.PI * Math.Atan2(im, re);

            }
            return ang;

        }

        /// <summary>
        /// Magnitude() -- Returns the magnitude of the complex number
        /// </summary>
        public double Magnitude()
        {
            // Returns the same value as Abs.
            return Math.Sqrt((re * re) + (im * im));
        }

        /// <summary>
        /// Override the ToString Methos to output the complex number
        /// </summary>
        public override string ToString()
        {
            return String.Format(CultureInfo.InvariantCulture, "Complex: ({0}, {1})", this.re, this.im);
        }
    }
}
