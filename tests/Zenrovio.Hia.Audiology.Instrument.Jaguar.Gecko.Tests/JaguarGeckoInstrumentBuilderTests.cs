using System;
using System.IO;
using System.Linq;
using Xunit;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Instrument.Gorilla;
using Zenrovio.Hia.Audiology.Instrument.Jaguar;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;

// Each family is reached as the program reaches it: the instrument factory makes the builder that
// AudiologyInstrument.Config names, and the builder's taper lookup gives the family's own steps. The
// adjustments a builder makes (Gecko's builders change only those) are reached only when the factory
// builds an instrument, which needs the product catalog database and the firmware definitions that the
// program does not ship.
public class JaguarGeckoInstrumentBuilderTests
{
    static readonly (ProductFamily Family, Type Type)[] Families =
    {
        (ProductFamily.JaguarFlagship, typeof(JaguarFlagshipInstrumentBuilder)),
        (ProductFamily.JaguarHighEnd, typeof(JaguarHighEndInstrumentBuilder)),
        (ProductFamily.JaguarMidLevel, typeof(JaguarMidLevelInstrumentBuilder)),
        (ProductFamily.JaguarEntryLevel, typeof(JaguarEntryLevelInstrumentBuilder)),
    };

    static JaguarGeckoInstrumentBuilderTests()
    {
        // The config path is the code base with "file:///" cut off, relative to the root on Linux.
        Directory.SetCurrentDirectory("/");
    }

    static IInstrumentBuilder Builder(ProductFamily family) => AudiologyInstrumentBuilder.CreateInstrumentBuilder((int)family);

    static double[] Values(Taper taper) => taper.ToArray();

    [Theory]
    [InlineData(ProductFamily.JaguarHighEnd, new double[] { 0, 0.125, 0.25 })]
    [InlineData(ProductFamily.JaguarMidLevel, new double[] { 0, 0.125 })]
    [InlineData(ProductFamily.JaguarFlagship, new double[] { 0, 0.125, 0.25, 0.374, 0.499 })]
    public void JaguarTapersNarrowWindNoiseAndShiftDirectionalSwitching(ProductFamily family, double[] windNoise)
    {
        var lookup = ((HIAInstrumentBuilder)Builder(family)).GetTaperLookup();

        Assert.Equal(windNoise, Values(lookup.GetAdjustmentTaper("WindNoiseGainReduction")));
        Assert.Equal(windNoise, Values(lookup.GetAdjustmentTaper("WindNoiseGainReduction_ProAkustik")));
        Assert.Equal(new double[] { -46, -49, -52 }, Values(lookup.GetAdjustmentTaper("DynDirSwitchingThresholds")));
    }

    [Fact]
    public void JaguarEntryLevelTakesTheGorillaEntryLevelTableWithTwoWindNoiseSteps()
    {
        var lookup = Assert.IsAssignableFrom<GorillaEntryLevelTaperLookup>(((HIAInstrumentBuilder)Builder(ProductFamily.JaguarEntryLevel)).GetTaperLookup());

        Assert.Equal(new double[] { 0, 0.125 }, Values(lookup.GetAdjustmentTaper("WindNoiseGainReduction")));
    }
}
