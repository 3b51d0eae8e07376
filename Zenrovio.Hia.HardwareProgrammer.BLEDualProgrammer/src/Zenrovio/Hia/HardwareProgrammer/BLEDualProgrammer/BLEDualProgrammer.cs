/*
 * Drives a programmer built from two BLE transceivers, a left one and a right one. Each is found
 * by matching a port stored in a BLEDualProgrammerHandle against the transceivers that the
 * discovery factories report as connected. Open fills the two transceiver fields that Close,
 * DiscoverAids, SetRSSIFilterValue and SetProgrammerChannel read. Until Open succeeds, those calls
 * do nothing useful: they log, skip or throw. DiscoverAids scans with the left transceiver only.
 * It connects briefly to each device found, reads discovery data where the ship service is
 * offered, and disconnects again. SetProgrammerChannel starts a lasting connection on the
 * transceiver for a channel and records it in the inherited channel map.
 */
namespace Zenrovio.Hia.HardwareProgrammer.BLEDualProgrammer
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Threading;
    using BLEInterfaces;
    using Microsoft.Win32;
    using Zenrovio.Hia.HardwareProgrammer.BLEProgrammer;
    using Zenrovio.Framework.Logging;
    using System.Diagnostics;

    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class BLEDualProgrammer : BLEProgrammer
    {
        /// <summary>
        /// Shared by all instances; every message written through it in this class starts with the
        /// text from getPreamble.
        /// </summary>
        private static readonly IBasicLog m_log = BasicLogManager.GetLogger(typeof(BLEDualProgrammer));
        /// <summary>
        /// Created and opened by Open, then closed and nulled by Close; null means this side is not
        /// open.
        /// </summary>
        private BLETransceiver _transceiverLeft;
        /// <summary>
        /// Same lifecycle as _transceiverLeft, for the right side.
        /// </summary>
        private BLETransceiver _transceiverRight;
        /// <summary>
        /// Set only once Open has found and opened both transceivers; while it is set, a later Open
        /// returns at once.
        /// </summary>
        private bool _isOpen;
        /// <summary>
        /// Started when the instance is built, so logged times count milliseconds since
        /// construction, not since Open.
        /// </summary>
        private Stopwatch m_Timer = Stopwatch.StartNew();
        /// <summary>
        /// Asked again on every port lookup; the factories it yields are filtered by the inherited
        /// BlackListedAssemblies.
        /// </summary>
        private readonly BLETransceiverDiscovery _discovery = new BLETransceiverDiscovery();

        public BLEDualProgrammer()
            : base(ProgrammerType.BLEDualProgrammer)
        {
        }

        /// <summary>
        /// Returns null for an unnamed thread; the string concatenation in getPreamble then renders
        /// it as empty text.
        /// </summary>
        private string getThreadName()
        {
            return Thread.CurrentThread.Name;
        }

        /// <summary>
        /// Builds a log prefix from elapsed milliseconds and the thread name, for example "1523 -
        /// Worker - ".
        /// </summary>
        private string getPreamble()
        {
            return m_Timer.ElapsedMilliseconds + " - " + getThreadName() + " - ";
        }

        /// <summary>
        /// The transceivers are nulled so a later Open recreates them. _isOpen is cleared, so a
        /// later Open reopens them.
        /// </summary>
        public override void Close()
        {
            if (this._transceiverLeft != null)
            {
                this._transceiverLeft.Close();
                this._transceiverLeft = null;
            }

            if (this._transceiverRight != null)
            {
                this._transceiverRight.Close();
                this._transceiverRight = null;
            }

            this._isOpen = false;
        }

        /// <summary>
        /// Returns true only if both stored ports appear among the transceivers currently reported
        /// by the available factories. Only ports are compared, and nothing is opened. For example,
        /// if only the left transceiver is plugged in, connectedRight stays false and the result is
        /// false.
        /// </summary>
        public override bool IsProgrammerConnected()
        {
            // check the port we stored is the same port as we got in the transceiver
            var transceiverInfoLeft = (this.Handle as BLEDualProgrammerHandle).TransceiverInfoLeft;
            var transceiverInfoRight = (this.Handle as BLEDualProgrammerHandle).TransceiverInfoRight;

            var connectedLeft = false;
            var connectedRight = false;

            foreach (var factory in this._discovery.AvailableFactories(BlackListedAssemblies))
            {
                foreach (var transceiverInfo in factory.GetConnectedTransceivers())
                {
                    // Both checks run for each transceiver. If the two stored ports are equal, one
                    // transceiver sets both flags.
                    if (transceiverInfo.Port == transceiverInfoLeft.Port)
                    {
                        connectedLeft = true;
                    }

                    if (transceiverInfo.Port == transceiverInfoRight.Port)
                    {
                        connectedRight = true;
                    }
                }
            }

            return connectedLeft && connectedRight;
        }

        public override void Open(CancellationToken cancellationToken = default(CancellationToken))
        {
            // Do nothing if we are already open
            if (this._isOpen)
            {
                return;
            }

            // The flag is set only after both transceivers are open, so a failed attempt can be
            // retried by a further call. Transceivers left from a failed attempt are closed and
            // released first, so both are found and opened again.
            this.Close();

            // The handle supplies the stored ports; with no handle this block is skipped.
            if (this._transceiverLeft == null && this.Handle != null)
            {
                var transceiverInfoLeft = (this.Handle as BLEDualProgrammerHandle).TransceiverInfoLeft;

                //Left transceiver
                foreach (var factory in this._discovery.AvailableFactories(BlackListedAssemblies))
                {
                    foreach (var transceiverInfo in factory.GetConnectedTransceivers())
                    {
                        // The match is on port only, and the transceiver is then created from the
                        // stored info rather than the freshly enumerated one.
                        if (transceiverInfo.Port == transceiverInfoLeft.Port)
                        {
                            this._transceiverLeft = factory.Create(transceiverInfoLeft);

                            // Only UnauthorizedAccessException is wrapped as not responding. Any
                            // other exception from Open passes through unchanged and leaves
                            // _isOpen false.
                            try
                            {
                                this._transceiverLeft.Open(cancellationToken);
                                break;
                            }
                            catch (UnauthorizedAccessException ex)
                            {
                                throw new ProgrammerNotRespondingException("Unable to open Left transceiver.", ex);
                            }
                        }
                    }
                }

                // Still null means no factory reports the stored port any more, so the handle's
                // stored info no longer matches any connected transceiver.
                if (this._transceiverLeft == null)
                {
                    m_log.Debug(getPreamble()+" Info from LeftTransceiver no longer valid: " + transceiverInfoLeft);
                    throw new ProgrammerNotRespondingException("Error connecting to Left transceiver.");
                }
            }

            // Same search as for the left side, using the right port. If this side fails, the left
            // transceiver stays open until the next Open or Close releases it.
            if (this._transceiverRight == null && this.Handle != null)
            {
                var transceiverInfoRight = (this.Handle as BLEDualProgrammerHandle).TransceiverInfoRight;

                //Right transceiver
                foreach (var factory in this._discovery.AvailableFactories(BlackListedAssemblies))
                {
                    foreach (var transceiverInfo in factory.GetConnectedTransceivers())
                    {
                        if (transceiverInfo.Port == transceiverInfoRight.Port)
                        {
                            this._transceiverRight = factory.Create(transceiverInfoRight);

                            try
                            {
                                this._transceiverRight.Open(cancellationToken);
                                break;
                            }
                            catch (UnauthorizedAccessException ex)
                            {
                                throw new ProgrammerNotRespondingException("Unable to open Right transceiver.", ex);
                            }
                        }
                    }
                }

                if (this._transceiverRight == null)
                {
                    m_log.Debug(getPreamble() +" Info from RightTransceiver no longer valid: " + transceiverInfoRight);
                    throw new ProgrammerNotRespondingException("Error connecting to Right transceiver.");
                }
            }

            // This check runs after both searches. A transceiver whose Open returned without
            // throwing but did not end up open therefore still keeps _isOpen false.
            if (!_transceiverLeft.IsOpen() || !_transceiverRight.IsOpen())
            {
                throw new ProgrammerException("Both transceivers should be open");
            }

            this._isOpen = true;
        }

        /// <summary>
        /// Applies the same filter value to both sides. A side that is not open is skipped, so a
        /// call before Open has no effect, and the value is not kept for transceivers created
        /// later.
        /// </summary>
        public override void SetRSSIFilterValue(int rssiFilterValue)
        {
            this._transceiverLeft?.SetRSSIFilterValue(rssiFilterValue);
            this._transceiverRight?.SetRSSIFilterValue(rssiFilterValue);
        }

        /// <summary>
        /// Returns the discovered aids keyed by address string. A scan failure is logged and yields
        /// an empty result. A failure for a single device is logged, and the loop moves on to the
        /// next device, so one bad device does not end discovery.
        /// </summary>
        public override Dictionary<string, AidDiscoveryData> DiscoverAids(bool flush = false)
        {
            var discoveredAids = new Dictionary<string, AidDiscoveryData>();

            if (this._transceiverLeft != null)
            {
                var transceiverDiscovery = new List<IBleDiscoveryInfo>();

                try
                {
                    var leftDevices = new BleScanSettings(this._transceiverLeft.DefaultBleScanSettings);

                    leftDevices.PerformRssiFiltering = true;

                    transceiverDiscovery.AddRange(
                        this._transceiverLeft.ScanForDevices(leftDevices));
                }
                catch (Exception ex)
                {
                    m_log.Debug(getPreamble()+"Error while attempting to discover aids.", ex);
                    return discoveredAids;
                }

                // Every scanned device updates the device cache, even if connecting to it fails
                // afterwards.
                foreach (var discovery in transceiverDiscovery)
                {
                    if (this.bleDeviceInfoCacheDictionary.ContainsKey(discovery.Address))
                    {
                        this.bleDeviceInfoCacheDictionary[discovery.Address].Update(discovery);
                    }
                    else
                    {
                        // If the address is already present, TryAdd returns false and this scan's
                        // data is not stored for it.
                        this.bleDeviceInfoCacheDictionary.TryAdd(
                            discovery.Address,
                            new BleDeviceInfoCache(discovery));
                    }

                    BLEAidConnection aid = null;
                    try
                    {
                        // A connection failure is logged and leaves aid null, which skips both the
                        // read and the disconnect for this device.
                        aid = this._transceiverLeft.StartConnection(discovery.Address,
                                                                    this.ProgrammerSettings.ToBLEConnectionSettings(),
                                                                    false,
                                                                    false,
                                                                    connectForDiscovery: true);
                    }
                    catch (Exception ex)
                    {
                        m_log.Debug($"{getPreamble()}Error starting a connection for address -> {discovery.Address}", ex);
                    }

                    try
                    {
                        // Only connected aids that offer the ship service are read; the others are
                        // only disconnected.
                        if (aid != null &&
                            aid.IsConnected() &&
                            aid.IsServiceAvailable(ZenrovioBleHelper.UUID_SHIP_SERVICE))
                        {
                            try
                            {
                                AidDiscoveryData aidDiscovery = null;
                                if (TryReadAidDiscoveryData(aid, out aidDiscovery))
                                {
                                    // Add throws if the scan yielded the same address twice; the
                                    // catch below logs it, and the first entry is kept.
                                    discoveredAids.Add(discovery.Address.ToString(), aidDiscovery);
                                }
                            }
                            catch (Exception ex)
                            {
                                m_log.Debug($"{getPreamble()}Error getting aid discovery data for address -> {discovery.Address}", ex);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        m_log.Debug($"{getPreamble()}Error getting aid discovery data for address -> {discovery.Address}", ex);
                    }
                    finally
                    {
                        try
                        {
                            // Runs for each device that is still connected, so the transceiver is
                            // released before the next device is tried. A disconnect error is only
                            // logged.
                            if (aid != null && aid.IsConnected())
                            {
                                aid.Disconnect();
                            }
                        }
                        catch(Exception ex)
                        {
                            m_log.Debug($"{getPreamble()}Error closing connection for address -> {discovery.Address}", ex);
                        }
                    }
                }
            }
            else
            {
                m_log.Debug(getPreamble()+"No transceiver available to discover aids.");
            }

            return discoveredAids;
        }

        /// <summary>
        /// Channel Left selects the left transceiver; any other channel value selects the right
        /// one.
        /// </summary>
        public override void SetProgrammerChannel(ProgrammerChannel Channel, string Address, bool needsSecurity = true, bool isPublicAddress = true)
        {
            // ReSharper disable once PossibleNullReferenceException
            var transceiverToUse = (Channel == ProgrammerChannel.Left ? this._transceiverLeft : this._transceiverRight);

            // Null here means Open has not succeeded or Close has run.
            if (transceiverToUse == null)
            {
                throw new ProgrammerException("Could not find a valid transceiver to start a connection on");
            }

            var address = new BLEAddress(Address, isPublicAddress);

            // The channel map holds at most one session per channel. A call for a channel that is
            // already mapped throws, and the earlier session stays in the map. The last argument
            // is connectForDiscovery, which is false here, unlike in DiscoverAids.
            if (!this._channelMap.TryAdd(Channel, transceiverToUse.StartConnection(address,
                                                                                   this.ProgrammerSettings.ToBLEConnectionSettings(), 
                                                                                   true, 
                                                                                   needsSecurity,
                                                                                   false)))
            {
                throw new ProgrammerException("Programmer Channel Map Error - Attempting to start a session on a programmer channel that already has a session");
            }
        }
    }
}
