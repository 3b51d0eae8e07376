using System;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text;

namespace BLEInterfaces
{
    /// <summary>
    /// A 48-bit device address and its type. The layout is the one the radio uses in its
    /// messages: six address bytes, least significant first, then the address-type byte, so the
    /// struct can sit inline in a command payload.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct BLEAddress : IEquatable<BLEAddress>
    {
        private byte _byte0;
        private byte _byte1;
        private byte _byte2;
        private byte _byte3;
        private byte _byte4;
        private byte _byte5;
        private byte _addressType;

        /// <summary>
        /// Takes twelve hex digits, most significant first, e.g. "00A1B2C3D4E5"; ':' and '-'
        /// between the bytes are allowed.
        /// </summary>
        public BLEAddress(string address, bool isPublicAddress)
        {
            if (address == null)
            {
                throw new ArgumentNullException(nameof(address));
            }

            var digits = address.Replace(":", string.Empty).Replace("-", string.Empty);
            ulong value;
            if (digits.Length != 12 || !ulong.TryParse(digits, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out value))
            {
                throw new FormatException("A BLE address needs twelve hex digits: " + address);
            }

            _byte0 = (byte)value;
            _byte1 = (byte)(value >> 8);
            _byte2 = (byte)(value >> 16);
            _byte3 = (byte)(value >> 24);
            _byte4 = (byte)(value >> 32);
            _byte5 = (byte)(value >> 40);
            _addressType = (byte)(isPublicAddress ? BLEAddressType.Public : BLEAddressType.Random);
        }

        public BLEAddressType AddressType
        {
            get { return (BLEAddressType)_addressType; }
        }

        public bool GetIsPublicAddress()
        {
            return AddressType == BLEAddressType.Public;
        }

        /// <summary>
        /// True for a public address whose leading digits are one of the known prefixes listed in
        /// the BLE programmer configuration.
        /// </summary>
        public bool GetIsKnownZenrovioPublicAddress()
        {
            return GetIsPublicAddress() && KnownZenrovioPrefixesFilter.IsKnown(ToString());
        }

        /// <summary>
        /// Twelve upper-case hex digits, most significant first, with no separators.
        /// </summary>
        public override string ToString()
        {
            var text = new StringBuilder(12);
            foreach (var b in new[] { _byte5, _byte4, _byte3, _byte2, _byte1, _byte0 })
            {
                text.Append(b.ToString("X2", CultureInfo.InvariantCulture));
            }

            return text.ToString();
        }

        /// <summary>
        /// Compares the 48 bits with the address given as text, whatever the types; text that is
        /// no address matches nothing.
        /// </summary>
        public bool GetDoesAddressStringMatchWithoutConsideringAddressType(string address)
        {
            return address != null &&
                   string.Equals(address.Replace(":", string.Empty).Replace("-", string.Empty), ToString(), StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Two addresses are equal when their 48 bits and their types are equal.
        /// </summary>
        public bool Equals(BLEAddress other)
        {
            return _byte0 == other._byte0 && _byte1 == other._byte1 && _byte2 == other._byte2 &&
                   _byte3 == other._byte3 && _byte4 == other._byte4 && _byte5 == other._byte5 &&
                   _addressType == other._addressType;
        }

        public override bool Equals(object obj)
        {
            return obj is BLEAddress && Equals((BLEAddress)obj);
        }

        public override int GetHashCode()
        {
            return (_byte0 | (_byte1 << 8) | (_byte2 << 16) | (_byte3 << 24)) ^ (_byte4 | (_byte5 << 8));
        }

        public static bool operator ==(BLEAddress a, BLEAddress b)
        {
            return a.Equals(b);
        }

        public static bool operator !=(BLEAddress a, BLEAddress b)
        {
            return !a.Equals(b);
        }
    }
}
