/*
 * Round-trips a FirmwareConfig through the serializer it exposes, using coded protocol-buffer
 * streams. It also checks that data carrying another serializer version throws
 * VersionNotFoundException and leaves the target's fields as they were.
 */
using System.Data;
using Xunit;
using Zenrovio.Framework.Serialization;
using Zenrovio.Hia.Engineering.Firmware;

public class FirmwareConfigSerializationTests
{
    /// <summary>
    /// Each deserialization here calls BeginDeserialize on the stream and then EndDeserialize on
    /// the same serializer, in that order.
    /// </summary>
    private static void Deserialize(byte[] data, FirmwareConfig into)
    {
        var serializer = (IGpbSerializable)into.Serializer;
        serializer.BeginDeserialize(CodedInputStream.CreateInstance(data));
        serializer.EndDeserialize();
    }

    [Fact]
    public void FirmwareConfigRoundTripsThroughItsGpbSerializer()
    {
        var config = new FirmwareConfig { PlatformID = 7, PlatformVersion = 2, FirmwareID = -3, FittingBreakingVersion = 300, FittingCompatibleVersion = 1, FirmwareDatabaseVersion = 42 };
        var serializer = (IGpbSerializable)config.Serializer;
        // ComputeSize gives the buffer length that Serialize then writes into.
        byte[] data = new byte[serializer.ComputeSize()];
        serializer.Serialize(CodedOutputStream.CreateInstance(data));

        var copy = new FirmwareConfig();
        Deserialize(data, copy);

        // CompareTo covers the whole object; the spot checks add a negative FirmwareID and a value
        // of 300, which needs more than one byte.
        Assert.Equal(0, copy.CompareTo(config));
        Assert.Equal(-3, copy.FirmwareID);
        Assert.Equal(300, copy.FittingBreakingVersion);
        Assert.Equal(42, copy.FirmwareDatabaseVersion);
    }

    [Fact]
    public void DataOfAnotherSerializerVersionIsRejected()
    {
        // The stream holds a single field 1 with value 2, which the serializer rejects as a
        // different version.
        byte[] data = new byte[CodedOutputStream.ComputeInt32Size(1, 2)];
        CodedOutputStream.CreateInstance(data).WriteInt32(1, 2);

        var target = new FirmwareConfig { FirmwareID = 5 };
        Assert.Throws<VersionNotFoundException>(() => Deserialize(data, target));
        Assert.Equal(5, target.FirmwareID);
    }
}
