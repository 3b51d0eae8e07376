/*
 * Formats byte arrays as space-separated hex, and fills new arrays with pseudo-random bytes.
 */
using System;

namespace Telriria.Programmer
{
    internal static class ByteExtensions
    {
        public static string ToHexString(this byte[] val)
        {
            // BitConverter produces "0A-FF", and replacing the dashes yields "0A FF".
            return BitConverter.ToString(val).Replace("-", " ");
        }

        public static byte[] GetByteArray(int size)
        {
            var random = new Random();
            byte[] bytes = new byte[size];
            random.NextBytes(bytes);
            return bytes;
        }
    }
}
