using System.IO;
using Xunit;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.FeatureNotification;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Feature;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Public;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100;
using Zenrovio.Hia.Engineering.Firmware;

namespace Zenrovio.Hia.Audiology.Feature.Providers.Tatra.Tests
{
    // Zenrovio.Hia.Audiology.InstrumentBase.Tatra100's feature builder composes the Tatra provider assembly (Zenrovio.Hia.Audiology.Feature.Providers.Tatra) that sits in the configuration folder, for
    // every family's instrument (here a Koala instrument, as the Koala builders make it). The program reaches Zenrovio.Hia.Audiology.Feature.Providers.Tatra's
    // providers only through the features and providers that ask for them (tinnitus, SoundPoint), which read a built
    // instrument or the view's services; the instrument factory builds an instrument only from the product data that
    // the program does not ship. So only the notification centers, which the builder hands out itself, are tested here.
    public class TatraProvidersTests
    {
        static TatraProvidersTests()
        {
            // Under Mono the configuration folder is taken relative to the current folder.
            Directory.SetCurrentDirectory("/");
        }

        [Fact]
        public void TatraInstrumentGetsTheTatraNotificationCentersFromTheProviderAssembly()
        {
            var tesla = new TeslaInstrument(new AudiologyInstrumentDefinition(
                new AudiologyInstrumentConfig(ProductFamily.KoalaFlagship, Style.RIC312, new Matrix("118/52"), 0, 0, FitDepth.SecondBend, 0),
                new HiaFirmwareConfiguration(new FirmwareConfig(1, 1, 8, 1)), new CircuitDefinition(new CircuitFeatures[0]), Catalog.ZenrovioOpenMarket));
            Assert.Null(tesla.GetFeatureNotificationCenter<IBestFitRuleToBeRunInstrumentWideNotification>());

            using (var builder = new TatraInstrumentFeatureBuilder<TeslaInstrument>(tesla, "Koala"))
            {
                tesla.FeatureBuilder = builder;
                Assert.Equal("TatraBestFitRuleToBeRunInstrumentWideNotificationCenter",
                    tesla.GetFeatureNotificationCenter<IBestFitRuleToBeRunInstrumentWideNotification>().GetType().Name);
            }
        }
    }
}
