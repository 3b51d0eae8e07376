/*
 * Checks the SpeedPort detector with no device attached.
 */
using Xunit;
using Zenrovio.Hia.HardwareProgrammer.SpeedPortProgrammer;

namespace Zenrovio.Hia.HardwareProgrammer.Drivers.Tests
{
    public class SpeedPortTests
    {
        [Fact]
        public void DetectionFindsNoSpeedPort()
        {
            var detector = new SpeedPortProgrammerDetector();
            var handle = new SpeedPortProgrammerHandle { DevicePath = @"usb#vid_1#SP-1#x" };

            Assert.Empty(detector.Detect());
            // Searching all devices yields an empty list, but probing one given handle throws
            // ProgrammerCommunicationException instead of returning false.
            Assert.Throws<ProgrammerCommunicationException>(() => detector.Detect(handle));
        }
    }
}
