using System;
using System.IO;
using System.Linq;
using Xunit;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Instrument.Gorilla;
using Zenrovio.Hia.Audiology.Instrument.Hydra;
using Zenrovio.Hia.Audiology.Instrument.Impala;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;

// Each family is reached as the program reaches it: the instrument factory makes the builder that
// AudiologyInstrument.Config names, and the builder's taper lookup gives the family's own steps. The
// adjustments a builder makes (the wireless sets, the Hydra tiers' quiet gain reduction in place of
// the HIA Expansion) are reached only when the factory builds an instrument, which needs the product
// catalog database, the firmware definitions and the engineering models that the program does not ship.
public class FamilyInstrumentBuilderTests
{
    static readonly (ProductFamily Family, Type Type)[] Families =
    {
        (ProductFamily.ImpalaFlagshipInstrument, typeof(ImpalaFlagshipInstrumentBuilder)),
        (ProductFamily.GorillaFlagshipPDIInstrument, typeof(GorillaFlagshipInstrumentBuilder)),
        (ProductFamily.HydraFlagshipPDIInstrument, typeof(HydraFlagshipInstrumentBuilder)),
        (ProductFamily.HydraHighEndPDIInstrument, typeof(HydraHighEndInstrumentBuilder)),
        (ProductFamily.HydraMidLevelPDIInstrument, typeof(HydraMidLevelInstrumentBuilder)),
    };

    static FamilyInstrumentBuilderTests()
    {
        // The config path is the code base with "file:///" cut off, relative to the root on Linux.
        Directory.SetCurrentDirectory("/");
    }

    static HIATaperLookup Lookup(ProductFamily family) =>
        ((HIAInstrumentBuilder)AudiologyInstrumentBuilder.CreateInstrumentBuilder((int)family)).GetTaperLookup();

    static double[] Values(Taper taper) => taper.ToArray();

    [Fact]
    public void ImpalaFlagshipTakesItsOwnDirectionalSwitchingAndTransitionSteps()
    {
        var lookup = Assert.IsType<ImpalaFlagshipTaperLookup>(Lookup(ProductFamily.ImpalaFlagshipInstrument));

        Assert.Equal(new double[] { -43, -46, -49 }, Values(lookup.GetAdjustmentTaper("DynDirSwitchingThresholds")));
        Assert.Equal(new double[] { 10, 5, 2 }, Values(lookup.GetAdjustmentTaper("DynDirTransitionStep")));
        // Other names fall through to the Opal Two 16 lookup.
        Assert.Equal(new[] { -1.00, -0.17, -0.22, -0.28, -0.8 }, Values(lookup.GetAdjustmentTaper("AHLPerLevel")));
    }

    [Fact]
    public void GorillaFlagshipTakesItsOwnDirectionalSwitchingSteps()
    {
        var lookup = Lookup(ProductFamily.GorillaFlagshipPDIInstrument);

        Assert.Equal(new double[] { -3, 1, 5 }, Values(lookup.GetAdjustmentTaper("DynDirSwitchingThresholds")));
        Assert.Equal(new[] { -1.00, -0.17, -0.22, -0.28, -0.8 }, Values(lookup.GetAdjustmentTaper("AHLPerLevel")));
    }

    [Theory]
    [InlineData(ProductFamily.HydraFlagshipPDIInstrument, new[] { -1.00, -0.17, -0.22, -0.28, -0.8 })]
    [InlineData(ProductFamily.HydraHighEndPDIInstrument, new[] { 0, -0.15, -0.2, -0.25, -0.66 })]
    [InlineData(ProductFamily.HydraMidLevelPDIInstrument, new[] { 0, -0.15, -0.2, -0.25, -0.66 })]
    public void EveryHydraTierTakesItsOwnThresholdsOverItsGorillaTiersTable(ProductFamily family, double[] ahlPerLevel)
    {
        var lookup = Lookup(family);

        Assert.Equal(new double[] { 2, -2, -6 }, Values(lookup.GetAdjustmentTaper("DynDirSwitchingThresholds")));
        Assert.Equal(new double[] { -4, 0, 4 }, Values(lookup.GetAdjustmentTaper("EnvDetDirWindNoiseHighThreshold")));
        Assert.Equal(new double[] { -6, -2, 2 }, Values(lookup.GetAdjustmentTaper("EnvDetDirWindNoiseLowThreshold")));
        // Other names fall through the Gorilla lookup of the same tier to its Opal Two table.
        Assert.Equal(ahlPerLevel, Values(lookup.GetAdjustmentTaper("AHLPerLevel")));
    }

    [Theory]
    [InlineData(MemoryEnvironment.RestaurantOrQuietDownin, AppleProgramCategory.Restaurant)]
    [InlineData(MemoryEnvironment.HearingInMusic, AppleProgramCategory.Concert)]
    [InlineData(MemoryEnvironment.Television, AppleProgramCategory.Television)]
    [InlineData(MemoryEnvironment.Music, AppleProgramCategory.Default)]
    public void HydraMapsMemoryEnvironmentsToAppleProgramCategories(MemoryEnvironment environment, AppleProgramCategory expected)
    {
        Assert.Equal(expected, environment.ToAppleProgramCategory());
    }
}
