/*
 * Covers the USB wireless programmer with no device attached, and the ChannelMap that pairs
 * programmer channels with instrument addresses. Detection reports the SDK installed yet finds
 * nothing, and probing a named handle fails with the SDK's exception wrapped in
 * ProgrammerCommunicationException. The map holds one instrument handle per channel and finds a
 * channel by address or by handle. It frees channels on request and throws ProgrammerException for
 * a taken, free or unknown entry, or when no channel is left.
 */
using Xunit;
using Zenrovio.Hia.HardwareProgrammer.USBWirelessProgrammer;
using Zenrovio.WirelessProgrammerSDK;

namespace Zenrovio.Hia.HardwareProgrammer.Drivers.Tests
{
    public class UsbWirelessTests
    {
        [Fact]
        public void DetectionFindsNoUsbWirelessProgrammer()
        {
            var detector = new USBWirelessProgrammerDetector();
            var handle = new USBWirelessProgrammerHandle { DevicePath = "usb#vid_1#SN:1234#x", SerialNumber = "1234" };

            // Installed is true even though no programmer is plugged in.
            Assert.True(detector.IsProgrammerInstalled());
            Assert.Empty(detector.Detect());
            var ex = Assert.Throws<ProgrammerCommunicationException>(() => detector.Detect(handle));
            Assert.IsAssignableFrom<WirelessProgrammerSDKException>(ex.InnerException);

            var programmer = new USBWirelessProgrammer.USBWirelessProgrammer();
            // Configure accepts the handle; only Open goes to the device and fails.
            programmer.Configure(handle);
            Assert.Throws<ProgrammerNotRespondingException>(() => programmer.Open());
        }

        [Fact]
        public void ChannelMapHandsOutTheLowestFreeChannelAndFindsAidsByAddress()
        {
            var map = new ChannelMap();
            map.AssignChannel(ProgrammerChannel.Left, new WirelessInstrumentHandle(0x10));
            map.AssignChannel((ProgrammerChannel)2, new WirelessInstrumentHandle(0x20));

            // Left and channel 2 are taken, so the lowest free channel returned is Right.
            Assert.Equal(ProgrammerChannel.Right, map.GetAvailableChannel());
            // Lookup by raw address and lookup by handle give the same channel.
            Assert.Equal((ProgrammerChannel)2, map.GetChannel(0x20u));
            Assert.Equal((ProgrammerChannel)2, map.GetChannel(new WirelessInstrumentHandle(0x20)));
            // Left is already taken, and address 0x30 was never assigned.
            Assert.Throws<ProgrammerException>(() => map.AssignChannel(ProgrammerChannel.Left, new WirelessInstrumentHandle(0x30)));
            Assert.Throws<ProgrammerException>(() => map.GetChannel(0x30u));

            // Left and Right are freed, but channel 2 keeps 0x20; unassigning the now free Left
            // throws.
            map.ClearMapChannels(ProgrammerChannel.Left, ProgrammerChannel.Right);
            Assert.True(map.ChannelAvailable(ProgrammerChannel.Left));
            Assert.Throws<ProgrammerException>(() => map.UnAssignChannel(ProgrammerChannel.Left));
            // Fills every channel from 0 to 19 that is still free. Addresses start at 100, so none
            // repeats 0x20, which channel 2 keeps.
            for (ulong channel = 0; channel < 20; channel++)
            {
                if (map.ChannelAvailable((ProgrammerChannel)channel))
                    map.AssignChannel((ProgrammerChannel)channel, new WirelessInstrumentHandle((uint)channel + 100));
            }
            // With every channel from 0 to 19 held, no channel is available and the request
            // throws.
            Assert.Throws<ProgrammerException>(() => map.GetAvailableChannel());
        }
    }
}
