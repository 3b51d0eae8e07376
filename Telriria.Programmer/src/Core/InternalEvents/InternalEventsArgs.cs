using System.Collections.Generic;

namespace Telriria.Programmer.Core.InternalEvents
{
    using Telriria.Programmer.Core.RPC.Model;

    /// <summary>
    /// This event is triggered when the underlying BLE manager changes its state.
    /// </summary>
    internal class InternalPeripheralScanningEvent : FailableEventArgs
    {
        /// <summary>
        /// Starts out NoError; any failure has to be set afterwards through ErrorCode or
        /// ErrorMessage.
        /// </summary>
        public ScanForPeripheralsRequest Request;

        public InternalPeripheralScanningEvent() : base(BLEErrorCode.NoError)
        { }
    }

    /// <summary>
    /// This event is triggered when the App connect to a peer device. The peer information is stored in the PeerConnection object
    /// </summary>
    internal class InternalPeerConnectionEvent : FailableEventArgs
    {
        /// <summary>
        /// The peer this event refers to; it is null until the sender assigns it.
        /// </summary>
        public string PeerID;

        public InternalPeerConnectionEvent() : base(BLEErrorCode.NoError)
        { }
    }

    /// <summary>
    /// This event is triggered when the App call the LoadConnectedPeripheral API
    /// The resultant peripherals is stored in the Response value
    /// </summary>
    internal class InternalLoadConnectedPeripheralsEvent : FailableEventArgs
    {
        /// <summary>
        /// Holds the service filter that was sent; Response is filled in once the remote reply
        /// arrives.
        /// </summary>
        public IList<UUID> ServiceUUIDs;
        public LoadPairedPeripheralsResponse Response;

        public InternalLoadConnectedPeripheralsEvent() : base(BLEErrorCode.NoError)
        { }
    }

    /// <summary>
    /// This event is triggered when the peripheral is discconnected in error
    /// </summary>
    internal class InternalPeripheralConnectDisconnectEvent : FailableEventArgs
    {
        /// <summary>
        /// Used for both connect and disconnect results; the error state says which one failed.
        /// </summary>
        public UUID DeviceUUID;

        internal InternalPeripheralConnectDisconnectEvent() : base(BLEErrorCode.NoError)
        { }
    }

    /// <summary>
    /// This event is triggered when the peripheral signal srength information is updated.
    /// </summary>
    internal class InternalPeripheralReadRSSIRequestEvent : FailableEventArgs
    {
        /// <summary>
        /// Only identifies the device; the RSSI value itself is not carried in this event.
        /// </summary>
        public UUID DeviceUUID;

        internal InternalPeripheralReadRSSIRequestEvent() : base(BLEErrorCode.NoError)
        { }
    }

    /// <summary>
    /// This event is triggered when the peripheral services are successfully discovered.
    /// </summary>
    internal class InternalDiscoverServicesEvent : FailableEventArgs
    {
        /// <summary>
        /// Each of these events starts as NoError; a failure is set afterwards through ErrorCode,
        /// which creates the ErrorMessage when it is missing.
        /// </summary>
        public DiscoverServicesRequest Request;

        internal InternalDiscoverServicesEvent() : base(BLEErrorCode.NoError)
        { }
    }

    /// <summary>
    /// This event is triggered when the service's included services are successfully discovered.
    /// </summary>
    internal class InternalDiscoverIncludedServicesEvent : FailableEventArgs
    {
        public DiscoverIncludedServicesRequest Request;

        internal InternalDiscoverIncludedServicesEvent() : base(BLEErrorCode.NoError)
        { }
    }

    /// <summary>
    /// This event is triggered when a service characteristics are successfully discovered
    /// </summary>
    internal class InternalDiscoverCharateristicsEvent : FailableEventArgs
    {
        public DiscoverCharacteristicsRequest Request;

        internal InternalDiscoverCharateristicsEvent() : base(BLEErrorCode.NoError)
        { }
    }

    /// <summary>
    /// This event is triggered when a characteristic value changes.
    /// </summary>
    internal class InternalCharacteristicValueEvent : FailableEventArgs
    {
        /// <summary>
        /// Not the same class as InternalCharacteristicValueChangedEvent, which takes its error
        /// state from the request in its constructor.
        /// </summary>
        public UpdateCharacteristicValueRequest Request;

        internal InternalCharacteristicValueEvent() : base(BLEErrorCode.NoError)
        { }
    }

    /// <summary>
    /// This event is triggered when the programmer attempts to enable/disable notifications for a characteristic
    /// </summary>
    internal class InternalSetNotifyCharacteristicEvent : FailableEventArgs
    {
        public SetNotifyValueRequest Request;

        internal InternalSetNotifyCharacteristicEvent() : base(BLEErrorCode.NoError)
        { }
    }

    /// <summary>
    /// This event is triggered when peripheral sends us the descriptors of a given characteristic
    /// </summary>
    internal class InternalDiscoverDescriptorRequestEvent : FailableEventArgs
    {
        /// <summary>
        /// Holds the descriptor discovery request, including its error state.
        /// </summary>
        public DiscoverDescriptorsRequest Request;

        internal InternalDiscoverDescriptorRequestEvent() : base(BLEErrorCode.NoError)
        { }
    }

    /// <summary>
    /// This event is triggered when the value of a descriptor changes
    /// </summary>
    internal class InternalDescriptorValueEvent : FailableEventArgs
    {
        public DescriptorValueRequest Request;

        internal InternalDescriptorValueEvent() : base(BLEErrorCode.NoError)
        { }
    }
}
