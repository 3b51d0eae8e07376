/*
 * Checks the firmware memory model. Blocks hold fixed-width words in a chosen byte order and track
 * which locations are dirty, and a collection finds blocks by memory type or by name. Transactions
 * either snapshot blocks for a write or bring read-back data into them. The RAM-to-EEPROM name map
 * tells both kinds of transaction which block backs RAM, so data that is read lands in both
 * blocks. Further tests cover the type-to-type MemoryBlockMap, child blocks overlaid on a parent,
 * data-changed events, loading a firmware image text file, and the exceptions raised for bad
 * requests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Xunit;
using Zenrovio.Hia.Engineering;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Engineering.Firmware.Memory.Tests
{
    public class MemoryBlockTests
    {
        // Two 16-bit big-endian blocks of 4 words: RAM and the EEPROM that backs it.
        private static MemoryBlockCollection RamAndEeprom()
        {
            var blocks = new MemoryBlockCollection();
            // In these tests the first constructor argument is the size in bytes: 8 bytes of
            // 16-bit words gives the 4 words set here.
            blocks.Add(new MemoryBlockDefinition(8, 16, true) { MemoryType = MemoryTypeID.RAM, BufferLengthInWords = 4 });
            blocks.Add(new MemoryBlockDefinition(8, 16, true) { MemoryType = MemoryTypeID.EEPROM, BufferLengthInWords = 4 });
            return blocks;
        }

        /// <summary>
        /// Keyed by block name; both the write capture and the read transaction take it to pair RAM
        /// with EEPROM.
        /// </summary>
        private static readonly Dictionary<string, string> RamToEeprom = new Dictionary<string, string> { { "RAM", "EEPROM" } };

        [Fact]
        public void WriteTransactionCapturesBlocksAndMarksThemWritten()
        {
            var blocks = RamAndEeprom();
            MemoryBlockDefinition ram = blocks.Find(MemoryTypeID.RAM);
            // This write makes location 1 dirty while location 0 stays clean, as the asserts
            // further down show.
            ram.Data(1, 0x1234);

            IMemoryWriteTransaction write = blocks.CaptureWriteTransaction(new[] { "RAM" }, RamToEeprom, WriteTransactionTarget.VolatileCopiedToNonVolatile, true);
            // The value changes after the capture, so the 0x1234 asserted below shows that the
            // transaction holds its own copy of the data.
            ram.Data(1, 0x5678);

            Assert.Equal(new[] { "RAM" }, write.BlocksToWrite);
            Assert.Equal(new[] { MemoryTypeID.RAM }, write.BlocksToWriteByID);
            Assert.True(write.CommitRamToEeprom);
            Assert.Equal(MemoryTypeID.EEPROM, write.RamEepromSpecification[MemoryTypeID.RAM]);
            Assert.Equal(0x1234UL, write.MemoryBlocks.Find("RAM").Data(1));
            Assert.True(write.MemoryBlocks.Find("RAM").IsDataModified);
            Assert.True(ram.IsLocationDirty(1));
            Assert.False(ram.IsLocationDirty(0));

            // After a failed transaction, location 0, which was clean before, reads as dirty
            // again.
            blocks.RestoreInstrumentStateGivenFailedTransaction(write);
            Assert.True(ram.IsLocationDirty(0));
        }

        [Fact]
        public void ReadTransactionIsAppliedToBlocksAndEeprom()
        {
            var blocks = RamAndEeprom();
            // The clone stands in for the buffer that an instrument read fills; it is changed here
            // and then applied, and the original blocks stay untouched until ApplyReadTransaction.
            MemoryBlockCollection read = blocks.CreateTransactionClone();
            MemoryBlockDefinition readRam = read.Find(MemoryTypeID.RAM);
            readRam.SetDataRange(0, new byte[] { 0xAB, 0xCD, 1, 2, 3, 4, 5, 6 }, 0, 8);
            readRam.UpdateInstrumentState(0, 8, true);

            blocks.ApplyReadTransaction(new MemoryBlockReadTransaction(new[] { "RAM" }, read, RamToEeprom, true));

            foreach (MemoryTypeID type in new[] { MemoryTypeID.RAM, MemoryTypeID.EEPROM })
            {
                // The blocks are big-endian, so bytes AB CD become word 0 = 0xABCD. EEPROM gets
                // the same value through the RAM-to-EEPROM map, and neither block is left marked
                // modified.
                Assert.Equal(0xABCDUL, blocks.Find(type).Data(0));
                Assert.False(blocks.Find(type).IsDataModified);
            }
        }

        [Fact]
        public void MemoryBlockMapTranslatesBetweenTypesAndNames()
        {
            var map = new MemoryBlockMap();
            map.Add(MemoryTypeID.RAM, MemoryTypeID.EEPROM);

            // The cast exposes the same pairs keyed by names, so RAM maps to the string "EEPROM".
            Assert.Equal("EEPROM", ((Dictionary<string, string>)map)["RAM"]);
            Assert.Equal(MemoryTypeID.EEPROM, map[MemoryTypeID.RAM]);
            Assert.True(map.Contains(new KeyValuePair<MemoryTypeID, MemoryTypeID>(MemoryTypeID.RAM, MemoryTypeID.EEPROM)));

            MemoryTypeID missing;
            Assert.False(map.TryGetValue(MemoryTypeID.XRAM, out missing));
            Assert.Equal((MemoryTypeID)(-1), missing);
            Assert.True(map.Remove(MemoryTypeID.RAM));
            Assert.Empty(map.Keys);
        }

        [Fact]
        public void RemovingAKeyTheMapDoesNotHoldReturnsFalseAndKeepsTheMap()
        {
            var map = new MemoryBlockMap();
            map.Add(MemoryTypeID.RAM, MemoryTypeID.EEPROM);

            Assert.False(map.Remove(MemoryTypeID.XRAM));
            Assert.Equal(new[] { MemoryTypeID.RAM }, map.Keys);
            Assert.Equal(MemoryTypeID.EEPROM, map[MemoryTypeID.RAM]);
        }

        [Theory]
        [InlineData(true, new byte[] { 0x12, 0x34, 0x56 })]
        [InlineData(false, new byte[] { 0x56, 0x34, 0x12 })]
        public void WordsArePackedByEndiannessAndWidth(bool bigEndian, byte[] expected)
        {
            var block = new MemoryBlockDefinition(6, 24, bigEndian);
            // 6 bytes of 24-bit words make 2 words. The value is wider than 24 bits, so its top
            // byte 0xFF is dropped and word 1 holds 0x123456.
            block.Data(1, 0xFF123456);

            // Word 1 starts at byte 3; big-endian order gives 12 34 56, and little-endian order
            // gives 56 34 12.
            Assert.Equal(expected, block.Read(3, 3));
            Assert.Equal(0x123456UL, block.Data(1));
        }

        [Fact]
        public void ChildBlockOverlaysItsParent()
        {
            var blocks = new MemoryBlockCollection();
            blocks.Add(new MemoryBlockDefinition(16, 16, true) { MemoryType = MemoryTypeID.XRAM, BaseInstrumentAddress = 0x100 });
            // The child's 8-bit words start at 0x102, inside the parent's 16-bit words that start
            // at 0x100.
            var child = new MemoryBlockDefinition(4, 8, true) { MemoryType = MemoryTypeID.YRAM, BaseInstrumentAddress = 0x102, ParentMemoryType = MemoryTypeID.XRAM };
            blocks.Add(child);

            child.Data(1, 0xAB);

            // For these bases the mapping is offset by one word. Child word 1 shows up in parent
            // word 2 as 0x00AB, child address 2 maps to parent address 3, and two child words from
            // address 1 span two parent words.
            Assert.Equal(0x00ABUL, blocks.Find(MemoryTypeID.XRAM).Data(2));
            Assert.Equal(3u, child.CalcParentAddress(2));
            Assert.Equal(2u, child.CalcParentRangeLength(1, 2));
            Assert.Equal(MemoryTypeID.XRAM, child.GetParentBlockSpecification().MemoryType);
        }

        [Fact]
        public void ChangingTheMemoryTypeRekeysTheCollection()
        {
            var blocks = new MemoryBlockCollection();
            var block = new MemoryBlockDefinition(2, 16, false);
            blocks.Add(block);

            // The type is set after Add, so the collection has to re-key the block: afterwards it
            // is found by its new type and by its name, and nothing is found under Undefined.
            block.MemoryType = MemoryTypeID.FrontEnd;

            Assert.Same(block, blocks.Find(MemoryTypeID.FrontEnd));
            Assert.Same(block, blocks.Find("FrontEnd"));
            Assert.Null(blocks.Find(MemoryTypeID.Undefined));
        }

        [Fact]
        public void DataChangedEventsFollowAddressAndSuspension()
        {
            var block = new MemoryBlockDefinition(8, 16, false);
            var seen = new List<int>();
            // The handler is registered under key 2 of the indexed event and records the
            // StartAddress of each change it receives.
            block.ChildMemoryBlockDataChanged[2] += (s, e) => seen.Add(e.StartAddress);

            block.Data(1, 1);
            block.SetDataRange(3, new byte[] { 9, 9 }, 0, 2);
            block.SuspendMemoryBlockDataChangedEvent();
            block.Data(2, 1);

            // Only the Data(1, 1) write reaches the handler, reported at address 1. The range
            // write at 3 and the write made after suspension do not, and suspension clears
            // DataChangedEventEnable.
            Assert.Equal(new[] { 1 }, seen);
            Assert.False(block.DataChangedEventEnable);
        }

        [Fact]
        public void LoadFirmwareImageSplitsRangesAndFillsBlocks()
        {
            var blocks = new MemoryBlockCollection();
            blocks.Add(new MemoryBlockDefinition(32, 16, true) { MemoryName = "XRAM" });
            string file = Path.GetTempFileName();
            // Each X line gives a hexadecimal word address and value for the block named XRAM;
            // addresses 0, 1 and 4 leave a gap at 2 and 3.
            File.WriteAllText(file, "X0000 0011\nX0001 0022\nX0004 0044\nN\n");
            try
            {
                MemoryRange[] ranges = blocks.LoadFirmwareImage(file);

                // Contiguous addresses 0 and 1 form one range of 2 words, and address 4 forms a
                // range of 1 word; each range is shown as name:start+count.
                Assert.Equal(new[] { "XRAM:0000+0002", "XRAM:0004+0001" }, Array.ConvertAll(ranges, r => r.ToString()));
                Assert.Equal(0x44UL, blocks.Find("XRAM").Data(4));
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void LoadFirmwareImageWritesEachContiguousWordAtItsOwnAddress()
        {
            var blocks = new MemoryBlockCollection();
            blocks.Add(new MemoryBlockDefinition(32, 16, true) { MemoryName = "XRAM" });
            string file = Path.GetTempFileName();
            File.WriteAllText(file, "X0000 0011\nX0001 0022\nX0002 0033\nN\n");
            try
            {
                blocks.LoadFirmwareImage(file);

                MemoryBlockDefinition xram = blocks.Find("XRAM");
                // Three contiguous lines must land at words 0, 1 and 2, each at its own address.
                Assert.Equal(new[] { 0x11UL, 0x22UL, 0x33UL }, new[] { xram.Data(0), xram.Data(1), xram.Data(2) });
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void InvalidRequestsAreRejected()
        {
            var blocks = RamAndEeprom();
            blocks.Add(new MemoryBlockDefinition(4, 16, true) { MemoryType = MemoryTypeID.XRAM, BufferLengthInWords = 2 });

            // RAM has 4 words and XRAM has 2, and copying between them raises
            // EngineeringException.
            Assert.Throws<EngineeringException>(() => blocks.Copy(MemoryTypeID.RAM, MemoryTypeID.XRAM));
            Assert.Throws<EngineeringException>(() => blocks.Copy("RAM", "NoSuchBlock"));
            // An unknown block name raises EngineeringException, whether it is passed to Copy or
            // listed in a write capture.
            Assert.Throws<EngineeringException>(() => blocks.CaptureWriteTransaction(new[] { "NoSuchBlock" }, RamToEeprom, WriteTransactionTarget.Volatile, false));
            // XRAM holds only words 0 and 1, so index 2 is out of range.
            Assert.Throws<ArgumentOutOfRangeException>(() => blocks.Find(MemoryTypeID.XRAM).Data(2));
            // An unknown name gives -1 instead of throwing.
            Assert.Equal(-1, MemoryBlockDefinition.GetIdOfMemoryString("NoSuchBlock"));
        }
    }
}
