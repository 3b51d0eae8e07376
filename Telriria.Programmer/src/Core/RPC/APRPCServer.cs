/*
 * Serves the remote end of a BLE remote-procedure link. The constructor binds each incoming RPC
 * name to a private handler, and StartServerWithPeerID then connects the RpcManager to one remote
 * peer. Each incoming handler parses the payload bytes into a protobuf request, wraps it in an
 * internal event argument and raises the matching public event synchronously; subscribers do the
 * BLE work and report problems by setting ErrorMessage on that argument. The handler turns the
 * outcome into an RpcResponseStatus: no subscriber, a thrown exception, a reported error, or
 * success. The Send methods run the other way, building update messages and awaiting
 * RpcManager.CallRpcAsync to push state, discoveries and value changes to the remote side.
 */
using System;
using System.Threading.Tasks;
using Google.Protobuf;
using Telriria.Programmer.Core.InternalEvents;
using Telriria.Programmer.Core.Log;
using Telriria.Programmer.Core.RPC.Model;
using Telriria.Programmer.Core.TransportLayer.TransportLayers;

namespace Telriria.Programmer.Core.RPC
{
	using UUID = Telriria.Programmer.Core.RPC.Model.UUID;

    /// <summary>
    /// RPC Server implementation
    /// </summary>
    internal class APRPCServer : APRPCCore
    {
        /// <summary>
        /// Reference to the implemented client specific methods
        /// </summary>
        public ICustomMethods CustomMethods;

        /// <summary>
        /// Event for initialization of the core
        /// </summary>
        public event EventHandler OnInitializeCoreEvent;
        /// <summary>
        /// Event for start scanning for new peripherals
        /// </summary>
        public event EventHandler<InternalPeripheralScanningEvent> OnStartScanningEvent;
        /// <summary>
        /// Event for stop scanning of peripherals
        /// </summary>
        public event EventHandler<InternalPeripheralScanningEvent> OnStopScanningEvent;
        /// <summary>
        /// Event for connect model event
        /// </summary>
        public event EventHandler<InternalPeripheralConnectDisconnectEvent> OnConnectPeripheralEvent;
        /// <summary>
        /// Event for disconnect model event
        /// </summary>
        public event EventHandler<InternalPeripheralConnectDisconnectEvent> OnDisconnectPeripheralEvent;
        /// <summary>
        /// Event for loading the connected peripherals
        /// </summary>
        public event EventHandler<InternalLoadConnectedPeripheralsEvent> OnLoadConnectedPeripheralsEvent;
        /// <summary>
        /// Event for disconnect of all peripherals
        /// </summary>
        public event EventHandler OnDisconnectAllPeripheralsEvent;
        /// <summary>
        /// Event for requesting the RSSI of a specific peripheral
        /// </summary>
        public event EventHandler<InternalPeripheralReadRSSIRequestEvent> OnRequestPeripheralRSSIEvent;
        /// <summary>
        /// Event for discover services of a peripheral
        /// </summary>
        public event EventHandler<InternalDiscoverServicesEvent> OnDiscoverServicesEvent;
        /// <summary>
        /// Event for discover included services of a peripheral
        /// </summary>
        public event EventHandler<InternalDiscoverIncludedServicesEvent> OnDiscoverIncludedServicesEvent;
        /// <summary>
        /// Event for discover characteristics of a peripheral
        /// </summary>
        public event EventHandler<InternalDiscoverCharateristicsEvent> OnDiscoverCharateristicsEvent;
        /// <summary>
        /// Event for write characteristics of a peripheral
        /// </summary>
        public event EventHandler<InternalCharacteristicValueEvent> OnWriteCharateristicEvent;
        /// <summary>
        /// Event for read characteristics of a peripheral
        /// </summary>
        public event EventHandler<InternalCharacteristicValueEvent> OnReadCharateristicEvent;
        /// <summary>
        /// Event for set notify characteristics of a peripheral
        /// </summary>
        public event EventHandler<InternalSetNotifyCharacteristicEvent> OnSetNotifyCharateristicEvent;
        /// <summary>
        /// Event for discover descriptors of a peripheral
        /// </summary>
        public event EventHandler<InternalDiscoverDescriptorRequestEvent> OnDiscoverDescriptorsEvent;
        /// <summary>
        /// Event for write descriptors of a peripheral
        /// </summary>
        public event EventHandler<InternalDescriptorValueEvent> OnWriteDescriptorEvent;
        /// <summary>
        /// Event for read descriptors of a peripheral
        /// </summary>
        public event EventHandler<InternalDescriptorValueEvent> OnReadDescriptorEvent;

        /// <summary>
        /// Constructor of  RPC server
        /// </summary>
        /// <param name="tl">Transport Layer</param>
        public APRPCServer(TransportLayerType tl) : base(tl)
        {
            // register server function

            // init core
            RpcManager.RegisterRpc(APRPCName.InitializeCore, OnCoreInitialization);
            // ClientVersion is registered next to initialization so the remote side can check
            // compatibility early; OnClientVersion holds the rule it applies.
            RpcManager.RegisterRpc(APRPCName.ClientVersion, OnClientVersion);

            // init scanning
            RpcManager.RegisterRpc(APRPCName.StartScanning, OnStartScanning);
            RpcManager.RegisterRpc(APRPCName.StopScanning, OnStopScanning);

            // connect and disconnect
            RpcManager.RegisterRpc(APRPCName.ConnectPeripheral, OnConnect);
            RpcManager.RegisterRpc(APRPCName.DisconnectPeripheral, OnDisconnect);
            // Besides OnClientVersion, LoadConnectedPeripherals is the only handler in this class
            // whose success reply carries a data payload; every other handler answers with a bare
            // status.
            RpcManager.RegisterRpc(APRPCName.LoadConnectedPeripherals, OnLoadConnectedPeripherals);

            // discovery services, characteristics and descriptors
            RpcManager.RegisterRpc(APRPCName.DiscoverServices, OnDiscoverServicesRequest);
            RpcManager.RegisterRpc(APRPCName.DiscoverIncludedServices, OnDiscoverIncludedServicesRequest);
            RpcManager.RegisterRpc(APRPCName.DiscoverCharacteristics, OnDiscoverCharacteristicsRequest);

            // read and write and notify characteristics
            RpcManager.RegisterRpc(APRPCName.WriteCharacteristic, OnWriteCharacteristic);
            RpcManager.RegisterRpc(APRPCName.ReadCharacteristic, OnReadCharacteristic);
            RpcManager.RegisterRpc(APRPCName.NotifyCharacteristicEnabled, OnSetNotifyCharacteristic);

            // discovery, read and write of descriptors
            RpcManager.RegisterRpc(APRPCName.DiscoverDescriptors, OnDiscoverDescriptorsRequest);
            RpcManager.RegisterRpc(APRPCName.WriteDescriptor, OnWriteDescriptorRequest);
            RpcManager.RegisterRpc(APRPCName.ReadDescriptor, OnReadDescriptorRequest);

            // disconnect all peripherals and RSSI
            RpcManager.RegisterRpc(APRPCName.DisconnectAllPeripherals, OnDisconnectAllPeripherals);
            RpcManager.RegisterRpc(APRPCName.ReadPeripheralRSSI, OnRequestPeripheralRSSI);
        }

        /// <summary>
        /// Used to start this specific RPC Server with the peer ID of the remote client
        /// </summary>
        /// <param name="PeerID">Id of the BLE Client to connect</param>
        public void StartServerWithPeerID(string PeerID)
        {
            (TransportLayer as NamedPipeTransportLayer)?.SetServerRole(true);
            // SetServerRole runs before ConnectWithPeerID, so the role is already set when the
            // connection starts. When the transport is not a NamedPipeTransportLayer, the as-cast
            // yields null, the ?. skips the call, and the connection proceeds with no role change.
            RpcManager.ConnectWithPeerID(PeerID);
        }

        #region Server->Remote APIs

        /// <summary>
        /// Casts the caller's BLECentralState to the model enum of the same name, which maps by
        /// numeric value, so the two enums must keep matching values. The call awaits the remote
        /// reply and returns its status unchanged after logging IsOk and StatusCode.
        /// </summary>
        public async Task<RpcResponseStatus> SendCentralState(BLECentralState newState)
        {
            LogManager.InternalLogger.Debug("RPCServer: Calling SendCentralState RPC");
            UpdateCentralStateRequest updateObject = new UpdateCentralStateRequest { NewState = (Model.BLECentralState)newState };
            // ConfigureAwait(false) lets the continuation run without the captured synchronization
            // context, so a caller that blocks on the returned task from a single-threaded context
            // does not deadlock on it.
            RpcResponseStatus responseStatus = await RpcManager.CallRpcAsync(APRPCName.UpdateCentralState, updateObject).ConfigureAwait(false);
            LogManager.InternalLogger.DebugFormat("RPCServer: RPC SendCentralState returned {0}. Status code: {1}", responseStatus.IsOk, responseStatus.StatusCode);
            return responseStatus;
        }

        /// <summary>
        /// Forwards an already-built discovery message as is, with no checks on its contents, and
        /// returns the remote status after logging it.
        /// </summary>
        public async Task<RpcResponseStatus> SendDiscoveredPeripheral(DiscoveredPeripheralMessage discoveredPeripheralMessage)
        {
            LogManager.InternalLogger.Debug("RPCServer: Calling SendDiscoveredPeripheral RPC");
            RpcResponseStatus responseStatus = await RpcManager.CallRpcAsync(APRPCName.UpdateDiscoveredPeripherals, discoveredPeripheralMessage).ConfigureAwait(false);
            LogManager.InternalLogger.DebugFormat("RPCServer: RPC SendDiscoveredPeripheral returned {0}. Status code: {1}", responseStatus.IsOk, responseStatus.StatusCode);
            return responseStatus;
        }

        /// <summary>
        /// Same pattern as SendDiscoveredPeripheral: the prepared update request goes out under the
        /// UpdatePeripheral name and the remote status is returned after logging.
        /// </summary>
        public async Task<RpcResponseStatus> SendUpdatedPeripheral(UpdatePeripheralRequest updatePeripheralRequest)
        {
            LogManager.InternalLogger.Debug("RPCServer: Calling SendUpdatedPeripheral RPC");
            RpcResponseStatus responseStatus = await RpcManager.CallRpcAsync(APRPCName.UpdatePeripheral, updatePeripheralRequest).ConfigureAwait(false);
            LogManager.InternalLogger.DebugFormat("RPCServer: RPC SendUpdatedPeripheral returned {0}. Status code: {1}", responseStatus.IsOk, responseStatus.StatusCode);
            return responseStatus;
        }
        
        /// <summary>
        /// Reports a characteristic value change, or the outcome of a write when isWriteResponse is
        /// true, to the remote side. The three UUIDs locate the characteristic. Error and value
        /// never both reach the message: when error is set the value is dropped even if non-null,
        /// and when both are null the request carries neither.
        /// </summary>
        public async Task<RpcResponseStatus> SendCharacteristicValueUpdated(UUID peripheral, UUID service, UUID characteristic, byte[] value, bool isWriteResponse, BLEErrorType? error)
        {
            LogManager.InternalLogger.Debug("RPCServer: Calling SendCharacteristicValueUpdated RPC");
            UpdateCharacteristicValueRequest updateCharacteristicValueRequest = new UpdateCharacteristicValueRequest
            {
                Request = new CharacteristicValueRequest
                {
                    PeripheralUUID = peripheral,
                    ServiceUUID = service,
                    CharacteristicUUID = characteristic
                },
                IsWriteResponse = isWriteResponse
            };

            // GetErrorCodeFromErrorType can yield null for an error type it does not map; the ??
            // then falls back to ApplicationError so the remote side still sees a failure.
            // InternalCode keeps the enum name text, so the detail survives even when the code is
            // the generic fallback.
            if (error != null)
            {
                updateCharacteristicValueRequest.Request.Error = new ErrorMessage
                {
                    ErrorCode = RPCModelsConversionUtilities.GetErrorCodeFromErrorType(error) ?? Model.BLEErrorCode.ApplicationError,
                    InternalCode = error.ToString()
                };
            }

            // The value is attached only on success. ByteString.CopyFrom copies the array, so the
            // caller may reuse or change its buffer after this line without affecting the message.
            // An empty array with no error still produces a request whose value is an empty byte
            // string.
            if (error == null && value != null)
            {
                updateCharacteristicValueRequest.Request.Value = Google.Protobuf.ByteString.CopyFrom(value);
            }

            RpcResponseStatus responseStatus = await RpcManager.CallRpcAsync(APRPCName.UpdateCharacteristicValue, updateCharacteristicValueRequest).ConfigureAwait(false);
            LogManager.InternalLogger.DebugFormat("RPCServer: RPC SendCharacteristicValueUpdated returned {0}. Status code: {1}", responseStatus.IsOk, responseStatus.StatusCode);
            return responseStatus;
        }

        /// <summary>
        /// Descriptor counterpart of SendCharacteristicValueUpdated. It adds a descriptor UUID,
        /// sends a bare DescriptorValueRequest instead of a wrapper, and sets no write-response
        /// flag.
        /// </summary>
        public async Task<RpcResponseStatus> SendDescriptorValueUpdated(UUID peripheral, UUID service, UUID characteristic, UUID descriptor, byte[] value, BLEErrorType? error)
        {
            LogManager.InternalLogger.Debug("RPCServer: Calling UpdateDescriptorValue RPC");

            DescriptorValueRequest updateDescriptorRequest = new DescriptorValueRequest
            {
                PeripheralUUID = peripheral,
                ServiceUUID = service,
                CharacteristicUUID = characteristic,
                DescriptorUUID = descriptor
            };

            // Same error mapping as for characteristics: types with no mapped code fall back to
            // ApplicationError, and the enum name goes into InternalCode.
            if (error != null)
            {
                updateDescriptorRequest.Error = new ErrorMessage
                {
                    ErrorCode = RPCModelsConversionUtilities.GetErrorCodeFromErrorType(error) ?? Model.BLEErrorCode.ApplicationError,
                    InternalCode = error.ToString()
                };
            }

            // The value is attached only when there is no error; CopyFrom detaches the message
            // from the caller's array.
            if (error == null && value != null)
            {
                updateDescriptorRequest.Value = Google.Protobuf.ByteString.CopyFrom(value);
            }

            RpcResponseStatus responseStatus = await RpcManager.CallRpcAsync(APRPCName.UpdateDescriptorValue, updateDescriptorRequest).ConfigureAwait(false);
            LogManager.InternalLogger.DebugFormat("RPCServer: RPC UpdateDescriptorValue returned {0}. Status code: {1}", responseStatus.IsOk, responseStatus.StatusCode);
            return responseStatus;
        }

        #endregion

        #region Clients->Server APIs

        #region Core Initialization
        /// <summary>
        /// Raises OnInitializeCoreEvent with null event data and answers Success whether or not
        /// anything is subscribed. Unlike the other handlers it has no try/catch, so a subscriber's
        /// exception leaves this method instead of becoming RemoteHandlerThrowed.
        /// </summary>
        RpcResponseStatus OnCoreInitialization(byte[] responseObject)
        {
            LogManager.InternalLogger.Debug("RPCServer: Received core initialization method");
            OnInitializeCoreEvent?.Invoke(this, null);
            return RpcResponseStatus.Success();
        }
        #endregion

        #region Client version
        RpcResponseStatus OnClientVersion(byte[] responseObject)
        {
            ClientVersion clientVersion = new ClientVersion();
            clientVersion.MergeFrom(responseObject);
            // Version.Parse throws on a null or malformed string, and nothing in this handler
            // catches it, so a bad version text makes the handler throw rather than reply.
            System.Version localVersion = System.Version.Parse(Constants.CoreVersion);
            System.Version remoteVersion = System.Version.Parse(clientVersion.Version);
            bool isCompatible = true;
            // System.Version equality compares all four parts. A two-part string such as 2.3 has
            // Build -1, so a remote 2.3 against a local 2.3.5 counts as a Build difference and is
            // treated as compatible.
            if (remoteVersion != localVersion)
            {
                if (remoteVersion.Major == localVersion.Major && remoteVersion.Minor == localVersion.Minor && remoteVersion.Build != localVersion.Build)
                {
                    LogManager.InternalLogger.DebugFormat("RPCServer: Build number is different, versions are compatible. Remote is {0}, local is {1}", remoteVersion, localVersion);
                }
                else
                {
                    isCompatible = false;
                    LogManager.InternalLogger.ErrorFormat("RPCServer: Remote and local versions are incompatible. Remote is {0}, local is {1}", remoteVersion, localVersion);
                }
            }

            // The reply is Success even when isCompatible is false. The verdict travels in the
            // ServerVersion payload together with the local version, so the remote side must read
            // IsCompatible to decide.
            return RpcResponseStatus.Success(new ServerVersion()
            {
                Version = Constants.CoreVersion,
                IsCompatible = isCompatible
            });
        }
        #endregion
        #region Scanning Init and Management

        /// <summary>
        /// Parses the scan request and hands it to OnStartScanningEvent subscribers inside the
        /// event argument. Most peripheral handlers below share this outcome mapping: no subscriber
        /// gives ApplicationError, and a thrown exception gives RemoteHandlerThrowed. A non-null
        /// ErrorMessage set by a subscriber gives SpecificApplicationError carrying that message,
        /// and anything else gives Success.
        /// </summary>
        RpcResponseStatus OnStartScanning(byte[] responseObject)
        {
            ScanForPeripheralsRequest request = new ScanForPeripheralsRequest();
            request.MergeFrom(responseObject);

            // All subscribers share one event argument and run in order, so when several set
            // ErrorMessage the last writer's text is the one returned.
            if (OnStartScanningEvent != null)
            {
                InternalPeripheralScanningEvent e = new InternalPeripheralScanningEvent { Request = request };
                try
                {
                    // If a subscriber throws, later subscribers in the invocation list are not
                    // run, and the exception is turned into RemoteHandlerThrowed.
                    OnStartScanningEvent(this, e);
                }
                catch (Exception ex)
                {
                    LogManager.InternalLogger.Error("APRPCServer: Scan status event failed with exception: " + ex.Message, ex);
                    // ex.Message is only logged; the remote side receives the status code alone,
                    // without the exception text.
                    return RpcResponseStatus.Fail(RpcStatusCode.RemoteHandlerThrowed);
                }

                // ErrorMessage is read only after every subscriber has returned. This is how a
                // subscriber reports a failure without throwing.
                return e.ErrorMessage != null ? RpcResponseStatus.Fail(RpcStatusCode.SpecificApplicationError, e.ErrorMessage) : RpcResponseStatus.Success();
            }
            else
            {
                LogManager.InternalLogger.Warn("RPCServer: No Scan Status Changed event registered on RPC Core");
                // With no subscriber the request cannot be served, so the caller gets
                // ApplicationError and a warning is logged.
                return RpcResponseStatus.Fail(RpcStatusCode.ApplicationError);
            }
        }

        /// <summary>
        /// Stop scanning reads no request data: the payload bytes are ignored and the event
        /// argument is created without a Request. The outcome mapping matches OnStartScanning.
        /// </summary>
        RpcResponseStatus OnStopScanning(byte[] responseObject)
        {
            if (OnStopScanningEvent != null)
            {
                InternalPeripheralScanningEvent e = new InternalPeripheralScanningEvent();
                try
                {
                    OnStopScanningEvent(this, e);
                }
                catch (Exception ex)
                {
                    LogManager.InternalLogger.Error("APRPCServer: Scan status event failed with exception: " + ex.Message, ex);
                    return RpcResponseStatus.Fail(RpcStatusCode.RemoteHandlerThrowed);
                }

                return e.ErrorMessage != null ? RpcResponseStatus.Fail(RpcStatusCode.SpecificApplicationError, e.ErrorMessage) : RpcResponseStatus.Success();
            }
            else
            {
                LogManager.InternalLogger.Warn("RPCServer: No Scan Status Changed event registered on RPC Core");
                return RpcResponseStatus.Fail(RpcStatusCode.ApplicationError);
            }
        }
        #endregion

        #region Peripherals

        /// <summary>
        /// Passes the requested service UUID list to subscribers and returns e.Response as the
        /// reply payload. Unlike most handlers, ErrorMessage is not consulted, so a subscriber
        /// reports failure here only by throwing. If no subscriber sets Response, the reply is
        /// Success with whatever Response holds by default.
        /// </summary>
        RpcResponseStatus OnLoadConnectedPeripherals(byte[] responseObject)
        {
            LoadPairedPeripheralsRequest request = new LoadPairedPeripheralsRequest();
            request.MergeFrom(responseObject);
            if (OnLoadConnectedPeripheralsEvent != null)
            {
                InternalLoadConnectedPeripheralsEvent e = new InternalLoadConnectedPeripheralsEvent { ServiceUUIDs = request.ServicesUUID };
                try
                {
                    OnLoadConnectedPeripheralsEvent(this, e);
                    return RpcResponseStatus.Success(e.Response);
                }
                catch (Exception ex)
                {
                    LogManager.InternalLogger.Error("APRPCServer: Load Connected Peripheral event failed with exception: " + ex.Message, ex);
                    return RpcResponseStatus.Fail(RpcStatusCode.RemoteHandlerThrowed);
                }
            }
            else
            {
                LogManager.InternalLogger.Warn("APRPCServer:: No Load Connected Peripheral event registered on RPC Core");
                return RpcResponseStatus.Fail(RpcStatusCode.ApplicationError);
            }
        }

        /// <summary>
        /// The payload is a bare UUID message naming the peripheral; subscribers receive it as
        /// DeviceUUID. Success means no subscriber threw or set ErrorMessage; this method itself
        /// does not check the link.
        /// </summary>
        RpcResponseStatus OnConnect(byte[] responseObject)
        {
            UUID request = new UUID();
            request.MergeFrom(responseObject);
            if (OnConnectPeripheralEvent != null)
            {
                InternalPeripheralConnectDisconnectEvent e = new InternalPeripheralConnectDisconnectEvent { DeviceUUID = request };
                try
                {
                    OnConnectPeripheralEvent(this, e);
                }
                catch (Exception ex)
                {
                    LogManager.InternalLogger.Error("APRPCServer: Connect event failed with exception: " + ex.Message, ex);
                    return RpcResponseStatus.Fail(RpcStatusCode.RemoteHandlerThrowed);
                }

                // ErrorMessage lets a subscriber refuse the connect and have that text sent back
                // with SpecificApplicationError.
                return e.ErrorMessage != null ? RpcResponseStatus.Fail(RpcStatusCode.SpecificApplicationError, e.ErrorMessage) : RpcResponseStatus.Success();
            }
            else
            {
                LogManager.InternalLogger.Warn("RPCServer: No Peripheral Update event registered on RPC Core");
                return RpcResponseStatus.Fail(RpcStatusCode.ApplicationError);
            }
        }

        /// <summary>
        /// Mirrors OnConnect for disconnect. The UUID is logged before the event is raised, and
        /// both happen only when a subscriber exists.
        /// </summary>
        RpcResponseStatus OnDisconnect(byte[] responseObject)
        {
            UUID request = new UUID();
            request.MergeFrom(responseObject);
            if (OnDisconnectPeripheralEvent != null)
            {
                LogManager.InternalLogger.DebugFormat("RPCServer: Received request to disconnect peripheral with UUID {0}", request);
                InternalPeripheralConnectDisconnectEvent e = new InternalPeripheralConnectDisconnectEvent { DeviceUUID = request };
                try
                {
                    OnDisconnectPeripheralEvent(this, e);
                }
                catch (Exception ex)
                {
                    LogManager.InternalLogger.Error("APRPCServer: Disconnect event failed with exception: " + ex.Message, ex);
                    return RpcResponseStatus.Fail(RpcStatusCode.RemoteHandlerThrowed);
                }

                return e.ErrorMessage != null ? RpcResponseStatus.Fail(RpcStatusCode.SpecificApplicationError, e.ErrorMessage) : RpcResponseStatus.Success();
            }
            else
            {
                LogManager.InternalLogger.Warn("APRPCServer:: No Peripheral Disconnect event registered on RPC Core");
                return RpcResponseStatus.Fail(RpcStatusCode.ApplicationError);
            }
        }

        /// <summary>
        /// Disconnect-all reads no payload and raises its event with null event data, so
        /// subscribers have no ErrorMessage to set. The only failure paths are a missing subscriber
        /// and a thrown exception.
        /// </summary>
        RpcResponseStatus OnDisconnectAllPeripherals(byte[] responseObject)
        {
            if (OnDisconnectAllPeripheralsEvent != null)
            {
                LogManager.InternalLogger.DebugFormat("RPCServer: Received request to disconnect all the peripherals");
                try
                {
                    OnDisconnectAllPeripheralsEvent(this, null);
                }
                catch (Exception ex)
                {
                    LogManager.InternalLogger.Error("APRPCServer: Disconnect event failed with exception: " + ex.Message, ex);
                    return RpcResponseStatus.Fail(RpcStatusCode.RemoteHandlerThrowed);
                }

                return RpcResponseStatus.Success();
            }
            else
            {
                LogManager.InternalLogger.Warn("APRPCServer:: No Peripheral Disconnect All Peripherals event registered on RPC Core");
                return RpcResponseStatus.Fail(RpcStatusCode.ApplicationError);
            }
        }

        /// <summary>
        /// The reply carries no RSSI value, only a status built from the usual mapping, so the
        /// reading itself is not returned by this handler.
        /// </summary>
        RpcResponseStatus OnRequestPeripheralRSSI(byte[] responseObject)
        {
            UUID request = new UUID();
            request.MergeFrom(responseObject);
            if (OnRequestPeripheralRSSIEvent != null)
            {
                LogManager.InternalLogger.DebugFormat("RPCServer: Received request to retrieve rssi of peripheral with UUID {0}", request);
                InternalPeripheralReadRSSIRequestEvent e = new InternalPeripheralReadRSSIRequestEvent { DeviceUUID = request };
                try
                {
                    OnRequestPeripheralRSSIEvent(this, e);
                }
                catch (Exception ex)
                {
                    LogManager.InternalLogger.Error("APRPCServer: Cannot retrieve Peripheral RSSI because of exception: " + ex.Message, ex);
                    return RpcResponseStatus.Fail(RpcStatusCode.RemoteHandlerThrowed);
                }

                return e.ErrorMessage != null ? RpcResponseStatus.Fail(RpcStatusCode.SpecificApplicationError, e.ErrorMessage) : RpcResponseStatus.Success();
            }
            else
            {
                LogManager.InternalLogger.Warn("APRPCServer:: No Peripheral request RSSI event registered on RPC Core");
                return RpcResponseStatus.Fail(RpcStatusCode.ApplicationError);
            }
        }

        /// <summary>
        /// Parses a request carrying the peripheral UUID and a list of preferred service UUIDs, and
        /// raises OnDiscoverServicesEvent. Unlike the scanning and connect handlers, a missing
        /// subscriber falls through to ApplicationError with no warning logged.
        /// </summary>
        RpcResponseStatus OnDiscoverServicesRequest(byte[] responseObject)
        {
            DiscoverServicesRequest discoverServicesRequest = new DiscoverServicesRequest();
            discoverServicesRequest.MergeFrom(responseObject);
            if (OnDiscoverServicesEvent != null)
            {
                InternalDiscoverServicesEvent e = new InternalDiscoverServicesEvent
                {
                    Request = discoverServicesRequest
                };
                try
                {
                    OnDiscoverServicesEvent(this, e);
                }
                catch (Exception ex)
                {
                    LogManager.InternalLogger.Error("APRPCServer: Discover services event failed with exception: ", ex);
                    return RpcResponseStatus.Fail(RpcStatusCode.RemoteHandlerThrowed);
                }
                // This log runs only after subscribers returned without throwing; a request with
                // an empty preferred list logs a count of 0.
                LogManager.InternalLogger.DebugFormat("RPCServer: OnDiscoverServicesEvent: request invoked with {0} preferred service uuids on peripheral {1}!", discoverServicesRequest.ServicesUUID.Count, discoverServicesRequest.PeripheralUUID.Uuid);
                return e.ErrorMessage != null ? RpcResponseStatus.Fail(RpcStatusCode.SpecificApplicationError, e.ErrorMessage) : RpcResponseStatus.Success();
            }
            // Reached only when nothing is subscribed to OnDiscoverServicesEvent.
            return RpcResponseStatus.Fail(RpcStatusCode.ApplicationError);
        }

        /// <summary>
        /// Same flow as OnDiscoverServicesRequest, except that the request also names the service
        /// whose included services are wanted.
        /// </summary>
        RpcResponseStatus OnDiscoverIncludedServicesRequest(byte[] responseObject)
        {
            DiscoverIncludedServicesRequest discoverIncludedServicesRequest = new DiscoverIncludedServicesRequest();
            discoverIncludedServicesRequest.MergeFrom(responseObject);
            if (OnDiscoverIncludedServicesEvent != null)
            {
                InternalDiscoverIncludedServicesEvent e = new InternalDiscoverIncludedServicesEvent
                {
                    Request = discoverIncludedServicesRequest
                };
                try
                {
                    OnDiscoverIncludedServicesEvent(this, e);
                }
                catch (Exception ex)
                {
                    LogManager.InternalLogger.Error("APRPCServer: Discover included services event failed with exception: " + ex.Message);
                    return RpcResponseStatus.Fail(RpcStatusCode.RemoteHandlerThrowed);
                }
                // The placeholders are filled out of order: {2}, the service UUID passed as the
                // third argument, appears first in the text.
                LogManager.InternalLogger.DebugFormat("RPCServer: OnDiscoverIncludedServicesEvent: request invoked on sevice {2} with {0} preferred service uuids on peripheral {1}!",
                    discoverIncludedServicesRequest.ServicesUUID.Count,
                    discoverIncludedServicesRequest.PeripheralUUID.Uuid,
                    discoverIncludedServicesRequest.ServiceUUID.Uuid);
                return e.ErrorMessage != null ? RpcResponseStatus.Fail(RpcStatusCode.SpecificApplicationError, e.ErrorMessage) : RpcResponseStatus.Success();
            }
            return RpcResponseStatus.Fail(RpcStatusCode.ApplicationError);
        }

        /// <summary>
        /// Raises OnDiscoverCharateristicsEvent with the parsed request, which names the
        /// peripheral, the service and a list of characteristic UUIDs that limits discovery.
        /// </summary>
        RpcResponseStatus OnDiscoverCharacteristicsRequest(byte[] responseObject)
        {
            DiscoverCharacteristicsRequest discoverCharacteristicsRequest = new DiscoverCharacteristicsRequest();
            discoverCharacteristicsRequest.MergeFrom(responseObject);
            LogManager.InternalLogger.Debug("RPCServer: Discover charateristics called");
            if (discoverCharacteristicsRequest == null)
            {
                LogManager.InternalLogger.Error("APRPCServer: Cannot deserialize Discover Charateristics request");
                return RpcResponseStatus.Fail(RpcStatusCode.InvalidRequestObject);
            }
            if (OnDiscoverCharateristicsEvent != null)
            {
                InternalDiscoverCharateristicsEvent e = new InternalDiscoverCharateristicsEvent { Request = discoverCharacteristicsRequest };
                try
                {
                    OnDiscoverCharateristicsEvent(this, e);
                }
                catch (Exception ex)
                {
                    LogManager.InternalLogger.Error("APRPCServer: Discovered characteristics event failed with exception: " + ex.Message, ex);
                    return RpcResponseStatus.Fail(RpcStatusCode.RemoteHandlerThrowed);
                }
                // An empty CharacteristicsUUID list is logged as all: a request with 3 UUIDs logs
                // "limited to 3", and one with 0 logs "limited to all".
                LogManager.InternalLogger.DebugFormat("RPCServer: OnDiscoverCharacteristicsRequest: Request to discover characteristics (limited to {2} characteristics) of service {0} on peripheral {1} executed!", discoverCharacteristicsRequest.ServiceUUID.Uuid, discoverCharacteristicsRequest.PeripheralUUID.Uuid, discoverCharacteristicsRequest.CharacteristicsUUID.Count != 0 ? discoverCharacteristicsRequest.CharacteristicsUUID.Count.ToString() : "all");
                return e.ErrorMessage != null ? RpcResponseStatus.Fail(RpcStatusCode.SpecificApplicationError, e.ErrorMessage) : RpcResponseStatus.Success();
            }
            return RpcResponseStatus.Fail(RpcStatusCode.ApplicationError);
        }

        /// <summary>
        /// Write requests reuse UpdateCharacteristicValueRequest, the type
        /// SendCharacteristicValueUpdated sends. Its inner Request holds the target UUIDs and the
        /// bytes to write, and subscribers get the whole message as Request.
        /// </summary>
        RpcResponseStatus OnWriteCharacteristic(byte[] responseObject)
        {
            LogManager.InternalLogger.Debug("RPCServer: Write charateristics called");
            UpdateCharacteristicValueRequest writeCharacteristicValueRequest = new UpdateCharacteristicValueRequest();
            writeCharacteristicValueRequest.MergeFrom(responseObject);
            if (OnWriteCharateristicEvent != null)
            {
                InternalCharacteristicValueEvent e = new InternalCharacteristicValueEvent { Request = writeCharacteristicValueRequest };
                try
                {
                    OnWriteCharateristicEvent(this, e);
                }
                catch (Exception ex)
                {
                    LogManager.InternalLogger.Error("APRPCServer: Write characteristic event failed with exception: " + ex.Message, ex);
                    return RpcResponseStatus.Fail(RpcStatusCode.RemoteHandlerThrowed);
                }
                // Request.Value.Length is the number of bytes to write; this line runs only after
                // subscribers returned without throwing.
                LogManager.InternalLogger.DebugFormat("RPCServer: Request to write {0} bytes to executed on characteristic {1} of service {2} and peripheral {3}", writeCharacteristicValueRequest.Request.Value.Length, writeCharacteristicValueRequest.Request.CharacteristicUUID.Uuid, writeCharacteristicValueRequest.Request.ServiceUUID.Uuid, writeCharacteristicValueRequest.Request.PeripheralUUID.Uuid);
                return e.ErrorMessage != null ? RpcResponseStatus.Fail(RpcStatusCode.SpecificApplicationError, e.ErrorMessage) : RpcResponseStatus.Success();
            }
            return RpcResponseStatus.Fail(RpcStatusCode.ApplicationError);
        }

        /// <summary>
        /// Reads also arrive as UpdateCharacteristicValueRequest. The reply carries only a status
        /// and no value; SendCharacteristicValueUpdated is the method in this class that can carry
        /// a characteristic value to the remote side.
        /// </summary>
        RpcResponseStatus OnReadCharacteristic(byte[] responseObject)
        {
            LogManager.InternalLogger.Debug("RPCServer: Read Charateristics called");
            UpdateCharacteristicValueRequest readCharacteristicValueRequest = new UpdateCharacteristicValueRequest();
            readCharacteristicValueRequest.MergeFrom(responseObject);
            if (OnReadCharateristicEvent != null)
            {
                InternalCharacteristicValueEvent e = new InternalCharacteristicValueEvent { Request = readCharacteristicValueRequest };
                try
                {
                    OnReadCharateristicEvent(this, e);
                }
                catch (Exception ex)
                {
                    LogManager.InternalLogger.Error("APRPCServer: Read of characteristic event failed with exception: " + ex.Message, ex);
                    return RpcResponseStatus.Fail(RpcStatusCode.RemoteHandlerThrowed);
                }
                LogManager.InternalLogger.DebugFormat("RPCServer: Request to read bytes from characteristic {0} of service {1} and peripheral {2} executed.", readCharacteristicValueRequest.Request.CharacteristicUUID.Uuid, readCharacteristicValueRequest.Request.ServiceUUID.Uuid, readCharacteristicValueRequest.Request.PeripheralUUID.Uuid);
                return e.ErrorMessage != null ? RpcResponseStatus.Fail(RpcStatusCode.SpecificApplicationError, e.ErrorMessage) : RpcResponseStatus.Success();
            }
            return RpcResponseStatus.Fail(RpcStatusCode.ApplicationError);
        }

        /// <summary>
        /// Parses a SetNotifyValueRequest naming the peripheral, service and characteristic whose
        /// notification setting is to change, and raises OnSetNotifyCharateristicEvent with it.
        /// </summary>
        RpcResponseStatus OnSetNotifyCharacteristic(byte[] responseObject)
        {
            LogManager.InternalLogger.Debug("RPCServer: Set Notify Charateristics called");
            SetNotifyValueRequest setNotifyValueRequest = new SetNotifyValueRequest();
            setNotifyValueRequest.MergeFrom(responseObject);
            if (OnSetNotifyCharateristicEvent != null)
            {
                InternalSetNotifyCharacteristicEvent e = new InternalSetNotifyCharacteristicEvent { Request = setNotifyValueRequest };
                try
                {
                    OnSetNotifyCharateristicEvent(this, e);
                }
                catch (Exception ex)
                {
                    LogManager.InternalLogger.Error("APRPCServer: Set notify of characteristic event failed with exception: " + ex.Message, ex);
                    return RpcResponseStatus.Fail(RpcStatusCode.RemoteHandlerThrowed);
                }
                LogManager.InternalLogger.DebugFormat("RPCServer: Set notify of characteristic {0} value of service {1} of peripheral {2} executed", setNotifyValueRequest.CharacteristicUUID.Uuid, setNotifyValueRequest.ServiceUUID.Uuid, setNotifyValueRequest.PeripheralUUID.Uuid);
                return e.ErrorMessage != null ? RpcResponseStatus.Fail(RpcStatusCode.SpecificApplicationError, e.ErrorMessage) : RpcResponseStatus.Success();
            }
            return RpcResponseStatus.Fail(RpcStatusCode.ApplicationError);
        }

        /// <summary>
        /// Raises OnDiscoverDescriptorsEvent for the characteristic named in the request. The
        /// follow-up log reads the UUIDs through e.Request, the object parsed here unless a
        /// subscriber replaced it.
        /// </summary>
        RpcResponseStatus OnDiscoverDescriptorsRequest(byte[] responseObject)
        {
            LogManager.InternalLogger.Debug("RPCServer: Discover descriptors request called");
            DiscoverDescriptorsRequest discoverDescriptorsRequest = new DiscoverDescriptorsRequest();
            discoverDescriptorsRequest.MergeFrom(responseObject);
            if (OnDiscoverDescriptorsEvent != null)
            {
                InternalDiscoverDescriptorRequestEvent e = new InternalDiscoverDescriptorRequestEvent { Request = discoverDescriptorsRequest };
                try
                {
                    OnDiscoverDescriptorsEvent(this, e);
                }
                catch (Exception ex)
                {
                    LogManager.InternalLogger.Error("APRPCServer: Discovered descriptors event failed with exception: " + ex.Message, ex);
                    return RpcResponseStatus.Fail(RpcStatusCode.RemoteHandlerThrowed);
                }
                LogManager.InternalLogger.DebugFormat("RPCServer: OnDiscoverDescriptorsRequest: Request to discover descriptors in characteristic {0} of service {1} and peripheral {2} sent!", e.Request.CharacteristicUUID.Uuid, e.Request.ServiceUUID.Uuid, e.Request.PeripheralUUID.Uuid);
                return e.ErrorMessage != null ? RpcResponseStatus.Fail(RpcStatusCode.SpecificApplicationError, e.ErrorMessage) : RpcResponseStatus.Success();
            }
            return RpcResponseStatus.Fail(RpcStatusCode.ApplicationError);
        }

        /// <summary>
        /// Descriptor writes arrive as DescriptorValueRequest, the type SendDescriptorValueUpdated
        /// sends back, with Value holding the bytes to write and DescriptorUUID naming the target.
        /// </summary>
        RpcResponseStatus OnWriteDescriptorRequest(byte[] responseObject)
        {
            LogManager.InternalLogger.Debug("RPCServer: Write descriptor called");
            DescriptorValueRequest writeDescriptorRequest = new DescriptorValueRequest();
            writeDescriptorRequest.MergeFrom(responseObject);
            if (OnWriteDescriptorEvent != null)
            {
                InternalDescriptorValueEvent e = new InternalDescriptorValueEvent { Request = writeDescriptorRequest };
                try
                {
                    OnWriteDescriptorEvent(this, e);
                }
                catch (Exception ex)
                {
                    LogManager.InternalLogger.Error("APRPCServer: Write descriptor event failed with exception: " + ex.Message, ex);
                    return RpcResponseStatus.Fail(RpcStatusCode.RemoteHandlerThrowed);
                }
                LogManager.InternalLogger.DebugFormat("RPCServer: OnWriteDescriptor: Write request of {0} bytes of descriptor {4} in characteristic {1} of service {2} and peripheral {3} sent!", e.Request.Value.Length, e.Request.CharacteristicUUID.Uuid, e.Request.ServiceUUID.Uuid, e.Request.PeripheralUUID.Uuid, e.Request.DescriptorUUID.Uuid);
                return e.ErrorMessage != null ? RpcResponseStatus.Fail(RpcStatusCode.SpecificApplicationError, e.ErrorMessage) : RpcResponseStatus.Success();
            }
            return RpcResponseStatus.Fail(RpcStatusCode.ApplicationError);
        }

        /// <summary>
        /// Descriptor reads use the same DescriptorValueRequest type. The reply is a status only;
        /// SendDescriptorValueUpdated is the method in this class that carries a descriptor value
        /// back.
        /// </summary>
        RpcResponseStatus OnReadDescriptorRequest(byte[] responseObject)
        {
            LogManager.InternalLogger.Debug("RPCServer: Read Descriptor called");
            DescriptorValueRequest readDescriptorRequest = new DescriptorValueRequest();
            readDescriptorRequest.MergeFrom(responseObject);
            if (OnReadDescriptorEvent != null)
            {
                InternalDescriptorValueEvent e = new InternalDescriptorValueEvent { Request = readDescriptorRequest };
                try
                {
                    OnReadDescriptorEvent(this, e);
                }
                catch (Exception ex)
                {
                    LogManager.InternalLogger.Error("APRPCServer: Read of descriptor event failed with exception: " + ex.Message, ex);
                    return RpcResponseStatus.Fail(RpcStatusCode.RemoteHandlerThrowed);
                }
                LogManager.InternalLogger.DebugFormat("RPCServer: OnReadDescriptor: Read request of descriptor {4} in characteristic {1} of service {2} and peripheral {3} sent!", e.Request.Value.Length, e.Request.CharacteristicUUID.Uuid, e.Request.ServiceUUID.Uuid, e.Request.PeripheralUUID.Uuid, e.Request.DescriptorUUID.Uuid);
                return e.ErrorMessage != null ? RpcResponseStatus.Fail(RpcStatusCode.SpecificApplicationError, e.ErrorMessage) : RpcResponseStatus.Success();
            }
            return RpcResponseStatus.Fail(RpcStatusCode.ApplicationError);
        }
        #endregion

        #endregion
    }
}
