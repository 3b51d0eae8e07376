/*
 * Checks the NOAHlink programmer, its detector and its I2C2 controller with no NOAHlink present.
 * Detection finds nothing, and Open fails with the driver's message stored under HIMSAError. The
 * controller still computes buffer sizes but refuses I/O on a programmer that was never opened.
 */
using System;
using Xunit;
using Zenrovio.Hia.HardwareProgrammer.NoahLink;

namespace Zenrovio.Hia.HardwareProgrammer.Drivers.Tests
{
    public class NoahLinkTests
    {
        [Fact]
        public void DetectionFindsNoNoahLink()
        {
            var detector = new NoahLinkProgrammerDetector();
            var handle = new NoahLinkProgrammerHandle { SerialNumber = "NL-1" };

            Assert.Empty(detector.Detect());
            Assert.False(detector.Detect(handle));
        }

        [Fact]
        public void OpenWithoutNoahLinkReportsTheDriverErrorAndStaysClosed()
        {
            var programmer = new NoahLinkProgrammer();
            // Configure accepts a NOAHlink handle with no device attached.
            programmer.Configure(new NoahLinkProgrammerHandle { Name = "NOAHlink", SerialNumber = "NL-1", ComPort = "00:11" });

            var ex = Assert.Throws<ProgrammerNotRespondingException>(() => programmer.Open());
            Assert.Equal("No NOAHlink is connected.", ex.AdditionalInformation["HIMSAError"]);
            // The connection check also throws rather than returning false.
            Assert.Throws<ProgrammerNotRespondingException>(() => programmer.IsProgrammerConnected());
            // A handle of another programmer type is rejected even after a valid one was set.
            Assert.Throws<ArgumentOutOfRangeException>(() => programmer.Configure(new ProgrammerHandle(ProgrammerType.RemoteProgrammer)));
        }

        [Fact]
        public void ControllerSizesBuffersInThreeByteWordsAndRefusesIoBeforeLogin()
        {
            var controller = new NoahLinkI2C2Controller(new NoahLinkProgrammer());

            // Byte counts round up to whole three-byte words: 3 bytes is 1 word, and 10 bytes is 4
            // (3+3+3+1).
            Assert.Equal(1, controller.NOAHlinkNumberOfWords(3));
            Assert.Equal(4, controller.NOAHlinkNumberOfWords(10));
            // The controller wraps a programmer that was never opened, so Write throws with the
            // not-open message.
            var ex = Assert.Throws<ProgrammerException>(() => controller.Write(0, 1, new byte[] { 1 }));
            Assert.Equal("Programmer is not open.", ex.Message);
        }
    }
}
