using System;
using System.IO;
using System.Reflection;
using Moq;
using Xunit;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Instrument.Koala;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Feature;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments;

public class KoalaInstrumentBuilderTests
{
    static KoalaInstrumentBuilderTests()
    {
        // The config path is the code base with "file:///" cut off, relative to the root on Linux.
        Directory.SetCurrentDirectory("/");
        File.WriteAllText(Path.Combine(SDKAppSettings.ConfigPath, AudiologyInstrumentConfigLoader.CONFIG_FILE),
            "<AudiologyInstrumentAssemblies>" +
            Entry(ProductFamily.KoalaFlagship, typeof(KoalaFlagshipInstrumentBuilder)) +
            Entry(ProductFamily.KoalaEntryLevel, typeof(KoalaEntryLevelInstrumentBuilder)) +
            "</AudiologyInstrumentAssemblies>");
    }

    static string Entry(ProductFamily family, Type type) =>
        "<AudiologyInstrumentAssembly ProductFamilyID=\"" + (int)family + "\" Assembly=\"" + Path.GetFileName(type.Assembly.Location) +
        "\" Class=\"" + type.FullName + "\" />";

    static IInstrumentBuilder Builder(ProductFamily family) => AudiologyInstrumentBuilder.CreateInstrumentBuilder((int)family);

    // The builder's factories are what its instrument fill calls; they are protected, so they are reached by name.
    static object Create(IInstrumentBuilder builder, string factory, params object[] args) =>
        typeof(HIAInstrumentBuilder).GetMethod(factory, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(builder, args);

    // An instrument sets the feature hook itself, so the definition it is built from is left bare.
    static AudiologyInstrumentDefinition Bare(ProductFamily family, Catalog catalog) =>
        new AudiologyInstrumentDefinition(new AudiologyInstrumentConfig(family, Style.RIC312, new Matrix("118/52"), 0, 0, FitDepth.SecondBend, 0),
            new Mock<IFirmwareConfiguration>().Object, new CircuitDefinition(new CircuitFeatures[0]), catalog);

    static AudiologyInstrumentDefinition Definition(ProductFamily family, Catalog catalog, params AudiologyFeature[] features)
    {
        var definition = Bare(family, catalog);
        definition.ExceptionalAudiologyFeatureHook = f => Array.IndexOf(features, f) >= 0;
        return definition;
    }

    static IAudiologyInstrument Instrument(ProductFamily family, Catalog catalog, params AudiologyFeature[] features)
    {
        var ai = new Mock<IAudiologyInstrument>();
        ai.Setup(a => a.Definition).Returns(Definition(family, catalog, features));
        return ai.Object;
    }

    [Fact]
    public void KoalaFlagshipFromTheConfigTurnsExpansionOffAndGivesTheTesla24QuietGainReduction()
    {
        var builder = Assert.IsType<KoalaFlagshipInstrumentBuilder>(Builder(ProductFamily.KoalaFlagship));

        // The HIA base gives an expansion adjustment and the Tatra base no quiet gain reduction; Koala swaps both.
        Assert.Null(Create(builder, "CreateExpansionAdjustment"));
        Assert.IsType<Tesla24QuietGainReductionAdjustment>(Create(builder, "CreateQuietGainReduction"));
        Assert.IsType<KoalaFlagshipTaperLookup>(builder.GetTaperLookup());
        // Tesla leaves machine noise attack/release out; Koala offers the Tatra one.
        var ai = Instrument(ProductFamily.KoalaFlagship, Catalog.ZenrovioOpenMarket);
        Assert.IsType<TatraMachineNoiseAttackRelease>(Create(builder, "CreateHIAMachineNoiseAttackRelease", ai));
    }

    [Theory]
    [InlineData(Catalog.ZenrovioOpenMarket, true)]
    [InlineData(Catalog.NXITEWIRELESS, false)]
    public void KoalaEntryLevelLeavesWindAndMachineNoiseOutOnlyForTheWirelessIteCatalog(Catalog catalog, bool offered)
    {
        var builder = Builder(ProductFamily.KoalaEntryLevel);
        var ai = Instrument(ProductFamily.KoalaEntryLevel, catalog);

        Assert.Equal(offered, Create(builder, "CreateHIAWindNoiseGainReductionAdjustment", ai) is HIAWindNoiseEDAGainReductionAdjustment);
        Assert.Equal(offered, Create(builder, "CreateHIAMachineNoiseGainReductionAdjustment", ai) is TatraMachineNoiseGainReductionAdjustment);
    }

    [Theory]
    [InlineData(new AudiologyFeature[0], false, false)]
    [InlineData(new[] { AudiologyFeature.SelfLearning }, true, false)]
    [InlineData(new[] { AudiologyFeature.AutomaticAdaptiveDirectionalityPlus }, false, true)]
    public void KoalaSelfLearningAndDirectionalityPlusFollowTheirFeatures(AudiologyFeature[] features, bool selfLearning, bool directionalityPlus)
    {
        var builder = Builder(ProductFamily.KoalaFlagship);

        Assert.Equal(selfLearning, Create(builder, "CreateSelfLearningEnableAdjustment",
            Instrument(ProductFamily.KoalaFlagship, Catalog.ZenrovioOpenMarket, features)) != null);
        Assert.Equal(directionalityPlus, Create(builder, "CreateDirectionalityPlusAdjustment",
            Definition(ProductFamily.KoalaFlagship, Catalog.ZenrovioOpenMarket, features)) != null);
    }

    [Fact]
    public void TheFeatureAdjustmentStepGivesAKoalaTeslaInstrumentItsFeatureBuilderOnce()
    {
        var builder = Builder(ProductFamily.KoalaFlagship);
        var tesla = Assert.IsType<TeslaInstrument>(Create(builder, "CreateInstrumentObject",
            Bare(ProductFamily.KoalaFlagship, Catalog.ZenrovioOpenMarket)));

        Create(builder, "AddFeatureAdjustments", tesla);
        var features = Assert.IsType<TatraInstrumentFeatureBuilder<TeslaInstrument>>(tesla.FeatureBuilder);
        Create(builder, "AddFeatureAdjustments", tesla);
        Assert.Same(features, tesla.FeatureBuilder);
    }
}
