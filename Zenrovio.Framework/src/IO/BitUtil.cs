using System;
using System.Collections;

namespace Zenrovio.Framework.IO
{
    /// <summary>
    /// Bit-level helpers for BitMaskField. Bit positions count from the most significant bit of the
    /// first byte (position 0), through the bytes in order, unless a method says otherwise.
    /// </summary>
    public static class BitUtil
    {
        /// <summary>
        /// Copies bitCount bits from src, starting at srcBitOffset, into dst, starting at
        /// dstBitOffset. Bits of dst outside the copied range are left unchanged.
        /// </summary>
        public static void CopyBits(byte[] src, int srcBitOffset, byte[] dst, int dstBitOffset, int bitCount)
        {
            if (src == null) throw new ArgumentNullException("src");
            if (dst == null) throw new ArgumentNullException("dst");
            if (srcBitOffset < 0 || dstBitOffset < 0 || bitCount < 0
                || srcBitOffset + bitCount > src.Length * 8 || dstBitOffset + bitCount > dst.Length * 8)
            {
                throw new ArgumentOutOfRangeException("bitCount", bitCount, "The bits to copy do not fit the arrays.");
            }

            for (int i = 0; i < bitCount; i++)
            {
                SetBit(dst, dstBitOffset + i, GetBit(src, srcBitOffset + i));
            }
        }

        public static char ConvertBigEndianBytesToChar(byte[] data)
        {
            return (char)((data[0] << 8) | data[1]);
        }

        public static byte[] ConvertToBigEndianBytes(char value)
        {
            return new byte[] { (byte)(value >> 8), (byte)value };
        }

        /// <summary>
        /// Reads bitLength bits, most significant first, as a two's complement number: a field whose
        /// first bit is set gives a negative value.
        /// </summary>
        public static Int32 GetInt32FromBigEndianBits(byte[] data, int bitOffset, int bitLength)
        {
            CheckLength(bitLength, 32);
            UInt64 raw = ReadBigEndian(data, bitOffset, bitLength);
            if (bitLength < 32 && bitLength > 0 && (raw & (1UL << (bitLength - 1))) != 0)
            {
                raw |= ~0UL << bitLength;
            }
            return unchecked((Int32)raw);
        }

        public static UInt32 GetUInt32FromBigEndianBits(byte[] data, int bitOffset, int bitLength)
        {
            CheckLength(bitLength, 32);
            return (UInt32)ReadBigEndian(data, bitOffset, bitLength);
        }

        public static UInt64 GetUInt64FromBigEndianBits(byte[] data, int bitOffset, int bitLength)
        {
            CheckLength(bitLength, 64);
            return ReadBigEndian(data, bitOffset, bitLength);
        }

        /// <summary>
        /// Writes the low bitLength bits of value, most significant first, at bitOffset.
        /// </summary>
        public static void CopyIntegerToBigEndianBits(Int32 value, byte[] data, int bitOffset, int bitLength)
        {
            CheckLength(bitLength, 32);
            WriteBigEndian(unchecked((UInt64)(UInt32)value), data, bitOffset, bitLength);
        }

        public static void CopyIntegerToBigEndianBits(UInt32 value, byte[] data, int bitOffset, int bitLength)
        {
            CheckLength(bitLength, 32);
            WriteBigEndian(value, data, bitOffset, bitLength);
        }

        public static void CopyIntegerToBigEndianBits(UInt64 value, byte[] data, int bitOffset, int bitLength)
        {
            CheckLength(bitLength, 64);
            WriteBigEndian(value, data, bitOffset, bitLength);
        }

        /// <summary>
        /// Reads a field whose low-order bit comes first, through a BitArray: bit index i of the
        /// array is bit (i % 8), counted from the least significant bit, of byte i / 8. The field
        /// takes indexes bitOffset to bitOffset + bitLength - 1, the first being the least
        /// significant, so a byte-aligned field reads as a little-endian number.
        /// </summary>
        public static UInt32 GetUIntUsingBitArray(byte[] data, int bitOffset, int bitLength)
        {
            CheckLength(bitLength, 32);
            BitArray bits = new BitArray(data);
            UInt32 value = 0;
            for (int i = 0; i < bitLength; i++)
            {
                if (bits[bitOffset + i])
                {
                    value |= 1U << i;
                }
            }
            return value;
        }

        /// <summary>
        /// Writes value into the same positions that GetUIntUsingBitArray reads.
        /// </summary>
        public static void SetUIntUsingBitArray(UInt32 value, byte[] data, int bitOffset, int bitLength)
        {
            CheckLength(bitLength, 32);
            BitArray bits = new BitArray(data);
            for (int i = 0; i < bitLength; i++)
            {
                bits[bitOffset + i] = ((value >> i) & 1U) != 0;
            }
            bits.CopyTo(data, 0);
        }

        private static void CheckLength(int bitLength, int maximum)
        {
            if (bitLength < 0 || bitLength > maximum)
            {
                throw new ArgumentOutOfRangeException("bitLength", bitLength, "The bit length must be between 0 and " + maximum + ".");
            }
        }

        private static UInt64 ReadBigEndian(byte[] data, int bitOffset, int bitLength)
        {
            UInt64 value = 0;
            for (int i = 0; i < bitLength; i++)
            {
                value = (value << 1) | (GetBit(data, bitOffset + i) ? 1UL : 0UL);
            }
            return value;
        }

        private static void WriteBigEndian(UInt64 value, byte[] data, int bitOffset, int bitLength)
        {
            for (int i = 0; i < bitLength; i++)
            {
                SetBit(data, bitOffset + i, ((value >> (bitLength - 1 - i)) & 1UL) != 0);
            }
        }

        private static bool GetBit(byte[] data, int position)
        {
            return (data[position >> 3] & (0x80 >> (position & 7))) != 0;
        }

        private static void SetBit(byte[] data, int position, bool set)
        {
            int mask = 0x80 >> (position & 7);
            if (set)
            {
                data[position >> 3] = (byte)(data[position >> 3] | mask);
            }
            else
            {
                data[position >> 3] = (byte)(data[position >> 3] & ~mask);
            }
        }
    }
}
