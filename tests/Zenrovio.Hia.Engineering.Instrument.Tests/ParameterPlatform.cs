using System.Collections.Generic;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware.Specification;

namespace Zenrovio.Hia.Engineering.Instrument.Tests
{
    /// <summary>
    /// Generated-code form of ParameterPlatform.fwdef (listed in FirmwareSpecificationGeneratedCode.config):
    /// a 16-bit FrontEnd block at EEPROM byte 0x10 holding the System set, word 0 Gain (6.02 dB steps,
    /// scale 16, signed, -48 to 48 dB) and word 1 the read-only sample rate.
    /// </summary>
    public class ParameterPlatform : IFirmwareDefinitionLoader
    {
        public IFirmwareDefinitionFile Create(IFirmwareDefinitionFileFromCodeBuilder b)
        {
            MemoryBlockSpecifications blocks = b.ConstructMemoryBlockSpecifications();
            b.AddToMemoryBlockCollection(blocks, (int)MemoryTypeID.EEPROM, b.ConstructMemoryBlockSpecification(
                false, 0, "EEPROM", (int)MemoryTypeID.EEPROM, 0, "EEPROM", 32, (int)MemoryTypeID.EEPROM, 8, 0, false, 0, 0));
            b.AddToMemoryBlockCollection(blocks, (int)MemoryTypeID.FrontEnd, b.ConstructMemoryBlockSpecification(
                false, 0x10, "FrontEnd", (int)MemoryTypeID.FrontEnd, 0, "FrontEnd", 4, (int)MemoryTypeID.EEPROM, 16, 0, false, 0, 0));

            ParameterSpecifications specs = b.ConstructParameterSpecifications();
            ParamSpecificationCollection system = b.ConstructParamSpecificationCollection((int)ParamSetType.System, "System", specs);
            Add(b, system, ParamIdentifier.Gain, 0, TranslatorTypeID.Decibel, 16, true, false, -48, 48, 0);
            Add(b, system, ParamIdentifier.SampleFrequencyConst, 1, TranslatorTypeID.UnsignedPassThru, 1, false, true, 0, 65535, 16000);
            b.AddToParameterSpecifications(specs, (int)ParamSetType.System, system);

            MemoryParameterSetMapCollection maps = b.ConstructMemoryParameterSetMapCollection();
            b.AddToMemoryParameterSetMapCollection(maps, b.ConstructMemoryParameterSetMap((int)MemoryTypeID.FrontEnd, (int)ParamSetType.System));
            return b.ConstructFirmwareDefinitionFile("ParameterPlatform.fwdef", blocks, specs, maps, b.ConstructRamEepromMap());
        }

        private static void Add(IFirmwareDefinitionFileFromCodeBuilder b, ParamSpecificationCollection set, ParamIdentifier id, uint address,
            TranslatorTypeID translator, double scale, bool signed, bool readOnly, double min, double max, double dflt)
        {
            ParameterSpecification def = b.ConstructParameterSpecification((int)id, id.ToString(), id.ToString(), 0, address, 0, (int)translator,
                "Double", new Dictionary<string, object>(), 0, 0, readOnly, set, max, min, scale, signed, new List<int>(), dflt);
            b.AddToParamSpecificationCollection(set, (int)id, 0, def);
        }
    }
}
