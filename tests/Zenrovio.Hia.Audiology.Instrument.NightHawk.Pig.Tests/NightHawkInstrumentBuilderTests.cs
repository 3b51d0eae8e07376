using System;
using System.IO;
using System.Reflection;
using Moq;
using Xunit;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Instrument.NightHawk;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments.Polyphonic;
using Zenrovio.Hia.Audiology.InstrumentBase.Turing100.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Turing100.Adjustments.Polyphonic;

public class NightHawkInstrumentBuilderTests
{
    static NightHawkInstrumentBuilderTests()
    {
        // The config path is the code base with "file:///" cut off, relative to the root on Linux.
        Directory.SetCurrentDirectory("/");
        File.WriteAllText(Path.Combine(SDKAppSettings.ConfigPath, AudiologyInstrumentConfigLoader.CONFIG_FILE),
            "<AudiologyInstrumentAssemblies>" +
            Entry(ProductFamily.NightHawkLowEnd, typeof(NightHawkLowEndInstrumentBuilder)) +
            Entry(ProductFamily.NightHawkMidLevel, typeof(NightHawkMidLevelInstrumentBuilder)) +
            "</AudiologyInstrumentAssemblies>");
    }

    static string Entry(ProductFamily family, Type type) =>
        "<AudiologyInstrumentAssembly ProductFamilyID=\"" + (int)family + "\" Assembly=\"" + Path.GetFileName(type.Assembly.Location) +
        "\" Class=\"" + type.FullName + "\" />";

    static IInstrumentBuilder Builder(ProductFamily family) => AudiologyInstrumentBuilder.CreateInstrumentBuilder((int)family);

    // The factories are protected; they are reached by name on the family's own class.
    static object Create(IInstrumentBuilder builder, string factory, params object[] args) =>
        builder.GetType().GetMethod(factory, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(builder, args);

    static IAudiologyInstrument Instrument(ProductFamily family, Catalog catalog, CrosBiCrosDeviceType deviceType, params AudiologyFeature[] features)
    {
        // 207 gives the NightHawk families no firmware type, which the definition's feature set needs, so the
        // definition is a Koala one of the same tier; the builders read only its features and catalog.
        var definition = new AudiologyInstrumentDefinition(new AudiologyInstrumentConfig(family == ProductFamily.NightHawkLowEnd ? ProductFamily.KoalaLowEnd : ProductFamily.KoalaMidLevel, Style.RIC312, new Matrix("118/52"), 0, 0, FitDepth.SecondBend, 0),
            new Mock<IFirmwareConfiguration>().Object, new CircuitDefinition(new CircuitFeatures[0]), catalog);
        definition.ExceptionalAudiologyFeatureHook = f => Array.IndexOf(features, f) >= 0;
        var ai = new Mock<IAudiologyInstrument>();
        ai.Setup(a => a.Definition).Returns(definition);
        ai.Setup(a => a.CrosBiCrosDeviceType).Returns(deviceType);
        return ai.Object;
    }

    [Fact]
    public void NightHawkLowEndFromTheConfigGivesItsTaperAndTheTuringNoiseControlToneOnlyWithStreamBoost()
    {
        var builder = Assert.IsType<NightHawkLowEndInstrumentBuilder>(Builder(ProductFamily.NightHawkLowEnd));
        Assert.IsType<NightHawkLowEndTaperLookup>(builder.GetTaperLookup());

        var streamBoost = Instrument(ProductFamily.NightHawkLowEnd, Catalog.ZenrovioOpenMarket, CrosBiCrosDeviceType.HearingAidOnly, AudiologyFeature.StreamBoost);
        var plain = Instrument(ProductFamily.NightHawkLowEnd, Catalog.ZenrovioOpenMarket, CrosBiCrosDeviceType.HearingAidOnly);
        Assert.IsType<TuringNoiseControlIndicatorEnabledAdjustment>(Create(builder, "CreateNoiseControlIndicatorEnabledAdjustment", streamBoost));
        // Without it the Lion base choice stays.
        Assert.IsType<HIATuringNoiseControlBeepToneEnabled>(Create(builder, "CreateNoiseControlIndicatorEnabledAdjustment", plain));
    }

    [Theory]
    [InlineData(Catalog.ZenrovioOpenMarket, CrosBiCrosDeviceType.HearingAidOnly, true, typeof(DTMFUnlockIndicatorEnabledAdjustment))]
    [InlineData(Catalog.ZenrovioOpenMarket, CrosBiCrosDeviceType.HearingAidOnly, false, typeof(HIATuringDTMFUnlockBeepToneEnabled))]
    [InlineData(Catalog.ZenrovioOpenMarket, CrosBiCrosDeviceType.Cros, true, null)]
    [InlineData(Catalog.OurentaRic, CrosBiCrosDeviceType.HearingAidOnly, true, null)]
    public void DtmfUnlockToneNeedsAPlainHearingAidOutsideTheExcludedCatalog(Catalog catalog, CrosBiCrosDeviceType deviceType, bool streamBoost, Type expected)
    {
        foreach (var family in new[] { ProductFamily.NightHawkLowEnd, ProductFamily.NightHawkMidLevel })
        {
            var ai = streamBoost ? Instrument(family, catalog, deviceType, AudiologyFeature.StreamBoost) : Instrument(family, catalog, deviceType);
            Assert.Equal(expected, Create(Builder(family), "CreateDTMFUnlockBeepToneEnabledAdjustment", ai)?.GetType());
        }
    }

    [Fact]
    public void TruLinkAndStreamBoostMemoryChangeIndicatorsUseTheFifthAndSixthMemoryIndicators()
    {
        foreach (var family in new[] { ProductFamily.NightHawkLowEnd, ProductFamily.NightHawkMidLevel })
        {
            var builder = Builder(family);
            Assert.Equal("Memory5IndicatorEnabled", ((MemoryIndicatorEnabledAdjustment)Create(builder, "CreateTruLinkMemoryChangeIndicatorEnabled")).Name);
            Assert.Equal("Memory6IndicatorEnabled", ((MemoryIndicatorEnabledAdjustment)Create(builder, "CreateStreamBoostMemoryChangeIndicatorEnabled")).Name);
            // The combined TruLink/StreamBoost memory-change tone of the base is left out.
            Assert.Null(Create(builder, "CreateTruLinkStreamBoostMemoryChangeBeepToneEnabledAdjustment",
                Instrument(family, Catalog.ZenrovioOpenMarket, CrosBiCrosDeviceType.HearingAidOnly)));
        }
    }
}
