using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Threading;
using System.Collections.Concurrent;
using Nibelung2.CPD.Device;
using Nibelung2.CPD.Adapter;
using Nibelung2.CPD.Exceptions;
using Nibelung2.Communication.Base.HCI;
using Nibelung2.GATT.Domain;
using Nibelung2.Communication.Base;
using BLEInterfaces;
using Nibelung2.Domain;
using Nibelung2.CPD.GATT;
using Nibelung2.ATT.Exceptions.Response;
using System.Globalization;
using Zenrovio.Hia;

namespace BLE.NoahLinkWireless2
{
    /// <summary>
    /// This handles the BLE connections to ALL hearing aids, regardless of type or pair.
    /// </summary>
    internal class NoahlinkWireless2BLEAidConnection : BLEAidConnection, IDisposable
    {
        #region Private Member Data

        private readonly ManualResetEventSlim _commsSignal = new ManualResetEventSlim();
        private readonly List<byte> _responseBuffer = new List<byte>();
        private readonly object _lockObject = new object();

        private IBleDevice _bleDevice = null;
        private NoahlinkWireless2BLEConnectionSettings _connectionSettings;

        private readonly NoahlinkWireless2BLETransceiver _nlw2Transceiver = null;
        private readonly ConcurrentDictionary<Uuid, IService> _services = new ConcurrentDictionary<Uuid, IService>();
        private readonly Dictionary<Uuid, ICharacteristic> _shipServiceCharacteristics = new Dictionary<Uuid, ICharacteristic>();
        private readonly Dictionary<Uuid, ICharacteristic> _scatternetCharacteristics = new Dictionary<Uuid, ICharacteristic>();
        private readonly Dictionary<Uuid, ICharacteristic> _deviceInfoCharacteristics = new Dictionary<Uuid, ICharacteristic>();
        private static readonly List<Uuid128> _characteristicsToPerformDescriptorDiscovery = new List<Uuid128>()
        {
            NoahlinkWireless2Uuids.SsiHAInfoUuid,
            NoahlinkWireless2Uuids.SsiNextCharacteristicUuid,
            NoahlinkWireless2Uuids.SsiLastCharacteristicUuid,
            NoahlinkWireless2Uuids.SsiLongNextCharacteristicUuid,
            NoahlinkWireless2Uuids.SsiLongLastCharacteristicUuid
        };

        private byte[] _responseData = null;
        private int _haInfoBytesToRead = 0;
        private bool _haInfoFirstByte = false;
        private bool _haInfoSubscribedToNotify = false;

        /// <summary>
        /// 20 is the size used until MTU negotiation. It is overwritten on every successful
        /// connect.
        /// </summary>
        private int _mtuSize = 20;
        private int _bleTransferSize = 20;

        private bool _disposedValueUnused;
        private bool disposedValue;

        private bool _autoRecoveryEnabled;
        public override bool AutoRecoveryEnabled
        {
            get { return _autoRecoveryEnabled; }
            set
            {
                if (_autoRecoveryEnabled == value)
                {
                    return;
                }
                else if ((_autoRecoveryEnabled) && (!value))
                {
                    lock (_lockReconnectState)
                    {
                        _recoveryTokenSource?.Cancel();
                    }
                }

                _autoRecoveryEnabled = value;
            }
        }

        private bool _deviceSupportsLongWrite = false;

        private const int _signalTimeoutMs = 10000;
        /// <summary>
        /// 150 bytes is the chunk limit for long write when the aid lacks the longer-packet
        /// descriptor.
        /// </summary>
        private const int _oldMaxSSILongMessageLengthInBytes = 150;    // 148 + 2 bytes for SSI header = MTU of 150
        /// <summary>
        /// 248 is the packet length requested from aids with the longer-packet descriptor. Those
        /// aids then get 240-byte SSI chunks.
        /// </summary>
        private const int _optimalMaxPacketSizeInBytes = 248;
        private const int _optimalMaxSSILongMessageLengthInBytes = 240;

        // Note: 7.5 interval is required for Vulcan and higher, and used to be banned because some early Android phones
        // could not handle it...but at some point in 2025 we determined that no Android phones shipping to customers
        // would face that issue anymore, at least not at a rate that's worth protecting against given the performance
        // improvements with 7.5 ms connection interval for the Vulcan aids.
        private const double MinProposableConnectionInterval = 7.5;

        #endregion
        #region Constructor

        public NoahlinkWireless2BLEAidConnection(BLETransceiver bleTransciver, BLEAddress address,
                                                 BLEConnectionSettings connectionSettings, bool autoRecoveryEnabled = true, Side side = Side.Both)
                                               : base(bleTransciver, address, connectionSettings, autoRecoveryEnabled, side)
        {
            _connectionSettings = GetValidConnectionSettings(connectionSettings);
            _nlw2Transceiver = (NoahlinkWireless2BLETransceiver)bleTransciver;
        }

        #endregion
        #region Public Properties

        protected ConnectionState _connectionState = ConnectionState.Disconnected;
        public override ConnectionState ConnectionState
        {
            get { return _connectionState; }
        }

        #endregion
        #region Public Methods - Connection Management

        public override void Connect(bool needsSecurity = true, bool connectForDiscovery = false)
        {
            // A discovery connect is refused while the transceiver reports an active fitting, so
            // discovery cannot replace a fitting link.
            if (connectForDiscovery && (_nlw2Transceiver?.IsActiveFitting() == true))
            {
                LogString("Attempt to connect to {0} for discovery while in a fitting. Canceling discovery connection", Address);
                return;
            }

            // This flag decides whether bonding, fitting enter/leave events and LED updates happen
            // for this connection.
            ConnectedForFitting = !connectForDiscovery;
            NeedsSecurity = needsSecurity;
            LogString("Attempting to connect to {0}. needsSecurity={1}, connectForDiscovery={2}", Address, needsSecurity, connectForDiscovery);

            if (_nlw2Transceiver?.IsOpen() == false)
            {
                LogString("Connect attempt on {0} while programmer is not open", Address);
            }

            // While recovery is running, Connect does nothing. The recovery loop owns reconnection
            // until it succeeds, times out or is cancelled.
            if (_connectionState != ConnectionState.Reconnecting)
            {
                bool connected = ConnectInternal();
                HandleConnectionErrors(connected);
            }
        }

        public override void Disconnect()
        {
            if (_nlw2Transceiver?.IsOpen() == false)
            {
                LogString("Calling {0}() on {1} but the programmer is not open", nameof(Disconnect), Address);
            }
            else
            {
                LogString("Calling {0}() on {1}.", nameof(Disconnect), Address);
            }
            DisconnectInternal();
        }

        private readonly AutoResetEvent _disconnectSignal = new AutoResetEvent(false);
        public override void ResetConnection()
        {
            // Note: This is intended for cases where it's know that the device has silently disconnected (weak connection)
            // or in situations where our state tracking knows we are connected, but the aid doesn't. HohoHoProgrammingWithLiveResets
            // is a good example, since when two aids in max mode do it in an unclear order to restart it's faster/cleaner to
            // just do an explicit disconnect/connect.
            LogString("Calling {0}() on {1}.", nameof(ResetConnection), Address);

            // Nothing happens unless the device is connected. A reset on a disconnected aid does
            // not reconnect.
            if ((_bleDevice != null) && (_bleDevice.IsConnected))
            {
                // The normal disconnect handler is removed first, so this deliberate drop does not
                // start auto-recovery or report leaving the fitting. Only
                // ResetConnectionOnDisconnect runs.
                _bleDevice.ClearAllPublicHandlers();
                _disconnectSignal.Reset();
                _bleDevice.OnDisconnect += ResetConnectionOnDisconnect;

                _bleDevice.DisconnectAsync().AwaitSynchronously();

                // If no disconnect event arrives within 2 s, the device object is torn down and
                // the fitting is left instead of reconnecting.
                if(!_disconnectSignal.WaitOne(2000))
                {
                    LogString("{0}() Timeout for {1}.", nameof(ResetConnection), Address);
                    DisconnectDueToErrorDuringConnect();
                    _nlw2Transceiver?.OnLeaveFitting(Side, true);     // Ensure no pop-up is triggered if we reconnect before the user cancels. Also prevents data processing retry from triggering another pop-up
                    return;
                }

                // Give it some time to disconnect before attempting to connect.
                Thread.Sleep(100);
                LogString("Calling connect for {0} on {1}", nameof(ResetConnection), Address);
                var connected = ConnectInternal();
                HandleConnectionErrors(connected);
            }
        }

        private void HandleConnectionErrors(bool connected)
        {
            if (!connected)
            {
                DisconnectDueToErrorDuringConnect();
                if (AutoRecoveryEnabled)
                {
                    StartRecoveryProcess();
                }
            }
        }

        Task ResetConnectionOnDisconnect(object sender, DisconnectEventArgs args, CancellationToken cancellationToken)
        {
            LogString("Reset Connection disconnect event received.");
            // The reset handler removes itself so that it fires only once for this reset.
            _bleDevice.OnDisconnect -= ResetConnectionOnDisconnect;
            _services.Clear();
            _shipServiceCharacteristics.Clear();
            _deviceInfoCharacteristics.Clear();
            _haInfoSubscribedToNotify = false;
            _disconnectSignal.Set();
            return Task.CompletedTask;
        }

        public override void UpdateConnectionSettingsFromInputs(BLEConnectionSettings connectionSettings)
        {
            Update(connectionSettings);
        }

        /// <summary>
        /// We may need to update our connection settings while we are in a fitting, due to unforeseen
        /// situations. When this happens, we need to change the settings in both the BLE library as well
        /// as in our local instance.
        /// </summary>
        /// <param name="connectionSettings"></param>
        public override void Update(BLEConnectionSettings connectionSettings)
        {
            LogString("Call to update connection settings for {0}", Address);
            var newConnectionSettings = GetValidConnectionSettings(connectionSettings);
            // When connected, the new parameters are sent first and stored only if that succeeds.
            // When not connected, they are only stored and used by the next connect.
            if (ConnectedForCommunications)
            {
                try
                {
                    _bleDevice.UpdateConnectionParametersMsAsync(newConnectionSettings.MinConnectionInterval,
                                                                 newConnectionSettings.MaxConnectionInterval,
                                                                 newConnectionSettings.SlaveLatency,
                                                                 newConnectionSettings.SupervisionTimeout)
                                                        .AwaitSynchronously();
                }
                catch (Exception e)
                {
                    throw new BLEDeviceCommunicationException(LogString("Update connection settings failed on {0}. {1}", Address, e));
                }
            }
            else
            {
                // Only store connection data and use later on connect.
                LogString("Aid {0} is not currently connected, but will save new connection settings...", Address);
            }

            _connectionSettings = newConnectionSettings;
        }

        public override int GetConnectionStrength()
        {
            if (_nlw2Transceiver?.IsOpen() == false)
            {
                LogString("Calling GetConnection strength on {0} while programmer is not open", Address);
                return 0;
            }

            var result = 0;
            try
            {
                result = _bleDevice.GetRSSIAsync().AwaitSynchronously();
            }
            catch (Exception e)
            {
                LogString("Exception on {0} while getting RSSI: {1}", Address, e);
            }

            return result;
        }

        #endregion
        #region Public Methods - Data Transfer

        /// <summary>
        /// Send SSI commands to an already connected aid.
        /// </summary>
        /// <param name="dataOut"></param>
        /// <param name="expectResponse">True if a return is expected from the drivers, false if no response packet is expected.</param>
        /// <returns>Returns the response packet from the drivers or null if no response packet is expected.</returns>
        public override byte[] ExchangeHearingAidData(BLECharacteristic<byte[]> next, BLECharacteristic<byte[]> last, byte[] dataOut, bool expectResponse = true)
        {
            byte[] result = null;

            if (ConnectedForCommunications)
            {
                try
                {
                    // The long and short characteristic pairs are chosen from
                    // _deviceSupportsLongWrite. That flag is set during bonding and registration
                    // and cleared on disconnect. A missing key throws KeyNotFoundException.
                    ICharacteristic nextCharacteristic = _deviceSupportsLongWrite ? _shipServiceCharacteristics[NoahlinkWireless2Uuids.SsiLongNextCharacteristicUuid]
                                                                                  : _shipServiceCharacteristics[NoahlinkWireless2Uuids.SsiNextCharacteristicUuid];
                    ICharacteristic lastCharacteristic = _deviceSupportsLongWrite ? _shipServiceCharacteristics[NoahlinkWireless2Uuids.SsiLongLastCharacteristicUuid]
                                                                                  : _shipServiceCharacteristics[NoahlinkWireless2Uuids.SsiLastCharacteristicUuid];

                    LogString("Aid {0} start SSI send message of {1} bytes", Address, dataOut.Length);

                    lock (_lockObject)
                    {
                        _responseBuffer.Clear();
                    }
                    // Start listening for notifications from the device
                    _bleDevice.OnNotification += BleDevice_OnNotificationForSSIResponse;
                    // Resetting here means the Wait below only returns for a reply completed after
                    // this call, not for an earlier reply.
                    _commsSignal.Reset();

                    int offset = 0;
                    // The payload is split into chunks of _bleTransferSize. Every chunk except the
                    // final one goes to the Next characteristic, and the final one goes to Last.
                    // For example, with a transfer size of 240, 500 bytes go out as 240 (Next),
                    // 240 (Next), 20 (Last). Exactly 240 bytes go out as one Last packet, because
                    // the bytes remaining are not greater than the size.
                    while (offset < dataOut.Length)
                    {
                        var bytesRemaining = dataOut.Length - offset;
                        var packetSize = Math.Min(_bleTransferSize, bytesRemaining);
                        var packetData = new byte[packetSize];
                        Buffer.BlockCopy(dataOut, offset, packetData, 0, packetSize);

                        // Which characteristic to use depends on the bytes remaining before this
                        // chunk. Last is chosen only when the rest fits in one packet.
                        ICharacteristic characteristic = bytesRemaining > _bleTransferSize ? nextCharacteristic : lastCharacteristic;

                        try
                        {
                            LogString("Sending {0} characteristic to {1} with data packet: {2}", (characteristic == lastCharacteristic ? "Last" : "Next"), Address, ByteArrayToHexString(packetData));
                            _bleDevice.WriteValueWithoutResponseAsync(characteristic, packetData).AwaitSynchronously();
                        }
                        catch (Exception e)
                        {
                            throw new BLEDeviceCommunicationException(LogString("Exception when trying to write SSI command for aid {0}: {1}", Address, e));
                        }

                        // Advancing by the full transfer size can move offset past Length on the
                        // final chunk. The loop then ends because offset is no longer less than
                        // Length.
                        offset += _bleTransferSize;
                    }
                    LogString("Aid {0} SSI send end message", Address);

                    // If dataOut is empty, nothing is written, and a caller expecting a response
                    // waits for the full 10 s timeout.
                    if (expectResponse)
                    {
                        if (!_commsSignal.Wait(_signalTimeoutMs))
                        {
                            throw new BLEDeviceTimeoutException(LogString("Timeout waiting for aid {0} to respond to SSI command.", Address));
                        }
                        // _responseData is shared with the HA Info handler and is only replaced
                        // when a notification completes a message.
                        result = _responseData;
                    }
                }
                finally
                {
                    // The handler is always detached, even after a write failure or timeout.
                    // Otherwise the next exchange would receive these notifications twice.
                    _bleDevice.OnNotification -= BleDevice_OnNotificationForSSIResponse;
                }
            }
            else
            {
                UpdateLedsOnFittingDataTransferEnd(true);
                throw new BLEDeviceNotConnectedException(LogString("Device {0} is not connected for SSI data exchange.", Address));
            }

            return result;
        }

        public override byte[] GetWirelessDiscoveryInfo(BLECharacteristic<byte[]> characteristic, byte[] dataOut)
        {
            // The subscription is done once per connection. The flag is cleared on every
            // disconnect path, so the next connection subscribes again.
            if (!_haInfoSubscribedToNotify && !HaInfoSubscribeForNotify())
            {
                throw new BLEDeviceCommunicationException(LogString("Error subscribing to wireless discovery info notifications for device {0}.", Address));
            }
            // _haInfoFirstByte has to be set before any HA Info notification can arrive, so the
            // handler reads the length byte from the first packet of this reply.
            _haInfoFirstByte = true;

            if (ConnectedForCommunications)
            {
                try
                {
                    LogString("Attempting to get wireless discovery data on device {0}...", Address);

                    // The characteristic is looked up by the caller's GUID. A UUID that was not
                    // cached throws KeyNotFoundException before the handler is attached.
                    var serviceCharacteristic = _shipServiceCharacteristics[characteristic.GUID.ToUuid()];

                    lock (_lockObject)
                    {
                        _responseBuffer.Clear();
                    }
                    _bleDevice.OnNotification += BleDevice_OnNotificationForHaInfo;

                    if (serviceCharacteristic != null)
                    {
                        _commsSignal.Reset();

                        // This uses the same chunking as SSI exchange, but every chunk goes to a
                        // single characteristic, and the reply is always awaited.
                        var offset = 0;
                        while (offset < dataOut.Length)
                        {
                            var bytesRemaining = dataOut.Length - offset;
                            var packetSize = Math.Min(_bleTransferSize, bytesRemaining);
                            var packetData = new byte[packetSize];
                            Buffer.BlockCopy(dataOut, offset, packetData, 0, packetSize);

                            try
                            {
                                _bleDevice.WriteValueWithoutResponseAsync(serviceCharacteristic, packetData).AwaitSynchronously();
                            }
                            catch (Exception e)
                            {
                                throw new BLEDeviceCommunicationException(LogString("Exception while sending wireless discovery info request for device {0}: {1}", Address, e));
                            }
                            offset += _bleTransferSize;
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
                finally
                {
                    _bleDevice.OnNotification -= BleDevice_OnNotificationForHaInfo;
                }
            }
            else
            {
                throw new BLEDeviceNotConnectedException(LogString("Device {0} is not connected for wireless discovery info request.", Address));
            }

            // The response is returned after the handler has been detached, so no later
            // notification can replace it before the return.
            return _responseData;
        }

        public override bool ReadCharacteristic<T>(BLECharacteristic<T> characteristic)
        {
            if (ConnectedForCommunications)
            {
                if (!(_shipServiceCharacteristics.ContainsKey(characteristic.GUID.ToUuid())) &&
                    !(_deviceInfoCharacteristics.ContainsKey(characteristic.GUID.ToUuid())))
                {
                    characteristic._data = null;
                    return false;
                }

                var aidCharacteristic = _shipServiceCharacteristics.ContainsKey(characteristic.GUID.ToUuid()) ? _shipServiceCharacteristics[characteristic.GUID.ToUuid()]
                                                                                                              : _deviceInfoCharacteristics[characteristic.GUID.ToUuid()];
                LogString("ReadCharacteristic {0} called on device {1}", aidCharacteristic.Uuid, Address);

                if (aidCharacteristic != null)
                {
                    var success = false;
                    try
                    {
                        var deviceBytesRead = _bleDevice
                                                .ReadCharacteristicValueAsync(aidCharacteristic)
                                                .AwaitSynchronously();

                        var result = deviceBytesRead.Data.ToArray();
                        characteristic._data = result;
                        success = true;
                        LogString("ReadCharacteristic {0} on device {1} returned data {2}", aidCharacteristic.Uuid, Address, ByteArrayToHexString(result));
                    }
                    catch (Exception e)
                    {
                        LogString("Exception during ReadCharacteristic {0} on device {1}: {2}", aidCharacteristic.Uuid, Address, e);
                    }

                    return success;
                }

                throw new BLEDeviceCommunicationException(LogString("Cannot find characteristic {0} for reading on device {1}", characteristic.GUID, Address));
            }
            else
            {
                if (ConnectedForFitting)
                {
                    UpdateLedsOnFittingDataTransferEnd(true);
                }
                throw new BLEDeviceNotConnectedException(LogString("Device {0} is not connected for ReadCharacteristic.", Address));
            }
        }

        public override bool WriteCharacteristic<T>(BLECharacteristic<T> characteristic)
        {
            if (ConnectedForCommunications)
            {
                if (!(characteristic._data is byte[]))
                {
                    throw new ArgumentException("NoahLink WriteCharacteristic can only work with byte array data.", nameof(characteristic));
                }

                byte[] data = (byte[])(object)characteristic._data;
                var serviceCharacteristic = _shipServiceCharacteristics[characteristic.GUID.ToUuid()];
                LogString("WriteCharacteristic {0} called on device {1} with data {2}", serviceCharacteristic.Uuid, Address, ByteArrayToHexString(data));

                if (serviceCharacteristic != null)
                {
                    try
                    {
                        _bleDevice.WriteValueWithoutResponseAsync(serviceCharacteristic, data).AwaitSynchronously();
                        return true;
                    }
                    catch(Exception e)
                    {
                        LogString("Exception during WriteCharacteristic {0} on device {1}: {2}", serviceCharacteristic.Uuid, Address, e);
                        return false;
                    }
                }

                LogString("Cannot find characteristic {0} for writing on device {1}", characteristic.GUID, Address);
                return false;
            }
            else
            {
                if (ConnectedForFitting)
                {
                    UpdateLedsOnFittingDataTransferEnd(true);
                }
                LogString("Device {0} is not connected for WriteCharacteristic.", Address);
                return false;
            }
        }

        #endregion
        #region Public Methods - Service Management

        public override List<BLEUUID> DiscoverServices()
        {
            LogString("{0}() called on device {1}...", nameof(DiscoverServices), Address);

            var uuidList = new List<BLEUUID>();

            if ( _nlw2Transceiver?.IsOpen() == true )
            {
                var serviceList = _bleDevice.DiscoverServicesAsync().AwaitSynchronously();
                foreach (var i in serviceList)
                {
                    HimsaBLEUUID aidUuid = new HimsaBLEUUID(i.Uuid);
                    uuidList.Add(aidUuid);
                    // We can't prevent forcing a rediscovery from going through, and this happens when
                    // Windows (only Windows) detects that a device has changed its services table. So
                    // we need to account for that situation in our code and recover by updating the entry
                    // in _services with the newly discovered service.
                    if (_services.ContainsKey(i.Uuid))
                    {
                        LogString("DiscoverServices - service {0} already exists for device {1}, replacing in cache.", aidUuid, Address);
                        _services[i.Uuid] = i;
                    }
                    else
                    {
                        _services.TryAdd(i.Uuid, i);
                    }
                }
            }
            else
            {
                LogString("Attempt to discover _services on {0} while programmer is not open", Address);
            }

            return uuidList;
        }

        public override bool IsServiceAvailable(BLEUUID uuidService)
        {
            if (_nlw2Transceiver?.IsOpen() == true)
            {
                HimsaBLEUUID uuid = new HimsaBLEUUID(uuidService);
                if (BleDeviceConnected)
                {
                    return TryGetService((Uuid)uuid, out _);
                }
            }
            else
            {
                LogString("Attempt to discover service {0} on {1} while programmer is not open", uuidService, Address);
            }

            return false;
        }

        #endregion
        #region Internal Connection Establishment Helpers

        /// <summary>
        /// This is true only for the link itself. ConnectedForCommunications also requires
        /// connection setup to have finished with the state Connected.
        /// </summary>
        private bool BleDeviceConnected { get { return ((_nlw2Transceiver != null) && (_bleDevice != null) && (_bleDevice.IsConnected)); } }
        private bool ConnectedForCommunications { get { return (BleDeviceConnected && (_connectionState == ConnectionState.Connected)); } }

        private readonly object _connectAttemptLock = new object();
        private bool ConnectInternal()
        {
            // This lock keeps recovery attempts and caller-initiated connects from running
            // connection setup at the same time.
            lock (_connectAttemptLock)
            {
                if (BleDeviceConnected)
                {
                    LogString("Already connected to BLE device {0} on NLW transceiver {1}", Address, _bleTransceiver?.SerialNumber ?? "Unknown");
                    return true;
                }
                else if (!BleDeviceConnected && (_nlw2Transceiver != null))
                {
                    try
                    {
                        LogString("=== Connect attempt on {0} for {1} with {2} ===", Address, GetBLELogConnectionTypeString(), _connectionSettings.ToString());
                        if (_bleDevice == null)
                        {
                            // The device object is created once and reused on later attempts.
                            // Error cleanup sets it to null so that the next attempt creates a
                            // fresh one.
                            _bleDevice = _nlw2Transceiver.ConnectToBleDevice(Address, _connectionSettings, _aidConnectionCancellationTokenSource.Token);
                        }
                        else
                        {
                            _nlw2Transceiver.ConnectToBleDevice(_bleDevice, _connectionSettings, _aidConnectionCancellationTokenSource.Token);
                        }

                        // This handler is attached on every successful attempt. Earlier handlers
                        // are removed with ClearAllPublicHandlers on the disconnect and cleanup
                        // paths.
                        _bleDevice.OnDisconnect += BleDevice_OnDisconnect;
                    }
                    catch (Exception e)
                    {
                        // The only exception that does not end this attempt is a ConnectException
                        // reporting an existing connection. In that case the MTU step still runs
                        // on the existing device object.
                        if (!(e is ConnectException) || !e.Message.Contains("Already connected to address"))
                        {
                            LogString("Exception when connecting to {0} for {1}: {2}", Address, GetBLELogConnectionTypeString(), e);
                            return false;
                        }

                        LogString("Tried to connect, but NLW framework says we're already connected to {0}", Address);
                    }

                    try
                    {
                        LogString("Pre-negotiation MTU size for {0} is {1}", Address, _bleDevice.MtuSize);
                        // A request for 512 returns whatever MTU the link agrees to. That value
                        // later limits the long-write chunk size.
                        _mtuSize = _bleDevice.NegotiateMTUAsync(512).AwaitSynchronously();
                        LogString("Post-negotiation MTU size for {0} is {1}", Address, _mtuSize);
                    }
                    catch (Exception e)
                    {
                        LogString("Exception after connection to {0}: {1}", Address, e);
                        return false;
                    }

                    if (!BleDeviceConnected)
                    {
                        LogString("Aid {0} not connected after MTU negotiation.", Address);
                        return false;
                    }
                }

                if (BleDeviceConnected)
                {
                    // The state stays Connecting while services are cached.
                    // ConnectedForCommunications is false until the state becomes Connected below,
                    // so exchanges are refused during that time.
                    _connectionState = ConnectionState.Connecting;
                    if (ConnectedForFitting)
                    {
                        _nlw2Transceiver.OnEnterFitting(Side);
                    }

                    LogString("Initial connection to {0} for {1} successful. Attempting to find SHIP service...", Address, GetBLELogConnectionTypeString());
                    // The SHIP service is required. The Device Info and Scatternet services are
                    // optional, and a missing one only leaves its dictionary empty.
                    if (!TryCacheCharacteristics(NoahlinkWireless2Uuids.SsiShipService, _shipServiceCharacteristics, "SHIP"))
                    {
                        return false;
                    }

                    // Discovery characteristics in the DeviceInfo service which is used for getting the serial number
                    // of a live aid with an app that is not in a fitting, such as App Store.
                    TryCacheCharacteristics(NoahlinkWireless2Uuids.SsiDeviceInfoService, _deviceInfoCharacteristics, "Device Info");

                    // We must try and discover the scatternet service always, as we may need to bond and disable
                    // the scatternet feature, which is device version dependent.
                    var scatternetCharacteristicsDiscovered = TryCacheCharacteristics(NoahlinkWireless2Uuids.ZenrovioScatternetService, _scatternetCharacteristics, "Scatternet");

                    if (ConnectedForFitting)
                    {
                        // Bonding and SSI notifications happen only for fitting connections. A
                        // discovery connection becomes Connected without them.
                        if (!BondingAndSSINotificationRegistration(NeedsSecurity, scatternetCharacteristicsDiscovered))
                        {
                            return false;
                        }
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
            if (TryGetService(serviceUuid, out IService service))
            {
                var failureOrSuccessDescription = $"Discovering characteristics on service {service.Uuid} ({Address}).";
                try
                {
                    LogString(failureOrSuccessDescription);
                    _bleDevice.DiscoverAllCharacteristicsAsync(service).AwaitSynchronously();

                    // A service with no characteristics counts as a failure, which makes a SHIP
                    // service without characteristics fail the connect.
                    if (!service.Characteristics.Any())
                    {
                        return false;
                    }

                    foreach (var shipCharacteristic in service.Characteristics)
                    {
                        LogString($"Discovered characteristic {shipCharacteristic.Uuid} on service {service.Uuid} ({Address}).");

                        // Descriptors are discovered only for the listed characteristics, because
                        // the CCCD check and the longer-packet check both read descriptors.
                        if (_characteristicsToPerformDescriptorDiscovery.Contains(shipCharacteristic.Uuid))
                        {
                            LogString($"Discovering descriptors on characteristic {shipCharacteristic.Uuid} ({Address}).");
                            _bleDevice.DiscoverAllDescriptorsAsync(shipCharacteristic).AwaitSynchronously();
                        }

                        // The first entry for a UUID is kept. If service discovery is repeated on
                        // the same connection, existing entries are not replaced.
                        if (!characteristicDictionary.ContainsKey(shipCharacteristic.Uuid))
                        {
                            characteristicDictionary.Add(shipCharacteristic.Uuid, shipCharacteristic);
                        }
                    }
                    return true;
                }
                catch (Exception e)
                {
                    LogString($"Exception when trying to read {serviceDescription} characteristic on {Address} for {GetBLELogConnectionTypeString()}: {e}");
                    return false;
                }
            }
            else
            {
                LogString($"{serviceDescription} service on {Address} was not found for {GetBLELogConnectionTypeString()}");
            }

            return false;
        }

        #endregion
        #region Internal Connection Data Exchange Helpers

        private bool HaInfoSubscribeForNotify()
        {
            if (_haInfoSubscribedToNotify)
            {
                return true;
            }

            LogString("Attempting to register discovery service notification on {0}...", Address);

            if(_shipServiceCharacteristics.ContainsKey(NoahlinkWireless2Uuids.SsiHAInfoUuid))
            {
                try
                {
                    var haInfoCharacteristic = _shipServiceCharacteristics[NoahlinkWireless2Uuids.SsiHAInfoUuid];

                    // Check for CCCD. Halo 2 will have this, but Halo iQ and older have no notify property (and are not compatible with AIR).
                    bool hasCccd = false;
                    try
                    {
                        var cccdDescriptor = haInfoCharacteristic.CccdHelper.GetCccdDescriptor();
                        if (cccdDescriptor != null)
                        {
                            LogString("CCCD found on characteristic {0}.", haInfoCharacteristic.Uuid);
                            hasCccd = true;
                        }
                    }
                    catch
                    {
                        LogString("CCCD NOT found on characteristic {0}.", haInfoCharacteristic.Uuid);
                    }

                    if (hasCccd)
                    {
                        try
                        {
                            _bleDevice.EnableNotificationsAsync(haInfoCharacteristic).AwaitSynchronously();
                        }
                        catch (AttInsufficientAuthenticationException)
                        {
                            // Caused by Halo iQ. Our Halo iQ aids have no emulated HA Info GATT characteristic...yet for some reason they
                            // expose one where the Notify property has no CCCD, and they give this error trying to write to the CCCD bit
                            // that is not there. Since we can't do anything about this, we don't want blanket failure to happen basically
                            // 100% of the time on Halo iQ aids and have localized support failures occur instead...this causes all AppStore
                            // discovery to fail with support failure without this workaround in place, where as with this workaround it
                            // will require that the user have proper login support for an aid to show up...without this catch though they
                            // don't even appear when they do have the login available due to the blanket failure regardless of aid version
                            // or side.
                            LogString("Caught ex while attempting to enable notifications on HA INFO GATT characteristic. This is potentially a Halo iQ, ignoring.");
                        }
                        catch (InvalidOperationException e)
                        {
                            // Caused by Halo 2 aids from A1-U. The characteristic itself has the CCCD flag set, but not a CCCD descriptor availble to write to.
                            if (!e.Message.Contains("CCCD not found"))
                            {
                                throw;
                            }
                            else
                            {
                                LogString("Caught ex (" + e.Message + ") while attempting to enable notifications on HA INFO GATT characteristic. This is potentially a Halo 2, ignoring.");
                            }
                        }
                    }
                }
                catch(Exception e)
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

        private bool BondingAndSSINotificationRegistration(bool needsSecurity, bool deviceSupportsScatternet)
        {
            if (needsSecurity)
            {
                LogString("Attempting to do secure bond on {0}...", Address);

                try
                {
                    // Clear identity cache for Address and LongTerm keys (if bonded previously).
                    // This is needed because Ensure is always called with false, as well as helping recover from potential bonding errors.
                    _bleDevice.SecurityManager.ClearIdentity();
                    _bleDevice.SecurityManager.PerformBondingAsync(LePrivacyMode.Device).AwaitSynchronously();
                }
                catch (Exception e)
                {
                    LogString("Exception on {0} during secure bonding: {1}", Address, e);
                    return false;
                }

                // Force-disable scatter net for the fitting. We should not have to worry about hearing aids
                // we are fitting sending us data indicating they are accessible via Wireless concurrently
                // during the fitting. Ideally, this would happen when we start a fitting, not in the middle
                // of connecting...but with only one known aid requiring scatter net enabled the cost/benefit
                // wasnt there for doing 2 connects when only one aid supports this feature.
                if (deviceSupportsScatternet)
                {
                    LogString("Attempting to disable scatternet for a fitting");
                    try
                    {
                        // Writing 0x00 turns the feature off, and DisconnectInternal writes 0x01
                        // to turn it back on.
                        _bleDevice.WriteValueWithoutResponseAsync(_scatternetCharacteristics[NoahlinkWireless2Uuids.ZenrovioScatternetEnabledCharacteristic],
                                                                  new byte[] { 0x00 })
                                  .AwaitSynchronously();
                    }
                    catch(Exception e)
                    {
                        LogString("Exception on {0} while attempting to disable scatternet: {1}", Address, e);
                        return false;
                    }
                }
            }

            LogString("Attempting to do register for SHIP notifications on {0}...", Address);

            // This decides which characteristic pair ExchangeHearingAidData writes to for the
            // whole connection.
            _deviceSupportsLongWrite = _shipServiceCharacteristics.ContainsKey(NoahlinkWireless2Uuids.SsiLongNextCharacteristicUuid);
            if (_deviceSupportsLongWrite)
            {
                LogString("Turning on LongWrite support for {0}", Address);

                // The long-write chunk size starts at the smaller of 150 and the negotiated MTU.
                // For example, an MTU of 247 gives 150, and an MTU of 100 gives 100.
                var optimalSSILongMessageLength = Math.Min(_oldMaxSSILongMessageLengthInBytes, _mtuSize);
                try
                {
                    var ssiLongNextCharacteristic = _shipServiceCharacteristics[NoahlinkWireless2Uuids.SsiLongNextCharacteristicUuid];

                    // check if device supports iQ3 SSI long message length
                    var descriptor = ssiLongNextCharacteristic.Descriptors.Any(d => d.Uuid == NoahlinkWireless2Uuids.LongerPacketDescriptor);
                    // Only aids that expose the longer-packet descriptor on Long Next get a
                    // 248-byte packet length and 240-byte chunks. Those descriptors are present
                    // only because Long Next is in the descriptor-discovery list.
                    if (descriptor)
                    {
                        // this should be called after connection succeeded with the optimal packet length determined by a connection parameters update
                        _bleDevice.UpdatePacketLengthAsync(_optimalMaxPacketSizeInBytes).AwaitSynchronously();
                        optimalSSILongMessageLength = _optimalMaxSSILongMessageLengthInBytes;
                        LogString("Long descriptor for message size found on {0}", Address);
                    }
                }
                catch (Exception e)
                {
                    LogString("Exception on Aid {0} while trying to detect/set message size. Exception={1} - {2}", Address, e.Message, e.StackTrace);
                }

                // For aids without long write, _bleTransferSize keeps its previous value, which
                // starts at 20.
                _bleTransferSize = optimalSSILongMessageLength;
                LogString("Aid {0} will break messages into no larger than {1} bytes.", Address, _bleTransferSize);

                try
                {
                    _bleDevice.EnableNotificationsAsync(_shipServiceCharacteristics[NoahlinkWireless2Uuids.SsiLongNextCharacteristicUuid]).AwaitSynchronously();
                    _bleDevice.EnableNotificationsAsync(_shipServiceCharacteristics[NoahlinkWireless2Uuids.SsiLongLastCharacteristicUuid]).AwaitSynchronously();
                }
                catch (Exception e)
                {
                    LogString("Exception on {0} during EnableNotification call for SSI long write characteristic: {1}", Address, e);
                    return false;
                }
            }
            else
            {
                // Enable notifications mode
                if (_shipServiceCharacteristics.ContainsKey(NoahlinkWireless2Uuids.SsiNextCharacteristicUuid))
                {
                    var ssiNextCharacteristic = _shipServiceCharacteristics[NoahlinkWireless2Uuids.SsiNextCharacteristicUuid];
                    try
                    {
                        _bleDevice.EnableNotificationsAsync(ssiNextCharacteristic).AwaitSynchronously();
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

                if (_shipServiceCharacteristics.ContainsKey(NoahlinkWireless2Uuids.SsiLastCharacteristicUuid))
                {
                    var ssiLastCharacteristic = _shipServiceCharacteristics[NoahlinkWireless2Uuids.SsiLastCharacteristicUuid];
                    try
                    {
                        _bleDevice.EnableNotificationsAsync(ssiLastCharacteristic).AwaitSynchronously();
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
            }

            return true;
        }

        private void DisconnectDueToErrorDuringConnect()
        {
            LogString("Attempting internal disconnect from {0} because of problems during connection for {1}", Address, GetBLELogConnectionTypeString());
            try
            {
                if (_bleDevice != null)
                {
                    // If we are in the middle of a connect call, we need to cancel it. This will throw an exception, which will mark
                    // the device object as not connected when ConnectAsync exits.
                    _bleDevice?.CancelConnectionAsync().AwaitSynchronously();

                    // Even though the await above must really mean completion, this CAN execute prior to that exception!
                    _bleDevice?.DisconnectAsync().AwaitSynchronously();
                }
            }
            catch (Exception e)
            {
                // It's possible the connect attempt WAS what threw this exception, since this is no-op on Android
                // but actually does things on desktop/Windows.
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
                    _nlw2Transceiver.OnLeaveFitting(Side, true);
                }
                _haInfoSubscribedToNotify = false;
            }
        }

        #endregion
        #region Internal Connection Management Helpers

        private void DisconnectInternal()
        {
            // This lock is the same one StartRecoveryProcess takes, so a disconnect cannot run
            // while a recovery task is being started.
            lock (_lockReconnectState)
            {
                // Reconnect on disconnect can leave us in a state where an external disconnect call exits without
                // doing anything but detecting that we are already disconnected, then we get hit with a puff of
                // auto-reconnect and it immiedately overwhelms whatever state we were wanting to do next.
                // To prevent this, a disconnect call needs to cancel and wait for any recovery that's going on.
                if ((ReconnectTask?.IsCompleted == false))
                {
                    _recoveryTokenSource.Cancel();
                    try
                    {
                        ReconnectTask.ConfigureAwait(false).GetAwaiter().GetResult();
                    }
                    catch (OperationCanceledException)
                    {
                        //Expected case.
                    }
                    catch (ObjectDisposedException)
                    {
                        //Probably no recovery in progress, but we use the CTS to synchronize, so this could occur if we dispose whilst waiting
                    }
                    catch (Exception e)
                    {
                        LogString("Caught unhandled exception {0} waiting for recovery to end on BLE device {1}", e.Message, Address);
                    }
                }

                // Resetting this enables us to leverage the signaling capabilities of the CTS that are lost
                // if it's already been cancelled. This will get hit on most disconnects by now due to the use
                // of the recovery task.
                if (_recoveryTokenSource.IsCancellationRequested)
                {
                    _recoveryTokenSource.Dispose();
                    _recoveryTokenSource = new CancellationTokenSource();
                }

                bool wasConnected = false;
                try
                {
                    wasConnected = _bleDevice?.IsConnected ?? false;
                }
                catch
                {
                    wasConnected = false;
                }

                var oldAutoRecoveryState = AutoRecoveryEnabled;
                // We need to disable AutoRecovery if we are managing a successful disconnect,
                // otherwise we will sometimes have a core exception after we close the fitting software
                // due to a disconnect occuring after AutoRecovery has been set false for the connection
                if (wasConnected)
                {
                    AutoRecoveryEnabled = false;
                }

                try
                {
                    if ((_bleDevice != null) && (_bleDevice.IsConnected))
                    {
                        _disconnectSignal.Reset();
                        // If we are on a BLE host whose platform supports system bonding (which is required for mobile device support without enabling privacy in the first place)
                        // and if we performed a bond, we need to turn the feature back on so that the end user can revert back to non fitting mode with the aid.
                        if (NeedsSecurity && _scatternetCharacteristics.Count > 0)
                        {
                            LogString("Attempting to enable scatternet for a disconnect on a secure conenction");
                            _bleDevice.WriteValueWithoutResponseAsync(_scatternetCharacteristics[NoahlinkWireless2Uuids.ZenrovioScatternetEnabledCharacteristic],
                                                                      new byte[] { 0x01 })
                                      .AwaitSynchronously();
                        }

                        _bleDevice.DisconnectAsync().AwaitSynchronously();

                        // _disconnectSignal is set by BleDevice_OnDisconnect. If no event arrives
                        // within 6.5 s, the device object is disposed here so that the next
                        // connect builds a new one.
                        if (!_disconnectSignal.WaitOne(6500))     // even aborting our attempt to cache is a 6s timeout
                        {
                            LogString("Disconnect not detected for {0} after 6.5 seconds.", Address);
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
                    // The state and the HA Info flag are reset even when the disconnect throws.
                    _connectionState = ConnectionState.Disconnected;
                    if (ConnectedForFitting)
                    {
                        _nlw2Transceiver.OnLeaveFitting(Side);
                    }

                    _haInfoSubscribedToNotify = false;
                    if (wasConnected && oldAutoRecoveryState != AutoRecoveryEnabled)
                    {
                        AutoRecoveryEnabled = oldAutoRecoveryState;
                    }
                }

                // This will remove this connection from the list of connected BLE devices of the button & aid transceivers
                _bleTransceiver.StopConnection(this);
            }
        }
        #endregion
        #region Unused interface members

        /// <summary>
        /// This is not called by our core code in fitting, so there is no need to implement it.
        /// </summary>
        /// <param name="timeout">Implements the same semantics as the DisconnectAsync(Timeout) API from the BLE framework.</param>
        /// <returns></returns>
        public override bool WaitForDisconnection(double timeout)
        {
            return false;
        }

        #endregion
        #region BLE Device Event Handling

        /// <summary>
        /// Event handler for when the hearing aid BLE device disconnects.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        private Task BleDevice_OnDisconnect(object sender, DisconnectEventArgs args, CancellationToken cancellationToken)
        {
            // All handlers are cleared first, so no notification or second disconnect callback
            // reaches this object for the dropped link.
            _bleDevice?.ClearAllPublicHandlers();
            LogString("Ble device disconnect detected on {0} which was connected for {1}. HCI error code: {2} - {3}",
                Address, GetBLELogConnectionTypeString(),
                args.Reason, args.ReasonText);
            _deviceSupportsLongWrite = false;
            _haInfoSubscribedToNotify = false;
            // The service and characteristic caches are cleared here so that the next connect
            // discovers them again. The Scatternet and Device Info dictionaries are not cleared on
            // this path.
            _services.Clear();
            _shipServiceCharacteristics.Clear();
            _connectionState = ConnectionState.Disconnected;
            if (ConnectedForFitting)
            {
                // The second argument is true only for a remote or link-loss drop.
                _nlw2Transceiver.OnLeaveFitting(Side, !args.TerminatedByLocalHost);

                // A disconnect with reason 5 during a fitting turns off both auto-recovery and
                // fitting mode, so no reconnect is attempted for it.
                if (args.Reason == 5)
                {
                    AutoRecoveryEnabled = false;
                    ConnectedForFitting = false;
                }
            }

            // This releases a DisconnectInternal call waiting on the same signal.
            _disconnectSignal.Set();

            // Recovery starts only for drops not caused by this host, and only if auto-recovery is
            // still on after the reason check above.
            if (!args.TerminatedByLocalHost)
            {
                if (AutoRecoveryEnabled)
                {
                    StartRecoveryProcess();
                }
            }

            return Task.CompletedTask;
        }

        private Task BleDevice_OnNotificationForSSIResponse(object sender, NotificationEventArgs args, CancellationToken cancellationToken)
        {
            // The same lock and _responseBuffer are used by the HA Info handler. Both handlers are
            // only attached while their own request is in flight.
            lock (_lockObject)
            {
                LogString("Aid {0} SSI Response packet received: {1}", Address, ByteArrayToHexString(args.Value.ToArray()));
                _responseBuffer.AddRange(args.Value);

                // A notification on either Last characteristic closes the message. Everything
                // buffered so far, including earlier Next packets, becomes one response.
                if ((args.Characteristic.Equals(_shipServiceCharacteristics[NoahlinkWireless2Uuids.SsiLastCharacteristicUuid])) ||
                    (_shipServiceCharacteristics.TryGetValue(NoahlinkWireless2Uuids.SsiLongLastCharacteristicUuid, out var longLastCharacteristic) &&
                     args.Characteristic.Equals(longLastCharacteristic)))
                {
                    LogString("Aid {0} SSI Response complete.", Address);
                    _responseData = _responseBuffer.ToArray();
                    _responseBuffer.Clear();
                    _commsSignal.Set();
                }
            }

            return Task.CompletedTask;
        }

        private Task BleDevice_OnNotificationForHaInfo(object sender, NotificationEventArgs args, CancellationToken cancellationToken)
        {
            lock (_lockObject)
            {
                // The first byte of the first HA Info notification is the total number of payload
                // bytes still to come, so the count ranges from 0 to 255. Any bytes after it in
                // the same packet are already payload.
                if (_haInfoFirstByte)
                {
                    _haInfoFirstByte = false;

                    _haInfoBytesToRead = args.Value.First();
                    LogString("Aid {0} HAInfo number of bytes to read: {1}", Address, _haInfoBytesToRead);

                    // There may be another byte to read, in the same packet
                    if (args.Value.Count > 1)
                    {
                        var d = args.Value.Skip(1).ToArray();
                        _responseBuffer.AddRange(d);
                        LogString("Aid {0} HAInfo packet: {1}", Address, ByteArrayToHexString(d));
                    }
                }
                else
                {
                    _responseBuffer.AddRange(args.Value);
                    LogString("Aid {0} HAInfo packet: {1}", Address, ByteArrayToHexString(args.Value.ToArray()));
                }

                // The message completes once at least the announced count has arrived. A count of
                // 0 completes on the first packet. A packet that overshoots the count keeps its
                // extra bytes in the response.
                if (_responseBuffer.Count >= _haInfoBytesToRead)
                {
                    _responseData = _responseBuffer.ToArray();
                    _responseBuffer.Clear();
                    _commsSignal.Set();
                }
            }

            return Task.CompletedTask;
        }

        #endregion
        #region BLE Framework Helpers

        private bool TryGetService(Uuid uuid, out IService service)
        {
            service = null;
            if (!BleDeviceConnected)
            {
                LogString("Attempt to get service {0} while device {1} is disconnected.", uuid, Address);
                return false;
            }

            // A cached service is returned without a GATT request. The cache is cleared on
            // disconnect, so a new connection discovers again.
            if (!_services.ContainsKey(uuid))
            {
                try
                {
                    service = _bleDevice.DiscoverServiceAsync(uuid).AwaitSynchronously();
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

        protected Task ReconnectTask { get; set; } = null;

        private readonly object _lockReconnectState = new object();
        private CancellationTokenSource _recoveryTokenSource = new CancellationTokenSource();
        private CancellationTokenSource _aidConnectionCancellationTokenSource = new CancellationTokenSource();
        private void StartRecoveryProcess()
        {
            // Once disposed, no recovery is started, because the token source is gone.
            if (disposedValue)
            {
                return;
            }

            LogString("Starting connection recovery process for device {0}...", Address);

            lock (_lockReconnectState)
            {
                // We need to be very careful here.
                // 1. We can't abort a disconnect + destory the connection object by calling a disconnect twice in succession.
                //    This manifests as a crash from within Core when trying to perform a button firmware update and the aid
                //    mysteriously disconnects then re-appears without a firmware update occuring.
                // 2. Calling Connect() causes an instant disconnect + object refresh
                //  a. This is not the expected usage of connect, but if we connect when already connected we pipe down to the lower
                //     levels and their error handling will result in one disconnect followed by a refresh of the CPD and GATT level
                //     objects allowing us to continue.
                //  b. If we Disconnect then Connect in rapid succession, we should get the expected SetupAsync path (pretty much what
                //     you get in App Store at link time), and that will have a similar but more pronounced affect of refreshing the
                //     object model but it does so by setting up and using a new object model rather than tearing down one object tree
                //     and regenerating the new tree to replace it.

                // This task directly triggers a connect event (used extensively in Core), so whilst we're disconnecting we
                // will NOT be running that task; we need to wait for it to finish if running.
                if ((ReconnectTask?.IsCompleted == false))
                {
                    _recoveryTokenSource.Cancel();
                    try
                    {
                        ReconnectTask?.ConfigureAwait(false).GetAwaiter().GetResult();
                    }
                    catch (OperationCanceledException)
                    {
                        //Expected case.
                    }
                    catch (ObjectDisposedException)
                    {
                        //Probably no recovery in progress, but we use the CTS to synchronize, so this could occur if we dispose whilst waiting
                    }
                    catch (Exception e)
                    {
                        LogString("Caught unhandled exception {0} waiting for recovery to end on BLE device {1}", e.Message, Address);
                    }
                }

                //We may still be connected if another attempt to recover has already succeeded.
                if (BleDeviceConnected)
                {
                    return;
                }

                //We need to pre-emptively check cancellation status and create new sources if needed,
                //as otherwise our Register calls are also cancelled when we check inside the task,
                //as the initial token source also triggers the registered token.
                //If new tasks register with the cancelled token it will fire callbacks immediately,
                //and just create confusion rather than attempt reconnects.
                if (_recoveryTokenSource.IsCancellationRequested)
                {
                    _recoveryTokenSource.Dispose();
                    _recoveryTokenSource = new CancellationTokenSource();
                }

                // This is checked after the token is renewed, so that a later recovery starts with
                // a fresh, uncancelled token.
                if (!AutoRecoveryEnabled)
                {
                    return;
                }

                // The Reconnecting state is both what RecoveryImplementation loops on and what
                // blocks Connect() while recovery runs.
                _connectionState = ConnectionState.Reconnecting;
                ReconnectTask = Task.Run(async () =>
                {
                    try
                    {
                        // The token is read when the task starts. If it is cancelled, the task
                        // ends with a log entry instead of throwing.
                        await RecoveryImplementation(_recoveryTokenSource.Token).ConfigureAwait(false);
                    }
                    catch (OperationCanceledException)
                    {
                        // Can occur if the user has logged out of the fitting before the ble device has time to completely reconnect
                        LogString("Autorecovery cancelled for NLW device connection {0}", Address);
                    }
                });
            }
        }

        private async Task RecoveryImplementation(CancellationToken token)
        {
            DateTimeOffset startTime = DateTimeOffset.UtcNow;
            // The loop tries roughly every 250 ms for at most 2 minutes, which is around 480
            // attempts. It stops early when auto-recovery is turned off.
            while (((DateTimeOffset.UtcNow - startTime) < TimeSpan.FromMinutes(2)) && AutoRecoveryEnabled)
            {
                token.ThrowIfCancellationRequested();
                // ConnectInternal is called only while the state is still Reconnecting. Another
                // path that sets the state to Connected or Disconnected makes the loop idle until
                // it times out.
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
                        DisconnectDueToErrorDuringConnect();
                        _connectionState = ConnectionState.Reconnecting;
                    }
                }

                await Task.Delay(TimeSpan.FromMilliseconds(250), token).ConfigureAwait(false);
            }

            // The state is set to Disconnected only if nothing else changed it, so a failed
            // recovery does not overwrite a state set elsewhere.
            if (ConnectionState == ConnectionState.Reconnecting)
            {
                LogString("AutoRecovery failed to re-establish connection for device {0}.", Address);

                _connectionState = ConnectionState.Disconnected;
            }
        }

        #endregion
        #region Helper Methods

        /// <summary>
        /// Utility method to create a normalized connection settings struct with some basic enforcement
        /// of correct connection settings.
        /// </summary>
        /// <param name="proposedSettings"></param>
        /// <returns></returns>
        public static NoahlinkWireless2BLEConnectionSettings GetValidConnectionSettings(BLEConnectionSettings proposedSettings)
        {
            // This method is static and only reads the proposed settings, so the same limits apply
            // both at construction and in Update().
            double minConnectionInterval = proposedSettings.MinConnectionInterval;
            double maxConnectionInterval = proposedSettings.MaxConnectionInterval;
            ushort slaveLatency = proposedSettings.SlaveLatency;
            ushort supervisionTimeout = proposedSettings.SupervisionTimeout;
            int timeToWait = proposedSettings.TimeToWaitForConnection;

            // Intervals are in milliseconds. The minimum is kept between 7.5 and 15. For example,
            // a proposed 5 becomes 7.5, a proposed 20 becomes 15, and a proposed 10 is kept.
            if (minConnectionInterval < MinProposableConnectionInterval)
            {
                // See comment for MinProposableConnectionInterval for more information regarding some historical context on
                // the prior value of 15 ms.
                minConnectionInterval = MinProposableConnectionInterval;
            }
            else if (minConnectionInterval >= 15.0)
            {
                minConnectionInterval = 15.0;   // BLE Framework Max
            }

            // The maximum is raised to at least min + 10 and then capped at 15. So with min 7.5
            // the max becomes 15 (17.5 capped), and with min 10 any max below 15 also becomes 15.
            // After this step, max is never below min.
            if (maxConnectionInterval < (minConnectionInterval + 10.0))
            {
                maxConnectionInterval = minConnectionInterval + 10.0;       // Our standard is min CI +10
            }
            if (maxConnectionInterval > 15.0)
            {
                maxConnectionInterval = 15.0;   // BLE Framework Max
            }

            // Latency is capped here, before the supervision check below, so that the expected
            // timeout is computed from the capped value.
            if (slaveLatency > 499)
            {
                slaveLatency = 499;            // BLE Framework Max
            }

            // The expected timeout is two full latency windows at the max interval. For example,
            // latency 0 at 15 ms gives (1+0)*15*2 = 30, and latency 499 at 15 ms gives 500*15*2 =
            // 15000. With the caps above, the largest result is 15000, so the cast to ushort does
            // not wrap.
            ushort expectedSupervisionTimeout = (ushort)((1 + slaveLatency) * maxConnectionInterval * 2);    // 2-3 skipped over connection events per our standard
            // Anything under 6000 is raised to 6000 without looking at the expected value, because
            // 6000 already covers every expected value up to 6000. For example, latency 199 at 15
            // ms expects 6000, and 5000 becomes 6000.
            if (supervisionTimeout < 6000)
            {
                supervisionTimeout = 6000;       // Min timeout per our standard is 6s for normal connections
            }
            else if (supervisionTimeout < expectedSupervisionTimeout)
            {
                supervisionTimeout = (ushort)(expectedSupervisionTimeout + 10);
            }

            // This is the final cap, applied after the raises above. A value between 32000 and
            // 65535 comes back as 32000.
            if (supervisionTimeout > 32000)
            {
                supervisionTimeout = 32000;     // BLE Framework Max
            }

            // A negative wait becomes 0. Other values are passed through unchanged.
            if (timeToWait < 0)
            {
                timeToWait = 0;
            }

            return new NoahlinkWireless2BLEConnectionSettings(minConnectionInterval, maxConnectionInterval, supervisionTimeout, slaveLatency, timeToWait);
        }

        private void UpdateLedsOnFittingDataTransferEnd(bool forceLedStateToConnectionDropped = false)
        {
            // The LEDs show a dropped connection when forced, or when IsConnected() reports false.
            _nlw2Transceiver.OnFittingEndDataTransfer(Side, (forceLedStateToConnectionDropped || !IsConnected()));
        }

        private string ByteArrayToHexString(byte[] data)
        {
            // With logging off, this returns an empty string without looking at the data, so an
            // empty array only throws when logging is enabled.
            if (!BLELogging.Enabled)
            {
                return string.Empty;
            }
            if (data.Length == 0)
            {
                throw new Exception("No data to convert to HEX string");
            }
            var sb = new StringBuilder();
            if (data != null)
            {
                foreach (var d in data)
                {
                    sb.Append(d.ToString("x2", CultureInfo.InvariantCulture));
                    sb.Append(" ");
                }
                // This removes the trailing space. For example, {0x0a, 0xff} gives "0a ff".
                sb.Remove(sb.Length - 1, 1);
            }
            return sb.ToString();
        }

        private string GetBLELogConnectionTypeString()
        {
            if(!ConnectedForFitting)
            {
                return "discovery";
            }

            return String.Format(CultureInfo.InvariantCulture, "fitting on {0} side", Side);
        }

        private string LogString(string format, params object[] parameters)
        {
            // The message is always formatted and returned, even with logging off, because callers
            // pass it as the exception message.
            var logString = string.Format(CultureInfo.InvariantCulture, format, parameters);
            if (BLEInterfaces.BLELogging.Enabled)
            {
                BLEInterfaces.BLELogging.LogString(string.Format(CultureInfo.InvariantCulture, "{0}: {1}", nameof(NoahlinkWireless2BLEAidConnection), logString), true);
            }

            return logString;
        }

        #endregion
        #region Implementation of IDisposable

        #region IDisposable Support
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // The flag is set first so that any recovery triggered during teardown returns
                    // immediately.
                    disposedValue = true;

                    // Turning auto-recovery off here cancels any running recovery before the token
                    // source is disposed.
                    AutoRecoveryEnabled = false;

                    lock (_lockReconnectState)
                    {
                        _recoveryTokenSource?.Cancel();
                        _recoveryTokenSource?.Dispose();
                        _recoveryTokenSource = null;
                    }

                    // Cancelling this token aborts any connect attempt that is still in progress.
                    _aidConnectionCancellationTokenSource?.Cancel();
                    _aidConnectionCancellationTokenSource?.Dispose();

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

        #endregion
    }
}
