/*
 * Builds the outgoing bytes for one command and gives subclasses a hook for reading the reply. The
 * constructor measures both payloads once and caches the length, so LoadTransferBuffer only has to
 * write. It writes a four-byte header, then an optional fixed-layout struct, then an optional
 * trailing value with a one-byte size prefix. Subclasses pass their payloads to the constructor
 * and override SetResponse to parse the received message.
 */
using System;
using System.Runtime.InteropServices;

namespace BLEInterfaces
{
    public class BluegigaCommandBase
    {
        /// <summary>
        /// Fixed-layout part written right after the header; null means the command has no fixed
        /// fields.
        /// </summary>
        private object _payload1;
        /// <summary>
        /// Optional trailing value, either a byte array or a struct, written after a one-byte size
        /// prefix.
        /// </summary>
        private object _payload2;
        /// <summary>
        /// Byte count after the header: both payloads plus the prefix byte. The four header bytes
        /// are not included.
        /// </summary>
        private ushort _messageLength;
        private bool _payload2IsByteArray;
        private int _payload2Size;
        private BlueGigaMessageInfo _messageInfo;

        public ClassEnum MessageClassId { get; private set; }
        public byte MessageId { get; private set; }
        protected BluegigaCommandBase(ClassEnum messageClassId, byte messageId, object payload1, object payload2 = null)
        {
            MessageClassId = messageClassId;
            MessageId = messageId;

            _payload1 = payload1;
            _payload2 = payload2;
            // Stays Unknown until code in this assembly sets it, since the setter is internal.
            Result = BLEError.Unknown;

            _messageLength = 0;
            if (_payload1 != null)
            {
                _messageLength += (ushort)Marshal.SizeOf(_payload1);
            }

            _payload2IsByteArray = true;
            if (_payload2 != null)
            {
                if (_payload2 is byte[])
                {
                    _payload2Size = ((byte[])_payload2).Length;
                }
                else
                {
                    _payload2Size = Marshal.SizeOf(_payload2);
                    _payload2IsByteArray = false;
                }

                // The added 1 is the size prefix byte. Example: a 3-byte struct plus a 2-byte
                // array gives 3 + 2 + 1 = 6.
                _messageLength += (ushort)(_payload2Size + 1);
            }

            // Looks up the entry for this class and id, and uses its RequiresConnection flag as
            // this command's default.
            _messageInfo = BluegigaHelper.GetBlueGigaMessageInfo(MessageTypeEnum.Response, MessageClassId, MessageId);
            RequiresConnection = _messageInfo.RequiresConnection;
            IgnoreWrongStateError = false;
        }

        public void LoadTransferBuffer(TransferBuffer transferBuffer)
        {
            // Four header bytes plus the payloads, so the memory at Buffer must hold at least this
            // many bytes.
            transferBuffer.TransferSize = _messageLength + 4;

            IntPtr pBuffer = transferBuffer.Buffer;
            // Header order is length high byte, length low byte, class id, message id. Example: a
            // length of 6 gives 0x00 then 0x06.
            Marshal.WriteByte(pBuffer, (byte)((_messageLength >> 8) & 0xFF));
            Marshal.WriteByte(pBuffer + 1, (byte)((_messageLength >> 0) & 0xFF));
            Marshal.WriteByte(pBuffer + 2, (byte)MessageClassId);
            Marshal.WriteByte(pBuffer + 3, MessageId);
            pBuffer += 4;

            if (_payload1 != null)
            {
                // Passing false means the target memory is not treated as holding an earlier
                // structure that must be freed first.
                Marshal.StructureToPtr(_payload1, pBuffer, false);
                pBuffer += Marshal.SizeOf(_payload1);
            }

            if (_payload2 != null)
            {
                // The size prefix is a single byte and comes directly before the value.
                Marshal.WriteByte(pBuffer, (byte)_payload2Size);
                pBuffer += 1;
                if (_payload2IsByteArray)
                {
                    Marshal.Copy((byte[])_payload2, 0, pBuffer, _payload2Size);
                }
                else
                {
                    Marshal.StructureToPtr(_payload2, pBuffer, false);
                }
            }
        }

        /// <summary>
        /// Receives a pointer to the received message. The base does nothing, so a command that
        /// does not override it leaves its reply unparsed.
        /// </summary>
        public virtual void SetResponse(nint pMessage)
        {
        }

        public BLEError Result { get; internal set; }
        public bool RequiresConnection { get; set; }
        public bool IgnoreWrongStateError { get; protected set; }
    }
}
