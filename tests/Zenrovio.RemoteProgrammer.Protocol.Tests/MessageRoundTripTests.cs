/*
 * Serializes protocol messages to bytes and parses them back, checking that values, nested and
 * repeated fields, unknown fields and stored errors survive, and that the bytes follow the
 * standard protocol buffer wire format. The generated builders and ParseFrom from the
 * Google.ProtocolBuffers runtime do the work, and the status-reply types add their own setters and
 * lookups on top. Each test builds a message, takes ToByteArray, parses that and compares.
 */
using System;
using System.Collections.Generic;
using Google.ProtocolBuffers;
using Zenrovio.RemoteProgrammer.Protocol.Messages;
using Xunit;

namespace Zenrovio.RemoteProgrammer.Protocol.Tests
{
    public class MessageRoundTripTests
    {
        [Fact]
        public void RequestSurvivesBytesAndBack()
        {
            byte[] reqData = { 1, 2, 3, 250 };
            // The channel 0x1_0000_0001 needs more than 32 bits, so it only comes back equal if
            // the field carries a full 64-bit value.
            var sent = WriteWithStatusParams_ChannelOptimizations.Create(7, 0x1_0000_0001UL, 0x40, 4, 0, reqData, 2, 64);

            var got = WriteWithStatusParams_ChannelOptimizations.ParseFrom(sent.ToByteArray());

            Assert.Equal(7, got.DeviceAddress);
            Assert.Equal(0x1_0000_0001UL, got.Channel);
            Assert.Equal(0x40, got.WriteWithStatusParams.WriteAddress);
            Assert.Equal(reqData, got.WriteWithStatusParams.ReqData.ToByteArray());
            Assert.Equal(64, got.WriteWithStatusParams.OutputBufferSize);
            // SerializedSize of the sent message must equal the length actually written for the
            // parsed copy, so the size calculation and the writer agree.
            Assert.Equal(sent.SerializedSize, got.ToByteArray().Length);
        }

        [Fact]
        public void NestedAndRepeatedFieldsRoundTrip()
        {
            var server = ProgrammingServer.CreateBuilder().SetName("north").SetAddress("tcp://h:1").Build();
            var location = LocationInfo.CreateBuilder().SetLocationCode("L1").SetLocationName("Clinic").SetProtocolVersion("2")
                .SetProgrammingServer(server)
                .AddPingTimes(ProgrammingServerPingTime.CreateBuilder().SetProgrammingServer(server).SetPingTime(12.5))
                .Build();
            // Adding the same location twice keeps both entries, because a repeated field does not
            // drop duplicates.
            var response = GetLocationInfoResponse.CreateBuilder().AddLocationInfos(location).AddLocationInfos(location).Build();

            var got = GetLocationInfoResponse.ParseFrom(response.ToByteArray());

            Assert.Equal(2, got.LocationInfosCount);
            Assert.Equal("tcp://h:1", got.LocationInfosList[1].ProgrammingServer.Address);
            Assert.Equal(12.5, got.LocationInfosList[0].GetPingTimes(0).PingTime);
            // A request built from a list of codes keeps them, in order, through the round trip.
            Assert.Equal(new[] { "A", "B" }, GetLocationInfoRequest.ParseFrom(GetLocationInfoRequest.Create(new List<string> { "A", "B" }).ToByteArray()).LocationCodesList);
        }

        [Fact]
        public void WireBytesFollowTheProtobufEncoding()
        {
            // Field 1 = 300 (varint AC 02), 2 = 1, 3 = 0, 4 = -1 (ten-byte sign-extended varint).
            byte[] bytes = ReadParams.Create(300, 1, 0, -1).ToByteArray();

            // Each tag byte is the field number shifted left three bits with wire type 0 (varint):
            // 0x08, 0x10, 0x18 and 0x20 for fields 1 to 4.
            Assert.Equal(new byte[] { 0x08, 0xAC, 0x02, 0x10, 0x01, 0x18, 0x00, 0x20, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0x01 }, bytes);
            // Parsing the ten-byte varint cuts it back to 32 bits, giving -1 again.
            Assert.Equal(-1, ReadParams.ParseFrom(bytes).OutputBufferSize);
        }

        [Fact]
        public void MissingRequiredFieldsAreRejected()
        {
            // Build checks required fields: setting only Address leaves the others unset, so it
            // throws instead of returning a partial message.
            Assert.Throws<UninitializedMessageException>(() => ReadParams.CreateBuilder().SetAddress(1).Build());
            // Only field 1 on the wire: Length, DestOffset and OutputBufferSize are absent.
            Assert.Throws<InvalidProtocolBufferException>(() => ReadParams.ParseFrom(new byte[] { 0x08, 0x01 }));
            // 0xFF has its continuation bit set but no byte follows, so the varint is cut short
            // and parsing fails.
            Assert.Throws<InvalidProtocolBufferException>(() => ReadParams.ParseFrom(new byte[] { 0x08, 0xFF }));
        }

        [Fact]
        public void UnknownFieldsAndUnknownEnumNumbersAreKept()
        {
            // response = Denied (2), channel name "x", then field 7 = 5, which the message does not define.
            byte[] bytes = { 0x08, 0x02, 0x12, 0x01, (byte)'x', 0x38, 0x05 };
            // 0x12 is field 2 as a length-delimited value of one byte, and 0x38 is field 7 as a
            // varint.
            var got = InitiateProgrammingSessionResponse.ParseFrom(ByteString.CopyFrom(bytes));
            Assert.Equal(ResponseType.Denied, got.Response);
            // Re-serializing gives the same seven bytes, so the unknown field 7 is held and
            // written back after the known fields.
            Assert.Equal(bytes, got.ToByteArray());

            // An enum number outside ResponseType leaves Response unset, so the required field is missing.
            Assert.Throws<InvalidProtocolBufferException>(() => InitiateProgrammingSessionResponse.ParseFrom(ByteString.CopyFrom(new byte[] { 0x08, 0x09 })));
        }

        [Fact]
        public void ErrorsTravelInsideStatusReplies()
        {
            // This status type is created with new and changed through setters rather than a
            // builder, and is then handed to the builder below.
            var status = new GetConnectionStatusResponse_ConnectionOptimizations();
            status.SetProgrammerConnected(true);
            status.SetInstrumentConnected(1, true);
            // An instrument can be given an exception instead of a flag; its type and message
            // travel in the reply.
            status.SetInstrumentConnected(2, new InvalidOperationException("no link"));
            var levels = WirelessChannelLevelResponse.CreateBuilder().SetSignalLevel(40).SetNoiseLevel(3).SetBatteryLevel(1.2)
                .SetBatteryPercent(80).SetWirelessChannel(5).SetAlternateChannelId(6).SetBestDiscChannelId(7).SetLastTimeHeardFrom(8).SetAntenna(1).Build();
            // Channel 2 carries a TimeoutException in place of levels, and reading that channel
            // later rethrows it.
            var wireless = GetConnectionStatusResponse_WirelessOptimizations.CreateBuilder()
                .SetGetConnectionStatusResponse(status)
                .AddWirelessChannelLevels(WirelessChannelLevel.Create(1, levels))
                .AddWirelessChannelLevels(WirelessChannelLevel.Create(2, new TimeoutException("silent")))
                .Build();

            var got = GetConnectionStatusResponse_WirelessOptimizations.ParseFrom(wireless.ToByteArray());

            Assert.True(got.GetConnectionStatusResponse.IsProgrammerConnected());
            Assert.True(got.GetConnectionStatusResponse.IsInstrumentConnected(1));
            // Instrument 3 was never set, and it reads as not connected rather than throwing.
            Assert.False(got.GetConnectionStatusResponse.IsInstrumentConnected(3));
            // Reading instrument 2 rethrows the stored error with its message intact.
            Assert.Equal("no link", Assert.Throws<InvalidOperationException>(() => got.GetConnectionStatusResponse.IsInstrumentConnected(2)).Message);
            // With false as the second argument, the failed instrument reads as not connected
            // instead of throwing.
            Assert.False(got.GetConnectionStatusResponse.IsInstrumentConnected(2, false));
            Assert.Equal(40, got.GetWirelessChannelLevel(1).SignalLevel);
            Assert.Throws<TimeoutException>(() => got.GetWirelessChannelLevel(2));
            // A channel number absent from the reply raises KeyNotFoundException, which is
            // distinct from the stored error of channel 2.
            Assert.Throws<KeyNotFoundException>(() => got.GetWirelessChannelLevel(9));
        }

        /// <summary>
        /// Reading SerializedSize before a further change must not leave a stale size behind: the
        /// instrument set afterwards still has to reach the wire when the status is nested.
        /// </summary>
        [Fact]
        public void StatusChangedAfterItsSizeWasTakenTravelsWhole()
        {
            var status = new GetConnectionStatusResponse_ConnectionOptimizations();
            status.SetProgrammerConnected(true);
            // The size is taken here while only the programmer flag is set.
            Assert.True(status.SerializedSize > 0);
            status.SetInstrumentConnected(1, true);
            var wireless = GetConnectionStatusResponse_WirelessOptimizations.CreateBuilder()
                .SetGetConnectionStatusResponse(status)
                .Build();

            var got = GetConnectionStatusResponse_WirelessOptimizations.ParseFrom(wireless.ToByteArray());

            Assert.True(got.GetConnectionStatusResponse.IsProgrammerConnected());
            Assert.True(got.GetConnectionStatusResponse.IsInstrumentConnected(1));
        }
    }
}
