/*
 * Checks that the factory maps the Panda, Python and Plus family codes to builders whose taper
 * lookups carry the right inherited tables. The Panda flagship must match the Pig flagship table,
 * and Python entry level adds fall-detection steps over the Panda entry-level table. The three
 * Plus high-end families each hand out their own lookup type yet keep Python's sensitivity steps.
 * Expected tapers are built from directly constructed lookups where a table is inherited, so only
 * the values the families add are written out.
 */
using System;
using System.IO;
using Xunit;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Instrument.Panda;
using Zenrovio.Hia.Audiology.Instrument.Pig;
using Zenrovio.Hia.Audiology.Instrument.Python;
using Zenrovio.Hia.Audiology.Instrument.QuailPlus;
using Zenrovio.Hia.Audiology.Instrument.RobinPlus;
using Zenrovio.Hia.Audiology.Instrument.ToucanPlus;

public class PandaPythonPlusInstrumentBuilderTests
{
    static PandaPythonPlusInstrumentBuilderTests()
    {
        // The config path is the code base with "file:///" cut off, relative to the root on Linux.
        Directory.SetCurrentDirectory("/");
    }

    /// <summary>
    /// The builder comes back as the interface, so each test first asserts its concrete type and
    /// uses the typed return value to reach GetTaperLookup.
    /// </summary>
    static IInstrumentBuilder Builder(ProductFamily family) => AudiologyInstrumentBuilder.CreateInstrumentBuilder((int)family);

    [Fact]
    public void PandaFlagshipTakesThePigFlagshipTable()
    {
        var lookup = Assert.IsType<PandaFlagshipInstrumentBuilder>(Builder(ProductFamily.PandaFlagship)).GetTaperLookup();

        Assert.IsType<PandaFlagshipTaperLookup>(lookup);
        // The expected taper comes from a fresh Pig flagship lookup, so the test holds only while
        // Panda leaves MNR_AHL_MaxAttnAboveTk to that table.
        Assert.Equal(new PigFlagshipTaperLookup().GetAdjustmentTaper("MNR_AHL_MaxAttnAboveTk"), lookup.GetAdjustmentTaper("MNR_AHL_MaxAttnAboveTk"));
    }

    [Fact]
    public void PythonEntryLevelAddsFallDetectionStepsAndKeepsThePandaTable()
    {
        var lookup = Assert.IsType<PythonEntryLevelInstrumentBuilder>(Builder(ProductFamily.PythonEntryLevel)).GetTaperLookup();

        // Fall detection is an on/off switch of two steps, while the sensitivity below has three
        // steps, 0, 1 and 2.
        Assert.Equal(new[] { 0.0, 1 }, lookup.GetAdjustmentTaper("FallDetectionEnabled"));
        Assert.Equal(new[] { 0.0, 1, 2 }, lookup.GetAdjustmentTaper("FallDetectionSensitivity"));
        // The entry-level Panda table, not the flagship one, is the baseline here, matching the
        // Python tier under test.
        Assert.Equal(new PandaEntryLevelTaperLookup().GetAdjustmentTaper("MNR_AHL_MaxAttnAboveTk"), lookup.GetAdjustmentTaper("MNR_AHL_MaxAttnAboveTk"));
    }

    // QuailPlus (on Python), RobinPlus (on QuailPlus) and ToucanPlus (on RobinPlus) hold no settings of their own:
    // each family's builder hands out its own table, which keeps the Python fall-detection steps.
    [Theory]
    [InlineData(ProductFamily.QuailPlusHighEnd, typeof(QuailPlusHighEndTaperLookup))]
    [InlineData(ProductFamily.RobinPlusHighEnd, typeof(RobinPlusHighEndTaperLookup))]
    [InlineData(ProductFamily.ToucanPlusHighEnd, typeof(ToucanPlusHighEndTaperLookup))]
    public void PlusFamiliesKeepThePythonFallDetectionSteps(ProductFamily family, Type lookupType)
    {
        // IsAssignableFrom is used because each Plus family has its own builder type, which must
        // derive from the Python high-end builder.
        var lookup = Assert.IsAssignableFrom<PythonHighEndInstrumentBuilder>(Builder(family)).GetTaperLookup();

        // This overload of IsType takes the expected type from the theory data and still demands
        // an exact match.
        Assert.IsType(lookupType, lookup);
        Assert.Equal(new[] { 0.0, 1, 2 }, lookup.GetAdjustmentTaper("FallDetectionSensitivity"));
    }
}
