/*
 * Reads and writes unsigned 16- and 32-bit values at an offset in a byte buffer, most significant
 * byte first, for the programmer's request and response framing. No bounds are checked, so a short
 * buffer throws IndexOutOfRangeException.
 */
using System;

namespace Zenrovio.WirelessProgrammerSDK
{
    /// <summary>
    /// Byte buffer helpers. Multi-byte values are stored most significant byte first.
    /// </summary>
    internal static class HelperMethods
    {
        internal static UInt16 GetUInt16FromByteBuffer(byte[] data, int dataStartIndex)
        {
            // Example: bytes 0x12, 0x34 give 0x1234 (4660).
            return (UInt16)((data[dataStartIndex] << 8) | data[dataStartIndex + 1]);
        }

        internal static UInt32 GetUInt32FromByteBuffer(byte[] data, int dataStartIndex)
        {
            // Bytes are widened to UInt32 before shifting, so a top byte of 0x80 or more never
            // passes through a signed int.
            return ((UInt32)data[dataStartIndex] << 24) | ((UInt32)data[dataStartIndex + 1] << 16) |
                   ((UInt32)data[dataStartIndex + 2] << 8) | (UInt32)data[dataStartIndex + 3];
        }

        internal static void CopyUInt16ToByteBuffer(byte[] data, int dataStartIndex, UInt16 InputValue)
        {
            data[dataStartIndex] = (byte)(InputValue >> 8);
            data[dataStartIndex + 1] = (byte)InputValue;
        }

        internal static void CopyUInt32ToByteBuffer(byte[] data, int dataStartIndex, UInt32 InputValue)
        {
            data[dataStartIndex] = (byte)(InputValue >> 24);
            data[dataStartIndex + 1] = (byte)(InputValue >> 16);
            data[dataStartIndex + 2] = (byte)(InputValue >> 8);
            data[dataStartIndex + 3] = (byte)InputValue;
        }
    }
}
