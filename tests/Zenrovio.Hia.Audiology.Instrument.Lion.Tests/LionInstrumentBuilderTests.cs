using System;
using System.IO;
using System.Reflection;
using Moq;
using Xunit;
using Zenrovio.Dormerex.Audiology.Instrument.Pelvitix;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Instrument.Kudu;
using Zenrovio.Hia.Audiology.Instrument.Lion;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Turing100.Adjustments;

public class LionInstrumentBuilderTests
{
    static LionInstrumentBuilderTests()
    {
        // The config path is the code base with "file:///" cut off, relative to the root on Linux.
        Directory.SetCurrentDirectory("/");
        File.WriteAllText(Path.Combine(SDKAppSettings.ConfigPath, AudiologyInstrumentConfigLoader.CONFIG_FILE),
            "<AudiologyInstrumentAssemblies>" +
            Entry(ProductFamily.MedtronicMedBone, typeof(PelvitixMedBoneInstrumentBuilder)) +
            Entry(ProductFamily.LionFlagship, typeof(LionFlagshipInstrumentBuilder)) +
            Entry(ProductFamily.KuduEntryLevel, typeof(KuduEntryLevelInstrumentBuilder)) +
            "</AudiologyInstrumentAssemblies>");
    }

    static string Entry(ProductFamily family, Type type) =>
        "<AudiologyInstrumentAssembly ProductFamilyID=\"" + (int)family + "\" Assembly=\"" + Path.GetFileName(type.Assembly.Location) +
        "\" Class=\"" + type.FullName + "\" />";

    static IInstrumentBuilder Builder(ProductFamily family) => AudiologyInstrumentBuilder.CreateInstrumentBuilder((int)family);

    // The builder's factories are what its instrument fill calls; they are protected, so they are reached by name.
    static object Create(IInstrumentBuilder builder, string factory, params object[] args) =>
        typeof(HIAInstrumentBuilder).GetMethod(factory, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(builder, args);

    static AudiologyInstrumentDefinition Definition(ProductFamily family, Catalog catalog, params CircuitFeatures[] circuit) =>
        new AudiologyInstrumentDefinition(new AudiologyInstrumentConfig(family, Style.RIC312, new Matrix("118/52"), 0, 0, FitDepth.SecondBend, 0),
            new Mock<IFirmwareConfiguration>().Object, new CircuitDefinition(circuit), catalog);

    static IAudiologyInstrument Instrument(ProductFamily family, Catalog catalog, CrosBiCrosDeviceType role, params CircuitFeatures[] circuit)
    {
        var ai = new Mock<IAudiologyInstrument>();
        ai.Setup(a => a.Definition).Returns(Definition(family, catalog, circuit));
        ai.Setup(a => a.CrosBiCrosDeviceType).Returns(role);
        return ai.Object;
    }

    [Fact]
    public void PelvitixMedBoneFromTheConfigIsALionFlagshipWithTheLionDigitalVcTaper()
    {
        var builder = Assert.IsType<PelvitixMedBoneInstrumentBuilder>(Builder(ProductFamily.MedtronicMedBone));

        // Lion swaps Koala's digital volume control taper for a +10 to -10 dB table in 2 dB steps.
        var taper = Assert.IsType<LionFlagshipTaperLookup>(builder.GetTaperLookup()).GetAdjustmentTaper("DTMFVolumeControlDigital");
        Assert.Equal(new[] { 10.0, 8, 6, 4, 2, 0, -2, -4, -6, -8, -10 }, taper);
    }

    [Theory]
    [InlineData(Catalog.ZenrovioOpenMarket, CrosBiCrosDeviceType.HearingAidOnly, true)]
    [InlineData(Catalog.ZenrovioOpenMarket, CrosBiCrosDeviceType.BiCros, false)]
    [InlineData(Catalog.KIND, CrosBiCrosDeviceType.HearingAidOnly, false)]
    public void LionFlagshipGivesTheTuringUnlockBeepTonesOnlyToAMonauralAidOutsideTheKindCatalog(Catalog catalog, CrosBiCrosDeviceType role, bool offered)
    {
        var builder = Builder(ProductFamily.LionFlagship);
        var ai = Instrument(ProductFamily.LionFlagship, catalog, role);

        Assert.Equal(offered, Create(builder, "CreateDTMFUnlockBeepToneEnabledAdjustment", ai) is HIATuringDTMFUnlockBeepToneEnabled);
        Assert.Equal(offered, Create(builder, "CreateDTMFUnlockBeepToneFrequencyAdjustment", ai) is HIATuringDTMFUnlockBeepToneFrequency);
        Assert.Equal(offered, Create(builder, "CreateDTMFUnlockBeepToneLevelAdjustment", ai) is HIATuringDTMFUnlockBeepToneLevel);
    }

    [Fact]
    public void LionFlagshipDropsStreamingOverrideAndPicksTheVcStepSizeByCircuit()
    {
        var builder = Builder(ProductFamily.LionFlagship);
        var ric = Instrument(ProductFamily.LionFlagship, Catalog.ZenrovioOpenMarket, CrosBiCrosDeviceType.HearingAidOnly, CircuitFeatures.Ric);
        var other = Instrument(ProductFamily.LionFlagship, Catalog.ZenrovioOpenMarket, CrosBiCrosDeviceType.HearingAidOnly);

        Assert.Null(Create(builder, "CreateAudioStreamingOverrideEnabled", other));
        Assert.Null(Create(builder, "CreateHIAAutoStreamingEnabled", other));
        Assert.Equal(typeof(HIAVolumeControlStepSizeForDRVCAdjustment), Create(builder, "CreateVolumeControlStepSizeAdjustment", ric).GetType());
        Assert.IsType<HIATuringVolumeControlStepSizeAdjustment>(Create(builder, "CreateVolumeControlStepSizeAdjustment", other));
    }

    [Theory]
    [InlineData(Catalog.ZenrovioOpenMarket, true)]
    [InlineData(Catalog.ElectronicHearingProtection, false)]
    public void KuduEntryLevelKeepsTheUnlockBeepTonesExceptInTheHearingProtectionCatalog(Catalog catalog, bool offered)
    {
        var builder = Assert.IsType<KuduEntryLevelInstrumentBuilder>(Builder(ProductFamily.KuduEntryLevel));
        var ai = Instrument(ProductFamily.KuduEntryLevel, catalog, CrosBiCrosDeviceType.HearingAidOnly);

        Assert.Equal(offered, Create(builder, "CreateDTMFUnlockBeepToneEnabledAdjustment", ai) != null);
        Assert.Equal(offered, Create(builder, "CreateDTMFUnlockBeepToneFrequencyAdjustment", ai) != null);
        Assert.Equal(offered, Create(builder, "CreateDTMFUnlockBeepToneLevelAdjustment", ai) != null);
    }
}
