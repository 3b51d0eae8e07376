/*
 * Manages one BLE link to a single peripheral address over a shared transceiver. It opens the link
 * with a direct connect, optionally bonds or encrypts it, keeps it alive with a background
 * auto-recovery loop, closes it, and exchanges data through cached GATT characteristics. Connect
 * goes through ConnectInternal and ConnectToPeripheral into PerformGAPConnectDirect, which
 * registers wait items on the transceiver, sends a command and blocks on the matching event; Bond
 * or Encrypt then raise the link from PartiallyConnected to Connected. A per-connection disconnect
 * wait item lets each blocking wait also wake on a link drop and, with auto-recovery on, starts
 * StartRecoveryProcess, which retries connecting for up to two minutes. Disconnect and recovery
 * coordinate through _lockReconnectState, a replaceable cancellation token source and a gate,
 * while a static lock lets only one instance run its connect step at a time.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace BLEInterfaces
{
    public class BluegigaBLEAidConnection : BLEAidConnection
    {
        // When allowing for maximum number of connections, minimum connection interval needs
        // enough time to allow all connections to have radio time. These values will always be less
        // than the static global minimum connection interval.        
        private static int _maxAllowedConnections = 0;
        /// <summary>
        /// Guards the static dynamic interval caches below; these are shared by every instance, so
        /// two connections reading them for the first time at once still compute a single value.
        /// </summary>
        private static object _connectionIntervalLock = new object();
        /// <summary>
        /// 16-byte UUIDs used by WriteScatternetEnableCharacteristicIfExists and the data exchange
        /// methods: the first is looked up as a service, the second is written as a characteristic.
        /// </summary>
        static byte[] _scatternetServiceID = { 0xC1, 0x8E, 0xB8, 0xE6, 0x81, 0x16, 0xD6, 0xB9, 0xE4, 0x11, 0x11, 0xD7, 0xDA, 0x09, 0x47, 0x54 };
        static byte[] _scatternetEnabledID = { 0xC1, 0x8E, 0xB8, 0xE6, 0x81, 0x16, 0xD6, 0xB9, 0xE4, 0x11, 0x11, 0xD7, 0xDB, 0x0A, 0x47, 0x54 };
        /// <summary>
        /// Indexed by a physical channel from 0 to 39; SetSinglePhysicalChannelEnabled reads the
        /// link-layer channel number to set in the map from this table.
        /// </summary>
        private static byte[] _physicalToLinkLayerChannelMap = { 37, 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 38, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20, 21, 22, 23, 24, 25, 26, 27, 28, 29, 30, 31, 32, 33, 34, 35, 36, 39 };

        /// <summary>
        /// Held while the reconnect task, the recovery token source or the connection state are
        /// checked and changed together, so Disconnect and the recovery starter see a consistent
        /// view.
        /// </summary>
        private readonly object _lockReconnectState = new object();
        /// <summary>
        /// Cancelled by Disconnect or by turning auto-recovery off, then disposed and replaced with
        /// a fresh source, because a cancelled source cannot be reused for a later recovery.
        /// </summary>
        private CancellationTokenSource _recoveryTokenSource = new CancellationTokenSource();
        /// <summary>
        /// Starts open; Disconnect closes it for the length of the disconnect, and
        /// StartRecoveryProcess waits on it so a recovery cannot begin while a disconnect is still
        /// running.
        /// </summary>
        private readonly ManualResetEventSlim _disconnectCallInProgressGate = new ManualResetEventSlim(true);
        private readonly object _autoRecoveryEnabledLock = new object();
        /// <summary>
        /// The running recovery loop, or null before the first recovery; checked with IsCompleted
        /// to tell whether a recovery is in progress.
        /// </summary>
        protected Task ReconnectTask { get; set; }
        /// <summary>
        /// Casts the base transceiver to the concrete type whose wait-item and command methods this
        /// class uses.
        /// </summary>
        internal BluegigaBLETransceiver Transceiver
        {
            get
            {
                return (BluegigaBLETransceiver)_bleTransceiver;
            }
        }

        /// <summary>
        /// 0xFF marks that no handle is known, the same sentinel
        /// CheckForExistingConnectionHandleForAddress returns; it is replaced by the handle from
        /// each successful direct connect.
        /// </summary>
        private byte _connectionHandle = 0xFF;
        internal byte ConnectionHandle{get{return _connectionHandle;}}

        /// <summary>
        /// Rebuilt on every connect attempt and dropped on disconnect; its completion event is the
        /// second handle in each WaitAny below, so a link drop ends those waits early.
        /// </summary>
        private ConnectionDisconnectedWaitItem _waitForDisconnected;
        internal ConnectionDisconnectedWaitItem ConnectionDisconnectedWaitItem
        {
            get { return _waitForDisconnected; }
        }

        /// <summary>
        /// Milliseconds each WaitAny in the data exchange and service discovery methods waits for a
        /// response before treating it as a timeout.
        /// </summary>
        internal const int TIME_TO_WAIT_FOR_EVENT = 10000;

        /// <summary>
        /// Set only through SetConnectionState; the transitions used here are Disconnected,
        /// PartiallyConnected (link up, security pending), Connected and Reconnecting.
        /// </summary>
        private ConnectionState _connectionState = ConnectionState.Disconnected;
        /// <summary>
        /// Zero means not yet computed; the constructor resets both to zero so the next read
        /// recalculates them from the new connection count.
        /// </summary>
        private static ushort _dynamicMinConnectionInterval = 0;
        private static ushort _dynamicMaxConnectionInterval = 0;
        /// <summary>
        /// Null until first checked on a connected link, then holds whether the service was found,
        /// so later scatternet writes skip the service lookup.
        /// </summary>
        private bool? _deviceHasScatternetService = null;
        /// <summary>
        /// Kept from the last Connect call so Disconnect() and ResetConnection know whether to keep
        /// the bond.
        /// </summary>
        private bool _preserveBond = false;

        /// <summary>
        /// byte.MaxValue means no bond is known; a real value comes from a connection status event
        /// and is cleared only when the transceiver reports the bond deleted.
        /// </summary>
        private byte _bondHandle = byte.MaxValue;

        /// <summary>
        /// Maps a characteristic UUID to its resolved wrapper; PerformGAPConnectDirect replaces it
        /// with an empty dictionary on each connect.
        /// </summary>
        private System.Collections.Concurrent.ConcurrentDictionary<BLEUUID, IBluegigaCharacteristic> _characteristicCache =
            new System.Collections.Concurrent.ConcurrentDictionary<BLEUUID, IBluegigaCharacteristic>();

        /// <summary>
        /// Holds the error from the most recent connect path so Connect can return it after
        /// ConnectInternal only reports true or false.
        /// </summary>
        private BLEError _lastConnectionError = BLEError.Success;

        /// <summary>
        /// _autoRecoveryEnabled is the user switch; _autoRecoveryActive is true only while a
        /// recovery loop runs, so a second loop is not started.
        /// </summary>
        private bool _autoRecoveryEnabled;
        private bool _autoRecoveryActive;

        /// <summary>
        /// Cleared at the start of each direct connect and set only once the connected status event
        /// has arrived in time.
        /// </summary>
        public bool ReceivedConnectionStatus { get; private set; }

        /// <summary>
        /// Turning the switch off cancels a running recovery through its token; turning it on does
        /// not start one, which only happens on a failed connect or a detected drop.
        /// </summary>
        public override bool AutoRecoveryEnabled
        {
            get
            {
                return _autoRecoveryEnabled;
            }
            set
            {
                lock (_autoRecoveryEnabledLock)
                {
                    if (_autoRecoveryEnabled == value)
                    {
                        return;
                    }
                    // Takes the reconnect lock inside the auto-recovery lock; Disconnect() holds
                    // the auto-recovery lock when it sets this property, which works because C#
                    // locks are reentrant on the same thread.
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
        }

        /// <summary>
        /// Validates the connection settings and stores the connection count in static state, so
        /// the newest instance decides the dynamic interval limits for all of them.
        /// </summary>
        public BluegigaBLEAidConnection(BLETransceiver bleTransceiver, 
            BLEAddress address,
            BLEConnectionSettings connectionSettings, 
            bool autoRecoveryEnabled,
            int maxAllowedConnections)
            : base(bleTransceiver, address, connectionSettings, autoRecoveryEnabled, Side.Unknown)
        {
            // Resetting the cached intervals forces DynamicMinimumConnectionInterval and
            // DynamicMaximumConnectionInterval to recompute from this count on their next read.
            _maxAllowedConnections = maxAllowedConnections;
            _dynamicMinConnectionInterval = 0;
            _dynamicMaxConnectionInterval = 0;            

            // Slave latency above 500 and supervision timeouts outside 100 to 32000 are refused
            // before any radio work.
            if (connectionSettings.SlaveLatency > 500)
            {
                throw new ArgumentOutOfRangeException(nameof(connectionSettings.SlaveLatency));
            }
            if (connectionSettings.SupervisionTimeout < 100 || connectionSettings.SupervisionTimeout > 32000)
            {
                throw new ArgumentOutOfRangeException(nameof(connectionSettings.SupervisionTimeout));
            }
        }

        // If set at 0, calculate it so the tree shapes up right
        private static ushort DynamicMinimumConnectionInterval
        {
            get
            {
                lock (_connectionIntervalLock)
                {
                    // A stored zero means recompute; a computed value stays cached until a new
                    // instance resets it.
                    if (_dynamicMinConnectionInterval == 0)
                    {
                        // Each allowed connection is given a 2.5 ms slot, and the total is stepped
                        // up in whole multiples of that slot until it reaches at least 7.5 ms. For
                        // example, with 2 connections the slot total is 5 ms, which becomes 10 ms,
                        // and 10 / 1.25 gives 8 units. With 0 connections the slot is 0 and the
                        // 7.5 ms floor is used directly.
                        float minTimeSlotRequired = 2.5f * _maxAllowedConnections;

                        float min = minTimeSlotRequired > 0 ? minTimeSlotRequired : 7.5f;
                        while (min < 7.5)
                        {
                            min += minTimeSlotRequired;
                        }

                        // Converts milliseconds to 1.25 ms units, rounding halves away from zero.
                        _dynamicMinConnectionInterval = (ushort)Math.Round(min / 1.25d, 0, MidpointRounding.AwayFromZero);               
                    }
                    return _dynamicMinConnectionInterval;
                }
            }
        }

        private static ushort DynamicMaximumConnectionInterval
        {
            get
            {
                lock (_connectionIntervalLock)
                {
                    // Zero again means recompute; with zero allowed connections the result is
                    // zero, so it is recalculated on each read.
                    if (_dynamicMaxConnectionInterval == 0)
                    {
                        float minTimeSlotRequired = 2.5f * _maxAllowedConnections;
                        // Twenty slot totals, capped before conversion; for example 4 connections
                        // give 10 ms slots, 200 ms maximum and 200 / 1.25 = 160 units.
                        float max = 20 * minTimeSlotRequired;
                        if (max > 65535)
                        {
                            max = 65535;
                        }

                        _dynamicMaxConnectionInterval = (ushort)Math.Round(max / 1.25, 0, MidpointRounding.AwayFromZero);
                    }
                    return _dynamicMaxConnectionInterval;
                }
            }
        }

        /// <summary>
        /// Forwards to the three-argument overload without preserving the bond.
        /// </summary>
        public override void Connect(bool needsSecurity = true, bool connectForDiscovery = false)
        {
            Connect(needsSecurity, connectForDiscovery, false);
        }

        /// <summary>
        /// Returns Success when connected or already reconnecting, otherwise the error recorded
        /// during the attempt; on failure it tears down the partial link and, if auto-recovery is
        /// on, hands retrying to the background process.
        /// </summary>
        public BLEError Connect(bool needsSecurity = true, bool connectForDiscovery = true, bool preserveBond = false)
        {
            // ConnectedForFitting is the inverse of connectForDiscovery, and NeedsSecurity decides
            // later whether ConnectToPeripheral bonds or encrypts.
            ConnectedForFitting = !connectForDiscovery;
            NeedsSecurity = needsSecurity;

            // A recovery loop is already driving the connection, so starting a second attempt here
            // would compete with it.
            if (_connectionState == ConnectionState.Reconnecting)
            {
                return BLEError.Success;
            }

            _preserveBond = preserveBond;            

            bool connected = ConnectInternal();
            if (!connected)
            {
                //Remember whether auto recovery was enabled before disconnecting
                bool wasAutoRecoveryEnabled = AutoRecoveryEnabled;
                // Deletes the bond unless the caller asked to keep it.
                Disconnect(!preserveBond);
                //Then re-enable it if it was enabled
                if (wasAutoRecoveryEnabled) AutoRecoveryEnabled = true;                
            }

            // Uses the restored switch value, so a failed attempt with auto-recovery on always
            // ends by scheduling a recovery.
            if (!connected && AutoRecoveryEnabled)
            {
                StartRecoveryProcess();
            }
            
            if (!connected)
            {
                return _lastConnectionError;
            }

            return BLEError.Success;
        }

        /// <summary>
        /// The native connect to peripheral command as documented by Bluegiga is GAP Connect Direct and
        /// is used to start an active connection attempt on unencrypted connection. This guide describes
        /// the constants used by this command and gives an example to setup and use the command.
        /// Full documentation available here:
        /// http://support.bluegiga.com/index.php?_m=knowledgebase&_a=viewarticle&kbarticleid=1648
        /// </summary>
        private BLEError PerformGAPConnectDirect()
        {
            // Sends the direct connect command, waits for the connected status event and records
            // the connection and bond handles, leaving the link PartiallyConnected, or Connected
            // when no security is needed. It returns the command error, the disconnect reason or a
            // connection failure code, and in every exit path the finally block unregisters the
            // connect wait item.
            BluegigaBLETransceiver transceiver = (BluegigaBLETransceiver)_bleTransceiver;
            ConnectionStatusWaitItem connectionWait = new ConnectionStatusWaitItem(ConnectionStatusFlag.Connected);
            ReceivedConnectionStatus = false;

            //CharacteristicCache must be reloaded at connection because we can't be sure that the handles stay the same on the aid
            _characteristicCache = new System.Collections.Concurrent.ConcurrentDictionary<BLEUUID, IBluegigaCharacteristic>();

            // Any wait item from an earlier attempt is unregistered so it cannot fire for this
            // connection; errors while removing it are ignored.
            if (this._waitForDisconnected != null)
            {
                try
                {
                    transceiver.RemoveWaitItem(this._waitForDisconnected);
                }
                catch
                {
                }
                this._waitForDisconnected = null;
            }

            //If AutoRecovery is enabled, tell the disconnect wait item to start a recovery if the device disconnects
            //This allows us to detect a disconnect even when we're not sending commands.
            if (this.AutoRecoveryEnabled)
                this._waitForDisconnected = new ConnectionDisconnectedWaitItem(this, this.StartRecoveryProcess);
            else
                this._waitForDisconnected = new ConnectionDisconnectedWaitItem(this, null);

            // Registered before the connect command so a drop during connection setup is already
            // caught; Reset clears any completed state on the new item.
            transceiver.AddWaitItem(_waitForDisconnected);
            this._waitForDisconnected.Reset();
            try
            {
                // always create the connection at the globally defined interval as specified.
                ushort minConnectionInterval = _connectionSettings.MinConnectionInterval;
                ushort maxConnectionInterval = _connectionSettings.MaxConnectionInterval;

                bool isMinCIDynamicSet = false;
                bool isMaxCIDynamicSet = false;

                // A zero in the settings means use the computed dynamic limit; the log line
                // reports which of the two limits were computed.
                if(minConnectionInterval == 0)
                {
                    minConnectionInterval = DynamicMinimumConnectionInterval;
                    isMinCIDynamicSet = true;                    
                }

                if(maxConnectionInterval == 0)
                {
                     maxConnectionInterval = DynamicMaximumConnectionInterval;
                     isMaxCIDynamicSet = true;
                }

                BLELogging.LogString(string.Format(CultureInfo.InvariantCulture,
                    "DynamicMin: {0}, DynamicMax: {1}, MinConnectionInterval: {2}, MaxConnectionInterval: {3}",
                    isMinCIDynamicSet, isMaxCIDynamicSet, minConnectionInterval, maxConnectionInterval), 
                    true);

                // Milliseconds allowed for the command response itself; the connect event is
                // waited for separately with TimeToWaitForConnection.
                const int TIMEOUT = 1000;
                CommandGAPConnectDirect cmdGAPConnectDirect = new CommandGAPConnectDirect(
                    _address,
                    minConnectionInterval,
                    maxConnectionInterval,
                    _connectionSettings.SupervisionTimeout,
                    _connectionSettings.SlaveLatency
                );
               
                BLELogging.LogString("Starting GAP Connect to address {0}...", base.Address);

                BLEError result = BLEError.Unknown;
                // Registered before Execute so a status event that arrives right after the
                // response is not missed.
                transceiver.AddWaitItem(connectionWait);

                try
                {
                    transceiver.Execute(cmdGAPConnectDirect, this, TIMEOUT, false);
                    result = cmdGAPConnectDirect.Result;
                    // A failed response means no connect procedure is running, so nothing has to
                    // be ended before returning.
                    if (result != BLEError.Success)
                    {
                        BLELogging.LogString("Connect direct on {0} failed with error {1}", base.Address, BluegigaHelper.GetErrorString(cmdGAPConnectDirect.Result));
                        return result;
                    }
                }
                catch (BlueGigaResponseException ex)
                {
                    BLELogging.LogString("Connect direct on {0} failed with error {1}", base.Address, BluegigaHelper.GetErrorString(result = ex.ErrorCode));
                    return ex.ErrorCode;

                }

                //Success! Record the handle no matter what just to be safe.
                _connectionHandle = cmdGAPConnectDirect.response.Connection;
                // Both wait items filter events by this handle, so it must be set before waiting
                // on either.
                connectionWait.ConnectionHandle = _connectionHandle;
                _waitForDisconnected.ConnectionHandle = _connectionHandle;
                
                BLELogging.LogString("Waiting for connection response on {0}...", base.Address);
                // The timed wait returns either way; Complete is checked next to tell an arrived
                // event from a timeout.
                connectionWait.CompletionEvent.WaitOne(_connectionSettings.TimeToWaitForConnection);
                BLELogging.LogString("After wait for connection response on {0}", base.Address);

                //GAP Connect Direct starts an active connect procedure. We need to stop the procedure when: 
                //      1. We don't receive a response by the connection timeout. 
                //      2. A connection is made.
                if (connectionWait.Complete == false)
                {
                    // Ends the pending connect procedure and picks the error: the disconnect
                    // reason if the disconnect item fired, otherwise
                    // ConnectionFailedToBeEstablished.
                    CommandGAPEndProcedure gapEnd = new CommandGAPEndProcedure();

                    //Since we haven't received the return event yet, and we can't confirm that our first connection
                    //attempt wasn't lost without resetting BLED112, we have to assume that the connect CMD
                    //was received by BLED112.  So we'll send the endConnect command, and expect BLED112 to send either
                    //an End Procedure Response, or a Connection Response.

                    transceiver.Execute(gapEnd, null, TIMEOUT);

                    //Give the connection status event a moment to arrive, so the connection handle is known.
                    System.Threading.Thread.Sleep(2);

                    // Only logged; a status event that arrives during the 2 ms pause is not used,
                    // and the attempt still returns an error.
                    if (connectionWait.Complete == false)
                    {
                        BLELogging.LogString("Did not receive a connection status event for address {0}.", base.Address);
                    }

                    if (_waitForDisconnected.Complete)
                    {
                        //The disconnect reason is more specific than a generic connection failure
                        BLELogging.LogString("Disconnect during connection attempt for {0}. Reason: {1}", base.Address, BluegigaHelper.GetErrorString(_waitForDisconnected.EventPayload.Reason));
                        _lastConnectionError = _waitForDisconnected.EventPayload.Reason;
                    }
                    else
                    {
                        _lastConnectionError = BLEError.ConnectionFailedToBeEstablished;
                    }

                    // Removing the wait item here and again in finally is harmless because both
                    // calls target the same item.
                    transceiver.RemoveWaitItem(connectionWait);                                      
                    return _lastConnectionError;
                }

                //Successfully Connected, do any needed security
                ReceivedConnectionStatus = true;

                //On a security dispell fit where bonding has already been established,
                //it appears that the aid needs this delay to ensure the aid
                // firmware has recognized the connection in order to cascade to the slave
                // device via the ScatterNet enable characteristic.
                System.Threading.Thread.Sleep((int)(connectionWait.EventPayloadsReceived[0].ConnectionInterval * 1.25 * 6));

                // Reached after a pause of six connection intervals from the first status event;
                // for example an interval of 8 units sleeps 8 × 1.25 × 6 = 60 ms.
                SetConnectionState(ConnectionState.PartiallyConnected);
                // A drop during that pause makes the link unusable, so the state goes straight
                // back to Disconnected with NotConnected.
                if (_waitForDisconnected.Complete)
                {
                    BLELogging.LogString("\tDisconnected in ConnectInternal before connection fully established to {0}", base.Address);
                    SetConnectionState(ConnectionState.Disconnected);
                    _lastConnectionError = BLEError.NotConnected;
                    return _lastConnectionError;
                }

                // The status event carries the stored bond for this peer, or byte.MaxValue when
                // none exists; ConnectToPeripheral uses it to choose between bonding and
                // encrypting.
                byte bondingHandle = connectionWait.EventPayloadsReceived[0].BondingHandle;
                if (_bondHandle != bondingHandle)
                {
                    _bondHandle = bondingHandle;
                }              
                
                // Without security there is nothing more to do; otherwise ConnectToPeripheral sets
                // Connected after Bond or Encrypt.
                if (!_needsSecurity)
                {
                    BLELogging.LogString("Connected to {0}", base.Address);
                    SetConnectionState(ConnectionState.Connected);
                }                                
            }
            catch (BlueGigaResponseException shex)
            {
                BLELogging.LogString("Exception received during connection attempt on {0}: {1}", base.Address, BluegigaHelper.GetErrorString(shex.ErrorCode));
                return shex.ErrorCode;
            }
            catch(Exception ex)
            {
                BLELogging.LogString("Exception received during connection attempt on {0}: {1}", base.Address, ex.ToString());
                throw;
            }
            finally
            {
                // Runs on every return path above as well, so the connect wait item never stays
                // registered.
                transceiver.RemoveWaitItem(connectionWait);
                // On a secure connection the scatternet characteristic is written as disabled;
                // that write is skipped unless IsConnected() holds, so failed attempts skip it.
                if (_needsSecurity)
                {
                    WriteScatternetEnableCharacteristicIfExists(false);
                }                   
            }
                                
            return BLEError.Success;
        }

        /// <summary>
        /// Static, so across all instances only one connect-and-secure sequence runs on the
        /// transceiver at a time.
        /// </summary>
        private static readonly object StaticSingleConnectionAttemptLock = new object();
        /// <summary>
        /// Runs one connect attempt plus any bonding or encryption and returns the resulting error;
        /// exceptions from Bond or from a failed re-bond propagate to ConnectInternal.
        /// </summary>
        private BLEError ConnectToPeripheral()
        {
            lock (StaticSingleConnectionAttemptLock)
            {
                BLEError result = BLEError.Success;
                lock (_lockReconnectState)
                {
                    //Note: We realize this is a valid state for us, and before we call ConnectInternal
                    //      it is never correct to be in this state.  However, we need this return here
                    //      for disconnect handlers during an encryption disconnect, to prevent running
                    //      this loop again.
                    if (ConnectionState == ConnectionState.Connected)
                    {
                        // A Connected link without security, or one that already has a bond, is
                        // kept; a Connected secure link without a bond goes on to reconnect.
                        if (!NeedsSecurity || _bondHandle != byte.MaxValue)
                        {
                            return result;
                        }
                    }
                    else if (ConnectionState == ConnectionState.PartiallyConnected && !NeedsSecurity)
                    {
                        if (!NeedsSecurity)
                        {
                            SetConnectionState(ConnectionState.Connected);
                            return result;
                        }
                    }
                    else
                    {
                        // Any other state is reset to Disconnected before the new direct connect.
                        SetConnectionState(ConnectionState.Disconnected);
                    }

                    result = PerformGAPConnectDirect();

                    // PerformGAPConnectDirect() returns immediately after the start GAP command and returns the connection
                    // handle. At this point, we check for encryption required: if true, then we can attempt security.

                    //If we are only partialy connected, then we can check to see if the device is needing bond or encrypt and then add the device to our bonded list
                    //This also guarantees the HID connection is made if the device requires one.
                    if (result == BLEError.Success && _needsSecurity && IsPartiallyConnected())
                    {
                        // No stored bond means pairing from scratch; a stored bond is checked by
                        // starting encryption with the existing keys.
                        if (_bondHandle == byte.MaxValue)
                        {                            
                            Bond();
                        }
                        else //bluetooth keys need validated, if aid device times out, do a regular connect and perform a re-bond
                        {
                            try
                            {
                                // If encryption with the old keys fails, the bond is deleted, the
                                // link is dropped without touching the transceiver's connection
                                // map, a fresh direct connect is made and a new bond is created.
                                Encrypt();
                            }
                            catch (Exception e)
                            {
                                BLELogging.LogString("Exception received during encryption attempt using existing keys on {0}: {1}", base.Address, e.ToString());
                                DisconnectInternal(true, false); //disconnect and delete bond

                                result = PerformGAPConnectDirect();
                                if (result == BLEError.Success)
                                {
                                    Bond();
                                    result = BLEError.Success;
                                }
                                else
                                {
                                    // Rethrows the original encryption exception when the fresh
                                    // connect fails, so the caller sees why security failed rather
                                    // than the later connect code.
                                    throw;
                                }
                            }                            
                        }
                        BLELogging.LogString("Connected to {0}", base.Address);
                        SetConnectionState(ConnectionState.Connected);
                    }

                    return result;
                }
            }
        }

        /// <summary>
        /// Asks the transceiver for its current connections and returns the handle of the first one
        /// whose peer address matches this device, or 0xFF when none does.
        /// </summary>
        private byte CheckForExistingConnectionHandleForAddress()
        {
            ConnectionStatusWaitItem existingHandle = ((BluegigaBLETransceiver)_bleTransceiver).GetConnectionInformation();
            foreach (ConnectionStatusWaitItem.Payload payload in existingHandle.EventPayloadsReceived)
            {
                if (payload.SenderAddress == this.Address)
                {
                    LogString("Connection to address {0} exists.", this.Address);
                    return payload.ConnectionHandle;
                }
            }
            //Invalid Handle:
            return 0xFF;
        }

        /// <summary>
        /// Reports success as true or false and leaves the specific error in _lastConnectionError;
        /// when an exception escapes ConnectToPeripheral, that field keeps whatever Bond or Encrypt
        /// recorded, or Success.
        /// </summary>
        private bool ConnectInternal()
        {
            // Returns at once if already Connected, so recovery and Connect can call this
            // repeatedly without reconnecting.
            if (ConnectionState == ConnectionState.Connected)
            {
                return true;
            }

            BLELogging.LogString("Bluegiga Connect internal called for device at address {0}", base.Address);

            _lastConnectionError = BLEError.Success;
            try
            {
                _lastConnectionError = ConnectToPeripheral();
                // The transceiver has no free connection slot; the recovery below frees one and,
                // where the stale link is to this device, tries once more.
                if (_lastConnectionError == BLEError.ConnectionLimitExceeded)
                {
                    byte connectionHandle = 0xFF;
                    //Attempt to recover if a rogue connection is still active to our device
                    if ((connectionHandle = CheckForExistingConnectionHandleForAddress()) != 0xFF)
                    {
                        // A leftover link to this same address is closed by handle and the connect
                        // is retried a single time.
                        BLELogging.LogString("ConnectionLimitExceeded - closing existing connection to {0}.", Address);
                        ((BluegigaBLETransceiver)_bleTransceiver).CloseConnectionHandle(connectionHandle);
                        _lastConnectionError = ConnectToPeripheral();
                    }
                    else
                    {
                        //At this point, there is a rogue device (NOT OURS) that is connected
                        //so we want to set the device to idle.
                        ConnectionStatusWaitItem existingHandles = ((BluegigaBLETransceiver)_bleTransceiver).GetConnectionInformation();
                        ((BluegigaBLETransceiver)_bleTransceiver).CloseActiveConnections(existingHandles);
                    }
                }

                // When every connection belonged to other devices they are closed but no retry is
                // made, so ConnectionLimitExceeded is still returned as a failure.
                if (_lastConnectionError != BLEError.Success)
                {
                    return false;
                }
            }
            catch(Exception e)
            {
                BLELogging.LogString("Exception received during connection attempt on {0}: {1}", base.Address, e.ToString());
                // Exceptions are turned into a false result so Connect and the recovery loop can
                // take their failure path instead of unwinding.
                return false;
            }
            return true;
        }

        /// <summary>
        /// Creates a new bond on a PartiallyConnected link and records the bond handle; failures
        /// set _lastConnectionError and throw ApplicationException.
        /// </summary>
        internal void Bond()
        {
            // Bonding needs a live link that is not yet marked Connected.
            if (IsPartiallyConnected() == false)
            {
                throw new InvalidOperationException();
            }

            BluegigaBLETransceiver transceiver = (BluegigaBLETransceiver)_bleTransceiver;

            // Bonding succeeds only when both a bond status event and an encrypted connection
            // status event arrive.
            SecurityBondStatusWaitItem bondStatusWait = new SecurityBondStatusWaitItem();
            ConnectionStatusWaitItem connectionWait = new ConnectionStatusWaitItem(ConnectionStatusFlag.Connected | ConnectionStatusFlag.Encrypted);

            transceiver.AddWaitItem(bondStatusWait);
            transceiver.AddWaitItem(connectionWait);
            // The bond status item is not given a handle here; only the connection status item is
            // tied to this connection.
            connectionWait.ConnectionHandle = this._connectionHandle;
            try
            {
                CommandSecurityCreateBond cmdCreateBond = new CommandSecurityCreateBond(this._connectionHandle);
                transceiver.Execute(cmdCreateBond, this, 1000);
                if (cmdCreateBond.Result == BLEError.Success)
                {
                    // Each event gets its own 3000 ms wait on a worker task, and WaitAll allows
                    // 3200 ms for both, so a slow event on either side fails the bond.
                    Task<bool> connectionWaitTask = Task.Run(() => connectionWait.CompletionEvent.WaitOne(3000));
                    Task<bool> bondStatusWaitTask = Task.Run(() => bondStatusWait.CompletionEvent.WaitOne(3000));
                    bool taskCompleted = Task.WaitAll(new Task[] { connectionWaitTask, bondStatusWaitTask }, 3200);
                    bool bondCompleted = bondStatusWaitTask.ConfigureAwait(false).GetAwaiter().GetResult();
                    bool connectionCompleted = connectionWaitTask.ConfigureAwait(false).GetAwaiter().GetResult();
                    if (!taskCompleted || !bondCompleted || !connectionCompleted)
                    {
                        string tmp = "Timeout waiting for bond status event or bond failure event.";
                        BLELogging.LogString(string.Format(CultureInfo.InvariantCulture, tmp), true);
                        // The bond status result is used when it names a failure; otherwise a
                        // fixed fallback code is recorded.
                        _lastConnectionError = bondStatusWait.Result != BLEError.Success ? bondStatusWait.Result : (BLEError)0x185;
                        throw new ApplicationException(tmp);
                    }

                    // The encrypted status event reports the stored bond handle, replacing any
                    // earlier one.
                    _bondHandle = connectionWait.EventPayloadsReceived[0].BondingHandle;
                }
                else
                {
                    _lastConnectionError = cmdCreateBond.Result;
                    throw new ApplicationException(string.Format(CultureInfo.InvariantCulture, "Error performing bonding: {0}", cmdCreateBond.Result.ToString()));
                }
            }
            finally
            {
                transceiver.RemoveWaitItem(bondStatusWait);
                transceiver.RemoveWaitItem(connectionWait);
            }
        }

        /// <summary>
        /// Starts encryption with the stored keys on a PartiallyConnected link and waits for the
        /// encrypted connection status; a refused command or a missing event sets
        /// _lastConnectionError and throws.
        /// </summary>
        internal void Encrypt()
        {
            if (IsPartiallyConnected() == false)
            {
                throw new InvalidOperationException();
            }

            BluegigaBLETransceiver transceiver = (BluegigaBLETransceiver)_bleTransceiver;
            ConnectionStatusWaitItem connectionWait = new ConnectionStatusWaitItem(ConnectionStatusFlag.Connected | ConnectionStatusFlag.Encrypted);

            transceiver.AddWaitItem(connectionWait);
            connectionWait.ConnectionHandle = this._connectionHandle;
            try
            {
                CommandSecurityEncryptStart cmdEncryptStart = new CommandSecurityEncryptStart(this._connectionHandle, false);
                transceiver.Execute(cmdEncryptStart, this, 1000);
                if (cmdEncryptStart.Result == BLEError.Success)
                {
                    // The wait scales with the supervision timeout: a setting of 100 waits 8.5 ×
                    // 100 = 850 ms.
                    if (connectionWait.CompletionEvent.WaitOne((int)(8.5 * _connectionSettings.SupervisionTimeout)) == false)
                    {
                        string tmp = "Timeout waiting for connection status event [Encrypt()].";
                        BLELogging.LogString(string.Format(CultureInfo.InvariantCulture, tmp), true);
                        _lastConnectionError = BLEError.Timeout;
                        throw new ApplicationException(tmp);
                    }

                    // The bond handle is updated only when the event reports a real one, so
                    // byte.MaxValue from the event does not erase a known bond.
                    if (connectionWait.EventPayloadsReceived[0].BondingHandle != byte.MaxValue)
                    {
                        _bondHandle = connectionWait.EventPayloadsReceived[0].BondingHandle;
                    }
                }
                else
                {
                    _lastConnectionError = cmdEncryptStart.Result;
                    throw new ApplicationException(string.Format(CultureInfo.InvariantCulture, "Error performing encrypting: {0}", cmdEncryptStart.Result.ToString()));
                }
            }
            finally
            {
                transceiver.RemoveWaitItem(connectionWait);
            }
        }

        /// <summary>
        /// Does nothing unless IsConnected() is true and the device has the scatternet service; a
        /// failed write is only logged.
        /// </summary>
        private void WriteScatternetEnableCharacteristicIfExists(bool enable)
        {
            if (IsConnected())
            {
                //Cache scatternet service to reduce traffic
                if (_deviceHasScatternetService == null)
                {
                    // The first call per instance on a connected link asks the device for its
                    // services, so later calls avoid that round trip.
                    BLEUUID scatternetServiceUUID = new BLEUUID(_scatternetServiceID);
                    _deviceHasScatternetService = IsServiceAvailable(scatternetServiceUUID) == true;
                    BLELogging.LogString("Caching scatternet service for address {0} = {1}", base.Address, _deviceHasScatternetService);
                }

                if (_deviceHasScatternetService == true)
                {
                    // enable true writes 0x01 and false writes 0x00 as a one-byte value.
                    byte[] writeData = enable ? new byte[] { 0x01 } : new byte[] { 0x00 };
                    BLECharacteristic<byte[]> scatternetEnableChar = new BLECharacteristic<byte[]>(new BLEUUID(_scatternetEnabledID));
                    scatternetEnableChar.Data = writeData;
                    if(WriteCharacteristic(scatternetEnableChar) == false)
                    {
                        BLELogging.LogString("Unable to write {0} to scatternet characteristic on address {1}", BluegigaHelper.ByteArrayToHexString(writeData), base.Address);
                    }
                }
            }
        }

        /// <summary>
        /// Turns auto-recovery off first so the disconnect below does not trigger a reconnect, then
        /// drops the bond unless the last Connect asked to keep it.
        /// </summary>
        public override void Disconnect()
        {
            lock (_autoRecoveryEnabledLock)
            {
                // This also cancels any running recovery through its token.
                AutoRecoveryEnabled = false;
                Disconnect(!_preserveBond);
            }
        }        
        /// <summary>
        /// Cancels and waits out any running recovery, then tears the link down; auto-recovery
        /// stays as it is, so a later drop can still start recovery.
        /// </summary>
        public void Disconnect(bool deleteBond)
        {
            bool waitForRecovery = false;

            //When attempting disconnect, do the following if recovery is in progress!
            // A) If we were called from the recovery process, just go ahead with disconnect procedure
            // B) If we were called from any other source, attempt the following....
            // 1) cancel recovery and migrate shared resources as needed.
            // 2) disconnect from the device.
            lock (_lockReconnectState)
            {
                // Closing the gate before checking the task blocks a recovery starter that is
                // waiting to launch from acting until this disconnect ends.
                _disconnectCallInProgressGate.Reset();
                // Only a task that is still running is cancelled and awaited; a finished task
                // needs no cleanup.
                if (this.ReconnectTask?.IsCompleted == false)
                {
                    _recoveryTokenSource.Cancel();
                    waitForRecovery = true;
                }
            }

            if (waitForRecovery)
            {
                try
                {
                    // Cancellation and disposal exceptions are expected outcomes; any other
                    // exception is logged and the disconnect still proceeds.
                    ReconnectTask.ConfigureAwait(false).GetAwaiter().GetResult();
                }
                catch (OperationCanceledException)
                {
                    //All good! we don't need to wait for completion as its not resource constrained.
                }
                catch (ObjectDisposedException)
                {
                    //All good! the task got disposed before we were able to wait for it.
                }
                catch (Exception e)
                {
                    LogString("Caught unhandled exception {0} waiting for recovery to end on BLE device {1}", e.Message, Address);
                    //This should not happen.
                    //Do not know how to recover from this, so log it and go on with the disconnect.
                }
                finally
                {
                    lock (_lockReconnectState)
                    {
                        // The cancelled source is replaced so the next recovery starts with a
                        // token that is not already cancelled.
                        _recoveryTokenSource.Dispose();
                        _recoveryTokenSource = new CancellationTokenSource();
                    }
                }
            }
            try
            {
                DisconnectInternal(deleteBond);
            }
            finally
            {
                _disconnectCallInProgressGate.Set();
            }

            return;
        }

        /// <summary>
        /// True only if the transceiver currently lists a connection with both this handle and this
        /// address, which stops a stale handle from closing another device's link.
        /// </summary>
        private bool IsConnectionHandleAssociatedWithAddress()
        {
            BluegigaBLETransceiver transceiver = (BluegigaBLETransceiver)_bleTransceiver;
            ConnectionStatusWaitItem existingHandle = transceiver.GetConnectionInformation();

            foreach (ConnectionStatusWaitItem.Payload payload in existingHandle.EventPayloadsReceived)
            {
                if (payload.ConnectionHandle == this.ConnectionHandle && payload.SenderAddress == this.Address)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Deletes the bond when asked, ends the link if the handle is still ours, and always
        /// unregisters the disconnect item, optionally removes this connection from the transceiver
        /// map, and sets Disconnected. Errors are logged, not thrown.
        /// </summary>
        private void DisconnectInternal(bool deleteBondIfSecurityEnabled = true, bool removeFromTransceiverConnectionMapIfPresent = true)
        {
            BLELogging.LogString("Bluegiga Disconnect internal called for device at address {0} with deleteBond={1}", base.Address, deleteBondIfSecurityEnabled);

            BluegigaBLETransceiver transceiver = (BluegigaBLETransceiver)_bleTransceiver;
            bool connectionHandleAssociatedWithAddress = false;

            //Use this throughout disconnect to see if we actually were connected
            //There are times when we call disconnect where the handle is not actually in use!
            //Check for handle existance
            try
            {
                // A failure to query connections counts as not associated, so no disconnect
                // command is sent.
                connectionHandleAssociatedWithAddress = IsConnectionHandleAssociatedWithAddress();
            }
            catch { }

            // The bond handle is cleared only if the transceiver reports the deletion succeeded;
            // otherwise it is kept.
            try
            {
                //delete the bond
                if (_bondHandle != byte.MaxValue && deleteBondIfSecurityEnabled && transceiver.DeleteBond(_bondHandle))
                {
                    _bondHandle = byte.MaxValue;
                }

                // End the GAP connection to the peripheral
                if (connectionHandleAssociatedWithAddress)
                {
                    // On a secure link with the scatternet service, the enable characteristic is
                    // written as 1 before the link is closed.
                    if (base.NeedsSecurity)
                    {
                        if (_deviceHasScatternetService == true)
                        {
                            LogString("Attempting to enable scatternet for a disconnect on a secure conenction");
                            WriteScatternetEnableCharacteristicIfExists(true);
                        }
                    }

                    // This waits on _waitForDisconnected, so it must run before the finally block
                    // unregisters and nulls that item.
                    TerminateProgrammerConnection();
                }

                return;
            }
            catch (Exception ex)
            {
                LogString("Exception on disconnect for device {0}: {1}", base.Address, ex);
                return;
            }
            finally
            {
                // The item is dropped even if no disconnect event arrived, so a later drop is no
                // longer reported to this connection.
                if (this._waitForDisconnected != null)
                {
                    transceiver.RemoveWaitItem(this._waitForDisconnected);
                    this._waitForDisconnected = null;
                }
                // The recovery loop passes false so the transceiver keeps the map entry it still
                // needs while retrying.
                if (removeFromTransceiverConnectionMapIfPresent)
                {
                    transceiver.RemoveConnectionFromMap(this);
                }
                
                //Since disconnect is not guaranteed to happen, especially on TimeoutException, don't test
                SetConnectionState(ConnectionState.Disconnected);
            }
        }

        /// <summary>
        /// Sends the disconnect command for the current handle and waits up to 12 s for the
        /// disconnect event, logging how long it took; the state is set to Disconnected however
        /// this ends.
        /// </summary>
        private void TerminateProgrammerConnection()
        {
            BluegigaBLETransceiver transceiver = (BluegigaBLETransceiver)_bleTransceiver;
            const int TIMEOUT = 1000;

            CommandDisconnect cmdDisconnect = new CommandDisconnect(_connectionHandle);
            try
            {
                transceiver.Execute(cmdDisconnect, this, TIMEOUT, false);

                if (cmdDisconnect.Result == BLEError.Success)
                {
                    DateTime start = DateTime.Now;
                    // If the wait item is already gone there is nothing to wait on, and only a log
                    // line is written.
                    if (_waitForDisconnected != null && _waitForDisconnected.CompletionEvent.WaitOne(12000))
                    {
                        double disconnectTime = DateTime.Now.Subtract(start).TotalMilliseconds;
                        BLELogging.LogString(string.Format(CultureInfo.InvariantCulture, "Disconnect happened in {0} milliseconds.", disconnectTime), true);
                    }
                    else
                    {
                        if (_waitForDisconnected == null)
                        {
                            BLELogging.LogString("Did not receive disconnected event because the wait item is null.");
                        }
                        else
                        {
                            BLELogging.LogString("Did not receive disconnected event.");
                        }
                    }
                }
                else
                {
                    BLELogging.LogString("Did not receive execute disconnect valid result.");
                }
            }
            catch (Exception ex)
            {
                BLELogging.LogString("Exception during TerminateProgrammerConnection() on device {0}. cmdDisconnect.Result = {1}. Trace: {2}", base.Address, cmdDisconnect.Result, ex.StackTrace);

                // An exception is rethrown only while the base still reports connected and the
                // command result is not one of the listed link-ended codes; otherwise the link is
                // taken as already gone.
                if (base.IsConnected() && cmdDisconnect.Result != BLEError.NotConnected &&
                    cmdDisconnect.Result != BLEError.LLResponseTimeout &&
                    cmdDisconnect.Result != BLEError.RemoteUserTerminated &&
                    cmdDisconnect.Result != BLEError.ConnectionTerminatedByLocalHost &&
                    cmdDisconnect.Result != BLEError.ConnectionTimeout)
                {
                    BLELogging.LogString("Re-throwing exception with cmdDisconnect.Result: " + cmdDisconnect.Result);
                    throw ex;
                }
            }
            finally
            {
                SetConnectionState(ConnectionState.Disconnected);
            }
        }

        /// <summary>
        /// Returns false at once when no disconnect item is registered; otherwise waits up to
        /// timeout milliseconds, truncated to an int, for the link drop.
        /// </summary>
        public override bool WaitForDisconnection(double timeout)
        {
            // Without an item there is no event to wait on, so this reports that no disconnection
            // was seen.
            if (this._waitForDisconnected == null)
            {
                return false;
            }
            DateTime start = DateTime.Now;
            bool disconnectAsExpected = _waitForDisconnected.CompletionEvent.WaitOne((int)timeout);

            if (disconnectAsExpected)
            {
                double elapsedMs = (DateTime.Now - start).TotalMilliseconds;
                BLELogging.LogString(string.Format(CultureInfo.InvariantCulture, "WaitForDisconnection: Disconnected successfully on address {0} in {1} milliseconds", base.Address, elapsedMs), true);

                BluegigaBLETransceiver transceiver = (BluegigaBLETransceiver)_bleTransceiver;
                // On success the item is unregistered and the state set under the reconnect lock
                // so a recovery starter does not see them half-updated.
                lock (_lockReconnectState)
                {
                    transceiver.RemoveWaitItem(this._waitForDisconnected);
                    this._waitForDisconnected = null;
                    SetConnectionState(ConnectionState.Disconnected);
                }
            }
            else
            {
                BLELogging.LogString(string.Format(CultureInfo.InvariantCulture, "WaitForDisconnection: Disconnect did not occur on address {0}, despite waiting {1} milliseconds", base.Address, timeout), true);
            }

            return disconnectAsExpected;
        }

        public override ConnectionState ConnectionState
        {
            get
            {
                return _connectionState;
            }
        }

        /// <summary>
        /// Drops the link while keeping the bond and leaving auto-recovery as it is, then
        /// reconnects with security in fitting mode using the stored bond preference.
        /// </summary>
        public override void ResetConnection()
        {
            Disconnect(false);
            Connect(true, false, _preserveBond);
        }

        /// <summary>
        /// Sends a connection parameter update on the live link; intervals come from the settings
        /// already in use, while supervision timeout and slave latency come from the argument.
        /// </summary>
        public override void Update(BLEConnectionSettings connectionSettings)
        {
            if (IsConnected() == false)
            {
                throw new BLEDeviceCommunicationException("Must be connected to update the connection properties.");
            }

            BluegigaBLETransceiver transceiver = (BluegigaBLETransceiver)_bleTransceiver;

            // always create the connection at the globally defined interval as specified.
            ushort minConnectionInterval = _connectionSettings.MinConnectionInterval;
            // A zero interval again falls back to the static dynamic limit.
            ushort maxConnectionInterval = _connectionSettings.MaxConnectionInterval;

            bool isMinCIDynamicSet = false;
            bool isMaxCIDynamicSet = false;

            if (minConnectionInterval == 0)
            {
                minConnectionInterval = DynamicMinimumConnectionInterval;
                isMinCIDynamicSet = true;
            }

            if (maxConnectionInterval == 0)
            {
                maxConnectionInterval = DynamicMaximumConnectionInterval;
                isMaxCIDynamicSet = true;
            }

            BLELogging.LogString(string.Format(CultureInfo.InvariantCulture,
                    "DynamicMin: {0}, DynamicMax: {1}, MinConnectionInterval: {2}, MaxConnectionInterval: {3}",
                    isMinCIDynamicSet, isMaxCIDynamicSet, minConnectionInterval, maxConnectionInterval),
                    true);

            // Throws if the link is not connected or the update is refused; in both cases the
            // stored settings stay unchanged.
            CommandGAPConnectionUpdate cmd = new CommandGAPConnectionUpdate(
                _connectionHandle,
                minConnectionInterval,
                maxConnectionInterval,
                connectionSettings.SupervisionTimeout,
                connectionSettings.SlaveLatency);

            transceiver.Execute(cmd, this, 1000, false);
            if (cmd.Result != BLEError.Success)
            {
                throw new BLEDeviceCommunicationException(BLELogging.LogString(string.Format(CultureInfo.InvariantCulture,
                    "Connection update was not successful. Result was {0}", cmd.Result)));
            }

            // Stored only after the device accepts the update.
            _connectionSettings = connectionSettings;
        }
        /// <summary>
        /// Same as Update, except the intervals are also taken from the argument, with zero still
        /// meaning the dynamic limit.
        /// </summary>
        public override void UpdateConnectionSettingsFromInputs(BLEConnectionSettings connectionSettings)
        {
            if (IsConnected() == false)
            {
                throw new BLEDeviceCommunicationException("Must be connected to update the connection properties.");
            }

            BluegigaBLETransceiver transceiver = (BluegigaBLETransceiver)_bleTransceiver;

            // The new settings supply the intervals here, unlike Update, which keeps the current
            // ones.
            ushort minConnectionInterval = connectionSettings.MinConnectionInterval;
            ushort maxConnectionInterval = connectionSettings.MaxConnectionInterval;

            bool isMinCIDynamicSet = false;
            bool isMaxCIDynamicSet = false;

            if (minConnectionInterval == 0)
            {
                minConnectionInterval = DynamicMinimumConnectionInterval;
                isMinCIDynamicSet = true;
            }

            if (maxConnectionInterval == 0)
            {
                maxConnectionInterval = DynamicMaximumConnectionInterval;
                isMaxCIDynamicSet = true;
            }

            BLELogging.LogString(string.Format(CultureInfo.InvariantCulture,
                    "DynamicMin: {0}, DynamicMax: {1}, MinConnectionInterval: {2}, MaxConnectionInterval: {3}",
                    isMinCIDynamicSet, isMaxCIDynamicSet, minConnectionInterval, maxConnectionInterval),
                    true);

            CommandGAPConnectionUpdate cmd = new CommandGAPConnectionUpdate(
                _connectionHandle,
                minConnectionInterval,
                maxConnectionInterval,
                connectionSettings.SupervisionTimeout,
                connectionSettings.SlaveLatency);

            transceiver.Execute(cmd, this, 1000, false);
            if (cmd.Result != BLEError.Success)
            {
                throw new BLEDeviceCommunicationException(BLELogging.LogString(string.Format(CultureInfo.InvariantCulture,
                    "Connection update was not successful. Result was {0}", cmd.Result)));
            }

            // Stored only after a successful update, so a rejected one leaves the old settings in
            // use.
            _connectionSettings = connectionSettings;
        }
        /// <summary>
        /// Plain assignment with no transition checks; callers choose the order of states.
        /// </summary>
        internal void SetConnectionState(ConnectionState state)
        {
            _connectionState = state;
        }        

        /// <summary>
        /// Returns the RSSI the transceiver reports for this connection handle.
        /// </summary>
        public override int GetConnectionStrength()
        {
            BluegigaBLETransceiver transceiver = (BluegigaBLETransceiver)_bleTransceiver;
            CommandGetRssi cmdGetRssi = new CommandGetRssi(_connectionHandle);
            transceiver.Execute(cmdGetRssi, this, 1000, false);
            return cmdGetRssi.response.Rssi;
        }

        /// <summary>
        /// Returns true only if writing a one-byte zero to rfTest produces a complete response on
        /// the next and last characteristics within 200 ms; timeouts, disconnects and any exception
        /// thrown in the body all give false.
        /// </summary>
        public bool GetHearingAidRFTestGen3Status(
            BLECharacteristic<byte[]> ssiNext,
            BLECharacteristic<byte[]> ssiLast,
            BLECharacteristic<byte[]> rfTest)
        {        
            try
            {
                // The forced reads resolve and cache the three characteristics before any
                // notification or write.
                IBluegigaCharacteristic blgigaSsiNext = GetBGCharacteristic(ssiNext.GUID, true);
                IBluegigaCharacteristic blgigaSsiLast = GetBGCharacteristic(ssiLast.GUID, true);
                GetBGCharacteristic(rfTest.GUID, true);

                {
                    //Even if automatically enabled that does not mean we won't get missing notifications, enable here to be safe.
                    if (!blgigaSsiLast.EnableNotification())
                    {
                        throw new BLEDeviceCommunicationException(BLELogging.LogString("Unable to subscribe to LAST characteristic for device {0}", base.Address));
                    }
                }

                // Registered before the write so a fast response is not missed.
                ShipDualCharacteristicWaitItem waitItem = null;
                waitItem = new ShipDualCharacteristicWaitItem(this._connectionHandle, blgigaSsiNext.Handle, blgigaSsiLast.Handle);
                ((BluegigaBLETransceiver)_bleTransceiver).AddWaitItem(waitItem);

                // The request is a single zero byte.
                rfTest.Data = new byte[1];

                this.WriteCharacteristic(rfTest);

                WaitHandle[] handles = new WaitHandle[2];
                handles[0] = waitItem.CompletionEvent;
                handles[1] = _waitForDisconnected.CompletionEvent;

                // Index 0 is the response and index 1 a disconnect; the disconnect exception
                // raised below is caught by the outer catch and also turns into false.
                int index = WaitHandle.WaitAny(handles, 200);

                switch (index)
                {
                    case 0:
                        if (waitItem.Complete)
                        {
                            LogString("RF GATT Capabilities = {0}", string.Join(" ", waitItem.Data));
                            return true;
                        }
                        break;
                    case 1:

                        string reason = "Disconnection in ExchangeHearingAidData.  ";
                        if (this._waitForDisconnected.EventPayload.Reason != BLEError.Success)
                        {
                            reason += "Reason:" + BluegigaHelper.GetErrorString(_waitForDisconnected.EventPayload.Reason);
                        }
                        throw new BLEDeviceCommunicationException(BLELogging.LogString(reason));
                    case WaitHandle.WaitTimeout:
                        return false; //CIC2 Will return false
                    default:
                        return false;
                }
            }
            catch (Exception)
            {
                // Every failure here is reported as false rather than thrown.
                return false;
            }

            return false;
        }

        /// <summary>
        /// data must not be an empty string!
        /// </summary>
        public override byte[] ExchangeHearingAidData(BLECharacteristic<byte[]> next, BLECharacteristic<byte[]> last, byte[] dataOut, bool expectResponse = true)
        {
            BLECharacteristic<byte[]> characteristic = null;
            // loops is the number of 20-byte chunks rounded up; for 45 bytes it is 3.
            int loops = dataOut.Length / 20;
            if (loops * 20 < dataOut.Length)
            {
                loops++;
            }

            // Both characteristics are resolved with a forced read, so a null here means that read
            // failed.
            IBluegigaCharacteristic blgigaNext = GetBGCharacteristic(next.GUID, true);
            IBluegigaCharacteristic blgigaLast = GetBGCharacteristic(last.GUID, true);

            if (blgigaNext == null || blgigaLast == null)
            {
                throw new BLEDeviceCommunicationException(BLELogging.LogString("Unable to find NEXT or LAST characteristic for device {0}", base.Address));
            }

            // Notifications are only switched on when the link needs no security or the device has
            // the scatternet service.
            if (!base.NeedsSecurity || IsServiceAvailable(new BLEUUID(_scatternetServiceID)))
            {
                //Even if automatically enabled that does not mean we won't get missing notifications, enable here to be safe.
                if (!blgigaNext.NotificationEnabled || !blgigaLast.NotificationEnabled)
                {
                    if (!blgigaNext.EnableNotification())
                    {
                        throw new BLEDeviceCommunicationException(BLELogging.LogString("Unable to subscribe to NEXT characteristic for device {0}", base.Address));
                    }

                    if (!blgigaLast.EnableNotification())
                    {
                        throw new BLEDeviceCommunicationException(BLELogging.LogString("Unable to subscribe to LAST characteristic for device {0}", base.Address));
                    }
                }
            }
            ShipDualCharacteristicWaitItem waitItem = null;
            // The response waiter is registered before any chunk is written so notifications
            // during the writes are captured.
            if (expectResponse)
            {
                waitItem = new ShipDualCharacteristicWaitItem(this._connectionHandle, blgigaNext.Handle, blgigaLast.Handle);
                ((BluegigaBLETransceiver)_bleTransceiver).AddWaitItem(waitItem);
            }

            try
            {
                int loopCount = 0;

                // Splits dataOut into 20-byte chunks; every chunk goes to next except the final
                // one, which goes to last. For 45 bytes: 20 bytes to next, 20 to next, 5 to last;
                // for 40 bytes: 20 to next, 20 to last.
                for (int i = 0; i < dataOut.Length; i += 20)
                {
                    loopCount++;
                    int remaining = dataOut.Length - i;
                    int tempLen = Math.Min(20, remaining);
                    byte[] temp = new byte[tempLen];
                    Array.Copy(dataOut, i, temp, 0, tempLen);

                    // remaining counts from the chunk start, so exactly 20 bytes left means this
                    // is the final chunk.
                    if (remaining > 20)
                    {
                        characteristic = next;
                    }
                    else
                    {
                        characteristic = last;
                    }

                    characteristic.Data = temp;

                    // Up to three write attempts per chunk, sleeping 5, 10 and then 15 ms after
                    // each failure; three failures throw.
                    int retryCount = 0;
                    while (retryCount < 3)
                    {
                        if (WriteCharacteristic(characteristic))
                        {
                            break;
                        }
                        retryCount++;
                        System.Threading.Thread.Sleep(5 * retryCount);
                    }

                    if (retryCount == 3)
                    {
                        throw new BLEDeviceCommunicationException(BLELogging.LogString(string.Format(CultureInfo.InvariantCulture, 
                            "Timeout writing data. I tried {0} times and did not succeed.", 3)));
                    }
                }

                // The waiter is removed in the finally below, and without an expected response
                // an empty array is returned.
                if (expectResponse && waitItem != null)
                {
                    WaitHandle[] handles = new WaitHandle[2];
                    handles[0] = waitItem.CompletionEvent;
                    handles[1] = _waitForDisconnected.CompletionEvent;

                    // Waits up to TIME_TO_WAIT_FOR_EVENT for the full response or a disconnect; an
                    // incomplete response, a drop or a timeout each throw.
                    int index = WaitHandle.WaitAny(handles, BluegigaBLEAidConnection.TIME_TO_WAIT_FOR_EVENT);

                    switch (index)
                    {
                        case 0:
                            if (!waitItem.Complete)
                            {
                                throw new BLEDeviceCommunicationException(BLELogging.LogString(string.Format(CultureInfo.InvariantCulture, "Waited {0}mS for event data but did not get all events back. Only {1} bytes were received. ",
                                    BluegigaBLEAidConnection.TIME_TO_WAIT_FOR_EVENT, waitItem.BytesReceived)));
                            }

                            return waitItem.Data;
                        case 1:
                            string reason = "Disconnection in ExchangeHearingAidData.  ";
                            if (this._waitForDisconnected.EventPayload.Reason != BLEError.Success)
                            {
                                reason += "Reason:" + BluegigaHelper.GetErrorString(_waitForDisconnected.EventPayload.Reason);
                            }
                            throw new BLEDeviceCommunicationException(BLELogging.LogString(reason));
                        case WaitHandle.WaitTimeout:
                            throw new BLEDeviceTimeoutException(BLELogging.LogString("WaitAny TIMEOUT in ExchangeHearingAidData."));
                    }
                }
            }
            finally
            {
                if (waitItem != null)
                {
                    ((BluegigaBLETransceiver)_bleTransceiver).RemoveWaitItem(waitItem);
                }
            }

            // Reached only when no response was expected.
            return new byte[0];
        }

        /// <summary>
        /// Writes dataOut to one characteristic in 20-byte chunks and returns the notification data
        /// it sends back, throwing on write failure, disconnect, an incomplete response or a
        /// timeout.
        /// </summary>
        public override byte[] GetWirelessDiscoveryInfo(BLECharacteristic<byte[]> characteristic, byte[] dataOut)
        {
            // Each pass copies its chunk of at most 20 bytes into temp and writes that chunk.
            byte[] temp = new byte[20];
            // loops is the chunk count rounded up, for example 3 for 41 bytes.
            int loops = dataOut.Length / 20;
            if (loops * 20 < dataOut.Length)
            {
                loops++;
            }

            ShipSingleCharacteristicWaitItem waitItem = null;
            BluegigaBLETransceiver transceiver = (BluegigaBLETransceiver)_bleTransceiver;
            try
            {
                ushort characHandle = 0;
                // Resolved with a forced read, so a failed read leaves this null.
                IBluegigaCharacteristic blgigaCharac = GetBGCharacteristic(characteristic.GUID, true);

                //Due to an issue in BlueGiga client stack, the notification may not be enabled successfully, especially
                //if the aid sends out notification as soon as the connection is established. Adding the technique to solve the issue:
                //Send a command to notify and wait for a response in a loop until we get it
                if (!base.NeedsSecurity || IsServiceAvailable(new BLEUUID(_scatternetServiceID)))
                {
                    //Even if automatically enabled that does not mean we won't get missing notifications, enable here to be safe.
                    if (!blgigaCharac.NotificationEnabled)
                    {
                        // The result of enabling is not checked here; the response wait below
                        // still decides success.
                        blgigaCharac.EnableNotification();
                    }
                }

                characHandle = blgigaCharac.Handle;

                // Registered before the writes so responses arriving while chunks are still being
                // sent are kept.
                waitItem = new ShipSingleCharacteristicWaitItem(this._connectionHandle, characHandle);
                ((BluegigaBLETransceiver)_bleTransceiver).AddWaitItem(waitItem);

                WaitHandle[] handles = new WaitHandle[2];
                handles[0] = waitItem.CompletionEvent;
                handles[1] = _waitForDisconnected.CompletionEvent;

                int loopCount = 0;
                // Unlike ExchangeHearingAidData, every chunk goes to the same characteristic, with
                // the same three-attempt retry.
                for (int i = 0; i < dataOut.Length; i += 20)
                {
                    loopCount++;
                    int remaining = dataOut.Length - i;

                    temp = new byte[Math.Min(20, remaining)];
                    Array.Copy(dataOut, i, temp, 0, Math.Min(20, remaining));

                    characteristic.Data = temp;

                    int retryCount = 0;
                    while (retryCount < 3)
                    {
                        if (WriteCharacteristic(characteristic))
                        {
                            break;
                        }
                        retryCount++;
                        System.Threading.Thread.Sleep(5 * retryCount);
                    }

                    if (retryCount == 3)
                    {
                        throw new BLEDeviceCommunicationException(BLELogging.LogString(string.Format(CultureInfo.InvariantCulture, "Timeout writing data. I tried {0} times and did not succeed.", 3)));
                    }
                }

                // Index 0 is the response item and index 1 the disconnect item; only a complete
                // response falls through to return its data.
                int index = WaitHandle.WaitAny(handles, BluegigaBLEAidConnection.TIME_TO_WAIT_FOR_EVENT);
                switch (index)
                {
                    case 0:
                        if (waitItem.Complete)
                        {
                            break;
                        }
                        throw new BLEDeviceCommunicationException(BLELogging.LogString(string.Format(CultureInfo.InvariantCulture, "Waited {0}mS for event data but did not get all events back. Only {1} bytes were received. ",
                            BluegigaBLEAidConnection.TIME_TO_WAIT_FOR_EVENT, waitItem.BytesReceived)));

                    case 1:
                        string reason = "Disconnection in ExchangeHearingAidData.  ";
                        if (this._waitForDisconnected.EventPayload.Reason != BLEError.Success)
                        {
                            reason += "Reason:" + BluegigaHelper.GetErrorString(_waitForDisconnected.EventPayload.Reason);
                        }

                        throw new BLEDeviceCommunicationException(BLELogging.LogString(reason));
                    case WaitHandle.WaitTimeout:
                        string dataInfo = String.Format(CultureInfo.InvariantCulture, "Characteristic: {0}, Data: {1}",
                            characteristic.GUID.ToString(), BluegigaHelper.ByteArrayToHexString(dataOut));
                        throw new BLEDeviceTimeoutException(BLELogging.LogString(string.Format(CultureInfo.InvariantCulture,
                            "GATT - Waited {0}mS for aid {1} to respond and got NO RESPONSE: " + dataInfo, BluegigaBLEAidConnection.TIME_TO_WAIT_FOR_EVENT, base.Address.ToString())));
                }

                // Reached only through case 0 with a complete response, as every other outcome
                // throws.
                return waitItem.Data;
            }
            finally
            {
                // Runs on every exit so the waiter does not stay registered.
                transceiver.RemoveWaitItem(waitItem);
            }            
        }

        /// <summary>
        /// Returns false when the characteristic cannot be resolved or read; otherwise stores the
        /// value in characteristic._data and returns true.
        /// </summary>
        public override bool ReadCharacteristic<T>(BLECharacteristic<T> characteristic)
        {
            IBluegigaCharacteristic blgigaChar = GetBGCharacteristic(characteristic.GUID, false);
            if (blgigaChar == null)
            {
                return false;
            }

            byte[] data;
            bool retVal = blgigaChar.TryReadValue(out data);
            if (retVal)
            {
                // byte[] characteristics receive the read array as is; other types are converted
                // from the bytes by BluegigaHelper.FromByteArray.
                Type t = characteristic.GetCharacteristicType();
                //we don't want to construct char<byte> because its DEEP copy
                if (t != typeof(byte[]))
                {
                    characteristic._data = BluegigaHelper.FromByteArray(data, t);
                    return retVal;
                }
                // The array from the read is assigned directly, not copied.
                characteristic._data = data;                
            }
            return retVal;
        }

        /// <summary>
        /// Resolves the characteristic without a forced read and writes its value, returning the
        /// write result or false when it cannot be resolved.
        /// </summary>
        public override bool WriteCharacteristic<T>(BLECharacteristic<T> characteristic)
        {
            IBluegigaCharacteristic blgigaChar = GetBGCharacteristic(characteristic.GUID, false);
            if (blgigaChar == null)
            {
                return false;
            }

            byte[] data = null;
            // A byte[] value is passed through unconverted; other types go through
            // BluegigaHelper.ToByteArray.
            if (characteristic.GetCharacteristicType() == typeof(byte[]))
            {
                //Here we make a shallow copy since ToByteArray does for other types. =/
                data = (byte[])(object)characteristic._data;
            }
            else
            {
                data = BluegigaHelper.ToByteArray(characteristic._data);
            }
            return blgigaChar.TryWriteValue(data);
        }

        /// <summary>
        /// Returns the cached wrapper for a UUID or creates one; with forceInitialize a new wrapper
        /// is read once, and a failed read returns null without caching, so the next call tries
        /// again.
        /// </summary>
        private IBluegigaCharacteristic GetBGCharacteristic(BLEUUID bleuuid, bool forceInitialize)
        {
            IBluegigaCharacteristic retValue = null;

            // The cache is replaced on every connect, so wrappers are re-resolved for each new
            // link.
            if (_characteristicCache.ContainsKey(bleuuid) == true)
            {
                retValue = _characteristicCache[bleuuid];
            }
            else
            {
                retValue = new BluegigaCharacteristic(this, bleuuid);
                if (forceInitialize)
                {
                    byte[] data = null;
                    // The read value is discarded; the read only proves the characteristic exists
                    // on this device.
                    if(retValue.TryReadValue(out data) == false)
                    {
                        //we tried to reinitialize the connection to a previous aid? tried to read an invalid characteristic UUID
                        return null;
                    }
                }
                // TryAdd keeps the first entry if another thread cached the same UUID meanwhile.
                _characteristicCache.TryAdd(retValue.BleUuid, retValue);
            }
            return retValue;
        }

        //Cache the services
        private System.Collections.Concurrent.ConcurrentBag<BLEUUID> _servicesFound = 
            new System.Collections.Concurrent.ConcurrentBag<BLEUUID>();                

        /// <summary>
        /// Lists the primary services of the connected device, querying it only while the cache is
        /// empty and throwing on disconnect or timeout.
        /// </summary>
        public override List<BLEUUID> DiscoverServices()
        {
            if (IsConnected() == false)
            {
                throw new InvalidOperationException("Cannot discover services when disconnected.");
            }

            // Once any service is cached, later calls answer from the cache without radio traffic.
            if (_servicesFound.IsEmpty)
            {
                BluegigaBLETransceiver transceiver = (BluegigaBLETransceiver)_bleTransceiver;

                AttClientGroupFoundWaitItem groupFound = new AttClientGroupFoundWaitItem(this._connectionHandle);
                AttClientProcedureCompleteWaitItem completeWaitItem = new AttClientProcedureCompleteWaitItem(this._connectionHandle);
                // Reads service groups across the whole attribute handle range, from 0x0001 to
                // 0xFFFF.
                BluegigaCommandBase readGroupTypeCommand = new CommandAttClientReadByGroupType(this._connectionHandle,
                    0x0001,
                    0xFFFF,
                    new BLEUUID((ushort)0x2800));
                transceiver.AddWaitItem(groupFound);
                transceiver.AddWaitItem(completeWaitItem);
                try
                {
                    transceiver.Execute(readGroupTypeCommand, this);
                    WaitHandle[] handles = new WaitHandle[2];
                    handles[0] = completeWaitItem.CompletionEvent;
                    handles[1] = _waitForDisconnected.CompletionEvent;
                    // Waits for the procedure-complete event or a disconnect; group results
                    // collected before completion are read after the wait items are removed.
                    int index = WaitHandle.WaitAny(handles, BluegigaBLEAidConnection.TIME_TO_WAIT_FOR_EVENT);
                    switch (index)
                    {
                        case 1:
                            string reason = "Disconnection in ReadByGroupType.  ";
                            if (this._waitForDisconnected.EventPayload.Reason != BLEError.Success)
                            {
                                reason += "Reason: " + BluegigaHelper.GetErrorString(_waitForDisconnected.EventPayload.Reason);
                            }
                            throw new BLEDeviceCommunicationException(BLELogging.LogString(reason));
                        case WaitHandle.WaitTimeout:
                            throw new BLEDeviceCommunicationException(BLELogging.LogString(string.Format(CultureInfo.InvariantCulture, "DiscoverServices - Waited {0}mS for aid {1} to respond and got NO RESPONSE...", BluegigaBLEAidConnection.TIME_TO_WAIT_FOR_EVENT, base.Address.ToString())));
                    }
                }
                finally
                {
                    transceiver.RemoveWaitItem(groupFound);
                    transceiver.RemoveWaitItem(completeWaitItem);
                }
                // Contains is checked first because the bag allows duplicates.
                foreach (BLEUUID uuidItem in groupFound.UUIDList)
                {
                    if (_servicesFound.Contains(uuidItem) == false)
                    {
                        _servicesFound.Add(uuidItem);
                    }
                }
            }
            // Returns a new list, so callers cannot change the cache.
            return _servicesFound.ToList();
        }

        /// <summary>
        /// Answers from the service cache when it has entries; otherwise runs the same discovery as
        /// DiscoverServices, but a disconnect or timeout is only logged and the answer comes from
        /// whatever was collected.
        /// </summary>
        public override bool IsServiceAvailable(BLEUUID uuidService)
        {
            // A non-empty cache is trusted as complete, even if it was filled by an interrupted
            // discovery.
            if (!_servicesFound.IsEmpty)
            {
                return _servicesFound.Contains(uuidService);
            }

            BluegigaBLETransceiver transceiver = (BluegigaBLETransceiver)_bleTransceiver;

            AttClientGroupFoundWaitItem groupFound = new AttClientGroupFoundWaitItem(this._connectionHandle);
            AttClientProcedureCompleteWaitItem completeWaitItem = new AttClientProcedureCompleteWaitItem(this._connectionHandle);

            BluegigaCommandBase readGroupTypeCommand = new CommandAttClientReadByGroupType(this._connectionHandle,
                0x0001,
                0xFFFF,
                new BLEUUID((ushort)0x2800));

            transceiver.AddWaitItem(groupFound);
            transceiver.AddWaitItem(completeWaitItem);
            try
            {
                transceiver.Execute(readGroupTypeCommand, this);

                WaitHandle[] handles = new WaitHandle[2];
                handles[0] = completeWaitItem.CompletionEvent;
                handles[1] = _waitForDisconnected.CompletionEvent;

                // Case 1 and the timeout only log; there is no throw, unlike DiscoverServices.
                int index = WaitHandle.WaitAny(handles, BluegigaBLEAidConnection.TIME_TO_WAIT_FOR_EVENT);
                switch (index)
                {
                    case 1:
                        string reason = "Disconnection in ReadByGroupType.  ";
                        if (this._waitForDisconnected.EventPayload.Reason != BLEError.Success)
                        {
                            reason += "Reason:" + BluegigaHelper.GetErrorString(_waitForDisconnected.EventPayload.Reason);
                        }
                        BLELogging.LogString(reason);
                        break;
                    case WaitHandle.WaitTimeout:
                        BLELogging.LogString(string.Format(CultureInfo.InvariantCulture, "IsServiceAvailable - Waited {0}mS for aid {1} to respond and got NO RESPONSE...", BluegigaBLEAidConnection.TIME_TO_WAIT_FOR_EVENT, base.Address.ToString()));
                        break;
                }
            }
            finally
            {
                transceiver.RemoveWaitItem(groupFound);
                transceiver.RemoveWaitItem(completeWaitItem);
            }

            // An empty result leaves the cache empty, so the next call queries the device again.
            foreach (BLEUUID uuidItem in groupFound.UUIDList)
            {
                if (_servicesFound.Contains(uuidItem) == false)
                {
                    _servicesFound.Add(uuidItem);
                }
            }
            // False when the service was not reported or the discovery was cut short.
            return _servicesFound.Contains(uuidService);
        }

        /// <summary>
        /// Need to get special with this as we may want to try to reconnect here
        /// if we disconnected without actually requesting the disconnect (drop or timeout)
        /// </summary>        
        void StartRecoveryProcess()
        {
            //Fire and forget
            _ = Task.Run(() =>
            {
                // Runs on a worker task; a recovery that is still running makes this request a
                // no-op.
                lock (_lockReconnectState)
                {
                    if (ReconnectTask?.IsCompleted == false)
                    {
                        return;
                    }
                }
                try
                {
                    // Waits for any earlier recovery task to finish; cancellation, disposal and
                    // other errors are absorbed so the new request can still go ahead.
                    ReconnectTask?.ConfigureAwait(false).GetAwaiter().GetResult();
                }
                catch (OperationCanceledException)
                {
                    //We are okay if recovery was cancelled, that means someone else was in process
                    //Since recovery completed, everything is cancelled
                    //or completed, and we can conclude we could be connected.
                }
                catch (ObjectDisposedException)
                {
                    // This should not happen but adding for completion.
                    // It means two diconnects happended very close together
                    // and the same task was referenced in 2 calls
                    // which is not allowed.
                    // No contingency, continue.
                }
                catch (Exception e)
                {
                    LogString("Caught unhandled exception {0} waiting for recovery to end on BLE device {1}", e.Message, Address);
                    //No suitable recovery. Continue.
                }
                // Blocks while a Disconnect is in progress, so a recovery is never launched during
                // teardown.
                _disconnectCallInProgressGate.Wait();

                // The checks and the launch below share one lock so two starters cannot both begin
                // a loop.
                lock (_lockReconnectState)
                {
                    if (_autoRecoveryActive)
                    {
                        //There is already an overall recovery process running
                        return;
                    }
                    if (IsConnected()) //Could be partial
                    {
                        //All good.
                        return;
                    }
                    // A source cancelled by an earlier stop is replaced, so the new loop does not
                    // end at once.
                    if (_recoveryTokenSource.IsCancellationRequested)
                    {
                        _recoveryTokenSource.Dispose(); //cleanup apparent leftover disposal
                        _recoveryTokenSource = new CancellationTokenSource();
                    }
                    if (!AutoRecoveryEnabled)
                    {
                        return;
                    }
                    // Reconnecting makes Connect return at once instead of starting a competing
                    // attempt.
                    SetConnectionState(ConnectionState.Reconnecting);
                    _autoRecoveryActive = true;
                    // The loop's cancellation is logged and absorbed, and the active flag is
                    // cleared however the loop ends.
                    ReconnectTask = Task.Run(async () =>
                    {
                        try
                        {
                            await RecoveryImplementation(_recoveryTokenSource.Token).ConfigureAwait(false);
                        }
                        catch (OperationCanceledException)
                        {
                            //We cancelled a recovery perhaps because our old connection is dead?
                            LogString("Autorecovery cancelled for NLW device connection {0}", Address);
                        }
                        finally
                        {
                            _autoRecoveryActive = false;
                        }
                    });
                }
            });
        }

        /// <summary>
        /// Retries ConnectInternal every 250 ms for up to two minutes while auto-recovery stays on,
        /// stopping at the first success; cancellation ends it early with
        /// OperationCanceledException.
        /// </summary>
        private async Task RecoveryImplementation(CancellationToken token)
        {
            LogString("Starting connection recovery process for device {0}...", base.Address);
            DateTimeOffset startTime = DateTimeOffset.UtcNow;
            TimeSpan RecoveryWindowTimespan = TimeSpan.FromMinutes(2);

            // With the 250 ms pause this allows at most about 480 attempts, fewer when attempts
            // take time.
            while (((DateTimeOffset.UtcNow - startTime) < RecoveryWindowTimespan) && AutoRecoveryEnabled)
            {
                // Checked at the top of each pass so a Disconnect stops the loop before another
                // attempt.
                token.ThrowIfCancellationRequested();
                if (this.ConnectionState != ConnectionState.Connected)
                {
                    try
                    {
                        if (ConnectInternal())
                        {
                            return;
                        }

                        //true: delete the bond
                        //false: don't remove any connections from the connection map, we're still trying to recover so we still need that map.
                        DisconnectInternal(true, false);
                        // DisconnectInternal leaves the state Disconnected, so it is set back to
                        // Reconnecting to keep Connect from starting its own attempt.
                        SetConnectionState(ConnectionState.Reconnecting);
                    }
                    catch (Exception e)
                    {
                        LogString("AutoRecovery caught exception {0} attempting to re-establish connection for device {1}.", e.ToString(), base.Address);
                    }
                }

                //wait before attempting another connection.
                await Task.Delay(TimeSpan.FromMilliseconds(250), token).ConfigureAwait(false);
            }

            // Reached when the time window ran out or auto-recovery was turned off; a loop that is
            // still Reconnecting ends as Disconnected.
            if (this.ConnectionState == ConnectionState.Reconnecting)
            {
                LogString("AutoRecovery failed to re-establish connection for device {0}.", base.Address);
                SetConnectionState(ConnectionState.Disconnected);
            }
        }

        /// <summary>
        /// Formats with the invariant culture and returns the text whether or not logging is
        /// enabled; when enabled, the log entry is prefixed with the transceiver class name.
        /// </summary>
        private string LogString(string format, params object[] parameters)
        {
            string logString = string.Format(CultureInfo.InvariantCulture, format, parameters);
            if (BLELogging.Enabled)
            {
                BLELogging.LogString(string.Format(CultureInfo.InvariantCulture, "{0}: {1}", nameof(BluegigaBLETransceiver), logString), true);
            }
            return logString;
        }

        /// <summary>
        /// Gets the signal strength for each channel in use.
        /// </summary>
        public int[] GetRSSIForChannelsInUse()
        {
            // Reads a per-channel RSSI byte array from the transceiver.
            CommandTestGetChannelMap cmdTCM = new CommandTestGetChannelMap();
            ((BluegigaBLETransceiver)_bleTransceiver).Execute(cmdTCM, this, 1000, false);
            byte[] bytes = cmdTCM.RSSIMap;
            int[] rssiValues = new int[bytes.Length];

            for (int i = 0; i < bytes.Length; i++)
            {
                // Each raw byte is offset by 103; for example a raw 40 becomes -63.
                rssiValues[i] = bytes[i] - 103;
            }
            return rssiValues;
        }

        /// <summary>
        /// Enables only the given physical channel. Physical channels are mapped to link layer channels,
        /// which are impacted by the use of advertising and data channels.
        /// </summary>
        /// <param name="channel">Physical channel</param>
        public void SetSinglePhysicalChannelEnabled(int channel)
        {
            // Accepts physical channels 0 to 39, the indices of _physicalToLinkLayerChannelMap.
            if (channel < 0 || channel > 39)
            {
                throw new BLEDeviceCommunicationException("Channel out of range of 0 to 36.");
            }

            //Map the Physical to the LinkLayerChannel

            byte linkLayerChannel = _physicalToLinkLayerChannelMap[channel];
            // Five bytes hold one bit per link-layer channel; every bit except the chosen one
            // stays cleared.
            byte[] channelMap = { 0x00, 0x00, 0x00, 0x00, 0x00 };

            // For link-layer channel 10 the bit lands in byte 1 at bit 2, giving channelMap[1] =
            // 0x04.
            int byteOffset = linkLayerChannel / 8;
            int bitOffset = linkLayerChannel - (byteOffset * 8);

            int value = 0x01 << bitOffset;

            // The map is written to the live connection as is, replacing the previous channel map.
            channelMap[byteOffset] = (byte)value;

            CommandConnectionSetChannelMap cmd = new CommandConnectionSetChannelMap(this._connectionHandle, channelMap);
            ((BluegigaBLETransceiver)_bleTransceiver).Execute(cmd, this);
        }

        /// <summary>
        /// This assumes channel is a physical channel.
        /// </summary>
        public void SetChannelUsage(int channel, bool enable)
        {
            // Unlike SetSinglePhysicalChannelEnabled, the channel number is used directly as the
            // bit index, without the physical-to-link-layer table.
            int value = enable ? 0x01 : 0x00;
            if (channel < 0 || channel > 37)
            {
                throw new BLEDeviceCommunicationException("Channel out of range of 0 to 37.");
            }

            // Read-modify-write: the current map is fetched so every other channel keeps its
            // setting.
            CommandConnectionGetChannelMap getCmd = new CommandConnectionGetChannelMap(_connectionHandle);
            BluegigaBLETransceiver transeiver = ((BluegigaBLETransceiver)_bleTransceiver);
            transeiver.Execute(getCmd, this);
            byte[] channelMap = getCmd.ChannelMap;

            if (channelMap == null)
            {
                throw new BLEDeviceCommunicationException("No data");
            }

            // Channel 13 maps to byte 1, bit 5.
            int byteOffset = channel / 8;
            int bitOffset = channel - (byteOffset * 8);

            int tmpValue = (value << bitOffset);
            channelMap[byteOffset] |= (byte)tmpValue;

            // Enabling sets the bit and disabling clears it; the final value depends only on
            // enable.
            if (enable)
            {
                channelMap[byteOffset] |= (byte)(0x01 << bitOffset);
            }
            else
            {
                channelMap[byteOffset] &= (byte)~(0x01 << bitOffset);
            }

            CommandConnectionSetChannelMap setCmd = new CommandConnectionSetChannelMap(_connectionHandle, channelMap);
            transeiver.Execute(setCmd, this);
        }

        /// <summary>
        /// Written to only enable the channels we wish to test against in a specific use case.
        /// </summary>
        /// <param name="channelUsages">Channel mapped to whether it is enabled</param>
        public void SetChannelMapUsage(Dictionary<int, bool> channelUsages)
        {
            // Applies every requested change to one fetched map and writes it back once, so other
            // channels keep their current setting.
            CommandConnectionGetChannelMap getCmd = new CommandConnectionGetChannelMap(_connectionHandle);
            BluegigaBLETransceiver transeiver = ((BluegigaBLETransceiver)_bleTransceiver);
            transeiver.Execute(getCmd, this);
            byte[] channelMap = getCmd.ChannelMap;

            if (channelMap == null)
            {
                throw new BLEDeviceCommunicationException("No data");
            }

            foreach (KeyValuePair<int, bool> kvp in channelUsages)
            {
                // Keys are bit indices into the fetched map; a key beyond its length throws
                // IndexOutOfRangeException before anything is written.
                int byteOffset = kvp.Key / 8;
                int bitOffset = kvp.Key - (byteOffset * 8);

                if ((kvp.Value ? 1 : 0) == 1)
                {
                    channelMap[byteOffset] |= (byte)(0x01 << bitOffset);
                }
                else
                {
                    channelMap[byteOffset] &= (byte)~(0x01 << bitOffset);
                }
            }

            CommandConnectionSetChannelMap setCmd = new CommandConnectionSetChannelMap(_connectionHandle, channelMap);
            transeiver.Execute(setCmd, this);
        }

        /// <summary>
        /// Expands the connection's current channel map into channel number to enabled pairs, one
        /// per bit.
        /// </summary>
        public Dictionary<int, bool> GetChannelUsageMap()
        {
            Dictionary<int, bool> usageMap = new Dictionary<int, bool>();

            CommandConnectionGetChannelMap baseCmd = new CommandConnectionGetChannelMap(_connectionHandle);
            BluegigaBLETransceiver transeiver = ((BluegigaBLETransceiver)_bleTransceiver);
            transeiver.Execute(baseCmd, this);

            int currentChannel = 0;
            // Bits are read least significant first, so a 5-byte map yields entries for channels 0
            // to 39.
            for (int i = 0; i < baseCmd.ChannelMap.Length; i++)
            {
                byte tmpByte = baseCmd.ChannelMap[i];
                for (int j = 0; j < 8; j++)
                {
                    // A set bit means the channel is in use; for example byte 0 equal to 0x05
                    // marks channels 0 and 2.
                    bool usage = ((tmpByte & (0x01 << j))) != 0;
                    usageMap.Add(currentChannel, usage);
                    currentChannel++;
                }
            }

            return usageMap;
        }
    }
}
