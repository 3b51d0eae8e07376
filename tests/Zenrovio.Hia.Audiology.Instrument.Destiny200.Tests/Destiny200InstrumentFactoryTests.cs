/*
 * Checks, through the instrument factory, that the Destiny200 family code yields a Destiny200
 * builder whose taper lookup extends the Roxo1 lookup. It also checks that each economy family
 * changes only its own adjustment while every other name keeps the core Destiny200 steps, and that
 * the D4 economy labels come back as one cached array.
 */
using System;
using System.IO;
using InspireStringEnums;
using Xunit;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Instrument.Destiny200;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Roxo;

public class Destiny200InstrumentFactoryTests
{
    static Destiny200InstrumentFactoryTests()
    {
        // The config path is the code base with "file:///" cut off, relative to the root on Linux.
        Directory.SetCurrentDirectory("/");
    }

    /// <summary>
    /// The hard cast throws InvalidCastException if the factory returns a builder that is not an
    /// HIAInstrumentBuilder, so a wrong config entry fails here rather than at an assert.
    /// </summary>
    static HIATaperLookup LookupOf(ProductFamily family) =>
        ((HIAInstrumentBuilder)AudiologyInstrumentBuilder.CreateInstrumentBuilder((int)family)).GetTaperLookup();

    [Fact]
    public void TheFactoryBuildsTheDestiny200FamilyWithItsOwnTaperLookup()
    {
        var builder = AudiologyInstrumentBuilder.CreateInstrumentBuilder((int)ProductFamily.Destiny200Instrument);

        // Assert.IsType passes only on the exact type, not a subclass, and returns the builder
        // already typed so GetTaperLookup can be called on it.
        HIATaperLookup lookup = Assert.IsType<Destiny200InstrumentBuilder>(builder).GetTaperLookup();
        Assert.IsType<Destiny200TaperLookup>(lookup);
        // IsAssignableFrom accepts Roxo1TaperLookup or any type derived from it, so this checks
        // the inheritance chain rather than an exact type.
        Assert.IsAssignableFrom<Roxo1TaperLookup>(lookup);
        Assert.Equal(new[] { 0.0, 6.0, 14.0 }, lookup.GetAdjustmentTaper("PowerOn").ToArray());
    }

    [Fact]
    public void TheEconomyLookupsNarrowOnlyTheirOwnAdjustments()
    {
        HIATaperLookup d200 = LookupOf(ProductFamily.D200EconomyInstrument);
        HIATaperLookup d4 = LookupOf(ProductFamily.D4EconomyInstrument);
        // A directly built core lookup gives the expected steps for the names the economy lookups
        // are meant to leave alone, so those steps need no hard-coded numbers.
        var core = new Destiny200TaperLookup();

        Assert.IsAssignableFrom<Destiny200TaperLookup>(d200);
        // D200 economy narrows FeedbackCancellation to the two steps 0 and 1, but its
        // ThresholdSpectrumType must still equal the core steps.
        Assert.Equal(new[] { 0.0, 1.0 }, d200.GetAdjustmentTaper("FeedbackCancellation").ToArray());
        Assert.Equal(core.GetAdjustmentTaper("ThresholdSpectrumType").ToArray(), d200.GetAdjustmentTaper("ThresholdSpectrumType").ToArray());
        // D4 economy does the reverse: it narrows ThresholdSpectrumType to 0 and 15 and keeps the
        // core PowerOn steps.
        Assert.Equal(new[] { 0.0, 15.0 }, d4.GetAdjustmentTaper("ThresholdSpectrumType").ToArray());
        Assert.Equal(core.GetAdjustmentTaper("PowerOn").ToArray(), d4.GetAdjustmentTaper("PowerOn").ToArray());
    }

    [Fact]
    public void EconomyLabelsAreFilledOnceAndThenCached()
    {
        HIATaperLookup d4 = LookupOf(ProductFamily.D4EconomyInstrument);

        // The first call builds one label per step, here two for the two-step taper.
        string[] labels = d4.FillPerformanceStringList("ThresholdSpectrumType", d4.GetAdjustmentTaper("ThresholdSpectrumType"));
        Assert.Equal(new[] { AudiologyTranslator.GetString(AudiologyStringKeys.CFch), AudiologyTranslator.GetString(AudiologyStringKeys.CFdg) }, labels);
        // A three-step taper would call for three labels, yet the same array instance must come
        // back, so labels are cached per name after the first fill and any later taper is ignored.
        Assert.Same(labels, d4.FillPerformanceStringList("ThresholdSpectrumType", new Taper(new[] { 0.0, 5.0, 10.0 })));
    }
}
