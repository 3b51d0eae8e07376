using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Faraday
{
    /// <summary>
    /// Derives the Bluetooth bonding values that a pair of instruments store for each other from
    /// their two serial numbers: a 2-byte encrypted diversifier, a 16-byte long-term key and an
    /// 8-byte random number. Both sides of a pair must hold the same bond, so the two serial numbers
    /// are taken in sorted order. The values come from a SHA-256 digest of the two serial numbers.
    /// </summary>
    internal static class BluetoothIdEncoder
    {
        internal sealed class EncodedValues
        {
            public byte[] EncryptedDiversifier { get; set; }
            public byte[] LongTermKey { get; set; }
            public byte[] RandomNumber { get; set; }
        }

        public static EncodedValues GetEncodedValues(string serialNumber, string pairedSerialNumber)
        {
            var serials = new[] { serialNumber ?? string.Empty, pairedSerialNumber ?? string.Empty }
                .OrderBy(s => s, StringComparer.Ordinal).ToArray();
            byte[] digest;
            using (var sha = SHA256.Create())
            {
                digest = sha.ComputeHash(Encoding.UTF8.GetBytes(serials[0] + "\n" + serials[1]));
            }

            return new EncodedValues
            {
                EncryptedDiversifier = digest.Take(2).ToArray(),
                LongTermKey = digest.Skip(2).Take(16).ToArray(),
                RandomNumber = digest.Skip(18).Take(8).ToArray()
            };
        }
    }
}
