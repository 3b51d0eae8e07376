using System;
using System.IO;
using System.Reflection;
using Moq;
using Xunit;
using Zenrovio.Dormerex.Audiology.Instrument.Maxum;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Instrument.Opal;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Adjustments;

public class OpalInstrumentBuilderTests
{
    static OpalInstrumentBuilderTests()
    {
        // The config path is the code base with "file:///" cut off, relative to the root on Linux.
        Directory.SetCurrentDirectory("/");
        File.WriteAllText(Path.Combine(SDKAppSettings.ConfigPath, AudiologyInstrumentConfigLoader.CONFIG_FILE),
            "<AudiologyInstrumentAssemblies>" +
            Entry(ProductFamily.Opal16Instrument, typeof(Opal16InstrumentBuilder)) +
            Entry(ProductFamily.OpalTwo16Instrument, typeof(OpalTwo16InstrumentBuilder)) +
            Entry(ProductFamily.Opal8Instrument, typeof(Opal8InstrumentBuilder)) +
            Entry(ProductFamily.OpalTwo8Instrument, typeof(OpalTwo8InstrumentBuilder)) +
            Entry(ProductFamily.OpalTwo16PDIInstrument, typeof(MaxumInstrumentBuilder)) +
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

    [Fact]
    public void OpalTwo16FromTheConfigOffersNoSelfDiagnosticsAndItsOwnAhlTaper()
    {
        var builder = Assert.IsType<OpalTwo16InstrumentBuilder>(Builder(ProductFamily.OpalTwo16Instrument));

        foreach (var factory in new[] { "CreateSelfDiagEnableAdjustment", "CreateSelfDiagFailBeepToneFrequencyAdjustment",
                     "CreateSelfDiagPassBeepToneFrequency", "CreateSelfDiagPassBeepToneLevel", "CreateSelfDiagFailBeepToneAlert" })
        {
            Assert.Null(Create(builder, factory));
        }

        var lookup = Assert.IsType<OpalTwo16TaperLookup>(builder.GetTaperLookup());
        Assert.Equal(new[] { -1.00, -0.17, -0.22, -0.28, -0.8 }, Values(lookup.GetAdjustmentTaper("AHLPerLevel")));
        // Other names fall through to the HIA base.
        Assert.Equal(new double[] { 0, 3, 6, 9, 15 }, Values(lookup.GetAdjustmentTaper("E2EPhoneStreamingMicGain")));
    }

    [Fact]
    public void Opal8OffersTheTopazTwoSelfDiagnosticsThatOpalTwo8AndMaxumDrop()
    {
        var opal8 = Builder(ProductFamily.Opal8Instrument);
        Assert.IsType<TopazTwoSelfDiagEnable>(Create(opal8, "CreateSelfDiagEnableAdjustment"));
        Assert.IsType<TopazTwoSelfDiagFailBeepToneFrequency>(Create(opal8, "CreateSelfDiagFailBeepToneFrequencyAdjustment"));
        Assert.IsType<TatraSelfDiagPassBeepToneFrequency>(Create(opal8, "CreateSelfDiagPassBeepToneFrequency"));
        Assert.Null(Create(Builder(ProductFamily.OpalTwo8Instrument), "CreateSelfDiagEnableAdjustment"));

        // Maxum is an Opal Two 16 under another name and takes its rules.
        var maxum = Assert.IsType<MaxumInstrumentBuilder>(Builder(ProductFamily.OpalTwo16PDIInstrument));
        Assert.Null(Create(maxum, "CreateSelfDiagEnableAdjustment"));
        Assert.IsType<OpalTwo16TaperLookup>(maxum.GetTaperLookup());
    }

    [Theory]
    [InlineData(new AudiologyFeature[0], true)]
    [InlineData(new[] { AudiologyFeature.HideAccessoriesScreen }, false)]
    [InlineData(new[] { AudiologyFeature.HideStreamingAccessories }, false)]
    public void Opal16StreamingOverrideIsLeftOutForTheTwoAccessoryFeatures(AudiologyFeature[] features, bool expected)
    {
        var builder = Builder(ProductFamily.Opal16Instrument);
        var ai = Instrument(ProductFamily.Opal16Instrument, features);

        Assert.Equal(expected, Create(builder, "CreateAudioStreamingOverrideEnabled", ai) is HIAAudioStreamingOverrideEnabled);
        Assert.Equal(expected, Create(builder, "CreateAudioStreamingMicrophoneEnabledPerMemory", ai) != null);
    }

    static double[] Values(Taper taper)
    {
        var values = new double[taper.Count];
        for (int i = 0; i < values.Length; i++)
        {
            values[i] = taper[i];
        }
        return values;
    }
}
