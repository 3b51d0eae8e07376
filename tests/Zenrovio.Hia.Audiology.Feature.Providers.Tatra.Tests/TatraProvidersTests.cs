using System;
using System.ComponentModel.Composition;
using System.IO;
using Moq;
using Xunit;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.FeatureNotification;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Feature;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Public;
using Zenrovio.Hia.Audiology.InternalProviders;

namespace Zenrovio.Hia.Audiology.Feature.Providers.Tatra.Tests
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

    public class TatraProvidersTests : IDisposable
    {
        private sealed class Tatra : TatraInstrument
        {
            public Tatra(AudiologyInstrumentDefinition definition) : base(definition) { }
        }

        private sealed class Definition : AudiologyInstrumentDefinition
        {
            private readonly bool _dualCompression;

            public Definition(bool dualCompression, params CircuitFeatures[] circuit) : base(
                new AudiologyInstrumentConfig(ProductFamily.Opal16Instrument, Style.RIC312, new Matrix("118/52"), 0, 0, FitDepth.SecondBend, 0),
                new Mock<IFirmwareConfiguration>().Object, new CircuitDefinition(circuit), Catalog.ZenrovioOpenMarket)
            {
                _dualCompression = dualCompression;
            }

            public override bool SupportsAudiologyFeature(AudiologyFeature feature) =>
                feature == AudiologyFeature.DualCompressionRatios ? _dualCompression : base.SupportsAudiologyFeature(feature);
        }

        private readonly Tatra _tatra;

        static TatraProvidersTests()
        {
            // Under Mono the configuration folder is taken relative to the current folder.
            Directory.SetCurrentDirectory("/");
            File.Copy(typeof(ProviderFactoryProbe).Assembly.Location,
                Path.Combine(SDKAppSettings.ConfigPath, "Zenrovio.Hia.Audiology.Feature.Providers.TatraProbe.dll"), true);
        }

        public TatraProvidersTests() : this(new Definition(true, CircuitFeatures.Switched)) { }

        private TatraProvidersTests(Definition definition)
        {
            _tatra = new Tatra(definition);
            _tatra.FeatureBuilder = new TatraInstrumentFeatureBuilder<TatraInstrument>(_tatra, null);
        }

        public void Dispose() => _tatra.FeatureBuilder.Dispose();

        private T Provider<T>() where T : IAudiologyProvider =>
            ((ProviderFactoryProbe)_tatra.GetFeatureNotificationCenter<IProbeNotification>()).Factory.GetAudiologyProvider<T>();

        [Fact]
        public void TatraInstrumentGetsTheTatraNotificationCentersAndProvidersFromTheProviderAssembly()
        {
            Assert.Equal("TatraBestFitRuleToBeRunInstrumentWideNotificationCenter",
                _tatra.GetFeatureNotificationCenter<IBestFitRuleToBeRunInstrumentWideNotification>().GetType().Name);
            Assert.Equal("TatraMemoryEnvironmentProvider", Provider<IMemoryEnvironmentProvider>().GetType().Name);
            Assert.Equal(SDKAppSettings.ConfigPath, Provider<ISystemEnvironmentVariableProvider>().ConfigPath);
        }

        [Fact]
        public void HardwareAndDualCompressionAnswersFollowTheInstrumentDefinition()
        {
            Assert.True(Provider<IHearingAidHardwareProvider>().IsSwitched);
            Assert.True(Provider<IDualCompressionStateProvider>().IsDualCompressionAvailable(0));

            using (var plain = new TatraProvidersTests(new Definition(false)))
            {
                Assert.False(plain.Provider<IHearingAidHardwareProvider>().IsSwitched);
                Assert.False(plain.Provider<IDualCompressionStateProvider>().IsDualCompressionAvailable(0));
            }
        }

        [Fact]
        public void MemoryEnvironmentIdsAreClassedAsTelephoneOrDisabled()
        {
            var environments = Provider<IMemoryEnvironmentProvider>();

            Assert.True(environments.IsMemoryEnvironmentIDTelephone((int)MemoryEnvironment.Telephone));
            Assert.False(environments.IsMemoryEnvironmentIDTelephone((int)MemoryEnvironment.Music));
            Assert.True(environments.IsMemoryEnvironmentIDDisabled((int)MemoryEnvironment.Disabled));
            Assert.False(environments.IsMemoryEnvironmentIDDisabled((int)MemoryEnvironment.Normal));
        }
    }
}
