/*
 * Holds the XAML views of Zenrovio.Inspire.Main against their view models. The checks pair views
 * with view models by name and add seven pairs given outright, and the test fails if any problem
 * is reported.
 */
using Xunit;
using Zenrovio.Tests.Common;

namespace Zenrovio.Inspire.Main.Tests
{
    // The views are read as data (WPF does not run under Mono) against the view models that Zenrovio.Inspire.Main's code pairs them with.
    public class ViewBindingTests
    {
        [Fact]
        public void ViewsBindTheirViewModels()
        {
            // The pairs given outright are mostly views whose file name differs from their view
            // model's name, such as the undo history popup or the side buttons bound to
            // FittingViewModel.
            var problems = new XamlViewChecks("Zenrovio.Inspire.Main", "Zenrovio.Inspire.Main")
                .PairByName()
                .Pair("src/Toolbars/UndoRedoHistoryPopupView.xaml", "Zenrovio.Inspire.Main.Toolbars.UndoRedoHistoryViewModel")
                .Pair("src/CommonControls/BasicSideButtons.xaml", "Zenrovio.Inspire.FittingViews.WPF.FittingViewModel")
                .Pair("src/CommonControls/WindowsFormsNonGraphFittingPanel.xaml", "Zenrovio.Inspire.Main.CommonControls.WinFormsNonGraphFittingPanelViewModel")
                .Pair("src/Dialogs/AdvancedSelfCheckButtons.xaml", "Zenrovio.Inspire.Main.Dialogs.SelfCheck.SelfCheckButtonsViewModel")
                .Pair("src/Dialogs/LiveStyleGuide/BrushEditorDialog.xaml", "Zenrovio.Inspire.Main.Dialogs.LiveStyleGuide.BrushEditorViewModel")
                .Pair("src/Dialogs/UserPreferences/Wpf/UserPreferencesView.xaml", "Zenrovio.Inspire.Main.Dialogs.UserPreferences.Wpf.UserPreferencesViewModel")
                .Pair("src/Dialogs/UserPreferences/Wpf/WirelessTabView.xaml", "Zenrovio.Inspire.Main.Dialogs.UserPreferences.Wpf.WirelessTabViewModel")
                .Problems();
            // The message joins every problem line, so one failing run lists them all.
            Assert.True(problems.Count == 0, string.Join("\n", problems));
        }
    }
}
