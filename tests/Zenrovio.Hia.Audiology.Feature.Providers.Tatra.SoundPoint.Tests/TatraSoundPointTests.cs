using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using Moq;
using Xunit;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.FeatureNotification;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Feature;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Public;
using Zenrovio.Hia.Audiology.InternalProviders;
using Zenrovio.Hia.Engineering.Firmware;

namespace Zenrovio.Hia.Audiology.Feature.Providers.Tatra.SoundPoint.Tests
{
    public interface IProbeNotification : INotification { }

    /// <summary>
    /// Composed beside the providers so the test holds the provider factory the builder hands to features.
    /// </summary>
    [Export(typeof(IFeatureNotificationCenter<IProbeNotification>))]
    public class ProviderFactoryProbe : FeatureNotificationCenter<IProbeNotification>
    {
        [ImportingConstructor]
        public ProviderFactoryProbe(IAudiologyProviderFactory factory) { Factory = factory; }

        public IAudiologyProviderFactory Factory { get; }
    }

    public class TatraSoundPointTests
    {
        private sealed class Tatra : TatraInstrument
        {
            public Tatra(AudiologyInstrumentDefinition definition) : base(definition) { }
        }

        private sealed class Definition : AudiologyInstrumentDefinition
        {
            private readonly AudiologyFeature[] _features;

            public Definition(params AudiologyFeature[] features) : base(
                new AudiologyInstrumentConfig(ProductFamily.Opal16Instrument, Style.RIC312, new Matrix("118/52"), 0, 0, FitDepth.SecondBend, 0),
                new Mock<IFirmwareConfiguration>().Object, new CircuitDefinition(new CircuitFeatures[0]), Catalog.ZenrovioOpenMarket)
            {
                _features = features;
            }

            public override bool SupportsAudiologyFeature(AudiologyFeature feature) => _features.Contains(feature);
        }

        private sealed class Controller : TatraSoundPointFeatureController
        {
            public List<ParameterState> Sets(bool savedParametersOnly) => GetFeatureParameterSets(savedParametersOnly).ToList();
        }

        static TatraSoundPointTests()
        {
            // Under Mono the configuration folder is taken relative to the current folder.
            Directory.SetCurrentDirectory("/");
            File.Copy(typeof(ProviderFactoryProbe).Assembly.Location,
                Path.Combine(SDKAppSettings.ConfigPath, "Zenrovio.Hia.Audiology.Feature.Providers.TatraSoundPointProbe.dll"), true);
        }

        [Fact]
        public void TatraInstrumentWithSoundPointGetsTheTatraSoundPointProvider()
        {
            var tatra = new Tatra(new Definition(AudiologyFeature.SoundPoint));
            using (var builder = new TatraInstrumentFeatureBuilder<TatraInstrument>(tatra, null))
            {
                tatra.FeatureBuilder = builder;
                var factory = ((ProviderFactoryProbe)tatra.GetFeatureNotificationCenter<IProbeNotification>()).Factory;
                var provider = factory.GetAudiologyProvider<ISoundPointCompressionProvider>();

                Assert.Equal("TatraSoundPointCompressionProvider", provider.GetType().Name);
                Assert.True(provider.DoesProductFamilySupportSoundPoint);
                Assert.Equal(16, provider.MaxChannels);
                // The view has not added its variable providers yet.
                Assert.False(provider.HasAllNeededExternalServices);
            }
        }

        [Fact]
        public void AdaptiveExpansionValuesAreLeftOutWhenOnlySavedParametersAreWantedOrUnsupported()
        {
            var controller = new Controller();
            controller.Init(new Tatra(new Definition(AudiologyFeature.AdaptiveExpansionThresholds)), 0, false);
            // Saved-only requests never reach the fitting's adaptive state.
            Assert.Empty(controller.Sets(savedParametersOnly: true));

            controller.Init(new Tatra(new Definition()), 0, false);
            Assert.Empty(controller.Sets(savedParametersOnly: false));
        }
    }
}
