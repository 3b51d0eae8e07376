/*
 * Round-trips a FirmwareData through the coded output and input streams, then checks that the
 * config IDs, the sync flag and the written block bytes come back. The message is written into a
 * buffer sized by ComputeSize. It is then wrapped as a length-delimited field, because ReadObject
 * reads a nested message in that form. Finally it is read into a new FirmwareData, and the
 * specification is assigned to the copy afterwards.
 */
using System.IO;
using System.Xml.Schema;
using Xunit;
using Zenrovio.Framework.Serialization;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Data;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware.Specification;

namespace Zenrovio.Hia.Engineering.Instrument.Tests
{
    public class FirmwareDataSerializationTests
    {
        [Fact]
        public void GpbRoundTrip_KeepsConfigSyncFlagAndBlockBytes()
        {
            // The specification of the Specification tests' TestPlatform.fwdef, read by the program's XML loader.
            string bin = Path.GetDirectoryName(typeof(FirmwareDataSerializationTests).Assembly.Location);
            // Sets the working directory to the root, so paths made relative to "/" resolve while
            // the config and the specification load.
            Directory.SetCurrentDirectory("/");
            // The loader is built only for what its constructor does: it loads the translator
            // config. The instance itself is discarded.
            new LateBoundConfigLoader(Path.Combine(bin, "ParameterTranslator.config"), new XmlSchema());
            IFirmwareSpecification spec = FirmwareSpecificationCollection.GetFirmwareSpecification(
                new FirmwareConfigFileEntry { ParameterDefinitionFile = bin + "\\TestPlatform.fwdef" });
            // The test later checks FirmwareID 12, PlatformID 4 and PlatformVersion 5. The second
            // value, 3, is not compared.
            var data = new FirmwareData(spec, new FirmwareConfig(12, 3, 4, 5)) { SyncWithMemory = true };
            data.MemoryBlockCollection.CreateOrFind(MemoryTypeID.FrontEnd).Write(new byte[] { 1, 2, 3, 4 }, 0);

            // The buffer is exactly ComputeSize bytes, so Serialize has to fill it completely.
            byte[] buffer = new byte[data.ComputeSize()];
            data.Serialize(CodedOutputStream.CreateInstance(buffer));
            var copy = CodedInputStream.CreateInstance(Wrap(buffer)).ReadObject(new FirmwareData());
            copy.FirmwareSpecification = spec;

            Assert.Equal(new[] { 12, 4, 5 }, new[] { copy.FirmwareConfig.FirmwareID, copy.FirmwareConfig.PlatformID, copy.FirmwareConfig.PlatformVersion });
            Assert.True(copy.SyncWithMemory);
            Assert.Equal(new byte[] { 1, 2, 3, 4 }, copy.MemoryBlockCollection.CreateOrFind(MemoryTypeID.FrontEnd).Read(0, 4));
            // The EZAIRO block was never written, and on the copy CreateOrFind returns null for
            // it.
            Assert.Null(copy.MemoryBlockCollection.CreateOrFind(MemoryTypeID.EZAIRO));
        }

        // The message as a length-delimited bytes field, the way WriteObject nests it.
        private static byte[] Wrap(byte[] message)
        {
            // The size includes the varint length prefix. For a message under 128 bytes that
            // prefix is one byte, so 4 bytes of message give 5 bytes.
            var field = new byte[CodedOutputStream.ComputeBytesSizeWithoutTag(message)];
            CodedOutputStream.CreateInstance(field).WriteBytesWithoutTag(message);
            return field;
        }
    }
}
