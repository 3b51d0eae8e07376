using System;
using System.Collections.Generic;
using Xunit;
using Zenrovio.Hia.Engineering;
using Zenrovio.Hia.Engineering.FirmwareCommunications;
using Zenrovio.Hia.Engineering.FirmwareCommunications.Tatra1;
using Zenrovio.Hia.HardwareProgrammer;

public class Tatra1ProtocolTests
{
    // The protocol on a channel, as the program gets it: the factory hands it the programmer and the
    // instrument's commands are asked for with the instrument's handle.
    private static Tatra1FirmwareProtocol On(RecordingProgrammer programmer, ulong channel)
    {
        var protocol = new Tatra1FirmwareProtocol();
        protocol.SetProgrammer(programmer);
        protocol.GetFirmwareCommands(new InstrumentHandle { Programmer = programmer.Handle, ProgrammerChannel = channel });
        return protocol;
    }

    [Fact]
    public void SlaveCommandIsWrittenIntoTheControlImageAndExecutedOnceTheAidIsIdle()
    {
        var programmer = new RecordingProgrammer();
        var protocol = On(programmer, 1);

        protocol.TriggerPulsedSineGenerator();

        Assert.Equal(new[]
        {
            "channel 1",
            "device 40", "command 4", "status",   // Tatra1 routes the status request to the DSP first
            "write 2: 0C-01",                       // command 12 and its argument at the SSI command byte
            "command 2",                            // execute (auto-execute is off)
        }, programmer.Sent);
    }

    [Fact]
    public void StatusWordBitsAreReadBehindTheDspRouting()
    {
        var programmer = new RecordingProgrammer { Status = new byte[] { 0x80, 0x07 } };
        var protocol = On(programmer, 0);

        Assert.True(protocol.GetStatus(0, InstrumentStatus.BusyStatus));
        Assert.True(protocol.GetLastStatus(InstrumentStatus.AutoExecuteEnabled));
        Assert.False(protocol.GetLastStatus(InstrumentStatus.MuteStatus));
        Assert.Equal(new[] { "channel 0", "device 40", "command 4", "status" }, programmer.Sent);
    }

    [Fact]
    public void BootCheckNeedsAConnectedInstrument()
    {
        var programmer = new RecordingProgrammer { Connected = false };
        var protocol = On(programmer, 0);
        uint result;

        var error = Assert.Throws<EngineeringException>(() => protocol.VerifyEEPROMisBootable(null, 0x100, 0x200, out result));
        Assert.Equal("Instrument is not connected.", error.Message);
        Assert.Empty(programmer.Sent);
    }
}
