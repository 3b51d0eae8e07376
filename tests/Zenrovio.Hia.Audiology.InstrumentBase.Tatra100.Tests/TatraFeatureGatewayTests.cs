using System.IO;
using Xunit;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Feature.AutoAcclimatization.Interfaces;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Feature;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.FeatureSupport;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Public;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100;
using Zenrovio.Hia.Engineering.Firmware;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Tests
{
    // The feature builder composes the provider assemblies that sit in the configuration folder: here the
    // Tatra providers (Zenrovio.Hia.Audiology.Feature.Providers.Tatra) and the Jaguar auto acclimatization provider (Zenrovio.Hia.Audiology.Feature.Providers.Tatra.Jaguar, on Zenrovio.Hia.Audiology.Feature.Providers.Tatra.AutoAcclimatization's base), with the
    // auto acclimatization feature (Zenrovio.Hia.Audiology.Feature.AutoAcclimatization.Implementation). Composing that provider needs a built instrument (its model's
    // frequency set and memories), which the instrument factory makes only from the product data, so only
    // the case where the builder withholds it is tested here: a Koala entry level instrument, which the
    // product feature tables give no auto acclimatization.
    public class TatraFeatureGatewayTests
    {
        static TatraFeatureGatewayTests()
        {
            // Under Mono the configuration folder is taken relative to the current folder.
            Directory.SetCurrentDirectory("/");
        }

        [Fact]
        public void TatraAutoAcclimatizationProviderIsWithheldFromAnInstrumentWithoutTheFeature()
        {
            var tesla = new TeslaInstrument(new AudiologyInstrumentDefinition(
                new AudiologyInstrumentConfig(ProductFamily.KoalaEntryLevel, Style.RIC312, new Matrix("118/52"), 0, 0, FitDepth.SecondBend, 0),
                new HiaFirmwareConfiguration(new FirmwareConfig(1, 1, 8, 1)), new CircuitDefinition(new CircuitFeatures[0]), Catalog.ZenrovioOpenMarket));

            using (var builder = new TatraInstrumentFeatureBuilder<TeslaInstrument>(tesla, "Koala"))
            {
                tesla.FeatureBuilder = builder;
                Assert.False(tesla.SupportsAutoAcclimatizationFeature());
                Assert.Null(tesla.GetFeature<IAutoAcclimatizationFeature>());
            }
        }
    }
}
