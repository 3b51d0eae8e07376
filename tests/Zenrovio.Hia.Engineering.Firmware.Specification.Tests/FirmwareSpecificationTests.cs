using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Schema;
using Xunit;
using Zenrovio.Hia;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Specification;
using Zenrovio.Hia.Engineering.Firmware.Specification.Translators;
using Zenrovio.Hia.Engineering.Firmware.Specification.Translators.Roxo;
using Zenrovio.Hia.Engineering.Firmware.Specification.Translators.Tatra;
using Zenrovio.Hia.Engineering.Firmware.Specification.Translators.Tesla;
using Zenrovio.Hia.Engineering.Firmware.Specification.Translators.Turing;

public class FirmwareSpecificationTests
{
    private static readonly List<string> Mask = new List<string> { "TestPlatform.fwdef" };

    // The specification for TestPlatform.fwdef, found the way the program finds it: the config file beside
    // the SDK names the translator family, and with no generated-code assembly configured the definition
    // file is read by the program's XML loader.
    private static readonly Lazy<FirmwareSpecification> Spec = new Lazy<FirmwareSpecification>(() =>
    {
        string bin = Path.GetDirectoryName(typeof(FirmwareSpecificationTests).Assembly.Location);
        // Under Mono SDKAppSettings turns the code base into a path relative to the root.
        Directory.SetCurrentDirectory("/");
        // At program start a config loader sets the folder late-bound assemblies are loaded from.
        new LateBoundConfigLoader(Path.Combine(bin, "ParameterTranslator.config"), new XmlSchema());
        var entry = new FirmwareConfigFileEntry { ParameterDefinitionFile = Path.Combine(bin, "TestPlatform.fwdef") };
        return (FirmwareSpecification)FirmwareSpecificationCollection.GetFirmwareSpecification(entry);
    });

    private static IParamDefinition Param(ParamIdentifier id)
    {
        return Spec.Value.GetParamDefinitionNOMASK(ParamSetType.System, id, 0);
    }

    private static IMemoryBlockSpecification FrontEnd
    {
        get { return Spec.Value.FindMemoryBlock(MemoryTypeID.FrontEnd, Mask); }
    }

    [Fact]
    public void LoadedSpecificationTranslatesParametersAndMapsEepromBytesToThem()
    {
        FirmwareSpecification spec = Spec.Value;
        IParamDefinition gain = spec.GetParamDefinition(MemoryTypeID.FrontEnd, ParamIdentifier.Gain, 0, Mask);
        Assert.IsType<ParamTranslatorFactoryTatra1>(spec.ParamTranslatorFactory);
        IParamTranslator translator = spec.ParamTranslatorFactory.Get(gain, MemoryTypeID.FrontEnd, null);

        // -6.02 dB is one step down: -16 at scale 16, read back sign-extended from the 16-bit word.
        uint dsp = translator.ParamToDsp(gain, -6.02);
        Assert.Equal(0xFFF0u, dsp & 0xFFFF);
        Assert.Equal(-6.02, translator.DspToParam(gain, FrontEnd, dsp & 0xFFFF), 10);
        Assert.Equal(6.02 / 16, spec.GetParameterStepSize(MemoryTypeID.FrontEnd, ParamIdentifier.Gain, 0), 10);

        // EEPROM bytes 0x14..0x17 are words 2 and 3 of the FrontEnd block that starts at byte 0x10.
        var keys = spec.ReturnParameterKeysFor(MemoryTypeID.EEPROM, 0x14, 4, Mask);
        Assert.Equal(new[] { ParamIdentifier.Gain, ParamIdentifier.AGCInputTimeConstant },
                     keys[MemoryTypeID.FrontEnd].Select(k => k.ParamId).ToArray());

        // A definition file left out of the mask is not seen.
        Assert.Null(spec.GetParamDefinition(MemoryTypeID.FrontEnd, ParamIdentifier.Gain, 0, new List<string>()));
        Assert.Empty(spec.ReturnParameterKeysFor(MemoryTypeID.EEPROM, 0x14, 4, new List<string>()));
    }

    [Fact]
    public void TimeConstantsUseTheFamilyFormulaOrTheSampleRateOfTheSpecification()
    {
        IParamDefinition tc = Param(ParamIdentifier.AGCInputTimeConstant);
        IParamTranslator tatra = Spec.Value.ParamTranslatorFactory.Get(tc, MemoryTypeID.FrontEnd, null);

        // Tatra: coefficient 1 - e^(-0.192 / t); 0.192 s gives 1 - 1/e, 20713 at scale 32768.
        Assert.Equal(20713u, tatra.ParamToDsp(tc, 0.192));
        Assert.Equal(0.192, tatra.DspToParam(tc, FrontEnd, 20713), 4);

        // The general formula reads fs / decimation = 16000 / 16 from the System set:
        // 0.01 s gives 1 - e^-0.1, 3118 at scale 32768.
        var general = new ParamTranslatorExponentialTimeConstant(Spec.Value);
        Assert.Equal(3118u, general.ParamToDsp(tc, 0.01));
        Assert.Equal(0.01, general.DspToParam(tc, FrontEnd, 3118), 4);
    }

    [Fact]
    public void ValuesWithNoTimeConstantFailAndQuantizeFallsBackToTheMinimum()
    {
        IParamDefinition tc = Param(ParamIdentifier.AGCInputTimeConstant);
        IParamTranslator tatra = Spec.Value.ParamTranslatorFactory.Get(tc, MemoryTypeID.FrontEnd, null);

        Assert.Throws<TranslationErrorException>(() => tatra.ParamToDsp(tc, 0));
        var error = Assert.Throws<TranslationErrorException>(() => tatra.DspToParam(tc, FrontEnd, 0));
        Assert.Equal(0.001, error.Value);
        // 20000 s rounds to a zero coefficient, which has no time constant.
        Assert.Equal(0.001, tatra.Quantize(tc, FrontEnd, 20000));
    }

    [Fact]
    public void TranslatorUnknownToAFamilyIsATranslationError()
    {
        IParamDefinition tatra2Only = Param(ParamIdentifier.ATTACK_DETECTOR_TIME_CONSTANT);
        var error = Assert.Throws<TranslationErrorException>(() => new ParamTranslatorFactoryTatra1().Get(tatra2Only, MemoryTypeID.FrontEnd, null));
        Assert.Equal("ATTACK_DETECTOR_TIME_CONSTANT", error.ParameterIdentifier);
        Assert.Equal("T_EXP_TC_VARIABLE_TATRA_64_PAT_2", error.TranslatorId);

        // The Roxo chain knows no Tatra translator, but falls back to the general ones.
        IParamDefinition tc = Param(ParamIdentifier.AGCInputTimeConstant);
        Assert.Throws<TranslationErrorException>(() => new ParamTranslatorFactoryRoxo102().Get(tc, MemoryTypeID.FrontEnd, null));
        Assert.IsType<ParamTranslatorTuberToDecibel>(new ParamTranslatorFactoryRoxo102().Get(Param(ParamIdentifier.Gain), MemoryTypeID.FrontEnd, null));
    }

    [Fact]
    public void TuringKeepsFloatsAsIeeeBitsWhereTeslaReadsThemAsIntegers()
    {
        IParamDefinition volume = Param(ParamIdentifier.Volume);
        IParamTranslator turing = new ParameterTranslatorFactoryTuring().Get(volume, MemoryTypeID.FrontEnd, null);
        IParamTranslator tesla = new ParameterTranslatorFactoryTesla().Get(volume, MemoryTypeID.FrontEnd, null);

        // The FWE translator doubles 0.25 to 0.5, stored as the single-precision bits 0x3F000000.
        Assert.Equal(0x3F000000u, turing.ParamToDsp(volume, 0.25));
        Assert.Equal(0.25, turing.DspToParam(volume, FrontEnd, 0x3F000000));
        Assert.Equal(0x3F000000 / 2.0, tesla.DspToParam(volume, FrontEnd, 0x3F000000));
    }

    [Fact]
    public void SignedValuesInThirtyTwoBitWordsReadBackAsStored()
    {
        // Gain is signed, unmasked and at scale 16, so a 32-bit word of -16 reads -1 dB.
        IParamDefinition gain = Param(ParamIdentifier.Gain);
        var block = new MemoryBlockSpecification(0, MemoryTypeID.FrontEnd, MemoryGroupID.None, 12, MemoryTypeID.EEPROM, 32, 0, false, 0, 0);

        Assert.Equal(-1.0, new ParamTranslatorDirect().DspToParam(gain, block, 0xFFFFFFF0));
        Assert.Equal(-1.0, new ParamTranslatorDirectNegativeSign().DspToParam(gain, block, 0xFFFFFFF0));
    }

    [Fact]
    public void RoxoVersionEncodingKeepsAllFourFractionalDigits()
    {
        // 3.0712 is stored as words 3 and 7 * 256 + 12, and 3.076 as 3 and 7 * 256 + 60.
        var translator = new Zenrovio.Hia.Engineering.Firmware.Specification.Translators.Roxo.ParamTranslatorVersionEncoding();

        Assert.Equal(3.0712, translator.Quantize(null, null, 3.0712), 10);
        Assert.Equal(3.076, translator.Quantize(null, null, 3.076), 10);
    }
}
