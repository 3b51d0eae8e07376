using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Moq;
using Xunit;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Instrument.Ibex;
using Zenrovio.Hia.Audiology.Instrument.Impala;
using Zenrovio.Hia.Audiology.Instrument.IndriInchworm;
using Zenrovio.Hia.Audiology.Instrument.Narwhal;
using Zenrovio.Hia.Audiology.Instrument.Otter;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments.Instrument;

public class FamilyInstrumentBuilderTests
{
    static FamilyInstrumentBuilderTests()
    {
        // The config path is the code base with "file:///" cut off, relative to the root on Linux.
        Directory.SetCurrentDirectory("/");
        File.WriteAllText(Path.Combine(SDKAppSettings.ConfigPath, AudiologyInstrumentConfigLoader.CONFIG_FILE),
            "<AudiologyInstrumentAssemblies>" +
            Entry(ProductFamily.IndriMidLevelInstrument, typeof(IndriInchwormMidLevelInstrumentBuilder)) +
            Entry(ProductFamily.IbexFlagshipInstrument, typeof(IbexFlagshipInstrumentBuilder)) +
            Entry(ProductFamily.NarwhalFlagship, typeof(NarwhalFlagshipInstrumentBuilder)) +
            Entry(ProductFamily.OtterEntryLevel, typeof(OtterEntryLevelInstrumentBuilder)) +
            "</AudiologyInstrumentAssemblies>");
    }

    static string Entry(ProductFamily family, Type type) =>
        "<AudiologyInstrumentAssembly ProductFamilyID=\"" + (int)family + "\" Assembly=\"" + Path.GetFileName(type.Assembly.Location) +
        "\" Class=\"" + type.FullName + "\" />";

    static IInstrumentBuilder Builder(ProductFamily family) => AudiologyInstrumentBuilder.CreateInstrumentBuilder((int)family);

    // The builder's factories are what its instrument fill calls; they are protected, so they are reached by name.
    static object Create(IInstrumentBuilder builder, string factory, params object[] args) =>
        typeof(HIAInstrumentBuilder).GetMethod(factory, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(builder, args);

    static IAudiologyInstrument Instrument(ProductFamily family, Catalog catalog, params AudiologyFeature[] features)
    {
        var config = new AudiologyInstrumentConfig(family, Style.RIC312, new Matrix("118/52"), 0, 0, FitDepth.SecondBend, 0);
        var definition = new AudiologyInstrumentDefinition(config, new Mock<IFirmwareConfiguration>().Object,
            new CircuitDefinition(new CircuitFeatures[0]), catalog);
        definition.ExceptionalAudiologyFeatureHook = f => Array.IndexOf(features, f) >= 0;
        var ai = new Mock<IAudiologyInstrument>();
        ai.Setup(a => a.Definition).Returns(definition);
        return ai.Object;
    }

    static double[] Values(Taper taper) => Enumerable.Range(0, taper.Count).Select(i => (double)taper[i]).ToArray();

    [Theory]
    [InlineData(Catalog.ZenrovioOpenMarket, true)]
    [InlineData(Catalog.BayonetMidLevel, false)]
    public void IndriMidLevelDropsTheStreamingOverrideOnlyInTheBayonetMidLevelCatalog(Catalog catalog, bool kept)
    {
        var builder = Assert.IsType<IndriInchwormMidLevelInstrumentBuilder>(Builder(ProductFamily.IndriMidLevelInstrument));
        var ai = Instrument(ProductFamily.IndriMidLevelInstrument, catalog);

        Assert.Equal(kept, Create(builder, "CreateAudioStreamingOverrideEnabled", ai) is HIAAudioStreamingOverrideEnabled);
        // XM 2.0 wind noise replaces the base one in every catalog, with the family's two-step range.
        Assert.IsType<HIAWindNoiseEDAGainReductionAdjustment>(Create(builder, "CreateHIAWindNoiseGainReductionAdjustment", ai));
        Assert.Null(Create(builder, "CreateDynDirSwitchingThresholdsAdjustment", ai));
        Assert.Equal(new[] { 0, 0.125 }, Values(builder.GetTaperLookup().GetAdjustmentTaper("WindNoiseGainReduction")));
    }

    [Fact]
    public void IndriHighEndLabelsProAkustikNamesByChannelAndLeechLabelsThePlainNamesToo()
    {
        var taper = new Taper(new[] { 0d, 0.125, 0.25 });
        var indri = new IndriInchwormHighEndInstrumentBuilder().GetTaperLookup();
        var leech = new LeechHighEndInstrumentBuilder().GetTaperLookup();

        var proAkustik = indri.FillPerformanceStringList("WindNoiseGainReduction_ProAkustik", taper);
        Assert.Equal(new[] { AudiologyTranslator.GetString("TwoChannel_Increased_Gain_Reduction"),
            AudiologyTranslator.GetString("OneChannel_Increased_Gain_Reduction"), null }, proAkustik);
        Assert.Equal(proAkustik, leech.FillPerformanceStringList("WindNoiseGainReduction", taper));
        Assert.Equal(new[] { 1, 0.7 }, Values(indri.GetAdjustmentTaper("QuietGainReductionRIC_ProAkustik")));
    }

    [Fact]
    public void IbexFlagshipDropsThePushButtonMixedModeAndTakesItsOwnAhlPerLevel()
    {
        var builder = Assert.IsType<IbexFlagshipInstrumentBuilder>(Builder(ProductFamily.IbexFlagshipInstrument));
        var ai = Instrument(ProductFamily.IbexFlagshipInstrument, Catalog.ZenrovioOpenMarket);

        Assert.IsType<HIAPushButtonMixed>(Create(new ImpalaFlagshipInstrumentBuilder(), "CreatePushButtonMixedAdjustment", ai));
        Assert.Null(Create(builder, "CreatePushButtonMixedAdjustment", ai));
        Assert.Null(Create(builder, "CreateEarToEarOverrideAdjustment", ai));
        var lookup = builder.GetTaperLookup();
        Assert.Equal(new[] { -1, -.17, -.22, -.28, -.57 }, Values(lookup.GetAdjustmentTaper("AHLPerLevel")));
        Assert.Equal(new[] { 0.0, -0.1875, -0.242, -0.3125, -0.625 }, Values(lookup.GetAdjustmentTaper("AHLPerLevelMandarin")));
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void NarwhalFlagshipSwitchesDirectionalityByGen2SwitchingOnlyWithTheFeature(bool gen2)
    {
        var builder = Assert.IsType<NarwhalFlagshipInstrumentBuilder>(Builder(ProductFamily.NarwhalFlagship));
        var ai = gen2 ? Instrument(ProductFamily.NarwhalFlagship, Catalog.ZenrovioOpenMarket, AudiologyFeature.DirectionalAdaptiveWindNoiseRedux)
                      : Instrument(ProductFamily.NarwhalFlagship, Catalog.ZenrovioOpenMarket);

        Assert.Equal(gen2, Create(builder, "CreateDirectionalSwitchingAdjustment", ai) is TeslaGen2DirectionalSwitching);
        Assert.Null(Create(builder, "CreateDynDirSwitchingThresholdsAdjustment", ai));
        Assert.Null(Create(builder, "CreateHIADynDirTransitionStep", ai));
        Assert.IsType<TeslaGen224QuietGainReductionAdjustment>(Create(builder, "CreateQuietGainReduction"));
    }

    [Fact]
    public void OtterEntryLevelReturnsTheCachedToneLabelsWhateverTaperFollows()
    {
        var builder = Assert.IsType<OtterEntryLevelInstrumentBuilder>(Builder(ProductFamily.OtterEntryLevel));
        var lookup = Assert.IsType<OtterEntryLevelTaperLookup>(builder.GetTaperLookup());
        var tones = lookup.GetAdjustmentTaper("VCMaxBeepTonesFrequency");
        Assert.Equal(new[] { 2793.8, 2093, 1396.9, 1046.5, 523.24 }, Values(tones));

        var labels = lookup.FillPerformanceStringList("VCMaxBeepTonesFrequency", tones);
        Assert.Equal(5, labels.Length);
        Assert.Same(labels, lookup.FillPerformanceStringList("VCMaxBeepTonesFrequency", new Taper(new[] { 1d })));
    }
}
