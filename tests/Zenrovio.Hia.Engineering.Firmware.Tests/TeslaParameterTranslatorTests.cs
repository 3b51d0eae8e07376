/*
 * Checks TeslaParameterTranslator, which turns a parameter value into a field of a memory block
 * word through the FWE translator described in the ParamDefinition's properties, and reads it back
 * the same way. A 16-bit block with a masked and shifted 8-bit field, and a 32-bit block with
 * BitMask 0, both keep the sign of -3 through the round trip.
 */
using System;
using System.Collections.Generic;
using Xunit;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Dormerex.Engineering.Firmware.Tesla;

public class TeslaParameterTranslatorTests
{
    [Fact]
    public void SignedFieldGoesThroughItsFweTranslatorBothWays()
    {
        var block = new MemoryBlockDefinition(8, 16, false);
        var translator = new TeslaParameterTranslator();
        // The linear translator with scale 2 and intercept 0 gives raw = value * 2, stored as a
        // signed field under mask 0x0FF0.
        var gain = new ParamDefinition
        {
            TranslatorIdentifier = TranslatorTypeID.Linear,
            TranslatorType = "Double",
            TranslatorProperties = new Dictionary<string, object>
            {
                { "Implementation", "Linear" }, { "Scale", 2.0 }, { "Intercept", 0.0 }, { "SignBitAssumed", false }
            },
            BlockAddress = 1, BitMask = 0x0FF0, LeftBitShiftCount = 4, ScaleFactor = 1.0, SignedValue = true
        };

        Assert.True(translator.ParamToDSP(gain, block, -3.0));
        // -3 * 2 = -6, which is 0xFA as an 8-bit field; shifted left by 4 it becomes 0x0FA0.
        Assert.Equal(0x0FA0UL, block.Data(1));
        double value;
        Assert.True(translator.DSPToParam(gain, block, out value));
        Assert.Equal(-3.0, value);

        // With no block, the call throws NullReferenceException instead of returning false.
        Assert.Throws<NullReferenceException>(() => translator.ParamToDSP(gain, null, 1.0));
    }

    [Fact]
    public void SignedWholeWordOfA32BitBlockReadsBackItsNegativeValue()
    {
        var block = new MemoryBlockDefinition(8, 32, false);
        var translator = new TeslaParameterTranslator();
        var gain = new ParamDefinition
        {
            TranslatorIdentifier = TranslatorTypeID.Linear,
            TranslatorType = "Double",
            TranslatorProperties = new Dictionary<string, object>
            {
                { "Implementation", "Linear" }, { "Scale", 2.0 }, { "Intercept", 0.0 }, { "SignBitAssumed", false }
            },
            BlockAddress = 1, BitMask = 0, LeftBitShiftCount = 0, ScaleFactor = 1.0, SignedValue = true
        };

        // With BitMask 0 and no shift, the raw -6 is written to word 1 of a 32-bit block and must
        // read back as negative.
        Assert.True(translator.ParamToDSP(gain, block, -3.0));
        double value;
        Assert.True(translator.DSPToParam(gain, block, out value));            // just written
        Assert.Equal(-3.0, value);
        Assert.True(new TeslaParameterTranslator().DSPToParam(gain, block, out value));   // read from the block
        Assert.Equal(-3.0, value);
    }
}
