/*
 * Collects a response that arrives as notifications on two characteristics: pieces on the next
 * handle are appended in arrival order, and a piece on the last handle is appended too and ends
 * the wait. Callers read the gathered bytes through Data, as a copy, or watch progress through
 * BytesReceived, both under the base class lock.
 */
using System.Collections.Generic;

namespace BLEInterfaces
{
    /// <summary>
    /// Gathers an SSI response: the aid notifies it in pieces on the NEXT characteristic and ends
    /// it with a last piece on the LAST characteristic.
    /// </summary>
    public class ShipDualCharacteristicWaitItem : AttributeValueWaitItem
    {
        private readonly ushort _nextHandle;
        private readonly ushort _lastHandle;
        private readonly List<byte> _data = new List<byte>();

        public ShipDualCharacteristicWaitItem(byte connectionHandle, ushort nextHandle, ushort lastHandle)
            : base(connectionHandle, false)
        {
            _nextHandle = nextHandle;
            _lastHandle = lastHandle;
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
            // Values on any other handle are dropped, and a response sent as a single piece on the
            // last handle completes at once.
            if (attributeHandle == _nextHandle || attributeHandle == _lastHandle)
            {
                _data.AddRange(value);
                if (attributeHandle == _lastHandle)
                {
                    SetComplete();
                }
            }
        }
    }
}
