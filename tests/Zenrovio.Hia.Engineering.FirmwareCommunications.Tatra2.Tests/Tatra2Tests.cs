using System;
using System.Collections.Generic;
using Xunit;
using Zenrovio.Hia.Engineering.FirmwareCommunications;
using Zenrovio.Hia.Engineering.FirmwareCommunications.Tatra2;
using Zenrovio.Hia.Engineering.FirmwareCommunications.Tatra4;
using Zenrovio.Hia.HardwareProgrammer;

public class Tatra2Tests
{
    // A programmer whose protocol driver records every call and keeps the SSI area the aid would hold;
    // the aid is never busy.
    private class RecordingProgrammer : ProgrammerBase, IProtocolDriver
    {
        public readonly List<string> Sent = new List<string>();
        public readonly byte[] Memory = new byte[600];

        public RecordingProgrammer() : base(ProgrammerType.HIPRO) { m_ProtocolDriver = this; }

        public override void Close() { }
        public override void Open(System.Threading.CancellationToken cancellationToken = default) { }
        public override ProgrammerHandle Handle => new ProgrammerHandle(ProgrammerType.HIPRO);
        public override void Configure(ProgrammerHandle handle) { }
        public override ulong[] GetActiveChannels() => new ulong[] { 0 };
        public override int ErrorCode => 0;
        public override bool IsInstrumentConnected(ulong channel) => true;
        public override bool IsProgrammerConnected() => true;
        public override int GetError() => 0;
        public override void SetActiveChannel(ulong channel) { }

        public bool Initialize() => true;
        public int Identify(ulong programmerChannel) => 0;
        public bool IsModeSupported(SSI_Modes mode) => false;
        public uint MaximumMessageLength => 512;
        public bool Read(int address, int length, int destOffset, byte[] data)
        {
            Sent.Add("read " + address + "+" + length);
            Array.Copy(Memory, address, data, destOffset, length);
            return true;
        }
        public bool ReadMore(int length, int destOffset, byte[] data) { Array.Clear(data, destOffset, length); return true; }
        public bool SendCommand(int commandType) { Sent.Add("command " + commandType); return true; }
        public bool Write(int address, int length, int sourceOffset, byte[] data)
        {
            Sent.Add("write " + address + ": " + BitConverter.ToString(data, sourceOffset, length));
            return true;
        }
        public bool WriteData(byte[] data) => throw new NotSupportedException();
        void IProtocolDriver.SetDeviceAddress(int address) { }
        public bool IsWirelessSSIExtSupported() => false;
        public bool WriteWithRead(int a, int b, int c, byte[] d, int e, int f, int g, byte[] h) => throw new NotSupportedException();
        public bool WriteWithRead(int a, int b, int c, byte[] d, int e, int f, byte[] g) => throw new NotSupportedException();
        public bool WriteWithStatus(int a, int b, int c, byte[] d, int e, byte[] f) => throw new NotSupportedException();
        public byte[] SendCommandWithRead(int commandType, int expectedBytes) => throw new NotSupportedException();
        public byte[] SendSlaveCommandWithResponse(byte[] slaveCommand, int expectedBytes) => throw new NotSupportedException();
        public byte[] SendStatusCommandWithRead() => throw new NotSupportedException();
    }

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
