using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Moq;
using Xunit;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Instrument.Kudu;
using Zenrovio.Hia.Audiology.Instrument.Newt;
using Zenrovio.Hia.Audiology.Instrument.Panther;
using Zenrovio.Hia.Audiology.Instrument.Penguin;
using Zenrovio.Hia.Audiology.Instrument.Unau;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments.Memory;

public class FamilyInstrumentBuilderTests
{
    static FamilyInstrumentBuilderTests()
    {
        // The config path is the code base with "file:///" cut off, relative to the root on Linux.
        Directory.SetCurrentDirectory("/");
        File.WriteAllText(Path.Combine(SDKAppSettings.ConfigPath, AudiologyInstrumentConfigLoader.CONFIG_FILE),
            "<AudiologyInstrumentAssemblies>" +
            Entry(ProductFamily.PenguinFlagship, typeof(PenguinFlagshipInstrumentBuilder)) +
            Entry(ProductFamily.NewtFlagship, typeof(NewtFlagshipInstrumentBuilder)) +
            Entry(ProductFamily.PantherMidLevel, typeof(PantherMidLevelInstrumentBuilder)) +
            Entry(ProductFamily.UnauFlagship, typeof(UnauFlagshipInstrumentBuilder)) +
            "</AudiologyInstrumentAssemblies>");
    }

    static string Entry(ProductFamily family, Type type) =>
        "<AudiologyInstrumentAssembly ProductFamilyID=\"" + (int)family + "\" Assembly=\"" + Path.GetFileName(type.Assembly.Location) +
        "\" Class=\"" + type.FullName + "\" />";

    static IInstrumentBuilder Builder(ProductFamily family) => AudiologyInstrumentBuilder.CreateInstrumentBuilder((int)family);

    // The builder's factories are what its instrument fill calls; they are protected, so they are reached by name.
    static object Create(IInstrumentBuilder builder, string factory, params object[] args) =>
        typeof(HIAInstrumentBuilder).GetMethod(factory, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(builder, args);

    static IAudiologyInstrument Instrument(ProductFamily family, params AudiologyFeature[] features)
    {
        var config = new AudiologyInstrumentConfig(family, Style.RIC312, new Matrix("118/52"), 0, 0, FitDepth.SecondBend, 0);
        var definition = new AudiologyInstrumentDefinition(config, new Mock<IFirmwareConfiguration>().Object,
            new CircuitDefinition(new CircuitFeatures[0]), Catalog.ZenrovioOpenMarket);
        definition.ExceptionalAudiologyFeatureHook = f => Array.IndexOf(features, f) >= 0;
        var ai = new Mock<IAudiologyInstrument>();
        ai.Setup(a => a.Definition).Returns(definition);
        return ai.Object;
    }

    static double[] Values(Taper taper) => Enumerable.Range(0, taper.Count).Select(i => (double)taper[i]).ToArray();

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void PenguinFlagshipAddsMonauralNoiseReductionOnlyWithTheFeatureAndTakesItsOwnAhlRange(bool mnr)
    {
        var builder = Assert.IsType<PenguinFlagshipInstrumentBuilder>(Builder(ProductFamily.PenguinFlagship));
        var ai = mnr ? Instrument(ProductFamily.PenguinFlagship, AudiologyFeature.MonauralNoiseReduction)
                     : Instrument(ProductFamily.PenguinFlagship);

        Assert.Equal(mnr, Create(builder, "CreateMonauralNoiseReductionAdjustment", ai) is MonauralNoiseReductionAdjustment);
        Assert.Null(Create(builder, "CreateOtherSpeechGainReduction", ai.Definition));
        Assert.Equal(new[] { 0, -6.02, -8, -10.02, -19.99 }, Values(builder.GetTaperLookup().GetAdjustmentTaper("MNR_AHL_MaxAttnAboveTk")));
    }

    [Fact]
    public void NewtFlagshipDropsBothDirectionalSwitchingAdjustmentsThatKuduBuilds()
    {
        var builder = Assert.IsType<NewtFlagshipInstrumentBuilder>(Builder(ProductFamily.NewtFlagship));
        var ai = Instrument(ProductFamily.NewtFlagship);

        Assert.NotNull(Create(new KuduFlagshipInstrumentBuilder(), "CreateDynDirSwitchingThresholdsAdjustment", ai));
        Assert.Null(Create(builder, "CreateDynDirSwitchingThresholdsAdjustment", ai));
        Assert.Null(Create(builder, "CreateHIADynDirTransitionStep", ai));
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void PantherBuildsMonauralNoiseReductionPerMemoryOnlyWithTheFeatureInPlaceOfSingleMic(bool mnr)
    {
        var builder = Assert.IsType<PantherMidLevelInstrumentBuilder>(Builder(ProductFamily.PantherMidLevel));
        var ai = mnr ? Instrument(ProductFamily.PantherMidLevel, AudiologyFeature.MonauralNoiseReduction)
                     : Instrument(ProductFamily.PantherMidLevel);

        Assert.Null(Create(new NewtMidLevelInstrumentBuilder(), "CreateMonauralNoiseReductionAdjustment", ai));
        Assert.Equal(mnr, Create(builder, "CreateMonauralNoiseReductionAdjustment", ai) is MonauralNoiseReductionAdjustment);
        Assert.Null(Create(builder, "CreateHIASingleMicNoiseReductionAdjustment", ai));
        Assert.Null(Create(builder, "CreateNoiseOnlyGainReduction", ai.Definition));
    }

    [Fact]
    public void UnauFlagshipDeepensTheAhlRangeAndKeepsPenguinTapersElsewhere()
    {
        var builder = Assert.IsType<UnauFlagshipInstrumentBuilder>(Builder(ProductFamily.UnauFlagship));
        var lookup = Assert.IsType<UnauFlagshipTaperLookup>(builder.GetTaperLookup());

        Assert.Equal(new[] { 0.0, -8, -10, -12, -22 }, Values(lookup.GetAdjustmentTaper("MNR_AHL_MaxAttnAboveTk")));
        Assert.Equal(Values(new PenguinFlagshipTaperLookup().GetAdjustmentTaper("NR_TVCC_MinAttn")),
            Values(lookup.GetAdjustmentTaper("NR_TVCC_MinAttn")));
        Assert.Equal(new[] { -16d, -12, -14, -16, -26 },
            lookup.GetAdjustmentIndexedValueTaper("MNR_GainRuleMaxAttendB").Select(row => row[0]).ToArray());
    }
}
