using System.Collections.Generic;
using System.Linq;

namespace BLEInterfaces
{
    /// <summary>
    /// Gathers a response the aid notifies in pieces on one characteristic. The first byte of the
    /// first piece gives the response length and is not part of the data; the item completes once
    /// that many bytes have come.
    /// </summary>
    public class ShipSingleCharacteristicWaitItem : AttributeValueWaitItem
    {
        private readonly ushort _characteristicHandle;
        private readonly List<byte> _data = new List<byte>();
        private int? _bytesExpected;

        public ShipSingleCharacteristicWaitItem(byte connectionHandle, ushort characteristicHandle)
            : base(connectionHandle, false)
        {
            _characteristicHandle = characteristicHandle;
        }

        public byte[] Data
        {
            get
            {
                lock (_lock)
                {
                    return _data.ToArray();
                }
            }
        }

        public int BytesReceived
        {
            get
            {
                lock (_lock)
                {
                    return _data.Count;
                }
            }
        }

        protected override void HandleValue(ushort attributeHandle, byte[] value)
        {
            if (attributeHandle != _characteristicHandle || value.Length == 0)
            {
                return;
            }

            if (!_bytesExpected.HasValue)
            {
                _bytesExpected = value[0];
                _data.AddRange(value.Skip(1));
            }
            else
            {
                _data.AddRange(value);
            }

            if (_data.Count >= _bytesExpected.Value)
            {
                SetComplete();
            }
        }
    }
}
