using Telriria.Programmer;
using Telriria.Programmer.Core;
using Telriria.Programmer.Core.Log;
using Telriria.Programmer.Core.RPC.Model;
using Telriria.Programmer.Events;
using Google.Protobuf.WellKnownTypes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Telriria.Programmer
{
    /// <summary>
    /// BLE Peripheral Manager class
    /// </summary>
    public sealed class BLEPeripheral : IBLEPeripheral
    {
        /// <summary>
        /// The name of the peripheral. Obtained from discovery/advertising packet.
        /// </summary>
        public string Name { get; internal set; }
        /// <summary>
        /// The states of the peripheral. Connected, Disconnected
        /// </summary>
        public BLEPeripheralState State { get; internal set; } = BLEPeripheralState.PeripheralStateDisconnected;
        /// <summary>
        /// The UUID of the peripheral.
        /// </summary>
        /// <remarks>
        /// If this peripheral was never connected or discovered by the CLient Framework, the value is <class cref="UUID.Empty"/>.
        /// </remarks>
        public UUID UUID { get; internal set; }
        /// <summary>
        /// The connection state of the peripheral.
        /// </summary>
        public bool IsConnected => State == BLEPeripheralState.PeripheralStateConnected;
        /// <summary>
        /// The signal strength value of the peripheral.
        /// </summary>
        public float RSSI { get; internal set; }
        /// <summary>
        /// The services of the peripheral.
        /// </summary>
        public List<BLEService> Services { get; internal set; }
        /// <summary>BLEPeripheral
        /// The <see cref="IBLEPeripheralManager"/> that manages this peripheral.
        /// </summary>
        internal BLEPeripheralManager PeripheralManager;

        IEnumerable<IBLEService> IBLEPeripheral.Services => Services;
        /// <summary>
        /// Fires when the state of the peripheral has changed.
        /// </summary>
        public event EventHandler<BLEPeripheralErrorEventArgs> OnPeripheralStateChangedEvent;
        /// <summary>
        /// Firest when the name of a peripheral is obtained/changed.
        /// </summary>
        public event EventHandler OnPeripheralNameChangedEvent;
        /// <summary>
        /// Fires when services are updated from a discovery process.
        /// </summary>
        public event EventHandler<BLEPeripheralErrorEventArgs> OnPeripheralServicesUpdatedEvent;
        /// <summary>
        /// Fires when signal strength value of a periperal is updated.
        /// <remarks>
        /// This event has a working state only on iOS with the current version of the Telriria.Programmer framework.
        /// </remarks>
        /// </summary>
        public event EventHandler<BLEPeripheralErrorEventArgs> OnPeripheralSignalStrengthChangedEvent;

        /// <summary>
        /// Services starts empty rather than null, so the merge and the count in ToString work
        /// before any discovery.
        /// </summary>
        internal BLEPeripheral(UUID UUID)
        {
            this.UUID = UUID;
            Services = new List<BLEService>();
        }

        /// <summary>
        /// Connects to the peripheral as an asynchronous operation.
        /// </summary>
        /// <param name="cancellationToken">A token to cancel the task before the connection instruction gets sent.</param>
        /// <returns>A Task that represents the asynchronous operation to connect to the peripheral.</returns>
        /// <remarks>
        /// A connection task that's in the pending state can be canceled, regardless of whether the
        /// <paramref name="cancellationToken"/> task for the connection is canceled.
        /// </remarks>
        public Task Connect(System.Threading.CancellationToken cancellationToken = default)
        {
            // A peripheral without a manager cannot do anything, so every operation first checks
            // this and throws InvalidPeripheral.
            if (PeripheralManager == null)
            {
                LogManager.PublicLogger.ErrorFormat("BLEPeripheral: the peripheral with uuid {0} is invalid!", UUID);
                throw new TelririaProgrammerBluetoothException(BLEErrorType.InvalidPeripheral);
            }
            // An already connected peripheral returns a completed task without contacting the
            // manager, so no event is raised for this call.
            if (this.State == BLEPeripheralState.PeripheralStateConnected)
            {
                LogManager.PublicLogger.Debug("BLEPeripheral: Peripheral is already connected");
                return Task.CompletedTask;
            }
            return PeripheralManager.ConnectPeripheral(UUID, cancellationToken);
        }
        /// <summary>
        /// Disconnects from the peripheral as an asynchronous operation.
        /// </summary>
        /// <returns>A Task that represents the asynchronous operation to disconnect from the peripheral.</returns>
        public Task Disconnect()
        {
            if (PeripheralManager == null)
            {
                LogManager.PublicLogger.ErrorFormat("BLEPeripheral: the peripheral with uuid {0} is invalid!", UUID);
                throw new TelririaProgrammerBluetoothException(BLEErrorType.InvalidPeripheral);
            }
            // Any state other than connected counts as already disconnected and completes at once.
            if (this.State != BLEPeripheralState.PeripheralStateConnected)
            {
                LogManager.PublicLogger.Debug("BLEPeripheral: Peripheral is already disconnected");
                return Task.CompletedTask;
            }
            return PeripheralManager.DisconnectPeripheral(UUID);
        }
        /// <summary>
        /// Cancels the connection to the peripheral.
        /// </summary>
        /// <returns>A Task that represents the asynchronous operation to cancel the connection to the peripheral.</returns>
        public Task CancelConnection()
        {
            if (PeripheralManager == null)
            {
                LogManager.PublicLogger.ErrorFormat("BLEPeripheral: the peripheral with uuid {0} is invalid!", UUID);
                throw new TelririaProgrammerBluetoothException(BLEErrorType.InvalidPeripheral);
            }
            // Unlike Disconnect, this does not check the state and always forwards to the manager.
            return PeripheralManager.CancelPeripheralConnection(UUID);
        }

        /// <summary>
        /// Requests the list of services from the peripheral as an asynchronous operation.
        /// </summary>
        /// <param name="uuids">A list of <see cref="UUID"/>s that represent service types for discovery.</param>
        /// <returns>A Task that represents the asynchronous operation to request the services of a peripheral.</returns>
        /// <remarks>
        /// After the operation completes successfully, the internal database of the Client Framework is
        /// updated and ready for accessing objects found. Any previously collection of services is 
        /// removed from the peripheral.
        /// </remarks>
        public Task DiscoverServices(params UUID[] uuids)
        {
            if (PeripheralManager == null)
            {
                LogManager.PublicLogger.ErrorFormat("BLEPeripheral: the peripheral with uuid {0} is invalid!", UUID);
                throw new TelririaProgrammerBluetoothException(BLEErrorType.InvalidPeripheral);
            }
            // Discovery, RSSI, MTU and all value operations below require the connected state and
            // throw otherwise, instead of returning a completed task.
            if (this.State != BLEPeripheralState.PeripheralStateConnected)
            {
                LogManager.PublicLogger.Debug("BLEPeripheral: Peripheral is not connected.");
                throw new TelririaProgrammerBluetoothException(BLEErrorType.PeripheralNotConnected);
            }
            return this.PeripheralManager.DiscoverServices(UUID, uuids);
        }

        /// <summary>
        /// Reads the signal strength (RSSI) for a peripheral as an asynchronous operation.
        /// </summary>
        /// <remarks>
        /// The updated value is stored in the <see cref="RSSI"/> property and is marked as valid if the
        /// operation completes successfully. Use the <see cref="OnPeripheralSignalStrengthChangedEvent"/> event to monitor
        /// updates to the RSSI value.
        /// </remarks>
        /// <returns>A Task that represents the asynchronous operation to request the signal strength from a peripheral.</returns>
        public Task ReadSignalStrength()
        {
            if (PeripheralManager == null)
            {
                LogManager.PublicLogger.ErrorFormat("BLEPeripheral: the peripheral with uuid {0} is invalid!", UUID);
                throw new TelririaProgrammerBluetoothException(BLEErrorType.InvalidPeripheral);
            }
            if (this.State != BLEPeripheralState.PeripheralStateConnected)
            {
                LogManager.PublicLogger.Debug("BLEPeripheral: Peripheral is not connected.");
                throw new TelririaProgrammerBluetoothException(BLEErrorType.PeripheralNotConnected);
            }
            return this.PeripheralManager.ReadPeripheralRSSI(this.UUID);
        }

        /// <summary>
        /// Reads the Maximum Transfer Unit (MTU) for a peripheral as an asynchronous operation.
        /// </summary>
        /// <returns>A Task that represents the asynchronous operation that waits for the mtu value reading.</returns>
        public async Task<int> ReadMTU(bool withResponse)
        {
            if (PeripheralManager == null)
            {
                LogManager.PublicLogger.ErrorFormat("BLEPeripheral: the peripheral with uuid {0} is invalid!", UUID);
                throw new TelririaProgrammerBluetoothException(BLEErrorType.InvalidPeripheral);
            }
            if (this.State != BLEPeripheralState.PeripheralStateConnected)
            {
                LogManager.PublicLogger.Debug("BLEPeripheral: Peripheral is not connected.");
                throw new TelririaProgrammerBluetoothException(BLEErrorType.PeripheralNotConnected);
            }
            // The manager replies with a wrapped integer, and only the number inside it is
            // returned to the caller.
            Int32Value response = await this.PeripheralManager.ReadPeripheralMTU(this.UUID, withResponse).ConfigureAwait(false);
            return response.Value;
        }
        /// <summary>
        /// Shows the description of the peripheral (uuid, connection state and services) in a string.
        /// </summary>
        /// <returns>A string that describes the current peripheral connection state and services found.</returns>
        /// <remarks>For the iOS platform, devices are abstracted by UUID.</remarks>
        public override string ToString() =>
            $"[Peripheral UUID: {UUID}; " +
            $"Name: {(!string.IsNullOrEmpty(Name) ? Name : "NoName")}; " +
            $"State: {(IsConnected ? "connected" : "not connected")}; " +
            $"Services count: {Services.Count}]";

        /// <summary>
        /// Resets RSSI to 0 and drops all services, so after a disconnect a new discovery is needed
        /// before characteristics can be used again. The event is fired last, so handlers already
        /// see the cleared state.
        /// </summary>
        internal void SetPeripheralDisconnected()
        {
            LogManager.InternalLogger.DebugFormat("BLEPeripheral: setting peripheral with UUID {0} disconnected.", UUID);
            RSSI = 0;
            Services.Clear();
            State = BLEPeripheralState.PeripheralStateDisconnected;
            FireOnPeripheralStateChangedEvent(null);
        }
        internal Task DiscoverIncludedServices(BLEService service, UUID[] serviceUUIDs)
        {
            if (PeripheralManager == null)
            {
                LogManager.PublicLogger.ErrorFormat("BLEPeripheral: the peripheral with uuid {0} is invalid!", UUID);
                throw new TelririaProgrammerBluetoothException(BLEErrorType.InvalidPeripheral);
            }
            if (this.State != BLEPeripheralState.PeripheralStateConnected)
            {
                LogManager.PublicLogger.Debug("BLEPeripheral: Peripheral is not connected.");
                throw new TelririaProgrammerBluetoothException(BLEErrorType.PeripheralNotConnected);
            }
            // Uses service equality, so a service object with the same ID as a known one is
            // accepted.
            if (!this.Services.Contains(service))
            {
                LogManager.PublicLogger.Debug("BLEPeripheral: Invalid service specified when scanning for sub-services.");
                throw new TelririaProgrammerBluetoothException(BLEErrorType.InvalidService);
            }
            return this.PeripheralManager.DiscoverIncludedServices(UUID, service.ID, serviceUUIDs);
        }
        internal Task DiscoverDescriptorsForCharateristic(UUID charateristicID, UUID serviceID)
        {
            if (PeripheralManager == null)
            {
                LogManager.PublicLogger.ErrorFormat("BLEPeripheral: the peripheral with uuid {0} is invalid!", UUID);
                throw new TelririaProgrammerBluetoothException(BLEErrorType.InvalidPeripheral);
            }
            if (this.State != BLEPeripheralState.PeripheralStateConnected)
            {
                LogManager.PublicLogger.Debug("BLEPeripheral: Peripheral is not connected.");
                throw new TelririaProgrammerBluetoothException(BLEErrorType.PeripheralNotConnected);
            }
            var foundService = Services.FirstOrDefault(svc => svc.ID == serviceID);
            if (foundService == null)
            {
                LogManager.PublicLogger.Debug("BLEPeripheral: Invalid service specified when scanning for descriptors.");
                throw new TelririaProgrammerBluetoothException(BLEErrorType.InvalidService);
            }
            // An unknown characteristic reports InvalidService too, so callers cannot tell this
            // case apart from an unknown service by error type.
            if (foundService.Characteristics.FirstOrDefault(chr => chr.ID == charateristicID) == null)
            {
                LogManager.PublicLogger.Debug("BLEPeripheral: Invalid charateristic specified when scanning for descriptors.");
                throw new TelririaProgrammerBluetoothException(BLEErrorType.InvalidService);
            }
            return this.PeripheralManager.DiscoverDescriptors(UUID, charateristicID, serviceID);
        }
        internal Task DiscoverCharacteristicsForService(IList<UUID> uuids, UUID serviceID)
        {
            if (PeripheralManager == null)
            {
                LogManager.PublicLogger.ErrorFormat("BLEPeripheral: the peripheral with uuid {0} is invalid!", UUID);
                throw new TelririaProgrammerBluetoothException(BLEErrorType.InvalidPeripheral);
            }
            if (this.State != BLEPeripheralState.PeripheralStateConnected)
            {
                LogManager.PublicLogger.Debug("BLEPeripheral: Peripheral is not connected.");
                throw new TelririaProgrammerBluetoothException(BLEErrorType.PeripheralNotConnected);
            }
            if (this.Services.FirstOrDefault(service => service.ID == serviceID) == null)
            {
                LogManager.PublicLogger.Debug("BLEPeripheral: Invalid service specified when scanning for sub-services.");
                throw new TelririaProgrammerBluetoothException(BLEErrorType.InvalidService);
            }
            return this.PeripheralManager.DiscoverCharateristicsForService(UUID, uuids, serviceID);
        }
        internal Task WriteCharacteristicValue(UUID serviceID, UUID characteristicID, byte[] data, bool withResponse, bool fast = false)
        {
            if (PeripheralManager == null)
            {
                LogManager.PublicLogger.ErrorFormat("BLEPeripheral: the peripheral with uuid {0} is invalid!", UUID);
                throw new TelririaProgrammerBluetoothException(BLEErrorType.InvalidPeripheral);
            }
            if (this.State != BLEPeripheralState.PeripheralStateConnected)
            {
                LogManager.PublicLogger.Debug("BLEPeripheral: Peripheral is not connected.");
                throw new TelririaProgrammerBluetoothException(BLEErrorType.PeripheralNotConnected);
            }
            return this.PeripheralManager.WriteCharacteristicValue(UUID, serviceID, characteristicID, data, withResponse, fast);
        }
        internal Task ReadCharacteristicValue(UUID serviceID, UUID characteristicID, bool fast = false)
        {
            if (PeripheralManager == null)
            {
                LogManager.PublicLogger.ErrorFormat("BLEPeripheral: the peripheral with uuid {0} is invalid!", UUID);
                throw new TelririaProgrammerBluetoothException(BLEErrorType.InvalidPeripheral);
            }
            if (this.State != BLEPeripheralState.PeripheralStateConnected)
            {
                LogManager.PublicLogger.Debug("BLEPeripheral: Peripheral is not connected.");
                throw new TelririaProgrammerBluetoothException(BLEErrorType.PeripheralNotConnected);
            }
            return this.PeripheralManager.ReadCharacteristicValue(UUID, serviceID, characteristicID, fast);
        }
        internal Task SetNotifyValueEnabled(UUID serviceID, UUID characteristicID, bool enabled, bool fast = false)
        {
            if (PeripheralManager == null)
            {
                LogManager.PublicLogger.ErrorFormat("BLEPeripheral: the peripheral with uuid {0} is invalid!", UUID);
                throw new TelririaProgrammerBluetoothException(BLEErrorType.InvalidPeripheral);
            }
            if (this.State != BLEPeripheralState.PeripheralStateConnected)
            {
                LogManager.PublicLogger.Debug("BLEPeripheral: Peripheral is not connected.");
                throw new TelririaProgrammerBluetoothException(BLEErrorType.PeripheralNotConnected);
            }
            return this.PeripheralManager.SetNotifyValueEnabled(UUID, serviceID, characteristicID, enabled, fast);
        }

        internal Task WriteDescriptorValue(UUID serviceID, UUID characteristicID, UUID descriptorID, byte[] data)
        {
            if (PeripheralManager == null)
            {
                LogManager.PublicLogger.ErrorFormat("BLEPeripheral: the peripheral with uuid {0} is invalid!", UUID);
                throw new TelririaProgrammerBluetoothException(BLEErrorType.InvalidPeripheral);
            }
            if (this.State != BLEPeripheralState.PeripheralStateConnected)
            {
                LogManager.PublicLogger.Debug("BLEPeripheral: Peripheral is not connected.");
                throw new TelririaProgrammerBluetoothException(BLEErrorType.PeripheralNotConnected);
            }
            return this.PeripheralManager.WriteDescriptorValue(UUID, serviceID, characteristicID, descriptorID, data);
        }

        internal Task ReadDescriptorValue(UUID serviceID, UUID characteristicID, UUID descriptorID)
        {
            if (PeripheralManager == null)
            {
                LogManager.PublicLogger.ErrorFormat("BLEPeripheral: the peripheral with uuid {0} is invalid!", UUID);
                throw new TelririaProgrammerBluetoothException(BLEErrorType.InvalidPeripheral);
            }
            if (this.State != BLEPeripheralState.PeripheralStateConnected)
            {
                LogManager.PublicLogger.Debug("BLEPeripheral: Peripheral is not connected.");
                throw new TelririaProgrammerBluetoothException(BLEErrorType.PeripheralNotConnected);
            }
            return this.PeripheralManager.ReadDescriptorValue(UUID, serviceID, characteristicID, descriptorID);
        }

        /// <summary>
        /// Merge current services with the ones from the input list: matching services are updated, new services are added to the current list.
        /// </summary>
        /// <param name="servicesToMerge">New services list to merge.</param>
        internal void MergeServices(IEnumerable<Telriria.Programmer.Core.RPC.Model.BLEService> servicesToMerge)
        {
            // Creates the list if it was null, because the overload below locks on it and would
            // fail on a null reference.
            if (Services == null) Services = new List<BLEService>();
            // Each remote model is turned into a local service first, so both overloads merge
            // through the same logic.
            List<BLEService> newServices = new List<BLEService>(servicesToMerge.Select(svc => { svc.CreateBLEService(out var res); return res; }));
            MergeServices(newServices);
        }
        /// <summary>
        /// Merge current services with the ones from the input list: matching services are updated, new services are added to the current list.
        /// </summary>
        /// <param name="servicesToMerge">New services list to merge.</param>
        internal void MergeServices(List<BLEService> servicesToMerge)
        {
            // Locks the Services list itself, so other code changing it must use the same lock;
            // SetPeripheralDisconnected clears it without this lock.
            lock (Services)
            {
                LogManager.InternalLogger.DebugFormat("BLEPeripheral: Merging services of Peripheral {0}. Remote count is {1}, local count is {2} services", UUID, servicesToMerge.Count, Services.Count);
                // Iterates backwards so entries could be removed in the same pass. Local services
                // missing from the remote list are only logged and are kept.
                for (int i = Services.Count - 1; i >= 0; i--)
                {
                    BLEService currentService = Services.ElementAt(i);
                    // Matching relies on the service equality operator rather than reference
                    // identity, so remote copies match existing local service objects.
                    BLEService matchingService = servicesToMerge.Find(svc => svc == currentService);
                    if (matchingService != null)
                    {
                        LogManager.InternalLogger.DebugFormat("BLEPeripheral: Merge local service with UUID {0} with remote service.", currentService.ID);
                        currentService.MergeWithService(matchingService);
                    }
                    else
                    {
                        LogManager.InternalLogger.DebugFormat("BLEPeripheral: Service with UUID {0} not found in remote services.", currentService.ID);
                    }
                }
                // Adds only services that are not yet present, so calling the merge twice with the
                // same list does not create duplicates.
                foreach (BLEService curSvc in servicesToMerge)
                {
                    if (!Services.Exists(svc => curSvc == svc))
                    {
                        LogManager.InternalLogger.DebugFormat("BLEPeripheral: Adding new service coming from remote services with UUID {0}.", curSvc.ID);
                        // A new service is attached to this peripheral before insertion so its
                        // characteristic calls route back through this peripheral.
                        curSvc.Peripheral = this;
                        Services.Add(curSvc);
                    }
                }
            }
        }
        internal void FireOnPeripheralStateChangedEvent(ErrorMessage optionalError = null)
        {
            OnPeripheralStateChangedEvent?.Invoke(this, new BLEPeripheralErrorEventArgs(optionalError));
        }
        internal void FireOnPeripheralNameChangedEvent()
        {
            // The name change event sends null event args, so handlers must not read properties
            // from them.
            OnPeripheralNameChangedEvent?.Invoke(this, null);
        }
        internal void FireOnPeripheralServicesUpdatedEvent(ErrorMessage optionalError)
        {
            OnPeripheralServicesUpdatedEvent?.Invoke(this, new BLEPeripheralErrorEventArgs(optionalError));
        }
        internal void FireOnPeripheralSignalStrengthChangedEvent(ErrorMessage optionalError)
        {
            OnPeripheralSignalStrengthChangedEvent?.Invoke(this, new BLEPeripheralErrorEventArgs(optionalError));
        }
        /// <summary>
        /// Peripherals are equal when their UUIDs match, whatever their state or services.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            BLEPeripheral other = obj as BLEPeripheral;
            if (other == null) return false;
            return this.UUID == other.UUID;
        }

        /// <summary>
        /// Hash code follows the UUID so it stays consistent with Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return this.UUID.GetHashCode();
        }
    }
}
