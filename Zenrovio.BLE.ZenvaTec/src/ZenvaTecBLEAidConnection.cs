/*
 * Keeps one BLE peripheral link for a device connection: it connects, caches the peripheral's
 * services and characteristics, exchanges chunked messages over paired Next/Last characteristics,
 * reads discovery data, and reconnects in the background. Connect and ResetConnection both go
 * through ConnectInternal, which connects, reads the MTU, fills the characteristic caches,
 * registers notifications for fitting connections, and moves the state from Connecting to
 * Connected. A failed attempt goes to HandleConnectionErrors, which can start a recovery task that
 * calls ConnectInternal again for up to two minutes. DisconnectPeripheralAsync clears all caches,
 * so each new link rediscovers everything, and the public operations block on async helpers while
 * holding the transceiver's pairing lock.
 */
using BLEInterfaces;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using BLE.ZenvaTec.A1PExtensions;
using Telriria.Programmer;
using Telriria.Programmer.Events;
using Zenrovio.Hia;

namespace BLE.ZenvaTec
{
    /// <summary>
    /// The base type supplies Address, Side, NeedsSecurity, ConnectedForFitting and the base
    /// transceiver. Disposal only halts recovery and cancellation state; it does not disconnect the
    /// peripheral.
    /// </summary>
    public class ZenvaTecBLEAidConnection : BLEAidConnection, IDisposable
    {
        /// <summary>
        /// Written only by this class. Connecting marks a link that is up but not fully set up, and
        /// the recovery loop uses that value to decide whether to drop the link before retrying.
        /// </summary>
        protected BLEInterfaces.ConnectionState _connectionState;
        /// <summary>
        /// Resolved once in the constructor and set to null in Dispose. While it is null, every
        /// connect attempt fails and every connected check returns false.
        /// </summary>
        private IBLEPeripheral _blePeripheral;
        private readonly ZenvaTecBLETransceiver _zenvaTecTransceiver;
        /// <summary>
        /// Discovered services keyed by UUID. DiscoverServices and TryGetService fill it, and
        /// DisconnectPeripheralAsync clears it, so each new link discovers services again.
        /// </summary>
        private readonly ConcurrentDictionary<UUID, IBLEService> _services;
        /// <summary>
        /// SHIP service characteristics, cached during ConnectInternal. The message exchange,
        /// writes, HA Info notifications and bonding registration all index into this map.
        /// </summary>
        private readonly Dictionary<UUID, IBLECharacteristic> _shipServiceCharacteristics;
        /// <summary>
        /// Device Info characteristics are cached on a best-effort basis, and only
        /// ReadCharacteristic consults this map.
        /// </summary>
        private readonly Dictionary<UUID, IBLECharacteristic> _deviceInfoCharacteristics;
        /// <summary>
        /// Set once HA Info notifications are on, so GetWirelessDiscoveryInfo subscribes at most
        /// once per link. Every path that ends a connection resets it.
        /// </summary>
        private bool _haInfoSubscribedToNotify;
        /// <summary>
        /// Set by BondingAndSSINotificationRegistration when the SHIP service has a long Next
        /// characteristic. The exchange then writes to the long Next/Last pair instead of the short
        /// pair.
        /// </summary>
        private bool _deviceSupportsLongWrite;
        /// <summary>
        /// Replaced by the value read from the peripheral after each successful connect. It stays
        /// at 20 until the first read.
        /// </summary>
        private int _mtuSize = 20;
        /// <summary>
        /// Chunk size for outgoing SSI messages. It starts at 20 and changes only when long write
        /// is detected, and the value carries over to later connections that skip bonding
        /// registration.
        /// </summary>
        private int _bleTransferSize = 20;
        private bool _autoRecoveryEnabled;
        /// <summary>
        /// Upper bound for long-write chunks, further limited by the MTU: with an MTU of 100 the
        /// chunk size is 100, and with an MTU of 185 it is 150.
        /// </summary>
        private const int _oldMaxSSILongMessageLengthInBytes = 150;
        /// <summary>
        /// Chunk size used when the longer-packet descriptor is present. It replaces the MTU-bound
        /// value outright.
        /// </summary>
        private const int _optimalMaxSSILongMessageLengthInBytes = 240;

        private bool disposedValue = false;

        /// <summary>
        /// Guards ReconnectTask and _recoveryTokenSource. C# locks are reentrant, so the
        /// AutoRecoveryEnabled setter can take this lock again from inside DisconnectInternal on
        /// the same thread.
        /// </summary>
        private readonly object _lockReconnectState = new object();
        /// <summary>
        /// Makes connect attempts from callers and from the recovery task run one at a time.
        /// </summary>
        private readonly object _connectAttemptLock = new object();
        /// <summary>
        /// Token for the current recovery task. A cancelled source is disposed and replaced before
        /// the next use, and Dispose sets it to null.
        /// </summary>
        private CancellationTokenSource _recoveryTokenSource = new CancellationTokenSource();
        /// <summary>
        /// Passed to peripheral connect and full service discovery. Only Dispose cancels it.
        /// </summary>
        private readonly CancellationTokenSource _aidConnectionCancellationTokenSource = new CancellationTokenSource();
        /// <summary>
        /// Five-second limit on waiting for notifications and for the peripheral to report
        /// Disconnected.
        /// </summary>
        private readonly TimeSpan _defaultTimeOut = TimeSpan.FromSeconds(5);


        /// <summary>
        /// The running recovery loop, if any. StartRecoveryProcess and DisconnectInternal cancel it
        /// and wait for it before they go on.
        /// </summary>
        protected Task ReconnectTask { get; set; }
        public override bool AutoRecoveryEnabled
        {
            get => _autoRecoveryEnabled;
            // Only a change from true to false cancels the recovery token. Setting it back to true
            // starts nothing; recovery begins on the next failed connect.
            set
            {
                if (_autoRecoveryEnabled == value)
                {
                    return;
                }

                // The token is cancelled under the reconnect lock so it cannot race with
                // StartRecoveryProcess swapping in a new source.
                if (_autoRecoveryEnabled && !value)
                {
                    lock (_lockReconnectState)
                    {
                        _recoveryTokenSource?.Cancel();

                    }
                }

                _autoRecoveryEnabled = value;
            }
        }

        /// <summary>
        /// Lock for _bondExists alone. Bonding registration writes the value while other threads
        /// may read it.
        /// </summary>
        private object _lockBondExists = new object();

        private bool _bondExists = false;
        /// <summary>
        /// When false, the next fitting connect expects a pairing prompt and allows it a longer
        /// wait. A successful registration then sets this to true.
        /// </summary>
        public bool BondExists
        {
            get
            {
                lock (_lockBondExists)
                {
                    return _bondExists;
                }
            }
            set
            {
                lock (_lockBondExists)
                {
                    _bondExists = value;
                }
            }
        }

        /// <summary>
        /// The cast throws InvalidCastException unless the transceiver is the subclass this
        /// connection needs. The peripheral is the first known one whose GetFakeAddress() equals
        /// the given address, or null when none matches.
        /// </summary>
        public ZenvaTecBLEAidConnection(BLETransceiver bleTransciver, BLEAddress address,
            BLEConnectionSettings connectionSettings, bool autoRecoveryEnabled = true,
            Side side = Side.Unknown, bool isBonded = false) : base(bleTransciver, address, connectionSettings,
                autoRecoveryEnabled, side)
        {
            _services = new ConcurrentDictionary<UUID, IBLEService>();
            _shipServiceCharacteristics = new Dictionary<UUID, IBLECharacteristic>();
            _deviceInfoCharacteristics = new Dictionary<UUID, IBLECharacteristic>();
            _zenvaTecTransceiver = (ZenvaTecBLETransceiver)bleTransciver;
            _blePeripheral = _zenvaTecTransceiver.PeripheralManager.RetrievePeripherals()
                .Where(x => x.GetFakeAddress().Equals(address))
                .FirstOrDefault();
            // Written to the field directly rather than through the locked property, since no
            // other thread can see the object yet.
            _bondExists = isBonded;
        }

        public override BLEInterfaces.ConnectionState ConnectionState => _connectionState;

        /// <summary>
        /// Stores the fitting and security flags before attempting, because ConnectInternal reads
        /// ConnectedForFitting to decide whether bonding registration runs. A programmer that is
        /// not open is only logged and the attempt goes ahead.
        /// </summary>
        public override void Connect(bool needsSecurity = true, bool connectForDiscovery = false)
        {
            if (connectForDiscovery)
            {
                // With a null transceiver, `?? false` treats it as not fitting, so the discovery
                // connect proceeds.
                if (_zenvaTecTransceiver?.IsActiveFitting() ?? false)
                {
                    LogString("Attempt to connect to {0} for discovery while in a fitting. Canceling discovery connection", Address);
                    return;
                }
            }
            // Sets the flag that later decides both the log wording and whether
            // BondingAndSSINotificationRegistration runs.
            ConnectedForFitting = !connectForDiscovery;
            NeedsSecurity = needsSecurity;
            LogString("Attempting to connect to {0}. needsSecurity={1}, connectForDiscovery={2}", Address, needsSecurity, connectForDiscovery);
            // For a null transceiver, `?.IsOpen() == false` compares null with false and is false,
            // so only an explicit false is logged.
            if (_zenvaTecTransceiver?.IsOpen() == false)
            {
                LogString("Connect attempt on {0} while programmer is not open", Address);
            }
            // While recovery owns the link, a caller's connect returns without trying, so the two
            // cannot compete for the peripheral.
            if (_connectionState == BLEInterfaces.ConnectionState.Reconnecting)
            {
                return;
            }
            bool connected = ConnectInternal();
            // On failure this may start background recovery, so Connect returns without the link
            // being up.
            HandleConnectionErrors(connected);
        }

        /// <summary>
        /// The disconnect runs whether or not the programmer is open; the open check only changes
        /// the log message.
        /// </summary>
        public override void Disconnect()
        {
            if (_zenvaTecTransceiver?.IsOpen() == false)
            {
                LogString("Calling {0}() on {1} but the programmer is not open", nameof(Disconnect), Address);
            }
            else
            {
                LogString("Calling {0}() on {1}.", nameof(Disconnect), Address);
            }
            DisconnectInternal();
        }

        /// <summary>
        /// Does nothing unless the peripheral is connected. Otherwise it drops the link, waits 100
        /// ms and runs a full connect, which rebuilds the caches cleared by the disconnect.
        /// </summary>
        public override void ResetConnection()
        {
            LogString("Calling {0}() on {1}.", nameof(ResetConnection), Address);
            if (_blePeripheral != null && _blePeripheral.IsConnected)
            {
                // A false result means no Disconnected state was seen. The connection is then
                // marked Disconnected without reconnecting and without starting recovery.
                if (DisconnectPeripheralAsync().AwaitSynchronously() == false)
                {
                    _connectionState = BLEInterfaces.ConnectionState.Disconnected;
                    _haInfoSubscribedToNotify = false;
                    LogString("{0}() Timeout for {1}.", nameof(ResetConnection), Address);
                    return;
                }
                System.Threading.Thread.Sleep(100);
                LogString("Calling connect for {0} on {1}", nameof(ResetConnection), Address);
                // Failures here go through the same handling as Connect, so recovery can start.
                var connected = ConnectInternal();
                HandleConnectionErrors(connected);
            }
        }

        /// <summary>
        /// Resets the state and HA Info flag on failure, and starts recovery only if it is enabled.
        /// On success it leaves whatever state ConnectInternal set.
        /// </summary>
        private void HandleConnectionErrors(bool connected)
        {
            if (!connected)
            {
                _connectionState = BLEInterfaces.ConnectionState.Disconnected;
                _haInfoSubscribedToNotify = false;
                if (AutoRecoveryEnabled)
                {
                    StartRecoveryProcess();
                }
            }
        }

        public override void UpdateConnectionSettingsFromInputs(BLEConnectionSettings connectionSettings)
        {
        }

        public override void Update(BLEConnectionSettings connectionSettings)
        {
            //This is handled within the SDK
        }

        /// <summary>
        /// Returns 0 when the programmer is closed or the RSSI read throws, so a caller cannot tell
        /// a failure from a reading of 0.
        /// </summary>
        public override int GetConnectionStrength()
        {
            if (_zenvaTecTransceiver?.IsOpen() == false)
            {
                LogString("Calling GetConnection strength on {0} while programmer is not open", Address);
                return 0;
            }
            int rssi = 0;
            try
            {
                rssi = (int)_blePeripheral.RSSI;
            }
            catch (Exception e)
            {
                LogString("Exception on {0} while getting RSSI: {1}", Address, e);
            }

            return rssi;
        }

        /// <summary>
        /// Blocking wrapper around ExchangeHearingAidDataAsync that holds the transceiver's pairing
        /// lock, acquired with false, for the whole send and response wait.
        /// </summary>
        public override byte[] ExchangeHearingAidData(BLECharacteristic<byte[]> next,
                                                      BLECharacteristic<byte[]> last,
                                                      byte[] dataOut,
                                                      bool expectResponse = true)
        {
            using (_zenvaTecTransceiver.AcquirePairingLock(false))
            {
                return ExchangeHearingAidDataAsync(dataOut: dataOut, expectResponse: expectResponse).AwaitSynchronously();
            }
        }

        /// <summary>
        /// Splits dataOut into chunks of _bleTransferSize and writes them to the Next/Last
        /// characteristic pair. It then collects the reply from notifications on the same pair
        /// until one arrives on Last. Throws BLEDeviceNotConnectedException unless the state is
        /// Connected and the peripheral link is up.
        /// </summary>
        private async Task<byte[]> ExchangeHearingAidDataAsync(byte[] dataOut, bool expectResponse = true)
        {
            IEnumerable<byte> response = null;
            if (ConnectedForCommunications)
            {
                // The result is not checked. Lookups below use the SHIP cache that ConnectInternal
                // filled.
                TryGetService(ZenvaTecUUIDs.SsiShipService, out var shipService);
                // Long and short pairs are never mixed: the flag set during bonding registration
                // picks both characteristics.
                var ssiNextWriteCharacteristic = _deviceSupportsLongWrite
                    ? _shipServiceCharacteristics[ZenvaTecUUIDs.SsiLongNextCharacteristicUuid]
                    : _shipServiceCharacteristics[ZenvaTecUUIDs.SsiNextCharacteristicUuid];
                var ssiLastWriteCharacteristic = _deviceSupportsLongWrite
                    ? _shipServiceCharacteristics[ZenvaTecUUIDs.SsiLongLastCharacteristicUuid]
                    : _shipServiceCharacteristics[ZenvaTecUUIDs.SsiLastCharacteristicUuid];

                // RunContinuationsAsynchronously keeps the awaiting code from running inline on
                // the thread that raised the notification.
                var tcs = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
                // A Next notification only appends its value to the reply. The reply stays open
                // until a Last notification arrives.
                EventHandler<BLECharacteristicValueChangedEventArgs> onCharacteristicValueChanged = (sender, e) =>
                {
                    if (e.Error.HasValue)
                    {
                        System.Console.WriteLine($"Error: {e.Error}, {e.InternalErrorCode}, {e.InternalErrorMessage}");
                        tcs.SetException(new ApplicationException($"Generated an error while writing characteristic: {e.Error}"));
                        return;
                    }

                    if (response == null)
                    {
                        response = ssiNextWriteCharacteristic.Value;
                    }
                    else
                    {
                        if (response != null && ssiNextWriteCharacteristic.Value != null)
                        {
                            response = response.Concat(ssiNextWriteCharacteristic.Value);
                        }
                    }
                };
                // A Last notification appends its value and completes the wait. TrySetResult makes
                // later notifications harmless.
                EventHandler<BLECharacteristicValueChangedEventArgs> onLastCharacteristicValueChanged = (sender, e) =>
                {
                    if (e.Error.HasValue)
                    {
                        System.Console.WriteLine($"Error: {e.Error}, {e.InternalErrorCode}, {e.InternalErrorMessage}");
                        tcs.SetException(new ApplicationException($"Generated an error while writing characteristic: {e.Error}"));
                        return;
                    }

                    if (response == null)
                    {
                        response = ssiLastWriteCharacteristic.Value;
                    }
                    else
                    {
                        if (response != null && ssiLastWriteCharacteristic.Value != null)
                        {
                            response = response.Concat(ssiLastWriteCharacteristic.Value);
                        }
                    }
                    tcs.TrySetResult(true);
                };

                // The handlers are attached before the first write, so a reply that arrives while
                // chunks are still being sent is still caught.
                ssiNextWriteCharacteristic.OnCharacteristicValueChangedEvent += onCharacteristicValueChanged;
                ssiLastWriteCharacteristic.OnCharacteristicValueChangedEvent += onLastCharacteristicValueChanged;

                LogString("Aid {0} start SSI send message of {1} bytes", Address, dataOut.Length);
                // Example with _bleTransferSize 20 and 50 bytes: offsets 0, 20 and 40 leave 50, 30
                // and 10 bytes. The first two chunks of 20 go to Next and the final 10 go to Last.
                // An empty dataOut writes nothing.
                for (int offset = 0; offset < dataOut.Length; offset += _bleTransferSize)
                {
                    var bytesRemaining = dataOut.Length - offset;
                    var byteCounter = Math.Min(_bleTransferSize, bytesRemaining);
                    var data = new byte[byteCounter];
                    Buffer.BlockCopy(dataOut, offset, data, 0, byteCounter);
                    // A chunk goes to Last only when the remaining bytes fit in one transfer. For
                    // a 40-byte message, the second chunk leaves exactly 20 bytes, which is not
                    // more than 20, so it goes to Last.
                    var characteristicToWriteOn = bytesRemaining > _bleTransferSize
                        ? ssiNextWriteCharacteristic
                        : ssiLastWriteCharacteristic;
                    try
                    {
                        LogString("Sending {0} characteristic to {1} with data packet: {2}",
                            characteristicToWriteOn == ssiLastWriteCharacteristic ? "Last" : "Next", Address,
                            ByteArrayToHexString(data));
                        // Written without response, so the device acknowledges only through the
                        // reply notifications.
                        await characteristicToWriteOn
                            .WriteValue(data, withResponse: false, false)
                            .ConfigureAwait(false);
                    }
                    catch (Exception e)
                    {
                        // A write failure ends the exchange. The formatted log text becomes the
                        // exception message.
                        throw new BLEDeviceCommunicationException(
                            LogString("Exception when trying to write SSI command for aid {0}: {1}", Address, e));
                    }
                }

                LogString("Aid {0} SSI send end message", Address);

                // Without expectResponse there is no wait. The method returns whatever
                // notifications have arrived so far, often none, which gives null.
                if (expectResponse)
                {
                    await tcs.Task.WithTimeout(_defaultTimeOut).ConfigureAwait(false);
                }

                ssiNextWriteCharacteristic.OnCharacteristicValueChangedEvent -= onCharacteristicValueChanged;
                ssiLastWriteCharacteristic.OnCharacteristicValueChangedEvent -= onLastCharacteristicValueChanged;
            }
            else
            {
                throw new BLEDeviceNotConnectedException(LogString("Device {0} is not connected for SSI data exchange.", Address));
            }
            // Null when no reply bytes were collected.
            return response?.ToArray();
        }

        /// <summary>
        /// Subscribes to HA Info notifications at most once per link, and throws
        /// BLEDeviceCommunicationException if that fails. It then finds the requested
        /// characteristic and blocks on the write-and-collect exchange under the pairing lock.
        /// </summary>
        public override byte[] GetWirelessDiscoveryInfo(BLECharacteristic<byte[]> characteristic,
                                               byte[] dataOut)
        {
            if (_haInfoSubscribedToNotify == false && HaInfoSubscribeForNotify() == false)
            {
                throw new BLEDeviceCommunicationException(
                    LogString("Error subscribing to wireless discovery info notifications for device {0}.", Address));

            }
            byte[] data = null;
            if (ConnectedForCommunications)
            {
                LogString("Attempting to get wireless discovery data on device {0}...", Address);

                // The characteristic is taken from the peripheral's live service list rather than
                // the SHIP cache. It is matched against the GUID of the requested characteristic.
                var ssiHAInfoCharacteristic = _blePeripheral.Services
                    .Where(service => service.ID.Equals(ZenvaTecUUIDs.SsiShipService))
                    .FirstOrDefault()
                    .Characteristics
                    .Where(shipServiceCharacteristic =>
                        shipServiceCharacteristic.ID.Equals(characteristic.GUID.ToUUID()))
                    .FirstOrDefault();

                using (_zenvaTecTransceiver.AcquirePairingLock(false))
                {
                    data = GetWirelessDiscoveryInfoAsync(ssiHAInfoCharacteristic, dataOut).AwaitSynchronously();
                }
            }
            else
            {
                throw new BLEDeviceNotConnectedException(LogString("Device {0} is not connected for wireless discovery info request.", Address));
            }
            return data;
        }
        /// <summary>
        /// Writes the request and then collects notifications framed by a length byte. The first
        /// notification's byte 0 gives the payload length, and the rest of that notification plus
        /// later ones are appended until that many bytes have arrived.
        /// </summary>
        private async Task<byte[]> GetWirelessDiscoveryInfoAsync(IBLECharacteristic characteristic, byte[] bytes)
        {
            IEnumerable<byte> aidResponse = null;
            var expectedByteCount = 0;
            var tcs = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            EventHandler<BLECharacteristicValueChangedEventArgs> onCharacteristicValueChanged = (sender, e) =>
            {
                var error = e.Error;
                if (error.HasValue)
                {
                    tcs.SetException(new ApplicationException($"Generated an error while retrieving wireless discovery info from {characteristic.ID}: {error}"));
                    return;
                }

                try
                {
                    if (aidResponse == null)
                    {
                        // Example: a first notification of 5, a, b sets the expected count to 5
                        // and holds a, b. A second notification of c, d, e brings the count to 5
                        // and completes the wait.
                        expectedByteCount = characteristic.Value[0];
                        aidResponse = characteristic.Value.Skip(1);
                    }
                    else
                    {
                        aidResponse = aidResponse.Concat(characteristic.Value);
                    }

                    // Receiving more than the announced count is treated as a format error. The
                    // handler's catch turns it into a failed wait.
                    if (aidResponse.Count() > expectedByteCount)
                    {
                        throw new FormatException(
                            "The aid's HA_Info characteristic returned more bytes than expected.");
                    }

                    // Still short of the count, so it keeps waiting for the next notification.
                    if (aidResponse.Count() != expectedByteCount)
                    {
                        return;
                    }
                    tcs.SetResult(true);
                }
                catch (Exception ex) { tcs.SetException(ex); }
            };

            characteristic.OnCharacteristicValueChangedEvent += onCharacteristicValueChanged;
            // Every failure here, including the timeout and a format error, is logged and not
            // rethrown. The caller gets the bytes gathered so far, or null.
            try
            {
                await characteristic.WriteValue(bytes, withResponse: false).ConfigureAwait(false);

                await tcs.Task.WithTimeout(_defaultTimeOut).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                LogString("{0}() - Exception received while test characteristic notify: {1}", nameof(GetWirelessDiscoveryInfoAsync), e);
            }
            finally
            {
                // The handler is always detached, so a late notification cannot change a finished
                // response.
                characteristic.OnCharacteristicValueChangedEvent -= onCharacteristicValueChanged;
            }

            return aidResponse?.ToArray();
        }

        /// <summary>
        /// Looks in the SHIP cache first and then the Device Info cache. A UUID found in neither
        /// sets the data to null and returns false. Read failures are logged and also return false,
        /// while a link that is not Connected throws.
        /// </summary>
        public override bool ReadCharacteristic<T>(BLECharacteristic<T> characteristic)
        {
            if (ConnectedForCommunications)
            {
                if (!_shipServiceCharacteristics.ContainsKey(characteristic.GUID.ToUUID())
                    && !_deviceInfoCharacteristics.ContainsKey(characteristic.GUID.ToUUID()))
                {
                    characteristic._data = null;
                    return false;
                }
                // When a UUID is in both caches, the SHIP entry is used.
                var zenvaTecCharacteristic = _shipServiceCharacteristics.ContainsKey(characteristic.GUID.ToUUID())
                    ? _shipServiceCharacteristics[characteristic.GUID.ToUUID()]
                    : _deviceInfoCharacteristics[characteristic.GUID.ToUUID()];
                LogString("ReadCharacteristic {0} called on device {1}", zenvaTecCharacteristic.ID, Address);
                if (zenvaTecCharacteristic != null)
                {
                    var success = false;
                    try
                    {
                        byte[] data = null;
                        using (_zenvaTecTransceiver.AcquirePairingLock(false))
                        {
                            // The read blocks under the pairing lock. The raw bytes become the
                            // characteristic's data only after the read returns.
                            data = ZenvaTecBLEUtilities.ReadCharacteristicValueAsync(zenvaTecCharacteristic, default).AwaitSynchronously();
                        }
                        characteristic._data = data;
                        success = true;
                        LogString("ReadCharacteristic {0} on device {1} returned data {2}", zenvaTecCharacteristic.ID, Address, ByteArrayToHexString(data));
                    }
                    catch (Exception e)
                    {
                        LogString("Exception during ReadCharacteristic {0} on device {1}: {2}", zenvaTecCharacteristic.ID, Address, e);
                    }

                    return success;
                }
                else
                {
                    throw new BLEDeviceCommunicationException(LogString("Cannot find characteristic {0} for reading on device {1}", characteristic.GUID, Address));
                }
            }
            else
            {
                throw new BLEDeviceNotConnectedException(LogString("Device {0} is not connected for ReadCharacteristic.", Address));
            }
        }

        /// <summary>
        /// Only byte-array data is accepted, and anything else throws ArgumentException. All other
        /// failures, including a link that is not Connected, are logged and return false.
        /// </summary>
        public override bool WriteCharacteristic<T>(BLECharacteristic<T> characteristic)
        {
            if (ConnectedForCommunications)
            {
                if (!(characteristic._data is byte[])) { throw new ArgumentException("WriteCharacteristic can only work with byte array data.", nameof(characteristic)); }

                if (characteristic.GUID.ToUUID() == ZenvaTecUUIDs.ZenrovioScatternetEnabledCharacteristic)
                {
                    //AmpOneSnaps17 doesn't have the characteristic in their SDK to set this value to true. A previous comment in this code was referencing them adding as of AmpOneSnaps18.  SHIP doesn't use this functionality so it would be a best effort attempt on our part anyway.
                    return false;
                }
                var data = (byte[])characteristic._data;
                // Writes are looked up only in the SHIP cache. Device Info characteristics are not
                // writable through this method.
                var zenvaTecCharacteristic = _shipServiceCharacteristics[characteristic.GUID.ToUUID()];
                LogString("WriteCharacteristic {0} called on device {1} with data {2}", zenvaTecCharacteristic.ID, Address, ByteArrayToHexString(data));
                if (zenvaTecCharacteristic != null)
                {
                    try
                    {
                        using (_zenvaTecTransceiver.AcquirePairingLock(false))
                        {
                            // Written without response, so true means the write call completed,
                            // not that the device confirmed the value.
                            zenvaTecCharacteristic.WriteValue(data, withResponse: false)
                                .AwaitSynchronously();
                        }

                        return true;
                    }
                    catch (Exception e)
                    {
                        LogString("Exception during WriteCharacteristic {0} on device {1}: {2}", zenvaTecCharacteristic.ID, Address, e);
                        return false;
                    }
                }
                else
                {
                    LogString("Cannot find characteristic {0} for writing on device {1}", characteristic.GUID, Address);
                    return false;
                }
            }
            else
            {
                LogString("Device {0} is not connected for WriteCharacteristic.", Address);
                return false;
            }
        }

        /// <summary>
        /// Runs a full service discovery and returns the UUID of every service the peripheral
        /// reports. Known entries are replaced in the cache and new ones are added. When the
        /// programmer is not open, it returns an empty list.
        /// </summary>
        public override List<BLEUUID> DiscoverServices()
        {
            LogString("{0}() called on device {1}...", nameof(DiscoverServices), Address);
            var uuids = new List<BLEUUID>();
            if (_zenvaTecTransceiver?.IsOpen() ?? false)
            {
                ZenvaTecBLEUtilities.DiscoverPeripheralServicesAsync(
                    _blePeripheral,
                    _aidConnectionCancellationTokenSource.Token).AwaitSynchronously();
                foreach (var service in _blePeripheral.Services)
                {
                    var uuid = new TelririaBLEUUID(service.ID.ToBLEUUID());
                    uuids.Add(uuid);
                    if (_services.ContainsKey(service.ID))
                    {
                        LogString("DiscoverServices - service {0} already exists for device {1}, replacing in cache.", uuid, Address);
                        _services[service.ID] = service;
                    }
                    else
                    {
                        _services.TryAdd(service.ID, service);
                    }
                }
            }
            else
            {
                LogString("Attempt to discover _services on {0} while programmer is not open", Address);
            }
            return uuids;
        }

        /// <summary>
        /// Goes through TryGetService, so a service missing from the cache triggers a targeted
        /// discovery on a connected device. A closed programmer or a dropped link returns false.
        /// </summary>
        public override bool IsServiceAvailable(BLEUUID uuidService)
        {
            if (_zenvaTecTransceiver?.IsOpen() ?? false)
            {
                if (BleDeviceConnected)
                {
                    IBLEService service = null;
                    return TryGetService(uuidService.ToUUID(), out service);
                }
            }
            else
            {
                LogString("Attempt to discover service {0} on {1} while programmer is not open", uuidService, Address);
            }
            return false;
        }

        /// <summary>
        /// Only checks the physical link; the connection may still be partway through setup.
        /// </summary>
        private bool BleDeviceConnected => _zenvaTecTransceiver != null && _blePeripheral != null && _blePeripheral.IsConnected;
        /// <summary>
        /// Requires the link and also a completed ConnectInternal. Most data operations check this.
        /// </summary>
        private bool ConnectedForCommunications => BleDeviceConnected && _connectionState == BLEInterfaces.ConnectionState.Connected;

        /// <summary>
        /// Runs under the connect lock. The steps are: connect the peripheral, read the MTU, mark
        /// Connecting, cache SHIP (required) and Device Info (optional) characteristics, register
        /// bonding and notifications for fitting connections, then mark Connected. Any false return
        /// after Connecting leaves the state at Connecting.
        /// </summary>
        private bool ConnectInternal()
        {
            lock (_connectAttemptLock)
            {

                // An already connected link returns true at once, without touching the state or
                // the caches.
                if (BleDeviceConnected)
                {
                    LogString("Already connected to BLE device {0} on ZenvaTec transceiver {1}", Address, _bleTransceiver?.SerialNumber ?? "Unknown");
                    return true;
                }
                if (!BleDeviceConnected && _blePeripheral != null)
                {
                    try
                    {
                        LogString("=== Connect attempt on {0} for {1} ===", Address, GetBLELogConnectionTypeString());
                        if (_blePeripheral != null)
                        {
                            // Blocks until the connect finishes or throws. The connection-wide
                            // token lets Dispose cancel it.
                            _zenvaTecTransceiver.ConnectToBleDeviceAsync(_blePeripheral, _aidConnectionCancellationTokenSource.Token).AwaitSynchronously();
                        }
                    }
                    catch (Exception e)
                    {
                        LogString("Exception when connecting to {0} for {1}: {2}", Address, GetBLELogConnectionTypeString(), e);
                        return false;
                    }
                    try
                    {
                        // The MTU is read again on every new link and only limits chunk size
                        // later, in bonding registration.
                        _mtuSize = _blePeripheral.ReadMTU(true).AwaitSynchronously();
                        LogString("MTU size for {0} is {1}", Address, _mtuSize);

                    }
                    catch (Exception e)
                    {
                        LogString("Exception after connection to {0}: {1}", Address, e);
                        return false;
                    }

                    // The link can drop during MTU negotiation. That is checked here before any
                    // setup work.
                    if (!BleDeviceConnected)
                    {
                        LogString("Aid {0} not connected after MTU negotiation.", Address);
                        return false;
                    }
                }

                if (BleDeviceConnected)
                {
                    // Connecting stays visible if a later step fails. The recovery loop uses it to
                    // know the link must be dropped before the next try.
                    _connectionState = BLEInterfaces.ConnectionState.Connecting;
                    LogString("Initial connection to {0} for {1} successful.", Address,
                        GetBLELogConnectionTypeString());

                    // Without SHIP characteristics the connection is useless, so setup stops here.
                    // The Device Info result below is ignored.
                    if (!TryCacheCharacteristics(ZenvaTecUUIDs.SsiShipService, _shipServiceCharacteristics, "SHIP"))
                    {
                        return false;
                    }

                    TryCacheCharacteristics(ZenvaTecUUIDs.SsiDeviceInfoService, _deviceInfoCharacteristics, "Device Info");

                    // Discovery connections skip bonding and SSI notification setup entirely.
                    if (ConnectedForFitting && !BondingAndSSINotificationRegistration())
                    {
                        return false;
                    }

                    _connectionState = BLEInterfaces.ConnectionState.Connected;
                    return true;
                }
                else
                {
                    LogString("Connection supposedly made to {0} for {1}, but IsConnected was false afterwards during connect.", Address, GetBLELogConnectionTypeString());
                    //AwaitWithTimeout should've thrown an exception, so this point shouldn't be reached, but nonetheless.
                    return false;
                }
            }
        }

        /// <summary>
        /// Returns true only when the service is found and reports at least one characteristic. A
        /// service with none returns false without logging. Keys already in the dictionary keep
        /// their entries.
        /// </summary>
        private bool TryCacheCharacteristics(UUID serviceUuid, IDictionary<UUID, IBLECharacteristic> characteristicDictionary, string serviceDescription = "")
        {
            if (TryGetService(serviceUuid, out var service))
            {
                // Characteristic discovery runs outside the try, so an exception from it
                // propagates to the caller rather than being logged here.
                ZenvaTecBLEUtilities.DiscoverServiceCharacteristicsAsync(service, default).AwaitSynchronously();
                try
                {
                    if (service.Characteristics.Any())
                    {
                        foreach (var serviceCharacteristic in service.Characteristics)
                        {
                            if (!characteristicDictionary.ContainsKey(serviceCharacteristic.ID))
                            {
                                characteristicDictionary.Add(serviceCharacteristic.ID, serviceCharacteristic);
                            }
                        }

                        return true;
                    }
                }
                catch (Exception e)
                {
                    LogString("Exception when trying to read {0} characteristicDictionary on {1} for {2}: {3}",
                        serviceDescription, Address, GetBLELogConnectionTypeString(), e);
                    return false;
                }
            }
            else
            {
                LogString("{0} service on {1} was not found for {2}", serviceDescription, Address,
                    GetBLELogConnectionTypeString());
                return false;
            }

            return false;
        }

        /// <summary>
        /// Idempotent within a link. It needs HA Info in the SHIP cache and turns notifications on
        /// under the pairing lock; if either step fails the flag stays false.
        /// </summary>
        private bool HaInfoSubscribeForNotify()
        {
            if (_haInfoSubscribedToNotify) { return true; }
            LogString("Attempting to register discovery service notification on {0}...", Address);

            if (_shipServiceCharacteristics.ContainsKey(ZenvaTecUUIDs.SsiHAInfoUuid))
            {
                try
                {
                    using (_zenvaTecTransceiver.AcquirePairingLock(false))
                    {
                        _shipServiceCharacteristics[ZenvaTecUUIDs.SsiHAInfoUuid].SetNotifyValue(true, false)
                            .AwaitSynchronously();
                    }
                }
                catch (Exception e)
                {
                    LogString("Exception when subscribing to HAInfo notifications on {0}: {1}", Address, e);
                    return false;
                }
            }
            else
            {
                LogString("\"HA Info\" characteristic was not found in SHIP service for {0}", Address);
                return false;
            }
            // The assignment sets the flag and returns true in one step.
            return (_haInfoSubscribedToNotify = true);
        }

        /// <summary>
        /// Cancels and waits for any recovery, drops the peripheral link with recovery switched off
        /// for that time, marks the connection Disconnected, and tells the transceiver to stop this
        /// connection.
        /// </summary>
        private void DisconnectInternal()
        {
            //do not let this method execute if there is a reconnect going on
            lock (_lockReconnectState)
            {
                // The wait happens under the reconnect lock, so recovery cannot start again until
                // the disconnect completes.
                if (ReconnectTask?.IsCompleted == false)
                {
                    _recoveryTokenSource.Cancel();

                    try
                    {
                        ReconnectTask.ConfigureAwait(false).GetAwaiter().GetResult();
                    }
                    catch (OperationCanceledException)
                    {
                        //Do nothing - we need to cancel this task, and we just requested that.
                    }
                    catch (ObjectDisposedException)
                    {
                        //Caused by the cancellation token not being flagged as canceled properly. Ignore, but if this occurs, the code in StartRecoveryProcess needs to be revisited.
                    }
                    catch (Exception e)
                    {
                        LogString("Caught unhandled exception {0} waiting for recovery to end on BLE device {1}", e.Message, Address);
                    }
                }

                // A cancelled source cannot be reused, so it is replaced before any later recovery
                // needs a token.
                if (_recoveryTokenSource.IsCancellationRequested)
                {
                    _recoveryTokenSource.Dispose();
                    _recoveryTokenSource = new CancellationTokenSource();
                }

                var wasConnected = false;
                try
                {
                    wasConnected = _blePeripheral?.IsConnected ?? false;
                }
                catch { } // The properties work inconsistently on this platform. Probably not an issue.

                // Setting the property to false also cancels the freshly created token source.
                // StartRecoveryProcess replaces that source when it next runs.
                var prevRecoveryState = AutoRecoveryEnabled;
                if (wasConnected)
                {
                    // Recovery is turned off only when there was a live link to drop, so the
                    // disconnect does not start a reconnect.
                    AutoRecoveryEnabled = false;
                }

                try
                {
                    if (_blePeripheral != null && _blePeripheral.IsConnected)
                    {
                        DisconnectPeripheralAsync().AwaitSynchronously();
                    }
                }
                catch (Exception e)
                {
                    LogString("Exception on disconnect for device {0}: {1}", Address, e);
                }
                finally
                {
                    // Runs even when the disconnect throws, so the connection never stays marked
                    // Connected after this method.
                    _connectionState = BLEInterfaces.ConnectionState.Disconnected;
                    _haInfoSubscribedToNotify = false;
                    // Restores the caller's recovery setting. A change made during the disconnect
                    // is left alone only when the two values already match.
                    if (wasConnected && prevRecoveryState != AutoRecoveryEnabled)
                    {
                        AutoRecoveryEnabled = prevRecoveryState;
                    }
                }
                // Called on every path after the peripheral work, including after a failed
                // disconnect.
                _bleTransceiver.StopConnection(this);
            }
        }

        /// <summary>
        /// Asks the peripheral to disconnect and waits up to the default timeout for a state
        /// change. It returns true when the Disconnected state is reported first, and false when
        /// another state is reported or the peripheral was not connected. The caches are cleared
        /// either way.
        /// </summary>
        private async Task<bool> DisconnectPeripheralAsync()
        {
            var tcs = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            EventHandler<BLEPeripheralErrorEventArgs> onPeripheralStateChanged =
                (sender, e) =>
                {
                    if (e.Error.HasValue)
                    {
                        System.Console.WriteLine($"Error: {e.Error}, {e.InternalErrorCode}, {e.InternalErrorMessage}");
                        tcs.SetException(new ApplicationException($"Generated an error while connecting to BLEPeripheral {_blePeripheral.Name}: {e.Error}"));
                        return;
                    }
                    // Disconnecting is an intermediate state, so the handler keeps waiting.
                    if (_blePeripheral.State == BLEPeripheralState.PeripheralStateDisconnecting)
                    {
                        return;
                    }
                    if (_blePeripheral.State == BLEPeripheralState.PeripheralStateDisconnected)
                    {
                        tcs.TrySetResult(true);
                        return;
                    }

                    // Any other reported state counts as a failed disconnect.
                    tcs.TrySetResult(false);

                };
            _blePeripheral.OnPeripheralStateChangedEvent += onPeripheralStateChanged;

            try
            {
                if (_blePeripheral != null && _blePeripheral.IsConnected)
                {
                    await _blePeripheral.Disconnect().ConfigureAwait(false);
                    await tcs.Task.WithTimeout(_defaultTimeOut).ConfigureAwait(false);
                }

                // Completes the task with false when no disconnect was needed; after a successful
                // disconnect it has no effect.
                tcs.TrySetResult(false);
            }
            catch (Exception e)
            {
                LogString("Exception on disconnect for device {0}: {1}", Address, e);
            }
            finally
            {
                _blePeripheral.OnPeripheralStateChangedEvent -= onPeripheralStateChanged;

                // Clearing the caches forces the next ConnectInternal to rediscover services and
                // characteristics.
                _services.Clear();
                _shipServiceCharacteristics.Clear();
                _deviceInfoCharacteristics.Clear();
            }
            return tcs.Task.Result;
        }
        /// <summary>
        /// A cache hit needs no device traffic. A miss runs discovery for just that UUID and caches
        /// the service when found, and a dropped link returns false at once.
        /// </summary>
        private bool TryGetService(UUID uuid, out IBLEService service)
        {
            service = null;
            if (!BleDeviceConnected)
            {
                LogString("Attempt to get service {0} while device {1} is disconnected.", uuid, Address);
                return false;
            }
            if (!_services.ContainsKey(uuid))
            {
                try
                {
                    ZenvaTecBLEUtilities.DiscoverPeripheralServicesAsync(_blePeripheral, default, uuid).AwaitSynchronously();
                    service = _blePeripheral.Services.Where(svc => svc.ID == uuid).FirstOrDefault();
                }
                catch (Exception e)
                {
                    LogString("Exception on device {0} during discovery of service {1}: {2}", Address, uuid, e);
                }
                if (service != null)
                {
                    LogString("Service {0} found on device {1}.", uuid, Address);
                    _services.TryAdd(uuid, service);
                    return true;
                }
                LogString("Service {0} was NOT found on device {1}", uuid, Address);
                return false;
            }

            LogString("Service {0} on device {1} was cached previously. Returning cached version.", uuid, Address);
            service = _services[uuid];
            return true;
        }

        /// <summary>
        /// Under the reconnect lock it stops any previous recovery, returns if the link is already
        /// up or recovery is disabled, and otherwise marks the connection Reconnecting and starts
        /// the recovery loop on the thread pool.
        /// </summary>
        private void StartRecoveryProcess()
        {
            LogString("Starting connection recovery process for device {0}...", Address);

            lock (_lockReconnectState)
            {
                if (ReconnectTask?.IsCompleted == false)
                {
                    _recoveryTokenSource.Cancel();

                    try
                    {
                        ReconnectTask?.ConfigureAwait(false).GetAwaiter().GetResult();
                    }
                    catch (OperationCanceledException)
                    {
                        //Do nothing - we need to cancel this task, and we just requested that.
                    }
                    catch (ObjectDisposedException)
                    {
                        //Caused by the cancellation token not being flagged as canceled properly. Ignore, but if this occurs, the code in StartRecoveryProcess needs to be revisited.
                    }
                    catch (Exception e)
                    {

                        LogString("Caught unhandled exception {0} waiting for recovery to end on BLE device {1}", e.Message, Address);
                    }
                }

                // The link came back while the previous task was stopping, so there is nothing to
                // recover.
                if (BleDeviceConnected)
                {
                    return;
                }

                // The previous cancellation, or the AutoRecoveryEnabled setter, may have cancelled
                // the current source. The new task needs an uncancelled token.
                if (_recoveryTokenSource.IsCancellationRequested)
                {
                    _recoveryTokenSource.Dispose();
                    _recoveryTokenSource = new CancellationTokenSource();
                }

                if (!AutoRecoveryEnabled)
                {
                    return;
                }

                // Set before the task starts, so Connect returns immediately from now on and the
                // loop's first check passes.
                _connectionState = BLEInterfaces.ConnectionState.Reconnecting;
                ReconnectTask = Task.Run(async () =>
                {
                    try
                    {
                        // Cancellation ends the task quietly. Other exceptions stay on
                        // ReconnectTask and come out when DisconnectInternal or
                        // StartRecoveryProcess waits on it.
                        await RecoveryImplementation(_recoveryTokenSource.Token).ConfigureAwait(false);
                    }
                    catch (OperationCanceledException)
                    {
                        LogString("Autorecovery cancelled for NLW device connection {0}", Address);
                    }
                });
            }
        }

        /// <summary>
        /// Tries ConnectInternal every 250 ms, plus the time each attempt takes, for up to two
        /// minutes while recovery stays enabled. It stops on the first success. The token check and
        /// the delay both throw OperationCanceledException on cancellation.
        /// </summary>
        private async Task RecoveryImplementation(CancellationToken token)
        {
            var startTime = DateTimeOffset.UtcNow;
            // The time limit is measured from the first entry. Turning recovery off also cancels
            // the token, so the delay usually ends the loop before this check does.
            while ((DateTimeOffset.UtcNow - startTime < TimeSpan.FromMinutes(2)) && AutoRecoveryEnabled)
            {
                token.ThrowIfCancellationRequested();

                // Attempts are made only while the state is Reconnecting. If something else
                // changes the state, the loop idles until it times out or is cancelled.
                if (ConnectionState == BLEInterfaces.ConnectionState.Reconnecting)
                {
                    if (ConnectInternal())
                    {
                        return;
                    }

                    // A failure after the link came up leaves the state at CONNECTING, so the
                    // link is dropped and the state returned to RECOVERING for the next attempt.
                    if (ConnectionState == BLEInterfaces.ConnectionState.Connecting)
                    {
                        await DisconnectPeripheralAsync().ConfigureAwait(false);
                        _connectionState = BLEInterfaces.ConnectionState.Reconnecting;
                    }
                }

                // The delay observes the token, so a cancellation ends the loop without waiting
                // out the interval.
                await Task.Delay(TimeSpan.FromMilliseconds(250), token).ConfigureAwait(false);
            }

            // Only a loop that gave up still shows Reconnecting. A successful connect has already
            // set Connected.
            if (ConnectionState == BLEInterfaces.ConnectionState.Reconnecting)
            {
                LogString("AutoRecovery failed to re-establish connection for device {0}.", Address);
                _connectionState = BLEInterfaces.ConnectionState.Disconnected;
            }
        }

        /// <summary>
        /// Turns on notifications for the short Next and Last characteristics, both of which must
        /// be cached. It then checks for long-write support and, when found, sets the chunk size
        /// and turns on the long pair's notifications. Any failure returns false, which fails the
        /// connect.
        /// </summary>
        private bool BondingAndSSINotificationRegistration()
        {
            // With no recorded bond, the Next notification enable is expected to trigger pairing.
            // The pairing lock is then taken with true and the wait is extended.
            var isPairingPromptExpected = !BondExists;
            LogString($"Attempting to do register for SHIP notifications on {Address}... ({nameof(isPairingPromptExpected)} = {isPairingPromptExpected})", Address);

            if (_shipServiceCharacteristics.ContainsKey(ZenvaTecUUIDs.SsiNextCharacteristicUuid))
            {
                try
                {
                    using (_zenvaTecTransceiver.AcquirePairingLock(isPairingPromptExpected))
                    {
                        var ssiNextCharacteristic =
                            _shipServiceCharacteristics[ZenvaTecUUIDs.SsiNextCharacteristicUuid];
                        // Example: an unbonded device gets 30 seconds to finish pairing, while a
                        // bonded one passes null and uses the helper's own timeout.
                        ZenvaTecBLEUtilities.SetCharacteristicNotificationStateAsync(ssiNextCharacteristic, true,
                            isPairingPromptExpected ? TimeSpan.FromSeconds(30) : (TimeSpan?)null).AwaitSynchronously();
                    }

                    if (isPairingPromptExpected)
                    {
                        LogString($"Updating BondExists to true ({Address})");
                        // The bond is recorded only after the enable succeeds, so a failed pairing
                        // expects a prompt again next time.
                        BondExists = true;
                    }
                }
                catch (Exception e)
                {
                    LogString("Exception on {0} during EnableNotification call for SSI Next characteristic: {1}", Address, e);
                    return false;
                }
            }
            else
            {
                LogString("\"Next\" characteristic not found in SHIP service for {0}.", Address);
                return false;
            }

            if (_shipServiceCharacteristics.ContainsKey(ZenvaTecUUIDs.SsiLastCharacteristicUuid))
            {
                try
                {
                    using (_zenvaTecTransceiver.AcquirePairingLock(false))
                    {
                        ZenvaTecBLEUtilities
                            .SetCharacteristicNotificationStateAsync(
                                _shipServiceCharacteristics[ZenvaTecUUIDs.SsiLastCharacteristicUuid], true)
                            .AwaitSynchronously();
                    }
                }
                catch (Exception e)
                {
                    LogString("Exception on {0} during EnableNotification call for SSI Last characteristic: {1}", Address, e);
                    return false;
                }

            }
            else
            {
                LogString("\"Last\" characteristic was not found in SHIP service for {0}.", Address);
                return false;
            }
            // Long write is detected only by the long Next characteristic. The long Last
            // characteristic is then indexed directly when its notifications are turned on.
            _deviceSupportsLongWrite = _shipServiceCharacteristics.ContainsKey(ZenvaTecUUIDs.SsiLongNextCharacteristicUuid);
            if (_deviceSupportsLongWrite)
            {
                LogString("Turning on LongWrite support for {0}", Address);
                // Example: an MTU of 185 gives min(150, 185) = 150 bytes, and an MTU of 100 gives
                // 100.
                _bleTransferSize = Math.Min(_oldMaxSSILongMessageLengthInBytes, _mtuSize);
                //LongWrite does exist. But, for some unholy reason, there's also the ability to tell if the larger message size is supported too. So, test for that and warn the customer if not.
                var longCharacteristic = _shipServiceCharacteristics[ZenvaTecUUIDs.SsiLongNextCharacteristicUuid];
                try
                {
                    ZenvaTecBLEUtilities.DiscoverCharacteristicDescriptorsAsync(longCharacteristic, default).AwaitSynchronously();
                    // Descriptor IDs are compared after ReverseUUID. When the descriptor is
                    // present the chunk size becomes 240 whatever the MTU is.
                    if (longCharacteristic.Descriptors.Any(d => d.ID.ReverseUUID() == ZenvaTecUUIDs.LongerPacketDescriptor))
                    {
                        _bleTransferSize = _optimalMaxSSILongMessageLengthInBytes;
                        LogString("Long descriptor for message size found on {0}", Address);
                    }
                }
                catch (Exception e)
                {
                    LogString("Exception on Aid {0} while trying to detect/set message size. Exception={1} - {2}", Address, e.Message, e.StackTrace);
                    return false;
                }
                LogString("Aid {0} will break messages into no larger than {1} bytes.", Address, _bleTransferSize);

                try
                {
                    using (_zenvaTecTransceiver.AcquirePairingLock(false))
                    {
                        ZenvaTecBLEUtilities.SetCharacteristicNotificationStateAsync(_shipServiceCharacteristics[ZenvaTecUUIDs.SsiLongNextCharacteristicUuid], true).AwaitSynchronously();
                        ZenvaTecBLEUtilities.SetCharacteristicNotificationStateAsync(_shipServiceCharacteristics[ZenvaTecUUIDs.SsiLongLastCharacteristicUuid], true).AwaitSynchronously();
                    }
                }
                catch (Exception e)
                {
                    LogString("Exception on {0} during EnableNotification call for SSI longwrite characteristics: {1}", Address, e);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Gives "discovery" for discovery connections, or for example "fitting on Unknown side"
        /// for a fitting connection whose Side was left at its default.
        /// </summary>
        private string GetBLELogConnectionTypeString()
        {
            return (!ConnectedForFitting) ? "discovery" : string.Format(CultureInfo.InvariantCulture, "fitting on {0} side", Side);
        }

        /// <summary>
        /// Always returns the formatted text, even when logging is off, so callers can use it as an
        /// exception message. Only the log output is prefixed with the class name.
        /// </summary>
        private string LogString(string format, params object[] parameters)
        {
            var output = string.Format(CultureInfo.InvariantCulture, format, parameters);
            if (BLELogging.Enabled)
            {
                BLELogging.LogString(string.Format(CultureInfo.InvariantCulture, "{0}: {1}", nameof(ZenvaTecBLEAidConnection), output), true);
            }
            return output;
        }
        /// <summary>
        /// Returns an empty string when logging is off, so the formatting costs nothing then.
        /// Otherwise it writes bytes as lower-case two-digit hex separated by single spaces, e.g.
        /// 0x0A, 0xFF gives "0a ff". An empty array throws.
        /// </summary>
        private string ByteArrayToHexString(byte[] data)
        {
            if (!BLELogging.Enabled) { return string.Empty; }
            if (data.Length <= 0) { throw new Exception("No data to convert to HEX string"); }

            var sBuilder = new System.Text.StringBuilder();
            if (data != null)
            {
                foreach (var dataByte in data)
                {
                    sBuilder.Append(dataByte.ToString("x2", CultureInfo.InvariantCulture));
                    sBuilder.Append(" ");
                }
                // Removes the trailing space after the last byte.
                sBuilder.Remove(sBuilder.Length - 1, 1);
            }

            return sBuilder.ToString();
        }

        /// <summary>
        /// Runs once. Disabling recovery first cancels any running loop through the setter. The
        /// recovery source is then cancelled, disposed and set to null under the reconnect lock,
        /// the connection-wide token is cancelled so in-flight connects and discoveries stop, and
        /// the peripheral reference is dropped.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    disposedValue = true;
                    // Setting the flag before the lock lets the setter's own cancellation run
                    // under the same lock without conflict.
                    AutoRecoveryEnabled = false; // Ensure recovery is halted

                    lock (_lockReconnectState)
                    {
                        _recoveryTokenSource?.Cancel();
                        _recoveryTokenSource?.Dispose();
                        _recoveryTokenSource = null;
                    }

                    _aidConnectionCancellationTokenSource?.Cancel();
                    _aidConnectionCancellationTokenSource?.Dispose();

                    if (_blePeripheral != null)
                    {
                        _blePeripheral = null;
                    }
                }
            }
        }
        /// <summary>
        /// Runs the managed cleanup path. No finalizer is declared, so cleanup happens only when
        /// this method is called.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }
    }
}
