using Xunit;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Firmware;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Tests
{
    public class ExpectedIndicatorChecksumTests
    {
        [Fact]
        public void FirmwareWithoutAnOutputIndicatorsBlockHasNoExpectedIndicatorChecksum()
        {
            // The base platform holds only the front end and sample frequency blocks.
            FirmwareDefinition firmware = new FirmwareDefinitionFactory().CreateBasePlatform();

            Assert.Null(CommonAdjustmentFunctions.GetExpectedIndicatorChecksum(firmware));
        }
    }
}
