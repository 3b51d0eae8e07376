using System.Threading.Tasks;
using System;
using Telriria.Programmer.Events;

namespace Telriria.Programmer
{
	/// <summary>
	/// BLE descriptor. This object represents the property value of remote peer's characteristic.
	/// </summary>
	public interface IBLEDescriptor
	{
		/// <summary>
		/// The characteristic that owns this descriptor
		/// </summary>
		IBLECharacteristic Characteristic { get; }
		/// <summary>
		/// Unique identifier
		/// </summary>
		UUID ID { get; }
		/// <summary>
		/// The value of the descriptor
		/// </summary>
		byte[] Value { get; }
		/// <summary>
		/// When a descriptor has an error while reading or writing its value
		/// </summary>
		event EventHandler<BLEPeripheralErrorEventArgs> OnDescriptorValueChangedEvent;
		/// <summary>
		/// Reads the value of this descriptor.
		/// </summary>
		/// <returns>An <code>awaitable task</code> indicating the ongoing operation.</returns>
		Task ReadValue();
		/// <summary>
		/// Writes the specified value to the remote descriptor.
		/// </summary>
		/// <param name="data">The value to write.</param>
		/// <exception cref="BLEException" description="This exception is thrown when the remote device cannot accept the config change.">
		/// </exception>
		/// <exception cref="BLEException" description="This exception is thrown when descriptor is not valid or not discovered.">
		/// </exception>
		/// <exception cref="BLEException" description="This exception is thrown when the remote device is not connected.">
		/// </exception>
		/// <returns>An <code>awaitable task</code> indicating the ongoing operation.</returns>
		Task WriteValue(byte[] data);
		/// <returns>An integer number.</returns>
		int GetHashCode();
		/// <param name="obj">An object.</param>
		/// <returns><code>TRUE</code> if equal, <code>FALSE</code> otherwise.</returns>
		bool Equals(object obj);
	}
}
