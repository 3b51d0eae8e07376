using System;
using System.IO;
using Xunit;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Instrument.Opal;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;

// Each family is reached as the program reaches it: the instrument factory makes the builder that
// AudiologyInstrument.Config names, and the builder's taper lookup gives the family's own steps. The
// adjustments a builder makes are reached only when the factory builds an instrument, which needs the
// product catalog database and the firmware definitions that the program does not ship.
public class OpalInstrumentBuilderTests
{
    static OpalInstrumentBuilderTests()
    {
        // The config path is the code base with "file:///" cut off, relative to the root on Linux.
        Directory.SetCurrentDirectory("/");
    }

    static IInstrumentBuilder Builder(ProductFamily family) => AudiologyInstrumentBuilder.CreateInstrumentBuilder((int)family);

    [Fact]
    public void OpalTwo16FromTheConfigTakesItsOwnAhlTaper()
    {
        var builder = Assert.IsType<OpalTwo16InstrumentBuilder>(Builder(ProductFamily.OpalTwo16Instrument));

        var lookup = Assert.IsType<OpalTwo16TaperLookup>(builder.GetTaperLookup());
        Assert.Equal(new[] { -1.00, -0.17, -0.22, -0.28, -0.8 }, Values(lookup.GetAdjustmentTaper("AHLPerLevel")));
    }

    static double[] Values(Taper taper)
    {
        var values = new double[taper.Count];
        for (int i = 0; i < values.Length; i++)
        {
            values[i] = taper[i];
        }
        return values;
    }
}
