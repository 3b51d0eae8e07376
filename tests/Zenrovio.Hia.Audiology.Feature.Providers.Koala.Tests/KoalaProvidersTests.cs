using System;
using System.IO;
using Moq;
using Xunit;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Feature.Diagnostics;
using Zenrovio.Hia.Audiology.Feature.Providers.Tatra.Tinnitus;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Diagnostics;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Feature;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100;

namespace Zenrovio.Hia.Audiology.Feature.Providers.Koala.Tests
{
    // As the Koala family builders (217) create it, the feature builder loads Koala's provider assembly (013) by
    // name, and the instrument hands its tinnitus provider out as the tinnitus diagnostics.
    public class KoalaProvidersTests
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

        static KoalaProvidersTests()
        {
            // Under Mono the configuration folder is taken relative to the current folder.
            Directory.SetCurrentDirectory("/");
        }

        private static Tesla Koala(params AudiologyFeature[] features)
        {
            var tesla = new Tesla(new Definition(features));
            tesla.FeatureBuilder = new TatraInstrumentFeatureBuilder<TeslaInstrument>(tesla, "Koala");
            return tesla;
        }

        [Fact]
        public void KoalaTinnitusProviderIsWithheldFromAnInstrumentWithoutTinnitus()
        {
            var tesla = Koala();
            using (tesla.FeatureBuilder)
            {
                Assert.Null(tesla.GetDiagnostics<ITinnitusDiagnostics>());
            }
        }

        // The frequency sets that the Koala builders give their instruments: 10 kHz (flagship, high end, mid level)
        // and 10 kHz firmware in an 8 kHz product (entry level, low end).
        [Theory]
        [InlineData(typeof(TenkHzBandwidthFrequencySetProvider), new[] { 3, 3, 10 })]
        [InlineData(typeof(TenkHzFirmwareEightkHzProductBandwidthFrequencySetProvider), new[] { 3, 3, 7 })]
        public void KoalaChannelGroupsAddUpToTheTinnitusBandsOfItsFrequencySet(Type frequencySet, int[] channelsPerGroup)
        {
            var tesla = Koala(AudiologyFeature.Tinnitus);
            tesla.Model.FrequencySetProvider = (IFrequencySetProvider)Activator.CreateInstance(frequencySet);
            using (tesla.FeatureBuilder)
            {
                var provider = Assert.IsAssignableFrom<TinnitusFeatureProviderBase<TeslaInstrument>>(tesla.GetDiagnostics<ITinnitusDiagnostics>());
                Assert.Equal("KoalaTinnitusFeatureProvider", provider.GetType().Name);
                Assert.Equal(channelsPerGroup, provider.ChannelsPerGroup);
            }
        }
    }
}
