// Stand-in for the NoahLink Wireless programmer SDK, which no registry serves: the UUID types of its domain layer.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Nibelung.Domain
{
    /// <summary>
    /// A Bluetooth UUID. ToByteArray gives the bytes most significant first, in the order the
    /// UUID is written as text. Two UUIDs are equal when those bytes are equal.
    /// </summary>
    public abstract class Uuid : IEquatable<Uuid>
    {
        private readonly byte[] _bytes;

        protected Uuid(byte[] bytesMostSignificantFirst)
        {
            _bytes = bytesMostSignificantFirst;
        }

        public byte[] ToByteArray()
        {
            return (byte[])_bytes.Clone();
        }

        public bool Equals(Uuid other)
        {
            return !ReferenceEquals(other, null) && _bytes.SequenceEqual(other._bytes);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as Uuid);
        }

        public override int GetHashCode()
        {
            int hash = 17;
            foreach (var b in _bytes)
            {
                hash = hash * 31 + b;
            }
            return hash;
        }

        public static bool operator ==(Uuid a, Uuid b)
        {
            return ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Equals(b);
        }

        public static bool operator !=(Uuid a, Uuid b)
        {
            return !(a == b);
        }

        protected string Hex(int start, int count)
        {
            return string.Concat(_bytes.Skip(start).Take(count).Select(b => b.ToString("X2", CultureInfo.InvariantCulture)));
        }
    }

    /// <summary>
    /// A 128-bit UUID, e.g. "896C9518-D4EA-11E1-AF45-58B035FEA743".
    /// </summary>
    public class Uuid128 : Uuid
    {
        public Uuid128(string uuid)
            : this(ParseHex(uuid))
        {
        }

        /// <summary>
        /// Takes the sixteen bytes most significant first.
        /// </summary>
        public Uuid128(IEnumerable<byte> bytesMostSignificantFirst)
            : base(CheckLength(bytesMostSignificantFirst))
        {
        }

        public override string ToString()
        {
            return Hex(0, 4) + "-" + Hex(4, 2) + "-" + Hex(6, 2) + "-" + Hex(8, 2) + "-" + Hex(10, 6);
        }

        private static byte[] CheckLength(IEnumerable<byte> bytes)
        {
            var array = (bytes ?? throw new ArgumentNullException(nameof(bytes))).ToArray();
            if (array.Length != 16)
            {
                throw new ArgumentException("A 128-bit UUID needs 16 bytes, not " + array.Length + ".", nameof(bytes));
            }
            return array;
        }

        private static byte[] ParseHex(string uuid)
        {
            var digits = (uuid ?? throw new ArgumentNullException(nameof(uuid))).Replace("-", string.Empty);
            if (digits.Length != 32)
            {
                throw new FormatException("A 128-bit UUID needs 32 hex digits: " + uuid);
            }
            var bytes = new byte[16];
            for (int i = 0; i < 16; i++)
            {
                bytes[i] = byte.Parse(digits.Substring(i * 2, 2), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture);
            }
            return bytes;
        }
    }

    /// <summary>
    /// A 16-bit assigned number, e.g. 0x180A.
    /// </summary>
    public class Uuid16 : Uuid
    {
        /// <summary>
        /// Takes the two bytes least significant first, as they go over the air: { 0x0A, 0x18 }
        /// is 0x180A.
        /// </summary>
        public Uuid16(byte[] bytesLeastSignificantFirst)
            : base(Reverse(bytesLeastSignificantFirst))
        {
        }

        public override string ToString()
        {
            return "0x" + Hex(0, 2);
        }

        private static byte[] Reverse(byte[] bytes)
        {
            if (bytes == null || bytes.Length != 2)
            {
                throw new ArgumentException("A 16-bit UUID needs 2 bytes.", nameof(bytes));
            }
            return new[] { bytes[1], bytes[0] };
        }
    }
}
