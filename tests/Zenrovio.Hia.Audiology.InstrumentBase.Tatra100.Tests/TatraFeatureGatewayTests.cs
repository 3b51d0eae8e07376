using System;
using System.ComponentModel.Composition;
using System.IO;
using Moq;
using Xunit;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Feature.AutoAcclimatization.Interfaces;
using Zenrovio.Hia.Audiology.Feature.Tinnitus.Interfaces;
using Zenrovio.Hia.Audiology.FeatureNotification;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Instrument.ProviderInterfaces;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Feature;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.FeatureSupport;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Public;
using Zenrovio.Hia.Audiology.InternalProviders;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Tests
{
    /// <summary>
    /// What a Tatra provider assembly exports: the auto acclimatization provider and the best-fit
    /// notification centers. The feature builder finds provider assemblies by file name in the
    /// configuration folder, so the tests place this assembly there under a provider name.
    /// </summary>
    public class TestTatraProviders
    {
        [Export(typeof(IAudiologyInstrumentProvider<TatraInstrument>))]
        public IInstrumentAutoAcclimatizationProvider AutoAcclimatization { get; } =
            Mock.Of<IInstrumentAutoAcclimatizationProvider>(p => p.CurrentAutoAcclimatizationState == AutoAcclimatizationProgressState.InProgress);

        [Export]
        public IFeatureNotificationCenter<IBestFitRuleToBeRunInstrumentWideNotification> ToBeRun { get; } = new FeatureNotificationCenter<IBestFitRuleToBeRunInstrumentWideNotification>();

        [Export]
        public IFeatureNotificationCenter<IBestFitRuleHasBeenRunInstrumentWideNotification> HasBeenRun { get; } = new FeatureNotificationCenter<IBestFitRuleHasBeenRunInstrumentWideNotification>();
    }

    public class TatraFeatureGatewayTests : IDisposable
    {
        private sealed class Tatra : TatraInstrument
        {
            public Tatra(AudiologyInstrumentDefinition definition) : base(definition) { }
        }

        /// <summary>Answers auto acclimatization support as told, the rest as the product data does.</summary>
        private sealed class Definition : AudiologyInstrumentDefinition
        {
            private readonly bool _autoAcclimatization;

            public Definition(bool autoAcclimatization) : base(
                new AudiologyInstrumentConfig(ProductFamily.Opal16Instrument, Style.RIC312, new Matrix("118/52"), 0, 0, FitDepth.SecondBend, 0),
                new Mock<IFirmwareConfiguration>().Object, new CircuitDefinition(new CircuitFeatures[0]), Catalog.ZenrovioOpenMarket)
            {
                _autoAcclimatization = autoAcclimatization;
            }

            public override bool SupportsAudiologyFeature(AudiologyFeature feature) =>
                feature == AudiologyFeature.AutoAcclimatization ? _autoAcclimatization : base.SupportsAudiologyFeature(feature);
        }

        private readonly Tatra _tatra;

        static TatraFeatureGatewayTests()
        {
            // Under Mono the configuration folder is taken relative to the current folder.
            Directory.SetCurrentDirectory("/");
            string providers = Path.Combine(SDKAppSettings.ConfigPath, "Zenrovio.Hia.Audiology.Feature.Providers.TatraTests.dll");
            File.Copy(typeof(TestTatraProviders).Assembly.Location, providers, true);
        }

        public TatraFeatureGatewayTests() : this(true) { }

        private TatraFeatureGatewayTests(bool supportsAutoAcclimatization)
        {
            _tatra = new Tatra(new Definition(supportsAutoAcclimatization));
            _tatra.FeatureBuilder = new TatraInstrumentFeatureBuilder<TatraInstrument>(_tatra, null);
        }

        public void Dispose() => _tatra.FeatureBuilder.Dispose();

        [Fact]
        public void TatraInstrumentHandsOutTheFeatureItsBuilderComposesAndOtherInstrumentsGetNone()
        {
            var feature = _tatra.GetFeature<IAutoAcclimatizationFeature>();

            Assert.NotNull(feature);
            Assert.Equal(AutoAcclimatizationProgressState.InProgress, feature.CurrentAutoAcclimatizationState);
            Assert.True(_tatra.SupportsAutoAcclimatizationFeature());
            Assert.NotNull(_tatra.GetFeatureNotificationCenter<IBestFitRuleToBeRunInstrumentWideNotification>());
            // No tinnitus feature is composed, so none is handed out and none is reported supported.
            Assert.Null(_tatra.GetFeature<ITinnitusFeature>());
            Assert.False(_tatra.SupportsTinnitusFeature());
            Assert.False(_tatra.IsTinnitusEnabledAndMicrophoneOff(0));

            var other = new Mock<IAudiologyInstrument>().Object;
            Assert.Null(other.GetFeature<IAutoAcclimatizationFeature>());
            Assert.False(other.SupportsAutoAcclimatizationFeature());
            Assert.Null(other.GetFeatureNotificationCenter<IBestFitRuleToBeRunInstrumentWideNotification>());
        }

        [Fact]
        public void TatraAutoAcclimatizationProviderIsWithheldFromAnInstrumentWithoutTheFeature()
        {
            using (var without = new TatraFeatureGatewayTests(false))
            {
                Assert.False(without._tatra.SupportsAutoAcclimatizationFeature());
                Assert.Null(without._tatra.GetFeature<IAutoAcclimatizationFeature>());
            }
        }
    }
}
