using Telriria.Programmer.Core;
using Telriria.Programmer.Core.InternalEvents;
using Telriria.Programmer.Core.Log;
using Telriria.Programmer.Core.RPC;
using Telriria.Programmer.Core.RPC.Model;
using Telriria.Programmer.Events;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Telriria.Programmer
{
    /// <summary>
    /// Main class responsible of BLE operations on the system.
    /// 
    /// This class provides all methods to control BLE Peripherals from scanning for finding them to manage GATT connections and configurations.
    /// 
    /// </summary>
    public sealed class BLEPeripheralManager : IBLEPeripheralManager
    {
        #region Private/Internal properties

        /// <summary>
        /// Set of peripherals discovered while scanning. The dictionary key is the peripheral unique identifier.
        /// </summary>
        ConcurrentDictionary<UUID, BLEPeripheral> Peripherals = new ConcurrentDictionary<UUID, BLEPeripheral>();

        /// <summary>
        /// The object wraps the remote RPC client transport layer. It maps remote methods to synchronous methods that actually call the remote ones.
        /// </summary>
        APRPCClient RpcClientManager;

        /// <summary>
        /// The transport layer chosen. This is set up by the constructor and cannot be changed.
        /// </summary>
        TransportLayerType TransportLayerType;

        #endregion

        #region IBLEsManager attributes

        /// <summary>
        /// Flag that determines if the manager is initialized or not.
        /// </summary>
        public bool Initialized { get; private set; } = false;

        /// <summary>
        /// Flag that determines if the manager is currently scanning for peripherals in range or not.
        /// </summary>
        public bool ScanIsRunning { get; private set; } = false;

        /// <summary>
        /// The BLE central state on host device.
        /// </summary>
        public BLECentralState CentralState { get; private set; } = BLECentralState.UnknownState;

        /// <summary>
        /// Returns a class that implements ICustomMethod used to interact with the non-standard methods.
        /// </summary>
        public ICustomMethods CustomMethods { get; private set; }
        #endregion

        #region Events
        /// <summary>
        /// Event handler associated with CentralStateUpdated event.
        /// </summary>
        public event EventHandler OnCentralStateUpdatedEvent;

        /// <summary>
        /// Event raised when the peripheral is discovered.
        /// Type BLEPeripheralDiscoverEvent
        /// </summary>
        public event EventHandler<BLEPeripheralDiscoverEvent> OnPeripheralDiscoveredEvent;

        /// <summary>
        /// Event raised when the connection with peer is lost (i.e. the remote host closes the connection).
        /// </summary>
        public event EventHandler OnPeerDisconnectionEvent;

        #endregion

        /// <summary>
        /// The constructor defines the transport layer used by the manager to communicate with remote host device. Cannot be changed during instance lifecyle.
        /// </summary>
        /// <param name="transportLayer">The object that handles the remote calls</param>
        public BLEPeripheralManager(TransportLayerType transportLayer)
        {
            this.TransportLayerType = transportLayer;
        }

        #region Manager methods

        /// <summary>
        /// Initializes the manger. Must be called at least once before use the adapter.
        /// </summary>
        /// <returns></returns>
        public Task InitializeManager()
        {
            // Calling this again after success is a no-op, so event handlers are never subscribed
            // twice to the same client.
            if (Initialized)
            {
                LogManager.PublicLogger.Debug("BLEPeripheralManager: Manager is already initialized.");
                return Task.CompletedTask;
            }

            try
            {
                // Create the transport layer aka the RPC Client.
                RpcClientManager = new APRPCClient(TransportLayerType);

                RpcClientManager.OnConnectPeerEvent += (sender, e) =>
                {
                    LogManager.PublicLogger.DebugFormat("BLEPeripheralManager: connected with Peer ID {0}", e.PeerID);
                };

                RpcClientManager.OnDisconnectPeerEvent += OnUnexpectedDisconnection;

                RpcClientManager.OnPeripheralUpdateEvent += OnPeripheralUpdated;

                RpcClientManager.OnCharacteristicValueChangeEvent += OnCharacteristicValueChanged;

                RpcClientManager.OnDescriptorValueChangeEvent += OnDescriptorValueChanged;

                RpcClientManager.OnUpdateDiscoveredPeripheralsEvent += OnPeripheralDiscovered;

                RpcClientManager.OnCentralStateUpdateEvent += OnCentralStateUpdated;

                CustomMethods = new TelririaCustomMethods(RpcClientManager);

                // Initialized is set only after every subscription and the custom-methods wrapper
                // exist. If any step throws, the manager stays uninitialized and the exception is
                // rethrown to the caller.
                Initialized = true;
            }
            catch (Exception ex)
            {
                LogManager.PublicLogger.Error("BLEPeripheralManager: Manager initialization failed with internal exception: " + ex.Message, ex);
                throw;
            }

            return Task.CompletedTask;
        }


        /// <summary>
        /// Tries to connect to the remote peer calling the corresponding RPC method of the transport layer. 
        /// 
        /// The remote host must implement and open a proper server. For this reason you have to specify the peerID you are trying to connect to.
        /// </summary>
        /// <param name="peerID"></param>
        /// <returns></returns>
        public Task ConnectWithPeerID(String peerID)
        {
            return ConnectWithPeerID(peerID, CancellationToken.None);
        }

        /// <summary>
        /// Tries to connect to the remote peer calling the corresponding RPC method of the transport layer. 
        /// 
        /// The remote host must implement and open a proper server. For this reason you have to specify the peerID you are trying to connect to.
        /// </summary>
        /// <param name="peerID"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public Task ConnectWithPeerID(String peerID, CancellationToken cancellationToken)
        {
            if (!Initialized)
            {
                throw new TelririaProgrammerException("The BLE Peripheral Manager is not initialized yet!");
            }

            try
            {
                // Null and empty peer IDs are rejected before any RPC call. The exception thrown
                // here is also logged by the catch below.
                if (peerID == null || peerID.Length == 0)
                {
                    LogManager.PublicLogger.ErrorFormat("BLEPeripheralManager: invalid PeerID provided to ConnectWithPeerID method");
                    throw new TelririaProgrammerException("Invalid PeerID");
                }

                // The returned task is handed back without awaiting, so only synchronous failures
                // reach the catch block. Asynchronous failures surface to whoever awaits the task.
                return RpcClientManager.ConnectWithPeerID(peerID, cancellationToken);
            }
            catch (Exception ex)
            {
                LogManager.PublicLogger.Error("BLEPeripheralManager: Peer connection failed with internal exception.", ex);
                throw;
            }
        }

        /// <summary>
        /// Disconnect from the connected peer remote host (if connected).
        /// </summary>
        /// <returns>Asynchronous task that wraps the RPC invocation that could raise exceptions</returns>
        public Task DisconnectFromPeer()
        {
            if (!Initialized)
            {
                throw new TelririaProgrammerException("The BLE Peripheral Manager is not initialized yet!");
            }

            try
            {
                return RpcClientManager.DisconnectPeer();
            }
            catch (Exception ex)
            {
                LogManager.PublicLogger.Error("BLEPeripheralManager: DisconnectFromPeer failed with internal exception: " + ex.Message, ex);
                throw;
            }
        }

        /// <summary>
        /// Start scanning for nearby peripherals.
        /// </summary>
        /// <param name="ignoreNonConnectableAdvertisements">Option to return or not non-connectable peripherals while scanning.</param>
        /// <param name="serviceUUIDs">List of services of interest to search (can be null if no filtering needs to be done)</param>
        /// <returns></returns>
        public async Task StartScanning(bool ignoreNonConnectableAdvertisements = true, params UUID[] serviceUUIDs)
        {
            if (!Initialized)
            {
                throw new TelririaProgrammerException("The BLE Peripheral Manager is not initialized yet!");
            }

            // A second StartScanning call while a scan is running is rejected locally and never
            // reaches the remote host.
            if (ScanIsRunning)
            {
                throw new TelririaProgrammerBluetoothException(BLEErrorType.ScanAlreadyRunning, "The BLE scan is already running.");
            }

            try
            {
                // A null filter list stays null, so the remote applies no service filter. With
                // params, calling without UUIDs passes an empty array instead.
                await RpcClientManager.StartScanning(ignoreNonConnectableAdvertisements, serviceUUIDs?.Select(u => u.ToSerializableUUID()).ToArray()).ConfigureAwait(false);
                // The flag is set only after the remote call completes, so a failed start leaves
                // ScanIsRunning false.
                ScanIsRunning = true;
            }
            catch (Exception ex)
            {
                LogManager.PublicLogger.Error("BLEPeripheralManager: Scan start failed with internal exception: " + ex.Message, ex);
                ScanIsRunning = false;
                throw;
            }
        }

        /// <summary>
        /// Stop scanning (if scan is currently active).
        /// </summary>
        /// <returns></returns>
        public async Task StopScanning()
        {
            if (!Initialized)
            {
                throw new TelririaProgrammerException("The BLE Peripheral Manager is not initialized yet!");
            }

            // Stopping when no scan is running throws instead of being ignored silently.
            if (!ScanIsRunning)
            {
                throw new TelririaProgrammerBluetoothException(BLEErrorType.ScanIsNotRunning, "The BLE scan is not running.");
            }

            try
            {
                await RpcClientManager.StopScanning().ConfigureAwait(false);
                ScanIsRunning = false;
            }
            catch (Exception ex)
            {
                LogManager.PublicLogger.Error("BLEPeripheralManager: Stop scan failed with internal exception: " + ex.Message, ex);
                // The flag is cleared even when the remote stop fails, so the local state never
                // stays stuck at running.
                ScanIsRunning = false;
                throw;
            }
        }

        /// <summary>
        /// Dispose all the Peripheral Objects. All the objects are invalidated.
        /// </summary>
        /// <returns></returns>
        public async Task DisposePeripherals()
        {
            if (!Initialized)
            {
                throw new TelririaProgrammerException("The BLE Peripheral Manager is not initialized yet!");
            }

            // The remote disconnect-all call is made only while the peer link is up. Without a
            // link, only the local cleanup below runs.
            if (RpcClientManager.IsConnected)
            {
                LogManager.PublicLogger.DebugFormat("BLEPeripheralManager: Disconnecting all peripherals -> Peer still connected.");
                await RpcClientManager.DisconnectAllPeripherals().ConfigureAwait(false);
            }

            LogManager.PublicLogger.DebugFormat("BLEPeripheralManager: Disposing all peripherals instances.");
            // Passing false disposes every record, connected or not.
            await InternalDisposePeripherals(false).ConfigureAwait(false);
        }

        /// <summary>
        /// Dispose the unconnected peripherals only. 
        /// 
        /// This method can be called if you want to clean discovered peripherals before new scansion without deleting previous connected ones.
        /// </summary>
        /// <returns></returns>
        public Task DisposeUnconnectedPeripherals()
        {
            // Passing true keeps connected peripherals, so their records and references survive a
            // rescan.
            return InternalDisposePeripherals(true);
        }

        /// <summary>
        /// Retrieves a list of all previous processed peripherals (connected ones that has merged with previously discovered).
        /// </summary>
        /// <returns></returns>
        public IEnumerable<IBLEPeripheral> RetrievePeripherals()
        {
            // ToList returns a snapshot. Later discoveries or disposals do not change the returned
            // list.
            return Peripherals.Values.ToList();
        }

        /// <summary>
        /// Load the peripherals that are currently connected to the device and are advertising the specified service uuids.
        /// 
        /// This method is not allowed with the LocalMockupTransport layer
        /// </summary>
        /// <param name="serviceIDs"></param>
        /// <returns></returns>
        public async Task<IList<IBLEPeripheral>> LoadAndRetrieveConnectedPeripherals(params UUID[] serviceIDs)
        {
            if (!Initialized)
            {
                throw new TelririaProgrammerException("The BLE Peripheral Manager is not initialized yet!");
            }

            // Loading already connected peripherals is refused on the local mockup transport
            // before any RPC call is made.
            if (TransportLayerType == TransportLayerType.LocalMockupTransport)
            {
                LogManager.PublicLogger.Error("BLEPeripheralManager: Local Mockup Transport Layer does not support returning previously connected. This feature is available only on Remote Transport Layers.");
                throw new TelririaProgrammerException("Mockup Transport Layer does not support LoadConnectedPeripherals");
            }

            // At least one service UUID is required. Calling with no arguments passes an empty
            // params array, which is rejected here.
            if (serviceIDs.Length == 0)
            {
                LogManager.PublicLogger.Error("BLEPeripheralManager: Please specify at least one service id!");
                throw new TelririaProgrammerException("At least one service UUID is needed to call the method.");
            }

            try
            {
                var response = await RpcClientManager.LoadConnectedPeripherals(serviceIDs.Select(s => s.ToSerializableUUID()).ToArray()).ConfigureAwait(false);
                // A null response or an empty result produces a new empty list, and the dictionary
                // is left unchanged.
                if (response != null && response.LoadedPeripherals.Count > 0)
                {
                    // Merges peripherals discovered
                    var mergedPeripherals = MergePeripherals(response.LoadedPeripherals);
                    LogManager.InternalLogger.DebugFormat("BLEPeripheralManager: LoadAndRetrieveConnectedPeripherals loaded a total of {0} peripheral(s).", response.LoadedPeripherals.Count);
                    return mergedPeripherals;
                }
                else
                {
                    return new List<IBLEPeripheral>();
                }
            }
            catch (Exception ex)
            {
                LogManager.PublicLogger.Error("BLEPeripheralManager: Exception occurred in LoadAndRetrieveConnectedPeripherals method: " + ex.Message, ex);
                throw;
            }
        }

        /// <summary>
        /// Load the peripherals that are currently connected to the device and are advertising the specified service uuids.
        /// 
        /// This method is not allowed with the LocalMockupTransport layer
        /// </summary>
        /// <param name="serviceIDs"></param>
        /// <returns></returns>
        public async Task LoadConnectedPeripherals(params UUID[] serviceIDs)
        {
            // The merged list is discarded. Only the side effect on the dictionary and the fired
            // events remain.
            await LoadAndRetrieveConnectedPeripherals(serviceIDs).ConfigureAwait(false);
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Peripheral discovered event handler.
        /// </summary>
        /// <param name="sender">sender of the event</param>
        /// <param name="e">event arguments</param>
        internal void OnPeripheralDiscovered(object sender, InternalPeripheralDiscoverEvent e)
        {
            // An existing record keeps its identity. Only Name and RSSI are refreshed from the new
            // advertisement, and the discovered event fires again for every advertisement
            // received.
            if (Peripherals.TryGetValue(e.Peripheral.Uuid.ToInternalUUID(), out BLEPeripheral findPeripheral))
            {
                findPeripheral.Name = e.Peripheral.Name;
                findPeripheral.RSSI = e.Peripheral.Rssi;
                LogManager.PublicLogger.Debug($"BLEPeripheralManager: Peripheral {findPeripheral.Name} with UUID {findPeripheral.UUID} already exists in the dictionary, firing handler.");
                FirePeripheralDiscoveredEvent(findPeripheral, e.AdvertisementData, e.IsConnectable);
            }
            else
            {
                // A new record starts without a manager. It has to be linked to this manager
                // before it is published in the dictionary.
                e.Peripheral.CreateBLEPeripheral(out BLEPeripheral peripheral);
                peripheral.PeripheralManager = this;
                // TryAdd fails only if another discovery for the same UUID was added between the
                // lookup above and this call. In that case the newly built instance is dropped and
                // no event fires for it.
                if (!Peripherals.TryAdd(e.Peripheral.Uuid.ToInternalUUID(), peripheral))
                {
                    LogManager.PublicLogger.ErrorFormat("BLEPeripheralManager: Unable to add peripheral with uuid {0} named {1} to the discovered peripherals!", e.Peripheral.Uuid.Uuid, e.Peripheral.Name);
                }
                else
                {
                    FirePeripheralDiscoveredEvent(peripheral, e.AdvertisementData, e.IsConnectable);
                    LogManager.PublicLogger.DebugFormat("BLEPeripheralManager: Peripheral named {0} added with UUID {1}.", peripheral.Name, peripheral.UUID);
                }
            }
        }

        /// <summary>
        /// Event raised when a Peripheral has been updated.
        /// </summary>
        /// <param name="sender">The sender of the event</param>
        /// <param name="e">and the message containing state update information</param>
        internal void OnPeripheralUpdated(object sender, InternalPeripheralUpdateEvent e)
        {
            // Without a peripheral UUID the update cannot be matched to any local record, so it is
            // logged and ignored.
            if (e.UpdateMessage.PeripheralUUID == null)
            {
                LogManager.PublicLogger.Error("BLEPeripheralManager: Invalid peripheral uuid received in UpdatePeripheral Event.");
                return;
            }

            // Updates for peripherals that are not in the dictionary, for example after a dispose,
            // are dropped.
            if (!Peripherals.TryGetValue(e.UpdateMessage.PeripheralUUID.ToInternalUUID(), out BLEPeripheral localPeripheral))
            {
                LogManager.PublicLogger.ErrorFormat("BLEPeripheralManager: Cannot get local peripheral to update with uuid {0}.", e.UpdateMessage.PeripheralUUID);
                return;
            }

            // Now that we could retrieve the local peripheral we need to apply the updates on it

            LogManager.InternalLogger.DebugFormat("BLEPeripheralManager: updating peripheral {0} with reason {1}", localPeripheral.UUID, e.UpdateMessage.UpdateKey);

            switch (e.UpdateMessage.UpdateKey)
            {
                case BLEPeripheralUpdateKey.StateUpdated:
                    // Updates peripheral state
                    BLEPeripheralState newState = e.UpdateMessage.Peripheral.State.BLEPeripheralStateFromRPCState();
                    // A successful update that reports Disconnected goes through
                    // SetPeripheralDisconnected. Any other new state is assigned directly and
                    // followed by a state-changed event.
                    if (e.IsErrored == false)
                    {
                        LogManager.InternalLogger.DebugFormat("BLEPeripheralManager: Peripheral state old {0} new {1}", localPeripheral.State, newState);

                        // If the new state is Disconnected we set internal property to Disconnected calling SetPeripheralDisconnected method.
                        if (newState == BLEPeripheralState.PeripheralStateDisconnected)
                        {
                            localPeripheral.SetPeripheralDisconnected();
                        }
                        else
                        {
                            localPeripheral.State = newState;

                            localPeripheral.FireOnPeripheralStateChangedEvent();
                        }
                    }
                    else
                    {
                        // An update marked as errored still applies the new state. The error text
                        // is passed along with the state-changed event.
                        LogManager.PublicLogger.Error($"Peripheral {localPeripheral.UUID} failed state update, New state: {newState}, old state: {localPeripheral.State}");
                        LogManager.InternalLogger.Error($"Peripheral {localPeripheral.UUID} failed state update: {e.ErrorMessage}, New state: {newState}, old state: {localPeripheral.State}");

                        // Finally set state of peripheral and fire event
                        localPeripheral.State = newState;
                        localPeripheral.FireOnPeripheralStateChangedEvent(e.ErrorMessage);

                    }

                    break;

                case BLEPeripheralUpdateKey.NameUpdated:
                    // Updates name
                    if (e.UpdateMessage.Peripheral == null)
                    {
                        LogManager.InternalLogger.ErrorFormat("BLEPeripheralManager: update peripheral {0} failed! No peripheral object!", localPeripheral.UUID);
                        LogManager.PublicLogger.ErrorFormat("BLEPeripheralManager: update peripheral {0} failed! No peripheral object!", localPeripheral.UUID);
                    }
                    else
                    {
                        localPeripheral.Name = e.UpdateMessage.Peripheral.Name;
                        localPeripheral.FireOnPeripheralNameChangedEvent();
                    }
                    
                    break;

                case BLEPeripheralUpdateKey.RssiUpdated:
                    // Update signal strength
                    if (e.UpdateMessage.Peripheral == null)
                    {
                        LogManager.InternalLogger.ErrorFormat("BLEPeripheralManager: update peripheral {0} failed! No peripheral object!", localPeripheral.UUID);
                        LogManager.PublicLogger.ErrorFormat("BLEPeripheralManager: update peripheral {0} failed! No peripheral object!", localPeripheral.UUID);
                    } 
                    else
                    {
                        // On error the RSSI keeps its old value. The signal event still fires and
                        // carries the error message.
                        if (!e.IsErrored)
                            localPeripheral.RSSI = e.UpdateMessage.Peripheral.Rssi;

                        localPeripheral.FireOnPeripheralSignalStrengthChangedEvent(e.ErrorMessage);
                    }
                   
                    break;
                    case BLEPeripheralUpdateKey.ServicesUpdated:
                    // Update services
                    if (e.UpdateMessage.Services == null)
                    {
                        LogManager.InternalLogger.ErrorFormat("BLEPeripheralManager: update peripheral {0} failed! No peripheral object!", localPeripheral.UUID);
                        LogManager.PublicLogger.ErrorFormat("BLEPeripheralManager: update peripheral {0} failed! No peripheral object!", localPeripheral.UUID);
                    }
                    else
                    {
                        // Services are merged only on success. The services event fires either
                        // way, carrying the error message when there is one.
                        if (!e.IsErrored)
                            localPeripheral.MergeServices(e.UpdateMessage.Services);

                        localPeripheral.FireOnPeripheralServicesUpdatedEvent(e.ErrorMessage);
                    }

                    break;

                case BLEPeripheralUpdateKey.IncludedServicesUpdated:
                    // Updates the included services
                    var service = localPeripheral.Services.FirstOrDefault(svc => svc.ID == e.UpdateMessage.ServiceUUID);

                    // An unknown service ends the whole handler with return, not break, so the
                    // final "updated" log line is skipped.
                    if (service == null)
                    {
                        LogManager.PublicLogger.ErrorFormat("OnPeripheralUpdated: cannot find updated service with id {0} of peripheral with uuid of {1} while refreshing included services", e.UpdateMessage.ServiceUUID.Uuid, e.UpdateMessage.PeripheralUUID.Uuid);
                        return;
                    }

                    // When the update succeeds, the included services are rebuilt from the RPC
                    // model and merged into the parent service. When it fails, the existing list
                    // is kept and only the event fires.
                    if (e.IsErrored == false)
                    {
                        // create a new collection for included services
                        IEnumerable<BLEService> updatedIncludedServices = e.UpdateMessage.Services.Select(s => { s.CreateBLEService(out BLEService includedService); return includedService; });
                        service.MergeIncludedServices(updatedIncludedServices.ToList());
                    }

                    service.FireOnServiceIncludedServicesUpdatedEvent(e.ErrorMessage);

                    break;
                case BLEPeripheralUpdateKey.CharacteristicsUpdated:
                    // Update characteristics
                    var peripheralSvc = localPeripheral.Services.FirstOrDefault(svc => svc.ID == e.UpdateMessage.ServiceUUID);

                    if (peripheralSvc == null)
                    {
                        LogManager.PublicLogger.ErrorFormat("OnPeripheralUpdated: cannot find updated service with id {0} of peripheral with uuid of {1} while refreshing characteristics", e.UpdateMessage.ServiceUUID.Uuid, e.UpdateMessage.PeripheralUUID.Uuid);
                        return;
                    }

                    // Characteristics are merged only on success. The list is built with ToList so
                    // each one is created exactly once before MergeCharacteristics runs.
                    if (e.IsErrored == false)
                    {
                        // create a new collection for characteristics
                        IEnumerable<BLECharacteristic> updatedCharacteristics = e.UpdateMessage.Characteristics.Select(s => {
                            LogManager.InternalLogger.DebugFormat("OnPeripheralUpdated: Creating Characteristic {0} from RPC Characteristic on Service {1}.", s.Uuid.Uuid, peripheralSvc.ID);
                            s.CreateBLECharacteristic(out BLECharacteristic characteristic);
                            return characteristic;
                        });

                        peripheralSvc.MergeCharacteristics(updatedCharacteristics.ToList());
                    }

                    peripheralSvc.FireOnServiceCharacteristicsUpdatedEvent(e.ErrorMessage);
                    
                    break;
                case BLEPeripheralUpdateKey.DescriptorsUpdated:
                    // Update descriptors

                    var currentService = localPeripheral.Services.FirstOrDefault(svc => svc.ID == e.UpdateMessage.ServiceUUID);

                    if (currentService == null)
                    {
                        LogManager.PublicLogger.ErrorFormat("OnPeripheralUpdated: cannot find updated service with id {0} of peripheral with uuid of {1} while updating descriptor", e.UpdateMessage.ServiceUUID.Uuid, e.UpdateMessage.PeripheralUUID.Uuid);
                        return;
                    }

                    // A descriptor update must name exactly one characteristic. Zero or several
                    // entries are rejected, because the descriptors are attached only to
                    // Characteristics[0].
                    if(e.UpdateMessage.Characteristics.Count != 1)
                    {
                        LogManager.PublicLogger.ErrorFormat("OnPeripheralUpdated: invalid characteristic count of update message of peripheral with uuid {1} and service uuid {0}.", e.UpdateMessage.ServiceUUID.Uuid, e.UpdateMessage.PeripheralUUID.Uuid);
                        return;
                    }

                    // The characteristic is matched by the UUID of the single characteristic in
                    // the message.
                    var characteristic = currentService.Characteristics.FirstOrDefault(chr => chr.ID == e.UpdateMessage.Characteristics[0].Uuid);

                    if (characteristic == null)
                    {
                        LogManager.PublicLogger.ErrorFormat("OnPeripheralUpdated: not found characteristic with id {2} of update message of peripheral with uuid {1} and service uuid {0}.", e.UpdateMessage.ServiceUUID.Uuid, e.UpdateMessage.PeripheralUUID.Uuid, e.UpdateMessage.Characteristics[0].Uuid.Uuid);
                        return;
                    }

                    // Descriptors are merged only on success. The descriptor event fires either
                    // way.
                    if (e.IsErrored == false)
                    {
                        // create a new collection for descriptors
                        IEnumerable<BLEDescriptor> updatedDescriptors = e.UpdateMessage.Descriptors.Select(d => { d.CreateBLEDescriptor(out BLEDescriptor descriptor); return descriptor; });
                        
                        characteristic.MergeDescriptors(updatedDescriptors.ToList());
                    }

                    characteristic.FireOnCharacteristicDescriptorUpdatedEvent(e.ErrorMessage);

                    break;
                case BLEPeripheralUpdateKey.NotificationStateChanged:
                    // Notification state change
                    var svcNotification = localPeripheral.Services.FirstOrDefault(svc => svc.ID == e.UpdateMessage.ServiceUUID);

                    if (svcNotification == null)
                    {
                        LogManager.PublicLogger.ErrorFormat("OnPeripheralUpdated: cannot find updated service with id {0} of peripheral with uuid of {1} while updating descriptor", e.UpdateMessage.ServiceUUID.Uuid, e.UpdateMessage.PeripheralUUID.Uuid);
                        return;
                    }

                    // A notification-state update, like a descriptor update, must carry exactly
                    // one characteristic, and it is looked up inside the given service.
                    if (e.UpdateMessage.Characteristics.Count != 1)
                    {
                        LogManager.PublicLogger.ErrorFormat("OnPeripheralUpdated: invalid characteristic count of update message of peripheral with uuid {1} and service uuid {0}.", e.UpdateMessage.ServiceUUID.Uuid, e.UpdateMessage.PeripheralUUID.Uuid);
                        return;
                    }

                    var chrNotification = svcNotification.Characteristics.FirstOrDefault(chr => chr.ID == e.UpdateMessage.Characteristics[0].Uuid);

                    if (chrNotification == null)
                    {
                        LogManager.PublicLogger.ErrorFormat("OnPeripheralUpdated: not found characteristic with id {2} of update message of peripheral with uuid {1} and service uuid {0}.", e.UpdateMessage.ServiceUUID.Uuid, e.UpdateMessage.PeripheralUUID.Uuid, e.UpdateMessage.Characteristics[0].Uuid.Uuid);
                        return;
                    }

                    // IsNotifying changes only on success. When the update fails, the previous
                    // notification flag stays.
                    if (e.IsErrored == false)
                    {
                        chrNotification.IsNotifying = e.UpdateMessage.Characteristics[0].IsNotifying;
                    }

                    chrNotification.FireOnCharacteristicNotificationStateChangedEvent(e.UpdateMessage.Error);

                    break;
                // Update keys that are not handled are ignored, and only the final log line runs.
                default:
                    break;
            }

            LogManager.InternalLogger.DebugFormat("BLEPeripheralManager: Peripheral ({0}) updated with reason {1}.", localPeripheral.Name, e.UpdateMessage.UpdateKey);
        }

        /// <summary>
        /// Event handler of disconnection from the remote peer.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="_"></param>
        internal async void OnUnexpectedDisconnection(object sender, EventArgs _)
        {
            // We clean all peripheral resources
            LogManager.PublicLogger.Debug("BLEPeripheralManager: Disconnection event received, disposing all peripherals");

            // Records are disposed before the scan flag and central state are reset, so by the
            // time the two events fire below, all local peripherals are already gone. This handler
            // is async void, so any exception the dispose throws is not observed by the RPC client
            // that raised the event.
            await InternalDisposePeripherals(false);

            LogManager.PublicLogger.Debug("BLEPeripheralManager: Internal dispose called.");

            // Once the peer link is lost, no remote scan can still be running. Clearing the flag
            // lets StartScanning be called again after reconnecting.
            ScanIsRunning = false;
            CentralState = BLECentralState.UnknownState;

            // Each event is invoked in its own try block, so a throwing subscriber to the
            // central-state event cannot stop the peer-disconnection event from firing.
            try
            {
                OnCentralStateUpdatedEvent?.Invoke(this, null);
            }
            catch (Exception ex)
            {
                LogManager.PublicLogger.Error("BLEPeripheralManager: Unexpected exception calling Central State Updated event.", ex);
            }

            try
            {
                OnPeerDisconnectionEvent?.Invoke(this, null);
            }
            catch (Exception ex)
            {
                LogManager.PublicLogger.Error("BLEPeripheralManager: Unexpected exception calling peer disconnection event.", ex);
            }

        }

        /// <summary>
        /// Event raised when a Characteristic value changes.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        internal void OnCharacteristicValueChanged(object sender, InternalCharacteristicValueChangedEvent e)
        {
            CharacteristicValueRequest chr = e.RequestCharacteristic;

            if (!Peripherals.TryGetValue(chr.PeripheralUUID.ToInternalUUID(), out BLEPeripheral peripheral))
            {
                LogManager.PublicLogger.Error("BLEPeripheralManager: Cannot get local peripheral with uuid " + chr.PeripheralUUID?.ToString() + " executing Characteristic Value Changed handler");
                return;
            }

            // The lookup goes peripheral, then service, then characteristic. A miss at any level
            // logs the error and drops the notification.
            var svc = peripheral.Services.FirstOrDefault(svc => svc.ID == chr.ServiceUUID);

            if (svc == null)
            {
                LogManager.PublicLogger.Error("BLEPeripheralManager: Cannot get service with uuid " + chr.ServiceUUID?.ToString() + " executing Characteristic Value Changed handler");
                return;
            }

            var characteristic = svc.Characteristics.FirstOrDefault(characteristic => characteristic.ID == chr.CharacteristicUUID);

            if (characteristic == null)
            {
                LogManager.PublicLogger.ErrorFormat("BLEPeripheralManager: Cannot get Characteristic with uuid {0} while executing Characteristic Value Changed handler", chr.CharacteristicUUID.Uuid);
                return;
            }

            // Update value after changed
            if (e.IsErrored == false)
            {
                characteristic.Value = chr.Value.ToByteArray();
            }
            else
            {
                LogManager.PublicLogger.ErrorFormat("BLEPeripheralManager: Characteristic with uuid {0} raised an error from Characteristic Value Changed handler: {1}, internal code: {2}", chr.CharacteristicUUID.Uuid, e.ErrorMessage, e.ErrorCode);
            }

            LogManager.InternalLogger.DebugFormat("BLEPeripheralManager: Just updated value of characteristic {0}. New value as B64 is {1}", chr.CharacteristicUUID.Uuid, chr.Value?.ToBase64());

            LogManager.PublicLogger.DebugFormat("BLEPeripheralManager: Firing handler of characteristic {0}", chr.CharacteristicUUID.Uuid);
            // Fire Characteristic value changed
            characteristic.FireOnCharacteristicValueChangedEvent(e.ErrorMessage, e.IsWriteResponse);

            LogManager.PublicLogger.DebugFormat("BLEPeripheralManager: Fired handler of characteristic {0}", chr.CharacteristicUUID.Uuid);
        }

        /// <summary>
        /// Event raised when a value of a Descriptor changes.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        internal void OnDescriptorValueChanged(object sender, InternalDescriptorValueChangedEvent e)
        {
            DescriptorValueRequest desc = e.RequestDescriptor;

            if (!Peripherals.TryGetValue(desc.PeripheralUUID.ToInternalUUID(), out BLEPeripheral peripheral))
            {
                LogManager.PublicLogger.Error("BLEPeripheralManager: Cannot get local peripheral with uuid " + desc.PeripheralUUID?.ToString() + " descriptor change value handler");
                return;
            }

            var svc = peripheral.Services.FirstOrDefault(svc => svc.ID == desc.ServiceUUID);

            if (svc == null)
            {
                LogManager.PublicLogger.Error("BLEPeripheralManager: Cannot get service with uuid " + desc.ServiceUUID?.ToString() + " descriptor change value handler");
                return;
            }

            var characteristic = svc.Characteristics.FirstOrDefault(characteristic => characteristic.ID == desc.CharacteristicUUID);

            if (characteristic == null)
            {
                LogManager.PublicLogger.Error("BLEPeripheralManager: Cannot get charateristic with uuid " + desc.CharacteristicUUID?.ToString() + " descriptor change value handler");
                return;
            }

            // The descriptor is found under its characteristic. A miss at any of the four levels
            // drops the change.
            var descriptor = characteristic.Descriptors.FirstOrDefault(descriptor => descriptor.ID == desc.DescriptorUUID);

            if (descriptor == null)
            {
                LogManager.PublicLogger.Error("BLEPeripheralManager: Cannot get descriptor with uuid " + desc.DescriptorUUID?.ToString() + " during descriptor change value handler");
                return;
            }

            // Update value after change
            if (e.IsErrored == false)
            {
                descriptor.Value = desc.Value.ToByteArray();
            }

            descriptor.DispatchValueChangedEvent(e.ErrorMessage);
        }

        /// <summary>
        /// Event raised when the central state of the remote peer has changed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        internal async void OnCentralStateUpdated(object sender, InternalCentralStateUpdateEvent e)
        {
            LogManager.PublicLogger.DebugFormat("BLEPeripheralManager - Central state updated event received. New state is {0}", e.NewState);

            // The raw value is cast straight to the enum, so any number the remote sends is stored
            // as is, even one with no named member.
            CentralState = (BLECentralState)e.NewState;

            // This comparison depends on the numeric order of BLECentralState. States below
            // PoweredOff dispose every record. States from PoweredOff up to, but not including,
            // PoweredOn only mark connected peripherals as disconnected and keep the records.
            // PoweredOn and above leave the peripherals untouched.
            if (CentralState < BLECentralState.PoweredOff)
            {
                LogManager.PublicLogger.Debug("BLEPeripheralManager: New central state is less than powered off: disposing all peripherals.");
                await InternalDisposePeripherals(false);
            }
            else if (CentralState < BLECentralState.PoweredOn)
            {
                LogManager.PublicLogger.Debug("BLEPeripheralManager: New central state is less than powered on: disconnecting all peripherals.");
                InternalDisconnectPeripherals();
            }

            // Subscribers are notified only after the dispose or disconnect above has finished, so
            // they see the peripherals already cleaned up. Unlike the disconnection handler, an
            // exception thrown here is not caught.
            OnCentralStateUpdatedEvent?.Invoke(this, null);
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Convert RPC peripherals objects in BLEPeripherals and add or update them in manager dictionary. After that returns the merged list.
        /// </summary>
        /// <param name="peripheralsToMerge"></param>
        /// <returns></returns>
        internal IList<IBLEPeripheral> MergePeripherals(IEnumerable<Core.RPC.Model.BLEPeripheral> peripheralsToMerge)
        {
            // Count() enumerates the sequence once just for logging, and Select below enumerates
            // it again. The input must therefore be safe to enumerate twice.
            LogManager.InternalLogger.DebugFormat("BLEPeripheralManager: Merging {0} peripherals to current discovered peripherals.", peripheralsToMerge.Count());

            var blePeripherals = peripheralsToMerge.Select(p => 
            {
                p.CreateBLEPeripheral(out BLEPeripheral newPeripheral);
                return newPeripheral;
            }).ToList();

            return MergePeripherals(blePeripherals);
        }

        /// <summary>
        /// Merge peripherals in current discovered peripherals dictionary of the manager.
        /// </summary>
        /// <param name="peripheralsToMerge"></param>
        /// <returns></returns>
        internal IList<IBLEPeripheral> MergePeripherals(List<BLEPeripheral> peripheralsToMerge)
        {
            List<IBLEPeripheral> mergedPeripherals = new List<IBLEPeripheral>();

            foreach (var peripheral in peripheralsToMerge)
            {
                // Whether the UUID is known is read before AddOrUpdate. It decides whether this
                // instance needs a manager back-reference and whether a state-change event is
                // fired afterwards. A concurrent insert between the two calls would make this
                // result stale.
                bool previousPeripheralIsKnown = Peripherals.TryGetValue(peripheral.UUID, out BLEPeripheral peripheralPreviouslyKnown);

                if (!previousPeripheralIsKnown)
                {
                    LogManager.InternalLogger.DebugFormat("BLEPeripheralManager: Previous connected peripheral with UUID {0} does not exists in manager Periperals.", peripheral.UUID);

                    // PeripheralManager is set to null on Peripheral creation by RPCClient, so we need to set the current manager instance manually
                    peripheral.PeripheralManager = this;
                }

                // When the UUID is new, the freshly built instance is stored. When it already
                // exists, the old instance is updated in place and returned, so references callers
                // already hold stay valid and see the new State, RSSI, Name and merged Services.
                BLEPeripheral mergedPeripheral = Peripherals.AddOrUpdate(peripheral.UUID, peripheral, (UUID uuid, BLEPeripheral oldPeripheral) =>
                {
                    LogManager.InternalLogger.DebugFormat("BLEPeripheralManager: Merging already existing Peripheral with UUID {0} with new coming from remote.", peripheral.UUID);
                    // This means we need only to update our local BLEPeripheral instance OR eventually add it in the previous current discovered peripherals
                    // List we need to update: State, RSSI, Name and Services
                    oldPeripheral.State = peripheral.State;
                    oldPeripheral.RSSI = peripheral.RSSI;
                    oldPeripheral.Name = peripheral.Name;

                    oldPeripheral.MergeServices(peripheral.Services);

                    return oldPeripheral;
                });

                // Only peripherals that were already known get a state-change event. Newly added
                // ones are returned to the caller without any event.
                if (previousPeripheralIsKnown)
                {
                    LogManager.InternalLogger.DebugFormat("BLEPeripheralManager: Firing peripheral state change event on Peripheral with UUID {0}.", peripheral.UUID);

                    // Now we need to advance the event that the peripheral has changed the state and that's all because we do not need to call discover services again. According to iOS native code.
                    mergedPeripheral.FireOnPeripheralStateChangedEvent();
                }

                // Finally we add the BLEPeripheral instance to the list that will be returned at the end of the process
                LogManager.InternalLogger.DebugFormat("BLEPeripheralManager: Peripheral with UUID {0} correctly merged.", peripheral.UUID);
                mergedPeripherals.Add(mergedPeripheral);
            }


            return mergedPeripherals;
        }

        /// <summary>
        /// Invoke invalidation for all peripherals
        /// </summary>
        /// <returns></returns>
        internal async Task InternalDisposePeripherals(bool deleteOnlyUnconnectedPeripherals)
        {
            // With an empty dictionary there is nothing to do. Returning early also skips the
            // concurrent loop.
            if(Peripherals.Count == 0)
            {
                LogManager.InternalLogger.DebugFormat("BLEPeripheralManager: No peripherals to dispose.");
                return;
            }

            LogManager.InternalLogger.DebugFormat("BLEPeripheralManager: Disposing all {0} peripherals.", Peripherals.Count);

            // Each peripheral is handled concurrently, with the concurrency limit equal to the
            // dictionary size, so every entry can run at once. Removing entries inside the
            // callback is allowed because ConcurrentDictionary enumeration tolerates concurrent
            // changes.
            await Peripherals.ForEachAsyncConcurrent(async peripheral =>
            {
                LogManager.InternalLogger.DebugFormat("BLEPeripheralManager: Disposing peripheral with UUID {0}.", peripheral.Key);

                // Skip connected peripherals when only unconnected ones must be disposed
                if (deleteOnlyUnconnectedPeripherals && peripheral.Value.IsConnected)
                {
                    LogManager.InternalLogger.DebugFormat("BLEPeripheralManager: Disposing peripheral with UUID {0} skipped as only unconnected needs to be disposed.", peripheral.Key);

                    return;
                }

                // Sometimes disconnection method fails and sometimes the remote bridge is closed, so provide a flag that will be used to understand the result of the disconnection call
                bool peripheralDisconnectionSucceeded = RpcClientManager.IsConnected && peripheral.Value.IsConnected;
                try
                {
                    if (peripheralDisconnectionSucceeded)
                    {
                        await peripheral.Value.Disconnect().ConfigureAwait(false);

                        // Means the exception has not been raised and the only point where we set this flag to succes, since the protocol itself does not notify us of a complete disconnection
                        peripheralDisconnectionSucceeded = true;
                    }
                }
                catch (Exception ex)
                {
                    // If the remote Disconnect throws, the entry is handled like an unreachable
                    // peripheral: its manager is detached, and it is marked disconnected locally
                    // if it still reports connected.
                    peripheralDisconnectionSucceeded = false;
                    LogManager.InternalLogger.Error($"BLEPeripheralManager: Disconnection of peripheral {peripheral.Key} failed with an exception ", ex);
                }


                if (!peripheralDisconnectionSucceeded)
                {
                    // The manager back-reference is cleared before SetPeripheralDisconnected, so
                    // the record is already detached from this manager when disconnection
                    // listeners run.
                    peripheral.Value.PeripheralManager = null;

                    // It is possible that the peripheral is disconnected yet but the invalidation process still continues because the call to IsConnected might be delayed after remote closes connection
                    if (peripheral.Value.IsConnected)
                    {
                        LogManager.InternalLogger.DebugFormat("BLEPeripheralManager: Firing disconnect event on peripheral with ID {1}. RPCManager connected? {0}", RpcClientManager.IsConnected, peripheral.Key);
                        // We notify the listeners that we add lost the connection and the peripheral was disconnected
                        peripheral.Value.SetPeripheralDisconnected();
                    }
                    else
                    {
                        LogManager.InternalLogger.DebugFormat("BLEPeripheralManager: Not firing disconnection event on peripheral: {0}. Peripheral is already disconnected.", peripheral.Key);
                    }
                }
                else
                {
                    LogManager.InternalLogger.DebugFormat("BLEPeripheralManager: Succeeded disconnection of peripheral: {0}.", peripheral.Key);
                }

                // The entry is removed whether or not the remote disconnection succeeded, so after
                // a full dispose no record is left in the dictionary.
                bool removed = Peripherals.TryRemove(peripheral.Key, out BLEPeripheral removedPeripheral);

                if (!removed)
                    LogManager.PublicLogger.WarnFormat("BLEPeripheralManager: Cannot remove Peripheral {0} from dictionary", peripheral.Key);

            }, Peripherals.Count)
                .ConfigureAwait(false);
        }

        /// <summary>
        /// Invalidate conneccted peripherals bacause connection was lost in background by the OS and can't be recovered.
        /// </summary>
        /// <returns></returns>
        internal void InternalDisconnectPeripherals()
        {
            LogManager.InternalLogger.DebugFormat("BLEPeripheralManager: Disconnecting all {0} peripherals.", Peripherals.Count);

            foreach (KeyValuePair<UUID, BLEPeripheral> peripheral in Peripherals)
            {
                // Value was already disconnected
                if (peripheral.Value.IsConnected)
                {
                    LogManager.InternalLogger.DebugFormat("BLEPeripheralManager: Firing disconnect event on peripheral with ID {1}. RPCManager connected? {0}", RpcClientManager.IsConnected, peripheral.Key);
                    // We notify the listeners that we add lost the connection and the peripheral was disconnected
                    peripheral.Value.SetPeripheralDisconnected();
                }
                else
                {
                    LogManager.InternalLogger.DebugFormat("BLEPeripheralManager: Not firing disconnection event on peripheral: {0}. Peripheral is already disconnected.", peripheral.Key);
                }
            }
        }

        /// <summary>
        /// Fire peripheral discovered event
        /// </summary>
        /// <param name="peripheral"></param>
        /// <param name="advertisementData"></param>
        /// <param name="isConnectable"></param>
        internal void FirePeripheralDiscoveredEvent(BLEPeripheral peripheral, Dictionary<string, byte[]> advertisementData, bool isConnectable)
        {
            // Fire if there's someone subscribed
            if (OnPeripheralDiscoveredEvent != null)
            {
                BLEPeripheralDiscoverEvent e = new BLEPeripheralDiscoverEvent(peripheral, advertisementData, isConnectable);
                OnPeripheralDiscoveredEvent(this, e);
            }
            else
            {
                LogManager.PublicLogger.Warn("BLEPeripheralManager: Cannot fire Peripheral update event!");
            }
        }

        #endregion

        #region Peripheral Remote Commands
        /// <summary>
        /// Connect peripheral with specified device uuid to the transport layer connected remote host (i.e. the iPhone where the remote RPC server resides).
        /// </summary>
        /// <param name="deviceUUID"></param>
        /// <param name="ct"></param>
        /// <returns></returns>
        internal Task ConnectPeripheral(UUID deviceUUID, CancellationToken ct)
        {
            // The RPC task is returned without awaiting, so this catch sees only exceptions thrown
            // before the task is created.
            try
            {
                return RpcClientManager.Connect(deviceUUID.ToSerializableUUID(), ct);
            }
            catch (Exception ex)
            {
                LogManager.PublicLogger.Error("BLEPeripheralManager: Peripheral connection failed with internal exception: " + ex.Message, ex);
                throw;
            }
        }

        /// <summary>
        /// Disconnect peripheral with specified device uuid from the transport layer connected remote host.
        /// </summary>
        /// <param name="deviceUUID"></param>
        /// <returns></returns>
        internal Task DisconnectPeripheral(UUID deviceUUID)
        {
            try
            {
                return RpcClientManager.Disconnect(deviceUUID.ToSerializableUUID());
            }
            catch (Exception ex)
            {
                LogManager.PublicLogger.Error("BLEPeripheralManager: Peripheral disconnection failed with internal exception: " + ex.Message, ex);
                throw;
            }
        }

        /// <summary>
        /// Cancel connection of the peripheral with specified device uuid from the transport layer connected remote host.
        /// </summary>
        /// <param name="deviceUUID"></param>
        /// <returns></returns>
        internal Task CancelPeripheralConnection(UUID deviceUUID)
        {
            try
            {
                return RpcClientManager.CancelPeripheralConnection(deviceUUID.ToSerializableUUID());
            }
            catch (Exception ex)
            {
                LogManager.PublicLogger.Error("BLEPeripheralManager: Peripheral cancel connection failed with internal exception: " + ex.Message, ex);
                throw;
            }
        }

        /// <summary>
        /// Discover peripheral services.
        /// </summary>
        /// <param name="peripheralID">The peripheral device uuid to search for</param>
        /// <param name="uuids">The service uuids of services to discover (if specified)</param>
        /// <returns></returns>
        internal Task DiscoverServices(UUID peripheralID, UUID[] uuids)
        {
            try
            {
                // A null UUID filter is passed on as null, which leaves the discovery unfiltered.
                // Otherwise each UUID is converted to its serializable form in the same order.
                return RpcClientManager.DiscoverServices(peripheralID.ToSerializableUUID(), uuids?.Select(u => u.ToSerializableUUID()).ToArray());
            }
            catch (Exception ex)
            {
                LogManager.PublicLogger.Error("BLEPeripheralManager: Exception raised during DiscoverServices: " + ex.Message, ex);
                throw;
            }
        }

        /// <summary>
        /// Discover included services of a service.
        /// </summary>
        /// <param name="peripheralID"></param>
        /// <param name="parentServiceID"></param>
        /// <param name="uuids"></param>
        /// <returns></returns>
        internal Task DiscoverIncludedServices(UUID peripheralID, UUID parentServiceID, UUID[] uuids)
        {
            try
            {
                // On the mockup transport, discovering included services throws here. That
                // exception is also logged again by the catch below before it is rethrown.
                if (TransportLayerType == TransportLayerType.LocalMockupTransport)
                {
                    LogManager.PublicLogger.Error("BLEPeripheralManager: Local Mockup Transport Layer does not support discovering included services. This feature is available only on Remote Transport Layers.");
                    throw new TelririaProgrammerException("Not supported on Mockup Transport layer.");
                }
                return RpcClientManager.DiscoverIncludedServices(peripheralID.ToSerializableUUID(), parentServiceID.ToSerializableUUID(), uuids?.Select(u => u.ToSerializableUUID()).ToArray());
            }
            catch (Exception ex)
            {
                LogManager.PublicLogger.Error("BLEPeripheralManager: Exception raised during DiscoverIncludedServices: " + ex.Message, ex);
                throw;
            }
        }

        /// <summary>
        /// Discover characteristics for a service user id
        /// </summary>
        /// <param name="peripheralID"></param>
        /// <param name="uuids"></param>
        /// <param name="serviceID"></param>
        /// <returns></returns>
        internal Task DiscoverCharateristicsForService(UUID peripheralID, IList<UUID> uuids, UUID serviceID)
        {
            try
            {
                return RpcClientManager.DiscoverCharateristicsForService(peripheralID.ToSerializableUUID(), serviceID.ToSerializableUUID(), uuids?.Select(u => u.ToSerializableUUID()).ToArray());
            }
            catch (Exception ex)
            {
                LogManager.PublicLogger.Error("BLEPeripheralManager: Exception raised during DiscoverCharateristicsForService: " + ex.Message, ex);
                throw;
            }

        }

        /// <summary>
        /// Write a characteristic value
        /// </summary>
        /// <param name="peripheralID"></param>
        /// <param name="serviceID"></param>
        /// <param name="characteristicID"></param>
        /// <param name="data"></param>
        /// <param name="withResponse"></param>
        /// <param name="fast"></param>
        /// <returns></returns>
        internal Task WriteCharacteristicValue(UUID peripheralID, UUID serviceID, UUID characteristicID, byte[] data, bool withResponse, bool fast)
        {
            try
            {
                // The RPC client expects withResponse before data, which is the reverse of this
                // method's parameter order.
                return RpcClientManager.WriteCharacteristicValue(peripheralID.ToSerializableUUID(), serviceID.ToSerializableUUID(), characteristicID.ToSerializableUUID(), withResponse, data, fast);
            }
            catch (Exception ex)
            {
                LogManager.PublicLogger.Error("BLEPeripheralManager: Exception raised during WriteCharacteristicValue: " + ex.Message, ex);
                throw;
            }
        }

        /// <summary>
        /// Read a specific characteristic value.
        /// </summary>
        /// <param name="peripheralID"></param>
        /// <param name="serviceID"></param>
        /// <param name="characteristicID"></param>
        /// <param name="fast"></param>
        /// <returns></returns>
        internal Task ReadCharacteristicValue(UUID peripheralID, UUID serviceID, UUID characteristicID, bool fast)
        {
            try
            {
                return RpcClientManager.ReadCharacteristicValue(peripheralID.ToSerializableUUID(), serviceID.ToSerializableUUID(), characteristicID.ToSerializableUUID(), fast);
            }
            catch (Exception ex)
            {
                LogManager.PublicLogger.Error("BLEPeripheralManager: Exception raised during ReadCharacteristicValue: " + ex.Message, ex);
                throw;
            }
        }

        /// <summary>
        /// Set notification enable on a characteristic.
        /// </summary>
        /// <param name="peripheralID"></param>
        /// <param name="serviceID"></param>
        /// <param name="characteristicID"></param>
        /// <param name="enabled"></param>
        /// <param name="fast"></param>
        /// <returns></returns>
        internal Task SetNotifyValueEnabled(UUID peripheralID, UUID serviceID, UUID characteristicID, bool enabled, bool fast)
        {
            try
            {
                return RpcClientManager.SetNotifyCharacteristicValue(peripheralID.ToSerializableUUID(), serviceID.ToSerializableUUID(), characteristicID.ToSerializableUUID(), enabled, fast);
            }
            catch (Exception ex)
            {
                LogManager.PublicLogger.Error("BLEPeripheralManager: Exception raised during SetNotifyValueEnabled: " + ex.Message, ex);
                throw;
            }
        }

        /// <summary>
        /// Read the signal strength from the peripheral.
        /// </summary>
        /// <param name="peripheralID"></param>
        /// <returns></returns>
        internal Task ReadPeripheralRSSI(UUID peripheralID)
        {
            try
            {
                return RpcClientManager.ReadPeripheralRSSI(peripheralID.ToSerializableUUID());
            }
            catch (Exception ex)
            {
                LogManager.PublicLogger.Error("BLEPeripheralManager: Exception raised during ReadPeripheralRSSI: " + ex.Message, ex);
                throw;
            }
        }

        /// <summary>
        /// Read MTU from peripheral, together with result response to the request.
        /// </summary>
        /// <param name="peripheralID"></param>
        /// <param name="withResponse"></param>
        /// <returns></returns>
        internal Task<Google.Protobuf.WellKnownTypes.Int32Value> ReadPeripheralMTU(UUID peripheralID, bool withResponse)
        {
            // Unlike the other remote commands, this call is not wrapped in a logging try block,
            // so exceptions reach the caller unlogged.
            return RpcClientManager.ReadPeripheralMTU(peripheralID.ToSerializableUUID(), withResponse);
        }

        /// <summary>
        /// Discover descriptors for a peripheral.
        /// </summary>
        /// <param name="peripheralID"></param>
        /// <param name="characteristicID"></param>
        /// <param name="serviceID"></param>
        /// <returns></returns>
        internal Task DiscoverDescriptors(UUID peripheralID, UUID characteristicID, UUID serviceID)
        {
            try
            {
                return RpcClientManager.DiscoverDescriptors(peripheralID.ToSerializableUUID(), serviceID.ToSerializableUUID(), characteristicID.ToSerializableUUID());
            }
            catch (Exception ex)
            {
                LogManager.PublicLogger.Error("BLEPeripheralManager: Exception raised during DiscoverDescriptors: " + ex.Message, ex);
                throw;
            }
        }

        /// <summary>
        /// Write a peripheral descriptor value.
        /// </summary>
        /// <param name="peripheralID"></param>
        /// <param name="serviceID"></param>
        /// <param name="characteristicID"></param>
        /// <param name="descriptorID"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        internal Task WriteDescriptorValue(UUID peripheralID, UUID serviceID, UUID characteristicID, UUID descriptorID, byte[] data)
        {
            try
            {
                return RpcClientManager.WriteDescriptorValue(peripheralID.ToSerializableUUID(), serviceID.ToSerializableUUID(), characteristicID.ToSerializableUUID(), descriptorID.ToSerializableUUID(), data);
            }
            catch (Exception ex)
            {
                LogManager.PublicLogger.Error("BLEPeripheralManager: Exception raised during WriteDescriptorValue: " + ex.Message, ex);
                throw;
            }
        }

        /// <summary>
        /// Read a peripheral descriptor value.
        /// </summary>
        /// <param name="peripheralID"></param>
        /// <param name="serviceID"></param>
        /// <param name="characteristicID"></param>
        /// <param name="descriptorID"></param>
        /// <returns></returns>
        internal Task ReadDescriptorValue(UUID peripheralID, UUID serviceID, UUID characteristicID, UUID descriptorID)
        {
            try
            {
                return RpcClientManager.ReadDescriptorValue(peripheralID.ToSerializableUUID(), serviceID.ToSerializableUUID(), characteristicID.ToSerializableUUID(), descriptorID.ToSerializableUUID());
            }
            catch (Exception ex)
            {
                LogManager.PublicLogger.Error("BLEPeripheralManager: Exception raised during ReadDescriptorValue: " + ex.Message, ex);
                throw;
            }
        }

        /// <summary>
        /// Expose the RPCManager instance used to forward calls and hold current remote host communication state.
        /// </summary>
        /// <returns></returns>
        internal APRPCClient GetRPCManager()
        {
            return RpcClientManager;
        }

        #endregion
    }
}
