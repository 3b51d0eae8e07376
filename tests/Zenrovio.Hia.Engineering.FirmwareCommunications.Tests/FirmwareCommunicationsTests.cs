/*
 * Tests the firmware-communications layer: a live copy of instrument memory that tracks modified
 * and dirty words, the read and write transactions taken from it or applied to it, the handle
 * equality that finds a registered protocol, and the bytes of sparse-write entries. Each test
 * builds its own data through RamAndEeprom and Handle, so no state is shared between tests. In the
 * first test the steps must run in order: seed the live copy, change the firmware data, capture a
 * write, send it, then restore as if it had failed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;
using Zenrovio.Hia.Engineering;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Data;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;
using Zenrovio.Hia.Engineering.FirmwareCommunications;
using Zenrovio.Hia.Engineering.FirmwareCommunications.Tatra;
using Zenrovio.Hia.HardwareProgrammer;

public class FirmwareCommunicationsTests
{
    // Firmware data with a RAM block and the EEPROM that backs it: 4 big-endian 16-bit words each.
    private static FirmwareDefinition RamAndEeprom()
    {
        var blocks = new MemoryBlockCollection();
        blocks.Add(new MemoryBlockDefinition(8, 16, true) { MemoryType = MemoryTypeID.RAM, BufferLengthInWords = 4 });
        blocks.Add(new MemoryBlockDefinition(8, 16, true) { MemoryType = MemoryTypeID.EEPROM, BufferLengthInWords = 4 });
        var definition = new FirmwareDefinition { MemoryBlocks = blocks };
        // The map pairs RAM with EEPROM; ReadTransactionIsAppliedToTheDataAndItsEeprom expects the
        // RAM bytes it reads to land in both blocks.
        definition.RamEepromMap.Add(MemoryTypeID.RAM, MemoryTypeID.EEPROM);
        return definition;
    }

    /// <summary>
    /// Handles built from the same channel, programmer type and firmware config compare equal, so
    /// each call makes a new object that still finds a protocol registered under an earlier one.
    /// </summary>
    private static InstrumentHandle Handle(ulong channel, int firmwareId = 5)
    {
        return new InstrumentHandle
        {
            Programmer = new ProgrammerHandle(ProgrammerType.HIPRO),
            ProgrammerChannel = channel,
            FirmwareConfig = new FirmwareConfig(firmwareId, 3, 6, 1)
        };
    }

    private static byte[] Bytes(IMemoryBlockData block)
    {
        // Reads the whole block from offset 0, so two blocks can be compared byte for byte.
        return block.Read(0, block.Length);
    }

    [Fact]
    public void AWrittenTransactionLeavesNoModifiedWordsAndAFailedOneMarksThemDirty()
    {
        FirmwareDefinition data = RamAndEeprom();
        InstrumentHandle handle = Handle(1);
        // The protocol the factory gives for platform code 0, which sends nothing to the aid.
        var programmer = new FirmwareProgrammer(null);
        programmer.FirmwareProtocols.Add(handle, new NullFirmwareProtocol());
        // The live copy belongs to the handle and records what the instrument is believed to hold,
        // apart from the firmware data.
        IPhysicalMemoryBlockCollection live = handle.GetLiveInstrumentMemoryBlocks(data);
        IMemoryBlockData ram = data.MemoryBlockCollection.CreateOrFind(MemoryTypeID.RAM);
        // Big-endian words 1, 2, 3 and 4 become the known instrument state.
        live.SetDataRange(ram, 0, new byte[] { 0, 1, 0, 2, 0, 3, 0, 4 }, 0, 8);   // as read from the aid
        // Changing word 2 (bytes 4 and 5) in the firmware data makes it the only word that differs
        // from the live copy.
        ram.Data(2, 0x55AA);

        IMemoryWriteTransaction write = live.CaptureWriteTransaction(data, new[] { MemoryTypeID.RAM }, WriteTransactionTarget.VolatileCopiedToNonVolatile, false);
        programmer.Write(Handle(1), write, true, false);   // an equal handle finds the protocol

        // After a successful write the live copy matches the written data, so no word counts as
        // modified.
        Assert.False(live.IsDataModified(ram));
        Assert.True(write.CommitRamToEeprom);

        // Restoring after a failed write marks the words it carried as dirty: word 2, which was
        // changed, is dirty and word 1, which was not, stays clean.
        live.RestoreInstrumentStateGivenFailedTransaction(data, write);
        Assert.True(live.IsLocationDirty(ram, 2));
        Assert.False(live.IsLocationDirty(ram, 1));
    }

    [Fact]
    public void ReadTransactionIsAppliedToTheDataAndItsEeprom()
    {
        FirmwareDefinition data = RamAndEeprom();
        IPhysicalMemoryBlockCollection live = Handle(0).GetLiveInstrumentMemoryBlocks();
        // The transaction gets its own block collection; the firmware data is untouched until the
        // read is applied.
        var read = (MemoryDataReadTransaction)live.CreateReadTransaction(data, new[] { MemoryTypeID.RAM }, true);
        IMemoryBlockData readRam = read.MemoryBlockCollection.CreateOrFind(MemoryTypeID.RAM);
        byte[] fromAid = { 0xAB, 0xCD, 1, 2, 3, 4, 5, 6 };
        // Stands in for the bytes the instrument returns, written into the transaction's own live
        // copy.
        read.LiveMemoryBlocks.SetDataRange(readRam, 0, fromAid, 0, 8);

        // The transaction has no MemoryBlocks of its own here, and the firmware RAM still differs
        // from the bytes read.
        Assert.Null(read.MemoryBlocks);
        Assert.NotEqual(fromAid, Bytes(data.MemoryBlockCollection.CreateOrFind(MemoryTypeID.RAM)));

        // Applying the read copies the bytes into RAM and into the EEPROM mapped to it, and marks
        // both blocks known and unmodified.
        live.ApplyReadTransaction(data, read);
        foreach (MemoryTypeID type in new[] { MemoryTypeID.RAM, MemoryTypeID.EEPROM })
        {
            IMemoryBlockData block = data.MemoryBlockCollection.CreateOrFind(type);
            Assert.Equal(fromAid, Bytes(block));
            Assert.True(live.IsBlockStateKnown(block));
            Assert.False(live.IsDataModified(block));
        }
    }

    [Fact]
    public void ModifiedRangesAreFoundInTheParentBlockThroughATemporaryBlock()
    {
        // An 8-byte parent of 8-bit words, so word index and byte index are the same.
        var parent = new MemoryBlockDefinition(8, 8, true) { MemoryType = MemoryTypeID.RAM, BufferLengthInWords = 8 };
        PhysicalMemoryBlockCollectionNew live = new PhysicalMemoryBlockCollectionNew();
        // The live copy is all zeros, so setting bytes 5 and 6 to 7 makes exactly those two bytes
        // differ.
        live.SetDataRange(parent, 0, new byte[8], 0, 8);
        parent.Data(5, 7);
        parent.Data(6, 7);

        // A 16-bit view of the parent's bytes 4..7 (words 2 and 3 of the view).
        var spec = new Zenrovio.Hia.Engineering.Firmware.Specification.MemoryBlockSpecification(4, MemoryTypeID.EEPROM, MemoryGroupID.Application,
            4, MemoryTypeID.RAM, 16, 2, true, 4, 0);
        // View word 0 is bytes 4 and 5, that is 0x00 and 0x07, giving 0x0007; word 1 is bytes 6
        // and 7, giving 0x0700. Both differ from zero, so the view range is words 0 to 1 (length
        // 2), and the parent has one range of bytes 5 to 6, also length 2.
        IMemoryBlockData view = MemoryBlockBase.CreateTemporaryBlock(spec, parent);

        Assert.Equal(0x0007UL, view.Data(0));
        MemoryRange range = live.FindSmallestModifiedRange(view);
        Assert.Equal(0u, range.StartAddress);
        Assert.Equal(2u, range.Length);
        Assert.Equal(2u, live.FindModifiedRanges(parent).Single().Length);
    }

    [Fact]
    public void HandlesAreEqualForTheSameChannelProgrammerAndFirmware()
    {
        // Equality takes the channel and the firmware config into account; comparing with null
        // gives false without throwing.
        Assert.True(Handle(1) == Handle(1));
        Assert.False(Handle(1).Equals(Handle(0)));
        Assert.True(Handle(1) != Handle(1, firmwareId: 6));
        Assert.False(Handle(1) == null);

        var programmer = new FirmwareProgrammer(null);
        programmer.FirmwareProtocols.Add(Handle(1), new NullFirmwareProtocol());
        Assert.True(programmer.FirmwareProtocols.ContainsKey(Handle(1)));
        // No protocol was added under channel 2, so Write throws InstrumentHandleNotFoundException
        // before it sends anything.
        IMemoryWriteTransaction write = Handle(2).GetLiveInstrumentMemoryBlocks()
            .CaptureWriteTransaction(RamAndEeprom(), new[] { MemoryTypeID.RAM }, WriteTransactionTarget.Volatile, true);
        Assert.Throws<InstrumentHandleNotFoundException>(() => programmer.Write(Handle(2), write, false, false));
    }

    [Fact]
    public void EachOfSeveralInstrumentsIsFoundByAnEqualHandle()
    {
        var programmer = new FirmwareProgrammer(null);
        // Three entries that differ only by channel stay separate keys.
        programmer.FirmwareProtocols.Add(Handle(0), new NullFirmwareProtocol());
        programmer.FirmwareProtocols.Add(Handle(1), new NullFirmwareProtocol());
        programmer.FirmwareProtocols.Add(Handle(2), new NullFirmwareProtocol());

        Assert.True(programmer.FirmwareProtocols.ContainsKey(Handle(0)));
        Assert.True(programmer.FirmwareProtocols.ContainsKey(Handle(1)));
        Assert.True(programmer.FirmwareProtocols.ContainsKey(Handle(2)));
        // The same channel with a different firmware id is a different key.
        Assert.False(programmer.FirmwareProtocols.ContainsKey(Handle(1, firmwareId: 6)));
    }

    [Fact]
    public void CapturingAMissingBlockOrAnInvalidInstrumentFails()
    {
        IPhysicalMemoryBlockCollection live = Handle(0).GetLiveInstrumentMemoryBlocks();
        // XRAM is not among the blocks RamAndEeprom defines, so capturing it throws
        // EngineeringException.
        Assert.Throws<EngineeringException>(() =>
            live.CaptureWriteTransaction(RamAndEeprom(), new[] { MemoryTypeID.XRAM }, WriteTransactionTarget.Volatile, false));

        // No firmware behind platform code 0: it identifies nothing and offers no commands.
        IFirmwareProtocol none = FirmwareProtocolFactory.Create((byte)0);
        Assert.Null(none.Identify(0));
        // Platform code 1 gives no protocol at all, unlike code 0.
        Assert.Null(FirmwareProtocolFactory.Create((byte)1));
        var commDef = new InstrumentCommDef(Handle(0), none, RamAndEeprom());
        // With a protocol that identifies nothing, the instrument is reported as not valid.
        Assert.False(commDef.IsInstrumentValid());
    }

    [Fact]
    public void SparseWriteEntriesCarryTypeAddressAndAWordOfTheTypesWidth()
    {
        // An entry is the type byte, a 3-byte big-endian address, then a value whose width depends
        // on the type: type 0 carries 3 bytes, type 2 carries 4, and type 3 carries 1, of which
        // only the low byte 0x78 is kept.
        Assert.Equal(new byte[] { 0, 0x01, 0x23, 0x45, 0xAB, 0xCD, 0xEF }, new AddressValuePair(0, 0x012345, 0xABCDEF).DataStream);
        Assert.Equal(new byte[] { 2, 0, 0, 0x10, 0x12, 0x34, 0x56, 0x78 }, new AddressValuePair(2, 0x10, 0x12345678).DataStream);
        Assert.Equal(new byte[] { 3, 0, 0, 0x10, 0x78 }, new AddressValuePair(3, 0x10, 0x12345678).DataStream);
        // Building the entry or its stream with type ushort.MaxValue throws
        // MemoryGroupIDInvalidException.
        Assert.Throws<MemoryGroupIDInvalidException>(() => new AddressValuePair(ushort.MaxValue, 0, 0).DataStream);
    }
}
