using Xunit;
using Zenrovio.Tests.Common;

namespace Zenrovio.Inspire.FittingViews.WPF.Tests
{
    /// <summary>
    /// The fitting screens' views, read as data: each binding names a member of the view model the code pairs the view
    /// with, each command of those view models is bound or executed, and what other code looks up by name is there.
    /// </summary>
    public class ViewBindingTestsSecondHalf
    {
        [Fact]
        public void ViewsBindTheirViewModelsAndHoldWhatTheCodeLooksUp()
        {
            var problems = new XamlViewChecks("123_ZenrovioInspireFittingViewsWPF", "Zenrovio.Inspire.FittingViews.WPF")
                .PairByName()
                .Pair("src/SelfLearning/SelfLearningPanel.xaml", "Zenrovio.Inspire.FittingViews.WPF.SelfLearning.SelfLearningViewModel")
                .Pair("src/SubjectiveSpace/SubjectiveSpacePanel.xaml", "Zenrovio.Inspire.FittingViews.WPF.SubjectiveSpace.SubjectiveSpaceDataContext")
                .Pair("src/SubjectiveSpace/DrawingUserControl.xaml", "Zenrovio.Inspire.FittingViews.WPF.SubjectiveSpace.SubjectiveSpaceDataContext")
                .Pair("src/SubjectiveSpace/MessageControl.xaml", "Zenrovio.Inspire.FittingViews.WPF.SubjectiveSpace.IWarningViewModel")
                .Pair("src/RealTime/CaptureDisplayMenu.xaml", "Zenrovio.Inspire.FittingViews.WPF.RealTime.CaptureDisplayMenuViewModel")
                .Pair("src/PatientTools/PatientToolsAccordionHeader.xaml", "Zenrovio.Inspire.FittingViews.WPF.PatientTools.PatientToolsAccordionSectionViewModel")
                .Pair("src/PatientTools/PatientToolsAccordionContent.xaml", "Zenrovio.Inspire.FittingViews.WPF.PatientTools.PatientToolsAccordionSectionViewModel")
                .Pair("src/PerformanceUpdate/PerformanceUpdateWindow.xaml", "Zenrovio.Inspire.FittingViews.WPF.PerformanceUpdate.PerformanceUpdateViewModel")
                .Pair("src/PerformanceUpdate/UpgradeExecutionPage.xaml", "Zenrovio.Inspire.FittingViews.WPF.PerformanceUpdate.PerformanceUpdateViewModel")
                .Pair("src/PerformanceUpdate/UpgradeSelectionPage.xaml", "Zenrovio.Inspire.FittingViews.WPF.PerformanceUpdate.PerformanceUpdateViewModel")
                .Pair("src/PerformanceUpdate/HAUpgradeInfo.xaml", "Zenrovio.Inspire.FittingViews.WPF.PerformanceUpdate.InstrumentInfoViewModelBase")
                .Pair("src/PerformanceUpdate/UpgradeSideControl.xaml", "Zenrovio.Inspire.FittingViews.WPF.PerformanceUpdate.InstrumentInfoViewModelBase")
                .Pair("src/VerifyComfort/VerifyComfortView.xaml", "Zenrovio.Inspire.FittingViews.WPF.VerifyComfort.VerifyComfortViewModel")
                .Pair("src/PatientTools/SelfCheck/SelfCheckView.xaml", "Zenrovio.Inspire.FittingViews.WPF.PatientTools.SelfCheck.SelfCheckViewModel")
                .Pair("src/PatientTools/FallManagement/FallDetectionSensitivityControl.xaml", "Zenrovio.Inspire.Controls.General.WPF.IOptionAdjustmentViewModel")
                .Pair("src/ExpertAssistant/ExpertAssistantDifferentCircuitsView.xaml", "Zenrovio.Inspire.FittingViews.WPF.ExpertAssistant.ExpertAssistantViewModel")
                .Pair("src/ExpertAssistant/ExpertAssistantLaunchMediaPlayerView.xaml", "Zenrovio.Inspire.FittingViews.WPF.ExpertAssistant.ExpertAssistantViewModel")
                .Pair("src/FeedbackCanceller/FeedbackCancellerMidFrequencyManagementSettingsControl.xaml", "Zenrovio.Inspire.FittingViews.WPF.FeedbackCanceller.FeedbackCancellerMidFrequencyManagementViewModel")
                .Pair("src/FrequencyTranslation/FrequencyTranslationOptionRadioButtonUserControl.xaml", "Zenrovio.Inspire.Controls.General.WPF.IOptionAdjustmentViewModel")
                .Pair("src/DataLogging/AverageGainAdaptationPanel.xaml", "Zenrovio.Inspire.FittingViews.WPF.DataLogging.DataLoggingEnvironmentalDetectionViewModel")
                .Pair("src/DataLogging/DataLogDisabledView.xaml", "Zenrovio.Inspire.FittingViews.WPF.DataLogging.DataLoggingHostViewModel")
                .Pair("src/DataLogging/DataLoggingRecommendationsView.xaml", "Zenrovio.Inspire.FittingViews.WPF.DataLogging.RecommendationsViewModel")
                .Pair("src/DataLogging/DirectionalityPanel.xaml", "Zenrovio.Inspire.FittingViews.WPF.DataLogging.DirectionalitySettings")
                .Pair("src/DataLogging/ResetDataLogView.xaml", "Zenrovio.Inspire.FittingViews.WPF.DataLogging.ResetDataLogViewModel")
                .Pair("src/AcousticAnalyzer/DirectionalSwitchingOptionRadioButtonUserControl.xaml", "Zenrovio.Inspire.Controls.General.WPF.IOptionAdjustmentViewModel")
                .Pair("src/AcousticAnalyzer/DirectionalityOptionRadioButtonUserControl.xaml", "Zenrovio.Inspire.Controls.General.WPF.IOptionAdjustmentViewModel")
                .Pair("src/AdvancedRealEar/AdvancedRealEarAnimationPanel.xaml", "Zenrovio.Inspire.FittingViews.WPF.AdvancedRealEar.AdvancedRealEarViewModel")
                .Pair("src/AdvancedRealEar/AdvancedRealEarStandAloneView.xaml", "Zenrovio.Inspire.FittingViews.WPF.AdvancedRealEar.AdvancedRealEarViewModel")
                .Pair("src/AdvancedRealEar/DisplayOptionsPanel.xaml", "Zenrovio.Inspire.FittingViews.WPF.AdvancedRealEar.DisplayOptionProperties")
                .Pair("src/AdvancedRealEar/InputSelectPanel.xaml", "Zenrovio.Inspire.FittingViews.WPF.AdvancedRealEar.InputSelectProperties")
                .Pair("src/ExperienceManager/ExperienceManagerInitialDialog.xaml", "Zenrovio.Inspire.FittingViews.WPF.ExperienceManager.InitialExperienceManagerViewModel")
                .Pair("src/ExperienceManager/ExperienceManagerPanel.xaml", "Zenrovio.Inspire.FittingViews.WPF.ExperienceManager.ExperienceManagerViewModel")
                .Pair("src/RemoteProgramming/KeypadKeyGroupUserControl.xaml", "Zenrovio.Inspire.FittingViews.WPF.RemoteProgramming.KeypadKeyGroupViewModel")
                .Pair("src/RemoteProgramming/KeypadSelectionUserControl.xaml", "Zenrovio.Inspire.FittingViews.WPF.RemoteProgramming.KeypadSelectionViewModel")
                .Pair("src/RemoteProgramming/RemoteProgrammingPanel.xaml", "Zenrovio.Inspire.FittingViews.WPF.RemoteProgramming.RemoteProgrammingViewModel")
                .Pair("src/ShippedSettings/SetToShipSettingsPanel.xaml", "Zenrovio.Inspire.FittingViews.WPF.ShippedSettings.SetToShipSettingsViewModel")
                .Pair("src/SwapFit/SwapFitPanel.xaml", "Zenrovio.Inspire.FittingViews.WPF.SwapFit.SwapFitViewModel")
                .Pair("src/ExperienceManager/ExperienceManagerOptionRadioButtonUserControl.xaml", "Zenrovio.Inspire.Controls.General.WPF.IOptionAdjustmentViewModel")
                .Pair("src/Tinnitus/TinnitusWizardInformationPopup.xaml", "Zenrovio.Inspire.FittingViews.WPF.Tinnitus.TinnitusFittingWizardViewModel")
                .Pair("src/WirelessConfiguration/WirelessConfigurationAccessoriesView.xaml", "Zenrovio.Inspire.FittingViews.WPF.WirelessConfiguration.WirelessConfigurationViewModel")
                .Pair("src/WirelessConfiguration/SlotBasedAccessoryViews/ParisBluetoothPairingInstructionsView.xaml", "Zenrovio.Inspire.FittingViews.WPF.WirelessConfiguration.ParisBluetoothPairingInstructionsViewModel")
                .Pair("src/WirelessConfiguration/SlotBasedAccessoryViews/SlotBasedRemoteControlView.xaml", "Zenrovio.Inspire.FittingViews.WPF.WirelessConfiguration.SlotBasedAccessoriesViewModel")
                .Pair("src/WirelessConfiguration/SlotBasedAccessoryViews/SlotBasedStreamingAccessoryView.xaml", "Zenrovio.Inspire.FittingViews.WPF.WirelessConfiguration.SlotBasedAccessoriesViewModel")
                .Problems();
            Assert.True(problems.Count == 0, string.Join("\n", problems));
        }
    }
}
