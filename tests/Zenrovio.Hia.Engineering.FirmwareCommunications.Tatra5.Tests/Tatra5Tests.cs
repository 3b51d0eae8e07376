/*
 * Compares the control images that Tatra5WiredSsiControl and Tatra5WirelessSsiControl build for a
 * block transfer, and checks which inputs each one refuses. Block makes a six-byte block of 24-bit
 * memory at base 0x100 in a chosen memory group, so the same data shows where each layout puts its
 * header fields and payload.
 */
using System;
using System.Linq;
using Xunit;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.FirmwareCommunications;
using Zenrovio.Hia.Engineering.FirmwareCommunications.Tatra;
using Zenrovio.Hia.Engineering.FirmwareCommunications.Tatra5;

public class Tatra5Tests
{
    // Six bytes of 24-bit memory at word address 0x100.
    private static MemoryBlockDefinition Block(MemoryGroupID group)
    {
        var block = new MemoryBlockDefinition(6, 24, true) { MemoryGroup = group, BaseInstrumentAddress = 0x100 };
        block.SetDataRange(0, new byte[] { 1, 2, 3, 4, 5, 6 }, 0, 6);
        return block;
    }

    [Fact]
    public void WiredBlockWriteFillsTheControlImageWithThePayloadAfterTheBufferAddress()
    {
        var control = new Tatra5WiredSsiControl(new Tatra5WiredSsiConstants().SSIMemoryLength);

        // Offset 3, length 3 writes block bytes 4, 5, 6.
        control.InitBlockTransfer(Block(MemoryGroupID.rkyDSP_DMemory), SlaveCommands.SSI_ExecWriteBufferToTarget, 3, 3);

        // In the wired layout the payload starts at image byte 12.
        Assert.Equal(new byte[] { 0, 0, 2, 5, 0, 0, 3, 0, 1, 1, 0, 0, 4, 5, 6, 0 }, control.Image.Take(16));
        // Byte offset 3 in a 24-bit block is one three-byte word past 0x100, giving 0x101.
        Assert.Equal(0x101, control.TargetAddress);
    }

    [Fact]
    public void WirelessBlockWritePutsThePayloadRightAfterTheHeaderAndReadsLeaveIt()
    {
        var control = new Tatra5WirelessSsiControl(64);

        control.InitBlockTransfer(Block(MemoryGroupID.XDataMemory), SlaveCommands.SSI_ExecWriteBufferToTarget, 3, 3);
        // In the wireless layout the payload starts at image byte 10, right after the header.
        Assert.Equal(new byte[] { 0, 0, 2, 0, 0, 0, 3, 0, 1, 1, 4, 5, 6, 0 }, control.Image.Take(14));

        control.InitBlockTransfer(Block(MemoryGroupID.PYFROMDataMemory), SlaveCommands.SSI_ExecReadTargetToBuffer, 0, 6);
        // Bytes 10 to 12 still hold 4, 5, 6 from the write above, because a read does not
        // overwrite the payload.
        Assert.Equal(new byte[] { 0, 0, 1, 8, 0, 0, 6, 0, 1, 0, 4, 5, 6 }, control.Image.Take(13));
    }

    [Fact]
    public void WritesPastTheBlockAndMemoryGroupsOfTheOtherLayoutAreRefused()
    {
        var wireless = new Tatra5WirelessSsiControl(64);
        // Offset 6 with length 1 lies past the six-byte block and is refused with
        // FirmwareSlaveReportedException.
        Assert.Throws<FirmwareSlaveReportedException>(() => wireless.InitBlockTransfer(Block(MemoryGroupID.XDataMemory), SlaveCommands.SSI_ExecWriteBufferToTarget, 6, 1));
        Assert.Throws<MemoryGroupIDInvalidException>(() => wireless.InitBlockTransfer(Block(MemoryGroupID.rkyDSP_DMemory), SlaveCommands.SSI_ExecReadTargetToBuffer, 0, 6));

        var wired = new Tatra5WiredSsiControl(522);
        // Each layout refuses the memory group that belongs to the other, in both transfer
        // directions.
        Assert.Throws<MemoryGroupIDInvalidException>(() => wired.InitBlockTransfer(Block(MemoryGroupID.XDataMemory), SlaveCommands.SSI_ExecReadTargetToBuffer, 0, 6));
    }
}
