using System;
using System.Collections.Generic;
using Xunit;
using Zenrovio.Framework.Serialization;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Data;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;

namespace Zenrovio.Hia.Engineering.Instrument.Tests
{
    public class FirmwareDataSerializationTests
    {
        [Fact]
        public void GpbRoundTrip_KeepsConfigSyncFlagAndBlockBytes()
        {
            var spec = new OneBlockSpecification();
            var data = new FirmwareData(spec, new FirmwareConfig(12, 3, 4, 5)) { SyncWithMemory = true };
            data.MemoryBlockCollection.CreateOrFind(MemoryTypeID.FittingRam).Write(new byte[] { 1, 2, 3, 4 }, 0);

            byte[] buffer = new byte[data.ComputeSize()];
            data.Serialize(CodedOutputStream.CreateInstance(buffer));
            var copy = CodedInputStream.CreateInstance(Wrap(buffer)).ReadObject(new FirmwareData());
            copy.FirmwareSpecification = spec;

            Assert.Equal(new[] { 12, 4, 5 }, new[] { copy.FirmwareConfig.FirmwareID, copy.FirmwareConfig.PlatformID, copy.FirmwareConfig.PlatformVersion });
            Assert.True(copy.SyncWithMemory);
            Assert.Equal(new byte[] { 1, 2, 3, 4 }, copy.MemoryBlockCollection.CreateOrFind(MemoryTypeID.FittingRam).Read(0, 4));
            Assert.Null(copy.MemoryBlockCollection.CreateOrFind(MemoryTypeID.EZAIRO));
        }

        // The message as a length-delimited bytes field, the way WriteObject nests it.
        private static byte[] Wrap(byte[] message)
        {
            var field = new byte[CodedOutputStream.ComputeBytesSizeWithoutTag(message)];
            CodedOutputStream.CreateInstance(field).WriteBytesWithoutTag(message);
            return field;
        }

        private sealed class OneBlockSpecification : IFirmwareSpecification
        {
            private readonly MemoryBlockDefinition _block = new MemoryBlockDefinition(4, 8, false) { MemoryType = MemoryTypeID.FittingRam, ParentMemoryType = MemoryTypeID.FittingRam };
            public IFirmwareConfigFileEntry FirmwareConfigFileEntry { get; } = new FirmwareConfigFileEntry { ParameterDefinitionFile = "defs\\fw.xml" };
            public IMemoryBlockSpecification FindMemoryBlock(MemoryTypeID memType, List<string> mask) => mask.Contains("fw.xml") ? FindMemoryBlockNOMASK(memType) : null;
            public IMemoryBlockSpecification FindMemoryBlockNOMASK(MemoryTypeID memType) => memType == _block.MemoryType ? _block : null;
            public IMaxStableGainCalculations MaxStableGainCalculations => throw new NotSupportedException();
            public IMemoryBlockMap RamEepromSpecification => throw new NotSupportedException();
            public IParamTranslatorFactory ParamTranslatorFactory => throw new NotSupportedException();
            public IParamDefinition GetParamDefinition(MemoryTypeID memType, ParamIdentifier paramId, int channel, List<string> mask) => throw new NotSupportedException();
            public IParamDefinition GetParamDefinition(ParamSetType paramSetType, ParamIdentifier paramId, int channel, List<string> mask) => throw new NotSupportedException();
            public IParamDefinition GetParamDefinitionNOMASK(ParamSetType paramSetType, ParamIdentifier paramId, int channel) => throw new NotSupportedException();
            public IParamDefinition GetParamDefinitionNOMASK(MemoryTypeID memType, ParamIdentifier paramId, int channel) => throw new NotSupportedException();
            public IParameterCollection GetParameterCollection(MemoryTypeID memType, List<string> mask) => throw new NotSupportedException();
            public List<MemoryTypeID> GetMemoryTypes(List<string> mask) => throw new NotSupportedException();
            public List<IParamMap> GetMemoryParamMap(List<string> mask) => throw new NotSupportedException();
            public double GetParameterStepSize(MemoryTypeID memType, ParamIdentifier paramId, int channel) => throw new NotSupportedException();
        }
    }
}
