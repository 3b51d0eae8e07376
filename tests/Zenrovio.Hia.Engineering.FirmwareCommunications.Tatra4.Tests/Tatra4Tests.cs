/*
 * Tests the Tatra4 SSI control image for block reads and writes, the Tatra4 tone-sequence stream,
 * and the input checks of the advanced REM orchestrator, mostly by comparing bytes with fixed
 * expectations. Coefficients builds the shared six-byte block of 24-bit coefficient memory at base
 * 0x100 that both block-transfer tests pass to InitBlockTransfer.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.FirmwareCommunications;
using Zenrovio.Hia.Engineering.FirmwareCommunications.Tatra;
using Zenrovio.Hia.Engineering.FirmwareCommunications.Tatra4;

public class Tatra4Tests
{
    // Six bytes of 24-bit coefficient memory at word address 0x100.
    private static MemoryBlockDefinition Coefficients()
    {
        // Six bytes of 24-bit words in the coefficient memory group, based at instrument address
        // 0x100.
        var block = new MemoryBlockDefinition(6, 24, true) { MemoryGroup = MemoryGroupID.CoefficientMemory, BaseInstrumentAddress = 0x100 };
        block.SetDataRange(0, new byte[] { 1, 2, 3, 4, 5, 6 }, 0, 6);
        return block;
    }

    [Fact]
    public void BlockWriteFillsTheTatra4ControlImageAndClearsLeftoverPayload()
    {
        // The image length comes from the standalone constants, the same size the protocol would
        // use.
        var control = new Tatra4SSIControl(new Tatra4StandaloneWssiConstants().SSIMemoryLength);
        // Filling bytes 12 to 19 lets the assertion show that a shorter write zeroes the payload
        // left over from a longer one.
        for (int i = 12; i < 20; i++) { control.Image[i] = 0xEE; }   // an earlier, longer write

        // Offset 3, length 3: block bytes 4, 5, 6 land at image bytes 12 to 14, and bytes 15 to 19
        // become zero.
        control.InitBlockTransfer(Coefficients(), SlaveCommands.SSI_ExecWriteBufferToTarget, 3, 3);

        Assert.Equal(new byte[] { 0, 0, 2, 3, 0, 0, 3, 0, 1, 1, 0, 0, 4, 5, 6, 0, 0, 0, 0, 0 }, control.Image.Take(20));
    }

    [Fact]
    public void BlockReadLeavesThePayloadAndAnUnknownMemoryGroupIsRefused()
    {
        var control = new Tatra4SSIControl(106);
        control.Image[12] = 0xEE;
        control.InitBlockTransfer(Coefficients(), SlaveCommands.SSI_ExecReadTargetToBuffer, 0, 6);
        Assert.Equal(1, control.SlaveCommand);
        Assert.Equal(6, control.TransferLength);
        // A read leaves the payload area untouched, so the earlier 0xEE survives.
        Assert.Equal(0xEE, control.Image[12]);

        MemoryBlockDefinition eeprom = Coefficients();
        eeprom.MemoryGroup = MemoryGroupID.APROM;
        // This control accepts no APROM group and throws before changing anything.
        Assert.Throws<MemoryGroupIDInvalidException>(() => control.InitBlockTransfer(eeprom, SlaveCommands.SSI_ExecWriteBufferToTarget, 0, 6));
    }

    [Fact]
    public void ToneStreamHasTheHeaderThenOneRowPerToneWithTheLastOneMarked()
    {
        var tones = new Tatra4ToneGenCommandData(100, 10, 200, 2);
        tones.ToneGeneratorFreqLevelData.Add(tones.ToneFactory(1000, -6, false));
        tones.ToneGeneratorFreqLevelData.Add(tones.ToneFactory(2000, 3, true));   // above full scale: clipped

        // The out flag reports repetition from the same call that builds the stream.
        byte[] stream = tones.GetSSIDataStream(out bool repeats);

        Assert.True(repeats);
        Assert.Equal(new byte[]
        {
            0xBE, 0xEE, 0xEF, 0x00, 0xA3, 0xD7, 0x00, 0x01, 0xF3, 0, 0, 17, 0x00, 0x00, 0xF9, 0, 0, 2,
            0x00, 0x00, 0x33, 0x40, 0x26, 0xE7, 0, 0, 0,
            0x00, 0x00, 0x66, 0x7F, 0x2D, 0x6B, 0, 0, 3,
        }, stream);
    }

    [Fact]
    public void AZeroMillisecondIntervalIsOneTick()
    {
        var tones = new Tatra4ToneGenCommandData(0, 10, 200, 2);

        // A 0 ms interval is held at one tick instead of zero.
        Assert.Equal(1u, tones.DigitalInterStimulusInterval);
    }

    [Fact]
    public void RemRunNeedsAnInstrumentAndRecordsTheFailureOfAnAidWithoutRem()
    {
        var orchestrator = new Tatra4AdvancedREMOrchestrator();
        // A missing instrument throws at once.
        Assert.Throws<REMInputInvalidException>(() => orchestrator.Run(null, null));

        // An aid whose capabilities offer no real-ear measurement.
        var left = new InstrumentCommDef(new InstrumentHandle { ProgrammerChannel = 1 }, new Tatra4FirmwareProtocol(), null);
        // With an instrument the failure does not throw; it is recorded on the instrument's
        // Exception property.
        orchestrator.Run(left, null, true, false, false, 65, 0, 0);

        Assert.IsType<REMInputInvalidException>(left.Exception);
    }
}
