/*
 * Exercises the two wireless programmer plug-ins with no programmer attached. Discovery loads both
 * factories from their assemblies, copied into a temporary folder that is unique to each test
 * instance. Transceivers from ClosedTransceivers are driven through open, scan, connect and stop
 * calls, which must fail quietly or throw TransceiverNotRespondingException. Connection limits are
 * checked through the static GetValidConnectionSettings. The asynchronous LED control runs against
 * RecordingLedControl, which records each write and lets a test block until a given count has
 * arrived. The last test checks that both plug-ins turn the same 128-bit UUID into the same bytes
 * and back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using BLE.NoahLinkWireless;
using BLE.NoahLinkWireless2;
using BLEInterfaces;
using Nibelung.CPD;
using Xunit;

namespace Zenrovio.BLE.NoahLinkWireless.Tests
{
    public class NoahLinkWirelessTransceiverTests : IDisposable
    {
        /// <summary>
        /// Unique to each test instance, since xUnit builds a new instance for each test; only the
        /// discovery test creates the folder.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "NoahLinkWirelessTests_" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            // Tests that never create the folder still dispose without error, because the
            // DirectoryNotFoundException that Delete throws derives from IOException and is
            // swallowed here.
            try { Directory.Delete(_dir, true); } catch (IOException) { } catch (UnauthorizedAccessException) { }
        }

        /// <summary>
        /// Fresh, never-opened transceivers, one for each plug-in, so each test loop runs the same
        /// checks against both.
        /// </summary>
        private static BLETransceiver[] ClosedTransceivers()
        {
            return new BLETransceiver[]
            {
                new NoahLinkWirelessBLETransceiver(new BLETransceiverInfo("USB", "Noahlink Wireless", "NLW-1", BLETransceiverType.NoahLinkWireless)),
                new NoahlinkWireless2BLETransceiver(new BLETransceiverInfo("USB", "Noahlink Wireless 2", "NLW2-1", BLETransceiverType.NoahLinkWireless2))
            };
        }

        [Fact]
        public void Discovery_finds_both_factories_which_find_no_programmer_and_cannot_create_one_without_it()
        {
            // Deployed under the file names BLETransceiverDiscovery scans for transceiver plug-ins.
            Directory.CreateDirectory(_dir);
            // Each factory's assembly keeps its own file name in the scan folder.
            foreach (var type in new[] { typeof(NoahLinkWirelessBLETransceiverFactory), typeof(NoahlinkWireless2BLETransceiverFactory) })
            {
                File.Copy(type.Assembly.Location, Path.Combine(_dir, Path.GetFileName(type.Assembly.Location)));
            }

            // The names are sorted with ordinal comparison, so the assertion does not depend on
            // the order in which discovery found the files.
            var factories = new BLETransceiverDiscovery(_dir).AvailableFactories(null);
            Assert.Equal(new[] { nameof(NoahLinkWirelessBLETransceiverFactory), nameof(NoahlinkWireless2BLETransceiverFactory) },
                         factories.Select(f => f.GetType().Name).OrderBy(n => n, StringComparer.Ordinal));

            foreach (var factory in factories)
            {
                // No programmer is attached, so each factory lists no transceivers.
                Assert.Empty(factory.GetConnectedTransceivers());
                // Create checks the firmware of the programmer with that serial number, which is not attached.
                var info = new BLETransceiverInfo("USB", "Noahlink Wireless", "NLW-404", BLETransceiverType.NoahLinkWireless);
                Assert.Throws<TransceiverNotRespondingException>(() => factory.Create(info));
            }
        }

        [Fact]
        public void Open_without_a_programmer_leaves_each_transceiver_closed_and_its_scans_empty()
        {
            foreach (var transceiver in ClosedTransceivers())
            {
                transceiver.Open();     // the missing programmer is only logged
                // Open leaves the state unchanged, so IsOpen and IsConnected stay false and a 10
                // ms scan returns no devices.
                Assert.False(transceiver.IsOpen());
                Assert.False(transceiver.IsConnected());
                Assert.Empty(transceiver.ScanForDevices(new BleScanSettings { ScanDurationInMilliseconds = 10 }));
                // Firmware queries do throw, and the cause sits in InnerException, whose message
                // carries "is not available".
                var ex = Assert.Throws<TransceiverNotRespondingException>(() => transceiver.GetFirmwareVersion());
                Assert.Contains("is not available", ex.InnerException.Message);
                // Closing a transceiver that never opened must not throw.
                transceiver.Close();
            }
        }

        [Fact]
        public void A_connection_through_an_unopened_programmer_stays_disconnected_and_refuses_data()
        {
            // The same address is used twice below to show that a second start does not add
            // another connection.
            var address = new BLEAddress("00a1b2c3d4e5", true);
            foreach (var transceiver in ClosedTransceivers())
            {
                // StartConnection returns a connection and registers it even though the programmer
                // was never opened.
                var connection = transceiver.StartConnection(address, new BLEConnectionSettings(0, 0, 0, 0, 0), autoRecoveryEnabled: false, side: Side.Left);

                Assert.Equal(ConnectionState.Disconnected, connection.ConnectionState);
                Assert.False(connection.IsConnected());
                Assert.Same(connection, transceiver.Connections.Single());
                // A second start for the same address, this time without a side, hands back the
                // existing object.
                Assert.Same(connection, transceiver.StartConnection(address, new BLEConnectionSettings(0, 0, 0, 0, 0), autoRecoveryEnabled: false));
                // Data exchange on a disconnected link throws, while a characteristic write only
                // reports false.
                Assert.Throws<BLEDeviceNotConnectedException>(() => connection.ExchangeHearingAidData(null, null, new byte[] { 1, 2 }));
                Assert.False(connection.WriteCharacteristic(new BLECharacteristic<byte[]>(new BLEUUID((ushort)0x2A00)) { Data = new byte[] { 1 } }));

                // Stopping removes the connection from the transceiver's list.
                transceiver.StopConnection(connection);
                Assert.Empty(transceiver.Connections);
            }
        }

        [Fact]
        public void Connection_settings_are_held_to_the_programmer_limits()
        {
            // Intervals in 1.25 ms units: an unset minimum becomes 10 and the maximum is kept 10 above it.
            var settings = NoahLinkWirelessBLEAidConnection.GetValidConnectionSettings(new BLEConnectionSettings(0, 0, 0, 0, -5));
            // The zero timeout comes back as 6000 and the negative wait as 0.
            Assert.Equal(new[] { 10, 20, 6000, 0, 0 }, Values(settings));

            // A timeout from 6000 up must cover (1 + latency) * 2 * max interval: 101 * 120 = 12120.
            settings = NoahLinkWirelessBLEAidConnection.GetValidConnectionSettings(new BLEConnectionSettings(40, 60, 6000, 100, 250));
            // The intervals, latency and wait are in range and kept; only the timeout is raised,
            // to 12130.
            Assert.Equal(new[] { 40, 60, 12130, 100, 250 }, Values(settings));

            settings = NoahLinkWirelessBLEAidConnection.GetValidConnectionSettings(new BLEConnectionSettings(5000, 100, 40000, 600, 0));
            // Above the limits, the minimum 5000 is cut to 4000 and the maximum 100 is lifted to
            // that minimum. The timeout is capped at 32000 and the latency at 499, while a wait of
            // 0 stays 0.
            Assert.Equal(new[] { 4000, 4000, 32000, 499, 0 }, Values(settings));
        }

        /// <summary>
        /// Flattens the settings in constructor order, so one assertion compares a whole result.
        /// </summary>
        private static int[] Values(BLEConnectionSettings s)
        {
            return new[] { s.MinConnectionInterval, s.MaxConnectionInterval, s.SupervisionTimeout, s.SlaveLatency, s.TimeToWaitForConnection };
        }

        [Fact]
        public void Led_requests_write_only_changes_keep_an_unset_side_and_wait_while_paused()
        {
            var leds = new RecordingLedControl();
            using (var control = new NoahlinkWirelessAsyncronousLedControl(leds))
            {
                // Blocks until the worker is running, so the requests below are handled as soon as
                // they are posted.
                control.StartWorkerAndWaitForWorkerToSpinUp();

                // The repeated SolidOn request changes nothing and is not written; the unset right
                // side is written as Off.
                control.PostNoahlinkWirelessLedControlRequest(LedPattern.SolidOn, null);
                control.PostNoahlinkWirelessLedControlRequest(LedPattern.SolidOn, null);
                // A null left side keeps SolidOn, so the second write is SolidOn/FastFlash.
                control.PostNoahlinkWirelessLedControlRequest(null, LedPattern.FastFlash);
                Assert.True(leds.WaitForWrites(2));

                // Once the pause is acknowledged, the new request is held, and no third write
                // arrives within 300 ms.
                control.PauseLedStateModificationsAndWaitUntilAcknowledged();
                control.PostNoahlinkWirelessLedControlRequest(LedPattern.QuickFlash, LedPattern.QuickFlash);
                Assert.False(leds.WaitForWrites(3, 300));
                // Resuming releases the held request as the third write.
                control.ResumeLedStateModifications();
                Assert.True(leds.WaitForWrites(3));
            }

            // Read after the using block has disposed the control; each entry is the left and
            // right patterns joined by a slash.
            Assert.Equal(new[] { "SolidOn/Off", "SolidOn/FastFlash", "QuickFlash/QuickFlash" }, leds.Writes);
        }

        [Fact]
        public void Uuids_flip_between_the_sdk_order_and_the_radio_order_in_both_plug_ins()
        {
            var ship = new Nibelung.Domain.Uuid128(ZenrovioUUIDs.SsiShipService);
            var ble = global::BLE.NoahLinkWireless.HimsaBLEUUIDExtensions.ToBLEUUID(ship);
            Assert.Equal(0x43, ble.Data[0]);      // "...58B035FEA743": least significant byte first
            Assert.Equal(0x89, ble.Data[15]);
            // Building the UUID directly gives the same bytes as the extension method.
            Assert.Equal(ble, new global::BLE.NoahLinkWireless.HimsaBLEUUID(ship));
            // Converting back yields the original 128-bit value.
            Assert.Equal(ship, global::BLE.NoahLinkWireless.HimsaBLEUUIDExtensions.ToUuid(ble));

            var ship2 = new Nibelung2.Domain.Uuid128(ZenrovioUUIDs.SsiShipService);
            // The second plug-in converts from its own Uuid128 type and must give the same bytes
            // and round-trip to the same value.
            Assert.Equal(ble, global::BLE.NoahLinkWireless2.HimsaBLEUUIDExtensions.ToBLEUUID(ship2));
            Assert.Equal(ship2, global::BLE.NoahLinkWireless2.HimsaBLEUUIDExtensions.ToUuid(ble));
        }

        /// <summary>
        /// Records LED writes as text; the list is also the lock and the monitor that WaitForWrites
        /// sleeps on.
        /// </summary>
        private sealed class RecordingLedControl : ILedControl
        {
            private readonly List<string> _writes = new List<string>();

            public string[] Writes
            {
                // Returns a copy taken under the lock, so callers never see the list change under
                // them.
                get { lock (_writes) { return _writes.ToArray(); } }
            }

            public void SetLeds(LedPattern left, LedPattern right)
            {
                lock (_writes)
                {
                    _writes.Add(left + "/" + right);
                    // Wakes every waiter so that each one rechecks the count.
                    Monitor.PulseAll(_writes);
                }
            }

            public void SetLedsOff()
            {
            }

            /// <summary>
            /// Blocks until at least count writes exist or the deadline passes, and returns whether
            /// the count was reached.
            /// </summary>
            public bool WaitForWrites(int count, int timeoutMs = 5000)
            {
                var end = DateTime.UtcNow.AddMilliseconds(timeoutMs);
                lock (_writes)
                {
                    while (_writes.Count < count)
                    {
                        // The remaining time is recomputed on each round, so wake-ups that leave
                        // the count short do not stretch the total wait past the deadline.
                        var left = end - DateTime.UtcNow;
                        if (left <= TimeSpan.Zero || !Monitor.Wait(_writes, left))
                        {
                            // On timeout the result still reflects the count at that moment.
                            return _writes.Count >= count;
                        }
                    }
                    return true;
                }
            }
        }
    }
}
