/*
 * Builds a firmware definition from inline XML and checks how an engineering instrument serializes
 * the parameters of one memory type. Definition writes the XML: one FileAdj block of 16-bit words,
 * and one System parameter per given name. It parses that XML with the factory, attaches a
 * ParamTranslator and only then calls InitFirmwareDefinition. The test sets a value on the
 * definition before handing it to the instrument, then reads the serialized XML back with XPath.
 */
using System.IO;
using System.Xml;
using Xunit;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Engineering.Instrument.Tests
{
    public class EngineeringInstrumentTests
    {
        // One 16-bit FileAdj block: the parameters given, each in its own word (address 1, 2, ...).
        private static FirmwareDefinition Definition(params string[] parameters)
        {
            // The block is 8 words long, and BitsPerWord is given in hexadecimal, so 10 means 16
            // bits. The parameter set is named System and its ParamSetType value is 0.
            string xml =
                "<FirmwareDefinition Class='FirmwareDefinition'><Version>3</Version>" +
                "<MemoryBlockCollection Class='MemoryBlockCollection'><Version>0</Version>" +
                "<MemoryBlockDefinition name='FileAdj' Class='MemoryBlockDefinition'><Allocated>false</Allocated>" +
                "<BaseInstrumentAddress format='hexadecimal'>0</BaseInstrumentAddress><MemoryType Name='FileAdj'>0</MemoryType>" +
                "<MemoryGroup Name='ScratchPad'>0</MemoryGroup><Length format='decimal'>8</Length>" +
                "<ParentMemoryType Name='BaseAddress'>0</ParentMemoryType><BitsPerWord format='hexadecimal'>10</BitsPerWord>" +
                "<BufferLengthInWords format='hexadecimal'>0</BufferLengthInWords><IsBigEndian>false</IsBigEndian>" +
                "<VirtualAddress format='hexadecimal'>0</VirtualAddress><DeviceAddress format='hexadecimal'>0</DeviceAddress>" +
                "</MemoryBlockDefinition></MemoryBlockCollection>" +
                "<ParameterSets Class='ParamSets'><Version>0</Version>" +
                "<ParameterCollection name='System' Class='ParameterCollection'><ParamSetType Name='System'>0</ParamSetType>";
            // Parameter i goes to word i + 1, written in hexadecimal, so the first parameter sits
            // at word 1 and the second at word 2. Only the first parameter is writable. Every
            // parameter uses the DIRECT translator, an 0xFF mask, no shift, a 0 to 100 range and a
            // scale of 1.
            for (int i = 0; i < parameters.Length; i++)
            {
                // The parameter name goes into the Name attribute, which is the part the firmware
                // matches on. The element value stays 0, and the translator is given both by name
                // and by its numeric enum value.
                xml += "<ParamDefinition Class='ParamDefinition'><ParameterIdentifier Name='" + parameters[i] + "'>0</ParameterIdentifier>" +
                       "<Description>" + parameters[i] + "</Description><Channel>0</Channel>" +
                       "<TranslatorIdentifier Name='DIRECT'>" + (int)TranslatorTypeID.DIRECT + "</TranslatorIdentifier><TranslatorType>Double</TranslatorType>" +
                       "<BlockAddress format='hexadecimal'>" + (i + 1) + "</BlockAddress><BlockOffset format='hexadecimal'>0</BlockOffset>" +
                       "<BitMask format='hexadecimal'>FF</BitMask><LeftBitShiftCount format='decimal'>0</LeftBitShiftCount>" +
                       "<ReadOnly>" + (i == 0 ? "false" : "true") + "</ReadOnly><MaxValue>100</MaxValue><MinValue>0</MinValue>" +
                       "<ScaleFactor>1</ScaleFactor><SignedValue>false</SignedValue><Default>0</Default></ParamDefinition>";
            }
            // The platform map pairs memory type 0, FileAdj, with parameter set 0, System. This
            // link is how the FileAdj block finds the System parameters. The critical-block and
            // RAM-to-EEPROM maps are left empty.
            xml += "</ParameterCollection></ParameterSets>" +
                "<CriticalBlocks Class='CriticalBlocks' /><RamToEepromMap Class='RamToEepromMap' />" +
                "<PlatformMap Class='PlatformMap'><ParamMap Class='ParamMap' MemoryTypeID='0' MemoryTypeName='FileAdj' ParamSetType='0' ParamSetTypeName='System' /></PlatformMap>" +
                "</FirmwareDefinition>";

            // BuildPlatform parses the XML. The translator is then assigned before
            // InitFirmwareDefinition runs on the finished definition.
            var factory = new FirmwareDefinitionFactory();
            FirmwareDefinition definition = factory.BuildPlatform(XmlReader.Create(new StringReader(xml)));
            definition.ParamTranslator = new ParamTranslator();
            factory.InitFirmwareDefinition(definition);
            return definition;
        }

        /// <summary>
        /// Attaches the definition and returns the same instrument, so a test can build and wire it
        /// up in one expression.
        /// </summary>
        private static EngineeringInstrument Instrument(EngineeringInstrument instrument, FirmwareDefinition definition)
        {
            instrument.SetFirmwareDefinition(definition);
            return instrument;
        }

        [Fact]
        public void DigitalSerialization_HoldsEveryWritableParameterWithItsValue()
        {
            // Gain is writable at word 1. FWVersion is read-only at word 2.
            FirmwareDefinition definition = Definition("Gain", "FWVersion");
            // The value 42 is inside the 0 to 100 range and fits the 0xFF mask, so it is stored
            // unchanged.
            definition.SetParamValue(MemoryTypeID.FileAdj, ParamIdentifier.Gain, 0, 42);
            EngineeringInstrument instrument = Instrument(new EngineeringInstrument(), definition);

            string xml = instrument.SerializeParametersByMemoryType(MemoryTypeID.FileAdj);

            var doc = new XmlDocument();
            doc.LoadXml(xml);
            // The root must be ParameterSettings. The Memory element must name the memory type and
            // the Digital format in its attributes.
            XmlNode memory = doc.SelectSingleNode("/ParameterSettings/Memory[@Type='FileAdj'][@SerializationParameterFormat='Digital']");
            Assert.NotNull(memory);
            // The read-only FWVersion is left out.
            XmlNodeList parameters = memory.SelectNodes("Parameter");
            Assert.Single(parameters);
            Assert.Equal("42", parameters[0].Attributes["Value"].Value);
            // The ID attribute holds the parameter's name. GetParameterIdForName maps that name
            // back to the identifier.
            Assert.Equal(ParamIdentifier.Gain, (ParamIdentifier)ParamDefinition.GetParameterIdForName(parameters[0].Attributes["ID"].Value));
        }
    }
}
