using System;
using System.Globalization;
using System.Linq;
using System.Text;

namespace BLEInterfaces
{
    /// <summary>
    /// A service, characteristic or attribute-type UUID held as the bytes go over the air, least
    /// significant first. Two UUIDs are equal when their bytes are equal.
    /// </summary>
    public class BLEUUID : IEquatable<BLEUUID>
    {
        private readonly byte[] _data;

        /// <summary>
        /// The bytes are copied, least significant first as in a radio packet.
        /// </summary>
        public BLEUUID(byte[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }

            _data = (byte[])data.Clone();
        }

        /// <summary>
        /// A 16-bit assigned number, e.g. 0x2800, stored as its two bytes, low byte first.
        /// </summary>
        public BLEUUID(ushort shortUuid)
            : this(new[] { (byte)shortUuid, (byte)(shortUuid >> 8) })
        {
        }

        /// <summary>
        /// Takes the bytes as hex text in the same order as Data, e.g. "43a7fe35..."; '-' between
        /// digits is allowed. ToString gives the same text back.
        /// </summary>
        public BLEUUID(string hexBytes)
            : this(ParseHex(hexBytes))
        {
        }

        /// <summary>
        /// The stored array itself, not a copy.
        /// </summary>
        public byte[] Data
        {
            get { return _data; }
        }

        public override string ToString()
        {
            var text = new StringBuilder(_data.Length * 2);
            foreach (var b in _data)
            {
                text.Append(b.ToString("x2", CultureInfo.InvariantCulture));
            }

            return text.ToString();
        }

        public bool Equals(BLEUUID other)
        {
            return !ReferenceEquals(other, null) && _data.SequenceEqual(other._data);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as BLEUUID);
        }

        public override int GetHashCode()
        {
            int hash = 17;
            foreach (var b in _data)
            {
                hash = hash * 31 + b;
            }

            return hash;
        }

        private static byte[] ParseHex(string hexBytes)
        {
            if (hexBytes == null)
            {
                throw new ArgumentNullException(nameof(hexBytes));
            }

            var digits = hexBytes.Replace("-", string.Empty);
            if (digits.Length == 0 || digits.Length % 2 != 0)
            {
                throw new FormatException("A UUID needs an even number of hex digits: " + hexBytes);
            }

            var bytes = new byte[digits.Length / 2];
            for (int i = 0; i < bytes.Length; i++)
            {
                if (!byte.TryParse(digits.Substring(i * 2, 2), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out bytes[i]))
                {
                    throw new FormatException("A UUID needs hex digits only: " + hexBytes);
                }
            }

            return bytes;
        }
    }
}
