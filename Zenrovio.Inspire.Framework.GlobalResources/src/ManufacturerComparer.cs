/*
 * Compares strings for equality under the invariant culture, ignoring case and symbols, so "A-B"
 * and "ab" count as equal.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Zenrovio.Inspire.Framework.GlobalResources
{
    internal class ManufacturerComparer : IEqualityComparer<string>
    {
        public int GetHashCode(string obj)
        {
            return base.GetHashCode();
        }

        public bool Equals(string x, string y)
        {
            int result = String.Compare(x, y, CultureInfo.InvariantCulture, CompareOptions.IgnoreCase | CompareOptions.IgnoreSymbols);
            return result == 0;
        }
    }
}
