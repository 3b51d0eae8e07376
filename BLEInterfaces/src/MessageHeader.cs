using System.Runtime.InteropServices;

namespace BLEInterfaces
{
    /// <summary>
    /// The four header bytes in front of every message to and from the dongle: the message type
    /// bit and the high bits of the payload length, the low byte of the length, the message class
    /// and the command or event id. BluegigaCommandBase.LoadTransferBuffer writes the same layout.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct MessageHeader
    {
        private byte _typeAndLengthHigh;
        private byte _lengthLow;
        private byte _messageClass;
        private byte _messageId;

        public MessageTypeEnum MessageType
        {
            get { return (MessageTypeEnum)(_typeAndLengthHigh & 0x80); }
        }

        /// <summary>
        /// Payload bytes after the header: the first byte without its type bit, then the second,
        /// read the same way as the receive loop of BluegigaBLETransceiver reads them.
        /// </summary>
        public int MessageLength
        {
            get { return ((_typeAndLengthHigh & 0x7F) << 8) | _lengthLow; }
        }

        public ClassEnum MessageClass
        {
            get { return (ClassEnum)_messageClass; }
        }

        public byte MessageId
        {
            get { return _messageId; }
        }
    }
}
