using Xunit;
using Zenrovio.Tests.Common;

namespace Zenrovio.Inspire.Framework.UnhandledExceptions.Tests
{
    // The views are read as data (WPF does not run under Mono) against the view models that the code pairs them with.
    public class ViewBindingTests
    {
        [Fact]
        public void ViewsBindTheirViewModels()
        {
            var problems = new XamlViewChecks("Zenrovio.Inspire.Framework.UnhandledExceptions", "Zenrovio.Inspire.Framework.UnhandledExceptions")
                .PairByName()
                .Problems();
            Assert.True(problems.Count == 0, string.Join("\n", problems));
        }
    }
}
