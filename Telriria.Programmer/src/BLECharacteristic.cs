using Telriria.Programmer.Core;
using Telriria.Programmer.Core.Log;
using Telriria.Programmer.Core.RPC.Model;
using Telriria.Programmer.Events;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Telriria.Programmer
{
    /// <summary>
    /// Bluetooth Low Energy Peripheral Service Characteristic class
    /// </summary>
    public sealed class BLECharacteristic : IBLECharacteristic
    {
        /// <summary>
        /// The unique identifier of the characteristic.
        /// </summary>
        public UUID ID { get; internal set; }
        /// <summary>
        /// The descriptors of the characteristics
        /// </summary>
        public List<BLEDescriptor> Descriptors { get; internal set; }
        /// <summary>
        /// The service of the characteristic
        /// </summary>
        public BLEService Service { get; internal set; }
        /// <summary>
        /// Shows if the characteristic is in notifying mode (waits for changes).
        /// </summary>
        public bool IsNotifying { get; internal set; }
        /// <summary>
        /// The properties of the characteristic. This value specifies how the characteristic value 
        /// can be used. See Characteristic Properties for descriptions of these values.
        /// </summary>
        public BLEProperty[] Properties { get; internal set; }
        /// <summary>
        /// The value of the characteristic.
        /// </summary>
        public byte[] Value { get; internal set; }

        /// <summary>
        /// Explicit interface members expose the concrete lists as the interface types without a
        /// copy.
        /// </summary>
        IEnumerable<IBLEDescriptor> IBLECharacteristic.Descriptors => Descriptors;

        IBLEService IBLECharacteristic.Service => Service;

        /// <summary>
        /// Fired when the value of the charactertistic changes
        /// and Bluetooth generates a response.
        /// </summary>
        /// <remarks>
        /// Note that WriteValue operations are being set as ReadWrite by this framework,
        /// as the Core Bluetooth framework does not generate an event for those.
        /// </remarks>
        public event EventHandler<BLECharacteristicValueChangedEventArgs> OnCharacteristicValueChangedEvent;
        /// <summary>
        /// Fired when a notification to a characteristic request is done.
        /// </summary>
        public event EventHandler<BLEPeripheralErrorEventArgs> OnCharacteristicNotificationStateChangedEvent;
        /// <summary>
        /// Fired when a descriptors of the characteristic have been updated.
        /// </summary>
        public event EventHandler<BLEPeripheralErrorEventArgs> OnCharacteristicDescriptorUpdatedEvent;

        internal BLECharacteristic(UUID id)
        {
            ID = id;
        }
        /// <summary>
        /// Write a value to the characteristic as an asynchronous operation.
        /// </summary>
        /// <returns>A task that represent the asynchronous operation to write the value to the characteristic.</returns>
        /// <param name="data">The data to be written to the characteristic.</param>
        /// <param name="withResponse">True if a confirmation response should be given.</param>
        public Task WriteValue(byte[] data, bool withResponse, bool fastWrite = false)
        {
            // Null and zero-length data are both rejected before any property check, so an empty
            // write never reaches the service.
            if (data == null || data.Length == 0)
            {
                LogManager.PublicLogger.ErrorFormat("BLECharacteristic: Unable to write value to characteristic {0}: data is invalid.", ID);
                throw new TelririaProgrammerBluetoothException(BLEErrorType.CannotWriteCharacteristic);
            }
            // Each write mode needs its own property: a write without response requires
            // WriteNoResponse, and a write with response requires Write. A characteristic with
            // only one of them rejects the other mode.
            if (!withResponse && !Properties.Contains(BLEProperty.BLEPropertyWriteNoResponse))
            {
                LogManager.PublicLogger.ErrorFormat("BLECharacteristic: Unable to write value to characteristic {0}: characteristic is not writeable in this mode (no write without response property).", ID);
                throw new TelririaProgrammerBluetoothException(BLEErrorType.NoWriteProperty);
            }
            if (withResponse && !Properties.Contains(BLEProperty.BLEPropertyWrite))
            {
                LogManager.PublicLogger.ErrorFormat("BLECharacteristic: Unable to write value to characteristic {0}: cannot wait for a response (no write property) .", ID);
                throw new TelririaProgrammerBluetoothException(BLEErrorType.NoWriteProperty);
            }
            // The fast flag is passed through unchanged; only the property checks above happen
            // locally.
            return Service.WriteCharacteristicValue(ID, data, withResponse, fastWrite);
        }
        /// <summary>
        /// Read the value of a characteristic as an asynchronous operation.
        /// </summary>
        /// <returns>A task that represent the asynchronous operation to reads the value from a characteristic.</returns>
        /// <remarks>
        /// After the operation completes successfully, the 
        /// <see cref="Value"/> property contains the bytes
        /// read from the characteristic.
        /// </remarks>
        public Task ReadValue(bool fastRead = false)
        {
            // Properties must already be set by discovery; the Contains checks here and below
            // assume it is not null.
            if (!Properties.Contains(BLEProperty.BLEPropertyRead))
            {
                throw new TelririaProgrammerBluetoothException(BLEErrorType.NoReadProperty);
            }
            return Service.ReadCharacteristicValue(ID, fastRead);
        }
        /// <summary>
        /// Requests notification from the characteristic as an asynchronous operation.
        /// </summary>
        /// <returns>A task that represents the asynchronous operation to request notifications.</returns>
        /// <param name="enabled">True to request, False to cancel the notification request.</param>
        /// <remarks>
        /// After the operation completes successfully,
        /// the internal database of the Client Framework
        /// is updated and is ready for accessing the
        /// objects found in the notification.
        /// </remarks>
        public Task SetNotifyValue(bool enabled, bool fastNotify = false)
        {
            if (!Properties.Contains(BLEProperty.BLEPropertyNotify))
            {
                throw new TelririaProgrammerBluetoothException(BLEErrorType.NoNotifyProperty);
            }
            return Service.SetNotifyValueEnabled(ID, enabled, fastNotify);
        }
        /// <summary>
        /// Requests the descriptors from the peripheral as an asynchronous operation.
        /// </summary>
        /// <returns>A task that represents the asynchronous operation to request the descriptors of a characteristic.</returns>
        /// <remarks>
        /// After the operation completes successfully,
        /// the internal database of the Client Framework
        /// is updated and is ready for accessing the
        /// objects found in the descriptor query.
        /// </remarks>
        public Task DiscoverDescriptors() => Service.DiscoverDescriptors(ID);
        /// <summary>
        /// Shows the description of the characteristics and the included descriptors in a string.
        /// </summary>
        /// <returns>A string that describes the current characteristic and the found descriptors.</returns>
        public override string ToString() =>
            $"[Characteristic ID {ID}; " +
            "Properties: " + string.Join(", ", Properties) + "; " +
            $"Is notifying: {IsNotifying}; " +
            $"Descriptors count: {Descriptors?.Count ?? 0}; " +
            "Value: " + Value.ToHexString() + "]";
        internal void MergeWithCharateristic(BLECharacteristic sourceCharateristic)
        {
            // Properties are replaced wholesale by the source, while descriptors are merged so
            // existing descriptor objects and their subscribers survive a rediscovery.
            Properties = sourceCharateristic.Properties;
            MergeDescriptors(sourceCharateristic.Descriptors);
        }
        ///<summary>
        /// Merge current descriptors with the ones from the input list: matching descriptors are updated, new descriptors are added to the current list.
        /// </summary>
        /// <param name="descriptorsToMerge">New descriptors list to merge.</param>
        internal void MergeDescriptors(List<BLEDescriptor> descriptorsToMerge)
        {
            // An empty list is created on first merge, so the lock and the loops below never see
            // null.
            if (Descriptors == null) Descriptors = new List<BLEDescriptor>();
            // Locks the list itself, so any other code that changes Descriptors must take the same
            // lock to stay consistent with this merge.
            lock (Descriptors)
            {
                // Walks the list from the end so an entry can be removed during the pass without
                // skipping the next one. Only matching descriptors are merged here; local
                // descriptors with no match in the input are kept, not removed.
                for (int i = Descriptors.Count - 1; i >= 0; i--)
                {
                    BLEDescriptor currentDescriptor = Descriptors.ElementAt(i);
                    // Matching uses the descriptor equality operator, not reference identity, so a
                    // freshly built descriptor from the remote side can match the existing local
                    // one.
                    BLEDescriptor matchingDescriptor = descriptorsToMerge.Find(svc => svc == currentDescriptor);
                    if (matchingDescriptor != null)
                    {
                        currentDescriptor.MergeWithDescriptor(matchingDescriptor);
                    }
                }
                // Second pass adds descriptors that exist only in the input. The matching ones
                // were already merged above, so each remote descriptor ends up represented exactly
                // once.
                foreach (BLEDescriptor curDesc in descriptorsToMerge)
                {
                    if (!Descriptors.Exists(svc => curDesc == svc))
                    {
                        // A newly added descriptor is attached to this characteristic before
                        // insertion so later reads and writes on it route back through this
                        // characteristic.
                        curDesc.Characteristic = this;
                        Descriptors.Add(curDesc);
                    }
                }
            }
        }
        internal void FireOnCharacteristicValueChangedEvent(ErrorMessage optionalError, bool isWriteResponse)
        {
            // The write-response flag lets subscribers tell a value change caused by a confirmed
            // write apart from a read or notification.
            OnCharacteristicValueChangedEvent?.Invoke(this, new BLECharacteristicValueChangedEventArgs(optionalError) { IsWriteResponse = isWriteResponse });
        }
        internal void FireOnCharacteristicNotificationStateChangedEvent(ErrorMessage optionalError)
        {
            OnCharacteristicNotificationStateChangedEvent?.Invoke(this, new BLEPeripheralErrorEventArgs(optionalError));
        }
        internal void FireOnCharacteristicDescriptorUpdatedEvent(ErrorMessage optionalError)
        {
            OnCharacteristicDescriptorUpdatedEvent?.Invoke(this, new BLEPeripheralErrorEventArgs(optionalError));
        }
        internal Task WriteDescriptorValue(UUID descriptorID, byte[] data) => Service.WriteDescriptorValue(ID, descriptorID, data);
        internal Task ReadDescriptorValue(UUID descriptorID) => Service.ReadDescriptorValue(ID, descriptorID);
        /// <summary>
        /// Identity is the characteristic ID only, so two objects with the same ID compare equal
        /// even if their properties, value or service differ.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            BLECharacteristic other = obj as BLECharacteristic;
            if (other == null) return false;
            return other.ID == ID;
        }
        /// <summary>
        /// Both sides null compare equal; a null left side against a non-null right side is false,
        /// and a null right side is handled by Equals.
        /// </summary>
        public static bool operator ==(BLECharacteristic lhs, BLECharacteristic rhs)
        {
            // Check for null on left side.
            if (Object.ReferenceEquals(lhs, null))
            {
                // null == null = true.
                if (Object.ReferenceEquals(rhs, null))
                {
                    return true;
                }
                // Only the left side is null.
                return false;
            }
            // Equals handles case of null on right side.
            return lhs.Equals(rhs);
        }
        public static bool operator !=(BLECharacteristic lhs, BLECharacteristic rhs) => !(lhs == rhs);

        /// <summary>
        /// Hash code follows the ID so it stays consistent with Equals and lets characteristics be
        /// used as dictionary keys.
        /// </summary>
        public override int GetHashCode()
        {
            return ID.GetHashCode();
        }
    }
}
