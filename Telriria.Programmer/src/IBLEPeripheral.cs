using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Telriria.Programmer.Events;

namespace Telriria.Programmer
{
	/// <summary>
	/// BLE Peripheral. This object represents the devices. A peripheral acts as a server in a Client-Server relationship.
	/// </summary>
	public interface IBLEPeripheral
	{
		/// <summary>
		/// Connection state of this peripheral.
		/// </summary>
		bool IsConnected { get; }
		/// <summary>
		/// The daemon's advertised local name for the peripheral
		/// </summary>
		string Name { get; }
		/// <summary>
		/// Received signal strength.
		/// </summary>
		float RSSI { get; }
		/// <summary>
		/// A list of the services the device supports.
		/// </summary>
		IEnumerable<IBLEService> Services { get; }
		/// <summary>
		/// The current state of the peripheral.
		/// </summary>
		BLEPeripheralState State { get; }
		/// <summary>
		/// The peripheral identifier.
		/// </summary>
		/// <value>The unique identifier of this peripheral.</value>
		UUID UUID { get; }
		/// <summary>
		/// Triggered when the peripheral name changes on local device. This event can occur on reconnect.
		/// </summary>
		event EventHandler OnPeripheralNameChangedEvent;
		/// <summary>
		/// Triggered when the peripheral has an error while discovering its services
		/// </summary>
		event EventHandler<BLEPeripheralErrorEventArgs> OnPeripheralServicesUpdatedEvent;
		/// <summary>
		/// Triggered when the peripheral has an error while reading its signal strength
		/// </summary>
		event EventHandler<BLEPeripheralErrorEventArgs> OnPeripheralSignalStrengthChangedEvent;
		/// <summary>
		/// Triggered when the peripheral has an error while changing its state
		/// </summary>
		event EventHandler<BLEPeripheralErrorEventArgs> OnPeripheralStateChangedEvent;
		/// <summary>
		/// Initiates a connection with the remote peer.
		/// Triggers the StateChanged event.
		/// </summary>
		/// <exception cref="BLEException" description="This exception is thrown when the peripheral manager could not send the remote connection request..">
		/// </exception>
		/// <exception cref="BLEException" description="This exception is thrown when the peripheral manager is not in a running state.">
		/// </exception>
		Task Connect(CancellationToken cancellationToken=default );
		/// <summary>
		/// Disconnects from the connected peripheral.
		/// </summary>
		/// <returns>An <code>awaitable task</code> indicating the ongoing operation.</returns>
		Task Disconnect();
		/// <summary>
		/// Cancels a pending or active connection to the remote peripheral
		/// </summary>
		/// <returns>An <code>awaitable task</code> indicating the ongoing operation.</returns>
		Task CancelConnection();
		/// <summary>
		/// Discovers the specified services of the peripheral. If no uuids are provided, all services are discovered.
		/// </summary>
		/// <param name="uuids">An array of service UUIDs.</param>
		/// <exception cref="BLEException" description="This exception is thrown when the peripheral manager cannot send the discover service request.">
		/// </exception>
		/// <exception cref="BLEException" description="This exception is thrown when the peripheral is not connected and in a running state.">
		/// </exception>
		Task DiscoverServices(params UUID[] uuids);
		/// <summary>
		/// Reads the maxium transmission unit for the peripheral's connection service discover service request.
		/// </summary>
		/// <param name="withResponse">If true, MTU is obtained for write operations that expect a response from remote peer. If false, MTU is obtained for write operations that do not expect a response from remote peer.</param>
		/// <exception cref="BLEException" description="This exception is thrown when the peripheral manager cannot send the discover service request.">
		/// </exception>
		/// <exception cref="BLEException" description="This exception is thrown when the peripheral is not connected and in a running state.">
		/// </exception>
		/// <returns>MTU for writing.</returns>
		Task<int> ReadMTU(bool withResponse);
		/// <summary>
		/// Requests a value for the signal strength the peripheral's current connection.
		/// </summary>
		/// <exception cref="BLEException" description="This exception is thrown when the peripheral manager cannot send the RSSI request.">
		/// </exception>
		/// <exception cref="BLEException" description="This exception is thrown when the peripheral is not connected and in a running state.">
		/// </exception>
		/// <returns>An <code>awaitable task</code> indicating the ongoing operation.</returns>
		Task ReadSignalStrength();
	}
}
