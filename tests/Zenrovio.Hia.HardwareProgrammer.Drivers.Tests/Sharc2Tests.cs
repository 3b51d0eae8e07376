/*
 * Checks the SHARC2 programmer with no device present. Open fails with the SDK's exception as the
 * inner cause and leaves no active protocol driver, while Configure and SetActiveChannel still
 * check the handle type and channel range.
 */
using System;
using Xunit;
using Zenrovio.Hia.HardwareProgrammer.Sharc2Programmer;

namespace Zenrovio.Hia.HardwareProgrammer.Drivers.Tests
{
    public class Sharc2Tests
    {
        [Fact]
        public void OpenFindsNoSharc2Programmer()
        {
            var programmer = new Sharc2Programmer.Sharc2Programmer();
            // Configure accepts a SHARC2 handle even though no such device exists.
            programmer.Configure(new Sharc2ProgrammerHandle { DevicePath = "usb#vid_1#SN:77#x", SerialNumber = "77" });

            var ex = Assert.Throws<ProgrammerNotRespondingException>(() => programmer.Open());
            Assert.IsAssignableFrom<Zenrovio.Sharc2SDK.Sharc2WirelessProgrammerSDKException>(ex.InnerException);
            Assert.Null(programmer.GetActiveProtocolDriver());
        }

        [Fact]
        public void RejectsForeignHandlesAndChannelsOutOfRange()
        {
            var programmer = new Sharc2Programmer.Sharc2Programmer();

            // A USB wireless handle is a different type and is rejected.
            Assert.Throws<ArgumentOutOfRangeException>(() => programmer.Configure(new USBWirelessProgrammer.USBWirelessProgrammerHandle()));
            // Channel 20 is out of range, while 19 is accepted and read back from ActiveChannel as
            // 19.
            Assert.Throws<ArgumentOutOfRangeException>(() => programmer.SetActiveChannel(20));
            programmer.SetActiveChannel(19);
            Assert.Equal(19UL, programmer.ActiveChannel);
        }
    }
}
