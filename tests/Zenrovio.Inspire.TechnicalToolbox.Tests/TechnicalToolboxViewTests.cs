using Xunit;
using Zenrovio.Tests.Common;

namespace Zenrovio.Inspire.TechnicalToolbox.Tests
{
    /// <summary>
    /// Zenrovio.Inspire.TechnicalToolbox's views, read as data (WPF does not run under Mono), with the data contexts that its panels give them.
    /// </summary>
    public class TechnicalToolboxViewTests
    {
        [Fact]
        public void EachViewBindsItsDataContextAndHoldsWhatTheCodeLooksUp()
        {
            var problems = new XamlViewChecks("Zenrovio.Inspire.TechnicalToolbox", "Zenrovio.Inspire.TechnicalToolbox")
                .Pair("src/ARETechToolboxView.xaml", "Zenrovio.Inspire.TechnicalToolbox.ARETechToolBoxDataContext")
                .Pair("src/AutoRemTechToolBoxView.xaml", "Zenrovio.Inspire.TechnicalToolbox.AutoRemTechToolBoxDataContext")
                .Pair("src/ModelingDataView.xaml", "Zenrovio.Inspire.TechnicalToolbox.ModelingDataViewModel")
                .Problems();

            Assert.True(problems.Count == 0, string.Join("\n", problems));
        }
    }
}
