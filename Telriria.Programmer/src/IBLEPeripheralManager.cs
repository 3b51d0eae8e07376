using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Telriria.Programmer.Events;

namespace Telriria.Programmer
{
	/// <summary>
	/// BLE Peripheral Manager. This object represents the responsible agent of managing ble devices.
	/// </summary>
	public interface IBLEPeripheralManager
	{
		/// <summary>
		/// The central state. If central state name is '<see cref="BLECentralState.PoweredOn"/>', the underlying BLE Library is initialized.
		/// </summary>
		BLECentralState CentralState { get; }
		/// <summary>
		/// Whether the SDK is currently scanning for peripherals
		/// </summary>
		/// <value><code>true</code> if <code>scan is running</code>; otherwise, <code>false</code>.</value>
		bool ScanIsRunning { get; }
		/// <summary>
		/// Raised when the central state changes; the new value is read from CentralState, because
		/// plain EventHandler passes no state argument.
		/// </summary>
		event EventHandler OnCentralStateUpdatedEvent;
		/// <summary>
		/// Raised when the peer link drops; the arguments carry no reason, so a caller has to query
		/// state itself to learn the cause.
		/// </summary>
		event EventHandler OnPeerDisconnectionEvent;
		/// <summary>
		/// Triggered when a new peripheral is discovered. This event needs a scan process in order to discover new peripherals. 
		/// </summary>
		event EventHandler<BLEPeripheralDiscoverEvent> OnPeripheralDiscoveredEvent;
		/// <summary>
		/// Connects with the given Peer ID through Signaling Server. If the peer is not online, a pop-up will be displayed on all platforms.
		/// </summary>
		/// <param name="peerID">The Peer ID of the remote BLE Host. Check HostPeerRetriever.</param>
		/// <exception cref="BLEException" description="This exception is thrown when the peer ID is invalid.">
		/// </exception> 
		/// <exception cref="BLEException" description="This exception is thrown when the BLE central state is not available.">
		/// </exception>
		/// <exception cref="BLEException" description="This exception is thrown when the connection with the peer is cancelled.">
		/// </exception>
		Task ConnectWithPeerID(string peerID);
		/// <summary>
		/// Connects with the given Peer ID through Signaling Server. If the peer is not online, a pop-up will be displayed on all platforms.
		/// </summary>
		/// <param name="peerID">The Peer ID of the remote BLE Host. Check HostPeerRetriever.</param>
		/// <exception cref="BLEException" description="This exception is thrown when the peer ID is invalid.">
		/// </exception>
		/// <exception cref="BLEException" description="This exception is thrown when the BLE central state is not available.">
		/// </exception>
		/// <exception cref="BLEException" description="This exception is thrown when the connection with the peer is cancelled.">
		/// </exception>
		Task ConnectWithPeerID(string peerID, CancellationToken cancellationToken);
		/// <summary>
		/// Disconnects from a device if a device is connected.
		/// </summary>
		/// <returns>The awaitable task indicating the process of disconnection.</returns>
		Task DisconnectFromPeer();
		/// <summary>
		/// Releases resources of each peripheral in <see cref="RetrievePeripherals">Retrieved peripherals</see> list.
		/// <para>
		/// This method does not disconnect or invalidate currently connected peripheral.
		/// In order to disconnect, <see cref="IBLEPeripheral.Disconnect">IBLEPeripheral.Disconnect</see> or 
		/// <see cref="IBLEPeripheral.CancelConnection">IBLEPeripheral.CancelConnection</see> 
		/// should be called.
		/// </para>
		/// Note that, there is no way to unsubscribe from the <see cref="BLEPeripheralManager">Peripheral Manager</see>'s events.
		/// </summary>
		/// <returns>An <code>awaitable task</code> indicating the ongoing operation.</returns>
		Task DisposePeripherals();
		/// <summary>
		/// Dispose unconnected peripherals.
		/// </summary>
		/// <returns>An <code>awaitable task</code> indicating the ongoing operation.</returns>
		Task DisposeUnconnectedPeripherals();
		/// <summary>
		/// Initializes the BLE Manager and attemps to join the given signaling room
		/// </summary>
		/// <exception cref="BLEException" description="This exception is thrown when the BLE central state is not available.">
		/// </exception>
		/// <exception cref="BLEException" description="This exception is thrown when the related socket cannot be opened.">
		/// </exception>
		Task InitializeManager();
		/// <summary>
		/// Loads all the services for all connected peripherals that have at least one service with the given service IDs
		/// </summary>
		/// <exception cref="BLEException" description="This exception is thrown when the BLE central state is not available.">
		/// </exception>
		/// <exception cref="BLEException" description="This exception is thrown when there are no provided service IDs.">
		/// </exception>
		Task LoadConnectedPeripherals(params UUID[] serviceIDs);
		/// <summary>
		/// Loads the connected peripherals and returns the loaded list.
		/// </summary>
		/// <exception cref="BLEException" description="This exception is thrown when the BLE central state is not available.">
		/// </exception>
		/// <exception cref="BLEException" description="This exception is thrown when there are no provided service IDs.">
		/// </exception>
		Task<IList<IBLEPeripheral>> LoadAndRetrieveConnectedPeripherals(params UUID[] serviceIDs);
		/// <summary>
		/// Gets the peripherals that are discovered by the underlying Bluetooth Manager.
		/// </summary>
		/// <returns>Retrieved peripherals.</returns>
		IEnumerable<IBLEPeripheral> RetrievePeripherals();
		/// <summary>
		/// Starts scanning for BLE peripherals for an undetermined amount of time until <code>StopScanning()</code> is explicitly called. Triggers <code>BLEPeripheralDiscoverEvent</code> when a new peripheral is discovered.
		/// </summary>
		/// <param name="serviceUUIDs">Service UUIDs</param>
		/// <exception cref="BLEException" description="This exception is thrown when the BLE central state is not available.">
		/// </exception>
		Task StartScanning(bool ignoreNonConnectableAdvertisements = true, params UUID[] serviceUUIDs);
		/// <summary>
		/// Stops scanning for peripherals.
		/// </summary>
		/// <exception cref="BLEException" description="This exception is thrown when the scan process has not started.">
		/// </exception>
		/// <exception cref="BLEException" description="This exception is thrown when the BLE central state is not available.">
		/// </exception>
		Task StopScanning();
	}
}
