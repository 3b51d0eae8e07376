/*
 * Tests the engineering file formats: object files loaded both as address ranges and as memory
 * blocks, DE files of hex words one per line, EDF flash images that list DE files with their
 * EEPROM addresses, and EEPROM image text made of a header followed by block sections. Each test
 * instance works in its own temporary directory, which the constructor creates and Dispose deletes
 * together with everything in it. Write puts the given lines in that directory and returns the
 * full path, which later asserts compare against.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Xunit;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.IO;

namespace Zenrovio.Hia.Engineering.IO.Tests
{
    public class EngineeringIOTests : IDisposable
    {
        /// <summary>
        /// A GUID in "N" format gives every instance a directory name no other instance uses.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "EngIOTests" + Guid.NewGuid().ToString("N"));

        public EngineeringIOTests() { Directory.CreateDirectory(dir); }
        /// <summary>
        /// The recursive delete removes every file a test wrote, including files that Save created.
        /// </summary>
        public void Dispose() { Directory.Delete(dir, true); }

        string Write(string name, params string[] lines)
        {
            string path = Path.Combine(dir, name);
            File.WriteAllLines(path, lines);
            return path;
        }

        /// <summary>
        /// Builds a block of 16-bit words whose byte length is twice the word count: Block(1, 2, 3)
        /// is 6 bytes with words 1, 2 and 3.
        /// </summary>
        static MemoryBlockDefinition Block(params ulong[] words)
        {
            MemoryBlockDefinition block = new MemoryBlockDefinition((uint)words.Length * 2, 16, true);
            block.BufferLengthInWords = words.Length;
            for (uint i = 0; i < words.Length; i++) block.Data(i, words[i]);
            return block;
        }

        [Fact]
        public void ObjectFileLoadsRangesForDownload()
        {
            // P lines at 0x10 and 0x11 are consecutive and merge into one PRAM range; 0x12 is
            // missing, so 0x13 starts a second range, the X line makes a third, and N ends the
            // file.
            string path = Write("verify.obj", "P 0010 1234", "P 0011 5678", "P 0013 9ABC", "X 0000 0001", "N");
            RCoreObjectFile file = new RCoreObjectFile(path);
            file.Load();

            Assert.Equal(3, file.RangeCollection.Count);
            RCoreObjectRange first = file.RangeCollection[0];
            Assert.Equal(MemoryTypeID.PRAM, first.MemoryTypeID);
            Assert.Equal(new ulong[] { 0x1234, 0x5678 }, first.Data);
            Assert.Equal(2u, first.Range.Length);
            Assert.Equal(0x13u, file.RangeCollection[1].StartAddress);
            Assert.Equal(new ulong[] { 1 }, file.RangeCollection[2].Data);
            // The entry point reported is 0x10, the address of the first P line.
            Assert.Equal(0x10u, file.SubProgramEntryPoint);

            // The same file read by CFXObjectFile gives memory blocks: the first holds the two
            // PRAM words in length 4, and the third belongs to the XRAM group.
            CFXObjectFile cfx = new CFXObjectFile(path);
            cfx.Load();
            MemoryBlockDefinition[] blocks = cfx.MemoryBlocks;
            Assert.Equal(MemoryGroupID.XRAM, blocks[2].MemoryGroup);
            Assert.Equal(4u, blocks[0].Length);
            Assert.Equal(0x5678ul, blocks[0].Data(1));
        }

        [Fact]
        public void ObjectFileErrors()
        {
            // A missing file surfaces as ApplicationException, with the FileNotFoundException as
            // its inner exception.
            Exception missing = Assert.Throws<ApplicationException>(() => new CFXObjectFile(Path.Combine(dir, "none.obj")).Load());
            Assert.IsType<FileNotFoundException>(missing.InnerException);
            // An unknown record letter (Q) also fails the load with ApplicationException.
            Assert.Throws<ApplicationException>(() => new RCoreObjectFile(Write("bad.obj", "Q 0000 0001", "N")).Load());
        }

        [Fact]
        public void DEFileSavesAndLoadsHexWords()
        {
            string path = Path.Combine(dir, "block.de");
            // Save writes each word as four uppercase hex digits on its own line.
            new DEFile { FileName = path, MemoryBlock = Block(0x0001, 0xABCD, 0x00FF) }.Save();
            Assert.Equal(new[] { "0001", "ABCD", "00FF" }, File.ReadAllLines(path));

            MemoryBlockDefinition target = Block(0, 0, 0, 0);
            // StartAddress 1 puts file word 0 into block word 1, so 0xABCD lands in word 2 and
            // 0x00FF in word 3.
            new DEFile { FileName = path, MemoryBlock = target, StartAddress = 1 }.Load();
            Assert.Equal(0xABCDul, target.Data(2));
            Assert.Equal(0x00FFul, target.Data(3));
        }

        [Fact]
        public void DEFileStopsAtBadLineOrBlankLine()
        {
            MemoryBlockDefinition target = Block(0, 0, 0);
            // "zz" is not hex, so reading throws FileLoadException, but 0x11 is already stored in
            // word 0 and word 1 stays 0.
            using (DEFileReader reader = new DEFileReader(Write("bad.de", "0011", "zz", "0022")))
                Assert.Throws<FileLoadException>(() => reader.Read(target, 0));
            Assert.Equal(0x11ul, target.Data(0));
            Assert.Equal(0ul, target.Data(1));

            List<uint> words = new List<uint>();
            // A line holding only whitespace ends the read without an error, so 0x0022 after it is
            // never read.
            using (DEFileReader reader = new DEFileReader(Write("blank.de", "0011", " ", "0022")))
                reader.Read(words);
            Assert.Equal(new uint[] { 0x11 }, words);
        }

        [Fact]
        public void EdfImageSavesAndLoadsBlocks()
        {
            // One block at 0x100 and one at 0x20000, both in the FORCE_NONE group, each saved to
            // its own DE file.
            MemoryBlockDefinition low = Block(0x12AB, 0x0003);
            low.BaseInstrumentAddress = 0x100;
            low.MemoryGroup = MemoryGroupID.FORCE_NONE;
            MemoryBlockDefinition high = Block(0x00FF);
            high.BaseInstrumentAddress = 0x20000;
            high.MemoryGroup = MemoryGroupID.FORCE_NONE;
            string edf = Path.Combine(dir, "image.edf");
            List<string> names = new List<string> { Path.Combine(dir, "low.de"), Path.Combine(dir, "high.de") };
            new EDFFlashMemoryImage(edf, new List<MemoryBlockDefinition> { low, high }, names).Save();

            EDFFlashMemoryImage image = new EDFFlashMemoryImage(edf);
            image.Load();
            MemoryBlockDefinition[] blocks = image.MemoryBlocks;
            Assert.Equal(2, blocks.Length);
            Assert.Equal(names, image.FileNames);
            // On load the block at 0x100 comes back as EEPROM_PAGE_0 with 16-bit words, and the
            // one at 0x20000 as EEPROM_ADDRESSIBLE.
            Assert.Equal(MemoryTypeID.EEPROM_PAGE_0, blocks[0].MemoryType);
            Assert.Equal(0x100u, blocks[0].BaseInstrumentAddress);
            Assert.Equal(16, blocks[0].BitsPerWord);
            Assert.Equal(0x3ul, blocks[0].Data(1));
            Assert.Equal(MemoryTypeID.EEPROM_ADDRESSIBLE, blocks[1].MemoryType);
            Assert.Equal(0x20000u, blocks[1].BaseInstrumentAddress);
        }

        // An address spaced off its key, and a non-.de file listed before the data file: the block keeps its
        // address, and Save writes it back into its own data file, leaving the other file alone.
        [Fact]
        public void EdfImageReadsSpacedAddressAndSavesBlockToItsOwnFile()
        {
            string other = Write("notes.txt", "keep me");
            string data = Write("low.de", "12AB", "0003");
            // The keys are followed by a tab, while the address line has two spaces after its key.
            string edf = Write("spaced.edf", "#", "filename:\tnotes.txt", "filename:\tlow.de", "eeprom_address:  0x100");

            EDFFlashMemoryImage image = new EDFFlashMemoryImage(edf);
            image.Load();
            Assert.Equal(0x100u, Assert.Single(image.MemoryBlocks).BaseInstrumentAddress);

            image.Save();
            // The listed notes file keeps its text after Save.
            Assert.Equal(new[] { "keep me" }, File.ReadAllLines(other));

            EDFFlashMemoryImage reloaded = new EDFFlashMemoryImage(edf);
            reloaded.Load();
            // After saving, the image lists only the data file, by its full path.
            Assert.Equal(new List<string> { data }, reloaded.FileNames);
            MemoryBlockDefinition block = Assert.Single(reloaded.MemoryBlocks);
            Assert.Equal(0x100u, block.BaseInstrumentAddress);
            Assert.Equal(0x3ul, block.Data(1));
        }

        [Fact]
        public void EdfImageNamingAMissingDataFileFails()
        {
            // Naming a DE file that does not exist fails the load with ApplicationException.
            string edf = Write("broken.edf", "#", "filename:\tmissing.de", "eeprom_address:\t0x0");
            Assert.Throws<ApplicationException>(() => new EDFFlashMemoryImage(edf).Load());
        }

        [Fact]
        public void EepromImageReadsHeaderAndMatchingBlock()
        {
            // A comma-separated header ends at "End of Header."; each block gives its type, group,
            // word width and base address before its hex words, which lie between "Start of
            // Block:" and "End of Block.".
            string path = Write("image.txt",
                "# EEPROM image", "Platform:,12,3", "Firmware:,40,7", "End of Header.",
                "Memory Block:,PRAM," + (int)MemoryTypeID.PRAM,
                "Memory Group:,PROGRAM," + (int)MemoryGroupID.PROGRAM,
                "Bits Per Word:,16", "Base Address:,0100",
                "Start of Block:", "00AB", "1234", "End of Block.",
                "End of Parameters.");
            MemoryBlockDefinition block = Block(0, 0);
            block.MemoryType = MemoryTypeID.PRAM;
            block.MemoryGroup = MemoryGroupID.PROGRAM;
            using (EEPROMImageReader reader = new EEPROMImageReader(path))
            {
                // The platform id is 12, the first field after "Platform:", and
                // FittingBreakingVersion is 7, the second field after "Firmware:".
                FirmwareConfig config = reader.ReadElectricalHeader();
                Assert.Equal(12, config.PlatformID);
                Assert.Equal(7, config.FittingBreakingVersion);
                // Read fills the block that matches the section's PRAM type and PROGRAM group, so
                // word 1 becomes 0x1234.
                reader.Read(block);
                // At "End of Parameters." block info comes back with type FORCE_ULONG, and reading
                // past that throws ApplicationException.
                Assert.Equal(MemoryTypeID.FORCE_ULONG, reader.ReadBlockInfo().MemoryType);
                Assert.Throws<ApplicationException>(() => reader.ReadBlockInfo());
            }
            Assert.Equal(0x1234ul, block.Data(1));
        }
    }
}
