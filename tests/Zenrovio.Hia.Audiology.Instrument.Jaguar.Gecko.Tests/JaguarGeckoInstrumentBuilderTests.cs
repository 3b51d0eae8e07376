using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Moq;
using Xunit;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Instrument.Gecko;
using Zenrovio.Hia.Audiology.Instrument.Gorilla;
using Zenrovio.Hia.Audiology.Instrument.Jaguar;
using Zenrovio.Hia.Audiology.Instrument.Jaguar.Adjustments;
using Zenrovio.Hia.Audiology.Instrument.Topaz;
using Zenrovio.Hia.Audiology.Instrument.Topaz.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Adjustments;

public class JaguarGeckoInstrumentBuilderTests
{
    static readonly (ProductFamily Family, Type Type)[] Families =
    {
        (ProductFamily.JaguarFlagship, typeof(JaguarFlagshipInstrumentBuilder)),
        (ProductFamily.JaguarHighEnd, typeof(JaguarHighEndInstrumentBuilder)),
        (ProductFamily.JaguarMidLevel, typeof(JaguarMidLevelInstrumentBuilder)),
        (ProductFamily.JaguarEntryLevel, typeof(JaguarEntryLevelInstrumentBuilder)),
        (ProductFamily.GeckoFlagshipPDIInstrument, typeof(GeckoFlagshipInstrumentBuilder)),
        (ProductFamily.GeckoHighEndPDIInstrument, typeof(GeckoHighEndInstrumentBuilder)),
        (ProductFamily.GeckoMidLevelPDIInstrument, typeof(GeckoMidLevelInstrumentBuilder)),
        (ProductFamily.GeckoLowEndPDIInstrument, typeof(GeckoLowEndInstrumentBuilder)),
        (ProductFamily.GeckoEntryLevelPDIInstrument, typeof(GeckoEntryLevelInstrumentBuilder)),
    };

    static JaguarGeckoInstrumentBuilderTests()
    {
        // The config path is the code base with "file:///" cut off, relative to the root on Linux.
        Directory.SetCurrentDirectory("/");
        File.WriteAllText(Path.Combine(SDKAppSettings.ConfigPath, AudiologyInstrumentConfigLoader.CONFIG_FILE),
            "<AudiologyInstrumentAssemblies>" + string.Concat(Families.Select(f =>
                "<AudiologyInstrumentAssembly ProductFamilyID=\"" + (int)f.Family + "\" Assembly=\"" + Path.GetFileName(f.Type.Assembly.Location) +
                "\" Class=\"" + f.Type.FullName + "\" />")) +
            "</AudiologyInstrumentAssemblies>");
    }

    static IInstrumentBuilder Builder(ProductFamily family) => AudiologyInstrumentBuilder.CreateInstrumentBuilder((int)family);

    // The builder's factories are what its instrument fill calls; they are protected, so they are reached by name.
    static object Create(object builder, string factory, params object[] args) =>
        typeof(HIAInstrumentBuilder).GetMethod(factory, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(builder, args);

    static IAudiologyInstrument Instrument(ProductFamily family, params CircuitFeatures[] circuit)
    {
        var definition = new AudiologyInstrumentDefinition(new AudiologyInstrumentConfig(family, Style.RIC312, new Matrix("118/52"), 0, 0, FitDepth.SecondBend, 0),
            new Mock<IFirmwareConfiguration>().Object, new CircuitDefinition(circuit), Catalog.ZenrovioOpenMarket);
        var ai = new Mock<IAudiologyInstrument>();
        ai.Setup(a => a.Definition).Returns(definition);
        return ai.Object;
    }

    static double[] Values(Taper taper) => taper.ToArray();

    [Theory]
    [InlineData(ProductFamily.JaguarHighEnd, typeof(Topaz12InstrumentBuilder), typeof(Topaz12NXQuietGainReductionAdjustment))]
    [InlineData(ProductFamily.JaguarMidLevel, typeof(Topaz8InstrumentBuilder), typeof(Topaz8QuietGainReductionAdjustment))]
    public void JaguarFromTheConfigTakesQuietGainReductionInPlaceOfExpansion(ProductFamily family, Type topaz, Type quietGainReduction)
    {
        var builder = Builder(family);
        Assert.IsAssignableFrom(topaz, builder);

        // The HIA builder refuses a memory with both; the Topaz base would still give Expansion.
        Assert.NotNull(Create(Activator.CreateInstance(topaz), "CreateExpansionAdjustment"));
        Assert.Null(Create(builder, "CreateExpansionAdjustment"));
        Assert.IsType(quietGainReduction, Create(builder, "CreateQuietGainReduction"));
    }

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
        Assert.Equal(Values(new GorillaEntryLevelTaperLookup().GetAdjustmentTaper("AHLPerLevel")), Values(lookup.GetAdjustmentTaper("AHLPerLevel")));
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void JaguarFlagshipOffersShortPressAndLastMemoryRotationOnlyOnAnLcCircuit(bool lc)
    {
        var builder = Builder(ProductFamily.JaguarFlagship);
        var ai = lc ? Instrument(ProductFamily.JaguarFlagship, CircuitFeatures.LC) : Instrument(ProductFamily.JaguarFlagship);

        Assert.Equal(lc, Create(builder, "CreateShortPressAdjustment", ai) is JaguarGestureShortPress);
        Assert.Equal(lc, Create(builder, "CreateIncludeLastMemoryInRotationAdjustment", ai) is MorseIncludeLastMemoryInRotationAdjustment);
    }

    static readonly string[] SelfDiag =
    {
        "CreateSelfDiagEnableAdjustment", "CreateSelfDiagFailBeepToneFrequencyAdjustment", "CreateSelfDiagPassBeepToneFrequency",
        "CreateSelfDiagFailBeepToneEnabled", "CreateSelfDiagPassBeepToneEnabled", "CreateSelfDiagFailBeepToneAlert",
        "CreateSelfDiagFailBeepToneLevel", "CreateSelfDiagPassBeepToneLevel", "CreateSelfDiagPassBeepToneAlert",
    };

    [Theory]
    [InlineData(ProductFamily.GeckoFlagshipPDIInstrument, typeof(TopazThree16InstrumentBuilder))]
    [InlineData(ProductFamily.GeckoHighEndPDIInstrument, typeof(TopazThree12InstrumentBuilder))]
    [InlineData(ProductFamily.GeckoMidLevelPDIInstrument, typeof(TopazThree8InstrumentBuilder))]
    [InlineData(ProductFamily.GeckoLowEndPDIInstrument, typeof(TopazThree6InstrumentBuilder))]
    [InlineData(ProductFamily.GeckoEntryLevelPDIInstrument, typeof(TopazThree4InstrumentBuilder))]
    public void GeckoFromTheConfigIsItsTopazThreeTierWithoutAnySelfDiagnosticAdjustment(ProductFamily family, Type topazThree)
    {
        var builder = Builder(family);
        Assert.Equal(topazThree, builder.GetType().BaseType);

        // The Topaz Three base offers self-diagnostics; Gecko leaves all nine out.
        Assert.NotNull(Create(Activator.CreateInstance(topazThree), "CreateSelfDiagEnableAdjustment"));
        Assert.All(SelfDiag, factory => Assert.Null(Create(builder, factory)));
    }
}
