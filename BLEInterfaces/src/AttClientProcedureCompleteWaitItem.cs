using System;
using System.Runtime.InteropServices;

namespace BLEInterfaces
{
    /// <summary>
    /// Waits for the event that ends an attribute client procedure on one connection.
    /// </summary>
    public class AttClientProcedureCompleteWaitItem : WaitForEventItem
    {
        private readonly byte _connectionHandle;

        public AttClientProcedureCompleteWaitItem(byte connectionHandle)
        {
            _connectionHandle = connectionHandle;
        }

        public override void HandleEvent(MessageHeader header, IntPtr pHeader)
        {
            if (IsEvent(header, ClassEnum.AttClient, 0x01) && Marshal.ReadByte(pHeader, 4) == _connectionHandle)
            {
                SetComplete();
            }
        }
    }
}
