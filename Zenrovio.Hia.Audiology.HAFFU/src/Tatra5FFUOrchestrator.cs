/*
 * Adapts the firmware field update to the Tatra5 programmer. Its memory-type and name properties
 * point the inherited Tatra3 flow at the BCM15 information block, BCM EEPROM, static sections and
 * public key memory. CreateDynamicCm3MemoryBlocks supplies the BCM block pairs. The SDA start
 * address lives in the low 24 bits of SysMem word 0 and is changed by read-modify-write. Raw
 * firmware rows and EEPROM segments both go through WriteRawSegment, which fills the shared buffer
 * and writes one range per call, while forced bytes are written one at a time.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using Zenrovio.Hia.Audiology.HAFFU.Implementation;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.FirmwareCommunications;

namespace Zenrovio.Hia.Audiology.HAFFU
{
    /// <summary>
    /// Firmware File Update (FFU) Communications Handler
    /// </summary>
    /// <exclude/>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class Tatra5FFUOrchestrator : Tatra3FFUOrchestrator
    {
        // 24 bit address mask
        private const ulong StartAddressMask = 0xFFFFFF;

        /// <summary>
        /// Constructor
        /// </summary>
        public Tatra5FFUOrchestrator(CommunicationsBase.Hia.IHearingAidFirmwareUpgradeProgress progressInterface) : base(progressInterface)
        {
            // Sets SDABytesToSkip to 4, where Tatra4FFUOrchestrator uses 0.
            SDABytesToSkip = 4;
        }

        protected override string SsiBlockName => "Tatra5SSI";

        protected override MemoryTypeID Cm3InformationMemoryBlock => MemoryTypeID.EEPROM_BCM15Information;
        protected override string PreProcessorXmlFilePath
        {
            get
            {
                return "FFU-Tatra5\\Current\\Tatra5FFUPreProcessor.xml";
            }
        }
        protected override string Cm3Name => "bcm-cm3";
        protected override MemoryTypeID Cm3EepromMemoryType => MemoryTypeID.BCM_EEPROM;
        protected override MemoryTypeID EepromStaticSection2MemoryType => MemoryTypeID.EEPROM_StaticSection2;
        protected override MemoryTypeID EepromStaticSection1MemoryType => MemoryTypeID.EEPROM_StaticSection1;
        protected override MemoryTypeID PublicKeyMemoryType => MemoryTypeID.EEPROM_PublicKeyMemory;


        // Programmer-specific SDA start address
        protected override UInt64 GetSDAStartAddress()
        {
            LogInfoEntry(string.Format(CultureInfo.InvariantCulture, "Tatra5FFUOrchestrator::GetSDAStartAddress"));

            ffuCommDef.FirmwareProtocol.Read(ffuCommDef.InstrumentHandle, ffuCommDef.FirmwareData, MemoryTypeID.SysMem, true);
            // Only the low 24 bits of word 0 form the address. For example, word 0 = 0xFF00123456
            // yields 0x123456.
            UInt64 baseAddress = (ffuCommDef.FirmwareData.MemoryBlockCollection.CreateOrFind(MemoryTypeID.SysMem)).Data(0) & StartAddressMask;
            return (baseAddress);
        }

        // Programmer-specific SDA start address
        protected override void SetSDAStartAddress(UInt64 address)
        {
            LogInfoEntry(string.Format(CultureInfo.InvariantCulture, "Tatra5FFUOrchestrator::SetSDAStartAddress - {0:X4}", address));

            try
            {
                // Get current Boot Control Word value
                ffuCommDef.FirmwareProtocol.Read(ffuCommDef.InstrumentHandle, ffuCommDef.FirmwareData, MemoryTypeID.SysMem, true);
                // The word is read fresh from the device, so its upper 40 bits are kept unchanged
                // when it is written back.
                UInt64 baseAddress = (ffuCommDef.FirmwareData.MemoryBlockCollection.CreateOrFind(MemoryTypeID.SysMem)).Data(0);

                // Mask-off lower 24 bits
                baseAddress &= 0xFFFFFFFFFF000000;

                // Add new address
                baseAddress |= (address & StartAddressMask);

                // Download new value
                ffuCommDef.FirmwareData.MemoryBlockCollection.CreateOrFind(MemoryTypeID.SysMem).Data(0, baseAddress);
                // Example: current word 0xFF00123456 and address 0x789ABC give 0xFF00789ABC.
                // Address bits above bit 23 are dropped, so 0x1789ABC writes the same value.
                ffuCommDef.FirmwareProtocol.Write(ffuCommDef.InstrumentHandle, ffuCommDef.FirmwareData, MemoryTypeID.SysMem, true, true, false);
            }
            catch(Exception ex)
            {
                LogErrorEntry("Tatra5FFUOrchestrator::VerifyAidsAreIdle - Unable to set new Firmware start address " + ffuCommDef.InstrumentHandle.ProgrammerChannel.ToString(CultureInfo.InvariantCulture));
                // Any failure in the read, modify or write step is logged with the programmer
                // channel. It is then rethrown as HAFFUFailedException, with the original
                // exception as the inner exception.
                throw new HAFFUFailedException("Unable to set SDA start address", ex);
            }
        }

        protected override void WriteRawDataToMemoryBank(StreamReader stream, FWBlock fwb, MemoryTypeID memoryBank)
        {
            System.Collections.Generic.List<byte> memoryBlockDataList = new System.Collections.Generic.List<byte>();
            // Reads fwb.length hex lines and keeps only those after the first bytesToSkip. For
            // example, length 10 with bytesToSkip 4 writes 6 bytes at address + 4. Unlike the
            // Tatra4 EEPROM path, lines between length and fwb.total are not consumed here.
            for (uint i = 0; i < fwb.length; i++)
            {
                string line = stream.ReadLine();
                // The end of the stream stops reading, and the bytes collected so far are still
                // written.
                if (line == null) break;
                if (i >= fwb.bytesToSkip)
                {
                    memoryBlockDataList.Add(Convert.ToByte(line.Trim(), 16));
                }
            }
            WriteRawSegment(memoryBank, fwb.address + fwb.bytesToSkip, memoryBlockDataList.ToArray());
        }

        protected override void WriteRawEEPROMSegment(ulong address, Byte[] data)
        {
            // EEPROM segments take the same path as memory-bank writes, with EEPROM as the bank.
            WriteRawSegment(MemoryTypeID.EEPROM, address, data);
        }

        private void WriteRawSegment(MemoryTypeID memoryBank, ulong address, byte[] data)
        {
            MemoryRange ourMemoryRange = new MemoryRange();
            // The cast keeps the low 32 bits of the address. Unlike the Tatra4 override, there is
            // no 16-bit range check.
            ourMemoryRange.StartAddress = (UInt32)(address);
            ourMemoryRange.MemoryTypeID = memoryBank;
            ourMemoryRange.Length = (UInt32)data.Length;

            var memoryBlockData = ffuCommDef.FirmwareData.MemoryBlockCollection.CreateOrFind(ourMemoryRange.MemoryTypeID);
            // Fills the buffer at consecutive addresses, then a single Write covers the whole
            // range. Empty data gives a zero-length range.
            for (uint i = 0; i < data.Length; ++i)
                memoryBlockData.Data(ourMemoryRange.StartAddress + i, data[i]);

            LogDebugEntry(string.Format(CultureInfo.InvariantCulture, "Tatra5FFUOrchestrator::WriteRawByte - {0}:{1}+{2}", ourMemoryRange.MemoryTypeID, ourMemoryRange.StartAddress.ToString("X4", CultureInfo.InvariantCulture), data.Length));

            ffuCommDef.FirmwareProtocol.Write(ffuCommDef.InstrumentHandle, ffuCommDef.FirmwareData.MemoryBlockCollection, new MemoryRange[] { ourMemoryRange }, false, true);
        }


        protected override bool VerifyWriteSuccess(FileBlock fb, MemoryTypeID memoryBank)
        {
            // Delegates to the three-argument overload, passing false as the last argument.
            return VerifyWriteSuccess(fb, memoryBank, false);
        }


        // Write data into EEPROM buffer
        protected override void WriteForceByte(System.Collections.Generic.List<ByteSet> bsList)
        {
            if (bsList == null || bsList.Count == 0)
                return;

            // Unlike Tatra4, there is no RF-profile filter here. Every entry is written, each with
            // its own one-byte Write.
            foreach (ByteSet bs in bsList)
            {
                MemoryRange memRange = new MemoryRange();
                memRange.StartAddress = bs.address;
                memRange.MemoryTypeName = "EEPROM";
                memRange.MemoryTypeID = MemoryTypeID.EEPROM;
                memRange.Length = 1;

                MemoryRange[] ourMemoryRangeCollection = {
                    memRange
                };

                ffuCommDef.FirmwareData.MemoryBlockCollection.CreateOrFind(memRange.MemoryTypeID).Data(bs.address, bs.data);

                LogDebugEntry("Tatra5FFUOrchestrator::WriteRawEEPROM - " + ourMemoryRangeCollection[0].StartAddress.ToString("X6", CultureInfo.InvariantCulture));

                ffuCommDef.FirmwareProtocol.Write(ffuCommDef.InstrumentHandle, ffuCommDef.FirmwareData.MemoryBlockCollection, ourMemoryRangeCollection, true, true);
            }
        }

        protected override DynamicCm3MemoryBlocks CreateDynamicCm3MemoryBlocks(ActiveCM3 activeCm3)
        {
            // Supplies the BCM pairs for static section, wireless configuration and wireless
            // information, resolved against the given active image.
            return new DynamicBcmMemoryBlocks(activeCm3);
        }
    }
}
