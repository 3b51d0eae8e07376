using Xunit;
using Zenrovio.Inspire.FittingViews.WPF.FeedbackCanceller;

namespace Zenrovio.Inspire.FittingViews.WPF.Tests
{
    /// <summary>
    /// Feedback canceller: a memory without a feedback adjustment is shown as a single "off" choice.
    /// </summary>
    public class FeedbackCancellerProxyTests
    {
        [Fact]
        public void AProxyWithoutAFeedbackAdjustmentStaysAtItsOnlyChoice()
        {
            var proxy = new CombinedFeedbackCancellationAdjustmentProxy(null, null, () => string.Empty);

            Assert.Single(proxy.PerformanceStringList);
            Assert.Equal(0, proxy.Position);
            proxy.Position = 0;
            Assert.Equal(0, proxy.Position);
        }
    }
}
