/*
 * Tests the decisions the instrument programmer makes before any device traffic. Handle builds an
 * instrument handle on programmer channel 1, with the platform ID as the third FirmwareConfig
 * value. Programmer registers a Tatra1 protocol for that handle. One test covers the missing
 * identity block, the other checks which command set each platform ID selects.
 */
using System;
using Xunit;
using Zenrovio.Hia.Engineering;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.FirmwareCommunications;
using Zenrovio.Hia.Engineering.FirmwareCommunications.Tatra1;
using Zenrovio.Hia.Engineering.InstrumentCommunications;
using Zenrovio.Hia.HardwareProgrammer;

// The programmer over the program's own firmware protocol for the aid's handle. Reads, writes, tones
// and measurements go through the protocol to a device; only what is decided before that is tested here.
public class InstrumentProgrammerTests
{
    private static InstrumentHandle Handle(int platformId)
    {
        return new InstrumentHandle
        {
            Programmer = new ProgrammerHandle(ProgrammerType.HIPRO),
            ProgrammerChannel = 1,
            FirmwareConfig = new FirmwareConfig(5, 3, platformId, 1)
        };
    }

    private static InstrumentProgrammer Programmer(InstrumentHandle handle)
    {
        // The constructor argument is null, and these checks still run without it.
        var programmer = new InstrumentProgrammer(null);
        programmer.FirmwareProtocols.Add(handle, new Tatra1FirmwareProtocol());
        return programmer;
    }

    [Fact]
    public void ReadIdentityNeedsAnIdentityBlockInTheFirmware()
    {
        InstrumentHandle handle = Handle(6);
        // The block collection is empty, so the firmware has no identity block to read.
        var data = new FirmwareDefinition { MemoryBlocks = new MemoryBlockCollection() };

        Assert.Throws<EngineeringException>(() => Programmer(handle).ReadIdentity(handle, data));
    }

    [Fact]
    public void CommandsFollowThePlatform()
    {
        // Platform 12 gives RoxoCommands and platform 11 gives TatraCommands. Platform 13 is
        // rejected with an EngineeringException.
        Assert.Equal("RoxoCommands", Programmer(Handle(12)).GetInstrumentCommand(Handle(12), null).GetType().Name);
        Assert.Throws<EngineeringException>(() => Programmer(Handle(13)).GetInstrumentCommand(Handle(13), null));
        InstrumentCommands commands = Programmer(Handle(11)).GetInstrumentCommand(Handle(11), null);
        Assert.Equal("TatraCommands", commands.GetType().Name);
        // A null tone sequence is refused with ArgumentNullException before anything is sent.
        Assert.Throws<ArgumentNullException>(() => commands.StartAcousticToneSequence(null));
    }
}
