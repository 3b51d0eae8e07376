/*
 * Checks which firmware configurations a device's firmware configuration accepts. Firmware id,
 * platform id and platform version are varied through one helper.
 */
using Xunit;
using Zenrovio.Hia.Engineering.Firmware;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Tests
{
    public class HiaFirmwareConfigurationTests
    {
        // FirmwareConfig(firmwareID, fittingBreakingVersion, platformID, platformVersion)
        private static HiaFirmwareConfiguration Firmware(int firmwareId, int platformId, int platformVersion)
        {
            // The fitting breaking version is fixed at 1, so only the three varied numbers decide
            // the outcome.
            return new HiaFirmwareConfiguration(new FirmwareConfig(firmwareId, 1, platformId, platformVersion));
        }

        [Fact]
        public void APlatformFiveDeviceTakesALowerFirmwareOnlyFromItsOwnPlatform()
        {
            Assert.True(Firmware(4, 5, 1).IsCompatibleWith(Firmware(3, 5, 1)));
            // A lower firmware id is not enough on its own: the same firmware 3 is refused once it
            // comes from platform 3.
            Assert.False(Firmware(4, 5, 1).IsCompatibleWith(Firmware(3, 3, 1)));
        }

        [Fact]
        public void APlatformSixVersionOneDeviceTakesALowerFirmwareOnlyFromItsOwnPlatformAndVersion()
        {
            Assert.True(Firmware(5, 6, 1).IsCompatibleWith(Firmware(3, 6, 1)));
            Assert.False(Firmware(5, 6, 1).IsCompatibleWith(Firmware(3, 4, 1)));
            // For platform 6 version 1 the platform version must match as well, so version 2 is
            // refused even with a lower firmware id.
            Assert.False(Firmware(5, 6, 1).IsCompatibleWith(Firmware(3, 6, 2)));
        }
    }
}
