/*
 * Extension methods convert a protobuf peripheral model into the public object graph: the
 * peripheral gets its UUID, name, signal strength and state and is handed its service models, a
 * service converts its included services and characteristics, and each characteristic converts its
 * descriptors. Public types are written out in full because the same short names here refer to the
 * RPC models of this namespace. The two error helpers map codes and types in each direction, with
 * null standing for no typed error.
 */
using System;
using System.Linq;

namespace Telriria.Programmer.Core.RPC.Model
{
    /// <summary>
    /// Turns the RPC (protobuf) models into the public BLE objects, and error codes into error
    /// types and back.
    /// </summary>
    internal static class RPCModelsConversionUtilities
    {
        /// <summary>
        /// Wraps the model's Uuid value in the public UUID type; every Create method uses it for
        /// the object's identity.
        /// </summary>
        internal static Telriria.Programmer.UUID ToInternalUUID(this UUID uuid)
        {
            return new Telriria.Programmer.UUID(uuid.Uuid);
        }

        /// <summary>
        /// Any value outside the four known states throws ArgumentOutOfRangeException, which also
        /// aborts CreateBLEPeripheral before its out value can be used.
        /// </summary>
        internal static Telriria.Programmer.BLEPeripheralState BLEPeripheralStateFromRPCState(this BLEPeripheralState state)
        {
            switch (state)
            {
                case BLEPeripheralState.Disconnected: return Telriria.Programmer.BLEPeripheralState.PeripheralStateDisconnected;
                case BLEPeripheralState.Connecting: return Telriria.Programmer.BLEPeripheralState.PeripheralStateConnecting;
                case BLEPeripheralState.Connected: return Telriria.Programmer.BLEPeripheralState.PeripheralStateConnected;
                case BLEPeripheralState.Disconnecting: return Telriria.Programmer.BLEPeripheralState.PeripheralStateDisconnecting;
                default: throw new ArgumentOutOfRangeException(nameof(state), state, null);
            }
        }

        internal static void CreateBLEPeripheral(this BLEPeripheral model, out Telriria.Programmer.BLEPeripheral peripheral)
        {
            peripheral = new Telriria.Programmer.BLEPeripheral(model.Uuid.ToInternalUUID())
            {
                Name = model.Name,
                RSSI = model.Rssi,
                State = model.State.BLEPeripheralStateFromRPCState()
            };
            // The service models go to MergeServices as they are, unlike CreateBLEService, which
            // converts its children first.
            peripheral.MergeServices(model.Services);
        }

        internal static void CreateBLEService(this BLEService model, out Telriria.Programmer.BLEService service)
        {
            service = new Telriria.Programmer.BLEService(model.Uuid.ToInternalUUID()) { IsPrimary = model.IsPrimary };
            // The model names its included services by UUID only.
            service.MergeIncludedServices(model.IncludedServices.Select(id => new Telriria.Programmer.BLEService(id.ToInternalUUID())).ToList());
            // A lambda is needed because an out parameter cannot be used directly in Select;
            // ToList runs every conversion before the merge.
            service.MergeCharacteristics(model.Characteristics.Select(c => { c.CreateBLECharacteristic(out var characteristic); return characteristic; }).ToList());
        }

        internal static void CreateBLECharacteristic(this BLECharacteristic model, out Telriria.Programmer.BLECharacteristic characteristic)
        {
            // The property cast is not checked, so a value with no public member passes through as
            // an unnamed number.
            characteristic = new Telriria.Programmer.BLECharacteristic(model.Uuid.ToInternalUUID())
            {
                // Both enums list the GATT properties in the same order.
                Properties = model.Properties.Select(p => (Telriria.Programmer.BLEProperty)p).ToArray(),
                Value = model.Value.ToByteArray(),
                IsNotifying = model.IsNotifying
            };
            // Descriptors are converted the same way, so the whole characteristic is built before
            // it is returned.
            characteristic.MergeDescriptors(model.Descriptors.Select(d => { d.CreateBLEDescriptor(out var descriptor); return descriptor; }).ToList());
        }

        internal static void CreateBLEDescriptor(this BLEDescriptor model, out Telriria.Programmer.BLEDescriptor descriptor)
        {
            // Descriptors have no children, so the UUID and value complete them.
            descriptor = new Telriria.Programmer.BLEDescriptor(model.Uuid.ToInternalUUID()) { Value = model.Value.ToByteArray() };
        }

        /// <summary>
        /// Null for NoError and for codes that name no error type.
        /// </summary>
        internal static BLEErrorType? GetErrorTypeFromErrorCode(BLEErrorCode code)
        {
            // Example: CharacteristicUnavailable gives InvalidCharacteristic, and ApplicationError
            // gives UnknownInternalError, the catch-all type.
            switch (code)
            {
                case BLEErrorCode.PermissionNotGranted: return BLEErrorType.PermissionNotGranted;
                case BLEErrorCode.WrongCentralState: return BLEErrorType.WrongCentralState;
                case BLEErrorCode.PeripheralUnavailable: return BLEErrorType.InvalidPeripheral;
                case BLEErrorCode.PeripheralNotConnected: return BLEErrorType.PeripheralNotConnected;
                case BLEErrorCode.ServiceUnavailable: return BLEErrorType.InvalidService;
                case BLEErrorCode.CharacteristicUnavailable: return BLEErrorType.InvalidCharacteristic;
                case BLEErrorCode.DescriptorUnavailable: return BLEErrorType.InvalidDescriptor;
                case BLEErrorCode.CannotWriteCharacteristic: return BLEErrorType.CannotWriteCharacteristic;
                case BLEErrorCode.CannotWriteDescriptor: return BLEErrorType.CannotWriteDescriptor;
                case BLEErrorCode.NoWriteProperty: return BLEErrorType.NoWriteProperty;
                case BLEErrorCode.NoReadProperty: return BLEErrorType.NoReadProperty;
                case BLEErrorCode.NoNotifyProperty: return BLEErrorType.NoNotifyProperty;
                case BLEErrorCode.ApplicationError: return BLEErrorType.UnknownInternalError;
                default: return null;
            }
        }

        /// <summary>
        /// Null for no error and for types that have no code on the wire.
        /// </summary>
        internal static BLEErrorCode? GetErrorCodeFromErrorType(BLEErrorType? type)
        {
            // A null type matches no case and also gives null. The mapping is not one to one:
            // PeripheralNotFound becomes PeripheralUnavailable, which maps back to
            // InvalidPeripheral, so a round trip loses that distinction.
            switch (type)
            {
                case BLEErrorType.PermissionNotGranted: return BLEErrorCode.PermissionNotGranted;
                case BLEErrorType.WrongCentralState: return BLEErrorCode.WrongCentralState;
                case BLEErrorType.InvalidPeripheral:
                case BLEErrorType.PeripheralNotFound: return BLEErrorCode.PeripheralUnavailable;
                case BLEErrorType.PeripheralNotConnected: return BLEErrorCode.PeripheralNotConnected;
                case BLEErrorType.InvalidService: return BLEErrorCode.ServiceUnavailable;
                case BLEErrorType.InvalidCharacteristic: return BLEErrorCode.CharacteristicUnavailable;
                case BLEErrorType.InvalidDescriptor: return BLEErrorCode.DescriptorUnavailable;
                case BLEErrorType.CannotWriteCharacteristic: return BLEErrorCode.CannotWriteCharacteristic;
                case BLEErrorType.CannotWriteDescriptor: return BLEErrorCode.CannotWriteDescriptor;
                case BLEErrorType.NoWriteProperty: return BLEErrorCode.NoWriteProperty;
                case BLEErrorType.NoReadProperty: return BLEErrorCode.NoReadProperty;
                case BLEErrorType.NoNotifyProperty: return BLEErrorCode.NoNotifyProperty;
                case BLEErrorType.UnknownInternalError: return BLEErrorCode.ApplicationError;
                default: return null;
            }
        }
    }
}
