using log4net;
using Zenrovio.Framework.Encryption;
using Zenrovio.Hia.Audiology.CommunicationsBase.Hia;
using Zenrovio.Hia.Audiology.HAFFU.Implementation;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Data;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;
using Zenrovio.Hia.Engineering.FirmwareCommunications;
using Zenrovio.Hia.HardwareProgrammer;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;

namespace Zenrovio.Hia.Audiology.HAFFU
{
    /// <summary>
    /// Orchestrator of firmware download to hearing aid instruments sharing a common protocol
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class Tatra2FFUOrchestrator : Tatra1FFUOrchestrator
    {
        /// <summary>
        /// A memory block region to copy out as raw bytes after the unencrypted files are written.
        /// MemoryBlock names the source block, Address is the raw target address, Length is the
        /// byte count and IsBigEndian sets the byte order inside each word. Filled from CopyBlock
        /// elements in LoadPreprocessorBuffer and consumed by CopyParameters.
        /// </summary>
        protected struct CopyBlock
        {
            public string MemoryBlock;
            public uint Address;
            public uint Length;
            public bool IsBigEndian;
        }
        /// <summary>
        /// Holds everything parsed from the Tatra2SSI section of the definition. FN and Blocks are
        /// set only when an FWDEF node is present, and callers test FN for null before touching
        /// Blocks, so a non-null FN is what enables the parameter-migration steps of DownloadSSI.
        /// AppFileBlocks holds the SSI application images once the SDA image has been moved to
        /// SDAAppFileBlocks.
        /// </summary>
        protected struct WSSIBlock
        {
            public System.Collections.Generic.List<string> FN;
            public uint AppAddress;
            public uint ParamAddress;
            public System.Collections.Generic.List<FileBlock> AppFileBlocks;
            public System.Collections.Generic.List<FileBlock> SDAAppFileBlocks;
            public System.Collections.Generic.List<FileBlock> ParamFileBlocks;
            /// <summary>
            /// Maps a source block name (From) to a destination block name (To). DownloadSSI copies
            /// matching writable parameter values from the source into the destination before
            /// writing the destination to the instrument.
            /// </summary>
            public System.Collections.Generic.Dictionary<string, string> Blocks;
            public List<WSSIParameter> Parameters;
            /// <summary>
            /// Names of blocks that the SSI parameter files rewrite. DownloadSSI does not reset
            /// parameters of these blocks to their defaults when no source value exists.
            /// </summary>
            public List<string> BlocksUpdated;
            public XmlNode PreDownloadParameterXML;
            public XmlNode PostDownloadParameterXML;
            /// <summary>
            /// Force bytes for the SSI section only, written by DownloadSSI. The inherited
            /// bytesToSet list of the target version is written separately in PerformDownloadToHA.
            /// </summary>
            public List<ByteSet> bytesToSet;
        }
        /// <summary>
        /// A parameter assignment kept as text. In FWDEF entries Value is a decimal or 0x-prefixed
        /// hex number applied to the block named by MemoryBlock. In CopyParameter entries Value
        /// instead holds the raw target address and Length the byte count, defaulting to "1". Chan
        /// is parsed to an integer only when the entry is used.
        /// </summary>
        protected struct WSSIParameter
        {
            public string Name;
            public string Chan;
            public string MemoryBlock;
            public string Value;
            public string Length;
        }
        private static readonly ILog m_log = LogManager.GetLogger(typeof(Tatra2FFUOrchestrator));
        /// <summary>
        /// One entry per CopyParameter element. CopyParameters reads the named parameter from
        /// FirmwareData and writes it big-endian to the raw address held in Value.
        /// </summary>
        protected List<WSSIParameter> ueCopyParameters = new List<WSSIParameter>();
        /// <summary>
        /// One entry per CopyBlock element, consumed by CopyParameters after the unencrypted files
        /// have been written.
        /// </summary>
        protected List<CopyBlock> ueCopyBlocks = new List<CopyBlock>();
        /// <summary>
        /// Parsed from the BootLoader element of the target version. It is written to the
        /// Bootloader block as the very last step of a successful PerformDownloadToHA.
        /// </summary>
        protected uint bootloaderAddress;
        /// <summary>
        /// A struct held in a field, so assignments such as SSIBlocks.AppAddress and the ref
        /// argument passed for SSIBlocks.bytesToSet change this stored instance directly. Copying
        /// it into a local variable would detach the copy.
        /// </summary>
        protected WSSIBlock SSIBlocks;

        /// <summary>
        /// Default Platform argument of LoadPreprocessorBuffer. The value selects the preprocessor
        /// file name through CommonFunctions.GetFFUPreProcessingFilename.
        /// </summary>
        private const int PLATFORMID = 6;

        public Tatra2FFUOrchestrator(IHearingAidFirmwareUpgradeProgress progressInterface) : base(progressInterface)
        {
            _progressInterface = progressInterface;
        }

        /// <summary>
        /// Gets the Reno/Sharp SSI downloaded start address
        /// </summary>
        /// <returns></returns>
        public override uint GetRenoSSIStartAddress()
        {
            // Comes from the ParamAddress attribute of the Tatra2SSI App element, and stays zero
            // until LoadPreprocessorBuffer has run.
            return SSIBlocks.ParamAddress;
        }

        /// <summary>
        /// Gets the Reno/Sharp SSI length
        /// </summary>
        /// <returns></returns>
        public override uint GetRenoSSILength()
        {

            // code depend on order of parameters address, here find the end address and take the lenght in SSI_FILE_BLOCK
            uint startAddress = SSIBlocks.ParamAddress;
            // Finds the SSI application block with the highest start address; the test is strict,
            // so the first such block wins a tie. The result measures from ParamAddress to the end
            // of that block. Example: ParamAddress 0x1000 with blocks at 0x1000 (length 0x200) and
            // 0x1800 (length 0x100) gives 0x1800 - 0x1000 + 0x100 = 0x900. The SDA image was moved
            // out of AppFileBlocks at load time, so it is not counted.
            uint lastAddress = 0;
            uint lastLength = 0;
            foreach (FileBlock node in SSIBlocks.AppFileBlocks)
            {
                foreach (FWBlock n in node.FirmwareImageBlocks)
                {
                    if (n.address > lastAddress)
                    {
                        lastAddress = n.address;
                        lastLength = n.length;
                    }
                }
            }

            return lastAddress - startAddress + lastLength;
        }

        /// <summary>
        /// Writes the prepared buffer to the HA memory
        /// </summary>
        protected override void PerformDownloadToHA(DateTime powerOnDelayExpiration, string sourceFW, string destinationFW)
        {
            UpdateDownloadStatus(FFUProgressID.Initializing);
            m_log.Info("FFUOrchestrator::PerformDownload - Loading Firmware Definitions");

            // Counting down from 2 to 0 gives up to three passes of the whole download. Only a
            // false checksum result leads to another pass. Every exception ends the method through
            // the handlers at the bottom of the loop.
            const int iRETRIES = 2;
            bool isSuccess = false;
            DateTime stime = DateTime.Now;
            DateTime ssitime;
            // Get Start Address first from EEPROM
            oldStartAddr = GetSDAStartAddress();
            // The FWDEF files are merged into ffuCommDef.FirmwareData once, outside the retry
            // loop. This lets the reads and writes below resolve the block and parameter
            // definitions named in SSIBlocks.Blocks and SSIBlocks.Parameters.
            if (SSIBlocks.FN != null)
            {
                foreach (string fn in SSIBlocks.FN)
                {
                    FirmwareDataBuilder.AppendToFirmwareDefinition(ffuCommDef.FirmwareData, fn, Zenrovio.Hia.Audiology.SDKAppSettings.GetProgramDataDataUnitsPath());
                }
            }

            for (int retry = iRETRIES; retry >= 0; retry--)
            {
                // Block progress restarts at zero for each pass.
                currentBlocksWritten = 0;
                UpdateDownloadStatus(FFUProgressID.Initializing);
                try
                {
                    m_log.Info("FFUOrchestrator::Firmware Download Process - Started");

                    // Limits the power-on wait. Each poll sleeps 500 ms and the test runs after
                    // the sleep, so the exception is thrown on the 62nd poll, about 31 seconds
                    // after the wait began.
                    int counter = 0;
                    // Wait for the Power on delay to expire
                    while (powerOnDelayExpiration.CompareTo(DateTime.Now) > 0)
                    {
                        m_log.Debug("FFUOrchestrator::PerformDownload(SSI) - Waiting for POD to complete - " + powerOnDelayExpiration.ToString(CultureInfo.InvariantCulture));
                        WaitForADuration(new TimeSpan(0, 0, 0, 0, 500));
                        if (counter++ > 60) throw new HAFFUException("PowerOnDelay timeout");
                    }

                    // SSI
                    // Turn off the DSP in case the SSI is messed up
                    if (ffuCommDef.FirmwareProtocol.IsValidCommand(InstrumentCommand.StartDSP))
                    {
                        // StartDSP serves as the capability probe. Issuing StopDSP after it leaves
                        // the DSP stopped before memory is touched, whatever state it was in.
                        ffuCommDef.FirmwareProtocol.StartDSP();
                        ffuCommDef.FirmwareProtocol.StopDSP();
                    }

                    // When the start address already equals the SSI app address, the SSI is not
                    // rewritten. This happens on a later pass of this loop, because an earlier
                    // pass sets the start address to AppAddress before writing the main image.
                    if (GetSDAStartAddress() != SSIBlocks.AppAddress)
                    {
                        UpdateBlocksWritten(0);
                        // Always reset SDA to the SSI first
                        bool ssiOutcome = false;
                        // Any exception from DownloadSSI, protocol errors included, becomes
                        // HAFFUFailedSSIVerificationException. The handler below logs and rethrows
                        // it, so an SSI failure is never retried here.
                        try
                        {
                            ssiOutcome = DownloadSSI();

                        }
                        catch (Exception e)
                        {
                            // SSI failed
                            throw new HAFFUFailedSSIVerificationException("Verify Standalone-SSI Failed", e);
                        }
                        if (!ssiOutcome)
                        {
                            // SSI failed
                            throw new HAFFUFailedSSIVerificationException("Verify Standalone-SSI Failed");
                        }
                    }
                    else
                    {
                        m_log.Info("FFUOrchestrator::PerformDownload - Reading WSSI FWDef blocks, even though skipping WSSI download");
                        // Force read FWDef blocks, which will request blocks from HA if HA supports...
                        if (SSIBlocks.FN != null)
                        {
                            // Reads the destination blocks and the parameter blocks so that
                            // FirmwareData holds the instrument's current contents, as DownloadSSI
                            // would have done. Unlike DownloadSSI, the source (From) blocks are
                            // not read, and names are looked up without checking the map first.
                            // The list keeps each name once, so no block is read twice.
                            var blockList = new List<string>();
                            foreach (KeyValuePair<string, string> entry in SSIBlocks.Blocks)
                            {
                                if (!blockList.Contains(entry.Value))
                                {
                                    blockList.Add(entry.Value);
                                }
                            }

                            foreach (WSSIParameter p in SSIBlocks.Parameters)
                            {
                                if (!blockList.Contains(p.MemoryBlock))
                                {
                                    blockList.Add(p.MemoryBlock);
                                }
                            }

                            foreach (string memBlockName in blockList)
                            {
                                var blockType = (MemoryTypeID)MemoryTypeIDStrings.Instance.StringToEnumMap[memBlockName] ;
                                ffuCommDef.FirmwareProtocol.Read(ffuCommDef.InstrumentHandle, ffuCommDef.FirmwareData, blockType,
                                    true);
                            }



                        }
                        // Advances progress as if the skipped SSI portion had completed, using
                        // 15.7% of totalBlocksToWrite. For example, 40 blocks gives (int)6.28 = 6.
                        UpdateBlocksWritten((int)((double)totalBlocksToWrite * 0.157));
                    }

                    // The SDA image of the SSI is written and checked on every pass, whether or
                    // not the SSI itself was rewritten. A failure throws and so ends the download
                    // without another pass.
                    isSuccess = DownloadUnencryptedFirmwareImageAndGetSuccess(SSIBlocks.SDAAppFileBlocks);
                    if (!isSuccess)
                    {
                        // failed SDA
                        throw new HAFFUFailedSSIVerificationException("Verify Standalone-SSI Failed (SDA)");
                    }
                    else
                    {
                        ssitime = DateTime.Now;

                        // The console timing lines here and below only report durations measured
                        // from stime and ssitime; nothing reads them back.
                        Console.WriteLine(string.Format("TatraSSI Download Time - Duration = {0}, Elapsed = {1}",
                            (ssitime - stime).ToString(),
                            (ssitime - stime).ToString()));
                        /// Set the correct start address
                        ulong address = SSIBlocks.AppAddress;
                        // From here until the end of the method the Bootloader block points at
                        // AppAddress. If any later step throws, it stays there.
                        SetSDAStartAddress(address);
                        UpdateDownloadStatus(FFUProgressID.DownloadingFirmware);

                        // The &= operator does not short-circuit, so the parameter and unencrypted
                        // lists are written even when the application blocks fail their check.
                        // isSuccess is true only if all three lists verify.
                        isSuccess = DownloadUnencryptedFirmwareImageAndGetSuccess(AppFileBlocks);
                        isSuccess &= DownloadUnencryptedFirmwareImageAndGetSuccess(ParamFileBlocks);

                        isSuccess &= DownloadUnencryptedFirmwareImageAndGetSuccess(ueFileBlocks);
                        // Runs after ueFileBlocks so that its writes land on top of the file
                        // contents rather than being overwritten by them. It runs even if a check
                        // failed on this pass, and the target-version force bytes follow it.
                        CopyParameters();

                        WriteForceByte(bytesToSet);

                        // End of Firmware Download
                        DateTime ftime = DateTime.Now;
                        Console.WriteLine(string.Format("Unencrypted Firmware Download Time - Duration = {0}, Elapsed = {1}",
                            (ftime - ssitime).ToString(),
                            (ftime - stime).ToString()));

                        DateTime endTime = DateTime.Now;
                        m_log.Info("FFUOrchestrator::Firmware Download Duration = " + (endTime - ssitime));

                        Console.WriteLine(string.Format("Encrypted Firmware Download Time - Duration = {0}, Elapsed = {1}",
                            (endTime - ftime).ToString(),
                            (endTime - stime).ToString()));

                        DateTime vTime1 = DateTime.Now;
                        Console.WriteLine(string.Format("Verify Time - Duration = {0}, Elapsed = {1}",
                            (vTime1 - endTime).ToString(),
                            (vTime1 - stime).ToString()));
                        // A verified pass leaves the loop. Otherwise the loop starts again from
                        // the power-on check.
                        if (isSuccess)
                        {
                            // Leave the loop because the transfer was successful.
                            break;
                        }
                        m_log.Info("FFUOrchestrator::PerformDownloadToHA() - Failed Download, retrying...");
                    }
                }
                catch (HAFFUFailedSSIVerificationException ex)
                {
                    // SSI verification failures, protocol errors and communication errors are
                    // rethrown unchanged.
                    m_log.Info("FFUOrchestrator::SSI failed to download", ex);
                    throw;
                }
                catch (ProtocolException)
                {
                    throw;
                }
                catch (HAFFUCommException ex)
                {
                    m_log.Info("FFUOrchestrator::HA FFU failed downloading the images", ex);
                    throw;
                }
                catch (Exception ex)
                {
                    // Any other exception leaves wrapped as HAFFUCommException. No exception type
                    // continues the loop.
                    throw new HAFFUCommException("Tatra2FFUOrchestrator:PerformDownloadToHA()", ex);
                }
            }
            // Reached with isSuccess false only when all three passes failed their checks.
            if (!isSuccess)
            {
                m_log.Info("FFUOrchestrator:: HA FFU failed to correctly download the images");
                throw new HAFFUFailedException("Unable to upgrade firmware");
            }
            // The SDA blocks of the target version are written once, only after the main loop has
            // succeeded, with no retry. After them the start address is set to bootloaderAddress
            // as the final write.
            isSuccess = DownloadUnencryptedFirmwareImageAndGetSuccess(SDAFileBlocks);
            if (!isSuccess)
            {
                m_log.Info("FFUOrchestrator:: HA FFU failed to correctly download the SDA images");
                throw new HAFFUFailedException("Unable to upgrade firmware (SDA)");
            }
            // Set the Address to the BootLoader
            SetSDAStartAddress(bootloaderAddress);
            m_log.InfoFormat(CultureInfo.InvariantCulture, "FFUOrchestrator::Firmware Download - Completed");
        }

        /// <summary>
        /// Sets the SDA start address in EEPROM 74
        /// </summary>
        /// <param name="address"></param>
        protected override void SetSDAStartAddress(ulong address)
        {

            m_log.InfoFormat(CultureInfo.InvariantCulture, "FFUOrchestrator::SetSDAStartAddress - {0:X4}", address);
            try
            {
                // Reads the Bootloader block from the instrument first so the rest of the block
                // keeps its current contents. Only word 0 is replaced, and then the whole block is
                // written back. A failure in the read, the change or the write is rethrown as
                // HAFFUFailedException.
                ffuCommDef.FirmwareProtocol.Read(ffuCommDef.InstrumentHandle, ffuCommDef.FirmwareData, MemoryTypeID.Bootloader, true);
                ffuCommDef.FirmwareData.MemoryBlockCollection.CreateOrFind(MemoryTypeID.Bootloader).Data(0x0000, address);
                ffuCommDef.FirmwareProtocol.Write(ffuCommDef.InstrumentHandle, ffuCommDef.FirmwareData, MemoryTypeID.Bootloader, true, true);
            }
            catch (Exception e)
            {
                m_log.Error("FFUOrchestrator::VerifyAidsAreIdle - Unable to set new Firmware start address " + ffuCommDef.InstrumentHandle.ProgrammerChannel.ToString(CultureInfo.InvariantCulture));
                throw new HAFFUFailedException("Unable to set SDA start address", e);
            }
        }

        /// <summary>
        /// Return the current SDA start address from EEPROM 74
        /// </summary>
        /// <returns></returns>
        protected override ulong GetSDAStartAddress()
        {
            m_log.InfoFormat(CultureInfo.InvariantCulture, "FFUOrchestrator::GetSDAStartAddress");
            // Reads the Bootloader block fresh on each call and returns its word 0, the same word
            // SetSDAStartAddress writes. Exceptions from the read are not wrapped.
            ffuCommDef.FirmwareProtocol.Read(ffuCommDef.InstrumentHandle, ffuCommDef.FirmwareData, MemoryTypeID.Bootloader, true);
            return ffuCommDef.FirmwareData.MemoryBlockCollection.CreateOrFind(MemoryTypeID.Bootloader).Data(0x0000);
        }

        /// <summary>
        /// Downloads the SSI firmware files
        /// </summary>
        /// <returns>true on success</returns>
        protected override bool DownloadSSI()
        {
            m_log.Info("FFUOrchestrator::DownloadSSI() - ###Start");

            // As in PerformDownloadToHA, counting 2 down to 0 gives up to three attempts. Here the
            // retry covers only the application blocks at the end of this method.
            const int iRETRIES = 2;
            bool success = true;
            // Progress byte count at entry. A failed application attempt rewinds
            // currentBytesWritten to this value.
            int byteStarted = currentBytesWritten;

            // Without an FWDEF section FN is null and only the application blocks are written. The
            // parameter files, block migration, force bytes and post-download calculations are all
            // skipped.
            if (SSIBlocks.FN != null)
            {
                // Collects every block the migration touches, once each: the literal
                // "EEPROM_HybridParameters" block, both sides of every From/To pair, and the block
                // of every parameter override. Reading them all first gives FirmwareData the
                // instrument's current values before anything is changed.
                var blocksNeedToRead = new List<string>();
                blocksNeedToRead.Add("EEPROM_HybridParameters");
                foreach (KeyValuePair<string, string> entry in SSIBlocks.Blocks)
                {
                    if (!blocksNeedToRead.Contains(entry.Key))
                    {
                        blocksNeedToRead.Add(entry.Key);
                    }
                    if (!blocksNeedToRead.Contains(entry.Value))
                    {
                        blocksNeedToRead.Add(entry.Value);
                    }
                }

                foreach (WSSIParameter p in SSIBlocks.Parameters)
                {
                    if (!blocksNeedToRead.Contains(p.MemoryBlock))
                    {
                        blocksNeedToRead.Add(p.MemoryBlock);
                    }
                }


                foreach (string memBlockName in blocksNeedToRead)
                {
                    // A name missing from the memory type map aborts with a plain Exception.
                    // PerformDownloadToHA turns it into an SSI verification failure.
                    if (MemoryTypeIDStrings.Instance.StringToEnumMap.Contains(memBlockName))
                    {
                        var blockType = (MemoryTypeID)MemoryTypeIDStrings.Instance.StringToEnumMap[memBlockName];
                        ffuCommDef.FirmwareProtocol.Read(ffuCommDef.InstrumentHandle, ffuCommDef.FirmwareData,
                            blockType, true);
                    }
                    else
                    {
                        throw new Exception("Tatra2FFU: block MemoryType doesn't have a memoryTypeID");
                    }

                }

                // Tracks destination blocks that have been written, or that the parameter files
                // rewrite, so they are not reset to defaults later.
                List<MemoryTypeID> memblocksupdated = new List<MemoryTypeID>();

                // The SSI parameter files are written and checked in order, stopping at the first
                // mismatch. A failure does not stop the block migration below; it is only folded
                // into the return value at the end.
                foreach (FileBlock fb in SSIBlocks.ParamFileBlocks)
                {
                    DownloadFileBlocks(fb);
                    success &= VerifyEEPromWriteSuccess(fb);
                    if (!success)
                    {
                        break;
                    }
                }

                // Blocks listed as BlockUpdated count as already written by the parameter files.
                foreach (string blockname in SSIBlocks.BlocksUpdated)
                {
                    MemoryTypeID blocktype = (MemoryTypeID)MemoryTypeIDStrings.Instance.StringToEnumMap[blockname];
                    if (!memblocksupdated.Contains(blocktype))
                    {
                        memblocksupdated.Add(blocktype);
                    }
                }


                // Each destination block is rebuilt from three sources in order and then written.
                // Writable parameters that also exist in the source take the source value. The
                // rest take the definition default, unless the destination is already in
                // memblocksupdated. Explicit overrides then win. A destination that appears in two
                // pairs is found in memblocksupdated on the second pair, so it keeps the first
                // pair's values instead of being reset.
                foreach (KeyValuePair<string, string> entry in SSIBlocks.Blocks)
                {
                    var tmpBlockType = (MemoryTypeID)MemoryTypeIDStrings.Instance.StringToEnumMap[entry.Key];

                    var toBlockType = (MemoryTypeID)MemoryTypeIDStrings.Instance.StringToEnumMap[entry.Value];

                    // set the ToBlock to 1 or whatever is in def, other than those already in the
                    // download buffer, and updated blocks excluded
                    foreach (IParamDefinition pDef in ffuCommDef.FirmwareData.GetParameterCollection(toBlockType).ParameterDefinitionList)
                    {
                        // ReadOnly comes from the definition looked up by identifier and channel
                        // in the destination block. Read-only parameters keep the value read from
                        // the instrument.
                        var pDefX = ffuCommDef.FirmwareData.GetParamDefinition(toBlockType, pDef.ParameterIdentifier, (int)pDef.Channel);
                        if (pDefX.ReadOnly)
                        {
                            continue;
                        }
                        if (ffuCommDef.FirmwareData.ParamExists(tmpBlockType, pDef.ParameterIdentifier,
                                (int)pDef.Channel))
                        {
                            double paramValue = ffuCommDef.FirmwareData.ParameterValues.GetParamValue(tmpBlockType,
                                pDef.ParameterIdentifier, (int)pDef.Channel);
                            ffuCommDef.FirmwareData.ParameterValues.SetParamValue(toBlockType, pDef.ParameterIdentifier,
                                (int)pDef.Channel, paramValue);
                        }
                        else if (!memblocksupdated.Contains(toBlockType))
                        {
                            ffuCommDef.FirmwareData.ParameterValues.SetParamValue(toBlockType, pDef.ParameterIdentifier,
                                (int)pDef.Channel, pDef.Default);
                        }
                    }

                    foreach (WSSIParameter p in SSIBlocks.Parameters)
                    {
                        // An override applies when its block names either side of the pair, but it
                        // is always written into the destination block.
                        if (entry.Key == p.MemoryBlock || entry.Value == p.MemoryBlock)
                        {
                            var param = p;
                            int chan = Convert.ToInt32(param.Chan, CultureInfo.InvariantCulture);
                            double paramValue = 0;

                            // Only a lowercase "0x" prefix selects hex: "0x1F" gives 31, while
                            // "2.5" is parsed as a decimal with the invariant culture.
                            if (param.Value.StartsWith("0x"))
                            {
                                paramValue = Convert.ToInt32(param.Value.Substring(2), 16);
                            }
                            else
                            {
                                paramValue = Convert.ToDouble(param.Value, CultureInfo.InvariantCulture);
                            }

                            // Parameter names are looked up in ParamIdentifierStrings, so they
                            // must be entries of that map.
                            var paramName = (ParamIdentifier)ParamIdentifierStrings.Instance.StringToEnumMap[param.Name];
                            ffuCommDef.FirmwareData.ParameterValues.SetParamValue(toBlockType, paramName, chan, paramValue);
                        }
                    }

                    // Each destination block is written as soon as it is complete and is then
                    // marked as updated.
                    ffuCommDef.FirmwareProtocol.Write(ffuCommDef.InstrumentHandle, ffuCommDef.FirmwareData, toBlockType,
                        true, true);
                    memblocksupdated.Add(toBlockType);
                }

                // The SSI force bytes are written after all destination blocks, so they land on
                // top of the migrated values.
                WriteForceByte(SSIBlocks.bytesToSet);

                // Each ParameterCalculate node under PostDownload computes a value with
                // ParseXMLcalculateNode and writes its block at once, so a block named by several
                // nodes is written once per node. Unlike FWDEF parameters, the name here is parsed
                // with Enum.Parse as a ParamIdentifier member name, and Chan as an unsigned 16-bit
                // number.
                if (SSIBlocks.PostDownloadParameterXML != null)
                {
                    foreach (XmlNode param in SSIBlocks.PostDownloadParameterXML.SelectNodes("ParameterCalculate"))
                    {
                        double paramValue = ParseXMLcalculateNode(param);
                        var pName = (ParamIdentifier)Enum.Parse(typeof(ParamIdentifier), param.Attributes["Name"].Value);
                        var ch = ushort.Parse(param.Attributes["Chan"].Value, CultureInfo.InvariantCulture);
                        var pBlock = (MemoryTypeID)MemoryTypeIDStrings.Instance.StringToEnumMap[param.Attributes["Block"].Value];
                        ffuCommDef.FirmwareData.ParameterValues.SetParamValue(pBlock, pName, ch, paramValue);
                        if (!memblocksupdated.Contains(pBlock))
                        {
                            memblocksupdated.Add(pBlock);
                        }
                        ffuCommDef.FirmwareProtocol.Write(ffuCommDef.InstrumentHandle, ffuCommDef.FirmwareData, pBlock, true, true);
                    }
                }
            }

            // Keeps the parameter-file result aside, because success is reset on each application
            // attempt.
            bool paramSuccess = success;
            // Writes the SSI application blocks, stopping an attempt at the first failed check. A
            // failed attempt rewinds progress and tries again, up to three attempts in all; after
            // the last failed attempt success stays false. Exceptions are rethrown unchanged and
            // end the method.
            for (int retry = iRETRIES; retry >= 0; retry--)
            {
                success = true;
                try
                {
                    // Download the Files
                    foreach (FileBlock fb in SSIBlocks.AppFileBlocks)
                    {
                        DownloadFileBlocks(fb);
                        success &= VerifyEEPromWriteSuccess(fb);
                        if (!success)
                        {
                            break;
                        }
                    }

                    if (!success)
                    {
                        UpdateBytesWritten(-(currentBytesWritten - byteStarted));
                        continue;
                    }
                }
                catch
                {
                    // Protocol Exceptiom
                    throw;
                }

                break;
            }

            // True only if the parameter files verified and the last application attempt verified.
            // With FN null the parameter part counts as verified.
            success &= paramSuccess;
            m_log.Info("FFUOrchestrator::DownloadSSI() - ###End - verified = " + success);
            return success;
        }

        /// <summary>
        /// Downloads the Unencrypted Firmware Image - used by large blocks
        /// </summary>
        /// <param name="FileBlocks"></param>
        /// <returns></returns>
        protected bool DownloadUnencryptedFirmwareImageAndGetSuccess(List<FileBlock> FileBlocks)
        {
            // Writes each block and checks it before moving on. The first failed check stops the
            // list and returns false; an empty list returns true. Exceptions from
            // DownloadFileBlocks pass through.
            bool isSuccess = true;
            m_log.Info("FFUOrchestrator::DownloadUnecryptedFirmwareImage() - ###Start");
            foreach (FileBlock fb in FileBlocks)
            {
                DownloadFileBlocks(fb);
                if (!VerifyEEPromWriteSuccess(fb))
                {
                    isSuccess = false;
                    break;
                }
            }
            m_log.Info("FFUOrchestrator::DownloadUnencryptedFirmwareImage() - ###End");
            return isSuccess;
        }

        /// <summary>
        /// Copies the Parameters form one to another as the firmware file has over written anything
        /// </summary>
        private void CopyParameters()
        {
            m_log.Info("FFUOrchestrator::CopyParameters() - ###Start");

            // Value holds the raw target address: its first two characters are dropped and the
            // rest is read as hex, so "0x1A2B" gives 0x1A2B. The parameter's current value in
            // FirmwareData is converted to uint, which rounds and throws OverflowException for
            // negative values.
            foreach (var param in ueCopyParameters)
            {
                // Turn the Params into the correct format and write them
                ulong addr = ulong.Parse(param.Value.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                var chan = Convert.ToInt32(param.Chan, CultureInfo.InvariantCulture);
                var blk = (MemoryTypeID)MemoryTypeIDStrings.Instance.StringToEnumMap[param.MemoryBlock];
                var paramName = (ParamIdentifier)ParamIdentifierStrings.Instance.StringToEnumMap[param.Name];
                uint starter = Convert.ToUInt32(ffuCommDef.FirmwareData.ParameterValues.GetParamValue(blk, paramName, chan), CultureInfo.InvariantCulture);
                var length = Convert.ToInt32(param.Length, CultureInfo.InvariantCulture);

                // Value goes Big-Endian
                var dataChunk = new byte[length];
                // Fills Length bytes, most significant byte first. For example, 0x01A2 with Length
                // 2 gives 01 A2; with Length 1 only A2 is written, because the higher bytes are
                // dropped.
                for (int i = length - 1; i >= 0; i--)
                {
                    dataChunk[i] = (byte)(starter & 0xFF);
                    starter >>= 8;
                }

                WriteRawEEPROMSegment(addr, dataChunk);
            }

            // Each copy block reads whole words from the start of the named block in FirmwareData
            // and flattens them to bytes. wordSize is BitsPerWord / 8, and numWords is Length /
            // wordSize using integer division. With 16-bit words and Length 6, three words give
            // six bytes; Length 7 would leave the last byte zero.
            foreach (var block in ueCopyBlocks)
            {
                var tmpBlockType = (MemoryTypeID)MemoryTypeIDStrings.Instance.StringToEnumMap[block.MemoryBlock];
                var blockData = ffuCommDef.FirmwareData.MemoryBlockCollection.CreateOrFind(tmpBlockType);
                var dataChunk = new byte[block.Length];
                var wordSize = blockData.MemoryBlockSpecification.BitsPerWord / 8u;
                var numWords = block.Length / wordSize;
                var counter = 0;
                // endians lists byte positions within a word. In the order 0..n-1 the shift starts
                // at the top byte, so 0x1234 becomes 12 34. Reversed, for IsBigEndian false, it
                // becomes 34 12.
                var endians = Enumerable.Range(0, (int)wordSize).ToList();
                if (block.IsBigEndian == false)
                {
                    endians.Reverse();
                }
                for (uint i = 0; i < numWords; i++)
                {
                    var word = blockData.Data(i);
                    foreach (var endian in endians)
                    {
                        dataChunk[counter++] = Convert.ToByte((uint)((word >> ((((int)wordSize - 1) - endian) * 8)) & 0xFF));
                    }
                }
                // The address is passed raw; WriteRawEEPROMSegment maps it to ConstantDataA or
                // BlockRamA.
                WriteRawEEPROMSegment((uint)block.Address, dataChunk);
            }

            m_log.Info("FFUOrchestrator::CopyParameters() - ###End");
        }




        /// <summary>
        /// Verifies that the EEPROM Write was successful using checksum
        /// </summary>
        /// <returns></returns>
        protected virtual bool VerifyEEPromWriteSuccess(FileBlock fb)
        {
            // memRange is reused for every block. Each check covers only the bytes after
            // bytesToSkip: address 0x10040, length 0x100 and skip 0x10 give BlockRamA start 0x50
            // with length 0xF0. Using the same mapping as WriteRawEEPROM keeps the range checked
            // equal to the range written.
            var memRange = new MemoryRange();
            for (int element = 0; element < fb.FirmwareImageBlocks.Count; element++)
            {
                FWBlock fwb = fb.FirmwareImageBlocks[element];
                memRange.Length = fwb.length - fwb.bytesToSkip;
                if (fwb.address < 0x10000u)
                {
                    memRange.StartAddress = fwb.address + fwb.bytesToSkip;
                    memRange.MemoryTypeID = MemoryTypeID.ConstantDataA;
                }
                else
                {
                    memRange.StartAddress = fwb.address - 0x10000u + fwb.bytesToSkip;
                    memRange.MemoryTypeID = MemoryTypeID.BlockRamA;
                }

                // VerifyMemoryRangeChecksum receives the local memory image that WriteRawEEPROM
                // filled from the file, together with the range, and the protocol object must be a
                // FirmwareProtocolBase for the cast to work. The method returns false at the first
                // mismatch, and true when every block matches or the list is empty.
                if (!((FirmwareProtocolBase)ffuCommDef.FirmwareProtocol).VerifyMemoryRangeChecksum(ffuCommDef.InstrumentHandle, ffuCommDef.FirmwareData.MemoryBlockCollection, memRange, true))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Downloads a file block containing a set of Words
        /// </summary>
        /// <param name="fb">The file list to download</param>
        private void DownloadFileBlocks(FileBlock fb)
        {
            // One retry gives up to two attempts. It is used only for exceptions other than
            // ProtocolException and HAFFUCommException.
            const int iRETRIES = 1;
            // The path is resolved the same way as the preprocessor file in
            // LoadPreprocessorBuffer. A missing file throws HAFFUErrorException before any
            // attempt.
            var fullPathOfFile = GetEncryptedUnencryptedFilename(GetDataUnitFile(fb.FilePath));
            m_log.Debug("Tatra2FFUOrchestrator::DownloadFileBlocks() - Start - " + fullPathOfFile);
            if (File.Exists(fullPathOfFile))
            {
                // Captured before the first attempt, so a retry rewinds the progress already
                // counted for blocks of this file.
                int byteStarted = currentBytesWritten;
                for (int retry = iRETRIES; retry >= 0; retry--)
                {
                    try
                    {
                        // The decrypted stream is read line by line from its start, so each
                        // FWBlock consumes its own run of lines and FirmwareImageBlocks must
                        // follow the file's order. Leaving the using blocks through continue,
                        // return or throw disposes all three streams, so a retry reopens the file
                        // from the beginning.
                        using (FileStream sFile = new FileStream(fullPathOfFile, FileMode.Open, FileAccess.Read, FileShare.Read))
                        using (Stream stream = new DataEncryptor().Decrypt(sFile, PASSWORD))
                        using (StreamReader streamReader = new StreamReader(stream))
                        {
                            try
                            {
                                foreach (FWBlock fwb in fb.FirmwareImageBlocks)
                                {
                                    WriteRawEEPROM(streamReader, fwb);
                                    /// increments number of bytes to write, makes for a smoother progress curve 
                                    UpdateBytesWritten((int)fwb.length);
                                }
                                return;
                            }
                            catch (ProtocolException)
                            {
                                // Pass PR Exception up Chain
                                throw;
                            }
                            catch (HAFFUCommException)
                            {
                                throw;
                            }
                            catch (Exception e)
                            {
                                m_log.Info("Tatra2FFUOrchestrator::DownloadFileBlocks - General Exception - retries remaining = " + retry.ToString(CultureInfo.InvariantCulture));
                                if (retry > 0)
                                {
                                    /// Restore UI Progress if we are about to retry
                                    UpdateBytesWritten(-(currentBytesWritten - byteStarted));
                                    continue;
                                }
                                // On the last attempt any other exception becomes
                                // HAFFUFailedException.
                                throw new HAFFUFailedException("Unable to download Firmware Image", e);
                            }
                        }
                    }
                    catch (System.Security.Cryptography.CryptographicException)
                    {
                        // This is getting set if the ssi is invalid
                        m_log.Info("Tatra2FFUOrchestrator::DownloadFileBlocks - CryptographicException detected, rethrowing as ProtocolException");
                        // Only a CryptographicException raised outside the inner try reaches this
                        // handler, that is, while opening, decrypting or wrapping the stream. One
                        // raised while writing blocks is handled by the general handler above.
                        throw new ProtocolException(ffuCommDef.InstrumentHandle.ProgrammerChannel, "Caught a CryptographicException");
                    }
                }
            }
            else
            {
                m_log.Info("FFUOrchestrator::DownloadFileBlocks - File not found. " + fullPathOfFile);
                throw new HAFFUErrorException("Can not find " + fullPathOfFile, 0);
            }
        }

        /// <summary>
        /// Writes one firmware image block to the HA memory, reading one hex byte per line from the stream
        /// </summary>
        /// <param name="stream">The decrypted firmware image</param>
        /// <param name="fwb">The block to write</param>
        protected override void WriteRawEEPROM(StreamReader stream, FWBlock fwb)
        {
            // Example: address 0x0100, length 0x10, bytesToSkip 2 and total 0x20. Two lines are
            // skipped, the next 14 lines fill ConstantDataA 0x0102 to 0x010F, and 16 more lines
            // are read and discarded, so exactly total (32) lines are consumed.
            var memRange = new MemoryRange();
            if (fwb.address < 0x10000u)
            {
                memRange.StartAddress = fwb.address + fwb.bytesToSkip;
                memRange.MemoryTypeID = MemoryTypeID.ConstantDataA;
            }
            else
            {
                memRange.StartAddress = fwb.address - 0x10000u + fwb.bytesToSkip;
                memRange.MemoryTypeID = MemoryTypeID.BlockRamA;
            }
            memRange.Length = fwb.length;

            MemoryRange[] range = { memRange };
            uint addr = range[0].StartAddress;
            uint endAddr = range[0].StartAddress + fwb.length - fwb.bytesToSkip;
            uint bytesRead = 0;

            // Skip the leading bytes of the block
            for (int skipped = 0; skipped < fwb.bytesToSkip; skipped++)
            {
                stream.ReadLine();
            }

            IMemoryBlockData hmbd = ffuCommDef.FirmwareData.MemoryBlockCollection.CreateOrFind(memRange.MemoryTypeID);
            for (; addr < endAddr; addr++)
            {
                // Each line must hold one hex byte, optionally padded with whitespace; anything
                // else makes Convert.ToByte throw. If the stream ends early, the loop stops and
                // fewer bytes are stored.
                string line = stream.ReadLine();
                if (line == null)
                {
                    break;
                }
                hmbd.Data(addr, (ulong)Convert.ToByte(line.Trim(), 16));
                bytesRead++;
            }

            // Consume the remainder of the block from the stream
            for (; addr < range[0].StartAddress + fwb.total - fwb.bytesToSkip; addr++)
            {
                // Discarding lines up to total keeps the stream aligned on the first line of the
                // next block whenever total exceeds length. For the unencrypted blocks built in
                // LoadPreprocessorBuffer, total equals length, so nothing is discarded.
                stream.ReadLine();
            }

            memRange.Length = bytesRead;
            m_log.Debug("Tatra2FFUOrchestrator::WriteRawEEPROM - " + (range[0].StartAddress).ToString("X4", CultureInfo.InvariantCulture));

            // Sends range to the instrument from the local image filled above.
            ffuCommDef.FirmwareProtocol.Write(ffuCommDef.InstrumentHandle, ffuCommDef.FirmwareData.MemoryBlockCollection, range, false, false);
        }

        /// <summary>
        /// A more generic form of WriteRawEEPROM, not much value in WriteRawEEPROM but made more sense since it took
        /// a StreamReader and we may not be able to supply it.
        /// </summary>
        /// <param name="address">16bit address, wordified by the caller. Takes a hint from the EDF eepro map</param>
        /// <param name="data">byte array, all of the bytes wth the currently known structure</param>
        protected virtual void WriteRawEEPROMSegment(ulong address, byte[] data)
        {
            var memRange = new MemoryRange();

            // Uses the same split at 0x10000, but the mapped start goes through Convert.ToUInt16.
            // Addresses from 0x20000 upward map past 0xFFFF and throw OverflowException. Example:
            // 0x10010 becomes BlockRamA 0x0010.
            if (address < 0x10000u)
            {
                memRange.StartAddress = Convert.ToUInt16(address);
                memRange.Length = (uint)data.Length;
                memRange.MemoryTypeID = MemoryTypeID.ConstantDataA;
            }
            else
            {
                memRange.StartAddress = Convert.ToUInt16(address - 0x10000u);
                memRange.Length = (uint)data.Length;
                memRange.MemoryTypeID = MemoryTypeID.BlockRamA;
            }

            MemoryRange[] range = { memRange };

            IMemoryBlockData hmbd = ffuCommDef.FirmwareData.MemoryBlockCollection.CreateOrFind(memRange.MemoryTypeID);
            // Each byte fills one word of the local image at consecutive addresses before the
            // range is written.
            for (uint addri = 0; addri < range[0].Length; addri++)
            {
                hmbd.Data(range[0].StartAddress + addri, (ulong)data[addri]);
            }

            m_log.Debug("Tatra2FFUOrchestrator::WriteRawEEPROMSegment - " + (range[0].StartAddress).ToString("X4", CultureInfo.InvariantCulture));

            ffuCommDef.FirmwareProtocol.Write(ffuCommDef.InstrumentHandle, ffuCommDef.FirmwareData.MemoryBlockCollection, range, false, false);
        }

        /// <summary>
        /// Loads the Preprocessor buffers, but incorporates the SSI binary and EEProm mapping
        /// too.
        /// </summary>
        /// <param name="def">Upgrade Definition containing source and def FW versions</param>
        /// <param name="instrument">The current instrument in the upgrade cycle</param>
        /// <param name="Platform">Current fw platform</param>
        public override void LoadPreprocessorBuffer(FFUCommDef def, HIAInstrument instrument, int Platform = PLATFORMID)
        {
            // Block progress starts at 30 and grows by one for each unencrypted image block below.
            // The byte total restarts at zero and grows with every unencrypted block,
            // CopyParameter and CopyBlock.
            totalBlocksToWrite = 30;  // had to add for Sharp
            totalBytesToWrite = 0;

            // Declared outside the try so that the finally can dispose the file and decrypted
            // streams whatever happens.
            FileStream fsFile = null;
            Stream stream = null;
            XmlNode EDFAppBlocks = null;
            XmlNode EDFParamBlocks = null;
            XmlNode preNode = null;
            XmlNode unencryptedFileNodes = null;
            XmlNode BlocksUsedBySSI = null;
            XmlNode blocksToSkip = null;
            XmlNode SSIfwdefs = null;
            XmlNode common = null;
            IEnumerator ienum = null;
            try
            {
                m_log.Debug("FFUOrchestrator::LoadPreprocessorBuffer() - Start");
                // Platform selects the preprocessor file name. The path then goes through the same
                // data-unit and encrypted-name resolution used for firmware images.
                var preProcessorName = GetEncryptedUnencryptedFilename(GetDataUnitFile(CommonFunctions.GetFFUPreProcessingFilename(Platform)));
                if (File.Exists(preProcessorName))
                {
                    fsFile = new FileStream(preProcessorName, FileMode.Open, FileAccess.Read, FileShare.Read);
                    stream = (new DataEncryptor()).Decrypt(fsFile, PASSWORD);

                    using (XmlTextReader tr = new XmlTextReader(stream))
                    {
                        // With no resolver set, the reader does not load external resources that
                        // the XML refers to.
                        tr.XmlResolver = null;
                        System.Text.StringBuilder sb = new System.Text.StringBuilder();
                        XmlDocument document = new System.Xml.XmlDocument();
                        document.Load(tr);

                        // open the first xml document
                        sb.Length = 0;
                        // Selects the FWVersion entry for the target firmware, def.NewFW.
                        sb.AppendFormat(CultureInfo.InvariantCulture, "//./FFUPreProcessor/FWVersions/FWVersion[@ID=\"{0}\"]", def.NewFW);

                        XmlNode node;
                        // grab the file name
                        try
                        {
                            // A missing entry leaves node null, so the next line throws and the
                            // handler at the end of this section reports the version as not found.
                            // That handler catches everything raised in this section, so the
                            // REMErrorException parse errors below also reach the caller wrapped
                            // inside it.
                            node = document.SelectSingleNode(sb.ToString());
                            platformID = node.SelectSingleNode("Platform").Attributes["ID"].Value;

                            // parse the bootloader - honestly a SSI, only special in that it can update the Start Bootloader
                            bootloaderAddress = uint.Parse(node.SelectSingleNode("BootLoader").Attributes["Address"].Value.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                            EDFAppBlocks = node.SelectSingleNode("AppEDFFile");

                            if (EDFAppBlocks != null)
                            {
                                ienum = EDFAppBlocks.ChildNodes.GetEnumerator();
                                ienum.Reset();
                                while (ienum.MoveNext())
                                {
                                    XmlElement child = ienum.Current as XmlElement;
                                    if (child != null)
                                    {
                                        // Parse out each filename
                                        // Create the Firmware Blocks
                                        try
                                        {
                                            // ExtractFilesFromEDF adds the blocks of the named EDF
                                            // file to AppFileBlocks.
                                            ExtractFilesFromEDF(AppFileBlocks, child.Attributes["Name"].Value);
                                        }
                                        catch (SystemException e)
                                        {
                                            m_log.Error("Tatra2FFUOrchestrator::LoadPreprocessorBuffer - Could not parse - EDFfile - ", e);
                                            throw new REMErrorException("Can not parse block data.", def.InstrumentHandle.ProgrammerChannel, e);
                                        }
                                    }
                                    // git dem out cuz they are only destined for the sda
                                    var sdas = new List<int>();
                                    // After each child node, blocks whose path contains "SDA"
                                    // (case-sensitive) move from AppFileBlocks to SDAFileBlocks,
                                    // which PerformDownloadToHA writes last. The scan repeats
                                    // after every child, so a block already moved is not seen
                                    // again. The error fires only when a single scan finds two SDA
                                    // blocks at once.
                                    foreach (var appFB in AppFileBlocks)
                                    {
                                        if (appFB.FilePath.Contains("SDA"))
                                        {
                                            SDAFileBlocks.Add(appFB);
                                            sdas.Add(AppFileBlocks.FindIndex(item => item.FilePath == appFB.FilePath.ToString()));
                                        }
                                    }

                                    if (sdas.Count > 1)
                                    {
                                        throw new REMErrorException("More than 1 SDA block found");
                                    }

                                    if (sdas.Count > 0)
                                    {
                                        // RemoveAt uses the index FindIndex returned for the first
                                        // block with that path.
                                        AppFileBlocks.RemoveAt(sdas[0]);
                                    }
                                }
                            }

                            // Parameter EDF files fill ParamFileBlocks, which each pass writes
                            // after the application blocks.
                            EDFParamBlocks = node.SelectSingleNode("ParamEDFFile");
                            if (EDFParamBlocks != null)
                            {
                                ienum = EDFParamBlocks.ChildNodes.GetEnumerator();
                                ienum.Reset();
                                while (ienum.MoveNext())
                                {
                                    XmlElement child = ienum.Current as XmlElement;
                                    if (child != null)
                                    {
                                        // Parse out each filename
                                        // Create the Firmware Blocks
                                        try
                                        {
                                            ExtractFilesFromEDF(ParamFileBlocks, child.Attributes["Name"].Value);
                                        }
                                        catch (SystemException e)
                                        {
                                            m_log.Error("Tatra2FFUOrchestrator::LoadPreprocessorBuffer - Could not parse - EDFfile - ", e);
                                            throw new REMErrorException("Can not parse block data.", def.InstrumentHandle.ProgrammerChannel, e);
                                        }
                                    }
                                }
                            }

                            // The force bytes of the target version go into the inherited
                            // bytesToSet. PerformDownloadToHA writes them after CopyParameters.
                            AddForceBytesFromXMLToCollection(def, instrument, node, ref bytesToSet);

                            // ParameterCalculate nodes are kept as XML text in
                            // def.PreloadParamNodes. This happens when their OriginalFWVersion has
                            // no Version attribute or names the current firmware, def.CurrentFW.
                            preNode = node.SelectSingleNode("PreDownloadParameterModifications");
                            if (preNode != null)
                            {
                                foreach (XmlNode fw in preNode.SelectNodes("OriginalFWVersion"))
                                {
                                    if (fw.Attributes["Version"] == null || fw.Attributes["Version"].Value == def.CurrentFW)
                                    {
                                        foreach (var param in fw.SelectNodes("ParameterCalculate"))
                                        {
                                            string je = ((XmlNode)param).OuterXml;
                                            def.PreloadParamNodes.Add(je);
                                        }
                                    }
                                }
                            }

                            // The Unencrypted section mixes three element kinds: File images,
                            // CopyParameter instructions and CopyBlock instructions. Other element
                            // names are ignored.
                            unencryptedFileNodes = node.SelectSingleNode("Unencrypted");
                            if (unencryptedFileNodes != null)
                            {
                                ienum = unencryptedFileNodes.ChildNodes.GetEnumerator();
                                ienum.Reset();
                                while (ienum.MoveNext())
                                {
                                    XmlElement child = ienum.Current as XmlElement;
                                    if (child != null)
                                    {
                                        if (child.Name == "File")
                                        {
                                            // Parse out each filename
                                            // Create the Firmware Blocks
                                            FileBlock fb = new FileBlock();
                                            try
                                            {
                                                fb.FilePath = child.Attributes["Name"].Value;
                                                fb.FirmwareImageBlocks = new List<FWBlock>();
                                                var enm = child.ChildNodes.GetEnumerator();
                                                enm.Reset();
                                                while (enm.MoveNext())
                                                {
                                                    // Image blocks sit two levels below the File
                                                    // element: the child elements of each of its
                                                    // children are the blocks.
                                                    IEnumerator enm2 = (enm.Current as XmlElement).ChildNodes.GetEnumerator();
                                                    enm2.Reset();
                                                    while (enm2.MoveNext())
                                                    {
                                                        XmlElement blk = enm2.Current as XmlElement;
                                                        if (blk != null)
                                                        {
                                                            FWBlock ffb = new FWBlock();
                                                            try
                                                            {
                                                                // Each block has a hex Address and Length. Total
                                                                // equals length and nothing is skipped, so
                                                                // WriteRawEEPROM reads exactly Length lines per
                                                                // block. Example: Address "0x10200" and Length
                                                                // "0x40" target BlockRamA 0x0200 with 64 bytes.
                                                                ffb.address = uint.Parse(blk.Attributes["Address"].Value.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                                                                ffb.length = uint.Parse(blk.Attributes["Length"].Value.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                                                                ffb.total = ffb.length;
                                                                ffb.CRC = 0;
                                                                ffb.start = 0;
                                                                ffb.bytesToSkip = 0;
                                                                totalBytesToWrite += (int)ffb.length;
                                                            }
                                                            catch (SystemException e)
                                                            {
                                                                m_log.Error("Tatra2FFUOrchestrator::LoadPreprocessorBuffer - Could not parse - EEProm map - ", e);
                                                                throw new REMErrorException("Can not parse block data.", def.InstrumentHandle.ProgrammerChannel, e);
                                                            }
                                                            fb.FirmwareImageBlocks.Add(ffb);
                                                            totalBlocksToWrite += 1;
                                                        }
                                                    }
                                                }
                                            }
                                            catch (SystemException e)
                                            {
                                                m_log.Error("Tatra2FFUOrchestrator::LoadPreprocessorBuffer - Could not parse - EEProm map - ", e);
                                                throw new REMErrorException("Can not parse block data.", def.InstrumentHandle.ProgrammerChannel, e);
                                            }
                                            ueFileBlocks.Add(fb);
                                        } // if (child.Name =="File")
                                        else if (child.Name == "CopyParameter")
                                        {
                                            // Address is stored as text in Value and parsed only
                                            // in CopyParameters, while Length defaults to "1". The
                                            // byte total grows by one whatever Length says.
                                            var cParam = new WSSIParameter();

                                            try
                                            {
                                                cParam.Name = child.Attributes["Name"].Value;
                                                cParam.Chan = child.Attributes["Chan"].Value;
                                                cParam.Value = child.Attributes["Address"].Value;
                                                cParam.MemoryBlock = child.Attributes["Block"].Value;
                                                cParam.Length = "1";
                                                if (child.Attributes["Length"] != null)
                                                {
                                                    cParam.Length = child.Attributes["Length"].Value;
                                                }
                                                totalBytesToWrite += 1;
                                            }
                                            catch (SystemException e)
                                            {
                                                m_log.Error("Tatra2FFUOrchestrator::LoadPreprocessorBuffer - Could not parse - CopyParameter - ", e);
                                                throw new REMErrorException("Can not parse block data.", def.InstrumentHandle.ProgrammerChannel, e);
                                            }

                                            ueCopyParameters.Add(cParam);
                                        }
                                        else if (child.Name == "CopyBlock")
                                        {
                                            // IsBigEndian defaults to true and changes only when
                                            // the attribute parses with Boolean.TryParse. So
                                            // "false" or "False" gives little-endian, and an
                                            // unparsable value keeps big-endian.
                                            var copyBlock = new CopyBlock();

                                            try
                                            {
                                                copyBlock.MemoryBlock = child.Attributes["Block"].Value;
                                                copyBlock.Address = uint.Parse(child.Attributes["Address"].Value.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                                                copyBlock.Length = uint.Parse(child.Attributes["Length"].Value.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                                                totalBytesToWrite += (int)copyBlock.Length;
                                                copyBlock.IsBigEndian = true;
                                                var isBigEndian = child.Attributes["IsBigEndian"];
                                                if ((isBigEndian != null) && (Boolean.TryParse(isBigEndian.Value, out var res)))
                                                {
                                                    copyBlock.IsBigEndian = res;
                                                }
                                            }
                                            catch (SystemException e)
                                            {
                                                m_log.Error("Tatra2FFUOrchestrator::LoadPreprocessorBuffer - Could not parse - CopyBlock - ", e);
                                                throw new REMErrorException("Can not parse block data.", def.InstrumentHandle.ProgrammerChannel, e);
                                            }

                                            ueCopyBlocks.Add(copyBlock);
                                        }
                                    } // if (child != null)
                                }
                            } // if EDFUnecryptedBlocks != null
                        }
                        catch (Exception e)
                        {
                            m_log.Error("FFUOrchestrator::LoadPreprocessorBuffer - Destination Firmware version not found.");
                            throw new REMErrorException("FFU Destination Firmware version not found.", def.InstrumentHandle.ProgrammerChannel, e);
                        }

                        // ssi block
                        {
                            // The SSI section is chosen by the current firmware, def.CurrentFW.
                            // The leading // starts the search at the document root, so using node
                            // as context does not narrow it. This section has no surrounding
                            // catch, so exceptions other than its explicit REMErrorExceptions
                            // reach the caller as raised.
                            sb.Length = 0;
                            sb.AppendFormat(CultureInfo.InvariantCulture, "//./FFUPreProcessor/TargetIndependent/Source/Versions[@Version=\"{0}\"]", def.CurrentFW);

                            // The SSI lists are replaced on each call.
                            SSIBlocks.AppFileBlocks = new List<FileBlock>();
                            SSIBlocks.SDAAppFileBlocks = new List<FileBlock>();
                            SSIBlocks.ParamFileBlocks = new List<FileBlock>();
                            SSIBlocks.Parameters = new List<WSSIParameter>();
                            SSIBlocks.BlocksUpdated = new List<string>();
                            SSIBlocks.bytesToSet = new List<ByteSet>();

                            XmlNode HI_UPGRADE = node.SelectSingleNode(sb.ToString());
                            // DefaultKey is read from the Versions entry. Its parent, common,
                            // holds the Tatra2SSI section and the save and serialization settings
                            // read at the end.
                            DefaultKey = Convert.ToInt32(HI_UPGRADE.Attributes["DefaultKey"].Value, CultureInfo.InvariantCulture);
                            common = HI_UPGRADE.ParentNode;
                            // parse the ssi def, and get all the details
                            XmlNode SSItargetinde = common.SelectSingleNode("Tatra2SSI");

                            // have to set the available space, since we could conflict with the bootloader at start addr, or at the end with the bootloaderview.
                            XmlNode SSITargetIndenpText = SSItargetinde.SelectSingleNode("App");
                            // PerformDownloadToHA compares AppAddress with the start address to
                            // decide whether to rewrite the SSI. ParamAddress is the base that
                            // GetRenoSSILength measures from.
                            SSIBlocks.AppAddress = uint.Parse(SSITargetIndenpText.Attributes["Address"].Value.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                            SSIBlocks.ParamAddress = uint.Parse(SSITargetIndenpText.Attributes["ParamAddress"].Value.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                            EDFAppBlocks = SSItargetinde.SelectSingleNode("AppEDFFile");
                            if (EDFAppBlocks != null)
                            {
                                ienum = EDFAppBlocks.ChildNodes.GetEnumerator();
                                ienum.Reset();
                                while (ienum.MoveNext())
                                {
                                    XmlElement child = ienum.Current as XmlElement;
                                    if (child != null)
                                    {
                                        // Parse out each filename
                                        // Create the Firmware Blocks
                                        try
                                        {
                                            ExtractFilesFromEDF(SSIBlocks.AppFileBlocks, child.Attributes["Name"].Value);
                                        }
                                        catch (SystemException e)
                                        {
                                            m_log.Error("Tatra2FFUOrchestrator::LoadPreprocessorBuffer - Could not parse - ssiEDFfile - ", e);
                                            throw new REMErrorException("Can not parse block data.", def.InstrumentHandle.ProgrammerChannel, e);
                                        }
                                    }

                                    // open up the list and check for occurances among them. pull out the entries and put them in
                                    // another list
                                    var sdas = new List<int>();
                                    // Here the SDA image is picked case-insensitively, as a path
                                    // containing "sda.de" but not "standalone". It moves to
                                    // SDAAppFileBlocks, which PerformDownloadToHA writes after
                                    // DownloadSSI and before setting the start address to
                                    // AppAddress. The error fires only when a single scan finds
                                    // two such blocks.
                                    foreach (var appFB in SSIBlocks.AppFileBlocks)
                                    {
                                        // handle the sda files at the prg host
                                        if ((appFB.FilePath.ToLower(CultureInfo.InvariantCulture).Contains("sda.de")) &&
                                            !(appFB.FilePath.ToLower(CultureInfo.InvariantCulture).Contains("standalone")))
                                        {
                                            SSIBlocks.SDAAppFileBlocks.Add(appFB);
                                            sdas.Add(SSIBlocks.AppFileBlocks.FindIndex(item => item.FilePath == appFB.FilePath.ToString()));
                                        }
                                    }

                                    if (sdas.Count > 1)
                                    {
                                        throw new REMErrorException("More than 1 SDA block found");
                                    }

                                    if (sdas.Count > 0)
                                    {
                                        SSIBlocks.AppFileBlocks.RemoveAt(sdas[0]);
                                    }
                                }
                            }

                            EDFParamBlocks = SSItargetinde.SelectSingleNode("ParamEDFFile");
                            if (EDFParamBlocks != null)
                            {
                                ienum = EDFParamBlocks.ChildNodes.GetEnumerator();
                                ienum.Reset();
                                while (ienum.MoveNext())
                                {

                                    XmlElement child = ienum.Current as XmlElement;
                                    if (child != null)
                                    {
                                        // File children add SSI parameter images. BlockUpdated
                                        // children record, once each, the block names that
                                        // DownloadSSI treats as already rewritten.
                                        if (child.Name == "File")
                                        {
                                            // Parse out each filename
                                            // Create the Firmware Blocks
                                            try
                                            {
                                                ExtractFilesFromEDF(SSIBlocks.ParamFileBlocks, child.Attributes["Name"].Value);
                                            }
                                            catch (SystemException e)
                                            {
                                                m_log.Error("Tatra2FFUOrchestrator::LoadPreprocessorBuffer - Could not parse - ssiEDFfile - ", e);
                                                throw new REMErrorException("Can not parse block data.", def.InstrumentHandle.ProgrammerChannel, e);
                                            }
                                        }
                                        else if (child.Name == "BlockUpdated")
                                        {
                                            if (!SSIBlocks.BlocksUpdated.Contains(child.Attributes["Name"].Value))
                                            {
                                                SSIBlocks.BlocksUpdated.Add(child.Attributes["Name"].Value);
                                            }
                                        }
                                    }
                                }
                            }

                            // BlocksUsedBySSI is a sibling of Tatra2SSI. Its names are appended,
                            // without removing duplicates, to the inherited list of the same name,
                            // which is why the field is reached through this.
                            BlocksUsedBySSI = SSItargetinde.ParentNode.SelectSingleNode("BlocksUsedBySSI");
                            if (BlocksUsedBySSI != null)
                            {
                                foreach (XmlNode block in BlocksUsedBySSI.ChildNodes)
                                {
                                    this.BlocksUsedBySSI.Add(block.Attributes["Name"].Value);
                                }
                            }

                            // When FWDEF is missing, FN is not set here; on a fresh instance it
                            // stays null, and DownloadSSI then skips its parameter part.
                            SSIfwdefs = SSItargetinde.SelectSingleNode("FWDEF");
                            if (SSIfwdefs != null)
                            {
                                SSIBlocks.FN = new List<string>();
                                SSIBlocks.Blocks = new Dictionary<string, string>();
                                SSIBlocks.Parameters = new List<WSSIParameter>();

                                if (SSIfwdefs.Attributes["Name"] != null)
                                {
                                    // %ProgramData% in the Name attribute is replaced by the
                                    // common application data folder. Names of File children are
                                    // used as written.
                                    SSIBlocks.FN.Add(SSIfwdefs.Attributes["Name"].Value.Replace("%ProgramData%", Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData)));
                                }
                                IEnumerator enm = SSIfwdefs.ChildNodes.GetEnumerator();
                                enm.Reset();
                                while (enm.MoveNext())
                                {
                                    XmlElement f = enm.Current as XmlElement;
                                    if (f != null)
                                    {
                                        if (f.Name == "File")
                                        {

                                            try
                                            {
                                                SSIBlocks.FN.Add(f.Attributes["Name"].Value);
                                            }
                                            catch (SystemException e)
                                            {
                                                m_log.Error("Tatra2FFUOrchestrator::LoadPreprocessorBuffer - Could not parse - WSSI block (File) - ", e);
                                                throw new REMErrorException("Can not parse FWDEF File data.", def.InstrumentHandle.ProgrammerChannel, e);
                                            }
                                        }
                                        else if (f.Name == "Block")
                                        {
                                            try
                                            {
                                                // Dictionary.Add throws ArgumentException on a
                                                // repeated From name, which ends loading with
                                                // REMErrorException. Several From names may share
                                                // one To.
                                                SSIBlocks.Blocks.Add(f.Attributes["From"].Value, f.Attributes["To"].Value);
                                            }
                                            catch (SystemException e)
                                            {
                                                m_log.Error("Tatra2FFUOrchestrator::LoadPreprocessorBuffer - Could not parse - WSSI block (Block) - ", e);
                                                throw new REMErrorException("Can not parse FWDEF block data.", def.InstrumentHandle.ProgrammerChannel, e);
                                            }
                                        }
                                        else if (f.Name == "Parameter")
                                        {
                                            try
                                            {
                                                WSSIParameter p = new WSSIParameter();
                                                p.Name = f.Attributes["Name"].Value;
                                                p.Chan = f.Attributes["Chan"].Value;
                                                p.MemoryBlock = f.Attributes["Block"].Value;
                                                p.Value = f.Attributes["Value"].Value;

                                                // A parameter with RFProfile is kept only when it
                                                // matches the instrument's RF region from
                                                // GetRFRegionUsingDiscoveryChannels, and the
                                                // instrument must be an AudiologyInstrumentBase for
                                                // the cast. continue moves on to the next FWDEF
                                                // child.
                                                if (f.Attributes["RFProfile"] != null)
                                                {
                                                    // need to conform to the rf_sub_profileid in instrument.cs
                                                    if (((AudiologyInstrumentBase)instrument).GetRFRegionUsingDiscoveryChannels() != f.Attributes["RFProfile"].Value)
                                                    {
                                                        continue;
                                                    }
                                                }

                                                SSIBlocks.Parameters.Add(p);
                                            }
                                            catch (SystemException e)
                                            {
                                                m_log.Error("Tatra2FFUOrchestrator::LoadPreprocessorBuffer - Could not parse - WSSI block (Parameter) - ", e);
                                                throw new REMErrorException("Can not parse FWDEF Parameter data.", def.InstrumentHandle.ProgrammerChannel, e);
                                            }
                                        }
                                    } // if (child != null)
                                }
                            } // SSIfwDefs != null

                            // SSI force bytes go by reference into SSIBlocks.bytesToSet, which
                            // DownloadSSI writes later.
                            AddForceBytesFromXMLToCollection(def, instrument, SSItargetinde, ref SSIBlocks.bytesToSet);

                            XmlNode preDownloadNode = SSItargetinde.SelectSingleNode("PreDownload");
                            if (preDownloadNode != null)
                            {
                                SSIBlocks.PreDownloadParameterXML = preDownloadNode;
                            }

                            // The PostDownload node is kept whole. DownloadSSI evaluates its
                            // ParameterCalculate children after the SSI force bytes.
                            XmlNode postNode = SSItargetinde.SelectSingleNode("PostDownload");
                            if (postNode != null)
                            {
                                SSIBlocks.PostDownloadParameterXML = postNode;
                            }
                        }
                    } // END Open XmlTextReader

                    // The list of parameters left out of serialization is replaced, not appended
                    // to, with the entries found under common.
                    def?.ParamsToNotSerialize?.Clear();
                    def?.ParamsToNotSerialize?.AddRange(SharedXmlParsing.GetParametersToRemoveFromSerialization(common));

                    // BlocksToNotSave is cleared and refilled only when BlocksToSkipForSave
                    // exists; otherwise it keeps its previous contents.
                    blocksToSkip = common.SelectSingleNode("BlocksToSkipForSave");
                    if (blocksToSkip != null)
                    {
                        def.BlocksToNotSave.Clear();
                        foreach (XmlNode topNode in blocksToSkip.ChildNodes)
                        {
                            if (topNode != null)
                            {
                                if (topNode.Name == "Block")
                                {
                                    string blockName = topNode.Attributes["Name"].Value;
                                    def.BlocksToNotSave.Add(blockName);
                                }
                            }
                        }
                    }
                }
                else
                {
                    m_log.Error("FFUOrchestrator::LoadPreprocessorBuffer - File not found. " + preProcessorName);
                    throw new REMErrorException("Can not find " + preProcessorName, def.InstrumentHandle.ProgrammerChannel);
                }
            }
            finally
            {
                // close things came up in sharps migration
                if (fsFile != null)
                {
                    // Both the file stream and the decrypted stream are disposed, even when
                    // parsing throws.
                    fsFile.Dispose();
                }

                if (stream != null)
                {
                    stream.Dispose();
                }
            }
        }
    }
}
