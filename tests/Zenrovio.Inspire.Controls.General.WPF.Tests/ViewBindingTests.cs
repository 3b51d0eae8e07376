using Xunit;
using Zenrovio.Tests.Common;

namespace Zenrovio.Inspire.Controls.General.WPF.Tests
{
    // The controls' views are read as data (WPF does not run under Mono) against the view models their users hand them.
    public class ViewBindingTests
    {
        [Fact]
        public void ViewsBindTheirViewModels()
        {
            var problems = new XamlViewChecks("Zenrovio.Inspire.Controls.General.WPF", "Zenrovio.Inspire.Controls.General.WPF")
                .PairByName()
                .Pair("src/AccordionControl.xaml", "Zenrovio.Inspire.Controls.General.WPF.AccordionViewModel")
                .Pair("src/BinauralCheckBoxControl.xaml", "Zenrovio.Inspire.Controls.General.WPF.BinauralBooleanAdjustmentCompositeViewModel")
                .Problems();
            Assert.True(problems.Count == 0, string.Join("\n", problems));
        }
    }
}
