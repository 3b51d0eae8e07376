/*
 * Checks the Starcom framing helpers through their public results. Requests are built as command,
 * size, handle and payload, with multi-byte fields high byte first, and replies are parsed back
 * into command, result and payload. Further tests pin the byte layout of addressed and fixed-size
 * frames, the bit packing of channel and hardware revision values, the mapping from reply result
 * bytes to exception types, and how the wireless programmer answers a ping for handle 42.
 */
using System;
using Xunit;
using Zenrovio.Sharc2SDK.Interop;

namespace Zenrovio.Sharc2SDK.Tests
{
    public class StarcomFramingTests
    {
        [Fact]
        public void BuildsARequestAndParsesTheReply()
        {
            // login handle request: command, payload size, handle, payload, all high byte first
            byte[] request = StarcomCommandRequestInfo.BuildCommand(0x1004, 0x11223344, 2, new byte[] { 0x00, 0x17, 0xEE });
            // The size argument 2 limits the copy, so the third payload byte, 0xEE, is left out of
            // the frame.
            Assert.Equal(new byte[] { 0x10, 0x04, 0x00, 0x02, 0x11, 0x22, 0x33, 0x44, 0x00, 0x17 }, request);

            // reply: command, payload size, result byte, payload
            var reply = new StarcomCommandResponseInfo(new byte[] { 0x10, 0x04, 0x00, 0x04, 0x00, 0x00, 0x00, 0x01, 0x2C, 0xFF }, 9);
            Assert.Equal(0x1004, reply.CommandID);
            Assert.Equal(CommandResult.USB_CMD_SUCCESS, reply.Result);
            // The declared size 4 takes bytes 5..8 (00 00 01 2C), which read high byte first as
            // 300; the length 9 keeps the trailing 0xFF out.
            Assert.Equal(300u, HelperMethods.GetUInt32FromByteBuffer(reply.Payload, 0));

            // a reply shorter than its declared size carries no payload
            Assert.Null(new StarcomCommandResponseInfo(new byte[] { 0x10, 0x04, 0x00, 0x04, 0x00, 0x01, 0x02 }, 7).Payload);
        }

        [Fact]
        public void AOneByteReplyFallsBackToTheDefaultCommandID()
        {
            var reply = new StarcomCommandResponseInfo(new byte[] { 0x10 });
            // One byte cannot hold the two-byte command, so the parser keeps its defaults.
            Assert.Equal(UInt16.MaxValue, reply.CommandID);
            Assert.Equal(CommandResult.USB_CMD_FAILURE, reply.Result);
        }

        [Fact]
        public void AddressedRequestsPlaceTimeoutAndProtocolByOverload()
        {
            // The casts on 1000 and 5 choose between two overloads with the same parameter types
            // in a different order. In both frames the address 0x123456 fills bytes 8..11, 0x09
            // follows the timeout and protocol, and the payload comes last.
            byte[] payload = { 0xAB };
            // Timeout before ProtocolInfo: protocol at 12, timeout at 13..14
            Assert.Equal(new byte[] { 0x11, 0x01, 0x00, 0x01, 0, 0, 0, 7, 0x00, 0x12, 0x34, 0x56, 0x05, 0x03, 0xE8, 0x09, 0xAB },
                StarcomCommandRequestInfo.BuildCommand(0x1101, 7, 0x123456, (ushort)1000, (byte)5, (byte)9, 1, payload));
            // ProtocolInfo before Timeout: timeout at 12..13, protocol at 14
            Assert.Equal(new byte[] { 0x11, 0x01, 0x00, 0x01, 0, 0, 0, 7, 0x00, 0x12, 0x34, 0x56, 0x03, 0xE8, 0x05, 0x09, 0xAB },
                StarcomCommandRequestInfo.BuildCommand(0x1101, 7, 0x123456, (byte)5, (ushort)1000, (byte)9, 1, payload));
            // attempts/antenna frame: fixed 17 bytes, size field zero, timeout last
            Assert.Equal(new byte[] { 0x12, 0x04, 0, 0, 0, 0, 0, 7, 0xFF, 0xFF, 0xFF, 0xFF, 3, 1, 0, 0x01, 0xF4 },
                StarcomCommandRequestInfo.BuildCommand(0x1204, 7, 0xFFFFFFFF, 500, 3, 1));
        }

        [Fact]
        public void ChannelAndHardwareRevisionFieldsPackIntoTheirBits()
        {
            var channel = new ChannelID(SIDE_BAND.Lower, 1, 5);
            // The sideband sets the top bit, SAW 1 adds 0x0800 and channel 5 fills the low bits,
            // giving 0x8805.
            Assert.Equal(0x8805, channel.ChannelIDValue);
            var parsed = new ChannelID(0x3810);
            // 0x3810 has the top bit clear, which reads as Upper, bits 11..14 give 0111 (SAW 7),
            // and the low byte gives channel 0x10.
            Assert.Equal(SIDE_BAND.Upper, parsed.SideBand);
            Assert.Equal(7, parsed.SAW_ID);
            Assert.Equal(0x10, parsed.ChannelNumber);

            var revision = new HWMinorRevision(0xA, 0x5, 0x3, 0x1234);
            // The first three fields fill the top three nibbles, and 0x1234 fills the low 16 bits.
            Assert.Equal(0xA5301234u, revision.HW_Minor_Revision);
            Assert.Equal(0x3, new HWMinorRevision(0xA5301234u).SURF_Crystal_ID);
        }

        [Fact]
        public void ResultCodesMapToTheirExceptions()
        {
            using (var programmer = new USBProgrammer(@"\\?\usb#vid_0000&pid_0000#SN:42"))
            {
                // NotLoggedInException reports the login handle set here.
                programmer.SetLoginHandle(42);
                Exception Fail(byte result, params byte[] payload)
                {
                    // Bytes 0..1 hold command 0x1203, byte 3 holds the payload length and byte 4
                    // holds the result code.
                    byte[] frame = new byte[5 + payload.Length];
                    frame[0] = 0x12; frame[1] = 0x03; frame[3] = (byte)payload.Length; frame[4] = result;
                    payload.CopyTo(frame, 5);
                    return Record.Exception(() => StarcomCommandRequestInfo.CreateException(new StarcomCommandResponseInfo(frame, (uint)frame.Length), programmer));
                }

                Assert.Equal(42u, Assert.IsType<NotLoggedInException>(Fail(2)).LoginHandle);
                Assert.Equal(0x1203u, Assert.IsType<ImproperCommandException>(Fail(8)).CommandID);
                Assert.Equal(0x3Fu, Assert.IsType<RadioTuneFailException>(Fail(11, 0x3F)).ErrorCode);
                // Result 99 becomes a ProgrammerCommunicationException that carries the raw code.
                Assert.Equal(99, Assert.IsType<ProgrammerCommunicationException>(Fail(99)).ProgrammerCommunicationError);
            }
        }

        [Fact]
        public void ACommandForALoginHandleNoProgrammerHoldsIsRefusedWithThatHandle()
        {
            ISharc2Programmer programmer = Sharc2WirelessProgrammer.Instance;

            var ping = Assert.Throws<ProgrammerException>(() => programmer.Ping(42));
            Assert.Equal(42u, Assert.IsType<LoginHandleException>(ping.InnerException).LoginHandle);
        }
    }
}
