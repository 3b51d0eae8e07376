/*
 * Prints a dictionary of byte-array values as brace-wrapped key=hex pairs for ToString output.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Telriria.Programmer
{
    internal static class DictionaryExtensions
    {
        public static String PrintDictionary<TKey, TValue>(this IDictionary<TKey, TValue> dictionary)
        {
            Type typeParameterType = typeof(TValue);
            // The value type is checked before null, so a wrong value type is reported even for a
            // null dictionary.
            if (typeParameterType != typeof(byte[]))
                throw new ArgumentException("Only byte array values are supported.");
            if (dictionary == null)
                throw new ArgumentNullException(nameof(dictionary));

            // Convert each byte[] value, to hex string.
            // Build final key-value string.
            IEnumerable<string> seq = dictionary.Select(kvp => kvp.Key + "=" + (kvp.Value as byte[]).ToHexString());

            // Key K holding 01 02 gives "{K=01 02}", and an empty dictionary gives "{}".
            return "{" + string.Join(", ", seq) + "}";
        }
    }
}
