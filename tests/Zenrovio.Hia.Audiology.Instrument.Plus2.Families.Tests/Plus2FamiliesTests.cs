using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Moq;
using Xunit;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Instrument.Python;
using Zenrovio.Hia.Audiology.Instrument.QuailPlus;
using Zenrovio.Hia.Audiology.Instrument.QuokkaPlus;
using Zenrovio.Hia.Audiology.Instrument.RabbitPlus;
using Zenrovio.Hia.Audiology.Instrument.RaccoonPlus;
using Zenrovio.Hia.Audiology.Instrument.SlothPlus;
using Zenrovio.Hia.Audiology.Instrument.SquirrelPlus;
using Zenrovio.Hia.Audiology.Instrument.TamarinPlus;
using Zenrovio.Hia.Audiology.Instrument.TortoisePlus;
using Zenrovio.Hia.Audiology.Instrument.TurkeyPlus;
using Zenrovio.Hia.Audiology.Instrument.TurtlePlus;
using Zenrovio.Hia.Audiology.Instrument.Urial;
using Zenrovio.Hia.Audiology.InstrumentBase.Faraday;
using Zenrovio.Hia.Audiology.InstrumentBase.Faraday.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;

public class Plus2FamiliesTests
{
    // Family, its builder, its own taper lookup, and the parent family's lookup it must extend.
    static readonly (ProductFamily Family, Type Builder, Type Lookup, Type Parent)[] Families =
    {
        (ProductFamily.QuokkaPlusEntryLevel, typeof(QuokkaPlusEntryLevelInstrumentBuilder), typeof(QuokkaPlusEntryLevelTaperLookup), typeof(PythonEntryLevelTaperLookup)),
        (ProductFamily.RaccoonPlusEntryLevel, typeof(RaccoonPlusEntryLevelInstrumentBuilder), typeof(RaccoonPlusEntryLevelTaperLookup), typeof(QuokkaPlusEntryLevelTaperLookup)),
        (ProductFamily.RabbitPlusMidLevel, typeof(RabbitPlusMidLevelInstrumentBuilder), typeof(RabbitPlusMidLevelTaperLookup), typeof(QuailPlusMidLevelTaperLookup)),
        (ProductFamily.SlothPlusFlagship, typeof(SlothPlusFlagshipInstrumentBuilder), typeof(SlothPlusFlagshipTaperLookup), typeof(RabbitPlusFlagshipTaperLookup)),
        (ProductFamily.TortoisePlusLowEnd, typeof(TortoisePlusLowEndInstrumentBuilder), typeof(TortoisePlusLowEndTaperLookup), typeof(RabbitPlusLowEndTaperLookup)),
        (ProductFamily.TurkeyPlusFlagship, typeof(TurkeyPlusFlagshipInstrumentBuilder), typeof(TurkeyPlusFlagshipTaperLookup), typeof(SlothPlusFlagshipTaperLookup)),
        (ProductFamily.SquirrelPlusFlagship, typeof(SquirrelPlusFlagshipInstrumentBuilder), typeof(SquirrelPlusFlagshipTaperLookup), typeof(RaccoonPlusFlagshipTaperLookup)),
        (ProductFamily.TurtlePlusFlagship, typeof(TurtlePlusFlagshipInstrumentBuilder), typeof(TurtlePlusFlagshipTaperLookup), typeof(SquirrelPlusFlagshipTaperLookup)),
        (ProductFamily.TamarinPlusHighEnd, typeof(TamarinPlusHighEndInstrumentBuilder), typeof(TamarinPlusHighEndTaperLookup), typeof(RaccoonPlusHighEndTaperLookup)),
        (ProductFamily.UrialFlagship, typeof(UrialFlagshipInstrumentBuilder), typeof(UrialFlagshipTaperLookup), typeof(TurtlePlusFlagshipTaperLookup)),
        (ProductFamily.UrialHighEnd, typeof(UrialHighEndInstrumentBuilder), typeof(UrialHighEndTaperLookup), typeof(RaccoonPlusHighEndTaperLookup)),
    };

    static Plus2FamiliesTests()
    {
        // The config path is the code base with "file:///" cut off, relative to the root on Linux.
        Directory.SetCurrentDirectory("/");
        File.WriteAllText(Path.Combine(SDKAppSettings.ConfigPath, AudiologyInstrumentConfigLoader.CONFIG_FILE),
            "<AudiologyInstrumentAssemblies>" + string.Concat(Families.Select(f =>
                "<AudiologyInstrumentAssembly ProductFamilyID=\"" + (int)f.Family + "\" Assembly=\"" + Path.GetFileName(f.Builder.Assembly.Location) +
                "\" Class=\"" + f.Builder.FullName + "\" />")) +
            "</AudiologyInstrumentAssemblies>");
    }

    static IInstrumentBuilder Builder(ProductFamily family) => AudiologyInstrumentBuilder.CreateInstrumentBuilder((int)family);

    // The builder's factories are what its instrument fill calls; they are protected, so they are reached by name.
    static object Create(IInstrumentBuilder builder, string factory, HIAInstrument instrument) =>
        typeof(HIAInstrumentBuilder).GetMethod(factory, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(builder, new object[] { instrument });

    // A definition offering just the given features (the instrument claims the feature hook itself).
    sealed class Definition : AudiologyInstrumentDefinition
    {
        readonly AudiologyFeature[] _features;

        public Definition(ProductFamily family, AudiologyFeature[] features) : base(
            new AudiologyInstrumentConfig(family, Style.RIC312, new Matrix("118/52"), 0, 0, FitDepth.SecondBend, 0),
            new Mock<IFirmwareConfiguration>().Object, new CircuitDefinition(new CircuitFeatures[0]), Catalog.ZenrovioOpenMarket)
        {
            _features = features;
        }

        public override bool SupportsAudiologyFeature(AudiologyFeature feature) => Array.IndexOf(_features, feature) >= 0;
    }

    // A Faraday instrument of the given role; with no engineering instrument behind it, its CROS role is set here.
    static HIAInstrument Instrument(ProductFamily family, CrosBiCrosDeviceType role, params AudiologyFeature[] features)
    {
        var instrument = new Mock<FaradayInstrument>(new Definition(family, features)) { CallBase = true };
        instrument.Setup(i => i.CrosBiCrosDeviceType).Returns(role);
        return instrument.Object;
    }

    static HIAInstrument Instrument(ProductFamily family, params AudiologyFeature[] features) =>
        Instrument(family, CrosBiCrosDeviceType.HearingAidOnly, features);

    [Fact]
    public void EachFamilyFromTheConfigGivesItsOwnTaperLookupOverItsParents()
    {
        foreach (var f in Families)
        {
            var builder = Builder(f.Family);
            Assert.IsType(f.Builder, builder);
            var lookup = ((HIAInstrumentBuilder)builder).GetTaperLookup();
            Assert.IsType(f.Lookup, lookup);
            Assert.IsAssignableFrom(f.Parent, lookup);
        }
    }

    [Theory]
    [InlineData(new AudiologyFeature[0], false, false)]
    [InlineData(new[] { AudiologyFeature.PersonalAssistantCommunicationFailureAlert }, false, true)]
    [InlineData(new[] { AudiologyFeature.PersonalVoiceAssistant }, true, true)]
    public void ReadyToAssistIsOfferedOnlyWithThePersonalVoiceAssistant(AudiologyFeature[] features, bool readyToAssist, bool communicationFailure)
    {
        var builder = Builder(ProductFamily.RaccoonPlusEntryLevel);
        var instrument = Instrument(ProductFamily.RaccoonPlusEntryLevel, features);

        Assert.Equal(readyToAssist, Create(builder, "CreatePersonalAssistantReadyToAssistIndicatorEnabledAdjustment", instrument) is FaradayPersonalAssistantReadyToAssistIndicatorEnabledAdjustment);
        Assert.Equal(readyToAssist, Create(builder, "CreatePersonalAssistantReadyToAssistIndicatorFrequencyAdjustment", instrument) is FaradayPersonalAssistantReadyToAssistIndicatorFrequencyAdjustment);
        Assert.Equal(readyToAssist, Create(builder, "CreatePersonalAssistantReadyToAssistIndicatorLevelAdjustment", instrument) is FaradayPersonalAssistantReadyToAssistIndicatorLevelAdjustment);
        Assert.Equal(communicationFailure, Create(builder, "CreatePersonalAssistantCommunicationFailureIndicatorEnabledAdjustment", instrument) != null);
    }

    [Fact]
    public void ACrosTransmitterGetsNoReadyToAssistIndicatorAndRecordsItAsUnsupported()
    {
        var instrument = Instrument(ProductFamily.RabbitPlusMidLevel, CrosBiCrosDeviceType.Transmitter, AudiologyFeature.PersonalVoiceAssistant);

        Assert.Null(Create(Builder(ProductFamily.RabbitPlusMidLevel), "CreatePersonalAssistantReadyToAssistIndicatorEnabledAdjustment", instrument));
        Assert.True(instrument.HasUnsupportedAdjustmentKey("PersonalAssistantReadyToAssistIndicatorEnabled"));
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void UrialOffersTheTuningAssistantReadyIndicatorOnlyWithTheTuningAssistant(bool tuningAssistant)
    {
        var builder = Builder(ProductFamily.UrialHighEnd);
        var instrument = tuningAssistant ? Instrument(ProductFamily.UrialHighEnd, AudiologyFeature.TuningAssistant)
                                         : Instrument(ProductFamily.UrialHighEnd, AudiologyFeature.PersonalVoiceAssistant);

        var enabled = Create(builder, "CreateTuningAssistantReadyToAssistIndicatorEnabledAdjustment", instrument) as FaradayTuningAssistantReadyToAssistIndicatorEnabledAdjustment;
        Assert.Equal(tuningAssistant, enabled != null);
        Assert.Equal(tuningAssistant, Create(builder, "CreateTuningAssistantReadyToAssistIndicatorLevelAdjustment", instrument) is FaradayTuningAssistantReadyToAssistIndicatorLevelAdjustment);
        if (tuningAssistant)
        {
            // The indicator finds its three adjustments by these names.
            Assert.Equal("TuningAssistantReadyToAssistIndicatorEnabled", enabled.Name);
            Assert.Equal("TuningAssistantReadyToAssistIndicatorFrequency",
                ((FaradayTuningAssistantReadyToAssistIndicatorFrequencyAdjustment)Create(builder, "CreateTuningAssistantReadyToAssistIndicatorFrequencyAdjustment", instrument)).Name);
        }
    }

    [Fact]
    public void FamilyLookupsServeTheReadyToAssistTapersFromTheTeslaAndHiaBases()
    {
        var lookup = ((HIAInstrumentBuilder)Builder(ProductFamily.UrialFlagship)).GetTaperLookup();

        foreach (var name in new[] { "PersonalAssistantReadyToAssistIndicator", "TuningAssistantReadyToAssistIndicator" })
        {
            var level = lookup.GetAdjustmentTaper(name + "LevelDynamic_InputReferred");
            Assert.Equal(19, level.Count);
            Assert.Equal(135.0, level[0]);
            Assert.Equal(45.0, level[18]);
            Assert.Equal(2, lookup.GetAdjustmentTaper(name + "Enabled").Count);
            // One frequency position only: the tone cannot be chosen.
            Assert.Equal(1, lookup.GetAdjustmentTaper(name + "Frequency").Count);
        }
    }
}
