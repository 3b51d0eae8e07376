/*
 * Writes firmware upgrade path files under DataUnits in the SDK config folder and checks what
 * HIAProgrammingService reports for a given firmware version. WritePaths puts one FFUPaths
 * document into a platform's Current folder, and UpgradePath builds one source-to-target entry for
 * it. Each test writes the files it needs before it creates the service over a BLE programmer
 * handle and queries it. The first test covers every platform's file plus the discovery's
 * factories. The second varies product family and source version against one Tatra1 file.
 */
using System;
using System.IO;
using Xunit;
using Zenrovio.Hia.Audiology.CommunicationsBase.Hia;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.HardwareProgrammer;

namespace Zenrovio.Hia.Audiology.HAFFU.Tests
{
    public class HearingAidFirmwareUpgradeTests
    {
        /// <summary>
        /// The programmer handle string from which the service is built in both tests.
        /// </summary>
        private const string BleHandle = "Type=bleprogrammer,Name=Noahlink Wireless,comport=COM7,firmwareversion=3";
        private static readonly string DataUnits;

        static HearingAidFirmwareUpgradeTests()
        {
            // SDKAppSettings and the discovery cut "file:///" off the code base, which under Mono leaves a path relative to "/".
            Directory.SetCurrentDirectory("/");
            // A DataUnits folder beside the program is where the upgrade files are read from.
            DataUnits = Path.Combine(SDKAppSettings.ConfigPath, "DataUnits");
            // CreateDirectory does nothing when the folder already exists, so reruns succeed.
            Directory.CreateDirectory(DataUnits);
        }

        private static void WritePaths(string platformFolder, string fileName, string upgradePaths, string timings = "")
        {
            string folder = Path.Combine(DataUnits, platformFolder, "Current");
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, fileName),
                "<FFUPaths><UpgradePaths>" + upgradePaths + "</UpgradePaths><Timings>" + timings + "</Timings></FFUPaths>");
        }

        private static string UpgradePath(string source, string target, string inner = "")
        {
            return "<FWVersion><Versions ID=\"" + source + "\"/><FWValidUpgrade Version=\"" + target + "\">" + inner + "</FWValidUpgrade></FWVersion>";
        }

        [Fact]
        public void TheProgrammingServiceFindsTheUpgradeOfEachPlatformBesideItsOwnAssembly()
        {
            // Each platform's upgrade reads its own paths file, which names its own target version.
            var platforms = new[]
            {
                Tuple.Create("Roxo", new Version(1, 5, 0, 0), "FFU-Roxo", "FFUPaths.xml", "1.05"),
                Tuple.Create("Tatra1", new Version(1, 5, 1, 1), "FFU-Tatra1", "Tatra1FFUPaths.xml", "01.05.01.01"),
                Tuple.Create("Tatra2", new Version(2, 5, 1, 1), "FFU-Tatra2", "Tatra2FFUPaths.xml", "02.05.01.01"),
                Tuple.Create("Tatra3", new Version(3, 5, 1, 1), "FFU-Tatra3", "Tatra3FFUPaths.xml", "03.05.01.01"),
                Tuple.Create("Tatra4", new Version(4, 5, 1, 1), "FFU-Tatra4", "Tatra4FFUPaths.xml", "04.05.01.01"),
                Tuple.Create("Tatra5", new Version(5, 5, 1, 1), "FFU-Tatra5", "Tatra5FFUPaths.xml", "05.05.01.01"),
                Tuple.Create("Faraday1", new Version(6, 5, 1, 1), "FFU-Faraday1", "Faraday1FFUPaths.xml", "06.05.01.01"),
                Tuple.Create("Hopper1", new Version(7, 5, 1, 1), "FFU-Hopper1", "Hopper1FFUPaths.xml", "07.05.01.01"),
            };
            for (int i = 0; i < platforms.Length; i++)
            {
                var p = platforms[i];
                WritePaths(p.Item3, p.Item4, UpgradePath(p.Item5, p.Item2.Major + ".9." + i + ".0"));
            }

            var service = new HIAProgrammingService(BleHandle);
            for (int i = 0; i < platforms.Length; i++)
            {
                var p = platforms[i];
                // The default config carries no family set by this test, and the same flags are
                // passed for every platform.
                HAFirmwareFieldUpgradeInfo info = service.GetWirelessDiscoveryFFUInfo(p.Item2, new AudiologyInstrumentConfig(), true, false, CrosBiCrosDeviceType.HearingAidOnly);
                Assert.True(info.UpdateAvailable, p.Item1);
                Assert.Equal(new Version(p.Item2.Major, 9, i, 0), info.TargetVersionInfo);
                Assert.True(info.MustConnectUnsecured);
            }
            Assert.True(service.ValidHAFirmwareUpgradeOrchestrator());

            // The discovery itself, as Zenrovio.Hia.Audiology.CommunicationsBase.Hia builds it, holds one factory per platform and refuses others.
            var discovery = new HearingAidFirmwareUpgradeDiscovery();
            foreach (var p in platforms)
            {
                // Create(null) is enough to build the upgrade object. Its type name is the
                // platform name followed by HearingAidFirmwareUpgrade.
                Assert.Equal(p.Item1 + "HearingAidFirmwareUpgrade", discovery.CreateFactory(p.Item1).Create(null).GetType().Name);
            }
            // Tesla has no factory, and asking for one throws instead of returning null.
            Assert.Throws<ArgumentException>(() => discovery.CreateFactory("Tesla"));
        }

        [Fact]
        public void TheTatraUpgradeFileDecidesTargetProductsAndTimings()
        {
            // The first Product entry excludes family 12. The second, with no attributes, leaves
            // every other family in.
            const string family = "<Product ProductFamily=\"12\" Exclude=\"y\"/><Product/>";
            const string programmers = "<SupportedProgrammers Programmers=\"BLEProgrammer\"/>";
            WritePaths("FFU-Tatra1", "Tatra1FFUPaths.xml",
                UpgradePath("01.02.03.04", "1.8.0.0", family + programmers) +
                UpgradePath("01.02.03.05", "1.9.0.0", "<Product Exclude=\"all\"/>"),
                "<FWVersion Major=\"1\">" +
                "<Timing Type=\"BLEProgrammer\" Max=\"900\" Min=\"600\"/><Timing Type=\"HIPRO\" Max=\"300\" Min=\"200\"/>" +
                "</FWVersion>");
            var service = new HIAProgrammingService(BleHandle);
            // Family 7 is not excluded by the first path.
            var config = new AudiologyInstrumentConfig { ProductFamilyID = 7 };

            // A listed source version gets its target; only the supported programmer's timing is kept.
            HAFirmwareFieldUpgradeInfo info = service.GetWirelessDiscoveryFFUInfo(new Version(1, 2, 3, 4), config, false, false, CrosBiCrosDeviceType.HearingAidOnly);
            Assert.True(info.UpdateAvailable);
            Assert.False(info.UpdateRequired);
            Assert.Equal(new Version(1, 8, 0, 0), info.TargetVersionInfo);
            // Only the BLEProgrammer timing survives, as (Min, Max) = (600, 900). HIPRO is dropped
            // because the path's SupportedProgrammers names BLEProgrammer alone.
            Assert.Equal(Tuple.Create(600.0, 900.0), Assert.Single(info.UpgradeTimes).Value);

            // The excluded product family gets no update from the same path.
            config.ProductFamilyID = 12;
            // Family 12 matches the Exclude="y" entry, so the same source version now yields
            // nothing.
            info = service.GetWirelessDiscoveryFFUInfo(new Version(1, 2, 3, 4), config, false, false, CrosBiCrosDeviceType.HearingAidOnly);
            Assert.False(info.UpdateAvailable);

            // A path closed to every product, and a version the file does not list, give no update either.
            info = service.GetWirelessDiscoveryFFUInfo(new Version(1, 2, 3, 5), config, false, false, CrosBiCrosDeviceType.HearingAidOnly);
            Assert.False(info.UpdateAvailable);
            info = service.GetWirelessDiscoveryFFUInfo(new Version(1, 2, 3, 6), config, false, false, CrosBiCrosDeviceType.HearingAidOnly);
            Assert.False(info.UpdateAvailable);
            // With no matching path the target is null, not a zero version.
            Assert.Null(info.TargetVersionInfo);
        }
    }
}
