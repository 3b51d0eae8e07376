using System;
using Xunit;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware.Roxo;

public class RoxoParameterTranslatorTests
{
    private const MemoryTypeID Memory = MemoryTypeID.TK_MEMDEF_EEPROM;

    [Fact]
    public void Roxo102Definition_TranslatesItsOwnAndTheCommonTypes()
    {
        // A scale of 1 stores the translated value directly in the word.
        FirmwareDefinition definition = new RoxoFirmware()
            .Add(Memory, ParamSetType.System, ParamIdentifier.Gain, 1, translator: TranslatorTypeID.DECIBELTOTUBER, scale: 1)
            .Add(Memory, ParamSetType.System, ParamIdentifier.VolumeControl, 1, translator: TranslatorTypeID.DIRECT, scale: 1)
            .Build(new Roxo102ParameterTranslator());

        // 2 tubers are stored as round(2 * 6.0206) = 12 dB and read back as 12 / 6.0206.
        definition.SetParamValue(Memory, ParamIdentifier.Gain, 0, 2);
        Assert.Equal(12 / 6.0206, definition.GetParamValue(Memory, ParamIdentifier.Gain, 0), 6);
        // A direct parameter reads back exactly what was set.
        definition.SetParamValue(Memory, ParamIdentifier.VolumeControl, 0, 21);
        Assert.Equal(21, definition.GetParamValue(Memory, ParamIdentifier.VolumeControl, 0));
    }

    [Fact]
    public void Roxo101SineLevel_RewritesTheOscillatorWordsFromTheStoredFrequency()
    {
        // 2^15; a scale of Q15 / 2 stores value * 16384.
        const double Q15 = 32768;
        FirmwareDefinition definition = new RoxoFirmware()
            .Add(Memory, ParamSetType.System, ParamIdentifier.SineGeneratorLevel, 1, translator: TranslatorTypeID.PM_SINE_GENERATOR_LEVEL, scale: 1)
            .Add(Memory, ParamSetType.System, ParamIdentifier.SineGeneratorFrequency, 1, 4000, TranslatorTypeID.DIRECT, 1)
            .Add(Memory, ParamSetType.System, ParamIdentifier.SineGeneratorState0, 1, scale: Q15 / 2)
            .Add(Memory, ParamSetType.System, ParamIdentifier.SineGeneratorState1, 1, scale: Q15 / 2)
            .Add(Memory, ParamSetType.System, ParamIdentifier.SineGeneratorScaleFactor, 1, scale: Q15 / 2)
            .Add(MemoryTypeID.FileAdj, ParamSetType.HiRx, ParamIdentifier.HiSampleRate, 1, 16000, TranslatorTypeID.DIRECT, 1)
            .Build(new Roxo101ParameterTranslator());

        // 4000 Hz at 16 kHz is a quarter turn: alpha = cos(pi/2) = 0, state1 = 0.8 * sin(pi/2).
        definition.SetParamValue(Memory, ParamIdentifier.SineGeneratorLevel, 0, -20);
        // The level itself reads back unchanged.
        Assert.Equal(-20, definition.GetParamValue(Memory, ParamIdentifier.SineGeneratorLevel, 0));
        Assert.Equal(0, definition.GetParamValue(Memory, ParamIdentifier.SineGeneratorState0, 0), 3);
        Assert.Equal(0.8, definition.GetParamValue(Memory, ParamIdentifier.SineGeneratorState1, 0), 3);
        // 10^((-20 + 1.9382) / 20) is about 0.125.
        Assert.Equal(Math.Pow(10, (-20 + 1.9382) / 20), definition.GetParamValue(Memory, ParamIdentifier.SineGeneratorScaleFactor, 0), 3);

        // At -40 dB and below the scale stops at -38 dB and the amplitude carries the rest.
        definition.SetParamValue(Memory, ParamIdentifier.SineGeneratorLevel, 0, -50);
        // The amplitude is 10^(-12/20), about 0.251, and the scale is 10^(-38/20), about 0.0126;
        // together -12 and -38 make -50 dB.
        Assert.Equal(Math.Pow(10, -12.0 / 20), definition.GetParamValue(Memory, ParamIdentifier.SineGeneratorState1, 0), 3);
        Assert.Equal(Math.Pow(10, -38.0 / 20), definition.GetParamValue(Memory, ParamIdentifier.SineGeneratorScaleFactor, 0), 3);
    }

    [Fact]
    public void LoneSineFrequency_IsAPlainValueOnRoxo100ButRefusedFromRoxo101On()
    {
        // A definition with only the frequency parameter: no level, oscillator words or sample
        // rate.
        Func<ParamTranslator, FirmwareDefinition> build = translator => new RoxoFirmware()
            .Add(Memory, ParamSetType.System, ParamIdentifier.SineGeneratorFrequency, 1, translator: TranslatorTypeID.PM_SINE_GENERATOR_FREQUENCY, scale: 1)
            .Build(translator);

        FirmwareDefinition roxo100 = build(new Roxo100ParameterTranslator());
        roxo100.SetParamValue(Memory, ParamIdentifier.SineGeneratorFrequency, 0, 1000);
        // Roxo 100 stores 1000 and reads 1000 back.
        Assert.Equal(1000, roxo100.GetParamValue(Memory, ParamIdentifier.SineGeneratorFrequency, 0));

        // Roxo 101 needs the level beside the frequency to work out the oscillator words.
        FirmwareDefinition roxo101 = build(new Roxo101ParameterTranslator());
        // Without the level parameter the Roxo 101 translator throws NullReferenceException when
        // the frequency is set.
        Assert.Throws<NullReferenceException>(() => roxo101.SetParamValue(Memory, ParamIdentifier.SineGeneratorFrequency, 0, 1000));
    }
}
