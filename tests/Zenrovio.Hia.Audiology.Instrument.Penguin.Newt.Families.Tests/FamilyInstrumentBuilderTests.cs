using System;
using System.IO;
using System.Linq;
using Xunit;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Instrument.Penguin;
using Zenrovio.Hia.Audiology.Instrument.Unau;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;

// Each family is reached as the program reaches it: the instrument factory makes the builder that
// AudiologyInstrument.Config names, and the builder's taper lookup gives the family's own steps. The
// adjustments a builder makes (Newt's and Panther's builders change only those) are reached only when the
// factory builds an instrument, which needs the product catalog database and the firmware definitions
// that the program does not ship.
public class FamilyInstrumentBuilderTests
{
    static FamilyInstrumentBuilderTests()
    {
        // The config path is the code base with "file:///" cut off, relative to the root on Linux.
        Directory.SetCurrentDirectory("/");
    }

    static IInstrumentBuilder Builder(ProductFamily family) => AudiologyInstrumentBuilder.CreateInstrumentBuilder((int)family);

    static double[] Values(Taper taper) => Enumerable.Range(0, taper.Count).Select(i => (double)taper[i]).ToArray();

    [Fact]
    public void PenguinFlagshipFromTheConfigTakesItsOwnAhlRange()
    {
        var builder = Assert.IsType<PenguinFlagshipInstrumentBuilder>(Builder(ProductFamily.PenguinFlagship));
        Assert.Equal(new[] { 0, -6.02, -8, -10.02, -19.99 }, Values(builder.GetTaperLookup().GetAdjustmentTaper("MNR_AHL_MaxAttnAboveTk")));
    }

    [Fact]
    public void UnauFlagshipDeepensTheAhlRangeAndKeepsPenguinTapersElsewhere()
    {
        var builder = Assert.IsType<UnauFlagshipInstrumentBuilder>(Builder(ProductFamily.UnauFlagship));
        var lookup = Assert.IsType<UnauFlagshipTaperLookup>(builder.GetTaperLookup());

        Assert.Equal(new[] { 0.0, -8, -10, -12, -22 }, Values(lookup.GetAdjustmentTaper("MNR_AHL_MaxAttnAboveTk")));
        Assert.Equal(Values(((HIAInstrumentBuilder)Builder(ProductFamily.PenguinFlagship)).GetTaperLookup().GetAdjustmentTaper("NR_TVCC_MinAttn")),
            Values(lookup.GetAdjustmentTaper("NR_TVCC_MinAttn")));
        Assert.Equal(new[] { -16d, -12, -14, -16, -26 },
            lookup.GetAdjustmentIndexedValueTaper("MNR_GainRuleMaxAttendB").Select(row => row[0]).ToArray());
    }
}
