using System;
using System.IO;
using Moq;
using Xunit;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Feature.Diagnostics;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Diagnostics;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Feature;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100;

namespace Zenrovio.Hia.Audiology.Feature.Providers.Tatra.Tinnitus.Tests
{
    // The tinnitus provider base (211) is reached through the family provider that the program derives from it:
    // Koala's (013), which the feature builder loads by name as the Koala family builders (217) create it, and
    // which the instrument hands out as its tinnitus diagnostics. Whether it is withheld from an instrument
    // without tinnitus is tested with Koala's providers (tests/Zenrovio.Hia.Audiology.Feature.Providers.Koala.Tests).
    public class TatraTinnitusProviderTests
    {
        private sealed class Tesla : TeslaInstrument
        {
            public Tesla(AudiologyInstrumentDefinition definition) : base(definition) { }
        }

        private sealed class Definition : AudiologyInstrumentDefinition
        {
            private readonly AudiologyFeature[] _features;

            public Definition(params AudiologyFeature[] features) : base(
                new AudiologyInstrumentConfig(ProductFamily.KoalaFlagship, Style.RIC312, new Matrix("118/52"), 0, 0, FitDepth.SecondBend, 0),
                new Mock<IFirmwareConfiguration>().Object, new CircuitDefinition(new CircuitFeatures[0]), Catalog.ZenrovioOpenMarket)
            {
                _features = features;
            }

            public override bool SupportsAudiologyFeature(AudiologyFeature feature) => Array.IndexOf(_features, feature) >= 0;
        }

        static TatraTinnitusProviderTests()
        {
            // Under Mono the configuration folder is taken relative to the current folder.
            Directory.SetCurrentDirectory("/");
        }

        private static bool StimulusShapeSupported(params AudiologyFeature[] features)
        {
            var tesla = new Tesla(new Definition(features));
            using (var builder = new TatraInstrumentFeatureBuilder<TeslaInstrument>(tesla, "Koala"))
            {
                tesla.FeatureBuilder = builder;
                return ((TinnitusFeatureProviderBase<TeslaInstrument>)tesla.GetDiagnostics<ITinnitusDiagnostics>()).IsTinnitusStimulusShapeSupported;
            }
        }

        [Fact]
        public void StimulusShapeIsSupportedOnlyWithTheAudiogramShapedStimulusFeature()
        {
            Assert.False(StimulusShapeSupported(AudiologyFeature.Tinnitus));
            Assert.True(StimulusShapeSupported(AudiologyFeature.Tinnitus, AudiologyFeature.AudiogramShapedTinnitusStimulus));
        }
    }
}
