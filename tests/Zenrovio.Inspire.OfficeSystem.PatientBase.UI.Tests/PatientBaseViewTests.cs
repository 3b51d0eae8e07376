using System.Linq;
using Xunit;
using Zenrovio.Tests.Common;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.UI.Tests
{
    /// <summary>
    /// Zenrovio.Inspire.OfficeSystem.PatientBase.UI's views, read as data (WPF does not run under Mono), with the view models that its code shows them with.
    /// </summary>
    public class PatientBaseViewTests
    {
        private const string Part = "Zenrovio.Inspire.OfficeSystem.PatientBase.UI";
        private const string Assembly = "Zenrovio.Inspire.OfficeSystem.PatientBase.UI";
        private const string Namespace = "Zenrovio.Inspire.OfficeSystem.PatientBase.UI.";

        [Fact]
        public void EachViewBindsItsViewModelAndHoldsWhatTheCodeLooksUp()
        {
            var problems = new XamlViewChecks(Part, Assembly)
                .PairByName()
                .Pair("src/PatientBrowser/PatientDetailsView.xaml", Namespace + "PatientBrowser.AddPatientViewModel")
                .Pair("src/PatientBrowser/PatientDetails.xaml", Namespace + "PatientBrowser.PatientBrowserViewModel")
                .Pair("src/SelectManufacturer/SelectManufacturerWindow.xaml", Namespace + "SelectManufacturer.SelectManufacturerViewModel")
                .Pair("src/Widgets/PatientBaseSyncStatusControl.xaml", Namespace + "SyncStatusViewModel")
                .Problems()
                // the views that the code shows with a second view model (the options' pages are data templates of
                // their own types in OptionsContainerView, whose bindings the first pass checks)
                .Concat(new XamlViewChecks(Part, Assembly)
                    .Pair("src/PatientBrowser/PatientDetailsView.xaml", Namespace + "PatientBrowser.EditPatientViewModel")
                    .Pair("src/UserManagementView.xaml", Namespace + "AdminLoginViewModel")
                    .Problems())
                .Distinct().ToList();

            Assert.True(problems.Count == 0, string.Join("\n", problems));
        }
    }
}
