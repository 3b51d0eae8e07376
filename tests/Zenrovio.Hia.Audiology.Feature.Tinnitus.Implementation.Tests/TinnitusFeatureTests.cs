using System.IO;
using Xunit;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Feature.Tinnitus.Interfaces;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Feature;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100;
using Zenrovio.Hia.Engineering.Firmware;

// The tinnitus feature is composed as the program composes it: Zenrovio.Hia.Audiology.InstrumentBase.Tatra100's feature builder over a Koala instrument, as
// the Koala family builders (Zenrovio.Hia.Audiology.Instrument.Koala) create it, with the feature (Zenrovio.Hia.Audiology.Feature.Tinnitus.Implementation) and Koala's providers (Zenrovio.Hia.Audiology.Feature.Providers.Koala) in the configuration
// folder; the builder's provider factory hands the feature discovery the family's tinnitus provider. The feature
// itself works through that provider on the instrument's memories, tapers and adjustments, which only a built
// instrument has, and the instrument factory builds one only from the product data that the program does not ship;
// so only whether the feature is offered is tested here.
public class TinnitusFeatureTests
{
    static TinnitusFeatureTests()
    {
        // Under Mono the configuration folder is taken relative to the current folder.
        Directory.SetCurrentDirectory("/");
    }

    [Fact]
    public void TheFeatureIsOfferedWhereTheFamilysTinnitusProviderIsHandedOut()
    {
        var tesla = new TeslaInstrument(new AudiologyInstrumentDefinition(
            new AudiologyInstrumentConfig(ProductFamily.KoalaFlagship, Style.RIC312, new Matrix("118/52"), 0, 0, FitDepth.SecondBend, 0),
            new HiaFirmwareConfiguration(new FirmwareConfig(1, 1, 8, 1)), new CircuitDefinition(new CircuitFeatures[0]), Catalog.ZenrovioOpenMarket));
        using (var builder = new TatraInstrumentFeatureBuilder<TeslaInstrument>(tesla, "Koala"))
        {
            tesla.FeatureBuilder = builder;
            Assert.True(builder.IsFeatureSupported<ITinnitusFeature>());
        }
    }
}
