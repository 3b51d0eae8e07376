/*
 * Takes a hearing aid through a field firmware upgrade in a fixed order: encrypted backups of
 * parameters and EEPROM, the orchestrator download, a reboot and re-identification, activation,
 * and a restore of blocks, ranges and parameters from the backups. Post-processing, history and a
 * finished status follow. The upgrade status in the fitting MDA, written to the upgrade block,
 * makes this resumable: the EEPROM backup supplies the versions, and that status decides whether
 * the backup and the download are skipped. Platform ID and file names are virtual, so a subclass
 * changes only those. Tier updates use the post-processing step alone.
 */
namespace Zenrovio.Hia.Audiology.HAFFU
{
	#region Using directives ...

	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.Text;
	using System.IO;
	using System.Xml;

	using log4net;

	using Zenrovio.Framework;
	using Zenrovio.Framework.Encryption;

	using Zenrovio.Hia.Audiology;
	using Zenrovio.Hia.Audiology.Definition;
    using Zenrovio.Hia.Audiology.Instrument;
    using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
	using Zenrovio.Hia.Audiology.Communications;
	using Zenrovio.Hia.Audiology.CommunicationsBase.Hia;
	using Zenrovio.Hia.Engineering.Instrument;
	using Zenrovio.Hia.Engineering;
	using Zenrovio.Hia.Engineering.Firmware;
    using Zenrovio.Hia.Engineering.Firmware.Interfaces;
    using Zenrovio.Hia.Engineering.Firmware.Data;
    using Zenrovio.Hia.Engineering.Firmware.Memory;
    using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;
    using Zenrovio.Hia.Engineering.FirmwareCommunications;
    using Zenrovio.Hia.Engineering.InstrumentCommunications;
    using SDKAppSettings = Zenrovio.Hia.Audiology.SDKAppSettings;
    #endregion

    /// <summary>
    /// Hearing aid field firmware upgrade for Tatra1 instruments, and the base of the later Tatra,
    /// Faraday1 and Hopper1 upgrades. Each platform supplies its platform ID and its FFU-&lt;platform&gt;
    /// files; the upgrade flow is the one of the Roxo upgrade, driven by the platform's orchestrator
    /// in three parts (Run, RunPart2, RunPart3).
    /// </summary>
    public class Tatra1HearingAidFirmwareUpgrade : HearingAidFirmwareUpgrade
    {
        #region Construction

        /// <summary>
        /// Constructor for the Tatra1HearingAidFirmwareUpgrade class.
        /// </summary>
        /// <param name="instrumentProgrammer">ES Instrument programmer for instrument upgrade communication.</param>
        public Tatra1HearingAidFirmwareUpgrade(InstrumentProgrammer instrumentProgrammer) : base(instrumentProgrammer)
        {
        }

        #endregion // Construction

        #region Platform files

        /// <summary>
        /// Platform identifier of the instrument; selects the product and tier upgrade files.
        /// </summary>
        protected virtual int GetPlatformID()
        {
            // Subclasses override this. The value picks the product and tier upgrade files and is
            // passed to the orchestrator when the preprocessor buffer is loaded.
            return (int)PlatformTypeEnum.Tatra1;
        }

        /// <summary>
        /// Full path of the platform's FFU post processor file.
        /// </summary>
        public virtual string GetFFUPostProcessingFilename()
        {
            // Built from the program-data data-units folder. The path is returned as is, without
            // the .enc choice that LoadProductUpdateDef makes for its own file.
            return Path.Combine(SDKAppSettings.GetProgramDataDataUnitsPath(), @"FFU-Tatra1\Current\Tatra1FFUPostProcessor.xml");
        }

        /// <summary>
        /// Loads the upgrade paths of the platform's FFU paths file.
        /// </summary>
        protected virtual void LoadUpgradeInfoFromXML(HAFirmwareFieldUpgradeInfo version, bool useSpecifiedTargetVersion, bool timingOnly, AudiologyInstrumentConfig instConfig)
        {
            // Delegates to the overload that takes a file name, naming this platform's paths file
            // relative to the data folder.
            LoadUpgradeInfoFromXML(version, useSpecifiedTargetVersion, timingOnly, instConfig, @"FFU-Tatra1\Current\Tatra1FFUPaths.xml");
        }

        /// <summary>
        /// Post-processing XML of one firmware change (versions compared without build and revision).
        /// </summary>
        protected override string GetFFUPostProcessingXMLstring(string oldFW, string newFW)
        {
            // Goes through the virtual GetFFUPostProcessingFilename, so a subclass that overrides
            // only the file name also changes this lookup.
            return CommonFunctions.TatraGetFFUPostProcessingXMLstring(oldFW, newFW, GetFFUPostProcessingFilename());
        }

        /// <summary>
        /// Post-processing XML of a product upgrade, or null when the file has no such upgrade.
        /// </summary>
        public virtual string GetProductUpgradePostProcessingXMLstring(string upgradeID)
        {
            // The product upgrade file is chosen by platform ID. The same file supplies the
            // Preprocessor entries read by LoadProductUpdateDef.
            return CommonFunctions.TatraGetProductUpgradePostProcessingXMLstring(upgradeID, CommonFunctions.GetTatraProductUpgradePostProcessingFilename(GetPlatformID()));
        }

        /// <summary>
        /// Post-processing XML of a tier update, or null when the file has no such update.
        /// </summary>
        public virtual string GetTierUpgradePostProcessingXMLstring(string upgradeID)
        {
            // Tier updates use the product-upgrade reader on the tier upgrade file.
            // RunHATierUpdateOperation treats a null or empty result as an unknown request.
            return CommonFunctions.TatraGetProductUpgradePostProcessingXMLstring(upgradeID, CommonFunctions.GetTierUpgradeFilename(GetPlatformID()));
        }

        /// <summary>
        /// Loads the product update definition from the platform's product upgrade file.
        /// </summary>
        protected virtual void LoadProductUpdateDef(AudiologyInstrumentConfig aiConfig, PUInfoDef def, IAudiologyInstrument ai)
        {
            // The file name comes from GetPlatformID, so overriding the platform ID is enough for
            // a subclass to switch this file.
            LoadProductUpdateDef(aiConfig, def, ai, CommonFunctions.GetTatraProductUpgradePostProcessingFilename(GetPlatformID()));
        }

        /// <summary>
        /// Fills the function and attributes of def from the Preprocessor Upgrade entry whose ID is
        /// def.ProductUpgradeID. The file is chosen as the other FFU files are (the ".enc" file unless
        /// PreferUnencryptedFWDEF is "true"). A missing file or entry leaves def unchanged.
        /// </summary>
        protected void LoadProductUpdateDef(AudiologyInstrumentConfig aiConfig, PUInfoDef def, IAudiologyInstrument ai, string productUpgradeFilename)
        {
            string filePath = productUpgradeFilename;
            // The setting is compared case-insensitively, so "True" also counts. With it set, the
            // plain file is kept unless it is missing and the .enc copy exists.
            if (string.Compare(SDKAppSettings.GetAppSettingFromAnywhere("PreferUnencryptedFWDEF"), "true", true, CultureInfo.InvariantCulture) == 0)
            {
                if (!File.Exists(filePath) && File.Exists(filePath + ".enc"))
                {
                    filePath += ".enc";
                }
            }
            else if (File.Exists(filePath + ".enc") || !File.Exists(filePath))
            {
                // Without the setting, the .enc file is used whenever it exists. It is also picked
                // when neither file exists, so the warning below then names the .enc path.
                filePath += ".enc";
            }
            // With no file, def keeps only its ProductUpgradeID, and its function and attributes
            // stay as they were. The caller carries on with the firmware upgrade.
            if (!File.Exists(filePath))
            {
                m_log.Warn(string.Format(CultureInfo.InvariantCulture, "Product upgrade file {0} not found", filePath));
                return;
            }

            // The chosen file is read through the decryptor with PUPW, and both the file stream
            // and the XML reader are disposed when the block ends.
            using (FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
            using (XmlTextReader reader = new XmlTextReader(new DataEncryptor().Decrypt(fileStream, PUPW)))
            {
                // A null resolver keeps the reader from fetching external DTDs or entities while
                // the document loads.
                reader.XmlResolver = null;
                XmlDocument doc = new XmlDocument();
                doc.Load(reader);

                // IDs are compared as invariant-culture text, so an ID of 12 matches the attribute
                // text "12" but not "012".
                string upgradeID = def.ProductUpgradeID.ToString(CultureInfo.InvariantCulture);
                foreach (XmlNode upgrade in doc.SelectNodes("//./ProductUpgrades/Preprocessor/Upgrade"))
                {
                    // Every Upgrade node is expected to carry an ID attribute, since its Value is
                    // read without a null check.
                    if (upgrade.Attributes["ID"].Value != upgradeID)
                    {
                        continue;
                    }
                    // A missing attribute becomes an empty string rather than null. Only the first
                    // matching entry is used because of the break below.
                    def.ProductUpgradeFunction = upgrade.Attributes["Function"]?.Value ?? string.Empty;
                    def.ProductUpgradeAttribute1 = upgrade.Attributes["Attribute1"]?.Value ?? string.Empty;
                    def.ProductUpgradeAttribute2 = upgrade.Attributes["Attribute2"]?.Value ?? string.Empty;
                    break;
                }
            }
        }

        #endregion // Platform files

        #region Product node filter

        /// <summary>
        /// Whether a Product node of an FFU data file applies to the instrument. Each of the
        /// ProductFamily, Style and Matrix attributes is a comma list; a missing attribute passes,
        /// a present one must contain the instrument's value. Matrix is compared as exact text with
        /// matrix, and is not checked when matrix is null.
        /// </summary>
        public static bool ShouldWeUseProductNode(HIAInstrument instrument, string matrix, XmlNode productNode)
        {
            AudiologyInstrumentConfig config = instrument.Definition.AudiologyInstrumentConfig;
            XmlAttributeCollection nodeAttributes = productNode.Attributes;

            // test starts true, so a node with none of the three attributes applies to every
            // instrument. Each later check runs only while test is still true, so the first
            // failing attribute decides.
            bool test = true;
            if (test && nodeAttributes.GetNamedItem("ProductFamily") != null)
            {
                test = false;
                // Items are parsed as invariant integers; Convert.ToInt32 accepts surrounding
                // spaces, so "3, 7" matches family 7. A non-numeric item throws FormatException,
                // and so does the empty item from a trailing comma.
                foreach (string item in nodeAttributes.GetNamedItem("ProductFamily").Value.Split(','))
                {
                    if (config.ProductFamilyID == Convert.ToInt32(item, CultureInfo.InvariantCulture))
                    {
                        test = true;
                        break;
                    }
                }
            }
            if (test && nodeAttributes.GetNamedItem("Style") != null)
            {
                test = false;
                // Style follows the same rule as ProductFamily and is checked only when the family
                // test passed.
                foreach (string item in nodeAttributes.GetNamedItem("Style").Value.Split(','))
                {
                    if (config.StyleID == Convert.ToInt32(item, CultureInfo.InvariantCulture))
                    {
                        test = true;
                        break;
                    }
                }
            }
            // Matrix items are compared as exact text with no trimming, so "A, B" does not match
            // "B" because the second item is " B". A null matrix skips this check, while an empty
            // string does not.
            if (test && matrix != null && nodeAttributes.GetNamedItem("Matrix") != null)
            {
                test = Array.IndexOf(nodeAttributes.GetNamedItem("Matrix").Value.Split(','), matrix) >= 0;
            }
            return test;
        }

        #endregion // Product node filter

        #region Implementation of IHearingAidFirmwareUpgrade

        /// <summary>
        /// Gets hearing aid firmware upgrade information: on an interrupted upgrade the versions
        /// come from the EEPROM backup, else the instrument version is the source and the platform's
        /// paths file gives the target.
        /// </summary>
        public override HAFirmwareFieldUpgradeInfo GetHAFirmwareFieldUpgradeInfo(
                                            IAudiologyInstrumentHandle aiHandle,
                                            IFittingMda fittingMda,
                                            AudiologyInstrumentConfig instrumentConfig,
                                            Version instrumentVersion,
                                            bool isDemoUnit,
                                            CrosBiCrosDeviceType crosType)
        {
            HiaAudiologyInstrumentHandle hiaHandle = (HiaAudiologyInstrumentHandle)aiHandle;
            HAFirmwareFieldUpgradeInfo upgradeInfo = new HAFirmwareFieldUpgradeInfo();

            bool resumingUpgrade = false;
            // An upgrade left in progress is reported as required. Its versions come from the
            // EEPROM backup written before the earlier download, not from instrumentVersion, which
            // may already reflect a partial upgrade.
            if (fittingMda != null && ((IFittingMdaV1)fittingMda).HAFirmwareUpgradeInProgress)
            {
                // Upgrade in Progress: resume with the versions of the attempted upgrade.
                upgradeInfo.UpdateRequired = true;
                // The backup files are looked up by the hybrid ID from the engineering identity,
                // the same key RunHAFirmwareUpgradeOperation uses when it writes them.
                if (TryGetFFUVersionsFromPreviousAttemptedUpgrade(hiaHandle.EngineeringIdentity.HybridId, out Version sourceVersion, out Version targetVersion))
                {
                    upgradeInfo.UpdateAvailable = true;
                    upgradeInfo.SourceVersionInfo = sourceVersion;
                    upgradeInfo.TargetVersionInfo = targetVersion;
                    resumingUpgrade = true;
                }
                else
                {
                    // Didn't find the necessary FFU metadata, start over
                    upgradeInfo.UpdateAvailable = false;
                    // Returns before LoadUpgradeInfoFromXML runs, so the paths file is never
                    // consulted when there is no backup to resume from.
                    return upgradeInfo;
                }
            }
            else
            {
                upgradeInfo.UpdateRequired = false;
                upgradeInfo.SourceVersionInfo = instrumentVersion;
            }
            // resumingUpgrade is passed as useSpecifiedTargetVersion, so a resume keeps the target
            // read from the backup. A fresh check leaves the target to the paths file.
            LoadUpgradeInfoFromXML(upgradeInfo, resumingUpgrade, false, instrumentConfig);
            return upgradeInfo;
        }

        /// <summary>
        /// Both backup files must exist; otherwise the versions are 0.0 and false is returned.
        /// </summary>
        private bool TryGetFFUVersionsFromPreviousAttemptedUpgrade(HybridID huid, out Version sourceVersion, out Version targetVersion)
        {
            string eepromFilename;
            string parameterFilename;
            string paramChecker;
            string preprocessorChecker;
            string hexFilePath;
            // Only the EEPROM and parameter file names are used here. The other outputs are needed
            // only by the signature.
            GetFFUFilePaths(huid, out eepromFilename, out parameterFilename, out paramChecker, out preprocessorChecker, out hexFilePath);

            // Both backups are written before the download, and the restore reads both, so if
            // either is missing there is nothing to resume from.
            if (!File.Exists(eepromFilename) || !File.Exists(parameterFilename))
            {
                sourceVersion = new Version();
                targetVersion = new Version();
                return false;
            }

            using (FileStream fs = new FileStream(eepromFilename, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                using (Stream myStream = new DataEncryptor().Decrypt(fs, PW))
                {
                    XmlDocument doc = new XmlDocument();
                    doc.Load(myStream);

                    XmlNode root = doc.SelectSingleNode("Root");
                    // The decrypted root must hold FWVersion and TargetFWVersion nodes with
                    // Version attributes. A missing node or a bad version string throws instead of
                    // returning false.
                    sourceVersion = new Version(root.SelectSingleNode("FWVersion").Attributes["Version"].Value);
                    targetVersion = new Version(root.SelectSingleNode("TargetFWVersion").Attributes["Version"].Value);
                    return true;
                }
            }
        }

        /// <summary>
        /// Hearing aid firmware upgrade operation
        /// </summary>
        public override PostFirmwareUpgradeAidInfo RunHAFirmwareUpgradeOperation( HIAProgrammingService hps, Side side, HAFirmwareFieldUpgradeInfo upgradeInfo, Instrument instrument,
                                                                                    int? sourceFirmwareWirelessAppId, uint productUpgradeRequest, object BestFitPrefs, string partnerDeviceSerialNumber )
        {
            // Set only at the very end of the restore sequence. Any exception leaves the method
            // before a value is returned.
            PostFirmwareUpgradeAidInfo updatedAI = null;
            // need to access this from alot of functions, so just put it out here but do not pass it in (unless absolutely necessary?)
            _progressInterface = hps;

            // create the upgrade orchestrator
            CreateHAFirmwareUpgradeOrchestrator(instrument.HiaAudiologyInstrumentHandle, upgradeInfo);
            // startTime and lastTime only feed the timing output. startTime is reset after the
            // backup, so the download time excludes it.
            DateTime startTime = DateTime.Now;
            m_log.Info("Tatra1HearingAidFirmwareUpgrade::RunHAFirmwareUpgradeOperation - Start");

            if (instrument == null)
            {
                throw new ArgumentNullException("instrument");
            }

            IAudiologyInstrument ai = instrument.AudiologyInstrument;
            IAudiologyInstrumentHandle aiHandle = instrument.HiaAudiologyInstrumentHandle;

            // The aid is detected again on the given side, replacing the handle taken from
            // instrument. Later steps use this handle.
            aiHandle = hps.Detect(side, null);

            // create a new fwdef in case there are any identity issues (like wrong NFC path)
            IFittingMda fittingMda = null;
            Version instrumentVersion;
            FirmwareDefinitionType firmwareDefinitionType = new FirmwareDefinitionType();
            // A fresh identification builds a new instrument object. The old instrument's settings
            // are carried over below so that the backups are made from them.
            IAudiologyIdentityMda detectedIdentity = hps.Identify( aiHandle,out fittingMda,out instrumentVersion, firmwareDefinitionType );
            IAudiologyInstrument newai = instrument.FirmwareDefinitionSupport.CreateInstrument( aiHandle, detectedIdentity );
            // Settings are copied only when the old sparse block is valid. Each
            // frequency-dependent and variable-response block is then marked read only if it was
            // valid on the old instrument too.
            if ( ((AudiologyInstrumentBase)ai).IsMemoryBlockValidToSerialize( SerializationMemoryBlock.SparseParameterBlock ) )
            {
                // Serialize gives text, which is turned into ASCII bytes for
                // DeserializeIntoForUndo. That call also restores the parameter backup file later.
                byte[] xmlString = System.Text.ASCIIEncoding.ASCII.GetBytes( ai.Serialize( SerializationType.Normal ) );
                newai.DeserializeIntoForUndo( xmlString );
                ( (HIAInstrument)newai ).RecordMemoryBlockHasBeenRead( SerializationMemoryBlock.SparseParameterBlock );

                if ( ((AudiologyInstrumentBase)ai).IsMemoryBlockValidToSerialize( SerializationMemoryBlock.FrequencyDependantParameterBlockA ) )
                {
                    ( (HIAInstrument)newai ).RecordMemoryBlockHasBeenRead( SerializationMemoryBlock.FrequencyDependantParameterBlockA );
                }

                if ( ((AudiologyInstrumentBase)ai).IsMemoryBlockValidToSerialize( SerializationMemoryBlock.FrequencyDependantParameterBlockB ) )
                {
                    ( (HIAInstrument)newai ).RecordMemoryBlockHasBeenRead( SerializationMemoryBlock.FrequencyDependantParameterBlockB );
                }

                if ( ((AudiologyInstrumentBase)ai).IsMemoryBlockValidToSerialize( SerializationMemoryBlock.VariableResponseBlock ) )
                {
                    ( (HIAInstrument)newai ).RecordMemoryBlockHasBeenRead( SerializationMemoryBlock.VariableResponseBlock );
                }
            }
            // From here on, ai is the newly created instrument, and the checks below apply to it.
            ai = newai;

            if (ai == null)
            {
                throw new ArgumentNullException("ai");
            }

            if (aiHandle == null)
            {
                throw new ArgumentNullException("aiHandle");
            }

            // This rejection comes after detection and identification but before controls are
            // disabled, output is muted or anything is written to the aid.
            if (!(upgradeInfo.UpdateAvailable))
            {
                throw new ArgumentException("Upgrade not available");
            }

            // A non-zero request is a product upgrade carried out with the firmware upgrade; its
            // definition is loaded before the aid is touched.
            PUInfoDef productUpdateDef = null;
            if (productUpgradeRequest != 0)
            {
                productUpdateDef = new PUInfoDef();
                productUpdateDef.ProductUpgradeID = productUpgradeRequest;
                LoadProductUpdateDef(ai.Definition.AudiologyInstrumentConfig, productUpdateDef, ai);
            }

            // lastTime marks the start for every Elapsed figure printed below and for the total
            // logged at the end.
            DateTime lastTime = DateTime.Now;

            // Prevent the user interface from manipulating the user-controls on the instrument and disable muting while programming is in progress.
            hps.EnableAidControls(aiHandle, false);
            // EnableAidControls(false) is repeated after every reboot below, but MuteOutput is
            // called only here.
            hps.MuteOutput(aiHandle, true);

            HiaAudiologyInstrumentHandle hiaHandle = (HiaAudiologyInstrumentHandle)aiHandle;
            EngineeringInstrument ei = (EngineeringInstrument)(HIAInstrument)ai;
            try
            {
                // The orchestrator is created at the start of this method and cleared in the
                // finally block, so every run needs a fresh one.
                if (_HAFirmwareUpgradeOrchestrator != null)
                {
                    // Need a non-HIA version of the HIAProgrammingService so that we get rid of the circular locking loops in cancel event handling
                    _SideExecutingFWUpgrade = side;  // must set it here... the cancel program may reset it if canceled before the loop below starts
                    FFUCommDef commDef = CreateHAFirmwareUpgradeCommDefObject(aiHandle);
                    // At this point nothing has been written to the aid yet; only its controls are
                    // disabled and its output muted.
                    if (commDef == null)
                    {
                        throw new AudiologyLowLevelException("Unable to create FFUCommDef object");
                    }

                    commDef.FirmwareProtocol.StopDSP();
                    // The DSP is stopped before the preprocessor load. CurrentFW and NewFW carry
                    // major.minor only, while Run below gets full four-part version strings.
                    commDef.CurrentFW = upgradeInfo.SourceVersionInfo.ToMajorMinorString();
                    commDef.NewFW = upgradeInfo.TargetVersionInfo.ToMajorMinorString();

                    // calls the ES, but also calls other methods (that reset the interrupt channels)
                    _HAFirmwareUpgradeOrchestrator.LoadPreprocessorBuffer(commDef, (HIAInstrument)ai, GetPlatformID());
                            m_log.Info("HIAProgrammingService::RunHAFirmwareUpgradeOperation - Preprocessor data loaded");

                    // Get filenames from Orchestrator function
                    string eepromFilename;
                    string parameterFilename;
                    string paramChecker;
                    string preprocessorChecker;
                    string hexFilePath;
                    // Same hybrid-ID lookup as in GetHAFirmwareFieldUpgradeInfo, so a resumed run
                    // finds the files its earlier attempt wrote.
                    GetFFUFilePaths(hiaHandle.EngineeringIdentity.HybridId, out eepromFilename, out parameterFilename, out paramChecker, out preprocessorChecker, out hexFilePath);

                    // This status decides the path. FWUpgradeInProgress and Downloading reuse the
                    // existing backups, Downloading also skips the orchestrator, and any other
                    // status runs everything.
                    HAFirmwareUpgradeState fittingFFUStatus = ((IFittingMdaV1)ai.FittingMDA).HAFirmwareUpgradeStatus;
                    Version sourceVersion;

                    // set up HxReg etc to allow these setting to be saved
                    FirmwareDataBuilder.EnablePrivateParameters(commDef.FirmwareData);
                    // On a resume this is the version read from the EEPROM backup; on a fresh run
                    // it is the version the instrument reported.
                    sourceVersion = upgradeInfo.SourceVersionInfo;

                    // file operations
                    if (fittingFFUStatus != HAFirmwareUpgradeState.FWUpgradeInProgress && fittingFFUStatus != HAFirmwareUpgradeState.Downloading)
                    {
                        UpdateCurrentFWUpgradeStep(HAFirmwareUpgradeProgressIDs.SavingHearingAidSettings);
                        // Reads the aid first so the backups below hold its current contents.
                        ReadEEPROMWithFWUpgradeProgress(commDef, false);
                        DateTime after1stRead = DateTime.Now;
                        Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "Read1 Time - Duration = {0}, Elapsed = {1}", (after1stRead - lastTime).ToString(), (after1stRead - lastTime).ToString()));
                        // Existing backups are deleted before writing so no stale file from an
                        // earlier attempt is left in place.
                        if (File.Exists(parameterFilename))
                        {
                            m_log.Info(string.Format(CultureInfo.InvariantCulture, "Deleting existing parameter data file {0}", parameterFilename));
                            File.Delete(parameterFilename);
                        }
                        m_log.Info(string.Format(CultureInfo.InvariantCulture, "Writing Parameter data to {0}", parameterFilename));

                        HearingAidFirmwareUpgrade.SaveParametersToFile( ai, parameterFilename, null, null );
                        if (File.Exists(eepromFilename))
                        {
                            m_log.Info(string.Format(CultureInfo.InvariantCulture, "Deleting existing EEPROM data file {0}", eepromFilename));
                            File.Delete(eepromFilename);
                        }
                        m_log.Info(string.Format(CultureInfo.InvariantCulture, "Writing EEPROM data to {0}", eepromFilename));

                        // The source and target versions are passed in here. The restore and the
                        // resume check later read FWVersion and TargetFWVersion back from this
                        // file.
                        SaveEEPROMToFile(eepromFilename, (HIAInstrument)ai, commDef, sourceVersion, upgradeInfo.TargetVersionInfo, false, productUpgradeRequest);
                        startTime = DateTime.Now;
                        Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "Save Time - Duration = {0}, Elapsed = {1}", (startTime - after1stRead).ToString(), (startTime - lastTime).ToString()));
                    }
                    else
                    {
                        // Check to see if our saved files exist
                        if (!File.Exists(eepromFilename) || !File.Exists(parameterFilename))
                        {
                            // Everything restored after the reboot comes from these two files, so
                            // a resume cannot go on without both.
                            throw new FileNotFoundException("Necessary files don't exist");
                        }
                    }

                    // SPR36821  -  if the firmware download is already done and the only thing left is reboot and postprocessing,
                    //              don't run the firmware upgrade again, just skip to post processing.
                    if( fittingFFUStatus != HAFirmwareUpgradeState.Downloading )
                    {
                        m_log.Info( "HIAProgrammingService::RunHAFirmwareUpgradeOperation - Ready to run orchestrator" );
                        try
                        {
                            // FWUpgradeInProgress is written to the upgrade block before Run. If
                            // the download is interrupted, the next check sees an upgrade in
                            // progress and resumes from the backups.
                            IFittingMdaV1 fittingMDA = (IFittingMdaV1)ai.FittingMDA;

                            fittingMDA.SuspendFittingMDAChangedEvent();
                            fittingMDA.HAFirmwareUpgradeStatus = HAFirmwareUpgradeState.FWUpgradeInProgress;
                            fittingMDA.ResumeFittingMDAChangedEvent();

                            // writing to block 0x230 (EE) signals the Orchestrator that we are in the upgrade process
                            _instrumentProgrammer.Write(hiaHandle.EngineeringHandle, ei.FirmwareData, MemoryTypeID.HAFirmwareUpgradeBlock, true, false, false);

                            // Run gets full four-part versions and the current time, unlike the
                            // major.minor values set on commDef.
                            _HAFirmwareUpgradeOrchestrator.Run(commDef, sourceVersion.ToMajorMinorBuildRevisionString(), upgradeInfo.TargetVersionInfo.ToMajorMinorBuildRevisionString(), DateTime.Now);
                            // Image download of the later platforms (a log entry only before Faraday1).
                            _HAFirmwareUpgradeOrchestrator.RunPart2(commDef);

                            fittingMDA.SuspendFittingMDAChangedEvent();
                            // Downloading is written only after Run and RunPart2 return. A later
                            // resume in this state therefore skips straight to the reboot and
                            // restore.
                            fittingMDA.HAFirmwareUpgradeStatus = HAFirmwareUpgradeState.Downloading;
                            fittingMDA.ResumeFittingMDAChangedEvent();
                            _instrumentProgrammer.Write(hiaHandle.EngineeringHandle, ei.FirmwareData, MemoryTypeID.HAFirmwareUpgradeBlock, true, false, false);
                        }
                        catch (EngineeringException e)
                        {//#SPR34745 - Fix mapping of exceptions.
                            // Engineering exceptions from the download are mapped and rethrown.
                            // The status then stays FWUpgradeInProgress, so the backups will be
                            // reused.
                            ExceptionMapper.MapAndThrowEngineeringException(e);
                        }//SPR34745
                        
                    }

                    m_log.Info("HIAProgrammingService::RunHAFirmwareUpgradeOperation - Orchestrator done");
                    DateTime after2ndRead = DateTime.Now;
                    Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "Download Time - Duration = {0}, Elapsed = {1}", (after2ndRead - startTime).ToString(), (after2ndRead - lastTime).ToString()));
                    UpdateCurrentFWUpgradeStep(HAFirmwareUpgradeProgressIDs.Reboot1);

                    // Restart the instrument
                    hps.RebootHearingInstrumentAndWaitForNotBusy(aiHandle);

                            m_log.Info("HIAProgrammingService::RunHAFirmwareUpgradeOperation - Rebooted");
                    // Reset the channels
                    aiHandle = hps.Detect(side, null);
                    fittingMda = null;
                    // After the reboot, ai, ei and hiaHandle are rebuilt from a fresh
                    // identification. This fittingMda receives the final status at the end.
                    detectedIdentity = hps.Identify(aiHandle, out fittingMda, out instrumentVersion, firmwareDefinitionType);
                    ai = instrument.FirmwareDefinitionSupport.CreateInstrument(aiHandle, detectedIdentity);
                    ei = (EngineeringInstrument)(HIAInstrument)ai;
                    hiaHandle = (HiaAudiologyInstrumentHandle)aiHandle;

                    // The DSP is stopped on the rebooted aid before activation and before any
                    // memory is read or restored.
                    _instrumentProgrammer.FirmwareProtocols[hiaHandle.EngineeringHandle].StopDSP();

                    // Activation of the new image on the rebooted aid (a log entry only before Faraday1).
                    _HAFirmwareUpgradeOrchestrator.RunPart3(CreateHAFirmwareUpgradeCommDefObject(aiHandle));

                    hps.EnableAidControls(aiHandle, false);
                    FirmwareDataBuilder.EnablePrivateParameters(ei.FirmwareData);
                    // Reading the rebooted aid fills ei's firmware data, so the restore starts
                    // from what the new firmware holds.
                    ReadEEPROMWithFWUpgradeProgress(hiaHandle.EngineeringHandle, ei, false);
                    DateTime after3rdRead = DateTime.Now;
                    Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "Read2 Time - Duration = {0}, Elapsed = {1}", (after3rdRead - after2ndRead).ToString(), (after3rdRead - lastTime).ToString()));

                    // Read in eeprom, hex, and ram data, write it to HA
                    using (FileStream fs = new FileStream(eepromFilename, FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        // The EEPROM backup is decrypted with PW, the same key used by the resume
                        // check.
                        using (Stream myStream = new DataEncryptor().Decrypt(fs,PW))
                        {
                            using (StreamReader sr = new StreamReader(myStream, System.Text.Encoding.UTF8 ))
                            {
                                XmlDocument doc = new XmlDocument();
                                doc.Load(sr);

                                // Each HexMemoryBlock holds a whole memory block. Its type name is
                                // parsed case-insensitively into MemoryTypeID, and a name that is
                                // not a member throws.
                                XmlNodeList nodes = doc.SelectNodes("//HexMemoryBlock");
                                m_log.Info("HIAProgrammingService::RunHAFirmwareUpgradeOperation - Restoring binary blocks");
                                foreach (XmlNode presentNode in nodes)
                                {
                                    //Get memory type
                                    string memType = presentNode.SelectSingleNode("Memory").Attributes["Type"].Value;
                                    MemoryTypeID memID = (MemoryTypeID)Enum.Parse(typeof(MemoryTypeID), memType, true);

                                    //Loop through all MemoryTypeIDs.
                                    foreach (MemoryTypeID memtype in ei.FirmwareData.GetMemoryTypes())
                                    {
                                        // A saved block whose type the new firmware data does not
                                        // list is skipped without error. A matching one is
                                        // deserialized and written as a whole.
                                        if (memtype == memID)
                                        {
                                            //Deserialize memory types
                                            string innerXML = presentNode.InnerXml.ToString();
                                            IMemoryBlockData memoryBlockData = ei.FirmwareData.MemoryBlockCollection.CreateOrFind(memtype);
                                            ei.DeserializeHexMemoryBlock(memoryBlockData, innerXML);

                                            _instrumentProgrammer.Write(hiaHandle.EngineeringHandle, ei.FirmwareData, memID, true, false, false);
                                            break;
                                        }
                                    }
                                }

                                // and then write (ignore DELTA_BASE area) changed hex file contents back into HA.
                                XmlNodeList nodes2 = doc.SelectNodes("//HexMemoryRange");
                                // HexMemoryRange entries restore only part of a block: Start and
                                // Length give the range, which is written through the remoteable
                                // protocol.
                                m_log.Info("HIAProgrammingService::RunHAFirmwareUpgradeOperation - Restoring SSI block");
                                foreach (XmlNode presentNode in nodes2)
                                {
                                    //Get memory type
                                    XmlNode memNode = presentNode.SelectSingleNode("Memory");
                                    XmlAttributeCollection attributes = memNode.Attributes;

                                    MemoryTypeID memID = (MemoryTypeID)Enum.Parse(typeof(MemoryTypeID), attributes["MemoryBlock"].Value.ToString(), true);

                                    //Make a read range
                                    MemoryRange memRange = new MemoryRange();
                                    // Start and Length are parsed as 16-bit unsigned values, so a
                                    // value above 65535 or below zero throws.
                                    memRange.StartAddress = Convert.ToUInt16(attributes["Start"].Value, CultureInfo.InvariantCulture);
                                    memRange.Length = Convert.ToUInt16(attributes["Length"].Value, CultureInfo.InvariantCulture);

                                    //Deserialize hex
                                    foreach (MemoryTypeID memtype in ei.FirmwareData.GetMemoryTypes())
                                    {
                                        if (memtype == memID)
                                        {
                                            string innerXML = memNode.InnerXml.ToString();
                                            IMemoryBlockData memoryBlockData = ei.FirmwareData.MemoryBlockCollection.CreateOrFind(memtype);
                                            // Only the bytes in memRange are taken from the saved
                                            // hex and written; the rest of the block keeps what
                                            // the new firmware holds.
                                            ei.DeserializeHexMemoryRange(memoryBlockData, memRange, innerXML);
                                            ((IRemoteableFirmwareProtocol)_instrumentProgrammer.FirmwareProtocols[hiaHandle.EngineeringHandle])
                                                .Write(hiaHandle.EngineeringHandle, ei.FirmwareData, memRange, false);
                                            break;
                                        }
                                    }
                                }

                                // Restart the instrument
                                DateTime after4thRead = DateTime.Now;
                                Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "Hex Download Time - Duration = {0}, Elapsed = {1}", (after4thRead - after3rdRead).ToString(), (after4thRead - lastTime).ToString()));
                                UpdateCurrentFWUpgradeStep(HAFirmwareUpgradeProgressIDs.RestoringParameters);
                                // Second reboot, after the binary restore. Unlike after the first
                                // reboot, the handle and instrument are kept rather than detected
                                // again.
                                hps.RebootHearingInstrumentAndWaitForNotBusy(aiHandle);

                                // Reset the state
                                _instrumentProgrammer.FirmwareProtocols[hiaHandle.EngineeringHandle].StopDSP();
                                hps.EnableAidControls(aiHandle, false);
                                FirmwareDataBuilder.EnablePrivateParameters(ei.FirmwareData);
                                // Rereads the aid into ei after the restore reboot, so the REM and
                                // parameter restores start from its current contents.
                                ReadEEPROMWithFWUpgradeProgress(hiaHandle.EngineeringHandle, ei, false);
                                DateTime after5thRead = DateTime.Now;
                                Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "Read3 Time - Duration = {0}, Elapsed = {1}", (after5thRead - after4thRead).ToString(), (after5thRead - lastTime).ToString()));

                                // Restore the REM data manager
                                m_log.Info("HIAProgrammingService::RunHAFirmwareUpgradeOperation - Repopulate REM data manager");
                                // The REM data manager is rebuilt from the NonEnduring parameters
                                // just read. Firmware data without a manager skips this.
                                IREMDataManager remManager = ei.FirmwareData.REMDataManager;
                                if (remManager != null)
                                {
                                    remManager.InitFromCalData(ei.FirmwareData.GetParameterCollection(MemoryTypeID.NonEnduring)
                                                                , MemoryTypeID.NonEnduring, ei.ParamValues);
                                }

                                // load the ram parameters
                                m_log.Info("HIAProgrammingService::RunHAFirmwareUpgradeOperation - Restore Ram Parameters");
                                // The whole parameter backup is read into one array, sized by
                                // casting the length to int. It is deserialized with the same call
                                // used for the carried-over settings.
                                using (FileStream paramStream = new FileStream(parameterFilename, FileMode.Open, FileAccess.Read))
                                {
                                    Int64 fs_length = paramStream.Length;
                                    byte[] result = new byte[fs_length];

                                    paramStream.Read(result, 0, (int)fs_length);
                                    ai.DeserializeIntoForUndo(result);
                                    paramStream.Close();
                                }

                                m_log.Info("HIAProgrammingService::RunHAFirmwareUpgradeOperation - Restore EEPROM Parameters");
                                //Do this until memory is fully represented. The reason this is used instead of copy-pasting RestoreHex is that
                                //parameters may not be CONTIGUOUS values and therefore using DeserializeHex for EEPROM restore might not work.
                                foreach (XmlNode presentNode in doc.SelectNodes("//ParameterSettings"))
                                {
                                    //Get memory type
                                    string memType = presentNode.SelectSingleNode("Memory").Attributes["Type"].Value;
                                    // Each ParameterSettings entry is restored by parameter. A
                                    // deserialization failure is only logged and the block is
                                    // still written, so one bad entry does not stop the others.
                                    MemoryTypeID memID = (MemoryTypeID)Enum.Parse(typeof(MemoryTypeID), memType, true);

                                    try
                                    {
                                        string innerXML = presentNode.InnerXml.ToString();
                                        ei.DeserializeParameters(innerXML, true);
                                    }
                                    catch (Exception e)
                                    {
                                        m_log.Info(string.Format(CultureInfo.InvariantCulture, "FFU Deserialize Parameter failure {0}", e.ToString()));
                                    }
                                    _instrumentProgrammer.Write(hiaHandle.EngineeringHandle, ei.FirmwareData, memID, true, false, false);
                                }

                                // Get original firmware version which we stored earlier
                                string originalFWVersion = doc.SelectNodes("//FWVersion")[0].Attributes["Version"].Value;

                                // The XML is already loaded into doc, so closing the file here
                                // does not affect the steps below, and the outer using disposes it
                                // again.
                                fs.Close();
                                DateTime after6thRead = DateTime.Now;
                                Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "Parameter restore Time - Duration = {0}, Elapsed = {1}", (after6thRead - after5thRead).ToString(), (after6thRead - lastTime).ToString()));

                                UpdateCurrentFWUpgradeStep(HAFirmwareUpgradeProgressIDs.PerformingPostProcessing);

                                // Perform any post processing here ...
                                m_log.Info("HIAProgrammingService::RunHAFirmwareUpgradeOperation - Postprocessing");
                                // errorMessage is shared by the firmware post-processing and the
                                // product upgrade pass.
                                StringBuilder errorMessage = new StringBuilder();

                                // Post-processing uses originalFWVersion from the backup rather
                                // than upgradeInfo, so a resumed run uses the version saved before
                                // its first attempt.
                                HAFirmwareUpgradePostProcessing(commDef, ai, originalFWVersion, upgradeInfo.TargetVersionInfo.ToMajorMinorBuildRevisionString(), hiaHandle.EngineeringHandle, ei.FirmwareData, errorMessage);

                                // The product upgrade's parameters go on top of the firmware post-processing.
                                if (productUpdateDef != null)
                                {
                                    // Product parameters are applied after the firmware
                                    // post-processing, so a parameter set by both ends with the
                                    // product value, and its block is written again.
                                    ApplyPostProcessingXML(GetProductUpgradePostProcessingXMLstring(productUpdateDef.ProductUpgradeID.ToString(CultureInfo.InvariantCulture)),
                                                           (HIAInstrument)ai, hiaHandle.EngineeringHandle, ei.FirmwareData, errorMessage);
                                }

                                DateTime end = DateTime.Now;
                                Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "PostProcessing Time - Duration = {0}, Elapsed = {1}", (end - after6thRead).ToString(), (end - lastTime).ToString()));

                                DateTime after7thRead = DateTime.Now;
                                Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "Parameter restore Time - Duration = {0}, Elapsed = {1}", (after7thRead - end).ToString(), (after7thRead - lastTime).ToString()));
                            }
                        }
                        // Third reboot, after the parameter restore and post-processing writes.
                        // The backup streams are already closed.
                        hps.RebootHearingInstrumentAndWaitForNotBusy(aiHandle);
                        hps.EnableAidControls(aiHandle, false);

                        m_log.Info("HIAProgrammingService::RunHAFirmwareUpgradeOperation - Write History");
                        // History records upgradeInfo.SourceVersionInfo, the version before the
                        // upgrade, in the next ring slot of the new firmware's history block.
                        WriteFFUHistoryParams(upgradeInfo.SourceVersionInfo, ei, hiaHandle);

                        m_log.Info("HIAProgrammingService::RunHAFirmwareUpgradeOperation - Clear Datalog");
                        hps.ClearDataLog(side, aiHandle, ai);
                        ((IFittingMdaV1)fittingMda).SuspendFittingMDAChangedEvent();
                        ((IFittingMdaV1)fittingMda).DataLogClearedTimeInUTC = DateTime.UtcNow;
                        ((IFittingMdaV1)fittingMda).HAFirmwareUpgradeStatus = HAFirmwareUpgradeState.FirmwareAndParametersValid;
                        ((IFittingMdaV1)fittingMda).ResumeFittingMDAChangedEvent();
                        // FirmwareAndParametersValid replaces the in-progress statuses written
                        // earlier. It is stored together with the data-log clear time in the
                        // upgrade block.
                        _instrumentProgrammer.Write(hiaHandle.EngineeringHandle, ei.FirmwareData, MemoryTypeID.HAFirmwareUpgradeBlock, true, false, false);

                        // The backups are moved to the temp folder, not deleted. Each name gets a
                        // prefix of the first 10 characters of a new GUID, such as "3f2a9c1e-4",
                        // then "-" and the original file name. A later check for this aid then
                        // finds no backup to resume from.
                        foreach (string oldFile in new String[] { eepromFilename, parameterFilename })
                        {
                            string tempName = Path.Combine(Path.GetTempPath(),
                                                            string.Format(CultureInfo.InvariantCulture, "{0}-{1}", $"{Guid.NewGuid()}".Substring(0, 10),
                                                                                                                Path.GetFileName(oldFile)));
                            File.Move(oldFile, tempName);
                        }

                        // Describes the instrument built after the first reboot, carrying the
                        // restored and post-processed settings.
                        updatedAI = new PostFirmwareUpgradeAidInfo(ai.IdentityMDA, ai, ai.FirmwareConfig);
                        UpdateCurrentFWUpgradeStep(HAFirmwareUpgradeProgressIDs.UpgradeComplete);
                    }
                }
                else
                {
                    // Reached only when the orchestrator was not created, after controls were
                    // disabled and output muted.
                    throw new NullReferenceException("Invalid IFFUOrchestrator handle for RunHAFirmwarUpgradeOperation");
                }
            }
            catch( EngineeringException e )
            {//#SPR34745 - Fix mapping of exceptions.
                // Engineering exceptions from any step are mapped the same way. The finally block
                // still clears the orchestrator.
                ExceptionMapper.MapAndThrowEngineeringException( e );
            }//SPR34745
            finally
            {
                // release the object regardless of success or failure
                _HAFirmwareUpgradeOrchestrator = null;
            }
            // The total counts from lastTime, which is taken after detection and identification,
            // so those steps are not included.
            TimeSpan totalTime = DateTime.Now - lastTime;
            m_log.Info(string.Format(CultureInfo.InvariantCulture, "HIAProgrammingService::RunHAFirmwareUpgradeOperation() - Duration = {0}", totalTime.ToString()));
            return updatedAI;
        }

        /// <summary>
        /// Returns true only for child blocks of GlobalParameterBlock whose type is not listed
        /// below. GetMemoryBlocksToRead adds each such block and counts its bytes. A block under
        /// any other parent returns false.
        /// </summary>
        public bool BlocksToSkipDuringHAFirmwareUpgrade(IMemoryBlockSpecification mbd)
        {
            if (mbd.ParentMemoryType != MemoryTypeID.GlobalParameterBlock)
                return false;

            switch (mbd.MemoryType)
            {
                case MemoryTypeID.GeneralRegister: // AH932 probably shouldn't save regs, but included for consi
                case MemoryTypeID.PrivateRegister:
                case MemoryTypeID.ManualAdjustSettings:
                case MemoryTypeID.EEPROMSSIBlock:
                case MemoryTypeID.SSIBlock:
                case MemoryTypeID.AdaptZoomIndices:
                case MemoryTypeID.HearingHealthPresets:
                case MemoryTypeID.HardOfHearingTransitionSettings:
                case MemoryTypeID.HardOfHearingCopy:
                case MemoryTypeID.ListenCheckSettings:
                case MemoryTypeID.ClientUpdate:

                case MemoryTypeID.PairId:
                case MemoryTypeID.PairTypeConfigurationBits:
                case MemoryTypeID.AccessoryBluetoothInformation:
                case MemoryTypeID.MFIAppLaunchInformation:
                case MemoryTypeID.BluetoothHostCoexistenceSettings:
                case MemoryTypeID.BluetoothAppLaunchIndices:

                case MemoryTypeID.AccessoryLinkModeFallbackEnableDisable:
                case MemoryTypeID.AccessoryLinkModeFallbackLeftValue:
                case MemoryTypeID.AccessoryLinkModeFallbackRightValue:
                case MemoryTypeID.TertiaryDeviceIdentifier:

                    // Listed types return false, so GetMemoryBlocksToRead does not pick them as
                    // child blocks.
                    return false;
                default:
                    return true;
            }
        }

        /// <summary>
        /// At this level no block type is excluded from the save.
        /// </summary>
        protected override bool IsBlockToSkipForSave(MemoryTypeID mbd)
        {
            return false;
        }

        /// <summary>
        /// For example, with GlobalParameterBlock children X of length 16 (not listed) and PairId,
        /// the result holds GlobalParameterBlock and X, and byteCnt is 16.
        /// </summary>
        protected override MemoryBlockCollection GetMemoryBlocksToRead(FirmwareDefinition fwdef, bool includeEEPromBlock, out uint byteCnt, bool includeSpecialBlocksForCapturePurposes = false)
        {
            byteCnt = 0;
            MemoryBlockCollection blocks = new MemoryBlockCollection();
            foreach (MemoryBlockDefinition mbd in fwdef.MemoryBlocks)
            {
                // DTS, CalAdjustSettings and GlobalParameterBlock are always added but add nothing
                // to byteCnt.
                if (mbd.MemoryType == MemoryTypeID.DTS)
                {
                    blocks.Add(mbd);
                    continue;
                }

                if (mbd.MemoryType == MemoryTypeID.CalAdjustSettings)
                {
                    blocks.Add(mbd);
                    continue;
                }

                if (mbd.MemoryType == MemoryTypeID.GlobalParameterBlock)
                {
                    blocks.Add(mbd);
                    continue;
                }

                // Only blocks picked by BlocksToSkipDuringHAFirmwareUpgrade count toward byteCnt.
                if (BlocksToSkipDuringHAFirmwareUpgrade(mbd))
                {
                    blocks.Add(mbd);
                    byteCnt += mbd.Length;
                }
            }
            return blocks;
        }

        /// <summary>
        /// Write history parameters to instrument
        /// </summary>
        /// <param name="fwVersion">Firmware version</param>
        /// <param name="ei">Hearing instrument</param>
        /// <param name="hiaHandle">Hearing instrument memory space handle</param>
        protected override void WriteFFUHistoryParams(Version fwVersion, EngineeringInstrument ei, HiaAudiologyInstrumentHandle hiaHandle)
        {
            MemoryTypeID history = MemoryTypeID.History;
            ParamIdentifier Identifier = ParamIdentifier.History_Index_Identifier;
            // History is a ring of eight slots, 0 to 7. History_Index_Identifier at channel 0
            // holds the slot to write next.
            int nParamIndex = 0;

            // Firmware without the history index parameter gets no history entry and no write.
            if (ei.FirmwareData.ParamExists(history, Identifier, nParamIndex))
            {
                nParamIndex = (int)ei.GetParamValue(history, Identifier, nParamIndex);
                // A stored index outside 0 to 7 is treated as 0, so the ring restarts at its first
                // slot.
                if (nParamIndex < 0 || nParamIndex > 7)
                {
                    nParamIndex = 0;
                }
                ei.SetParamValue(history, ParamIdentifier.History_FWMajor, nParamIndex, (double)fwVersion.Major);
                ei.SetParamValue(history, ParamIdentifier.History_FWMinor, nParamIndex, (double)fwVersion.Minor);
                DateTime now = System.DateTime.Now;
                // The year is stored modulo 100, keeping only its last two digits.
                ei.SetParamValue(history, ParamIdentifier.History_Year, nParamIndex, (double)(now.Year % 100));  //2 digits for year
                ei.SetParamValue(history, ParamIdentifier.History_Month, nParamIndex, (double)(now.Month));
                ei.SetParamValue(history, ParamIdentifier.History_Day, nParamIndex, (double)(now.Day));

                // Advances with wrap-around: after slot 7 is written, the next index is 0.
                if (++nParamIndex > 7)
                {
                    nParamIndex = 0;
                }
                ei.SetParamValue(history, ParamIdentifier.History_Index_Identifier, (double)nParamIndex);
                // The whole History block is written once, after all five fields and the new index
                // are set.
                _instrumentProgrammer.Write(hiaHandle.EngineeringHandle, ei.Firmware, history, true, false, false);
            }
        }

        /// <summary>
        /// Tier update operation: the tier's post-processing parameters are set on the instrument
        /// and their memory blocks written. A request of 0, or one the platform's tier upgrade file
        /// lacks, is rejected before the aid is touched.
        /// </summary>
        public override PostFirmwareUpgradeAidInfo RunHATierUpdateOperation(HIAProgrammingService hps, Side side, HAFirmwareFieldUpgradeInfo upgradeInfo, Instrument instrument,
                                    int? sourceFirmwareWirelessAppId, uint TierUpdateRequest)
        {
            if (instrument == null)
            {
                throw new ArgumentNullException("instrument");
            }
            // Both rejections come before _progressInterface is set and before the aid is touched.
            if (TierUpdateRequest == 0)
            {
                throw new ArgumentException("Tier update not available");
            }
            _progressInterface = hps;

            // The request is formatted as invariant text to look up the tier entry. A null or
            // empty result means the tier file has no such update.
            string tierPostProcessing = GetTierUpgradePostProcessingXMLstring(TierUpdateRequest.ToString(CultureInfo.InvariantCulture));
            if (string.IsNullOrEmpty(tierPostProcessing))
            {
                throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "Tier update {0} not found", TierUpdateRequest));
            }

            IAudiologyInstrument ai = instrument.AudiologyInstrument;
            HiaAudiologyInstrumentHandle hiaHandle = (HiaAudiologyInstrumentHandle)instrument.HiaAudiologyInstrumentHandle;
            EngineeringInstrument ei = (EngineeringInstrument)(HIAInstrument)ai;
            try
            {
                // Only controls are disabled. Unlike the firmware upgrade, output is not muted,
                // and the aid is neither rebooted nor re-identified.
                hps.EnableAidControls(hiaHandle, false);
                StringBuilder message = new StringBuilder();
                ApplyPostProcessingXML(tierPostProcessing, (HIAInstrument)ai, hiaHandle.EngineeringHandle, ei.FirmwareData, message);
                m_log.Info("Tier update " + TierUpdateRequest.ToString(CultureInfo.InvariantCulture) + " applied:\n" + message);
            }
            catch (EngineeringException e)
            {
                ExceptionMapper.MapAndThrowEngineeringException(e);
            }
            // Built from the instrument that was passed in, since no new identification takes
            // place.
            return new PostFirmwareUpgradeAidInfo(ai.IdentityMDA, ai, ai.FirmwareConfig);
        }

        /// <summary>
        /// Sets the Parameter entries of every Product node of a post-processing fragment that
        /// applies to the instrument (ShouldWeUseProductNode, matrix checked), then writes each
        /// changed memory block once. Null or empty XML changes nothing.
        /// </summary>
        private void ApplyPostProcessingXML(string postProcessingXMLstring, HIAInstrument hia, InstrumentHandle handle, IFirmwareData fwdef, StringBuilder sb)
        {
            if (string.IsNullOrEmpty(postProcessingXMLstring))
            {
                return;
            }
            XmlDocument xmlDoc = new XmlDocument();
            // The fragment is wrapped in one root element, so a string holding several Product
            // nodes parses as a single document.
            xmlDoc.Load(new MemoryStream(Encoding.UTF8.GetBytes("<PostProcessing>" + postProcessingXMLstring + "</PostProcessing>")));

            // Appending "" turns a null Matrix into an empty string, so ShouldWeUseProductNode
            // always applies its Matrix check here.
            string matrix = hia.Definition.AudiologyInstrumentConfig.Matrix + "";
            List<MemoryTypeID> memoryBlockList = new List<MemoryTypeID>();
            foreach (XmlNode node in xmlDoc.SelectNodes("//Product"))
            {
                if (!ShouldWeUseProductNode(hia, matrix, node))
                {
                    continue;
                }
                foreach (XmlNode paramNode in node.SelectNodes("Parameter"))
                {
                    string PName = paramNode.Attributes["Name"].Value;
                    // Chan is parsed as ushort, so a negative channel or one above 65535 throws
                    // before any value of this node is set.
                    int Chan = ushort.Parse(paramNode.Attributes["Chan"].Value, CultureInfo.InvariantCulture);
                    string mblk = paramNode.Attributes["Block"].Value;
                    // The value is the element text parsed in invariant culture, for example "1.5"
                    // rather than "1,5".
                    double data = double.Parse(paramNode.InnerText, CultureInfo.InvariantCulture);

                    MemoryTypeID mblkID = (MemoryTypeID)Enum.Parse(typeof(MemoryTypeID), mblk, true);
                    // The name must be a key of the ParamIdentifierStrings map; Block must name a
                    // MemoryTypeID member, matched case-insensitively.
                    ParamIdentifier PNameIdentifier = (ParamIdentifier)ParamIdentifierStrings.Instance.StringToEnumMap[PName];
                    hia.SetParamValue(mblkID, PNameIdentifier, Chan, data);
                    sb.AppendFormat(CultureInfo.InvariantCulture, "{0},   {1},   {2},   {3}\n", PName, Chan, mblk, data);

                    // Each block is listed once in first-seen order. For example, parameters in
                    // blocks A, B, A lead to writes of A, then B.
                    if (!memoryBlockList.Contains(mblkID))
                    {
                        memoryBlockList.Add(mblkID);
                    }
                }
            }
            foreach (MemoryTypeID mblkID in memoryBlockList)
            {
                // Writes happen only after every node is processed. An exception above leaves the
                // values already set unwritten to the aid.
                _instrumentProgrammer.Write(handle, fwdef, mblkID, true);
            }
        }

        #endregion

        #region Implementation
        /// <summary>
        /// Key of the backup files, the one SaveDataFile encrypts them with.
        /// </summary>
        private const string PW = "ENCRYPTION_KEY_PLACEHOLDER";
        /// <summary>
        /// Key of the product upgrade file, the one CommonFunctions reads it with.
        /// </summary>
        private const string PUPW = "<file-decryption-key>";
        /// <summary>
        /// The logger is fixed to this type, so subclasses also log under
        /// Tatra1HearingAidFirmwareUpgrade's name.
        /// </summary>
        private static readonly ILog m_log = LogManager.GetLogger(typeof(Tatra1HearingAidFirmwareUpgrade));
        #endregion
    }
}
