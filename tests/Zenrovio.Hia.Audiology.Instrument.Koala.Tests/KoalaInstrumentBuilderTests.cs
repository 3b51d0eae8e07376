using System;
using System.IO;
using System.Linq;
using Xunit;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Instrument.Koala;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;

// Each family is reached as the program reaches it: the instrument factory makes the builder that
// AudiologyInstrument.Config names, and the builder's taper lookup gives the family's own steps. The
// adjustments a builder makes are reached only when the factory builds an instrument, which needs the
// product catalog database and the firmware definitions that the program does not ship.
public class KoalaInstrumentBuilderTests
{
    static KoalaInstrumentBuilderTests()
    {
        // The config path is the code base with "file:///" cut off, relative to the root on Linux.
        Directory.SetCurrentDirectory("/");
    }

    static HIATaperLookup Lookup(ProductFamily family) =>
        ((HIAInstrumentBuilder)AudiologyInstrumentBuilder.CreateInstrumentBuilder((int)family)).GetTaperLookup();

    static double[] Values(Taper taper) => Enumerable.Range(0, taper.Count).Select(i => (double)taper[i]).ToArray();

    [Fact]
    public void KoalaFlagshipFromTheConfigTakesItsOwnMachineNoiseSteps()
    {
        var lookup = Assert.IsType<KoalaFlagshipTaperLookup>(Lookup(ProductFamily.KoalaFlagship));
        Assert.Equal(new[] { 0.0, 0.078, 0.1716, 0.2496, 0.3276 }, Values(lookup.GetAdjustmentTaper("MachineNoiseGainReduction")));
    }

    [Fact]
    public void KoalaEntryLevelNarrowsMachineNoiseAndQuietGainReductionToTwoSteps()
    {
        var lookup = Lookup(ProductFamily.KoalaEntryLevel);
        Assert.Equal(new[] { 0.0, 0.078 }, Values(lookup.GetAdjustmentTaper("MachineNoiseGainReduction")));
        Assert.Equal(new[] { 1.0, 0.7 }, Values(lookup.GetAdjustmentTaper("QuietGainReductionRIC")));
    }
}
