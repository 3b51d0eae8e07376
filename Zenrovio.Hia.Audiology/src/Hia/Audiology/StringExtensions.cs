using System;

namespace Zenrovio.Hia.Audiology
{
    /// <summary>
    /// Various general string extensions. These follow in the spirt of the Common.Net StringExtensions (but are
    /// duplicated here because SDK also needs the string extensions). For additional simple string utilities, see also
    /// the various collections of string utilities in the Common.Net project. 
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>
        /// This shortens the syntax of ToString((IFormatProvider)System.Globalization.CultureInfo.InvariantCulture) for shorter calls in brief contexts.
        /// It will be helpful when inlined. HOWEVER, BEWARE when calling agregates: for example constructing a string using "this " + (x).ToInvariant() +
        /// " that" -- you are not stringifying the whole string, but only the integer; use this extension when it is more efficient to read and
        /// the context ensures that the concatenation will yield an invariant string.
        /// </summary>
        public static string ToInvariant(this int intVal)
        {
            // Invariant culture keeps the digits and sign the same whatever the user's locale is.
            return intVal.ToString((IFormatProvider)System.Globalization.CultureInfo.InvariantCulture);
        }
        /// <summary>
        /// Make an invariant string with leading zeros (or stringLength will be ignored if not enough digits).
        /// </summary>
        public static string ToInvariantWithLeadingZeros(this int intVal, int stringLength)
        {
            // "D" pads with zeros to at least stringLength digits. 7 with length 3 gives "007".
            // 1234 with length 3 gives "1234". -7 with length 3 gives "-007".
            return intVal.ToString("D" + stringLength, (IFormatProvider)System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
