using BLEInterfaces;
using Nibelung.CPD.Device;
using Nibelung.CPD.Exceptions;
using Nibelung.CPD.GATT;
using Nibelung.Domain;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace BLE.NoahLinkWireless
{
    /// <summary>
    /// Concrete implementation of a BLE aid connection for NoahLink Wireless.
    /// </summary>
    public class NoahLinkWirelessBLEAidConnection : BLEAidConnection, IDisposable
    {
        #region Constants
        /// <summary>
        /// Timeout length for waiting for response signals.
        /// </summary>
        private const int _signalTimeoutMs = 10 * 1000; // 10 seconds measured in milliseconds

        /// <summary>
        /// Old NLW max message length before Long Write support went in.
        /// </summary>
        private const int _oldMaxSSILongMessageLengthInBytes = 150; // 150 bytes as required by NLW protocol at the time.
        /// <summary>
        /// Max packet size for transmit (ATT_MTU in NLW code).
        /// </summary>
        private const int _optimalMaxPacketSizeInBytes = 248; // 248 bytes as required by NLW protocol and MTU negotiation for most device.
        /// <summary>
        /// Optimal NLW max message length for most.
        /// </summary>
        private const int _optimalMaxSSILongMessageLengthInBytes = 240;
        #endregion Constants

        #region Members
        /// <summary>
        /// Device from the framework that owns us and manages communications.
        /// </summary>
        private IBleDevice _bleDevice;

        /// <summary>
        /// Does this device support long write commands?
        /// We'll know when we process the services and their characteristics at connection-time.
        /// </summary>
        private bool _deviceSupportsLongWrite;

        /// <summary>
        /// Signals the arrival of a response from the hearing instrument for the current SSI command being sent.
        /// </summary>
        private readonly ManualResetEventSlim _commsSignal = new ManualResetEventSlim();

        /// <summary>
        /// Signals the disconnection of a ble device.
        /// </summary>
        private readonly AutoResetEvent _disconnectSignal = new AutoResetEvent(false);

        /// <summary>
        /// Service cache
        /// </summary>
        private readonly ConcurrentDictionary<Uuid, IService> _services;

        /// <summary>
        /// All characteristics in the SHIP service that we've done GetCharacteristic() for.
        /// </summary>
        private readonly Dictionary<Uuid, ICharacteristic> _shipServiceCharacteristics;
        /// <summary>
        /// All characteristics in the Scatternet service that we've done GetCharacteristic() for.
        /// </summary>
        private readonly Dictionary<Uuid, ICharacteristic> _scatternetCharacteristics;

        /// <summary>
        /// All characteristics in the Device Info service that we've done GetCharacteristic() for.
        /// </summary>
        private readonly Dictionary<Uuid, ICharacteristic> _deviceInfoCharacteristics;

        /// <summary>
        /// Response buffer for notifications that need to be combined.
        /// </summary>
        private List<byte> _responseBuffer = new List<byte>();
        /// <summary>
        /// Collection of bytes from response notifications.
        /// </summary>
        private byte[] _responseData;

        /// <summary>
        /// Is this the first HA Info data coming in?
        /// </summary>
        private bool _haInfoFirstByte;
        /// <summary>
        /// Total number of HA Info bytes expected.
        /// </summary>
        private int _haInfoBytesToRead;
        private bool _haInfoSubscribedToNotify;

        /// <summary>
        /// Size of BLE chunks.
        /// </summary>
        private int _bleTransferSize = 20;
        /// <summary>
        /// Size of BLE MTU for this connection.
        /// </summary>
        private int _MTUSize = 20;

        /// <summary>
        /// Object used with lock() for thread syncronization.
        /// </summary>
        private readonly object _lockObject = new object();

        /// <summary>
        /// Object used with lock() for recovery thread syncronization.
        /// </summary>
        private readonly object _lockReconnectState = new object();

        /// <summary>
        /// Connect attempt lock to serialize connecting so we can't try to open to the same device multiple times.
        /// </summary>
        private readonly object _connectAttemptLock = new object();

        //Extending beyond base class
        private readonly NoahLinkWirelessBLETransceiver _nlwTransceiver;

        /// <summary>
        /// Do we automatically attempt to get us reconnected if we get disconnected for a reason other than user-initated?
        /// </summary>
        private bool _autoRecoveryEnabled;
        #endregion Members

        #region Properties
        /// <summary>
        /// Passthrough property to get the underlying BLE device.
        /// </summary>
        internal IBleDevice BLEDevice
        {
            get { return _bleDevice; }
        }

        protected ConnectionState _connectionState;

        /// <summary>
        /// Current connection state.
        /// </summary>
        /// <returns></returns>
        public override ConnectionState ConnectionState
        {
            get { return _connectionState; }
        }

        protected Task ReconnectTask { get; set; }

        private CancellationTokenSource _recoveryTokenSource = new CancellationTokenSource();

        public override Boolean AutoRecoveryEnabled
        {
            get { return _autoRecoveryEnabled; }
            set
            {
                if (_autoRecoveryEnabled == value)
                {
                    return;
                }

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
        #endregion Properties

        #region Construction / Initialization

        /// <summary>
        /// NoahLinkWirelessBLEAidConnection constructor.
        /// </summary>
        /// <param name="bleTransciver">Associated BLE transciever that provides this BLE communications interface.</param>
        /// <param name="address">BLEAddress of the hearing instrument associated with this connection.</param>
        /// <param name="connectionSettings">Settings used on connection.</param>
        /// <param name="autoRecoveryEnabled">Option to disable retries for reestablishing a lost connection.</param>
        /// <param name="side">Nibelung Bluetooth side for this connection (left or right), None when no side is preferred</param>
        public NoahLinkWirelessBLEAidConnection(BLETransceiver bleTransciver, BLEAddress address, BLEConnectionSettings connectionSettings, bool autoRecoveryEnabled = true, Side side = Side.Unknown)
            : base(bleTransciver, address, connectionSettings, autoRecoveryEnabled, side)
        {
            _services = new ConcurrentDictionary<Uuid, IService>();
            _shipServiceCharacteristics = new Dictionary<Uuid, ICharacteristic>();
            _scatternetCharacteristics = new Dictionary<Uuid, ICharacteristic>();
            _deviceInfoCharacteristics = new Dictionary<Uuid, ICharacteristic>();
            _connectionSettings = GetValidConnectionSettings(connectionSettings);
            _nlwTransceiver = (NoahLinkWirelessBLETransceiver)bleTransciver;
        }
        #endregion Construction / Initialization

        #region BLEAidConnection Interface

        public override void Connect(bool needsSecurity = true, bool connectForDiscovery = false)
        {
            if (connectForDiscovery)
            {
                // Discovery connections are refused during an active fitting so that they do not
                // disturb the fitting link.
                if (_nlwTransceiver?.IsActiveFitting() == true)
                {
                    LogString("Attempt to connect to {0} for discovery while in a fitting. Canceling discovery connection", Address);
                    return;
                }
            }

            ConnectedForFitting = !connectForDiscovery;
            NeedsSecurity = needsSecurity;

            LogString("Attempting to connect to {0}. needsSecurity={1}, connectForDiscovery={2}", Address, needsSecurity, connectForDiscovery);

            if (_nlwTransceiver?.IsOpen() == false)
            {
                LogString("Connect attempt on {0} while programmer is not open", Address);
            }

            // While recovery is running, it owns reconnection, so a manual connect does nothing.
            if (_connectionState == ConnectionState.Reconnecting)
            {
                return;
            }

            var bleDeviceConnected = ConnectInternal();
            HandleConnectionErrors(bleDeviceConnected);
        }

        /// <summary>
        /// Disconnects BLE aid connection.
        /// </summary>
        public override void Disconnect()
        {
            if (_nlwTransceiver?.IsOpen() == false)
            {
                LogString("Calling {0}() on {1} but the programmer is not open", nameof(Disconnect), Address);
            }
            else
            {
                LogString("Calling {0}() on {1}.", nameof(Disconnect), Address);
            }

            DisconnectInternal();
        }

        public override void ResetConnection()
        {
            LogString("Calling {0}() on {1}.", nameof(ResetConnection), Address);

            if (_bleDevice != null && _bleDevice.IsConnected)
            {
                // Clearing the handlers stops DeviceOnDisconnect from running, so this planned
                // disconnect does not start auto recovery.
                _bleDevice.ClearAllPublicHandlers();
                _disconnectSignal.Reset();
                _bleDevice.OnDisconnect += ResetConnectionOnDisconnect;
                _bleDevice.Disconnect();

                // ResetConnectionOnDisconnect sets the signal. On a timeout the device is torn
                // down, and the fitting is left with the connection-dropped LED state.
                if (!_disconnectSignal.WaitOne(2 * 1000))
                {
                    LogString("{0}() Timeout for {1}.", nameof(ResetConnection), Address);
                    DisconnectDueToErrorDurringConnect();
                    _nlwTransceiver?.OnLeaveFitting(_side, true);

                    return;
                }

                //Give the host and device some breathing room before trying to connect again.
                Thread.Sleep(100);

                LogString("Calling connect for {0} on {1}", nameof(ResetConnection), Address);
                var bleDeviceConnected = ConnectInternal();
                HandleConnectionErrors(bleDeviceConnected);
            }
        }

        /// <summary>
        /// Handles the errors that may happen when connecting to a BLE device
        /// </summary>
        /// <param name="bleDeviceConnected"></param>
        private void HandleConnectionErrors(bool bleDeviceConnected)
        {
            if (!bleDeviceConnected)
            {
                DisconnectDueToErrorDurringConnect();

                if (AutoRecoveryEnabled)
                {
                    StartRecoveryProcess();
                }
            }
        }

        /// <summary>
        /// Updates the connection settings.
        /// </summary>
        /// <param name="connectionSettings">New connection settings</param>
        public override void UpdateConnectionSettingsFromInputs(BLEConnectionSettings connectionSettings)
        {
            Update(connectionSettings);
        }

        /// <summary>
        /// Sets connection settings for this connection.
        /// </summary>
        /// <param name="connectionSettings">Connection settings to use.</param>
        public override void Update(BLEConnectionSettings connectionSettings)
        {
            LogString("Call to update connection settings for {0}", Address);

            var newSettings = GetValidConnectionSettings(connectionSettings);

            if (ConnectedForCommunications)
            {
                try
                {
                    _bleDevice.UpdateConnectionParameters(newSettings.MinConnectionInterval, newSettings.MaxConnectionInterval, newSettings.SlaveLatency, newSettings.SupervisionTimeout);
                }
                catch (Exception e)
                {
                    throw new BLEDeviceCommunicationException(LogString("Update connection settings failed on {0}. {1}", Address, e));
                }
            }
            else
            {
                LogString("Aid {0} is not currently connected, but will save new connection settings...", Address);
            }

            _connectionSettings = newSettings;
        }

        /// <summary>
        /// Returns the current strength of the connection to the device.
        /// Should be between -128 dBm and 0 dBm. *1 through *10 is T-PIC format and doesn't work here.
        /// Higher numbers are better.
        /// </summary>
        /// <returns>AID connection strength.</returns>
        public override int GetConnectionStrength()
        {
            if (_nlwTransceiver?.IsOpen() == false)
            {
                LogString("Calling GetConnection strength on {0} while programmer is not open", Address);
                return 0;
            }

            var connectionStrength = 0;

            try
            {
                connectionStrength = _bleDevice.RSSI;
            }
            catch (Exception e)
            {
                LogString("Exception on {0} while getting RSSI: {1}", Address, e);
            }

            return connectionStrength;
        }

        /// <summary>
        /// Send SSI data to associated HIMSA device and return the response.
        /// </summary>
        /// <param name="next">BLE characteristic to use to indicate this is not the last item in the SSI data to send to the aid.</param>
        /// <param name="last">BLE characteristic to use to indicate this is the last piece of SSI data that should be sent to the aid.</param>
        /// <param name="dataOut">Data to send to the aid.</param>
        /// <param name="expectResponse">True if we're expecting a response, false if we're just sending.</param>
        public override byte[] ExchangeHearingAidData(BLECharacteristic<byte[]> next, BLECharacteristic<byte[]> last, byte[] dataOut, bool expectResponse = true)
        {
            byte[] responseData = null;
            if (ConnectedForCommunications)
            {
                _nlwTransceiver.OnFittingStartDataTransfer(Side);

                // The dictionary indexer throws KeyNotFoundException if the characteristics were
                // not cached during connect. The long pair is only used when bonding registration
                // set the long-write flag.
                var shipNextCharacteristic = _deviceSupportsLongWrite ? _shipServiceCharacteristics[NoahlinkWirelessUuids.SsiLongNextCharacteristicUuid] : _shipServiceCharacteristics[NoahlinkWirelessUuids.SsiNextCharacteristicUuid];
                var shipLastCharacteristic = _deviceSupportsLongWrite ? _shipServiceCharacteristics[NoahlinkWirelessUuids.SsiLongLastCharacteristicUuid] : _shipServiceCharacteristics[NoahlinkWirelessUuids.SsiLastCharacteristicUuid];

                ICharacteristic characteristicToWrite = null;

                LogString("Aid {0} start SSI send message of {1} bytes", Address, dataOut.Length);

                //Since this is the request that all response notifications will be for, prepare now.
                lock (_lockObject)
                {
                    _responseBuffer.Clear();
                }
                _commsSignal.Reset();

                //Loop through sending full packets.
                var currentIndex = 0;
                while (currentIndex < dataOut.Length)
                {
                    var remainingDataLength = dataOut.Length - currentIndex;
                    
                    //Take only the full packet size, or whatever we have in the case of the last one.
                    var perPacketSize = Math.Min(_bleTransferSize, remainingDataLength);

                    //Build the packet.
                    var data = new byte[perPacketSize];
                    Buffer.BlockCopy(dataOut, currentIndex, data, 0, perPacketSize);

                    //Now that we have the data, decide which characteristic to use.
                    characteristicToWrite = remainingDataLength > _bleTransferSize ? shipNextCharacteristic : shipLastCharacteristic;

                    try
                    {
                        LogString("Sending {0} characteristic to {1} with data packet: {2}",
                            characteristicToWrite == shipLastCharacteristic ? "Last" : "Next", Address, ByteArrayToHexString(data));

                        characteristicToWrite.WriteValueWithoutResponse(data);
                    }
                    catch (Exception e)
                    {
                        throw new BLEDeviceCommunicationException(LogString("Exception when trying to write SSI command for aid {0}: {1}", Address, e));
                    }

                    currentIndex += _bleTransferSize;
                }

                LogString("Aid {0} SSI send end message", Address);

                if (expectResponse)
                {
                    // On a timeout the fitting LEDs are still returned to their idle state before
                    // the exception is thrown.
                    if (!_commsSignal.Wait(_signalTimeoutMs))
                    {
                        UpdateLedsOnFittingDataTransferEnd();
                        throw new BLEDeviceTimeoutException(LogString("Timeout waiting for aid {0} to respond to SSI command.", Address));
                    }

                    //Data received.
                    responseData = _responseData;
                }
            }
            else
            {
                UpdateLedsOnFittingDataTransferEnd(forceLedStateToConnectionDropped: true);
                throw new BLEDeviceNotConnectedException(LogString("Device {0} is not connected for SSI data exchange.", Address));
            }

            UpdateLedsOnFittingDataTransferEnd();
            return responseData;
        }

        /// <summary>
        /// Queries characteristic for discovery info and blocks until the query finishes.
        /// </summary>
        /// <param name="characteristics">BLE characteristics to use.</param>
        /// <param name="dataOut">Byte array to send with the query.</param>
        /// <returns>Response data received from the device.</returns>
        public override byte[] GetWirelessDiscoveryInfo(BLECharacteristic<byte[]> characteristics, byte[] dataOut)
        {
            // Subscription happens once per connection. The flag is cleared on every disconnect
            // path, so the next request subscribes again.
            if (!_haInfoSubscribedToNotify && !HaInfoSubscribeForNotify())
            {
                throw new BLEDeviceCommunicationException(LogString("Error subscribing to wireless discovery info notifications for device {0}.", Address));
            }
            // This must be set before any write so that the first incoming notification is read as
            // the one carrying the length byte.
            _haInfoFirstByte = true;

            if (ConnectedForCommunications)
            {
                LogString("Attempting to get wireless discovery data on device {0}...", Address);
                var characteristic = _shipServiceCharacteristics[characteristics.GUID.ToUuid()];

                if (characteristic != null)
                {
                    //Since this is the request that all response notifications will be for, prepare now.
                    lock (_lockObject)
                    {
                        _responseBuffer.Clear();
                    }
                    _commsSignal.Reset();

                    //No long write stuff (see ExchangeHearingAidData() above) for this, only one characteristic needed.
                    var remainingttlLength = dataOut.Length;

                    //Loop through sending full packets if needed.
                    var currentIndex = 0;
                    while (currentIndex < dataOut.Length)
                    {
                        remainingttlLength = dataOut.Length - currentIndex;

                        //Take only the full packet size, or whatever we have in the case of the last one.
                        var perPacketSize = Math.Min(_bleTransferSize, remainingttlLength);

                        //Build the packet.
                        var data = new byte[perPacketSize];
                        Buffer.BlockCopy(dataOut, currentIndex, data, 0, perPacketSize);

                        //Send it.
                        try
                        {
                            characteristic.WriteValueWithoutResponse(data);
                        }
                        catch (Exception e)
                        {
                            throw new BLEDeviceCommunicationException(LogString("Exception while sending wireless discovery info request for device {0}: {1}", Address, e));
                        }

                        currentIndex += _bleTransferSize;
                    }

                    if (!_commsSignal.Wait(_signalTimeoutMs))
                    {
                        throw new BLEDeviceTimeoutException(LogString("Timeout waiting for aid {0} to respond to wireless discovery info request.", Address));
                    }
                }
                else
                {
                    throw new BLEDeviceCommunicationException(LogString("Cannot find wireless discovery characteristic for device {0}", Address));
                }
            }
            else
            {
                throw new BLEDeviceNotConnectedException(LogString("Device {0} is not connected for wireless discovery info request.", Address));
            }

            return _responseData;
        }

        /// <summary>
        /// Reads value of the specified characteristic.
        /// </summary>
        /// <param name="characteristic">Characteristic to read.</param>
        /// <returns>True if read was successful.</returns>
        public override bool ReadCharacteristic<T>(BLECharacteristic<T> characteristic)
        {
            if (ConnectedForCommunications)
            {
                if (!_shipServiceCharacteristics.ContainsKey(characteristic.GUID.ToUuid()) && !_deviceInfoCharacteristics.ContainsKey(characteristic.GUID.ToUuid()))
                {
                    characteristic._data = null;
                    return false;
                }

                var framCharacteristic = _shipServiceCharacteristics.ContainsKey(characteristic.GUID.ToUuid()) ? _shipServiceCharacteristics[characteristic.GUID.ToUuid()] : _deviceInfoCharacteristics[characteristic.GUID.ToUuid()];
                
                LogString("ReadCharacteristic {0} called on device {1}", framCharacteristic.Uuid, Address);

                if (framCharacteristic != null)
                {
                    if (ConnectedForFitting)
                    {
                        _nlwTransceiver.OnFittingStartDataTransfer(Side);
                    }
                    var success = false;

                    try
                    {
                        var data = framCharacteristic.ReadValue().Data.ToArray();
                        characteristic._data = data;
                        success = true;

                        LogString("ReadCharacteristic {0} on device {1} returned data {2}", framCharacteristic.Uuid, Address, ByteArrayToHexString(data));
                    }
                    catch (Exception e)
                    {
                        LogString("Exception during ReadCharacteristic {0} on device {1}: {2}", framCharacteristic.Uuid, Address, e);
                    }

                    if (ConnectedForFitting)
                    {
                        UpdateLedsOnFittingDataTransferEnd();
                    }
                    return success;
                }
                else
                {
                    throw new BLEDeviceCommunicationException(LogString("Cannot find characteristic {0} for reading on device {1}", characteristic.GUID, Address));
                }
            }
            if (ConnectedForFitting)
            {
                UpdateLedsOnFittingDataTransferEnd(forceLedStateToConnectionDropped: true);
            }
            throw new BLEDeviceNotConnectedException(LogString("Device {0} is not connected for ReadCharacteristic.", Address));
        }

        /// <summary>
        /// Writes value of the specified characteristic.
        /// </summary>
        /// <param name="characteristic">Characteristic to write.</param>
        /// <returns>True if write was successful.</returns>
        public override bool WriteCharacteristic<T>(BLECharacteristic<T> characteristic)
        {
            if (ConnectedForCommunications)
            {
                if (!(characteristic._data is byte[])) //Only support byte[] data for this method.
                {
                    throw new ArgumentException("NoahLink WriteCharacteristic can only work with byte array data.", nameof(characteristic));
                }

                var data = (byte[])(object)characteristic._data;
                var framCharacteristic = _shipServiceCharacteristics[characteristic.GUID.ToUuid()];

                LogString("WriteCharacteristic {0} called on device {1} with data {2}", framCharacteristic.Uuid, Address, ByteArrayToHexString(data));

                if (framCharacteristic != null)
                {
                    if (ConnectedForFitting)
                    {
                        _nlwTransceiver.OnFittingStartDataTransfer(Side);
                    }

                    try
                    {
                        framCharacteristic.WriteValueWithoutResponse(data);

                        if (ConnectedForFitting)
                        {
                            UpdateLedsOnFittingDataTransferEnd();
                        }
                        return true;
                    }
                    catch (Exception e)
                    {
                        LogString("Exception during WriteCharacteristic {0} on device {1}: {2}", framCharacteristic.Uuid, Address, e);
                        if (ConnectedForFitting)
                        {
                            UpdateLedsOnFittingDataTransferEnd();
                        }
                        return false;
                    }
                }
                LogString("Cannot find characteristic {0} for writing on device {1}", characteristic.GUID, Address);
                if (ConnectedForFitting)
                {
                    UpdateLedsOnFittingDataTransferEnd();
                }
                return false;
            }
            if (ConnectedForFitting)
            {
                UpdateLedsOnFittingDataTransferEnd(forceLedStateToConnectionDropped: true);
            }
            LogString("Device {0} is not connected for WriteCharacteristic.", Address);
            return false;
        }

        /// <summary>
        /// Discover all services of the connected NoahLink Wireless device.
        /// </summary>
        /// <returns>Collection of services offered by the device.</returns>
        public override List<BLEUUID> DiscoverServices()
        {
            LogString("{0}() called on device {1}...", nameof(DiscoverServices), Address);
            var result = new List<BLEUUID>();

            if (_nlwTransceiver?.IsOpen() == true)
            {
                var rawServices = _bleDevice.DiscoverServices();
                foreach (var rawService in rawServices)
                {
                    var service = new HimsaBLEUUID(rawService.Uuid);
                    result.Add(service);
                    if (_services.ContainsKey(rawService.Uuid))
                    {
                        LogString("{0} - service {1} already exists for device {2}, replacing in cache.", nameof(DiscoverServices), service, Address);
                        _services[rawService.Uuid] = rawService;
                    }
                    else
                    {
                        _services.TryAdd(rawService.Uuid, rawService);
                    }
                }
            }
            else
            {
                LogString("Attempt to discover _services on {0} while programmer is not open", Address);
            }

            return result;
        }

        /// <summary>
        /// Determines if the specified service is available on the remote device.
        /// </summary>
        /// <param name="uuidService">Service ID (from DiscoverServices).</param>
        /// <returns>True if service is available, false otherwise.</returns>
        public override bool IsServiceAvailable(BLEUUID uuidService)
        {
            if (_nlwTransceiver?.IsOpen() == true)
            {
                var serviceId = new HimsaBLEUUID(uuidService);

                if (BleDeviceConnected)
                {
                    IService framService;
                    return TryGetService(serviceId, out framService);
                }
            }
            else
            {
                LogString("Attempt to discover service {0} on {1} while programmer is not open", uuidService, Address);
            }

            return false;
        }

        #endregion BLEAidConnection Interface

        #region Private Methods

        /// <summary>
        /// Ensures the connection settings fall within the spec parameters.
        /// </summary>
        /// <param name="proposedSettings">Connection settings to check.</param>
        /// <returns>Connection settings adjusted to valid values.</returns>
        public static BLEConnectionSettings GetValidConnectionSettings(BLEConnectionSettings proposedSettings)
        {
            var minInterval = proposedSettings.MinConnectionInterval;
            var maxInterval = proposedSettings.MaxConnectionInterval;
            var slaveLatency = proposedSettings.SlaveLatency;
            var supervisionTimeout = proposedSettings.SupervisionTimeout;
            var timeToWaitForConnection = proposedSettings.TimeToWaitForConnection;

            //If the minInterval and maxInterval values are uninitialized, apply default values of 7.5ms.
            if (minInterval == 0)
            {
                var interval = 5.0f; // initial value of 5ms is required by protocol

                while (interval < 7.5) // 7.5 ms is minumum required by protocol
                {
                    // keep adding 5ms until minimum value of 7.5ms is reached
                    interval = interval + 5;
                }
                // With minInterval 0 the loop takes 5 to 10 ms, and 10 / 1.25 gives 8 units; the
                // clamp below then raises that to 10 units.
                minInterval = (ushort)Math.Round((interval / 1.25), 0, MidpointRounding.AwayFromZero);
            }
            // Intervals are in 1.25 ms units: minInterval is held to 10..4000 units and
            // maxInterval is kept at least 10 units above it, so a min of 10 gives a max of at
            // least 20.
            minInterval = minInterval < 10 ? (ushort)10 : (minInterval >= 4000 ? (ushort)4000 : minInterval);
            maxInterval = maxInterval < minInterval + 10 ? (ushort)(minInterval + 10) : maxInterval;
            maxInterval = maxInterval > 4000 ? (ushort)4000 : maxInterval;
            slaveLatency = slaveLatency > 499 ? (ushort)499 : slaveLatency;

            //Calculate minimum allowed supervision timeout.
            var calculatedMinTimeout = (ushort)((1 + slaveLatency) * (maxInterval * 2));
            // Timeouts below 6000 go straight to 6000 without being compared to the computed
            // minimum; only values of 6000 and up are raised to that minimum plus 10, and the
            // result is capped at 32000.
            supervisionTimeout = supervisionTimeout < 6000 ? (ushort)6000 : (supervisionTimeout < calculatedMinTimeout ? (ushort)(calculatedMinTimeout + 10) : supervisionTimeout);
            supervisionTimeout = supervisionTimeout > 32000 ? (ushort)32000 : supervisionTimeout;

            // A negative wait time is treated as zero, meaning no wait.
            timeToWaitForConnection = timeToWaitForConnection < 0 ? 0 : timeToWaitForConnection;

            return new BLEConnectionSettings(minInterval, maxInterval, supervisionTimeout, slaveLatency, timeToWaitForConnection);
        }

        private void UpdateLedsOnFittingDataTransferEnd(bool forceLedStateToConnectionDropped = false)
        {
            // The LED shows a dropped connection when the caller forces it or the link is no
            // longer up.
            var ledStateConnectionDropped = forceLedStateToConnectionDropped || !IsConnected();
            _nlwTransceiver.OnFittingEndDataTransfer(Side, ledStateConnectionDropped);
        }

        /// <summary>
        /// Is the BLE device connected and ours?
        /// </summary>
        private bool BleDeviceConnected
        {
            get { return (_nlwTransceiver != null && _bleDevice != null && _bleDevice.IsConnected); }
        }

        /// <summary>
        /// Is the connection on our end ready for communications?
        /// </summary>
        private bool ConnectedForCommunications
        {
            get
            {
                return BleDeviceConnected && _connectionState == ConnectionState.Connected;
            }
        }
        

        /// <summary>
        /// Attempt to actually connect to the BLE device.
        /// </summary>
        private bool ConnectInternal()
        {
            // This serializes manual connects with the recovery loop, which calls ConnectInternal
            // from a pool thread.
            lock (_connectAttemptLock)
            {
                if (BleDeviceConnected)
                {
                    LogString("Already connected to BLE device {0} on NLW transceiver {1}", Address, _bleTransceiver?.SerialNumber ?? "Unknown");
                    return true;
                }

                if (!BleDeviceConnected && _nlwTransceiver != null)
                {
                    //The actual BLE connection using the NL Wireless driver library.
                    try
                    {
                        LogString("=== Connect attempt on {0} for {1} with {2} ===", Address, GetBLELogConnectionTypeString(), _connectionSettings.ToString());

                        if (_bleDevice == null)
                        {
                            _bleDevice = _nlwTransceiver.ConnectToBleDevice(Address, _connectionSettings, DeviceOnDisconnect);
                        }
                        else
                        {
                            _nlwTransceiver.ConnectToBleDevice(_bleDevice, _connectionSettings, DeviceOnDisconnect);
                        }
                    }
                    catch (Exception e)
                    {
                        //If we're already connected, we can detect that as a special case and ignore it.
                        if (!(e is ConnectException) || !e.Message.Contains("Already connected to address"))
                        {
                            LogString("Exception when connecting to {0} for {1}: {2}", Address, GetBLELogConnectionTypeString(), e);
                            return false;
                        }
                        else
                        {
                            LogString("Tried to connect, but NLW framework says we're already connected to {0}", Address);
                        }
                    }

                    //Now that we're connected, we should negotiate the MTU size through the NLW driver DLL.
                    try
                    {
                        LogString("Pre-negotation MTU size for {0} is {1}", Address, _bleDevice.MtuSize);
                        _MTUSize = _bleDevice.NegotiateMTU();
                        LogString("Post-negotiation MTU size for {0} is {1}", Address, _MTUSize);
                    }
                    catch (Exception e2)
                    {
                        LogString("Exception after connection to {0}: {1}", Address, e2);
                        return false;
                    }

                    //Ensure we're still connected after MTU negotiation, as we can be disconnected by this point due to MTU errors out in the NLW BLE DLL.
                    if (!BleDeviceConnected)
                    {
                        LogString("Aid {0} not connected after MTU negotiation.", Address);
                        return false;
                    }
                }

                if (BleDeviceConnected)
                {
                    // The state is Ready while services are cached and bonding runs, and becomes
                    // Connected only at the end. ConnectedForCommunications therefore stays false
                    // until setup is complete.
                    _connectionState = ConnectionState.Connecting;

                    if (ConnectedForFitting)
                    {
                        _nlwTransceiver.OnEnterFitting(Side);
                    }

                    LogString("Initial connection to {0} for {1} successful. Attempting to find SHIP service...", Address, GetBLELogConnectionTypeString());

                    // The SHIP service is required. Device Info and Scatternet are optional, and
                    // the Scatternet result only decides whether scatternet is switched off during
                    // bonding.
                    if (!TryCacheCharacteristics(NoahlinkWirelessUuids.SsiShipService, _shipServiceCharacteristics, "SHIP"))
                        return false;

                    TryCacheCharacteristics(NoahlinkWirelessUuids.SsiDeviceInfoService, _deviceInfoCharacteristics, "Device Info");

                    var deviceSupportsScatternet = TryCacheCharacteristics(NoahlinkWirelessUuids.ZenrovioScatternetService, _scatternetCharacteristics, "Scatternet");

                    // If we're connecting for fitting and the connection needs security, perform the required bonding and enable notifications
                    if (ConnectedForFitting && !BondingAndSSINotificationRegistration(NeedsSecurity, deviceSupportsScatternet))
                    {
                        return false;
                    }

                    _connectionState = ConnectionState.Connected;
                    return true;
                }

                LogString("Connection supposedly made to {0} for {1}, but IsConnected was false afterwards during connect.", Address, GetBLELogConnectionTypeString());
                return false;
            }
        }
        
        private bool TryCacheCharacteristics(Uuid serviceUuid, IDictionary<Uuid, ICharacteristic> characteristicDictionary, string serviceDescription = "")
        {
            IService service = null;

            if (TryGetService(serviceUuid, out service))
            {
                try
                {
                    if (service.Characteristics.Any())
                    {
                        foreach (var characteristic in service.Characteristics)
                        {
                            if (!characteristicDictionary.ContainsKey(characteristic.Uuid))
                            {
                                characteristicDictionary.Add(characteristic.Uuid, characteristic);
                            }
                        }

                        return true;
                    }
                }
                catch (Exception e)
                {
                    LogString("Exception when trying to read {0} characteristics on {1} for {2}: {3}", serviceDescription, Address, GetBLELogConnectionTypeString(), e);
                    return false;
                }
            }
            else
            {
                LogString("{0} service on {1} was not found for {2}", serviceDescription, Address, GetBLELogConnectionTypeString());
                return false;
            }

            return false;
        }

        private bool HaInfoSubscribeForNotify()
        {
            if (_haInfoSubscribedToNotify)
                return true;

            LogString("Attempting to register discovery service notification on {0}...", Address);

            // The presence of the Scatternet service is taken here as the sign that the device is
            // bonded.
            var isBonded = IsServiceAvailable(NoahlinkWirelessUuids.ZenrovioScatternetService.ToBLEUUID());

            if (_shipServiceCharacteristics.ContainsKey(NoahlinkWirelessUuids.SsiHAInfoUuid))
            {
                try
                {
                    // Don't do bonding change if we're already bonded (may have been done in previous Connect for fitting) unless the connection doesn't need security
                    if (!NeedsSecurity || isBonded)
                    {
                        try
                        {
                            _shipServiceCharacteristics[NoahlinkWirelessUuids.SsiHAInfoUuid].EnableNotification(HaInfoCallback);
                        }
                        catch (Exception e)
                        {
                            // This may occur on halo because the characteristic doesn't support secure encryption, but we need to do it anyway to communication with halo
                            LogString("Exception subscribing to HAInfo notifications on address {0}. This could be a Halo device. {1}", Address, e);
                            _shipServiceCharacteristics[NoahlinkWirelessUuids.SsiHAInfoUuid].EnableNotificationWithoutCCCD(HaInfoCallback);
                        }
                    }
                    else
                    {
                        _shipServiceCharacteristics[NoahlinkWirelessUuids.SsiHAInfoUuid].EnableNotificationWithoutCCCD(HaInfoCallback);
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

            _haInfoSubscribedToNotify = true;
            return true;
        }

        private bool BondingAndSSINotificationRegistration(bool NeedsSecurity, bool deviceSupportsScatternet)
        {
            // Secure the bond
            if (NeedsSecurity)
            {
                LogString("Attempting to do secure bond on {0}...", Address);
                try
                {
                    _bleDevice.SecurityManager.PerformBonding(null);
                }
                catch (Exception e)
                {
                    // An error is tolerated only when it is a BondingException reporting an
                    // existing bond. Any other error is fatal.
                    if (!(e is BondingException) || !e.Message.Contains("Bond has already been established"))
                    {
                        LogString("Exception on {0} during secure bonding: {1}", Address, e);
                        return false;
                    }
                }

                // Turn off scatternet
                if (deviceSupportsScatternet)
                {
                    LogString("Attempting to disable scatternet for a fitting");
                    try
                    {
                        // Scatternet is switched off for the duration of a secure fitting.
                        // DisconnectInternal writes 1 to turn it back on before dropping the link.
                        _scatternetCharacteristics[NoahlinkWirelessUuids.ZenrovioScatternetEnabledCharacteristic].WriteValue(new byte[1] { 0 });
                    }
                    catch (Exception e)
                    {
                        LogString("Exception on {0} during WriteValue for ScatternetEnabled characteristic: {1}", Address, e);
                        return false;
                    }
                }
            }

            // Turn on notifications.
            LogString("Attempting to do register for SHIP notifications on {0}...", Address);
            if (_shipServiceCharacteristics.ContainsKey(NoahlinkWirelessUuids.SsiNextCharacteristicUuid))
            {
                try
                {
                    _shipServiceCharacteristics[NoahlinkWirelessUuids.SsiNextCharacteristicUuid].EnableNotification(eventArgs => SsiResponseCallback(false, eventArgs));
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
            if (_shipServiceCharacteristics.ContainsKey(NoahlinkWirelessUuids.SsiLastCharacteristicUuid))
            {
                try
                {
                    _shipServiceCharacteristics[NoahlinkWirelessUuids.SsiLastCharacteristicUuid].EnableNotification(eventArgs => SsiResponseCallback(true, eventArgs));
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

            // Long write is turned on only when the long Next characteristic exists, and long Last
            // is then assumed to exist too. The chosen chunk size is also the step that
            // ExchangeHearingAidData uses to pick Next or Last.
            _deviceSupportsLongWrite = _shipServiceCharacteristics.ContainsKey(NoahlinkWirelessUuids.SsiLongNextCharacteristicUuid);
            if (_deviceSupportsLongWrite)
            {
                LogString("Turning on LongWrite support for {0}", Address);
                // Without the longer packet descriptor, chunks are capped at 150 bytes and at the
                // negotiated MTU, e.g. an MTU of 100 gives 100-byte chunks.
                _bleTransferSize = Math.Min(_oldMaxSSILongMessageLengthInBytes, _MTUSize);

                var framLongNextChara = _shipServiceCharacteristics[NoahlinkWirelessUuids.SsiLongNextCharacteristicUuid];

                try
                {
                    // With the descriptor, the packet length is raised to 248 and the chunk to
                    // 240. A failure here is only logged, so the 150/MTU size stays in force.
                    if (framLongNextChara.Descriptors.Any(d => d.Uuid == NoahlinkWirelessUuids.LongerPacketDescriptor))
                    {
                        _bleDevice.UpdatePacketLength(_optimalMaxPacketSizeInBytes);
                        _bleTransferSize = _optimalMaxSSILongMessageLengthInBytes;
                        LogString("Long descriptor for message size found on {0}", Address);
                    }
                }
                catch (Exception e)
                {
                    LogString("Exception on Aid {0} while trying to detect/set message size. Exception={1} - {2}", Address, e.Message, e.StackTrace);
                }

                LogString("Aid {0} will break messages into no larger than {1} bytes.", Address, _bleTransferSize);

                try
                {
                    _shipServiceCharacteristics[NoahlinkWirelessUuids.SsiLongNextCharacteristicUuid].EnableNotification(eventArgs => SsiResponseCallback(false, eventArgs));
                    _shipServiceCharacteristics[NoahlinkWirelessUuids.SsiLongLastCharacteristicUuid].EnableNotification(eventArgs => SsiResponseCallback(true, eventArgs));
                }
                catch (Exception e)
                {
                    LogString("Exception on {0} during EnableNotification call for SSI longwrite characteristics: {1}", Address, e);
                    return false;
                }
            }

            return true;
        }

        private void DisconnectDueToErrorDurringConnect()
        {
            LogString("Attempting internal disconnect from {0} because of problems during connection for {1}", Address, GetBLELogConnectionTypeString());

            try
            {
                if (_bleDevice != null)
                {
                    _bleDevice.CancelConnection();
                    _bleDevice.Disconnect();
                }
            }
            catch (Exception e)
            {
                LogString("Exception during requested disconnect from {0} during connect for {1}: {2}", Address, GetBLELogConnectionTypeString(), e);
            }
            finally
            {
                if (_bleDevice != null)
                {
                    _bleDevice.ClearAllPublicHandlers();
                    _bleDevice.Dispose();
                    _bleDevice = null;
                }
                _connectionState = ConnectionState.Disconnected;

                if (ConnectedForFitting)
                {
                    _nlwTransceiver.OnLeaveFitting(Side, true);
                }
                _haInfoSubscribedToNotify = false;
            }
        }

        private void DisconnectInternal()
        {
            lock (_lockReconnectState)
            {
                // Any running recovery is cancelled and waited for before the disconnect, so that
                // it cannot reconnect straight afterwards. A cancelled token source is replaced so
                // that later recovery can start.
                if (ReconnectTask?.IsCompleted == false)
                {
                    _recoveryTokenSource.Cancel();
                    try
                    {
                        ReconnectTask.ConfigureAwait(false).GetAwaiter().GetResult();
                    }
                    catch (OperationCanceledException)
                    {
                    }
                    catch (ObjectDisposedException)
                    {
                    }
                    catch (Exception recoveryException)
                    {
                        LogString("Caught unhandled exception {0} waiting for recovery to end on BLE device {1}", recoveryException.Message, Address);
                    }
                }

                if (_recoveryTokenSource.IsCancellationRequested)
                {
                    _recoveryTokenSource.Dispose();
                    _recoveryTokenSource = new CancellationTokenSource();
                }

                var bleDeviceIsConnected = false;
                try
                {
                    bleDeviceIsConnected = _bleDevice?.IsConnected == true;
                }
                catch
                { }

                var autoRecoveryEnabledWhenConnected = AutoRecoveryEnabled;

                // Recovery is switched off around a disconnect the caller asked for. The setter
                // cancels any running recovery token, and the previous setting is restored
                // afterwards.
                if (bleDeviceIsConnected)
                {
                    // we need to temporarily disable autorecovery in order to disconnect without resuming
                    AutoRecoveryEnabled = false;
                }

                try
                {
                    if (_bleDevice != null && _bleDevice.IsConnected)
                    {
                        _disconnectSignal.Reset();
                        if (NeedsSecurity && _scatternetCharacteristics.Count > 0)
                        {
                            LogString("Attempting to enable scatternet for a disconnect on a secure conenction");
                            _scatternetCharacteristics[NoahlinkWirelessUuids.ZenrovioScatternetEnabledCharacteristic].WriteValue(new byte[] { 1 });
                        }
                        _bleDevice.Disconnect();

                        // If no disconnect event arrives within 2 seconds, the device is dropped
                        // so that the next connect creates a new one.
                        if (!_disconnectSignal.WaitOne(2 * 1000))
                        {
                            LogString("Disconnect not detected for {0} after 2 seconds.", Address);
                            _bleDevice.Dispose();
                            _bleDevice = null;
                        }
                    }
                }
                catch (Exception e)
                {
                    LogString("Exception on disconnect for device {0}: {1}", Address, e);
                }
                finally
                {
                    _connectionState = ConnectionState.Disconnected;
                    if (ConnectedForFitting)
                    {
                        _nlwTransceiver.OnLeaveFitting(Side, false);
                    }

                    _haInfoSubscribedToNotify = false;

                    // Re-enable autorecovery if we're no longer connected and we needed to disable it
                    if (bleDeviceIsConnected && autoRecoveryEnabledWhenConnected != AutoRecoveryEnabled)
                    {
                        AutoRecoveryEnabled = autoRecoveryEnabledWhenConnected;
                    }
                }

                _bleTransceiver.StopConnection(this);
            }
        }

        public override bool WaitForDisconnection(double timeout)
        {
            // Always returns false without waiting.
            return false; //This transceiver has always disconnected by the time we get here.
        }
        #endregion Private Methods

        #region BLE Callbacks
        private void DeviceOnDisconnect(object sender, DisconnectEventArgs e)
        {
            // Handlers are cleared first so that this device raises no further callbacks. Only
            // SHIP characteristics are cleared here; other caches keep stale entries until they
            // are overwritten.
            _bleDevice?.ClearAllPublicHandlers();

            LogString("Ble device disconnect detected on {0} which was connected for {1}. HCI error code: {2} - {3}", Address, GetBLELogConnectionTypeString(), e.Reason, e.ReasonText);
            _deviceSupportsLongWrite = false;
            _haInfoSubscribedToNotify = false;
            _services.Clear();
            _shipServiceCharacteristics.Clear();
            _connectionState = ConnectionState.Disconnected;

            if (ConnectedForFitting)
            {
                _nlwTransceiver.OnLeaveFitting(Side, !e.TerminatedByLocalHost);
                // Disconnect reason 5 turns off recovery and the fitting flag, so the link is not
                // retried.
                if (e.Reason == 5)
                {
                    AutoRecoveryEnabled = false;
                    ConnectedForFitting = false;
                }
            }
            _disconnectSignal.Set();

            // Recovery starts only for disconnects the remote side caused. Local disconnects are
            // deliberate.
            if (!e.TerminatedByLocalHost && AutoRecoveryEnabled)
            {
                StartRecoveryProcess();
            }
        }

        private void ResetConnectionOnDisconnect(object sender, DisconnectEventArgs e)
        {
            LogString("Reset Connection disconnect event received.");
            _bleDevice.OnDisconnect -= ResetConnectionOnDisconnect;

            _services.Clear();
            _shipServiceCharacteristics.Clear();
            _deviceInfoCharacteristics.Clear();
            _haInfoSubscribedToNotify = false;
            _disconnectSignal.Set();
        }

        private void SsiResponseCallback(bool isLast, NotificationEventArgs notificationEventArgs)
        {
            lock (_lockObject)
            {
                LogString("Aid {0} SSI Response packet received: {1}", Address, ByteArrayToHexString(notificationEventArgs.Value.ToArray()));

                // The response to one SSI command arrives as several notifications on Next, ending
                // with one on Last. They are gathered here under the lock and handed over as a
                // whole once Last arrives.
                _responseBuffer.AddRange(notificationEventArgs.Value);

                if (isLast)
                {
                    LogString("Aid {0} SSI Response complete.", Address);

                    _responseData = _responseBuffer.ToArray();
                    _responseBuffer.Clear();

                    _commsSignal.Set();
                }
            }
        }

        private void HaInfoCallback(NotificationEventArgs notificationEventArgs)
        {
            lock (_lockObject)
            {
                if (_haInfoFirstByte)
                {
                    _haInfoFirstByte = false;
                    // The first notification begins with a length byte that is not part of the
                    // payload. The request is complete once at least that many payload bytes are
                    // buffered, e.g. 05 aa bb followed by cc dd ee yields five bytes.
                    _haInfoBytesToRead = notificationEventArgs.Value.First(); //First byte contains actual HA Info response length.
                    
                    LogString("Aid {0} HAInfo number of bytes to read: {1}", Address, _haInfoBytesToRead);

                    if (notificationEventArgs.Value.Count > 1)
                    {
                        var bytes = notificationEventArgs.Value.Skip(1).ToArray(); //Pull out the rest of the bytes.

                        _responseBuffer.AddRange(bytes);
                        LogString("Aid {0} HAInfo packet: {1}", Address, ByteArrayToHexString(bytes));
                    }
                }
                else
                {
                    _responseBuffer.AddRange(notificationEventArgs.Value);
                    LogString("Aid {0} HAInfo packet: {1}", Address, ByteArrayToHexString(notificationEventArgs.Value.ToArray()));
                }

                // A length byte of zero completes the request on the first packet. Bytes past the
                // declared length stay in the returned array.
                if (_responseBuffer.Count >= _haInfoBytesToRead)
                {
                    _responseData = _responseBuffer.ToArray();
                    _responseBuffer.Clear();

                    _commsSignal.Set();
                }
            }
        }
        #endregion BLE Callbacks

        #region Service / Characteristic Retrieval

        /// <summary>
        /// Attempts to retrieve a service from a GUID.
        /// </summary>
        /// <param name="uuid">The service's GUID.</param>
        /// <param name="service">The service, or null if unavailable.</param>
        /// <returns>True if the service was successfully retrieved, false otherwise.</returns>
        private Boolean TryGetService(Uuid uuid, out IService service)
        {
            service = null;

            if (!BleDeviceConnected)
            {
                LogString("Attempt to get service {0} while device {1} is disconnected.", uuid, Address);
                return false;
            }

            // Services are cached by UUID for the life of the link. Disconnect handlers clear the
            // cache so that stale handles are not reused.
            if (!_services.ContainsKey(uuid))
            {
                //Add the service to the cache.
                try
                {
                    service = _bleDevice.DiscoverService(uuid);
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

        #endregion Service / Characteristic Retrieval

        #region Recovery

        /// <summary>
        /// Start autorecovery for a lost connection to this Nibelung BLE peripheral
        /// </summary>
        private void StartRecoveryProcess()
        {
            if (disposedValue)
            {
                return;
            }
            LogString("Starting connection recovery process for device {0}...", Address);

            // Only one recovery task runs at a time. An older one is cancelled and waited for
            // under the lock before a new one starts.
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
                    }
                    catch (ObjectDisposedException)
                    {
                    }
                    catch (Exception recoveryException)
                    {
                        LogString("Caught unhandled exception {0} waiting for recovery to end on BLE device {1}", recoveryException.Message, Address);
                    }
                }

                if (BleDeviceConnected)
                {
                    return;
                }

                if (_recoveryTokenSource.IsCancellationRequested)
                {
                    _recoveryTokenSource.Dispose();
                    _recoveryTokenSource = new CancellationTokenSource();
                }

                if (!AutoRecoveryEnabled)
                {
                    return;
                }
                // RecoveryImplementation keeps trying only while the state stays Recovering. Any
                // other state set elsewhere, such as Idle from a disconnect, stops it.
                _connectionState = ConnectionState.Reconnecting;
                ReconnectTask = Task.Run(async () =>
                {
                    try
                    {
                        await RecoveryImplementation(_recoveryTokenSource.Token).ConfigureAwait(false);
                    }
                    catch (OperationCanceledException)
                    {
                        LogString("Autorecovery cancelled for NLW device connection {0}", Address);
                    }
                });
            }
        }

        private async Task RecoveryImplementation(CancellationToken token)
        {
            var startTime = DateTimeOffset.UtcNow;
            var duration = TimeSpan.FromMinutes(2);
            // Retries run every 250 ms for up to 2 minutes, or until recovery is disabled or
            // cancelled. If no attempt succeeds, the state goes back to Idle.
            while ((DateTimeOffset.UtcNow - startTime) < duration && AutoRecoveryEnabled)
            {
                token.ThrowIfCancellationRequested();
                if (ConnectionState == ConnectionState.Reconnecting)
                {
                    if (ConnectInternal())
                    {
                        return;
                    }

                    // A failure after the link came up leaves the state at Connecting, so the
                    // link is dropped and the state returned to Reconnecting for the next attempt.
                    if (ConnectionState == ConnectionState.Connecting)
                    {
                        DisconnectDueToErrorDurringConnect();
                        _connectionState = ConnectionState.Reconnecting;
                    }
                }
                await Task.Delay(TimeSpan.FromMilliseconds(250), token).ConfigureAwait(false);
            }
            if (ConnectionState == ConnectionState.Reconnecting)
            {
                LogString("AutoRecovery failed to re-establish connection for device {0}.", Address);
                _connectionState = ConnectionState.Disconnected;
            }
        }

        #endregion Recovery

        #region System.IDispose Implementation

        private bool disposedValue = false;
        // This code added to correctly implement the disposable pattern.
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // The flag is set first so that StartRecoveryProcess returns early while
                    // disposal is under way.
                    disposedValue = true;
                    AutoRecoveryEnabled = false; // to prevent attempting to reestablish a lost connection prior to disposing the device.
                    lock (_lockReconnectState)
                    {
                        _recoveryTokenSource?.Cancel();
                        _recoveryTokenSource?.Dispose();
                        _recoveryTokenSource = null;
                    }
                    if (_bleDevice != null)
                    {
                        _bleDevice.Dispose();
                        _bleDevice = null;
                    }
                }
            }
        }

        // This code added to correctly implement the disposable pattern.
        public void Dispose()
        {
            Dispose(true);
        }
        #endregion

        #region Helpers
        private String ByteArrayToHexString(byte[] data)
        {
            if (!BLELogging.Enabled)
            {
                return string.Empty;
            }

            // An empty array throws even though this is only used for logging. It returns an empty
            // string when logging is off.
            if (data.Length == 0)
            {
                throw new Exception("No data to convert to HEX string");
            }

            var sb = new System.Text.StringBuilder();

            if (data != null)
            {
                foreach (var b in data)
                {
                    sb.Append(b.ToString("x2", System.Globalization.CultureInfo.InvariantCulture));
                    sb.Append(" ");
                }
                sb.Remove(sb.Length - 1, 1);
            }

            return sb.ToString();
        }

        private String GetBLELogConnectionTypeString()
        {
            if (!ConnectedForFitting)
            {
                return "discovery";
            }
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "fitting on {0} side", Side);
        }
        #endregion

        #region Logging

        /// <summary>
        /// The formatted text is returned even when logging is disabled, so callers can use it as
        /// an exception message.
        /// </summary>
        private String LogString(string format, params object[] parameters)
        {
            string s = string.Format(System.Globalization.CultureInfo.InvariantCulture, format, parameters);

            if (BLELogging.Enabled)
            {
                BLELogging.LogString(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}: {1}", nameof(NoahLinkWirelessBLEAidConnection), s), true);
            }

            return s;
        }
        #endregion Logging
    }
}
