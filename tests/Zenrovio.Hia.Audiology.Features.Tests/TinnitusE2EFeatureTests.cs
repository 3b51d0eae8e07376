using System;
using Moq;
using Xunit;
using Zenrovio.Hia.Audiology.Feature.TinnitusE2E.Interfaces;
using Zenrovio.Hia.Audiology.InternalProviders;

namespace Zenrovio.Hia.Audiology.Features.Tests
{
    public class TinnitusE2EFeatureTests
    {
        private const string Assembly = "Zenrovio.Hia.Audiology.Feature.TinnitusE2E.Implementation";

        [Fact]
        public void LongRunningFeatureFollowsTheUserControlAndReportsE2EChanges()
        {
            var e2e = new Mock<ITinnitusE2EFeatureProvider>();
            e2e.SetupProperty(p => p.IsUserControlSetToAnyTinnitus);
            e2e.Setup(p => p.IsE2ETinnitusControlSet).Returns(true);
            var userControl = new Mock<IUserControlTinnitusProvider>();
            userControl.Setup(p => p.IsUserControlSetToAnyTinnitus).Returns(true);
            var features = new Features(new Providers().Add(e2e.Object).Add(userControl.Object), Assembly);

            features.ComposeLongRunningFeatures();
            Assert.True(e2e.Object.IsUserControlSetToAnyTinnitus);

            userControl.Setup(p => p.IsUserControlSetToAnyTinnitus).Returns(false);
            userControl.Raise(p => p.GestureAdjustmentPositionSet += null, EventArgs.Empty);
            Assert.False(e2e.Object.IsUserControlSetToAnyTinnitus);

            var feature = features.GetFeature<ITinnitusE2EFeature>();
            var controller = feature.GetE2EController();
            Assert.Same(controller, feature.GetE2EController());
            Assert.True(controller.IsE2EStimulusLevelControlOn);
        }

        [Fact]
        public void WithoutAnE2EProviderTheFeatureIsNotSupported()
        {
            var features = new Features(new Providers(), Assembly);
            features.ComposeLongRunningFeatures();
            Assert.Null(features.GetFeature<ITinnitusE2EFeature>());
        }
    }
}
