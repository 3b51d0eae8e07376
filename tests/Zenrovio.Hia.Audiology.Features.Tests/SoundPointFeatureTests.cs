using System.Collections.ObjectModel;
using System.Threading;
using Moq;
using Xunit;
using Zenrovio.Hia.Audiology.Feature;
using Zenrovio.Hia.Audiology.Feature.SoundPoint.Interfaces;
using Zenrovio.Hia.Audiology.Feature.SoundPoint.Tinnitus.Interfaces;
using Zenrovio.Hia.Audiology.InternalProviders;

namespace Zenrovio.Hia.Audiology.Features.Tests
{
    public class SoundPointFeatureTests
    {
        private const string SoundPoint = "Zenrovio.Hia.Audiology.Feature.SoundPoint.Implementation";
        private const string TinnitusSoundPoint = "Zenrovio.Hia.Audiology.Feature.SoundPoint.Tinnitus.Implementation";

        private static Mock<T> Provider<T>(bool supported = true, bool services = true) where T : class, ISoundPointProvider
        {
            var provider = new Mock<T>();
            provider.Setup(p => p.DoesProductFamilySupportSoundPoint).Returns(supported);
            provider.Setup(p => p.HasAllNeededExternalServices).Returns(services);
            return provider;
        }

        [Fact]
        public void SoundPointFeatureIsCreatedOnDemandAndDrivesItsProvider()
        {
            var provider = Provider<ISoundPointCompressionProvider>();
            var targets = new ObservableCollection<ISoundPointGainTargetView>();
            provider.Setup(p => p.GetProvider<ISoundPointGainTargetProvider>().GainTargets).Returns(targets);
            var feature = new Features(new Providers().Add(provider.Object), SoundPoint).GetFeature<ISoundPointFeature>();

            feature.DoInterpolation(0.25, 0.75);
            provider.Verify(p => p.DoInterpolation(0.25, 0.75));
            Assert.Same(targets, feature.GainTargets);
        }

        [Theory]
        [InlineData(false, true)]
        [InlineData(true, false)]
        public void FeatureIsOnlyHandedOutWhenSupportedAndUsable(bool supported, bool services)
        {
            var providers = new Providers().Add(Provider<ISoundPointCompressionProvider>(supported, services).Object);
            Assert.Null(new Features(providers, SoundPoint).GetFeature<ISoundPointFeature>());
            Assert.Null(new Features(new Providers(), SoundPoint).GetFeature<ISoundPointFeature>());
        }

        [Fact]
        public void MobileFeatureIsDiscoveredAndUsesTheMobileProvider()
        {
            var provider = Provider<ISoundPointMobileCompressionProvider>();
            var saved = new Mock<IRetrievedMatrices>().Object;
            var providers = new Providers().Add<ISoundPointCompressionProvider>(provider.Object).Add(provider.Object);
            var feature = new Features(providers, SoundPoint).GetFeature<ISoundPointMobileFeature>();

            feature.InitializeInterpolator();
            feature.InitializeInterpolator(saved);
            feature.InitializeInterpolator(CancellationToken.None, null);
            provider.Verify(p => p.Initialize());
            provider.Verify(p => p.Initialize(saved));
            provider.Verify(p => p.Initialize(CancellationToken.None, null));
        }

        [Fact]
        public void TinnitusSoundPointFeatureUsesTheTinnitusProvider()
        {
            var provider = Provider<ISoundPointTinnitusProvider>();
            var tracked = new ObservableCollection<ISoundPointParameterView>();
            provider.Setup(p => p.GetProvider<ISoundPointParameterTracker>().TrackedParameters).Returns(tracked);
            provider.Setup(p => p.IsMemoryAllowedForSoundPoint(2)).Returns(true);
            var feature = new Features(new Providers().Add(provider.Object), TinnitusSoundPoint).GetFeature<ISoundPointTinnitusFeature>();

            Assert.Same(tracked, feature.TrackedParameters);
            Assert.True(feature.IsMemoryAllowedForSoundPoint(2));
            Assert.False(feature.IsMemoryAllowedForSoundPoint(1));
        }

        [Fact]
        public void TinnitusSoundPointIsNotUsableWithoutExternalServices()
        {
            var providers = new Providers().Add(Provider<ISoundPointTinnitusProvider>(services: false).Object);
            Assert.Null(new Features(providers, TinnitusSoundPoint).GetFeature<ISoundPointTinnitusFeature>());
        }
    }
}
