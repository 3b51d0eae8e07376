using System.Collections.Generic;

namespace Telriria.Programmer.Core.InternalEvents
{
    using Telriria.Programmer.Core.RPC.Model;

    /// <summary>
    /// This event is triggered when a peripheral receives a notification for a state or value change.
    /// </summary>
    internal class InternalPeripheralUpdateEvent : FailableEventArgs
    {
        /// <summary>
        /// The Error field of this message also supplies the base error state.
        /// </summary>
        public UpdatePeripheralRequest UpdateMessage;

        internal InternalPeripheralUpdateEvent(UpdatePeripheralRequest updateMessage)
            : base(updateMessage.Error)
        {
            UpdateMessage = updateMessage;
        }
    }

    /// <summary>
    /// This event is triggered when a new peripheral is discovered during the scan.
    /// </summary>
    internal class InternalPeripheralDiscoverEvent : FailableEventArgs
    {
        public BLEPeripheral Peripheral;
        public Dictionary<string, byte[]> AdvertisementData;
        public bool IsConnectable;

        internal InternalPeripheralDiscoverEvent() : base(BLEErrorCode.NoError)
        { }
    }

    /// <summary>
    /// This event is triggered when a characteristic value is modified.
    /// </summary>
    internal class InternalCharacteristicValueChangedEvent : FailableEventArgs
    {
        public CharacteristicValueRequest RequestCharacteristic { get; private set; }
        /// <summary>
        /// Set apart from the error state to tell a write acknowledgement from a read or a
        /// notification.
        /// </summary>
        public bool IsWriteResponse;

        /// <summary>
        /// requestCharacteristic must not be null, since its Error is read before the body runs.
        /// </summary>
        public InternalCharacteristicValueChangedEvent(CharacteristicValueRequest requestCharacteristic) : base(requestCharacteristic.Error)
        {
            RequestCharacteristic = requestCharacteristic;
        }
    }
    
    /// <summary>
    /// This event is triggered when a descriptor value is modified.
    /// </summary>
    internal class InternalDescriptorValueChangedEvent : FailableEventArgs
    {
        public DescriptorValueRequest RequestDescriptor { get; private set; }

        /// <summary>
        /// requestDescriptor must not be null, since its Error is read before the body runs.
        /// </summary>
        public InternalDescriptorValueChangedEvent(DescriptorValueRequest requestDescriptor)
            : base(requestDescriptor.Error)
        {
            RequestDescriptor = requestDescriptor;
        }
    }
}
