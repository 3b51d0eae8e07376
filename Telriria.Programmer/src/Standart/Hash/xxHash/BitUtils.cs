/*
 * Rotates 32- and 64-bit words left in a circle: bits shifted past the top come back in at the
 * bottom.
 */
using System.Runtime.CompilerServices;

namespace Standart.Hash.xxHash
{
    internal static class BitUtils
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static uint RotateLeft(uint value, int offset)
        {
            // Offset 8 on 0x12345678 gives 0x34567812.
            return (value << offset) | (value >> (32 - offset));
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ulong RotateLeft(ulong value, int offset)
        {
            return (value << offset) | (value >> (64 - offset));
        }
    }
}
