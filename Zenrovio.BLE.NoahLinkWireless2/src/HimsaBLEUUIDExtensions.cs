/*
 * Converts between BLEUUID and Uuid, reversing the byte order in each direction.
 */
using System.Linq;
using BLEInterfaces;
using Nibelung2.Domain;

namespace BLE.NoahLinkWireless2
{
    public static class HimsaBLEUUIDExtensions
    {
        public static Uuid ToUuid(this HimsaBLEUUID himsaBleUuid)
        {
            // Data is reversed lazily and the sequence goes straight to Uuid128 without first
            // being copied into an array.
            return new Uuid128(Enumerable.Reverse(himsaBleUuid.Data));
        }

        public static BLEUUID ToBLEUUID(this Uuid uuid)
        {
            return new BLEUUID(Enumerable.Reverse(uuid.ToByteArray()).ToArray());
        }

        public static Uuid ToUuid(this BLEUUID bleUUID)
        {
            return new Uuid128(Enumerable.Reverse(bleUUID.Data));
        }
    }
}
