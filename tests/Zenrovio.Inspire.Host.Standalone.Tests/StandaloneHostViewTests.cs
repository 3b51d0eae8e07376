using Xunit;
using Zenrovio.Tests.Common;

namespace Zenrovio.Inspire.Host.Standalone.Tests
{
    /// <summary>
    /// Zenrovio.Inspire.Host.Standalone's views, read as data (WPF does not run under Mono): the developer-build dialog with the view model that
    /// the host's menu gives it; the artificial data windows have no view model and hold what their code uses.
    /// </summary>
    public class StandaloneHostViewTests
    {
        [Fact]
        public void EachViewBindsItsViewModelAndHoldsWhatTheCodeLooksUp()
        {
            var problems = new XamlViewChecks("Zenrovio.Inspire.Host.Standalone", "Zenrovio.Inspire.Host.Standalone")
                .PairByName()
                .Problems();

            Assert.True(problems.Count == 0, string.Join("\n", problems));
        }
    }
}
