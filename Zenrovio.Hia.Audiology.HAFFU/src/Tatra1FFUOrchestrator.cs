/*
 * Drives a firmware upgrade of one hearing instrument through its firmware protocol.
 * LoadPreprocessorBuffer must run first: it reads a possibly encrypted XML file to fill the SSI,
 * bootloader, encrypted and plain block lists, the MDA addresses, the force bytes and the progress
 * total. Run validates the instrument, refuses development firmware and calls PerformDownloadToHA.
 * That method loads a decryption subprogram, streams encrypted images through it in 512-byte
 * chunks staged in RAM_FFUStatus, writes plain images directly to EEPROM and asks the aid to
 * confirm it can boot. SysMem word 0 (the SDA start) points at the SSI during the download and at
 * the bootloader afterwards, while the MDA bytes are parked at a temporary EEPROM address.
 */
namespace Zenrovio.Hia.Audiology.HAFFU
{
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization; 
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Xml;
using log4net;
using Zenrovio.Framework.Encryption;
using Zenrovio.Hia.Audiology.CommunicationsBase;
using Zenrovio.Hia.Audiology.CommunicationsBase.Hia;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Engineering;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Data;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;
using Zenrovio.Hia.Engineering.FirmwareCommunications;
using Zenrovio.Hia.Engineering.Instrument;
using Zenrovio.Hia.Engineering.IO;
using Zenrovio.Hia.HardwareProgrammer;

    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class Tatra1FFUOrchestrator : IFFUOrchestrator
    {
        #region Declarations

        private static readonly ILog m_log = log4net.LogManager.GetLogger(typeof(Tatra1FFUOrchestrator));

        /// <summary>
        /// Key passed to DataEncryptor.Decrypt for the preprocessing XML, the EDF lists, the images
        /// they name and the unencrypted images. The SSI, bootloader and encrypted image files are
        /// read without it.
        /// </summary>
        protected const string PASSWORD = "<PASSWORD>";

        // Variables...
        protected FFUCommDef ffuCommDef;
        /// <summary>
        /// Parsed from the MDA node's TempAddress attribute. The MDA bytes are parked here in
        /// EEPROM while the SSI is loaded, and GetRenoSSIStartAddress reports this value.
        /// </summary>
        protected uint tempMDAAddress;
        /// <summary>
        /// Parsed from the MDA TargetAddress attribute. MoveMDABlockToTargetLocation copies the
        /// parked bytes here once boot verification succeeds.
        /// </summary>
        protected uint targetMDAAddress;
        /// <summary>
        /// MDA byte count from the Length attribute. Both MDA moves use it as the copy length and
        /// as the EEPROM write length.
        /// </summary>
        protected ushort mdaLen;

        //Use this for running accurate timed polls
        protected HiPerfTimer m_Timer = new HiPerfTimer();

        /// <summary>
        /// How will we notify the rest of the world.
        /// </summary>
        protected IHearingAidFirmwareUpgradeProgress _progressInterface;

        /// <summary>
        /// The only handle WaitForADuration watches. When it is signalled, waits end early;
        /// otherwise each wait runs its full interval.
        /// </summary>
        protected ManualResetEvent m_CancelEvent = new ManualResetEvent(false);

        /// <summary>
        /// Replaced by the DefaultKey attribute of the matching source version in
        /// LoadPreprocessorBuffer, and 1 until then.
        /// </summary>
        protected int DefaultKey = 1;

        /// <summary>
        /// SDA start word read at the start of PerformDownloadToHA, before anything is written to
        /// the aid.
        /// </summary>
        protected ulong oldStartAddr; 
       

        #region logging helpers

        protected string getThreadName()
        {
            return Thread.CurrentThread.Name;
        }
        
        /// <summary>
        /// The thread name may be null; the concatenation then yields only the " - " separator.
        /// </summary>
        protected string getPreamble()
        {
            return getThreadName() + " - ";
        }
        
        /// <summary>
        /// Each level-checked helper tests the level first, so the preamble string is built only
        /// when the message will actually be written.
        /// </summary>
        protected void LogInfoEntry(string message)
        {
            if (m_log.IsInfoEnabled)
            {
                m_log.Info(getPreamble() + message);
            }
        }  

        protected void LogInfoEntry(string message, Exception e)
        {
            if (m_log.IsInfoEnabled)
            {
                m_log.Info(getPreamble() + message, e);
            }
        }
      
        /// <summary>
        /// Logs at Info without the level check and without the thread preamble.
        /// </summary>
        protected void LogInfoEntryNoPreamble(string message)
        {
            m_log.Info(message);
        }  
        
              
        protected void LogDebugEntry(string message)
        {
            if (m_log.IsDebugEnabled)
            {
                m_log.Debug(getPreamble() + message);
            }
        }  

        protected void LogDebugEntry(string message, Exception e)
        {
            if (m_log.IsDebugEnabled)
            {
                m_log.Debug(getPreamble() + message, e);
            }
        }
        
        protected void LogErrorEntry(string message)
        {
            if (m_log.IsErrorEnabled)
            {
                m_log.Error(getPreamble() + message);
            }
        }

        protected void LogErrorEntry(string message, Exception e)
        {
            if (m_log.IsErrorEnabled)
            {
                m_log.Error(getPreamble() + message, e);
            }
        }

        #endregion logging helpers

        /// <summary>
        /// Filled from the Unencrypted node and written raw by DownloadUnencryptedFirmwareImage.
        /// Each FileBlock names one image file whose lines feed its FWBlocks in order.
        /// </summary>
        protected List<FileBlock> ueFileBlocks = new List<FileBlock>();
        /// <summary>
        /// Filled from the AppEDFFile lists, one FWBlock per image. When no encrypted image is
        /// configured, the address of the fifth entry is passed to boot verification.
        /// </summary>
        protected List<FileBlock> AppFileBlocks = new List<FileBlock>();
        protected List<FileBlock> SDAFileBlocks = new List<FileBlock>();
        /// <summary>
        /// Filled from the ParamEDFFile lists and written after the App images.
        /// </summary>
        protected List<FileBlock> ParamFileBlocks = new List<FileBlock>();
        protected List<string> BlocksUsedBySSI = new List<string>();
        protected string ParamSet = String.Empty;
        /// <summary>
        /// Memory block type names from ForceBlockInclusion, returned unchanged by
        /// GetMemoryBlockInclusionCollection.
        /// </summary>
        protected List<string> MemoryBlockInclusion = new List<string>();

        /// <summary>
        /// Force bytes from the ForceByte node, already filtered by RF profile. They are written
        /// after all unencrypted images.
        /// </summary>
        protected List<ByteSet> bytesToSet = new List<ByteSet>();
        protected string RFRegion = String.Empty;
        
        /// <summary>
        /// SSI location taken from the source version's TatraSSI node. Address is the download
        /// target, length and total size the chunks, and start is the SDA start value that marks
        /// the SSI as already resident.
        /// </summary>
        private FWBlock tatraSSI;
        /// <summary>
        /// Encrypted image. FilePath stays null when the Encrypted node is absent;
        /// DownloadFirmwareImage then writes nothing, and the verify address comes from
        /// AppFileBlocks instead.
        /// </summary>
        private FileBlock encFileBlock;
        /// <summary>
        /// Bootloader image. The start of its first block becomes the final SDA start and is also
        /// passed to boot verification.
        /// </summary>
        private FileBlock BLFileBlock;
        private string tatraSSIfn = String.Empty;
        private string BLplatformID = string.Empty;
        private string bootloaderVersion = string.Empty;
        private string bootloaderReference = string.Empty;

        protected string platformID = String.Empty;

        /// <summary>
        /// OBJECT CODE wrapper
        /// </summary>
        protected CFXObjectFile[] m_ObjectCode = new CFXObjectFile[2];
        /// <summary>
        /// Upper bound for WaitForNotBusy after each run of the decryption subprogram (20 s).
        /// PollingInterval (50 ms) is the pause between busy polls.
        /// </summary>
        protected TimeSpan AdditionalProcessingTime = new TimeSpan(0, 0, 0, 20, 0);
        protected TimeSpan PollingInterval = new TimeSpan(0, 0, 0, 0, 50);


        protected FFUProgressID currentProgressStatus;
        /// <summary>
        /// Progress numerator. It is reset to 0 at each attempt, and failed retries subtract what
        /// they added.
        /// </summary>
        protected int currentBlocksWritten;
        protected int currentBytesWritten;
        /// <summary>
        /// Progress denominator: 25, plus total/128 + 1 for each configured block, or length/128 +
        /// 1 for each EDF image.
        /// </summary>
        protected int totalBlocksToWrite;       
        /// <summary>
        /// Sum of EDF image line counts; the denominator for byte-based progress.
        /// </summary>
        protected int totalBytesToWrite;
        protected int totalBytesWritten;
        /// <summary>
        /// Number of leading lines skipped by EDF images that sit at EEPROM address 0.
        /// </summary>
        protected ushort SDABytesToSkip = 2;
        /// <summary>
        /// FWDEF file name from DecryptFilename. It is appended to the firmware definition after
        /// the decryption module is loaded.
        /// </summary>
        private string DecryptFWDEF = String.Empty;


        /// <summary>
        /// Words per encrypted chunk. At four bytes per word, each WriteAndDecryptBlock call
        /// carries at most 512 payload bytes plus three command words.
        /// </summary>
        protected const ushort MAXBUFFERSIZE = 128;
        #endregion Declarations


        #region IFFUOrchestrator Members

        /// <summary>
        /// Only stores the progress sink; no instrument work happens until LoadPreprocessorBuffer
        /// and Run are called.
        /// </summary>
        public Tatra1FFUOrchestrator(IHearingAidFirmwareUpgradeProgress progressInterface)
        {
            // Add progress interface
            _progressInterface = progressInterface;
        }

        /// <summary>
        /// This method runs FW Download and the subsequent Verify.
        /// The handshake for this protocol
        /// goes like so...
        /// 1) Download the Decryption code to HA
        /// 2) Download and Decrypt the SSI
        /// 3) Download and Decrypt the Bootloader
        /// 4) Download and Decrypt Encrypted Firmware
        /// 5) Download Raw the Unencrypted Firmware.
        /// 6) Add Set Force Bytes.
        /// </summary>
        /// <param name="thisInstrument"></param>
        /// <param name="sourceFW"></param>
        /// <param name="destinationFW"></param>
        public virtual void Run(FFUCommDef thisInstrument, string sourceFW, string destinationFW, DateTime powerOnDelayExpiration)
        {
            m_log.Info (string.Format(CultureInfo.InvariantCulture, "Tatra1FFUOrchestrator::Run(): Start - Download FW = {0}", destinationFW));

            // Every later helper reaches the instrument, protocol and firmware data through this
            // field, so it is set before validation.
            this.ffuCommDef = thisInstrument;

            // make sure that the input parms are OK before starting
            ValidateInputParams ();
            
            // A development device aborts here before any write, with an exception type separate
            // from download failures.
            if (!this.CheckForProductionFirmware())
            {
                LogInfoEntry("Tatra1FFUOrchestrator::Run(): Found Development FW - Canceling FFU");
                
                throw new HAFFUDevelopmentVersionException("Development FW Detected.  FFU is ONLY allowed on devices with Production FW  - Canceling FFU");
            }
           
            PerformDownloadToHA (powerOnDelayExpiration, sourceFW, destinationFW);
            
            m_log.Info("Tatra1FFUOrchestrator::Run(): End");
        }


         /// <summary>
         /// Does nothing here beyond a debug log.
         /// </summary>
         public virtual void RunPart2(FFUCommDef thisInstrument)
         {
            LogDebugEntry("Tatra1FFUOrchestrator::RunPart2(): Only supported in Faraday1 and beyond");
         }

       public virtual void RunPart3(FFUCommDef thisInstrument)
       {
          LogDebugEntry("Tatra1FFUOrchestrator::RunPart3(): Only supported in Rome/Faraday1 and beyond");
       }

        /// <summary>
        /// Returns the temporary MDA address, which is where the region measured by
        /// GetRenoSSILength begins.
        /// </summary>
        public virtual uint GetRenoSSIStartAddress()
        {
            return tempMDAAddress;
        }

        public virtual uint GetRenoSSILength()
        {
            // Measures from tempMDAAddress to the end of the SSI: the SSI length plus the gap from
            // the temp address to tatraSSI.start. Example: start 0x1200, temp 0x1000 and length
            // 0x800 give 0x800 + 0x200 = 0xA00. If start is below the temp address, the uint
            // subtraction wraps.
            return this.tatraSSI.length + (this.tatraSSI.start-this.tempMDAAddress);
        }

        /// <summary>
        /// Override in derived classes if needed
        /// </summary>
        /// <returns></returns>
        public virtual List<string> GetMemoryBlockInclusionCollection()
        {
            return MemoryBlockInclusion;
        }


        /// <summary>
        /// Sometimes this is needed to handle
        /// platform crossing.
        /// </summary>
        /// <param name="serializedMemoryBlocks"></param>
        /// <returns></returns>
        public virtual string FilterSerializedMemoryBlocksAndAddSpecifiedParametersToPreserve(string serializedMemoryBlocks)
        {
            // Passes the serialized blocks through unchanged.
            return serializedMemoryBlocks;
        }
            
            
        /// <summary>
        /// This is the additional P&S code needed
        /// for the faraday1 and later platforms.
        /// </summary>
        public virtual void RFProfile(string profile)
        {
            RFRegion = profile;
        }

        #endregion IFFUOrchestrator Members

        #region Progress
        /// <summary>
        /// Changes the stage without notifying, so the next block or byte update reports the new
        /// stage.
        /// </summary>
        protected virtual void UpdateDownloadStatusNoFire(FFUProgressID progressStatus)
        {
            currentProgressStatus = progressStatus;
        }

        protected virtual void UpdateDownloadStatus(FFUProgressID progressStatus)
        {
            currentProgressStatus = progressStatus;
            this.FireProgressEvent();
        }
       
        protected virtual void UpdateBlocksWritten(int blocksWritten)
        {
            // Adds to the running count and re-sends the ratio. Negative values roll back a failed
            // attempt's progress.
            currentBlocksWritten += blocksWritten;
            this.FireProgressEvent();
        }

        protected virtual void UpdateBytesWritten(int bytesWritten)
        {
            // Feeds the byte-based ratio, whose denominator totalBytesToWrite is filled by
            // ExtractFilesFromEDF.
            currentBytesWritten += bytesWritten;
            this.FireProgressEventBytes();
        }
        
        protected virtual void FireProgressEvent()
        {
            // The programmer channel number is reused directly as the Side value.
            Side side = (Side)(int)ffuCommDef.InstrumentHandle.ProgrammerChannel;
            // Guarded so an unloaded total reports 0 instead of dividing by zero; for example, 62
            // of 200 blocks sends 0.31. Nothing here clamps the ratio to 1.
            float ratio = totalBlocksToWrite == 0 ? 0 : (float)currentBlocksWritten / totalBlocksToWrite;
            _progressInterface.UpdateFFUProgress((int)currentProgressStatus, (double)ratio, side); 
        }


        protected virtual void FireProgressEventBytes()
        {
            Side side = (Side)(int)ffuCommDef.InstrumentHandle.ProgrammerChannel;
            float ratio = totalBytesToWrite == 0 ? 0 : (float)currentBytesWritten / totalBytesToWrite;
            _progressInterface.UpdateFFUProgress((int)currentProgressStatus, (double)ratio, side); 
        }

        #endregion Progress

        #region Helper Functions



        /// <summary>
        /// Validate input parameters so there are no surprises later
        /// </summary>
        protected virtual void ValidateInputParams()
        {
            FFUCommDef def = ffuCommDef;
            // Fails before any file or instrument access if the comm definition does not describe
            // a usable instrument.
            if (!def.IsInstrumentValid())
            {
                m_log.Error("Tatra1FFUOrchestrator::ValidateInputParms - Invalid instrument specification. Channel (" + def.InstrumentHandle.ProgrammerChannel.ToString(CultureInfo.InvariantCulture) + ")");
                throw new HAFFUException("Invalid instrument specified for IFFUOrchestrator.Run", def.InstrumentHandle.ProgrammerChannel);
            }
            LogInfoEntry("IFFUOrchestrator::ValidateInputParms - " + def.FirmwareData + " on channel (" + def.InstrumentHandle.ProgrammerChannel.ToString(CultureInfo.InvariantCulture) + ") is valid.");
        }

        /// <summary>
        /// Perform the download operation to Heaing Aid.
        /// </summary>
        /// <param name="powerOnDelayExpiration"></param>
        /// <param name="sourceFW"></param>
        /// <param name="destinationFW"></param>
        protected virtual void PerformDownloadToHA(DateTime powerOnDelayExpiration, string sourceFW, string destinationFW)
        {
           
            //Update the progress before anything happens
            //so the user knows something is going on.
            this.UpdateDownloadStatus(FFUProgressID.Initializing);
            m_log.Info("Tatra1FFUOrchestrator::PerformDownload - Loading Firmware Definitions");

            //Load the firmware files to download.
            ReadTatraObjectFiles();

            //Retry the entire process 2 times, so three total attempts
            int retries = 2;
            // Set only by a boot verification that returns; it stays false for any attempt whose
            // verify threw.
            bool verified = false;

            //Update the progress after everything happens
            System.Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "Download Start"));
            DateTime startTime = System.DateTime.Now;
            // Filled by the out parameter of VerifyEEPROMisBootable. It is 0 on the first attempt,
            // so forceDL is false there; on later attempts it carries the previous verify's value.
            uint SYSSecSpe = 0;
            // Captured before the SSI or bootloader is placed, so it holds the start word as the
            // instrument had it.
            oldStartAddr = GetSDAStartAddress ();
            
           
            
            // Counts down 2, 1, 0: i == retries marks the first attempt and i <= 0 the last. Only
            // a false or thrown boot verification leads to another pass; any other exception
            // leaves the loop through the catch clauses below.
            for (int i = retries; i >= 0; --i)
            {
                // Each attempt restarts the block count, so progress climbs from zero again.
                currentBlocksWritten = 0;
                this.UpdateDownloadStatus(FFUProgressID.Initializing);
                // The decryption module is reloaded on every attempt, and the chunk writes that
                // follow execute it from the entry point of m_ObjectCode[0].
                try
                {
                    //Download the decryption code - no encryption used
                    DownloadDecryptionModule(this.ffuCommDef);

                    DateTime endTime = System.DateTime.Now;
                    System.Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "Decryption Download Time - Duration = {0}", endTime-startTime));
                    m_log.Info("Tatra1FFUOrchestrator::Firmware Download Process - Started");

                    //Check to see if safe to download... wait POD time before downloading
                    int loop = 0;
                    // Waits in 500 ms steps until the power-on delay expires. After 62 waits
                    // (about 31 s) it gives up; because a set cancel event shortens each wait, the
                    // limit counts loops, not time.
                    while (powerOnDelayExpiration.CompareTo(System.DateTime.Now) > 0)
                    {
                        m_log.Debug("Tatra1FFUOrchestrator::PerformDownload(SSI) - Waiting for POD to complete - " + powerOnDelayExpiration.ToString(CultureInfo.InvariantCulture));
                        WaitForADuration(new TimeSpan(0, 0, 0, 0, 500));
                        if (loop++ > 60)
                        {
                            throw new HAFFUException("PowerOnDelay timeout");
                        }
                    }

                    System.DateTime SSIStartTime = System.DateTime.Now;

                    //Execute subprogram to check that hw boot is complete
                    if (i == retries)
                    {
                        //Execute Start DSP
                        ffuCommDef.FirmwareProtocol.StartDSP();
                        // On the first attempt only, the DSP is started and immediately stopped
                        // again before the SSI residency check.
                        ffuCommDef.FirmwareProtocol.StopDSP();
                    }
                  
                    //Download the SSI - only needed if not already loaded
                    if (GetSDAStartAddress() != tatraSSI.start)
                    { 
                        // Reached when SDA start does not already equal tatraSSI.start, meaning
                        // the SSI is not resident. The zero update only re-sends the current
                        // ratio.
                        UpdateBlocksWritten(0);
                        bool res = false;
                        // A thrown SSI failure is wrapped as HAFFUFailedException. A false result
                        // becomes the SSI verification exception, which the catch below rethrows
                        // without a retry here.
                        try
                        {
                            res = this.DownloadSSI();
                        }
                        catch (Exception e)
                        {
                            throw new HAFFUFailedException("Verify Standalone-SSI Failed", e);
                        }
                        if (res != true)
                        {
                            throw new HAFFUFailedSSIVerificationException("Verify Standalone-SSI Failed");
                        }
                        // The MDA bytes are parked at the temporary EEPROM address only when the
                        // SSI was just downloaded; MoveMDABlockToTargetLocation later copies them
                        // from there.
                        MoveMDABlockToTempLocation();
                    }
                    else 
                    {
                        // When the SSI is already resident, its share is credited without writing:
                        // 15.7% of the total, for example 31 of 200 blocks.
                        UpdateBlocksWritten((int)(totalBlocksToWrite*0.157));
                    }
                    // Credited on both paths. A skipped SSI therefore counts twice its share (62
                    // of 200), and a downloaded one counts its real chunks plus 31.
                    UpdateBlocksWritten((int)(totalBlocksToWrite * 0.157));

                    DateTime SSIEndTime = System.DateTime.Now;
                    System.Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "TatraSSI Download Time - Duration = {0}, Elapsed = {1}", SSIEndTime - SSIStartTime, SSIEndTime - startTime));

                    //Set the SDA start to the temp address prior to downloading the bootloader
                    ulong startAddress = this.tatraSSI.start;
                    // SDA start points at the SSI before the bootloader is written. It moves to
                    // the bootloader start only after verification.
                    this.SetSDAStartAddress(startAddress);

                    this.UpdateDownloadStatus(FFUProgressID.DownloadingBootLoader);

                    //If ifs updated - then force download of bootloader
                    bool forceDL = (SYSSecSpe & 0x00000004) != 0;
                    // forceDL is bit 2 (0x4) of SYSSecSpe from the previous verify: 0x6 gives true
                    // and 0x3 gives false.
                    this.DownloadBootloader(forceDL);

                    DateTime BootloaderEndTime = System.DateTime.Now;
                    System.Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "Bootloader Download Time - Duration = {0}, Elapsed = {1}", BootloaderEndTime - SSIEndTime, BootloaderEndTime - startTime));

                    this.UpdateDownloadStatus(FFUProgressID.DownloadingFirmware);
                    // Plain images are written in the order Unencrypted node, App EDF, Param EDF,
                    // then force bytes, so a force byte overwrites any image byte at the same
                    // address.
                    this.DownloadUnencryptedFirmwareImage(this.ueFileBlocks);
                    this.DownloadUnencryptedFirmwareImage(this.AppFileBlocks);
                    this.DownloadUnencryptedFirmwareImage(this.ParamFileBlocks); 
                    this.WriteForceByte(this.bytesToSet);

                    // Encrypted firmware is streamed last, after the plain images and the force
                    // bytes.
                    DateTime unEncryptedFilesEndTime = System.DateTime.Now;
                    System.Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "Unencrypted Firmware Download Time - Duration = {0}, Elapsed = {1}", unEncryptedFilesEndTime - BootloaderEndTime, unEncryptedFilesEndTime - startTime));

                    //Download the Encrypted Firmware Image.
                    this.DownloadFirmwareImage();

                    DateTime finalBlockEndTime = System.DateTime.Now;
                    m_log.Info(string.Format(CultureInfo.InvariantCulture, "Tatra1FFUOrchestrator::Firmware Download Duration = {0}", finalBlockEndTime-BootloaderEndTime));
                    System.Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "Encrypted Firmware Download Time - Duration = {0}, Elapsed = {1}", finalBlockEndTime - unEncryptedFilesEndTime, finalBlockEndTime - startTime));

                    //Verify the download was successful.
                    //Extract the SYSSecSpe from the new App or Bootloader to verify we booted from FLASH0.
                    try
                    {
                        m_log.Info(string.Format(CultureInfo.InvariantCulture, "Tatra1FFUOrchestrator::VerifyEEPROMisBootable - ###Start"));
                        // With an encrypted image, the verify uses the address of its second
                        // EEPROMMap block. Without one, it uses the first block of the fifth App
                        // EDF image, so the configuration must supply at least two encrypted
                        // blocks or five App images. The bootloader's first start value is passed
                        // in both cases.
                        if (encFileBlock.FilePath !=null)
                        {  
                           verified = ffuCommDef.FirmwareProtocol.VerifyEEPROMisBootable(ffuCommDef.FirmwareData, BLFileBlock.FirmwareImageBlocks[0].start, encFileBlock.FirmwareImageBlocks[1].address, out SYSSecSpe);
                        }
                        else
                        {
                           verified = ffuCommDef.FirmwareProtocol.VerifyEEPROMisBootable(ffuCommDef.FirmwareData, BLFileBlock.FirmwareImageBlocks[0].start, AppFileBlocks[4].FirmwareImageBlocks[0].address, out SYSSecSpe);
                        }
                        m_log.Info(string.Format(CultureInfo.InvariantCulture, "Tatra1FFUOrchestrator::VerifyEEPROMisBootable - ###End - {0}", verified));
                    }
                    catch (Exception e)
                    {
                        m_log.Info(string.Format(CultureInfo.InvariantCulture, "Tatra1FFUOrchestrator::Verify Failed. Retries = {0}", i));
                        // A thrown verify on an earlier attempt is logged and treated as not
                        // verified, so the loop retries. Only the last attempt turns it into an
                        // exception.
                        if (i <= 0) //this was our last attempt.
                        {
                            throw new HAFFUFailedException("Verify EEPROM Failed", e);
                        }
                    }

                    DateTime EndTime = System.DateTime.Now;
                    System.Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "Verify Time - Duration = {0}, Elapsed = {1}", EndTime - finalBlockEndTime, EndTime - startTime));

                    //if it verified - break out.
                    if (verified)
                    {
                        break;
                    }
                    else
                    {
                        m_log.Info("Tatra1FFUOrchestrator::PerformDownloadToHA() - Failed Download, retrying...");
                    }
                }
                catch (HAFFUFailedSSIVerificationException e)
                {   // SSI Failed  - retries are done in the FFU Controller
                    m_log.Info("Tatra1FFUOrchestrator::SSI failed to download", e);
                    throw;
                }   
                catch (ProtocolException)
                {   // No retries possible on these
                    throw;
                }
                
                catch(HAFFUCommException e)
                {   // Unhandled communcation error - log it to the iface and throw to controller.
                    m_log.Info("Tatra1FFUOrchestrator::HA FFU failed downloading the images", e);
                    throw;
                }
                catch (Exception e)
                {
                    // Any other exception ends the retries at once, wrapped as a communication
                    // failure for the caller.
                    throw new HAFFUCommException("Tatra1FFUOrchestrator:PerformDownloadToHA()", e);
                }
            }
            // Reached when all three attempts returned false or threw at verification.
            if(!verified)
            {
                m_log.Info("Tatra1FFUOrchestrator:: HA FFU failed to correctly download the images");
                throw new HAFFUFailedException("Unable to upgrade firmware");
            }

            // Only after a successful verify are the parked MDA bytes copied to their target and
            // SDA start moved to the bootloader's first start value, making the bootloader the
            // entry point.
            MoveMDABlockToTargetLocation();

            //Setup the SDA start as the bootloader start address
            ulong BTLstartAddress = BLFileBlock.FirmwareImageBlocks[0].start; 
            this.SetSDAStartAddress(BTLstartAddress);

            m_log.Info(string.Format(CultureInfo.InvariantCulture, "Tatra1FFUOrchestrator::Firmware Download - Completed"));
        }

        protected virtual void SetSDAStartAddress(ulong address)
        {
            m_log.Info(string.Format(CultureInfo.InvariantCulture, "Tatra1FFUOrchestrator::SetSDAStartAddress - {0:X4}", address));
           
            //Setup the SDA start as the SSI - Appliocation, and enable
            try
            {
                // Read-modify-write: SysMem is read from the aid first so that only word 0 changes
                // when the whole block is written back. Any failure is reported as
                // HAFFUFailedException with the original as the inner exception.
                IMemoryBlockData mbd = ffuCommDef.FirmwareData.MemoryBlockCollection.CreateOrFind(MemoryTypeID.SysMem);
                ffuCommDef.FirmwareProtocol.Read(ffuCommDef.InstrumentHandle, mbd, ffuCommDef.InstrumentHandle.GetLiveInstrumentMemoryBlocks(mbd), true);
                mbd.Data(0, address);
                ffuCommDef.FirmwareProtocol.Write(ffuCommDef.InstrumentHandle, ffuCommDef.FirmwareData, MemoryTypeID.SysMem, true, true, false);
            }
            catch (Exception e)
            {
                m_log.Error("Tatra1FFUOrchestrator::VerifyAidsAreIdle - Unable to set new Firmware start address " + ffuCommDef.InstrumentHandle.ProgrammerChannel.ToString(CultureInfo.InvariantCulture));                
                throw new HAFFUFailedException("Unable to set SDA start address", e);
            }

        }


        protected virtual ulong GetSDAStartAddress()
        {
            m_log.Info(string.Format(CultureInfo.InvariantCulture, "Tatra1FFUOrchestrator::GetSDAStartAddress"));

            // Word 0 of SysMem is the start address compared against tatraSSI.start and set by
            // SetSDAStartAddress. It is read fresh from the aid on each call.
            IMemoryBlockData mbd = ffuCommDef.FirmwareData.MemoryBlockCollection.CreateOrFind(MemoryTypeID.SysMem);
            ffuCommDef.FirmwareProtocol.Read(ffuCommDef.InstrumentHandle, mbd, ffuCommDef.InstrumentHandle.GetLiveInstrumentMemoryBlocks(mbd), true);
            return mbd.Data(0);
        }

        protected virtual bool DownloadSSI()
        {
            m_log.Info("Tatra1FFUOrchestrator::DownloadSSI() - ###Start");
            // Three attempts (2, 1, 0). The file is reopened for each attempt, so every attempt
            // reads the SSI bytes from the first line.
            int retries = 2;
            bool SSIDownloaded = false;
            string filename = GetDataUnitFile(tatraSSIfn);
            // A missing SSI file throws HAFFUErrorException before anything is written.
            if (File.Exists(filename))
            {
                // Block count before the SSI, used to undo this attempt's progress when the verify
                // fails.
                int SsiWriteCount = currentBlocksWritten;
                for (int i = retries; i >= 0; i--)
                {
                    using (FileStream inputFile = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        using (StreamReader sr = new StreamReader(inputFile))
                        {
                            
                                try
                                {
                                    // Streams the whole SSI in 512-byte chunks. Failures other
                                    // than protocol or communication errors are retried with a
                                    // fresh file until the last attempt.
                                    SSIDownloaded = this.FillDecryptBufferAndSend(sr, tatraSSI);
                                }
                                catch (ProtocolException)
                                {   // No retries possible on these
                                    throw;
                                }

                                catch (HAFFUCommException e)
                                {   // Unhandled communcation error - log it to the iface and throw to controller.
                                    throw;
                                }
                                catch (Exception e)
                                {
                                    m_log.Info("Tatra1FFUOrchestrator::DownloadBootloader - General Exception - retries remaining = " + i.ToString(CultureInfo.InvariantCulture));
                                    if (i <= 0) //this was our last attempt.
                                    {
                                        throw new HAFFUFailedException("Unable to download Standalone-SSI Image", e);
                                    }
                                    else 
                                    {
                                        continue;
                                    }
                                }
                                //Only Fill the decryption buffer with the verify once.
                                if (SSIDownloaded == true)
                                {
                                    // The verify request is sent once per successful download. A
                                    // nonzero result from the aid rolls progress back and repeats
                                    // the full download.
                                    bool verified = this.FillDecryptBufferWithVerifyAndSend();
                                    if (verified != true)
                                    {
                                        SSIDownloaded = false;
                                        UpdateBlocksWritten(-(currentBlocksWritten - SsiWriteCount));
                                        if (i <= 0) //this was our last attempt.
                                        {
                                            throw new HAFFUFailedException("Unable to download Standalone-SSI Image - Verify failed");
                                        }
                                        else
                                        {
                                            continue;
                                        }

                                    }

                                    // Leaves the retry loop after a verified download.
                                    break;
                                }
                            
                        }
                    }
                }
            }
            else
            {
                m_log.Error("Tatra1FFUOrchestrator::DownloadSSI - File not found. " + filename);
                throw new HAFFUErrorException("Can not find " + filename, 0);
            }
            m_log.Info("Tatra1FFUOrchestrator::DownloadSSI() - ###End - Success = " + SSIDownloaded.ToString());

            // False only when the chunk writes reported failure on every attempt without throwing.
            return SSIDownloaded;
        }

        private void DownloadBootloader(bool forceDL)
        {
            m_log.Info("Tatra1FFUOrchestrator::DownloadBootloader() - ###Start");

            string SYSSecSpe = string.Empty;
            
            // Two attempts. Every EEPROMMap block is read from the same StreamReader in order, so
            // the file must hold the blocks' bytes back to back in that order, four hex byte lines
            // per word.
            int retries = 1;
            bool blDownloaded = false;

            m_log.Info(string.Format(CultureInfo.InvariantCulture, "Tatra1FFUOrchestrator::DownloadBootloader() - Start - Bootloader Version = {0}", SYSSecSpe));
            string filename = GetDataUnitFile(BLFileBlock.FilePath);
            if (File.Exists(filename))
            {
                int BlWriteCount = currentBlocksWritten;
                for (int i = retries; i >= 0; i--)
                {
                    using (FileStream inputFile = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        using (StreamReader sr = new StreamReader(inputFile))
                        {
                            try
                            {
                                // Stops at the first block that reports failure; the loop below
                                // then tries again with a fresh reader if an attempt remains.
                                foreach (FWBlock block in BLFileBlock.FirmwareImageBlocks)
                                {
                                    blDownloaded = this.FillDecryptBufferAndSend(sr, block);
                                    if (!blDownloaded)
                                    {
                                        break;
                                    }
                                }
                            }
                            catch (ProtocolException)
                            {   // No retries possible on these
                                throw;
                            }

                            catch (HAFFUCommException e)
                            {   // Unhandled communcation error - log it to the iface and throw to controller.
                                throw;
                            }
                            catch (Exception e)
                            {
                                m_log.Info("Tatra1FFUOrchestrator::DownloadBootloader - General Exception - retries remaining = " + i.ToString(CultureInfo.InvariantCulture));

                                if (i <= 0) //this was our last attempt.
                                {
                                    throw new HAFFUFailedException("Unable to download Bootloader Image", e);
                                }
                                else
                                {
                                    // Undoes the progress this attempt added before retrying from
                                    // the start of the file.
                                    UpdateBlocksWritten(-(currentBlocksWritten - BlWriteCount));
                                    continue;
                                }
                            }

                            if (blDownloaded)
                            {
                                break;
                            }
                        }
                    }
                }
            }
            else
            {
                m_log.Info("Tatra1FFUOrchestrator::DownloadBootloader - File not found. " + filename);
                throw new HAFFUErrorException("Can not find " + filename, 0);
            }
            m_log.Info("Tatra1FFUOrchestrator::DownloadBootloader() - ###End");
        }

        private void DownloadFirmwareImage()
        {
            // A null FilePath means the preprocessing XML had no Encrypted node, so nothing is
            // written.
            if (encFileBlock.FilePath == null)
            {   // Nothing to do
               return;
            }

            m_log.Info("Tatra1FFUOrchestrator::DownloadFirmwareImage() - ###Start");
            string filename = GetDataUnitFile(encFileBlock.FilePath);
            m_log.Debug("Tatra1FFUOrchestrator::DownloadFirmwareImage() - Filename = " + filename);
            int retries = 1;
            bool fwDownloaded = false;

            if (File.Exists(filename))
            {
                // Same two-attempt pattern as the bootloader: a fresh reader per attempt, blocks
                // read one after another from one file, and progress rolled back before a retry.
                int FwWriteCount = currentBlocksWritten;
                for (int i = retries; i >= 0; i--)
                {
                    using (FileStream inputFile = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        using (StreamReader sr = new StreamReader(inputFile))
                        {
                            try
                            {
                                foreach (FWBlock block in encFileBlock.FirmwareImageBlocks)
                                {
                                    fwDownloaded = this.FillDecryptBufferAndSend(sr, block);
                                    if (!fwDownloaded)
                                    {
                                        break;
                                    }
                                }
                            }
                            catch (ProtocolException)
                            {   // No retries possible on these
                                throw;
                            }

                            catch (HAFFUCommException e)
                            {   // Unhandled communcation error - log it to the iface and throw to controller.
                                throw;
                            }
                            catch (Exception e)
                            {
                                m_log.Info("Tatra1FFUOrchestrator::DownloadFirmwareImage - General Exception - retries remaining = " + i.ToString(CultureInfo.InvariantCulture));
                                if (i <= 0) //this was our last attempt.
                                {
                                    throw new HAFFUFailedException("Unable to download Firmware Image", e);
                                }
                                else
                                {
                                    UpdateBlocksWritten(-(currentBlocksWritten - FwWriteCount));
                                    continue;
                                }
                            }

                            if (fwDownloaded)
                            {
                                break;
                            }
                        }
                    }
                }
            }
            else
            {
                m_log.Info("Tatra1FFUOrchestrator::DownloadFirmwareImage - File not found. " + filename);
                throw new HAFFUErrorException("Can not find " + filename, 0);
            }
            m_log.Info("Tatra1FFUOrchestrator::DownloadFirmwareImage() - ###End");
        }


        /// <summary>
        /// Download Unencrypted Blocks
        /// </summary>
        /// <param name="FileBlocks"></param>
        protected void DownloadUnencryptedFirmwareImage(List<FileBlock> FileBlocks)
        {
            m_log.Info("Tatra1FFUOrchestrator::DownloadUnencryptedFirmwareImage() - ###Start");

            // Each FileBlock gets its own two attempts. A missing file throws at once and stops
            // the remaining blocks.
            foreach (FileBlock fb in FileBlocks)
            {
                int retries = 1;
                // EDF image paths are already rooted, and Path.Combine returns a rooted second
                // argument unchanged. The .enc or plain variant is chosen by
                // GetEncryptedUnencryptedFilename, and either is read through DataEncryptor.
                string filename = GetEncryptedUnencryptedFilename(GetDataUnitFile(fb.FilePath));
                m_log.Debug("Tatra1FFUOrchestrator::DownloadFileBlocks() - Start - " + filename);

                if (File.Exists(filename))
                {
                    int writeCount = currentBlocksWritten;
                    
                    for (int i = retries; i >= 0; i--)
                    {
                        using (FileStream inputFile = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.Read))
                        {
                            using (Stream decrypted = new DataEncryptor().Decrypt(inputFile, PASSWORD))
                            {
                                using (StreamReader sr = new StreamReader(decrypted))
                                {
                                    try
                                    {
                                        foreach (FWBlock block in fb.FirmwareImageBlocks)
                                        {
                                            this.WriteRawEEPROM(sr, block);
                                        }
                                        // All blocks of this file were written, so the retry loop
                                        // ends. The catch clauses below run only when a write
                                        // throws.
                                        break;
                                    }
                                    catch (ProtocolException)
                                    {   // No retries possible on these
                                        throw;
                                    }
                                    
                                    catch (HAFFUCommException e)
                                    {   // Unhandled communcation error - log it to the iface and throw to controller.
                                        throw;
                                    }
                                    catch (Exception e)
                                    {
                                        m_log.Info("Tatra1FFUOrchestrator::DownloadUnencryptedFirmwareImage - General Exception - retries remaining = " + i.ToString(CultureInfo.InvariantCulture));

                                        if (i <= 0) //this was our last attempt.
                                        {
                                            throw new HAFFUFailedException("Unable to download Firmware Image", e);
                                        }
                                        else
                                        {
                                            UpdateBlocksWritten(-(currentBlocksWritten-writeCount));
                                            continue;
                                        }
                                    }
                                }
                            }

                               
                        }
                    }
                }
                else
                {
                    m_log.Info("Tatra1FFUOrchestrator::DownloadUnencryptedFirmwareImage - File not found. " + filename);
                    throw new HAFFUErrorException("Can not find " + filename, 0);
                }
            }
            m_log.Info("Tatra1FFUOrchestrator::DownloadUnencryptedFirmwareImage() - ###End");
        }


        private bool FillDecryptBufferAndSend(StreamReader stream, FWBlock fwb)
        {
            // Room for the byte-count word, three command words and MAXBUFFERSIZE data words: 132
            // in total.
            uint[] buffer = new uint[MAXBUFFERSIZE + 4];
            uint espAddress = fwb.address;
            uint espLength = fwb.length;
            uint espTotal = fwb.total;
            ushort blockCount = 0;
            do
            {
                m_log.Info("Tatra1FFUOrchestrator::FillDecryptBufferAndSend - Block " + blockCount.ToString(CultureInfo.InvariantCulture));

                // Chunks are 512 bytes while more than 512 bytes remain beyond this chunk; the
                // last chunk takes the remainder. Example: a total of 1200 gives chunks of 512,
                // 512 and 176 at address, address + 512 and address + 1024.
                if ((fwb.total) > (MAXBUFFERSIZE * (blockCount + 1) * 4))
                {
                    espLength = MAXBUFFERSIZE * 4;
                    espTotal = MAXBUFFERSIZE * 4;
                }
                else
                {
                    // length and total are reduced by the same offset. length is the size told to
                    // the aid; total is the number of bytes read from the file.
                    espLength = (ushort)(fwb.length - (MAXBUFFERSIZE * blockCount * 4));
                    espTotal = (ushort)(fwb.total - (MAXBUFFERSIZE * blockCount * 4));
                }

                espAddress = (uint)(fwb.address + MAXBUFFERSIZE * blockCount * 4);
                m_log.Debug(string.Format(CultureInfo.InvariantCulture, "Tatra1FFUOrchestrator::FillDecryptBufferAndSend - Address({0}), Length({1})", espAddress, espLength));

                // Layout: [1] target address, [2] chunk length, [3] zero, then data words from
                // index 4.
                ushort x = 1;
                buffer[x++] = espAddress;
                buffer[x++] = espLength;
                buffer[x++] = 0;
           
                for (int i = 0; i < espTotal; i += 4)
                {
                    buffer[x] = Convert.ToUInt32(stream.ReadLine(), 16) << 24;
                    buffer[x] += Convert.ToUInt32(stream.ReadLine(), 16) << 16;
                    buffer[x] += Convert.ToUInt32(stream.ReadLine(), 16) << 8;
                    buffer[x++] += Convert.ToUInt32(stream.ReadLine(), 16);
                }

                // Word 0 is (x - 3) * 4, that is (data words + 1) * 4, or 516 for a full chunk.
                // WriteAndDecryptBlock copies word0/4 + 3 entries, exactly the header plus data
                // (132 for a full chunk).
                buffer[0] = (uint)((x - 3) * 4);
                // WriteAndDecryptBlock returns 0 once the aid finishes; its failures arrive as
                // exceptions.
                if (0 != this.WriteAndDecryptBlock(ffuCommDef, buffer))
                {
                    return false;
                }
                UpdateBlocksWritten(1);
               
                // The loop ends once the full chunks before this one plus this chunk's total reach
                // fwb.total; a total of 1024 stops after two chunks. A total of 0 still sends one
                // chunk with no data words.
                blockCount++;
            }
            while (espTotal + MAXBUFFERSIZE * (blockCount - 1) * 4 < fwb.total);

            return true;
        }

        private bool FillDecryptBufferWithVerifyAndSend()
        {
            // Verify request: [1] SSI address, [2] 0, [3] 1, and word 0 = (4 - 3) * 4 = 4, so
            // WriteAndVerifySSI copies all four words.
            uint[] buffer = new uint[4];
            m_log.Debug("Tatra1FFUOrchestrator::FillDecryptBufferWithVerifyAndSend");
            ushort x = 1;
            buffer[x++] = tatraSSI.address;
            buffer[x++] = 0;
            buffer[x++] = 1;
            buffer[0] = (uint)((x - 3) * 4);
            // The aid reports 0 in RAM_FFUResult for a good SSI; any other value counts as a
            // failed verify.
            if (0 != this.WriteAndVerifySSI(ffuCommDef, buffer))
            {
                return false;
            }
            return true;
        }


        /// <summary>
        /// Combine Write and Decrypt for now - 
        /// combine it with the other ESP later
        /// </summary>
        /// <param name="ffuCommDef"></param>
        /// <param name="buffer"></param>
        /// <returns></returns>
        private uint WriteAndDecryptBlock(FFUCommDef ffuCommDef, uint[] buffer)
        {
            m_log.Info("Tatra1FFUOrchestrator::WriteAndDecryptBlock - Begin");

            MemoryRange mr = new MemoryRange();
            mr.StartAddress = 0;
            mr.Length = 1;
            mr.MemoryTypeName = "RAM_FFUStatus";
            
            // Two attempts at staging and running the subprogram. A ProtocolException is rethrown
            // at once; any other failure is retried and then wrapped as HAFFUFailedException.
            int retries = 1;
            for (int z = retries; z >= 0; z--)
            {
                try
                {
                    IMemoryBlockData mbd = ffuCommDef.FirmwareData.MemoryBlockCollection.CreateOrFind(MemoryTypeID.RAM_FFUStatus);
                    // Copies buffer[0]/4 + 3 words, so the byte count in the header decides how
                    // much of the buffer reaches RAM_FFUStatus.
                    for (uint i = 0; i < (buffer[0] / 4) + 3; i++)
                    {
                        mbd.Data(i, buffer[i]);
                    }
                    // Writes the staged command into the aid before the decryption subprogram is
                    // started at the entry point of m_ObjectCode[0].
                    ffuCommDef.FirmwareProtocol.Write(ffuCommDef.InstrumentHandle, ffuCommDef.FirmwareData.MemoryBlockCollection, ffuCommDef.InstrumentHandle.GetLiveInstrumentMemoryBlocks(ffuCommDef.FirmwareData), MemoryTypeID.RAM_FFUStatus, ffuCommDef.FirmwareData.FirmwareSpecification.RamEepromSpecification, false, true, true);

                    m_log.Info("Tatra1FFUOrchestrator::WriteAndDecryptBlock - Decrypt");

                    ((IFirmwareProtocol)ffuCommDef.FirmwareProtocol.GetFirmwareCommands(ffuCommDef.InstrumentHandle)).ExecuteSubProgram(m_ObjectCode[0].SubProgramEntryPoint);
                    // A 25 ms pause before polling for busy. The poll then allows
                    // AdditionalProcessingTime (20 s) in PollingInterval (50 ms) steps.
                    WaitForADuration(new TimeSpan(0, 0, 0, 0, 25));
                    //Verify that the device is Idle
                    ffuCommDef.FirmwareProtocol.GetFirmwareCommands(ffuCommDef.InstrumentHandle).WaitForNotBusy(AdditionalProcessingTime, PollingInterval);
                }

                catch (ProtocolException e)
                {
                    m_log.Error("WriteAndDecryptBlock - Communications failure", e);
                    throw;
                }
                catch (Exception e)
                {
                    if (z > 0)
                    {
                        m_log.Debug("WriteAndDecryptBlock - Retrying write", e);
                        continue;
                    }

                    m_log.Error("WriteAndDecryptBlock - Unable to decrypt and save image block");
                    throw new HAFFUFailedException("Unable to decrypt and save image block", e);
                }
                break;
            }

            m_log.Info("Tatra1FFUOrchestrator::WriteAndDecryptBlock - Done");
            return 0;
        }


        /// <summary>
        /// Combine Write and Decrypt for now - 
        /// combine it with the other ESP later
        /// </summary>
        /// <param name="ffuCommDef"></param>
        /// <param name="buffer"></param>
        /// <returns></returns>
        private uint WriteAndVerifySSI(FFUCommDef ffuCommDef, uint[] buffer)
        {
            m_log.Info("Tatra1FFUOrchestrator::WriteAndVerifySSI - ###Start");

            // Starts at 1, so the value is nonzero unless the aid's result is read. Exceptions
            // never return it; they are rethrown or wrapped.
            ushort VerifyResult = 1;
           
            try
            {
                IMemoryBlockData mbd = ffuCommDef.FirmwareData.MemoryBlockCollection.CreateOrFind(MemoryTypeID.RAM_FFUStatus);
                for (uint i = 0; i < (buffer[0] / 4) + 3; i++)
                {
                    mbd.Data(i, buffer[i]);
                }

                ffuCommDef.FirmwareProtocol.Write(ffuCommDef.InstrumentHandle, ffuCommDef.FirmwareData.MemoryBlockCollection, ffuCommDef.InstrumentHandle.GetLiveInstrumentMemoryBlocks(ffuCommDef.FirmwareData), MemoryTypeID.RAM_FFUStatus, ffuCommDef.FirmwareData.FirmwareSpecification.RamEepromSpecification, false, true, true);

                m_log.Info("Tatra1FFUOrchestrator::WriteAndVerifySSI - Verify");
                ((IFirmwareProtocol)ffuCommDef.FirmwareProtocol.GetFirmwareCommands(ffuCommDef.InstrumentHandle)).ExecuteSubProgram(m_ObjectCode[0].SubProgramEntryPoint);
                ffuCommDef.FirmwareProtocol.GetFirmwareCommands(ffuCommDef.InstrumentHandle).WaitForNotBusy(AdditionalProcessingTime, PollingInterval);

                //Read after download... 
                ffuCommDef.FirmwareProtocol.Read(ffuCommDef.InstrumentHandle, ffuCommDef.FirmwareData, MemoryTypeID.RAM_FFUResult, true);
                // The verify code is the specified value at index 0 of RAM_FFUResult, read after
                // the subprogram finishes.
                VerifyResult = Convert.ToUInt16(ffuCommDef.FirmwareData.ParameterValues.GetParamValue(MemoryTypeID.RAM_FFUResult, Zenrovio.Hia.Engineering.Firmware.ParamIdentifier.SpecifiedValue, 0));
            }
            catch (ProtocolException e)
            {
                m_log.Error ("WriteAndVerifySSI - Communications failure", e);
               throw;
            }

            catch (Exception e)
            {
                m_log.Error("WriteAndVerifySSI - Unable to verify SSI block");
                throw new HAFFUFailedException("Unable to verify SSI block", e);
            }
            m_log.Info("Tatra1FFUOrchestrator::WriteAndVerifySSI - ###End - VerifyResult = " + VerifyResult.ToString(CultureInfo.InvariantCulture));

            return VerifyResult;
        }


        private void DownloadDecryptionModule(FFUCommDef def)
        {
            m_log.Debug("Tatra1FFUOrchestrator::DownloadDecryptionModule - ENTER");
            IFirmwareCommands commands = def.FirmwareCommands;
            IFirmwareProtocol protocol = def.FirmwareProtocol;
            CFXObjectFile objectFile = this.m_ObjectCode [0];

            m_log.Debug("Tatra1FFUOrchestrator::DownloadDecryptionModule - Stop the DSP");
            // The DSP is halted before any object file range is written.
            protocol.StopDSP();

            m_log.Debug("Tatra1FFUOrchestrator::DownloadDecryptionModule - Download the code");

            uint address;
            uint index;

            for (int rangeIndex = 0; rangeIndex < objectFile.RangeCollection.Count; rangeIndex++)
            {
                ObjectFileRange ofr = objectFile.RangeCollection [rangeIndex];

                IMemoryBlockData memBlock = def.FirmwareData.MemoryBlockCollection.CreateOrFind(ofr.MemoryTypeID);
                // Object file addresses are absolute. Subtracting the block's base instrument
                // address gives the word offset inside the memory block model; for example, start
                // 0x4100 in a block based at 0x4000 writes from offset 0x100.
                address = ofr.StartAddress - memBlock.MemoryBlockSpecification.BaseInstrumentAddress;
                MemoryRange mr = new MemoryRange();
                mr.MemoryTypeName = ofr.Range.MemoryTypeName;
                mr.Length = ofr.Range.Length;
                mr.StartAddress = address;
                m_log.Info ("Tatra1FFUOrchestrator::DownloadDecryptionModule - Download Address -> " + ofr.StartAddress + " Length -> " + ofr.LengthInWords);

                // One word per index from that offset. Only this range is then written to the aid.
                for (index = 0; index < ofr.LengthInWords; index++)
                {
                    memBlock.Data(address, ofr.Data[index]);
                    address++;
                }
                protocol.Write(def.InstrumentHandle, def.FirmwareData, mr, true);
            }

            m_log.Info("Tatra1FFUOrchestrator::DownloadDecryptionModule - Succeeded.");
            //The metaData froml the decoder is needed later to map the CMemory definitions.
            string filePath = GetDataUnitFile(DecryptFWDEF);
            string fileName = Path.GetFileName(filePath);
            string dirPath = Path.GetDirectoryName(filePath);
            FirmwareDataBuilder.AppendToFirmwareDefinition(def.FirmwareData, fileName, dirPath); 
            // RAM_FFUStatus is read only after the append, so this read and the later staging
            // writes are ordered after the appended definition.
            ffuCommDef.FirmwareProtocol.Read(ffuCommDef.InstrumentHandle, ffuCommDef.FirmwareData, MemoryTypeID.RAM_FFUStatus, true);

        }

        /// <summary>
        /// The default location has a segment that appears to be editable
        /// so we need to move the SDA to a temporary EEPROM location and move it back when
        /// finished.
        /// </summary>
        private void MoveMDABlockToTempLocation()
        {
            IMemoryBlockData sdaMemBlock = ffuCommDef.FirmwareData.MemoryBlockCollection.CreateOrFind(MemoryTypeID.SDA);
            IMemoryBlockData eepMemBlock = ffuCommDef.FirmwareData.MemoryBlockCollection.CreateOrFind(MemoryTypeID.EEPROM);
            // Bytes per SDA word, for example 2 for 16-bit words.
            int chars = sdaMemBlock.MemoryBlockSpecification.BitsPerWord / 8;
            uint offset = 0;
            //the length of the segment may be variable - but not more than 128 bytes
            for (uint i = 0; i < mdaLen / chars; i++)
            {
                // Splits each word most significant byte first: 0xABCD becomes 0xAB then 0xCD at
                // consecutive EEPROM offsets. With mdaLen 0x80 and 16-bit words, 64 words become
                // 128 bytes.
                for (int j=1;j<=chars;j++)
                { 
                    eepMemBlock.Data(tempMDAAddress + offset, (sdaMemBlock.Data(i) >> (((chars - j) * 8))) & 0xff);
                    offset++;
                }
            }

            MemoryRange mr = new MemoryRange();
            mr.StartAddress = tempMDAAddress;
            mr.Length = mdaLen;
            mr.MemoryTypeName = "EEPROM";
            MemoryRange[] mra = new MemoryRange[] { mr };
            // Writes only the mdaLen bytes at tempMDAAddress. The SDA words come from the local
            // model, not from a fresh read of the aid.
            ffuCommDef.FirmwareProtocol.Write(ffuCommDef.InstrumentHandle, ffuCommDef.FirmwareData.MemoryBlockCollection, mra, true, true);

        }

        private void MoveMDABlockToTargetLocation()
        {
            IMemoryBlockData eepMemBlock = ffuCommDef.FirmwareData.MemoryBlockCollection.CreateOrFind(MemoryTypeID.EEPROM);
            // Copies within the local EEPROM model, so it depends on the bytes placed at
            // tempMDAAddress earlier. When the SSI branch was skipped in this run, it copies
            // whatever the model holds there.
            for (uint i = 0; i < mdaLen; i ++)
            {
               eepMemBlock.Data(targetMDAAddress + i , eepMemBlock.Data(tempMDAAddress + i));
               
            }

            MemoryRange mr = new MemoryRange();
            mr.StartAddress = targetMDAAddress;
            mr.Length = mdaLen;
            mr.MemoryTypeName = "EEPROM";
            MemoryRange[] mra = new MemoryRange[] { mr };
            // Only the target range is written; the temporary copy stays in EEPROM.
            ffuCommDef.FirmwareProtocol.Write(ffuCommDef.InstrumentHandle, ffuCommDef.FirmwareData.MemoryBlockCollection, mra, true, true);
        }

        protected virtual void WriteRawEEPROM(StreamReader stream, FWBlock fwb)
        {
            MemoryRange mr = new MemoryRange();

            // Addresses from 0x10000 up belong to EEPROM_2, rebased to 0: 0x12345 goes to EEPROM_2
            // offset 0x2345. bytesToSkip moves the first write past that many bytes.
            if (fwb.address < 0x10000)
            {
                // I hate to put magic addresses in here...
                mr.StartAddress = fwb.address + fwb.bytesToSkip;
                mr.MemoryTypeName = "EEPROM";
                mr.MemoryTypeID = MemoryTypeID.EEPROM;
            }
            else
            {
                mr.StartAddress = (fwb.address - 0x10000) + fwb.bytesToSkip;
                mr.MemoryTypeName = "EEPROM_2";
                mr.MemoryTypeID = MemoryTypeID.EEPROM_2;
            }

            mr.Length = fwb.length;
            MemoryRange[] mra = new MemoryRange[] { mr };
            uint address = mra[0].StartAddress;
            // The end is start + length - bytesToSkip, so the end address stays at address +
            // length. Example: address 0, skip 2, length 100 discards two lines and writes offsets
            // 2..99 (98 bytes).
            uint endAddress = (mra[0].StartAddress + fwb.length-fwb.bytesToSkip);

            uint count = 0;
            for (int i = 0; i < fwb.bytesToSkip; i++)
            {
                stream.ReadLine();
            }
            // A length of 0xFFFF means write until the stream runs out.
            if (fwb.length == 0xffff)
            {
                endAddress = 0xffffffff;
            }
            IMemoryBlockData memoryBlock = ffuCommDef.FirmwareData.MemoryBlockCollection.CreateOrFind(mr.MemoryTypeID);
            // One hex byte per line. A missing line ends the write early, and count records how
            // many bytes were placed.
            for (; address < endAddress; address++)
            {
                string line = stream.ReadLine();
                if (line != null)
                {
                    memoryBlock.Data(address, (UInt32)(Convert.ToByte(line.Trim(), 16)));
                    count++;
                }
                else
                {
                    break;
                }
            }
            // Discards lines up to start + total, positioning the reader past this block. With
            // total 0, as for EDF images, nothing more is read.
            while (address < mra[0].StartAddress + fwb.total)
            {
                stream.ReadLine();
                address++;
            }

            // count becomes the length that is reported and used for progress.
            mr.Length = count;
            m_log.Debug("Tatra1FFUOrchestrator::WriteRawEEPROM - " + mra[0].StartAddress.ToString("X4", CultureInfo.InvariantCulture));
            ffuCommDef.FirmwareProtocol.Write(ffuCommDef.InstrumentHandle, ffuCommDef.FirmwareData.MemoryBlockCollection, mra, true, true);

            // Progress credit is max(count / 512 - 1, 1) blocks, truncated: 5120 bytes give 9, and
            // anything under 1536 gives 1.
            UpdateBlocksWritten((int)(Math.Max((((mr.Length / 128.0) / 4.0) - 1.0), 1)));
        }

        protected virtual void WriteForceByte(List<ByteSet> bsList)
        {
            // A null or empty list writes nothing.
            if (bsList == null || bsList.Count == 0)
            {   
                //if nothing to do...
                return;
            }

            foreach (ByteSet bs in bsList)
            {
                MemoryRange mr = new MemoryRange();

                // Same EEPROM/EEPROM_2 split at 0x10000 as WriteRawEEPROM.
                if (bs.address < 0x10000)
                {
                    mr.StartAddress = bs.address;
                    mr.MemoryTypeName = "EEPROM";
                    mr.MemoryTypeID = MemoryTypeID.EEPROM;
                }
                else
                {
                    mr.StartAddress = bs.address - 0x10000;
                    mr.MemoryTypeName = "EEPROM_2";
                    mr.MemoryTypeID = MemoryTypeID.EEPROM_2;
                }

                mr.Length = 1;
                MemoryRange[] mra = new MemoryRange[] { mr };

                IMemoryBlockData memoryBlock = ffuCommDef.FirmwareData.MemoryBlockCollection.CreateOrFind(mr.MemoryTypeID);
                memoryBlock.Data(mr.StartAddress, bs.data);

                m_log.Debug("Tatra1FFUOrchestrator::WriteRawEEPROM - " + mra[0].StartAddress.ToString("X4",CultureInfo.InvariantCulture));
                // Each force byte is its own one-byte write to the aid, in list order.
                ffuCommDef.FirmwareProtocol.Write(ffuCommDef.InstrumentHandle, ffuCommDef.FirmwareData.MemoryBlockCollection, mra, true, true);
            }
        }

       protected virtual string GetDataUnitFile(string FN)
       {
            // Relative names resolve under the program data units folder; Path.Combine returns a
            // rooted FN unchanged.
            return Path.Combine(Zenrovio.Hia.Audiology.SDKAppSettings.GetProgramDataDataUnitsPath(), FN);
       }


        /// <summary>
        /// Must run before Run. It fills every block list, the SSI descriptor, the MDA addresses,
        /// DefaultKey and def.DecryptFirmware that the download reads.
        /// </summary>
        public virtual void LoadPreprocessorBuffer(FFUCommDef def, HIAInstrument instrument, int Platform = 5)
        {
            //Initialize progress bar to count of firmware writes. 
            totalBlocksToWrite = 25;
            // Declared outside the try so the finally can dispose both streams, including on the
            // early return after the source query.
            FileStream inputFile = null;
            Stream decrypted = null;
            try
            {
                m_log.Debug("Tatra1FFUOrchestrator::LoadPreprocessorBuffer() - Start");

                // The preprocessing file name depends on Platform (5 by default). The .enc or
                // plain copy is picked by GetEncryptedUnencryptedFilename.
                string filename = GetEncryptedUnencryptedFilename(GetDataUnitFile(CommonFunctions.GetFFUPreProcessingFilename(Platform)));
                if (File.Exists(filename))
                {
                    inputFile = new FileStream(filename, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);
                    decrypted = new DataEncryptor().Decrypt(inputFile, PASSWORD);
                    using (XmlTextReader reader = new XmlTextReader(decrypted))
                    {
                        // A null XmlResolver stops the reader from resolving external references
                        // while loading.
                        reader.XmlResolver = null;
                        XmlDocument doc = new XmlDocument();
                        doc.Load(reader);

                        //The childnode contains the list of the target parameters to write
                        StringBuilder xPath = new StringBuilder();

                        //There isn't a *BEST* way to do finds with *ns, * so we have to build it and must
                        //include the namespace.... Sigh - XML ugliness
                        xPath.AppendFormat(CultureInfo.InvariantCulture, "//./FFUPreProcessor");
                        xPath.Length = 0;
                        // Selects the destination entry by def.NewFW. A missing element or
                        // attribute below throws and is reported as destination version not found;
                        // parse failures already wrapped as REMErrorException are wrapped again by
                        // that outer catch.
                        xPath.AppendFormat(CultureInfo.InvariantCulture, "//./FFUPreProcessor/FWVersions/FWVersion[@ID=\"{0}\"]", def.NewFW);
                       
                        try
                        {
                            XmlNode node = doc.SelectSingleNode(xPath.ToString());
                            this.platformID = node.SelectSingleNode("Platform").Attributes["ID"].Value;
                            bootloaderVersion = node.SelectSingleNode("BootLoader").Attributes["Version"].Value;
                            bootloaderReference = node.SelectSingleNode("BootLoader").Attributes["Reference"].Value;
                            // MDA values are hex with a two-character prefix removed by
                            // Substring(2); for example, "0x1F00" parses as 0x1F00.
                            tempMDAAddress = uint.Parse(node.SelectSingleNode("MDA").Attributes["TempAddress"].Value.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                            targetMDAAddress = uint.Parse(node.SelectSingleNode("MDA").Attributes["TargetAddress"].Value.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                            mdaLen = ushort.Parse(node.SelectSingleNode("MDA").Attributes["Length"].Value.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);

                            FileBlock fb;
                            FWBlock fwb;
                            
                            IEnumerator ienum;
                                
                            // Each child element of AppEDFFile names one EDF list, and
                            // ExtractFilesFromEDF appends one FileBlock per image it names.
                            XmlNode subNode = node.SelectSingleNode("AppEDFFile");
                            if (subNode != null)
                            {
                                ienum = subNode.ChildNodes.GetEnumerator();
                                ienum.Reset();
                                while (ienum.MoveNext())
                                {
                                    XmlElement subElement = ienum.Current as XmlElement;
                                    if (subElement != null)
                                    {
                                        try
                                        {
                                            ExtractFilesFromEDF(AppFileBlocks, subElement.Attributes["Name"].Value);
                                        }
                                        catch (SystemException e)
                                        {
                                            m_log.Error("Tatra1FFUOrchestrator::LoadPreprocessorBuffer - Could not parse - EDFfile - ", e);
                                            throw new REMErrorException("Can not parse block data.", def.InstrumentHandle.ProgrammerChannel, e);
                                        }
                                    }
                                }
                            }

                            subNode = node.SelectSingleNode("ParamEDFFile");
                            if (subNode != null)
                            {
                                ienum = subNode.ChildNodes.GetEnumerator();
                                ienum.Reset();
                                while (ienum.MoveNext())
                                {
                                    XmlElement EDFFileElement = ienum.Current as XmlElement;
                                    if (EDFFileElement != null)
                                    {
                                        try
                                        {
                                            ExtractFilesFromEDF(ParamFileBlocks, EDFFileElement.Attributes["Name"].Value);
                                        }
                                        catch (SystemException e)
                                        {
                                            m_log.Error("Tatra1FFUOrchestrator::LoadPreprocessorBuffer - Could not parse - EDFfile - ", e);
                                            throw new REMErrorException("Can not parse block data.", def.InstrumentHandle.ProgrammerChannel, e);
                                        }
                                    }
                                }
                            }
                            
                            // Each element under Unencrypted names one image file. Its
                            // grandchildren give Address, Length, Total and CRC in prefixed hex,
                            // with start and bytesToSkip set to 0.
                            subNode = node.SelectSingleNode("Unencrypted");
                            if (subNode != null)
                            {
                                ienum = subNode.ChildNodes.GetEnumerator();
                                ienum.Reset();
                                while (ienum.MoveNext())
                                {
                                    XmlElement element = ienum.Current as XmlElement;
                                    if (element != null)
                                    {
                                        try
                                        {
                                            fb.FilePath = element.Attributes["Name"].Value;
                                            fb.FirmwareImageBlocks = new List<FWBlock>();
                                            IEnumerator colTuplesEnum = element.ChildNodes.GetEnumerator();
                                            colTuplesEnum.Reset();
                                            while (colTuplesEnum.MoveNext())
                                            {
                                                IEnumerator tupleEnum = (colTuplesEnum.Current as XmlElement).ChildNodes.GetEnumerator();
                                                tupleEnum.Reset();
                                                while (tupleEnum.MoveNext())
                                                {
                                                    XmlElement tupleElement = tupleEnum.Current as XmlElement;
                                                    if (tupleElement != null)
                                                    {
                                                        try
                                                        {
                                                            fwb.address = uint.Parse(tupleElement.Attributes["Address"].Value.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                                                            fwb.length = uint.Parse(tupleElement.Attributes["Length"].Value.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                                                            fwb.total = uint.Parse(tupleElement.Attributes["Total"].Value.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                                                            fwb.CRC = UInt16.Parse(tupleElement.Attributes["CRC"].Value.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                                                            fwb.start = 0;
                                                            fwb.bytesToSkip = 0;
                                                        }
                                                        catch (SystemException e)
                                                        {
                                                            m_log.Error("Tatra1FFUOrchestrator::LoadPreprocessorBuffer - Could not parse - EEProm map - ", e);
                                                            throw new REMErrorException("Can not parse block data.", def.InstrumentHandle.ProgrammerChannel, e);
                                                        }
                                                        // fwb is a struct, so Add stores a copy and the next
                                                        // tuple's values do not alter it.
                                                        fb.FirmwareImageBlocks.Add(fwb);
                                                        // Each block adds total/128 + 1 to the progress
                                                        // total; a Total of 0x400 adds 9.
                                                        totalBlocksToWrite += (int)(fwb.total / 128) + 1;
                                                    }
                                                }
                                            }
                                        }
                                        catch (SystemException e)
                                        {
                                            m_log.Error("Tatra1FFUOrchestrator::LoadPreprocessorBuffer - Could not parse - EEProm map - ", e);
                                            throw new REMErrorException("Can not parse block data.", def.InstrumentHandle.ProgrammerChannel, e);
                                        }
                                        ueFileBlocks.Add(fb);
                                    }
                                }
                            }

                            subNode = node.SelectSingleNode("Encrypted");
                            if (subNode != null)
                            {
                                    // A single encrypted file is used. Its EEPROMMap children are
                                    // read in document order, which must match the order of the
                                    // blocks inside the file.
                                    encFileBlock.FilePath = subNode.SelectSingleNode("File").Attributes["Name"].Value;

                                    encFileBlock.FirmwareImageBlocks = new List<FWBlock>();
                                    IEnumerator ie = subNode.SelectSingleNode("EEPROMMap").ChildNodes.GetEnumerator();
                                    ie.Reset();

                                    //Move to the very first element.....
                                    while (ie.MoveNext())
                                    {
                                        XmlElement nextNode = ie.Current as XmlElement;
                                        if (nextNode != null)
                                        {
                                            try
                                            {
                                                fwb.address = uint.Parse(nextNode.Attributes["Address"].Value.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                                                fwb.length = uint.Parse(nextNode.Attributes["Length"].Value.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                                                fwb.total = uint.Parse(nextNode.Attributes["Total"].Value.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                                                fwb.CRC = UInt16.Parse(nextNode.Attributes["CRC"].Value.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                                                fwb.start = 0;
                                                fwb.bytesToSkip = 0;
                                            }
                                            catch (SystemException e)
                                            {
                                                m_log.Error("Tatra1FFUOrchestrator::LoadPreprocessorBuffer - Could not parse - EEProm map - ", e);
                                                throw new REMErrorException("Can not parse block data.", def.InstrumentHandle.ProgrammerChannel, e);
                                            }

                                            encFileBlock.FirmwareImageBlocks.Add(fwb);
                                            totalBlocksToWrite += (int)(fwb.total / 128) + 1;
                                        }
                                    }
                            }

                            // Force bytes come from the same destination version node.
                            AddForceBytesFromXMLToCollection(def, instrument, node, ref bytesToSet);
                        }
                        catch (Exception e)
                        {
                            m_log.Error("Tatra1FFUOrchestrator::LoadPreprocessorBuffer - Destination Firmware version not found.");
                            throw new REMErrorException("FFU Destination Firmware version not found.", def.InstrumentHandle.ProgrammerChannel, e);
                        }
                        //Now.. query the bootloader file block
                        xPath.Length = 0;
                        // The bootloader is looked up by the Reference read from the destination
                        // version, so that query must succeed first.
                        xPath.AppendFormat(CultureInfo.InvariantCulture, "//./FFUPreProcessor/BootloaderVersions/BLVersion[@Reference=\"{0}\"]", bootloaderReference);

                        try
                        {
                            XmlNode node = doc.SelectSingleNode(xPath.ToString());
                            //Read the encrypted file.

                            BLFileBlock.FilePath = node.SelectSingleNode("File").Attributes["Name"].Value;
                            BLFileBlock.FirmwareImageBlocks = new List<FWBlock>();

                            BLplatformID = node.SelectSingleNode("Platform").Attributes["ID"].Value;
                            FWBlock fwb;
                            
                            //Move to the very first element.....
                            IEnumerator ie = node.SelectSingleNode("EEPROMMap").ChildNodes.GetEnumerator();
                            ie.Reset();
                            while (ie.MoveNext())
                            {
                                XmlElement nextNode = ie.Current as XmlElement;
                                if (nextNode != null)
                                {
                                    try
                                    {
                                        fwb.address = uint.Parse(nextNode.Attributes["Address"].Value.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                                        // Bootloader Length, Total and Start parse as UInt16,
                                        // limiting each to four hex digits. Start becomes the SDA
                                        // start after a verified download.
                                        fwb.length = UInt16.Parse(nextNode.Attributes["Length"].Value.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                                        fwb.total = UInt16.Parse(nextNode.Attributes["Total"].Value.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                                        fwb.CRC = UInt16.Parse(nextNode.Attributes["CRC"].Value.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                                        fwb.start = UInt16.Parse(nextNode.Attributes["Start"].Value.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                                        fwb.bytesToSkip = 0;
                                    }
                                    catch (SystemException e)
                                    {
                                        m_log.Error("Tatra1FFUOrchestrator::LoadPreprocessorBuffer - Could not parse - EEProm map - ", e);
                                        throw new REMErrorException("Can not parse block data.", def.InstrumentHandle.ProgrammerChannel, e);
                                    }

                                    BLFileBlock.FirmwareImageBlocks.Add(fwb);
                                    totalBlocksToWrite += (int)(fwb.total / 128) + 1;
                                }
                            }

                   
                                
                         }
                        catch (Exception e)
                        {
                                m_log.Error("Tatra1FFUOrchestrator::LoadPreprocessorBuffer - Destination Firmware version not found.");
                                throw new REMErrorException("FFU Destination Firmware version not found.", def.InstrumentHandle.ProgrammerChannel, e);
                        }

                            //Now.. go find the source information
                            xPath.Length = 0;
                            // The source entry is chosen by def.CurrentFW. The siblings under its
                            // parent describe the decryption module, its FWDEF, the SSI and the
                            // forced block inclusions.
                            xPath.AppendFormat(CultureInfo.InvariantCulture, "//./FFUPreProcessor/TargetIndependent/Source/Versions[@Version=\"{0}\"]", def.CurrentFW);
                            try
                            {
                                string vs = String.Empty;
                                
                                XmlNode node = doc.SelectSingleNode(xPath.ToString());
                                DefaultKey = System.Convert.ToInt32(node.Attributes["DefaultKey"].Value, CultureInfo.InvariantCulture);
                                XmlNode parentNode = node.ParentNode;


                                if (parentNode != null)
                                {
                                    def.DecryptFirmware = parentNode.SelectSingleNode("DecryptFilename").Attributes["Name"].Value;
                                    DecryptFWDEF = parentNode.SelectSingleNode("DecryptFilename").Attributes["FWDEF"].Value;
                                    tatraSSIfn = parentNode.SelectSingleNode("TatraSSI").Attributes["Name"].Value;
                                        
                                    vs = parentNode.SelectSingleNode("TatraSSI").Attributes["Address"].Value;
                                    // Substring(2, 4) takes exactly four hex digits after the
                                    // prefix: "0x1200" parses as 0x1200, and a value with fewer
                                    // than four digits after the prefix throws.
                                    tatraSSI.address = UInt16.Parse(vs.Substring(2, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture);

                                    vs = parentNode.SelectSingleNode("TatraSSI").Attributes["Length"].Value;
                                    tatraSSI.length = UInt16.Parse(vs.Substring(2, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture);

                                    vs = parentNode.SelectSingleNode("TatraSSI").Attributes["Total"].Value;
                                    tatraSSI.total = UInt16.Parse(vs.Substring(2, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture);

                                    vs = parentNode.SelectSingleNode("TatraSSI").Attributes["Start"].Value;
                                    tatraSSI.start = UInt16.Parse(vs.Substring(2, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture);

                                    // The SSI adds total/128 + 1 to the progress total, like every
                                    // other block.
                                    totalBlocksToWrite += (int)(tatraSSI.total / 128) + 1;

                                    XmlNode inclusionNode = parentNode.SelectSingleNode("ForceBlockInclusion");

                                    if (inclusionNode != null)
                                    {
                                        // Each ForceBlockInclusion child contributes its Type
                                        // attribute; duplicates are kept.
                                        foreach (XmlNode iNode in inclusionNode.ChildNodes)
                                        {
                                            MemoryBlockInclusion.Add(iNode.Attributes["Type"].Value);
                                        }
                                    }

                                }
                                // Normal exit. The finally below still disposes the file and
                                // decrypted streams.
                                return;

                            }
                            catch (Exception e)
                            {
                                m_log.Error("Tatra1FFUOrchestrator::LoadPreprocessorBuffer - Source Firmware version not found.");
                                throw new REMErrorException("FFU Source Firmware version not found.", def.InstrumentHandle.ProgrammerChannel, e);
                            }   
                    }
                }
                else
                {
                    m_log.Error("Tatra1FFUOrchestrator::LoadOutputWaveform - File not found. " + filename);
                    throw new REMErrorException("Can not find " + filename, def.InstrumentHandle.ProgrammerChannel);
                }
            }   
            
            finally
            {
                if (inputFile != null)
                {
                    inputFile.Dispose();
                }

                if (decrypted != null)
                {
                    decrypted.Dispose();
                }
            }
        }



        protected virtual void AddForceBytesFromXMLToCollection(FFUCommDef def, HIAInstrument instrument, XmlNode node, ref List<ByteSet> BytesToSet)
        {
            XmlNode forceBytesNode = node.SelectSingleNode("ForceByte");
            if (forceBytesNode != null)
            {
                // One struct is reused for every element; List.Add copies it, so earlier entries
                // keep their values.
                ByteSet bs;
                bs = new ByteSet();
                IEnumerator ieEB = forceBytesNode.ChildNodes.GetEnumerator();
                ieEB.Reset();
                // Get all of the blocks to consider for verifying the download
                while (ieEB.MoveNext())
                {
                    XmlElement EBnode = ieEB.Current as XmlElement;
                    if (EBnode != null)
                    {
                        try
                        {
                            String inStr = EBnode.Attributes["Address"].Value;
                            // Address takes six hex digits after the two-character prefix
                            // ("0x012345" gives 0x12345, written to EEPROM_2 offset 0x2345); Data
                            // takes two.
                            bs.address = uint.Parse(inStr.Substring(2, 6), NumberStyles.HexNumber, CultureInfo.InvariantCulture);

                            inStr = EBnode.Attributes["Data"].Value;
                            bs.data = byte.Parse(inStr.Substring(2, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);

  
                            // An element with an RFProfile attribute is kept only when it equals
                            // the instrument's region from discovery channels, and the continue
                            // skips the Add. Elements without the attribute always apply.
                            if (EBnode.Attributes["RFProfile"] != null)
                            {
                                if ((instrument.GetRFRegionUsingDiscoveryChannels() != EBnode.Attributes["RFProfile"].Value))
                                {
                                    continue;
                                } 

                            }
                            
                        }
                        catch (SystemException e)
                        {
                            m_log.Error("Tatra1FFUOrchestrator::LoadPreprocessorBuffer - Could not parse - ForceByte - ", e);
                            throw new REMErrorException("Can not parse block data.", def.InstrumentHandle.ProgrammerChannel, e);
                        }
                        BytesToSet.Add(bs);

                    }

                }
            }
        }


        private void ReadTatraObjectFiles()
        {
            m_log.Info("Tatra1FFUOrchestrator::Initialization - Loading Downloadable Firmware");
            FFUCommDef def = this.ffuCommDef;
            {
                m_log.Info("Tatra1FFUOrchestrator::Loading channel (" + def.InstrumentHandle.ProgrammerChannel.ToString(CultureInfo.InvariantCulture) + ")");

                if (def.IsInstrumentValid())
                {
                    ReadTatraObjectFile(def);
                }
            }
            m_log.Info("Tatra1FFUOrchestrator::Initialization - Loading Completed");
        }


 
        private void ReadTatraObjectFile(FFUCommDef def)
        {
            m_log.Debug("Tatra1FFUOrchestrator::ReadRCoreObjectFile - Read this aids Decrypter firmware");
            string filename = GetDataUnitFile(def.DecryptFirmware);

            m_log.Info("Tatra1FFUOrchestrator::ReadRCoreObjectFile - Firmware file -> " + filename.ToString());
            this.m_ObjectCode[0] = new CFXObjectFile(filename);
            this.m_ObjectCode[0].Load();
        }









        protected string GetEncryptedUnencryptedFilename(string filepath)
        {
            // With PreferUnencryptedFWDEF set to "true" in any case, the plain file wins, and .enc
            // is used only when the plain file is missing but .enc exists. Otherwise .enc wins
            // when it exists and is also returned when the plain file is missing, so with neither
            // present the caller's existence check reports the .enc name.
            if (string.Compare(Zenrovio.Hia.Audiology.SDKAppSettings.GetAppSettingFromAnywhere("PreferUnencryptedFWDEF"), "true", true, CultureInfo.InvariantCulture) == 0)
            {
                if (!File.Exists(filepath) && File.Exists(filepath + ".enc"))
                {
                    filepath = filepath + ".enc";
                }
            }
            else
            {
                if (File.Exists(filepath + ".enc") || !File.Exists(filepath))
                {
                    filepath = filepath + ".enc";
                }
            }
            return filepath;
        }

        protected virtual void ExtractFilesFromEDF(List<FileBlock> FileBlocks, string FN)
        {
            m_log.Debug("Tatra1FFUOrchestrator::ExtractFilesFromEDF() - Start");

            string filename = GetDataUnitFile(FN);
            // The directory is taken from the plain path before the .enc choice, and image names
            // in the EDF resolve against it.
            string dirPath = Path.GetDirectoryName(filename);
            filename = GetEncryptedUnencryptedFilename(filename);
            if (File.Exists(filename))
            {
                // Read the file and display it line by line.
                using (FileStream inputFile = new FileStream(filename, System.IO.FileMode.Open,System.IO.FileAccess.Read,System.IO.FileShare.Read))
                {
                    using (Stream decrypted= new DataEncryptor().Decrypt(inputFile, PASSWORD))
                    {
                        using (StreamReader sr = new StreamReader(decrypted))
                        {
                            FileBlock fb = new FileBlock();
                            FWBlock fwb = new FWBlock();
                            string line;
                            // Only "filename:" lines start an entry. Each must be followed
                            // directly by an "eeprom_address:" line, or the EDF is rejected with
                            // HAFFUErrorException.
                            while ((line = sr.ReadLine()) != null)
                            {
                                if (line.Contains("filename:"))
                                {
                                    fb.FirmwareImageBlocks = new List<FWBlock>();
                                    int pos = line.IndexOf(':') + 1;
                                    fb.FilePath = Path.Combine(dirPath, line.Substring(pos).Trim());
                                    string imgFileName = GetEncryptedUnencryptedFilename(fb.FilePath);
                                    if (File.Exists(imgFileName))
                                    {
                                        // Length is the number of lines in the decrypted image up
                                        // to the first empty line or the end. Each line is one
                                        // byte for WriteRawEEPROM, and the count is also added to
                                        // totalBytesToWrite.
                                        int entries = 0;
                                        using (FileStream imgFile = new FileStream(imgFileName, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read))
                                        {
                                            using (Stream decryptedImg = new DataEncryptor().Decrypt(imgFile, PASSWORD))
                                            {
                                                using (StreamReader imgsr = new StreamReader(decryptedImg))
                                                {
                                                    string ins;
                                                    while ((ins = imgsr.ReadLine()) != null && ins != String.Empty)
                                                    {
                                                        entries++;
                                                    }
                                                }
                                            }
                                        }
                                        fwb.length = (uint)entries;
                                        this.totalBytesToWrite += entries;
                                    }
                                    line = sr.ReadLine();
                                    if (line != null && line.Contains("eeprom_address:"))
                                    {
                                        pos = line.IndexOf(':') + 1;
                                        fwb.address = uint.Parse(line.Substring(pos).Trim().Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                                        fwb.total = 0;
                                        fwb.CRC = 0;
                                        fwb.start = 0;
                                        fwb.bytesToSkip = 0;
                                    }
                                    else
                                    {
                                        throw new HAFFUErrorException("Can not parse block data - EDF file format error.");
                                    }

                                    // An image placed at EEPROM address 0 skips its first
                                    // SDABytesToSkip (2) bytes when written.
                                    if (fwb.address == 0)
                                    {
                                        fwb.bytesToSkip = SDABytesToSkip;
                                    }

                                    // One FileBlock with a single FWBlock per image. The block
                                    // list is new for each entry, and struct copies keep the
                                    // entries independent.
                                    fb.FirmwareImageBlocks.Add(fwb);
                                    FileBlocks.Add(fb);
                                    // Progress weight is length/128 + 1; for example, 300 lines
                                    // add 3.
                                    totalBlocksToWrite += (int)(fwb.length / 128) + 1;
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                m_log.Info("Tatra1FFUOrchestrator::ExtractFilesFromEDF - File not found. " + filename);
                throw new HAFFUErrorException("Can not find " + filename,0);
            }
            m_log.Info("Tatra1FFUOrchestrator::ExtractFilesFromEDF() - ###End");
        }





        protected virtual void VerifyAidsAreIdle()
        {
            FFUCommDef def = ffuCommDef;
            if (def.IsInstrumentValid())
            {
                m_log.Debug("Tatra1FFUOrchestrator::VerifyAidsAreIdle - Verify aid is not busy");
                
                // 5s wait time, 500ms polling time
                TimeSpan totalTimeToWait = new TimeSpan(0,0,0,5);
                TimeSpan delayBetweenPolls = new TimeSpan(0,0,0,0,500);

                // Waits up to 5 s in 500 ms polls and rethrows any failure after logging it.
                try
                {
                    def.FirmwareCommands.WaitForNotBusy(totalTimeToWait, delayBetweenPolls);
                }
                catch (Exception e)
                {
                    m_log.Error("Tatra1FFUOrchestrator::VerifyAidsAreIdle - Exception caught waiting for Idle on channel " + def.InstrumentHandle.ProgrammerChannel.ToString(CultureInfo.InvariantCulture), e);
                    throw;
                }
            }

            // Both checks run only for a valid instrument; an invalid one passes through without
            // any check.
            if (def.IsInstrumentValid())
            {
                try
                {
                    // A still-busy status throws HAFFUFailedException, which the catch below logs
                    // and rethrows unchanged.
                    bool memStatus = def.FirmwareProtocol.GetStatus(def.InstrumentHandle.ProgrammerChannel, InstrumentStatus.BusyStatus);

                    if (memStatus)
                    {
                        m_log.Debug("Tatra1FFUOrchestrator::VerifyAidsAreIdle - Aid Timeout on channel (" + def.InstrumentHandle.ProgrammerChannel.ToString(CultureInfo.InvariantCulture) + ")");
                        throw new HAFFUFailedException("Instrument Timeout waiting for ready.");
                    }
                }
                catch (Exception e)
                {
                    m_log.Error("Tatra1FFUOrchestrator::VerifyAidsAreIdle - Exception caught checking status on channel " + def.InstrumentHandle.ProgrammerChannel.ToString(CultureInfo.InvariantCulture), e);
                    throw;
                }
            }
        }

        protected virtual void WaitForADuration(TimeSpan timeInterval)
        {
            // Blocks for the interval, or returns early if m_CancelEvent is signalled; the wait
            // result is not checked.
            WaitHandle.WaitAny(new ManualResetEvent[] { m_CancelEvent }, timeInterval,false);
            m_log.Debug("Tatra1FFUOrchestrator::WaitForADuration - Waited for the entire duration");
        }

        protected virtual void WaitForNotBusy()
        {
            VerifyAidsAreIdle();
        }

        /// <summary>
        /// Perform calculations of fw integrity dynamically
        /// per document - SW defect 21300
        /// </summary>
        /// <param name="calculateNode"></param>
        /// <returns></returns>
        protected virtual double ParseXMLcalculateNode(XmlNode calculateNode)
        {
            // Inputs are keyed by Index, so a duplicate Index across parameters and constants
            // makes Dictionary.Add throw ArgumentException.
            Dictionary<int, double> values = new Dictionary<int, double>();
            
            foreach (XmlNode inputNode in calculateNode.SelectNodes("ParameterAsInput"))
            {
                //Need Index
                int Index = UInt16.Parse(inputNode.Attributes["Index"].Value, CultureInfo.InvariantCulture);
                //Need Name
                string name = inputNode.Attributes["Name"].Value;
                //Need Chan
                int Channel = UInt16.Parse(inputNode.Attributes["Chan"].Value, CultureInfo.InvariantCulture);
                // Need Block
                string Block = inputNode.Attributes["Block"].Value;
                // Need AD
                string ad = inputNode.Attributes["AD"].Value;
                //don't need SpecType - assume specified value
                double value = ffuCommDef.FirmwareData.ParameterValues.GetParamValue((MemoryTypeID)(Enum.Parse(typeof(MemoryTypeID), Block)), (ParamIdentifier)(Enum.Parse(typeof(ParamIdentifier), name.ToString())), Channel);

                // Each ParameterAsInput supplies the current specified value of the named
                // parameter in the named block and channel of the local firmware data.
                values.Add(Index, value);
            }

            foreach (XmlNode inputNode in calculateNode.SelectNodes("ConstantAsInput"))
            {
                //Need Index
                int Index = UInt16.Parse(inputNode.Attributes["Index"].Value, CultureInfo.InvariantCulture);
                //Need Value - assume double - can always redfine the enclosing variable - assume valid
                double value = Double.Parse(inputNode.Attributes["Value"].Value, CultureInfo.InvariantCulture);

                values.Add(Index, value);
            }
            
            string eqn = calculateNode.SelectSingleNode("Equation").Attributes["Assign"].Value;
            char[] operators = new char[]{'+','-','*','/'};
            // Splitting on + - * / leaves the operands, and the operators are found again in eqn
            // in order. Evaluation is strictly left to right with no precedence: "{0}+{1}*2" with
            // 3 and 4 gives (3 + 4) * 2 = 14.
            string[] eqnAtoms = eqn.Split(operators);

            int loc = 0;
            // NaN marks that no operand has been taken yet; the first atom becomes the starting
            // value.
            double returnValue = Double.NaN;
            for (int i = 0; i < eqnAtoms.Length; ++i)
            {
                double value;
                //Is this a reference or a value
                if (eqnAtoms[i].Contains("{"))
                {
                    //Extract the reference location
                    int start = eqnAtoms[i].IndexOf('{');
                    int end = eqnAtoms[i].IndexOf('}');

                    // "{n}" refers to input n. An unknown index leaves value at 0 through
                    // TryGetValue.
                    int index = Convert.ToInt32(eqnAtoms[i].Substring(start + 1, end - (start + 1)), CultureInfo.InvariantCulture);
                    values.TryGetValue(index, out value);
                }
                else
                {
                    // Plain atoms parse as invariant-culture doubles. A leading sign splits off an
                    // empty atom that fails to parse, so equation constants cannot carry a sign.
                    value = Convert.ToDouble(eqnAtoms[i], CultureInfo.InvariantCulture);
                }

                if (Double.IsNaN(returnValue))
                {
                    returnValue = value;
                }
                else
                {
                    //gotta pick the operator right before this atom
                    int opIndex = eqn.Substring(loc).IndexOfAny(operators);
                    switch (eqn.Substring(loc)[opIndex])
                    {
                        case '+':
                            returnValue += value;
                            break;
                        case '-':
                            returnValue -= value;
                            break;
                        case '*':
                            returnValue *= value;
                            break;
                        case '/':
                            {   //Avoid div by zero errors.
                                // Division by zero returns NaN for the whole expression instead of
                                // infinity.
                                if (value == 0)
                                {
                                    return Double.NaN;
                                }
                                returnValue /= value;
                            }
                            break;
                        default:
                            break;
                    }
                    loc += opIndex + 1;
                }
            }
        
            return returnValue;
        }



        private bool CheckForProductionFirmware()
        {
            //Use this to ensure this is a production device
            IMemoryBlockData ucProductionData = ffuCommDef.FirmwareData.MemoryBlockCollection.CreateOrFind(MemoryTypeID.uC_FlashFSCFGMirror);
            
            // With no mirror block in the firmware data, the device counts as production and the
            // upgrade proceeds.
            if (null == ucProductionData)
            {
                //bail
                return true;
            }
            // Reads one word at offset 1 of uC_FlashFSCFGMirror. Nonzero means production
            // firmware; zero means development, and Run aborts.
            MemoryRange range = new MemoryRange()
            {
                StartAddress = 0x0001,
                MemoryTypeID = MemoryTypeID.uC_FlashFSCFGMirror,
                Length = 1
            };

            //The FSUC doesn't matter - use the definition not the address.
            ffuCommDef.FirmwareProtocol.Read(ffuCommDef.InstrumentHandle, (IFirmwareData)ffuCommDef.FirmwareDefinition, range, false);

            return (ucProductionData.Data(0x0001) != 0);
        }



    #endregion

        #region memoryInclusion

        public void AddToListOfMemoryBlocksMentionedInXMLNode(IAudiologyInstrument ai, XmlNode node, List<MemoryTypeID> MemoryTypeIDList)
        {
            string Block = node.Attributes["Block"].Value;

            // Addition to ensure that in the case that
            // ALL_MEMORIES, that all EEPROM blocks associated with memories are also included in the list

            if (string.Compare(Block, "EEPROM_MemoryALL", true, CultureInfo.InvariantCulture) == 0)
            {
                // "EEPROM_MemoryALL" (any case) expands to EEPROM_Memory1..N using each memory's
                // zero-based MemoryIndex + 1. The list stays free of duplicates.
                foreach (IMemory memory in ai.GetAllMemories())
                {
                    string memBlock = "EEPROM_Memory" + Convert.ToInt16((memory.MemoryIndex + 1), CultureInfo.InvariantCulture);//Don't forget the silly one based block name scheme
                    MemoryTypeID newtypeID = (MemoryTypeID)Enum.Parse(typeof(MemoryTypeID), memBlock, true);
                    if (!MemoryTypeIDList.Contains(newtypeID))
                        MemoryTypeIDList.Add(newtypeID);
                }
            }
            else
            {
                // Any other Block value must name a MemoryTypeID (case-insensitive), or Enum.Parse
                // throws.
                MemoryTypeID newtypeID = (MemoryTypeID)Enum.Parse(typeof(MemoryTypeID), Block, true);
                if (!MemoryTypeIDList.Contains(newtypeID))
                    MemoryTypeIDList.Add(newtypeID);
            }
        }

        public void AddToListOfChannelsMentionedInXMLNode(XmlNode node, List<int> chanList)
        {
            List<string> channelDataString = new List<string>();
            string Channels = node.Attributes["Chan"].Value;

            // Chan accepts a comma list "1,3,5", an inclusive range "2-4" giving 2, 3, 4, or a
            // single number. Commas are checked first, so "1,2-4" fails converting "2-4".
            // Duplicates are not filtered, and a reversed range adds nothing.
            if (Channels.Contains(","))
            {
                string[] chanSplit = Channels.Split(',');
                foreach (string chan in chanSplit)
                {
                    chanList.Add(Convert.ToInt32(chan, CultureInfo.InvariantCulture));
                }
            }
            else if (Channels.Contains("-"))
            {
                string[] chanSplit = Channels.Split('-');
                int chanStart = Convert.ToInt32(chanSplit[0], CultureInfo.InvariantCulture);
                int chanStop = Convert.ToInt32(chanSplit[1], CultureInfo.InvariantCulture);
                for (int ii = chanStart; ii <= chanStop; ii++)
                {
                    chanList.Add(ii);
                }
            }
            else
            {
                chanList.Add(Convert.ToInt32(Channels, CultureInfo.InvariantCulture));
            }
        }
        #endregion

        #region Nested Types

        /// <summary>
        /// One forced EEPROM byte. An address below 0x10000 targets EEPROM; higher addresses target
        /// EEPROM_2.
        /// </summary>
        protected struct ByteSet
        {
            public uint address;
            public byte data;
            public string rfProfile;
        }

        /// <summary>
        /// One block of an image. address is the target in the aid, length the bytes to write or
        /// announce, total the bytes to read from the file, start an execution start for the SSI
        /// and bootloader, and bytesToSkip the leading bytes not written.
        /// </summary>
        protected struct FWBlock
        {
            public uint address;
            public uint length;
            public uint total;
            public uint start;
            public UInt16 CRC;
            public UInt16 bytesToSkip;
        }

        /// <summary>
        /// An image file path and its blocks, consumed from that file in list order.
        /// </summary>
        protected struct FileBlock
        {
            public string FilePath;
            public List<FWBlock> FirmwareImageBlocks;
        }

        #endregion
    }
}
