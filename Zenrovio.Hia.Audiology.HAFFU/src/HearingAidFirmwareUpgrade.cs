/*
 * Runs the shared part of a hearing-aid field firmware upgrade. A platform-specific orchestrator
 * is chosen from the instrument's firmware configuration. Upgrade paths and timings are read from
 * an XML file into an upgrade-info object. Instrument memory is read, serialized into encrypted
 * files, and later patched by post-processing rules. The save and read methods call the
 * orchestrator without a null check, so CreateHAFirmwareUpgradeOrchestrator must run before them.
 * Progress from every step goes into one current step ID and fraction, which are turned into a
 * weighted overall fraction and sent to the progress interface; subclasses supply block lists,
 * skip rules, upgrade info and rule XML.
 */
using Zenrovio.Framework.Encryption;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.CommunicationsBase.Hia;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.FirmwareCommunications;
using Zenrovio.Hia.Engineering.Instrument;
using Zenrovio.Hia.Engineering.InstrumentCommunications;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace Zenrovio.Hia.Audiology.HAFFU {
    /// <summary>
    /// Implements both the upgrade interface and the progress callback interface, so orchestrators
    /// built with this instance can report their progress back through UpdateFFUProgress.
    /// </summary>
    public abstract class HearingAidFirmwareUpgrade : IHearingAidFirmwareUpgrade, IHearingAidFirmwareUpgradeProgress {

        #region debugging
        /// <summary>
        /// One logger shared by every subclass instance; unreadable path files and the saved block
        /// count are logged here.
        /// </summary>
        private static readonly log4net.ILog m_log = log4net.LogManager.GetLogger(typeof(HearingAidFirmwareUpgrade));
        #endregion debugging

        #region constructors
        public HearingAidFirmwareUpgrade(InstrumentProgrammer instrumentProgrammer) {

            // The stored programmer is used to detect the programmer type for path filtering, to
            // look up protocols by handle, and to write post-processed blocks back.
            _instrumentProgrammer = instrumentProgrammer;
        }
        #endregion constructors

        #region members
        protected string macAddress = "";
        protected string recoveryMacAddress = "";
        protected string reboot1MacAddress = "";
        /// <summary>
        /// Set only by CreateHAFirmwareUpgradeOrchestrator; SaveEEPROMToFile and the read methods
        /// dereference it directly, so it must exist before they run.
        /// </summary>
        protected IFFUOrchestrator _HAFirmwareUpgradeOrchestrator;
        protected InstrumentProgrammer _instrumentProgrammer;
        /// <summary>
        /// Receives overall progress; FireHAFirmwareUpgradeProgressEvent throws if it is still null
        /// when any progress update arrives.
        /// </summary>
        protected IHearingAidFirmwareUpgradeProgress _progressInterface;
        /// <summary>
        /// Current step and its fraction, expected between 0 and 1, form the state that
        /// CalculateTotalPercentComplete converts into overall progress.
        /// </summary>
        protected Communications.HAFirmwareUpgradeProgressIDs _CurrentFWUpgradeProgressID;
        protected double _CurrentFWUpgradeStepPercentComplete;
        /// <summary>
        /// Side reported with every progress event, whatever side the caller passed in.
        /// </summary>
        internal Side _SideExecutingFWUpgrade;
        #endregion members

        #region abstract members
        /// <summary>
        /// Returns the block definitions to read and, through byteCnt, their total length; the read
        /// path uses that count as the base of its progress denominator.
        /// </summary>
        protected abstract MemoryBlockCollection GetMemoryBlocksToRead(FirmwareDefinition fwdef, bool includeEEPromBlock, out uint byteCnt, bool includeSpecialBlocksForCapturePurposes = false);

        /// <summary>
        /// Lets a platform drop blocks from the list that SaveEEPROMToFile writes.
        /// </summary>
        protected abstract bool IsBlockToSkipForSave(MemoryTypeID mbd);

        public abstract HAFirmwareFieldUpgradeInfo GetHAFirmwareFieldUpgradeInfo(IAudiologyInstrumentHandle aiHandle, IFittingMda fittingMda, AudiologyInstrumentConfig instrumentConfig, Version instrumentVersion, bool isDemoUnit, CrosBiCrosDeviceType crosType);

        public abstract PostFirmwareUpgradeAidInfo RunHAFirmwareUpgradeOperation(HIAProgrammingService hps, Side side, HAFirmwareFieldUpgradeInfo upgradeInfo, Communications.Instrument instrument, int? sourceFirmwareWirelessAppId, uint productUpgradeRequest, object BestFitPrefs, string partnerDeviceSerialNumber);

        public abstract PostFirmwareUpgradeAidInfo RunHATierUpdateOperation(HIAProgrammingService hps, Side side, HAFirmwareFieldUpgradeInfo upgradeInfo, Communications.Instrument instrument, int? sourceFirmwareWirelessAppId, uint TierUpdateRequest);

        protected abstract void WriteFFUHistoryParams(Version fwVersion, Engineering.Instrument.EngineeringInstrument ei, HiaAudiologyInstrumentHandle hiaHandle);

        /// <summary>
        /// Supplies post-processing rule XML for an old/new version pair; null or empty text makes
        /// HAFirmwareUpgradePostProcessing return without changing anything.
        /// </summary>
        protected abstract string GetFFUPostProcessingXMLstring(string oldFW, string newFW);
        #endregion abstract members

        /// <summary>
        /// Picks the orchestrator class from the platform ID in the handle's firmware
        /// configuration. Faraday and Hopper orchestrators also receive the upgrade info; the
        /// others only get this instance. The handle must be a HiaAudiologyInstrumentHandle or the
        /// cast throws. An unlisted platform throws ArgumentException and leaves any earlier
        /// orchestrator in place.
        /// </summary>
        public void CreateHAFirmwareUpgradeOrchestrator(IAudiologyInstrumentHandle audiologyInstrumentHandle, HAFirmwareFieldUpgradeInfo upgradeInfo) {
            var firmwareConfig = ((HiaAudiologyInstrumentHandle)audiologyInstrumentHandle).FirmwareData.FirmwareConfig;

            switch (firmwareConfig.PlatformID) {
                case (int)PlatformTypeEnum.Roxo:
                    _HAFirmwareUpgradeOrchestrator = new Roxo200FFUOrchestrator(this);
                    break;

                case (int)PlatformTypeEnum.Tatra1:
                    _HAFirmwareUpgradeOrchestrator = new Tatra1FFUOrchestrator(this);
                    break;

                case (int)PlatformTypeEnum.Tatra2:
                    _HAFirmwareUpgradeOrchestrator = new Tatra2FFUOrchestrator(this);
                    break;

                case (int)PlatformTypeEnum.Tatra3:
                    _HAFirmwareUpgradeOrchestrator = new Tatra3FFUOrchestrator(this);
                    break;

                case (int)PlatformTypeEnum.Tatra4:
                    _HAFirmwareUpgradeOrchestrator = new Tatra4FFUOrchestrator(this);
                    break;

                case (int)PlatformTypeEnum.Tatra5:
                    _HAFirmwareUpgradeOrchestrator = new Tatra5FFUOrchestrator(this);
                    break;

                case (int)PlatformTypeEnum.Faraday:
                    _HAFirmwareUpgradeOrchestrator = new Faraday1FFUOrchestrator(this, upgradeInfo);
                    break;
                case (int)PlatformTypeEnum.Hopper:
                    _HAFirmwareUpgradeOrchestrator = new Hopper1FFUOrchestrator(this, upgradeInfo);
                    break;
                default:
                    throw new ArgumentException("Unknown firmware configuration of " + firmwareConfig.ToShortString() + ". I do not know which FFUOrchestrator to create!");
            }
        }

        public void CancelOperation() {
        }

        /// <summary>
        /// Maps orchestrator step IDs onto recommended steps; IDs not listed are ignored.
        /// Decompress through post-processing all fall into one 5% to 50% band, so moving from
        /// Decompress at 1.0 to VerifyTargetVersion at 0.0 drops overall progress from 0.50 to
        /// 0.05. currentSide is not used; the stored side is reported instead.
        /// </summary>
        public void UpdateFFUProgress(int Id, double percentComplete, Side currentSide) {
            switch ((FFUProgressID)Id) {
                case FFUProgressID.Decompress:
                    UpdateFWUpgradeProgress(HAFirmwareUpgradeProgressIDs.RecommendedStep2, percentComplete);
                    break;

                case FFUProgressID.VerifyTargetVersion:
                    UpdateFWUpgradeProgress(HAFirmwareUpgradeProgressIDs.RecommendedStep3, percentComplete);
                    break;

                case FFUProgressID.BackupPresentSetting:
                    UpdateFWUpgradeProgress(HAFirmwareUpgradeProgressIDs.RecommendedStep4, percentComplete);
                    break;

                case FFUProgressID.Programming:
                    UpdateFWUpgradeProgress(HAFirmwareUpgradeProgressIDs.RecommendedStep4a, percentComplete);
                    break;

                case FFUProgressID.PostProcessing:
                    UpdateFWUpgradeProgress(HAFirmwareUpgradeProgressIDs.RecommendedStep4b, percentComplete);
                    break;
            }
        }

        /// <summary>
        /// Loads the list of FFU version paths from XML format.
        /// </summary>
        /// <param name="version">A HAFirmwareFieldUpgradeInfo object containing the friendly FW version we need the XML section for</param>
        /// <param name="useSpecifiedTargetVersion">true to use the user specified target version. This is used in 'expert' mode only.</param>
        /// <param name="timingOnly"></param>
        protected virtual void LoadUpgradeInfoFromXML(HAFirmwareFieldUpgradeInfo version, bool useSpecifiedTargetVersion, bool timingOnly, AudiologyInstrumentConfig instConfig, string fileName) {
            // The path file is read from the data-units folder. The programmer name is "HIPRO2"
            // when the handle parses as a HiPro2, and otherwise the programmer type's name; it is
            // compared case-insensitively with Programmers attributes below.
            string ffuPathsFilename = Path.Combine(SDKAppSettings.GetProgramDataDataUnitsPath(), fileName);
            string curProgrammer = ProgrammerHandleParser.ParseHandle(_instrumentProgrammer.Programmer.Handle.ToString(), false).IsHiPro2
                ? "HIPRO2"
                : _instrumentProgrammer.Programmer.Type.ToString();
            // Filled from the chosen path's SupportedProgrammers node. It stays empty when no path
            // is chosen or timingOnly is set, which lets every timing entry through at the end.
            var supportedProgrammers = new List<string>();
            var ffuPathsDoc = new XmlDocument();
            try {
                // A missing or malformed file is logged as a warning and the method returns early,
                // leaving version with no target version and no timings.
                ffuPathsDoc.Load(ffuPathsFilename);
            } catch (Exception x) {
                string message = string.Format(CultureInfo.InvariantCulture, "Unable to load XML document {0}", fileName);
                m_log.Warn(message, x);
                return;
            }

            XmlNode foundUpgradPathNode = null;

            if (!timingOnly) {
                // find paths.
                string searchStr = "";
                // Roxo path files key versions by the major-minor string, while other files use
                // the major-minor-build-revision string of the same source version.
                if (fileName.Contains("FFU-Roxo"))
                    searchStr = version.SourceVersionInfo.ToMajorMinorString();
                else
                    searchStr = version.SourceVersionInfo.ToMajorMinorBuildRevisionString();

                // Every Versions element whose ID equals the search string is tried in document
                // order, and its parent FWVersion holds the candidate path. The loop stops at the
                // first candidate that ends with UpdateAvailable true, so a later candidate can
                // still win when an earlier one is excluded.
                foreach (XmlNode pathsNode in ffuPathsDoc.SelectNodes(string.Format(CultureInfo.InvariantCulture, "//FFUPaths/UpgradePaths/FWVersion/Versions[@ID=\"{0}\"]", searchStr))) {
                    if (pathsNode != null) {
                        foundUpgradPathNode = pathsNode.ParentNode;
                        // FWValidUpgrade must exist and carry a Version attribute. The target
                        // version is set from it even if the filters below then make the update
                        // unavailable.
                        XmlNode validUpgradePath = foundUpgradPathNode.SelectSingleNode("FWValidUpgrade");

                        Dictionary<string, string> UpdateStringIDsAndDefaults = new Dictionary<string, string>();
                        Version v = new Version(validUpgradePath.Attributes["Version"].Value);
                        version.TargetVersionInfo = v;

                        // The wireless app ID and firmware configuration attributes are optional;
                        // an app ID that does not parse as an integer is ignored rather than
                        // thrown.
                        XmlAttribute targetWirelessAppIdAttr = validUpgradePath.Attributes["WirelessAppId"];
                        if (targetWirelessAppIdAttr != null) {
                            int targetWirelessAppId;
                            if (int.TryParse(targetWirelessAppIdAttr.Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out targetWirelessAppId)) {
                                version.TargetFirmwareWirelessAppId = targetWirelessAppId;
                            }
                        }

                        XmlAttribute targetFirmwareConfigAttr = validUpgradePath.Attributes["FirmwareConfiguration"];
                        if (targetFirmwareConfigAttr != null) {
                            version.TargetFirmwareConfig = FirmwareConfig.Parse(targetFirmwareConfigAttr.Value);
                        }

                        // Starts out available; the Product and TargetAudience rules below can
                        // only narrow or restore this, and with no Product nodes it stays true.
                        version.UpdateAvailable = true;

                        // check invalid upgrade paths
                        foreach (XmlNode productNode in validUpgradePath.SelectNodes("Product")) {
                            // Each filter attribute gives a three-state check: null when the
                            // attribute is absent (matches anything), true when the instrument's
                            // value is in the comma list, and false otherwise. A node applies only
                            // when every present attribute matches. Exclude="y" then makes the
                            // update unavailable and a plain node makes it available, and the
                            // first applying node ends the scan. Example: ProductFamily="3,5" with
                            // Style absent, for family 5, gives pfcheck true and check3 null, so
                            // the node applies.
                            bool setUpdate = true;
                            XmlAttributeCollection productAttributes = productNode.Attributes;

                            bool? pfcheck = false;
                            bool? check3 = false;
                            bool? mtrxcheck = false;
                            bool exclude = false;

                            // Exclude="all", in any case, marks the update unavailable without
                            // checking attributes, but scanning goes on, so a later applying node
                            // can set it available again.
                            if (productAttributes.GetNamedItem("Exclude") != null) {
                                if (productAttributes.GetNamedItem("Exclude").Value.ToLower(CultureInfo.InvariantCulture) == "all") {
                                    version.UpdateAvailable = false;
                                    continue;
                                } else if (productAttributes.GetNamedItem("Exclude").Value.ToLower(CultureInfo.InvariantCulture) == "y") {
                                    exclude = true;
                                }
                            }

                            if (productAttributes.GetNamedItem("ProductFamily") != null) {
                                string[] s = productAttributes.GetNamedItem("ProductFamily").Value.Split(',');
                                foreach (string item in s) {
                                    // Every list item must be an integer; a non-numeric item makes
                                    // Convert.ToInt32 throw a FormatException out of the method.
                                    int pf = Convert.ToInt32(item, CultureInfo.InvariantCulture);
                                    if (instConfig.ProductFamilyID == pf) {
                                        pfcheck = true;
                                        break;
                                    }
                                }
                            } else {
                                pfcheck = null;
                            }
                            if (productAttributes.GetNamedItem("Style") != null) {
                                string[] s = productAttributes.GetNamedItem("Style").Value.Split(',');
                                foreach (string item in s) {
                                    int S = Convert.ToInt32(item, CultureInfo.InvariantCulture);
                                    if (instConfig.StyleID == S) {
                                        check3 = true;
                                        break;
                                    }
                                }
                            } else {
                                check3 = null;
                            }
                            if (productAttributes.GetNamedItem("Matrix") != null) {
                                string[] s = productAttributes.GetNamedItem("Matrix").Value.Split(',');
                                foreach (string item in s) {
                                    // Matrix is compared as text using the instrument matrix's
                                    // leading-zero form, so list entries must be written in that
                                    // form to match.
                                    if ((instConfig.Matrix).ToStringWithLeadingZero() == item) {
                                        mtrxcheck = true;
                                        break;
                                    }
                                }
                            } else {
                                mtrxcheck = null;
                            }
                            setUpdate = (pfcheck == null || pfcheck == true) && (check3 == null || check3 == true) && (mtrxcheck == null || mtrxcheck == true);
                            if (setUpdate && exclude) {
                                version.UpdateAvailable = false;
                                break;
                            }
                            if (setUpdate && !exclude) {
                                version.UpdateAvailable = true;
                                break;
                            }
                        }

                        // Audience rules run only if the product rules left the update available.
                        // They follow the same three-state, first-applying-node logic, matching
                        // the translation manager's target audience and locale case-insensitively.
                        if (version.UpdateAvailable) {
                            foreach (XmlNode audienceNode in validUpgradePath.SelectNodes("TargetAudience")) {
                                bool setUpdate = true;
                                XmlAttributeCollection audienceAttributes = audienceNode.Attributes;

                                bool? pfcheck = false;
                                bool? localeCheck = false;
                                bool exclude = false;

                                if (audienceAttributes.GetNamedItem("Exclude") != null) {
                                    if (audienceAttributes.GetNamedItem("Exclude").Value.ToLower(CultureInfo.InvariantCulture) == "all") {
                                        version.UpdateAvailable = false;
                                        continue;
                                    } else if (audienceAttributes.GetNamedItem("Exclude").Value.ToLower(CultureInfo.InvariantCulture) == "y") {
                                        exclude = true;
                                    }
                                }

                                if (audienceAttributes.GetNamedItem("ID") != null) {
                                    string[] s = audienceAttributes.GetNamedItem("ID").Value.Split(',');
                                    foreach (string item in s) {
                                        if (Translation.TranslationManager.TargetAudience.ToLower(CultureInfo.InvariantCulture) == item.ToLower(CultureInfo.InvariantCulture)) {
                                            pfcheck = true;
                                            break;
                                        }
                                    }
                                } else {
                                    pfcheck = null;
                                }
                                if (audienceAttributes.GetNamedItem("Locale") != null) {
                                    string[] s = audienceAttributes.GetNamedItem("Locale").Value.Split(',');
                                    foreach (string item in s) {
                                        if (Translation.TranslationManager.Locale.ToLower(CultureInfo.InvariantCulture) == item.ToLower(CultureInfo.InvariantCulture)) {
                                            localeCheck = true;
                                            break;
                                        }
                                    }
                                } else {
                                    localeCheck = null;
                                }
                                setUpdate = (pfcheck == null || pfcheck == true) && (localeCheck == null || localeCheck == true);
                                if (setUpdate && exclude) {
                                    version.UpdateAvailable = false;
                                    break;
                                }
                                if (setUpdate && !exclude) {
                                    version.UpdateAvailable = true;
                                    break;
                                }
                            }
                        }
                        if (version.UpdateAvailable) {

                            // Feature string IDs are collected into a dictionary, so a repeated ID
                            // makes Add throw. Each ID is translated, and the DefaultText
                            // attribute is used when the translation is null or empty; results are
                            // appended to version.Descriptions.
                            UpdateStringIDsAndDefaults.Clear();

                            foreach (XmlNode featureNode in validUpgradePath.SelectNodes("FeatureStringID")) {
                                string id = featureNode.Attributes["ID"].Value;
                                string DefaultText = featureNode.Attributes["DefaultText"].Value;
                                UpdateStringIDsAndDefaults.Add(id, DefaultText);
                            }
                            foreach (KeyValuePair<string, string> idDefaultTextPair in UpdateStringIDsAndDefaults) {
                                string description = AudiologyTranslator.GetString(idDefaultTextPair.Key);
                                if (description == null || description == string.Empty) {
                                    version.Descriptions.Add(idDefaultTextPair.Value);
                                } else {
                                    version.Descriptions.Add(description);
                                }
                            }
                            // At most one CriticalUpdate node is allowed, and it must carry
                            // Message; the translated message wins over DefaultText. Critical and
                            // Force take effect only for the literal "true" in any case, and Force
                            // also marks the update required.
                            XmlNodeList updateType = validUpgradePath.SelectNodes("CriticalUpdate");
                            if (updateType.Count > 1) {
                                throw new Exception("Only 1 'CriticalUpdate' node allowed per version.");
                            }
                            foreach (XmlNode updateNode in updateType) {
                                XmlAttributeCollection updateAttributes = updateNode.Attributes;

                                if (updateAttributes.GetNamedItem("Message") != null) {
                                    string message = AudiologyTranslator.GetString(updateAttributes.GetNamedItem("Message").Value);
                                    string defaultText = updateAttributes.GetNamedItem("DefaultText").Value;
                                    version.CriticalUpdateMessage = string.IsNullOrEmpty(message) ? defaultText : message;
                                } else {
                                    throw new Exception("Message required with Critical/Forced update.");
                                }
                                if (updateAttributes.GetNamedItem("Critical") != null) {
                                    if (updateAttributes.GetNamedItem("Critical").Value.ToLower(CultureInfo.InvariantCulture) == "true") {
                                        version.CriticalUpdate = true;
                                    }
                                }
                                if (updateAttributes.GetNamedItem("Force") != null) {
                                    if (updateAttributes.GetNamedItem("Force").Value.ToLower(CultureInfo.InvariantCulture) == "true") {
                                        version.ForceUpdate = true;
                                        version.UpdateRequired = true;
                                    }
                                }
                            }
                            {

                                // An update string is kept when it has no Programmers list or when
                                // that list names the current programmer. Only non-empty
                                // translations are added; unlike features, there is no
                                // default-text fallback.
                                List<string> updateStringIDsToInclude = new List<string>();

                                foreach (XmlNode updateStringIDNode in validUpgradePath.SelectNodes("UpdateStringID")) {
                                    var updateStringIDAttributes = updateStringIDNode.Attributes;
                                    string id = updateStringIDAttributes["ID"].Value;

                                    if (updateStringIDAttributes.GetNamedItem("Programmers") != null) {
                                        string[] programmers = updateStringIDAttributes.GetNamedItem("Programmers").Value.Split(',');
                                        foreach (string prog in programmers) {
                                            if (prog.ToLower(CultureInfo.InvariantCulture) == curProgrammer.ToLower(CultureInfo.InvariantCulture)) {
                                                updateStringIDsToInclude.Add(id);
                                                break;
                                            }
                                        }
                                    } else {
                                        updateStringIDsToInclude.Add(id);
                                    }
                                }

                                foreach (string updateString in updateStringIDsToInclude) {
                                    string translatedString = AudiologyTranslator.GetString(updateString);
                                    if (!string.IsNullOrEmpty(translatedString)) {
                                        version.AdditionalDescriptions.Add(translatedString);
                                    }
                                }

                                supportedProgrammers.Clear();

                                // SupportedProgrammers sets the list used for timing filtering;
                                // when the node exists it must carry a Programmers attribute.
                                XmlNode progNode = validUpgradePath.SelectSingleNode("SupportedProgrammers");
                                if (progNode != null) {
                                    string[] programmers = progNode.Attributes["Programmers"].Value.Split(',');
                                    foreach (string prog in programmers) {
                                        supportedProgrammers.Add(prog);
                                    }
                                }
                            }
                        }
                    } else {
                        version.TargetVersionInfo = version.SourceVersionInfo;
                    }

                    if (version.UpdateAvailable) {
                        break;
                    }
                }
            }

            // look for reboot times.

            XmlNode newFoundUpgradPathNode = ffuPathsDoc.SelectSingleNode(string.Format(CultureInfo.InvariantCulture, "//FFUPaths/Timings/FWVersion[@Major=\"{0}\"]", version.SourceVersionInfo.Major.ToString(CultureInfo.InvariantCulture)));
            // Timings are chosen by the source version's major number alone and are read even in
            // timingOnly mode; with no matching FWVersion element, no times are added.
            if (newFoundUpgradPathNode != null) {
                foreach (XmlNode timingNode in newFoundUpgradPathNode.ChildNodes) {
                    var timingAttributes = timingNode.Attributes;

                    string type = timingAttributes["Type"].Value;

                    // Each child needs Type, Min and Max attributes with invariant-culture
                    // numbers. Times are stored as (min, max) keyed by programmer type, so
                    // Min="30" Max="90" becomes (30, 90).
                    double timeMax = Convert.ToDouble(timingAttributes["Max"].Value, CultureInfo.InvariantCulture);
                    double timeMin = Convert.ToDouble(timingAttributes["Min"].Value, CultureInfo.InvariantCulture);
                    // match timings for programmer.

                    // we can add timings for programmers we don't currently support.  Zero length means optional (supports all)
                    if (supportedProgrammers.Count == 0 || supportedProgrammers.Contains(type)) {
                        version.UpgradeTimes.Add(type, new Tuple<double, double>(timeMin, timeMax));
                    }
                }
            }
        }

        /// <summary>
        /// Virtual default that supplies no upgrade info for a discovered version.
        /// </summary>
        public virtual HAFirmwareFieldUpgradeInfo GetWirelessDiscoveryFFUInfo(Version versionInfo) {
            return null;
        }

        #region ParameterSetSearchItem

        /// <summary>
        /// Pairs one serialized parameter-set XML string with the label of its source; that label
        /// becomes the whereFound text in GetParameterValueFromParameterSets.
        /// </summary>
        internal struct ParameterSetSearchItem {
            public string ParameterSet { get; set; }
            public string Type { get; set; }
        }

        #endregion ParameterSetSearchItem

        #region Save Files

        #region RegexMatchIndexAndLength
        /// <summary>
        /// A character range inside serialized parameter text; removals are collected as these
        /// ranges first and applied afterwards.
        /// </summary>
        class RegexMatchIndexAndLength {
            public RegexMatchIndexAndLength() { }
            public RegexMatchIndexAndLength(int index, int length) {
                Index = index;
                Length = length;
            }
            public int Index { get; set; }
            public int Length { get; set; }
        }
        #endregion RegexMatchIndexAndLength
        /// <summary>
        /// Gets the filepaths for saving conatainer file. Filenames are made up of the huid.
        /// </summary>
        /// <param name="huid">The HUID of the instrument.</param>
        /// <param name="EEPROMfilePath">The EEPROM filepath.</param>
        /// <param name="ParamFilePath">The param file path.</param>
        /// <param name="appPath">The application path</param>
        /// <param name="AdjFileName">Name of the adj file.</param>
        /// <param name="migrateParametersFileName">Name of the migrate parameters file.</param>
        internal static void GetFFUFilePaths(HybridID huid, out string EEPROMfilePath, out string ParamFilePath, out string appPath, out string AdjFileName, out string migrateParametersFileName) {
            // Only the first call resolves and creates the folder, and its appPath output is
            // reused for the par, adj and migrate names. The result is "{huid}-prm.ffu",
            // "{huid}-par.ffu" and so on, all in one folder.
            EEPROMfilePath = GetFFUFilePath(huid, "prm", out appPath);
            ParamFilePath = GetFFUFilePath(huid, appPath, "par");
            AdjFileName = GetFFUFilePath(huid, appPath, "adj");
            migrateParametersFileName = GetFFUFilePath(huid, appPath, "migrate");
        }

        /// <summary>
        /// Gets the ffu file path.
        /// </summary>
        /// <param name="huid">The huid.</param>
        /// <param name="path">The path.</param>
        /// <param name="suffix">The suffix.</param>
        /// <returns>A complete path to the specified FFU file.</returns>
        internal static string GetFFUFilePath(HybridID huid, string path, string suffix) {
            // The file name is the HybridID's string form, a hyphen, the suffix and ".ffu".
            return System.IO.Path.Combine(path, string.Format(CultureInfo.InvariantCulture, "{0}-{1}.ffu", huid, suffix));
        }
        internal static string GetFFUFilePath(HybridID huid, string suffix, out string appPath) {
            // The folder is LocalApplicationData\Zenrovio\InspireOS. CreateDirectory runs only when
            // the folder is absent.
            appPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            appPath = System.IO.Path.Combine(appPath, "Zenrovio");
            appPath = System.IO.Path.Combine(appPath, "InspireOS");

            if (!Directory.Exists(appPath)) {
                Directory.CreateDirectory(appPath);
            }

            return GetFFUFilePath(huid, appPath, suffix);
        }

        /// <summary>
        /// Gets the ffu file path.
        /// </summary>
        /// <param name="huid">The huid.</param>
        /// <param name="suffix">The suffix.</param>
        /// <returns>A complete path to the specified FFU file.</returns>
        internal static string GetFFUFilePath(HybridID huid, string suffix) {
            // Convenience overload that discards the folder path.
            string appPath;
            return GetFFUFilePath(huid, suffix, out appPath);
        }

        /// <summary>
        /// Saves the parameters to a parameter file.
        /// </summary>
        /// <param name="ai">The ai.</param>
        /// <param name="ParamFileName">Name of the param file.</param>
        /// <param name="paramsToNotSerialize">Items contained in this collection will not be serialized in the param file.</param>
        internal static void SaveParametersToFile(IAudiologyInstrument ai, string ParamFileName, List<Tuple<string, string>> paramsToNotSerialize = null, List<string> blocksToNotSerialize = null) {
            // Sirius and Spirit instruments get the raw serialization written as-is, through a
            // StreamWriter with its default encoding: no parameter or block filtering and no
            // encryption. Every other group goes through the filtering and encryption below.
            if (ai.Definition.AudiologyInstrumentConfig.ProductFamilyGroup == ProductFamilyGroup.Sirius
                || ai.Definition.AudiologyInstrumentConfig.ProductFamilyGroup == ProductFamilyGroup.Spirit) {
                using (FileStream paramFileStream = new FileStream(ParamFileName, FileMode.Create, FileAccess.ReadWrite)) {
                    using (System.IO.StreamWriter sw0 = new System.IO.StreamWriter(paramFileStream)) {
                        sw0.Write(ai.Serialize());
                        sw0.Close();
                    }
                }
                return;
            }


            FileStream serializationFileStream = null;

            EncryptionType encryptionType = EncryptionType.PlainText;
            // Encryption is DES unless the PreferUnencryptedFWDEF setting equals "true" ignoring
            // case, the same rule SaveDataFile uses.
            if (string.Compare(SDKAppSettings.GetAppSettingFromAnywhere("PreferUnencryptedFWDEF"), "true", true, CultureInfo.InvariantCulture) != 0) {
                encryptionType = EncryptionType.DES;
            }
            using (serializationFileStream = new FileStream(ParamFileName, FileMode.Create, FileAccess.Write, FileShare.Write)) {

                List<RegexMatchIndexAndLength> chunksToRemove = new List<RegexMatchIndexAndLength>();
                
                string strParams = ai.Serialize();

                StringBuilder sb = new StringBuilder(strParams);

                if (paramsToNotSerialize != null) {
                    foreach (var paramBlock in paramsToNotSerialize) {
                        if (paramBlock?.Item1 != null) {
                            // Item1 is a parameter ID prefix and Item2 an optional memory block
                            // type. With a block, only matches inside that Memory element are
                            // collected; without one, matches anywhere are collected. Ranges are
                            // all measured against the unmodified text and removed together
                            // afterwards.
                            string searchPrefix = "<Parameter ID=\"" + paramBlock.Item1;

                            if (!string.IsNullOrEmpty(paramBlock.Item2)) {
                                chunksToRemove.AddRange(
                                    RemoveParameterStringInSpecificBlock(searchPrefix,
                                                                         sb,
                                                                         paramBlock.Item2));
                            } else {
                                chunksToRemove.AddRange(GetParameterStringRangesToRemove(searchPrefix, sb));
                            }
                        }
                    }
                }


                // Ranges whose start index occurs more than once across all requests are dropped
                // entirely; the rest are sorted by ascending start.
                List<RegexMatchIndexAndLength> listOfChunksToRemove = chunksToRemove.Where(x => chunksToRemove.Count(y => y.Index == x.Index) == 1).OrderBy(x => x.Index).ToList();

                // Removing in ascending order shifts each later range left by everything already
                // removed. Example: ranges (10, 5) and (30, 8) are removed at 10 and then at 30 -
                // 5 = 25. The arithmetic assumes the kept ranges do not overlap.
                int indexDifference = 0; // accounts for the fact that we already removed some stuff
                foreach (var chunkToRemove in listOfChunksToRemove) {
                    sb.Remove(chunkToRemove.Index - indexDifference, chunkToRemove.Length);
                    indexDifference += chunkToRemove.Length;
                }

                strParams = sb.ToString();

                if (blocksToNotSerialize != null) {
                    foreach (string blockId in blocksToNotSerialize) {
                        // Whole blocks are cut from "<id" to the next "id>", across lines,
                        // together with the line breaks that follow.
                        strParams = RemoveParameterString("<" + blockId, strParams, blockId + ">");
                    }
                }

                // ASCIIEncoding turns any non-ASCII character into '?', so only 7-bit text reaches
                // the encryptor.
                ASCIIEncoding encoding = new ASCIIEncoding();
                byte[] dataToEncrypt = encoding.GetBytes(strParams);

                byte[] identifierEncrypted = new DataEncryptor().Encrypt(dataToEncrypt, "ENCRYPTION_KEY_PLACEHOLDER", encryptionType);
                serializationFileStream.Write(identifierEncrypted, 0, Convert.ToInt32(identifierEncrypted.Length));
            }
        }

        /// <summary>
        /// String variant. Without a suffix it removes from the prefix to the first "/&gt;"; with
        /// one it removes up to the first occurrence of the suffix. Singleline lets "." cross line
        /// breaks, trailing CR/LF characters go too, and every match is replaced.
        /// </summary>
        private static string RemoveParameterString(string searchParamPrefix, string serializedData, string searchParamSuffix = "") {
            string regex = searchParamPrefix + ".*?/>[\\r\\n]*";
            if (searchParamSuffix != "") {
                regex = searchParamPrefix + ".*?" + searchParamSuffix + "[\\r\\n]*";
            }
            return System.Text.RegularExpressions.Regex.Replace(serializedData, regex, String.Empty, System.Text.RegularExpressions.RegexOptions.Singleline);
        }

        /// <summary>
        /// StringBuilder variant that removes in place. Ranges come back ordered by descending
        /// index, so removing from the end keeps the earlier indexes valid.
        /// </summary>
        private static void RemoveParameterString(string searchParamPrefix, StringBuilder serializedData, string searchParamSuffix = "") {
            List<RegexMatchIndexAndLength> chunksToRemove = GetParameterStringRangesToRemove(searchParamPrefix, serializedData, searchParamSuffix);
            foreach (var chunkToRemove in chunksToRemove) {
                serializedData.Remove(chunkToRemove.Index, chunkToRemove.Length);
            }
        }

        /// <summary>
        /// Without a suffix the pattern needs a word boundary after the prefix, so an ID prefix
        /// "Gain" matches ID="Gain" but not ID="Gain2". The element must end in "/&gt;" followed
        /// only by whitespace up to the line end, and "." does not cross lines here. The offset
        /// shifts results back to positions in a containing string.
        /// </summary>
        private static List<RegexMatchIndexAndLength> GetParameterStringRangesToRemove(string searchParamPrefix, StringBuilder serializedData, string searchParamSuffix = "", int offsetIntoContainingString = 0) {
            string regex = searchParamPrefix + "\\b.*?/>\\s*?$";
            if (searchParamSuffix != "") {
                regex = searchParamPrefix + ".*?" + searchParamSuffix + "[\\r\\n]*";
            }

            // Matches are sorted by descending index and grouped by start, and the longest match
            // per start is kept, giving one range per position with the highest first.
            var allMatches = System.Text.RegularExpressions.Regex.Matches(serializedData.ToString(), regex, System.Text.RegularExpressions.RegexOptions.Multiline)
                                .Cast<System.Text.RegularExpressions.Match>()
                                    .Where(m => m.Success).OrderByDescending(m => m.Index).GroupBy(m => m.Index).ToList();

            List<System.Text.RegularExpressions.Match> removeMatches = new List<System.Text.RegularExpressions.Match>(allMatches.Count);


            foreach (var matchResult in allMatches) {
                var longestChunk = matchResult.OrderBy(m => m.Length).Last();
                removeMatches.Add(longestChunk);
            }

            return removeMatches.Select(x => new RegexMatchIndexAndLength(x.Index + offsetIntoContainingString, x.Length)).ToList();

        }

        /// <summary>
        /// parameterId here is the full "&lt;Parameter ID=..." prefix. Each Memory element whose
        /// Type equals memoryBlock is matched from its opening tag to the first line that begins
        /// with optional whitespace and "&lt;/Memory&gt;". Only that element's text is searched,
        /// and hits are converted back to positions in the whole string.
        /// </summary>
        private static List<RegexMatchIndexAndLength> RemoveParameterStringInSpecificBlock(string parameterId, StringBuilder serializedData, string memoryBlock) {
            string regex = "<Memory Type=\"" + memoryBlock + "\".*?>.*?$.*?^\\s*<\\/Memory>";

            System.Text.RegularExpressions.MatchCollection memoryMatches =
                System.Text.RegularExpressions.Regex.Matches(serializedData.ToString(),
                                                             regex,
                                                             System.Text.RegularExpressions.RegexOptions.Multiline | System.Text.RegularExpressions.RegexOptions.Singleline);

            List<RegexMatchIndexAndLength> matchesToRemove = new List<RegexMatchIndexAndLength>();


            foreach (var memoryBlkMatch in memoryMatches?.Cast<System.Text.RegularExpressions.Match>() ?? new System.Text.RegularExpressions.Match[0]) {

                int memoryBlkMatchOffset = memoryBlkMatch.Index;
                // Copies the matched element into its own builder so the parameter pattern's line
                // anchors only see lines inside that block.
                StringBuilder memoryBlk = new StringBuilder(serializedData.ToString(), memoryBlkMatchOffset, memoryBlkMatch.Length, memoryBlkMatch.Length);

                matchesToRemove.AddRange(GetParameterStringRangesToRemove(parameterId, memoryBlk, offsetIntoContainingString: memoryBlkMatchOffset));
            }

            return matchesToRemove;
        }

        /// <summary>
        /// Saves the EEPROM contents to a file in XML format.
        /// </summary>
        /// <param name="EEPROMfileName">The file path we want to store the XML in.</param>
        /// <param name="hia">The aid we are reading the RAM/EEPROM from.</param>
        /// <param name="cDef"></param>
        /// <param name="sourceVersion"></param>
        /// <param name="targetVersion"></param>
        /// <param name="useRoxoFormat"></param>
        /// <param name="paramsToNotSerialize"></param>
        internal void SaveEEPROMToFile(string EEPROMfileName, HIAInstrument hia, FFUCommDef cDef, Version sourceVersion, Version targetVersion, bool useRoxoFormat, uint ProductUpgradeRequestedID, List<Tuple<string, string>> paramsToNotSerialize = null) {
            // Builds a header holding the source version, the firmware configuration as five
            // two-digit fields (platform 3 becomes "03"), the target version, circuit identifiers
            // and the requested product upgrade ID. Block data and a RenoSSI RAM range follow. The
            // orchestrator filters the finished text before it is encrypted to disk. Versions use
            // major.minor in Roxo format and the longer form otherwise, matching the path-file
            // keys.
            var ei = (Engineering.Instrument.EngineeringInstrument)hia;
            var fwdef = cDef.FirmwareData;

            string source3digitVer = useRoxoFormat ? sourceVersion.ToMajorMinorString() : sourceVersion.ToMajorMinorBuildRevisionString();
            string target3digitVer = useRoxoFormat ? targetVersion.ToMajorMinorString() : targetVersion.ToMajorMinorBuildRevisionString();

            StringBuilder sb = new StringBuilder();

            sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "<Root>"));
            sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "\t<FWVersion Version=\"{0}\" />", source3digitVer));
            sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "\t<FWConfig Version=\"{0}.{1}.{2}.{3}.{4}\" />",
                ei.FirmwareData.FirmwareConfig.PlatformID.ToString("D2", CultureInfo.InvariantCulture),
                ei.FirmwareData.FirmwareConfig.PlatformVersion.ToString("D2", CultureInfo.InvariantCulture),
                ei.FirmwareData.FirmwareConfig.FirmwareID.ToString("D2", CultureInfo.InvariantCulture),
                ei.FirmwareData.FirmwareConfig.FittingBreakingVersion.ToString("D2", CultureInfo.InvariantCulture),
                ei.FirmwareData.FirmwareConfig.FittingCompatibleVersion.ToString("D2", CultureInfo.InvariantCulture)));
            sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "\t<TargetFWVersion Version=\"{0}\" />", target3digitVer));
            sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "\t<Circuit ProductFamilyID=\"{0}\" Style=\"{1}\" Matrix=\"{2}\" DesignGroup=\"{3}\" CFP=\"{4}\" ProductLineInclude=\"{5}\" />",
                hia.Definition.AudiologyInstrumentConfig.ProductFamilyID, hia.Definition.AudiologyInstrumentConfig.StyleID, hia.Definition.AudiologyInstrumentConfig.Matrix, hia.Definition.AudiologyInstrumentConfig.DesignGroupID, hia.Definition.AudiologyInstrumentConfig.CircuitFeaturePackageID, hia.Definition.AudiologyInstrumentConfig.ProductLineIncludeID));
            sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "\t<ProductUpgradeIDRequested ID=\"{0}\" />", ProductUpgradeRequestedID));


            uint byteCnt;
            // includeEEPromBlock is false here, unlike the read path, and the byte count is not
            // used.
            var blocksToRead = GetMemoryBlocksToRead((FirmwareDefinition)fwdef, false, out byteCnt);

            List<MemoryTypeID> MemoryBlockList = new List<MemoryTypeID>();

            foreach (Zenrovio.Hia.Engineering.Firmware.Memory.MemoryBlockDefinition MemoryBlock in blocksToRead) {
                MemoryBlockList.Add(MemoryBlock.MemoryType);
            };

            // Skipped blocks are removed from the original list while the loop walks the copy.
            var MemoryBlockListCopy = MemoryBlockList.ToList(); //Copy to avoid "System.InvalidOperationException: Collection was modified; enumeration operation may not execute." when modifying a collection while enumerating.

            foreach (MemoryTypeID mbd in MemoryBlockListCopy) {
                if (IsBlockToSkipForSave(mbd)) {
                    MemoryBlockList.Remove(mbd);
                }
            }
            foreach (string blockId in cDef.BlocksToNotSave) {
                // Names in BlocksToNotSave are parsed ignoring case; an unknown name throws,
                // unlike the inclusion names below.
                MemoryTypeID typeId = (MemoryTypeID)Enum.Parse(typeof(MemoryTypeID), blockId, true);
                MemoryBlockList.Remove(typeId);
            }

            // Orchestrator-named extra blocks are added only if the firmware defines that type and
            // it is not already listed; unknown names are silently skipped by the catch.
            foreach (var blockName in _HAFirmwareUpgradeOrchestrator.GetMemoryBlockInclusionCollection()) {
                try {
                    MemoryTypeID blockIdToAdd = (MemoryTypeID)Enum.Parse(typeof(MemoryTypeID), blockName, true);

                    foreach (MemoryTypeID extraBlockId in fwdef.GetMemoryTypes().Where(mbd => blockIdToAdd == mbd).Where(mbd => !MemoryBlockList.Contains(mbd))) {
                        MemoryBlockList.Add(extraBlockId);
                        break;
                    }
                } catch {
                    // Do nothing
                }
            }

            m_log.Info("FFU Memory Block List Count = " + MemoryBlockList.Count.ToString(CultureInfo.InvariantCulture));

            // These block types are never written to the file even when listed; RAM content
            // reaches the file only through the RenoSSI range below.
            foreach (MemoryTypeID mtid in MemoryBlockList) {
                //We do not read/write MemoryTypeID 400 (LPC) so the programers does not update the installed LPC firmware.
                if (mtid != MemoryTypeID.LPC &&
                    mtid != MemoryTypeID.Cleartext && //Don't save Cleartext as vauses confusion for the COnverter Driver
                    mtid != MemoryTypeID.RAM &&
                    mtid != MemoryTypeID.RenoGDI &&
                    mtid != MemoryTypeID.SpecialParametersSoftware_Tatra5 &&
                    mtid != MemoryTypeID.CondTable &&
                    mtid != MemoryTypeID.CondTableSetup &&
                    mtid != MemoryTypeID.CondTableDebug &&
                    mtid != MemoryTypeID.Condesa_HA) {

                    //Only save the memory blocks for non-Paris products
                    if (!hia.Definition.AudiologyInstrumentConfig.ProductFamily.IsParisOrNewer()) {
                        // Raw block hex is written only for products older than Paris; newer
                        // products get parameter serializations only.
                        Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces.IMemoryBlockData mbd = fwdef.MemoryBlockCollection.CreateOrFind(mtid);
                        var memBlockData = ei.SerializeMemoryBlockAsHex(mbd);
                        sb.Append(memBlockData);
                    }

                    // Each block's parameters are written twice, first digital and then
                    // hexadecimal, and each form is filtered separately. A removal scoped to a
                    // block applies only when the block's enum name equals Item2 ignoring case;
                    // unscoped removals apply to every block.
                    var digSB = new StringBuilder(ei.SerializeParametersByMemoryType(mtid, Engineering.Instrument.EngineeringInstrument.SerializationParameterFormat.Digital));
                    if (paramsToNotSerialize != null) {
                        foreach (var paramBlock in paramsToNotSerialize) {
                            if (!string.IsNullOrEmpty(paramBlock?.Item1)) {
                                string searchPrefix = "<Parameter ID=\"" + paramBlock.Item1;

                                bool isParamScopedToSpecificBlock = !string.IsNullOrEmpty(paramBlock.Item2);
                                bool inCorrectBlock = isParamScopedToSpecificBlock && mtid.ToString().Equals(paramBlock.Item2, StringComparison.OrdinalIgnoreCase);

                                if (!isParamScopedToSpecificBlock || inCorrectBlock) {
                                    RemoveParameterString(searchPrefix, digSB);
                                }
                            }
                        }
                    }
                    sb.Append(digSB);


                    var hexSB = new StringBuilder(ei.SerializeParametersByMemoryType(mtid, Engineering.Instrument.EngineeringInstrument.SerializationParameterFormat.Hexidecimal));
                    if (paramsToNotSerialize != null) {
                        foreach (var paramBlock in paramsToNotSerialize) {
                            if (!string.IsNullOrEmpty(paramBlock?.Item1)) {
                                string searchPrefix = "<Parameter ID=\"" + paramBlock.Item1;

                                bool isParamScopedToSpecificBlock = !string.IsNullOrEmpty(paramBlock.Item2);
                                bool inCorrectBlock = isParamScopedToSpecificBlock && mtid.ToString().Equals(paramBlock.Item2, StringComparison.OrdinalIgnoreCase);
                                
                                if (!isParamScopedToSpecificBlock || inCorrectBlock) {
                                    RemoveParameterString(searchPrefix, hexSB);
                                }
                            }
                        }
                    }

                    sb.Append(hexSB);
                }
            }

            // The RenoSSI section holds a RAM slice whose start and length come from the
            // orchestrator, the same range the read path fetches last.
            Zenrovio.Hia.Engineering.Firmware.Memory.MemoryRange range = new Zenrovio.Hia.Engineering.Firmware.Memory.MemoryRange();
            range.StartAddress = _HAFirmwareUpgradeOrchestrator.GetRenoSSIStartAddress();
            range.Length = _HAFirmwareUpgradeOrchestrator.GetRenoSSILength();

            sb.Append(string.Format(CultureInfo.InvariantCulture, "{0}\t<RenoSSI>{0}", Environment.NewLine));
            var loadRam = ei.SerializeMemoryRangeAsHex(fwdef.MemoryBlockCollection.CreateOrFind(MemoryTypeID.RAM), range);
            sb.Append(loadRam.ToString());
            sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "\t</RenoSSI>"));

            sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "</Root>"));

            string eepromText = sb.ToString();
            // The orchestrator sees the finished text last, so it can drop serialized blocks and
            // add preserved parameters after everything else is in place.
            eepromText = _HAFirmwareUpgradeOrchestrator.FilterSerializedMemoryBlocksAndAddSpecifiedParametersToPreserve(eepromText);

            SaveDataFile(EEPROMfileName, eepromText);
        }


        /// <summary>
        /// Saves the data file.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="xmlString">The XML string.</param>
        internal static void SaveDataFile(string fileName, string xmlString) {
            // Encrypts with DES unless PreferUnencryptedFWDEF is "true" in any case. The text is
            // ASCII-encoded first, so non-ASCII characters become '?', and FileMode.Create
            // overwrites an existing file.
            EncryptionType encryptionType = EncryptionType.DES;
            if (string.Compare(SDKAppSettings.GetAppSettingFromAnywhere("PreferUnencryptedFWDEF"), "true", true, CultureInfo.InvariantCulture) == 0) {
                encryptionType = EncryptionType.PlainText;
            }
            ASCIIEncoding encoding = new ASCIIEncoding();
            byte[] dataToEncrypt = encoding.GetBytes(xmlString);

            byte[] encrypted = new DataEncryptor().Encrypt(dataToEncrypt, "ENCRYPTION_KEY_PLACEHOLDER", encryptionType);
            using (FileStream paramFileStream = new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite)) {
                paramFileStream.Write(encrypted, 0, encrypted.Length);
                paramFileStream.Close();
            }
        }
        #endregion Save Files

        /// <summary>
        /// Applies parameter overrides from the subclass's rule XML for the old/new versions. For
        /// each Product node matching the instrument, each Parameter child sets an acoustic or
        /// digital value, taken from its own text or from stored parameter sets, and appends a log
        /// line to sb. Each touched block is written back to the instrument once, after all rules
        /// are applied.
        /// </summary>
        internal void HAFirmwareUpgradePostProcessing(FFUCommDef ffuCommDef, IAudiologyInstrument ai, string oldFW, string newFW, InstrumentHandle handle, Engineering.Firmware.Interfaces.IFirmwareData fwdef, StringBuilder sb) {
            

            m_log.Info("HAFirmwareUpgradePostProcessing(): Start");
            List<MemoryTypeID> MemoryBlockList = new List<MemoryTypeID>();

            Engineering.Instrument.EngineeringInstrument ei = (Engineering.Instrument.EngineeringInstrument)(HIAInstrument)ai;
            // Best-fit, ship and branding parameter sets are fetched before the rule text is
            // checked, so they are gathered even when nothing is applied.
            Dictionary<int, string[]> parameterSets = HIAInstrumentBuilder.GetBestFitParametersAllMemories(ai, ai.Definition.AudiologyInstrumentConfig);
            List<string> shipParameters = Zenrovio.Hia.Audiology.InstrumentBase.Hia.HIAInstrumentBuilder.GetShipSettingParameters(ai, ai.Definition.AudiologyInstrumentConfig);
            List<string> brandingParameters = Zenrovio.Hia.Audiology.InstrumentBase.Hia.HIAInstrumentBuilder.GetBrandingParameters(ai, ai.Definition.AudiologyInstrumentConfig);

            // -- Get the file from XML
            string postProcessingXMLstring = GetFFUPostProcessingXMLstring(oldFW, newFW);

            if (postProcessingXMLstring == null || postProcessingXMLstring == string.Empty) {
                return;
            }

            char[] XmlFinalText = postProcessingXMLstring.ToCharArray();

            // The rule text is re-encoded as UTF-8 and loaded through a memory stream.
            MemoryStream ms = new MemoryStream(Encoding.UTF8.GetBytes(XmlFinalText));
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(ms);

            foreach (XmlNode node in xmlDoc.SelectNodes("//Product")) {
                XmlAttributeCollection nodeAttributes = node.Attributes;

                // Attributes are checked in order, an absent attribute matches anything, and the
                // node applies only if all present ones match. Matrix compares the plain ToString
                // form here, not the leading-zero form used in LoadUpgradeInfoFromXML.
                bool test = true;
                if (test && nodeAttributes.GetNamedItem("ProductFamily") != null) {
                    test = false;
                    string[] s = nodeAttributes.GetNamedItem("ProductFamily").Value.Split(',');
                    foreach (string item in s) {
                        int pf = Convert.ToInt32(item, CultureInfo.InvariantCulture);
                        if (ai.Definition.AudiologyInstrumentConfig.ProductFamilyID == pf) {
                            test = true;
                            break;
                        }
                    }
                }
                if (test && nodeAttributes.GetNamedItem("Style") != null) {
                    string[] s = nodeAttributes.GetNamedItem("Style").Value.Split(',');
                    test = s.Any(style => ai.Definition.AudiologyInstrumentConfig.StyleID == Convert.ToInt32(style, CultureInfo.InvariantCulture));
                }
                if (test && nodeAttributes.GetNamedItem("Matrix") != null) {
                    string[] s = nodeAttributes.GetNamedItem("Matrix").Value.Split(',');
                    test = s.Any(matrix => (ai.Definition.AudiologyInstrumentConfig.Matrix).ToString() == matrix);
                }
                if (test) {
                    HIAInstrument hiaInstrument = (HIAInstrument)ai;

                    foreach (XmlNode paramode in node.SelectNodes("Parameter")) {
                        string PName = paramode.Attributes["Name"].Value;
                        // Name, Chan, Block and AD are all required; Chan is parsed as ushort, so
                        // it must be between 0 and 65535.
                        int Chan = ushort.Parse(paramode.Attributes["Chan"].Value, CultureInfo.InvariantCulture);
                        string mblk = paramode.Attributes["Block"].Value; //The Instrument memory block
                        string DorA = paramode.Attributes["AD"].Value; // Digital or Acoustic parameter

                        double data = double.NaN;
                        string WhereItemWasSerialized = "XML";

                        //If use ParamSetValue then look in ParameterSets to get the PSVal
                        bool useParamSetValue = false;
                        
                        if (paramode.Attributes["UseParamSetValue"] != null) {
                            useParamSetValue = bool.Parse(paramode.Attributes["UseParamSetValue"].Value);
                        } 

                        // With UseParamSetValue="true" the value comes from the first matching
                        // best-fit, ship or branding entry, and the source label goes into the log
                        // line; when nothing matches, the state keeps the value it was built with.
                        // Otherwise the element's text is parsed as an invariant-culture number.
                        if (useParamSetValue) {
                            //We have to look in the serialized parameter sets for this
                            HIAParameterStateExtended paramToLookFor = new HIAParameterStateExtended(mblk,
                                                                (ParamIdentifier)Enum.Parse(typeof(ParamIdentifier), PName.ToString()),
                                                                Chan,
                                                                data);
                            GetParameterValueFromParameterSets(paramToLookFor,
                                    parameterSets,
                                    shipParameters,
                                    brandingParameters,
                                    ei.FirmwareData.FirmwareSpecification.RamEepromSpecification,
                                    out WhereItemWasSerialized);
                            data = paramToLookFor.ParameterState.Value;
                        } else {
                            data = double.Parse(paramode.InnerText, CultureInfo.InvariantCulture);
                        }

                        m_log.Debug(string.Format(CultureInfo.InvariantCulture, "HAFirmwareUpgradePostProcessing() - Setting - Block:{0}, Parameter:{1}, Chan:{2}, Data:{3}", mblk.ToString(), PName.ToString(), Chan, data));
                        Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "HAFirmwareUpgradePostProcessing() - Setting - Block:{0}, Parameter:{1}, Chan:{2}, Data:{3}", mblk.ToString(), PName.ToString(), Chan, data));

                        MemoryTypeID mblkID = (MemoryTypeID)Enum.Parse(typeof(MemoryTypeID), mblk, true);

                        // "A" means acoustic and is set by block and parameter name. Anything else
                        // is treated as digital: it is looked up in the identifier string map,
                        // where an unknown name throws, and set by block ID.
                        if (DorA == "A") {
                            hiaInstrument.SetAcousticParamValue(mblk, PName, Chan, data);
                        } else {
                            ParamIdentifier PNameIdentifier = (ParamIdentifier)Engineering.Firmware.ParamIdentifierStrings.Instance.StringToEnumMap[PName];
                            hiaInstrument.SetParamValue(mblkID, PNameIdentifier, Chan, data);
                        }

                        // Each applied value adds a line "name, chan, block, value, [source]",
                        // where source is XML, FWDEF, BestFit, ShipSettings or Branding.
                        sb.AppendFormat(CultureInfo.InvariantCulture, "{0},   {1},   {2},   {3}, [{4}]\n", PName.ToString(CultureInfo.InvariantCulture), Chan.ToString(CultureInfo.InvariantCulture), mblk.ToString(CultureInfo.InvariantCulture), data.ToString(CultureInfo.InvariantCulture), WhereItemWasSerialized);

                        // Records each block once so it is written only once after all rules run.
                        if (!MemoryBlockList.Contains(mblkID)) {
                            MemoryBlockList.Add(mblkID);
                        }
                    }
                }
            }
            // -- End of get file from XML

            foreach (var mblk in MemoryBlockList) {
                //Serialize the param back into the instrument
                _instrumentProgrammer.Write(handle, fwdef, mblk, true);
                Console.WriteLine("Writing PostProcessing MemoryBlock " + mblk.ToString());
            }
            m_log.Info("HAFirmwareUpgradePostProcessing(): Complete");
        }

        #region GetParameterValueFromParameterSets

        /// <summary>
        /// This function takes in a paramState, its memory block, its parameter eId, and its channel index and looks for the value TTS name associated with that paramState in the list of param sets.
        /// This function is created because in some cases setting a param state via value TTS name in the param file only reverts back to the original value TTS name when we do the write phase.
        /// This function should be here as a backup for that situation in the post processing of the HAFU.
        /// </summary>
        /// <param name="paramToLookFor"></param>
        /// <param name="bestFitParameterSets"></param>
        /// <param name="shipParameters"></param>
        /// <param name="brandingParameters"></param>
        internal double GetParameterValueFromParameterSets(HIAParameterStateExtended paramToLookFor,
            Dictionary<int, string[]> bestFitParameterSets,
            List<string> shipParameters,
            List<string> brandingParameters,
            IDictionary<MemoryTypeID, MemoryTypeID> ramToEepromMap, out string whereFound) {
            // Builds one lazy sequence of parameter-set XML strings in search order: all best-fit
            // sets with their dictionary arrays flattened, then ship settings, then branding. The
            // first match in this order wins.
            var parameterSetSearchEntries =
                bestFitParameterSets.Values.SelectMany(s => s).Select(s => new ParameterSetSearchItem { ParameterSet = s, Type = "BestFit" })
                .Concat(shipParameters.Select(s => new ParameterSetSearchItem { ParameterSet = s, Type = "ShipSettings" }))
                .Concat(brandingParameters.Select(s => new ParameterSetSearchItem { ParameterSet = s, Type = "Branding" }));

            // If the block appears as a value in the map, it is replaced by that entry's key
            // before searching, which changes paramToLookFor itself; only the first such entry is
            // used.
            foreach (var kvp in ramToEepromMap) {
                if (kvp.Value == paramToLookFor.MemoryBlock) {
                    paramToLookFor.MemoryBlock = kvp.Key;
                    break;
                }
            }

            // Default label when nothing matches; the value then stays as it came in.
            whereFound = "FWDEF";


            string paramToLookForMemblock = paramToLookFor.MemoryBlock.ToString();
            string paramToLookForIdentifier = paramToLookFor.ParameterState.ParamIdentifier.ToString();
            string paramToLookForChannelIndex = paramToLookFor.ParameterState.ChannelIndex.ToString(CultureInfo.InvariantCulture);

            // Sets are parsed one at a time, and FirstOrDefault stops at the first match, so later
            // sets are not parsed. A hit needs the parent Memory Type, the Parameter ID and the
            // Channel attribute to equal the searched strings exactly.
            var parameterFound =
                parameterSetSearchEntries.SelectMany(searchEntry => {
                    string pset = searchEntry.ParameterSet;

                    return XDocument.Parse(pset)
                        .Descendants("Memory")
                        .Elements("Parameter")
                        .Select(parameter => new { searchEntry, parameter } );
                }).Where(e => {
                    bool hasMemoryBlock = e.parameter.Parent.Attribute("Type").Value == paramToLookForMemblock;
                    bool hasParamIdentifier = e.parameter.Attribute("ID").Value == paramToLookForIdentifier;
                    bool hasChannelIdx = e.parameter.Attribute("Channel").Value == paramToLookForChannelIndex;

                    return hasMemoryBlock && hasParamIdentifier && hasChannelIdx;
                }).Select(e => {
                    double paramValue = double.Parse(e.parameter.Attribute("Value").Value, CultureInfo.InvariantCulture);
                    // A hit counts as acoustic unless its Memory element's
                    // SerializationParameterFormat is exactly "Digital".
                    bool isAcoustic = e.parameter.Parent.Attribute("SerializationParameterFormat").Value != "Digital";

                    return new { ParamStateValue = paramValue, IsAcoustic = isAcoustic, WhereFound = e.searchEntry.Type };
                }).FirstOrDefault();



            // On a hit, the state's value, acoustic flag and source label are updated in place;
            // otherwise a notice goes to standard error.
            if (parameterFound != null) {
                paramToLookFor.ParameterState.Value = parameterFound.ParamStateValue;
                paramToLookFor.Acoustic = parameterFound.IsAcoustic;
                whereFound = parameterFound.WhereFound;
            } else {
                Console.Error.WriteLine("New parameter not found in any spreadsheets, Using fwdef default: parameter "
                                        + paramToLookFor.ParameterState.ParamIdentifier + " in channel "
                                        + paramToLookFor.ParameterState.ChannelIndex + " in memory block "
                                        + paramToLookFor.MemoryBlock.ToString());
            }

            // Returns the possibly updated value, which callers can also read from paramToLookFor.
            return paramToLookFor.ParameterState.Value;
        }

        #endregion GetParameterValueFromParameterSets

        /// <summary>
        /// Returns null for a null handle, or when the engineering handle, its protocol or the
        /// firmware data is null. The handle must be a HiaAudiologyInstrumentHandle, and the
        /// protocol comes from the programmer's FirmwareProtocols indexer.
        /// </summary>
        internal FFUCommDef CreateHAFirmwareUpgradeCommDefObject(IAudiologyInstrumentHandle audiologyInstrumentHandle) {
            FFUCommDef commDefObject = null;
            if (audiologyInstrumentHandle != null) {
                HiaAudiologyInstrumentHandle hiaAudiologyInstruemntHandle = (HiaAudiologyInstrumentHandle)audiologyInstrumentHandle;
                var instrumentHandle = hiaAudiologyInstruemntHandle.EngineeringHandle;
                var firmwareProtocol = _instrumentProgrammer.FirmwareProtocols[instrumentHandle];
                var firmware = hiaAudiologyInstruemntHandle.FirmwareData;
                if (null != instrumentHandle && null != firmwareProtocol && null != firmware) {
                    commDefObject = new FFUCommDef(instrumentHandle, firmwareProtocol, firmware);
                }
            }
            return commDefObject;
        }

        #region Progress
        internal void UpdateFWUpgradeProgress(HAFirmwareUpgradeProgressIDs progressID, double percentComplete)

        {
            // Every update stores the step and fraction and raises the event straight away, so
            // reports happen synchronously on the caller's thread.
            _CurrentFWUpgradeProgressID = progressID;
            _CurrentFWUpgradeStepPercentComplete = percentComplete;
            FireHAFirmwareUpgradeProgressEvent();
        }

        internal void UpdateCurrentFWUpgradeStep(HAFirmwareUpgradeProgressIDs progressID) {
            // Starting a step resets its fraction to 0.
            UpdateFWUpgradeProgress(progressID, 0);
        }

        internal void UpdateCurrentFWUpgradeStepComplete(double percentComplete) {
            // Keeps the current step and changes only its fraction.
            UpdateFWUpgradeProgress(_CurrentFWUpgradeProgressID, percentComplete);
        }


        private void FireHAFirmwareUpgradeProgressEvent() {
            // Any progress update throws unless _progressInterface has been set.
            if (null == _progressInterface) {
                throw new Exception("The progress interface is null.");
            }
            double totalPercentComplete = CalculateTotalPercentComplete();
            _progressInterface.UpdateFFUProgress((int)_CurrentFWUpgradeProgressID, totalPercentComplete, _SideExecutingFWUpgrade);
        }

        /// <summary>
        /// Maps the current step and its fraction into a fixed band of overall progress. The
        /// fraction is clamped to 0–1, then the band width times the fraction is added to the band
        /// start; RecommendedStep7 at 0.5 gives 0.75 + 0.18 × 0.5 = 0.84. Steps 2 to 4b share the
        /// 0.05–0.50 band, Step9 is always 1.0, and an unlisted ID throws AudiologyException.
        /// </summary>
        protected virtual double CalculateTotalPercentComplete() {
            double totalPercentComplete = 0;
            double currStepPercentComplete = Math.Max(Math.Min(_CurrentFWUpgradeStepPercentComplete, 1.0), 0.0);
            switch (_CurrentFWUpgradeProgressID) {
                case HAFirmwareUpgradeProgressIDs.NotStarted:
                case HAFirmwareUpgradeProgressIDs.RecommendedStep1:
                    totalPercentComplete = 0.0 + (0.05) * currStepPercentComplete;
                    break;
                case HAFirmwareUpgradeProgressIDs.RecommendedStep2:
                case HAFirmwareUpgradeProgressIDs.RecommendedStep3:
                case HAFirmwareUpgradeProgressIDs.RecommendedStep4:
                case HAFirmwareUpgradeProgressIDs.RecommendedStep4a:
                case HAFirmwareUpgradeProgressIDs.RecommendedStep4b:
                    totalPercentComplete = 0.05 + (0.45) * currStepPercentComplete;
                    break;
                case HAFirmwareUpgradeProgressIDs.RecommendedStep5a:
                    totalPercentComplete = 0.50 + (0.05) * currStepPercentComplete;
                    break;
                case HAFirmwareUpgradeProgressIDs.RecommendedStep5b:
                    totalPercentComplete = 0.55 + (0.05) * currStepPercentComplete;
                    break;
                case HAFirmwareUpgradeProgressIDs.RecommendedStep5:
                    totalPercentComplete = 0.60 + (0.05) * currStepPercentComplete;
                    break;
                case HAFirmwareUpgradeProgressIDs.RecommendedStep5c:
                    totalPercentComplete = 0.65 + (0.05) * currStepPercentComplete;
                    break;
                case HAFirmwareUpgradeProgressIDs.RecommendedStep6:
                case HAFirmwareUpgradeProgressIDs.RecommendedStep5d:
                    totalPercentComplete = 0.70 + (0.05) * currStepPercentComplete;
                    break;
                case HAFirmwareUpgradeProgressIDs.RecommendedStep7:
                    totalPercentComplete = 0.75 + (0.18) * currStepPercentComplete;
                    break;
                case HAFirmwareUpgradeProgressIDs.RecommendedStepA:
                    totalPercentComplete = 0.93 + (0.01) * currStepPercentComplete;
                    break;
                case HAFirmwareUpgradeProgressIDs.RecommendedStep5e:
                    totalPercentComplete = 0.94 + (0.01) * currStepPercentComplete;
                    break;
                case HAFirmwareUpgradeProgressIDs.RecommendedStep8:
                    totalPercentComplete = 0.95 + (0.03) * currStepPercentComplete;
                    break;
                case HAFirmwareUpgradeProgressIDs.RecommendedStep9:
                    totalPercentComplete = 1.0;
                    break;
                default:
                    throw new AudiologyException("Unknown progress");
            }
            // The bands below Step9 reach at most 0.98, so this cap only guards the sum.
            if (totalPercentComplete > 1.0) {
                totalPercentComplete = 1.0;
            }
            return totalPercentComplete;
        }
        #endregion Progress

        //Reads the full memory block list of the instrument.

        #region Read

        internal void ReadEEPROMWithFWUpgradeProgress(FFUCommDef ffuCommDef, bool includeSpecialBlocksForCapturePurposes = false) {
            // The overloads differ only in how the protocol, handle and firmware are obtained; all
            // of them end in the three-argument version.
            ReadEEPROMWithFWUpgradeProgress(ffuCommDef.FirmwareProtocol, ffuCommDef.InstrumentHandle, ffuCommDef.FirmwareData,  includeSpecialBlocksForCapturePurposes);
        }
        internal void ReadEEPROMWithFWUpgradeProgress(InstrumentHandle handle, Engineering.Instrument.EngineeringInstrument ei, bool includeSpecialBlocksForCapturePurposes = false) {
            ReadEEPROMWithFWUpgradeProgress(_instrumentProgrammer.FirmwareProtocols[handle], handle, ei.FirmwareData, includeSpecialBlocksForCapturePurposes);
        }
        /// <summary>
        /// Reads each listed block through the protocol and reports bytes read as a fraction of a
        /// total made of the platform block count, the extra blocks and the RenoSSI length.
        /// Example: a 1000-byte total reports 0.25 after a first 250-byte block. Skipped types and
        /// the final RenoSSI read add nothing to the bytes read, so the last fraction reported can
        /// be below 1.
        /// </summary>
        internal void ReadEEPROMWithFWUpgradeProgress(IFirmwareProtocol protocol, InstrumentHandle handle, Engineering.Firmware.Interfaces.IFirmwareData firmware, bool includeSpecialBlocksForCapturePurposes = false) {
            uint numBytesToRead = 0;
            uint numTotalBytesToRead = 0;

            List<Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeID> MemoryBlockList = new List<Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeID>();

            // includeEEPromBlock is true here, unlike SaveEEPROMToFile.
            foreach (var blockDefinition in GetMemoryBlocksToRead((FirmwareDefinition)firmware, true, out numBytesToRead, includeSpecialBlocksForCapturePurposes)) {
                MemoryBlockList.Add(blockDefinition.MemoryType);
            }
            numTotalBytesToRead += numBytesToRead;

            // Extra blocks are appended without a duplicate check, and their lengths are added to
            // the total; unknown names are ignored by the catch.
            foreach (var blockName in _HAFirmwareUpgradeOrchestrator.GetMemoryBlockInclusionCollection()) {
                try {
                    var blockIdToInclude = (MemoryTypeID)Enum.Parse(typeof(MemoryTypeID), blockName, true);

                    foreach (var blockTypeId in firmware.GetMemoryTypes().Where(mbd => blockIdToInclude == mbd)) {
                        MemoryBlockList.Add(blockTypeId);
                        numTotalBytesToRead += firmware.FindMemoryBlock(blockTypeId).Length;
                    }
                } catch {
                    // Do nothing
                }
            }

            numTotalBytesToRead += _HAFirmwareUpgradeOrchestrator.GetRenoSSILength();

            uint numBytesRead = 0;
            foreach (var MBD in MemoryBlockList) {
                // The types skipped here overlap with the save path's list but also include
                // CondTableHA and OTAFUStatus; RenoGDI data comes in with the RAM range read
                // afterwards.
                if (MBD != MemoryTypeID.LPC &&
                    MBD != MemoryTypeID.Cleartext && //Don't save Cleartext as vauses confusion for the COnverter Driver
                    MBD != MemoryTypeID.RAM &&
                    MBD != MemoryTypeID.CondTable &&
                    MBD != MemoryTypeID.CondTableDebug &&
                    MBD != MemoryTypeID.Condesa_HA &&
                    MBD != MemoryTypeID.CondTableSetup &&
                    MBD != MemoryTypeID.SpecialParametersSoftware_Tatra5 &&
                    MBD != MemoryTypeID.CondTableHA &&
                    MBD != MemoryTypeID.RenoGDI && //RenoGDI - It comes in with the LoadRAM data structure below
                    MBD != MemoryTypeID.OTAFUStatus) {
                    protocol.Read(handle, firmware, MBD, false);
                    numBytesRead += firmware.FindMemoryBlock(MBD).Length;
                    UpdateCurrentFWUpgradeStepComplete(((double)numBytesRead / (double)numTotalBytesToRead));
                    Console.WriteLine("Reading MemoryBlock " + MBD.ToString());
                }
            }



            Zenrovio.Hia.Engineering.Firmware.Memory.MemoryRange range = new Zenrovio.Hia.Engineering.Firmware.Memory.MemoryRange();
            range.StartAddress = _HAFirmwareUpgradeOrchestrator.GetRenoSSIStartAddress();
            range.Length = _HAFirmwareUpgradeOrchestrator.GetRenoSSILength();
            // The RenoSSI RAM slice is read last, with the same start and length that
            // SaveEEPROMToFile later serializes.
            protocol.Read(handle, firmware, range, false);
        }
        #endregion Read
    }
}
