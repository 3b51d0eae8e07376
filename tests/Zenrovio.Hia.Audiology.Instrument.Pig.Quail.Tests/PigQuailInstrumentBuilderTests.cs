using System;
using System.IO;
using Xunit;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Instrument.Pig;
using Zenrovio.Hia.Audiology.Instrument.Quail;

// Each family is reached as the program reaches it: the instrument factory makes the builder that
// AudiologyInstrument.Config names, and the builder's taper lookup gives the family's own steps. The
// adjustments a builder makes are reached only when the factory builds an instrument, which needs the
// product catalog database and the firmware definitions that the program does not ship.
public class PigQuailInstrumentBuilderTests
{
    static PigQuailInstrumentBuilderTests()
    {
        // The config path is the code base with "file:///" cut off, relative to the root on Linux.
        Directory.SetCurrentDirectory("/");
    }

    static IInstrumentBuilder Builder(ProductFamily family) => AudiologyInstrumentBuilder.CreateInstrumentBuilder((int)family);

    [Fact]
    public void QuailHighEndTapersRejectBinauralNoiseReductionAndKeepThePigMonauralSteps()
    {
        var lookup = Assert.IsType<QuailHighEndInstrumentBuilder>(Builder(ProductFamily.QuailHighEnd)).GetTaperLookup();

        Assert.Throws<ArgumentException>(() => lookup.GetAdjustmentTaper("BNR_AHL_MaxAttnAboveTk"));
        Assert.Equal(new[] { 0.0, -2.0, -4.0 }, lookup.GetAdjustmentTaper("MNR_AHL_MaxAttnBelowTk_Ch1"));
        // Names Quail does not list come from the Pig high-end table.
        Assert.Equal(new[] { 0.0, -6, -8 }, lookup.GetAdjustmentTaper("MNR_AHL_MaxAttnAboveTk"));
        Assert.Equal(new[] { 0.0, 0, 64, 60, 61, 62, 5 }, lookup.GetAdjustmentTaper("RemoteControlSpecialFeature_ForFirmware2_5_AndHigherFaraday"));
    }

    [Fact]
    public void PigMidLevelStreamingMicAttenuationNamesItsFullStepMax()
    {
        var lookup = Assert.IsType<PigMidLevelInstrumentBuilder>(Builder(ProductFamily.PigMidLevel)).GetTaperLookup();
        var taper = lookup.GetAdjustmentTaper("AccessoryStreamingMicrophoneAttenuation");

        string[] labels = lookup.FillPerformanceStringList("AccessoryStreamingMicrophoneAttenuation", taper);
        Assert.Equal(AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.COMMON_MAX), labels[taper.IndexOf(100)]);
    }
}
