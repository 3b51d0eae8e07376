using System;
using System.IO;
using Xunit;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Instrument.Lion;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;

// Each family is reached as the program reaches it: the instrument factory makes the builder that
// AudiologyInstrument.Config names, and the builder's taper lookup gives the family's own steps. The
// adjustments a builder makes (Kudu's builders change only those) are reached only when the factory builds
// an instrument, which needs the product catalog database and the firmware definitions that the program
// does not ship.
public class LionInstrumentBuilderTests
{
    static LionInstrumentBuilderTests()
    {
        // The config path is the code base with "file:///" cut off, relative to the root on Linux.
        Directory.SetCurrentDirectory("/");
    }

    static IInstrumentBuilder Builder(ProductFamily family) => AudiologyInstrumentBuilder.CreateInstrumentBuilder((int)family);

    [Fact]
    public void LionFlagshipFromTheConfigTakesTheLionDigitalVcTaper()
    {
        var builder = Assert.IsType<LionFlagshipInstrumentBuilder>(Builder(ProductFamily.LionFlagship));

        // Lion swaps Koala's digital volume control taper for a +10 to -10 dB table in 2 dB steps.
        var taper = Assert.IsType<LionFlagshipTaperLookup>(builder.GetTaperLookup()).GetAdjustmentTaper("DTMFVolumeControlDigital");
        Assert.Equal(new[] { 10.0, 8, 6, 4, 2, 0, -2, -4, -6, -8, -10 }, taper);
    }
}
