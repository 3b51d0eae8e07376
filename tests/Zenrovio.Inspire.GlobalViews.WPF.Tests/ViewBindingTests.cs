/*
 * Checks the GlobalViews WPF project's XAML views as data through XamlViewChecks. Views are paired
 * with view models by name, and the Pair calls add the pairings the test names itself, some with
 * view models from other assemblies. Lookup and Binds add what other code expects a view to
 * contain or bind. Problems gathers every mismatch, and the test fails with all of them in its
 * message.
 */
using Xunit;
using Zenrovio.Tests.Common;

namespace Zenrovio.Inspire.GlobalViews.WPF.Tests
{
    /// <summary>
    /// The global views, read as data: each binding names a member of the view model the code pairs the view with,
    /// each command of those view models is bound or executed, and what other parts look up in a view is there.
    /// </summary>
    public class ViewBindingTests
    {
        /// <summary>
        /// Namespace prefix, ending in a dot, that the Pair calls join with a relative type name:
        /// "Toast.CommunicationsViewModel" becomes
        /// Zenrovio.Inspire.GlobalViews.WPF.Toast.CommunicationsViewModel.
        /// </summary>
        private const string Views = "Zenrovio.Inspire.GlobalViews.WPF.";

        [Fact]
        public void ViewsBindTheirViewModelsAndHoldWhatTheCodeLooksUp()
        {
            // Each call in the chain returns the checker, so every expectation is added before
            // Problems reads them. Several views share one target: four take
            // CommunicationsStatusViewModel and three AudiogramEditorViewModel, and some targets
            // are an interface or a base class (IDetectedAid, DetectedDevicesViewModelBase).
            // Targets outside this project, such as the toolbar's TopToolbarViewModel and
            // FilterControl's ProductInitialSelectionManager, are written as full names without
            // the Views prefix.
            var problems = new XamlViewChecks("Zenrovio.Inspire.GlobalViews.WPF", "Zenrovio.Inspire.GlobalViews.WPF")
                .PairByName()
                // Zenrovio.Inspire.Main's load-settings dialog and the toast popup hand the views the communications view models.
                .Pair("src/Toast/WPFToast.xaml", Views + "Toast.CommunicationsViewModel")
                .Pair("src/Toast/WPFToastPopup.xaml", Views + "Toast.CommunicationsStatusViewModel")
                .Pair("src/Toast/ToastWindow.xaml", Views + "Toast.CommunicationsStatusViewModel")
                .Pair("src/Toast/MainInstrumentStatusControl.xaml", Views + "Toast.CommunicationsStatusViewModel")
                .Pair("src/Toast/WirelessRecoveryWindow.xaml", Views + "Toast.CommunicationsStatusViewModel")
                .Pair("src/Toast/WirelessRecoveryControl.xaml", Views + "Toast.RecoveryViewModel")
                .Pair("src/Toast/ToastInstrumentInfo.xaml", Views + "Toast.DetectedDevicesViewModelBase")
                .Pair("src/Toast/ProgrammerStatusBluetoothWarningControl.xaml", Views + "Toast.DetectedDevicesViewModelBase")
                .Pair("src/Toast/ToastSimpleSelectView.xaml", Views + "Toast.WirelessDetectedDevicesViewModel")
                .Pair("src/Toast/DetectedAidControl.xaml", Views + "Toast.IDetectedAid")
                .Pair("src/Toast/DetectedMotivateAidControl.xaml", Views + "Toast.IDetectedAid")
                .Pair("src/Toast/RetrievedSessionsPanel.xaml", Views + "Toast.ViewModels.ShowSessionsViewModel")
                // Zenrovio.Inspire.Main's InspireView sets the toolbar's view model.
                .Pair("src/TopToolbar/TopToolbarView.xaml", "Zenrovio.Inspire.Main.Toolbars.TopToolbarViewModel")
                .Pair("src/NavBar/Reskin/NavBarHeader.xaml", Views + "NavBar.Reskin.NavBarSectionViewModel")
                .Pair("src/NavBar/Reskin/NavBarContent.xaml", Views + "NavBar.Reskin.NavBarSectionViewModel")
                .Pair("src/NavBar/Reskin/InstrumentWarningPopup.xaml", Views + "NavBar.Reskin.WarningsViewModel")
                .Pair("src/AudiogramEditor/AudiogramEditorToolBox.xaml", Views + "AudiogramEditor.AudiogramEditorViewModel")
                .Pair("src/AudiogramEditor/SpeechAudiogramInput.xaml", Views + "AudiogramEditor.AudiogramEditorViewModel")
                .Pair("src/AudiogramEditor/Accordion/AudiogramEditorNumericView.xaml", Views + "AudiogramEditor.AudiogramEditorViewModel")
                .Pair("src/AudiogramEditor/Accordion/AudiogramEditorAccordionHeader.xaml", Views + "AudiogramEditor.Accordion.AudiogramEditorAccordionSectionViewModel")
                .Pair("src/AudiogramEditor/Accordion/AudiogramEditorAccordionContent.xaml", Views + "AudiogramEditor.Accordion.AudiogramEditorAccordionSectionViewModel")
                .Pair("src/AudiogramEditor/ReadonlyAudiogramViewer.xaml", Views + "AudiogramEditor.ReadonlyAudiogramViewModel")
                .Pair("src/AudiogramEditor/ReadInventisAudiogramOverlay.xaml", Views + "AudiogramEditor.ReadAudiometerOverlayViewModel")
                .Pair("src/Dialogs/BrowsableDialogTemplateView.xaml", Views + "Dialogs.BrowsableDialogViewModel")
                .Pair("src/Dialogs/CriticalFFUDialog.xaml", Views + "WPFMessageBox.WPFMessageBoxViewModel")
                .Pair("src/WirelessCommunicationDiagnostics/WirelessDiagnosticsTestControl.xaml", Views + "WirelessCommunicationDiagnostics.WirelessCommViewModel")
                .Pair("src/SimulateProducts/FilterControl.xaml", "Zenrovio.Hia.Fitting.ProductSelection.ProductInitialSelectionManager")
                .Pair("src/ProgrammerSelection/ProgrammerSelectionPanel.xaml", Views + "ProgrammerSelection.ProgrammerSelectionViewModel")
                .Pair("src/ProgrammerSelection/RemoteProgrammerSelectionPanel.xaml", Views + "ProgrammerSelection.RemoteProgrammerSelectionViewModel")
                .Pair("src/ProgrammerSelection/ManageRemoteProgrammerLocationsPanel.xaml", Views + "ProgrammerSelection.ManageRemoteProgrammerLocationsViewModel")
                .Pair("src/ProgrammerSelection/AddRemoteProgrammerLocationPanel.xaml", Views + "ProgrammerSelection.AddRemoteProgrammerLocationViewModel")
                .Pair("src/ProgrammerSelection/DetectedProgrammersPanel.xaml", Views + "ProgrammerSelection.ProgrammerCollection")
                .Pair("src/ProgrammerSelection/DetectedProgrammerControl.xaml", Views + "ProgrammerSelection.DetectedProgrammerViewModel")
                .Pair("src/ProgrammerSelection/RemoteProgrammerLocationControl.xaml", Views + "ProgrammerSelection.RemoteProgrammerLocationViewModel")
                // Zenrovio.Inspire.Main's CommunicationsFittingProxy.ShowLoadSettingsDialog closes its dialog from this button.
                .Lookup("src/Toast/WPFToast.xaml", "SessionConnectButton")
                // each channel's curve in the link-quality graph
                .Binds("src/WirelessCommunicationDiagnostics/LQAView.xaml", "Data")
                .Problems();
            // Joining the problems with newlines puts every mismatch in the one failure message,
            // not only the first.
            Assert.True(problems.Count == 0, string.Join("\n", problems));
        }
    }
}
