using System;
using System.IO;
using System.Reflection;
using Moq;
using Xunit;
using Zenrovio.Dormerex.Audiology.Instrument.Maxum;
using Zenrovio.Dormerex.Audiology.Instrument.Pelvitix;
using Zenrovio.Dormerex.Audiology.InstrumentBase.Hopper;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Instrument.Quail;
using Zenrovio.Hia.Audiology.Instrument.Toucan;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;

public class InstrumentFamiliesTests
{
    static InstrumentFamiliesTests()
    {
        // The config path is the code base with "file:///" cut off, relative to the root on Linux.
        Directory.SetCurrentDirectory("/");
        File.WriteAllText(Path.Combine(SDKAppSettings.ConfigPath, AudiologyInstrumentConfigLoader.CONFIG_FILE),
            "<AudiologyInstrumentAssemblies>" +
            Entry(ProductFamily.OpalTwo16PDIInstrument, typeof(MaxumInstrumentBuilder)) +
            Entry(ProductFamily.MedtronicMedBone, typeof(PelvitixMedBoneInstrumentBuilder)) +
            Entry(ProductFamily.ToucanFlagship, typeof(ToucanFlagshipInstrumentBuilder)) +
            Entry(ProductFamily.QuailFlagship, typeof(QuailFlagshipInstrumentBuilder)) +
            "</AudiologyInstrumentAssemblies>");
    }

    static string Entry(ProductFamily family, Type type) =>
        "<AudiologyInstrumentAssembly ProductFamilyID=\"" + (int)family + "\" Assembly=\"" + Path.GetFileName(type.Assembly.Location) +
        "\" Class=\"" + type.FullName + "\" />";

    static HIAInstrumentBuilder Builder(ProductFamily family) =>
        (HIAInstrumentBuilder)AudiologyInstrumentBuilder.CreateInstrumentBuilder((int)family);

    [Fact]
    public void TheFactoryBuildsEveryFamilyOfTheGroupAndReadsOneAdjustment()
    {
        // Maxum (015), Pelvitix (177) and Toucan (116) are builders; Hopper (005) is the instrument the Quail builders make.
        Assert.IsType<MaxumInstrumentBuilder>(Builder(ProductFamily.OpalTwo16PDIInstrument));
        Assert.IsType<PelvitixMedBoneInstrumentBuilder>(Builder(ProductFamily.MedtronicMedBone));
        Assert.IsType<ToucanFlagshipInstrumentBuilder>(Builder(ProductFamily.ToucanFlagship));
        var quail = Builder(ProductFamily.QuailFlagship);
        var definition = new AudiologyInstrumentDefinition(
            new AudiologyInstrumentConfig(ProductFamily.QuailFlagship, Style.RIC312, new Matrix("118/52"), 0, 0, FitDepth.SecondBend, 0),
            new Mock<IFirmwareConfiguration>().Object, new CircuitDefinition(new CircuitFeatures[0]), Catalog.ZenrovioOpenMarket);
        var hopper = typeof(HIAInstrumentBuilder).GetMethod("CreateInstrumentObject", BindingFlags.Instance | BindingFlags.NonPublic)
            .Invoke(quail, new object[] { definition });
        Assert.IsType<HopperInstrument>(hopper);

        // One adjustment of each family: the digital volume control's steps from the family's taper lookup.
        foreach (var family in new[] { ProductFamily.OpalTwo16PDIInstrument, ProductFamily.MedtronicMedBone, ProductFamily.ToucanFlagship, ProductFamily.QuailFlagship })
        {
            Taper taper = Builder(family).GetTaperLookup().GetAdjustmentTaper("DigitalVolumeControl");
            Assert.Equal(10, taper[0]);
            Assert.Equal(-30, taper[taper.Count - 1]);
        }
    }
}
