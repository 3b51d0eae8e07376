using System;
using System.Runtime.InteropServices;

namespace BLEInterfaces
{
    /// <summary>
    /// Waits for the end of a bonding: a bond status event (Result stays Success) or a bonding
    /// failure event (Result is its reason).
    /// </summary>
    public class SecurityBondStatusWaitItem : WaitForEventItem
    {
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        private struct BondingFailPayload
        {
            public byte ConnectionHandle;
            public BLEError Result;
        }

        public SecurityBondStatusWaitItem()
        {
            Result = BLEError.Success;
        }

        public BLEError Result { get; private set; }

        public override void HandleEvent(MessageHeader header, IntPtr pHeader)
        {
            if (IsEvent(header, ClassEnum.SM, 0x04))
            {
                SetComplete();
            }
            else if (IsEvent(header, ClassEnum.SM, 0x01))
            {
                Result = ReadPayload<BondingFailPayload>(pHeader).Result;
                SetComplete();
            }
        }
    }
}
