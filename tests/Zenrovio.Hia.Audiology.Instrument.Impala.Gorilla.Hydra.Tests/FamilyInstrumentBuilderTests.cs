using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using Moq;
using Xunit;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Instrument.Gorilla;
using Zenrovio.Hia.Audiology.Instrument.Gorilla.Adjustments;
using Zenrovio.Hia.Audiology.Instrument.Hydra;
using Zenrovio.Hia.Audiology.Instrument.Hydra.Adjustments;
using Zenrovio.Hia.Audiology.Instrument.Impala;
using Zenrovio.Hia.Audiology.Instrument.Impala.Adjustments;
using Zenrovio.Hia.Audiology.Instrument.Opal;
using Zenrovio.Hia.Audiology.Instrument.Topaz;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Instrument;

public class FamilyInstrumentBuilderTests
{
    static FamilyInstrumentBuilderTests()
    {
        // The config path is the code base with "file:///" cut off, relative to the root on Linux.
        Directory.SetCurrentDirectory("/");
        File.WriteAllText(Path.Combine(SDKAppSettings.ConfigPath, AudiologyInstrumentConfigLoader.CONFIG_FILE),
            "<AudiologyInstrumentAssemblies>" +
            Entry(ProductFamily.ImpalaFlagshipInstrument, typeof(ImpalaFlagshipInstrumentBuilder)) +
            Entry(ProductFamily.ImpalaEntryLevelInstrument, typeof(ImpalaEntryLevelInstrumentBuilder)) +
            Entry(ProductFamily.GorillaFlagshipPDIInstrument, typeof(GorillaFlagshipInstrumentBuilder)) +
            Entry(ProductFamily.GorillaEntryLevelPDIInstrument, typeof(GorillaEntryLevelInstrumentBuilder)) +
            Entry(ProductFamily.HydraFlagshipPDIInstrument, typeof(HydraFlagshipInstrumentBuilder)) +
            Entry(ProductFamily.HydraHighEndPDIInstrument, typeof(HydraHighEndInstrumentBuilder)) +
            Entry(ProductFamily.HydraMidLevelPDIInstrument, typeof(HydraMidLevelInstrumentBuilder)) +
            "</AudiologyInstrumentAssemblies>");
    }

    static string Entry(ProductFamily family, Type type) =>
        "<AudiologyInstrumentAssembly ProductFamilyID=\"" + (int)family + "\" Assembly=\"" + Path.GetFileName(type.Assembly.Location) +
        "\" Class=\"" + type.FullName + "\" />";

    static IInstrumentBuilder Builder(ProductFamily family) => AudiologyInstrumentBuilder.CreateInstrumentBuilder((int)family);

    // The builder's factories are what its instrument fill calls; they are protected, so they are reached by name.
    static object Create(IInstrumentBuilder builder, string factory, params object[] args) =>
        typeof(HIAInstrumentBuilder).GetMethod(factory, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(builder, args);

    // The family's own wireless set, which the Opal fill adds in place of the Opal one.
    static string[] Wireless(IInstrumentBuilder builder, IAudiologyInstrument ai) =>
        ((IEnumerable)builder.GetType().GetMethod("GetWirelessCommonAdjustments", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
            .Invoke(builder, new object[] { ai })).Cast<object>().Select(a => a.GetType().Name).ToArray();

    // An instrument sets the feature hook itself, so the definition it is built from is left bare.
    static AudiologyInstrumentDefinition Bare(ProductFamily family) =>
        new AudiologyInstrumentDefinition(new AudiologyInstrumentConfig(family, Style.RIC312, new Matrix("118/52"), 0, 0, FitDepth.SecondBend, 0),
            new Mock<IFirmwareConfiguration>().Object, new CircuitDefinition(new CircuitFeatures[0]), Catalog.ZenrovioOpenMarket);

    static IAudiologyInstrument Instrument(ProductFamily family, params AudiologyFeature[] features)
    {
        var definition = Bare(family);
        definition.ExceptionalAudiologyFeatureHook = f => Array.IndexOf(features, f) >= 0;
        var ai = new Mock<IAudiologyInstrument>();
        ai.Setup(a => a.Definition).Returns(definition);
        return ai.Object;
    }

    static double[] Values(Taper taper) => Enumerable.Range(0, taper.Count).Select(i => (double)taper[i]).ToArray();

    static readonly string[] Remote = { "OpalRemoteControlEnabledAdjustment", "OpalRemoteControlSpecialFeatureAdjustment", "OpalRemoteControlTypeAdjustment" };
    static readonly string[] Streaming = { "HIAAudioStreamingEnabled", "HIAAudioStreamingMode" };

    [Fact]
    public void ImpalaFlagshipFromTheConfigTakesItsOwnDirectionalSwitchingAndDropsAadAvailable()
    {
        var builder = Assert.IsType<ImpalaFlagshipInstrumentBuilder>(Builder(ProductFamily.ImpalaFlagshipInstrument));
        var ai = Instrument(ProductFamily.ImpalaFlagshipInstrument);

        Assert.IsType<ImpalaDynDirSwitchingThresholds>(Create(builder, "CreateDynDirSwitchingThresholdsAdjustment", ai));
        Assert.IsType<ImpalaDirectionalTimeConstants>(Create(builder, "CreateHIADynDirTransitionStep", ai));
        Assert.Null(Create(builder, "CreateHIAAADAvailableAdjustment", ai));

        var lookup = Assert.IsType<ImpalaFlagshipTaperLookup>(builder.GetTaperLookup());
        Assert.Equal(new double[] { -43, -46, -49 }, Values(lookup.GetAdjustmentTaper("DynDirSwitchingThresholds")));
        Assert.Equal(new double[] { 10, 5, 2 }, Values(lookup.GetAdjustmentTaper("DynDirTransitionStep")));
        // Other names fall through to the Opal Two 16 lookup.
        Assert.Equal(new[] { -1.00, -0.17, -0.22, -0.28, -0.8 }, Values(lookup.GetAdjustmentTaper("AHLPerLevel")));
    }

    [Theory]
    [InlineData(new[] { AudiologyFeature.EnhancedAutomaticProgramSelection, AudiologyFeature.RemoteMicrophone }, 0, false)]
    [InlineData(new[] { AudiologyFeature.Telecoil, AudiologyFeature.RemoteMicrophone }, 3, false)]
    [InlineData(new AudiologyFeature[0], 5, false)]
    [InlineData(new[] { AudiologyFeature.RemoteMicrophone, AudiologyFeature.AppleSupported }, 7, true)]
    public void ImpalaEntryLevelWirelessSetFollowsProgramSelectionTelecoilAndAccessories(AudiologyFeature[] features, int count, bool accessories)
    {
        var builder = Builder(ProductFamily.ImpalaEntryLevelInstrument);
        var ai = Instrument(ProductFamily.ImpalaEntryLevelInstrument, features);

        var set = Wireless(builder, ai);
        Assert.Equal(count, set.Length);
        Assert.Equal(Remote.Concat(Streaming).Take(count), set.Take(5));
        Assert.Equal(accessories, set.Contains("HIARemoteMicEnabledAdjustment") && set.Contains("HIAMiniMobileEnabledAdjustment"));
        Assert.Null(Create(builder, "CreateDynDirSwitchingThresholdsAdjustment", ai));
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void GorillaFlagshipSwitchesThroughTheAddBlockAndOffersDirectionalityPlusOnlyWithBfic(bool bfic)
    {
        var builder = Assert.IsType<GorillaFlagshipInstrumentBuilder>(Builder(ProductFamily.GorillaFlagshipPDIInstrument));
        var ai = bfic ? Instrument(ProductFamily.GorillaFlagshipPDIInstrument, AudiologyFeature.HIAFeatureForBFIC)
                      : Instrument(ProductFamily.GorillaFlagshipPDIInstrument);

        Assert.Equal(bfic, Create(builder, "CreateDirectionalityPlusAdjustment", ai.Definition) is HIADirectionalityPlusAdjustmentNewParam);
        Assert.IsType<GorillaDynDirSwitchingThresholds>(Create(builder, "CreateDynDirSwitchingThresholdsAdjustment", ai));
        Assert.IsType<HIAGenericFailBeepToneEnabled>(Create(builder, "CreateHIAGenericFailBeepToneEnabled"));
        Assert.Equal(new double[] { -3, 1, 5 }, Values(builder.GetTaperLookup().GetAdjustmentTaper("DynDirSwitchingThresholds")));
    }

    [Theory]
    [InlineData(new[] { AudiologyFeature.HIAFeatureForNextGenWireless }, 0)]
    [InlineData(new[] { AudiologyFeature.SupportsStreaming }, 3)]
    [InlineData(new AudiologyFeature[0], 5)]
    public void GorillaEntryLevelWirelessSetIsEmptyForNextGenWirelessAndDropsStreamingWhenDeclared(AudiologyFeature[] features, int count)
    {
        var builder = Builder(ProductFamily.GorillaEntryLevelPDIInstrument);

        Assert.Equal(Remote.Concat(Streaming).Take(count), Wireless(builder, Instrument(ProductFamily.GorillaEntryLevelPDIInstrument, features)));
    }

    [Fact]
    public void HydraFlagshipIsATopaz16WithGorillaTapersAndItsOwnToneAndReserveGainAdjustments()
    {
        var builder = Assert.IsType<HydraFlagshipInstrumentBuilder>(Builder(ProductFamily.HydraFlagshipPDIInstrument));
        Assert.IsAssignableFrom<Topaz16InstrumentBuilder>(builder);
        var ai = Instrument(ProductFamily.HydraFlagshipPDIInstrument);

        Assert.IsType<HydraReserveGainAdjustment>(Create(builder, "CreateReserveGainAdjustment", ai));
        Assert.IsType<HydraPowerOnBeepTonesFrequencyAdjustment>(Create(builder, "CreatePowerOnBeepToneFrequencyAdjustment", ai));
        Assert.Null(Create(builder, "CreateSelfDiagEnableAdjustment"));
        Assert.Null(Create(builder, "CreateReminderBeepToneEnabledAdjustment"));

        var lookup = Assert.IsType<HydraFlagshipTaperLookup>(builder.GetTaperLookup());
        Assert.Equal(new double[] { 2, -2, -6 }, Values(lookup.GetAdjustmentTaper("DynDirSwitchingThresholds")));
        Assert.Equal(new double[] { -6, -2, 2 }, Values(lookup.GetAdjustmentTaper("EnvDetDirWindNoiseLowThreshold")));
        // Other names fall through the Gorilla flagship lookup to the Opal Two 16 one.
        Assert.Equal(new[] { -1.00, -0.17, -0.22, -0.28, -0.8 }, Values(lookup.GetAdjustmentTaper("AHLPerLevel")));
    }

    [Theory]
    [InlineData(ProductFamily.HydraFlagshipPDIInstrument)]
    [InlineData(ProductFamily.HydraHighEndPDIInstrument)]
    [InlineData(ProductFamily.HydraMidLevelPDIInstrument)]
    public void EveryHydraTierFillsAMemoryWithOneOfExpansionAndQuietGainReduction(ProductFamily family)
    {
        var builder = (HIAInstrumentBuilder)Builder(family);
        // Set up as the builder's instrument fill does, over an engineering instrument whose firmware
        // (read by the program's own loader) has no parameters.
        var hia = (HIAInstrument)Create(builder, "CreateInstrumentObject", Bare(family));
        hia.TaperLookup = builder.GetTaperLookup();
        hia.Model.FrequencySetProvider = (IFrequencySetProvider)Create(builder, "CreateFrequencySetProvider");
        var engineering = new EngineeringInstrument();
        var factory = new FirmwareDefinitionFactory();
        var firmware = factory.BuildPlatform(XmlReader.Create(new StringReader(
            "<FirmwareDefinition Class='FirmwareDefinition'><Version>3</Version><MemoryBlockCollection Class='MemoryBlockCollection'><Version>0</Version>" +
            "</MemoryBlockCollection><ParameterSets Class='ParamSets'><Version>0</Version></ParameterSets><CriticalBlocks Class='CriticalBlocks' />" +
            "<RamToEepromMap Class='RamToEepromMap' /><PlatformMap Class='PlatformMap' /></FirmwareDefinition>")));
        firmware.ParamTranslator = new ParamTranslator();
        factory.InitFirmwareDefinition(firmware);
        engineering.SetFirmwareDefinition(firmware);
        typeof(HIAInstrument).GetMethod("SetEngineeringInstrument", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(hia, new object[] { engineering });

        // The HIA builder refuses a memory that holds both.
        var memory = (IMemory)Create(builder, "CreateMemoryAndFill", hia.Definition.AudiologyInstrumentConfig, hia, 0, false, false, true);
        Assert.True(memory.Adjustments["Expansion"] == null ^ memory.Adjustments["QuietGainReduction"] == null);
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
