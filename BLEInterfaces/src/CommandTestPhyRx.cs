/*
 * Starts a PHY receive test on one channel. It sends a 1-byte payload and reads no reply fields.
 */
using System.Runtime.InteropServices;


namespace BLEInterfaces
{
    public class CommandTestPhyRx : CommandWithEmptyResponse
    {
        #region NET

        public CommandTestPhyRx(byte channel)
            : base(ClassEnum.Test, 0x01, new Payload(channel))
        {
        }

        /// <summary>
        /// Packed single byte, so the message length is 1 and the transfer size is 5.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        struct Payload
        {
            public byte Channel;

            public Payload(byte channel)
            {
                Channel = channel;
            }
        }
        #endregion
    }
}
