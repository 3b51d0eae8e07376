/*
 * Turns a bool into BitConverter's one-byte form: true becomes 1, false becomes 0.
 */
using System;

namespace Telriria.Programmer
{
    internal static class BoolExtensions
    {
        public static byte ToByte(this bool val)
        {
            return ToByteArray(val)[0];
        }

        public static byte[] ToByteArray(this bool val)
        {
            return BitConverter.GetBytes(val);
        }
    }
}
