using System.IO;
using Xunit;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Feature.Diagnostics;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Diagnostics;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Feature;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100;
using Zenrovio.Hia.Engineering.Firmware;

namespace Zenrovio.Hia.Audiology.Feature.Providers.Koala.Tests
{
    // A Koala instrument as the Koala family builders (Zenrovio.Hia.Audiology.Instrument.Koala) make it: a Tesla instrument over the definition of its
    // config and firmware, whose features come from the product feature tables, with the feature builder that loads
    // Koala's provider assembly (Zenrovio.Hia.Audiology.Feature.Providers.Koala) by name. The builders' frequency set is placed only when the factory builds a
    // whole instrument, which needs the product data and firmware definitions that the program does not ship.
    public class KoalaProvidersTests
    {
        static KoalaProvidersTests()
        {
            // Under Mono the configuration folder is taken relative to the current folder.
            Directory.SetCurrentDirectory("/");
        }

        [Fact]
        public void KoalaInstrumentHandsOutItsTinnitusProviderAsTheTinnitusDiagnostics()
        {
            var tesla = new TeslaInstrument(new AudiologyInstrumentDefinition(
                new AudiologyInstrumentConfig(ProductFamily.KoalaFlagship, Style.RIC312, new Matrix("118/52"), 0, 0, FitDepth.SecondBend, 0),
                new HiaFirmwareConfiguration(new FirmwareConfig(1, 1, 8, 1)), new CircuitDefinition(new CircuitFeatures[0]), Catalog.ZenrovioOpenMarket));
            Assert.Null(tesla.GetDiagnostics<ITinnitusDiagnostics>());

            using (var builder = new TatraInstrumentFeatureBuilder<TeslaInstrument>(tesla, "Koala"))
            {
                tesla.FeatureBuilder = builder;
                Assert.Equal("KoalaTinnitusFeatureProvider", tesla.GetDiagnostics<ITinnitusDiagnostics>().GetType().Name);
            }
        }
    }
}
