using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Xml;
using Zenrovio.Hia.Engineering;

namespace Zenrovio.Hia.Engineering.Firmware
{
    /// <summary>
    /// Specialized configuration loader to retrieve association information from firmware to FW stimulus & definitions.
    /// </summary>
    public class FirmwareConfigLoader : LateBoundConfigLoader
    {
        #region Static Methods

        /// <exclude />
        /// <summary>
        /// Return the PSX path without its "PSX\Current" part.
        /// </summary>
        /// <returns></returns>
        public static string GetFWDefsPartialPath()
        {
            // The result is cached after the first call, so later changes to app settings or to
            // the folders on disk are not seen until the process restarts.
            var path = GetPsxPath();
            // The match is case-sensitive. "C:\X\DataUnits\FWDefs-PSX\Current" becomes
            // "C:\X\DataUnits\FWDefs-", and GetFWDefFile then appends a version subfolder straight
            // onto that trailing "FWDefs-".
            path = path.Replace("PSX\\Current", "");
            return path;
        }

        /// <summary>
        /// Return the fwdef file retrieved from the file location specified.
        /// </summary>
        /// <returns></returns>
        public static string GetFWDefFile(string fwDefFile)
        {
            // If no candidate file exists on disk, the caller's path is returned unchanged.
            var returnDefFile = fwDefFile;
            var dir = Path.GetDirectoryName(fwDefFile);
            var file = Path.GetFileName(fwDefFile);
            var partialPath = GetFWDefsPartialPath();

            // This branch only runs when the PSX path follows the "FWDefs-<name>\Current" layout.
            // Any other layout just combines the PSX path with the given directory.
            if (partialPath.ToLower(CultureInfo.InvariantCulture).Contains("fwdefs-"))
            {
                //handle paths like dir = "fwdefs-psx\\current\\something
                //no sub folder for Roxy and Bali: we must remove it
                if (string.IsNullOrEmpty(dir))
                {
                    // A bare file name with no directory is looked up under the "Roxo" subfolder.
                    dir = "Roxo";
                }

                // The first path segment names the sibling folder. For example, "Roxo\sub\a.fwdef"
                // resolves to "...FWDefs-Roxo\Current\sub\a.fwdef".
                var dirs = dir.Split(Path.DirectorySeparatorChar);
                var subfolder = dirs[0]; //list the version subfolder 
                partialPath += subfolder;
                partialPath = Path.Combine(partialPath, "Current");
                if (dirs.Length > 1)
                {
                    for (int i = 1; i < dirs.Length; i++)
                    {
                        partialPath = Path.Combine(partialPath, dirs[i]);
                    }
                }
            }
            else
            {
                // Path.Combine throws if dir is null, which Path.GetDirectoryName returns for a
                // root path or null input.
                partialPath = Path.Combine(partialPath, dir);
            }

            partialPath = Path.Combine(partialPath, file);
            // The ".enc" variant counts as present, but the returned path still has no ".enc"
            // suffix. Callers must try both names themselves.
            if (File.Exists(partialPath) || File.Exists(partialPath + ".enc"))
            {
                returnDefFile = partialPath;
            }

            return returnDefFile;
        }

        private static string fwDefsPath = null;
        private static readonly object fwDefsPath_lock = new object();

		/// <exclude />
		/// <summary><para>Return the path to the PSX.    </para></summary>
		/// <returns></returns>
        public static string GetPsxPath()
        {
            // The lock makes the one-time probe below run once even when several threads call in
            // together.
            lock (fwDefsPath_lock)
            {
                // Until a candidate folder is found, fwDefsPath holds the SDK config path. If no
                // candidate exists, that SDK path is what gets cached and returned.
                if (fwDefsPath == null)
                {
                    // 1. supports relative path defined in the SDK Section in App.Config 
                    fwDefsPath = SDKAppSettings.EngineeringSDKConfigPath();

                    // Overrides fwdefs path from the SDK section in the app config.
                    var overridePathConfigSettings = ConfigurationManager.AppSettings["FWDEFOverride"];

                    // allows to define any mapped network path that must be monitored
                    // app.config override - location of FWDEFS when share outside of SDK HIA Path.
                    // It may be a path monitored for changes. If not, a manual refresh must be launched to detect changes (eg. when installers are ran)
                    string overridePaths = null;
                    string alternateSCDFolder = null;
                    // A relative override is tried under both the SDK path and
                    // CommonApplicationData. A rooted override is used as is, and
                    // alternateSCDFolder stays null.
                    if (!string.IsNullOrEmpty(overridePathConfigSettings) && !Path.IsPathRooted(overridePathConfigSettings))
                    {
                        overridePaths = Path.Combine(fwDefsPath, overridePathConfigSettings);
                        alternateSCDFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), overridePathConfigSettings);
                    }
                    else
                    {
                        overridePaths = overridePathConfigSettings;
                    }

                    // The order is the priority: override, the CommonApplicationData copy of the
                    // override, the SDK DataUnits folder, then the shared CommonApplicationData
                    // DataUnits folder. Null entries are skipped because Directory.Exists returns
                    // false for null.
                    var candidatePsxPaths = new[] { overridePaths, alternateSCDFolder,
                        Path.Combine(fwDefsPath, @"DataUnits\FWDefs-PSX\Current"), Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),@"Zenrovio Laboratories\DataUnits\FWDefs-PSX\Current") };
					foreach (var candidatePath in candidatePsxPaths)
					{
						if (Directory.Exists(candidatePath))
						{
							// first existing path must take priority
							fwDefsPath = candidatePath;
							break;
						}
					}
				}

				return fwDefsPath;
			}
		}

        /// <exclude/>
        [Obfuscation(Exclude = true)]
        private static string _overrideFirmwareConfig = null;

        /// <exclude />
        /// <summary><para>Return the path to the PSX.emm file. </para></summary>
        /// <returns></returns>
        public static string GetPsxFile(string overrideFirmwareConfig = null)
        {
            // If the file is not found under the PSX path, only the bare file name is returned, so
            // it resolves against the process's current directory.
            var psxfile = overrideFirmwareConfig ?? CONFIG_FILE;

            // obtain path for config file
            var psxPath = Path.Combine(GetPsxPath(), overrideFirmwareConfig ?? CONFIG_FILE);

            if (File.Exists(psxPath))
            {
                psxfile = psxPath;
            }

            // return full path or filename if GetPsxPath failed for some reason
            return psxfile;
        }

        #endregion

        #region Constants

        /// <summary>
        /// Name of the configuration file.
        /// </summary>
        public const string CONFIG_FILE = "psx.emm";

        /// <summary>
        /// Configuration XSD (as an embedded file)
        /// </summary>
        public const string CONFIG_XSD = "Firmware.Xsd";

        /// <summary>
        /// Name of the root node.
        /// </summary>
        public const string CONFIG_ROOT = "FirmwareConfigurations";

        /// <summary>
        /// Name of the XML element specifying an association.
        /// </summary>
        public const string CONFIG_ITEM = "FirmwareConfiguration";

        /// <summary>
        /// Name of the "FirmwareID" attribute used for lookups.
        /// </summary>
        public const string CONFIG_KEY_FIRMWAREID = "FirmwareId"; 

        /// <summary>
        /// Name of the "Fitting Breaking Version" attribute used for lookups.
        /// </summary>
        public const string CONFIG_KEY_FITTINGBREAKINGVERSION = "FittingBreakingVersion";

        /// <summary>
        /// Name of the "Fitting Compatible Version" attribute used for lookups.
        /// </summary>
        public const string CONFIG_KEY_FITTINGCOMPATIBLEVERSION = "FittingCompatibleVersion";

        /// <summary>
        /// Name of the "FirmwareDatabaseVersion" attribute used for lookups.
        /// </summary>
        public const string CONFIG_KEY_FIRMWAREDATABASEVERSION = "FirmwareDatabaseVersion";

        /// <summary>
        /// Name of the "PlatformID" attribute used for lookups.
        /// </summary>
        public const string CONFIG_KEY_PLATFORMID = "PlatformId";

        /// <summary>
        /// Name of the "PlaformRevision" attribute used for lookups.
        /// </summary>
        public const string CONFIG_KEY_PLATFORMREVISION = "PlatformVersion";

        /// <summary>
        /// Name of the "Private Memory Locations" attribute used for lookups.
        /// </summary>
        public const string CONFIG_KEY_PRIVATE_MEMORY = "PrivateMemory";

        #endregion

        #region Xpaths

        /// <summary>
        /// Xpath from the "FirmwareConfigurations/FirmwareConfiguration" to get defined Platform ID.
        /// </summary>
        private const string XPATH_PLATFORM_ID = "@PlatformId";

        /// <summary>
        /// Xpath from the "FirmwareConfigurations/FirmwareConfiguration" to get defined Platform Version.
        /// </summary>
        private const string XPATH_PLATFORMVERSION = "@PlatformVersion";

        /// <summary>
        /// Xpath from the "FirmwareConfigurations/FirmwareConfiguration" to get defined firmware ID.
        /// </summary>
        private const string XPATH_FIRMWAREID = "@FirmwareId";

        /// <summary>
        /// Xpath from the "FirmwareConfigurations/FirmwareConfiguration" to get defined fitting breaking version.
        /// </summary>
        private const string XPATH_FITTINGBREAKINGVERSION = "@FittingBreakingVersion";

        /// <summary>
        /// Xpath from the "FirmwareConfigurations/FirmwareConfiguration" to get defined fitting compatible version.
        /// </summary>
        private const string XPATH_FITTINGCOMPATIBLEVERSION = "@FittingCompatibleVersion";

        /// <summary>
        /// Xpath from the "FirmwareConfigurations/FirmwareConfiguration" to get defined firmware database version.
        /// </summary>
        private const string XPATH_FIRMWAREDATABASEVERSION = "@FirmwareDatabaseVersion";

        /// <summary>
        /// Xpath from the "FirmwareConfigurations/FirmwareConfiguration" to get description.
        /// </summary>
        private const string XPATH_DESCRIPTION = "Description/@Text";

        /// <summary>
        /// Xpath from the "FirmwareConfigurations/FirmwareConfiguration" to get parameter definition file. 
        /// </summary>
        private const string XPATH_PARAMETERDEFINITIONS = "ParameterDefinitions/@File";

        /// <summary>
        /// Xpath from the "FirmwareConfigurations/FirmwareConfiguration" to get private parameter definition file.
        /// </summary>
        private const string XPATH_PARAMETERPRIVATEDEFINITIONS = "ParameterPrivateDefinitions/@File";

        /// <summary>
        /// Xpath from the "FirmwareConfigurations/FirmwareConfiguration" to get private wireless parameter definition file.
        /// </summary>
        private const string XPATH_WIRELESSPARAMETERDEFINITIONS = "WirelessParameterDefinitions/@File";

        /// <summary>
        /// Xpath from the "FirmwareConfigurations/FirmwareConfiguration" to get firmware filename.
        /// </summary>
        private const string XPATH_MAXSTABLEGAIN_FILENAME = "MaxStableGainCalculations/@FirmwareFilename";

        /// <summary>
        /// Xpath from the "FirmwareConfigurations/FirmwareConfiguration" to get firmware defintion file extension.
        /// </summary>
        private const string XPATH_MAXSTABLEGAIN_FWDEF = "MaxStableGainCalculations/@FirmwareDefinition";

        /// <summary>
        /// Xpath from the "FirmwareConfigurations/FirmwareConfiguration" to get RAMTest filename.
        /// </summary>
        private const string XPATH_RAMTEST_FILENAME = "RAMTest/@DLMFilename";

        /// <summary>
        /// Xpath from the "FirmwareConfigurations/FirmwareConfiguration" to get FW filename for Input Measurement Device.
        /// </summary>
        private const string XPATH_REM_FIRMWARE = "REMDataManager/@Firmware";

        /// <summary>
        /// Xpath from the "FirmwareConfigurations/FirmwareConfiguration" to get FW stimulus filename for Input Measurement Device.
        /// </summary>
        private const string XPATH_REM_STIMULUS = "REMDataManager/@Stimulus";

        /// <summary>
        /// Xpath from the "FirmwareConfigurations/FirmwareConfiguration" to get FW file extension for Input Measurement Device.
        /// </summary>
        private const string XPATH_REM_FWDEF = "REMDataManager/@FirmwareDefinition";

        /// <summary>
        /// Xpath from the "FirmwareConfigurations/FirmwareConfiguration" to get FW filename for Input Measurement Device.
        /// </summary>
        private const string XPATH_AREM_FIRWMARE = "AdvancedREMDataManager/@Firmware";

        /// <summary>
        /// Xpath from the "FirmwareConfigurations/FirmwareConfiguration" to get FW stimulus filename for Input Measurement Device.
        /// </summary>
        private const string XPATH_AREM_STIMULUS = "AdvancedREMDataManager/@Stimulus";

        /// <summary>
        /// Xpath from the "FirmwareConfigurations/FirmwareConfiguration" to get FW file extension for Input Measurement Device.
        /// </summary>
        private const string XPATH_AREM_FWDEF = "AdvancedREMDataManager/@FirmwareDefinition";

        /// <summary>
        /// Xpath from the "FirmwareConfigurations/FirmwareConfiguration" to get FW filename for the Verify Module Software
        /// </summary>
        private const string XPATH_VERIFYMODULE = "VerifyModule/@Firmware";

        /// <summary>
        /// Xpath from the "FirmwareConfigurations/FirmwareConfiguration" to get FW file extension for the Subjective System.
        /// </summary>
        private const string XPATH_SUBJECTIVESPACE_FWDEF = "SubjectiveSpaceDefinitions/@File";

        /// <summary>
        /// Xpath from the "FirmwareConfigurations/FirmwareConfiguration" to get FW file extension for the Monitor definitions file.
        /// </summary>
        private const string XPATH_MONITORDEFINITIONS_FWDEF = "MonitorDefinitions/@File";

        #endregion

        #region Instance Variables

        private string m_sDescription = string.Empty;
        private string m_sParamDefFile = string.Empty;
        private string m_sParamDefPrivateFile = string.Empty;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor to initialize the registry based file.
        /// </summary>
        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "Will be cleaned up on app close")]
        public FirmwareConfigLoader()
            : base(GetPsxFile(_overrideFirmwareConfig), LateBoundConfigLoader.LocateEmbeddedSchema(Assembly.GetExecutingAssembly(), CONFIG_XSD))
        {
            // Set SDK Path
            this.SDKPath = SDKAppSettings.EngineeringSDKConfigPath();
            // This runs after the base constructor has loaded the document, so every lookup on
            // this instance sees at most one entry per five-attribute key.
            RemoveDuplicateConfigEntries();
        }

        #endregion

        #region Manage Configuration File

        /// <summary>
        /// Select a configuration entry based on parameters specified in <see cref="LateBoundConfigLoader.Keys"/>.
        /// </summary>
        /// <returns>An item containing the configuration entry or <b>null</b> if the item was not found</returns>
        public FirmwareConfigFileEntry SelectConfigEntry(bool allowFittingCompatibleVersions)
        {
            FirmwareConfigFileEntry returnEntry = null;

            // Removed in the case where the firmware is selected using Firmware Database Version. The other keys (Platform ID and Firmware ID) 
            // must be removed to be able to invoke SelectConfigEntries out of the FirmwareConfigLoader. Only the FirmwareDatabaseVersion is required.
            var forceFirmwareDatabaseVersionSelection = ( this.Keys[CONFIG_KEY_FIRMWAREDATABASEVERSION] != null && ( this.Keys[CONFIG_KEY_FITTINGBREAKINGVERSION] == null || this.Keys[CONFIG_KEY_FITTINGCOMPATIBLEVERSION] == null ) );

            if (!forceFirmwareDatabaseVersionSelection)
            {
                // Outside database-version mode, all five identity keys are required, and a
                // missing one throws before any lookup.
                if (this.Keys[CONFIG_KEY_PLATFORMID] == null ||
                    this.Keys[CONFIG_KEY_PLATFORMREVISION] == null ||
                    this.Keys[CONFIG_KEY_FIRMWAREID] == null ||
                    this.Keys[CONFIG_KEY_FITTINGBREAKINGVERSION] == null ||
                    this.Keys[CONFIG_KEY_FITTINGCOMPATIBLEVERSION] == null)
                {
                    throw new InvalidOperationException("Required keys were not specified.");
                }
            }

            NameValueCollection keys;

            if (forceFirmwareDatabaseVersionSelection)
            {
                // A fresh collection is built, so the caller's Keys are not changed in this mode.
                // The platform version and compatible version are deliberately left out of the
                // match.
                keys = new NameValueCollection();
                keys.Add(CONFIG_KEY_FIRMWAREDATABASEVERSION, this.Keys[CONFIG_KEY_FIRMWAREDATABASEVERSION]);
                keys.Add(CONFIG_KEY_PLATFORMID, this.Keys[CONFIG_KEY_PLATFORMID]);
                keys.Add(CONFIG_KEY_FIRMWAREID, this.Keys[CONFIG_KEY_FIRMWAREID]);
                // The breaking version narrows the match only when the caller supplied it.
                if (this.Keys[CONFIG_KEY_FITTINGBREAKINGVERSION] != null)
                {
                    keys.Add(CONFIG_KEY_FITTINGBREAKINGVERSION, this.Keys[CONFIG_KEY_FITTINGBREAKINGVERSION]);
                }
            }
            else
            {
                keys = this.Keys;
            } 

            XmlNodeList lstEntries = SelectConfigEntries(CONFIG_ROOT, CONFIG_ITEM, keys);

            // No match and no fallback leaves returnEntry null, which the caller must handle.
            if (lstEntries != null)
            {
                if (lstEntries.Count == 1)
                {
                    returnEntry = ParseConfigFileEntry((XmlElement)lstEntries[0]);
                }
                else if (lstEntries.Count > 1)
                {
                    // Several matches are expected in database-version mode, and the one with the
                    // highest FirmwareID, then the highest FittingBreakingVersion, is preferred.
                    // In full-key mode, several matches mean the catalogue cannot decide, so it
                    // throws.
                    if (forceFirmwareDatabaseVersionSelection)
                    {
                        foreach (XmlElement curNode in lstEntries)
                        {
                            FirmwareConfigFileEntry curEntry = ParseConfigFileEntry(curNode);

                            if (returnEntry == null)
                            {
                                returnEntry = curEntry;
                            }
                            else if (curEntry.FirmwareID > returnEntry.FirmwareID)
                            {
                                returnEntry = curEntry;
                            }
                            else if (curEntry.FirmwareID == returnEntry.FirmwareID && curEntry.FittingBreakingVersion > returnEntry.FittingBreakingVersion)
                            {
                                returnEntry = curEntry;
                            }
                            else if (curEntry.FirmwareID == returnEntry.FirmwareID && curEntry.FittingBreakingVersion == returnEntry.FittingBreakingVersion && curEntry.FittingCompatibleVersion > returnEntry.FittingCompatibleVersion)
                            {
                                returnEntry = curEntry;
                            }
                        }
                    }
                    else
                    {
                        // Duplicates on all five keys were already removed in the constructor.
                        // Reaching this point means the caller's keys match entries that differ in
                        // some other attribute.
                        throw new InvalidOperationException("Specified keys are ambiguous and returned multiple results out of the psx.emm file.");
                    }
                }
                else if (allowFittingCompatibleVersions)
                {
                    // This removes the key from this.Keys itself, not a copy. Later calls on the
                    // same instance also match without the compatible version until the caller
                    // sets it again.
                    this.Keys.Remove(CONFIG_KEY_FITTINGCOMPATIBLEVERSION);
                    lstEntries = SelectConfigEntries(CONFIG_ROOT, CONFIG_ITEM, this.Keys);

                    // A breaking version of "-1" opts into dropping that key too, so the match
                    // falls back to platform, platform version and firmware only. This also stays
                    // removed from this.Keys afterwards.
                    if (lstEntries.Count == 0 && this.Keys[CONFIG_KEY_FITTINGBREAKINGVERSION] == "-1")
                    {
                        this.Keys.Remove(CONFIG_KEY_FITTINGBREAKINGVERSION);
                        lstEntries = SelectConfigEntries(CONFIG_ROOT, CONFIG_ITEM, this.Keys);
                    }

                    // Zero results fall through and return null. Otherwise the same preference
                    // order as database-version mode applies. For example, compatible versions 2
                    // and 5 under one firmware and breaking version give 5.
                    foreach (XmlElement curNode in lstEntries)
                    {
                        FirmwareConfigFileEntry curEntry = ParseConfigFileEntry(curNode);

                        if (returnEntry == null)
                        {
                            returnEntry = curEntry;
                        }
                        else if (curEntry.FirmwareID > returnEntry.FirmwareID)
                        {
                            returnEntry = curEntry;
                        }
                        else if (curEntry.FirmwareID == returnEntry.FirmwareID && curEntry.FittingBreakingVersion > returnEntry.FittingBreakingVersion)
                        {
                            returnEntry = curEntry;
                        }
                        else if (curEntry.FittingBreakingVersion == returnEntry.FittingBreakingVersion && curEntry.FittingCompatibleVersion > returnEntry.FittingCompatibleVersion)
                        {
                            returnEntry = curEntry;
                        }
                    }
                }
            }

            return returnEntry;
        }

        /// <summary>
        /// Parse the xml configuration node to construct an item
        /// </summary>
        /// <param name="xEntry">XmlElement representing the entry</param>
        /// <returns>Parsed item from the passed XmlElement</returns>
        private FirmwareConfigFileEntry ParseConfigFileEntry(XmlElement xEntry)
        {
            FirmwareConfigFileEntry returnEntry = new FirmwareConfigFileEntry();
            // The eight attributes and child values here are mandatory. A missing node throws
            // NullReferenceException, and a non-integer value throws FormatException.
            returnEntry.PlatformID = int.Parse(xEntry.SelectSingleNode(XPATH_PLATFORM_ID).Value, CultureInfo.InvariantCulture);
            returnEntry.PlatformVersion = int.Parse(xEntry.SelectSingleNode(XPATH_PLATFORMVERSION).Value, CultureInfo.InvariantCulture);
            returnEntry.FirmwareID = int.Parse(xEntry.SelectSingleNode(XPATH_FIRMWAREID).Value, CultureInfo.InvariantCulture);
            returnEntry.FittingBreakingVersion = int.Parse(xEntry.SelectSingleNode(XPATH_FITTINGBREAKINGVERSION).Value, CultureInfo.InvariantCulture);
            returnEntry.FittingCompatibleVersion = int.Parse(xEntry.SelectSingleNode(XPATH_FITTINGCOMPATIBLEVERSION).Value, CultureInfo.InvariantCulture);
            returnEntry.FirmwareDatabaseVersion = int.Parse(xEntry.SelectSingleNode(XPATH_FIRMWAREDATABASEVERSION).Value, CultureInfo.InvariantCulture);
            returnEntry.Description = xEntry.SelectSingleNode(XPATH_DESCRIPTION).Value;
            returnEntry.ParameterDefinitionFile = xEntry.SelectSingleNode(XPATH_PARAMETERDEFINITIONS).Value;

            // some platforms may not have private definitions
            XmlNode nLookup = xEntry.SelectSingleNode(XPATH_PARAMETERPRIVATEDEFINITIONS);
            // The optional nodes below leave their property at its default when absent, rather
            // than failing.
            if (nLookup != null)
            {
                returnEntry.ParameterPrivateDefinitionFile = nLookup.Value;
            }

            //Wireless Parameter Definitions are in Addenda
            //so it is mandatory in case of licenced platform migher than 28
            //not mandatory if demo platform or creator platform
            nLookup = xEntry.SelectSingleNode(XPATH_WIRELESSPARAMETERDEFINITIONS);
            if (nLookup != null)
            {
                returnEntry.WirelessParameterDefinitionFile = nLookup.Value;
            }
            
            // some platforms may not have FW Max Stable gain files
            nLookup = xEntry.SelectSingleNode(XPATH_MAXSTABLEGAIN_FILENAME);
            if (nLookup != null)
            {
                // The definition extension is read only when the firmware file name is present. On
                // its own it is ignored.
                returnEntry.FirmwareFilename = xEntry.SelectSingleNode(XPATH_MAXSTABLEGAIN_FILENAME).Value;

                nLookup = xEntry.SelectSingleNode(XPATH_MAXSTABLEGAIN_FWDEF);
                if (nLookup != null)
                {
                    returnEntry.FirmwareDefinitionExtension = nLookup.Value;
                }
            }
                
            // some platforms may not have FW Ram Test files
            nLookup = xEntry.SelectSingleNode(XPATH_RAMTEST_FILENAME);
            if (nLookup != null)
            {
                returnEntry.RamTestFilename = xEntry.SelectSingleNode(XPATH_RAMTEST_FILENAME).Value;
            }

            // REM FW
            nLookup = xEntry.SelectSingleNode(XPATH_REM_FIRMWARE);
            if (nLookup != null)
            {
                returnEntry.REMFirmware = xEntry.SelectSingleNode(XPATH_REM_FIRMWARE).Value;
                // When REM firmware is present, its FirmwareDefinition attribute is mandatory and
                // its absence throws. The stimulus stays optional.
                returnEntry.REMFirmwareDefinition = xEntry.SelectSingleNode(XPATH_REM_FWDEF).Value;
                nLookup = xEntry.SelectSingleNode(XPATH_REM_STIMULUS);
                if (nLookup != null)
                {
                    returnEntry.REMStimulus = xEntry.SelectSingleNode(XPATH_REM_STIMULUS).Value;
                }
            }

            // Advanced REM FW
            nLookup = xEntry.SelectSingleNode(XPATH_AREM_FIRWMARE);
            if (nLookup != null)
            {
                returnEntry.AdvancedREMFirmware = xEntry.SelectSingleNode(XPATH_AREM_FIRWMARE).Value;
                // The same rule applies as for REM: with Advanced REM firmware present,
                // FirmwareDefinition must exist.
                returnEntry.AdvancedREMFirmwareDefinition = xEntry.SelectSingleNode(XPATH_AREM_FWDEF).Value;
                nLookup = xEntry.SelectSingleNode(XPATH_AREM_STIMULUS);
                if (nLookup != null)
                {
                    returnEntry.AdvancedREMStimulus = xEntry.SelectSingleNode(XPATH_AREM_STIMULUS).Value;
                }
            }

            // VERIFY MODULE
            nLookup = xEntry.SelectSingleNode(XPATH_VERIFYMODULE);
            if (nLookup != null)
            {
                returnEntry.VerifyFirmware = nLookup.Value;
            }

            // Some platforms may not have the Subjective System Defintions
            nLookup = xEntry.SelectSingleNode(XPATH_SUBJECTIVESPACE_FWDEF);
            if (nLookup != null)
            {
                returnEntry.SubjectiveSpaceFirmwareDefinition = nLookup.Value;
            }

            // Some platforms do not have (or need) monitor definitions.
            nLookup = xEntry.SelectSingleNode(XPATH_MONITORDEFINITIONS_FWDEF);
            if (nLookup != null)
            {
                returnEntry.MonitorDefinitions = nLookup.Value;
            }

            return returnEntry;
        }

        /// <summary>
        /// Parse the xml configuration node to construct an item and keeps the return type as
        /// the current assembly FirmwareConfigFileEntry.
        /// </summary>
        /// <param name="xEntry">XmlElement representing the entry</param>
        /// <returns>Parsed item from the passed XmlElement</returns>
        /// <remarks>Stop using Late Binding</remarks>
        public FirmwareConfigFileEntry ParseConfigFileEntryAndKeepAssembly(XmlElement xEntry)
        {
            // This reads the same mandatory and optional fields as ParseConfigFileEntry, but is
            // public so callers can parse nodes they selected themselves. MonitorDefinitions is
            // not read here.
            FirmwareConfigFileEntry returnEntry = new FirmwareConfigFileEntry();
            returnEntry.PlatformID = int.Parse(xEntry.SelectSingleNode(XPATH_PLATFORM_ID).Value, CultureInfo.InvariantCulture);
            returnEntry.PlatformVersion = int.Parse(xEntry.SelectSingleNode(XPATH_PLATFORMVERSION).Value, CultureInfo.InvariantCulture);
            returnEntry.FirmwareID = int.Parse(xEntry.SelectSingleNode(XPATH_FIRMWAREID).Value, CultureInfo.InvariantCulture);
            returnEntry.FittingBreakingVersion = int.Parse(xEntry.SelectSingleNode(XPATH_FITTINGBREAKINGVERSION).Value, CultureInfo.InvariantCulture);
            returnEntry.FittingCompatibleVersion = int.Parse(xEntry.SelectSingleNode(XPATH_FITTINGCOMPATIBLEVERSION).Value, CultureInfo.InvariantCulture);
            returnEntry.FirmwareDatabaseVersion = int.Parse(xEntry.SelectSingleNode(XPATH_FIRMWAREDATABASEVERSION).Value, CultureInfo.InvariantCulture);
            returnEntry.Description = xEntry.SelectSingleNode(XPATH_DESCRIPTION).Value;
            returnEntry.ParameterDefinitionFile = xEntry.SelectSingleNode(XPATH_PARAMETERDEFINITIONS).Value;

            // some platforms may not have private definitions
            XmlNode nLookup = xEntry.SelectSingleNode(XPATH_PARAMETERPRIVATEDEFINITIONS);
            if (nLookup != null)
            {
                returnEntry.ParameterPrivateDefinitionFile = nLookup.Value;
            }

            //Wireless Parameter Definitions are in Addenda
            //so it is mandatory in case of licenced platform migher than 28
            //not mandatory if demo platform or creator platform
            nLookup = xEntry.SelectSingleNode(XPATH_WIRELESSPARAMETERDEFINITIONS);
            if (nLookup != null)
            {
                returnEntry.WirelessParameterDefinitionFile = nLookup.Value;
            }

            // some platforms may not have FW Max Stable gain files
            nLookup = xEntry.SelectSingleNode(XPATH_MAXSTABLEGAIN_FILENAME);
            if (nLookup != null)
            {
                returnEntry.FirmwareFilename = xEntry.SelectSingleNode(XPATH_MAXSTABLEGAIN_FILENAME).Value;

                nLookup = xEntry.SelectSingleNode(XPATH_MAXSTABLEGAIN_FWDEF);
                if (nLookup != null)
                {
                    returnEntry.FirmwareDefinitionExtension = nLookup.Value;
                }
            }

            // some platforms may not have FW Ram Test files
            nLookup = xEntry.SelectSingleNode(XPATH_RAMTEST_FILENAME);
            if (nLookup != null)
            {
                returnEntry.RamTestFilename = xEntry.SelectSingleNode(XPATH_RAMTEST_FILENAME).Value;
            }

            // REM FW
            nLookup = xEntry.SelectSingleNode(XPATH_REM_FIRMWARE);
            if (nLookup != null)
            {
                returnEntry.REMFirmware = xEntry.SelectSingleNode(XPATH_REM_FIRMWARE).Value;
                returnEntry.REMFirmwareDefinition = xEntry.SelectSingleNode(XPATH_REM_FWDEF).Value;
                nLookup = xEntry.SelectSingleNode(XPATH_REM_STIMULUS);
                if (nLookup != null)
                {
                    returnEntry.REMStimulus = xEntry.SelectSingleNode(XPATH_REM_STIMULUS).Value;
                }
            }

            // Advanced REM FW
            nLookup = xEntry.SelectSingleNode(XPATH_AREM_FIRWMARE);
            if (nLookup != null)
            {
                returnEntry.AdvancedREMFirmware = xEntry.SelectSingleNode(XPATH_AREM_FIRWMARE).Value;
                returnEntry.AdvancedREMFirmwareDefinition = xEntry.SelectSingleNode(XPATH_AREM_FWDEF).Value;
                nLookup = xEntry.SelectSingleNode(XPATH_AREM_STIMULUS);
                if (nLookup != null)
                {
                    returnEntry.AdvancedREMStimulus = xEntry.SelectSingleNode(XPATH_AREM_STIMULUS).Value;
                }
            }

            // VERIFY MODULE
            nLookup = xEntry.SelectSingleNode(XPATH_VERIFYMODULE);
            if (nLookup != null)
            {
                returnEntry.VerifyFirmware = nLookup.Value;
            }

            // Some platforms may not have the Subjective System Defintions
            nLookup = xEntry.SelectSingleNode(XPATH_SUBJECTIVESPACE_FWDEF);
            if (nLookup != null)
            {
                returnEntry.SubjectiveSpaceFirmwareDefinition = nLookup.Value;
            }

            return returnEntry;
        }

        /// <summary>
        /// Find and remove duplicate firmware configuration entries WHILE the XML document is loaded.
        /// Done so that nothing else changes except the fwdefs
        /// </summary>
        private void RemoveDuplicateConfigEntries()
        {
            Dictionary<string, XmlNode> trackedConfigs = new Dictionary<string, XmlNode>();
            List<XmlNode> toRemove = new List<XmlNode>();

            // Only direct FirmwareConfiguration children of the root are considered, so nested
            // entries are never deduplicated.
            XmlNodeList nodes = this.ConfigDocument.SelectNodes(string.Format(CultureInfo.InvariantCulture, "{0}/{1}", CONFIG_ROOT, CONFIG_ITEM));
            foreach (XmlNode curNode in nodes)
            {
                // The key joins the five identity attributes with dots, for example "12.3.45.6.7".
                // Any of them missing throws NullReferenceException, and values differing only in
                // formatting, such as "07" and "7", count as distinct.
                string key =
                    string.Format(CultureInfo.InvariantCulture, "{0}.{1}.{2}.{3}.{4}",
                    curNode.Attributes[CONFIG_KEY_PLATFORMID].Value,
                    curNode.Attributes[CONFIG_KEY_PLATFORMREVISION].Value,
                    curNode.Attributes[CONFIG_KEY_FIRMWAREID].Value,
                    curNode.Attributes[CONFIG_KEY_FITTINGBREAKINGVERSION].Value,
                    curNode.Attributes[CONFIG_KEY_FITTINGCOMPATIBLEVERSION].Value);

                // The last occurrence in document order wins. With three entries sharing one key,
                // the first two are removed and the third is kept.
                if (trackedConfigs.ContainsKey(key))
                {
                    toRemove.Add(trackedConfigs[key]);
                }

                // The indexer overwrites, so the tracked node is always the most recent
                // occurrence.
                trackedConfigs[key] = curNode;
            }

            // Removal is deferred to here because changing the document while enumerating its node
            // list would disturb the enumeration.
            foreach (XmlNode curNode in toRemove)
            {
                curNode.ParentNode.RemoveChild(curNode);
            }
        }
        #endregion
    }
}
