/*
 * Starts a PHY transmit test. It sends channel, length and type as three packed bytes in that
 * order and reads no reply fields.
 */
using System;
using System.Runtime.InteropServices;

namespace BLEInterfaces
{
    public class CommandTestPhyTx : CommandWithEmptyResponse
    {
        #region NET

        public CommandTestPhyTx(byte channel, byte length, byte type)
            : base(ClassEnum.Test, 0x00, new Payload(channel, length, type))
        {
        }

        /// <summary>
        /// Field order is the wire order. Example: (channel 5, length 20, type 0) becomes bytes 5,
        /// 20, 0 after the header.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        struct Payload
        {
            public byte Channel;
            public byte Length;
            public byte Type;

            public Payload(byte channel, byte length, byte type)
            {
                Channel = channel;
                Length = length;
                Type = type;
            }
        }
        #endregion
    }
}
