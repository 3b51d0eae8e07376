/*
 * Checks the wireless programmer's framing. A request is the command ID, payload size, login
 * handle and payload, each high byte first. A reply is parsed into its payload only when the
 * command matches, the result byte is zero and enough bytes are present.
 */
using System.IO;
using Xunit;
using Zenrovio.WirelessProgrammerSDK;
using Zenrovio.WirelessProgrammerSDK.Interop;

namespace Zenrovio.WirelessProgrammerSDK.Tests
{
    public class CommandFramingTests
    {
        [Fact]
        public void Request_CarriesCommandIdPayloadSizeLoginHandleAndPayload_MostSignificantByteFirst()
        {
            // The size 2 limits the payload to the first two bytes, so 0xEE is not sent.
            byte[] request = StarcomCommandRequestInfo.BuildCommand(0xF101, 0x11223344, 2, new byte[] { 0xAB, 0xCD, 0xEE });

            Assert.Equal(new byte[] { 0xF1, 0x01, 0x00, 0x02, 0x11, 0x22, 0x33, 0x44, 0xAB, 0xCD }, request);
            // With only a command ID, the request is the ID and a zero size: no login handle and
            // no payload.
            Assert.Equal(new byte[] { 0x01, 0x05, 0x00, 0x00 }, StarcomCommandRequestInfo.BuildCommand(0x0105));
        }

        [Fact]
        public void Response_PayloadIsTakenAfterTheResultByte_UpToTheDeclaredSize()
        {
            // Buffer larger than the reply, as read from the programmer.
            byte[] buffer = { 0x01, 0x0A, 0x00, 0x02, 0x00, 0x12, 0x34, 0x99, 0x99 };

            // Within the 7 counted bytes: command 01 0A, size 00 02, result 00, payload 12 34; the
            // trailing 99 99 are ignored.
            StarcomCommandResponseInfo response = StarcomCommandRequestInfo.ParseResponse(buffer, 7, 0x010A);

            Assert.Equal(2, response.PayloadSize);
            Assert.Equal(new byte[] { 0x12, 0x34 }, response.Payload);
            Assert.Equal(0x1234, HelperMethods.GetUInt16FromByteBuffer(response.Payload, 0));
        }

        [Fact]
        public void Response_ForAnotherCommand_FailedResult_OrCutShort_IsRejected()
        {
            // The first reply is for command 0x0100 instead of 0x010A, and the second has result
            // byte 1.
            byte[] otherCommand = { 0x01, 0x00, 0x00, 0x00, 0x00 };
            byte[] failed = { 0x01, 0x0A, 0x00, 0x00, 0x01 };
            // This reply declares 4 payload bytes, but only one fits within its length of 6.
            byte[] cutShort = { 0x01, 0x0A, 0x00, 0x04, 0x00, 0x12 };

            Assert.Throws<WirelessProgrammerSDKException>(() => StarcomCommandRequestInfo.ParseResponse(otherCommand, 5, 0x010A));
            Assert.Throws<WirelessProgrammerSDKException>(() => StarcomCommandRequestInfo.ParseResponse(failed, 5, 0x010A));
            // A short reply raises InvalidDataException, not the SDK exception used for the other
            // two.
            Assert.Throws<InvalidDataException>(() => StarcomCommandRequestInfo.ParseResponse(cutShort, 6, 0x010A));
        }
    }
}
