using System;
using System.Collections.Generic;
using Xunit;
using Zenrovio.Hia.Engineering.FirmwareCommunications;
using Zenrovio.Hia.Engineering.FirmwareCommunications.Tatra2;

public class Tatra2Tests
{
    // A protocol that records each PECS command it is sent and answers with a fixed reply.
    private class RecordingProtocol : NullFirmwareProtocol, IPecsFirmwareProtocol, IFirmwareMeasurements
    {
        public readonly List<PecsFirmwareCommand> Sent = new List<PecsFirmwareCommand>();
        public byte[] Reply = new byte[0];

        public void SendCommand(PecsFirmwareCommand commandType) { Sent.Add(commandType); }
        public void SendCommand(PecsFirmwareCommand commandType, out byte[] result) { Sent.Add(commandType); result = Reply; }
        public void SendCommand(PecsFirmwareCommand commandType, byte[] data) { Sent.Add(commandType); }
        public void SendCommand(PecsFirmwareCommand commandType, byte[] data, out byte[] result) { Sent.Add(commandType); result = Reply; }
        public void SendCommand(PecsFirmwareCommand commandType, ref double[] result) { Sent.Add(commandType); }
        public override IFirmwareMeasurements GetMeasurementsFirmware(InstrumentHandle instrumentHandle) { return this; }
        public override bool IsMeasurementSupported(FirmwareMeasurement measurement) { return false; }   // an aid without REM
    }

    [Fact]
    public void WirelessStatisticsAreReadWithOneStatisticsCommandAsLittleEndianCounters()
    {
        var protocol = new RecordingProtocol { Reply = new byte[72] };
        protocol.Reply[0] = 0x34; protocol.Reply[1] = 0x12;   // counter 0
        protocol.Reply[70] = 0xFF; protocol.Reply[71] = 0xFF; // counter 35
        var statistics = new Tatra2WirelessStatistics(protocol, 36);

        statistics.Refresh();

        Assert.Equal(PecsFirmwareCommand.GetWirelessStatistics, Assert.Single(protocol.Sent));
        Assert.Equal(0x1234, statistics.Broadcast_Packets_Received);
        Assert.Equal(65535, statistics.Unexpected_ACK);
        Assert.Equal(FirmwareMeasurementDataType.WirelessStatistics, statistics.Type);
        Assert.Equal("BROADCAST_PACKETS_RECEIVED", statistics.GetWirelessCounterName(0));
        Assert.Equal("", statistics.GetWirelessCounterName(36));
    }

    [Fact]
    public void NewerLayoutHasTwoWideTotalsThenOneByteCounters()
    {
        var protocol = new RecordingProtocol { Reply = new byte[38] };
        protocol.Reply[0] = 0x01; protocol.Reply[1] = 0x02;   // packets received
        protocol.Reply[4] = 7;                                 // counter 2
        var statistics = new Tatra2V5WirelessStatistics(protocol, 36);

        statistics.Refresh();

        Assert.Equal(2, statistics.Version);
        Assert.Equal(0x0201, statistics.Packets_Received);
        Assert.Equal(7, statistics.Broadcast_Packets_Received);
    }

    [Fact]
    public void ShortReplyIsReportedAsDataCalculationError()
    {
        var protocol = new RecordingProtocol { Reply = new byte[10] };
        var statistics = new Tatra2WirelessStatistics(protocol, 36);

        var e = Assert.Throws<DataCalculationException>(() => statistics.Refresh());
        Assert.IsType<IndexOutOfRangeException>(e.InnerException);
    }

    [Fact]
    public void RemRunNeedsAnInstrumentAndRecordsTheFailureOfAnAidWithoutRem()
    {
        var orchestrator = new Tatra2AdvancedREMOrchestrator();
        Assert.Throws<REMInputInvalidException>(() => orchestrator.Run(null, null));

        var protocol = new RecordingProtocol();
        var left = new InstrumentCommDef(new InstrumentHandle { ProgrammerChannel = 1 }, protocol, null);
        var progress = new List<REMProgressID>();
        orchestrator.ProgressEvent += (sender, e) => progress.Add(e.ProgressID);

        orchestrator.Run(left, null, true, false, false, 65, 0, 0);

        Assert.IsType<REMInputInvalidException>(left.Exception);
        Assert.Equal(REMProgressID.InitializingMeasurement, Assert.Single(progress));
        Assert.Empty(protocol.Sent);
    }
}
