/*
 * Copies the settings held in a serialized instrument string into an existing Tatra instrument,
 * one section at a time. The constructor parses the string once as XML and also builds a separate
 * source instrument from the same string. Most block methods first check the XML for a section's
 * element name. When it is present, they ask the source instrument for that memory type's
 * parameters in text and in comma-separated form, and apply both strings to the destination
 * through DeserializeParameters. A few sections instead apply an element's inner XML directly, and
 * the fitting and identity sections hand the raw string to builder methods. The methods share only
 * the read-only fields set in the constructor and never call one another, so each can run on its
 * own.
 */
using System;
using System.Linq;
using System.Xml;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Engineering.Firmware.Data;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tatra100
{
    /// <summary>
    /// Used for instrument MDAs that were serialized with an algorithm version that is backwards
    /// compatible with the current default algorithm version, e.g. is in the list returned by
    /// Firmware.Data.Compatibility.CompatibilityTablesManager.CompatibilityTables.AlgorithmVersionBackCompatibilityTable[InstrumentModelId.Bali200FTRHI][current algorithm version]. 
    /// </summary>
    internal class CompatibleFirmwareTatraInstrumentDeserializer : ITatraInstrumentDeserializer
    {
        /// <summary>
        /// Destination instrument. The fitting MDA, model, memories, self-diagnostics, reminder
        /// date and linked memories are written through this reference.
        /// </summary>
        private readonly TatraInstrument m_tatraInstrument;
        /// <summary>
        /// The destination viewed as an EngineeringInstrument. Every parameter block, the identity
        /// and the algorithm version are written through it, and it is also passed as the third
        /// argument to each SerializeCommonParametersByMemoryType call.
        /// </summary>
        private readonly EngineeringInstrument m_engineeringInstrument;
        /// <summary>
        /// Kept as a string because DeserializeFittingMDA and DeserializeIdentityMDA pass it to
        /// builder methods that parse it themselves rather than reading m_xmlDocument.
        /// </summary>
        private readonly string m_serializedData;
        /// <summary>
        /// Parsed once and then only read. It is used to test whether a section element exists
        /// anywhere in the document and to fetch the first such element's inner XML.
        /// </summary>
        private readonly XmlDocument m_xmlDocument;
        /// <summary>
        /// Source instrument built from the same string. Its Definition is checked so that
        /// self-learning states are copied only when source and destination both support the
        /// feature.
        /// </summary>
        private readonly IAudiologyInstrument m_AIFromSerializedData;
        /// <summary>
        /// Same object as m_AIFromSerializedData, typed as EngineeringInstrument; C# allows no
        /// user-defined conversion from an interface, so the cast cannot create a new object. It is
        /// the source of every block copy: its parameters for one memory type are serialized and
        /// then applied to the destination.
        /// </summary>
        private readonly EngineeringInstrument m_EIFromSerializedData;

        /// <summary>
        /// All parsing happens here, before any Deserialize method runs. If the string is malformed
        /// or the built instrument has the wrong type, construction throws and no section is read.
        /// </summary>
        public CompatibleFirmwareTatraInstrumentDeserializer(TatraInstrument tatraInstrument,
            string serializedData)
        {
            m_tatraInstrument = tatraInstrument;
            // An explicit cast: it throws InvalidCastException here if the destination is not an
            // EngineeringInstrument, so the later methods never meet that case.
            m_engineeringInstrument = (EngineeringInstrument)tatraInstrument;
            m_serializedData = serializedData;

            m_xmlDocument = new XmlDocument();
            // LoadXml throws XmlException on text that is not well-formed XML, for example an
            // empty string or text with two root elements.
            m_xmlDocument.LoadXml(serializedData);

            // This deserializes the same string a second time into an independent instrument. The
            // destination's own parameters are never read back as a source.
            m_AIFromSerializedData = AudiologyInstrumentBuilder.Deserialize(serializedData);
            // The cast throws InvalidCastException for a non-engineering result. A null result
            // passes the cast unchanged.
            m_EIFromSerializedData = (EngineeringInstrument) m_AIFromSerializedData;
        }

        /// <summary>
        /// There is no element check here. The fitting section is located by
        /// ExtractNodeReaderForFittingMDA in the raw string, not in m_xmlDocument.
        /// </summary>
        public void DeserializeFittingMDA()
        {
            var nodeReader = TatraInstrumentBuilder.ExtractNodeReaderForFittingMDA(m_serializedData);
            m_tatraInstrument.FittingMDA.DeserializeIntoForUndo(nodeReader);
            // This follows the MDA load so that the model update runs against the freshly
            // deserialized fitting MDA. The false argument is passed through as given.
            m_tatraInstrument.Model.SetModelingVentAndAcousticPlumbingItemFromMDAWithoutLevelUpdates(false);
        }

        /// <summary>
        /// Unlike the other methods, this returns the result to the caller and writes nothing to
        /// the destination itself.
        /// </summary>
        public IAudiologyIdentityMdaV1 DeserializeIdentityMDA()
        {
            // Both casts throw InvalidCastException if the instrument's builder is not a
            // TatraInstrumentBuilder, or if the returned object does not implement
            // IAudiologyIdentityMdaV1.
            return (IAudiologyIdentityMdaV1)((TatraInstrumentBuilder)m_tatraInstrument.InstrumentBuilder).DeserializeIdentityMDA(m_serializedData);
        }

        public void DeserializeFirmwareVersion()
        {
            // GetElementsByTagName matches the exact element name at any depth of the document, so
            // the section need not sit directly under the root.
            var sectionFirmwareVersionNodes = m_xmlDocument.GetElementsByTagName("SectionFirmwareVersion");
            if (sectionFirmwareVersionNodes.Count > 0)
            {
                // Algorithm version should not be changing in a feature that needs this compatibility. but we set it anyway
                var algorithmVersionMDA = ((XmlElement) sectionFirmwareVersionNodes[0]).InnerXml;
                // Only the first matching element is used. Its inner XML, meaning its children as
                // markup text rather than the element tag itself, is passed for the destination to
                // read the algorithm version from.
                Hia.HIAInstrument.DeserializeAlgorithmVersionInto(m_engineeringInstrument, algorithmVersionMDA);
            }
        }

        /// <summary>
        /// Shared pattern of the block methods. The element check only decides whether to copy; the
        /// element's own contents are not read. The values come from m_EIFromSerializedData,
        /// serialized for one memory type first as text and then as comma-separated values. Each
        /// string is then applied to the destination in that order.
        /// </summary>
        public void DeserializeMicAndRecvrCalibExtensionData()
        {
            var sectionMicAndRecvrCalibExtensionNodes = m_xmlDocument.GetElementsByTagName("MicAndRecvrCalibExtensionData");

            if (sectionMicAndRecvrCalibExtensionNodes.Count > 0)
            {
                // Tatra IA EI common parameter MemoryType = MicAndRecvrCalibExtensionData

                // The IA EI common parameter list serialized to XML (via value indenitifer names) included in 'm_serializedData'
                //  does not match between IA and EI, which is made worse when converting, so we copy over the parameter values despite compatibility issues
                var micAndRecvrCalibExtensionDataSerializedAsXmlIA = m_EIFromSerializedData.SerializeCommonParametersByMemoryType(
                    MemoryTypeID.MemType_MicAndRecvrCalibExtensionData,
                    EngineeringInstrument.SerializationParameterFormat.Text,
                    m_engineeringInstrument);
                // Second serialization of the same memory type, this time in comma-separated form.
                // Both forms are applied below.
                var micAndRecvrCalibExtensionDataSerializedAsCSVIA =
                    m_EIFromSerializedData.SerializeCommonParametersByMemoryType(
                        MemoryTypeID.MemType_MicAndRecvrCalibExtensionData,
                        EngineeringInstrument.SerializationParameterFormat.CommaSeparatedValues,
                        m_engineeringInstrument);

                // EI MDA only includes "values", makes it a bit more complicated to make sure we are deserializing into the correct ones,
                //  but gets around the name issue
                m_engineeringInstrument.DeserializeParameters(
                    micAndRecvrCalibExtensionDataSerializedAsXmlIA,
                    false);
                // The comma-separated pass runs after the text pass. Swapping the two calls
                // changes which form is written to the destination last.
                m_engineeringInstrument.DeserializeParameters(
                    micAndRecvrCalibExtensionDataSerializedAsCSVIA,
                    false);
            }
        }

        /// <summary>
        /// Same two-pass copy for MemType_FirmwareFeatureVersions. It runs only if a
        /// FirmwareFeatureVersions element exists anywhere in the document.
        /// </summary>
        public void DeserializeFirmwareFeatureVersions()
        {
            var firmwareFeatureVersionsNodes = m_xmlDocument.GetElementsByTagName("FirmwareFeatureVersions");
            if (firmwareFeatureVersionsNodes.Count > 0)
            {
                // Tatra IA EI common parameter MemoryType = FirmwareFeatureVersions

                // The IA EI common parameter list serialized to XML (via value indenitifer names) included in 'serializedMda'
                //  does not match between IA and EI, which is made worse when converting, so we copy over the parameter values having to do value ident strings
                var firmwareFeatureVersionsSerializedAsXmlIA =
                    m_EIFromSerializedData.SerializeCommonParametersByMemoryType(
                        MemoryTypeID.MemType_FirmwareFeatureVersions,
                        EngineeringInstrument.SerializationParameterFormat.Text,
                        m_engineeringInstrument);
                // Comma-separated form of the feature-version block, applied after the text form.
                var firmwareFeatureVersionsSerializedAsCSVIA =
                    m_EIFromSerializedData.SerializeCommonParametersByMemoryType(
                        MemoryTypeID.MemType_FirmwareFeatureVersions,
                        EngineeringInstrument.SerializationParameterFormat.CommaSeparatedValues,
                        m_engineeringInstrument);

                // EI MDA only includes "values", makes it a bit more complicated to make sure we are deserializing into the correct ones,
                //  but gets around the name issue
                m_engineeringInstrument.DeserializeParameters(
                    firmwareFeatureVersionsSerializedAsXmlIA,
                    false);
                // Second and last write for this block.
                m_engineeringInstrument.DeserializeParameters(
                    firmwareFeatureVersionsSerializedAsCSVIA,
                    false);
            }
        }

        /// <summary>
        /// A WIC_Configuration element gates the copy. The block copied is
        /// MemType_WIC_Configuration, whatever the local variable names suggest.
        /// </summary>
        public void DeserializeSurfWirelessConfiguration()
        {
            var surfWirelessNodes = m_xmlDocument.GetElementsByTagName("WIC_Configuration");

            if (surfWirelessNodes.Count > 0)
            {
                // Tatra IA EI common parameter MemoryType = WIC_Configuration

                // The IA EI common parameter list serialized to XML (via value indenitifer names) included in 'm_serializedData'
                //  does not match between IA and EI, which is made worse when converting, so we copy over the parameter values despite compatibility issues
                var miscConfigurationSerializedAsXmlIA = m_EIFromSerializedData.SerializeCommonParametersByMemoryType(
                    MemoryTypeID.MemType_WIC_Configuration,
                    EngineeringInstrument.SerializationParameterFormat.Text,
                    m_engineeringInstrument);
                // Comma-separated form of the WIC configuration block.
                var miscConfigurationSerializedAsCSVIA =
                    m_EIFromSerializedData.SerializeCommonParametersByMemoryType(
                        MemoryTypeID.MemType_WIC_Configuration,
                        EngineeringInstrument.SerializationParameterFormat.CommaSeparatedValues,
                        m_engineeringInstrument);

                // EI MDA only includes "values", makes it a bit more complicated to make sure we are deserializing into the correct ones,
                //  but gets around the name issue
                m_engineeringInstrument.DeserializeParameters(
                    miscConfigurationSerializedAsXmlIA,
                    false);
                // Applied after the text form, as in the other block methods.
                m_engineeringInstrument.DeserializeParameters(
                    miscConfigurationSerializedAsCSVIA,
                    false);
            }
        }

        /// <summary>
        /// An AutoAcclimatizationLog element gates the copy of MemType_AutoAcclimatizationLog in
        /// both forms.
        /// </summary>
        public void DeserializeAutoAcclimatizationLog()
        {
            var aaLogNodes = m_xmlDocument.GetElementsByTagName("AutoAcclimatizationLog");

            if (aaLogNodes.Count > 0)
            {
                // Tatra IA EI common parameter MemoryType = AALogs

                // The IA EI common parameter list serialized to XML (via value indenitifer names) included in 'm_serializedData'
                //  does not match between IA and EI, which is made worse when converting, so we copy over the parameter values despite compatibility issues
                var AALogsSerializedAsXmlIA = m_EIFromSerializedData.SerializeCommonParametersByMemoryType(
                    MemoryTypeID.MemType_AutoAcclimatizationLog,
                    EngineeringInstrument.SerializationParameterFormat.Text,
                    m_engineeringInstrument);
                // Comma-separated form of the log block.
                var AALogsSerializedAsCSVIA =
                    m_EIFromSerializedData.SerializeCommonParametersByMemoryType(
                        MemoryTypeID.MemType_AutoAcclimatizationLog,
                        EngineeringInstrument.SerializationParameterFormat.CommaSeparatedValues,
                        m_engineeringInstrument);

                // EI MDA only includes "values", makes it a bit more complicated to make sure we are deserializing into the correct ones,
                //  but gets around the name issue
                m_engineeringInstrument.DeserializeParameters(
                    AALogsSerializedAsXmlIA,
                    false);
                // The text form is applied first, then this one.
                m_engineeringInstrument.DeserializeParameters(
                    AALogsSerializedAsCSVIA,
                    false);
            }
        }

        /// <summary>
        /// An OCLMaxThreshold element gates the copy of MemType_OCLMaxThreshold in both forms.
        /// </summary>
        public void DeserializeOCLMaxThreshold()
        {
            var oclMaxThresholdNodes = m_xmlDocument.GetElementsByTagName("OCLMaxThreshold");

            if (oclMaxThresholdNodes.Count > 0)
            {
                // Tatra IA EI common parameter MemoryType = OCLMaxThreshold

                // The IA EI common parameter list serialized to XML (via value indenitifer names) included in 'm_serializedData'
                //  does not match between IA and EI, which is made worse when converting, so we copy over the parameter values despite compatibility issues
                var oclMaxThresholdSerializedAsXmlIA = m_EIFromSerializedData.SerializeCommonParametersByMemoryType(
                    MemoryTypeID.MemType_OCLMaxThreshold,
                    EngineeringInstrument.SerializationParameterFormat.Text,
                    m_engineeringInstrument);
                // Comma-separated form of the threshold block.
                var oclMaxThresholdSerializedAsCSVIA =
                    m_EIFromSerializedData.SerializeCommonParametersByMemoryType(
                        MemoryTypeID.MemType_OCLMaxThreshold,
                        EngineeringInstrument.SerializationParameterFormat.CommaSeparatedValues,
                        m_engineeringInstrument);

                // EI MDA only includes "values", makes it a bit more complicated to make sure we are deserializing into the correct ones,
                //  but gets around the name issue
                m_engineeringInstrument.DeserializeParameters(
                    oclMaxThresholdSerializedAsXmlIA,
                    false);
                // Last write for the threshold block.
                m_engineeringInstrument.DeserializeParameters(
                    oclMaxThresholdSerializedAsCSVIA,
                    false);
            }
        }

        /// <summary>
        /// A single Indicators element gates every Gen3 indicator block at once. Individual
        /// indicator blocks are not checked in the document.
        /// </summary>
        public void DeserializeIndicatorBlocks()
        {
            if (m_xmlDocument.GetElementsByTagName("Indicators").Count > 0)
            {
                // Keeps only the blocks whose memory exists in the destination's firmware data, so
                // blocks the destination lacks are skipped rather than written. The filter is lazy
                // and is evaluated as the foreach below enumerates.
                var indicatorBlocks = CommonAdjustmentFunctions.Tesla.GetGen3IndicatorBlocks()
                    .Where(m => m_engineeringInstrument.FirmwareData.MemoryBlockExists(m));

                // Each remaining block gets its own text and comma-separated serialization from
                // the source, applied in that order.
                foreach (var indicatorBlock in indicatorBlocks)
                {
                    // These MemoryTypeIDs map to a Consolidated Parameter Object (ParameterList) containing:
                    //  1 or more parameters (probably getting over 100-parameter limit)
                    var serializedAsXmlIA = m_EIFromSerializedData.SerializeCommonParametersByMemoryType(
                        indicatorBlock,
                        EngineeringInstrument.SerializationParameterFormat.Text,
                        m_engineeringInstrument);
                    var serializedAsCSVIA = m_EIFromSerializedData.SerializeCommonParametersByMemoryType(
                        indicatorBlock,
                        EngineeringInstrument.SerializationParameterFormat.CommaSeparatedValues,
                        m_engineeringInstrument);

                    // Text form first, then the comma-separated form below.
                    m_engineeringInstrument.DeserializeParameters(serializedAsXmlIA, false);
                    m_engineeringInstrument.DeserializeParameters(serializedAsCSVIA, false);
                }
            }
        }

        /// <summary>
        /// Each block is gated by an element named after its enum name from the last underscore
        /// onward, underscore included.
        /// </summary>
        public void DeserializeBluetoothAccessoryMemoryBlocks()
        {
            // Worked suffixes: BAP gives "_BAP", DFA gives "_DFA", Direct_Stream gives "_Stream",
            // and both Remote_Control and Volume_Control give "_Control". Those last two are
            // therefore copied together or not at all.
            var bluetoothAccessoryMemoryBlocks = new[]
            {
                MemoryTypeID.MemType_Bluetooth_Accessory_BAP,
                MemoryTypeID.MemType_Bluetooth_Accessory_DFA,
                MemoryTypeID.MemType_Bluetooth_Accessory_Direct_Stream,
                MemoryTypeID.MemType_Bluetooth_Accessory_Remote_Control,
                MemoryTypeID.MemType_Bluetooth_Accessory_Volume_Control
            };

            foreach (var bluetoothAccessoryBlock in bluetoothAccessoryMemoryBlocks)
            {
                // Enum ToString gives the member name, for example
                // "MemType_Bluetooth_Accessory_DFA".
                var bluetoothBlockName = bluetoothAccessoryBlock.ToString();
                // LastIndexOf returns the position of the final underscore, and Substring keeps
                // from there. So "MemType_Bluetooth_Accessory_DFA" becomes "_DFA", not "DFA".
                bluetoothBlockName = bluetoothBlockName.Substring(bluetoothBlockName.LastIndexOf("_", StringComparison.Ordinal));
                // Exact, case-sensitive name match anywhere in the document. A "_DFA" element that
                // belongs to another section also satisfies this test.
                if (m_xmlDocument.GetElementsByTagName(bluetoothBlockName).Count > 0)
                {
                    var streamSettingsSerializedAsXmlIA = m_EIFromSerializedData.SerializeCommonParametersByMemoryType(
                        bluetoothAccessoryBlock,
                        EngineeringInstrument.SerializationParameterFormat.Text,
                        m_engineeringInstrument);
                    var streamSettingsSerializedAsCSVIA =
                        m_EIFromSerializedData.SerializeCommonParametersByMemoryType(
                            bluetoothAccessoryBlock,
                            EngineeringInstrument.SerializationParameterFormat.CommaSeparatedValues,
                            m_engineeringInstrument);

                    // Both serialized forms of this accessory block are applied, text first.
                    m_engineeringInstrument.DeserializeParameters(
                        streamSettingsSerializedAsXmlIA,
                        false);
                    m_engineeringInstrument.DeserializeParameters(
                        streamSettingsSerializedAsCSVIA,
                        false);
                }
            }
        }

        /// <summary>
        /// Same underscore-suffix gating as the Bluetooth accessory blocks.
        /// </summary>
        public void DeserializeStreamSettingsPerInputTypeBlocks()
        {
            // Worked suffixes: DirectAudio gives "_DirectAudio", DirectAudio_1 to DirectAudio_6
            // give "_1" to "_6", and DEFAULT gives "_DEFAULT". BAP and DFA give "_BAP" and "_DFA",
            // the same tags that gate the Bluetooth accessory blocks.
            var streamSettingsPerInputTypeMemoryBlocks = new[]
            {
                MemoryTypeID.MemType_StreamSettingsPerInputType_BAP,
                MemoryTypeID.MemType_StreamSettingsPerInputType_DEFAULT,
                MemoryTypeID.MemType_StreamSettingsPerInputType_DFA,
                MemoryTypeID.MemType_StreamSettingsPerInputType_DirectAudio,
                MemoryTypeID.MemType_StreamSettingsPerInputType_DirectAudio_1,
                MemoryTypeID.MemType_StreamSettingsPerInputType_DirectAudio_2,
                MemoryTypeID.MemType_StreamSettingsPerInputType_DirectAudio_3,
                MemoryTypeID.MemType_StreamSettingsPerInputType_DirectAudio_4,
                MemoryTypeID.MemType_StreamSettingsPerInputType_DirectAudio_5,
                MemoryTypeID.MemType_StreamSettingsPerInputType_DirectAudio_6,
                MemoryTypeID.MemType_StreamSettingsPerInputType_LARInput,
                MemoryTypeID.MemType_StreamSettingsPerInputType_MUTE,
                MemoryTypeID.MemType_StreamSettingsPerInputType_RC,
                MemoryTypeID.MemType_StreamSettingsPerInputType_VC,
                MemoryTypeID.MemType_StreamSettingsPerInputType_FirstMicInput,
                MemoryTypeID.MemType_StreamSettingsPerInputType_VoiceAudio

            };

            // Each block is tested and copied independently, so any subset of these blocks may be
            // written.
            foreach (var inputTypeBlock in streamSettingsPerInputTypeMemoryBlocks)
            {
                var inputTypeBlockName = inputTypeBlock.ToString();
                // For example, "MemType_StreamSettingsPerInputType_FirstMicInput" becomes
                // "_FirstMicInput".
                inputTypeBlockName = inputTypeBlockName.Substring(inputTypeBlockName.LastIndexOf("_", StringComparison.Ordinal));
                if (m_xmlDocument.GetElementsByTagName(inputTypeBlockName).Count > 0)
                {
                    var streamSettingsSerializedAsXmlIA = m_EIFromSerializedData.SerializeCommonParametersByMemoryType(
                        inputTypeBlock,
                        EngineeringInstrument.SerializationParameterFormat.Text,
                        m_engineeringInstrument);
                    var streamSettingsSerializedAsCSVIA =
                        m_EIFromSerializedData.SerializeCommonParametersByMemoryType(
                            inputTypeBlock,
                            EngineeringInstrument.SerializationParameterFormat.CommaSeparatedValues,
                            m_engineeringInstrument);

                    // Text form first, then the comma-separated form.
                    m_engineeringInstrument.DeserializeParameters(
                        streamSettingsSerializedAsXmlIA,
                        false);
                    m_engineeringInstrument.DeserializeParameters(
                        streamSettingsSerializedAsCSVIA,
                        false);
                }
            }
        }
        /// <summary>
        /// A PairedDeviceTypes element gates the copy of MemType_PairedDeviceTypesStorage in both
        /// forms.
        /// </summary>
        public void DeserializePairedDeviceTypes()
        {
            if (m_xmlDocument.GetElementsByTagName("PairedDeviceTypes").Count > 0)
            {
                var serializedAsXmlIA = m_EIFromSerializedData.SerializeCommonParametersByMemoryType(
                    MemoryTypeID.MemType_PairedDeviceTypesStorage,
                    EngineeringInstrument.SerializationParameterFormat.Text, m_engineeringInstrument);

                var serializedAsCSVIA = m_EIFromSerializedData.SerializeCommonParametersByMemoryType(
                    MemoryTypeID.MemType_PairedDeviceTypesStorage,
                    EngineeringInstrument.SerializationParameterFormat.CommaSeparatedValues,
                    m_engineeringInstrument);

                // Text form first, comma-separated second.
                m_engineeringInstrument.DeserializeParameters(serializedAsXmlIA, false);
                m_engineeringInstrument.DeserializeParameters(serializedAsCSVIA, false);
            }
        }

        /// <summary>
        /// Two independent checks follow. "IMU" gates MemType_IMU_Storage and "IMU_Double_Tap"
        /// gates MemType_IMU_Tap_Data. Name matching is exact, so an IMU_Double_Tap element alone
        /// does not trigger the first copy. Either copy, both or neither may run.
        /// </summary>
        public void DeserializeIMUBlocks()
        {
            if (m_xmlDocument.GetElementsByTagName("IMU").Count > 0)
            {
                var serializedAsXmlIA = m_EIFromSerializedData.SerializeCommonParametersByMemoryType(
                    MemoryTypeID.MemType_IMU_Storage,
                    EngineeringInstrument.SerializationParameterFormat.Text, m_engineeringInstrument);

                var serializedAsCSVIA = m_EIFromSerializedData.SerializeCommonParametersByMemoryType(
                    MemoryTypeID.MemType_IMU_Storage,
                    EngineeringInstrument.SerializationParameterFormat.CommaSeparatedValues,
                    m_engineeringInstrument);

                m_engineeringInstrument.DeserializeParameters(serializedAsXmlIA, false);
                m_engineeringInstrument.DeserializeParameters(serializedAsCSVIA, false);
            }

            // The tap-data block is copied whether or not the IMU storage block was.
            if (m_xmlDocument.GetElementsByTagName("IMU_Double_Tap").Count > 0)
            {
                var serializedAsXmlIA = m_EIFromSerializedData.SerializeCommonParametersByMemoryType(
                    MemoryTypeID.MemType_IMU_Tap_Data,
                    EngineeringInstrument.SerializationParameterFormat.Text, m_engineeringInstrument);

                var serializedAsCSVIA = m_EIFromSerializedData.SerializeCommonParametersByMemoryType(
                    MemoryTypeID.MemType_IMU_Tap_Data,
                    EngineeringInstrument.SerializationParameterFormat.CommaSeparatedValues, m_engineeringInstrument);

                m_engineeringInstrument.DeserializeParameters(serializedAsXmlIA, false);
                m_engineeringInstrument.DeserializeParameters(serializedAsCSVIA, false);
            }
        }

        /// <summary>
        /// A FallEmergency element gates the copy of MemType_IMU_FE_Storage in both forms.
        /// </summary>
        public void DeserializeFallEmergencyBlocks()
        {
            if (m_xmlDocument.GetElementsByTagName("FallEmergency").Count > 0)
            {
                var serializedAsXmlIA = m_EIFromSerializedData.SerializeCommonParametersByMemoryType(
                    MemoryTypeID.MemType_IMU_FE_Storage,
                    EngineeringInstrument.SerializationParameterFormat.Text, m_engineeringInstrument);

                var serializedAsCSVIA = m_EIFromSerializedData.SerializeCommonParametersByMemoryType(
                    MemoryTypeID.MemType_IMU_FE_Storage,
                    EngineeringInstrument.SerializationParameterFormat.CommaSeparatedValues,
                    m_engineeringInstrument);

                m_engineeringInstrument.DeserializeParameters(serializedAsXmlIA, false);
                m_engineeringInstrument.DeserializeParameters(serializedAsCSVIA, false);
            }
        }

        /// <summary>
        /// A NearFieldMagneticInduction element gates the copy of MemType_NFMIPair_Storage in both
        /// forms.
        /// </summary>
        public void DeserializeNFMIPairedDeviceBlocks()
        {
            if (m_xmlDocument.GetElementsByTagName("NearFieldMagneticInduction").Count > 0)
            {
                var serializedAsXmlIA = m_EIFromSerializedData.SerializeCommonParametersByMemoryType(
                    MemoryTypeID.MemType_NFMIPair_Storage,
                    EngineeringInstrument.SerializationParameterFormat.Text, m_engineeringInstrument);

                var serializedAsCSVIA = m_EIFromSerializedData.SerializeCommonParametersByMemoryType(
                    MemoryTypeID.MemType_NFMIPair_Storage,
                    EngineeringInstrument.SerializationParameterFormat.CommaSeparatedValues,
                    m_engineeringInstrument);

                m_engineeringInstrument.DeserializeParameters(serializedAsXmlIA, false);
                m_engineeringInstrument.DeserializeParameters(serializedAsCSVIA, false);
            }
        }

        /// <summary>
        /// An IMUAutoSleepWake element gates the copy of MemType_IMU_AutoSleepWake in both forms.
        /// </summary>
        public void DeserializeAutoSleepWakeBlocks()
        {
            if (m_xmlDocument.GetElementsByTagName("IMUAutoSleepWake").Count > 0)
            {
                var serializedAsXmlIA = m_EIFromSerializedData.SerializeCommonParametersByMemoryType(
                    MemoryTypeID.MemType_IMU_AutoSleepWake,
                    EngineeringInstrument.SerializationParameterFormat.Text, m_engineeringInstrument);

                var serializedAsCSVIA = m_EIFromSerializedData.SerializeCommonParametersByMemoryType(
                    MemoryTypeID.MemType_IMU_AutoSleepWake,
                    EngineeringInstrument.SerializationParameterFormat.CommaSeparatedValues,
                    m_engineeringInstrument);

                m_engineeringInstrument.DeserializeParameters(serializedAsXmlIA, false);
                m_engineeringInstrument.DeserializeParameters(serializedAsCSVIA, false);
            }
        }

        /// <summary>
        /// The first gate is a feature of the destination, not an element in the document. The
        /// block list then depends on the destination's product family, and each block is gated by
        /// its underscore suffix, as for the Bluetooth accessory blocks.
        /// </summary>
        public void DeserializeODATScenarioBlocks()
        {
            var instrumentSupportsOnDemandAdaptiveTuning =
                    m_tatraInstrument.Has(AudiologyFeature.OnDemandAdaptiveTuning);
            
            if (instrumentSupportsOnDemandAdaptiveTuning)
            {
                // The list comes from the destination's product family, not from the source
                // instrument's definition.
                var ODATScenarioBlocks =
                    CommonAdjustmentFunctions.GetAdaptiveTuningScenarioBlocks(
                        m_tatraInstrument.Definition.AudiologyInstrumentConfig.ProductFamily);

                foreach (var ODATScenarioBlock in ODATScenarioBlocks)
                {
                    var ODATScenarioBlockName = ODATScenarioBlock.ToString();
                    // If a returned ID's name had no underscore, for example an undefined enum
                    // value printed as a number, LastIndexOf would return -1 and Substring would
                    // throw ArgumentOutOfRangeException.
                    ODATScenarioBlockName = ODATScenarioBlockName.Substring(ODATScenarioBlockName.LastIndexOf(
                        "_",
                        StringComparison.Ordinal));

                    // Only scenario blocks with a matching suffix element are copied, text form
                    // first and comma-separated form second.
                    if (m_xmlDocument.GetElementsByTagName(ODATScenarioBlockName).Count > 0)
                    {
                        var serializedAsXmlIA = m_EIFromSerializedData.SerializeCommonParametersByMemoryType(
                            ODATScenarioBlock,
                            EngineeringInstrument.SerializationParameterFormat.Text,
                            m_engineeringInstrument);
                        var serializedAsCSVIA =
                            m_EIFromSerializedData.SerializeCommonParametersByMemoryType(
                                ODATScenarioBlock,
                                EngineeringInstrument.SerializationParameterFormat.CommaSeparatedValues,
                                m_engineeringInstrument);

                        m_engineeringInstrument.DeserializeParameters(serializedAsXmlIA, false);
                        m_engineeringInstrument.DeserializeParameters(serializedAsCSVIA, false);
                    }
                }
            }
        }

        public void DeserializeBluetoothMemoryBlocks()
        {
            
        }

        /// <summary>
        /// A SectionReceiverLinearity element gates the two-pass copy of MemType_ReceiverLinearity.
        /// </summary>
        public void DeserializeReceiverLinearity()
        {
            var sectionReceiverLinearityNodes = m_xmlDocument.GetElementsByTagName("SectionReceiverLinearity");
            if (sectionReceiverLinearityNodes.Count > 0)
            {
                // Tatra IA has section Receiver Linearity (a ParameterList/serializable which maps to memory 85) as a IA_Parameter, 
                // EI has it as a CommonParameter.
                // As such, we can copy over the parameters directly using the MemoryTypeID.

                // The IA EI common parameter list serialized to XML does not match between
                //    IA and EI, which is made worse when converting, so we copy over the
                //    parameter values despite the above

                // The IA EI common parameter list serialized to csv does not match between
                //    IA and EI, which is made worse when converting, so we copy over the
                //    parameter values despite the above

                var receiverLinearitySerializedAsXmlIA = m_EIFromSerializedData.SerializeCommonParametersByMemoryType(
                    MemoryTypeID.MemType_ReceiverLinearity, EngineeringInstrument.SerializationParameterFormat.Text,
                    m_engineeringInstrument);
                // Comma-separated form of the receiver linearity block.
                var receiverLinearitySerializedAsCSVIA =
                    m_EIFromSerializedData.SerializeCommonParametersByMemoryType(
                        MemoryTypeID.MemType_ReceiverLinearity,
                        EngineeringInstrument.SerializationParameterFormat.CommaSeparatedValues,
                        m_engineeringInstrument);

                // Text form applied first, then the comma-separated form.
                m_engineeringInstrument.DeserializeParameters(receiverLinearitySerializedAsXmlIA, false);
                m_engineeringInstrument.DeserializeParameters(receiverLinearitySerializedAsCSVIA, false);
            }
        }

        /// <summary>
        /// Memories one to four share this shape. A SectionMemoryN element gates the copy of the
        /// matching memory type in both forms, taken from the source instrument rather than from
        /// the element's text.
        /// </summary>
        public void DeserializeMemory1()
        {
            var sectionMemory1Nodes = m_xmlDocument.GetElementsByTagName("SectionMemory1");
            if (sectionMemory1Nodes.Count > 0)
            {
                var memory1SerializedAsXmlIA = m_EIFromSerializedData.SerializeCommonParametersByMemoryType(
                    MemoryTypeID.MemType_MemoryOne, EngineeringInstrument.SerializationParameterFormat.Text,
                    m_engineeringInstrument);
                // Comma-separated form of memory one.
                var memory1SerializedAsCSVIA =
                    m_EIFromSerializedData.SerializeCommonParametersByMemoryType(
                        MemoryTypeID.MemType_MemoryOne,
                        EngineeringInstrument.SerializationParameterFormat.CommaSeparatedValues,
                        m_engineeringInstrument);

                // Text form first, then the comma-separated form.
                m_engineeringInstrument.DeserializeParameters(memory1SerializedAsXmlIA, false);
                m_engineeringInstrument.DeserializeParameters(memory1SerializedAsCSVIA, false);
            }
        }

        /// <summary>
        /// SectionMemory2 gates the copy of MemType_MemoryTwo.
        /// </summary>
        public void DeserializeMemory2()
        {
            var sectionMemory2Nodes = m_xmlDocument.GetElementsByTagName("SectionMemory2");
            if (sectionMemory2Nodes.Count > 0)
            {
                var memory2SerializedAsXmlIA = m_EIFromSerializedData.SerializeCommonParametersByMemoryType(
                    MemoryTypeID.MemType_MemoryTwo, EngineeringInstrument.SerializationParameterFormat.Text,
                    m_engineeringInstrument);
                var memory2SerializedAsCSVIA =
                    m_EIFromSerializedData.SerializeCommonParametersByMemoryType(
                        MemoryTypeID.MemType_MemoryTwo,
                        EngineeringInstrument.SerializationParameterFormat.CommaSeparatedValues,
                        m_engineeringInstrument);

                m_engineeringInstrument.DeserializeParameters(memory2SerializedAsXmlIA, false);
                m_engineeringInstrument.DeserializeParameters(memory2SerializedAsCSVIA, false);
            }
        }

        /// <summary>
        /// SectionMemory3 gates the copy of MemType_MemoryThree.
        /// </summary>
        public void DeserializeMemory3()
        {
            var sectionMemory3Nodes = m_xmlDocument.GetElementsByTagName("SectionMemory3");
            if (sectionMemory3Nodes.Count > 0)
            {
                var memory3SerializedAsXmlIA = m_EIFromSerializedData.SerializeCommonParametersByMemoryType(
                    MemoryTypeID.MemType_MemoryThree, EngineeringInstrument.SerializationParameterFormat.Text,
                    m_engineeringInstrument);
                var memory3SerializedAsCSVIA =
                    m_EIFromSerializedData.SerializeCommonParametersByMemoryType(
                        MemoryTypeID.MemType_MemoryThree,
                        EngineeringInstrument.SerializationParameterFormat.CommaSeparatedValues,
                        m_engineeringInstrument);

                m_engineeringInstrument.DeserializeParameters(memory3SerializedAsXmlIA, false);
                m_engineeringInstrument.DeserializeParameters(memory3SerializedAsCSVIA, false);
            }
        }

        /// <summary>
        /// SectionMemory4 gates the copy of MemType_MemoryFour.
        /// </summary>
        public void DeserializeMemory4()
        {
            var sectionMemory4Nodes = m_xmlDocument.GetElementsByTagName("SectionMemory4");
            if (sectionMemory4Nodes.Count > 0)
            {
                var memory4SerializedAsXmlIA = m_EIFromSerializedData.SerializeCommonParametersByMemoryType(
                    MemoryTypeID.MemType_MemoryFour, EngineeringInstrument.SerializationParameterFormat.Text,
                    m_engineeringInstrument);
                var memory4SerializedAsCSVIA =
                    m_EIFromSerializedData.SerializeCommonParametersByMemoryType(
                        MemoryTypeID.MemType_MemoryFour,
                        EngineeringInstrument.SerializationParameterFormat.CommaSeparatedValues,
                        m_engineeringInstrument);

                m_engineeringInstrument.DeserializeParameters(memory4SerializedAsXmlIA, false);
                m_engineeringInstrument.DeserializeParameters(memory4SerializedAsCSVIA, false);
            }
        }

        /// <summary>
        /// Unlike memories one to four, the first SectionMemory5 element's inner XML goes straight
        /// to the destination and the source instrument is not used. An empty element passes an
        /// empty string.
        /// </summary>
        public void DeserializeMemory5()
        {
            var sectionMemory5Nodes = m_xmlDocument.GetElementsByTagName("SectionMemory5");
            if (sectionMemory5Nodes.Count > 0)
            {
                var sectionMemory5 = ((XmlElement) sectionMemory5Nodes[0]).InnerXml;
                // The element's inner XML is applied as is. No text or comma-separated
                // serialization happens here.
                m_engineeringInstrument.DeserializeParameters(sectionMemory5, false);
            }
        }

        /// <summary>
        /// Same direct inner-XML path as memory five, for the first SectionMemory6 element.
        /// </summary>
        public void DeserializeMemory6()
        {
            var sectionMemory6Nodes = m_xmlDocument.GetElementsByTagName("SectionMemory6");
            if (sectionMemory6Nodes.Count > 0)
            {
                var sectionMemory6 = ((XmlElement) sectionMemory6Nodes[0]).InnerXml;
                m_engineeringInstrument.DeserializeParameters(sectionMemory6, false);
            }
        }

        public void DeserializeSelfLearningStates()
        {
            // DE54691, DT59742: Only deserialize SL states if the *destination* instrument
            //  supports SelfLearning. This is because the IAs are deserialized to determine
            //  MemoryCount, and the hidden SL memory may not exist (e.g., Tatra 90 and Kiwi 90)
            if (m_tatraInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.SelfLearning)
                && m_AIFromSerializedData.Definition.SupportsAudiologyFeature(AudiologyFeature.SelfLearning))
            {
                // Covers every memory of the destination, so each memory's self-learning receives
                // the same input.
                var memories = m_tatraInstrument.GetAllMemories();
                foreach (var memory in memories)
                {
                    // Each memory receives the whole document's markup, not only a section of it.
                    memory.SelfLearning.DeserializeStateData(m_xmlDocument.InnerXml);
                }
            }
        }

        /// <summary>
        /// Copies MemType_Global_Digital in text form only. There is no comma-separated pass in
        /// this method.
        /// </summary>
        public void DeserializeGlobalParameters_Digital()
        {
            var sectionGlobalParameters_DigitalNodes = m_xmlDocument.GetElementsByTagName("SectionGlobalParameters_Digital");
            if (sectionGlobalParameters_DigitalNodes.Count > 0)
            {
                var globalParameters_DigitalAsXmlIA =
                    m_EIFromSerializedData.SerializeCommonParametersByMemoryType(
                        MemoryTypeID.MemType_Global_Digital,
                        EngineeringInstrument.SerializationParameterFormat.Text,
                        m_engineeringInstrument);

                // A single write. This method makes no second pass.
                m_engineeringInstrument.DeserializeParameters(globalParameters_DigitalAsXmlIA, false);
            }
        }

        public void DeserializeGlobalParameters_Acoustic()
        {
            var sectionGlobalParameters_AcousticNodes = m_xmlDocument.GetElementsByTagName("SectionGlobalParameters_Acoustic");
            if (sectionGlobalParameters_AcousticNodes.Count > 0)
            {
                var globalParameters_AcousticAsCSVIA =
                    m_EIFromSerializedData.SerializeCommonParametersByMemoryType(
                        MemoryTypeID.MemType_Global_Digital,
                        EngineeringInstrument.SerializationParameterFormat.CommaSeparatedValues,
                        m_engineeringInstrument);

                m_engineeringInstrument.DeserializeParameters(globalParameters_AcousticAsCSVIA, false);
            }
        }

        /// <summary>
        /// The identity is read from the first SectionEngineeringIdentityMDA element's inner XML.
        /// </summary>
        public void DeserializeEngineeringIdentity()
        {
            var sectionEngineeringIdentityNodes = m_xmlDocument.GetElementsByTagName("SectionEngineeringIdentityMDA");
            if (sectionEngineeringIdentityNodes.Count > 0)
            {
                var sectionEngineeringIdentity = ((XmlElement) sectionEngineeringIdentityNodes[0]).InnerXml;
                // Empty content and the literal "0" are both skipped. For example,
                // <SectionEngineeringIdentityMDA>0</SectionEngineeringIdentityMDA> leaves the
                // destination's identity unchanged.
                if (!String.IsNullOrEmpty(sectionEngineeringIdentity) && sectionEngineeringIdentity != "0")
                {
                    m_engineeringInstrument.DeserializeIdentity(sectionEngineeringIdentity);
                }
            }
        }

        public void DeserializeDataLog()
        {
            var sectionDataLogNodes = m_xmlDocument.GetElementsByTagName("SectionDataLog");
        }

        /// <summary>
        /// The first SectionSelfDiagnostics element's inner XML is applied to the destination's
        /// self-diagnostics.
        /// </summary>
        public void DeserializeSelfDiagnostics()
        {
            var sectionSelfDiagnosticsNodes = m_xmlDocument.GetElementsByTagName("SectionSelfDiagnostics");
            if (sectionSelfDiagnosticsNodes.Count > 0)
            {
                var sectionSelfDiagnostics = ((XmlElement) sectionSelfDiagnosticsNodes[0]).InnerXml;
                // An empty element, such as <SectionSelfDiagnostics/>, yields an empty string and
                // is skipped, which leaves the existing self-diagnostics untouched.
                if (!String.IsNullOrEmpty(sectionSelfDiagnostics))
                {
                    m_tatraInstrument.SelfDiagnostics.DeserializeInto(sectionSelfDiagnostics);
                }
            }
        }

        /// <summary>
        /// The first SectionModel element's inner XML is applied to the destination's model.
        /// DeserializeFittingMDA also updates the model, so the call order between the two decides
        /// which update comes last.
        /// </summary>
        public void DeserializeModel()
        {
            var sectionModelNodes = m_xmlDocument.GetElementsByTagName("SectionModel");
            if (sectionModelNodes.Count > 0)
            {
                var sectionModel = ((XmlElement) sectionModelNodes[0]).InnerXml;
                // Empty content is skipped rather than passed to DeserializeInto.
                if (!String.IsNullOrEmpty(sectionModel))
                {
                    m_tatraInstrument.Model.DeserializeInto(sectionModel);
                }
            }
        }

        /// <summary>
        /// An empty section and an unparseable one are handled differently.
        /// </summary>
        public void DeserializeReminderDate()
        {
            var sectionReminderDateNodes = m_xmlDocument.GetElementsByTagName("SectionReminderDateInterval");
            if (sectionReminderDateNodes.Count > 0)
            {
                var sectionReminderDate = ((XmlElement) sectionReminderDateNodes[0]).InnerXml;
                if (!String.IsNullOrEmpty(sectionReminderDate))
                {
                    // DateTime.TryParse reads the text using the current culture. Text it rejects,
                    // such as "soon", becomes DateTime.MinValue, while an empty element never
                    // reaches this point and leaves the reminder date unchanged.
                    if (!DateTime.TryParse(sectionReminderDate, out var date))
                    {
                        date = DateTime.MinValue;
                    }

                    // This is reached both for a parsed date and for the DateTime.MinValue
                    // fallback.
                    m_tatraInstrument.SetReminderDate(date);
                }
            }
        }

        /// <summary>
        /// There is no emptiness check here. An empty SectionLinkedMemories element passes an empty
        /// string to SetState.
        /// </summary>
        public void DeserializeLinkedMemories()
        {
            var sectionLinkedMemoriesNodes = m_xmlDocument.GetElementsByTagName("SectionLinkedMemories");
            if (sectionLinkedMemoriesNodes.Count > 0)
            {
                var sectionLinkedMemories = ((XmlElement) sectionLinkedMemoriesNodes[0]).InnerXml;
                m_tatraInstrument.Memories.LinkedMemories.SetState(sectionLinkedMemories);
            }
        }

        /// <summary>
        /// A TinnitusCustomData element gates the copy of MemType_TF_Variables in both forms.
        /// </summary>
        public void DeserializeCustomTinnitusDataBlocks()
        {
            if (m_xmlDocument.GetElementsByTagName("TinnitusCustomData").Count > 0)
            {
                var tinnitusMemoryBlock = MemoryTypeID.MemType_TF_Variables;

                var serializedAsXmlIA = m_EIFromSerializedData.SerializeCommonParametersByMemoryType(
                    tinnitusMemoryBlock,
                    EngineeringInstrument.SerializationParameterFormat.Text,
                    m_engineeringInstrument);
                var serializedAsCSVIA =
                    m_EIFromSerializedData.SerializeCommonParametersByMemoryType(
                        tinnitusMemoryBlock,
                        EngineeringInstrument.SerializationParameterFormat.CommaSeparatedValues,
                        m_engineeringInstrument);

                // Text form first, then the comma-separated form.
                m_engineeringInstrument.DeserializeParameters(serializedAsXmlIA, false);
                m_engineeringInstrument.DeserializeParameters(serializedAsCSVIA, false);
            }
        }

        /// <summary>
        /// Here the element name is the full enum name returned by ToString, not an underscore
        /// suffix. Only the text form is copied. Where and Select are lazy, so each block is
        /// tested, serialized and applied as ForEach reaches it, before the next block is tested.
        /// </summary>
        public void DeserializeContextualUIBlocks()
        {
            CommonAdjustmentFunctions.GetContextualUIBlocks()
                .Where(memoryTypeID => m_xmlDocument.GetElementsByTagName(memoryTypeID.ToString()).Count > 0)
                .Select(memoryTypeID => m_EIFromSerializedData.SerializeCommonParametersByMemoryType(
                        memoryTypeID,
                        EngineeringInstrument.SerializationParameterFormat.Text,
                        m_engineeringInstrument))
                .ForEach(parameters => m_engineeringInstrument.DeserializeParameters(parameters, false));
        }
    }
}
