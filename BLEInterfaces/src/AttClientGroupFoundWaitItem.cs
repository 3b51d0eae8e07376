using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace BLEInterfaces
{
    /// <summary>
    /// Collects the UUIDs of the service groups the aid on one connection reports while its
    /// services are read; the end of the reading is told by AttClientProcedureCompleteWaitItem.
    /// </summary>
    public class AttClientGroupFoundWaitItem : WaitForEventItem
    {
        // Connection byte, then the group's start and end handles, then the UUID.
        private const int UuidOffset = 4 + 1 + 2 + 2;

        private readonly byte _connectionHandle;
        private readonly List<BLEUUID> _uuidList = new List<BLEUUID>();

        public AttClientGroupFoundWaitItem(byte connectionHandle)
        {
            _connectionHandle = connectionHandle;
        }

        public List<BLEUUID> UUIDList
        {
            get
            {
                lock (_lock)
                {
                    return new List<BLEUUID>(_uuidList);
                }
            }
        }

        public override void HandleEvent(MessageHeader header, IntPtr pHeader)
        {
            if (IsEvent(header, ClassEnum.AttClient, 0x02) && Marshal.ReadByte(pHeader, 4) == _connectionHandle)
            {
                lock (_lock)
                {
                    _uuidList.Add(new BLEUUID(BluegigaHelper.GetData(pHeader + UuidOffset)));
                }
            }
        }
    }
}
