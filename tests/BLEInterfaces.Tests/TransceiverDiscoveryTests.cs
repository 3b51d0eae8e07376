using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using BLEInterfaces;
using Xunit;

namespace BLEInterfaces.Tests
{
    public class TransceiverDiscoveryTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "BLEInterfacesTests_" + Guid.NewGuid().ToString("N"));

        public TransceiverDiscoveryTests()
        {
            // This test assembly holds a transceiver and its factory, so a copy named like a
            // transceiver plug-in is found; a file that is no assembly sits in a subfolder.
            Directory.CreateDirectory(Path.Combine(_dir, "sub"));
            File.Copy(typeof(FakeBLETransceiverFactory).Assembly.Location, Path.Combine(_dir, "Zenrovio.BLE.Fake.dll"));
            File.WriteAllText(Path.Combine(_dir, "sub", "Zenrovio.BLE.Broken.dll"), "not an assembly");
        }

        public void Dispose()
        {
            try { Directory.Delete(_dir, true); } catch (IOException) { } catch (UnauthorizedAccessException) { }
        }

        [Fact]
        public void DiscoveredFactoryCreatesTransceiverThatScans()
        {
            var factory = new BLETransceiverDiscovery(_dir).CreateFactory("Fake");
            Assert.Equal(nameof(FakeBLETransceiverFactory), factory.GetType().Name);

            var info = factory.GetConnectedTransceivers().Single();
            var transceiver = factory.Create(info);
            Assert.Same(info, transceiver.BLETransceiverInfo);

#pragma warning disable 618
            var found = transceiver.DiscoverDevices(true, 500, false, new List<string> { "00A1B2C3D4E5" });
#pragma warning restore 618
            var settings = (BleScanSettings)transceiver.GetType().GetProperty("LastScanSettings").GetValue(transceiver);
            Assert.True(settings.PerformRssiFiltering && settings.IncludeOnlyZenrovioDevices);
            Assert.Equal(500, settings.ScanDurationInMilliseconds);
            Assert.Equal(new BLEAddress("00A1B2C3D4E5", true), found.Single().Address);
            Assert.Equal(-50, found.Single().SignalStrength);
            Assert.NotNull(found.Single().ExtraData);
        }

        [Fact]
        public void BlacklistAndUnknownPrefixFindNoFactory()
        {
            Assert.Empty(new BLETransceiverDiscovery(_dir).AvailableFactories(new[] { "bleinterfaces.tests" }));
            Assert.Single(new BLETransceiverDiscovery(_dir).AvailableFactories(null));
            Assert.Throws<ArgumentOutOfRangeException>(() => new BLETransceiverDiscovery(_dir).CreateFactory("Missing"));
        }
    }

    public class FakeBLETransceiverFactory : BLETransceiverFactory
    {
        public override List<BLETransceiverInfo> GetConnectedTransceivers()
        {
            return new List<BLETransceiverInfo> { new BLETransceiverInfo("COM3", "Fake", "1", BLETransceiverType.Unknown) };
        }

        public override BLETransceiver Create(BLETransceiverInfo info)
        {
            return new FakeBLETransceiver(info);
        }
    }

    public class FakeBLETransceiver : BLETransceiver
    {
        public FakeBLETransceiver(BLETransceiverInfo info) : base(info, new BleScanSettings()) { }

        public BleScanSettings LastScanSettings { get; private set; }
        public override BleScanSettings DefaultBleScanSettings { get; set; }

        public override IEnumerable<IBleDiscoveryInfo> ScanForDevices(BleScanSettings bleScanSettingsOverride = null)
        {
            LastScanSettings = bleScanSettingsOverride;
            return bleScanSettingsOverride.DeviceMacAddressFilter.Select(a => new FakeDiscoveryInfo(new BLEAddress(a, true)));
        }

        public override bool IsOpen() => false;
        public override void Open(CancellationToken cancellationToken = default(CancellationToken)) { }
        public override void Close() { }
        public override bool IsConnected() => false;
        public override Version GetFirmwareVersion() => null;
        public override int GetMaxAllowedConnections() => 0;
        public override void SetRSSIFilterValue(int rssiFilterValue) { }
        public override BLEAidConnection StartConnection(BLEAddress address, BLEConnectionSettings connectionSettings, bool autoRecoveryEnabled, bool needsSecurity = true, bool connectForDiscovery = false, Side side = Side.Left) => null;
        public override void StopConnection(BLEAidConnection connection) { }
        public override void SetTxPower(short powerLevel) { }
        public override byte[] SendData(byte[] data) => data;
    }

    public class FakeDiscoveryInfo : IBleDiscoveryInfo
    {
        public FakeDiscoveryInfo(BLEAddress address) { Address = address; }
        public BLEAddress Address { get; }
        public double SignalStrength => -50;
        public System.Collections.ObjectModel.ReadOnlyCollection<ISingleAdvertisementData> Advertisements => null;
    }
}
