using System.IO;
using Moq;
using Xunit;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.FeatureNotification;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Feature;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Public;

namespace Zenrovio.Hia.Audiology.Feature.Providers.Tatra.Tests
{
    // 162's feature builder composes the Tatra provider assembly (114) that sits in the configuration folder. The
    // program reaches 114's providers only through the features and providers that ask for them (tinnitus,
    // SoundPoint), which read a built instrument or the view's services; the instrument factory builds an
    // instrument only from the product data that the program does not ship. So only the notification centers,
    // which the builder hands out itself, are tested here.
    public class TatraProvidersTests
    {
        private sealed class Tatra : TatraInstrument
        {
            public Tatra(AudiologyInstrumentDefinition definition) : base(definition) { }
        }

        static TatraProvidersTests()
        {
            // Under Mono the configuration folder is taken relative to the current folder.
            Directory.SetCurrentDirectory("/");
        }

        [Fact]
        public void TatraInstrumentGetsTheTatraNotificationCentersFromTheProviderAssembly()
        {
            var tatra = new Tatra(new AudiologyInstrumentDefinition(
                new AudiologyInstrumentConfig(ProductFamily.Opal16Instrument, Style.RIC312, new Matrix("118/52"), 0, 0, FitDepth.SecondBend, 0),
                new Mock<IFirmwareConfiguration>().Object, new CircuitDefinition(new CircuitFeatures[0]), Catalog.ZenrovioOpenMarket));
            Assert.Null(tatra.GetFeatureNotificationCenter<IBestFitRuleToBeRunInstrumentWideNotification>());

            using (var builder = new TatraInstrumentFeatureBuilder<TatraInstrument>(tatra, null))
            {
                tatra.FeatureBuilder = builder;
                Assert.Equal("TatraBestFitRuleToBeRunInstrumentWideNotificationCenter",
                    tatra.GetFeatureNotificationCenter<IBestFitRuleToBeRunInstrumentWideNotification>().GetType().Name);
            }
        }
    }
}
