/*
 * Checks the wired programmer's byte framing: the request layouts built by the BuildCommand
 * overloads, and how CommandResponseInfo takes the command ID, result, status flag and payload
 * from a reply. It also checks the mapping from result codes to exception types, and that a
 * command sent for a login handle nobody holds is refused.
 */
using System;
using System.Collections;
using System.IO;
using Xunit;

namespace Zenrovio.SpeedPortProgrammerSDK.Tests
{
    public class RequestFramingTests
    {
        [Fact]
        public void BuildsARequestAndParsesTheReplyPayload()
        {
            // The command ID 0x0124 is written low byte first (24 01), while 0x1234, 0x0056 and
            // the size 3 follow high byte first, then the three payload bytes.
            byte[] request = CommandRequestInfo.BuildCommand(0x0124, 0x1234, 0x0056, 3, new byte[] { 0xA1, 0xB2, 0xC3 });
            Assert.Equal(new byte[] { 0x24, 0x01, 0x12, 0x34, 0x00, 0x56, 0x00, 0x03, 0xA1, 0xB2, 0xC3 }, request);

            // Only the first 4 of the 6 bytes count: command 0x12, result 0 (success), then
            // payload 01 2C.
            var reply = new CommandResponseInfo(new byte[] { 0x12, 0x00, 0x01, 0x2C, 0x00, 0x00 }, 4);
            Assert.Equal(0x12, reply.CommandID);
            Assert.Equal(CommandResult.USB_CMD_SUCCESS, reply.Result);
            Assert.True(reply.StatusByte);
            Assert.Equal(new byte[] { 0x01, 0x2C }, reply.Payload);
            // The payload is read high byte first: 0x01 * 256 + 0x2C = 300.
            Assert.Equal(300, CommandRequestInfo.GetUInt16FromByteBuffer(reply.Payload, 0));
        }

        [Fact]
        public void EachLayoutPlacesSizeChannelAndPayloadAtItsOwnOffsets()
        {
            // reserved byte at 6 moves the size to 7..8 and the payload to 9
            Assert.Equal(new byte[] { 0x02, 0x00, 0x00, 0x07, 0x00, 0x10, 0xEE, 0x00, 0x02, 0x55, 0x66 },
                CommandRequestInfo.BuildCommand(2, 7, (ushort)0x10, (byte)0xEE, (ushort)2, new byte[] { 0x55, 0x66 }));
            // slave-address layout: size at 5..6, channel at 7, payload from 8; a read sends only the header
            Assert.Equal(new byte[] { 0x31, 0x00, 0x00, 0x07, 0xA0, 0x00, 0x01, 0x02, 0x99 },
                CommandRequestInfo.BuildCommand(0x31, 7, (byte)0xA0, (ushort)1, (byte)2, new byte[] { 0x99 }));
            // A read with size 256 writes the size as 01 00 and, with a null payload, sends only
            // the eight header bytes.
            Assert.Equal(new byte[] { 0x30, 0x00, 0x00, 0x07, 0xA0, 0x01, 0x00, 0x01 },
                CommandRequestInfo.BuildCommand(0x30, 7, (byte)0xA0, (ushort)256, (byte)1, null));
        }

        [Fact]
        public void StatusByteIsReadAtTheIndexListedForTheCommand()
        {
            // For each command the status flag comes from its own byte index, so the same bytes
            // can give different flags; for command 21 a set byte at index 2 does not count.
            Assert.False(new CommandResponseInfo(new byte[] { 20, 0, 0, 0, 1 }, 5).StatusByte);
            Assert.True(new CommandResponseInfo(new byte[] { 20, 0, 1, 1, 0 }, 5).StatusByte);
            Assert.False(new CommandResponseInfo(new byte[] { 21, 0, 1, 0, 0 }, 5).StatusByte);
            Assert.True(new CommandResponseInfo(new byte[] { 22, 0, 1, 1, 1 }, 5).StatusByte);
        }

        [Fact]
        public void ResultCodesMapToTheirExceptions()
        {
            var reply = new CommandResponseInfo(new byte[] { 0x31, 0 }, 2);
            // 0xB and 0x10 each map to their own exception types.
            Assert.IsType<InvalidPasswordException>(reply.CreateException(0xB, "Test"));
            Assert.IsType<I2CInvalidSlaveAddressException>(reply.CreateException(0x10, "Test"));
            // 0xD has no exception of its own, so it becomes the general exception, which keeps
            // the raw code.
            var unknown = Assert.IsType<ProgrammerCommunicationException>(reply.CreateException(0xD, "Test"));
            Assert.Equal(0xD, unknown.ProgrammerCommunicationError);
        }

        [Fact]
        public void ACommandForALoginHandleNoProgrammerHoldsIsRefusedWithThatHandle()
        {
            // Handle 42 was never returned by a login, so Ping throws a ProgrammerException whose
            // inner LoginHandleException names 42.
            IProgrammer programmer = SpeedPortProgrammer.Instance;

            var ping = Assert.Throws<ProgrammerException>(() => programmer.Ping(42));
            Assert.Equal(42u, Assert.IsType<LoginHandleException>(ping.InnerException).LoginHandle);
        }
    }
}
