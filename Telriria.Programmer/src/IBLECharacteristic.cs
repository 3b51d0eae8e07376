using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Telriria.Programmer.Events;

namespace Telriria.Programmer
{
	/// <summary>
	/// BLE characteristic. This object represents a characteristic offered by a specific service.
	/// </summary>
	public interface IBLECharacteristic
	{
		/// <summary>
		/// Associated descriptors for this characteristic.
		/// </summary>
		IEnumerable<IBLEDescriptor> Descriptors { get; }
		/// <summary>
		/// The characteristic's Universally Unique Identifier (UUID).
		/// </summary>
		UUID ID { get; }
		/// <summary>
		/// Characteristic notification state. If the value is <code>TRUE</code>, value of the characteristic changes on value change. Otherwise, value is not read.
		/// </summary>
		bool IsNotifying { get; }
		/// <summary>
		/// The supported properties for this characteristic.
		/// </summary>
		BLEProperty[] Properties { get; }
		/// <summary>
		/// the owner service of this characteristic.
		/// </summary>
		IBLEService Service { get; }
		/// <summary>
		/// The characteristic's value ($ CoreBluetooth.CBCharacteristic.Value <- $ Android.Bluetooth.BluetoothGattCharacteristic.Value).
		/// <para>
		/// If the value is <code>NULL</code>, the characteristic has not been discovered or the value has not been read yet.
		/// </para>
		/// </summary>
		byte[] Value { get; }
		/// <summary>
		/// Triggered when a descriptor of the characteristic has an error while reading or writing the value on the remote device.
		/// </summary>
		event EventHandler<BLEPeripheralErrorEventArgs> OnCharacteristicDescriptorUpdatedEvent;
		/// <summary>
		/// Triggered when the remote device has an error while trying to notify the characteristic
		/// </summary>
		event EventHandler<BLEPeripheralErrorEventArgs> OnCharacteristicNotificationStateChangedEvent;
		/// <summary>
		/// Triggered when the value of the characteristic changes while notifying (if notify mode is enabled)
		/// </summary>
		event EventHandler<BLECharacteristicValueChangedEventArgs> OnCharacteristicValueChangedEvent;
		/// <summary>
		/// Discover descriptors defined by this characteristic.
		/// Triggers <code>BLECharacteristicDescriptorUpdatedEventArgs</code> after the characteristic found its associated descriptors.
		/// </summary>
		/// <exception cref="BLEException" description="This exception is thrown when the characteristic is not found."/>
		/// <exception cref="BLEException" description="This exception is thrown when the remote device is not connected."/>
		/// <returns>An <code>awaitable task</code> indicating the ongoing operation.</returns>
		Task DiscoverDescriptors();
		/// <summary>
		/// Read value of this characteristic from remote device.
		/// Triggers <code>BLECharacteristicValueChangedEventArgs</code> after successfully reading the characteristic value.
		/// </summary>
		/// <param name="fastRead">If true, this operation is queued as a high priority read.</param>
		/// <exception cref="BLEException" description="This exception is thrown when the characteristic is not found."/>
		/// <exception cref="BLEException" description="This exception is thrown when the remote device is not connected."/>
		/// <returns>An <code>awaitable task</code> indicating the ongoing operation.</returns>
		Task ReadValue(bool fastRead = false);
		/// <summary>
		/// Subscribe or unsubscribe to value updates of this characteristic.
		/// </summary>
		/// <param name="enabled">Notification state. If value is <code>true</code>, notifications for this characteristic is enabled, otherwise disabled.</param>
		/// <exception cref="BLEException" description="This exception is thrown when the characteristic is not found."/>
		/// <returns>An <code>awaitable task</code> indicating the ongoing operation.</returns>
		Task SetNotifyValue(bool enabled, bool fastNotify = false);
		/// <summary>
		/// Write a value to this characteristic on the remote peer.
		/// Triggers <code>BLECharacteristicValueChangedEventArgs</code> after successfully writing the characteristic value.
		/// Triggers <code>BLEPeripheralErrorEventArgs</code> when the write request is acknowledged with an error.
		/// </summary>
		/// <param name="data">The value to write to the remote characteristic.</param>
		/// <param name="withResponse">If the value is <code>true</code>, waits for peer acknowledgement for write request.</param>
		/// <param name="fastWrite">If true, this operation is queued as a quick write.</param>
		/// <exception cref="BLEException" description="This exception is thrown when the characteristic is not found."/>
		/// <exception cref="BLEException" description="This exception is thrown when the remote device is not connected."/>
		/// <returns>An <code>awaitable task</code> indicating the ongoing operation.</returns>
		Task WriteValue(byte[] data, bool withResponse, bool fastWrite = false);
		/// <returns>An integer number.</returns>
		int GetHashCode();
		/// <param name="obj">An object.</param>
		/// <returns><code>TRUE</code> if equal, <code>FALSE</code> otherwise.</returns>
		bool Equals(object obj);
	}
}
