/*
 * Runs XamlViewChecks over the Inspire.Setup views. Views are paired with view models by name, six
 * pages are paired by hand with the view model the code gives them, and two pages are checked for
 * the names the code looks up in them.
 */
using Zenrovio.Tests.Common;
using Xunit;

namespace Inspire.Setup.Tests
{
    public class SetupViewsTests
    {
        [Fact]
        public void ViewsBindTheirViewModelsAndHoldWhatTheCodeLooksUp()
        {
            // OptionsPage is not paired: its install button and error text take SetupViewModel from the code, the rest
            // of the page FeatureViewModel.
            var problems = new XamlViewChecks("Inspire.Setup", "Inspire.Setup")
                .PairByName()
                .Pair("src/MainWindow.xaml", "Inspire.Setup.SetupViewModel")
                .Pair("src/LicensePage.xaml", "Inspire.Setup.SetupViewModel")
                .Pair("src/FinishButtonPage.xaml", "Inspire.Setup.SetupViewModel")
                .Pair("src/TasksPage.xaml", "Inspire.Setup.ViewModel.TaskPageViewModel")
                .Pair("src/ItemInstallationsPage.xaml", "Inspire.Setup.ViewModel.ItemInstallationPageModel")
                .Pair("src/RequirementsFailedPage.xaml", "Inspire.Setup.ViewModel.RequirementsList")
                .Lookup("src/FinishButtonPage.xaml", "Finish")
                .Lookup("src/CancelButtonPage.xaml", "Cancel")
                .Problems();

            // All problems are joined one per line into the failure message, so a single run shows
            // every one of them.
            Assert.True(problems.Count == 0, string.Join("\n", problems));
        }
    }
}
