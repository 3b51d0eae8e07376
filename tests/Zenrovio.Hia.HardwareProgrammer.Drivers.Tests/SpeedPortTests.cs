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
            Assert.Throws<ProgrammerCommunicationException>(() => detector.Detect(handle));
        }

        [Fact]
        public void SsiFramesCommandsAndWrites()
        {
            var programmer = new RecordingProgrammer();
            var ssi = new SpeedPortProgrammerSSI(programmer);
            Assert.Throws<ProgrammerException>(() => ssi.SendCommand((int)SSI_Command.SSI_Status));
            ssi.Initialize();

            ssi.SendCommand((int)SSI_Command.SSI_SendFirmwareVersion);
            ssi.SendCommand(0x45);
            ssi.SendCommand(0x3F);
            ssi.Write(0x0110, 2, 1, new byte[] { 9, 0xAA, 0xBB });

            Assert.Equal(new byte[] { 0x0B }, programmer.Sent[0]);
            Assert.Equal(new byte[] { 0x45 }, programmer.Sent[1]);
            Assert.Equal(new byte[] { 0x00 }, programmer.Sent[2]);
            Assert.Equal(new byte[] { programmer.Sent[3][0], 0x01, 0x10, 0xAA, 0xBB }, programmer.Sent[3]);
        }
    }
}
