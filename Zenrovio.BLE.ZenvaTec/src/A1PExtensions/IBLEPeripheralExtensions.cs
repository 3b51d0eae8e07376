using System.Text.RegularExpressions;
using Telriria.Programmer;
using BLEInterfaces;

namespace BLE.ZenvaTec.A1PExtensions
{
    /// <summary>
    /// Extension methods for the <see cref="IBLEPeripheral"/> class.
    /// </summary>
    public static class IBLEPeripheralExtensions
    {
        /// <summary>
        /// Matches each run of non-hex characters, so removing them leaves only the hex digits.
        /// </summary>
        private static readonly string hexPattern = @"[^0-9A-Fa-f]+";

        /// <summary>
        /// Gets the fake address.
        /// </summary>
        /// <param name="peripheral">The peripheral.</param>
        /// <returns></returns>
        /// <remarks>Uses the UUID of the periph</remarks>
        public static BLEAddress GetFakeAddress(this IBLEPeripheral peripheral)
        {
            // Builds an address from the peripheral's UUID, for cases that need a BLEAddress when
            // only a UUID is known.
            var value = ConvertUUIDToFakeAddressString(peripheral.UUID.ToString());
            return new BLEAddress(value, true);
        }

        /// <summary>
        /// Converts the UUID to fake address string.
        /// </summary>
        /// <param name="uuid">The UUID.</param>
        /// <returns></returns>
        private static string ConvertUUIDToFakeAddressString(string uuid)
        {
            // Keeps the first 12 hex digits in lowercase, which is the length of a 48-bit address.
            // Substring throws when fewer than 12 hex digits remain.
            return Regex.Replace(uuid, hexPattern, "")
                .ToLowerInvariant()
                .Substring(0, 12);
        }
    }
}
