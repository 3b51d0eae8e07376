/*
 * Holds the Tatra4 programmer steps of the firmware field update, plus the upgrade classes and
 * factories for Tatra4, Tatra5 and Faraday1. Tatra4FFUOrchestrator overrides the memory hooks of
 * its base orchestrator. It reads the SDA start address from SysMem and loads hex text rows and
 * single forced bytes into the shared EEPROM buffer in ffuCommDef.FirmwareData. It writes each
 * range to the instrument and checks written blocks by checksum. The upgrade classes differ mainly
 * in their platform ID and in the XML paths they pass to inherited loaders, and Faraday1 also maps
 * each progress step onto an overall fraction. Each factory's Create builds the matching upgrade
 * object.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.CommunicationsBase.Hia;
using Zenrovio.Hia.Audiology.HAFFU.Implementation;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.FirmwareCommunications;
using Zenrovio.Hia.Engineering.InstrumentCommunications;
using log4net;

namespace Zenrovio.Hia.Audiology.HAFFU
{
    /// <summary>
    /// Firmware File Update (FFU) Communications Handler
    /// </summary>
    /// <exclude/>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class Tatra4FFUOrchestrator : Tatra2FFUOrchestrator
    {
        /// <summary>
        /// A single logger for the class, shared by every instance.
        /// </summary>
        private static readonly ILog m_log = LogManager.GetLogger(typeof(Tatra4FFUOrchestrator));

        /// <summary>
        /// Constructor
        /// </summary>
        public Tatra4FFUOrchestrator(IHearingAidFirmwareUpgradeProgress progressInterface)
            : base(progressInterface)
        {
            // Stores the progress interface again in the inherited field after the base
            // constructor has run. It sets SDABytesToSkip to 0, where Tatra5FFUOrchestrator uses
            // 4.
            _progressInterface = progressInterface;
            SDABytesToSkip = 0;
        }

        // Programmer-specific SDA start address
        protected override void SetSDAStartAddress(UInt64 address)
        {
            // No-op
        }

        // Programmer-specific SDA start address
        protected override UInt64 GetSDAStartAddress()
        {
            m_log.Info(string.Format(CultureInfo.InvariantCulture, "Tatra4FFUOrchestrator::GetSDAStartAddress"));

            // Reads SysMem from the instrument into FirmwareData, so the two words taken below
            // reflect the device.
            ffuCommDef.FirmwareProtocol.Read(ffuCommDef.InstrumentHandle, ffuCommDef.FirmwareData, MemoryTypeID.SysMem, true);
            UInt64 baseAddress1 = (ffuCommDef.FirmwareData.MemoryBlockCollection.CreateOrFind(MemoryTypeID.SysMem)).Data(0);
            UInt64 baseAddress2 = (ffuCommDef.FirmwareData.MemoryBlockCollection.CreateOrFind(MemoryTypeID.SysMem)).Data(1);

            // The result is a 24-bit address. The low byte of word 0 supplies bits 16-23 and word
            // 1 is added beneath it. For example, word 0 = 0x1A2 and word 1 = 0x0400 give (0xA2 <<
            // 16) + 0x400 = 0xA20400. Any higher bits of word 0 are ignored.
            return ((baseAddress1 & 0xFF) << 16) + baseAddress2;
        }

        // Programmer-specific
        protected override Boolean VerifyEEPromWriteSuccess(FileBlock fb)
        {
            // One MemoryRange is reused for every block, and its fields are overwritten on each
            // pass.
            MemoryRange ourMemoryRange = new MemoryRange();
            for (int fbIndex = 0; fbIndex < fb.FirmwareImageBlocks.Count; ++fbIndex)
            {
                FWBlock fwb = fb.FirmwareImageBlocks[fbIndex];
                // Checks only the part of each block after its skipped leading bytes. For example,
                // address 0x200, length 64 and bytesToSkip 4 check 60 bytes from 0x204.
                ourMemoryRange.Length = fwb.length - fwb.bytesToSkip;
                ourMemoryRange.StartAddress = fwb.address + fwb.bytesToSkip;
                ourMemoryRange.MemoryTypeID = MemoryTypeID.EEPROM;

                // The first failing block returns false at once. A file block with no image blocks
                // returns true.
                if (!((FirmwareProtocolBase)ffuCommDef.FirmwareProtocol).VerifyMemoryRangeChecksum(ffuCommDef.InstrumentHandle, ffuCommDef.FirmwareData.MemoryBlockCollection, ourMemoryRange, true))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Reads one firmware block from a text stream that holds one hex byte per line, loads it
        /// into the EEPROM buffer and writes it to the instrument. The reader then moves on to
        /// fwb.total lines for this block, so the next block starts where it should.
        /// </summary>
        protected override void WriteRawEEPROM(StreamReader stream, FWBlock fwb)
        {
            MemoryRange memRange = new MemoryRange();
            memRange.StartAddress = fwb.address + fwb.bytesToSkip;
            memRange.MemoryTypeID = MemoryTypeID.EEPROM;
            memRange.Length = fwb.length;

            MemoryRange[] ourMemoryRangeCollection = {
                memRange
            };

            // The start address already includes bytesToSkip, so adrEnd - adrStart equals length -
            // bytesToSkip data rows.
            UInt32 adrStart = ourMemoryRangeCollection[0].StartAddress;
            // Example: address 0x100, bytesToSkip 4, length 20 and total 32. The code skips 4
            // lines, loads 16 bytes into 0x104-0x113, then discards 12 lines, 32 lines in all.
            UInt32 adrEnd = ourMemoryRangeCollection[0].StartAddress + fwb.length - fwb.bytesToSkip;
            // Counts the bytes actually loaded, which the range length is later set to.
            UInt32 length = 0;

            // Skip unnecessary bytes.
            for (int s = 0; s < fwb.bytesToSkip; ++s)
                stream.ReadLine();

            var memoryBlockData = ffuCommDef.FirmwareData.MemoryBlockCollection.CreateOrFind(memRange.MemoryTypeID);
            for (; adrStart < adrEnd; ++adrStart)
            {
                string row = stream.ReadLine();
                // A missing line ends the data early. The trailing loop still advances adrStart to
                // the end of the block, and its further ReadLine calls just return null.
                if (row == null)
                    break;
                // Each line must hold a hex byte such as "3F", with optional surrounding
                // whitespace. Otherwise Convert.ToByte throws FormatException or
                // OverflowException.
                memoryBlockData.Data(adrStart, Convert.ToByte(row.Trim(), 16));
                ++length;
            }
            // Consumes the padding lines between length and total, so the reader ends at the end
            // of this block.
            for (; adrStart < ourMemoryRangeCollection[0].StartAddress + fwb.total - fwb.bytesToSkip; ++adrStart)
                stream.ReadLine();

            // This is less than length - bytesToSkip only when the stream ran out.
            memRange.Length = length;

            m_log.Debug("Tatra4FFUOrchestrator::WriteRawEEPROM - " + ourMemoryRangeCollection[0].StartAddress.ToString("X4", CultureInfo.InvariantCulture));

            // Sends the range from the shared EEPROM buffer to the instrument in one call.
            ffuCommDef.FirmwareProtocol.Write(ffuCommDef.InstrumentHandle, ffuCommDef.FirmwareData.MemoryBlockCollection, ourMemoryRangeCollection, false, true);
        }

        protected override void WriteRawEEPROMSegment(ulong address, byte[] data)
        {
            MemoryRange memRange = new MemoryRange();
            // Convert.ToUInt16 throws OverflowException for any address above 0xFFFF, so a segment
            // at 0x10000 or higher fails here before anything is written.
            memRange.StartAddress = Convert.ToUInt16(address);
            memRange.Length = (UInt32)(data.Length);
            memRange.MemoryTypeID = MemoryTypeID.EEPROM;

            MemoryRange[] ourMemoryRangeCollection = {
                memRange
            };

            var memoryBlockData = ffuCommDef.FirmwareData.MemoryBlockCollection.CreateOrFind(memRange.MemoryTypeID);
            // Copies the data byte by byte into the buffer at consecutive addresses, then writes
            // the whole segment in one call. An empty array gives a zero-length range.
            for (uint s = 0; s < ourMemoryRangeCollection[0].Length; ++s)
                memoryBlockData.Data(ourMemoryRangeCollection[0].StartAddress + s, data[s]);

            m_log.Debug("Tatra4FFUOrchestrator::WriteRawEEPROMSegment - " + ourMemoryRangeCollection[0].StartAddress.ToString("X4", CultureInfo.InvariantCulture));

            ffuCommDef.FirmwareProtocol.Write(ffuCommDef.InstrumentHandle, ffuCommDef.FirmwareData.MemoryBlockCollection, ourMemoryRangeCollection, false, true);
        }

        // Write data into EEPROM buffer
        protected override void WriteForceByte(System.Collections.Generic.List<ByteSet> bsList)
        {
            // A null or empty list leaves the buffer untouched and makes no instrument write.
            if (bsList == null || bsList.Count == 0)
                return;

            foreach (ByteSet bs in bsList)
            {
                // An entry tagged with an RF profile applies only when the tag equals RFRegion,
                // while untagged entries apply to every region. For example, rfProfile "A" with
                // RFRegion "B" is skipped.
                if (!String.IsNullOrEmpty(bs.rfProfile) && bs.rfProfile != RFRegion)
                {
                    continue;
                }

                MemoryRange memRange = new MemoryRange();
                memRange.StartAddress = bs.address;
                memRange.MemoryTypeName = "EEPROM";
                memRange.MemoryTypeID = MemoryTypeID.EEPROM;
                memRange.Length = 1;

                MemoryRange[] ourMemoryRangeCollection = {
                    memRange
                };

                // The byte goes into the shared buffer first, because Write takes its data from
                // that collection for the given range. Each byte then gets its own one-byte Write.
                ffuCommDef.FirmwareData.MemoryBlockCollection.CreateOrFind(memRange.MemoryTypeID).Data(bs.address, bs.data);

                m_log.Debug("Tatra4FFUOrchestrator::WriteForceByte - " + ourMemoryRangeCollection[0].StartAddress.ToString("X4", CultureInfo.InvariantCulture));

                ffuCommDef.FirmwareProtocol.Write(ffuCommDef.InstrumentHandle, ffuCommDef.FirmwareData.MemoryBlockCollection, ourMemoryRangeCollection, true, true);
            }
        }

        /// <inheritdoc />
        public override void LoadPreprocessorBuffer(FFUCommDef def, HIAInstrument instrument, int Platform)
        {
            m_log.Debug("Tatra4FFUOrchestrator::LoadPreprocessorBuffer() - Calling base");
            // Ignores the Platform argument and always passes 8, the same value as
            // TATRA4PLATFORMID, so the base loader receives platform 8 whatever the caller sends.
            base.LoadPreprocessorBuffer(def, instrument, 8);
        }
    }



    /// <summary>
    /// Faraday1 upgrade. It inherits the Tatra5 behaviour but supplies platform ID 10, the Faraday1
    /// XML files, a tier-upgrade post-processing file and its own progress weighting.
    /// </summary>
    class Faraday1HearingAidFirmwareUpgrade : Tatra5HearingAidFirmwareUpgrade
    {
        // Custom platform identifier for Faraday 1
        private const Int32 FARADAY1PLATFORMID = 10;


        public Faraday1HearingAidFirmwareUpgrade(InstrumentProgrammer instrumentProgrammer)
           : base(instrumentProgrammer)
        {

        }

        /// <inheritdoc />
        public override string GetFFUPostProcessingFilename()
        {
            // Resolved under the program-data units path. The relative part uses backslash
            // separators.
            string filename = System.IO.Path.Combine(SDKAppSettings.GetProgramDataDataUnitsPath(), "FFU-Faraday1\\Current\\Faraday1FFUPostProcessor.xml");
            return filename;
        }


        protected override void LoadUpgradeInfoFromXML(HAFirmwareFieldUpgradeInfo version, bool useSpecifiedTargetVersion, bool timingOnly, Zenrovio.Hia.Audiology.Definition.AudiologyInstrumentConfig instConfig)
        {
            string xmlFile = "FFU-Faraday1\\Current\\Faraday1FFUPaths.xml";
            // Hands the relative path to the inherited overload that takes an explicit XML file.
            LoadUpgradeInfoFromXML(version, useSpecifiedTargetVersion, timingOnly, instConfig, xmlFile);
        }


        public override string GetProductUpgradePostProcessingXMLstring(string upgradeID)
        {
            // Product upgrade strings come from the post-processing file for platform 10.
            return CommonFunctions.TatraGetProductUpgradePostProcessingXMLstring(upgradeID, CommonFunctions.GetTatraProductUpgradePostProcessingFilename(FARADAY1PLATFORMID));
        }

        public override string GetTierUpgradePostProcessingXMLstring(string upgradeID)
        {
            // Tier upgrades use the same XML string reader as product upgrades, but with the tier
            // file for platform 10. Tatra5 does not override this method.
            return CommonFunctions.TatraGetProductUpgradePostProcessingXMLstring(upgradeID, CommonFunctions.GetTierUpgradeFilename(FARADAY1PLATFORMID));
        }

        protected override int GetPlatformID()
        {
            return FARADAY1PLATFORMID;
        }


        /// <summary>
        /// Load the Product Update define, which includes the F/W file names and Product File Info.
        /// </summary>
        protected override void LoadProductUpdateDef(Zenrovio.Hia.Audiology.Definition.AudiologyInstrumentConfig aiConfig, Zenrovio.Hia.Audiology.Instrument.PUInfoDef def, Zenrovio.Hia.Audiology.Instrument.IAudiologyInstrument ai)
        {
            // Works out the post-processing filename for platform 10 and passes it to the
            // inherited four-argument loader.
            string puPostProcessingFilename = CommonFunctions.GetTatraProductUpgradePostProcessingFilename(FARADAY1PLATFORMID);
            LoadProductUpdateDef(aiConfig, def, ai, puPostProcessingFilename);
        }


        /// <summary>
        /// Part of the R-Fitting SDK API for FFU, we return the total amount of time we've progressed through the FFU process. 
        /// 
        /// This value will be confusing (users will see "trickles" at the end of the progress), but we have less 
        /// control over how much time any particular step takes in the current implementation in order to properly
        /// skew the progress.  This is done by hard-coding the amount of  time a particular step takes.
        /// 
        /// IF YOU ARE CHANGING THIS FUNCTION. REMEMBER, THIS TIMING IS SEPARATE FROM THE UPGRADE ENGINE. THE UPGRADE ENGINE CAN HAVE STEPS WITH SHORTER/LONGER TIMING THAN THE REPORTED TIMING.
        /// IF REPORTED OR MEASURED STEP TIMINGS CHANGE, CHANGE ONLY THIS METHOD AND DO NOT IMPACT THE UPGRADE ENGINE LOGIC!
        /// </summary>
        /// <returns></returns>
        protected override double CalculateTotalPercentComplete()
        {
            double step = 0.0;
            // Clamps the fraction for the current step to 0-1, so a stray value such as 1.3 or
            // -0.2 cannot push the total outside the step's band.
            double percentComplete = Math.Max(Math.Min(this._CurrentFWUpgradeStepPercentComplete, 1.0), 0.0);

            //// Finalize connection with the ear piece
            switch (_CurrentFWUpgradeProgressID)
            {
                case HAFirmwareUpgradeProgressIDs.FU_PROGRESS_INITIALIZE_FIRMWARE_PUINFO_FILES:
                case HAFirmwareUpgradeProgressIDs.FU_PROGRESS_INITIALIZE_FAST_MODE:
                    // Each band is its base plus its width times the step fraction. The two
                    // initialization steps share 0 to 0.15.
                    step = 0.15 * percentComplete;
                    break;

                // Connect to Left/Right hearing aid
                case HAFirmwareUpgradeProgressIDs.FU_PROGRESS_BACKUP_SAVING:
                case HAFirmwareUpgradeProgressIDs.FU_PROGRESS_BACKUP_PINATA:
                case HAFirmwareUpgradeProgressIDs.FU_PROGRESS_BACKUP_PHILOX:
                    // The backup steps share one formula that starts at 0.15 with a width of 0.21
                    // multiplied by 3. At fraction 0.5 this gives 0.15 + 0.315 = 0.465.
                    step = 0.15 + (0.21 * percentComplete * 3);
                    break;

                case HAFirmwareUpgradeProgressIDs.FU_PROGRESS_CONSTRUCT_FIRMWARE_DELTA_IMAGES:
                    // Example: fraction 0.5 gives 0.36 + 0.035 = 0.395.
                    step = 0.36 + (0.07 * percentComplete);
                    break;

                // Program Firmware Seed
                case HAFirmwareUpgradeProgressIDs.FU_PROGRESS_FIRMWARE_SEED_FLASH_ERASE:
                case HAFirmwareUpgradeProgressIDs.FU_PROGRESS_FIRMWARE_SEED_FLASH_PROGRAM:
                    // Seed erase and seed program share 0.43 plus 0.2 times the fraction, which
                    // reaches 0.63 when complete.
                    step = 0.43 + (0.1 * percentComplete * 2);
                    break;

                // Program/Verify BCM EEPROM
                case HAFirmwareUpgradeProgressIDs.FU_PROGRESS_BCM_EEPROM_FLASH_PROGRAM:
                    // Programming the BCM EEPROM gets a narrow band, 0.53 to 0.56.
                    step = 0.53 + (0.03 * percentComplete);
                    break;

                // Program/Verify Firmware to RAM
                case HAFirmwareUpgradeProgressIDs.FU_WRITE_DELTA_FIRMWARE_IMAGE_TO_RAM:
                    // Writing the delta image to RAM gets the widest single-step band, 0.56 to
                    // 0.70.
                    step = 0.56 + (0.14 * percentComplete);
                    break;

                // Reset Ear Peices
                case HAFirmwareUpgradeProgressIDs.FU_PROGRESS_POST_UPGRADE_RESET:
                    step = 0.7 + (0.05 * percentComplete);
                    break;

                // Fix Tinnitus Issue
                case HAFirmwareUpgradeProgressIDs.FU_PROGRESS_POST_WRITE_DELETE_TINNITUS_FROM_PROGRAMS:
                    step = 0.75 + (0.05 * percentComplete);
                    break;

                // Post Processing
                case HAFirmwareUpgradeProgressIDs.FU_PROGRESS_INITIALIZE_PREPROCESSOR:
                case HAFirmwareUpgradeProgressIDs.FU_PROGRESS_EXECUTE_POST_PROCESSOR:
                    // Preprocessor initialization and post-processor execution share the 0.80 to
                    // 0.85 band.
                    step = 0.80 + (0.05 * percentComplete);
                    break;

                // Program Firmware1
                case HAFirmwareUpgradeProgressIDs.FU_PROGRESS_UPDATE_CM3BootImageBlocks:
                case HAFirmwareUpgradeProgressIDs.FU_PROGRESS_FIRMWARE1_FLASH_ERASE:
                    step = 0.85 + (0.05 * percentComplete);
                    break;

                // Program/Verify Users and Packages
                case HAFirmwareUpgradeProgressIDs.FU_PROGRESS_UPDATE_USER_PACKAGES:
                    step = 0.9 + (0.06 * percentComplete);
                    break;

                // Program/Verify BCM StaticSection
                case HAFirmwareUpgradeProgressIDs.FU_PROGRESS_BCM_BOOT_READ_BACKUP_IMAGE:
                    // The last timed step ends exactly at 1.0 when its fraction is complete.
                    step = 0.96 + (0.04 * percentComplete);
                    break;

                // Verify Register
                case HAFirmwareUpgradeProgressIDs.FU_PROGRESS_VERIFY_UNLOCKED_DEVICES:
                    // Device verification reports 1.0 whatever its own fraction is.
                    step = 1.0;
                    break;

                default:
                    // Any progress ID not listed here throws, so a new upgrade step needs a case
                    // here before it can report progress.
                    throw new AudiologyException("Unknown progress");
            }

            // A final cap keeps the reported total at no more than 1.0.
            if (step > 1.0)
            {
                step = 1.0;
            }
            return step;
        }
    }



    /// <summary>
    /// Tatra5 upgrade. It uses platform ID 9 and the Tatra5 XML paths, and keeps the inherited
    /// Tatra3 behaviour everywhere else.
    /// </summary>
    class Tatra5HearingAidFirmwareUpgrade : Tatra3HearingAidFirmwareUpgrade
    {
        // Custom platform identifier for Tatra5
        private const Int32 TATRA5PLATFORMID = 9;


        public Tatra5HearingAidFirmwareUpgrade(InstrumentProgrammer instrumentProgrammer)
           : base(instrumentProgrammer)
        {

        }


        /// <inheritdoc />
        public override string GetFFUPostProcessingFilename()
        {
            // Resolved under the program-data units path, in the same way as the other platforms.
            string filename = System.IO.Path.Combine(SDKAppSettings.GetProgramDataDataUnitsPath(), "FFU-Tatra5\\Current\\Tatra5FFUPostProcessor.xml");
            return filename;
        }


        protected override void LoadUpgradeInfoFromXML(HAFirmwareFieldUpgradeInfo version, bool useSpecifiedTargetVersion, bool timingOnly, Zenrovio.Hia.Audiology.Definition.AudiologyInstrumentConfig instConfig)
        {
           string xmlFile = ("FFU-Tatra5\\Current\\Tatra5FFUPaths.xml");
           
            // Passes the relative Tatra5 paths file to the inherited overload.
            LoadUpgradeInfoFromXML(version, useSpecifiedTargetVersion, timingOnly, instConfig, xmlFile);
        }

        /// <summary>
        /// Load the Product Update define, which includes the F/W file names and Product File Info.
        /// </summary>
        protected override void LoadProductUpdateDef(Zenrovio.Hia.Audiology.Definition.AudiologyInstrumentConfig aiConfig, Zenrovio.Hia.Audiology.Instrument.PUInfoDef def, Zenrovio.Hia.Audiology.Instrument.IAudiologyInstrument ai)
        {
            string puPostProcessingFilename = CommonFunctions.GetTatraProductUpgradePostProcessingFilename(TATRA5PLATFORMID);
            LoadProductUpdateDef(aiConfig, def, ai, puPostProcessingFilename);
        }


        public override string GetProductUpgradePostProcessingXMLstring(string upgradeID)
        {
            // Reads product upgrade strings from the post-processing file for platform 9.
            return CommonFunctions.TatraGetProductUpgradePostProcessingXMLstring(upgradeID, CommonFunctions.GetTatraProductUpgradePostProcessingFilename(TATRA5PLATFORMID));
        }

        protected override int GetPlatformID()
        {
            // Given to inherited logic wherever the platform ID is needed.
            return TATRA5PLATFORMID;
        }

    }



    ///<inheritdoc>
    public class Tatra4HearingAidFirmwareUpgrade : Tatra2HearingAidFirmwareUpgrade
    {
        // Custom platform identifier for Tatra4
        private const Int32 TATRA4PLATFORMID = 8;


        ///<inheritdoc>
        public Tatra4HearingAidFirmwareUpgrade(InstrumentProgrammer instrumentProgrammer)
           : base(instrumentProgrammer)
        {

        }


        /// <inheritdoc />
        public override string GetFFUPostProcessingFilename()
        {
            // The Tatra4 post-processor file, resolved under the program-data units path.
            string filename = System.IO.Path.Combine(SDKAppSettings.GetProgramDataDataUnitsPath(), "FFU-Tatra4\\Current\\Tatra4FFUPostProcessor.xml");
            return filename;
        }


        protected override void LoadUpgradeInfoFromXML(HAFirmwareFieldUpgradeInfo version, bool useSpecifiedTargetVersion, bool timingOnly, Zenrovio.Hia.Audiology.Definition.AudiologyInstrumentConfig instConfig)
        {
            string xmlFile = "FFU-Tatra4\\Current\\Tatra4FFUPaths.xml";
            LoadUpgradeInfoFromXML(version, useSpecifiedTargetVersion, timingOnly, instConfig, xmlFile);
        }

        /// <summary>
        /// Load the Product Update define, which includes the F/W file names and Product File Info.
        /// </summary>
        protected override void LoadProductUpdateDef(Zenrovio.Hia.Audiology.Definition.AudiologyInstrumentConfig aiConfig, Zenrovio.Hia.Audiology.Instrument.PUInfoDef def, Zenrovio.Hia.Audiology.Instrument.IAudiologyInstrument ai)
        {
            // Works out the post-processing filename for platform 8 and passes it to the inherited
            // loader.
            string puPostProcessingFilename = CommonFunctions.GetTatraProductUpgradePostProcessingFilename(TATRA4PLATFORMID);
            LoadProductUpdateDef(aiConfig, def, ai, puPostProcessingFilename);
        }

        protected override int GetPlatformID()
        {
            // This is the same value that Tatra4FFUOrchestrator.LoadPreprocessorBuffer passes to
            // its base.
            return TATRA4PLATFORMID;
        }
    }



    /// <summary>
    /// Derives from the Tatra5 factory but overrides Create, so only the type of the returned
    /// object differs.
    /// </summary>
    class Faraday1HearingAidFirmwareUpgradeFactory : Tatra5HearingAidFirmwareUpgradeFactory
    {
        public override Zenrovio.Hia.Audiology.CommunicationsBase.Hia.IHearingAidFirmwareUpgrade Create(InstrumentProgrammer instrumentProgrammer)
        {
            return new Faraday1HearingAidFirmwareUpgrade(instrumentProgrammer);
        }
    }


    class Tatra5HearingAidFirmwareUpgradeFactory : Tatra3HearingAidFirmwareUpgradeFactory
    {
        public override Zenrovio.Hia.Audiology.CommunicationsBase.Hia.IHearingAidFirmwareUpgrade Create(InstrumentProgrammer instrumentProgrammer)
        {
            return new Tatra5HearingAidFirmwareUpgrade(instrumentProgrammer);
        }
    }


    ///<inheritdoc>
    public class Tatra4HearingAidFirmwareUpgradeFactory : Zenrovio.Hia.Audiology.CommunicationsBase.Hia.HearingAidFirmwareUpgradeFactory
    {
        ///<inheritdoc>
        public override Zenrovio.Hia.Audiology.CommunicationsBase.Hia.IHearingAidFirmwareUpgrade Create(InstrumentProgrammer instrumentProgrammer)
        {
            // Each call returns a new upgrade object bound to the given programmer.
            return new Tatra4HearingAidFirmwareUpgrade(instrumentProgrammer);
        }
    }
}
