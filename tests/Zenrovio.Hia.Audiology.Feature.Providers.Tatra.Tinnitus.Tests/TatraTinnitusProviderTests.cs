using System;
using System.ComponentModel.Composition;
using System.IO;
using Moq;
using Xunit;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Feature.EventBus;
using Zenrovio.Hia.Audiology.Feature.Providers.Tatra.Tinnitus;
using Zenrovio.Hia.Audiology.FeatureNotification;
using Zenrovio.Hia.Audiology.Instrument.ProviderInterfaces;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Feature;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Public;
using Zenrovio.Hia.Audiology.InternalProviders;

namespace Zenrovio.Hia.Audiology.Feature.Providers.Tatra.Tinnitus.Tests
{
    public interface ITinnitusProbeNotification : INotification { }

    /// <summary>
    /// Composed beside the providers so the test holds the provider factory the builder hands to features.
    /// </summary>
    [Export(typeof(IFeatureNotificationCenter<ITinnitusProbeNotification>))]
    public class TinnitusProviderFactoryProbe : FeatureNotificationCenter<ITinnitusProbeNotification>
    {
        [ImportingConstructor]
        public TinnitusProviderFactoryProbe(IAudiologyProviderFactory factory) { Factory = factory; }

        public IAudiologyProviderFactory Factory { get; }
    }

    /// <summary>
    /// A Tatra family's tinnitus provider as the product's family providers declare one: the part's
    /// base, exported for Tatra instruments and composed only where the tinnitus support token is.
    /// </summary>
    [Export(typeof(IAudiologyInstrumentProvider<TatraInstrument>))]
    public class TatraFamilyTinnitusProvider : TinnitusFeatureProviderBase<TatraInstrument>, IAudiologyInstrumentProvider<TatraInstrument>
    {
        [ImportingConstructor]
        public TatraFamilyTinnitusProvider(TatraInstrument instrument,
            IFeatureEventBusBroadcaster<TinnitusMuteMicEnabledStateChanged> muteMic,
            IFeatureEventBusBroadcaster<TinnitusStateChange> state,
            IFeatureEventBusBroadcaster<FluctuationStateChange> fluctuation,
            IFeatureEventBusBroadcaster<TinnitusStimulusShapeStateChange> shape,
            TinnitusFeatureSupportToken token)
            : base(instrument, muteMic, state, fluctuation, shape) { }
    }

    public class TatraTinnitusProviderTests : IDisposable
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

            public override bool SupportsAudiologyFeature(AudiologyFeature feature) => Array.IndexOf(_features, feature) >= 0;
        }

        private readonly Tatra _tatra;

        static TatraTinnitusProviderTests()
        {
            // Under Mono the configuration folder is taken relative to the current folder.
            Directory.SetCurrentDirectory("/");
            File.Copy(typeof(TatraFamilyTinnitusProvider).Assembly.Location,
                Path.Combine(SDKAppSettings.ConfigPath, "Zenrovio.Hia.Audiology.Feature.Providers.TatraTinnitusProbe.dll"), true);
        }

        public TatraTinnitusProviderTests() : this(new Definition(AudiologyFeature.Tinnitus)) { }

        private TatraTinnitusProviderTests(Definition definition)
        {
            _tatra = new Tatra(definition);
            _tatra.FeatureBuilder = new TatraInstrumentFeatureBuilder<TatraInstrument>(_tatra, null);
        }

        public void Dispose() => _tatra.FeatureBuilder.Dispose();

        private IInstrumentTinnitusProvider TinnitusProvider() =>
            ((TinnitusProviderFactoryProbe)_tatra.GetFeatureNotificationCenter<ITinnitusProbeNotification>())
                .Factory.GetAudiologyProvider<IInstrumentTinnitusProvider>();

        [Fact]
        public void TatraInstrumentWithTinnitusGetsTheTatraTinnitusProviderAndOneWithoutGetsNone()
        {
            Assert.IsType<TatraFamilyTinnitusProvider>(TinnitusProvider());

            using (var plain = new TatraTinnitusProviderTests(new Definition()))
            {
                Assert.Null(plain.TinnitusProvider());
            }
        }

        [Fact]
        public void StimulusShapeIsSupportedOnlyWithTheAudiogramShapedStimulusFeature()
        {
            Assert.False(((TinnitusFeatureProviderBase<TatraInstrument>)TinnitusProvider()).IsTinnitusStimulusShapeSupported);

            using (var shaped = new TatraTinnitusProviderTests(new Definition(AudiologyFeature.Tinnitus, AudiologyFeature.AudiogramShapedTinnitusStimulus)))
            {
                Assert.True(((TinnitusFeatureProviderBase<TatraInstrument>)shaped.TinnitusProvider()).IsTinnitusStimulusShapeSupported);
            }
        }
    }
}
