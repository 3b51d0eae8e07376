/*
 * Tests plug-in discovery of BLE transceiver factories against a temporary folder that each test
 * instance builds and Dispose deletes. The tests expect a blacklist entry in lower case to hide
 * the ZenvaTec plug-in, so blacklist matching has to ignore case. They expect a null blacklist to
 * list exactly one factory, since the broken file must not count as one. They also expect an
 * unknown prefix to throw ArgumentOutOfRangeException, and CreateFactory to return the ZenvaTec
 * factory for its prefix after a listing.
 */
using System;
using System.IO;
using BLE.ZenvaTec;
using BLEInterfaces;
using Xunit;

namespace BLEInterfaces.Tests
{
    public class TransceiverDiscoveryTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "BLEInterfacesTests_" + Guid.NewGuid().ToString("N"));

        public TransceiverDiscoveryTests()
        {
            // The ZenvaTec transceiver plug-in under the file name discovery scans for; a file that is no assembly
            // sits in a subfolder.
            Directory.CreateDirectory(Path.Combine(_dir, "sub"));
            File.Copy(typeof(ZenvaTecBLETransceiverFactory).Assembly.Location, Path.Combine(_dir, "Zenrovio.BLE.ZenvaTec.dll"));
            File.WriteAllText(Path.Combine(_dir, "sub", "Zenrovio.BLE.Broken.dll"), "not an assembly");
        }

        public void Dispose()
        {
            // Cleanup errors from locked or protected files are swallowed, so a leftover temp
            // folder never fails a test.
            try { Directory.Delete(_dir, true); } catch (IOException) { } catch (UnauthorizedAccessException) { }
        }

        [Fact]
        public void BlacklistAndUnknownPrefixFindNoFactory()
        {
            Assert.Empty(new BLETransceiverDiscovery(_dir).AvailableFactories(new[] { "zenrovio.ble.zenvatec" }));
            Assert.Single(new BLETransceiverDiscovery(_dir).AvailableFactories(null));
            Assert.Throws<ArgumentOutOfRangeException>(() => new BLETransceiverDiscovery(_dir).CreateFactory("Missing"));
        }

        [Fact]
        public void CreateFactoryAfterAvailableFactoriesMatchesOnlyItsPrefix()
        {
            var discovery = new BLETransceiverDiscovery(_dir);
            Assert.Single(discovery.AvailableFactories(null));
            Assert.Throws<ArgumentOutOfRangeException>(() => discovery.CreateFactory("Missing"));
            Assert.IsType<ZenvaTecBLETransceiverFactory>(discovery.CreateFactory("ZenvaTec"));
        }
    }
}
