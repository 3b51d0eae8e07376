/*
 * Turns data-unit XML into lists of adjustments and parameter-migration sets, reads their current
 * values from an instrument, writes them to an encrypted file, and reads them back.
 * SaveAdjustmentsToFile writes SavedAdjustment elements that
 * ParseSavedAdjustmentsFromXmlStringFile reads; SaveParameterMigrationValuesToFile serializes
 * ParameterMigrationSet fragments that ParseSavedParameterMigrationSetsFromXmlStringFile
 * deserializes. Both writers pick DES or plain text from the PreferUnencryptedFWDEF setting, and
 * both readers decrypt with the caller's password. An adjustment named with the wildcard marks
 * "read this whole block" rather than a real adjustment.
 */
using Zenrovio.Framework.Encryption;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.FirmwareCommunications;
using Zenrovio.Hia.Engineering.Instrument;
using Zenrovio.Hia.Engineering.InstrumentCommunications;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace Zenrovio.Hia.Audiology.HAFFU.Implementation
{
    public static class SharedXmlParsing
    {
        /// <summary>
        /// Default adjustment name for block-read entries; parsing and saving compare it
        /// case-insensitively.
        /// </summary>
        public const string SavedAdjustmentReadBlockWildCard = "*";

        /// <summary>
        /// Expands each SaveAdjustment element into (name, memory index, channel index, block name,
        /// product-upgrade flag) tuples. Elements with another name or no Name are skipped.
        /// MemoryIndex "0-1" with ChanIndex "2,3" gives four tuples: (0,2), (0,3), (1,2), (1,3). A
        /// null node list gives an empty list. An empty or null wildcard turns wildcard handling
        /// off, so "*" is then kept as an ordinary adjustment name.
        /// </summary>
        public static List<Tuple<string, int?, int?, string, bool>> ParseDataUnitSaveAdjustmentElements(XmlNodeList saveAdjustmentNodes, bool markAsProductUpgradePostProcessing = false, string readMemoryBlockWildcard = SavedAdjustmentReadBlockWildCard)
        {
            List<Tuple<string, int?, int?, string, bool>> results = new List<Tuple<string, int?, int?, string, bool>>();

            // The enumerator stays null when no list is given, so the loop never runs and the
            // result is empty.
            IEnumerator postProcessingElements = (saveAdjustmentNodes != null) ? saveAdjustmentNodes.GetEnumerator() : null;
            if (postProcessingElements != null) { postProcessingElements.Reset(); }

            bool parseInWildcardBlockAtEnd = !string.IsNullOrEmpty(readMemoryBlockWildcard);

            while (postProcessingElements != null && postProcessingElements.MoveNext())
            {
                // Non-element nodes such as comments or text become null through the as-cast and
                // fail the name check.
                XmlElement node = postProcessingElements.Current as XmlElement;
                if (
                    !string.IsNullOrEmpty(node?.Name) &&
                    node.Name.Equals("SaveAdjustment", StringComparison.OrdinalIgnoreCase)
                    )
                {
                    string adjName = node?.Attributes?.GetNamedItem("Name")?.Value;
                    if (!string.IsNullOrEmpty(adjName))
                    {
                        string memoryTypeIDStr = node?.Attributes?.GetNamedItem("Block")?.Value;

                        // Wildcard entries carry only a block, get null indices, and are dropped
                        // when Block is missing.
                        if (parseInWildcardBlockAtEnd && string.Equals(adjName, readMemoryBlockWildcard, StringComparison.OrdinalIgnoreCase))
                        {
                            if (!string.IsNullOrEmpty(memoryTypeIDStr)) // (not needed to know the index since we read, not write, with wildcard (range cannot be specified))
                            {
                                results.Add(new Tuple<string, int?, int?, string, bool>(readMemoryBlockWildcard, null, null, memoryTypeIDStr, markAsProductUpgradePostProcessing));
                            }
                        }
                        else
                        {
                            string memoryIndex = node?.Attributes?.GetNamedItem("MemoryIndex")?.Value;
                            string chanIndex = node?.Attributes?.GetNamedItem("ChanIndex")?.Value;

                            if (!string.IsNullOrEmpty(memoryIndex))
                            {
                                List<int> memoryChanList = new List<int>();
                                // Non-numeric index text makes ParseXmlIndexValue throw, and
                                // nothing here catches it, so the whole parse stops.
                                ParseXmlIndexValue(memoryIndex, memoryChanList);

                                foreach (int actualMemoryIdx in memoryChanList)
                                {
                                    string thisMemoryTypeIDStr = memoryTypeIDStr;
                                    // Only the exact, case-sensitive block name EEPROM_Memory gets
                                    // a one-based suffix per memory: index 0 becomes
                                    // EEPROM_Memory1, index 2 becomes EEPROM_Memory3.
                                    if (memoryTypeIDStr == "EEPROM_Memory")
                                    {
                                        thisMemoryTypeIDStr = memoryTypeIDStr + (actualMemoryIdx + 1).ToString(CultureInfo.InvariantCulture);
                                    }

                                    if (!string.IsNullOrEmpty(chanIndex))
                                    {
                                        List<int> actualChanList = new List<int>();
                                        ParseXmlIndexValue(chanIndex, actualChanList);

                                        foreach (int actualChanIdx in actualChanList)
                                        {
                                            results.Add(new Tuple<string, int?, int?, string, bool>(adjName, actualMemoryIdx, actualChanIdx, thisMemoryTypeIDStr, markAsProductUpgradePostProcessing));
                                        }
                                    }
                                    else
                                    {
                                        results.Add(new Tuple<string, int?, int?, string, bool>(adjName, actualMemoryIdx, null, thisMemoryTypeIDStr, markAsProductUpgradePostProcessing));
                                    } 
                                }
                            }
                            else
                            {
                                // With no MemoryIndex the entry is instrument-level: both indices
                                // are null and any ChanIndex is ignored.
                                results.Add(new Tuple<string, int?, int?, string, bool>(adjName, null, null, memoryTypeIDStr, markAsProductUpgradePostProcessing));
                            }
                        }
                    }
                }
            }

            return results;
        }

        /// <summary>
        /// Builds one ParameterMigrationSet for each MigrationSet element that has a Name and at
        /// least one usable Parameter child. A Parameter child counts only when its Name parses as
        /// a ParamIdentifier and its Block as a MemoryTypeID, both case-insensitively; other
        /// children are dropped without error.
        /// </summary>
        public static List<ParameterMigrationSet> ParseDataUnitParameterMigrations(XmlNodeList parameterMigrationList, string readMemoryBlockWildcard = SavedAdjustmentReadBlockWildCard)
        {
            List<MemoryTypeID> blocksToReadInTarget = new List<MemoryTypeID>();
            IEnumerator allMigrationElements = (parameterMigrationList != null) ? parameterMigrationList.GetEnumerator() : null;
            if (allMigrationElements != null) { allMigrationElements.Reset(); }

            List<ParameterMigrationSet> results = new List<ParameterMigrationSet>();
            while (allMigrationElements != null && allMigrationElements.MoveNext())
            {
                XmlElement node = allMigrationElements.Current as XmlElement;
                if (
                    !string.IsNullOrEmpty(node?.Name) &&
                    node.Name.Equals("MigrationSet", StringComparison.OrdinalIgnoreCase)
                    )
                {
                    string migrationSetName = node?.Attributes?.GetNamedItem("Name")?.Value;
                    if (!string.IsNullOrEmpty(migrationSetName))
                    {
                        List<ParameterToMigrate> thisMigrationSet = new List<ParameterToMigrate>();

                        {
                            // The XPath picks direct child elements named exactly Parameter,
                            // case-sensitively, so a lowercase parameter element is never seen.
                            IEnumerator childSaveNodes = node?.SelectNodes("Parameter")?.GetEnumerator();
                            if (childSaveNodes != null) { childSaveNodes.Reset(); }
                            while (childSaveNodes != null && childSaveNodes.MoveNext())
                            {
                                XmlElement saveNode = childSaveNodes.Current as XmlElement;
                                if (
                                    !string.IsNullOrEmpty(saveNode?.Name) &&
                                    saveNode.Name.Equals("Parameter", StringComparison.OrdinalIgnoreCase)
                                    )
                                {
                                    string paramName = saveNode?.Attributes?.GetNamedItem("Name")?.Value;
                                    // Enum.TryParse also accepts numeric text, so a number is
                                    // accepted even when no named member has that value.
                                    if (!string.IsNullOrEmpty(paramName) && Enum.TryParse<ParamIdentifier>(paramName, true, out ParamIdentifier id))
                                    {
                                        string memoryTypeIDStr = saveNode?.Attributes?.GetNamedItem("Block")?.Value;
                                        if (!string.IsNullOrEmpty(memoryTypeIDStr) && Enum.TryParse<MemoryTypeID>(memoryTypeIDStr, true, out MemoryTypeID memTypeID))
                                        {
                                            ParameterToMigrate param = new ParameterToMigrate() { Parameter = id, SourceMemoryBlock = memTypeID };
                                            thisMigrationSet.Add(param);
                                        }
                                    }

                                }
                            }
                        }
                        {
                            // Block names listed here end up in TargetMemoryBlocksToEnsureRead;
                            // names that do not parse are skipped.
                            IEnumerator blocksToReadInTargetElements = node.SelectNodes("BlockToReadInTarget")?.GetEnumerator();
                            if (blocksToReadInTargetElements != null) { blocksToReadInTargetElements.Reset(); }
                            while (blocksToReadInTargetElements != null && blocksToReadInTargetElements.MoveNext())
                            {
                                XmlElement blockNode = blocksToReadInTargetElements.Current as XmlElement;
                                if (
                                    !string.IsNullOrEmpty(blockNode?.Name) &&
                                    blockNode.Name.Equals("BlockToReadInTarget", StringComparison.OrdinalIgnoreCase)
                                    )
                                {
                                    string memoryTypeIDStr = blockNode?.Attributes?.GetNamedItem("Block")?.Value;
                                    if (!string.IsNullOrEmpty(memoryTypeIDStr) && Enum.TryParse<MemoryTypeID>(memoryTypeIDStr, true, out MemoryTypeID memTypeID))
                                    {
                                        blocksToReadInTarget.Add(memTypeID);
                                    }
                                }
                            }
                        }

                        // A set whose Parameter children all failed to parse is left out, even
                        // when it listed blocks to read.
                        if (thisMigrationSet?.Count > 0)
                        {
                            results.Add(new ParameterMigrationSet() { Name = migrationSetName, SourceParametersToMigrate = thisMigrationSet.ToArray(), TargetMemoryBlocksToEnsureRead = blocksToReadInTarget.ToArray() });
                        }
                    }
                }
            }

            return results;
        }

        /// <summary>
        /// Reads current values for every set's parameters from the instrument and writes all sets
        /// to one encrypted file. Parameters whose block or parameter is not in the firmware data
        /// are removed from their set in place, so the caller's objects change. Each block is read
        /// from the instrument at most once across all sets, before its first value is taken. A
        /// null or empty list, or sets left with no parameters, means no file is created.
        /// </summary>
        public static void SaveParameterMigrationValuesToFile(string migrationValueFileName, string password, EngineeringInstrument ei, InstrumentProgrammer ip, InstrumentHandle aiHandle, List<ParameterMigrationSet> migrationSetsToSave)
        {
            if (!(migrationSetsToSave?.Count > 0))
            {
                return;
            }

            // Shared across every set, so a block used by several parameters or sets costs one
            // instrument read.
            HashSet<MemoryTypeID> blocksVerifiedFromInstrumentAtLeastOnce = new HashSet<MemoryTypeID>();
            foreach (ParameterMigrationSet migrationSet in migrationSetsToSave)
            {
                List<ParameterToMigrate> validParams = new List<ParameterToMigrate>((migrationSet.SourceParametersToMigrate?.Length) ?? 0);
                foreach (ParameterToMigrate param in migrationSet.SourceParametersToMigrate)
                {
                    // Existence is checked against the firmware data with index 0 before any read,
                    // so an unknown parameter never triggers an instrument read.
                    if (ei.FirmwareData.MemoryBlockExists(param.SourceMemoryBlock) && ei.FirmwareData.ParamExists(param.SourceMemoryBlock, param.Parameter, 0))
                    {
                        if (!blocksVerifiedFromInstrumentAtLeastOnce.Contains(param.SourceMemoryBlock))
                        {
                            blocksVerifiedFromInstrumentAtLeastOnce.Add(param.SourceMemoryBlock);
                            // The block is read into ei.FirmwareData before GetParamValue below
                            // takes a value from that block.
                            ip.Read(aiHandle, ei.FirmwareData, param.SourceMemoryBlock, false);
                        }

                        param.Value = ei.GetParamValue(param.SourceMemoryBlock, param.Parameter);
                        validParams.Add(param);
                    }
                }

                // Replaces the set's array with only the parameters that were found and given
                // values.
                migrationSet.SourceParametersToMigrate = validParams.ToArray();
            }

            if (!migrationSetsToSave.Any(x => x.SourceParametersToMigrate != null && x.SourceParametersToMigrate.Length > 0))
            {
                return;
            }

            EncryptionType encType = EncryptionType.PlainText;

            // Any value other than "true" (case-insensitive), including a missing setting, selects
            // DES.
            if (String.Compare(SDKAppSettings.GetAppSettingFromAnywhere("PreferUnencryptedFWDEF"), "true", true, CultureInfo.InvariantCulture) != 0)
            {
                encType = EncryptionType.DES;
            }

            // All sets are serialized into memory first, because the whole buffer is encrypted in
            // a single call.
            using (MemoryStream unencrypted = new MemoryStream(4096))
            {
                XmlSerializer xs = new XmlSerializer(typeof(ParameterMigrationSet));

                // With no XML declaration, no byte-order mark and the stream left open, several
                // root elements can be written one after another, forming a fragment that the
                // reader parses in Fragment mode.
                XmlWriterSettings writerSettings = new XmlWriterSettings() { OmitXmlDeclaration = true, Encoding = new UTF8Encoding(false), CloseOutput = false };

                foreach (ParameterMigrationSet migrationSet in migrationSetsToSave)
                {
                    // A new writer for each set; disposing it flushes that set into the shared
                    // stream without closing the stream.
                    using (XmlWriter writer = XmlWriter.Create(unencrypted, writerSettings))
                    {
                        xs.Serialize(writer, migrationSet);
                    }
                }
               

                unencrypted.Flush();
                unencrypted.Seek(0, SeekOrigin.Begin);

                // FileMode.Create overwrites any existing file of that name.
                using (FileStream encrypted = new FileStream(migrationValueFileName, FileMode.Create, FileAccess.Write, FileShare.Write))
                {
                    byte[] encryptedBytes = (new DataEncryptor()).Encrypt(unencrypted.ToArray(), password, encType);
                    encrypted.Write(encryptedBytes, 0, encryptedBytes.Length);
                    encrypted.Flush();

                    return;
                }
            }
        }

        /// <summary>
        /// Reverses SaveParameterMigrationValuesToFile: decrypts with the password and deserializes
        /// ParameterMigrationSet elements one after another until the reader no longer stands on
        /// one. A missing file gives an empty list. Decryption or XML errors are not caught here.
        /// </summary>
        public static List<ParameterMigrationSet> ParseSavedParameterMigrationSetsFromXmlStringFile(string fileName, string password)
        {
            if (!File.Exists(fileName))
            {
                return new List<ParameterMigrationSet>();
            }

            List<ParameterMigrationSet> result = new List<ParameterMigrationSet>();

            using (var fs = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                using (Stream decryptedStream = (new DataEncryptor()).Decrypt(fs, password))
                {
                    using (StreamReader sr = new StreamReader(decryptedStream, Encoding.UTF8))
                    {
                        XmlSerializer xs = new XmlSerializer(typeof(ParameterMigrationSet));
                        // Fragment conformance allows the several top-level elements written by
                        // the save method.
                        using (XmlReader reader = XmlReader.Create(sr, new XmlReaderSettings() { ConformanceLevel = ConformanceLevel.Fragment }))
                        {
                            // CanDeserialize checks the element the reader is on, and Deserialize
                            // moves the reader past it, so the loop reads each set once.
                            while (xs.CanDeserialize(reader))
                            {
                                ParameterMigrationSet migrationSet = xs.Deserialize(reader) as ParameterMigrationSet;
                                result.Add(migrationSet);
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Parses the chan.
        /// </summary>
        /// <param name="sChan">The s chan.</param>
        /// <param name="chanList">The chan list.</param>
        private static void ParseXmlIndexValue(string sChan, List<int> chanList)
        {
            // There are some filters that are set for multiple channels.
            // The Channel list format is 
            // "2,3" which mean to set it for channel 2 and 3.
            // or "1-5" to set it for all channels between 1-5.
            if (sChan.Contains(','))
            {
                // Commas are checked first, so "1-3,5" comes here and Convert.ToInt32 throws on
                // "1-3": lists and ranges cannot be mixed.
                string[] tokens = sChan.Split(',');

                foreach (string sval in tokens)
                {
                    // Tokens are not trimmed, but Convert.ToInt32 accepts leading and trailing
                    // whitespace, so "2, 3" still gives 2 and 3.
                    chanList.Add(Convert.ToInt32(sval, CultureInfo.InvariantCulture));
                }
            }
            else if (sChan.Contains('-'))
            {
                // Only the first two tokens are used: "1-5" adds 1 through 5, "5-1" adds nothing,
                // and "-2" splits into an empty first token, which throws.
                string[] tokens = sChan.Split('-');

                int chanBegin = Convert.ToInt32(tokens[0], CultureInfo.InvariantCulture);
                int chanEnd = Convert.ToInt32(tokens[1], CultureInfo.InvariantCulture);

                for (int i = chanBegin; i <= chanEnd; i++)
                {
                    chanList.Add(i);
                }
            }
            else
            {
                chanList.Add(Convert.ToInt32(sChan, CultureInfo.InvariantCulture));
            }
        }

        /// <summary>
        /// Collects (Name, Block) pairs from Parameter children of a ParamsToNotSerialize child of
        /// sourceNode; Block may be null. The result is never null: a missing node or section gives
        /// an empty list.
        /// </summary>
        public static List<Tuple<string, string>> GetParametersToRemoveFromSerialization(XmlNode sourceNode)
        {
            List<Tuple<string, string>> paramsToReallyNotSerialize = null;

            XmlNode paramsToNotSerializeNode = sourceNode?.SelectSingleNode("ParamsToNotSerialize");
            if (paramsToNotSerializeNode?.ChildNodes != null)
            {
                paramsToReallyNotSerialize = new List<Tuple<string, string>>(32);
                foreach (XmlNode paramNode in paramsToNotSerializeNode.ChildNodes)
                {
                    // The name match ignores case, and non-element children such as comments never
                    // match.
                    if (paramNode?.Name?.Equals("Parameter", StringComparison.OrdinalIgnoreCase) == true)
                    {
                        string thisParamName = paramNode?.Attributes?.GetNamedItem("Name")?.Value;
                        string thisParamBlock = paramNode?.Attributes?.GetNamedItem("Block")?.Value;

                        if (!string.IsNullOrEmpty(thisParamName))
                        {
                            paramsToReallyNotSerialize.Add(new Tuple<string, string>(thisParamName, thisParamBlock));
                        }
                    }
                }
            }
            return paramsToReallyNotSerialize ?? new List<Tuple<string, string>>();
        }

        /// <summary>
        /// Reads a file written by SaveAdjustmentsToFile and returns (name, memory, channel,
        /// position) for entries whose ProductUpgrade flag equals isProductUpgradePostProcessing; a
        /// missing or unparseable flag counts as false. Wildcard entries with a valid Block go to
        /// blocksToRead instead. int.MinValue marks a memory or channel that is absent or does not
        /// parse. Unlike the migration reader, a missing file throws, and blocksToRead stays null
        /// if opening, decryption or loading fails.
        /// </summary>
        public static List<Tuple<string, int, int, double>> ParseSavedAdjustmentsFromXmlStringFile(string fileName, string password, bool isProductUpgradePostProcessing, out List<MemoryTypeID> blocksToRead, string readMemoryBlockWildcard = SavedAdjustmentReadBlockWildCard)
        {
            blocksToRead = null;
            using (var fs = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                using (Stream decryptedStream = (new DataEncryptor()).Decrypt(fs, password))
                {
                    using (StreamReader sr = new StreamReader(decryptedStream, Encoding.UTF8))
                    {
                        XmlDocument d = new XmlDocument();
                        d.Load(sr);

                        // Finds SavedAdjustment elements at any depth, with a case-sensitive name
                        // match.
                        XmlNodeList l = d.SelectNodes("//SavedAdjustment");

                        blocksToRead = new List<MemoryTypeID>(4);

                        List<Tuple<string, int, int, double>> set = new List<Tuple<string, int, int, double>>();

                        foreach (XmlNode n in l)
                        {
                            // The -1 value stays in place only when Block is missing or does not
                            // parse.
                            MemoryTypeID blockToRead = (MemoryTypeID)(-1);
                            bool canCheckBlock = false;
                            int memoryIndex = int.MinValue;
                            int memoryChannel = int.MinValue;
                            double dValue = 0;

                            string adjName = n.Attributes?.GetNamedItem("Name")?.Value;
                            string memoryTypeIDStr = n.Attributes?.GetNamedItem("Block")?.Value;
                            XmlNode positionNode = n.Attributes?.GetNamedItem("Position");
                            string productUpgradeStr = n.Attributes?.GetNamedItem("ProductUpgrade")?.Value;

                            if (!string.IsNullOrEmpty(adjName))
                            {
                                bool productUpgrade = false;
                                if (!string.IsNullOrEmpty(productUpgradeStr))
                                {
                                    // bool.TryParse ignores case, so it reads the True or False
                                    // text that SaveAdjustmentsToFile writes.
                                    try { bool.TryParse(productUpgradeStr, out productUpgrade); }
                                    catch { }
                                }

                                if (isProductUpgradePostProcessing == productUpgrade)
                                {
                                    // Only wildcard entries use the parsed block; for named
                                    // adjustments Block is not part of the result.
                                    canCheckBlock = !string.IsNullOrEmpty(memoryTypeIDStr) && Enum.TryParse<MemoryTypeID>(memoryTypeIDStr, true, out blockToRead);
                                    if (string.Equals(adjName, readMemoryBlockWildcard, StringComparison.OrdinalIgnoreCase))
                                    {
                                        if (canCheckBlock)
                                        {
                                            blocksToRead.Add(blockToRead);
                                        }
                                    }
                                    else if (!string.IsNullOrEmpty(positionNode?.Value))
                                    {
                                        // A Position that is not a number skips the entry
                                        // entirely, so no tuple is added for it.
                                        try { dValue = Convert.ToDouble(positionNode.Value, CultureInfo.InvariantCulture); }
                                        catch { continue; }

                                        string memory = n?.Attributes?.GetNamedItem("Memory")?.Value;
                                        string channel = n?.Attributes?.GetNamedItem("Channel")?.Value;
                                        // Channel is read only when Memory is present: Memory="1"
                                        // Channel="3" gives (name, 1, 3, position), and no Memory
                                        // gives (name, MinValue, MinValue, position).
                                        if (!string.IsNullOrEmpty(memory))
                                        {
                                            try { memoryIndex = Convert.ToInt32(memory, CultureInfo.InvariantCulture); }
                                            catch { memoryIndex = int.MinValue; }
                                            if (!string.IsNullOrEmpty(channel))
                                            {
                                                try { memoryChannel = Convert.ToInt32(channel, CultureInfo.InvariantCulture); }
                                                catch { memoryChannel = int.MinValue; }
                                            }
                                        }

                                        set.Add(Tuple.Create(adjName, memoryIndex, memoryChannel, dValue));
                                    }
                                }
                            }
                        }
                        return set;
                    }
                }
            }
        }

        /// <summary>
        /// Writes one SavedAdjustment element for each tuple whose adjustment exists, taking
        /// Position from the live instrument object, then encrypts the ASCII text under the
        /// password. Tuples with a memory index look in that memory, per channel when a channel is
        /// given. Wildcard-named tuples write a block-read marker, and all others look up
        /// instrument-level adjustments. Missing adjustments are skipped without error. The file is
        /// created first, so it is overwritten even when only an empty root element is written.
        /// </summary>
        public static void SaveAdjustmentsToFile(string AdjFileName, string password, IAudiologyInstrument ai, List<Tuple<string, int?, int?, string, bool>> AdjustmentsToSave, string wildCardReadBlockMarker = "*")
        {
            EncryptionType encType = EncryptionType.PlainText;

            bool saveWildcardMemoryBlockAdditionalReadString = !string.IsNullOrEmpty(wildCardReadBlockMarker);

            if (String.Compare(SDKAppSettings.GetAppSettingFromAnywhere("PreferUnencryptedFWDEF"), "true", true, CultureInfo.InvariantCulture) != 0)
            {
                encType = EncryptionType.DES;
            }

            using (FileStream adjOut = new FileStream(AdjFileName, FileMode.Create, FileAccess.Write, FileShare.Write))
            {
                StringBuilder sbAdj = new StringBuilder("<root>\n");

                // Register Writes
                if (AdjustmentsToSave != null)
                {
                    foreach (Tuple<string, int?, int?, string, bool> set in AdjustmentsToSave)
                    {
                        string adjName = set.Item1;
                        int? memory = set.Item2;
                        int? channel = set.Item3;
                        string memName = set.Item4;
                        bool markAsProductUpgradePostProcessing = set.Item5;

                        if (memory != null)
                        {
                            IMemory mem = ai.GetMemory((int)memory);

                            // Memories in the Audiology_Program environment are skipped entirely.
                            if (ai != null && mem != null && mem.MemoryEnvironment != MemoryEnvironment.Audiology_Program)
                            {
                                // When a channel is given but the memory has no Channels, the
                                // adjustment is looked up at memory level instead and no Channel
                                // attribute is written.
                                if (channel != null && mem.Channels != null)
                                {
                                    // A channel index at or beyond the channel count is skipped
                                    // without error.
                                    if (channel < mem.Channels.Count && mem.Channels[(int)channel].Adjustments?.ContainsKey(adjName) == true)
                                    {
                                        sbAdj.AppendFormat(CultureInfo.InvariantCulture, "<SavedAdjustment Name=\"{0}\" ProductUpgrade=\"{1}\" Memory=\"{2}\" Channel=\"{3}\" Position=\"{4}\" Block=\"{5}\"/>\n",
                                            adjName, markAsProductUpgradePostProcessing, memory, channel,
                                            mem.Channels[(int)channel].Adjustments[adjName].Position, memName);
                                    }
                                }
                                else if (mem.Adjustments?.ContainsKey(adjName) == true)
                                {
                                    sbAdj.AppendFormat(CultureInfo.InvariantCulture, "<SavedAdjustment Name=\"{0}\" ProductUpgrade=\"{1}\" Memory=\"{2}\" Position=\"{3}\" Block=\"{4}\" />\n",
                                        adjName, markAsProductUpgradePostProcessing, memory,
                                        mem.Adjustments[adjName].Position, memName);
                                }
                            }
                        }
                        else if (saveWildcardMemoryBlockAdditionalReadString && string.Equals(adjName, wildCardReadBlockMarker, StringComparison.OrdinalIgnoreCase))
                        {
                            // Wildcard tuples are recognized only when memory is null, and the
                            // reader never uses Position for wildcard names.
                            const int position = 0;
                            sbAdj.AppendFormat(CultureInfo.InvariantCulture, "<SavedAdjustment Name=\"{0}\" ProductUpgrade=\"{1}\" Position=\"{2}\" Block=\"{3}\" />\n",
                                wildCardReadBlockMarker, markAsProductUpgradePostProcessing, position, memName);
                        }
                        else
                        {
                            if (ai.Adjustments?.ContainsKey(adjName) == true)
                            {
                                sbAdj.AppendFormat(CultureInfo.InvariantCulture, "<SavedAdjustment Name=\"{0}\" ProductUpgrade=\"{1}\" Position=\"{2}\" Block=\"{3}\" />\n",
                                    adjName, markAsProductUpgradePostProcessing, ai.Adjustments[adjName].Position, memName);
                            }
                        }
                    }
                }

                sbAdj.Append("</root>");

                // ASCII encoding turns any non-ASCII character in names into '?'; the reader
                // decodes as UTF-8, which reads ASCII bytes unchanged.
                ASCIIEncoding encAdjText = new ASCIIEncoding();
                byte[] enAdjText = (new DataEncryptor()).Encrypt(encAdjText.GetBytes(sbAdj.ToString()), password, encType);

                adjOut.Write(enAdjText, 0, Convert.ToInt32(enAdjText.Length));
            }
        }
    }

    /// <summary>
    /// XmlSerializer shape written and read by the migration file methods; each member is an
    /// element, and the arrays become repeated elements with no wrapper.
    /// </summary>
    public class ParameterMigrationSet
    {
        [XmlElement]
        public string Name { get; set; }

        /// <summary>
        /// New sets start with empty arrays rather than null.
        /// </summary>
        [XmlElement]
        public ParameterToMigrate[] SourceParametersToMigrate { get; set; } = new ParameterToMigrate[0];

        [XmlElement]
        public MemoryTypeID[] TargetMemoryBlocksToEnsureRead { get; set; } = new MemoryTypeID[0];
    }

    /// <summary>
    /// One parameter to carry over: SourceMemoryBlock and Parameter locate it, and Value holds the
    /// number read from the instrument.
    /// </summary>
    public class ParameterToMigrate
    {
        [XmlElement]
        public MemoryTypeID SourceMemoryBlock { get; set; }

        [XmlElement]
        public ParamIdentifier Parameter { get; set; }

        /// <summary>
        /// Filled by SaveParameterMigrationValuesToFile from the instrument just before the set is
        /// serialized.
        /// </summary>
        [XmlElement]
        public double Value { get; set; }
    }
}
