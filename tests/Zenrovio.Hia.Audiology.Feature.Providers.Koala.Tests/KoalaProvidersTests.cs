using System;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using Moq;
using Xunit;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Feature.Providers.Tatra.Tinnitus;
using Zenrovio.Hia.Audiology.FeatureNotification;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Feature;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Public;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100;
using Zenrovio.Hia.Audiology.InternalProviders;

namespace Zenrovio.Hia.Audiology.Feature.Providers.Koala.Tests
{
    public interface IKoalaProbeNotification : INotification { }

    /// <summary>
    /// Composed beside the providers so the test holds the provider factory the builder hands to features.
    /// </summary>
    [Export(typeof(IFeatureNotificationCenter<IKoalaProbeNotification>))]
    public class KoalaProviderFactoryProbe : FeatureNotificationCenter<IKoalaProbeNotification>
    {
        [ImportingConstructor]
        public KoalaProviderFactoryProbe(IAudiologyProviderFactory factory) { Factory = factory; }

        public IAudiologyProviderFactory Factory { get; }
    }

    public class KoalaProvidersTests : IDisposable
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

        private readonly Tesla _tesla;

        static KoalaProvidersTests()
        {
            // Under Mono the configuration folder is taken relative to the current folder.
            Directory.SetCurrentDirectory("/");
            File.Copy(typeof(KoalaProviderFactoryProbe).Assembly.Location,
                Path.Combine(SDKAppSettings.ConfigPath, "Zenrovio.Hia.Audiology.Feature.Providers.TatraKoalaProbe.dll"), true);
        }

        public KoalaProvidersTests() : this(new Definition(AudiologyFeature.Tinnitus)) { }

        private KoalaProvidersTests(Definition definition)
        {
            _tesla = new Tesla(definition);
            // As the Koala family builders (217) create it.
            _tesla.FeatureBuilder = new TatraInstrumentFeatureBuilder<TeslaInstrument>(_tesla, "Koala");
        }

        public void Dispose() => _tesla.FeatureBuilder.Dispose();

        private IInstrumentTinnitusProvider TinnitusProvider() =>
            ((KoalaProviderFactoryProbe)_tesla.GetFeatureNotificationCenter<IKoalaProbeNotification>())
                .Factory.GetAudiologyProvider<IInstrumentTinnitusProvider>();

        private void SetTinnitusBandCount(int count)
        {
            var frequencies = new Mock<IFrequencySetProvider>();
            frequencies.Setup(f => f.TinnitusBands).Returns(Enumerable.Range(0, count).Select(i => new TinnitusBandDefinition(i, 0, 0, 0)).ToList());
            _tesla.Model.FrequencySetProvider = frequencies.Object;
        }

        [Fact]
        public void KoalaTeslaInstrumentWithTinnitusGetsTheKoalaTinnitusProviderAndOneWithoutGetsNone()
        {
            var provider = TinnitusProvider();
            Assert.Equal("KoalaTinnitusFeatureProvider", provider.GetType().Name);
            Assert.IsAssignableFrom<TinnitusFeatureProviderBase<TeslaInstrument>>(provider);

            using (var plain = new KoalaProvidersTests(new Definition()))
            {
                Assert.Null(plain.TinnitusProvider());
            }
        }

        [Fact]
        public void ChannelGroupsAddUpToThirteenOrSixteenBandsAndOtherBandCountsAreRejected()
        {
            var provider = (TinnitusFeatureProviderBase<TeslaInstrument>)TinnitusProvider();

            SetTinnitusBandCount(13);
            Assert.Equal(new[] { 3, 3, 7 }, provider.ChannelsPerGroup);
            SetTinnitusBandCount(16);
            Assert.Equal(new[] { 3, 3, 10 }, provider.ChannelsPerGroup);
            SetTinnitusBandCount(12);
            Assert.Throws<ArgumentException>(() => provider.ChannelsPerGroup);
        }
    }
}
