/*
 * Checks TuringParameterTranslator. A signed field is decoded from its masked bits and then run
 * through its FWE translator. A value for translator id 10002 is stored as the IEEE
 * single-precision bits of the translated number.
 */
using System.Collections.Generic;
using Xunit;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware.Turing;

public class TuringParameterTranslatorTests
{
    /// <summary>
    /// Builds a signed field at block word 1 whose linear translator scales by 2 with no intercept;
    /// only the translator id, mask and shift vary between tests.
    /// </summary>
    private static ParamDefinition Field(TranslatorTypeID translator, uint mask, uint shift)
    {
        return new ParamDefinition
        {
            TranslatorIdentifier = translator,
            TranslatorType = "Double",
            TranslatorProperties = new Dictionary<string, object>
            {
                { "Implementation", "Linear" }, { "Scale", 2.0 }, { "Intercept", 0.0 }, { "SignBitAssumed", false }
            },
            BlockAddress = 1, BitMask = mask, LeftBitShiftCount = shift, ScaleFactor = 1.0, SignedValue = true
        };
    }

    [Fact]
    public void SignedFieldIsDecodedThenPassedThroughItsFweTranslator()
    {
        var block = new MemoryBlockDefinition(8, 16, false);
        var translator = new TuringParameterTranslator();
        ParamDefinition gain = Field(TranslatorTypeID.Linear, 0x0FF0, 4);

        // -3 dB through "dsp = param * 2" is raw -6, stored as an 8-bit field in bits 4..11.
        Assert.True(translator.ParamToDSP(gain, block, -3.0));
        Assert.Equal(0x0FA0UL, block.Data(1));

        double value;
        Assert.True(translator.DSPToParam(gain, block, out value));
        Assert.Equal(-3.0, value);
    }

    [Fact]
    public void ConfigCFloatsAreStoredAsTheirIeeeBits()
    {
        var block = new MemoryBlockDefinition(8, 32, false);
        var translator = new TuringParameterTranslator();
        ParamDefinition coefficient = Field((TranslatorTypeID)10002, 0, 0);

        // 0.5 times the scale of 2 gives 1.0, and the single-precision bits of 1.0, 0x3F800000,
        // are written to word 1.
        Assert.True(translator.ParamToDSP(coefficient, block, 0.5));
        Assert.Equal(0x3F800000UL, block.Data(1));
        double value;
        // Reading turns the bits back into 1.0 and undoes the scale of 2 to give 0.5.
        Assert.True(translator.DSPToParam(coefficient, block, out value));
        Assert.Equal(0.5, value);
    }
}
