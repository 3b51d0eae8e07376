namespace Zenrovio.Hia.Audiology.HAFFU {
    using Zenrovio.Framework.Encryption;
    using Zenrovio.Hia.Audiology.CommunicationsBase.Hia;
    using Zenrovio.Hia.Audiology.Definition;
    using Zenrovio.Hia.Audiology.HAFFU.Implementation;
    using Zenrovio.Hia.Audiology.Instrument;
    using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
    using Zenrovio.Hia.Engineering.Firmware;
    using Zenrovio.Hia.Engineering.Firmware.Interfaces;
    using Zenrovio.Hia.Engineering.Firmware.Memory;
    using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;
    using Zenrovio.Hia.Engineering.FirmwareCommunications;
    using Zenrovio.Hia.Engineering.Instrument;
    using Zenrovio.Hia.HardwareProgrammer;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Globalization;
    using System.Linq;
    using System.Threading;
    using System.Reflection;
    using System.Security.Cryptography;
    using System.Text;
    using System.Xml;
    using System.Xml.Linq;
    using static Zenrovio.Hia.Audiology.HAFFU.Tatra1HearingAidFirmwareUpgrade;

    /// <summary>
    /// Tatra3 firmware upgrade. It loads the encrypted preprocessor description, uploads and
    /// verifies SSI and image blocks, preserves selected CM3 parameters and switches the active CM3
    /// static section.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class Tatra3FFUOrchestrator : Tatra1FFUOrchestrator {
        /// <summary>
        /// Stays null until the DeactivateCm3MemoryRanges property first builds it, so every read
        /// goes through that property rather than this field.
        /// </summary>
        private MemoryRange[] _deactivateCm3MemoryRanges;
        /// <summary>
        /// Holds everything parsed from the source version group: SSI addresses, app and parameter
        /// file blocks, the From/To block map, FWDEF parameters and the pre- and post-download XML.
        /// It is a struct held in a field, so its members are assigned in place. DownloadSSI and
        /// both SSI address getters read it.
        /// </summary>
        protected WSSIBlock _ssiBlocks;
        /// <summary>
        /// Set at the start of LoadPreprocessorBuffer. Cm3ParametersFilename, EnableNewCm3Image,
        /// ActivateCm3Image, DownloadSSI and UpdateFWUpgradeState all depend on it, so they need a
        /// prior load.
        /// </summary>
        protected HIAInstrument _hiaInstrument;
        /// <summary>
        /// Set during LoadPreprocessorBuffer only when the instrument supports one of the two
        /// byte-code update features, and otherwise left at its default. EnableNewCm3Image compares
        /// the device's current image against it, and
        /// FilterSerializedMemoryBlocksAndAddSpecifiedParametersToPreserve uses it to split active
        /// from inactive CM3 blocks.
        /// </summary>
        protected ActiveCM3 _activeCm3BeforeUpdate;
        /// <summary>
        /// The image other than _activeCm3BeforeUpdate, as returned by GetOtherBLEImage. It is set
        /// only when the auto-bypass feature is supported.
        /// </summary>
        protected ActiveCM3 secondBLEImage;
        /// <summary>
        /// Comes from GetAppRSLParamSection, which returns Unknown in this class, so this stays
        /// Unknown unless a subclass overrides that method. It selects the FWI segments that fill
        /// recoveryParamFileBlocks.
        /// </summary>
        protected ActiveCM3 appParamsSection;
        /// <summary>
        /// Comes from GetOtherParametersSection, which returns Unknown in this class. It selects
        /// the FWI segments that fill appParamFileBlocks.
        /// </summary>
        protected ActiveCM3 recoveryParamsSection;
        /// <summary>
        /// Parsed as hex from the target version's BootLoader Address attribute after its first two
        /// characters are dropped.
        /// </summary>
        protected uint _bootloaderAddress;

        /// <summary>
        /// Two three-byte areas of the CM3 EEPROM data block, at 0x100 and 0x200. ActivateCm3Image
        /// reads them, zeroes them in the cache and writes them before switching static sections.
        /// </summary>
        private MemoryRange[] DeactivateCm3MemoryRanges
        {
            get
            {
                if (_deactivateCm3MemoryRanges == null)
                {
                    // Built on first use, so an override of Cm3EepromMemoryType applies. Both
                    // ranges are three bytes, matching the loop in ActivateCm3Image.
                    _deactivateCm3MemoryRanges = new[]
                    {
                        new MemoryRange
                        {
                            StartAddress = 0x100,
                            MemoryTypeID = Cm3EepromMemoryType,
                            Length = 3
                        },
                        new MemoryRange
                        {
                            StartAddress = 0x200,
                            MemoryTypeID = Cm3EepromMemoryType,
                            Length = 3
                        }
                    };
                }
                return _deactivateCm3MemoryRanges;
            }
        }

        /// <summary>
        /// Memory type of the CM3 EEPROM data block. The deactivate ranges, the zeroing in
        /// ActivateCm3Image and the CM3 image upload all use it, so an override moves all of them
        /// together.
        /// </summary>
        protected virtual MemoryTypeID Cm3EepromMemoryType => MemoryTypeID.cm3eeprom_data;
        /// <summary>
        /// Same pattern GetNextActiveCm3 looks for; the two must stay equal.
        /// </summary>
        private static readonly double[] ActiveCm3StaticSectionCode = { 1, 8, 0 };
        /// <summary>
        /// Three zeros, written to the section being deactivated.
        /// </summary>
        private static readonly double[] InactiveCm3StaticSectionCode = new double[3];

        /// <summary>
        /// Filled from the target AppEDFFile entries. Nothing in this class clears this list or the
        /// other readonly block lists below, so a second load appends to what the first one left.
        /// </summary>
        protected readonly List<FileBlock> _appFileBlocks = new List<FileBlock>();
        /// <summary>
        /// Filled from the target ParamEDFFile children, or from the children of the first Product
        /// node that ShouldWeUseProductNode accepts.
        /// </summary>
        protected readonly List<FileBlock> _paramFileBlocks = new List<FileBlock>();
        /// <summary>
        /// CM3 blocks for the image in use before the update. They are filled when a byte-code
        /// feature is supported but auto-bypass is not, and UpdateCm3FirmwareImage uploads this
        /// list.
        /// </summary>
        protected readonly List<FileBlock> _cm3FileBlocks = new List<FileBlock>();
        /// <summary>
        /// This list and the others up to recoveryBootParam2Blocks are filled only under the
        /// auto-bypass feature. Each comes from a single PopulateBleBlocksFromFWI call that names
        /// the image or section whose FWI segments it receives.
        /// </summary>
        protected readonly List<FileBlock> appImageFileBlocks = new List<FileBlock>();
        protected readonly List<FileBlock> appParamFileBlocks = new List<FileBlock>();
        protected readonly List<FileBlock> recoveryImageFileBlocks = new List<FileBlock>();
        protected readonly List<FileBlock> dsp32ImageFileBlocks = new List<FileBlock>();
        protected readonly List<FileBlock> recoveryParamFileBlocks = new List<FileBlock>();
        /// <summary>
        /// Filled only when the instrument also supports DisconnectNFMIMicrophone.
        /// </summary>
        protected readonly List<FileBlock> NFMIImageFileBlocks = new List<FileBlock>();
        protected readonly List<FileBlock> activateAppImageBlocks = new List<FileBlock>();
        protected readonly List<FileBlock> activateRecoveryImageBlocks = new List<FileBlock>();
        protected readonly List<FileBlock> deactivateAppImageBlocks = new List<FileBlock>();
        protected readonly List<FileBlock> deactivateRecoveryImageBlocks = new List<FileBlock>();
        protected readonly List<FileBlock> appBootParam1Blocks = new List<FileBlock>();
        protected readonly List<FileBlock> appBootParam2Blocks = new List<FileBlock>();
        protected readonly List<FileBlock> recoveryBootParam1Blocks = new List<FileBlock>();
        protected readonly List<FileBlock> recoveryBootParam2Blocks = new List<FileBlock>();
        /// <summary>
        /// From CopyBlock elements. CopyParametersAndBlocksToEeprom copies each listed byte range
        /// out of its cached block to a raw EEPROM address.
        /// </summary>
        protected readonly List<CopyBlock> _ueCopyBlocks = new List<CopyBlock>();
        /// <summary>
        /// From CopyParameter elements. Each entry sends one cached parameter value, as a single
        /// byte, to a raw EEPROM address.
        /// </summary>
        protected readonly List<WSSIParameter> _ueCopyParameters = new List<WSSIParameter>();
        /// <summary>
        /// File blocks from unencrypted File elements. In each of their FW blocks, length and total
        /// both equal the parsed Length attribute.
        /// </summary>
        protected readonly List<FileBlock> _ueFileBlocks = new List<FileBlock>();
        /// <summary>
        /// Parameter IDs from PreserveParameter elements. They decide which Parameter nodes survive
        /// in the saved CM3 parameter file.
        /// </summary>
        protected readonly List<string> _parametersToPreserve = new List<string>();
        /// <summary>
        /// Fields in order: FromBlock1, FromBlock2, ToBlock1, ToBlock2.
        /// </summary>
        protected readonly List<Tuple<string, string, string, string>> parameterBlockPairs = new List<Tuple<string, string, string, string>>();
        /// <summary>
        /// Replaced by a new list whenever the target version has an FWDEF node. Its first entry is
        /// the root Name with %ProgramData% expanded, when that attribute is present, followed by
        /// each File child's Name as written.
        /// </summary>
        protected List<string> targetFwdefFiles = new List<string>();

        /// <summary>
        /// Both lists are cleared and refilled on every LoadPreprocessorBuffer call.
        /// </summary>
        public List<Tuple<string, int?, int?, string, bool>> AdjustmentsToSave { get; } = new List<Tuple<string, int?, int?, string, bool>>();
        /// <summary>
        /// Parsed by the shared parser from the target version's ParametersToMigrate node.
        /// </summary>
        public List<ParameterMigrationSet> ParametersToMigrate { get; } = new List<ParameterMigrationSet>();

        /// <summary>
        /// Passes the progress interface to the base constructor and also stores it in
        /// _progressInterface.
        /// </summary>
        public Tatra3FFUOrchestrator(IHearingAidFirmwareUpgradeProgress progressInterface) : base(progressInterface) {
            _progressInterface = progressInterface;
        }

        /// <summary>
        /// Start of the SSI parameter area, parsed from the source App node's ParamAddress. It is 0
        /// until LoadPreprocessorBuffer has parsed that node, because the struct field starts
        /// zeroed.
        /// </summary>
        public override uint GetRenoSSIStartAddress() {
            return _ssiBlocks.ParamAddress;
        }

        /// <summary>
        /// Span from ParamAddress to the end of the highest-addressed app block, plus one. Example:
        /// ParamAddress 0x1000, highest block 0x1F00 with length 0x100 gives 0x1F00 - 0x1000 +
        /// 0x100 + 1 = 0x1001.
        /// </summary>
        public override uint GetRenoSSILength() {
            // With no source app blocks parsed, the length is 0.
            if (_ssiBlocks.AppFileBlocks == null) return 0;

            // The span starts at the parameter address rather than AppAddress, so it covers the
            // parameter area up to the end of the last app block.
            uint segstart = _ssiBlocks.ParamAddress;
            uint maxaddr = 0;
            uint seglen = 0;

            // Every block of every source app file is scanned, so the order of files and blocks
            // matters only for ties at the highest address.
            foreach (var file in _ssiBlocks.AppFileBlocks) {
                foreach (var block in file.FirmwareImageBlocks) {
                    // A strict comparison means that, among blocks sharing the highest address,
                    // the first one found supplies the length.
                    if (block.address > maxaddr) {
                        maxaddr = block.address;
                        seglen = block.length;
                    }
                }
            }
            return maxaddr - segstart + seglen + 1;
        }
        
        /// <summary>
        /// Parses the serialized blocks, saves a filtered copy to the CM3 parameter file, and
        /// returns the original document after changing it in place. It must run after
        /// LoadPreprocessorBuffer, because it uses _activeCm3BeforeUpdate for the active/inactive
        /// split and _hiaInstrument for the file path.
        /// </summary>
        public override string FilterSerializedMemoryBlocksAndAddSpecifiedParametersToPreserve(string serializedMemoryBlocks) {
            XDocument rxMemoryBlocksDocument = XDocument.Parse(serializedMemoryBlocks);
            // The split into active and inactive CM3 blocks follows the image captured at load. If
            // neither byte-code feature was supported, that field keeps its default value.
            DynamicCm3MemoryBlocks cm3MemoryBlocks = CreateDynamicCm3MemoryBlocks(_activeCm3BeforeUpdate);
            // Only Memory elements that have a Type attribute take part, and the Type lookups that
            // follow depend on that filter.
            XElement[] blocks = rxMemoryBlocksDocument.Descendants("Memory")
                .Where(xmlBlock => xmlBlock.Attribute("Type") != null)
                .ToArray();

            // Exclude inactive BLE blocks
            XElement[] activeBlocks = blocks
                .Where(xmlBlock => cm3MemoryBlocks.ActiveBlocks.Select(block => block.ToString()).Contains(xmlBlock.Attribute("Type").Value))
                .ToArray();
            // A Type can be in neither set. Such a block is neither removed here nor renamed
            // below.
            XElement[] inactiveBlocks = blocks
                .Where(xmlBlock => cm3MemoryBlocks.InactiveBlocks.Select(block => block.ToString()).Contains(xmlBlock.Attribute("Type").Value))
                .ToArray();
            // Inactive blocks are removed from rxMemoryBlocksDocument itself, before the copy, so
            // they appear in neither the saved file nor the returned string.
            foreach (XElement inactiveBlock in inactiveBlocks) {
                inactiveBlock.Remove();
            }

            // ING-16627: Set the active/inactive BLE memory blocks to the inactive ID
            foreach (XElement activeBlock in activeBlocks) {
                // The indexer looks up the active/inactive pair for the block's current Type, and
                // the element is renamed to that pair's inactive ID. Because this happens before
                // the copy, the saved file carries the inactive IDs.
                XAttribute xType = activeBlock.Attribute("Type");
                xType.Value = cm3MemoryBlocks[xType.Value].Inactive.ToString();
            }

            // Exclude PublicKeys after grabbing active blocks per DE21319
            XElement[] publicKeyBlocks = blocks
                .Where(xmlBlock => xmlBlock.Attribute("Type").Value == PublicKeyMemoryType.ToString())
                .ToArray();

            // retainedBlocks holds elements of the original document, not copies. The Remove calls
            // below therefore act on rxMemoryBlocksDocument.
            List<XElement> retainedBlocks = new List<XElement>(activeBlocks);
            retainedBlocks.AddRange(publicKeyBlocks);

            // Exclude parameters using a projection for the XPath equivalent
            var retainedParameters = retainedBlocks
                .SelectMany(block => block.Descendants("Parameter"), (block, parameter) => new { block, parameter })
                .Where(e => _parametersToPreserve.Contains(e.parameter.Attribute("ID").Value))
                .Select(e => e.parameter);

            // Remove from the blocks document everything that is not in the set of blocks and parameter nodes
            XDocument filteredDocument = new XDocument(rxMemoryBlocksDocument);
            // The retained blocks are detached from the returned document but keep their children.
            // That lets retainedParameters, a deferred query that first runs at the Except below,
            // still enumerate them.
            retainedBlocks.ForEach(x => x.Remove());
            // HexMemoryBlock elements are dropped only from the saved copy, not from the returned
            // string.
            filteredDocument.Descendants("HexMemoryBlock").ToList().ForEach(block => block.Remove());
            // XNode.EqualityComparer compares by deep value, so the copies in filteredDocument
            // that equal a retained block are kept. This works only because the Type rename above
            // happened before the copy.
            filteredDocument.Descendants("Memory").Except(retainedBlocks, XNode.EqualityComparer).ToList().ForEach(block => block.Remove());
            // The saved file keeps only active and public-key blocks, each holding only the
            // parameters listed by PreserveParameter. The returned string is the original minus
            // inactive, active and public-key blocks.
            filteredDocument.Descendants("Parameter").Except(retainedParameters, XNode.EqualityComparer).ToList().ForEach(param => param.Remove());

            // Flush previously generated Cm3_Parameters file
            HearingAidFirmwareUpgrade.SaveDataFile(Cm3ParametersFilename, filteredDocument.ToString());
            // Blocks whose Type is neither active, inactive nor public key stay in the returned
            // document but are absent from the saved file.
            return rxMemoryBlocksDocument.ToString();
        }

        /// <summary>
        /// Virtual factory for the active/inactive block mapping, so a subclass can supply a
        /// different mapping for its CM3 layout.
        /// </summary>
        protected virtual DynamicCm3MemoryBlocks CreateDynamicCm3MemoryBlocks(ActiveCM3 activeCm3) {
            return new DynamicCm3MemoryBlocks(activeCm3);
        }

        /// <summary>
        /// Blocks of this type are kept in the saved CM3 file next to the active blocks, whatever
        /// the active image is.
        /// </summary>
        protected virtual MemoryTypeID PublicKeyMemoryType => MemoryTypeID.Public_Key;

        /// <summary>
        /// Requires LoadPreprocessorBuffer to have set _hiaInstrument, and it must be an
        /// EngineeringInstrument.
        /// </summary>
        private string Cm3ParametersFilename {
            // The path is built from the instrument's hybrid ID with the tag "cm3", so saving and
            // restoring for the same instrument resolve to the same path.
            get { return HearingAidFirmwareUpgrade.GetFFUFilePath(((EngineeringInstrument)_hiaInstrument).EngineeringInstrumentIdentity.HybridId, "cm3"); }
        }

        /// <summary>
        /// Parses the preprocessor file in two passes. The first reads the FWVersion entry whose ID
        /// equals def.NewFW inside a try that rewraps every error. The second reads the Versions
        /// entry whose Version equals def.CurrentFW, and its parent group, outside that try.
        /// Results go to the block lists, _ssiBlocks, def's fixup, skip and serialization lists,
        /// base-class collections, and the progress total.
        /// </summary>
        public override void LoadPreprocessorBuffer(FFUCommDef def, HIAInstrument instrument, int Platform = 7) {
            // Stored first because the property Cm3ParametersFilename and later steps such as
            // DownloadSSI read it.
            _hiaInstrument = instrument;

            // Baseline progress total. Each extracted or unencrypted block adds one to it.
            totalBlocksToWrite = 30;

            // ING-16627: Set active BLE image for BLE updates
            if (instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.BaseBootByteCodeUpdateOnTwoWireProgramming)
                || instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.BaseBootByteCodeUpdateAndAutoBypassUpgrade)) {
                // The image in use before the upgrade is captured here. EnableNewCm3Image later
                // throws if the device reports a different one.
                _activeCm3BeforeUpdate = GetActiveBLEImage(def, instrument, true);
                //New code to read active RSL params
                if (instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.BaseBootByteCodeUpdateAndAutoBypassUpgrade)) {
                    // Only under auto-bypass: the other image and both parameter sections are
                    // worked out now, because the PopulateBleBlocksFromFWI calls below pass them
                    // in as image selectors.
                    secondBLEImage = GetOtherBLEImage(_activeCm3BeforeUpdate);
                    appParamsSection = GetAppRSLParamSection(def, instrument);
                    recoveryParamsSection = GetOtherParametersSection(appParamsSection);
                }

            }

            // Declared outside the try so the finally block can dispose whichever stream was
            // opened, even when parsing throws.
            FileStream fs = null;
            Stream inStream = null;
            try {
                // The path may gain an ".enc" suffix, according to the PreferUnencryptedFWDEF
                // setting and which files exist.
                var filePath = GetPreProcessorFilePath();

                if (File.Exists(filePath)) {
                    // Opened read-only with shared read access, then decrypted with PASSWORD into
                    // inStream.
                    fs = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read);
                    inStream = new DataEncryptor().Decrypt(fs, PASSWORD);

                    using (var reader = new XmlTextReader(inStream)) {
                        // With no resolver, the document cannot pull in external entities or DTDs.
                        reader.XmlResolver = null;
                        var pppDocument = new XmlDocument();
                        // v is reused for both XPath queries. Its length is reset before each one
                        // is formatted.
                        var v = new StringBuilder();

                        pppDocument.Load(reader);
                        v.Length = 0;
                        // Selects the FWVersion whose ID equals NewFW under
                        // FFUPreProcessor/FWVersions. Only the first match is used.
                        v.AppendFormat(CultureInfo.InvariantCulture, @"//./FFUPreProcessor/FWVersions/FWVersion[@ID=""{0}""]",
                            def.NewFW);

                        XmlNode xpath;
                        XmlNode paramEDFBlocks;

                        try {
                            // If NewFW is not listed, xpath is null and the next lines throw. The
                            // catch below then reports it as a destination-version error, and it
                            // also rewraps every parse error raised inside this try.
                            xpath = pppDocument.SelectSingleNode(v.ToString());
                            // Platform with an ID attribute and BootLoader with an Address
                            // attribute must both exist under the version node. A missing one
                            // throws here, and the catch below rewraps it.
                            var platformName = xpath.SelectSingleNode("Platform").Attributes["ID"].Value;
                            // Substring(2) drops a two-character prefix such as "0x" before hex
                            // parsing. Example: "0x8000" gives 0x8000.
                            _bootloaderAddress =
                                uint.Parse(
                                    xpath.SelectSingleNode("BootLoader").Attributes["Address"].Value.Substring(2),
                                    NumberStyles.HexNumber, CultureInfo.InvariantCulture);

                            // The Name of each element child is an EDF file whose entries become
                            // app file blocks. Non-element children such as comments are skipped.
                            var EDFBlocks = xpath.SelectSingleNode("AppEDFFile");

                            if (EDFBlocks != null) {
                                foreach (var childNode in EDFBlocks.ChildNodes) {
                                    if (childNode is XmlElement elem) {
                                        try {
                                            // A failing EDF file is logged and rethrown as
                                            // HAFFUException, which the outer catch wraps once
                                            // more as a destination-version error.
                                            ExtractFilesFromEDF(_appFileBlocks, elem.Attributes["Name"].Value);
                                        }
                                        catch (SystemException ex) {
                                            LogErrorEntry("Tatra3FFUOrchestrator::LoadPreprocessorBuffer - Could not parse - EDFfile - ",
                                                ex);
                                            throw new HAFFUException("Cannot parse block data.",
                                                def.InstrumentHandle.ProgrammerChannel, ex);
                                        }
                                    }
                                }
                            }

                            paramEDFBlocks = xpath.SelectSingleNode("ParamEDFFile");
                            var paramNodes = paramEDFBlocks?.SelectNodes("Product");
                            if (paramNodes != null) {
                                // The first Product node accepted by ShouldWeUseProductNode
                                // replaces ParamEDFFile. If none match, the ParamEDFFile node's
                                // own children are iterated.
                                foreach (XmlNode node in paramNodes)
                                    if (ShouldWeUseProductNode(instrument, null, node)) {
                                        paramEDFBlocks = node;
                                        break;
                                    }
                            }

                            // Whichever node was chosen, the Name of every element child is
                            // treated as an EDF file name. The element's own name is not checked,
                            // unlike the source pass further down.
                            if (paramEDFBlocks != null) {
                                foreach (var childNode in paramEDFBlocks.ChildNodes) {
                                    if (childNode is XmlElement childNodeElement) {
                                        try {
                                            ExtractFilesFromEDF(_paramFileBlocks, childNodeElement.Attributes["Name"].Value);
                                        }
                                        catch (SystemException ex) {
                                            LogErrorEntry("Tatra3FFUOrchestrator::LoadPreprocessorBuffer - Could not parse - EDFfile - ",
                                                ex);
                                            throw new HAFFUException("Cannot parse block data.",
                                                def.InstrumentHandle.ProgrammerChannel, ex);
                                        }
                                    }
                                }
                            }

                            // In the target section only the FWDEF file names are read. Block and
                            // Parameter children are read from the source group's FWDEF instead.
                            var fwdefRoot = xpath.SelectSingleNode("FWDEF");

                            if (fwdefRoot != null) {
                                // redeclarare the logic structure outside of the file structure since Tvu paths differ from fw to fw
                                targetFwdefFiles = new List<string>();
                                
                                if (fwdefRoot.Attributes["Name"] != null) {
                                    // %ProgramData% in the root Name is replaced with the common
                                    // application data folder. File child names are stored as
                                    // written.
                                    targetFwdefFiles.Add(fwdefRoot.Attributes["Name"].Value.Replace(@"%ProgramData%", Environment.GetFolderPath(
                                        Environment.SpecialFolder.CommonApplicationData)));
                                }
                                // _ssiBlocks is a struct field, so these assignments change the
                                // stored value in place. Copying it into a local first would lose
                                // them.
                                _ssiBlocks.Blocks = new Dictionary<string, string>();
                                _ssiBlocks.Parameters = new List<WSSIParameter>();

                                // Only elements named File add to targetFwdefFiles. Other element
                                // names under this FWDEF are ignored.
                                foreach (var childNode in fwdefRoot.ChildNodes) {
                                    if (childNode is XmlElement childNodeElement && childNodeElement.Name == "File") {
                                        try {
                                            targetFwdefFiles.Add(childNodeElement.Attributes["Name"].Value);
                                        }
                                        catch (SystemException ex) {
                                            LogErrorEntry("Tatra3FFUOrchestrator::LoadPreprocessorBuffer - Could not parse - FWDEF block - ",
                                                ex);
                                            throw new REMErrorException("Can not parse FWDEF File data.",
                                                def.InstrumentHandle.ProgrammerChannel, ex);
                                        }
                                    }
                                }
                            }

                            // The cast throws if instrument is not an EngineeringInstrument, and
                            // the catch below reports that as a destination-version error.
                            var hiaInstrument = (EngineeringInstrument) instrument;

                            // Optional node. Each Parameter needs Name, NewMax, NewMin and AD
                            // attributes, and NewMax and NewMin must parse as invariant-culture
                            // doubles.
                            var fixInvalidParameters = xpath.SelectSingleNode("FixInvalidParameters");

                            if (fixInvalidParameters != null) {
                                var parameterNodes = fixInvalidParameters.SelectNodes("Parameter");
                                // The default value works only because the fixup is a value type.
                                // Each Add stores a copy, so reusing the variable across
                                // iterations is harmless.
                                FFUCommDef.InvalidParameterFixup invalidParamFixup = default(FFUCommDef.InvalidParameterFixup);

                                foreach (XmlElement parameterNode in parameterNodes) {
                                    var channels = new List<int>();
                                    var memoryBlocks = new List<MemoryTypeID>();

                                    invalidParamFixup.Name = parameterNode.Attributes["Name"].Value;
                                    invalidParamFixup.NewMax = Convert.ToDouble(parameterNode.Attributes["NewMax"].Value,
                                        CultureInfo.InvariantCulture);
                                    invalidParamFixup.NewMin = Convert.ToDouble(parameterNode.Attributes["NewMin"].Value,
                                        CultureInfo.InvariantCulture);
                                    invalidParamFixup.AD = parameterNode.Attributes["AD"].Value;

                                    // The channels and memory blocks come from the element's own
                                    // markup. If either list stays empty, the nested loops below
                                    // add no fixup for this parameter.
                                    AddToListOfChannelsMentionedInXMLNode(parameterNode, channels);
                                    AddToListOfMemoryBlocksMentionedInXMLNode(instrument, parameterNode, memoryBlocks);

                                    // One fixup is added for every memory block and channel pair.
                                    // Contains drops pairs already present with identical fields.
                                    foreach (var memory in memoryBlocks)
                                        foreach (var channel in channels) {
                                            invalidParamFixup.Chan = channel;
                                            invalidParamFixup.MemoryBlock = memory;

                                            if (!def.FixupParameters.Contains(invalidParamFixup)) {
                                                def.FixupParameters.Add(invalidParamFixup);
                                            }
                                        }
                                }

                            }

                            // The BLE/CM3 block lists are taken from the target section only when
                            // one of the two byte-code update features is supported.
                            if (instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.BaseBootByteCodeUpdateOnTwoWireProgramming) ||
                                instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.BaseBootByteCodeUpdateAndAutoBypassUpgrade)) {
                                if (instrument.Definition
                                    .SupportsAudiologyFeature(AudiologyFeature.BaseBootByteCodeUpdateAndAutoBypassUpgrade)) {
                                    #region BLE Block Retrieval
                                    // Each call passes one list and the image or section whose FWI
                                    // segments it should get. appImageFileBlocks gets the Image2
                                    // segments, and appParamFileBlocks gets the segments for
                                    // recoveryParamsSection.
                                    PopulateBleBlocksFromFWI(def, xpath, appImageFileBlocks, ActiveCM3.Image2, FWIImageType.RSL10_COMP1, "rsl10FirstComponent", fwiConditional: "load");
                                    PopulateBleBlocksFromFWI(def, xpath, appParamFileBlocks, recoveryParamsSection, FWIImageType.RSL10_BOOTRECORD, "rsl10FirstComponent", fwiConditional: "load");
                                    // NFMI blocks are loaded only when the microphone-disconnect
                                    // feature is supported as well.
                                    if (instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.DisconnectNFMIMicrophone))
                                    {
                                        PopulateBleBlocksFromFWI(def, xpath, NFMIImageFileBlocks, ActiveCM3.Unknown, FWIImageType.NFMI, "nfmi", fwiConditional: "load");
                                    }
                                    // The activate and deactivate lists pass ActiveCM3.Unknown as
                                    // the image. They therefore receive the segments whose
                                    // condition names that value, and the load fails if none
                                    // exists.
                                    PopulateBleBlocksFromFWI(def, xpath, activateAppImageBlocks, ActiveCM3.Unknown, FWIImageType.RSL_IMG1_ACT, "activateImage", fwiConditional: "activate");
                                    PopulateBleBlocksFromFWI(def, xpath, deactivateRecoveryImageBlocks, ActiveCM3.Unknown, FWIImageType.RSL_IMG1_ACT, "deactivateImage", fwiConditional: "activate");
                                    PopulateBleBlocksFromFWI(def, xpath, appBootParam1Blocks, ActiveCM3.Image1, FWIImageType.RSL10_BOOTRECORD, "rsl10SecondBootRecord", ActiveCM3.Image2, FWIImageType.RSL10_COMP1, "load");
                                    PopulateBleBlocksFromFWI(def, xpath, appBootParam2Blocks, ActiveCM3.Image2, FWIImageType.RSL10_BOOTRECORD, "rsl10SecondBootRecord", ActiveCM3.Image2, FWIImageType.RSL10_COMP1, "load");
                                    PopulateBleBlocksFromFWI(def, xpath, dsp32ImageFileBlocks, ActiveCM3.Image1, FWIImageType.RSL10_COMP1, "rsl10ThirdComponent", fwiConditional: "load");
                                    #endregion
                                }
                                else {
                                    // Without auto-bypass, only _cm3FileBlocks is filled here,
                                    // with the segments for the image in use before the update.
                                    PopulateBleBlocksFromFWI(def, xpath, _cm3FileBlocks, _activeCm3BeforeUpdate);
                                }


                            }
                            
                            // Forced bytes from the target section go into the base bytesToSet
                            // collection. This is separate from _ssiBlocks.bytesToSet, which is
                            // filled from the source group below.
                            AddForceBytesFromXMLToCollection(def, instrument, xpath, ref bytesToSet);

                            // Unencrypted children are handled directly. Children inside a Product
                            // element are handled only when ShouldWeUseProductNode accepts that
                            // product, and several accepted Product elements can each contribute.
                            var unencryptedFilesNode = xpath.SelectSingleNode("Unencrypted");

                            if (unencryptedFilesNode != null) {
                                foreach (var childNode in unencryptedFilesNode.ChildNodes) {
                                    if (childNode is XmlElement childNodeElement) {
                                        if (childNodeElement.Name == "Product") {
                                            if (ShouldWeUseProductNode(instrument, null, childNodeElement)) {
                                                foreach (var grandchildNode in childNodeElement.ChildNodes) {
                                                    if (grandchildNode is XmlElement grandchildNodeElement) {
                                                        HandleUnencryptedChildNode(grandchildNodeElement, def);
                                                    }

                                                }
                                            }
                                        }
                                        else {
                                            HandleUnencryptedChildNode(childNodeElement, def);
                                        }

                                    }
                                }
                            }

                            // Every BlockPair needs all four attributes. A missing one is reported
                            // as a CopyParametersFromBlockToBlock parse error, and other element
                            // names are ignored.
                            var parameterBlockPairsNode = xpath.SelectSingleNode("CopyParametersFromBlockToBlock");

                            if (parameterBlockPairsNode != null) {
                                foreach (var childNode in parameterBlockPairsNode.ChildNodes) {
                                    if (childNode is XmlElement xmlElement) {
                                        if (xmlElement.Name == "BlockPair") {
                                            try {
                                                parameterBlockPairs.Add(Tuple.Create(xmlElement.Attributes["FromBlock1"].Value, xmlElement.Attributes["FromBlock2"].Value, xmlElement.Attributes["ToBlock1"].Value, xmlElement.Attributes["ToBlock2"].Value));
                                            }
                                            catch (SystemException ex) {
                                                LogErrorEntry("Tatra3FFUOrchestrator::LoadPreprocessorBuffer - Could not parse - CopyParametersFromBlockToBlock - ",
                                                    ex);
                                                throw new HAFFUException("Cannot parse CopyParametersFromBlockToBlock data.",
                                                    def.InstrumentHandle.ProgrammerChannel, ex);
                                            }
                                        }
                                    }
                                }
                            }

                            // Both lists are replaced on every load. When a node is absent, a null
                            // child list is passed to the shared parser.
                            var saveAdjustmentsNode = xpath?.SelectSingleNode("SaveAdjustments");
                            var saveAdjustments = SharedXmlParsing.ParseDataUnitSaveAdjustmentElements(saveAdjustmentsNode?.ChildNodes);

                            AdjustmentsToSave.Clear();
                            AdjustmentsToSave.AddRange(saveAdjustments);

                            var parametersToMigrateNode = xpath?.SelectSingleNode("ParametersToMigrate");
                            var parametersToMigrate = SharedXmlParsing.ParseDataUnitParameterMigrations(parametersToMigrateNode?.ChildNodes);

                            ParametersToMigrate.Clear();
                            ParametersToMigrate.AddRange(parametersToMigrate);


                        }
                        catch (Exception ex) {
                            LogErrorEntry("Tatra3FFUOrchestrator::LoadPreprocessorBuffer - Error reading destination firmware version.");
                            throw new HAFFUException(
                                "Error reading destination firmware version during firmware update.",
                                def.InstrumentHandle.ProgrammerChannel, ex);
                        }

                        // CurrentFW must appear under TargetIndependent/Source, otherwise the
                        // lookups below fail the load.
                        v.Length = 0;
                        v.AppendFormat(CultureInfo.InvariantCulture,
                            @"//./FFUPreProcessor/TargetIndependent/Source/Versions[@Version=""{0}""]",
                            def.CurrentFW);

                        // These lists are reset before the source section is parsed. This also
                        // replaces the Parameters list created for the target FWDEF above.
                        _ssiBlocks.AppFileBlocks = new List<FileBlock>();
                        _ssiBlocks.ParamFileBlocks = new List<FileBlock>();
                        _ssiBlocks.Parameters = new List<WSSIParameter>();
                        _ssiBlocks.BlocksUpdated = new List<string>();
                        // If CurrentFW matches no Versions element, xpathVersion is null and the
                        // next line throws a NullReferenceException. That exception is not
                        // wrapped, because the destination-version try has already ended.
                        var xpathVersion = pppDocument.SelectSingleNode(v.ToString());

                        // DefaultKey must be present and must parse as an invariant-culture
                        // integer, or the load stops here.
                        Convert.ToInt32(xpathVersion.Attributes["DefaultKey"].Value, CultureInfo.InvariantCulture);

                        // The rest of the source pass reads the parent of the matched Versions
                        // element. Every Versions entry under one group therefore shares its SSI
                        // settings.
                        var xpathVersionGroup = xpathVersion.ParentNode;

                        // The group must contain the element named by SsiBlockName, with an App
                        // child that has Address and ParamAddress attributes.
                        var ssiBlocks = xpathVersionGroup.SelectSingleNode(SsiBlockName);

                        var ssiOffsets = ssiBlocks.SelectSingleNode("App");

                        // Both addresses drop their first two characters and parse as hex.
                        // Example: "0x2000" gives 0x2000.
                        _ssiBlocks.AppAddress = uint.Parse(ssiOffsets.Attributes["Address"].Value.Substring(2),
                            NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                        _ssiBlocks.ParamAddress = uint.Parse(ssiOffsets.Attributes["ParamAddress"].Value.Substring(2),
                            NumberStyles.HexNumber, CultureInfo.InvariantCulture);

                        // Source app EDF entries go to _ssiBlocks.AppFileBlocks, which DownloadSSI
                        // uploads in passes and GetRenoSSILength measures.
                        var ssiBlocksNode = ssiBlocks.SelectSingleNode("AppEDFFile");

                        if (ssiBlocksNode != null) {
                            foreach (var childNode in ssiBlocksNode.ChildNodes) {
                                if (childNode is XmlElement xmlElement) {
                                    try {
                                        ExtractFilesFromEDF(_ssiBlocks.AppFileBlocks, xmlElement.Attributes["Name"].Value);
                                    }
                                    catch (SystemException ex) {
                                        LogErrorEntry("Tatra3FFUOrchestrator::LoadPreprocessorBuffer - Could not parse - ssiEDFfile - ",
                                            ex);
                                        throw new HAFFUException("Cannot parse AppEDFFile data.", def.InstrumentHandle.ProgrammerChannel, ex);
                                    }
                                }
                            }
                        }

                        // paramEDFBlocks is reused for the source ParamEDFFile. Product selection
                        // here passes the instrument's Matrix value as a string, where the target
                        // pass passed null.
                        paramEDFBlocks = ssiBlocks.SelectSingleNode("ParamEDFFile");
                        var productNodes = paramEDFBlocks?.SelectNodes("Product");
                        if (productNodes != null) {
                            foreach (XmlNode node in productNodes)
                                if (ShouldWeUseProductNode(instrument, instrument.Definition.AudiologyInstrumentConfig.Matrix + "", node)) {
                                    paramEDFBlocks = node;
                                    break;
                                }
                        }

                        if (paramEDFBlocks != null) {
                            foreach (var childNode in paramEDFBlocks.ChildNodes) {
                                if (childNode is XmlElement xmlElement) {
                                    // Only File elements name EDF files here. BlockUpdated
                                    // elements name blocks that DownloadSSI marks before copying,
                                    // and any other element is ignored.
                                    if (xmlElement.Name == "File") {
                                        try {
                                            ExtractFilesFromEDF(_ssiBlocks.ParamFileBlocks, xmlElement.Attributes["Name"].Value);
                                        }
                                        catch (SystemException ex) {
                                            LogErrorEntry("Tatra3FFUOrchestrator::LoadPreprocessorBuffer - Could not parse - ssiEDFfile - ",
                                                ex);
                                            throw new HAFFUException("Cannot parse ParamEDFFile data.",
                                                def.InstrumentHandle.ProgrammerChannel, ex);
                                        }
                                    }
                                    else if (xmlElement.Name == "BlockUpdated") {
                                        // Duplicate BlockUpdated names are kept once.
                                        if (!_ssiBlocks.BlocksUpdated.Contains(xmlElement.Attributes["Name"].Value))
                                            _ssiBlocks.BlocksUpdated.Add(xmlElement.Attributes["Name"].Value);
                                    }
                                }

                          }
                        }

                        // Type names are appended to the base MemoryBlockInclusion collection,
                        // which is not cleared first.
                        var forceBlockInclusionNode = ssiBlocks.SelectSingleNode("ForceBlockInclusion");
                        if (forceBlockInclusionNode != null) {
                            foreach (XmlNode node in forceBlockInclusionNode.ChildNodes) {
                                // Every child of ForceBlockInclusion must be an element with a
                                // Type attribute.
                                MemoryBlockInclusion.Add(node.Attributes["Type"].Value);
                            }
                        }

                        // This source-side block retrieval checks only the two-wire feature. An
                        // instrument with auto-bypass but without two-wire therefore skips it.
                        if (instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.BaseBootByteCodeUpdateOnTwoWireProgramming)) {
                            if (instrument.Definition
                                .SupportsAudiologyFeature(AudiologyFeature.BaseBootByteCodeUpdateAndAutoBypassUpgrade)) {
                                #region BLE Block Retrieval
                                // The recovery image, recovery parameters, recovery boot records
                                // and the activate/deactivate pair are read from the source group
                                // node, not from the target version.
                                PopulateBleBlocksFromFWI(def, ssiBlocks, recoveryImageFileBlocks, ActiveCM3.Unknown, FWIImageType.RSL_IMG1_ACT, "rsl10Image2", fwiConditional: "load");
                                PopulateBleBlocksFromFWI(def, ssiBlocks, recoveryParamFileBlocks, appParamsSection, FWIImageType.RSL10_BOOTRECORD, "rsl10Image2", fwiConditional: "load");
                                PopulateBleBlocksFromFWI(def, ssiBlocks, recoveryBootParam1Blocks, ActiveCM3.Image2, FWIImageType.RSL10_BOOTRECORD, "rsl10Image2BootRecord", fwiConditional: "load");
                                PopulateBleBlocksFromFWI(def, ssiBlocks, recoveryBootParam2Blocks, ActiveCM3.Image1, FWIImageType.RSL10_BOOTRECORD, "rsl10Image2BootRecord", fwiConditional: "load");
                                PopulateBleBlocksFromFWI(def, ssiBlocks, activateRecoveryImageBlocks, ActiveCM3.Unknown, FWIImageType.RSL_IMG1_ACT, "rsl10Image2Activate", fwiConditional: "activate");
                                PopulateBleBlocksFromFWI(def, ssiBlocks, deactivateAppImageBlocks, ActiveCM3.Unknown, FWIImageType.RSL_IMG1_ACT, "rsl10Image1Deactivate", fwiConditional: "activate");
                                #endregion
                            }
                            else {
                                PopulateBleBlocksFromFWI(def, xpath, _cm3FileBlocks, _activeCm3BeforeUpdate);
                            }
                        }

                        // In the source FWDEF, File names go to _ssiBlocks.FN, Block elements map
                        // a From block name to a To block name, and Parameter elements give fixed
                        // values. DownloadSSI does all its block work only when FN is non-null.
                        var wssiFWDEFRoot = ssiBlocks.SelectSingleNode("FWDEF");

                        if (wssiFWDEFRoot != null) {
                            _ssiBlocks.FN = new List<string>();

                            if (wssiFWDEFRoot.Attributes["Name"] != null) {
                                _ssiBlocks.FN.Add(wssiFWDEFRoot.Attributes["Name"].Value.Replace(@"%ProgramData%", Environment.GetFolderPath(
                                    Environment.SpecialFolder.CommonApplicationData)));
                            }

                            // A duplicate From name makes Dictionary.Add throw, which is reported
                            // as "Cannot parse block data".
                            _ssiBlocks.Blocks = new Dictionary<string, string>();
                            _ssiBlocks.Parameters = new List<WSSIParameter>();

                            foreach (var childNode in wssiFWDEFRoot.ChildNodes) {
                                if (childNode is XmlElement xmlElement) {
                                    if (xmlElement.Name == "File") {
                                        try {
                                            _ssiBlocks.FN.Add(xmlElement.Attributes["Name"].Value);
                                        }
                                        catch (SystemException ex) {
                                            LogErrorEntry("Tatra3FFUOrchestrator::LoadPreprocessorBuffer - Could not parse - WSSI block - ",
                                                ex);
                                            throw new REMErrorException("Can not parse FWDEF File data.",
                                                def.InstrumentHandle.ProgrammerChannel, ex);
                                        }
                                    }
                                    else if (xmlElement.Name == "Block") {
                                        try {
                                            _ssiBlocks.Blocks.Add(xmlElement.Attributes["From"].Value,
                                                xmlElement.Attributes["To"].Value);
                                        }
                                        catch (SystemException ex) {
                                            LogErrorEntry("Tatra3FFUOrchestrator::LoadPreprocessorBuffer - Could not parse - WSSI block - ",
                                                ex);
                                            throw new HAFFUException("Cannot parse block data.",
                                                def.InstrumentHandle.ProgrammerChannel, ex);
                                        }
                                    }
                                    else if (xmlElement.Name == "Parameter") {
                                        try {
                                            // All four attributes are required. Chan and Value
                                            // stay strings until DownloadSSI converts them with
                                            // the invariant culture.
                                            var _wssiParm = new WSSIParameter {
                                                Name = xmlElement.Attributes["Name"].Value,
                                                Chan = xmlElement.Attributes["Chan"].Value,
                                                MemoryBlock = xmlElement.Attributes["Block"].Value,
                                                Value = xmlElement.Attributes["Value"].Value
                                            };
                                            _ssiBlocks.Parameters.Add(_wssiParm);
                                        }
                                        catch (SystemException ex) {
                                            LogErrorEntry("Tatra3FFUOrchestrator::LoadPreprocessorBuffer - Could not parse - WSSI block - ",
                                                ex);
                                            throw new HAFFUException("Cannot parse Parameter data.",
                                                def.InstrumentHandle.ProgrammerChannel, ex);
                                        }
                                    }
                                }
                            }
                        }

                        // ref to a field of the struct field writes straight into _ssiBlocks.
                        AddForceBytesFromXMLToCollection(def, instrument, ssiBlocks, ref _ssiBlocks.bytesToSet);

                        // PreDownload and PostDownload are kept as raw XML nodes. DownloadSSI
                        // later reads their Parameter and ParameterCalculate children.
                        var preDownloadParameterNode = ssiBlocks.SelectSingleNode("PreDownload");

                        if (preDownloadParameterNode != null) {
                            _ssiBlocks.PreDownloadParameterXML = preDownloadParameterNode;

                        }

                        var postDownloadParameterNode = ssiBlocks.SelectSingleNode("PostDownload");

                        if (postDownloadParameterNode != null) {
                            _ssiBlocks.PostDownloadParameterXML = postDownloadParameterNode;
                        }

                        // def.ParamsToNotSerialize is replaced with the names the shared parser
                        // finds in the version group.
                        def?.ParamsToNotSerialize?.Clear();
                        def?.ParamsToNotSerialize?.AddRange(SharedXmlParsing.GetParametersToRemoveFromSerialization(xpathVersionGroup));

                        // BlocksToNotSave is cleared and refilled only when the group has a
                        // BlocksToSkipForSave node, so otherwise its earlier contents stay. Only
                        // children named Block count.
                        var ssiBlocksToSkipForSaveNode = xpathVersionGroup.SelectSingleNode("BlocksToSkipForSave");

                        if (ssiBlocksToSkipForSaveNode != null) {
                            // All PPP based blocks to remove
                            def.BlocksToNotSave.Clear();

                            foreach (XmlNode blocknode in ssiBlocksToSkipForSaveNode.ChildNodes) {
                                if (blocknode != null && blocknode.Name == "Block") {
                                    var blockNameToNotSave = blocknode.Attributes["Name"].Value;
                                    def.BlocksToNotSave.Add(blockNameToNotSave);
                                }
                            }
                        }
                    }

                }
                else {
                    // A missing file ends the load with HAFFUException. This includes the ".enc"
                    // path that is chosen when neither file exists.
                    LogErrorEntry("Tatra3FFUOrchestrator::LoadPreprocessorBuffer - File not found. " + filePath);
                    throw new HAFFUException("Cannot find " + filePath, def.InstrumentHandle.ProgrammerChannel);
                }
            }
            finally {
                // Both streams are disposed even when parsing throws.
                if (fs != null) {
                    fs.Dispose();
                }

                if (inStream != null) {
                    inStream.Dispose();
                }
            }
        }

        /// <summary>
        /// Passes PreProcessorXmlFilePath to GetDataUnitFile, then picks the plain or the ".enc"
        /// file by the PreferUnencryptedFWDEF setting and which files exist.
        /// </summary>
        private string GetPreProcessorFilePath() {
            // The log text names LoadPreprocessorBuffer because this is only called from there.
            LogDebugEntry("Tatra3FFUOrchestrator::LoadPreprocessorBuffer() - Start");
            var filePath = GetDataUnitFile(PreProcessorXmlFilePath);

            // If PreferUnencryptedFWDEF is "true" (any case), the plain file wins and ".enc" is
            // used only when the plain file is missing.
            if (string.Compare(SDKAppSettings.GetAppSettingFromAnywhere("PreferUnencryptedFWDEF"), "true", true,
                    CultureInfo.InvariantCulture) == 0) {
                if (!File.Exists(filePath) && File.Exists(filePath + ".enc")) {
                    filePath += ".enc";
                }
            }
            else {
                // Otherwise ".enc" wins whenever it exists. It is also appended when neither file
                // exists, so the not-found message names the ".enc" path.
                if (File.Exists(filePath + ".enc") || !File.Exists(filePath)) {
                    filePath += ".enc";
                }
            }

            return filePath;
        }

        /// <summary>
        /// A File element holds two nested element levels; each inner element gives one block with
        /// "0x"-prefixed Address and Length.
        /// </summary>
        private void HandleUnencryptedChildNode(XmlElement childNode, FFUCommDef def) {
            // Elements named File, CopyParameter, CopyBlock and PreserveParameter are handled. Any
            // other name is ignored without error.
            if (childNode.Name == "File") {
                // A new FileBlock is created for each File element and added to _ueFileBlocks only
                // after all its blocks parse.
                var fb = new FileBlock();
                try {
                    fb.FilePath = childNode.Attributes["Name"].Value;
                    fb.FirmwareImageBlocks = new List<FWBlock>();

                    // Neither nested level checks its element names. Each element at the second
                    // level yields one FW block.
                    foreach (var child in childNode.ChildNodes) {
                        if (child is XmlElement xmlElement) {
                            foreach (var grandchild in xmlElement.ChildNodes) {
                                var grandchildNodeElement = grandchild as XmlElement;
                                if (grandchildNodeElement != null) {
                                    var fw = new FWBlock();

                                    try {
                                        // Address and Length must each carry a two-character
                                        // prefix, which is dropped before hex parsing.
                                        fw.address = uint.Parse(grandchildNodeElement.Attributes["Address"].Value.Substring(2),
                                            NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                                        // Length is parsed as ushort, so values above 0xFFFF throw
                                        // and are reported as a parse error.
                                        fw.length = ushort.Parse(grandchildNodeElement.Attributes["Length"].Value.Substring(2),
                                            NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                                        // CRC and bytesToSkip are 0, so WriteRawDataToMemoryBank
                                        // neither skips leading lines nor appends a checksum for
                                        // these blocks.
                                        fw.total = fw.length;
                                        fw.CRC = 0;
                                        fw.start = 0;
                                        fw.bytesToSkip = 0;
                                    }
                                    catch (SystemException ex) {
                                        LogErrorEntry("Tatra3FFUOrchestrator::LoadPreprocessorBuffer - Could not parse - EEProm map - ",
                                            ex);
                                        throw new HAFFUException("Cannot parse block data.",
                                            def.InstrumentHandle.ProgrammerChannel, ex);
                                    }

                                    fb.FirmwareImageBlocks.Add(fw);
                                    // Each parsed inner element adds one to the progress total.
                                    totalBlocksToWrite++;
                                }
                            }
                        }
                    }
                }
                catch (SystemException ex) {
                    LogErrorEntry("Tatra3FFUOrchestrator::LoadPreprocessorBuffer - Could not parse - EEProm map - ", ex);
                    throw new HAFFUException("Cannot parse block data.", def.InstrumentHandle.ProgrammerChannel, ex);
                }

                _ueFileBlocks.Add(fb);
            }
            else if (childNode.Name == "CopyParameter") {
                var ueCopyParam = new WSSIParameter();
                try {
                    ueCopyParam.Name = childNode.Attributes["Name"].Value;
                    ueCopyParam.Chan = childNode.Attributes["Chan"].Value;
                    // The address is stored in Value; CopyParametersAndBlocksToEeprom parses it
                    // back as hex.
                    ueCopyParam.Value = childNode.Attributes["Address"].Value;
                    ueCopyParam.MemoryBlock = childNode.Attributes["Block"].Value;
                }
                catch (SystemException ex) {
                    LogErrorEntry("Tatra3FFUOrchestrator::LoadPreprocessorBuffer - Could not parse - CopyParameter - ", ex);
                    throw new HAFFUException("Cannot parse CopyParameter data.",
                        def.InstrumentHandle.ProgrammerChannel, ex);
                }

                _ueCopyParameters.Add(ueCopyParam);
            }
            else if (childNode.Name == "CopyBlock") {
                var ueCopyBlock = new CopyBlock();
                try {
                    // Address and Length are hex values with a two-character prefix dropped.
                    // Length is a ushort, so one copy covers at most 0xFFFF bytes.
                    ueCopyBlock.MemoryBlock = childNode.Attributes["Block"].Value;
                    ueCopyBlock.Address = uint.Parse(childNode.Attributes["Address"].Value.Substring(2),
                        NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                    ueCopyBlock.Length = ushort.Parse(childNode.Attributes["Length"].Value.Substring(2),
                        NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                }
                catch (SystemException ex) {
                    LogErrorEntry("Tatra3FFUOrchestrator::LoadPreprocessorBuffer - Could not parse - CopyBlock - ", ex);
                    throw new HAFFUException("Cannot parse CopyBlock data.",
                        def.InstrumentHandle.ProgrammerChannel, ex);
                }

                // Added only after all three values have parsed.
                _ueCopyBlocks.Add(ueCopyBlock);
            }
            else if (childNode.Name == "PreserveParameter") {
                string prsParam;
                try {
                    prsParam = childNode.Attributes["Name"].Value;
                }
                catch (SystemException ex) {
                    LogErrorEntry("Tatra3FFUOrchestrator::LoadPreprocessorBuffer - Could not parse - PreserveParameter - ", ex);
                    throw new HAFFUException("Cannot parse PreserveParameter data.", def.InstrumentHandle.ProgrammerChannel, ex);
                }

                // Names are matched against the Parameter ID attribute when the CM3 parameter file
                // is filtered. Duplicates are allowed.
                _parametersToPreserve.Add(prsParam);
            }
        }

        /// <summary>
        /// Looks under node for a FirmwareFWIFile element. For each of its element children, it
        /// extracts into blocks the FWI segments for whichImage, and logs and rethrows any
        /// SystemException as HAFFUException. Without a FirmwareFWIFile child, blocks is left
        /// unchanged.
        /// </summary>
        protected virtual void PopulateBleBlocksFromFWI(FFUCommDef def, XmlNode node, List<FileBlock> blocks, ActiveCM3 whichImage, FWIImageType type = FWIImageType.Unused, string imageID = null, ActiveCM3? secondImage = null, FWIImageType? secondtype = null, string fwiConditional = null) {
            // Each FirmwareFWIFile child names an FWI file whose segments for whichImage are
            // appended to blocks.
            var euEDFBlocks = node.SelectSingleNode("FirmwareFWIFile");
            if (euEDFBlocks != null) {
                foreach (var childNode in euEDFBlocks.ChildNodes) {
                    if (childNode is XmlElement childNodeElement) {
                        try {
                            ExtractBLEFilesFromFWI(childNodeElement.Attributes["Name"].Value, blocks, whichImage, FWIImageType.RSL10_COMP1);
                        }
                        catch (SystemException ex) {
                            LogErrorEntry("Tatra3FFUOrchestrator::LoadPreprocessorBuffer - Could not parse - FWI file - ", ex);
                            throw new HAFFUException("Cannot parse FWI data.",
                                def.InstrumentHandle.ProgrammerChannel, ex);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Relative path of the preprocessor description. It is virtual so a subclass can point to
        /// its own file.
        /// </summary>
        protected virtual string PreProcessorXmlFilePath
        {
            get {
                return @"FFU-Tatra3\Current\Tatra3FFUPreProcessor.xml";
            }
        }

        /// <summary>
        /// Name of the element inside the source version group that holds the SSI settings.
        /// </summary>
        protected virtual string SsiBlockName
        {
            get {
                return "Tatra3SSI";
            }
        }

        /// <summary>
        /// Returns the in-use BLE image from the ActiveBleImage parameter of
        /// Cm3InformationMemoryBlock. The device is read only when firstRead is true. Example: a
        /// stored 2.7 is truncated to 2 before the enum checks.
        /// </summary>
        protected virtual ActiveCM3 GetActiveBLEImage(FFUCommDef def, HIAInstrument instrument, bool firstRead = false) {
            if (firstRead) {
                def.FirmwareProtocol.Read(def.InstrumentHandle, def.FirmwareData, Cm3InformationMemoryBlock, true);
            }
            // The stored value is truncated to int, then must be a defined ActiveCM3 other than
            // Unavailable. Without firstRead, the cached info block is used.
            double trimmed = instrument.GetParamValue(Cm3InformationMemoryBlock, ParamIdentifier.ActiveBleImage);
            var activeStaticSection = (ActiveCM3)(int)trimmed;
            // A value with no matching ActiveCM3 member is reported with the raw double in the
            // message.
            if (!Enum.IsDefined(typeof(ActiveCM3), activeStaticSection)) {
                throw new HAFFUErrorException(string.Format(CultureInfo.CurrentCulture, "Could not determine the active static section. {0} is an unexpected value.", trimmed), def.InstrumentHandle.ProgrammerChannel);
            }

            if (activeStaticSection == ActiveCM3.Unknown)
                throw new HAFFUErrorException("Could not determine the active static section: encountered an unknown value.", def.InstrumentHandle.ProgrammerChannel);

            return activeStaticSection;
        }

        /// <summary>
        /// Returns Unknown in this class. It is virtual, so a subclass can report a real
        /// application parameter section.
        /// </summary>
        protected virtual ActiveCM3 GetAppRSLParamSection(FFUCommDef def, HIAInstrument instrument, bool firstRead = false) {
            return ActiveCM3.Unknown;
        }

        /// <summary>
        /// Returns Unknown in this class, and nothing in this class calls it.
        /// </summary>
        protected virtual ActiveCM3 GetRecoveryRSLParamSection(FFUCommDef def, HIAInstrument instrument, bool firstRead = false) {
            return ActiveCM3.Unknown;
        }

        /// <summary>
        /// Anything other than Primary, including Unavailable, maps to Primary.
        /// </summary>
        protected virtual ActiveCM3 GetOtherBLEImage(ActiveCM3 active) {
            // Image1 maps to Image2. Every other value, Image2 and Unknown included, maps to
            // Image1.
            return active == ActiveCM3.Image1 ? ActiveCM3.Image2 : ActiveCM3.Image1;
        }

        /// <summary>
        /// Returns Unknown in this class. It is public and virtual, so a subclass can supply the
        /// active parameter section.
        /// </summary>
        public virtual ActiveCM3 GetActiveParametersSection(FFUCommDef def, HIAInstrument instrument, bool firstRead = false) {
            return ActiveCM3.Unknown;
        }

        /// <summary>
        /// Returns Unknown in this class whatever it is given, so recoveryParamsSection stays
        /// Unknown unless a subclass overrides it.
        /// </summary>
        protected virtual ActiveCM3 GetOtherParametersSection(ActiveCM3 other) {
            return ActiveCM3.Unknown;
        }

        #region activeCM3

        /// <summary>
        /// Memory block that holds the ActiveBleImage parameter read by GetActiveBLEImage.
        /// </summary>
        protected virtual MemoryTypeID Cm3InformationMemoryBlock
        {
            get { return MemoryTypeID.cm3eeprom_info; }
        }

        /// <summary>
        /// Reads both static sections from the device and returns the image whose
        /// ActiveStaticSectionIdentifier bytes equal 1,8,0. Section 1 means Image1 and section 2
        /// means Image2, and the method throws when neither matches.
        /// </summary>
        private ActiveCM3 GetNextActiveCm3(FFUCommDef commDef, HIAInstrument hiaInstrument) {
            // The cast throws if the instrument is not an EngineeringInstrument. The cast value
            // supplies only the FirmwareData that the reads fill.
            var instrument = (EngineeringInstrument)hiaInstrument;

            // re-read active cm3 static sections
            commDef.FirmwareProtocol.Read(commDef.InstrumentHandle, instrument.FirmwareData, EepromStaticSection1MemoryType, false);
            commDef.FirmwareProtocol.Read(commDef.InstrumentHandle, instrument.FirmwareData, EepromStaticSection2MemoryType, false);

            var section1Code = new byte[3];
            var section2Code = new byte[3];
            for (var i = 0; i < 3; i++) {
                // Each identifier value is cast from double to byte, which drops any fraction.
                section1Code[i] = (byte)hiaInstrument.GetParamValue(EepromStaticSection1MemoryType, ParamIdentifier.ActiveStaticSectionIdentifier, i);
                section2Code[i] = (byte)hiaInstrument.GetParamValue(EepromStaticSection2MemoryType, ParamIdentifier.ActiveStaticSectionIdentifier, i);
            }

            // Must match ActiveCm3StaticSectionCode. Section 1 is tested first, so if both carry
            // the code the result is Primary.
            var activeSectionCode = new byte[] { 1, 8, 0 };

            if (section1Code.SequenceEqual(activeSectionCode)) {
                return ActiveCM3.Image1;
            }

            if (section2Code.SequenceEqual(activeSectionCode)) {
                return ActiveCM3.Image2;
            }

            throw new HAFFUErrorException("Could not identify the active CM3 image. Neither ActiveStaticSectionIdentifier is active.");
        }

        /// <summary>
        /// Static section 2. GetNextActiveCm3 and ActivateCm3Image treat it as the section
        /// belonging to Image2.
        /// </summary>
        protected virtual MemoryTypeID EepromStaticSection2MemoryType
        {
            get { return MemoryTypeID.cm3eeprom_static_shadow; }
        }

        /// <summary>
        /// Static section 1, belonging to Image1. Because GetNextActiveCm3 checks it first, it wins
        /// when both sections carry the active code.
        /// </summary>
        protected virtual MemoryTypeID EepromStaticSection1MemoryType
        {
            get { return MemoryTypeID.cm3eeprom_static; }
        }
        #endregion

        /// <summary>
        /// True only for a Flexport programmer.
        /// </summary>
        protected bool IsBleProgrammer() {
            // Compares the programmer type of ffuCommDef's instrument handle with
            // ProgrammerType.BLEProgrammer, so ffuCommDef must already be set.
            return ffuCommDef.InstrumentHandle.Programmer.ProgrammerType == ProgrammerType.BLEProgrammer;
        }

        /// <summary>
        /// Waits until the radio is inactive or the deadline passes, then uploads _cm3FileBlocks to
        /// Cm3EepromMemoryType, repeating the whole list when verification fails.
        /// </summary>
        protected void UpdateCm3FirmwareImage(DateTime? radioOffExpiration) {
            // The protocol must implement IRadioCommands. This is checked before any waiting
            // starts.
            if (!(ffuCommDef.FirmwareProtocol is IRadioCommands commands)) {
                throw new HAFFUErrorException("The protocol does not support radio commands. This should never have happened!");
            }

            // Polls every 200 ms until the radio reports inactive. With no expiration there is no
            // wait at all, even while wireless is still active.
            while (radioOffExpiration.HasValue && commands.IsWirelessActive()) {
                // The expiration is compared with UtcNow, so callers must pass a UTC time.
                if (DateTime.UtcNow > radioOffExpiration.Value) {
                    throw new HAFFUErrorException("A timeout error occurred while attempting to disable the wireless radio.", ffuCommDef.InstrumentHandle.ProgrammerChannel);
                }

                Thread.Sleep(200);

            }
            // Up to three uploads of the whole CM3 block list. Each attempt restarts from the
            // first block.
            Retry(2, () => UploadUnencryptedFirmwareImage(_cm3FileBlocks, Cm3EepromMemoryType));
        }

        /// <summary>
        /// Reads back the preserved CM3 parameters, loads each referenced block from the device,
        /// overwrites the saved values in the cache, and writes each block back once.
        /// </summary>
        protected void RestoreCm3Parameters() {
            // Reads the file written by
            // FilterSerializedMemoryBlocksAndAddSpecifiedParametersToPreserve, whose blocks carry
            // the IDs set there.
            using (var fileStream = new FileStream(Cm3ParametersFilename, FileMode.Open, FileAccess.Read, FileShare.Read))
            using (var iStream = new DataEncryptor().Decrypt(fileStream, PASSWORD))
            {
            // The decrypted stream must hold Memory elements with a Type attribute, and Parameter
            // elements with ID, Channel and Value attributes.
            XDocument parameterDocument = XDocument.Load(iStream);
            // Unknown memory types and parameter IDs are skipped without error. Channel and Value
            // must parse as invariant-culture numbers.
            var parametersFromFile = parameterDocument.Descendants("Memory")
                .Select(block => new { block, memoryTypeId = block.Attribute("Type").Value })
                .Where(e => MemoryTypeIDStrings.Instance.StringToEnumMap.Contains(e.memoryTypeId))
                .SelectMany(e => e.block.Descendants("Parameter"), (e, param) => new { e.memoryTypeId, param })
                .Select(e => new { e.memoryTypeId, e.param, id = e.param.Attribute("ID").Value })
                .Where(e => ParamIdentifierStrings.Instance.StringToEnumMap.Contains(e.id))
                .Select(e => new { e.memoryTypeId, e.param, e.id, channel = e.param.Attribute("Channel").Value })
                .Select(e => new { e.memoryTypeId, e.id, e.channel, value = e.param.Attribute("Value").Value })
                .Select(e => 
                            new 
                            {
                                MemoryTypeID = (MemoryTypeID)MemoryTypeIDStrings.Instance.StringToEnumMap[e.memoryTypeId], 
                                ParameterID = (ParamIdentifier)ParamIdentifierStrings.Instance.StringToEnumMap[e.id], 
                                Channel     = int.Parse(e.channel, CultureInfo.InvariantCulture), 
                                Value       = double.Parse(e.value, CultureInfo.InvariantCulture)
                            }
                      ).ToList();

            // Distinct gives each block exactly one read and one write, even when many parameters
            // share it.
            List<MemoryTypeID> memoryTypesFromFile = parametersFromFile.Select(p => p.MemoryTypeID).Distinct().ToList();
            // Each block is read once before editing, so parameters not in the file keep their
            // device values when the block is written back.
            foreach (MemoryTypeID memoryTypeID in memoryTypesFromFile) {
                ffuCommDef.FirmwareProtocol.Read(ffuCommDef.InstrumentHandle, ffuCommDef.FirmwareData, memoryTypeID, true);
            }

            foreach (var parameter in parametersFromFile) {
                // Entries for the same block, parameter and channel are applied in file order, so
                // the last one wins in the cache.
                ffuCommDef.FirmwareData.SetParamValue(parameter.MemoryTypeID, parameter.ParameterID, parameter.Channel, parameter.Value);
            }

            foreach (var memoryTypeID in memoryTypesFromFile) {
                ffuCommDef.FirmwareProtocol.Write(ffuCommDef.InstrumentHandle, ffuCommDef.FirmwareData, memoryTypeID, true, true, false);
            }
            }
        }

        /// <summary>
        /// The loop runs while retry &lt;= maxAttempts, so Retry(2, f) calls f at most three times
        /// and throws only after all calls return false.
        /// </summary>
        private void Retry(int maxAttempts, Func<bool> methodToCall) {
            bool success;
            int retry = 0;
            do
            {
                retry++;
                success = methodToCall();
            } while (!success && retry <= maxAttempts);

            // The message reports maxAttempts, which is one less than the number of calls made.
            // Example: Retry(2, f) reports 2 after three failed calls.
            if (!success) {
                throw new HAFFUErrorException(string.Format(CultureInfo.CurrentCulture, "Exceeded the maximum number of attempts for an operation ({0}).", maxAttempts), ffuCommDef.InstrumentHandle.ProgrammerChannel);
            }
        }

        /// <summary>
        /// Checks that the device still reports the image captured at load, activates the other
        /// image, shifts the discovery bytes, and records CM3 completion in the fitting MDA.
        /// </summary>
        private void EnableNewCm3Image() {
            // firstRead is false here, so the image comes from the cached information block rather
            // than a fresh device read.
            var activeImage = GetActiveBLEImage(ffuCommDef, _hiaInstrument);

            // Guards against the image having changed since LoadPreprocessorBuffer captured it.
            if (activeImage != _activeCm3BeforeUpdate) {
                throw new HAFFUErrorException("The active static section has changed unexpectedly.", ffuCommDef.InstrumentHandle.ProgrammerChannel);
            }

            // Switch active static sections.
            switch (activeImage) {
                case ActiveCM3.Image1:
                    ActivateCm3Image(ActiveCM3.Image2, _hiaInstrument);
                    break;
                case ActiveCM3.Image2:
                    ActivateCm3Image(ActiveCM3.Image1, _hiaInstrument);
                    break;
                // Unknown or any other value stops the switch before anything is written.
                default:
                    throw new HAFFUErrorException("Could not determine active static section image.", ffuCommDef.InstrumentHandle.ProgrammerChannel);
            }

            // Must follow the activation, because it reads the freshly written static sections.
            UpdateWirelessDiscoveryMda();
            // Reached only after activation and the discovery update have both succeeded. An
            // exception earlier leaves the recorded upgrade state unchanged.
            UpdateFWUpgradeState(HAFirmwareUpgradeState.FWUpgradeInProgress_CM3UpdateCompleted);
        }

        /// <summary>
        /// Writes the code 1,8,0 into the static section that belongs to imageToBecomeActive and
        /// zeros into the other one. Before that, it clears three bytes at 0x100 and 0x200 of the
        /// CM3 EEPROM block.
        /// </summary>
        private void ActivateCm3Image(ActiveCM3 imageToBecomeActive, HIAInstrument hiaInstrument) {
            MemoryTypeID activeStaticSectionMemoryType, inactiveStaticSectionMemoryType;
            // The local names describe the sections before the switch. The section called
            // "inactive" here receives the active code and the "active" one is zeroed. Making
            // Primary active therefore writes 1,8,0 to static section 1, which is what
            // GetNextActiveCm3 checks first.
            switch (imageToBecomeActive) {
                case ActiveCM3.Image1:
                    activeStaticSectionMemoryType = EepromStaticSection2MemoryType;
                    inactiveStaticSectionMemoryType = EepromStaticSection1MemoryType;
                    break;
                case ActiveCM3.Image2:
                    activeStaticSectionMemoryType = EepromStaticSection1MemoryType;
                    inactiveStaticSectionMemoryType = EepromStaticSection2MemoryType;
                    break;
                default:
                    throw new HAFFUErrorException("Invalid active static section.", ffuCommDef.InstrumentHandle.ProgrammerChannel);
            }

            // Read memory sections to get FirmwareData object that we can modify
            ffuCommDef.FirmwareProtocol.Read(ffuCommDef.InstrumentHandle, hiaInstrument.FirmwareData, EepromStaticSection1MemoryType, true);
            ffuCommDef.FirmwareProtocol.Read(ffuCommDef.InstrumentHandle, hiaInstrument.FirmwareData, EepromStaticSection2MemoryType, true);
            // Both static sections and both deactivate ranges are read fresh, so each write below
            // starts from the device's current contents.
            ffuCommDef.FirmwareProtocol.Read(ffuCommDef.InstrumentHandle, hiaInstrument.FirmwareData, DeactivateCm3MemoryRanges[0], true);
            ffuCommDef.FirmwareProtocol.Read(ffuCommDef.InstrumentHandle, hiaInstrument.FirmwareData, DeactivateCm3MemoryRanges[1], true);

            // The zeroing goes into the cached cm3 EEPROM block. Only the two deactivate ranges
            // are written from it, not the whole block.
            IMemoryBlockData euMemBlock = ffuCommDef.FirmwareData.MemoryBlockCollection.CreateOrFind(Cm3EepromMemoryType);

            // Modify Inactive/Active Parameters as needed
            for (int i = 0; i < 3; i++) {
                // SetParamValue goes through _hiaInstrument, while the reads and writes use the
                // hiaInstrument argument. EnableNewCm3Image passes _hiaInstrument, so both refer
                // to the same instrument there.
                _hiaInstrument.SetParamValue(inactiveStaticSectionMemoryType, ParamIdentifier.ActiveStaticSectionIdentifier, i, ActiveCm3StaticSectionCode[i]);
                _hiaInstrument.SetParamValue(activeStaticSectionMemoryType, ParamIdentifier.ActiveStaticSectionIdentifier, i, InactiveCm3StaticSectionCode[i]);
                // Each pass sets one byte of each three-byte range. After three passes,
                // 0x100..0x102 and 0x200..0x202 are zero in the cache.
                euMemBlock.Data(DeactivateCm3MemoryRanges[0].StartAddress + (uint)i, 0);
                euMemBlock.Data(DeactivateCm3MemoryRanges[1].StartAddress + (uint)i, 0);
            }

            // The three bytes at 0x100 and 0x200 are cleared first. Then the section that becomes
            // active is written, and the old one is cleared last.
            ffuCommDef.FirmwareProtocol.Write(ffuCommDef.InstrumentHandle, ffuCommDef.FirmwareData.MemoryBlockCollection, DeactivateCm3MemoryRanges, true, true);
            ffuCommDef.FirmwareProtocol.Write(ffuCommDef.InstrumentHandle, hiaInstrument.FirmwareData, inactiveStaticSectionMemoryType, true, true, false);
            // Until this write completes, both sections carry 1,8,0. If read in that window,
            // GetNextActiveCm3 reports Primary because it tests section 1 first.
            ffuCommDef.FirmwareProtocol.Write(ffuCommDef.InstrumentHandle, hiaInstrument.FirmwareData,
                activeStaticSectionMemoryType, true, true, false);
        }

        /// <summary>
        /// Shifts each bolus configuration byte value by 1024, in a direction set by the next
        /// active image, and writes the hardware configuration block back.
        /// </summary>
        public virtual void UpdateWirelessDiscoveryMda(FFUCommDef commDef, HIAInstrument hiaInstrument) {
            // The shift magnitude. Adjusted values must stay strictly between 0 and 2048 to be
            // stored directly.
            int startIndex = 1024;
            // GetNextActiveCm3 reads the static sections from the device, so this must run after
            // ActivateCm3Image has written them. When Primary comes next, the offset is subtracted
            // rather than added.
            bool reenablePowerUp = GetNextActiveCm3(commDef, hiaInstrument) == ActiveCM3.Image1;

            // Example: Image1 next and a value of 1500 give -1024 + 1500 = 476, which is in range
            // and stored.
            if (reenablePowerUp) {
                startIndex = -startIndex;
            }

            // The configuration block is read first so the write below keeps its other parameters.
            commDef.FirmwareProtocol.Read(commDef.InstrumentHandle, hiaInstrument.FirmwareData, MemoryTypeID.hardware_configuration, true);
            // BolusConfigByteStart and BolusConfigByteLength choose which channel indexes of
            // BolusConfigByteValue are adjusted. Convert.ToInt16 rounds them and throws above
            // 32767.
            var btStart = Convert.ToInt16(hiaInstrument.GetParamValue(MemoryTypeID.hardware_configuration, ParamIdentifier.BolusConfigByteStart));
            var btLength = Convert.ToInt16(hiaInstrument.GetParamValue(MemoryTypeID.hardware_configuration, ParamIdentifier.BolusConfigByteLength));

            /* Update our startIndex, use the value from the setting unless it exceeds
             * 11bits in which case we use the 'bonus' bit */
            for (int i = btStart; i < btStart + btLength; i++) {
                var endIndex = startIndex + Convert.ToInt32(hiaInstrument.GetParamValue(MemoryTypeID.hardware_configuration, ParamIdentifier.BolusConfigByteValue, i));

                // Example with Image1 next: a value of 500 gives -524, so startIndex flips to
                // +1024. Because the result went negative while shifting down, this byte keeps 500
                // and later bytes are shifted up.
                if (endIndex > 0 && endIndex < 2048) {
                    hiaInstrument.SetParamValue(MemoryTypeID.hardware_configuration, ParamIdentifier.BolusConfigByteValue, i, endIndex);
                }
                else {
                    // The sign flip stays in startIndex, so every later byte in this loop is
                    // shifted the other way as well, not just this one.
                    startIndex = -startIndex;

                    // A result that falls past the end it was shifted toward is left unchanged.
                    // Example: not Primary, value 1500 gives 2524, so the byte keeps 1500 and
                    // later bytes use -1024. Results of exactly 0 or 2048 are not skipped here.
                    if ((endIndex < 0 && reenablePowerUp) || (endIndex > 2048 && !reenablePowerUp)) continue;

                    // Recomputed with the flipped offset. Example: not Primary, value 1024 gives
                    // 2048; after the flip it is stored as 1024 - 1024 = 0.
                    endIndex = startIndex + Convert.ToInt32(hiaInstrument.GetParamValue(
                        MemoryTypeID.hardware_configuration, ParamIdentifier.BolusConfigByteValue, i));
                    hiaInstrument.SetParamValue(MemoryTypeID.hardware_configuration,
                        ParamIdentifier.BolusConfigByteValue, i, endIndex);
                }
            }

            // One write covers every byte adjusted in the loop.
            commDef.FirmwareProtocol.Write(commDef.InstrumentHandle, hiaInstrument.FirmwareData, MemoryTypeID.hardware_configuration, true, true, false);
        }

        /// <summary>
        /// Uses the orchestrator's own comm definition and the instrument stored at load.
        /// </summary>
        private void UpdateWirelessDiscoveryMda() {
            UpdateWirelessDiscoveryMda(ffuCommDef, _hiaInstrument);
        }

        /// <summary>
        /// Writes the address into word 0 of the SSI parameter block. Any failure is logged and
        /// rethrown as HAFFUFailedException.
        /// </summary>
        protected override void SetSDAStartAddress(ulong address) {
            LogInfoEntry(FormattableString.Invariant($"Tatra3FFUOrchestrator::SetSDAStartAddress - {address:X4}"));
            try {
                // Reading the block first preserves the words after word 0 when the block is
                // written back.
                ffuCommDef.FirmwareProtocol.Read(ffuCommDef.InstrumentHandle, ffuCommDef.FirmwareData,
                    MemoryTypeID.ssi_parameter_block, true);
                ffuCommDef.FirmwareData.MemoryBlockCollection.CreateOrFind(MemoryTypeID.ssi_parameter_block)
                    .Data(0, address);
                ffuCommDef.FirmwareProtocol.Write(ffuCommDef.InstrumentHandle, ffuCommDef.FirmwareData,
                    MemoryTypeID.ssi_parameter_block, true, true, false);
            }
            catch (Exception ex) {
                LogErrorEntry(
                    "Tatra3FFUOrchestrator::VerifyAidsAreIdle - Unable to set new Firmware start address " +
                    ffuCommDef.InstrumentHandle.ProgrammerChannel);
                throw new HAFFUFailedException("Unable to set SDA start address", ex);
            }
        }

        /// <summary>
        /// Reads the SSI parameter block fresh from the device and returns its word 0.
        /// </summary>
        protected override ulong GetSDAStartAddress() {
            LogInfoEntry(FormattableString.Invariant($"Tatra3FFUOrchestrator::GetSDAStartAddress"));

            ffuCommDef.FirmwareProtocol.Read(ffuCommDef.InstrumentHandle, ffuCommDef.FirmwareData,
                MemoryTypeID.ssi_parameter_block, true);
            // Convert.ToUInt16 throws if word 0 exceeds 0xFFFF.
            return Convert.ToUInt16(ffuCommDef.FirmwareData.MemoryBlockCollection
                .CreateOrFind(MemoryTypeID.ssi_parameter_block).Data(0));
        }

        /// <summary>
        /// When the source group had an FWDEF, reads every needed block, applies pre-download
        /// values, uploads parameter file blocks and copies block pairs. It then uploads the app
        /// blocks in up to three passes, writes forced bytes and, only after a verified upload,
        /// applies post-download calculations. The return value is the final verification result.
        /// </summary>
        protected override bool DownloadSSI() {
            LogInfoEntry("Tatra3FFUOrchestrator::DownloadSSI() - ###Start");
            var maxRetries = 2;
            var verified = true;
            // Progress count at entry. A failed app-image pass resets progress to this value.
            var initialSsiBlocksWritten = currentBlocksWritten;

            // All block copying and pre-download work happens only when the source version group
            // had a FWDEF node. The app image upload below always runs.
            if (_ssiBlocks.FN != null) {
                #region get blocks for tatra 3/4

                // Collects block names in first-seen order, each only once: copy-map sources and
                // targets, FWDEF parameters, pre-download parameters and post-download
                // calculations.
                var blocksToRead = new List<string>();

                foreach (var block in _ssiBlocks.Blocks)
                {
                    if (!blocksToRead.Contains(block.Key))
                    {
                        blocksToRead.Add(block.Key);
                    }

                    if (!blocksToRead.Contains(block.Value))
                    {
                        blocksToRead.Add(block.Value);
                    }
                }

                foreach (var wssiparam in _ssiBlocks.Parameters)
                {
                    if (!blocksToRead.Contains(wssiparam.MemoryBlock))
                    {
                        blocksToRead.Add(wssiparam.MemoryBlock);
                    }
                }

                if (_ssiBlocks.PreDownloadParameterXML != null)
                {
                    foreach (XmlNode node in _ssiBlocks.PreDownloadParameterXML.SelectNodes("Parameter"))
                    {
                        // Each pre-download Parameter needs a Block attribute.
                        var memoryID = node.Attributes["Block"].Value;
                        if (memoryID != null)
                        {
                            if (string.Compare(memoryID, "EEPROM_MemoryALL", true,
                                    CultureInfo.InvariantCulture) == 0)
                            {
                                // EEPROM_MemoryALL expands to EEPROM_Memory1..N, built from
                                // MemoryIndex + 1.
                                foreach (IMemory mem in _hiaInstrument.GetAllMemories())
                                {
                                    // Example: MemoryIndex 0 gives EEPROM_Memory1.
                                    var memtype = "EEPROM_Memory" +
                                                  System.Convert.ToInt16(mem.MemoryIndex + 1, CultureInfo.InvariantCulture);
                                    if (!blocksToRead.Contains(memtype))
                                    {
                                        blocksToRead.Add(memtype);
                                    }
                                }
                            }
                            else
                            {
                                if (!blocksToRead.Contains(memoryID))
                                {
                                    blocksToRead.Add(memoryID);
                                }
                            }
                        }
                    }
                }

                if (_ssiBlocks.PostDownloadParameterXML != null)
                {
                    foreach (var node in _ssiBlocks.PostDownloadParameterXML.SelectNodes("ParameterCalculate"))
                    {
                        // ParameterCalculate elements need a Block attribute. Their blocks are
                        // read now so the calculations later start from cached device values.
                        string calcMemoryBlock = ((XmlNode) node).Attributes["Block"].Value;
                        if (calcMemoryBlock != null && !blocksToRead.Contains(calcMemoryBlock))
                        {
                            blocksToRead.Add(calcMemoryBlock);
                        }
                    }
                }

                // Every block needed later is read before anything is written, so copies and
                // calculations start from device values. Any name missing from MemoryTypeIDStrings
                // aborts the download before any write.
                foreach (string block in blocksToRead)
                {
                    if (MemoryTypeIDStrings.Instance.StringToEnumMap.Contains(block))
                    {
                        var memory = (MemoryTypeID) MemoryTypeIDStrings.Instance.StringToEnumMap[block];
                        ffuCommDef.FirmwareProtocol.Read(ffuCommDef.InstrumentHandle,
                            ffuCommDef.FirmwareData, memory, true);
                    }
                    else
                    {
                        throw new Exception("Tatra3FFU: block MemoryType doesn't have a memoryTypeID");
                    }
                }

                #endregion

                // Tracks target blocks already written or marked. It decides whether parameters
                // missing from a source block fall back to their defaults.
                var blocksToWrite = new List<MemoryTypeID>();

                if (_ssiBlocks.PreDownloadParameterXML != null)
                {
                    // Pre-download values are collected first and applied afterwards, in document
                    // order.
                    var parametersToSet = new List<HIAParameterStateExtended>();

                    foreach (XmlNode parameter in _ssiBlocks.PreDownloadParameterXML.SelectNodes("Parameter"))
                    {
                        var startChannel = 0;
                        var endChannel = 0;
                        var chanelIdentifier = 0;
                        var parameterID = parameter.Attributes["Name"].Value;
                        ParamIdentifier identifier;
                        try
                        {
                            identifier =
                                (ParamIdentifier) Enum.Parse(typeof(ParamIdentifier), parameterID.ToString());
                        }
                        catch (Exception)
                        {
                            // Parameter names that are not ParamIdentifier values are skipped
                            // without error.
                            continue;
                        }

                        var channel = parameter.Attributes["Chan"].Value;
                        // The value is the element's inner XML parsed as an invariant-culture
                        // double, so the element must contain only the number.
                        var value = Convert.ToDouble(parameter.InnerXml, CultureInfo.InvariantCulture);
                        var channels = channel.Split(new[] {'-'});
                        // Chan is either one channel ("2") or an inclusive range ("3-5" gives 3,
                        // 4, 5). A range is recognised only by endChannel != 0, so "0-0" behaves
                        // like channel 0. -1 selects all channels and is honoured only for
                        // EEPROM_MemoryALL.
                        if (channels.Length == 1)
                        {
                            // A single channel leaves startChannel and endChannel at 0.
                            chanelIdentifier = int.Parse(channels[0], CultureInfo.InvariantCulture);
                        }
                        else
                        {
                            startChannel = int.Parse(channels[0], CultureInfo.InvariantCulture);
                            endChannel = int.Parse(channels[1], CultureInfo.InvariantCulture);
                        }

                        string memoryID = parameter.Attributes["Block"].Value;
                        // Blocks whose name contains "_Indicator_" get saveAdjustment false.
                        var saveAdjustment = !memoryID.Contains("_Indicator_");

                        // EEPROM_MemoryALL is matched without regard to case. Each memory layer i
                        // from 1 to Memories.Count becomes the block name EEPROM_Memory followed
                        // by i.
                        if (memoryID.ToLower(CultureInfo.InvariantCulture) == "eeprom_memoryall")
                        {
                            //We want to do this for all memory layers
                            for (var i = 1; i <= _hiaInstrument.Memories.Count; i++)
                            {
                                // -1 expands to every channel index of that memory layer. Only
                                // channels where the parameter exists are added.
                                if (chanelIdentifier == -1)
                                {
                                    for (var k = 0; k < _hiaInstrument.Memories[i - 1].Channels.Count; k++)
                                    {
                                        if (
                                            ffuCommDef.FirmwareData.ParamExists(
                                                (MemoryTypeID) Enum.Parse(typeof(MemoryTypeID), "EEPROM_Memory" + i), identifier,
                                                k))
                                        {
                                            // This branch and the single-channel branch below use
                                            // the four-argument constructor. Only the range branch
                                            // passes saveAdjustment.
                                            parametersToSet.Add(new HIAParameterStateExtended(
                                                "EEPROM_Memory" + i, identifier, k, value));
                                        }
                                    }
                                }
                                else if (endChannel != 0)
                                {
                                    for (var j = startChannel; j <= endChannel; j++)
                                    {
                                        if (
                                            ffuCommDef.FirmwareData.ParamExists(
                                                (MemoryTypeID)
                                                Enum.Parse(typeof(MemoryTypeID), "EEPROM_Memory" + i),
                                                identifier,
                                                j))
                                        {
                                            parametersToSet.Add(new HIAParameterStateExtended(
                                                "EEPROM_Memory" + i,
                                                identifier, j, value, saveAdjustment));
                                        }
                                    }
                                }
                                else
                                {
                                    if (
                                        ffuCommDef.FirmwareData.ParamExists(
                                            (MemoryTypeID)
                                            Enum.Parse(typeof(MemoryTypeID), "EEPROM_Memory" + i),
                                            identifier, chanelIdentifier))
                                    {
                                        parametersToSet.Add(new HIAParameterStateExtended(
                                            "EEPROM_Memory" + i, identifier, chanelIdentifier, value));
                                    }
                                }
                            }
                        }
                        else
                        {
                            // A named block must parse as a MemoryTypeID, or Enum.Parse throws.
                            if (endChannel != 0)
                            {
                                for (var j = startChannel; j <= endChannel; j++)
                                {
                                    if (
                                        ffuCommDef.FirmwareData.ParamExists(
                                            (MemoryTypeID)Enum.Parse(typeof(MemoryTypeID), memoryID),
                                            identifier,
                                            j))
                                    {
                                        parametersToSet.Add(new HIAParameterStateExtended(memoryID,
                                            identifier,
                                            j, value, saveAdjustment));
                                    }
                                }
                            }
                            else
                            {
                                if (
                                    ffuCommDef.FirmwareData.ParamExists(
                                        (MemoryTypeID)Enum.Parse(typeof(MemoryTypeID), memoryID), identifier,
                                        chanelIdentifier))
                                {
                                    parametersToSet.Add(new HIAParameterStateExtended(memoryID,
                                        identifier,
                                        chanelIdentifier, value, saveAdjustment));
                                }
                            }
                        }
                    }

                    // Each parameter causes a full write of its block, so N parameters in one
                    // block mean N writes.
                    foreach (var byteToSet in parametersToSet)
                    {
                        ffuCommDef.FirmwareData.SetParamValue(byteToSet.MemoryBlock,
                            byteToSet.ParameterState.ParamIdentifier,
                            byteToSet.ParameterState.ChannelIndex, byteToSet.ParameterState.Value);
                        ffuCommDef.FirmwareProtocol.Write(ffuCommDef.InstrumentHandle, ffuCommDef.FirmwareData,
                            byteToSet.MemoryBlock, true, true, false);
                        LogInfoEntry(FormattableString.Invariant($"Tatra3FFUOrchestrator::DownloadSSI() - PreProcessingParameters() - Setting - Block:{byteToSet.MemoryBlock}, Parameter:{byteToSet.ParameterState.ParamIdentifier}, Chan:{byteToSet.ParameterState.ChannelIndex}, Data:{byteToSet.ParameterState.Value}"));
                    }
                }

                // Parameter file blocks are uploaded to the cm3 bank and verified one at a time,
                // stopping at the first failure. This loop does not repeat them.
                foreach (var fileblock in _ssiBlocks.ParamFileBlocks)
                {
                    UploadFileBlocks(fileblock, MemoryTypeID.cm3);
                    // verified is shared with the app-image loop below. A failure here is carried
                    // into every app-image pass.
                    verified &= VerifyWriteSuccess(fileblock, MemoryTypeID.cm3);

                    if (!verified) break;
                }

                // Blocks listed as BlockUpdated are marked before the copy. Parameters missing
                // from their source block then keep the values already read or uploaded instead of
                // being reset to defaults.
                foreach (var block in _ssiBlocks.BlocksUpdated)
                {
                    // BlocksUpdated names are looked up in MemoryTypeIDStrings and cast to
                    // MemoryTypeID.
                    MemoryTypeID toBlock = (MemoryTypeID) MemoryTypeIDStrings.Instance.StringToEnumMap[block];
                    if (!blocksToWrite.Contains(toBlock))
                    {
                        blocksToWrite.Add(toBlock);
                    }
                }

                // For each From→To pair, every writable parameter of To is copied from From where
                // From has it. Otherwise it falls back to its default, unless To is already
                // marked. Read-only parameters are never touched.
                foreach (var block in _ssiBlocks.Blocks)
                {
                    MemoryTypeID fromBlock = (MemoryTypeID) MemoryTypeIDStrings.Instance.StringToEnumMap[block.Key];
                    MemoryTypeID toBlock = (MemoryTypeID) MemoryTypeIDStrings.Instance.StringToEnumMap[block.Value];

                    // Iterates the parameter definitions of the target block, and each definition
                    // supplies its own channel.
                    foreach (IParamDefinition param in ffuCommDef.FirmwareData.GetParameterCollection(toBlock)
                        .ParameterDefinitionList)
                    {
                        if (!ffuCommDef.FirmwareData.GetParamDefinition(toBlock, param.ParameterIdentifier, (int)param.Channel).ReadOnly)
                        {
                            if (ffuCommDef.FirmwareData.ParamExists(fromBlock, param.ParameterIdentifier,
                                (int)param.Channel))
                            {
                                // The value comes from the cached source block read earlier, so a
                                // parameter present in both blocks on the same channel carries
                                // over unchanged.
                                double paramValue = ffuCommDef.FirmwareData.ParameterValues.GetParamValue(fromBlock,
                                    param.ParameterIdentifier,
                                    (int)param.Channel);
                                ffuCommDef.FirmwareData.ParameterValues.SetParamValue(toBlock,
                                    param.ParameterIdentifier, (int)param.Channel, paramValue);
                            }
                            else if (!blocksToWrite.Contains(toBlock))
                            {
                                ffuCommDef.FirmwareData.ParameterValues.SetParamValue(toBlock,
                                    param.ParameterIdentifier, (int)param.Channel, param.Default);
                            }
                        }
                    }

                    // FWDEF Parameter entries are matched on the source block name but written
                    // into the target block.
                    foreach (var param in _ssiBlocks.Parameters)
                    {
                        // Block names are compared with ==, which is exact and case-sensitive.
                        if (block.Key == param.MemoryBlock)
                        {
                            int feChan = Convert.ToInt32(param.Chan, CultureInfo.InvariantCulture);
                            var feValue = Convert.ToDouble(param.Value, CultureInfo.InvariantCulture);
                            // Name must be a key of ParamIdentifierStrings, and Chan and Value
                            // must parse as invariant-culture numbers.
                            var id = (ParamIdentifier) ParamIdentifierStrings.Instance.StringToEnumMap[param.Name];
                            ffuCommDef.FirmwareData.ParameterValues.SetParamValue(toBlock, id, feChan, feValue);
                        }
                    }

                    // Each pair writes its target block right after copying. A later pair with the
                    // same target then works from the updated cache.
                    ffuCommDef.FirmwareProtocol.Write(ffuCommDef.InstrumentHandle, ffuCommDef.FirmwareData,
                        toBlock, true, true, true);
                    // Marking To here stops a later pair with the same target from resetting
                    // parameters to defaults.
                    blocksToWrite.Add(toBlock);
                }
            }

            // maxRetries 2 gives up to three passes over the app blocks. A failed pass rolls
            // progress back to the count captured when DownloadSSI started, which also drops the
            // progress made by the parameter file blocks.
            var paramBlocksVerified = verified;
            // i counts 2, 1, 0, so there are at most three passes. A pass in which every app block
            // verifies ends the loop at once.
            for (int i = maxRetries; i >= 0; --i)
            {
                verified = paramBlocksVerified;
                foreach (var fileblock in _ssiBlocks.AppFileBlocks)
                {
                    UploadFileBlocks(fileblock, MemoryTypeID.cm3);
                    verified &= VerifyWriteSuccess(fileblock, MemoryTypeID.cm3);

                    if (!verified) break;
                }

                if (verified) break;

                // Example: a count of 40 at entry and 55 now adds -15, bringing progress back to
                // 40 before the next pass.
                UpdateBlocksWritten(-(currentBlocksWritten - initialSsiBlocksWritten));
            }

            // The forced bytes are written even when verification failed. Post-download
            // calculations run only after a verified upload.
            WriteForceByte(_ssiBlocks.bytesToSet);
            if (verified) {
                if (_ssiBlocks.PostDownloadParameterXML != null) {
                    foreach (var node in _ssiBlocks.PostDownloadParameterXML.SelectNodes("ParameterCalculate")) {
                        // The new value comes from ParseXMLcalculateNode for this node. It is
                        // applied to the cached block read before any writes.
                        double newValue = ParseXMLcalculateNode((XmlNode)node);
                        ParamIdentifier identifier = (ParamIdentifier)Enum.Parse(typeof(ParamIdentifier), ((XmlNode)node).Attributes["Name"].Value);
                        // Chan is parsed as ushort, so a negative channel throws here.
                        int chan = ushort.Parse(((XmlNode)node).Attributes["Chan"].Value, CultureInfo.InvariantCulture);
                        // Block must be a key of MemoryTypeIDStrings, and the AD attribute must be
                        // present because its Value is read.
                        MemoryTypeID block = (MemoryTypeID)MemoryTypeIDStrings.Instance.StringToEnumMap[((XmlNode)node).Attributes["Block"].Value];
                        _ = ((XmlNode)node).Attributes["AD"].Value;
                        ffuCommDef.FirmwareData.ParameterValues.SetParamValue(block, identifier, chan, newValue);
                        // Each calculation writes its block at once, so a later calculation on the
                        // same block sees the earlier result in the cache.
                        ffuCommDef.FirmwareProtocol.Write(ffuCommDef.InstrumentHandle, ffuCommDef.FirmwareData, block, true, true, false);
                    }
                }
            }
            LogInfoEntry("Tatra3FFUOrchestrator::DownloadSSI() - ###End - verified = " + verified);
            // False when any parameter block failed, or when app verification still failed after
            // the last pass.
            return verified;
        }

        /// <summary>
        /// Returns true only when every file block, in list order, uploads and verifies.
        /// </summary>
        protected bool UploadUnencryptedFirmwareImage(List<FileBlock> fileBlocks, MemoryTypeID memoryBank) {
            bool allWritesVerified = true;

            LogInfoEntry("Tatra3FFUOrchestrator::UploadUnencryptedFirmwareImage() - ###Start");

            foreach (FileBlock fileblock in fileBlocks) {
                UploadFileBlocks(fileblock, memoryBank);
                if (!VerifyWriteSuccess(fileblock, memoryBank)) {
                    // Stops at the first block that fails verification, and the caller restarts
                    // the whole list.
                    allWritesVerified = false;
                    break;
                }
            }

            LogInfoEntry("Tatra3FFUOrchestrator::UploadUnencryptedFirmwareImage() - ###End");
            return allWritesVerified;
        }

        /// <summary>
        /// Copies cached parameter values and block contents to raw EEPROM addresses, one segment
        /// write per entry. Nothing is read from the device here, so the values are whatever the
        /// FirmwareData cache holds.
        /// </summary>
        protected void CopyParametersAndBlocksToEeprom() {
            LogInfoEntry("Tatra3FFUOrchestrator::CopyParametersAndBlocksToEeprom() - ###Start");
            foreach (WSSIParameter wssiParm in _ueCopyParameters) {
                // For CopyParameter entries, Value holds the "0x"-prefixed EEPROM address read
                // from the Address attribute, not a parameter value.
                ulong address = ulong.Parse(wssiParm.Value.Substring(2),
                    NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                // Chan must parse as an invariant-culture integer, and MemoryBlock and Name must
                // be keys of their string maps.
                int channel = Convert.ToInt32(wssiParm.Chan, CultureInfo.InvariantCulture);
                MemoryTypeID blockID =
                    (MemoryTypeID)MemoryTypeIDStrings.Instance.StringToEnumMap[wssiParm.MemoryBlock];
                var parameterID = (ParamIdentifier)ParamIdentifierStrings.Instance.StringToEnumMap[wssiParm.Name];
                double paramValue = ffuCommDef.FirmwareData.ParameterValues.GetParamValue(blockID,
                    parameterID, channel);
                // Convert.ToByte rounds the value and throws if it lies outside 0..255.
                WriteRawEEPROMSegment(address, new[] { Convert.ToByte(paramValue) });
            }

            // Each block is copied from the cache as it stands, without a device read first.
            foreach (CopyBlock ueCopyBlock in _ueCopyBlocks) {
                var blockType = (MemoryTypeID)MemoryTypeIDStrings.Instance.StringToEnumMap[ueCopyBlock.MemoryBlock];
                IMemoryBlockData block = ffuCommDef.FirmwareData.MemoryBlockCollection.CreateOrFind(blockType);
                var blockData = new byte[ueCopyBlock.Length];
                // bytesPerWord comes from the block's specification, so 8-bit words give 1 and
                // 16-bit words give 2.
                int bytesPerWord = block.MemoryBlockSpecification.BitsPerWord / 8;
                // The word count rounds down. With Length 5 and 16-bit words, two words fill four
                // bytes and the fifth stays 0.
                var wordCount = (uint)(ueCopyBlock.Length / bytesPerWord);
                int blockIndex = 0;

                // Words are unpacked big-endian. Example: 16-bit words, 0x1234 gives 0x12, 0x34.
                for (uint readIndex = 0; readIndex < wordCount; readIndex++) {
                    // Data(readIndex) returns one word of the cached block as a ulong.
                    ulong wordValue = block.Data(readIndex);

                    for (int byteCount = 0; byteCount < bytesPerWord; byteCount++) {
                        blockData[blockIndex++] = Convert.ToByte((wordValue >> ((bytesPerWord - 1 - byteCount) * 8)) & 0xFF);
                    }
                }

                WriteRawEEPROMSegment(ueCopyBlock.Address, blockData);
            }

            LogInfoEntry("FFUOrchestrator::CopyParametersAndBlocksToEeprom() - ###End");
        }

        /// <summary>
        /// Virtual entry point. In this class it always verifies with the extended bank enabled.
        /// </summary>
        protected virtual bool VerifyWriteSuccess(FileBlock fb, MemoryTypeID memoryBank) {
            return VerifyWriteSuccess(fb, memoryBank, true);
        }

        /// <summary>
        /// Checks each FW block of fb against device checksums in chunks. It returns false on the
        /// first mismatch or IOIntegrityException and true when every chunk matches.
        /// </summary>
        protected bool VerifyWriteSuccess(FileBlock fb, MemoryTypeID memoryBank, bool eeprom2Exists) {
            LogInfoEntry("Tatra3FFUOrchestrator::VerifyWriteSuccess() - ###Start");
            // The same variable is refilled for every chunk of every block.
            var fratr = new MemoryRange();

            foreach (var block in fb.FirmwareImageBlocks) {
                // Skipped bytes are excluded, matching the range WriteRawDataToMemoryBank writes
                // from the file.
                uint verifyLength = block.length - block.bytesToSkip;
                uint verifyAddress = block.address + block.bytesToSkip;

                while (verifyLength > 0) {
                    fratr.Length = verifyLength;

                    // Verification works in chunks of at most 4096 bytes. Example: address 0xF800,
                    // length 0x1800 is checked as 0xF800 for 4096 bytes in cm3, then 0x0800 for
                    // 2048 bytes in cm3_extended_flash_data.
                    if (verifyLength > 4096) {
                        fratr.Length = 4096;
                    }

                    fratr.StartAddress = verifyAddress;
                    fratr.MemoryTypeID = memoryBank;

                    // The bank is chosen by the chunk's start address. A chunk that starts below
                    // 0x10000 is checked entirely in cm3 even if it runs past that address.
                    if (eeprom2Exists && memoryBank == MemoryTypeID.cm3 && verifyAddress >= 0x10000) {
                        fratr.StartAddress = verifyAddress - 0x10000;
                        fratr.MemoryTypeID = MemoryTypeID.cm3_extended_flash_data;
                    }

                    try {
                        // The protocol must be a FirmwareProtocolBase; any other type makes this
                        // cast throw.
                        if (!((FirmwareProtocolBase)ffuCommDef.FirmwareProtocol).VerifyMemoryRangeChecksum(ffuCommDef.InstrumentHandle, ffuCommDef.FirmwareData.MemoryBlockCollection, fratr, true)) {
                            return false;
                        }
                    }
                    catch (IOIntegrityException) {
                        return false;
                    }

                    verifyLength = verifyLength > 4096 ? verifyLength - 4096 : 0;
                    // The address advances by 4096 even after the last chunk, and the loop still
                    // ends because verifyLength reaches 0.
                    verifyAddress += 4096;
                }
            }

            return true;
        }

        /// <summary>
        /// Uploads every FW block of fb from one decrypted data file holding one byte per line, and
        /// reopens the file from its start on each attempt.
        /// </summary>
        protected void UploadFileBlocks(FileBlock fb, MemoryTypeID memoryBank) {
            var EDFfilePath = GetDataUnitFile(fb.FilePath);
            
            LogDebugEntry(string.Format(CultureInfo.CurrentCulture, "Tatra3FFUOrchestrator::UploadFileBlocks() - Filename = {0}", EDFfilePath));

            const int numRetries = 1;
            LogDebugEntry("Tatra3FFUOrchestrator::UploadFileBlocks() - Start");

            // File choice follows the same rule as GetPreProcessorFilePath.
            if (string.Compare(SDKAppSettings.GetAppSettingFromAnywhere("PreferUnencryptedFWDEF"), "true", true,
                    CultureInfo.InvariantCulture) == 0) {
                if (!File.Exists(EDFfilePath) && File.Exists(EDFfilePath + ".enc")) {
                    EDFfilePath += ".enc";
                }
            }
            else {
                if (File.Exists(EDFfilePath + ".enc") || !File.Exists(EDFfilePath)) {
                    EDFfilePath += ".enc";
                }
            }

            // Only an existing file proceeds. Otherwise HAFFUErrorException names the path that
            // was tried.
            if (File.Exists(EDFfilePath)) {
                int initialBlocksWritten = currentBlocksWritten;

                // numRetries 1 allows two attempts. A retry reopens and decrypts the file from the
                // start and rolls progress back to the count at entry.
                for (int retriesLeft = numRetries; retriesLeft >= 0; retriesLeft--) {
                    try {
                        // Blocks are read in list order from one stream, so each
                        // WriteRawDataToMemoryBank call starts where the previous block's lines
                        // ended.
                        using (FileStream fs = new FileStream(EDFfilePath, FileMode.Open, FileAccess.Read, FileShare.Read)) {
                            using (Stream inStream = new DataEncryptor().Decrypt(fs, PASSWORD)) {
                                using (StreamReader stream = new StreamReader(inStream)) {
                                    try {
                                        foreach (FWBlock fwb in fb.FirmwareImageBlocks) {
                                            LogDebugEntry(string.Format(CultureInfo.InvariantCulture, "Tatra3FFUOrchestrator::UploadFileBlocks() - Address  = {0:X6} - {1:X6}", fwb.address, fwb.address + fwb.length));
                                            WriteRawDataToMemoryBank(stream, fwb, memoryBank);
                                            // Progress counts one unit per 512 bytes, at least
                                            // one. A 2000-byte block adds 3, a 300-byte block adds
                                            // 1.
                                            UpdateBlocksWritten(Math.Max((int)(fwb.length / 128 / 4), 1));
                                        }

                                        break; // no need to retry, exit loop
                                    }
                                    catch (ProtocolException) {
                                        // Protocol and communication errors are rethrown at once
                                        // and are not retried.
                                        throw;
                                    }
                                    catch (HAFFUCommException) {
                                        throw;
                                    }
                                    catch (Exception ex) {
                                        LogInfoEntry("Tatra3FFUOrchestrator::UploadFileBlocks - General Exception - retries remaining = " + retriesLeft);
                                        if (retriesLeft > 0) {
                                            UpdateBlocksWritten(-(currentBlocksWritten - initialBlocksWritten));
                                            // continue leaves the using blocks, which disposes the
                                            // streams, before the next attempt reopens the file.
                                            continue;
                                        }
                                        else {
                                            throw new HAFFUFailedException("Unable to download Firmware Image", ex);
                                        }
                                    }
                                } // using StreamReader
                            } // using Stream
                        } // using FileStream
                    }
                    catch (CryptographicException) {
                        // A decryption failure is not retried and ends the upload as a
                        // ProtocolException.
                        LogInfoEntry("Tatra3FFUOrchestrator::UploadFileBlocks - CryptographicException detected, rethrowing as ProtocolException");
                        throw new ProtocolException(ffuCommDef.InstrumentHandle.ProgrammerChannel, "Caught a CryptographicException");
                    }
                } // for loop retry iterations
                UpdateBlocksWritten(0);
            }
            else {
                LogInfoEntry("FFUOrchestrator::UploadFileBlocks - File not found. " + EDFfilePath);
                throw new HAFFUErrorException("Cannot find " + EDFfilePath);
            }
        }

        /// <summary>
        /// Copies one FW block from the line-per-byte stream into the cached bank, optionally
        /// appends a two-byte checksum, and writes the covered range to the device.
        /// </summary>
        protected virtual void WriteRawDataToMemoryBank(StreamReader stream, FWBlock fwb, MemoryTypeID memoryBank) {
            var fratrs = new MemoryRange {
                StartAddress = fwb.address + fwb.bytesToSkip,
                MemoryTypeID = memoryBank,
                Length = fwb.length
            };

            // Addresses at or above 0x10000 in the cm3 bank go to cm3_extended_flash_data, rebased
            // by 0x10000. Example: 0x12000 becomes 0x2000 there.
            if (memoryBank == MemoryTypeID.cm3 && fwb.address >= 0x10000) {
                fratrs.StartAddress = (fwb.address - 0x10000) + fwb.bytesToSkip;
                fratrs.MemoryTypeID = MemoryTypeID.cm3_extended_flash_data;
            }

            var fratra = new[] { fratrs };

            // pectd is the next cache address to fill, and mewd is the end address of the bytes
            // read from the file.
            uint pectd = fratra[0].StartAddress;
            uint CRCincorrect = 0;

            if (fwb.bytesToSkip > 0 && fwb.CRC != 0) {
                CRCincorrect = 2;
            }

            // When a CRC is computed, the last two bytes are not read from the file. Example:
            // address 0x0000, length 0x100, bytesToSkip 4, CRC set. Four lines are skipped, then
            // 250 lines fill 0x04..0xFD, the checksum over 0x00..0xFD is stored at 0xFE, and
            // 0x04..0xFF (252 bytes) is written.
            uint mewd = (fratra[0].StartAddress) + fwb.length - (CRCincorrect + fwb.bytesToSkip);
            // mctdb counts the bytes actually placed in the cache and becomes the written length.
            uint mctdb = 0;

            // The file holds one hex byte per line, starting at fwb.address. Skipped bytes still
            // consume their lines so the following lines line up with StartAddress.
            for (int i = 0; i < fwb.bytesToSkip; i++) {
                stream.ReadLine();
            }

            var memBlockData = ffuCommDef.FirmwareData.MemoryBlockCollection.CreateOrFind(fratrs.MemoryTypeID);

            while (pectd < mewd) {
                var line = stream.ReadLine();

                // A short file ends the copy early. mctdb then limits the written range to the
                // bytes actually read.
                if (line == null) {
                    break;
                }

                // Each trimmed line is one hex byte. A line that is not valid hex throws a
                // FormatException.
                memBlockData.Data(pectd, Convert.ToByte(line.Trim(), 16));
                mctdb++;
                pectd++;
            }

            // This only advances when total is larger than what was consumed. EDF and FWI blocks
            // set total to 0 and unencrypted blocks set it to length, so for them this loop does
            // nothing.
            while (pectd < (fratra[0].StartAddress) + fwb.total) {
                stream.ReadLine();
                pectd++;
            }

            if (CRCincorrect > 0) {
                var crcRange = new MemoryRange {
                    StartAddress = fwb.address,
                    MemoryTypeID = fratrs.MemoryTypeID,
                    Length = fratrs.Length - CRCincorrect
                };
                // The checksum range starts at fwb.address, so it includes the skipped leading
                // bytes already in the cached block.
                int crc = ffuCommDef.FirmwareProtocol.CalcMemoryBlockChecksum(memBlockData, crcRange);
                // The checksum is stored as one value at the address just past the checksummed
                // range. Convert.ToUInt16 throws if it lies outside 0..65535.
                memBlockData.Data(crcRange.StartAddress + crcRange.Length, Convert.ToUInt16(crc));
                mctdb += 2;
            }

            // The written length becomes the bytes read plus the two CRC bytes, not fwb.length.
            fratrs.Length = mctdb;
            LogDebugEntry("Tatra3FFUOrchestrator::WriteRawDataToMemoryBank - " + fratra[0].StartAddress.ToString("X4", CultureInfo.InvariantCulture));

            // Only the range in fratra is written, taken from the cached memory block collection.
            ffuCommDef.FirmwareProtocol.Write(ffuCommDef.InstrumentHandle, ffuCommDef.FirmwareData.MemoryBlockCollection, fratra, false, true);
        }

        /// <summary>
        /// Copies data into the cached cm3 or extended bank at the mapped address and writes only
        /// that range to the device.
        /// </summary>
        protected virtual void WriteRawEEPROMSegment(ulong address, byte[] data) {
            var fratrs = new MemoryRange();

            // Addresses at or above 0x10000 go to the extended bank. Convert.ToUInt16 throws for
            // addresses of 0x20000 or more.
            if (address < 0x10000) {
                fratrs.StartAddress = Convert.ToUInt16(address);
                fratrs.Length = (uint)data.Length;
                fratrs.MemoryTypeID = MemoryTypeID.cm3;
            }
            else {
                fratrs.StartAddress = Convert.ToUInt16(address - 0x10000);
                fratrs.Length = (uint)data.Length;
                fratrs.MemoryTypeID = MemoryTypeID.cm3_extended_flash_data;
            }

            var fratra = new[] { fratrs };
            var memBlockData = ffuCommDef.FirmwareData.MemoryBlockCollection.CreateOrFind(fratrs.MemoryTypeID);

            // Example: address 0x10010 with two bytes fills 0x0010 and 0x0011 of
            // cm3_extended_flash_data.
            for (uint i = 0; i < fratra[0].Length; i++) {
                memBlockData.Data(fratra[0].StartAddress + i, data[i]);
            }

            LogDebugEntry("Tatra3FFUOrchestrator::WriteRawEEPROMSegment - " + fratra[0].StartAddress.ToString("X4", CultureInfo.InvariantCulture));
            ffuCommDef.FirmwareProtocol.Write(ffuCommDef.InstrumentHandle, ffuCommDef.FirmwareData.MemoryBlockCollection, fratra, false, true);
        }

        /// <summary>
        /// Reads an EDF index file and adds one single-block FileBlock per filename entry. Each
        /// data file's length is its line count.
        /// </summary>
        private void ExtractFilesFromEDF(List<FileBlock> fileBlocks, string fileName) {
            LogDebugEntry("Tatra3FFUOrchestrator::ExtractFilesFromEDF() - Start");
            var EDFfilePath = GetDataUnitFile(fileName);
            // The folder is taken before the encrypted/unencrypted choice, so data files resolve
            // relative to the EDF's own folder.
            var dataPath = Path.GetDirectoryName(EDFfilePath);
            EDFfilePath = GetEncryptedUnencryptedFilename(EDFfilePath);
            if (File.Exists(EDFfilePath)) {
                using (var fs = new FileStream(EDFfilePath, FileMode.Open, FileAccess.Read, FileShare.Read)) {
                    using (Stream inStream = new DataEncryptor().Decrypt(fs, PASSWORD)) {
                        using (var stream = new StreamReader(inStream)) {
                            var fb = new FileBlock();
                            var fw = new FWBlock();

                            for (; ; ) {
                                var line = stream.ReadLine();

                                if (line == null) break;
                                if (!line.Contains("filename:")) continue;
                                fb.FirmwareImageBlocks = new List<FWBlock>();
                                // An EDF entry is a line containing "filename:" followed
                                // immediately by a line containing "eeprom_address: 0x…". Lines
                                // before a "filename:" line are ignored.
                                var index = line.IndexOf(':') + 1;
                                // The text after the first colon is trimmed and joined to the EDF
                                // folder.
                                var subStr = line.Substring(index).Trim();
                                fb.FilePath = Path.Combine(dataPath, subStr);

                                var fileBlockPath = GetEncryptedUnencryptedFilename(fb.FilePath);
                                if (File.Exists(fileBlockPath)) {
                                    LogDebugEntry("Tatra3FFUOrchestrator::ExtractCm3FilesFromEDF() - " + subStr);
                                    uint byteCount = 0;

                                    using (
                                        FileStream fsLength = new FileStream(fileBlockPath, FileMode.Open,
                                            FileAccess.Read, FileShare.Read)) {
                                        using (Stream inStreamLength =
                                            new DataEncryptor().Decrypt(fsLength, PASSWORD)) {
                                            using (var streamLength = new StreamReader(inStreamLength)) {
                                                while (true) {
                                                    string lineLength = streamLength.ReadLine();
                                                    // The data file length is its number of lines up to
                                                    // the first empty line or end of file, one byte per
                                                    // line.
                                                    if (lineLength == null || lineLength == string.Empty) {
                                                        break;
                                                    }

                                                    byteCount++;
                                                }
                                            }
                                        }
                                    }

                                    fw.length = byteCount;
                                }

                                var data = stream.ReadLine();
                                if (data != null && data.Contains("eeprom_address:")) {
                                    index = data.IndexOf(':') + 1;
                                    // Example: "eeprom_address: 0x4000" gives 0x4000. The text
                                    // after the colon is trimmed and its first two characters are
                                    // dropped.
                                    fw.address = uint.Parse(data.Substring(index).Trim().Substring(2),
                                        NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                                    // total, CRC and bytesToSkip are 0, so
                                    // WriteRawDataToMemoryBank reads exactly length lines unless
                                    // the address check below sets a skip.
                                    fw.total = 0;
                                    fw.CRC = 0;
                                    fw.start = 0;
                                    fw.bytesToSkip = 0;
                                }
                                else {
                                    throw new HAFFUErrorException(
                                        "Cannot parse block data - EDF file format error.");
                                }

                                // Blocks at address 0 skip SDABytesToSkip leading bytes when
                                // written and verified.
                                if (fw.address == 0) {
                                    fw.bytesToSkip = SDABytesToSkip;
                                }

                                fb.FirmwareImageBlocks.Add(fw);
                                fileBlocks.Add(fb);
                                // Each EDF entry adds one to the progress total started at 30 in
                                // LoadPreprocessorBuffer.
                                totalBlocksToWrite++;
                            }
                        }
                    }
                }
            }
            else {
                LogInfoEntry("Tatra3FFUOrchestrator::ExtractFilesFromEDF - File not found. " + EDFfilePath);
                throw new HAFFUErrorException("Cannot find " + EDFfilePath);
            }

            LogInfoEntry("Tatra3FFUOrchestrator::ExtractFilesFromEDF() - ###End");
        }

        /// <summary>
        /// Loads an FWI description and picks the image whose Id equals Cm3Name. For each segment
        /// whose Condition names activeCm3, it adds one single-block FileBlock.
        /// </summary>
        protected virtual void ExtractBLEFilesFromFWI(string relativeFilePath, List<FileBlock> fileBlocks, ActiveCM3 activeCm3, FWIImageType type) {
            LogDebugEntry("Tatra3FFUOrchestrator::ExtractCm3FilesFromFWI() - Start");
            var fwiFilePath = GetDataUnitFile(relativeFilePath);
            fwiFilePath = GetEncryptedUnencryptedFilename(fwiFilePath);

            if (File.Exists(fwiFilePath)) {
                using (var fs = new FileStream(fwiFilePath, FileMode.Open, FileAccess.Read, FileShare.Read)) {
                    using (Stream inStream = new DataEncryptor().Decrypt(fs, PASSWORD)) {
                        // FirmwareImage.Load parses the decrypted stream. Single then throws
                        // unless exactly one image has an Id equal to Cm3Name, ignoring case.
                        var firmwareImage = FirmwareImage.Load(inStream);
                        // Get the cm3 firmware image
                        var cm3Image = firmwareImage.Images.Single(x => x.Id.Equals(Cm3Name, StringComparison.InvariantCultureIgnoreCase));
                        // Get the segments that match the current active cm3
                        var currentCondition = string.Format(CultureInfo.InvariantCulture, "{0}-in-use-image:{1}", Cm3Name, (int)activeCm3);
                        // Example: Cm3Name "cm3" and an image value of 1 give
                        // "cm3-in-use-image:1". The Condition match is exact and case-sensitive.
                        var segments = cm3Image.ImageSegments.Where(x => x.Condition == currentCondition).ToList();
                        if (!segments.Any()) throw new HAFFUErrorException(string.Format(CultureInfo.CurrentCulture, "No CM3 image segments were found for the condition \"{0}\" in FWI file: {1}", currentCondition, fwiFilePath));

                        var fileDir = Path.GetDirectoryName(fwiFilePath);

                        // Generate the file blocks
                        foreach (var segment in segments) {
                            // Segment files resolve relative to the FWI file's folder, and each
                            // one must exist.
                            var fileBlock = new FileBlock { FilePath = Path.Combine(fileDir, segment.File) };
                            var fileBlockPath = GetEncryptedUnencryptedFilename(fileBlock.FilePath);
                            if (!File.Exists(fileBlockPath)) throw new HAFFUErrorException("Cannot find file: " + fileBlockPath);
                            // A segment without an Offset stops the load.
                            if (string.IsNullOrEmpty(segment.Offset)) throw new HAFFUErrorException("Cannot parse the FWI file. The offset is missing for the following file: " + segment.File);

                            ushort fileLength = 0;

                            // Calculate the length of the firmware file
                            using (var fsLength = new FileStream(fileBlockPath, FileMode.Open, FileAccess.Read, FileShare.Read)) {
                                using (Stream inStreamLength = new DataEncryptor().Decrypt(fsLength, PASSWORD)) {
                                    using (var streamLength = new StreamReader(inStreamLength)) {
                                        while (true) {
                                            var lineLength = streamLength.ReadLine();
                                            // The line count is kept in a ushort.
                                            if (lineLength == null || lineLength == String.Empty) break;
                                            fileLength++;
                                        }
                                    }
                                }
                            }

                            // Unlike EDF addresses, Offset is parsed as a plain decimal number
                            // with no prefix.
                            var firmwareBlock = new FWBlock {
                                length = fileLength,
                                address = uint.Parse(segment.Offset, CultureInfo.InvariantCulture),
                                total = 0,
                                CRC = 0,
                                start = 0,
                                bytesToSkip = 0
                            };

                            fileBlock.FirmwareImageBlocks = new List<FWBlock> { firmwareBlock };
                            fileBlocks.Add(fileBlock);
                            // Each segment adds one to the progress total.
                            totalBlocksToWrite++;
                        }
                    }
                }
            }
            else {
                LogInfoEntry("Tatra3FFUOrchestrator::ExtractCm3FilesFromFWI - File not found. " + fwiFilePath);
                throw new HAFFUErrorException("Cannot find " + fwiFilePath);
            }

            LogInfoEntry("Tatra3FFUOrchestrator::ExtractCm3FilesFromFWI() - ###End");
        }

        /// <summary>
        /// Image Id and condition prefix used to pick CM3 segments out of FWI files.
        /// </summary>
        protected virtual string Cm3Name
        {
            get { return "cm3"; }
        }

        /// <summary>
        /// One raw byte range to copy from a cached block: Address is the EEPROM target, Length the
        /// byte count, and MemoryBlock the source block name.
        /// </summary>
        protected struct CopyBlock {
            public uint Address;
            public ushort Length;
            public string MemoryBlock;
        }

        /// <summary>
        /// String-typed parameter entry used both for FWDEF fixed values and for CopyParameter
        /// entries. Its fields are converted only where they are used.
        /// </summary>
        protected struct WSSIParameter {
            public string Chan;
            public string MemoryBlock;
            public string Name;
            public string Value;
        }

        /// <summary>
        /// Result of parsing the source version group. As a struct it is changed in place through
        /// the _ssiBlocks field.
        /// </summary>
        protected struct WSSIBlock {
            public uint AppAddress;
            /// <summary>
            /// App file blocks, uploaded to the cm3 bank in up to three passes.
            /// </summary>
            public List<FileBlock> AppFileBlocks;
            /// <summary>
            /// Maps a From block name to a To block name, and keys must be unique.
            /// </summary>
            public Dictionary<string, string> Blocks;
            /// <summary>
            /// Block names marked as already written before the copy step, so their missing
            /// parameters keep their current values.
            /// </summary>
            public List<string> BlocksUpdated;
            /// <summary>
            /// Non-null only when the source group has an FWDEF. DownloadSSI uses it as the gate
            /// for all its block work.
            /// </summary>
            public List<string> FN;
            /// <summary>
            /// Start of the parameter area, and also the base that GetRenoSSILength measures from.
            /// </summary>
            public uint ParamAddress;
            public List<FileBlock> ParamFileBlocks;
            public List<FileBlock> RecoveryFileBlocks;
            /// <summary>
            /// Fixed values written into the target of every pair whose From name matches
            /// MemoryBlock.
            /// </summary>
            public List<WSSIParameter> Parameters;
            public XmlNode PreDownloadParameterXML;
            public XmlNode PostDownloadParameterXML;
            /// <summary>
            /// Forced bytes that WriteForceByte writes after the app upload, whether or not it
            /// verified.
            /// </summary>
            public List<ByteSet> bytesToSet;
        }
        
        public double MicAttenuationValue { get; internal set; }

        /// <summary>
        /// Sets the fitting MDA status, then writes programming_status, or Fitting_Software_MDache
        /// when that type is absent, from the instrument's FirmwareData.
        /// </summary>
        protected virtual void UpdateFWUpgradeState(HAFirmwareUpgradeState state) {
            LogInfoEntry("FFU - Updating FW Upgrade State to: " + state);

            // The cast throws if FittingMDA does not implement IFittingMdaV1.
            var fittingMDA = (IFittingMdaV1)_hiaInstrument.FittingMDA;
            // The status is changed while change events are suspended.
            fittingMDA.SuspendFittingMDAChangedEvent();
            // Suspending and resuming around the assignment keeps the status change from raising a
            // change event.
            fittingMDA.HAFirmwareUpgradeStatus = state;
            fittingMDA.ResumeFittingMDAChangedEvent();

            MemoryTypeID memoryId = MemoryTypeID.programming_status;
            // Falls back to Fitting_Software_MDache when programming_status is not among the
            // memory types.
            if (!ffuCommDef.FirmwareData.GetMemoryTypes().Contains(MemoryTypeID.programming_status)) {
                // The fallback is picked by checking the memory types of ffuCommDef's
                // FirmwareData, while the write below uses the instrument's FirmwareData.
                memoryId = MemoryTypeID.Fitting_Software_MDache;
            }

            ffuCommDef.FirmwareProtocol.Write(ffuCommDef.InstrumentHandle, _hiaInstrument.FirmwareData, memoryId,
                true, true, false);
        }
    }
}
