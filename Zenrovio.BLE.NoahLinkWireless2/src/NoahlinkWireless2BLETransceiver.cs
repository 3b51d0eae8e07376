/*
 * Drives a USB-attached BLE programmer dongle as a transceiver for aids. It finds the dongle by
 * serial number, opens and initializes it, scans for nearby aids, and opens and tracks aid
 * connections. It also drives the dongle's left and right LEDs from fitting progress. Open must
 * succeed before scans and connects do anything, while Close or a USB disconnect tears the device
 * down and clears the cached enumeration so the next Open starts fresh. _lockObject guards the
 * device lifecycle and LED requests, _connectionLock keeps scans and connection attempts from
 * overlapping, and per-side fitting state fields decide which LED pattern each fitting event
 * posts.
 */
using BLEInterfaces;
using Nibelung2.CPD;
using Nibelung2.CPD.Device;
using Nibelung2.Domain;
using Nibelung2.Domain.DataTypes;
using Nibelung2.GATT;
using Nibelung2.Logging;
using Nibelung2.Noahlink;
using Zenrovio.Hia;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using BLE.NoahLinkWireless2;

namespace BLE.NoahLinkWireless2
{
    public class NoahlinkWireless2BLETransceiver : BLETransceiver
    {
        /// <summary>
        /// Scans drop devices whose RSSI is below this value when filtering is on: -70 is dropped,
        /// while -62 and -50 are kept.
        /// </summary>
        private const int DEFAULT_RSSI_FILTER = -62;
        /// <summary>
        /// Timeout in milliseconds for the token sources used by the device-info queries below:
        /// firmware version, serial number and capability check.
        /// </summary>
        private const int DEFUALT_CANCELLATION_DELAY = 2000;

        /// <summary>
        /// Passed to the dongle's connection policy as the number of high-priority links, and also
        /// reported by GetMaxAllowedConnections, so the two values stay equal.
        /// </summary>
        private const int HIGH_PRIORITY_CONNECTIONS = 2;
        private const int LOW_PRIORITY_CONNECTIONS = 0;
        private const float MAX_CONNECTION_INTERVAL_MS = 15;

        /// <summary>
        /// Set only after the dongle has been given its identity key in Open; IsOpen needs both
        /// this flag and a non-null _cpDevice.
        /// </summary>
        private bool _deviceInitialized;
        private BleScanSettings _defaultBleScanSettings;
        private CPDevice _cpDevice;
        /// <summary>
        /// Cached enumeration handle matched by serial number. It is disposed and cleared on Close,
        /// on USB disconnect or on a failed Open, so the next lookup enumerates again.
        /// </summary>
        private IEnumeratedDevice _enumeratedDevice;

        /// <summary>
        /// Serializes scans and aid connection attempts against each other.
        /// </summary>
        private readonly object _connectionLock = new object();
        /// <summary>
        /// Guards dongle open, close and disconnect handling as well as LED requests. Monitor locks
        /// are re-entrant, so the USB-disconnect handler can call SetLedPattern while already
        /// holding this lock.
        /// </summary>
        private readonly object _lockObject = new object();
        /// <summary>
        /// Cancelled and replaced on Open, cancelled on Close and USB disconnect; the scan start
        /// uses its token.
        /// </summary>
        private CancellationTokenSource _transceiverCancellationTokenSource = new CancellationTokenSource();
        /// <summary>
        /// Handed to LogManager on each Open, and replaced by a fresh instance in Close after the
        /// old one is disposed.
        /// </summary>
        private MicrosoftLoggerFactory _noahlinkWireless2LoggerFactory = new MicrosoftLoggerFactory(new NoahlinkWireless2LoggerFactory());

        /// <summary>
        /// Per-side fitting progress, read by OnEnterFitting to decide whether the opposite side
        /// should be dropped out of discovery.
        /// </summary>
        private FittingState _leftSideFittingState;
        private FittingState _rightSideFittingState;
        private NoahlinkWireless2AsynchronousLedControl _ledControlWorker;

        /// <summary>
        /// HasRequiredCapabilities compares the dongle's firmware against this value: 2.9 fails,
        /// while 3.0 and 3.1 pass.
        /// </summary>
        public static Version LowestSupportedVersion = new Version(3, 0);

        /// <summary>
        /// The base class receives its own settings object with the same threshold and filtering
        /// flag; DefaultBleScanSettings builds a separate instance lazily.
        /// </summary>
        public NoahlinkWireless2BLETransceiver(BLETransceiverInfo info) : base(info, new BleScanSettings() { RssiFilterThreshold = DEFAULT_RSSI_FILTER, PerformRssiFiltering = true })
        {
            
        }

        /// <summary>
        /// Returns the cached handle if it still reports valid info. Otherwise it enumerates
        /// attached dongles, keeps the first whose serial matches _info, disposes the rest, and
        /// throws TransceiverNotRespondingException when none match. Each async info query blocks
        /// the caller.
        /// </summary>
        private IEnumeratedDevice GetEnumeratedDevice(CancellationToken cancellationToken)
        {
            // A handle whose info now reports invalid is dropped so the search below runs again; a
            // null info result leaves the cache in place.
            if (_enumeratedDevice?.DeviceInfoAsync(cancellationToken).AwaitSynchronously()?.IsInvalid == true)
                _enumeratedDevice = null;

            if (_enumeratedDevice == null)
            {
                using (var detector = new NoahlinkWireless2HardwareDetector())
                {
                    var enumeratedDevices = detector.GetEnumeratedDevices(cancellationToken);
                    try
                    {
                        _enumeratedDevice = enumeratedDevices
                            .FirstOrDefault(d => (d != null
                                                 && d.DeviceInfoAsync(cancellationToken).AwaitSynchronously()?.SerialNumber == _info?.SerialNumber));
                    }
                    finally
                    {
                        // Every handle that was not chosen is disposed, even when matching threw.
                        // Disposal errors are ignored so one bad handle does not stop the loop.
                        foreach (var device in enumeratedDevices)
                        {
                            try
                            {
                                if (_enumeratedDevice != device)
                                    device?.Dispose();
                            }
                            catch
                            {
                            }
                        }
                    }
                }
                if (_enumeratedDevice == null)
                    throw new TransceiverNotRespondingException("Noahlink Wirless with serial number {0} is not available", _info?.SerialNumber);
            }

            return _enumeratedDevice;
        }

        /// <summary>
        /// Does nothing before Open has initialized the dongle, and worker errors are swallowed so
        /// callers never see them.
        /// </summary>
        public void PauseLedControl()
        {
            lock (_lockObject)
            {
                if (_deviceInitialized)
                {
                    try
                    {
                        _ledControlWorker?.PauseLedStateModificationsAndWaitUntilAcknowledged();
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Counterpart to PauseLedControl, with the same initialization guard and the same error
        /// swallowing.
        /// </summary>
        public void ResumeLedControl()
        {
            lock (_lockObject)
            {
                if (_deviceInitialized)
                {
                    try
                    {
                        _ledControlWorker?.ResumeLedStateModifications();
                    }
                    catch
                    {
                    }
                }
            }
        }

        public override BleScanSettings DefaultBleScanSettings
        {
            get
            {
                // Created on first read with the same defaults the constructor passes to the base
                // class.
                if (_defaultBleScanSettings == null)
                    _defaultBleScanSettings = new BleScanSettings
                    {
                        RssiFilterThreshold = DEFAULT_RSSI_FILTER,
                        PerformRssiFiltering = true
                    };

                return _defaultBleScanSettings;
            }
            set
            {
                // Null is ignored, so the getter never has to rebuild the settings from a cleared
                // field.
                if (value != null && value != _defaultBleScanSettings)
                    _defaultBleScanSettings = value;
            }
        }

        // Determines if underlying hardware device is attached to the system and has been initialized.
        public override bool IsOpen()
        {
            return (_cpDevice != null && _deviceInitialized);
        }

        // Opens NoahlinkWirelessBLETransceiver
        public override void Open(CancellationToken cancellationToken = default(CancellationToken))
        {
            LogString("{0}() called on serial number {1}", nameof(Open), _info.SerialNumber);

            lock (_lockObject)
            {
                // Failures inside this block are logged and only reset _deviceInitialized. Open
                // does not throw for them, so callers must check IsOpen afterwards.
                try
                {
                    
                    // Reopens when the dongle was never created, or was created but not
                    // initialized; in the second case the existing _cpDevice is reused and only
                    // re-initialized.
                    if (_cpDevice == null || !_deviceInitialized)
                    {
                        // Cancels the previous token so anything still waiting on it stops, then
                        // starts a fresh source for this session.
                        _transceiverCancellationTokenSource?.Cancel();
                        _transceiverCancellationTokenSource?.Dispose();
                        _transceiverCancellationTokenSource = new CancellationTokenSource();

                        LogString("{0}() -  Attempting open programmer {1} procedure...", nameof(Open), _info.SerialNumber);

                        if (_cpDevice == null)
                        {
                            IEnumeratedDevice myEnumeratedDevice = null;
                            try
                            {
                                myEnumeratedDevice = GetEnumeratedDevice(cancellationToken);
                                // The handle can exist while another process holds the dongle;
                                // that case becomes a TransceiverNotRespondingException.
                                if (myEnumeratedDevice.IsAvailableAsync(cancellationToken).AwaitSynchronously())
                                {
                                    _cpDevice = CPDevice.CreateAsync(myEnumeratedDevice).AwaitSynchronously();
                                }
                                else
                                    throw new TransceiverNotRespondingException(
                                        "Noahlink Wireless with serial number {0} is in use by another process.",
                                        _info.SerialNumber);
                            }
                            catch
                            {
                                // Clears the cache on any failure so the next Open enumerates
                                // again instead of reusing a handle that just failed.
                                myEnumeratedDevice?.Dispose();
                                _enumeratedDevice = null;
                                throw;
                            }
                        }

                        if (!string.IsNullOrEmpty(_info?.SerialNumber))
                        {
                            // derive a 16 byte identity from the serial: SHA-256 of the serial with its two halves XORed together
                            using (var sha256 = SHA256.Create())
                            {
                                // The 32-byte hash is folded: byte i becomes byte i XOR byte i+16
                                // for i from 0 to 15, and the first 16 bytes are kept. The same
                                // serial therefore yields the same key on every Open.
                                var irk = sha256.ComputeHash(Encoding.ASCII.GetBytes(_info.SerialNumber));

                                int halfHash = 16;
                                for (int i = 0; i < halfHash; i++)
                                {
                                    irk[i] ^= irk[i + halfHash];
                                }

                                _cpDevice.InitializeAsync(irk.Take(halfHash).ToArray()).AwaitSynchronously();
                            }
                        }
                        else
                        {
                            // Without a serial a random key is generated, so the identity differs
                            // on each Open.
                            LogString($"SerialNumber property is not set on the BLETransceiverInfo instance stored by the NoahLinkWirelessBLETransceiver instance, using random IRK.");
                            _cpDevice.InitializeAsync(SecurityHelpers.GenerateIrk()).AwaitSynchronously();
                        }

                        // Marked initialized before the policy and PHY calls run; if either
                        // throws, the catch below resets the flag.
                        _deviceInitialized = true;

                        // Asks for two high-priority links, no low-priority links, and a
                        // connection interval of at most 15 ms.
                        _cpDevice.SetConnectionPolicyAsync(HIGH_PRIORITY_CONNECTIONS, LOW_PRIORITY_CONNECTIONS, MAX_CONNECTION_INTERVAL_MS).AwaitSynchronously();
                        // Prefers the 2M PHY in both directions for links the dongle makes.
                        _cpDevice.LeSetDefaultPhyAsync(Nibelung2.Communication.Base.HCI.LeAllPhys.AllPhysAsTransmitPreference, Nibelung2.Communication.Base.HCI.LeTxPhys.Le2MPhyPreferred, Nibelung2.Communication.Base.HCI.LeRxPhys.Le2MPhyPreferred).AwaitSynchronously();

                        // An unplug tears the device down through CpDevice_OnUSBDisconnect.
                        _cpDevice.OnUSBDisconnect += CpDevice_OnUSBDisconnect;
                    }
                    else
                    {
                        // Already open: this branch only logs, though building the log line still
                        // queries device info synchronously.
                        LogString("{0}() - CPDevice for {1} is already valid, no attempt to reopen. Initialized={2}, Invalid={3}", nameof(Open), _info.SerialNumber, _deviceInitialized, _cpDevice?.DeviceInfoAsync(cancellationToken).AwaitSynchronously()?.IsInvalid);
                    }
                }
                catch (Exception ex)
                {
                    LogString("{0}() - Exception received while trying to open programmer {1}: {2}", nameof(Open), _info.SerialNumber, ex);
                    _deviceInitialized = false;
                }

                // Any previous LED worker is disposed before a new one is built from the dongle's
                // LED interface. The start call waits until the new worker is running.
                if (_deviceInitialized)
                {
                    // start up the led control
                    _ledControlWorker?.Dispose();
                    _ledControlWorker = new NoahlinkWireless2AsynchronousLedControl(_cpDevice.GetLEDAsync().AwaitSynchronously());
                    _ledControlWorker.StartWorkerAndWaitForWorkerToSpinUp();
                }

                // Runs on every Open, whether or not opening succeeded.
                LogManager.Initialize(_noahlinkWireless2LoggerFactory);
            }
        }

        // Disconnects all aids and releases the programmer device
        public override void Close()
        {
            LogString("{0}() called on serial number {1}.", nameof(Close), _info.SerialNumber);
            lock (_lockObject)
            {
                // Cancels first so operations using the session token stop before any aid is
                // disconnected.
                _transceiverCancellationTokenSource?.Cancel();
                try
                {
                    // Iterates a copy because entries are removed inside the loop. A failed
                    // disconnect is logged, and the entry is still removed.
                    foreach (var connection in Connections.ToList())
                    {
                        try
                        {
                            connection.Disconnect();
                        }
                        catch (Exception e)
                        {
                            LogString("Exception while disconnecting aid {0} during transceiver close. {1}", connection.Address, e);
                        }
                        Connections.Remove(connection);
                    }
                    if (_cpDevice != null)
                    {
                        _ledControlWorker?.Dispose();

                        try
                        {
                            // Teardown order is: cancel any pending connection, detach the unplug
                            // handler, turn the LEDs off, dispose the dongle and release the
                            // enumeration handle. If one step throws, the later steps are skipped
                            // and the error is logged.
                            _cpDevice.CancelConnectionAsync().AwaitSynchronously();
                            _cpDevice.OnUSBDisconnect -= CpDevice_OnUSBDisconnect;
                            _cpDevice.GetLEDAsync().AwaitSynchronously().SetLedsOffAsync(CancellationToken.None).AwaitSynchronously();
                            _cpDevice.Dispose();
                            _cpDevice = null;
                            _enumeratedDevice?.Dispose();
                            _enumeratedDevice = null;
                        }
                        catch (Exception e)
                        {
                            LogString("{0}() - Exception : {1}", nameof(Close), e);
                        }
                    }

                    // Reset even when teardown failed, so IsOpen reports false afterwards.
                    _deviceInitialized = false;
                }
                finally
                {
                    // The token source is left null, and Open creates a new one through
                    // null-conditional calls. The logger factory is replaced so the next Open
                    // hands LogManager an undisposed instance.
                    _transceiverCancellationTokenSource?.Dispose();
                    _transceiverCancellationTokenSource = null;
                    _noahlinkWireless2LoggerFactory?.Dispose();
                    _noahlinkWireless2LoggerFactory = new MicrosoftLoggerFactory(new NoahlinkWireless2LoggerFactory());
                }
            }
            // Empties the list after the lock is released; the loop above has already removed each
            // entry it visited.
            Connections.Clear();
        }

        public override bool IsConnected()
        {
            // Reports the dongle's own state, not the state of any aid link.
            return IsOpen();
        }

        public override Version GetFirmwareVersion()
        {
            try
            {
                // Times out after 2000 ms. Any failure, including a missing dongle, is rethrown as
                // TransceiverNotRespondingException carrying the logged text as its message.
                var cancellationTokenSource = new CancellationTokenSource(DEFUALT_CANCELLATION_DELAY);
                return GetEnumeratedDevice(cancellationTokenSource.Token).DeviceInfoAsync(cancellationTokenSource.Token).AwaitSynchronously().FirmwareVersionNumber;
            }
            catch (Exception ex)
            {
                throw new TransceiverNotRespondingException(LogString("Exception when calling {0}(): {1}", nameof(GetFirmwareVersion), ex), ex);
            }
        }

        public override int GetMaxAllowedConnections()
        {
            return HIGH_PRIORITY_CONNECTIONS;
        }

        public override void SetRSSIFilterValue(int rssiFilterValue)
        {
            // Mutates the shared default settings object, so later scans that pass no override use
            // the new threshold.
            DefaultBleScanSettings.RssiFilterThreshold = rssiFilterValue;
        }

        public override IEnumerable<IBleDiscoveryInfo> ScanForDevices(BleScanSettings bleScanSettingsOverride = null)
        {
            BLELogging.LogString("{0} called.", nameof(ScanForDevices));
            var bleScanSettings = bleScanSettingsOverride ?? DefaultBleScanSettings;
            // No scan runs while any aid is in a fitting; an empty list is returned instead.
            if (IsActiveFitting())
            {
                BLELogging.LogString("Attempting to discover aids while already in a fitting. Returning empty list.", true);
                return new List<IBleDiscoveryInfo>();
            }

            // Holding _connectionLock keeps connection attempts from interleaving with the scan.
            lock (_connectionLock)
            {
                return ScanForDevicesAsync(bleScanSettings).AwaitSynchronously();
            }
        }

        /// <summary>
        /// Enters the discovery LED and state first, even when the dongle is closed. When open, it
        /// scans for the configured duration, stops, waits for the scan to finish, and filters the
        /// results. Errors are logged, and whatever was collected so far is returned.
        /// </summary>
        public async Task<IEnumerable<IBleDiscoveryInfo>> ScanForDevicesAsync(BleScanSettings bleScanSettings)
        {
            var discoveredDevices = new Dictionary<BLEAddress, NoahlinkWireless2BLEDiscoveryInfo>();
            OnEnterDiscovery();

            if (IsOpen())
            {
                try
                {
                    var scanStatus = await _cpDevice.StartScanningAsync(true, _transceiverCancellationTokenSource.Token).ConfigureAwait(false);
                    await Task.Delay(bleScanSettings.ScanDurationInMilliseconds).ConfigureAwait(false);

                    await _cpDevice.StopScanningAsync().ConfigureAwait(false);
                    // Results are read only after the scan reports completion.
                    await scanStatus.WaitForScanAsync(CancellationToken.None).ConfigureAwait(false);

                    // Iterates a snapshot of the dongle's scanned devices.
                    foreach (var device in _cpDevice.ScannedDevices.ToList())
                    {
                        if (string.IsNullOrWhiteSpace(device.Address)) continue;

                        var address = device.Address;
                        // Public and public-identity addresses count as public; every other
                        // address type is treated as random.
                        var isPublicAddress = device.AddressType == BleAddressType.PublicAddress ||
                                              device.AddressType == BleAddressType.PublicIdentityAddress;
                        var bleAddress = new BLEAddress(address, isPublicAddress);
                        var rssi = await device.GetRSSIAsync().ConfigureAwait(false);

                        // Later entries with an address already seen are skipped, so the first
                        // entry wins.
                        if (!discoveredDevices.ContainsKey(bleAddress))
                        {
                            // With filtering on and a threshold of -62, an RSSI of -62 is kept and
                            // -63 is dropped.
                            if (!bleScanSettings.PerformRssiFiltering || rssi >= bleScanSettings.RssiFilterThreshold)
                            {
                                // This filter keeps a device if any one of three things holds: its
                                // address is a known public address, it advertises the service
                                // UUID, or its advertised company identifier equals 186.
                                if (bleScanSettings.IncludeOnlyZenrovioDevices)
                                {
                                    var services = device.AdvertisingDataStore.AdData.DataTypes.GetByType<CompleteUuid128DataType>();
                                    
                                    if(!bleAddress.GetIsKnownZenrovioPublicAddress())
                                    {
                                        if (services == null || services.All(service => !service.Uuids.Contains(NoahlinkWireless2Uuids.SsiShipService)))
                                        {
                                            // A missing advertising list or identifier does not
                                            // compare as true, so the device is skipped.
                                            if (device.AdvertisingDataStore.AdData?.DataTypes?.GetCompanyIdentifierCode()?.Equals((ushort)186) != true)
                                                continue;
                                        }
                                    }
                                }
                                LogString("Discovered device at address {0} and RSSI {1}", bleAddress, rssi);
                                var discoveredDevice = new NoahlinkWireless2BLEDiscoveryInfo(device, rssi);
                                discoveredDevices.Add(bleAddress, discoveredDevice);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogString("Exception caught while scanning for devices: {0}", ex);
                }
            }

            LogString("{0} found {1} BLE device(s).", nameof(ScanForDevices), discoveredDevices.Count);
            return discoveredDevices.Values.ToList();
        }

        /// <summary>
        /// Reuses the connection whose address string matches, or creates a new one. A
        /// discovery-only request is refused with null while that aid is in a fitting. Connect
        /// errors are logged rather than thrown, so the returned object may be unconnected.
        /// </summary>
        public override BLEAidConnection StartConnection(BLEAddress address, BLEConnectionSettings connectionSettings, bool autoRecoveryEnabled, bool needsSecurity = true, bool connectForDiscovery = false, Side side = Side.Unknown)
        {
            var bleDeviceConnection = (NoahlinkWireless2BLEAidConnection)_connections.FirstOrDefault(c => c.Address.ToString() == address.ToString());
            bool createdNewConnection = false;

            if (bleDeviceConnection == null)
            {
                LogString("Creating new ble aid connection for address {0}...", address);
                bleDeviceConnection = new NoahlinkWireless2BLEAidConnection(this, address, connectionSettings, autoRecoveryEnabled, side);
                createdNewConnection = true;
            }
            else
            {
                LogString("Connection object already found for address {0}...", address);
                if (bleDeviceConnection.ConnectedForFitting)
                {
                    if (connectForDiscovery)
                    {
                        LogString("Ignoring connect request for discovery on {0} as its already in a fitting", address);
                        return null;
                    }
                }
            }

            // Objects that are already connected are returned as they are.
            if (!bleDeviceConnection.IsConnected())
            {
                LogString("Attempting to start a ble device connection on address {0}", address);

                try
                {
                    bleDeviceConnection.Connect(needsSecurity, connectForDiscovery);
                }
                catch (Exception e)
                {
                    LogString("Exception thrown during connect call to ble device {0}: {1}", address, e);
                }

                // A newly created connection is added even if Connect failed, so a later call for
                // the same address reuses it.
                if (createdNewConnection)
                {
                    LogString("Adding ble device {0} to the connections list.", address);
                    _connections.Add(bleDeviceConnection);
                }
            }
            return bleDeviceConnection;
        }

        public override void StopConnection(BLEAidConnection connection)
        {
            // Not being open is only logged; removal and disconnect still proceed.
            if (!IsOpen())
            {
                LogString("Attempting to stop ble device {0} connection when programmer is not open.", connection?.Address);
            }

            if (connection != null)
            {
                // A listed connection is removed and disconnected, while an unlisted one is
                // disposed without a disconnect.
                if (_connections.Remove(connection))
                {
                    try
                    {
                        connection.Disconnect();
                    }
                    catch (Exception ex)
                    {
                        LogString("Exception while trying to StopConnection on address {0}: {1}", connection.Address, ex);
                    }
                }
                else
                {
                    ((NoahlinkWireless2BLEAidConnection)connection).Dispose();
                }
            }
        }

        public override void SetTxPower(short powerLevel)
        {
            // This is not valid for codeplugs
        }

        public override byte[] SendData(byte[] data)
        {
            // This is not valid for codeplugs
            return null;
        }

        #region TransceiverInfoProperties

        public override string SerialNumber
        {
            get
            {
                try
                {
                    // Uses the same 2000 ms timeout and exception wrapping as GetFirmwareVersion.
                    var cancellationTokenSource = new CancellationTokenSource(DEFUALT_CANCELLATION_DELAY);
                    return GetEnumeratedDevice(cancellationTokenSource.Token).DeviceInfoAsync(cancellationTokenSource.Token).AwaitSynchronously().SerialNumber;
                }
                catch (Exception ex)
                {
                    throw new TransceiverNotRespondingException(LogString("Exception when calling {0}(): {1}", nameof(SerialNumber), ex), ex);
                }
            }
        }

        public override bool HasRequiredCapabilities
        {
            get
            {
                try
                {
                    var cancellationTokenSource = new CancellationTokenSource(DEFUALT_CANCELLATION_DELAY);
                    // Firmware 2.9 gives false; 3.0 or later gives true.
                    return (GetEnumeratedDevice(cancellationTokenSource.Token).DeviceInfoAsync(cancellationTokenSource.Token).AwaitSynchronously().FirmwareVersionNumber >= LowestSupportedVersion);
                }
                catch (Exception ex)
                {
                    throw new TransceiverNotRespondingException(LogString("Exception when calling {0}(): {1}", nameof(HasRequiredCapabilities), ex), ex);
                }
            }
        }

        /// <summary>
        /// Returns an empty string when the firmware is sufficient. Otherwise it queries the dongle
        /// again for the version shown in the message, and either query may throw
        /// TransceiverNotRespondingException.
        /// </summary>
        public override string GetInsufficientCapabilitiesMessage()
        {
            var returnMessage = String.Empty;

            if (!HasRequiredCapabilities)
            {
                returnMessage = string.Format(CultureInfo.InvariantCulture, "BLEProgrammerDetector.Detect: Noahlink Wireless 2 needs Firmware Version {0} or higher, Actual Firmware Version: {1}",
                                              LowestSupportedVersion, GetFirmwareVersion());

                LogString(returnMessage);
            }

            return returnMessage;
        }
        #endregion

        #region Connections

        /// <summary>
        /// True when any tracked connection is in a fitting; used to block scans.
        /// </summary>
        internal bool IsActiveFitting()
        {
            return _connections.Any(c => c.ConnectedForFitting);
        }

        /// <summary>
        /// Creates a new link to an address through the dongle while holding _connectionLock, then
        /// requests the 2M PHY. Failures are logged and rethrown to the caller.
        /// </summary>
        internal IBleDevice ConnectToBleDevice(BLEAddress address, NoahlinkWireless2BLEConnectionSettings settings, CancellationToken cancellationToken = default(CancellationToken))
        {
            lock (_connectionLock)
            {
                try
                {
                    // Every non-public address is connected as random static.
                    var bleDeviceType = address.GetIsPublicAddress() ? BleAddressType.PublicAddress : BleAddressType.RandomStaticAddress;

                    var bleDevice = _cpDevice.ConnectToBleDeviceAsync(address.ToString(),
                        bleDeviceType,
                        settings.MinConnectionInterval, settings.MaxConnectionInterval,
                        settings.SlaveLatency, true, settings.SupervisionTimeout,
                        cancellationToken).AwaitSynchronously();

                    bleDevice.SetPhyAsync(Nibelung2.Communication.Base.HCI.LeAllPhys.AllPhysAsTransmitPreference, Nibelung2.Communication.Base.HCI.LeTxPhys.Le2MPhyPreferred, Nibelung2.Communication.Base.HCI.LeRxPhys.Le2MPhyPreferred).AwaitSynchronously();

                    return bleDevice;
                }
                catch (Exception e)
                {
                    // Pass exception up to BLEHardwareAccess class so it may decide if it's a hard failure or not
                    LogString($"Failed to connect to {address}. \nException: {e.Message} \n Stack Trace: {e.StackTrace}");
                    // May be a transient error
                    throw;
                }
            }
        }

        /// <summary>
        /// Reconnects an existing device object. Returns false for null, for an already-connected
        /// device, or on any failure, which is logged and swallowed.
        /// </summary>
        internal bool ConnectToBleDevice(IBleDevice bleDevice, NoahlinkWireless2BLEConnectionSettings settings, CancellationToken cancellationToken = default(CancellationToken))
        {
            bool result = false;

            if (bleDevice != null && !bleDevice.IsConnected)
            {
                lock (_connectionLock)
                {
                    try
                    {
                        // For a known aid, its identity goes into the dongle's resolving list so
                        // the controller can match the aid's resolvable private addresses while
                        // connecting.
                        if (bleDevice.SecurityManager.IsKnown)
                        {
                            _cpDevice.AddToResolvingListAsync(bleDevice.SecurityManager.DeviceIdentity).AwaitSynchronously();
                        }

                        bleDevice.ConnectAsync(settings.MinConnectionInterval, settings.MaxConnectionInterval,
                            settings.SlaveLatency, true, settings.SupervisionTimeout, cancellationToken).AwaitSynchronously();

                        bleDevice.SetPhyAsync(Nibelung2.Communication.Base.HCI.LeAllPhys.AllPhysAsTransmitPreference, Nibelung2.Communication.Base.HCI.LeTxPhys.Le2MPhyPreferred, Nibelung2.Communication.Base.HCI.LeRxPhys.Le2MPhyPreferred).AwaitSynchronously();

                        result = true;
                    }
                    catch (Exception e)
                    {
                        // Pass exception up to BLEHardwareAccess class so it may decide if it's a hard failure or not
                        LogString("{0} for aid {1} threw exception: {2}", nameof(ConnectToBleDevice), bleDevice.Address, e);
                        // May be a transient error
                    }
                }
            }
            return result;
        }
        #endregion Connections


        /// <summary>
        /// Formats with invariant culture whether or not logging is on, and returns the text so
        /// callers can reuse it as exception messages. Only writing the prefixed log line depends
        /// on BLELogging.Enabled.
        /// </summary>
        private string LogString(string format, params object[] parameters)
        {
            var strToLog = string.Format(CultureInfo.InvariantCulture, format, parameters);
            if (BLELogging.Enabled)
                BLELogging.LogString(string.Format(CultureInfo.InvariantCulture, "{0}: {1}", nameof(NoahlinkWireless2BLETransceiver), strToLog), true);

            return strToLog;
        }

        /// <summary>
        /// Runs on unplug. It cancels the session token, detaches itself, and disposes the dongle
        /// and the enumeration handle. It then resets initialization and marks both sides as not in
        /// fitting. Disposal errors are logged, and the returned task always completes with true.
        /// </summary>
        private Task<bool> CpDevice_OnUSBDisconnect(object sender, Nibelung2.CPD.Device.USBDisconnectEventArgs args, CancellationToken cancellationToken)
        {
            LogString("OnUSBDisconnect for serial number {0} reason {1}", _info.SerialNumber, args.Reason);
            lock (_lockObject)
            {
                try
                {
                    if (_cpDevice != null)
                    {
                        _transceiverCancellationTokenSource.Cancel();
                        _cpDevice.OnUSBDisconnect -= CpDevice_OnUSBDisconnect;
                        _cpDevice.Dispose();
                        _cpDevice = null;
                        _enumeratedDevice?.Dispose();
                        _enumeratedDevice = null;
                    }
                }
                catch (Exception ex)
                {
                    LogString("OnUSBDisconnect exception while disposing of CPDevice for {0}: {1}", _info.SerialNumber, ex);
                }
                _deviceInitialized = false;

                SetLedPattern(LedPattern.Off, LedPattern.Off);
                SetSideState(FittingState.NotInFitting, FittingState.NotInFitting);
            }

            return Task.FromResult(true);
        }

        /// <summary>
        /// Returns the opposite side's state; any side other than Left or Right gives NotInFitting.
        /// </summary>
        private FittingState GetOtherSideFittingState(Side thisSide)
        {
            FittingState result = FittingState.NotInFitting;

            switch (thisSide)
            {
                case Side.Left: result = _rightSideFittingState; break;
                case Side.Right: result = _leftSideFittingState; break;
            }

            return result;
        }

        /// <summary>
        /// Sides other than Left and Right are ignored.
        /// </summary>
        private void SetSideState(Side side, FittingState state)
        {
            switch (side)
            {
                case Side.Left: _leftSideFittingState = state; break;
                case Side.Right: _rightSideFittingState = state; break;
            }
        }
        private void SetSideState(FittingState leftSideState, FittingState rightSideState)
        {
            _leftSideFittingState = leftSideState;
            _rightSideFittingState = rightSideState;
        }

        /// <summary>
        /// Puts both sides into Discovery with solid green, so the first OnEnterFitting afterwards
        /// can drop the other side.
        /// </summary>
        public void OnEnterDiscovery()
        {
            SetSideState(FittingState.Discovery, FittingState.Discovery);
            SetLedPattern(LedPattern.SolidGreen);
        }

        /// <summary>
        /// After a scan both sides are in Discovery. Entering a fitting on Left then sets left to
        /// InFittingIdle with green fast blink and right to NotInFitting with red double blink. A
        /// later OnEnterFitting(Right) finds left no longer in Discovery and changes only the right
        /// side. Both is ignored.
        /// </summary>
        public void OnEnterFitting(Side side)
        {
            if (side != Side.Both)
            {
                if (GetOtherSideFittingState(side) == FittingState.Discovery)
                {
                    switch (side)
                    {
                        case Side.Left:
                            SetLedPattern(LedPattern.FastBlink2sGreenBlink, LedPattern.DoubleBlinkRedPause);
                            SetSideState(FittingState.InFittingIdle, FittingState.NotInFitting);
                            break;
                        case Side.Right:
                            SetLedPattern(LedPattern.DoubleBlinkRedPause, LedPattern.FastBlink2sGreenBlink);
                            SetSideState(FittingState.NotInFitting, FittingState.InFittingIdle);
                            break;
                        default: break;
                    }
                }
                else
                {
                    SetLedPattern(side, LedPattern.FastBlink2sGreenBlink);
                    SetSideState(side, FittingState.InFittingIdle);
                }
            }
        }

        private void SetLedPattern(LedPattern patternForBoth)
        {
            SetLedPattern(patternForBoth, patternForBoth);


        }

        /// <summary>
        /// Posts to the LED worker only while a dongle exists, and logs any error. A null argument
        /// leaves that side without a pattern in the request.
        /// </summary>
        private void SetLedPattern(LedPattern? leftPattern, LedPattern? rightPattern)
        {
            lock (_lockObject)
            {
                try
                {
                    if (_cpDevice != null)
                    {
                        _ledControlWorker.PostNoahlinkWirelessLedControlRequest(leftPattern, rightPattern);
                    }
                }
                catch (Exception e)
                {
                    LogString("Unable to set LED Pattern to: left={0} right={1}. Reason={2}", leftPattern, rightPattern, e);
                }
            }
        }

        /// <summary>
        /// The side not named gets null; any side other than Left or Right posts nothing.
        /// </summary>
        private void SetLedPattern(Side side, LedPattern pattern)
        {
            switch (side)
            {
                case Side.Left: SetLedPattern(pattern, null); break;
                case Side.Right: SetLedPattern(null, pattern); break;
            }
        }

        /// <summary>
        /// With error, only this side shows slow red blink and enters Error. Otherwise both sides'
        /// LEDs get the red double blink, while only this side's state becomes NotInFitting.
        /// </summary>
        public void OnLeaveFitting(Side side, bool error = false)
        {
            if (side != Side.Both)
            {
                if (error)
                {
                    SetLedPattern(side, LedPattern.SlowBlink6sRed);
                    SetSideState(side, FittingState.Error);
                }
                else
                {
                    SetLedPattern(LedPattern.DoubleBlinkRedPause);
                    SetSideState(side, FittingState.NotInFitting);
                }
            }
        }

        /// <summary>
        /// During an active data transfer this side shows the standard LED configuration.
        /// </summary>
        public void OnFittingStartDataTransfer(Side side)
        {
            if (side != Side.Both)
            {
                SetLedPattern(side, LedPattern.StandardLedConfiguration);
                SetSideState(side, FittingState.InFittingActive);
            }
        }

        /// <summary>
        /// A lost connection marks the side Error with slow red blink; otherwise the side returns
        /// to idle with green fast blink.
        /// </summary>
        public void OnFittingEndDataTransfer(Side side, bool lostConnection = false)
        {
            if (side != Side.Both)
            {
                if (lostConnection)
                {
                    SetLedPattern(side, LedPattern.SlowBlink6sRed);
                    SetSideState(side, FittingState.Error);
                }
                else
                {
                    SetLedPattern(side, LedPattern.FastBlink2sGreenBlink);
                    SetSideState(side, FittingState.InFittingIdle);
                }
            }

        }

        /// <summary>
        /// Maps UI icon states onto LED events for the first connection whose Side name equals
        /// sideString, and only while that connection is Connected. Reading or programming starts a
        /// transfer, Connected or Fitting ends one, and any other string does nothing. The
        /// comparisons are ordinal and case-sensitive.
        /// </summary>
        public override void UpdateUserInterfaceState(string sideString, string iconStateString)
        {
            var device = _connections.FirstOrDefault(connection => connection.Side.ToString() == sideString);
            if (device == null)
            {
                return;
            }

            if (device.ConnectionState != ConnectionState.Connected)
            {
                return;
            }

            if (sideString.Equals("Right"))
            {
                if (iconStateString.Equals("ReadingInProgress") || iconStateString.Equals("ProgrammingInProgress"))
                {
                    OnFittingStartDataTransfer(Side.Right);
                }
                else if (iconStateString.Equals("Connected") || iconStateString.Equals("Fitting"))
                {
                    OnFittingEndDataTransfer(Side.Right, false);
                }
            }

            if (sideString.Equals("Left"))
            {
                if (iconStateString.Equals("ReadingInProgress") || iconStateString.Equals("ProgrammingInProgress"))
                {
                    OnFittingStartDataTransfer(Side.Left);
                }
                else if (iconStateString.Equals("Connected") || iconStateString.Equals("Fitting"))
                {
                    OnFittingEndDataTransfer(Side.Left, false);
                }
            }
        }
    }
}
