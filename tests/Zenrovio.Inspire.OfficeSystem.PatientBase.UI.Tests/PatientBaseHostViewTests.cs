using Xunit;
using Zenrovio.Tests.Common;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.UI.Tests
{
    /// <summary>
    /// The patient-database host (Zenrovio.Inspire.Host.PatientBase) has no views of its own: its Main and its observer show Zenrovio.Inspire.OfficeSystem.PatientBase.UI's views with the
    /// view models they make (the log-in, the first user, the patient browser, the data options, the legacy
    /// databases and the manufacturer choice). Read as data, since WPF does not run under Mono.
    /// </summary>
    public class PatientBaseHostViewTests
    {
        private const string Namespace = "Zenrovio.Inspire.OfficeSystem.PatientBase.UI.";

        [Fact]
        public void EachViewTheHostShowsBindsTheViewModelItShowsItWith()
        {
            var problems = new XamlViewChecks("Zenrovio.Inspire.OfficeSystem.PatientBase.UI", "Zenrovio.Inspire.OfficeSystem.PatientBase.UI")
                .Pair("src/LoginView.xaml", Namespace + "LoginViewModel")
                .Pair("src/UserManagementView.xaml", Namespace + "AdminLoginViewModel")
                .Pair("src/PatientBrowser/PatientBrowserView.xaml", Namespace + "PatientBrowser.PatientBrowserViewModel")
                .Pair("src/Options/DataOptionsView.xaml", Namespace + "Options.DataOptionsViewModel")
                .Pair("src/Options/ChooseLegacyDatabaseView.xaml", Namespace + "ChooseLegacyDatabaseViewModel")
                .Pair("src/UpgradeLegacyDatabaseView.xaml", Namespace + "UpgradeLegacyDatabaseViewModel")
                .Pair("src/SelectManufacturer/SelectManufacturerWindow.xaml", Namespace + "SelectManufacturer.SelectManufacturerViewModel")
                .Problems();

            Assert.True(problems.Count == 0, string.Join("\n", problems));
        }
    }
}
