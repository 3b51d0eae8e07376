using System.IO;
using Moq;
using Xunit;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Feature.AutoAcclimatization.Interfaces;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Feature;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.FeatureSupport;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Public;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Tests
{
    // The feature builder composes the provider assemblies that sit in the configuration folder: here the
    // Tatra providers (114) and the Jaguar auto acclimatization provider (202, on 203's base), with the
    // auto acclimatization feature (140). Composing that provider needs a built instrument (its model's
    // frequency set and memories), which the instrument factory makes only from the product data, so only
    // the case where the builder withholds it is tested here.
    public class TatraFeatureGatewayTests
    {
        private sealed class Tatra : TatraInstrument
        {
            public Tatra(AudiologyInstrumentDefinition definition) : base(definition) { }
        }

        static TatraFeatureGatewayTests()
        {
            // Under Mono the configuration folder is taken relative to the current folder.
            Directory.SetCurrentDirectory("/");
        }

        [Fact]
        public void TatraAutoAcclimatizationProviderIsWithheldFromAnInstrumentWithoutTheFeature()
        {
            var definition = new AudiologyInstrumentDefinition(
                new AudiologyInstrumentConfig(ProductFamily.Opal16Instrument, Style.RIC312, new Matrix("118/52"), 0, 0, FitDepth.SecondBend, 0),
                new Mock<IFirmwareConfiguration>().Object, new CircuitDefinition(new CircuitFeatures[0]), Catalog.ZenrovioOpenMarket);
            var tatra = new Tatra(definition);
            Assert.False(definition.SupportsAudiologyFeature(AudiologyFeature.AutoAcclimatization));

            using (var builder = new TatraInstrumentFeatureBuilder<TatraInstrument>(tatra, null))
            {
                tatra.FeatureBuilder = builder;
                Assert.False(tatra.SupportsAutoAcclimatizationFeature());
                Assert.Null(tatra.GetFeature<IAutoAcclimatizationFeature>());
            }
        }
    }
}
