/*
 * Builds a BLEUUID from bytes given in the reverse of its stored order. The byte-array and Uuid
 * constructors reverse the bytes, while the BLEUUID constructor keeps Data unchanged. Implicit
 * conversions go to and from Uuid.
 */
using BLEInterfaces;
using Nibelung.Domain;
using System;
using System.Linq;

namespace BLE.NoahLinkWireless
{
    public class HimsaBLEUUID : BLEUUID
    {
        public HimsaBLEUUID(BLEUUID bleuuid)
            : base(bleuuid.Data)
        {
        }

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
