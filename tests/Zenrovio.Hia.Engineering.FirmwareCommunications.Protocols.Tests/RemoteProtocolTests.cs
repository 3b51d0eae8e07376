/*
 * Tests the remote programmer path, in which a client channel forwards protocol calls through a
 * relay to a host that answers them. Each test opens a HostChannel and a ClientChannel with a
 * shared name on the RelayServer address from the class fixture. It attaches a MessageReceived
 * handler that plays the host, and waits for the host before sending. RunMultipartHost scripts the
 * chunked exchange used for large requests and replies. The other tests cover a read through
 * RemoteableFirmwareProtocolAdapter and the length-prefixed value encoding that both sides use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Xunit;
using Zenrovio.Framework.Serialization;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.FirmwareCommunications;
using Zenrovio.Hia.Engineering.Firmware.Data;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;
using Zenrovio.Hia.Engineering.FirmwareCommunications.Remote;
using Zenrovio.Hia.Engineering.FirmwareCommunications.Tatra1;
using Zenrovio.Hia.HardwareProgrammer;
using Zenrovio.Rpc;
using Zenrovio.Rpc.Tests;

public class RemoteProtocolTests : IClassFixture<RelayServer>
{
    private readonly string _address;

    public RemoteProtocolTests(RelayServer server)
    {
        _address = server.Address;
    }

    // A remote programmer host that records the requests it gets and answers in parts.
    private static List<string> RunMultipartHost(HostChannel host, Queue<byte[]> replyParts, byte[] replyHeader)
    {
        // This list is returned at once and filled by the handler as messages arrive, so callers
        // read it after their sends return.
        var sent = new List<string>();
        bool announced = false;
        host.MessageReceived += (s, e) =>
        {
            switch (e.Operation)
            {
                case "MultipartDispatcher_Begin":
                    // The header holds the operation name and then three sizes. For the 2500-byte
                    // request sent in parts of 1000 these are 2500, 1000 and 3.
                    CodedInputStream header = CodedInputStream.CreateInstance(e.Data);
                    string operation = Encoding.UTF8.GetString(header.ReadBytes());
                    int[] sizes = Enumerable.Range(0, 3).Select(i => BitConverter.ToInt32(header.ReadBytes(), 0)).ToArray();
                    sent.Add(operation + " " + string.Join("/", sizes));
                    break;
                case "MultipartDispatcher":
                    // Each part is recorded by its length and first byte. Request byte i is i /
                    // 10, so parts that start at offsets 0, 1000 and 2000 begin with 0, 100 and
                    // 200.
                    sent.Add("part " + e.Data.Length + " from " + e.Data[0]);
                    break;
                case "MultipartDispatcher_ResponseAvailable":
                    // Not ready at the first poll.
                    e.Respond(announced ? replyHeader : new byte[0]);
                    announced = true;
                    // The handler has already responded here, so it skips the empty
                    // acknowledgement at the end.
                    return;
                case "MultipartDispatcher_GetResponse":
                    // Reply parts are handed back in queue order, so the client must ask no more
                    // times than parts were queued.
                    e.Respond(replyParts.Dequeue());
                    return;
                default:
                    // Ordinary calls such as "Small" and MultipartDispatcher_BeginResponse are
                    // recorded by their operation name.
                    sent.Add(e.Operation);
                    break;
            }
            // Recorded messages get an empty body, which is why the "Small" call returns an empty
            // array.
            e.Respond(new byte[0]);
        };
        host.Start();
        return sent;
    }

    [Fact]
    public void LargeRequestGoesToTheHostInPartsAndTheReplyIsJoined()
    {
        byte[] request = Enumerable.Range(0, 2500).Select(i => (byte)(i / 10)).ToArray();
        byte[] reply = Enumerable.Range(0, 1500).Select(i => (byte)(i % 251)).ToArray();
        var parts = new Queue<byte[]>(new[] { reply.Take(1000).ToArray(), reply.Skip(1000).ToArray() });

        using (var host = new HostChannel(_address, "RemoteProgrammerA"))
        using (var client = new ClientChannel(_address, "RemoteProgrammerA"))
        {
            // The reply header announces 1500 bytes in parts of 1000, making 2 parts. This matches
            // the queued parts of 1000 and 500 bytes, which must join back into the reply byte for
            // byte.
            List<string> sent = RunMultipartHost(host, parts, SerializationExtensions.Serialize(1500, 1000, 2));
            client.WaitForHost(30, true);

            Assert.Empty(client.SendToHost("Small", new byte[] { 1, 2 }, 1000));   // fits: one ordinary call
            Assert.Equal(reply, client.SendToHost("Read_Protocol", request, 1000));
            Assert.Equal(new[] { "Small", "Read_Protocol 2500/1000/3", "part 1000 from 0", "part 1000 from 100", "part 500 from 200",
                "MultipartDispatcher_BeginResponse" }, sent);
        }
    }

    // Firmware data with a RAM block of 4 big-endian 16-bit words.
    private static FirmwareDefinition RamData()
    {
        var blocks = new MemoryBlockCollection();
        blocks.Add(new MemoryBlockDefinition(8, 16, true) { MemoryType = MemoryTypeID.RAM, BufferLengthInWords = 4 });
        return new FirmwareDefinition { MemoryBlocks = blocks };
    }

    [Fact]
    public void OptimizedReadAsksTheHostAndTakesTheBytesItReadFromTheAid()
    {
        FirmwareDefinition data = RamData();
        var handle = new InstrumentHandle { Programmer = new ProgrammerHandle(ProgrammerType.HIPRO), ProgrammerChannel = 1 };
        byte[] fromAid = { 0xAB, 0xCD, 1, 2, 3, 4, 5, 6 };
        var requests = new List<string>();
        var adapter = new RemoteableFirmwareProtocolAdapter<Tatra1FirmwareProtocol>();

        using (var host = new HostChannel(_address, "RemoteProgrammerC"))
        using (var client = new ClientChannel(_address, "RemoteProgrammerC"))
        {
            // The host reads the block from the aid and sends its bytes and the memory window back.
            host.MessageReceived += (s, e) =>
            {
                CodedInputStream request = CodedInputStream.CreateInstance(e.Data);
                var asked = new InstrumentHandle();
                GpbSerializer.Deserialize(request.ReadBytes(), asked);
                // The fields are read in the order the adapter writes them: handle, memory type,
                // block bytes, verify flag and window.
                var memtype = (MemoryTypeID)BitConverter.ToInt32(request.ReadBytes(), 0);
                byte[] sentBlock = request.ReadBytes();
                bool verify = BitConverter.ToBoolean(request.ReadBytes(), 0);
                byte[] window = request.ReadBytes();
                requests.Add(e.Operation + " " + memtype + " on " + asked.ProgrammerChannel + (verify ? " verified" : ""));

                // A fresh RAM block stands in for the aid's memory. It is filled with fromAid and
                // sent back with the window unchanged.
                IMemoryBlockData aidBlock = RamData().MemoryBlockCollection.CreateOrFind(memtype);
                aidBlock.Write(fromAid, 0);
                e.Respond(SerializationExtensions.Serialize(GpbSerializer.Serialize((IGpbSerializable)aidBlock), window));
            };
            host.Start();
            client.WaitForHost(30, true);
            adapter.SetClientChannel(client);

            // The final true is the verify flag, which shows up as "verified" in the recorded
            // request.
            adapter.Read(handle, data, MemoryTypeID.RAM, true);
        }

        Assert.Equal(new[] { "Read_Protocol RAM on 1 verified" }, requests);
        // The adapter copies the host's block bytes into the local RAM block, so all 8 bytes match
        // fromAid.
        Assert.Equal(fromAid, data.MemoryBlockCollection.CreateOrFind(MemoryTypeID.RAM).Read(0, 8));
    }

    [Fact]
    public void ReplyLargerThanAnnouncedIsRefused()
    {
        // A single 20-byte part is queued, while the header announces only 10 bytes in one part of
        // 10.
        var parts = new Queue<byte[]>(new[] { new byte[20] });
        using (var host = new HostChannel(_address, "RemoteProgrammerB"))
        using (var client = new ClientChannel(_address, "RemoteProgrammerB"))
        {
            RunMultipartHost(host, parts, SerializationExtensions.Serialize(10, 10, 1));
            client.WaitForHost(30, true);

            // A 30-byte request sent in parts of 10 goes through the multipart path, so the
            // oversized reply is reached.
            var error = Assert.Throws<InvalidOperationException>(() => client.SendToHost("Write_Protocol", new byte[30], 10));
            Assert.Contains("exceeds its announced size", error.Message);
        }
    }

    [Fact]
    public void ValuesTravelAsLengthPrefixedBlocksInTheirOrder()
    {
        var handle = new InstrumentHandle
        {
            Programmer = new ProgrammerHandle(ProgrammerType.HIPRO),
            ProgrammerChannel = 1,
            FirmwareConfig = new FirmwareConfig(5, 3, 6, 1)
        };
        byte[] data = SerializationExtensions.Serialize(handle, 7, true);

        var values = new object[] { new InstrumentHandle(), 0, false };
        // Values are filled by position. The array is primed with a blank handle, an int and a
        // bool, in the same order as they were serialized.
        SerializationExtensions.Deserialize(data, values);

        // This is true only if the rebuilt handle compares equal to the original, including
        // channel, programmer and FirmwareConfig.
        Assert.True(handle == (InstrumentHandle)values[0]);
        Assert.Equal(7, values[1]);
        Assert.Equal(true, values[2]);
        // A double is not among the types Serialize accepts.
        Assert.Throws<NotSupportedException>(() => SerializationExtensions.Serialize(1.5));
    }
}
