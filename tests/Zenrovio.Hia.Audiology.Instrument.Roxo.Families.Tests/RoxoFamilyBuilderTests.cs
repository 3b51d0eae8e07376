using System;
using System.IO;
using InspireStringEnums;
using Xunit;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Instrument.Alias;
using Zenrovio.Hia.Audiology.Instrument.Avante;
using Zenrovio.Hia.Audiology.Instrument.Humpback;
using Zenrovio.Hia.Audiology.Instrument.RenoRIC;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;

// Each family is reached as the program reaches it: the instrument factory makes the builder that
// AudiologyInstrument.Config names, and the builder's taper lookup gives the family's own steps. The
// adjustments a builder makes (Catena's builder changes only those) are reached only when the factory
// builds an instrument, which needs the product catalog database and the firmware definitions that the
// program does not ship.
public class RoxoFamilyBuilderTests
{
    static RoxoFamilyBuilderTests()
    {
        // The config path is the code base with "file:///" cut off, relative to the root on Linux.
        Directory.SetCurrentDirectory("/");
    }

    static HIAInstrumentBuilder Builder(ProductFamily family) =>
        (HIAInstrumentBuilder)AudiologyInstrumentBuilder.CreateInstrumentBuilder((int)family);

    static double[] Taper(ProductFamily family, string name) => Builder(family).GetTaperLookup().GetAdjustmentTaper(name).ToArray();

    [Fact]
    public void TheFactoryBuildsAvanteWithItsOwnTapersOverTheRoxoLookup()
    {
        HIATaperLookup lookup = Assert.IsType<AvanteInstrumentBuilder>(AudiologyInstrumentBuilder.CreateInstrumentBuilder((int)ProductFamily.AvanteInstrument)).GetTaperLookup();

        Assert.IsType<AvanteTaperLookup>(lookup);
        Assert.Equal(new[] { 0.0, -10.0 }, lookup.GetAdjustmentTaper("NoiseManagement").ToArray());
        Assert.Equal(new[] { 5750.0, 3750, 2750, 1750, 750, 250 }, lookup.GetAdjustmentTaper("CrossoverFrequency0").ToArray());
        Assert.Equal(AudiologyTranslator.GetString(AudiologyStringKeys.PerformanceValue_100_Hz_750Hz_1_channel),
            lookup.FillPerformanceStringList("CrossoverFrequency0", lookup.GetAdjustmentTaper("CrossoverFrequency0"))[5]);
    }

    [Fact]
    public void WindNoiseGainReductionOffAppliesNoReduction()
    {
        Assert.Equal(new[] { 0.0, 0.16667 }, Taper(ProductFamily.AvanteInstrument, "WindNoiseGainReduction"));
    }

    [Fact]
    public void AliasAddsTapersForTheFirstThreeCrossoversOnly()
    {
        Assert.Equal(new[] { 1750.0, 1250, 750 }, Taper(ProductFamily.AliasInstrument, "CrossoverFrequency0"));
        Assert.Equal(new[] { 3750.0, 2750, 2250 }, Taper(ProductFamily.AliasInstrument, "CrossoverFrequency2"));
        // The Roxo base has no crossover tapers: a fourth crossover is unknown to Alias.
        Assert.Throws<AudiologyException>(() => Taper(ProductFamily.AliasInstrument, "CrossoverFrequency3"));
    }

    [Fact]
    public void RenoRicModelsChangeOnlyTheirOwnTapers()
    {
        Assert.Equal(new[] { 0.75, 0.05 }, Taper(ProductFamily.RenoRIC800PDIInstrument, "FastOCL_SLOW"));
        Assert.Equal(new[] { 0.2, 0.05 }, Taper(ProductFamily.RenoRIC1600PDIInstrument, "FastOCL_FAST"));
        Assert.Equal(new[] { 0.0, -10.0 }, Taper(ProductFamily.RenoRIC400PDIInstrument, "NoiseManagement"));
        // Humpback high end is a RenoRIC 800 and keeps its lookup.
        Assert.IsType<RenoRIC800TaperLookup>(Builder(ProductFamily.HumpbackHighEnd).GetTaperLookup());
    }
}
