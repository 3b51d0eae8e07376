/*
 * Forwards peripheral, characteristic and descriptor operations to a remote peer as RPCs, and
 * turns RPCs that the peer pushes back into .NET events. Outgoing calls build a protobuf request
 * and pass it to the inherited CallRPCWrappingBLEError. Incoming calls arrive through handlers
 * registered with RpcManager in the constructor. Each handler decodes its payload, raises the
 * matching event and answers the peer with a status code. ConnectWithPeerID is the entry point: it
 * opens the link, checks versions, initializes the remote core and stores the remote capabilities
 * on the shared TransportLayer before any other RPC is useful.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Text.Json;
using Google.Protobuf;
using Google.Protobuf.WellKnownTypes;

using Telriria.Programmer.Core.RPC.Model;
using Telriria.Programmer.Core.InternalEvents;
using Telriria.Programmer.Core.Log;

namespace Telriria.Programmer.Core.RPC
{
	using UUID = Telriria.Programmer.Core.RPC.Model.UUID;

	internal class APRPCClient : APRPCCore
	{
		/// <summary>
		/// Each of these five events is raised by its matching RPC handler below; when an event has
		/// no subscriber, the handler answers the peer with ApplicationError instead of Success.
		/// </summary>
		public event EventHandler<InternalCentralStateUpdateEvent> OnCentralStateUpdateEvent;
		public event EventHandler<InternalPeripheralDiscoverEvent> OnUpdateDiscoveredPeripheralsEvent;
		public event EventHandler<InternalPeripheralUpdateEvent> OnPeripheralUpdateEvent;
		public event EventHandler<InternalCharacteristicValueChangedEvent> OnCharacteristicValueChangeEvent;
		public event EventHandler<InternalDescriptorValueChangedEvent> OnDescriptorValueChangeEvent;
		/// <summary>
		/// Raised for each raw JSON message from the transport layer; these messages bypass
		/// RpcManager and its status replies entirely.
		/// </summary>
		public event EventHandler<JsonElement> OnReceiveMessagesEvent;

		/// <summary>
		/// Handlers are registered before any connection exists, so pushes that arrive right after
		/// ConnectWithPeerID are already routed; the transport subscription is not removed anywhere
		/// in this class.
		/// </summary>
		public APRPCClient(TransportLayerType tl) : base(tl)
		{
			RpcManager.RegisterRpc(APRPCName.UpdateCentralState, OnCentralStateUpdate);
			RpcManager.RegisterRpc(APRPCName.UpdateDiscoveredPeripherals, OnUpdateDiscoveredPeripherals);
			RpcManager.RegisterRpc(APRPCName.UpdatePeripheral, OnPeripheralUpdated);
			RpcManager.RegisterRpc(APRPCName.UpdateCharacteristicValue, OnCharacteristicValueChange);
			RpcManager.RegisterRpc(APRPCName.UpdateDescriptorValue, OnDescriptorValueChanged);
			TransportLayer.OnReceiveMessageEvent += OnReceiveMessages;
		}



		/// <summary>
		/// Steps run in a fixed order: connect, version handshake, core initialization, then a
		/// statistics session. If any step after the connect throws, the peer link is closed before
		/// the exception is rethrown, so a failed call does not leave a half-open peer.
		/// </summary>
		public async Task ConnectWithPeerID(String peerID, CancellationToken cancellationToken = default)
		{
			// Lets the catch block disconnect only a link that was actually opened; a failure
			// inside RpcManager.ConnectWithPeerID itself is simply rethrown.
			bool connectionSucceeded = false;
			try
			{
				await RpcManager.ConnectWithPeerID(peerID, cancellationToken).ConfigureAwait(false);
				connectionSucceeded = true;
				var serverVersion = await SendClientVersion().ConfigureAwait(false);

				// A null reply counts as incompatible; the throw lands in the catch below, which
				// disconnects because connectionSucceeded is already true.
				if (serverVersion == null || !serverVersion.IsCompatible)
				{
					LogManager.PublicLogger.Error("Server version (" + (serverVersion?.Version) + ") is not compatible with this version (" + Constants.CoreVersion + ") of client! Disconnecting peer!");
					LogManager.InternalLogger.Error("Server version (" + (serverVersion?.Version) + ") is not compatible with this version (" + Constants.CoreVersion + ") of client! Disconnecting peer!");
					throw new TelririaProgrammerException("The remote version of AP (" + (serverVersion?.Version) + ") is not compatible with this version (" + Constants.CoreVersion + ")! Disconnecting peer!");
				}

				TelririaProgrammerCapabilities capabilities = await SendCoreInitialization().ConfigureAwait(false);
				// With no reply, a default capabilities object is stored, so the Platform reads
				// below never run on null.
				TransportLayer.Capabilities = capabilities ?? new TelririaProgrammerCapabilities();
				LogManager.InternalLogger.DebugFormat("RPCClient: Connection with Peer ID {0} succeeded, remote platform is {1}", peerID, TransportLayer.Capabilities.Platform);
				// Reached only after the compatibility check, so serverVersion is non-null and
				// IsCompatible is true here.
				StatisticsCollector.StartSession(new StatisticsCollector.SessionInfo
				{
					PeerID = peerID,
					ProgrammerVersion = Globals.TelririaProgrammerVersion,
					AreVersionsCompatible = serverVersion.IsCompatible,
					SDKVersion = serverVersion.Version, 
					RemoteAppPlatform = TransportLayer.Capabilities.Platform.ToString()
				});
			}
			catch (Exception)
			{
				if(connectionSucceeded)
				{
					await DisconnectPeer().ConfigureAwait(false);
				}
				// A bare throw keeps the original exception and its stack trace.
				throw;
			}
		}

		public async Task SendMessageToWebApp(JsonElement message)
		{
			// SendMessage reports failure by returning false rather than throwing; this turns that
			// false into an exception for the caller.
			if (!await TransportLayer.SendMessage(message).ConfigureAwait(false)) throw new TelririaProgrammerException("Unable to send custom message");
		}

		/// <summary>
		/// Sends InitializeCore with no payload and expects the remote capabilities in reply.
		/// </summary>
		Task<TelririaProgrammerCapabilities> SendCoreInitialization() => CallRPCWrappingBLEError<TelririaProgrammerCapabilities>(APRPCName.InitializeCore, null);

		/// <summary>
		/// Sends this core's version; the reply carries the remote version and whether the two are
		/// compatible.
		/// </summary>
		Task<ServerVersion> SendClientVersion() => CallRPCWrappingBLEError<ServerVersion>(APRPCName.ClientVersion, new ClientVersion() { Version = Constants.CoreVersion });

		#region RPCs

		/// <summary>
		/// Each wrapper below only builds its request message and delegates; where present, the
		/// optional fast flag is passed through unchanged.
		/// </summary>
		public Task StartScanning(bool ignoreNonConnectable, UUID[] serviceUUIDs) => CallRPCWrappingBLEError(APRPCName.StartScanning, new ScanForPeripheralsRequest(serviceUUIDs) { IgnoreNonConnectableAdvertisement = ignoreNonConnectable });
		public Task StopScanning() => CallRPCWrappingBLEError(APRPCName.StopScanning);
		/// <summary>
		/// Cancellation is absorbed here: after cleaning up, the method returns normally, so the
		/// caller's await does not see the cancel.
		/// </summary>
		public async Task Connect(UUID deviceUUID, CancellationToken ct)
		{
			try
			{
				// The third argument is the fast flag, always false for connects; ct lets the
				// caller abandon the wait.
				await CallRPCWrappingBLEError(APRPCName.ConnectPeripheral, deviceUUID, false, ct).ConfigureAwait(false);
			}
			catch (TaskCanceledException)
			{
				// TaskCanceledException derives from OperationCanceledException, so this clause
				// must stay before the next one to be reached; this path cancels the pending
				// connection attempt.
				await CancelPeripheralConnection(deviceUUID).ConfigureAwait(false);
				LogManager.PublicLogger.Debug("Canceled connection to peripheral with UUID " + deviceUUID.Uuid);
			}
			catch (OperationCanceledException)
			{
				// Here the cancel is treated as coming after the peripheral connected, so a
				// regular disconnect is sent instead of a connection cancel.
				await Disconnect(deviceUUID).ConfigureAwait(false);
				LogManager.PublicLogger.Debug("Canceled connection to peripheral with UUID " + deviceUUID.Uuid + " but with peripheral already connected");
			}
		}
		public Task Disconnect(UUID peripheral) => CallRPCWrappingBLEError(APRPCName.DisconnectPeripheral, peripheral);
		public Task CancelPeripheralConnection(UUID deviceUUID) => CallRPCWrappingBLEError(APRPCName.CancelConnection, deviceUUID);
		public Task DisconnectAllPeripherals() => CallRPCWrappingBLEError(APRPCName.DisconnectAllPeripherals);
		public Task ReadPeripheralRSSI(UUID peripheralID) => CallRPCWrappingBLEError(APRPCName.ReadPeripheralRSSI, peripheralID);
		/// <summary>
		/// In this region only this call and LoadConnectedPeripherals return a typed reply; the
		/// other tasks carry no value.
		/// </summary>
		public Task<Int32Value> ReadPeripheralMTU(UUID peripheralID, Boolean withResponse) => CallRPCWrappingBLEError<Int32Value>(APRPCName.ReadPeripheralMTU, new MtuRequest { PeripheralUUID = peripheralID, WithResponse = withResponse });
		/// <summary>
		/// Closes the whole peer link through RpcManager directly, bypassing
		/// CallRPCWrappingBLEError and its error wrapping.
		/// </summary>
		public Task DisconnectPeer() => RpcManager.Disconnect();
		public Task<LoadPairedPeripheralsResponse> LoadConnectedPeripherals(UUID[] serviceUUIDs) => CallRPCWrappingBLEError<LoadPairedPeripheralsResponse>(APRPCName.LoadConnectedPeripherals, new LoadPairedPeripheralsRequest(serviceUUIDs));
		public Task DiscoverServices(UUID peripheralUUID, UUID[] serviceUUIDs) => CallRPCWrappingBLEError(APRPCName.DiscoverServices, new DiscoverServicesRequest(serviceUUIDs) { PeripheralUUID = peripheralUUID });
		public Task DiscoverIncludedServices(UUID peripheralUUID, UUID parentServiceID, UUID[] serviceUUIDs) => CallRPCWrappingBLEError(APRPCName.DiscoverIncludedServices, new DiscoverIncludedServicesRequest(serviceUUIDs) { PeripheralUUID = peripheralUUID, ServiceUUID = parentServiceID });
		public Task DiscoverCharateristicsForService(UUID periph, UUID service, UUID[] characteristicUUIDs) => CallRPCWrappingBLEError(APRPCName.DiscoverCharacteristics, new DiscoverCharacteristicsRequest(characteristicUUIDs) { PeripheralUUID = periph, ServiceUUID = service });
		/// <summary>
		/// ByteString.CopyFrom copies the array, so the caller may reuse value afterwards; a null
		/// value throws before any RPC is sent.
		/// </summary>
		public Task WriteCharacteristicValue(UUID periph, UUID service, UUID characteristic, Boolean withResponse, Byte[] value, Boolean fast = false) => CallRPCWrappingBLEError(APRPCName.WriteCharacteristic, new UpdateCharacteristicValueRequest() { Request = new CharacteristicValueRequest() { PeripheralUUID = periph, ServiceUUID = service, CharacteristicUUID = characteristic, WithResponse = withResponse, Value = Google.Protobuf.ByteString.CopyFrom(value) } }, fast);
		public Task ReadCharacteristicValue(UUID periph, UUID service, UUID characteristic, Boolean fast = false) => CallRPCWrappingBLEError(APRPCName.ReadCharacteristic, new UpdateCharacteristicValueRequest() { Request = new CharacteristicValueRequest() { PeripheralUUID = periph, ServiceUUID = service, CharacteristicUUID = characteristic }, }, fast);
		public Task SetNotifyCharacteristicValue(UUID peripheralUUID, UUID serviceUUID, UUID characteristicUUID, Boolean state, Boolean fast = false) => CallRPCWrappingBLEError(APRPCName.NotifyCharacteristicEnabled, new SetNotifyValueRequest() { PeripheralUUID = peripheralUUID, ServiceUUID = serviceUUID, CharacteristicUUID = characteristicUUID, NotifyState = state }, fast);
		public Task DiscoverDescriptors(UUID periph, UUID service, UUID characteristic) => CallRPCWrappingBLEError(APRPCName.DiscoverDescriptors, new DiscoverDescriptorsRequest() { PeripheralUUID = periph, ServiceUUID = service, CharacteristicUUID = characteristic });
		/// <summary>
		/// As with characteristic writes, the value bytes are copied into the request before
		/// sending.
		/// </summary>
		public Task WriteDescriptorValue(UUID peripheralID, UUID service, UUID characteristic, UUID descriptor, Byte[] value) => CallRPCWrappingBLEError(APRPCName.WriteDescriptor, new DescriptorValueRequest() { PeripheralUUID = peripheralID, ServiceUUID = service, CharacteristicUUID = characteristic, DescriptorUUID = descriptor, Value = Google.Protobuf.ByteString.CopyFrom(value) });
		public Task ReadDescriptorValue(UUID peripheralID, UUID service, UUID characteristic, UUID descriptor) => CallRPCWrappingBLEError(APRPCName.ReadDescriptor, new DescriptorValueRequest() { PeripheralUUID = peripheralID, ServiceUUID = service, CharacteristicUUID = characteristic, DescriptorUUID = descriptor });
		#endregion


		#region Event handlers
		/// <summary>
		/// Re-raises the transport message unchanged, with this client instead of the transport as
		/// the sender.
		/// </summary>
		private void OnReceiveMessages(object c, JsonElement message)
		{
			OnReceiveMessagesEvent?.Invoke(this, message);
		}

		/// <summary>
		/// Status mapping: subscriber exception gives RemoteHandlerThrowed, no subscriber gives
		/// ApplicationError, otherwise Success unless a subscriber set e.ErrorMessage.
		/// </summary>
		RpcResponseStatus OnCharacteristicValueChange(Byte[] responseObject)
		{
			var request = new UpdateCharacteristicValueRequest();
			// Parsing happens outside the try below, so malformed bytes throw out of this handler
			// rather than being turned into a status.
			request.MergeFrom(responseObject);
			if (OnCharacteristicValueChangeEvent != null)
			{
				var e = new InternalCharacteristicValueChangedEvent(request.Request)
				{
					IsWriteResponse = request.IsWriteResponse
				};
				try
				{
					OnCharacteristicValueChangeEvent(this, e);
				}
				catch (Exception ex)
				{
					LogManager.InternalLogger.Error("RPCClient: OnCharacteristicValueChangeEvent generated an exception: " + ex.Message, ex);
					return RpcResponseStatus.Fail(RpcStatusCode.RemoteHandlerThrowed);
				}
				// This is the only handler that reads a result back from its event args; a
				// non-null ErrorMessage is returned to the peer as SpecificApplicationError with
				// that text.
				return e.ErrorMessage == null ? RpcResponseStatus.Success() : RpcResponseStatus.Fail(RpcStatusCode.SpecificApplicationError, e.ErrorMessage);
			}
			LogManager.InternalLogger.Warn("RPCClient: No Characteristic Value Change event registered on RPC Core");
			return RpcResponseStatus.Fail(RpcStatusCode.ApplicationError);
		}

		/// <summary>
		/// Same decode, raise and status mapping as the other handlers, carrying only the new
		/// central state.
		/// </summary>
		RpcResponseStatus OnCentralStateUpdate(Byte[] responseObject)
		{
			var request = new UpdateCentralStateRequest();
			request.MergeFrom(responseObject);
			if (OnCentralStateUpdateEvent != null)
			{
				var e = new InternalCentralStateUpdateEvent
				{
					NewState = request.NewState,
				};
				try
				{
					OnCentralStateUpdateEvent(this, e);
				}
				catch (Exception ex)
				{
					LogManager.InternalLogger.Error("RPCClient: OnPeripheralDiscoverEvent generated an exception: " + ex.Message, ex);
					return RpcResponseStatus.Fail(RpcStatusCode.RemoteHandlerThrowed);
				}
				return RpcResponseStatus.Success();
			}
			LogManager.InternalLogger.Warn("RPCClient: No Central State Update event registered on RPC Core");
			return RpcResponseStatus.Fail(RpcStatusCode.ApplicationError);
		}

		RpcResponseStatus OnDescriptorValueChanged(Byte[] responseObject)
		{
			var request = new DescriptorValueRequest();
			request.MergeFrom(responseObject);
			if (OnDescriptorValueChangeEvent != null)
			{
				// The whole decoded request is handed to the event args constructor.
				var e = new InternalDescriptorValueChangedEvent(request);
				try
				{
					OnDescriptorValueChangeEvent(this, e);
				}
				catch (Exception ex)
				{
					LogManager.InternalLogger.Error("RPCClient: OnUpdateDescriptorValue generated an exception: " + ex.Message, ex);
					return RpcResponseStatus.Fail(RpcStatusCode.RemoteHandlerThrowed);
				}
				return RpcResponseStatus.Success();
			}
			LogManager.InternalLogger.Warn("RPCClient: No Descriptor Value Update event registered on RPC Core");
			return RpcResponseStatus.Fail(RpcStatusCode.ApplicationError);
		}

		/// <summary>
		/// Besides the peripheral and its connectable flag, the advertisement map is copied into a
		/// new dictionary of plain byte arrays, so subscribers never touch the protobuf message.
		/// </summary>
		RpcResponseStatus OnUpdateDiscoveredPeripherals(Byte[] responseObject)
		{
			var request = new DiscoveredPeripheralMessage();
			request.MergeFrom(responseObject);
			if (OnUpdateDiscoveredPeripheralsEvent != null)
			{
				var e = new InternalPeripheralDiscoverEvent
				{
					Peripheral = request.DiscoveredPeripheral,
					AdvertisementData = new Dictionary<string, byte[]>(),
					IsConnectable = request.IsConnectable
				};
				foreach (var kv in request.AdvertisementData)
				{
					// Dictionary.Add throws on a duplicate key; protobuf map keys are unique, so
					// each entry is added once.
					e.AdvertisementData.Add(kv.Key, kv.Value.ToByteArray());
				}

				try
				{
					OnUpdateDiscoveredPeripheralsEvent(this, e);
				}
				catch (Exception ex)
				{
					LogManager.InternalLogger.Error("RPCClient: OnUpdateDiscoveredPeripherals generated an exception: " + ex.Message, ex);
					return RpcResponseStatus.Fail(RpcStatusCode.RemoteHandlerThrowed);
				}
				return RpcResponseStatus.Success();
			}
			LogManager.InternalLogger.Warn("RPCClient: No Peripheral Discovered event registered on RPC Core");
			return RpcResponseStatus.Fail(RpcStatusCode.ApplicationError);
		}

		/// <summary>
		/// Unlike the other handlers, a missing subscriber is answered with ApplicationError
		/// without logging a warning.
		/// </summary>
		RpcResponseStatus OnPeripheralUpdated(byte[] responseObject)
		{
			var request = new UpdatePeripheralRequest();
			request.MergeFrom(responseObject);
			if (OnPeripheralUpdateEvent != null)
			{
				InternalPeripheralUpdateEvent e = new InternalPeripheralUpdateEvent(request);
				try
				{
					OnPeripheralUpdateEvent(this, e);
				}
				catch (Exception ex)
				{
					LogManager.InternalLogger.Error("RPCClient: OnPeripheralUpdateEvent generated an exception: " + ex.Message, ex);
					return RpcResponseStatus.Fail(RpcStatusCode.RemoteHandlerThrowed);
				}
				return RpcResponseStatus.Success();
			}
			return RpcResponseStatus.Fail(RpcStatusCode.ApplicationError);
		}

		#endregion
	}
}
