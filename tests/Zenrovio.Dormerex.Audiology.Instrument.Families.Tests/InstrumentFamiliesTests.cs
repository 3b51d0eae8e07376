using System;
using System.IO;
using Xunit;
using Zenrovio.Dormerex.Audiology.Instrument.Maxum;
using Zenrovio.Dormerex.Audiology.Instrument.Pelvitix;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Instrument.Lion;
using Zenrovio.Hia.Audiology.Instrument.Opal;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;

// The group's families as the program reaches them: the instrument factory makes the builder that
// AudiologyInstrument.Config names. Toucan (Zenrovio.Hia.Audiology.Instrument.Toucan) is tested with its own part; Hopper (Zenrovio.Dormerex.Audiology.InstrumentBase.Hopper) is the
// instrument the Quail builders make, which the factory builds only from the product catalog database
// and the firmware definitions that the program does not ship.
public class InstrumentFamiliesTests
{
    static InstrumentFamiliesTests()
    {
        // The config path is the code base with "file:///" cut off, relative to the root on Linux.
        Directory.SetCurrentDirectory("/");
    }

    static HIAInstrumentBuilder Builder(ProductFamily family) =>
        (HIAInstrumentBuilder)AudiologyInstrumentBuilder.CreateInstrumentBuilder((int)family);

    [Fact]
    public void MaxumAndPelvitixFromTheConfigTakeTheTapersOfTheFamiliesTheyRename()
    {
        // Maxum is an Opal Two 16 under another name: its own AHL steps.
        var maxum = Assert.IsType<MaxumInstrumentBuilder>(Builder(ProductFamily.MaxumFlagshipInstrument));
        Taper ahl = Assert.IsType<OpalTwo16TaperLookup>(maxum.GetTaperLookup()).GetAdjustmentTaper("AHLPerLevel");
        Assert.Equal(-0.8, ahl[ahl.Count - 1]);

        // Pelvitix MedBone is a Lion flagship: the Lion digital volume control, +10 to -10 dB in 2 dB steps.
        var pelvitix = Assert.IsType<PelvitixMedBoneInstrumentBuilder>(Builder(ProductFamily.MedtronicMedBone));
        Assert.Equal(new[] { 10.0, 8, 6, 4, 2, 0, -2, -4, -6, -8, -10 },
            Assert.IsType<LionFlagshipTaperLookup>(pelvitix.GetTaperLookup()).GetAdjustmentTaper("DTMFVolumeControlDigital"));
    }
}
