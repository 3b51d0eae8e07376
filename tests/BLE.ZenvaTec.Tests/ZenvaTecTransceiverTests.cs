/*
 * Checks the ZenvaTec BLE transceiver plug-in in five steps. Discovery finds its factory in a
 * copied assembly, and Open refuses a null session ID. A connection to an aid that was never
 * reported stays disconnected. Advertisement types are parsed from hex text, and UUID bytes are
 * reversed between the Telriria and BLE orders. Each test's directory lives under the temp folder
 * and is deleted in Dispose, and the helper builds a transceiver from the one device the factory
 * reports.
 */
using System;
using System.IO;
using System.Linq;
using BLEInterfaces;
using Telriria.Programmer;
using Xunit;

namespace BLE.ZenvaTec.Tests
{
    public class ZenvaTecTransceiverTests : IDisposable
    {
        /// <summary>
        /// The GUID makes the directory unique, so copies from parallel or repeated runs cannot
        /// collide.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "ZenvaTecTests_" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            // Tests that never create the directory make Delete throw DirectoryNotFoundException,
            // an IOException, which is swallowed here like a locked file.
            try { Directory.Delete(_dir, true); } catch (IOException) { } catch (UnauthorizedAccessException) { }
        }

        private static ZenvaTecBLETransceiver CreateTransceiver(string sessionId)
        {
            var factory = new ZenvaTecBLETransceiverFactory();
            // Single throws unless the factory reports exactly one transceiver; the session ID is
            // set on that info before Create, and the transceiver keeps that same info object.
            var info = factory.GetConnectedTransceivers().Single();
            info.SessionId = sessionId;
            return (ZenvaTecBLETransceiver)factory.Create(info);
        }

        [Fact]
        public void Discovery_finds_the_factory_which_creates_a_valid_closed_ZenvaTec_transceiver()
        {
            // Deployed under the file name BLETransceiverDiscovery scans for transceiver plug-ins.
            Directory.CreateDirectory(_dir);
            File.Copy(typeof(ZenvaTecBLETransceiverFactory).Assembly.Location, Path.Combine(_dir, "Zenrovio.BLE.ZenvaTec.dll"));

            // The factory is looked up by the name "ZenvaTec" among the plug-ins found in the
            // directory; the assertion compares type names only.
            var factory = new BLETransceiverDiscovery(_dir).CreateFactory("ZenvaTec");
            Assert.Equal(nameof(ZenvaTecBLETransceiverFactory), factory.GetType().Name);

            var info = factory.GetConnectedTransceivers().Single();
            Assert.Equal(BLETransceiverType.ZenvaTec, info.BLETransceiverType);
            var transceiver = factory.Create(info);
            Assert.Equal(nameof(ZenvaTecBLETransceiver), transceiver.GetType().Name);
            Assert.Same(info, transceiver.BLETransceiverInfo);
            Assert.True(info.Valid);
            Assert.False(transceiver.IsOpen());
        }

        [Fact]
        public void Open_needs_a_peer_id()
        {
            // Assert.Throws matches the exact type, so Open must throw a plain Exception, not a
            // subclass, when the session ID is null.
            var ex = Assert.Throws<Exception>(() => CreateTransceiver(null).Open());
            Assert.Contains("peer ID not provided", ex.Message);
        }

        [Fact]
        public void A_connection_to_an_aid_the_programmer_never_reported_stays_disconnected_and_refuses_data()
        {
            var transceiver = CreateTransceiver("peer-1");
            transceiver.Open();
            var address = new BLEAddress("00a1b2c3d4e5", true);

            // StartConnection returns a connection object even though the aid was never reported;
            // it is listed in Connections while it stays Disconnected.
            var connection = transceiver.StartConnection(address, null, autoRecoveryEnabled: false);
            Assert.Equal(ConnectionState.Disconnected, connection.ConnectionState);
            Assert.False(connection.IsConnected());
            Assert.Same(connection, transceiver.Connections.Single());
            // Starting a second connection to the same address returns the existing object instead
            // of adding a duplicate.
            Assert.Same(connection, transceiver.StartConnection(address, null, autoRecoveryEnabled: false));
            Assert.Single(transceiver.Connections);
            // The disconnected state decides the outcome: BLEDeviceNotConnectedException comes out
            // even though both leading arguments are null.
            Assert.Throws<BLEDeviceNotConnectedException>(() => connection.ExchangeHearingAidData(null, null, new byte[] { 1, 2 }));
        }

        [Fact]
        public void Advertisement_types_must_match_exactly_and_uuids_flip_between_telriria_and_ble_order()
        {
            // "0xFF" maps to ManufacturerSpecificData and "0x03" to CompleteUuid16; lowercase
            // "0xff" matches no type and gives short.MaxValue.
            Assert.Equal(AdvertismentDataType.ManufacturerSpecificData, new ZenvaTecSingleAdvertisementData("0xFF", new byte[] { 0xBA, 0x00 }).AdvertismentDataType);
            Assert.Equal(AdvertismentDataType.CompleteUuid16, new ZenvaTecSingleAdvertisementData("0x03", new byte[0]).AdvertismentDataType);
            Assert.Equal((AdvertismentDataType)short.MaxValue, new ZenvaTecSingleAdvertisementData("0xff", new byte[0]).AdvertismentDataType);

            // From bytes 1 to 16, TelririaBLEUUID keeps them reversed, so Data[0] is 16.
            var telriria = new TelririaBLEUUID(Enumerable.Range(1, 16).Select(i => (byte)i).ToArray());
            Assert.Equal(16, telriria.Data[0]);
            var ble = new BLEUUID(telriria.Data);
            var uuid = ble.ToUUID();
            // ToUUID reverses the bytes again, so the text runs 01 through 10 in the order the
            // bytes were first given.
            Assert.Equal("01020304-0506-0708-090a-0b0c0d0e0f10", uuid.ToString());
            Assert.Equal(telriria.Data, ble.Data);    // the caller's bytes keep their order
            // Converting back to a BLEUUID gives the same bytes, so the round trip loses nothing.
            Assert.Equal(ble.Data, uuid.ToBLEUUID().Data);
        }
    }
}
