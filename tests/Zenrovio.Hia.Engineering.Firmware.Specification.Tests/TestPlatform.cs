using System.Collections.Generic;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Engineering.Firmware.Specification.Tests
{
    /// <summary>
    /// Generated-code form of TestPlatform.fwdef (listed in FirmwareSpecificationGeneratedCode.config).
    /// A 16-bit FrontEnd block at EEPROM byte 0x10 holds the System set, one parameter per word:
    /// 0 sample rate 16000, 1 filter decimation 16, 2 Gain (6.02 dB steps, scale 16, signed),
    /// 3 a Tatra linear time constant (scale 32768), 4 a Tatra2-only time constant,
    /// 5 Volume, a float passed through an FWE "dsp = 2 * param" translator.
    /// 0, 4 and 5 are read-only, so the Instrument tests' default reset under the Tatra1 family skips them.
    /// </summary>
    public class TestPlatform : IFirmwareDefinitionLoader
    {
        public IFirmwareDefinitionFile Create(IFirmwareDefinitionFileFromCodeBuilder b)
        {
            MemoryBlockSpecifications blocks = b.ConstructMemoryBlockSpecifications();
            b.AddToMemoryBlockCollection(blocks, (int)MemoryTypeID.EEPROM, b.ConstructMemoryBlockSpecification(
                false, 0, "EEPROM", (int)MemoryTypeID.EEPROM, 0, "EEPROM", 256, (int)MemoryTypeID.EEPROM, 8, 0, false, 0, 0));
            b.AddToMemoryBlockCollection(blocks, (int)MemoryTypeID.FrontEnd, b.ConstructMemoryBlockSpecification(
                false, 0x10, "FrontEnd", (int)MemoryTypeID.FrontEnd, 0, "FrontEnd", 12, (int)MemoryTypeID.EEPROM, 16, 0, false, 0, 0));

            ParameterSpecifications specs = b.ConstructParameterSpecifications();
            ParamSpecificationCollection system = b.ConstructParamSpecificationCollection((int)ParamSetType.System, "System", specs);
            var fwe = new Dictionary<string, object> { { "Implementation", "Linear" }, { "Scale", 2.0 }, { "Intercept", 0.0 }, { "SignBitAssumed", false } };
            Add(b, system, ParamIdentifier.SampleFrequencyConst, 0, TranslatorTypeID.UnsignedPassThru, null, 1, false, true, 0, 65535, 16000);
            Add(b, system, ParamIdentifier.FilterSamplesPerUpdateConst, 1, TranslatorTypeID.UnsignedPassThru, null, 1, false, false, 0, 65535, 16);
            Add(b, system, ParamIdentifier.Gain, 2, TranslatorTypeID.Decibel, null, 16, true, false, -48, 48, 0);
            Add(b, system, ParamIdentifier.AGCInputTimeConstant, 3, TranslatorTypeID.T_EXP_TC_LIN_64_PT, null, 32768, false, false, 0.001, 10, 0.192);
            Add(b, system, ParamIdentifier.ATTACK_DETECTOR_TIME_CONSTANT, 4, TranslatorTypeID.T_EXP_TC_VARIABLE_TATRA_64_PAT_2, null, 1, false, true, 0, 1, 0);
            Add(b, system, ParamIdentifier.Volume, 5, TranslatorTypeID.Float, fwe, 1, false, true, -10, 10, 0);
            b.AddToParameterSpecifications(specs, (int)ParamSetType.System, system);

            MemoryParameterSetMapCollection maps = b.ConstructMemoryParameterSetMapCollection();
            b.AddToMemoryParameterSetMapCollection(maps, b.ConstructMemoryParameterSetMap((int)MemoryTypeID.FrontEnd, (int)ParamSetType.System));
            return b.ConstructFirmwareDefinitionFile("TestPlatform.fwdef", blocks, specs, maps, b.ConstructRamEepromMap());
        }

        private static void Add(IFirmwareDefinitionFileFromCodeBuilder b, ParamSpecificationCollection set, ParamIdentifier id, uint address,
            TranslatorTypeID translator, IDictionary<string, object> properties, double scale, bool signed, bool readOnly, double min, double max, double dflt)
        {
            ParameterSpecification def = b.ConstructParameterSpecification((int)id, id.ToString(), id.ToString(), 0, address, 0, (int)translator,
                "Double", properties ?? new Dictionary<string, object>(), 0, 0, readOnly, set, max, min, scale, signed, new List<int>(), dflt);
            b.AddToParamSpecificationCollection(set, (int)id, 0, def);
        }
    }
}
