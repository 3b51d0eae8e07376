using System;
using System.Runtime.InteropServices;

namespace BLEInterfaces
{
    /// <summary>
    /// Reads the channel map of one connection: one bit per link layer channel, lowest channel in
    /// the lowest bit of the first byte.
    /// </summary>
    public class CommandConnectionGetChannelMap : BluegigaCommandBase
    {
        #region NET

        public CommandConnectionGetChannelMap(byte connectionHandle)
            : base(ClassEnum.Connection, 0x04, new Payload(connectionHandle))
        {
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        struct Payload
        {
            byte _connectionHandle;

            public Payload(byte connectionHandle)
            {
                _connectionHandle = connectionHandle;
            }
        }

        public byte[] ChannelMap { get; private set; }

        public override void SetResponse(IntPtr pMessage)
        {
            // The connection byte comes first; the map's length byte follows it at offset 5.
            ChannelMap = BluegigaHelper.GetData(pMessage + 2 + 2 + 1);
        }

        #endregion
    }
}
