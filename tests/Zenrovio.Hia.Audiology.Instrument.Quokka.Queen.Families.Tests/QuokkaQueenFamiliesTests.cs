using System;
using System.IO;
using System.Linq;
using Xunit;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Instrument.Ghirardelli;
using Zenrovio.Hia.Audiology.Instrument.Pig;
using Zenrovio.Hia.Audiology.Instrument.Quail;
using Zenrovio.Hia.Audiology.Instrument.QuailLite;
using Zenrovio.Hia.Audiology.Instrument.Queen;
using Zenrovio.Hia.Audiology.Instrument.QueenLite;
using Zenrovio.Hia.Audiology.Instrument.Quokka;
using Zenrovio.Hia.Audiology.Instrument.QuokkaLite;
using Zenrovio.Hia.Audiology.Instrument.Rabbit;
using Zenrovio.Hia.Audiology.Instrument.Raccoon;
using Zenrovio.Hia.Audiology.Instrument.Rhino;
using Zenrovio.Hia.Audiology.Instrument.Takin;
using Zenrovio.Hia.Audiology.Instrument.Tamarin;
using Zenrovio.Hia.Audiology.Instrument.Tortoise;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;

// Each family is reached as the program reaches it: the instrument factory makes the builder that
// AudiologyInstrument.Config names, and the builder's taper lookup gives the family's own steps. The
// adjustments a builder makes are reached only when the factory builds an instrument, which needs the
// product catalog database and the firmware definitions that the program does not ship.
public class QuokkaQueenFamiliesTests
{
    // Family, its builder, its own taper lookup, and the parent family's lookup it must extend.
    static readonly (ProductFamily Family, Type Builder, Type Lookup, Type Parent)[] Families =
    {
        (ProductFamily.QuokkaHighEnd, typeof(QuokkaHighEndInstrumentBuilder), typeof(QuokkaHighEndTaperLookup), typeof(PigHighEndTaperLookup)),
        (ProductFamily.Ghirardelli, typeof(GhirardelliFlagshipInstrumentBuilder), typeof(QuokkaFlagshipTaperLookup), typeof(PigFlagshipTaperLookup)),
        (ProductFamily.QuokkaLiteEntryLevel, typeof(QuokkaLiteEntryLevelInstrumentBuilder), typeof(QuokkaLiteEntryLevelTaperLookup), typeof(QuokkaEntryLevelTaperLookup)),
        (ProductFamily.RaccoonMidLevel, typeof(RaccoonMidLevelInstrumentBuilder), typeof(RaccoonMidLevelTaperLookup), typeof(QuokkaMidLevelTaperLookup)),
        (ProductFamily.TamarinLowEnd, typeof(TamarinLowEndInstrumentBuilder), typeof(TamarinLowEndTaperLookup), typeof(RaccoonLowEndTaperLookup)),
        (ProductFamily.RabbitFlagship, typeof(RabbitFlagshipInstrumentBuilder), typeof(RabbitFlagshipTaperLookup), typeof(QuailFlagshipTaperLookup)),
        (ProductFamily.TortoiseEntryLevel, typeof(TortoiseEntryLevelInstrumentBuilder), typeof(TortoiseEntryLevelTaperLookup), typeof(RabbitEntryLevelTaperLookup)),
        (ProductFamily.QueenMidLevel, typeof(QueenMidLevelInstrumentBuilder), typeof(QueenMidLevelTaperLookup), typeof(PigMidLevelTaperLookup)),
        (ProductFamily.PigMidLevel, typeof(PigMidLevelInstrumentBuilder), typeof(PigMidLevelTaperLookup), typeof(HIATaperLookup)),
        (ProductFamily.QuailLiteEntryLevel, typeof(QuailLiteEntryLevelInstrumentBuilder), typeof(QuailLiteEntryLevelTaperLookup), typeof(QuailEntryLevelTaperLookup)),
        (ProductFamily.QueenLiteEntryLevel, typeof(QueenLiteEntryLevelInstrumentBuilder), typeof(QueenLiteEntryLevelTaperLookup), typeof(QueenEntryLevelTaperLookup)),
        (ProductFamily.RhinoHighEnd, typeof(RhinoHighEndInstrumentBuilder), typeof(RhinoHighEndTaperLookup), typeof(QueenHighEndTaperLookup)),
        (ProductFamily.TakinFlagship, typeof(TakinFlagshipInstrumentBuilder), typeof(TakinFlagshipTaperLookup), typeof(RhinoFlagshipTaperLookup)),
    };

    static QuokkaQueenFamiliesTests()
    {
        // The config path is the code base with "file:///" cut off, relative to the root on Linux.
        Directory.SetCurrentDirectory("/");
    }

    static IInstrumentBuilder Builder(ProductFamily family) => AudiologyInstrumentBuilder.CreateInstrumentBuilder((int)family);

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

    [Fact]
    public void QueenTapersReplaceOnlyTheNoiseReductionStepsOfPig()
    {
        var queen = ((HIAInstrumentBuilder)Builder(ProductFamily.QueenMidLevel)).GetTaperLookup();
        var pig = ((HIAInstrumentBuilder)Builder(ProductFamily.PigMidLevel)).GetTaperLookup();

        Assert.Equal(new[] { 0.0, -4.0 }, queen.GetAdjustmentTaper("BNR_AHL_MaxAttnBelowTk_Ch1"));
        Assert.Equal(new[] { 0.0, 0.8 }, queen.GetAdjustmentTaper("MNR_AHL_SlopeBelowTk_Ch1"));
        Assert.NotEqual(pig.GetAdjustmentTaper("MNR_AHL_SlopeBelowTk_Ch1").ToArray(), queen.GetAdjustmentTaper("MNR_AHL_SlopeBelowTk_Ch1").ToArray());
        Assert.Equal(pig.GetAdjustmentTaper("MNR_AHL_MaxAttnAboveTk").ToArray(), queen.GetAdjustmentTaper("MNR_AHL_MaxAttnAboveTk").ToArray());
        // Rhino and Takin take Queen's table unchanged.
        Assert.Equal(new[] { 0.0, -2.0, -4.0, -4.0, -6.0 }, ((HIAInstrumentBuilder)Builder(ProductFamily.TakinFlagship)).GetTaperLookup().GetAdjustmentTaper("MNR_AHL_MaxAttnBelowTk_Ch1"));
    }
}
