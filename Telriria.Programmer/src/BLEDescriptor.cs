using System;
using System.Threading.Tasks;
using Telriria.Programmer.Core;
using Telriria.Programmer.Core.Log;
using Telriria.Programmer.Core.RPC.Model;
using Telriria.Programmer.Events;

namespace Telriria.Programmer
{
    /// <summary>
    /// A class for descriptors that were fetched from a Peripheral.
    /// It currently allows to get the information for the descriptor and write
    /// new value, if descriptor is writable, via the given methods.
    /// </summary>
    public sealed class BLEDescriptor : IBLEDescriptor
    {
        /// <summary>
        /// Constructor for the Descriptor.
        /// <param name="id">Descriptor's identifier</param>
        /// </summary>
        internal BLEDescriptor(UUID id)
        {
            // Characteristic must be assigned before WriteValue, ReadValue or ToString are used.
            // Value stays null until a read sets it.
            ID = id;
        }

        /// <summary>
        /// Descriptor's identifier.
        /// </summary>
        public UUID ID { get; internal set; }

        /// <summary>
        /// Descriptor value.
        /// This only changes when a read operation occurs (gets reset everytime).
        /// </summary>
        public byte[] Value { get; internal set; }

        /// <summary>
        /// Handle to parent characteristic object and perform a value write operation.
        /// </summary>
        public BLECharacteristic Characteristic { get; internal set; }

        /// <summary>
        /// Explicit implementation: the interface sees IBLECharacteristic while the public property
        /// keeps the concrete type.
        /// </summary>
        IBLECharacteristic IBLEDescriptor.Characteristic => Characteristic;

        /// <summary>
        /// This event is fired when the descriptor value is correctly updated.
        /// </summary>
        public event EventHandler<BLEPeripheralErrorEventArgs> OnDescriptorValueChangedEvent;

        /// <summary>
        /// Write a value for a descriptor.
        /// </summary>
        /// <param name="data">Value to write.</param>
        /// <returns>True if succeded</returns>
        public Task WriteValue(byte[] data)
        {
            // Null or zero-length payloads are rejected before anything is sent to the
            // characteristic.
            if (data == null || data.Length == 0)
            {
                LogManager.PublicLogger.ErrorFormat("BLEDescriptor: Unable to write value to descriptor {0}: data is invalid.", ID);
                throw new TelririaProgrammerBluetoothException(BLEErrorType.CannotWriteDescriptor);
            }
            return Characteristic.WriteDescriptorValue(ID, data);
        }

        /// <summary>
        /// Read a value from a descriptor.
        /// </summary>
        /// <returns>True if succeded</returns>
        public Task ReadValue() => Characteristic.ReadDescriptorValue(ID);

        /// <summary>
        /// Returns a string representation of this BLEDescriptor object.
        /// </summary>
        /// <returns>String representation.</returns>
        public override string ToString() =>
            $"[Descriptor ID {ID}; " +
            $"Parent characteristic: {Characteristic.ID}; " +
            $"Value: {Value.ToHexString()}" +
            "]";

        internal void MergeWithDescriptor(BLEDescriptor sourceDescriptor)
        {
        }

        internal void DispatchValueChangedEvent(ErrorMessage err)
        {
            OnDescriptorValueChangedEvent?.Invoke(this, new BLEPeripheralErrorEventArgs(err));
        }

        /// <summary>
        /// Equality depends only on ID, so descriptors with the same UUID under different
        /// characteristics compare equal. GetHashCode matches by hashing ID as well.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            var other = obj as BLEDescriptor;
            return other != null && other.ID == ID;
        }

        public override int GetHashCode()
        {
            return ID.GetHashCode();
        }
    }
}
