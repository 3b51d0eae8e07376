/*
 * Loads firmware definition XML, read from a plain or a .enc file, into FirmwareDefinition
 * objects, and writes those objects back out to an XmlDocument. A definition is read in one
 * forward pass. BuildPlatform calls the section readers in this fixed order: Version,
 * MemoryBlockCollection, ParameterSets, CriticalBlocks, RamToEepromMap, PlatformMap, then an
 * optional TranslatorType. Each reader finds its start tag with the Find helpers and leaves the
 * reader just past its end tag. Appending a file adds to the collections the definition already
 * holds. The BuildXml methods write the same sections in that order and in the number formats the
 * readers parse.
 */
using Zenrovio.Framework.Encryption;
using Zenrovio.Framework.Logging;
using Zenrovio.Hia.Engineering;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;

namespace Zenrovio.Hia.Engineering.Firmware
{
    /// <summary>
    /// One object serves both factory interfaces. Per-parse state is kept in the static _sourceFile
    /// field rather than in the instance, so every instance sees the same value.
    /// </summary>
    public class FirmwareDefinitionFactory
        : IFirmwareDefinitionFactory, IFirmwareDefinitionFileFactory
    {
        private FirmwareConfigLoader _configLoader;

        /// <summary>
        /// Holds the file name of the definition being parsed, for example "base.fwdef".
        /// BuildMemoryBlock and BuildParameterCollection stamp it on each object they create. It is
        /// static, so each parse overwrites it for all instances. It is null while parsing through
        /// the XmlReader overload of AppendToFirmwareDefinition, because Path.GetFileName(null)
        /// returns null.
        /// </summary>
        private static string _sourceFile;

        public FirmwareDefinitionFactory()
        { }

        #region IFirmwareDefinitionFactory Members

        public FirmwareConfigLoader ConfigLoader
        {
            get { return _configLoader; }
            set { _configLoader = value; }
        }

        /// <summary>
        /// Open the FWDEF file and get an XmlTextReader on it.
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        private static XmlTextReader OpenFirmwareDefinitionFile(string filePath)
        {
            // Returns an XmlTextReader over the decrypted stream. On success the caller owns that
            // reader and must close it, which also closes the stream the reader was built on. On
            // failure both streams are closed here before the exception is rethrown.
            FileStream fileStream = null;
            Stream cryptoStream = null;
            // Chooses between "x.fwdef" and "x.fwdef.enc". With the setting "true" (any case), the
            // plain file wins and the .enc file is used only if the plain one is missing. With any
            // other setting, or none, .enc is used whenever it exists or the plain file is
            // missing. In that second mode, if neither file exists, the path still becomes
            // "x.fwdef.enc" and the FileStream constructor throws FileNotFoundException.
            string unencryptedFwdefSetting = ConfigurationManager.AppSettings["PreferUnencryptedFWDEF"];
            if (string.Compare(unencryptedFwdefSetting, "true", true, CultureInfo.InvariantCulture) == 0)
            {
                //Defacto FWDEFS are currently unencrypted -> prefer unencrypted fwdef, but fall back on encrypted if unencrypted does not exist.

                if (!File.Exists(filePath) && File.Exists(filePath + ".enc"))
                {
                    // Reached only when the plain file is absent and the encrypted one exists, so
                    // the preference for unencrypted files never opens a file that is missing.
                    filePath += ".enc";
                }
            }
            else if (File.Exists(filePath + ".enc") || !File.Exists(filePath))
            {
                //Prefer encrypted, and fall back to unencrypted if encrypted does not exist
                filePath += ".enc";
            }
            try
            {
                // need to pass bufferSize>=8 and useAsync = true so readAsync will happen.
                fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read, 8, true);                
                // Whichever path was chosen, with or without ".enc", the stream is passed through
                // DataEncryptor.Decrypt with the same fixed key string. The XML parser reads only
                // from the stream that Decrypt returns.
                DataEncryptor dataEncryptor = new DataEncryptor();
                cryptoStream = dataEncryptor.Decrypt(fileStream, "FWDEF_DECRYPTION_KEY_PLACEHOLDER");
                // Records the name of the file actually opened, including any ".enc" suffix.
                // BuildPlatform later replaces it with the name from the caller's path, so blocks
                // and collections carry "x.fwdef", not "x.fwdef.enc".
                _sourceFile = Path.GetFileName(filePath);
                XmlTextReader newXmlTextReader = new XmlTextReader(cryptoStream);
                // With no resolver, the reader does not fetch external resources such as a DTD or
                // entity that the document refers to.
                newXmlTextReader.XmlResolver = null;
                return newXmlTextReader;
            }
            catch(Exception ex)
            {
                // Logged at Info level with the path actually tried, so the log shows which of the
                // plain or .enc variants failed.
                BasicLogManager.GetLogger(typeof(FirmwareDefinitionFactory)).Info("Unable to create XmlTextReader from fwdef: " + filePath, ex);
                //Note this section is for debugging Ref# 141681 -> A encrypted fwff may cause an exception in stream reader. This prints the data size into the trc file.
                try
                {
                    // If decryption produced a stream, the length of the remaining decrypted text is
                    // written to the log before the streams are closed. Any failure while doing that is
                    // ignored so that the original exception is the one rethrown.
                    if (cryptoStream != null)
                    {
                        using (StreamReader s = new StreamReader(cryptoStream))
                        {
                            BasicLogManager.GetLogger(typeof(FirmwareDefinitionFactory)).Info("Remaining decrypted characters: " + s.ReadToEnd().Length.ToString(CultureInfo.InvariantCulture));
                        }
                    }
                }
                catch
                {
                    // ignore
                }
                // These closes run only on failure. No reader is handed back on this path to take
                // ownership of the streams, so they are closed here. The decrypted stream is
                // closed before the file stream.
                if (cryptoStream != null)
                {
                    cryptoStream.Close();
                }
                if (fileStream != null)
                {
                    fileStream.Close();
                }
                // A bare throw rethrows the original exception with its stack trace, not an
                // exception from the logging attempt above.
                throw;
            }
        }

        public void AppendToFirmwareDefinition(string filePath, FirmwareDefinition platformDef)
        {
            // Loads one more definition file into an existing FirmwareDefinition. It is used by
            // EnablePrivateParameters for the private and wireless parameter files.
            XmlTextReader xmlTextReader = null;

            try
            {
                // If opening or decrypting throws, xmlTextReader stays null and the finally block
                // has nothing to drain or close.
                xmlTextReader = OpenFirmwareDefinitionFile(filePath);
                // Significant handling drops plain indentation whitespace. FindElementString
                // depends on this: a single Read after an end tag then lands on the next sibling
                // element, not on a whitespace node.
                xmlTextReader.WhitespaceHandling = WhitespaceHandling.Significant;
                // Moves past the XML declaration and any leading comments, onto the root
                // FirmwareDefinition element.
                xmlTextReader.MoveToContent();
                // A non-null definition puts BuildPlatform in append mode. Passing filePath
                // records file metadata and sets the file's version.
                BuildPlatform(xmlTextReader, platformDef, filePath);

            }
            finally
            {
                // The drain runs whether BuildPlatform returned normally or threw. It stops at
                // EOF, or at the first read that leaves the reader Closed or in Error.
                if (xmlTextReader != null)
                {
                    //read the rest of the file to eat the crc
                    while (!xmlTextReader.EOF)
                    {
                        xmlTextReader.Read();
                        // Stops the loop if a read closed the reader or left it in error, so the
                        // drain cannot spin on a reader that no longer advances.
                        if (xmlTextReader.ReadState == ReadState.Closed || xmlTextReader.ReadState == ReadState.Error)
                        {
                            break;
                        }
                    }
                    // An exception from Close is logged at Error level and not rethrown. The
                    // reader has already been fully read, and the caller's result does not depend
                    // on closing it.
                    try
                    {
                        xmlTextReader.Close();
                    }
                    catch (System.Exception ex)
                    {
                        BasicLogManager.GetLogger(typeof(FirmwareDefinitionFactory)).Error(ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Append the contents of xmlReader into platformDef
        /// </summary>
        /// <param name="xmlReader"></param>
        /// <param name="platformDef"></param>
        public void AppendToFirmwareDefinition(XmlReader xmlReader, FirmwareDefinition platformDef)
        {
            // Only an XmlTextReader exposes WhitespaceHandling. Other reader types keep their own
            // settings, and for those the caller must make sure indentation whitespace is not
            // returned as nodes.
            if (xmlReader is XmlTextReader)
            {
                XmlTextReader xmlTextReader = xmlReader as XmlTextReader;
                xmlTextReader.WhitespaceHandling = WhitespaceHandling.Significant;
            }
            xmlReader.MoveToContent();
            // With a null file path, no file metadata entry is added, the file version is not
            // recorded, and _sourceFile becomes null for the objects built in this pass. The
            // caller keeps ownership of the reader.
            BuildPlatform(xmlReader, platformDef, null);
        }

        public FirmwareDefinition BuildPlatform(XmlReader xmlReader)
        {
            // Builds a brand-new definition from the reader. No file metadata is recorded because
            // no path is known.
            return BuildPlatform(xmlReader, null
                , null
                );
        }

        public void EnablePrivateParameters(FirmwareDefinition fwDef)
        {
            // Once either extra file has been loaded, later calls return at once, so the same
            // parameters are not appended twice.
            if (fwDef.PrivateParamsLoaded)
            {
                return;
            }
            string privateParamFile = fwDef.ConfigFileEntry.ParameterPrivateDefinitionFile;
            if (privateParamFile != null && privateParamFile.Length > 0)
            {
                // The name from the config entry is turned into a full path by
                // FirmwareConfigLoader.GetFWDefFile. The path version of
                // AppendToFirmwareDefinition then chooses the plain or .enc variant.
                string privateParamFileFull = FirmwareConfigLoader.GetFWDefFile(privateParamFile);
                AppendToFirmwareDefinition(privateParamFileFull, fwDef);
                fwDef.PrivateParamsLoaded = true;
            }
            // The wireless file is checked on its own. Both files may be appended in one call, and
            // either one sets the flag. If neither name is configured, the flag stays false and a
            // later call checks the entry again. ConfigFileEntry must already be set, as
            // CreateFirmwareDefinition does.
            string wirelessParamFile = fwDef.ConfigFileEntry.WirelessParameterDefinitionFile;
            if (wirelessParamFile != null && wirelessParamFile.Length > 0)
            {
                string wirelessParamFileFull = FirmwareConfigLoader.GetFWDefFile(wirelessParamFile);
                AppendToFirmwareDefinition(wirelessParamFileFull, fwDef);
                fwDef.PrivateParamsLoaded = true;
            }
        }

        #endregion IFirmwareDefinitionFactory Members

        public FirmwareDefinition BuildPlatform(XmlReader xmlReader
                                                , FirmwareDefinition appendToDefinition
                                                , string filePath
                                                )
        {
            // Overwrites the name set by OpenFirmwareDefinitionFile with the caller's file name,
            // for example "base.fwdef" rather than "base.fwdef.enc". A null path gives null.
            _sourceFile = Path.GetFileName(filePath);
            FirmwareDefinition firmwareDefinition;
            bool appendMode;
            // In append mode the caller's definition is filled in place. Its MemoryBlocks,
            // ParamSets and PlatformMap collections are reused, so the new file's entries are
            // added to the ones already loaded.
            if (appendToDefinition != null)
            {
                firmwareDefinition = appendToDefinition;
                appendMode = true;
            }
            else
            {
                firmwareDefinition = new FirmwareDefinition();
                appendMode = false;
            }

            // Every section below is found by scanning forward from here, so the file must list
            // them in the order this method reads them.
            FindStartElement(xmlReader, "FirmwareDefinition");
            int fwDefVer = -1;
            // The file's Version always has to be read so the reader moves past it. Only a new
            // definition takes it as its own Version. An appended file's version is kept in
            // fwDefVer for its metadata entry.
            if (!appendMode)
            {
                firmwareDefinition.Version = XmlConvert.ToInt32(FindElementString(xmlReader, "Version"));
                fwDefVer = firmwareDefinition.Version;

            }
            else
            {
                fwDefVer = XmlConvert.ToInt32(FindElementString(xmlReader, "Version"));
            }

            // BuildMemoryBlocks also links parent blocks across the whole collection. In append
            // mode a new file's blocks can therefore name parents that an earlier file defined.
            MemoryBlockCollection memBlocks = appendMode ? appendToDefinition.MemoryBlocks : new MemoryBlockCollection();
            BuildMemoryBlocks(xmlReader, memBlocks);
            firmwareDefinition.MemoryBlocks = memBlocks;

            // BuildParamSets expects the reader to be inside ParameterSets, so this call positions
            // it on that start tag first.
            FindStartElement(xmlReader, "ParameterSets");
            ParamSets paramSets = appendMode ? appendToDefinition.ParamSets : new ParamSets();
            
            BuildParamSets(xmlReader, paramSets);
            firmwareDefinition.ParamSets = paramSets;

            //read the end element of ParameterSets
            if (xmlReader.NodeType == XmlNodeType.EndElement)
            {
                // Consumes </ParameterSets> when the reader is on it. The critical-block and
                // RAM-to-EEPROM sections that follow always add to the lists on
                // firmwareDefinition. The RAM map is a Dictionary, so an appended file that
                // repeats a RAM type name throws ArgumentException.
                xmlReader.ReadEndElement(); //up
            }


            // add critical block processing
            BuildCriticalMemoryBlocks(xmlReader, firmwareDefinition.CriticalMemoryBlocks);
            // Ref# 72554 - Incorporate Firmware Independence

            // add Ram to EEPROM map processing
            BuildRamEepromMap(xmlReader, firmwareDefinition.RamEepromMap);

            FindStartElement(xmlReader, "PlatformMap");
            PlatformMap platformMap = appendMode ? appendToDefinition.PlatformMap : new PlatformMap();
            // Each ParamMap resolves its memory block and parameter set against
            // firmwareDefinition. In append mode those are the merged collections.
            BuildPlatformMap(xmlReader, platformMap, firmwareDefinition);
            // The LinkPlatformMap call that follows re-resolves every map entry by name. This
            // includes entries from earlier files, so all of them point into the current
            // collections.
            firmwareDefinition.PlatformMap = platformMap;

            //link elements together in object space since we can't do it easily during deserialization
            LinkPlatformMap(firmwareDefinition);

            //read the EndElement of PlatformMap
            if (xmlReader.NodeType == XmlNodeType.EndElement)
            {
                xmlReader.ReadEndElement(); //up
            }

            if (!appendMode)
            {
                // Reads the Assembly attribute of the node the reader is on after </PlatformMap>.
                // It is present only when that node is the TranslatorType element that
                // BuildXmlPlatform writes last. Files that are appended never change the
                // translator.
                string assemblyName = xmlReader["Assembly"];
                if (assemblyName != null)
                {
                    // The element text is the full type name, because BuildXmlPlatform writes
                    // Type.ToString(). Assembly.CreateInstance needs that full name to find the
                    // type.
                    string translatorType = FindElementString(xmlReader, "TranslatorType");

                    Assembly translatorAssembly = null;
                    try
                    {
                        string matlabAppPaths = SDKAppSettings.EngineeringSDKConfigPath();
                        // Looks first in the SDK configuration folder. Only FileNotFoundException
                        // leads to the second attempt; any other load error from this call
                        // propagates out of BuildPlatform.
                        translatorAssembly = Assembly.LoadFrom(matlabAppPaths + @"\" + assemblyName);
                    }
                    catch (FileNotFoundException)
                    {
                        try
                        {
                            // The second attempt loads the assembly name exactly as written in the
                            // file, which resolves relative to the process's current directory.
                            translatorAssembly = Assembly.LoadFrom(assemblyName);
                        }
                        catch (System.Exception )
                        {
                            // If both loads fail, translatorAssembly is null and ParamTranslator is left as it was.
                            BasicLogManager.GetLogger(typeof(FirmwareDefinitionFactory)).SwallowedExceptionDebug(1, "");
                        }
                    }
                    // Assembly.CreateInstance returns null when the type name is not found. In
                    // that case ParamTranslator ends up null. A type that is not a ParamTranslator
                    // fails the cast, and the catch also sets it to null.
                    if (translatorAssembly != null)
                    {
                        try
                        {
                            firmwareDefinition.ParamTranslator = (ParamTranslator)
                                                                 translatorAssembly.CreateInstance(translatorType);
                        }
                        catch (System.Exception )
                        {
                            BasicLogManager.GetLogger(typeof(FirmwareDefinitionFactory)).SwallowedExceptionDebug(1, "");
                            firmwareDefinition.ParamTranslator = null;
                        }
                    }
                }
            }

            if (filePath != null)
            {
                // Adds the file's name and directory to the definition's file list before that
                // list is searched below.
                AddFileMetadataToFirmwareDefinition(firmwareDefinition, filePath);
                
                // version in file definition should be same firmwareDefinition definition.
                string fileName = Path.GetFileName(filePath);
                // Looks up the entry by plain file name, for example "base.fwdef", and stamps it
                // with the Version read from this file. The version read is the appended file's
                // own, not the definition's.
                FirmwareDefinitionFile fwDefFile = firmwareDefinition.FirmwareDefinitionFile.Find(
                    delegate(FirmwareDefinitionFile srchFile)
                    {
                        return srchFile.FileName == fileName;
                    }
                );
                fwDefFile.Version = fwDefVer;
            }

            // The definition is returned with its modified flags cleared, so content just loaded
            // is not reported as changed.
            firmwareDefinition.ClearDefinitionModifiedFlags();
            return firmwareDefinition;
        }

        #region Reader Methods

        /// <summary>
        /// Used to build the criticalMemoryList information.
        /// </summary>
        /// <param name="xmlReader"></param>
        [Obfuscation(Exclude = true)]
        private static void BuildCriticalMemoryBlocks(XmlReader xmlReader
            , List<string> criticalBlocks)
        {
            string memoryTypeName;
            // Expects CriticalBlocks after the RAM-to-EEPROM position in the file order. The Read
            // steps from the CriticalBlocks start tag to its first child.
            FindStartElement(xmlReader, "CriticalBlocks");
            xmlReader.Read();
            // Each CriticalBlock carries its data only in attributes. Skip in the loop moves past
            // the element to the next sibling.
            while (xmlReader.IsStartElement(("CriticalBlock")))
            {
                int criticalMemoryBlockEnum = -1;
                memoryTypeName = xmlReader["MemoryTypeName"];
                // The MemoryTypeName attribute is preferred. Without it, MemoryTypeID is parsed as
                // an integer and mapped to a name. If neither attribute is present,
                // XmlConvert.ToInt32 receives null and throws.
                if (memoryTypeName == null)
                {
                    memoryTypeName = xmlReader["MemoryTypeID"];
                    criticalMemoryBlockEnum = XmlConvert.ToInt32(memoryTypeName);

                    memoryTypeName = MemoryBlockDefinition.GetMemoryTypeName((MemoryTypeID)
                        criticalMemoryBlockEnum);
                }

                // The list keeps unique names. A repeated block, or a block from an appended file
                // that is already listed, is not added again. A null name from the lookup is
                // dropped.
                if ((memoryTypeName!= null)&& (!criticalBlocks.Contains(memoryTypeName)))
                {
                    criticalBlocks.Add(memoryTypeName);
                }
                xmlReader.Skip();
            }
            //read the EndElement of CriticalBlocks
            if (xmlReader.NodeType == XmlNodeType.EndElement)
            {
                // Consumes </CriticalBlocks> so the reader stands before the next section.
                xmlReader.ReadEndElement(); //up
            }
        }

        [Obfuscation(Exclude = true)]
        private static MemoryBlockDefinition
            BuildMemoryBlock(XmlReader xmlReader, MemoryBlockCollection memBlocks)
        {
            // Children are read in a fixed order: Allocated, BaseInstrumentAddress, MemoryType,
            // MemoryGroup, optional Description, Length, ParentMemoryType, BitsPerWord,
            // BufferLengthInWords, IsBigEndian, VirtualAddress, then optional DeviceAddress. Each
            // FindElementString call leaves the reader on the next sibling.
            FindStartElement(xmlReader, "MemoryBlockDefinition");
            MemoryBlockDefinition memBlock = new MemoryBlockDefinition();
            memBlock.ParentCollection = memBlocks;
            memBlock.SetSourcefile(_sourceFile);
            // -1 marks MemoryType as not yet set. The check further down uses this marker to
            // decide whether the numeric MemoryType text is applied.
            memBlock.MemoryType = (MemoryTypeID)(-1);
            string allocatedStr =  FindElementString(xmlReader, "Allocated");
            // Lower-casing lets "True", as written by Boolean.ToString, pass XmlConvert.ToBoolean.
            // That method accepts only "true", "false", "1" or "0".
            memBlock.Allocated = XmlConvert.ToBoolean(allocatedStr.ToLower(CultureInfo.InvariantCulture));
            string baseInstrAddrStr = FindElementString(xmlReader, "BaseInstrumentAddress");
            // The text is hexadecimal without a "0x" prefix. For example, "1E00" parses to 7680.
            memBlock.BaseInstrumentAddress = UInt32.Parse(baseInstrAddrStr, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            // After the previous element the reader is on the MemoryType start tag.
            // GetAttribute(0) takes the first attribute by position, whatever its name, which is
            // Name when the writer produced the file.
            if (xmlReader.Name == "MemoryType" && xmlReader.HasAttributes == true)
            {
                string memName = xmlReader.GetAttribute(0);
                memBlock.MemoryName = memName;
            }

            // If MemoryType still holds the -1 marker, the element's integer text becomes the
            // block's type. Otherwise the element is consumed and its text is ignored.
            if (memBlock.MemoryType == (MemoryTypeID)(-1))
            {
                string memTypeStr = FindElementString(xmlReader, "MemoryType");
                int memType = XmlConvert.ToInt32(memTypeStr);
                memBlock.MemoryType = (MemoryTypeID)memType;
            }
            else
            {
                // Skip the MemoryType node
                string dontCare = FindElementString(xmlReader, "MemoryType");
            }

            // When MemoryGroup has attributes, only a Name attribute is used, and the numeric text
            // is not parsed. The Read steps inside the element, and the FindNextElement call below
            // moves on to the next element. Without attributes, the integer text gives
            // MemoryGroup.
            if (xmlReader.Name == "MemoryGroup" && xmlReader.HasAttributes == true)
            {
                string name = xmlReader["Name"];
                if (name != null)
                {
                    memBlock.MemoryGroupName = name;
                }
                xmlReader.Read();
            }
            else
            {
                string memGroupStr = FindElementString(xmlReader, "MemoryGroup");
                int memGroup = XmlConvert.ToInt32(memGroupStr);
                memBlock.MemoryGroup = (MemoryGroupID)memGroup;
            }

            // Lands on the next element so the optional Description can be checked by name.
            FindNextElement(xmlReader);
            if (xmlReader.Name == "Description")
            {
                memBlock.Description = FindElementString(xmlReader, "Description");
            }

            //Handle long Value
            string lengthStr = FindElementString(xmlReader, "Length");
            // Length is decimal, unlike the hexadecimal address fields. For example, "64" gives
            // 64.
            UInt32 length = XmlConvert.ToUInt32(lengthStr);

            string parentTypeName = string.Empty;
            // The name attribute, if present, is taken by position, as for MemoryType. The integer
            // text is still parsed afterwards, so it must be a valid number even when a name is
            // given.
            if (xmlReader.Name == "ParentMemoryType" && xmlReader.HasAttributes == true)
            {
                parentTypeName = xmlReader.GetAttribute(0);
            }
            string parentTypeStr = FindElementString(xmlReader, "ParentMemoryType");
            int parentType = XmlConvert.ToInt32(parentTypeStr);
            string bitsPerWordStr = FindElementString(xmlReader, "BitsPerWord");
            // BitsPerWord and BufferLengthInWords are hexadecimal. For example, "10" gives 16 bits
            // per word.
            memBlock.BitsPerWord = (int)UInt32.Parse(bitsPerWordStr, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            string bufferLengthInWordsStr =  FindElementString(xmlReader, "BufferLengthInWords");
            memBlock.BufferLengthInWords = (int)UInt32.Parse(bufferLengthInWordsStr, NumberStyles.HexNumber, CultureInfo.InvariantCulture);

                memBlock.Length = length;

            // A non-empty parent name takes priority, and the numeric parent type is used only
            // when no name was given.
            if (!String.IsNullOrEmpty(parentTypeName))
            {
                memBlock.ParentMemoryName = parentTypeName;
            }
            else
            {
                memBlock.ParentMemoryType = (MemoryTypeID)parentType;
            }

            string isBigEndianStr = FindElementString(xmlReader, "IsBigEndian");
            memBlock.IsBigEndian = XmlConvert.ToBoolean(isBigEndianStr.ToLower(CultureInfo.InvariantCulture));
            string virtualAddrStr = FindElementString(xmlReader, "VirtualAddress");
            memBlock.VirtualAddress = UInt32.Parse(virtualAddrStr, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            // Skips any comment after VirtualAddress, so the end-tag check below sees the real
            // next node.
            xmlReader.MoveToContent();//ignore comments - Ref# 72554
            // DeviceAddress is optional. When the reader is already on </MemoryBlockDefinition>,
            // the block keeps its existing DeviceAddress.
            if (xmlReader.NodeType != XmlNodeType.EndElement)
            {
                FindNextElement(xmlReader);
            
            // DeviceAddress text is parsed as hexadecimal. For example, "44" gives 68.
            if (xmlReader.Name == "DeviceAddress")
            {
                string deviceAddrStr = FindElementString(xmlReader, "DeviceAddress");

                UInt32 deviceAddr = 0x40;   //Default DBUS-44 device 
                UInt32.TryParse(deviceAddrStr, NumberStyles.HexNumber
                    , CultureInfo.InvariantCulture, out deviceAddr);
                memBlock.DeviceAddress = deviceAddr;
            }
            }
            // Requires the reader to be on </MemoryBlockDefinition>. Any unexpected element after
            // VirtualAddress or DeviceAddress makes this throw XmlException.
            xmlReader.ReadEndElement(); //move to end of this MemoryBlockDefinition

            return memBlock;
        }

        /// <summary>
        /// Build a collection of memory blocks.
        /// </summary>
        /// <param name="xmlReader"></param>
        /// <param name="memBlocks"></param>
        [Obfuscation(Exclude = true)]
        private static MemoryBlockCollection
            BuildMemoryBlocks(XmlReader xmlReader, MemoryBlockCollection memBlocks)
        {
            // Reads the collection's Version. The collection is then filled in place, so in append
            // mode new blocks follow the ones already loaded.
            FindStartElement(xmlReader, "MemoryBlockCollection");
            memBlocks.Version = XmlConvert.ToInt32(FindElementString(xmlReader, "Version"));

            // Returns false when </MemoryBlockCollection> comes before any block. A collection
            // holding only a Version therefore adds nothing and goes straight to linking.
            if (TryFindStartElementWithinElement(xmlReader, "MemoryBlockDefinition", "MemoryBlockCollection"))
            {
                while (xmlReader.IsStartElement("MemoryBlockDefinition"))
                {
                    MemoryBlockDefinition memBlock = BuildMemoryBlock(
                        xmlReader
                        , memBlocks
                        );

                    //once the child enums have been parsed add the parent ID's to them
                    if (!MemoryTypeIDStrings.Instance.StringToEnumMap.Contains(memBlock.MemoryName)
                        && !MemoryTypeIDStrings.Instance.EnumToStringMap.Contains(memBlock.MemoryType))
                    {
                        // Registers the block's name and type in the shared MemoryTypeIDStrings
                        // maps, but only when neither the name nor the type is known yet. A block
                        // whose name or type already appears, including one registered by an
                        // earlier load, leaves both maps as they were. Later lookups by name, for
                        // critical blocks and the RAM map, depend on these entries.
                        MemoryTypeIDStrings.Instance.StringToEnumMap.Add(memBlock.MemoryName, memBlock.MemoryType);
                        MemoryTypeIDStrings.Instance.EnumToStringMap.Add(memBlock.MemoryType, memBlock.MemoryName);
                    }
                    // Blocks are added in file order. Parent links are made only after all blocks
                    // are read, so a child may appear before its parent in the file.
                    memBlocks.Add(memBlock);
                }
            }

            //Connect things up now.
            foreach (MemoryBlockDefinition memBlock in memBlocks)
            {
                // Type 0 means no parent. Each other block is attached to the block found by its
                // ParentMemoryType. The loop covers every block in the collection, including ones
                // added by earlier files.
                if (memBlock.ParentMemoryType != (MemoryTypeID)0)
                {
                    MemoryBlockDefinition parent = memBlocks.Find(memBlock.ParentMemoryType);
                    memBlock.AssignBlock(parent);
                }
            }

            // Consumes </MemoryBlockCollection> so the scan for ParameterSets starts after it.
            if (xmlReader.NodeType == XmlNodeType.EndElement)
            {
                xmlReader.ReadEndElement(); //up
            }

            return memBlocks;
        }

        [Obfuscation(Exclude = true)]
        private static ParamDefinition BuildParamDefinition(XmlReader xmlReader)
        {
            // Fields are read in a fixed order: ParameterIdentifier, Description, Channel,
            // TranslatorIdentifier, optional TranslatorType, optional TranslatorProperties,
            // BlockAddress, BlockOffset, BitMask, LeftBitShiftCount, ReadOnly, MaxValue, MinValue,
            // ScaleFactor, SignedValue, optional Dependents, Default.
            FindStartElement(xmlReader, "ParamDefinition");
            ParamDefinition paramDef = new ParamDefinition();

            FindStartElement(xmlReader, "ParameterIdentifier");

            string paramIdStr = string.Empty;
            // A name attribute on ParameterIdentifier, taken by position, becomes ParameterName.
            if (xmlReader.Name == "ParameterIdentifier" && xmlReader.HasAttributes == true)
            {
                paramIdStr = xmlReader.GetAttribute(0);
                paramDef.ParameterName = paramIdStr;
            }
            string tmpParamIdStr = FindElementString(xmlReader, "ParameterIdentifier");
            int paramIdInt = XmlConvert.ToInt32(tmpParamIdStr);

            // The numeric identifier is always parsed but is applied only when the element had no
            // name attribute. A named parameter keeps just its name.
            if (String.IsNullOrEmpty(paramIdStr))
            {
                paramDef.ParameterIdentifier = (ParamIdentifier)paramIdInt;
            }

            string descriptionStr = FindElementString(xmlReader, "Description");
            paramDef.Description = descriptionStr;
            string channelStr = FindElementString(xmlReader, "Channel");
            // Channel is an unsigned decimal, so a value such as "-1" makes XmlConvert.ToUInt32
            // throw.
            paramDef.Channel = XmlConvert.ToUInt32(channelStr);

            if (xmlReader.Name == "TranslatorIdentifier" && xmlReader.HasAttributes == true)
            {
                string tmpTranslatorIdStr = xmlReader.GetAttribute(0);
                paramDef.TranslatorName = tmpTranslatorIdStr;
            }
            // The optional attribute becomes TranslatorName, and the integer text always sets
            // TranslatorIdentifier.
            string translatorIdStr = FindElementString(xmlReader, "TranslatorIdentifier");
            int translatorIdInt = XmlConvert.ToInt32(translatorIdStr);
            paramDef.TranslatorIdentifier = (TranslatorTypeID)translatorIdInt;

            // IsStartElement moves over any whitespace or comments to the next content node before
            // checking its name, so these optional elements may simply be absent.
            if (xmlReader.IsStartElement("TranslatorType"))
            {
                paramDef.TranslatorType = FindElementString(xmlReader, "TranslatorType");
            }
            // SerializableDictionary reads the properties straight from the reader, which is
            // positioned on the TranslatorProperties start tag. The BlockAddress search afterwards
            // continues from wherever ReadXml leaves the reader.
            if (xmlReader.IsStartElement("TranslatorProperties"))
            {
                SerializableDictionary translatorPropertiesDictionary = new SerializableDictionary();
                translatorPropertiesDictionary.ReadXml(xmlReader);
                paramDef.TranslatorProperties = translatorPropertiesDictionary;
            }

            string blockAddressStr = FindElementString(xmlReader, "BlockAddress");
            // The address, offset and mask are hexadecimal. For example, a BitMask of "FF00" is
            // 65280.
            paramDef.BlockAddress = UInt32.Parse(blockAddressStr, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            string blockOffsetStr = FindElementString(xmlReader, "BlockOffset");
            paramDef.BlockOffset = UInt32.Parse(blockOffsetStr, NumberStyles.HexNumber, CultureInfo.InvariantCulture);

            string bitMask = FindElementString(xmlReader, "BitMask");
            paramDef.BitMask = UInt32.Parse(bitMask, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            string leftBitShiftCount = FindElementString(xmlReader, "LeftBitShiftCount");
            // LeftBitShiftCount is decimal. The writer marks it format="decimal".
            paramDef.LeftBitShiftCount = XmlConvert.ToUInt32(leftBitShiftCount);

            string readOnlyStr = FindElementString(xmlReader, "ReadOnly");
            paramDef.ReadOnly = XmlConvert.ToBoolean(readOnlyStr.ToLower(CultureInfo.InvariantCulture));
            string maxValueStr = FindElementString(xmlReader, "MaxValue");
            // XmlConvert parses doubles in invariant form only, so "0.5" is accepted and "0,5"
            // throws. The writer's InvariantCulture output keeps this consistent.
            paramDef.MaxValue = XmlConvert.ToDouble(maxValueStr);
            string minValueStr = FindElementString(xmlReader, "MinValue");
            paramDef.MinValue = XmlConvert.ToDouble(minValueStr);
            string scaleFactorStr = FindElementString(xmlReader, "ScaleFactor");
            paramDef.ScaleFactor = XmlConvert.ToDouble(scaleFactorStr);
            string signedValueStr = FindElementString(xmlReader, "SignedValue");
            paramDef.SignedValue = XmlConvert.ToBoolean(signedValueStr.ToLower(CultureInfo.InvariantCulture));

            // Dependents is always a non-null list, empty when the element is absent.
            // BuildXmlParamDefinition therefore writes a Dependents element for every parameter it
            // receives from this reader.
            paramDef.Dependents = new List<int>();
            if (xmlReader.IsStartElement("Dependents"))
            {
                xmlReader.ReadStartElement();
                // Each Dependent holds one integer, for example "12". ReadElementString returns
                // that text and moves past the element. An empty <Dependents/>, as written for
                // zero dependents, is consumed whole by ReadStartElement, and the loop does not
                // run.
                while (xmlReader.IsStartElement("Dependent"))
                {
                    string dependentStr = xmlReader.ReadElementString();
                    paramDef.Dependents.Add(XmlConvert.ToInt32(dependentStr));
                }
                //read the EndElement of Dependents
                if (xmlReader.NodeType == XmlNodeType.EndElement)
                {
                    xmlReader.ReadEndElement(); //up
                }
            }

            // Default is the last child. ReadEndElement then requires </ParamDefinition>, so any
            // extra trailing element throws.
            string defaultStr = FindElementString(xmlReader, "Default");
            paramDef.Default = XmlConvert.ToDouble(defaultStr);

            xmlReader.ReadEndElement(); //move to end of this ParamDefinition

            return paramDef;
        }

        [Obfuscation(Exclude = true)]
        private static ParameterCollection BuildParameterCollection(XmlReader xmlReader)
        {
            // Each ParameterCollection becomes one parameter set, stamped with the current
            // _sourceFile.
            FindStartElement(xmlReader, "ParameterCollection");
            ParameterCollection paramCollection = new ParameterCollection();
            paramCollection.SetSourceFile(_sourceFile);

            string name = string.Empty;
            // The "name" attribute, as the writer produces it, gives the set's type name. If the
            // element has attributes but no "name", the reader steps once and takes a Name
            // attribute from a ParamSetType element found there.
            if (xmlReader.Name == "ParameterCollection" && xmlReader.HasAttributes == true)
            {
                name = xmlReader.GetAttribute("name");
                if (name == null) // This code is to ignore the comment if exists. 
                {
                    xmlReader.Read();
                    if (xmlReader.Name == "ParamSetType" && xmlReader.HasAttributes == true)
                    {
                        name = xmlReader.GetAttribute("Name");
                    }
                }

                paramCollection.ParamSetTypeName = name;
            }
            string paramCollectionTypeStr = null;
            // The element name comes from the enum member's name, so it must match the element
            // name that BuildXmlParamCollection writes from ParameterCollectionPropertiesStrings.
            paramCollectionTypeStr = FindElementString(xmlReader, ParameterCollection.Properties.ParamSetType.ToString());

            // The numeric ParamSetType text is applied only when a type name is set and
            // ParamSetType still reads None. In every other case the text is read and dropped.
            if (paramCollection.ParamSetTypeName != null && paramCollection.ParamSetType == ParamSetType.None)
            {
                int paramCollectionTypeInt = XmlConvert.ToInt32(paramCollectionTypeStr);
                paramCollection.ParamSetType = (ParamSetType)paramCollectionTypeInt;
            }

            // Reads ParamDefinition children until the next node is something else, normally
            // </ParameterCollection>. A collection with no definitions is allowed.
            while (xmlReader.IsStartElement("ParamDefinition"))
            {
                ParamDefinition paramDef = BuildParamDefinition(xmlReader);
                paramCollection.Add(paramDef);
            }

            //read the EndElement of ParameterCollection
            if (xmlReader.NodeType == XmlNodeType.EndElement)
            {
                // Consumes </ParameterCollection> so BuildParamSets can test the next sibling.
                xmlReader.ReadEndElement(); //up
            }

            return paramCollection;
        }

        private static ParamMap BuildParamMap(XmlReader xmlReader, FirmwareDefinition fwdef)
        {
            // All data comes from attributes of the current ParamMap element. MemoryTypeID and
            // ParamSetType must be integers. A missing one passes null to XmlConvert.ToInt32,
            // which throws.
            ParamMap paramMap = new ParamMap();

            int mType = XmlConvert.ToInt32(xmlReader["MemoryTypeID"]);
            paramMap.MemoryType = (MemoryTypeID)mType;
            string mTypeAttr = xmlReader["MemoryTypeName"];
            // Without a MemoryTypeName attribute, a name is derived from the numeric type. The
            // block is then looked up by name when one is available.
            if (string.IsNullOrEmpty(mTypeAttr))
            {
                mTypeAttr = MemoryBlockDefinition.GetMemoryTypeName(paramMap.MemoryType);
            }
            if (!string.IsNullOrEmpty(mTypeAttr))
            {
                paramMap.MemoryName = mTypeAttr;

                paramMap.MemoryBlock = fwdef.MemoryBlocks.Find(mTypeAttr);
            }
            else
            {
                // Reached only when no name could be found or derived. The block is then found by
                // numeric type, and its name is copied from the block.
                paramMap.MemoryBlock = fwdef.MemoryBlocks.Find(paramMap.MemoryType);
                paramMap.MemoryName = paramMap.MemoryBlock.MemoryName;
            }

            int pSetType = XmlConvert.ToInt32(xmlReader["ParamSetType"]);
            paramMap.ParamSetType = (ParamSetType)pSetType;
            string pTypeAttr = xmlReader["ParamSetTypeName"];
            if (string.IsNullOrEmpty(pTypeAttr))
            {
                // Without a ParamSetTypeName attribute, the name comes from the shared
                // ParamSetTypeStrings map for the numeric type.
                pTypeAttr = (string)ParamSetTypeStrings.Instance.EnumToStringMap[paramMap.ParamSetType];
            }
            if (!string.IsNullOrEmpty(pTypeAttr))
            {
                paramMap.ParamSetName = pTypeAttr;

                paramMap.ParameterSet = fwdef.ParamSets.Find(pTypeAttr);
            }
            else
            {
                // Reached only when there is no set name. The set is then found by numeric type,
                // and its type name is copied from the found set.
                paramMap.ParameterSet = fwdef.ParamSets.Find(paramMap.ParamSetType);
                paramMap.ParamSetName = paramMap.ParameterSet.ParamSetTypeName;
            }

            return paramMap;
        }

        private static void BuildParamSets(XmlReader xmlReader, ParamSets paramSets)
        {
            // Must be called with the reader inside ParameterSets. Its first child is the Version,
            // and the collections that follow are appended to paramSets in file order.
            paramSets.Version = XmlConvert.ToInt32(FindElementString(xmlReader, "Version"));
            while (xmlReader.IsStartElement("ParameterCollection"))
            {
                ParameterCollection paramCollect = BuildParameterCollection(xmlReader);
                paramSets.Add(paramCollect);
            }
        }

        private static PlatformMap BuildPlatformMap(XmlReader xmlReader
                                                    , PlatformMap platformMap
                                                    , FirmwareDefinition fwdef
                                                    )
        {
            // Steps off the PlatformMap start tag to its first child.
            xmlReader.Read(); //jump into ParamMapCollection, ParamMap
            // Entries are read until a non-ParamMap node, normally </PlatformMap>. Skip moves past
            // each ParamMap, whose data lives only in attributes.
            while (xmlReader.IsStartElement("ParamMap"))
            {
                ParamMap paramMap = BuildParamMap(xmlReader, fwdef);
                if (paramMap != null)
                {
                    platformMap.Add(paramMap);
                }
                xmlReader.Skip();
            }
            return platformMap;
        }

        [Obfuscation(Exclude = true)]
        private static void BuildRamEepromMap(XmlReader xmlReader, Dictionary<string, string> RamEepromMap)
        {   

            // Each Entry names a RAM memory type and the EEPROM type it maps to, by the same names
            // that MemoryTypeIDStrings holds.
            FindStartElement(xmlReader, "RamToEepromMap");
            xmlReader.Read();
            while (xmlReader.IsStartElement("Entry"))
            {
                string ramType = xmlReader["RamTypeID"];
                object ramTypeNum = MemoryTypeIDStrings.Instance.StringToEnumMap[ramType];

                string eepromType = xmlReader["EEPROMTypeID"];
                object eepromTypeNum = MemoryTypeIDStrings.Instance.StringToEnumMap[eepromType];
                // The map is keyed by RAM type name. A second Entry with the same RamTypeID,
                // whether in this file or in an appended file, makes Dictionary.Add throw
                // ArgumentException.
                RamEepromMap.Add(ramType, eepromType);

                xmlReader.Skip();
                
            }
            //read the EndElement of RamEepromMap
            if (xmlReader.NodeType == XmlNodeType.EndElement)
            {
                xmlReader.ReadEndElement(); //up
                
            }
        }

        #endregion Reader Methods

        #region Writer Methods

        public bool BuildXmlPlatform(FirmwareDefinition platformDef, XmlDocument doc)
        {
            // Writes the sections in the order BuildPlatform reads them. The result lists are not
            // combined, so the method returns true whatever the section writers report.
            XmlElement firmwareElement = doc.CreateElement("FirmwareDefinition");
            firmwareElement.SetAttribute("Class", "FirmwareDefinition");

            XmlElement fwDefVersion = doc.CreateElement("Version");
            fwDefVersion.InnerText = platformDef.Version.ToString(CultureInfo.InvariantCulture);
            firmwareElement.AppendChild(fwDefVersion);

            // Each section writer appends its own element to firmwareElement, so the call order
            // here is the element order in the output.
            bool success = BuildXmlMemoryBlockCollection(platformDef.MemoryBlocks, doc, firmwareElement);
            success = BuildXmlParamSets(platformDef.ParamSets, doc, firmwareElement);

            success = BuildXmlCriticalBlockMap(
                            platformDef.CriticalMemoryBlocks
                            , doc
                            , firmwareElement
                            );

            // Ref# 72554 - Incorporate Firmware Independence
            success = BuildXmlRamEepromMap(
                            platformDef.RamEepromMap
                            , doc
                            , firmwareElement
                            );

            success = BuildXmlPlatformMap(platformDef.PlatformMap, doc, firmwareElement);

            // The translator element is written last, and only when a translator exists. On
            // reading, this is the node whose Assembly attribute BuildPlatform checks after
            // </PlatformMap>.
            XmlElement translatorNode = doc.CreateElement("TranslatorType");
            if (platformDef.ParamTranslator != null)
            {
                Type translatorClass = platformDef.ParamTranslator.GetType();
                translatorNode.InnerText = translatorClass.ToString();
                string assemblyFullName = translatorClass.Assembly.FullName.ToString();
                // Keeps the simple name from the assembly's full display name. For example,
                // "Translators, Version=…, Culture=neutral, …" becomes "Translators", and the
                // attribute is written as "Translators.dll".
                string assemblySimpleName = assemblyFullName.Substring(0, assemblyFullName.IndexOf(","));
                translatorNode.SetAttribute("Assembly", assemblySimpleName + ".dll");
                firmwareElement.AppendChild(translatorNode);
            }

            // The element becomes the document root, so doc must not already have a root element;
            // XmlDocument throws if it does.
            doc.AppendChild(firmwareElement);
            return true;
        }

        public bool BuildXmlCriticalBlockMap(List<string> CriticalBlocks
                                        , XmlDocument doc
                                        , XmlElement parent)
        {
            // success is set only on the first item that succeeds and is never reset. A failure on
            // the first name stops the loop. Once one name has been written, later failing names
            // are logged and left out. An empty list returns false but still writes an empty
            // CriticalBlocks element.
            bool success = false;
            XmlElement criticalBlockMap = doc.CreateElement("CriticalBlocks");
            criticalBlockMap.SetAttribute("Class", "CriticalBlocks");
            parent.AppendChild(criticalBlockMap);

            for (int iCriticalBlock = 0; iCriticalBlock < CriticalBlocks.Count; iCriticalBlock++)
            {
                string criticalBlockName = CriticalBlocks[iCriticalBlock];

                XmlElement criticalBlock = doc.CreateElement("CriticalBlock");
                criticalBlock.SetAttribute("Class", "CriticalBlock");
                try
                {
                    // The numeric ID comes from the shared name map that BuildMemoryBlocks fills.
                    // A name missing from that map fails the cast and lands in the catch. The
                    // reader prefers the MemoryTypeName attribute.
                    criticalBlock.SetAttribute(
                        "MemoryTypeID"
                        , ((int)MemoryTypeIDStrings.Instance.StringToEnumMap[criticalBlockName]).ToString(CultureInfo.InvariantCulture)
                        );
                    criticalBlock.SetAttribute(
                        "MemoryTypeName"
                        , criticalBlockName
                        );
                    criticalBlockMap.AppendChild(criticalBlock);
                    success = true;
                }
                catch (Exception)
                {
                    BasicLogManager.GetLogger(typeof(FirmwareDefinitionFactory)).SwallowedExceptionDebug(1, "");
                }
                if (!success)
                {
                    break;
                }
            }

            return success;
        }

        /// <summary>
        /// Builds the XML for a MemoryBlockCollection.
        /// </summary>
        /// <param name="memCollection"></param>
        /// <param name="doc"></param>
        /// <param name="parent"></param>
        /// <returns></returns>
        public bool BuildXmlMemoryBlockCollection(MemoryBlockCollection memCollection
                                        , XmlDocument doc
                                        , XmlElement parent)
        {
            // Writes the Version first and then the blocks in collection order, matching what
            // BuildMemoryBlocks expects.
            XmlElement collectElement = doc.CreateElement("MemoryBlockCollection");
            parent.AppendChild(collectElement);
            collectElement.SetAttribute("Class", "MemoryBlockCollection");

            XmlElement fwDefVersion = doc.CreateElement("Version");
            fwDefVersion.InnerText = memCollection.Version.ToString(CultureInfo.InvariantCulture);
            collectElement.AppendChild(fwDefVersion);
            for (int memBlock = 0; memBlock < memCollection.Count; memBlock++)
            {
                MemoryBlockDefinition memDef = memCollection[memBlock];
                BuildXmlMemoryBlockDefinition(
                    memDef
                    , doc
                    , collectElement
                    );
            }
            return true;
        }

        /// <summary>
        /// Builds the XML for a MemoryBlockDefinition.
        /// </summary>
        /// <param name="memDef"></param>
        /// <param name="doc"></param>
        /// <param name="parent"></param>
        /// <returns></returns>
        public bool BuildXmlMemoryBlockDefinition(MemoryBlockDefinition memDef
                                        , XmlDocument doc
                                        , XmlElement parent)
        {
            // Children are written in the order BuildMemoryBlock reads them. MemoryType and
            // ParentMemoryType carry Name as their only attribute, because the reader takes the
            // first attribute by position.
            XmlElement memElement = doc.CreateElement("MemoryBlockDefinition");
            parent.AppendChild(memElement);
            memElement.SetAttribute("name", memDef.MemoryName);
            memElement.SetAttribute("Class", "MemoryBlockDefinition");

            XmlElement newElement = doc.CreateElement("Allocated");
            // Booleans are lower-cased, for example True becomes "true", which
            // XmlConvert.ToBoolean accepts on reading.
            newElement.InnerText = memDef.Allocated.ToString().ToLower(CultureInfo.InvariantCulture);
            memElement.AppendChild(newElement);

            newElement = doc.CreateElement("BaseInstrumentAddress");
            newElement.SetAttribute("format", "hexadecimal");
            // "X" gives upper-case hexadecimal without a prefix. For example, 7680 becomes "1E00",
            // which the reader parses back with NumberStyles.HexNumber.
            newElement.InnerText = memDef.BaseInstrumentAddress.ToString("X", CultureInfo.InvariantCulture);
            memElement.AppendChild(newElement);

            newElement = doc.CreateElement("MemoryType");
            newElement.SetAttribute("Name", memDef.MemoryName);
            newElement.InnerText = memDef.MemoryID.ToString(CultureInfo.InvariantCulture);
            memElement.AppendChild(newElement);

            newElement = doc.CreateElement("MemoryGroup");
            newElement.SetAttribute("Name", memDef.MemoryGroupName);
            newElement.InnerText = memDef.MemoryGroupID.ToString(CultureInfo.InvariantCulture);
            memElement.AppendChild(newElement);

            // Description is written only when non-empty, matching the reader's optional check.
            // Description must not be null here.
            if (memDef.Description.Length > 0)
            {
                newElement = doc.CreateElement("Description");
                newElement.InnerText = memDef.Description;
                memElement.AppendChild(newElement);
            }

            newElement = doc.CreateElement("Length");
            newElement.SetAttribute("format", "decimal");
            newElement.InnerText = memDef.Length.ToString(CultureInfo.InvariantCulture);
            memElement.AppendChild(newElement);

            // The name and the numeric parent ID are both written. On reading, a non-empty name
            // takes priority over the number.
            newElement = doc.CreateElement("ParentMemoryType");
            newElement.SetAttribute("Name", memDef.ParentMemoryName);
            newElement.InnerText = memDef.ParentMemoryId.ToString(CultureInfo.InvariantCulture);
            memElement.AppendChild(newElement);

            newElement = doc.CreateElement("BitsPerWord");
            newElement.SetAttribute("format", "hexadecimal");
            newElement.InnerText = memDef.BitsPerWord.ToString("X", CultureInfo.InvariantCulture);
            memElement.AppendChild(newElement);

            newElement = doc.CreateElement("BufferLengthInWords");
            newElement.SetAttribute("format", "hexadecimal");
            newElement.InnerText = memDef.BufferLengthInWords.ToString("X", CultureInfo.InvariantCulture);
            memElement.AppendChild(newElement);

            newElement = doc.CreateElement("IsBigEndian");
            newElement.InnerText = memDef.IsBigEndian.ToString().ToLower(CultureInfo.InvariantCulture);
            memElement.AppendChild(newElement);

            newElement = doc.CreateElement("VirtualAddress");
            newElement.SetAttribute("format", "hexadecimal");
            newElement.InnerText = memDef.VirtualAddress.ToString("X", CultureInfo.InvariantCulture);
            memElement.AppendChild(newElement);

            // DeviceAddress is always written, in hexadecimal. For example, 68 becomes "44", and
            // the reader treats it as the optional last child.
            newElement = doc.CreateElement("DeviceAddress");
            newElement.SetAttribute("format", "hexadecimal");
            newElement.InnerText = memDef.DeviceAddress.ToString("X", CultureInfo.InvariantCulture);
            memElement.AppendChild(newElement);

            return true;
        }

        /// <summary>
        /// Builds XML for a Parameter Collection.
        /// </summary>
        /// <param name="paramCol"></param>
        /// <param name="doc"></param>
        /// <param name="parent"></param>
        /// <returns></returns>
        public bool BuildXmlParamCollection(ParameterCollection paramCol
                                        , XmlDocument doc
                                        , XmlElement parent)
        {
            // The "name" attribute is the one BuildParameterCollection reads first for the set's
            // type name.
            XmlElement collectElement = doc.CreateElement("ParameterCollection");
            parent.AppendChild(collectElement);
            collectElement.SetAttribute("name", paramCol.ParamSetTypeName);
            collectElement.SetAttribute("Class", "ParameterCollection");

            // The element name comes from the shared property-name map, and the ParamSetType
            // element's text is the numeric set ID.
            XmlElement declaringClass = doc.CreateElement(
                (string)ParameterCollectionPropertiesStrings.Instance.EnumToStringMap
                    [ParameterCollection.Properties.ParamSetType]
                );
            declaringClass.SetAttribute("Name", paramCol.ParamSetTypeName);

            declaringClass.InnerText = paramCol.ParamSetID.ToString(CultureInfo.InvariantCulture);
            collectElement.AppendChild(declaringClass);

            for (int pDef = 0; pDef < paramCol.Count; pDef++)
            {
                ParamDefinition paramDef = paramCol[pDef];
                BuildXmlParamDefinition(paramDef, doc, collectElement);
            }
            return true;
        }

        /// <summary>
        /// Builds the XML for a ParamDefinition.
        /// </summary>
        /// <param name="paramDef"></param>
        /// <param name="doc"></param>
        /// <param name="parent"></param>
        /// <returns></returns>
        public bool BuildXmlParamDefinition(ParamDefinition paramDef
                                        , XmlDocument doc
                                        , XmlElement parent)
        {
            // The "channel" attribute is informational only, since the reader takes Channel from
            // its child element. Child elements are written in the order BuildParamDefinition
            // reads them.
            XmlElement defElement = doc.CreateElement("ParamDefinition");
            parent.AppendChild(defElement);
            defElement.SetAttribute("name", paramDef.ParameterName);
            defElement.SetAttribute("channel", paramDef.Channel.ToString(CultureInfo.InvariantCulture));
            defElement.SetAttribute("Class", "ParamDefinition");

            // Every child element name is looked up in ParamDefinitionPropertiesStrings. Each name
            // must equal the literal the reader searches for, such as "BlockAddress".
            XmlElement newElement = doc.CreateElement(
                (string)ParamDefinitionPropertiesStrings.Instance.EnumToStringMap
                    [ParamDefinition.Properties.ParameterIdentifier]
                );
            newElement.SetAttribute("Name", paramDef.ParameterName);
            newElement.InnerText = paramDef.ParameterId.ToString(CultureInfo.InvariantCulture);
            defElement.AppendChild(newElement);

            newElement = doc.CreateElement(
                (string)ParamDefinitionPropertiesStrings.Instance.EnumToStringMap
                    [ParamDefinition.Properties.Description]
                );
            newElement.InnerText = paramDef.Description;
            defElement.AppendChild(newElement);

            newElement = doc.CreateElement(
                (string)ParamDefinitionPropertiesStrings.Instance.EnumToStringMap
                    [ParamDefinition.Properties.Channel]
                );
            newElement.InnerText = paramDef.Channel.ToString(CultureInfo.InvariantCulture);
            defElement.AppendChild(newElement);

            newElement = doc.CreateElement(
                    (string)ParamDefinitionPropertiesStrings.Instance.EnumToStringMap
                        [ParamDefinition.Properties.TranslatorIdentifier]
                    );

            // Name is the enum member name, or the number for an undefined value. The reader
            // stores it in TranslatorName, and the integer text restores TranslatorIdentifier.
            newElement.SetAttribute("Name", paramDef.TranslatorIdentifier.ToString());
            newElement.InnerText = ((int)paramDef.TranslatorIdentifier).ToString(CultureInfo.InvariantCulture);
            defElement.AppendChild(newElement);

            //Only write if we have data
            if(paramDef.TranslatorType != null)
            {
                newElement = doc.CreateElement(
                                        (string)ParamDefinitionPropertiesStrings.Instance.EnumToStringMap
                                            [ParamDefinition.Properties.TranslatorType]
                                                      );
                newElement.InnerText = paramDef.TranslatorType;
                defElement.AppendChild(newElement);
            }
            if (paramDef.TranslatorProperties != null)
            {
                newElement = doc.CreateElement(
                    (string)ParamDefinitionPropertiesStrings.Instance.EnumToStringMap
                        [ParamDefinition.Properties.TranslatorProperties]
                    );
                // The dictionary is serialized to a fragment string and inserted as InnerXml. This
                // nests its XML inside TranslatorProperties without an XML declaration.
                SerializableDictionary serializableDictionary = new SerializableDictionary(paramDef.TranslatorProperties);
                StringBuilder sb = new StringBuilder();
                XmlWriterSettings settings = new XmlWriterSettings();
                settings.OmitXmlDeclaration = true;
                settings.ConformanceLevel = ConformanceLevel.Fragment;
                using (XmlWriter xw = XmlWriter.Create(sb, settings))
                {
                    serializableDictionary.WriteXml(xw);
                }
                newElement.InnerXml = sb.ToString();
                defElement.AppendChild(newElement);
            }

            newElement = doc.CreateElement(
                    (string)ParamDefinitionPropertiesStrings.Instance.EnumToStringMap
                        [ParamDefinition.Properties.BlockAddress]
                    );
            newElement.SetAttribute("format", "hexadecimal");
            // Address, offset and mask use the same prefix-less hexadecimal form that the reader's
            // HexNumber parsing expects.
            newElement.InnerText = paramDef.BlockAddress.ToString("X", CultureInfo.InvariantCulture);
            defElement.AppendChild(newElement);

            newElement = doc.CreateElement(
                    (string)ParamDefinitionPropertiesStrings.Instance.EnumToStringMap
                        [ParamDefinition.Properties.BlockOffset]
                    );
            newElement.SetAttribute("format", "hexadecimal");
            newElement.InnerText = paramDef.BlockOffset.ToString("X", CultureInfo.InvariantCulture);
            defElement.AppendChild(newElement);

            newElement = doc.CreateElement(
                    (string)ParamDefinitionPropertiesStrings.Instance.EnumToStringMap
                        [ParamDefinition.Properties.BitMask]
                    );
            newElement.SetAttribute("format", "hexadecimal");
            newElement.InnerText = paramDef.BitMask.ToString("X", CultureInfo.InvariantCulture);
            defElement.AppendChild(newElement);

            newElement = doc.CreateElement(
                    (string)ParamDefinitionPropertiesStrings.Instance.EnumToStringMap
                        [ParamDefinition.Properties.LeftBitShiftCount]
                    );
            newElement.SetAttribute("format", "decimal");
            newElement.InnerText = paramDef.LeftBitShiftCount.ToString(CultureInfo.InvariantCulture);
            defElement.AppendChild(newElement);

            newElement = doc.CreateElement(
                    (string)ParamDefinitionPropertiesStrings.Instance.EnumToStringMap
                        [ParamDefinition.Properties.ReadOnly]
                    );
            newElement.InnerText = paramDef.ReadOnly.ToString().ToLower(CultureInfo.InvariantCulture);
            defElement.AppendChild(newElement);

            newElement = doc.CreateElement(
                    (string)ParamDefinitionPropertiesStrings.Instance.EnumToStringMap
                        [ParamDefinition.Properties.MaxValue]
                    );
            newElement.SetAttribute("format", "decimal");
            newElement.InnerText = paramDef.MaxValue.ToString(CultureInfo.InvariantCulture);
            defElement.AppendChild(newElement);

            newElement = doc.CreateElement(
                    (string)ParamDefinitionPropertiesStrings.Instance.EnumToStringMap
                        [ParamDefinition.Properties.MinValue]
                    );
            newElement.SetAttribute("format", "decimal");
            newElement.InnerText = paramDef.MinValue.ToString(CultureInfo.InvariantCulture);
            defElement.AppendChild(newElement);

            newElement = doc.CreateElement(
                    (string)ParamDefinitionPropertiesStrings.Instance.EnumToStringMap
                        [ParamDefinition.Properties.ScaleFactor]
                    );
            newElement.SetAttribute("format", "decimal");
            newElement.InnerText = paramDef.ScaleFactor.ToString(CultureInfo.InvariantCulture);
            defElement.AppendChild(newElement);

            newElement = doc.CreateElement(
                    (string)ParamDefinitionPropertiesStrings.Instance.EnumToStringMap
                        [ParamDefinition.Properties.SignedValue]
                    );
            newElement.InnerText = paramDef.SignedValue.ToString().ToLower(CultureInfo.InvariantCulture);
            defElement.AppendChild(newElement);

            // If there's no dependents list, don't write out the tag
            if (paramDef.Dependents != null)
            {
                // Count is informational. The reader ignores it and counts the Dependent children
                // instead, so an empty list produces a Dependents element with Count="0" and no
                // children.
                newElement = doc.CreateElement(
                    (string)ParamDefinitionPropertiesStrings.Instance.EnumToStringMap
                        [ParamDefinition.Properties.Dependents]
                    );
                newElement.SetAttribute(
                    "Count"
                    , paramDef.DependentCount.ToString(CultureInfo.InvariantCulture)
                    );
                defElement.AppendChild(newElement);
                for (int depCount = 0; depCount < paramDef.DependentCount; depCount++)
                {
                    XmlElement dependent = doc.CreateElement("Dependent");
                    dependent.InnerText = paramDef.Dependents[depCount].ToString(CultureInfo.InvariantCulture);
                    newElement.AppendChild(dependent);
                }
            }

            newElement = doc.CreateElement(
                    (string)ParamDefinitionPropertiesStrings.Instance.EnumToStringMap
                        [ParamDefinition.Properties.Default]
                    );
            newElement.SetAttribute("format", "decimal");
            newElement.InnerText = paramDef.Default.ToString(CultureInfo.InvariantCulture);
            defElement.AppendChild(newElement);

            return true;
        }

        public bool BuildXmlParamMap(ParamMap paramMap
                                        , XmlDocument doc
                                        , XmlElement parent)
        {
            // Returns false and writes nothing for a map whose attributes throw while being set.
            // The element is appended only after all four attributes are in place.
            bool success = false;
            XmlElement map = doc.CreateElement("ParamMap");
            map.SetAttribute("Class", "ParamMap");
            try
            {
                // IDs are written as unsigned numbers, and BuildParamMap parses them back with
                // XmlConvert.ToInt32. Only values from 0 up to Int32.MaxValue read back
                // successfully.
                map.SetAttribute("MemoryTypeID", ((uint)paramMap.MemoryType).ToString(CultureInfo.InvariantCulture));
                map.SetAttribute("MemoryTypeName", paramMap.MemoryName);
                map.SetAttribute("ParamSetType", ((uint)paramMap.ParamSetType).ToString(CultureInfo.InvariantCulture));
                map.SetAttribute("ParamSetTypeName", paramMap.ParamSetName);
                parent.AppendChild(map);
                success = true;
            }
            catch (Exception)
            {
                BasicLogManager.GetLogger(typeof(FirmwareDefinitionFactory)).SwallowedExceptionDebug(1, "");
            }

            return success;
        }

        public bool BuildXmlParamSets(ParamSets paramSets
                                        , XmlDocument doc
                                        , XmlElement parent
                                        )
        {
            // Writes Version followed by one ParameterCollection per set in list order. This is
            // the layout BuildParamSets reads once BuildPlatform has found ParameterSets.
            XmlElement collectElement = doc.CreateElement("ParameterSets");
            parent.AppendChild(collectElement);

            collectElement.SetAttribute("Class", "ParamSets");

            XmlElement fwDefVersion = doc.CreateElement("Version");
            fwDefVersion.InnerText = paramSets.Version.ToString(CultureInfo.InvariantCulture);
            collectElement.AppendChild(fwDefVersion);

            for (int pSet = 0; pSet < paramSets.Count; pSet++)
            {
                ParameterCollection paramCol = paramSets[pSet];
                BuildXmlParamCollection(
                    paramCol
                    , doc
                    , collectElement
                    );
            }
            return true;
        }

        public bool BuildXmlPlatformMap(PlatformMap platformMap
                                        , XmlDocument doc
                                        , XmlElement parent)
        {
            // success is reassigned on every entry, so any failing map stops the loop and the
            // method returns false. An empty map also returns false but still writes an empty
            // PlatformMap element.
            bool success = false;
            XmlElement collectElement = doc.CreateElement("PlatformMap");
            collectElement.SetAttribute("Class", "PlatformMap");
            parent.AppendChild(collectElement);
            for (int mapItem = 0; mapItem < platformMap.Count; mapItem++)
            {
                ParamMap map = platformMap[mapItem];
                success = BuildXmlParamMap(
                    map
                    , doc
                    , collectElement
                    );
                if (!success)
                {
                    break;
                }
            }
            return success;
        }

        public bool BuildXmlRamEepromMap(Dictionary<string, string> RamEepromMap
                                        , XmlDocument doc
                                        , XmlElement parent)
        {
            // As in the critical-block writer, success is never reset after the first written
            // entry. Only a failure on the first key stops the loop. Later failures are logged and
            // the entry is left out. An empty map returns false.
            bool success = false;
            XmlElement collectElement = doc.CreateElement("RamToEepromMap");
            collectElement.SetAttribute("Class", "RamToEepromMap");
            parent.AppendChild(collectElement);
            foreach (string mapItem in RamEepromMap.Keys)
            {
                XmlElement map = doc.CreateElement("Entry");
                map.SetAttribute("Class", "Entry");
                try
                {
                    map.SetAttribute("RamTypeID", mapItem);
                    // The numeric attributes are extra output. BuildRamEepromMap reads back only
                    // the RamTypeID and EEPROMTypeID names.
                    map.SetAttribute("RamTypeNumber", ((int)MemoryTypeIDStrings.Instance.StringToEnumMap[mapItem]).ToString(CultureInfo.InvariantCulture));
                    map.SetAttribute("EEPROMTypeID", RamEepromMap[mapItem]);
                    map.SetAttribute("EEPROMTypeNumber", ((int)MemoryTypeIDStrings.Instance.StringToEnumMap[RamEepromMap[mapItem]]).ToString(CultureInfo.InvariantCulture));
                    collectElement.AppendChild(map);
                    success = true;
                }
                catch (Exception)
                {
                    BasicLogManager.GetLogger(typeof(FirmwareDefinition)).SwallowedExceptionDebug(1, "");
                }
                if (!success)
                {
                    break;
                }

            }
            return success;
        }


        public FirmwareDefinition CreateBasePlatform()
        {
            // Builds a minimal definition in memory without reading any file. Its parameter set
            // holds a single read-only sample-frequency parameter.
            FirmwareDefinition platformDef = new FirmwareDefinition();
            IParameterTranslator tranlatorObj = new ParamTranslator();

            ParamSets paramSets = new ParamSets();

            MemoryBlockCollection memBlocks = new MemoryBlockCollection();

            // The first block is added to the collection and becomes memBlocks[0], which the next
            // block is attached to through AssignBlock.
            MemoryBlockDefinition memBlockDef = new MemoryBlockDefinition(
                0x4000, 16, false);
            memBlocks.Add(memBlockDef);

            memBlockDef.BaseInstrumentAddress = 0;
            memBlockDef.MemoryGroup = MemoryGroupID.ScratchPad;
            memBlockDef.MemoryType = MemoryTypeID.FrontEnd;
            memBlockDef.ParentMemoryType = MemoryTypeID.BaseAddress;
            memBlockDef.VirtualAddress = 0;

            memBlockDef = new MemoryBlockDefinition();
            memBlockDef.AssignBlock(memBlocks[0]);
            memBlockDef.MemoryGroup = MemoryGroupID.ScratchPad;
            memBlockDef.MemoryType = MemoryTypeID.SampleFrequency;
            memBlockDef.BaseInstrumentAddress = 0x1E00;
            memBlockDef.BitsPerWord = 16;
            memBlockDef.IsBigEndian = false;
            memBlockDef.Length = 0x40;
            memBlockDef.ParentMemoryType = MemoryTypeID.FrontEnd;
            memBlockDef.VirtualAddress = 0x1E00;

            platformDef.MemoryBlocks = memBlocks;

            ParameterCollection sampCollect = new ParameterCollection();
            sampCollect.ParamSetType = ParamSetType.Nominal;

            // The parameter defaults to 16000 within a range of 8000 to 32000. It uses a scale
            // factor of 1 and the Direct translator.
            ParamDefinition sampFreq = new ParamDefinition();
            sampFreq.BitMask = 0;
            sampFreq.BlockAddress = 0;
            sampFreq.BlockOffset = 0;
            sampFreq.Channel = 0;
            sampFreq.Default = 16000.0;
            sampFreq.Description = "Sample Frequency";
            sampFreq.LeftBitShiftCount = 0;
            sampFreq.MaxValue = 32000.0;
            sampFreq.MinValue = 8000.0;
            sampFreq.ParameterIdentifier = ParamIdentifier.SampleFrequency;
            sampFreq.ParameterName = "SampleFrequency";
            sampFreq.ReadOnly = true;
            sampFreq.ScaleFactor = 1.0;
            sampFreq.SignedValue = false;
            sampFreq.TranslatorIdentifier = TranslatorTypeID.Direct;
            sampFreq.TranslatorName = "Direct";

            sampCollect.Add(sampFreq);

            paramSets.Add(sampCollect);

            platformDef.ParamSets = paramSets;

            // The platform map is left empty, so no parameter set is tied to a memory block in
            // this definition.
            PlatformMap platformMap = new PlatformMap();
            ParamMap paramMap = new ParamMap();

            platformDef.PlatformMap = platformMap;
            platformDef.ParamTranslator = tranlatorObj;

            return platformDef;
        }

        public FirmwareDefinition CreateFirmwareDefinition(ConsumerApplicationType applicationType, FirmwareConfigFileEntry configFileEntry)
        {
            XmlTextReader xmlTextReader = null;
            FirmwareDefinition platformDef = null;
            try
            {
                // The config entry supplies the main definition file name, which is resolved to a
                // full path. OpenFirmwareDefinitionFile then chooses the plain or .enc file.
                string parameterDefinitionPath = FirmwareConfigLoader.GetFWDefFile(configFileEntry.ParameterDefinitionFile);
                xmlTextReader = OpenFirmwareDefinitionFile(parameterDefinitionPath);
                xmlTextReader.WhitespaceHandling = WhitespaceHandling.Significant;
                xmlTextReader.MoveToContent();
                // Parses into a new definition, with file metadata taken from the resolved path.
                platformDef = BuildPlatform(xmlTextReader, null, parameterDefinitionPath);
                if (platformDef != null)
                {
                    // The translator from the parameter translator factory replaces any translator
                    // that BuildPlatform loaded from the file's TranslatorType element.
                    platformDef.ParamTranslator = ParameterTranslatorFactory.CreateParameterTranslator(configFileEntry);
                    platformDef.Description = configFileEntry.Description;

                    platformDef.FirmwareConfig = configFileEntry; 
                    platformDef.ConfigFileEntry = configFileEntry; 

                    //Initialize Max Stable Gain Calculation
                    platformDef.MaxStableGainCalculations
                        = MaxStableGainCalculationFactory.CreateMaxStableGainCalculation(configFileEntry);

                    //Initialize Firmware Filename
                    platformDef.FirmwareFilename = configFileEntry.FirmwareFilename;

                    //Initialize Firmware Definition Extension
                    platformDef.FirmwareDefinitionExtension = configFileEntry.FirmwareDefinitionExtension;

                    //Initialize Subjective Space firmware extension
                    platformDef.SubjectiveSpaceFirmwareDefinitionExtension = configFileEntry.SubjectiveSpaceFirmwareDefinition;

                    // Initialize REM Data Manager
                    IREMDataManager remDataManager = REMDataManagerFactory.CreateREMDataManager(configFileEntry);
                    platformDef.SetREMDataManager(remDataManager);

                    // Initialize Advanced REM Data Manager
                    IAdvancedREMDataManager advancedREMDataManager = AdvancedREMDataManagerFactory.CreateREMDataManager(configFileEntry);
                    platformDef.SetAdvancedREMDataManager(advancedREMDataManager);

                    // Runs after the REM managers are set, so that SetToDefault on each map entry
                    // works on a fully configured definition.
                    InitFirmwareDefinition(platformDef);
                    // A definition for ConsumerApplicationType.None never syncs with memory. Any
                    // other type keeps its current SyncWithMemory value unless the app setting
                    // below overrides it.
                    if (applicationType == ConsumerApplicationType.None)
                    {
                        platformDef.SyncWithMemory = false;
                    }
                    else
                    {
                        // Optionally set the configuration to sync or not sync, based upon the application setting values specified, if any.
                        const string syncSetting = "FwDefSyncWithMemory";
                        string valueSyncSetting = ConfigurationManager.AppSettings[syncSetting];
                        bool result;

                        // bool.TryParse accepts "true" or "false" in any case. A missing or
                        // unparsable value leaves SyncWithMemory as it was.
                        if (!string.IsNullOrEmpty(valueSyncSetting) && bool.TryParse(valueSyncSetting, out result))
                            platformDef.SyncWithMemory = result;
                    }
                    // Calls GetSettingCollection once for each map entry's memory name, in
                    // platform map order.
                    foreach (ParamMap paramMap in platformDef.PlatformMap)
                    {
                        IParameterSettings settings = platformDef.GetSettingCollection(paramMap.MemoryName);
                    }
                }
            }
            finally
            {
                // The reader is closed without first being read to its end, unlike the path-based
                // AppendToFirmwareDefinition. Exceptions from parsing still propagate to the
                // caller.
                if (xmlTextReader != null)
                {
                    xmlTextReader.Close();
                }
            }
            return platformDef;
        }

        public void InitFirmwareDefinition(FirmwareDefinition firmwareDefinition)
        {
            // Data-changed events are suspended while defaults are applied. The finally block
            // resumes them even if a map entry throws something other than NullReferenceException.
            firmwareDefinition.SuspendMemoryBlockDataChangedEvent();
            try
            {
                foreach (ParamMap paramMap in firmwareDefinition.PlatformMap)
                {
                    // Entries already marked Initialized are skipped, so repeated calls set
                    // defaults only on entries that were not ready before.
                    if (!paramMap.Initialized)
                    {
                        try
                        {
                            // Lookups here are by numeric type and replace the name-based
                            // references that LinkPlatformMap set. An entry is initialized only
                            // when both the block and the set are found.
                            paramMap.MemoryBlock = firmwareDefinition.MemoryBlocks.Find(paramMap.MemoryType);
                            paramMap.ParameterSet = firmwareDefinition.ParamSets.Find(paramMap.ParamSetType);
                            if (paramMap.MemoryBlock != null && paramMap.ParameterSet != null)
                            {
                                paramMap.MemoryName = paramMap.MemoryBlock.MemoryName;
                                paramMap.ParamSetName = paramMap.ParameterSet.ParamSetTypeName;
                                // Applies the parameter defaults to this entry and marks it done,
                                // so it is not reset on a later call.
                                firmwareDefinition.SetToDefault(paramMap);
                                paramMap.Initialized = true;
                            }
                        }
                        catch (NullReferenceException)
                        {
                            // A NullReferenceException leaves this entry uninitialized, so a later
                            // call tries it again. The loop then moves on to the next entry.
                            BasicLogManager.GetLogger(typeof(FirmwareDefinitionFactory)).SwallowedExceptionDebug(1, "");
                        }
                    }
                }
            }
            finally
            {
                firmwareDefinition.ResumeMemoryBlockDataChangedEvent();
            }
        }
        #endregion Writer Methods

        #region Xml Helper Methods

        private static void FindNextElement(XmlReader reader)
        {
            // Checks the current node before reading, so when the reader is already on an element
            // it does not move. Reaching the end of input without finding an element throws an
            // XmlException with no message.
            do
            {
                XmlNodeType currentnode = reader.NodeType;
                if (currentnode == XmlNodeType.Element)
                {
                    return;
                }
            } while (reader.Read());
            throw new System.Xml.XmlException();
        }

        private static void FindStartElement(XmlReader reader, string node)
        {
            // Passes over every non-matching element, including whole unexpected sections, until
            // an element with this exact name appears. A missing section therefore fails only at
            // end of input, with a bare XmlException.
            do
            {
                XmlNodeType currentnode = reader.NodeType;
                if (currentnode == XmlNodeType.Element)
                {
                    // check to see if this is what we are looking for
                    if (reader.Name == node)
                    {
                        return;
                    }
                }
            } while (reader.Read());
            throw new System.Xml.XmlException();
        }
        private static bool TryFindStartElementWithinElement(
              XmlReader reader, string node, string parentNode)
        {
            // Like FindStartElement, but it gives up with false on the parent's end tag. For
            // example, it stops at </MemoryBlockCollection> when no MemoryBlockDefinition follows
            // the Version. It also returns false at end of input.
            do
            {
                switch (reader.NodeType)
                {

                    case XmlNodeType.Element:
                        // check to see if this is what we are looking for
                        if (reader.Name == node)
                        {
                            return true;
                        }
                        break;

                    // Matches any end tag with the parent's name. An element nested inside this
                    // one that shares the parent's name would also stop the search.
                    case XmlNodeType.EndElement:
                        if (reader.Name == parentNode)
                        {
                            return false;
                        }
                        break;
                }
            } while (reader.Read());
            return false;
        }

        /// <summary>
        /// Find the beginning of the element <paramref name="elementName"/>.
        /// (the end of the element <paramref name="elementName"/> will be skipped)
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="elementName"></param>
        /// <returns></returns>
        private static string FindElementString(XmlReader reader, string elementName)
        {
            // Returns the text of the next element with this name and leaves the reader on the
            // node after its end tag. For example, <Length format="decimal">64</Length> returns
            // "64", with the reader on the ParentMemoryType start tag. A missing element throws
            // XmlException at end of input.
            do
            {
                XmlNodeType currentnode = reader.NodeType;
                if (currentnode == XmlNodeType.Element)
                {
                    // check to see if this is what we are looking for
                    if (reader.Name == elementName)
                    {
                        //We want to remove white space from XML files for readability, so grab the text nodes value
                        string elementText = reader.ReadString();
                        //Move to the end element
                        reader.Read();
                        return elementText;
                    }
                }
            } while (reader.Read());
            throw new System.Xml.XmlException();
        }

        private static string FindAttributeString(XmlReader reader, string attributeName)
        {
            // Stops at the first element that has any attributes, whether or not attributeName is
            // among them.
            do
            {
                XmlNodeType currentnode = reader.NodeType;
                if (currentnode == XmlNodeType.Element
                    && reader.HasAttributes == true)
                {
                    reader.MoveToAttribute(attributeName);
                    string attributeValue = reader.ReadString();//contentString
                    reader.Read();//move to content node
                    return attributeValue;
                }
            } while (reader.Read());
            throw new System.Xml.XmlException();
        }

        #endregion Xml Helper Methods

        /// <summary>
        /// Add relative file metadata about parameter definitions and 
        /// all wrtieable elements for this instance of Firmware Definition.
        /// </summary>
        /// <param name="platformDef">Instance of Firmware Definition to 
        /// attach file metadata to.</param>
        /// <param name="filePath">Path to the file to generate metadata from.</param>
        private static void AddFileMetadataToFirmwareDefinition(
            FirmwareDefinition platformDef
            , string filePath)
        {
            //the in memory relative Id is always 0 (base)
            int relativeFileId = 0;

            //create our object
            string fileName = Path.GetFileName(filePath);
            // Records the bare file name and the directory separately. For example,
            // "defs\base.fwdef" gives FileName "base.fwdef" and FilePath "defs". BuildPlatform
            // later finds the entry by that FileName.
            FirmwareDefinitionFile fileInfo = new FirmwareDefinitionFile(
                fileName
                , relativeFileId);
            fileInfo.FilePath = Path.GetDirectoryName(filePath);
            //add the file metadata to the collection
            platformDef.AddFileMetadata(fileInfo);
        }

        private static void LinkPlatformMap(FirmwareDefinition fwdef)
        {
            // Re-resolves every map entry by name against the definition's current collections. In
            // append mode this includes entries from earlier files, so they all point at the
            // merged sets and blocks.
            if (fwdef.PlatformMap != null)
            {
                foreach (ParamMap parammap in fwdef.PlatformMap)
                {
                    parammap.ParameterSet = fwdef.ParamSets.Find(parammap.ParamSetName);
                    parammap.MemoryBlock = fwdef.MemoryBlocks.Find(parammap.MemoryName);
                }
            }
        }

    } //class FirmwareDefinitionFactory
}
