/*
 * Drives a field firmware upgrade of a hearing aid with a BLE radio by extending
 * Tatra5FFUOrchestrator with the radio's two-image layout. PerformDownloadToHA waits out the
 * power-on delay and writes the radio image into the section not in use. It carries the current
 * BLE parameters across, then downloads the SSI plus the unencrypted EEPROM and NFMI images with
 * retries. Each stage is recorded through UpdateFWUpgradeState so that a resumed run skips it.
 * RunPart2 and RunPart3 store the FFUCommDef that every device read and write goes through, then
 * switch the aid to image 1 and write the DSP32 blocks. The FWI and raw-write helpers turn
 * decrypted manifests and hex text lines into FileBlock lists and word writes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using Zenrovio.Framework;
using Zenrovio.Framework.Encryption;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.HAFFU.Implementation;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.FirmwareCommunications;
using Zenrovio.Hia.Engineering.FirmwareCommunications.Roxo;
using Zenrovio.Hia.Audiology.CommunicationsBase.Hia;
using Zenrovio.Hia.Engineering.Instrument;
using Zenrovio.Hia.HardwareProgrammer;
using HIAInstrument = Zenrovio.Hia.Audiology.InstrumentBase.Hia.HIAInstrument;
using HAFFUException = Zenrovio.Hia.Engineering.FirmwareCommunications.HAFFUException;
using ParameterState = Zenrovio.Hia.Engineering.Firmware.ParameterState;
using Zenrovio.Hia.Engineering.Firmware.Data;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;
using System.Xml.Linq;

namespace Zenrovio.Hia.Audiology.HAFFU
{
    /// <summary>
    /// The Faraday1FFU is the orchestor for doing firmware upgrades on Faraday1-based BLE-enabled hearing aids.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class Faraday1FFUOrchestrator : Tatra5FFUOrchestrator
    {
        #region SDAStartAddress mask
        /// <summary>
        /// Keeps the low 24 bits of EEPROM_MDA word 0, which hold the start address;
        /// GetSDAStartAddress masks with it, and SetSDAStartAddress uses it to replace only those
        /// bits while keeping the rest of the word.
        /// </summary>
        private const ulong StartAddressMask = 0xFF_FFFF;
        #endregion //SDAStartAddress mask

        /// <summary>
        /// Image reported as running at the start of each SSI attempt in PerformDownloadToHA. It
        /// decides which section WriteBluetoothBlocksFaradayIntoInactiveSection fills, and after
        /// the SSI download which image ActivateImage deactivates while the other one is activated.
        /// </summary>
        protected ActiveCM3 originalActiveImage = ActiveCM3.Unknown;
        protected ActiveCM3 originalParametersSection = ActiveCM3.Unknown;
        protected ActiveCM3 newParametersSection = ActiveCM3.Unknown;

        /// <summary> Contains meta data about the image to be programmed. </summary>
        private readonly HAFirmwareFieldUpgradeInfo _upgradeInfo;

        /// <summary>
        /// Faraday1FFU Orchestrator
        /// </summary>
        /// <param name="progressInterface">Interface to allow us to communicate with progress window</param>
        /// <param name="upgradeInfo">Metadata about the target image/work.</param>
        public Faraday1FFUOrchestrator(IHearingAidFirmwareUpgradeProgress progressInterface, HAFirmwareFieldUpgradeInfo upgradeInfo)
            : base(progressInterface)
        {
            // Sets the inherited SDABytesToSkip for this platform before any download path runs.
            SDABytesToSkip = 4;
            // upgradeInfo is required because
            // UpdateWirelessDiscoveryMDAInPreparationForSwitchToTargetImage reads its
            // TargetFirmwareConfig. A null argument therefore fails here at construction instead
            // of partway through an upgrade.
            _upgradeInfo = upgradeInfo ?? throw new ArgumentNullException(nameof(upgradeInfo));            
        }

        /// <summary>
        /// This is the attribute in the preprocessor XML specifying the firmware stream block chain
        /// </summary>
        protected override string SsiBlockName
        {
            get
            {
                // Name of the SSI block chain looked up in the preprocessor XML; it has to match
                // the attribute used in the file at PreProcessorXmlFilePath.
                return "Faraday1SSI";
            }
        }

        /// <summary>
        /// This is the attribute in the preprocessor XML specifying the firmware stream block containing
        /// active page and other important data for the CM3
        /// </summary>
        protected override MemoryTypeID Cm3InformationMemoryBlock
        {
            // GetActiveBLEImage and GetActiveParametersSection read imageInUse and paramsInUse
            // from this block. When the firmware data defines EEPROM_BLE_NVM_Information_E, that
            // block takes its place.
            get { return MemoryTypeID.EEPROM_BleRadioInformation; }
        }

        /// <summary>
        /// Gets the XML file path for the current preprocessor stream
        /// </summary>
        protected override string PreProcessorXmlFilePath
        {
            // Relative path, with a backslash separator as written, to this platform's
            // preprocessor XML.
            get { return @"FFU-Faraday1\Current\Faraday1FFUPreProcessor.xml"; }
        }

        /// <summary>
        /// Gets the name of the CM3 we will be using for the FW Definition
        /// </summary>
        protected override string Cm3Name
        {
            // Also forms the prefix of the FWI segment conditions built in ExtractBLEFilesFromFWI,
            // for example ble-radio-in-use-image: followed by an image number. It must therefore
            // match the Condition text inside the FWI files.
            get { return "ble-radio"; }
        }

        /// <summary>
        /// EEPROM memory block reported as the CM3 EEPROM memory type for this platform.
        /// </summary>
        protected override MemoryTypeID Cm3EepromMemoryType
        {
            get { return MemoryTypeID.EEPROM_Memory16; }
        }

        /// <summary>
        /// Memory block holding the second static structure in the EEPROM - For Faraday1.
        /// </summary>
        protected override MemoryTypeID EepromStaticSection2MemoryType
        {
            get { return MemoryTypeID.EEPROM_SecondGenericHeader; }
        }

        /// <summary>
        /// Memory block holding the first static structure in the EEPROM - For Faraday1.
        /// </summary>
        protected override MemoryTypeID EepromStaticSection1MemoryType
        {
            get { return MemoryTypeID.EEPROM_FirstGenericHeader; }
        }

        /// <summary>
        /// Returns the memoryTypeID for the memory block holding the public key in EEPROM.
        /// </summary>
        protected override MemoryTypeID PublicKeyMemoryType
        {
            get { return MemoryTypeID.EEPROM_PublicKeyMemory; }
        }
        /// <summary>
        /// Gets or sets a dictionary of parameters relating to wireless discovery which were present in the mda blocks and BLE info before
        /// starting the firmware update process.
        /// </summary>
        /// <remarks>
        /// Intended use is to preemptively update the MDAs of the next upgrade's target image post-parameter load and pre-image swap, to
        /// prevent the user from being locked out from the device due to incorrect key hash settings.
        /// </remarks>
        public IReadOnlyDictionary<MemoryTypeID, ParameterStates> WirelessDiscoveryMDAAndBleInformationParameters { get; set; }
        /// <summary>
        /// Runs the firmware upgrade.
        /// </summary>
        /// <param name="thisInstrument">FFU definiton</param> 
        public override void RunPart2(FFUCommDef thisInstrument)
        {
            // ffuCommDef is stored before PerformDownloadToHAPart2 runs because every read, write
            // and active-image query in that path goes through it.
            LogInfoEntry(String.Format(CultureInfo.InvariantCulture, "FFUOrchestrator::RunPart2(): Start"));
            ffuCommDef = thisInstrument;
            PerformDownloadToHAPart2();
            LogInfoEntry("Faraday1FFUOrchestrator::RunPart2(): End");
        }

        /// <summary>
        /// Runs the firmware upgrade.
        /// </summary>
        /// <param name="thisInstrument">FFU definiton</param> 
        public override void RunPart3(FFUCommDef thisInstrument)
        {
            // Same pattern as RunPart2: store the communication definition, then run the DSP32
            // write, which PerformDownloadToHAPart3 permits only while image 1 is running.
            LogInfoEntry(String.Format(CultureInfo.InvariantCulture, "FFUOrchestrator::RunPart3(): Start"));
            ffuCommDef = thisInstrument;
            PerformDownloadToHAPart3();
            LogInfoEntry("Faraday1FFUOrchestrator::RunPart3(): End");
        }


        /// <summary>
        /// This method downloads the ssi encrypted then unencrypted
        /// </summary>
        /// <param name="sourceFW"></param>
        /// <param name="destinationFW"></param>
        /// <remarks>Faraday1 nuances to Tatra5</remarks>
        protected override void PerformDownloadToHA(DateTime powerOnDelayExpiration, string sourceFW, string destinationFW)
        {  
            // Stages run in order, and each is guarded by an upgrade-state flag so that a resumed
            // upgrade skips finished work. The order is AppImageConfirmed (radio image and BLE
            // parameters), then SsiDataImageConfirmed (SSI plus unencrypted images), then
            // NFMIComplete. sourceFW and destinationFW are compared only to decide whether
            // wireless is disabled.
            UpdateDownloadStatus(FFUProgressID.Initializing);
            LogInfoEntry("Faraday1FFUOrchestrator::PerformDownload - Loading Firmware Definitions");                        
            bool verified = true;
            // ei is cast once here and handed to CopyExistingBLEParameterBlock and
            // DownloadSSIForBleAids, which use its Firmware definitions; the cast throws if
            // _hiaInstrument is not an EngineeringInstrument.
            EngineeringInstrument ei = (EngineeringInstrument)_hiaInstrument;
                        
            // Do FittingMDA Check to determine if we are in Encrypted mode
            HAFirmwareUpgradeState haUpgradeStatus = ((IFittingMdaV1)_hiaInstrument.FittingMDA).HAFirmwareUpgradeStatus;
            // Snapshot of whether the radio image stage had already finished, taken before any
            // step of this call can change the state. It feeds only the wireless-disable decision
            // below.
            bool haInAppStatus = _hiaInstrument.DoesCurrentFFUStateInclude(HAFirmwareUpgradeState.AppImageConfirmed);
            // Reference time for the elapsed figures printed to the console after the SSI,
            // firmware and verify stages.
            DateTime waitTimeComplete = DateTime.Now;
            int loopCount = 0;

            // Polls in 500 ms steps until the power-on delay deadline has passed; if the deadline
            // is already in the past the loop body never runs and nothing is logged.
            while (powerOnDelayExpiration.CompareTo(DateTime.Now) > 0)
            {
                // Logged only on the first pass so the wait appears once in the log, not once per
                // 500 ms step.
                if (loopCount == 0)
                {
                    LogDebugEntry($"Faraday1FFUOrchestrator::PerformDownload(SSI) - Waiting for POD to complete - {powerOnDelayExpiration}");
                }
                WaitForADuration(new TimeSpan(days: 0, hours: 0, minutes: 0, seconds: 0, milliseconds: 0500));
               
                // loopCount is compared before it is incremented, so the check after the 62nd wait
                // (about 31 seconds) is the one that throws if the deadline still lies ahead.
                if (loopCount++ > 60)
                {
                    throw new HAFFUException("PowerOnDelay timeout");
                }
            }
            // Read from EEPROM_MDA before anything is written in this call, so the wireless
            // decision below sees the start address the aid had on entry.
            ulong activeAppStartAddress = GetSDAStartAddress();

            // Wireless is disabled only when the link is not through a BLE programmer and the
            // protocol supports RFDisable. Even then it requires that the radio stage is not yet
            // confirmed, that the aid already starts at the application address, or that source
            // and target firmware are the same.
            if (!IsBleProgrammer() && ffuCommDef.FirmwareProtocol.IsValidCommand(InstrumentCommand.RFDisable))
            {
                if (haInAppStatus == false || activeAppStartAddress == _ssiBlocks.AppAddress || sourceFW == destinationFW)
                {
                    // Disable wireless for 5 seconds
                    DateTime expirationTime = DateTime.UtcNow; expirationTime.AddSeconds(5.0);

                    //Wireless disable to allow SD command to succeed
                    ffuCommDef.FirmwareProtocol.EnableWireless(false);
                }
            }               

            // The SSI firmware-definition fragments are appended to ffuCommDef.FirmwareData before
            // the attempts begin, so block names used later resolve; with no FN list nothing is
            // appended.
            if (_ssiBlocks.FN != null)
            {
                foreach (string fn in _ssiBlocks.FN)
                {
                    FirmwareDataBuilder.AppendToFirmwareDefinition(ffuCommDef.FirmwareData, fn, SDKAppSettings.GetProgramDataDataUnitsPath());
                }
            }                

            const int maxSsiRetryCount = 2;
            // Up to three attempts (retryCount 2, 1, 0). An unverified attempt continues to the
            // next one and a verified attempt breaks, while any exception leaves the loop through
            // the catch blocks below.
            for (int retryCount = maxSsiRetryCount; retryCount >= 0; retryCount--)
            {
                // The written-block counter is restarted for each attempt so progress does not
                // accumulate across retries.
                currentBlocksWritten = 0;
                UpdateDownloadStatus(FFUProgressID.DownloadingFirmware);
                try
                {
                    LogInfoEntry("Faraday1FFUOrchestrator::Firmware Download Process - Started");
                    //Read and Write the blocks specified in the pre-processing xml file
                    DateTime startTimeTatraSsi = DateTime.Now;

                    // Perform a DSP Start/Stop, if available, to ensure we observe the correct DSP configuration.
                    if (ffuCommDef.FirmwareProtocol.IsValidCommand(InstrumentCommand.StartDSP))
                    {
                        ffuCommDef.FirmwareProtocol.StartDSP();
                        ffuCommDef.FirmwareProtocol.StopDSP();
                    }

                    // firstRead is true, so the BLE information block is read fresh from the aid;
                    // the result is kept in the field for the image activation that follows the
                    // SSI download.
                    originalActiveImage = GetActiveBLEImage(ffuCommDef, _hiaInstrument, true);
                    
                    if(!_hiaInstrument.DoesCurrentFFUStateInclude(HAFirmwareUpgradeState.AppImageConfirmed))
                    {
                        // Handle the following scenarios:
                        //   The target image is not present in the other image's section, so we copy them over from the FWI file.
                        //   The product as present will not run properly/ transfer its context data properly, and needs the SSI to start running the downloaded image.
                        this.WriteBluetoothBlocksFaradayIntoInactiveSection(originalActiveImage, true);

                        // In advance of the swap, we will read the blocks in use prior to the swap and store their parameters, so that we can apply those changes to
                        // the blocks we are about to activate, causing the current parameters in use to be in-use upon the next image activation.
                        ((IRemoteableFirmwareProtocol)ffuCommDef.FirmwareProtocol).Read(ffuCommDef.InstrumentHandle, ffuCommDef.FirmwareData, MemoryTypeID.EEPROM_BLE_NVM_InformationInUse, true);
                        ((IRemoteableFirmwareProtocol)ffuCommDef.FirmwareProtocol).Read(ffuCommDef.InstrumentHandle, ffuCommDef.FirmwareData, MemoryTypeID.EEPROM_WirelessDiscoveryMDAInUse, true);

                        // We make a copy of the existing nvm parameter page, but we don't want to overwrite the target image's nvm or WSSI config,
                        // so we copy the params in one by one to the image that will be activated.                            
                        CopyExistingBLEParameterBlock(ei);

                        // Activate the params we pulled from the current image on to the new image.
                        ActivateParamBlock(GetOtherBLEImage(originalActiveImage), recoveryParamsSection);
                        // Marked only after the image write, the reads of the in-use blocks, the
                        // parameter copy and the parameter activation have all returned. An
                        // exception in any of them leaves the flag clear, so the next run repeats
                        // the whole stage.
                        UpdateFWUpgradeState(HAFirmwareUpgradeState.AppImageConfirmed);
                    }
                    
                    // This will download the new application image as Saturn & Reno both maintain a recovery/application point
                    if (GetSDAStartAddress() != _ssiBlocks.AppAddress && !_hiaInstrument.DoesCurrentFFUStateInclude(HAFirmwareUpgradeState.SsiDataImageConfirmed))
                    {
                        // Reached only when the aid is not already set to start at the application
                        // address and the SSI stage is not yet confirmed. The start address is
                        // read from the aid again in the condition, after the radio stage may have
                        // run. Progress is zeroed before the SSI blocks are counted.
                        UpdateBlocksWritten(0);
                        bool ssiVerified;
                        // Any exception from choosing the parameter section or from the SSI
                        // download is wrapped as HAFFUFailedSSIVerificationException, which the
                        // outer catch logs and rethrows without using another attempt.
                        try
                        {                                
                            // in case the SSI download is interrupted during parameter activation by a loss of communication after parameter activation, but
                            // before the SSI can be written to file, in which case we don't want to reapply the parameters to the parameter set this time, and
                            // wind up resetting to factory defaults. The ActiveCM3 handle should have been set by WriteBluetoothBlocksFaradayIntoInactiveSection.
                            var wssiNewActiveParameterSet = GetRecoveryRSLParamSection(ffuCommDef, _hiaInstrument, true);

                            // Download the encrpyted SSI blocks only if the SSI section doesn't match
                            ssiVerified = DownloadSSIForBleAids(ei, wssiNewActiveParameterSet);
                        }
                        catch (Exception e)
                        {
                            throw new HAFFUFailedSSIVerificationException("Verify Standalone-SSI Failed", e);
                        }
                            
                        // A download that completes but does not verify is handled like an
                        // exception: it ends the upgrade instead of falling back to the retry
                        // loop.
                        if(!ssiVerified)
                        {
                            throw new HAFFUFailedSSIVerificationException("Verify Standalone-SSI Failed");
                        }
                        // The image that was not running is activated before the originally
                        // running image is deactivated, each through the block lists chosen in
                        // ActivateImage.
                        this.ActivateImage(GetOtherBLEImage(originalActiveImage), true);
                        this.ActivateImage(originalActiveImage, false);
                            
                        //Activate new app
                        ulong writeStartAddress = _ssiBlocks.AppAddress;
                        // Last step of the SSI branch: the start address is pointed at the
                        // application address from the SSI blocks, keeping the upper bits of
                        // EEPROM_MDA word 0 as SetSDAStartAddress does.
                        SetSDAStartAddress(writeStartAddress);
                    }
                    else
                    {
                        // If DataImageConfirmed, we still need the Fw def blocks up to date in case of a firmware def mismatch and need to apply settings
                        // - e.g., second factory populated firmware def which has the wireless discovery in the MDA blocks.
                        LogInfoEntry("Faraday1FFUOrchestrator::PerformDownload - Reading WSSI FWDef blocks, even though skipping WSSI download");
                        // Reads the pair destination blocks and the WSSI parameter blocks from the
                        // aid, each once, so FirmwareData holds their current values even though
                        // no SSI is written in this branch.
                        if (_ssiBlocks.FN != null)
                        {
                            List<string> ssim = new List<string>();
                            // Only the values (destinations) of the Blocks pairs are collected
                            // here, whereas DownloadSSIForBleAids collects both the keys and the
                            // values.
                            foreach (KeyValuePair<string, string> kvp in _ssiBlocks.Blocks)
                            {
                                if (!ssim.Contains(kvp.Value))
                                {
                                    ssim.Add(kvp.Value);
                                }
                            }
                            foreach (Tatra3FFUOrchestrator.WSSIParameter wssiParam in _ssiBlocks.Parameters)
                            {
                                if (!ssim.Contains(wssiParam.MemoryBlock))
                                {
                                    ssim.Add(wssiParam.MemoryBlock);
                                }
                            }
                            foreach (String memoryTypeString in ssim)
                            {
                                MemoryTypeID memoryTypeID = (MemoryTypeID)MemoryTypeIDStrings.Instance.StringToEnumMap[memoryTypeString];
                                ((IRemoteableFirmwareProtocol)ffuCommDef.FirmwareProtocol).Read(ffuCommDef.InstrumentHandle, ffuCommDef.FirmwareData, memoryTypeID, true);
                            }
                        }
                    }
                    
                    DateTime endTimeTatraSsi = DateTime.Now;
                    Console.WriteLine(String.Format(CultureInfo.InvariantCulture, "TatraSSI Download Time - Duration = {0}, Elapsed = {1}", endTimeTatraSsi - waitTimeComplete, endTimeTatraSsi - waitTimeComplete));
                       

                    // The parameter, UE and application file blocks are all uploaded even if an
                    // earlier one fails, because their results are combined with &= rather than
                    // stopping at the first false.
                    if (!_hiaInstrument.DoesCurrentFFUStateInclude(HAFirmwareUpgradeState.SsiDataImageConfirmed))
                    {
                        // download unencrypted images
                        verified = UploadUnencryptedFirmwareImage(_paramFileBlocks, MemoryTypeID.EEPROM);
                        verified &= UploadUnencryptedFirmwareImage(_ueFileBlocks, MemoryTypeID.EEPROM);
                        verified &= UploadUnencryptedFirmwareImage(_appFileBlocks, MemoryTypeID.EEPROM);

                        // change force_byte to activate new firmware
                        WriteForceByte(bytesToSet);

                        // Get into known state with valid parameters & blocks
                        CopyParametersAndBlocksToEeprom();

                        // The SSI state flag is recorded only when all three uploads verified; the
                        // force byte write and the EEPROM copy above have run either way.
                        if (verified)
                        {
                            UpdateFWUpgradeState(HAFirmwareUpgradeState.SsiDataImageConfirmed);
                        }
                    }
                    DateTime firmwareLoadedTime = DateTime.Now;
                    LogInfoEntry(String.Format(CultureInfo.InvariantCulture, "Faraday1FFUOrchestrator::Firmware Download Duration = {0}", firmwareLoadedTime - endTimeTatraSsi));
                    Console.WriteLine(String.Format(CultureInfo.InvariantCulture, "Encrypted Firmware Download Time - Duration = {0}, Elapsed = {1}", firmwareLoadedTime - endTimeTatraSsi, firmwareLoadedTime - waitTimeComplete));
                       

                    // The NFMI image goes to FlashSmallBlock. NFMIComplete is recorded after the
                    // upload whatever its result, and the result only feeds verified.
                    if (!_hiaInstrument.DoesCurrentFFUStateInclude(HAFirmwareUpgradeState.NFMIComplete))
                    {
                        verified &= UploadUnencryptedFirmwareImage(NFMIImageFileBlocks, MemoryTypeID.FlashSmallBlock);
                        DateTime verifyTimeStopWatch = DateTime.Now;

                        Console.WriteLine(String.Format(CultureInfo.InvariantCulture, "Verify Time - Duration = {0}, Elapsed = {1}", verifyTimeStopWatch - firmwareLoadedTime, verifyTimeStopWatch - waitTimeComplete));

                        UpdateFWUpgradeState(HAFirmwareUpgradeState.NFMIComplete);
                    }

                    // An unverified attempt logs and moves to the next attempt; stages whose flags
                    // were already recorded are skipped on that pass.
                    if (!verified)
                    {
                        LogInfoEntry("Faraday1FFUOrchestrator::PerformDownloadToHA() - Failed Download, retrying...");
                        continue;
                    }
                    break;
                }
                catch (HAFFUFailedSSIVerificationException e)
                {
                    // SSI verification failures, both ProtocolException types and
                    // HAFFUCommException are logged and rethrown unchanged, so they end the
                    // upgrade without another attempt.
                    LogInfoEntry("Faraday1FFUOrchestrator::SSI failed to download", e);
                    throw;
                }
                catch (Zenrovio.Hia.Audiology.Communications.ProtocolException e)
                {
                    LogInfoEntry("Faraday1FFUOrchestrator::HA FFU communication protocol failure", e);
                    throw;
                }
                catch (Zenrovio.Hia.HardwareProgrammer.ProtocolException e)
                {
                    LogInfoEntry("Faraday1FFUOrchestrator::HA FFU programmer protocol failure", e);
                    throw;
                }
                catch (HAFFUCommException e)
                {
                    LogInfoEntry("Faraday1FFUOrchestrator::HA FFU failed downloading the images", e);
                    throw;
                }
                catch (Exception exc)
                {
                    // Any other exception is wrapped in HAFFUCommException, keeping the original
                    // as the inner exception.
                    throw new HAFFUCommException("Faraday1FFUOrchestrator:PerformDownloadToHA()", exc);
                }

            }

            // Reached when the loop exits by break or by running out of attempts. verified can be
            // false only in the second case, and it then becomes HAFFUFailedException.
            if (!verified)
            {
                LogInfoEntry("Faraday1FFUOrchestrator:: HA FFU failed to correctly download the images");
                throw new HAFFUFailedException("Unable to upgrade firmware");
            }
            LogDebugEntry(String.Format(CultureInfo.InvariantCulture, "Faraday1FFUOrchestrator::Firmware Download - Completed"));
            return;
        }

        /// <summary>
        /// Writes the SSI for the radio in stages. It reads every block the SSI touches, applies
        /// PreDownloadParameterXML values, then writes and verifies the parameter file blocks. Next
        /// it copies each source block into its destination with defaults, WSSI overrides and MDA
        /// address fixes. It then writes the application file blocks with up to three attempts,
        /// writes the force bytes, and applies the post-download calculated parameters. Returns
        /// true only if the parameter and application file blocks verified.
        /// </summary>
        protected bool DownloadSSIForBleAids(EngineeringInstrument ei, ActiveCM3? wssiNewActiveParameterSet = null)
        {
            LogInfoEntry("Tatra3FFUOrchestrator::DownloadSSI() - ###Start");
            bool verified = true;

            const int maxSsiRetryCount = 2;
            // Progress count at entry, so a failed application-block attempt can roll the counter
            // back to this value before the next attempt.
            int baseCurrentBlocksWritten = currentBlocksWritten;

            // Without an FN list the whole read, copy and parameter-file stage is skipped, and
            // only the application blocks, force bytes and post-download step run.
            if (_ssiBlocks.FN != null)
            {
                #region Build a list of memory blocks to read that will either be downloaded, or will have a value propagated from them.
                // Collects both sides of every copy pair, the WSSI parameter blocks, the
                // pre-download parameter blocks and the post-download calculated blocks, each name
                // once. All of them are read from the aid before any value is changed.
                List<string> fwDefReadMemoryBlocks = new List<string>();
                foreach (KeyValuePair<string, string> kvp in _ssiBlocks.Blocks)
                {
                    if (!fwDefReadMemoryBlocks.Contains(kvp.Key))
                    {
                        fwDefReadMemoryBlocks.Add(kvp.Key);
                    }
                    if (!fwDefReadMemoryBlocks.Contains(kvp.Value))
                    {
                        fwDefReadMemoryBlocks.Add(kvp.Value);
                    }
                }
                foreach (Tatra3FFUOrchestrator.WSSIParameter wssiParam in _ssiBlocks.Parameters)
                {
                    if (!fwDefReadMemoryBlocks.Contains(wssiParam.MemoryBlock))
                    {
                        fwDefReadMemoryBlocks.Add(wssiParam.MemoryBlock);
                    }
                }
                if (_ssiBlocks.PreDownloadParameterXML != null)
                {
                    foreach (XmlNode node in _ssiBlocks.PreDownloadParameterXML.SelectNodes("Parameter"))
                    {
                        // A Parameter node without a Block attribute makes the indexer return
                        // null, and reading Value then throws.
                        string blockName = node.Attributes["Block"].Value;
                        if (blockName != null)
                        {
                            if (String.Compare(blockName, "EEPROM_MemoryALL", ignoreCase: true, System.Globalization.CultureInfo.InvariantCulture) == 0)
                            {
                                foreach (IMemory memory in _hiaInstrument.GetAllMemories())
                                {
                                    // EEPROM_MemoryALL expands to one name per instrument memory,
                                    // built from the zero-based MemoryIndex plus one; the memory
                                    // with index 0 gives EEPROM_Memory1.
                                    string memoryName = "EEPROM_Memory" + Convert.ToInt16((memory.MemoryIndex + 1), System.Globalization.CultureInfo.InvariantCulture);
                                    if (!fwDefReadMemoryBlocks.Contains(memoryName))
                                    {
                                        fwDefReadMemoryBlocks.Add(memoryName);
                                    }
                                }
                            }
                            else
                            {
                                if (!fwDefReadMemoryBlocks.Contains(blockName))
                                {
                                    fwDefReadMemoryBlocks.Add(blockName);
                                }
                            }
                        }
                    }
                }
                if (_ssiBlocks.PostDownloadParameterXML != null)
                {
                    foreach (XmlNode node in _ssiBlocks.PostDownloadParameterXML.SelectNodes("ParameterCalculate"))
                    {
                        string blockName = node.Attributes["Block"].Value;
                        if (blockName != null && !fwDefReadMemoryBlocks.Contains(blockName))
                        {
                            fwDefReadMemoryBlocks.Add(blockName);
                        }
                    }
                }
                // Every collected name must map to a MemoryTypeID; an unknown name aborts the
                // whole download with an exception rather than skipping that block.
                foreach (String memoryTypeString in fwDefReadMemoryBlocks)
                {
                    if (MemoryTypeIDStrings.Instance.StringToEnumMap.Contains(memoryTypeString))
                    {
                        MemoryTypeID memoryTypeID = (MemoryTypeID)MemoryTypeIDStrings.Instance.StringToEnumMap[memoryTypeString];
                        ((IRemoteableFirmwareProtocol)ffuCommDef.FirmwareProtocol).Read(ffuCommDef.InstrumentHandle, ffuCommDef.FirmwareData, memoryTypeID, true);
                    }
                    else
                    {
                        throw new Exception("Tatra3FFU: block MemoryType doesn't have a memoryTypeID");
                    }
                }
                #endregion

                // perform any param copies defined within ssi
                List<MemoryTypeID> memoryBlkToUpdate = new List<MemoryTypeID>();

                // memoryBlkToUpdate lists destination blocks whose parameters should keep their
                // read values instead of being reset to defaults in the copy step. It is filled
                // from BlocksUpdated and then from each destination after its first write.
                if (_ssiBlocks.PreDownloadParameterXML != null)
                {
                    // Pre-download values are gathered first and written afterwards, with one
                    // block write per gathered entry.
                    List<HIAParameterStateExtended> preDownloadWriteParameterList = new List<HIAParameterStateExtended>();
                    foreach (XmlNode node in _ssiBlocks.PreDownloadParameterXML.SelectNodes("Parameter"))
                    {
                        int chanIndexMin = 0;
                        int chanIndexMax = 0;
                        int chanIndex = 0;

                        ParamIdentifier paramIdentifier;
                        string paramToWrite = node.Attributes["Name"].Value;
                        try
                        {
                            // A Name that is not a ParamIdentifier is logged and its node skipped,
                            // while malformed Chan or value text throws out of the method.
                            paramIdentifier = (ParamIdentifier)Enum.Parse(typeof(ParamIdentifier), paramToWrite);
                        }
                        catch (Exception e)
                        {
                            LogInfoEntry($"Tatra3FFUOrchestrator::DownloadSSI() - Caught {e.Message} trying to parse a parameter identifier, {paramToWrite}");
                            continue;
                        }
                        string channelIndex = node.Attributes["Chan"].Value;
                        double value = Convert.ToDouble(node.InnerXml, System.Globalization.CultureInfo.InvariantCulture);
                        // Chan is either a single index such as 3, or an inclusive range such as
                        // 2-5, which sets chanIndexMin 2 and chanIndexMax 5. The value is the
                        // node's inner text parsed with the invariant culture.
                        string[] indexes = channelIndex.Split('-');
                        if (indexes.Length == 1)
                        {
                            chanIndex = int.Parse(indexes[0], System.Globalization.CultureInfo.InvariantCulture);
                        }
                        else
                        {
                            chanIndexMin = int.Parse(indexes[0], System.Globalization.CultureInfo.InvariantCulture);
                            chanIndexMax = int.Parse(indexes[1], System.Globalization.CultureInfo.InvariantCulture);
                        }

                        string blockAffected = node.Attributes["Block"].Value;
                        // Blocks whose names contain _Indicator_ get updateIndicator false. The
                        // flag is passed by the range forms and the named-block single form; the
                        // EEPROM_MemoryALL single and all-channel forms use the four-argument
                        // constructor.
                        bool updateIndicator = !blockAffected.Contains("_Indicator_");

                        // EEPROM_MemoryALL writes the value into EEPROM_Memory1 through
                        // EEPROM_MemoryN, where N is Memories.Count, but only where the parameter
                        // exists on that channel in the firmware data.
                        if (blockAffected.ToLower(System.Globalization.CultureInfo.InvariantCulture) == "eeprom_memoryall")
                        {
                            for (int i = 1; i <= _hiaInstrument.Memories.Count; i++)
                            {
                                // With chanIndex -1 every channel of memory i is tried.
                                if (chanIndex == -1)
                                {
                                    for (int ch = 0; ch < _hiaInstrument.Memories[i - 1].Channels.Count; ch++)
                                    {
                                        if (ffuCommDef.FirmwareData.ParamExists((MemoryTypeID)Enum.Parse(typeof(MemoryTypeID), "EEPROM_Memory" + i), paramIdentifier, ch))
                                        {
                                            preDownloadWriteParameterList.Add(new HIAParameterStateExtended("EEPROM_Memory" + i, paramIdentifier, ch, value));
                                        }
                                    }
                                }
                                else
                                {
                                    // chanIndexMax 0 means no range upper bound was taken, so the
                                    // single chanIndex is used; a range whose upper end is 0 falls
                                    // through to chanIndex, which is still 0 in that case.
                                    if (chanIndexMax != 0)
                                    {
                                        for (int ch = chanIndexMin; ch <= chanIndexMax; ch++)
                                        {
                                            if (ffuCommDef.FirmwareData.ParamExists((MemoryTypeID)Enum.Parse(typeof(MemoryTypeID), "EEPROM_Memory" + i), paramIdentifier, ch))
                                            {
                                                preDownloadWriteParameterList.Add(new HIAParameterStateExtended("EEPROM_Memory" + i, paramIdentifier, ch, value, updateIndicator));
                                            }
                                        }
                                    }
                                    else if (ffuCommDef.FirmwareData.ParamExists((MemoryTypeID)Enum.Parse(typeof(MemoryTypeID), "EEPROM_Memory" + i), paramIdentifier, chanIndex))
                                    {
                                        preDownloadWriteParameterList.Add(new HIAParameterStateExtended("EEPROM_Memory" + i, paramIdentifier, chanIndex, value));
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Named blocks follow the same range-or-single rule, with the name
                            // parsed directly as a MemoryTypeID.
                            if (chanIndexMax != 0)
                            {
                                for (int ch = chanIndexMin; ch <= chanIndexMax; ch++)
                                {
                                    if (ffuCommDef.FirmwareData.ParamExists((MemoryTypeID)Enum.Parse(typeof(MemoryTypeID), blockAffected), paramIdentifier, ch))
                                    {
                                        preDownloadWriteParameterList.Add(new HIAParameterStateExtended(blockAffected, paramIdentifier, ch, value, updateIndicator));
                                    }
                                }
                            }
                            else if (ffuCommDef.FirmwareData.ParamExists((MemoryTypeID)Enum.Parse(typeof(MemoryTypeID), blockAffected), paramIdentifier, chanIndex))
                            {
                                preDownloadWriteParameterList.Add(new HIAParameterStateExtended(blockAffected, paramIdentifier, chanIndex, value, updateIndicator));
                            }
                        }
                    }
                    // Each entry updates the in-memory value and immediately writes its whole
                    // block, so a block listed for several parameters is written once per entry.
                    foreach (HIAParameterStateExtended preWrite in preDownloadWriteParameterList)
                    {
                        ffuCommDef.FirmwareData.SetParamValue(preWrite.MemoryBlock, preWrite.ParameterState.ParamIdentifier,
                            preWrite.ParameterState.ChannelIndex, preWrite.ParameterState.Value);
                        ((IRemoteableFirmwareProtocol)ffuCommDef.FirmwareProtocol).Write(ffuCommDef.InstrumentHandle, ffuCommDef.FirmwareData,
                            preWrite.MemoryBlock, true, true, false);
                        LogInfoEntry(string.Format(CultureInfo.InvariantCulture, "Tatra3FFUOrchestrator::DownloadSSI() - PreProcessingParameters() - Setting - Block:{0}, Parameter:{1}, Chan:{2}, Data:{3}", preWrite.MemoryBlock, preWrite.ParameterState.ParamIdentifier,
                            preWrite.ParameterState.ChannelIndex, preWrite.ParameterState.Value));
                    }
                }

                // Parameter file blocks are written to EEPROM in order, and verification stops at
                // the first failure; that result is carried into every application-block attempt
                // below.
                foreach (FileBlock fileBlock in _ssiBlocks.ParamFileBlocks)
                {
                    UploadFileBlocks(fileBlock, MemoryTypeID.EEPROM);
                    verified &= VerifyWriteSuccess(fileBlock, MemoryTypeID.EEPROM);
                    if (!verified)
                    {
                        break;
                    }
                }

                // Blocks named in BlocksUpdated are treated as already current, so destination
                // parameters that the source lacks keep their read values instead of defaults.
                foreach (string memoryType in _ssiBlocks.BlocksUpdated)
                {
                    MemoryTypeID type = (MemoryTypeID)MemoryTypeIDStrings.Instance.StringToEnumMap[memoryType];
                    if (!memoryBlkToUpdate.Contains(type))
                    {
                        memoryBlkToUpdate.Add(type);
                    }
                }

                // For each source-to-destination pair the destination is rebuilt in FirmwareData,
                // written to the aid and read back.
                foreach (KeyValuePair<string, string> kvp in _ssiBlocks.Blocks)
                {
                    MemoryTypeID copyFromBlock = (MemoryTypeID)MemoryTypeIDStrings.Instance.StringToEnumMap[kvp.Key];
                    MemoryTypeID copyToBlock = (MemoryTypeID)MemoryTypeIDStrings.Instance.StringToEnumMap[kvp.Value];

                    // Only writable destination parameters are touched. Each is copied from the
                    // source when the source defines the same identifier and channel, and
                    // otherwise set to its definition Default unless the destination is already in
                    // memoryBlkToUpdate. So a parameter missing from the source is defaulted on
                    // the first write of that destination, and kept by any later pair writing the
                    // same destination.
                    foreach (IParamDefinition paramDef in ffuCommDef.FirmwareData.GetParameterCollection(copyToBlock).ParameterDefinitionList)
                    {
                        if (!ffuCommDef.FirmwareData.GetParamDefinition(copyToBlock, paramDef.ParameterIdentifier, (int)paramDef.Channel).ReadOnly)
                        {
                            if (ffuCommDef.FirmwareData.ParamExists(copyFromBlock, paramDef.ParameterIdentifier, (int)paramDef.Channel))
                            {
                                double copiedValue = ffuCommDef.FirmwareData.ParameterValues.GetParamValue(copyFromBlock, paramDef.ParameterIdentifier, (int)paramDef.Channel);
                                ffuCommDef.FirmwareData.ParameterValues.SetParamValue(copyToBlock, paramDef.ParameterIdentifier, (int)paramDef.Channel, copiedValue);
                            }
                            else if (!memoryBlkToUpdate.Contains(copyToBlock))
                            {
                                ffuCommDef.FirmwareData.ParameterValues.SetParamValue(copyToBlock, paramDef.ParameterIdentifier, (int)paramDef.Channel, paramDef.Default);
                            }
                        }
                    }

                    // WSSI parameters whose MemoryBlock equals the pair's source name are applied
                    // after the copy, so they override both copied and default values; Chan and
                    // Value are parsed as invariant-culture numbers.
                    foreach (Tatra3FFUOrchestrator.WSSIParameter wssiParam in _ssiBlocks.Parameters)
                    {
                        if (kvp.Key == wssiParam.MemoryBlock)
                        {
                            // The name is mapped through ParamIdentifierStrings, so a WSSI name
                            // missing from that map throws here.
                            int chanNo = Convert.ToInt32(wssiParam.Chan, System.Globalization.CultureInfo.InvariantCulture);
                            double paramValue = Convert.ToDouble(wssiParam.Value, System.Globalization.CultureInfo.InvariantCulture);

                            ParamIdentifier paramName = (ParamIdentifier)ParamIdentifierStrings.Instance.StringToEnumMap[wssiParam.Name];
                            ffuCommDef.FirmwareData.ParameterValues.SetParamValue(copyToBlock, paramName, chanNo, paramValue);
                        }
                    }

                    // intercept specific parameters specific to the Reno product...  BLE settings.
                    if ((copyToBlock == MemoryTypeID.EEPROM_BLE_NVM_Information) && wssiNewActiveParameterSet.HasValue)
                    {
                        // With the new active parameter set Image1, the MDA to update is MDA_2,
                        // the other is MDA_1, and addresses come from BLE_NVM_Information_1. Any
                        // other value flips the roles to MDA_1, MDA_2 and BLE_NVM_Information_2.
                        MemoryTypeID mdaTypeToUpdate =
                            wssiNewActiveParameterSet.Value == ActiveCM3.Image1 ?
                                MemoryTypeID.EEPROM_WirelessDiscoveryMDA_2 :
                                MemoryTypeID.EEPROM_WirelessDiscoveryMDA_1;

                        MemoryTypeID andNotMdaTypeToUpdate =
                            wssiNewActiveParameterSet.Value == ActiveCM3.Image1 ?
                                MemoryTypeID.EEPROM_WirelessDiscoveryMDA_1 :
                                MemoryTypeID.EEPROM_WirelessDiscoveryMDA_2;

                        MemoryTypeID ParamsSection =
                            wssiNewActiveParameterSet.Value == ActiveCM3.Image1 ?
                                MemoryTypeID.EEPROM_BLE_NVM_Information_1 :
                                MemoryTypeID.EEPROM_BLE_NVM_Information_2;

                        // Parameter definitions, with their block offsets, come from ei.Firmware,
                        // while the values changed below live in ffuCommDef.FirmwareData.
                        ParameterCollection ssiWritePClnBase = ei.Firmware.GetParameterDefinitionCollection(MemoryTypeID.EEPROM_WirelessDiscoveryMDA);
                        var ssiBleNvmInfoPClnBase = ei.Firmware.GetParameterDefinitionCollection(MemoryTypeID.EEPROM_BLE_NVM_Information);
                        var activeMdaPClnBase = ei.Firmware.GetParameterDefinitionCollection(mdaTypeToUpdate);
                        var inactiveMdaPClnBase = ei.Firmware.GetParameterDefinitionCollection(andNotMdaTypeToUpdate);
                        var baseAddressMdaPClnBase = ei.Firmware.GetParameterDefinitionCollection(ParamsSection);

                        // Each lookup takes channel 0 of WirelessDiscoveryBlockAddress and yields
                        // null when the collection lacks it.
                        var ssiMdaAddressDef = activeMdaPClnBase.FirstOrDefault(pdef => pdef.ParameterIdentifier == ParamIdentifier.WirelessDiscoveryBlockAddress && pdef.Channel == 0);
                        var activeMdaAddressDef = inactiveMdaPClnBase.FirstOrDefault(pdef => pdef.ParameterIdentifier == ParamIdentifier.WirelessDiscoveryBlockAddress && pdef.Channel == 0);
                        var toBeActiveMdaAddressDef = baseAddressMdaPClnBase.FirstOrDefault(pdef => pdef.ParameterIdentifier == ParamIdentifier.WirelessDiscoveryBlockAddress && pdef.Channel == 0);
                        // The address fix-up runs only when both the MDA being updated and the
                        // address section define the start-address parameter at different
                        // BlockAddressPlusOffset values; otherwise the BLE NVM information block
                        // is written as copied.
                        if (ssiMdaAddressDef != null && toBeActiveMdaAddressDef != null && toBeActiveMdaAddressDef.BlockAddressPlusOffset != ssiMdaAddressDef.BlockAddressPlusOffset)
                        {
                            var ssiMdaAddressActiveBlockDef = activeMdaPClnBase.FirstOrDefault(pdef => pdef.ParameterIdentifier == ParamIdentifier.WirelessDiscoveryBlockEndAddress
                                && pdef.Channel == 0);
                            var ssiMdaAddressInactiveBlockDef = inactiveMdaPClnBase.FirstOrDefault(pdef => pdef.ParameterIdentifier == ParamIdentifier.WirelessDiscoveryBlockEndAddress
                                && pdef.Channel == 0);
                            var ssiMdaFirmwareIndex = baseAddressMdaPClnBase.FirstOrDefault(pdef => pdef.ParameterIdentifier == ParamIdentifier.WirelessDiscoveryBlockEndAddress
                                && pdef.Channel == 0);

                            int? ssiMdaAddressActiveImageChannel = null;
                            int? ssiMdaAddressInactiveImageChannel = null;
                            MemoryBlockDefinition activeMdaBlockDef = ei.Firmware.MemoryBlocks.Find(mdaTypeToUpdate);
                            MemoryBlockDefinition inactiveMdaBlockDef = ei.Firmware.MemoryBlocks.Find(andNotMdaTypeToUpdate);
                            MemoryBlockDefinition paramsSectionBlockDef = ei.Firmware.MemoryBlocks.Find(ParamsSection);
                            if (ssiMdaAddressActiveBlockDef != null && ssiMdaAddressDef != null)
                            {
                                // A word offset becomes an instrument byte address as the offset
                                // times bytes per word plus the block's base address. For example,
                                // offset 0x10 in a 32-bit block based at 0x1000 gives 0x1000 +
                                // 0x10 * 4 = 0x1040. The start and end parameters of both MDAs are
                                // converted this way.
                                long activeMdaAddressActualBase = ((long)ssiMdaAddressDef.BlockAddressPlusOffset) * (activeMdaBlockDef.BitsPerWord / 8) + activeMdaBlockDef.BaseInstrumentAddress;
                                long inactiveMdaAddressActualBase = ((long)activeMdaAddressDef.BlockAddressPlusOffset) * (inactiveMdaBlockDef.BitsPerWord / 8) + inactiveMdaBlockDef.BaseInstrumentAddress;

                                long activeMdaAddressActualEnd = ((long)ssiMdaAddressActiveBlockDef.BlockAddressPlusOffset) * (activeMdaBlockDef.BitsPerWord / 8) + activeMdaBlockDef.BaseInstrumentAddress;
                                long inactiveMdaAddressActualEnd = ((long)ssiMdaAddressInactiveBlockDef.BlockAddressPlusOffset) * (inactiveMdaBlockDef.BitsPerWord / 8) + inactiveMdaBlockDef.BaseInstrumentAddress;

                                // Scans the DiscoveryDataAddress parameters of the generic MDA
                                // definition and checks their values in the BLE NVM information
                                // block. A channel holding either MDA start address is taken as
                                // the active-image channel, and one holding either end address as
                                // the inactive-image channel. The scan stops once both are found.
                                foreach (ParamDefinition paramDef in ssiWritePClnBase.Where(pdef => pdef.ParameterName.Contains("DiscoveryDataAddress")))
                                {
                                    var data = ffuCommDef.FirmwareData.ParameterValues.GetParamValue(MemoryTypeID.EEPROM_BLE_NVM_Information, paramDef.ParameterIdentifier, (int)paramDef.Channel);
                                    if (data == inactiveMdaAddressActualBase || data == activeMdaAddressActualBase)
                                    {
                                        ssiMdaAddressActiveImageChannel = (int)paramDef.Channel;
                                    }
                                    else if (data == activeMdaAddressActualEnd || data == inactiveMdaAddressActualEnd)
                                    {
                                        ssiMdaAddressInactiveImageChannel = (int)paramDef.Channel;
                                    }

                                    if (ssiMdaAddressActiveImageChannel != null && ssiMdaAddressInactiveImageChannel != null)
                                    {
                                        break; // found the parameter channels we need.
                                    }
                                }
                            }

                            // Stay 0 unless the active-image channel was found and the address
                            // section defines the start address.
                            uint mdaToWriteStartMda = 0;
                            int mdaToWriteStartMdaLength = 0;

                            if (ssiMdaAddressActiveImageChannel != null)
                            {
                                if (toBeActiveMdaAddressDef != null)
                                {
                                    // Byte address of the address section's MDA entry, computed
                                    // with that section's own word size and base; the length is
                                    // the number of WirelessDiscoveryBlockAddress channels the
                                    // section defines.
                                    mdaToWriteStartMda = (uint)(((long)toBeActiveMdaAddressDef.BlockAddressPlusOffset) * (paramsSectionBlockDef.BitsPerWord / 8)) + paramsSectionBlockDef.BaseInstrumentAddress;
                                    mdaToWriteStartMdaLength = baseAddressMdaPClnBase.Count(pdef => pdef.ParameterIdentifier == ParamIdentifier.WirelessDiscoveryBlockAddress);
                                }

                                // Both channels that were found receive the same start address and
                                // length; if only the inactive-image channel was found, it
                                // receives the initial values 0 and 0.
                                ffuCommDef.FirmwareData.ParameterValues.SetParamValue(MemoryTypeID.EEPROM_BLE_NVM_Information, ParamIdentifier.dataAddrMemPageDiscoveryDataBlock,
                                    (int)ssiMdaAddressActiveImageChannel,
                                    mdaToWriteStartMda);
                                ffuCommDef.FirmwareData.ParameterValues.SetParamValue(MemoryTypeID.EEPROM_BLE_NVM_Information, ParamIdentifier.dataAddrMemPageIndexLength,
                                    (int)ssiMdaAddressActiveImageChannel,
                                    mdaToWriteStartMdaLength);
                            }

                            if (ssiMdaAddressInactiveImageChannel != null)
                            {
                                ffuCommDef.FirmwareData.ParameterValues.SetParamValue(MemoryTypeID.EEPROM_BLE_NVM_Information, ParamIdentifier.dataAddrMemPageDiscoveryDataBlock,
                                    (int)ssiMdaAddressInactiveImageChannel,
                                    mdaToWriteStartMda);
                                ffuCommDef.FirmwareData.ParameterValues.SetParamValue(MemoryTypeID.EEPROM_BLE_NVM_Information, ParamIdentifier.dataAddrMemPageIndexLength,
                                    (int)ssiMdaAddressInactiveImageChannel,
                                    mdaToWriteStartMdaLength);
                            }
                        }
                    }
                    ((IRemoteableFirmwareProtocol)ffuCommDef.FirmwareProtocol).Write(ffuCommDef.InstrumentHandle,
                        ffuCommDef.FirmwareData, copyToBlock, true, true, true);
                    ((IRemoteableFirmwareProtocol)ffuCommDef.FirmwareProtocol).Read(ffuCommDef.InstrumentHandle,
                        ffuCommDef.FirmwareData, copyToBlock, false);
                    // Listed after its first write, so later pairs with the same destination keep
                    // its values instead of resetting them to defaults.
                    memoryBlkToUpdate.Add(copyToBlock);
                }
            }

            // Result of the parameter file blocks, restored at the start of each application
            // attempt. One attempt's failure therefore does not leak into the next, while a
            // parameter failure still fails every attempt.
            bool paramFileBlocksVerified = verified;
            // Up to three attempts to write and verify the application file blocks; each attempt
            // stops at its first failed block.
            for (int retryCount = maxSsiRetryCount;
                retryCount >= 0;
                retryCount--)
            {
                verified = paramFileBlocksVerified;
                foreach (FileBlock fileBlock in _ssiBlocks.AppFileBlocks)
                {
                    UploadFileBlocks(fileBlock, MemoryTypeID.EEPROM);
                    verified &= VerifyWriteSuccess(fileBlock, MemoryTypeID.EEPROM);
                    if (verified == false)
                    {
                        break;
                    }
                }

                if (verified)
                {
                    break;
                }
                // Progress is rolled back to the entry count after a failed attempt; for example,
                // entry 10 and current 25 gives UpdateBlocksWritten(-15).
                UpdateBlocksWritten(-(currentBlocksWritten - baseCurrentBlocksWritten));
            }

            // The SSI force bytes are written after the application attempts whether or not they
            // verified.
            WriteForceByte(_ssiBlocks.bytesToSet);

            if (verified)
            {
                #region Recalc any Post Parameters calculations in-host that can't be calculated in-ha after a download
                // Runs only after a verified download. Each ParameterCalculate node is evaluated
                // by ParseXMLcalculateNode and stored at its block and channel, and that block is
                // written to the aid. Chan is parsed as ushort, so a negative channel throws.
                if (_ssiBlocks.PostDownloadParameterXML != null)
                {
                    foreach (XmlNode node in _ssiBlocks.PostDownloadParameterXML.SelectNodes("ParameterCalculate"))
                    {
                        double calculatedValue = ParseXMLcalculateNode(node);

                        ParamIdentifier paramName = (ParamIdentifier)Enum.Parse(typeof(ParamIdentifier), node.Attributes["Name"].Value);
                        int chanIndex = ushort.Parse(node.Attributes["Chan"].Value, System.Globalization.CultureInfo.InvariantCulture);
                        MemoryTypeID blkNum = (MemoryTypeID)MemoryTypeIDStrings.Instance.StringToEnumMap[node.Attributes["Block"].Value];
                        string adRule = node.Attributes["AD"].Value;

                        ffuCommDef.FirmwareData.ParameterValues.SetParamValue(blkNum, paramName, chanIndex, calculatedValue);
                        ((IRemoteableFirmwareProtocol)ffuCommDef.FirmwareProtocol).Write(ffuCommDef.InstrumentHandle, ffuCommDef.FirmwareData, blkNum, true, true, false);
                    }
                }
                #endregion Recalc any Post Parameters calculations in-host that can't be calculated in-ha after a download
            }

            LogInfoEntry("Tatra3FFUOrchestrator::DownloadSSI() - ###End - verified = " + verified);

            return verified;
        }

        /// <summary>
        /// Performs a firmware (and parameter) download to the hearing aid.  When this step is complete, the appSDA remains in an unactivated
        /// state (the product remains in its recovery system), and the new program image will be in an inactive (other) image location.
        /// </summary>
        /// <remarks>
        /// Note that this method does not complete the firmware update; a separate method to activate the new image
        /// is intended to be used in tandem with this method.
        /// </remarks>
        protected virtual void PerformDownloadToHAPart2()
        {
            // Initialize the aid to allow image download.
            if (!_hiaInstrument.DoesCurrentFFUStateInclude(HAFirmwareUpgradeState.RadioPart2Complete))
            {
                // Skipped entirely once RadioPart2Complete is recorded. When image 1 is already
                // running, only the start address is changed. Otherwise the target image is
                // written into the section not in use and the saved wireless discovery data
                // applied. The target parameter block is then activated, image 1 activated and
                // image 2 deactivated. In every case that passes the guard, the start address is
                // finally set to the bootloader address.
                LogInfoEntry(string.Format(CultureInfo.InvariantCulture, "Faraday1FFUOrchestrator::PerformDownloadToHAPart2 - Started"));
                UpdateDownloadStatus(FFUProgressID.DownloadingFirmwarePart2);

                // Get the product's active image and the recovery parameter section.
                ActiveCM3 imageInUse = GetActiveBLEImage(ffuCommDef, _hiaInstrument, true);
                // Recovery parameter section; its opposite, from GetOtherParametersSection, is
                // where the target's parameters are activated below.
                ActiveCM3 recoveryImageSection = GetRecoveryRSLParamSection(ffuCommDef, _hiaInstrument, true);

                if (imageInUse != ActiveCM3.Image1)
                {
                    WriteBluetoothBlocksFaradayIntoInactiveSection(imageInUse, true);

                    try
                    {
                        // A failure to pre-apply the saved wireless discovery data is logged and
                        // does not stop the image switch that follows.
                        UpdateWirelessDiscoveryMDAInPreparationForSwitchToTargetImage(recoveryImageSection);
                    }
                    catch (Exception e)
                    {
                        LogErrorEntry(String.Format(CultureInfo.InvariantCulture, "Faraday1FFUOrchestrator::PerformDownloadToHAPart2 - Failed to preemptively update the target image's wireless discovery data."), e);
                    }

                    // Load the target parameter set & activate the image (2-step load & set active flag).
                    ActivateParamBlock(GetOtherBLEImage(imageInUse), GetOtherParametersSection(recoveryImageSection));
                    // Image 1 is activated before image 2 is deactivated, the same
                    // activate-then-deactivate order used after the SSI download.
                    ActivateImage(ActiveCM3.Image1, true);
                    ActivateImage(ActiveCM3.Image2, false);
                }

                // Set the SDA to forcibly boot into the MD/Recovery system.
                SetSDAStartAddress(_bootloaderAddress);
                LogDebugEntry(String.Format(CultureInfo.InvariantCulture, "Faraday1FFUOrchestrator::PerformDownloadToHAPart2 - Completed"));
            }
        }


        #region Handle WirelessDiscoveryMDA and EEPROM BLE Nvm Params for preemptively updating the target
        /// <summary>
        /// Updates the target image's wireless discovery MDA.
        /// </summary>
        /// <param name="recoveryParameterSection">The parameter section containing the instrument recovery image.</param>
        /// <remarks>
        /// Attempts to update the target image's wireless discovery MDA by analyzing the state of the MDA memory blocks and their parameters, and the target
        /// firmware's firmware def (from projectdata). The upgrade may still fail if the parameters are incompatible.
        /// </remarks>
        void UpdateWirelessDiscoveryMDAInPreparationForSwitchToTargetImage(ActiveCM3 recoveryParameterSection)
        {
            // Take a firmware definition from projectdata that corresponds to the target firmware.
            FirmwareConfig tConfig = _upgradeInfo.TargetFirmwareConfig;
            // Builds the target firmware definition from the upgrade info with private parameters
            // enabled. It is used only to supply MDA block, parameter set and platform map
            // definitions that the current definition lacks.
            FirmwareDefinitionFactory tFirmwareDefinitionFactory = new FirmwareDefinitionFactory();
            FirmwareDefinition tTargetFirmwareDefinition = (FirmwareDefinition)FirmwareDataBuilder.CreateFirmwareData(ConsumerApplicationType.HI, tConfig, FirmwareDefinitionType.FirmwareDefinition);
            FirmwareDataBuilder.EnablePrivateParameters(tTargetFirmwareDefinition);

            // We want to check the past-current firmware definitions to see if we have a blocks and parameters, and determine
            // if we should add the blocks from the new firmware into the updated firmware definition.
            List<MemoryTypeID> knownMemoryTypes = ffuCommDef.FirmwareData.GetMemoryTypes();
            // The generic MDA and the two image-specific MDAs are the only block types considered.
            HashSet<MemoryTypeID> memoryTypesOfInterest = new HashSet<MemoryTypeID>()
            {
                MemoryTypeID.EEPROM_WirelessDiscoveryMDA, MemoryTypeID.EEPROM_WirelessDiscoveryMDA_1, MemoryTypeID.EEPROM_WirelessDiscoveryMDA_2
            };
            // Target MDA block definitions that the current firmware data does not know. All three
            // missing means they are merged in, and none missing means the current definition is
            // used as it is. A partial set stops the update through the else branch below.
            List<MemoryBlockDefinition> targetBlockDefs = tTargetFirmwareDefinition.MemoryBlocks
                .Where(blockDef => (!knownMemoryTypes.Contains(blockDef.MemoryType)) && memoryTypesOfInterest.Contains(blockDef.MemoryType)).ToList();
            bool cannotAffectUpdate = false;

            if (targetBlockDefs.Count == memoryTypesOfInterest.Count)
            {
                // If we are here, then we need to update the @ALL@ firmware definition with the param
                // sets we need, so that the following memory updates will succeed.

                // IFirmwareData -> IParameterManager -> AbstractFirmwareData -> FirmwareDefinition
                FirmwareDefinition updateFirmwareDef = ffuCommDef.FirmwareData as FirmwareDefinition;
                foreach (MemoryBlockDefinition blockDef in targetBlockDefs)
                {
                    // Block definitions are added first; parameter sets and platform maps follow
                    // only if none of them clash by type with ones already present.
                    updateFirmwareDef.MemoryBlocks.Add(blockDef);
                }
                // Platform maps for the three MDA types, plus the parameter sets those maps
                // reference by ParamSetType.
                var targetParamMaps = tTargetFirmwareDefinition.PlatformMap.Where(pmap => memoryTypesOfInterest.Contains(pmap.MemoryType));
                var targetParamSets = tTargetFirmwareDefinition.ParamSets.Where(pset => targetParamMaps.Any(pmap => pmap.ParamSetType.Equals(pset.ParamSetType))).ToList();

                // Verify that no param sets or param maps of interest are already defined which match in type, but must belong to a different firmware definition.
                if (updateFirmwareDef.ParamSets.Any(pset => targetParamSets.Any(targetSet => targetSet.ParamSetType.Equals(pset.ParamSetType))))
                {
                    cannotAffectUpdate = true;
                }
                else if (updateFirmwareDef.PlatformMap.Any(pmap => targetParamMaps.Any(targetSet => targetSet.MemoryType.Equals(pmap.MemoryType))))
                {
                    cannotAffectUpdate = true;
                }
                if (!cannotAffectUpdate)
                {
                    // The param maps and paramsets exist in the target firmware definition, but not in
                    // the current firmware definition. Add them both in.
                    foreach (ParameterCollection paramMapMember in targetParamSets)
                    {
                        updateFirmwareDef.ParamSets.Add(paramMapMember);
                    }
                    foreach (ParamMap paramSetMember in targetParamMaps)
                    {
                        updateFirmwareDef.PlatformMap.Add(paramSetMember);
                    }
                    // After adding the sets and maps, the merged definition's modified flags are
                    // cleared.
                    updateFirmwareDef.ClearDefinitionModifiedFlags();                    
                }
            }
            else if (!memoryTypesOfInterest.All(memTypes => knownMemoryTypes.Contains(memTypes)))
            {
                cannotAffectUpdate = true;
            }

            // Any inconsistent definition state ends the method after logging, before anything is
            // read from or written to the aid.
            if (cannotAffectUpdate)
            {
                LogInfoEntry(String.Format(CultureInfo.InvariantCulture, "Faraday1FFUOrchestrator::PerformDownloadToHAPart2 - Cannot preemptively update the wireless discovery MDA; no consistent known firmware definition state exists for the target blocks."));
                return;
            }

            // We should be able to do a copy for the BLE information block.
            EngineeringInstrument ei = (EngineeringInstrument)_hiaInstrument;

            // Saved values are restored into the MDA opposite the recovery parameter section:
            // recovery Image1 selects MDA_2, and any other value selects MDA_1.
            var inactiveMdaType = recoveryParameterSection == ActiveCM3.Image1 ? MemoryTypeID.EEPROM_WirelessDiscoveryMDA_2 : MemoryTypeID.EEPROM_WirelessDiscoveryMDA_1;
            var inactiveMdaAddressSection = recoveryParameterSection == ActiveCM3.Image1 ? MemoryTypeID.EEPROM_BLE_NVM_Information_1 : MemoryTypeID.EEPROM_BLE_NVM_Information_2;

            ParameterCollection ssiWritePClnBase = ei.Firmware.GetParameterDefinitionCollection(MemoryTypeID.EEPROM_WirelessDiscoveryMDA);
            ParameterCollection blePClnBase = ei.Firmware.GetParameterDefinitionCollection(MemoryTypeID.EEPROM_BLE_NVM_Information);
            var activeMdaPClnBase = ei.Firmware.GetParameterDefinitionCollection(inactiveMdaType);
            var baseAddressMdaPClnBase = ei.Firmware.GetParameterDefinitionCollection(inactiveMdaAddressSection);

            // Set the inactive MDA values with the saved parameters.
            ParameterStates paramValues = null;
            // Missing saved values end the method after logging, with the MDA blocks unchanged.
            // WirelessDiscoveryMDAAndBleInformationParameters must be set beforehand; a null
            // dictionary throws here, and PerformDownloadToHAPart2 only logs that.
            if (!WirelessDiscoveryMDAAndBleInformationParameters.TryGetValue(inactiveMdaType, out paramValues))
            {
                LogInfoEntry(String.Format(CultureInfo.InvariantCulture, "Faraday1FFUOrchestrator::PerformDownloadToHAPart2 - No saved parameters available to preemptively restore the inactive BLE_NVM_Information block."));
                return;
            }

            ((IRemoteableFirmwareProtocol)ffuCommDef.FirmwareProtocol).Read(ffuCommDef.InstrumentHandle, ffuCommDef.FirmwareData, inactiveMdaType, true);
            ((IRemoteableFirmwareProtocol)ffuCommDef.FirmwareProtocol).Read(ffuCommDef.InstrumentHandle, ffuCommDef.FirmwareData, MemoryTypeID.EEPROM_WirelessDiscoveryMDA, true);
            // The image-specific MDA and the generic MDA were just read fresh. Only saved
            // parameters that exist in the current definition are applied, so values for
            // identifiers the definition lacks are dropped.
            foreach (ParameterState param in paramValues)
            {
                if(ffuCommDef.FirmwareData.ParamExists(inactiveMdaType, param.ParamIdentifier, param.ChannelIndex))
                {
                    ffuCommDef.FirmwareData.ParameterValues.SetParamValue(inactiveMdaType, param.ParamIdentifier, param.ChannelIndex, param.Value);
                }
            }
            // Just write the params that we have exported back into the parameter set.
            ((IRemoteableFirmwareProtocol)ffuCommDef.FirmwareProtocol).Write(
                ffuCommDef.InstrumentHandle, ffuCommDef.FirmwareData, 
                inactiveMdaType, true, true, true);

            // Set the inactive image's MDA
            if (!WirelessDiscoveryMDAAndBleInformationParameters.TryGetValue(MemoryTypeID.EEPROM_WirelessDiscoveryMDA, out paramValues))
            {
                // The generic MDA is restored the same way; if its saved values are missing, the
                // image-specific MDA has already been written and stays written.
                LogInfoEntry(String.Format(CultureInfo.InvariantCulture, "Faraday1FFUOrchestrator::PerformDownloadToHAPart2 - No saved parameters available to preemptively restore EEPROM_WirelessDiscoveryMDA."));
                return;
            }
            foreach (ParameterState param in paramValues)
            {
                if (ffuCommDef.FirmwareData.ParamExists(MemoryTypeID.EEPROM_WirelessDiscoveryMDA, param.ParamIdentifier, param.ChannelIndex))
                {
                    ffuCommDef.FirmwareData.ParameterValues.SetParamValue(MemoryTypeID.EEPROM_WirelessDiscoveryMDA, param.ParamIdentifier, param.ChannelIndex, param.Value);
                }
            }
            ((IRemoteableFirmwareProtocol)ffuCommDef.FirmwareProtocol).Write(
                ffuCommDef.InstrumentHandle, ffuCommDef.FirmwareData,                 
                MemoryTypeID.EEPROM_WirelessDiscoveryMDA, true, true, true);
        }
        #endregion Handle WirelessDiscoveryMDA and EEPROM BLE Nvm Params for preemptively updating the target

        /// <summary>
        /// Performs the final step of the firmware download to the hearing aid: the DSP32 blocks are written, provided image 1 is the active image.
        /// </summary>
        protected virtual void PerformDownloadToHAPart3()
        {
            // Requires image 1 to be running, the state PerformDownloadToHAPart2 sets up;
            // otherwise it throws without writing. The active image is read fresh from the aid.
            LogInfoEntry(String.Format(CultureInfo.InvariantCulture, "Faraday1FFUOrchestrator::PerformDownloadToHAPart3 - Started"));
            
            UpdateDownloadStatus(FFUProgressID.DownloadingFirmwarePart3);

            if (GetActiveBLEImage(ffuCommDef, _hiaInstrument, true) == ActiveCM3.Image1)
            {
                // Write over the new DSP blocks, which will be the active code when the host communicates with the new firmware.
                this.WriteBluetoothDSP32BlocksIntoSection2();
            }
            else
            {
                LogInfoEntry(String.Format(CultureInfo.InvariantCulture, "Faraday1FFUOrchestrator::PerformDownloadToHAPart3 - Image 1 is not the active image, download aborted."));
                throw new HAFFUFailedSSIVerificationException("DSP32 Download Aborted.");
            }

            LogDebugEntry(String.Format(CultureInfo.InvariantCulture, "Faraday1FFUOrchestrator::PerformDownloadToHAPart3 - Completed"));
        }

#region Faraday1 implementation for PerformDownloadToHA() step 1
        /// <summary>
        /// Copies the BLE parameters of the existing parameter blocks into the other parameter blocks and their flash sections.
        /// </summary>
        /// <param name="ei">runtime engineering instrument.</param>
        void CopyExistingBLEParameterBlock(EngineeringInstrument ei)
        {
            // Two passes over parameterBlockPairs. The first reads each distinct block named by
            // Item1 and Item2 once. The second copies each pair's values in the direction set by
            // appParamsSection and writes the results back.
            MemoryTypeID copyFromBlock;
            MemoryTypeID copyFromFlashSectionMemoryType;
            MemoryTypeID copyToBlock;
            List<MemoryTypeID> haControlSectionsRead = new List<MemoryTypeID>();            

            // Read and write the existing HA blocks
            foreach (Tuple<string, string, string, string> parameterBlockPair in parameterBlockPairs)
            {
                // A name not found in the firmware definition gives null, and reading its
                // MemoryType then throws.
                var copyFromBlockDef = ei.Firmware.MemoryBlocks.Find(parameterBlockPair.Item1);
                if (!haControlSectionsRead.Contains(copyFromBlockDef.MemoryType))
                {
                    ((IRemoteableFirmwareProtocol)ffuCommDef.FirmwareProtocol).Read(ffuCommDef.InstrumentHandle, ffuCommDef.FirmwareData, copyFromBlockDef.MemoryType, false);
                    haControlSectionsRead.Add(copyFromBlockDef.MemoryType);
                }

                var copyToBlockDef = ei.Firmware.MemoryBlocks.Find(parameterBlockPair.Item2);
                if (!haControlSectionsRead.Contains(copyToBlockDef.MemoryType))
                {
                    ((IRemoteableFirmwareProtocol)ffuCommDef.FirmwareProtocol).Read(ffuCommDef.InstrumentHandle, ffuCommDef.FirmwareData, copyToBlockDef.MemoryType, false);
                    haControlSectionsRead.Add(copyToBlockDef.MemoryType);
                }
            }
            foreach (Tuple<string, string, string, string> parameterBlockPair in parameterBlockPairs)
            {
                // With appParamsSection Image1, values go from the Item1 block to the Item2 block
                // and to the flash section named by Item4. Otherwise they go from Item2 to Item1
                // with the Item3 flash section. An empty flash name skips the flash copy.
                string copyFromFlashSectionName = null;
                //Choose Image
                if (appParamsSection == ActiveCM3.Image1)
                {
                    copyFromBlock = ei.Firmware.MemoryBlocks.Find(parameterBlockPair.Item1).MemoryType;                                       
                    copyToBlock = ei.Firmware.MemoryBlocks.Find(parameterBlockPair.Item2).MemoryType;
                    copyFromFlashSectionName = parameterBlockPair.Item4;
                }
                else
                {
                    copyFromBlock = ei.Firmware.MemoryBlocks.Find(parameterBlockPair.Item2).MemoryType;                    
                    copyToBlock = ei.Firmware.MemoryBlocks.Find(parameterBlockPair.Item1).MemoryType;
                    copyFromFlashSectionName = parameterBlockPair.Item3;
                }
                
                // Do a HA RD for these blocks
                ((IRemoteableFirmwareProtocol)ffuCommDef.FirmwareProtocol).Read(
                    ffuCommDef.InstrumentHandle, ffuCommDef.FirmwareData, copyFromBlock, false);

                ((IRemoteableFirmwareProtocol)ffuCommDef.FirmwareProtocol).Read(
                    ffuCommDef.InstrumentHandle, ffuCommDef.FirmwareData, copyToBlock, false);

                // Both blocks of the pair were read again just before this, so the copy uses the
                // aid's current values; the source block's definitions decide which parameters are
                // considered.
                ParameterCollection pCln = null;
                pCln = ei.Firmware.GetParameterDefinitionCollection(copyFromBlock);

                if (String.IsNullOrEmpty(copyFromFlashSectionName) == false)
                {
                    copyFromFlashSectionMemoryType = ei.Firmware.MemoryBlocks.Find(copyFromFlashSectionName).MemoryType;

                    foreach (ParamDefinition paramDef in pCln)
                    {
                        // Each source parameter that the flash section also defines is copied into
                        // it, clamped to the flash section's range. For example, with a range of 0
                        // to 10 a source value of 12 is written as 10 and -3 as 0.
                        if (ei.Firmware.ParamExists(copyFromFlashSectionMemoryType, paramDef.ParameterIdentifier, (int)paramDef.Channel))
                        {
                            // Model the change using CurrentValue
                            double value = ei.Firmware.GetParamValue(copyFromBlock, paramDef.ParameterIdentifier, (int)paramDef.Channel);
                            // Clamp the value to the range of the destination section.
                            double maxValue = ei.Firmware.GetMaxValue(copyFromFlashSectionMemoryType, paramDef.ParameterIdentifier, (int)paramDef.Channel);
                            double minValue = ei.Firmware.GetMinValue(copyFromFlashSectionMemoryType, paramDef.ParameterIdentifier, (int)paramDef.Channel);
                            if (value > maxValue)
                            {
                                value = maxValue;
                            }
                            else if (value < minValue)
                            {
                                value = minValue;
                            }
                            LogInfoEntry(String.Format(CultureInfo.InvariantCulture, "Faraday1FFUOrchestrator::CopyExistingBLEParameterBlock - Setting SaSSI BLE parameter {0}::{1}[{2}] to {3}", copyFromFlashSectionMemoryType, paramDef.ParameterIdentifier, (int)paramDef.Channel, value));

                            ei.Firmware.SetParamValue(copyFromFlashSectionMemoryType, paramDef.ParameterIdentifier, (int)paramDef.Channel, value);
                        }
                    }
                    ((IRemoteableFirmwareProtocol)ffuCommDef.FirmwareProtocol).Write(ffuCommDef.InstrumentHandle,
                                ffuCommDef.FirmwareData, copyFromFlashSectionMemoryType, true, true, true);
                }

                // Model the change using CurrentValue
                if (copyToBlock != MemoryTypeID.EEPROM_WirelessDiscoveryMDA_1
                    && copyToBlock != MemoryTypeID.EEPROM_WirelessDiscoveryMDA_2)
                {
                    // The block copy is skipped when the destination is either image-specific
                    // wireless discovery MDA. The destination is still written back below, so
                    // those MDAs keep the values just read.
                    foreach (ParamDefinition paramDef in pCln)
                    {
                        if (ei.Firmware.ParamExists(copyToBlock, paramDef.ParameterIdentifier, (int)paramDef.Channel))
                        {
                            // Values go into the destination block without clamping, unlike the
                            // flash section copy above.
                            double value = ei.Firmware.GetParamValue(copyFromBlock, paramDef.ParameterIdentifier, (int)paramDef.Channel);
                            ei.Firmware.SetParamValue(copyToBlock, paramDef.ParameterIdentifier, (int)paramDef.Channel, value);
                        }
                    }
                }
                ((IRemoteableFirmwareProtocol)ffuCommDef.FirmwareProtocol).Write(ffuCommDef.InstrumentHandle,
                            ffuCommDef.FirmwareData, copyToBlock, true, true, true);
            }
        }

        /// <summary>
        /// Loads the image and parameter blocks for the other image location, depending on the image in use.
        /// </summary>
        /// <param name="inUseImage"></param>
        /// <param name="loadDefaultParameters"></param>
        private void WriteBluetoothBlocksFaradayIntoInactiveSection(ActiveCM3 inUseImage, bool loadDefaultParameters)
        {
            // Image 1 in use selects the recovery image and parameter file blocks; any other
            // value, Unknown included, selects the application image and parameter file blocks.
            LogInfoEntry("Faraday1FFUOrchestrator::WriteBluetoothBlocksFaradayIntoInactiveSection - Begin BLE Download to " + GetOtherBLEImage(inUseImage).ToString());
            
            List<FileBlock> downloadBlocks = new List<FileBlock>();
            List<FileBlock> parameterBlocks = new List<FileBlock>();

            if (inUseImage == ActiveCM3.Image1)
            {
                downloadBlocks = this.recoveryImageFileBlocks;
                parameterBlocks = this.recoveryParamFileBlocks;
            }
            else
            {
                downloadBlocks = this.appImageFileBlocks;
                parameterBlocks = this.appParamFileBlocks;
            }
            DownloadBLEImage(downloadBlocks, parameterBlocks, loadDefaultParameters);
        }

        /// <summary>
        /// Writes the DSP32 blocks into image bank 2.
        /// </summary>
        private void WriteBluetoothDSP32BlocksIntoSection2()
        {
            // With an empty parameter list and loadDefaultParameters false, only the DSP32 image
            // blocks are written and verified, under the same retry and failure rules as
            // DownloadBLEImage.
            LogInfoEntry("Faraday1FFUOrchestrator::WriteBluetoothDSP32BlocksIntoSection2 - Begin DSP32 Download to Image 2");

            List<FileBlock> parameterBlocks = new List<FileBlock>();

            DownloadBLEImage(this.dsp32ImageFileBlocks, parameterBlocks, loadDefaultParameters: false);  
        }

        /// <summary>
        /// Writes and verifies the image blocks, then optionally the parameter blocks, to
        /// BleImageBlocks, with up to three attempts each. Each attempt restarts at the first block
        /// and stops at the first block that fails to verify. Throws
        /// HAFFUFailedSSIVerificationException when the image or the parameter blocks still fail
        /// after the last attempt.
        /// </summary>
        private void DownloadBLEImage(List<FileBlock> downloadBlocks, List<FileBlock> parameterBlocks, bool loadDefaultParameters)
        {
            LogInfoEntry(string.Format(CultureInfo.CurrentCulture, "DownloadImageAndParameters - Download Image "));

            const int maxSsiRetryCount = 2;
            bool verified = true;

            for (int retryCount = maxSsiRetryCount;
                   retryCount >= 0;
                   retryCount--)
            {
                // Reset per attempt, so only the last attempt's result counts; an empty image list
                // counts as verified.
                verified = true;
                foreach (FileBlock fileBlock in downloadBlocks)
                {
                    UploadFileBlocks(fileBlock, MemoryTypeID.BleImageBlocks);
                    verified &= VerifyWriteSuccess(fileBlock, MemoryTypeID.BleImageBlocks);
                    if (verified == false)
                    {
                        break;
                    }
                }

                if (verified)
                {
                    break;
                }
            }

            // Parameter blocks are written only when the image verified, defaults are requested
            // and the list is non-empty.
            if (verified && loadDefaultParameters && (parameterBlocks.Count > 0))
            {
                for (int retryCount = maxSsiRetryCount;
                    retryCount >= 0;
                    retryCount--)
                {
                    verified = true;
                    foreach (FileBlock fileBlock in parameterBlocks)
                    {
                        UploadFileBlocks(fileBlock, MemoryTypeID.BleImageBlocks);
                        verified &= VerifyWriteSuccess(fileBlock, MemoryTypeID.BleImageBlocks);
                        if (verified == false)
                        {
                            break;
                        }
                    }

                    if (verified)
                    {
                        break;
                    }
                }
            }

            if (!verified)
            {
                throw new HAFFUFailedSSIVerificationException(@"BLE Download failed.");
            }
        }

        /// <summary>
        /// Chooses one of four boot-parameter block lists from the image section and the
        /// destination parameter section, then uploads it without verification. Image1 selects the
        /// app lists and Image2 the recovery lists, and any other value, such as Unknown, uploads
        /// nothing.
        /// </summary>
        private void ActivateParamBlock(ActiveCM3 ImageSection, ActiveCM3 destParamSection)
        {
            List<FileBlock> paramBlocks = new List<FileBlock>();
            if(ImageSection == ActiveCM3.Image1 && destParamSection == ActiveCM3.Image1)
            {
                paramBlocks = this.appBootParam1Blocks;
            }
            else if (ImageSection == ActiveCM3.Image1 && destParamSection == ActiveCM3.Image2)
            {
                paramBlocks = this.appBootParam2Blocks;
            }
            else if (ImageSection == ActiveCM3.Image2 && destParamSection == ActiveCM3.Image1)
            {
                paramBlocks = this.recoveryBootParam1Blocks;
            }
            else if (ImageSection == ActiveCM3.Image2 && destParamSection == ActiveCM3.Image2)
            {
                paramBlocks = this.recoveryBootParam2Blocks;
            }

            foreach (FileBlock fileBlock in paramBlocks)
            {
                UploadFileBlocks(fileBlock, MemoryTypeID.BleImageBlocks);
            }
        }

        /// <summary>
        /// Chooses the activate or deactivate list for image 1 (app lists) or image 2 (recovery
        /// lists) and uploads it unverified; other image values upload nothing.
        /// </summary>
        private void ActivateImage(ActiveCM3 imageToActivate, bool activate)
        {
            List<FileBlock> paramBlocks = new List<FileBlock>();
            if (imageToActivate == ActiveCM3.Image1 && activate == true)
            {
                paramBlocks = activateAppImageBlocks;
            }
            else if (imageToActivate == ActiveCM3.Image1 && activate == false)
            {
                paramBlocks = deactivateAppImageBlocks;
            }
            else if (imageToActivate == ActiveCM3.Image2 && activate == true)
            {
                paramBlocks = activateRecoveryImageBlocks;
            }
            else if (imageToActivate == ActiveCM3.Image2 && activate == false)
            {
                paramBlocks = deactivateRecoveryImageBlocks;
            }

            foreach (FileBlock fileBlock in paramBlocks)
            {
                UploadFileBlocks(fileBlock, MemoryTypeID.BleImageBlocks);
            }
        }
        #endregion Faraday1 implementation for PerformDownloadToHA() step 1

        #region Methods used above heavily inherited from Online.
        /// <summary>
        /// Copies one memory block in one engineering instrument to another
        /// </summary>
        /// <param name="eiSource">Engineering Instrument to copy from</param>
        /// <param name="eiDestin">Engineering Instrument to copy to</param>
        /// <param name="sourceID">memory block ID to copy from</param>
        /// <param name="destinID">memory block ID to copy to</param>
        private void CopyMemoryBlockToMemoryBlock(EngineeringInstrument eiSource,
            EngineeringInstrument eiDestin,
            MemoryTypeID sourceID,
            MemoryTypeID destinID)
        {
            // Copies within the in-memory firmware models only; nothing is written to the aid. The
            // source block's BufferLengthInWords sets both the buffer sizes and the range length
            // of the get and set calls.
            int bufferLengthInWords = eiSource.Firmware.MemoryBlocks.Find(sourceID).BufferLengthInWords;
            byte[] buffer = new byte[bufferLengthInWords];
            byte[] dstBuffer = new byte[bufferLengthInWords];

            eiDestin.Firmware.MemoryBlocks.Find(destinID).GetDataRange(0, ref dstBuffer, 0, bufferLengthInWords);

            eiSource.Firmware.MemoryBlocks.Find(sourceID).GetDataRange(0, ref buffer, 0, bufferLengthInWords);
            eiDestin.Firmware.MemoryBlocks.Find(destinID).SetDataRange(0, buffer, 0, bufferLengthInWords);
            byte[] newbuffer = new byte[bufferLengthInWords];
            eiDestin.Firmware.MemoryBlocks.Find(destinID).GetDataRange(0, ref newbuffer, 0, bufferLengthInWords);
        }

        /// <summary>
        /// Returns the location of active RSL parameter section
        /// </summary>
        /// <param name="def"></param>
        /// <param name="instrument"></param>
        /// <param name="firstRead">if true, this will read the Cm3 memory block,
        /// false - will look for nand block and if not found will read Cm3 memory</param>
        /// <returns>active RSL parameter section - Which image is running: Image1 or Image2</returns>
        protected override ActiveCM3 GetAppRSLParamSection(FFUCommDef def, HIAInstrument instrument, bool firstRead = false)
        {
            // The application parameter section is the active section while image 1 runs and the
            // opposite section otherwise; for example, image 2 running with Image1 parameters
            // active gives Image2.
            Zenrovio.Hia.Engineering.FirmwareCommunications.ActiveCM3 imageInUse = this.GetActiveBLEImage(def, instrument, firstRead);
            ActiveCM3 activeImage = GetActiveParametersSection(def, instrument, firstRead);

            if (imageInUse != ActiveCM3.Image1)
            {
                return GetOtherParametersSection(activeImage);
            }

            return activeImage;
        }

        /// <summary>
        /// Mirror of GetAppRSLParamSection for image 2: the active parameter section is returned
        /// only while image 2 runs, otherwise its opposite. For example, image 1 running with
        /// Image1 parameters active gives Image2.
        /// </summary>
        protected override ActiveCM3 GetRecoveryRSLParamSection(FFUCommDef def, HIAInstrument instrument, bool firstRead = false)
        {
            Zenrovio.Hia.Engineering.FirmwareCommunications.ActiveCM3 imageInUse = this.GetActiveBLEImage(def, instrument, firstRead);
            ActiveCM3 activeImage = GetActiveParametersSection(def, instrument, firstRead);
            if (imageInUse != ActiveCM3.Image2)
            {
                return GetOtherParametersSection(activeImage);
            }

            return activeImage;
        }

        /// <summary>
        /// Gets the location of active image; Which image is running: Image1 or Image2
        /// </summary>
        /// <param name="def"></param>
        /// <param name="instrument"></param>
        /// <param name="firstRead">if true, this will read the Cm3 memory block,
        /// false - will look for nand block and if not found will read Cm3 memory</param>
        /// <returns></returns>
        protected override ActiveCM3 GetActiveBLEImage(FFUCommDef def, HIAInstrument instrument, bool firstRead = false)
        {
            // EEPROM_BLE_NVM_Information_E, when the firmware data defines it, replaces
            // Cm3InformationMemoryBlock as the block whose imageInUse value is read.
            MemoryTypeID memoryBlock = Cm3InformationMemoryBlock;
            if (instrument.EngineeringInstrument.FirmwareData.FindMemoryBlock(MemoryTypeID.EEPROM_BLE_NVM_Information_E) != null)
            {
                memoryBlock = MemoryTypeID.EEPROM_BLE_NVM_Information_E;
            }

            // With firstRead the aid is read first: EEPROM_BLE_NVM_Information_E if defined,
            // otherwise EEPROM_BCM15Information. Without firstRead the value already in the
            // instrument model is used.
            if (firstRead == true)
            {
                if (instrument.EngineeringInstrument.FirmwareData.FindMemoryBlock(MemoryTypeID.EEPROM_BLE_NVM_Information_E) != null)
                {
                    ((IRemoteableFirmwareProtocol)def.FirmwareProtocol).Read(def.InstrumentHandle, def.FirmwareData, MemoryTypeID.EEPROM_BLE_NVM_Information_E, true);
                }
                else
                {
                    ((IRemoteableFirmwareProtocol)def.FirmwareProtocol).Read(def.InstrumentHandle, def.FirmwareData, MemoryTypeID.EEPROM_BCM15Information, true);
                }
            }
            double ImageInUseDouble = instrument.GetParamValue(memoryBlock, ParamIdentifier.imageInUse); 
            // The stored double is cast straight to ActiveCM3, so any fractional part is dropped;
            // VerifyActiveImageAndParameters then rejects undefined values and Unknown.
            ActiveCM3 retValue = (ActiveCM3)ImageInUseDouble;
            VerifyActiveImageAndParameters(def, ImageInUseDouble, retValue);
            return retValue;
        }

        /// <summary>
        /// Gets the active BLE parameters section.
        /// </summary>
        /// <param name="def"></param>
        /// <param name="instrument"></param>
        /// <param name="firstRead"></param>
        /// <returns></returns>
        public override ActiveCM3 GetActiveParametersSection(FFUCommDef def, HIAInstrument instrument, bool firstRead = false)
        {
            // Same block choice, read and checks as GetActiveBLEImage, but for the paramsInUse
            // value.
            MemoryTypeID memoryBlock = Cm3InformationMemoryBlock;
            if (instrument.EngineeringInstrument.FirmwareData.FindMemoryBlock(MemoryTypeID.EEPROM_BLE_NVM_Information_E) != null)
            {
                memoryBlock = MemoryTypeID.EEPROM_BLE_NVM_Information_E;
            }

            if (firstRead == true)
            {
                if (instrument.EngineeringInstrument.FirmwareData.FindMemoryBlock(MemoryTypeID.EEPROM_BLE_NVM_Information_E) != null)
                {
                    ((IRemoteableFirmwareProtocol)def.FirmwareProtocol).Read(def.InstrumentHandle, def.FirmwareData, MemoryTypeID.EEPROM_BLE_NVM_Information_E, true);
                }
                else
                {
                    ((IRemoteableFirmwareProtocol)def.FirmwareProtocol).Read(def.InstrumentHandle, def.FirmwareData, MemoryTypeID.EEPROM_BCM15Information, true);
                }
            }
            double ImageInUseDouble = instrument.GetParamValue(memoryBlock, ParamIdentifier.paramsInUse);
            ActiveCM3 retValue = (ActiveCM3)ImageInUseDouble;
            VerifyActiveImageAndParameters(def, ImageInUseDouble, retValue);
            return retValue;
        }
        
        /// <summary>
        /// Throws HAFFUErrorException with the programmer channel for a value that is not a defined
        /// ActiveCM3 member, reporting the raw double, and for Unknown.
        /// </summary>
        private static void VerifyActiveImageAndParameters(FFUCommDef def, double ImageInUseDouble, ActiveCM3 activeImage)
        {
            if (!Enum.IsDefined(typeof(ActiveCM3), activeImage))
            {
                throw new HAFFUErrorException(string.Format(CultureInfo.CurrentCulture, "Could not determine the active image section. {0} is an unexpected value.",
                    ImageInUseDouble), def.InstrumentHandle.ProgrammerChannel);
            }

            if (activeImage == ActiveCM3.Unknown)
            {
                throw new HAFFUErrorException("Could not determine the active image: encountered an unknown value.",
                    def.InstrumentHandle.ProgrammerChannel);
            }
        }

        /// <summary>
        /// Gets the other parameters BLE section.
        /// </summary>
        /// <param name="activeImage"></param>
        /// <returns></returns>
        protected override ActiveCM3 GetOtherParametersSection(ActiveCM3 activeImage)
        {
            // Every value other than Image1, Unknown included, maps to Image1; Image1 maps to
            // Image2.
            if (activeImage != ActiveCM3.Image1)
            {
                return ActiveCM3.Image1;
            }
            return ActiveCM3.Image2;
        }

        #region Methods to aid in splitting the ssi blocks within the firmware.xml
        /// <summary>
        /// Loads the decrypted FWI manifest and picks the image whose Id matches imageID, ignoring
        /// case. It then selects that image's segments by type and condition. One FileBlock per
        /// segment is appended to fileBlocks, with the segment's line count and corrected address,
        /// and totalBlocksToWrite grows for the progress display. Throws HAFFUErrorException when
        /// the manifest, a segment file or an offset is missing, or when a conditional selection
        /// finds nothing.
        /// </summary>
        protected virtual void ExtractBLEFilesFromFWI(string relativeFilePath,
            string imageID,
            FWIImageType type,
            ActiveCM3 image,
            FWIImageType? secondType,
            ActiveCM3? secondImage,
            List<FileBlock> fileBlocks,
            int addressCorrection,
            ushort bytesPerWord)
        {
            LogDebugEntry(String.Format("Faraday1FFUOrchestrator::ExtractBLEFilesFromFWI() - Start"));

            string fwiPath = GetDataUnitFile(relativeFilePath);
            // The data unit path is resolved first, then mapped through
            // GetEncryptedUnencryptedFilename; the existence check uses the mapped name.
            fwiPath = GetEncryptedUnencryptedFilename(fwiPath);

            if (System.IO.File.Exists(fwiPath))
            {
                using (FileStream fs = new FileStream(fwiPath, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    using (Stream decryptedFwiStream = new DataEncryptor().Decrypt(fs, PASSWORD))
                    {
                        // Single throws when no image, or more than one image, has the requested
                        // Id.
                        var targetImage = FirmwareImage.Load(decryptedFwiStream).Images.Single(x => x.Id.Equals(imageID, System.StringComparison.InvariantCultureIgnoreCase));
                        var firmwareConditions = targetImage.ImageSegments;
                        List<ImageSegment> relevantSegments = new List<ImageSegment>();

                        // NoConditional takes every segment, and ImageOnly and ParamsOnly take
                        // only segments without a Condition. The other types take segments whose
                        // Condition contains the built condition text.
                        if (type == FWIImageType.NoConditional)
                        {
                            relevantSegments = firmwareConditions.ToList();
                        }
                        else if ((type == FWIImageType.ImageOnly) || (type == FWIImageType.ParamsOnly))
                        {
                            relevantSegments = firmwareConditions.Where(x => (x.Condition == null)).ToList();
                        }
                        else
                        {
                            // ImageAndParams builds the CM3 name plus -in-use-image: and the
                            // image's number, and ParamsAndImage uses -in-use-params: instead. For
                            // example, Cm3Name ble-radio and an image whose numeric value is 2
                            // give ble-radio-in-use-params:2 for ParamsAndImage.
                            string parameterBlock = "image";
                            switch (type)
                            {
                                case FWIImageType.ImageAndParams:
                                    parameterBlock = "image";
                                    break;
                                case FWIImageType.ParamsAndImage:
                                    parameterBlock = "params";
                                    break;
                            }
                            string currentCondition = string.Format(CultureInfo.InvariantCulture, "{0}-in-use-{1}:{2}",
                                Cm3Name, parameterBlock, (int)image);

                            relevantSegments = firmwareConditions.Where(x => x.Condition != null &&
                            x.Condition.Contains(currentCondition)).ToList();

                            // A second type and image narrow the list further, so a segment must
                            // contain both condition texts. If secondType matches neither case,
                            // parameterBlock keeps its value from the first switch.
                            if(secondType != null)
                            {
                                switch(secondType)
                                {
                                    case FWIImageType.ImageAndParams:
                                        parameterBlock = "image";
                                        break;
                                    case FWIImageType.ParamsAndImage:
                                        parameterBlock = "params";
                                        break;
                                }
                                string secondCondition = string.Format(CultureInfo.InvariantCulture, "{0}-in-use-{1}:{2}",
                                    Cm3Name, parameterBlock, (int)secondImage);

                                relevantSegments = relevantSegments.Where(x => x.Condition.Contains(secondCondition)).ToList();
                            }

                            // The empty-result check belongs to the conditional branch only; an
                            // unconditional selection with no segments simply adds no blocks.
                            if (!relevantSegments.Any())
                            {
                                throw new HAFFUErrorException(string.Format(CultureInfo.CurrentCulture,
                                    "No CM3 image segments were found for the condition \"{0}\" in FWI file: {1}",
                                    currentCondition, fwiPath));
                            }
                        }

                        string baseFilePath = Path.GetDirectoryName(fwiPath);

                        foreach (var imageSegment in relevantSegments)
                        {
                            FileBlock fileblock = new FileBlock();
                            // Segment file names are resolved relative to the manifest's
                            // directory.
                            fileblock.FilePath = Path.Combine(baseFilePath, imageSegment.File);

                            string filePath = GetEncryptedUnencryptedFilename(fileblock.FilePath);

                            if (!System.IO.File.Exists(filePath))
                            {
                                throw new HAFFUErrorException("Cannot find file: " + filePath);
                            }

                            if (string.IsNullOrEmpty(imageSegment.Offset))
                            {
                                throw new HAFFUErrorException("Cannot parse the FWI file. The offset is missing for the following file: " + imageSegment.File);
                            }

                            LogInfoEntry("Faraday1FFUOrchestrator::ExtractCm3FilesFromFWI() - " + imageSegment.File);

                            uint length = 0;

                            using (FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
                            {
                                using (var decryptedStream = new DataEncryptor().Decrypt(fileStream, PASSWORD))
                                {
                                    using (var streamReader = new StreamReader(decryptedStream))
                                    {
                                        string fileLine;
                                        // The segment length is its number of lines, counted up to
                                        // the end of the decrypted file or the first empty line,
                                        // whichever comes first.
                                        while ((fileLine = streamReader.ReadLine()) != null && fileLine != string.Empty)
                                        {
                                            length++;
                                        }
                                    }
                                }
                            }

                            // Offset is parsed as a decimal integer and reduced by
                            // addressCorrection; for example, offset 1114112 with correction
                            // 0x100000 (1048576) gives address 65536. start and bytesToSkip are 0,
                            // so every counted line is written.
                            FWBlock fwBlock = new FWBlock
                            {
                                length = length,
                                address = ((uint)long.Parse(imageSegment.Offset, CultureInfo.InvariantCulture)) - ((uint)addressCorrection),
                                total = 0,
                                CRC = 0,
                                start = 0x0000,
                                bytesToSkip = (ushort)(0x0000 * 0x04),
                            };

                            fileblock.FirmwareImageBlocks = new List<FWBlock>
                            {
                                fwBlock
                            };

                            fileBlocks.Add(fileblock);

                            // Progress counts one block per 128 lines, plus one; 300 lines count
                            // as 300 / 128 + 1 = 3.
                            this.totalBlocksToWrite += ((int)fwBlock.length / 0x0080) + 1;
                        }
                    }
                }
            }
            else
            {
                LogInfoEntry("Tatra3FFUOrchestrator::ExtractCm3FilesFromFWI - File not found. " + fwiPath);
                throw new HAFFUErrorException("Cannot find " + fwiPath);
            }

            LogInfoEntry("Faraday1FFUOrchestrator::ExtractCm3FilesFromFWI() - ###End");
        }

        /// <summary>
        /// Populates the BLE file blocks from the FWI files listed under the node.
        /// </summary>
        /// <param name="def"></param>
        /// <param name="node">has Firmware FWIFile defined.</param>
        /// <param name="blocks"></param>
        /// <param name="whichImage"></param>
       protected override void PopulateBleBlocksFromFWI(FFUCommDef def, 
           XmlNode node, 
           List<FileBlock> blocks, 
           ActiveCM3 whichImage,
           FWIImageType type,
           string imageID,
           ActiveCM3? secondConditionalImage = null,
           FWIImageType? secondConditionalType = null,
           string fwiConditional = null)
        {
            // Iterates the child elements of FirmwareFWIFile and extracts each listed FWI file's
            // segments into blocks; without that node nothing is added.
            XmlNode fwiNode = node.SelectSingleNode("FirmwareFWIFile");
            if (fwiNode != null)
            {
                System.Collections.IEnumerator blockotator = fwiNode.ChildNodes.GetEnumerator();
                blockotator.Reset();
                 
                while (blockotator.MoveNext())
                {
                    XmlElement fwiChild = blockotator.Current as XmlElement;
                    if (fwiChild != null)
                    {
                        // GetAttribute returns an empty string for a missing Type. With
                        // fwiConditional set, such a child is skipped; without it, every child is
                        // processed.
                        string fileType = fwiChild.GetAttribute("Type")?.ToString().ToLowerInvariant();

                        if (fwiConditional != null && fwiConditional.ToLowerInvariant() != fileType)
                        {
                            continue;
                        }

                        UInt16 bytesPerWord = 1;
                        // FWI offsets are reduced by 0x100000, except for ParamsOnly, whose
                        // offsets are used as they are.
                        int correction = 0x100000;
                        if (type == FWIImageType.ParamsOnly)
                        {
                            bytesPerWord = 4;
                            correction = 0;
                        }

                        try
                        {
                            ExtractBLEFilesFromFWI(fwiChild.Attributes["Name"].Value, imageID, type, whichImage, secondConditionalType, secondConditionalImage, blocks, correction, bytesPerWord);
                        }
                        catch (SystemException e)
                        {
                            // System exceptions from the extraction, such as I/O or parse
                            // failures, are logged and rethrown as HAFFUException with the
                            // programmer channel.
                            LogErrorEntry("Faraday1FFUOrchestrator::LoadPreprocessorBuffer - Could not parse - FWI file - ", e);
                            throw new HAFFUException("Cannot parse FWI data.", def.InstrumentHandle.ProgrammerChannel, e);
                        }
                    }
                }
            }
        }
        #endregion Methods to aid in splitting the ssi blocks within the firmware.xml

        /// <summary>
        /// Gets the SDA Start (Cm3) Address
        /// </summary>
        /// <returns>start address</returns>
        protected override UInt64 GetSDAStartAddress()
        {
            // Reads EEPROM_MDA from the aid and returns the low 24 bits of word 0; for example,
            // word 0xAB123456 yields 0x123456.
            LogInfoEntry(String.Format(CultureInfo.InvariantCulture, "Faraday1FFUOrchestrator::GetSDAStartAddress"));
            
            ((IRemoteableFirmwareProtocol)ffuCommDef.FirmwareProtocol).Read(ffuCommDef.InstrumentHandle, ffuCommDef.FirmwareData, MemoryTypeID.EEPROM_MDA, true); //checked
            return ffuCommDef.FirmwareData.MemoryBlockCollection.CreateOrFind(MemoryTypeID.EEPROM_MDA).Data(0) & StartAddressMask;
        }

        /// <summary>
        /// Sets the SDA Start (Cm3) Address
        /// </summary>
        /// <param name="address"></param>
        protected override void SetSDAStartAddress(ulong address)
        {
            // Read-modify-write of EEPROM_MDA word 0: the upper 40 bits are kept, the low 24 are
            // replaced by the masked address, and the block is written. For example, word
            // 0xAB123456 and address 0x200000 give 0xAB200000; address bits above the 24th are
            // dropped.
            LogInfoEntry(String.Format(CultureInfo.InvariantCulture, "Faraday1FFUOrchestrator::SetSDAStartAddress - {0:X4}", address)); 
            
            try
            {
                //pull current value to see if we need to write it
                ((IRemoteableFirmwareProtocol)ffuCommDef.FirmwareProtocol).Read(ffuCommDef.InstrumentHandle, ffuCommDef.FirmwareData, MemoryTypeID.EEPROM_MDA, true);
                ulong sdaBlockZero = ffuCommDef.FirmwareData.MemoryBlockCollection.CreateOrFind(MemoryTypeID.EEPROM_MDA).Data(0);
                
                sdaBlockZero &= 0xFFFF_FFFF_FF00_0000;
                sdaBlockZero |= address & StartAddressMask;
                ffuCommDef.FirmwareData.MemoryBlockCollection.CreateOrFind(MemoryTypeID.EEPROM_MDA).Data(0, sdaBlockZero);
                
                ((IRemoteableFirmwareProtocol)ffuCommDef.FirmwareProtocol).Write(ffuCommDef.InstrumentHandle, ffuCommDef.FirmwareData, MemoryTypeID.EEPROM_MDA, true, true, false);
            }
            catch (Exception ex)
            {
                // Any failure in the read, update or write is reported as HAFFUFailedException
                // with the original exception inside.
                LogErrorEntry("Faraday1FFUOrchestrator::VerifyAidsAreIdle - Unable to set new Firmware start address " + ffuCommDef.InstrumentHandle.ProgrammerChannel.ToString(CultureInfo.InvariantCulture));
                throw new HAFFUFailedException("Unable to set SDA start address", ex);
            }
        }

        /// <summary>
        /// Returns the size (in bytes) of remaining space for ssi blocks after ParamAddress
        /// </summary>
        /// <returns Type = uint>number of bytes remaining after starting ParamAddress</returns>
        public override uint GetRenoSSILength()
        {
            // (262144 - 1) - ParamAddress + 1 equals 262144 - ParamAddress; for example,
            // ParamAddress 0x30000 (196608) gives 65536.
            uint paramBaseAddress = this._ssiBlocks.ParamAddress; // param address is the lowest numerical address on the next InstrumentWord
            return (((262144u - 1u) - paramBaseAddress) + 1u);
        }

        /// <summary>
        /// This will take a list of words dictated by the startAddress and length, encodes them into a byte array 
        /// and writes out the data as words to the instrument.
        /// </summary>
        /// <param name="stream">[FW ssi blocks]</param>
        /// <param name="fwb">defines the start, number of lines, and some other nuisance parameters within the xml.</param>
        protected override void WriteRawDataToMemoryBank(StreamReader stream, FWBlock fwb, MemoryTypeID memoryBank)
        {
            // Reads at most fwb.length lines, and a shorter stream just ends the loop early. Lines
            // whose index is below fwb.bytesToSkip are read but not written.
            var bytes = new List<byte>();
            
            for (int linesRead = 0; linesRead < fwb.length; linesRead++)
            {
                string rawData = stream.ReadLine();
                if (rawData == null)
                {
                    break;
                }
                if (linesRead >= fwb.bytesToSkip)
                {
                    // Each line is hex, and its trimmed width sets the byte count, with bytes
                    // emitted most significant first. For example, 1A2B3C4D gives 1A, 2B, 3C, 4D,
                    // while an odd-length line such as ABC yields only BC. A line longer than 16
                    // hex digits does not fit a ulong and throws.
                    int instructionSize = rawData.Trim().Length / 2;
                    ulong insn = Convert.ToUInt64(rawData.Trim(), 16);
                    for (int i = instructionSize - 1; i >= 0 ; i--)
                    {
                    
                        byte bt = ((byte)((insn >> (i*8)) & 0xFFUL ));
                        bytes.Add(bt);
                    }
                }
            }
            // The write starts at fwb.address plus bytesToSkip, so skipped lines shift the start
            // address by the same count.
            WriteRawSegment(memoryBank, fwb.address + fwb.bytesToSkip, bytes.ToArray());
        }
        
        protected override void WriteRawEEPROMSegment(ulong address, byte[] data)
        {
            WriteRawSegment(MemoryTypeID.EEPROM, address, data);
        }

        /// <summary>
        /// Packs data into words of the bank's width, most significant byte first, and stores them
        /// in the in-memory block starting at address. Only that range is then written to the aid.
        /// With 4-byte words, bytes 01 to 08 become 0x01020304 at address and 0x05060708 at
        /// address+1. data.Length must be a multiple of the word size, or the last word reads past
        /// the array and throws.
        /// </summary>
        private void WriteRawSegment(MemoryTypeID memoryBank, ulong address, byte[] data)
        {
            IMemoryBlockData memBlockData = ffuCommDef.FirmwareData.MemoryBlockCollection.CreateOrFind(memoryBank);
            uint bytesPerWord = ((uint)(memBlockData.GetParentBlockSpecification().BitsPerWord / 8));
            MemoryRange memRange = new MemoryRange
            {
                StartAddress = (uint)address,
                MemoryTypeID = memoryBank,
                Length = ((uint)data.Length) / bytesPerWord,
            };
            ulong mask = 0;
            UInt32 dataIndex = 0;
            while (dataIndex < data.Length)
            {
                uint blockAddress = dataIndex / bytesPerWord;
                mask = 0;
                for (int wordByteIndex = 0; wordByteIndex < bytesPerWord; wordByteIndex++)
                {
                    mask = (mask << 8) + data[dataIndex++];
                }
                memBlockData.Data((memRange.StartAddress + blockAddress), mask);
            }
            LogDebugEntry(string.Format(CultureInfo.InvariantCulture, "Faraday1FFUOrchestrator::WriteRawByte - {0}:{1}+{2}", memRange.MemoryTypeID, memRange.StartAddress.ToString("X4", CultureInfo.InvariantCulture), data.Length));
            ((IRemoteableFirmwareProtocol)ffuCommDef.FirmwareProtocol).Write(ffuCommDef.InstrumentHandle, ffuCommDef.FirmwareData.MemoryBlockCollection, new MemoryRange[] { memRange }, false, true);
        }

        /// <summary>
        /// Read back all written data and verify it
        /// </summary>
        /// <param name="fb">File block to read back</param>
        /// <param name="memoryBank">Memory bank the data was written to</param>
        /// <returns>true if verified</returns>
        protected override bool VerifyWriteSuccess(FileBlock fb, MemoryTypeID memoryBank)
        {
            // Uses the three-argument overload with false as the extra flag.
            return this.VerifyWriteSuccess(fb, memoryBank, false);
        }

        /// <summary>
        /// This is a list of ByteSets
        /// A ByteSet is a data element with an address
        /// This function pushes all the ByteSets into the EEPROM
        /// Each time it writes 1 byte to an EEPROM address
        /// </summary>
        /// <param name="bsList">
        /// This is a list of ByteSets
        /// A ByteSet is a data element with an address
        /// This function pushes all the ByteSets into the EEPROM
        /// Each time it writes 1 byte to an EEPROM address
        /// </param>
        protected override void WriteForceByte(List<ByteSet> bsList)
        {
            // Null or empty lists do nothing. Each ByteSet is stored in the EEPROM model at its
            // address and then written to the aid as its own one-word range, so n entries cause n
            // device writes.
            if ((bsList == null) || (bsList.Count == 0))
            {
                return;
            }
            foreach (ByteSet bs in bsList)
            {
                MemoryRange memoryRange = new MemoryRange
                {
                    StartAddress = bs.address,
                    MemoryTypeName = "EEPROM",
                    MemoryTypeID = MemoryTypeID.EEPROM,
                    Length = 1,
                };

                MemoryRange[] ForceRange = { memoryRange };
                ffuCommDef.FirmwareData.MemoryBlockCollection.CreateOrFind(memoryRange.MemoryTypeID).Data(bs.address, bs.data);
                LogDebugEntry("Faraday1FFUOrchestrator::WriteRawEEPROM - " + ForceRange[0].StartAddress.ToString("X6", CultureInfo.InvariantCulture));
                ((IRemoteableFirmwareProtocol)ffuCommDef.FirmwareProtocol).Write(ffuCommDef.InstrumentHandle, ffuCommDef.FirmwareData.MemoryBlockCollection, ForceRange, true, true);
            }
        }


        /// <summary>
        /// Please do not remove this, it allows us to more generically handle the manipulation of MD blocks as they are manipulated.
        /// </summary>
        protected override DynamicCm3MemoryBlocks CreateDynamicCm3MemoryBlocks(ActiveCM3 activeCm3)
        {
            // Supplies the BCM variant of the dynamic memory block helper for the given active
            // CM3.
            return new DynamicBcmMemoryBlocks(activeCm3);
        }

        /// <summary>
        /// Records the accessory microphone attenuation value from the serialized memory blocks, and adds the
        /// fall detection parameters to the serialized memory blocks.
        /// </summary>
        /// <param name="serializedMemoryBlocks"></param>
        /// <returns></returns>
        public override string FilterSerializedMemoryBlocksAndAddSpecifiedParametersToPreserve(string serializedMemoryBlocks)
        {
            // The microphone attenuation is recorded first from the unchanged XML; the fall
            // detection parameters are then added and the resulting XML returned.
            this.SaveAccessoryMicAttenuationState(serializedMemoryBlocks);
            return this.SaveSystemPrivateFallDetectionParameters(serializedMemoryBlocks);
        }

        /// <summary>
        /// Reads the target HearingAid's fall detection parameters which are marked for preservation and adds them to the
        /// serialized memory collection.
        /// </summary>
        private string SaveSystemPrivateFallDetectionParameters(string serializedMemoryBlocks)
        {
            try
            {
                // Only DisableFallDetectionTimeSpan and FallDetectionEnable are considered. Each
                // one counts only when it is in _parametersToPreserve and exists on channel 0 of
                // the fall monitor block, and a null preserve list counts as not listed. If
                // neither qualifies, the input is returned unchanged.
                List<ParamIdentifier> systemPrivateParameterIdsToReadWrite = new List<ParamIdentifier>(2);
                EngineeringInstrument ei = (EngineeringInstrument)_hiaInstrument;

                // Currently we need only the disable timespan and the fall detection "on"/"off" flag.
                if (_parametersToPreserve?.Contains(ParamIdentifier.DisableFallDetectionTimeSpan.ToString()) ?? false)
                {
                    if (ei.FirmwareData.ParamExists(MemoryTypeID.EEPROM_FallMonitorEnableInstrumentZeroOffsetHB1Disable1, ParamIdentifier.DisableFallDetectionTimeSpan, 0))
                    {
                        systemPrivateParameterIdsToReadWrite.Add(ParamIdentifier.DisableFallDetectionTimeSpan);
                    }
                }
                if (_parametersToPreserve?.Contains(ParamIdentifier.FallDetectionEnable.ToString()) ?? false)
                {
                    if (ei.FirmwareData.ParamExists(MemoryTypeID.EEPROM_FallMonitorEnableInstrumentZeroOffsetHB1Disable1, ParamIdentifier.FallDetectionEnable, 0))
                    {
                        systemPrivateParameterIdsToReadWrite.Add(ParamIdentifier.FallDetectionEnable);
                    }
                }
                if (systemPrivateParameterIdsToReadWrite.Count < 1)
                {
                    return serializedMemoryBlocks;
                }


                // The xml we're after is in the Memory block of type RAM_SystemPrivate, with Attribute SerializationParameterFormat="Digital"
                XDocument serializedMemoryBlockXDoc = XDocument.Parse(serializedMemoryBlocks);
                // Looks for a Memory element with Type RAM_SystemPrivate and
                // SerializationParameterFormat Digital.
                XElement systemParamsXMemoryBlock = serializedMemoryBlockXDoc.Descendants("Memory")
                    .Where(xmlBlock => xmlBlock.Attribute("Type")?.Value == "RAM_SystemPrivate" && xmlBlock.Attribute("SerializationParameterFormat")?.Value == "Digital")
                    .FirstOrDefault();
                
                // If the collection exists, append to it.
                if (systemParamsXMemoryBlock != null)
                {
                    bool atLeastOneAlreadyExists = true;
                    // Parameters already present by ID are left alone, and missing ones are
                    // appended. atLeastOneAlreadyExists stays true only when nothing had to be
                    // added, which triggers the log message.
                    foreach (ParamIdentifier paramName in systemPrivateParameterIdsToReadWrite)
                    {
                        if (systemParamsXMemoryBlock.Descendants("Parameter").Where(xml => xml.Attribute("ID")?.Value == paramName.ToString()).FirstOrDefault() == null)
                        {
                            // SerializeSingleParameter builds the channel 0 XML from the value
                            // read through _hiaInstrument.GetParamValue for the fall monitor
                            // block.
                            XDocument missingParam = XDocument.Parse(EngineeringInstrument.SerializeSingleParameter(paramName, 0, _hiaInstrument.GetParamValue(MemoryTypeID.EEPROM_FallMonitorEnableInstrumentZeroOffsetHB1Disable1, paramName)));
                            systemParamsXMemoryBlock.Add(missingParam.Root);
                            atLeastOneAlreadyExists = false;
                        }
                    }
                    if (atLeastOneAlreadyExists)
                    {
                        LogInfoEntry("Private fall detection parameters have been marked for preservation prior to the Faraday1FFUOrchestrator's implementation, skipping.");
                    }
                    // The document is re-serialized, so the output's formatting can differ from
                    // the input even when nothing was added.
                    return serializedMemoryBlockXDoc.ToString();
                }

                // If it doesn't exist, just insert the new nodes beneath ParameterSettings
                string paramsToPreserveSerialized = ei.SerializeSpecificParametersByMemoryType(
                    MemoryTypeID.EEPROM_FallMonitorEnableInstrumentZeroOffsetHB1Disable1,
                    EngineeringInstrument.SerializationParameterFormat.Digital,
                    systemPrivateParameterIdsToReadWrite,
                    null);

                // Without that Memory element, a new Digital memory block for the fall monitor
                // block is inserted right after the first ParameterSettings element; with no
                // ParameterSettings element, the input is returned unchanged.
                XElement tailNode = serializedMemoryBlockXDoc.Descendants("ParameterSettings").FirstOrDefault();
                if (tailNode == null)
                {
                    return serializedMemoryBlocks;
                }
                XDocument fallDetectMemoryBlock = XDocument.Parse(paramsToPreserveSerialized);
                tailNode.AddAfterSelf(fallDetectMemoryBlock.Root);

                return serializedMemoryBlockXDoc.ToString();
            }
            catch (Exception e)
            {
                // Any exception, malformed XML included, is logged and the original string is
                // returned, so the caller still gets its serialized data.
                LogErrorEntry($"Caught exception {e.Message} attempting to check for fall detection 'On' flag preservation parameters", e);
                return serializedMemoryBlocks;
            }
        }

        /// <summary>
        /// Records the microphone attenuation value if one of the microphone attenuation parameters is marked for preservation.
        /// </summary>
        /// <param name="serializedMemoryBlocks"></param>
        private void SaveAccessoryMicAttenuationState(string serializedMemoryBlocks)
        {
            string[] potentialMicAttenuationParameters = { "Strm_ASB_MicAdjustment", "Strm_MicAdjustment" };
            // Uses the first preserved name that is one of the two accessory microphone adjustment
            // parameters; when none is preserved, nothing is parsed or recorded.
            string micAttenuationParameterName = _parametersToPreserve.FirstOrDefault(s => potentialMicAttenuationParameters.Contains(s));
            if (micAttenuationParameterName == null)
            {
                return;
            }
            XDocument genericSerializedDataBlockDocument = XDocument.Parse(serializedMemoryBlocks);
            // The value comes from the RAM_SystemPublic Digital memory block. Text that does not
            // parse as an invariant-culture number is recorded as 0.0. A missing block or
            // parameter leaves MicAttenuationValue as it was.
            XElement systemPublicMemoryBlockNode = genericSerializedDataBlockDocument.Descendants("Memory").Where(xmlBlock => xmlBlock.Attribute("Type").Value == "RAM_SystemPublic"
                && xmlBlock.Attribute("SerializationParameterFormat").Value == "Digital").FirstOrDefault();
            if (systemPublicMemoryBlockNode != null)
            {
                var xmlNode = systemPublicMemoryBlockNode.Descendants("Parameter").Where(xml => xml.Attribute("ID").Value == micAttenuationParameterName).FirstOrDefault();
                if (xmlNode != null)
                {
                    if (!double.TryParse(xmlNode.Attribute("Value").Value, NumberStyles.Any, CultureInfo.InvariantCulture, out double micAttenuation))
                    {
                        micAttenuation = 0.0;
                    }
                    MicAttenuationValue = micAttenuation;
                }
            }
        }
        
        /// <summary>
        /// Empty override, so calls reaching this orchestrator leave the wireless discovery MDA as
        /// it is; the MDA updates here happen in DownloadSSIForBleAids and
        /// UpdateWirelessDiscoveryMDAInPreparationForSwitchToTargetImage.
        /// </summary>
        public override void UpdateWirelessDiscoveryMda(FFUCommDef commDef, HIAInstrument hiaInstrument)
        {
        }
        #endregion Methods used above heavily inherited from Octavia and Tatra3.
    }
}
