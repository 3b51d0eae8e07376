/*
 * Drives hearing aids over Bluetooth Low Energy through one transceiver. Configure stores a
 * handle, and Open finds and opens the transceiver that the handle names. Scans and short
 * discovery connections read each aid's versions, discovery bytes, battery level and hardware
 * code. SetProgrammerChannel then keeps one lasting connection per programmer channel in a
 * concurrent map, and the SSI protocol driver built in InitializeProtocol looks up that connection
 * on each use. A per-address scan cache is shared by discovery and SetProgrammerChannel, which
 * both refuse aids the cache marks Paris-or-later without a manufacturer data advertisement. The
 * stop, wait and close methods take entries out of the channel map, while the IR-era wireless and
 * frequency members return fixed values or throw.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using System.Xml;
using BLEInterfaces;
using BLE.NoahLinkWireless;
using BLE.NoahLinkWireless2;
using Zenrovio.Framework.Logging;
using Zenrovio.Hia.Engineering;
using Zenrovio.Hia.HardwareProgrammer;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;

namespace Zenrovio.Hia.HardwareProgrammer.BLEProgrammer
{
    /// <summary>
    /// Most members need the transceiver set by Open. Those that check for null return empty or
    /// default results instead of throwing, while CloseAllConnections and SetProgrammerChannel use
    /// the transceiver directly.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class BLEProgrammer : ProgrammerBase, IBLEWirelessProgrammer, IWirelessProgrammer, IProgrammerWithBlackList
    {
        /// <summary>
        /// The single transceiver behind every scan and connection. Only Open sets it, and Close or
        /// ReleaseFailedTransceiver clear it, so it stays null until a matching transceiver has
        /// been created.
        /// </summary>
        private BLETransceiver _transceiverSingle;
        /// <summary>
        /// Open sets this only after the transceiver reports itself open, and Close clears it.
        /// GetFirmwareVersion and IsProgrammerConnected read it to decide whether the transceiver
        /// may be queried.
        /// </summary>
        private bool _isOpen;
        /// <summary>
        /// Backing value that ErrorCode and GetError both report.
        /// </summary>
        protected int _errorCode;
        /// <summary>
        /// Set by Configure. Open reads its TransceiverInfo to choose the transceiver, so without
        /// Configure, Open falls through to its final throw.
        /// </summary>
        protected ProgrammerHandle _bleProgrammerHandle;
        /// <summary>
        /// Created on demand by GetProgrammerSettings. The constructor already calls that method,
        /// so ProgrammerSettings normally finds a value here.
        /// </summary>
        private BLEParameters _bleParameters;

        /// <summary>
        /// List of assemblies to blacklist when enumerating the ble programmers
        /// </summary>
        public string[] BlackListedAssemblies { get; set; }

        #region Logging

        /// <summary>
        /// Gives the thread name, which is null for unnamed threads.
        /// </summary>
        private static string getThreadName ()
        {
            return Thread.CurrentThread.Name;
        }

        /// <summary>
        /// For an unnamed thread the null name concatenates as empty, so the preamble is just " -
        /// ".
        /// </summary>
        private static string getPreamble ()
        {
            return getThreadName () + " - ";
        }

        /// <summary>
        /// The info and debug helpers check the level first, so the preamble string is built only
        /// when the entry will be written.
        /// </summary>
        private static void LogInfoEntry ( string message )
        {
            if ( m_log.IsInfoEnabled )
            {
                m_log.Info ( getPreamble () + message );
            }
        }

        private static void LogInfoEntry ( string message, Exception e )
        {
            if ( m_log.IsInfoEnabled )
            {
                m_log.Info ( getPreamble () + message, e );
            }
        }

        /// <summary>
        /// Writes at info level without the thread preamble and without checking IsInfoEnabled
        /// first.
        /// </summary>
        private static void LogInfoEntryNoPreamble ( string message )
        {
            m_log.Info ( message );
        }

        private static void LogDebugEntry ( string message )
        {
            if ( m_log.IsDebugEnabled )
            {
                m_log.Debug ( getPreamble () + message );
            }
        }

        private static void LogDebugEntry ( string message, Exception e )
        {
            if ( m_log.IsDebugEnabled )
            {
                m_log.Debug ( getPreamble () + message, e );
            }
        }

        /// <summary>
        /// The error helpers are instance methods while the info and debug helpers are static. The
        /// static readers further down, such as ReadVersionNumbers, therefore log only through the
        /// info and debug helpers.
        /// </summary>
        private void LogErrorEntry ( string message )
        {
            if ( m_log.IsErrorEnabled )
            {
                m_log.Error ( getPreamble () + message );
            }
        }

        private void LogErrorEntry ( string message, Exception e )
        {
            if ( m_log.IsErrorEnabled )
            {
                m_log.Error ( getPreamble () + message, e );
            }
        }

        #endregion Logging

        /// <summary>
        /// GetAllBLEAddresses drops a cache entry once this much time, four hours, has passed since
        /// the entry's LastUpdated.
        /// </summary>
        protected readonly TimeSpan BleDeviceInfoCacheTimeout = new TimeSpan ( 4, 0, 0 );
        /// <summary>
        /// Scan results keyed by BLE address. DiscoverAids and GetAllBLEAddresses fill it, and
        /// DiscoverOneAid and SetProgrammerChannel read it to refuse aids flagged as Paris-or-later
        /// without a manufacturer data advertisement. Entries are pruned only in
        /// GetAllBLEAddresses.
        /// </summary>
        protected readonly ConcurrentDictionary<BLEAddress, BleDeviceInfoCache> bleDeviceInfoCacheDictionary = new ConcurrentDictionary<BLEAddress, BleDeviceInfoCache> ();

        /// <summary>
        /// These two SSI characteristic instances are created once per programmer. They are handed
        /// to the SSI protocol driver in InitializeProtocol and exposed to subclasses through
        /// SsiBufferNext and SsiBufferLast.
        /// </summary>
        private BLECharacteristic<byte[]> _HipSsiRspNextCharacteristic = ZenrovioBleHelper.GetCharacteristicFromUUID ( ZenrovioBleHelper.UUID_SHIP_SSI_CMD_NEXT );
        private BLECharacteristic<byte[]> _HipSsiRspLastCharacteristic = ZenrovioBleHelper.GetCharacteristicFromUUID ( ZenrovioBleHelper.UUID_SHIP_SSI_CMD_LAST );

        /// <summary>
        /// Open walks the factories from this discovery, passing BlackListedAssemblies to
        /// AvailableFactories on every call.
        /// </summary>
        private readonly BLETransceiverDiscovery _discovery = new BLETransceiverDiscovery ( (string)null );

        /// <summary>
        /// Holds each programmer channel's lasting aid connection. SetProgrammerChannel adds
        /// entries with TryAdd, so a channel holds at most one connection, and the stop, wait and
        /// close methods remove them. Several methods also lock on this dictionary so that their
        /// find-then-remove steps do not interleave.
        /// </summary>
        protected readonly ConcurrentDictionary<ProgrammerChannel, BLEAidConnection> _channelMap = new ConcurrentDictionary<ProgrammerChannel, BLEAidConnection> ();

        /// <summary>
        /// Loads the settings at construction so ProgrammerSettings has a value before any
        /// connection is started.
        /// </summary>
        public BLEProgrammer ( ProgrammerType type ) : base ( type )
        {
            GetProgrammerSettings ();
        }

        public BLEProgrammer () : this ( ProgrammerType.BLEProgrammer )
        {
        }

        #region IProgrammer Methods

        public override int ErrorCode
        {
            get { return _errorCode; }
        }

        public override int GetError ()
        {
            return ErrorCode;
        }

        public override ProgrammerHandle Handle
        {
            get { return _bleProgrammerHandle; }
        }

        /// <summary>
        /// Releases the transceiver and clears the open flag but leaves _channelMap untouched.
        /// StopSession or CloseAllConnections are the methods that empty the map, and a later Open
        /// runs discovery again because the field is null.
        /// </summary>
        public override void Close ()
        {
            LogDebugEntry ( "BLEProgrammer::Close - ENTER" );
            if ( _transceiverSingle != null )
            {
                _transceiverSingle.Close ();
                _transceiverSingle = null;
            }

            _isOpen = false;
        }

        /// <summary>
        /// The two type checks run independently. With no transceiver, or one of another type,
        /// neither pattern matches and nothing happens.
        /// </summary>
        public void PauseLedControlIfNoahlinkWireless ()
        {
            if ( _transceiverSingle is NoahLinkWirelessBLETransceiver noahLinkWireless )
            {
                noahLinkWireless.PauseLedControl ();
            }

            if ( _transceiverSingle is NoahlinkWireless2BLETransceiver noahLinkWireless2 )
            {
                noahLinkWireless2.PauseLedControl ();
            }
        }

        /// <summary>
        /// Mirrors PauseLedControlIfNoahlinkWireless for the same two transceiver types, with the
        /// same no-op on null or other types.
        /// </summary>
        public void ResumeLedControlIfNoahlinkWireless ()
        {
            if ( _transceiverSingle is NoahLinkWirelessBLETransceiver noahLinkWireless )
            {
                noahLinkWireless.ResumeLedControl ();
            }

            if ( _transceiverSingle is NoahlinkWireless2BLETransceiver noahLinkWireless2 )
            {
                noahLinkWireless2.ResumeLedControl ();
            }
        }

        protected BLECharacteristic<byte[]> SsiBufferNext
        {
            get { return _HipSsiRspNextCharacteristic; }
        }

        protected BLECharacteristic<byte[]> SsiBufferLast
        {
            get { return _HipSsiRspLastCharacteristic; }
        }

        /// <summary>
        /// Returns the channel keys in the dictionary's enumeration order, or an empty array when
        /// no channel is assigned.
        /// </summary>
        public override ulong[] GetActiveChannels ()
        {
            return _channelMap.Keys.Cast<ulong> ().ToArray ();
        }

        /// <summary>
        /// Only SSI is accepted; any other identifier throws before a driver is built.
        /// </summary>
        public override void InitializeProtocol ( ProtocolIdentifier protocol )
        {
            if ( protocol != ProtocolIdentifier.Protocol_SSI )
            {
                throw new ProgrammerException ( "This protocol is not supported by the BLE programmer." );
            }

            // The driver receives lambdas instead of a connection, so each call resolves the
            // connection for the current active channel, or for the channel it is given. The SSI
            // application id is read from the aid's versions characteristic at that moment. An
            // unassigned channel makes the lambdas throw ProgrammerException from
            // GetConnectionOnChannel.
            m_ProtocolDriver = new BLEProtocolDriverSSI (
                () => GetConnectionOnChannel ( base.ActiveChannel ),
                channel => ReadVersionNumbers ( GetConnectionOnChannel ( channel ) ).SSI_AppID,
                _HipSsiRspNextCharacteristic,
                _HipSsiRspLastCharacteristic,
                this );

            base.InitializeProtocol ( protocol );
        }

        /// <summary>
        /// Only stores the handle; nothing is opened until Open.
        /// </summary>
        public override void Configure ( ProgrammerHandle handle )
        {
            _bleProgrammerHandle = handle;
        }

        /// <summary>
        /// Returns an empty string when the transceiver must be open to report its firmware but is
        /// not yet open, or when it reports no version.
        /// </summary>
        public override string GetFirmwareVersion ()
        {
            var firmwareVersion = string.Empty;
            try
            {
                // With no transceiver held, this dereference throws. The catch below turns that,
                // like any other error, into ProgrammerNotRespondingException.
                if ( !_transceiverSingle.BLETransceiverInfo.NeedsToBeOpenedToGetFirmwareVer || _isOpen )
                {
                    firmwareVersion = _transceiverSingle.GetFirmwareVersion ()?.ToString () ?? string.Empty;
                }
            }
            catch ( Exception e )
            {
                LogInfoEntry ( "GetFirmwareVersion Error: ", e );
                throw new ProgrammerNotRespondingException ( "GetFirmwareVersion - FAILURE", e );
            }

            return firmwareVersion;
        }

        /// <summary>
        /// False when the channel has no connection, in which case the transceiver is not queried.
        /// </summary>
        public override bool IsInstrumentConnected ( ulong channel )
        {
            return _channelMap.TryGetValue ( (ProgrammerChannel)channel, out var connection ) && connection.IsConnected ();
        }

        /// <summary>
        /// Never returns false: a closed programmer, or a transceiver reporting not connected,
        /// throws ProgrammerNotRespondingException, so callers get true or an exception.
        /// </summary>
        public override bool IsProgrammerConnected ()
        {
            var isConnected = false;
            if ( _isOpen )
            {
                try
                {
                    isConnected = _transceiverSingle.IsConnected ();
                    if ( !isConnected )
                    {
                        LogInfoEntry ( getPreamble () + "IsProgrammerConnected = false" );
                        // This throw is caught by the catch just below and wrapped again, so the
                        // not-connected exception reaches the caller as the inner exception.
                        throw new ProgrammerNotRespondingException ( "IsProgrammerConnected - FAILURE: transciever.IsConnected = false" );
                    }
                }
                catch ( Exception e )
                {
                    LogInfoEntry ( getPreamble () + "IsProgrammerConnected Error: ", e );
                    throw new ProgrammerNotRespondingException ( "IsProgrammerConnected - FAILURE", e );
                }
            }
            else
            {
                LogInfoEntry ( getPreamble () + "IsProgrammerConnected Error: Trying to ping a programmer that is not OPEN!" );
                throw new ProgrammerNotRespondingException ( "IsProgrammerConnected - Programmer Not Open.", null );
            }

            return isConnected;
        }

        /// <summary>
        /// Returns at once when already open. Otherwise it needs a handle from Configure and no
        /// transceiver held, and it checks every transceiver that each non-blacklisted factory
        /// reports as connected. A candidate matches when its Name equals the handle's and, for
        /// COM-port devices, its Port matches, or else its SerialNumber. Example: a handle named X
        /// on port COM5 matches a COM-port transceiver named X on COM5 but not one on COM6. If
        /// nothing matches, control reaches the final throw.
        /// </summary>
        public override void Open ( CancellationToken cancellationToken = default )
        {
            if ( _isOpen )
            {
                return;
            }

            if ( _transceiverSingle == null && Handle != null )
            {
                // The handle is read as a BLEProgrammerHandle, since only that type carries the
                // TransceiverInfo used for matching.
                var transceiverInfo = ( Handle as BLEProgrammerHandle ).TransceiverInfo;
                foreach ( var factory in _discovery.AvailableFactories ( BlackListedAssemblies ) )
                {
                    foreach ( var connectedTransceiver in factory.GetConnectedTransceivers () )
                    {
                        var isSameDevice = connectedTransceiver.UsesComPort
                            ? connectedTransceiver.Port == transceiverInfo.Port
                            : connectedTransceiver.SerialNumber == transceiverInfo.SerialNumber;

                        if ( connectedTransceiver.Name == transceiverInfo.Name && isSameDevice )
                        {
                            // The transceiver is built by the matching factory from the handle's
                            // info, not taken from the matched instance.
                            _transceiverSingle = factory.Create ( transceiverInfo );
                            try
                            {
                                _transceiverSingle.Open ( cancellationToken );
                            }
                            catch ( UnauthorizedAccessException e )
                            {
                                // An access error during open releases the half-opened transceiver
                                // and is reported as ProgrammerNotRespondingException.
                                ReleaseFailedTransceiver ();
                                throw new ProgrammerNotRespondingException ( "Unable to open transceiver.", e );
                            }
                            catch ( Exception e )
                            {
                                // The transceiver is released first, so the field is null whatever
                                // is thrown next.
                                ReleaseFailedTransceiver ();
                                // A receive failure on CommandSecuritySetBondableMode and an
                                // inactive IO thread both become ProgrammerNotRespondingException
                                // with the same message; any other exception is rethrown.
                                if ( e.Message.Contains ( "Failed to receive" ) && e.Message.Contains ( "CommandSecuritySetBondableMode" ) )
                                {
                                    throw new ProgrammerNotRespondingException ( "CommandSecuritySetBondableMode Timeout", e );
                                }

                                if ( e.Message.Contains ( "IO thread not active" ) )
                                {
                                    throw new ProgrammerNotRespondingException ( "CommandSecuritySetBondableMode Timeout", e );
                                }

                                throw e;
                            }

                            // If the transceiver opens but does not report itself open, the loop
                            // keeps looking through the remaining factories. If none succeeds, the
                            // throw below runs. The failed instance is closed and released, so a
                            // later Open call runs discovery again.
                            _isOpen = _transceiverSingle.IsOpen ();
                            // The firmware version is read and logged before the _isOpen check, so
                            // it is also attempted for a transceiver that did not report itself
                            // open.
                            LogInfoEntry ( "BLE Programmer Firmware Version: " + _transceiverSingle.GetFirmwareVersion ()?.ToString () );
                            if ( _isOpen )
                            {
                                return;
                            }

                            ReleaseFailedTransceiver ();
                        }
                    }
                }
            }

            // Reached when no handle is set, when a transceiver is already held but not open, or
            // when no candidate opened.
            throw new ProgrammerNotRespondingException ( "Unable to open BLE Programmer", null );
        }

        /// <summary>
        /// Closes a transceiver that failed to open, so it holds no port, and releases it. An
        /// exception from the close is logged, so the open failure is what the caller sees.
        /// </summary>
        private void ReleaseFailedTransceiver ()
        {
            try
            {
                _transceiverSingle.Close ();
            }
            catch ( Exception e )
            {
                LogDebugEntry ( getPreamble () + "Error while closing a transceiver that failed to open.", e );
            }

            _transceiverSingle = null;
        }

        #endregion IProgrammer Methods

        #region BLETransceiver APIs
        /// <summary>
        /// Used to set the rssi filter value on a noahlinkwireless ble programmer.
        /// </summary>
        /// <param name="rssiFilterValue">The rssi filter value between (-128, 0).</param>
        public virtual void SetRSSIFilterValue ( int rssiFilterValue )
        {
            // Does nothing when no transceiver is held.
            _transceiverSingle?.SetRSSIFilterValue ( rssiFilterValue );
        }

        /// <summary>
        /// Performs a scan on all unconnected Aid Addresses and returns their discovery data.
        /// Only aids that are available to be connected are detected.
        /// If the aid is already used by another device the scan will return nothing about that aid.
        /// Also if the aid is connected to the current programmer already the same applies (returns nothing).
        /// Should be sure that aids are all connected to their own programmer or are not connected using that programmer.
        /// </summary>
        /// <returns>A list of discovery data that scan discovered for the programmer.</returns>
        public virtual Dictionary<string, AidDiscoveryData> DiscoverAids ( bool flush = false )
        {
            // Keys are address strings. A second scan result with the same address makes Add throw
            // inside the inner try; that is logged and the first entry is kept.
            var aidDiscoveries = new Dictionary<string, AidDiscoveryData> ();
            if ( _transceiverSingle != null )
            {
                var scannedDevices = new List<IBleDiscoveryInfo> ();
                try
                {
                    //Discover all the nearby Aid Addresses.
                    var bleScanSettings = new BleScanSettings ( _transceiverSingle.DefaultBleScanSettings );
                    // Filtering is forced on here whatever the defaults say, unlike
                    // GetAllBLEAddresses, where the caller chooses.
                    bleScanSettings.PerformRssiFiltering = true;
                    scannedDevices.AddRange ( _transceiverSingle.ScanForDevices ( bleScanSettings ) );
                    LogDebugEntry ( getPreamble () + "DiscoverAids: " + scannedDevices.Count + " aids found." );
                }
                catch ( Exception e )
                {
                    LogDebugEntry ( getPreamble () + "Error while attempting to discover aids.", e );
                    // A failed scan returns an empty dictionary rather than throwing.
                    return aidDiscoveries;
                }

                //Connect to each address and verify is an aid using the application service
                foreach ( var result in scannedDevices )
                {
                    // Every scanned device refreshes or creates its cache entry before any
                    // connection is made. Later SetProgrammerChannel and DiscoverOneAid calls
                    // therefore see its advertisement state even when the connection below fails.
                    if ( bleDeviceInfoCacheDictionary.ContainsKey ( result.Address ) )
                    {
                        bleDeviceInfoCacheDictionary[ result.Address ].Update ( result );
                    }
                    else
                    {
                        bleDeviceInfoCacheDictionary.TryAdd ( result.Address, new BleDeviceInfoCache ( result ) );
                    }

                    BLEAidConnection connection = null;
                    try
                    {
                        // Discovery connections use the default programmer settings, no security
                        // and Side.Unknown. A failure here leaves connection null, and the checks
                        // below skip the device.
                        connection = _transceiverSingle.StartConnection ( result.Address, ProgrammerSettings.ToBLEConnectionSettings (), false, needsSecurity: false, connectForDiscovery: true, side: Side.Unknown );

                        LogDebugEntry ( getPreamble () + "Connection opened to address -> " + result.Address.ToString () );
                    }
                    catch ( Exception e )
                    {
                        LogDebugEntry ( getPreamble () + "Error starting a connection for address -> " + result.Address.ToString (), e );
                    }

                    try
                    {
                        if ( connection != null && connection.IsConnected () )
                        {
                            // Only devices exposing the SHIP service are read; all others are
                            // simply disconnected.
                            if ( connection.IsServiceAvailable ( ZenrovioBleHelper.UUID_SHIP_SERVICE ) )
                            {
                                LogDebugEntry ( getPreamble () + "Zenrovio Aid found with address -> " + result.Address.ToString () );

                                try
                                {
                                    // attempt to read required characteristic, if this fails the aid may be in the wrong state or doesn't have the latest firmware
                                    bleDeviceInfoCacheDictionary[ connection.Address ]?.UpdateParisOrLaterDeviceDetectionUsingConnection ( connection );

                                    // Aids whose read returns false, such as non-Piccolo aids with
                                    // empty extended discovery data, are left out of the result.
                                    if ( TryReadAidDiscoveryData ( connection, out var aidDiscoveryData ) )
                                    { 
                                        aidDiscoveries.Add ( result.Address.ToString (),
                                            aidDiscoveryData); 
                                      
                                        LogDebugEntry ( getPreamble () + "Discovered Zenrovio aid with address -> " + result.Address.ToString () + "." );
                                    }

                                }
                                catch ( Exception e )
                                {
                                    LogDebugEntry ( getPreamble () + "Error getting aid discovery data for address -> " + result.Address.ToString (), e );
                                }
                            }
                        }
                    }
                    catch ( Exception e )
                    {
                        LogDebugEntry ( getPreamble () + "Error getting aid discovery data for address -> " + result.Address.ToString (), e );
                    }
                    finally
                    {
                        // Each discovery connection is disconnected whatever happened above. A
                        // disconnect error is only logged, so the loop continues with the next
                        // device.
                        try
                        {
                            // Disconnect it
                            connection?.Disconnect ();
                        }
                        catch ( Exception e )
                        {
                            LogDebugEntry ( getPreamble () + "Error closing connection for address -> " + result.Address.ToString (), e );
                        }
                    }
                }
            }
            else
            {
                LogDebugEntry ( getPreamble () + "No transceiver available to discover aids." );
            }

            return aidDiscoveries;
        }

        /// <summary>
        /// Gets Addresses of all available aids, performs no connections and gets rssi as a part of scan
        /// </summary>
        /// <returns></returns>
        public List<BLEConnectionAddressAndCharacteristics> GetAllBLEAddresses ( bool performRSSIFiltering = true )
        {
            // No connection is made: every entry comes from the scan and the device cache alone.
            var bleAddresses = new List<BLEConnectionAddressAndCharacteristics>();
            if ( _transceiverSingle != null )
            {
                try
                {
                    var bleScanSettings = new BleScanSettings ( _transceiverSingle.DefaultBleScanSettings );
                    bleScanSettings.PerformRssiFiltering = performRSSIFiltering;

                    // ScanForDevices runs once, and the enumerable it returns is used for both the
                    // count in the log and the loop below.
                    var scannedDevices = _transceiverSingle.ScanForDevices ( bleScanSettings );
                    LogDebugEntry ( getPreamble () + "DiscoverAids: " + scannedDevices.Count () + " aids found." );

                    foreach ( var bleDeviceInfo in scannedDevices )
                    {
                        if ( bleDeviceInfoCacheDictionary.TryGetValue ( bleDeviceInfo.Address, out var bleDeviceInfoCache ) )
                        {
                            // Update device info cache
                            bleDeviceInfoCache.Update ( bleDeviceInfo );
                        }
                        else
                        {
                            // Add device info cache
                            bleDeviceInfoCache = new BleDeviceInfoCache ( bleDeviceInfo );
                            bleDeviceInfoCacheDictionary.TryAdd ( bleDeviceInfoCache.BleAddress, bleDeviceInfoCache );
                        }

                        // The verification flag is set for the same case that DiscoverOneAid and
                        // SetProgrammerChannel refuse: a cached Paris-or-later device without a
                        // manufacturer data advertisement. The signal strength comes from the
                        // cache entry just updated.
                        var doesBLEAddressNeedToBeVerified = bleDeviceInfoCache.IsParisOrLaterDevice && !bleDeviceInfoCache.HasManufacturerDataAdvertisement;
                        bleAddresses.Add ( new BLEConnectionAddressAndCharacteristics ( bleDeviceInfoCache.BleAddress, doesBLEAddressNeedToBeVerified, bleDeviceInfoCache.SignalStrength ) );
                    }

                    // Remove stale device infos from cache
                    foreach ( var deviceInfo in bleDeviceInfoCacheDictionary.Where ( kvp => DateTime.Now - kvp.Value.LastUpdated > BleDeviceInfoCacheTimeout ).ToArray () )
                    {
                        // Example: with the four-hour timeout, an entry last updated five hours
                        // ago is removed here even though it was not in this scan, while entries
                        // updated above stay. ToArray takes the matches before any removal.
                        bleDeviceInfoCacheDictionary.TryRemove ( deviceInfo.Key, out _ );
                    }
                }
                catch ( Exception e )
                {
                    // A failure partway through still returns the addresses gathered so far.
                    LogDebugEntry ( getPreamble () + "Error while attempting to discover aids.", e );
                }
            }
            else
            {
                LogDebugEntry ( getPreamble () + "No transceiver available to discover aids." );
            }

            return bleAddresses;
        }

        public override int[] PerformWirelessEnvironmentDiagnostics ()
        {
            // Returns null rather than throwing when no transceiver is held.
            if ( _transceiverSingle == null ) return null;
            return _transceiverSingle.PerformWirelessEnvironmentDiagnostics();
        }

        public override void UpdateUserInterfaceState ( string side, string iconState )
        {
            // Does nothing when no transceiver is held.
            _transceiverSingle?.UpdateUserInterfaceState ( side, iconState );
        }

        /// <summary>
        /// Returns AidDiscoveryData if it can read it and login into the aid
        /// returns null if it cannot
        /// </summary>
        /// <param name="addr"></param>
        /// <returns></returns>
        public virtual AidDiscoveryData DiscoverOneAid ( BLEConnectionAddressAndCharacteristics addr )
        {
            // Stays null on every failure path: no transceiver, a cached device refused below, a
            // failed connection, a missing SHIP service, or a false result from
            // TryReadAidDiscoveryData.
            AidDiscoveryData result = null;
            var bleAddress = addr.BLEAddress;

            if ( _transceiverSingle != null )
            {
                BleDeviceInfoCache bleDeviceInfoCache = null;
                // This check runs before connecting, so a device already marked Paris-or-later
                // without manufacturer data is never connected to. A device that was never scanned
                // has no cache entry and is connected to without the check.
                if(bleDeviceInfoCacheDictionary.ContainsKey ( bleAddress ))
                {
                    bleDeviceInfoCache = bleDeviceInfoCacheDictionary[ bleAddress ];
                    // don't connect to Paris or later aids in the wrong state
                    if ( bleDeviceInfoCache.IsParisOrLaterDevice && !bleDeviceInfoCache.HasManufacturerDataAdvertisement )
                    {
                        LogDebugEntry ( getPreamble () + "Aid is in the wrong state to read discovery info and needs rebooting -> " + bleAddress.ToString () );
                        return null;
                    }
                }

                BLEAidConnection connection = null;
                try
                {
                    // Builds the settings with an argument of 300, whereas DiscoverAids calls
                    // ToBLEConnectionSettings with no argument.
                    var settings = ProgrammerSettings.ToBLEConnectionSettings (300);
                    connection = _transceiverSingle.StartConnection ( bleAddress, settings, false, needsSecurity: false, connectForDiscovery: true, side: Side.Unknown );

                    LogDebugEntry ( getPreamble () + "Connection opened to address -> " + bleAddress.ToString () );
                }
                catch ( Exception e )
                {
                    LogDebugEntry ( getPreamble () + "Error starting a connection for address -> " + bleAddress.ToString (), e );
                }

                try
                {
                    // A connection that failed to start leaves connection null, so the read is
                    // skipped and the method returns null.
                    if ( connection != null && connection.IsConnected () )
                    {
                        if ( connection.IsServiceAvailable ( ZenrovioBleHelper.UUID_SHIP_SERVICE ) )
                        {
                            // attempt to update the paris or later device status using the new connection
                            bleDeviceInfoCache?.UpdateParisOrLaterDeviceDetectionUsingConnection ( connection );
                            LogDebugEntry ( getPreamble () + "Zenrovio Aid found with address -> " + bleAddress.ToString () );

                            // The check below repeats the one made before connecting, because the
                            // connection-based update above may have changed the cached flags.
                            // Returning from inside the try still runs the finally, which
                            // disconnects.
                            try
                            {
                                // attempt to read required characteristic, if this fails the aid may be in the wrong state or doesn't have the latest firmware

                                // don't connect to Paris or later aids in the wrong state
                                if (bleDeviceInfoCache != null && bleDeviceInfoCache.IsParisOrLaterDevice && !bleDeviceInfoCache.HasManufacturerDataAdvertisement)
                                {
                                    LogDebugEntry ( getPreamble () + "Zenrovio Aid found with address -> " + bleAddress.ToString () + "Connection Time has passed beyond 180 seconds" );
                                    return null;
                                }

                                // A false result leaves result null, and that null is what the
                                // method returns.
                                if ( TryReadAidDiscoveryData ( connection, out result ) )
                                {
                                    LogDebugEntry ( getPreamble () + "Discovered Zenrovio aid with address -> " + bleAddress.ToString () + "." );
                                }
                            }
                            catch ( Exception e )
                            {
                                LogDebugEntry ( getPreamble () + "Error getting aid discovery data for address -> " + bleAddress.ToString (), e );
                            }
                        }
                    }
                }
                catch ( Exception e )
                {
                    LogDebugEntry ( getPreamble () + "Error getting aid discovery data for address -> " + bleAddress.ToString (), e );
                }
                finally
                {
                    try
                    {
                        // Disconnect it
                        connection?.Disconnect ();
                    }
                    catch ( Exception e )
                    {
                        LogDebugEntry ( getPreamble () + "Error closing connection for address -> " + bleAddress.ToString (), e );
                    }
                }
            }
            else
            {
                LogDebugEntry ( getPreamble () + "No transceiver available to discover aids." );
            }

            return result;
        }

        /// <summary>
        /// Reads the versions first. For Piccolo application ids it builds a reduced record; for
        /// all others it needs extended discovery data and builds a full record from those bytes
        /// plus eight version bytes, battery and hardware code. Returns false only when the
        /// extended data is null or empty. Read errors propagate to the caller: if the versions
        /// read fails, versionNumbers stays null and the SSI_AppID access throws, which both
        /// callers catch and log.
        /// </summary>
        protected static bool TryReadAidDiscoveryData(BLEAidConnection connection, out AidDiscoveryData aidDiscoveryData)
        {
            aidDiscoveryData = null;

            var versionNumbers = ReadVersionNumbers ( connection );

            var noiseLevel = (byte)0;
            var signalLevel = (byte)0;

            // The connection strength is read once and used for the levels and the log entry.
            var signalStrength = connection.GetConnectionStrength();

            //Convert the Signal Strength (rssi -127, 20) to signal ( 4,11 ) and noise (0, 5).
            ConvertSignalStrength ( signalStrength, out signalLevel, out noiseLevel );

            LogDebugEntry ( getPreamble() + "Zenrovio Aid connection strength -> " + signalStrength.ToString(CultureInfo.InvariantCulture) );

            // Piccolo aids get an empty discovery byte array and no battery or hybrid circuit code
            // read. Their IsPublicAddress is false whatever the connection's address is.
            if (PiccoloApplicationIdCheck.GetIsPiccoloApplicationId(versionNumbers.SSI_AppID))
            {
                aidDiscoveryData = new AidDiscoveryData( new Byte[0], versionNumbers.SSI_AppID);
                aidDiscoveryData.AvgNoiseLevel = noiseLevel;
                aidDiscoveryData.AvgSignalLevel = signalLevel;

                aidDiscoveryData.IsPublicAddress = false;

                return true;
            }
            
            // Only non-Piccolo aids reach this read.
            var discoveryExtended = ReadDiscoveryExtended ( connection );
            LogDebugEntry ( getPreamble() + "Read Vendor Data" );
            if ( discoveryExtended == null || discoveryExtended.Length == 0 )
            {
                return false;
            }

            LogDebugEntry ( getPreamble() + "Read Version Data" );
            var batteryInfomation = ReadBatteryLevelInformation ( connection );
            LogDebugEntry ( getPreamble() + "Read Battery Data" );
            // The version bytes are appended after the discovery bytes (see AppendVersionNumbers).
            var wirelessDiscoveryData = AppendVersionNumbers ( discoveryExtended, versionNumbers );
    
            aidDiscoveryData = new AidDiscoveryData ( wirelessDiscoveryData, versionNumbers.SSI_AppID );
            aidDiscoveryData.AvgNoiseLevel = noiseLevel;
            aidDiscoveryData.AvgSignalLevel = signalLevel;

            // Taken from the connection's address here, unlike the Piccolo branch, which sets it
            // to false.
            aidDiscoveryData.IsPublicAddress = connection.Address.GetIsPublicAddress();
            // Without battery information, the battery fields fall back to 0 and false.
            aidDiscoveryData.BatteryPercent = batteryInfomation != null ?batteryInfomation.BatteryPercent : (byte)0;
            aidDiscoveryData.IsBatteryLevelCritical = batteryInfomation != null ?batteryInfomation.IsBatteryLevelCritical : false;
            var hybridCircuitCode = ReadHybridCircuitCode ( connection );
            aidDiscoveryData.HybridCircuitCode = hybridCircuitCode;
            LogDebugEntry(getPreamble() + "Hybrid Circuit Code -> " + hybridCircuitCode.ToString(CultureInfo.InvariantCulture));

            return true;
        }
        #endregion

        #region Connection Helpers

        /// <summary>
        /// Both update methods look up the channel's connection, which throws if the channel is
        /// unassigned, and build the same settings. They differ only in which connection method
        /// applies them.
        /// </summary>
        public void UpdateConnectionInterval(ProgrammerChannel channel, UInt16 minConnectionInterval, UInt16 maxConnectionInterval, UInt16 supervisionTimeout, UInt16 slaveLatency, int timeToWaitForConnection)
        {
            var connection = GetConnectionOnChannel( channel );
            if (connection != null)
            {
                BLEConnectionSettings settings = new BLEConnectionSettings(minConnectionInterval, maxConnectionInterval, supervisionTimeout, slaveLatency, timeToWaitForConnection);
                connection.Update ( settings );
            }
        }

        /// <summary>
        /// Same lookup and settings as UpdateConnectionInterval, passed to
        /// UpdateConnectionSettingsFromInputs instead of Update.
        /// </summary>
        public void UpdateConnectionIntervalFromInputs(ProgrammerChannel channel, UInt16 minConnectionInterval, UInt16 maxConnectionInterval, UInt16 supervisionTimeout, UInt16 slaveLatency, int timeToWaitForConnection)
        {
            var connection = GetConnectionOnChannel(channel);
            if (connection != null)
            {
                BLEConnectionSettings settings = new BLEConnectionSettings(minConnectionInterval, maxConnectionInterval, supervisionTimeout, slaveLatency, timeToWaitForConnection);
                connection.UpdateConnectionSettingsFromInputs(settings);
            }
        }

        /// <summary>
        /// Handles only the Left and Right channels. A connected side has AutoRecoveryEnabled
        /// cleared before Disconnect, and each mapped side is removed whether or not it was
        /// connected. The active channel is not reset here, unlike in StopSession.
        /// </summary>
        public void CloseAllConnections()
        {
            BLEAidConnection value;

            if (_channelMap.ContainsKey(ProgrammerChannel.Left))
            {
                var Connection = GetConnectionOnChannel(ProgrammerChannel.Left);
                if (Connection != null && Connection.IsConnected() == true)
                {
                    Connection.AutoRecoveryEnabled = false;
                    Connection.Disconnect();
                }
                _channelMap.TryRemove(ProgrammerChannel.Left, out value);
            }

            if (_channelMap.ContainsKey(ProgrammerChannel.Right))
            {
                BLEAidConnection Connection = GetConnectionOnChannel ( ProgrammerChannel.Right );
                if (Connection != null && Connection.IsConnected() == true)
                {
                    Connection.AutoRecoveryEnabled = false;
                    Connection.Disconnect();
                }
                _channelMap.TryRemove(ProgrammerChannel.Right, out value);
            }

            // Clears the transceiver's own connection list as well, which needs a transceiver to
            // be held.
            _transceiverSingle.Connections.Clear();
        }

        /// <summary>
        /// Sets the programmer channel to a control wirelessly capable hearing aid at a given address.
        /// </summary>
        /// <param name="Channel"></param>
        /// <param name="Address"></param>
        public virtual void SetProgrammerChannel ( ProgrammerChannel Channel, string Address, bool needsSecurity = true, bool isPublicAddress = true )
        {
            // Channels other than Left and Right give Side.Unknown for the connection.
            Side mtuSide;

            switch ( Channel )
            {
                case ProgrammerChannel.Left:
                    mtuSide = Side.Left;
                    break;

                case ProgrammerChannel.Right:
                    mtuSide = Side.Right;
                    break;

                default:
                    mtuSide = Side.Unknown;
                    break;
            }

            LogDebugEntry ( "SetProgrammerChannel - ENTER..." );
            LogDebugEntry ( string.Format ( CultureInfo.CurrentCulture, "SetProgrammerChannel - Starting a new connection on Channel:{0}, Address:{1}", Channel.ToString (), Address ) );
            var bleAddress = new BLEAddress ( Address, isPublicAddress );

            // don't connect to Paris or later aids in the wrong state
            if ( bleDeviceInfoCacheDictionary.ContainsKey ( bleAddress ) )
            {
                // Refuses before connecting when the cache marks the aid Paris-or-later without a
                // manufacturer data advertisement, throwing BLEDeviceNotConnectedException instead
                // of returning.
                var bleDeviceInfoCache = bleDeviceInfoCacheDictionary[ bleAddress ];
                if ( bleDeviceInfoCache.IsParisOrLaterDevice && !bleDeviceInfoCache.HasManufacturerDataAdvertisement )
                {
                    LogDebugEntry ( getPreamble () + "Aid is in the wrong state to read discovery info and needs rebooting -> " + bleAddress.ToString () );
                    throw new BLEDeviceNotConnectedException ( "Unable to connect to the hearing aid. Please reboot it." );
                }
            }

            // Unlike the discovery connections, this passes true as the third argument, the
            // caller's needsSecurity, false for discovery, and the channel's side. It uses
            // _transceiverSingle directly, so Open must have succeeded.
            var connection = _transceiverSingle.StartConnection ( bleAddress, ProgrammerSettings.ToBLEConnectionSettings (), true, needsSecurity, false, mtuSide );

            // When the channel already holds a connection, the new one is disconnected and the old
            // mapping kept, then ProgrammerException is thrown.
            if ( !_channelMap.TryAdd ( Channel, connection ) )
            {
                connection.Disconnect ();
                LogInfoEntry ( "Programmer Channel Map Error - Attempting to start a session on a programmer channel that already has a session" );
                throw new ProgrammerException ( "Programmer Channel Map Error - Attempting to start a session on a programmer channel that already has a session" );
            }
        }

        /// <summary>
        /// Address matching ignores the address type, and the first match in enumeration order
        /// wins. An address with no match throws ProgrammerException.
        /// </summary>
        public ProgrammerChannel GetAssignedChannel ( string Address )
        {
            lock ( _channelMap )
            {
                foreach ( var pair in _channelMap )
                {
                    if ( pair.Value.Address.GetDoesAddressStringMatchWithoutConsideringAddressType ( Address ) )
                    {
                        return pair.Key;
                    }
                }

                throw new ProgrammerException ( "Channel not assigned in the channel map" );
            }
        }

        /// <summary>
        /// Casts a numeric channel so callers holding ulong values, such as the SSI driver lambdas
        /// and ResetConnection, share the same lookup.
        /// </summary>
        private BLEAidConnection GetConnectionOnChannel(ulong channel)
        {
            return GetConnectionOnChannel((ProgrammerChannel)channel);
        }

        /// <summary>
        /// Throws instead of returning null for an unassigned channel, so the null checks in
        /// callers only guard against a null value stored in the map.
        /// </summary>
        private BLEAidConnection GetConnectionOnChannel ( ProgrammerChannel channel )
        {
            BLEAidConnection connection;

            if ( !_channelMap.TryGetValue ( channel, out connection ) )
            {
                throw new ProgrammerException ( "Channel not assigned in the channel map." );
            }

            return connection;
        }

        #endregion Connection Helpers

        #region Frequency APIs

        public void SetFrequency(byte FrequencyBandID)
        {
            // This API does not apply to BLE programmers.
        }

        public void SetTemporaryFrequencyBand(byte FrequencyBandID)
        {
            // This API does not apply to BLE programmers.
        }

        public byte GetFrequency()
        {
            // This API does not apply to BLE programmers.
            return 0;
        }

        public byte GetTemporaryFrequencyBand()
        {
            // This API does not apply to BLE programmers.
            return 0;
        }
        #endregion Frequency APIs

        #region Connection Management'

        /// <summary>
        /// Disconnects every mapped connection and collects failures instead of stopping at the
        /// first. It then clears the whole map and resets the active channel before any error
        /// surfaces. Example: if one of two disconnects throws, both entries are still removed and
        /// the caller gets an AggregateException holding that one error.
        /// </summary>
        public void StopSession ()
        {
            LogDebugEntry ( "StopSession - ENTER..." );
            var exceptions = new List<Exception> ();

            lock ( _channelMap )
            {
                foreach ( var pair in _channelMap.Values )
                {
                    try
                    {
                        LogDebugEntry ( string.Format ( CultureInfo.CurrentCulture, "StopSession - Disconnecting {0}", pair.Address ) );
                        pair.Disconnect ();
                    }
                    catch ( Exception e )
                    {
                        exceptions.Add ( e );
                    }
                }

                _channelMap.Clear ();
            }

            // clear active channel
            SetActiveChannel ( ProgrammerChannel.ChannelUndefined );

            // raise any happy path exceptions that may have occurred
            if ( exceptions.Any () )
            {
                throw new AggregateException ( exceptions.ToArray () );
            }
        }

        /// <summary>
        /// BLEProgrammer derives from ProgrammerBase, SetActiveChannel has different values for BLE programmers.
        /// </summary>
        /// <param name="channel"></param>
        public new void SetActiveChannel(ProgrammerChannel channel)
        {
            // The enum is cast to the base's ulong channel. The stop and wait methods pass
            // ChannelUndefined to clear the active channel.
            base.SetActiveChannel((ulong)channel);
        }

        /// <summary>
        /// Stops one connection
        /// </summary>
        /// <param name="Address"></param>
        public void StopOneConnection ( string Address )
        {
            LogDebugEntry ( "StopOneConnection - ENTER..." );
            lock ( _channelMap )
            {
                // The query is lazy and runs again for Any and for First, both inside the lock.
                // Address matching ignores the address type.
                var channelWithAddress = _channelMap.Where( channelEntry => channelEntry.Value.Address.GetDoesAddressStringMatchWithoutConsideringAddressType ( Address ) );

                if(!channelWithAddress.Any())
                {
                    var errorMessage = string.Format ( CultureInfo.CurrentCulture, "Channel with Address {0} not assigned in the channel map", Address );
                    LogInfoEntry ( errorMessage );

                    throw new ProgrammerException ( errorMessage );
                }

                var assignedChannel = channelWithAddress.First();

                // Order matters here. Auto-recovery is cleared while the channel is still mapped,
                // because SetAutoRecoveryEnabled looks the connection up and would throw after
                // removal. The entry is then removed and the active channel reset before
                // Disconnect runs.
                SetAutoRecoveryEnabled ( assignedChannel.Key, false );
                _channelMap.TryRemove ( assignedChannel.Key, out var connectionToRemove );

                // reset the comms type if the channel we are removing is active
                if(base.ActiveChannel == (ulong)assignedChannel.Key)
                {
                    SetActiveChannel(ProgrammerChannel.ChannelUndefined);
                }

                // Disconnects the connection taken from the query before removal, not
                // connectionToRemove.
                assignedChannel.Value.Disconnect ();
            }
        }

        /// <summary>
        /// The WaitForDisconnection method returns true if the aid is off or the ble conection is lost.
        /// </summary>
        public bool WaitForDisconnection ( string Address, double timeout )
        {
            LogDebugEntry ( "WaitForDisconnection - ENTER..." );
            lock ( _channelMap )
            {
                var channelWithAddress = _channelMap.Where( channelEntry => channelEntry.Value.Address.GetDoesAddressStringMatchWithoutConsideringAddressType ( Address ) );

                if(!channelWithAddress.Any())
                {
                    var errorMessage = string.Format ( CultureInfo.CurrentCulture, "Channel with Address {0} not assigned in the channel map", Address );
                    LogInfoEntry ( errorMessage );

                    throw new ProgrammerException ( errorMessage );
                }

                var assignedChannel = channelWithAddress.First();
                // Unlike StopOneConnection, nothing disconnects here; the method only waits for
                // the link to drop. The lock is held for the whole wait, so other methods that
                // lock _channelMap block until it ends.
                SetAutoRecoveryEnabled ( assignedChannel.Key, false );

                // reset the comms type if the channel we are removing is active
                if(base.ActiveChannel == (ulong)assignedChannel.Key)
                {
                    SetActiveChannel(ProgrammerChannel.ChannelUndefined);
                }

                bool disconnectOsverified = assignedChannel.Value.WaitForDisconnection ( timeout );

                // Only a verified disconnect removes the entry. On timeout the connection stays
                // mapped, with auto-recovery off and the active channel already reset.
                if ( disconnectOsverified )
                {
                    LogDebugEntry ( "WaitForDisconnection - Disconnect successfuly occurred" );
                    _channelMap.TryRemove ( assignedChannel.Key, out var connectionToRemove );
                }

                return disconnectOsverified;
            }
        }

        #endregion Connection Management

        #region GetSignalStrengthLevels APIs
        /// <summary>
        /// The three supported overloads report BatteryLevel and any extra outputs as 0, filling
        /// only battery percent, signal and noise. A channel with no connected aid gives zeros, and
        /// the battery is read before the signal.
        /// </summary>
        public void GetProgrammerChannelLevels(ProgrammerChannel Channel, out byte SignalLevel, out byte NoiseLevel, out double BatteryLevel, out byte BatteryPercent)
        {
            BatteryLevel = 0;
            GetBatteryPercentage ( Channel, out BatteryPercent );
            GetSignalStrength(Channel, out SignalLevel, out NoiseLevel);
        }

        public void GetProgrammerChannelLevels(ProgrammerChannel Channel, out byte SignalLevel, out byte NoiseLevel, out double BatteryLevel, out byte BatteryPercent, out UInt16 WirelessChannel)
        {
            BatteryLevel = 0;
            WirelessChannel = 0;
            GetBatteryPercentage ( Channel, out BatteryPercent );
            GetSignalStrength(Channel, out SignalLevel, out NoiseLevel);
        }

        public void GetProgrammerChannelLevels(ProgrammerChannel Channel, out byte SignalLevel, out byte NoiseLevel, out double BatteryLevel, out byte BatteryPercent, out UInt16 WirelessChannel, out byte Antenna)
        {
            BatteryLevel = 0;
            WirelessChannel = 0;
            Antenna = 0;
            GetBatteryPercentage ( Channel, out BatteryPercent );
            GetSignalStrength(Channel, out SignalLevel, out NoiseLevel);
        }

        public void GetProgrammerChannelLevels(ProgrammerChannel Channel, out byte SignalLevel, out byte NoiseLevel, out double BatteryLevel, out byte BatteryPercent, out UInt16 WirelessChannel, out UInt16 AlternateChannelID, out UInt16 BestDiscChannelID, out UInt16 LastTimeHeardFrom, out byte Antenna)
        {
            // The overload with alternate and discovery channel outputs always throws.
            throw new ProgrammerException("This method is not supported by the BLE programmer.");
        }
        #endregion GetSignalStrengthLevels APIs

        #region IR Wireless APIs (these apis are not implemented in BLE)
        /// <summary>
        /// Stub for IWirelessProgrammer to maintain backwards compatibility, both interfaces are being inherited and needs to be implemented in this class.
        /// </summary>
        /// <returns></returns>
        public XmlDocument GetProgrammerWirelessStats()
        {
            //Returns a XML document with no contents to maintain backwards compatibility.
            return new XmlDocument2 ();
        }
        /// <summary>
        /// Stub for IWirelessProgrammer to maintain backwards compatibility, both interfaces are being inherited and needs to be implemented in this class.
        /// </summary>
        /// <returns></returns>
        public XmlDocument GetProgrammerChannelData()
        {
            //Returns a XML document with no contents to maintain backwards compatibility.
            return new XmlDocument2 ();
        }
        /// <summary>
        /// Stub for IWirelessProgrammer to maintain backwards compatibility, both interfaces are being inherited and needs to be implemented in this class.
        /// </summary>
        /// <param name="channel"></param>
        /// <returns></returns>
        public XmlDocument GetProgrammerChannelDataByChannel ( ushort channel )
        {
            //Returns a XML document with no contents to maintain backwards compatibility.
            return new XmlDocument2 ();
        }
        /// <summary>
        /// Stub for IWirelessProgrammer to maintain backwards compatibility, both interfaces are being inherited and needs to be implemented in this class.
        /// </summary>
        /// <returns></returns>
        public UInt16[] GetAvailableProgrammingChannels()
        {
            //Returns an empty Uint16 Array to maintain backwards compatibility.
            return new UInt16[ 0 ];
        }

        /// <summary>
        /// Stub for IWirelessProgrammer to maintain backwards compatibility, both interfaces are being inherited and needs to be implemented in this class.
        /// </summary>
        /// <returns></returns>
        public UInt16[] GetAvailableDiscoveryChannels()
        {
            //Returns an empty Uint16 Array to maintain backwards compatibility.
            return new UInt16[ 0 ];
        }

        /// <summary>
        /// Stub for IWirelessProgrammer to maintain backwards compatibility, both interfaces are being inherited and needs to be implemented in this class.
        /// </summary>
        /// <returns></returns>
        public void ResetProgrammerWirelessStats()
        {
            return;
        }

        /// <summary>
        /// GetWirelessProtocolAddressFromChannel is being used in the DCC CalUtility to get the address of the Aid on a channel.
        /// </summary>
        /// <param name="channel">Is the channel on which the Aid is connected.</param>
        /// <returns></returns>
        public string GetWirelessProtocolAddressFromChannel(ulong channel)
        {
            // Throws for an unmapped channel; otherwise returns the connection's address string.
            if (!_channelMap.TryGetValue ( (ProgrammerChannel)channel, out var connection ))
            {
                throw new ProgrammerException("Channel not assigned in the channel map");
            }

            return connection.Address.ToString();
        }

        /// <summary>
        /// This API is not supported by BLE.
        /// </summary>
        public uint GetHearingAidResponseWaitTime()
        {
            throw new ProgrammerException("This method is not supported by the BLE programmer.");
        }

        /// <summary>
        /// This API is not supported by BLE.
        /// </summary>
        /// <param name="HARespWaitTime"></param>
        public void SetHearingAidResponseWaitTime(uint HARespWaitTime)
        {
            throw new ProgrammerException("This method is not supported by the BLE programmer.");
        }

        /// <summary>
        /// This API is not used by BLE.
        /// </summary>
        /// <param name="discoveryMode"></param>
        public void SetDiscoveryMode ( DiscoveryMode discoveryMode )
        {
            return;
        }

        /// <summary>
        /// This API is not used by BLE.
        /// </summary>
        /// <returns></returns>
        public DiscoveryMode GetDiscoveryMode ()
        {
            return DiscoveryMode.Connection;
        }

        /// <summary>
        /// This API is not used by BLE.
        /// </summary>
        /// <param name="enableAgeOut"></param>
        public void EnableDiscoveryAgeOut ( bool enableAgeOut )
        {
            return;
        }

        /// <summary>
        /// This API is not used by BLE.
        /// </summary>
        /// <returns></returns>
        public bool IsDiscoveryAgeOutEnabled ()
        {
            return false;
        }

        /// <summary>
        /// Not applicable to BLE
        /// </summary>
        public bool AreOtherSharcsDetected()
        {
            throw new ProgrammerException("This method is not supported by the BLE programmer.");
        }

        /// <summary>
        /// Not applicable to BLE
        /// </summary>
        public void StartRemoteControlAddressCollection()
        {
            throw new ProgrammerException("This method is not supported by the BLE programmer.");
        }

        /// <summary>
        /// Not applicable to BLE
        /// </summary>
        public uint StopAndRetrieveRemoteControlAddresses(out bool IsWellKnownAddress)
        {
            throw new ProgrammerException("This method is not supported by the BLE programmer.");
        }

        /// <summary>
        /// Resets the connection of the aid on the given channel.
        /// </summary>
        public override void ResetConnection(ulong Channel)
        {
            // GetConnectionOnChannel throws for an unmapped channel, so this null check only
            // covers a null entry.
            var connection = GetConnectionOnChannel(Channel);
            if (connection != null)
            {
                BLELogging.LogString("BLEProgrammer: ResetConnection called on device {0}.", connection.Address);
                connection.ResetConnection();
            }
        }

        #endregion IR Wireless APIs

        #region IProgrammerReal Methods
        /// <summary>
        /// Returns this programmer as its wireless command interface.
        /// </summary>
        /// <returns></returns>
        public override IWirelessProgrammer GetWirelessCommands()
        {
            return this;
        }

        /// <summary>
        /// Created on first access if missing, and every later read returns the same instance.
        /// </summary>
        public BLEParameters ProgrammerSettings
        {
            get
            {
                if (_bleParameters == null)
                {
                    GetProgrammerSettings();
                }
                return _bleParameters;
            }
        }

        #endregion IProgrammerReal Methods

        #region Characteristic Readers

        /// <summary>
        /// Reads the HA info characteristic through GetWirelessDiscoveryInfo with a one-byte
        /// argument. TryReadAidDiscoveryData treats a null or empty result as no aid data.
        /// </summary>
        protected static byte[] ReadDiscoveryExtended ( BLEAidConnection connection )
        {
            LogDebugEntry ( string.Format ( CultureInfo.CurrentCulture, "ReadDiscoveryExtended - ENTER on connection {0}...", connection.Address.ToString () ) );
            var haInfoCharacteristic = ZenrovioBleHelper.GetCharacteristicFromUUID ( ZenrovioBleHelper.UUID_SHIP_HA_INFO );
            return connection.GetWirelessDiscoveryInfo ( haInfoCharacteristic, new byte[] { 0x01 } );
        }

        /// <summary>
        /// Returns null when the read reports failure; otherwise it parses the characteristic's
        /// data, which needs at least twelve bytes.
        /// </summary>
        protected static VersionNumbers ReadVersionNumbers ( BLEAidConnection connection )
        {
            VersionNumbers versionNumbers = null;
            LogDebugEntry ( string.Format ( CultureInfo.CurrentCulture, "ReadVersionNumbers - ENTER on connection {0}...", connection.Address.ToString () ) );
            var versionsCharacteristic = ZenrovioBleHelper.GetCharacteristicFromUUID ( ZenrovioBleHelper.UUID_SHIP_VERSIONS );
            if ( connection.ReadCharacteristic<byte[]> ( versionsCharacteristic ) )
            {
                versionNumbers = new VersionNumbers ( versionsCharacteristic.Data );
            }

            return versionNumbers;
        }

        /// <summary>
        /// Decodes the hardware version characteristic as UTF-8. A failed read gives an empty
        /// string, and a decode error, including one from null data, is logged and also gives an
        /// empty string.
        /// </summary>
        protected static string ReadHybridCircuitCode ( BLEAidConnection connection )
        {
            var hybridCircuitCode = string.Empty;
            LogDebugEntry ( string.Format ( CultureInfo.CurrentCulture, "ReadHybridCircuitCode - ENTER on connection {0}...", connection.Address.ToString () ) );
            var hardwareVersionCharacteristic = ZenrovioBleHelper.GetCharacteristicFromUUID ( ZenrovioBleHelper.UUID_DIS_HARDWAREVERSION );
            if ( connection.ReadCharacteristic<byte[]> ( hardwareVersionCharacteristic ) )
            {
                try
                {
                    hybridCircuitCode = Encoding.UTF8.GetString ( hardwareVersionCharacteristic.Data, 0, hardwareVersionCharacteristic.Data.Length );
                }
                catch ( Exception e )
                {
                    BasicLogManager.GetLogger ( typeof ( BLEProgrammer ) ).Info ( "Error parsing HybridCircuitCode in BLEProgrammer: ", e );
                }
            }

            return hybridCircuitCode;
        }

        /// <summary>
        /// Prefers the 0 to 100 characteristic and tries the legacy 0 to 10 one only when the first
        /// read did not succeed. Exceptions from either read are swallowed. Returns null when
        /// neither gives data, including when the first read succeeds with null data, since the
        /// fallback is then skipped.
        /// </summary>
        protected static BatteryLevelInformation ReadBatteryLevelInformation ( BLEAidConnection connection )
        {
            BatteryLevelInformation batteryLevelInformation = null;
            LogDebugEntry ( string.Format ( CultureInfo.CurrentCulture, "ReadBatteryLevel - ENTER on connection {0}...", connection.Address.ToString () ) );
            var batteryLevelCharacteristic = ZenrovioBleHelper.GetCharacteristicFromUUID ( ZenrovioBleHelper.UUID_SHIP_BATTERY_LEVEL );
            var isRead = false;
            try
            {
                isRead = connection.ReadCharacteristic<byte[]> ( batteryLevelCharacteristic );
                if ( isRead && batteryLevelCharacteristic.Data != null )
                {
                    batteryLevelInformation = new BatteryLevelInformation ( batteryLevelCharacteristic.Data, BatteryLevelScale.ZeroToOneHundred );
                }
            }
            catch
            {
            }

            // fall back to the legacy battery level characteristic
            if ( !isRead )
            {
                try
                {
                    var legacyBatteryLevelCharacteristic = ZenrovioBleHelper.GetCharacteristicFromUUID ( ZenrovioBleHelper.UUID_SHIP_BATTERY_LEVEL_LEGACY );
                    isRead = connection.ReadCharacteristic<byte[]> ( legacyBatteryLevelCharacteristic );
                    if ( isRead && legacyBatteryLevelCharacteristic.Data != null )
                    {
                        batteryLevelInformation = new BatteryLevelInformation ( legacyBatteryLevelCharacteristic.Data, BatteryLevelScale.ZeroToTen );
                    }
                }
                catch
                {
                }
            }

            return batteryLevelInformation;
        }

        /// <summary>
        /// Appends eight version bytes after the discovery data. Example: ten discovery bytes give
        /// an eighteen-byte array, with firmware digits at 10 to 13, platform id at 14, the packed
        /// byte at 15 and the two fitting versions at 16 and 17. A null argument of either kind
        /// gives null.
        /// </summary>
        protected static byte[] AppendVersionNumbers ( byte[] wirelessDiscoveryData, VersionNumbers versionNumbers )
        {
            byte[] result = null;
            if ( wirelessDiscoveryData != null && versionNumbers != null )
            {
                var length = wirelessDiscoveryData.Length;
                result = new byte[ length + 8 ];
                Array.Copy ( wirelessDiscoveryData, result, length );
                result[ length ] = versionNumbers.FirmwareVersionNumberDigit1;
                result[ length + 1 ] = versionNumbers.FirmwareVersionNumberDigit2;
                result[ length + 2 ] = versionNumbers.FirmwareVersionNumberDigit3;
                result[ length + 3 ] = versionNumbers.FirmwareVersionNumberDigit4;
                result[ length + 4 ] = versionNumbers.FirmwareConfigurationVersion_PlatformID;
                // Platform version goes in bit 5 and up, firmware id in the low bits: platform
                // version 2 and firmware id 3 give 64 | 3 = 67. The cast to byte drops anything
                // shifted past bit 7.
                result[ length + 5 ] = ( byte ) ( ( versionNumbers.FirmwareConfigurationVersion_PlatformVersion << 5 ) | versionNumbers.FirmwareConfigurationVersion_FirmwareID );
                result[ length + 6 ] = versionNumbers.FirmwareConfigurationVersion_FittingBreakingVersion;
                result[ length + 7 ] = versionNumbers.FirmwareConfigurationVersion_FittingCompatibleVersion;
            }

            return result;
        }

        /// <summary>
        /// Maps the connection strength to a signal level in steps of five: -70 and above gives 11,
        /// -72 gives 9, -78 gives 7, -83 gives 6, -88 and -90 give 4, and anything below -90 gives
        /// 3. noiseLevel stays 0 in every case.
        /// </summary>
        protected static void ConvertSignalStrength ( int signalStrength, out byte signalLevel, out byte noiseLevel )
        {
            signalLevel = 0;
            noiseLevel = 0;

            if ( signalStrength >= -70 )
            {
                signalLevel = 11;
            }
            else if ( signalStrength >= -75 && signalStrength < -70 )
            {
                signalLevel = 9;
            }
            else if ( signalStrength >= -80 && signalStrength < -75 )
            {
                signalLevel = 7;
            }
            else if ( signalStrength >= -85 && signalStrength < -80 )
            {
                signalLevel = 6;
            }
            else if ( signalStrength >= -90 && signalStrength < -85 )
            {
                signalLevel = 4;
            }
            else if ( signalStrength < -90 )
            {
                signalLevel = 3;
            }
        }

        /// <summary>
        /// Leaves both levels at 0 when the channel has no connected aid or reading the strength
        /// throws; the error is logged, not rethrown.
        /// </summary>
        private void GetSignalStrength ( ProgrammerChannel programmerChannel, out byte signalLevel, out byte noiseLevel )
        {
            signalLevel = 0;
            noiseLevel = 0;

            if ( _channelMap.TryGetValue ( programmerChannel, out var connection ) && connection.IsConnected () )
            {
                try
                {
                    ConvertSignalStrength ( connection.GetConnectionStrength (), out signalLevel, out noiseLevel );
                }
                catch ( Exception e )
                {
                    LogInfoEntry ( getPreamble () + "GetSignalStrength: Failed to get the connection strength for an aid on programmer channel -> " + programmerChannel.ToString () );
                    LogInfoEntry ( getPreamble () + "GetSignalStrength: Exception -> " + e.ToString () );
                }
            }
        }

        /// <summary>
        /// Gives 0 when the channel is unmapped or disconnected, when neither battery
        /// characteristic yields data, or when the read throws.
        /// </summary>
        private void GetBatteryPercentage ( ProgrammerChannel programmerChannel, out byte batteryPercentage )
        {
            batteryPercentage = 0;

            if ( _channelMap.TryGetValue ( programmerChannel, out var connection ) && connection.IsConnected () )
            {
                try
                {
                    var batteryLevelInformation = ReadBatteryLevelInformation ( connection );
                    batteryPercentage = batteryLevelInformation != null ? batteryLevelInformation.BatteryPercent : (byte)0;
                }
                catch ( Exception e )
                {
                    LogInfoEntry ( getPreamble () + "GetBatteryPercetage: Failed to get the battery level for an aid on programmer channel -> " + programmerChannel.ToString () );
                    LogInfoEntry ( getPreamble () + "GetBatteryPercetage: Exception -> " + e.ToString () );
                    batteryPercentage = 0;
                }
            }
        }

        #endregion Characteristic Readers

        /// <summary>
        /// Creates BLEParameters with two null arguments only when none exists yet, so the
        /// constructor and ProgrammerSettings share one instance.
        /// </summary>
        protected BLEParameters GetProgrammerSettings ()
        {
            if ( _bleParameters == null )
            {
                _bleParameters = new BLEParameters ( null, null );
            }

            return _bleParameters;
        }

        /// <summary>
        /// Throws ProgrammerException for an unassigned channel, through GetConnectionOnChannel.
        /// </summary>
        public bool GetAutoRecoveryEnabled ( ProgrammerChannel channel )
        {
            var enabled = false;
            var connection = GetConnectionOnChannel ( channel );
            if ( connection != null )
            {
                enabled = connection.AutoRecoveryEnabled;
            }

            return enabled;
        }

        /// <summary>
        /// StopOneConnection and WaitForDisconnection call this while the channel is still mapped,
        /// since an unmapped channel throws.
        /// </summary>
        public void SetAutoRecoveryEnabled ( ProgrammerChannel channel, bool enabled )
        {
            var connection = GetConnectionOnChannel ( channel );
            if ( connection != null )
            {
                connection.AutoRecoveryEnabled = enabled;
            }
        }

        /// <summary>
        /// One static logger is shared by all instances and by the static helpers above.
        /// </summary>
        private static readonly IBasicLog m_log = BasicLogManager.GetLogger ( typeof ( BLEProgrammer ) );

        /// <summary>
        /// This Class is being used by the ReadVersionNumbers method to return the Data version numbers.
        /// </summary>
        public class VersionNumbers
        {
            public byte FirmwareVersionNumberDigit1;
            public byte FirmwareVersionNumberDigit2;
            public byte FirmwareVersionNumberDigit3;
            public byte FirmwareVersionNumberDigit4;
            /// <summary>
            /// The only two-byte field. AppendVersionNumbers leaves it out of the eight bytes it
            /// appends.
            /// </summary>
            public ushort FirmwareVersionNumberDigit5;
            public byte FirmwareConfigurationVersion_PlatformID;
            public byte FirmwareConfigurationVersion_PlatformVersion;
            public byte FirmwareConfigurationVersion_FirmwareID;
            public byte FirmwareConfigurationVersion_FittingBreakingVersion;
            public byte FirmwareConfigurationVersion_FittingCompatibleVersion;
            public byte SSI_AppID;
            /// <summary>
            /// Fixed layout: bytes 0 to 3 hold the firmware digits, bytes 4 and 5 a big-endian
            /// digit five (0x01, 0x02 gives 258), bytes 6 to 10 the configuration values and byte
            /// 11 the SSI application id. Arrays shorter than twelve bytes throw
            /// IndexOutOfRangeException, and extra bytes are ignored.
            /// </summary>
            public VersionNumbers(byte[] data)
            {
                FirmwareVersionNumberDigit1 = data[0];
                FirmwareVersionNumberDigit2 = data[1];
                FirmwareVersionNumberDigit3 = data[2];
                FirmwareVersionNumberDigit4 = data[3];
                FirmwareVersionNumberDigit5 = (ushort)((data[4] << 8) | data[5]);
                FirmwareConfigurationVersion_PlatformID = data[6];
                FirmwareConfigurationVersion_PlatformVersion = data[7];
                FirmwareConfigurationVersion_FirmwareID = data[8];
                FirmwareConfigurationVersion_FittingBreakingVersion = data[9];
                FirmwareConfigurationVersion_FittingCompatibleVersion = data[10];
                SSI_AppID = data[11];
            }
        }

        /// <summary>
        /// This Class is being used by the ReadBatteryLevelInformation method to return the battery level.
        /// </summary>
        public class BatteryLevelInformation
        {
            public byte BatteryPercent;
            public bool IsBatteryLevelCritical;

            /// <summary>
            /// A ZeroToTen reading is scaled by ten, so 7 becomes 70, while a ZeroToOneHundred
            /// reading is used as is. Empty data throws IndexOutOfRangeException.
            /// </summary>
            public BatteryLevelInformation(byte[] data, BatteryLevelScale scale)
            {
                if ( scale == BatteryLevelScale.ZeroToTen )
                {
                    BatteryPercent = ( byte ) ( data[ 0 ] * 10 );
                } else
                {
                    BatteryPercent = data[ 0 ];
                }

                // did the aid report batter level state?
                if ( data.Length >= 2 )
                {
                    // Only bit 0 of the second byte counts, and a clear bit means critical: 0x00
                    // or 0x02 sets the flag, while 0x01 leaves it false. One-byte data leaves it
                    // false.
                    int stateValue = data[ 1 ] & 0x01;
                    IsBatteryLevelCritical = stateValue == 0;
                }
            }
        }

        /// <summary>
        /// Tells BatteryLevelInformation whether byte 0 is a tenths reading from the legacy
        /// characteristic or a percentage.
        /// </summary>
        public enum BatteryLevelScale
        {
            ZeroToTen,
            ZeroToOneHundred,
        }
    }
}
