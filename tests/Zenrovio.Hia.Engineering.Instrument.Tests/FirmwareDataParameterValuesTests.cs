using System;
using System.IO;
using System.Xml.Schema;
using Xunit;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Data;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware.Specification;

namespace Zenrovio.Hia.Engineering.Instrument.Tests
{
    public class FirmwareDataParameterValuesTests
    {
        // An engineering instrument over the firmware data that FirmwareDataBuilder builds for the
        // FirmwareData setting: a FirmwareData over the specification of the config entry, here the
        // Specification tests' TestPlatform.fwdef, read by the program's XML loader.
        private static EngineeringInstrument Instrument()
        {
            string bin = Path.GetDirectoryName(typeof(FirmwareDataParameterValuesTests).Assembly.Location);
            // Under Mono SDKAppSettings turns the code base into a path relative to the root.
            Directory.SetCurrentDirectory("/");
            new LateBoundConfigLoader(Path.Combine(bin, "ParameterTranslator.config"), new XmlSchema());
            // Config entries name definition files by Windows path: the part after the last backslash
            // is the file's key, which the firmware data looks its parameters up under.
            var entry = new FirmwareConfigFileEntry { ParameterDefinitionFile = bin + "\\TestPlatform.fwdef" };
            var instrument = new EngineeringInstrument();
            instrument.SetFirmwareDefinition(new FirmwareData(FirmwareSpecificationCollection.GetFirmwareSpecification(entry), entry));
            return instrument;
        }

        [Fact]
        public void AnInstrumentOverFirmwareDataKeepsItsParameterValuesInTheBlockBytes()
        {
            EngineeringInstrument instrument = Instrument();

            // -6 dB is stored as the nearest 6.02 dB step: raw -16 at scale 16.
            Assert.Equal(-6.02, instrument.ParamValues.SetParamValue(MemoryTypeID.FrontEnd, ParamIdentifier.Gain, 0, -6.0), 2);
            Assert.Equal(-6.02, instrument.GetParamValue(MemoryTypeID.FrontEnd, ParamIdentifier.Gain, 0), 2);
            // Word 2 of the FrontEnd block is EEPROM bytes 0x14 and 0x15 (little-endian).
            Assert.Equal(new byte[] { 0xF0, 0xFF }, instrument.FirmwareData.MemoryBlockCollection.CreateOrFind(MemoryTypeID.EEPROM).Read(0x14, 2));

            instrument.ParamValues.SetParametersToDefault(MemoryTypeID.FrontEnd);
            Assert.Equal(0, instrument.GetParamValue(MemoryTypeID.FrontEnd, ParamIdentifier.Gain, 0));
        }

        [Fact]
        public void WritesOutOfRangeOrToReadOnlyParametersAreRefusedUnlessClippedOrOverridden()
        {
            EngineeringInstrument instrument = Instrument();
            var values = instrument.ParamValues;

            var e = Assert.Throws<OutOfBoundsException>(() => values.SetParamValue(MemoryTypeID.FrontEnd, ParamIdentifier.Gain, 0, 60));
            Assert.Contains("-48 to 48", e.Message);
            Assert.Equal(0, values.GetParamValue(MemoryTypeID.FrontEnd, ParamIdentifier.Gain, 0));
            Assert.Equal(48, values.SetParamValueClipIfOutOfBounds(MemoryTypeID.FrontEnd, ParamIdentifier.Gain, 0, 60), 0);

            Assert.Throws<WriteToReadOnlyException>(() => values.SetParamValue(MemoryTypeID.FrontEnd, ParamIdentifier.SampleFrequencyConst, 0, 8000));
            Assert.Equal(8000, values.SetParamValueOverrideReadOnly(MemoryTypeID.FrontEnd, ParamIdentifier.SampleFrequencyConst, 0, 8000));
            Assert.Throws<FirmwareDefinitionException>(() => values.GetParamValue(MemoryTypeID.FrontEnd, ParamIdentifier.CompMaxGain, 0));
        }
    }
}
