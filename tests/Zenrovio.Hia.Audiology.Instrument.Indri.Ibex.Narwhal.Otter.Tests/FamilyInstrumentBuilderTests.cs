using System;
using System.IO;
using System.Linq;
using Xunit;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Instrument.Ibex;
using Zenrovio.Hia.Audiology.Instrument.IndriInchworm;
using Zenrovio.Hia.Audiology.Instrument.Otter;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;

// Each family is reached as the program reaches it: the instrument factory makes the builder that
// AudiologyInstrument.Config names, and the builder's taper lookup gives the family's own steps. The
// adjustments a builder makes are reached only when the factory builds an instrument, which needs the
// product catalog database and the firmware definitions that the program does not ship.
public class FamilyInstrumentBuilderTests
{
    static FamilyInstrumentBuilderTests()
    {
        // The config path is the code base with "file:///" cut off, relative to the root on Linux.
        Directory.SetCurrentDirectory("/");
    }

    static HIATaperLookup Lookup(ProductFamily family) =>
        ((HIAInstrumentBuilder)AudiologyInstrumentBuilder.CreateInstrumentBuilder((int)family)).GetTaperLookup();

    static double[] Values(Taper taper) => Enumerable.Range(0, taper.Count).Select(i => (double)taper[i]).ToArray();

    [Fact]
    public void IndriMidLevelFromTheConfigTakesTheTwoStepWindNoiseRange()
    {
        Assert.IsType<IndriInchwormMidLevelInstrumentBuilder>(AudiologyInstrumentBuilder.CreateInstrumentBuilder((int)ProductFamily.IndriMidLevelInstrument));
        Assert.Equal(new[] { 0, 0.125 }, Values(Lookup(ProductFamily.IndriMidLevelInstrument).GetAdjustmentTaper("WindNoiseGainReduction")));
    }

    [Fact]
    public void IndriHighEndLabelsProAkustikNamesByChannelAndLeechLabelsThePlainNamesToo()
    {
        var taper = new Taper(new[] { 0d, 0.125, 0.25 });
        var indri = Lookup(ProductFamily.IndriHighEndInstrument);
        var leech = Lookup(ProductFamily.LeechHighEnd);

        var proAkustik = indri.FillPerformanceStringList("WindNoiseGainReduction_ProAkustik", taper);
        Assert.Equal(new[] { AudiologyTranslator.GetString("TwoChannel_Increased_Gain_Reduction"),
            AudiologyTranslator.GetString("OneChannel_Increased_Gain_Reduction"), null }, proAkustik);
        Assert.Equal(proAkustik, leech.FillPerformanceStringList("WindNoiseGainReduction", taper));
        Assert.Equal(new[] { 1, 0.7 }, Values(indri.GetAdjustmentTaper("QuietGainReductionRIC_ProAkustik")));
    }

    [Fact]
    public void IbexFlagshipTakesItsOwnAhlPerLevel()
    {
        var lookup = Lookup(ProductFamily.IbexFlagshipInstrument);
        Assert.Equal(new[] { -1, -.17, -.22, -.28, -.57 }, Values(lookup.GetAdjustmentTaper("AHLPerLevel")));
        Assert.Equal(new[] { 0.0, -0.1875, -0.242, -0.3125, -0.625 }, Values(lookup.GetAdjustmentTaper("AHLPerLevelMandarin")));
    }

    [Fact]
    public void OtterEntryLevelReturnsTheCachedToneLabelsWhateverTaperFollows()
    {
        var lookup = Assert.IsType<OtterEntryLevelTaperLookup>(Lookup(ProductFamily.OtterEntryLevel));
        var tones = lookup.GetAdjustmentTaper("VCMaxBeepTonesFrequency");
        Assert.Equal(new[] { 2793.8, 2093, 1396.9, 1046.5, 523.24 }, Values(tones));

        var labels = lookup.FillPerformanceStringList("VCMaxBeepTonesFrequency", tones);
        Assert.Equal(5, labels.Length);
        Assert.Same(labels, lookup.FillPerformanceStringList("VCMaxBeepTonesFrequency", new Taper(new[] { 1d })));
    }
}
