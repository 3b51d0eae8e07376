using System.IO;
using System.Linq;
using Moq;
using Xunit;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Feature.SoundPoint.Interfaces;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Feature;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Public;

namespace Zenrovio.Hia.Audiology.Features.Tests
{
    // The features are composed as the program composes them: 162's feature builder over a Tatra instrument,
    // with the feature assemblies and the Tatra provider assemblies in the configuration folder. The providers
    // that drive the tinnitus, tinnitus user control and ear-to-ear features read a built instrument (its
    // tapers, adjustments and memories), which the instrument factory makes only from the product data that
    // the program does not ship; so only SoundPoint, whose provider reads the definition, is composed here.
    public class SoundPointFeatureTests
    {
        private sealed class Tatra : TatraInstrument
        {
            public Tatra(AudiologyInstrumentDefinition definition) : base(definition) { }
        }

        private sealed class Definition : AudiologyInstrumentDefinition
        {
            private readonly AudiologyFeature[] _features;

            public Definition(params AudiologyFeature[] features) : base(
                new AudiologyInstrumentConfig(ProductFamily.Opal16Instrument, Style.RIC312, new Matrix("118/52"), 0, 0, FitDepth.Aperture, 0),
                new Mock<IFirmwareConfiguration>().Object, new CircuitDefinition(new CircuitFeatures[0]), Catalog.ZenrovioOpenMarket)
            {
                _features = features;
            }

            public override bool SupportsAudiologyFeature(AudiologyFeature feature) => _features.Contains(feature);
        }

        static SoundPointFeatureTests()
        {
            // Under Mono the configuration folder is taken relative to the current folder.
            Directory.SetCurrentDirectory("/");
        }

        [Fact]
        public void SoundPointIsSupportedButHandedOutOnlyOnceTheViewHasAddedItsServices()
        {
            var tatra = new Tatra(new Definition(AudiologyFeature.SoundPoint));
            using (var builder = new TatraInstrumentFeatureBuilder<TatraInstrument>(tatra, null))
            {
                tatra.FeatureBuilder = builder;

                Assert.True(builder.IsFeatureSupported<ISoundPointFeature>());
                Assert.Null(tatra.GetFeature<ISoundPointFeature>());
            }
        }
    }
}
