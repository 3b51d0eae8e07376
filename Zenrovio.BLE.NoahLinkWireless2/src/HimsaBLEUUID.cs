/*
 * Wraps a BLEUUID that stores bytes in the reverse of the given array order, with implicit
 * conversions to and from Uuid.
 */
using System.Linq;
using BLEInterfaces;
using Nibelung2.Domain;

namespace BLE.NoahLinkWireless2
{
    public class HimsaBLEUUID : BLEUUID
    {
        public HimsaBLEUUID(BLEUUID bleuuid)
            : base(bleuuid.Data)
        {
        }

        /// <summary>
        /// Enumerable.Reverse leaves the caller's array intact, so input 01 02 03 is stored as 03
        /// 02 01.
        /// </summary>
        public HimsaBLEUUID(byte[] byteArrayInHimsaOrder)
            : base(Enumerable.Reverse(byteArrayInHimsaOrder).ToArray())
        {
        }

        public HimsaBLEUUID(Uuid uuid)
            : this(uuid.ToByteArray())
        {
        }

        public static implicit operator HimsaBLEUUID(Uuid uuid)
        {
            return new HimsaBLEUUID(uuid);
        }

        public static implicit operator Uuid(HimsaBLEUUID himsaBleUuid)
        {
            return himsaBleUuid.ToUuid();
        }
    }
}
