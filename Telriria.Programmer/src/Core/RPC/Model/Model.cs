/*
 * Declares the enums carried inside RPC messages. Each member pairs an explicit integer, which is
 * what protobuf serializes, with an OriginalName attribute from Google.Protobuf.Reflection that
 * keeps the protocol's own spelling of the name. Several of these enums share names with public
 * enums in Telriria.Programmer. Files that put this namespace's using directive inside their own
 * namespace block, as the InternalEvents files do, resolve those names to the types here.
 */
using Google.Protobuf.Reflection;

namespace Telriria.Programmer.Core.RPC.Model
{
    /// <summary>
    /// Platform of the remote application peer.
    /// </summary>
    internal enum APPlatform
    {
        [OriginalName("unknown")] Unknown = 0,
        [OriginalName("ios")] Ios = 1,
        [OriginalName("android")] Android = 2,
    }

    /// <summary>
    /// Central state as transferred over the RPC protocol.
    /// </summary>
    internal enum BLECentralState
    {
        /// <summary>
        /// Positions 0 to 5 line up with the order of the public BLECentralState, except that
        /// position 1 is Resetting here and Unavailable there.
        /// </summary>
        [OriginalName("unknownState")] UnknownState = 0,
        [OriginalName("resetting")] Resetting = 1,
        [OriginalName("unsupported")] Unsupported = 2,
        [OriginalName("unauthorized")] Unauthorized = 3,
        [OriginalName("poweredOff")] PoweredOff = 4,
        [OriginalName("poweredOn")] PoweredOn = 5,
    }

    /// <summary>
    /// Error codes as transferred over the RPC protocol.
    /// </summary>
    internal enum BLEErrorCode
    {
        /// <summary>
        /// FailableEventArgs treats NoError (0) as success: IsErrored is false for it, and its
        /// BLEErrorCode constructor stores no ErrorMessage. Because protobuf reads an unset enum
        /// field as 0, a missing error code also means NoError.
        /// </summary>
        [OriginalName("noError")] NoError = 0,
        [OriginalName("permissionNotGranted")] PermissionNotGranted = 1,
        [OriginalName("wrongCentralState")] WrongCentralState = 2,
        [OriginalName("peripheralUnavailable")] PeripheralUnavailable = 3,
        [OriginalName("peripheralNotConnected")] PeripheralNotConnected = 4,
        [OriginalName("serviceUnavailable")] ServiceUnavailable = 5,
        [OriginalName("characteristicUnavailable")] CharacteristicUnavailable = 6,
        [OriginalName("descriptorUnavailable")] DescriptorUnavailable = 7,
        [OriginalName("cannotWriteCharacteristic")] CannotWriteCharacteristic = 8,
        [OriginalName("cannotWriteDescriptor")] CannotWriteDescriptor = 9,
        [OriginalName("noWriteProperty")] NoWriteProperty = 10,
        [OriginalName("noReadProperty")] NoReadProperty = 11,
        [OriginalName("noNotifyProperty")] NoNotifyProperty = 12,
        [OriginalName("applicationError")] ApplicationError = 13,
    }

    /// <summary>
    /// Peripheral state as transferred over the RPC protocol.
    /// </summary>
    internal enum BLEPeripheralState
    {
        /// <summary>
        /// These have the same order and the same values, 0 to 3, as the public BLEPeripheralState,
        /// whose members carry a PeripheralState prefix.
        /// </summary>
        [OriginalName("disconnected")] Disconnected = 0,
        [OriginalName("connecting")] Connecting = 1,
        [OriginalName("connected")] Connected = 2,
        [OriginalName("disconnecting")] Disconnecting = 3,
    }

    /// <summary>
    /// Kind of update carried by a peripheral update message.
    /// </summary>
    internal enum BLEPeripheralUpdateKey
    {
        /// <summary>
        /// Zero is StateUpdated, so a message that leaves this field unset is read as a state
        /// update.
        /// </summary>
        [OriginalName("stateUpdated")] StateUpdated = 0,
        [OriginalName("nameUpdated")] NameUpdated = 1,
        [OriginalName("servicesUpdated")] ServicesUpdated = 2,
        [OriginalName("includedServicesUpdated")] IncludedServicesUpdated = 3,
        [OriginalName("characteristicsUpdated")] CharacteristicsUpdated = 4,
        [OriginalName("descriptorsUpdated")] DescriptorsUpdated = 5,
        [OriginalName("rssiUpdated")] RssiUpdated = 6,
        [OriginalName("notificationStateChanged")] NotificationStateChanged = 7,
    }

    /// <summary>
    /// Characteristic properties as transferred over the RPC protocol.
    /// </summary>
    internal enum BLEProperty
    {
        /// <summary>
        /// These members are numbered 0 to 7 in the same order as the public BLEProperty. They are
        /// sequential values, not bit flags, so OR-ing Read (1) with Write (3) gives 3 and reads
        /// back as Write alone.
        /// </summary>
        [OriginalName("broadcast")] Broadcast = 0,
        [OriginalName("read")] Read = 1,
        [OriginalName("writeNoResponse")] WriteNoResponse = 2,
        [OriginalName("write")] Write = 3,
        [OriginalName("notify")] Notify = 4,
        [OriginalName("indicate")] Indicate = 5,
        [OriginalName("authenticatedSignedWrites")] AuthenticatedSignedWrites = 6,
        [OriginalName("extendedProperties")] ExtendedProperties = 7,
    }

    /// <summary>
    /// Type of an RPC message.
    /// </summary>
    internal enum RPCType
    {
        [OriginalName("RpcRequest")] RpcRequest = 0,
        [OriginalName("RpcResponse")] RpcResponse = 1,
        [OriginalName("RpcRequestNoResponse")] RpcRequestNoResponse = 2,
    }
}
