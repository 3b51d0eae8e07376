using Xunit;
using Zenrovio.Hia.Engineering.FirmwareCommunications;
using Zenrovio.Hia.Engineering.FirmwareCommunications.Tatra2;
using Zenrovio.Hia.Engineering.FirmwareCommunications.Tatra4;
using Zenrovio.Hia.HardwareProgrammer;

public class Tatra2Tests
{
    [Fact]
    public void Tatra4WirelessStatisticsAreReadWithOneStatisticsCommandAndDecodedInTheNewerLayout()
    {
        var programmer = new RecordingProgrammer();
        // The aid's answer in the general-purpose buffer (12): two little-endian totals, then one byte a counter.
        programmer.Memory[12] = 0x01; programmer.Memory[13] = 0x02;   // packets received
        programmer.Memory[14] = 0x34; programmer.Memory[15] = 0x12;   // packets transmitted
        programmer.Memory[16] = 7;                                     // broadcast packets received
        programmer.Memory[12 + 37] = 0xFF;                             // unexpected ACK, the 36th counter
        var protocol = new Tatra4FirmwareProtocol();
        protocol.SetProgrammer(programmer);
        IFirmwareMeasurements measurements = protocol.GetMeasurementsFirmware(new InstrumentHandle { Programmer = programmer.Handle, ProgrammerChannel = 0 });

        var statistics = (Tatra2V5WirelessStatistics)measurements.GetWirelessStats();

        Assert.Contains("write 2: 1A-00", programmer.Sent);   // slave command 26 (read user inputs) asks for the statistics
        Assert.Equal("read 12+38", programmer.Sent[programmer.Sent.Count - 1]);
        Assert.Equal(FirmwareMeasurementDataType.WirelessStatistics, statistics.Type);
        Assert.Equal(0x0201, statistics.Packets_Received);
        Assert.Equal(0x1234, statistics.Packets_Transmitted);
        Assert.Equal(7, statistics.Broadcast_Packets_Received);
        Assert.Equal(255, statistics.Unexpected_ACK);
    }
}
