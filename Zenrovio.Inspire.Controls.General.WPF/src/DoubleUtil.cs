using System;

namespace Zenrovio.Inspire.Controls.General.WPF
{
    /// <summary>
    /// Compares doubles allowing for rounding: two values are close when they differ by less than
    /// a few units of double precision relative to their size.
    /// </summary>
    internal static class DoubleUtil
    {
        internal const double DBL_EPSILON = 2.2204460492503131e-016;

        public static bool AreClose(double value1, double value2)
        {
            if (value1 == value2)
            {
                return true;
            }
            double eps = (Math.Abs(value1) + Math.Abs(value2) + 10.0) * DBL_EPSILON;
            double delta = value1 - value2;
            return (-eps < delta) && (eps > delta);
        }

        public static bool GreaterThanOrClose(double value1, double value2)
        {
            return (value1 > value2) || AreClose(value1, value2);
        }
    }
}
