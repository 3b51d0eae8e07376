using System;
using System.Collections.Generic;
using System.Linq;

namespace Zenrovio.Hia.Engineering.Instrument.Model.Common
{
    /// <summary>
    /// The values of an enumeration in ascending order, and their count, read once per type.
    /// </summary>
    public static class Enumerator<T>
    {
        private static readonly T[] _values = Enum.GetValues(typeof(T)).Cast<T>().ToArray();

        /// <summary>
        /// Every value of T in ascending order.
        /// </summary>
        public static IEnumerable<T> Values
        {
            get { return _values; }
        }

        /// <summary>
        /// The number of values of T.
        /// </summary>
        public static int Length
        {
            get { return _values.Length; }
        }
    }
}
