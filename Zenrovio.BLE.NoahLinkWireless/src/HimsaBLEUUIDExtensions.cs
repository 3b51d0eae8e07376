/*
 * Converts between Uuid and the BLE UUID types by reversing byte order: each ToUuid wraps the
 * reversed Data in a Uuid128, and ToBLEUUID reverses Uuid.ToByteArray into a new BLEUUID.
 */
using BLEInterfaces;
using Nibelung.Domain;
using System.Linq;

namespace BLE.NoahLinkWireless
{
    public static class HimsaBLEUUIDExtensions
    {
        public static Uuid ToUuid(this HimsaBLEUUID himsaBleUuid)
        {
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
