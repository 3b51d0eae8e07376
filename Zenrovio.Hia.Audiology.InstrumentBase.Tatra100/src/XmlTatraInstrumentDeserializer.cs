/*
 * Loads a saved hearing-instrument XML string once into an XmlDocument and gives one method per
 * saved section, so the caller can restore the instrument piece by piece. Most methods find the
 * first element with a fixed tag name anywhere in the document, take its InnerXml and hand it to
 * the engineering instrument's DeserializeParameters. A few hand their section to a dedicated
 * target instead: fitting MDA, model, data log, reminder date, linked memories and self-learning.
 * Both instance targets are the same TatraInstrument object, seen once as itself and once cast to
 * EngineeringInstrument. The Bluetooth memory restore depends on CM3RAM being applied before the
 * matching WirelessInformation section is chosen. Static helpers split serializations into
 * parameter dictionaries and report which parameter IDs differ between two memory-block
 * serializations.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Instrument;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Engineering.Firmware;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tatra100
{
    public partial class XmlTatraInstrumentDeserializer : ITatraInstrumentDeserializer
    {
        /// <summary>
        /// Receives audiology-level state such as the fitting MDA, model, data log, reminder date,
        /// linked memories and self-learning states.
        /// </summary>
        private readonly TatraInstrument m_tatraInstrument;
        /// <summary>
        /// Holds the same object as m_tatraInstrument after a cast, so parameter sections and
        /// audiology state both land on one instrument.
        /// </summary>
        private readonly EngineeringInstrument m_engineeringInstrument;
        /// <summary>
        /// Kept as a raw string because the fitting and identity MDA are read from it by the
        /// builder, not from m_xmlDocument.
        /// </summary>
        private readonly string m_serializedData;
        /// <summary>
        /// Parsed once in the constructor; every instance lookup below searches this document.
        /// </summary>
        private readonly XmlDocument m_xmlDocument;
        /// <summary>
        /// Only DeserializeBluetoothMemoryBlocks uses this, to decide on and map the active CM3
        /// memory index.
        /// </summary>
        private readonly SerializationHelper _serializationHelper;

        /// <summary>
        /// Parsing is eager, so malformed XML makes LoadXml throw an XmlException from the
        /// constructor, before any section method can run.
        /// </summary>
        public XmlTatraInstrumentDeserializer(TatraInstrument tatraInstrument,
            SerializationHelper serializationHelper, string serializedData)
        {
            m_tatraInstrument = tatraInstrument;
            _serializationHelper = serializationHelper;
            // This cast throws InvalidCastException unless the given TatraInstrument is also an
            // EngineeringInstrument.
            m_engineeringInstrument = (EngineeringInstrument)tatraInstrument;
            m_serializedData = serializedData;

            m_xmlDocument = new XmlDocument();
            m_xmlDocument.LoadXml(serializedData);
        }

        #region Section 0

        /// <summary>
        /// Reads the fitting MDA through a node reader that the builder extracts from the raw
        /// string, not from m_xmlDocument.
        /// </summary>
        public void DeserializeFittingMDA()
        {
            XmlNodeReader xmlNodeReader = TatraInstrumentBuilder.ExtractNodeReaderForFittingMDA(m_serializedData);
            // Don't clear deserialized info because there is other bits that belong to the fitting MDA that are not needed in the audiology instrument
            m_tatraInstrument.FittingMDA.DeserializeIntoForUndo(xmlNodeReader);
            // This will sync the vent and acoustic plumbing item without causing problems to background levels that may be upside down at this point
            m_tatraInstrument.Model.SetModelingVentAndAcousticPlumbingItemFromMDAWithoutLevelUpdates(false);
        }

        /// <summary>
        /// Throws InvalidCastException if the instrument's builder is not a TatraInstrumentBuilder
        /// or if the result does not implement IAudiologyIdentityMdaV1.
        /// </summary>
        public IAudiologyIdentityMdaV1 DeserializeIdentityMDA()
        {
            return (IAudiologyIdentityMdaV1)((TatraInstrumentBuilder) m_tatraInstrument.InstrumentBuilder).DeserializeIdentityMDA(m_serializedData);
        }

        /// <summary>
        /// Unlike the parameter sections, the firmware version goes through the static
        /// HIAInstrument helper instead of DeserializeParameters.
        /// </summary>
        public void DeserializeFirmwareVersion()
        {
            // GetElementsByTagName searches at any depth, so only the first match in document
            // order is used and any later element with the same name is ignored.
            XmlNodeList nodeList = m_xmlDocument.GetElementsByTagName("SectionFirmwareVersion");

            if (nodeList.Count > 0)
            {
                // InnerXml is the markup inside the element without its own tags; that inner
                // markup is what the target parses.
                string data = ((XmlElement)nodeList[0]).InnerXml;
                HIAInstrument.DeserializeAlgorithmVersionInto(m_engineeringInstrument, data);
            }
        }

        #endregion

        // Mic and Receiver Calibration extension info
        public void DeserializeMicAndRecvrCalibExtensionData()
        {
            // Same pattern as the other parameter sections: an absent element leaves the
            // instrument's current values unchanged.
            XmlNodeList nodeList = m_xmlDocument.GetElementsByTagName("MicAndRecvrCalibExtensionData");

            if (nodeList.Count > 0)
            {
                string data = ((XmlElement)nodeList[0]).InnerXml;
                m_engineeringInstrument.DeserializeParameters(data, false, null);
            }
        }

        #region Firmware Features

        /// <summary>
        /// Feature version parameters are restored like any other parameter block; no version check
        /// is made here.
        /// </summary>
        public void DeserializeFirmwareFeatureVersions()
        {
            XmlNodeList nodeList = m_xmlDocument.GetElementsByTagName("FirmwareFeatureVersions");

            if (nodeList.Count > 0)
            {
                string data = ((XmlElement)nodeList[0]).InnerXml;
                m_engineeringInstrument.DeserializeParameters(data, false, null );
            }
        }

        /// <summary>
        /// The saved element is named WIC_Configuration, not after the method.
        /// </summary>
        public void DeserializeSurfWirelessConfiguration()
        {
            XmlNodeList nodeList = m_xmlDocument.GetElementsByTagName("WIC_Configuration");

            if (nodeList.Count > 0)
            {
                string data = ((XmlElement)nodeList[0]).InnerXml;
                m_engineeringInstrument.DeserializeParameters(data, false, null);
            }
        }

        /// <summary>
        /// Restores the auto-acclimatization log block when present.
        /// </summary>
        public void DeserializeAutoAcclimatizationLog()
        {
            XmlNodeList nodeList = m_xmlDocument.GetElementsByTagName("AutoAcclimatizationLog");

            if (nodeList.Count > 0)
            {
                string data = ((XmlElement)nodeList[0]).InnerXml;
                m_engineeringInstrument.DeserializeParameters(data, false, null);
            }
        }

        /// <summary>
        /// Restores the OCL max threshold block when present.
        /// </summary>
        public void DeserializeOCLMaxThreshold()
        {
            XmlNodeList nodeList = m_xmlDocument.GetElementsByTagName("OCLMaxThreshold");
            if (nodeList.Count > 0)
            {
                string data = ((XmlElement)nodeList[0]).InnerXml;
                m_engineeringInstrument.DeserializeParameters(data, false, null);
            }
        }

        #endregion Firmware Features

        /// <summary>
        /// Each child of the first Indicators element is treated as its own parameter block and
        /// passed on separately, in document order.
        /// </summary>
        public void DeserializeIndicatorBlocks()
        {
            XmlNodeList nodeList = m_xmlDocument.GetElementsByTagName("Indicators");
            if (nodeList.Count > 0)
            {
                foreach (XmlNode node in ((XmlElement)nodeList[0]).ChildNodes)
                {
                    // Children are expected to be elements: a comment or text node directly under
                    // Indicators fails this cast with InvalidCastException.
                    string data = ((XmlElement)node).InnerXml;
                    m_engineeringInstrument.DeserializeParameters(data, false, null);
                }
            }
        }

        // Block of Bluetooth and Accessory Global Settings
        public void DeserializeBluetoothAccessoryMemoryBlocks()
        {
            // Five Bluetooth and accessory blocks are restored in this order, each only if its
            // section exists.
            IEnumerable<MemoryTypeID> bluetoothAccessoryBlocks = new[]
            {
                MemoryTypeID.Bluetooth_DFU,
                MemoryTypeID.Bluetooth_Firmware,
                MemoryTypeID.Bluetooth_NFMI,
                MemoryTypeID.Bluetooth_Remote_3P,
                MemoryTypeID.Bluetooth_Remote_MPower
            };

            foreach (MemoryTypeID memoryBlock in bluetoothAccessoryBlocks)
            {
                string boundingElement = memoryBlock.ToString();
                // The substring starts at the last underscore and keeps it, so Bluetooth_DFU
                // searches for the tag "_DFU" and Bluetooth_Remote_3P for "_3P". A name with no
                // underscore would give -1 here and make Substring throw; all five listed names
                // have one.
                boundingElement = boundingElement.Substring(boundingElement.LastIndexOf("_", StringComparison.Ordinal));
                XmlNodeList nodeList = m_xmlDocument.GetElementsByTagName(boundingElement);
                if (nodeList.Count > 0)
                {
                    string data = ((XmlElement)nodeList[0]).InnerXml;
                    m_engineeringInstrument.DeserializeParameters(data, false, null);
                }
            }
        }

        public void DeserializeStreamSettingsPerInputTypeBlocks()
        {
            // Unlike the Bluetooth list, each full enum name is used as the tag, so
            // AccessoryStreamSettings_FM searches for an element with exactly that name.
            IEnumerable<MemoryTypeID> streamSettingsPerInputTypeBlocks = new[]
            {
                MemoryTypeID.AccessoryStreamBehavior_Digital,
                MemoryTypeID.AccessoryStreamSettings_Digital,
                MemoryTypeID.AccessoryStreamBehavior_FM,
                MemoryTypeID.AccessoryStreamSettings_FM,
                MemoryTypeID.AccessoryStreamBehavior_Sound_in_Movie,
                MemoryTypeID.AccessoryStreamSettings_Sound_in_Movie,
                MemoryTypeID.AccessoryStreamBehavior_Wireless,
                MemoryTypeID.AccessoryStreamSettings_Wireless,
                MemoryTypeID.AudioStreamBehavior_AudioStreaming,
                MemoryTypeID.AudioStreamBehavior_MobileFM, 
                MemoryTypeID.AudioStreamBehavior_NonTransitoryAudioStream,
                MemoryTypeID.AudioStreamBehavior_Pocket_Talker,
                MemoryTypeID.AudioStreamBehavior_Soundscape,
                MemoryTypeID.AudioStreamBehavior_SurfPairTV_SoundScapist,
                MemoryTypeID.AudioStreamBehavior_Wireless, 
                MemoryTypeID.AudioStreamBehavior_RemoteMicConferencing
            };

            foreach (MemoryTypeID memoryBlock in streamSettingsPerInputTypeBlocks)
            {
                string boundingElement = memoryBlock.ToString();
                XmlNodeList nodeList = m_xmlDocument.GetElementsByTagName(boundingElement);
                if (nodeList.Count > 0)
                {
                    string data = ((XmlElement)nodeList[0]).InnerXml;
                    m_engineeringInstrument.DeserializeParameters(data, false, null);
                }
            }
        }

        // Block of PairedDeviceTypes
        public void DeserializePairedDeviceTypes()
        {
            XmlNodeList nodeList = m_xmlDocument.GetElementsByTagName("PairedDeviceTypes");
            if (nodeList.Count > 0)
            {
                string data = ((XmlElement)nodeList[0]).InnerXml;
                m_engineeringInstrument.DeserializeParameters(data, false, null);
            }
        }

        // Blocks for the IMU
        public void DeserializeIMUBlocks()
        {
            // IMU and IMU_Double_Tap are independent sections; either may be missing without
            // affecting the other.
            XmlNodeList nodeList = m_xmlDocument.GetElementsByTagName("IMU");
            if (nodeList.Count > 0)
            {
                string data = ((XmlElement) nodeList[0]).InnerXml;
                m_engineeringInstrument.DeserializeParameters(data, false, null);
            }

            nodeList = m_xmlDocument.GetElementsByTagName("IMU_Double_Tap");
            if (nodeList.Count > 0)
            {
                string data = ((XmlElement)nodeList[0]).InnerXml;
                m_engineeringInstrument.DeserializeParameters(data, false, null);
            }
        }

        /// <summary>
        /// Restores the fall emergency block when present.
        /// </summary>
        public void DeserializeFallEmergencyBlocks()
        {
            XmlNodeList nodeList = m_xmlDocument.GetElementsByTagName("FallEmergency");
            if (nodeList.Count > 0)
            {
                string data = ((XmlElement)nodeList[0]).InnerXml;
                m_engineeringInstrument.DeserializeParameters(data, false, null);
            }
        }

        /// <summary>
        /// NFMI paired-device data is saved under the NearFieldMagneticInduction element.
        /// </summary>
        public void DeserializeNFMIPairedDeviceBlocks()
        {
            XmlNodeList nodeList = m_xmlDocument.GetElementsByTagName("NearFieldMagneticInduction");
            if (nodeList.Count > 0)
            {
                string data = ((XmlElement) nodeList[0]).InnerXml;
                m_engineeringInstrument.DeserializeParameters(data, false, null);
            }
        }

        /// <summary>
        /// Auto sleep/wake settings are saved under IMUAutoSleepWake.
        /// </summary>
        public void DeserializeAutoSleepWakeBlocks()
        {
            XmlNodeList nodeList = m_xmlDocument.GetElementsByTagName("IMUAutoSleepWake");
            if (nodeList.Count > 0)
            {
                string data = ((XmlElement) nodeList[0]).InnerXml;
                m_engineeringInstrument.DeserializeParameters(data, false, null);
            }
        }

        /// <summary>
        /// Chooses which saved WirelessInformation section to load, based on the active CM3 memory
        /// index in the saved data and in the instrument. Both indices start at 0, so a missing
        /// CM3RAM section leaves both at 0, both convert to the same memory type, and
        /// WirelessInformation1 is loaded as saved.
        /// </summary>
        public void DeserializeBluetoothMemoryBlocks()
        {
            double archiveIndex = 0;
            double supeiorNode = 0;

            XmlNodeList nodeList = m_xmlDocument.GetElementsByTagName("CM3RAM");
            if (nodeList.Count > 0)
            {
                string data = ((XmlElement)nodeList[0]).InnerXml;
                // CM3RAM is applied only when the helper says so; when it is skipped, the
                // instrument keeps its own active index, which may then differ from the saved one.
                if(_serializationHelper.IsDeserializationOfActiveCM3MemoryIndexNeeded(data, m_engineeringInstrument))
                {
                    m_engineeringInstrument.DeserializeParameters(data, false, null);
                }
                // The saved index is read from the XML text of the section, whatever the
                // instrument now holds.
                archiveIndex = _serializationHelper.GetActiveCM3MemoryIndexFromInstrument(data);
	            // This must be retrieved after CM3RAM is deserialized
                supeiorNode = _serializationHelper.GetActiveCM3MemoryIndexFromInstrument(m_engineeringInstrument);
            }

            MemoryTypeID archiveMemoryTypeID = MemoryTypeID.Invalid;
            archiveMemoryTypeID = _serializationHelper.ConvertActiveCM3MemoryIndexToWirelessInformationMemoryTypeID(archiveIndex);
            // Both indices are converted while still possibly 0; the 0-to-1 bump below only
            // changes which element name is searched, not these memory types.
            MemoryTypeID superiorMemoryTypeID = _serializationHelper.ConvertActiveCM3MemoryIndexToWirelessInformationMemoryTypeID(supeiorNode);
            // An index of 0 is read as the first section, so the tag becomes WirelessInformation1.
            // Concatenating an integral double such as 1 gives "1" with no decimal part.
            if (archiveIndex == 0)
            {
                archiveIndex = 1;
            }

            if (supeiorNode == 0)
            {
                supeiorNode = 1;
            }
            // Equal memory types mean the saved section already targets the instrument's active
            // memory, so it is loaded unchanged.
            if (superiorMemoryTypeID == archiveMemoryTypeID)
            {
                nodeList = m_xmlDocument.GetElementsByTagName("WirelessInformation" + archiveIndex);
                if (nodeList.Count > 0)
                {
                    string memoryData = ((XmlElement)nodeList[0]).InnerXml;
                    m_engineeringInstrument.DeserializeParameters(memoryData, false, null);
                }
            }
            else
            {
                // The section is always chosen by the saved index; only the memory it is written
                // to changes.
                nodeList = m_xmlDocument.GetElementsByTagName("WirelessInformation" + archiveIndex);
                if (nodeList.Count > 0)
                {
                    // Rewrites the saved section so its data goes to the instrument's active
                    // memory type before it is applied.
                    string memoryData = SerializationHelper.ReplaceActiveCM3MemoryInSourceData(((XmlElement)nodeList[0]).InnerXml,superiorMemoryTypeID);
                    m_engineeringInstrument.DeserializeParameters(memoryData, false, null);
                }
            }
        }

        /// <summary>
        /// Which adaptive tuning scenario blocks exist depends on the product family in the
        /// instrument definition; each block's enum name is its tag.
        /// </summary>
        public void DeserializeODATScenarioBlocks()
        {
            var memoryBlockIds = CommonAdjustmentFunctions.GetAdaptiveTuningScenarioBlocks(m_tatraInstrument.Definition.AudiologyInstrumentConfig.ProductFamily);
            foreach (MemoryTypeID memoryBlock in memoryBlockIds)
            {
                string boundingElement = memoryBlock.ToString();
                XmlNodeList nodeList = m_xmlDocument.GetElementsByTagName(boundingElement);
                if (nodeList.Count > 0)
                {
                    string data = ((XmlElement)nodeList[0]).InnerXml;
                    m_engineeringInstrument.DeserializeParameters(data, false, null);
                }
            }
        }

        public void DeserializeReceiverLinearity()
        {
            XmlNodeList nodeList = m_xmlDocument.GetElementsByTagName("SectionReceiverLinearity");

            if (nodeList.Count > 0)
            {
                string data = ((XmlElement)nodeList[0]).InnerXml;
                m_engineeringInstrument.DeserializeParameters(data, false, null);
            }
        }

        // Memory x6
        public void DeserializeMemory1()
        {
            // Each of the six memories has its own section and method, all using the same lookup
            // pattern.
            XmlNodeList nodeList = m_xmlDocument.GetElementsByTagName("SectionMemory1");

            if (nodeList.Count > 0)
            {
                string data = ((XmlElement)nodeList[0]).InnerXml;
                m_engineeringInstrument.DeserializeParameters(data, false, null);
            }
        }

        public void DeserializeMemory2()
        {
            XmlNodeList nodeList = m_xmlDocument.GetElementsByTagName("SectionMemory2");

            if (nodeList.Count > 0)
            {
                string data = ((XmlElement)nodeList[0]).InnerXml;
                m_engineeringInstrument.DeserializeParameters(data, false, null);
            }
        }

        public void DeserializeMemory3()
        {
            XmlNodeList nodeList = m_xmlDocument.GetElementsByTagName("SectionMemory3");

            if (nodeList.Count > 0)
            {
                string data = ((XmlElement)nodeList[0]).InnerXml;
                m_engineeringInstrument.DeserializeParameters(data, false, null);
            }
        }

        public void DeserializeMemory4()
        {
            XmlNodeList nodeList = m_xmlDocument.GetElementsByTagName("SectionMemory4");

            if (nodeList.Count > 0)
            {
                string data = ((XmlElement)nodeList[0]).InnerXml;
                m_engineeringInstrument.DeserializeParameters(data, false, null);
            }
        }

        public void DeserializeMemory5()
        {
            XmlNodeList nodeList = m_xmlDocument.GetElementsByTagName("SectionMemory5");

            if (nodeList.Count > 0)
            {
                string data = ((XmlElement)nodeList[0]).InnerXml;
                m_engineeringInstrument.DeserializeParameters(data, false, null);
            }
        }
        
        public void DeserializeMemory6()
        {
            XmlNodeList nodeList = m_xmlDocument.GetElementsByTagName("SectionMemory6");

            if (nodeList.Count > 0)
            {
                string data = ((XmlElement)nodeList[0]).InnerXml;
                m_engineeringInstrument.DeserializeParameters(data, false, null);
            }
        }

        /// <summary>
        /// Runs only when the definition supports self-learning, and skips memories whose
        /// SelfLearning is null.
        /// </summary>
        public void DeserializeSelfLearningStates()
        {
            if (m_tatraInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.SelfLearning))
            {
                IEnumerable<IMemory> memories = m_tatraInstrument.GetAllMemories();
                foreach (IMemory memory in memories)
                {
                    if (memory.SelfLearning != null)
                    {
                        // Each memory gets the whole document's XML, not a single section.
                        memory.SelfLearning.DeserializeStateData(m_xmlDocument.InnerXml);
                    }   
                }
            }
        }

        // Global Parameters x2
        public void DeserializeGlobalParameters_Digital()
        {
            // The digital and acoustic global parameter sections are restored by separate methods.
            XmlNodeList nodeList = m_xmlDocument.GetElementsByTagName("SectionGlobalParameters_Digital");

            if (nodeList.Count > 0)
            {
                string data = ((XmlElement)nodeList[0]).InnerXml;
                m_engineeringInstrument.DeserializeParameters(data, false, null);
            }
        }

        public void DeserializeGlobalParameters_Acoustic()
        {
            XmlNodeList nodeList = m_xmlDocument.GetElementsByTagName("SectionGlobalParameters_Acoustic");

            if (nodeList.Count > 0)
            {
                string data = ((XmlElement)nodeList[0]).InnerXml;
                m_engineeringInstrument.DeserializeParameters(data, false, null);
            }
        }

        #region Section 1

        public void DeserializeEngineeringIdentity()
        {
            XmlNodeList nodeList = m_xmlDocument.GetElementsByTagName("SectionEngineeringIdentityMDA");

            // Some older datalog saves might not have an engineering mda section...
            if (nodeList.Count > 0)
            {
                // The whole section content is treated as one identity string.
                string data = ((XmlElement)nodeList[0]).InnerXml;

                // An empty section or the text "0" counts as no identity, so the instrument's
                // current identity is kept.
                if (!string.IsNullOrEmpty(data) && data != "0")
                {
                    m_engineeringInstrument.DeserializeIdentity(data);
                }
            }
        }

        /// <summary>
        /// A missing SectionDataLog does nothing, but a present and empty one resets the data log
        /// to the zero string below.
        /// </summary>
        public void DeserializeDataLog()
        {
            XmlNodeList nodeList = m_xmlDocument.GetElementsByTagName("SectionDataLog");
            
            if (nodeList.Count > 0)
            {
                string data = ((XmlElement)nodeList[0]).InnerXml;

                if (string.IsNullOrEmpty(data))
                {
                    // Default state string: two groups of four zeros separated by a pipe.
                    data = "0,0,0,0|0,0,0,0";
                }

                IDataLog iDataLog = m_tatraInstrument.GetDataLog();
                // Instruments without a data log return null here and skip the restore.
                if (iDataLog != null)
                {
                    iDataLog.DeserializeStateData(data);                
                }
            }
        }

        public void DeserializeModel()
        {
            XmlNodeList nodeList = m_xmlDocument.GetElementsByTagName("SectionModel");

            if (nodeList.Count > 0)
            {
                string data = ((XmlElement)nodeList[0]).InnerXml;

                // An empty model section is skipped, so the current model is kept.
                if (!string.IsNullOrEmpty(data))
                {
                    m_tatraInstrument.Model.DeserializeInto(data);
                }
            }
        }

        /// <summary>
        /// An empty section changes nothing, while text that does not parse clears the reminder by
        /// setting DateTime.MinValue.
        /// </summary>
        public void DeserializeReminderDate()
        {
            XmlNodeList nodeList = m_xmlDocument.GetElementsByTagName("SectionReminderDateInterval");

            if (nodeList.Count > 0)
            {
                string data = ((XmlElement) nodeList[0]).InnerXml;
                if (!string.IsNullOrEmpty(data))
                {
                    DateTime newDate;
                    // TryParse uses the current culture, so a date saved in another culture's
                    // format may fail and fall back to no reminder.
                    if (!DateTime.TryParse(data, out newDate))
                    {
                        // if we can't parse default to no reminder
                        newDate = DateTime.MinValue;
                    }

                    m_tatraInstrument.SetReminderDate(newDate);
                }
            }
        }

        public void DeserializeLinkedMemories()
        {
            XmlNodeList nodeList = m_xmlDocument.GetElementsByTagName("SectionLinkedMemories");

            if (nodeList.Count > 0)
            {
                string data = ((XmlElement)nodeList[0]).InnerXml;

                // Unlike the model and identity sections, empty content is still passed on to
                // SetState.
                m_tatraInstrument.Memories.LinkedMemories.SetState(data);
            }
        }

        /// <summary>
        /// Returns the parameter IDs whose values differ between two memory-block serializations.
        /// Identical strings return an empty list without parsing. For example, if one has ID "X"
        /// Channel "1" Value "3" and the other Value "4", "X" is reported once, however many
        /// channels differ.
        /// </summary>
        public static IEnumerable<ParamIdentifier> FindParameterDiscrepanciesBetweenMemoryBlockSerializations(string xmlOne, string xmlTwo)
        {
            if (string.Equals(xmlOne, xmlTwo))
            {
                return new List<ParamIdentifier>();
            }

            Dictionary<Tuple<string, string>, string> parametersOne = CreateDictionaryOfParametersFromMemoryBlockSectionXML(xmlOne);
            Dictionary<Tuple<string, string>, string> parametersTwo = CreateDictionaryOfParametersFromMemoryBlockSectionXML(xmlTwo);

            IEnumerable<string> parameterDiscrepancyList = GenerateParameterDiscrepancyListFromParameterDictionaries(parametersOne, parametersTwo);

            List<ParamIdentifier> returnedList = new List<ParamIdentifier>();
            foreach (string parameterDiscrepancy in parameterDiscrepancyList)
            {
                // IDs that do not parse as a ParamIdentifier are dropped; Enum.TryParse is
                // case-sensitive here and also accepts numeric strings.
                if(Enum.TryParse(parameterDiscrepancy, out ParamIdentifier output))
                {
                    returnedList.Add(output);
                }
            }

            return returnedList;
        }

        /// <summary>
        /// Maps the six hearing-aid memories and the digital global parameters to their section tag
        /// names; any other type, including the acoustic global parameters, gives an empty string.
        /// </summary>
        private static string MapMemoryTypeIDToSerializationSectionName(MemoryTypeID memoryType)
        {
            switch (memoryType)
            {
                case MemoryTypeID.HA_Memory_1:
                    return "SectionMemory1";

                case MemoryTypeID.HA_Memory_2:
                    return "SectionMemory2";

                case MemoryTypeID.HA_Memory_3:
                    return "SectionMemory3";

                case MemoryTypeID.HA_Memory_4:
                    return "SectionMemory4";

                case MemoryTypeID.HA_Memory_5:
                    return "SectionMemory5";

                case MemoryTypeID.HA_Memory_6:
                    return "SectionMemory6";

                case MemoryTypeID.GlobalParameters_Digital:
                    return "SectionGlobalParameters_Digital";
            }

            return string.Empty;
        }

        /// <summary>
        /// Compares both ways: keys missing from either side, or present in both with unequal value
        /// strings, add their ID (Item1). The HashSet removes duplicate IDs across channels, and
        /// its order is not defined.
        /// </summary>
        private static IEnumerable<string> GenerateParameterDiscrepancyListFromParameterDictionaries(Dictionary<Tuple<string, string>, string> parametersOne, Dictionary<Tuple<string, string>, string> parametersTwo)
        {
            HashSet<string> parameterDiscrepancies = new HashSet<string>();

            foreach (Tuple<string, string> param1 in parametersOne.Keys)
            {
                if (!parametersTwo.ContainsKey(param1) || parametersOne[param1] != parametersTwo[param1])
                {
                    parameterDiscrepancies.Add(param1.Item1);
                }
            }

            // Some parameters are written at firmware startup if they are not in the original firmware table.
            // So make sure that we check the alternate serialization for these parameters.
            foreach (Tuple<string, string> param2 in parametersTwo.Keys)
            {
                if (!parametersOne.ContainsKey(param2))
                {
                    parameterDiscrepancies.Add(param2.Item1);
                }
            }

            return parameterDiscrepancies;
        }

        /// <summary>
        /// Returns an empty string both for an unmapped memory type and for a missing section, so
        /// callers cannot tell these apart. The type is checked before parsing, and the XML is
        /// parsed again on every call.
        /// </summary>
        public static string FindSectionForMemoryBlockInInstrumentSerialization(string instrumentXml, MemoryTypeID memoryBlock)
        {
            string searchXml = MapMemoryTypeIDToSerializationSectionName(memoryBlock);

            if (searchXml == string.Empty)
            {
                return string.Empty;
            }

            XmlDocument instrumentDoc = new XmlDocument();
            instrumentDoc.LoadXml(instrumentXml);

            XmlNodeList nodeList = instrumentDoc.GetElementsByTagName(searchXml);

            if (nodeList.Count > 0)
            {
                return ((XmlElement)nodeList[0]).InnerXml;
            }

            return string.Empty;
        }

        /// <summary>
        /// Keys each Parameter element at any depth by its ID and Channel attributes; missing
        /// attributes become empty strings. When two elements share a key, the later one's value
        /// wins.
        /// </summary>
        public static Dictionary<Tuple<string, string>, string> CreateDictionaryOfParametersFromMemoryBlockSectionXML(string xml)
        {
            Dictionary<Tuple<string, string>, string> parameterValues = new Dictionary<Tuple<string, string>, string>();

            XDocument doc = XDocument.Parse(xml);

            IEnumerable<XElement> paramElements = doc.Descendants("Parameter");

            foreach (var paramElement in paramElements)
            {
                string id = paramElement.Attribute("ID")?.Value ?? "";
                string channel = paramElement.Attribute("Channel")?.Value ?? "";
                string value = paramElement.Attribute("Value")?.Value ?? "";

                Tuple<string, string> parameter = Tuple.Create(id, channel);
                parameterValues[parameter] = value;
            }
        

            return parameterValues;
        }

        /// <summary>
        /// Collects memory blocks whose SerializationParameterFormat is Digital, keyed by their
        /// Type attribute. Every Memory element must have both attributes, or the indexer returns
        /// null and reading Value throws.
        /// </summary>
        public static Dictionary<MemoryTypeID, string> CreateDictionaryOfMemoryBlockSectionXML(string instrumentXml)
        {
            XmlDocument instrumentDoc = new XmlDocument();
            Dictionary<MemoryTypeID, string> xmlMemoryMap = new Dictionary<MemoryTypeID, string>();

            instrumentDoc.LoadXml(instrumentXml);

            XmlNodeList nodeList = instrumentDoc.GetElementsByTagName("Memory");
            foreach (XmlNode node in nodeList)
            {
                string typeAttribute = node.Attributes["Type"].Value;
                if (node.Attributes["SerializationParameterFormat"].Value == "Digital" && Enum.TryParse(typeAttribute, out MemoryTypeID memoryTypeID))
                {
                    // OuterXml keeps the Memory element's own tags, unlike the InnerXml used
                    // elsewhere; a repeated type keeps the last block found.
                    xmlMemoryMap[memoryTypeID] = node.OuterXml;
                }
            }

            return xmlMemoryMap;
        }

        /// <summary>
        /// Flattens the fitting MDA's direct children into a name-to-text map; a repeated child
        /// name keeps the last value.
        /// </summary>
        public static Dictionary<string, string> CreateDictionaryOfFittingMdaXML(string fittingMdaXml)
        {
            XmlDocument fittingMdaDoc = new XmlDocument();
            Dictionary<string, string> xmlFittingMdaParameters = new Dictionary<string, string>();

            fittingMdaDoc.LoadXml(fittingMdaXml);
            // Assumes the root element is the first child node; an XML declaration or comment
            // before it would be picked instead.
            XmlNode fittingMdaNode = fittingMdaDoc.ChildNodes[0]; // <FittingMDA>
            foreach (XmlNode node in fittingMdaNode.ChildNodes)
            {
                xmlFittingMdaParameters[node.Name] = node.InnerText;
            }

            return xmlFittingMdaParameters;
        }

        #endregion //Section 1

        #region Section 2

        /// <summary>
        /// Restores the custom tinnitus data block when present.
        /// </summary>
        public void DeserializeCustomTinnitusDataBlocks()
        {
            XmlNodeList nodeList = m_xmlDocument.GetElementsByTagName("TinnitusCustomData");
            if (nodeList.Count > 0)
            {
                string data = ((XmlElement)nodeList[0]).InnerXml;
                m_engineeringInstrument.DeserializeParameters(data, false, null);
            }
        }

        /// <summary>
        /// Each contextual UI memory type's name is searched as a tag; types with no matching
        /// element are filtered out, and the first match of each other one is passed to
        /// DeserializeParameters.
        /// </summary>
        public void DeserializeContextualUIBlocks()
        {
            var uiMemoryTypeIDs = CommonAdjustmentFunctions.GetContextualUIBlocks();
            uiMemoryTypeIDs.Select(memoryTypeID => m_xmlDocument.GetElementsByTagName(memoryTypeID.ToString())).Where(list => list.Count > 0).ForEach(list => m_engineeringInstrument.DeserializeParameters((list[0] as XmlElement).InnerXml, false, null));
        }

        #endregion // Section 2
    }

}
