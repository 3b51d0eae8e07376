/*
 * Converts between UUID and BLEUUID values, reversing byte order in every direction except from
 * TelririaBLEUUID, whose bytes pass straight through.
 */
using System;
using System.Linq;
using Telriria.Programmer;
using BLEInterfaces;

namespace BLE.ZenvaTec
{
    public static class TelririaBLEUUIDExtensions
    {
        public static UUID ToUUID(this TelririaBLEUUID telririaBleUuid)
        {
            var uuid = new UUID(telririaBleUuid.Data);
            
            return uuid;
        }

        public static BLEInterfaces.BLEUUID ToBLEUUID(this UUID uuid)
        {
            // Hyphens are stripped so the UUID text is passed to BLEUUID without separators.
            var bleUUID = new BLEUUID(uuid.ToString().Replace("-", String.Empty));

            // Reverses the parsed bytes.
            var bleReversed = new BLEInterfaces.BLEUUID(Enumerable.Reverse(bleUUID.Data).ToArray());
            return bleReversed;
        }

        public static UUID ReverseUUID(this UUID uuid)
        {
            // Reuses the reversal in ToBLEUUID, then rebuilds a UUID from its string form.
            var reversedUuid = new UUID(uuid.ToBLEUUID().ToString());

            return reversedUuid;
        }

        public static UUID ToUUID(this BLEInterfaces.BLEUUID bleUUID)
        {
            var reversedUUID = new BLEUUID(bleUUID.Data);
            // Reverses the new instance's bytes before they are formatted.
            Array.Reverse(reversedUUID.Data);

            var uuid = new UUID(reversedUUID.ToString());
            return uuid;
        }
    }
}
