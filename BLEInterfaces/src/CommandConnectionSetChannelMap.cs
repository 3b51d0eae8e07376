/*
 * Sends a connection handle together with a channel map and reads back a reply of the same handle
 * and a result code, which the response table finds at offset 5.
 */
using System.Runtime.InteropServices;

namespace BLEInterfaces
{
    /// <summary>
    /// Sets the channel map of one connection, in the layout CommandConnectionGetChannelMap reads.
    /// </summary>
    public class CommandConnectionSetChannelMap : CommandWithResponse<CommandConnectionSetChannelMap.Response>
    {
        #region NET

        /// <summary>
        /// The map is passed to the base beside the one-byte payload rather than inside it, since a
        /// packed struct has a fixed size.
        /// </summary>
        public CommandConnectionSetChannelMap(byte connectionHandle, byte[] channelMap)
            : base(ClassEnum.Connection, 0x05, new Payload(connectionHandle), channelMap)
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

        /// <summary>
        /// The fields follow the reply order: the connection byte at 4, then the two-byte result.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct Response
        {
            public byte Connection;
            ushort result;
        }

        #endregion
    }
}
