using System;
using System.Runtime.InteropServices;

namespace BLEInterfaces
{
    /// <summary>
    /// Base of the items that take attribute values the aid on one connection sends. An item takes
    /// either values that answer a read or values the aid notifies or indicates on its own.
    /// </summary>
    public abstract class AttributeValueWaitItem : WaitForEventItem
    {
        /// <summary>
        /// The fixed part of the attribute value event; the value follows it as a length-prefixed
        /// array.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        protected struct Payload
        {
            public byte ConnectionHandle;
            public ushort AttributeHandle;
            public byte Type;
        }

        // The type byte: a read, a notification, an indication, a read by type, a blob read, an
        // indication that asks for a confirmation.
        private const byte TypeRead = 0, TypeReadByType = 3, TypeReadBlob = 4;

        private readonly byte _connectionHandle;
        private readonly bool _takesReadValues;

        protected AttributeValueWaitItem(byte connectionHandle, bool takesReadValues)
        {
            _connectionHandle = connectionHandle;
            _takesReadValues = takesReadValues;
        }

        public override void HandleEvent(MessageHeader header, IntPtr pHeader)
        {
            if (Complete || !IsEvent(header, ClassEnum.AttClient, 0x05))
            {
                return;
            }

            var payload = ReadPayload<Payload>(pHeader);
            bool isReadValue = payload.Type == TypeRead || payload.Type == TypeReadByType || payload.Type == TypeReadBlob;
            if (payload.ConnectionHandle == _connectionHandle && isReadValue == _takesReadValues)
            {
                lock (_lock)
                {
                    HandleValue(payload.AttributeHandle, BluegigaHelper.GetData(pHeader + 4 + Marshal.SizeOf(typeof(Payload))));
                }
            }
        }

        /// <summary>
        /// Runs under the item's lock for every value taken.
        /// </summary>
        protected abstract void HandleValue(ushort attributeHandle, byte[] value);
    }
}
