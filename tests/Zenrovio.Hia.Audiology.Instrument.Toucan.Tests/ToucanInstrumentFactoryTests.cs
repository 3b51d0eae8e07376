/*
 * The static constructor writes the assembly config file before any test calls the factory, naming
 * a builder class for ToucanFlagship and a taper lookup class for ToucanLowEnd. The tests then ask
 * CreateInstrumentBuilder for each family and check the builder it returns, that it caches that
 * builder, and that it fails for a family with no entry and for an entry that names no builder.
 */
using System;
using System.IO;
using Xunit;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Instrument.Robin;
using Zenrovio.Hia.Audiology.Instrument.Toucan;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;

public class ToucanInstrumentFactoryTests
{
    static ToucanInstrumentFactoryTests()
    {
        // The config path is the code base with "file:///" cut off, relative to the root on Linux.
        Directory.SetCurrentDirectory("/");
        // Entries name the assembly by file name only, taken from the assembly that holds the
        // Toucan builders.
        string assembly = Path.GetFileName(typeof(ToucanFlagshipInstrumentBuilder).Assembly.Location);
        // This replaces the config file, so ToucanHighEnd gets no entry and the factory must fail
        // for it.
        File.WriteAllText(Path.Combine(SDKAppSettings.ConfigPath, AudiologyInstrumentConfigLoader.CONFIG_FILE),
            "<AudiologyInstrumentAssemblies>" +
            Entry(ProductFamily.ToucanFlagship, assembly, typeof(ToucanFlagshipInstrumentBuilder)) +
            Entry(ProductFamily.ToucanLowEnd, assembly, typeof(ToucanLowEndTaperLookup)) +
            "</AudiologyInstrumentAssemblies>");
    }

    /// <summary>
    /// The family is written as its integer id and the class as its full type name.
    /// </summary>
    static string Entry(ProductFamily family, string assembly, Type type) =>
        "<AudiologyInstrumentAssembly ProductFamilyID=\"" + (int)family + "\" Assembly=\"" + assembly + "\" Class=\"" + type.FullName + "\" />";

    [Fact]
    public void TheFactoryBuildsTheToucanFamilyWithItsOwnTaperLookup()
    {
        var builder = AudiologyInstrumentBuilder.CreateInstrumentBuilder((int)ProductFamily.ToucanFlagship);

        HIATaperLookup lookup = Assert.IsType<ToucanFlagshipInstrumentBuilder>(builder).GetTaperLookup();
        Assert.IsType<ToucanFlagshipTaperLookup>(lookup);
        Assert.IsAssignableFrom<RobinFlagshipTaperLookup>(lookup);
        // A second call returns the same instance, so the factory caches the builder per family.
        Assert.Same(builder, AudiologyInstrumentBuilder.CreateInstrumentBuilder((int)ProductFamily.ToucanFlagship));
    }

    [Fact]
    public void AFamilyWithoutABuilderIsAnUnrecognizedCircuit()
    {
        Assert.Throws<UnrecognizedCircuitException>(() => AudiologyInstrumentBuilder.CreateInstrumentBuilder((int)ProductFamily.ToucanHighEnd));

        // An entry naming a taper lookup instead of a builder fails each time: it is never cached.
        for (int i = 0; i < 2; i++)
        {
            var ex = Assert.Throws<UnrecognizedCircuitException>(() => AudiologyInstrumentBuilder.CreateInstrumentBuilder((int)ProductFamily.ToucanLowEnd));
            // The wrapped InvalidCastException shows the entry's class was loaded but could not be
            // used as a builder.
            Assert.IsType<InvalidCastException>(ex.InnerException);
        }
    }
}
