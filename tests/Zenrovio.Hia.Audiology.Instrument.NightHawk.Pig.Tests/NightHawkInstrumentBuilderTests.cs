using System;
using System.IO;
using System.Linq;
using Xunit;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Instrument.NightHawk;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;

// Each family is reached as the program reaches it: the instrument factory makes the builder that
// AudiologyInstrument.Config names, and the builder's taper lookup gives the family's own steps. The
// adjustments a builder makes are reached only when the factory builds an instrument, which needs the
// product catalog database and the firmware definitions that the program does not ship.
public class NightHawkInstrumentBuilderTests
{
    static NightHawkInstrumentBuilderTests()
    {
        // The config path is the code base with "file:///" cut off, relative to the root on Linux.
        Directory.SetCurrentDirectory("/");
    }

    [Fact]
    public void NightHawkLowEndFromTheConfigTakesItsOwnToneFrequencies()
    {
        var builder = Assert.IsType<NightHawkLowEndInstrumentBuilder>(AudiologyInstrumentBuilder.CreateInstrumentBuilder((int)ProductFamily.NightHawkLowEnd));
        var lookup = Assert.IsType<NightHawkLowEndTaperLookup>(builder.GetTaperLookup());

        Taper tones = lookup.GetAdjustmentTaper("VCMaxBeepTonesFrequency");
        Assert.Equal(new[] { 2793.8, 2093.0, 1396.9, 1046.5, 523.24 }, Enumerable.Range(0, tones.Count).Select(i => (double)tones[i]));
    }
}
