/*
 * Builds one XML document that records a Tatra instrument's fitting and firmware state section by
 * section, and exposes it as text through Xml. The constructor creates the InstrumentSerialization
 * root and its versioned SerializationData child. The public Serialize methods then create named
 * elements, attach them to SerializationData (of these methods, only
 * SerializeInstrumentBuilderInputs attaches to the root) and fill them, mostly by parsing a
 * fragment string from the instrument into InnerXml. The instrument is held twice, as
 * TatraInstrument for audiology objects and as EngineeringInstrument for raw memory blocks, and
 * both fields refer to the same object. Sections appear in the order the caller invokes the
 * methods, and calling a method again appends another copy of its elements rather than replacing
 * them.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tatra100
{
    /// <summary>
    /// An instance is bound to one instrument and one document for its whole life; there is no
    /// reset, so a fresh serializer is needed for each snapshot.
    /// </summary>
    internal class XmlTatraInstrumentSerializer : ITatraInstrumentSerializer
    {
        /// <summary>
        /// Every element is created through this document because XmlDocument only accepts child
        /// nodes that were created by the same document.
        /// </summary>
        private readonly XmlDocument m_xmlDocument;
        /// <summary>
        /// Root element of the document; SerializeInstrumentBuilderInputs hangs its section here,
        /// beside SerializationData rather than inside it.
        /// </summary>
        private XmlElement m_elementInstrumentSerialization;
        /// <summary>
        /// Parent of nearly every section; created once in the constructor, so all Serialize
        /// methods depend on the constructor having run first.
        /// </summary>
        private XmlElement m_elementSerializationData;
        private TatraInstrument m_tatraInstrument;
        /// <summary>
        /// Same object as m_tatraInstrument seen as EngineeringInstrument, which is where the
        /// memory-block serialization and parameter lookup calls live.
        /// </summary>
        private EngineeringInstrument m_engineeringInstr;
        /// <summary>
        /// Read only by SerializeBluetoothBlocks, which uses it to pick the wireless information
        /// and CM3 memory types.
        /// </summary>
        private SerializationHelper _serializationHelper;

        public String Xml
        {
            get
            {
                // Reads the markup as it stands at the moment of the call, so sections added
                // afterwards are not included; call it after the last Serialize method.
                return m_xmlDocument.InnerXml;
            }
        }

        /// <summary>
        /// Sets up an empty skeleton: InstrumentSerialization holding SerializationData with
        /// version="1". Instrument data is only read later, when the Serialize methods run.
        /// </summary>
        public XmlTatraInstrumentSerializer(TatraInstrument tatraInstrument, SerializationHelper serializationHelper)
        {
            // Setup Instrument data
            m_tatraInstrument = tatraInstrument;
            // A TatraInstrument that is not also an EngineeringInstrument makes this cast throw
            // InvalidCastException, so construction fails before any document exists.
            m_engineeringInstr = (EngineeringInstrument)m_tatraInstrument;
            _serializationHelper = serializationHelper;

            // Create Xml document where all data will be saved
            m_xmlDocument = new XmlDocument();

            // Create Base element of Xml file
            m_elementInstrumentSerialization = m_xmlDocument.CreateElement("InstrumentSerialization");
            // The document can hold only one root element, so every later section must go below
            // this element or below SerializationData.
            m_xmlDocument.AppendChild(m_elementInstrumentSerialization);

            // Create root of data elements
            m_elementSerializationData = m_xmlDocument.CreateElement("SerializationData");
            // Add serialization version number attribute
            m_elementInstrumentSerialization.AppendChild(m_elementSerializationData);
            // The attribute is created separately and then added to the element's attribute
            // collection; the value is the literal text "1", written as a string.
            XmlAttribute attrVersion = m_xmlDocument.CreateAttribute("version");
            attrVersion.Value = "1";
            m_elementSerializationData.Attributes.Append(attrVersion);
        }

        /// <summary>
        /// Records the product family identifier under its own versioned InstrumentBuilderInputs
        /// element, giving the document a second child of the root next to SerializationData.
        /// </summary>
        public void SerializeInstrumentBuilderInputs()
        {
            XmlElement elementInstrumentBuilderInputs;               // InstrumentBuilderInputs Element
            XmlElement subelementProductFamilyID;                    // ProductFamilyID Sub Element

            // Create elementInstrumentBuilderInputs and append child
            elementInstrumentBuilderInputs = m_xmlDocument.CreateElement("InstrumentBuilderInputs");
            // Appended to the root rather than to SerializationData, so a reader finds it at
            // InstrumentSerialization/InstrumentBuilderInputs.
            m_elementInstrumentSerialization.AppendChild(elementInstrumentBuilderInputs);

            // Add serialization version number attribute
            XmlAttribute attrVersion = m_xmlDocument.CreateAttribute("version");
            attrVersion.Value = "1";
            elementInstrumentBuilderInputs.Attributes.Append(attrVersion);

            // Create subelementProductFamilyID SubElement
            subelementProductFamilyID = m_xmlDocument.CreateElement("ProductFamilyID");
            // The invariant culture keeps the number free of locale-specific formatting, so the
            // same ID produces the same text on any machine.
            subelementProductFamilyID.InnerText = m_tatraInstrument.Definition.AudiologyInstrumentConfig.ProductFamilyID.ToString(CultureInfo.InvariantCulture);
            elementInstrumentBuilderInputs.AppendChild(subelementProductFamilyID);
        }

        /// <summary>
        /// Captures the identity MDA by letting it write itself through an XmlTextWriter into a
        /// StringBuilder, then parses that text back in as the section content.
        /// </summary>
        public void SerializeAudiologyIdentity()
        {
            XmlElement elementIdentity;

            StringWriter sw;
            XmlTextWriter xmlWriter;
            StringBuilder sb;

            // Create elementIdentity and append child
            elementIdentity = m_xmlDocument.CreateElement("SectionAudiologyIdentityMDA");
            m_elementSerializationData.AppendChild(elementIdentity);

            //Call WriteXml() on Identity
            sb = new StringBuilder();
            // The StringWriter writes straight into sb, so whatever WriteXml emits ends up in
            // sb.ToString() further down.
            sw = new StringWriter(sb, CultureInfo.InvariantCulture);
            xmlWriter = new XmlTextWriter(sw);
            m_tatraInstrument.IdentityMDA.WriteXml(xmlWriter);

            // The text is parsed as a fragment under SectionAudiologyIdentityMDA; markup that is
            // not well formed makes the InnerXml setter throw XmlException, leaving the already
            // appended section empty.
            elementIdentity.InnerXml = sb.ToString();
            sb = null;
            xmlWriter = null;
        }

        /// <summary>
        /// Embeds the firmware configuration, which arrives as a complete XML string, under
        /// SectionFirmwareConfig.
        /// </summary>
        public void SerializeFirmwareConfig()
        {
            XmlElement elementFWConfig;
            String strConfigString;

            // Create elementFWConfig and append child
            elementFWConfig = m_xmlDocument.CreateElement("SectionFirmwareConfig");
            m_elementSerializationData.AppendChild(elementFWConfig);

            //Call Serialize() on FirmwareConfig
            strConfigString = m_tatraInstrument.FirmwareConfig.Serialize();
            // "?>" marks the end of an XML declaration; for example "<?xml
            // version=\"1.0\"?><Cfg/>" is cut at index 19 and becomes "<Cfg/>", which InnerXml
            // will accept inside an element.
            int index = strConfigString.IndexOf("?>");
            if (index > -1)
            {
                // If we find the XML header, strip it off, otherwise we will get a bad XML document
                strConfigString = strConfigString.Substring(index + 2);
            }
            // When no "?>" is present the string is used unchanged.
            elementFWConfig.InnerXml = strConfigString;
        }

        public void SerializeFirmwareVersion()
        {
            XmlElement elementFirmwareVersion;

            elementFirmwareVersion = m_xmlDocument.CreateElement("SectionFirmwareVersion");
            m_elementSerializationData.AppendChild(elementFirmwareVersion);

            // The content comes from SerializeAlgorithmVersion below, which builds its markup by
            // string concatenation instead of asking the instrument for a fragment.
            elementFirmwareVersion.InnerXml = SerializeAlgorithmVersion(m_engineeringInstr);
        }

        public void SerializeFirmwareFeatureVersions()
        {
            XmlElement elementFirmwareFeatureVersion;

            elementFirmwareFeatureVersion = m_xmlDocument.CreateElement("FirmwareFeatureVersions");
            m_elementSerializationData.AppendChild(elementFirmwareFeatureVersion);

            // Same pattern as most sections: the engineering instrument returns the parameters of
            // one memory type as an XML fragment, and InnerXml parses it into child nodes.
            elementFirmwareFeatureVersion.InnerXml = m_engineeringInstr.SerializeParametersByMemoryType(MemoryTypeID.FirmwareFeatureVersionID);
        }

        /// <summary>
        /// Builds a wrapper element named after the algorithm-version memory type, holding one
        /// AlgorithmVersion child per channel with a Channel attribute and the numeric value as
        /// text.
        /// </summary>
        private static string SerializeAlgorithmVersion(Zenrovio.Hia.Engineering.Instrument.EngineeringInstrument engineeringInstr)
        {
            StringBuilder sSettings = new StringBuilder();
            string openTag;
            string closeTag;

            openTag = string.Format(CultureInfo.InvariantCulture, "<{0}>", MemoryTypeID.AlgorithmVerID);
            sSettings.Append(openTag);
            // The bound is inclusive, so channels 0, 1, 2 and 3 are written: always exactly four
            // children, whatever the instrument has.
            for (int nChannelIndex = 0; nChannelIndex <= 3; nChannelIndex++)
            {
                // Reset on each pass, so a channel whose parameter does not exist is written as 0
                // instead of carrying over the previous channel's value.
                double paramValue = 0;

                openTag = string.Format(CultureInfo.InvariantCulture, "<{0} Channel=\"{1}\">", ParamIdentifier.AlgorithmVersion, nChannelIndex);
                sSettings.Append(openTag);
                // The existence check comes before GetParamValue so that only parameters the
                // firmware data defines are read.
                if (engineeringInstr.FirmwareData.ParamExists(MemoryTypeID.AlgorithmVerID, ParamIdentifier.AlgorithmVersion, nChannelIndex))
                {
                    paramValue = engineeringInstr.GetParamValue(MemoryTypeID.AlgorithmVerID, ParamIdentifier.AlgorithmVersion, nChannelIndex);
                }
                // Invariant formatting writes, for example, 2.5 as "2.5" rather than "2,5", and 0
                // as "0".
                sSettings.Append(paramValue.ToString(CultureInfo.InvariantCulture));
                closeTag = string.Format(CultureInfo.InvariantCulture, "</{0}>", ParamIdentifier.AlgorithmVersion);
                sSettings.Append(closeTag);
            }
            closeTag = string.Format(CultureInfo.InvariantCulture, "</{0}>", MemoryTypeID.AlgorithmVerID);
            sSettings.Append(closeTag);

            return sSettings.ToString();
        }

        /// <summary>
        /// serializeForUndo selects WriteXmlForUndo instead of WriteXml; either output goes through
        /// the same StringBuilder route as the identity section.
        /// </summary>
        public void SerializeFittingMda(bool serializeForUndo)
        {
            XmlElement elementFittingMda;
            StringWriter sw;
            XmlTextWriter xmlWriter;
            StringBuilder sb;

            elementFittingMda = m_xmlDocument.CreateElement("SectionFittingMDA");
            m_elementSerializationData.AppendChild(elementFittingMda);

            sb = new StringBuilder();
            sw = new StringWriter(sb, CultureInfo.InvariantCulture);
            xmlWriter = new XmlTextWriter(sw);
            // Only the writer method differs between the two branches; the element name
            // SectionFittingMDA is the same in both.
            if (serializeForUndo)
            {
                m_tatraInstrument.FittingMDA.WriteXmlForUndo(xmlWriter);
            }
            else
            {
                m_tatraInstrument.FittingMDA.WriteXml(xmlWriter);
            }
            elementFittingMda.InnerXml = sb.ToString();

            sb = null;
            xmlWriter = null;
        }

        public void SerializeMicAndRecvrCalibExtensionData()
        {
            XmlElement elementMicAndRecvrCalExtensionData;

            elementMicAndRecvrCalExtensionData = m_xmlDocument.CreateElement("MicAndRecvrCalibExtensionData");
            m_elementSerializationData.AppendChild(elementMicAndRecvrCalExtensionData);

            // The memory type is MicAndRecvrCalibExtensionDataID; the section content is whatever
            // fragment the instrument returns for it.
            elementMicAndRecvrCalExtensionData.InnerXml = m_engineeringInstr.SerializeParametersByMemoryType(MemoryTypeID.MicAndRecvrCalibExtensionDataID);
        }

        public void SerializeSurfWirelessConfiguration()
        {
            XmlElement element;

            element = m_xmlDocument.CreateElement("WIC_Configuration");
            m_elementSerializationData.AppendChild(element);

            // The element name WIC_Configuration is fixed text and is unrelated to the memory type
            // name WirelessSyncConfiguration, so readers must look it up by this literal.
            element.InnerXml = m_engineeringInstr.SerializeParametersByMemoryType(MemoryTypeID.WirelessSyncConfiguration);
        }

        public void SerializeReceiverLinearity()
        {
            XmlElement elementReceiverLinearity;

            elementReceiverLinearity = m_xmlDocument.CreateElement("SectionReceiverLinearity");
            m_elementSerializationData.AppendChild(elementReceiverLinearity);

            // Receiver linearity parameters come from the ReceiverLinID memory type.
            elementReceiverLinearity.InnerXml = m_engineeringInstr.SerializeParametersByMemoryType(MemoryTypeID.ReceiverLinID);
        }

        /// <summary>
        /// SerializeMemory1 through SerializeMemory6 share one pattern: SectionMemoryN is filled
        /// from MemBlockNID with the same N, so the number in the element name and in the memory
        /// block always match.
        /// </summary>
        public void SerializeMemory1()
        {
            XmlElement elementMemory1;

            elementMemory1 = m_xmlDocument.CreateElement("SectionMemory1");
            m_elementSerializationData.AppendChild(elementMemory1);

            elementMemory1.InnerXml = m_engineeringInstr.SerializeParametersByMemoryType(MemoryTypeID.MemBlock1ID);
        }

        public void SerializeMemory2()
        {
            XmlElement elementMemory2;

            elementMemory2 = m_xmlDocument.CreateElement("SectionMemory2");
            m_elementSerializationData.AppendChild(elementMemory2);

            elementMemory2.InnerXml = m_engineeringInstr.SerializeParametersByMemoryType(MemoryTypeID.MemBlock2ID);
        }

        public void SerializeMemory3()
        {
            XmlElement elementMemory3;

            elementMemory3 = m_xmlDocument.CreateElement("SectionMemory3");
            m_elementSerializationData.AppendChild(elementMemory3);

            elementMemory3.InnerXml = m_engineeringInstr.SerializeParametersByMemoryType(MemoryTypeID.MemBlock3ID);
        }

        public void SerializeMemory4()
        {
            XmlElement elementMemory4;

            elementMemory4 = m_xmlDocument.CreateElement("SectionMemory4");
            m_elementSerializationData.AppendChild(elementMemory4);

            elementMemory4.InnerXml = m_engineeringInstr.SerializeParametersByMemoryType(MemoryTypeID.MemBlock4ID);
        }

        public void SerializeMemory5()
        {
            XmlElement elementMemory5;

            elementMemory5 = m_xmlDocument.CreateElement("SectionMemory5");
            m_elementSerializationData.AppendChild(elementMemory5);

            elementMemory5.InnerXml = m_engineeringInstr.SerializeParametersByMemoryType(MemoryTypeID.MemBlock5ID);
        }

        public void SerializeMemory6()
        {
            XmlElement elementMemory6;

            elementMemory6 = m_xmlDocument.CreateElement("SectionMemory6");
            m_elementSerializationData.AppendChild(elementMemory6);

            elementMemory6.InnerXml = m_engineeringInstr.SerializeParametersByMemoryType(MemoryTypeID.MemBlock6ID);
        }

        /// <summary>
        /// Writes one section per memory that has self-learning state, and nothing at all when the
        /// definition lacks the SelfLearning feature.
        /// </summary>
        public void SerializeSelfLearningStates()
        {
            XmlElement elementMemorySelfLearning;

            if (m_tatraInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.SelfLearning))
            {
                // GetAllMemories decides which memories are visited; memories without a
                // SelfLearning object are skipped by the null check below.
                foreach (IMemory memory in m_tatraInstrument.GetAllMemories())
                {
                    if (memory.SelfLearning != null)
                    {
                        string selfLearingXml = memory.SelfLearning.SerializeStateData();

                        // An empty state string adds no element, so the number of self-learning
                        // sections can be anywhere from zero up to the number of memories.
                        if (selfLearingXml.Length > 0)
                        {
                            // SLL XML string needs to be processed a little to get correct structure
                            // First, we surround the string in a blank XmlDocument in order to be able to access it like a "normal" XML.
                            // This will be the structure <*document*><MemXSelfLearning>...</MemXSelfLearning></*document*>
                            XmlDocument slllDocument = new XmlDocument() { InnerXml = selfLearingXml };
                            // Then, we access the node that is available but ignored in normal XML manipulation (<*document*>) and extract
                            // its inner value (move up the structure).
                            // This will give us just the structure we expect for the rest of the program:
                            //  <MemXSelfLearning>...</MemXSelfLearning>
                            string innerText = slllDocument.FirstChild.InnerText;

                            // Create an element in the element doc to hold the SLL XML string
                            elementMemorySelfLearning = m_xmlDocument.CreateElement("SectionMemory" + (memory.MemoryIndex + 1).ToString(CultureInfo.InvariantCulture) + "SelfLearning");
                            // The element created just above is named from the zero-based
                            // MemoryIndex plus one, so MemoryIndex 0 yields
                            // SectionMemory1SelfLearning; setting InnerXml to the unwrapped text
                            // afterwards parses it into real child elements.
                            m_elementSerializationData.AppendChild(elementMemorySelfLearning);

                            // Add the processed XML string to the element doc
                            elementMemorySelfLearning.InnerXml = innerText;
                        }
                    }
                }
            }
        }

        public void SerializeGlobalParameters_Digital()
        {
            XmlElement elementGlobalParameters;

            elementGlobalParameters = m_xmlDocument.CreateElement("SectionGlobalParameters_Digital");
            m_elementSerializationData.AppendChild(elementGlobalParameters);

            // Global parameters use the default serialization format here; the Acoustic variant
            // below reads the same GlobalParams memory type in another format.
            elementGlobalParameters.InnerXml = m_engineeringInstr.SerializeParametersByMemoryType(MemoryTypeID.GlobalParams);
        }

        public void SerializeGlobalParameters_Acoustic()
        {
            XmlElement elementGlobalParameters;

            elementGlobalParameters = m_xmlDocument.CreateElement("SectionGlobalParameters_Acoustic");
            m_elementSerializationData.AppendChild(elementGlobalParameters);

            // Same memory type as the digital section but with
            // SerializationParameterFormat.Acoustic, stored under a separate element so both forms
            // can sit in one document.
            elementGlobalParameters.InnerXml = m_engineeringInstr.SerializeParametersByMemoryType(MemoryTypeID.GlobalParams, EngineeringInstrument.SerializationParameterFormat.Acoustic);
        }

        public void SerializeEngineeringIdentity()
        {
            XmlElement elementEngineeringIdentity;

            elementEngineeringIdentity = m_xmlDocument.CreateElement("SectionEngineeringIdentityMDA");
            m_elementSerializationData.AppendChild(elementEngineeringIdentity);

            // The engineering identity is produced by the engineering instrument itself, unlike
            // the audiology identity, which is written through an XmlTextWriter.
            elementEngineeringIdentity.InnerXml = m_engineeringInstr.SerializeIdentity();
        }

        public void SerializeLinkedMemories()
        {
            XmlElement elementLinkedMemories;

            elementLinkedMemories = m_xmlDocument.CreateElement("SectionLinkedMemories");
            m_elementSerializationData.AppendChild(elementLinkedMemories);

            // The linked-memories state string is parsed as markup, so it must be a well-formed
            // fragment or the setter throws.
            elementLinkedMemories.InnerXml = m_tatraInstrument.Memories.LinkedMemories.GetState();
        }

        public void SerializeDataLog()
        {
            XmlElement elementDataLog;

            elementDataLog = m_xmlDocument.CreateElement("SectionDataLog");
            m_elementSerializationData.AppendChild(elementDataLog);

            // The section element is appended whether or not a data log exists; only its content
            // changes between the log's own state data and the fixed fallback text.
            IDataLog dataLog = m_tatraInstrument.GetDataLog();
            // While we SHOULDN'T ever have null here, this preserves our old functionality if we do
            elementDataLog.InnerXml = dataLog != null ? dataLog.SerializeStateData() : "0,0,0,0|0,0,0,0";
        }

        public void SerializeModel(bool serializeForUndo)
        {
            XmlElement elementModel;

            elementModel = m_xmlDocument.CreateElement("SectionModel");
            m_elementSerializationData.AppendChild(elementModel);

            // The undo flag is passed straight through to the model's own Serialize method.
            elementModel.InnerXml = m_tatraInstrument.Model.Serialize(serializeForUndo);
        }

        public void SerializeReminderInterval()
        {
            XmlElement elementReminderInterval;

            elementReminderInterval = m_xmlDocument.CreateElement("SectionReminderDateInterval");
            m_elementSerializationData.AppendChild(elementReminderInterval);

            // The value is turned into local time and formatted with the invariant culture before
            // it is stored, so the text does not depend on the current locale settings.
            elementReminderInterval.InnerXml = m_tatraInstrument.ReminderDateInterval.ToLocalTime()
                .ToString(CultureInfo.InvariantCulture);
        }

        public void SerializeSelfDiagnostics()
        {
            XmlElement elementSelfDiagnostics;

            elementSelfDiagnostics = m_xmlDocument.CreateElement("SectionSelfDiagnostics");
            m_elementSerializationData.AppendChild(elementSelfDiagnostics);

            // With no SelfDiagnostics object the null-conditional call yields null instead of
            // throwing, and the SectionSelfDiagnostics element is still present in the document.
            elementSelfDiagnostics.InnerXml = m_tatraInstrument.SelfDiagnostics?.Serialize();
        }

        public void SerializeBluetoothBlocks()
        {
            // All ten Bluetooth-related sections are written together and only when the definition
            // supports BluetoothBlocks; otherwise the method adds nothing.
            if (m_tatraInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.BluetoothBlocks))
            {
                XmlElement element; 
                element = m_xmlDocument.CreateElement("WirelessInformation1");
                m_elementSerializationData.AppendChild(element);
                // The helper converts the active CM3 memory indexes 1 and 2 into
                // wireless-information memory types, so the two sections differ only by that
                // index.
                element.InnerXml = m_engineeringInstr.SerializeParametersByMemoryType(_serializationHelper.ConvertActiveCM3MemoryIndexToWirelessInformationMemoryTypeID(1));

                element = m_xmlDocument.CreateElement("WirelessInformation2");
                m_elementSerializationData.AppendChild(element);
                element.InnerXml = m_engineeringInstr.SerializeParametersByMemoryType(_serializationHelper.ConvertActiveCM3MemoryIndexToWirelessInformationMemoryTypeID(2));

                element = m_xmlDocument.CreateElement("CM3RAM");
                m_elementSerializationData.AppendChild(element);
                // The CM3 block's memory type also comes from the helper rather than from a fixed
                // MemoryTypeID.
                element.InnerXml = m_engineeringInstr.SerializeParametersByMemoryType(_serializationHelper.GetCM3Block());

                element = m_xmlDocument.CreateElement("AsbConfiguration1");
                m_elementSerializationData.AppendChild(element);
                element.InnerXml = m_engineeringInstr.SerializeParametersByMemoryType(MemoryTypeID.AsbConfiguration1);

                element = m_xmlDocument.CreateElement("AsbConfiguration2");
                m_elementSerializationData.AppendChild(element);
                element.InnerXml = m_engineeringInstr.SerializeParametersByMemoryType(MemoryTypeID.AsbConfiguration2);

                element = m_xmlDocument.CreateElement("RadioConfiguration1");
                m_elementSerializationData.AppendChild(element);
                element.InnerXml = m_engineeringInstr.SerializeParametersByMemoryType(MemoryTypeID.MemRadioCfg_Memory_00);

                element = m_xmlDocument.CreateElement("RadioConfiguration2");
                m_elementSerializationData.AppendChild(element);
                element.InnerXml = m_engineeringInstr.SerializeParametersByMemoryType(MemoryTypeID.MemRadioCfg_Memory_01);

                // SerializeBlocksForCloud writes elements with these same two names from the same
                // two memory types; each method appends its own pair when it runs and its feature
                // is supported.
                element = m_xmlDocument.CreateElement("HisProgramsVersion1");
                m_elementSerializationData.AppendChild(element);
                element.InnerXml = m_engineeringInstr.SerializeParametersByMemoryType(MemoryTypeID.HearingInstrumentSoftwarePrograms1);

                element = m_xmlDocument.CreateElement("HisProgramsVersion2");
                m_elementSerializationData.AppendChild(element);
                element.InnerXml = m_engineeringInstr.SerializeParametersByMemoryType(MemoryTypeID.HearingInstrumentSoftwarePrograms2);

                element = m_xmlDocument.CreateElement("WirelessConfiguration1");
                m_elementSerializationData.AppendChild(element);
                element.InnerXml = m_engineeringInstr.SerializeParametersByMemoryType(MemoryTypeID.WirelessDeviceRegBlock1);

                element = m_xmlDocument.CreateElement("WirelessConfiguration2");
                m_elementSerializationData.AppendChild(element);
                element.InnerXml = m_engineeringInstr.SerializeParametersByMemoryType(MemoryTypeID.WirelessDeviceRegBlock2);
            }
        }

        /// <summary>
        /// Only adds the acclimatization log when the AutoAcclimatization feature is supported.
        /// </summary>
        public void SerializeAutoAcclimatizationLog()
        {
            if (m_tatraInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.AutoAcclimatization))
            {
                XmlElement element; 
                element = m_xmlDocument.CreateElement("AutoAcclimatizationLog");
                m_elementSerializationData.AppendChild(element);
                element.InnerXml = m_engineeringInstr.SerializeParametersByMemoryType(MemoryTypeID.AutoAcclimatizationLogID);
            }
        }

        /// <summary>
        /// Gated on the OnboardingAlgorithm feature; the content comes from the MaxOclThresholdID
        /// memory type.
        /// </summary>
        public void SerializeOCLMaxThreshold()
        {
            if (m_tatraInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.OnboardingAlgorithm))
            {
                XmlElement element;
                element = m_xmlDocument.CreateElement("OCLMaxThreshold");
                m_elementSerializationData.AppendChild(element);
                element.InnerXml = m_engineeringInstr.SerializeParametersByMemoryType(MemoryTypeID.MaxOclThresholdID);
            }
        }

        /// <summary>
        /// Groups indicator blocks as child elements of one Indicators element, instead of as
        /// direct children of SerializationData.
        /// </summary>
        public void SerializeIndicatorBlocks()
        {
            if (m_tatraInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.CustomIndicators))
            {
                XmlElement element;
                element = m_xmlDocument.CreateElement("Indicators");
                m_elementSerializationData.AppendChild(element);

                // Keeps only the blocks the firmware data actually contains; Where is evaluated
                // lazily as the loop runs. The Indicators element is appended even when none
                // remain, and then it stays empty.
                var indicatorBlocks = CommonAdjustmentFunctions.Tesla.GetGen3IndicatorBlocks().Where(m => m_engineeringInstr.FirmwareData.MemoryBlockExists(m));

                foreach (var indicator in indicatorBlocks)
                {
                    // Each child element is named by the block identifier's text and holds that
                    // block's parameter fragment.
                    XmlElement subelement = m_xmlDocument.CreateElement(indicator.ToString());
                    element.AppendChild(subelement);
                    subelement.InnerXml = m_engineeringInstr.SerializeParametersByMemoryType(indicator);
                }
            }
        }

        /// <summary>
        /// Writes the five Bluetooth device registry table blocks unconditionally, one element each
        /// under SerializationData.
        /// </summary>
        public void SerializeBluetoothAccessoryBlocks()
        {
            var adaptiveBlocks = new[]
            {
                MemoryTypeID.BluetoothDeviceRegistryTable_ADAPTIVE_CONTROL,
                MemoryTypeID.BluetoothDeviceRegistryTable_VOLUME_CONTROL,
                MemoryTypeID.BluetoothDeviceRegistryTable_ADAPTIVE_DEVICE,
                MemoryTypeID.BluetoothDeviceRegistryTable_Q_LINK,
                MemoryTypeID.BluetoothDeviceRegistryTable_EXT_CONTROL
            };
            foreach (var adaptiveBlock in adaptiveBlocks)
            {
                string test = adaptiveBlock.ToString();
                // The name runs from the last underscore to the end, underscore included, so
                // BluetoothDeviceRegistryTable_Q_LINK becomes the element name "_LINK" and
                // _ADAPTIVE_DEVICE becomes "_DEVICE".
                test = test.Substring(test.LastIndexOf("_", System.StringComparison.Ordinal));
                XmlElement element = m_xmlDocument.CreateElement(test);
                m_elementSerializationData.AppendChild(element);
                element.InnerXml = m_engineeringInstr.SerializeParametersByMemoryType(adaptiveBlock);
            }
        }
        public void SerializeStreamSettingsPerInputTypeBlocks() {
            // Sixteen streaming and audio-settings blocks, written unconditionally in this order;
            // each element takes the full identifier text as its name.
            var streamingBlocks = new[]
            {
                MemoryTypeID.AsbSettingsForPhone,
                MemoryTypeID.AsbSettingsForTablet,
                MemoryTypeID.AsbSettingsForTVCore,
                MemoryTypeID.AsbSettingsForTVNear,
                MemoryTypeID.ControlAudioSettingsCore,
                MemoryTypeID.ControlAudioSettingsIr,
                MemoryTypeID.ControlAudioSettingsNear,
                MemoryTypeID.ControlAudioSettingsRC,
                MemoryTypeID.SettingsAudioCore,
                MemoryTypeID.SettingsAudioIr,
                MemoryTypeID.SettingsAudioNear,
                MemoryTypeID.SettingsAudioRC,
                MemoryTypeID.ControlAudioSettingsNFMI,
                MemoryTypeID.AsbSettingsForNFMI,
                MemoryTypeID.SettingsAudioNFMI,
                MemoryTypeID.AsbSettingsFallbackNFMI
            };
            foreach (var streamingBlock in streamingBlocks) 
            {
                string test = streamingBlock.ToString();
                XmlElement element = m_xmlDocument.CreateElement(test);
                m_elementSerializationData.AppendChild(element);
                element.InnerXml = m_engineeringInstr.SerializeParametersByMemoryType(streamingBlock);
            }
        }

        public void SerializePairedDeviceTypes()
        {
            XmlElement element;
            element = m_xmlDocument.CreateElement("PairedDeviceTypes");
            m_elementSerializationData.AppendChild(element);
            element.InnerXml = m_engineeringInstr.SerializeParametersByMemoryType(MemoryTypeID.PairedDeviceTypes);
        }

        public void SerializeIMUBlocks()
        {
            XmlElement element;
            element = m_xmlDocument.CreateElement("IMU");
            m_elementSerializationData.AppendChild(element);
            // The IMU configuration section is always written; only the double-tap settings below
            // depend on a feature.
            element.InnerXml = m_engineeringInstr.SerializeParametersByMemoryType(MemoryTypeID.IMU_CONFIGURATION);

            // DoubleTapSupport adds a second element, IMU_Double_Tap, filled from the
            // ASBSettingsDoubleTap memory type.
            if (m_tatraInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.DoubleTapSupport))
            {
                element = m_xmlDocument.CreateElement("IMU_Double_Tap");
                m_elementSerializationData.AppendChild(element);
                element.InnerXml = m_engineeringInstr.SerializeParametersByMemoryType(MemoryTypeID.ASBSettingsDoubleTap);
            } 
        }

        public void SerializeFallEmergencyBlocks()
        {
            XmlElement element;
            element = m_xmlDocument.CreateElement("FallEmergency");
            m_elementSerializationData.AppendChild(element);
            element.InnerXml = m_engineeringInstr.SerializeParametersByMemoryType(MemoryTypeID.FALL_EMERGENCY);
        }

        /// <summary>
        /// Adds the two HIS program blocks when the definition supports SerializeBlocksForCloud.
        /// </summary>
        public void SerializeBlocksForCloud()
        {
            if (m_tatraInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.SerializeBlocksForCloud))
            {
                XmlElement element; 
                element = m_xmlDocument.CreateElement("HisProgramsVersion1");
                m_elementSerializationData.AppendChild(element);
                element.InnerXml = m_engineeringInstr.SerializeParametersByMemoryType(MemoryTypeID.HearingInstrumentSoftwarePrograms1);

                element = m_xmlDocument.CreateElement("HisProgramsVersion2");
                m_elementSerializationData.AppendChild(element);
                element.InnerXml = m_engineeringInstr.SerializeParametersByMemoryType(MemoryTypeID.HearingInstrumentSoftwarePrograms2);
            }
        }

        public void SerializeNFMIPairedDeviceBlocks()
        {
            XmlElement element;

            element = m_xmlDocument.CreateElement("NearFieldMagneticInduction");
            m_elementSerializationData.AppendChild(element);
            element.InnerXml = m_engineeringInstr.SerializeParametersByMemoryType(MemoryTypeID.NFMIPairedDeviceConfiguration);
        }

        public void SerializeAutoSleepWakeBlocks()
        {
            XmlElement element;

            element = m_xmlDocument.CreateElement("IMUAutoSleepWake");
            m_elementSerializationData.AppendChild(element);
            element.InnerXml = m_engineeringInstr.SerializeParametersByMemoryType(MemoryTypeID.IMUSleepWakeConfiguration);
        }

        public void SerializeODATScenarioBlocks()
        {
            // Which scenario blocks exist depends on the instrument's product family; each becomes
            // an element named after its block identifier.
            var scenarioBlocks = CommonAdjustmentFunctions.GetAdaptiveTuningScenarioBlocks(m_tatraInstrument.Definition.AudiologyInstrumentConfig.ProductFamily);
            foreach (var scenarioBlock in scenarioBlocks)
            {
                string test = scenarioBlock.ToString();
                XmlElement element = m_xmlDocument.CreateElement(test);
                m_elementSerializationData.AppendChild(element);
                element.InnerXml = m_engineeringInstr.SerializeParametersByMemoryType(scenarioBlock);
            }
        }

        public void SerializeCustomTinnitusDataBlocks()
        {
            // This gate is asked through the instrument's Has method, not through
            // Definition.SupportsAudiologyFeature as in the other gated sections.
            if (m_tatraInstrument.Has(AudiologyFeature.CustomTinnitusDataBlocks))
            {
                XmlElement element;
                element = m_xmlDocument.CreateElement("TinnitusCustomData");
                m_elementSerializationData.AppendChild(element);
                element.InnerXml = m_engineeringInstr.SerializeParametersByMemoryType(MemoryTypeID.TinnitusCustomData);
            }
        }

        public void SerializeContextualUIDataBlocks()
        {
            // Contextual UI blocks are written only when Has reports the ContextualUI feature;
            // each block becomes its own element named by its identifier text.
            if (m_tatraInstrument.Has(AudiologyFeature.ContextualUI))
            {
                var scenarioBlocks = CommonAdjustmentFunctions.GetContextualUIBlocks();
                foreach (var scenarioBlock in scenarioBlocks)
                {
                    string test = scenarioBlock.ToString();
                    XmlElement element = m_xmlDocument.CreateElement(test);
                    m_elementSerializationData.AppendChild(element);
                    element.InnerXml = m_engineeringInstr.SerializeParametersByMemoryType(scenarioBlock);
                }
            }
        }
    }
}
