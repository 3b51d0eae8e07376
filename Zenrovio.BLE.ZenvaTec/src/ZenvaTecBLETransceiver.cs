/*
 * Bridges a BLE aid transceiver API to a BLEPeripheralManager that is reached through a remote
 * peer identified by the session ID. Open initializes the manager, connects to that peer and waits
 * for the central to power on. After that, ScanForDevices and StartConnection can be used. A scan
 * merges bonded peripherals that offer the SsiShip service with unbonded ones found during a timed
 * scan, then filters them by name and Zenrovio markers. The bonded-peripheral cache is shared by
 * scans, by StartConnection, which flags bonded connections, and by ConnectToBleDeviceAsync, which
 * drops an entry when a connect fails. Close disconnects every connection and the peer, then
 * resets the per-session state.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telriria.Programmer;
using Telriria.Programmer.Core;
using Telriria.Programmer.Core.Log;
using Telriria.Programmer.Events;
using BLEInterfaces;
using Microsoft.Extensions.Logging;
using BLE.ZenvaTec.A1PExtensions;
using BLE.ZenvaTec.A1PLogger;
using Zenrovio.Hia;
using Zenrovio.Hia.Engineering;

namespace BLE.ZenvaTec
{
    public class ZenvaTecBLETransceiver : BLETransceiver
    {
        /// <summary>
        /// Backs the overridden DefaultBleScanSettings; ScanForDevices uses it when no override is
        /// passed, and SetRSSIFilterValue writes into it.
        /// </summary>
        private BleScanSettings _defaultBleScanSettings;

        /// <summary>
        /// UTC time of the last bonded-peripheral load; null forces ScanOrLoadDevicesAsync to
        /// reload, and Close resets it so the first scan after reopening always reloads.
        /// </summary>
        private DateTime? _lastLoadPeripherals = default;

        /// <summary>
        /// The first access creates the manager with the static TransportLayerType, so the
        /// transport is fixed at that moment for this instance.
        /// </summary>
        public BLEPeripheralManager PeripheralManager { get { return _peripheralManager.Value; } }

        private readonly object _connectionLock = new object();
        /// <summary>
        /// Serializes ScanForDevices, so only one scan at a time subscribes to discovery events and
        /// starts the manager's scan.
        /// </summary>
        private readonly object _scanLock = new object();
        /// <summary>
        /// Guards Open and Close against running at the same time.
        /// </summary>
        private readonly object _lockObject = new object();

        /// <summary>
        /// Bounds each wait for a manager event: PoweredOn in Open, peer disconnection in Close and
        /// the connected state in ConnectToBleDeviceAsync.
        /// </summary>
        private readonly TimeSpan _defaultTimeOut = TimeSpan.FromSeconds(5);

        /// <summary>
        /// Window in which scans reuse cached bonded peripherals; a scan 10 s after the last load
        /// reuses the cache, and one at 20 s reloads.
        /// </summary>
        private readonly TimeSpan _loadPeripheralTimeout = TimeSpan.FromSeconds(15);

        private readonly LoggerFactory _loggerFactory = new LoggerFactory();

        /// <summary>
        /// Lazy, so constructing a transceiver neither reads the transport setting nor creates a
        /// manager until PeripheralManager is first read.
        /// </summary>
        private readonly Lazy<BLEPeripheralManager> _peripheralManager = new Lazy<BLEPeripheralManager>(() => new BLEPeripheralManager(TransportLayerType));

        /// <summary>
        /// Bonded peripherals from the last load, keyed by address; scans return them without
        /// re-reading advertisements, and StartConnection marks connections to these addresses as
        /// bonded.
        /// </summary>
        private readonly ConcurrentDictionary<BLEAddress, ZenvaTecBLEDiscoveryInfo> _cachedLoadedPeripheralDiscoveryInfo = new ConcurrentDictionary<BLEAddress, ZenvaTecBLEDiscoveryInfo>();

        /// <summary>
        /// Static, so the transport chosen on first read applies to every transceiver in the
        /// process and is never recomputed.
        /// </summary>
        private static TransportLayerType? s_transportLayerType;

        public ZenvaTecBLETransceiver(BLETransceiverInfo info, BleScanSettings bleScanSettings)
            : base(info, bleScanSettings)
        {
            InitializeTelririaLogger();
        }

        public ZenvaTecBLETransceiver(BLETransceiverInfo info)
            : this(info, new BleScanSettings()) { }

        public override BleScanSettings DefaultBleScanSettings { get { return _defaultBleScanSettings; } set { _defaultBleScanSettings = value; } }

        #region Transportation Layer
        /// <summary>
        /// The ZenvaTecProgrammerEnvironment setting is lower-cased first, so "Staging" selects the
        /// staging transport, while a missing setting or any other value selects production.
        /// </summary>
        public static TransportLayerType TransportLayerType
        {
            get
            {
                if (!s_transportLayerType.HasValue)
                {
                    var targetHost = SDKAppSettings.GetAppSettingFromAnywhere("ZenvaTecProgrammerEnvironment")?.ToLowerInvariant() ?? "production";

                    switch (targetHost)
                    {
                        case "production": { s_transportLayerType = TransportLayerType.ProductionRemoteTransport; } break;
                        case "staging": { s_transportLayerType = TransportLayerType.StagingRemoteTransport; } break;
                        default: { s_transportLayerType = TransportLayerType.ProductionRemoteTransport; } break;
                    }
                }

                return s_transportLayerType.Value;
            }
        }
        #endregion

        #region Pairing Lock
        /// <summary>
        /// Created by Open and disposed and nulled by Close, so AcquirePairingLock can only be used
        /// while the transceiver is open.
        /// </summary>
        private ReaderWriterLockSlim _pairingLock;

        /// <summary>
        /// A pairing caller takes the write lock and excludes all other holders; other callers
        /// share the read lock. The call blocks until the lock is granted, and disposing the result
        /// releases the same mode.
        /// </summary>
        public IDisposable AcquirePairingLock(bool isPairing = false)
        {
            if (isPairing)
            {
                _pairingLock.EnterWriteLock();
            }
            else
            {
                _pairingLock.EnterReadLock();
            }

            return new PairingLock(_pairingLock, isPairing);
        }

        private class PairingLock : IDisposable
        {
            private ReaderWriterLockSlim _lock;
            private bool _isWriter;

            private object _lockDispose = new object();

            public PairingLock(ReaderWriterLockSlim pairingLock, bool isWriter)
            {
                _lock = pairingLock;
                _isWriter = isWriter;
            }

            /// <summary>
            /// ReaderWriterLockSlim ties a held lock to the thread that entered it, so Dispose must
            /// run on the thread that called AcquirePairingLock.
            /// </summary>
            public void Dispose()
            {
                lock (_lockDispose)
                {
                    if (_isWriter)
                        _lock?.ExitWriteLock();
                    else
                        _lock?.ExitReadLock();

                    // Clearing _lock under _lockDispose makes a second Dispose a no-op, so the
                    // lock is never released twice.
                    _lock = null;
                }
            }
        }
        #endregion

        #region Ble Transceiver Base Implementation
        public override bool IsOpen()
        {
            // Open means the manager has finished initializing and its central reports PoweredOn;
            // IsConnected returns this same check.
            return PeripheralManager.Initialized && PeripheralManager.CentralState == BLECentralState.PoweredOn;
        }

        public override void Open(CancellationToken cancellationToken = default)
        {
            // Returning early leaves the existing pairing lock, and any holders of it, in place on
            // a repeated Open.
            if (IsOpen())
            {
                LogString("{0}() called on {1} while already open", nameof(Open), _info.BLETransceiverType);
                return;
            }

            // The session ID is the peer ID passed to ConnectWithPeerID, so a blank value fails
            // before any manager work.
            if (string.IsNullOrWhiteSpace(_info.SessionId))
            {
                throw new Exception("Unable to open ZenvaTec programmer; peer ID not provided.");
            }

            lock (_lockObject)
            {
                // OpenProgrammerAsync logs its own exceptions and does not rethrow them, so the
                // pairing lock is created even after a failed open; callers should check IsOpen
                // afterwards.
                OpenProgrammerAsync(cancellationToken).AwaitSynchronously();
                _pairingLock = new ReaderWriterLockSlim();
            }
        }

        private async Task OpenProgrammerAsync(CancellationToken cancellationToken)
        {
            // RunContinuationsAsynchronously keeps the awaiting open code from running inline on
            // the thread that raises the central-state event.
            var tcs = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);

            void onCentralStateUpdated(object sender, EventArgs e)
            {
                var currentCentralState = PeripheralManager.CentralState;

                LogString("Peripheral manager central state updated to: {0}", currentCentralState.ToString());

                if (PeripheralManager.CentralState == BLECentralState.PoweredOn)
                {
                    tcs.TrySetResult(true);
                }
            }

            // Subscribing before InitializeManager and ConnectWithPeerID means a PoweredOn raised
            // during either call still completes tcs.
            PeripheralManager.OnCentralStateUpdatedEvent += onCentralStateUpdated;

            try
            {
                LogString("{0}() called on {1}", nameof(OpenProgrammerAsync), _info.BLETransceiverType);

                await PeripheralManager.InitializeManager().ConfigureAwait(false);

                // If initialization did not finish, neither the peer connect nor the wait happens,
                // and IsOpen stays false.
                if (PeripheralManager.Initialized)
                {
                    await PeripheralManager.ConnectWithPeerID(_info.SessionId, cancellationToken).ConfigureAwait(false);

                    // Waits up to 5 s for PoweredOn; a timeout or a cancellation surfaces as an
                    // exception, which is caught and logged below.
                    await tcs.Task.WithTimeout(cancellationToken, _defaultTimeOut).ConfigureAwait(false);
                }

                LogString("Peripheral manager successfully connected with peer id: {0}", _info.SessionId);
            }
            catch(Exception e)
            {
                LogString("{0}() - Exception received while trying to open programmer {1}: {2}", nameof(Open), _info.BLETransceiverType, e);
            }
            finally
            {
                // Unsubscribing in finally stops this call's handler from reacting to later state
                // changes.
                PeripheralManager.OnCentralStateUpdatedEvent -= onCentralStateUpdated;
            }
        }

        public override void Close()
        {
            LogString("{0}() called on {1}", nameof(Close), _info.BLETransceiverType);

            lock (_lockObject)
            {
                // Connections are disconnected and the peer dropped only while the central is
                // powered on, because IsConnected is the same check as IsOpen.
                if (IsConnected())
                {
                    // Iterates over a snapshot because the loop removes items from Connections; a
                    // failed Disconnect is logged, and the connection is still removed.
                    foreach (var connection in Connections.ToList())
                    {
                        try
                        {
                            connection.Disconnect();
                        }
                        catch (Exception e)
                        {
                            LogString("Exception while disconnecting aid {0} during {1} transceiver close. {2}", connection.Address, _info.BLETransceiverType, e);
                        }

                        Connections.Remove(connection);
                    }
                    CloseProgrammerAsync().AwaitSynchronously();
                }
            }

            // Runs outside the open check, so the list, the load time and the pairing lock are
            // reset even when the transceiver was not open. Every pairing lock must be released
            // first, because ReaderWriterLockSlim.Dispose throws while the lock is held.
            Connections.Clear();
            _lastLoadPeripherals = default;
            _pairingLock?.Dispose();
            _pairingLock = null;
        }

        private async Task CloseProgrammerAsync()
        {
            var tcs = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);

            void onPeerDisconnected(object sender, EventArgs e)
            {
                LogString("Peripheral manager successfully disconnected from peer");
                tcs.TrySetResult(true);
            }

            // Subscribed before DisconnectFromPeer, so a disconnection event raised inside that
            // call still completes tcs.
            PeripheralManager.OnPeerDisconnectionEvent += onPeerDisconnected;

            try
            {
                if (PeripheralManager != null && IsConnected())
                {
                    await PeripheralManager.DisconnectFromPeer().ConfigureAwait(false);

                    // Waits up to 5 s for the event; a timeout is logged and swallowed, so Close
                    // finishes the reset either way.
                    await tcs.Task.WithTimeout(_defaultTimeOut).ConfigureAwait(false);
                }
            }
            catch (Exception e)
            {
                LogString("{0}() - Exception : {1}", nameof(Close), e);
            }
            finally
            {
                PeripheralManager.OnPeerDisconnectionEvent -= onPeerDisconnected;
            }
        }

        public override bool IsConnected()
        {
            return IsOpen();
        }

        public override Version GetFirmwareVersion()
        {
            return null;
        }

        public override int GetMaxAllowedConnections()
        {
            return Globals.MaximumNumberOfConcurrentBLEConnections;
        }

        public override void SetRSSIFilterValue(int rssiFilterValue)
        {
            // Changes the shared default settings object, so every later scan without an override
            // uses the new threshold.
            DefaultBleScanSettings.RssiFilterThreshold = rssiFilterValue;
        }

        public override IEnumerable<IBleDiscoveryInfo> ScanForDevices(BleScanSettings bleScanSettingsOverride = null)
        {
            BLELogging.LogString("{0} called.", nameof(ScanForDevices));

            var lclBleScanSettings = bleScanSettingsOverride ?? DefaultBleScanSettings;

            // While any connection is in a fitting, no scan runs and an empty list comes back.
            if (IsActiveFitting())
            {
                BLELogging.LogString("Attempting to discover aids while already in a fitting. Returning empty list.", true);
                return new List<IBleDiscoveryInfo>();
            }

            var retVal = new List<ZenvaTecBLEDiscoveryInfo>();

            lock (_scanLock)
            {
                try
                {
                    // When not open, the scan lock is still taken, but nothing is scanned and the
                    // result is an empty list.
                    if (IsOpen())
                    {
                        var devicesFound = ScanOrLoadDevicesAsync(lclBleScanSettings).AwaitSynchronously();

                        foreach (var device in devicesFound)
                        {
                            // Peripherals with a blank name are dropped, bonded ones included.
                            if (!string.IsNullOrWhiteSpace(device.BLEPeripheral.Name))
                            {
                                // Bonded peripherals skip the Zenrovio checks; their advertisement
                                // list holds only the injected manufacturer entry.
                                if (device.IsLoadedPeripheral)
                                {
                                    retVal.Add(device);
                                    continue;
                                }
                                
                                // With IncludeOnlyZenrovioDevices off, nothing unbonded is added at
                                // all, so only loaded peripherals come back.
                                if (lclBleScanSettings.IncludeOnlyZenrovioDevices)
                                {
                                    // Only the first manufacturer-specific entry and the first
                                    // complete 16-bit UUID list are inspected.
                                    var zenrovioManufacturerData = device.Advertisements.Where(ad => ad.AdvertismentDataType.Equals(AdvertismentDataType.ManufacturerSpecificData))?.FirstOrDefault();
                                    var serviceUuidData = device.Advertisements.Where(ad => ad.AdvertismentDataType.Equals(AdvertismentDataType.CompleteUuid16))?.FirstOrDefault()?.RawValue.ToArray();
                                    IEnumerable<UUID> serviceUUIDs = null;
                                    if (serviceUuidData != null)
                                    {
                                        serviceUUIDs = new BLEAdvertisementUUIDList(serviceUuidData).Uuids;
                                    }

                                    // A device qualifies if its manufacturer data starts with the
                                    // same two bytes injected for bonded peripherals, or if its
                                    // UUID list contains the SsiShip service. For example,
                                    // manufacturer data BA 00 07 passes on the first test alone.
                                    if ((zenrovioManufacturerData != null && (zenrovioManufacturerData.RawValue.Take(2).SequenceEqual(new byte[] { 0xBA, 0x00 }))) ||
                                        (serviceUUIDs != null && serviceUUIDs.Contains(ZenvaTecUUIDs.SsiShipService)))
                                    {
                                        retVal.Add(device);
                                        continue;
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    // Scan errors are logged here and passed on to the caller.
                    LogString("Exception caught while scanning for devices: {0}", e);
                    throw e;
                }

                LogString("{0} found {1} BLE device(s).", nameof(ScanForDevices), retVal.Count);
                return retVal;
            }
        }

        /// <summary>
        /// Returns one entry per address: bonded peripherals, freshly loaded or cached, plus
        /// unbonded peripherals discovered during a timed scan.
        /// </summary>
        private async Task<List<ZenvaTecBLEDiscoveryInfo>> ScanOrLoadDevicesAsync(BleScanSettings bleScanSettings)
        {
            var devicesFound = new ConcurrentDictionary<BLEAddress, ZenvaTecBLEDiscoveryInfo>();

            void onPeripheralDiscovered(object sender, BLEPeripheralDiscoverEvent e)
            {
                // With filtering on and a threshold of -70, a peripheral at -80 is ignored and one
                // at -60 is kept; bonded peripherals added below bypass this filter.
                if (bleScanSettings.PerformRssiFiltering && e.Peripheral.RSSI < bleScanSettings.RssiFilterThreshold)
                    return;

                // The first sighting of an address wins; later advertisements for it are ignored.
                if (devicesFound.ContainsKey(e.Peripheral.GetFakeAddress()))
                    return;

                // Addresses in the bonded cache keep their bonded discovery info and are not
                // replaced by info built from advertisements.
                if (_cachedLoadedPeripheralDiscoveryInfo.ContainsKey(e.Peripheral.GetFakeAddress()))
                {
                    LogString($"Scan picked up bonded device with key {e.Peripheral.GetFakeAddress()}");
                    return;
                }


                LogString($"Discovered device with key {e.Peripheral.GetFakeAddress()} and RSSI {e.Peripheral.RSSI} (IsBonded = {false})");
                devicesFound[e.Peripheral.GetFakeAddress()] = new ZenvaTecBLEDiscoveryInfo(e.Peripheral, e.AdvertisementData, e.IsConnectable);
            }

            // A scan that is already running makes this call throw before any handler is attached.
            if (PeripheralManager.ScanIsRunning)
            {
                // This shouldn't happen, but if it does we should find out why
                throw new Exception("This shouldn't be happening...scan should have stopped");
            }

            // Subscribed before the bonded load and StartScanning, so discoveries from the very
            // start of the scan are captured.
            PeripheralManager.OnPeripheralDiscoveredEvent += onPeripheralDiscovered;

            try
            {
                // Reloads when nothing has been loaded yet or more than 15 s have passed; the load
                // time is recorded only after the load returns.
                if (_lastLoadPeripherals == null || (DateTime.UtcNow - _lastLoadPeripherals) > _loadPeripheralTimeout)
                {
                    var ssiShipPeripherals = await PeripheralManager.LoadAndRetrieveConnectedPeripherals(ZenvaTecUUIDs.SsiShipService).ConfigureAwait(false);
                    _lastLoadPeripherals = DateTime.UtcNow;

                    // Cleared before refilling, so peripherals missing from this load drop out of
                    // the cache.
                    _cachedLoadedPeripheralDiscoveryInfo.Clear();
                    foreach(var peripheral in ssiShipPeripherals)
                    {
                        var discoveryInfo = new ZenvaTecBLEDiscoveryInfo(peripheral);

                        _cachedLoadedPeripheralDiscoveryInfo[peripheral.GetFakeAddress()] = discoveryInfo;
                        devicesFound[peripheral.GetFakeAddress()] = discoveryInfo;

                        LogString($"Discovered device with key {discoveryInfo.Address} and RSSI {discoveryInfo.BLEPeripheral.RSSI} (IsBonded = {true})");
                    }
                }
                else
                {
                    // Inside the window, the cached bonded entries are copied into the results
                    // under their Address keys.
                    _cachedLoadedPeripheralDiscoveryInfo.Values.ToList().ForEach(d => devicesFound[d.Address] = d);
                }

                await PeripheralManager.StartScanning().ConfigureAwait(false);

                // The scan lasts ScanDurationInMilliseconds, and the synchronous ScanForDevices
                // blocks for that whole time.
                await Task.Delay(bleScanSettings.ScanDurationInMilliseconds).ConfigureAwait(false);

                await PeripheralManager.StopScanning().ConfigureAwait(false);
            }
            catch (Exception e)
            {
                LogString("Exception caught while scanning for devices: {0}", e);
                throw e;
            }
            finally
            {
                // Unsubscribed in finally, so this scan's handler never sees discoveries from
                // later scans.
                PeripheralManager.OnPeripheralDiscoveredEvent -= onPeripheralDiscovered;
            }

            return devicesFound.Values.ToList();
        }

        [Obsolete]
        public override List<BLEInterfaces.BLEDiscoveryInfo> DiscoverDevices(bool performRSSIFiltering, int durationMs = 2000, bool returnOnFirstFound = false,
            List<String> deviceAddressFilter = null)
        {
            throw new NotImplementedException();
        }

        public override BLEAidConnection StartConnection(BLEAddress address, BLEConnectionSettings connectionSettings, bool autoRecoveryEnabled, bool needsSecurity = true, bool connectForDiscovery = false, Side side = Side.Both)
        {
            // Connections are matched by the string form of the address, so an existing object for
            // the aid is reused instead of duplicated.
            var bleDeviceConnection = (ZenvaTecBLEAidConnection)_connections.FirstOrDefault(c => c.Address.ToString() == address.ToString());

            bool isNew = false;

            // Only create a new connection object if one doesn't exist for this aid
            if (bleDeviceConnection == null)
            {
                LogString("Creating new ble aid connection for address {0}...", address);
                // The last argument marks the connection as bonded when the address came from the
                // cached bonded load.
                bleDeviceConnection = new ZenvaTecBLEAidConnection(this, address, connectionSettings, autoRecoveryEnabled, side, _cachedLoadedPeripheralDiscoveryInfo.ContainsKey(address));
                isNew = true;
            }
            else
            {
                LogString("Connection object already found for address {0}...", address);
                // A connection that is in a fitting refuses discovery connects by returning null;
                // other requests go on to reuse it.
                if (bleDeviceConnection.ConnectedForFitting)
                {
                    if (connectForDiscovery)
                    {
                        LogString("Ignoring connect request for discovery on {0} as its already in a fitting", address);
                        return null;
                    }
                }
            }

            // An object that is already connected is returned as it is, without reconnecting or
            // being added again.
            if (!bleDeviceConnection.IsConnected())
            {
                LogString("Attempting to start a ble device connection on address {0}", address);

                try
                {
                    // Connect failures are logged, not thrown; the object is still returned and,
                    // if new, still added to the list, so callers should check IsConnected.
                    bleDeviceConnection.Connect(needsSecurity, connectForDiscovery);
                }
                catch (Exception e)
                {
                    LogString("Exception thrown during connect call to ble device {0}: {1}", address, e);
                }

                // New connections join _connections only after their first connect attempt, so
                // IsActiveFitting does not see them before then.
                if (isNew)
                {
                    LogString("Adding ble device {0} to the connections list.", address);
                    _connections.Add(bleDeviceConnection);
                }
            }

            return bleDeviceConnection;
        }

        public override void StopConnection(BLEAidConnection connection)
        {
            // A closed programmer is only logged; the connection is still removed or disposed
            // below.
            if (!IsOpen())
            {
                LogString("Attempting to stop ble device {0} connection when programmer is not open.", connection?.Address);
            }

            // update the list
            if (connection != null)
            {
                // A tracked connection is removed and then disconnected; an untracked one is
                // disposed instead, which requires it to be a ZenvaTecBLEAidConnection.
                if (_connections.Remove(connection))
                {
                    try
                    {
                        connection.Disconnect();
                    }
                    catch (Exception e)
                    {
                        LogString("Exception while trying to StopConnection on address {0}: {1}", connection.Address, e);
                    }
                }
                else
                {
                    ((ZenvaTecBLEAidConnection)connection).Dispose();
                }
            }
        }

        public override void SetTxPower(short powerLevel)
        {
            throw new NotImplementedException();
        }

        public override byte[] SendData(byte[] data)
        {
            throw new NotImplementedException();
        }
        #endregion

        #region Internal Business Logic
        /// <summary>
        /// True when any tracked connection is connected for a fitting; scans and discovery
        /// connects are refused while this holds.
        /// </summary>
        internal bool IsActiveFitting()
        {
            return _connections.Any(c => c.ConnectedForFitting);
        }

        /// <summary>
        /// Failures and timeouts are logged, not thrown, and they drop the peripheral from the
        /// bonded cache, so scans inside the current load window leave it out.
        /// </summary>
        internal async Task ConnectToBleDeviceAsync(IBLEPeripheral blePeripheral, CancellationToken cancellationToken = default)
        {
            var tcs = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);

            // An error faults tcs; state changes that report connecting are ignored; any other
            // change completes tcs once the peripheral reports connected.
            EventHandler<BLEPeripheralErrorEventArgs> onPeripheralStateChanged = (object sender, BLEPeripheralErrorEventArgs e) =>
            {
                if (e.Error != null)
                {
                    Console.WriteLine($"Error: {e.Error}, {e.InternalErrorCode}, {e.InternalErrorMessage}");
                    tcs.SetException(new ApplicationException($"Generated an error while connecting to BLEPeripheral {blePeripheral.Name}: {e.Error}"));
                    return; // no use continuing
                }

                if(blePeripheral.State == BLEPeripheralState.PeripheralStateConnecting)
                {
                    return; // no use continuing
                }

                if (blePeripheral.IsConnected)
                {
                    tcs.TrySetResult(true);
                }
            };

            // Subscribed before Connect, so a state change raised inside that call still reaches
            // tcs.
            blePeripheral.OnPeripheralStateChangedEvent += onPeripheralStateChanged;

            try
            {
                // A peripheral that is already connected returns at once, without waiting.
                if (blePeripheral != null && !blePeripheral.IsConnected)
                {
                    await blePeripheral.Connect(cancellationToken).ConfigureAwait(false);
                    await tcs.Task.WithTimeout(_defaultTimeOut).ConfigureAwait(false);
                }
            }
            catch(Exception e)
            {
                LogString("{0} for aid {1} threw exception: {2}", nameof(ConnectToBleDeviceAsync), blePeripheral.Name, e);
                _cachedLoadedPeripheralDiscoveryInfo.TryRemove(blePeripheral.GetFakeAddress(), out ZenvaTecBLEDiscoveryInfo junkToss);
            }
            finally
            {
                blePeripheral.OnPeripheralStateChangedEvent -= onPeripheralStateChanged;
            }
        }

        /// <summary>
        /// Formats with the invariant culture even when logging is off, prefixes the class name
        /// only in the logged text, and returns the message without that prefix.
        /// </summary>
        private string LogString(string format, params object[] parameters)
        {
            var message = string.Format(CultureInfo.InvariantCulture, format, parameters);

            if (BLELogging.Enabled)
            {
                BLELogging.LogString(string.Format(CultureInfo.InvariantCulture, "{0}: {1}", nameof(ZenvaTecBLETransceiver), message), true);
            }

            return message;
        }

        /// <summary>
        /// Called from the constructor; each transceiver adds an A1PLoggerProvider to its own
        /// factory and hands that factory to LogManager.
        /// </summary>
        private void InitializeTelririaLogger()
        {
            _loggerFactory.AddProvider(new A1PLoggerProvider());
            LogManager.SetLogFactory(_loggerFactory, true);
        }
        #endregion
    }
}
