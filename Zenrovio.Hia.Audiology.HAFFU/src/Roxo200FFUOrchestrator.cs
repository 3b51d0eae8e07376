/*
 * Upgrades the firmware of one hearing instrument over a programmer channel by sending encrypted
 * images that a decryption module, loaded onto the device first, decrypts and stores.
 * LoadPreprocessorBuffer must run first: it reads the pre-processor XML and fills the block maps,
 * file names, key settings and the FFUCommDef decryption and verify file names that Run depends
 * on. Run validates the instrument, loads the object files and calls PerformDownloadToHA. That
 * method downloads the decryption module, sets the key, then sends the RenoSSI, bootloader and
 * firmware images. Each image is split into messages of at most MAXBUFFERSIZE words and passed
 * through WriteAndDecryptBlock, and progress is reported as blocks written over
 * totalBlocksToWrite.
 */
using System;
using System.IO;
using System.Xml;
using System.Text;
using System.Threading;
using System.Reflection;
using System.Globalization;
using System.Collections;
using System.Collections.Generic;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.CommunicationsBase.Hia;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.HAFFU;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Data;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;
using Zenrovio.Hia.Engineering.FirmwareCommunications;
using Zenrovio.Hia.Engineering.FirmwareCommunications.Roxo;
using Zenrovio.Hia.Engineering.IO;
using Zenrovio.Hia.HardwareProgrammer;
using Zenrovio.Framework.Encryption;
using HAFFUException = Zenrovio.Hia.Engineering.FirmwareCommunications.HAFFUException;
using ProtocolException = Zenrovio.Hia.HardwareProgrammer.ProtocolException;


namespace Zenrovio.Hia.Audiology.HAFFU
{

    /// <summary>
    /// Firmware-upgrade orchestrator for the Roxo200 platform, implementing IFFUOrchestrator; one
    /// instance holds the upgrade state of one instrument between LoadPreprocessorBuffer and Run.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class Roxo200FFUOrchestrator : IFFUOrchestrator
    {
        #region Private Members
        /// <summary>
        /// One image region taken from an EEPROMMap or RenoSSI entry in the pre-processor XML.
        /// </summary>
        private struct FWBlock
        {
            /// <summary>
            /// Target address of the region's first message; each following message of the same
            /// region starts MAXBUFFERSIZE words higher.
            /// </summary>
            public UInt16 address;
            /// <summary>
            /// Value sent in the message's length word; for the last message of a split region it
            /// is reduced by MAXBUFFERSIZE per message already sent.
            /// </summary>
            public UInt16 length;
            /// <summary>
            /// Number of hex lines read from the image file for this region, which sets how many
            /// messages FillDecryptBufferAndSend sends and how many progress blocks it adds.
            /// </summary>
            public UInt16 total;
            /// <summary>
            /// Address later written by SetSDAStartAddress; firmware-image blocks get 0, while
            /// renoSSI and the first bootloader block take it from their Start attribute.
            /// </summary>
            public UInt16 start;
        };
        #endregion

        #region Constructor
        /// <summary>
        /// Only stores the progress sink; every other field is filled later by
        /// LoadPreprocessorBuffer and Run.
        /// </summary>
        public Roxo200FFUOrchestrator(IHearingAidFirmwareUpgradeProgress progressInterface)
        {
            this._progressInterface = progressInterface;
        }
        #endregion

        #region IFFUOrchestrator Members

        /// <summary>
        /// powerOnDelayExpiration and sourceFW are not read here; the images to send were already
        /// chosen by LoadPreprocessorBuffer from the FFUCommDef versions.
        /// </summary>
        public void Run(
            FFUCommDef thisInstrument,
            string sourceFW,
            string destinationFW,
            DateTime powerOnDelayExpiration)
        {
            m_log.Info(string.Format(CultureInfo.InvariantCulture, "FFUOrchestrator::Run(): Start - Download FW = {0}", destinationFW));

            // Later private methods read the instrument through this field, so it must be set
            // before validation and download.
            ffuCommDef = thisInstrument;
            // Throws HAFFUException before any device traffic if the instrument is not valid.
            ValidateInputParams();
            PerformDownloadToHA();
            m_log.Info("FFUOrchestrator::Run(): End");
        }
        //Added in Version 2.1.6
        public virtual void RunPart2(FFUCommDef thisInstrument)
        {
            // Logs at debug level and returns without touching the instrument.
            LogDebugEntry("Roxo200FFUOrchestrator::RunPart2(): Only supported in Faraday1 and beyond");
              //Do nothing
        }

        //Added in Version 4.6.4 (Part 3)
        public virtual void RunPart3(FFUCommDef thisInstrument)
        {
            // Logs at debug level and returns without touching the instrument.
            LogDebugEntry("Roxo200FFUOrchestrator::RunPart3(): Only supported in Rome/Faraday1 and beyond");
            //Do nothing in Rome HA or Faraday
        }

        /// <summary>
        /// Returns the RenoSSI Start attribute parsed by LoadPreprocessorBuffer, widened to 32
        /// bits; it stays 0 if no matching Source entry was found.
        /// </summary>
        public UInt32 GetRenoSSIStartAddress()
        {
            return this.renoSSI.start;
        }

        /// <summary>
        /// Returns the RenoSSI Length attribute parsed by LoadPreprocessorBuffer, widened to 32
        /// bits.
        /// </summary>
        public UInt32 GetRenoSSILength()
        {
            return this.renoSSI.length;
        }

        /// <summary>
        /// Returns the list object itself, holding the Type attributes of ForceBlockInclusion
        /// children; callers that change it change this instance's list.
        /// </summary>
        public List<string> GetMemoryBlockInclusionCollection()
        {
            return MemoryBlockInclusion;
        }

        /// <summary>
        /// Returns the input unchanged; no parameters are filtered or added on this platform.
        /// </summary>
        public string FilterSerializedMemoryBlocksAndAddSpecifiedParametersToPreserve(string serializedMemoryBlocks)
        {
            return serializedMemoryBlocks;
        }


        #endregion

        #region Progress Related
        /// <summary>
        /// Records the phase so that later block-count updates report it too, then fires an event.
        /// </summary>
        private void UpdateDownloadStatus(FFUProgressID progressStatus)
        {
            this.currentProgressStatus = progressStatus;
            FireProgressEvent();
        }

        /// <summary>
        /// Adds to the running count; passing 0 only re-sends the current phase and percentage.
        /// </summary>
        private void UpdateBlocksWritten(int blocksWritten)
        {
            this.currentBlocksWritten += blocksWritten;
            FireProgressEvent();
        }

        /// <summary>
        /// Reports the phase, the fraction done and the programmer channel cast to Side.
        /// </summary>
        private void FireProgressEvent()
        {
            ulong channel = (ulong)this.ffuCommDef.InstrumentHandle.ProgrammerChannel;
            // Fraction from 0 up, not a percentage: 15 of 60 blocks gives 0.25; with no blocks
            // counted it reports 0 instead of dividing by zero.
            float percent = (this.totalBlocksToWrite == 0)
                                ? 0.00f
                                : (float)this.currentBlocksWritten / (float)this.totalBlocksToWrite;
            _progressInterface.UpdateFFUProgress((int)currentProgressStatus, percent, (Side)(int)channel);
        }
        #endregion

        #region Validation Implementation
        /// <summary>
        /// Throws HAFFUException carrying the channel when FFUCommDef rejects the instrument;
        /// otherwise only logs.
        /// </summary>
        private void ValidateInputParams()
        {
            FFUCommDef p = this.ffuCommDef;

            if (!p.IsInstrumentValid()) {

                m_log.Error(
                    "FFUOrchestrator::ValidateInputParms - Invalid instrument specification. Channel (" +
                    p.InstrumentHandle.ProgrammerChannel.ToString(CultureInfo.InvariantCulture) + ")"
                    );

                throw new HAFFUException(
                    "Invalid instrument specified for IFFUOrchestrator.Run",
                    p.InstrumentHandle.ProgrammerChannel
                    );
            }

            LogInfoEntry(
                "IFFUOrchestrator::ValidateInputParms - " +
                p.FirmwareData +
                " on channel (" +
                p.InstrumentHandle.ProgrammerChannel.ToString(CultureInfo.InvariantCulture) +
                ") is valid."
                );
        }
        #endregion

        #region PerformDownload
        /// <summary>
        /// Word limit of one decrypt message; the message buffers add four words for the count,
        /// address, length and checksum.
        /// </summary>
        private const UInt16 MAXBUFFERSIZE = 2000;
        private Zenrovio.Hia.Engineering.HiPerfTimer m_Timer = new Zenrovio.Hia.Engineering.HiPerfTimer();

        /// <summary>
        /// Wait handle that lets WaitForADuration stop early when it is signalled.
        /// </summary>
        private ManualResetEvent m_CancelEvent = new ManualResetEvent(false);
        private FFUCommDef ffuCommDef;
        /// <summary>
        /// Key mode passed to SetDecryptionKey; 1 sends the fixed four-word key message, and
        /// LoadPreprocessorBuffer may replace it with the Source entry's DefaultKey attribute.
        /// </summary>
        private int DefaultKey = 1;
        private string renoSSIfn = String.Empty;
        /// <summary>
        /// RenoSSI region parsed from the Source entry; its start is also the SDA start address set
        /// during each download attempt.
        /// </summary>
        private FWBlock renoSSI;
        private string platformID = String.Empty;
        private string BLplatformID = String.Empty;
        private string bootloaderVersion = String.Empty;
        /// <summary>
        /// Key words indexed by the ptr attribute of KeyPointers entries; only slots 0 to 7 are
        /// sent by SetDecryptionKey.
        /// </summary>
        private UInt16[] EKeys = new UInt16[10];
        /// <summary>
        /// Firmware and bootloader regions in XML order; the image files are read line by line in
        /// this same order.
        /// </summary>
        private List<FWBlock> firmwareImageBlocks = new List<FWBlock>();
        private List<FWBlock> bootloaderImageBlocks = new List<FWBlock>();
        private string FWImageFN = String.Empty;
        private string BLImageFN = String.Empty;
        private string DecryptFWDEF = String.Empty;
        private IHearingAidFirmwareUpgradeProgress _progressInterface;
        /// <summary>
        /// Last phase passed to UpdateDownloadStatus, repeated in every progress event.
        /// </summary>
        private FFUProgressID currentProgressStatus;
        /// <summary>
        /// Reset to 0 at the start of each download attempt in PerformDownloadToHA.
        /// </summary>
        private int currentBlocksWritten;
        /// <summary>
        /// Summed in LoadPreprocessorBuffer as total / MAXBUFFERSIZE + 1 for every firmware block,
        /// bootloader block and RenoSSI.
        /// </summary>
        private int totalBlocksToWrite;
        private string ParamSet = String.Empty;
        /// <summary>
        /// Filled from ForceBlockInclusion children of the matching Source entry and only appended
        /// to.
        /// </summary>
        private List<String> MemoryBlockInclusion = new List<string>();


        /// <summary>
        /// Slot 0 holds the decryption object file whose ranges are downloaded and whose entry
        /// point is executed per message; slot 1 holds the file found through the verify name.
        /// </summary>
        private RCoreObjectFile[] m_ObjectCode = new RCoreObjectFile[2];
        /// <summary>
        /// Up to 20 seconds allowed for the device to finish decrypting one message, polled every
        /// 500 ms.
        /// </summary>
        private TimeSpan AdditionalProcessingTime = new TimeSpan(0, 0, 0, 20, 0);
        private TimeSpan PollingInterval = new TimeSpan(0, 0, 0, 0, 500);

        /// <summary>
        /// Makes up to three attempts (retry 2, 1, 0); an attempt is repeated only when the final
        /// bootable check returns false or throws before the last attempt. Any exception from the
        /// download steps leaves the loop at once: ProtocolException and HAFFUCommException are
        /// rethrown as they are, and every other type is wrapped in HAFFUCommException. When all
        /// attempts end without a bootable image, HAFFUFailedException is thrown.
        /// </summary>
        private void PerformDownloadToHA()
        {
            UpdateDownloadStatus(FFUProgressID.Initializing);

            m_log.Info("FFUOrchestrator::PerformDownload - Loading Firmware Definitions");
            // Loads both object files before the loop, so retries reuse the decryption module
            // already read from disk.
            ReadRCoreObjectFiles();

            int numTries = 2;
            bool downloadComplete = false;
            DateTime t1;
            DateTime t0 = DateTime.Now;

            for (int retry = numTries; retry >= 0; retry--)
            {
                // Each attempt counts its progress from zero, so the percentage restarts on a
                // retry.
                this.currentBlocksWritten = 0;
                UpdateDownloadStatus(FFUProgressID.Initializing);
                try
                {
                    // Reloads the decryption module into device memory on every attempt, before
                    // the key and any image are sent.
                    DownloadDecryptionModule(this.ffuCommDef);

                    DateTime t1a = DateTime.Now;
                    Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "Decryption Download Time - Duration = {0}", (DateTime.Now - t1a).ToString()));

                    // The key must be accepted before any image message, since every message is
                    // passed through the same decrypt sub-program.
                    if (SetDecryptionKey(this.DefaultKey) != Roxo200DecryptReturnCode.Success)
                    {
                        HAFFUErrorException DecryptError =
                        new HAFFUErrorException("Unable to set encryption key");

                        throw DecryptError;
                    }

                    DateTime t2 = DateTime.Now;
                    Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "Decryption Key Download Time - Duration = {0}, Elapsed = {1}", (t2 - t1a).ToString(), (t2 - t0).ToString()));

                    m_log.Info("FFUOrchestrator::Firmware Download Process - Started");
                    // RenoSSI is sent only on the first attempt; later attempts add one block to
                    // the count in its place so the total can still be reached.
                    if (retry == numTries)
                    {
                        UpdateBlocksWritten(0);
                        DownloadRenoSSI();
                    }
                    else
                    {
                        UpdateBlocksWritten(1);
                    }

                    DateTime t3 = DateTime.Now;
                    Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "RenoSSI Download Time - Duration = {0}, Elapsed = {1}", (t3 - t2).ToString(), (t3 - t0).ToString()));

                    // Set the SDA start address before downloading the code
                    UInt16 Start = renoSSI.start;

                    // Points the SDA start at RenoSSI while the bootloader and firmware images are
                    // written.
                    SetSDAStartAddress(Start); //RenoSSI start address!

                    UpdateDownloadStatus(FFUProgressID.DownloadingBootLoader);

                    // May skip the transfer when the device bootloader is current; the skipped
                    // blocks are still counted.
                    DownloadBootloader();

                    DateTime t4 = DateTime.Now;
                    Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "Bootloader Download Time - Duration = {0}, Elapsed = {1}", (t4 - t3).ToString(), (t4 - t0).ToString()));

                    UpdateDownloadStatus(FFUProgressID.DownloadingFirmware);

                    DownloadFirmwareImage();

                    t1 = DateTime.Now;
                    m_log.Info(
                        string.Format(
                              CultureInfo.InvariantCulture
                            , "FFUOrchestrator::Firmware Download Duration = {0}"
                            , (t1 - t4).ToString()));

                    Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "Firmware Download Time - Duration = {0}, Elapsed = {1}", (t1 - t4).ToString(), (t1 - t0).ToString()));

                    try
                    {
                        // An exception from the bootable check is ignored until the last attempt,
                        // where it becomes HAFFUFailedException and, through the outer catch, is
                        // wrapped in HAFFUCommException.
                        downloadComplete = this.ffuCommDef.FirmwareProtocol.VerifyEEPROMisBootable(this.ffuCommDef.FirmwareData);
                    }
                    catch
                    {
                        if (retry <= 0)
                        {
                            throw new HAFFUFailedException("Verify EEPROM Failed");
                        }
                    }

                    DateTime t5 = DateTime.Now;
                    Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "Verify Time - Duration = {0}, Elapsed = {1}", (t5 - t1).ToString(), (t5 - t0).ToString()));

                    // A false result falls through to the log line and the next attempt.
                    if (downloadComplete)
                        break;

                    m_log.Info("FFUOrchestrator::PerformDownloadToHA() - Failed Download, retrying...");
                }
                catch (ProtocolException)
                {
                    throw;
                }
                catch (HAFFUCommException e)
                {
                    // Log and rethrow... no retries
                    m_log.Info("FFUOrchestrator::HA FFU failed downloading the images", e);
                    throw;
                }
                catch (Exception e)
                {
                    // Any failure other than the two types above ends the upgrade without a retry.
                    throw new HAFFUCommException("Roxo200FFUOrchestrator:PerformDownloadToHA()", e);
                }
            }

            if (!downloadComplete)
            {
                m_log.Info("FFUOrchestrator:: HA FFU failed to correctly download the images");
                throw new HAFFUFailedException("Unable to upgrade firmware");
            }

            // After a good download the start address moves from RenoSSI to the first bootloader
            // region, so at least one bootloader block must have been parsed.
            UInt16 address = bootloaderImageBlocks[0].start;
            SetSDAStartAddress(address);

            m_log.Info(
                string.Format(
                      CultureInfo.InvariantCulture
                    , "FFUOrchestrator::Firmware Download - Completed"
                    , new object [] { }
                    )
                );
        }

        /// <summary>
        /// Reads the RAM block from the instrument, puts the address in word 0, recomputes the
        /// checksum in word 7 and writes the block back. Any failure is logged and rethrown as
        /// HAFFUFailedException with the original exception inside.
        /// </summary>
        private void SetSDAStartAddress(UInt16 address)
        {
            m_log.Info(
                string.Format(
                    CultureInfo.InvariantCulture
                    , "FFUOrchestrator::SetSDAStartAddress - {0}"
                    , address
                    )
                );

            try
            {
                // Reads the live RAM contents first so that words 1 to 6 keep their device values
                // and only the address and checksum change.
                IMemoryBlockData renoParam = this.ffuCommDef.FirmwareData.MemoryBlockCollection.CreateOrFind(MemoryTypeID.Ram);
                this.ffuCommDef.FirmwareProtocol.Read(
                    this.ffuCommDef.InstrumentHandle,
                    renoParam,
                    this.ffuCommDef.InstrumentHandle.GetLiveInstrumentMemoryBlocks(renoParam),
                    false);

                // Checksum is the plain sum of words 0 to 6: with words 1 to 6 holding 10, 20, 30,
                // 40, 50 and 60 (sum 210) and an address of 256, word 7 becomes 466.
                UInt64 checksum = 0;

                //Skip the first parameter since that is the address and should not
                //be included in the checksum calculation
                for (uint x = 1; x < 7; x++)
                {
                    checksum = checksum + renoParam.Data(x);
                }

                renoParam.Data(0, address);
                checksum = checksum + address;

                renoParam.Data(7, checksum);

                // Writes the whole RAM block back to the instrument.
                this.ffuCommDef.FirmwareProtocol.Write(
                    this.ffuCommDef.InstrumentHandle,
                    this.ffuCommDef.FirmwareData,
                    MemoryTypeID.Ram,
                    true,
                    false,
                    false);

            }
            catch (Exception e)
            {
                m_log.Error(
                     "FFUOrchestrator::VerifyAidsAreIdle - Unable to set new Firmware start address " +
                     this.ffuCommDef.InstrumentHandle.ProgrammerChannel.ToString(CultureInfo.InvariantCulture)
                    );


                // The caught exception is kept as the inner exception of the new one.
                throw new HAFFUFailedException("Unable to set SDA start address", e);
            }
        }

        /// <summary>
        /// Builds a key message in the same layout as an image message (word 0 is the word count
        /// after the first, then the data, then a 16-bit sum of words 1 onward) and sends it
        /// through WriteAndDecryptBlock. The device status is mapped to a return code; any status
        /// that is not one of the three listed codes becomes Unrecognized.
        /// </summary>
        private Roxo200DecryptReturnCode SetDecryptionKey(Int32 keyMode)
        {
            #region Create a message
            m_log.Info("FFUOrchestrator::SetDecryptionKey");

            UInt16[] bf = new UInt16[20];
            // Mode 1 sends four words: count 1, then 1 and 0, then their sum 1 as the checksum.
            if (keyMode == 1)
            {

                bf[0] = 0x0001;
                bf[1] = 0x0001;
                bf[2] = 0x0000;
                bf[3] = 0x0001;
            }
            else
            {
                // Other modes send two zero words and the first eight EKeys: index ends at 11, so
                // word 0 is 9 and the checksum over words 1 to 10 goes into word 11.
                UInt16 index = 1;
                bf[index++] = 0x0000;
                bf[index++] = 0x0000;
                for (int i = 0; i < 8; i++)
                {
                    bf[index++] = EKeys[i];
                }
                bf[0] = (UInt16)(index - 2);
                //Calculate checksum
                UInt16 checksum = 0;
                for (int i = 1; i < index; i++)
                {
                    checksum += bf[i];
                }
                bf[index] = checksum;
            }
            #endregion
            // WriteAndDecryptBlock sends bf[0] + 3 words, so only the words filled above reach the
            // device.
            switch (WriteAndDecryptBlock(ffuCommDef, bf))
            {
                case (UInt16)Roxo200DecryptReturnCode.Success:
                    return Roxo200DecryptReturnCode.Success;

                case (UInt16)Roxo200DecryptReturnCode.CommChecksumFailure:
                    return Roxo200DecryptReturnCode.CommChecksumFailure;

                case (UInt16)Roxo200DecryptReturnCode.KeyChecksumFailure:
                    // A key checksum failure in mode 0 calls this method again with the BasicKey
                    // type; other modes report the failure.
                    if (keyMode == 0)
                    {
                        return SetDecryptionKey((int)Roxo200DecryptKeyType.BasicKey);
                    }
                    {
                        return Roxo200DecryptReturnCode.KeyChecksumFailure;
                    }

                default:
                    return Roxo200DecryptReturnCode.Unrecognized;
            }
        }

        private void ReadAndSaveRenoSSIBlock()
        {
        }

        /// <summary>
        /// Sends the RenoSSI file from the data-units folder as the renoSSI region; a missing file
        /// raises HAFFUErrorException and a rejected message raises HAFFUFailedException.
        /// </summary>
        private void DownloadRenoSSI()
        {
            m_log.Info("FFUOrchestrator::DownloadRenoSSI() - Start");

            // Download firmware
            string FWFile = GetDataUnitFile(renoSSIfn);
            if (File.Exists(FWFile))
            {
                using (FileStream fps = new FileStream(FWFile, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    using (StreamReader stream = new StreamReader(fps))
                    {
                        // The file holds one hex word per line, and renoSSI.total lines are read
                        // from it.
                        if (!FillDecryptBufferAndSend(stream, renoSSI))
                        {
                            throw new HAFFUFailedException("Unable to download RenoSSI");
                        }
                    }
                }
            }
            else
            {
                m_log.Error("FFUOrchestrator::DownloadRenoSSI - File not found. " + FWFile);
                throw new HAFFUErrorException("Can not find " + FWFile, 0);
            }
        }

        /// <summary>
        /// Reads the bootloader version from the instrument's ServiceInfo memory and skips the
        /// transfer when that version does not sort before the one the firmware entry requires.
        /// When the parameter is missing from the firmware data, the bootloader is always sent. A
        /// skip still adds the count of bootloader regions to the progress total.
        /// </summary>
        private void DownloadBootloader()
        {
            bool DownloadAnyway;
            string BootLoaderVersionString;
            if (this.ffuCommDef.FirmwareData.ParamExists(MemoryTypeID.ServiceInfo, ParamIdentifier.BootLoaderMajorVersion, 0))
            {
                this.ffuCommDef.FirmwareProtocol.Read(this.ffuCommDef.InstrumentHandle, this.ffuCommDef.FirmwareData, MemoryTypeID.ServiceInfo, true);
                // Elements 0, 1 and 2 of the BootLoaderMajorVersion parameter give the major,
                // minor and build numbers.
                int BLMajor = Convert.ToUInt16(ffuCommDef.FirmwareData.ParameterValues.GetParamValue(MemoryTypeID.ServiceInfo, ParamIdentifier.BootLoaderMajorVersion, 0));
                int BLMinor = Convert.ToUInt16(ffuCommDef.FirmwareData.ParameterValues.GetParamValue(MemoryTypeID.ServiceInfo, ParamIdentifier.BootLoaderMajorVersion, 1));
                int BLBuild = Convert.ToUInt16(ffuCommDef.FirmwareData.ParameterValues.GetParamValue(MemoryTypeID.ServiceInfo, ParamIdentifier.BootLoaderMajorVersion, 2));
                // Minor and build are padded to two digits, so 1, 2 and 3 become "1.02.03" for the
                // comparison with the XML version.
                BootLoaderVersionString = string.Format(CultureInfo.InvariantCulture, "{0}.{1:00}.{2:00}", BLMajor, BLMinor, BLBuild);
                // The string comparison is lexical: a device "1.02.03" against a required
                // "1.02.05" compares below it, which sets the flag false and sends the bootloader.
                DownloadAnyway = (string.Compare(BootLoaderVersionString, bootloaderVersion) < 0) ? false : true;
            }
            else
            {
                DownloadAnyway = false;
                BootLoaderVersionString = "Unknown (possibly RenoSSI)";
            }
            if (DownloadAnyway)
            {
                m_log.Info("FFUOrchestrator::DownloadBootloader() - Bootloader is up-to-date");
                // Adds one per bootloader region, not one per message, when nothing is sent.
                UpdateBlocksWritten(bootloaderImageBlocks.Count);
            }
            else
            {
                m_log.Info(string.Format(CultureInfo.InvariantCulture, "FFUOrchestrator::DownloadBootloader() - Start - Bootloader Version = {0}", BootLoaderVersionString));

                // Download bootloader
                string BLFile = GetDataUnitFile(BLImageFN);
                if (File.Exists(BLFile))
                {
                    using (FileStream fps = new FileStream(BLFile, FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        using (StreamReader stream = new StreamReader(fps))
                        {
                            // All regions are read from one open stream in XML order, so each
                            // region continues where the previous one stopped in the file.
                            foreach (FWBlock fwb in bootloaderImageBlocks)
                            {
                                if (!FillDecryptBufferAndSend(stream, fwb))
                                {
                                    throw new HAFFUFailedException("Unable to download Bootloader");
                                }
                            }
                        }
                    }
                }
                else
                {
                    m_log.Info("FFUOrchestrator::DownloadBootloader - File not found. " + BLFile);
                    throw new HAFFUErrorException("Can not find " + BLFile, 0);
                }

                m_log.Info("FFUOrchestrator::DownloadBootloader() - End");
            }
        }

        /// <summary>
        /// Sends every firmware region from the image file, making two passes at most. A
        /// ProtocolException or HAFFUCommException is rethrown at once, and another exception on
        /// the last pass becomes HAFFUFailedException. If both passes end with a rejected message,
        /// the method returns without an exception and leaves the verdict to the bootable check in
        /// PerformDownloadToHA.
        /// </summary>
        private void DownloadFirmwareImage()
        {
            m_log.Info("FFUOrchestrator::DownloadFirmwareImage() - Start");

            // Download firmware main image
            string FWFile = GetDataUnitFile(FWImageFN);
            int numTries = 1;
            bool FW_Download_is_OK = false;
            if (File.Exists(FWFile))
            {
                // The file is reopened on each pass, so a second pass reads from the first line
                // again.
                for (int retry = numTries; retry >= 0; retry--)
                {
                    using (FileStream fps = new FileStream(FWFile, FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        using (StreamReader stream = new StreamReader(fps))
                        {
                            try
                            {
                                for (int index = 0; index < firmwareImageBlocks.Count; index++)
                                {
                                    FWBlock fwb = firmwareImageBlocks[index];
                                    // Stops at the first region the device rejects.
                                    FW_Download_is_OK = FillDecryptBufferAndSend(stream, fwb);
                                    if (!FW_Download_is_OK) break;
                                }
                            }
                            catch (ProtocolException)
                            {
                                throw;
                            }
                            catch (HAFFUCommException)
                            {
                                throw;
                            }
                            catch (Exception e)
                            {
                                // An exception on the first pass starts the second pass; on the
                                // last pass it becomes HAFFUFailedException.
                                if (retry <= 0)
                                {
                                    throw new HAFFUFailedException("Unable to download Firmware Image", e);
                                }
                                else { continue; }
                            }
                            if (FW_Download_is_OK) break;
                            else continue;
                        }
                    }
                }
            }
            else
            {
                m_log.Info("FFUOrchestrator::DownloadFirmwareImage - File not found. " + FWFile);
                throw new HAFFUErrorException("Can not find " + FWFile, 0);
            }

            m_log.Info("FFUOrchestrator::DownloadFirmwareImage() - Done");
        }

        /// <summary>
        /// Splits one region into messages of at most MAXBUFFERSIZE data words, reading one hex
        /// line per word from the stream. It returns false as soon as WriteAndDecryptBlock gives a
        /// nonzero status, and true after the last message is sent. For a total of 4500 words the
        /// messages carry 2000, 2000 and 500 words at address, address + 2000 and address + 4000,
        /// which matches the three blocks LoadPreprocessorBuffer counted.
        /// </summary>
        private bool FillDecryptBufferAndSend(StreamReader stream, FWBlock fwb)
        {
            #region Create a message
            // 2000 data words plus the count, address, length and checksum words fill indices 0 to
            // 2003.
            UInt16[] bf = new UInt16[2004];
            UInt16 Address = fwb.address;
            UInt16 length = fwb.length;
            UInt16 total = fwb.total;
            UInt16 blockNumber = 0;
            // allows for blocks of code greater than MAXBUFFERSIZE words.
            do
            {
                // Any message before the last one carries a full 2000 words.
                if (fwb.total > MAXBUFFERSIZE * (blockNumber + 1))
                {
                    length = MAXBUFFERSIZE;
                    total = 2000;
                }
                else
                {
                    // The last message gets what is left: with a total of 4500 and two messages
                    // sent, 4500 - 4000 = 500 words.
                    length = (UInt16)(fwb.length - (MAXBUFFERSIZE * blockNumber));
                    total = (UInt16)(fwb.total - (MAXBUFFERSIZE * blockNumber));
                }
                Address = (UInt16)(fwb.address + (MAXBUFFERSIZE * blockNumber));
                m_log.Debug(
                    string.Format(
                    CultureInfo.InvariantCulture
                    , "FFUOrchestrator::FillDecryptBufferAndSend - Address({0}), Length({1})", Address, length
                    )
                    );
                // Layout: bf[1] address, bf[2] length, bf[3] onward the data words, then the
                // checksum.
                UInt16 index = 1;
                bf[index++] = Address;
                bf[index++] = length;
                for (UInt16 i = 0; i < total; i++)
                {
                    bf[index++] = Convert.ToUInt16(stream.ReadLine(), 16);
                }
                // With n data words index ends at n + 3, so bf[0] holds n + 1 and the checksum
                // lands at bf[n + 3]; for n = 500, bf[0] is 501.
                bf[0] = (UInt16)(index - 2);
                //Calculate checksum
                UInt16 checksum = 0;
                for (int i = 1; i < index; i++)
                {
                    checksum += bf[i];
                }
                // The 16-bit sum of bf[1] to bf[index - 1] wraps on overflow as ushort addition
                // does.
                bf[index] = checksum;
                #endregion
                // Any nonzero status stops this region and reports failure to the caller.
                if (WriteAndDecryptBlock(ffuCommDef, bf) != 0)
                {
                    return false;
                }
                UpdateBlocksWritten(1);
                // The loop continues while the words sent so far, total + MAXBUFFERSIZE *
                // (blockNumber - 1), are fewer than fwb.total; for 4500 it stops after 500 + 4000
                // = 4500.
                blockNumber++;
            }
            while ((total + MAXBUFFERSIZE * (blockNumber -1)) < fwb.total);
            return true;
        }

        /// <summary>
        /// Copies the message into memory type 0x21f, writes it to the instrument, runs the
        /// decryption sub-program and reads the status from element 0 of parameter 68 in memory
        /// type 0x21e. Two attempts are made. A status of 1 or a non-protocol exception on the
        /// first attempt retries, and the same on the second raises HAFFUFailedException; any other
        /// status is returned. A ProtocolException is rethrown at once.
        /// </summary>
        private UInt16 WriteAndDecryptBlock(FFUCommDef ffuCommDef, UInt16[] buffer)
        {
            m_log.Info("FFUOrchestrator::WriteAndDecryptBlock - Start");
            // define the memory spaces we are going to be moving data back and fourth between

            UInt16 status = 1;
            MemoryRange myMem = new MemoryRange();
            myMem.StartAddress = 0x0000;
            myMem.Length = 0x0001;
            myMem.MemoryTypeID = (MemoryTypeID)0x21e;

            // Status starts at 1 so the loop body runs at least once.
            for (int retry = 1; (retry >= 0) && (status != 0); retry--)
            {
                try
                {
                    // go write the buffer over to the aid
                    for (uint i = 0; i < (buffer[0] + 3); i++)
                    {
                        // Copies buffer[0] + 3 words, which covers the count word, the payload and
                        // the checksum.
                        ffuCommDef.FirmwareData.MemoryBlockCollection.CreateOrFind((MemoryTypeID)0x21f).Data(i, buffer[i]);
                    }
                    // Writes the staged 0x21f block to the instrument before the sub-program is
                    // started.
                    ffuCommDef.FirmwareProtocol.Write(
                        ffuCommDef.InstrumentHandle,
                        ffuCommDef.FirmwareData.MemoryBlockCollection,
                        ffuCommDef.InstrumentHandle.GetLiveInstrumentMemoryBlocks(ffuCommDef.FirmwareData),
                        (MemoryTypeID)0x21f,
                        ffuCommDef.FirmwareData.FirmwareSpecification.RamEepromSpecification,
                        false,
                        false,
                        true);

                    (ffuCommDef.FirmwareProtocol.GetFirmwareCommands(ffuCommDef.InstrumentHandle) as Zenrovio.Hia.Engineering.FirmwareCommunications.IFirmwareProtocol).ExecuteSubProgram(m_ObjectCode[0].SubProgramEntryPoint);
                    // Waits up to 20 seconds, polling every 500 ms, for the sub-program to finish
                    // before reading its status.
                    ffuCommDef.FirmwareProtocol.GetFirmwareCommands(ffuCommDef.InstrumentHandle).WaitForNotBusy(AdditionalProcessingTime, PollingInterval);

                    //Get firmware error code
                    ffuCommDef.FirmwareProtocol.Read(ffuCommDef.InstrumentHandle,
                                                    ffuCommDef.FirmwareData,
                                                    (MemoryTypeID)0x21e, true);

                    // This value is returned to SetDecryptionKey for mapping, or compared with 0
                    // by FillDecryptBufferAndSend.
                    status = Convert.ToUInt16(ffuCommDef.FirmwareData.ParameterValues.GetParamValue((MemoryTypeID)0x21e, (ParamIdentifier)68, 0));
                }
                catch (ProtocolException e)
                {
                    // Log and rethrow... no retries
                    m_log.Error("WriteAndDecryptBlock - Communications failure", e);
                    // Communication failures end the upgrade without a retry.
                    throw;
                }
                catch (Exception e)
                {
                    // Any other exception is retried once before it becomes HAFFUFailedException.
                    if (retry > 0)
                    {
                        m_log.Debug("WriteAndDecryptBlock - Retrying write", e);
                        continue;
                    }
                    else
                    {
                        m_log.Error("WriteAndDecryptBlock - Unable to decrypt and save image block");
                        throw new HAFFUFailedException("Unable to decrypt and save image block", e);
                    }
                }

                // Any status other than 1, including 0, ends the loop and is returned to the
                // caller.
                if (status != 1)
                {
                    break;
                }

                // A status of 1 on the last attempt is treated as failure.
                if (retry > 0)
                {
                    m_log.Debug("WriteAndDecryptBlock - Retrying");
                }
                else
                {
                    m_log.Error("WriteAndDecryptBlock - Unable to decrypt and save image block");
                    throw new HAFFUFailedException("Unable to decrypt and save image block");
                }
            }
            m_log.Info("FFUOrchestrator::WriteAndDecryptBlock - End");
            return status;
        }

        /// <summary>
        /// Download the decryption module to the hearing aid
        /// </summary>
        /// <param name="def">Hearing aid instance</param>
        private void DownloadDecryptionModule(FFUCommDef def)
        {
            m_log.Debug("FFUOrchestrator::DownloadDecryptionModule - ENTER");
            IFirmwareCommands pCommand = def.FirmwareCommands;
            Zenrovio.Hia.Engineering.FirmwareCommunications.IFirmwareProtocol communications = def.FirmwareProtocol;
            RCoreObjectFile programFile = m_ObjectCode[0];
            m_log.Debug("FFUOrchestrator::DownloadDecryptionModule - Stop the DSP");
            // The DSP is stopped before its memory is overwritten with the decryption module.
            communications.StopDSP();

            m_log.Debug("FFUOrchestrator::DownloadDecryptionModule - Download the code");
            // Each range of the object file is copied word by word into its memory type starting
            // at the range's start address, then written to the instrument as that range.
            for (int i = 0; i < programFile.RangeCollection.Count; i++)
            {
                RCoreObjectRange range = (RCoreObjectRange)programFile.RangeCollection[i];
                IMemoryBlockData data = def.FirmwareData.MemoryBlockCollection.CreateOrFind(range.MemoryTypeID);
                MemoryRange myMem = range.Range;
                UInt32 address = range.StartAddress;

                m_log.Info("FFUOrchestrator::DownloadDecryptionModule - Download Address -> " + range.StartAddress + " Length -> " + range.LengthInWords);

                for (int j = 0; j < (long)range.LengthInWords; j++)
                {
                    data.Data(address, (ulong)range.Data[j]);
                    address++;
                }
                communications.Write(def.InstrumentHandle, def.FirmwareData, range.Range, true);
            }
            m_log.Info("FFUOrchestrator::DownloadDecryptionModule - Succeeded.");

            // Append firmware definition file so that the new values get read correctly
            FirmwareDataBuilder.AppendToFirmwareDefinition(ffuCommDef.FirmwareData, DecryptFWDEF, null);

            // Reads 0x21f once after the definition append, before WriteAndDecryptBlock writes to
            // it.
            this.ffuCommDef.FirmwareProtocol.Read(this.ffuCommDef.InstrumentHandle, this.ffuCommDef.FirmwareData, (MemoryTypeID)0x21f, true);
        }

        /// <summary>
        /// Resolves a file name against the program-data data-units folder.
        /// </summary>
        private string GetDataUnitFile(string FN)
        {
            return Path.Combine(SDKAppSettings.GetProgramDataDataUnitsPath(), FN);
        }

        /// <summary>
        /// Reads FFU-Roxo\Current\FFUPreProcessor.xml, or its .enc form, from the data-units folder
        /// and fills the instance for a later Run. The filled values are the firmware and
        /// bootloader region maps, the image file names, the bootloader version, RenoSSI, the key
        /// mode and key words, and the force-inclusion list. It also sets VerifyFirmware and
        /// DecryptFirmware on def. Any missing node or unparsable value raises REMErrorException
        /// with the channel. The Platform argument is not read.
        /// </summary>
        public void LoadPreprocessorBuffer(FFUCommDef def, HIAInstrument instrument, int Platform = 12)
        {
            // Only the block total is reset; the region lists and MemoryBlockInclusion are
            // appended to on each call.
            this.totalBlocksToWrite = 0;

            FileStream fps = null;
            Stream unencryptedStream = null;
            try
            {
                m_log.Debug("FFUOrchestrator::LoadPreprocessorBuffer() - Start");

                // Open the preprocessor buffer file found in the config file.
                // Since it doesn't terminate when everything is fine we would like to open it every time
                // If user wants to download old firmware for example
                // So this code first checks for updates in data unit
                // And uses it if user only wants to download new firmware
                // But if user wants some other version, old file from Releases folder will be used
                string FWFile = Path.Combine(SDKAppSettings.GetProgramDataDataUnitsPath(), "FFU-Roxo\\Current\\FFUPreProcessor.xml");
               
                // With PreferUnencryptedFWDEF set to "true", ignoring case, the .enc file is used
                // only when the plain file is absent; otherwise the .enc file is used whenever it
                // exists or the plain file is missing.
                if (string.Compare(SDKAppSettings.GetAppSettingFromAnywhere("PreferUnencryptedFWDEF"), "true", true, CultureInfo.InvariantCulture) == 0)
                {
                    if (!File.Exists(FWFile) && File.Exists(FWFile + ".enc"))
                        FWFile += ".enc";
                }
                else if (File.Exists(FWFile + ".enc") || !File.Exists(FWFile))
                    FWFile += ".enc";

                if (File.Exists(FWFile))
                {
                    fps = new FileStream(FWFile, FileMode.Open, FileAccess.Read, FileShare.Read);
                    // Whichever file was chosen is passed through DataEncryptor.Decrypt before XML
                    // parsing; both streams are disposed in the finally block.
                    unencryptedStream = new DataEncryptor().Decrypt(fps, "PLACEHOLDER_DECRYPTION_PASSWORD");
                    using (XmlTextReader stream = new XmlTextReader(unencryptedStream))
                    {
                        XmlDocument docFW = new XmlDocument();
                        docFW.Load(stream);

                        #region Get Decryption FW filename
                        StringBuilder decoder = new StringBuilder();
                        decoder.AppendFormat(CultureInfo.InvariantCulture, "//./FFUPreProcessor", new object[] { });

                        XmlNode node;
                        try
                        {
                            // A missing FFUPreProcessor node or RenoVerifyFilename element raises
                            // NullReferenceException, which is reported as REMErrorException.
                            node = docFW.SelectSingleNode(decoder.ToString());
                            def.VerifyFirmware = node.SelectSingleNode("RenoVerifyFilename").Attributes["Name"].Value;
                        }
                        catch (Exception e)
                        {
                            m_log.Error("FFUOrchestrator::LoadPreprocessorBuffer - Decryption Firmware not found.");
                            throw new REMErrorException("FFU Decryption Firmware not found.", def.InstrumentHandle.ProgrammerChannel, e);
                        }
                        #endregion

                        #region Get Decryption FW information

                        decoder.Length = 0;
                        // Selects the FWVersion whose ID equals def.NewFW; its BootLoader version
                        // is the key for the bootloader lookup below.
                        decoder.AppendFormat(CultureInfo.InvariantCulture, "//./FFUPreProcessor/FWVersions/FWVersion[@ID=\"{0}\"]", def.NewFW);
                        try
                        {
                            node = docFW.SelectSingleNode(decoder.ToString());
                            FWImageFN = node.SelectSingleNode("File").Attributes["Name"].Value;
                            platformID = node.SelectSingleNode("Platform").Attributes["ID"].Value;
                            bootloaderVersion = node.SelectSingleNode("BootLoader").Attributes["Version"].Value;

                            XmlNode TempNode = node.SelectSingleNode("EEPROMMap");

                            IEnumerator e = TempNode.ChildNodes.GetEnumerator();
                            e.Reset();

                            while (e.MoveNext())
                            {
                                XmlElement el = e.Current as XmlElement;

                                if (el != null)
                                {
                                    FWBlock fwb = new FWBlock();
                                    try
                                    {
                                        // Substring(2) drops a two-character prefix and parses the
                                        // rest as hex, so "0x1A00" gives 6656.
                                        fwb.address = UInt16.Parse(el.Attributes["Address"].Value.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                                        fwb.length = UInt16.Parse(el.Attributes["Length"].Value.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                                        fwb.total = UInt16.Parse(el.Attributes["Total"].Value.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                                        fwb.start = 0;
                                    }
                                    catch (SystemException se)
                                    {
                                        m_log.Error("FFUOrchestrator::LoadPreprocessorBuffer - Could not parse - EEProm map - ", se);
                                        throw new REMErrorException("Can not parse block data.", def.InstrumentHandle.ProgrammerChannel, se);
                                    }
                                    firmwareImageBlocks.Add(fwb);
                                    // Counts messages the way FillDecryptBufferAndSend splits
                                    // them: a total of 4500 adds 4500 / 2000 + 1 = 3.
                                    this.totalBlocksToWrite += ((fwb.total / MAXBUFFERSIZE) + 1); 
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            m_log.Error("FFUOrchestrator::LoadPreprocessorBuffer - Destination Firmware version not found.");
                            throw new REMErrorException("FFU Destination Firmware version not found.", def.InstrumentHandle.ProgrammerChannel, e);
                        }
                        #endregion

                        #region Get Bootloader Firmware information
                        decoder.Length = 0;
                        // The bootloader entry is chosen by the version string read from the
                        // selected FWVersion.
                        decoder.AppendFormat(CultureInfo.InvariantCulture, "//./FFUPreProcessor/BootloaderVersions/BLVersion[@ID=\"{0}\"]", bootloaderVersion);
                        try
                        {
                            node = docFW.SelectSingleNode(decoder.ToString());
                            BLImageFN = node.SelectSingleNode("File").Attributes["Name"].Value;
                            BLplatformID = node.SelectSingleNode("Platform").Attributes["ID"].Value;

                            XmlNode TempNode = node.SelectSingleNode("EEPROMMap");
                            IEnumerator e = TempNode.ChildNodes.GetEnumerator();
                            e.Reset();

                            while (e.MoveNext())
                            {
                                XmlElement el = e.Current as XmlElement;

                                if (el != null)
                                {
                                    FWBlock fwb;
                                    try
                                    {
                                        fwb.address = UInt16.Parse(el.Attributes["Address"].Value.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                                        fwb.length = UInt16.Parse(el.Attributes["Length"].Value.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                                        fwb.total = UInt16.Parse(el.Attributes["Total"].Value.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                                        // Bootloader regions also carry Start; the first region's
                                        // Start becomes the final SDA start address.
                                        fwb.start = UInt16.Parse(el.Attributes["Start"].Value.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                                    }
                                    catch (SystemException se)
                                    {
                                        m_log.Error("FFUOrchestrator::LoadPreprocessorBuffer - Could not parse - EEProm map - ", se);
                                        throw new REMErrorException("Can not parse block data.", def.InstrumentHandle.ProgrammerChannel, se);
                                    }
                                    bootloaderImageBlocks.Add(fwb);
                                    this.totalBlocksToWrite += ((fwb.total / MAXBUFFERSIZE) + 1); 
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            m_log.Error("FFUOrchestrator::LoadPreprocessorBuffer - Destination Firmware version not found.");
                            throw new REMErrorException("FFU Destination Firmware version not found.", def.InstrumentHandle.ProgrammerChannel, e);
                        }
                        #endregion

                        #region Get Encryption pointers
                        decoder.Length = 0;
                        // Selects the Source entry for def.CurrentFW, the firmware now on the
                        // instrument.
                        decoder.AppendFormat(CultureInfo.InvariantCulture, "//./FFUPreProcessor/TargetIndependent/Source[@Version=\"{0}\"]", def.CurrentFW);
                        string renoSSIadr = "";
                        UInt16 keyvalue = 0x0000;
                        try
                        {
                            node = docFW.SelectSingleNode(decoder.ToString());
                            // If no Source entry matches, the method returns with DefaultKey,
                            // RenoSSI, the key words and the decryption names left as they were.
                            if (node != null)
                            {
                                // The key mode comes from DefaultKey; a value of 0 also loads the
                                // KeyPointers entries below.
                                this.DefaultKey = Convert.ToInt32(node.Attributes["DefaultKey"].Value, CultureInfo.InvariantCulture);
                                def.DecryptFirmware = node.SelectSingleNode("DecryptFilename").Attributes["Name"].Value;
                                DecryptFWDEF = node.SelectSingleNode("DecryptFilename").Attributes["FWDEF"].Value;
                                renoSSIfn = node.SelectSingleNode("RenoSSI").Attributes["Name"].Value;

                                renoSSIadr = node.SelectSingleNode("RenoSSI").Attributes["Address"].Value;
                                // Substring(2, 4) takes exactly four hex digits after the prefix,
                                // so "0x01F0" gives 496.
                                renoSSI.address = UInt16.Parse(renoSSIadr.Substring(2, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                                renoSSIadr = node.SelectSingleNode("RenoSSI").Attributes["Length"].Value;
                                renoSSI.length = UInt16.Parse(renoSSIadr.Substring(2, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                                renoSSIadr = node.SelectSingleNode("RenoSSI").Attributes["Total"].Value;
                                renoSSI.total = UInt16.Parse(renoSSIadr.Substring(2, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                                renoSSIadr = node.SelectSingleNode("RenoSSI").Attributes["Start"].Value;
                                renoSSI.start = UInt16.Parse(renoSSIadr.Substring(2, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                                // RenoSSI adds to the total the same way as the image regions.
                                this.totalBlocksToWrite += ((renoSSI.total / MAXBUFFERSIZE) + 1); 
                                #region Get Memory Block Inclusion
                                XmlNode force = node.SelectSingleNode("ForceBlockInclusion");
                                if (force != null)
                                {
                                    foreach (XmlNode child in force.ChildNodes)
                                    {
                                        this.MemoryBlockInclusion.Add(child.Attributes["Type"].Value);
                                    }
                                }
                                #endregion
                                // In mode 0 each KeyPointers element's ptr attribute selects an
                                // EKeys slot and its text, parsed like the addresses, gives the
                                // value.
                                if (this.DefaultKey == 0)
                                {
                                    node = node.SelectSingleNode("KeyPointers");
                                    IEnumerator e = node.ChildNodes.GetEnumerator();
                                    e.Reset();

                                    while (e.MoveNext())
                                    {
                                        XmlElement el = e.Current as XmlElement;

                                        if (el != null)
                                        {
                                            Int32 ptrVal = Convert.ToInt32(el.Attributes["ptr"].Value, CultureInfo.InvariantCulture);
                                            string ekey = el.InnerText;
                                            try
                                            {
                                                keyvalue = UInt16.Parse(ekey.Substring(2, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                                            }
                                            catch (SystemException se)
                                            {
                                                m_log.Error("FFUOrchestrator::LoadPreprocessorBuffer - Could not parse - " + (ekey) + " - ", se);
                                                keyvalue = 0;
                                                throw new REMErrorException("Can not parse Encryption pointer data.",
                                                    def.InstrumentHandle.ProgrammerChannel, se);
                                            }
                                            // A ptr outside 0 to 9 throws here and is reported as
                                            // a missing source version by the catch below.
                                            EKeys[ptrVal] = keyvalue;
                                        }
                                    }
                                }
                            }
                            // Success leaves here; the disposal in finally still runs.
                            return;
                        }
                        catch (Exception e)
                        {
                            // Any failure inside the Source section, including a bad key pointer,
                            // is reported as a missing source version.
                            m_log.Error("FFUOrchestrator::LoadPreprocessorBuffer - Source Firmware version not found.");
                            throw new REMErrorException("FFU Source Firmware version not found.", def.InstrumentHandle.ProgrammerChannel, e);
                        }
                        #endregion
                    }
                }
                else
                {
                    m_log.Error("FFUOrchestrator::LoadOutputWaveform - File not found. " + FWFile);
                    throw new REMErrorException("Can not find " + FWFile, def.InstrumentHandle.ProgrammerChannel);
                }
            }
            finally
            {
                // Both streams are disposed even when parsing throws.
                if (fps != null)
                    fps.Dispose();
                if (unencryptedStream != null)
                    unencryptedStream.Dispose();
            }
        }

        #endregion
        #region Firmware Load / Initialization
        /// <summary>
        /// Loads the object files only for a valid instrument; for an invalid one both slots stay
        /// empty.
        /// </summary>
        private void ReadRCoreObjectFiles()
        {
            m_log.Info("FFUOrchestrator::Initialization - Loading Downloadable Firmware");
            FFUCommDef def = this.ffuCommDef;
            m_log.Info("FFUOrchestrator::Loading channel (" + def.InstrumentHandle.ProgrammerChannel.ToString(CultureInfo.InvariantCulture) + ")");

            if (def.IsInstrumentValid())
            {
                ReadRCoreObjectFile(def);
            }

            m_log.Info("FFUOrchestrator::Initialization - Loading Completed");
        }

        /// <summary>
        /// Fills both object-code slots: slot 0 from DecryptFirmware in the data-units folder and
        /// slot 1 from the file FirmwareConfigLoader maps VerifyFirmware to. Both names come from
        /// LoadPreprocessorBuffer.
        /// </summary>
        private void ReadRCoreObjectFile(FFUCommDef def)
        {
            m_log.Debug("FFUOrchestrator::ReadRCoreObjectFile - Read this aids Decrypter firmware");
            string h0FileName = GetDataUnitFile(def.DecryptFirmware);

            m_log.Info("FFUOrchestrator::ReadRCoreObjectFile - Firmware file -> " + h0FileName);

            // Slot 0 supplies the ranges for DownloadDecryptionModule and the entry point run for
            // every message.
            m_ObjectCode[0] = new RCoreObjectFile(h0FileName);
            m_ObjectCode[0].Load();
            h0FileName = Zenrovio.Hia.Engineering.Firmware.FirmwareConfigLoader.GetFWDefFile(def.VerifyFirmware);

            m_log.Info("FFUOrchestrator::ReadRCoreObjectFile - Firmware file -> " + h0FileName);

            m_ObjectCode[1] = new RCoreObjectFile(h0FileName);
            m_ObjectCode[1].Load();
        }
        #endregion

        #region Helper Functions

        /// <summary>
        /// Waits up to 5 seconds, polling every 500 ms, for the instrument to become idle, then
        /// reads its busy status once more. If it is still busy, HAFFUFailedException is thrown.
        /// Exceptions from either step are logged with the channel and rethrown.
        /// </summary>
        private void VerifyAidsAreIdle()
        {
            FFUCommDef def = this.ffuCommDef;
            if (def.IsInstrumentValid())
            {
                m_log.Debug("FFUOrchestrator::VerifyAidsAreIdle - Verify aid is not busy");
                TimeSpan maxTime = new TimeSpan(0, 0, 0, 5);
                TimeSpan Polling = new TimeSpan(0, 0, 0, 0, 500);

                try
                {
                    // A timeout or fault here propagates after logging.
                    def.FirmwareCommands.WaitForNotBusy(maxTime, Polling);
                }
                catch (Exception e)
                {
                    m_log.Error("FFUOrchestrator::VerifyAidsAreIdle - Exception caught waiting for Idle on channel " +
                        def.InstrumentHandle.ProgrammerChannel.ToString(CultureInfo.InvariantCulture), e);
                    throw;
                }
            }

            if (def.IsInstrumentValid())
            {
                try
                {
                    // The status is read after the wait, so a device that became busy again still
                    // fails here.
                    if (def.FirmwareProtocol.GetStatus(def.InstrumentHandle.ProgrammerChannel, InstrumentStatus.BusyStatus))
                    {
                        m_log.Debug("FFUOrchestrator::VerifyAidsAreIdle - Aid Timeout on channel (" +
                            def.InstrumentHandle.ProgrammerChannel.ToString(CultureInfo.InvariantCulture) + ")");

                        throw new HAFFUFailedException("Instrument Timeout waiting for ready.");
                    }
                }
                catch (Exception e)
                {
                    m_log.Error("FFUOrchestrator::VerifyAidsAreIdle - Exception caught checking status on channel " +
                        def.InstrumentHandle.ProgrammerChannel.ToString(CultureInfo.InvariantCulture), e);

                    throw;
                }
            }
        }

        /// <summary>
        /// Blocks for the given time, or less if m_CancelEvent is signalled first.
        /// </summary>
        private void WaitForADuration(TimeSpan timeInterval)
        {
            WaitHandle.WaitAny(new WaitHandle[] { m_CancelEvent }, timeInterval, false);
            m_log.Debug("FFUOrchestrator::WaitForADuration - Waited for the entire duration");
        }

        /// <summary>
        /// Same as VerifyAidsAreIdle.
        /// </summary>
        private void WaitForNotBusy()
        {
            VerifyAidsAreIdle();
        }
        #endregion Helper Functions

        #region Logger functions
        /// <summary>
        /// One logger shared by all instances of this class.
        /// </summary>
        private static readonly log4net.ILog m_log =
            log4net.LogManager.GetLogger(typeof(Roxo200FFUOrchestrator));

        private string getThreadName()
        {
            return System.Threading.Thread.CurrentThread.Name;
        }

        /// <summary>
        /// Prefixes messages with the current thread's name; an unnamed thread gives an empty name,
        /// since concatenating null yields an empty string.
        /// </summary>
        private string getPreamble()
        {
            return getThreadName() + " - ";
        }

        /// <summary>
        /// The level check skips building the message string when Info is off; the other wrappers
        /// do the same for their levels.
        /// </summary>
        private void LogInfoEntry(string message)
        {
            if (m_log.IsInfoEnabled)
            {
                m_log.Info(getPreamble() + message);
            }
        }

        private void LogInfoEntry(string message, Exception e)
        {
            if (m_log.IsInfoEnabled)
            {
                m_log.Info(getPreamble() + message, e);
            }
        }

        /// <summary>
        /// Logs without the thread-name prefix or a level check.
        /// </summary>
        private void LogInfoEntryNoPreamble(string message)
        {
            m_log.Info(message);
        }

        private void LogDebugEntry(string message)
        {
            if (m_log.IsDebugEnabled)
            {
                m_log.Debug(getPreamble() + message);
            }
        }

        private void LogDebugEntry(string message, Exception e)
        {
            if (m_log.IsDebugEnabled)
            {
                m_log.Debug(getPreamble() + message, e);
            }
        }

        private void LogErrorEntry(string message)
        {
            if (m_log.IsErrorEnabled)
            {
                m_log.Error(getPreamble() + message);
            }
        }

        private void LogErrorEntry(string message, Exception e)
        {
            if (m_log.IsErrorEnabled)
            {
                m_log.Error(getPreamble() + message, e);
            }
        }
        #endregion
        #region Roxo200 Specific

        /// <summary>
        /// Both XML-node helpers throw NotImplementedException on this platform.
        /// </summary>
        public void AddToListOfMemoryBlocksMentionedInXMLNode(IAudiologyInstrument ai, XmlNode node, List<MemoryTypeID> MemoryTypeIDList)
        {
            throw new NotImplementedException("Not implemented in Roxo");
        }
        public void AddToListOfChannelsMentionedInXMLNode(XmlNode node, List<int> chanList)
        {
            throw new NotImplementedException("Not implemented in Roxo");
        }
        /// <summary>
        /// Accepts a profile name and does nothing with it.
        /// </summary>
        public void RFProfile(string profile)
        {
        }

        #endregion //Roxo200 Specific
    }
}
