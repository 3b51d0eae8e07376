/*
 * Checks eight Plus, Unicorn and Walleye families against the factory. The Families table pairs
 * each family code with the builder type the factory must return, the exact lookup type, and the
 * parent lookup it must extend. The remaining tests compare a family's lookup with its parent's,
 * name by name. They expect unchanged names to give the parent's steps, overridden names to
 * differ, and unknown or wrongly cased names to throw AudiologyException. Tapers are turned into
 * arrays before comparison so their values, not the objects, are compared.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Instrument.Python;
using Zenrovio.Hia.Audiology.Instrument.RhinoPlus;
using Zenrovio.Hia.Audiology.Instrument.RobinPlus;
using Zenrovio.Hia.Audiology.Instrument.SharkPlus;
using Zenrovio.Hia.Audiology.Instrument.ShrimpPlus;
using Zenrovio.Hia.Audiology.Instrument.TakinPlus;
using Zenrovio.Hia.Audiology.Instrument.TigerPlus;
using Zenrovio.Hia.Audiology.Instrument.ToadPlus;
using Zenrovio.Hia.Audiology.Instrument.Unicorn;
using Zenrovio.Hia.Audiology.Instrument.Walleye;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;

public class PlusFamiliesTests
{
    // Family, its builder, its own taper lookup, and the parent family's lookup it must extend.
    static readonly (ProductFamily Family, Type Builder, Type Lookup, Type Parent)[] Families =
    {
        (ProductFamily.ShrimpPlusFlagship, typeof(ShrimpPlusFlagshipInstrumentBuilder), typeof(ShrimpPlusFlagshipTaperLookup), typeof(RobinPlusFlagshipTaperLookup)),
        (ProductFamily.ToadPlusFlagship, typeof(ToadPlusFlagshipInstrumentBuilder), typeof(ToadPlusFlagshipTaperLookup), typeof(ShrimpPlusFlagshipTaperLookup)),
        (ProductFamily.RhinoPlusMidLevel, typeof(RhinoPlusMidLevelInstrumentBuilder), typeof(RhinoPlusMidLevelTaperLookup), typeof(PythonMidLevelTaperLookup)),
        (ProductFamily.UnicornLowEnd, typeof(UnicornLowEndInstrumentBuilder), typeof(UnicornLowEndTaperLookup), typeof(RhinoPlusLowEndTaperLookup)),
        (ProductFamily.SharkPlusFlagship, typeof(SharkPlusFlagshipInstrumentBuilder), typeof(SharkPlusFlagshipTaperLookup), typeof(RhinoPlusFlagshipTaperLookup)),
        (ProductFamily.TakinPlusEntryLevel, typeof(TakinPlusEntryLevelInstrumentBuilder), typeof(TakinPlusEntryLevelTaperLookup), typeof(RhinoPlusEntryLevelTaperLookup)),
        (ProductFamily.TigerPlusFlagship, typeof(TigerPlusFlagshipInstrumentBuilder), typeof(TigerPlusFlagshipTaperLookup), typeof(SharkPlusFlagshipTaperLookup)),
        (ProductFamily.WalleyeLowEnd, typeof(WalleyeLowEndInstrumentBuilder), typeof(WalleyeLowEndTaperLookup), typeof(UnicornLowEndTaperLookup)),
    };

    /// <summary>
    /// A static constructor runs once before the class is first used, and SetCurrentDirectory
    /// changes the directory for the whole process, not just this class.
    /// </summary>
    static PlusFamiliesTests()
    {
        // The config path is the code base with "file:///" cut off, relative to the root on Linux.
        Directory.SetCurrentDirectory("/");
    }

    /// <summary>
    /// Throws InvalidCastException if the config maps a family to a builder outside the HIA
    /// hierarchy.
    /// </summary>
    static HIATaperLookup Lookup(ProductFamily family) =>
        ((HIAInstrumentBuilder)AudiologyInstrumentBuilder.CreateInstrumentBuilder((int)family)).GetTaperLookup();

    [Fact]
    public void EachFamilyFromTheConfigGivesItsOwnTaperLookupOverItsParents()
    {
        // The loop stops at the first failing family, so the families after it go unchecked in
        // that run.
        foreach (var f in Families)
        {
            var builder = AudiologyInstrumentBuilder.CreateInstrumentBuilder((int)f.Family);
            Assert.IsType(f.Builder, builder);
            var lookup = ((HIAInstrumentBuilder)builder).GetTaperLookup();
            Assert.IsType(f.Lookup, lookup);
            // The lookup may be the parent type itself or anything derived from it, which is what
            // lets a family like TigerPlus sit two levels above SharkPlus's own parent.
            Assert.IsAssignableFrom(f.Parent, lookup);
        }
    }

    [Fact]
    public void RhinoPlusLineTakesPythonTapersThroughEveryLevel()
    {
        // RhinoPlus adds nothing to Python; SharkPlus and TigerPlus add nothing above it.
        var python = new PythonFlagshipTaperLookup();
        // The lookup is reached through the factory, so the whole chain from TigerPlus down to
        // Python is exercised.
        var tiger = Lookup(ProductFamily.TigerPlusFlagship);
        Assert.Equal(new[] { 0.0, 1.0, 2.0 }, tiger.GetAdjustmentTaper("FallDetectionSensitivity"));
        // Comparing against a direct Python flagship lookup shows that none of RhinoPlus,
        // SharkPlus or TigerPlus overrides this name.
        Assert.Equal(python.GetAdjustmentTaper("MNR_AHL_MaxAttnBelowTk_Ch1").ToArray(), tiger.GetAdjustmentTaper("MNR_AHL_MaxAttnBelowTk_Ch1").ToArray());
        // The labels must match too, so the label code for this name is also inherited unchanged.
        Assert.Equal(python.FillPerformanceStringList("FallDetectionSensitivity", python.GetAdjustmentTaper("FallDetectionSensitivity")),
            tiger.FillPerformanceStringList("FallDetectionSensitivity", tiger.GetAdjustmentTaper("FallDetectionSensitivity")));
        // A name no table lists throws AudiologyException after falling through every level.
        Assert.Throws<AudiologyException>(() => tiger.GetAdjustmentTaper("NoSuchAdjustment"));
    }

    [Fact]
    public void ToadPlusReplacesOnlyTheCustomNoiseReductionStepsOfShrimpPlus()
    {
        var toad = Lookup(ProductFamily.ToadPlusFlagship);
        var shrimp = Lookup(ProductFamily.ShrimpPlusFlagship);

        // Steps 1 and 2 are deliberately equal, so the custom taper has five entries but only four
        // distinct values.
        Assert.Equal(new[] { 0.0, -1.5, -1.5, -3.0, -6.0 }, toad.GetAdjustmentTaper("MNR_AHL_MaxAttnBelowTk_Ch1_Custom"));
        Assert.Equal(new[] { 0.0, 0.29688, 0.29688, 0.60156, 1.2 }, toad.GetAdjustmentTaper("MNR_AHL_SlopeBelowTk_Ch1_Custom"));
        // The non-custom name must still equal the ShrimpPlus steps, which shows that only the
        // custom names are replaced.
        Assert.Equal(shrimp.GetAdjustmentTaper("MNR_AHL_MaxAttnBelowTk_Ch1").ToArray(), toad.GetAdjustmentTaper("MNR_AHL_MaxAttnBelowTk_Ch1").ToArray());
        // Names match with case: a lower-case custom name is no custom name.
        Assert.Throws<AudiologyException>(() => toad.GetAdjustmentTaper("mnr_ahl_maxattnbelowtk_ch1_custom"));
    }

    [Fact]
    public void WalleyeNarrowsNoiseReductionAndExpansionOfUnicornOnly()
    {
        var walleye = Lookup(ProductFamily.WalleyeLowEnd);
        var unicorn = Lookup(ProductFamily.UnicornLowEnd);

        // Each narrowed taper keeps just two steps, off and one setting.
        Assert.Equal(new[] { 0.0, -6.0 }, walleye.GetAdjustmentTaper("BNR_AHL_MaxAttnBelowTk_Ch0"));
        Assert.Equal(new[] { 0.0, -4.0 }, walleye.GetAdjustmentTaper("MNR_AHL_MaxAttnBelowTk_Ch1"));
        Assert.Equal(new[] { 0.0, 0.8 }, walleye.GetAdjustmentTaper("BNR_AHL_SlopeBelowTk_Ch1"));
        // Walleye also changes this channel-0 name, so only inequality with Unicorn is asserted,
        // not exact values.
        Assert.NotEqual(unicorn.GetAdjustmentTaper("MNR_AHL_MaxAttnBelowTk_Ch0").ToArray(), walleye.GetAdjustmentTaper("MNR_AHL_MaxAttnBelowTk_Ch0").ToArray());
        // Names Walleye does not override must equal Unicorn's steps.
        Assert.Equal(unicorn.GetAdjustmentTaper("MNR_AHL_MaxAttnAboveTk").ToArray(), walleye.GetAdjustmentTaper("MNR_AHL_MaxAttnAboveTk").ToArray());

        // An indexed-value taper is a list of rows, one per step, with each row an array of
        // values.
        var expansion = walleye.GetAdjustmentIndexedValueTaper("ExpansionRatio");
        Assert.Equal(2, expansion.Count);
        // Every value in the first row must be 1.0 and every value in the second row 0.6, so each
        // step applies one ratio across the whole row.
        Assert.All(expansion[0], v => Assert.Equal(1.0, v));
        Assert.All(expansion[1], v => Assert.Equal(0.6, v));
        // Only the second row's length is checked, at 24 values.
        Assert.Equal(24, expansion[1].Length);
        // The telecoil ratios are left to Unicorn, so the whole row list must match Unicorn's.
        Assert.Equal(unicorn.GetAdjustmentIndexedValueTaper("TelecoilExpansionRatio"), walleye.GetAdjustmentIndexedValueTaper("TelecoilExpansionRatio"));
    }
}
